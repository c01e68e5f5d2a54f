// The example host: starts a scene of the game and takes a player's input as typed lines.
// dotnet run --project host -- map | idle
using System;

if (args.Length == 0 || !Host.Start(args[0]))
{
    Console.WriteLine("usage: dotnet run --project host -- map | idle");
    return 1;
}
Console.WriteLine("lines: tap NAME, press Type.Method [args], key NAME, wait SECONDS, show NAME, quit");
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected)
        Console.WriteLine("> " + line);
    if (!Host.Do(line))
        break;
}
return 0;

using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts a scene through the host, as a player does, and plays typed lines; each test has its own
/// save file.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string save = Path.GetTempFileName();

    protected Play()
    {
        PlayerPrefs.Path = save;
    }

    /// <summary>Writes a save as an earlier session left it, "key=value" each.</summary>
    protected void Saved(params string[] entries)
    {
        File.WriteAllLines(save, entries);
        PlayerPrefs.Path = save;
    }

    protected string SavedValue(string key)
    {
        return File.ReadAllLines(save).FirstOrDefault(l => l.StartsWith(key + "="))?.Split('=')[1];
    }

    /// <summary>Starts the scene and plays the lines; what the game printed.</summary>
    protected static string Run(string scene, params string[] lines)
    {
        return Capture(() => Assert.True(Host.Start(scene))) + Lines(lines);
    }

    protected static string Lines(params string[] lines)
    {
        return Capture(() =>
        {
            foreach (var line in lines) Host.Do(line);
        });
    }

    protected static string Capture(Action action)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("[exception]", output.ToString());
        return output.ToString();
    }

    protected static GameObject Find(string name)
    {
        return Engine.Objects.First(g => g.name == name);
    }

    protected static SavingScript Saving => SavingScript.instance;

    public void Dispose()
    {
        File.Delete(save);
    }
}

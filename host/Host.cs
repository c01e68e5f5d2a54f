/*
 * Drives the game from text. Start registers the two scene builders, loads one scene by name and
 * runs a first frame. Do then splits each typed line into a command word and its arguments, acts
 * on the matching object or script, and advances the engine in fixed 0.05 s frames. Objects are
 * picked by name with an optional #n. A button press calls a public method by reflection on the
 * first active component of the named type. The show command prints an object's fields through
 * Format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: loads a scene, runs frames at a fixed step and turns typed lines into a
/// player's input. Saved data goes to PlayerPrefs.Path (a file in the working directory).
/// </summary>
public static class Host
{
    /// <summary>
    /// Each step the host runs advances the engine by 0.05 s, so one second of wait is 20 frames.
    /// </summary>
    public const float FrameTime = 0.05f;
    /// <summary>
    /// Maps the scene names accepted on the command line to build indices; Start fills the same
    /// indices 1 and 2 in Engine.Scenes.
    /// </summary>
    static readonly Dictionary<string, int> sceneIndex = new Dictionary<string, int> { ["idle"] = 1, ["map"] = 2 };

    public static bool Start(string scene)
    {
        // An unknown name returns false before any engine state is touched, and Program turns that
        // into the usage message.
        if (!sceneIndex.TryGetValue(scene, out var index))
            return false;
        Engine.Scenes[1] = Scenes.Idle;
        Engine.Scenes[2] = Scenes.Map;
        // Cleared before loading, so a quit flag left over in this static state does not end the
        // input loop at once.
        Engine.QuitRequested = false;
        SceneManager.LoadScene(index);
        // One frame runs right after loading, so the first typed line meets a scene that has
        // already stepped once.
        Engine.Step(FrameTime);
        return true;
    }

    /// <summary>Runs one typed line; false once the player quits.</summary>
    public static bool Do(string line)
    {
        // Repeated spaces are dropped, so "tap  flag_0" still gives two words; words past the
        // second are used only by press.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            // An empty or all-space line leaves words empty, FirstOrDefault gives null, and
            // nothing happens.
            case null:
                break;
            case "tap":
                var go = Find(arg);
                // Find reports a missing object itself, and no frame runs.
                if (go != null)
                {
                    Engine.Tap(go);
                    Engine.Step(FrameTime);
                }
                break;
            case "press":
                if (Press(arg, words.Skip(2).ToArray()))
                    Engine.Step(FrameTime);
                break;
            case "key":
                // None parses as a KeyCode but names no key, so it is refused like an unknown
                // name.
                if (Enum.TryParse<KeyCode>(arg, out var key) && key != KeyCode.None)
                {
                    Input.PressKey(key);
                    Engine.Step(FrameTime);
                }
                else Console.WriteLine("no key " + arg + ": try Escape");
                break;
            case "wait":
                // Seconds are parsed with the invariant culture, so the separator is a dot; wait
                // 1.5 runs Math.Round(1.5 / 0.05) = 30 frames, and zero or a negative value runs
                // none.
                if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                    for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Engine.Step(FrameTime);
                else Console.WriteLine("wait takes seconds, say wait 1.5");
                break;
            // show and quit run no frame.
            case "show":
                Show(Find(arg));
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("unknown line: " + line + " (tap, press, key, wait, show, quit)");
                break;
        }
        // After any command, a quit flagged inside the game also ends the loop.
        return !Engine.QuitRequested;
    }

    /// <summary>The object of that name in the scene; NAME#2 is the second of that name.</summary>
    static GameObject Find(string name)
    {
        var parts = name.Split('#');
        // NAME#2 gives nth 2; a missing or unparsable count means 1, and 0 or less also picks the
        // first match because Skip treats counts below one as zero.
        int nth = parts.Length > 1 && int.TryParse(parts[1], out var n) ? n : 1;
        // Matches follow Engine.Objects order, and inactive objects are included.
        var go = Engine.Objects.Where(g => g.name == parts[0]).Skip(nth - 1).FirstOrDefault();
        if (go == null)
            Console.WriteLine("no object " + name + " in this scene");
        return go;
    }

    /// <summary>A UI button: calls that public method of the scene's active object of that type.</summary>
    static bool Press(string typeAndMethod, string[] args)
    {
        var parts = typeAndMethod.Split('.');
        // The type is looked up by its full name in the assembly that holds SavingScript, the game
        // scripts' assembly.
        var type = typeof(SavingScript).Assembly.GetType(parts[0]);
        // Only active objects are searched, and the first component of that type or a subtype
        // becomes the target.
        var target = type == null ? null : Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.Components.FirstOrDefault(type.IsInstanceOfType)).FirstOrDefault(c => c != null);
        var method = target == null || parts.Length < 2 ? null : type.GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public);
        // Only public instance methods are found, and the number of words must equal the parameter
        // count exactly.
        if (method == null || method.GetParameters().Length != args.Length)
        {
            Console.WriteLine("no button " + typeAndMethod + (args.Length > 0 ? " taking " + args.Length + " value(s)" : "") + " in this scene");
            return false;
        }
        try
        {
            // Each word is converted to its parameter's type with the invariant culture, so "3"
            // becomes the int 3 for an int parameter.
            method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions thrown inside the method in TargetInvocationException,
            // so the inner one is printed; a failed conversion is printed as it is.
            Console.WriteLine("[exception] " + typeAndMethod + ": " + (e is TargetInvocationException ? e.InnerException : e));
        }
        // Returns true even after an exception, so Do still runs a frame.
        return true;
    }

    /// <summary>Prints the object's position, whether it is active, and its scripts' fields.</summary>
    static void Show(GameObject go)
    {
        if (go == null)
            return;
        Console.WriteLine(go.name + " at " + go.transform.position + (go.activeInHierarchy ? ", active" : ", inactive"));
        // Transforms are skipped because the position is already on the first line.
        foreach (var c in go.Components.Where(c => !(c is Transform)))
        {
            // Components other than scripts print their own ToString after the type name.
            Console.WriteLine("  " + c.GetType().Name + (c is MonoBehaviour ? "" : ": " + c));
            // Only fields declared on the script's own class are listed, private ones included;
            // inherited fields are left out.
            if (c is MonoBehaviour)
                foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }

    static string Format(object value)
    {
        // Case order matters: string comes before IEnumerable because a string is a sequence of
        // chars, and MonoBehaviour comes before Component, which comes before UnityEngine.Object,
        // so each value takes its most specific form.
        switch (value)
        {
            case null:
                return "null";
            case string s:
                return "\"" + s + "\"";
            case GameObject g:
                return g.name;
            case MonoBehaviour mb:
                return mb.name + " " + mb.GetType().Name;
            case Component c:
                return c.name + " " + c.GetType().Name + " (" + c + ")";
            case UnityEngine.Object o:
                return o.name;
            case IEnumerable e:
                // Elements go back through Format, so a list of objects prints their names, and
                // nested lists print recursively.
                return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            default:
                return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

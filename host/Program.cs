/*
 * Reads command-line options, builds a Session, then feeds it one line at a time from a script
 * file or standard input until the input ends or the session ends. The Session resets EngineLoop
 * with the prefs path and seed, registers the scene builders and loads the first scene. After
 * that, each command sets mouse, keyboard, text or scroll state on EngineLoop and steps at least
 * one frame so the game reads it. Session remembers the one mouse button held between press and
 * release. Errors from scene loading and from frames are printed, and the session carries on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The console program that does Unity's part: it builds the scenes, runs the frame loop and turns
/// text commands into mouse and keyboard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Defaults: prefs file in the working directory, commands from standard input, the Intro
        // scene, and seed 0.
        string prefs = "playerprefs.json", script = null, scene = "Intro";
        int seed = 0;
        // Arguments are read in pairs, the option at i and its value at i+1. A last option with no
        // value leaves ok false and leads to the usage message.
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            bool ok = value != null;
            switch (args[i])
            {
                case "--prefs": prefs = value; break;
                case "--script": script = value; break;
                // Only "Splash" is accepted; any other value, including "Intro", gives the usage
                // message.
                case "--scene": ok &= value == "Splash"; scene = value; break;
                // A seed that is not an integer fails here, so the program exits rather than
                // silently using 0.
                case "--seed": ok &= int.TryParse(value, out seed); break;
                default: ok = false; break;
            }
            // A bad option ends the program with exit code 2 and builds nothing. Otherwise Main
            // always returns 0, however the session ends.
            if (!ok)
            {
                Console.Error.WriteLine("usage: host [--scene Splash] [--script FILE] [--prefs FILE] [--seed N]");
                return 2;
            }
        }
        Session session = new Session(prefs, seed, scene);
        // File.OpenText is not inside a try, so a missing script file ends the program with an
        // exception instead of exit code 2.
        using (TextReader input = script == null ? Console.In : File.OpenText(script))
        {
            string line;
            // The loop stops at the end of input, or when Run returns false after quit or after
            // the game asked to quit.
            while ((line = input.ReadLine()) != null && session.Run(line))
            {
            }
        }
        return 0;
    }
}

/// <summary>
/// Runs the typed commands (README lists them) against the stand-in's frame loop. Every command that gives
/// input runs one frame so the game sees it; wait runs frames for a time.
/// </summary>
public class Session
{
    /// <summary>
    /// The mouse button currently held down, or -1 when none is. The callers use 0 for the left
    /// button and 1 for the right.
    /// </summary>
    int held = -1;

    public bool Ended { get; private set; }

    public Session(string prefsPath, int seed, string scene)
    {
        EngineLoop.Reset(prefsPath, seed);
        Scenes.Register();
        Guard(() => EngineLoop.LoadScene(scene));
    }

    /// <summary>
    /// Runs the lines in turn; false once the session has ended.
    /// </summary>
    public bool Run(params string[] lines)
    {
        // Once the session has ended, the rest of the lines are ignored.
        foreach (string line in lines)
        {
            if (Ended)
            {
                break;
            }
            Command(line.Trim());
        }
        return !Ended;
    }

    void Command(string line)
    {
        int space = line.IndexOf(' ');
        // The command is the text up to the first space, and the argument is the rest, trimmed.
        // "click  Start" gives command "click" and argument "Start". Command names are
        // case-sensitive.
        string command = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (command)
        {
            case "":
                break;
            case "click":
                // A click is two frames: one with the left button down, then one with it released.
                if (MoveTo(arg))
                {
                    Press(0);
                    Release();
                }
                break;
            case "press":
                // "press Turret1 right" takes off the six characters of " right", aims at Turret1
                // and holds button 1. Without the suffix it holds button 0. The button stays down
                // until release or the next press.
                bool right = arg.EndsWith(" right");
                if (MoveTo(right ? arg.Substring(0, arg.Length - 6) : arg))
                {
                    Press(right ? 1 : 0);
                }
                break;
            case "move":
                if (MoveTo(arg))
                {
                    Frame();
                }
                break;
            case "release":
                Release();
                break;
            case "key":
                KeyCode key;
                // Key names are matched to KeyCode without regard to case, so "space" and "Space"
                // are the same key.
                if (!Enum.TryParse(arg, true, out key))
                {
                    Console.WriteLine("Unknown key: " + arg);
                    break;
                }
                EngineLoop.PressKey(key);
                Frame();
                break;
            case "type":
                EngineLoop.TypeText(arg);
                Frame();
                break;
            case "scroll":
                EngineLoop.ScrollWheel = Number(arg);
                Frame();
                break;
            case "wait":
                // Seconds are turned into frames by rounding. With a frame time of 0.02, "wait
                // 0.5" runs 25 frames. Zero, negative or unreadable values run none. The loop
                // stops early if a frame ends the session.
                for (int n = (int)Math.Round(Number(arg) / EngineLoop.FrameTime); n > 0 && !Ended; n--)
                {
                    Frame();
                }
                break;
            case "show":
                Show();
                break;
            case "quit":
                Ended = true;
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    static float Number(string text)
    {
        float value;
        // Uses the invariant culture, so "0.5" reads the same on every locale. Unreadable text
        // quietly becomes 0.
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    void Press(int button)
    {
        // Only one button is tracked. Pressing a second button first lets go of the first, and
        // both changes are seen in the same frame.
        if (held >= 0)
        {
            EngineLoop.SetMouseButton(held, false);
        }
        held = button;
        EngineLoop.SetMouseButton(button, true);
        Frame();
    }

    void Release()
    {
        // A release with nothing held still runs a frame.
        if (held >= 0)
        {
            EngineLoop.SetMouseButton(held, false);
            held = -1;
        }
        Frame();
    }

    /// <summary>
    /// "X Y" in pixels, or the screen point of the first active object of that name.
    /// </summary>
    bool MoveTo(string target)
    {
        // Exactly two numbers are read as pixel coordinates. Anything else, such as "10 abc" or a
        // single name, is looked up whole as an object name.
        string[] parts = target.Split(' ');
        float x, y;
        if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            EngineLoop.MousePosition = new Vector3(x, y, 0f);
            return true;
        }
        GameObject go = GameObject.Find(target);
        if (go == null || Camera.main == null)
        {
            Console.WriteLine("No active object named " + target);
            return false;
        }
        // The object's world position is turned into screen pixels. It must fall inside the screen
        // and in front of the camera, or the command is refused and no frame runs.
        Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
        if (!OnScreen(p))
        {
            Console.WriteLine(target + " is off screen");
            return false;
        }
        EngineLoop.MousePosition = new Vector3(p.x, p.y, 0f);
        return true;
    }

    static bool OnScreen(Vector3 p)
    {
        // p.z > 0 means the point is in front of the camera. x must be in [0, width) and y in [0,
        // height).
        return p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height && p.z > 0;
    }

    void Frame()
    {
        // QuitRequested is checked after every step, even one that threw, so a quit from the game
        // still ends the session.
        Guard(EngineLoop.Step);
        if (EngineLoop.QuitRequested)
        {
            Ended = true;
        }
    }

    /// <summary>
    /// The stand-in prints what a script throws and goes on; anything else that escapes a frame is
    /// printed here, and the session goes on too.
    /// </summary>
    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            // Only the first three stack-trace lines are printed. A null stack trace prints one
            // empty line.
            foreach (string line in (e.StackTrace ?? "").Split('\n').Take(3))
            {
                Console.WriteLine(line.TrimEnd());
            }
        }
    }

    /// <summary>
    /// The scene name, then each visible text in view, its lines joined with " | ".
    /// </summary>
    void Show()
    {
        Console.WriteLine("Scene: " + Application.loadedLevelName);
        Camera camera = Camera.main;
        if (camera == null)
        {
            return;
        }
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)).Cast<TextMesh>())
        {
            // A text is listed only when its renderer is enabled, its text is not empty and its
            // position is on screen. Carriage returns are removed so that CRLF line breaks also
            // become a single " | ".
            if (text.renderer.enabled && text.text != "" && OnScreen(camera.WorldToScreenPoint(text.transform.position)))
            {
                Console.WriteLine(text.text.Replace("\r", "").Replace("\n", " | "));
            }
        }
    }
}

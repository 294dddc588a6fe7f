using System;
using System.IO;
using System.Net;
using System.Net.Http;

/// <summary>
/// Drives the game as a user does: the host's scenes and typed commands, on a prefs file of its own, with
/// everything the game prints captured.
/// </summary>
class Game : IDisposable
{
    readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();
    public Session Session;

    /// <summary>
    /// The update check goes to `proxy` (a local server of the test's), or to a closed local port, never to the
    /// address the game names.
    /// </summary>
    public Game(string scene = "Intro", string proxy = "http://127.0.0.1:9")
    {
        HttpClient.DefaultProxy = new WebProxy(proxy);
        Console.SetOut(output);
        Session = new Session(prefs, 0, scene);
    }

    /// <summary>
    /// Runs the commands and returns what the game printed meanwhile.
    /// </summary>
    public string Run(params string[] lines)
    {
        int start = output.GetStringBuilder().Length;
        Session.Run(lines);
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// Starts the program again on the same prefs file.
    /// </summary>
    public void Restart(string scene = "Intro")
    {
        Session = new Session(prefs, 0, scene);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefs);
    }
}

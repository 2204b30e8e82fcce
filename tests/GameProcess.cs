using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The host program started as a player starts it, with its options and a config folder of its
/// own; commands are typed on its standard input and the screen is read back.
/// </summary>
sealed class GameProcess : IDisposable
{
    readonly Process m_Process;
    readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
    readonly StringBuilder m_Log = new StringBuilder();

    public GameProcess(string configHome, params string[] options) : this(configHome, AppContext.BaseDirectory, options)
    {
    }

    public GameProcess(string configHome, string workingDirectory, string[] options)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = workingDirectory,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
        foreach (string option in options)
        {
            start.ArgumentList.Add(option);
        }
        start.Environment["XDG_CONFIG_HOME"] = configHome;
        m_Process = Process.Start(start);
        m_Process.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null) m_Lines.CompleteAdding();
            else m_Lines.Add(e.Data);
        };
        m_Process.ErrorDataReceived += (s, e) =>
        {
            lock (m_Log) m_Log.AppendLine(e.Data);
        };
        m_Process.BeginOutputReadLine();
        m_Process.BeginErrorReadLine();
    }

    public static string NewFolder()
    {
        return Directory.CreateTempSubdirectory("game").FullName;
    }

    public string Log
    {
        get { lock (m_Log) return m_Log.ToString(); }
    }

    /// <summary>
    /// Types the commands, then shows the screen and returns it; empty once the game has quit.
    /// </summary>
    public string Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            m_Process.StandardInput.WriteLine(command);
        }
        m_Process.StandardInput.WriteLine("show");
        var screen = new StringBuilder();
        string line;
        while (m_Lines.TryTake(out line, TimeSpan.FromSeconds(60)))
        {
            if (line == "-- screen --") screen.Clear();
            screen.AppendLine(line);
            if (line == "-- end --") return screen.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Quits as closing the window does and waits for the program to end.
    /// </summary>
    public int Quit()
    {
        if (!m_Process.HasExited)
        {
            m_Process.StandardInput.WriteLine("quit");
            m_Process.StandardInput.Close();
        }
        m_Process.WaitForExit(60000);
        return m_Process.ExitCode;
    }

    public bool HasExited
    {
        get { return m_Process.WaitForExit(10000); }
    }

    public void Dispose()
    {
        if (!m_Process.HasExited) m_Process.Kill();
        m_Process.Dispose();
    }

    /// <summary>
    /// The food button on the side where the screen shows that food.
    /// </summary>
    public static string FoodButton(string screen, string food)
    {
        return Regex.IsMatch(screen, "FoodInfoLeft/FoodName: " + food + "\\b") ? "FoodButtonLeft" : "FoodButtonRight";
    }

    /// <summary>
    /// With a face in view at x, from the title through the cutscene and the pre-login dialogue,
    /// then the commands that follow, on the login page.
    /// </summary>
    public string PlayToLogin(string faceX, params string[] then)
    {
        Play("face " + faceX + " 0 600", "wait 0.5", "click Play", "wait 4", "click LeftPanel/Next", "wait 1", "click RightPanel/Next");
        return Play(then);
    }

    /// <summary>
    /// A new player: the login with a typed name and the post-login dialogue, up to the galaxy map.
    /// </summary>
    public string PlayToMap()
    {
        PlayToLogin("0", "wait 4.5");
        return Play("type Name Ann", "click Submit", "wait 3", "click LeftPanel/Next", "wait 1", "click RightPanel/Next", "wait 1.5");
    }

    /// <summary>
    /// From the map into the first mission's eat-food stage, past its dialogue.
    /// </summary>
    public string PlayToEatFood()
    {
        Play("click Andromeda", "wait 1.2", "click First Flight", "click Start", "wait 2");
        return Play("click LeftPanel/Next", "wait 1.5");
    }

    /// <summary>
    /// A new player to the map, then through the eat-food stage with one good food into the seed
    /// runner, past its dialogue.
    /// </summary>
    public string PlayToRunner()
    {
        PlayToMap();
        string screen = PlayToEatFood();
        Play("click " + FoodButton(screen, "Garden Salad"), "wait 4", "click Start Mission", "wait 2");
        return Play("click LeftPanel/Next", "wait 1.5");
    }
}

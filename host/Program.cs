/*
 * Builds the game scene once, then reads commands from standard input, one per line, and runs each
 * until a quit or the end of input. Main sets the invariant culture, turns the command-line flags
 * into Scene.Options and two static switches, and calls Scene.Build. Each command line other than
 * blanks and '#' lines is echoed and passed to Run. Run dispatches on the first word. Commands
 * that act on the game advance it by whole frames of FrameSeconds through EngineLoop.RunFrame.
 * Camera commands only change RealSenseCamera state and wait for a later frame to be read.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the game's scene as the engine's player would load it, then reads one
/// command a line from standard input and runs frames, until quit or the end of input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame runs with this fixed step, so "wait 2" becomes Math.Round(2 / (1/30)) = 60
    /// frames, and "wait 0.01" rounds 0.3 down to 0 frames.
    /// </summary>
    const float FrameSeconds = 1f / 30f;

    public static int Main(string[] args)
    {
        // Both the default for new threads and the current thread are set, so that number
        // formatting in the output does not depend on the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

        var options = new Scene.Options();
        foreach (string arg in args)
        {
            switch (arg)
            {
            case "--no-camera": RealSenseCamera.Plugged = false; break;
            case "--hand-tracking": options.HandTracking = true; break;
            case "--cheats": options.Cheats = true; break;
            case "--editor": EngineLoop.IsEditor = true; break;
            case "--debug": options.Debug = true; break;
            case "--quickplay": options.QuickPlay = true; break;
            default:
                Console.Error.WriteLine("unknown option: " + arg);
                // An unknown flag ends the run with code 2 before any scene is built.
                return 2;
            }
        }

        Scene scene = Scene.Build(options);

        string line;
        while (!EngineLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            // Only parse-style failures are caught: "wait" with no number gives
            // IndexOutOfRangeException, and "key Foo" fails in Enum.Parse with an
            // ArgumentException. Any other exception leaves the loop and ends the program.
            try
            {
                Run(scene, line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        // This line is reached both after a "quit" command and at the end of input.
        EngineLoop.Quit();
        Console.WriteLine("quit");
        return 0;
    }

    static void Run(Scene scene, string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // The rest of the line after the command word keeps its inner spaces, so "click Start
        // Mission" looks for the button "Start Mission".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
        case "wait":
            int frames = (int)Math.Round(Number(words[1]) / FrameSeconds);
            for (int i = 0; i < frames && !EngineLoop.HasQuit; i++)
            {
                EngineLoop.RunFrame(FrameSeconds);
            }
            break;
        case "key":
            EngineLoop.PressKeys(words.Skip(1).Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k)).ToArray());
            EngineLoop.RunFrame(FrameSeconds);
            break;
        case "click":
            if (scene.Click(rest))
            {
                EngineLoop.RunFrame(FrameSeconds);
            }
            break;
        case "type":
            // The second word names the input field, and everything after it is the text, so "type
            // Name Pilot One" puts "Pilot One" into the field "Name".
            if (scene.Type(words[1], rest.Substring(words[1].Length).Trim()))
            {
                EngineLoop.RunFrame(FrameSeconds);
            }
            break;
        case "face":
            // The arguments are x, y, z and an optional fifth word for the face's name, which
            // defaults to "player".
            RealSenseCamera.SetFace(words.Length > 4 ? words[4] : "player", Number(words[1]), Number(words[2]), Number(words[3]));
            break;
        case "noface":
            RealSenseCamera.ClearFace();
            break;
        case "mouth":
            RealSenseCamera.MouthOpen = int.Parse(words[1]);
            break;
        case "hand":
            RealSenseCamera.SetHand(Number(words[1]), Number(words[2]), Number(words[3]));
            break;
        case "nohand":
            RealSenseCamera.ClearHand();
            break;
        case "fist":
            // Any word other than "on" turns the fist off.
            RealSenseCamera.Fist = words[1] == "on";
            break;
        case "show":
            Console.Write(ScreenPrinter.Print(scene));
            break;
        case "quit":
            EngineLoop.Quit();
            break;
        default:
            Console.WriteLine("unknown command: " + words[0]);
            break;
        }
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}

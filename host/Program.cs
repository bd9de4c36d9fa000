/*
 * Drives the game from text commands. Start reads the options, resets the host player, loads the
 * Loading scene and connects all four players' glasses and wands. Main then passes command lines
 * from a file or standard input to Run, one at a time. Run turns each line into input or frame
 * steps and reports bad lines without stopping. The loop ends on quit, on a quit request during
 * frames, or at the end of input, and the player is shut down afterwards in every case.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TiltFive;
using UnityEngine;
using WandButton = TiltFive.Input.WandButton;

namespace GameHost;

/// <summary>The Unity player's part: start options, scenes, devices and frames, driven by commands (one a line).</summary>
public static class Program
{
    private const string Usage =
        "usage: Host [--offline] [--signed-out] [--language NAME] [--data DIR] [--seed N] [COMMAND_FILE]\n" +
        "commands: frames N | wand P stick X Y | wand P trigger V | wand P press BUTTON | wand P glasses|wand on|off\n" +
        "          axis NAME V | press NAME | hold NAME on|off | mouse X Y | pause on|off | show | quit";

    /// <summary>Where show and the program's own lines go.</summary>
    public static TextWriter Output { get; set; } = Console.Out;

    private static int Main(string[] args)
    {
        string commandFile;
        try
        {
            commandFile = Start(args);
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            // Only option errors reach here: an unknown option or bad enum name, a bad number, or
            // a value read past the end of args. Each prints its message and the usage text and
            // exits with 2.
            Console.Error.WriteLine(e is IndexOutOfRangeException ? "an option lacks its value" : e.Message);
            Console.Error.WriteLine(Usage);
            return 2;
        }
        // "" means help was printed, so the program exits with 0 without reading commands or
        // calling Shutdown.
        if (commandFile == "") return 0;
        using var input = commandFile != null ? File.OpenText(commandFile) : Console.In;
        try
        {
            // Lines are trimmed before Run. Shutdown runs in finally, so it also happens if a
            // command throws an exception that Run does not catch.
            for (string line; (line = input.ReadLine()) != null;)
                if (!Run(line.Trim())) break;
        }
        finally
        {
            HostPlayer.Shutdown();
        }
        return 0;
    }

    /// <summary>Takes the start options and starts the player in the Loading scene; returns the command file (null: standard input, "": help shown).</summary>
    public static string Start(params string[] args)
    {
        string commandFile = null;
        var language = SystemLanguage.English;
        // Reset runs first and both network flags are cleared, so each Start begins from the same
        // state whatever an earlier call set.
        HostPlayer.Reset();
        NetworkServicesManager.Offline = NetworkServicesManager.SignedOut = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--offline": NetworkServicesManager.Offline = true; break;
                case "--signed-out": NetworkServicesManager.SignedOut = true; break;
                // args[++i] takes the option's value; with nothing after the option it throws
                // IndexOutOfRangeException, which Main reports as a missing value. Language names
                // match in any case, so "german" gives SystemLanguage.German.
                case "--language": language = Enum.Parse<SystemLanguage>(args[++i], true); break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
                case "--data":
                    var dir = Path.GetFullPath(args[++i]);
                    Directory.CreateDirectory(dir);
                    // The directory is made absolute and created before GAME_DATA_DIR is set to
                    // it.
                    Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
                    break;
                case "-h":
                case "--help":
                    Output.WriteLine(Usage);
                    return "";
                default:
                    // Any other word starting with "-" is rejected, and so is a second file name,
                    // so at most one command file is accepted.
                    if (args[i].StartsWith("-") || commandFile != null) throw new ArgumentException($"unknown option {args[i]}");
                    commandFile = args[i];
                    break;
            }
        }
        HostPlayer.SetSystemLanguage(language);
        // Each of the eleven player actions is registered with suffixes 1 to 4, such as "Shoot1"
        // to "Shoot4", giving 44 names; the five shared names follow, 49 in all.
        HostPlayer.RegisterInputNames(new[] { "MoveHorizontal", "MoveVertical", "AimHorizontal", "AimVertical", "ShowPerks", "Melee", "Reload",
                "Resurrect", "BuyTurret", "SwapTurretWeapon", "Shoot" }.SelectMany(n => Enumerable.Range(1, 4).Select(i => n + i))
            .Concat(new[] { "Horizontal", "Vertical", "Submit", "Cancel", "Pause" }).ToArray());
        HostPlayer.RunBeforeSceneLoad(typeof(GameManager).Assembly);
        Scenes.Register();
        HostPlayer.LoadFirstScene(Scenes.Loading);
        for (var p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
        {
            HostPlayer.SetGlassesConnected(p, true);
            HostPlayer.SetWandConnected(p, true);
        }
        return commandFile;
    }

    /// <summary>Runs one command; false ends the program.</summary>
    public static bool Run(string line)
    {
        // Blank lines and lines starting with "#" are skipped and count as success.
        if (line.Length == 0 || line.StartsWith("#")) return true;
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "frames":
                    // A count of zero or less runs no frames. After every step a quit request
                    // prints the frame number and ends the program.
                    for (int i = int.Parse(w[1]); i > 0; i--)
                    {
                        HostPlayer.Step();
                        if (HostPlayer.QuitRequested)
                        {
                            Output.WriteLine($"exit at frame {Time.frameCount}");
                            return false;
                        }
                    }
                    return true;
                // The player number must be 1 to 4 and is cast straight to PlayerIndex; the words
                // after the subcommand go to Wand.
                case "wand": Wand((PlayerIndex)Range(int.Parse(w[1]), 1, 4), w[2], w.Skip(3).ToArray()); return true;
                case "axis": HostPlayer.SetAxis(w[1], Float(w[2])); return true;
                case "press": HostPlayer.PressButton(w[1]); return true;
                case "hold": HostPlayer.HoldButton(w[1], OnOff(w[2])); return true;
                case "mouse": HostPlayer.SetMousePosition(new Vector3(Float(w[1]), Float(w[2]), 0)); return true;
                case "pause": HostPlayer.ApplicationPause(OnOff(w[1])); return true;
                case "show": Show.Print(Output); return true;
                case "quit": return false;
                default: throw new ArgumentException("unknown command");
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is OverflowException)
        {
            // A malformed line produces one "error:" line on Output, and the program carries on; a
            // missing word is shown as "missing argument".
            Output.WriteLine($"error: {line}: {(e is IndexOutOfRangeException ? "missing argument" : e.Message)}");
            return true;
        }
    }

    private static void Wand(PlayerIndex player, string what, string[] args)
    {
        switch (what)
        {
            case "stick": HostPlayer.SetWandStick(player, new Vector2(Float(args[0]), Float(args[1]))); break;
            case "trigger": HostPlayer.SetWandTrigger(player, Float(args[0])); break;
            case "press": HostPlayer.PressWandButton(player, Enum.Parse<WandButton>(args[0], true)); break;
            case "glasses": HostPlayer.SetGlassesConnected(player, OnOff(args[0])); break;
            case "wand": HostPlayer.SetWandConnected(player, OnOff(args[0])); break;
            default: throw new ArgumentException($"unknown wand command {what}");
        }
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any locale.
    /// </summary>
    private static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    private static int Range(int value, int min, int max) =>
        value >= min && value <= max ? value : throw new ArgumentException($"{value} is not between {min} and {max}");

    /// <summary>
    /// Only the exact lowercase words "on" and "off" are accepted; anything else throws an
    /// ArgumentException, which Run reports.
    /// </summary>
    private static bool OnOff(string s) => s == "on" || (s == "off" ? false : throw new ArgumentException($"{s}: on or off"));
}

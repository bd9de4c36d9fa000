using System;
using System.IO;
using Xunit;

/// <summary>In-process tests share the player's static state, so they run one after another.</summary>
[CollectionDefinition("InGame", DisableParallelization = true)]
public class InGameCollection { }

/// <summary>
/// Starts the program inside the test process as the host starts it (options, scenes, devices), so
/// a test can drive it with commands and then look at the game's objects directly.
/// </summary>
public static class InGame
{
    private static StringWriter output;

    /// <summary>Starts afresh with the options and a new data folder; the game stands in the Loading scene.</summary>
    public static void Start(params string[] options)
    {
        GameHost.Program.Output = output = new StringWriter();
        var data = Directory.CreateTempSubdirectory("ingame-data-").FullName;
        GameHost.Program.Start([.. options, "--data", data]);
    }

    /// <summary>Runs the commands (one a line) and returns what they printed.</summary>
    public static string Run(string commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var line in commands.Split('\n')) GameHost.Program.Run(line.Trim());
        return output.ToString();
    }
}

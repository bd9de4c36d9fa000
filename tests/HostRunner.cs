using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the start program as a user does (its own process, a fresh data folder unless one is
/// given) with start options and typed commands, and reads what it prints.
/// </summary>
public static class HostRunner
{
    private static readonly string HostDll = Path.Combine(AppContext.BaseDirectory, "Host.dll");

    /// <summary>Runs the commands (one a line) with the options in a new data folder; returns the output.</summary>
    public static string Run(string commands, params string[] options)
    {
        var data = Directory.CreateTempSubdirectory("host-data-").FullName;
        try
        {
            return Run(commands, data, options);
        }
        finally
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>Runs with the given data folder, so saved data carries over from run to run.</summary>
    public static string Run(string commands, string dataDir, params string[] options)
    {
        var commandFile = Path.GetTempFileName();
        File.WriteAllText(commandFile, commands);
        try
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var arg in new[] { HostDll }.Concat(options).Concat(new[] { "--data", dataDir, commandFile })) start.ArgumentList.Add(arg);
            using var host = Process.Start(start);
            var output = host.StandardOutput.ReadToEndAsync();
            var errors = host.StandardError.ReadToEndAsync();
            if (!host.WaitForExit(300_000))
            {
                host.Kill(true);
                throw new TimeoutException("the host did not end");
            }
            if (host.ExitCode != 0) throw new InvalidOperationException($"the host ended with {host.ExitCode}: {errors.Result}");
            return output.Result;
        }
        finally
        {
            File.Delete(commandFile);
        }
    }

    /// <summary>The lines of each show, in order: from its "frame" line to its "sounds" line ("state -" while loading).</summary>
    public static string[][] Shows(string output)
    {
        var lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
        return lines.Select((l, i) => (l, i)).Where(x => x.l.StartsWith("frame ")).Select(x => lines.Skip(x.i)
            .TakeWhile((l, j) => j == 0 || !IsEnd(lines[x.i + j - 1])).ToArray()).ToArray();
    }

    private static bool IsEnd(string line) => line.StartsWith("sounds ") || line == "state -";
}

using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>Starts the game as a player does, through the example host, with its own saved progress.</summary>
static class Host {
    /// <summary>A PlayerPrefs file holding these lines, e.g. "Points=500".</summary>
    public static string Prefs(params string[] lines) {
        string path = Path.GetTempFileName();
        File.WriteAllLines(path, lines);
        return path;
    }

    /// <summary>
    /// Types the commands and gives back what the game printed, cut where each show begins: part 0
    /// is what came before the first show, part n the n-th show and what followed it.
    /// </summary>
    public static string[] Play(string prefs, params string[] commands) {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        start.Environment["PLAYERPREFS"] = prefs;
        start.Environment["RANDOM_SEED"] = "1";
        using Process game = Process.Start(start);
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        string printed = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        Assert.Equal(0, game.ExitCode);
        return printed.Split("[UI] Game\n");
    }
}

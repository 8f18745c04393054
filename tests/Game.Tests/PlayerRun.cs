/*
 * Launches the Player program as a child process for each run, writes the given console commands
 * plus a final quit to its input, and returns what it printed, standard output followed by
 * standard error. One game server is started once per test process and kept alive for every run;
 * each save is a fresh temp folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Game.Tests
{
    /// <summary>Runs the Player program on console commands with its own save folder; gives back what it printed.</summary>
    public static class PlayerRun
    {
        /// <summary>
        /// Created during type initialization with its own temp state file, so every test in the
        /// process talks to this same server and sees its state.
        /// </summary>
        public static readonly GameServer.ServerHost Server = GameServer.ServerHost.Start(18080, Path.Combine(Directory.CreateTempSubdirectory("server").FullName, "server.json"));

        public static string NewSave() => Directory.CreateTempSubdirectory("save").FullName;

        public static string Run(string save, params string[] commands)
        {
            GC.KeepAlive(Server);
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = save,
            };
            // The save folder is also the client's persistent-data path, so files the client
            // writes, such as device.json, land there and a later run on the same folder picks
            // them up.
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = save;
            using var p = Process.Start(start);
            // Both streams start draining before any input is written, so a child that prints a
            // lot cannot stall on a full pipe.
            var err = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            foreach (var c in commands.Append("quit")) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            if (!p.WaitForExit(120_000)) { p.Kill(true); throw new TimeoutException(output.Result); }
            return output.Result + err.Result;
        }

        /// <summary>What one `show` printed: the lines after its echo, up to the next command.</summary>
        public static string Shown(string output, int index = 0)
        {
            // Output is split at each newline followed by the prompt echo, so a piece starting
            // with show is one show command plus what it printed.
            var parts = output.Split("\n> ").Where(x => x.StartsWith("show")).ToArray();
            return parts[index];
        }
    }
}

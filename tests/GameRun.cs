using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>Runs the game through its start program, as the README's start command does.</summary>
    public static class GameRun
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Feeds the commands to a new run on that data folder and returns what it printed. gameDir
        /// is the folder of the Game.dll to run, by default the test output.
        /// </summary>
        public static string Run(string dataDir, string commands, IDictionary<string, string> env = null, string gameDir = null)
        {
            gameDir = gameDir ?? AppContext.BaseDirectory;
            ProcessStartInfo psi = new ProcessStartInfo("dotnet", Path.Combine(gameDir, "Game.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                WorkingDirectory = gameDir
            };
            psi.Environment["GAME_DATA_DIR"] = dataDir;
            psi.Environment["GAME_RANDOM_SEED"] = "1";
            psi.Environment["CLOUD_SYNC_DIR"] = Path.Combine(dataDir, "cloud");
            if (env != null)
            {
                foreach (KeyValuePair<string, string> e in env)
                    psi.Environment[e.Key] = e.Value;
            }
            using (Process p = Process.Start(psi))
            {
                p.StandardInput.Write(commands.Replace(";", "\n") + "\nquit\n");
                p.StandardInput.Close();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        /// <summary>The part of the output after the last line starting with the command echo.</summary>
        public static string After(string output, string command)
        {
            int i = output.LastIndexOf("> " + command, StringComparison.Ordinal);
            return i < 0 ? string.Empty : output.Substring(i);
        }
    }
}

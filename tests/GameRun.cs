using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;

namespace Tests
{
    /// <summary>Runs the game through its start program, as the README's start command does.</summary>
    public static class GameRun
    {
        /// <summary>A swipe to the left and a second's wait: the next page of the floor map or of slides.</summary>
        public const string Swipe = "down 500 568;move 100 568;up 100 568;wait 1;";

        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A new data folder past the first launch (values null), or holding a returning player's
        /// profile as PlayerData.SaveLocal writes it, these JSON members set over its defaults.
        /// </summary>
        public static string Profile(string values)
        {
            string dir = NewDataDir();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), values == null ? "{\"FirstLogin\": 1}" : "{\"FirstLogin\": 1, \"idUser\": \"p1\", " +
                "\"accountType\": 0, \"CurrentStage\": 1, \"heartCount\": 5, \"LollipopCount\": 0, \"FruitCount\": 0, \"lastTimeAddHeart\": \"" + Ago(0) +
                "\", \"FloorUnlock\": 0, \"Items\": \"1:2|2:2|3:2|\", \"BattleHistory\": \"\"}");
            return values == null ? dir : SetPrefs(dir, values);
        }

        /// <summary>The folder's PlayerPrefs.json as the game wrote it.</summary>
        public static string Prefs(string dir)
        {
            return File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json"));
        }

        /// <summary>One value of the folder's PlayerPrefs.json.</summary>
        public static JsonNode Prefs(string dir, string key)
        {
            return JsonNode.Parse(Prefs(dir))[key];
        }

        /// <summary>Sets these JSON members in the folder's PlayerPrefs.json; returns the folder.</summary>
        public static string SetPrefs(string dir, string values)
        {
            JsonObject prefs = JsonNode.Parse(Prefs(dir)).AsObject();
            foreach (KeyValuePair<string, JsonNode> kv in JsonNode.Parse(values).AsObject())
                prefs[kv.Key] = kv.Value?.DeepClone();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), prefs.ToJsonString());
            return dir;
        }

        /// <summary>The time that many seconds ago, as the game stores times.</summary>
        public static string Ago(int seconds)
        {
            return DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The output split at each look: look i is [i].</summary>
        public static string[] Looks(string output)
        {
            return output.Split("> look");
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

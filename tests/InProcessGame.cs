using System;
using System.Globalization;
using System.IO;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    [CollectionDefinition("InProcess", DisableParallelization = true)]
    public class InProcessCollection
    {
    }

    /// <summary>
    /// The game booted once in this test process, on a fresh data folder, for the tests that must
    /// call into it (the engine has one world per process). Tests using it go in the "InProcess"
    /// collection.
    /// </summary>
    public static class InProcessGame
    {
        private static readonly object s_Lock = new object();
        private static bool s_Started;

        /// <summary>Runs the commands (separated by ';' or new lines) and returns what they printed.</summary>
        public static string Run(string commands)
        {
            lock (s_Lock)
            {
                TextWriter console = Console.Out;
                StringWriter output = new StringWriter();
                Console.SetOut(output);
                try
                {
                    if (!s_Started)
                    {
                        s_Started = true;
                        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
                        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                        Environment.SetEnvironmentVariable("GAME_DATA_DIR", GameRun.Profile(null));
                        Host.Start("HomeSceneShare");
                    }
                    foreach (string line in commands.Split(';', '\n'))
                        Program.Run(line.Trim());
                }
                finally
                {
                    Console.SetOut(console);
                }
                return output.ToString();
            }
        }

        /// <summary>Brings the game to the floor map: through the login the first time, else by loading it.</summary>
        public static void ToFloor()
        {
            Run("wait 1");
            if (SceneManager.GetActiveScene().name == "HomeSceneShare")
                Run("click btnPlay;wait 6");
            else
                GameManager.Instance.sceneManager.LoadScene("FloorScene");
        }
    }
}

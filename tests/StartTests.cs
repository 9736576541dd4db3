/*
 * Checks start-up: boot, the first-launch intro and tutorial, server errors, guest and returning
 * logins, and the floor map with its dishes, locks, heart timer and mission panel. StartTests run
 * the game once per script through GameRun and read the printed looks, with Dishes turning a look
 * into a map from dish level to its sprite and child lines. FloorInGameTests drive the shared
 * running game in the InProcess collection, altering config or hearts and putting them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The jobs of the start issue, played through the start program.</summary>
    public class StartTests
    {
        /// <summary>Each dish shown by a look, by its level: its sprite and its children's lines.</summary>
        private static Dictionary<string, string> Dishes(string look)
        {
            // Matches each dish button, the level label under it and every following line indented
            // exactly twelve spaces that starts with a non-space; a dish of level 3 with sprite
            // dish_current and a PacmanMarker child gives key 3 and a value starting dish_current
            // followed by that line. ToDictionary throws on a repeated level, so each level may
            // appear once per look.
            return Regex.Matches(look, @"FloorDishUI\(Clone\) <(\w+)> \[button\]\n +lblLevel ""(\d+)""((?:\n {12}\S.*)*)")
                .ToDictionary(m => m.Groups[2].Value, m => m.Groups[1].Value + m.Groups[3].Value);
        }

        [Fact]
        public void Job1_BootStartsHomeWithMusicAndKeepsOneGameManager()
        {
            // A fresh data folder without a profile: the run must log the Home screen first, keep
            // music playing into the tutorial and return home after Skip.
            string output = GameRun.Run(GameRun.NewDataDir(), "wait 1;click btnTutorial;wait 1;look;click btnSkip;wait 2;look");

            string[] looks = GameRun.Looks(output);
            Assert.StartsWith("[GA] screen Home\n", output);
            Assert.Contains("[scene TutorialScene]", looks[1]);
            Assert.Contains("[playing] BGM_B_01", looks[1]);
            Assert.Contains("[scene HomeSceneShare]", looks[2]);
            // Exactly one playing line after returning home means the music was not started a
            // second time.
            Assert.Single(Regex.Matches(looks[2], @"\[playing\] BGM_B_01"));
        }

        [Fact]
        public void Job2_FirstLaunchSwipesIntroThenTutorialSkipEndsFirstLogin()
        {
            string dir = GameRun.NewDataDir();
            // A 400-pixel leftward drag in two moves turns the first-launch intro to its second
            // page.
            string output = GameRun.Run(dir, "wait 1;down 500 568;move 300 568;move 100 568;up 100 568;wait 1;look;" +
                "click btnTutorial;wait 1;look;click btnSkip;wait 2;look");
            // A second run on the same folder goes straight to the Play button, so the skip ended
            // the first launch for good.
            string again = GameRun.Run(dir, "wait 1;look");

            string[] looks = GameRun.Looks(output);
            Assert.Contains("[scene IntroScene]", looks[1]);
            Assert.Contains("Story2 <story_2>", looks[1]);
            Assert.Contains("[scene TutorialScene]", looks[2]);
            Assert.Contains("[scene HomeSceneShare]", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", again);
        }

        [Fact]
        public void Job3_DeadServerShowsErrorThatRetriesAndLiveServerShowsLogin()
        {
            string dir = GameRun.Profile(null);
            // Points the server at a folder that does not exist, so every request fails.
            var dead = new Dictionary<string, string> { { "GAME_SERVER_URL", new Uri(Path.Combine(GameRun.NewDataDir(), "missing") + "/").AbsoluteUri } };
            // Retry shows loading half a second later and the error again by the third look; the
            // next run, without this setting, reaches the login buttons.
            string output = GameRun.Run(dir, "wait 1;look;click btnRetry;wait 0.5;look;wait 3;look", dead);
            string live = GameRun.Run(dir, "wait 1;look");

            string[] looks = GameRun.Looks(output);
            Assert.Contains("btnRetry <btn_ok> [button]", looks[1]);
            Assert.DoesNotContain("btnPlay", looks[1]);
            Assert.Contains("Loading <loading>", looks[2]);
            Assert.Contains("btnRetry <btn_ok> [button]", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", live);
            Assert.DoesNotContain("btnRetry", live);
        }

        [Fact]
        public void Job4_GuestLoginFillsTheBarReachesFloorAndSavesANewProfile()
        {
            string dir = GameRun.Profile(null);
            string output = GameRun.Run(dir, "wait 1;click btnPlay;wait 1;look;wait 6;look");

            // The slider is read from the first look, one second after Play, and must be
            // part-filled; InvariantCulture reads the dot whatever the machine's region.
            double bar = double.Parse(Regex.Match(output, @"sliderLoading \[slider ([\d.]+)\]").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.InRange(bar, 0.01, 0.99);
            Assert.Contains("[scene FloorScene]", GameRun.After(output, "look"));
            string prefs = GameRun.Prefs(dir);
            // The new profile takes its id from the device_id file, trimmed of surrounding
            // whitespace, and starts with five hearts, stage 1 and the starting items.
            Assert.Contains("\"idUser\": \"" + File.ReadAllText(Path.Combine(dir, "device_id")).Trim() + "\"", prefs);
            Assert.Contains("\"heartCount\": 5", prefs);
            Assert.Contains("\"CurrentStage\": 1", prefs);
            Assert.Contains("\"Items\": \"1:2|2:2|3:2|\"", prefs);
        }

        [Fact]
        public void Job5_ReturningPlayerGoesToFloorWithoutLoginButtons()
        {
            // A saved stage marks the player as returning: home shows no Play button and the floor
            // follows by itself.
            string output = GameRun.Run(GameRun.Profile("{\"CurrentStage\": 2, \"LollipopCount\": 12}"), "wait 1;look;wait 6;look");

            string first = GameRun.Looks(output)[1];
            Assert.Contains("[scene HomeSceneShare]", first);
            Assert.DoesNotContain("btnPlay", first);
            string floor = GameRun.After(output, "look");
            Assert.Contains("[scene FloorScene]", floor);
            Assert.Contains("lblCandyCount \"12\"", floor);
            // Dish 2, the saved stage, is the current one.
            Assert.StartsWith("dish_current", Dishes(floor)["2"]);
        }

        [Fact]
        public void Job6_FloorMapShowsDishesLocksMarkerAndTopBar()
        {
            string dir = GameRun.Profile("{\"CurrentStage\": 3, \"LollipopCount\": 7, \"FruitCount\": 2, \"BattleHistory\": \"1;3,|\"}");
            // Three looks, one per page, with a swipe between each.
            string output = GameRun.Run(dir, "wait 7;look;" + GameRun.Swipe + "look;" + GameRun.Swipe + "look");

            // Skip(1) drops the text printed before the first look.
            string[] pages = GameRun.Looks(output).Skip(1).ToArray();
            // ToDictionary would throw if a level appeared on two pages, so each dish must be
            // shown on one page only.
            Dictionary<string, string> dishes = pages.SelectMany(p => Dishes(p)).ToDictionary(d => d.Key, d => d.Value);
            // Levels 1 to 30 in all, ten per page: dish 1 enabled with its cherry lit, dish 3
            // current with the marker, and 4 to 30 disabled.
            Assert.Equal(Enumerable.Range(1, 30).Select(i => i.ToString()), dishes.Keys.OrderBy(int.Parse));
            Assert.Equal(new[] { 10, 10, 10 }, pages.Select(p => Dishes(p).Count));
            Assert.StartsWith("dish_enable", dishes["1"]);
            Assert.Contains("Cherry <icon_cherry_on>", dishes["1"]);
            Assert.StartsWith("dish_current", dishes["3"]);
            Assert.Contains("PacmanMarker", dishes["3"]);
            Assert.All(Enumerable.Range(4, 27), i => Assert.StartsWith("dish_disable", dishes[i.ToString()]));
            Assert.Matches("(?s)lblHeartCount \"5\".*lblCandyCount \"7\".*lblFruitCount \"2\".*lblFruitLeft \"4\"", pages[0]);
            // The two fruit count against the second floor's lock of six, while the third floor's
            // lock of twelve shows 0.
            Assert.Matches("Lock2 <floor_lock>\n +lblFruitCount \"2\"\n +lblFruitNeed \"/6\"", pages[1]);
            Assert.Matches("Lock3 <floor_lock>\n +lblFruitCount \"0\"\n +lblFruitNeed \"/12\"", pages[2]);
        }

        [Theory]
        [InlineData(3, "4", "28:")]
        [InlineData(4, "5", "Full")]
        public void Job7_HeartTimerAddsHeartsAndCountsDown(int hearts, string shown, string timer)
        {
            // The last heart was added 1900 seconds ago. With 3 hearts the expected 4 and a timer
            // from 28: fit one heart per 1800 seconds with 1700 seconds (28:20) left to the next;
            // with 4 hearts the count reaches 5 and the timer reads Full.
            string dir = GameRun.Profile("{\"heartCount\": " + hearts + ", \"lastTimeAddHeart\": \"" + GameRun.Ago(1800 + 100) + "\"}");
            string output = GameRun.Run(dir, "wait 7;look");

            string floor = GameRun.After(output, "look");
            Assert.Contains("lblHeartCount \"" + shown + "\"", floor);
            Assert.Contains("lblHeartTimer \"" + timer, floor);
        }

        [Fact]
        public void Job8_MissionInfoOpensForStageOneAndNotForADisabledDish()
        {
            // Stage 1's dish opens its mission panel; after Exit, dish 2, still disabled at stage
            // 1, must open nothing.
            string output = GameRun.Run(GameRun.Profile("{}"), "wait 7;click FloorDishUI(Clone) 1;wait 1;look;" +
                "click btnExit;wait 1;look;click FloorDishUI(Clone) 2;wait 1;look");

            string[] looks = GameRun.Looks(output);
            Assert.Contains("lblStage \"1\"", looks[1]);
            Assert.Contains("lblInfo \"クッキーを2個食べよう！\"", looks[1]);
            Assert.Matches("lblFruitEated \"0\"\n +lblFruitMax \"/2\"", looks[1]);
            Assert.Contains("<slider_body>", looks[1]);
            Assert.DoesNotContain("lblStage", looks[2]);
            Assert.DoesNotContain("lblStage", looks[3]);
            // No line of the whole output may contain the word error.
            Assert.DoesNotContain("error", output);
        }
    }

    /// <summary>The floor map's screens, in the running game.</summary>
    [Collection("InProcess")]
    public class FloorInGameTests
    {
        /// <summary>A config of other than thirty stages still ends the floor map's start-up: the page is focused and logged.</summary>
        [Fact]
        public void FloorMapStartsForAConfigOfTwentyStages()
        {
            InProcessGame.ToFloor();
            GameConfigData config = GameManager.Instance.dataInfoManager.gameConfigData;
            FloorContainer[] floors = config.FloorContainer;
            string output;
            try
            {
                // Keeps the first two floor containers and reloads the floor scene; the output is
                // captured before the finally block restores the full config and reloads again for
                // later tests.
                config.FloorContainer = floors.Take(2).ToArray();
                GameManager.Instance.sceneManager.LoadScene("FloorScene");
                output = InProcessGame.Run("wait 3");
            }
            finally
            {
                config.FloorContainer = floors;
                GameManager.Instance.sceneManager.LoadScene("FloorScene");
                InProcessGame.Run("wait 3");
            }

            // The screen log shows that start-up reached the focusing of the first page.
            Assert.Contains("[GA] screen Floor1", output);
        }

        /// <summary>A mission panel first shown with hearts offers and plays the ad once the hearts have run out; a skipped ad gives no heart.</summary>
        [Fact]
        public void MissionPanelShownWithHeartsPlaysTheAdWithout()
        {
            InProcessGame.ToFloor();
            PlayerData data = GameManager.Instance.dataInfoManager.playerData;
            // The panel is first opened and closed with five hearts, then hearts drop to zero and
            // it is reopened, so it must switch to the ad offer on reopening.
            data.heartCount = 5;
            InProcessGame.Run("wait 3;click FloorDishUI(Clone) 1;wait 1;click btnExit;wait 1");
            data.heartCount = 0;
            InProcessGame.Run("click FloorDishUI(Clone) 1;wait 1");
            // Sends the ad-finished message by hand without an ad having been started; the heart
            // count is expected to stay 0.
            UnityEngine.GameObject.Find("MaioAdsAndroidManager").SendMessage("OnFinishedAdEventHandler", "true");
            int heartsAfterSkip = data.heartCount;
            // An ad played from the button, given five seconds, adds one heart and brings back
            // Play; hearts are reset to five afterwards for later tests.
            string look = GameRun.After(InProcessGame.Run("wait 1;click btnViewAds;wait 5;look;click btnExit;wait 1"), "look");
            int hearts = data.heartCount;
            data.heartCount = 5;

            Assert.Equal(0, heartsAfterSkip);
            Assert.Equal(1, hearts);
            Assert.Contains("btnPlay <btn_play> [button]", look);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 5, a stage played through the start program. The fixed boards (stages 1, 3, 4: 5×5,
    /// stage 2: 6×5) put cell (r, c) at x = 80 + 120c, y = top - 120r; stage 5 (12×9) pans, so its
    /// taps are the screen positions its looks showed.
    /// </summary>
    public class BattleTests
    {
        /// <summary>Plays the stage from its dish until the player's turn, then the commands; the looks (look i is [i]).</summary>
        internal static string[] Play(string dir, int stage, string commands)
        {
            string wait = stage == 5 ? "11" : "7";
            return GameRun.Looks(GameRun.Run(dir, "wait 6;click FloorDishUI(Clone) " + stage + ";wait 1;click btnPlay;wait " + wait + ";" + commands));
        }

        /// <summary>
        /// A path: "r,c" taps that cell of a fixed board (its top row at y = 868 on stage 2, else 808)
        /// and waits 2 s for the moves; "@x,y" taps that screen position and waits 3 s; "wS" waits S s;
        /// "L" looks.
        /// </summary>
        internal static string Moves(int stage, string path)
        {
            int top = stage == 2 ? 868 : 808;
            return string.Concat(path.Split(' ').Select(s =>
            {
                if (s == "L")
                    return "look;";
                if (s[0] == 'w')
                    return "wait " + s.Substring(1) + ";";
                if (s[0] == '@')
                    return "tap " + s.Substring(1).Replace(',', ' ') + ";wait 3;";
                string[] rc = s.Split(',');
                return "tap " + (80 + 120 * int.Parse(rc[1])) + " " + (top - 120 * int.Parse(rc[0])) + ";wait 2;";
            }));
        }

        /// <summary>The screen positions of the shown objects of that name, in order.</summary>
        private static string[] At(string look, string name)
        {
            return Regex.Matches(look, "\n *" + Regex.Escape(name) + " <[^>]*> @(\\(-?\\d+,-?\\d+\\))").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void Job1_PlaySpendsAHeartAndStartsTheBoardWithItsHudThenReadyGo()
        {
            string dir = GameRun.Profile("{\"CurrentStage\": 1}");
            string[] looks = GameRun.Looks(GameRun.Run(dir, "wait 6;click FloorDishUI(Clone) 1;wait 1;click btnPlay;wait 3.5;look;wait 1;look;wait 2.5;look;" +
                "tap 80 448;wait 2;look"));

            Assert.Contains("[scene GamePlayScene]", looks[1]);
            Assert.Contains("imgReady <ready>", looks[1]);
            Assert.Equal(new[] { "(80,328)" }, At(looks[1], "Pacman(Clone)"));
            Assert.Equal(new[] { "(560,808)" }, At(looks[1], "PinkGhost(Clone)"));
            Assert.Equal(new[] { "(320,328)", "(80,568)" }, At(looks[1], "Cookie(Clone)"));
            Assert.Matches("PacmanStep\\(Clone\\) <\\w+>\n +lblText \"1\"", looks[1]);
            Assert.Equal(3, Regex.Matches(looks[1], "btnBattleItemUI\\(Clone\\) <item_\\w+> \\[button\\]\n +lblAmount \"2\"").Count);
            Assert.Matches("Icon <condition_cookie>\n +lblCount \"2\"", looks[1]);
            Assert.Contains("imgGo <go>", looks[2]);
            Assert.DoesNotContain("imgGo", looks[3]);
            Assert.Contains("[playing] BGM_B_02", looks[3]);
            Assert.Equal(new[] { "(80,448)" }, At(looks[4], "Pacman(Clone)"));
            Assert.Contains("\"heartCount\": 4", GameRun.Prefs(dir));

            // Stage 5 is larger than the screen: the camera goes round its corners (the board's
            // background moves), with Ready, and comes back to the hero with Go.
            looks = GameRun.Looks(GameRun.Run(GameRun.Profile("{\"CurrentStage\": 5}"), "wait 6;click FloorDishUI(Clone) 5;wait 1;click btnPlay;wait 4" +
                string.Concat(Enumerable.Repeat(";wait 0.5;look", 12))));
            string[] camera = looks.Skip(1).Select(l => At(l, "Background").Single()).ToArray();
            int corner = Array.IndexOf(camera, "(100,416)");
            Assert.Equal("(540,720)", camera[0]);
            Assert.True(corner > 0);
            Assert.Contains("Goal(Clone) <goal>", looks[corner + 1]);
            Assert.Empty(At(looks[corner + 1], "Pacman(Clone)"));
            Assert.Contains(looks.Skip(corner + 1), l => l.Contains("imgReady <ready>"));
            Assert.Contains("(100,720)", camera.Skip(corner));
            Assert.Contains(looks.Skip(corner + 1), l => l.Contains("imgGo <go>") && At(l, "Pacman(Clone)").SequenceEqual(new[] { "(60,60)" }));
            Assert.Contains("[playing] BGM_B_02", looks[12]);
        }

        /// <summary>
        /// Stage 2: the hero at (4,1) has white chocolate at (3,1), a hidden point at (3,2), black
        /// chocolate on the road to (4,2), a hidden road to (3,0); (5,0) is a swap point to (0,0). A
        /// wall across row 2 leaves a gap at (2,0) to the goal's side; (5,4) is a dead end.
        /// </summary>
        [Fact]
        public void Job2_ATapMovesToAnOpenNeighbourOnlyAndHoldingShowsTheMarks()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 2}"), 2, Moves(2, "5,3 3,0 3,1 3,2 4,2 L") + "down 200 388;wait 1;look;up 200 388;wait 1;look;" +
                Moves(2, "5,1 L 4,1 L 5,0 L"));

            Assert.Equal(new[] { "(200,388)" }, At(looks[1], "Pacman(Clone)"));
            Assert.Equal(new[] { "(560,868)" }, At(looks[1], "PinkGhost(Clone)"));
            Assert.Equal(new[] { "(80,388)", "(80,268)", "(200,268)", "(320,268)" }, At(looks[2], "Mark"));
            Assert.Equal(new[] { "(440,268)", "(440,508)" }, At(looks[2], "LightFruit"));
            Assert.Empty(At(looks[3], "Mark"));
            Assert.Equal(new[] { "(200,268)" }, At(looks[4], "Pacman(Clone)"));
            Assert.Equal(new[] { "(440,748)" }, At(looks[4], "PinkGhost(Clone)"));
            Assert.Equal(At(looks[4], "Pacman(Clone)").Concat(At(looks[4], "PinkGhost(Clone)")),
                At(looks[5], "Pacman(Clone)").Concat(At(looks[5], "PinkGhost(Clone)")));
            Assert.Equal(new[] { "(80,868)" }, At(looks[6], "Pacman(Clone)"));
        }

        /// <summary>The win path of stage 1: the power cookie, the ghost, both cookies, the cherry, the goal.</summary>
        internal const string WinPath = "3,1 2,2 1,3 1,2 2,1 2,0 3,0 4,1 4,2 3,3 2,3 1,4 0,4";

        [Fact]
        public void Job3_EatingAPowerCookieTheGhostACookieAndAFruit()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 1}"), 1, Moves(1, "3,1 2,2 L 1,3 L 1,2 2,1 2,0 L 3,0 L 4,1 4,2 3,3 L"));

            // Power: the ghost is frightened (no idle face) and stays; its bubble shows the turns left.
            Assert.Empty(At(looks[1], "PowerCookie(Clone)"));
            Assert.Equal(new[] { "(440,688)" }, At(looks[1], "PinkGhost(Clone)"));
            Assert.Empty(At(looks[1], "Idle"));
            Assert.Matches("GhostStep\\(Clone\\) <\\w+>\n +lblText \"2\"", looks[1]);
            Assert.Contains("txtGhostCount \"0\"", looks[1]);
            // The ghost eaten: the counter goes up.
            Assert.Empty(At(looks[2], "PinkGhost(Clone)"));
            Assert.Contains("txtGhostCount \"1\"", looks[2]);
            // A cookie, the power over: its condition goes down, one more step this turn, a ghost at
            // the goal; the frightened ghosts' sound has stopped.
            Assert.Equal(new[] { "(320,328)" }, At(looks[3], "Cookie(Clone)"));
            Assert.Matches("Icon <condition_cookie>\n +lblCount \"1\"", looks[3]);
            Assert.Matches("PacmanStep\\(Clone\\) <\\w+>\n +lblText \"1\"", looks[3]);
            Assert.Equal(new[] { "(560,808)" }, At(looks[3], "BlueGhost(Clone)"));
            Assert.DoesNotContain("Sound_GhostIjike", looks[3]);
            // The blue ghost makes for the cherry at (3,3), not for the hero at (3,0).
            Assert.Equal(new[] { "(560,688)" }, At(looks[4], "BlueGhost(Clone)"));
            // The second cookie meets the condition; the cherry lights the fruit slider.
            Assert.Contains("Check <condition_check>", looks[5]);
            Assert.Empty(At(looks[5], "Cherry(Clone)"));
            Assert.DoesNotContain("<slider_header_on>", looks[4]);
            Assert.Contains("<slider_header_on>", looks[5]);
        }

        /// <summary>
        /// Stage 5: Mamezou digs the road (9,1)-(8,1) after the hero's 2nd move; NusuttoMame steals
        /// the cookie at (8,5) after the 3rd and puts it at (2,2) after the 5th; the pink ghost
        /// comes down from the goal (0,8).
        /// </summary>
        [Fact]
        public void Job4_GhostsChaseMamezouDigsAndNusuttoMameMovesACookie()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 5}"), 5, Moves(5, "@180,180 L @180,300 w3 L @300,420 L @420,540 L @321,660 @441,780 L"));

            Assert.Empty(At(looks[1], "B_Choco(Clone)"));
            Assert.Equal(new[] { "(180,360)" }, At(looks[2], "B_Choco(Clone)"));
            Assert.Empty(At(looks[3], "NusuttoMame(Clone)"));
            // The camera panned one cell right: (8,5) is at (561,420), the hero at (7,3).
            Assert.Equal(new[] { "(321,540)" }, At(looks[4], "Pacman(Clone)"));
            Assert.Equal(new[] { "(561,420)" }, At(looks[4], "NusuttoMame(Clone)"));
            Assert.Equal(new[] { "(321,180)", "(441,780)" }, At(looks[4], "Cookie(Clone)"));
            Assert.Equal(new[] { "(441,900)" }, At(looks[4], "PinkGhost(Clone)"));
            // The hero at (5,4) on (320,569): the cookie is back at (2,2).
            Assert.Equal(new[] { "(320,569)" }, At(looks[5], "Pacman(Clone)"));
            Assert.Equal(new[] { "(80,929)" }, At(looks[5], "Cookie(Clone)"));
        }

        /// <summary>Stage 5 with seed 3: the beans walk the board between turns, but a hero who waits is never caught.</summary>
        [Fact]
        public void BeansWalkingBetweenTurnsDoNotCatchTheHero()
        {
            string look = GameRun.Looks(GameRun.Run(GameRun.Profile("{\"CurrentStage\": 5}"), "wait 6;click FloorDishUI(Clone) 5;wait 1;click btnPlay;wait 71;look",
                new Dictionary<string, string> { { "GAME_RANDOM_SEED", "3" } }))[1];

            Assert.DoesNotContain("lblText \"ゴーストにつかまった！\"", look);
            Assert.Contains("Pacman(Clone) <pacman> @(60,60)", look);
        }

        [Fact]
        public void Job5_WinShowsStageClearThenTheRewardsThenTheNextDish()
        {
            string dir = GameRun.Profile("{\"CurrentStage\": 1}");
            string[] looks = Play(dir, 1, Moves(1, WinPath) + "wait 3;look;click btnExit;wait 2;look;click btnNext;wait 3;look");

            Assert.Contains("btnExit <btn_next> [button]", looks[1]);
            Assert.Single(Regex.Matches(looks[2], "Ghost\\(Clone\\) <reward_lollipop>"));
            Assert.Matches("lblFruitCount \"1\"\n +lblFruitMax \"/2\"", looks[2]);
            Assert.Contains("[scene FloorScene]", looks[3]);
            Assert.Matches("<dish_current> \\[button\\]\n +lblLevel \"2\"", looks[3]);
            Assert.Matches("lblHeartCount \"5\"(.|\n)*lblCandyCount \"1\"(.|\n)*lblFruitCount \"1\"", looks[3]);
            string prefs = GameRun.Prefs(dir);
            Assert.Contains("\"CurrentStage\": 2", prefs);
            Assert.Contains("\"heartCount\": 5", prefs);
            Assert.Contains("\"LollipopCount\": 1", prefs);
            Assert.Contains("\"FruitCount\": 1", prefs);
            Assert.Contains("\"BattleHistory\": \"1;3,|2;|\"", prefs);
        }

        /// <summary>A replay that eats only the fruit the first clear missed still records it and pays for it.</summary>
        [Fact]
        public void ReplayRecordsAFruitKindTheHistoryLacks()
        {
            string dir = GameRun.Profile("{\"CurrentStage\": 2, \"BattleHistory\": \"1;7,|\"}");
            Play(dir, 1, Moves(1, WinPath) + "wait 3");

            Assert.Equal(1, (int)GameRun.Prefs(dir, "FruitCount"));
            Assert.Equal("1;7,3,|2;|", (string)GameRun.Prefs(dir, "BattleHistory"));
        }

        [Fact]
        public void Job6_LossShowsItsReasonReplayOpensTheMissionAndExitGoesToTheFloor()
        {
            string dir = GameRun.Profile("{\"CurrentStage\": 1}");
            string[] looks = Play(dir, 1, Moves(1, "3,1 2,2 1,3 0,4") + "wait 3;look;click btnReplay;wait 2;look;" +
                "click btnExit btn_x;wait 1;click btnExit btn_exit;wait 3;look");

            Assert.Contains("lblText \"クリア条件達成ならず！\"", looks[1]);
            Assert.Contains("lblHeartCount \"4\"", looks[1]);
            Assert.Contains("lblStage \"1\"", looks[2]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[2]);
            Assert.Contains("[scene FloorScene]", looks[3]);
            Assert.Matches("<dish_current> \\[button\\]\n +lblLevel \"1\"", looks[3]);
            string prefs = GameRun.Prefs(dir);
            Assert.Contains("\"CurrentStage\": 1", prefs);
            Assert.Contains("\"heartCount\": 4", prefs);
            Assert.Contains("\"BattleHistory\": \"1;|\"", prefs);
        }

        #region Rules

        /// <summary>Stage 2: the orange in the pocket (3,3) is eaten on the way to (4,4), then the swap point leads to the goal's side.</summary>
        [Fact]
        public void Stage2IsWonThroughTheOrangesPocket()
        {
            string look = Play(GameRun.Profile("{\"CurrentStage\": 2}"), 2, Moves(2, "4,0 5,0 1,0 2,0 3,0 4,0 5,1 4,2 3,3 4,4 5,3 5,2 4,1 5,0 0,1 0,2 0,3 0,4 w3 L"))[1];

            Assert.Contains("btnExit <btn_next> [button]", look);
        }

        /// <summary>A second battle in one run takes its effects from the pool the first one filled: eating there still counts.</summary>
        [Fact]
        public void EatingInASecondBattleOfARun()
        {
            string battle = "click FloorDishUI(Clone) 1;wait 1;click btnPlay;wait 7;tap 80 448;wait 2;tap 80 568;wait 2;";
            string output = GameRun.Run(GameRun.Profile("{\"CurrentStage\": 1}"), "wait 6;" + battle + "click btnSetting;wait 1;click btnExitBattle;wait 5;" + battle + "look");

            Assert.DoesNotContain("Exception", output);
            Assert.Matches("Icon <condition_cookie>\n +lblCount \"1\"", GameRun.Looks(output)[1]);
        }

        /// <summary>
        /// Stage 3, a cookie next to the start: a turn has one step plus one a cookie, the ghosts move
        /// after the last; the ghost the cookie calls waits while the goal holds one and comes at
        /// the end of the enemy turn that frees it.
        /// </summary>
        [Fact]
        public void CookieAddsAStepAndItsGhostWaitsForTheGoalToBeFree()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 3}"), 3, Moves(3, "4,1 L 3,1 L 2,0 L 1,0 L"));

            Assert.Matches("PacmanStep\\(Clone\\) <\\w+>\n +lblText \"1\"", looks[1]);
            Assert.Equal(new[] { "(560,808)" }, At(looks[1], "PinkGhost(Clone)"));
            Assert.Empty(At(looks[1], "BlueGhost(Clone)"));
            Assert.Matches("PacmanStep\\(Clone\\) <\\w+>\n +lblText \"2\"", looks[2]);
            Assert.Equal(new[] { "(440,688)" }, At(looks[2], "PinkGhost(Clone)"));
            Assert.Equal(new[] { "(560,808)" }, At(looks[2], "BlueGhost(Clone)"));
            // The next turn's first step: nobody else moves; its second: both ghosts do.
            Assert.Equal(new[] { "(440,688)", "(560,808)" }, At(looks[3], "PinkGhost(Clone)").Concat(At(looks[3], "BlueGhost(Clone)")));
            Assert.Equal(new[] { "(320,808)", "(440,808)" }, At(looks[4], "PinkGhost(Clone)").Concat(At(looks[4], "BlueGhost(Clone)")));
        }

        /// <summary>Stage 4: the ghost waits for the mouse to end its run before it moves.</summary>
        [Fact]
        public void GhostsMoveOnlyAfterTheMouse()
        {
            string look = Play(GameRun.Profile("{\"CurrentStage\": 4}"), 4, "tap 200 448;wait 1;look")[1];

            Assert.Equal(new[] { "(200,448)" }, At(look, "Pacman(Clone)"));
            Assert.NotEqual(new[] { "(320,568)" }, At(look, "Mouse(Clone)"));
            Assert.Equal(new[] { "(560,808)" }, At(look, "PinkGhost(Clone)"));
        }

        /// <summary>Stage 1: the ghost eaten at (1,3) stays away three enemy turns, then comes back there.</summary>
        [Fact]
        public void EatenGhostRevivesWhereItWasEatenAfterThreeEnemyTurns()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 1}"), 1, Moves(1, "3,1 2,2 1,3 L 1,2 L 2,1 L"));

            Assert.Empty(At(looks[1], "PinkGhost(Clone)"));
            Assert.Empty(At(looks[2], "PinkGhost(Clone)"));
            Assert.Equal(new[] { "(440,688)" }, At(looks[3], "PinkGhost(Clone)"));
        }

        /// <summary>Stage 2: the swap point (5,0) leads to (0,0), and (0,0) back to (5,0).</summary>
        [Fact]
        public void SwapPointsCarryTheHeroBothWays()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 2}"), 2, Moves(2, "5,0 L 0,1 1,0 0,0 L"));

            Assert.Equal(new[] { "(80,868)" }, At(looks[1], "Pacman(Clone)"));
            Assert.Equal(new[] { "(80,268)" }, At(looks[2], "Pacman(Clone)"));
        }

        /// <summary>
        /// Stage 2: the pink ghost chases the hero below the wall of row 2 around its only gap,
        /// (0,4) to (2,0) in the fewest moves, one column a turn.
        /// </summary>
        [Fact]
        public void GhostChasesAroundTheWallByTheShortestPath()
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": 2}"), 2, Moves(2, "5,1 L 5,2 L 5,3 L 4,2 L"));

            Assert.Equal(new[] { "(440,748)", "(320,748)", "(200,748)", "(80,628)" }, looks.Skip(1).Select(l => At(l, "PinkGhost(Clone)").Single()));
        }

        /// <summary>Stage 5: (10,1), (9,1), (8,2), (7,3), the power cookie (6,3), a cookie (5,4), then the pink ghost at (4,4).</summary>
        private const string Stage5Ghost = "@180,180 @180,300 @300,420 @420,540 @321,660 @441,780 L @320,689 L";

        /// <summary>
        /// Each condition, met by eating: each look after a step matches its pattern and the last shows
        /// every condition checked. Stage 2: two kinds of fruit; stage 3: the gift opens into its
        /// cherry, the melon counts down; stage 4: the banana hides until another fruit is eaten, the
        /// mouse runs; stage 5: a power cookie and the ghost.
        /// </summary>
        [Theory]
        [InlineData(2, "5,2 5,3 L 4,2 3,3 L", new[] { "<slider_header_on>" })]
        [InlineData(3, "4,1 L 3,1 L 2,2 w0.25 L w2 L", new[] { "Count \"4\"", "Gift\\(Clone\\) <fruit_gift> @\\(200,448\\)(.|\n)*Count \"3\"",
            "Gift_Cherry\\(Clone\\) <gift_open_cherry> @\\(200,448\\)" })]
        [InlineData(4, "L 3,1 w1 L 3,2 w1 4,3 w1 L", new[] { "^(?!(.|\n)*Banana)(.|\n)*Mouse\\(Clone\\) <fruit_mouse> @\\(320,568\\)",
            "Mouse\\(Clone\\) <fruit_mouse> @\\(320,448\\)\n +Banana\\(Clone\\) <fruit_banana> @\\(440,328\\)" })]
        [InlineData(5, Stage5Ghost, new[] { "Icon <condition_ghost>\n +lblCount \"1\"", "txtGhostCount \"1\"" })]
        public void ConditionsAreMetByEatingTheirKind(int stage, string path, string[] patterns)
        {
            string[] looks = Play(GameRun.Profile("{\"CurrentStage\": " + stage + "}"), stage, Moves(stage, path));

            for (int i = 0; i < patterns.Length; i++)
                Assert.Matches(patterns[i], looks[i + 1]);
            Assert.DoesNotContain("Icon <condition_", looks[looks.Length - 1]);
            Assert.Contains("Check <condition_check>", looks[looks.Length - 1]);
        }

        /// <summary>
        /// Each loss reason, with its text and the board that shows why: a ghost on the hero (stage 4),
        /// no open neighbour in the dead end (5,4) (stage 2), the melon at 0 (stage 3, where the gift at
        /// (2,0) has opened into a ghost), the power of the cookie at (9,2) over with no ghost eaten
        /// (stage 5).
        /// </summary>
        [Theory]
        [InlineData(4, "3,1 w1 2,1 w1 1,1", "ゴーストにつかまった！", "Pacman\\(Clone\\) <pacman> @\\(200,688\\)\n +PinkGhost\\(Clone\\) <ghost_pink> @\\(2\\d\\d,688\\)")]
        [InlineData(2, "5,2 5,3 5,4", "進める道がなくなった！", "Pacman\\(Clone\\) <pacman> @\\(560,268\\)")]
        [InlineData(3, "4,1 3,1 2,0 1,0 1,1", "クリア条件達成ならず！", "Count \"0\"(.|\n)*GreenGhost\\(Clone\\) <ghost_green> @\\(80,568\\)")]
        [InlineData(5, "@180,180 @300,300 @300,420 @300,540", "クリア条件達成ならず！", "txtGhostCount \"0\"(.|\n)*Icon <condition_ghost>\n +lblCount \"1\"")]
        public void LossShowsItsReason(int stage, string path, string reason, string board)
        {
            string look = Play(GameRun.Profile("{\"CurrentStage\": " + stage + "}"), stage, Moves(stage, path + " w3 L"))[1];

            Assert.Contains("lblText \"" + reason + "\"", look);
            Assert.Matches(board, look);
        }

        #endregion
    }
}

/*
 * Drives the game through GameRun scripts of waits, clicks, drags and looks, then checks the text
 * each look prints, the saved preferences and the files left in the profile folder. Helper methods
 * copy parts of the test output into fresh folders, so a test can point the game at an altered
 * server or at a scene with cloud saving switched on. Tests in the InProcess collection instead
 * drive the one running game through InProcessGame and GameManager.Instance, so they change shared
 * state and must put it back. ShareTests plays a stage through BattleTests.Play and checks the
 * share flows by the Android calls the game logs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using Xunit;

namespace Tests
{
    /// <summary>The jobs of the services issue, played through the start program, then the rules they rest on.</summary>
    [Collection("InProcess")]
    public class ServicesTests
    {
        /// <summary>
        /// Script prefix that presses Play on the home screen and waits for the floor map; the dish
        /// and notice steps that follow assume the map is up by then.
        /// </summary>
        private const string ToFloor = "wait 1;click btnPlay;wait 8;";
        /// <summary>
        /// Script prefix that opens the settings panel, with a second's wait before the click so
        /// the home screen has started and after it so the panel has shown.
        /// </summary>
        private const string Settings = "wait 1;click btnSetting;wait 1;";

        /// <summary>A copy, in a new temp folder, of a folder of the test output (all of it for "").</summary>
        private static string Copy(string path)
        {
            // The source is resolved under the test binaries folder, and the target is a fresh
            // folder from GameRun.NewDataDir, so copies are never shared between tests.
            string from = Path.Combine(AppContext.BaseDirectory, path), to = GameRun.NewDataDir();
            foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                // Relative paths are kept, so pages/contact.html under the source lands at
                // pages/contact.html under the copy, with its folder created first.
                string target = Path.Combine(to, Path.GetRelativePath(from, f));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(f, target);
            }
            return to;
        }

        /// <summary>The setting for a copy of the game server with that file replaced, or removed when text is null.</summary>
        private static Dictionary<string, string> Server(string file, string text)
        {
            // Each call makes its own server copy, so the altered file affects only the run that
            // is given this setting.
            string dir = Copy("Assets/Server");
            // File.Delete does nothing when the file is absent; when text is null the file stays
            // removed, which makes the game meet a missing page or notice file.
            File.Delete(Path.Combine(dir, file));
            if (text != null)
                File.WriteAllText(Path.Combine(dir, file), text);
            // The trailing slash makes the folder a base URI, so file names the game appends
            // resolve inside it instead of replacing its last segment.
            return new Dictionary<string, string> { { "GAME_SERVER_URL", new Uri(dir + "/").AbsoluteUri } };
        }

        /// <summary>
        /// Snapshot of the saved fields, with items and battle history as their string forms, so
        /// Assert.Equal can compare two players element by element.
        /// </summary>
        private static object[] Fields(PlayerData d)
        {
            return new object[] { d.id, d.accountType, d.currentStage, d.heartCount, d.lollipopCount, d.fruitCount, d.lastTimeAddHeart, d.floorUnlock, d.ItemToString(), d.BattleHistoryToString() };
        }

        [Fact]
        public void Job1_SettingsSwitchSpritesSaveThemAndDriveMusicAndPush()
        {
            string dir = GameRun.Profile(null);
            // GameRun.Looks splits the output at each look: index 0 holds what was printed before
            // the first look and index n what the nth look printed. The script turns all three
            // switches off, then music and push back on, then push off again before closing.
            string[] looks = GameRun.Looks(GameRun.Run(dir, Settings + "click btnMusic;click btnSound;click btnPusnotification;wait 0.5;look;" +
                "click btnMusic;click btnPusnotification;wait 0.5;look;click btnPusnotification;click btnExit;wait 1;look"));

            Assert.Matches(@"btnMusic <btn_bgm_off> \S+\s+btnSound <btn_sound_off> \S+\s+btnPusnotification <btn_push_off>", looks[1]);
            Assert.DoesNotContain("[playing]", looks[1]);
            Assert.Matches(@"btnMusic <btn_bgm_on> \S+\s+btnSound <btn_sound_off> \S+\s+btnPusnotification <btn_push_on>", looks[2]);
            Assert.Contains("[playing] BGM_B_01", looks[2]);
            Assert.Contains("[Toast] Registered!!!", looks[1]);
            // The token may arrive during start-up or after the first toggle, so both parts of the
            // output are searched.
            Assert.Contains("token received", looks[0] + looks[1]);
            Assert.Contains("[Toast] Unregistered!!!", looks[2]);
            Assert.DoesNotContain("FullSettingUI", looks[3]);
            // Push ended switched off, so the registration file must be gone and the saved flags
            // must read music 1, sound 0, push 0.
            Assert.False(File.Exists(Path.Combine(dir, "gcm_registration")));
            Assert.Matches("\"SettingLocalMusic\": 1,\\s+\"SettingLocalSound\": 0,\\s+\"SettingLocalPush\": 0", GameRun.Prefs(dir));
        }

        [Theory]
        [InlineData("btnTutorial", "Tutorial")]
        [InlineData("btnStory", "Story")]
        public void Job2_SlidesOpenFromSettingsTurnPagesAndBackCloses(string button, string page)
        {
            // looks[1] is the first slide, looks[2] the slide after GameRun.Swipe, and looks[3]
            // the settings panel after Back.
            string[] looks = GameRun.Looks(GameRun.Run(GameRun.Profile(null), Settings + "click " + button + ";wait 1;look;" + GameRun.Swipe + "look;click btnBack;wait 1;look"));

            Assert.Contains(page + "1 <", looks[1]);
            Assert.Contains(page + "2 <", looks[2]);
            Assert.DoesNotContain(page + "2 <", looks[3]);
            Assert.Contains("btnTutorial <btn_how_to_play> [button]", looks[3]);
        }

        [Fact]
        public void Job3_EachPageButtonShowsItsPageAndBackClosesIt()
        {
            string[] buttons = { "btnContactUs", "btnInfomation", "btnPolicy", "btnTerm", "btnTrade", "btnCompany" };
            string[] pages = { "contact", "information", "policy", "terms", "law", "company" };
            // Each button is opened, looked at and closed in turn, so looks[1] to looks[6] belong
            // to the six buttons in array order and looks[7] to the settings panel after the last
            // Back.
            string[] looks = GameRun.Looks(GameRun.Run(GameRun.Profile(null), Settings + string.Concat(buttons.Select(b => "click " + b + ";wait 1;look;click btnBack;wait 0.5;")) + "look"));

            // Single throws unless exactly one webview line was printed, so a page left open by
            // the previous button also fails the test.
            for (int i = 0; i < pages.Length; i++)
                Assert.Matches("^\\[webview\\] file://\\S+/pages/" + pages[i] + "\\.html \"[^\"]+\"$", Regex.Matches(looks[i + 1], @"\[webview\].*").Single().Value);
            Assert.DoesNotContain("[webview]", looks[7]);
            Assert.DoesNotContain("<loading>", looks[7]);
        }

        [Fact]
        public void Job3_PageThatDoesNotAnswerShowsTheErrorWhoseButtonOpensTerms()
        {
            // The server copy lacks pages/contact.html, so the first look must show the error
            // dialog instead of a web view, and its retry button is expected to open the terms
            // page.
            string[] looks = GameRun.Looks(GameRun.Run(GameRun.Profile(null), Settings + "click btnContactUs;wait 1;look;click btnRetry;wait 1;look", Server("pages/contact.html", null)));

            Assert.Contains("<error_dialog>", looks[1]);
            Assert.DoesNotContain("[webview]", looks[1]);
            Assert.Matches("\\[webview\\] \\S+/pages/terms\\.html \"", looks[2]);
        }

        [Theory]
        [InlineData("{\"new\": true}", "", "btnOK")]
        [InlineData("{\"new\": false}", "push title=hello;", "btnX")]
        public void Job4_NoticeOpensOnTheFloorMapAndOkOrXClosesIt(string information, string push, string close)
        {
            // Two ways to the notice: a notice file whose new flag is true, or a flag of false
            // with a push message sent by the script; each case closes it by a different button.
            string[] looks = GameRun.Looks(GameRun.Run(GameRun.Profile(null), ToFloor + push + "wait 2;look;click " + close + ";wait 1;look", Server("information.json", information)));

            Assert.Matches("\\[webview\\] \\S+/pages/push\\.html \"", looks[1]);
            Assert.Contains("btnOK <btn_ok> [button]", looks[1]);
            Assert.DoesNotContain("[webview]", looks[2]);
            Assert.DoesNotContain("btnOK", looks[2]);
        }

        [Fact]
        public void Job6_FacebookSignsInAndLinksTheIdThenResumesAndLogsOut()
        {
            string dir = GameRun.Profile(null);
            // Makes the test Facebook login succeed; the checks below expect fb7 as the saved id
            // and tok7 as the token written to the cloud folder.
            var user = new Dictionary<string, string> { { "FACEBOOK_TEST_USER", "fb7,Alice,tok7" } };
            string first = GameRun.Run(dir, "wait 1;click btnFacebook;wait 8;look", user);
            // Read between the runs, before the logout in the second run can change the
            // preferences.
            string prefs = GameRun.Prefs(dir);
            // Same profile folder and user, so the second run resumes the session at start and
            // only then logs out.
            string second = GameRun.Run(dir, "wait 2;look;click btnLogOut;wait 8;look", user);

            Assert.Contains("[scene FloorScene]", first);
            Assert.Matches("\"idUser\": \"fb7\",\\s+\"accountType\": 1,", prefs);
            Assert.Equal("tok7", File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "cloud"), "login.facebook", SearchOption.AllDirectories).Single()));
            Assert.Contains("***Logined", second);
            Assert.Contains("[scene FloorScene]", second);
            Assert.False(File.Exists(Path.Combine(dir, "facebook_session")));
        }

        /// <summary>A copy of the game whose GameManager has useCognito set in its scene, as the README says.</summary>
        private static string CognitoGame()
        {
            // Copies the whole test output, so the edited scene leaves the shared game files
            // untouched.
            string game = Copy("");
            string scene = Path.Combine(game, "Assets", "Scenes", "HomeSceneShare.json");
            // Plain text replacement: if the scene JSON lacks that exact fragment, the copy keeps
            // cloud saving off and the cloud tests fail on their assertions rather than here.
            File.WriteAllText(scene, File.ReadAllText(scene).Replace("\"type\": \"GameManager\",", "\"type\": \"GameManager\", \"useCognito\": true,"));
            return game;
        }

        [Fact]
        public void Job7_WithCognitoPlayerDataIsSavedAndLoadedThroughTheCloud()
        {
            string game = CognitoGame(), dir = GameRun.Profile(null);
            // The first run reaches the floor map, which saves the new profile into the cloud
            // folder inside the profile.
            GameRun.Run(dir, ToFloor, null, game);
            string saved = Directory.GetFiles(Path.Combine(dir, "cloud"), "PlayerData.txt", SearchOption.AllDirectories).Single();
            // Only the cloud copy is edited, so a 77 shown by the next run can have come only from
            // the cloud.
            File.WriteAllText(saved, File.ReadAllText(saved).Replace("lollipopCount=0", "lollipopCount=77"));
            string output = GameRun.Run(dir, "wait 8;look", null, game);

            Assert.Contains("lblCandyCount \"77\"", output);
            // The local preferences never hold the count, which confirms the value shown was read
            // from the cloud.
            Assert.DoesNotContain("LollipopCount", GameRun.Prefs(dir));
        }

        /// <summary>Device B, logging in with the Facebook user of device A, takes A's cloud identity and its progress.</summary>
        [Fact]
        public void WithCognitoASecondDeviceResumesThroughTheSameFacebookLogin()
        {
            string game = CognitoGame(), cloud = GameRun.NewDataDir();
            // Both runs share one cloud folder but get separate profiles, standing for two
            // devices.
            var user = new Dictionary<string, string> { { "FACEBOOK_TEST_USER", "fb7,Alice,tok7" }, { "CLOUD_SYNC_DIR", cloud } };
            GameRun.Run(GameRun.Profile(null), "wait 1;click btnFacebook;wait 8", user, game);
            string saved = Directory.GetFiles(cloud, "PlayerData.txt", SearchOption.AllDirectories).Single();
            File.WriteAllText(saved, File.ReadAllText(saved).Replace("lollipopCount=0", "lollipopCount=77"));
            string output = GameRun.Run(GameRun.Profile(null), "wait 1;click btnFacebook;wait 8;look", user, game);

            Assert.Contains("lblCandyCount \"77\"", output);
        }

        [Fact]
        public void Job8_EachScreenLogsItsName()
        {
            string output = GameRun.Run(GameRun.Profile(null), ToFloor + "click btnSetting;wait 1;click btnPolicy;wait 1;click btnBack;click btnTutorial;wait 1;" + GameRun.Swipe);

            // Screen names in logged order: splash, home, first floor page, the policy page, then
            // the two tutorial pages either side of the swipe.
            Assert.Equal(new[] { "Splash", "Home2", "Floor1", "PrivatePolicy", "Tutorial1", "Tutorial2" },
                Regex.Matches(output, @"\[GA\] screen (\S+)").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void SavedSettingsAreShownAndObeyedAtTheNextRun()
        {
            // All three settings start switched off in the saved preferences.
            string dir = GameRun.SetPrefs(GameRun.Profile(null), "{\"SettingLocalMusic\": 0, \"SettingLocalSound\": 0, \"SettingLocalPush\": 0}");
            string output = GameRun.Run(dir, ToFloor + "click btnSetting;wait 1;look");

            Assert.Matches(@"<btn_bgm_off> \S+\s+btnSound <btn_sound_off> \S+\s+btnPusnotification <btn_push_off>", output);
            Assert.DoesNotContain("[playing]", output);
            Assert.False(File.Exists(Path.Combine(dir, "gcm_registration")));
        }

        [Fact]
        public void PushRegistrationIsKeptAcrossRuns()
        {
            string dir = GameRun.Profile(null);
            // The first run registers and writes the id; the second run must reuse it, receiving a
            // token without a new Registered toast.
            GameRun.Run(dir, ToFloor);
            string id = File.ReadAllText(Path.Combine(dir, "gcm_registration"));
            string again = GameRun.Run(dir, "wait 8");

            Assert.Contains("token received", again);
            Assert.DoesNotContain("Registered!!!", again);
            Assert.Equal(id, File.ReadAllText(Path.Combine(dir, "gcm_registration")));
        }

        [Theory]
        [InlineData("down 500 568;move 400 568;wait 0.5;up 400 568;wait 1;", 1)]
        [InlineData("down 100 568;move 500 568;up 500 568;wait 1;", 1)]
        [InlineData("down 500 568;move 470 568;up 470 568;wait 1;", 2)]
        [InlineData(GameRun.Swipe + GameRun.Swipe + GameRun.Swipe, 3)]
        public void SlideTurnsOnAQuarterDragOrAFlickWithinTheFirstAndLastPage(string drag, int page)
        {
            // A slow 100-pixel drag left stays on page 1; a drag right on the first page stays on
            // 1; a quick 30-pixel flick left turns to page 2; three swipes are expected to stop at
            // page 3. Exactly one Tutorial page name followed by a sprite may appear.
            string output = GameRun.Run(GameRun.Profile(null), Settings + "click btnTutorial;wait 1;" + drag + "look");

            Assert.Equal("Tutorial" + page, Regex.Matches(output, @"Tutorial\d(?= <)").Single().Value);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("not json")]
        public void NoNoticeWhenTheNewFlagCannotBeRead(string information)
        {
            // A missing notice file (null) and one that is not JSON must both leave the floor map
            // without a notice.
            Assert.DoesNotContain("[webview]", GameRun.Run(GameRun.Profile(null), ToFloor + "wait 2;look", Server("information.json", information)));
        }

        [Fact]
        public void CancelledFacebookLoginLeavesTheLoginButtons()
        {
            string dir = GameRun.Profile(null);
            // No FACEBOOK_TEST_USER is set, so the login reports failure and the home buttons stay
            // without a loading overlay.
            string output = GameRun.Run(dir, "wait 1;click btnFacebook;wait 3;look");

            Assert.Contains("***OnLoginResult False", output);
            Assert.Contains("btnFacebook <btn_facebook> [button]", output);
            Assert.DoesNotContain("<loading>", output);
            Assert.DoesNotContain("idUser", GameRun.Prefs(dir));
        }

        /// <summary>A profile saved on the device loads the same after its region has changed to day-first dates.</summary>
        [Fact]
        public void LocalProfileLoadsAfterTheRegionChanged()
        {
            // Lets the running game start so GameManager.Instance and its player data exist.
            InProcessGame.Run("wait 0.5");
            PlayerData data = GameManager.Instance.dataInfoManager.playerData;
            DateTime heartTime = data.lastTimeAddHeart;
            // Day 3 and month 12 differ and 12 is a valid month, so a load that read the saved
            // date by the dd.MM pattern would come back as 12 March, or fail, and the final
            // assertion would catch it.
            data.lastTimeAddHeart = new DateTime(2026, 12, 3, 10, 20, 30);
            data.Save();
            // A clone of the invariant culture, changed only in its short date pattern and
            // separator, stands for a day-first region.
            CultureInfo region = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            region.DateTimeFormat.ShortDatePattern = "dd.MM.yyyy";
            region.DateTimeFormat.DateSeparator = ".";
            CultureInfo.CurrentCulture = region;
            // A fresh object, so the value asserted can only have come from the saved profile.
            PlayerData loaded = new PlayerData();
            try
            {
                loaded.Load(null);
            }
            finally
            {
                // Restores the culture and the real heart time and saves again, since later tests
                // in the InProcess collection share the same game and profile.
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
                data.lastTimeAddHeart = heartTime;
                data.Save();
            }

            Assert.Equal(new DateTime(2026, 12, 3, 10, 20, 30), loaded.lastTimeAddHeart);
        }

        [Fact]
        public void CloudSaveSetsSavingUntilItAnswersKeepsEveryFieldAndPlayWaitsForIt()
        {
            InProcessGame.ToFloor();
            InProcessGame.Run("wait 3");
            GameManager game = GameManager.Instance;
            PlayerData data = game.dataInfoManager.playerData;
            PlayerData loaded = new PlayerData();
            // A save under way, as a battle's end or a quit makes; it is checked back field by field.
            string cloud = Environment.GetEnvironmentVariable("CLOUD_SYNC_DIR");
            Environment.SetEnvironmentVariable("CLOUD_SYNC_DIR", GameRun.NewDataDir());
            int lollipops = data.lollipopCount;
            data.lollipopCount = 42;
            data.GetHistory(1).FruitEated.Add(FruitName.Cherry);
            // Cloud saving is on for this one Save only, so the later restores of lollipops and
            // history stay local.
            game.useCognito = true;
            data.Save();
            game.useCognito = false;
            // The snapshot is taken right after the save and before the restore, so it matches
            // what was sent.
            object[] expected = Fields(data);
            // saving must be true straight after Save and false half a second later, once the
            // cloud has answered.
            bool during = CognitorManager.saving;
            InProcessGame.Run("wait 0.5");
            bool after = CognitorManager.saving;
            // Loads into the fresh object; the empty callback is enough because the wait that
            // follows lets the load finish.
            game.cognitorManager.LoadPlayerInfo(loaded, () => { });
            InProcessGame.Run("wait 0.5");
            Environment.SetEnvironmentVariable("CLOUD_SYNC_DIR", cloud);
            data.lollipopCount = lollipops;
            data.GetHistory(1).FruitEated.Remove(FruitName.Cherry);

            // Play pressed while a save is under way; the battle it would start is stopped after.
            int hearts = data.heartCount, last = FloorUI.lastMisionPlay;
            DateTime heartTime = data.lastTimeAddHeart;
            // Forces the saving flag while Play is pressed on stage 1: the game must show loading
            // and keep the hearts, then spend one heart once the flag clears.
            CognitorManager.saving = true;
            string waiting = InProcessGame.Run("click FloorDishUI(Clone) 1;wait 0.5;click btnPlay;wait 1;look");
            int heartsWhileSaving = data.heartCount;
            CognitorManager.saving = false;
            InProcessGame.Run("wait 0.6");
            int heartsAfter = data.heartCount;
            MissionInfoUI ui = game.uiManager.container.missionInfoUI;
            // Kills the fade tween and hides the mission panel so the battle the delayed Play
            // started goes no further, then restores hearts, heart time and the last mission.
            ui.fadeScene.rectTransform.DOKill();
            ui.fadeScene.gameObject.SetActive(false);
            ui.Hide();
            data.heartCount = hearts;
            data.lastTimeAddHeart = heartTime;
            FloorUI.lastMisionPlay = last;

            Assert.True(during);
            Assert.False(after);
            Assert.Equal(expected, Fields(loaded));
            Assert.Equal(42, loaded.lollipopCount);
            Assert.Contains("<loading>", waiting);
            Assert.Equal(hearts, heartsWhileSaving);
            // Exactly one heart spent shows that Play ran once, after the save ended.
            Assert.Equal(hearts - 1, heartsAfter);
        }
    }

    /// <summary>Share (job 5): the pause menu shares a screenshot, the clear screen the store link.</summary>
    public class ShareTests
    {
        [Fact]
        public void Job5_PictureShareHidesThePauseMenuSharesTheScreenshotAndComesBack()
        {
            // Stage 1 in the profile so BattleTests.Play can start it; looks[1] is taken one
            // second after Share, looks[2] six seconds after, looks[3] ten.
            string dir = GameRun.Profile("{\"CurrentStage\": 1}");
            string[] looks = BattleTests.Play(dir, 1, "click btnSetting;wait 1;click btnShare;wait 1;look;wait 5;look;wait 4;look");

            Assert.DoesNotContain("btnResume", looks[1]);
            Assert.Contains("Loading <loading>", looks[1]);
            Assert.Contains("[Java] android.content.Intent.setType(image/*)", looks[1]);
            Assert.Contains("startActivity(android.content.Intent)", looks[1]);
            // The share sheet opened at 3.6 s; the share is not ended under the app it went to.
            Assert.DoesNotContain("btnResume", looks[2]);
            // By ten seconds the share has ended: the pause menu is back, loading is gone and the
            // screenshot file has been removed from the profile.
            Assert.Contains("btnResume <btn_resume> [button]", looks[3]);
            Assert.DoesNotContain("Loading <loading>", looks[3]);
            Assert.False(File.Exists(Path.Combine(dir, "Pacman.png")));
        }

        [Fact]
        public void Job5_LinkShareSendsTheStoreLinkAndTheOverlayHidesAgain()
        {
            // Wins stage 1 along BattleTests.WinPath, then presses Share on the clear screen three
            // seconds later.
            string[] looks = BattleTests.Play(GameRun.Profile("{\"CurrentStage\": 1}"), 1, BattleTests.Moves(1, BattleTests.WinPath) +
                "wait 3;click btnShare;wait 0.5;look;wait 7;look");

            Assert.Contains("Loading <loading>", looks[1]);
            // The intent extra is logged before the first look, so it is searched for in looks[0].
            Assert.Contains("[Java] android.content.Intent.putExtra(, https://apps.example.com/maze)", looks[0]);
            // Seven seconds on, the share button is back and the loading overlay has gone.
            Assert.Contains("btnShare <btn_share> [button]", looks[2]);
            Assert.DoesNotContain("Loading <loading>", looks[2]);
        }
    }
}

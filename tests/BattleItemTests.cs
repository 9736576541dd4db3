using System.Globalization;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The battle's items, item shop and pause menu, played on stage 1 (5×5: the hero at (4,0), the
    /// ghosts' goal (0,4), a cherry at (3,3), an orange at (1,1), cookies at (4,2) and (2,0)).
    /// </summary>
    public class BattleItemTests
    {
        private static string[] Play(string dir, string commands)
        {
            // Each look's screen, without the commands after it.
            return BattleTests.Play(dir, 1, commands).Select(s => s.Split("\n> ")[0]).ToArray();
        }

        /// <summary>A tap on cell (r, c), then the moves' time.</summary>
        internal static string Tap(int r, int c)
        {
            return "tap " + (80 + 120 * c) + " " + (808 - 120 * r) + ";wait 3;";
        }

        private static string At(int r, int c)
        {
            return "@(" + (80 + 120 * c) + "," + (808 - 120 * r) + ")";
        }

        private static string Slot(string item, int amount)
        {
            return "<item_" + item + (amount > 0 ? "" : "_lock") + "> [button]\n      lblAmount \"" + amount + "\"";
        }

        private const string Use = "wait 1;click btnUse;wait 2;";
        private const string Caught = "ゴーストにつかまった！";

        [Fact]
        public void ItemsJob()
        {
            string[] looks = Play(GameRun.Profile("{}"), "click btnBattleItemUI(Clone) item_gummy_candy;wait 1;look;click btnExitItemInfo;wait 1;look;" +
                "click btnBattleItemUI(Clone) item_meringue_cookie;" + Use + "look;" +
                "click btnBattleItemUI(Clone) item_barrier_jelly;" + Use + "click btnSetting;wait 1;look;" + Tap(3, 3) + "look;" +
                "click btnBattleItemUI(Clone) item_gummy_candy;" + Use + "look");

            Assert.Contains("imgHeader <header_gummy_candy>", looks[1]);
            Assert.Contains("btnUse <btn_use> [button]", looks[1]);
            Assert.DoesNotContain("btnUse", looks[2]);
            Assert.Contains(Slot("meringue_cookie", 1), looks[3]);
            Assert.Contains("lblText \"4\"", looks[3]);
            // Placing a jelly: arrows on both fruits, the pause menu stays shut.
            Assert.Contains(Slot("barrier_jelly", 1), looks[4]);
            Assert.Contains("Arrow(Clone) <arrow_barrier_jelly> @(480,488)", looks[4]);
            Assert.Contains("Arrow(Clone) <arrow_barrier_jelly> @(240,728)", looks[4]);
            Assert.DoesNotContain("btnResume", looks[4]);
            Assert.Contains("Item_BarrierJelly(Clone) <barrier_jelly> " + At(3, 3), looks[5]);
            Assert.DoesNotContain("Arrow", looks[5]);
            Assert.Contains("<item_gummy_candy_lock>\n      lblAmount \"1\"", looks[6]);
        }

        [Fact]
        public void ItemShopJob()
        {
            string dir = GameRun.Profile("{\"LollipopCount\": 25, \"Items\": \"1:0|2:0|3:2|\"}");
            string[] looks = Play(dir, "click btnBattleItemUI(Clone) item_barrier_jelly_lock;wait 1;look;click btnBarrier;wait 1;look;" +
                "click btnBattleItemUI(Clone) item_gummy_candy_lock;wait 1;click btnGummy;wait 4;look;click btnExitLollipopShop;wait 1;" +
                "click btnViewAds;wait 5;look;click btnExitLollipopShop;click btnExitItemShop;wait 1;" +
                "click btnBattleItemUI(Clone) item_gummy_candy_lock;wait 1;look");

            Assert.Contains("lblLollipop \"25\"", looks[1]);
            Assert.Contains("btnViewAds <btn_view_ads_lollipop> [button]", looks[1]);
            Assert.DoesNotContain("btnBarrier", looks[2]);
            Assert.Contains(Slot("barrier_jelly", 3), looks[2]);
            // 5 left: the lollipop shop opens over the item shop.
            Assert.Contains("btnBuy50 <btn_lollipop_50> [button]", looks[3]);
            Assert.Contains(Slot("gummy_candy", 0), looks[3]);
            // The ad grants 5 and reopens the lollipop shop; the ad button is gone, also on reopening.
            Assert.Contains("lblLollipop \"10\"", looks[4]);
            Assert.Contains("btnBuy50", looks[4]);
            Assert.DoesNotContain("btnViewAds", looks[4]);
            Assert.Contains("btnGummy <btn_shop_gummy_candy> [button]", looks[5]);
            Assert.DoesNotContain("btnViewAds", looks[5]);
            Assert.Equal(10, (int)GameRun.Prefs(dir, "LollipopCount"));
            Assert.Equal("1:3|2:0|3:2|", (string)GameRun.Prefs(dir, "Items"));
        }

        [Fact]
        public void PauseJob()
        {
            string dir = GameRun.Profile("{}");
            string[] looks = Play(dir, "click btnSetting;wait 1;look;click btnSound;click btnMusic;wait 1;look;" +
                "click btnResume;wait 1;look;click btnSetting;wait 1;click btnExitBattle;wait 6;look");

            Assert.Contains("btnSound <btn_sound_on> [button]", looks[1]);
            Assert.Contains("[playing] BGM_B_02", looks[1]);
            Assert.Contains("btnSound <btn_sound_off> [button]", looks[2]);
            Assert.Contains("btnMusic <btn_bgm_off> [button]", looks[2]);
            Assert.DoesNotContain("[playing]", looks[2]);
            Assert.DoesNotContain("btnResume", looks[3]);
            Assert.Contains("[scene FloorScene]", looks[4]);
            Assert.Equal(0, (int)GameRun.Prefs(dir, "SettingLocalSound"));
            Assert.Equal(0, (int)GameRun.Prefs(dir, "SettingLocalMusic"));
        }

        /// <summary>The gummy candy is spent on the first touch of the pink ghost; the next one catches the hero, and then the pause menu stays shut.</summary>
        [Fact]
        public void GummyCandySavesTheHeroOnce()
        {
            string[] looks = Play(GameRun.Profile("{}"), "click btnBattleItemUI(Clone) item_gummy_candy;" + Use +
                Tap(3, 1) + Tap(2, 1) + "look;" + Tap(1, 2) + "look;" + Tap(1, 3) + "wait 1;click btnSetting;wait 1;look");

            Assert.Contains("PinkGhost(Clone) <ghost_pink> " + At(1, 2), looks[1]);
            Assert.Contains("Pacman(Clone) <pacman> " + At(1, 2), looks[2]);
            Assert.DoesNotContain(Caught, looks[2]);
            Assert.Contains(Slot("gummy_candy", 1), looks[2]);
            Assert.Contains(Caught, looks[3]);
            Assert.DoesNotContain("btnResume", looks[3]);
        }

        /// <summary>Three more steps in the turn of the cookie: the ghost moves only after the fourth; the next turn has one step.</summary>
        [Fact]
        public void MeringueCookieAddsThreeStepsThisTurnOnly()
        {
            string[] looks = Play(GameRun.Profile("{}"), "click btnBattleItemUI(Clone) item_meringue_cookie;" + Use +
                Tap(3, 0) + Tap(3, 1) + Tap(3, 2) + "look;" + Tap(2, 3) + "look;" + Tap(1, 3) + "look");

            Assert.Contains("PinkGhost(Clone) <ghost_pink> " + At(0, 4), looks[1]);
            Assert.DoesNotContain("PinkGhost(Clone) <ghost_pink> " + At(0, 4), looks[2]);
            Assert.Contains("lblText \"1\"", looks[2]);
            Assert.Contains(Caught, looks[3]);
        }

        /// <summary>
        /// The blue ghost (spawned by the first cookie) heads for the cherry, and for the orange once a
        /// jelly covers the cherry; the hero walking onto the jelly takes it away with the cherry.
        /// </summary>
        [Theory]
        [InlineData(false, 1, 4)]
        [InlineData(true, 0, 3)]
        public void BlueGhostLeavesAJelliedFruit(bool jelly, int r, int c)
        {
            string[] looks = Play(GameRun.Profile("{}"), (jelly ? "click btnBattleItemUI(Clone) item_barrier_jelly;" + Use + Tap(3, 3) : "") +
                Tap(4, 1) + Tap(4, 2) + Tap(4, 3) + "look;" + Tap(3, 3) + "look");

            Assert.Contains("BlueGhost(Clone) <ghost_blue> " + At(r, c), looks[1]);
            Assert.Equal(jelly, looks[1].Contains("Item_BarrierJelly(Clone) <barrier_jelly> " + At(3, 3)));
            Assert.DoesNotContain("Item_BarrierJelly", looks[2]);
            Assert.DoesNotContain("Cherry", looks[2]);
        }

        /// <summary>The item shop's ad button is back once DelayGetLollipopByAds (600 s) has passed since the last ad.</summary>
        [Theory]
        [InlineData(590, false)]
        [InlineData(610, true)]
        public void LollipopAdComesBackAfterTheDelay(int secondsAgo, bool shown)
        {
            string dir = GameRun.Profile("{\"Items\": \"1:0|2:2|3:2|\", \"Timer_LastViewAdsItem\": \"" + GameRun.Ago(secondsAgo) + "\"}");
            string[] looks = Play(dir, "click btnBattleItemUI(Clone) item_barrier_jelly_lock;wait 1;look");

            Assert.Contains("btnBarrier", looks[1]);
            Assert.Equal(shown, looks[1].Contains("btnViewAds <btn_view_ads_lollipop> [button]"));
        }
    }

    [Collection("InProcess")]
    public class BattleItemInGameTests
    {
        /// <summary>A device whose decimal separator is a comma reads the stage file's dotted decimals the same.</summary>
        [Fact]
        public void StageBoardOnACommaDecimalDevice()
        {
            InProcessGame.ToFloor();
            GameManager.Instance.dataInfoManager.playerData.heartCount = 5;
            CultureInfo device = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            device.NumberFormat.NumberDecimalSeparator = ",";
            device.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = device;
            string look;
            try
            {
                look = GameRun.After(InProcessGame.Run("wait 3;click FloorDishUI(Clone) 1;wait 1;click btnPlay;wait 7;look"), "look");
            }
            finally
            {
                CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            }

            Assert.Contains("Pacman(Clone) <pacman> @(80,328)", look);
        }

        /// <summary>A jelly goes only on a fruit's cell, one a cell, and ghosts can't step into it.</summary>
        [Fact]
        public void JellyKeepsGhostsOutOfItsFruitCell()
        {
            InProcessGame.ToFloor();
            GameManager.Instance.dataInfoManager.playerData.heartCount = 5;
            string look = GameRun.After(InProcessGame.Run("wait 3;click FloorDishUI(Clone) 1;wait 1;click btnPlay;wait 7;" +
                "click btnBattleItemUI(Clone) item_barrier_jelly;wait 1;click btnUse;wait 2;" + BattleItemTests.Tap(4, 2) + "look"), "look");
            MapManager map = GameManager.Instance.battleManager.mapManager;

            Assert.Contains("Arrow(Clone)", look);
            Assert.False(map.IsCellContantBarrierJelly(new Cell(4, 2)));
            InProcessGame.Run(BattleItemTests.Tap(3, 3));
            Assert.False(map.IsCellGhostCanMove(new Cell(2, 3), new Cell(3, 3)));
            Assert.True(map.IsCellGhostCanMove(new Cell(2, 3), new Cell(3, 2)));
            Assert.False(map.CreateItem(BattleItem.BarrierJelly, new Cell(3, 3)));
            Assert.Equal(new[] { new Cell(1, 1) }, map.GetFruitsNoBarrierJellyItem());
        }
    }
}

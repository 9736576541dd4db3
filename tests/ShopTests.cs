/*
 * Plays the floor's heart, lollipop and key flows through game scripts and checks both what each
 * look shows and the counts saved in the profile. ShopTests start a separate game run per script
 * with the store left unpaid, so buttons that would charge money change nothing; ShopPayingTests
 * drives the running game in the InProcess collection with the store set to paying and sets it
 * back in a finally block.
 */
using Xunit;

namespace Tests
{
    /// <summary>The floor's heart, lollipop and key flows, played through the start program.</summary>
    public class ShopTests
    {
        /// <summary>
        /// Script prefix that presses Play and waits for the floor map; the dish clicks that follow
        /// assume the map is up by then.
        /// </summary>
        private const string ToFloor = "wait 1;click btnPlay;wait 6;";

        [Fact]
        public void HeartsJob()
        {
            // With no hearts the mission panel offers the ad and the heart purchase but no Play
            // button; buying hearts opens the lollipop shop with all 20 lollipops unspent, and the
            // ad, after five seconds, gives one heart and brings Play back.
            string dir = GameRun.Profile("{\"heartCount\": 0, \"LollipopCount\": 20}");
            string output = GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;look;" +
                "click btnBuyHeart;wait 1;click btnBuyHearts;wait 2;look;click btnExitLollipopShop;wait 1;" +
                "click btnViewAds;wait 5;look");
            string[] looks = GameRun.Looks(output);
            Assert.Contains("btnViewAds <btn_view_ads> [button]", looks[1]);
            Assert.Contains("btnBuyHeart <btn_buy_heart> [button]", looks[1]);
            Assert.DoesNotContain("btnPlay", looks[1]);
            Assert.Contains("lblLollipop \"20\"", looks[2]);
            Assert.Contains("lblHeartCount \"1\"", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[3]);
            Assert.DoesNotContain("Loading", looks[3]);
        }

        [Theory]
        [InlineData(540, false)]
        [InlineData(660, true)]
        public void AdButtonComesBackOnceTheDelayHasPassed(int secondsAgo, bool shown)
        {
            // The last ad time sits 540 or 660 seconds back; the ad button is expected hidden at
            // the first and shown at the second, so the delay lies between nine and eleven
            // minutes, while the heart purchase is offered either way.
            string dir = GameRun.Profile("{\"heartCount\": 0, \"Timer_LastViewAdsHeart\": \"" + GameRun.Ago(secondsAgo) + "\"}");
            string look = GameRun.After(GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;look"), "look");

            Assert.Equal(shown, look.Contains("btnViewAds <btn_view_ads> [button]"));
            Assert.Contains("btnBuyHeart <btn_buy_heart> [button]", look);
        }

        [Fact]
        public void LollipopShopJobUnpaid()
        {
            string dir = GameRun.Profile("{\"heartCount\": 0, \"LollipopCount\": 0}");
            // Without a paying store, tapping the 50-lollipop button must leave the shop open,
            // show no loading or purchase amount and save no lollipops.
            string look = GameRun.After(GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;" +
                "click btnBuyHeart;wait 1;click btnBuyHearts;wait 2;click btnBuy50;wait 3;look"), "look");

            Assert.Contains("btnBuy50 <btn_lollipop_50> [button]", look);
            Assert.Contains("lblLollipop \"0\"", look);
            Assert.DoesNotContain("Loading", look);
            Assert.DoesNotContain("lblLollipopBuy", look);
            Assert.Equal(0, (int)GameRun.Prefs(dir, "LollipopCount"));
        }

        [Fact]
        public void KeysJob()
        {
            // Six fruit against a locked floor: the top fruit count already reads 0 when the
            // confirm button shows, and after OK the lock is gone and stage 11's mission opens.
            string dir = GameRun.Profile("{\"CurrentStage\": 11, \"FruitCount\": 6}");
            string output = GameRun.Run(dir, ToFloor + "look;click FloorDishUI(Clone) 11;wait 1;look;click btnOkKey;wait 1;look");
            string[] looks = GameRun.Looks(output);

            Assert.Contains("Lock2 <floor_lock>", looks[1]);
            Assert.Contains("btnOkKey <btn_ok> [button]", looks[2]);
            Assert.Contains("Fruit <top_fruit>\n          lblFruitCount \"0\"", looks[2]);
            Assert.DoesNotContain("Lock2", looks[3]);
            Assert.Contains("lblStage \"11\"", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[3]);
            // The unlock and the spent fruit are both saved to the profile.
            Assert.Equal(1, (int)GameRun.Prefs(dir, "FloorUnlock"));
            Assert.Equal(0, (int)GameRun.Prefs(dir, "FruitCount"));

            // The unlock is kept: a new run opens stage 11's mission at once.
            string look = GameRun.After(GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 11;wait 1;look"), "look");
            Assert.Contains("lblStage \"11\"", look);
            Assert.DoesNotContain("btnBuyKey", look);
        }

        [Theory]
        [InlineData(60, true)]
        [InlineData(59, false)]
        public void KeyWithTooLittleFruitCostsSixtyLollipops(int lollipops, bool unlocked)
        {
            // Five fruit leaves a shortfall of one, shown as 1, and the key is paid in lollipops
            // instead: with 60 the floor unlocks and both lollipops and fruit drop to 0; with 59
            // the lollipop shop opens and nothing is spent.
            string dir = GameRun.Profile("{\"CurrentStage\": 11, \"FruitCount\": 5, \"LollipopCount\": " + lollipops + "}");
            string output = GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 11;wait 1;look;click btnBuyKey;wait 1;look");
            string[] looks = GameRun.Looks(output);

            Assert.Contains("lblInfoFruitCount \"1\"", looks[1]);
            Assert.Equal(unlocked, looks[2].Contains("btnOkKey"));
            Assert.Equal(!unlocked, looks[2].Contains("btnBuy50"));
            Assert.Equal(unlocked ? 1 : 0, (int)GameRun.Prefs(dir, "FloorUnlock"));
            Assert.Equal(unlocked ? 0 : 59, (int)GameRun.Prefs(dir, "LollipopCount"));
            Assert.Equal(unlocked ? 0 : 5, (int)GameRun.Prefs(dir, "FruitCount"));
        }
    }

    [Collection("InProcess")]
    public class ShopPayingTests
    {
        [Fact]
        public void PaidPurchaseGrantsTheLollipopsAndShowsTheAmount()
        {
            InProcessGame.ToFloor();
            InProcessGame.Run("wait 3");
            PlayerData data = GameManager.Instance.dataInfoManager.playerData;
            int before = data.lollipopCount;
            // Switches the store to paying for this test only; the finally block switches it back
            // for the other tests in the collection.
            Billing.Store.SetPaying(true);
            try
            {
                // Opens the lollipop shop directly on the floor's root, without going through a
                // mission panel.
                GameManager.Instance.uiManager.ShowLollipopShop(FloorUI.Instance.transform.root);
                string look = GameRun.After(InProcessGame.Run("wait 2;click btnBuy215;wait 3;look"), "look");

                // The purchase adds 215 to the live player data, shows the bought amount and the
                // new candy total, and closes the shop without leaving loading up.
                Assert.Equal(before + 215, data.lollipopCount);
                Assert.Contains("lblLollipopBuy \"215\"", look);
                Assert.Contains("lblCandyCount \"" + (before + 215) + "\"", look);
                Assert.DoesNotContain("btnBuy215", look);
                Assert.DoesNotContain("Loading", look);
            }
            finally
            {
                Billing.Store.SetPaying(false);
            }
        }
    }
}

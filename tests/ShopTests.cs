using System;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Tests
{
    /// <summary>The floor's heart, lollipop and key flows, played through the start program.</summary>
    public class ShopTests
    {
        private const string ToFloor = "wait 1;click btnPlay;wait 6;";

        /// <summary>A profile made by a first run, then the given PlayerPrefs values set.</summary>
        private static string Profile(string values)
        {
            string dir = GameRun.NewDataDir();
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.json"), "{\"FirstLogin\": 1}");
            GameRun.Run(dir, ToFloor);
            return Set(dir, values);
        }

        private static string Set(string dir, string values)
        {
            string path = Path.Combine(dir, "PlayerPrefs.json");
            JsonObject prefs = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            foreach (var kv in JsonNode.Parse(values).AsObject())
                prefs[kv.Key] = kv.Value?.DeepClone();
            File.WriteAllText(path, prefs.ToJsonString());
            return dir;
        }

        private static int Pref(string dir, string key)
        {
            return (int)JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "PlayerPrefs.json")))[key];
        }

        private static string AdsViewedAgo(int seconds)
        {
            return DateTime.Now.AddSeconds(-seconds).ToString(CultureInfo.InvariantCulture);
        }

        [Fact]
        public void HeartsJob()
        {
            string dir = Profile("{\"heartCount\": 0, \"LollipopCount\": 20}");
            string output = GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;look;" +
                "click btnBuyHeart;wait 1;click btnBuyHearts;wait 2;look;click btnExitLollipopShop;wait 1;" +
                "click btnViewAds;wait 5;look");
            string[] looks = output.Split("> look");
            Assert.Contains("btnViewAds <btn_view_ads> [button]", looks[1]);
            Assert.Contains("btnBuyHeart <btn_buy_heart> [button]", looks[1]);
            Assert.DoesNotContain("btnPlay", looks[1]);
            Assert.Contains("lblLollipop \"20\"", looks[2]);
            Assert.Contains("lblHeartCount \"1\"", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[3]);
            Assert.DoesNotContain("Loading", looks[3]);

            // Back to 0 hearts within the ad delay: no ad button; 30 lollipops buy 5 hearts.
            Set(dir, "{\"heartCount\": 0, \"LollipopCount\": 30}");
            output = GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;look;" +
                "click btnBuyHeart;wait 1;click btnBuyHearts;wait 1;look");
            looks = output.Split("> look");
            Assert.DoesNotContain("btnViewAds", looks[1]);
            Assert.Contains("btnBuyHeart <btn_buy_heart> [button]", looks[1]);
            Assert.Contains("lblHeartCount \"5\"", looks[2]);
            Assert.Contains("lblCandyCount \"0\"", looks[2]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[2]);
        }

        [Theory]
        [InlineData(540, false)]
        [InlineData(660, true)]
        public void AdButtonComesBackOnceTheDelayHasPassed(int secondsAgo, bool shown)
        {
            string dir = Profile("{\"heartCount\": 0, \"Timer_LastViewAdsHeart\": \"" + AdsViewedAgo(secondsAgo) + "\"}");
            string look = GameRun.After(GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;look"), "look");

            Assert.Equal(shown, look.Contains("btnViewAds <btn_view_ads> [button]"));
            Assert.Contains("btnBuyHeart <btn_buy_heart> [button]", look);
        }

        [Fact]
        public void LollipopShopJobUnpaid()
        {
            string dir = Profile("{\"heartCount\": 0, \"LollipopCount\": 0}");
            string look = GameRun.After(GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 1;wait 1;" +
                "click btnBuyHeart;wait 1;click btnBuyHearts;wait 2;click btnBuy50;wait 3;look"), "look");

            Assert.Contains("btnBuy50 <btn_lollipop_50> [button]", look);
            Assert.Contains("lblLollipop \"0\"", look);
            Assert.DoesNotContain("Loading", look);
            Assert.DoesNotContain("lblLollipopBuy", look);
            Assert.Equal(0, Pref(dir, "LollipopCount"));
        }

        [Fact]
        public void KeysJob()
        {
            string dir = Profile("{\"CurrentStage\": 11, \"FruitCount\": 6}");
            string output = GameRun.Run(dir, ToFloor + "look;click FloorDishUI(Clone) 11;wait 1;look;click btnOkKey;wait 1;look");
            string[] looks = output.Split("> look");

            Assert.Contains("Lock2 <floor_lock>", looks[1]);
            Assert.Contains("btnOkKey <btn_ok> [button]", looks[2]);
            Assert.Contains("Fruit <top_fruit>\n          lblFruitCount \"0\"", looks[2]);
            Assert.DoesNotContain("Lock2", looks[3]);
            Assert.Contains("lblStage \"11\"", looks[3]);
            Assert.Contains("btnPlay <btn_play> [button]", looks[3]);
            Assert.Equal(1, Pref(dir, "FloorUnlock"));
            Assert.Equal(0, Pref(dir, "FruitCount"));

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
            string dir = Profile("{\"CurrentStage\": 11, \"FruitCount\": 5, \"LollipopCount\": " + lollipops + "}");
            string output = GameRun.Run(dir, ToFloor + "click FloorDishUI(Clone) 11;wait 1;look;click btnBuyKey;wait 1;look");
            string[] looks = output.Split("> look");

            Assert.Contains("lblInfoFruitCount \"1\"", looks[1]);
            Assert.Equal(unlocked, looks[2].Contains("btnOkKey"));
            Assert.Equal(!unlocked, looks[2].Contains("btnBuy50"));
            Assert.Equal(unlocked ? 1 : 0, Pref(dir, "FloorUnlock"));
            Assert.Equal(unlocked ? 0 : 59, Pref(dir, "LollipopCount"));
            Assert.Equal(unlocked ? 0 : 5, Pref(dir, "FruitCount"));
        }
    }

    [Collection("InProcess")]
    public class ShopPayingTests
    {
        [Fact]
        public void PaidPurchaseGrantsTheLollipopsAndShowsTheAmount()
        {
            InProcessGame.Run("wait 1");
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "HomeSceneShare")
                InProcessGame.Run("click btnPlay;wait 6");
            else
                GameManager.Instance.sceneManager.LoadScene("FloorScene");
            InProcessGame.Run("wait 3");
            PlayerData data = GameManager.Instance.dataInfoManager.playerData;
            int before = data.lollipopCount;
            Billing.Store.SetPaying(true);
            try
            {
                GameManager.Instance.uiManager.ShowLollipopShop(FloorUI.Instance.transform.root);
                string look = GameRun.After(InProcessGame.Run("wait 2;click btnBuy215;wait 3;look"), "look");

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

/*
 * Checks the PlayerData rules on hearts, lollipop shops, floor keys and item and battle-history
 * strings, then checks config loading and stage-map parsing inside the running game. The outer
 * tests build PlayerData directly and need no game. The nested InGame class is in the InProcess
 * collection because its tests touch GameManager.Instance, and each test first runs a short wait
 * through InProcessGame so the game is booted. Those tests swap shared GameManager fields for the
 * duration and put them back in finally blocks, because later tests in the same process read them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mogo.Util;
using Xunit;

namespace Tests
{
    /// <summary>The rules the jobs rest on: player data, the config and a stage's map.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Trace: 5 hearts with a timer five hours old. PlayGame drops to 4 and restarts the timer
        /// because it left full. From 4 it drops to 3 and leaves the timer alone. AddHeart(4) would
        /// give 7 but caps at 5 and restarts the timer. At 0, PlayGame does not go below zero.
        /// </summary>
        [Fact]
        public void PlayGameFromFullStartsTheTimerAndAddHeartCapsAtFive()
        {
            DateTime old = DateTime.Now.AddHours(-5);
            PlayerData p = new PlayerData { heartCount = 5, lastTimeAddHeart = old };

            p.PlayGame();
            Assert.Equal(4, p.heartCount);
            Assert.InRange(p.lastTimeAddHeart, DateTime.Now.AddSeconds(-5), DateTime.Now);

            p.lastTimeAddHeart = old;
            p.PlayGame();
            Assert.Equal(old, p.lastTimeAddHeart);

            p.AddHeart(4);
            Assert.Equal(5, p.heartCount);
            Assert.InRange(p.lastTimeAddHeart, DateTime.Now.AddSeconds(-5), DateTime.Now);

            p.heartCount = 0;
            p.PlayGame();
            Assert.Equal(0, p.heartCount);
        }

        /// <summary>Each shop refuses one lollipop short and, paid, leaves 5 (hearts capped, 2 items + 3).</summary>
        [Theory]
        [InlineData(BattleItem.None, 30)]
        [InlineData(BattleItem.BarrierJelly, 20)]
        [InlineData(BattleItem.GummyCandy, 20)]
        [InlineData(BattleItem.MeringueCookie, 20)]
        public void ShopsChargeTheirPriceOnlyWhenItIsThere(BattleItem item, int price)
        {
            // The player starts with 1 heart and 2 of each item, so a paid buy must add 4 hearts
            // or 3 items to reach the expected 5.
            PlayerData p = new PlayerData { heartCount = 1 };
            p.InitItem("1:2|2:2|3:2|");
            Func<bool> buy = item == BattleItem.None ? p.BuyInHeartShop
                : item == BattleItem.BarrierJelly ? p.BuyBarrierItem
                : item == BattleItem.GummyCandy ? (Func<bool>)p.BuyGummyItem : p.BuyMeringueCookie;
            Func<int> got = () => item == BattleItem.None ? p.heartCount : p.GetItemAmount(item);

            // One lollipop short, the buy fails and changes neither the lollipops nor what is
            // owned.
            p.lollipopCount = price - 1;
            Assert.False(buy());
            Assert.Equal(price - 1, p.lollipopCount);
            Assert.Equal(item == BattleItem.None ? 1 : 2, got());

            // Paying with 2 to spare leaves exactly 2, so the price is taken once and in full.
            p.lollipopCount = price + 2;
            Assert.True(buy());
            Assert.Equal(2, p.lollipopCount);
            Assert.Equal(5, got());
        }

        /// <summary>A fruit key clears all fruit and leaves the lollipops.</summary>
        [Theory]
        [InlineData(7, true, 0)]
        [InlineData(5, false, 5)]
        public void KeysUnlockTheFloor(int fruit, bool ok, int fruitAfter)
        {
            PlayerData p = new PlayerData { fruitCount = fruit, lollipopCount = 40 };

            // With 6 passed as the second argument, 7 fruit succeed and unlock floor 1 while
            // dropping the fruit to 0, not to 1. With 5 fruit the call fails and changes nothing.
            Assert.Equal(ok, p.GetKeyBuyFruit(1, 6));
            Assert.Equal(ok ? 1 : 0, p.floorUnlock);
            Assert.Equal(fruitAfter, p.fruitCount);
            Assert.Equal(40, p.lollipopCount);
        }

        [Fact]
        public void ItemsRoundTripAndUseTakesOne()
        {
            PlayerData p = new PlayerData();
            // Items are stored as "id:count|" pairs. Using MeringueCookie takes one from entry 3,
            // so 5 becomes 4, and an empty string gives no items.
            p.InitItem("1:2|3:5|");
            Assert.Equal("1:2|3:5|", p.ItemToString());

            p.UseItem(BattleItem.MeringueCookie);
            Assert.Equal("1:2|3:4|", p.ItemToString());

            p.InitItem(string.Empty);
            Assert.Empty(p.GetItems());
        }

        [Fact]
        public void BattleHistoryRoundTripsAndANewStageIsKept()
        {
            PlayerData p = new PlayerData();
            // History is stored as "level;fruit ids,|". Level 3 holds fruit 3 and 7, read as
            // Cherry and Orange, and level 5 holds none.
            p.InitBattleHistory("3;3,7,|5;|");
            Assert.Equal("3;3,7,|5;|", p.BattleHistoryToString());
            Assert.Equal(new[] { FruitName.Cherry, FruitName.Orange }, p.GetHistory(3).FruitEated);

            // Asking for an unknown level creates an empty entry, and that entry is then written
            // out at the end of the string.
            Assert.Empty(p.GetHistory(9).FruitEated);
            Assert.Equal("3;3,7,|5;|9;|", p.BattleHistoryToString());
        }

        /// <summary>The rules that need the game running (GameManager.Instance).</summary>
        [Collection("InProcess")]
        public class InGame
        {
            /// <summary>The shipped config, from Resources or from the game server; silent raises no event.</summary>
            [Theory]
            [InlineData(true)]
            [InlineData(false)]
            public void DataInfoManagerLoadsTheShippedConfig(bool local)
            {
                // Both the local and the server path are run. The second argument, true, asks for
                // a silent load, so the listener must count no event.
                InProcessGame.Run("wait 0.5");
                DataInfoManager data = new DataInfoManager();
                int finished = 0, events = 0;
                Action count = () => events++;
                bool before = GameManager.Instance.loadXmlLocal;
                EventDispatcher.AddEventListener("OnDownloadGameConfigFinished", count);
                try
                {
                    GameManager.Instance.loadXmlLocal = local;
                    data.DownloadGameConfigData(() => finished++, true);
                    // The wait lets the load finish before the flag and the listener are put back.
                    InProcessGame.Run("wait 0.2");
                }
                finally
                {
                    GameManager.Instance.loadXmlLocal = before;
                    EventDispatcher.RemoveEventListener("OnDownloadGameConfigFinished", count);
                }

                GameConfigData c = data.gameConfigData;
                Assert.Equal(1, finished);
                Assert.Equal(0, events);
                // The state stays WaitingServer even when the finished callback ran once.
                Assert.Equal(DataInfoManager.LoadingState.WaitingServer, data.loadingState);
                Assert.Equal(1800, c.LifeRecoveryTime);
                Assert.Equal(new[] { 0, 6, 12 }, c.FloorContainer.Select(f => f.NumberOfRequiredFruits));
                Assert.Equal(Enumerable.Range(1, 30), c.FloorContainer.SelectMany(f => f.StageContainer).Select(s => s.Level));
                // Levels run 1 to 30 in order, so level 25 sits at flat index 24. Its being the
                // fifth stage of the third floor means the first two floors hold 20 stages between
                // them.
                Assert.Same(c.FloorContainer[2].StageContainer[4], c.GetStage(25));
            }

            /// <summary>
            /// A 6 by 5 map with one fruit, two adjacent cookies, a chocolate wall between those
            /// two cells, one Mamezou and one NusuttoMame. It has no power cookie or wrapping fruit
            /// section.
            /// </summary>
            private const string Stage =
                "<MapData><Level>7</Level><BackgroundImage>bg.png</BackgroundImage><LineImage>line.png</LineImage>" +
                "<Tittle>t.png</Tittle><Header>h.png</Header><Footer>f.png</Footer><Row>6</Row><Column>5</Column>" +
                "<Start>5,0</Start><Goal>0,4</Goal><CellOffset>-2.5,3</CellOffset><CellSize>1.2</CellSize><RectView>-3,4,-1,-1</RectView>" +
                "<Fruits><Item ID=\"3\" Row=\"1\" Column=\"2\" /></Fruits>" +
                "<Cookies><Item Row=\"2\" Column=\"2\" /><Item Row=\"2\" Column=\"3\" /></Cookies>" +
                "<B_Choco><Item From=\"2,2\" To=\"2,3\" /></B_Choco>" +
                "<Mamezou><Item Turn=\"4\" Point1=\"1,1\" Point2=\"1,2\" /></Mamezou>" +
                "<NusuttoMame><Item Turn=\"2\" Action=\"Move\" Row=\"3\" Column=\"3\" /></NusuttoMame></MapData>";

            /// <summary>A stage XML read by MapData.RequestData from the server path the config names.</summary>
            [Fact]
            public void MapDataReadsAStageXml()
            {
                InProcessGame.Run("wait 0.5");
                string file = Path.Combine(GameRun.NewDataDir(), "Stage7.xml");
                File.WriteAllText(file, Stage);
                // The config holds a single stage, level 7, whose XMLFile is a file URI. With
                // loadXmlLocal off and currentBattlePlay set to 7, RequestData reads this file as
                // its server path.
                GameConfigData config = new GameConfigData
                {
                    FloorContainer = new[] { new FloorContainer { StageContainer = new[] { new StageContainer { Level = 7, XMLFile = new Uri(file).AbsoluteUri } } } }
                };
                GameManager game = GameManager.Instance;
                GameConfigData before = game.dataInfoManager.gameConfigData;
                MapData map = new MapData();
                bool done = false;
                try
                {
                    game.dataInfoManager.gameConfigData = config;
                    game.loadXmlLocal = false;
                    game.currentBattlePlay = 7;
                    map.RequestData(() => done = true);
                    InProcessGame.Run("wait 0.3");
                }
                finally
                {
                    game.dataInfoManager.gameConfigData = before;
                    game.loadXmlLocal = true;
                }

                Assert.True(done);
                Assert.Equal(new[] { 7, 6, 5 }, new[] { map.level, map.iRowCount, map.iColumnCount });
                Assert.Equal(new Cell(5, 0), map.start);
                Assert.Equal(new Cell(0, 4), map.goal);
                // CellOffset "-2.5,3" reads as x and y, and RectView "-3,4,-1,-1" reads as left,
                // top, right and bottom.
                Assert.Equal(new[] { -2.5f, 3f, -3f, 4f, -1f, -1f },
                    new[] { map.cellOffset.x, map.cellOffset.y, map.rectView.left, map.rectView.top, map.rectView.right, map.rectView.bottom });
                Assert.Equal(new Cell(1, 2), map.fruitPos[FruitName.Cherry]);
                Assert.Equal(new[] { new Cell(2, 2), new Cell(2, 3) }, map.CookiePos);
                // Missing sections give an empty power-cookie list and a null wrapping fruit.
                Assert.Empty(map.PowerCookiePos);
                Assert.Null(map.wrappingFruit);
                // A wall matches its two cells in either order, so From 2,2 and To 2,3 equal the
                // reversed pair. A different cell pair does not match.
                Assert.True(map.blackChoco[0].IsSame(new Cell(2, 3), new Cell(2, 2)));
                Assert.False(map.blackChoco[0].IsSame(new Cell(2, 2), new Cell(3, 2)));
                // A Mamezou road compares the same way, so Point1 1,1 and Point2 1,2 match the
                // road given as "1,2" to "1,1".
                Assert.True(map.mamezou[0].road.IsSame(new MapData.Road("1,2", "1,1")));
                Assert.Equal(4, map.mamezou[0].turn);
                Assert.Equal(("Move", new Cell(3, 3), 2), (map.nusuttoMame[0].action, map.nusuttoMame[0].cell, map.nusuttoMame[0].turn));
            }
        }
    }
}

/*
 * Drives the upgrade screen through scripted UI commands on a Game instance, covering ship
 * browsing, gem-paid level upgrades, the max-level case, the shop fallback and buying a locked
 * ship with gems or an in-app purchase. Each test builds its own Game inside a using block,
 * sometimes seeded with starting values such as the gem count, and calls Open before asserting.
 * Assertions read on-screen text and visibility, singleton state in GameStatistics and
 * SaveInfoController, and the analytics events recorded by FirebaseAnalytics.
 */
using System.Linq;
using EasyMobile;
using Firebase.Analytics;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// Clicks the upgrade button, then waits half a second so the panel is up before any test
        /// reads its elements.
        /// </summary>
        private static void Open(Game game)
        {
            game.Do("click ButtonUpgrade", "wait 0.5");
        }

        [Fact]
        public void CarouselShowsEachShipWithItsInfoAndPrice()
        {
            using (var game = new Game())
            {
                Open(game);
                Assert.Equal("Falcon", Text("ShipName"));
                Assert.Equal("100", Text("PlayerUpgradePrice"));
                // Reads the fill of the five power stars: the first two are full and the other
                // three empty.
                Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, new[] { 0, 1, 2, 3, 4 }.Select(i => Get<UnityEngine.UI.Image>("PowerStar" + i).fillAmount));
                Assert.True(Shown("UpgradePlayer"));
                Assert.False(Shown("BuyPlayer"));

                game.Do("click ButtonNext", "wait 0.5");
                Assert.Equal(1, GameStatistics.Instance.playerKind);
                Assert.Equal("Hornet", Text("ShipName"));
                Assert.True(Shown("BuyPlayer"));
                Assert.True(Shown("Lock1"));
                Assert.False(Shown("UpgradePlayer"));
                Assert.Equal("$0.99", Text("MoneyToBuyPlayer"));
                Assert.Equal("500", Text("GemToBuyPlayer"));
                // On the second ship the third star is only half filled.
                Assert.Equal(0.5f, Get<UnityEngine.UI.Image>("PowerStar2").fillAmount);

                // The second Previous click is made on the first ship; playerKind still ends at 0,
                // so the carousel stops there instead of wrapping to the last ship.
                game.Do("click ButtonPrevious", "click ButtonPrevious");
                Assert.Equal(0, GameStatistics.Instance.playerKind);
            }
        }

        [Fact]
        public void UpgradesPlayerByOneAndWingmanToMax()
        {
            // Starts with 10000 gems stored under GALAXY_SHOOTER_COINS.
            using (var game = new Game(("GALAXY_SHOOTER_COINS", 10000)))
            {
                Open(game);
                game.Do("click ButtonUpgradePlayer", "wait 0.5");
                Assert.Equal(1, SaveInfoController.Instance.GetGameInfoWithInteger("PlayerCurrentLevel"));
                Assert.Equal(9900, GameStatistics.Instance.GetTotalGem());
                Assert.Equal("200", Text("PlayerUpgradePrice"));
                // One level out of the five the bar spans gives 0.2; the match is checked to three
                // decimal places.
                Assert.Equal(0.2f, Bar("PlayerLevelBar"), 3);
                Assert.Equal("9900", Text("GemText"));

                // Wingman upgrades from level 0 straight to level 5 for 1550 gems, so 9900 becomes
                // 8350.
                game.Do("click ButtonUpgradeWingManMax", "wait 0.5");
                Assert.Equal(5, SaveInfoController.Instance.GetGameInfoWithInteger("WingManCurrentLevel"));
                Assert.Equal(9900 - 1550, GameStatistics.Instance.GetTotalGem());
                Assert.Equal("Done", Text("WingManUpgradePrice"));
                Assert.Equal(1f, Bar("WingManLevelBar"));
                // The analytics event logs the signed change of -1550 together with the balance
                // left after it, 8350.
                Assert.Contains("coin_change_event coin_name_param=gem coin_change_amount_param=-1550 coin_total_after_change_param=8350 coin_change_type_param=COIN_CHANGE_TYPE_UPGRADE_WINGMAN_TO_MAX", FirebaseAnalytics.Events);
            }
        }

        [Fact]
        public void AtMaxLevelUpgradingChargesNothing()
        {
            // Seeding PlayerCurrentLevel at 5 puts the ship at its top level, so the price label
            // reads Done.
            using (var game = new Game(("GALAXY_SHOOTER_COINS", 10000), ("PlayerCurrentLevel", 5)))
            {
                Open(game);
                Assert.Equal("Done", Text("PlayerUpgradePrice"));
                // Both the single and the max upgrade buttons are clicked; the gems and the level
                // must stay the same.
                game.Do("click ButtonUpgradePlayer", "click ButtonUpgradePlayerMax");
                Assert.Equal(10000, GameStatistics.Instance.GetTotalGem());
                Assert.Equal(5, SaveInfoController.Instance.GetGameInfoWithInteger("PlayerCurrentLevel"));
            }
        }

        [Fact]
        public void NotEnoughGemsOpensTheShop()
        {
            // No gems are seeded, so the 100-gem upgrade can't be paid and the click switches to
            // the shop panel instead.
            using (var game = new Game())
            {
                Open(game);
                game.Do("click ButtonUpgradePlayer");
                Assert.False(Shown("PanelUpgrade"));
                Assert.True(Shown("PanelShop"));
                Assert.Equal(0, SaveInfoController.Instance.GetGameInfoWithInteger("PlayerCurrentLevel"));
            }
        }

        [Fact]
        public void ShipBoughtWithGemsStaysBoughtAfterReload()
        {
            // 600 gems cover the 500-gem price of the second ship and leave 100.
            using (var game = new Game(("GALAXY_SHOOTER_COINS", 600)))
            {
                Open(game);
                game.Do("click ButtonNext", "click ButtonBuyByGem");
                Assert.Equal(100, GameStatistics.Instance.GetTotalGem());
                Assert.True(Shown("UpgradePlayer"));
                Assert.False(Shown("Lock1"));

                // Plays endless mode, pauses and goes back to the menu, so the ownership check
                // below covers more than the open panel.
                game.Do("click ButtonEndless", "wait 1", "click ButtonPause", "click ButtonMenu", "wait 0.5");
                Open(game);
                Assert.Equal("Hornet", Text("ShipName"));
                Assert.True(Shown("UpgradePlayer"));
                Assert.False(Shown("BuyPlayer"));
            }
        }

        [Fact]
        public void PurchaseUnpaidIsRefusedAndPaidUnlocksTheShip()
        {
            using (var game = new Game())
            {
                Open(game);
                game.Do("click ButtonNext", "click ButtonBuy");
                // Without a prepared completion the purchase is logged as unpaid, and
                // PlayerUnLock_1 stays at -1.
                Assert.Contains("[purchase] packageship099: unpaid", game.Output);
                Assert.Equal(-1, SaveInfoController.Instance.GetGameInfoWithInteger("PlayerUnLock_1"));
                Assert.True(Shown("BuyPlayer"));

                // Sets up the test store so the next purchase goes through; the second Buy click
                // then unlocks the ship and records the IAP event.
                InAppPurchasing.CompleteNextPurchaseForTest();
                game.Do("click ButtonBuy");
                Assert.Equal(1, SaveInfoController.Instance.GetGameInfoWithInteger("PlayerUnLock_1"));
                Assert.False(Shown("BuyPlayer"));
                Assert.Contains(FirebaseAnalytics.Events, e => e.StartsWith("buy_iap_event iap_pack_name_param=packageship099 iap_pack_value_param=0.99"));
            }
        }
    }
}

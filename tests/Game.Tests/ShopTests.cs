/*
 * Drives the shop scene from the title through GameSession commands. It covers buying cars with
 * gold or store purchases, the prize and bonus boxes, the box draw's weights, the achievement
 * popup, the ad gold reward with its cooldown and the gold drive mini game. The helpers read
 * player data through the PlayerDataManager singleton and saved strings through PlayerPrefs, both
 * through the session's reflection. Box openings are scripted by sending the animation callbacks
 * the box view waits for, and several tests call Restart on the same session to check what
 * survives in saved data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        private static dynamic data(GameSession s)
        {
            return s.Static("SelvaTec.Player.PlayerDataManager", "Instance");
        }

        private static string pref(GameSession s, string key)
        {
            // PlayerPrefs.GetString(key, default) is picked by its two string parameters and
            // invoked statically. A missing key reads as an empty string, so a Contains check on
            // it fails instead of throwing.
            return (string)s.GameType("UnityEngine.PlayerPrefs").GetMethod("GetString", new Type[] { typeof(string), typeof(string) }).Invoke(null, new object[] { key, string.Empty });
        }

        /// <summary>From the intro to the shop, through the title's cheat panel when cheats are given.</summary>
        private static void toShop(GameSession s, params string[] cheats)
        {
            TitleTests.ToTitle(s);
            // Cheats are applied on the title before the shop loads, so the shop opens with their
            // effect.
            if (cheats.Length > 0)
                StageSelectTests.Cheat(s, cheats);
            s.Run("click shopBtn", "wait 2");
        }

        /// <summary>Drags the car list one place left, from Car1 to Car2.</summary>
        private static void showCar2(GameSession s)
        {
            // Press on Car1, move, hold 0.3 s and release; the last wait lets the list settle on
            // Car2.
            s.Run("mouse Car1 down", "mouse 78 640 move", "wait 0.3", "mouse 78 640 up", "wait 0.5");
        }

        private static void tapBoxButton(GameSession s)
        {
            // The release is given as a screen point, not the button name, and the box view still
            // opens.
            s.Run("mouse BoxBtn down", "mouse 360 640 up");
        }

        /// <summary>The box has shown, is touched, the light goes on and off: the prize and its buttons.</summary>
        private static string openBox(GameSession s)
        {
            // The order follows the box view: the show completes, the box is pressed, then the
            // light's on and off callbacks reveal the prize. The final texts dump is returned for
            // the caller to match.
            return s.Run("send boxView/boxView OnShowComplete", "mouse box_ani down", "mouse box_ani up", "wait 0.6",
                "send lightManager OnComplete", "send lightManager OffComplete", "wait 0.6", "texts");
        }

        [Fact]
        public void BrowseBuyWithGoldAfterTheConfirmAndEquipAreKeptOverARestart()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s, "AddCoin", "AddCoin");
                Assert.Contains("CarNameText: 자동차 1", s.Run("texts"));
                Assert.True(s.IsActive("selectBtn"));
                showCar2(s);
                Assert.Contains("CarNameText: 자동차 2", s.Run("texts"));
                // An unowned car shows gold and store buttons and its Rocker overlay, but no
                // select button.
                Assert.True(s.IsActive("coinPurchaseBtn") && s.IsActive("iapBtn") && s.IsActive("Car2/Rocker"));
                Assert.False(s.IsActive("selectBtn"));

                Assert.Contains("이 차량을 구매하시겠습니까?", s.Run("click coinPurchaseBtn", "texts"));
                // Cancel in the confirm leaves Car2 unowned; only OkBtn buys.
                s.Run("click CancelBtn");
                Assert.False((bool)data(s).IsPurchased("Car2"));
                s.Run("click coinPurchaseBtn", "click OkBtn", "wait 0.5");
                Assert.Equal(10000, (int)data(s).Coin);
                Assert.True((bool)data(s).IsPurchased("Car2"));
                Assert.True(s.IsActive("selectBtn"));
                Assert.False(s.IsActive("coinPurchaseBtn") || s.IsActive("Car2/Rocker"));
                s.Run("click selectBtn");

                // Restart reloads from saved data, and the coins, Car2 and the equipped model all
                // persist.
                s.Restart();
                TitleTests.ToTitle(s);
                Assert.Equal(10000, (int)data(s).Coin);
                Assert.True((bool)data(s).IsPurchased("Car2"));
                Assert.Equal("Car2", (string)data(s).CarModel);
                Assert.Contains("CarNameText: 자동차 2", s.Run("click shopBtn", "wait 2", "texts"));

                // Data saved with no car model falls back to the first car on the next launch.
                data(s).CarModel = null;
                // Save writes the null model, and the reload must choose Car1 and log no error.
                data(s).Save();
                s.Restart();
                Assert.Equal("Car1", (string)data(s).CarModel);
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void GoldPayIsRefusedWhenGoldIsShort()
        {
            using (GameSession s = new GameSession())
            {
                // AddCoin then RemoveCoin leaves 9000 coins. The purchase shows the gold message
                // and charges nothing.
                toShop(s, "AddCoin", "RemoveCoin");
                Assert.True(s.IsActive("buyBoxActive"));
                showCar2(s);
                Assert.Contains("MessageText: 골드가 부족합니다.", s.Run("click coinPurchaseBtn", "click OkBtn", "wait 0.5", "texts"));
                Assert.Equal(9000, (int)data(s).Coin);
                Assert.False((bool)data(s).IsPurchased("Car2"));
                // Escape closes the message view without leaving the shop scene.
                s.Run("key Escape");
                Assert.False(s.IsActive("BaseView"));
                Assert.Equal("GameShop", (string)s.Static("UnityEngine.Host", "ActiveScene"));

                s.Restart();
                // Nine RemoveCoin cheats bring the coins to 0 and the box button shows its
                // inactive state. Tapping it still gives the gold message, and no box view is left
                // after OK.
                toShop(s, "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin", "RemoveCoin");
                Assert.True(s.IsActive("buyBoxDeActive"));
                tapBoxButton(s);
                Assert.Contains("MessageText: 골드가 부족합니다.", s.Run("texts"));
                s.Run("click OkBtn");
                Assert.False(s.IsActive("boxView"));
                Assert.Equal(0, (int)data(s).Coin);
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void InAppCarAndNoAdPurchasesAreRefusedUnpaidAndGoThroughWhenPaid()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s);
                showCar2(s);
                // AppStore.Paying is false at first, so the store logs Failed and the car keeps
                // its Rocker.
                Assert.Contains("[store] purchase com.example.minicar.car2: Failed", s.Run("click iapBtn"));
                Assert.False(s.IsActive("BaseView"));
                Assert.True(s.IsActive("Car2/Rocker"));
                s.Run("click noAdBtn");
                Assert.True(s.IsActive("noAdView") && s.IsActive("noAdInfoView"));
                Assert.Contains("adfree: Failed", s.Run("click noAdPurchaseBtn"));
                Assert.False((bool)data(s).IsRemoveAD);
                s.Run("key Escape");
                Assert.False(s.IsActive("noAdView") || s.IsActive("noAdInfoView"));

                // Setting the static Paying field makes the next purchases succeed.
                s.GameType("AppStore").GetField("Paying").SetValue(null, true);
                Assert.Contains("car2: Purchased", s.Run("click iapBtn"));
                Assert.True((bool)data(s).IsPurchased("Car2"));
                Assert.False(s.IsActive("Car2/Rocker"));
                Assert.Contains("adfree: Purchased", s.Run("click noAdBtn", "click noAdPurchaseBtn"));
                Assert.True((bool)data(s).IsRemoveAD);
                // The no-ad purchase also grants Car25 and Car33 and hides the no-ad button.
                Assert.True((bool)data(s).IsPurchased("Car25") && (bool)data(s).IsPurchased("Car33"));
                Assert.False(s.IsActive("noAdBtn") || s.IsActive("noAdView"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void PrizeBoxCancelOnceMoreAndBonusBox()
        {
            // The culture is kept so it can be put back afterwards, since CurrentCulture is shared
            // by the thread.
            CultureInfo home = CultureInfo.CurrentCulture;
            // The box term's stamp is written at the intro in one culture and read at the purchase
            // in another, as when the phone's language changes.
            CultureInfo.CurrentCulture = new CultureInfo("ko-KR");
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                data(s).AddCoin(1000);
                data(s).AddBonus(300);
                s.Run("click shopBtn", "wait 2");

                tapBoxButton(s);
                Assert.True(s.IsActive("boxView"));
                // The back and cancel buttons appear only after the show callback; Escape then
                // cancels with the 1000 coins untouched.
                Assert.False(s.IsActive("backBtn") || s.IsActive("boxCancelBtn"));
                s.Run("send boxView/boxView OnShowComplete");
                Assert.True(s.IsActive("boxCancelBtn") && s.IsActive("PayCoinView"));
                s.Run("key Escape");
                Assert.False(s.IsActive("boxView"));
                Assert.Equal(1000, (int)data(s).Coin);

                tapBoxButton(s);
                Match first = Regex.Match(openBox(s), "title: 자동차 (\\d+)");
                Assert.True((bool)data(s).IsPurchased("Car" + first.Groups[1].Value));
                // Each paid draw costs 500: 1000 → 500 → 0, and at 0 the once-more button is gone.
                Assert.Equal(500, (int)data(s).Coin);
                Assert.True(s.IsActive("extractOnceMoreBtn"));
                s.Run("click extractOnceMoreBtn");
                Match second = Regex.Match(openBox(s), "title: 자동차 (\\d+)");
                Assert.True((bool)data(s).IsPurchased("Car" + second.Groups[1].Value));
                Assert.Equal(0, (int)data(s).Coin);
                Assert.False(s.IsActive("extractOnceMoreBtn"));
                s.Run("key Escape");
                Assert.False(s.IsActive("boxView"));
                // Three owned of 58 means both draws granted new cars alongside the starting one.
                Assert.Contains("carCountText: 3/58", s.Run("texts"));

                Assert.Contains("bonusCountText: 1", s.Run("texts"));
                // The bonus box shows its own title instead of the pay view and offers no
                // once-more draw. extractConfirmBtn closes it, and with no bonus left the bonus
                // button hides.
                s.Run("click bonusBtn", "send boxView/boxView OnShowComplete");
                Assert.True(s.IsActive("BonusTitle"));
                Assert.False(s.IsActive("PayCoinView"));
                openBox(s);
                Assert.Equal(300, (int)data(s).Coin);
                Assert.False(s.IsActive("extractOnceMoreBtn"));
                s.Run("click extractConfirmBtn");
                Assert.False(s.IsActive("bonusBtn") || s.IsActive("boxView"));
                Assert.DoesNotContain("[error]", s.Output);
            }
            CultureInfo.CurrentCulture = home;
        }

        [Fact]
        public void TheCheatPanelsBonusGivesBonusBoxesWithCars()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s, "Bonus");
                Assert.Contains("bonusCountText: 5", s.Run("texts"));
                s.Run("click bonusBtn");
                // With the Bonus cheat the count reads 5, and the bonus box yields Car32.
                Assert.Contains("title: 자동차 32", openBox(s));
                Assert.True((bool)data(s).IsPurchased("Car32"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void BoxDrawFollowsTheGradeWeightsAndADuplicateIsNotGrantedAgain()
        {
            using (GameSession s = new GameSession())
            {
                dynamic cars = s.Static("SelvaTec.Common.CommonCarManager", "Instance");
                Dictionary<string, int> n = new Dictionary<string, int>();
                // For 20000 draws a C car expects 20000 / 23.43 ≈ 854, so Car2 must land in about
                // 726 to 982. The three SS cars together expect about 256 within ±30 %, and Car57
                // expects about 26 and gets a wide 5 to 60.
                const int draws = 20000;
                for (int i = 0; i < draws; i++)
                {
                    string model = cars.CarExtract();
                    n[model] = (n.ContainsKey(model) ? n[model] : 0) + 1;
                }
                // Each car's chance is its grade over the grades' sum, 23.43: C 1, SS 0.1, Car57 0.03.
                Assert.InRange(n["Car2"], 0.85 * draws / 23.43, 1.15 * draws / 23.43);
                Assert.InRange(n["Car38"] + n["Car44"] + n["Car55"], 0.7 * draws * 0.3 / 23.43, 1.3 * draws * 0.3 / 23.43);
                Assert.InRange(n["Car57"], 5, 60);
                // 43 different models come up, and the listed ones never appear in any of the
                // draws.
                Assert.Equal(43, n.Count);
                foreach (string never in new string[] { "Car1", "Car10", "Car25", "Car51", "Car58" })
                    Assert.False(n.ContainsKey(never));

                // The 500 coins are added before toShop and the cheat unlocks every car, so the
                // one paid draw must hit an owned car. The result is the already-owned text, no
                // congratulation view, 58 cars and 0 coins.
                data(s).AddCoin(500);
                toShop(s, "AllCarUnlock");
                tapBoxButton(s);
                Assert.Contains("alreadyHasText: 이미 보유한 차량입니다", openBox(s));
                Assert.False(s.IsActive("congraturationView"));
                Assert.Equal(58, (int)data(s).CarCount);
                Assert.Equal(0, (int)data(s).Coin);
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void AchievementRewardPopupShowsOnceAndUnlocksItsCar()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s, "DeskFullClear", "TableFullClear");
                // The two clear cheats bring the achievement popup up on entering the shop.
                Assert.True(s.IsActive("achievementPopup"));
                Assert.Contains("AchievementMessage: 별 120개를 모았습니다!", s.Run("texts"));
                s.Run("key Escape");
                // After closing it Car51's Rocker is hidden and the shop scene stays.
                Assert.False(s.IsActive("achievementPopup") || s.IsActive("Car51/Rocker"));
                Assert.Equal("GameShop", (string)s.Static("UnityEngine.Host", "ActiveScene"));

                Assert.Contains("[scene] GameTitle", s.Run("key Escape", "wait 2"));
                s.Run("click shopBtn", "wait 2");
                // Entering the shop again does not bring the popup back.
                Assert.False(s.IsActive("achievementPopup"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void AdGoldRewardPaysThenWaitsItsCooldownEvenOverARestart()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s);
                // The rewarded ad pays 500 and starts a cooldown whose timer reads 02:5x; clicks
                // during it play no ad.
                Assert.Contains("[ad] rewarded ad watched", s.Run("click rewardBtn", "wait 1"));
                Assert.Equal(500, (int)data(s).Coin);
                Assert.True(s.IsActive("buyBoxActive"));
                Assert.Contains("adRewardManager/timer: 02:5", s.Run("texts"));
                Assert.False(s.IsActive("goldView"));
                Assert.DoesNotContain("[ad]", s.Run("click rewardBtn"));

                // The cooldown is kept over a restart.
                s.Restart();
                toShop(s);
                Assert.True(s.IsActive("adRewardManager/timer"));
                Assert.DoesNotContain("[ad]", s.Run("click rewardBtn"));
                // Writing the current time's ticks under the cooldown key lets the timer run out
                // within the next 1.1 s wait. The ad then pays again: 500 + 500 = 1000.
                s.Call("UnityEngine.PlayerPrefs", "SetString", "AD_REWARD_TIME_ADShopRewardManager", DateTime.Now.Ticks.ToString());
                s.Run("wait 1.1");
                Assert.False(s.IsActive("adRewardManager/timer"));
                Assert.Contains("[ad]", s.Run("click rewardBtn", "wait 1"));
                Assert.Equal(1000, (int)data(s).Coin);
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        private static int spawnedCoins(GameSession s)
        {
            int n = 0;
            // Counts Coin(Clone) children directly under gdManager whose Coin component's Live
            // flag is set, not every object with that name.
            foreach (dynamic t in s.Find("gdManager").transform)
            {
                if (t.name == "Coin(Clone)" && t.GetComponent(s.GameType("SelvaTec.Obstacle.Coin")).Live)
                    n++;
            }
            return n;
        }

        [Fact]
        public void GoldDriveCatchesCoinsBoostsAfterAnAdAndSavesOnLeaving()
        {
            using (GameSession s = new GameSession())
            {
                toShop(s);
                s.Run("click goldDriveBtn", "wait 1.5");
                Assert.True(s.IsActive("gdManager") && s.IsActive("carContainer/Car1(Clone)"));
                Assert.False(s.IsActive("shopManager"));
                // Two pickups, with the first coin's play-complete callback between them, bring
                // the balance to 4. The saved PLAYER_DATA still holds 0 at this point.
                s.Run("trigger Coin(Clone) CarBody", "send Coin(Clone) OnCoinPlayComplate", "trigger Coin(Clone) CarBody");
                Assert.Equal(4, (int)data(s).Coin);
                Assert.Contains("\"coin\":0", pref(s, "PLAYER_DATA"));

                int before = spawnedCoins(s);
                s.Run("wait 2");
                // Without the boost two live coins appear per two seconds; after the ad the count
                // is four.
                Assert.Equal(2, spawnedCoins(s) - before);
                Assert.Contains("[ad] rewarded ad watched", s.Run("click adBtn"));
                Assert.Contains("timer: 04:5", s.Run("texts"));
                Assert.True(s.IsActive("gdManager/uiManager/gaugeBase"));
                // REWARD_TIME is stored as a date in the invariant culture and lies 4.9 to 5
                // minutes ahead, matching the 04:5x timer.
                TimeSpan boost = DateTime.Parse(pref(s, "REWARD_TIME"), CultureInfo.InvariantCulture) - DateTime.Now;
                Assert.InRange(boost.TotalMinutes, 4.9, 5);
                before = spawnedCoins(s);
                s.Run("wait 2");
                Assert.Equal(4, spawnedCoins(s) - before);

                // Escape logs the time spent, returns to the shop and writes the 4 coins to
                // PLAYER_DATA.
                Assert.Contains("[analytics] Stay SHOP_GOLDDRIVE=", s.Run("key Escape"));
                Assert.True(s.IsActive("shopManager"));
                Assert.False(s.IsActive("gdManager"));
                Assert.Contains("\"coin\":4", pref(s, "PLAYER_DATA"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }
    }
}

/*
 * Takes a GameSession from the title into the stage select and checks the page arrows and dots,
 * which stage buttons are locked or open, the rewarded-ad coin timer and how star totals open the
 * beach chapter. ToStageSelect and Cheat are the shared steps for reaching the select and setting
 * progress from the title's cheat panel before a test opens it.
 */
using Xunit;

namespace Game.Tests
{
    public class StageSelectTests
    {
        internal static string ToStageSelect(GameSession s)
        {
            // Returns the title output joined to the stage-select output, so callers can assert on
            // the scene lines from both steps.
            return TitleTests.ToTitle(s) + s.Run("click singleBtn", "wait 2");
        }

        /// <summary>Opens the title's cheat panel, clicks each of its buttons and closes it.</summary>
        internal static void Cheat(GameSession s, params string[] buttons)
        {
            s.Run("click CheatBtn");
            foreach (string b in buttons)
                s.Run("click " + b);
            s.Run("click Close");
        }

        /// <summary>
        /// A locked stage refuses a click by playing this miss sound instead of loading, so the
        /// tests use it as the sign of a refusal.
        /// </summary>
        private static bool missSound(GameSession s)
        {
            return s.Component("ButtonMissSound", "UnityEngine.AudioSource").isPlaying;
        }

        [Fact]
        public void PagesLockedAndOpenStagesButtonsAndTheTimedReward()
        {
            using (GameSession s = new GameSession())
            {
                Assert.Contains("[scene] GameStage", ToStageSelect(s));
                // The first page shows no left arrow, while the right arrow and the first dot show
                // that more pages follow.
                Assert.True(s.IsActive("Page1") && s.IsActive("Dot1") && s.IsActive("RightArrow"));
                Assert.False(s.IsActive("LeftArrow") || s.IsActive("Page2"));
                Assert.True(s.IsActive("Stage1/numbers0"));
                // On a fresh save Stage2 is locked: it shows no number, stars or perfect mark,
                // while Stage1 shows its number.
                Assert.False(s.IsActive("Stage2/numbers0") || s.IsActive("Stage2/starObj") || s.IsActive("Stage2/PerfectObj"));
                Assert.True(s.IsActive("Stage20/carObj"));

                // The page swap finishes only when the old page reports that its hide animation is
                // complete, so the test sends that event itself.
                s.Run("click RightArrow", "send Page1 OnHideComplete");
                Assert.True(s.IsActive("Page2") && s.IsActive("Dot2") && s.IsActive("LeftArrow"));
                Assert.False(s.IsActive("Page1") || s.IsActive("Dot1"));
                s.Run("click LeftArrow", "send Page2 OnHideComplete");
                Assert.True(s.IsActive("Page1"));

                // Clicking the locked Stage2 plays the miss sound, and the scene stays on
                // GameStage.
                s.Run("click Stage2");
                Assert.True(missSound(s));
                Assert.Equal("GameStage", (string)s.Static("UnityEngine.Host", "ActiveScene"));

                // Watching the rewarded ad pays 500 coins and starts a countdown that reads 02:5x
                // right after. While that countdown runs, a second click shows no ad.
                Assert.Contains("[ad] rewarded ad watched", s.Run("click rewardBtn", "wait 1"));
                Assert.Equal(500, (int)s.Static("SelvaTec.Player.PlayerDataManager", "Instance").Coin);
                Assert.Contains("timer: 02:5", s.Run("texts"));
                Assert.DoesNotContain("[ad]", s.Run("click rewardBtn"));

                // Escape from the shop returns to the stage select, and MainBtn leads on to the
                // title.
                Assert.Contains("[scene] GameShop", s.Run("click ShopBtn", "wait 2"));
                Assert.Contains("[scene] GameStage", s.Run("key Escape", "wait 2"));
                Assert.Contains("[scene] GameTitle", s.Run("click MainBtn", "wait 2"));
                // Escape from the stage select also returns to the title.
                Assert.Contains("[scene] GameTitle", s.Run("click singleBtn", "wait 2", "key Escape", "wait 2"));
                Assert.Contains("[scene] Stage1", s.Run("click singleBtn", "wait 2", "click Stage1", "wait 2"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }

        [Fact]
        public void TheBeachChapterOpensOnlyWithItsStars()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                // Gives one star on the desk, table and ground chapters through the cheat panel.
                Cheat(s, "DeskStar1Clear", "TableStar1Clear", "GroundStar1Clear");
                s.Run("click singleBtn", "wait 2");
                // Once later chapters are open, the select opens on their page, here Page3,
                // instead of the first page.
                Assert.True(s.IsActive("Page3"));
                s.Run("click RightArrow");
                Assert.True(s.IsActive("BeachLock/LockView"));
                string texts = s.Run("texts");
                // These stars total 060 against the 120 that the beach asks for, so it stays
                // locked and Stage61 refuses with the miss sound.
                Assert.Contains("CurrentStarText: 060", texts);
                Assert.Contains("TotalStarText: / 120", texts);
                s.Run("click Stage61");
                Assert.True(missSound(s));
                Assert.Equal("GameStage", (string)s.Static("UnityEngine.Host", "ActiveScene"));

                s.Run("click MainBtn", "wait 2");
                // Full clears of two chapters raise the star total enough to open the beach, and
                // the select now opens on Page4.
                Cheat(s, "DeskFullClear", "TableFullClear");
                s.Run("click singleBtn", "wait 2");
                Assert.True(s.IsActive("Page4"));
                // Stage1 shows three stars and a perfect mark, while Stage41, which has only the
                // one-star cheat, shows no perfect mark.
                Assert.True(s.Find("Stage1/PerfectObj").activeSelf);
                Assert.Equal("Image/Stage/stage_star_3", (string)s.Component("Stage1/starObj", "UnityEngine.UI.Image").sprite.name);
                Assert.False(s.Find("Stage41/PerfectObj").activeSelf);
                Assert.False(s.IsActive("BeachLock/LockView"));
                Assert.Contains("[scene] Stage61", s.Run("click Stage61", "wait 2"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }
    }
}

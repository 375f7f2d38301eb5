/*
 * Plays Stage1 and Stage20 through the session's text commands and checks the popups that sit over
 * a run: pause, retire, map view, the result with its ad bonus and mini box, chapter clear and the
 * review prompt. Each test opens and disposes its own GameSession in a using block. Stage entry,
 * pulling the car, waiting on a state and reading player data go through the StageTests helpers.
 * carY and clearStage1 are the local helpers the tests share.
 */
using Xunit;

namespace Game.Tests
{
    public class PopupTests
    {
        /// <summary>
        /// Height of the spawned Car1 clone. The pause and retire tests compare readings of it to
        /// tell whether the run moved, so it only works while Car1 is the car in play.
        /// </summary>
        private static float carY(GameSession s)
        {
            return s.Find("Car1(Clone)").transform.position.y;
        }

        /// <summary>
        /// Plays Stage1 to its result screen: after the pull the car hits Coin1 and then reaches
        /// Score80. The final one-second wait lets the result popup settle so its buttons can be
        /// clicked, and the ad bonus test reads 10 coins right after it.
        /// </summary>
        private static void clearStage1(GameSession s)
        {
            StageTests.ToStage(s, "Stage1");
            StageTests.Pull(s, 200);
            s.Run("trigger Coin1 CarBody", "trigger Car1(Clone) Score80");
            StageTests.WaitFor(s, "RESULT");
            s.Run("wait 1");
        }

        [Fact]
        public void PauseHoldsTheRunTogglesTheSoundsAndResumes()
        {
            using (GameSession s = new GameSession())
            {
                StageTests.ToStage(s, "Stage1");
                StageTests.Pull(s, 200);
                s.Run("click pauseBtn");
                Assert.Equal("PAUSE", StageTests.State(s));
                Assert.True(s.IsActive("stopPopupManager"));
                // Sampled once paused. It must stay exactly equal over the one-second wait, so any
                // movement while paused fails the float equality.
                float y = carY(s);
                s.Run("wait 1", "click BGMSoundBtn", "click EffectSoundBtn");
                Assert.Equal(y, carY(s));
                // Both toggle clicks turn the shared CommonState sound flags to false, and the
                // sound manager's BGM source stops playing too.
                Assert.False((bool)s.Static("SelvaTec.Common.CommonState", "BGMState"));
                Assert.False((bool)s.Static("SelvaTec.Common.CommonState", "EFFECTState"));
                Assert.False(s.Static("SelvaTec.Sound.SoundManager", "Instance").GameBGM.isPlaying);
                s.Run("click resumeBtn", "wait 0.5");
                Assert.Equal("PLAY", StageTests.State(s));
                // After resuming, half a second of play leaves the car higher than it was at the
                // pause.
                Assert.True(carY(s) > y);
                // The pause popup is opened again to reach homeBtn; the two-second wait covers the
                // scene load.
                s.Run("click pauseBtn", "click homeBtn", "wait 2");
                Assert.Equal("GameTitle", (string)s.Static("UnityEngine.Host", "ActiveScene"));
            }
        }

        [Fact]
        public void RetireRetryResetsTheRoundAndStageGoesBackToTheSelect()
        {
            using (GameSession s = new GameSession())
            {
                StageTests.ToStage(s, "Stage1");
                StageTests.Pull(s, 200);
                // The coin's collect animation callback is sent by hand, and that is what hides
                // Coin1.
                s.Run("trigger Coin1 CarBody", "send Coin1/aniManager OnRunningComplete");
                Assert.False(s.IsActive("Coin1"));
                // No score trigger is sent this time, so the run is left to end in RETIRE.
                StageTests.WaitFor(s, "RETIRE");
                Assert.True(s.IsActive("retirePopupManager"));
                s.Run("click retryBtn");
                StageTests.WaitFor(s, "READY");
                // Retry resets the round: the collected coin is back, the car is at its start
                // height (0.3 to two decimals), the gauge is empty and the coin picked up in the
                // retired run was not banked.
                Assert.True(s.IsActive("Coin1"));
                Assert.Equal(0.3f, carY(s), 2);
                Assert.Equal(0f, (float)s.Static("SelvaTec.Common.CommonState", "Gauge"));
                Assert.Equal(0, (int)StageTests.PlayerData(s).Coin);
                StageTests.Pull(s, 200);
                StageTests.WaitFor(s, "RETIRE");
                // stageBtn on the retire popup leaves for the stage select scene once the two
                // seconds pass.
                s.Run("click stageBtn", "wait 2");
                Assert.Equal("GameStage", (string)s.Static("UnityEngine.Host", "ActiveScene"));
            }
        }

        [Fact]
        public void TheMapViewUsesThreeItemsThenAnAdRefillsThem()
        {
            using (GameSession s = new GameSession())
            {
                StageTests.ToStage(s, "Stage1");
                // Each pass uses one map item and expects 2, 1, then 0 left, so the player starts
                // with three.
                for (int left = 2; left >= 0; left--)
                {
                    s.Run("click mapItemManager");
                    Assert.Equal("IN_BIRDVIEW", StageTests.State(s));
                    Assert.False(s.IsActive("backgroundEffect0"));
                    // The background effect is hidden in bird view and comes back when the state
                    // returns to READY, allowed up to six seconds.
                    StageTests.WaitFor(s, "READY", 6f);
                    Assert.True(s.IsActive("backgroundEffect0"));
                    Assert.Equal(left, (int)StageTests.PlayerData(s).MapItemCount);
                }
                // At 0 items the button shows its ad view; a click plays a rewarded ad instead of
                // the map and refills the count to 3.
                Assert.True(s.IsActive("mapItemManager/adView"));
                Assert.Contains("[ad] rewarded ad watched", s.Run("click mapItemManager"));
                Assert.Equal(3, (int)StageTests.PlayerData(s).MapItemCount);
                Assert.False(s.IsActive("mapItemManager/adView"));

                // A later ad, the clear's bonus, leaves the map items as they are.
                s.Run("click mapItemManager");
                StageTests.WaitFor(s, "READY", 6f);
                StageTests.Pull(s, 200);
                s.Run("trigger Car1(Clone) Score80");
                StageTests.WaitFor(s, "RESULT");
                // The reward type is forced in the shared static so the result's RewardBtn plays
                // the COINx2 ad.
                s.SetStatic("SelvaTec.Common.CommonState", "adRewardType", "COINx2");
                Assert.Contains("[ad] rewarded ad watched", s.Run("wait 1", "click RewardBtn", "wait 2"));
                Assert.Equal(2, (int)StageTests.PlayerData(s).MapItemCount);
            }
        }

        [Fact]
        public void TheAdBonusOnAClearAddsTheCoins()
        {
            using (GameSession s = new GameSession())
            {
                clearStage1(s);
                // The clear gives 10 coins, and after the COINx2 ad the balance is 110: the reward
                // added 100.
                Assert.Equal(10, (int)StageTests.PlayerData(s).Coin);
                s.SetStatic("SelvaTec.Common.CommonState", "adRewardType", "COINx2");
                s.Run("click RewardBtn", "wait 2");
                Assert.Equal(110, (int)StageTests.PlayerData(s).Coin);
                Assert.False(s.IsActive("RewardBtn"));
            }
        }

        [Fact]
        public void TheMiniBoxForFiveHundredGoldDrawsACar()
        {
            using (GameSession s = new GameSession())
            {
                // Coins are added before the clear: 1000 + 10 from the clear = 1010, and the 500
                // mini box leaves 510.
                StageTests.PlayerData(s).AddCoin(1000);
                clearStage1(s);
                Assert.True(s.IsActive("MiniBoxBtn"));
                // The box's show callback is sent by hand and the box is pressed and released to
                // open it; the coins are charged by then.
                s.Run("click MiniBoxBtn", "send box_ani OnShowComplete", "mouse box_ani down", "mouse box_ani up");
                Assert.Equal(510, (int)StageTests.PlayerData(s).Coin);
                // After the light's on callback the drawn car view shows and the car count has
                // gone from 1 to 2.
                s.Run("wait 0.6", "send lightManager OnComplete");
                Assert.True(s.IsActive("extractView"));
                Assert.Equal(2, (int)StageTests.PlayerData(s).CarCount);
                s.Run("send lightManager OffComplete", "wait 0.6", "click OkBtn1");
                Assert.Equal("RESULT", StageTests.State(s));

                // A second box cancelled before it is opened goes back to the result, and the
                // back key then leaves for the stage select.
                s.Run("click MiniBoxBtn", "send box_ani OnShowComplete", "key Escape");
                // Cancelled before opening, the box charges nothing and the coins stay at 510.
                Assert.Equal("RESULT", StageTests.State(s));
                Assert.Equal(510, (int)StageTests.PlayerData(s).Coin);
                Assert.Contains("[scene] GameStage", s.Run("key Escape", "wait 2"));
            }
        }

        [Fact]
        public void ClearingAChapterEndGivesItsRewardCar()
        {
            using (GameSession s = new GameSession())
            {
                // The shared stage singleton's ClearDesk is called before Stage20 is entered; the
                // Score100 clear then ends in CHAPTER instead of RESULT.
                s.Static("SelvaTec.Common.CommonStage", "Instance").ClearDesk();
                StageTests.ToStage(s, "Stage20");
                StageTests.Pull(s, 200);
                s.Run("trigger Car1(Clone) Score100");
                StageTests.WaitFor(s, "CHAPTER");
                s.Run("wait 1", "send lightManager OnComplete");
                Assert.True(s.IsActive("ChapterClearView"));
                // The chapter reward, Car29, is owned as soon as the clear view shows.
                // ChapterCarUseBtn equips it and returns to RESULT.
                Assert.True((bool)StageTests.PlayerData(s).IsPurchased("Car29"));
                s.Run("click ChapterCarUseBtn");
                Assert.Equal("Car29", (string)StageTests.PlayerData(s).CarModel);
                Assert.Equal("RESULT", StageTests.State(s));

                // The new car is swapped in and jumps and lands on the next try.
                s.Run("click RetryBtn");
                StageTests.WaitFor(s, "READY");
                StageTests.Pull(s, 200);
                // The swapped-in car is Car29(Clone), so the trigger names it; after the jump and
                // two seconds the body's x scale reads 1.
                s.Run("trigger Car29(Clone) Jump", "wait 2");
                Assert.Equal(1f, (float)s.Find("Car29(Clone)/CarBody").transform.localScale.x);
            }
        }

        [Fact]
        public void TheReviewPromptComesOnEveryFifthClearUntilThePlayerReviews()
        {
            using (GameSession s = new GameSession())
            {
                StageTests.ToStage(s, "Stage1");
                // Ten Score20 clears: the fifth and tenth wait for REVIEW, the others for RESULT.
                for (int clear = 1; clear <= 10; clear++)
                {
                    StageTests.Pull(s, 200);
                    s.Run("trigger Car1(Clone) Score20");
                    StageTests.WaitFor(s, clear % 5 == 0 ? "REVIEW" : "RESULT");
                    // At the fifth clear LateBtn puts the prompt off, so it comes back at the
                    // tenth. There ReviewBtn opens the store page, after which
                    // CommonState.Review() returns false.
                    if (clear == 5)
                        s.Run("click LateBtn");
                    if (clear == 10)
                        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.app", s.Run("click ReviewBtn"));
                    Assert.False(s.IsActive("ReviewManager"));
                    // The exit form of the Score20 trigger is sent before retrying, so each pass
                    // starts again from READY.
                    s.Run("trigger Car1(Clone) Score20 exit", "wait 1", "click RetryBtn");
                    StageTests.WaitFor(s, "READY");
                }
                Assert.False((bool)s.Call("SelvaTec.Common.CommonState", "Review"));
            }
        }
    }
}

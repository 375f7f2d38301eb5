/*
 * Plays single-player stages end to end through a GameSession. The helpers reach a stage's READY
 * state, pull the car back with a mouse drag, and read the play state, stage records and player
 * data by name from the game's static singletons. Collisions are produced by firing trigger events
 * between named objects. Each test then waits for the play state to reach RESULT, RETIRE or READY
 * and checks stars, coins, unlocks and saved counts.
 */
using Xunit;

namespace Game.Tests
{
    public class StageTests
    {
        /// <summary>A pull this long sends Car1 to rest on Stage1's target.</summary>
        internal const int PerfectPull = 318;

        internal static string State(GameSession s)
        {
            // The play state is compared as its ToString text, such as "READY" or "RESULT".
            return s.Static("SelvaTec.Common.CommonState", "PlayState").ToString();
        }

        internal static dynamic Stage(GameSession s, string name)
        {
            // Stage records are looked up by the same names as the stage buttons and scenes, for
            // example "Stage1".
            return s.Static("SelvaTec.Common.CommonStage", "Instance").GetStageByName(name);
        }

        internal static dynamic PlayerData(GameSession s)
        {
            return s.Static("SelvaTec.Player.PlayerDataManager", "Instance");
        }

        /// <summary>Runs frames until the play state is reached, at most the given seconds.</summary>
        internal static void WaitFor(GameSession s, string state, float seconds = 15f)
        {
            // Polls in quarter-second steps, so the default of 15 seconds allows at most 60 waits,
            // and the loop stops as soon as the state matches.
            for (float t = 0f; t < seconds && State(s) != state; t += 0.25f)
                s.Run("wait 0.25");
            // Because the assert comes after the loop, a timeout fails with the state that was
            // actually reached.
            Assert.Equal(state, State(s));
        }

        /// <summary>From the intro to the stage, paging the stage select to the stage's page.</summary>
        internal static void ToStage(GameSession s, string stage)
        {
            TitleTests.ToTitle(s);
            s.Run("click singleBtn", "wait 2");
            // The select can open on a later page once later chapters unlock, so it pages left up
            // to four times until the stage's button shows.
            for (int i = 0; i < 4 && !s.IsActive(stage); i++)
                s.Run("click LeftArrow");
            s.Run("click " + stage);
            // Returns only when the stage's intro and countdown have run through to READY.
            WaitFor(s, "READY");
        }

        internal static string Pull(GameSession s, int pixels)
        {
            // Presses at (360, 700), drags straight by the given number of pixels and releases
            // there. A pull of 200 releases at y 500, and PerfectPull releases at y 382.
            return s.Run("mouse 360 700 down", "mouse 360 " + (700 - pixels) + " move", "mouse 360 " + (700 - pixels) + " up");
        }

        [Fact]
        public void EnteringAStageShowsItsTitleCountsDownAndGivesControl()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                s.Run("click singleBtn", "wait 2", "click Stage1", "wait 2");
                // The stage's title label shows on entry, before the play state reaches INTRO.
                Assert.Contains("title: 책상 1", s.Run("texts"));
                WaitFor(s, "INTRO", 3f);
                // Skipping the intro moves the state to INTRO_COMPLETE, where the countdown starts
                // at 3.
                s.Run("click skipBtn");
                WaitFor(s, "INTRO_COMPLETE", 3f);
                Assert.Contains("CountText: 3", s.Run("texts"));
                // A pull during the countdown is ignored: the gauge stays at 0, and the state
                // reaches READY only afterwards.
                Pull(s, 200);
                Assert.Equal(0f, (float)s.Static("SelvaTec.Common.CommonState", "Gauge"));
                WaitFor(s, "READY", 4f);
            }
        }

        [Fact]
        public void APullLaunchesTheCarWhichSteersAndStopsWhenTheFuelIsOut()
        {
            using (GameSession s = new GameSession())
            {
                ToStage(s, "Stage1");
                // A pull of 200 starts PLAY at once and fills the fuel gauge to between 100 and
                // 200.
                Pull(s, 200);
                Assert.Equal("PLAY", State(s));
                Assert.InRange((float)s.Static("SelvaTec.Common.CommonState", "Gauge"), 100f, 200f);
                dynamic car = s.Find("Car1(Clone)").transform;
                // Holding controller1 turns the car right, which shows as a z angle between 180
                // and 359 because Euler angles wrap into the 0 to 360 range.
                s.Run("down controller1", "wait 0.3", "up controller1");
                float right = car.localEulerAngles.z;
                Assert.InRange(right, 180f, 359f);
                // Holding the left arrow key turns the car the other way, into the 1 to 180 range.
                s.Run("key LeftArrow down", "wait 0.6", "key LeftArrow up");
                Assert.InRange(car.localEulerAngles.z, 1f, 180f);
                // With no score zone reached, the car runs until the gauge is empty, and the stage
                // retires.
                WaitFor(s, "RETIRE");
                Assert.True(s.IsActive("retirePopupManager"));
                Assert.True((float)s.Static("SelvaTec.Common.CommonState", "Gauge") <= 0f);
            }
        }

        [Fact]
        public void StoppingOnTheTargetClearsWithThreeStarsAPerfectCoinsAndTheNextStage()
        {
            using (GameSession s = new GameSession())
            {
                ToStage(s, "Stage1");
                Pull(s, PerfectPull);
                // Fires the car body's contacts with two coins and the car's stop inside the
                // Score100 zone.
                s.Run("trigger Coin1 CarBody", "trigger Coin2 CarBody", "trigger Car1(Clone) Score100");
                WaitFor(s, "RESULT");
                s.Run("wait 1");
                // A stop in Score100 gives three stars and a perfect clear, unlocks Stage2 and
                // leaves 20 coins.
                Assert.Equal(3, (int)Stage(s, "Stage1").ClearLevel);
                Assert.True((bool)Stage(s, "Stage1").PerfectClear);
                Assert.True((bool)Stage(s, "Stage2").IsUnlock);
                Assert.Equal(20, (int)PlayerData(s).Coin);
                Assert.True(s.IsActive("clearPopupManager"));

                // After a restart the stars, the perfect mark, the coins and the unlocked Stage2
                // are all still there, which shows they were saved.
                s.Restart();
                TitleTests.ToTitle(s);
                s.Run("click singleBtn", "wait 2");
                Assert.Equal("Image/Stage/stage_star_3", (string)s.Component("Stage1/starObj", "UnityEngine.UI.Image").sprite.name);
                Assert.True(s.IsActive("Stage1/PerfectObj"));
                Assert.Equal(20, (int)PlayerData(s).Coin);
                s.Run("click Stage2", "wait 2");
                Assert.Equal("Stage2", (string)s.Static("UnityEngine.Host", "ActiveScene"));
            }
        }

        [Fact]
        public void TheNextStageIsClearedOnceWithoutErrors()
        {
            using (GameSession s = new GameSession())
            {
                ToStage(s, "Stage1");
                // Clears Stage1 and then Stage2, which is reached through NextBtn, each with the
                // perfect pull.
                for (int stage = 0; stage < 2; stage++)
                {
                    Pull(s, PerfectPull);
                    s.Run("trigger Car1(Clone) Score100");
                    WaitFor(s, "RESULT");
                    // The exit event ends the car's Score100 contact before the next stage loads,
                    // just as it does before a retry.
                    s.Run("wait 1", "trigger Car1(Clone) Score100 exit", "click NextBtn");
                    // The second NextBtn leaves Stage2, so only the first pass waits for the next
                    // stage's READY.
                    if (stage == 0)
                        WaitFor(s, "READY");
                }
                Assert.DoesNotContain("[error]", s.Output);
                // Each of the two stages counts exactly one clear, so no result was missed or
                // doubled.
                Assert.Equal(1, (int)PlayerData(s).GetStageClearCount(0));
                Assert.Equal(1, (int)PlayerData(s).GetStageClearCount(1));
            }
        }

        [Fact]
        public void HazardsCoinsAndTheMagnetChangeTheRun()
        {
            using (GameSession s = new GameSession())
            {
                ToStage(s, "Stage1");
                Pull(s, 200);
                dynamic car = s.Find("Car1(Clone)").transform;
                // The magnet pulls Coin5 down to below y 10 within 0.3 seconds.
                s.Run("trigger Coin5 Magnet", "wait 0.3");
                Assert.True(s.Find("Coin5").transform.position.y < 10f);
                // The StopZone trigger leaves the gauge between 49 and 50.
                s.Run("trigger Car1(Clone) StopZone");
                Assert.InRange((float)s.Static("SelvaTec.Common.CommonState", "Gauge"), 49f, 50f);
                // The Jump trigger scales the car body past 1.5 within 0.3 seconds.
                s.Run("trigger Car1(Clone) Jump", "wait 0.3");
                Assert.True(car.Find("CarBody").localScale.x > 1.5f);
                // The oil and water areas each start their own effect animation, oil_ef and
                // water_ef.
                s.Run("trigger Car1(Clone) OilArea", "trigger Car1(Clone) WaterArea", "wait 0.5");
                Assert.Equal("oil_ef", (string)s.Component("Oil/spineAni", "SkeletonAnimation").AnimationName);
                Assert.Equal("water_ef", (string)s.Component("Water/spineAni", "SkeletonAnimation").AnimationName);
                // A hole ends the run at once in HOLE_END, then shrinks the car below a scale of
                // 0.1 and retires the stage.
                s.Run("trigger Car1(Clone) Hole");
                Assert.Equal("HOLE_END", State(s));
                WaitFor(s, "RETIRE");
                Assert.True(car.localScale.x < 0.1f);
                dynamic pd = PlayerData(s);
                // HoleCount sits on the private playerData field, so it is read through
                // reflection, and the one hole counts once.
                Assert.Equal(1, (int)pd.GetType().GetField("playerData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(pd).HoleCount);
            }
        }

        [Fact]
        public void APitLetsTheCarBePulledAgainFromWhereItStopped()
        {
            using (GameSession s = new GameSession())
            {
                // Clearing every desk stage opens Stage21, which ToStage then reaches by paging.
                s.Static("SelvaTec.Common.CommonStage", "Instance").AllClearDesk();
                ToStage(s, "Stage21");
                Pull(s, 200);
                // The pit stops the car and returns to READY for a second pull instead of
                // retiring.
                s.Run("trigger Car1(Clone) Pit1");
                WaitFor(s, "READY");
                // The car waits at y 16, checked to one decimal place.
                Assert.Equal(16f, (float)s.Find("Car1(Clone)").transform.position.y, 1);
                // A shorter pull of 60 from the stopped car, followed by leaving the pit and
                // stopping in Score80, gives two stars.
                Pull(s, 60);
                s.Run("trigger Car1(Clone) Pit1 exit", "trigger Car1(Clone) Score80");
                WaitFor(s, "RESULT");
                Assert.Equal(2, (int)Stage(s, "Stage21").ClearLevel);
            }
        }

        [Fact]
        public void TiresOnAnItemStageGiveTheStars()
        {
            using (GameSession s = new GameSession())
            {
                // Stage28 opens only after every desk stage is cleared and the table stages have a
                // one-star clear.
                s.Static("SelvaTec.Common.CommonStage", "Instance").AllClearDesk();
                s.Static("SelvaTec.Common.CommonStage", "Instance").Star1ClearTable();
                ToStage(s, "Stage28");
                Pull(s, 200);
                // The car body touches both tires' areas before the hit area ends the run. The
                // first tire is then hidden, and the two tires give two stars.
                s.Run("trigger Tire1/area CarBody", "trigger Tire2/area CarBody", "wait 0.1", "trigger Car1(Clone) HitArea");
                Assert.False(s.IsActive("Tire1"));
                WaitFor(s, "RESULT");
                Assert.Equal(2, (int)Stage(s, "Stage28").ClearLevel);
            }
        }

        [Fact]
        public void ATimeAttackScoresTheTimeLeftAndRetiresOnTimeOver()
        {
            using (GameSession s = new GameSession())
            {
                // A one-star clear of the desk stages opens Stage19, which shows a timer.
                s.Static("SelvaTec.Common.CommonStage", "Instance").Star1ClearDesk();
                ToStage(s, "Stage19");
                Assert.True(s.IsActive("Timer"));
                Pull(s, 200);
                // Finishing at once leaves the most time and scores three stars.
                s.Run("trigger Car1(Clone) HitArea");
                WaitFor(s, "RESULT");
                Assert.Equal(3, (int)Stage(s, "Stage19").ClearLevel);

                s.Run("click RetryBtn");
                WaitFor(s, "READY");
                // Waiting 15 seconds before the pull costs a star, so the result plays the
                // two-star animation.
                s.Run("wait 15");
                Pull(s, 200);
                s.Run("trigger Car1(Clone) HitArea");
                WaitFor(s, "RESULT");
                Assert.Contains("result_star2", (string)s.Component("starSpineAni", "SkeletonAnimation").AnimationName);

                s.Run("click RetryBtn");
                WaitFor(s, "READY");
                // After 41 idle seconds the time runs out and the time-over animation shows. Its
                // completion event, sent by hand, retires the stage.
                s.Run("wait 41");
                Assert.True(s.IsActive("timeoverAniManager"));
                s.Run("send timeoverAniManager OnTimeoverComplete");
                Assert.Equal("RETIRE", State(s));
                Assert.True(s.IsActive("retirePopupManager"));
            }
        }

        [Fact]
        public void TheBestScoreZoneTheCarRestsInGivesTheStarsAndTheBestClearIsKept()
        {
            using (GameSession s = new GameSession())
            {
                ToStage(s, "Stage1");
                // Each run lists the score zones the car enters, and where two are entered the
                // better one counts.
                string[][] runs = new string[][]
                {
                    new string[] { "Score20" },
                    new string[] { "Score100", "Score60" },
                    new string[] { "Score80" },
                };
                // These are the best clears expected after each run. Score20 gives 1, and Score100
                // with Score60 gives 3. A later Score80 leaves it at 3, because a lower result
                // does not replace the best.
                int[] levels = new int[] { 1, 3, 3 };
                for (int i = 0; i < runs.Length; i++)
                {
                    Pull(s, 200);
                    foreach (string zone in runs[i])
                        s.Run("trigger Car1(Clone) " + zone);
                    WaitFor(s, "RESULT");
                    Assert.Equal(levels[i], (int)Stage(s, "Stage1").ClearLevel);
                    // The retry takes the car back to the start line, out of the zones.
                    foreach (string zone in runs[i])
                        s.Run("trigger Car1(Clone) " + zone + " exit");
                    s.Run("wait 1", "click RetryBtn");
                    WaitFor(s, "READY");
                }
            }
        }
    }
}

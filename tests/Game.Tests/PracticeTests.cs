/*
 * Runs one practice drive in MultiStage1. The game mode and stage list are set on CommonState from
 * the title and the scene is loaded directly. The drive, its result, the continue path and the
 * pause popup's lobby button are then checked in that order.
 */
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class PracticeTests
    {
        [Fact]
        public void PracticeDrivesShowsTheDistanceAndContinuesOrGoesToTheLobby()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                s.SetStatic("SelvaTec.Common.CommonState", "Game", "PRACTICE");
                s.Call("SelvaTec.Common.CommonState", "SetStageList", new List<string> { "MultiStage1" });
                s.Call("UnityEngine.SceneManagement.SceneManager", "LoadScene", "MultiStage1");
                StageTests.WaitFor(s, "READY");
                // Practice mode spawns its own control object in the stage.
                Assert.True(s.Find("PracticeGameControl(Clone)") != null);
                StageTests.Pull(s, 200);
                // The live distance text starts with "1." a second after the pull, and the
                // result's distance text reads 1.2m.
                Assert.Contains("distanceDisplay: 1.", s.Run("wait 1", "texts"));
                StageTests.WaitFor(s, "RESULT");
                Assert.Contains("distance: 거리 : 1.2m", s.Run("texts"));
                // playPracticeCount sits on the private playerData field and is read by
                // reflection; one finished practice makes it 1.
                Assert.Equal(1, (int)StageTests.PlayerData(s).GetType().GetField("playerData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(StageTests.PlayerData(s)).playPracticeCount);
                s.Run("click continueBtn", "wait 2");
                StageTests.WaitFor(s, "READY");
                // After continue the pause title text is absent until the pause popup is opened.
                Assert.DoesNotContain("pauseTitleText", s.Run("texts"));
                Assert.Contains("pauseTitleText", s.Run("click pauseBtn", "texts"));
                s.Run("click lobbyBtn", "wait 2");
                Assert.Equal("GameMultiRobby", (string)s.Static("UnityEngine.Host", "ActiveScene"));
            }
        }
    }
}

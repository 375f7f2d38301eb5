/*
 * Drives the intro and title scenes through a GameSession and checks what the title offers. That
 * covers sound and language toggles kept over a restart, a cloud save written to a per-user folder
 * and loaded back, purchase restore, the outside links, the order in which Escape closes things,
 * and the ways out to other scenes. ToTitle is the shared first step for the other test classes,
 * and Restart shows which settings persist.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class TitleTests
    {
        internal static string ToTitle(GameSession s)
        {
            // The intro waits for its logo and intro-complete events, so both are sent by hand.
            // The last wait lets the title scene load, and the returned output includes its scene
            // line.
            return s.Run("wait 1.5", "send uiManager OnLogo", "send uiManager OnIntroComplete", "wait 2");
        }

        private static dynamic playerData(GameSession s)
        {
            return s.Static("SelvaTec.Player.PlayerDataManager", "Instance");
        }

        [Fact]
        public void IntroLogoEventsLeadToTheTitle()
        {
            using (GameSession s = new GameSession())
            {
                // A fresh session starts in the GameIntro scene.
                Assert.Contains("GameIntro", s.Run("scene"));
                Assert.Contains("[scene] GameTitle", ToTitle(s));
                Assert.Contains("SingleText: 싱글 플레이", s.Run("texts"));
            }
        }

        [Fact]
        public void SoundTogglesChangeTheMusicAndAreKeptOverARestart()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                dynamic sound = s.Static("SelvaTec.Sound.SoundManager", "Instance");
                Assert.True(sound.LobbyBGM.isPlaying);
                // Opens the options panel and turns off both the music and the sound effects.
                s.Run("click setupBtn", "click bgmBtn", "click effectBtn");
                Assert.False((bool)s.Static("SelvaTec.Common.CommonState", "BGMState"));
                Assert.False(sound.LobbyBGM.isPlaying);
                // The music button now shows its sound-off icon.
                Assert.Equal("Image/Button/BT_soundoff", (string)s.Component("bgmIcon", "UnityEngine.UI.Image").sprite.name);

                s.Restart();
                ToTitle(s);
                Assert.False((bool)s.Static("SelvaTec.Common.CommonState", "BGMState"));
                Assert.False((bool)s.Static("SelvaTec.Common.CommonState", "EFFECTState"));
                Assert.False(s.Static("SelvaTec.Sound.SoundManager", "Instance").LobbyBGM.isPlaying);
                // Turning the music back on starts the lobby music again.
                s.Run("click setupBtn", "click bgmBtn");
                Assert.True(s.Static("SelvaTec.Sound.SoundManager", "Instance").LobbyBGM.isPlaying);
            }
        }

        [Fact]
        public void LanguageSwitchRelabelsTheTitleAndIsKept()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                // One click switches the title's labels and its title image to English.
                s.Run("click langView");
                string texts = s.Run("texts");
                Assert.Contains("SingleText: Single Play", texts);
                Assert.Contains("langView: English", texts);
                Assert.Equal("Image/Language/ENG/TITLE_WOB", (string)s.Component("WOBImage", "UnityEngine.UI.Image").sprite.name);

                s.Restart();
                ToTitle(s);
                Assert.Contains("SingleText: Single Play", s.Run("texts"));
                // A second click switches back to the first language.
                s.Run("click langView");
                Assert.Contains("SingleText: 싱글 플레이", s.Run("texts"));
            }
        }

        [Fact]
        public void CloudSaveThenLoadAfterTheOverwriteConfirmBringsTheSaveBack()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                // Before any save, the cloud panel reports that no data is saved.
                Assert.Contains("CloudSaveTimeText: 저장된 데이터가 없습니다", s.Run("click CloudBtn", "wait 0.1", "texts"));
                s.Run("click SaveBtn", "wait 0.1");
                Assert.Contains("MessageText: 게임 데이터를 저장했습니다.", s.Run("texts"));
                // The save is written as a file under the cloud folder, inside a subfolder named
                // for the user.
                Assert.True(File.Exists(Path.Combine(s.CloudFolder, s.User, "STOP_MINICARS_CLOUD_DATA.sav")));
                Assert.DoesNotContain("저장된 데이터가 없습니다", s.Run("click OkBtn", "texts"));

                s.Restart();
                ToTitle(s);
                // The restart counts a second play, while the cloud save still holds the first.
                Assert.Equal(2, (int)playerData(s).PlayCount);
                s.Run("click CloudBtn", "click LoadBtn");
                // Loading first asks to confirm overwriting the local data. Only OkBtn brings the
                // save back, which resets PlayCount to 1.
                Assert.Contains("덮어씁니다", s.Run("texts"));
                s.Run("click OkBtn", "wait 0.3");
                Assert.Contains("MessageText: 게임 데이터를 불러왔습니다.", s.Run("texts"));
                Assert.Equal(1, (int)playerData(s).PlayCount);
            }
        }

        [Fact]
        public void FirstRunOnANewPhoneLoadsTheCloudSave()
        {
            // The two sessions share one user and one cloud folder, so a save from a reaches b.
            using (GameSession a = new GameSession())
            using (GameSession b = new GameSession(user: a.User, cloudFolder: a.CloudFolder))
            {
                ToTitle(a);
                a.Run("click CloudBtn", "click SaveBtn", "wait 0.1");
                // Coins are added to b's local data before b reaches the title.
                playerData(b).AddCoin(700);

                // On b's first run the title loads the cloud save, and that save replaces the
                // local data, so the 700 coins are gone.
                Assert.Contains("[log] 읽기 완료..", ToTitle(b));
                Assert.Equal(0, (int)playerData(b).Coin);
            }
        }

        [Fact]
        public void RestoreWithNothingBoughtSaysSoAndAnOwnedCarComesBack()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                // A restore with nothing owned reports that it finished and grants nothing.
                s.Run("click setupBtn", "click restoreBtn", "wait 1.2");
                Assert.Contains("구매 내역 복원이 완료되었습니다", s.Run("texts"));
                Assert.False((bool)playerData(s).IsPurchased("Car12"));

                // The store now reports two products as owned.
                s.Call("AppStore", "SetOwned", "com.example.minicar.car12");
                s.Call("AppStore", "SetOwned", "com.example.minicar.adfree");
                s.Run("click OkBtn", "click restoreBtn", "wait 1.2");
                // The second restore grants Car12, Car25 and ad removal.
                Assert.True((bool)playerData(s).IsPurchased("Car12"));
                Assert.True((bool)playerData(s).IsPurchased("Car25"));
                Assert.True((bool)playerData(s).IsRemoveAD);
            }
        }

        [Fact]
        public void MoreLinksBlogAndBackKeyOrderEndInTheExitConfirm()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                // Each button logs what it opened, and the blog opens in a web view with a cover
                // over the title.
                string o = s.Run("click leaderBtn", "click achievementBtn", "click moreBtn", "click wobDownBtn", "click chefDownBtn", "click blogBtn");
                Assert.Contains("[social] leaderboard screen", o);
                Assert.Contains("[social] achievements screen", o);
                Assert.Contains("[url] http://links.example/wob", o);
                Assert.Contains("[url] http://links.example/chef", o);
                Assert.Contains("[webview] http://blog.example/", o);
                Assert.True(s.IsActive("WebViewCover"));

                // Escape closes the innermost layer first: the web view, then the more panel, then
                // the options panel.
                s.Run("key Escape");
                Assert.False(s.IsActive("WebViewCover"));
                Assert.True(s.IsActive("moreManager"));
                s.Run("key Escape", "click setupBtn", "key Escape");
                Assert.False(s.IsActive("optionManager"));
                // Once nothing is left open, Escape asks whether to quit.
                Assert.Contains("게임을 종료하시겠습니까?", s.Run("key Escape", "texts"));
                // Escape on that prompt closes it without quitting. A new prompt followed by OkBtn
                // then quits.
                Assert.DoesNotContain("[quit]", s.Run("key Escape"));
                Assert.Contains("[quit]", s.Run("key Escape", "click OkBtn"));
            }
        }

        [Fact]
        public void PlayCountIsSavedAndItsAchievementReported()
        {
            using (GameSession s = new GameSession())
            {
                // Reaching the title on the first run reports the play-count achievement.
                Assert.Contains("[playgames] achievement ACHIEVEMENT_61", ToTitle(s));
                s.Restart();
                ToTitle(s);
                // A restart counts a second play, so PlayCount is saved.
                Assert.Equal(2, (int)playerData(s).PlayCount);
            }
        }

        [Fact]
        public void TheMenuLeadsToTheStageSelectTheShopAndTheLobby()
        {
            using (GameSession s = new GameSession())
            {
                ToTitle(s);
                string[][] trips = new string[][]
                {
                    new string[] { "singleBtn", "GameStage" },
                    new string[] { "shopBtn", "GameShop" },
                };
                // Each menu button loads its own scene, and Escape brings the title back.
                foreach (string[] trip in trips)
                {
                    s.Run("click " + trip[0], "wait 2");
                    Assert.Equal(trip[1], (string)s.Static("UnityEngine.Host", "ActiveScene"));
                    s.Run("key Escape", "wait 2");
                    Assert.Equal("GameTitle", (string)s.Static("UnityEngine.Host", "ActiveScene"));
                }
                // startBtn leads to the multiplayer lobby scene.
                s.Run("click startBtn", "wait 2");
                Assert.Equal("GameMultiRobby", (string)s.Static("UnityEngine.Host", "ActiveScene"));
            }
        }
    }
}

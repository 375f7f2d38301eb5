/*
 * Drives the cheat panel by clicking its buttons on the title screen and checks each change in the
 * player's saved data and in the stage table after every click. Both singletons are fetched once
 * and read again after each click, so every assertion sees the current value. The panel must be
 * opened with CheatBtn first, and the last step closes it again. The test ends by checking that
 * the session printed no error line.
 */
using Xunit;

namespace Game.Tests
{
    public class CheatTests
    {
        [Fact]
        public void CheatPanelChangesGoldCarsChaptersAndAdRemoval()
        {
            using (GameSession s = new GameSession())
            {
                TitleTests.ToTitle(s);
                dynamic data = s.Static("SelvaTec.Player.PlayerDataManager", "Instance");
                dynamic stages = s.Static("SelvaTec.Common.CommonStage", "Instance");
                Assert.False(s.IsActive("CheatView"));
                s.Run("click CheatBtn");
                Assert.True(s.IsActive("CheatView"));

                // The two clicks together leave 9000 coins, so only their net effect is pinned.
                // InitCoin then brings the count to zero.
                s.Run("click AddCoin", "click RemoveCoin");
                Assert.Equal(9000, (int)data.Coin);
                s.Run("click InitCoin");
                Assert.Equal(0, (int)data.Coin);

                // Unlocking all cars gives 58. InitCar returns to the single starting car, not to
                // zero.
                s.Run("click AllCarUnlock");
                Assert.Equal(58, (int)data.CarCount);
                s.Run("click InitCar");
                Assert.Equal(1, (int)data.CarCount);
                s.Run("click CanPurchaseCarUnlock");
                Assert.True((bool)data.IsPurchased("Car57"));

                // Counts here build on one another: the desk clear gives 60 stars and 20 power,
                // the one-star table clear adds 20 (60 to 80), and the beach clear brings the
                // total to 197.
                s.Run("click DeskFullClear");
                Assert.Equal(60, (int)stages.StarCount);
                Assert.Equal(20, (int)stages.PowerCount);
                Assert.True((bool)stages.IsSingleUnlock(20));
                s.Run("click TableStar1Clear");
                Assert.Equal(80, (int)stages.StarCount);
                // After the ground clear, stage index 59 is open but not cleared (level 0), while
                // index 60 stays locked.
                s.Run("click GroundRewardClear");
                Assert.Equal(0, (int)stages.GetSingleStage(59).ClearLevel);
                Assert.True((bool)stages.IsSingleUnlock(59));
                Assert.False((bool)stages.IsSingleUnlock(60));
                s.Run("click BeachFullClear");
                Assert.Equal(197, (int)stages.StarCount);

                s.Run("click RemoveAD");
                Assert.True((bool)data.IsRemoveAD);
                s.Run("click InitAD");
                Assert.False((bool)data.IsRemoveAD);

                // A coin is added just before AllInit, so the zero that follows shows a real reset
                // rather than an untouched count. Cars drop back to one and stars to zero.
                s.Run("click AddCoin", "click AllInit");
                Assert.Equal(0, (int)data.Coin);
                Assert.Equal(0, (int)stages.StarCount);
                Assert.Equal(1, (int)data.CarCount);
                s.Run("click Close");
                Assert.False(s.IsActive("CheatView"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }
    }
}

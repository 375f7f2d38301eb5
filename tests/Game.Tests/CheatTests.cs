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

                s.Run("send CheatView OnAddCoin 1000", "send CheatView OnRemoveCoin 300");
                Assert.Equal(700, (int)data.Coin);
                s.Run("send CheatView OnInitCoin");
                Assert.Equal(0, (int)data.Coin);

                s.Run("send CheatView OnAllCarUnlock");
                Assert.Equal(58, (int)data.CarCount);
                s.Run("send CheatView OnInitCar");
                Assert.Equal(1, (int)data.CarCount);
                s.Run("send CheatView OnCanPurchaseCarUnlock");
                Assert.True((bool)data.IsPurchased("Car57"));

                s.Run("send CheatView OnDeskFullClear");
                Assert.Equal(60, (int)stages.StarCount);
                Assert.Equal(20, (int)stages.PowerCount);
                Assert.True((bool)stages.IsSingleUnlock(20));
                s.Run("send CheatView OnTableStar1Clear");
                Assert.Equal(80, (int)stages.StarCount);
                s.Run("send CheatView OnGroundRewardClear");
                Assert.Equal(0, (int)stages.GetSingleStage(59).ClearLevel);
                Assert.True((bool)stages.IsSingleUnlock(59));
                Assert.False((bool)stages.IsSingleUnlock(60));
                s.Run("send CheatView OnBeachFullClear");
                Assert.Equal(197, (int)stages.StarCount);

                s.Run("send CheatView OnRemoveAD");
                Assert.True((bool)data.IsRemoveAD);
                s.Run("send CheatView OnInitAD");
                Assert.False((bool)data.IsRemoveAD);

                s.Run("send CheatView OnAddCoin 50", "send CheatView OnAllInit");
                Assert.Equal(0, (int)data.Coin);
                Assert.Equal(0, (int)stages.StarCount);
                Assert.Equal(1, (int)data.CarCount);
                s.Run("send CheatView OnClose");
                Assert.False(s.IsActive("CheatView"));
                Assert.DoesNotContain("[error]", s.Output);
            }
        }
    }
}

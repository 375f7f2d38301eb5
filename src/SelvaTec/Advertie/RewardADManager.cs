namespace SelvaTec.Advertie
{
    /// <summary>
    /// Rewarded ads through the ad network; OnAdResultEvent tells how the ad ended.
    /// </summary>
    public class RewardADManager
    {
        public enum ADTYPE
        {
            RESULT_BONUS = 0,
        }

        public delegate void ADManagerDelegate(ADState.STATE state);
        public event ADManagerDelegate OnAdResultEvent;

        private static RewardADManager _instance;

        public static RewardADManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RewardADManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// FINISH when the ad was watched to the end, SKIP when it was closed before.
        /// </summary>
        public void ShowRewardedAd(ADTYPE type)
        {
            AdNetwork.ShowRewarded(watched =>
            {
                if (OnAdResultEvent != null)
                    OnAdResultEvent(watched ? ADState.STATE.FINISH : ADState.STATE.SKIP);
            });
        }
    }

    public class ADState
    {
        public enum STATE
        {
            FINISH = 0,
            SKIP,
            FAIL,
            ERROR,
        }
    }
}

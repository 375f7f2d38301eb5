/*
 * Turns the reward-advert flow of BaseRewardManager into one OnRewardEvent, raised with true when
 * the advert completes and false when it fails. OnRewardAct starts the flow through the inherited
 * OnReward; the timer and reward display hooks are left empty, so nothing is drawn for them.
 */
namespace SelvaTec.MultiPlay.UI {
    using UnityEngine;
    using SelvaTec.Advertie;
    using SelvaTec.Common;
    using SelvaTec.Component;

    public class ADGoldRewardManager : BaseRewardManager {

        public delegate void ADGoldRewardDelegate(bool isComplete);
        public event ADGoldRewardDelegate OnRewardEvent;

        public ADGoldRewardManager() {
        }

        protected override void AdvertComplete() {
            // With no subscriber the outcome is dropped.
            if (OnRewardEvent != null) {
                OnRewardEvent(true);
            }
        }

        protected override void AdvertFail() {
            if (OnRewardEvent != null) {
                OnRewardEvent(false);
            }
        }

        protected override void DisplayReward() {
        }

        protected override void DisplayTime(int min, int sec) {
        }

        protected override void DisplayTimeStart() {
        }

        public void OnRewardAct() {
            UnityEngine.Debug.Log("골드2배 광고 시작.");
            OnReward();
        }

        public void Show() {
            this.gameObject.SetActive(true);
        }

        public void Hide() {
            this.gameObject.SetActive(false);
        }
    } // class end.
}

/*
 * Binds a reward button and a countdown label to the base class's timed reward flow. A click
 * starts a rewarded ad, and the base class then calls back into these overrides. They raise the
 * success or failure events and switch between an enabled button and a running timer.
 */
using System;
using UnityEngine.UI;
using SelvaTec.Component;

namespace SelvaTec.Advertie
{
    /// <summary>
    /// The stage select's timed reward button: an ad for gold, then a wait until the next one.
    /// </summary>
    public class TimeRewardManager : BaseRewardManager
    {
        public delegate void TimeRewardDelegate();
        public event TimeRewardDelegate OnRewardEvent;
        public event TimeRewardDelegate OnRewardFailEvent;

        public UIButton rewardBtn;
        public Text timer;

        /// <summary>
        /// The base Start runs this before the first display, so the click handler is attached
        /// before the button can ever be enabled.
        /// </summary>
        protected override void init()
        {
            rewardBtn.OnClickEvent += RewardBtn_OnClickEvent;
        }

        private void RewardBtn_OnClickEvent()
        {
            OnReward();
        }

        protected override void AdvertComplete()
        {
            if (OnRewardEvent != null)
                OnRewardEvent();
        }

        protected override void AdvertFail()
        {
            if (OnRewardFailEvent != null)
                OnRewardFailEvent();
        }

        protected override void DisplayReward()
        {
            rewardBtn.IsEnabled = true;
            timer.gameObject.SetActive(false);
        }

        protected override void DisplayTimeStart()
        {
            rewardBtn.IsEnabled = false;
            timer.gameObject.SetActive(true);
            // Shows the full term before the first tick, so with TermMinute 3 the label reads
            // 03:00; DisplayTime then overwrites it each second.
            timer.text = String.Format("{0:00}:00", TermMinute);
        }

        protected override void DisplayTime(int min, int sec)
        {
            // Takes minutes and seconds from the remaining time, so 1 minute 5 seconds left reads
            // 01:05.
            timer.text = String.Format("{0:00}:{1:00}", min, sec);
        }
    }
}

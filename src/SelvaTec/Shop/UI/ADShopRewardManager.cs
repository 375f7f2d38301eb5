/*
 * Runs the shop's ad-reward button. A click calls the base class's OnReward. The overridden hooks
 * report the outcome to OnRewardEvent subscribers: 500 on completion, after an analytics log, or
 * -1 on failure. The two display hooks switch the panel between a ready state (enabled, full
 * colour, animated) and a countdown state (disabled, dimmed, timer shown).
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Advertie;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Player;

namespace SelvaTec.Shop.UI
{
    public class ADShopRewardManager : BaseRewardManager
    {
        /// <summary>
        /// The int is either the granted amount (500) or -1 for a failed ad, so handlers must check
        /// the sign before crediting it.
        /// </summary>
        public delegate void ADShopRewardDelegate(int c);
        public event ADShopRewardDelegate OnRewardEvent;


        public UIButton rewardBtn;
        public GameObject goldView;
        public Image adBanner, adBackground;
        
        public Text timer;

        public Animator adAni;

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
            CommonAnalytics.Instance.ADReward(CommonData.LogADReward.SHOP);
            // The analytics log runs even with no subscribers, because only the event raise is
            // guarded.
            if (OnRewardEvent != null)
                OnRewardEvent(500);
        }

        protected override void AdvertFail()
        {
            if (OnRewardEvent != null)
                OnRewardEvent(-1);
        }


        protected override void DisplayReward()
        {
            rewardBtn.IsEnabled = true;
            timer.gameObject.SetActive(false);
            goldView.SetActive(true);
            // White restores the sprites' own colours after the 0.3 grey tint set in
            // DisplayTimeStart.
            adBanner.color = new Color(1,1,1);
            adBackground.color = new Color(1,1,1);
            adAni.enabled = true;

        }

        protected override void DisplayTimeStart()
        {
            rewardBtn.IsEnabled = false;
            timer.gameObject.SetActive(true);
            goldView.SetActive(false);
            adBanner.color = new Color(.3f, .3f, .3f);
            adBackground.color = new Color(.3f, .3f, .3f);
            adAni.enabled = false;

            // Shows the whole term in minutes with zero seconds, e.g. TermMinute 5 gives "05:00".
            timer.text = String.Format("{0:00}:00", TermMinute);
        }

        protected override void DisplayTime(int min, int sec)
        {
            // The 00 format pads to at least two digits: min 4 and sec 7 give "04:07", and min 123
            // still shows all three digits.
            timer.text = String.Format("{0:00}:{1:00}", min, sec);
        }

    }
}

using System;
using System.Collections;
using UnityEngine;

namespace SelvaTec.Advertie
{
    /// <summary>
    /// Base of the rewarded-ad buttons. OnReward shows a rewarded ad; when it is watched to the
    /// end the reward is given and the button waits TermMinute minutes, counted on the clock and
    /// kept in PlayerPrefs so the wait survives a restart, before it offers the next one.
    /// </summary>
    public abstract class BaseRewardManager : MonoBehaviour
    {
        public int TermMinute = 3;

        private string timeKey { get { return "AD_REWARD_TIME_" + GetType().Name; } }

        protected virtual void init()
        {
        }

        protected abstract void AdvertComplete();
        protected abstract void AdvertFail();
        protected abstract void DisplayReward();
        protected abstract void DisplayTimeStart();
        protected abstract void DisplayTime(int min, int sec);

        void Start()
        {
            init();
            if (remainTime() > TimeSpan.Zero)
            {
                startTime();
            }
            else
            {
                DisplayReward();
            }
        }

        private TimeSpan remainTime()
        {
            string end = PlayerPrefs.GetString(timeKey, string.Empty);
            if (string.Empty.Equals(end))
                return TimeSpan.Zero;
            return new DateTime(long.Parse(end)) - DateTime.Now;
        }

        protected void OnReward()
        {
            RewardADManager.Instance.OnAdResultEvent += Instance_OnAdResultEvent;
            RewardADManager.Instance.ShowRewardedAd(RewardADManager.ADTYPE.RESULT_BONUS);
        }

        private void Instance_OnAdResultEvent(ADState.STATE state)
        {
            RewardADManager.Instance.OnAdResultEvent -= Instance_OnAdResultEvent;
            if (state == ADState.STATE.FINISH)
            {
                AdvertComplete();
                PlayerPrefs.SetString(timeKey, DateTime.Now.AddMinutes(TermMinute).Ticks.ToString());
                PlayerPrefs.Save();
                startTime();
            }
            else
            {
                AdvertFail();
            }
        }

        private void startTime()
        {
            DisplayTimeStart();
            StartCoroutine(timeProc());
        }

        private IEnumerator timeProc()
        {
            TimeSpan t = remainTime();
            while (t > TimeSpan.Zero)
            {
                DisplayTime(t.Minutes, t.Seconds);
                yield return new WaitForSeconds(1f);
                t = remainTime();
            }
            DisplayReward();
        }
    }
}

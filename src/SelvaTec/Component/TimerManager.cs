using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;

namespace SelvaTec.Component
{
    /// <summary>
    /// The time attack clock: counts down from CommonState.TotalTime while the round runs and
    /// raises OnTimeOverEvent at zero. Outside a time attack stage it stays hidden and idle.
    /// </summary>
    public class TimerManager : MonoBehaviour
    {
        public delegate void TimerManagerDelegate();
        public event TimerManagerDelegate OnTimeOverEvent;

        public Text TimeText;

        private float remainTime;
        private bool isPlay;
        private bool isPause;

        public void Init()
        {
            TimerInit();
            Show();
        }

        public void TimerInit()
        {
            remainTime = CommonState.TotalTime;
            isPlay = false;
            isPause = false;
            display();
        }

        public void Play()
        {
            if (CommonState.IsTimeAttack)
            {
                isPlay = true;
            }
        }

        public void Stop()
        {
            isPlay = false;
        }

        public void TimerPause(bool pause)
        {
            isPause = pause;
        }

        public void Show()
        {
            gameObject.SetActive(CommonState.IsTimeAttack);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The stars the remaining time is worth: at least Star3TimeLimit seconds left gives
        /// SCORE_100, at least Star2TimeLimit SCORE_80, any time left SCORE_60, none SCORE_0.
        /// </summary>
        public CommonData.SCORE Score
        {
            get
            {
                if (remainTime <= 0f)
                    return CommonData.SCORE.SCORE_0;
                if (remainTime >= CommonState.Star3TimeLimit)
                    return CommonData.SCORE.SCORE_100;
                if (remainTime >= CommonState.Star2TimeLimit)
                    return CommonData.SCORE.SCORE_80;
                return CommonData.SCORE.SCORE_60;
            }
        }

        void Update()
        {
            if (isPlay && !isPause)
            {
                remainTime -= Time.deltaTime;
                if (remainTime <= 0f)
                {
                    remainTime = 0f;
                    isPlay = false;
                    if (OnTimeOverEvent != null)
                        OnTimeOverEvent();
                }
                display();
            }
        }

        private void display()
        {
            TimeText.text = Mathf.CeilToInt(remainTime).ToString();
        }
    }
}

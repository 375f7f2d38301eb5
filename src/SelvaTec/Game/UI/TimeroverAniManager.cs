/*
 * Shows or hides its own object and passes each OnTimeoverComplete call on to OnAniCompleteEvent
 * subscribers; with no subscriber the call does nothing.
 */
using UnityEngine;

namespace SelvaTec.Game.UI
{
    public class TimeroverAniManager : MonoBehaviour
    {
        public delegate void TimeroverAniManagerDelegate();
        public event TimeroverAniManagerDelegate OnAniCompleteEvent;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void OnTimeoverComplete()
        {
            if (OnAniCompleteEvent != null) OnAniCompleteEvent();
        }
    }
}

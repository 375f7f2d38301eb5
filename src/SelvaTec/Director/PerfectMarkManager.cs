/*
 * Shows or hides its own GameObject and passes each OnPopAniComplete call on to OnPopCompleteEvent
 * subscribers; with no subscriber the call does nothing.
 */
using UnityEngine;
namespace SelvaTec.Director
{
    public class PerfectMarkManager : MonoBehaviour
    {
        public delegate void PerfectMarkManagerDelegate();
        public event PerfectMarkManagerDelegate OnPopCompleteEvent;

        public void OnPopAniComplete()
        {
            if (OnPopCompleteEvent != null) OnPopCompleteEvent();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Passes title animation points on as events (menu shown, animation finished) and plays the car
 * and popup sounds. The sounds play only while CommonState.EFFECTState is true. Events with no
 * subscriber are skipped.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Title
{
    public class TitleAniManager : MonoBehaviour
    {
        public delegate void TitleAniDelegate();
        public event TitleAniDelegate OnShowMenuEvent;
        public event TitleAniDelegate OnAniCompleteEvent;

        public AudioSource carEffectSound;
        public AudioSource titlePopupSound;

        public void OnShowMenu()
        {
            if(this.OnShowMenuEvent != null)
            {
                this.OnShowMenuEvent();
            }
        }

        public void OnAniComplete()
        {
            if(this.OnAniCompleteEvent != null)
            {
                this.OnAniCompleteEvent();
            }
        }

        public void OnCarStart()
        {
            if (CommonState.EFFECTState)
            {
                this.carEffectSound.Play();
            }
        }

        public void OnTitlePopup()
        {
            if (CommonState.EFFECTState)
            {
                this.titlePopupSound.Play();
            }
        }
    }
}

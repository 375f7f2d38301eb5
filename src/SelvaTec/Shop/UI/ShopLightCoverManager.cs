/*
 * Plays light-on and light-off animations on a cover. Init has to run first to fetch the Animator.
 * OnComplete and OffComplete forward to the two events, and OffComplete also deactivates the cover
 * once its listeners have run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelvaTec.Shop.UI
{
    public class ShopLightCoverManager : MonoBehaviour
    {
        public delegate void LightCoverDelegate();
        public event LightCoverDelegate OnCompleteEvent;
        public event LightCoverDelegate OnLightOffCompleteEvent;

        Image img;
        Animator anim;

        public void Init()
        {
            img = GetComponent<Image>();
            anim = GetComponent<Animator>();
        }

        public void On()
        {
            // The object is activated before Play, because an Animator on an inactive object does
            // not play.
            gameObject.SetActive(true);
            anim.Play("LightOn");
        }

        public void OnComplete()
        {
            if(OnCompleteEvent != null)
            {
                OnCompleteEvent();
            }
        }


        public void Off()
        {
            anim.Play("LightOff");
        }

        public void OffComplete()
        {
            if (OnLightOffCompleteEvent != null)
            {
                OnLightOffCompleteEvent();
            }
            // Deactivation comes after the event, so listeners run while the cover is still
            // active.
            gameObject.SetActive(false);
        }

    }
}

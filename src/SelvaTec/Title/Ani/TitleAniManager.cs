/*
 * Plays title sounds: BoxSound directly, and the popup sound through the shared
 * EffectSoundManager.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Title.Ani
{
    public class TitleAniManager : MonoBehaviour
    {
        public AudioSource BoxSound;

        public void OnShowTitle()
        {
            BoxSound.Play();
        }

        public void OnTotalShowTitle()
        {
            EffectSoundManager.Instance.PlayPopupSound();
        }
    }
}

/*
 * Plays the logo sound when OnLogo is called, and raises OnLogoCompleteEvent (if anything
 * subscribed) when OnIntroComplete runs; IntroDirector listens to that event.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;

namespace SelvaTec.Director.Intro
{
    public class UIManager : MonoBehaviour
    {
        public delegate void UIManagerDelegate();
        public event UIManagerDelegate OnLogoCompleteEvent;

        public AudioSource logoSound;

        private void Start()
        {
        }

        public void OnLogo()
        {
            logoSound.Play();
        }

        void OnIntroComplete()
        {
            if (OnLogoCompleteEvent != null)
                OnLogoCompleteEvent();
        }

    }
}

using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Sound
{
    /// <summary>
    /// The game's music and effect sounds, on the Common/EffectSoundPool prefab that BaseDirector
    /// makes in every scene; the newest one is Instance. Effects play only while effect sound is
    /// on; music is started and stopped by the callers, which check the music setting.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager Instance;

        public AudioSource LobbyBGM;
        public AudioSource GameBGM;
        public AudioSource ButtonNormalSound;
        public AudioSource ButtonMissSound;
        public AudioSource CoinSound;
        public AudioSource JumpSound;
        public AudioSource PopupSound;
        public AudioSource TimeoverSound;

        void Awake()
        {
            Instance = this;
        }

        private void playEffect(AudioSource sound)
        {
            if (CommonState.EFFECTState)
            {
                sound.Play();
            }
        }

        public void PlayButtonNormalSound()
        {
            playEffect(ButtonNormalSound);
        }

        public void PlayButtonMissSound()
        {
            playEffect(ButtonMissSound);
        }

        public void PlayCoin()
        {
            playEffect(CoinSound);
        }

        public void PlayJump()
        {
            playEffect(JumpSound);
        }

        public void PlayPopupSound()
        {
            playEffect(PopupSound);
        }

        public void PlayTimeover()
        {
            playEffect(TimeoverSound);
        }

        public void PlayLobbyBGM()
        {
            GameBGM.Stop();
            LobbyBGM.loop = true;
            LobbyBGM.Play();
        }

        public void PlayGameBGM()
        {
            LobbyBGM.Stop();
            GameBGM.loop = true;
            GameBGM.Play();
        }

        public void StopBGM()
        {
            LobbyBGM.Stop();
            GameBGM.Stop();
        }
    }
}

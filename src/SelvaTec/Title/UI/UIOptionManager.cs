/*
 * Runs the title screen's sound option panel. The BGM and effect buttons flip shared settings in
 * CommonState and update their on/off icons, and the BGM button also starts or stops the lobby
 * music. Restore clicks are only relayed as OnRestoreEvent, while OK raises OnCloseEvent and then
 * hides the panel. Show syncs both icons with CommonState before the panel becomes visible.
 */
using UnityEngine;
using SelvaTec.Component;
using SelvaTec.Common;
using SelvaTec.Sound;
using UnityEngine.UI;

namespace SelvaTec.Title.UI
{
    public class UIOptionManager : MonoBehaviour {

        public delegate void UIOptionManagerDelegate();

        public event UIOptionManagerDelegate OnRestoreEvent;
        public event UIOptionManagerDelegate OnCloseEvent;

        public UIButton     bgmBtn;
        public UIButton     effectBtn;
        public UIButton     restoreBtn;
        public UIButton     okBtn;

        public Image        bgmIcon;
        public Image        effectIcon;

        /// <summary>
        /// These subscriptions happen only after the panel has been active once, which UIManager's
        /// Show call provides.
        /// </summary>
        void Start() {
            bgmBtn.OnClickEvent     += BgmBtn_OnClickEvent;
            effectBtn.OnClickEvent  += EffectBtn_OnClickEvent;
            restoreBtn.OnClickEvent += RestoreBtn_OnClickEvent;
            okBtn.OnClickEvent      += OkBtn_OnClickEvent;
        }

        void OkBtn_OnClickEvent() {
            if (OnCloseEvent != null)
            {
                OnCloseEvent();
            }
            Hide();
        }

        void RestoreBtn_OnClickEvent() {

            if (OnRestoreEvent != null)
            {
                OnRestoreEvent();
            }
        }

        void EffectBtn_OnClickEvent() {

            CommonState.UpdateEffectState();

            if(CommonState.EFFECTState)
            {
                setSoundIcon(effectIcon, true);
            }
            else
            {
                setSoundIcon(effectIcon, false);
            }
        }

        void BgmBtn_OnClickEvent()
        {
            CommonState.UpdateBGMState();

            // The value read after UpdateBGMState decides the action, so the music and the icon
            // both follow the new setting.
            if(CommonState.BGMState)
            {
                SoundManager.Instance.PlayLobbyBGM();
                setSoundIcon(bgmIcon, true);
            }
            else
            {
                SoundManager.Instance.StopBGM();
                setSoundIcon(bgmIcon, false);
            }
        }

        void setSoundIcon(Image icon, bool isActive)
        {
            string path = "Image/Button/BT_soundon";

            if (!isActive)
            {
                path = "Image/Button/BT_soundoff";
            }

            icon.sprite = Resources.Load<Sprite>(path);
            // Resizes the Image to the loaded sprite's native pixel size.
            icon.SetNativeSize();
        }

        public void Show()
        {
            setSoundIcon(bgmIcon, CommonState.BGMState);
            setSoundIcon(effectIcon, CommonState.EFFECTState);
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Runs the pause popup. Awake wires its seven buttons, and ShowEvent redraws the music and effect
 * icons from CommonState. The sound buttons toggle those states in place. The navigation buttons
 * forward to public On methods, which raise the BasePopup events, so scene listeners decide where
 * each one leads.
 */
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Sound;
using UnityEngine.UI;
using SelvaTec.Advertie;

namespace SelvaTec.Game.UI.Popup
{
    public class StopPopupManager : BasePopup
    {
        public UIButton stageBtn;
        public UIButton retryBtn;
        public UIButton resumeBtn;
        public UIButton BGMSoundBtn;
        public UIButton EffectSoundBtn;
        public UIButton homeBtn;
        public UIButton shopBtn;

        // 배경음, 효과음 text.
        public Image BGMTitle;
        public Image BGMImage;
        public Image EffectTitle;
        public Image EffectImage;
        public Sprite[] SoundSprite;

        private bool isFirst = true;

        void Awake()
        {
            stageBtn.OnClickEvent += new UIButton.UIButtonDelegate(StageBtn_OnClickEvent);
            retryBtn.OnClickEvent += new UIButton.UIButtonDelegate(RetryBtn_OnClickEvent);
            resumeBtn.OnClickEvent += new UIButton.UIButtonDelegate(ResumeBtn_OnClickEvent);
            BGMSoundBtn.OnClickEvent += new UIButton.UIButtonDelegate(BGMSoundBtn_OnClickEvent);
            EffectSoundBtn.OnClickEvent += new UIButton.UIButtonDelegate(EffectSoundBtn_OnClickEvent);
            homeBtn.OnClickEvent += new UIButton.UIButtonDelegate(HomeBtn_OnClickEvent);
            shopBtn.OnClickEvent += new UIButton.UIButtonDelegate(ShopBtn_OnClickEvent);
        }

        protected override void ShowEvent()
        {
            if(isFirst)
            {
                isFirst = false;
            }

            // Icons come from the current CommonState values on every open, not from what this
            // popup last drew.
            updateSoundImage(BGMImage, CommonState.BGMState);
            updateSoundImage(EffectImage, CommonState.EFFECTState);

        }

        private void EffectSoundBtn_OnClickEvent()
        {
            // The effect toggle only flips the state and its icon; no sound is started or stopped
            // here.
            CommonState.UpdateEffectState();
            updateSoundImage(EffectImage, CommonState.EFFECTState);
        }

        private void BGMSoundBtn_OnClickEvent()
        {
            // After the toggle, turning music on starts the lobby track and turning it off calls
            // StopBGM, with the icon following the new state.
            CommonState.UpdateBGMState();
            if (CommonState.BGMState)
            {
                SoundManager.Instance.PlayLobbyBGM();
                updateSoundImage(BGMImage, true);
            }
            else
            {
                SoundManager.Instance.StopBGM();
                updateSoundImage(BGMImage, false);
            }
        }

        /// <summary>
        /// SoundSprite[0] is the on icon and SoundSprite[1] the off icon, so the array needs at
        /// least two sprites.
        /// </summary>
        private void updateSoundImage(Image img, bool isOn)
        {
            if (isOn)
            {
                img.sprite = SoundSprite[0];
            }
            else
            {
                img.sprite = SoundSprite[1];
            }
        }

        private void ShopBtn_OnClickEvent()
        {
            OnGoCollection();
        }

        private void HomeBtn_OnClickEvent()
        {
            // Home raises OnGoMainEvent through OnGoTitle; the popup stays open unless a listener
            // closes it.
            OnGoTitle();
        }

        private void ResumeBtn_OnClickEvent()
        {
            OnContinue();
        }

        private void RetryBtn_OnClickEvent()
        {
            // Retry in BasePopup also closes the popup after raising OnRetryEvent.
            OnRetry();
        }

        private void StageBtn_OnClickEvent()
        {
            OnGoStageSelect();
        }

        public void OnGoApp()
        {
            // Passes straight to CommonUtil.ConnectToWOB; no popup event is raised.
            CommonUtil.ConnectToWOB();
        }

        public void OnGoTitle()
        {
            GoMain();
        }

        public void OnGoCollection()
        {
            GoCollection();
        }

        public void OnGoStageSelect()
        {
            GoStageSelect();
        }

        public void OnRetry()
        {
            Retry();
        }

        public void OnContinue()
        {
            GameContinue();
            Close();
        }

    }
}

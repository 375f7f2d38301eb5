/*
 * Drives the sign-in panel through two states. Signin shows the panel with an in-progress message
 * and both buttons hidden. SignFail restores the prompt text and reveals the sign-in and main
 * buttons. OnSignin and OnGoMain raise the panel's events, which MPRUIManager forwards outward.
 */
using UnityEngine;
using SelvaTec.Common;
using UnityEngine.UI;

namespace SelvaTec.MultiPlay.UI
{
    public class MPRUISignManager : BaseMPUIManager
    {
        public Text TitleText;
        public Text MessageText;
        public Button signinBtn;
        public Button mainBtn;
        public Text SigninBtnText;
        public Text MainBtnText;

        public delegate void MPRUISignManagerDelegate();

        public event MPRUISignManagerDelegate OnSigninEvent;
        public event MPRUISignManagerDelegate OnGoMainEvent;

        /// <summary>
        /// Show runs first, so the panel is visible before its texts change. The buttons stay
        /// hidden until SignFail brings them back.
        /// </summary>
        public void Signin()
        {
            Show();
            CommonLanguage.Instance.SetText(TitleText, CommonLanguage.WORD.LOBBY_AUTH_TITLE);
            CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.LOBBY_AUTH_SIGNING);
            signinBtn.gameObject.SetActive(false);
            mainBtn.gameObject.SetActive(false);
        }

        /// <summary>
        /// Does not call Show. It relies on the panel already being visible from Signin.
        /// </summary>
        public void SignFail()
        {
            CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.LOBBY_AUTH_MESSAGE);
            CommonLanguage.Instance.SetText(SigninBtnText, CommonLanguage.WORD.LOBBY_AUTH_SIGNIN);
            CommonLanguage.Instance.SetText(MainBtnText, CommonLanguage.WORD.LOBBY_AUTH_MAIN);
            signinBtn.gameObject.SetActive(true);
            mainBtn.gameObject.SetActive(true);
        }

        public void OnSignin()
        {
            if (OnSigninEvent != null) OnSigninEvent();
        }

        public void OnGoMain()
        {
            if (OnGoMainEvent != null) OnGoMainEvent();
        }
    }
}

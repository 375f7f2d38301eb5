/*
 * Wait panel holding a status message and a cancel button whose click is re-raised as
 * OnCancelEvent.
 */
using UnityEngine;

using SelvaTec.Common;
using UnityEngine.UI;
using SelvaTec.Component;

namespace SelvaTec.MultiPlay.UI
{
    public class MPRUIWaitManager : BaseMPUIManager
    {
        public Text message;
        public UIButton cancelBtn;

        public delegate void MPRUIWaitManagerDelegate();

        public event MPRUIWaitManagerDelegate OnCancelEvent;

        /// <summary>
        /// The cancel handler is attached in Unity's Start rather than in an Init call, so it
        /// exists only once the component has started.
        /// </summary>
        void Start()
        {
            cancelBtn.OnClickEvent += CancelBtn_OnClickEvent;
        }

        private void CancelBtn_OnClickEvent()
        {
            if (OnCancelEvent != null) OnCancelEvent();
        }

        public void SetMessage(string msg)
        {
            message.text = msg;
        }

        /// <summary>
        /// Sets the text before Show, so the panel appears with the new message rather than the
        /// previous one.
        /// </summary>
        public void Show(string msg)
        {
            SetMessage(msg);
            Show();
        }


    }
}

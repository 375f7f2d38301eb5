using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Component;

namespace SelvaTec.Common
{
    /// <summary>
    /// The alert popup of the Common/AlertView prefab, made in every scene by BaseDirector: a
    /// message with OK, a confirm with OK and cancel, or a progress message that waits for Close.
    /// The callback gets true for OK and false for cancel.
    /// </summary>
    public class AlertManager : MonoBehaviour
    {
        public delegate void AlertManagerDelegate(bool isConfirm);

        public static AlertManager Instance;

        public GameObject BaseView;
        public Text TitleText;
        public Text MessageText;
        public UIButton OkBtn;
        public UIButton CancelBtn;
        public Text OkText;
        public Text CancelText;
        public GameObject ProgressView;

        private AlertManagerDelegate callback;
        private bool cancelable;

        void Awake()
        {
            Instance = this;
            OkBtn.OnClickEvent += OkBtn_OnClickEvent;
            CancelBtn.OnClickEvent += CancelBtn_OnClickEvent;
            BaseView.SetActive(false);
        }

        private void OkBtn_OnClickEvent()
        {
            EffectSoundManager.Instance.PlayButtonNormalSound();
            close(true);
        }

        private void CancelBtn_OnClickEvent()
        {
            EffectSoundManager.Instance.PlayButtonNormalSound();
            close(false);
        }

        /// <summary>
        /// Hides the alert first, so the callback may open the next one.
        /// </summary>
        private void close(bool isConfirm)
        {
            AlertManagerDelegate cb = callback;
            callback = null;
            BaseView.SetActive(false);
            if (cb != null)
                cb(isConfirm);
        }

        private void show(string title, string msg, bool ok, bool cancel, bool progress, AlertManagerDelegate cb)
        {
            callback = cb;
            cancelable = cancel || ok;
            TitleText.text = title ?? CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE);
            MessageText.text = msg;
            CommonLanguage.Instance.SetText(OkText, CommonLanguage.WORD.OK);
            CommonLanguage.Instance.SetText(CancelText, CommonLanguage.WORD.CANCEL);
            OkBtn.Visible(ok);
            CancelBtn.Visible(cancel);
            ProgressView.SetActive(progress);
            BaseView.SetActive(true);
        }

        public void Message(string msg, AlertManagerDelegate cb)
        {
            Message(null, msg, cb);
        }

        /// <summary>
        /// Without a callback the alert only closes; Message(msg, null) still means the
        /// one-text form.
        /// </summary>
        public void Message(string title, string msg, AlertManagerDelegate cb = null)
        {
            show(title, msg, true, false, false, cb);
        }

        public void Confirm(string title, string msg, AlertManagerDelegate cb)
        {
            show(title, msg, true, true, false, cb);
        }

        /// <summary>
        /// A message without OK that stays until Close; with isCancel it has a cancel button.
        /// </summary>
        public void Progress(string msg, bool isCancel, AlertManagerDelegate cb)
        {
            Progress(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_PROGRESS), msg, isCancel, cb);
        }

        public void Progress(string title, string msg, bool isCancel, AlertManagerDelegate cb)
        {
            show(title, msg, false, isCancel, true, cb);
        }

        /// <summary>
        /// Hides the alert without calling back.
        /// </summary>
        public void Close()
        {
            callback = null;
            BaseView.SetActive(false);
        }

        /// <summary>
        /// The back key: answers cancel, unless the alert is a progress without a cancel button.
        /// </summary>
        public void Cancel()
        {
            if (IsVisible && cancelable)
                close(false);
        }

        public bool IsVisible
        {
            get { return BaseView.activeSelf; }
        }
    }
}

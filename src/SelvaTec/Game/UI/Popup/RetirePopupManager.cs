/*
 * Handles the retire popup. Awake wires its stage, retry, main and shop buttons to the matching
 * BasePopup events, so listeners of those events decide what each button does. Retry also closes
 * the popup. OnGoApp passes straight to CommonUtil.ConnectToWOB.
 */
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Component;

namespace SelvaTec.Game.UI.Popup
{
    public class RetirePopupManager : BasePopup
    {
        public UIButton stageBtn;
        public UIButton retryBtn;
        public UIButton mainBtn;
        public UIButton shopBtn;

        void Awake()
        {
            stageBtn.OnClickEvent += new UIButton.UIButtonDelegate(StageBtn_OnClickEvent);
            retryBtn.OnClickEvent += new UIButton.UIButtonDelegate(RetryBtn_OnClickEvent);
            mainBtn.OnClickEvent += new UIButton.UIButtonDelegate(MainBtn_OnClickEvent);
            shopBtn.OnClickEvent += new UIButton.UIButtonDelegate(ShopBtn_OnClickEvent);
        }

        public void OnGoApp()
        {
            CommonUtil.ConnectToWOB();
        }

        /// <summary>
        /// The shop button raises OnGoCollectionEvent.
        /// </summary>
        private void ShopBtn_OnClickEvent()
        {
            GoCollection();
        }

        private void MainBtn_OnClickEvent()
        {
            GoMain();
        }

        private void RetryBtn_OnClickEvent()
        {
            Retry();
        }

        private void StageBtn_OnClickEvent()
        {
            GoStageSelect();
        }
    }
}

/*
 * Runs the lobby menu panel. Init hooks its UI buttons, and most clicks become one of the panel's
 * events, which MPRUIManager subscribes to and re-raises. The public On* methods raise the same
 * events as the matching buttons, giving callers a second way in. AdjumentUI places the header,
 * car choice and gauge rects at fixed heights. Those heights are lowered by a banner height
 * computed from screen DPI, unless the player data reports that ads are removed.
 */
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.MultiPlay.UI
{
    public class MPRUIMenuManager : BaseMPUIManager
    {
        public RectTransform headerRect;
        public RectTransform carChoiceRect;
        public RectTransform gaugeRect;

        public event MPRUIMenuManagerDelegate OnRank1on1GameEvent;
        public event MPRUIMenuManagerDelegate OnRank4PGameEvent;
        public event MPRUIMenuManagerDelegate OnFriendGameEvent;
        public event MPRUIMenuManagerDelegate OnFriendGameJoinEvent;
        public event MPRUIMenuManagerDelegate OnMainEvent;
        public event MPRUIMenuManagerDelegate OnShopEvent;
        public event MPRUIMenuManagerDelegate OnFAQEvent;

        public SelvaTec.Component.UIButton Rank1on1Btn;
        public SelvaTec.Component.UIButton Rank4PBtn;
        public SelvaTec.Component.UIButton LeaderBoardBtn;
        public SelvaTec.Component.UIButton FriendCreateBtn;
        public SelvaTec.Component.UIButton FriendJoinBtn;
        public SelvaTec.Component.UIButton FAQBtn;
        public SelvaTec.Component.UIButton MainBtn;
        public SelvaTec.Component.UIButton ShopBtn;

        public delegate void MPRUIMenuManagerDelegate();

        /// <summary>
        /// Called from MPRUIManager.Init. Repeated calls stack the += subscriptions, so one click
        /// would raise its event more than once.
        /// </summary>
        public void Init()
        {
            Rank1on1Btn.OnClickEvent += Rank1on1Btn_OnClickEvent;
            Rank4PBtn.OnClickEvent += Rank4PBtn_OnClickEvent;
            LeaderBoardBtn.OnClickEvent += LeaderBoardBtn_OnClickEvent;
            FriendCreateBtn.OnClickEvent += FriendCreateBtn_OnClickEvent;
            FriendJoinBtn.OnClickEvent += FriendJoinBtn_OnClickEvent;
            FAQBtn.OnClickEvent += FAQBtn_OnClickEvent;
            MainBtn.OnClickEvent += MainBtn_OnClickEvent;
            ShopBtn.OnClickEvent += ShopBtn_OnClickEvent;
        }

        /// <summary>
        /// The banner height scales with Screen.dpi / 160, using 95 below 400 dpi and 50 from 400
        /// up. For dpi 320, the factor is 2, so topHeight = 190, headerY = 620, carY = 475 and
        /// gaugeY = -45. For dpi 480, the factor is 3, so topHeight = 150 and headerY = 660. If
        /// Screen.dpi reports 0, topHeight is 0 and the base heights remain.
        /// </summary>
        void AdjumentUI()
        {
            //탑배너의 크기 정의
            float topHeight = 50 * (Screen.dpi / 160);
            if (Screen.dpi < 400)
            {
                topHeight = 95 * (Screen.dpi / 160);
            }
            Debug.Log("Banner Height : " + topHeight);
            //높이
            float headerY = 810 - topHeight; //810
            float carY = 665 - topHeight; //665
            float gaugeY = 145 - topHeight; //145
            Debug.Log("Dpi : " + Screen.dpi);

            // With ads removed, the banner offset is dropped and the base heights are used
            // whatever the DPI.
            if (SelvaTec.Player.PlayerDataManager.Instance.IsRemoveAD)
            {
                headerY = 810;
                carY = 665;
                gaugeY = 145;
            }

            CommonUtil.SetRectPosition(this.headerRect, headerY);
            CommonUtil.SetRectPosition(this.carChoiceRect, carY);
            CommonUtil.SetRectPosition(this.gaugeRect, gaugeY);
        }

        void FAQBtn_OnClickEvent()
        {
            if (OnFAQEvent != null) OnFAQEvent();
        }

        private void FriendJoinBtn_OnClickEvent()
        {
            if (OnFriendGameJoinEvent != null) OnFriendGameJoinEvent();
        }

        private void FriendCreateBtn_OnClickEvent()
        {
            if (OnFriendGameEvent != null) OnFriendGameEvent();
        }

        private void LeaderBoardBtn_OnClickEvent()
        {
        }

        private void Rank4PBtn_OnClickEvent()
        {
            if (OnRank4PGameEvent != null) OnRank4PGameEvent();
        }

        private void Rank1on1Btn_OnClickEvent()
        {
            if (OnRank1on1GameEvent != null) OnRank1on1GameEvent();
        }

        private void ShopBtn_OnClickEvent()
        {
            if (OnShopEvent != null) OnShopEvent();
        }

        private void MainBtn_OnClickEvent()
        {
            if (OnMainEvent != null) OnMainEvent();
        }

        /// <summary>
        /// This and the three methods below raise the same events as the matching button clicks.
        /// MPRUIManager therefore handles both paths identically, including opening the stage
        /// selector for friend games.
        /// </summary>
        public void OnRank1on1Game()
        {
            if (OnRank1on1GameEvent != null) OnRank1on1GameEvent();
        }

        public void OnRank4PGame()
        {
            if (OnRank4PGameEvent != null) OnRank4PGameEvent();
        }

        public void OnFriendGame()
        {
            if (OnFriendGameEvent != null) OnFriendGameEvent();
        }

        public void OnFriendGameJoin()
        {
            if (OnFriendGameJoinEvent != null) OnFriendGameJoinEvent();
        }
    }
}

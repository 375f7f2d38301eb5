/*
 * Runs the multiplayer lobby screen. Init hooks handlers onto the sign-in, menu, wait,
 * stage-select and gold-drive panels and the loose buttons, then fills the localized labels. User
 * actions inside those panels arrive as their events and are re-raised as this class's own events,
 * so an outside controller subscribes here rather than to each panel. In the other direction,
 * public methods such as SigninComplete, Wait, Menu and RankWait switch which panel shows, hiding
 * the five panels first through HideUI. The stageGame field records which action opened the stage
 * selector, so that its completion handler knows which event should receive the chosen stage list.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SelvaTec.Game;
using SelvaTec.Shop.UI;
using System.Collections.Generic;
using SelvaTec.Component;
using SelvaTec.Common;

namespace SelvaTec.MultiPlay.UI
{
    public class MPRUIManager : MonoBehaviour
    {
        public CarAbilityManager abilityManager;

        public MPRUISignManager signManager;
        public MPRUIMenuManager menuManager;
        public MPRUIWaitManager waitManager;

        public RankPointManager rankManager;

        public StageSelectManager stageManager;

        public UIButton LeaderBoardBtn;
        public UIButton FaqBtn;
        public UIButton BackBtn;
        public UIButton PracticeBtn;
        public UIButton AchivementBtn;

        public GameObject carNewObj;
        public GameObject joinNewObj;

        public GoldDriveUIManager goldDrive;

        public Text logView;

        /// <summary>
        /// Events re-raised to outside listeners from the panel handlers below. The handlers check
        /// for null first, so raising one with no subscriber does nothing.
        /// </summary>
        public event MPRUIDelegate OnSigninEvent;
        public event MPRUIDelegate OnGoMainEvent;

        public event MPRUIDelegate OnRank1on1GameEvent;
        public event MPRUIDelegate OnRank4PGameEvent;
        public event MPRUIDelegate OnFriendGameJoinEvent;
        public event MPRUIDelegate OnCancelEvent;
        public event MPRUIDelegate OnLeaveEvent;
        public event MPRUIDelegate OnRankGameCancelEvent;

        enum StageGame
        {
            FRIEND, PRACTICE
        }

        /// <summary>
        /// Set just before stageManager.Show, either by the practice button or by the friend-create
        /// menu event. It is read when the selector completes, to choose which event gets the stage
        /// list. Until one of those runs, it holds the enum default, FRIEND.
        /// </summary>
        StageGame stageGame;

        public event MPRUIDelegate OnMainEvent;
        public event MPRUIDelegate OnShopEvent;

        public event MPRUIDelegate OnLeaderboardEvent;
        public event MPRUIDelegate OnArchievementEvent;
        public event MPRUIDelegate OnFAQEvent;
        public event MPRUIDelegate OnOutDriveEvent;

        /// <summary>
        /// These receive the stage names chosen in the stage selector.
        /// </summary>
        public event MPRUIStageDelegate OnFriendGameEvent;
        public event MPRUIStageDelegate OnPracticeGameEvent;

        public GameObject WebBackView;

        [Header("언어")]
        public Text titleText;
        public Text choiceText;
        public Text RankMatchTitleText;
        public Text RankPointText;
        public Text Rank2PlayText;
        public Text Rank4PlayText;
        public Text FriendMatchText;
        public Text FriendCreateText;
        public Text FriendJoinText;
        public Text PracticeText;
        public Text waitText;
        public Text SignTitleText;
        public Text SignMessageText;
        public Text SignInText;
        public Text SignMainText;

        public delegate void MPRUIDelegate();
        public delegate void MPRUIStageDelegate(List<string> stageList);

        /// <summary>
        /// Call this once before use. Each call adds another set of += handlers here and in
        /// menuManager.Init, so a second call would make every forwarded action fire its event
        /// twice.
        /// </summary>
        public void Init()
        {
            initEvent();
            menuManager.Init();
            abilityManager.Init();
            goldDrive.Init();
            // Rank points are refreshed at start-up. The gold drive view and both "new" badges
            // start hidden, and only RankWait, ShowCarNewIcon and ShowJoinNewIcon bring them back.
            this.rankManager.UpdateRankPoint();

            goldDrive.Hide();

            carNewObj.SetActive(false);
            joinNewObj.SetActive(false);

            SetLanguage();

            AdjumentUI();
        }

        /// <summary>
        /// Each Text field gets one CommonLanguage key. The labels are set once here, at Init time.
        /// </summary>
        void SetLanguage()
        {
            CommonLanguage.Instance.SetText(titleText, CommonLanguage.WORD.LOBBY_TITLE);
            CommonLanguage.Instance.SetText(choiceText, CommonLanguage.WORD.LOBBY_CHOOSE_YOUR_CAR);
            CommonLanguage.Instance.SetText(RankMatchTitleText, CommonLanguage.WORD.LOBBY_RANK_TITLE);
            CommonLanguage.Instance.SetText(RankPointText, CommonLanguage.WORD.LOBBY_RANK_POINT);
            CommonLanguage.Instance.SetText(Rank2PlayText, CommonLanguage.WORD.LOBBY_RANK_2PLAY);
            CommonLanguage.Instance.SetText(Rank4PlayText, CommonLanguage.WORD.LOBBY_RANK_4PLAY);

            CommonLanguage.Instance.SetText(FriendMatchText, CommonLanguage.WORD.LOBBY_FRIEND_MATCH_TITLE);
            CommonLanguage.Instance.SetText(FriendCreateText, CommonLanguage.WORD.LOBBY_FRIEND_CREATE);
            CommonLanguage.Instance.SetText(FriendJoinText, CommonLanguage.WORD.LOBBY_FRIEND_JOIN);

            CommonLanguage.Instance.SetText(PracticeText, CommonLanguage.WORD.LOBBY_PRACTICE);


            CommonLanguage.Instance.SetText(SignTitleText, CommonLanguage.WORD.LOBBY_AUTH_TITLE);
            CommonLanguage.Instance.SetText(SignMessageText, CommonLanguage.WORD.LOBBY_AUTH_MESSAGE);
            CommonLanguage.Instance.SetText(SignInText, CommonLanguage.WORD.LOBBY_AUTH_SIGNIN);
            CommonLanguage.Instance.SetText(SignMainText, CommonLanguage.WORD.LOBBY_AUTH_MAIN);
        }

        void AdjumentUI()
        {

        }

        /// <summary>
        /// Connects child panel events and button clicks to the private forwarders below. These are
        /// += subscriptions, so repeating the call stacks duplicate handlers.
        /// </summary>
        void initEvent()
        {
            signManager.OnSigninEvent += SignManager_OnSigninEvent;
            signManager.OnGoMainEvent += SignManager_OnGoMainEvent;

            menuManager.OnRank1on1GameEvent += MenuManager_OnRank1on1GameEvent;
            menuManager.OnRank4PGameEvent += MenuManager_OnRank4PGameEvent;
            menuManager.OnFriendGameEvent += MenuManager_OnFriendGameEvent;
            menuManager.OnFriendGameJoinEvent += MenuManager_OnFriendGameJoinEvent;
            menuManager.OnMainEvent += MenuManager_OnMainEvent;
            menuManager.OnShopEvent += MenuManager_OnShopEvent;

            waitManager.OnCancelEvent += WaitManager_OnCancelEvent;

            this.stageManager.OnStageSelectedCompleteEvent += StageManager_OnStageSelectedCompleteEvent;

            LeaderBoardBtn.OnClickEvent += LeaderBoardBtn_OnClickEvent;
            FaqBtn.OnClickEvent += FaqBtn_OnClickEvent;
            BackBtn.OnClickEvent += BackBtn_OnClickEvent;
            PracticeBtn.OnClickEvent += PracticeBtn_OnClickEvent;
            AchivementBtn.OnClickEvent += AchivementBtn_OnClickEvent;

            goldDrive.OnBackEvent += GoldDrive_OnBackEvent;
            goldDrive.OnOutDriveEvent += GoldDrive_OnOutDriveEvent;

            goldDrive.Init();

            // The stage selector starts hidden. It appears only after a practice click or a
            // friend-create request, both of which set stageGame first.
            stageManager.Hide();
        }

        void FaqBtn_OnClickEvent()
        {
            if (OnFAQEvent != null) OnFAQEvent();
        }

        /// <summary>
        /// Reports the selector's own visibility. CloseStageSelector hides it without resetting
        /// stageGame.
        /// </summary>
        public bool IsStageSelectVisible
        {
            get
            {
                return this.stageManager.IsVisible;
            }
        }

        public void CloseStageSelector()
        {
            this.stageManager.Hide();
        }

        private void GoldDrive_OnOutDriveEvent()
        {
            Debug.Log("가자!");
            if (OnOutDriveEvent != null) OnOutDriveEvent();
        }

        /// <summary>
        /// The gold drive back button is reported outward as a rank-game cancel, separate from
        /// OnCancelEvent, which comes from the wait panel.
        /// </summary>
        private void GoldDrive_OnBackEvent()
        {
            if (OnRankGameCancelEvent != null) OnRankGameCancelEvent();
        }

        /// <summary>
        /// Routes the chosen stage list by the mode stored in stageGame. Friend mode hides the
        /// selector first and then passes the list on. Practice mode passes the list on and leaves
        /// the selector shown.
        /// </summary>
        private void StageManager_OnStageSelectedCompleteEvent(List<string> stageList)
        {
            switch (stageGame)
            {
                case StageGame.FRIEND:
                    stageManager.Hide();
                    if (OnFriendGameEvent != null) OnFriendGameEvent(stageList);
                    break;
                case StageGame.PRACTICE:
                    if (OnPracticeGameEvent != null) OnPracticeGameEvent(stageList);
                    break;
            }
        }

        private void LeaderBoardBtn_OnClickEvent()
        {
            if (OnLeaderboardEvent != null) OnLeaderboardEvent();
        }

        private void AchivementBtn_OnClickEvent()
        {
            if (OnArchievementEvent != null) OnArchievementEvent();
        }

        /// <summary>
        /// Practice bypasses the menu panel and goes straight to stage selection. The mode is
        /// stored before Show, so completion is routed to OnPracticeGameEvent.
        /// </summary>
        private void PracticeBtn_OnClickEvent()
        {
            stageGame = StageGame.PRACTICE;
            stageManager.Show();
        }

        private void BackBtn_OnClickEvent()
        {

        }

        private void MenuManager_OnShopEvent()
        {
            if (OnShopEvent != null) OnShopEvent();
        }

        private void MenuManager_OnMainEvent()
        {
            if (OnMainEvent != null) OnMainEvent();
        }

        private void MenuManager_OnRank4PGameEvent()
        {
            if (OnRank4PGameEvent != null) OnRank4PGameEvent();
        }

        private void MenuManager_OnRank1on1GameEvent()
        {
            if (OnRank1on1GameEvent != null) OnRank1on1GameEvent();
        }

        private void WaitManager_OnCancelEvent()
        {
            if (OnCancelEvent != null) OnCancelEvent();
        }

        /// <summary>
        /// Clears the join badge turned on by ShowJoinNewIcon, then forwards the join request.
        /// </summary>
        private void MenuManager_OnFriendGameJoinEvent()
        {
            joinNewObj.SetActive(false);
            if (OnFriendGameJoinEvent != null) OnFriendGameJoinEvent();
        }

        /// <summary>
        /// Friend-create is not forwarded immediately. It opens the stage selector, and
        /// OnFriendGameEvent fires only after a stage list is picked.
        /// </summary>
        private void MenuManager_OnFriendGameEvent()
        {
            stageGame = StageGame.FRIEND;
            stageManager.Show();
        }

        private void SignManager_OnGoMainEvent()
        {
            if (OnGoMainEvent != null) OnGoMainEvent();
        }

        private void SignManager_OnSigninEvent()
        {
            if (OnSigninEvent != null) OnSigninEvent();
        }

        /// <summary>
        /// Hides all five lobby views. ShowUI and RankWait call this first, so the view they show
        /// is the only one of these left visible.
        /// </summary>
        void HideUI()
        {
            signManager.Hide();
            menuManager.Hide();
            waitManager.Hide();
            stageManager.Hide();
            goldDrive.Hide();
        }

        void ShowUI(BaseMPUIManager ui)
        {
            HideUI();
            ui.Show();
        }

        /// <summary>
        /// Shows the sign panel in its signing state. Unlike ShowUI, it does not hide the other
        /// panels first.
        /// </summary>
        public void Sign()
        {
            signManager.Signin();
        }

        /// <summary>
        /// A true result switches to the menu through ShowUI. A false result keeps the sign panel
        /// and reveals its sign-in and main buttons through SignFail.
        /// </summary>
        public void SigninComplete(Boolean isSign)
        {
            if (isSign)
            {
                ShowUI(menuManager);
            }
            else
            {
                signManager.SignFail();
            }
        }

        /// <summary>
        /// Resets the wait text to the plain wait message before showing the panel. This replaces
        /// any countdown text left by UpdateWaitTime or UpdateConnectingTime.
        /// </summary>
        public void Wait()
        {
            waitManager.SetMessage(CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_WAIT));
            ShowUI(waitManager);
        }

        public void Menu()
        {
            ShowUI(menuManager);
        }

        /// <summary>
        /// Rank matchmaking uses the gold drive view instead of the wait panel. That view is not a
        /// ShowUI target, so it is shown after an explicit HideUI.
        /// </summary>
        public void RankWait()
        {
            HideUI();
            goldDrive.Show();
        }

        public void OnShop()
        {

        }

        public void ConfirmEvent(bool b)
        {

        }

        public void UpdateCarInfo(CarManager carManager, bool isPurchased)
        {
            abilityManager.UpdateCarInfo(carManager, isPurchased, false);
        }

        public void ShowCarNewIcon()
        {
            carNewObj.SetActive(true);
        }

        public void ShowJoinNewIcon()
        {
            joinNewObj.SetActive(true);
        }

        /// <summary>
        /// Toggles the gold drive back button. While it is shown, pressing it reaches outside code
        /// as OnRankGameCancelEvent.
        /// </summary>
        public void SetGoldDriveBackButton(bool isShow)
        {
            if (isShow) goldDrive.ShowBackButton();
            else goldDrive.HideBackButton();
        }

        public void SetGoldDriveMessage(string m)
        {
            goldDrive.SetMessage(m);
        }

        /// <summary>
        /// Writes only to the Unity console.
        /// </summary>
        public void SetLog(string s)
        {
            Debug.Log(s);
        }

        public void SetWebBackground(Boolean isShow)
        {
            WebBackView.SetActive(isShow);
        }

        /// <summary>
        /// Builds "message..t". For example, t = 12 gives the connecting message followed by
        /// "..12", and a negative value keeps its minus sign. This only changes the wait panel's
        /// text, and calling Wait afterwards would overwrite it.
        /// </summary>
        public void UpdateConnectingTime(int t)
        {
            var msg = string.Format("{0}..{1:0}", CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_CONN_WAIT), t);
            UpdateMessage(msg);
        }

        /// <summary>
        /// Same format as UpdateConnectingTime, but with the plain wait message. For example, t = 3
        /// gives the wait message followed by "..3".
        /// </summary>
        public void UpdateWaitTime(int t)
        {
            var msg = string.Format("{0}..{1:0}", CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_WAIT), t);
            UpdateMessage(msg);
        }
        void UpdateMessage(string msg)
        {
            waitManager.SetMessage(msg);
        }
    }
}

/*
 * Drives the title screen's main menu. Init fills every localized label and image, hides the
 * option panel, sets up the more panel, and subscribes to every button and child-panel event. The
 * single, start, shop, leaderboard and achievement clicks are passed on unchanged as this class's
 * own events. The more and setup buttons instead open their panels here and record which one is
 * open in state. Either panel's OK button, or CloseMore and CloseOption, sets state back to NONE.
 * A language change reapplies all text through CommonLanguage and refreshes the language label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SelvaTec.Component;
using SelvaTec.Player;
using SelvaTec.Common;

namespace SelvaTec.Title.UI
{
    public class UIManager : MonoBehaviour {

        /// <summary>
        /// Which popup this class last opened; NONE means neither the option nor the more panel is
        /// open as far as this class tracks.
        /// </summary>
        public enum UIState {

            NONE                = 0,
            OPTION              = 1,
            MORE                = 2,
        }

        public delegate void UIManagerDeleagte();

        /// <summary>
        /// Raised only from the matching click handler below; the null check means a click with no
        /// subscribers does nothing.
        /// </summary>
        public event UIManagerDeleagte OnSingleEvent;
        public event UIManagerDeleagte OnStartEvent;
        public event UIManagerDeleagte OnShopEvent;
        public event UIManagerDeleagte OnLeaderboardEvent;
        public event UIManagerDeleagte OnAchievementEvent;

        public UIButton         singleBtn;
        public UIButton         startBtn;
        public UIButton         shopBtn;
        public UIButton         moreBtn;
        public UIButton         leaderBtn;
        public UIButton         achievementBtn;
        public UIButton         setupBtn;
        public UIButton         CheatBtn;
        public UIButton         CloudBtn;

        /// <summary>
        /// Relayed from moreManager's events of the same names, so listeners only need to subscribe
        /// to this class.
        /// </summary>
        public event UIManagerDeleagte OnWobDownEvent;
        public event UIManagerDeleagte OnChefDownEvent;
        public event UIManagerDeleagte OnBlogEvent;

        public event UIManagerDeleagte OnRestoreEvent;

        public UIOptionManager  optionManager;
        public UIMoreManager    moreManager;

        public UICloudManager   CloudManager;

        public GameObject       CheatView;

        /// <summary>
        /// Only the members of this list are affected by ButtonVisible.
        /// </summary>
        public List<UIButton>   btnList;

        public Text             langView;

        public GameObject       WebViewCover;

        [Header("MAIN")]
        public Text             SingleText;
        public Text             MultiText;
        public Text             ShopText;
        public Text             MoreText;

        [Header("OPTION")]
        public Text             OptionTitleText;
        public Text             BGMText;
        public Text             EFFECTText;
        public Text             RestoreText;
        public Text             OptionOKText;

        [Header("MORE")]
        public Text             MoreTitleText;
        public Text             MoreOKText;
        public Text             CreditText;

        [Header("CLOUD")]
        public Text             CloudTitleText;
        public Text             CloudMessageText;
        public Text             CloudSaveInfoText;
        public Text             CloudSaveTimeText;
        public Text             CloudSaveBtnText;
        public Text             CloudLoadBtnText;
        public Text             CloudCloseBtnText;

        public Image            WOBImage;
        public Image            ChefImage;
        public Image            XSPageImage;

        /// <summary>
        /// Starts as NONE, the enum's zero value. It becomes OPTION or MORE when a panel opens and
        /// returns to NONE on every close path.
        /// </summary>
        UIState                 state;

        /// <summary>
        /// Initialize
        /// </summary>
        public void Init() {

            SetLanguage();

            // Hidden here, but UIOptionManager wires its buttons in Start, which Unity runs only
            // once Show first activates the panel.
            optionManager.Hide();
            // Subscribes the more panel to its buttons and hides it; hiding also sizes it for the
            // current language.
            moreManager.Init();
            // Closing either panel with its own OK button resets state through these handlers.
            optionManager.OnCloseEvent  += OptionManager_OnCloseEvent;
			optionManager.OnRestoreEvent += OptionManager_OnRestoreEvent;
			moreManager.OnCloseEvent    += MoreManager_OnCloseEvent;

            singleBtn.OnClickEvent      += SingleBtn_OnClickEvent;
            startBtn.OnClickEvent       += StartBtn_OnClickEvent;
            shopBtn.OnClickEvent        += ShopBtn_OnClickEvent;
            moreBtn.OnClickEvent        += MoreBtn_OnClickEvent;
            leaderBtn.OnClickEvent      += LeaderBtn_OnClickEvent;
            achievementBtn.OnClickEvent += AchievementBtn_OnClickEvent;
            setupBtn.OnClickEvent       += SetupBtn_OnClickEvent;

            moreManager.OnWobDownEvent  += MoreManager_OnWobDownEvent;
            moreManager.OnChefDownEvent += MoreManager_OnChefDownEvent;
            moreManager.OnBlogEvent     += MoreManager_OnBlogEvent;

            CloudBtn.OnClickEvent       += CloudBtn_OnClickEvent;
            CheatBtn.OnClickEvent       += CheatBtn_OnClickEvent;

            setLanguageView();
        }

        private void CloudBtn_OnClickEvent()
        {
            
            // Unlike the more and option panels, opening the cloud panel leaves state unchanged.
            CloudManager.Show();
        }

        private void CheatBtn_OnClickEvent()
        {
            CheatView.SetActive(true);
        }

        private void OptionManager_OnRestoreEvent()
        {
            if (OnRestoreEvent != null)
            {
                OnRestoreEvent();
            }
        }

        public UIState State {
            get { return state; }
        }

        public void CloseMore()
        {
            // Visible(false) does not raise moreManager.OnCloseEvent, so state must be reset here
            // directly.
            state = UIState.NONE;
            moreManager.Visible(false);
        }

        public void CloseOption()
        {
            state = UIState.NONE;
            // Hide does not raise optionManager.OnCloseEvent, so the reset above is the only one
            // on this path.
            optionManager.Hide();
        }

        void MoreManager_OnCloseEvent()
        {
            // Raised by the more panel's OK button just before that panel hides itself.
            state = UIState.NONE;
        }

        void OptionManager_OnCloseEvent()
        {
            state = UIState.NONE;
        }

        void setLanguageView()
        {
            if (langView != null)
            {
                // Only KOR and ENG set the label; any other language leaves the previous text in
                // place.
                switch(CommonLanguage.Language)
                {
                    case CommonData.Language.KOR:
                        langView.text = "Korean";
                        break;

                    case CommonData.Language.ENG:
                        langView.text = "English";
                        break;
                }
            }
        }

        void SetLanguage()
        {
            // Pushes the localized entry for each key into its Text or Image. It runs once from
            // Init and again after every language change.
            CommonLanguage.Instance.SetText(SingleText, CommonLanguage.WORD.TITLE_SINGLE_PLAY);
            CommonLanguage.Instance.SetText(MultiText,  CommonLanguage.WORD.TITLE_MULTI_PLAY);
            CommonLanguage.Instance.SetText(ShopText,  CommonLanguage.WORD.TITLE_SHOP);
            CommonLanguage.Instance.SetText(MoreText,   CommonLanguage.WORD.TITLE_MORE);

            CommonLanguage.Instance.SetText(OptionTitleText, CommonLanguage.WORD.TITLE_SYSTEM_TITLE);
            CommonLanguage.Instance.SetText(BGMText,         CommonLanguage.WORD.TITLE_BGM);
            CommonLanguage.Instance.SetText(EFFECTText,      CommonLanguage.WORD.TITLE_EFFECT);
            CommonLanguage.Instance.SetText(RestoreText,     CommonLanguage.WORD.TITLE_RESTORE);
            CommonLanguage.Instance.SetText(OptionOKText,    CommonLanguage.WORD.OK);

            CommonLanguage.Instance.SetText(MoreTitleText,     CommonLanguage.WORD.TITLE_MORE_TITLE);
            CommonLanguage.Instance.SetText(MoreOKText,        CommonLanguage.WORD.OK);
            CommonLanguage.Instance.SetText(CreditText,        CommonLanguage.WORD.GAME_TITLE);

            CommonLanguage.Instance.SetImage(WOBImage,  CommonLanguage.Image.TITLE_WOB);
            CommonLanguage.Instance.SetImage(ChefImage, CommonLanguage.Image.TITLE_CHEF);
            CommonLanguage.Instance.SetImage(XSPageImage, CommonLanguage.Image.TITLE_PAGE);

            CommonLanguage.Instance.SetText(CloudTitleText,     CommonLanguage.WORD.TITLE_CLOUD_TITLE);
            CommonLanguage.Instance.SetText(CloudMessageText,   CommonLanguage.WORD.TITLE_CLOUD_MESSAGE);
            CommonLanguage.Instance.SetText(CloudSaveInfoText,  CommonLanguage.WORD.TITLE_CLOUD_LAST_SAVE_MESSAGE);
            CommonLanguage.Instance.SetText(CloudSaveTimeText,  CommonLanguage.WORD.TITLE_CLOUD_LAST_TIME_CHECK);
            CommonLanguage.Instance.SetText(CloudSaveBtnText,   CommonLanguage.WORD.TITLE_CLOUD_SAVE);
            CommonLanguage.Instance.SetText(CloudLoadBtnText,   CommonLanguage.WORD.TITLE_CLOUD_LOAD);
            CommonLanguage.Instance.SetText(CloudCloseBtnText,  CommonLanguage.WORD.OK);
        }

        void MoreManager_OnBlogEvent()
        {
            Debug.Log("블로그.");
            if (OnBlogEvent != null)
            {
                OnBlogEvent();
            }
        }

        void MoreManager_OnChefDownEvent()
        {
            if (OnChefDownEvent != null)
            {
                OnChefDownEvent();
            }
        }

        void MoreManager_OnWobDownEvent()
        {
            if (OnWobDownEvent != null)
            {
                OnWobDownEvent();
            }
        }

        public void ButtonVisible(bool isShow)
        {
            // Applies the same visibility to every listed button; an empty list changes nothing.
            for(int i = 0; i < btnList.Count; i++)
            {
                UIButton b = btnList[i];
                b.Visible(isShow);
            }
        }

        void SingleBtn_OnClickEvent() {
            
            if (OnSingleEvent != null) {
                
                OnSingleEvent();
            }
        }

        void StartBtn_OnClickEvent() {

            if (OnStartEvent != null) {

                OnStartEvent();
            }
        }

        void ShopBtn_OnClickEvent() {
            if (OnShopEvent != null)
            {
                OnShopEvent();
            }
        }

        void MoreBtn_OnClickEvent() {
            EffectSoundManager.Instance.PlayPopupSound();
            // The more panel re-lays itself out for the current language on every Visible call.
            moreManager.Visible(true);
            state = UIState.MORE;
        }

        void LeaderBtn_OnClickEvent() {
            if (OnLeaderboardEvent != null)
            {
                OnLeaderboardEvent();
            }
        }

        void AchievementBtn_OnClickEvent() {
            if (OnAchievementEvent != null)
            {
                OnAchievementEvent();
            }
        }

        void SetupBtn_OnClickEvent() {
            EffectSoundManager.Instance.PlayPopupSound();
            // Show refreshes both sound icons from CommonState before activating the panel.
            optionManager.Show();
            state = UIState.OPTION;
        }

        public void OnChangeLanguage()
        {
            EffectSoundManager.Instance.PlayPopupSound();
            // Toggles between the two handled languages. For any other value nothing switches, but
            // the labels below are still reapplied.
            switch(CommonLanguage.Language)
            {
                case CommonData.Language.KOR:
                    CommonLanguage.Instance.ChangeLanguage(CommonData.Language.ENG);
                    break;

                case CommonData.Language.ENG:
                    CommonLanguage.Instance.ChangeLanguage(CommonData.Language.KOR);
                    break;
            }

            // Reapplying the text afterwards is what makes the switch visible on the title screen
            // that is already built.
            SetLanguage();
            setLanguageView();
        }

        public void OnInitDestLast()
        {
            EffectSoundManager.Instance.PlayPopupSound();
            // Each of these four handlers plays the popup sound and passes a different fixed count
            // to PlayerDataManager.InitStageClearCount.
            PlayerDataManager.Instance.InitStageClearCount(19);
        }

        public void OnInitTableLast()
        {
            EffectSoundManager.Instance.PlayPopupSound();
            PlayerDataManager.Instance.InitStageClearCount(39);
        }

        public void OnInitGroundLast()
        {
            EffectSoundManager.Instance.PlayPopupSound();
            PlayerDataManager.Instance.InitStageClearCount(59);
        }

        public void OnInitBeachLast()
        {
            EffectSoundManager.Instance.PlayPopupSound();
            PlayerDataManager.Instance.InitStageClearCount(79);
        }

        public void SetWebView(bool isShow)
        {
            // Sets the cover's active flag directly; this class keeps no record of whether it is
            // shown.
            WebViewCover.SetActive(isShow);
        }
    }
}

/*
 * Links the in-game screens to the scene's game logic. Init must run first: it applies localized
 * text, hooks the controller, popup, light, timer-over and extract-button events, and hides every
 * popup and overlay. Most handlers only re-raise one of this class's own events when it has
 * subscribers, so the owner listens here instead of to each sub-manager. OnPause saves
 * CommonState.PlayState in oldState and OnContinue restores it, so the two are meant to pair.
 * ShowExtractView stores the model code that a later car-use click saves to PlayerDataManager, and
 * picks which extract result panel to show.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Game.UI.Popup;
using SelvaTec.MultiPlay.UI;
using SelvaTec.Player;
using SelvaTec.Service;
using SelvaTec.Shop.UI;

namespace SelvaTec.Game.UI
{
    public class UIManager : MonoBehaviour
    {
        public delegate void UIManagerDelegate();
        /// <summary>
        /// Carries the ROTATE value reported by the controller, passed through unchanged.
        /// </summary>
        public delegate void UIManagerControlDelegate(ControllerManager.ROTATE r);

        /// <summary>
        /// Each event is raised only when it has at least one subscriber; every raising site checks
        /// for null first.
        /// </summary>
        public event UIManagerDelegate OnGoCollectionEvent;
        public event UIManagerDelegate OnStageSelectEvent;
        public event UIManagerDelegate OnGoMainEvent;
        public event UIManagerDelegate OnRetryEvent;
        public event UIManagerDelegate OnNextStageEvent;
        public event UIManagerDelegate OnPauseEvent;
        public event UIManagerDelegate OnUnPauseEvent;
        public event UIManagerDelegate OnADEvent;
        public event UIManagerDelegate OnLightCompleteEvent;
        public event UIManagerDelegate OnLightOffCompleteEvent;
        public event UIManagerDelegate OnBoxViewCloseEvent;
        public event UIManagerDelegate OnMapItemUseEvent;
        public event UIManagerDelegate OnSkipEvent;
        public event UIManagerDelegate OnExtractCancelEvent;
        public event UIManagerDelegate OnExtractOnceMoreEvent;
        public event UIManagerDelegate OnPayExtractMiniBoxEvent;
        public event UIManagerDelegate OnCarChangeEvent;
        public event UIManagerDelegate OnChapterClearEvent;
        public event UIManagerDelegate OnExtractUIViewCompleteEvent;
        public event UIManagerDelegate OnTimerAniCompleteEvent;

        public event UIManagerControlDelegate OnControllerDownEvent;
        public event UIManagerControlDelegate OnControllerUpEvent;


        /// <summary>
        /// Its worldCamera is assigned through SetCamera.
        /// </summary>
        public Canvas UICanvas;
        
        public GameObject gameView;

        public GaugeManager gaugeManager;

        public ControllerManager controllerManager;

        public StopPopupManager stopPopupManager;

        public RetirePopupManager retirePopupManager;

        public ClearPopupManager clearPopupManager;

        public StageTitleManager titleManager;

        public MapItemManager mapItemManager;

        public GoldManager goldManager;

        public GameObject DistanceView;
        public Text distanceDisplay;

        public TireManager tireManager;

        public GameObject skipBtn, pauseBtn;

        public GameObject mapItemView;

        public ShopLightCoverManager lightManager;
        public AudioSource boxSound;

        public GameObject ExtractAlreadyHasView;
        public GameObject extractView;
        public Text extractCarName;

        /// <summary>
        /// The buttons come in pairs, and Init wires both buttons of a pair to the same handler, so
        /// either button behaves the same.
        /// </summary>
        public UIButton CarUseBtn1, CarUseBtn2;
        public UIButton BoxMoreBtn1, BoxMoreBtn2;
        public UIButton OkBtn1, OkBtn2, OkBtn3, OkBtn4;

        /// <summary>
        /// These are the four extract result panels. ShowExtractView turns on one of them;
        /// SetExtractUIVisible sets all four at once.
        /// </summary>
        public GameObject ExtractFullView;
        public GameObject ExtractUseView;
        public GameObject ExtractMoreView;
        public GameObject ExtractCompleteView;

        public UIButton ExtractCancelBtn;

        public GameObject ChapterClearView;
        public Text ClearTitleText;
        public Text MessageText;
        public Text CarTitleText;
        public UIButton ChapterClearBtn;
        public UIButton ChapterCarUseBtn;

        public GameObject TipView;
        public Text TipText;

        [Header("언어")]
        public Text ExtractCancelText;
        public Text ExtractFullUseText, ExtractFullMoreText, ExtractFullConfirmText;
        public Text ExtractUseUseText, ExtractUseConfirmText;
        public Text ExtractMoreMoreText, ExtractMoreConfirmText;
        public Text ExtractCompleteConfirmText;
        public Text ChapterConfirmText;
        public Text ChapterUseText;
        public Text AlreadyHasText;
        public Text SkipText;
        [Header("Pause")]
        public Text PauseTitleText;
        [Header("Retire")]
        public Text RetireTitleText;

        /// <summary>
        /// Set by SetTotalTire: false when the stage reports zero tires. It gates tire resets and
        /// whether the tire view may be shown.
        /// </summary>
        private bool useTire;
        /// <summary>
        /// Model code from the most recent ShowExtractView call; onCarUse saves it as the player's
        /// car.
        /// </summary>
        string carModelCode;
        /// <summary>
        /// PlayState saved by OnPause and written back by OnContinue. A second OnPause before
        /// continuing would save PAUSE itself here.
        /// </summary>
        CommonData.GAME_STATE oldState;

        /// <summary>
        /// Hidden in Init. ShowTimeover starts it, and when its animation ends it is hidden and
        /// OnTimerAniCompleteEvent is raised.
        /// </summary>
        public TimeroverAniManager timeoverAniManager;

        /// <summary>
        /// Every subscription uses +=, so calling Init twice would deliver each sub-manager event
        /// twice.
        /// </summary>
        public void Init()
        {
            SetLanguage();

            controllerManager.OnDownEvent += ControllerManager_OnDownEvent;
            controllerManager.OnUpEvent += ControllerManager_OnUpEvent;

            stopPopupManager.OnGoCollectionEvent += StopPopupManager_OnGoCollectionEvent;
            stopPopupManager.OnStageSelectEvent += StopPopupManager_OnStageSelectEvent;
            stopPopupManager.OnContinueEvent += StopPopupManager_OnContinueEvent;
            stopPopupManager.OnRetryEvent += StopPopupManager_OnRetryEvent;
            // The stop popup's go-main event goes through the retire handler; both only raise
            // OnGoMainEvent.
            stopPopupManager.OnGoMainEvent += RetirePopupManager_OnGoMainEvent;

            // The retire popup reuses the stop popup's handlers, so both popups lead to the same
            // outgoing events, including the tire reset on retry.
            retirePopupManager.OnGoCollectionEvent += StopPopupManager_OnGoCollectionEvent;
            retirePopupManager.OnStageSelectEvent += StopPopupManager_OnStageSelectEvent;
            retirePopupManager.OnGoMainEvent += RetirePopupManager_OnGoMainEvent;
            retirePopupManager.OnRetryEvent += StopPopupManager_OnRetryEvent;

            clearPopupManager.OnStageSelectEvent += StopPopupManager_OnStageSelectEvent;
            clearPopupManager.OnRetryEvent += StopPopupManager_OnRetryEvent;
            clearPopupManager.OnNextStageEvent += ClearPopupManager_OnNextStageEvent;
            clearPopupManager.OnAdRewardEvent += ClearPopupManager_OnAdRewardEvent;
            clearPopupManager.OnMiniBoxOpenEvent += ClearPopupManager_OnMiniBoxOpenEvent;
            clearPopupManager.Init();


            mapItemManager.OnMapViewEvent += MapItemManager_OnMapViewEvent;

            lightManager.Init();
            lightManager.OnCompleteEvent += LightManager_OnCompleteEvent;
            lightManager.OnLightOffCompleteEvent += LightManager_OnLightOffCompleteEvent;

            ExtractCancelBtn.OnClickEvent += ExtractCancelBtn_OnClickEvent;

            CarUseBtn1.OnClickEvent += CarUseBtn1_OnClickEvent;
            CarUseBtn2.OnClickEvent += CarUseBtn2_OnClickEvent;
            BoxMoreBtn1.OnClickEvent += BoxMoreBtn1_OnClickEvent;
            BoxMoreBtn2.OnClickEvent += BoxMoreBtn2_OnClickEvent;
            OkBtn1.OnClickEvent += OkBtn1_OnClickEvent;
            OkBtn2.OnClickEvent += OkBtn2_OnClickEvent;
            OkBtn3.OnClickEvent += OkBtn3_OnClickEvent;
            OkBtn4.OnClickEvent += OkBtn4_OnClickEvent;

            ChapterClearBtn.OnClickEvent += ChapterClearBtn_OnClickEvent;
            ChapterCarUseBtn.OnClickEvent += ChapterCarUseBtn_OnClickEvent;

            timeoverAniManager.OnAniCompleteEvent += TimeoverAniManager_OnAniCompleteEvent;

            // Every popup, overlay and extract view starts hidden; the Show and Set methods below
            // open them later.
            timeoverAniManager.Hide();
            stopPopupManager.Close();
            retirePopupManager.Close();
            clearPopupManager.Close();
            titleManager.Hide();
            goldManager.Hide();
            extractView.SetActive(false);
            ExtractCancelBtn.Hide();
        }

        /// <summary>
        /// Hides the timer-over animation first, then passes completion on.
        /// </summary>
        void TimeoverAniManager_OnAniCompleteEvent()
        {
            timeoverAniManager.Hide();
            if (OnTimerAniCompleteEvent != null)
                OnTimerAniCompleteEvent();
        }

        public void ShowTimeover()
        {
            timeoverAniManager.Show();
        }

        /// <summary>
        /// For a Screen Space - Camera or World Space canvas, Unity uses worldCamera to place and
        /// raycast the UI.
        /// </summary>
        public void SetCamera(Camera cam)
        {
            UICanvas.worldCamera = cam;
        }

        /// <summary>
        /// Picks the chapter reward model from CommonState.StageStyle; for example, KITCHEN gives
        /// "Car40". Any other style leaves carModel empty, so nothing is saved and OnCarChangeEvent
        /// is skipped. OnChapterClearEvent is raised in every case.
        /// </summary>
        void ChapterCarUseBtn_OnClickEvent()
        {
            string carModel = string.Empty;
            switch (CommonState.StageStyle)
            {
                case CommonData.STAGE_STYLE.DESK:
                    carModel = "Car29";
                    break;
                case CommonData.STAGE_STYLE.KITCHEN:
                    carModel = "Car40";
                    break;
                case CommonData.STAGE_STYLE.GROUND:
                    carModel = "Car50";
                    break;
                case CommonData.STAGE_STYLE.BEACH:
                    carModel = "Car58";
                    break;
            }
            if (!string.Empty.Equals(carModel))
            {
                PlayerDataManager.Instance.CarModel = carModel;
                PlayerDataManager.Instance.Save();

                if (OnCarChangeEvent != null)
                    OnCarChangeEvent();
            }

            if (OnChapterClearEvent != null)
                OnChapterClearEvent();
        }

        /// <summary>
        /// Fills each labeled Text from CommonLanguage. Several labels share one word: every
        /// extract panel's confirm label and the chapter confirm label use EXTRACT_CONFIRM, and the
        /// use labels use EXTRACT_USE.
        /// </summary>
        void SetLanguage()
        {
            CommonLanguage.Instance.SetText(ExtractCancelText , CommonLanguage.WORD.CANCEL);
            CommonLanguage.Instance.SetText(ExtractFullUseText, CommonLanguage.WORD.EXTRACT_USE);
            CommonLanguage.Instance.SetText(ExtractFullMoreText, CommonLanguage.WORD.EXTRACT_MORE);
            CommonLanguage.Instance.SetText(ExtractFullConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(ExtractUseUseText, CommonLanguage.WORD.EXTRACT_USE);
            CommonLanguage.Instance.SetText(ExtractUseConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(ExtractMoreMoreText, CommonLanguage.WORD.EXTRACT_MORE);
            CommonLanguage.Instance.SetText(ExtractMoreConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(ExtractCompleteConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(ChapterConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(ChapterUseText, CommonLanguage.WORD.EXTRACT_USE);
            
            CommonLanguage.Instance.SetText(AlreadyHasText, CommonLanguage.WORD.EXTRACT_ALREADY_HAS);
            CommonLanguage.Instance.SetText(PauseTitleText, CommonLanguage.WORD.SINGLE_PAUSE_TITLE);
            CommonLanguage.Instance.SetText(RetireTitleText, CommonLanguage.WORD.SINGLE_RETIRE_TITLE);
            
            CommonLanguage.Instance.SetText(AlreadyHasText, CommonLanguage.WORD.EXTRACT_ALREADY_HAS);
            CommonLanguage.Instance.SetText(SkipText, CommonLanguage.WORD.SKIP);
        }

        void ChapterClearBtn_OnClickEvent()
        {
            if (OnChapterClearEvent != null)
                OnChapterClearEvent();
        }

        /// <summary>
        /// The clear popup's mini box button goes out as the pay-extract event.
        /// </summary>
        void ClearPopupManager_OnMiniBoxOpenEvent()
        {
            if (OnPayExtractMiniBoxEvent != null)
                OnPayExtractMiniBoxEvent();
        }

        /// <summary>
        /// All four OK buttons close the extract view through BoxCloseEvent.
        /// </summary>
        void OkBtn4_OnClickEvent()
        {
            BoxCloseEvent();
        }

        void OkBtn3_OnClickEvent()
        {
            BoxCloseEvent();
        }

        void OkBtn2_OnClickEvent()
        {
            BoxCloseEvent();
        }

        void OkBtn1_OnClickEvent()
        {
            BoxCloseEvent();
        }

        /// <summary>
        /// Both "more" buttons ask for another extraction through onOnceMore.
        /// </summary>
        void BoxMoreBtn2_OnClickEvent()
        {
            onOnceMore();
        }

        void BoxMoreBtn1_OnClickEvent()
        {
            onOnceMore();
        }

        /// <summary>
        /// Both car-use buttons share onCarUse.
        /// </summary>
        void CarUseBtn2_OnClickEvent()
        {
            onCarUse();
        }

        void CarUseBtn1_OnClickEvent()
        {
            onCarUse();
        }

        /// <summary>
        /// Saves the model code kept from the last ShowExtractView as the player's car and raises
        /// OnCarChangeEvent before closing. If ShowExtractView has not run yet, carModelCode is
        /// still null at this point.
        /// </summary>
        void onCarUse()
        {
            PlayerDataManager.Instance.CarModel = carModelCode;
            PlayerDataManager.Instance.Save();

            if (OnCarChangeEvent != null)
                OnCarChangeEvent();

            BoxCloseEvent();

        }
        /// <summary>
        /// Hides the extract view like BoxCloseEvent does, but raises OnExtractOnceMoreEvent
        /// instead of OnBoxViewCloseEvent.
        /// </summary>
        void onOnceMore()
        {
            extractView.SetActive(false);

            if (OnExtractOnceMoreEvent != null)
                OnExtractOnceMoreEvent();
        }

        /// <summary>
        /// Cancel also hides its own button, whose visibility is otherwise set by
        /// SetBoxCancelButtonVisible and BoxOpenStart.
        /// </summary>
        void ExtractCancelBtn_OnClickEvent()
        {
            extractView.SetActive(false);
            ExtractCancelBtn.Hide();

            if (OnExtractCancelEvent != null)
                OnExtractCancelEvent();
        }

        void MapItemManager_OnMapViewEvent()
        {
            if (OnMapItemUseEvent != null)
                OnMapItemUseEvent();
        }



        /// <summary>
        /// Shared close path for the OK and car-use buttons: hides the view, then raises
        /// OnBoxViewCloseEvent.
        /// </summary>
        public void BoxCloseEvent()
        {
            extractView.SetActive(false);

            if (OnBoxViewCloseEvent != null)
                OnBoxViewCloseEvent();
        }

        /// <summary>
        /// Stores carModel for a later car-use click, shows the car name, and shows the
        /// already-owned panel only when isNewCar is false. It then turns on one result panel
        /// chosen by box type and isUsed, but never turns the others off; ReleaseBoxView clears all
        /// four. A boxType other than FREE or PAY turns on no panel.
        /// </summary>
        public void ShowExtractView(string carName , string carModel, bool isNewCar , bool isUsed , CommonData.MINIBOX_TYPE boxType)
        {
            carModelCode = carModel;

            extractCarName.text = carName;
            extractView.SetActive(true);
            if (!isNewCar)
            {
                ExtractAlreadyHasView.SetActive(true);
            }
            else
            {
                ExtractAlreadyHasView.SetActive(false);
            }

            // FREE: an unused result shows the use panel and a used one shows the complete panel.
            switch (boxType)
            {
                case CommonData.MINIBOX_TYPE.FREE:
                    if (!isUsed)
                    {
                        ExtractUseView.SetActive(true);
                    }
                    else
                    {
                        ExtractCompleteView.SetActive(true);
                    }
                    break;
                // PAY: PayCheck(500) decides. pay with !isUsed shows the full panel, and pay with
                // isUsed shows the more panel. Without pay it falls back to the same choice as
                // FREE.
                case CommonData.MINIBOX_TYPE.PAY:
                    bool pay = PlayerDataManager.Instance.PayCheck(500);
                    if (pay && !isUsed)
                    {
                        ExtractFullView.SetActive(true);
                    }
                    else if (pay)
                    {
                        ExtractMoreView.SetActive(true);
                    }
                    else if (!isUsed)
                    {
                        ExtractUseView.SetActive(true);
                    }
                    else
                    {
                        ExtractCompleteView.SetActive(true);
                    }
                    break;
            }

            // Raised after the panels are set, whichever branch ran.
            if (OnExtractUIViewCompleteEvent != null)
                OnExtractUIViewCompleteEvent();
        }

        public void SetMapItemVisible(bool isShow)
        {
            mapItemView.SetActive(isShow);
        }

        /// <summary>
        /// Plays the box sound only when CHAPTER_CLEAR is not set and EFFECTState is on. The
        /// completion event is raised in either case.
        /// </summary>
        void LightManager_OnCompleteEvent()
        {
            if (!CommonState.CHAPTER_CLEAR)
            {
                if (CommonState.EFFECTState)
                {
                    boxSound.Play();
                }
            }
            if (OnLightCompleteEvent != null)
                OnLightCompleteEvent();
        }

        void LightManager_OnLightOffCompleteEvent()
        {
            if (OnLightOffCompleteEvent != null)
                OnLightOffCompleteEvent();
        }

        public void SetLight(bool isOn)
        {
            if (isOn)
            {
                lightManager.On();
            }
            else
            {
                lightManager.Off();
            }
        }

        public void ShowTitle(string t)
        {
            titleManager.Show(t);
        }
        public void HideTitle()
        {
            titleManager.Hide();
        }

        public void setGameViewDisplay(bool isShow)
        {
            gameView.SetActive(isShow);
        }

        void ClearPopupManager_OnAdRewardEvent()
        {
            if (OnADEvent != null)
                OnADEvent();
        }

        void ClearPopupManager_OnNextStageEvent()
        {
            if (OnNextStageEvent != null)
                OnNextStageEvent();
        }

        void RetirePopupManager_OnGoMainEvent()
        {
            if (OnGoMainEvent != null)
                OnGoMainEvent();
        }

        /// <summary>
        /// Resets the tire display before raising the retry event, so no tire shows as collected
        /// when the stage restarts.
        /// </summary>
        void StopPopupManager_OnRetryEvent()
        {
            InitTire();

            if (OnRetryEvent != null)
                OnRetryEvent();
        }

        /// <summary>
        /// Continuing from the stop popup goes through OnContinue, so the saved play state is
        /// restored.
        /// </summary>
        void StopPopupManager_OnContinueEvent()
        {
            OnContinue();
        }

        void StopPopupManager_OnStageSelectEvent()
        {
            if (OnStageSelectEvent != null)
                OnStageSelectEvent();
        }

        void StopPopupManager_OnGoCollectionEvent()
        {
            if (OnGoCollectionEvent != null)
                OnGoCollectionEvent();
        }

        /// <summary>
        /// Passes the controller's rotate value unchanged to subscribers; the down handler below
        /// does the same.
        /// </summary>
        void ControllerManager_OnUpEvent(ControllerManager.ROTATE r)
        {
            if (OnControllerUpEvent != null)
                OnControllerUpEvent(r);
        }

        void ControllerManager_OnDownEvent(ControllerManager.ROTATE r)
        {
            if (OnControllerDownEvent != null)
                OnControllerDownEvent(r);
        }

        public void UpdateGaugge()
        {
            gaugeManager.UpdateGauge();
        }

        /// <summary>
        /// Saves the current play state before setting PAUSE so OnContinue can put it back. The
        /// stop popup shown here is closed only by OnReleasePauseView.
        /// </summary>
        public void OnPause()
        {
            oldState = CommonState.PlayState;
            CommonState.PlayState = CommonData.GAME_STATE.PAUSE;

            stopPopupManager.Show();

            if (OnPauseEvent != null)
                OnPauseEvent();
        }

        public void OnReleasePauseView()
        {
            stopPopupManager.Close();
        }

        /// <summary>
        /// Restores oldState and raises OnUnPauseEvent. It does not close the stop popup;
        /// OnReleasePauseView does that.
        /// </summary>
        public void OnContinue()
        {
            CommonState.PlayState = oldState;

            if (OnUnPauseEvent != null)
                OnUnPauseEvent();
        }

        /// <summary>
        /// Unlike a retry from a popup, this raises OnRetryEvent without resetting the tire
        /// display.
        /// </summary>
        public void OnRestart()
        {
            Debug.Log("다시시작..");

            if (OnRetryEvent != null)
                OnRetryEvent();
        }

        public void OnStage()
        {
            if (OnStageSelectEvent != null)
                OnStageSelectEvent();
        }


        /// <summary>
        /// Starts OnClearProc, which waits partway through, so this call returns at once.
        /// </summary>
        public void OnClear(CommonData.SCORE score, int coin, bool clearView, bool usedADReward)
        {
            StartCoroutine(OnClearProc(score, coin, clearView, usedADReward));
        }

        /// <summary>
        /// Fills the title, message and car text for the stage style, then shows the chapter view.
        /// With NONE or any other style, the texts keep their previous values but the view is still
        /// shown.
        /// </summary>
        public void SetChapterClear(bool isShow, CommonData.STAGE_STYLE stageStyle = CommonData.STAGE_STYLE.NONE)
        {
            if (isShow)
            {
                switch (stageStyle)
                {
                    case CommonData.STAGE_STYLE.DESK :
                        CommonLanguage.Instance.SetText(ClearTitleText, CommonLanguage.WORD.STAGE_CLEAR_DESK_TITLE);
                        CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.STAGE_CLEAR_DESK_MESSAGE);
                        CommonLanguage.Instance.SetText(CarTitleText, CommonLanguage.WORD.STAGE_CLEAR_DESK_CAR);
                        break;
                    case CommonData.STAGE_STYLE.KITCHEN:
                        CommonLanguage.Instance.SetText(ClearTitleText, CommonLanguage.WORD.STAGE_CLEAR_TABLE_TITLE);
                        CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.STAGE_CLEAR_TABLE_MESSAGE);
                        CommonLanguage.Instance.SetText(CarTitleText, CommonLanguage.WORD.STAGE_CLEAR_TABLE_CAR);
                        break;
                    case CommonData.STAGE_STYLE.GROUND:
                        CommonLanguage.Instance.SetText(ClearTitleText, CommonLanguage.WORD.STAGE_CLEAR_GROUND_TITLE);
                        CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.STAGE_CLEAR_GROUND_MESSAGE);
                        CommonLanguage.Instance.SetText(CarTitleText, CommonLanguage.WORD.STAGE_CLEAR_GROUND_CAR);
                        break;
                    case CommonData.STAGE_STYLE.BEACH:
                        CommonLanguage.Instance.SetText(ClearTitleText, CommonLanguage.WORD.STAGE_CLEAR_BEACH_TITLE);
                        CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.STAGE_CLEAR_BEACH_MESSAGE);
                        CommonLanguage.Instance.SetText(CarTitleText, CommonLanguage.WORD.STAGE_CLEAR_BEACH_CAR);
                        break;
                }

                ChapterClearView.SetActive(true);
            }
            else
            {
                ChapterClearView.SetActive(false);
            }
        }


        /// <summary>
        /// Picks the ad reward type, starts the coin animation alongside, and sets the coin and
        /// reward state at once. SetReward gets the inverse of usedADReward, so an already-used ad
        /// reward turns the reward off. After 0.05 s it applies the ad-reward flag, and it shows
        /// the clear popup only when clearView is true.
        /// </summary>
        IEnumerator OnClearProc(CommonData.SCORE score, int coin, bool clearView, bool usedADReward)
        {
            CommonState.adRewardType = CommonUtil.GetReward();
            StartCoroutine(AddCoinProc(coin));
            clearPopupManager.setCoin(coin);
            clearPopupManager.SetReward(!usedADReward);

            yield return new WaitForSeconds(0.05f);

            clearPopupManager.ADReward(usedADReward);

            if (clearView)
            {
                SetClearViewVisible(true);
            }      

        }

        /// <summary>
        /// Shows the gold view, waits 0.05 s, then plays the coin-add animation for coin.
        /// </summary>
        IEnumerator AddCoinProc(int coin)
        {
            goldManager.Show();

            yield return new WaitForSeconds(0.05f);
            goldManager.AddCoinPlay(coin, 10);
        }

        public void SetClearViewVisible(bool isShow)
        {
            if (isShow)
            {
                clearPopupManager.Show();
            }
            else
            {
                clearPopupManager.Close();
            }
        }

        public void OnRetire()
        {
            retirePopupManager.Show();
        }

        /// <summary>
        /// Formats with one decimal place and an m suffix; for example, 12.34 shows as "12.3m".
        /// </summary>
        public void DisplayDistance(float dis)
        {
            distanceDisplay.text = string.Format("{0:F1}m", dis);
        }

        /// <summary>
        /// Zero turns tire use off. Any other count, negatives included, turns it on and resets the
        /// tire display; the count itself is not passed on.
        /// </summary>
        public void SetTotalTire(int c)
        {
            if (c == 0)
            {
                useTire = false;
            }
            else
            {
                useTire = true;

                tireManager.InitTire();
            }
        }

        /// <summary>
        /// Resets the display only while tires are in use, so a retry on a tire-free stage leaves
        /// it alone.
        /// </summary>
        public void InitTire()
        {
            if (useTire)
            {
                tireManager.InitTire();
            }
        }

        /// <summary>
        /// Registers one hit on the tire display, and only while it is visible.
        /// </summary>
        public void AddTireCount(int ht, int tt)
        {
            if (tireManager.IsVisible)
            {
                tireManager.TireHit();
            }
        }

        public void SetController(bool isShow)
        {
            controllerManager.SetVisible(isShow);
        }

        /// <summary>
        /// Moves from the clear popup to the box screen by closing the popup and hiding the
        /// distance view.
        /// </summary>
        public void SetBoxView()
        {
            clearPopupManager.Close();
            SetDistanceVisible(false);
        }

        public void SetDistanceVisible(bool isShow)
        {
            DistanceView.SetActive(isShow);
        }

        public void SetBoxCancelButtonVisible(bool isShow)
        {
            if (isShow)
            {
                ExtractCancelBtn.Show();
            }
            else
            {
                ExtractCancelBtn.Hide();
            }
        }

        public void SetGoldVisible(bool isShow)
        {
            if (isShow)
            {
                goldManager.Show();
            }
            else
            {
                goldManager.Hide();
            }
        }

        public void AddCoin(int c)
        {
            goldManager.AddCoinPlay(c, 10);
        }

        /// <summary>
        /// Leaves the box screen: reapplies the ad-reward flag, reopens the clear popup, hides
        /// gold, and turns off all four extract result panels that ShowExtractView may have left
        /// on.
        /// </summary>
        public void ReleaseBoxView(bool usedADReward)
        {
            clearPopupManager.ADReward(usedADReward);
            clearPopupManager.Show();
            goldManager.Hide();
            SetExtractUIVisible(false);

        }

        public void SetRewardVisible(bool isShow)
        {
            clearPopupManager.SetRewardVisible(isShow);
        }

        /// <summary>
        /// Coins added depend only on the multiplier: 2 adds 100 and 4 adds 400. Any other value
        /// animates 0.
        /// </summary>
        public void ADRewardDoubleCoin(int times)
        {
            clearPopupManager.SetReward(false);
            clearPopupManager.SetDoubleCoin(times);
            int addCoin = 0;
            switch (times)
            {
                case 2:
                    addCoin = 100;
                    break;
                case 4:
                    addCoin = 400;
                    break;
            }

            goldManager.AddCoinPlay(addCoin, 10);
        }

        /// <summary>
        /// Turning bird view on hides map items, tires, game view and distance. Turning it off
        /// restores the tire view only when useTire is set, the same rule SetTireVisible follows.
        /// </summary>
        public void SetBirdViewMode(bool isOn)
        {
            if (isOn)
            {
                mapItemView.SetActive(false);
                tireManager.SetVisible(false);
                gameView.SetActive(false);
                SetDistanceVisible(false);
            }
            else
            {
                mapItemView.SetActive(true);
                gameView.SetActive(true);
                SetDistanceVisible(true);
                if (useTire)
                {
                    tireManager.SetVisible(true);
                }
            }
        }

        public void OnSkipClick()
        {
            if (OnSkipEvent != null)
                OnSkipEvent();
        }

        public void SetSkipVisible(bool isShow)
        {
            skipBtn.SetActive(isShow);
        }

        public void SetPauseVisible(bool isShow)
        {
            pauseBtn.SetActive(isShow);
        }

        /// <summary>
        /// activeSelf is the button's own flag, so this returns true even when a parent object is
        /// inactive.
        /// </summary>
        public bool IsPauseShow()
        {
            return pauseBtn.activeSelf;
        }

        /// <summary>
        /// With useTire off, the tire view is hidden whatever isShow says.
        /// </summary>
        public void SetTireVisible(bool isShow)
        {
            if (useTire)
            {
                if (isShow)
                { 
                    tireManager.SetVisible(true);
                }
                else
                {
                    tireManager.SetVisible(false);
                }
            }
            else
            { 
                tireManager.SetVisible(false);
            }
        }

        public void BoxOpenStart()
        {
            SetBoxCancelButtonVisible(false);
        }

        IEnumerator BoxOpenStartProc()
        {
            SetBoxCancelButtonVisible(false);

            yield return new WaitForSeconds(0.5f);

            goldManager.FadeOut();
        }

        public void PayCoin(int coin)
        {
            goldManager.PayCoin(coin, 100);
        }

        /// <summary>
        /// Sets all four result panels together, so passing true shows every one at once;
        /// ShowExtractView is the path that turns on a single panel.
        /// </summary>
        public void SetExtractUIVisible(bool isShow)
        {
            ExtractFullView.SetActive(isShow);
            ExtractUseView.SetActive(isShow);
            ExtractMoreView.SetActive(isShow);
            ExtractCompleteView.SetActive(isShow);
        }

        public void SetMiniBoxButtonPosition(bool usedADReward)
        {
            clearPopupManager.SetMiniBoxPosition(usedADReward);
        }

        /// <summary>
        /// A show request with null or empty text becomes a hide. Text of 60 or more characters
        /// gets font size 35 and shorter text gets 40; for example, a 75-character tip uses 35.
        /// Hiding leaves the previous text and size on TipText.
        /// </summary>
        public void SetTipVisible(bool isShow , string str = null)
        { 
            if(isShow)
            {
                if (str != null && !string.Empty.Equals(str))
                {
                    if (str.Length >= 60)
                    {
                        TipText.fontSize = 35;   
                    }
                    else
                    {
                        TipText.fontSize = 40;
                    }
                    TipText.text = str; 
                }
                else
                {
                    isShow = false;
                }
            }

            TipView.SetActive(isShow);
        }
    }
}

using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Game;
using SelvaTec.Player;

namespace SelvaTec.Shop.UI
{
    /// <summary>
    /// The shop scene's UI: the shop screen (back, car info and its buttons, gold drive, bonus box,
    /// ad removal, ad reward), the prize-box overlays (cancel, light, drawn car name, result
    /// buttons) and the achievement reward popup. It turns the buttons and child parts into its own
    /// events, so ShopManager subscribes here and never to the parts.
    /// </summary>
    public class ShopUIManager : MonoBehaviour
    {
        /// <summary>
        /// Which layer of the shop UI is up; ShopManager's back key reads it through State.
        /// </summary>
        public enum ShopUIState
        {
            NONE,
            NO_AD,
            BOX,
            BOX_COMPLETE,
        }

        public delegate void ShopUIManagerDelegate();
        public delegate void ShopUIManagerCarDelegate(string carModel);

        public event ShopUIManagerDelegate OnBackEvent;
        public event ShopUIManagerDelegate OnSelectedEvent;
        public event ShopUIManagerDelegate OnIAPEvent;
        public event ShopUIManagerDelegate OnCoinPurchaseEvent;
        public event ShopUIManagerDelegate OnGoldDriveEvent;
        public event ShopUIManagerDelegate OnNoADEvent;
        public event ShopUIManagerDelegate OnNoAdPurchaseEvent;
        public event ShopUIManagerDelegate OnNoADCancelEvent;
        public event ShopUIManagerDelegate OnBonusExtractEvent;
        public event ShopUIManagerDelegate OnBoxPayCheckEvent;
        public event ShopUIManagerDelegate OnExtractCancelEvent;
        public event ShopUIManagerDelegate OnLightOnCompleteEvent;
        public event ShopUIManagerDelegate OnLightOffCompleteEvent;
        public event ShopUIManagerDelegate OnAchievementPopupOpenEvent;
        public event ShopUIManagerDelegate OnAchievementPopupCloseEvent;

        public event ShopUIManagerCarDelegate OnExtractCompleteEvent;
        public event ShopUIManagerCarDelegate OnExtractOnceMoreEvent;
        public event ShopUIManagerCarDelegate OnUnlockCarEvent;

        /// <summary>
        /// The box price; the same 500 ShopManager charges and checks.
        /// </summary>
        private const int BOX_PRICE = 500;

        /// <summary>
        /// The cars that AddRewardAchievement grants (PlayerData); ShopManager lists the same models
        /// as its shadow cars.
        /// </summary>
        private static readonly string[] AchievementRewardCars = new string[] {
            "Car10", "Car19", "Car29", "Car32", "Car40", "Car50", "Car51", "Car52", "Car53", "Car54", "Car58"
        };

        [Header("Parts")]
        public GoldManager goldManager;
        public ShopLightCoverManager lightManager;
        public ShopExtractNameManager extractNameManager;
        public AchievementPopupManager achievementPopup;
        public ADShopRewardManager adRewardManager;
        public CarAbilityManager abilityManager;

        [Header("Shop")]
        public UIButton backBtn;
        public UIButton selectBtn;
        public UIButton iapBtn;
        public UIButton coinPurchaseBtn;
        public UIButton goldDriveBtn;
        public UIButton bonusBtn;
        public Text bonusCountText;
        public Text carCountText;
        public GameObject perfactView;
        public GameObject starView;

        [Header("NoAD")]
        public UIButton noAdBtn;
        public GameObject noAdView;
        public UIButton noAdPurchaseBtn;
        public UIButton noAdCancelBtn;

        [Header("Box")]
        public UIButton boxCancelBtn;
        public GameObject alreadyHasView;
        public GameObject extractView;
        public UIButton extractConfirmBtn;
        public UIButton extractOnceMoreBtn;

        [Header("언어")]
        public Text selectText;
        public Text bonusText;
        public Text noAdPurchaseText;
        public Text noAdCancelText;
        public Text boxCancelText;
        public Text alreadyHasText;
        public Text extractConfirmText;
        public Text extractOnceMoreText;

        private ShopUIState state = ShopUIState.NONE;

        /// <summary>
        /// False while the box screen replaces the shop screen, so that unlocks and counter
        /// updates made meanwhile do not bring shop buttons back over the box.
        /// </summary>
        private bool isShopViewVisible = true;

        // The shown car as last given to UpdateCarInfo; it decides which car buttons show.
        private bool carPurchased;
        private bool carBuyable;

        private bool isADFree;

        private int carCount;
        private int totalCarCount;

        // The car drawn from the current box; empty for a coin prize.
        private string extractCarModel = string.Empty;
        private bool isPayBox;

        #region INIT
        /// <summary>
        /// Must run before any other member: sets the labels, hooks the parts and buttons and hides
        /// every box overlay and popup. Calling it twice would raise every event twice.
        /// </summary>
        public void Init()
        {
            SetLanguage();

            // Initialized before its completion handlers are attached, as in the game UI.
            lightManager.Init();
            lightManager.OnCompleteEvent += LightManager_OnCompleteEvent;
            lightManager.OnLightOffCompleteEvent += LightManager_OnLightOffCompleteEvent;

            achievementPopup.Init();
            achievementPopup.OnOpenEvent += AchievementPopup_OnOpenEvent;
            achievementPopup.OnClosedEvent += AchievementPopup_OnClosedEvent;

            abilityManager.Init();

            adRewardManager.OnRewardEvent += AdRewardManager_OnRewardEvent;

            backBtn.OnClickEvent += BackBtn_OnClickEvent;
            selectBtn.OnClickEvent += SelectBtn_OnClickEvent;
            iapBtn.OnClickEvent += IapBtn_OnClickEvent;
            coinPurchaseBtn.OnClickEvent += CoinPurchaseBtn_OnClickEvent;
            goldDriveBtn.OnClickEvent += GoldDriveBtn_OnClickEvent;
            bonusBtn.OnClickEvent += BonusBtn_OnClickEvent;

            noAdBtn.OnClickEvent += NoAdBtn_OnClickEvent;
            noAdPurchaseBtn.OnClickEvent += NoAdPurchaseBtn_OnClickEvent;
            noAdCancelBtn.OnClickEvent += NoAdCancelBtn_OnClickEvent;

            boxCancelBtn.OnClickEvent += BoxCancelBtn_OnClickEvent;
            extractConfirmBtn.OnClickEvent += ExtractConfirmBtn_OnClickEvent;
            extractOnceMoreBtn.OnClickEvent += ExtractOnceMoreBtn_OnClickEvent;

            isADFree = PlayerDataManager.Instance.IsRemoveAD;

            // Everything but the shop screen starts hidden. The popup is hidden directly, not
            // through Close, so no close event reaches ShopManager before its list exists.
            lightManager.gameObject.SetActive(false);
            achievementPopup.gameObject.SetActive(false);
            noAdView.SetActive(false);
            boxCancelBtn.Hide();
            SetExtractUIVisible(false);

            state = ShopUIState.NONE;
            ShowUI();

            checkAchievement();
        }

        private void SetLanguage()
        {
            CommonLanguage.Instance.SetText(selectText, CommonLanguage.WORD.EXTRACT_USE);
            CommonLanguage.Instance.SetText(bonusText, CommonLanguage.WORD.STAGE_OPEN_BOX);
            CommonLanguage.Instance.SetText(noAdPurchaseText, CommonLanguage.WORD.OK);
            CommonLanguage.Instance.SetText(noAdCancelText, CommonLanguage.WORD.CANCEL);
            CommonLanguage.Instance.SetText(boxCancelText, CommonLanguage.WORD.CANCEL);
            CommonLanguage.Instance.SetText(alreadyHasText, CommonLanguage.WORD.EXTRACT_ALREADY_HAS);
            CommonLanguage.Instance.SetText(extractConfirmText, CommonLanguage.WORD.EXTRACT_CONFIRM);
            CommonLanguage.Instance.SetText(extractOnceMoreText, CommonLanguage.WORD.EXTRACT_MORE);
        }
        #endregion

        #region State
        public ShopUIState State
        {
            get { return state; }
        }
        #endregion

        #region Show Hide
        /// <summary>
        /// Back from the gold drive: the balance may have changed, and rewards may be waiting.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);
            goldManager.UpdateView();
            UpdateBonusCount();
            checkAchievement();
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the shop screen: back, car info and count, the shown car's buttons, gold drive,
        /// the bonus box (when there is one) and ad removal (until bought).
        /// </summary>
        public void ShowUI()
        {
            setShopViewVisible(true);
        }

        /// <summary>
        /// Hides the shop screen for the box screen. Gold, perfect and star counters are switched
        /// by their own calls, and the ad reward button is left alone because deactivating it would
        /// stop its countdown for good.
        /// </summary>
        public void HideUI()
        {
            setShopViewVisible(false);
        }

        private void setShopViewVisible(bool isShow)
        {
            isShopViewVisible = isShow;

            backBtn.Visible(isShow);
            goldDriveBtn.Visible(isShow);
            abilityManager.gameObject.SetActive(isShow);
            carCountText.gameObject.SetActive(isShow);
            noAdBtn.Visible(isShow && !isADFree);

            UpdateBonusCount();
            updateCarButtons();
        }

        public void SetGoldManagerVisible(bool isShow)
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

        public void SetPerfactVisible(bool isShow)
        {
            perfactView.SetActive(isShow);
        }

        public void SetStarVisible(bool isShow)
        {
            starView.SetActive(isShow);
        }
        #endregion

        #region Car Info
        /// <summary>
        /// Shows the car on display: name and gauges, then its buttons. Owned gives select;
        /// not owned but buyable gives the in-app and coin purchase buttons; otherwise none, and the
        /// ability panel shows how the car is won.
        /// </summary>
        public void UpdateCarInfo(CarManager carManager, bool isPurchased, bool isBuyable)
        {
            abilityManager.UpdateCarInfo(carManager, isPurchased, isBuyable);

            carPurchased = isPurchased;
            carBuyable = isBuyable;
            updateCarButtons();
        }

        /// <summary>
        /// The car on display has just been unlocked: its purchase buttons give way to select.
        /// </summary>
        public void setSelectView()
        {
            carPurchased = true;
            updateCarButtons();
        }

        /// <summary>
        /// A car other than the one on display has been unlocked: the display's own buttons are
        /// redrawn from its last state, which that unlock does not change.
        /// </summary>
        public void setClearView()
        {
            updateCarButtons();
        }

        private void updateCarButtons()
        {
            bool canBuy = isShopViewVisible && !carPurchased && carBuyable;

            selectBtn.Visible(isShopViewVisible && carPurchased);
            iapBtn.Visible(canBuy);
            coinPurchaseBtn.Visible(canBuy);
        }

        /// <summary>
        /// The number of cars owned, shown with the total as "owned/total".
        /// </summary>
        public void SetCarCount(int c)
        {
            carCount = c;
            updateCarCount();
        }

        public void SetTotalCarCount(int c)
        {
            totalCarCount = c;
            updateCarCount();
        }

        private void updateCarCount()
        {
            carCountText.text = string.Format("{0}/{1}", carCount, totalCarCount);
        }
        #endregion

        #region Gold
        public void UpdateGoldView()
        {
            goldManager.UpdateView();
        }

        /// <summary>
        /// Charges c coins with the counting-down display; false, and nothing charged, when the
        /// balance is short.
        /// </summary>
        public bool PayCoin(int c)
        {
            return goldManager.PayCoin(c, 100);
        }

        /// <summary>
        /// c is the gold earned, or -1 when the ad could not be shown. The coins are saved at once
        /// (AddCoinPlay stores them before counting up), so the box button check that follows sees
        /// the new balance.
        /// </summary>
        private void AdRewardManager_OnRewardEvent(int c)
        {
            if (c > 0)
            {
                // The count-up runs on the gold view, which cannot run it while hidden.
                if (goldManager.gameObject.activeInHierarchy)
                {
                    goldManager.AddCoinPlay(c);
                }
                else
                {
                    goldManager.AddCoin(c);
                }

                if (OnBoxPayCheckEvent != null)
                    OnBoxPayCheckEvent();
            }
            else
            {
                AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE),
                    CommonLanguage.Instance.Message(CommonLanguage.WORD.COMMON_NOT_READY_AD));
            }
        }
        #endregion

        #region Bonus
        /// <summary>
        /// Shows the number of bonus boxes waiting; the bonus button shows only when there is one
        /// and the shop screen is up.
        /// </summary>
        public void UpdateBonusCount()
        {
            int count = PlayerDataManager.Instance.BonusCount;
            bool isShow = isShopViewVisible && count > 0;
            bonusCountText.text = count.ToString();
            bonusCountText.gameObject.SetActive(isShow);
            bonusBtn.Visible(isShow);
        }

        private void BonusBtn_OnClickEvent()
        {
            if (OnBonusExtractEvent != null)
                OnBonusExtractEvent();
        }
        #endregion

        #region Buttons
        private void BackBtn_OnClickEvent()
        {
            if (OnBackEvent != null)
                OnBackEvent();
        }

        private void SelectBtn_OnClickEvent()
        {
            if (OnSelectedEvent != null)
                OnSelectedEvent();
        }

        private void IapBtn_OnClickEvent()
        {
            if (OnIAPEvent != null)
                OnIAPEvent();
        }

        private void CoinPurchaseBtn_OnClickEvent()
        {
            if (OnCoinPurchaseEvent != null)
                OnCoinPurchaseEvent();
        }

        private void GoldDriveBtn_OnClickEvent()
        {
            if (OnGoldDriveEvent != null)
                OnGoldDriveEvent();
        }
        #endregion

        #region NoAD
        /// <summary>
        /// Ads are removed: the ad removal button goes for good and its popup closes. ShopManager
        /// hides its own popup panel and sets IsRemoveAD after this call, so the flag is kept here.
        /// </summary>
        public void SetADFree()
        {
            isADFree = true;
            noAdBtn.Hide();
            noAdView.SetActive(false);

            if (state == ShopUIState.NO_AD)
            {
                state = ShopUIState.NONE;
            }
        }

        /// <summary>
        /// Closes the ad removal popup and raises OnNoADCancelEvent, so ShopManager hides its panel
        /// and lets the list scroll again.
        /// </summary>
        public void NoAdCancel()
        {
            noAdView.SetActive(false);
            state = ShopUIState.NONE;

            if (OnNoADCancelEvent != null)
                OnNoADCancelEvent();
        }

        private void NoAdBtn_OnClickEvent()
        {
            noAdView.SetActive(true);
            state = ShopUIState.NO_AD;

            if (OnNoADEvent != null)
                OnNoADEvent();
        }

        /// <summary>
        /// The popup stays open while the store answers; SetADFree or NoAdCancel closes it.
        /// </summary>
        private void NoAdPurchaseBtn_OnClickEvent()
        {
            if (OnNoAdPurchaseEvent != null)
                OnNoAdPurchaseEvent();
        }

        private void NoAdCancelBtn_OnClickEvent()
        {
            NoAdCancel();
        }
        #endregion

        #region Box
        /// <summary>
        /// The box screen opens: nothing of the last draw stays, and the cancel button waits for
        /// SetBoxCancelBtnVisible, which ShopManager calls once the box can be touched.
        /// </summary>
        public void SetBoxState()
        {
            state = ShopUIState.BOX;
            extractCarModel = string.Empty;
            isPayBox = false;

            boxCancelBtn.Hide();
            SetExtractUIVisible(false);
        }

        /// <summary>
        /// The box was left unopened; back to the shop list.
        /// </summary>
        public void SetBoxNoneState()
        {
            state = ShopUIState.NONE;
            extractCarModel = string.Empty;
            isPayBox = false;

            boxCancelBtn.Hide();
            SetExtractUIVisible(false);
        }

        public void SetBoxCancelBtnVisible(bool isShow)
        {
            boxCancelBtn.Visible(isShow);
        }

        /// <summary>
        /// The box was touched: it can no longer be cancelled.
        /// </summary>
        public void BoxOpenStart()
        {
            SetBoxCancelBtnVisible(false);
        }

        private void BoxCancelBtn_OnClickEvent()
        {
            boxCancelBtn.Hide();

            if (OnExtractCancelEvent != null)
                OnExtractCancelEvent();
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

        private void LightManager_OnCompleteEvent()
        {
            if (OnLightOnCompleteEvent != null)
                OnLightOnCompleteEvent();
        }

        private void LightManager_OnLightOffCompleteEvent()
        {
            if (OnLightOffCompleteEvent != null)
                OnLightOffCompleteEvent();
        }

        /// <summary>
        /// Shows the name of the car drawn, with the "already owned" note for a car the player had.
        /// The model and box type are kept for the result buttons.
        /// </summary>
        public void setExtractCarName(string carModel, string carName, bool isNewCar, CommonData.MINIBOX_TYPE boxType)
        {
            extractCarModel = carModel;
            isPayBox = boxType == CommonData.MINIBOX_TYPE.PAY;

            extractNameManager.Show(carName);
            alreadyHasView.SetActive(!isNewCar);
        }

        /// <summary>
        /// A coin prize: no car name to show.
        /// </summary>
        public void SetExtractCarNameHide()
        {
            extractNameManager.Hide();
            alreadyHasView.SetActive(false);
        }

        /// <summary>
        /// The prize is on screen: shows the result buttons. "One more" is offered only after a
        /// paid car box and while another 500 can be paid; ShopManager opens the next box without
        /// a check of its own.
        /// </summary>
        public void SetBoxCompleteState()
        {
            state = ShopUIState.BOX_COMPLETE;

            extractView.SetActive(true);
            extractConfirmBtn.Show();
            extractOnceMoreBtn.Visible(isPayBox && PlayerDataManager.Instance.PayCheck(BOX_PRICE));
        }

        /// <summary>
        /// Closes the result and raises OnExtractCompleteEvent with the car drawn (empty for a
        /// coin prize). The confirm button and the back key both end here.
        /// </summary>
        public void ExtractComplete()
        {
            state = ShopUIState.NONE;
            SetExtractUIVisible(false);

            if (OnExtractCompleteEvent != null)
                OnExtractCompleteEvent(extractCarModel);
        }

        private void ExtractConfirmBtn_OnClickEvent()
        {
            ExtractComplete();
        }

        /// <summary>
        /// Closes the result and asks for another paid box; ShopManager unlocks the car drawn and
        /// opens the box screen again.
        /// </summary>
        private void ExtractOnceMoreBtn_OnClickEvent()
        {
            state = ShopUIState.BOX;
            SetExtractUIVisible(false);

            if (OnExtractOnceMoreEvent != null)
                OnExtractOnceMoreEvent(extractCarModel);
        }

        private void SetExtractUIVisible(bool isShow)
        {
            extractView.SetActive(isShow);
            if (!isShow)
            {
                extractNameManager.Hide();
                alreadyHasView.SetActive(false);
            }
        }
        #endregion

        #region Achievement
        public bool IsAchievementOpen
        {
            get { return achievementPopup.IsOpen; }
        }

        public void CloseAchievementPopup()
        {
            achievementPopup.Close();
        }

        /// <summary>
        /// Shows the next pending achievement reward one frame later, so ShopManager has finished
        /// its setup, or the popup being closed has gone, before it opens.
        /// </summary>
        private void checkAchievement()
        {
            if (PlayerDataManager.Instance.HasRewardAchievement && gameObject.activeInHierarchy)
            {
                StartCoroutine(achievementCheckProc());
            }
        }

        private IEnumerator achievementCheckProc()
        {
            yield return null;

            if (!achievementPopup.IsOpen)
            {
                achievementPopup.AchievementCheck();
            }
        }

        private void AchievementPopup_OnOpenEvent()
        {
            if (OnAchievementPopupOpenEvent != null)
                OnAchievementPopupOpenEvent();
        }

        /// <summary>
        /// The popup does not say which car it granted, so every reward car the player owns is
        /// passed on for unlocking; unlocking an unlocked car changes nothing.
        /// </summary>
        private void AchievementPopup_OnClosedEvent()
        {
            if (OnAchievementPopupCloseEvent != null)
                OnAchievementPopupCloseEvent();

            for (int i = 0, len = AchievementRewardCars.Length; i < len; i++)
            {
                string carModel = AchievementRewardCars[i];
                if (PlayerDataManager.Instance.IsPurchased(carModel) && OnUnlockCarEvent != null)
                {
                    OnUnlockCarEvent(carModel);
                }
            }

            checkAchievement();
        }
        #endregion
    }
}

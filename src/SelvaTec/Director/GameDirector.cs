/*
 * Runs one stage scene from title to result. Init attaches handlers to the UI, box, timer,
 * perfect-mark and star-animation events, then shows the stage title and starts the camera intro.
 * The base director's gameplay hooks run the play; Game_Complete turns the outcome into a retry,
 * retire, time-over or clear, and a clear becomes stars, saved progress and a result, review or
 * chapter-clear view. The shared CommonState.PlayState is written by most handlers and read by
 * OnBackKeyEvent to choose what the back key does. Mini boxes run as a chain: the box signals it
 * is ready, DirectorUpdate polls BoxTouch, a tap on the box turns on the light, the light-complete
 * handler extracts a car, and light-off sets BOX_COMPLETE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine;
using SelvaTec.Advertie;
using SelvaTec.Common;
using SelvaTec.Common.Data;
using SelvaTec.Component;
using SelvaTec.Game;
using SelvaTec.Game.UI;
using SelvaTec.Player;
using SelvaTec.Shop;

namespace SelvaTec.Director {
    /// <summary>
    /// Relies on members of GameBaseDirector that are not declared here, such as mainCam,
    /// carManager, score, haveTire, COMPLETE_TIRE, ParkZone, PitCount, gotCoin and LoadScene.
    /// </summary>
    public class GameDirector : GameBaseDirector {
        public UIManager uiManager;
        public Camera BoxCam;
        public Camera ClearCam;
        /// <summary>
        /// Its Complete event calls SetStageClear for every animation except "result_star_none", so
        /// playing that reset animation never opens the result.
        /// </summary>
        public SkeletonAnimation starSpineAni;

        /// <summary>
        /// playPerfactEffect stops and restarts these particle systems on a perfect clear.
        /// </summary>
        public ParticleSystem[] PerfectEffect;

        public TimerManager Timer;
        public PerfectMarkManager PerfectMark;

        public GameObject PerfectLight;

        public AudioSource PerfectSound;
        public AudioSource StarSound;
        public AudioSource BoxOpenSound;
        public AudioSource ClapSound;

        public GameObject RewardView;
        public BoxManager boxManager;
        public GameObject PullBackView;

        public GameObject CoinBackground;

        public GameObject ChapterClearView;
        public GameObject CarContainer;
        public ParticleSystem[] ChapterPaticle;

        public ReviewManager ReviewManager;

        /// <summary>
        /// DirectorUpdate polls for box taps only while this is TOUCH. BoxTouch sets it to COMPLETE
        /// so that a later tap cannot open the same box again.
        /// </summary>
        private CommonData.BOX_STATE boxState;
        /// <summary>
        /// Set to null before each box is shown. It gets a new Bonus only when the light-complete
        /// handler extracts a car.
        /// </summary>
        private PlayerData.Bonus extractBonus;
        /// <summary>
        /// Set by RewardAction and cleared only on retry. The box and result views take it so the
        /// ad reward button stays hidden once the reward has been given.
        /// </summary>
        private bool usedADReward = false;
        /// <summary>
        /// True only while a paid box is waiting for its tap. This lets the back key cancel the box
        /// purchase.
        /// </summary>
        private bool isCanBoxCancel = false;
        /// <summary>
        /// 다시뛰자로 조각 획득시 팁 숨김
        /// </summary>
        private bool HideTip = false;
        /// <summary>
        /// Holds Time.time from CarPlayStart until CarPlayEnd turns it into elapsed seconds. For
        /// example, a start at 12.5 and an end at 20.0 leave 7.5, which GameCompleteLog reports.
        /// </summary>
        private float playTime = 0f;
        /// <summary>
        /// Counts retries since the scene loaded or since the last completed stage. DisplayTip
        /// shows the retry tip when it reaches 5 and then sets it back to 0.
        /// </summary>
        private int retryCount = 0;
        /// <summary>
        /// Makes sure the stage tip is shown at most once per attempt. UiManager_OnRetryEvent
        /// clears it.
        /// </summary>
        private bool TipUsed = false;

        [Header("언어")]
        public SpriteRenderer TouchLabelSprite;
        public SpriteRenderer CongraturationTitleSprite;

        /// <summary>
        /// Starts the stage-stay analytics timer and hides the reward and pull-back views before
        /// the stage begins.
        /// </summary>
        protected override void FirstRun() {
            CommonAnalytics.Instance.StartStageStay();
            RewardView.SetActive(false);
            PullBackView.SetActive(false);

            SetLanguage();
        }

        /// <summary>
        /// Swaps the touch-label and congratulation sprites for the ones in the current language.
        /// </summary>
        private void SetLanguage() {
            CommonLanguage l = CommonLanguage.Instance;
            l.SetSprite(TouchLabelSprite, CommonLanguage.Image.SHOP_TOUCHBOX);
            l.SetSprite(CongraturationTitleSprite, CommonLanguage.Image.SHOP_CONGRATULATION);
        }

        /// <summary>
        /// Init calls this once. It connects every UI event to its handler, then hides the map
        /// item, pause, tire and tip widgets until Game_CountComplete or a pit retry shows them.
        /// </summary>
        private void initDirector() {
            uiManager.OnControllerDownEvent += UiManager_OnControllerDownEvent;
            uiManager.OnControllerUpEvent += UiManager_OnControllerUpEvent;
            uiManager.OnGoCollectionEvent += UiManager_OnGoCollectionEvent;
            uiManager.OnStageSelectEvent += UiManager_OnStageSelectEvent;
            uiManager.OnGoMainEvent += UiManager_OnGoMainEvent;
            uiManager.OnRetryEvent += UiManager_OnRetryEvent;
            uiManager.OnNextStageEvent += UiManager_OnNextStageEvent;
            uiManager.OnPauseEvent += UiManager_OnPauseEvent;
            uiManager.OnUnPauseEvent += UiManager_OnUnPauseEvent;
            uiManager.OnADEvent += UiManager_OnADEvent;
            uiManager.OnLightCompleteEvent += UiManager_OnLightCompleteEvent;
            uiManager.OnLightOffCompleteEvent += UiManager_OnLightOffCompleteEvent;
            uiManager.OnBoxViewCloseEvent += UiManager_OnBoxViewCloseEvent;
            uiManager.OnExtractOnceMoreEvent += UiManager_OnExtractOnceMoreEvent;
            uiManager.OnPayExtractMiniBoxEvent += UiManager_OnPayExtractMiniBoxEvent;
            uiManager.OnCarChangeEvent += UiManager_OnCarChangeEvent;
            uiManager.OnMapItemUseEvent += UiManager_OnMapItemUseEvent;
            uiManager.OnSkipEvent += UiManager_OnSkipEvent;
            uiManager.OnExtractCancelEvent += UiManager_OnExtractCancelEvent;
            uiManager.OnExtractUIViewCompleteEvent += UiManager_OnExtractUIViewCompleteEvent;
            uiManager.OnChapterClearEvent += UiManager_OnChapterClearEvent;
            uiManager.OnTimerAniCompleteEvent += UiManager_OnTimerAniCompleteEvent;

                        
            uiManager.SetMapItemVisible(false);
            uiManager.SetPauseVisible(false);
            uiManager.SetTireVisible(false);
            uiManager.SetTipVisible(false);
                        
            uiManager.Init();
        }


        
        private void UiManager_OnExtractUIViewCompleteEvent() {

        }

        private void UiManager_OnCarChangeEvent() {
            UpdateCar();
          
        }

        /// <summary>
        /// Enters the BOX state and switches to the box camera before the paid box appears. The
        /// once-more path below reuses the box view that is already open, so it only calls
        /// PayMiniBox.
        /// </summary>
        private void UiManager_OnPayExtractMiniBoxEvent() {
            CommonState.PlayState = CommonData.GAME_STATE.BOX;
            uiManager.SetCamera(BoxCam);
            PayMiniBox();
        }

        private void UiManager_OnExtractOnceMoreEvent() {
            PayMiniBox();
        }

        private void UiManager_OnExtractCancelEvent() {
            MiniBoxCancel();
        }

        /// <summary>
        /// Used by the cancel button and by the back key while a paid box waits for its tap. It
        /// returns to the RESULT state, the main camera and the result buttons without charging
        /// anything.
        /// </summary>
        private void MiniBoxCancel() {
            CommonState.PlayState = CommonData.GAME_STATE.RESULT;
            isCanBoxCancel = false;
            RewardView.SetActive(false);
            // Cancelling restores the result UI and returns to the main camera and the result
            // state.
            uiManager.ReleaseBoxView(usedADReward);
            uiManager.SetMiniBoxButtonPosition(usedADReward);
            uiManager.SetGoldVisible(true);
            uiManager.SetCamera(mainCam);
        }

        /// <summary>
        /// Hides the skip button and cuts the camera intro short.
        /// </summary>
        private void UiManager_OnSkipEvent() {
            uiManager.SetSkipVisible(false);
            CancelCameraIntro();
        }

        /// <summary>
        /// Opens the bird view and hides the pull-back marker and its tip while the map item is in
        /// use.
        /// </summary>
        private void UiManager_OnMapItemUseEvent() {
            ShowBirdView();
            DisplayPullBack(false);
        }

        /// <summary>
        /// Goes back to the result view after a box finishes. The reward button is shown again only
        /// if no ad reward has been given.
        /// </summary>
        private void UiManager_OnBoxViewCloseEvent() {
            RewardView.SetActive(false);
            uiManager.ReleaseBoxView(usedADReward);
            uiManager.SetRewardVisible(!usedADReward);
            uiManager.SetMiniBoxButtonPosition(usedADReward);
            uiManager.SetGoldVisible(true);
            uiManager.SetCamera(mainCam);
            CommonState.PlayState = CommonData.GAME_STATE.RESULT;
        }

        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription, so pressing the
        /// button again cannot grant the reward twice for one ad.
        /// </summary>
        private void UiManager_OnADEvent() {
            Debug.Log("광고..");
            RewardADManager.Instance.OnAdResultEvent -= Instance_OnAdResultEvent;
            RewardADManager.Instance.OnAdResultEvent += Instance_OnAdResultEvent;
            RewardADManager.Instance.ShowRewardedAd(RewardADManager.ADTYPE.RESULT_BONUS);
        }

        /// <summary>
        /// Only FINISH grants a reward. SKIP, FAIL and ERROR leave the state and UI unchanged.
        /// </summary>
        private void Instance_OnAdResultEvent(ADState.STATE state) {
            Debug.Log("Ad > " + state);
            switch (state) {
                case ADState.STATE.FINISH:
                    CommonState.PlayState = CommonData.GAME_STATE.BOX;
                    RewardAction();
                    break;
                case ADState.STATE.SKIP:
                    break;

                case ADState.STATE.FAIL:
                case ADState.STATE.ERROR:
                    break;
                
            }

        }

        /// <summary>
        /// usedADReward is set first, so SetRewardVisible(!usedADReward) hides the reward button.
        /// CommonState.adRewardType chooses the reward: BOX opens a free mini box under the box
        /// camera and stays in BOX until that box closes; COINx2 and COINx4 pass 2 or 4 to
        /// ADRewardDoubleCoin and return to RESULT one second later.
        /// </summary>
        private void RewardAction() {
            usedADReward = true;
            switch (CommonState.adRewardType) {
                case CommonData.ADRewardType.BOX:
                    extractBonus = null;
                    RewardView.SetActive(true);
                    uiManager.SetBoxView();
                    boxManager.Show(CommonData.MINIBOX_TYPE.FREE);
                    uiManager.SetCamera(BoxCam);
                    break;
                case CommonData.ADRewardType.COINx2:
                    uiManager.ADRewardDoubleCoin(2);
                    uiManager.SetRewardVisible(!usedADReward);
                    uiManager.SetMiniBoxButtonPosition(usedADReward);
                    ReleasePlayState();
                    break;

                case CommonData.ADRewardType.COINx4:
                    uiManager.ADRewardDoubleCoin(4);
                    uiManager.SetRewardVisible(!usedADReward);
                    uiManager.SetMiniBoxButtonPosition(usedADReward);
                    ReleasePlayState();
                    break;
            }
        }

        private void ReleasePlayState() {
            StartCoroutine("PlayStateToResult");
        }

        /// <summary>
        /// For one second PlayState stays BOX. No back-key branch matches BOX, so the back key does
        /// nothing until the state changes to RESULT.
        /// </summary>
        private IEnumerator PlayStateToResult() {
            yield return new WaitForSeconds(1f);
            CommonState.PlayState = CommonData.GAME_STATE.RESULT;

        }

        /// <summary>
        /// Coins are not charged here. BoxTouch charges them only when the paid box is actually
        /// tapped, so cancelling costs nothing.
        /// </summary>
        private void PayMiniBox() {
            extractBonus = null;
            RewardView.SetActive(true);
            uiManager.ReleaseBoxView(usedADReward);
            uiManager.SetBoxView();
            boxManager.Show(CommonData.MINIBOX_TYPE.PAY);
        }

        /// <summary>
        /// Shows a free mini box without changing the camera or PlayState.
        /// </summary>
        private void ClearReward() {
            RewardView.SetActive(true);
            uiManager.SetBoxView();
            boxManager.Show(CommonData.MINIBOX_TYPE.FREE);
        }

        /// <summary>
        /// Resuming hides the ad and restarts the car and timer together, so the countdown cannot
        /// run while the car is frozen.
        /// </summary>
        private void UiManager_OnUnPauseEvent() {
            HideAd();
            carManager.UnPause();
            Timer.TimerPause(false);
        }

        /// <summary>
        /// Pausing freezes the car and the timer together and shows an ad.
        /// </summary>
        private void UiManager_OnPauseEvent() {
            ShowAd();
            carManager.Pause();
            Timer.TimerPause(true);
        }

        /// <summary>
        /// The active scene name is used to look up the stage. When the scene is not a listed stage
        /// the lookup returns null and LastPlayStage keeps its earlier value. Handlers are attached
        /// before Timer.Init and initDirector run, the game is loaded before the tire total is set,
        /// and the title sequence starts last.
        /// </summary>
        protected override void Init() {
            string sceneName = SceneManager.GetActiveScene().name;
            SelvaTec.Common.Data.Stage playStage = CommonStage.Instance.GetSingleStageByName(sceneName);
            if (playStage != null) {
                CommonState.LastPlayStage = playStage.PageIndex;
            }

            boxManager.OnReadyToTouchEvent += BoxManager_OnReadyToTouchEvent;
            boxManager.OnExtractTitleEvent += BoxManager_OnExtractTitleEvent;

            PerfectMark.OnPopCompleteEvent += PerfectMark_OnPopCompleteEvent;

            starSpineAni.state.Complete += State_Complete;

            Timer.OnTimeOverEvent += Timer_OnTimeOverEvent;
            Timer.Init();

            initDirector();

            HideAd();
            
            loadGame();

            setTire();

            uiManager.SetSkipVisible(false);
            uiManager.SetPauseVisible(false);
            uiManager.SetTireVisible(false);
            uiManager.setGameViewDisplay(false);

            CoinBackground.SetActive(false);

            retryCount = 0;
            // 게이지 초기화
            CommonState.Gauge = 0;
            UpdateGauge();

            StartCoroutine("startProc");
        }

        /// <summary>
        /// Waits 0.5 s, shows the stage title for 1.5 s, and then enters INTRO and starts the
        /// camera, so the intro begins 2 s after Init.
        /// </summary>
        private IEnumerator startProc() {
            yield return new WaitForSeconds(0.5f);
            uiManager.ShowTitle(CommonState.StageName);
            yield return new WaitForSeconds(1.5f);

            uiManager.HideTitle();
            CommonState.PlayState = CommonData.GAME_STATE.INTRO;
            StartCamera();
        }

        private void setTire() {
            uiManager.SetTotalTire(COMPLETE_TIRE);
        }

        /// <summary>
        /// Refreshes the tire counter from the collected count out of COMPLETE_TIRE.
        /// </summary>
        protected override void TireAdded() {
            uiManager.AddTireCount(haveTire, COMPLETE_TIRE);
        }

        /// <summary>
        /// Only adds to gotCoin. That total is passed to the result view and to the clear
        /// analytics.
        /// </summary>
        protected override void UpdateCoin(int c) {
            gotCoin += c;
        }

        protected override void UpdateGauge() {
            uiManager.UpdateGaugge();
        }

        /// <summary>
        /// An interstitial may be scheduled 0.2 s later while the next scene loads. The current
        /// stage name comes from CommonState.LoadStage, or from the scene name when none was
        /// loaded. When there is no next stage an all-clear alert appears instead.
        /// </summary>
        private void UiManager_OnNextStageEvent() {
            if (CommonState.StageAdvertie()) {
                StartCoroutine("showAdDelay");
            }

            string currentStageName = "";
            if (CommonState.LoadStage != null) {
                currentStageName = CommonState.LoadStage.Name;
            } else {
                currentStageName = SceneManager.GetActiveScene().name;
            }
            SelvaTec.Common.Data.Stage stage = CommonStage.Instance.GetNextSingleStageByName(currentStageName);
            if (stage != null) {
                GoNextStage(stage);
            }
            else {
                AlertManager.Instance.Message(
                    CommonLanguage.Instance.Message(CommonLanguage.WORD.ALL_CLEAR),
                    Instance_OnConfirmEvent
                );
            }
        }

        /// <summary>
        /// isYes is not read, so either answer leads to stage select.
        /// </summary>
        private void Instance_OnConfirmEvent(bool isYes) {
            LoadScene(CommonData.SCENE_TYPE.STAGE);
        }
        
        /// <summary>
        /// Stores the stage in CommonState.LoadStage before loading, so that gameComplete and
        /// GameCompleteLog in the next scene can find it.
        /// </summary>
        private void GoNextStage(SelvaTec.Common.Data.Stage s) {
            CommonState.LoadStage = s;
            LoadScene(CommonState.LoadStage.Name, true);
        }

        /// <summary>
        /// Resets everything for a new attempt: timer, tip, chapter flag, ad reward flag and HUD.
        /// The stars go back to "result_star_none", which State_Complete ignores, so this reset
        /// never opens the result. Each retry also counts toward the fifth-retry tip in DisplayTip.
        /// </summary>
        private void UiManager_OnRetryEvent() {
            retryCount += 1;

            Timer.TimerInit();
            
            PlayerDataManager.Instance.AddRetryCount();


            DisplayTip(false);

            CommonState.CHAPTER_CLEAR = false;
            usedADReward = false;

            HideAd();
            
            InitGame();
            starSpineAni.state.SetAnimation(0, "result_star_none", false);
            uiManager.SetMapItemVisible(false);
            uiManager.SetPauseVisible(false);
            uiManager.SetGoldVisible(false);
            uiManager.SetTireVisible(false);

            CoinBackground.SetActive(false);
            TipUsed = false;
            DisplayPullBack(false);
            uiManager.InitTire();

            ReStart(false);
            UpdateDistance(carManager.transform.localPosition);
            if (CommonState.RetryAdvertie()) {
                StartCoroutine("showAdDelay");
            }            
        }

        protected override void InitGameEvent() {
            UpdateDistance(mainCam.transform.localPosition);
            PerfectMark.Hide();
            PerfectLight.SetActive(false);
        }


        /// <summary>
        /// Showing needs a ParkZone. On the fifth retry the retry tip appears and the counter goes
        /// back to 0. That branch does not set TipUsed. In every other case the stage tip for the
        /// scene appears only on the first call after TipUsed was cleared. Hiding always goes
        /// through, whatever ParkZone is.
        /// </summary>
        private void DisplayTip(bool isShow = true) {
            if (isShow) {
                if (ParkZone != null) {
                    if (retryCount == 5) {
                        // 5번 실패시 재도전 팁 보여줌
                        uiManager.SetTipVisible(true,
                            CommonLanguage.Instance.Message(CommonLanguage.WORD.GAME_RETRY_TIP));
                        retryCount = 0;
                    }
                    else if (!TipUsed) {
                        TipUsed = true;
                        string tipMSG = CommonStage.Instance.StageTip(SceneManager.GetActiveScene().name);
                        uiManager.SetTipVisible(isShow, tipMSG);
                    }

                }
            }
            else {
                uiManager.SetTipVisible(isShow);
            }
        }

        /// <summary>
        /// Needs ParkZone to be set. It places the marker 4 units above the zone and keeps the
        /// marker's own z, then shows or hides the tip along with it.
        /// </summary>
        private void DisplayPullBack(bool isShow) {
            PullBackView.transform.localPosition = new Vector3(ParkZone.transform.localPosition.x,
                ParkZone.transform.localPosition.y + 4f, PullBackView.transform.localPosition.z);
            PullBackView.SetActive(isShow);
            DisplayTip(isShow);
        }

        private void UiManager_OnGoMainEvent() {
            LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        /// <summary>
        /// Collection and stage select end the stage-stay analytics timer before they leave the
        /// scene.
        /// </summary>
        private void UiManager_OnGoCollectionEvent() {
            CommonAnalytics.Instance.EndStageStay();
            LoadScene(CommonData.SCENE_TYPE.SHOP);
        }

        private void UiManager_OnStageSelectEvent() {
            CommonAnalytics.Instance.EndStageStay();
            LoadScene(CommonData.SCENE_TYPE.STAGE);
        }

        

        /// <summary>
        /// Releasing a controller button passes false and pressing it passes true, so the car
        /// rotates only while the button is held.
        /// </summary>
        private void UiManager_OnControllerUpEvent(ControllerManager.ROTATE r) {
            UpdateCarRotate(r, false);
        }

        private void UiManager_OnControllerDownEvent(ControllerManager.ROTATE r) {
            UpdateCarRotate(r, true);
        }

        /// <summary>
        /// Stages that need no tires turn the score into stars: SCORE_100 gives 3, SCORE_80 gives
        /// 2, SCORE_60 and SCORE_20 give 1, and any other score gives 0. Tire stages give stars
        /// only for SCORE_IN, one per tire collected; for example, 2 tires gives 2 stars. At 0
        /// stars no result animation starts, so State_Complete never calls SetStageClear from here.
        /// </summary>
        private IEnumerator gameComplete() {
            yield return new WaitForSeconds(1f);

            retryCount = 0;

            int star = 0;

            string spineName = string.Empty;

            if (COMPLETE_TIRE == 0) {
                switch (score) {
                    case CommonData.SCORE.SCORE_100:
                        star = 3;
                        break;
                    case CommonData.SCORE.SCORE_80:
                        star = 2;
                        break;
                    case CommonData.SCORE.SCORE_60:
                    case CommonData.SCORE.SCORE_20:
                        star = 1;
                        break;
                }
            }
            else if (score == CommonData.SCORE.SCORE_IN) {
                star = haveTire;

                // Having all three tires also counts toward the all-tire clear total.
                if (haveTire == 3) {
                    //올클리어 체크
                    PlayerDataManager.Instance.AddClearAllTireCount();
                }
            }
            else {
                star = 0;
            }


            switch (star) {
                case 3:
                    PlayerDataManager.Instance.AddClearThreeStarCount(); 
                    ClapSound.Play();
                    spineName = "result_star3";

                    break;
                case 2:
                    spineName = "result_star2";

                    break;
                case 1:
                    spineName = "result_star1";

                    break;
            }

            uiManager.setGameViewDisplay(false);
            uiManager.SetDistanceVisible(false);
            uiManager.SetTireVisible(false);

            // Star sounds play only when a star animation starts and effects are turned on.
            if (!string.Empty.Equals(spineName)) {
                starSpineAni.state.SetAnimation(0, spineName, false);
                if (CommonState.EFFECTState) {
                    StartCoroutine(PlayStarSound(star));
                }
            }

            SelvaTec.Common.Data.Stage currentStage = CommonState.LoadStage;


            if (currentStage != null) {
                // The stored clear level only goes up. For example, a stage stored at 2 stays at 2
                // after a 1-star run.
                if (currentStage.ClearLevel < star) {
                    currentStage.ClearLevel = star;
                }

                PlayerDataManager.Instance.StarChecker();

                float distance = CurrentDistance(carManager.transform.localPosition);
                // A perfect clear needs 3 stars and a rounded distance of exactly 0 (see
                // CurrentDistance). A perfect clear is logged as PERFECT instead of as a star
                // count.
                if (star == 3 && distance == 0f) {
                    currentStage.PerfectClear = true;
                    GameCompleteLog(CommonData.LogClearResult.PERFECT);
                    PlayerDataManager.Instance.PerfactChecker();
                }
                else {
                    switch (star) {
                        case 1:
                            GameCompleteLog(CommonData.LogClearResult.STAR1);
                            break;

                        case 2:
                            GameCompleteLog(CommonData.LogClearResult.STAR2);
                            break;

                        case 3:
                            GameCompleteLog(CommonData.LogClearResult.STAR3);
                            break;
                    }
                }

                Debug.Log("Stage > " + currentStage.Index + " / " + currentStage.StageIndex);
                //다음 스테이지를 오픈.
                CommonStage.Instance.UnlockStage(currentStage.Index);
            }
            // Saving runs even when no LoadStage exists, so unlock and clear-level changes are
            // written only when there was a stage to update.
            CommonStage.Instance.Save();
        }

        /// <summary>
        /// playTime holds elapsed seconds only after CarPlayEnd. Before that it still holds the
        /// start time.
        /// </summary>
        private void GameCompleteLog(CommonData.LogClearResult result) {
            string stageName = "";
            if (CommonState.LoadStage == null) {
                stageName = SceneManager.GetActiveScene().name;
            } else {
                                
                stageName = CommonState.LoadStage.Name;
            }
            CommonAnalytics.Instance.StageClear(stageName, PlayerDataManager.Instance.CarModel, playTime, gotCoin, result);
        }
        
        /// <summary>
        /// Waits 0.3 s, then plays one sound per star 0.2 s apart. For example, 3 stars play at
        /// 0.3, 0.5 and 0.7 s.
        /// </summary>
        private IEnumerator PlayStarSound(int c) {
            yield return new WaitForSeconds(0.3f);

            for (int i = 0; i < c; i++) {
                StarSound.Play();
                yield return new WaitForSeconds(0.2f);
            }
        }

        private void State_Complete(Spine.AnimationState state, int trackIndex, int loopCount) {
            if (!starSpineAni.AnimationName.Equals("result_star_none")) {
                SetStageClear();
            }
        }

        /// <summary>
        /// Opens the result after the star animation ends. The perfect effect plays for a full
        /// score or for a SCORE_IN run with every tire. The state becomes CHAPTER, REVIEW or
        /// RESULT, and the result view gets the score, coins, whether an ad can be offered and
        /// whether the ad reward was already used.
        /// </summary>
        private void SetStageClear() {
            // The condition groups as SCORE_100 OR (SCORE_IN AND every tire collected), because &&
            // binds tighter than ||.
            if (score == CommonData.SCORE.SCORE_100 || score == CommonData.SCORE.SCORE_IN && haveTire == COMPLETE_TIRE) {
                playPerfactEffect();
            }

            bool adable = true;
            string aCurrentSceneName = SceneManager.GetActiveScene().name;
            int snum = CommonStage.Instance.GetSingleStageIdx(aCurrentSceneName);
            bool isChapterClear = false;
            // A chapter clear happens only on the listed stage indexes and only when the stage had
            // never been cleared. The count is read before AddStageClear records this clear, so
            // the second time through that stage it is no longer 0.
            switch (snum) {
                case 19: // chapter 1 end
                    if (PlayerDataManager.Instance.GetStageClearCount(snum) == 0) {
                        isChapterClear = true;
                    }
                    break;
                case 39: // chapter 2 end
                    if (PlayerDataManager.Instance.GetStageClearCount(snum) == 0) {
                        isChapterClear = true;
                    }
                    break;
                case 59: // chapter 3 end
                    if (PlayerDataManager.Instance.GetStageClearCount(snum) == 0) {
                        isChapterClear = true;
                    }
                    break;
                case 79: // chapter 4 end
                    if (PlayerDataManager.Instance.GetStageClearCount(snum) == 0) {
                        isChapterClear = true;
                    }
                    break;
            }

            // A non-empty model returned for this clear turns off the ad offer in the result view.
            string rewardModel = PlayerDataManager.Instance.AddStageClear(snum);
            if (rewardModel != null && !string.Empty.Equals(rewardModel)) {
                adable = false;
            }
            
            if (isChapterClear) {
                CommonState.PlayState = CommonData.GAME_STATE.CHAPTER;
                SetChapterClear(true);
            } else {
                // Show's return value decides whether the back key first closes the review prompt
                // (REVIEW) or leaves the stage (RESULT).
                if (ReviewManager.Show()) {
                    CommonState.PlayState = CommonData.GAME_STATE.REVIEW;
                } else {
                    CommonState.PlayState = CommonData.GAME_STATE.RESULT;
                }
            }

            CoinBackground.SetActive(true);
            uiManager.OnClear(score, gotCoin, adable, usedADReward);            
        }
        
        /// <summary>
        /// Sets the flag that makes UiManager_OnLightCompleteEvent show the chapter reward car
        /// instead of extracting a box car.
        /// </summary>
        private void SetChapterClear(bool isShow) {
            CommonState.CHAPTER_CLEAR = true;
            uiManager.SetLight(true);
        }

        private IEnumerator showAdDelay() {
            yield return new WaitForSeconds(0.2f);
            ShowFrontAd();
        }

        private IEnumerator UpdateClearAchievementProc() {
            yield return new WaitForSeconds(1f);            
            ClearReward();
        }

        private void StarManager_OnDisplayCompleteEvent() {
            
        }

        /// <summary>
        /// Every system is stopped first and replayed only when effects are on, so with effects off
        /// any earlier playback still ends. The perfect mark waits until the car's rounded distance
        /// is 0.
        /// </summary>
        private void playPerfactEffect() {
            for (int i = 0, len = PerfectEffect.Length; i < len; i++) {
                ParticleSystem ps = PerfectEffect[i];
                ps.Stop();
                if (CommonState.EFFECTState) {
                    ps.Play();
                }
            }

            PerfectLight.SetActive(true);

            if (CurrentDistance(carManager.transform.localPosition) == 0) {
                StartCoroutine("ShowPerfect");
            }
        }

        private IEnumerator ShowPerfect() {
            yield return new WaitForSeconds(0.2f);
            PerfectMark.Show();
        }

        /// <summary>
        /// The perfect sound plays when the mark's pop animation completes, not when the mark is
        /// shown.
        /// </summary>
        private void PerfectMark_OnPopCompleteEvent() {
            PerfectSound.Play();
        }
        #region game play event

        /// <summary>
        /// Once an anchor exists, the background effect is hidden and the intro can be skipped.
        /// </summary>
        protected override void HasAnchor() {
            SetBackgroundEffectVisible(false);
            uiManager.SetSkipVisible(true);
        }

        protected override void AnchorMoveComplete() {
            SetBackgroundFadeIn();
        }

        /// <summary>
        /// During the intro the distance display follows the camera; from intro completion on it
        /// follows the car.
        /// </summary>
        protected override void Game_Intro() {
            UpdateDistance(mainCam.transform.localPosition);
        }


        protected override void Game_IntroComplete() {
            uiManager.SetSkipVisible(false);
            uiManager.setGameViewDisplay(true);
            UpdateDistance(carManager.transform.localPosition);
        }

        protected override void Game_Play() {
            UpdateDistance(carManager.transform.localPosition);
        }

        protected override void Game_Ready() {
            UpdateDistance(carManager.transform.localPosition);
        }

        /// <summary>
        /// Ends the run on timeout by stopping the car, hiding pause and moving PlayState to
        /// COMPLETE.
        /// </summary>
        private void Timer_OnTimeOverEvent() {
            EffectSoundManager.Instance.PlayTimeover();
            uiManager.SetPauseVisible(false);
            carManager.TimeOver();
            CommonState.PlayState = CommonData.GAME_STATE.COMPLETE;
        }

        /// <summary>
        /// A run counts as a pit retry only when PitCount is not 0 and the score is SCORE_RESTART.
        /// A SCORE_RESTART with no pits becomes SCORE_0, which is a failure. A retry puts the car
        /// back at the pit zone, shows the pull-back marker and HUD, and counts a pullback.
        /// </summary>
        protected override void Game_Complete() {
            bool isRetry = PitCount == 0 ? false : score == CommonData.SCORE.SCORE_RESTART;

            if (!isRetry && score == CommonData.SCORE.SCORE_RESTART) {
                score = CommonData.SCORE.SCORE_0;
            }

            if (isRetry) {
                Debug.Log("다시뛰자!");
                CommonState.PlayState = CommonData.GAME_STATE.NONE;
                score = CommonData.SCORE.SCORE_0;
                ParkZone = carManager.GetPitZone();
                DisplayPullBack(true);
                carManager.RunReay();
                if (CommonState.EFFECTState) {
                    runZoneSound.Play();
                }

                uiManager.SetPauseVisible(true);
                uiManager.SetMapItemVisible(true);
                PlayerDataManager.Instance.AddPullbackCount();
            }
            else {
                Timer.Stop();
                switch (CommonState.StageType) {
                    case CommonData.STAGE_TYPE.TARGET:
                    case CommonData.STAGE_TYPE.DISTANCE:
                        if (score == CommonData.SCORE.SCORE_0) {
                            // 실패
                            RetireShow();
                        }
                        else {
                            // 성공
                            // 주차장으로 카메라 이동
                            ClearShow();
                        }

                        break;
                    case CommonData.STAGE_TYPE.ITEM:
                        // The run fails on any score other than SCORE_IN, or on SCORE_IN when
                        // tires are needed and none were collected. For example, COMPLETE_TIRE 3
                        // with haveTire 0 retires, and haveTire 1 clears.
                        if (score != CommonData.SCORE.SCORE_IN ||
                            (score == CommonData.SCORE.SCORE_IN && COMPLETE_TIRE != 0 && haveTire == 0)) {
                            // 실패
                            RetireShow();
                        }
                        else {
                            // 성공
                            ClearShow();
                        }

                        break;
                    // When the timer scores SCORE_0, the time-over animation plays and RetireShow
                    // follows from its completion event. Otherwise a parking failure retires, and
                    // a success replaces score with the timer's score before the clear.
                    case CommonData.STAGE_TYPE.TIMEATTACK:
                        CommonData.SCORE result = Timer.Score;
                        if (result == CommonData.SCORE.SCORE_0) {
                            TimeoverShow();
                        }
                        else {
                            if (score == CommonData.SCORE.SCORE_0) {
                                // 실패
                                RetireShow();
                            }
                            else {
                                // 성공
                                score = result;
                                ClearShow();
                            }
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Each call moves the camera a tenth of the way toward the score point, so 5 units away
        /// becomes 4.5. It reaches gameComplete only on a call that leaves the camera within 0.1
        /// units, so a camera farther away needs repeated calls. Setting NONE on that call keeps
        /// gameComplete from starting twice.
        /// </summary>
        private void ClearShow() {
            Timer.Stop();
            Vector3 finishPoint = CameraToScore();
            Vector3 lerpPos = Vector3.Lerp(mainCam.transform.position, finishPoint, 0.1f);
            setCameraPosition(lerpPos.x, lerpPos.y);
            if (Vector3.Distance(lerpPos, finishPoint) < 0.1f) {
                CommonState.PlayState = CommonData.GAME_STATE.NONE;
                StartCoroutine(gameComplete());
            }
        }

        /// <summary>
        /// Shows an ad, enters RETIRE so the back key leads to stage select, and logs the run as a
        /// retirement.
        /// </summary>
        private void RetireShow() {
            ShowAd();
            CommonState.PlayState = CommonData.GAME_STATE.RETIRE;
            uiManager.OnRetire();
            GameCompleteLog(CommonData.LogClearResult.RETIRE);
        }

        private void TimeoverShow() {
            uiManager.ShowTimeover();
        }
        
        private void UiManager_OnTimerAniCompleteEvent() {
            
            RetireShow();
        }

        /// <summary>
        /// Stores the start time, which CarPlayEnd turns into elapsed seconds.
        /// </summary>
        protected override void CarPlayStart() {
            playTime = Time.time;
            uiManager.SetMapItemVisible(false);
        }

        protected override void CarPlayEnd() {
            playTime = Time.time - playTime;
        }

        /// <summary>
        /// Setting HideTip keeps BirdViewEnd from showing the pull-back marker again after a pull
        /// has started.
        /// </summary>
        protected override void CarPullReady() {
            uiManager.SetMapItemVisible(false);
            DisplayPullBack(false);
            HideTip = true;
        }

        protected override void CarPullCancel() {
            uiManager.SetMapItemVisible(true);
        }

        /// <summary>
        /// Distance stages hide the rotation controller. All other stage types show it.
        /// </summary>
        protected override void StageType() {
            if (CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE) {
                uiManager.SetController(false);
            }
            else {
                uiManager.SetController(true);
            }
        }

        

        protected override void Game_IntroLast() {
            uiManager.SetSkipVisible(false);
        }


        /// <summary>
        /// Starts the timer when the countdown ends and reveals the HUD and pull-back marker.
        /// Clearing HideTip lets BirdViewEnd show the marker again.
        /// </summary>
        protected override void Game_CountComplete() {
            Timer.Play();
            uiManager.SetPauseVisible(true);
            uiManager.SetMapItemVisible(true);
            uiManager.SetDistanceVisible(true);
            uiManager.SetTireVisible(true);
            DisplayPullBack(true);
            HideTip = false;
        }

        #endregion

        /// <summary>
        /// Also tells the view whether the extracted model is the car the player is already using.
        /// </summary>
        private void BoxManager_OnExtractTitleEvent(string carModel, string carName, bool isNewCar, CommonData.MINIBOX_TYPE boxType) {
            uiManager.ShowExtractView(carName, carModel, isNewCar,
                PlayerDataManager.Instance.CarModel.Equals(carModel), boxType);

        }

        /// <summary>
        /// A paid box can still be cancelled and shows the gold balance. A free box hides both the
        /// cancel button and the gold.
        /// </summary>
        private void BoxManager_OnReadyToTouchEvent() {
            boxState = CommonData.BOX_STATE.TOUCH;

            switch (boxManager.BoxType) {
                case CommonData.MINIBOX_TYPE.PAY:
                    isCanBoxCancel = true;
                    uiManager.SetBoxCancelButtonVisible(true);
                    uiManager.SetGoldVisible(true);
                    break;
                case CommonData.MINIBOX_TYPE.FREE:
                    uiManager.SetBoxCancelButtonVisible(false);
                    uiManager.SetGoldVisible(false);
                    break;
            }
        }

        /// <summary>
        /// Runs every frame, but only the TOUCH state does anything.
        /// </summary>
        protected override void DirectorUpdate() {
            switch (boxState) {
                case CommonData.BOX_STATE.TOUCH:
                    BoxTouch();
                    break;
            }
        }

       

        private void UiManager_OnChapterClearEvent() {
            ChapterClear();
        }

        /// <summary>
        /// Undoes the chapter-clear view and returns to the result. It destroys the first child of
        /// CarContainer, which is the reward car that UiManager_OnLightCompleteEvent created, so
        /// that car must exist when this runs.
        /// </summary>
        private void ChapterClear() {
            ChapterClearView.SetActive(false);
            uiManager.SetClearViewVisible(true);
            uiManager.SetChapterClear(false, CommonData.STAGE_STYLE.NONE);
            uiManager.SetGoldVisible(true);
            uiManager.SetCamera(mainCam);
            CommonState.CHAPTER_CLEAR = false;

            Transform t = CarContainer.transform.GetChild(0);
            Destroy(t.gameObject);
            CommonState.PlayState = CommonData.GAME_STATE.RESULT;
        }

        /// <summary>
        /// After a chapter clear, StageStyle chooses the reward car prefab, which is created under
        /// CarContainer and set to run while the clear camera and sounds play. Any style without a
        /// case leaves the path empty. Without a chapter clear, CommonCarManager picks a model,
        /// which is wrapped in a Bonus and handed to the box.
        /// </summary>
        private void UiManager_OnLightCompleteEvent() {
            if (CommonState.CHAPTER_CLEAR) {
                string carPath = string.Empty;

                switch (CommonState.StageStyle) {
                    case CommonData.STAGE_STYLE.DESK:
                        carPath = "Car/Car29";
                        break;
                    case CommonData.STAGE_STYLE.KITCHEN:
                        carPath = "Car/Car40";
                        break;
                    case CommonData.STAGE_STYLE.GROUND:
                        carPath = "Car/Car50";
                        break;
                    case CommonData.STAGE_STYLE.BEACH:
                        carPath = "Car/Car58";
                        break;
                }

                Debug.Log("보상 차 : " + carPath);

                GameObject car = Resources.Load<GameObject>(carPath);
                GameObject nCar = Instantiate(car);
                nCar.transform.SetParent(CarContainer.transform, false);
                nCar.transform.localScale = new Vector3(1, 1, 1);
                CarManager rewardCarManager = nCar.GetComponent<CarManager>();
                rewardCarManager.Init();
                rewardCarManager.SetAnimation(CarManager.CAR_ANI.RUNNING);

                ChapterClearView.SetActive(true);
                uiManager.SetClearViewVisible(false);
                uiManager.SetGoldVisible(false);
                uiManager.SetLight(false);
                uiManager.SetChapterClear(true, CommonState.StageStyle);
                uiManager.SetCamera(ClearCam);
                BoxOpenSound.Play();
                ClapSound.Play();
                StartCoroutine("PlayChapterParticle");
            } else {
                string carModel = CommonCarManager.Instance.CarExtract();
                extractBonus = new PlayerData.Bonus(carModel);
                boxManager.Extract(extractBonus);
                uiManager.SetLight(false);
            }
        }

        private void UiManager_OnLightOffCompleteEvent() {
            StartCoroutine("LightOffDelay");
        }

        /// <summary>
        /// Waits 0.5 s and then enters the state the back key uses to close the chapter view or the
        /// box view.
        /// </summary>
        private IEnumerator LightOffDelay() {
            yield return new WaitForSeconds(0.5f);
            if (CommonState.CHAPTER_CLEAR) {
                CommonState.PlayState = CommonData.GAME_STATE.CHAPTER_COMPLETE;
            } else {
                CommonState.PlayState = CommonData.GAME_STATE.BOX_COMPLETE;
            }
        }

        /// <summary>
        /// Waits one second and replays every chapter particle system. Unlike the perfect effect,
        /// this does not check EFFECTState.
        /// </summary>
        private IEnumerator PlayChapterParticle() {
            yield return new WaitForSeconds(1f);
            for (int i = 0, len = ChapterPaticle.Length; i < len; i++) {
                ParticleSystem ps = ChapterPaticle[i];
                ps.Stop();
                ps.Play();
            }
        }
        #region Box

        /// <summary>
        /// Casts a ray from the box camera at the tap position and acts only when the first
        /// collider hit is named "box_ani". A paid box increases the extract count, passes 500 to
        /// PayCoin and logs the purchase. Moving boxState to COMPLETE and clearing isCanBoxCancel
        /// then stops polling and turns off cancelling before the light comes on 0.5 s later.
        /// </summary>
        private void BoxTouch() {
            if (Input.GetMouseButtonDown(0)) {
                RaycastHit hit;
                Ray ray = boxManager.BoxCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit)) {
                    var tName = hit.collider.gameObject.name;
                    if (tName.Equals("box_ani")) {
                        if (boxManager.BoxType == CommonData.MINIBOX_TYPE.PAY) {
                            PlayerDataManager.Instance.AddExtractCount();
                            uiManager.PayCoin(500);
                            CommonAnalytics.Instance.BuyBox();
                        }

                        isCanBoxCancel = false;
                        boxState = CommonData.BOX_STATE.COMPLETE;
                        boxManager.ShowTouchAction();
                        uiManager.BoxOpenStart();
                        StartCoroutine(lightAct());
                    }
                }
            }
        }

        private IEnumerator lightAct() {
            yield return new WaitForSeconds(0.5f);
            uiManager.SetLight(true);
        }

        #endregion

        /// <summary>
        /// Hides the timer while the bird view takes the screen.
        /// </summary>
        protected override void BirdViewStart() {
            uiManager.SetBirdViewMode(true);

            // UI 숨김
            Timer.Hide();
        }

        protected override void BirdViewing() {}

        /// <summary>
        /// Shows the pull-back marker again only if HideTip is clear, that is, only if no pull
        /// started during the bird view.
        /// </summary>
        protected override void BirdViewEnd() {
            uiManager.SetBirdViewMode(false);
            Timer.Show();
            if (!HideTip) {
                DisplayPullBack(true);
            }
        }

        /// <summary>
        /// Falling into a hole stops the timer and removes pause. The fall sound plays only when
        /// effects are on.
        /// </summary>
        protected override void HoleEnter() {
            Timer.Stop();
            uiManager.SetPauseVisible(false);
            if (CommonState.EFFECTState) {
                fallSound.Play();
            }
        }

        protected override void LastGuage() {
            Timer.Stop();
            uiManager.SetPauseVisible(false);
        }

        /// <summary>
        /// The branches are checked in order and only the first match runs. isCanBoxCancel is
        /// checked before the box and chapter states, so a paid box waiting for its tap is always
        /// cancelled first. The intro can be skipped only when PlayCamDirector is set.
        /// </summary>
        protected override void OnBackKeyEvent() {
            if (CommonState.PlayState == CommonData.GAME_STATE.PAUSE) {
                uiManager.OnReleasePauseView();
                uiManager.OnContinue();
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.READY || CommonState.PlayState == CommonData.GAME_STATE.PLAY) {
                uiManager.OnPause();
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.INTRO && PlayCamDirector) {
                uiManager.SetSkipVisible(false);
                CancelCameraIntro();
            }
            else if (isCanBoxCancel) {
                MiniBoxCancel();
                uiManager.SetBoxCancelButtonVisible(false);
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.BOX_COMPLETE) {
                uiManager.BoxCloseEvent();
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.CHAPTER_COMPLETE) {
                ChapterClear();
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.REVIEW) {
                ReviewManager.Hide();
                CommonState.PlayState = CommonData.GAME_STATE.RESULT;
            }
            else if (CommonState.PlayState == CommonData.GAME_STATE.RESULT 
                || CommonState.PlayState == CommonData.GAME_STATE.RETIRE) {
                CommonAnalytics.Instance.EndStageStay();
                LoadScene(CommonData.SCENE_TYPE.STAGE);
            }
        }

        /// <summary>
        /// Stops the stage-stay analytics timer while the app is paused and starts it again on
        /// resume.
        /// </summary>
        protected override void OnPause(bool isPause) {
            if (isPause) {
                CommonAnalytics.Instance.EndStageStay();
            }
            else {
                CommonAnalytics.Instance.StartStageStay();
            }
        }

        private void UpdateDistance(Vector3 p) {
            float dist = getDistance(p);
            uiManager.DisplayDistance(dist);
        }
        
        #region test

        /// <summary>
        /// Rounds the distance to one decimal by formatting and parsing it, then rounds up. For
        /// example, 0.04 becomes 0.0 and then 0, which counts as perfect; 0.06 becomes 0.1 and then
        /// 1; 2.34 becomes 2.3 and then 3.
        /// </summary>
        private float CurrentDistance(Vector3 p) {
            float dist = getDistance(p);
            dist = float.Parse(string.Format("{0:F1}", dist));
            dist = Mathf.Ceil(dist);
            return dist;
        }

        #endregion

        /// <summary>
        /// Doubles the result coins the same way the COINx2 ad reward does.
        /// </summary>
        public void OnCoinAddTest() {
            uiManager.ADRewardDoubleCoin(2);
        }
        
    }
}

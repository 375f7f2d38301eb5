/*
 * Runs the title scene. Init resets the network game mode, sets up the UI and its button handlers,
 * and starts the game service. It also releases the in-app purchase events before attaching its
 * own restore handlers. A restore press shows a progress alert and asks CommonIAP to restore. The
 * restore callback turns each returned product id into a purchase key, saves once, and after one
 * second swaps the progress alert for a completion message. Cloud load results are decoded from
 * JSON into CloudData and handed to the stage and player managers. The back key closes one open
 * layer per press, and exits only when none is open.
 */
using SelvaTec.Title;
using SelvaTec.Title.UI;
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Service;
using SelvaTec.Player;

namespace SelvaTec.Director
{
    public class TitleDirector : BaseDirector
    {
        public UIManager uiManager;
        public TitleAniManager aniManager;
        /// <summary>
        /// Shown by the blog button and hidden by OnWebClose. OnBackKeyEvent reads its visibility
        /// on every back press, so it must be assigned even if the blog is never opened.
        /// </summary>
        public WebViewObject webView;

        public Animator TitleAni;

        /// <summary>
        /// Sets the animator's "Nation" integer to 1 for Korean and 2 for English. Any other
        /// language leaves the parameter at whatever the animator already holds.
        /// </summary>
        protected override void FirstRun()
        {
            switch (CommonLanguage.Language)
            {
                case CommonData.Language.KOR:
                    TitleAni.SetInteger("Nation", 1);
                    break;
                case CommonData.Language.ENG:
                    TitleAni.SetInteger("Nation", 2);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// uiManager.Init runs before initEvent subscribes to its events. The IAP events are
        /// released before the two restore handlers are attached.
        /// </summary>
        protected override void Init()
        {
            PlayerDataManager.Instance.PlayCountCheck();

            CommonState.NetGameType = CommonNetData.GAME.NONE;

            // UI 초기화..
            initUI();

            // 이벤트 초기화..
            initEvent();

            // 각종 서비스 초기화..
            initGameService();

            // 인앱 결제 이벤트 초기화..
            CommonIAP.Instance.ReleaseEvent();

            CommonIAP.Instance.OnRestoreEvent += Instance_OnRestoreEvent;
            CommonIAP.Instance.OnRestoreFailEvent += Instance_OnRestoreFailEvent;

            // 게임 시작 카운팅 체크..
            if(!CommonState.GamePlayCheck)
            {
                CommonState.GamePlayCheck = true;
                PlayerDataManager.Instance.AddPlayCount();
            }
        }

        // 원복구매 실패 이벤트..
        private void Instance_OnRestoreFailEvent()
        {
            AlertManager.Instance.Close();

            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_RESTORE_FAIL), null);
        }

        // 결제목록 처리..
        private void Instance_OnRestoreEvent(System.Collections.Generic.List<string> itemList)
        {
            // A null list skips both the purchase updates and the save, but the delayed completion
            // message is still scheduled below.
            if (itemList != null)
            {
                for (int i = 0, cnt = itemList.Count; i < cnt; i++)
                {
                    string[] splitList = itemList[i].Split('.');
                    // Only the text after the last dot is kept, so "a.b.car12" gives "car12". An
                    // id with no dot is used whole.
                    string item = splitList[splitList.Length - 1];
                    if ("adfree".Equals(item))
                    {
                        // The "adfree" product unlocks these three car keys and also turns on ad
                        // removal.
                        PlayerDataManager.Instance.SetPurchase("Car25", CommonData.PurchaseType.IN_APP);
                        PlayerDataManager.Instance.SetPurchase("Car28", CommonData.PurchaseType.IN_APP);
                        PlayerDataManager.Instance.SetPurchase("Car33", CommonData.PurchaseType.IN_APP);
                        PlayerDataManager.Instance.IsRemoveAD = true;
                    }
                    else
                    {
                        // Every lowercase "car" is changed to the "Car" key form, so "car12" is
                        // saved as "Car12".
                        item = item.Replace("car", "Car");
                        PlayerDataManager.Instance.SetPurchase(item, CommonData.PurchaseType.IN_APP);
                    }
                }

                // Saved once after all items are applied, not once per item.
                PlayerDataManager.Instance.Save();
            }

            // The coroutine is started by name, so renaming AlertCloseDelay breaks this call
            // without a compile error.
            StartCoroutine("AlertCloseDelay");
        }

        // 알림창 지연처리..
        private System.Collections.IEnumerator AlertCloseDelay()
        {
            // The one-second wait keeps the restore progress alert up briefly before it is closed
            // and replaced.
            yield return new WaitForSeconds(1.0f);

            // 결제 완료 메세지..
            AlertManager.Instance.Close();

            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_RESTORE_COMPLETE), null);
        }

        private void initUI()
        {
            uiManager.Init();
        }

        private void initEvent()
        {
            uiManager.OnSingleEvent += UiManager_OnSingleEvent;
            uiManager.OnStartEvent += UiManager_OnStartEvent;
            uiManager.OnShopEvent += UiManager_OnShopEvent; 
            uiManager.OnLeaderboardEvent += UiManager_OnLeaderboardEvent;
            uiManager.OnAchievementEvent += UiManager_OnAchievementEvent;
            uiManager.OnWobDownEvent += UiManager_OnWobDownEvent;
            uiManager.OnChefDownEvent += UiManager_OnChefDownEvent;
            uiManager.OnBlogEvent += UiManager_OnBlogEvent;

            uiManager.OnRestoreEvent += UiManager_OnRestoreEvent;
        }

        // 인앱 복구 버튼..
        private void UiManager_OnRestoreEvent()
        {
            // This progress alert stays open until Instance_OnRestoreEvent closes it after its
            // delay, or until Instance_OnRestoreFailEvent closes it at once.
            AlertManager.Instance.Progress(CommonLanguage.Instance.Message(CommonLanguage.WORD.TITLE_RESTORE_MESSAGE), false, null);
            CommonIAP.Instance.Restore();
        }

        private void UiManager_OnBlogEvent()
        {
            Debug.Log("블로그..블로그를 보자!");

            // The UI is switched into its web view state first, and the native view is then
            // initialised and shown on top.
            uiManager.SetWebView(true);

            // The view is initialised again on every blog press. Its callback only logs the
            // messages it receives.
            webView.Init(msg => {
                Debug.Log("init > " + msg);
            }, false);
            // Leaves a 120 inset at the top and 30 on the other sides, keeping part of the title
            // UI visible above the page.
            webView.SetMargins(30, 120, 30, 30);
            webView.LoadURL("http://blog.example/");
            webView.SetVisibility(true);
            
        }
        
        private void UiManager_OnChefDownEvent()
        {
            CommonUtil.ConnectToChef();
        }

        private void UiManager_OnWobDownEvent()
        {
            CommonUtil.ConnectToWOB();
        }

        private void AniManager_OnShowMenuEvent()
        {
            uiManager.ButtonVisible(true);
        }

        private void AniManager_OnAniCompleteEvent()
        {
            
        }

        private void UiManager_OnAchievementEvent()
        {
            GameServiceManager.Instance.ShowAchievement();
        }

        private void UiManager_OnLeaderboardEvent()
        {
            GameServiceManager.Instance.ShowLeaderBoard();
        }

        private void UiManager_OnShopEvent()
        {
            OnGoShop();

            // The current Time.time is stored in CommonState.LoadTime after the shop scene load
            // has been requested.
            CommonState.LoadTime = Time.time;
        }

        private void UiManager_OnSingleEvent()
        {
            SingleGame();
        }

        /// <summary>
        /// Uses the same mode reset as OnMultiPlay, but loads the stage scene instead of the
        /// multiplayer lobby.
        /// </summary>
        private void SingleGame()
        {
            // 게임 모드 초기화..
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            // 로비로 이동..
            LoadScene(CommonData.SCENE_TYPE.STAGE);
        }

        private void UiManager_OnStartEvent()
        {
            OnMultiPlay();
        }

        /// <summary>
        /// All result handlers are attached before InitService, so a sign-in completion raised
        /// during initialisation is still received.
        /// </summary>
        private void initGameService()
        {
            GameServiceManager.Instance.OnSigninCompleteEvent += Instance_OnSigninCompleteEvent;
            GameServiceManager.Instance.OnSaveCompleteEvent += Instance_OnSaveCompleteEvent;
            GameServiceManager.Instance.OnSaveErrorEvent += Instance_OnSaveErrorEvent;

            GameServiceManager.Instance.OnLoadCompleteEvent += Instance_OnLoadCompleteEvent;
            GameServiceManager.Instance.OnLoadErrorEvent += Instance_OnLoadErrorEvent;

            GameServiceManager.Instance.InitService();
        }

        // 기본 서비스 초기화 완료..
        private void Instance_OnSigninCompleteEvent(bool b)
        {
            // The first-run check is deferred until the game service reports sign-in.
            CommonState.FirstRunCheck();
        }

        private void Instance_OnLoadErrorEvent()
        {
            Debug.Log("읽어오기 에러..");
        }

        private void Instance_OnLoadCompleteEvent(byte[] data)
        {
            Debug.Log("읽기 완료..");
            // The bytes are decoded with the platform default encoding before JsonUtility parses
            // them into CloudData.
            string strData = System.Text.Encoding.Default.GetString(data);

            Debug.Log("Data : " + strData);

            Common.Data.CloudData cloudData = JsonUtility.FromJson<Common.Data.CloudData>(strData);

            // 각 데이터 처리..
            CommonStage.Instance.UpdateData(cloudData.StageData);
            // Stage data is applied first, then player data.
            PlayerDataManager.Instance.UpdatePlayerData(cloudData.PlayerData);
        }

        private void Instance_OnSaveErrorEvent()
        {
            Debug.Log("저장하기 에러..");
        }

        private void Instance_OnSaveCompleteEvent()
        {
            Debug.Log("읽기 완료..");
        }

        /// <summary>
        /// Unlike SingleGame, this does not reset NetGameType before loading the stage scene.
        /// </summary>
        public void OnStart()
        {
            Debug.Log("시작");
            LoadScene(CommonData.SCENE_TYPE.STAGE);
        }

        public void OnGoShop()
        {
            LoadScene(CommonData.SCENE_TYPE.SHOP);
        }

        public void OnMultiPlay()
        {
            // 게임 모드 초기화..
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            // 로비로 이동..
            LoadScene(CommonData.SCENE_TYPE.MULTI_ROBBY);
        }

        /// <summary>
        /// Grants a bonus for each of these five car keys through PlayerDataManager.
        /// </summary>
        public void OnBonus()
        {
            int delay = Random.Range(1, 10);
            PlayerDataManager.Instance.AddBonus("Car32");
            PlayerDataManager.Instance.AddBonus("Car30");
            PlayerDataManager.Instance.AddBonus("Car29");
            PlayerDataManager.Instance.AddBonus("Car28");
            PlayerDataManager.Instance.AddBonus("Car25");
        }

        public void OnCloudTest()
        {
            GameServiceManager.Instance.ShowCloudSave();
        }

        public void OnSave()
        {
            string json = PlayerDataManager.Instance.GetSaveJson();
        }

        public void OnLoad()
        {
            // The result arrives in Instance_OnLoadCompleteEvent or Instance_OnLoadErrorEvent,
            // which were attached in initGameService.
            GameServiceManager.Instance.LoadFromCloud(CommonData.CLOUD_NAME);
        }

        /// <summary>
        /// Checks in priority order (alert, web view, More panel, option panel) and handles only
        /// the first one open. Exit is reached only when none are open.
        /// </summary>
        protected override void OnBackKeyEvent()
        {
            if(AlertManager.Instance.IsVisible)
            {
                AlertManager.Instance.Cancel();
            } else if (webView.GetVisibility())
            {
                OnWebClose();
            }
            else if(uiManager.State == UIManager.UIState.MORE)
            {
                // More 닫기..
                uiManager.CloseMore();
            }
            else if(uiManager.State == UIManager.UIState.OPTION)
            {
                // 옵션 닫기..
                uiManager.CloseOption();
            }
            else
            {
                Exit();
            }
        }

        /// <summary>
        /// Both the UI state and the native view are switched off. The view is only hidden, and the
        /// next blog press initialises it again.
        /// </summary>
        public void OnWebClose()
        {
            uiManager.SetWebView(false);
            webView.SetVisibility(false);
        }

        /// <summary>
        /// Only the game service events are released here. The IAP restore handlers are cleared by
        /// CommonIAP.ReleaseEvent at the next Init.
        /// </summary>
        protected override void Release()
        {
            GameServiceManager.Instance.ReleaseEvent();
        }

        public void OnReload()
        {
            // Reloading the title scene runs Init again, which re-subscribes every handler.
            LoadScene(CommonData.SCENE_TYPE.TITLE);
        }
    }
}

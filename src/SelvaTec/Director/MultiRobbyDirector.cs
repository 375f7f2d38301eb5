/*
 * Runs the multiplayer lobby scene: it shows the player's saved car, wires UI and game-service
 * events, and starts ranked (1:1 or 4P), friendly or practice games. After the service reports a
 * connection, each peer broadcasts a SHARE_INFO message carrying a random wait time, and once
 * waitList holds an entry for every player, CheckHost makes the peer with the largest value the
 * host of a ranked game, while a friendly game keeps its creator as host. The host numbers the
 * players, sends INIT_NUMBER with the stage list, counts INIT_NUMBER_COMPLETE replies in
 * ReceiveState, then broadcasts MOVE_TO_GAME and loads the stage itself; clients load the stage
 * when that message arrives. Two timers guard the flow: GameUpdate counts connectState down (5 s
 * while connecting, 10 s once connected) and leaves on expiry, and responseDelayProc cancels the
 * match when no data arrives in time. Session state is shared through the static CommonState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Game;
using SelvaTec.MultiPlay;
using SelvaTec.MultiPlay.GameData;
using SelvaTec.MultiPlay.NetData;
using SelvaTec.MultiPlay.UI;
using SelvaTec.Player;
using SelvaTec.Service;
using SelvaTec.Shop;

namespace SelvaTec.Director
{
    /// <summary>
    /// 멀티 로비 디렉터.
    /// </summary>
	public class MultiRobbyDirector : BaseDirector
    {
        /// <summary>
        /// 멀티인가
        /// </summary>
        private bool isMulti;

        /// <summary>
        /// 멀티 로비 UI 매니저.
        /// </summary>
        public MPRUIManager uiManager;

        /// <summary>
        /// 차 담을 객체
        /// </summary>
        public GameObject carContainer;
        /// <summary>
        /// 로비 뷰
        /// </summary>
        public GameObject lobbyView;

        /// <summary>
        /// 황금 자동차 매니저.
        /// </summary>
        public GoldDriveManager goldDriveManager;

        /// <summary>
        /// 리뷰 매니저.
        /// </summary>
        public ReviewManager ReviewManager;

        /// <summary>
        /// Shown only by the FAQ handler and hidden by OnWebClose, which the back key also calls
        /// while the view is visible.
        /// </summary>
        public WebViewObject webView;

        /// <summary>
        /// 차관리자
        /// </summary>
        private CarManager carManager;

        /// <summary>
        /// 리시브 상태
        /// </summary>
        private ReceiveState resState;

        /// <summary>
        /// 호스트 결정을 위한 시간 리스트
        /// </summary>
        private Dictionary<string, float> waitList;

        /// <summary>
        /// 시간 갱신 체크용 시간..
        /// </summary>
        private float startTime = 0f;

        /// <summary>
        /// 연결 상태
        /// </summary>
        private CommonData.CONNECT_STATE connectState = CommonData.CONNECT_STATE.NONE;

        /// <summary>
        /// 대기..
        /// </summary>
        private bool wait;

        /// <summary>
        /// 대기 시간
        /// </summary>
        private int waitTime;


        /// <summary>
        /// 최초 실행 시.
        /// </summary>
        protected override void FirstRun()
        {
            CommonAnalytics.Instance.StartMultiStay();
            isMulti = true;
            // A fresh NetPlayer must exist before any connection event, because OnConnectedEvent
            // calls Init on it and the message parsers store player numbers and info in it.
            CommonState.NetPlayer = new NetPlayer();
        }

        /// <summary>
        /// 초기화  로비에 최초로 실행되는 거..
        /// </summary>
        protected override void Init()
        {
            // Play state, pictures and friend-play data are reset first, so values left by an
            // earlier scene do not carry into this lobby.
            CommonState.PlayState = CommonData.GAME_STATE.NONE;
            CommonState.ClearPicture();

            setEffect();
            CommonState.ClearFriendPlay();
            // Both managers are initialised before initEvent subscribes to their events and before
            // loadMyCar pushes car stats into the UI.
            uiManager.Init();
            goldDriveManager.Init();
            initEvent();

            setGameServceEvent();


            // The car is loaded after the UI is ready, since loadMyCar calls
            // uiManager.UpdateCarInfo.
            loadMyCar();


            // If the scene opens with a ranked type still set in CommonState.NetGameType,
            // matchmaking for that type restarts at once; any other value is treated as a plain
            // lobby entry.
            switch (CommonState.NetGameType)
            {
                case CommonNetData.GAME.RANK_1ON1:
                    createRank1on1();
                    break;
                case CommonNetData.GAME.RANK_4P:
                    createRank4P();
                    break;
                default:
                    // Review prompt, cloud save and front ad run only when the previous scene is
                    // known and is neither the title nor the shop; a null OldScene skips all
                    // three.
                    if (CommonState.OldScene != null && !CommonState.OldScene.Equals("GameTitle") && !CommonState.OldScene.Equals("GameShop"))
                    {

                        ReviewManager.Show();
                        SaveCloud();
                        ShowFrontAd();
                    }
                    break;
            }

            if (PlayerDataManager.Instance.HasRewardAchievement)
            {
                uiManager.ShowCarNewIcon();
            }


        }

        /// <summary>
        /// Ad에 따른 포지션 변경.
        /// </summary>
        private void adjumentPosition()
        {
            // The car container's height is 2 by default and 2.75 when ads are removed; X and Z
            // are kept as they are.
            float y = 2f;

            if (PlayerDataManager.Instance.IsRemoveAD)
            {
                y = 2.75f;
            }

            carContainer.transform.localPosition = new Vector3(carContainer.transform.localPosition.x, y, carContainer.transform.localPosition.z);
        }

        /// <summary>
        /// 나의 차를 로드.
        /// </summary>
        private void loadMyCar()
        {
            // The prefab comes from Resources under "Car/" plus the saved model name, so the model
            // stored in PlayerDataManager decides which car appears.
            GameObject origin = Resources.Load<GameObject>("Car/" + PlayerDataManager.Instance.CarModel);


            GameObject car = Instantiate<GameObject>(origin);

            // The car is parented under carContainer and reset to local origin and unit scale, so
            // the container alone decides where it sits; hiding the container during matchmaking
            // hides the car too.
            car.transform.SetParent(carContainer.transform);
            car.transform.localPosition = Vector3.zero;
            car.transform.localScale = new Vector3(1f, 1f, 1f);

            carManager = car.GetComponent<CarManager>();
            // The sound flag is set before Init, and Running is started only after the UI has
            // received the car's info.
            carManager.IsSpecialSound = false;
            carManager.Init();

            Debug.Log("차 능력치 설정.");

            uiManager.UpdateCarInfo(carManager, true);

            carManager.Running();

        }

        /// <summary>
        /// 이벤트 초기화.
        /// </summary>
        private void initEvent()
        {

            uiManager.OnSigninEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnSigninEvent);

            uiManager.OnGoMainEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnGoMainEvent);

            uiManager.OnRank1on1GameEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnRank1on1GameEvent);
            uiManager.OnRank4PGameEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnRank4PGameEvent);
            uiManager.OnFriendGameEvent += new MPRUIManager.MPRUIStageDelegate(UiManager_OnFriendGameEvent);
            uiManager.OnFriendGameJoinEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnFriendGameJoinEvent);


            uiManager.OnPracticeGameEvent += new MPRUIManager.MPRUIStageDelegate(UiManager_OnPracticeGameEvent);

            uiManager.OnLeaveEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnLeaveEvent);

            uiManager.OnCancelEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnCancelEvent);
            uiManager.OnRankGameCancelEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnRankGameCancelEvent);
            uiManager.OnMainEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnMainEvent);

            uiManager.OnShopEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnShopEvent);
            uiManager.OnOutDriveEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnOutDriveEvent);

            uiManager.OnLeaderboardEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnLeaderboardEvent);
            uiManager.OnArchievementEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnArchievementEvent);

            uiManager.OnFAQEvent += new MPRUIManager.MPRUIDelegate(UiManager_OnFAQEvent);

            // The gold drive chain: OnLoadComplete starts the drive, arrival shows the back
            // button, and finishing the drive out calls GoNextScene.
            goldDriveManager.OnInCompleteEvent += new GoldDriveManager.GoldDriveManagerDelegate(GoldDriveManager_OnInCompleteEvent);
            goldDriveManager.OnOutCompleteEvent += new GoldDriveManager.GoldDriveManagerDelegate(GoldDriveManager_OnOutCompleteEvent);

        }

        private void UiManager_OnFAQEvent()
        {

            Debug.Log("블로그..블로그를 보자!");
            // The web background is switched on before the view opens, and OnWebClose switches it
            // off again.
            uiManager.SetWebBackground(true);

            webView.Init((string msg) =>
            {
                Debug.Log("init > " + msg);
            }, false);

            // SetMargins takes left, top, right and bottom, so the page is inset by 30 on three
            // sides and by 120 at the top.
            webView.SetMargins(30, 120, 30, 30);

            webView.LoadURL(CommonData.MULTI_HELP_URL);
            webView.SetVisibility(true);
        }

        /// <summary>
        /// 황금 자동차 드라이브 나가기.
        /// </summary>
        private void GoldDriveManager_OnOutCompleteEvent()
        {
            // Reached when the drive-out animation ends; this is the step that actually moves on
            // to the next scene.
            GoNextScene();

        }

        /// <summary>
        /// 자동차 드라이브 들어가기..
        /// </summary>
        private void GoldDriveManager_OnInCompleteEvent()
        {
            uiManager.SetGoldDriveBackButton(true);
        }

        /// <summary>
        /// 골든 드라이브 나가기..
        /// </summary>
        private void UiManager_OnOutDriveEvent()
        {
            Debug.Log("응");
            // The out-drive button calls the same GoGoCar that OnLoadComplete calls.
            goldDriveManager.GoGoCar();
        }


        /// <summary>
        /// 랭크 취소
        /// </summary>
        private void UiManager_OnRankGameCancelEvent()
        {
            // Setting NetGameType to NONE makes the back key go to the title again instead of only
            // leaving; unlike the plain cancel, this one also hides the gold drive and shows
            // lobbyView.
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            carContainer.SetActive(true);
            uiManager.Menu();

            goldDriveManager.Hide();
            lobbyView.SetActive(true);
            GameServiceManager.Instance.Leave();
        }

        /// <summary>
        /// 업적.
        /// </summary>
        private void UiManager_OnArchievementEvent()
        {
            GameServiceManager.Instance.ShowAchievement();
        }

        /// <summary>
        /// 리더보드.
        /// </summary>

        private void UiManager_OnLeaderboardEvent()
        {
            GameServiceManager.Instance.ShowLeaderBoard();
        }

        /// <summary>
        /// 상점.
        /// </summary>
        private void UiManager_OnShopEvent()
        {
            LoadScene(CommonData.SCENE_TYPE.SHOP);
        }

        /// <summary>
        /// 타이틀로..
        /// </summary>
        private void UiManager_OnMainEvent()
        {
            LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        /// <summary>
        /// 랭크 캔슬.
        /// </summary>
        private void UiManager_OnCancelEvent()
        {
            // Leaves and returns to the menu, but leaves goldDriveManager, lobbyView and
            // connectState as they are.
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            GameServiceManager.Instance.Leave();
            carContainer.SetActive(true);
            uiManager.Menu();
        }


        /// <summary>
        /// 친구 게임에 참가함.
        /// </summary>
        private void UiManager_OnFriendGameJoinEvent()
        {

            // A joiner is never host; CheckHost skips the election for FRIENDLY, so IsHost stays
            // false and this peer waits for the creator's INIT_NUMBER.
            CommonState.Game = CommonData.GAME.MULTI;
            CommonState.NetState = CommonNetData.STATE.SEARCH;
            uiManager.Wait();

            carContainer.SetActive(false);
            CommonState.NetGameType = CommonNetData.GAME.FRIENDLY;
            CommonState.IsHost = false;
            GameServiceManager.Instance.JoinGame();
        }

        private void UiManager_OnLeaveEvent()
        {
            // The room is left before the title scene is loaded.
            GameServiceManager.Instance.Leave();
            LoadScene(CommonData.SCENE_TYPE.TITLE);

        }

        /// <summary>
        /// 4P 랭크
        /// </summary>
        private void UiManager_OnRank4PGameEvent()
        {
            createRank4P();
        }

        /// <summary>
        /// 4P 랭크 생성
        /// </summary>
        private void createRank4P()
        {
            // The analytics tag is logged before the shared createRankGame path runs.
            CommonAnalytics.Instance.MultiGameType(CommonData.LogMultiType.RANK4);

            createRankGame(CommonNetData.GAME.RANK_4P);
        }

        /// <summary>
        /// 1:1 랭크
        /// </summary>
        private void UiManager_OnRank1on1GameEvent()
        {
            createRank1on1();
        }

        /// <summary>
        /// 1:1 랭크 게임 생성.
        /// </summary>
        private void createRank1on1()
        {
            // The analytics tag is logged, and the UI log is updated, before the shared
            // createRankGame path runs.
            CommonAnalytics.Instance.MultiGameType(CommonData.LogMultiType.RANK2);

            uiManager.SetLog("1:1 랭크 생성");
            createRankGame(CommonNetData.GAME.RANK_1ON1);

        }

        /// <summary>
        /// 그 외 랭크 게임 생성.
        /// </summary>
        /// <param name="game"></param>
        private void createRankGame(CommonNetData.GAME game)
        {

            // connectState goes back to NONE so that the next connecting report restarts the
            // countdown clock in Instance_OnConnectingEvent.
            connectState = CommonData.CONNECT_STATE.NONE;
            CommonAnalytics.Instance.StartRankMade();
            CommonState.Game = CommonData.GAME.MULTI;
            CommonState.NetState = CommonNetData.STATE.SEARCH;
            uiManager.Wait();

            // The lobby car is hidden while a match is being searched; LobbyView and the cancel
            // handlers show it again.
            carContainer.SetActive(false);

            // RANK_1ON1 and any other value keep the defaults 2 and 0; only RANK_4P switches them
            // to 4 and 1 before they are passed to CreateGame.
            uint minValue = 2;
            uint type = 0;

            switch (game)
            {

                case CommonNetData.GAME.RANK_4P:
                    minValue = 4;
                    type = 1;
                    break;
            }


            CommonState.NetGameType = game;
            // IsHost starts false; for ranked games the real host is chosen later in CheckHost by
            // the wait-time election.
            CommonState.IsHost = false;
            uiManager.SetLog("방만들기 시작..");
            GameServiceManager.Instance.CreateGame(minValue, type, true);
        }

        /// <summary>
        /// 친구 만들기.
        /// </summary>
        /// <param name="stageList"></param>
        private void UiManager_OnFriendGameEvent(List<string> stageList)
        {
            CommonState.Game = CommonData.GAME.MULTI;
            // The chosen stages are stored before the game is created, so the host's moveToGame
            // can later pick one through GetStage.
            CommonState.SetStageList(stageList);

            createFriendly();
        }

        /// <summary>
        /// 친구 게임 생성.
        /// </summary>
        private void createFriendly()
        {
            connectState = CommonData.CONNECT_STATE.NONE;
            CommonAnalytics.Instance.MultiGameType(CommonData.LogMultiType.FRIEND);

            CommonState.NetState = CommonNetData.STATE.SEARCH;
            uiManager.Wait();
            carContainer.SetActive(false);
            CommonState.NetGameType = CommonNetData.GAME.FRIENDLY;
            // The creator of a friendly game is its host, and CheckHost keeps that because it
            // skips the election for FRIENDLY.
            CommonState.IsHost = true;
            GameServiceManager.Instance.CreateInvitationGame(2, 4, 2, true);
        }

        /// <summary>
        /// 연습하기 선택.
        /// </summary>
        /// <param name="stageList"></param>
        private void UiManager_OnPracticeGameEvent(List<string> stageList)
        {
            // Practice skips the game service entirely: NetGameType is NONE, Game is PRACTICE, and
            // the scene loads the stage GetStage returns from the list just stored.
            CommonAnalytics.Instance.MultiGameType(CommonData.LogMultiType.PRACTICE);

            CommonState.SetStageList(stageList);
            CommonState.NetGameType = CommonNetData.GAME.NONE;

            CommonState.Game = CommonData.GAME.PRACTICE;

            LoadScene(CommonState.GetStage(), true);

        }

        /// <summary>
        /// 클리어 백 메인 선택.
        /// </summary>
        private void UiManager_OnGoMainEvent()
        {
            LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        /// <summary>
        /// 로그인.
        /// </summary>
        private void UiManager_OnSigninEvent()
        {
            GameServiceManager.Instance.Signin();
        }

        /// <summary>
        /// 멀티 위한 게임 서비스 이벤트 설정.
        /// </summary>
        private void setGameServceEvent()
        {
            // All service handlers are attached before InitService is called; Release detaches
            // them through ReleaseEvent.
            GameServiceManager.Instance.OnSigninEvent += new GameServiceManager.GSMDelegate(Instance_OnSigninEvent);
            GameServiceManager.Instance.OnSigninCompleteEvent += new GameServiceManager.GSMBoolDelegate(Instance_OnSigninCompleteEvent);
            GameServiceManager.Instance.OnGameCancelEvent += new GameServiceManager.GSMDelegate(Instance_OnGameCancelEvent);
            GameServiceManager.Instance.OnConnectingEvent += new GameServiceManager.GSMConnectingDelegate(Instance_OnConnectingEvent);
            GameServiceManager.Instance.OnConnectedEvent += new GameServiceManager.GSMConnectedDelegate(Instance_OnConnectedEvent);
            GameServiceManager.Instance.OnDisconnectedPlayerEvent += new GameServiceManager.GSMDisconnectedDelegate(Instance_OnDisconnectedPlayerEvent);
            GameServiceManager.Instance.OnDisconnectEvent += new GameServiceManager.GSMDelegate(Instance_OnDisconnectEvent);
            GameServiceManager.Instance.OnReceivedDataEvent += new GameServiceManager.GSMReceivedDelegate(Instance_OnReceivedDataEvent);

            GameServiceManager.Instance.OnNotSupportEvent += new GameServiceManager.GSMDelegate(Instance_OnNotSupportEvent);
            GameServiceManager.Instance.OnLeftEvent += new GameServiceManager.GSMDelegate(Instance_OnLeftEvent);

            GameServiceManager.Instance.InitService();
        }



        private void Instance_OnDisconnectEvent()
        {
            // A disconnect only restores the lobby view, with no Leave call and no alert, unlike
            // cancelGame.
            LobbyView();
        }

        private void Instance_OnLeftEvent()
        {
            Debug.Log("떠남.");

            // Besides restoring the menu, this resets connectState, which stops the GameUpdate
            // countdown.
            uiManager.Menu();
            carContainer.SetActive(true);
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            connectState = CommonData.CONNECT_STATE.NONE;
        }

        protected override void InviteAlarm(string userName)
        {
            // An invitation only marks the join button with a new icon; joining happens when the
            // player presses it.
            uiManager.ShowJoinNewIcon();
        }


        private void Instance_OnGameCancelEvent()
        {
            // The room is left and an alert is shown, and NetGameType is reset; the menu and car
            // are not restored here.
            GameServiceManager.Instance.Leave();
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_GAME_CANCEL), null);
            CommonState.NetGameType = CommonNetData.GAME.NONE;
        }

        private void Instance_OnNotSupportEvent()
        {
            Debug.Log("지원하지 않음..");

            // After the alert, the full lobby is restored the same way the ranked cancel does it.
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_NOT_SUPPORT_MULTI), null);

            carContainer.SetActive(true);

            uiManager.Menu();

            goldDriveManager.Hide();

            lobbyView.SetActive(true);

            CommonState.NetGameType = CommonNetData.GAME.NONE;
        }

        /// <summary>
        /// 로그인 완료 결과..
        /// </summary>
        /// <param name="b"></param>
        private void Instance_OnSigninCompleteEvent(bool b)
        {
            // The sign-in result is passed straight to the UI.
            uiManager.SigninComplete(b);
            Debug.Log("로그인 완료..");

            if (GameServiceManager.Instance.HasInvitation())
            {
            }

        }

        /// <summary>
        /// 로그인 처리 중.
        /// </summary>
        private void Instance_OnSigninEvent()
        {
            uiManager.Sign();
        }

        /// <summary>
        /// 데이터 받음..
        /// </summary>
        /// <param name="s"></param>
        /// <param name="buff"></param>
        private void Instance_OnReceivedDataEvent(string s, byte[] buff)
        {
            // All incoming data goes through receiveDataParse, which filters it by network state
            // and message target.
            receiveDataParse(s, buff);


        }

        /// <summary>
        /// 연결 실패..
        /// </summary>
        /// <param name="playerList"></param>
        private void Instance_OnDisconnectedPlayerEvent(string[] playerList)
        {


            // Any player dropping cancels the whole match for this peer; the ids in playerList are
            // not examined.
            cancelGame();
        }

        /// <summary>
        /// 게임 떠남.
        /// </summary>
        private void cancelGame()
        {
            // Shared exit for failures: it is reached from a dropped player, from a malformed
            // INIT_NUMBER and from the responseDelayProc timeout.
            GameServiceManager.Instance.Leave();
            LobbyView();
            AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_GAME_CANCEL), null);
        }

        /// <summary>
        /// 로비가 보이도록..
        /// </summary>
        private void LobbyView()
        {
            // Menu, car and NetGameType are restored, but connectState is left as it is.
            uiManager.Menu();
            carContainer.SetActive(true);
            CommonState.NetGameType = CommonNetData.GAME.NONE;
        }

        /// <summary>
        /// 연결중.
        /// </summary>
        /// <param name="v"></param>
        private void Instance_OnConnectingEvent(float v)
        {
            Debug.Log("연결중. : " + v + " / " + this.connectState);

            // Only the first connecting report after NONE starts the clock; later progress reports
            // leave startTime alone, so the 5 s countdown keeps running.
            if (this.connectState == CommonData.CONNECT_STATE.NONE)
            {
                this.startTime = Time.time;

                connectState = CommonData.CONNECT_STATE.CONNECTING;
            }
        }

        /// <summary>
        /// 연결 완료.
        /// </summary>
        /// <param name="b"></param>
        private void Instance_OnConnectedEvent(bool b)
        {
            // startTime is reset so the countdown switches to the 10 s wait limit, measured from
            // the moment of connection.
            this.startTime = Time.time;
            connectState = CommonData.CONNECT_STATE.CONNECTED;
            CommonState.LapCount = 0;
            uiManager.SetLog("연결되었습니다. : " + b);

            if (b)
            {
                uiManager.SetGoldDriveBackButton(false);
                // NetPlayer is set up with this peer's id and the service's player list before any
                // SHARE_INFO is parsed, because commonMessageParse compares the collected count
                // with NetPlayer.PlayerCount.
                CommonState.NetPlayer.Init(GameServiceManager.Instance.ID, GameServiceManager.Instance.PlayerList);
                uiManager.SetLog("정보 설정..");

                float wTime = 0;

                // The int Range excludes its maximum, so y is 1 to 99, and wTime falls between 0.1
                // and 100*y; for example y = 37 gives 0.1 to 3700. The lower bound keeps every
                // value above the 0 that CheckHost starts from.
                int y = UnityEngine.Random.Range(1, 100);
                wTime = UnityEngine.Random.Range(0.1f, 100f * y);


                CommonState.NetState = CommonNetData.STATE.CONNECTED;

                ConnectData cd = new ConnectData();
                cd.WaitTime = wTime;
                cd.Nick = GameServiceManager.Instance.Nick;
                cd.AvatarPath = GameServiceManager.Instance.Avatar;
                cd.CarModel = PlayerDataManager.Instance.CarModel;

                Debug.Log("내 시간 ---------------------------------------");
                Debug.Log("time : " + wTime);
                Debug.Log("-----------------------------------------------");

                uiManager.SetLog("닉네임 : " + GameServiceManager.Instance.Nick);
                uiManager.SetLog("아바타 : " + GameServiceManager.Instance.Avatar);
                uiManager.SetLog("차 : " + PlayerDataManager.Instance.CarModel);
                Debug.Log("연결됐음.." + cd.WaitTime);

                // waitList is rebuilt on each successful connection so stale entries are dropped,
                // and this peer's own value is added directly rather than through a received
                // message.
                waitList = new Dictionary<string, float>();
                waitList.Add(GameServiceManager.Instance.ID, wTime);

                //서버에게 호스트 선택 이전에 내 닉네임과 차 만 전송하도록..
                uiManager.SetLog("정보를 보냅니다..");

                // Every peer sends its value to ALL, so barring equal values all peers hold the
                // same set and CheckHost picks the same host on each of them.
                bool res = CommonUtil.SendReliableData(CommonNetData.TARGET.ALL, CommonNetData.PLAY.SHARE_INFO, cd);
                uiManager.SetLog("정보를 보냈습니다. : " + res);
            }
            else
            {
                // On failure connectState returns to NONE, which stops the countdown, and the menu
                // and car come back.
                connectState = CommonData.CONNECT_STATE.NONE;
                uiManager.Menu();

                carContainer.SetActive(true);
                Debug.Log("OnConnected False > 방 연결상태 : " + GameServiceManager.Instance.IsConnected());

            }

            // The rank-made timing ends for both outcomes.
            CommonAnalytics.Instance.EndRankMade();
        }

        /// <summary>
        /// 가짜 데이터 플레이.
        /// </summary>
        private void FakePlay()
        {
            // Builds a two-player session with ids "a" for this peer and "b" for the other, then
            // feeds the same SHARE_INFO through commonMessageParse twice, so the second pass meets
            // a sender already in waitList.
            List<string> list = new List<string>();
            list.Add("a");
            list.Add("b");

            CommonState.NetPlayer.Init("a", list);
            // CommonState.WAIT_TIME is rewritten as Time.time minus its old value, and the fake
            // peer's wait time is set one below that result.
            CommonState.WAIT_TIME = Time.time - CommonState.WAIT_TIME;


            CommonState.NetState = CommonNetData.STATE.CONNECTED;

            ConnectData cd = new ConnectData();
            cd.WaitTime = CommonState.WAIT_TIME - 1;
            cd.Nick = "b Player";
            cd.CarModel = PlayerDataManager.Instance.CarModel;

            GameMessage gm = new GameMessage();
            gm.PlayType = CommonNetData.PLAY.SHARE_INFO;
            gm.SetData(cd);
            commonMessageParse("b", gm);

            commonMessageParse("b", gm);
        }

        /// <summary>
        /// 데이터 수신.
        /// </summary>
        private void receiveDataParse(string sender, byte[] buff)
        {
            // Any incoming message clears wait, which ends responseDelayProc on its next pass;
            // parsers that need to keep waiting call responseDelay again, which sets wait and
            // restarts the watchdog.
            wait = false;

            switch (CommonState.NetState)
            {
                // Data that arrives while still searching is dropped.
                case CommonNetData.STATE.SEARCH:
                    break;
                case CommonNetData.STATE.CONNECTED:

                    GameMessage gm = CommonUtil.ByteToObject<GameMessage>(buff);



                    switch (gm.Target)
                    {

                        case CommonNetData.TARGET.ALL:
                            commonMessageParse(sender, gm);
                            break;
                        // Messages addressed to HOST are client replies and are handled by
                        // clientMessageParse only on the host; CLIENT messages come from the host
                        // and go to hostMessageParse only on non-hosts, so each peer ignores
                        // traffic meant for the other role.
                        case CommonNetData.TARGET.HOST:
                            if (CommonState.IsHost)
                            {
                                clientMessageParse(sender, gm);
                            }
                            break;
                        case CommonNetData.TARGET.CLIENT:
                            if (!CommonState.IsHost)
                            {
                                hostMessageParse(sender, gm);
                            }
                            break;
                    }

                    break;
            }



        }

        /// <summary>
        /// 호스트가 처리하는 메시지..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="gm"></param>
        private void hostMessageParse(string sender, GameMessage gm)
        {
            switch (gm.PlayType)
            {
                case CommonNetData.PLAY.INIT_NUMBER:

                    string myID = GameServiceManager.Instance.ID;

                    NumberData data = gm.GetData<NumberData>();

                    // A missing payload, missing lists or lists of different lengths cancel the
                    // game instead of being indexed.
                    if (data == null || data.IDList == null || data.Host == null || data.IDList.Count != data.Host.Count)
                    {
                        cancelGame();
                        break;
                    }

                    List<string> IDList = data.IDList;
                    List<bool> hostList = data.Host;

                    // Each player's position in the host's list becomes its number. For example,
                    // with IDList [p1, me, p3] and Host [true, false, false], NetNumber becomes 1,
                    // p1 is stored as number 0 and host, and p3 as number 2.
                    for (int i = 0, count = IDList.Count; i < count; i++)
                    {
                        string id = IDList[i];
                        bool isHost = hostList[i];


                        if (string.Equals(id, myID))
                        {
                            CommonState.NetNumber = i;
                        }
                        else
                        {
                            CommonState.NetPlayer.SetNumber(id, i, isHost);
                        }
                    }

                    // The local stage list is replaced with the one the host sent.
                    CommonState.SetStageList(data.StageList);

                    Debug.Log("클라이언트 넘버 설정 완료..");
                    // Completion is reported to the host, then the watchdog restarts to wait for
                    // MOVE_TO_GAME; if nothing arrives in time, cancelGame runs.
                    CommonUtil.SendReliableData(CommonNetData.TARGET.HOST, CommonNetData.PLAY.INIT_NUMBER_COMPLETE);

                    responseDelay();
                    break;
                case CommonNetData.PLAY.MOVE_TO_GAME:

                    //해당 스테이지로 이동.
                    GoMultiGame gmg = gm.GetData<GoMultiGame>();

                    // The client loads the stage the host named, rather than choosing one itself.
                    Debug.Log("게임 씬으로 이동합니다.. " + gmg.StageName);
                    if (CommonState.NetGameType != CommonNetData.GAME.FRIENDLY)
                    {
                        LoadScene(gmg.StageName, true);
                    }
                    else
                    {
                        LoadScene(gmg.StageName, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// 클라이언트가 처리하는 메시지..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="gm"></param>
        private void clientMessageParse(string sender, GameMessage gm)
        {
            if (CommonState.IsHost)
            {
                Debug.Log("Client Message > " + gm.PlayType);

                switch (gm.PlayType)
                {
                    case CommonNetData.PLAY.INIT_NUMBER_COMPLETE:
                        Debug.Log("넘버 설정 응답.." + sender);
                        // resState exists here because CheckHost creates it on the host before
                        // setNumber sends INIT_NUMBER; once every player has replied, AllResponse
                        // lets moveToGame run.
                        resState.Response(sender);

                        if (resState.AllResponse())
                        {
                            Debug.Log("응답완료.");
                            moveToGame();
                        }
                        else
                        {
                            Debug.Log("아직 다 응답 안함..");
                        }

                        break;
                }

            }

        }

        private void moveToGame()
        {
            Debug.Log("호스트는 이동하라..");


            //난 호스트이니까..
            //스테이지 선정해서 이동해

            string stage = string.Empty;

            // A friendly game picks from the stage list chosen in the UI, while ranked games use
            // GetRankStage.
            if (CommonState.NetGameType == CommonNetData.GAME.FRIENDLY)
            {
                stage = CommonState.GetStage();
            }
            else
            {
                stage = CommonState.GetRankStage();
            }


            GoMultiGame gmg = new GoMultiGame();
            gmg.StageName = stage;

            // MOVE_TO_GAME goes to the clients before the host loads its own scene, so the message
            // is sent while this director is still active.
            CommonUtil.SendReliableData(CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.MOVE_TO_GAME, gmg);

            //게임 씬으로 이동..
            if (CommonState.NetGameType != CommonNetData.GAME.FRIENDLY)
            {
                LoadScene(stage, true);
            }
            else
            {
                LoadScene(stage, true);
            }


        }

        /// <summary>
        /// 로딩 완료..
        /// </summary>
        protected override void OnLoadComplete()
        {

            Debug.Log("로딩 완료.. 자동차 출발!");
            // Starts the drive-out; when it completes, GoldDriveManager_OnOutCompleteEvent calls
            // GoNextScene.
            goldDriveManager.GoGoCar();
        }

        /// <summary>
        /// 공통 메시지 처리.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="gm"></param>
        private void commonMessageParse(string sender, GameMessage gm)
        {
            switch (gm.PlayType)
            {

                case CommonNetData.PLAY.SHARE_INFO:
                    uiManager.SetLog("정보 공유 데이터 받음..");
                    ConnectData ccd = gm.GetData<ConnectData>();

                    // The sender's nick, avatar and car are stored in NetPlayer before its wait
                    // time is counted.
                    CommonState.NetPlayer.SetPlayerInfo(sender, ccd);

                    uiManager.SetLog("받은정보 ------------------------------------------------------------------------");

                    uiManager.SetLog("정보 : " + ccd.Nick + " / " + ccd.CarModel + " / " + ccd.WaitTime);
                    //player에 정보 등록하고.. 

                    uiManager.SetLog("---------------------------------------------------------------------------------");

                    // Only the first value from each sender is kept, so repeated SHARE_INFO
                    // messages cannot inflate the count.
                    if (!waitList.ContainsKey(sender))
                    {
                        waitList.Add(sender, ccd.WaitTime);
                    }



                    //정보를 보낸 플레이어 수와 플레이어 수가 같으면.. 호스트 선택 이벤트 발생..
                    if (waitList.Keys.Count == CommonState.NetPlayer.PlayerCount)
                    {
                        // The election runs once entries match the player count; in a 4P game that
                        // is this peer's own entry plus three received ones.
                        CheckHost();
                    }

                    break;

            }

        }

        /// <summary>
        /// 호스트 검사
        /// </summary>
        private void CheckHost()
        {

            uiManager.SetLog("호스트 결정..");
            // Friendly games skip the election, so IsHost keeps the value set when the game was
            // created or joined.
            if (CommonState.NetGameType != CommonNetData.GAME.FRIENDLY)
            {
                //난 클라이언트
                CommonState.IsHost = false;

                string me = GameServiceManager.Instance.ID;
                string hostPlayer = string.Empty;
                float time = 0;
                // This is a linear maximum scan. The strict less-than keeps the first of equal
                // values in enumeration order, and since every value is at least 0.1, hostPlayer
                // is always set. For example, {me: 120.5, p2: 3400.2} makes p2 the host.
                foreach (string id in waitList.Keys)
                {
                    float wT = waitList[id];

                    Debug.Log("Host > " + id + " / " + wT + " - " + me);

                    if (time < wT)
                    {
                        hostPlayer = id;
                        time = wT;
                    }
                }

                Debug.Log("호스트 > " + hostPlayer + " / " + me);

                if (hostPlayer.Equals(me))
                {
                    uiManager.SetLog("호스트 입니다.");
                    CommonState.IsHost = true;
                }
                else
                {
                    uiManager.SetLog("클라이언트입니다.");
                    CommonState.IsHost = false;
                }
            }


            // The host builds a ReceiveState from NetPlayer to track replies and then numbers the
            // players; a client starts the watchdog while it waits for INIT_NUMBER.
            if (CommonState.IsHost)
            {

                //호스트는 리시브 데이터를 관리하자..
                resState = new ReceiveState();
                resState.Init(CommonState.NetPlayer);

                /*
                 넘버 설정 및 플레이어에게 보낸다.. 
                 스테이지 선정.
                */
                setNumber();
            }
            else
            {
                //호스트의 처리를 대기한다.
                responseDelay();
            }

        }

        /// <summary>
        /// 대기 시간
        /// </summary>
        private void responseDelay()
        {
            // wait is set and the counter cleared before the restart, so the new run counts from
            // zero.
            wait = true;
            waitTime = 0;

            // A watchdog still running from an earlier wait is stopped, so only one counts.
            StopCoroutine("responseDelayProc");
            StartCoroutine("responseDelayProc");
        }

        private IEnumerator responseDelayProc()
        {

            while (wait)
            {

                // The counter rises before each one-second yield: it is 1 at once, and reaches 10
                // on the tenth pass, about nine seconds after the start, which triggers cancelGame
                // unless incoming data has already cleared wait.
                waitTime++;

                if (waitTime == 10) //10초가 지나면..
                {

                    cancelGame();
                    break;
                }

                yield return new WaitForSeconds(1.0f);
            }

        }

        /// <summary>
        /// 브로드 캐스팅 넘버 설정.
        /// </summary>
        private void setNumber()
        {
            Debug.Log("번호 선정..");
            // Numbers follow the order of the service's PlayerList; the host marks itself true and
            // registers every other player as a non-host.
            string myID = GameServiceManager.Instance.ID;

            List<string> list = GameServiceManager.Instance.PlayerList;

            NumberData data = new NumberData();

            for (int i = 0, count = list.Count; i < count; i++)
            {
                string id = list[i];
                bool host = false;

                if (myID.Equals(id))
                {
                    //내 번호는 호스트에서 알 필요가 없음.
                    CommonState.NetNumber = i;
                    host = true;
                }
                else
                {

                    CommonState.NetPlayer.SetNumber(id, i, false);

                }

                data.AddID(id, host);

                Debug.Log("Number : " + id + " / " + i);
            }

            data.StageList = CommonState.StageList;

            // ReadyState runs before INIT_NUMBER is sent, so replies are counted against a
            // prepared state.
            resState.ReadyState();

            Debug.Log("넘버설정을 하시오");
            CommonUtil.SendReliableData(CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.INIT_NUMBER, data);

            // The host runs the same watchdog while it collects completion replies.
            responseDelay();
        }

        /// <summary>
        /// 백 키 입력..
        /// </summary>
        protected override void OnBackKeyEvent()
        {
            // The back key closes the topmost layer first: alert, then review, then web view, then
            // stage selector; during a match it only leaves the room, and otherwise it returns to
            // the title.
            if (AlertManager.Instance.IsVisible)
            {
                AlertManager.Instance.Close();
            }
            else if (ReviewManager.IsOpen)
            {
                ReviewManager.Hide();
            }
            else if (webView.GetVisibility())
            {
                OnWebClose();
            }
            else if (uiManager.IsStageSelectVisible)
            {
                uiManager.CloseStageSelector();
            }
            else if (CommonState.NetGameType != CommonNetData.GAME.NONE)
            {
                Debug.Log("나감..");
                GameServiceManager.Instance.Leave();
            }
            else
            {
                LoadScene(CommonData.SCENE_TYPE.TITLE);
            }
        }

        public void OnWebClose()
        {
            // Clears the web background that UiManager_OnFAQEvent switched on.
            uiManager.SetWebBackground(false);
            webView.SetVisibility(false);
        }

        protected override void GameUpdate()
        {
            if (connectState != CommonData.CONNECT_STATE.NONE)
            {
                // The countdown limit is 10 s once connected and 5 s while connecting.
                int maxTimeCount = 10;

                if (connectState == CommonData.CONNECT_STATE.CONNECTING)
                {
                    maxTimeCount = 5;
                }


                // Whole seconds since startTime, turned into a countdown: with a limit of 10 and
                // 3.7 s gone, (int)3.7 = 3, so 10 - 3 = 7 is shown.
                int timeCount = (int)(Time.time - startTime);

                // It counts whole seconds since startTime, turned into a countdown: with a 10 s
                // limit and 3.7 s elapsed, (int)3.7 is 3, so 10 - 3 = 7 is shown.
                timeCount = maxTimeCount - timeCount;

                switch (connectState)
                {
                    case CommonData.CONNECT_STATE.CONNECTING:
                        uiManager.UpdateConnectingTime(timeCount);
                        break;
                    case CommonData.CONNECT_STATE.CONNECTED:
                        uiManager.UpdateWaitTime(timeCount);
                        break;
                }

                //커넥트 실패..
                if (timeCount <= 0)
                {
                    // connectState is cleared before Leave, so each timeout calls Leave only once
                    // rather than every frame.
                    connectState = CommonData.CONNECT_STATE.NONE;
                    GameServiceManager.Instance.Leave();
                }

            }
        }

        protected override void OnPause(bool isPause)
        {
            Debug.Log("일시정지 : " + isPause + " / " + connectState);

            // Only resuming matters: if the app comes back while still connecting and the service
            // is not connected, the room is left.
            if (isPause == false)
            {
                switch (connectState)
                {
                    case CommonData.CONNECT_STATE.CONNECTING:
                        if (!GameServiceManager.Instance.IsConnected())
                        {
                            GameServiceManager.Instance.Leave();

                        }
                        break;
                }

            }
        }


        protected override void Release()
        {
            // Detaches the game-service handlers that setGameServceEvent attached.
            GameServiceManager.Instance.ReleaseEvent();
        }
    }
}

/*
 * Runs one networked multiplayer race scene: it sets up the stage, spawns a car for every remote
 * player plus the local car, and drives a host-led handshake before play. The host repeats
 * READY_STAGE until every client answers, sends a random starting order, waits again, then sends
 * GAME_START; clients follow through hostMessageParser and return to the lobby after about nine
 * seconds without hearing from the host. During play GameUpdate advances the state held in
 * CommonState.PlayState each frame, broadcasting the local car's position and refreshing a live
 * ranking from the positions it receives. When a run ends each peer broadcasts its PlayResult; the
 * host waits for all of them, requests final data, ranks the entries in ResultCheck and sends the
 * ranking, which every peer turns into points, gold and stats in setResultProc. Dropped players
 * get disconnected entries and are removed from the wait sets so these waits can still finish, and
 * a client can take over as host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelvaTec.Common;
using SelvaTec.MultiPlay.UI;
using SelvaTec.Component;
using SelvaTec.MultiPlay.NetData;
using SelvaTec.MultiPlay.GameData;
using SelvaTec.Game;
using SelvaTec.Service;
using SelvaTec.Player;
using SelvaTec.Obstacle;
using SelvaTec.Game.UI;
using NetPlayerData = SelvaTec.MultiPlay.GameData.NetPlayer.NetPlayerData;
using SCORE = SelvaTec.Common.CommonData.SCORE;
using Rank = SelvaTec.Common.CommonData.Rank;

namespace SelvaTec.Director
{
	public class MultiPlayDirector : BaseDirector
	{

		public MultiPlayUIManager uiManager;
		public UnityEngine.UI.Text netView;
		/// <summary>
		/// Name markers for remote cars, indexed by player number; initPicker enables only the
		/// entries whose index is a remote player's number, so the array needs a slot for every
		/// number in use.
		/// </summary>
		public GameObject[] picker;

		public GameObject EffectView;
		public ParticleSystem[] conEffect;
		public AudioSource ClapSound;


		private GameObject stageObj;
		private GameObject restartObj;

		/// <summary>
		/// Local x and y of each CameraAnchor child, filled by initCam and handed to CamDirector;
		/// it stays null when the stage has no anchors.
		/// </summary>
		private float[][] anchorPos;

		/// <summary>
		/// Remote players' cars keyed by player ID; the local car lives only in carManager, so
		/// getPlayerCar returns null for the local ID.
		/// </summary>
		private Dictionary<string, CarManager> playerList;

		private CarManager carManager;

		/// <summary>
		/// Tracks which peers have answered the current handshake step: ReadyState starts a new
		/// round, Response marks a peer, and AllResponse gates the host's wait loops.
		/// </summary>
		private ReceiveState resState;

		/// <summary>
		/// Live standings built from position updates during the race; they feed the order shown by
		/// UpdateRankInfo and are separate from the final result list.
		/// </summary>
		private UserPlayDataSet UserData;

		private ObstacleInfo[] obstacleList;

		/// <summary>
		/// Final per-player results, with at most one entry per player number because every insert
		/// goes through AddPlayResult.
		/// </summary>
		private List<PlayResult> result;

		private List<float> distanceInfo;

		private float updateTime;

		/// <summary>
		/// Keeps the client wait coroutines running; cleared when the host answers or the wait
		/// gives up.
		/// </summary>
		private bool readyTimer;

		private int waitTime;

		private bool isMulti = true;

		/// <summary>
		/// Rank points for ranked games: row 0 is the 1-on-1 table and row 1 the four-player table,
		/// both indexed by finishing position.
		/// </summary>
		private int[][] rankPoint = new int[][]{
			new int[]{30,10},
			new int[]{100,80,40,20}
		};

		private int[][] rankGold = new int[][]{
			new int[]{50,30},
			new int[]{100,70,50,30,10}
		};

		/// <summary>
		/// Friendly rank points, with the row chosen as 4 - playerCount: row 0 serves four players,
		/// row 1 three and row 2 two, one value per finishing position.
		/// </summary>
		private int[][] friendlyRankPoint = new int[][]{
				new int[]{ 5, 4, 3, 2 },
				new int[]{ 4, 3, 2 },
				new int[]{ 3, 2 }
		};

		/// <summary>
		/// Friendly gold per position, with rows chosen the same way as friendlyRankPoint.
		/// </summary>
		private int[][] friendlyGold = new int[][]{
				new int[]{ 50, 30, 20, 10 },
				new int[]{ 30, 20, 10 },
				new int[]{ 20, 10 }
		};

		private SCORE myScore;

		private int myCoin;

		private int resultCoin;

		private CamDirector camDirector;

		/// <summary>
		/// Cleared once a ranked client receives the final ranking, after which the disconnect
		/// handler skips further drop reports.
		/// </summary>
		private bool isDisconnectCheck = true;

		/// <summary>
		/// Keeps one UserPlayData per player number and ranks them for the live order display.
		/// </summary>
		private class UserPlayDataSet
		{
			private List<UserPlayData> list;
			public UserPlayDataSet()
			{
				list = new List<UserPlayData>();
			}
				
			public void AddUser(int idx)
			{
				list.Add(new UserPlayData(idx));
			}

			public void UpdateData(int idx, float distance, float playTime)
			{
				// Entries are class instances, so writing through upd changes the stored entry; an
				// unknown number is ignored and only the first match is updated.
				for(int i=0;i<list.Count;i++){
					UserPlayData upd = list[i];
					if (upd.PlayerNumber == idx) 
					{
						upd.Distance = distance;
						upd.PlayTime = playTime;
						break;
					}
				}
			}

			/// <summary>
			/// Puts 999 into both fields, which makes GetRank place this player after anyone with a
			/// smaller distance.
			/// </summary>
			public void SetDisconnected(int idx)
			{
				for(int i=0;i<list.Count;i++){
					UserPlayData upd = list[i];
					if (upd.PlayerNumber == idx) 
					{
						upd.Distance = 999f;
						upd.PlayTime = 999f;
						break;
					}
				}
			}

			/// <summary>
			/// Repeated selection: each pass picks the unranked entry with the smallest distance,
			/// breaking ties by the shorter play time, so being closer to the target ranks higher.
			/// Example: A(2.0, 5s), B(2.0, 4s), C(999, 999) gives B, A, C.
			/// </summary>
			public List<int> GetRank()
			{
				List<int> res = new List<int>();

				while(res.Count != list.Count){
					int playerNumber = -1;
					// Starting bounds of 1000 sit above the 999 marker used for dropped players,
					// so those entries are still picked on some pass.
					float distance = 1000f;
					float playTime = 1000f;

					for(int i=0,len=list.Count;i<len;i++){
						UserPlayData upd = list[i];

						if(!res.Contains(upd.PlayerNumber)){
							bool isRanking = false;

							// Equal distances fall to the play-time check; an entry with the same
							// distance and time as the current pick does not replace it, so the
							// earlier one in the list wins.
							if(upd.Distance == distance) {
								if (upd.PlayTime < playTime) {
									isRanking = true;
								}
							} else if (upd.Distance < distance) {
								isRanking = true;
							}

							if(isRanking){
								playerNumber = upd.PlayerNumber;
								distance = upd.Distance;
								playTime = upd.PlayTime;
							}
						}
					}

					if(playerNumber != -1){
						res.Add(playerNumber);
					}
				}
					
				return res;
			}
		}

		private class UserPlayData
		{
			public int PlayerNumber;
			public float Distance;
            public float PlayTime;
			public UserPlayData(int idx)
			{
				PlayerNumber = idx;
			}
		}

		private class UserAvatar
		{
			public int PlayerNumber;
			public string AvatarPath;
		}

		protected override void FirstRun()
		{

		}

		/// <summary>
		/// initStage must run before any car placement or readyComplete, since those read startObj,
		/// targetObj and anchorPos; initCar must run before initPicker so setPickerPosition finds
		/// the cars in playerList.
		/// </summary>
		protected override void Init()
		{
            Debug.Log("멀티게임 초기화.");
			distanceInfo = new List<float> ();

			if (isMulti) 
			{
                // Without a live connection the scene returns straight to the lobby and none of
                // the setup below runs.
                if (!GameServiceManager.Instance.IsConnected())
                {
                    Debug.Log("연결안됨..");
                    LoadScene(CommonData.SCENE_TYPE.MULTI_ROBBY);
                    return;
                }

                CommonState.LapCount += 1;

     			uiManager.ReadyShow (CommonLanguage.Instance.Message (CommonLanguage.WORD.MULTI_READY));

				// Status label such as "Host0" or "Client2", built from the role and this device's
				// player number.
				netView.text = ((CommonState.IsHost) ? "Host" : "Client") + CommonState.NetNumber;

				CommonState.PlayState = CommonData.GAME_STATE.NONE;

				CommonState.NetPlayer.DisconnectPlayerClear ();

				Debug.Log ("플레이할 인원 : " + CommonState.NetPlayer.PlayerCount);

				// The live ranking covers this device and every remote player, each keyed by
				// player number.
				UserData = new UserPlayDataSet ();

				UserData.AddUser (CommonState.NetNumber);

				List<NetPlayer.NetPlayerData> listNPD = CommonState.NetPlayer.GetPlayerDataList ();

				for (int i = 0, len = listNPD.Count; i < len; i++) {
					NetPlayer.NetPlayerData npd = listNPD [i];
					UserData.AddUser (npd.Number);
				}

				initUI ();
				initStage ();
				initAvatar ();

				initGameServiceEvent ();
				initCar ();

				initPicker ();

				resState = new ReceiveState ();
				resState.Init (CommonState.NetPlayer);

				result = new List<PlayResult> ();

				// Only the host drives the handshake; a client just waits for READY_STAGE and
				// gives up if it does not arrive in time.
				if (CommonState.IsHost) {
					StartCoroutine (CheckStageReady ());
				} else {
					waitHost ();
				}
            } 
            else 
            {
				// Path with two local placeholder players: no handshake is run, the car order is
				// made locally and the intro starts at once.
				CommonState.NetNumber = 0;
				List<string> ids = new List<string> ();
				ids.Add ("Player1");
				ids.Add ("Player2");

				CommonState.NetPlayer = new NetPlayer ();
				CommonState.NetPlayer.Init ("Player2", ids);
                CommonState.NetPlayer.SetNumber ("Player1", 1, false);
                CommonState.NetPlayer.SetCarModel ("Player1", "Car1");

				initCar ();

				// Replaces the dictionary built by initCar with new cars placed at the origin,
				// each tagged with its list position as MultiIndex.
				fakeInitCar ();

				updateTime = Time.time;

				uiManager.Init ();
				initStage ();

				initCam ();

				CarBatch cb = carBatch ();
				initCarPosition (cb);

				readyComplete ();
			}
		}

		/// <summary>
		/// Passes the same start signal to every ObstacleInfo collected by initStage, so initStage
		/// has to have run first.
		/// </summary>
		private void PlayCrap(CrapManager.CRAP_START cs)
		{
			for(int i=0,len=obstacleList.Length;i<len;i++){
				ObstacleInfo info = obstacleList [i];
				info.CrapPlay (cs);
			}
		}

		private void waitHost()
		{
			waitTime = 0;
			readyTimer = true;
			StartCoroutine (waitHostProc ());
		}

		/// <summary>
		/// Counts one per second: waitTime reaches 10 on the tenth pass, about nine seconds after
		/// the start, and the client then leaves. The host's READY_STAGE clears readyTimer, which
		/// ends the loop on its next check.
		/// </summary>
		private IEnumerator waitHostProc()
		{
			while(readyTimer)
			{
				waitTime += 1;
				Debug.Log ("대기 : " + waitTime + "초");

				if (waitTime == 5) {
				} else if (waitTime == 10) {
					hostNotResponse ();
					break;
				}
				yield return new WaitForSeconds (1);
			}
		}

		/// <summary>
		/// Leaves the room and resets the game type before showing the alert, so confirming it only
		/// has to load the lobby.
		/// </summary>
		private void hostNotResponse()
		{
			readyTimer = false;
			GameServiceManager.Instance.Leave ();
			CommonState.NetGameType = CommonNetData.GAME.NONE;
			AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_NOT_RESPONSE), hostNotResponseMessage);
		}

		private void hostNotResponseMessage(bool isConfirm)
		{
			LoadScene (CommonData.SCENE_TYPE.MULTI_ROBBY);
		}

		private void waitClient()
		{
			waitTime = 0;
			readyTimer = true;
			// Started by name, so StopCoroutine can also stop it by name.
			StartCoroutine ("waitClientProc");
		}

		/// <summary>
		/// Same pattern as waitHostProc but with a limit of 30, about 29 seconds, before
		/// ClientNoResponse.
		/// </summary>
		private IEnumerator waitClientProc()
		{
			while (readyTimer) {
				waitTime += 1;
				Debug.Log ("대기 : " + waitTime + "초");

				if (waitTime == 5) {
				} else if (waitTime == 30) {
					ClientNoResponse ();
					break;
				}
				yield return new WaitForSeconds (1);
			}
		}
			
		private void ClientNoResponse()
		{
			readyTimer = false;
			GameServiceManager.Instance.Leave ();
			CommonState.NetGameType = CommonNetData.GAME.NONE;
			// Reuses hostNotResponseMessage as the alert callback, so confirming also returns to
			// the lobby.
			AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_CLIENT_NO_RESPONSE), hostNotResponseMessage);
		}

		/// <summary>
		/// Builds the starting order: the local ID plus every remote ID, drawn in random order
		/// until PlayerCount entries are taken. In the networked flow only the host calls this and
		/// sends the result, and clients place their cars from the received batch.
		/// </summary>
		private CarBatch carBatch()
		{
			CarBatch cb = new CarBatch ();
			string id = GameServiceManager.Instance.ID;
			List<string> ids = new List<string> ();
     			ids.Add (id);

			List<NetPlayer.NetPlayerData> listNPD = CommonState.NetPlayer.GetPlayerDataList ();
			for (int i = 0, len = listNPD.Count; i < len; i++) 
			{
				NetPlayer.NetPlayerData npd = listNPD [i];
				ids.Add (npd.ID);
			}

			int pCount = CommonState.NetPlayer.PlayerCount;
			while (cb.Count != pCount) {
				int inx = 0;
				// On the last pick one ID remains, so index 0 is taken directly; Random.Range with
				// int bounds excludes the upper bound, so earlier picks stay inside the list.
				if (cb.Count != (pCount - 1)) {
					inx = Random.Range (0, ids.Count);
				}
				string selId = ids [inx];
				cb.AddPlayer (selId);
				ids.RemoveAt (inx);
			}
			return cb;
		}

        private void fakeInitCar() {
            playerList = new Dictionary<string, CarManager>();

            NetPlayer netPlayer = CommonState.NetPlayer;
            List<NetPlayerData> lpd = netPlayer.GetPlayerDataList();

            for (int i = 0, len = lpd.Count; i < len; i++) {
                NetPlayerData npd = lpd[i];

                GameObject cObj = Instantiate(Resources.Load<GameObject>("Car/" + npd.CarModel));
                cObj.transform.position = Vector3.zero;
                CarManager cm = cObj.GetComponent<CarManager>();

                cm.MultiIndex = i;

                playerList.Add(npd.ID, cm);
                cm.Init();
            }
        }

		/// <summary>
		/// Hides every marker, then shows only those whose index matches a remote player's number;
		/// the local player never gets one here.
		/// </summary>
		private void initPicker()
		{
			for(int i=0,len=picker.Length;i<len;i++){
				GameObject o = picker [i];
				o.SetActive (false);
			}

			List<NetPlayer.NetPlayerData> listNPD = CommonState.NetPlayer.GetPlayerDataList ();

			for (int i = 0, len = listNPD.Count; i < len; i++) 
			{
				NetPlayer.NetPlayerData npd = listNPD [i];
				picker [npd.Number].SetActive (true);
			}

			setPickerPosition ();
		}

		/// <summary>
		/// Collects avatar paths by player number, sorts the numbers and fills UI slots in that
		/// order, so slot i holds the i-th smallest number. Example: numbers 2, 0, 3 fill slots 0,
		/// 1, 2 with players 0, 2, 3. Dictionary.Add throws if two players share a number.
		/// </summary>
		private void initAvatar()
		{
			List<int> seq = new List<int> ();
			Dictionary<int, string> avatar = new Dictionary<int, string> ();

			avatar.Add (CommonState.NetNumber, GameServiceManager.Instance.Avatar);
			seq.Add (CommonState.NetNumber);

            CommonState.AddFriendPlay(CommonState.NetNumber, GameServiceManager.Instance.Nick);

			List<NetPlayer.NetPlayerData> listNPD = CommonState.NetPlayer.GetPlayerDataList ();
			for (int i = 0, len = listNPD.Count; i < len; i++) 
			{
				NetPlayer.NetPlayerData npd = listNPD [i];

				avatar.Add (npd.Number, npd.Avatar);
				seq.Add (npd.Number);

                CommonState.AddFriendPlay(npd.Number, npd.Nick);
			}

			seq.Sort ();

			uiManager.InitAvatar ();

			for(int i=0,len=seq.Count;i<len;i++){
				int idx = seq [i];
				string path = avatar [idx];

				uiManager.SetAvatar (i, idx, path, idx == CommonState.NetNumber);
			}
		}

		/// <summary>
		/// Reads the scene's StageBase hierarchy: start line, obstacles, scoring target and coins.
		/// The first child of ScoreTarget becomes targetObj, and its name alone decides the scoring
		/// mode: "ScoreLineTarget" gives DISTANCE and any other name TARGET, which changes how
		/// getDistance, camera following and the intro camera move behave.
		/// </summary>
		private void initStage()
		{
			stageObj = GameObject.Find ("StageBase").gameObject;

			startObj = stageObj.transform.FindChild ("StartLine").gameObject;

			SpriteRenderer startspr = startObj.GetComponent<SpriteRenderer> ();

			string path = "Image/Stage/startline1";
			// Every branch overwrites path, so the value set just above never reaches
			// Resources.Load; unknown styles use the desk image.
			switch (CommonState.StageStyle) {
			case CommonData.STAGE_STYLE.BEACH:
				path = "Image/Stage/Beach/startline4";
				break;

			case CommonData.STAGE_STYLE.KITCHEN:
				path = "Image/Stage/Kitchen/startline2";
				break;

			case CommonData.STAGE_STYLE.GROUND:
				path = "Image/Stage/Ground/startline3";
				break;

			default:
				path = "Image/Stage/Desk/startline1";
				break;
			}

			startspr.sprite = Resources.Load<Sprite> (path);

			GameObject obstacleBase = stageObj.transform.FindChild ("Obstacle").gameObject;
			obstacleList = new ObstacleInfo[obstacleBase.transform.childCount];
			for (int i = 0, len = obstacleList.Length; i < len; i++) 
			{
				GameObject o = obstacleBase.transform.GetChild (i).gameObject;
				obstacleList [i] = new ObstacleInfo (o);
			}

			GameObject siBase = stageObj.transform.FindChild ("ScoreTarget").gameObject;
			targetObj = siBase.transform.GetChild (0).gameObject;

			Debug.Log ("카메라 설정 > " + targetObj.name);


			setCamPosition (targetObj);

			CommonState.StageType = CommonData.STAGE_TYPE.TARGET;

			if(targetObj.name.Equals("ScoreLineTarget")){
				CommonState.StageType = CommonData.STAGE_TYPE.DISTANCE;
			}

			// Each coin raises C_OnPayEvent, which plays the coin sound and adds 10 to the UI coin
			// count.
			GameObject coinBase = stageObj.transform.FindChild ("Coins").gameObject;
			for(int i=0,len=coinBase.transform.childCount;i<len;i++){
				GameObject o = coinBase.transform.GetChild (i).gameObject;

				Coin c = o.GetComponent<Coin> ();

				c.OnPayEvent += new Coin.CoinDelegate (C_OnPayEvent);
			}

			uiManager.SetController ();

			initCam ();
		}

		private void C_OnPayEvent (Coin c)
		{
			EffectSoundManager.Instance.PlayCoin ();
			uiManager.AddCoin (10);
		}

		/// <summary>
		/// Keeps only the anchors' local positions and hides the anchor objects; with no children
		/// anchorPos keeps its previous value.
		/// </summary>
		private void initCam()
		{
			GameObject camAnchor = stageObj.transform.FindChild ("CameraAnchor").gameObject;

			if (camAnchor.transform.childCount != 0) {
				anchorPos = new float[camAnchor.transform.childCount] [];

				for (int i = 0, len = camAnchor.transform.childCount; i < len; i++) {
					GameObject o = camAnchor.transform.GetChild (i).gameObject;

					anchorPos [i] = new float[]{
						o.transform.localPosition.x,
						o.transform.localPosition.y
					};

					o.SetActive (false);
				}
			}
		}

		private void initGameServiceEvent()
		{
			Debug.Log ("게임서비스 초기화.");
			GameServiceManager.Instance.OnNotSupportEvent += new GameServiceManager.GSMDelegate (Instance_OnNotSupportEvent);
			GameServiceManager.Instance.OnReceivedDataEvent += new GameServiceManager.GSMReceivedDelegate (Instance_OnReceivedDataEvent);
			GameServiceManager.Instance.OnDisconnectedPlayerEvent += new GameServiceManager.GSMDisconnectedDelegate (Instance_OnDisconnectedPlayerEvent);
			GameServiceManager.Instance.OnLeftEvent += new GameServiceManager.GSMDelegate (Instance_OnLeftEvent);
		}

		private void Instance_OnLeftEvent ()
		{
			Debug.Log ("-------------------------------- OnLeftEvent");
		}

		/// <summary>
		/// Spawns a car for each remote player and the local car. Remote cars are set to
		/// multiplayer mode and parked at x = 100, 200, 300 and so on at y = 100 until
		/// initCarPosition moves them onto the start line; the local car is parked at (100, 100)
		/// and is the only one wired to the completion, start and gauge events. Dictionary.Add
		/// throws on a repeated player ID.
		/// </summary>
		private void initCar()
		{
			playerList = new Dictionary<string, CarManager> ();

			NetPlayer netPlayer = CommonState.NetPlayer;
			List<NetPlayerData> lpd = netPlayer.GetPlayerDataList ();

			Debug.Log ("----------------------------- 플레이어 자동차 세팅..");

			float initX = 100;

			for (int i = 0, len = lpd.Count; i < len; i++) 
			{
				NetPlayerData npd = lpd[i];
				
				GameObject cObj = Instantiate (Resources.Load<GameObject> ("Car/" + npd.CarModel));


				CarManager cm = cObj.GetComponent<CarManager> ();
				cm.Init ();
				cm.LoadBump ();
				cm.SetMultiPlayer (true);
				cObj.transform.position = new Vector3(initX, 100, cObj.transform.position.z);
				playerList.Add (npd.ID, cm);

				initX += 100;
                Debug.Log("플레이어 정보. : " + npd.ID +" / " + npd.ID + " / " + npd.CarModel);
			}

			Debug.Log ("----------------------------- 플레이어 자동차 세팅.. 완료");


			string pPath = "Car/" + PlayerDataManager.Instance.CarModel;
			Debug.Log("내자동차.. " + pPath);
			GameObject pObj = Resources.Load<GameObject> (pPath);
			GameObject myObj = Instantiate (pObj);
			Debug.Log ("Load Car : " + pPath);
			carManager = myObj.GetComponent<CarManager> ();
			carManager.Init ();
			carManager.LoadBump ();
			carManager.transform.position = new Vector3 (100, 100, carManager.transform.position.z);
			carManager.OnChargeGague += new CarManager.CarChargeDelegate (CarManager_OnChargeGague);

			carManager.OnPlayCompleteEvent += new CarManager.CarManagerCompleteDelegate (CarManager_OnPlayCompleteEvent);
			carManager.OnCarStartEvent += new CarManager.CarActionDelegate (CarManager_OnCarStartEvent);

			// The charge gauge starts empty each round and the display is refreshed to match.
			CommonState.Gauge = 0;
			uiManager.UpdateGauge ();
		}

		private void CarManager_OnCarEndEvent ()
		{
		}

		/// <summary>
		/// Runs when the local car starts moving; peers receiving CAR_START switch that car's
		/// animation to running, and the gauge and position travel along in CarStartData.
		/// </summary>
		private void CarManager_OnCarStartEvent ()
		{
			uiManager.HideStart ();
			CarStartData csd = new CarStartData ();
			csd.Gauge = CommonState.Gauge;
			csd.X = carManager.transform.localPosition.x;
			csd.Y = carManager.transform.localPosition.y;

			CommonUtil.SendReliableData (CommonNetData.TARGET.ALL, CommonNetData.PLAY.CAR_START, csd);
		}

		private void initUI()
		{
			uiManager.OnControllerDownEvent += new MultiPlayUIManager.MultiPlayUIManagerControlDelegate (UiManager_OnControllerDownEvent);
			uiManager.OnControllerUpEvent += new MultiPlayUIManager.MultiPlayUIManagerControlDelegate (UiManager_OnControllerUpEvent);

			uiManager.OnNewGameEvent += new MultiPlayUIManager.MultiPlayUIManagerDelegate (UiManager_OnNewGameEvent);
			uiManager.OnRobbyEvent += new MultiPlayUIManager.MultiPlayUIManagerDelegate (UiManager_OnRobbyEvent);
			uiManager.OnRematchEvent += new MultiPlayUIManager.MultiPlayUIManagerDelegate (UiManager_OnRematchEvent);
			uiManager.OnRewardEvent += new MultiPlayUIManager.MultiPlayUIManagerDelegate (UiManager_OnRewardEvent);
			uiManager.OnEmotionEvent += new MultiPlayUIManager.MultiPlayUIManagerEmotionDelegate (UiManager_OnEmotionEvent);

			uiManager.Init ();
			uiManager.InitPlayTime ();
		}

		/// <summary>
		/// Broadcasts the chosen emotion and shows it locally at once under this device's number.
		/// </summary>
		private void UiManager_OnEmotionEvent (CommonData.EMOTION emo)
		{
			CarEmotion ce = new CarEmotion ();
			ce.Emotion = emo;

			CommonUtil.SendReliableData (CommonNetData.TARGET.ALL, CommonNetData.PLAY.EMOTION, ce);
			uiManager.SetEmotion (CommonState.NetNumber, emo);
		}

		private void UiManager_OnRewardEvent ()
		{
			uiManager.AddCoin (resultCoin);
		}

		/// <summary>
		/// Picks a random stage, sends GAME_RESET to the CLIENT target, which only non-host peers
		/// act on, and loads the same stage here.
		/// </summary>
		private void UiManager_OnRematchEvent ()
		{
			uiManager.ReadyShow ("재시작..");

			string stageName = CommonState.GetRandomStage ();

			GoMultiGame gm = new GoMultiGame ();
			gm.StageName = stageName;

			CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.GAME_RESET, gm);

			LoadScene (stageName, true);
		}

		private void UiManager_OnRobbyEvent ()
		{
			GoRobby ();
		}

		/// <summary>
		/// Ranked games log the lobby choice to analytics; every game type then leaves the room and
		/// clears NetGameType before loading the lobby.
		/// </summary>
		private void GoRobby()
		{
			if (CommonState.NetGameType == CommonNetData.GAME.RANK_1ON1 || CommonState.NetGameType == CommonNetData.GAME.RANK_4P) 
			{
				CommonAnalytics.Instance.MultiRankAfter (CommonData.LogMultiRankAfter.ROBBY);
			} 

			GameServiceManager.Instance.Leave ();
			CommonState.NetGameType = CommonNetData.GAME.NONE;
			LoadScene (CommonData.SCENE_TYPE.MULTI_ROBBY);
		}

		/// <summary>
		/// Logs the new-game choice and loads the lobby without calling Leave itself.
		/// </summary>
		private void UiManager_OnNewGameEvent ()
		{
			CommonAnalytics.Instance.MultiRankAfter (CommonData.LogMultiRankAfter.NEW);
			LoadScene(CommonData.SCENE_TYPE.MULTI_ROBBY);
		}

		/// <summary>
		/// Releasing a control stops rotating in that direction; pressing it, in the handler below,
		/// starts it.
		/// </summary>
		private void UiManager_OnControllerUpEvent (ControllerManager.ROTATE r)
		{
			carManager.ControlRotate (r, false);
		}

		private void UiManager_OnControllerDownEvent (ControllerManager.ROTATE r)
		{
			carManager.ControlRotate (r, true);
		}

		/// <summary>
		/// result.Count equal to PlayerCount - 1 means every other player already has an entry, so
		/// this car finished last and the camera goes straight to watching; otherwise isZoomOut is
		/// set and END_VIEW pulls the camera out to the whole map. Example: four players with three
		/// stored results gives END_WATCH.
		/// </summary>
		private void CarManager_OnPlayCompleteEvent (bool moveToTarget, SCORE score)
		{
			Debug.Log ("결과 : " + result.Count + " / " + CommonState.NetPlayer.PlayerCount);

			if (result.Count == (CommonState.NetPlayer.PlayerCount - 1)) {
				CommonState.PlayState = CommonData.GAME_STATE.END_WATCH;
			} else {
				isZoomOut = true;
				CommonState.PlayState = CommonData.GAME_STATE.END_VIEW;
			}

			completeProc (score);
		}

		private bool isTimeOver = false;

        /// <summary>
        /// Ends the local run: a restart score counts as 0, which marks the result as retired. The
        /// result carries the time elapsed since CountComplete and the current gap to the target,
        /// is stored locally and broadcast as GAME_END, and the elapsed time is kept in playTime
        /// for GetMyResult. The host then starts collecting results.
        /// </summary>
        private void completeProc(SCORE score)
        {
			if(score == SCORE.SCORE_RESTART){
				score = SCORE.SCORE_0;
			}

			myScore = score;

            CommonUtil.SendReliableData(CommonNetData.TARGET.ALL, CommonNetData.PLAY.CAR_STOP);

            uiManager.ReadyShow(CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_WAIT_FOR_PLAYER));

            PlayResult pr = new PlayResult();
            pr.Index = CommonState.NetNumber;
            pr.ID = GameServiceManager.Instance.ID;
            pr.PlayTime = (Time.time - playStartTime);
            pr.Distance = getDistance(carManager.gameObject);
            pr.Retired = (myScore == SCORE.SCORE_0);

			playTime = pr.PlayTime;

            AddPlayResult(pr);


            CommonUtil.SendReliableData(CommonNetData.TARGET.ALL, CommonNetData.PLAY.GAME_END, pr);

            if (CommonState.IsHost)
            {
                gameComplete();
            }
        }

		/// <summary>
		/// TARGET measures the straight XY gap from the object to the target; DISTANCE measures
		/// only the vertical gap, using the object's x for both points. The result is scaled by
		/// 0.1, and any other stage type gives 0. Example: object at (3,4), target at (0,1): TARGET
		/// gives sqrt(18) × 0.1 ≈ 0.42, DISTANCE gives 3 × 0.1 = 0.3.
		/// </summary>
		private float getDistance(GameObject o)
		{
            Vector3 target1 = Vector3.zero;
            Vector3 target2 = Vector3.zero;

			switch (CommonState.StageType) {
			case CommonData.STAGE_TYPE.TARGET:
                    target1 = new Vector3(o.transform.position.x, o.transform.position.y, 0);
                    target2 = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, 0);
				break;
			case CommonData.STAGE_TYPE.DISTANCE:
                    target1 = new Vector3(o.transform.position.x, o.transform.position.y, 0);
                    target2 = new Vector3(o.transform.position.x, targetObj.transform.position.y, 0);
				break;
			}

            return Vector3.Distance(target1, target2) * 0.1f;
		}

		private void CarManager_OnChargeGague ()
		{
			uiManager.UpdateGauge ();
		}

		/// <summary>
		/// Splits the start line sprite's width into PlayerCount equal slots and centres each car
		/// in its slot, following the order in the batch, at the start line's y. Example: bounds
		/// from -6 to 6 with four players give a slot width of 3 and x positions -4.5, -1.5, 1.5
		/// and 4.5.
		/// </summary>
		private void initCarPosition(CarBatch cb)
		{
			Debug.Log ("자동차 초기화..");
			float sx = startObj.transform.position.x;
			float sy = startObj.transform.position.y;

			SpriteRenderer spr = startObj.GetComponent<SpriteRenderer> ();

			float sTotal = spr.bounds.max.x - spr.bounds.min.x;

			float sMin = spr.bounds.min.x;

			int carLen = CommonState.NetPlayer.PlayerCount;
			float sDelta = sTotal / carLen;
			float sHalfDelta = sDelta / 2;

			string myId = GameServiceManager.Instance.ID;

			for(int i=0,len=cb.PlayerId.Count;i<len;i++){
				string id = cb.PlayerId [i];

				float px = sMin + (sDelta * i) + sHalfDelta;

				CarManager cm = null;

				// The local ID maps to carManager; any other ID must exist in playerList or the
				// indexer throws.
				if(id.Equals(myId)){
					cm = carManager;
				} else {
					cm = playerList [id];
				}

				Quaternion q;
				q= new Quaternion();

				cm.gameObject.transform.position = new Vector3 (px, sy, cm.gameObject.transform.localPosition.z);
				cm.gameObject.transform.localRotation = q;

				cm.Init ();

				// Only remote players get a distance label.
				if (!id.Equals (myId)) {
					NetPlayer.NetPlayerData npd = CommonState.NetPlayer.GetPlayerData (id);
					uiManager.SetDistance (npd.Number, npd.Nick);
				}

				distanceInfo.Add (getDistance (cm.gameObject));
			}
		}

		/// <summary>
		/// Host only: repeats READY_STAGE once a second until every client has answered with
		/// READY_STAGE_COMPLETE, refreshing SYNC_TIME with each send. Dropped players are removed
		/// from resState, so they do not hold up the loop.
		/// </summary>
		private IEnumerator CheckStageReady()
		{
			resState.ReadyState ();

			while (!resState.AllResponse ()) {
				CommonState.SYNC_TIME = Time.time;
				CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.READY_STAGE);

				yield return new WaitForSeconds (1);
			}

			readyTimer = false;

			StartCoroutine (CarBatchReady ());

			}

		/// <summary>
		/// Second handshake round: the host sends the starting order once, places its own cars,
		/// then resends READY_STAGE until every client answers again; either a CAR_BATCH_COMPLETE
		/// or a READY_STAGE_COMPLETE reply marks a client.
		/// </summary>
		private IEnumerator CarBatchReady()
		{
			CarBatch cb = carBatch ();

			CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.CAR_INIT_POSITION, cb);

			initCarPosition (cb);

			resState.ReadyState ();

			while (!resState.AllResponse ()) {
				CommonState.SYNC_TIME = Time.time;
				CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.READY_STAGE);

				yield return new WaitForSeconds (1);
			}

			// A fresh round and an empty result list are set before GAME_START, so
			// gameCompleteProc waits for this race's GAME_END replies.
			resState.ReadyState ();
			result.Clear ();

			CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.GAME_START);

			readyComplete ();
		}

		/// <summary>
		/// Needs carManager, targetObj and anchorPos from the earlier setup; clients reach here on
		/// GAME_START, the host right after sending it.
		/// </summary>
		private void readyComplete()
		{
			camDirector = new CamDirector (carManager.gameObject, targetObj, mainCam, anchorPos);
			camDirector.Init ();

			StartCoroutine (readyCompleteDelay ());
		}

		/// <summary>
		/// Hides the ready banner, shows the stage title for one second after a half-second pause,
		/// then sets INTRO so GameUpdate starts the camera intro.
		/// </summary>
		private IEnumerator readyCompleteDelay()
		{
			uiManager.ReadyHide ();

			yield return new WaitForSeconds (0.5f);

			uiManager.ShowTitle (CommonState.StageName);

			yield return new WaitForSeconds (1);

			uiManager.HideTitle ();

			Debug.Log ("인트로.2");

			CommonState.PlayState = CommonData.GAME_STATE.INTRO;
		}

		void Instance_OnNotSupportEvent ()
		{
			Debug.Log ("게임서비스를 지원하지 않는 플랫폼");
		}

		/// <summary>
		/// Handles dropped players; here playerList is the array of dropped IDs, not the car
		/// dictionary. Each known player is pushed to the end of the live order with 999 markers,
		/// has its car stopped, is removed from resState so the host's waits can finish, and gets a
		/// Disconnected result if none was stored yet. The whole body is skipped once
		/// isDisconnectCheck is cleared.
		/// </summary>
		private void Instance_OnDisconnectedPlayerEvent (string[] playerList)
		{
			Debug.Log ("연결끊김.");

			if(isDisconnectCheck && playerList != null)
			{
				Debug.Log ("끊긴 사용자 존재 : " + playerList.Length + "명");
				for(int i=0,len=playerList.Length;i<len;i++){
					string playerId = playerList [i];

					Debug.Log ("나간사용자 처리.. : " + playerId);

					NetPlayerData npd = CommonState.NetPlayer.GetPlayerData (playerId);
					if(npd != null)
					{
						UserData.UpdateData(npd.Number, 999, 999);
						UpdateRankInfo();
						Debug.Log (npd.Nick + "의 정보..");
						CarManager carManager = getPlayerCar (playerId);

						carManager.Break ();
						 
						resState.RemovePlayer (playerId);

						uiManager.SetDisconnected (npd.Number);
						bool isLeaveHost = CommonState.NetPlayer.DisconnectPlayer (playerId);
						Debug.Log ("나간사용자 호스트 : " + isLeaveHost);
						int pi = CommonState.NetPlayer.PlayerCount;
						Debug.Log ("남은 사용자 : " + pi);

						bool isAddPlayResult = false;
						for(int j=0,jlen=result.Count;j<jlen;j++){
							PlayResult pr = result [j];
							if (pr.ID.Equals (playerId)) {
								isAddPlayResult = true;
								break;
							}
						}

						// A player who had already sent GAME_END keeps that result; otherwise a
						// Disconnected entry and a response mark let the pending wait complete.
						if (!isAddPlayResult) {
							Debug.Log ("결과대기에 없어 연결끊김 설정");
							PlayResult pr = new PlayResult ();
							pr.Index = npd.Number;
							pr.ID = playerId;
							pr.Disconnected = true;

							AddPlayResult (pr);

							resState.Response (playerId);
						}

						// When the host left, a client asks CheckHost whether it now holds the
						// role. As the new host it ends the game if it is alone before play, or
						// runs gameComplete if it had already finished, so results are still
						// collected.
						if(!CommonState.IsHost){
							Debug.Log ("내가 호스트 아님");
							if(isLeaveHost){
								CommonState.IsHost = CommonState.NetPlayer.CheckHost (CommonState.NetNumber);
								if (CommonState.IsHost) {
									switch (CommonState.PlayState) {
									case CommonData.GAME_STATE.NONE:
										if(CommonState.NetPlayer.PlayerCount == 1){
											AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_ALL_DISCONNECTED), OutDisconnected);
										}

										break;
									case CommonData.GAME_STATE.END_VIEW:
									case CommonData.GAME_STATE.END_WATCH:
									case CommonData.GAME_STATE.END_DELAY:
										gameComplete ();
										break;

									}


								}
							}

						}
					}
				}

				Debug.Log ("끊김 처리 완료..");

			// In friendly games already past the local finish, the result screen is refreshed for
			// the remaining players; with one player left the game is declared over and the alert
			// sends this player to the lobby through OutGame.
			if(CommonState.NetGameType == CommonNetData.GAME.FRIENDLY) {
				switch (CommonState.PlayState) {
				case CommonData.GAME_STATE.END_VIEW:
				case CommonData.GAME_STATE.END_WATCH:
				case CommonData.GAME_STATE.END_DELAY:
				case CommonData.GAME_STATE.COMPLETE:
				case CommonData.GAME_STATE.RESULT:
					if (CommonState.IsHost) {
						if (CommonState.NetPlayer.PlayerCount == 1) {
							uiManager.ShowFriendResult (false, CommonState.NetPlayer.PlayerCount, CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_GAME_END));
							AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_ALL_DISCONNECTED), OutGame);
						} else {
							Debug.Log ("호스트가 되었습니다.");
							uiManager.ShowFriendResult (true, CommonState.NetPlayer.PlayerCount, null);
						}
					} else {
						if (CommonState.NetPlayer.PlayerCount == 1) {
							uiManager.ShowFriendResult (false, CommonState.NetPlayer.PlayerCount, CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_GAME_END));
							AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_ALL_DISCONNECTED), OutGame);
						}
					}
					break;
				}
			}
						

			}
		}

		private void OutGame(bool isConfirm)
		{
			GoRobby ();
		}

		/// <summary>
		/// Messages are decoded only while the net state is CONNECTED. ALL messages reach every
		/// peer, HOST messages are acted on only by the host and CLIENT messages only by non-hosts;
		/// s identifies the sending peer and is used to look up its car and data.
		/// </summary>
		void Instance_OnReceivedDataEvent (string s, byte [] buff)
		{
			switch (CommonState.NetState) {
			case CommonNetData.STATE.SEARCH:
				break;
			case CommonNetData.STATE.CONNECTED:
					GameMessage gm = CommonUtil.ByteToObject<GameMessage> (buff);

				switch (gm.Target) {
				case CommonNetData.TARGET.ALL:
					commonMessageParser (s, gm);
					break;
				case CommonNetData.TARGET.HOST:
					if (CommonState.IsHost) {
						clientMessageParser (s, gm);
					}
					break;
				case CommonNetData.TARGET.CLIENT:
					if (!CommonState.IsHost) {
						hostMessageParser (s, gm);
					}
					break;
				}

				break;
			}
		}
			
		/// <summary>
		/// Handles instructions the host sends to clients; each handshake message is answered with
		/// an acknowledgement to the host, which counts it through resState.
		/// </summary>
		private void hostMessageParser(string id, GameMessage gm)
		{
			if (gm != null) {
				switch (gm.PlayType) {
				
				case CommonNetData.PLAY.CAR_INIT_POSITION:
					CarBatch cb = gm.GetData<CarBatch> ();
					if (cb != null) {
						initCarPosition (cb);

						CommonUtil.SendReliableData (CommonNetData.TARGET.HOST, CommonNetData.PLAY.CAR_BATCH_COMPLETE);
					}
					break;

				case CommonNetData.PLAY.READY_STAGE:
					// Arrival of READY_STAGE stops the client's wait timeout.
					readyTimer = false;
					CommonState.SYNC_TIME = Time.time;
					CommonUtil.SendReliableData (CommonNetData.TARGET.HOST, CommonNetData.PLAY.READY_STAGE_COMPLETE);
					break;

				case CommonNetData.PLAY.GAME_START:
					readyComplete ();
					break;

				case CommonNetData.PLAY.RESULT:
					RankResult gr = gm.GetData<RankResult> ();
					if (gr != null) {
						setResult (GameServiceManager.Instance.ID, GameServiceManager.Instance.Nick, gr);
					}

					// Ranked clients stop handling drop reports and leave the room once the final
					// ranking is in; friendly clients stay connected.
					if(CommonState.NetGameType != CommonNetData.GAME.FRIENDLY){
						isDisconnectCheck = false;
						leaveRoom();
					}
					break;

				case CommonNetData.PLAY.GAME_RESET:
					GoMultiGame go = gm.GetData<GoMultiGame> ();
					if (go != null) {
						LoadScene (go.StageName, true);
					}

					break;
				}
			}
		}

		private void SendGameResult()
		{
			CommonUtil.SendReliableData (CommonNetData.TARGET.ALL, CommonNetData.PLAY.GAME_RESULT_DATA, GetMyResult ());
		}

		/// <summary>
		/// Rebuilds the local result from the car's current score and distance but with the play
		/// time saved by completeProc, and upserts it into result. The local myScore here hides the
		/// field of the same name.
		/// </summary>
		private PlayResult GetMyResult()
		{
			SCORE myScore = carManager.getScore ();
			if(myScore == SCORE.SCORE_RESTART){
				myScore = SCORE.SCORE_0;
			}

			PlayResult pr = new PlayResult();
			pr.Index = CommonState.NetNumber;
			pr.ID = GameServiceManager.Instance.ID;
			pr.PlayTime = playTime;
			pr.Distance = getDistance(carManager.gameObject);
			pr.Retired = (myScore == SCORE.SCORE_0);

			AddPlayResult (pr);

			return pr;
		}

		/// <summary>
		/// Upserts by player number: an existing entry gets the new distance, time, retired and
		/// disconnected flags but keeps its original ID; otherwise the result is appended.
		/// </summary>
		private void AddPlayResult(PlayResult pr)
		{
			bool overlap = false;
			for(int i=0,len=result.Count;i<len;i++){
				PlayResult pr2 = result [i];
				if (pr2.Index == pr.Index) {
					overlap = true;

					pr2.Disconnected = pr.Disconnected;
					pr2.Distance = pr.Distance;
					pr2.PlayTime = pr.PlayTime;
					pr2.Retired = pr.Retired;

					break;
				}
			}

			if (!overlap) {
				result.Add (pr);
			}
		}

		/// <summary>
		/// Host-only acknowledgements: each kind just marks the sender in resState, so which step
		/// the mark counts toward depends on which wait loop is running.
		/// </summary>
		private void clientMessageParser(string id, GameMessage gm)
		{
			if(CommonState.IsHost){
				if (gm != null) {
					switch (gm.PlayType) {
					case CommonNetData.PLAY.CAR_BATCH_COMPLETE:
						resState.Response (id);
						break;

					case CommonNetData.PLAY.READY_STAGE_COMPLETE:
						resState.Response (id);
						break;

					case CommonNetData.PLAY.RESULT_COMPLETE:
						resState.Response (id);

						if(resState.AllResponse() && CommonState.NetGameType != CommonNetData.GAME.FRIENDLY){
							Debug.Log ("게임을 종료합니다..");
						}

						break;
					}
				}
			}
		}

		private void commonMessageParser(string id, GameMessage gm)
		{
			if (gm != null) {
				// cm is null for any ID not in playerList; npd comes from NetPlayer for the same
				// sender.
				CarManager cm = getPlayerCar (id);
				NetPlayerData npd = CommonState.NetPlayer.GetPlayerData (id);
				switch (gm.PlayType) {

				case CommonNetData.PLAY.GAME_END:
					PlayResult psr = gm.GetData<PlayResult> ();
					if (psr != null) {
						// The sender's ID replaces whatever ID came inside the payload, so the
						// stored result is tied to the actual peer.
						psr.ID = id;
						AddPlayResult (psr);

						resState.Response (id);
					}
					break;
				
				case CommonNetData.PLAY.CAR_START:
						Debug.Log ("자동차 시작..");
					if (cm != null) {
						cm.SetAnimation (CarManager.CAR_ANI.RUNNING);
					}
					break;

				case CommonNetData.PLAY.CAR_STOP:
					if (cm != null) {
						cm.SetAnimation (CarManager.CAR_ANI.DEFAULT);
					}
					break;
				
				// Applies the received transform to that player's car, then recomputes its
				// distance locally and refreshes the live order.
				case CommonNetData.PLAY.CAR_POS:
					CarInfo ci = gm.GetData<CarInfo> ();

					if (ci != null && cm != null) {

						ci.setCar (cm.gameObject);

						float distance = getDistance (cm.gameObject);

						UserData.UpdateData(npd.Number, distance, ci.PlayTime);
						UpdateRankInfo();
					}
					break;

				case CommonNetData.PLAY.EMOTION:
					CarEmotion ce = gm.GetData<CarEmotion> ();
					if (ce != null) {
						uiManager.SetEmotion (npd.Number, ce.Emotion);
					}
					break;

				// A peer replies to the host's result request only once its own run has ended;
				// until then the host's wait keeps polling.
				case CommonNetData.PLAY.GAME_RESULT:
						switch (CommonState.PlayState) {
						case CommonData.GAME_STATE.END_VIEW:
						case CommonData.GAME_STATE.END_WATCH:
						case CommonData.GAME_STATE.END_DELAY:
						case CommonData.GAME_STATE.COMPLETE:
							SendGameResult ();
							break;
							
						}
					break;

				case CommonNetData.PLAY.GAME_RESULT_DATA:
					PlayResult pr = gm.GetData<PlayResult> ();
					if (pr != null) {
						AddPlayResult(pr);
							resState.Response (id);
					}

					break;
				}
			}
		}

		/// <summary>
		/// Positions 0 to 2 get FIRST, SECOND and THIRD; later positions are still sent, with
		/// Rank.NONE, so the UI can order them.
		/// </summary>
		private void UpdateRankInfo()
		{
			List<int> rankList = UserData.GetRank();

			for(int i=0,len=rankList.Count;i<len;i++){
				Rank rank = Rank.NONE;
				switch (i) {
				case 0:
					rank = Rank.FIRST;
					break;
				case 1:
					rank = Rank.SECOND;
					break;
				case 2:
					rank = Rank.THIRD;
					break;
				}

				uiManager.UpdateOrder(rankList[i], i, rank);
			}
		}

		/// <summary>
		/// Sets INTRO after two seconds, like readyCompleteDelay but without the title.
		/// </summary>
		private IEnumerator introDelay()
		{
			Debug.Log ("인트로.");
			yield return new WaitForSeconds (2);

            CommonState.PlayState = CommonData.GAME_STATE.INTRO;
		}

		private int sendIndex;

		/// <summary>
		/// Per-frame state machine driven by CommonState.PlayState. The intro runs the camera path
		/// until CamPlay reports done, then glides to the play view; READY and PLAY follow and
		/// broadcast the car and end the run when time is up; the END states keep broadcasting so
		/// peers still see the stopped car; OUT_BIRDVIEW zooms back in before results. Pickers are
		/// repositioned every frame whatever the state.
		/// </summary>
		protected override void GameUpdate ()
		{
			switch (CommonState.PlayState) {
			case CommonData.GAME_STATE.INTRO:
				if (camDirector.CamPlay ()) {
					CommonState.PlayState = CommonData.GAME_STATE.INTRO_CARPOSITION;
				}

				UpdateDistance (mainCam.gameObject);

				break;

			case CommonData.GAME_STATE.INTRO_CARPOSITION:
				SetCameraMoveToPlayMode ();

				break;

			case CommonData.GAME_STATE.READY:

			// READY falls through to PLAY, so play behaviour starts as soon as the countdown ends.
			case CommonData.GAME_STATE.PLAY:
				setCameraFollowCar ();
				sendCarInfo ();

				UpdateDistance (carManager.gameObject);

				if (PlayTimeOver ()) {
					carManager.Break ();
					completeProc (carManager.getScore ());
					Debug.Log ("시간끝. " + carManager.getScore ());
				}


				break;


			case CommonData.GAME_STATE.END_VIEW:
				sendCarInfo ();
				UpdateDistance (carManager.gameObject);
				// Called for the on-screen timer; its return value is not used here, but running
				// out still switches the state to END_DELAY.
				PlayTimeOver ();

				ZoomOut ();

				break;

			case CommonData.GAME_STATE.END_WATCH:
				sendCarInfo ();
				UpdateDistance (carManager.gameObject);
				PlayTimeOver ();

				break;

			case CommonData.GAME_STATE.END_DELAY:

				sendCarInfo ();
				UpdateDistance (carManager.gameObject);

				break;
			case CommonData.GAME_STATE.OUT_BIRDVIEW:
				ZoomIn ();
				break;
			}
			setPickerPosition ();
		}


		/// <summary>
		/// Moves the camera 10% of the remaining way toward the local car each frame and eases the
		/// size toward 9.6, snapping once within 0.1 units and setting COMPLETE, which releases
		/// setResultProc. Example: a 10-unit gap shrinks as 10 × 0.9^n and drops below 0.1 after 44
		/// frames; the step does not use deltaTime, so the duration depends on frame rate.
		/// </summary>
		private void ZoomIn()
		{
			Vector3 to = new Vector3 (carManager.transform.localPosition.x, carManager.transform.localPosition.y, mainCam.transform.localPosition.z);
				

			Vector3 t1 = Vector3.Lerp (mainCam.transform.localPosition, to, 0.1f);

			mainCam.transform.localPosition = t1;


			float targetSize = 9.6f;

			float size = Mathf.Lerp (mainCam.orthographicSize, targetSize, 0.1f);
			mainCam.orthographicSize = size;

			if (Vector3.Distance (t1, to) < 0.1f) {
				mainCam.transform.localPosition = new Vector3 (carManager.transform.localPosition.x, carManager.transform.localPosition.y, mainCam.transform.localPosition.z);

				mainCam.orthographicSize = targetSize;

				CommonState.PlayState = CommonData.GAME_STATE.COMPLETE;

			}
		}

		/// <summary>
		/// Same easing toward the map position and size from CommonState, ending in END_WATCH.
		/// </summary>
		private void ZoomOut()
		{
			Vector3 to = CommonState.MapPosition;

			Vector3 t1 = Vector3.Lerp (mainCam.transform.localPosition, to, 0.1f);

			mainCam.transform.localPosition = t1;


			float targetSize = CommonState.MapSize; 

			float size = Mathf.Lerp (mainCam.orthographicSize, targetSize, 0.1f);
			mainCam.orthographicSize = size;

			if (Vector3.Distance (t1, CommonState.MapPosition) < 0.1f) {
				mainCam.transform.localPosition = CommonState.MapPosition;

				mainCam.orthographicSize = CommonState.MapSize;

				CommonState.PlayState = CommonData.GAME_STATE.END_WATCH;

			}
		}

		/// <summary>
		/// Eases the camera toward the play view by 5 × deltaTime per frame, about 8% at 60 fps,
		/// keeping x on the target in DISTANCE stages. Within 0.1 it starts a three-count and
		/// passes COUNT_START to the obstacles; INTRO_COMPLETE has no case in GameUpdate, so the
		/// camera holds still during the count.
		/// </summary>
		private void SetCameraMoveToPlayMode()
		{
			float camX = carManager.gameObject.transform.localPosition.x;

			if (CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE) {
				camX = targetObj.gameObject.transform.localPosition.x;
			}

			Vector3 to = new Vector3 (camX, carManager.gameObject.transform.localPosition.y + 2.0f, mainCam.transform.localPosition.z);

			Vector3 t1 = Vector3.Lerp (mainCam.transform.localPosition, to, 5.0f * Time.deltaTime);

			mainCam.transform.localPosition = t1;

			if (Vector3.Distance (t1, to) < 0.1f) {
				CommonState.PlayState = CommonData.GAME_STATE.INTRO_COMPLETE;


				countManager.Count (3);
				PlayCrap (CrapManager.CRAP_START.COUNT_START);
			}
		}

		/// <summary>
		/// Start of timed play: playStartTime set here is the zero point for the timer, the CarInfo
		/// play time and the result time.
		/// </summary>
		protected override void CountComplete ()
		{
			uiManager.ShowStart ();
			playStartTime = Time.time;
			carManager.SetControllState (true);

			PlayCrap (CrapManager.CRAP_START.COUNT_COMPLETE);

			Debug.Log ("카운팅 완료!");
			CommonState.PlayState = CommonData.GAME_STATE.READY;
		}

		private int showCount;

		private bool isPlayCon;

		private float playStartTime;

		private float playTime;

		/// <summary>
		/// Feeds elapsed time to the UI and gets back a remaining count. At 0 or below the state
		/// becomes END_DELAY and true is returned; from 1 to 3 a single countdown digit is shown,
		/// once per change because showCount remembers the last one.
		/// </summary>
		private	bool PlayTimeOver()
		{
			bool isResult = false;
            
			float pt = Time.time - playStartTime;

			int count = uiManager.UpdatePlayTime (pt);
			if (count <= 0) {
				isTimeOver = true;
				countManager.Hide ();
				CommonState.PlayState = CommonData.GAME_STATE.END_DELAY;
				isResult = true;
			} else if (count <= 3) {
				if (showCount != count) {
					showCount = count;

					if (count == 0) {
						countManager.Hide ();
					} else {
						countManager.SingleCount (showCount);
					}
				}
			}

			return isResult;
		}

		private void UpdateDistance(GameObject obj)
		{
			float dis = getDistance (obj);
			uiManager.UpdateDistance (dis);
		}
			

		private void initGame()
		{
		}

		private bool isZoomOut;

		/// <summary>
		/// Host only. Waits once a second until every peer has sent GAME_END or dropped, stores its
		/// own final result, starts a fresh response round and asks everyone for GAME_RESULT;
		/// ResultCompleteChecker then waits for the GAME_RESULT_DATA replies before ranking.
		/// </summary>
		private void gameComplete()
		{
            StartCoroutine(gameCompleteProc());
		}

        private IEnumerator gameCompleteProc()
        {
            while (!resState.AllResponse())
            {
                yield return new WaitForSeconds(1);
            }

            Debug.Log("호스트 : 내 정보 저장..");

            GetMyResult();

            Debug.Log("사용자 결과 대기..");
            resState.ReadyState();

            Debug.Log("결과 요청..");
            CommonUtil.SendReliableData(CommonNetData.TARGET.ALL, CommonNetData.PLAY.GAME_RESULT);

			StartCoroutine ("ResultCompleteChecker");
        }

		IEnumerator ResultCompleteChecker()
		{
			Debug.Log("답변 대기..");
			while (!resState.AllResponse())
			{
				yield return new WaitForSeconds(1);
			}

			ResultCheck ();
		}

		/// <summary>
		/// Builds the final ranking. Peers that never answered get Disconnected entries. The nested
		/// loop runs once per result, and each pass picks the connected, not yet ranked entry with
		/// the smallest distance, breaking ties by shorter play time; disconnected entries are then
		/// appended in list order. Example: A 1.2, B 0.8, C dropped gives B, A, C.
		/// </summary>
		private void ResultCheck()
		{
			List<string> noResponse = resState.NoResponse();

			for(int i=0,len=noResponse.Count;i<len;i++){
				string broken = noResponse [i];

				PlayResult r = new PlayResult ();
				r.ID = broken;
				r.Disconnected = true;
				AddPlayResult (r);
				resState.Response (broken);

			}

			int index = -1;
			string id = string.Empty;
			// Infinity as the starting bound lets the first connected entry examined win a pass
			// unless a closer one follows.
			float distance = float.PositiveInfinity;
			bool retired = false;
			bool disconnect = false;
			float playTime = 0;

			RankResult gr = new RankResult ();

			for(int j=0,jlen=result.Count;j<jlen;j++){

			for(int i=0,len=result.Count;i<len;i++){
				PlayResult r = result [i];

				if(r.Disconnected){
					continue;
				}

				if(gr.IsContain(r.ID)){
					continue;
				}

				bool isRanking = false;
				if (distance > r.Distance) {
					isRanking = true;
				} else if (distance == r.Distance) {
					if (playTime > r.PlayTime) {
						isRanking = true;
					}
				}

				if (isRanking) {
					index = r.Index;
					id = r.ID;
					distance = r.Distance;
					retired = r.Retired;
					disconnect = r.Disconnected;
					playTime = r.PlayTime;
				}
			}

			if (!id.Equals (string.Empty)) {
				gr.AddPlayer (index, id, distance, playTime, retired, disconnect);

				index = -1;
				id = string.Empty;
				distance = float.PositiveInfinity;
				retired = false;
				disconnect = false;
				playTime = 0;
			}
			}

			Debug.Log ("랭킹 처리된 사람 : " + gr.Count);

			for (int i = 0, len = result.Count; i < len; i++) {
				PlayResult r = result [i];
				if (r.Disconnected) {
					Debug.Log ("끊긴 사용자 있음.");
					gr.AddPlayer (r.Index, r.ID, r.Distance, r.PlayTime, r.Retired, r.Disconnected);
				}
			}

			Debug.Log ("총 인원 : " + gr.Count);

			resState.ReadyState ();

			CommonUtil.SendReliableData (CommonNetData.TARGET.CLIENT, CommonNetData.PLAY.RESULT, gr);

			setResult (GameServiceManager.Instance.ID, GameServiceManager.Instance.Nick, gr);

			// Ranked hosts leave the room one second after sending the ranking; friendly hosts
			// stay, since leaveRoom returns early for them.
			if (CommonState.NetGameType != CommonNetData.GAME.FRIENDLY) {
				StartCoroutine ("RankHostLeave");
			} else {
				leaveRoom ();
			}
		}

		IEnumerator RankHostLeave()
		{
			yield return new WaitForSeconds (1);
			leaveRoom ();
		}

		/// <summary>
		/// Only non-friendly games actually leave the room.
		/// </summary>
		private void leaveRoom()
		{
				if (CommonState.NetGameType == CommonNetData.GAME.FRIENDLY) {
					return;
				}

			GameServiceManager.Instance.Leave ();
		}

		IEnumerator leaveRoomProc()
		{
			yield return new WaitForSeconds (1);
			GameServiceManager.Instance.Leave ();
		}

		private void setResult(string myid, string mynick, RankResult rankResult)
		{
			StartCoroutine (setResultProc (myid, mynick, rankResult));
		}

		/// <summary>
		/// Shows the final ranking on each device. The camera returns first: a player who zoomed
		/// out goes through OUT_BIRDVIEW until ZoomIn sets COMPLETE, others switch to COMPLETE at
		/// once. Each ranking row then gets points and gold from its position, the mode and the
		/// ranking size; only the local row changes saved data, the leaderboard and resultCoin.
		/// </summary>
		private IEnumerator setResultProc(string myid, string mynick, RankResult rankResult)
		{
			countManager.Hide ();

			if (isZoomOut) {
				CommonState.PlayState = CommonData.GAME_STATE.OUT_BIRDVIEW;
			} else {
				CommonState.PlayState = CommonData.GAME_STATE.COMPLETE;
			}

			while (CommonState.PlayState != CommonData.GAME_STATE.COMPLETE) {
				yield return new WaitForSeconds (0.1f);
			}

			uiManager.InitResult (CommonState.IsHost, CommonState.NetGameType, CommonState.NetPlayer.TotalPlayerCount, CommonState.NetPlayer.PlayerCount);

			int myRank = -1;
			bool isRetired = false;

			int len = rankResult.Count;
			for (int i = 0; i < len; i++) {
				int index = rankResult.GetPlayerIndex (i);
				string pid = rankResult.GetPlayerId (i);
				float dis = rankResult.GetDistance (i);
                float pt = rankResult.GetPlayTime(i);
				bool retire = rankResult.GetRetired (i);
				bool disconnect = rankResult.GetDisconnected (i);

				int score = getRankPoint (i, dis, retire, len);
				int gold = getGold (i, dis, retire, len);

				if(CommonState.NetGameType == CommonNetData.GAME.FRIENDLY){
					// Friendly points are accumulated per player number for every row, not just
					// the local one.
					CommonState.AddFriendRP (index, score);
				}

				if (!pid.Equals (myid)) {
					NetPlayerData npd = CommonState.NetPlayer.GetPlayerData (pid);


					ResultData rd = new ResultData ();
					rd.Index = npd.Number;
					rd.Rank = i;
					rd.NickName = npd.Nick;
					rd.RankPoint = score;
					rd.Gold = gold;
                    rd.PlayTime = pt;
					rd.Distance = dis;
					rd.Retired = retire;
					rd.Disconnected = disconnect;

					uiManager.SetRank (rd);
				} else {
					isRetired = retire;
					myRank = i;

					ResultData rd = new ResultData ();
					rd.Index = CommonState.NetNumber;
					rd.Rank = i;
					rd.NickName = mynick;
					rd.RankPoint = score;
					rd.Gold = gold;
					rd.Distance = dis;
                    rd.PlayTime = pt;
					rd.Retired = retire;
					rd.Disconnected = disconnect;

					uiManager.SetRank (rd);

					PlayerDataManager.Instance.AddRankPoint(score);

					GameServiceManager.Instance.UpdateLeaderBoard(CommonData.LEADERBOARD.TOP_RACER, PlayerDataManager.Instance.RankPoint);

					resultCoin = gold;
				}
			}

			if(CommonState.NetGameType == CommonNetData.GAME.FRIENDLY) {
				uiManager.UpdateRPRank(CommonState.FriendRPRank());
			}

			StartCoroutine(AddCoinProc(resultCoin));

			if (!isRetired && myRank == 0) {
				PlayCongratulation ();
			}
				
			switch (CommonState.NetGameType) {
			case CommonNetData.GAME.RANK_1ON1:
				PlayerDataManager.Instance.AddRank1on1PlayCount ();

				if (myRank == 0 && !isRetired) {
					PlayerDataManager.Instance.AddRank1stCount ();
				}
				break;
			case CommonNetData.GAME.RANK_4P:
				PlayerDataManager.Instance.AddRank4pPlayCount ();

				if (myRank == 0 && !isRetired) {
					PlayerDataManager.Instance.AddRank1stCount ();
				} else if (myRank == 3 && !isRetired) {
					PlayerDataManager.Instance.AddRank4thCount ();
				}
				break;
			case CommonNetData.GAME.FRIENDLY:
				PlayerDataManager.Instance.AddFriendPlayCount();

				if (myRank == 0 && !isRetired) {
					PlayerDataManager.Instance.AddFriend1stCount ();
				} else if (myRank == 3 && !isRetired) {
					PlayerDataManager.Instance.AddFriend4thCount ();
				}
				break;
			}
				
            // RESULT is set one second later; that is the state the back key checks before
            // returning to the lobby.
            StartCoroutine("ResultDelay");
		}

        private IEnumerator ResultDelay()
        {
            Debug.Log("리절트 딜레이.");
            yield return new WaitForSeconds(1);

            CommonState.PlayState = CommonData.GAME_STATE.RESULT;
        }

		private IEnumerator AddCoinProc(int c)
		{
			yield return new WaitForSeconds (0.1f);

			uiManager.AddCoinAni (c);

		}

		/// <summary>
		/// Retired players get a flat 5 in ranked modes and 1 in friendly mode; others are looked
		/// up by position r. Friendly rows use 4 - count, so in a three-player friendly game second
		/// place gets friendlyRankPoint[1][1] = 3. Other game types score 0.
		/// </summary>
		private int getRankPoint(int r, float distance, bool isRetire, int count)
		{
			int score = 0;

			switch (CommonState.NetGameType) {
			case CommonNetData.GAME.RANK_1ON1:
				if (isRetire) {
					score = 5;
				} else {
					score = rankPoint [0] [r];
				}
				break;
			case CommonNetData.GAME.RANK_4P:
				if (isRetire) {
					score = 5;
				} else {
					score = rankPoint [1] [r];
				}
				break;
			case CommonNetData.GAME.FRIENDLY:

				if (isRetire) {
					score = 1;
				} else {
					score = friendlyRankPoint [4 - count] [r];
				}
				break;
			}

			return score;
		}

		/// <summary>
		/// Fixed gold per position: 1-on-1 pays 100 and 60, four-player 200, 140, 100 and 60, and
		/// retirement 10. Friendly uses friendlyGold[4 - count][r], so first place with two players
		/// gets 20, and retirement 5. Positions not listed in a switch give 0.
		/// </summary>
		private int getGold(int r, float distance, bool isRetire, int count)
		{
			int gold = 0;

			switch (CommonState.NetGameType) {
			case CommonNetData.GAME.RANK_1ON1:

				if (isRetire) {
					gold = 10;
				} else {
					switch (r) {
					case 0:
						gold = 100;
						break;
					case 1:
						gold = 60;
						break;
					}
				}
				break;
			case CommonNetData.GAME.RANK_4P:

				if (isRetire) {
					gold = 10;
				} else {
					switch (r) {
					case 0:
						gold = 200;
						break;
					case 1:
						gold = 140;
						break;
					case 2:
						gold = 100;
						break;
					case 3:
						gold = 60;
						break;
					}
				}
				break;
			case CommonNetData.GAME.FRIENDLY:

				if (isRetire) {
					gold = 5;
				} else {
					gold = friendlyGold [4 - count] [r];
				}
				break;
			}

			return gold;
		}

		private void setCamPosition(GameObject to)
		{
			setCamPosition (to.transform.localPosition.x, to.transform.localPosition.y);
		}

		private void setCamPosition(float x, float y)
		{
			mainCam.transform.localPosition = new Vector3 (x, y, mainCam.transform.localPosition.z);
		}

		/// <summary>
		/// TARGET stages follow the car on both axes; DISTANCE stages keep x on the target and
		/// follow only height, both with a 2-unit lift.
		/// </summary>
		private void setCameraFollowCar()
		{
			if (CommonState.StageType == CommonData.STAGE_TYPE.TARGET) {
				setCamPosition (carManager.gameObject.transform.localPosition.x, carManager.gameObject.transform.localPosition.y + 2.0f);
			
			} else {
				setCamPosition (targetObj.transform.localPosition.x, carManager.gameObject.transform.localPosition.y + 2.0f);
			}
		}

		/// <summary>
		/// Sends the local car's transform with a rising sequence number and the elapsed time
		/// through SendData, not the reliable call used for control messages, and updates the local
		/// player's own live ranking entry. It runs every frame in the play and end states.
		/// </summary>
		private void sendCarInfo()
		{
			sendIndex += 1;

			CarInfo carInfo = new CarInfo (sendIndex, carManager.transform, (Time.time - playStartTime));

			CommonUtil.SendData (CommonNetData.TARGET.ALL, CommonNetData.PLAY.CAR_POS, carInfo);

			if (UserData != null) {
				UserData.UpdateData (CommonState.NetNumber, getDistance (carManager.gameObject), carInfo.PlayTime);
			}
		}

		/// <summary>
		/// Places each remote player's marker 2 units above its car; players without a car in
		/// playerList are skipped.
		/// </summary>
		private void setPickerPosition()
		{
			List<NetPlayerData> lpd = CommonState.NetPlayer.GetPlayerDataList ();
			for (int i = 0, len = lpd.Count; i < len; i++) 
			{
				NetPlayerData npd = lpd [i];

				if (playerList != null && playerList.ContainsKey (npd.ID)) {
					GameObject o = picker [npd.Number];

					CarManager cm = playerList [npd.ID];
					o.transform.position = new Vector3 (cm.transform.position.x, cm.transform.position.y + 2.0f, cm.transform.position.z);
				}
			}
		}

		private void setPlayerCarInfo(string pCode, CarInfo cInfo)
		{

		}

		/// <summary>
		/// Returns null for an unknown ID instead of throwing.
		/// </summary>
		private CarManager getPlayerCar(string id)
		{
			CarManager cm = null;

			if (playerList.ContainsKey (id)) {
				cm = playerList [id];
			}

			return cm;
		}

		public void OnPartyGame()
		{
		}

		public void OnGoTitle()
		{
			LoadScene (CommonData.SCENE_TYPE.TITLE);
		}

		protected override void Release()
		{
			GameServiceManager.Instance.ReleaseEvent ();
		}

		/// <summary>
		/// On resume, the analytics stay timer is restarted and, unless the state is COMPLETE, the
		/// player is told the connection was lost and sent to the lobby through OutDisconnected;
		/// pausing only ends the stay timer.
		/// </summary>
		protected override void OnPause (bool isPause)
		{
			if (!isPause) {
				CommonAnalytics.Instance.EndMultiStay ();
				CommonAnalytics.Instance.StartMultiStay ();

				bool confirm = true;

				Debug.Log ("게임상태 : " + CommonState.PlayState);

				switch (CommonState.PlayState) {
					case CommonData.GAME_STATE.COMPLETE:
					confirm = false;
						break;

				}


				if (confirm) {
					AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_DISCONNECTED), OutDisconnected);
				}
			} else {
				CommonAnalytics.Instance.EndMultiStay ();
			}
		}

		public void OutDisconnected(bool isConfirm)
		{
			GameServiceManager.Instance.Leave ();
			CommonState.NetGameType = CommonNetData.GAME.NONE;
			LoadScene (CommonData.SCENE_TYPE.MULTI_ROBBY);
		}

		/// <summary>
		/// Calling Stop before Play makes each effect restart from the beginning even if it is
		/// still running.
		/// </summary>
		public void PlayCongratulation()
		{
			EffectView.SetActive (true);
			for(int i=0,len=conEffect.Length;i<len;i++){
				ParticleSystem ps = conEffect [i];
				ps.Stop ();
				ps.Play ();
			}
			ClapSound.Play ();
		}

		/// <summary>
		/// Back closes the emotion panel first; otherwise it only leaves during RESULT and is
		/// ignored in every other state.
		/// </summary>
		protected override void OnBackKeyEvent ()
		{
			if (uiManager.IsEmotionOpen) {
				uiManager.SetEmotionVisible (false);
			}else if (CommonState.PlayState == CommonData.GAME_STATE.RESULT) {
				GoRobby ();
			}
		}
	}
}

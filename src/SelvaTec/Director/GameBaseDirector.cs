/*
 * Shared game-scene director that loads the player's car and the stage's obstacles, coins, tires,
 * goal target and camera anchors, then runs each frame through a state machine keyed on
 * CommonState.PlayState. loadGame must run before InitGame, because InitGame loops over the
 * obstacle and coin arrays and calls the car manager, and loadCar and loadStage are what create
 * them. Events from the car, coins, tires and camera director go to private handlers that update
 * counters and then call virtual or abstract hooks that a concrete director fills in. GameUpdate
 * dispatches by state: intro camera play, a glide toward the car, countdown, a follow camera
 * during ready and play, and a bird-view zoom out and back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

using SelvaTec.Common;
using SelvaTec.Obstacle;
using SelvaTec.Game;
using SelvaTec.Game.UI;
using SelvaTec.Player;
using SelvaTec.Stage;

namespace SelvaTec.Director
{
    /// <summary>
    /// Subclasses implement the abstract per-state Game_* hooks and the coin, gauge, anchor and
    /// stage-type callbacks; every virtual hook defaults to doing nothing.
    /// </summary>
    public abstract class GameBaseDirector : BaseDirector
    {
        protected CarManager carManager;
        protected Rigidbody carBody;        
        protected Animator scoreBackAni;
        /// <summary>
        /// Set by StartCamera, at once or after a delay. While it is true in the INTRO state, the
        /// camera director's play is polled each frame.
        /// </summary>
        private bool cameraAct;
        protected ObstacleInfo[] obstacleList;
        protected Coin[] coinList;
        /// <summary>
        /// Starts empty so that InitGame's tire loop runs zero times on stages without an "Item"
        /// child, where loadStage never reassigns it.
        /// </summary>
        protected Tire[] tireList = new Tire[0];
        protected CommonData.SCORE score;
        private float cameraDelayTime;
        private CamDirector camDirector;
        
        protected int COMPLETE_TIRE = 0;
        /// <summary>
        /// Counts tires picked up through T_OnTireEvent. Both loadStage and InitGame reset it to 0.
        /// </summary>
        protected int haveTire = 0;

        /// <summary>
        /// Number of children under the stage's "PitZone". It stays 0 when that child is absent.
        /// </summary>
        protected int PitCount = 0;

        /// <summary>
        /// Written by ReStart. It picks whether reaching the car runs a 3-step countdown or skips
        /// straight to CountComplete.
        /// </summary>
        private bool playReadyCount = true;

        /// <summary>
        /// Resets an already loaded stage for a new attempt: state READY, camera x and y at 0 with
        /// z kept, every obstacle, coin and tire re-initialised, counters and gauge zeroed, and the
        /// park zone set back to the start line. InitGameEvent comes last so the subclass hook sees
        /// the reset state.
        /// </summary>
        protected void InitGame()
        {
            HideAd();

            if(scoreBackAni != null)
            {
                scoreBackAni.Play("ScoreBackDefault");
            }

            CommonState.PlayState = CommonData.GAME_STATE.READY;

            mainCam.transform.position = new Vector3(0, 0, mainCam.transform.position.z);

            for(int i = 0; i < obstacleList.Length; i++)
            {
                ObstacleInfo ob = obstacleList[i];

                ob.Init();
            }

            for (int i = 0; i < coinList.Length; i++)
            {
                Coin ob = coinList[i];
                ob.Init();
            }

            for (int i = 0; i < tireList.Length; i++)
            {
                Tire tire = tireList[i];
                tire.Init();
            }

            haveTire = 0;
            gotCoin = 0;

            // The gauge is zeroed before UpdateGauge so the subclass display shows the reset
            // value.
            CommonState.Gauge = 0;
            UpdateGauge();

            ParkZone = startObj;
            carManager.InitCar();
            InitGameEvent();
        }

        /// <summary>
        /// Forwards one trigger point to every obstacle. Callers pass COUNT_START when the
        /// countdown begins, COUNT_COMPLETE when it ends and CAR_START when the car launches.
        /// </summary>
        private void PlayCrap(CrapManager.CRAP_START cs)
        {
            for(int i = 0; i < obstacleList.Length; i++)
            {                
                ObstacleInfo ob = obstacleList[i];
                ob.CrapPlay(cs);
            }
        }

        /// <summary>
        /// The car is loaded before the stage because loadStage positions carManager and hands its
        /// GameObject to the camera director; in the reverse order carManager would still be null.
        /// </summary>
        protected void loadGame()
        {
            CommonState.IsPause = false;
            loadCar();
            loadStage();
        }

        /// <summary>
        /// 스테이지 로드
        /// </summary>

        private void loadStage()
        {
            // The stage definition is looked up from the active scene name only when none was set
            // beforehand.
            if (CommonState.LoadStage == null)
            {
                CommonState.LoadStage = CommonStage.Instance.GetStageByName(SceneManager.GetActiveScene().name);
            }

            //Stage 콜라이더
            GameObject go = GameObject.Find("StageBase").gameObject;

            //StartLine
            startObj = go.transform.FindChild("StartLine").gameObject;
            ParkZone = startObj;

            SpriteRenderer spRen = startObj.GetComponent<SpriteRenderer>();

            // This default path stays in use for any StageStyle other than the four listed below.
            string path = "Image/Stage/startline1";
            switch (CommonState.StageStyle)
            {
                case CommonData.STAGE_STYLE.DESK:
                    path = "Image/Stage/Desk/startline1";
                    break;
                case CommonData.STAGE_STYLE.KITCHEN:
                    path = "Image/Stage/Kitchen/startline2";
                    break;
                case CommonData.STAGE_STYLE.GROUND:
                    path = "Image/Stage/Ground/startline3";
                    break;
                case CommonData.STAGE_STYLE.BEACH:
                    path = "Image/Stage/Beach/startline4";
                    break;
            }

            spRen.sprite = Resources.Load<Sprite>(path);

            Transform pitTrans = go.transform.FindChild("PitZone");
            if (pitTrans != null)
            {
                // Each pit-zone child reuses the start-line sprite chosen above.
                PitCount = pitTrans.childCount;

                for (int i = 0; i < pitTrans.childCount; i++)
                {
                    SpriteRenderer spPit = pitTrans.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    spPit.sprite = Resources.Load<Sprite>(path);    
                }
            }            
            
            // Puts the car 0.3 units above the start line and keeps the car's own z.
            carManager.gameObject.transform.position = new Vector3(startObj.transform.position.x, startObj.transform.position.y + 0.3f, carManager.gameObject.transform.position.z);

            //장애물 로드
            GameObject rockParent = go.transform.FindChild("Obstacle").gameObject;
            // One ObstacleInfo wraps each child of "Obstacle", in child order.
            obstacleList = new ObstacleInfo[rockParent.transform.childCount];
            for (int i = 0; i < obstacleList.Length; i++ )
            {
                GameObject rockObj = rockParent.transform.GetChild(i).gameObject;
                obstacleList[i] = new ObstacleInfo(rockObj);
            }

            //코인 로드
            GameObject coinParent = go.transform.FindChild("Coins").gameObject;
            coinList = new Coin[coinParent.transform.childCount];
            for(int i = 0; i < coinList.Length; i++)
            {
                GameObject coinObj = coinParent.transform.GetChild(i).gameObject;
                Coin coin = coinObj.GetComponent<Coin>();
                // Coin payouts and magnet pulls go to C_OnPayEvent and C_OnMagnetEvent.
                coin.OnPayEvent += C_OnPayEvent;
                coin.OnMagnetEvent += C_OnMagnetEvent;
                coinList[i] = coin;
            }

            //아이템 타이어 로드            
            Transform itemTrans = go.transform.FindChild("Item");
            if (itemTrans != null)
            {
                GameObject itemParent = itemTrans.gameObject;
                // COMPLETE_TIRE is the total number of tires on the stage. A stage with no "Item"
                // child keeps no tires: COMPLETE_TIRE stays 0 and tireList empty.
                COMPLETE_TIRE = itemParent.transform.childCount;
                tireList = new Tire[COMPLETE_TIRE];
                for (int i = 0; i < COMPLETE_TIRE; i++)
                {
                    GameObject itemObj = itemParent.transform.GetChild(i).gameObject;
                    Tire tire = itemObj.GetComponent<Tire>();
                    // Each pickup raises haveTire through T_OnTireEvent.
                    tire.OnTireEvent += T_OnTireEvent;
                    tireList[i] = tire;
                }
            }

            haveTire = 0;

            GameObject goalTrans = go.transform.FindChild("ScoreTarget").gameObject;
            //클리어 타입에 맞는 cleartarget 세팅
            targetObj = goalTrans.transform.GetChild(0).gameObject;
            // The stage type comes from the name of the first child of "ScoreTarget".
            // ScoreLineTarget gives DISTANCE. ScoreItemTarget gives TIMEATTACK when IsTimeAttack
            // is set and ITEM otherwise. Any other name keeps TARGET.
            CommonState.StageType = CommonData.STAGE_TYPE.TARGET;
           
            if(targetObj.name.Equals("ScoreLineTarget"))
            {
                CommonState.StageType = CommonData.STAGE_TYPE.DISTANCE;
            }
            else if(targetObj.name.Equals("ScoreItemTarget"))
            { 
                if (CommonState.IsTimeAttack)
                {
                    CommonState.StageType = CommonData.STAGE_TYPE.TIMEATTACK;
                }
                else
                {
                    CommonState.StageType = CommonData.STAGE_TYPE.ITEM;
                }
            }

            // Called after CommonState.StageType is final, so the subclass can read it.
            StageType();

            //앵커 설정
            GameObject cameraAnchorParent = go.transform.FindChild("CameraAnchor").gameObject;
            float[][] anchor = null;

            // anchor stays null when "CameraAnchor" has no children. Otherwise each marker's world
            // x and y are recorded in child order, and the marker is then hidden.
            if(cameraAnchorParent.transform.childCount != 0)
            {
                anchor = new float[cameraAnchorParent.transform.childCount][];
                for(int i = 0; i < anchor.Length; i++)
                {
                    GameObject obj = cameraAnchorParent.transform.GetChild(i).gameObject;
                    anchor[i] = new float[] { obj.transform.position.x, obj.transform.position.y };
                    obj.SetActive(false);
                }
            }

            // Handlers are attached before Init is called on the camera director.
            camDirector = new CamDirector(carManager.gameObject, targetObj, mainCam, anchor);
            camDirector.OnLastMoveEvent += CamDirector_OnLastMoveEvent;
            camDirector.OnLastMoveCompleteEvent += CamDirector_OnLastMoveCompleteEvent;
            camDirector.OnHasAnchorEvent += CamDirector_OnHasAnchorEvent;
            camDirector.Init();

            // InitGame plays "ScoreBackDefault" on this animator only when the target actually has
            // one.
            scoreBackAni = targetObj.GetComponent<Animator>();

            // The camera starts centred on the goal target; the intro then moves it elsewhere.
            setCameraPosition(targetObj.transform.position.x, targetObj.transform.position.y);

            carManager.Init();

            carManager.LoadBump();
        }

        private void CamDirector_OnLastMoveCompleteEvent()
        {
            AnchorMoveComplete();
        }

        private void CamDirector_OnHasAnchorEvent()
        {
            Debug.Log("앵커처리");
            HasAnchor();
        }

        private void CamDirector_OnLastMoveEvent()
        {
            Game_IntroLast();
        }

        /// <summary>
        /// Reads camDirector, so it is usable only after loadStage has run.
        /// </summary>
        protected bool PlayCamDirector
        {
            get
            {
                return camDirector.HasAnchor;
            }
        }

        private void T_OnTireEvent()
        {
            haveTire++;
            TireAdded();
        }

        private void C_OnMagnetEvent(Coin c)
        {
            c.SetCarPosition(carManager.gameObject);
        }

        /// <summary>
        /// Example: a coin with RewardCoin 5 pays 5, or 10 while the car has DoubleGold. UpdateCoin
        /// receives that final amount.
        /// </summary>
        private void C_OnPayEvent(Coin c)
        {
            int reward = c.RewardCoin;
            if (carManager.DoubleGold)
            {
                reward = c.RewardCoin + c.RewardCoin;
            }

            EffectSoundManager.Instance.PlayCoin();
            UpdateCoin(reward);
        }

        /// <summary>
        /// A delay of 0 turns the camera on in the same frame. Any other value starts a coroutine
        /// that turns it on after that many seconds.
        /// </summary>
        protected void StartCamera(float delayTime = 0)
        {
            if (delayTime == 0)
            {
                cameraAct = true;
            }
            else{
                cameraDelayTime = delayTime;
                StartCoroutine(cameraActDelay());
            }
        }

        protected void SetCameraAct(bool isAct)
        {
            cameraAct = isAct;
        }


        IEnumerator cameraActDelay()
        {
            yield return new WaitForSeconds(cameraDelayTime);
            cameraAct = true;
        }

        /// <summary>
        /// The null check covers calls made before loadStage has created the camera director.
        /// </summary>
        protected void CancelCameraIntro()
        {
            if (camDirector != null)
            {
                camDirector.Cancel();
            }
        }

        /// <summary>
        /// Loads the car prefab from Resources at "Car/{model}" and instantiates it. The instance
        /// is parented under the control object for the current game mode. The method caches the
        /// car's Rigidbody and CarManager and subscribes the seven car events.
        /// </summary>
        private void loadCar()
        {
            string carPath = string.Empty;

            // A TestCar other than None overrides the player's chosen car.
            if (CommonState.TestCar != CommonData.CAR_MODEL.None)
            {
                carPath = string.Format("Car/{0}", CommonState.TestCar);
            }
            else
            {
                carPath = string.Format("Car/{0}", PlayerDataManager.Instance.CarModel);
            }

            GameObject car = Resources.Load<GameObject>(carPath);

            GameObject createCar = Instantiate(car);

            string parentName = string.Empty;
            switch(CommonState.Game)
            {
                case CommonData.GAME.PRACTICE:
                    parentName = "PracticeGameControl(Clone)";
                    break;

                case CommonData.GAME.GAME:
                    parentName = "GameControl(Clone)";
                    break;

                case CommonData.GAME.MULTI:
                    parentName = "MultiGameControl(Clone)";
                    break;
            }

            createCar.transform.parent = GameObject.Find(parentName).gameObject.transform;
            
            carBody = createCar.GetComponent<Rigidbody>();

            carManager = createCar.GetComponent<CarManager>();
            carManager.OnChargeGague += CarManager_OnChargeGague;
            carManager.OnCarStartEvent += CarManager_OnCarStartEvent;
            carManager.OnPlayCompleteEvent += CarManager_OnPlayCompleteEvent;
            carManager.OnPullReadyEvent += CarManager_OnPullReadyEvent;
            carManager.OnPullCancelEvent += CarManager_OnPullCancelEvent;
            carManager.OnHoleEnterEvent += CarManager_OnHoleEnterEvent;
            carManager.OnLastGaugeEvent += CarManager_OnLastGaugeEvent;
        }

        /// <summary>
        /// Swaps in the player's current car model during a game. It captures the old car's local
        /// position, world rotation and initial pose, destroys that car, builds the new one exactly
        /// as loadCar does, then restores the captured state. When no car exists, the new car gets
        /// Vector3.zero and default all-zero quaternions.
        /// </summary>
        protected void UpdateCar()
        {
            Vector3 oldPos=Vector3.zero;
            Quaternion oldrot=new Quaternion();
            Vector3 initPos=Vector3.zero;
            Quaternion initRot = new Quaternion();
            Quaternion initBodyRot = new Quaternion();
            if (carManager != null)
            {
                oldPos = carManager.gameObject.transform.localPosition;
                oldrot = carManager.gameObject.transform.rotation;
                initPos = carManager.InitPosition;
                initRot = carManager.InitRotate;
                initBodyRot = carManager.InitBodyRotate;

                Destroy(carManager.gameObject);
                carManager = null;
                carBody = null;
            }

            string carPath = string.Format("Car/{0}", PlayerDataManager.Instance.CarModel);

            GameObject car = Resources.Load<GameObject>(carPath);

            GameObject createCar = Instantiate(car);
            string parentName = string.Empty;

            switch (CommonState.Game)
            {
                case CommonData.GAME.PRACTICE:
                    parentName = "PracticeGameControl(Clone)";
                    break;

                case CommonData.GAME.GAME:
                    parentName = "GameControl(Clone)";
                    break;

                case CommonData.GAME.MULTI:
                    parentName = "MultiGameControl(Clone)";
                    break;
            }

            createCar.transform.parent = GameObject.Find(parentName).gameObject.transform;

            
            carBody = createCar.GetComponent<Rigidbody>();

            carManager = createCar.GetComponent<CarManager>();
            carManager.OnChargeGague += CarManager_OnChargeGague;
            carManager.OnCarStartEvent += CarManager_OnCarStartEvent;
            carManager.OnPlayCompleteEvent += CarManager_OnPlayCompleteEvent;
            carManager.OnPullReadyEvent += CarManager_OnPullReadyEvent;
            carManager.OnPullCancelEvent += CarManager_OnPullCancelEvent;
            carManager.OnHoleEnterEvent += CarManager_OnHoleEnterEvent;
            carManager.OnLastGaugeEvent += CarManager_OnLastGaugeEvent;

            // The current pose is applied first, then the initial pose the car resets to.
            carManager.SetCurrentState(oldPos,oldrot);
            carManager.UpdateInit(initPos,initRot,initBodyRot);
        }

        private void CarManager_OnLastGaugeEvent()
        {
            LastGuage();
        }

        private void CarManager_OnHoleEnterEvent()
        {
            HoleEnter();
        }

        private void CarManager_OnPullCancelEvent()
        {
            CarPullCancel();
        }

        private void CarManager_OnPullReadyEvent()
        {
            CarPullReady();
        }

        private void CarManager_OnCarStartEvent()
        {
            // Obstacles get the CAR_START trigger before the subclass hook runs.
            PlayCrap(CrapManager.CRAP_START.CAR_START);
            CarPlayStart();
        }

        protected void UpdateCarRotate(ControllerManager.ROTATE r, bool isDown)
        {
            carManager.ControlRotate(r, isDown);
        }
        
        protected float CarXPos
        {
            get
            {
                return carManager.gameObject.transform.position.x;
            }
        }

        protected float CarYPos
        {
            get
            {
                return carManager.gameObject.transform.position.y;
            }
        }

        /// <summary>
        /// Returns the camera position centred on the goal target without moving the camera.
        /// </summary>
        protected Vector3 CameraToScore()
        {
            return cameraToPosition(targetObj);
        }

        private void CarManager_OnChargeGague()
        {
            UpdateGauge();
        }

        /// <summary>
        /// The hooks run before the state becomes COMPLETE, so inside CarPlayEnd and
        /// GamePreComplete the state still holds its previous value. GamePreComplete can already
        /// read the stored score.
        /// </summary>
        private void CarManager_OnPlayCompleteEvent(bool moveToTarget, CommonData.SCORE score)
        {
            CarPlayEnd();
            this.score = score;
            GamePreComplete();
            CommonState.PlayState = CommonData.GAME_STATE.COMPLETE;
        }

        protected void setCameraPosition(float x, float y)
        {
            // The camera's z is always kept, so these helpers only pan in x and y.
            Vector3 pos = cameraToPosition(x, y);
            mainCam.transform.position = pos;
        }

        protected Vector3 cameraToPosition(GameObject obj)
        {
            return cameraToPosition(obj.transform.position.x, obj.transform.position.y);
        }

        protected Vector3 cameraToPosition(float x, float y)
        {
            return new Vector3(x, y, mainCam.transform.position.z);
        }

        /// <summary>
        /// On DISTANCE stages the camera's x stays locked to the target while y follows the car. On
        /// every other stage the camera follows the car on both axes, 2 units above it.
        /// </summary>
        protected void setCameraFollowCar()
        {
            if(CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE)
            {
                setCameraPosition(targetObj.gameObject.transform.position.x, carManager.gameObject.transform.position.y + 2f);
            }
            else
            {
                setCameraPosition(carManager.gameObject.transform.position.x, carManager.gameObject.transform.position.y + 2f);
            }
        }

        /// <summary>
        /// Scaled distance from a point to the goal. Example: point (3,4), target (0,0) gives 5 *
        /// 0.1 = 0.5. On a DISTANCE stage x is replaced by the target's x, so only the vertical gap
        /// counts: 4 * 0.1 = 0.4.
        /// </summary>
        protected float getDistance(Vector3 p)
        {
            Vector3 carPos = new Vector3(p.x, p.y, 0);

            if(CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE)
            {
                carPos = new Vector3(targetObj.transform.position.x, p.y, 0);
            }

            Vector3 scorePos = new Vector3(targetObj.transform.position.x, targetObj.transform.position.y, 0);
            return Vector3.Distance(carPos, scorePos) * 0.1f;
        }

        #region GameLogic
        /// <summary>
        /// PAUSE skips the dispatch, but DirectorUpdate still runs every frame. RETIRE, RESULT and
        /// any state not listed here, such as INTRO_COMPLETE or BIRDVIEWING, do nothing in the
        /// switch.
        /// </summary>
        protected override void GameUpdate()
        {
            if (CommonState.PlayState != CommonData.GAME_STATE.PAUSE)
            {
                switch (CommonState.PlayState)
                {
                    case CommonData.GAME_STATE.RETIRE:
                        break;

                    case CommonData.GAME_STATE.RESULT:
                        break;

                    case CommonData.GAME_STATE.INTRO:
                        // When CamPlay reports true, the camera is switched off and ReStart(true)
                        // moves to INTRO_CARPOSITION with a countdown. Game_Intro still runs in
                        // that same frame.
                        if (cameraAct && camDirector.CamPlay())
                        {
                            SetCameraAct(false);
                            ReStart(true);
                        }

                        Game_Intro();
                        break;

                    case CommonData.GAME_STATE.INTRO_CARPOSITION:
                        SetCameraMoveToPlayMode();
                        break;

                    case CommonData.GAME_STATE.READY:
                        setCameraFollowCar();
                        Game_Ready();
                        break;

                    case CommonData.GAME_STATE.PLAY:
                        setCameraFollowCar();
                        Game_Play();
                        break;

                    case CommonData.GAME_STATE.COMPLETE:
                        Game_Complete();
                        break;

                    case CommonData.GAME_STATE.IN_BIRDVIEW:
                        InBirdViewProc();
                        break;

                    case CommonData.GAME_STATE.OUT_BIRDVIEW:
                        OutBirdViewProc();
                        break;
                }
            }

            DirectorUpdate();
        }


        /// <summary>
        /// Each frame the camera covers 5 * deltaTime of the remaining gap to 2 units above the
        /// car, about 0.083 at 60 fps, using local positions. Within 0.1 it ends the intro and
        /// either starts a countdown of 3 or plays the start sound, if effects are on, and calls
        /// CountComplete at once.
        /// </summary>
        private void SetCameraMoveToPlayMode()
        {
            Vector3 endPos = new Vector3(carManager.gameObject.transform.localPosition.x, carManager.gameObject.transform.localPosition.y + 2f, mainCam.transform.localPosition.z);
            Vector3 myPos = Vector3.Lerp(mainCam.transform.localPosition, endPos, 5 * Time.deltaTime);
            mainCam.transform.localPosition = myPos;

            if (Vector3.Distance(myPos, endPos) < 0.1f)
            {
                //카운트 
                CommonState.PlayState = CommonData.GAME_STATE.INTRO_COMPLETE;
                Game_IntroComplete();
                if (playReadyCount)
                {
                    countManager.Count(3);
                    PlayCrap(CrapManager.CRAP_START.COUNT_START);
                }
                else
                {
                    if (CommonState.EFFECTState)
                    {
                        startSound.Play();
                    }

                    CountComplete();
                }
            }
        }

        /// <summary>
        /// Moving to INTRO_CARPOSITION makes GameUpdate call SetCameraMoveToPlayMode each frame
        /// until the camera reaches the car.
        /// </summary>
        protected void ReStart(bool playCount)
        {
            playReadyCount = playCount;
            CommonState.PlayState = CommonData.GAME_STATE.INTRO_CARPOSITION;
        }

        /// <summary>
        /// Gives the player control, enters READY, sends COUNT_COMPLETE to the obstacles and then
        /// calls the subclass hook.
        /// </summary>
        protected override void CountComplete()
        {
            carManager.SetControllState(true);
            CommonState.PlayState = CommonData.GAME_STATE.READY;
            PlayCrap(CrapManager.CRAP_START.COUNT_COMPLETE);
            Game_CountComplete();
        }

        /// <summary>
        /// Background effects are hidden for the duration of the bird view. OutBirdViewProc shows
        /// them again.
        /// </summary>
        protected void ShowBirdView()
        {
            SetBackgroundEffectVisible(false);

            CommonState.PlayState = CommonData.GAME_STATE.IN_BIRDVIEW;
            BirdViewStart();
        }

        /// <summary>
        /// Each frame the camera covers 10% of the remaining gap to MapPosition and MapSize. Within
        /// 0.1 it snaps there, enters BIRDVIEWING, which GameUpdate does not handle, so the camera
        /// holds still, and starts the timed hold.
        /// </summary>
        void InBirdViewProc()
        {
            Vector3 pos = Vector3.Lerp(mainCam.transform.position, CommonState.MapPosition, 0.1f);
            mainCam.transform.position = pos;
            float cameraSize = Mathf.Lerp(mainCam.orthographicSize, CommonState.MapSize, 0.1f);
            mainCam.orthographicSize = cameraSize;

            if (Vector3.Distance(pos, CommonState.MapPosition) < 0.1f)
            {
                mainCam.transform.position = CommonState.MapPosition;
                mainCam.orthographicSize = CommonState.MapSize;

                CommonState.PlayState = CommonData.GAME_STATE.BIRDVIEWING;
                StartCoroutine("MapViewProc");
            }
        }

        /// <summary>
        /// Started by name. It calls the BirdViewing hook, holds the map view for 2 seconds, then
        /// hands over to OutBirdViewProc through OUT_BIRDVIEW.
        /// </summary>
        IEnumerator MapViewProc()
        {
            BirdViewing();

            yield return new WaitForSeconds(2.0f);
            CommonState.PlayState = CommonData.GAME_STATE.OUT_BIRDVIEW;
        }

        /// <summary>
        /// Glides 10% per frame back to 2 units above the car with orthographic size 9.6. Within
        /// 0.1 it snaps exactly, returns to READY, re-shows background effects and calls
        /// BirdViewEnd.
        /// </summary>
        void OutBirdViewProc()
        {
            Vector3 pos = new Vector3(carManager.gameObject.transform.position.x, carManager.gameObject.transform.position.y + 2f, mainCam.transform.position.z);
            Vector3 lerpVec = Vector3.Lerp(mainCam.transform.position, pos, 0.1f);
            mainCam.transform.position = lerpVec;
            float cameraSize = Mathf.Lerp(mainCam.orthographicSize, 9.6f, 0.1f);
            mainCam.orthographicSize = cameraSize;


            if (Vector3.Distance(lerpVec, pos) < 0.1f)
            {
                mainCam.transform.position = pos;
                mainCam.orthographicSize = 9.6f;

                CommonState.PlayState = CommonData.GAME_STATE.READY;
                SetBackgroundEffectVisible(true);

                BirdViewEnd();
            }
        }

        /// <summary>
        /// Runs at the end of every GameUpdate, including paused frames.
        /// </summary>
        protected virtual void DirectorUpdate()
        { }

        protected virtual void GamePreComplete()
        { }

        protected virtual void InitGameEvent()
        { }

        protected virtual void CarPullReady()
        { }

        protected virtual void CarPullCancel()
        { }

        protected virtual void CarPlayStart()
        { }

        protected virtual void CarPlayEnd()
        { }

        protected virtual void TireAdded()
        { }

        protected virtual void BirdViewStart()
        { }

        protected virtual void BirdViewing()
        { }

        protected virtual void BirdViewEnd()
        { }

        protected virtual void HoleEnter()
        { }

        protected virtual void LastGuage()
        { }

        protected abstract void UpdateCoin(int c);

        protected abstract void UpdateGauge();
        protected abstract void HasAnchor();
        protected abstract void AnchorMoveComplete();
        /// <summary>
        /// Game_Intro, Game_Ready, Game_Play and Game_Complete run every frame of their state;
        /// Game_Ready and Game_Play run after the follow camera has moved.
        /// </summary>
        protected abstract void Game_Intro();
        /// <summary>
        /// Raised from the camera director's last-move event. HasAnchor and AnchorMoveComplete come
        /// from its anchor and move-complete events.
        /// </summary>
        protected abstract void Game_IntroLast();
        protected abstract void Game_IntroComplete();
        protected abstract void Game_CountComplete();
        protected abstract void Game_Ready();
        protected abstract void Game_Play();
        protected abstract void Game_Complete();
        protected abstract void StageType();

        #endregion

    }
}

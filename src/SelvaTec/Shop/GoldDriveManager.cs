/*
 * Runs the gold drive mini-game. A car slides into view, and coins taken from a pool of ten fall
 * down the screen, each paid coin adding gold through the UI. Init restores the booster end time
 * from PlayerPrefs and subscribes to the UI events. Each InitDrive resets the pool, rebuilds the
 * car and starts loadDelay, which sets the GO state after half a second. Update then advances a
 * small state machine from carState. While the current time is before lastBoosterTime, coins fall
 * twice as fast and spawn twice as often.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Common;
using System;
using System.Globalization;
using SelvaTec.Player;
using SelvaTec.Obstacle;
using SelvaTec.Game;
using SelvaTec.Shop.UI;
using SelvaTec.Sound;
using SelvaTec.Component;

namespace SelvaTec.Shop
{
    public class GoldDriveManager : MonoBehaviour
    {
        /// <summary>
        /// Update moves from GO to RUN by itself. GoGoCar sets OUT_BACK, which leads to OUT_GO and
        /// then OUT_COMPLETE. NONE and OUT_COMPLETE do nothing per frame.
        /// </summary>
        public enum CAR_STATE
        {
            NONE,
            GO,
            RUN,
            OUT_BACK,
            OUT_GO,
            OUT_COMPLETE
        }

        public delegate void GoldDriveManagerDelegate();
        public event GoldDriveManagerDelegate OnBackEvent;
        public event GoldDriveManagerDelegate OnInCompleteEvent;
        public event GoldDriveManagerDelegate OnOutCompleteEvent;

        /// <summary>
        /// The gold added to the UI for each paid coin.
        /// </summary>
        private const int COIN_GOLD = 2;

        public Camera mainCam;
        public GameObject[] backgroundEffect;

        public GoldDriveUIManager uiManager;
		public GameObject carContainer;

        CAR_STATE carState = CAR_STATE.NONE;
        float carYPos = -4.76f;
        float carOutPos = -11f;
        /// <summary>
        /// carPos is where the car drives. carBackPos is a short pull back before the car leaves
        /// for carGoOutPos, and carOut is where the container is placed at the start of each drive.
        /// </summary>
        Vector3 carPos = new Vector3(0f, -4f, -2f);
        Vector3 carBackPos = new Vector3(0f, -6f, -2f);
        Vector3 carGoOutPos = new Vector3(0, 12, -2);
        Vector3 carOut = new Vector3(0, -11, -2);
        CarManager carManager;
		public RoadScroller roadScroller;

        /// <summary>
        /// madeTime holds the Time.time of the last coin spawn. madeTerm is the number of seconds
        /// between spawns: 1 normally and 0.5 under the booster.
        /// </summary>
        float madeTime = 0f;
        float madeTerm = 1f;

        /// <summary>
        /// 코인 오브젝트 모아 놓는 풀
        /// </summary>
       
        List<Coin> coinPool = null;
        /// <summary>
        /// 이번 판에 생성된 코인 리스트
        /// </summary>
        List<Coin> runCoinList = null;
        /// <summary>
        /// Holds indices into runCoinList, gathered in descending order during one frame and
        /// removed after the scan.
        /// </summary>
        List<int> removeCoinList = null;

        /// <summary>
        /// The booster is active while DateTime.Now is before lastBoosterTime. The booster flag
        /// records that the speed-up was applied, so SpeedDown runs only once when the booster
        /// expires.
        /// </summary>
        DateTime lastBoosterTime;
        bool booster = false;
        /// <summary>
        /// When true, loadDelay skips the play-time reset and the booster check.
        /// </summary>
        bool isWait = false;

        /// <summary>
        /// Seconds counted by playTimeChecker. The loop in playTimeChecker runs only while
        /// playTimeCheck is true.
        /// </summary>
        float playTime = 0f;
        bool playTimeCheck = false;
        public AudioSource StartSound;

        public void Init()
        {
            setEffectPosition();

            // This is a fallback time in the past, so with no saved value the booster gap is
            // negative and no booster applies.
            DateTime init = new DateTime(2015, 11, 7);

            // The booster end time is kept as a string in PlayerPrefs so it survives restarts; it
            // is written and parsed back in the invariant culture, whatever the device's culture.
            string savedBoosterTime = PlayerPrefs.GetString("REWARD_TIME", init.ToString(CultureInfo.InvariantCulture));
            Debug.Log("보상시간 : " + savedBoosterTime);
            lastBoosterTime = Convert.ToDateTime(savedBoosterTime, CultureInfo.InvariantCulture);
            

            uiManager.Init();
            uiManager.OnBackEvent += UiManager_OnBackEvent;
            uiManager.OnRewardEvent += UiManager_OnRewardEvent;

        }

        void SetLanguage()
        {
            
        }
        
        /// <summary>
        /// A reward sets the booster to end five minutes from now and applies it at once. The end
        /// time is saved, so it still holds after a restart.
        /// </summary>
        void UiManager_OnRewardEvent()
        {
            madeTerm = 0.5f;
            roadScroller.SpeedUP();
            lastBoosterTime = DateTime.Now.AddMinutes(5);
            uiManager.SetBoostTime(lastBoosterTime, 5);
            booster = true;

            PlayerPrefs.SetString("REWARD_TIME", lastBoosterTime.ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Stops the play-time loop after its current wait and freezes the car state before
        /// notifying listeners.
        /// </summary>
        void UiManager_OnBackEvent()
        {
            playTimeCheck = false;
            carState = CAR_STATE.NONE;

            if (OnBackEvent != null)
                OnBackEvent();
        }

        /// <summary>
        /// The first call builds the coin pool and later calls reuse it, so each coin is subscribed
        /// to OnPayEvent only once.
        /// </summary>
        public void InitDrive(string carModel = null, bool isWait = false)
        {
            this.isWait = isWait;
            if (coinPool == null)
            {
                coinPool = new List<Coin>();

                runCoinList = new List<Coin>();

                removeCoinList = new List<int>();

                // Ten coins are loaded from Resources "Item/Coin" and parked at local y 14, above
                // the road.
                for (int i = 0; i < 10; i++)
                {
                    GameObject res = (GameObject)Resources.Load("Item/Coin");
                    GameObject coinObj = Instantiate(res);
                    Coin c = coinObj.GetComponent<Coin>();
                    c.transform.SetParent(gameObject.transform);
                    c.transform.localPosition = new Vector3(0, 14f, c.transform.localPosition.z);
                    c.OnPayEvent += C_OnPayEvent;
                    coinPool.Add(c);
                }
            }
            else //풀이 있으면 다시 갖다 놓는다.
            {
                // Each reused coin is marked not live and parked again, so spawning can pick any
                // coin in the pool.
                runCoinList.Clear();
                removeCoinList.Clear();

                int len = coinPool.Count;
                for (int i = 0; i < len; i++)
                {
                    var c = coinPool[i];
                    c.SetLive(false);
                    coinPosInit(c);

                }
            }

            uiManager.InitDrive(lastBoosterTime);


            carState = CAR_STATE.NONE;

            playTimeCheck = false;
            playTime = 0f;

            if(carModel == null){
                carModel = PlayerDataManager.Instance.CarModel;
            }
            
            // The container is placed at carOut before the new car is added, so goCarProc slides
            // it in from there.
            carContainer.transform.localPosition = carOut;
            //기존에 있는거 지우기
            for (int i = 0; i < carContainer.transform.childCount; i++)
            {
                GameObject go = carContainer.transform.GetChild(i).gameObject;
                Destroy(go);
            }

            // The car prefab is loaded by model name from Resources "Car/".
            GameObject resCar = (GameObject)Resources.Load ("Car/" + carModel);
            GameObject carObj = Instantiate (resCar);
            carManager = carObj.GetComponent<CarManager> ();
            carManager.IsSpecialSound = false;
            carManager.Init ();

            carManager.transform.SetParent (carContainer.transform);

            carManager.transform.localPosition = Vector3.zero;

            carManager.SetAnimation(CarManager.CAR_ANI.RUNNING);

            StartCoroutine(loadDelay());
        }

        IEnumerator loadDelay()
        {
            yield return new WaitForSeconds(0.5f);
 
            // Setting madeTime here makes the first coin appear madeTerm seconds after the car
            // starts moving.
            madeTime = Time.time;
            carState = CAR_STATE.GO;
            if (CommonState.EFFECTState)
            {
                StartSound.Play();
            }

            if (!isWait)
            {
                uiManager.InitPlayTime();



                // A positive gap means booster time is still left, for example 90 seconds.
                TimeSpan gap = lastBoosterTime - DateTime.Now;

                //부스터 타임 배수보다 이전이면
                if (gap.TotalSeconds > 0)
                {
                    madeTerm = 0.5f;
                    roadScroller.SpeedUP();
                    booster = true;
                }
                else
                {
                    booster = false;
                    madeTerm = 1f;
                    roadScroller.SpeedDown();
                }
            }
        }

        void coinPosInit(Coin c)
        {
            c.transform.localPosition = new Vector3(0f, 14, c.transform.localPosition.z);
        }

        void Update()
        {
            switch (carState)
            {
                // The OUT states keep calling runCarProc, so coins keep falling while the car
                // leaves.
                case CAR_STATE.GO:
                    goCarProc();
                    break;
                case CAR_STATE.RUN:
                    runCarProc();
                    break;
                case CAR_STATE.OUT_BACK:
                    runCarProc();
                    backCarProc();
                    break;
                case CAR_STATE.OUT_GO:
                    runCarProc();
                    goOutCarProc();
                    break;
                case CAR_STATE.OUT_COMPLETE:

                    break;
                default: break;
            }
        }

        void backCarProc()
        {
            // Lerp with 5 × deltaTime moves the car a fraction of the remaining distance each
            // frame, about 0.083 at 60 fps. The state changes once the car is within 0.1 of the
            // target.
            Vector3 v0 = Vector3.Lerp(carContainer.transform.localPosition, carBackPos, 5f * Time.deltaTime);
            carContainer.transform.localPosition = v0;

            if (Vector3.Distance(v0, carBackPos) < 0.1f)
            {
                carState = CAR_STATE.OUT_GO;
            }
        }

        void goOutCarProc()
        {
            Vector3 v0 = Vector3.Lerp(carContainer.transform.localPosition, carGoOutPos, 5f * Time.deltaTime);
            carContainer.transform.localPosition = v0;

            if (Vector3.Distance(v0, carGoOutPos) < 0.1f)
            {
                carState = CAR_STATE.OUT_COMPLETE;
              
			    if (OnOutCompleteEvent != null)
                    OnOutCompleteEvent();
            }
        }

        void goCarProc()
        {
            // The car enters with a faster factor of 7. On arrival the state becomes RUN, the
            // play-time counter starts, and OnInCompleteEvent fires.
            Vector3 v0 = Vector3.Lerp(carContainer.transform.localPosition, carPos, 7f * Time.deltaTime);
            carContainer.transform.localPosition = v0;

            if (Vector3.Distance(v0, carPos) < 0.1f)
            {
                carState = CAR_STATE.RUN;
                StartCoroutine(playTimeChecker());

                if (OnInCompleteEvent != null)
                    OnInCompleteEvent();
            }
        }

        IEnumerator playTimeChecker()
        {
            // Every second this adds one to playTime and reports it to PlayerDataManager and the
            // UI.
            playTimeCheck = true;
            while (playTimeCheck)
            {
                yield return new WaitForSeconds(1f);
                playTime++;

                PlayerDataManager.Instance.GoldDriveTime(playTime);


                uiManager.UpdatePlayTime(playTime);
            }
        }

        /// <summary>
        /// Coins fall 10 units per second under the booster and 5 otherwise, so about 0.083 per
        /// frame at 60 fps. The first frame after the booster expires slows the road and restores
        /// the 1-second spawn interval.
        /// </summary>
        void runCarProc()
        {
            float speed = 0;
            TimeSpan gap = lastBoosterTime - DateTime.Now;

            //부스터 타임 배수보다 이전이면
            if (gap.TotalSeconds > 0)
            {
                speed = 10f * Time.deltaTime;
            }
            else //아니면
            {
                speed = 5f * Time.deltaTime;

                if (booster)
                {
                    booster = false;
                    roadScroller.SpeedDown();
                    madeTerm = 1f;
                }
            }

            // Scanning backward records indices in descending order. Removing them in that order
            // keeps the lower ones valid: with indices 7 and 2, removing 7 first leaves index 2 on
            // the same coin.
            for (int i = runCoinList.Count - 1; i >= 0; i--)
            {
                var c = runCoinList[i];
                if (c == null)
                {
                    removeCoinList.Add(i);
                    continue;
                }
                var localY = c.transform.localPosition.y - speed;
                c.transform.localPosition = new Vector3(c.transform.localPosition.x, localY, c.transform.localPosition.z);

                //밑으로 못내려가게
                if (localY < -12)
                {
                    removeCoinList.Add(i);
                }
            }

            if (removeCoinList.Count != 0)
            {
                int len = removeCoinList.Count;
                for (int i = 0; i < len; i++)
                {
                    int n = removeCoinList[i];
                    //제거
                    runCoinList.RemoveAt(n);
                }
                removeCoinList.Clear();
            }

            // At most one coin spawns per interval: the first pool coin that is not Live. If all
            // ten are live, no coin spawns.
            if (Time.time - madeTime > madeTerm)
            {
                madeTime = Time.time;
                int len = coinPool.Count;

                for (int i = 0; i < len; i++)
                {
                    var c = coinPool[i];
                    if (!c.Live)
                    {
                        coinPosInit(c);

                        runCoinList.Add(c);

                        c.Init();
                        c.SetLive(true);

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Plays the coin sound, adds COIN_GOLD to the UI, and removes the coin from the run list
        /// if it is still there.
        /// </summary>
        void C_OnPayEvent(Coin c)
        {
            EffectSoundManager.Instance.PlayCoin();

            uiManager.AddCoin(COIN_GOLD);

            if (runCoinList.Contains(c))
                runCoinList.Remove(c);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (uiManager != null)
                uiManager.Show();
        }

        /// <summary>
        /// Deactivating the GameObject also stops Update.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            if (uiManager != null)
                uiManager.Hide();
        }

        void setEffectPosition()
        {
            Debug.Log("설정..");
            // The visible height is twice the orthographic size. For example, size 5 and aspect
            // 0.5625 give a height of 10, a width of 5.625 and a wid of 2.8125 - 2.39 = 0.4225.
            float height = 2f * mainCam.orthographicSize;
            float width = height * Camera.main.aspect;

            float wid = width / 2f - 2.39f; //이펙트 절반의 사이즈
            
            // The two effects are placed symmetrically at -wid and +wid and then deactivated.
            backgroundEffect[0].transform.localPosition = new Vector3(-wid, backgroundEffect[0].transform.localPosition.y, backgroundEffect[0].transform.localPosition.z);
            backgroundEffect[1].transform.localPosition = new Vector3(wid, backgroundEffect[1].transform.localPosition.y, backgroundEffect[1].transform.localPosition.z);
            backgroundEffect[0].SetActive(false);
            backgroundEffect[1].SetActive(false);

        }

        /// <summary>
        /// Starts the exit sequence: the car pulls back and then drives off upward.
        /// </summary>
        public void GoGoCar()
        {
            Debug.Log("가자차차차!");
            carState = CAR_STATE.OUT_BACK;
        }
    }
}

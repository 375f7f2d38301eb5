/*
 * Runs the gold-driving screen. Init measures the boost gauge, wires the back, test and ad-reward
 * buttons, and sets the localized text. After that, callers push play time, coin gains and boost
 * windows into it. Results leave only through OnBackEvent, OnOutDriveEvent and OnRewardEvent, and
 * a failed ad shows an alert instead. SetBoostTime opens a boost window that Update checks every
 * frame, hiding the gauge once DateTime.Now passes the stored end time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Player;


namespace SelvaTec.Shop.UI
{
    public class GoldDriveUIManager : MonoBehaviour
    {
        //      재이용
        public UIButton backBtn,testBtn;
        public ADGoldDriveRewardManager rewardManager;

        public Text PlayTimeView;
        public GameObject gaugeBase;
        public RectTransform gauge;
        public GoldManager goldManager;
        

        // 상태알림
        public GameObject messageView;
        public Text message;

        //      언어
        [Header("언어")]
        public Text goldDrivingText;
        public Image speedImage;

        // Event
        public delegate void GoldDriveUIDelegate();
        public event GoldDriveUIDelegate OnBackEvent;
        public event GoldDriveUIDelegate OnRewardEvent;
        public event GoldDriveUIDelegate OnOutDriveEvent;


        /// <summary>
        /// Local wall-clock end of the current boost. It is compared against DateTime.Now, so
        /// callers must pass local times.
        /// </summary>
        private DateTime boostEndTime;
        private bool boostRun;

        /// <summary>
        /// Full bar width, read once in Init from the gauge offsets. SetBoostTime restores the bar
        /// to this width.
        /// </summary>
        private float gaugeWidth;
        private float boostTotalTime;

        public void Init()
        {
            if (gauge != null)
                gaugeWidth = gauge.offsetMax.x - gauge.offsetMin.x;
            backBtn.OnClickEvent += BackBtn_OnClickEvent;

            if (testBtn != null)
                testBtn.OnClickEvent += TestBtn_OnClickEvent;

            if (rewardManager != null)
                rewardManager.OnRewardEvent += RewardManager_OnRewardEvent;

            // The gauge starts hidden; SetBoostTime is the only code here that shows it.
            if(gaugeBase != null)
                gaugeBase.SetActive(false);

            SetLanguage();
        }

        private void SetLanguage()
        {
            CommonLanguage.Instance.SetText(goldDrivingText, CommonLanguage.WORD.SHOP_GOLDDRIVING);
            CommonLanguage.Instance.SetImage(speedImage, CommonLanguage.Image.GOLD_SPEED);
         }

        // 모바일에 따른 각 UI의 좌표를 조정
        void AdjumentUI()
        {
            RectTransform rt = goldManager.GetComponent<RectTransform>();
            // The panel keeps its height when moved.
            float height = rt.offsetMax.y - rt.offsetMin.y;
            // The bottom offset is -285 by default and -129 when ads are removed, which places the
            // panel 156 units higher in that case.
            float yValue = -285;

            if (PlayerDataManager.Instance.IsRemoveAD)
            {
                yValue = -129;
            }
            rt.offsetMin = new Vector2(rt.offsetMin.x, yValue);
            rt.offsetMax = new Vector2(rt.offsetMax.x, yValue + height);

        }

        private void TestBtn_OnClickEvent()
        {
            Debug.Log("테스트");
            if (OnOutDriveEvent != null)
                OnOutDriveEvent();
        }

        ////////////////////////////
        //
        //      광고 보상 처리
        //

        private void RewardManager_OnRewardEvent(bool isConfirm)
        {
            // true forwards to OnRewardEvent with no payload; false shows the not-ready alert and
            // raises no event.
            if (isConfirm)
            {
                if (OnRewardEvent != null)
                    OnRewardEvent();
            }
            else
            {
                // 실패 메세지 표시
                AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE),
                    CommonLanguage.Instance.Message(CommonLanguage.WORD.COMMON_NOT_READY_AD));
            }
        }

        void Update()
        {
            if (boostRun)
            {
                TimeSpan t = boostEndTime - DateTime.Now;

                // A negative span means the end time has passed. Clearing boostRun stops further
                // checks until the next SetBoostTime.
                if(t.TotalSeconds < 0)
                {
                    boostRun = false;
                    gaugeBase.SetActive(false);
                }
            }
        }

        // 뒤로가기 버튼 클릭 이벤트 처리
        private void BackBtn_OnClickEvent()
        {
            if (OnBackEvent != null)
            {
                OnBackEvent();
            }
        }

        public void AddCoin(int c)
        {
            goldManager.AddCoinWithOutSave(c);
        }

        public void SetBoostTime(DateTime t, int min)
        {
            // Stored in milliseconds, e.g. min 5 gives 5 × 60 × 1000 = 300000.
            boostTotalTime = min * 60 * 1000;
            boostEndTime = t;
            // Fills the bar back to the full width that Init measured.
            gauge.offsetMax = new Vector2(gaugeWidth, gauge.offsetMax.y);
            gaugeBase.SetActive(true);
            // Set last, so Update starts checking the new end time on the next frame.
            boostRun = true;
        }

        public void InitPlayTime()
        {
            PlayTimeView.text = "00:00:00";
        }

        public void UpdatePlayTime(float t)
        {
            if (PlayTimeView != null)
            {
                TimeSpan ts = TimeSpan.FromSeconds(t);
                // Hours count on past a day, so 90061 seconds shows 25:01:01.
                PlayTimeView.text = String.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            }
        }

        public void ShowBackButton()
        {
            backBtn.Show();
        }

        public void HideBackButton()
        {
            // Replaces the status text with the found message every time the back button is
            // hidden.
            SetMessage("상대방을 찾았습니다!");
            backBtn.Hide();
        }

        ///////////////////
        //
        //  SHow Message

        public void Show()
        {
            // Resets the status to the searching message every time the screen opens.
            SetMessage("상대방을 검색 중 입니다..");
            gameObject.SetActive(true);
        }

        public void SetMessage(string m)
        {
            if (message != null)
            {
                message.text = m;

            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        ////////////////////////////
        //
        //   Initiailize

        public void InitDrive( DateTime lastBoosterTime )
        {
            InitPlayTime();
            // Only a booster that ends in the future reopens the gauge, always with a fixed
            // 5-minute total. For example, an end time 90 seconds away still passes 5 and stores
            // 300000 ms.
            TimeSpan ts = lastBoosterTime - DateTime.Now;
            if ( ts.TotalSeconds > 0 )
                SetBoostTime(lastBoosterTime, 5);
        }

     }
}

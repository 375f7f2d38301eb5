/*
 * Runs the stage clear popup. It wires the stage, retry and next buttons to the base popup events
 * and draws the earned coin count with digit sprites. For a coin multiplier reward, it counts the
 * number up with coin sounds and Spine coin animations. It also lays out the reward and mini box
 * buttons from the ad reward type and PlayerDataManager.PayCheck(500). Init wires the buttons,
 * setCoin sets the base count, and SetDoubleCoin later adds to it with an animated count.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;
using SelvaTec.Common;
using SelvaTec.Advertie;
using SelvaTec.Component;
using SelvaTec.Player;
using SelvaTec.Game.UI;

namespace SelvaTec.Game.UI.Popup
{
    public class ClearPopupManager : BasePopup
    {
        public delegate void ClearPopupManagerDelegate();
        public event ClearPopupManagerDelegate OnMiniBoxOpenEvent;

        public UIButton StageBtn;
        public UIButton RetryBtn;
        public UIButton NextBtn;

        public GameObject miniBox;
        public Text bonusText;
        public RectTransform adTransform;
        public RectTransform coinImage;

        // 코인.
        public RectTransform numView;
        public Image[] numberList;
        public Sprite[] numSprite;
        private int gotCoin;
        private int coin;
        /// <summary>
        /// One offsetMin and offsetMax pair for each digit count from 1 to 4, moving the number
        /// view further left as the number gets more digits; displayCoin picks the pair by digit
        /// count.
        /// </summary>
        private Vector2[][] Pos = new Vector2[][]
        {
            new Vector2[] { new Vector2(-97.5f,-57), new Vector2(13.5f, 57) },
            new Vector2[] { new Vector2(-122.5f,-57), new Vector2(-11.5f, 57) },
            new Vector2[] { new Vector2(-151.5f,-57), new Vector2(-40.5f, 57) },
            new Vector2[] { new Vector2(-184.5f,-57), new Vector2(-73.5f, 57) },
        };
        
        
        public AudioSource[] coinSound;
        public GameObject coinAniView;
        public SkeletonAnimation[] coinAni;
        /// <summary>
        /// Local x of the coin animation view for 1 to 4 digit counts, read by digit count in
        /// upCoinAni.
        /// </summary>
        private float[] CoinAniPos = new float[]
        {
            -0.312f,-0.659f,-0.994f,-1.3f
        };

        public Image MagnifiView;

        public MiniBoxButton MiniBoxBtn;
        public RewardButton RewardBtn;

        // Use this for initialization
        public void Init()
        {
            // Each call adds another set of click handlers, so Init must run once per popup; a
            // second call makes each click raise its event twice.
            StageBtn.OnClickEvent += new UIButton.UIButtonDelegate(StageBtn_OnClickEvent);
            RetryBtn.OnClickEvent += new UIButton.UIButtonDelegate(RetryBtn_OnClickEvent);
            NextBtn.OnClickEvent += new UIButton.UIButtonDelegate(NextBtn_OnClickEvent);

            // 언어 셋팅.

            MiniBoxBtn.SetLanguage();

            coinAniView.SetActive(false);
            MagnifiView.gameObject.SetActive(false);
            coin = 0;
            displayCoin(0);
        }

        private void NextBtn_OnClickEvent()
        {
            GoNextStage();
        }

        private void RetryBtn_OnClickEvent()
        {
            Debug.Log("다시하기.");
            Retry();
        }

        private void StageBtn_OnClickEvent()
        {
            GoStageSelect();
        }

        public void setCoin(int c)
        {
            coin = c;
            // gotCoin keeps this base amount while coin later grows in upCoinAni, so GotCoin
            // reports the count before any multiplier bonus.
            gotCoin = c;
            displayCoin(coin);
        }

        public int GotCoin
        {
            get { return gotCoin; }
        }

        private void displayCoin(int displayCoin)
        {
            // Draws each decimal digit with its own image from numSprite and hides the unused
            // images. For example, 305 becomes "305", uses Pos[2] and shows images 0 to 2 with
            // sprites 3, 0 and 5. Values need 1 to 4 digits, and numberList needs at least as many
            // images as digits.
            string coinStr = displayCoin.ToString();

            Vector2[] pos = Pos[coinStr.Length - 1];
            numView.offsetMin = pos[0];
            numView.offsetMax = pos[1];

            for (int i = 0, len = coinStr.Length; i < len; i++)
            {
                Image numImg = numberList[i];
                int n = int.Parse(coinStr[i].ToString());
                numImg.sprite = numSprite[n];
                numImg.SetNativeSize();
                GameObject gameObj = numImg.gameObject;
                gameObj.SetActive(true);

            }

            for (int i = coinStr.Length, len = numberList.Length; i < len; i++)
            {
                GameObject o = numberList[i].gameObject;
                o.SetActive(false);
            }
        }

        public void OnADReward()
        {
            Debug.Log("광고..");
            AdvertiePlay();
        }

        public void OnMiniBoxOpen()
        {
            if (OnMiniBoxOpenEvent != null) OnMiniBoxOpenEvent();
        }

        public void ADReward(bool usedADReward)
        {
            // Only BOX shows the mini box; both coin types hide it and pick their own bonus text.
            // Any other reward type leaves both as they were.
            switch (CommonState.adRewardType)
            {
                case CommonData.ADRewardType.BOX:
                    miniBox.SetActive(true);
                    CommonLanguage.Instance.SetText(bonusText, CommonLanguage.WORD.GAME_ADREWARD_BOX);
                    break;
                case CommonData.ADRewardType.COINx2:
                    miniBox.SetActive(false);
                    CommonLanguage.Instance.SetText(bonusText, CommonLanguage.WORD.GAME_ADREWARD_COIN_X2);
                    break;
                case CommonData.ADRewardType.COINx4:
                    miniBox.SetActive(false);
                    CommonLanguage.Instance.SetText(bonusText, CommonLanguage.WORD.GAME_ADREWARD_COIN_X4);
                    break;
            }

            MiniBoxBtn.SetPosition(usedADReward);
            CheckMiniBox();
        }

        public void SetRewardVisible(bool isShow)
        {
            if(isShow)
            {
                RewardBtn.Show();
            }
            else
            {
                RewardBtn.Hide();
            }
        }

        public void SetDoubleCoin(int times)
        {
            // 2 and 4 pick the matching multiplier icon; any other value keeps the earlier icon
            // but still shows it and starts the count.
            switch (times)
            {
                case 2:
                    MagnifiView.sprite = Resources.Load<Sprite>("Image/GameResult/coinx2_icon");
                    MagnifiView.SetNativeSize();
                    break;
                case 4:
                    MagnifiView.sprite = Resources.Load<Sprite>("Image/GameResult/coinx4_icon");
                    MagnifiView.SetNativeSize();
                    break;
            }
            MagnifiView.gameObject.SetActive(true);

            coinAniView.SetActive(true);
            // The static coin icon is hidden while the animation view plays and comes back when
            // upCoinAni ends.
            coinImage.gameObject.SetActive(false);

            StartCoroutine(upCoinAni(times));
        }

        IEnumerator upCoinAni(int t)
        {
            Debug.Log("코인 추가");
            int startCoin = coin;
            int endCoin = 0;

            // The added amount is fixed by the multiplier: 2 adds 100 and 4 adds 400, whatever the
            // current count is.
            switch(t)
            {
                case 2:
                    endCoin = coin + 100;
                    break;
                case 4:
                    endCoin = coin + 400;
                break;
            }

            coin = endCoin;
            int soundIdx = 0;
            int aniIdx = 0;
            int aniNameIdx = 0;
            int aniCount = 0;
            int aniCountLimit = 3;

            // Steps by 10 every 0.02 seconds. From 150 with t of 2, the loop shows 150, 160 and so
            // on up to 250: 11 steps in about 0.22 seconds. The last step lands on 250 because
            // both bonuses are multiples of 10.
            for (int i = startCoin; i <= endCoin; i+=10)
            {
                
                displayCoin(i);
                // A coin animation plays on every fourth step, after three skipped steps; in the
                // run above it plays at 180 and 220. It is placed by the digit count of the shown
                // value and cycles through three animation names.
                if(aniCount == aniCountLimit)
                {
                    string cstr = i.ToString();
                    float x = CoinAniPos[ cstr.Length - 1];
                    coinAniView.transform.localPosition = new Vector3(x, coinAniView.transform.localPosition.y, coinAniView.transform.localPosition.z);
                    aniIdx = playCoinAni(aniIdx, aniNameIdx);  // 인덱스를 계속 넘겨줘야 한다.
                    aniNameIdx++;
                    if(aniNameIdx == 3)
                    {
                        aniNameIdx = 0;
                    }
                    aniCount = 0;
                }
                else
                {
                    aniCount++;
                }
                soundIdx = playCoinSound(soundIdx);
                
                yield return new WaitForSeconds(0.02f);
            }
            coinImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Plays the named animation on coinAni[idx] on track 0 without looping and returns the
        /// next index. The index wraps to 0 after the last element, so the caller walks the players
        /// round-robin; an aniNameIdx outside 0 to 2 leaves the name empty.
        /// </summary>
        private int playCoinAni(int idx, int aniNameIdx )
        {
            string aniName = string.Empty;
            switch( aniNameIdx )
            {
                case 0:
                    aniName = "coin_ani_21";
                    break;
                case 1:
                    aniName = "coin_ani_22";
                    break;
                case 2:
                    aniName = "coin_ani_23";
                    break;
            }

            coinAni[idx].state.SetAnimation(0, aniName, false);
            idx++;
            if(idx == coinAni.Length)
            {
                idx = 0;
            }

            return idx;
        }

        private int playCoinSound(int idx)
        {
            // The index advances whether or not the sound plays.
            if (CommonState.EFFECTState) coinSound[idx].Play();
            idx++;
            if (idx == coinSound.Length)
            {
                idx = 0;
            }
            return idx;
        }


        public void SetReward(bool isShow)
        {
            if(isShow)
            {
                RewardBtn.Show();
            }
            else
            {
                RewardBtn.Hide();
            }
        }

        public void SetMiniBoxPosition(bool usedADReward)
        {
            MiniBoxBtn.SetPosition(usedADReward);
            CheckMiniBox();
        }

        /// <summary>
        /// The mini box button shows only while PayCheck(500) returns true; this is rechecked on
        /// each Show and on each reward or position update.
        /// </summary>
        private void CheckMiniBox()
        {
            if (PlayerDataManager.Instance.PayCheck(500))
            {
                MiniBoxBtn.Show();
            }
            else
            {
                MiniBoxBtn.Hide();
            }
        }

        protected override void ShowEvent()
        {
            coinImage.gameObject.SetActive(true);
            coinAniView.SetActive(false);
            CheckMiniBox();
        }


        protected override void CloseEvent()
        {
        }
    }
}

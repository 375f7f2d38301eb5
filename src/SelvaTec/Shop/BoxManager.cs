/*
 * Runs the shop box screen from presentation to reward. Show records the box type and starts the
 * box animation. When BoxAniManager reports the animation done, the touch prompt, bonus title and
 * paid-coin label are set and OnReadyToTouchEvent fires. ShowTouchAction plays the opening.
 * Extract then shows either a car, marking it owned if new, or a coin amount drawn with digit
 * sprites, raising OnExtractTitleEvent or OnExtractCoinEvent.
 */
using UnityEngine;
using System.Collections;
using SelvaTec.Game;
using SelvaTec.Common;
using SelvaTec.Player;
using UnityEngine.UI;

namespace SelvaTec.Shop
{
    public class BoxManager : MonoBehaviour
    {

        public delegate void BoxManagerDelegate();
        public delegate void BoxManagerCoinDelegate(int coin);
        public delegate void BoxManagerTitleDelegate(string carModel, string carName, bool isNewCar, CommonData.MINIBOX_TYPE boxType);

        public BoxAniManager boxView;
        public GameObject touchView;
        public GameObject carView;
        public GameObject coinView;
        public GameObject PayCoinView;
        public SpriteRenderer[] NumList;
        public Sprite[] NumSprite;
        public GameObject carContainer;
        public GameObject BackEffect;
        public GameObject congraturationView;
        public GameObject congraturationBack;

        public AudioSource conEffectSound;
        public ParticleSystem[] congraturationEffect;
        public GameObject BonusTitle;

        public Camera boxCam;

        public AudioSource ClapSound;

        public event BoxManagerDelegate OnReadyToTouchEvent;
        public event BoxManagerCoinDelegate OnExtractCoinEvent;
        public event BoxManagerTitleDelegate OnExtractTitleEvent;

        /// <summary>
        /// Box type from the last Show call, read through BoxType when the show animation completes
        /// and when a car title is raised.
        /// </summary>
        CommonData.MINIBOX_TYPE bt;

        Animator boxAnim;

        /// <summary>
        /// X positions for the coin view, chosen by digit count minus one; 250 has three digits so
        /// x is -0.97, and amounts of one to five digits are covered.
        /// </summary>
        float[] CoinViewPosition = new float[] { -0.35f, -0.76f, -0.97f, -1.32f, -1.67f };


        #region User API
        /// <summary>
        /// Subscribes once when this component starts; the handler then runs each time the box
        /// animation raises its completion event.
        /// </summary>
        void Start()
        {
            boxView.OnShowCompleteEvent += BoxView_OnShowCompleteEvent;
        }

        public Camera BoxCamera
        {
            get { return boxCam; }
        }

        public void Extract(PlayerData.Bonus bonus)
        {
          boxView.gameObject.SetActive(false);
            touchView.SetActive(false);
            if (BonusTitle != null)
            {
                BonusTitle.SetActive(false);
            }

            // Removes the car model left by an earlier extract; Destroy takes effect at the end of
            // the frame.
            if (carContainer.transform.childCount != 0)
            {
                GameObject tempobj = carContainer.transform.GetChild(0).gameObject;
                Destroy(tempobj);
            }

            // A null bonus means a car chosen by CommonCarManager.CarExtract, so callers pass a
            // prepared Bonus only for a specific car or coin reward.
            if (bonus == null)
            {
                string car = CommonCarManager.Instance.CarExtract();
                bonus = new PlayerData.Bonus(car);
            }

            // Bonus types other than CAR and COIN show nothing once the box is hidden.
            switch (bonus.BonusType)
            {
                case CommonData.BONUS_TYPE.CAR:
                    ExtractCar(bonus.Model);
                    break;

                case CommonData.BONUS_TYPE.COIN:
                    ExtractCoin(bonus.Coin);
                    break;
            }
        }

        void ExtractCar(string carModel)
        {
            bool isNewCar = false;
            // A car not yet owned is granted here with purchase type GOLD and gets the
            // congratulation view, clap and particles; an owned car is shown without them and
            // isNewCar stays false.
            if (PlayerDataManager.Instance.IsPurchased(carModel) == false)
            {
                isNewCar = true;
                congraturationView.SetActive(true);
                congraturationBack.SetActive(true);
                PlayerDataManager.Instance.SetPurchase(carModel, CommonData.PurchaseType.GOLD);
                if (CommonState.EFFECTState)
                {
						ClapSound.Play ();
                }
					StartCoroutine (playEffect ());
            }
            else
            {
                congraturationView.SetActive(false);
                congraturationBack.SetActive(false);
            }

            // The prefab is loaded from Car/ plus the model name under a Resources folder, then
            // parented to carContainer and reset to its local origin and unit scale.
            GameObject obj = Resources.Load<GameObject>("Car/" + carModel);
            GameObject go = Instantiate(obj);
            go.transform.SetParent(carContainer.transform);

            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            CarManager car = go.GetComponent<CarManager>();
            car.Init();
            car.SetAnimation(CarManager.CAR_ANI.RUNNING);
            carView.SetActive(true);
            carContainer.SetActive(true);
            BackEffect.SetActive(true);

            if (coinView != null)
            {
                coinView.SetActive(false);
            }

            if (OnExtractTitleEvent != null)
            {
                // 한글/영어에 따른 차량명 선택
                string carName = car.CAR_NAME_KOR;
                switch (CommonLanguage.Language)
                {
                    case CommonData.Language.ENG:
                        carName = car.CAR_NAME_ENG;
                        break;
                }
                OnExtractTitleEvent(carModel, carName, isNewCar, BoxType);
            }
        }

        void ExtractCoin(int coin)
        {
				Debug.Log("코인");
            congraturationView.SetActive(true);
            congraturationBack.SetActive(true);
            StartCoroutine(playEffect());
            carView.SetActive(true);
            carContainer.SetActive(false);
            BackEffect.SetActive(true);

            string sCoin = coin.ToString();
            int iLen = sCoin.Length;

            if (coinView != null)
            {
                coinView.SetActive(true);
                float x = CoinViewPosition[iLen - 1];
                coinView.transform.position = new Vector3(x, coinView.transform.position.y, coinView.transform.position.z);
            }

            // Each visible slot shows one decimal digit from left to right: for 250, slots 0 to 2
            // get NumSprite[2], NumSprite[5] and NumSprite[0], and later slots are hidden.
            // NumSprite is indexed by digit, so it needs entries for 0 to 9.
            for (int i = 0, imax = NumList.Length; i < imax; i++)
            {
                if (i < iLen)
                {
                    int ic = int.Parse(sCoin[i].ToString());
                    NumList[i].sprite = NumSprite[ic];
                    NumList[i].gameObject.SetActive(true);
                }
                else
                    NumList[i].gameObject.SetActive(false);
            }

            if (OnExtractCoinEvent != null)
            {
                OnExtractCoinEvent(coin);
            }
        }

        /// <summary>
        /// After half a second, restarts each congratulation particle system; calling Stop before
        /// Play makes a system that is already running start over.
        /// </summary>
        IEnumerator playEffect()
        {
            yield return new WaitForSeconds(.5f);
            int i = 0;
            int len = congraturationEffect.Length;
            while (i < len)
            {
                ParticleSystem ps = congraturationEffect[i];
                ps.Stop();
                ps.Play();
                i++;
            }
        }

        /// <summary>
        /// Hides the touch and result views left from a previous box, then shows the box; the touch
        /// prompt returns only after the box animation completes.
        /// </summary>
        public void Show(CommonData.MINIBOX_TYPE boxType)
        {
            touchView.SetActive(false);
            carView.SetActive(false);

            gameObject.SetActive(true);

            EffectSoundManager.Instance.PlayPopupSound();
            boxView.Show();

            bt = boxType;

            SetPayCoinVisible(false);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the paid-coin label and starts the opening animation; the reward appears only when
        /// Extract is called.
        /// </summary>
        public void ShowTouchAction()
        {
            SetPayCoinVisible(false);
            boxView.SetTouch();
        }

        #endregion

        #region Event Method
        /// <summary>
        /// Runs when the box finishes appearing. Only PAY boxes show the paid-coin label, BONUS
        /// boxes also show the bonus title, and listeners are told the box can be touched.
        /// </summary>
        void BoxView_OnShowCompleteEvent()
        {
            touchView.SetActive(true);

            if (BoxType == CommonData.MINIBOX_TYPE.BONUS)
            {
                BonusTitle.SetActive(true);
            }

            switch (BoxType)
            {
                case CommonData.MINIBOX_TYPE.PAY:
                    SetPayCoinVisible(true);
                    break;

                case CommonData.MINIBOX_TYPE.BONUS:
                    SetPayCoinVisible(false);
                    break;

                case CommonData.MINIBOX_TYPE.FREE:
                    SetPayCoinVisible(false);
                    break;
            }

            if (OnReadyToTouchEvent != null)
            {
                OnReadyToTouchEvent();
            }
        }
        #endregion

        public CommonData.MINIBOX_TYPE BoxType
        {
            get { return bt; }
        }

        public void SetPayCoinVisible(bool isShow)
        {
            PayCoinView.SetActive(isShow);
        }
    }
}

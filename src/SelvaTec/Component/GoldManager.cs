/*
 * Shows the player's coin balance as a row of digit sprite images and changes that balance through
 * PlayerDataManager. UpdateView loads one sprite per digit from Resources and hides the images it
 * does not use. The animated add and pay paths change and save the stored balance first. A
 * coroutine then counts the displayed number toward the new value in steps, playing a sound at
 * each step. Other members move the panel between shop and drive layouts and show, hide or fade
 * it.
 */
namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;
    using SelvaTec.Player;

    public class GoldManager : MonoBehaviour
    {
        public Image[] numbers;

        public AudioSource sound;

        /// <summary>
        /// Pairs of offsetMin and offsetMax values; SetShopPosition and SetDrivePosition apply
        /// them.
        /// </summary>
        private Vector2[] ShopPos = new Vector2[] {
            new Vector2(11.5f,-138),
            new Vector2(122.5f,-22)                                               
        };

        private Vector2[] DrivePos = new Vector2[] {
            new Vector2(71.5f,-278),
            new Vector2(182.5f, -162)
        };

        private void Start()
        {
            UpdateView(); // 최초갱신
        }

        public void SetShopPosition()
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.offsetMin = ShopPos[0];
            rect.offsetMax = ShopPos[1];
        }

        public void SetDrivePosition()
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.offsetMin = DrivePos[0];
            rect.offsetMax = DrivePos[1];
        }

		// 코인 적립
		public void AddCoin(int coin) {
			PlayerDataManager.Instance.AddCoin(coin);
            // Redraws from the stored balance after the change.
            UpdateView();
		}

        public void AddCoinWithOutSave(int c)
        {
            PlayerDataManager.Instance.AddCoinWithOutSave(c);
            UpdateView();
        }

		//보여지는 순서 대로 증가 
		public void AddCoinPlay(int coin,int unit = 100) {
			// StartCoroutine runs the coroutine up to its first yield at once, so the stored
			// balance changes and is saved before this returns. Only the counting animation
			// continues over later frames.
			StartCoroutine(CoinUpdatePlay(coin,true,unit));
		}

        // 코인 체크
		public bool PayCheck(int c)
		{
			return PlayerDataManager.Instance.PayCheck(c);
		}

		// 코인 지불
		public bool PayCoin(int coin,int unit = 100) {
			// This only checks. When the check fails, the balance and the display are left
			// untouched.
			bool isPay = PlayerDataManager.Instance.PayCheck(coin);
			if (isPay) {
                // Large payments count in thousands; paying 12000 takes 13 steps instead of 121.
                if(coin > 5000)
                {
                    unit = 1000;
                    
                }
				StartCoroutine(CoinUpdatePlay(coin, false,unit));
			}
			return isPay;
		}

        //구매 금스운 한번에
        private void CoinBigPay(int c)
        {
            // Pays and saves, then compares the old and new balance digit by digit, zero-padded to
            // the image count. Each position where the two digits differ and neither is 0 gets a
            // countdown from the larger digit to the smaller. With 3 images, going from 250 to 130
            // counts position 0 from 2 to 1 and position 1 from 5 to 3, and skips position 2.
            int before = PlayerDataManager.Instance.Coin;
            int after = 0;
            PlayerDataManager.Instance.PayCoin(c);
            PlayerDataManager.Instance.Save();

            after = before - c;//다음 코인
            string fm = string.Empty;
            for (int i = 0 , len = numbers.Length; i < len; i++)
            {
                fm += "0";
            }
            // A format of n zeros pads the value to n digits; with 3 images, 7 becomes "007".
            string beStr = string.Format("{0:" + fm + "}", before);
            string afStr = string.Format("{0:" + fm + "}", after);
            for (int i = 0, len = afStr.Length; i < len; i++)
            {
                string b = beStr[i].ToString();
                string a = afStr[i].ToString();
                if ("0".Equals(b) || "0".Equals(a))
                {
                    continue;
                }
                int bn = int.Parse(b);
                int an = int.Parse(a);

                if(bn != an)
                {
                    int startP = 0;
                    int endP = 0;
                    if (bn > an)
                    {
                        startP = bn;
                        endP = an;
                    }
                    else
                    {
                        startP = an;
                        endP = bn;
                    }
                    StartCoroutine(CoinPayMultiplePlay(i, startP, endP));
                }
            }
        }

        /// <summary>
        /// Sets the image to each digit sprite from startNumber down to endNumber, one every 0.01 s
        /// with a sound. The image is hidden after it shows 0.
        /// </summary>
        private IEnumerator CoinPayMultiplePlay(int idx, int startNumber,int endNumber)
        {
            Image img = numbers[idx];
            for (int i = startNumber; i >= endNumber; i--)
            {
                img.sprite = Resources.Load<Sprite>(string.Format("Image/Number/Num_B_{0}", i));
                img.SetNativeSize();
                sound.Play();
                yield return new WaitForSeconds(0.01f);
                if (i == 0)
                {
                    img.gameObject.SetActive(false);
                }
            }
        }

        //숫자를 1개씩 증가
        private IEnumerator CoinUpdatePlay(int addCoin,bool isAdd,int unit)
        {
            int currentCoin = PlayerDataManager.Instance.Coin;
            int toCoin = 0;
            if (isAdd)
            {
                // The stored balance already holds the final value during the animation.
                PlayerDataManager.Instance.AddCoin(addCoin);
                PlayerDataManager.Instance.Save();
                toCoin = currentCoin + addCoin;
                // The loop can stop short of toCoin: adding 250 from 1000 with unit 100 shows
                // 1000, 1100, 1200, so the new balance is shown after it.
                for (int i = currentCoin; i <= toCoin; i += unit)
                {
                    UpdateView(i);
                    sound.Play();
                    yield return new WaitForSeconds(0.01f);
                }
                UpdateView(toCoin);
            }
            else
            {
                PlayerDataManager.Instance.PayCoin(addCoin);
                PlayerDataManager.Instance.Save();
                toCoin = currentCoin - addCoin;
                // From 1000, paying 250 shows 1000, 900 and 800; the line after the loop then
                // shows 750.
                for (int i = currentCoin; i >= toCoin; i -= unit)
                {
                    UpdateView(i);
                    sound.Play();
                    yield return new WaitForSeconds(0.01f);
                }
                UpdateView(toCoin);
            }
        }

        //뷰 갱신
        public void UpdateView(int c = -1)
        {
            // The default of -1 falls into the branch below.
            string num = c.ToString();
            // A negative value (the default) means "read the stored balance".
            if (c < 0) {
				num = PlayerDataManager.Instance.Coin.ToString();
            }
			
			// Digits are placed from the left. Digits beyond the image count are dropped, so 4
			// images showing 123456 display 1234. Each sprite name comes from the digit character,
			// so '7' loads Num_B_7.
			for (var i = 0; i < num.Length; i++)
            {
                if (i < numbers.Length)
                {
                    Image img = numbers[i];
                    img.sprite = Resources.Load<Sprite>(string.Format("Image/Number/Num_B_{0}",num[i]));
                    img.SetNativeSize();
                    img.gameObject.SetActive(true);
                }
            }
            // Images past the number's length are hidden; 4 images showing 57 leave the last two
            // hidden.
            for (var i = num.Length; i < numbers.Length; i++)
            {
                if(i < numbers.Length)
                {
                    Image img = numbers[i];
                    img.gameObject.SetActive(false);
                }
            }
        }

        public void Show()
        {
            Image img = GetComponent<Image>();
            // Resets alpha to opaque so that an earlier FadeOut is undone.
            img.color = new Color(1, 1, 1, 1);
            for (int i = 0 , c = numbers.Length; i < c; i++)
            {
                numbers[i].color = new Color(1, 1, 1, 1);
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void FadeOut()
        {
            StartCoroutine("FadeOutProc");
        }

        private IEnumerator FadeOutProc()
        {
            float a = 1;
            Image img = GetComponent<Image>();

            // Alpha falls by 0.3 every 0.1 s: 0.7, 0.4, 0.1, then below 0, which ends the loop.
            // The object stays active.
            while (a > 0)
            {
                a -= 0.3f;
                img.color = new Color(1, 1, 1, a);
                for(int i = 0, len = numbers.Length; i < len; i++)
                {
                    numbers[i].color = new Color(1, 1, 1, a);
                }

                if (a <= 0)
                {
                    break;
                }

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
}

/*
 * Shows a coin count as a row of digit images. DisplayCoin loads one sprite per decimal digit from
 * Resources and hides any leftover slots.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Component;


namespace SelvaTec.Shop.UI
{
    public class ShopCoinManager : MonoBehaviour
    {
        public Image[] coinNums;

        /// <summary>
        /// A count of 0 skips DisplayCoin, so Show(0) opens the panel but keeps whatever digits
        /// were shown before.
        /// </summary>
        public void Show(int c = 0)
        {
            gameObject.SetActive(true);

            if(c != 0)
            {
                DisplayCoin(c);
            }


        }

        public void DisplayCoin(int c)
        {
            // Digits are filled left to right. For example, 1250 loads Num_B_1, Num_B_2, Num_B_5
            // and Num_B_0 into slots 0 to 3.
            string digits = c.ToString();

            for (int i = 0, len = digits.Length; i < len; i++)
            {
                // When there are more digits than slots, the extra digits are dropped and the
                // leading ones are kept.
                if (i < coinNums.Length)
                {
                    Image numImage = coinNums[i];
                    numImage.sprite = Resources.Load<Sprite>("Image/Number/Num_B_" + digits[i]);
                    numImage.SetNativeSize();
                    GameObject g = numImage.gameObject;
                    g.SetActive(true);
                }
            }

            // Numimage의 나머지 삭제
            for (int i = digits.Length, len = coinNums.Length; i < len; i++)
            {
                Image numImage = coinNums[i];
                GameObject g = numImage.gameObject;
                g.SetActive(false);
            }
            

        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

    }
}

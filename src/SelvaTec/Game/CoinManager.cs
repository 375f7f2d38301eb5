/*
 * Draws an integer as a row of digit sprites, where numList holds the renderers and numSprite maps
 * each digit 0 to 9 to its sprite. Init shows a lone zero, UpdateCoin redraws the row, and Show
 * and Hide toggle the whole object.
 */
using UnityEngine;

namespace SelvaTec.Game
{
    public class CoinManager : MonoBehaviour
    {
        public SpriteRenderer[] numList;
        public Sprite[] numSprite;

        public void Init()
        {
            // Starts at 1 because slot 0 stays visible to show the zero.
            for (int i = 1; i < numList.Length; i++)
            {
                GameObject go = numList[i].gameObject;
                go.SetActive(false);
            }

            numList[0].sprite = numSprite[0];
        }

        public void UpdateCoin(int coin)
        {
            string s = coin.ToString();

            // Digit i of the decimal text goes to slot i, so 305 sets slots 0, 1 and 2 to sprites
            // 3, 0 and 5. numList needs at least as many slots as the number has digits.
            for (int i = 0; i < s.Length; i++)
            {
                int n = int.Parse(s[i].ToString());
                numList[i].sprite = numSprite[n];
                GameObject go = numList[i].gameObject;
                go.SetActive(true);
            }

            // Hides the slots left over from an earlier, longer number.
            for (int i = s.Length; i < numList.Length; i++)
            {
                GameObject go = numList[i].gameObject;
                go.SetActive(false);
            }
        }

        public void SetVisible(bool isShow)
        {
            gameObject.SetActive(isShow);
        }

        public void Show()
        {
            SetVisible(true);
        }

        public void Hide()
        {
            SetVisible(false);
        }
    }
}

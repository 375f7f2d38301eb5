/*
 * Shows the player's rank point with one stage_num sprite per image, left-padded with zeros to the
 * image count.
 */
namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.UI;
    using SelvaTec.Player;

    public class RankPointManager : MonoBehaviour
    {
        public Image[] numbers;

        public void UpdateRankPoint()
        {

            int r = PlayerDataManager.Instance.RankPoint;
            string num = r.ToString();
            // With 4 images, 57 becomes "0057". A number longer than the image count is not
            // padded, and only its leading digits are drawn.
            for (int i = 0, len = (numbers.Length - num.Length); i < len; i++)
            {
                num = "0" + num;
            }

            for (int i = 0, len = numbers.Length; i < len; i++)
            {
                Image img = numbers[i];
                img.sprite = Resources.Load<Sprite>("Image/Number/stage_num_"+num[i]);
                img.SetNativeSize();
            }
        }

    }
}

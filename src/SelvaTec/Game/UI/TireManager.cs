/*
 * Tracks up to three tire hits and draws one tire icon and one star per slot. It switches sprites
 * loaded from Resources and plays a star animation as each slot fills. InitTire empties every
 * slot, and TireHit fills the next one.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Game;

namespace SelvaTec.Game.UI
{
    public class TireManager : MonoBehaviour { 
        private int tireCount;
        public Image[] TireImage;
        public Image[] StarImage;
        public Animator[] StarAni;

        public int TireCount {
            get { return tireCount;}
        }

        public void InitTire()
        {
            tireCount = 0;
            SetTireState(0, false);
            SetTireState(1, false);
            SetTireState(2, false);
        }

        public void TireHit()
        {
            // Hits past the third are ignored: after InitTire and four hits, TireCount is 3 and
            // slot 2 holds the last lit tire.
            if( tireCount < 3)
            {
                tireCount++;
                SetTireState(tireCount -1 , true);
            }
        }

        public void SetVisible(bool isShow)
        {
            gameObject.SetActive(isShow);
        }

        public bool IsVisible
        {
            get { return gameObject.activeSelf; }
        }

        private void SetTireState(int idx, bool isOn)
        {
            // Slots at or beyond TireImage.Length are skipped, and StarImage and StarAni need at
            // least as many entries. Turning slot 1 on loads "Image/Common/tire_star_21" with
            // TireStarPop; turning it off loads "tire_star_22" with TireStarDefault.
            if(idx < TireImage.Length)
            {
                string tireStr = string.Empty;
                string starStr = string.Empty;
                string aniStr = string.Empty;

                if (isOn)
                {
                    tireStr = "Image/Stage/item_tire_ui1";
                    starStr = "Image/Common/tire_star_" + (idx +1) + "1";
                    aniStr = "TireStarPop";
                }else
                {
                    tireStr = "Image/Stage/item_tire_ui2";
                    starStr = "Image/Common/tire_star_" + (idx + 1) + "2";
                    aniStr = "TireStarDefault";
                }

                TireImage[idx].sprite = Resources.Load<Sprite>(tireStr);
                TireImage[idx].SetNativeSize();

                StarImage[idx].sprite = Resources.Load<Sprite>(starStr);
                StarImage[idx].SetNativeSize();

                StarAni[idx].Play(aniStr);
            }
        }

    }
}

/*
 * One stage button on the stage-select page. StageDirector gives it a page index and then calls
 * either Lock or UnLock. These set the page's locked or unlocked sprite, the star image for the
 * clear level, the perfect mark and the stage number, drawn as one sprite per digit. Pressing the
 * button raises OnItemSelectedEvent with its StageName.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SelvaTec.Stage.UI
{
    public class StageItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public delegate void StageItemDelegate(string stageName);
        public event StageItemDelegate OnItemSelectedEvent;

        public string StageName;
        public bool RewardCar;

        public GameObject carObj;
        public GameObject starObj;
        public GameObject PerfectObj;
        public GameObject[] numbers;

        public Sprite[] lockSprite;
        public Sprite[] unLockSprite;

        /// <summary>
        /// Local x offsets for the first digit, indexed by digit count minus one. They cover stage
        /// numbers of one to three digits.
        /// </summary>
        private float[] pos = new float[] { 0f, -18.5f, -42.3f };
        private Image background;
        private Vector2 pushPoint = Vector2.zero;

        private int groupIndex;

        public void SetGroupIndex(int i)
        {
            this.groupIndex = i;
        }

        /// <summary>
        /// A locked button shows no number and no star. It shows the car object only when RewardCar
        /// is set.
        /// </summary>
        public void Lock()
        {
            this.hideNumber();
            this.starObj.SetActive(false);

            this.GetComponent<Image>().sprite = this.lockSprite[this.groupIndex];

            if (this.RewardCar)
            {
                this.carObj.SetActive(true);
            }
            else
            {
                this.carObj.SetActive(false);
            }
        }

        /// <summary>
        /// A ClearLevel of 0 hides the star. Any other level loads the sprite
        /// "Image/Stage/stage_star_" plus the level, so level 2 uses stage_star_2.
        /// </summary>
        public void UnLock(SelvaTec.Common.Data.Stage s)
        {
            if (s.ClearLevel == 0)
            {
                this.starObj.SetActive(false);
            }
            else
            {
                Image img = this.starObj.GetComponent<Image>();
                img.sprite = Resources.Load<Sprite>("Image/Stage/stage_star_" + s.ClearLevel);
                this.starObj.SetActive(true);
            }

            if (s.PerfectClear)
            {
                this.PerfectObj.SetActive(true);
            }

            // StageIndex is zero-based within the page, so the first stage on a page shows 1.
            drawStageIdx(s.StageIndex+1);

            this.GetComponent<Image>().sprite = this.unLockSprite[this.groupIndex];
            this.carObj.SetActive(false);
        }

        /// <summary>
        /// Turns the number into text and shifts the first digit by the offset for its length. Each
        /// digit then gets its own sprite. For example, 12 is two digits, so numbers[0] moves to x
        /// -18.5 and numbers[0] and [1] load stage_num_1 and stage_num_2. All later slots are
        /// hidden.
        /// </summary>
        private void drawStageIdx(int idx)
        {
            string nd = idx.ToString();

            float pos = this.pos[nd.Length - 1];
            this.numbers[0].transform.localPosition = new Vector3(pos, 0, 0);

            for (int i=0; i< nd.Length; i++)
            {
                GameObject numGo = this.numbers[i];
                Image curImage = numGo.GetComponent<Image>();
                curImage.sprite = Resources.Load<Sprite>("Image/Number/stage_num_" + nd[i]);
                curImage.SetNativeSize();
                numGo.SetActive(true);
            }

            for (int i = nd.Length; i < numbers.Length; i++)
            {
                GameObject numGo = this.numbers[i];
                numGo.SetActive(false);
            }
        }

        private void hideNumber()
        {
            int len = this.numbers.Length;
            for (int i = 0; i < len; i++)
            {
                GameObject numGo = this.numbers[i];
                numGo.SetActive(false);
            }
        }

        /// <summary>
        /// Selection fires on press, not on release.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            this.ItemSelected();
        }

        private void ItemSelected()
        {
            if(this.OnItemSelectedEvent != null)
            {
                this.OnItemSelectedEvent(this.StageName);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            this.pushPoint = Vector2.zero;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            this.pushPoint = Vector2.zero;
        }
    }
}

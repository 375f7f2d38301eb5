/*
 * Runs the stage-select UI. It pages through the stage groups with arrows, dots and fade
 * animations, and turns its main and shop button clicks into events for the scene director. It
 * also passes time rewards to the gold display. StageDirector calls Init and then SetStage to pick
 * the first page. After that, OnLeftPage and OnRightPage move between pages. A page that fades out
 * stays on screen until its StageView reports that hiding is complete; only then is it moved aside
 * and deactivated.
 */
using SelvaTec.Component;
using UnityEngine;
using SelvaTec.Advertie;

namespace SelvaTec.Stage.UI
{
    public class StageUIManager : MonoBehaviour
    {
        public delegate void StageUIDelegage();
        public event StageUIDelegage OnGoMainEvent;
        public event StageUIDelegage OnGoShopEvent;

        public UIButton MainBtn;
        public UIButton ShopBtn;

        public RectTransform[] StageBase;
        public GameObject[] DotList;
        public Animator[] StageAni;
        public GameObject LeftArrow;
        public GameObject RightArrow;
        public AudioSource sound;
        public StageView[] ViewList;
        public GoldManager goldManager;
        public TimeRewardManager rewardManager;

        private int currentIndex = 0;

        // Use this for initialization
        void Start()
        {
            this.MainBtn.OnClickEvent += MainBtn_OnClickEvent;
            this.ShopBtn.OnClickEvent += ShopBtn_OnClickEvent;
        }

        /// <summary>
        /// Subscribes to every StageView and to the reward manager, then refreshes the gold view.
        /// Each further call to Init would add the same handlers again.
        /// </summary>
        public void Init()
        {
            if (this.ViewList != null)
            {
                for (int i = 0, len = this.ViewList.Length; i < len; i++)
                {
                    this.ViewList[i].OnHideCompleteEvent += StageUIManager_OnHideCompleteEvent;
                }
            }

            this.rewardManager.OnRewardEvent += RewardManager_OnRewardEvent;
            this.rewardManager.OnRewardFailEvent += RewardManager_OnRewardFailEvent;
            this.goldManager.UpdateView();
        }

        private void RewardManager_OnRewardFailEvent()
        {
        }

        /// <summary>
        /// A successful time reward passes 500 and 10 to AddCoinPlay.
        /// </summary>
        private void RewardManager_OnRewardEvent()
        {
            goldManager.AddCoinPlay(500, 10);
        }

        /// <summary>
        /// Runs when a StageView finishes hiding. It moves that view's RectTransform off screen and
        /// deactivates it.
        /// </summary>
        private void StageUIManager_OnHideCompleteEvent(RectTransform rt)
        {
            SetShow(rt, false);
        }

        private void ShopBtn_OnClickEvent()
        {
            if(this.OnGoShopEvent != null)
            {
                this.OnGoShopEvent();
            }
        }

        private void MainBtn_OnClickEvent()
        {
            if(this.OnGoMainEvent != null)
            {
                this.OnGoMainEvent();
            }
        }

        /// <summary>
        /// Does nothing on the first page. Moving forward in OnRightPage likewise stops at the last
        /// StageBase entry.
        /// </summary>
        public void OnLeftPage()
        {
            if((this.currentIndex - 1) >= 0)
            {
                this.SetPage(this.currentIndex, this.currentIndex - 1);
            }
        }

        public void OnRightPage()
        {
            if ((this.currentIndex + 1) < this.StageBase.Length)
            {
                this.SetPage(this.currentIndex, this.currentIndex + 1);
            }
        }

        /// <summary>
        /// The new page fades in and the old one fades out, and both stay active. The old page is
        /// only hidden once its hide-complete event arrives. The index, arrows and dots are updated
        /// at once and do not wait for the animation.
        /// </summary>
        private void SetPage(int cp, int np)
        {
            sound.Play();
            this.StageFadeIn(np);
            this.StageFadeOut(cp);
            this.currentIndex = np;
            this.SetArrow();
            this.SetDot();
        }

        private void StageFadeIn(int idx)
        {
            // Indexes StageAni with the same index as StageBase, so the two arrays have to line
            // up.
            if (idx < this.StageBase.Length)
            {
                RectTransform rt = this.StageBase[idx];
                SetShow(rt, true);
                StageAni[idx].Play("StageFadeIn");
            }
        }

        private void StageFadeOut(int idx)
        {
            if (idx < this.StageBase.Length)
            {
                RectTransform rt = this.StageBase[idx];
                SetShow(rt, true);
                StageAni[idx].Play("StageFadeOut");
            }
        }

        /// <summary>
        /// Hides the left arrow on the first page and the right arrow on the last. Pages in between
        /// show both.
        /// </summary>
        private void SetArrow()
        {
            if (this.currentIndex == 0)
            {
                this.LeftArrow.SetActive(false);
                this.RightArrow.SetActive(true);
            }
            else if (this.currentIndex == (this.StageBase.Length - 1))
            {
                this.RightArrow.SetActive(false);
                this.LeftArrow.SetActive(true);
            }
            else
            {
                this.RightArrow.SetActive(true);
                this.LeftArrow.SetActive(true);
            }
        }

        private void SetDot()
        {
            for(int i = 0, len = this.DotList.Length; i < len ; i++)
            {
                if (i == this.currentIndex)
                {
                    this.DotList[i].SetActive(true);
                }
                else
                {
                    this.DotList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Jumps to a page with no animation. Only page idx is shown and given an active dot, and
        /// all other pages are hidden. DotList is indexed by page, so it needs at least as many
        /// entries as StageBase.
        /// </summary>
        public void SetStage(int idx)
        {
            for(int i=0, len = this.StageBase.Length; i< len; i++)
            {
                RectTransform rt = this.StageBase[i];
                this.SetShow(rt, (i == idx));
                this.DotList[i].SetActive(i == idx);
            }

            this.currentIndex = idx;
            SetArrow();
        }

        /// <summary>
        /// Shown pages stretch from -260 to 260 horizontally and -960 to 960 vertically around
        /// their anchors. Hidden pages are moved to 1802..2202 horizontally and deactivated.
        /// </summary>
        private void SetShow(RectTransform rt, bool isShow)
        {
            if (isShow)
            {
                rt.offsetMin = new Vector2(-260, -960);
                rt.offsetMax = new Vector2(260, 960);
                rt.gameObject.SetActive(true);
            }
            else
            {
                rt.offsetMin = new Vector2(1802, -960);
                rt.offsetMax = new Vector2(2202, 960);
                rt.gameObject.SetActive(false);
            }
        }
    }
}

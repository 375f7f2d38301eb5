/*
 * A popup for choosing stages from a list of child items. On the first Start or Show it collects
 * each child's stage item and wires the item and button events once. Each Show clears every item
 * and resets the all-check image. The all button checks everything, or unchecks everything when
 * all items are already checked, and the image switches between check-all and release-all. The
 * start button collects the scene names of the checked items and raises
 * OnStageSelectedCompleteEvent, or shows an alert when none is checked.
 */
namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using SelvaTec.MultiPlay.UI.Item;
    using SelvaTec.Common;

    public class StageSelectManager : MonoBehaviour
    {

        public delegate void StageSelectorDelegate(List<string> stageList);
        public event StageSelectorDelegate OnStageSelectedCompleteEvent;



        public GameObject contentView;

        public UIButton startBtn;
        public UIButton cancelBtn;
        public UIButton allBtn;

        MPLStageItem[] itemList;

        [Header("언어")]
        public Text titleText;
        public Text CancelText;
        public Text StartText;


        public Image allCheckImage;

        /// <summary>
        /// Changed only by Show and Hide, and reported by IsVisible.
        /// </summary>
        private bool isOpened;

        void Awake()
        {
        }

        void Start()
        {
            SetLanguage();
            initItem();
        }
		
        private void SetLanguage()
        {
			
			CommonLanguage.Instance.SetText(titleText, CommonLanguage.WORD.STAGE_TITLE);
			CommonLanguage.Instance.SetText(StartText, CommonLanguage.WORD.START);
			CommonLanguage.Instance.SetText(CancelText, CommonLanguage.WORD.CANCEL);

        }

        private void initItem()
        {

            // The null check makes this run once, so Show can come before Start without
            // subscribing handlers twice.
            if (itemList == null)
            {
                itemList = new MPLStageItem[contentView.transform.childCount];

                for (int i = 0, len = contentView.transform.childCount; i < len; i++)
                {
                    GameObject co = contentView.transform.GetChild(i).gameObject;
                    MPLStageItem si = co.GetComponent<MPLStageItem>();

                    // Any change to an item's check refreshes the all-check image.
                    si.ItemCheckedEvent += Item_ItemCheckedEvent;

                    itemList[i] = si;

                }

                startBtn.OnClickEvent += StartBtn_OnClickEvent;
                cancelBtn.OnClickEvent += CancelBtn_OnClickEvent;
                allBtn.OnClickEvent += AllBtn_OnClickEvent;
            }
        }

        private void Item_ItemCheckedEvent()
        {
            allChecker();
        }

        private void AllBtn_OnClickEvent()
        {
            bool check = true;
            // With 5 items, 5 checked means uncheck all, while 3 checked means check all.
            if (itemList.Length == CheckedCount)
            {
                check = false;
               
            }

            for (int i = 0, len = itemList.Length; i < len; i++)
            {
                MPLStageItem si = itemList[i];
                si.SetChecked(check);
            }
            // Refreshes the image after the bulk change.
            allChecker();
        }

        private void allChecker()
        {
            // With no items, 0 equals 0, so the release-all image shows.
            if (itemList.Length == CheckedCount)
            {
				CommonLanguage.Instance.SetImage(allCheckImage, CommonLanguage.Image.LOBBY_ALLRELEASE);
            }
            else
            {
				CommonLanguage.Instance.SetImage(allCheckImage, CommonLanguage.Image.LOBBY_ALLCHECK);
            }
        }

        /// <summary>
        /// Counted fresh on every read by walking all items.
        /// </summary>
        private int CheckedCount
        {
            get
            {
                int c = 0;
                for (int i = 0, len = itemList.Length; i < len; i++)
                {
                    MPLStageItem si = itemList[i];
                    if (si.IsSelected)
                    {
                        c++;
                    }
                }
                return c;
            }
        }

        public void Show()
        {
            isOpened = true;
            initItem();
			// The image is set to check-all to match the cleared state the loop below produces.
			CommonLanguage.Instance.SetImage(allCheckImage, CommonLanguage.Image.LOBBY_ALLCHECK);
            gameObject.SetActive(true);
            EffectSoundManager.Instance.PlayPopupSound();

            //체크 해제
            for (int i = 0, len = itemList.Length; i < len; i++)
            {
                MPLStageItem si = itemList[i];
                si.Init();
            }
        }

        public void Hide()
        {
            isOpened = false;
            gameObject.SetActive(false);
        }

        public bool IsVisible
        {
            get
            {
                return isOpened;
            }
        }

        private void CancelBtn_OnClickEvent()
        {
            Hide();
        }

        private void StartBtn_OnClickEvent()
        {
            List<string> list = new List<string>();
            for(int i = 0, len = itemList.Length; i < len; i++)
            {
                MPLStageItem si = itemList[i];
                if (si.IsSelected)
                {
                    // Names are added in child order.
                    list.Add(si.SceneName);
                }
            }
            // When nothing is checked the alert shows, no event is raised and the popup stays
            // open; on success the popup also stays open.
            if(list.Count <= 0)
            {
                AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_MESSAGE), CommonLanguage.Instance.Message(CommonLanguage.WORD.LOBBY_STAGE_SELECT), null);
                return; 
            }

            if (OnStageSelectedCompleteEvent != null)
            {
                OnStageSelectedCompleteEvent(list);
            }
        }
    }
}

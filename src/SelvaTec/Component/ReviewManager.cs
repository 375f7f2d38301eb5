/*
 * A review prompt panel. Show opens it only when CommonState.Review() allows it and returns
 * whether it opened. The review button calls CommonState.ReviewComplete, hides the panel and opens
 * an external store page; the later button only hides it. Start sets the three labels from
 * CommonLanguage.
 */
namespace SelvaTec.Component
{
    using UnityEngine;
    using UnityEngine.UI;
    using SelvaTec.Common;

    public class ReviewManager : MonoBehaviour
    {

        public UIButton ReviewBtn;
        public UIButton LateBtn;

        public Text ReviewText;
        public Text LateText;
        public Text MessageText;


        /// <summary>
        /// Ensures the labels are set and the click handlers are subscribed at most once.
        /// </summary>
        private bool First = true;

        // Use this for initialization
        void Start()
        {
            if (First) {
				CommonLanguage.Instance.SetText(ReviewText, CommonLanguage.WORD.REVIEW);
				CommonLanguage.Instance.SetText(LateText, CommonLanguage.WORD.LATE);
				CommonLanguage.Instance.SetText(MessageText, CommonLanguage.WORD.REVIEW_MESSAGE);

                ReviewBtn.OnClickEvent += ReviewBtn_OnClickEvent;
                LateBtn.OnClickEvent += LateBtn_OnClickEvent;
                First = false;
            }
        }

        private void LateBtn_OnClickEvent()
        {
            Hide();
        }

        private void ReviewBtn_OnClickEvent()
        {
            CommonState.ReviewComplete();
            gameObject.SetActive(false);
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        }

        public bool Show()
        {
            bool isReview = false;
            if (CommonState.Review())
            {
                isReview = true;
                gameObject.SetActive(true);
            }
            return isReview;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads activeSelf, so this is true while the panel's own flag is set, whatever its
        /// parents' state.
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return gameObject.activeSelf;
            }
        }
    }
}

/*
 * Runs the title screen's more panel. Init subscribes to its four buttons and hides it, and three
 * of those clicks are only relayed as this class's events. The OK button raises OnCloseEvent and
 * then hides the panel. Every show or hide first lays the panel out for the current language.
 */
using UnityEngine;
using SelvaTec.Component;
using SelvaTec.Common;
using UnityEngine.Assertions;

namespace SelvaTec.Title.UI
{
    public class UIMoreManager : MonoBehaviour {

        public delegate void UIMoreDelegate();

        public event UIMoreDelegate OnWobDownEvent;
        public event UIMoreDelegate OnChefDownEvent;
        public event UIMoreDelegate OnBlogEvent;
        public event UIMoreDelegate OnCloseEvent;

        public UIButton wobDownBtn;
        public UIButton chefDownBtn;
        public UIButton blogBtn;
        public UIButton okBtn;
        public RectTransform baseViewRect;
        public RectTransform blogBtnRect;

        public void Init() {
            wobDownBtn.OnClickEvent     += WobDownBtn_OnClickEvent;
            chefDownBtn.OnClickEvent    += ChefDownBtn_OnClickEvent;
            blogBtn.OnClickEvent        += BlogBtn_OnClickEvent;
            okBtn.OnClickEvent          += OkBtn_OnClickEvent;
            Visible(false);
        }

        void OkBtn_OnClickEvent() {
            // Subscribers are told before the panel deactivates, so UIManager has already reset
            // its state by the time the panel hides.
            if (OnCloseEvent != null) {
                
                OnCloseEvent();
            }

            Visible(false);
        }

        void BlogBtn_OnClickEvent() {
            if (OnBlogEvent != null) {
                OnBlogEvent();
            }
        }

        void ChefDownBtn_OnClickEvent() {
            if (OnChefDownEvent != null) {
                OnChefDownEvent();
            }
        }

        void WobDownBtn_OnClickEvent() {
            if (OnWobDownEvent != null) {
                OnWobDownEvent();
            }
        }

        public void Visible(bool isShow) {

            // The layout is applied even when hiding, so the panel already matches the language
            // when it is next shown.
            SetSize();
            gameObject.SetActive(isShow);
        }

        void SetSize()
        {
 
            switch(CommonLanguage.Language)
            {
                case CommonData.Language.KOR:

                    // The KOR panel is 1117 units tall (2 × 558.5) against 840 for ENG. The blog
                    // button is 225 tall in both (-650.5 minus -875.5), and only its vertical
                    // position changes.
                    baseViewRect.offsetMin = new Vector2(-511.5f, -558.5f);
                    baseViewRect.offsetMax = new Vector2(511.5f, 558.5f);

                    blogBtnRect.offsetMin = new Vector2(-486, -875.5f);
                    blogBtnRect.offsetMax = new Vector2(486, -650.5f);

                    chefDownBtn.gameObject.SetActive(true);

                    break;

                case CommonData.Language.ENG :

                    baseViewRect.offsetMin = new Vector2(-511.5f, -420f);
                    baseViewRect.offsetMax = new Vector2(511.5f, 420f);

                    blogBtnRect.offsetMin = new Vector2(-486, -611.5f);
                    blogBtnRect.offsetMax = new Vector2(486, -386.5f);

                    // The chef button appears only in the KOR layout. Any other language leaves
                    // the earlier sizes and button visibility untouched.
                    chefDownBtn.gameObject.SetActive(false);
                    break;
            }
        }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

namespace SelvaTec.Component
{
    /// <summary>
    /// A UI button that raises OnClickEvent when clicked while it is shown and enabled.
    /// </summary>
    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        public delegate void UIButtonDelegate();
        public event UIButtonDelegate OnClickEvent;

        private bool isEnabled = true;

        /// <summary>
        /// A disabled button stays on screen but ignores clicks.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set { isEnabled = value; }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isEnabled && OnClickEvent != null)
                OnClickEvent();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Visible(bool isShow)
        {
            gameObject.SetActive(isShow);
        }
    }
}

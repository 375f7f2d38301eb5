/*
 * Sends a stage page's RectTransform to listeners when OnHideComplete is called. StageUIManager
 * uses that call to move the faded-out page off screen.
 */
using UnityEngine;

namespace SelvaTec.Stage.UI
{
    public class StageView : MonoBehaviour
    {
        public delegate void StageViewManagerDelegate(RectTransform rt);
        public event StageViewManagerDelegate OnHideCompleteEvent;

        public RectTransform rectTransform;

        public void OnHideComplete()
        {
            if(this.OnHideCompleteEvent != null)
            {
                this.OnHideCompleteEvent(this.rectTransform);
            }
        }
    }
}

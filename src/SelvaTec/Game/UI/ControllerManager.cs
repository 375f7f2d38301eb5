/*
 * Turns left and right press and release calls into OnDownEvent and OnUpEvent with a ROTATE side,
 * and shows or hides the control buttons by stage type. The two flags make the sides exclusive on
 * press: a down on one side is dropped while the other side is held.
 */
using UnityEngine;
using SelvaTec.Common;
namespace SelvaTec.Game.UI
{
    public class ControllerManager : MonoBehaviour
    {
        public enum ROTATE { LEFT = 0, RIGHT = 1 };

        public GameObject[] controller;
        private bool pushLeft = false;
        private bool pushRight = false;

        // 컨트롤러 이벤트.
        public delegate void ControllerManagerPushDelegate(ROTATE r);
        public event ControllerManagerPushDelegate OnDownEvent;
        public event ControllerManagerPushDelegate OnUpEvent;

        public void OnLeftDown()
        {
            if (!pushRight)
            {
                pushLeft = true;
                onDown(ROTATE.LEFT);
            }
        }

        /// <summary>
        /// Release always clears the flag and fires OnUpEvent, even when the matching down was
        /// dropped. Holding left, then pressing and releasing right, gives OnUpEvent(RIGHT) with no
        /// OnDownEvent(RIGHT).
        /// </summary>
        public void OnLeftUp()
        {
            pushLeft = false;
            onUp(ROTATE.LEFT);
        }

        public void OnRightDown()
        {
            if (!pushLeft)
            {
                pushRight = true;
                onDown(ROTATE.RIGHT);
            }
        }

        public void OnRightUp()
        {
            pushRight = false;
            onUp(ROTATE.RIGHT);
        }

        private void onDown(ROTATE r)
        {
            if (OnDownEvent != null) OnDownEvent(r);
        }

        private void onUp(ROTATE r)
        {
            if (OnUpEvent != null) OnUpEvent(r);
        }

        public void SetController()
        {
            // DISTANCE stages hide every controller object; every other stage type shows them.
            bool isShow = true;
            if(CommonState.StageType == CommonData.STAGE_TYPE.DISTANCE)
            {
                isShow = false;
            }

            for(int i = 0, len = controller.Length; i < len; i++)
            {
                GameObject o = controller[i];
                o.SetActive(isShow);
            }
        }

        public void SetVisible(bool isShow)
        {
            gameObject.SetActive(isShow);
        }

    }
}

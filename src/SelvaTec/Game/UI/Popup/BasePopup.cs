/*
 * Base for the game popups. Show and Close toggle the popup's object and then run the ShowEvent
 * and CloseEvent hooks that subclasses override. Subclasses route button clicks through the
 * protected methods, each of which raises one popup event for a listener to act on. Only Retry and
 * GameContinue also close the popup, after raising their event.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Game;
using SelvaTec.Game.UI;

namespace SelvaTec.Game.UI.Popup
{
    public class BasePopup : MonoBehaviour
    {
        public delegate void PopupDelegate();
        public event PopupDelegate OnStageSelectEvent;
        public event PopupDelegate OnRetryEvent;
        public event PopupDelegate OnNextStageEvent;
        public event PopupDelegate OnGoMainEvent;
        public event PopupDelegate OnContinueEvent;
        public event PopupDelegate OnGoCollectionEvent;
        public event PopupDelegate OnAdRewardEvent;

        public void Show()
        {
            gameObject.SetActive(true);
            ShowEvent();
        }

        public void Close()
        {
            gameObject.SetActive(false);
            CloseEvent();
        }

        protected void GoStageSelect()
        {
            if (OnStageSelectEvent != null) OnStageSelectEvent();
        }

        /// <summary>
        /// Close runs after the handlers return, so a listener that reopens the popup from
        /// OnRetryEvent sees it hidden again.
        /// </summary>
        protected void Retry()
        {
            if (OnRetryEvent != null) OnRetryEvent();
            Close();
        }

        protected void GoNextStage()
        {
            if (OnNextStageEvent != null) OnNextStageEvent();
        }

        protected void GoMain()
        {
            if (OnGoMainEvent != null) OnGoMainEvent();
        }

        protected void GameContinue()
        {
            if (OnContinueEvent != null) OnContinueEvent();
            Close();
        }

        protected void GoCollection()
        {
            if (OnGoCollectionEvent != null) OnGoCollectionEvent();
        }

        protected void AdvertiePlay()
        {
            if (OnAdRewardEvent != null) OnAdRewardEvent();
        }

        /// <summary>
        /// Runs after the object is activated, so overrides can work with active child objects.
        /// </summary>
        protected virtual void ShowEvent()
        {

        }

        protected virtual void CloseEvent()
        {

        }
    }
}

/*
 * Drives the intro scene. FirstRun starts analytics, subscribes to the intro UI's logo-complete
 * event, caches the UI's Animator and loads saved state. Init starts the game services and a
 * coroutine that plays the intro animation one second later. When the logo-complete event arrives,
 * the title scene is loaded.
 */
using System.Collections;
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Director.Intro;
using SelvaTec.Service;

namespace SelvaTec.Director
{
    public class IntroDirector : BaseDirector
    {
        private const string INFO_TIME = "INFO_TIME";
        
        #region UI Variables
        public UIManager uiManager;
        private Animator uiAni;
        #endregion

        protected override void FirstRun()
        {
            CommonAnalytics.Instance.InitAnalytics();

            uiManager.OnLogoCompleteEvent += UiManager_OnLogoCompleteEvent;

            uiAni = CommonUtil.GetComponent<Animator>(uiManager.gameObject);
            CommonState.Load();
        }

        protected override void Init()
        {
            GameServiceManager.Instance.InitService();
            StartCoroutine(startChecker());
        }

        void UiManager_OnLogoCompleteEvent()
        {
            LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        IEnumerator startChecker()
        {
            yield return new WaitForSeconds(1.0f);

            // If the UI object has no Animator, the intro animation is skipped and nothing else
            // runs here.
            if (uiAni != null)
            {
                uiAni.Play("IntroPlay");
            }
        }
    }
}

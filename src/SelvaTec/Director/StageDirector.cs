/*
 * Runs the stage-select scene. On Init it prepares the UI manager and walks each page of stage
 * buttons. For each button it takes the matching stage record from CommonStage, shows it as locked
 * or unlocked, and listens for taps. It then opens either the page of the last played stage or the
 * last page holding an unlocked stage. A tap on an unlocked stage may show a front ad, records the
 * stage in CommonState and loads that stage's scene. The UI manager's main and shop events, the
 * back key and the public OnGo methods all lead to the title or shop scene.
 */
using System.Collections.Generic;
using SelvaTec.Common;
using SelvaTec.Common.Data;
using SelvaTec.Stage.UI;
using UnityEngine;

namespace SelvaTec.Director
{
    public class StageDirector : BaseDirector
    {
        public GameObject[] StageBase;
        public SpriteRenderer[] title;
        public SpriteRenderer[] background;
        public SpriteRenderer[] stageBackgroundEffect;
        public Camera mainCamera;
        public StageUIManager uiManager;

        private List<StageItem> stageItemList;

        protected override void FirstRun()
        {
            Debug.Log("FirstRun");
            CommonAnalytics.Instance.StartStageStay();
        }

        /// <summary>
        /// Hooks the UI manager's navigation events. From then on, its main and shop buttons reach
        /// the same scene loads as OnGoMain and OnGoShop.
        /// </summary>
        protected override void Init()
        {
            this.uiManager.Init();
            this.FindStageItem();
            this.uiManager.OnGoMainEvent += this.UiManager_OnGoMainEvent;
            this.uiManager.OnGoShopEvent += this.UiManager_OnGoShopEvent;
        }

        private void UiManager_OnGoShopEvent()
        {
            this.LoadScene(CommonData.SCENE_TYPE.SHOP);
        }

        private void UiManager_OnGoMainEvent()
        {
            this.LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        /// <summary>
        /// Each StageBase entry is one page. Its stage buttons sit under Contents/StageGroup, and
        /// the global stage index is page * 20 + child position. For example, page 1, child 3 gives
        /// stage 23.
        /// </summary>
        private void FindStageItem()
        {
            int unlockGroup = 0;
            this.stageItemList = new List<StageItem>();
            int len = this.StageBase.Length;
            for (int idx = 0; idx < len; idx++)
            {
                GameObject bg = this.StageBase[idx].transform.FindChild("Contents").gameObject;
                GameObject page = bg.transform.FindChild("StageGroup").gameObject;
                int ilen = page.transform.childCount;
                int startIdx = idx * 20;
                for (int jdx = 0; jdx < ilen; jdx++)
                {
                    int si = startIdx + jdx;
                    GameObject go = page.transform.GetChild(jdx).gameObject;
                    StageItem item = go.GetComponent<StageItem>();
                    // Children without a StageItem are skipped, but they still take up a slot in
                    // the stage numbering.
                    if (item != null)
                    {
                        // The group index must be set before UnLock or Lock, because both pick
                        // their sprite by it.
                        item.SetGroupIndex(idx);
                        this.stageItemList.Add(item);
                        item.OnItemSelectedEvent += this.SItem_OnItemSelectedEvent;
                        SelvaTec.Common.Data.Stage stage = CommonStage.Instance.GetSingleStage(si);
                        if (stage != null && stage.IsUnlock)
                        {
                            // Writes the position within the page into the stage record, so the
                            // number drawn on the button starts again at 1 on each page.
                            stage.StageIndex = jdx;
                            item.UnLock(stage);
                            // ### 해금된 스테이지들 중 그룹 인덱스 저장 ### //
                            unlockGroup = idx;
                        }
                        else
                        {
                            item.Lock();
                        }
                    }
                }
            }


            // A LastPlayStage of -1 opens the page found above. Any other value is passed straight
            // to SetStage as the page to show.
            if(CommonState.LastPlayStage == -1)
                this.uiManager.SetStage(unlockGroup);
            else
                this.uiManager.SetStage(CommonState.LastPlayStage);
        }

        /// <summary>
        /// An empty stage name is ignored, so a button with no StageName set does nothing when
        /// tapped.
        /// </summary>
        private void SItem_OnItemSelectedEvent(string stageName)
        {
            if (!stageName.Equals(string.Empty))
                this.GameStart(stageName);
        }

        public void OnGoMain()
        {
            this.LoadScene(CommonData.SCENE_TYPE.TITLE);
        }

        public void OnGoShop()
        {
            this.LoadScene(CommonData.SCENE_TYPE.SHOP);
        }

        /// <summary>
        /// Locked stages only play the miss sound. For unlocked ones, the ad check comes first. The
        /// game state and LoadStage are set before LoadScene, so the loaded scene can read which
        /// stage to run.
        /// </summary>
        private void GameStart(string s)
        {
            SelvaTec.Common.Data.Stage stage = CommonStage.Instance.GetSingleStageByName(s);
            if (stage.IsUnlock)
            {
                if (CommonState.StageAdvertie())
                {
                    this.ShowFrontAd();
                }
                EffectSoundManager.Instance.PlayButtonNormalSound();
                CommonState.Game = CommonData.GAME.GAME;
                CommonState.LoadStage = stage;
                this.LoadScene(stage.Name, true);
            }
            else
            {
                EffectSoundManager.Instance.PlayButtonMissSound();
            }
        }

        protected override void OnBackKeyEvent()
        {
            this.OnGoMain();
        }
    }
}

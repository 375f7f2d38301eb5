// Stand-in for the game's Unity scenes (not written: no art or layout): the table of scenes with the
// root objects and components each one has, and what their inspectors would set. Every scene has
// "Main Camera" (tagged MainCamera), "UIView" and "UIFrontView"; Wiring fills the other fields.
using System;
using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Director;
using SelvaTec.Stage.UI;

namespace Player
{
    public static partial class Scenes
    {
        private static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "GameIntro", intro },
            { "GameTitle", title },
            { "GameStage", stageSelect },
            { "GameMain", main },
            { "GameShop", shop },
            { "GameMultiRobby", multiRobby },
        };

        private static Camera mainCamera;

        public static bool Has(string name)
        {
            return table.ContainsKey(name);
        }

        public static void Build(string name)
        {
            // A name missing from the table throws KeyNotFoundException here, unlike Unity's
            // SceneManager.LoadScene, which logs an error for a scene it cannot load and does not
            // throw; check Has first.
            Action build = table[name];
            GameObject cam = Wiring.Root("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            mainCamera = cam.GetComponent<Camera>();
            Wiring.Root("UIView", typeof(RectTransform), typeof(Canvas));
            Wiring.Root("UIFrontView", typeof(RectTransform), typeof(Canvas));
            build();
            Bindings.Apply(name, Wiring.Roots);
            Wiring.Activate();
        }

        /// <summary>A director root as the scenes set it: the main camera and the scene kind.</summary>
        private static T director<T>(bool isStage) where T : BaseDirector
        {
            T d = Wiring.Root(typeof(T).Name, typeof(T)).GetComponent<T>();
            d.mainCam = mainCamera;
            d.IsStage = isStage;
            return d;
        }

        /// <summary>Wires the director's fields; the start countdown is hidden until it counts.</summary>
        internal static void fill(BaseDirector d)
        {
            Wiring.Fill(d.gameObject);
            d.countManager.gameObject.SetActive(false);
        }

        /// <summary>The main screen: the collection, which nothing in the game opens yet.</summary>
        private static void main()
        {
            fill(director<CollectionDirector>(false));
        }

        private static void intro()
        {
            IntroDirector d = director<IntroDirector>(false);
            d.ADBanner = false;
            d.IsNoSound = true;
            fill(d);
            d.uiManager.gameObject.AddComponent<Animator>();
        }

        private static void title()
        {
            TitleDirector d = director<TitleDirector>(false);
            fill(d);
            SelvaTec.Title.UI.UIManager ui = d.uiManager;
            Wiring.Under(ui.optionManager.gameObject, ui.OptionTitleText, ui.BGMText, ui.EFFECTText, ui.RestoreText, ui.OptionOKText);
            Wiring.Under(ui.moreManager.gameObject, ui.MoreTitleText, ui.MoreOKText, ui.CreditText, ui.WOBImage, ui.ChefImage, ui.XSPageImage);
            SelvaTec.Title.UI.UICloudManager cloud = ui.CloudManager;
            cloud.SaveTimeText.gameObject.SetActive(false);
            cloud.SaveTimeText = ui.CloudSaveTimeText;
            Wiring.Under(cloud.BaseView, ui.CloudTitleText, ui.CloudMessageText, ui.CloudSaveInfoText, ui.CloudSaveTimeText, cloud.SaveBtn, cloud.LoadBtn, cloud.CloseBtn);
            Wiring.Under(cloud.SaveBtn.gameObject, ui.CloudSaveBtnText);
            Wiring.Under(cloud.LoadBtn.gameObject, ui.CloudLoadBtnText);
            Wiring.Under(cloud.CloseBtn.gameObject, ui.CloudCloseBtnText);
            cloud.gameObject.SetActive(false);
            ui.CheatView.AddComponent<CheatManager>();
            ui.CheatView.SetActive(false);
            ui.WebViewCover.SetActive(false);
        }
    
        /// <summary>
        /// The stage select: four pages of 20 stage buttons (Contents/StageGroup/Stage1...), the last
        /// of each page with its reward car, and the Beach page locked by stars.
        /// </summary>
        private static void stageSelect()
        {
            StageDirector d = director<StageDirector>(false);
            StageUIManager ui = Wiring.NewObject("uiManager", new Type[] { typeof(StageUIManager) }, d.transform).GetComponent<StageUIManager>();
            d.uiManager = ui;
            d.mainCamera = mainCamera;
            const int pages = 4;
            d.StageBase = new GameObject[pages];
            ui.StageBase = new RectTransform[pages];
            ui.StageAni = new Animator[pages];
            ui.ViewList = new StageView[pages];
            ui.DotList = new GameObject[pages];
            for (int p = 0; p < pages; p++)
            {
                GameObject page = Wiring.NewObject("Page" + (p + 1), new Type[] { typeof(RectTransform), typeof(Animator), typeof(StageView) }, ui.transform);
                GameObject group = Wiring.NewObject("StageGroup", new Type[0], Wiring.NewObject("Contents", new Type[0], page.transform).transform);
                for (int i = 0; i < 20; i++)
                {
                    StageItem item = Wiring.NewObject("Stage" + (p * 20 + i + 1), new Type[] { typeof(StageItem) }, group.transform).GetComponent<StageItem>();
                    item.StageName = item.name;
                    item.RewardCar = i == 19;
                    Wiring.Fill(item.gameObject);
                    item.starObj.AddComponent<UnityEngine.UI.Image>();
                    item.PerfectObj.SetActive(false);
                    foreach (GameObject n in item.numbers)
                        n.AddComponent<UnityEngine.UI.Image>();
                }
                d.StageBase[p] = page;
                ui.StageBase[p] = (RectTransform)page.transform;
                ui.StageAni[p] = page.GetComponent<Animator>();
                ui.ViewList[p] = page.GetComponent<StageView>();
                ui.ViewList[p].rectTransform = ui.StageBase[p];
                ui.DotList[p] = Wiring.NewObject("Dot" + (p + 1), new Type[] { typeof(RectTransform) }, ui.transform);
            }
            StageLockManager beachLock = Wiring.NewObject("BeachLock", new Type[] { typeof(StageLockManager) }, d.StageBase[3].transform).GetComponent<StageLockManager>();
            beachLock.StartStageIndex = 60;
            beachLock.StageIndex = 60;
            beachLock.UnlockStarCount = 120;
            Wiring.Fill(beachLock.gameObject);
            Wiring.Under(beachLock.LockView, beachLock.CurrentStarText, beachLock.TotalStarText, beachLock.UnlockInfoText);
            Wiring.Fill(ui.gameObject);
            fill(d);
        }
    }
}

// Stand-in for the game's play prefabs under Resources (not written: no art): the controllers that
// GameControlTower instantiates for each game mode, each with its own main camera; the cars, with
// plain stats that vary by model; the bump effect and the gold-drive coin.
using System;
using UnityEngine;
using SelvaTec.Director;
using SelvaTec.Game;
using SelvaTec.Obstacle;

namespace Player
{
    public static partial class Prefabs
    {
        public const int CarCount = 58;

        /// <summary>The cars a player can only win, each with how it is won.</summary>
        private static readonly string[][] conditions = new string[][]
        {
            new string[] { "Car10", "랭크 1:1 10회 플레이", "Play 10 ranked 1:1 races" },
            new string[] { "Car19", "랭크 4인 10회 플레이", "Play 10 ranked 4-player races" },
            new string[] { "Car29", "책상 챕터 클리어", "Clear the Desk chapter" },
            new string[] { "Car32", "친구 게임 10회 플레이", "Play 10 friendly races" },
            new string[] { "Car40", "주방 챕터 클리어", "Clear the Kitchen chapter" },
            new string[] { "Car50", "거리 챕터 클리어", "Clear the Street chapter" },
            new string[] { "Car51", "별 120개 모으기", "Collect 120 stars" },
            new string[] { "Car52", "별 180개 모으기", "Collect 180 stars" },
            new string[] { "Car53", "별 240개 모으기", "Collect 240 stars" },
            new string[] { "Car54", "퍼펙트 50회", "Get 50 perfects" },
            new string[] { "Car58", "보물해변 챕터 클리어", "Clear the Treasure Beach chapter" },
        };

        private static GameObject controller(string name, Type director)
        {
            // The left and right steering buttons.
            Wiring.ArrayLengths["ControllerManager.controller"] = 2;
            GameObject go = new GameObject(name);
            BaseDirector d = (BaseDirector)go.AddComponent(director);
            GameObject cam = Wiring.NewObject("Main Camera", new Type[] { typeof(Camera) }, go.transform);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            d.mainCam = cam.GetComponent<Camera>();
            d.mainCam.orthographicSize = 9.6f;
            Scenes.fill(d);
            foreach (SelvaTec.Game.UI.GaugeManager g in Wiring.All<SelvaTec.Game.UI.GaugeManager>(go))
            {
                // The fuel gauge's empty position sets MAX_GAUGE: 400.
                g.gauge.offsetMin = new Vector2(-20f, -400f);
                g.gauge.offsetMax = new Vector2(20f, 0f);
            }
            return go;
        }

        /// <summary>
        /// The single-play controller, its UI laid out as panels: each label and button sits in the
        /// view that shows it.
        /// </summary>
        private static GameObject gameControl()
        {
            GameObject go = controller("GameControl", typeof(GameDirector));
            GameDirector d = go.GetComponent<GameDirector>();
            SelvaTec.Game.UI.UIManager ui = d.uiManager;
            Wiring.Under(ui.extractView, ui.ExtractAlreadyHasView, ui.extractCarName, ui.ExtractFullView, ui.ExtractUseView, ui.ExtractMoreView, ui.ExtractCompleteView);
            Wiring.Under(ui.ExtractAlreadyHasView, ui.AlreadyHasText);
            Wiring.Under(ui.ExtractFullView, ui.CarUseBtn1, ui.BoxMoreBtn1, ui.OkBtn1);
            Wiring.Under(ui.ExtractUseView, ui.CarUseBtn2, ui.OkBtn2);
            Wiring.Under(ui.ExtractMoreView, ui.BoxMoreBtn2, ui.OkBtn3);
            Wiring.Under(ui.ExtractCompleteView, ui.OkBtn4);
            Wiring.Under(ui.CarUseBtn1.gameObject, ui.ExtractFullUseText);
            Wiring.Under(ui.BoxMoreBtn1.gameObject, ui.ExtractFullMoreText);
            Wiring.Under(ui.OkBtn1.gameObject, ui.ExtractFullConfirmText);
            Wiring.Under(ui.CarUseBtn2.gameObject, ui.ExtractUseUseText);
            Wiring.Under(ui.OkBtn2.gameObject, ui.ExtractUseConfirmText);
            Wiring.Under(ui.BoxMoreBtn2.gameObject, ui.ExtractMoreMoreText);
            Wiring.Under(ui.OkBtn3.gameObject, ui.ExtractMoreConfirmText);
            Wiring.Under(ui.OkBtn4.gameObject, ui.ExtractCompleteConfirmText);
            Wiring.Under(ui.ExtractCancelBtn.gameObject, ui.ExtractCancelText);
            foreach (GameObject view in new GameObject[] { ui.ExtractAlreadyHasView, ui.ExtractFullView, ui.ExtractUseView, ui.ExtractMoreView, ui.ExtractCompleteView })
                view.SetActive(false);
            Wiring.Under(ui.ChapterClearView, ui.ClearTitleText, ui.MessageText, ui.CarTitleText, ui.ChapterClearBtn, ui.ChapterCarUseBtn);
            Wiring.Under(ui.ChapterClearBtn.gameObject, ui.ChapterConfirmText);
            Wiring.Under(ui.ChapterCarUseBtn.gameObject, ui.ChapterUseText);
            ui.ChapterClearView.SetActive(false);
            Wiring.Under(ui.TipView, ui.TipText);
            Wiring.Under(ui.stopPopupManager.gameObject, ui.PauseTitleText);
            Wiring.Under(ui.retirePopupManager.gameObject, ui.RetireTitleText);
            Wiring.Under(ui.skipBtn, ui.SkipText);
            Wiring.Under(ui.DistanceView, ui.distanceDisplay);
            d.ReviewManager.gameObject.SetActive(false);
            box(d.boxManager);
            return go;
        }

        /// <summary>The practice controller, its UI laid out as panels as the single-play one is.</summary>
        private static GameObject practiceGameControl()
        {
            GameObject go = controller("PracticeGameControl", typeof(PracticeDirector));
            SelvaTec.Practice.UI.PracticeUIManager ui = go.GetComponent<PracticeDirector>().uiManager;
            Wiring.Under(ui.pauseManager.gameObject, ui.pauseTitleText);
            Wiring.Under(ui.pauseManager.lobbyBtn.gameObject, ui.PauseLobbyText);
            Wiring.Under(ui.pauseManager.continueBtn.gameObject, ui.PauseContinueText);
            Wiring.Under(ui.completeManager.gameObject, ui.completeTitleText, ui.completeDistanceText);
            Wiring.Under(ui.completeManager.lobbyBtn.gameObject, ui.CompleteLobbyText);
            Wiring.Under(ui.completeManager.continueBtn.gameObject, ui.CompleteContinueText);
            Wiring.Under(ui.gameView, ui.gaugeManager, ui.controllerManager, ui.distanceDisplay);
            Wiring.Under(ui.skipBtn, ui.SkipText);
            return go;
        }

        /// <summary>The prize box: the box itself is what a tap hits, by the name "box_ani".</summary>
        public static void box(SelvaTec.Shop.BoxManager b)
        {
            b.boxView.name = "box_ani";
            b.boxView.gameObject.AddComponent<BoxCollider>();
            b.gameObject.SetActive(false);
        }

        private static GameObject car(string model)
        {
            int n = int.Parse(model.Substring(3));
            if (n < 1 || n > CarCount)
                return null;
            GameObject go = Wiring.NewObject(model, new Type[] { typeof(CarManager) }, null);
            CarManager cm = go.GetComponent<CarManager>();
            cm.carType = CarManager.CAR_TYPE.SPINE;
            cm.CAR_NAME_KOR = "자동차 " + n;
            cm.CAR_NAME_ENG = "Car " + n;
            cm.MAX_SPEED = 6f + n % 5;
            cm.HANDLING = 14f + n % 7 * 3f;
            cm.GAS_MILEAGE = 19f + n % 4 * 6f;
            cm.DEFENSE = 0.05f + n % 3 * 0.1f;
            foreach (string[] c in conditions)
            {
                if (c[0] == model)
                {
                    cm.carPay = CarManager.CAR_PAY.CONDITION;
                    cm.CONDITION_KOR = c[1];
                    cm.CONDITION_ENG = c[2];
                }
            }
            GameObject body = Wiring.NewObject("CarBody", new Type[] { typeof(SkeletonAnimation), typeof(BoxCollider) }, go.transform);
            body.tag = "CarBody";
            Wiring.NewObject("ObstacleChecker", new Type[] { typeof(BoxCollider) }, go.transform);
            Wiring.NewObject("WallChecker", new Type[] { typeof(BoxCollider) }, go.transform);
            GameObject magnet = Wiring.NewObject("Magnet", new Type[] { typeof(SphereCollider) }, go.transform);
            magnet.tag = "Magnet";
            magnet.GetComponent<SphereCollider>().radius = 1f + n % 5;
            return Wiring.Fill(go);
        }
    }
}

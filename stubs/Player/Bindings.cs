// Stand-in for the button bindings that the editor's scenes and prefabs hold (not a Unity API), as a
// table. Each row binds a method of a component in the scene or prefab to the object a user clicks, as
// the inspector does: on a Button's onClick, or on an EventTrigger's pointer down or up entry for held
// buttons. An object the scene does not hold yet is made under the named parent.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Bindings
    {
        private class Binding
        {
            public string Scene;
            public string Path;
            public string Component;
            public string Method;
            public int Argument;
            /// <summary>The pointer entry of a held button; null for a Button's onClick.</summary>
            public EventTriggerType? Pointer;
        }

        private static readonly string[] cheats = new string[]
        {
            "AddCoin", "RemoveCoin", "InitCoin", "InitCar", "CanPurchaseCarUnlock", "AllCarUnlock",
            "DeskFullClear", "DeskStar1Clear", "DeskRewardClear", "TableFullClear", "TableStar1Clear", "TableRewardClear",
            "GroundFullClear", "GroundStar1Clear", "GroundRewardClear", "BeachFullClear", "BeachStar1Clear", "BeachRewardClear",
            "RemoveAD", "InitAD", "AllInit", "Close",
        };

        private static readonly List<Binding> table = build();

        private static List<Binding> build()
        {
            List<Binding> t = new List<Binding>
            {
                click("GameTitle", "langView", "UIManager", "OnChangeLanguage"),
                click("GameTitle", "WebViewCover/WebCloseBtn", "TitleDirector", "OnWebClose"),
                click("GameTitle", "CheatView/Bonus", "TitleDirector", "OnBonus"),
                click("GameTitle", "CheatView/CloudTest", "TitleDirector", "OnCloudTest"),
                click("GameTitle", "CheatView/InitDestLast", "UIManager", "OnInitDestLast"),
                click("GameTitle", "CheatView/InitTableLast", "UIManager", "OnInitTableLast"),
                click("GameTitle", "CheatView/InitGroundLast", "UIManager", "OnInitGroundLast"),
                click("GameTitle", "CheatView/InitBeachLast", "UIManager", "OnInitBeachLast"),
                click("GameStage", "LeftArrow", "StageUIManager", "OnLeftPage"),
                click("GameStage", "RightArrow", "StageUIManager", "OnRightPage"),
                click("GameControl", "pauseBtn", "UIManager", "OnPause"),
                click("GameControl", "skipBtn", "UIManager", "OnSkipClick"),
                click("GameControl", "mapItemManager", "MapItemManager", "OnMapView"),
                click("GameControl", "RewardBtn", "ClearPopupManager", "OnADReward"),
                click("GameControl", "MiniBoxBtn", "ClearPopupManager", "OnMiniBoxOpen"),
                click("GameControl", "stopPopupManager/GoAppBtn", "StopPopupManager", "OnGoApp"),
                click("GameControl", "retirePopupManager/GoAppBtn", "RetirePopupManager", "OnGoApp"),
                click("PracticeGameControl", "skipBtn", "PracticeUIManager", "OnSkipClick"),
                click("PracticeGameControl", "pauseManager/WobBtn", "PracticeUIManager", "OnGoWob"),
                click("MultiGameControl", "EmotionManager/EmotionBtn", "EmotionManager", "SetEmotion"),
                click("MultiGameControl", "uiManager/BannerBtn", "MultiPlayUIManager", "OnBannerConnect"),
                click("GameMultiRobby", "WebBackView/WebCloseBtn", "MultiRobbyDirector", "OnWebClose"),
            };
            foreach (string c in cheats)
                t.Add(click("GameTitle", "CheatView/" + c, "CheatManager", "On" + c, c == "AddCoin" ? 10000 : c == "RemoveCoin" ? 1000 : 0));
            for (int i = 0; i < 21; i++)
                t.Add(click("MultiGameControl", "EmotionManager/EmotionView/Emotion" + (i + 1), "EmotionManager", "OnEmotion", i));
            foreach (string control in new string[] { "GameControl", "MultiGameControl" })
            {
                t.Add(press(control, "controller0", "ControllerManager", "OnLeftDown", EventTriggerType.PointerDown));
                t.Add(press(control, "controller0", "ControllerManager", "OnLeftUp", EventTriggerType.PointerUp));
                t.Add(press(control, "controller1", "ControllerManager", "OnRightDown", EventTriggerType.PointerDown));
                t.Add(press(control, "controller1", "ControllerManager", "OnRightUp", EventTriggerType.PointerUp));
            }
            return t;
        }

        private static Binding click(string scene, string path, string component, string method, int argument = 0)
        {
            Binding b = new Binding();
            b.Scene = scene;
            b.Path = path;
            b.Component = component;
            b.Method = method;
            b.Argument = argument;
            return b;
        }

        private static Binding press(string scene, string path, string component, string method, EventTriggerType pointer)
        {
            Binding b = click(scene, path, component, method);
            b.Pointer = pointer;
            return b;
        }

        /// <summary>Binds the rows of the scene or prefab to the objects under its roots.</summary>
        public static void Apply(string scene, params GameObject[] roots)
        {
            foreach (Binding b in table)
            {
                if (b.Scene != scene)
                    continue;
                GameObject go = find(roots, b.Path);
                UnityEngine.Component target = component(roots, b.Component);
                if (Host.FindMethod(target.GetType(), b.Method) == null)
                    throw new InvalidOperationException(scene + ": no " + b.Method + " on " + b.Component);
                if (b.Pointer == null)
                {
                    (go.GetComponent<Button>() ?? go.AddComponent<Button>()).onClick.AddPersistentCall(target, b.Method, b.Argument);
                    continue;
                }
                EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
                EventTrigger.Entry entry = new EventTrigger.Entry();
                entry.eventID = b.Pointer.Value;
                entry.callback.AddPersistentCall(target, b.Method);
                trigger.triggers.Add(entry);
            }
        }

        /// <summary>The object at the path of names "parent/child" under the roots; a missing child is made under its parent.</summary>
        private static GameObject find(GameObject[] roots, string path)
        {
            string[] names = path.Split('/');
            foreach (GameObject root in roots)
                foreach (Transform t in Wiring.All<Transform>(root))
                    if (Host.IsAt(t, names))
                        return t.gameObject;
            int cut = path.LastIndexOf('/');
            if (cut < 0)
                throw new InvalidOperationException("no object " + path);
            return Wiring.NewObject(path.Substring(cut + 1), new Type[] { typeof(RectTransform) }, find(roots, path.Substring(0, cut)).transform);
        }

        private static UnityEngine.Component component(GameObject[] roots, string typeName)
        {
            foreach (GameObject root in roots)
                foreach (MonoBehaviour mb in Wiring.All<MonoBehaviour>(root))
                    if (mb.GetType().Name == typeName)
                        return mb;
            throw new InvalidOperationException("no component " + typeName);
        }
    }
}

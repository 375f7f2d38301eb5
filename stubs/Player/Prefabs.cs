// Stand-in for the game's Unity prefabs under Resources (not written: no art): the table that builds
// the prefab at a Resources path. Paths it does not hold are art, and Resources gives a blank
// placeholder for them.
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Component;

namespace Player
{
    public static partial class Prefabs
    {
        /// <summary>The prefab with its button bindings.</summary>
        public static GameObject Build(string path)
        {
            GameObject go = build(path);
            if (go != null)
                Bindings.Apply(go.name, go);
            return go;
        }

        private static GameObject build(string path)
        {
            switch (path)
            {
                case "Common/AlertView":
                    return alertView();
                case "Common/Loader":
                    return Wiring.Prefab("Loader", typeof(RectTransform), typeof(LoaderManager));
                case "Common/EffectSoundPool":
                    return Wiring.Prefab("EffectSoundPool", typeof(EffectSoundManager));
                case "GameController/GameControl":
                    return gameControl();
                case "GameController/PracticeGameControl":
                    return practiceGameControl();
                case "GameController/MultiGameControl":
                    return multiGameControl();
                case "SpineAni/Bump/BumpEffect":
                    return Wiring.Prefab("BumpEffect", typeof(SkeletonAnimation));
                case "Item/Coin":
                    return Wiring.Prefab("Coin", typeof(SelvaTec.Obstacle.Coin), typeof(Animator), typeof(BoxCollider));
                default:
                    return path.StartsWith("Car/Car") ? car(path.Substring(4)) : null;
            }
        }

        private static GameObject alertView()
        {
            GameObject go = Wiring.Prefab("AlertView", typeof(RectTransform), typeof(AlertManager));
            AlertManager a = go.GetComponent<AlertManager>();
            Wiring.Under(a.BaseView, a.TitleText, a.MessageText, a.OkBtn, a.CancelBtn, a.ProgressView);
            Wiring.Under(a.OkBtn.gameObject, a.OkText);
            Wiring.Under(a.CancelBtn.gameObject, a.CancelText);
            return go;
        }
    }
}

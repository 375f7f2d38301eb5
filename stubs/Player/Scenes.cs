// Stand-in for the game's Unity scenes (not written: no art or layout): the table of scenes with the
// root objects and components each one has. Every scene has "Main Camera" (tagged MainCamera),
// "UIView" and "UIFrontView"; the serialized fields of each root are wired by Wiring.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        private static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            { "GameIntro", () => { } },
        };

        public static bool Build(string name)
        {
            Action build;
            if (!table.TryGetValue(name, out build))
                return false;
            GameObject cam = Wiring.Root("Main Camera", typeof(Camera));
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            Wiring.Root("UIView", typeof(RectTransform), typeof(Canvas));
            Wiring.Root("UIFrontView", typeof(RectTransform), typeof(Canvas));
            build();
            Wiring.Activate();
            return true;
        }
    }
}

// Stand-in for the game's stage scenes (not written: no level art or layout): each stage scene holds
// GameControlTower and a blank level, StageBase, with the children the directors look up by name,
// the score zones, hazards, coins and, on item stages, tires. Positions are plain: the car starts
// at the origin and drives up toward the target.
using System;
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Obstacle;

namespace Player
{
    public static partial class Scenes
    {
        public const int SingleStageCount = 80;
        public const int MultiStageCount = 6;

        /// <summary>What kind of level a stage scene holds: chosen by its place in its chapter.</summary>
        public enum Layout
        {
            Target,
            Distance,
            Item,
            TimeAttack,
        }

        /// <summary>The multiplayer tracks' looks, as the stage table names them.</summary>
        private static readonly CommonData.STAGE_STYLE[] multiStyles = new CommonData.STAGE_STYLE[]
        {
            CommonData.STAGE_STYLE.DESK, CommonData.STAGE_STYLE.KITCHEN, CommonData.STAGE_STYLE.GROUND,
            CommonData.STAGE_STYLE.BEACH, CommonData.STAGE_STYLE.DESK, CommonData.STAGE_STYLE.GROUND,
        };

        static Scenes()
        {
            for (int i = 1; i <= SingleStageCount; i++)
            {
                int n = i;
                table["Stage" + n] = () => stage((CommonData.STAGE_STYLE)((n - 1) / 20), layoutOf(n));
            }
            table["GameMultiPlay"] = () => stage(CommonData.STAGE_STYLE.DESK, Layout.Target);
            for (int i = 1; i <= MultiStageCount; i++)
            {
                int n = i;
                table["MultiStage" + n] = () => stage(multiStyles[n - 1], n > 4 ? Layout.Distance : Layout.Target);
            }
        }

        /// <summary>Stage 5, 15, ... measure distance; 8, 18, ... collect tires; 9, 19, ... are time attacks.</summary>
        public static Layout layoutOf(int stageNumber)
        {
            switch (stageNumber % 10)
            {
                case 5:
                    return Layout.Distance;
                case 8:
                    return Layout.Item;
                case 9:
                    return Layout.TimeAttack;
                default:
                    return Layout.Target;
            }
        }

        private static GameObject child(string name, Transform parent, Vector3 position, string tag, params Type[] components)
        {
            GameObject go = Wiring.NewObject(name, components, parent);
            go.transform.localPosition = position;
            if (tag != null)
                go.tag = tag;
            return go;
        }

        private static void stage(CommonData.STAGE_STYLE style, Layout layout)
        {
            GameControlTower tower = Wiring.Root("GameControlTower", typeof(GameControlTower)).GetComponent<GameControlTower>();
            tower.stageStyle = style;
            if (layout == Layout.TimeAttack)
            {
                tower.Star3Limit = 20;
                tower.Star2Limit = 30;
                tower.Star1Limit = 40;
            }
            Wiring.Fill(tower.gameObject);
            tower.birdViewCamera.transform.position = new Vector3(0f, 10f, -10f);
            tower.birdViewCamera.orthographicSize = 16f;

            Transform level = Wiring.Root("StageBase").transform;
            child("StartLine", level, Vector3.zero, null, typeof(SpriteRenderer));

            Transform obstacle = child("Obstacle", level, Vector3.zero, null).transform;
            child("Rock", obstacle, new Vector3(3f, 8f, 0f), null, typeof(BoxCollider), typeof(Rigidbody));
            GameObject oil = child("Oil", obstacle, new Vector3(0f, 6f, 0f), null, typeof(Oil));
            child("OilArea", oil.transform, Vector3.zero, "Decelerate", typeof(BoxCollider));
            GameObject water = child("Water", obstacle, new Vector3(-2f, 10f, 0f), null, typeof(Water));
            child("WaterArea", water.transform, Vector3.zero, "Slide", typeof(BoxCollider));
            child("Jump", obstacle, new Vector3(0f, 4f, 0f), "Jump", typeof(BoxCollider));
            child("Hole", obstacle, new Vector3(4f, 14f, 0f), "Hole", typeof(BoxCollider));
            child("StopZone", obstacle, new Vector3(-4f, 12f, 0f), "StopZone", typeof(BoxCollider));
            foreach (Transform t in obstacle)
                Wiring.Fill(t.gameObject);

            Transform coins = child("Coins", level, Vector3.zero, null).transform;
            for (int i = 1; i <= 5; i++)
            {
                GameObject coin = child("Coin" + i, coins, new Vector3(0f, 2f * i, 0f), "Coin", typeof(Coin), typeof(BoxCollider));
                Wiring.Fill(coin);
                coin.GetComponent<Coin>().CoinAni = coin.AddComponent<Animator>();
            }

            Transform target = child("ScoreTarget", level, new Vector3(0f, 20f, 0f), null).transform;
            string targetName = layout == Layout.Distance ? "ScoreLineTarget" : (layout == Layout.Target ? "ScoreZoneTarget" : "ScoreItemTarget");
            child(targetName, target, Vector3.zero, null, typeof(Animator));
            string[] zones = layout == Layout.Target || layout == Layout.Distance
                ? new string[] { "Score100", "Score80", "Score60", "Score20" }
                : new string[] { "HitArea" };
            foreach (string z in zones)
                child(z, level, new Vector3(0f, 20f, 0f), "Score", typeof(BoxCollider));

            Transform anchors = child("CameraAnchor", level, Vector3.zero, null).transform;
            child("Anchor1", anchors, new Vector3(0f, 10f, 0f), null);

            if (layout == Layout.Target && style != CommonData.STAGE_STYLE.DESK)
            {
                Transform pits = child("PitZone", level, Vector3.zero, null).transform;
                child("Pit1", pits, new Vector3(2f, 16f, 0f), "Pit", typeof(SpriteRenderer), typeof(BoxCollider));
            }
            // Only item stages have the Item holder with its tires.
            if (layout == Layout.Item)
            {
                Transform items = child("Item", level, Vector3.zero, null).transform;
                for (int i = 1; i <= 3; i++)
                {
                    GameObject tire = child("Tire" + i, items, new Vector3(-1f + i, 5f * i, 0f), "TIRE", typeof(Tire));
                    Wiring.Fill(tire);
                    tire.GetComponent<Tire>().area.gameObject.AddComponent<BoxCollider>();
                }
            }
        }
    }
}

// Stand-in for the game's multiplayer lobby scene (not written: no art or layout): the lobby
// director with its menus, stage list, car and gold drive, as its inspector would wire them.
using System;
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Director;
using SelvaTec.MultiPlay.UI;
using SelvaTec.MultiPlay.UI.Item;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>The lobby's stage list: the multiplayer stage scenes with their Korean and English names.</summary>
        private static readonly string[][] multiStages = new string[][]
        {
            new string[] { "책상 경주장", "Desk Track" },
            new string[] { "주방 경주장", "Kitchen Track" },
            new string[] { "거리 경주장", "Street Track" },
            new string[] { "해변 경주장", "Beach Track" },
            new string[] { "책상 멀리가기", "Desk Distance" },
            new string[] { "거리 멀리가기", "Street Distance" },
        };

        /// <summary>
        /// The lobby: the sign-in panel shows first; the menu holds the car's stats, the rank points
        /// and the match buttons, each with its label; the stage list holds MultiStage1..6.
        /// </summary>
        private static void multiRobby()
        {
            Wiring.ArrayLengths["RankPointManager.numbers"] = 5;
            MultiRobbyDirector d = director<MultiRobbyDirector>(false);
            fill(d);
            MPRUIManager ui = d.uiManager;
            MPRUISignManager sign = ui.signManager;
            MPRUIMenuManager menu = ui.menuManager;
            share(ref ui.SignTitleText, sign.TitleText);
            share(ref ui.SignMessageText, sign.MessageText);
            share(ref ui.SignInText, sign.SigninBtnText);
            share(ref ui.SignMainText, sign.MainBtnText);
            share(ref ui.LeaderBoardBtn, menu.LeaderBoardBtn);
            Wiring.Under(sign.signinBtn.gameObject, sign.SigninBtnText);
            Wiring.Under(sign.mainBtn.gameObject, sign.MainBtnText);
            Wiring.Under(menu.gameObject, ui.titleText, ui.choiceText, ui.RankMatchTitleText, ui.RankPointText, ui.FriendMatchText,
                ui.abilityManager, ui.rankManager, ui.PracticeBtn, ui.LeaderBoardBtn, ui.AchivementBtn, ui.FaqBtn, ui.carNewObj, ui.joinNewObj);
            Wiring.Under(menu.Rank1on1Btn.gameObject, ui.Rank2PlayText);
            Wiring.Under(menu.Rank4PBtn.gameObject, ui.Rank4PlayText);
            Wiring.Under(menu.FriendCreateBtn.gameObject, ui.FriendCreateText);
            Wiring.Under(menu.FriendJoinBtn.gameObject, ui.FriendJoinText);
            Wiring.Under(ui.PracticeBtn.gameObject, ui.PracticeText);
            Wiring.Under(ui.waitManager.gameObject, ui.waitText);
            menu.gameObject.SetActive(false);
            ui.waitManager.gameObject.SetActive(false);
            ui.WebBackView.SetActive(false);
            d.ReviewManager.gameObject.SetActive(false);
            // The lobby's gold drive never runs here: it starts hidden.
            d.goldDriveManager.gameObject.SetActive(false);

            Transform content = ui.stageManager.contentView.transform;
            for (int i = 0; i < MultiStageCount; i++)
            {
                MPLStageItem item = Wiring.NewObject("MultiStage" + (i + 1), new Type[] { typeof(MPLStageItem) }, content).GetComponent<MPLStageItem>();
                item.SceneName = item.name;
                item.StageNameKor = multiStages[i][0];
                item.StageNameEng = multiStages[i][1];
                item.stageType = i < 4 ? CommonData.STAGE_TYPE.TARGET : CommonData.STAGE_TYPE.DISTANCE;
                Wiring.Fill(item.gameObject);
            }
        }

        /// <summary>Points a second field at the panel's own label or button, as one object the inspector sets twice.</summary>
        private static void share<T>(ref T field, T own) where T : UnityEngine.Component
        {
            UnityEngine.Object.Destroy(field.gameObject);
            field = own;
        }
    }
}

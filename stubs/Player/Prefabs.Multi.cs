// Stand-in for the game's multiplayer race prefab under Resources (not written: no art): the race
// controller that GameControlTower instantiates in a multiplayer game.
using UnityEngine;
using SelvaTec.Director;
using SelvaTec.MultiPlay.UI;
using SelvaTec.MultiPlay.UI.Component;

namespace Player
{
    public static partial class Prefabs
    {
        /// <summary>
        /// The race controller, its UI laid out as panels, with a slot for each of up to four players:
        /// the race view (gauge, steering, timer, distance), the avatars, the ready message and the
        /// results with the friendly points table.
        /// </summary>
        private static GameObject multiGameControl()
        {
            foreach (string f in new string[] { "MultiPlayDirector.picker", "MPUIPlayerAvatarManager.PlayerAvatar", "MPUIPlayerAvatarManager.PlayerAvatarRect",
                "MPUIPlayerAvatarManager.Badges", "MPUIResultManager.itemList", "MPUIResultManager.RPItemList" })
                Wiring.ArrayLengths[f] = 4;
            GameObject go = controller("MultiGameControl", typeof(MultiPlayDirector));
            MultiPlayDirector d = go.GetComponent<MultiPlayDirector>();
            MultiPlayUIManager ui = d.uiManager;
            Wiring.Under(ui.GameView, ui.gaugeManager, ui.controllerManager, ui.startView, ui.TimerView, ui.DistanceDisplayView);
            Wiring.Under(ui.TimerView, ui.playTimeTitle, ui.playTime);
            Wiring.Under(ui.DistanceDisplayView, ui.distanceView);
            Wiring.Under(ui.LapView, ui.lapText);
            MPUIResultManager result = ui.resultManager;
            Wiring.Under(result.resultBody.gameObject, result.RaceResultTitleText, ui.resultRankText, ui.resultNameText, ui.resultDistanceText, ui.resultRankPointText, ui.resultGoldText);
            Wiring.Under(result.resultBody.gameObject, result.itemList);
            foreach (ResultItem item in result.itemList)
                Wiring.Under(item.playTimeView, item.playTime);
            Wiring.Under(result.FriendRankView, result.FriendRankRect);
            Wiring.Under(result.FriendRankRect.gameObject, result.RPResultTitleText);
            Wiring.Under(result.FriendRankRect.gameObject, result.RPItemList);
            Wiring.Under(result.newGameBtn.gameObject, result.NewGameText);
            Wiring.Under(result.lobbyBtn.gameObject, ui.RankLobbyText);
            Wiring.Under(result.friendBtn.gameObject, ui.FriendLobbyText);
            result.gameObject.SetActive(false);
            d.EffectView.SetActive(false);
            return go;
        }
    }
}

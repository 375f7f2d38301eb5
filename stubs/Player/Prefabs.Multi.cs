// Stand-in for the game's multiplayer race prefab under Resources (not written: no art): the race
// controller that GameControlTower instantiates in a multiplayer game.
using UnityEngine;
using SelvaTec.Director;

namespace Player
{
    public static partial class Prefabs
    {
        private static GameObject multiGameControl()
        {
            return controller("MultiGameControl", typeof(MultiPlayDirector));
        }
    }
}

// Stand-in for the game's multiplayer lobby scene (not written: no art or layout): the lobby
// director with its menus, stage list, car and gold drive, as its inspector would wire them.
using UnityEngine;
using SelvaTec.Director;

namespace Player
{
    public static partial class Scenes
    {
        private static void multiRobby()
        {
            MultiRobbyDirector d = director<MultiRobbyDirector>(false);
            fill(d);
        }
    }
}

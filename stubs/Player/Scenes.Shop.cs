// Stand-in for the game's shop scene (not written: no art or layout): the shop director with its
// car list, box and gold drive, as its inspector would wire them.
using UnityEngine;
using SelvaTec.Director;

namespace Player
{
    public static partial class Scenes
    {
        private static void shop()
        {
            ShopDirector d = director<ShopDirector>(false);
            fill(d);
        }
    }
}

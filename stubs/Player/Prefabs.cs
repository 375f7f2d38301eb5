// Stand-in for the game's Unity prefabs under Resources (not written: no art): the table that builds
// the prefab at a Resources path. Paths it does not hold are art, and Resources gives a blank
// placeholder for them.
using UnityEngine;

namespace Player
{
    public static class Prefabs
    {
        public static GameObject Build(string path)
        {
            switch (path)
            {
                default:
                    return null;
            }
        }
    }
}

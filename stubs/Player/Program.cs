// Stand-in for the Unity player's start: reads the settings, starts the game on its first scene and
// runs the typed commands of standard input until "quit" or the end of input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.Read(args);
            Player player = new Player(settings, Console.Out);
            player.Start();
            player.Run(Console.In);
            player.Quit();
            return 0;
        }
    }
}

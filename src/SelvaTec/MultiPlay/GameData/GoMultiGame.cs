/*
 * Holds the name of a stage for a multiplayer game, with nothing else stored.
 */
namespace SelvaTec.MultiPlay.GameData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class GoMultiGame
  {
    public string StageName;

    public GoMultiGame()
    {

    }
  }
}

/*
 * Holds one player's index, id, distance and play time, and whether that player retired or
 * disconnected.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  public class PlayResult
  {
    public int Index;
    public string ID;
    public float Distance;
    public float PlayTime;
    public bool Retired;
    public bool Disconnected;

    public PlayResult()
    {

    }
  }
}

/*
 * Holds a nickname, an avatar path, a car model name and a wait time for one connecting player.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  public class ConnectData
  {
    public string Nick;
    public string AvatarPath;
    public string CarModel;
    public float WaitTime;
    
    public ConnectData()
    {

    }

  }
}

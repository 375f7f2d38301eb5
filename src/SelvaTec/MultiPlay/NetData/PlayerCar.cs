/*
 * Pairs a player code with a scene object, and sets that object's local position or local rotation
 * on request, each one separately.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class PlayerCar
  {
    public string PlayerCode;
    public GameObject GameObject;

    public PlayerCar(string pc, GameObject obj)
    {
      PlayerCode = pc;
      GameObject = obj;
    }

    public void setPosition(Vector3 pos)
    {
      GameObject.transform.localPosition = pos;
    }

    public void setRotation(Quaternion rot)
    {
      GameObject.transform.localRotation = rot;
    }
  }
}

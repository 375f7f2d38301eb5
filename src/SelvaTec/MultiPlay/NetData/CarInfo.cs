/*
 * Captures a car's index, local position, local rotation and a play time as plain floats, and can
 * apply that pose to another object. The constructor reads from a Transform, Position and Rotation
 * rebuild the Unity types, and setCar writes them to an object's local transform.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  public class CarInfo
  {
    public int Index;

    public float PosX;
    public float PosY;
    public float PosZ;

    public float RotX;
    public float RotY;
    public float RotZ;
    public float RotW;

    public float PlayTime;

    public CarInfo()
    {
    }

    public CarInfo(int idx, Transform t, float pt)
    {
      Index = idx;

      PosX = t.localPosition.x;
      PosY = t.localPosition.y;
      PosZ = t.localPosition.z;

      // The four raw quaternion components are stored instead of angles, so Rotation rebuilds the
      // exact rotation.
      RotX = t.localRotation.x;
      RotY = t.localRotation.y;
      RotZ = t.localRotation.z;
      RotW = t.localRotation.w;

      PlayTime = pt;
    }

    public Vector3 Position
    {
      get { return new Vector3(PosX, PosY, PosZ); }
    }

    public Quaternion Rotation
    {
      get { return new Quaternion(RotX, RotY, RotZ, RotW); }
    }

    public void setCar(GameObject obj)
    {
      obj.transform.localPosition = Position;
      obj.transform.localRotation = Rotation;
    }
  }
}

/*
 * initData copies a Transform's local position and local rotation into seven floats, and setData
 * writes them onto another object's local transform.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class CarTransformData
  {
    public float POS_X;
    public float POS_Y;
    public float POS_Z;

    public float ROT_X;
    public float ROT_Y;
    public float ROT_Z;
    public float ROT_W;
    
    public CarTransformData()
    {
    }

    public void initData(Transform tf)
    {
      POS_X = tf.localPosition.x;
      POS_Y = tf.localPosition.y;
      POS_Z = tf.localPosition.z;

      // Quaternion components are stored raw, so setData restores the exact rotation.
      ROT_X = tf.localRotation.x;
      ROT_Y = tf.localRotation.y;
      ROT_Z = tf.localRotation.z;
      ROT_W = tf.localRotation.w;
    }

    public void setData(GameObject o)
    {
      o.transform.localPosition = new Vector3(POS_X, POS_Y, POS_Z);
      o.transform.localRotation = new Quaternion(ROT_X, ROT_Y, ROT_Z, ROT_W);
    }
  }
}

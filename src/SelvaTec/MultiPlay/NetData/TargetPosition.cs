/*
 * Holds a single float position value, with no other data.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class TargetPosition
  {
    public float Position;
    
    public TargetPosition()
    {
    }
  }
}

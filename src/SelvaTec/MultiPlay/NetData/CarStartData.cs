/*
 * Holds two coordinates and a gauge value as floats, with no logic.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class CarStartData
  {
    public float X;
    public float Y;
    public float Gauge;
    
    public CarStartData()
    {
    }
  }
}

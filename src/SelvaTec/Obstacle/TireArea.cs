/*
 * Raises OnTireAreaHitEvent whenever a collider tagged CarBody enters the trigger, and Tire
 * ignores every hit after the first until Init.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;
  using SelvaTec.Common;


  public class TireArea : MonoBehaviour
  {
    public delegate void TireAreaDelegate();

    public event TireAreaDelegate OnTireAreaHitEvent;

    void OnTriggerEnter(Collider col)
    {
      if (col.tag.Equals("CarBody"))
        if (OnTireAreaHitEvent != null)
          OnTireAreaHitEvent();
    }
  }
}

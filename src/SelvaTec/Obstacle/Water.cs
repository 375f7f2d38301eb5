/*
 * Plays the one-shot water_ef animation on track 0, and plays the water sound only when
 * CommonState.EFFECTState is true. It also carries a Direction value.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;
  using SelvaTec.Common;



  public class Water : MonoBehaviour
  {
    public SkeletonAnimation spineAni;
    public AudioSource waterSound;

    public CommonData.DIRECTION Direction;

    public void PlayEffect()
    {
      spineAni.state.SetAnimation (0, "water_ef", false);
      if(CommonState.EFFECTState)
        waterSound.Play();
    }
  }
}

/*
 * Plays the one-shot oil_ef animation on track 0, and plays the oil sound only when
 * CommonState.EFFECTState is true.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;
  using SelvaTec.Common;



  public class Oil : MonoBehaviour
  {
    public SkeletonAnimation spineAni;
    public AudioSource sound;

    public void PlayEffect()
    {
      spineAni.state.SetAnimation(0, "oil_ef", false);
      if(CommonState.EFFECTState)
        sound.Play();
    }
  }
}

/*
 * Runs a tire obstacle that reacts once to a car. TireArea reports the hit, and Tire then plays a
 * sound and the CommonState.TireSpineName animation, raises OnTireEvent and hides itself when that
 * non-looping animation completes. Init re-enables the tire at its start position with Tire_ani_1
 * looping.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;
  using SelvaTec.Common;



  public class Tire : MonoBehaviour
  {
    public delegate void TireDelegate ();
    public event TireDelegate OnTireEvent;

    public SkeletonAnimation ani;

    public AudioSource sound;

    public TireArea area;

    Vector3 initPosition;

    bool isLive = true;

    void State_Complete (Spine.AnimationState state, int trackIndex, int loopCount)
    {
      // The looping Tire_ani_1 also fires Complete at the end of each loop, so it is excluded
      // here.
      if (!ani.AnimationName.Equals("Tire_ani_1"))
      {
        this.gameObject.SetActive(false);
      }
    }

    void Area_OnTireAreaHitEvent()
    {
      if (isLive)
      {
        isLive = false;
        if(CommonState.EFFECTState)
          sound.Play();

        ani.state.SetAnimation(0, CommonState.TireSpineName, false);

        if (OnTireEvent != null)
          OnTireEvent();
      }
    }

    void Start ()
    {
      initPosition = this.gameObject.transform.position;

      area.OnTireAreaHitEvent += Area_OnTireAreaHitEvent;
      ani.state.Complete += State_Complete;

      Init ();
    }

    public void Init()
    {
      this.gameObject.SetActive(true);
      isLive = true;
      this.gameObject.transform.position = initPosition;

      ani.state.SetAnimation(0, "Tire_ani_1", true);   
    }
  }
}

/*
 * Moves a Spine-animated crab between two marker objects using a small state machine. CrapMove
 * picks the pattern, CrapStart picks which Play call sets it off, and CrapTarget holds where the
 * crab is headed or waiting. While isPlay is set and the game is not paused, Update steps the crab
 * toward TargetObj or ReturnObj in local space. Hit modes wait idle until a collider tagged
 * CarBody or Crap enters.
 */
namespace SelvaTec.Obstacle
{
  using System.Collections;
  using System.Collections.Generic;
  using UnityEngine;
  using SelvaTec.Common;
  using SelvaTec.Sound;



  public class CrapManager : MonoBehaviour
  {
    /// <summary>
    /// IDLE_TARGET and IDLE_RETURN mean the crab is waiting for a hit before heading to TargetObj
    /// or ReturnObj. IDLE_RETURN takes the value 2 from its place in the list.
    /// </summary>
    public enum CRAP_TARGET { IDLE = 0, IDLE_TARGET = 1, IDLE_RETURN, TARGET = 3, RETURN = 4 };
    /// <summary>
    /// HOLD stays still, TARGET runs once to TargetObj, REPEAT loops between both markers,
    /// HIT_TARGET runs to TargetObj on a hit, and HIT_REPEAT runs one leg per hit, alternating.
    /// </summary>
    public enum CRAP_MOVE { HOLD = 0, TARGET = 1, REPEAT = 2, HIT_TARGET = 3, HIT_REPEAT = 4 };
    public enum CRAP_START { 
      ALAWAY = 0,
      COUNT_START,
      COUNT_COMPLETE,
      CAR_START
    };

    public SkeletonAnimation CrapAni;
    public CRAP_MOVE CrapMove;
    public CRAP_START CrapStart;
    public float Speed = 2f;
    public float StartDelay;

    CRAP_TARGET CrapTarget;

    public GameObject TargetObj;
    public GameObject ReturnObj;

    public AudioSource CrabMoveSound;

    Vector3 CrapFirstPosition;

    bool isPlay = false;

    void Start()
    {
      CrapFirstPosition = CrapAni.gameObject.transform.localPosition;

      Init();
    }

    IEnumerator PlayDelay()
    { 
      isPlay = false;
      yield return new WaitForSeconds(StartDelay);
      StartMove ();
    }

    public void Play(CRAP_START ct)
    {
      if (ct == CrapStart)
      {
        // The coroutine is started by name because only a coroutine started that way can be
        // stopped by Init's StopCoroutine("PlayDelay").
        if (StartDelay != 0)
          StartCoroutine("PlayDelay");
        else
          StartMove();
      }
    }

    void StartMove()
    {
      // The run animation starts only when Init left the crab headed somewhere, so hit modes stay
      // idle after Play until a trigger sets them off.
      switch (CrapTarget)
      {
        case CRAP_TARGET.TARGET:
        case CRAP_TARGET.RETURN:
          MoveCrab();
          break;
      }

      isPlay = true;
    }

    /// <summary>
    /// Returns the crab to its first local position and sets the state for its move mode. A
    /// delayed start still pending from Play is dropped.
    /// </summary>
    public void Init()
    {
      StopCoroutine("PlayDelay");
      CrapAni.gameObject.transform.localPosition = CrapFirstPosition;
      if (CrapStart == CRAP_START.ALAWAY)
        isPlay = true;
      else
        isPlay = false;
      StopCrab();

      switch (CrapMove)
      {
        case CRAP_MOVE.HOLD:
          CrapTarget = CRAP_TARGET.IDLE;
          isPlay = true;
          break;
        case CRAP_MOVE.TARGET:
        case CRAP_MOVE.REPEAT:
          // Crabs that start at once run immediately. The others begin running in StartMove.
          if (CrapStart == CRAP_START.ALAWAY)
            MoveCrab();

          CrapTarget = CRAP_TARGET.TARGET;
          break;
        case CRAP_MOVE.HIT_TARGET:
        case CRAP_MOVE.HIT_REPEAT:
          StopCrab();
          // Hit modes begin by waiting to head for TargetObj, and the first hit sends them there.
          CrapTarget = CRAP_TARGET.IDLE_TARGET;
          break;
      }
    }

    void Update()
    {
      // IDLE states fall through this switch, so a crab that is idle or not yet started stays
      // where it is.
      if (isPlay && CommonState.PlayState != CommonData.GAME_STATE.PAUSE)
      {
        switch (CrapTarget)
        {
          case CRAP_TARGET.TARGET:
            MoveToTarget();
            break;
          case CRAP_TARGET.RETURN:
            MoveToRetrun();
            break;
        }
      }
    }

    void MoveToTarget()
    {
      Vector3 pos = CrapAni.gameObject.transform.localPosition;
      // MoveTowards caps each step at Speed * deltaTime. At Speed 2 and 60 frames per second, that
      // is about 0.033 units per frame.
      Vector3 goal_pos = Vector3.MoveTowards(pos, TargetObj.transform.localPosition, Speed * Time.deltaTime);
      CrapAni.gameObject.transform.localPosition = goal_pos;

      // Arrival counts within 0.5 units, so the crab turns before reaching the marker exactly.
      // REPEAT keeps running, HIT_REPEAT stops to wait for the next hit, and other modes go IDLE
      // with the default animation.
      if (Vector3.Distance(TargetObj.transform.localPosition, goal_pos) <= 0.5f)
      {
        switch (CrapMove)
        {
          case CRAP_MOVE.REPEAT:
            CrapTarget = CRAP_TARGET.RETURN;
            break;
          case CRAP_MOVE.HIT_REPEAT:
            CrapTarget = CRAP_TARGET.IDLE_RETURN;
            StopCrab();
            break;
          default:
            CrapTarget = CRAP_TARGET.IDLE;
            StopCrab();
            break;
        }
      }
    }

    void MoveToRetrun()
    {
      Vector3 pos = CrapAni.gameObject.transform.localPosition;
      Vector3 goal_pos = Vector3.MoveTowards(pos, ReturnObj.transform.localPosition, Speed * Time.deltaTime);
      CrapAni.gameObject.transform.localPosition = goal_pos;

      if (Vector3.Distance(ReturnObj.transform.localPosition, goal_pos) <= 0.5f)
      {
        switch (CrapMove)
        {
          case CRAP_MOVE.REPEAT:
            CrapTarget = CRAP_TARGET.TARGET;
            break;
          case CRAP_MOVE.HIT_REPEAT:
            CrapTarget = CRAP_TARGET.IDLE_TARGET;
            StopCrab();
            break;
          default:
            CrapTarget = CRAP_TARGET.IDLE;
            StopCrab();
            break;
        }
      }
    }

    void OnTriggerEnter(Collider col)
    {
      // Another crab counts as a hit too, so one crab can set off another.
      if (col.CompareTag ("CarBody") || col.CompareTag ("Crap")) {
        switch (CrapTarget)
        {
          case CRAP_TARGET.IDLE:
          case CRAP_TARGET.IDLE_TARGET:
          case CRAP_TARGET.IDLE_RETURN:
            switch (CrapMove)
            {
              case CRAP_MOVE.HIT_TARGET:
                MoveCrab();
                CrapTarget = CRAP_TARGET.TARGET;
              break;
              case CRAP_MOVE.HIT_REPEAT:
                // HIT_REPEAT picks its leg from the idle state it is in, and leaves plain IDLE
                // unchanged.
                switch (CrapTarget)
                {
                  case CRAP_TARGET.IDLE_TARGET:
                    MoveCrab();
                    CrapTarget = CRAP_TARGET.TARGET;
                  break;
                  case CRAP_TARGET.IDLE_RETURN:
                    MoveCrab();
                    CrapTarget = CRAP_TARGET.RETURN;
                  break;
                }
              break;
            }
          break;
        }
      }

      // For a collider tagged Sora, this object's local z is set 0.01 above or below that
      // collider's local z, depending on whether the crab's world y is higher or lower. Equal
      // heights change nothing.
      if (col.gameObject.CompareTag ("Sora")) {
        float sora_pos = col.gameObject.transform.position.y;
        float my_pos = CrapAni.transform.position.y;

        if (my_pos > sora_pos)
          transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, col.gameObject.transform.localPosition.z + 0.01f);
        else if(my_pos < sora_pos)
          transform.localPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, col.gameObject.transform.localPosition.z - 0.01f);
      }
    }

    void MoveCrab()
    {
      CrapAni.state.SetAnimation(0, "crap_run", true);
    }

    void StopCrab()
    {
      CrapAni.state.SetAnimation (0, "crap_default", true);
    }
  }
}

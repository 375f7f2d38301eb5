/*
 * Drives a pickup coin that can be pulled toward a car and paid out on contact. A Magnet-tagged
 * collider raises OnMagnetEvent while no car is set, and once SetCarPosition supplies a car,
 * Update pulls the coin toward it. A CarBody hit marks the coin paid, sets the pay animation and
 * raises OnPayEvent. When CoinAniManager reports that the running animation is complete, the coin
 * deactivates until Init restores its start pose.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;
  using SelvaTec.Common;

  public class Coin : MonoBehaviour
  {
    public delegate void CoinDelegate(Coin c);
    public delegate void CoinMagnetDelegate(Coin c);

    public event CoinMagnetDelegate OnMagnetEvent;
    public event CoinDelegate OnPayEvent;

    public int RewardCoin = 10;

    public Animator CoinAni;
    public CoinAniManager aniManager;

    Vector3 initPosition;
    Quaternion initRotate;

    GameObject carObj;

    float speed;

    bool isPay;
    bool isLive;

    void Start()
    {
      // The start pose is saved once, before Init runs, so every later Init returns the coin to
      // the same world position and local rotation.
      initPosition = this.transform.position;
      initRotate = this.transform.localRotation;

      aniManager.OnCoinRunningCompleteEvent += AniManager_OnCoinRunningCompleteEvent;

      Init();
    }

    private void AniManager_OnCoinRunningCompleteEvent()
    {
      SetCoinHide();
    }

    void OnCoinPlayComplate()
    {
      SetCoinHide();
    }

    void SetCoinHide()
    {
      isLive = false;
      this.gameObject.SetActive(false);
    }

    public void Init()
    {
      this.transform.position = initPosition;
      this.transform.localRotation = initRotate;
      carObj = null;
      speed = 0f;
      isPay = false;
      this.gameObject.SetActive(true);

      CoinAni.SetInteger("Running", 0);
    }

    public void SetCarPosition(GameObject c)
    {
      carObj = c;
    }

    void Update()
    {
      if (carObj != null)
      {
        // speed grows by 0.1 per second, and Lerp clamps it at 1. After 2 seconds each frame
        // covers a fifth of the remaining gap, and from 10 seconds on the coin sits on the car.
        speed += 0.1f * Time.deltaTime;

        Vector3 c_pos = carObj.transform.position;
        Vector3 goal_pos = Vector3.Lerp(this.transform.position, c_pos, speed);

        this.transform.position = goal_pos;
      }
    }

    void OnTriggerEnter(Collider col)
    {
      if (!isPay)
      {
        if (col.tag.Equals("Magnet"))
        {
          if (carObj == null)
          {
            if (OnMagnetEvent != null) 
              OnMagnetEvent(this);
          }
        }
        else if (col.tag.Equals("CarBody"))
        {
          isPay = true;
          carObj = null;
          CommonState.CoinAniName();
          CoinAni.SetInteger("Running", CommonState.CoinAniIndex);

          if (OnPayEvent != null) 
            OnPayEvent(this);
        }

        if (col.CompareTag ("MainCamera"))
          SetDisplay (true);
      }
    }

    void OnTriggerExit(Collider col)
    {
      if (col.CompareTag ("MainCamera"))
        SetDisplay (false);
    }

    public void SetLive(bool live)
    {
      isLive = live;
    }

    public bool Live 
    {
      get {return isLive;}
    }

    public void SetDisplay(bool isShow)
    {
      if (isShow) {
        if (!isPay)
        {
        }
      }
      else
      {
      }
    }
  }
}

/*
 * Raises OnCoinRunningCompleteEvent when OnRunningComplete is called, and Coin subscribes to that
 * event to hide itself.
 */
namespace SelvaTec.Obstacle
{
  using UnityEngine;

  

  public class CoinAniManager : MonoBehaviour
  {
    public delegate void CoinAniManagerDelegate();

    public event CoinAniManagerDelegate OnCoinRunningCompleteEvent;

    public void OnRunningComplete()
    {
      if (OnCoinRunningCompleteEvent != null)
        OnCoinRunningCompleteEvent();
    }
  }
}

/*
 * Carries one emotion value from CommonData.EMOTION and nothing else.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class CarEmotion
  {
    public CommonData.EMOTION Emotion;

    public CarEmotion()
    {

    }
  }
}

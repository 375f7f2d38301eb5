/*
 * Wraps a target, a play type and a JSON string that JsonUtility builds from any object. This
 * gives callers one message shape to send, and GetData reads the payload back as a type they
 * choose.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  [System.Serializable]
  public class GameMessage
  {
    public CommonNetData.TARGET Target;
    public CommonNetData.PLAY PlayType;
    public string Data {
      get; set; }
    
    public GameMessage()
    {
    }

    public static GameMessage Message(CommonNetData.PLAY dt, object obj)
    {
      // This overload addresses the message to TARGET.ALL.
      return Message(CommonNetData.TARGET.ALL, dt, obj);
    }

    public static GameMessage Message(CommonNetData.TARGET t, CommonNetData.PLAY dt, object obj)
    {
      GameMessage msg = new GameMessage();
      msg.Target = t;
      msg.PlayType = dt;

      // A null object leaves Data null, and GetData then returns default(T).
      if (obj != null)
        msg.Data = JsonUtility.ToJson(obj);

      return msg;
    }

    public void SetData(object obj)
    {
      if (obj != null)
        Data = JsonUtility.ToJson(obj);
    }

    public T GetData<T>()
    {
      if (Data != null && !Data.Equals(string.Empty))
        return JsonUtility.FromJson<T>(Data);

      return default(T);
    }
  }
}

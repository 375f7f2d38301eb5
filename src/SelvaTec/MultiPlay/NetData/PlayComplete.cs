/*
 * Holds a name and a winner string as plain fields, with no logic.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class PlayComplete
  {
    public string Name;
    public string Winner;

    public PlayComplete()
    {

    }
  }
}

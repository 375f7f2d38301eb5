/*
 * Holds a list of stage names, with no other data or logic.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class PlayStage
  {
    public List<string> StageList;

    public PlayStage()
    {

    }
  }
}

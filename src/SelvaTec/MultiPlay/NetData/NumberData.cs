/*
 * Keeps player ids and their host flags in two lists that are filled side by side, so one index
 * gives one player's id and flag.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  public class NumberData
  {
    public List<string> IDList;
    public List<bool> Host;
    public List<string> StageList;

    public NumberData()
    {
      IDList = new List<string>();
      Host = new List<bool>();
    }

    public void AddID(string id, bool isHost)
    {
      IDList.Add(id);
      Host.Add(isHost);
    }
  }
}

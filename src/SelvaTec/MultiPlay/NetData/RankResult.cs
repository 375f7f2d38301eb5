/*
 * Stores a ranking as six parallel lists, one entry per player, which AddPlayer fills together so
 * that one position holds one player's index, id, distance, play time, retired flag and
 * disconnected flag. The list position is the zero-based rank: GetRank returns an id's position,
 * and each getter reads one field at a given position. Each getter falls back to a fixed value
 * when its list is null or the position is past the end.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;


  public class RankResult
  {
    public List<int> PlayerIndex;
    public List<string> PlayerId;
    public List<float> Distance;
    public List<float> PlayTime;
    public List<bool> Retired;
    public List<bool> Disconnected;

    public RankResult()
    {
      PlayerIndex = new List<int>();
      PlayerId = new List<string>();
      Distance = new List<float>();
      PlayTime = new List<float>();
      Retired = new List<bool>();
      Disconnected = new List<bool>();
    }

    public void AddPlayer(int index, string id, float dis, float pt, bool retire, bool disconnect)
    {
      PlayerIndex.Add(index);
      PlayerId.Add(id);
      Distance.Add(dis);
      PlayTime.Add(pt);
      Retired.Add(retire);
      Disconnected.Add(disconnect);
    }

    public int Count
    {
      get {
        int count = 0;

        if (PlayerId != null) 
          count = PlayerId.Count;

        return count;
      }
    }

    public bool IsContain(string id)
    {
      bool is_exist = false;

      if (PlayerId != null)
      {
        int idx = PlayerId.IndexOf(id);
        is_exist = (idx != -1);
      }

      return is_exist;
    }

    public int GetRank(string id)
    {
      // 9999 comes back only when PlayerId is null. An id missing from the list gives -1 from
      // IndexOf, and the first entry gives 0.
      int rank = 9999;

      if (PlayerId != null) {
        rank = PlayerId.IndexOf(id);
      }

      return rank;
    }

    public int GetPlayerIndex(int idx)
    {
      // The fallbacks differ by getter: -1 for index and distance, an empty string for id, 0 for
      // play time and false for both flags.
      int pidx = -1;

      if (PlayerIndex != null && idx < PlayerIndex.Count)
      {
        pidx = PlayerIndex[idx];
      }

      return pidx;
    }

    public string GetPlayerId(int idx)
    {
      string pid = string.Empty;

      if (PlayerId != null && idx < PlayerId.Count)
        pid = PlayerId[idx];

      return pid;
    }

    public float GetDistance(int idx)
    {
      float distance = -1;

      if (Distance != null && idx < Distance.Count)
        distance = Distance[idx];

      return distance;
    }

    public float GetPlayTime(int idx)
    {
      float pt = 0;

      if (PlayTime != null && idx < PlayTime.Count)
        pt = PlayTime[idx];

      return pt;
    }

    public bool GetRetired(int idx)
    {
      bool r = false;

      if (Retired != null && idx < Retired.Count)
        r = Retired[idx];

      return r;
    }

    public bool GetDisconnected(int idx)
    {
      bool d = false;

      if (Disconnected != null && idx < Disconnected.Count)
        d = Disconnected[idx];

      return d;
    }
  }
}

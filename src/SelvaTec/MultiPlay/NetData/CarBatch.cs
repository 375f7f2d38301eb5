/*
 * Collects player id strings in the order they are added, and Count reports how many have been
 * added.
 */
namespace SelvaTec.MultiPlay.NetData
{
  using System.Collections.Generic;
  using UnityEngine;
  using UnityEngine.UI;
  using SelvaTec.Common;



  public class CarBatch
  {
    public List<string> PlayerId;

    public CarBatch()
    {
      PlayerId = new List<string>();
    }

    /// <summary>
    /// Duplicates and nulls are appended as given, with no checks.
    /// </summary>
    public void AddPlayer(string pid)
    {
      PlayerId.Add(pid);
    }

    public int Count
    {
      get { return PlayerId.Count; }
    }
  }
}

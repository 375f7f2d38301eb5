/*
 * Holds one player's row on the result screen; MPUIResultManager.SetRank uses Rank as the index of
 * the row item it fills.
 */
using UnityEngine;

namespace SelvaTec.MultiPlay.GameData {
	public class ResultData {
		public int Index { get; set;}
		public int Rank { get; set;}
		public string NickName { get; set;}
		public Sprite Sprite { get; set;}
		public int RankPoint { get; set;}
		public int Gold { get; set;}
		public float Distance { get; set;}
		public float PlayTime { get; set;}
		public bool Retired { get; set;}  // 중간포기 여부.
		public bool Disconnected { get; set; }  // 접속중단 여부
		public ResultData() {}
	}
}

/*
 * Tracks which players have answered the current round, with ids and answered flags held in
 * parallel lists. Init takes the connected players from NetPlayer, ReadyState clears the flags for
 * a new round, Response sets one, and AllResponse and NoResponse report on them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelvaTec.MultiPlay.GameData {
	public class ReceiveState {
		private List<string> idList;
		private List<bool> stateList;
		public ReceiveState() {
			this.idList = new List<string> ();
			this.stateList = new List<bool> ();
		}

		/// <summary>
		/// Appends without clearing, and copies ids only, so later roster changes in NetPlayer are
		/// not seen here.
		/// </summary>
		public void Init(NetPlayer np) {
			List<NetPlayer.NetPlayerData> npdList = np.GetPlayerDataList ();
			for (int i = 0, iMax = npdList.Count; i < iMax; ++i) {
				NetPlayer.NetPlayerData npd = npdList [i];
				Debug.Log ("NetPlayer 초기화 : " + npd.ID);
				if (!npd.Disconnect) {
					this.idList.Add (npd.ID);
					this.stateList.Add (false);
				}
			}
		}

		public void ReadyState() {
			for (int i = 0, iMax = this.idList.Count; i < iMax; ++i) {
				this.stateList [i] = false;
			}
		}

		public void RemovePlayer(string id) {
			int idx = this.idList.IndexOf (id);
			if (idx != -1) {
				Debug.Log ("사용자 제거..");
				this.idList.RemoveAt (idx);
				this.stateList.RemoveAt (idx);
			}
		}

		/// <summary>
		/// Unknown ids are ignored.
		/// </summary>
		public void Response(string id) {
			int idx = this.idList.IndexOf (id);
			if (idx != -1) {
				this.stateList [idx] = true;
			}
		}

		/// <summary>
		/// An empty list counts as all answered; the loop stops at the first unanswered player.
		/// </summary>
		public bool AllResponse() {
			bool isAll = true;
			for (int i = 0, iMax = this.idList.Count; i < iMax; ++i) {
				Debug.Log ("대기중 : " + this.idList [i] + " / " + this.stateList [i]);
				if (!this.stateList [i]) {
					isAll = false;
					break;
				}
			}
			return isAll;
		}

		public List<string> NoResponse() {
			List<string> list = new List<string> ();
			for (int i = 0, iMax = this.idList.Count; i < iMax; ++i) {
				Debug.Log ("응답자는 : " + this.idList [i] + " / " + this.stateList [i]);
				if (!this.stateList [i]) {
					list.Add (this.idList [i]);
				}
			}
			return list;
		}
	}
}

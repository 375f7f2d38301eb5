/*
 * Fills one row of the match result table from a ResultData: distance, nickname, avatar, rank
 * points and gold. It then shows exactly one of the disconnect marker, the retire marker or the
 * play time. SetData does nothing for null input, and a disconnect takes priority over a retire.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SelvaTec.Common;
using SelvaTec.MultiPlay.GameData;

namespace SelvaTec.MultiPlay.UI.Component {
	public class ResultItem : MonoBehaviour {

		public Text rank;
		public Image avatar;
		public Text nick;
		public Text distance;
		public Text playTime;
		public Text rankPoint;
		public Text gold;
		public GameObject retireView;
		public GameObject disconnectView;
		public GameObject playTimeView;

		public void SetData(ResultData rd) {
			if(rd != null) {
				SetDistance(rd.Distance);
				SetNick(rd.NickName);
				SetAvatar(rd.Sprite);
				SetRankPoint(rd.RankPoint);
				SetGold(rd.Gold);
				// Order matters here: IsDisconnected overwrites distance, rank point and gold with
				// "-", so it has to run after the Set calls above.
				if(rd.Disconnected) {
					IsDisconnected(true);
					IsRetried(false);
					SetPlayTime(false);
				} else if(rd.Retired) {
					IsDisconnected(false);
					IsRetried(true);
					SetPlayTime(false);
				} else {
					IsDisconnected(false);
					IsRetried(false);
					SetPlayTime(rd.PlayTime);
				}
			}
		}

		public void SetAvatar(Sprite p) {
			avatar.sprite = p;
			avatar.SetNativeSize();
		}
		public void SetNick(string n) {
			nick.text = n;
		}
		public void SetDistance(float d) {
			distance.text = string.Format("{0:F3}m",d);
		}

		public void SetPlayTime(bool isShow) {
			this.playTimeView.SetActive(isShow);
		}

		public void SetPlayTime(float p) {
			// Seconds are scaled to milliseconds first. For example, 75.456 s gives TIME 01:15.45,
			// because 456 ms / 10 is 45. Times of an hour or more wrap, because TimeSpan.Minutes
			// leaves out hours.
			TimeSpan t = TimeSpan.FromMilliseconds(p*1000);
			string elapsedTime = string.Format("TIME {0:00}:{1:00}.{2:00}", t.Minutes, t.Seconds, t.Milliseconds / 10);
			playTime.text = elapsedTime;
			SetPlayTime(true);
		}

		public void SetRankPoint(int rp) {
			rankPoint.text = string.Format("+{0}",rp);
		}
		public void SetGold(int g) {
			gold.text = g.ToString();
		}

		public void IsRetried(bool isRetire) {
			retireView.SetActive(isRetire);
		}

		public void IsDisconnected(bool isDisconnect) {
			disconnectView.SetActive(isDisconnect);
			// Turning the marker off does not restore the dashed texts; SetData writes real values
			// before this call.
			if(isDisconnect) {
				this.distance.text = "-";
				this.rankPoint.text = "-";
				this.gold.text = "-";
			}
		}
	}

}

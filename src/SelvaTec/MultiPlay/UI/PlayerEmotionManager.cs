/*
 * Turns a call to OnShowComplete into OnShowCompleteEvent; SpriteLoader listens for it to start
 * its emotion hide timer.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;

namespace SelvaTec.MultiPlay.UI {
	public class PlayerEmotionManager : MonoBehaviour {

		public delegate void PlayerEmotionManagerDelegate();
		public event PlayerEmotionManagerDelegate OnShowCompleteEvent;


		public void OnShowComplete() {
			if(OnShowCompleteEvent != null) {
				OnShowCompleteEvent();
			}
		}
	}
}

/*
 * Shows the stage title panel with a background sprite chosen by the current stage style and the
 * given title text. Hide only deactivates the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;

namespace SelvaTec.MultiPlay.UI {
	public class StageTitleManager : MonoBehaviour {

		public Text title;

		public void Show(string t) {
			Image img = this.GetComponent<Image>();
			string path = string.Empty;

			// Only the DESK, KITCHEN, GROUND and BEACH styles pick a sprite path; any other style
			// leaves it empty.
			switch(SelvaTec.Common.CommonState.StageStyle) {
			case CommonData.STAGE_STYLE.DESK:
				path = "Image/Stage/Desk/stagetitle_back1";
				break;
			case CommonData.STAGE_STYLE.KITCHEN:
				path = "Image/Stage/Kitchen/stagetitle_back2";
				break;
			case CommonData.STAGE_STYLE.GROUND:
				path = "Image/Stage/Ground/stagetitle_back3";
				break;
			case CommonData.STAGE_STYLE.BEACH:
				path = "Image/Stage/Beach/stagetitle_back4";
				break;
			}

			img.sprite = Resources.Load<Sprite>(path);
			img.SetNativeSize();

			this.title.text = t;
			this.gameObject.SetActive(true);
		}

		public void Hide() {
			this.gameObject.SetActive(false);
		}
	}
}

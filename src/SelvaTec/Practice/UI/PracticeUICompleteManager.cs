/*
 * Result panel for a practice run: Init hooks the lobby and continue buttons to its own events and
 * hides the panel, and Show fills in the distance line and activates it. Init subscribes again on
 * each call, so it is meant to run once.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;

namespace SelvaTec.Practice.UI
{
	public class PracticeUICompleteManager : MonoBehaviour
	{
		public UIButton lobbyBtn;
		public UIButton continueBtn;
		public Text distance;

		public delegate void PracticeUICompleteDelegate();
		public event PracticeUICompleteDelegate OnLobbyEvent;
		public event PracticeUICompleteDelegate OnContinueEvent;

		public void Init()
		{
			lobbyBtn.OnClickEvent += LobbyBtn_OnClickEvent;
			continueBtn.OnClickEvent += ContinueBtn_OnClickEvent;
			this.Hide ();
		}

		void ContinueBtn_OnClickEvent ()
		{
			if (OnContinueEvent != null) {
				OnContinueEvent ();
			}
		}

		void LobbyBtn_OnClickEvent ()
		{
			if (OnLobbyEvent != null) {
				OnLobbyEvent ();
			}
		}

		/// <summary>
		/// Example: a distance of 12.345 is shown as the localized label followed by " : 12.3m".
		/// </summary>
		public void Show(float dis){
			distance.text = string.Format (
				"{0} : {1:F1}m",
				CommonLanguage.Instance.Message(CommonLanguage.WORD.PRACTICE_DISTANCE),
				dis);
			this.gameObject.SetActive (true);
		}

		public void Hide()
		{
			this.gameObject.SetActive (false);
		}
	}
}

/*
 * Pause panel for practice: Init hooks the lobby and continue buttons to this class's events and
 * hides the panel, and Show and Hide only toggle its GameObject. PracticeUIManager listens to both
 * events. Init should run once, since each call subscribes again.
 */
using UnityEngine;
using SelvaTec.Component;

namespace SelvaTec.Practice.UI
{
	public class PracticeUIPauseManager : MonoBehaviour
	{
		public UIButton lobbyBtn;
		public UIButton continueBtn;

		public delegate void PracticeUIPauseDelegate();
		public event PracticeUIPauseDelegate OnLobbyEvent;
		public event PracticeUIPauseDelegate OnContinueEvent;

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

		public void Show()
		{
			this.gameObject.SetActive (true);
		}

		public void Hide()
		{
			this.gameObject.SetActive (false);
		}

		void Start () {
			
		}
	}
}

/*
 * Runs one practice stage by driving the practice UI from the phase hooks that the base director
 * calls. Init sets the state to NONE, hides the in-game UI, subscribes to the UI events, loads the
 * game, and starts startProc, which shows the stage title and then moves to INTRO and starts the
 * camera. The distance readout follows the camera during the intro and the car after it. Pause and
 * continue change CommonState.IsPause, carManager and the ad together. The back key chooses its
 * action from the current PlayState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SelvaTec.Common;
using SelvaTec.Game.UI;
using SelvaTec.Player;
using SelvaTec.Practice.UI;

namespace SelvaTec.Director
{
	public class PracticeDirector : GameBaseDirector
	{
		/// <summary>
		/// Used as soon as Init runs, so it must be assigned in the scene, or the first call
		/// throws.
		/// </summary>
		public PracticeUIManager uiManager;

		#region override functions
		protected override void Init()
		{
			CommonState.PlayState = CommonData.GAME_STATE.NONE;
			uiManager.InitForIntro ();
			// initEvent subscribes to every UI event before calling uiManager.Init, so no event
			// raised during setup is lost.
			initEvent ();

			loadGame ();
			StartCoroutine (startProc());
		}

		/// <summary>
		/// Timing: the distance shows at once, the title appears after 0.5s and stays for 1.5s, so
		/// INTRO starts about 2s after Init.
		/// </summary>
		IEnumerator startProc(){
			// During the intro the distance comes from the camera, not the car; Game_Intro keeps
			// updating it the same way.
			float dis = getDistance (mainCam.transform.localPosition);
			uiManager.UpdateDistance (dis);
			yield return new WaitForSeconds (0.5f);
			//튜토리얼 레벨과 다름. 타이틀 표시 // 타이틀 로딩 
			uiManager.ShowTitle (CommonState.StageName);
			yield return new WaitForSeconds (1.5f);
			uiManager.HideTitle ();
			//Intro 설정
			CommonState.PlayState = CommonData.GAME_STATE.INTRO;
			StartCamera (0f);
		}

		void initEvent()
		{
			uiManager.OnDownEvent += UiManager_OnDownEvent;
			uiManager.OnUpEvent += UiManager_OnUpEvent;
			uiManager.OnPauseEvent += UiManager_OnPauseEvent;
			uiManager.OnLobbyEvent += UiManager_OnLobbyEvent;
			uiManager.OnContinueEvent += UiManager_OnContinueEvent;
			uiManager.OnNextStageEvent += UiManager_OnNextStageEvent;
			uiManager.OnSkipEvent += UiManager_OnSkipEvent;
			uiManager.Init ();
		}

		void UiManager_OnSkipEvent ()
		{
			uiManager.SetSkipVisible (false);
			CancelCameraIntro ();
		}

		/// <summary>
		/// Uses the stage from CommonState; when that is null, the current scene is reloaded, so
		/// Continue on the result screen replays it.
		/// </summary>
		void UiManager_OnNextStageEvent ()
		{
			string stageActive = CommonState.GetStage ();
			if (stageActive == null) {
				stageActive = SceneManager.GetActiveScene ().name;
			}//다음으로 가자
			LoadScene (stageActive, true);
		}

		/// <summary>
		/// Reverses the three steps of UiManager_OnPauseEvent, in the same order.
		/// </summary>
		void UiManager_OnContinueEvent ()
		{
			CommonState.IsPause = false;
			carManager.UnPause ();
			HideAd ();
		}

		void UiManager_OnLobbyEvent ()
		{
			GoLobby ();
		}

		void GoLobby(){
			LoadScene (CommonData.SCENE_TYPE.MULTI_ROBBY);
		}

		/// <summary>
		/// IsPause set here is what OnBackKeyEvent reads to decide between pausing and resuming.
		/// </summary>
		void UiManager_OnPauseEvent ()
		{
			CommonState.IsPause = true;
			carManager.Pause ();
			ShowAd ();
		}

		void UiManager_OnUpEvent (ControllerManager.ROTATE r)
		{
			UpdateCarRotate (r, false);
		}

		void UiManager_OnDownEvent (ControllerManager.ROTATE r)
		{
			UpdateCarRotate (r, true);
		}

		protected override void HasAnchor ()
		{
			Debug.Log ("앵커를 보여웡");
			SetBackgroundEffectVisible (false);
			uiManager.SetSkipVisible (true);
		}

		protected override void AnchorMoveComplete ()
		{
			SetBackgroundFadeIn ();
		}


		protected override void Game_Intro ()
		{
			float dis = getDistance (mainCam.transform.localPosition);
			uiManager.UpdateDistance (dis);
		}

		protected override void Game_IntroComplete ()
		{
			uiManager.SetGameViewVisible (true);
			uiManager.SetGoldVisible (true);
			// From here on, the distance is measured from the car's position instead of the
			// camera's.
			float cardis = getDistance (carManager.transform.localPosition);
			uiManager.UpdateDistance (cardis);
		}

		protected override void Game_Play ()
		{
			float cardis = getDistance (carManager.transform.localPosition);
			uiManager.UpdateDistance (cardis);
		}

		protected override void Game_Ready ()
		{
			
			float cardis = getDistance (carManager.transform.localPosition);
			uiManager.UpdateDistance (cardis);
		}

		/// <summary>
		/// SCORE_RESTART puts the car back into its ready run and skips the result screen. Any
		/// other score counts a practice play, switches to RESULT so that the back key leads to the
		/// lobby, and shows the complete panel with the distance.
		/// </summary>
		protected override void Game_Complete ()
		{
			Debug.Log ("완료..? : " + score);
			if (score == CommonData.SCORE.SCORE_RESTART) {
				carManager.RunReay ();
			} else {
				//분석
				PlayerDataManager.Instance.AddPracticePlayCount();

				CommonState.PlayState = CommonData.GAME_STATE.RESULT;
				float dis = getDistance (carManager.transform.position);
				uiManager.ShowComplete (dis);
				ShowAd ();
			}
		}

		protected override void UpdateCoin (int c)
		{
			uiManager.AddCoin (c);
		}

		protected override void UpdateGauge ()
		{
			uiManager.UpdateGauge ();
		}

		protected override void Game_IntroLast ()
		{
			uiManager.SetSkipVisible (false);
		}


		protected override void Game_CountComplete ()
		{
			CommonState.PlayState = CommonData.GAME_STATE.READY;
			uiManager.ShowStart ();
		}

		protected override void CarPlayStart ()
		{
			uiManager.HideStart ();
		}

		protected override void StageType ()
		{
			uiManager.SetController ();
		}

		protected override void Release () 
		{
			CommonState.IsPause = false;
		}

		/// <summary>
		/// The fall sound plays only while effect sound is turned on in CommonState.
		/// </summary>
		protected override void HoleEnter ()
		{
			if (CommonState.EFFECTState) {
				fallSound.Play ();
			}
		}

		/// <summary>
		/// Only an incoming pause in READY or PLAY opens the pause panel, so the title, intro and
		/// result screens are never covered by it.
		/// </summary>
		protected override void OnPause(bool isPause)
		{
			if (isPause) {
				switch (CommonState.PlayState) {
				case CommonData.GAME_STATE.READY:
				case CommonData.GAME_STATE.PLAY:
					uiManager.PauseAction ();
					break;
				}
			}
		}


		/// <summary>
		/// Intro with a camera director: skip the intro. RESULT: go to the lobby. Otherwise: pause
		/// if the pause button is showing and play is not paused, or resume if paused. With the
		/// button hidden and play not paused, nothing happens.
		/// </summary>
		protected override void OnBackKeyEvent()
		{
			if (CommonState.PlayState == CommonData.GAME_STATE.INTRO && PlayCamDirector) {
				uiManager.SetSkipVisible (false);
				CancelCameraIntro ();
			} else if (CommonState.PlayState == CommonData.GAME_STATE.RESULT) {
				GoLobby ();
			} else {
				if (uiManager.IsPauseButtonView && !CommonState.IsPause) {
					uiManager.PauseAction ();
				} else if (CommonState.IsPause) {
					uiManager.UnPauseAction ();
				}
			}
		}
		#endregion
	}
}

/*
 * Gathers the practice HUD and passes its input to the director as events. Controller up and down,
 * the pause button, the pause panel and the complete panel are all routed through this class, and
 * the director's handlers do the game-side work. Init wires the children, hides the pause,
 * complete, title and start views, and fills in the localized text. The director subscribes first
 * and then calls Init.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;
using SelvaTec.Component;
using SelvaTec.Game.UI;
using SelvaTec.MultiPlay.UI;
using SelvaTec.Player;

namespace SelvaTec.Practice.UI
{
	public class PracticeUIManager : MonoBehaviour {
		public GaugeManager gaugeManager;
		public ControllerManager controllerManager;

		public Text distanceDisplay;

		public UIButton pauseBtn;

		public PracticeUIPauseManager pauseManager;
		public PracticeUICompleteManager completeManager;

		public StageTitleManager titleManager;
		public GameObject startView;

		public delegate void PracticeUIDelegate();
		public event PracticeUIDelegate OnPauseEvent;
		public event PracticeUIDelegate OnContinueEvent;
		public event PracticeUIDelegate OnLobbyEvent;
		public event PracticeUIDelegate OnNextStageEvent;
		public event PracticeUIDelegate OnSkipEvent;

		public delegate void PracticeUIRotateDelegate(ControllerManager.ROTATE r);
		public event PracticeUIRotateDelegate OnDownEvent;
		public event PracticeUIRotateDelegate OnUpEvent;

		public GoldManager goldManager;
		public GameObject gameView;
		public GameObject skipBtn;


		[Header("언어")]
		public Text pauseTitleText;
		public Text PauseLobbyText;
		public Text PauseContinueText;
		public Text completeTitleText;
		public Text completeDistanceText;
		public Text CompleteContinueText;
		public Text CompleteLobbyText;
		public Text SkipText;


		/// <summary>
		/// Each call adds the handlers again, so call it once.
		/// </summary>
		public void Init()
		{
			controllerManager.OnUpEvent += ControllerManager_OnUpEvent;
			controllerManager.OnDownEvent += ControllerManager_OnDownEvent;
			pauseBtn.OnClickEvent += PauseBtn_OnClickEvent;

			pauseManager.OnLobbyEvent += PauseManager_OnLobbyEvent;
			pauseManager.OnContinueEvent += PauseManager_OnContinueEvent;

			completeManager.OnLobbyEvent += CompleteManager_OnLobbyEvent;
			completeManager.OnContinueEvent += CompleteManager_OnContinueEvent;

			pauseManager.Init ();
			completeManager.Init ();
			titleManager.Hide ();
			startView.SetActive (false);
			SetLanguage ();
		}

		void SetLanguage(){
			CommonLanguage.Instance.SetText (pauseTitleText, CommonLanguage.WORD.PRACTICE_PAUSE_TITLE);
			CommonLanguage.Instance.SetText (PauseContinueText, CommonLanguage.WORD.GAME_CONTINUE);
			CommonLanguage.Instance.SetText (PauseLobbyText, CommonLanguage.WORD.GAME_LOBBY);
			CommonLanguage.Instance.SetText (completeTitleText, CommonLanguage.WORD.PRACTICE_COMPLETE_TITLE);
			CommonLanguage.Instance.SetText (CompleteContinueText, CommonLanguage.WORD.GAME_CONTINUE);
			CommonLanguage.Instance.SetText (CompleteLobbyText, CommonLanguage.WORD.GAME_LOBBY);
			CommonLanguage.Instance.SetText (SkipText, CommonLanguage.WORD.SKIP);
		}

		/// <summary>
		/// Moves the gold panel vertically and keeps its height. For example, with bottom at -300
		/// and top at -200 (height 100), it becomes -270 to -170, or -125 to -25 when ads are
		/// removed.
		/// </summary>
		void AdjumentIU()
		{
			RectTransform goldRt = goldManager.GetComponent<RectTransform> ();
			float gap = goldRt.offsetMax.y - goldRt.offsetMin.y;
			float trn = -270;
			if (PlayerDataManager.Instance.IsRemoveAD) {
				Debug.Log ("광고제거됨");
				trn = -125;
			}
			goldRt.offsetMin = new Vector2(goldRt.offsetMin.x, trn);
			goldRt.offsetMax = new Vector2(goldRt.offsetMax.x, trn + gap);
		}

		/// <summary>
		/// The complete panel's continue raises OnNextStageEvent, not OnContinueEvent, so the
		/// director loads a stage rather than unpausing.
		/// </summary>
		void CompleteManager_OnContinueEvent ()
		{
			if (OnNextStageEvent != null) {
				OnNextStageEvent ();
			}
		}

		void CompleteManager_OnLobbyEvent ()
		{
			if (OnLobbyEvent != null) {
				OnLobbyEvent ();
			}
		}

		void PauseManager_OnContinueEvent ()
		{
			this.UnPauseAction ();
		}

		/// <summary>
		/// Public so the director's back-key handling can resume; it hides the panel before the
		/// director unpauses the car.
		/// </summary>
		public void UnPauseAction()
		{
			pauseManager.Hide ();
			if (OnContinueEvent != null) {
				OnContinueEvent ();
			}
		}

		void PauseManager_OnLobbyEvent ()
		{
			if (OnLobbyEvent != null) {
				OnLobbyEvent ();
			}
		}

		void PauseBtn_OnClickEvent ()
		{
			PauseAction ();
		}

		/// <summary>
		/// Shows the panel and then raises OnPauseEvent, to which the director responds by setting
		/// IsPause, pausing the car and showing an ad.
		/// </summary>
		public void PauseAction(){
			pauseManager.Show ();
			if (OnPauseEvent != null) {
				OnPauseEvent ();
			}
		}

		void ControllerManager_OnDownEvent (ControllerManager.ROTATE r)
		{
			if (OnDownEvent != null) {
				OnDownEvent (r);
			}
		}

		void ControllerManager_OnUpEvent (ControllerManager.ROTATE r)
		{
			if (OnUpEvent != null) {
				OnUpEvent (r);
			}
		}

		//게이지 갱신
		public void UpdateGauge() {
			gaugeManager.UpdateGauge ();
		}

		/// <summary>
		/// Closes the pause panel in case it was open when the run ended.
		/// </summary>
		public void ShowComplete(float d){
			pauseManager.Hide ();
			completeManager.Show (d);
		}

		public void ShowTitle(string t){
			titleManager.Show (t);
		}

		public void HideTitle()
		{
			titleManager.Hide ();
		}

		/// <summary>
		/// The pause button first appears together with the start view; InitForIntro keeps it
		/// hidden until then.
		/// </summary>
		public void ShowStart(){
			SetPauseVisible (true);
			startView.SetActive (true);
		}

		public void HideStart(){
			startView.SetActive (false);
		}

		public void SetController(){
			controllerManager.SetController ();
		}

		/// <summary>
		/// Example: 3.456 is displayed as "3.5m".
		/// </summary>
		public void UpdateDistance(float d){
			distanceDisplay.text = string.Format ("{0:F1}m", d);
		}

		public void AddCoin(int c){
			goldManager.AddCoin (c);
		}
			
		public void SetSkipVisible(bool isShow){
			Debug.Log ("스킵 처리 : " + isShow);
			skipBtn.SetActive (isShow);
		}
			
		public void SetGameViewVisible(bool isShow){
			gameView.SetActive (isShow);
		}

		public void SetPauseVisible(bool isShow){
			if (isShow) {
				pauseBtn.Show ();
			} else {
				pauseBtn.Hide ();
			}
		}

		/// <summary>
		/// Uses activeSelf, so it reflects the button's own active flag even when a parent is
		/// inactive.
		/// </summary>
		public bool IsPauseButtonView{
			get {
				return pauseBtn.gameObject.activeSelf;
			}
		}

		public void SetGoldVisible(bool isShow)
		{
			if (isShow) {
			} else {
				goldManager.Hide ();
			}
		}

		/// <summary>
		/// Hides the skip button, game view, pause button and gold for the intro. HasAnchor later
		/// shows skip, and Game_IntroComplete shows the game view.
		/// </summary>
		public void InitForIntro()
		{
			SetSkipVisible (false);
			SetGameViewVisible (false);
			SetPauseVisible (false);
			SetGoldVisible (false);
		}

		/// <summary>
		/// Raises OnSkipEvent, which makes the director hide the skip button and cancel the camera
		/// intro.
		/// </summary>
		public void OnSkipClick()
		{
			if (OnSkipEvent != null) {
				OnSkipEvent ();
			}
		}

		public void OnGoWob(){
			CommonUtil.ConnectToWOB ();
		}
	}
}

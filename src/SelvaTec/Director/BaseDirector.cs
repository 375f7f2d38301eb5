/*
 * Base MonoBehaviour that every scene director derives from: Awake builds the shared UI, sound
 * pool and stage background, picks background music, hooks the countdown, then calls FirstRun;
 * Start resets play state, subscribes to invites, hides the banner and calls Init. Subclasses fill
 * in the empty virtual hooks (OnLoadComplete, CountComplete, GameUpdate, OnBackKeyEvent, Release,
 * InviteAlarm, OnPause), which run from Unity callbacks and from the loader and counter events.
 * Scene changes go through LoadScene or BackwardScene, which drop the invite subscription and call
 * Release before leaving.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SelvaTec.Sound;
using SelvaTec.Common;
using SelvaTec.Common.Data;
using SelvaTec.Component;
using SelvaTec.Service;
using SelvaTec.Player;
using SelvaTec.Advertie;

namespace SelvaTec.Director{

	public class BaseDirector : MonoBehaviour{

		public bool UseLoader = true;
		public bool ADBanner = true;
		public bool IsStage = true;
		public bool IsNoSound = false;
		public Camera mainCam;
		public SpriteRenderer[] backgroundEffect;
		public CounterManager countManager;
		public AudioSource countDownSound;
		public AudioSource startSound;
		public AudioSource runZoneSound;
		public AudioSource fallSound;

		/// <summary>
		/// Set only in Awake when UseLoader is true; LoadScene and BackwardScene fall back to
		/// SceneManager when it is null, but GoNextScene calls it directly.
		/// </summary>
		private LoaderManager loaderManager;

		private bool isFirstRun;
		protected int gotCoin;

		protected GameObject startObj;
		protected GameObject targetObj;
		protected GameObject ParkZone;


		void Awake(){
			Application.targetFrameRate = 60;
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			Screen.sleepTimeout = SleepTimeout.NeverSleep;			
			SetScreen ();

			// The alert view always goes under "UIView", which must exist. The loader goes under
			// "UIFrontView" when the scene has one, so it draws above the rest of the UI.
			if(UseLoader){
				GameObject uiView = GameObject.Find("UIView").gameObject;
				GameObject alertObj = (GameObject)Resources.Load("Common/AlertView");
				GameObject tempAlert = Instantiate(alertObj);
				RectTransform alertRect = tempAlert.GetComponent<RectTransform>();
				alertRect.SetParent(uiView.transform, false);

				GameObject loaderObj = (GameObject)Resources.Load("Common/Loader");
				GameObject tempObj = Instantiate(loaderObj);
				RectTransform loaderRec = tempObj.GetComponent<RectTransform> ();


				GameObject uiFrontView = GameObject.Find("UIFrontView");
				if(uiFrontView != null){
					loaderRec.SetParent(uiFrontView.transform, false);
				}else{
					loaderRec.SetParent(uiView.transform, false);					
				}


				GameObject effectObj = (GameObject)Resources.Load("Common/EffectSoundPool");
				Instantiate(effectObj);

				loaderManager = tempObj.GetComponent<LoaderManager>();
				loaderManager.OnLoadCompleteEvent += LoaderManager_OnLoadCompleteEvent;
			}


			// backgroundEffect must hold at least two renderers here, because loadEffect writes
			// indexes 0 and 1. A StageStyle outside the four cases leaves the camera colour and
			// the effect sprites untouched.
			if(IsStage){

				switch (CommonState.StageStyle) {
				case CommonData.STAGE_STYLE.DESK:
					setCameraBackColor (255, 204, 89);
					loadEffect ("Image/Stage/Desk/desk_ef_1");
					break;
				case CommonData.STAGE_STYLE.KITCHEN:
					setCameraBackColor (221, 221, 221);
					loadEffect ("Image/Stage/Kitchen/cook_ef_1");
					break;
				case CommonData.STAGE_STYLE.GROUND:
					setCameraBackColor (229, 186, 130);
					loadEffect ("Image/Stage/Ground/street_ef_1");
					break;
				case CommonData.STAGE_STYLE.BEACH:
					setCameraBackColor (238, 222, 175);
					loadEffect ("Image/Stage/Beach/beach_ef_1");
					break;
				default:
					break;
				}
			}

			if(!IsNoSound){
				if (CommonState.BGMState && SoundManager.Instance != null) {
					if (IsStage) {
						SoundManager.Instance.PlayGameBGM ();
					} else {
						SoundManager.Instance.PlayLobbyBGM ();
					}
				}
			}

			// countManager must be assigned on stage scenes, or this subscription throws before
			// FirstRun runs.
			if(IsStage){
				countManager.OnCompleteEvent += CountManager_OnCompleteEvent;
				countManager.OnCountDownEvent += CountManager_OnCountDownEvent;
			}
			

			// FirstRun runs during Awake, before Start, so subclass setup here comes before the
			// state reset in Start and before Init.
			FirstRun();
		}


		/// <summary>
		/// Runs once per session, guarded by CommonState.SetScreen. Ratios of 2:3, 3:4 and 3:5 keep
		/// the native resolution; exactly 5:8 gets 800x1280 and anything else 720x1280. For
		/// example, 1080x1920 gives 0.5625, matches none, and becomes 720x1280.
		/// </summary>
		private void SetScreen() {

			if (!CommonState.SetScreen) {
				CommonState.SetScreen = true;
				float ratio2x3 = 2f / 3f;
				float ratio3x4 = 0.75f;
				float ratio3x5 = 0.6f;
				float ratio5x8 = 5f / 8f;
				float screenRatio = (float)Screen.width / (float)Screen.height;
				if (screenRatio / ratio2x3 == 1f || screenRatio / ratio3x4 == 1f || screenRatio / ratio3x5 == 1f) {
				} else if (screenRatio / ratio5x8 == 1f) {
					Screen.SetResolution (800, 1280, true);
					Debug.Log ("10:16");
				} else {
					Screen.SetResolution (720, 1280, true);
					Debug.Log ("16:9");
				}
			}
		}
			

		private void CountManager_OnCountDownEvent(){
			if (CommonState.EFFECTState) {
				countDownSound.Play ();
			}
		}


		void LoaderManager_OnLoadCompleteEvent ()
		{
			OnLoadComplete ();
		}

		protected virtual void OnLoadComplete(){

		}

		protected void GoNextScene(){
			loaderManager.GoNextScene ();
		}
						
		/// <summary>
		/// Plays the start sound when effects are on, then hands over to the subclass through
		/// CountComplete.
		/// </summary>
		void CountManager_OnCompleteEvent (){

			if (CommonState.EFFECTState) {
				startSound.Play ();
			}
				
			Debug.Log ("카운팅 완료..");
			CountComplete ();
		}

		protected virtual void CountComplete(){
			
		}
			

		/// <summary>
		/// Each channel is divided by 255. For example, 204 becomes 0.8.
		/// </summary>
		private void setCameraBackColor(float r, float g, float b){

			if (mainCam != null) {
				float red = r / 255.0f;
				float green = g / 255.0f;
				float blue = b / 255.0f;
				mainCam.backgroundColor = new Color (red, green, blue);
			}
		}

		/// <summary>
		/// The same sprite goes to both side renderers; setEffect then places them and hides them
		/// until SetBackgroundEffectVisible(true).
		/// </summary>
		private void loadEffect(string path){
			backgroundEffect [0].sprite = Resources.Load<Sprite> (path);
			backgroundEffect [1].sprite = Resources.Load<Sprite> (path);

			setEffect ();
		}

		protected void SetBackgroundEffectVisible(bool isShow){
			int j = backgroundEffect.Length;
			for (int i = 0; i < j; i++) {
				backgroundEffect [i].gameObject.SetActive (isShow);
			}
		}

		protected void SetBackgroundFadeIn(){
		}

		private IEnumerator backgroundFadeInProc(){
			{
				int i = 0;
				int len = backgroundEffect.Length;
				while (i < len) {
					backgroundEffect [i].color = new Color (1f, 1f, 1f, 0f);
					i++;
				}
			}
			SetBackgroundEffectVisible (true);
			float a = 0f;
			while (a < 0.9f) {
				a = Mathf.Lerp (a, 1f, 0.5f);
				int i = 0;
				int len = backgroundEffect.Length;
				while (i < len) {
					backgroundEffect [i].color = new Color (1f, 1f, 1f, a);
					i++;
				}
				yield return new WaitForSeconds (0.1f); 
			}
			{
				int i = 0;
				int len = backgroundEffect.Length;
				while (i < len) {
					backgroundEffect [i].color = new Color (1f, 1f, 1f, 1f);
					i++;
				}
			}
		}

		/// <summary>
		/// posX is half the visible width minus 2.39, mirrored left and right. With
		/// orthographicSize 9.6 and aspect 0.5625, the visible height is 19.2, the width 10.8 and
		/// posX 5.4 − 2.39 = 3.01.
		/// </summary>
		protected void setEffect(){
			if (mainCam != null) {
				float mDistance = 2 * mainCam.orthographicSize;
				float spreadX = mDistance * Camera.main.aspect;
				float posX = spreadX / 2f - 2.39f;

				backgroundEffect [0].transform.localPosition = new Vector3 (
					-posX, backgroundEffect [0].transform.localPosition.y, backgroundEffect [0].transform.localPosition.z);

				backgroundEffect [1].transform.localPosition = new Vector3 (
					posX, backgroundEffect [1].transform.localPosition.y, backgroundEffect [1].transform.localPosition.z);
			}

			SetBackgroundEffectVisible (false);
		}





		protected virtual void FirstRun(){}

		/// <summary>
		/// Reset happens on every scene start, so a new scene never inherits the previous PlayState
		/// or chapter-clear flag.
		/// </summary>
		void Start (){

			CommonState.PlayState = CommonData.GAME_STATE.NONE;
			CommonState.CHAPTER_CLEAR = false;

			Camera.main.aspect = (float)Screen.width / (float)Screen.height;

			GameServiceManager.Instance.OnInviteNotiEvent += Instance_OnInviteNotiEvent;

            HideAd();
            Init();
		}


		/// <summary>
		/// Starts the coroutine by its string name, so renaming ShakeProc breaks this call without
		/// any compile error.
		/// </summary>
		protected void ShakeCamera(){
			StartCoroutine("ShakeProc");
		}

		/// <summary>
		/// Five steps, 0.02 s apart, alternate the camera 0.1 left and right of its starting local
		/// position. It is restored exactly at the end, so the shake adds no drift.
		/// </summary>
		private IEnumerator ShakeProc(){
			Vector3 p = mainCam.transform.localPosition;

			bool isRight = true;
			for (int i = 0; i < 5; i++) {
				if (isRight) {
					Vector3 np = new Vector3 (p.x - .1f, p.y, p.z);
					mainCam.transform.localPosition = np;
				} else {
					Vector3 np = new Vector3 (p.x + .1f, p.y, p.z);
					mainCam.transform.localPosition = np;
				}
				isRight = !isRight;

				yield return new WaitForSeconds (0.02f);
			}

			mainCam.transform.localPosition = p;
		}




		protected virtual void InviteAlarm(string userName){}



		/// <summary>
		/// Shows a local notification built around the second id, then passes that same id to
		/// InviteAlarm; the first id is not used.
		/// </summary>
		private void Instance_OnInviteNotiEvent (string id1, string id2){
			LocalNotification.SendNotification(1, 0, "미니스톱!", id2+"님이 함께 달리고 싶어하십니다."
				, new Color32(0xff,0x44,0x44,255)
				, true, true, true, "", LocalNotification.NotificationExecuteMode.Inexact);

			InviteAlarm (id2);
		}

		protected virtual void Init(){}



		/// <summary>
		/// The back key is handled even while paused, but GameUpdate runs only while
		/// CommonState.IsPause is false.
		/// </summary>
		void Update (){

			if (Input.GetKeyDown (KeyCode.Escape)) {
				OnBackKeyEvent ();
			}

			if (!CommonState.IsPause) {
				GameUpdate();
			}
		}

		protected virtual void GameUpdate(){}
		protected virtual void GameFixedUpdate(){}
		protected virtual void OnBackKeyEvent(){}



		protected void LoadScene(CommonData.SCENE_TYPE scene){			
			LoadScene (CommonData.SceneName (scene));
		}

		/// <summary>
		/// The invite subscription is released and Release runs before the load starts. useLoaderUI
		/// has an effect only when the loader exists and UseLoader is true; otherwise SceneManager
		/// loads the scene directly.
		/// </summary>
		protected void LoadScene(string sceneName, bool useLoaderUI = true){

			GameServiceManager.Instance.ReleaseInviteNotiEvent ();

			Release ();

			if (loaderManager != null) {
				if (UseLoader) {
					loaderManager.LoadScene (sceneName, useLoaderUI);
				} else {						
					UnityEngine.SceneManagement.SceneManager.LoadScene (sceneName);
				}
			} else {				
				UnityEngine.SceneManagement.SceneManager.LoadScene (sceneName);
			}
		}

		protected void BackwardScene(){
			
			// Does nothing when no previous scene is stored. Otherwise, player data is saved and
			// the invite subscription made in Start is dropped before leaving.
			if (CommonState.OldScene != null && !string.Empty.Equals (CommonState.OldScene)) {
				PlayerDataManager.Instance.Save ();
				GameServiceManager.Instance.ReleaseInviteNotiEvent ();
				Release ();

				if (loaderManager != null) {
					if (UseLoader) {
						loaderManager.LoadScene (CommonState.OldScene, true);
					} else {						
						UnityEngine.SceneManagement.SceneManager.LoadScene (CommonState.OldScene);
					}
				} else {				
					UnityEngine.SceneManagement.SceneManager.LoadScene (CommonState.OldScene);
				}
			}
		}


		/// <summary>
		/// Saves player data on both pause and resume, because Unity calls this with true and
		/// false.
		/// </summary>
		void OnApplicationPause(bool pauseStatus) {

			PlayerDataManager.Instance.Save ();
			OnPause (pauseStatus);
		}

		protected virtual void OnPause(bool isPause){
		}

		/**
		 * 리소스 해제.
		 */ 
		protected virtual void Release(){	
		}


		/**
		 * 배너 노출.
		 */ 
		protected void ShowAd(){			
			// The banner is shown only when ads have not been removed. HideAd below hides it
			// whatever that setting is.
			if (!PlayerDataManager.Instance.IsRemoveAD) {
				AdmobManager.Instance.ShowBanner ();		
			}
		}

		/**
		 * 배너 숨김.
		 */ 
		protected void HideAd(){
			AdmobManager.Instance.HideBanner ();		
		}

		/**
		 * 배너 노출.
		 */ 
		protected void ShowFrontAd(){			
			if (!PlayerDataManager.Instance.IsRemoveAD) {
				AdmobManager.Instance.ShowFrontBanner ();		
			}
		}

		protected void SaveCloud(){
			Debug.Log ("데이터 저장 합니다..");
			CloudData cData = new CloudData ();
			// Takes a fresh CloudData snapshot through LoadData and uploads it under
			// CommonData.CLOUD_NAME.
			GameServiceManager.Instance.SaveToCloud (CommonData.CLOUD_NAME, cData.LoadData ());
		}




		protected void Exit(){
			AlertManager.Instance.Confirm (CommonLanguage.Instance.Message (CommonLanguage.WORD.ALERT_TITLE_CONFIRM), CommonLanguage.Instance.Message (CommonLanguage.WORD.COMMON_EXIT), onExitConfirm);
		}


		/// <summary>
		/// The app quits only when the dialog returns true; a cancel leaves the scene running.
		/// </summary>
		private void onExitConfirm(bool isConfirm){
			if (isConfirm) {				
				Application.Quit ();
			}
		}
	}
}

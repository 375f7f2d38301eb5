/*
 * Acts as the single front for the multiplayer screen. Init subscribes to the controller, result
 * and emotion sub-managers and re-raises their events through this class's own events. It also
 * hides the title, lap, start and emotion views and applies localized texts and sprites. Game flow
 * code then drives the other sub-managers through pass-through methods for avatars, distance,
 * gauge, timer, gold and titles. InitResult switches from the play views to the result screen and
 * picks a ranked or friendly host/client layout by game type. Init must run first, or events from
 * the sub-managers reach no listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelvaTec.Common;
using SelvaTec.Common.Data;
using SelvaTec.Game.UI;
using SelvaTec.MultiPlay.GameData;
using SelvaTec.Player;
using UnityEngine;
using UnityEngine.UI;

namespace SelvaTec.MultiPlay.UI {
	public class MultiPlayUIManager : MonoBehaviour {

		/// <summary>
		/// The result-screen relays each fire only when this class has a subscriber.
		/// </summary>
		public delegate void MultiPlayUIManagerDelegate();
		public event MultiPlayUIManagerDelegate OnNewGameEvent;
		public event MultiPlayUIManagerDelegate OnRobbyEvent;
		public event MultiPlayUIManagerDelegate OnRematchEvent;
		public event MultiPlayUIManagerDelegate OnRewardEvent;

		/// <summary>
		/// Controller press and release are re-raised with the rotation direction unchanged.
		/// </summary>
		public delegate void MultiPlayUIManagerControlDelegate(ControllerManager.ROTATE r);
		public event MultiPlayUIManagerControlDelegate OnControllerDownEvent;
		public event MultiPlayUIManagerControlDelegate OnControllerUpEvent;

		public delegate void MultiPlayUIManagerEmotionDelegate(CommonData.EMOTION emo);
		public event MultiPlayUIManagerEmotionDelegate OnEmotionEvent;

		public GaugeManager gaugeManager;
		public ControllerManager controllerManager;
		public MPUIReadyManager readyManager;
		public MPUIPlayerAvatarManager playerAvatarManager;
		public MPUIResultManager resultManager;
		public StageTitleManager titleManager;
		public GameObject startView;
		public GameObject GameView;
		public GameObject TimerView;
		public GameObject DistanceDisplayView;
		public Text distanceView;
		public Text playTime;
		public Text playTimeTitle;
		public GameObject LapView;
		public Text lapText;
		public SelvaTec.Component.GoldManager goldManager;
		public EmotionManager EmotionManager;

		[Header("언어")]
		public Text resultRankText;		//RANK
		public Text resultNameText;		//NAME
		public Text resultDistanceText;		//DISTANCE
		public Text resultRankPointText;		//RANK POINT
		public Text resultGoldText;			//GOLD
		public Text RankLobbyText;			//Lobby
		public Text FriendLobbyText;		//Lobby

		public Image p1RetireImage;
		public Image p1DisconnectImage;
		public Image p2RetireImage;
		public Image p2DisconnectImage;
		public Image p3RetireImage;
		public Image p3DisconnectImage;
		public Image p4RetireImage;
		public Image p4DisconnectImage;
		/// <summary>
		/// These emotion button images differ by language; SetLanguage loads each one from a
		/// per-language folder.
		/// </summary>
		public Image Emo13;
		public Image Emo14;
		public Image Emo15;
		public Image Emo16;
		public Image Emo17;
		public Image Emo18;
		public Image Emo19;
		public Image Emo20;
		public Image Emo21;

		/// <summary>
		/// Handlers are added with +=, so a second call to Init would attach each one twice and
		/// every relayed event would fire twice.
		/// </summary>
		public void Init() {
			this.controllerManager.OnDownEvent += ControllerManager_OnDownEvent;
			this.controllerManager.OnUpEvent += ControllerManager_OnUpEvent;
			this.resultManager.OnNewGameEvent += ResultManager_OnNewGameEvent;
			this.resultManager.OnRobbyEvent += ResultManager_OnRobbyEvent;
			this.resultManager.OnRematchEvent += ResultManager_OnRematchEvent;
			this.resultManager.OnRewardEvent += ResultManager_OnRewardEvent;
			this.EmotionManager.OnEmotionEvent += EmotionManager_OnEmotionEvent;

			this.EmotionManager.SetEmotionVisible(false);
			this.titleManager.Hide();
			this.LapView.SetActive(false);
			this.startView.SetActive(false);

			SetLanguage();
		}

		/// <summary>
		/// Passes an emotion picked in the emotion panel on to this manager's own listeners.
		/// </summary>
		void EmotionManager_OnEmotionEvent(CommonData.EMOTION emo) {
			if(OnEmotionEvent != null) {
				OnEmotionEvent(emo);
			}
		}

		/// <summary>
		/// Both the label texts and the emotion button sprites follow the current CommonLanguage
		/// setting.
		/// </summary>
		void SetLanguage () {
			CommonLanguage.Instance.SetText(this.resultRankText, CommonLanguage.WORD.MULTI_RESULT_RANK);
			CommonLanguage.Instance.SetText(this.resultNameText, CommonLanguage.WORD.MULTI_RESULT_NAME);
			CommonLanguage.Instance.SetText(this.resultDistanceText, CommonLanguage.WORD.MULTI_RESULT_DISTANCE);
			CommonLanguage.Instance.SetText(this.resultRankPointText, CommonLanguage.WORD.MULTI_RESULT_RANKPOINT);
			CommonLanguage.Instance.SetText(this.resultGoldText, CommonLanguage.WORD.MULTI_RESULT_GOLD);
			CommonLanguage.Instance.SetText(this.RankLobbyText, CommonLanguage.WORD.GAME_LOBBY);
			CommonLanguage.Instance.SetText(this.FriendLobbyText, CommonLanguage.WORD.GAME_LOBBY);

			LoadSprite(this.Emo13, "Image/Multi/Emotion/{0}/Emo13");
			LoadSprite(this.Emo14, "Image/Multi/Emotion/{0}/Emo14");
			LoadSprite(this.Emo15, "Image/Multi/Emotion/{0}/Emo15");
			LoadSprite(this.Emo16, "Image/Multi/Emotion/{0}/Emo16");
			LoadSprite(this.Emo17, "Image/Multi/Emotion/{0}/Emo17");
			LoadSprite(this.Emo18, "Image/Multi/Emotion/{0}/Emo18");
			LoadSprite(this.Emo19, "Image/Multi/Emotion/{0}/Emo19");
			LoadSprite(this.Emo20, "Image/Multi/Emotion/{0}/Emo20");
			LoadSprite(this.Emo21, "Image/Multi/Emotion/{0}/Emo21");
		}

		/// <summary>
		/// The {0} in the path is filled with the language value, which formats as its enum name.
		/// For example, ENG turns Image/Multi/Emotion/{0}/Emo13 into Image/Multi/Emotion/ENG/Emo13.
		/// </summary>
		private void LoadSprite(Image img, string path){
			img.sprite = Resources.Load<Sprite>(string.Format(path,CommonLanguage.Language));
			img.SetNativeSize();
		}

		void AdjumentIU () {
			RectTransform goldRt = this.goldManager.GetComponent<RectTransform>();
			float goldh = goldRt.offsetMax.y - goldRt.offsetMin.y;

			RectTransform playerAvaterRt = this.playerAvatarManager.GetComponent<RectTransform>();
			float playerAvaterh = playerAvaterRt.offsetMax.y - playerAvaterRt.offsetMin.y;

			RectTransform playTimeRt = this.playTime.GetComponent<RectTransform>();
			float playTimeh = playTimeRt.offsetMax.y - playTimeRt.offsetMin.y;

			float posGold = -270f;
			float posPA = -690f;
			float posPT = -235;

			if(PlayerDataManager.Instance.IsRemoveAD) {
				Debug.Log("광고제거됨");
				posGold = -125f;
				posPA = -545f;
				posPT = -85f;
			}

			goldRt.offsetMin = new Vector2(goldRt.offsetMin.x, posGold);
			goldRt.offsetMax = new Vector2(goldRt.offsetMax.x, posGold + goldh);

			playerAvaterRt.offsetMin = new Vector2(playerAvaterRt.offsetMin.x, posPA);
			playerAvaterRt.offsetMax = new Vector2(playerAvaterRt.offsetMax.x, posPA + playerAvaterh);

			playTimeRt.offsetMin = new Vector2(playTimeRt.offsetMin.x, posPT);
			playTimeRt.offsetMax = new Vector2(playTimeRt.offsetMax.x, posPT + playTimeh);
		}

		private void ResultManager_OnRewardEvent() {
		}

		private void ResultManager_OnRematchEvent() {
			if(OnRematchEvent != null) {
				OnRematchEvent();
			}
		}

		private void ResultManager_OnRobbyEvent() {
			if(OnRobbyEvent != null) {
				OnRobbyEvent();
			}
		}

		private void ResultManager_OnNewGameEvent() {
			if(OnNewGameEvent != null) {
				OnNewGameEvent();
			}
		}

		/// <summary>
		/// Only the ready and result panels are hidden first; any other visible panel stays as it
		/// is.
		/// </summary>
		private void ShowUI(BaseMPUIManager ui) {
			HideUI();
			ui.Show();
		}

		private void HideUI() {
			this.readyManager.Hide();
			this.resultManager.Hide();
		}


		private void ControllerManager_OnUpEvent(ControllerManager.ROTATE r) {
			if(OnControllerUpEvent != null) {
				OnControllerUpEvent(r);
			}
		}

		private void ControllerManager_OnDownEvent(ControllerManager.ROTATE r) {
			if(OnControllerDownEvent != null) {
				OnControllerDownEvent(r);
			}
		}

		public void UpdateGauge() {
			this.gaugeManager.UpdateGauge();
		}

		public void ReadyShow(string msg) {
			this.readyManager.Show(msg);
		}

		/// <summary>
		/// Hides both the ready panel and the result panel, not just the ready one.
		/// </summary>
		public void ReadyHide() {
			HideUI();

		}

		/// <summary>
		/// Shows the avatar panel, which also hides the ready and result panels, and then resets
		/// its avatars.
		/// </summary>
		public void InitAvatar() {
			Debug.Log("아바타 초기화..");
			ShowUI(this.playerAvatarManager);
			this.playerAvatarManager.InitAvatar();
		}


		public void SetAvatar(int i, int idx, string path, bool isMe = false) {
			this.playerAvatarManager.SetAvatar(i, idx, path, isMe);
		}

		public void SetDistance(int i, string str) {
			this.playerAvatarManager.SetDistance(i, str);
		}

		public void SetEmotion(int i, CommonData.EMOTION emo) {
			this.playerAvatarManager.SetEmotion(i, emo);
		}

		public void SetDisconnected(int i) {
			this.playerAvatarManager.SetDisconnected(i);
		}
			
		/// <summary>
		/// Sizes the result panel for t players without the other view changes that InitResult
		/// makes.
		/// </summary>
		public void TestInitResult(int t) {
			this.resultManager.Init(t);
		}


		/// <summary>
		/// Turns the play views off and the gold display on, then sizes the result panel for
		/// totalPlayerCount before it picks a layout.
		/// </summary>
		public void InitResult(bool isHost, CommonNetData.GAME g, int totalPlayerCount, int connectPlayerCount) {
			this.startView.SetActive(false);
			this.DistanceDisplayView.SetActive(false);
			this.GameView.SetActive(false);
			this.goldManager.Show();
			this.playTimeTitle.gameObject.SetActive(false);
			this.playTime.gameObject.SetActive(false);
			HideUI();
			this.playerAvatarManager.Hide();
			this.resultManager.Init(totalPlayerCount);
			this.EmotionManager.Hide();

			// Ranked games ignore isHost and connectPlayerCount. A friendly host gets a layout
			// sized by connectPlayerCount, while a client gets a localized wait message instead.
			// Any other game type gets the reset panel but no Show call.
			switch(g) {
			case CommonNetData.GAME.RANK_1ON1:
			case CommonNetData.GAME.RANK_4P:
				ShowRankResult();
				break;
			case CommonNetData.GAME.FRIENDLY:
				if(isHost) {
					ShowFriendResult(true,connectPlayerCount);
				} else {
					ShowFriendResult(false,connectPlayerCount,CommonLanguage.Instance.Message(CommonLanguage.WORD.MULTI_WAIT_HOST));
				}
				break;
			}

		}

		public void ShowRankResult() {
			this.resultManager.ShowRank();
		}

		public void ShowFriendResult(bool isHost, int playerCount, string msg = null) {
			if(isHost) {
				this.resultManager.ShowFriendHost(playerCount);
			} else {
				this.resultManager.ShowFriendClient(msg);
			}
		}


		/// <summary>
		/// Sets rd.Sprite to the picture registered for rd.Index, so the caller's object is
		/// changed. SpriteLoader registers downloaded avatars through CommonState.AddPicture.
		/// </summary>
		public void SetRank(ResultData rd) {
			Sprite p = CommonState.GetPicture(rd.Index);
			rd.Sprite = p;
			this.resultManager.SetRank(rd);
		}


		public void UpdateRPRank(List<RPResultData> list) {
			this.resultManager.UpdateRPRank(list);
		}

		public void setResultMessage(string msg) {
			this.resultManager.setMessage(msg);
		}

		/// <summary>
		/// The lap counter appears only in friendly games; every other game type hides it.
		/// </summary>
		public void ShowTitle(string t) {
			this.titleManager.Show(t);
			if(CommonState.NetGameType == CommonNetData.GAME.FRIENDLY) {
				this.lapText.text = string.Format("LAP - {0}",CommonState.LapCount);
				this.LapView.SetActive(true);
			} else {
				this.LapView.SetActive(false);
			}
		}

		public void HideTitle() {
			this.titleManager.Hide();
			this.LapView.SetActive(false);
		}

		public void ShowStart() {
			this.startView.SetActive(true);
		}

		public void HideStart() {
			this.startView.SetActive(false);
		}



		public void SetController() {
			this.controllerManager.SetController();
		}

		public void UpdateDistance(float d) {
			this.distanceView.text = string.Format("{0:F3}m",d);
		}

		public void InitPlayTime() {
			Debug.Log("시간 초기화");
			// This matches the text UpdatePlayTime shows when no time has elapsed.
			playTime.text = "00:30";
		}

		/// <summary>
		/// Counts down from CommonState.PLAY_TIME and truncates toward zero. For example, with
		/// PLAY_TIME 30 and t 12.7, remainTime is (int)17.3 = 17, the text reads 00:17, and 17 is
		/// returned. When no whole second has yet been lost, the fixed text 00:30 is used instead
		/// of the formatted value.
		/// </summary>
		public int UpdatePlayTime(float t) {
			int remainTime = (int)(CommonState.PLAY_TIME - t);
			if(remainTime == CommonState.PLAY_TIME) {
				playTime.text = "00:30";
			} else {
				playTime.text = string.Format("00:{0:00}", remainTime);
			}
			return remainTime;
		}

		public void AddCoin(int c) {
			this.goldManager.AddCoin(c);
		}

		public void OnBannerConnect() {
			CommonUtil.ConnectToWOB();
		}

		public void SetGoldVisible(bool isShow) {
			if(isShow) {
				this.goldManager.Show();
			} else {
				this.goldManager.Hide();
			}
		}

		public void AddCoinAni(int c) {
			this.goldManager.AddCoinPlay(c,10);
		}

		public bool IsEmotionOpen {
			get {
				return this.EmotionManager.IsEmotionOpen;
			}
		}

		public void SetEmotionVisible(bool isShow) {
			this.EmotionManager.SetEmotionVisible(isShow);
		}

		public void UpdateOrder(int userNumber, int rankIndex, CommonData.Rank rank) {
			this.playerAvatarManager.UpdateOrder(userNumber, rankIndex, rank);
		}
	}
}

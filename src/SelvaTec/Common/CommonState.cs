using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Common.Data;
using SelvaTec.MultiPlay.GameData;

namespace SelvaTec.Common
{
	/// <summary>
	/// State shared between scenes: the saved sound settings, per-launch flags, the round being
	/// played, the ad and review counters and the multiplayer match.
	/// </summary>
	public static class CommonState
	{
		#region Settings
		private const string BGM_STATE = "BGM_STATE";
		private const string EFFECT_STATE = "EFFECT_STATE";
		private const string FIRST_RUN = "FIRST_RUN";
		private const string REVIEW_COMPLETE = "REVIEW_COMPLETE";

		public static bool BGMState = true;
		public static bool EFFECTState = true;

		/// <summary>
		/// Reads the saved sound settings; both are on when nothing is saved yet.
		/// </summary>
		public static void Load()
		{
			BGMState = PlayerPrefs.GetInt(BGM_STATE, 1) == 1;
			EFFECTState = PlayerPrefs.GetInt(EFFECT_STATE, 1) == 1;
		}

		public static void UpdateBGMState()
		{
			BGMState = !BGMState;
			PlayerPrefs.SetInt(BGM_STATE, BGMState ? 1 : 0);
			PlayerPrefs.Save();
		}

		public static void UpdateEffectState()
		{
			EFFECTState = !EFFECTState;
			PlayerPrefs.SetInt(EFFECT_STATE, EFFECTState ? 1 : 0);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Runs after sign-in on the title. On the first run ever, the cloud save is read so a
		/// reinstalled game gets its progress back; the title applies it when it arrives.
		/// </summary>
		public static void FirstRunCheck()
		{
			if (PlayerPrefs.GetInt(FIRST_RUN, 0) == 0)
			{
				PlayerPrefs.SetInt(FIRST_RUN, 1);
				PlayerPrefs.Save();
				SelvaTec.Service.GameServiceManager.Instance.LoadFromCloud(CommonData.CLOUD_NAME);
			}
		}
		#endregion

		#region Launch
		public static bool GamePlayCheck = false;
		public static bool SetScreen = false;
		public static bool IsRelease = false;
		public static string OldScene;
		public static float LoadTime;
		#endregion

		#region Play
		public static CommonData.GAME Game = CommonData.GAME.GAME;
		public static CommonData.GAME_STATE PlayState = CommonData.GAME_STATE.NONE;
		public static bool IsPause = false;
		public static float Gauge = 0f;

		public static string StageName;
		public static CommonData.STAGE_STYLE StageStyle = CommonData.STAGE_STYLE.NONE;
		public static CommonData.STAGE_TYPE StageType = CommonData.STAGE_TYPE.TARGET;
		public static Vector3 MapPosition;
		public static float MapSize;

		public static bool IsTimeAttack = false;
		public static int Star3TimeLimit = 0;
		public static int Star2TimeLimit = 0;
		public static int TotalTime = 0;

		public static CommonData.CAR_MODEL TestCar = CommonData.CAR_MODEL.None;
		public static Data.Stage LoadStage;
		public static int LastPlayStage = -1;
		public static bool CHAPTER_CLEAR = false;
		public static CommonData.ADRewardType adRewardType = CommonData.ADRewardType.NONE;

		public const string TireSpineName = "Tire_ani_2";
		private const int COIN_ANI_COUNT = 3;
		public static int CoinAniIndex = 0;

		/// <summary>
		/// Coins taken one after another run their animations in turn: 1, 2, 3, then 1 again.
		/// </summary>
		public static string CoinAniName()
		{
			CoinAniIndex = CoinAniIndex % COIN_ANI_COUNT + 1;
			return "coin_running_" + CoinAniIndex;
		}
		#endregion

		#region Advertise and review
		private const int STAGE_AD_TERM = 3;
		private const int RETRY_AD_TERM = 5;
		private const int REVIEW_TERM = 5;

		private static int stageCount = 0;
		private static int retryCount = 0;
		private static int reviewCount = 0;

		/// <summary>
		/// True on every third stage start, when a front ad is due.
		/// </summary>
		public static bool StageAdvertie()
		{
			stageCount++;
			return stageCount % STAGE_AD_TERM == 0;
		}

		/// <summary>
		/// True on every fifth retry.
		/// </summary>
		public static bool RetryAdvertie()
		{
			retryCount++;
			return retryCount % RETRY_AD_TERM == 0;
		}

		/// <summary>
		/// True on every fifth ask until the player has gone to review the game.
		/// </summary>
		public static bool Review()
		{
			if (PlayerPrefs.GetInt(REVIEW_COMPLETE, 0) == 1)
				return false;
			reviewCount++;
			return reviewCount % REVIEW_TERM == 0;
		}

		public static void ReviewComplete()
		{
			PlayerPrefs.SetInt(REVIEW_COMPLETE, 1);
			PlayerPrefs.Save();
		}
		#endregion

		#region Multi Play
		public static NetPlayer NetPlayer;
		public static CommonNetData.GAME NetGameType = CommonNetData.GAME.NONE;
		public static CommonNetData.STATE NetState = CommonNetData.STATE.SEARCH;
		public static int NetNumber = 0;
		public static bool IsHost = false;
		public static float SYNC_TIME = 0f;
		public static float WAIT_TIME = 0f;
		public const float PLAY_TIME = 30f;
		public static int LapCount = 0;

		private static List<string> stageList = new List<string>();
		private static readonly Dictionary<int, string> friendNick = new Dictionary<int, string>();
		private static readonly Dictionary<int, int> friendRP = new Dictionary<int, int>();
		private static readonly Dictionary<int, Sprite> pictures = new Dictionary<int, Sprite>();

		public static List<string> StageList
		{
			get { return stageList; }
		}

		public static void SetStageList(List<string> list)
		{
			stageList = list != null ? new List<string>(list) : new List<string>();
		}

		/// <summary>
		/// A stage picked at random from the chosen list, or null when nothing is chosen.
		/// </summary>
		public static string GetStage()
		{
			if (stageList.Count == 0)
				return null;
			return stageList[Random.Range(0, stageList.Count)];
		}

		/// <summary>
		/// A stage of the chosen list for a rematch; a ranked game, with no list, takes a rank
		/// stage.
		/// </summary>
		public static string GetRandomStage()
		{
			return GetStage() ?? GetRankStage();
		}

		/// <summary>
		/// A multiplayer stage of the stage table, at random.
		/// </summary>
		public static string GetRankStage()
		{
			List<string> list = CommonStage.Instance.MultiStageNames;
			return list[Random.Range(0, list.Count)];
		}

		public static void AddFriendPlay(int number, string nick)
		{
			friendNick[number] = nick;
			if (!friendRP.ContainsKey(number))
				friendRP[number] = 0;
		}

		public static void AddFriendRP(int number, int rp)
		{
			int total;
			friendRP.TryGetValue(number, out total);
			friendRP[number] = total + rp;
		}

		/// <summary>
		/// Rank points gathered over the friendly matches, highest first; equal points keep the
		/// player number order.
		/// </summary>
		public static List<RPResultData> FriendRPRank()
		{
			List<RPResultData> list = new List<RPResultData>();
			foreach (KeyValuePair<int, int> pair in friendRP)
			{
				RPResultData rd = new RPResultData();
				rd.Index = pair.Key;
				rd.RP = pair.Value;
				friendNick.TryGetValue(pair.Key, out rd.Nick);
				list.Add(rd);
			}
			list.Sort((a, b) => a.RP != b.RP ? b.RP.CompareTo(a.RP) : a.Index.CompareTo(b.Index));
			return list;
		}

		public static void ClearFriendPlay()
		{
			friendNick.Clear();
			friendRP.Clear();
		}

		public static void AddPicture(int number, Sprite sprite)
		{
			pictures[number] = sprite;
		}

		public static Sprite GetPicture(int number)
		{
			Sprite s;
			pictures.TryGetValue(number, out s);
			return s;
		}

		public static void ClearPicture()
		{
			pictures.Clear();
		}
		#endregion
	}
}

/*
 * Holds one player's saved progress: owned cars with how each was obtained, coins, stage clear
 * counts, play counters, queued bonuses and the achievements already recorded. Counter methods
 * raise a counter and then call AchievementCheck. AchievementCheck reports an achievement to
 * GameServiceManager and records it in achievementList, but only the first time. Some achievements
 * also grant a car: AddRewardAchievement registers the car through SetPurchase and queues the
 * achievement for later display. carModelList and stateList are parallel lists, and every method
 * that changes cars grows or clears them together so their indices match.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using SelvaTec.Common;
using SelvaTec.Stage;
using SelvaTec.Service;

namespace SelvaTec.Player
{
	/// <summary>
	/// Marked Serializable so Unity's serializer saves its public fields. That is why the state
	/// lives in public fields, and why AchievementClear and StageClearCheck rebuild a list found
	/// null on a loaded instance.
	/// </summary>
	[System.Serializable]
	public class PlayerData
	{
		/// <summary>
		/// Records how a single owned car was obtained. SetPurchase sets exactly one flag for a new
		/// car, while the starter and unlock paths set only isFree; IsPurchased is true if any flag
		/// is set.
		/// </summary>
		[Serializable]
			public class PurchaseState
			{
				public bool IsGoldPurchase;
				public bool IsInAppPurchase;
				public bool IsADPurchase;
				public bool IsAchievement;
				public bool isFree;

				public PurchaseState()
				{
				}

				public bool IsPurchased
				{
					get
					{
						return IsGoldPurchase || IsInAppPurchase || IsADPurchase || IsAchievement || isFree;
					}
				}
			}

		/// <summary>
		/// A queued reward holding either a coin amount or a car model, depending on the
		/// constructor used. The other field keeps its default: Coin stays 0 for a car bonus and
		/// Model stays null for a coin bonus.
		/// </summary>
		[System.Serializable]
			public class Bonus
			{
				public CommonData.BONUS_TYPE BonusType;
				public int Coin;
				public string Model;

				public Bonus(int c)
				{
					Coin = c;
					BonusType = CommonData.BONUS_TYPE.COIN;
				}

				public Bonus(string m)
				{
					Model = m;
					BonusType = CommonData.BONUS_TYPE.CAR;
				}
			}

		/// <summary>
		/// Owned model names; the entry at index i pairs with stateList[i], so the two lists must
		/// always be added to and cleared together.
		/// </summary>
		public List<string> carModelList;

		/// <summary>
		/// Purchase states parallel to carModelList. Its Count is the number of owned cars, which
		/// SetPurchase uses for the collection milestones.
		/// </summary>
		public List<PurchaseState> stateList;

		/// <summary>
		/// FIFO queue of pending bonuses: added at the end, taken from index 0 by GetBonus.
		/// </summary>
		public List<Bonus> BonusBox;

		/// <summary>
		/// FIFO queue of achievements that granted a car and have not yet been taken by
		/// GetRewardAchievement.
		/// </summary>
		public List<CommonData.ACHIEVEMENT> RewardAchievementList;

		/// <summary>
		/// Every achievement already reported; AchievementClear checks membership here so each
		/// achievement is reported only once.
		/// </summary>
		public List<CommonData.ACHIEVEMENT> achievementList;

		//스테이지 별 클리어 기록을 위한 변수
		public List<int> StageClear;

		/// <summary>
		/// The currently selected model. The reset paths set it back to Car1.
		/// </summary>
		public string carModel;

		public int rankPoint;

		//모델간 비교 팝업의 소요 코인이 아니라, 현재 내가 가진 코인을 의미합니다.
		//내소유의 코인
		public int coin;

		public int playCount;

		//광고 제거 여부
		public bool RemoveAD;

		public int playTutorialCount;

		public int playPracticeCount;

		public int playGoldDriveCount;

		public int playGameCount;

		public int playRank1on1Count;

		public int playRank4pCount;

		public int playFriendCount;

		public int carIAPCount;

		public int rank1stCount;

		public int rank4thCount;

		public int friend1stCount;

		public int friend4thCount;

		public int extractCount;

		public int RetryCount;

		public int HitCount;

		public int NoneHitClearCount;

		public int WaterCount;

		public int OilCount;

		public int HoleCount;

		public int PullbackCount;

		public int JumpCount;

		public int ClearThreeStarCount;

		public int ClearAllTireCount;

		public int MapItemCount;

		/// <summary>
		/// Starts a new player with one free car, Car1, selected, 60 zeroed stage slots and three
		/// map items. Car1 goes into both parallel lists at index 0.
		/// </summary>
		public PlayerData()
		{
			carModelList = new List<string>();
			stateList = new List<PurchaseState>();
			BonusBox = new List<Bonus>();
			RewardAchievementList = new List<CommonData.ACHIEVEMENT>();
			achievementList = new List<CommonData.ACHIEVEMENT> ();
			StageClear = new List<int> ();

			StageClearCheck (60);

			carModelList.Add("Car1");

			PurchaseState ps = new PurchaseState();
			ps.isFree = true;

			stateList.Add(ps);

			carModel = "Car1";

			MapItemCount = 3;
				}

		/// <summary>
		/// Empties the car lists and both queues. achievementList, StageClear, the counters and
		/// carModel are left as they are, so carModel can name a car that is no longer in the list.
		/// </summary>
		public void Init()
		{
			carModelList.Clear ();
			stateList.Clear ();
			BonusBox.Clear ();
			RewardAchievementList.Clear ();
		}

		/// <summary>
		/// Number of owned cars, which includes the free starter car.
		/// </summary>
		public int CarCount
		{
			get
			{
				return carModelList.Count;
			}
		}

		//각 스테이지 별 완료 횟수 체크( 확장에 용이하도록 함수로 분리하였음 ) ===== start
		public void StageClearCheck(int count)
		{
			// Only pads the list, never shrinks it. Each Add raises Count, so once i passes the
			// old length every later index is added. For example, a saved list of 40 entries with
			// count 60 gets 20 zeros for indices 40 to 59; a count at or below the current length
			// changes nothing.
			if (StageClear == null) 
			{
				StageClear = new List<int> ();
			}

			for (int i = 0; i < count; ++i) 
			{
				if (i >= StageClear.Count) 
				{
					StageClear.Add (0);
				}
			}
		}

		/// <summary>
		/// An index past the end yields 0 instead of throwing. A negative index passes the check
		/// and fails in the list indexer, so stageIdx must be non-negative.
		/// </summary>
		public int GetStageClearCount(int stageIdx)
		{
			int clearCount = 0;

			if (stageIdx < StageClear.Count) 
			{
				clearCount = StageClear [stageIdx];
			}

			return clearCount;
		}

		public void InitStageClearCount(int stageIdx)
		{
			if (stageIdx < StageClear.Count) 
			{
				StageClear [stageIdx] = 0;
			}
		}

		/// <summary>
		/// Raises the clear count of one stage and then checks the milestone tied to that stage
		/// index. An index past the end of StageClear is ignored, so cases 69 and 79 only apply
		/// after StageClearCheck has grown the list beyond 60 entries.
		/// </summary>
		public string AddStageClear(int stageIdx)
		{
			string rewardModel = string.Empty;

			if (stageIdx < StageClear.Count) 
			{
				int clearCnt = StageClear [stageIdx];

				clearCnt++;

				StageClear [stageIdx] = clearCnt;

				switch (stageIdx) 
				{
				// Stage 0 tests clearCnt == 1, so it is checked only on the first clear. The other
				// cases run on every clear but rely on AchievementCheck to act only once.
				case 0:
					if (clearCnt == 1) 
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_74)) 
						{
						}
					}

					break;
				// Every tenth stage index, ending in 9, carries a milestone. Indices 19, 39, 59
				// and 79 also grant a car, and ChapterClear reads those same four achievements.
				case 9:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_79)) 
					{
					}

					break;
				case 19:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_80)) 
					{
						//회색차 획득.
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_80, "Car29");
					}

					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_78)) 
					{
					}
					break;
				case 29:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_84)) 
					{
					}
					break;

				case 39:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_85)) 
					{
						//회색차 획득.
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_85, "Car40");
					}

					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_98)) 
					{
					}

					break;

				case 49:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_86)) 
					{
					}

					break;
				case 59:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_87)) 
					{
						//회색차 획득.
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_87, "Car50");
					}

					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_99)) 
					{
					}
					break;

				case 69:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_102)) 
					{
					}
					break;
				case 79:
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_100)) 
					{
					}

					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_103)) 
					{
						//회색차 획득.
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_103, "Car58");
					}
					break;
				}
			}

			return rewardModel;
		}

		//각 스테이지 별 완료 횟수 체크( 확장에 용이하도록 함수로 분리하였음 ) ===== end

		public bool IsRemoveAD
		{
			get
			{
				return RemoveAD;
			}
		}

		/// <summary>
		/// Both overloads wrap the value in a Bonus of the matching type and append it to the
		/// queue.
		/// </summary>
		public void AddBonus(int coin)
		{
			AddBonusBox (new Bonus (coin));
		}

		public void AddBonus(string model)
		{
			AddBonusBox (new Bonus (model));
		}

		/// <summary>
		/// If BonusBox is null the bonus is silently dropped instead of throwing.
		/// </summary>
		void AddBonusBox(Bonus b)
		{
			if (BonusBox != null) 
			{
				BonusBox.Add (b);
			}
		}

		/// <summary>
		/// Takes the oldest queued bonus, or returns null when the queue is empty; callers must
		/// check for null or test HasBonus first.
		/// </summary>
		public Bonus GetBonus()
		{
			Bonus b = null;

			if (BonusBox.Count != 0) 
			{
				b = BonusBox [0];

				BonusBox.RemoveAt (0);

				Debug.Log ("보너스 잇음.");
			}

			return b;
		}

		public bool HasBonus
		{
			get
			{
				return !(BonusBox.Count == 0);
			}
		}

		public int BonusCount
		{
			get
			{
				return BonusBox.Count;
			}
		}

		/// <summary>
		/// Grants a car first: SetPurchase registers the model with the ACHIEVEMENT flag, or does
		/// nothing if the player already owns it. The achievement is then queued for display. A
		/// null model queues the achievement without granting a car.
		/// </summary>
		public void AddRewardAchievement(CommonData.ACHIEVEMENT achi, string model)
		{
			if (RewardAchievementList != null) 
			{
				if (model != null) 
				{
					SetPurchase (model, CommonData.PurchaseType.ACHIEVEMENT);
				}

				RewardAchievementList.Add (achi);
			}
		}

		/// <summary>
		/// Takes the oldest queued reward achievement, or returns ACHIEVEMENT.NONE when the queue
		/// is empty.
		/// </summary>
		public CommonData.ACHIEVEMENT GetRewardAchievement()
		{
			CommonData.ACHIEVEMENT achi = CommonData.ACHIEVEMENT.NONE;

			if (HasRewardAchievement) 
			{
				achi = RewardAchievementList [0];

				RewardAchievementList.RemoveAt (0);
			}

			return achi;
		}

		public bool HasRewardAchievement
		{
			get
			{
				return !(RewardAchievementList.Count == 0);
			}
		}

		/// <summary>
		/// No bounds check; a negative amount lowers the balance without any floor.
		/// </summary>
		public void AddCoin(int c)
		{
			coin += c;
		}


		/// <summary>
		/// A balance equal to the price passes: with coin 100, c 100 returns true.
		/// </summary>
		public bool PayCheck(int c)
		{
			bool ret = false;

			if (coin >= c) 
			{
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Deducts only after PayCheck passes. A failed payment leaves coin unchanged and returns
		/// false; with coin 100 and c 100 the balance ends at 0.
		/// </summary>
		public bool PayCoin(int c)
		{
			//코인은 충분한가?
			bool ret = PayCheck(c);

			if (ret) 
			{
				coin -= c;

				if (coin < 0) 
				{
					coin = 0;
				}
			}

			return ret;
		}

		/// <summary>
		/// Finds the model's index in carModelList and reads the matching stateList entry, so the
		/// parallel-list invariant must hold. An unknown model returns false.
		/// </summary>
		public bool IsPurchased(string cm)
		{
			bool ret = false;

			int idx = carModelList.IndexOf (cm);

			if (idx != -1) 
			{
				PurchaseState ps = stateList [idx];

				ret = ps.IsPurchased;
			}

			return ret;
		}

		/// <summary>
		/// Only registers models not yet in the list, so a repeated call changes nothing: no flag
		/// update and no milestone re-check. A new model is appended to carModelList, and its state
		/// is appended to stateList at the same index.
		/// </summary>
		public void SetPurchase(string cm, CommonData.PurchaseType pt)
		{
			//만약 등록되지 않아있다면
			int idx = carModelList.IndexOf (cm);

			if (idx == -1) 
			{
				carModelList.Add (cm);

				PurchaseState ps = new PurchaseState();

				switch (pt) 
				{
				case CommonData.PurchaseType.GOLD:
					ps.IsGoldPurchase = true;
					break;
				case CommonData.PurchaseType.IN_APP:
					{
						ps.IsInAppPurchase = true;
						// In-app car purchases have their own counter. Milestones at exactly 1, 5
						// and 10 are reported straight to GameServiceManager and not added to
						// achievementList.
						carIAPCount++;

						switch (carIAPCount) 
						{
							case 1:
								GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_18);
								break;
							case 5:
								GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_19);
								break;
							case 10:
								GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_20);
								break;
						}
					}
					break;
				case CommonData.PurchaseType.AD:
					ps.IsADPurchase = true;
					break;
				case CommonData.PurchaseType.ACHIEVEMENT:
					ps.IsAchievement = true;
					break;	
				}

				stateList.Add (ps);

				// The owned count includes the free starter car. For example, Car1 plus four new
				// cars makes Count 5 and reports ACHIEVEMENT_69. Because the test is exact
				// equality, bulk unlocks that bypass this method never trigger these milestones.
				switch (stateList.Count) 
				{
					case 5:
						GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_69);
						break;
					case 10:
						GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_70);
						break;
					case 20:
						GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_71);
						break;
					case 30:
						GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_72);
						break;
					case 50:
						GameServiceManager.Instance.UpdateAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_73);
						break;
					
				}
			}
		}

		public void SetTutorialPlay()
		{
			if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_01)) {
			}
		}

		public void AddTutorialPlayCount()
		{
			playTutorialCount++;
		}

		/// <summary>
		/// Milestone switches in the counter methods test exact values, which works because each
		/// call raises the counter by exactly one.
		/// </summary>
		public void AddPracticePlayCount()
		{
			playPracticeCount++;

			if (playPracticeCount == 1) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_02)) 
				{

				}
			}
		}

		public void AddRank1on1PlayCount()
		{
			playRank1on1Count++;

			switch(playRank1on1Count)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_03)) 
					{
					}
				}
				break;
			case 10:
				{
					// The car reward sits inside the first-time branch, so Car10 is granted at
					// most once even if the counter passes 10 again after a reset.
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_04)) 
					{
						//하리  (동급 차량 중 최강 차량)
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_04, "Car10");
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_05)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_06)) 
					{
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_07)) {
					}
				}
				break;
			}
		}

		public void AddRank4pPlayCount()
		{
			playRank4pCount++;

			switch(playRank4pCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_08)) 
					{
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_09)) 
					{
						//덕팔이
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_09, "Car19");
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_10)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_11)) 
					{
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_12)) {
					}
				}
				break;
			}
		}

		public void AddFriendPlayCount()
		{
			playFriendCount++;

			switch(playFriendCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_13)) 
					{
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_14)) 
					{
						//비기노이
						AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_14, "Car32");
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_15)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_16)) 
					{
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_17)) {
					}
				}
				break;
			}
		}


		/// <summary>
		/// The else-if ladder checks only the highest threshold reached by the new total. For
		/// example, going from 50 to 600 points checks only ACHIEVEMENT_23 for 500, and the 100 and
		/// 300 milestones are skipped unless a later total falls in their band.
		/// </summary>
		public void AddRankPoint(int rp)
		{
			rankPoint += rp;

			if (rankPoint >= 100000) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_29)) {
				}
			} 
			else if (rankPoint >= 10000) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_28)) {
				}
			} 
			else if (rankPoint >= 5000) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_27)) {
				}
			} 
			else if (rankPoint >= 2000) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_26)) {
				}
			} 
			else if (rankPoint >= 1500) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_25)) {
				}
			} 
			else if (rankPoint >= 1000) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_24)) {
				}
			} 
			else if (rankPoint >= 500) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_23)) {
				}
			} 
			else if (rankPoint >= 300) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_22)) {
				}
			} 
			else if (rankPoint >= 100) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_21)) 
				{
				}
			}
		}

		public void AddRank1stCount()
		{
			rank1stCount++;

			switch(rank1stCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_30)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_31)) {
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_32)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_33)) {
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_34)) {
					}
				}
				break;
			}
		}

		public void AddRank4thCount()
		{
			rank4thCount++;
			switch(rank4thCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_35)) {
					}
				}
				break;
			case 5:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_36)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_37)) {
					}
				}
				break;
			}
		}

		public void AddFriend1stCount()
		{
			friend1stCount++;

			switch(friend1stCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_38)) {
					}
				}
				break;
			case 5:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_39)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_40)) {
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_41)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_42)) {
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_43)) {
					}
				}
				break;
			}
		}

		public void AddFriend4thCount()
		{
			friend4thCount++;
			switch(friend4thCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_44)) {
					}
				}
				break;
			case 5:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_45)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_46)) {
					}
				}
				break;
			}
		}

		public void AddExtractCount()
		{
			extractCount++;

			switch(extractCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_47)) {
					}
				}
				break;
			case 5:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_48)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_49)) {
					}
				}
				break;
			case 30:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_50)) {
					}
				}
				break;
			case 50:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_51)) {
					}
				}
				break;
			case 100:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_52)) {
					}
				}
				break;
			}
		}

		/// <summary>
		/// Same ladder shape as AddRankPoint, on seconds: 4000 seconds reaches the 3600 branch and
		/// checks ACHIEVEMENT_58.
		/// </summary>
		public void GoldDriveTime(float sec)
		{
			if (sec >= 36000.0f) // 10 h
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_60)) 
				{
				}
			} 
			else if (sec >= 10800.0f) // 3시간
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_59)) 
				{
				}
			} 
			else if (sec >= 3600.0f) // 1시간
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_58)) 
				{
				}
			} 
			else if (sec >= 1800.0f)  //30분
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_57)) {
				}
			} 
			else if (sec >= 600.0f) //10분
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_56)) {
				}
			} 
			else if (sec >= 300.0f)  //5분
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_55)) {
				}
			} 
			else if (sec >= 60.0f) //1분
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_54)) 
				{
				}
			}

			// Checked on every call whatever sec is, even below 60.
			if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_53)) {
			}
		}

		//카운트 증가 및 플레이 횟수 체크하여 업적 획득 처리
		public void AddPlayCount()
		{
			playCount++;
			// PlayCountCheck is a separate method that can also be called alone to re-evaluate the
			// current playCount without raising it.
			PlayCountCheck ();
		}

		public void PlayCountCheck()
		{
			switch(playCount)
			{
				case 1:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_61)) {
						}
					}
					break;
				case 5:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_62)) {
						}
					}
					break;
				case 10:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_63)) {
						}
					}
					break;
				case 15:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_64)) {
						}
					}
					break;
				case 20:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_65)) {
						}
					}
					break;
				case 30:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_66)) {
						}
					}
					break;
				case 50:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_67)) {
						}
					}
					break;
				case 100:
					{
						if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_68)) {
						}
					}
					break;
			}
		}

		public void AddRetryCount()
		{
			RetryCount++;

			if (RetryCount == 1) 
			{
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_75);
			}
		}

		public void AddNoneHitClearCount()
		{
			NoneHitClearCount++;

			if (NoneHitClearCount == 1) 
			{
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_95);
			}
		}

		public void AddHitCount()
		{
			HitCount++;
		}

		public void AddWaterCount()
		{
			WaterCount++;

			switch(WaterCount)
			{
			case 1:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_82);
				break;
			case 5:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_83);
				break;
			}
		}

		public void AddOilCount()
		{
			OilCount++;

			switch(OilCount)
			{
			case 1:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_90);
				break;
			case 5:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_91);
				break;
			}
		}

		public void AddHoleCount()
		{
			HoleCount++;

			switch(HoleCount)
			{
			case 1:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_88);
				break;
			case 5:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_89);
				break;
			}
		}

		public void AddJumpCount()
		{
			JumpCount++;

			switch(JumpCount)
			{
			case 1:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_108);
				break;
			case 10:
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_109);
				break;
			}

			Debug.Log ("점프!");
		}

		public void PerfactChecker()
		{
			// Reads PowerCount from the CommonStage singleton instead of this object; 50 or more
			// grants Car54 once.
			int count = CommonStage.Instance.PowerCount;

			if (count >= 50) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_107)) 
				{
					//3s 회색차 획득.
					AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_107, "Car54");
				}
			}
		}	

		public void StarChecker()
		{
			// The three thresholds are independent ifs rather than a ladder, so a count of 200
			// checks both the 120 and 180 milestones and can grant Car51 and Car52 in one call.
			int count = CommonStage.Instance.StarCount;

			if (count >= 120) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_104)) 
				{
					//빨간차 획득.
					AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_104, "Car51");
				}
			}

			if (count >= 180) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_105)) 
				{
					//회색차 획득.
					AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_105, "Car52");
				}
			}

			if (count >= 240) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_106)) 
				{
					//migino
					AddRewardAchievement (CommonData.ACHIEVEMENT.ACHIEVEMENT_106, "Car53");
				}
			}
		}	

		public void AddClearThreeStarCount()
		{
			ClearThreeStarCount++;

			// The milestone values are read from CommonStage.Instance.ClearThreeStarCount.
			switch(CommonStage.Instance.ClearThreeStarCount)
			{
			case 1:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_76)) {
					}
				}
				break;
			case 10:
				{
					if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_77)) {
					}
				}
				break;
			}

			ClearThreeStarCheck();
		}

		/// <summary>
		/// Checks phases 1 to 4 independently, so one call can record several phase achievements.
		/// </summary>
		public void ClearThreeStarCheck()
		{
			if (CommonStage.Instance.ClearPhaseAllThreeStar(1)) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_81)) {
				}
			}

			if (CommonStage.Instance.ClearPhaseAllThreeStar(2)) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_96)) {
				}
			}

			if (CommonStage.Instance.ClearPhaseAllThreeStar(3)) 
			{
				if (!AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_97)) {
				}
			}

			if (CommonStage.Instance.ClearPhaseAllThreeStar(4)) 
			{
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_101);
			}		
		}

		public void AddPullbackCount()
		{
			PullbackCount++;

			switch (PullbackCount) 
			{
				case 1:
					AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_92);
					break;
				case 10:
					AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_93);
					break;
			}
		}
			

		public void AddClearAllTireCount()
		{
			ClearAllTireCount++;

			if (ClearAllTireCount == 1) 
			{
				AchievementCheck (CommonData.ACHIEVEMENT.ACHIEVEMENT_94);
			}
		}

		/// <summary>
		/// Returns true when the achievement was already recorded. Otherwise it reports it, records
		/// it and returns false, so callers put one-time rewards under !AchievementCheck(...).
		/// </summary>
		public bool AchievementCheck(CommonData.ACHIEVEMENT achievement)
		{
			bool ret = true;

			if (!AchievementClear(achievement)) 
			{
				GameServiceManager.Instance.UpdateAchievement (achievement);

				achievementList.Add (achievement);

				ret = false;
			}

			return ret;
		}

		/// <summary>
		/// Rebuilds a null achievementList, for example on loaded data that lacks it, before
		/// testing membership.
		/// </summary>
		bool AchievementClear(CommonData.ACHIEVEMENT achievement)
		{
			bool ret = false;

			if (achievementList == null) 
			{
				achievementList = new List<CommonData.ACHIEVEMENT> ();
			}

			ret = achievementList.Contains (achievement);

			return ret;
		}

		/// <summary>
		/// Resets ownership to the single free Car1 in both parallel lists, matching the
		/// constructor.
		/// </summary>
		public void InitCar()
		{
			carModelList.Clear ();

			carModelList.Add ("Car1");

			carModel = "Car1";

			stateList.Clear ();

			PurchaseState ps = new PurchaseState ();
			ps.isFree = true;

			stateList.Add (ps);
		}

		/// <summary>
		/// Returns to a fresh-player state, clearing achievementList too so every milestone can
		/// fire again. StageClear keeps its length and only its values are zeroed. BonusBox,
		/// playGoldDriveCount values already queued are not cleared here. The call also resets
		/// single-stage data in CommonStage.
		/// </summary>
		public void InitAll()
		{
			InitCar ();

			RewardAchievementList.Clear ();

			achievementList.Clear ();

			for (int i = 0; i < StageClear.Count; ++i) 
			{
				StageClear [i] = 0;
			}

			rankPoint = 0;

			coin = 0;

			playCount = 0;

			RemoveAD = false;

			playTutorialCount = 0;

			playPracticeCount = 0;

			playGoldDriveCount = 0;

			playGameCount  = 0;

			playRank1on1Count  = 0;

			playRank4pCount  = 0;

			playFriendCount = 0;

			carIAPCount = 0;

			rank1stCount = 0;

			rank4thCount = 0;

			friend1stCount = 0;

			friend4thCount = 0;

			extractCount  = 0;

			RetryCount  = 0;

			HitCount  = 0;

			NoneHitClearCount  = 0;

			WaterCount  = 0;

			OilCount  = 0;

			HoleCount  = 0;

			PullbackCount  = 0;

			ClearThreeStarCount  = 0;
		
			ClearAllTireCount  = 0;

			MapItemCount = 3;

			JumpCount = 0;

			CommonStage.Instance.InitAllSingleStage ();
		}

		/// <summary>
		/// Sets the coin balance to zero and leaves everything else as it is.
		/// </summary>
		public void InitCoin()
		{
			coin = 0;
		}

		/// <summary>
		/// Forgets recorded achievements, if the list exists, so milestone rewards can be granted
		/// again.
		/// </summary>
		public void InitAchievement()
		{
			if (achievementList != null) 
			{
				achievementList.Clear ();
			}
		}

		/// <summary>
		/// Replaces ownership with Car1 through Car58, each marked free, in matching list order. It
		/// bypasses SetPurchase, so no collection or in-app milestones are checked.
		/// </summary>
		public void CarAllUnlock()
		{
			carModelList.Clear ();

			carModel = "Car1";

			stateList.Clear ();

			for (int i = 1; i <= 58; ++i) 
			{
				carModelList.Add (string.Format("Car{0}", i));

				PurchaseState ps = new PurchaseState ();
				ps.isFree = true;

				stateList.Add (ps);
			}
		}

		/// <summary>
		/// Replaces ownership with the keys of CommonCarManager's PurchaseList, each marked free,
		/// in the dictionary's enumeration order. If that list is null, both car lists end up empty
		/// while carModel still names Car1.
		/// </summary>
		public void CarPurchaseUnlock()
		{
			carModelList.Clear ();

			carModel = "Car1";

			stateList.Clear ();

			Dictionary<string, int> lst = CommonCarManager.Instance.PurchaseList;

			if (lst != null) 
			{
				foreach (string key in lst.Keys)
				{
					carModelList.Add (key);

					PurchaseState ps = new PurchaseState ();
					ps.isFree = true;

					stateList.Add (ps);
				}
			}
		}

		/// <summary>
		/// A chapter counts as cleared once the car-granting achievement of its last stage is
		/// recorded: stage index 19 for DESK, 39 for KITCHEN, 59 for GROUND and 79 for BEACH. Any
		/// other style returns false.
		/// </summary>
		public bool ChapterClear(CommonData.STAGE_STYLE stage)
		{
			bool ret = false;

			switch (stage) 
			{
			case CommonData.STAGE_STYLE.DESK:
				ret = AchievementClear(CommonData.ACHIEVEMENT.ACHIEVEMENT_80);
				break;
			case CommonData.STAGE_STYLE.KITCHEN:
				ret = AchievementClear(CommonData.ACHIEVEMENT.ACHIEVEMENT_85);
				break;
			case CommonData.STAGE_STYLE.GROUND:
				ret = AchievementClear(CommonData.ACHIEVEMENT.ACHIEVEMENT_87);
				break;
			case CommonData.STAGE_STYLE.BEACH:
				ret = AchievementClear(CommonData.ACHIEVEMENT.ACHIEVEMENT_103);
				break;
			}

			return ret;
		}
	}
}

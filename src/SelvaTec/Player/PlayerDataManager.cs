/*
 * Keeps one PlayerData record for the app behind a singleton that is created on first access. On
 * creation it loads the record from PlayerPrefs as JSON under a fixed key, or starts a new record
 * when none is stored, and then runs the stage-clear check. Most members pass straight through to
 * PlayerData. Only AddCoin, SetPurchase, Clear, UsedMapItem and InitMapItemCount save at once;
 * every other change lives in memory until Save is called. The record can also be exported as JSON
 * or bytes and replaced from JSON.
 */
using System;
using UnityEngine;
using SelvaTec.Common;

namespace SelvaTec.Player
{
	public class PlayerDataManager
	{
		/// <summary>
		/// PlayerPrefs key for the JSON record; under a different key, existing saves would read as
		/// empty and a new PlayerData would be created.
		/// </summary>
		const string SAVE_CODE = "PLAYER_DATA";
		static PlayerDataManager _instance;

		PlayerData playerData;

		/// <summary>
		/// Private so that Instance is the only way in. An empty stored string means nothing was
		/// saved, which yields a new PlayerData.
		/// </summary>
		private PlayerDataManager()
		{
			string dataString = PlayerPrefs.GetString (SAVE_CODE, string.Empty);
			if (dataString.Equals (string.Empty)) {
				playerData = new PlayerData ();
			} else {
				playerData = JsonUtility.FromJson<PlayerData> (dataString);
			}

			// Runs on every load, including for a new record, with the current number of single
			// stages.
			playerData.StageClearCheck (CommonStage.Instance.GetSingleStageCount);
		}

		/// <summary>
		/// The first access reads PlayerPrefs and touches CommonStage.Instance, so it needs both to
		/// be usable at that point.
		/// </summary>
		public static PlayerDataManager Instance {
			get {
				if (_instance == null) {
					_instance = new PlayerDataManager ();
				}
				return _instance;
			}
		}

		public string CarModel { 
			get {
				// Data saved without a car model (read back as empty) falls back to "Car1".
				return string.IsNullOrEmpty (playerData.carModel) ? "Car1" : playerData.carModel;
			}
			set {
				playerData.carModel = value;
			}
		}

		/// <summary>
		/// Reads IsRemoveAD but writes RemoveAD on PlayerData, and it does not save.
		/// </summary>
		public bool IsRemoveAD{ 
			get{
				return playerData.IsRemoveAD;
			}
			set{
				playerData.RemoveAD = value;
			}
		}

		public int CarCount {
			get {
				return playerData.CarCount;
			}
		}

		public int Coin {
			get {
				return playerData.coin;
			}
			set {
				playerData.coin = value;
			}
		}

		/// <summary>
		/// Saves right away; AddCoinWithOutSave below makes the same change and leaves saving to
		/// the caller.
		/// </summary>
		public void AddCoin(int c){
			playerData.AddCoin (c);
			this.Save ();
		}

		public void AddCoinWithOutSave(int c){
			playerData.AddCoin (c);
		}

		public bool PayCheck(int c){
			return playerData.PayCheck (c);
		}

		/// <summary>
		/// The result comes from PlayerData; no Save is made here, even when coins were spent.
		/// </summary>
		public bool PayCoin(int c){
			return playerData.PayCoin (c);
		}

		public bool IsPurchased(string carModel){
			return playerData.IsPurchased (carModel);
		}

		public void SetPurchase(string carModel, CommonData.PurchaseType pt){
			playerData.SetPurchase (carModel, pt);
			this.Save ();
		}

		public void SetTutorialPlay(){
			playerData.SetTutorialPlay ();
		}

		public void AddTutorialPlayCount(){
			playerData.AddTutorialPlayCount ();
		}

		public void AddPracticePlayCount(){
			playerData.AddPracticePlayCount ();
		}

		public void AddRank1on1PlayCount(){
			playerData.AddRank1on1PlayCount ();
		}

		public void AddRank4pPlayCount(){
			playerData.AddRank4pPlayCount ();
		}

		public void AddFriendPlayCount(){
			playerData.AddFriendPlayCount ();
		}

		//유저랭크
		public int RankPoint{
			get{
				return playerData.rankPoint;
			}
		}

		public void AddRankPoint(int rp){
			playerData.AddRankPoint (rp);
		}

		public void AddRank1stCount(){
			playerData.AddRank1stCount ();
		}

		public void AddRank4thCount(){
			playerData.AddRank4thCount ();
		}

		public void AddFriend1stCount(){
			playerData.AddFriend1stCount ();
		}

		public void AddFriend4thCount(){
			playerData.AddFriend4thCount ();
		}

		public void AddExtractCount(){
			playerData.AddExtractCount ();
		}

		public void GoldDriveTime(float sec){
			playerData.GoldDriveTime (sec);
		}


		public int PlayCount{
			get{
				return playerData.playCount;
			}
		}

		public void AddPlayCount(){
			playerData.AddPlayCount ();
		}

		public void PlayCountCheck(){
			if (playerData != null) {
				playerData.PlayCountCheck ();
			}
		}

		public void AddRetryCount(){
			playerData.AddRetryCount ();
		}
			
		public void AddNoneHitClearCount(){
			playerData.AddNoneHitClearCount ();
		}

		public void AddHitCount(){
			playerData.AddHitCount ();
		}

		public void AddWaterCount(){
			playerData.AddWaterCount ();
		}

		public void AddOilCount(){
			playerData.AddOilCount ();
		}

		public void AddHoleCount(){
			playerData.AddHoleCount ();
		}

		public void AddJumpCount(){
			playerData.AddJumpCount ();
		}

		public void PerfactChecker(){
			playerData.PerfactChecker ();
		}

		/// <summary>
		/// Every call also asks CommonStage to unlock the beach, right after the star check.
		/// </summary>
		public void StarChecker(){
			playerData.StarChecker ();

			//보물해변 체크
			CommonStage.Instance.UnlockBeach();
		}

		public void AddClearThreeStarCount(){
			playerData.AddClearThreeStarCount ();
		}

		public void ClearThreeStarCheck(){
			playerData.ClearThreeStarCheck ();
		}

		public void AddPullbackCount(){
			playerData.AddPullbackCount ();
		}

		public void AddClearAllTireCount(){
			playerData.AddClearAllTireCount ();
		}

		//스테이지 별 카운트
		public string AddStageClear(int stageIdx){
			return playerData.AddStageClear (stageIdx);
		}

		public int GetStageClearCount(int stageIdx){
			return playerData.GetStageClearCount (stageIdx);
		}

		public void InitStageClearCount(int stageIdx){
			playerData.InitStageClearCount (stageIdx);
		}

		/// <summary>
		/// Resets the record through PlayerData.Init and writes it out at once.
		/// </summary>
		public void Clear(){
			playerData.Init ();
			this.Save ();
		}

		//보물상자
		public void AddBonus(int coin){
			playerData.AddBonus (coin);
		}

		public void AddBonus(string model){
			playerData.AddBonus (model);
		}

		public PlayerData.Bonus GetBonus(){
			return playerData.GetBonus ();
		}

		public bool HasBonus{
			get {
				return playerData.HasBonus;
			}
		}

		public int BonusCount{ 
			get {
				return playerData.BonusCount;
			}
		}

		//업적보상 Get
		public void AddRewardAchievement(CommonData.ACHIEVEMENT achi, string model){
			playerData.AddRewardAchievement (achi, model);
		}

		public CommonData.ACHIEVEMENT GetRewardAchievement(){
			return playerData.GetRewardAchievement ();
		}

		public bool HasRewardAchievement{
			get {
				return playerData.HasRewardAchievement;
			}
		}

		/// <summary>
		/// Serializes the whole record, stores it under SAVE_CODE and flushes PlayerPrefs to disk.
		/// </summary>
		public void Save()
		{
			string data = JsonUtility.ToJson (this.playerData);
			PlayerPrefs.SetString (SAVE_CODE, data);
			PlayerPrefs.Save ();
		}

		public string GetSaveJson()
		{
			return JsonUtility.ToJson (this.playerData);
		}

		/// <summary>
		/// Bytes come from Encoding.Default, so whoever reads them back must decode with the same
		/// encoding.
		/// </summary>
		public byte[] GetSaveData()
		{
			string data = GetSaveJson ();
			byte[] re = null;
			if (data != null) {
				re = System.Text.Encoding.Default.GetBytes (data);
			}
			return re;
		}

		/// <summary>
		/// Null or empty JSON is ignored. Otherwise the record is replaced in memory only: nothing
		/// is saved and the stage-clear check is not run again.
		/// </summary>
		public void UpdatePlayerData(string json)
		{
			if (json != null && !string.Empty.Equals (json)) {
				playerData = JsonUtility.FromJson<PlayerData> (json);
			}
		}
			

		//획득맵 아이템
		public int MapItemCount{ 
			get {
				return playerData.MapItemCount;
			}
		}

		/// <summary>
		/// Example: a count of 1 becomes 0, is saved, and true is returned. A count of 0 returns
		/// false and saves nothing.
		/// </summary>
		public bool UsedMapItem(){
			bool re = false;
			if (playerData.MapItemCount > 0) {
				playerData.MapItemCount--;
				re = true;
				Save ();
			}
			return re;
		}

		/// <summary>
		/// Sets the count to 3 and saves.
		/// </summary>
		public void InitMapItemCount(){
			playerData.MapItemCount = 3;
			Save ();
		}
			
		//스테이지 챕터 클리어체크 (자동차해금용)
		public bool ChapterClear(CommonData.STAGE_STYLE stage){
			return playerData.ChapterClear (stage);
		}


//매우 위험!! 리셋 테스트 용도만 할것!!
		public void InitAchievement(){
			playerData.InitAchievement ();
		}

		public void InitAll(){
			playerData.InitAll ();
		}

		public void InitCoin(){
			playerData.InitCoin ();
		}

		public void InitCar(){
			playerData.InitCar ();
		}

		public void CarAllUnlock(){
			playerData.CarAllUnlock ();
		}

		public void CarPurchaseUnlock(){
			playerData.CarPurchaseUnlock ();
		}
	}
}

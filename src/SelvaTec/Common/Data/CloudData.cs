using System;
using UnityEngine;
using SelvaTec.Player;

namespace SelvaTec.Common.Data
{
	/// <summary>
	/// The cloud save: the player's profile and the stage progress, each as its own JSON text.
	/// </summary>
	[Serializable]
	public class CloudData
	{
		public string PlayerData;
		public string StageData;

		/// <summary>
		/// Takes the current profile and stage progress and returns the bytes to store, in the
		/// encoding the title and the cloud panel read them back with.
		/// </summary>
		public byte[] LoadData()
		{
			PlayerData = PlayerDataManager.Instance.GetSaveJson();
			StageData = CommonStage.Instance.GetSaveJson();
			return System.Text.Encoding.Default.GetBytes(JsonUtility.ToJson(this));
		}
	}
}

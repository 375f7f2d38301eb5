using System;
using System.Collections.Generic;
using UnityEngine;
using SelvaTec.Common.Data;

namespace SelvaTec.Common
{
	/// <summary>
	/// The stage table, read from the data file Data/Stage (one stage a line: scene name, SINGLE or
	/// MULTI, stars needed to unlock, Korean and English names, Korean and English tips), and the
	/// single stages' progress, saved as JSON in PlayerPrefs under SAVE_CODE. The single stages
	/// are four chapters of 20: Desk, Kitchen, Ground and Beach.
	/// </summary>
	public class CommonStage
	{
		private const string SAVE_CODE = "STAGE_DATA";
		private const string DATA_PATH = "Data/Stage";
		private const int PAGE_STAGE_COUNT = 20;

		[Serializable]
		private class StageSave
		{
			public List<Data.Stage> Stages = new List<Data.Stage>();
		}

		private static CommonStage _instance;

		private readonly List<Data.Stage> singleStages = new List<Data.Stage>();
		private readonly List<Data.Stage> multiStages = new List<Data.Stage>();
		private readonly Dictionary<string, string[]> texts = new Dictionary<string, string[]>();
		private readonly Dictionary<string, int> unlockStars = new Dictionary<string, int>();

		public static CommonStage Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new CommonStage();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Reads the table and the saved progress only; PlayerDataManager reads this class while it
		/// is made, so it must not be reached from here.
		/// </summary>
		private CommonStage()
		{
			TextAsset data = Resources.Load<TextAsset>(DATA_PATH);
			foreach (string line in data.text.Split('\n'))
			{
				string[] cols = line.TrimEnd('\r').Split('\t');
				if (cols.Length < 7)
					continue;
				Data.Stage s = new Data.Stage();
				s.Name = cols[0];
				List<Data.Stage> list = "MULTI".Equals(cols[1]) ? multiStages : singleStages;
				s.Index = list.Count;
				s.PageIndex = s.Index / PAGE_STAGE_COUNT;
				s.StageIndex = s.Index % PAGE_STAGE_COUNT;
				list.Add(s);
				unlockStars[s.Name] = int.Parse(cols[2]);
				texts[s.Name] = new string[] { cols[3], cols[4], cols[5], cols[6] };
			}
			InitProgress();
			ApplyProgress(PlayerPrefs.GetString(SAVE_CODE, string.Empty));
		}

		#region Table
		private string text(string sceneName, int column)
		{
			string[] t;
			if (!texts.TryGetValue(sceneName, out t))
				return string.Empty;
			return CommonLanguage.Language == CommonData.Language.ENG ? t[column + 1] : t[column];
		}

		/// <summary>
		/// The stage's name in the current language: English for English, Korean otherwise.
		/// </summary>
		public string StageName(string sceneName)
		{
			return text(sceneName, 0);
		}

		public string StageTip(string sceneName)
		{
			return text(sceneName, 2);
		}

		public Data.Stage GetStageByName(string name)
		{
			return GetSingleStageByName(name) ?? multiStages.Find(s => s.Name == name);
		}

		/// <summary>
		/// Null for an index outside the single stages.
		/// </summary>
		public Data.Stage GetSingleStage(int idx)
		{
			if (idx < 0 || idx >= singleStages.Count)
				return null;
			return singleStages[idx];
		}

		public Data.Stage GetSingleStageByName(string name)
		{
			return singleStages.Find(s => s.Name == name);
		}

		/// <summary>
		/// The single stage after the named one; null after the last one or for an unknown name.
		/// </summary>
		public Data.Stage GetNextSingleStageByName(string name)
		{
			int idx = GetSingleStageIdx(name);
			return idx == -1 ? null : GetSingleStage(idx + 1);
		}

		/// <summary>
		/// -1 when the name is not a single stage.
		/// </summary>
		public int GetSingleStageIdx(string name)
		{
			return singleStages.FindIndex(s => s.Name == name);
		}

		public int GetSingleStageCount
		{
			get { return singleStages.Count; }
		}

		public List<string> MultiStageNames
		{
			get { return multiStages.ConvertAll(s => s.Name); }
		}
		#endregion

		#region Progress
		public bool IsSingleUnlock(int idx)
		{
			Data.Stage s = GetSingleStage(idx);
			return s != null && s.IsUnlock;
		}

		/// <summary>
		/// Opens the stage after a cleared one. A stage that needs stars opens only through
		/// UnlockBeach.
		/// </summary>
		public void UnlockStage(int idx)
		{
			Data.Stage next = GetSingleStage(idx + 1);
			if (next != null && unlockStars[next.Name] == 0)
			{
				next.IsUnlock = true;
			}
		}

		/// <summary>
		/// Opens a stage that needs stars (the first Beach stage) once the stage before it is
		/// cleared and the stars of all stages reach its count.
		/// </summary>
		public void UnlockBeach()
		{
			int stars = StarCount;
			for (int i = 1; i < singleStages.Count; i++)
			{
				Data.Stage s = singleStages[i];
				int need = unlockStars[s.Name];
				if (need > 0 && !s.IsUnlock && singleStages[i - 1].ClearLevel > 0 && stars >= need)
				{
					s.IsUnlock = true;
				}
			}
		}

		public int StarCount
		{
			get
			{
				int count = 0;
				foreach (Data.Stage s in singleStages)
					count += s.ClearLevel;
				return count;
			}
		}

		/// <summary>
		/// The number of perfect clears.
		/// </summary>
		public int PowerCount
		{
			get { return singleStages.FindAll(s => s.PerfectClear).Count; }
		}

		public int ClearThreeStarCount
		{
			get { return singleStages.FindAll(s => s.ClearLevel == 3).Count; }
		}

		/// <summary>
		/// Whether every stage of chapter phase (1 to 4) has three stars.
		/// </summary>
		public bool ClearPhaseAllThreeStar(int phase)
		{
			List<Data.Stage> chapter = singleStages.FindAll(s => s.PageIndex == phase - 1);
			return chapter.Count > 0 && chapter.TrueForAll(s => s.ClearLevel == 3);
		}

		/// <summary>
		/// Back to a new game: nothing cleared and only the first stage open. Saved at once.
		/// </summary>
		public void InitAllSingleStage()
		{
			InitProgress();
			Save();
		}

		private void InitProgress()
		{
			foreach (Data.Stage s in singleStages)
			{
				s.ClearLevel = 0;
				s.PerfectClear = false;
				s.IsUnlock = s.Index == 0;
			}
		}

		private void ApplyProgress(string json)
		{
			if (string.IsNullOrEmpty(json))
				return;
			StageSave save = JsonUtility.FromJson<StageSave>(json);
			foreach (Data.Stage saved in save.Stages)
			{
				Data.Stage s = GetSingleStageByName(saved.Name);
				if (s != null)
				{
					s.ClearLevel = saved.ClearLevel;
					s.PerfectClear = saved.PerfectClear;
					s.IsUnlock = saved.IsUnlock;
				}
			}
		}

		/// <summary>
		/// Takes the progress of a cloud save and keeps it; empty data changes nothing.
		/// </summary>
		public void UpdateData(string json)
		{
			if (string.IsNullOrEmpty(json))
				return;
			InitProgress();
			ApplyProgress(json);
			Save();
		}

		public string GetSaveJson()
		{
			StageSave save = new StageSave();
			save.Stages.AddRange(singleStages);
			return JsonUtility.ToJson(save);
		}

		public void Save()
		{
			PlayerPrefs.SetString(SAVE_CODE, GetSaveJson());
			PlayerPrefs.Save();
		}
		#endregion

		#region Cheat
		/// <summary>
		/// Sets every stage of a chapter to the given stars, opens them and the stage after the
		/// chapter. With leaveLast, the chapter's last stage is left open but never cleared, so
		/// playing it gives the chapter reward.
		/// </summary>
		private void clearChapter(int page, int star, bool perfect, bool leaveLast)
		{
			List<Data.Stage> chapter = singleStages.FindAll(s => s.PageIndex == page);
			foreach (Data.Stage s in chapter)
			{
				bool last = s == chapter[chapter.Count - 1];
				s.IsUnlock = true;
				s.ClearLevel = leaveLast && last ? 0 : star;
				s.PerfectClear = perfect && !(leaveLast && last);
			}
			if (!leaveLast)
				UnlockStage(chapter[chapter.Count - 1].Index);
			UnlockBeach();
			Save();
		}

		public void AllClearDesk()
		{
			clearChapter(0, 3, true, false);
		}

		public void Star1ClearDesk()
		{
			clearChapter(0, 1, false, false);
		}

		public void ClearDesk()
		{
			clearChapter(0, 3, false, true);
		}

		public void AllClearTable()
		{
			clearChapter(1, 3, true, false);
		}

		public void Star1ClearTable()
		{
			clearChapter(1, 1, false, false);
		}

		public void ClearTable()
		{
			clearChapter(1, 3, false, true);
		}

		public void AllClearGround()
		{
			clearChapter(2, 3, true, false);
		}

		public void Star1ClearGround()
		{
			clearChapter(2, 1, false, false);
		}

		public void ClearGround()
		{
			clearChapter(2, 3, false, true);
		}

		public void AllClearBeach()
		{
			clearChapter(3, 3, true, false);
		}

		public void Star1ClearBeach()
		{
			clearChapter(3, 1, false, false);
		}

		public void ClearBeach()
		{
			clearChapter(3, 3, false, true);
		}
		#endregion
	}
}

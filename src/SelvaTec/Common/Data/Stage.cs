using System;

namespace SelvaTec.Common.Data
{
	/// <summary>
	/// One stage of the stage table and its progress. Name is the stage's scene; Index counts the
	/// single stages from 0, PageIndex is its chapter (a page of 20) and StageIndex its place on
	/// the page. ClearLevel is the best star count, 0 to 3.
	/// </summary>
	[Serializable]
	public class Stage
	{
		public string Name;
		public int Index;
		public int PageIndex;
		public int StageIndex;
		public int ClearLevel;
		public bool PerfectClear;
		public bool IsUnlock;
	}
}

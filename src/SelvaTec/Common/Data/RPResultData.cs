using System;

namespace SelvaTec.Common.Data
{
	/// <summary>
	/// A player's rank points in the friendly match results: the player number, nick and points.
	/// </summary>
	[Serializable]
	public class RPResultData
	{
		public int Index;
		public string Nick;
		public int RP;
	}
}

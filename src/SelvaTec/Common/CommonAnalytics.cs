/*
 * Measures elapsed seconds between paired calls and reports them, along with one-off game results,
 * as Unity Analytics custom events. Each span keeps its start stamp in PlayerPrefs under a key
 * string that is also used as the event parameter name. The End or reporting method reads that
 * stamp back, subtracts it from DateTime.Now and sends the difference in seconds as a float. The
 * box and ad spans are chained: InitAnalytics seeds their stamps once, and each report that is
 * sent restarts the span from that moment. The stage and multiplayer spans use in-memory flags, so
 * a second Start is ignored until the matching End runs.
 */
using UnityEngine;
using UnityEngine.Analytics;
using SelvaTec.Common;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SelvaTec.Common
{
	/// <summary>
	/// Turns start and end calls into Unity Analytics custom events. Start stamps are kept in
	/// PlayerPrefs as invariant-culture DateTime.Now text, so an open span survives an app restart
	/// and the reported seconds include time the app was closed.
	/// </summary>
	public class CommonAnalytics
	{
		#region Variable
		private const string	BOX_TERM			=	"BOX_TERM";
		
		private const string	AD_TERM				=	"AD_TERM";
		private const string	AD_TYPE				=	"AD_TYPE";
		
		private const string	SINGLE_STAY_TIME	=	"SINGLE_STAY_TIME";
		private const string	SINGLE_STAGE_TYPE	=	"SINGLE_STAGE_TYPE";
		private const string	SINGLE_CAR			=	"SINGLE_CAR";
		private const string	SINGLE_STAGE_PLAY_TIME =	"SINGLE_STAGE_PLAY_TIME";
		private const string	SINGLE_GOT_COIN		=	"SINGLE_GOT_COIN";
		private const string	SINGLE_STAGE_CLEAR	=	"SINGLE_STAGE_CLEAR";

		private const string	SHOP_STAY_TIME		=	"SHOP_STAY_TIME";
		private const string	SHOP_IAP			=	"SHOP_IAP";
		private const string	SHOP_GOLDDRIVE		=	"SHOP_GOLDDRIVE";

		private const string	MULTI_STAY_TIME		=	"MULTI_STAY_TIME";

		private const string	MULTI_RANK_MADE_TIME=	"MULTI_RANK_MADE_TIME";
		private const string	MULTI_TYPE			=	"MULTI_TYPE";
		private const string	MULTI_RANK_AFTER	=	"MULTI_RANK_AFTER";
		private const string	MULTI_RANK_MATCH	=	"MULTI_RANK_MATCH";
		private const string	MULTI_PLAY_COMPLETE	=	"MULTI_PLAY_COMPLETE";

		/// <summary>
		/// Created on first access through Instance. StageChecking and MultiChecking live on this
		/// object, so they are false again after a restart, while the PlayerPrefs stamps carry
		/// over.
		/// </summary>
		private static CommonAnalytics _instance;

		public static CommonAnalytics Instance
		{
			get 
			{
				if(_instance == null){
					_instance = new CommonAnalytics();
				}
				return _instance;
			}
		}


		#endregion
		
		public CommonAnalytics ()
		{
		}

		/// <summary>
		/// Seeds the box and ad stamps. Calling it again leaves existing stamps untouched, so those
		/// spans keep counting from their first start.
		/// </summary>
		public void InitAnalytics()
		{
			InitBoxTerm();
			InitADTerm();
		}
		
		public void InitBoxTerm()
		{
			string	temp	= PlayerPrefs.GetString(BOX_TERM, string.Empty);
			
			// Only a missing key yields the empty default, so the stamp is written once and later
			// calls keep the older time.
			if(string.Empty.Equals(temp))
			{
				temp	=	DateTime.Now.ToString(CultureInfo.InvariantCulture);
				PlayerPrefs.SetString(BOX_TERM, temp);
				PlayerPrefs.Save();
			}
		}
		
		public void BuyBox()
		{
			// The invariant general format keeps whole seconds only. A stamp written at 12:00:00.7
			// reads back as 12:00:00, so a report at 12:00:05.2 gives 5.2 seconds. With no stored
			// stamp the default is the current time, so the span is just the elapsed part of the
			// current second.
			string	beforeTime	= PlayerPrefs.GetString(BOX_TERM, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			// Parsing uses the invariant culture, as writing did, so a change of the device's
			// culture does not make the stamp unreadable.
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			double	timeCheckValue	= checkTime.TotalMilliseconds;
			
			// A difference of exactly zero milliseconds sends nothing and leaves the stamp in
			// place. Any other value is reported and the stamp restarts.
			if(timeCheckValue != 0)
			{
				float	time	= (float)(timeCheckValue / 1000);
				
				// Restarting here makes the next BuyBox report the interval since this purchase
				// rather than since InitBoxTerm.
				PlayerPrefs.SetString(BOX_TERM, DateTime.Now.ToString(CultureInfo.InvariantCulture));
				PlayerPrefs.Save();
				
				//Data
				Analytics.CustomEvent("Common",
				new Dictionary<string, object>
				{
					{ BOX_TERM, time},
				});
			}
		}
		
		public void InitADTerm()
		{
			string	temp	= PlayerPrefs.GetString(AD_TERM, string.Empty);
			
			if(string.Empty.Equals(temp))
			{
				temp	=	DateTime.Now.ToString(CultureInfo.InvariantCulture);
				PlayerPrefs.SetString(AD_TERM, temp);
				PlayerPrefs.Save();
			}
		}
		
		/// <summary>
		/// Works like BuyBox on the AD_TERM stamp, and also sends the reward kind as its enum
		/// member name.
		/// </summary>
		public void ADReward(CommonData.LogADReward reward)
		{
			string	beforeTime	= PlayerPrefs.GetString(AD_TERM, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			double	timeCheckValue	= checkTime.TotalMilliseconds;
			
			if(timeCheckValue != 0)
			{
				float	time	= (float)(timeCheckValue / 1000);
				
				PlayerPrefs.SetString(AD_TERM, DateTime.Now.ToString(CultureInfo.InvariantCulture));
				PlayerPrefs.Save();
				
				//Data
				Analytics.CustomEvent("Common",
				new Dictionary<string, object>
				{
					{ AD_TERM, time},
					{ AD_TYPE, reward.ToString()}
				});
			}
		}

		/// <summary>
		/// Guards StartStageStay so that repeated starts keep the first stamp. Only EndStageStay
		/// clears it.
		/// </summary>
		bool StageChecking	= false;

		public void StartStageStay()
		{
			if(!StageChecking)
			{
				StageChecking	= true;
				
				PlayerPrefs.SetString(SINGLE_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Runs whether or not a stage stay was started: it uses the last stored stamp, or the
		/// current time if none exists, and sends an event even for a zero span. The stamp is not
		/// removed, so a second End without a new Start measures from the same start.
		/// </summary>
		public void EndStageStay()
		{
			string	beforeTime	= PlayerPrefs.GetString(SINGLE_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			float	time	= (float)(checkTime.TotalMilliseconds / 1000);

			StageChecking	= false;
				
				//Data
			Analytics.CustomEvent( "Stay",
				new Dictionary<string, object>
				{
					{ SINGLE_STAY_TIME, time}
				});
		}

		/// <summary>
		/// This has no guard flag, so each call moves the start to now. StartGoldDrive and
		/// StartRankMade behave the same way.
		/// </summary>
		public void StartShopStay()
		{
			PlayerPrefs.SetString(SHOP_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
		
		public void EndShopStay()
		{
			string	beforeTime	= PlayerPrefs.GetString(SHOP_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			float	time	= (float)(checkTime.TotalMilliseconds / 1000);
			
			//Data
			Analytics.CustomEvent( "Stay",
			                      new Dictionary<string, object>
			                      {
				{ SHOP_STAY_TIME, time}
			});
		}

		public void StartGoldDrive()
		{
			PlayerPrefs.SetString(SHOP_GOLDDRIVE, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
		
		public void EndGoldDrive()
		{
			string	beforeTime	= PlayerPrefs.GetString(SHOP_GOLDDRIVE, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			float	time	= (float)(checkTime.TotalMilliseconds / 1000);
			
			//Data
			Analytics.CustomEvent( "Stay",
			                      new Dictionary<string, object>
			                      {
				{ SHOP_GOLDDRIVE, time}
			});
		}

		bool MultiChecking	= false;

		public void StartMultiStay()
		{
			if(!MultiChecking)
			{
				MultiChecking	= true;

				PlayerPrefs.SetString(MULTI_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
				PlayerPrefs.Save();
			}
		}
		
		public void EndMultiStay()
		{
			
			// Clearing the flag lets the next StartMultiStay write a new stamp. The stored stamp
			// is still read below.
			MultiChecking	= false;

			string	beforeTime	= PlayerPrefs.GetString(MULTI_STAY_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			float	time	= (float)(checkTime.TotalMilliseconds / 1000);
			
			//Data
			Analytics.CustomEvent( "Stay",
			                      new Dictionary<string, object>
			                      {
				{ MULTI_STAY_TIME, time}
			});
		}

		public void StartRankMade()
		{
			PlayerPrefs.SetString(MULTI_RANK_MADE_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}

		public void EndRankMade()
		{
			string	beforeTime	= PlayerPrefs.GetString(MULTI_RANK_MADE_TIME, DateTime.Now.ToString(CultureInfo.InvariantCulture));
			
			DateTime	before	= Convert.ToDateTime(beforeTime, CultureInfo.InvariantCulture);
			
			TimeSpan	checkTime	= DateTime.Now - before;
			
			float	time	= (float)(checkTime.TotalMilliseconds / 1000);
			
			//Data
			Analytics.CustomEvent( "Stay",
			                      new Dictionary<string, object>
			                      {
				{ MULTI_RANK_MADE_TIME, time}
			});
		}

		/// <summary>
		/// Sends all the results together as one Single event. clearTime is passed through as
		/// given, not measured here, and clearResult goes out as its member name, such as STAR2.
		/// </summary>
		public void StageClear(string stageName, string carModel, float clearTime, int coin, CommonData.LogClearResult clearResult)
		{
			Analytics.CustomEvent( "Single",
			                      new Dictionary<string, object>
			                      {
				{ SINGLE_STAGE_TYPE, stageName},
				{ SINGLE_CAR, carModel},
				{ SINGLE_STAGE_PLAY_TIME, clearTime},
				{ SINGLE_GOT_COIN, coin},
				{ SINGLE_STAGE_CLEAR, clearResult.ToString()},
			});
		}

		/// <summary>
		/// MultiGameType and MultiRankAfter each send a one-field MultiPlay event that carries the
		/// enum member name.
		/// </summary>
		public void MultiGameType(CommonData.LogMultiType mtype)
		{
			Analytics.CustomEvent( "MultiPlay",
			                      new Dictionary<string, object>
			                      {
				{ MULTI_TYPE, mtype.ToString()},
			});
		}

		public void MultiRankAfter(CommonData.LogMultiRankAfter rankAfter)
		{
			Analytics.CustomEvent( "MultiPlay",
			                      new Dictionary<string, object>
			                      {
				{ MULTI_RANK_AFTER, rankAfter.ToString()},
			});
		}

	}
}

/*
 * Drives the gold drive rewarded-ad button: a click calls OnReward on BaseRewardManager, and the
 * overrides report the ad result through OnRewardEvent (true after logging analytics, false on
 * failure). They also switch the button between a bright, animated ready look and a dimmed,
 * disabled countdown.
 */
using UnityEngine;
using SelvaTec.Advertie;
using SelvaTec.Component;
using SelvaTec.Common;
using UnityEngine.UI;

namespace SelvaTec.Shop.UI
{
	public class ADGoldDriveRewardManager : BaseRewardManager {
		
		public delegate void ADGoldDriveRewardDelegate(bool isConfirm);
		
		public event ADGoldDriveRewardDelegate OnRewardEvent;
		
		#region Unity Serialize Field
		public UIButton 		adBtn;

		public Image 			background;

		public Image 			adBanner;

		public Text 			timer;

		public Animator 		adAni;
		#endregion
		
		#region Init
		protected override void init ()
		{
			adBtn.OnClickEvent += AdBtn_OnClickEvent;
		}
		#endregion
		
		#region Events
		private void AdBtn_OnClickEvent ()
		{
			this.OnReward();
		}
		
		protected override void AdvertComplete ()
		{
			CommonAnalytics.Instance.ADReward (CommonData.LogADReward.GOLDDRIVE);
			if(OnRewardEvent != null){
				OnRewardEvent(true);
			}
		}
		
		protected override void AdvertFail ()
		{
			if(OnRewardEvent != null){
				OnRewardEvent(false);
			}
		}
		
		protected override void DisplayReward ()
		{
			adBtn.IsEnabled = true;
			timer.gameObject.SetActive(false);
			// White restores the images' own colours; 0.3 grey is the dimmed look set in
			// DisplayTimeStart.
			background.color = new Color(1,1,1);
			adBanner.color = new Color(1,1,1);
			this.adAni.enabled = true;
		}
		
		protected override void DisplayTimeStart ()
		{
			timer.gameObject.SetActive(true);
			background.color = new Color(0.3f,0.3f,0.3f);
			adBanner.color = new Color(0.3f,0.3f,0.3f);
			adBtn.IsEnabled = false;
			this.adAni.enabled = false;
			// The timer starts at TermMinute minutes and zero seconds, e.g. 5 gives "05:00".
			timer.text = string.Format("{0:00}:00", TermMinute);
		}
		
		protected override void DisplayTime (int min, int sec)
		{
			timer.text = string.Format("{0:00}:{1:00}", min, sec);
		}
		#endregion
	}
}

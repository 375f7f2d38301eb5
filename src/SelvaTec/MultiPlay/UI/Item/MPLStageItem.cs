/*
 * A toggleable stage entry in a selection list. Init clears the check, sets the label from the
 * Korean or English name, and loads the background, check-back and icon sprites chosen by the
 * stage type. A click flips the check and raises ItemCheckedEvent. SetChecked sets the state
 * without raising the event, and IsSelected reports the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SelvaTec.Common;

namespace SelvaTec.MultiPlay.UI.Item {
	public class MPLStageItem : MonoBehaviour, IPointerClickHandler {

		public delegate void MPLStageItemDelegate();
		public event MPLStageItemDelegate ItemCheckedEvent;


		public CommonData.STAGE_TYPE stageType;
		public Image Background;
		public Image CheckBackImage;
		public Image CheckImage;
		public Text StageText;
		public Image StageIcon;
		public string SceneName;
		public string StageNameEng;
		public string StageNameKor;

		private Image background;
		private bool isChecked = false;
		private bool isPushed = false;


		void Start () {
			
		}

		public void Init () {
			this.isChecked = false;
			this.CheckImage.gameObject.SetActive(false);

			this.StageText.text = StageName;

			// These defaults serve TARGET and every stage type other than DISTANCE.
			string bPath = "Image/Back/popbar_1";	// movement
			string sPath = "Image/Back/check_1";	// movement
			string iPath = "Image/Back/check_4";	// movement

			switch(this.stageType) {
			case CommonData.STAGE_TYPE.TARGET: 
				break;
			case CommonData.STAGE_TYPE.DISTANCE: 
				bPath = "Image/Back/popbar_2";
				sPath = "Image/Back/check_2";
				iPath = "Image/Back/check_5";
				break;
			}

			Background.sprite = Resources.Load<Sprite>(bPath);
			Background.SetNativeSize();
			CheckBackImage.sprite = Resources.Load<Sprite>(sPath);
			CheckBackImage.SetNativeSize();

			StageIcon.sprite = Resources.Load<Sprite>(iPath);
			StageIcon.SetNativeSize();

		}

		/// <summary>
		/// Korean is the fallback; only the ENG language setting selects the English name.
		/// </summary>
		string StageName {
			get {
				string str = this.StageNameKor;

				switch(SelvaTec.Common.CommonLanguage.Language) {

				case CommonData.Language.ENG: 
					str = this.StageNameEng;
					break;
				}

				return str;
			}
		}

		public bool IsSelected {
			get {
				return this.isChecked;
			}
		}

		/// <summary>
		/// The delegate carries no arguments, so listeners must read IsSelected to learn the new
		/// state.
		/// </summary>
		public void OnPointerClick (PointerEventData eventData) {
			this.isChecked = !this.isChecked;
			this.CheckImage.gameObject.SetActive(this.isChecked);
			if(ItemCheckedEvent != null) {
				ItemCheckedEvent();
			}
		}

		public  void SetChecked(bool isCheck) {
			this.isChecked = isCheck;
			this.CheckImage.gameObject.SetActive(this.isChecked);
		}
	}
}

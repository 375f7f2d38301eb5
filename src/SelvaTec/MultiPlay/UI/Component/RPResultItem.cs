/*
 * Shows one player's rank-point result row. UpdateView fills the portrait, the shortened nickname
 * and a "+RP" label, and keeps the rank and points on public fields. It then picks a gold, silver
 * or bronze badge for the first three ranks. Show and Hide switch the whole row on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.MultiPlay.GameData;
using SelvaTec.Common;
using SelvaTec.Common.Data;

namespace SelvaTec.MultiPlay.UI.Component {
	public class RPResultItem : MonoBehaviour {

		public Image BadgeSprite;
		public Image PlayerSprite;
		public Text NickText;
		public Text RankPointText;
		public CommonData.Rank Rank;
		public int RP;

		public void Show() {
			this.gameObject.SetActive(true);
		}

		public void Hide() {
			this.gameObject.SetActive(false);
		}

		public void UpdateView(CommonData.Rank r, RPResultData data) {

			PlayerSprite.sprite = CommonState.GetPicture(data.Index);
			PlayerSprite.SetNativeSize();
			NickText.text = CommonUtil.CutNick(data.Nick, 5);
			RankPointText.text = string.Format("+{0}",data.RP);
			RP = data.RP;
			Rank = r;

			// A zero gain hides the badge whatever the rank, so a first place with RP 0 shows no
			// gold icon.
			if(data.RP == 0) {
				this.BadgeSprite.gameObject.SetActive(false);
			} else {
				string rSprite = string.Empty;

				switch(r) {
				case CommonData.Rank.FIRST:
					rSprite = "Image/Multi/gold_icon";
					break;
				case CommonData.Rank.SECOND:
					rSprite = "Image/Multi/silver_icon";
					break;
				case CommonData.Rank.THIRD:
					rSprite = "Image/Multi/bronze_icon";
					break;
				}

				// Any rank other than the first three leaves rSprite empty, so the badge is
				// hidden.
				if(!string.Empty.Equals(rSprite)) {
					BadgeSprite.sprite = Resources.Load<Sprite>(rSprite);
					BadgeSprite.SetNativeSize();
					this.BadgeSprite.gameObject.SetActive(true);
				} else { 
					this.BadgeSprite.gameObject.SetActive(false);
				}
			}
		}
	}
}

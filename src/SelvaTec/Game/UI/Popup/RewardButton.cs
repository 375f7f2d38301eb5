/*
 * Lays out the ad reward button for the current CommonState.adRewardType each time Show is called.
 * BOX and COINx4 use the pop layout with PopBackground, RewardMessageText and the ad mark at
 * PopADPos. COINx2 uses the plain message text, with the ad mark placed by language. Only BOX
 * shows the box image, and Hide just deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using SelvaTec.Common;
using SelvaTec.Advertie;
using SelvaTec.Component;
using SelvaTec.Player;
using SelvaTec.Game.UI;

namespace SelvaTec.Game.UI.Popup
{
    public class RewardButton : MonoBehaviour
    {
        public GameObject BoxImage;
        public Text NormalRewardMessageText;
        public Text RewardMessageText;
        public GameObject PopBackground;

        public Animator PopAni;
        public RectTransform ADTransform;
        /// <summary>
        /// Each array holds an offsetMin and offsetMax pair for ADTransform; all three are 109 by
        /// 72 units and differ only in x.
        /// </summary>
        private Vector2[] PopADPos = new Vector2[]
        {
            new Vector2(320.5f, -33), new Vector2(429.5f, 39)
        };
        private Vector2[] NormalADKorPos = new Vector2[]
        {
            new Vector2(173.5f, -33), new Vector2(282.5f, 39)
        };

        private Vector2[] NormalADEngPos = new Vector2[]
        {
            new Vector2(195.5f, -33), new Vector2(304.5f, 39)
        };

        void Start()
        {
            // Logs the ad mark's offsets as set in the scene.
            Debug.Log("AD > " + ADTransform.offsetMin + " / " + ADTransform.offsetMax);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Each branch sets the box image, background and normal text visibility itself, so
            // changing the reward type between Show calls swaps the whole layout. A reward type
            // outside these three only activates the object.
            switch (CommonState.adRewardType)
            {
                case CommonData.ADRewardType.BOX:
                    BoxImage.SetActive(true);
                    PopBackground.SetActive(true);
                    NormalRewardMessageText.gameObject.SetActive(false);
                    ADTransform.offsetMin = PopADPos[0];
                    ADTransform.offsetMax = PopADPos[1];

                    CommonLanguage.Instance.SetText(RewardMessageText, CommonLanguage.WORD.GAME_ADREWARD_BOX);
                    // English gets a smaller font for the box message, 50 against 70 for Korean;
                    // other languages keep the last font size.
                    switch (CommonLanguage.Language)
                    {
                        case CommonData.Language.ENG:
                            RewardMessageText.fontSize = 50;
                            break;
                        case CommonData.Language.KOR:
                            RewardMessageText.fontSize = 70;
                            break;
                    }
                    break;
                case CommonData.ADRewardType.COINx2:
                    BoxImage.SetActive(false);
                    PopBackground.SetActive(false);
                    NormalRewardMessageText.gameObject.SetActive(true);

                    CommonLanguage.Instance.SetText(NormalRewardMessageText, CommonLanguage.WORD.GAME_ADREWARD_COIN_X2);
                    // The ad mark's left edge is 173.5 for Korean and 195.5 for English; another
                    // language leaves ADTransform where an earlier Show put it.
                    switch (CommonLanguage.Language)
                    {
                        case CommonData.Language.ENG:
                            NormalRewardMessageText.fontSize = 70;
                            ADTransform.offsetMin = NormalADEngPos[0];
                            ADTransform.offsetMax = NormalADEngPos[1];
                            break;
                        case CommonData.Language.KOR:
                            NormalRewardMessageText.fontSize = 70;
                            ADTransform.offsetMin = NormalADKorPos[0];
                            ADTransform.offsetMax = NormalADKorPos[1];
                            break;
                    }
                    break;
                case CommonData.ADRewardType.COINx4:
                    BoxImage.SetActive(false);
                    PopBackground.SetActive(true);
                    NormalRewardMessageText.gameObject.SetActive(false);
                    ADTransform.offsetMin = PopADPos[0];
                    ADTransform.offsetMax = PopADPos[1];

                    Debug.Log("이미지 표시 및 애니!");
                    CommonLanguage.Instance.SetText(RewardMessageText, CommonLanguage.WORD.GAME_ADREWARD_COIN_X4);
                    // Both languages use 70 here, so the text size does not depend on language for
                    // this type.
                    switch (CommonLanguage.Language)
                    {
                        case CommonData.Language.ENG:
                            RewardMessageText.fontSize = 70;
                            break;
                        case CommonData.Language.KOR:
                            RewardMessageText.fontSize = 70;
                            break;
                    }
                    break;
            }
        }
    }
}

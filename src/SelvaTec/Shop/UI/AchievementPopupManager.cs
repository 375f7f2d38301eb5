/*
 * Shows a popup for a car earned through an achievement. AchievementCheck asks the player data
 * which achievement to reward and maps it to a car sprite and two localized messages. It opens the
 * panel only when the result is not NONE. Init has to run first so the confirm button closes the
 * panel. Opening raises OnOpenEvent after activation, and Close raises OnClosedEvent before
 * deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Player;
using SelvaTec.Component;
using SelvaTec.Common;

namespace SelvaTec.Shop.UI
{
    public class AchievementPopupManager : MonoBehaviour
    {

        public Text AchievementMessage;
        public Text CarMessage;
        public Image CarView;
        public UIButton ConfirmBtn;
        /// <summary>
        /// AchievementCheck reads slots 0 to 11, so this needs at least twelve sprites. Slot order
        /// does not follow the case order: ACHIEVEMENT_80 uses slot 2 and ACHIEVEMENT_14 uses slot
        /// 3.
        /// </summary>
        public Sprite[] CarList;


        public delegate void AchievementPopupManagerDelegate();
        public event AchievementPopupManagerDelegate OnOpenEvent;
        public event AchievementPopupManagerDelegate OnClosedEvent;

        public void Init()
        {
            ConfirmBtn.OnClickEvent += ConfirmBtn_OnClickEvent;
        }

        private void ConfirmBtn_OnClickEvent()
        {
            Close();
        }

        // 닫기
        public void Close()
        {
            // Raised while the object is still active, so handlers still see IsOpen as true.
            if (OnClosedEvent != null)
                OnClosedEvent();

            gameObject.SetActive(false);
        }

        // 열림 체크
        public bool IsOpen
        {
            // activeSelf ignores parent objects, so this reports true even when an inactive parent
            // keeps the popup off screen.
            get { return gameObject.activeSelf; }
        }

        public void AchievementCheck()
        {

            // The result comes back as a single achievement, so one call shows at most one popup.
            CommonData.ACHIEVEMENT a = PlayerDataManager.Instance.GetRewardAchievement();
            // These defaults mean an achievement not listed below keeps the previous car image and
            // passes WORD.NONE to both texts, yet the popup still opens.
            Sprite car = null;
            CommonLanguage.WORD msg = CommonLanguage.WORD.NONE;
            CommonLanguage.WORD carmsg = CommonLanguage.WORD.NONE;
            
            switch( a )
            {
                case CommonData.ACHIEVEMENT.ACHIEVEMENT_04:
                    car = CarList[0];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_04;
                    carmsg = CommonLanguage.WORD.CAR_04;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_09:
                    car = CarList[1];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_09;
                    carmsg = CommonLanguage.WORD.CAR_09;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_14:
                    car = CarList[3];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_14;
                    carmsg = CommonLanguage.WORD.CAR_14;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_58:
                    car = CarList[4];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_58;
                    carmsg = CommonLanguage.WORD.CAR_58;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_80:
                    car = CarList[2];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_80;
                    carmsg = CommonLanguage.WORD.CAR_80;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_85:
                    car = CarList[5];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_85;
                    carmsg = CommonLanguage.WORD.CAR_85;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_87:
                    car = CarList[6];
                    msg = CommonLanguage.WORD.ACHIEVEMENET_87;
                    carmsg = CommonLanguage.WORD.CAR_87;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_103:
                    car = CarList[7];
                    msg = CommonLanguage.WORD.ACHIEVEMENT_103;
                    carmsg = CommonLanguage.WORD.CAR_103;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_104:
                    car = CarList[8];
                    msg = CommonLanguage.WORD.ACHIEVEMENT_104;
                    carmsg = CommonLanguage.WORD.CAR_104;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_105:
                    car = CarList[9];
                    msg = CommonLanguage.WORD.ACHIEVEMENT_105;
                    carmsg = CommonLanguage.WORD.CAR_105;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_106:
                    car = CarList[10];
                    msg = CommonLanguage.WORD.ACHIEVEMENT_106;
                    carmsg = CommonLanguage.WORD.CAR_106;
                    break;

                case CommonData.ACHIEVEMENT.ACHIEVEMENT_107:
                    car = CarList[11];
                    msg = CommonLanguage.WORD.ACHIEVEMENT_107;
                    carmsg = CommonLanguage.WORD.CAR_107;
                    break;

            }

            // NONE means there is nothing to reward, so the popup stays closed and no event fires.
            if( a != CommonData.ACHIEVEMENT.NONE)
            {
                // car stays null only for achievements outside the cases, and in that case the
                // previous sprite remains.
                if( car != null)
                {
                    CarView.sprite = car;
                    // Sizes the image to the sprite's own pixel size, so each car keeps its own
                    // proportions.
                    CarView.SetNativeSize();
                }
                CommonLanguage.Instance.SetText(AchievementMessage, msg);
                CommonLanguage.Instance.SetText(CarMessage, carmsg);

                // Activation comes before OnOpenEvent, so listeners see the popup already open.
                gameObject.SetActive(true);
                if (OnOpenEvent != null)
                    OnOpenEvent();
            }
        }

    }
}

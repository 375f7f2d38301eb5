using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Game;

namespace SelvaTec.Shop.UI
{
    /// <summary>
    /// A car's name and its four stat gauges: handling, fuel, speed and magnet. A car that is
    /// neither owned nor for sale shows how it is won instead.
    /// </summary>
    public class CarAbilityManager : MonoBehaviour
    {
        public Text CarNameText;
        public Image HandlingGauge;
        public Image FuelGauge;
        public Image SpeedGauge;
        public Image MagnetGauge;
        public GameObject ConditionView;
        public Text ConditionText;

        public void Init()
        {
            ConditionView.SetActive(false);
        }

        public void UpdateCarInfo(CarManager carManager, bool isPurchased, bool isBuyable)
        {
            CarNameText.text = carManager.CarName;
            HandlingGauge.fillAmount = carManager.GetHandlingPer();
            FuelGauge.fillAmount = carManager.GetFuelPer();
            SpeedGauge.fillAmount = carManager.GetSpeedPer();
            MagnetGauge.fillAmount = carManager.GetMagnetPer();

            bool showCondition = !isPurchased && !isBuyable;
            ConditionView.SetActive(showCondition);
            if (showCondition)
            {
                ConditionText.text = carManager.Condition;
            }
        }
    }
}

/*
 * Sizes a vertical gauge bar from CommonState.Gauge and sets the gauge's full range as static
 * values, which are filled in Awake.
 */
using UnityEngine;
using SelvaTec.Common;
namespace SelvaTec.Game.UI
{
    public class GaugeManager : MonoBehaviour
    {
        public static float MAX_GAUGE;
        public static float DECELERATION_ZONE;  // 지렁이가 감속되기 전 구간.
        public RectTransform gauge;
        private float gaugeMax;
        void Awake()
        {
            gaugeMax = gauge.offsetMin.y;
            MAX_GAUGE = Mathf.Abs(gauge.offsetMin.y);
            DECELERATION_ZONE = MAX_GAUGE * 0.5f;
            UpdateGauge();
        }

        public void UpdateGauge()
        { 
            // The bar's bottom offset is its starting offset plus the gauge value, capped at 0.
            // With a start of -400, a gauge of 150 gives -250; a gauge of 450 would give 50, so
            // the bar draws 0 and Gauge is clamped back to 400.
            float displayScale = gaugeMax + CommonState.Gauge;
            if( displayScale > 0)
            {
                displayScale = 0;
                CommonState.Gauge = MAX_GAUGE;
            }
            gauge.offsetMin = new Vector2(gauge.offsetMin.x, displayScale);
            gauge.offsetMax = new Vector2(gauge.offsetMax.x, gauge.offsetMax.y);
        }
    }
}

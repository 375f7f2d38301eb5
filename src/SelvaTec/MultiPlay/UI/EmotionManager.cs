/*
 * Toggles an emotion picker view and turns a picker button index into an EMOTION value, which it
 * raises through OnEmotionEvent. IsEmotionOpen and SetEmotion both read EmotionView.activeSelf, so
 * the view's own active state is the only open/closed flag here. Picking closes the view whether
 * or not a value was raised, so a listener gets at most one value per pick.
 */
namespace SelvaTec.MultiPlay.UI {
    using UnityEngine;
    using SelvaTec.Common;

    public class EmotionManager : BaseMPUIManager {

        /// <summary>
        /// Listeners receive the chosen emotion; the event is raised only from OnEmotion.
        /// </summary>
        public delegate void EmotionManagerDelegate(SelvaTec.Common.CommonData.EMOTION emo);
        public event EmotionManagerDelegate OnEmotionEvent;


        /// <summary>
        /// Must be assigned in the scene; every method here dereferences it.
        /// </summary>
        public GameObject EmotionView;
        public EmotionManager() {
        }

        /// <summary>
        /// Flips the view: open becomes closed and closed becomes open.
        /// </summary>
        public void SetEmotion() {
            if (this.EmotionView.activeSelf) {
                this.SetEmotionVisible(false);
            }
            else {
                this.SetEmotionVisible(true);
            }
        }

        public bool IsEmotionOpen {
            get {
                return this.EmotionView.activeSelf;
            }
        }

        public void SetEmotionVisible(bool isShow) {
            this.EmotionView.SetActive(isShow);
        }

        /// <summary>
        /// Maps idX 0 to 20 onto EMO1 to EMO21, one higher each, so idX 4 gives EMO5. Any other
        /// index leaves NONE.
        /// </summary>
        public void OnEmotion(int idX) {
            SelvaTec.Common.CommonData.EMOTION emo = SelvaTec.Common.CommonData.EMOTION.NONE;
            switch (idX) {
                case 0:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO1;
                    break;
                case 1:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO2;
                    break;
                case 2:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO3;
                    break;
                case 3:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO4;
                    break;
                case 4:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO5;
                    break;
                case 5:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO6;
                    break;
                case 6:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO7;
                    break;
                case 7:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO8;
                    break;
                case 8:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO9;
                    break;
                case 9:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO10;
                    break;
                case 10:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO11;
                    break;
                case 11:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO12;
                    break;
                case 12:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO13;
                    break;
                case 13:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO14;
                    break;
                case 14:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO15;
                    break;
                case 15:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO16;
                    break;
                case 16:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO17;
                    break;
                case 17:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO18;
                    break;
                case 18:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO19;
                    break;
                case 19:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO20;
                    break;
                case 20:
                    emo = SelvaTec.Common.CommonData.EMOTION.EMO21;
                    break;
            }
            // NONE raises no event, so an out-of-range index only closes the picker.
            if (emo != SelvaTec.Common.CommonData.EMOTION.NONE) {
                if (this.OnEmotionEvent != null) {
                    this.OnEmotionEvent.Invoke(emo);
                }
            }
            // Runs for every index, valid or not.
            this.SetEmotionVisible(false);
        }
    } // class end.
}

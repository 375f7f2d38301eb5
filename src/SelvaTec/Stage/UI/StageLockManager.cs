/*
 * Shows or hides a lock overlay for one stage when the scene starts. If CommonStage reports the
 * stage at StageIndex as unlocked, the overlay is hidden. Otherwise it shows the player's star
 * count against the stars needed, plus a localized unlock hint.
 */
using UnityEngine;
using UnityEngine.UI;
using SelvaTec.Common;

namespace SelvaTec.Stage.UI
{
    public class StageLockManager : MonoBehaviour
    {
        public int UnlockStarCount;
        public GameObject LockView;
        public Text CurrentStarText;
        public Text TotalStarText;
        public Text UnlockInfoText;

        public int StartStageIndex;
        public int StageIndex;

        private void Start()
        {
            // With no LockView assigned, nothing is done, so the text fields are never touched.
            if(this.LockView != null)
            {
                int currentStar = CommonStage.Instance.StarCount;
                if (CommonStage.Instance.IsSingleUnlock(this.StageIndex))
                {
                    this.LockView.SetActive(false);
                }
                else
                {
                    this.LockView.SetActive(true);
                    this.SetLanguage();
                    // Star counts are zero-padded to three digits. For example, 7 stars against 30
                    // needed reads "007" and "/ 030".
                    this.CurrentStarText.text = string.Format("{0:000}", currentStar);
                    this.TotalStarText.text = string.Format("/ {0:000}", this.UnlockStarCount);
                }
            }
        }

        private void SetLanguage()
        {
            // The localized message is used as a format string, with UnlockStarCount filling {0}.
            this.UnlockInfoText.text = string.Format(
                CommonLanguage.Instance.Message(CommonLanguage.WORD.STAGE_UNLOCK_INFO), 
                this.UnlockStarCount);
        }
    }
}

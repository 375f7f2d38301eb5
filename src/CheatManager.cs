/*
 * A debug panel whose public handlers each play the normal button sound and then change saved
 * player or stage data through the PlayerDataManager and CommonStage singletons. The coin, car, ad
 * and reset handlers act on PlayerDataManager alone. The stage handlers first rewrite the clear
 * state of one stage group (desk, table, ground or beach) in CommonStage. They then run the star
 * and perfect checks, so anything derived from stage progress is recomputed. Some handlers call
 * Save right after their change, while the coin, stage and full-reset handlers leave saving to the
 * methods they call.
 */
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Player;

public class CheatManager : MonoBehaviour
{
    /// <summary>
    /// Hides the whole panel by deactivating its own GameObject. A later SetActive(true) on it
    /// shows the panel again.
    /// </summary>
    public void OnClose()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Passes c unchanged to AddCoin. No range or sign check is done here, so the amount is
    /// whatever the caller supplies.
    /// </summary>
    public void OnAddCoin(int c)
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.AddCoin(c);
    }

    /// <summary>
    /// Takes c coins through PayCoin, the same call used for spending. What happens when the
    /// balance is below c is left to PayCoin.
    /// </summary>
    public void OnRemoveCoin(int c)
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.PayCoin(c);
    }

    public void OnInitCoin()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.InitCoin();
    }

    /// <summary>
    /// Resets the car data and saves at once, so the reset survives a restart without waiting for
    /// any other save.
    /// </summary>
    public void OnInitCar()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.InitCar();
        PlayerDataManager.Instance.Save();
    }

    /// <summary>
    /// Makes the same two calls as OnAllCarUnlock: it unlocks every car and then saves.
    /// </summary>
    public void OnCanPurchaseCarUnlock()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.CarAllUnlock();
        PlayerDataManager.Instance.Save();
    }

    public void OnAllCarUnlock()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.CarAllUnlock();
        PlayerDataManager.Instance.Save();
    }

    public void OnDeskFullClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        // After changing stage clear data, the star and perfect milestones are checked again, so
        // their reward cars follow the stages.
        CommonStage.Instance.AllClearDesk();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    /// <summary>
    /// Sets the desk group to its one-star clear state, then reruns the same milestone checks as
    /// the full clear.
    /// </summary>
    public void OnDeskStar1Clear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.Star1ClearDesk();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    /// <summary>
    /// Uses ClearDesk on the desk group, then reruns the star and perfect checks.
    /// </summary>
    public void OnDeskRewardClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.ClearDesk();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnTableFullClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.AllClearTable();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnTableStar1Clear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.Star1ClearTable();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnTableRewardClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.ClearTable();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnGroundFullClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.AllClearGround();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnGroundStar1Clear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.Star1ClearGround();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnGroundRewardClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.ClearGround();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnBeachFullClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.AllClearBeach();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnBeachStar1Clear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.Star1ClearBeach();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    public void OnBeachRewardClear()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        CommonStage.Instance.ClearBeach();
        PlayerDataManager.Instance.StarChecker();
        PlayerDataManager.Instance.PerfactChecker();
    }

    /// <summary>
    /// Sets the remove-ad flag and saves it right away, so the ad state persists. OnInitAD below
    /// reverses it the same way.
    /// </summary>
    public void OnRemoveAD()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.IsRemoveAD = true;
        PlayerDataManager.Instance.Save();
    }

    public void OnInitAD()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.IsRemoveAD = false;
        PlayerDataManager.Instance.Save();
    }

    /// <summary>
    /// Hands the full reset to InitAll. This handler does no Save and no milestone check of its
    /// own.
    /// </summary>
    public void OnAllInit()
    {
        EffectSoundManager.Instance.PlayButtonNormalSound();
        PlayerDataManager.Instance.InitAll();
    }
}

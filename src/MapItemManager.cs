/*
 * Shows the player's map item stock and either spends an item or earns more through a rewarded ad.
 * Start draws the stock from PlayerDataManager. OnMapView spends one item, saves and raises
 * OnMapViewEvent, or, when nothing can be spent, shows a rewarded ad. That ad's result handler
 * resets the stock after a finished view and then redraws.
 */
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Game;
using SelvaTec.Player;
using UnityEngine.UI;
using SelvaTec.Advertie;

public class MapItemManager : MonoBehaviour {

    public delegate void MapItemManagerDelegate();
    public event MapItemManagerDelegate OnMapViewEvent;

    public Image itemImage;
    public GameObject adView;
    public GameObject numView;
    public Image numImage;
    public Sprite ItemEnableSprite;
    public Sprite ItemDisableSprite;
    public Sprite[] numSprite;


    void Start()
    {
        DisplayItem();
    }

    /// <summary>
    /// A count of zero shows the disabled icon and the ad badge. Any other count shows the enabled
    /// icon with numSprite[count - 1], so a count of 2 uses numSprite[1], and the count must not
    /// exceed numSprite.Length.
    /// </summary>
    private void DisplayItem()
    {
        int itemCount = PlayerDataManager.Instance.MapItemCount;
        if (itemCount == 0)
        {
            itemImage.sprite = ItemDisableSprite;
            itemImage.SetNativeSize();
            numView.SetActive(false);
            adView.SetActive(true);
        }
        else
        {
            itemImage.sprite = ItemEnableSprite;
            itemImage.SetNativeSize();
            numImage.sprite = numSprite[itemCount - 1];
            numImage.SetNativeSize();
            numView.SetActive(true);
            adView.SetActive(false);
        }
    }

    public void OnMapView()
    {
        // When UsedMapItem returns false nothing was spent, so the ad path runs instead of the
        // save and the event.
        if (PlayerDataManager.Instance.UsedMapItem())
        {
            DisplayItem();
            PlayerDataManager.Instance.Save();
            if(OnMapViewEvent != null) OnMapViewEvent();
        }
        else
        {
            ADProc();
        }
    }

    private void ADProc()
    {
        // One handler at a time: it is removed before it is added, on the ad's result and when
        // this object is destroyed, so no other ad's result reaches it.
        RewardADManager.Instance.OnAdResultEvent -= Instance_OnAdResultEvent;
        RewardADManager.Instance.OnAdResultEvent += Instance_OnAdResultEvent;
        RewardADManager.Instance.ShowRewardedAd(RewardADManager.ADTYPE.RESULT_BONUS);
    }

    void Instance_OnAdResultEvent(ADState.STATE state)
    {
        RewardADManager.Instance.OnAdResultEvent -= Instance_OnAdResultEvent;
        switch (state)
        {
            case ADState.STATE.FINISH:
                PlayerDataManager.Instance.InitMapItemCount();
                break;
        }
        // Redraws for every ad state, so a skipped or failed ad leaves the count unchanged but
        // still refreshes the view.
        DisplayItem();
    }

    void OnDestroy()
    {
        RewardADManager.Instance.OnAdResultEvent -= Instance_OnAdResultEvent;
    }
}

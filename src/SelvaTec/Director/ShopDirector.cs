/*
 * Runs the shop scene and switches it between the shop screen and the gold drive mini-game. Init
 * clears the common game state, subscribes to the shop manager's events and the drive manager's
 * back event, then initializes both managers and hides the drive. Starting a drive changes the
 * mode, music, canvas camera and gold position, then shows the drive. Leaving the drive reverses
 * those steps and saves. The back key is routed by the current mode, and pausing or resuming ends
 * or restarts the shop-stay analytics timing.
 */
using UnityEngine;
using SelvaTec.Component;
using SelvaTec.Common;
using SelvaTec.Player;
using SelvaTec.Sound;
using SelvaTec.Shop;

namespace SelvaTec.Director
{
    public class ShopDirector : BaseDirector
    {
        public enum ShopMode
        {
            SHOP,
            DRIVE
        }

        /// <summary>
        /// Decides where the back key goes. Init never sets it, so it starts at the enum default,
        /// SHOP.
        /// </summary>
        ShopMode mode;
        public ShopManager shopManager;

        public GoldDriveManager gdManager;
        public Canvas canvas;
        public Camera shopCam;
        public Camera goldCam;

        public GoldManager GoldManager;

        protected override void FirstRun()
        {


            CommonAnalytics.Instance.StartShopStay();
        }

        protected override void Init()
        {
            CommonState.NetGameType = CommonNetData.GAME.NONE;
            CommonState.PlayState = CommonData.GAME_STATE.NONE;

            // The shop manager's events are subscribed before its Init runs.
            shopManager.OnBackEvent += ShopManager_OnBackEvent;
            shopManager.OnExtractEvent += ShopManager_OnExtractEvent;
            shopManager.OnGoldDriveEvent += ShopManager_OnGoldDriveEvent;
            shopManager.OnHideADEvent += ShopManager_OnHideADEvent;
            shopManager.Init();

            gdManager.OnBackEvent += GdManager_OnBackEvent;

            gdManager.Init();
            // The drive manager is initialized once here and then hidden, so the scene opens on
            // the shop, matching mode's starting value of SHOP.
            gdManager.Hide();
        }

        void ShopManager_OnHideADEvent()
        {
            HideAd();
        }

        void ShopManager_OnExtractEvent()
        {
            SaveCloud();
        }

        /// <summary>
        /// Undoes ShopManager_OnGoldDriveEvent in order: it ends the drive analytics, hides the ad
        /// and moves the gold back, then outDrive restores the shop view.
        /// </summary>
        void GdManager_OnBackEvent()
        {
            CommonAnalytics.Instance.EndGoldDrive();

            HideAd();
            GoldManager.SetShopPosition();

            outDrive();
        }

        /// <summary>
        /// Switches back to the shop view. The cloud save runs before the views swap, and the local
        /// player data is saved last.
        /// </summary>
        void outDrive()
        {
            mode = ShopMode.SHOP;

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayLobbyBGM();
            }

            // The canvas renders through the shop camera here and through goldCam during a drive.
            canvas.worldCamera = shopCam;

            SaveCloud();

            gdManager.Hide();
            shopManager.Show();
            PlayerDataManager.Instance.Save();
        }

        /// <summary>
        /// Passes null to InitDrive, so GoldDriveManager loads the player's saved car model, and
        /// false, so the booster state is applied after its start delay.
        /// </summary>
        void ShopManager_OnGoldDriveEvent(string carModel)
        {
            CommonAnalytics.Instance.StartGoldDrive();

            ShowAd();
            GoldManager.SetDrivePosition();

            mode = ShopMode.DRIVE;
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayGameBGM();
            }

            // The UI canvas follows the drive camera while the drive is shown.
            canvas.worldCamera = goldCam;

            shopManager.Hide();
            gdManager.Show();
            gdManager.InitDrive(null, false);
        }

        void ShopManager_OnBackEvent()
        {
            goLobby();
        }

        /// <summary>
        /// Returns to the scene recorded in CommonState.OldScene, or to the title scene when none
        /// was recorded.
        /// </summary>
        void goLobby()
        {
            Debug.Log("로비로.." + CommonState.OldScene);
            if (CommonState.OldScene != null)
            {
                Debug.Log(CommonState.OldScene);
                LoadScene(CommonState.OldScene, true);

            }
            else
            {
                LoadScene(CommonData.SCENE_TYPE.TITLE);
            }
        }

        protected override void OnBackKeyEvent()
        {
            // In shop mode the shop manager handles the back key.
            switch (mode)
            {
                case ShopMode.SHOP:
                    shopManager.BackEvent();
                    break;
                case ShopMode.DRIVE:
                    // The back key leaves the drive as the drive's back button does.
                    GdManager_OnBackEvent();
                    break;
            }
        }

        protected override void OnPause(bool isPause)
        {
            // Pausing ends the current shop-stay timing, and resuming starts a new one.
            if (isPause)
            {
                CommonAnalytics.Instance.EndShopStay();
            }
            else
            {
                CommonAnalytics.Instance.StartShopStay();
            }
        }
    }
}

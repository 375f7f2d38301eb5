// Stand-in for the game's shop scene (not written: no art or layout): the shop director with its
// car list, box and gold drive, as its inspector would wire them.
using System;
using UnityEngine;
using SelvaTec.Component;
using SelvaTec.Director;
using SelvaTec.Shop;
using SelvaTec.Shop.UI;

namespace Player
{
    public static partial class Scenes
    {
        /// <summary>
        /// The shop: one gold view that the shop screen and the gold drive share; the car list as
        /// 58 items 2.2 apart under scrollManager/Contents, each a drag target tagged ScrollContent;
        /// the box button (BoxBtn) and the box (box_ani) as the colliders ShopManager's taps look
        /// for; the UI labels inside the buttons and views that show them; the achievement popup's
        /// 12 car pictures; the gold drive's ad, 5 minutes apart, without the lobby's message view.
        /// </summary>
        private static void shop()
        {
            ShopDirector d = director<ShopDirector>(false);
            d.shopCam = mainCamera;
            d.GoldManager = Wiring.NewObject("GoldManager", new Type[] { typeof(GoldManager) }, d.transform).GetComponent<GoldManager>();
            Wiring.Fill(d.GoldManager.gameObject);
            Wiring.ArrayLengths["AchievementPopupManager.CarList"] = 12;

            ShopManager shop = Wiring.NewObject("shopManager", new Type[] { typeof(ShopManager) }, d.transform).GetComponent<ShopManager>();
            d.shopManager = shop;
            shop.mainCam = mainCamera;
            shop.uiManager = Wiring.NewObject("uiManager", new Type[] { typeof(ShopUIManager) }, shop.transform).GetComponent<ShopUIManager>();
            shop.uiManager.goldManager = d.GoldManager;
            Wiring.Fill(shop.uiManager.gameObject);
            shop.scrollManager = Wiring.NewObject("scrollManager", new Type[] { typeof(ScrollViewManager) }, shop.transform).GetComponent<ScrollViewManager>();
            Transform contents = Wiring.NewObject("Contents", new Type[0], shop.scrollManager.transform).transform;
            for (int i = 1; i <= Prefabs.CarCount; i++)
            {
                GameObject item = child("Car" + i, contents, new Vector3(2.2f * (i - 1), 0f, 0f), "ScrollContent", typeof(ShopCarItem), typeof(BoxCollider));
                item.GetComponent<ShopCarItem>().CarName = item.name;
                Wiring.Fill(item);
            }
            Wiring.Fill(shop.gameObject);
            shop.noAdInfoView.SetActive(false);
            child("BoxBtn", shop.buyBoxBtn.transform, Vector3.zero, null, typeof(BoxCollider));
            child("box_ani", shop.boxView.boxView.transform, Vector3.zero, null, typeof(BoxCollider));

            ShopUIManager ui = shop.uiManager;
            Wiring.Under(ui.selectBtn.gameObject, ui.selectText);
            Wiring.Under(ui.bonusBtn.gameObject, ui.bonusText, ui.bonusCountText);
            Wiring.Under(ui.noAdView, ui.noAdPurchaseBtn, ui.noAdCancelBtn);
            Wiring.Under(ui.noAdPurchaseBtn.gameObject, ui.noAdPurchaseText);
            Wiring.Under(ui.noAdCancelBtn.gameObject, ui.noAdCancelText);
            Wiring.Under(ui.boxCancelBtn.gameObject, ui.boxCancelText);
            Wiring.Under(ui.alreadyHasView, ui.alreadyHasText);
            Wiring.Under(ui.extractView, ui.extractNameManager, ui.alreadyHasView, ui.extractConfirmBtn, ui.extractOnceMoreBtn);
            Wiring.Under(ui.extractConfirmBtn.gameObject, ui.extractConfirmText);
            Wiring.Under(ui.extractOnceMoreBtn.gameObject, ui.extractOnceMoreText);
            Wiring.Under(ui.abilityManager.ConditionView, ui.abilityManager.ConditionText);

            GoldDriveManager drive = Wiring.NewObject("gdManager", new Type[] { typeof(GoldDriveManager) }, d.transform).GetComponent<GoldDriveManager>();
            d.gdManager = drive;
            d.goldCam = drive.mainCam = Wiring.NewObject("goldCam", new Type[] { typeof(Camera) }, drive.transform).GetComponent<Camera>();
            drive.uiManager = Wiring.NewObject("uiManager", new Type[] { typeof(GoldDriveUIManager) }, drive.transform).GetComponent<GoldDriveUIManager>();
            drive.uiManager.goldManager = d.GoldManager;
            Wiring.Fill(drive.uiManager.gameObject);
            drive.uiManager.rewardManager.TermMinute = 5;
            Wiring.Under(drive.uiManager.messageView, drive.uiManager.message);
            drive.uiManager.messageView.SetActive(false);
            Wiring.Fill(drive.gameObject);
            fill(d);
        }
    }
}

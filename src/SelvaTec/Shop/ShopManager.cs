/*
 * Runs the car shop screen: a horizontal list of ShopCarItem entries, a 3D preview of the selected
 * car, coin and in-app purchases, and a mystery box that unlocks a car. Init wires handlers on the
 * box view, CommonIAP and the UI manager, then builds the list from scrollManager.ItemList.
 * carModelList, carItemList and that array share one order, so an index found in one is used in
 * the others. Update reads shopState each frame: in NONE it watches for a tap on the box button,
 * in TOUCH for a tap on the box, and other states ignore input. A box goes from ClearScreen
 * (READY), to the box view's ready-to-touch event (TOUCH), to the tap that charges 500 coins
 * unless a bonus draw is pending (COMPLETE), to the UI's extract-complete event, which restores
 * the list.
 */
using UnityEngine;
using System.Collections;
using SelvaTec.Common;
using SelvaTec.Player;
using System.Collections.Generic;
using SelvaTec.Shop.UI;
using SelvaTec.Component;
using SelvaTec.Game;

namespace SelvaTec.Shop
{
	public class ShopManager : MonoBehaviour {
		
		public delegate void ShopManagerDelegate();
		
		public delegate void ShopManagerDriveDelegate(string carModel);
		
		/// <summary>
		/// Raised by the back handlers when the shop is to be left; BackEvent raises it only when
		/// no popup, alert or box screen is open.
		/// </summary>
		public event ShopManagerDelegate 		OnBackEvent;
		
		/// <summary>
		/// Raised once a drawn car has been unlocked and the list restored.
		/// </summary>
		public event ShopManagerDelegate		OnExtractEvent;
		
		/// <summary>
		/// Raised only by the new ad-removal purchase path, not when ad removal is reported as
		/// already owned.
		/// </summary>
		public event ShopManagerDelegate 		OnHideADEvent;

		/// <summary>
		/// Carries the CarName of the item selected when the UI's gold drive button fired.
		/// </summary>
		public event ShopManagerDriveDelegate 	OnGoldDriveEvent;

		public GameObject[] backgroundEffect;
		public ShopUIManager uiManager;
		
		public GameObject selectedPicker;
		public ScrollViewManager scrollManager;
		
		public GameObject shopInfoObj;
		
		public GameObject buyBoxBtn;
		public GameObject buyBoxActive;
		public GameObject buyBoxDeActive;
		public BoxManager boxView;
		
		public GameObject shadowMark;
		
		/// <summary>
		/// Preview instance of the selected car, parented to shopInfoObj; the old one is destroyed
		/// each time a new prefab loads.
		/// </summary>
		private GameObject selectedCar;
		
		/// <summary>
		/// CarName of each list item, in ItemList order; setUnlock and findShopItem turn a model
		/// name into an index through this list.
		/// </summary>
		private List<string> carModelList;
		
		private List<ShopCarItem> carItemList;
		
		/// <summary>
		/// Item now previewed; compared by reference and set only in scrollToCar(ShopCarItem).
		/// </summary>
		private ShopCarItem selectedItem;
		
		private CommonData.BOX_STATE shopState;

		public Camera mainCam;
		
		public GameObject noAdInfoView;

		/// <summary>
		/// Non-null while a bonus draw is pending: the next box is shown as BONUS and its tap
		/// charges no coins. Cleared after an extraction, a cancel or an extract-once-more.
		/// </summary>
		private PlayerData.Bonus ExtractBonus;

		/// <summary>
		/// True only from the box's ready-to-touch event until the tap or a cancel; BackEvent
		/// cancels a box only while it is set.
		/// </summary>
		private bool isCanBoxCancel;

		#region INIT
		/// <summary>
		/// Order matters: the box view is hidden and its events wired before the scroll items are
		/// built.
		/// </summary>
		public void Init(){
			// Reads mainCam and backgroundEffect, so both must be assigned before Init.
			setEffectPosition();
			this.boxView.Hide();
			this.boxView.OnReadyToTouchEvent += BoxView_OnReadyToTouchEvent;
			this.boxView.OnExtractCoinEvent += BoxView_OnExtractCoinEvent;
			this.boxView.OnExtractTitleEvent += BoxView_OnExtractTitleEvent;
			this.initIAP();
			this.initUI();
			// Also previews and marks the car stored in PlayerDataManager.CarModel.
			this.initScrollItem();
			this.setBuyBoxActive ();

			this.SetLanguage ();
		}
		#endregion

		#region Adjument Position
		private void AdjumentPosition(){
			// Lifts shopInfoObj from y 2.55 to 3.28 once ads are removed; called after an
			// ad-removal purchase.
			float pos = 2.55f;
			if (PlayerDataManager.Instance.IsRemoveAD) {
				pos = 3.28f;
			}
			shopInfoObj.transform.localPosition = new Vector3(shopInfoObj.transform.localPosition.x, pos , shopInfoObj.transform.localPosition.z);
		}
		#endregion

		#region Korean
		[Header("언어")]
		public SpriteRenderer touchBoxSprite;

		public SpriteRenderer congratulationSprite;

		public SpriteRenderer noadSprite;

		/// <summary>
		/// Swaps three sprites to the images of the current CommonLanguage setting.
		/// </summary>
		private void SetLanguage(){
			Debug.Log("언어 : " + CommonLanguage.Language);
			CommonLanguage.Instance.SetSprite (this.touchBoxSprite, CommonLanguage.Image.SHOP_TOUCHBOX);
			CommonLanguage.Instance.SetSprite (this.congratulationSprite, CommonLanguage.Image.SHOP_CONGRATULATION);
			CommonLanguage.Instance.SetSprite (this.noadSprite, CommonLanguage.Image.SHOP_NOAD_POP);
		}

		#endregion

		#region UI Init
		/// <summary>
		/// Each call adds another subscription with +=, so initUI is meant to run once per
		/// instance, through Init.
		/// </summary>
		private void initUI(){
				uiManager.OnCoinPurchaseEvent 	+= UiManager_OnCoinPurchaseEvent;
				uiManager.OnLightOnCompleteEvent 	+= UiManager_OnLightOnCompleteEvent;
				uiManager.OnLightOffCompleteEvent 	+= UiManager_OnLightOffCompleteEvent;
				uiManager.OnExtractCompleteEvent 	+= UiManager_OnExtractCompleteEvent;
				uiManager.OnBackEvent 		+= UiManager_OnBackEvent;
				uiManager.OnIAPEvent 		+= UiManager_OnIAPEvent;
				uiManager.OnSelectedEvent 	+= UiManager_OnSelectedEvent;
				uiManager.OnGoldDriveEvent  += UiManager_OnGoldDriveEvent;
				uiManager.OnNoADEvent 		+= UiManager_OnNoADEvent;
				uiManager.OnNoAdPurchaseEvent += UiManager_OnNoAdPurchaseEvent;
				uiManager.OnNoADCancelEvent += UiManager_OnNoADCancelEvent;

				uiManager.OnBonusExtractEvent += UiManager_OnBonusExtractEvent;
				uiManager.OnExtractOnceMoreEvent += UiManager_OnExtractOnceMoreEvent;
				uiManager.OnExtractCancelEvent += UiManager_OnExtractCancelEvent;

				uiManager.OnBoxPayCheckEvent += UiManager_OnBoxPayCheckEvent;

				uiManager.OnAchievementPopupOpenEvent += UiManager_OnAchievementPopupOpenEvent;
				uiManager.OnAchievementPopupCloseEvent += UiManager_OnAchievementPopupCloseEvent;

				uiManager.OnUnlockCarEvent += UiManager_OnUnlockCarEvent;

				

				uiManager.Init();
			UpdateCarCount ();
		}

		private void UiManager_OnUnlockCarEvent (string cn)
		{
			setUnlock (cn);
		}

		/// <summary>
		/// Undoes the open handler: shopState back to NONE so Update watches the box button again.
		/// </summary>
		private void UiManager_OnAchievementPopupCloseEvent ()
		{
			shopState = CommonData.BOX_STATE.NONE;
			scrollManager.Scroll (true);
		}

		/// <summary>
		/// LOCK is handled by no case in Update, so taps on the box button are ignored while the
		/// achievement popup is open.
		/// </summary>
		private void UiManager_OnAchievementPopupOpenEvent ()
		{
			shopState = CommonData.BOX_STATE.LOCK;
			scrollManager.Scroll (false);
		}

		private void UiManager_OnBoxPayCheckEvent ()
		{
			setBuyBoxActive ();
		}

	

		private void UiManager_OnExtractCancelEvent ()
		{
			MiniBoxCancel ();
		}

		/// <summary>
		/// Unlocks the car just drawn, then goes straight back into the box screen via ClearScreen
		/// without resetting to the shop list. ExtractBonus is cleared first, as the next box is
		/// paid.
		/// </summary>
		private void UiManager_OnExtractOnceMoreEvent (string carModel)
		{
			setUnlock (carModel);
			ExtractBonus = null;
			ClearScreen ();
		}

		private void UiManager_OnBonusExtractEvent ()
		{
			extractBonusCar ();
		}
		#endregion
		
		#region NoAD
		/// <summary>
		/// Closing the no-ad view restores the scrolling that UiManager_OnNoADEvent stopped.
		/// </summary>
		private void UiManager_OnNoADCancelEvent ()
		{
			scrollManager.Scroll (true);
			noAdInfoView.SetActive (false);
		}

		private void UiManager_OnNoAdPurchaseEvent ()
		{
			CommonIAP.Instance.NoAdPurchase();
		}
		#endregion

		#region NoAd
		private void UiManager_OnNoADEvent ()
		{
			scrollManager.Scroll (false);
			noAdInfoView.SetActive (true);
		}
		#endregion
		
		#region Drive
		private void UiManager_OnGoldDriveEvent ()
		{
			if (this.OnGoldDriveEvent != null) {
				OnGoldDriveEvent (selectedItem.CarName);
			}
		}
		#endregion
		
		#region IAP
		private void initIAP(){
			CommonIAP.Instance.ReleaseEvent();
			CommonIAP.Instance.OnCarPurchaseEvent 	+= IapManager_OnCarPurchaseEvent;
			CommonIAP.Instance.OnNoAdPurchaseEvent 	+= IapManager_OnNoAdPurchaseEvent;
			CommonIAP.Instance.OnNoAdPurchasedEvent += Instance_OnNoAdPurchasedEvent;
			CommonIAP.Instance.OnPurchaseFailEvent+= IapManager_OnPurchaseFailEvent;

			CommonIAP.Instance.OnPurchasedProductEvent += Instance_OnPurchasedProductEvent;
			
		}

		/// <summary>
		/// Ad removal reported as already owned: grants the same three cars as a new purchase and
		/// closes the no-ad view, then shows a message whose callback re-enables scrolling. It
		/// neither raises OnHideADEvent nor moves shopInfoObj.
		/// </summary>
		private void Instance_OnNoAdPurchasedEvent ()
		{
			uiManager.SetADFree ();
			PlayerDataManager.Instance.IsRemoveAD = true;
			PlayerDataManager.Instance.SetPurchase ("Car25", CommonData.PurchaseType.IN_APP);
			PlayerDataManager.Instance.SetPurchase ("Car28", CommonData.PurchaseType.IN_APP);
			PlayerDataManager.Instance.SetPurchase ("Car33", CommonData.PurchaseType.IN_APP);
			this.setUnlock ("Car25");
			this.setUnlock ("Car28");
			this.setUnlock ("Car33");
			uiManager.NoAdCancel ();
			AlertManager.Instance.Message (CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_ALREADY_NOAD), OnAlreadyPurchased);
		}

		/// <summary>
		/// The progress alert from UiManager_OnIAPEvent is closed before the message, then the car
		/// is recorded as in-app and unlocked.
		/// </summary>
		private void Instance_OnPurchasedProductEvent(string carModel){
			AlertManager.Instance.Close ();
			AlertManager.Instance.Message (CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_ALREADY_PURCHASED) , OnAlreadyPurchased);
			PlayerDataManager.Instance.SetPurchase (carModel, CommonData.PurchaseType.IN_APP);
			this.setUnlock (carModel);
		}

		public void OnAlreadyPurchased(bool isConfirm){
			scrollManager.Scroll(true);
		}

		/// <summary>
		/// Undoes UiManager_OnIAPEvent's progress alert and scroll lock; nothing is recorded.
		/// </summary>
		private void IapManager_OnPurchaseFailEvent()
		{
			this.purchaseComplete();
		}

		/// <summary>
		/// New ad-removal purchase: besides granting Car25, Car28 and Car33, it raises
		/// OnHideADEvent and moves shopInfoObj up.
		/// </summary>
		private void IapManager_OnNoAdPurchaseEvent ()
		{
			noAdInfoView.SetActive(false);
			uiManager.SetADFree();
			PlayerDataManager.Instance.IsRemoveAD = true;
			PlayerDataManager.Instance.SetPurchase ("Car25", CommonData.PurchaseType.IN_APP);
			PlayerDataManager.Instance.SetPurchase ("Car28", CommonData.PurchaseType.IN_APP);
			PlayerDataManager.Instance.SetPurchase ("Car33", CommonData.PurchaseType.IN_APP);
			this.setUnlock ("Car25");
			this.setUnlock ("Car28");
			this.setUnlock ("Car33");
			if(this.OnHideADEvent != null){
				this.OnHideADEvent();
			}
			this.AdjumentPosition();
			this.purchaseComplete();
		}
		
		/// <summary>
		/// SetPurchase must come first, as setUnlock unlocks an item only when PlayerDataManager
		/// reports it purchased.
		/// </summary>
		private void IapManager_OnCarPurchaseEvent (string carModel)
		{
			PlayerDataManager.Instance.SetPurchase(carModel, CommonData.PurchaseType.IN_APP);
			this.setUnlock(carModel);
			this.purchaseComplete();
		}
		
		private void purchaseComplete(){
			scrollManager.Scroll(true);
			AlertManager.Instance.Close();
		}
		#endregion

		#region EVENT
		/// <summary>
		/// A confirm dialog routes the answer to purchase.
		/// </summary>
		private void UiManager_OnCoinPurchaseEvent (){
			AlertManager.Instance.Confirm(CommonLanguage.Instance.Message (CommonLanguage.WORD.ALERT_TITLE_CONFIRM), CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_PURCHASE_CONFIRM), purchase);
		}
		
		/// <summary>
		/// The box is opened with ExtractBonus as it stands, null for a paid box.
		/// </summary>
		private void UiManager_OnLightOnCompleteEvent ()
		{
			boxView.Extract (this.ExtractBonus);
			uiManager.SetLight(false);
		}
		
		private void UiManager_OnLightOffCompleteEvent ()
		{
			// The coroutine is started by name, so the string must match LightOffDelay exactly.
			StartCoroutine("LightOffDelay");
		}
		
		IEnumerator LightOffDelay(){
			yield return new WaitForSeconds(0.5f);
			uiManager.SetBoxCompleteState();
		}
		
		/// <summary>
		/// Restores the list, unlocks the drawn car and makes it the selection. scrollToCar builds
		/// the preview; scrollToItem then finds it already selected and only moves the scroll view
		/// to its index.
		/// </summary>
		private void UiManager_OnExtractCompleteEvent (string carModel)
		{
			Debug.Log("박스꺼내기 완료!");
			this.initScreen();
			this.setUnlock(carModel);
			this.setBuyBoxActive();
			this.scrollToCar(carModel);
			this.scrollToItem(carModel);

			uiManager.SetGoldManagerVisible(true);
			uiManager.SetPerfactVisible(true);
			uiManager.SetStarVisible(true);

			ExtractBonus = null;

			if(this.OnExtractEvent != null){
				this.OnExtractEvent();
			}

			this.UpdateCarCount();
		}
		
		/// <summary>
		/// Coin purchase of the selected car: its CommonCarManager price is paid through the gold
		/// view, and a short balance is refused with a message, as the box button does.
		/// </summary>
		private void purchase(bool isConfirm){
			if(isConfirm){
				// PayCoin failing leaves the car locked and unrecorded.
				if(uiManager.PayCoin(CommonCarManager.Instance.CoinPrice(selectedItem.CarName))){
					PlayerDataManager.Instance.SetPurchase(selectedItem.CarName, CommonData.PurchaseType.GOLD);
					setUnlock(selectedItem.CarName);
					setBuyBoxActive();
				}else{
					AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_CONFIRM), CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_NOT_ENOUGH_GOLD), null);
				}
			}
		}
		
		private void UiManager_OnSelectedEvent ()
		{
			carSelected(selectedItem);
		}
		
		/// <summary>
		/// The progress alert and scroll lock stay until CommonIAP reports a purchase, a failure or
		/// an owned product.
		/// </summary>
		private void UiManager_OnIAPEvent ()
		{
			AlertManager.Instance.Progress(CommonLanguage.Instance.Message (CommonLanguage.WORD.ALERT_TITLE_PROGRESS), CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_IAPING), false, null);
			scrollManager.Scroll(false);
			string carModel = selectedItem.CarName;
			
			CommonIAP.Instance.CarPurchase(carModel);
		}
		
		private void UiManager_OnBackEvent ()
		{
			if(this.OnBackEvent != null){
				this.OnBackEvent();
			}
		}
		
		private void UpdateCarCount(){
			uiManager.SetCarCount(PlayerDataManager.Instance.CarCount);
		}
		#endregion
		
		#region Buy Box Active
		/// <summary>
		/// 500 is the same price boxButtonChecker checks and boxTouch charges; exactly one of the
		/// two button looks is active.
		/// </summary>
		private void setBuyBoxActive(){
			if(PlayerDataManager.Instance.PayCheck(500)){
				buyBoxDeActive.SetActive(false);
				buyBoxActive.SetActive(true);
			}else{
				buyBoxDeActive.SetActive(true);
				buyBoxActive.SetActive(false);
			}
		}
		#endregion
		
		#region Unlock
		/// <summary>
		/// The index found in carModelList is used on scrollManager.ItemList, relying on their
		/// shared order. Unknown names are only logged; a known but unpurchased car stays locked,
		/// e.g. setUnlock("Car25") before SetPurchase does nothing.
		/// </summary>
		private void setUnlock(string cn){
			
			int index = carModelList.IndexOf(cn);
			Debug.Log("언락합니다 : " + cn);
			if(index != -1){
				ShopCarItem sci = scrollManager.ItemList[index];
				if(PlayerDataManager.Instance.IsPurchased(sci.CarName)){
					sci.setLock(false);
					// The UI gets the select view if the unlocked item is the one being previewed,
					// otherwise the clear view.
					if(sci.Equals(selectedItem)){
						uiManager.setSelectView();
					}else{
						uiManager.setClearView();
					}
				}
			}else{
				Debug.Log(cn + "Unlock Fail");
			}
		}
		#endregion
		
		#region 박스 관련
		private void BoxView_OnExtractTitleEvent (string carModel, string carName, bool isNewCar, CommonData.MINIBOX_TYPE boxType)
		{
			uiManager.setExtractCarName(carModel, carName, isNewCar, boxType);
		}
		
		/// <summary>
		/// Coins from the box go straight into PlayerDataManager, then the gold view, name label
		/// and bonus count are refreshed.
		/// </summary>
		private void BoxView_OnExtractCoinEvent (int coin)
		{
			PlayerDataManager.Instance.AddCoin(coin);
			uiManager.UpdateGoldView();
			uiManager.SetExtractCarNameHide();
			
			uiManager.UpdateBonusCount();
		}

		/// <summary>
		/// Moving to TOUCH here lets Update start watching for the tap on the box.
		/// </summary>
		private void BoxView_OnReadyToTouchEvent ()
		{
			isCanBoxCancel = true;
			uiManager.SetBoxCancelBtnVisible (true);
			uiManager.SetGoldManagerVisible(true);
			shopState = CommonData.BOX_STATE.TOUCH;
		}
		#endregion
		
		#region Update
		void Start(){
		}
		
		/// <summary>
		/// READY, COMPLETE and LOCK have no case, so input is ignored in those states.
		/// </summary>
		void Update(){
			switch (shopState) {
			case CommonData.BOX_STATE.NONE:
				boxButtonChecker();
				break;
			case CommonData.BOX_STATE.TOUCH:
				boxTouch();
				break;
				
			}
		}
		
		/// <summary>
		/// Acts only on the frame mouse button 0 goes down over a collider named "box_ani". A paid
		/// box counts an extraction, charges 500 coins and logs the purchase; a bonus box skips all
		/// three. COMPLETE then stops further taps, and cancelling is no longer allowed.
		/// </summary>
		private void boxTouch(){
			RaycastHit hit;
			Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
			
			if(Input.GetMouseButtonDown(0)){
				if(Physics.Raycast(ray, out hit)){
					if(hit.collider.gameObject.name.Equals("box_ani")){
						if (this.ExtractBonus == null) {
							PlayerDataManager.Instance.AddExtractCount ();
							uiManager.PayCoin (500);
							CommonAnalytics.Instance.BuyBox ();
						}
						this.isCanBoxCancel = false;
						shopState = CommonData.BOX_STATE.COMPLETE;
						boxView.ShowTouchAction();
						uiManager.BoxOpenStart();
						StartCoroutine(lightAct());
					}
				}
			}
		}

		
		
		/// <summary>
		/// After 0.5 s the gold view shows the charge and the light turns on; the box itself opens
		/// in UiManager_OnLightOnCompleteEvent.
		/// </summary>
		IEnumerator lightAct(){
			yield return new WaitForSeconds(0.5f);
			uiManager.UpdateGoldView();
			uiManager.SetLight(true);
		}
		
		/// <summary>
		/// Scrolling is stopped before the coin check, so each branch must restore it: the box path
		/// through initScreen, the short path through buyCancel.
		/// </summary>
		private void boxButtonChecker(){
			RaycastHit hit;
			Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
			
			if(Input.GetMouseButtonDown(0)){
				if(Physics.Raycast(ray, out hit)){
					if(hit.collider.gameObject.name.Equals("BoxBtn")){
						scrollManager.Scroll(false);
						if(PlayerDataManager.Instance.PayCheck(500)){
							ClearScreen();
						}else{
							AlertManager.Instance.Message(CommonLanguage.Instance.Message(CommonLanguage.WORD.ALERT_TITLE_CONFIRM), CommonLanguage.Instance.Message (CommonLanguage.WORD.SHOP_NOT_ENOUGH_GOLD), buyCancel);
						}
					}
				}
			}
		}
		
		private void buyCancel(bool isConfirm){
			scrollManager.Scroll(true);
		}
		
		/// <summary>
		/// A confirmed answer shows the paid box; a declined one restores scrolling.
		/// </summary>
		private void buyBox(bool isConfirm){
			if(isConfirm){
				ClearScreen();
			}else{
				scrollManager.Scroll(true);
			}
		}
		
		/// <summary>
		/// Reverses ClearScreen's hiding and returns to NONE; gold, perfact and star visibility are
		/// restored by the callers.
		/// </summary>
		private void initScreen(){
			uiManager.ShowUI();
			scrollManager.gameObject.SetActive(true);
			buyBoxBtn.SetActive(true);
			
			shopInfoObj.SetActive(true);
			
			scrollManager.Scroll(true);
			boxView.Hide();
			shopState = CommonData.BOX_STATE.NONE;
		}
		
		/// <summary>
		/// READY keeps Update from reading taps until the box view reports ready to touch. The box
		/// type is BONUS whenever ExtractBonus is set, so extractBonusCar must assign it before
		/// calling here.
		/// </summary>
		private void ClearScreen(){
			this.shopState = CommonData.BOX_STATE.READY;
			uiManager.HideUI();
			Debug.Log("골드숨겨!");
			uiManager.SetGoldManagerVisible(false);
			uiManager.SetPerfactVisible(false);
			uiManager.SetStarVisible(false);
			uiManager.SetBoxState();
			scrollManager.gameObject.SetActive(false);
			buyBoxBtn.SetActive(false);
			
			shopInfoObj.SetActive(false);

			CommonData.MINIBOX_TYPE type = CommonData.MINIBOX_TYPE.PAY;

			if (ExtractBonus != null) {
				type = CommonData.MINIBOX_TYPE.BONUS;
			}

			boxView.Show(type);
			
		}

		/// <summary>
		/// Coins are taken only on the box tap, so a cancel before it costs nothing. UpdateCarState
		/// reads selectedCar, so a preview must already exist.
		/// </summary>
		private void MiniBoxCancel(){
			this.isCanBoxCancel = false;
			shopState = CommonData.BOX_STATE.NONE;
			this.initScreen();
			this.setBuyBoxActive();
			this.UpdateCarState();
			ExtractBonus = null;
			uiManager.SetBoxNoneState();
			uiManager.SetPerfactVisible(true);
			uiManager.SetStarVisible(true);
			uiManager.SetBoxCancelBtnVisible(false);
			uiManager.SetGoldManagerVisible(true);
		}
		
		public void OnGoMain(){
			if(this.OnBackEvent != null){
				this.OnBackEvent();
			}
		}
		#endregion
		
		#region SHOPLIST
		/// <summary>
		/// Items are laid out 2.2 apart on x from 0: item 3 sits at 6.6. Purchased cars are
		/// unlocked; among locked ones, the listed models also get a shadow.
		/// </summary>
		private void initScrollItem(){
			scrollManager.OnCarSelectedEvent += ScrollManager_OnCarSelectedEvent;
			scrollManager.Init();
			carModelList = new List<string>();
			carItemList = new List<ShopCarItem>();
			ShopCarItem[] items = scrollManager.ItemList;
			
			float pos = 0;
			for (int i = 0, length = items.Length; i < length; i++) {
				ShopCarItem sci = items[i];
				sci.Init();
				carItemList.Add(sci);
				carModelList.Add(sci.CarName);
				
				sci.transform.localPosition = new Vector3(pos, 0, 0);
				pos += 2.2f;
				
				if(PlayerDataManager.Instance.IsPurchased(sci.CarName)){
					sci.setLock(false);
				}else {
					
					if(sci.CarName.Equals("Car10") || sci.CarName.Equals("Car19") || sci.CarName.Equals("Car29") || sci.CarName.Equals("Car32") || sci.CarName.Equals("Car40") || sci.CarName.Equals("Car50") || sci.CarName.Equals("Car51") || sci.CarName.Equals("Car52") || sci.CarName.Equals("Car53") || sci.CarName.Equals("Car54") || sci.CarName.Equals("Car58")){
						sci.setShadow(true);
						sci.setLock(true);
					}else{
						sci.setLock(true);
					}
				}
				
			}
			// The stored model is previewed and scrolled to, then marked with the picker.
			this.scrollToItem(PlayerDataManager.Instance.CarModel);
			this.carSelected(PlayerDataManager.Instance.CarModel);
			uiManager.SetTotalCarCount(items.Length);
		}

		/// <summary>
		/// The cast with as yields null for other types, which scrollToCar treats as a new
		/// selection without loading a preview.
		/// </summary>
		private void ScrollManager_OnCarSelectedEvent (object obj){
			ShopCarItem sci = obj as ShopCarItem;
			scrollToCar(sci);
		}
		
		private int findShopItemIndex(string carModel){
			return this.carModelList.IndexOf(carModel);
		}
		
		/// <summary>
		/// Returns null when the model is not in the list.
		/// </summary>
		private ShopCarItem findShopItem(string carModel){
			ShopCarItem sItem = null;
			int index = this.findShopItemIndex(carModel);
			if( index != -1){
				sItem = carItemList[index];
			}
			return sItem;
		}
		
		/// <summary>
		/// Unknown models change neither the preview nor the scroll position.
		/// </summary>
		private void scrollToItem(string carModel){
			int index = this.scrollToCar(carModel);
			
			if(index != -1){
				scrollManager.ScrollTo(index);
			}
		}
		
		/// <summary>
		/// Returns the list index, or -1 when the model is unknown.
		/// </summary>
		private int scrollToCar(string carModel){
			
			int index = this.findShopItemIndex(carModel);
			if(index != -1){
				ShopCarItem sItem = carItemList[index];
				this.scrollToCar(sItem);
			}
			return index;
		}
		
		/// <summary>
		/// Does nothing when the item is already selected. The prefab comes from Resources at
		/// "Car/" plus CarName; if none loads, selectedItem changes but the old preview stays.
		/// Car55 and Car56 sit 0.6 higher. The prefab must carry a CarManager.
		/// </summary>
		private void scrollToCar(ShopCarItem sItem){
			if(selectedItem != sItem){
				selectedItem = sItem;
				if(selectedItem != null){
					GameObject resItem = Resources.Load<GameObject>("Car/" + selectedItem.CarName);
					
					if(resItem != null){
						if(selectedCar != null){
							Destroy(selectedCar);
						}
						selectedCar = Instantiate<GameObject>(resItem);
						selectedCar.transform.parent = shopInfoObj.transform;
						
						if("Car55".Equals(selectedItem.CarName) || "Car56".Equals(selectedItem.CarName)){
							selectedCar.transform.localPosition = new Vector3(0, 0.6f, 0);
						}else{
							selectedCar.transform.localPosition = Vector3.zero;
						}
						selectedCar.transform.localScale = new Vector3(1, 1, 1);
						CarManager cm = selectedCar.GetComponent<CarManager>();
						cm.IsSpecialSound = false;
						cm.Init();
						cm.Running();
						this.UpdateCarState();
					}
				}
			}
		}

		/// <summary>
		/// Three groups: the ad-removal cars (Car25, Car28, Car33) get no shadow mark and true as
		/// the last argument; the listed shadow models get false and show a shadow on the car and
		/// the mark until purchased; all others show no shadow.
		/// </summary>
		private void UpdateCarState(){
			string carModel = selectedItem.CarName;
			CarManager cm = selectedCar.GetComponent<CarManager>();
			bool isPurchase = PlayerDataManager.Instance.IsPurchased(carModel);

			if(carModel.Equals("Car25") || carModel.Equals("Car28") || carModel.Equals("Car33")){
				shadowMark.SetActive(false);
				uiManager.UpdateCarInfo(cm, isPurchase, true);
			}else if(carModel.Equals("Car10") || carModel.Equals("Car19") || carModel.Equals("Car29") || carModel.Equals("Car32") || carModel.Equals("Car40") || carModel.Equals("Car50") || carModel.Equals("Car51") || carModel.Equals("Car52") || carModel.Equals("Car53") || carModel.Equals("Car54") || carModel.Equals("Car58")){
				uiManager.UpdateCarInfo(cm, isPurchase, false);
				if(isPurchase){
					cm.SetShadow(false);
					shadowMark.SetActive(false);
				}else{
					cm.SetShadow(true);
					shadowMark.SetActive(true);
				}
					
			}else{
				uiManager.UpdateCarInfo(cm, isPurchase, true);
				shadowMark.SetActive(false);
				cm.SetShadow(false);
			}
		}
		
		public void CarSelected(){
			this.carSelected(this.selectedItem);
		}
		
		private void carSelected(string carModel){
			ShopCarItem selectedItem = this.findShopItem(carModel);
			this.carSelected(selectedItem);
		}
		
		/// <summary>
		/// Persists the choice immediately. The picker is reparented with worldPositionStays false,
		/// so it keeps its local offset under the new item. Null input is ignored.
		/// </summary>
		private void carSelected(ShopCarItem selectedItem){
			if(selectedItem != null){
				Debug.Log("카 변경 : " + selectedItem.CarName);
				PlayerDataManager.Instance.CarModel = selectedItem.CarName;
				PlayerDataManager.Instance.Save();
				selectedPicker.transform.SetParent(selectedItem.gameObject.transform, false);
			}
		}
		#endregion

		#region 보너스 관련
		/// <summary>
		/// A null bonus from GetBonus leaves the shop as it is; otherwise the box screen opens in
		/// BONUS mode.
		/// </summary>
		private void extractBonusCar(){
			ExtractBonus = PlayerDataManager.Instance.GetBonus();
			if(ExtractBonus != null){
				ClearScreen();
			}else{
				Debug.Log("보너스 업따");
			}
		}
		#endregion

		#region Show Hide
		public void Show ()
		{
			this.gameObject.SetActive(true);
			// The coin balance is re-checked each time the shop is shown.
			this.setBuyBoxActive();
			uiManager.Show();
		}
		
		public void Hide ()
		{
			this.gameObject.SetActive(false);
			uiManager.Hide();
		}
		#endregion
		
		#region Set Effect Position
		/// <summary>
		/// The view width is 2 × orthographicSize × aspect, and the two effects sit at ±(width/2 −
		/// 2.39). With size 5 and aspect 16/9: width 17.78, so ±6.50. Both are then hidden.
		/// </summary>
		private void setEffectPosition(){
			float ort = 2 * mainCam.orthographicSize;
			float width = ort * Camera.main.aspect;
			float calcWidth = width / 2 - 2.39f;
			
			backgroundEffect[0].transform.localPosition = new Vector3(-calcWidth, backgroundEffect[0].transform.localPosition.y, backgroundEffect[0].transform.localPosition.z);
			backgroundEffect[1].transform.localPosition = new Vector3(calcWidth, backgroundEffect[1].transform.localPosition.y, backgroundEffect[1].transform.localPosition.z);
			backgroundEffect[0].SetActive(false);
			backgroundEffect[1].SetActive(false);
		}
		#endregion
		
		#region Back
		/// <summary>
		/// Handles one layer per press, in order: an open alert, the achievement popup, the no-ad
		/// view, a finished box, a box not yet tapped, and last leaving the shop. After the box tap
		/// and before BOX_COMPLETE, back does nothing.
		/// </summary>
		public void BackEvent(){
			
			if(AlertManager.Instance.IsVisible){
				AlertManager.Instance.Cancel();
			}else{
				if(uiManager.IsAchievementOpen){
					uiManager.CloseAchievementPopup();
				}else{
					if(uiManager.State.Equals(ShopUIManager.ShopUIState.NO_AD)){
						uiManager.NoAdCancel();
					}else{
						if(uiManager.State.Equals(ShopUIManager.ShopUIState.BOX_COMPLETE)){
							uiManager.ExtractComplete();
						}else if(uiManager.State.Equals(ShopUIManager.ShopUIState.BOX)){
							if(this.isCanBoxCancel){
								this.MiniBoxCancel();
							}
						}
						else{
							if(OnBackEvent != null){
								OnBackEvent();
							}
						}
					}
				}
			}
		}
		#endregion
	}
}

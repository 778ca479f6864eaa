/*
 * Drives the shop's item list: five reusable ShopItemIcon slots show one page of the shop
 * catalogue, taps build a selection, and a confirmed purchase is applied to local save data and
 * then sent to the server. Start builds viewShopDataList from the shop data and pairs each entry
 * with its item or weapon use limit. open creates the slots and labels. setState and Update then
 * step through waiting, the confirmation dialog, connection and message states, and close tears
 * everything down. selectList holds references into viewShopDataList, and setBuyInfo recomputes
 * the per-currency totals and the purchase count from it whenever it changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopItemListWindow : MonoBehaviour {
	const int STATE_NON				= 0;
	const int STATE_OPEN			= 1;
	const int STATE_WAIT			= 2;
	const int STATE_DIALOG_CONFIRM	= 3;
	const int STATE_ERROR_MESSAGE	= 4;
	const int STATE_CLOSE			= 5;
	const int STATE_CONNECT			= 6;
	const int STATE_CONNECT_ERROR	= 7;

	/// <summary>
	/// Number of icon slots; each page shows this many catalogue entries.
	/// </summary>
	const int PAGE_ITEM_MAX			= 5;

	int state;

	public TitleWindow		titleWindowSub;
	public GameObject		touchArea;

	GameObject				pageObject;
	WaitTimeObject			waitTime;
	ConnectObject			connectObject;
	List<ShopItemIcon>		itemList;
	List<NGUILabel>			textList;
	NGUILabel				textTotalAmount_1;
	NGUILabel				textTotalAmount_2;
	/// <summary>
	/// Pairs a shop entry with its use limit; it doesn't override equality, so Contains and Remove
	/// on selectList match by reference.
	/// </summary>
	class ViewShopData
	{
		public ShopData.Data shopData;
		/// <summary>
		/// Use limit from the item or weapon master data; stays 0 for other item types.
		/// </summary>
		public int maxNum;
	}
	List<ViewShopData>		viewShopDataList = new List<ViewShopData>();
	/// <summary>
	/// Entries chosen by taps; the list persists across page changes, so the selection survives
	/// paging.
	/// </summary>
	List<ViewShopData>		selectList = new List<ViewShopData>();

	/// <summary>
	/// Set by setBuyInfo; OnClearingButton compares it with the free hand or storage slots.
	/// </summary>
	int						buyItemCounter;

	NGUILabel				pageText;
	UiUnitCommandButton		clearingButton;
	SelectWindow			selectWindow;
	MessageWindow			messageWindow;
	public UserStatusWindow	userStatusWindow;

	int page;				// 現在のページ.
	int pageMax;			// ページ数.
	/// <summary>
	/// When null, purchases go to storage instead of to a unit's hand items.
	/// </summary>
	UnitData	targetUnit;	// 購入対象.

	//--------------------------------------------------------------
	// MonoBehaviour Functions.
	//--------------------------------------------------------------
	void Start()
	{
		// pageObject and viewShopDataList are set here and used by open, so Start must have run
		// before open is called.
		this.pageObject = this.transform.FindChild("page").gameObject;
		MyEventListener.Get(this.pageObject.transform.FindChild("pageButtonLeft").gameObject).onUp = onButtonPageLeft;
		MyEventListener.Get(this.pageObject.transform.FindChild("pageButtonRight").gameObject).onUp = onButtonPageRight;

		List<ShopData.Data> list = ShopData.Get().GetItemShopList();
		foreach (ShopData.Data data in list) {
			ViewShopData d = new ViewShopData();
			d.shopData = data;
			if (data.itemType == 2) {
				d.maxNum = ItemMasterData.Get(data.itemId).maxUseCounter;
			}
			else if (data.itemType == 1) {
				d.maxNum = WeaponMasterData.Get(data.itemId).maxUseCounter;
			}
			viewShopDataList.Add(d);
		}
		selectList.Clear();
	}

	void Update()
	{
		if (state == STATE_OPEN) {
			// 表示待ち.
			if (this.waitTime.checkWaitTime() == true) {
				setState(STATE_WAIT);
			}
		}
		else if (state == STATE_DIALOG_CONFIRM) {
			// Button 0 confirms and starts the purchase; any other button returns to browsing and
			// keeps the selection.
			if (selectWindow.checkFinish() == true) {
				if (selectWindow.getSelectButton() == 0) {
					setState(STATE_CONNECT);
				}
				else {
					setState(STATE_WAIT);
				}
			}
		}
		else if (state == STATE_CONNECT) {
			// Results other than 0 and 1 leave the state unchanged, so the check repeats on the
			// next frame.
			if (connectObject.checkFinish() == true) {
				if (connectObject.getConnectResult() == 0) {			// 成功.
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテムを購入しました", 180, true);
					// Success reuses the message state, which returns to STATE_WAIT once the
					// message closes.
					setState(STATE_ERROR_MESSAGE);
				}
				else if (connectObject.getConnectResult() == 1) {		// エラー.
					setState(STATE_CONNECT_ERROR);

					UnityEngine.Application.Quit();
				}
			}
		}
		else if (state == STATE_ERROR_MESSAGE) {
			if (messageWindow.checkFinish() == true) {
				setState(STATE_WAIT);
			}
		}
		else if (state == STATE_CLOSE) {
			// 破棄待ち.
			if (this.waitTime.checkWaitTime() == true) {
				setState(STATE_NON);
			}
		}
	}

	//============================================================
	// 状態制御.

	//============================================================
	private void setState(int _state)
	{
		// Exit actions run for the state being left, before the new one is stored; leaving the
		// confirmation dialog also refreshes the totals.
		if (state == STATE_DIALOG_CONFIRM) {
			touchArea.SetActive(false);
			setBuyInfo();
		}
		else if (state == STATE_CONNECT) {
			touchArea.SetActive(false);
		}
		else if (state == STATE_ERROR_MESSAGE) {
			touchArea.SetActive(false);
		}

		this.state = _state;

		if (state == STATE_OPEN) {
			this.page = 0;

			this.itemList = new List<ShopItemIcon>();
			for (int i=0; i<PAGE_ITEM_MAX; i++) {
				// Slots are stacked 111 units apart from y 190 downward: 190, 79, -32, -143, -254.
				// They are created blank, and displayItemList fills them.
				ShopItemIcon script = ShopItemIcon.CreateObject(this.gameObject, 0, 0, 0, 0, 0, 0, 0.0f, 190.0f-(i*111.0f));
				script.setShopItemListWindow(this);
				itemList.Add(script);
			}

			createText();

			displayItemList();

			this.pageObject.SetActive(true);

			// Update moves to STATE_WAIT after 0.2 seconds; close is ignored until then.
			this.waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == STATE_WAIT) {
		}
		else if (state == STATE_DIALOG_CONFIRM) {
			touchArea.SetActive(true);
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテムを購入しますか？", false, true);
		}
		else if (state == STATE_CONNECT) {
			touchArea.SetActive(true);

			// Each selected entry becomes one record under the keys "0", "1" and so on, in
			// selection order.
			Dictionary<string, object> buyItemList = new Dictionary<string, object>();
			int cnt = 0;
			foreach (ViewShopData data in selectList) {
				UserLegionData.Get().logAddGetItem(3, data.shopData.itemType, data.shopData.itemId, (UnitObject)null);

				if (targetUnit != null) {
					// Hand items get the use limit maxNum; storage items are added by type and id
					// only.
					this.targetUnit.addHandItem(data.shopData.itemType, data.shopData.itemId, data.maxNum, this.targetUnit.getBlankHandItemIndex());
				}
				else {
					UserLegionData.Get().addStorageItem(data.shopData.itemType, data.shopData.itemId);
				}

				// Only priceType 1 is deducted from local data here.
				if (data.shopData.priceType == 1) {
					UserLegionData.Get().payMoneyHand(data.shopData.price);
				}

				Dictionary<string, object> param = new Dictionary<string, object>();
				param.Add("shop_id",			data.shopData.id);
				param.Add("item_type",			data.shopData.itemType);
				param.Add("item_id",			data.shopData.itemId);
				param.Add("price_type",			data.shopData.priceType);
				param.Add("price",				data.shopData.price);
				buyItemList.Add(cnt.ToString(), param);
				cnt++;
			}

			userStatusWindow.updateText();

			// Local data is updated, the selection cleared and the data saved before the request
			// object is created, so these changes are in place whatever the connection result.
			for (int i=0; i<PAGE_ITEM_MAX; i++) {
				itemList[i].setSelect(false);
			}
			this.selectList.Clear();

			setBuyInfo();

			UserLegionData.Get().Save(false);

			Dictionary<string, object> dicParam = new Dictionary<string, object>();
			dicParam.Add("buy_item_list", buyItemList);
			connectObject = ConnectObject.createObject(this.gameObject, 41, null, null, false);
			connectObject.dicSendParam = dicParam;
		}
		else if (state == STATE_ERROR_MESSAGE) {
			touchArea.SetActive(true);
		}
		else if (state == STATE_CLOSE) {
			if (this.itemList != null) {
				for (int i=0; i<itemList.Count; i++) {
					itemList[i].destory();
				}
				this.itemList = null;
			}

			if (textList != null) {
				for (int i=0; i<textList.Count; i++) {
					Destroy(textList[i].gameObject);
				}
				textList.Clear();
				textList = null;
			}

			if (this.titleWindowSub.checkFinish() == false) {
				this.titleWindowSub.close();
			}
			if (this.clearingButton != null) {
				this.clearingButton.cancel(0f);
				this.clearingButton = null;
			}

			this.pageObject.SetActive(false);

			// Update moves to STATE_NON after 0.2 seconds, and checkFinish reports that state.
			this.waitTime = WaitTimeObject.startTime(0.2f);
		}
	}

	public void open()
	{
		setState(STATE_OPEN);
	}

	public void close()
	{
		// クローズできるのは表示完了時のみ
		if (this.state == STATE_WAIT) {
			setState(STATE_CLOSE);
		}
	}

	// 修了チェック.
	public bool checkFinish()
	{
		if (this.state == STATE_NON) {
			return true;
		}
		return false;
	}

	//============================================================

	private void displayItemList()
	{
		// Page 1 gives start 5, so the slots show entries 5 to 9; slots past the end of the
		// catalogue get type 0 and turn blank and untappable.
		int start = (this.page*PAGE_ITEM_MAX);
		for (int i=0; i<PAGE_ITEM_MAX; i++) {
			if (start < viewShopDataList.Count) {
				// The selected flag comes from selectList, so entries chosen earlier show the
				// selection tint again when their page returns.
				itemList[i].setItemInfo(start,
										viewShopDataList[start].shopData.itemType,
										viewShopDataList[start].shopData.itemId,
										viewShopDataList[start].maxNum,
										viewShopDataList[start].shopData.priceType,
										viewShopDataList[start].shopData.price,
										selectList.Contains(viewShopDataList[start]));
			}
			else {
				itemList[i].setItemInfo(start, 0, 0, 0, 0, 0, false);
			}

			start++;
		}
	}

	//--------------------------------------------------------------

	private void createText()
	{
		textList = new List<NGUILabel>();
		this.textTotalAmount_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -254, 334);
		this.textTotalAmount_1.setFontSize(24);
		this.textTotalAmount_1.setFontColor(1);
		this.textTotalAmount_1.setEffectOutline(Color.black);
		this.textList.Add(textTotalAmount_1);

		this.textTotalAmount_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -40, 334);
		this.textTotalAmount_2.setFontSize(24);
		this.textTotalAmount_2.setFontColor(1);
		this.textTotalAmount_2.setEffectOutline(Color.black);
		this.textList.Add(textTotalAmount_2);

		this.pageText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -254, 278);
		this.pageText.setFontSize(22);
		this.pageText.setFontColor(1);
		this.pageText.setEffectOutline(Color.black);
		this.textList.Add(pageText);

		setPageText();
	}

	private void setPageText()
	{
		// Integer division truncates toward zero: 12 entries give 11 / 5 + 1 = 3 pages, and an
		// empty catalogue gives -1 / 5 + 1 = 1.
		pageMax = (viewShopDataList.Count-1)/PAGE_ITEM_MAX+1;
		this.pageText.setText("ページ切替 "+(this.page+1)+"/"+this.pageMax);
	}

	/// <summary>
	/// Sums prices per currency and counts the selected entries; the sums are shown in the total
	/// amount labels.
	/// </summary>
	private void setBuyInfo()
	{
		int moneySum = 0;
		int coinSum = 0;
		// Reset and recounted on every call, so it always matches selectList.
		this.buyItemCounter = 0;
		foreach (ViewShopData data in this.selectList) {
			if (data.shopData.priceType == 1) {
				moneySum += data.shopData.price;
			}
			else {
				coinSum += data.shopData.price;
			}
			this.buyItemCounter++;
		}
		this.textTotalAmount_1.setText(moneySum.ToString());
		this.textTotalAmount_2.setText(coinSum.ToString());
	}

	public void setBuyUnit(UnitData _unit)
	{
		this.targetUnit = _unit;
	}

	//============================================================
	// コールバック.
	//============================================================
	public void touchIcon(int _index, bool _flag)
	{
		if (_flag) {
			// _index is an absolute catalogue index supplied by the slot, not a slot position.
			this.selectList.Add(viewShopDataList[_index]);
		}
		else {
			this.selectList.Remove(viewShopDataList[_index]);
		}
		setBuyInfo();
	}

	private void onButtonPageLeft(GameObject _go)
	{
		// Wraps around: left from the first page goes to the last, and right from the last goes to
		// the first.
		this.page--;
		if (this.page < 0) {
			this.page = this.pageMax-1;
		}
		setPageText();
		displayItemList();				
	}

	private void onButtonPageRight(GameObject _go)
	{
		this.page++;
		if (this.page >= this.pageMax) {
			this.page = 0;
		}
		setPageText();
		displayItemList();				
	}

	private void OnClearingButton(GameObject _go)
	{
		bool errorFlag = false;
		// 対象ユニットが設定されていれば持ち物、なければ倉庫に空きがあるかをチェック.
		if (this.targetUnit != null) {
			if (targetUnit.getBlankHandItemNumber() < this.buyItemCounter) {
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "持ち物の空きが足りません", 180, true);
				errorFlag = true;
			}
		}
		else {
			// Example: storage max 100 with 98 used leaves 2 free, so buying 3 shows the error.
			if ((UserLegionData.Get().getStorageItemMax()-UserLegionData.Get().getStorageItemNumber())  < this.buyItemCounter) {
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫の空きがありません", 180, true);
				errorFlag = true;
			}
		}

		if (errorFlag) {
			setState(STATE_ERROR_MESSAGE);
		}
		else {
			// When the space check passes, the button is marked as decided and the confirmation
			// dialog opens.
			this.clearingButton.decision(true, true);
			setState(STATE_DIALOG_CONFIRM);
		}
	}
}

/*
 * Runs a paged sell list for items held either by a unit or in storage, driven by a small state
 * machine that Update polls each frame. SetOpen picks the source and enters OPEN. SetPage fills
 * five reusable containers from parallel lists of items, source indices and selection flags, and
 * OnEventSelect keeps running totals as the user toggles entries. Any selection shows a sell
 * button that leads through CONFIRM to CONNECT, where items are priced, removed, saved and sent
 * through a ConnectObject before a message returns the window to WAIT. Horizontal swipes slide the
 * list and a text root off screen, flip the page, and slide them back in. Init must run once
 * before SetOpen, and isFinish reports when CLOSE has timed out to NONE.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Passes itself as listener to each container it creates, so selection and drag callbacks from
/// rows arrive here.
/// </summary>
public class ShopSellListWindow : MonoBehaviour, ShopSellListContainer.EventListner
{
	/// <summary>
	/// Enabled by FadeIn for the confirm dialog and disabled only when FadeOut's tween finishes.
	/// </summary>
	public GameObject touchArea = null;
	/// <summary>
	/// Its alpha is tweened to 0.7 by FadeIn and back to 0 by FadeOut, over 0.3 seconds each.
	/// </summary>
	public UI2DSprite nguiFade = null;
	public UserStatusWindow2 userStatusWindow2 = null;
	public ShopSellItemSumWindow shopSellItemSumWindow = null;

	private GameObject listObj = null;
	/// <summary>
	/// Lives under the shared UI panel but is dragged and tweened in step with listObj, so both
	/// must end each swipe at x = 0.
	/// </summary>
	private GameObject textLabelRoot = null;

	enum State
	{
		NONE,
		OPEN,
		WAIT,
		CONFIRM,
		CONNECT,
		MESSAGE,
		CLOSE,
	}
	/// <summary>
	/// Changed only through SetState, so FinishState and StartState run around every change.
	/// </summary>
	private State state = State.NONE;
	/// <summary>
	/// Timer for OPEN (0.3 s before WAIT) and CLOSE (0.1 s before NONE).
	/// </summary>
	private WaitTimeObject waitTime;

	/// <summary>
	/// Init creates exactly this many containers, and SetPage maps page slot i to list index i +
	/// page * PAGE_ITEM_MAX.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;
	/// <summary>
	/// x offset a swiped list slides out to before re-entering from the opposite side at the
	/// negated offset.
	/// </summary>
	private const int OUT_POS_X = 700;

	private GameObject pageObject = null;
	private GameObject pageButtonLeft = null;
	private GameObject pageButtonRight = null;
	private GameObject pageButtonLeftEffect = null;
	private GameObject pageButtonRightEffect = null;
	private NGUILabel pageLabelTitle = null;
	private NGUILabel pageLabelNum = null;
	/// <summary>
	/// Never below 1, because the wrap-around page buttons take the remainder by it.
	/// </summary>
	private int pageMax = 1;

	private ConnectObject connectObject = null;
	private SelectWindow selectWindow = null;
	private MessageWindow messageWindow = null;

	private List<ShopSellListContainer> containers = new List<ShopSellListContainer>();
	/// <summary>
	/// Zero-based current page, reset by SetOpen and clamped into range by SetPage.
	/// </summary>
	private int page = 0;

	public StorageNumberWindow storageNumberWindow = null;
	
	/// <summary>
	/// Null means storage mode, which also shows paging, the storage number window and the sort
	/// button; otherwise the unit's equipped items are listed.
	/// </summary>
	private UnitData unitData = null;
	/// <summary>
	/// sellList, sellIndexList and selectList are parallel: entry k is an item, its index in the
	/// source list, and whether it is marked for sale.
	/// </summary>
	private List<ItemData> sellList = new List<ItemData>();
	private List<int> sellIndexList = new List<int>();
	private List<bool> selectList = new List<bool>();
	/// <summary>
	/// Set by SetPage from the current page's slots only; stays true when none of them holds an
	/// item of nonzero type.
	/// </summary>
	private bool noneSellFlg = true;
	/// <summary>
	/// selectNum, selectRareNum and getNum are running totals from OnEventSelect: selected entries,
	/// selected type 2 items of rarity 4 or more, and total sale money. A full SetPage rebuild
	/// resets all three to 0.
	/// </summary>
	private int selectNum = 0;
	private int selectRareNum = 0;
	private int getNum = 0;

	private CommonButton sellButton = null;
	private CommonButton storageOrderButton = null;

	/// <summary>
	/// Background hit area for clicks and drags between rows; disabled while a swipe and its
	/// animation run.
	/// </summary>
	private GameObject bgCollider = null;
	/// <summary>
	/// True from the start of a drag until OnEventContainerRelease; gates list movement and blocks
	/// a second drag start.
	/// </summary>
	private bool dragFlg = false;
	/// <summary>
	/// Size given to the grabbed container's collider so it keeps receiving the drag across the
	/// list area.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 740f);

	/// <summary>
	/// Builds the hidden containers, caches page widgets, wires collider and page-button events and
	/// creates the two page labels. Every state uses these references, so this must run before
	/// SetOpen.
	/// </summary>
	public void Init()
	{
		listObj = transform.FindChild("List").gameObject;
		textLabelRoot  = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		// The origin is the rest position that swipes return the text root to.
		textLabelRoot.transform.localPosition = Vector3.zero;
		bgCollider = listObj.transform.FindChild("BgCollider").gameObject;

		for(int i = 0;i < PAGE_ITEM_MAX;i++)
		{
			ShopSellListContainer container = ShopSellListContainer.CreateObject(listObj,this,i);
			container.gameObject.SetActive(false);

			containers.Add(container);
		}

		pageObject = transform.FindChild("Page").gameObject;
		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;
		// Placed first because the labels below are positioned from the page object's local
		// position.
		Util.set_y(pageObject,260);

		MyEventListener.Get(bgCollider).onClick = OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag = OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp = OnEventUpCollider;
		MyEventListener.Get(pageButtonLeft).onUp = OnEventPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = OnEventPageRight;

		Vector3 pos = pageObject.transform.localPosition;
		pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,"ページ切替",pos.x - 38f,pos.y - 4f,5);
		pageLabelTitle.setFontSize(22);
		pageLabelTitle.setWidth(200);
		pageLabelTitle.setHeight(26);
		pageLabelTitle.setFontColor(1);
		pageLabelTitle.setEffectOutline(Color.black);
		pageLabelTitle.gameObject.SetActive(false);
		pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,"1/1",pos.x + 78f,pos.y - 4f,5);
		pageLabelNum.setFontSize(22);
		pageLabelNum.setWidth(70);
		pageLabelNum.setHeight(26);
		pageLabelNum.setFontColor(1);
		pageLabelNum.setEffectOutline(Color.black);
		pageLabelNum.gameObject.SetActive(false);

		shopSellItemSumWindow.Init();
		shopSellItemSumWindow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Polls the active state's timer or child window and advances; WAIT moves on only through
	/// button and container callbacks.
	/// </summary>
	void Update()
	{
		if(state == State.OPEN)
		{
			if(waitTime.checkWaitTime())
			{
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT)
		{
			//押下待ち
		}
		else if(state == State.CONFIRM)
		{
			if(selectWindow.checkFinish())
			{
				// Button 0 confirms the sale; any other choice fades the dialog out and returns to
				// WAIT with the selection kept.
				if(selectWindow.getSelectButton() == 0)
				{
					SetState(State.CONNECT);
				}
				else
				{
					FadeOut();
					SetState(State.WAIT);
				}
			}
		}
		else if(state == State.CONNECT)
		{
			if(connectObject.checkFinish())
			{
				// Result 0 is success: the status text is refreshed and SetPage rebuilds from the
				// reduced source, clearing selections and totals, before the completion message.
				// Any other result quits the application, after StartState already saved the local
				// sale.
				if(connectObject.getConnectResult() == 0)
				{
					userStatusWindow2.UpdateText();
					SetPage();
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"アイテムを売却しました",180,true);
					SetState(State.MESSAGE);
				}
				else
				{
					Application.Quit();
				}
			}
		}
		else if(state == State.MESSAGE)
		{
			if(messageWindow.checkFinish())
			{
				FadeOut();
				SetState(State.WAIT);
			}
		}
		else if(state == State.CLOSE)
		{
			if(waitTime.checkWaitTime())
			{
				SetState(State.NONE);
			}
		}
	}

	/// <summary>
	/// Runs the old state's exit work before switching, then the new state's entry work, which is
	/// handed the previous state.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);

		State lastState = state;
		state = nextState;
		
		StartState(lastState);
	}

	private void FinishState(State nextState)
	{
		if(state == State.OPEN)
		{

		}
		else if(state == State.WAIT)
		{

		}
		else if(state == State.CONFIRM)
		{

		}
		else if(state == State.CONNECT)
		{

		}
		else if(state == State.MESSAGE)
		{

		}
		else if(state == State.CLOSE)
		{
			// Leaving CLOSE hides the containers that CLOSE ended with SetEnd.
			foreach(ShopSellListContainer container in containers)
			{
				container.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Performs entry work for the state just set; OPEN and CLOSE start the timers that Update
	/// waits on.
	/// </summary>
	private void StartState(State prevState)
	{
		if(state == State.OPEN)
		{
			//コンテナを表示に
			foreach(ShopSellListContainer container in containers)
			{
				container.gameObject.SetActive(true);
			}
			// Full rebuild, so selections and totals start empty each time the window opens.
			SetPage();
			shopSellItemSumWindow.gameObject.SetActive(true);
			if(unitData == null)
			{
				pageObject.SetActive(true);
				storageNumberWindow.setActive(true);
				storageNumberWindow.createText();
				pageLabelTitle.gameObject.SetActive(true);
				pageLabelNum.gameObject.SetActive(true);

				// Created at most once per open and released in CLOSE.
				if(storageOrderButton == null)
				{
					//アイテムの並び替えボタン
					storageOrderButton = CommonButton.CreateObject(this.gameObject,CommonButton.ButtonTextType.STORAGE_SORT,170f,-446f,false);
					Util.set_scale(storageOrderButton.gameObject,0.89f,0.89f);
					Util.set_z(storageOrderButton.gameObject,-1f);
					MyEventListener.Get(storageOrderButton.buttonSp.gameObject).onUp = OnButton_storageOrder;
					storageOrderButton.Open();
				}
			}
			else
			{
			}

			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == State.WAIT)
		{
			// If nothing on the current page is sellable, the message's finish closes the window.
			if(noneSellFlg)
			{
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"売却出来るものがありません。",180,true);
				messageWindow.onFinish += ()=>{SetState(State.CLOSE);};
			}
			// Undoes the enable at the end of SetPage, so background clicks and drags are ignored
			// in WAIT until a page flip or swipe turns it back on.
			bgCollider.collider2D.enabled = false;
		}
		else if(state == State.CONFIRM)
		{
			FadeIn();
			// Any selected rare item adds a warning line to the confirm text.
			if(selectRareNum > 0)
			{
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"アイテムを売却しますか？\n※レア度４以上が含まれています",false,true);
			}
			else
			{
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"アイテムを売却しますか？",false,true);
			}
		}
		else if(state == State.CONNECT)
		{
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_REGISTER);
			}
			
			//送信データを入れるReq
			Dictionary<string, object> dicParam = new Dictionary<string, object>();
			
			// Walks from the last entry down, so if removing an entry shifts the ones after it,
			// indices still to be removed are unaffected. Removal uses the source index from
			// sellIndexList, on the unit or in storage.
			for(int i = sellList.Count - 1;i >= 0;i--)
			{
				if(selectList[i] == true)
				{
					ItemData sellData = sellList[i];
					// Type 1 reads weapon data, type 2 item data; any other type sells for 0. With
					// maxUseCounter above 0 the price scales by remaining uses with integer
					// division, e.g. price 300, number 2, maxUseCounter 3 gives 200, and price
					// 100, number 1 gives 33. Otherwise the full price is used whatever the
					// number.
					int price = 0;
					//売却金を取得
					if(sellData.type == 1)
					{
						//武器の場合
						WeaponMasterData.Data masterData = WeaponMasterData.Get( sellData.id );
						
						//値段を設定
						if (masterData.maxUseCounter > 0) {
							// 特殊品は最高使用数で除算
							price = (masterData.price * sellData.number) / masterData.maxUseCounter;
						}
						else {
							// 通常品はそのまま
							price = masterData.price;
						}
					}
					else if(sellData.type == 2)
					{
						//アイテムの場合
						ItemMasterData.Data masterData = ItemMasterData.Get(sellData.id);
						if (masterData.maxUseCounter > 0) {
							// 特殊品は最高使用数で除算
							price = (masterData.price * sellData.number) / masterData.maxUseCounter;
						} else {
							// 通常品はそのまま
							price = masterData.price;
						}
					}

					// Money and the log entry are applied locally, per item, before the request is
					// sent.
					UserLegionData.Get().getMoneyHand(price);
					UserLegionData.Get().logAddDeleteItem(2,sellData.type,sellData.id,false);

					Dictionary<string, object> dicTempData = new Dictionary<string, object>();
					dicTempData.Add("item_type",sellData.type);
					dicTempData.Add("item_id",sellData.id);
					dicTempData.Add("price",price);
					// Keyed by the entry's index in sellList, so keys are unique within one
					// request.
					dicParam.Add(i.ToString(),dicTempData);

					//アイテムを削除
					if(unitData != null)
					{
						//編成
						unitData.deleteHandItem(sellIndexList[i]);
					}
					else
					{
						UserLegionData.Get().deleteStorageItem(sellIndexList[i]);
					}
				}
			}

			// Saves once, after all removals and money changes and before the server request.
			UserLegionData.Get().Save();

			//倉庫ナンバーが見えてたら再描写しておく
			if(storageNumberWindow.gameObject.activeSelf)
			{
				storageNumberWindow.createText();
			}

			//通信受け口
			Dictionary<string, object> dicParamTotal = new Dictionary<string, object>();
			// The server receives a single map under sell_item_list.
			dicParamTotal.Add( "sell_item_list", dicParam);

			// Request id 42; the parameters are set right after creation, and Update then waits on
			// checkFinish in CONNECT.
			connectObject = ConnectObject.createObject (this.gameObject, 42, null, null, false);
			connectObject.dicSendParam = dicParamTotal;

			if(sellButton != null)
			{
				// The selection is consumed, so the sell button is released.
				sellButton.Cancel();
				sellButton = null;
			}
		}
		else if(state == State.MESSAGE)
		{
		}
		else if(state == State.CLOSE)
		{
			//表示で使用したコンテナを終了
			foreach(ShopSellListContainer container in containers)
			{
				container.SetEnd();
			}

			if(sellButton != null)
			{
				sellButton.Cancel();
				sellButton = null;
			}
			if(storageOrderButton != null)
			{
				storageOrderButton.Cancel();
				storageOrderButton = null;
			}
			shopSellItemSumWindow.gameObject.SetActive(false);
			pageObject.SetActive(false);
			storageNumberWindow.setActive(false);
			pageLabelTitle.gameObject.SetActive(false);
			pageLabelNum.gameObject.SetActive(false);

			// Short delay before NONE, when isFinish becomes true.
			waitTime = WaitTimeObject.startTime(0.1f);
		}
	}

	/// <summary>
	/// With no arguments, rebuilds the lists from the unit's equipped items or storage and clears
	/// selections and totals. With both lists given, as page flips do, keeps them and selectList.
	/// Either way it recomputes pageMax, clamps page, refreshes labels and sum, and fills the five
	/// containers.
	/// </summary>
	private void SetPage(List<ItemData> tempSellList = null,List<int> tempSellIndexList = null)
	{
		if(tempSellList == null || tempSellIndexList == null)
		{
			selectNum = 0;
			selectRareNum = 0;
			getNum = 0;
			
			selectList.Clear();

			sellList.Clear();
			sellIndexList.Clear();
			List<ItemData> equipItem;
			if(unitData != null)
			{
				//編成
				equipItem = unitData.equipItem;
			}
			else
			{
				//倉庫
				equipItem = UserLegionData.Get().getStorageItemList();
			}

			for(int i = 0;i < equipItem.Count;i++)
			{
				ItemData itemData = equipItem[i];
				if(itemData.type == 2)
				{
					ItemMasterData.Data itemMaster = ItemMasterData.Get(itemData.id);
				}
				else if(itemData.type == 1)
				{
					WeaponMasterData.Data itemMaster = WeaponMasterData.Get(itemData.id);
				}
				// Every entry is kept, type 0 included; those are blanked only when displayed.
				sellList.Add(itemData);
				sellIndexList.Add(i);
			}

			selectList = new List<bool>();
			for(int i = 0;i < sellList.Count;i++)
			{
				selectList.Add(false);
			}
		}
		else
		{
			sellList = tempSellList;
			sellIndexList = tempSellIndexList;
		}

		//次ページがありそうかをチェック
		pageMax = Mathf.CeilToInt((float)sellList.Count / PAGE_ITEM_MAX);
		// pageMax is ceil(count / 5): 12 items give 3 pages, 0 items give 0, which is raised to 1
		// so the page buttons never take a remainder by zero.
		if(pageMax == 0)
		{
			pageMax = 1;
		}
		// Keeps page valid when the list shrank, e.g. after a sale empties the last page.
		if(page >= pageMax)
		{
			page = pageMax - 1;
		}
		pageLabelNum.setText((page + 1) + "/" + pageMax);

		shopSellItemSumWindow.SetGetNum(getNum);

		noneSellFlg = true;
		for(int i = 0;i < PAGE_ITEM_MAX;i++)
		{
			// Slot 3 on page 2 shows entry 13.
			int cnt = i + page * PAGE_ITEM_MAX;
			if(sellList.Count > cnt)
			{
				//ここでアイテム以外を排除しておく
				if(sellList[cnt].type != 0)
				{
					// Type 0 entries show as empty slots and don't clear noneSellFlg.
					containers[i].SetData(sellList[cnt],selectList[cnt]);
					noneSellFlg = false;
				}
				else
				{
					containers[i].SetData(null,false);
				}
			}
			else
			{
				//データ配置
				containers[i].SetData(null,false);
			}
		}

		bgCollider.collider2D.enabled = true;
	}

	/// <summary>
	/// Shows the touch area at once, then fades the dimmer in for the confirm dialog.
	/// </summary>
	private void FadeIn()
	{
		touchArea.SetActive(true);

		MyTween tween = MyTween.Add(nguiFade.gameObject,0.3f,0,MyTween.Loop.ONCE);
		tween.FadeUIWidget(0.7f);
	}

	/// <summary>
	/// The touch area stays active until the fade completes.
	/// </summary>
	private void FadeOut()
	{
		MyTween tween = MyTween.Add(nguiFade.gameObject,0.3f,0,MyTween.Loop.ONCE);
		tween.FadeUIWidget(0);
		tween.OnFinish += ()=>{
			touchArea.SetActive(false);
		};
	}

	/// <summary>
	/// Always starts on the first page; pass null to sell from storage.
	/// </summary>
	public void SetOpen(UnitData unitData)
	{
		page = 0;
		this.unitData = unitData;
		SetState(State.OPEN);
	}

	public void SetClose()
	{
		SetState(State.CLOSE);
	}

	public bool isFinish()
	{
		return state == State.NONE;
	}

	/// <summary>
	/// Wired to the sell button's onUp.
	/// </summary>
	void OnEventSellExec(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		SetState(State.CONFIRM);
	}

	void OnEventPageLeft(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		pageButtonLeftEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonLeftEffect,false,0.5f));

		// Wraps around, e.g. page 0 of 3 goes to 2; the right button sends 2 of 3 to 0.
		page = (page + pageMax - 1) % pageMax;
		SetPage(sellList,sellIndexList);
	}

	void OnEventPageRight(GameObject go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		pageButtonRightEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonRightEffect,false,0.5f));

		page = (page + 1) % pageMax;
		SetPage(sellList,sellIndexList);
	}

	/// <summary>
	/// ボタン押下 並び替えボタン
	/// </summary>
	/// <param name="_go">押下されたボタンのGameObject</param>
	void OnButton_storageOrder( GameObject _go )
	{
		// 並び替えを行う

		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		
		// The full rebuild clears all selections, so the sell button is released to match
		// selectNum 0.
		UserLegionData.Get().sortStorage();
		SetPage();

		if( sellButton != null ){
			sellButton.Cancel();
			sellButton = null;
		}
	}

	/// <summary>
	/// Starts a drag from the background, turning off every row's collider; ignored while a drag is
	/// already active.
	/// </summary>
	void OnEventClickCollider(GameObject go)
	{
		if(dragFlg) return;

		for(int i = 0;i < containers.Count;i++)
		{
			containers[i].SetColliderEnable(false);
		}
		Vector3 pos = bgCollider.transform.localPosition;
		pos.z -= 2;

		dragFlg = true;
	}

	void OnEventDragCollider(GameObject go,Vector2 delta)
	{
		OnEventContainerDrag(delta);
	}

	/// <summary>
	/// Leaving the area mid-drag ends it as if released.
	/// </summary>
	void OnEventHoverCollider(GameObject go,bool hover)
	{
		if(dragFlg && !hover)
		{
			//どっかからはみ出したらドラッグ開放
			OnEventUpCollider(go);
		}
	}

	void OnEventUpCollider(GameObject go)
	{
		OnEventContainerRelease();
	}

	/// <summary>
	/// index is the slot 0 to 4 on the current page; vIndex is the entry in the parallel lists.
	/// </summary>
	public void OnEventSelect(int index)
	{
		int vIndex = index + page * PAGE_ITEM_MAX;
		// Rows flagged as not sellable only play the NG sound and change nothing.
		if(containers[index].notSellFlag)
		{
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_NG);
			}
			return;
		}

		selectList[vIndex] = !selectList[vIndex];
		containers[index].SetSelect(selectList[vIndex]);

		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(selectList[vIndex] ? SoundManager.SE_DECISION : SoundManager.SE_CANCEL);
		}

		bool isRare = false;
		int price = 0;
		ItemData itemData = sellList[vIndex];

		if(itemData.type == 2)
		{
			ItemMasterData.Data masterData = ItemMasterData.Get( itemData.id );
			if (masterData.maxUseCounter > 0) {
				// 特殊品は最高使用数で除算.
				price = (masterData.price * itemData.number) / masterData.maxUseCounter;
			} else {
				// 通常品はそのまま.
				price = masterData.price;
			}
			// Rarity counts only for type 2; every other type is priced from weapon data.
			isRare = masterData.rare >= 4;
		}
		else
		{
			WeaponMasterData.Data masterData = WeaponMasterData.Get(itemData.id);
			if (masterData.maxUseCounter > 0) {
				// 特殊品は最高使用数で除算.
				price = (masterData.price * itemData.number) / masterData.maxUseCounter;
			} else {
				// 通常品はそのまま.
				price = masterData.price;
			}
		}

		// Deselecting subtracts the same price computed from the same data, so totals return
		// exactly to their earlier values.
		if(selectList[vIndex])
		{
			selectNum++;
			getNum += price;
			if(isRare)
			{
				selectRareNum++;
			}

		}
		else
		{
			selectNum--;
			getNum -= price;
			if(isRare)
			{
				selectRareNum--;
			}
		}

		shopSellItemSumWindow.SetGetNum(getNum);

		//売却金額が出たらボタンを生成
		if(selectNum > 0)
		{
			// Created only when missing, so further selections reuse it; released once selectNum
			// drops to 0.
			if(sellButton == null)
			{
				sellButton = CommonButton.CreateObject(this.gameObject,CommonButton.ButtonTextType.ITEM_SHOP_SELL_EXEC,
				                                       DefineData.BACK_BUTTON_POS_2.x,DefineData.BACK_BUTTON_POS_2.y + 80f,true);
				sellButton.Open();
				MyEventListener.Get(sellButton.buttonSp.gameObject).onUp = OnEventSellExec;
			}

		}
		else
		{
			if(sellButton != null)
			{
				sellButton.Cancel();
				sellButton = null;
			}
		}
	}
	
	//スクロールが始まったら、スクロール方向以外のダメージ領域をアクティブを0に
	//ボタンを押せなくして
	public void OnEventContainerDragStart(int index,BoxCollider2D collider)
	{
		// Ignored with a single page or while a drag is active.
		if(pageMax == 1) return;
		if(dragFlg) return;

		//自分以外のボタンの当たり判定を全部無効化
		for(int i = 0;i < containers.Count;i++)
		{
			if(i != index)
			{
				containers[i].SetColliderEnable(false);
			}
		}
		//一枚絵の当たり判定を無効化してスワイプの補助領域に変更する
		bgCollider.collider2D.enabled = false;
		//ドラッグしているコンテンツも有効化してスワイプの補助領域に変更する
		collider.center = Vector2.up * (-40 - collider.transform.position.y);
		collider.size = COLLIDER_SIZE;

		dragFlg = true;
	}

	/// <summary>
	/// Moves the list and the text root by the same horizontal delta; only active with several
	/// pages during a drag.
	/// </summary>
	public void OnEventContainerDrag(Vector2 delta)
	{
		if(pageMax == 1) return;
		if(!dragFlg) return;

		Vector3 pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;
		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}

	//指が離されたらスワイプが決まっているか決まってないかを再度判断しアニメーションさせる
	public void OnEventContainerRelease()
	{
		// Decides the swipe from the list's x: past +100 goes to the previous page, past -100 to
		// the next, anything else snaps back.
		if(!dragFlg) return;
		dragFlg = false;

		//各ボタンの当たり判定を無効化
		for(int i = 0;i < containers.Count;i++)
		{
			containers[i].SetColliderEnable(false);
		}

		//一枚絵の当たり判定を無効化
		bgCollider.collider2D.enabled = false;

		//元々のコンテンツのアニメーションを停止
		MyTween tween;
		// Any running slide is cleared so the new tweens start from the current drag position.
		tween = listObj.GetComponent<MyTween>();
		if(tween != null)
		{
			tween.Clear();
		}
		tween = textLabelRoot.GetComponent<MyTween>();
		if(tween != null)
		{
			tween.Clear();
		}
		Vector3 pos = listObj.transform.localPosition;
		Vector3 textPos = textLabelRoot.transform.localPosition;

		//前のページへ
		if(pos.x > 100f)
		{
			// Dragged past 100 to the right: slide out to the right.
			pos.x = OUT_POS_X;
			tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(pos);
			tween.OnFinish += ()=>{
				// Flips the page while the list is off screen, jumps it to the opposite side and
				// slides it to 0; colliders come back only when that second tween ends.
				OnEventPageLeft(null);
				// pos is captured by these closures, so the value set here is the one the inner
				// finish handler applies.
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				//新しいコンテンツのアニメーションを開始
				tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += ()=>{
					listObj.transform.localPosition = pos;
					for(int i = 0;i < containers.Count;i++)
					{
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			// The text root follows the same out-and-in path but does not restore colliders.
			textPos.x = OUT_POS_X;
			tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += ()=>{
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				//新しいテキストコンテンツのアニメーションを開始
				tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += ()=>{
					textLabelRoot.transform.localPosition = textPos;
				};
			};

		}
		//次のページへ
		else if(pos.x < -100f)
		{
			// Dragged past 100 to the left: mirror of the previous-page path, flipping forward.
			pos.x = -OUT_POS_X;
			tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(pos);
			tween.OnFinish += ()=>{
				OnEventPageRight(null);
				pos.x = OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				//新しいコンテンツのアニメーションを開始
				tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += ()=>{
					listObj.transform.localPosition = pos;
					for(int i = 0;i < containers.Count;i++)
					{
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			textPos.x = -OUT_POS_X;
			tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += ()=>{
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				//新しいテキストコンテンツのアニメーションを開始
				tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += ()=>{
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		//元に戻す
		else
		{
			// Short drag: both roots tween back to 0, and colliders return when the list tween
			// ends.
			pos.x = 0;
			tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(pos);
			tween.OnFinish += ()=>{
				listObj.transform.localPosition = pos;
				for(int i = 0;i < containers.Count;i++)
				{
					containers[i].SetColliderEnable(true);
				}
				bgCollider.collider2D.enabled = true;
			};
			//全面にあるテキストも戻す
			textPos.x = 0;
			tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += ()=>{
				textLabelRoot.transform.localPosition = textPos;
			};
		}
	}
}

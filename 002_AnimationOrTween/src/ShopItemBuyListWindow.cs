/*
 * Runs an item-shop purchase list as a state machine that Update polls each frame. Shop entries
 * are shown five per page in pooled containers, and the list can be paged with buttons or by
 * swiping. A purchase moves through these steps: a container touch opens a buy window, then the
 * buyer picks a unit or storage, then a unit detail view and a confirm dialog, then the server
 * request, then a result message. Init must run once before Open. Open and Close are only honoured
 * in the NONE and WAIT states, and isFinish reports when the window has returned to NONE after a
 * close.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The three listener interfaces are how containers and the two buy windows call back into this
/// class, through OnEventTouchContainer, the OnEventContainerDrag* methods, OnEventBuyExec and
/// OnEventBuyWindowClose.
/// </summary>
public class ShopItemBuyListWindow : MonoBehaviour , ShopBuyListContainer2.EventListner , ShopItemBuyWindow.EventListner , ShopWeaponBuyWindow.EventListner {
	public GameObject root = null;
	public GameObject touchArea = null;
	public UI2DSprite nguiFade = null;
	private UnitSelectManager unitSelectManager = null;
	private GameObject textLabelRoot = null;
	private GameObject listObj = null;
	private GameObject pageObject = null;
	private GameObject pageButtonLeft = null;
	private GameObject pageButtonRight = null;
	private GameObject pageButtonLeftEffect = null;
	private GameObject pageButtonRightEffect = null;
	private NGUILabel pageLabelTitle = null;
	private NGUILabel pageLabelNum = null;
	private SelectWindow selectWindow = null;
	private NGUIInfoTextObject nguiInfoTextObject = null;
	private ShopUnitDetailInfoWindow shopUnitDetailInfoWindow = null;
	private MessageWindow messageWindow = null;
	/// <summary>
	/// Set on the first UNIT_SELECT entry of an opening. It is cleared once the hint window has
	/// been shown after the 0.3 s wait.
	/// </summary>
	private bool messageFlag = false;
	/// <summary>
	/// Size given to a dragged container's collider so the pointer stays inside it while the list
	/// moves.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2( 700 , 740 );
	public ShopItemBuyWindow buyWindow = null;
	public ShopWeaponBuyWindow weaponBuyWindow = null;
	public UserStatusWindow2 userStatusWindow2 = null;
	private ConnectObject connectObject = null;

	enum State{
		NONE,
		LOAD,
		START,
		WAIT,
		UNIT_SELECT,
		UNIT_DETAIL,
		BUY_CONFIRM,
		BUY_CONNECT,
		BUY_MESSAGE,
		CLOSE,
	}
	/// <summary>
	/// Only SetState and SetStateDelay change this, so the Finish/Start hooks always run around a
	/// change.
	/// </summary>
	State state = State.NONE;
	WaitTimeObject waitTime = null;

	CommonButton backButton = null;

	GameObject bgCollider = null;
	/// <summary>
	/// Shared by background-collider drags and container drags. Only OnEventContainerRelease clears
	/// it.
	/// </summary>
	bool dragFlg = false;
	List<ShopBuyListContainer2> containers = new List<ShopBuyListContainer2>();
	int page = 0;
	/// <summary>
	/// Never below 1, so the modulo in the page handlers cannot divide by zero.
	/// </summary>
	int pageMax = 1;

	ShopData.Data buyShopData = null;
	/// <summary>
	/// Together with buyShopData, set by OnEventBuyExec and cleared when BUY_CONNECT finishes.
	/// </summary>
	int buyNum = 0;
	/// <summary>
	/// Recomputed by SetPageData as 0.3 s plus 0.1 s per filled slot. START uses it to wait for the
	/// container open animations.
	/// </summary>
	float containerOpenTime = 0.0f;
	/// <summary>
	/// Null means the purchase goes to storage. Otherwise it is a unit object built from the
	/// selected unit's data.
	/// </summary>
	UnitObject buyUnit = null;

	/// <summary>
	/// Becomes true after the first asset load, so later Open calls go straight to START.
	/// </summary>
	bool loadFlg = false;
	Loading loadingObj = null;

	private const string OPEN_SUB_TEXT = "アイテム購入";

	private const string TEXT_UNIT_SELECT_MESSAGE = "アイテムを持たせるユニットを\n選択してください";
	/// <summary>
	/// Reset to true whenever START finishes, so the unit-select hint appears once per opening.
	/// </summary>
	private bool unitSelectMessageFlag = true;
	private const string TEXT_UNIT_SELECT_TITLE = "アイテムを持たせるユニットを選択してください";

	/// <summary>
	/// Slot i sits at y = 200 - 130 * i, so slot 0 is at 200 and slot 4 is at -320.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;
	private const float BASE_POS_Y = 200.0f;
	private const float OFFSET_POS_Y = 130.0f;
	/// <summary>
	/// X position the list slides to during a swipe page change before it comes back from the other
	/// side.
	/// </summary>
	private const int OUT_POS_X = 700;

	/// <summary>
	/// Looks up child objects by fixed names and wires the input callbacks. It must run before
	/// Open, because later states use these references without null checks.
	/// </summary>
	public void Init(){
		listObj = transform.FindChild("List").gameObject;
		pageObject = transform.FindChild("Page").gameObject;
		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		// The label root slides together with listObj during swipes, so it starts aligned at the
		// origin.
		textLabelRoot.transform.localPosition = Vector3.zero;

		bgCollider = listObj.transform.FindChild("BgCollider").gameObject;
		shopUnitDetailInfoWindow = transform.FindChild("ShopUnitDetailInfoWindow").GetComponent<ShopUnitDetailInfoWindow>();
		shopUnitDetailInfoWindow.onFinishBuy = OnFinishShopUnitDetailInfoBuy;
		shopUnitDetailInfoWindow.onFinishClose = OnFinishShopUnitDetailInfoClose;

		MyEventListener.Get(bgCollider).onClick = this.OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag = this.OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = this.OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp = this.OnEventUpCollider;
		MyEventListener.Get(pageButtonLeft).onUp = this.OnEventPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = this.OnEventPageRight;

		List<ShopData.Data> dataList = ShopData.Get().GetItemShopList();
		// For example, 12 entries give ceil(2.4) = 3 pages. An empty list gives 0, which is forced
		// to 1.
		pageMax = Mathf.CeilToInt( dataList.Count / (float)PAGE_ITEM_MAX );
		if( pageMax == 0 ){
			pageMax = 1;
		}

		Vector3 pos = pageObject.transform.localPosition;
		// The page labels are created on the UI panel rather than under pageObject, placed
		// relative to it, and stay hidden until START finishes.
		pageLabelTitle = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject , "ページ切替" , pos.x - 38.0f , pos.y - 4.0f , NGUILabel.LayerDepth.NONE );
		pageLabelTitle.setFontSize( 22 );
		pageLabelTitle.setWidth( 200 );
		pageLabelTitle.setHeight( 26 );
		pageLabelTitle.setFontColor( NGUILabel.FontColor.WHITE );
		pageLabelTitle.setEffectOutline( Color.black );
		pageLabelTitle.gameObject.SetActive( false );

		pageLabelNum = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject , "1/1" , pos.x + 78.0f , pos.y - 4.0f , NGUILabel.LayerDepth.NONE );
		pageLabelNum.setFontSize( 22 );
		pageLabelNum.setWidth( 70 );
		pageLabelNum.setHeight( 26 );
		pageLabelNum.setFontColor( NGUILabel.FontColor.WHITE );
		pageLabelNum.setEffectOutline( Color.black );
		pageLabelNum.gameObject.SetActive( false );

		buyWindow.Init( this );
		weaponBuyWindow.Init( this );
		state = State.NONE;
	}

	/// <summary>
	/// Each state polls for the event that ends it: asset loading, a timer, a selection, a dialog,
	/// or the connection.
	/// </summary>
	void Update () {
		if( state == State.LOAD ){
			if( AssetBundleManager.instance.loadEndFlg == true ){
				SetState( State.START );
			}
		}else if( state == State.START ){
			if( waitTime.checkWaitTime() == true ){
				SetState( State.WAIT );
			}
		}else if( state == State.WAIT ){
		}else if( state == State.UNIT_SELECT ){
			// A unit is accepted only if it has at least buyNum blank hand slots. Any earlier
			// buyUnit is destroyed before a new one is built from this unit's data.
			if( unitSelectManager.getSelectUnit() != null ){
				UnitObject unitObject = unitSelectManager.getSelectUnit();
				if( buyNum <= unitObject.getUnitData().getBlankHandItemNumber() ){
					if( buyUnit != null ){
						buyUnit.destroy();
						buyUnit = null;
					}
					buyUnit = UnitObject.CreateObjectSimple( gameObject , unitObject.getUnitData() );
					SetState( State.UNIT_DETAIL );
				}else{
					// Clearing the selection stops the same refused unit from triggering again on
					// the next frame.
					unitSelectManager.initSelectState();
					MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject , "これ以上持てません" , 180 );
				}
			}
			// Storage is accepted only if the current count plus buyNum fits the maximum. For
			// example, 98 + 3 against a maximum of 100 is refused. A null buyUnit tells
			// BUY_CONNECT to add to storage.
			if( unitSelectManager.getSelectStorageFlag() == true ){
				if( UserLegionData.Get().getStorageItemNumber() + buyNum <= UserLegionData.Get().getStorageItemMax() ){
					buyUnit = null;
					SetState( State.BUY_CONFIRM );
				}else{
					unitSelectManager.initSelectState();
					unitSelectManager.setSelectStorageFlag( false );
					MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject , "倉庫にはこれ以上入りません" , 180 );
				}
			}
			// The hint waits for the 0.3 s timer started when UNIT_SELECT began.
			if( messageFlag == true && waitTime.checkWaitTime() == true ){
				messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject , TEXT_UNIT_SELECT_MESSAGE , 180 );
				messageFlag = false;
			}
		}else if( state == State.BUY_CONFIRM ){
			// Button 0 proceeds to the request. Any other button returns to unit selection.
			if( selectWindow.checkFinish() == true ){
				if( selectWindow.getSelectButton() == 0 ){
					SetState( State.BUY_CONNECT );
				}else{
					FadeOut();
					SetState( State.UNIT_SELECT );
				}
			}
		}else if( state == State.BUY_CONNECT ){
			// Only a connect result of 0 together with a result state of 1 shows the success
			// message. Every other outcome returns to WAIT. The local inventory and money were
			// already updated and saved when BUY_CONNECT started.
			if( connectObject.checkFinish() == true ){
				if( connectObject.getConnectResult() == 0 ){
					if( connectObject.getResultState() == 1 ){
						if( GlobalData.Get().soundManager != null ){
							GlobalData.Get().soundManager.playSe( SoundManager.SE_REGISTER );
						}
						messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject , "アイテムを購入しました" , 180 );
						SetState( State.BUY_MESSAGE );
					}else{
						FadeOut();
						SetState( State.WAIT );
					}
				}else{
					FadeOut();
					SetState( State.WAIT );
				}
			}
		}else if( state == State.BUY_MESSAGE ){
			// SetPageData refreshes the containers after a purchase.
			if( messageWindow.checkFinish() == true ){
				FadeOut();
				SetState( State.WAIT );
				SetPageData();
			}
		}else if( state == State.CLOSE ){
			// CLOSE ends in NONE after 0.1 s, which is when isFinish becomes true.
			if( waitTime.checkWaitTime() == true ){
				SetState( State.NONE );
			}
		}
	}

	/// <summary>
	/// FinishState runs while state still holds the old value. StartState then reads the new one,
	/// so each hook sees the state it belongs to.
	/// </summary>
	void SetState( State nextState ){
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Coroutine form of SetState. Because state is assigned before the start delay, Update already
	/// polls the new state before StartState has built its objects.
	/// </summary>
	IEnumerator SetStateDelay( State nextState , float finishDelay , float startDelay ){
		if( finishDelay > 0.0f ){
			yield return new WaitForSeconds( finishDelay );
		}
		FinishState( nextState );
		state = nextState;
		if( startDelay > 0.0f ){
			yield return new WaitForSeconds( startDelay );
		}
		StartState();
	}

	/// <summary>
	/// Tears down whatever the current state created. It runs before the state field changes.
	/// </summary>
	void FinishState( State nextState ){
		if( state == State.LOAD ){
			if( loadingObj != null ){
				Destroy( loadingObj.gameObject );
				loadingObj = null;
			}
			// Marks assets as loaded so reopening skips LOAD.
			loadFlg = true;
		}else if( state == State.START ){
			touchArea.SetActive( false );
			pageObject.SetActive( true );
			pageLabelTitle.gameObject.SetActive( true );
			pageLabelNum.gameObject.SetActive( true );
			// The back button is created only if missing. WAIT and UNIT_SELECT repeat this check
			// because UNIT_DETAIL and CLOSE cancel the button.
			if( backButton == null ){
				backButton = CommonButton.CreateObject( root , CommonButton.ButtonTextType.BACK , DefineData.BACK_BUTTON_POS_2.x , DefineData.BACK_BUTTON_POS_2.y , false );
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = this.OnEventBack;
				backButton.Open();
			}
			unitSelectMessageFlag = true;
		}else if( state == State.WAIT ){
			if( nguiInfoTextObject != null ){
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
		}else if( state == State.UNIT_SELECT ){
			unitSelectManager.close();
			if( nguiInfoTextObject != null ){
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
		}else if( state == State.UNIT_DETAIL ){
			shopUnitDetailInfoWindow.close();
		}else if( state == State.BUY_CONFIRM ){
		}else if( state == State.BUY_CONNECT ){
			// Runs after success and failure alike. It refreshes the status text, then drops the
			// connection and purchase data.
			userStatusWindow2.UpdateText();
			connectObject = null;
			buyShopData = null;
			buyNum = 0;
		}else if( state == State.BUY_MESSAGE ){
		}else if( state == State.CLOSE ){
		}
	}

	void StartState(){
		if( state == State.LOAD ){
			loadingObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
			// Asset bundle names are collected once each. Entries with no bundle name are skipped.
			List<string> loadFileList = new List<string>();
			List<ShopData.Data> dataList = ShopData.Get().GetItemShopList();
			foreach( ShopData.Data data in dataList ){
				string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType( data.itemType , data.itemId );
				if( string.IsNullOrEmpty( fileName ) == false ){
					if( loadFileList.Contains( fileName ) == false ){
						loadFileList.Add( fileName );
					}
				}
			}
			// Loading runs as a coroutine, and Update watches loadEndFlg to leave LOAD.
			StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( loadFileList , (int)AssetBundleManager.AssetBundleLoadType.NORMAL ) );
		}else if( state == State.START ){
			touchArea.SetActive( true );

			// Five containers are created on every START. CLOSE clears the list, so reopening does
			// not duplicate them.
			for( int i = 0; i < PAGE_ITEM_MAX; i++ ){
				ShopBuyListContainer2 container = ShopBuyListContainer2.CreateObject( this , listObj , new Vector3( 0.0f , BASE_POS_Y - OFFSET_POS_Y * i , 0.0f ) , i );
				containers.Add( container );
			}

			SetPageData();

			for( int i = 0; i < PAGE_ITEM_MAX; i++ ){
				containers[i].Open();
			}

			// With five filled slots, containerOpenTime is 0.3 + 0.5 = 0.8, so the wait is 1.1 s.
			waitTime = WaitTimeObject.startTime( 0.3f + containerOpenTime );
		}else if( state == State.WAIT ){
			SetActiveItemList( true );
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject( this.gameObject , "購入するアイテムを選択してください" );
			if( backButton == null ){
				backButton = CommonButton.CreateObject( root , CommonButton.ButtonTextType.BACK , DefineData.BACK_BUTTON_POS_2.x , DefineData.BACK_BUTTON_POS_2.y , false );
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = this.OnEventBack;
				backButton.Open();
			}
		}else if( state == State.UNIT_SELECT ){
			FadeOut();
			// For weapons, each unit's equipState is true only when checkClassWeaponLimit returns
			// 0. The selector is then opened in ITEM_SHOP mode instead of ITEM mode.
			if( buyShopData.itemType == ItemData.ItemType.WEAPON ){
				WeaponMasterData.Data weaponData = WeaponMasterData.Get( buyShopData.itemId );
				List<UnitData> unitDataList = UserLegionData.Get().getUnitList();
				for( int i = 0; i < unitDataList.Count; i++ ){
					if( unitDataList[i].checkClassWeaponLimit( weaponData ) == 0 ){
						unitDataList[i].equipState = true;
					}else{
						unitDataList[i].equipState = false;
					}
				}
				unitSelectManager = UnitSelectManager.CreateObject( root , 0, 0 , true , false , UnitSelectManager.SelectMode.ITEM_SHOP , 0 );
			}else{
				unitSelectManager = UnitSelectManager.CreateObject( root , 0, 0 , true , false , UnitSelectManager.SelectMode.ITEM , 0 );
			}
			// The shop list and paging controls are hidden while a unit is being chosen.
			SetActiveItemList( false );
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject( this.gameObject , TEXT_UNIT_SELECT_TITLE );
			// Only the first unit selection of an opening schedules the hint message.
			if( unitSelectMessageFlag == true ){
				messageFlag = true;
				unitSelectMessageFlag = false;
			}
			waitTime = WaitTimeObject.startTime( 0.3f );
			if( backButton == null ){
				backButton = CommonButton.CreateObject( root , CommonButton.ButtonTextType.BACK , DefineData.BACK_BUTTON_POS_2.x , DefineData.BACK_BUTTON_POS_2.y , false );
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = this.OnEventBack;
				backButton.Open();
			}
		}else if( state == State.UNIT_DETAIL ){
			if( buyUnit != null ){
				shopUnitDetailInfoWindow.setUnitObject( buyUnit );
				shopUnitDetailInfoWindow.setBuyShopData( buyShopData , buyNum );
				shopUnitDetailInfoWindow.setChangeParam();
				shopUnitDetailInfoWindow.setUnitObject_2();
				shopUnitDetailInfoWindow.open();
			}
			// The detail window has its own close callback, so the back button is removed while it
			// is open.
			if( backButton != null ){
				backButton.Cancel(0);
				backButton = null;
			}
		}else if( state == State.BUY_CONFIRM ){
			// The name comes from the master data matching the item type. Other types leave text
			// null.
			string text = null;
			if( buyShopData.itemType == ItemData.ItemType.ITEM ){
				ItemMasterData.Data data = ItemMasterData.Get( buyShopData.itemId );
				text = data.name;
			}else if( buyShopData.itemType == ItemData.ItemType.WEAPON ){
				WeaponMasterData.Data data = WeaponMasterData.Get( buyShopData.itemId );
				text = data.name;
			}
			selectWindow = SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject , text + "を" + buyNum + "個\n購入しますか？" );
		}else if( state == State.BUY_CONNECT ){
			// For each of the buyNum units bought, this logs the acquisition and adds the item to
			// storage or to buyUnit's hand. It takes the price from hand money only when priceType
			// is 1, and adds one request entry keyed by the loop index. For example, buyNum 3
			// gives keys "0", "1" and "2". Local data is saved before the request is sent.
			Dictionary<string,object> dicBuyItemParam = new Dictionary<string, object>();
			for( int i = 0; i < buyNum; i++ ){
				UserLegionData.Get().logAddGetItem( ItemData.AcquisitionPlace.SHOP , buyShopData.itemType , buyShopData.itemId , (UnitObject)null );
				if( buyUnit == null ){
					UserLegionData.Get().addStorageItem( buyShopData.itemType , buyShopData.itemId );
				}else{
					buyUnit.addHandItem( buyShopData.itemType , buyShopData.itemId );
				}
				if( buyShopData.priceType == 1 ){
					UserLegionData.Get().payMoneyHand( buyShopData.price );
				}
				Dictionary<string,object> dicBuyItem = new Dictionary<string, object>();
				dicBuyItem.Add( "shop_id" , buyShopData.id );
				dicBuyItem.Add( "item_type" , buyShopData.itemType );
				dicBuyItem.Add( "item_id" , buyShopData.itemId );
				dicBuyItem.Add( "price_type" , buyShopData.priceType );
				dicBuyItem.Add( "price" , buyShopData.price );
				dicBuyItemParam.Add( i.ToString() , dicBuyItem );
			}
			UserLegionData.Get().Save();

			Dictionary<string,object> dicMiscParam = new Dictionary<string, object>();
			dicMiscParam.Add( "buy_item_list" , dicBuyItemParam );
			connectObject = ConnectObject.createObject( this.gameObject , 41 , null , null , false );
			// The purchase list is sent under "buy_item_list". Update waits on
			// connectObject.checkFinish.
			connectObject.dicSendParam = dicMiscParam;
		}else if( state == State.BUY_MESSAGE ){
		}else if( state == State.CLOSE ){
			if( buyUnit != null ){
				buyUnit.destroy();
				buyUnit = null;
			}

			// Containers are walked from last to first. Those for which CheckNoneShopData returns
			// true also slide to x = 800, each delayed 0.1 s more than the one before. Every
			// container is closed, and the list is then cleared.
			bgCollider.collider2D.enabled = false;
			int num = 0;
			for( int i = containers.Count - 1; i >= 0; i-- ){
				ShopBuyListContainer2 container = containers[i];
				if( container.CheckNoneShopData() == true ){
					Vector3 pos = container.transform.localPosition;
					pos.x = 800;
					MyTween.Add( container.gameObject , 0.3f , 0.1f * num , MyTween.Loop.ONCE ).Move( pos );
					num++;
				}
				container.Close();
			}
			containers.Clear();

			pageObject.SetActive( false );
			pageLabelTitle.gameObject.SetActive( false );
			pageLabelNum.gameObject.SetActive( false );
			if( backButton != null ){
				backButton.Cancel(0);
				backButton = null;
			}
			// A short pause before the state reaches NONE.
			waitTime = WaitTimeObject.startTime( 0.1f );
		}
	}

	/// <summary>
	/// Slot i shows entry page * 5 + i, or null past the end. For example, 12 entries on page 2
	/// fill slots 0 and 1 with entries 10 and 11, empty slots 2 to 4, and give containerOpenTime
	/// 0.5.
	/// </summary>
	void SetPageData(){
		containerOpenTime = 0.3f;

		pageLabelNum.setText( (page + 1) + "/" + pageMax );

		List<ShopData.Data> dataList = ShopData.Get().GetItemShopList();
		for( int i = 0; i < containers.Count; i++ ){
			if( dataList.Count > page * PAGE_ITEM_MAX + i ){
				containers[i].SetData( dataList[page * PAGE_ITEM_MAX + i] );
				containerOpenTime += 0.1f;
			}else{
				containers[i].SetData( null );
			}
		}

		// Re-enables background dragging, which the close and swipe paths switch off.
		bgCollider.collider2D.enabled = true;
	}

	/// <summary>
	/// Shows or hides the containers and the paging controls together.
	/// </summary>
	void SetActiveItemList( bool _active ){
		for( int i = 0; i < containers.Count; i++ ){
			containers[i].SetActive( _active );
		}

		pageObject.SetActive( _active );
		pageLabelTitle.gameObject.SetActive( _active );
		pageLabelNum.gameObject.SetActive( _active );
	}

	/// <summary>
	/// The touch area is enabled at once to block input behind the dimmed overlay, which fades to
	/// 0.7.
	/// </summary>
	void FadeIn(){
		touchArea.SetActive( true );
		MyTween fadeTween = MyTween.Add( nguiFade.gameObject , 0.3f , 0.0f , MyTween.Loop.ONCE );
		fadeTween.FadeUIWidget( 0.7f );
	}
	/// <summary>
	/// The touch area is disabled only when the fade finishes, so input stays blocked during the
	/// 0.3 s fade.
	/// </summary>
	void FadeOut(){
		MyTween fadeTween = MyTween.Add( nguiFade.gameObject , 0.3f , 0.0f , MyTween.Loop.ONCE );
		fadeTween.FadeUIWidget( 0.0f );
		fadeTween.OnFinish += () => {
			touchArea.SetActive( false );
		};
	}



	/// <summary>
	/// Ignored unless idle. The first opening loads assets, and later ones start immediately.
	/// </summary>
	public void Open(){
		if( state == State.NONE ){
			if( loadFlg == true ){
				SetState( State.START );
			}else{
				SetState( State.LOAD );
			}
		}
	}

	/// <summary>
	/// Only the idle list state can close. Calls in any other state do nothing.
	/// </summary>
	public void Close(){
		if( state == State.WAIT ){
			SetState( State.CLOSE );
		}
	}

	public bool isFinish(){
		return state == State.NONE;
	}

	/// <summary>
	/// From WAIT this closes the window. From UNIT_SELECT it returns to the list, and FinishState
	/// closes the selector. Other states only play the sound.
	/// </summary>
	void OnEventBack( GameObject go ){
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		if( state == State.WAIT ){
			Close();
		}else if( state == State.UNIT_SELECT ){
			SetState( State.WAIT );
		}
	}
	void OnEventPageLeft( GameObject go ){
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		pageButtonLeftEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( pageButtonLeftEffect , false , 0.5f ) );
		// Adding pageMax keeps the modulo non-negative. For example, page 0 of 3 wraps to (0 + 3 -
		// 1) % 3 = 2.
		page = ( page + pageMax - 1 ) % pageMax;
		SetPageData();
	}
	void OnEventPageRight( GameObject go ){
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		pageButtonRightEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( pageButtonRightEffect , false , 0.5f ) );
		// For example, page 2 of 3 wraps to (2 + 1) % 3 = 0.
		page = ( page + 1 ) % pageMax;
		SetPageData();
	}
	/// <summary>
	/// A background click starts a drag. Container colliders are disabled so taps do not select an
	/// item while the list moves.
	/// </summary>
	void OnEventClickCollider( GameObject go ){
		if( dragFlg == true ){
			return;
		}
		for( int i=0; i<containers.Count; i++ ) {
		    containers[i].SetColliderEnable(false);
		}
		Vector3 pos = bgCollider.transform.localPosition;
		pos.z -= 2;
		dragFlg = true;
	}
	void OnEventDragCollider( GameObject go, Vector2 delta ) {
		OnEventContainerDrag( delta );
	}
	/// <summary>
	/// Losing hover during a drag is treated like a pointer release.
	/// </summary>
	void OnEventHoverCollider( GameObject go, bool hover ){
		if( dragFlg == true && hover == false ){
			OnEventUpCollider( go );
		}
	}
	void OnEventUpCollider( GameObject go ){
		OnEventContainerRelease();
	}

	public void OnEventTouchContainer( ShopData.Data shopData ){
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		FadeIn();
		if( shopData.itemType == ItemData.ItemType.ITEM ){
			buyWindow.SetData( shopData );
			buyWindow.Open();
		}else if( shopData.itemType == ItemData.ItemType.WEAPON ){
			weaponBuyWindow.SetData( shopData );
			weaponBuyWindow.Open();
		}
	}

	/// <summary>
	/// Ignored if a drag is already active. The other containers and the background stop receiving
	/// input. The dragged container's collider is enlarged and shifted down by its world y so it
	/// covers the list area for the rest of the drag.
	/// </summary>
	public void OnEventContainerDragStart( int index , BoxCollider2D collider ){
		if( dragFlg == true ){
			return;
		}
		for( int i=0; i<containers.Count; i++ ) {
			if( i != index ){
				containers[i].SetColliderEnable(false);
			}
		}
		bgCollider.collider2D.enabled = false;
		collider.center = Vector2.up * ( -40.0f - collider.transform.position.y );
		collider.size = COLLIDER_SIZE;
		dragFlg = true;
	}
	public void OnEventContainerDrag( Vector2 delta ){
		// With a single page the list does not move, but dragFlg stays set until release.
		if( pageMax == 1 ){
			return;
		}
		if( dragFlg == false ){
			return;
		}
		// The list and the label root move by the same horizontal delta so text stays over its
		// container.
		Vector3 pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;

		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}
	/// <summary>
	/// The release position decides the result. Above x = 100 the list swipes to the previous page,
	/// below -100 to the next page, and otherwise it snaps back. For example, a release at 150
	/// slides out to 700, changes page, jumps to -700 and slides to 0. Input is re-enabled only
	/// when the final list tween ends.
	/// </summary>
	public void OnEventContainerRelease(){
		if( dragFlg == false ){
			return;
		}
		dragFlg = false;
		for( int i=0; i<containers.Count; i++ ) {
			containers[i].SetColliderEnable(false);
		}
		bgCollider.collider2D.enabled = false;

		// Existing tweens are cleared first so they do not fight the new Move.
		MyTween tween = listObj.GetComponent<MyTween>();
		if( tween != null ){
			tween.Clear();
		}
		tween = textLabelRoot.GetComponent<MyTween>();
		if( tween != null ){
			tween.Clear();
		}

		Vector3 pos = listObj.transform.localPosition;
		Vector3 textPos = textLabelRoot.transform.localPosition;
		if( pos.x > 100 ){
			pos.x = OUT_POS_X;
			tween = MyTween.Add( listObj , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( pos );
			tween.OnFinish += () => {
				// The page changes while the list is off screen. Calling the button handler also
				// plays its sound and button effect.
				OnEventPageLeft( null );
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				tween = MyTween.Add( listObj , 0.3f , 0.0f , MyTween.Loop.ONCE );
				tween.Move( pos );
				tween.OnFinish += () => {
					listObj.transform.localPosition = pos;
					for( int i=0; i<containers.Count; i++ ) {
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			// The label root follows the same out-and-back path, but re-enabling input is left to
			// the list tween.
			textPos.x = OUT_POS_X;
			tween = MyTween.Add( textLabelRoot , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( textPos );
			tween.OnFinish += () => {
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				tween = MyTween.Add( textLabelRoot , 0.3f , 0.0f , MyTween.Loop.ONCE );
				tween.Move( textPos );
				tween.OnFinish += () => {
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}else if( pos.x < -100 ){
			// The mirror of the case above. The list leaves to -700, moves to the next page, and
			// returns from 700.
			pos.x = -OUT_POS_X;
			tween = MyTween.Add( listObj , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( pos );
			tween.OnFinish += () => {
				OnEventPageRight( null );
				pos.x = OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				tween = MyTween.Add( listObj , 0.3f , 0.0f , MyTween.Loop.ONCE );
				tween.Move( pos );
				tween.OnFinish += () => {
					listObj.transform.localPosition = pos;
					for( int i=0; i<containers.Count; i++ ) {
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			textPos.x = -OUT_POS_X;
			tween = MyTween.Add( textLabelRoot , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( textPos );
			tween.OnFinish += () => {
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				tween = MyTween.Add( textLabelRoot , 0.3f , 0.0f , MyTween.Loop.ONCE );
				tween.Move( textPos );
				tween.OnFinish += () => {
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}else{
			// Within the threshold the list snaps back to 0 and the page is unchanged.
			pos.x = 0;
			tween = MyTween.Add( listObj , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( pos );
			tween.OnFinish += () => {
				listObj.transform.localPosition = pos;
				for( int i=0; i<containers.Count; i++ ) {
					containers[i].SetColliderEnable(true);
				}
				bgCollider.collider2D.enabled = true;
			};

			textPos.x = 0;
			tween = MyTween.Add( textLabelRoot , 0.3f , 0.0f , MyTween.Loop.ONCE );
			tween.Move( textPos );
			tween.OnFinish += () => {
				textLabelRoot.transform.localPosition = textPos;
			};
		}
	}

	/// <summary>
	/// Called by a buy window with the chosen entry and quantity, which UNIT_SELECT and the later
	/// states use.
	/// </summary>
	public void OnEventBuyExec( ShopData.Data shopData , int num ){
		buyShopData = shopData;
		buyNum = num;
		SetState( State.UNIT_SELECT );
	}

	/// <summary>
	/// Only the overlay is removed, and the state stays WAIT.
	/// </summary>
	public void OnEventBuyWindowClose(){
		FadeOut();
	}

	/// <summary>
	/// The detail window's buy choice leads to confirmation, and buyUnit remains the destination.
	/// </summary>
	public void OnFinishShopUnitDetailInfoBuy(){
		SetState( State.BUY_CONFIRM );
	}
	/// <summary>
	/// Returning from detail reopens the selector. FinishState has already closed the detail
	/// window.
	/// </summary>
	public void OnFinishShopUnitDetailInfoClose(){
		SetState( State.UNIT_SELECT );
	}
}

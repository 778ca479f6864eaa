/*
 * Runs a paged list of the player's weapon items that can be broken down into another item, driven
 * by a state machine that Update polls each frame. Init must run first: it finds the child objects
 * and creates one container per page slot. Open moves through OPEN to WAIT, which builds the list
 * from user data, fills the containers and shows the page controls. Picking a container opens the
 * exec window, and its callbacks lead to a confirm dialog, a save plus server connection, a break
 * animation and a result window, then back to OPEN, which rebuilds the list. Dragging the list
 * sideways or pressing the page buttons changes `page`, and `isFinish` reports true once CLOSE has
 * fallen back to NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponBreakListWindow : MonoBehaviour , WeaponBreakContainer.EventListner , WeaponBreakExecWindow.EventListner{
	private const string NGUI_INFO_MESSAGE = "分解する武器を選択してください";
	/// <summary>
	/// Number of containers built in Init and the number of entries per page; every slot-to-list
	/// index conversion multiplies `page` by this.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;
	/// <summary>
	/// Off-screen x the list and text root slide to during a drag page switch; the negated value is
	/// where they re-enter from.
	/// </summary>
	private const int OUT_POS_X = 700;
	/// <summary>
	/// Size given to the dragged container's collider so the drag keeps tracking while the finger
	/// moves over the whole list area.
	/// </summary>
	static readonly Vector2 COLLIDER_SIZE = new Vector2(700,740);

	#region State
	/// <summary>
	/// Each state is polled in Update; SetState runs FinishState for the state being left before
	/// StartState for the new one.
	/// </summary>
	enum State
	{
		NONE ,
		OPEN ,
		WAIT,
		CONFIRM_DIALOG,
		CONNECT,
		ANIMETION,
		RESULT_DIALOG,
		CLOSE,
	}
	#endregion

	#region 生成関数
	public GameObject				touchArea;
	public UI2DSprite				nguiFade;
	public WeaponBreakExecWindow	execWindow;
	#endregion
	
	#region メンバ変数
	private GameObject		listObj;
	private GameObject		pageObject;
	private GameObject		pageButtonLeft;
	private GameObject		pageButtonRight;
	private GameObject		pageButtonLeftEffect;
	private GameObject		pageButtonRightEffect;
	private GameObject		textLabelRoot;

	private State			state;
	/// <summary>
	/// Shared by OPEN and WAIT, which start it; CLOSE starts no timer of its own and polls
	/// whichever one was started last.
	/// </summary>
	private WaitTimeObject	waitTime;
	private SelectWindow	selectWindow;
	private MessageWindow	messageWindow;
	private ItemGetWindow	itemGetWindow;
	private ConnectObject	connectObject;
	public WeaponBreakAnimeWindow	breakAnimetionWindow;

	// ユーザーデータ .
	private	List<SelectData>	selectDataList = new List<SelectData>();
	/// <summary>
	/// Zero-based page index, clamped in RefreshDataList and wrapped by the page buttons.
	/// </summary>
	private	int					page;
	private NGUILabel			pageLabelTitle;
	private NGUILabel			pageLabelNum;
	private NGUIInfoTextObject	nguiInfoTextObject;
	// コンテンツ表示用コライダー
	private GameObject			bgCollider;
	/// <summary>
	/// Set by a drag start or a collider click and cleared on release; while set, further drag
	/// starts and clicks are ignored.
	/// </summary>
	private bool				dragFlg;
	// containers .
	private	List<WeaponBreakContainer>	containers = new List<WeaponBreakContainer>();
	/// <summary>
	/// Entry chosen for breaking; the confirm, connect, animation and result steps all read its ids
	/// and position from here.
	/// </summary>
	private SelectData					selectBreakData;
	/// <summary>
	/// Absolute index into selectDataList, not the slot index of the container.
	/// </summary>
	private	int							selectIndex;
	// container openの待機時間 .
	private float containerOpenWaitTime;
	// ページ最大数 .
	private int							pageMax = 1;
	// ボタンリスト
	private List<CommonButton>	buttonList = new List<CommonButton>();
	// デバッグ用 .
	private CommonButton		debugButton;
	#endregion

	#region public関数
	/// <summary>
	/// Child lookups are by name, so a renamed or missing child makes the following `.gameObject`
	/// access throw.
	/// </summary>
	public void Init()
	{
		// Unity側初期化 .
		listObj = transform.FindChild("List").gameObject;
		pageObject = transform.FindChild("Page").gameObject;

		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		bgCollider = listObj.transform.FindChild("BgCollider").gameObject;
		MyEventListener.Get(bgCollider).onClick = OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag = OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp = OnEventUpCollider;

		MyEventListener.Get(pageButtonLeft).onUp = OnButtonPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = OnButtonPageRight;

		Vector3 pos = pageObject.transform.localPosition;
		// Both page labels are parented to the global UI panel, placed relative to the page
		// object's local position, and stay hidden until WAIT starts.
		pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
												"ページ切替",
												pos.x-38,
												pos.y-4,
												5);
		pageLabelTitle.setFontSize(22);
		pageLabelTitle.setWidth(200);
		pageLabelTitle.setHeight(26);
		pageLabelTitle.setFontColor(1);
		pageLabelTitle.setEffectOutline(Color.black);
		pageLabelTitle.gameObject.SetActive(false);

		pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
												"1/1",
												pos.x+78,
												pos.y-4,
												5);
		pageLabelNum.setFontSize(22);
		pageLabelNum.setWidth(70);
		pageLabelNum.setHeight(26);
		pageLabelNum.setFontColor(1);
		pageLabelNum.setEffectOutline(Color.black);
		pageLabelNum.gameObject.SetActive(false);
		
		// The text root slides together with the list during drags, so it starts at the origin to
		// match the list's rest position.
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		textLabelRoot.transform.localPosition = Vector3.zero;

		// ListのInit .
		execWindow.Init(this);
		// animationWindow
		breakAnimetionWindow.Init();

		// Container生成 .
		for(int i=0;i<PAGE_ITEM_MAX;i++)
		{
			// The slot index is handed to each container so its select and drag callbacks can
			// report which slot fired.
			var container = WeaponBreakContainer.CreateObject(listObj,this,i);
			containers.Add(container);
		}

		state = State.NONE;
	}

	// Update .
	void Update()
	{
		// OPEN is only a short pause: WAIT is entered once the 0.1 s timer started in StartState
		// has expired.
		if(state == State.OPEN){
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT){

		}
		else if(state == State.CONFIRM_DIALOG)
		{
			// Button 0 goes on to CONNECT; any other choice fades the overlay away and returns to
			// OPEN, which rebuilds the list.
			if(selectWindow.checkFinish())
			{
				if(selectWindow.getSelectButton() == 0)
				{
					SetState(State.CONNECT);
				}
				else
				{
					FadeOut();
					SetState(State.OPEN);
				}
			}
		}
		else if(state == State.CONNECT)
		{
			// Only a connect result of 0 moves on; with any other value the state stays CONNECT.
			if(connectObject.checkFinish())
			{
				if(connectObject.getConnectResult() == 0)
				{
					string	message = string.Empty;
					int		height = 180;
					// A result state of 1 plays the break animation; otherwise an error message is
					// shown and the list and containers are rebuilt, since StartState already
					// changed and saved user data.
					if(connectObject.getResultState() == 1)
					{
						// 合成成功 .
						SetState(State.ANIMETION);
					}
					else
					{
						message = "エラーが発生しました。";
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,message,height,true);
					
						RefreshDataList();
						SetContainer();

						FadeOut();

						SetState(State.RESULT_DIALOG);
					}
				}
			}
		}
		else if(state == State.ANIMETION)
		{
			if(breakAnimetionWindow.isFinish())
			{
				string	message = string.Empty;
				int		height = 220;
				{
					// The result text is built from the master data names of the broken weapon and
					// the item it yields.
					var weaponData = WeaponMasterData.Get(selectBreakData.itemData.id);
					var itemData = ItemMasterData.Get(weaponData.breakItemId);
					message = weaponData.name + "を分解し\n" + itemData.name + "を作成しました。";
					message += "\n※倉庫に入れました";
				}
				// SE再生 .
				if(GlobalData.Get().soundManager != null){
					GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET,false);
				}

				// アイテム取得ウィンドウ表示 .
				{
					var weaponData = WeaponMasterData.Get(selectBreakData.itemData.id);
					itemGetWindow = ItemGetWindow.CreateObject(2, weaponData.breakItemId ,message);
					itemGetWindow.setSoundMuteFlag(true);

					// フェードアウト処理追加 .
					itemGetWindow.onFinish += delegate(){
						MyTween twn = MyTween.Add(nguiFade.gameObject,0.3f,0.0f,MyTween.Loop.ONCE);
						twn.FadeUIWidget(0.0f);
					};
					itemGetWindow.Open();
				}
				// 演出終了後はResultに戻る .
				SetState(State.RESULT_DIALOG);
			}
		}
		else if(state == State.RESULT_DIALOG)
		{
			// RESULT_DIALOG waits on whichever window was created, the error message or the item
			// window, clears it and returns to OPEN.
			if(messageWindow != null)
			{
				if(messageWindow.checkFinish())
				{
					messageWindow = null;
					SetState(State.OPEN);
				}
			}

			if(itemGetWindow != null)
			{
				if(itemGetWindow.checkFinish())
				{
					itemGetWindow = null;
					SetState(State.OPEN);
				}
			}
		}
		else if(state == State.CLOSE)
		{
			// Ends in NONE, which is what isFinish checks.
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState(State.NONE);
			}
		}
	}

	// ステート移行 .
	void SetState(State nextState)
	{
		// このタイミングで前のステートが終了か確認
		FinishState(nextState);
		state = nextState;
		// このタイミングで次のステートが開始されたか確認
		StartState();
	}
	/// <summary>
	/// Coroutine wrapper used to enter a state after a short delay.
	/// </summary>
	IEnumerator SetStateDelay(State nextState , float delay)
	{
		yield return new WaitForSeconds(delay);
		SetState(nextState);
	}

	/// <summary>
	/// Tears down the state being left; leaving WAIT hides the containers, page UI, info text and
	/// buttons, so any move out of WAIT, to the confirm dialog or to CLOSE, removes the list.
	/// </summary>
	void FinishState(State nextState)
	{
		switch(state){
		case State.NONE:
			break;
		case State.OPEN:
			break;
		case State.WAIT:
			// container .
			foreach(WeaponBreakContainer container in containers)
			{
				container.Close();
			}
			bgCollider.collider2D.enabled = false;
			pageObject.SetActive(false);
			pageLabelTitle.gameObject.SetActive(false);
			pageLabelNum.gameObject.SetActive(false);
			if(nguiInfoTextObject != null)
			{
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
			// ボタン削除 .
			{
				for(int i=0;i<buttonList.Count;i++)
				{
					buttonList[i].Cancel(0);
				}
				buttonList.Clear();
				// Same condition as when the debug button was created, so it is only cancelled
				// where it can exist.
				if(Debug.isDebugBuild)
				{
					if((DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) && debugButton != null)
					{
						debugButton.Cancel(0);
						debugButton = null;
					}
				}
			}
			break;
		case State.CONFIRM_DIALOG:
			break;
		case State.CONNECT:
			break;
		case State.ANIMETION:
			// 演出終了後はSEをもとに戻す .
			GlobalData.Get().soundManager.playBgm(SoundManager.BGM_SMITH,false);
			break;
		case State.RESULT_DIALOG:
			break;
		case State.CLOSE:
			break;
		}
	}
	/// <summary>
	/// Sets up the state just entered; `state` already holds the new value here.
	/// </summary>
	void StartState()
	{
		switch(state){
		case State.NONE:
			break;
		case State.OPEN:
			// Short timer that Update waits on before entering WAIT.
			waitTime = WaitTimeObject.startTime(0.1f);
			break;
		case State.WAIT:
		{
			touchArea.SetActive(true);
		
			// The list is rebuilt every time WAIT starts, so it reflects items removed by a
			// previous break.
			RefreshDataList();
			// With no entries, only a message is shown; closing it releases the touch area and
			// goes to CLOSE, and the return skips all list setup.
			if(selectDataList.Count == 0)
			{
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"武器がありません。",180,true);
				messageWindow.onFinish += delegate()
				{
					touchArea.SetActive(false);
					SetState(State.CLOSE);
				};
				return ;
			}

			// container .
			SetContainer();
			for(int i=0;i<PAGE_ITEM_MAX;i++)
			{
				containers[i].Open();
			}
			// The background collider receives clicks and drags on empty list space.
			bgCollider.collider2D.enabled = true;
			// containerを開いた後に触れるようにする .
			// 処理後に退避すると直前の状態で開いてしまう問題があったので這う対策 .
			StartCoroutine(Util.DelaySetActive(touchArea,false,containerOpenWaitTime));
		
			pageObject.SetActive(true);
			pageLabelTitle.gameObject.SetActive(true);
			pageLabelNum.gameObject.SetActive(true);

			// 見出し追加 .
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject(gameObject,NGUI_INFO_MESSAGE);

			// ボタン生成 .
			{
				CommonButton button ;

				float delay = 0;

				// The back button leads to CLOSE; buttons go into buttonList so FinishState can
				// cancel them.
				button = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.BACK , DefineData.BACK_BUTTON_POS_2.x , DefineData.BACK_BUTTON_POS_2.y , false);
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
				button.Open(delay);
				buttonList.Add(button);
				delay += 0.1f;
				
				// これ以下はデバッグ用ボタン .
				if(Debug.isDebugBuild)
				{
					if(DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE )
					{
						// アニメーション確認用 .
						debugButton = CommonButton.CreateObject(gameObject, "デバッグ" , 170, DefineData.BACK_BUTTON_POS_2.y , true);
						MyEventListener.Get(debugButton.buttonSp.gameObject).onUp = OnButtonEventDebugAnimetion;
						debugButton.Open(0);
					}
				}
			}

			waitTime = WaitTimeObject.startTime(0.3f);

		}
		break;
		case State.CONFIRM_DIALOG:
		{
			// The confirm question uses the master data name of the selected weapon.
			var weaponData = WeaponMasterData.Get(selectBreakData.itemData.id);
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject , weaponData.name+"を分解しますか？", false, true);
		}
		break;
		case State.CONNECT:
			// データ更新 .
			{
				// User data is changed before the connection starts: the item is logged, removed,
				// the break item is added to storage, and all of it is saved.
				var weaponData = WeaponMasterData.Get(selectBreakData.itemData.id);

				// ログ登録 .
				UserLegionData.Get().logAddDeleteItem( 6 , selectBreakData.itemData.type , selectBreakData.itemData.id );
				UserLegionData.Get().logAddGetItem( 6 , 2 , weaponData.breakItemId );

				// 装備しているユニットか倉庫かによってアイテム削除 .
				if(selectBreakData.unit != null)
				{
					// An equipped item is removed from its unit by slot; a storage item is removed
					// from storage by its storage index.
					selectBreakData.unit.deleteHandItem(selectBreakData.hasIndex);
				}
				else
				{
					UserLegionData.Get().deleteStorageItem(selectBreakData.hasIndex);
				}
				// 分解後のアイテム取得 .
				UserLegionData.Get().addStorageItem( 2 , weaponData.breakItemId );
			}
			UserLegionData.Get().Save();
			// Update polls this object while in CONNECT.
			connectObject = ConnectObject.createObject( gameObject , 34 );
			break;
		case State.ANIMETION:
			// 演出用BGM再生 .
			GlobalData.Get().soundManager.playBgm(SoundManager.BGM_DALTON_THEATER,false);
			// データ抽出 .
			var weaponData2 = WeaponMasterData.Get(selectBreakData.itemData.id);
			// The animation window is started with the weapon's master data, and Update waits for
			// it to finish.
			breakAnimetionWindow.SetStart( weaponData2 );
			break;
		case State.RESULT_DIALOG:
			break;
		case State.CLOSE:
			break;
		}
	}
	#endregion

	#region Container用関数
	/// <summary>
	/// Builds the selectable list: storage items of type 1 first, keyed by storage index, then each
	/// unit's equipped type 1 items whose master data has passFlag set, keyed by equip slot. Then
	/// it sets pageMax and clamps page.
	/// </summary>
	void RefreshDataList()
	{
		//=========================================
		// リストの抽出
		//=========================================
		
		selectDataList.Clear();
		
		List<ItemData>		itemList ;
		
		// 所持アイテムの抽出 .
		itemList = UserLegionData.Get().getStorageItemList();
		for(int i=0;i<itemList.Count;i++){
			if(itemList[i].type == 1){
				selectDataList.Add(new SelectData(itemList[i],null,i));
			}
		}
		
		// 装備中の抽出 .
		List<UnitData> unitDataList = UserLegionData.Get().getUnitList();
		foreach(UnitData unit in unitDataList){
			itemList = unit.equipItem;
			for(int i=0;i<itemList.Count;i++){
				if(itemList[i].type == 1){
					if(WeaponMasterData.Get(itemList[i].id).passFlag){
						selectDataList.Add(new SelectData(itemList[i],unit,i/*装備位置 .*/));
					}
				}
			}
		}

		// 5個より多くデータがあるときはページ切り替え処理 .
		if(selectDataList.Count > PAGE_ITEM_MAX){
			// pageMax is the count divided by PAGE_ITEM_MAX, rounded up; 12 entries give remainder
			// 2, (12 − 2) / 5 = 2, plus 1 for the remainder = 3 pages.
			int pageAmari = (selectDataList.Count % PAGE_ITEM_MAX );
			pageMax = (selectDataList.Count - pageAmari)  /PAGE_ITEM_MAX;
			if(pageAmari != 0){
				pageMax++;
			}
		} else {
			pageMax = 1;
		}
		// Keeps page in range after the list shrinks; on page 2 of 3, dropping to 10 entries (2
		// pages) moves it to page 1.
		if(pageMax <= page){
			page = pageMax -1;
		}
		pageLabelNum.setText((page+1).ToString()+"/"+pageMax);
	}
	
	// コンテナセット .
	void SetContainer(){

		// Base open delay of 0.3 s, plus 0.1 s for each filled slot.
		containerOpenWaitTime = 0.3f;

		// Slot i shows entry i + page × PAGE_ITEM_MAX; on page 1 with 7 entries, slots 0 and 1
		// show entries 5 and 6, and slots 2–4 are cleared with −1 ids.
		for (int i = 0; i < PAGE_ITEM_MAX; i++)
		{
			int dataIndex = i + page * PAGE_ITEM_MAX;
			if (dataIndex < selectDataList.Count)
			{
				containerOpenWaitTime += 0.1f;

				SelectData weapon = selectDataList [dataIndex];
				if (weapon.unit != null)
				{
					// Equipped entries pass their unit's charaId; storage entries pass −1 instead.
					containers [i].SetDate (weapon.itemData.id, weapon.itemData.number, weapon.unit.charaId);
				}
				else
				{
					containers [i].SetDate (weapon.itemData.id, weapon.itemData.number, -1);
				}
			}
			else
			{
				//　データのないコンテナは非表示にする	 
				containers [i].SetDate (-1, -1, -1);
			}
		}
	}
	#endregion
	
	#region フェードイン／アウト
	/// <summary>
	/// The touch area is activated at once so input is blocked while the overlay darkens to 0.7
	/// over 0.3 s.
	/// </summary>
	void FadeIn()
	{
		touchArea.SetActive(true);
		MyTween twn = MyTween.Add(nguiFade.gameObject,0.3f,0.0f,MyTween.Loop.ONCE );
		twn.FadeUIWidget(0.7f);
	}
	/// <summary>
	/// The touch area is turned off only after the overlay has faded fully out.
	/// </summary>
	void FadeOut()
	{
		MyTween twn = MyTween.Add(nguiFade.gameObject,0.3f,0.0f,MyTween.Loop.ONCE );
		twn.FadeUIWidget(0.0f);
		twn.OnFinish += delegate()
		{
			touchArea.SetActive(false);
		};
	}
	#endregion

	#region 外部処理
	// 開く .
	public void Open(){
		// Entry point; Init must have run, since OPEN leads into WAIT, which uses the found
		// children.
		SetState(State.OPEN);
	}

	// 閉じる .
	public void Close(){
		SetState(State.CLOSE);
	}

	// 終了しているか .
	public bool isFinish(){
		// True before the first Open and again after CLOSE has reached NONE.
		return (state == State.NONE);
	}
	#endregion

	#region コールバック
	/// <summary>
	/// Converts the container's slot to the absolute list index, darkens the screen and shows the
	/// exec window for that weapon.
	/// </summary>
	public void OnEventContainerSelect(int index)
	{
		FadeIn();
		selectIndex = index + page*PAGE_ITEM_MAX;
		selectBreakData = selectDataList[selectIndex];
		WeaponMasterData.Data	weaponData = WeaponMasterData.Get(selectBreakData.itemData.id);
		execWindow.SetData(weaponData,selectBreakData.itemData.number);
		execWindow.Open();
	}
	
	/// <summary>
	/// Disables every other container's collider and stretches this one's to COLLIDER_SIZE, centred
	/// relative to its world y, so the drag keeps reaching this handler.
	/// </summary>
	public void OnEventContainerDragStart(int index, BoxCollider2D collider )
	{
		if(dragFlg){
			return; /* ドラッグ中は処理進めない */
		}

		for(int i=0;i<containers.Count;i++)
		{
			if(i != index)
			{
				containers[i].SetColliderEnable(false);
			}
		}
		
		Vector2	center = collider.center;
		center.y = -40f - collider.transform.position.y;
		collider.center = center;
		collider.size = COLLIDER_SIZE;

		dragFlg = true;

	}
	
	/// <summary>
	/// With only one page, drags do nothing; otherwise the list and text root follow the horizontal
	/// delta.
	/// </summary>
	public void OnEventContainerDrag(Vector2 delta)
	{
		if(pageMax == 1){
			return;
		}
		if(!dragFlg)
		{
			return ; // ドラッグ中しか処理通さん .
		}

		Vector3	pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;
		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
		
	}
	
	/// <summary>
	/// All colliders are disabled while the list snaps, and any running tweens on the list and text
	/// are cleared first so the new moves start from the current positions.
	/// </summary>
	public void OnEventContainerRelease()
	{
		if(!dragFlg)
		{
			return ; // ドラッグ中しか処理通さん .
		}
		
		dragFlg = false;
		for(int i=0;i<containers.Count;i++)
		{
			containers[i].SetColliderEnable(false);
		}
		bgCollider.collider2D.enabled = false;
		
		// 登録されているTweenをクリアする .
		MyTween tween = null;
		tween = listObj.GetComponent<MyTween>();
		if(tween != null){ tween.Clear(); }
		tween = textLabelRoot.GetComponent<MyTween>();
		if(tween != null){ tween.Clear(); }
		
		{
			// 左端位置
			Vector3 pos = listObj.transform.localPosition;
			Vector3 textPos = textLabelRoot.transform.localPosition;
			// Dragged more than 100 to the right, for example x = 150: the list slides out to 700,
			// switches to the previous page, jumps to −700 and slides back to 0, then colliders
			// are re-enabled.
			if(pos.x > 100)
			{
				pos.x = OUT_POS_X;
				tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(pos);
				// The closure changes the captured `pos`, so the later assignments reuse the same
				// variable.
				tween.OnFinish += delegate()
				{
					OnButtonPageLeft(null);
				
					pos.x = -OUT_POS_X;
					listObj.transform.localPosition = pos;
					pos.x = 0;
				
					tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
					tween.Move(pos);
					tween.OnFinish += delegate(){
						// 初期化 .
						listObj.transform.localPosition = pos;
						for(int i=0;i<containers.Count;i++)
						{
							containers[i].SetColliderEnable(true);
						}
						bgCollider.collider2D.enabled = true;
					};
				};
				
				textPos.x = OUT_POS_X;
				tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += delegate()
				{
					textPos.x = -OUT_POS_X;
					textLabelRoot.transform.localPosition = textPos;
					textPos.x = 0;

					tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
					tween.Move(textPos);
					tween.OnFinish += delegate(){
						// 初期化 .
						textLabelRoot.transform.localPosition = textPos;
					};
				};
			}
			// 右端位置
			else if(pos.x < -100){
				// Dragged more than 100 to the left: the mirror of the case above, switching to
				// the next page and re-entering from +700.
				pos.x = -OUT_POS_X;
				tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += delegate()
				{
					OnButtonPageRight(null);
				
					pos.x = OUT_POS_X;
					listObj.transform.localPosition = pos;
					pos.x = 0;
				
					tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
					tween.Move(pos);
					tween.OnFinish += delegate(){
						// 初期化 .
						listObj.transform.localPosition = pos;
						for(int i=0;i<containers.Count;i++)
						{
							containers[i].SetColliderEnable(true);
						}
						bgCollider.collider2D.enabled = true;
					};
				};

				textPos.x = -OUT_POS_X;
				tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += delegate()
				{
					textPos.x = OUT_POS_X;
					textLabelRoot.transform.localPosition = textPos;
					textPos.x = 0;
					
					tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
					tween.Move(textPos);
					tween.OnFinish += delegate(){
						// 初期化 .
						textLabelRoot.transform.localPosition = textPos;
					};
				};
			}
			// ページ切り替え無し .
			else 
			{
				// Within ±100 the page is kept and the list and text simply slide back to 0.
				pos.x = 0;
				tween = MyTween.Add(listObj,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += delegate(){
					// 初期化 .
					listObj.transform.localPosition = pos;
					for(int i=0;i<containers.Count;i++)
					{
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
				
				textPos.x = 0;
				tween = MyTween.Add(textLabelRoot,0.3f,0,MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += delegate(){
					// 初期化 .
					textLabelRoot.transform.localPosition = textPos;
				};
			}
		}
	}

	/// <summary>
	/// Called when breaking is confirmed in the exec window; the confirm dialog appears after 0.3
	/// s.
	/// </summary>
	public void OnEventBreakExec()
	{
		// 少し間を与えて表示 .
		StartCoroutine (SetStateDelay (State.CONFIRM_DIALOG, 0.3f));
	}
	/// <summary>
	/// Called when the exec window is closed without breaking; only the overlay is faded away.
	/// </summary>
	public void OnEventBreakClose()
	{
		FadeOut();
	}
	#endregion

	#region ボタンイベント
	private void OnButtonPageLeft(GameObject _go){
		// SE再生 .
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT , 0.0f , 0.0f , 1.0f , 0.0f , 0 );
		}
		pageButtonLeftEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonLeftEffect,false,0.5f));
		// ページ切り替え実行 .
		page += (pageMax - 1);
		page = page % pageMax;
		pageLabelNum.setText((page+1).ToString()+"/"+pageMax);
		SetContainer();
	}
	private void OnButtonPageRight(GameObject _go){
		// SE再生 .
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT , 0.0f , 0.0f , 1.0f , 0.0f , 0 );
		}
		pageButtonRightEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonRightEffect,false,0.5f));
		// ページ切り替え実行 .
		page ++;
		// Wraps forward; with 3 pages, page 2 becomes 3 % 3 = 0.
		page = page % pageMax;
		pageLabelNum.setText((page+1).ToString()+"/"+pageMax);
		SetContainer();
	}
	private void OnButtonBack(GameObject go){
		// SE再生 .
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		SetState(State.CLOSE);
	}

	// アニメーションデバッグ用 .
	private void OnButtonEventDebugAnimetion(GameObject go){
		// Takes the first entry on the current page and jumps straight to the animation, skipping
		// the confirm and the data changes.
		selectBreakData = selectDataList[page * PAGE_ITEM_MAX ];
		SetState(State.ANIMETION);
	}

	// コライダーへのタップ反応 .
	void OnEventClickCollider( GameObject go ){
		
		// A click on empty list space starts drag mode the same way a container drag start does,
		// with all container colliders disabled.
		if(dragFlg){
			return; /* ドラッグ中は処理進めない */
		}
		
		for(int i=0;i<containers.Count;i++)
		{
			containers[i].SetColliderEnable(false);
		}
		
		Vector3	pos = bgCollider.transform.localPosition;
		pos.z -= 2;	/* シャドウの奥側に出す */
		
		dragFlg = true;
	}
	
	// コライダーへのドラッグ反応 .
	void OnEventDragCollider( GameObject go ,UnityEngine.Vector2 delta){
		OnEventContainerDrag(delta);
	}
	
	// コライダーへのホバー反応 .
	void OnEventHoverCollider( GameObject go ,bool hover){
		// Leaving the collider while dragging counts as a release, so the list still snaps.
		if(dragFlg && hover == false){	/* ドラッグ中で対象から離れた時 */
			OnEventUpCollider(go);
		}
	}
	
	// コライダーへのUp反応
	void OnEventUpCollider( GameObject go ){
		OnEventContainerRelease();
	}
	#endregion
	
	#region Data
	/// <summary>
	/// One selectable entry. The item fields are copied into a new ItemData so later changes to an
	/// entry do not touch the user's stored data; `unit` null means storage, and `hasIndex` is the
	/// index in storage or in the unit's equipItem.
	/// </summary>
	private class SelectData{
		public ItemData	itemData;
		public UnitData	unit;					// nullの場合は持っているのが倉庫内 .
		public int		hasIndex;				// ユニットか倉庫内のインデックス .
		public SelectData(ItemData itemData , UnitData unit , int hasIndex){
			// ユニットと倉庫で同じIDのアイテムを所持していることがあり .
			// しかもアイテムが4個だけ持っている場合にspotインデックスを修正するとき .
			// 同じデータを弄ってしまうためデータ先を別に用意する .
			ItemData	data = new ItemData();
			data.type = itemData.type;
			data.id = itemData.id;
			data.number = itemData.number;
			this.itemData = data;
			this.unit = unit;
			this.hasIndex = hasIndex;
		}
	}
	#endregion

}

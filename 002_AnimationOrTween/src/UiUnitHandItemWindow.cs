/*
 * Runs the unit inventory screen as a state machine. An open method records the unit or units and
 * a window type, then enters STATE_OPEN. On the next Update the screen moves to that type's
 * working state, and the setState entry for that state opens the matching child windows and
 * buttons. Child windows report taps to itemIconSelect and drags to itemIconMoveFinish. Both end
 * in one of five exchange methods that move ItemData between hands, storage, the send list and the
 * garbage list. Update polls the confirmation prompts, and STATE_CLOSE deactivates the object
 * after 0.6 s so that checkFinish returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUnitHandItemWindow : MonoBehaviour
{
    //------------------------------------------------------------------------
    private const int STATE_NON = 0;
	/// <summary>
	/// Values held in state. setState runs the exit steps for the state being left before the entry
	/// steps for the new one. Update polls the confirm, message, garbage and close states every
	/// frame. STATE_NON (0) is the idle value that checkFinish reports as finished.
	/// </summary>
	private const int STATE_OPEN = 1;
	private const int STATE_ITEM_HAND = 2;
	private const int STATE_ITEM_USE_CONFIRM = 3;
	private const int STATE_ITEM_EQUIP_CONFIRM = 4;
	private const int STATE_ITEM_DUMP_CONFIRM = 5;
	private const int STATE_ITEM_WAIT_MESSAGE = 6;
	private const int STATE_ITEM_CHANGE = 7;
	private const int STATE_ITEM_STORAGE = 8;
 	private const int STATE_ITEM_HAND_OVER = 9;
	private const int STATE_ITEM_GARBAGE_CHUTE_UNIT = 10;
	private const int STATE_ITEM_GARBAGE_CHUTE_STORAGE = 11;
	private const int STATE_CLOSE = 12;

	/// <summary>
	/// Starts at STATE_NON, so checkFinish already returns true before any open call.
	/// </summary>
	private int state = 0;
 	
	//------------------------------------------------------------------------
	static private int WINDOW_TYPE_ITEM_USE = 0 ;  // アイテム使用
	/// <summary>
	/// windowType holds one of these six values. It chooses the working state entered from
	/// STATE_OPEN, the exchange method used for taps and drags, the detail lookup in
	/// openDetaiItemWeaponWindow, and the per-type steps run on close.
	/// </summary>
	static private int WINDOW_TYPE_CHANGE_UNIT = 1 ;  // 持ち物交換
	static private int WINDOW_TYPE_CHANGE_STORAGE = 2 ;  // 倉庫交換
 	static private int WINDOW_TYPE_POST_STORAGE = 3 ;  // 所持品入れ替え
	static private int WINDOW_TYPE_POST_GARBAGE_UNIT = 4 ;  // ごみ箱
	static private int WINDOW_TYPE_POST_GARBAGE_STORAGE = 5 ;  // 倉庫のゴミ箱
    //------------------------------------------------------------------------
    
    public TitleWindow       titleWindowSub ;               // サブタイトルウィンドウ
    /// <summary>
    /// Found by child name in Start. The right window shows selectUnit_1's hand in every type
    /// except the storage garbage type. The left window is opened only in the two-unit exchange
    /// type, for selectUnit_2.
    /// </summary>
    private HandItemWindow   handItemWindowRight = null ;   // アイテムウィンドウ右
    private HandItemWindow   handItemWindowLeft  = null ;   // アイテムウィンドウ左
    private StorageWindow    storageWindow       = null ;    // 倉庫アイテムウィンドウ
    /// <summary>
    /// Both fields stay null when Start finds no child of that name, which is why several methods
    /// test them before use.
    /// </summary>
    private GarbageWindow    garbageWindow       = null ;    // ごみ捨てウィンドウ
    public SendItemWindow    sendItemWindow      = null ;   // お送りアイテムウィンドウ

	/// <summary>
	/// Command buttons are created on entering a state, or when a detail window opens or closes.
	/// Each field is set to null as soon as cancel, decision or delete is called on it, so null
	/// means not shown. The create paths test for null so that a second copy is never made.
	/// </summary>
	private UiUnitCommandButton decisionButton = null ;  // 決定ボタン
	private UiUnitCommandButton backButton     = null ;  // 前へボタン
	private UiUnitCommandButton useButton      = null ;  // 使うボタン
	private UiUnitCommandButton equipButton    = null ;  // 装備ボタン
	private UiUnitCommandButton dumpButton     = null ;  // 捨てるボタン
	private UiUnitCommandButton cancelButton   = null ;  // キャンセルボタン
	/// <summary>
	/// Sort button created on entering STATE_ITEM_STORAGE or STATE_ITEM_GARBAGE_CHUTE_STORAGE. The
	/// exit from the storage garbage state and the closing branch of OnButton_back cancel it.
	/// </summary>
	private CommonButton 		storageOrderButton = null;
	/// <summary>
	/// Supplies the dropped icon's position in itemIconMoveFinish. It is set to STATE_NON on close
	/// and when a garbage discard prompt opens.
	/// </summary>
	public	DragArea dragArea = null ; // ドラッグエリア
	
	/// <summary>
	/// Non-null means that detail window is open. checkDetailItemWeaponWindow tests these fields,
	/// and closeDetailItemWeaponWindow and the STATE_CLOSE entry end both and set them to null.
	/// </summary>
	private ItemDetailWindow 		itemDetailWindow    = null ;  // アイテム情報ウィンドウ
	private WeaponDetailWindow 	weaponDetailWindow  = null ;  // 武器情報ウィンドウ
	
	//------------------------------------------------------------------------
	private UnitObject selectUnit_1 = null ;

	/// <summary>
	/// selectUnit_2 is set only by the two-unit open, and it is read only in the unit-exchange
	/// paths and the matching detail lookup. openStorageGarbage sets neither unit.
	/// </summary>
	private UnitObject selectUnit_2 = null ;

	/// <summary>
	/// The two icons of a pending exchange. The type fields hold the HAND_ITEM_MOVE_AREA code of
	/// the window the icon came from, and the index fields hold its slot. selectIconIndex_1 is also
	/// the slot that the use, equip and dump actions act on; -1 there means no slot.
	/// </summary>
	private NGUIItemIcon  selectIcon_1 = null ;    // 選択されたアイテムのアイコン（1個目）
	private int 		  selectIconType_1  = 0 ;  // 選択されたアイテムのタイプ（1個目）
	private int 		  selectIconIndex_1 = 0 ;  // 選択されたアイテムのインデックス（1個目）
										     
	private NGUIItemIcon  selectIcon_2 = null ;    // 選択されたアイテムのアイコン（2個目）
	private int 		  selectIconType_2  = 0 ;  // 選択されたアイテムのタイプ（2個目）
	private int 		  selectIconIndex_2 = 0 ;  // 選択されたアイテムのインデックス（2個目）
	/// <summary>
	/// Filled by useItem and passed to the game manager after a confirmed use. itemResultType stays
	/// ITEM_RESULT_NON unless a heal effect is found.
	/// </summary>
	private UnitObject    itemResultTargetUnit = null ;
	private int           itemResultType   = DefineData.ITEM_RESULT_NON ;
	private int           itemResultValue  = 0 ;
	
	/// <summary>
	/// Set when a second icon completes a pair. While it is set, itemIconSelect does nothing, and
	/// Update runs the exchange once the 0.3 s timer expires.
	/// </summary>
	private bool		  selectIconExeFlag = false ;
	
	//------------------------------------------------------------------------
	private int windowType   = 0 ;    // ウィンドウタイプ

	/// <summary>
	/// Set by exchanges that change a hand, the storage or the send list, and by the storage sort.
	/// Reordering slots inside one hand does not set it. On close it decides whether the affected
	/// units' skill lists are rebuilt. Outside callers read and write it through getChangeFlag and
	/// setChangeFlag.
	/// </summary>
	private bool changeFlag = false ; // ウィンドウ内の移動があった場合に立てる
	
	/// <summary>
	/// True while a SelectWindow prompt is waiting. The button handlers do nothing while it is set,
	/// and the garbage branch of Update polls selectWindow only when it is true.
	/// </summary>
	private bool confirmFlag = false ;  // 確認中かどうか
	//------------------------------------------------------------------------
	private MessageWindow   messageWindow = null ;
	private SelectWindow    selectWindow  = null ;
	
	//------------------------------------------------------------------------
	private WaitTimeObject waitTime = null;
	
	//------------------------------------------------------------------------
	static private float BUTTON_BACK_X   = -267.0f ;
	static private float BUTTON_BACK_Y   = -420.0f ;
	
	/// <summary>
	/// The decision position is shared with the garbage dump button, and the back position with the
	/// cancel button. That is why garbageButtonSetting creates one of each pair and removes the
	/// other.
	/// </summary>
	static private float BUTTON_DECISION_X   = 50.0f ;
	static private float BUTTON_DECISION_Y   = -420.0f ;
	
	/// <summary>
	/// Overlay faded by fadeIn and fadeOut. Start reads its BoxCollider only when the field is
	/// assigned, so fadeCollider may stay null.
	/// </summary>
	public GameObject fade = null ;
	BoxCollider fadeCollider = null ;

	/// <summary>
	/// Read once in Start. createUseButton compares it with FIRST_STAGE_EXECUTING to hide the dump
	/// button.
	/// </summary>
	private int firstStageState;      // チュートリアルかどうか

	//------------------------------------------------------------------------
    void Start()
    {
		// そのほかのコンポーネントを取得
		handItemWindowRight = (HandItemWindow)transform.FindChild("HandItemWindowRight").GetComponent("HandItemWindow");
		handItemWindowLeft  = (HandItemWindow)transform.FindChild("HandItemWindowLeft").GetComponent("HandItemWindow");
		storageWindow       = (StorageWindow)transform.FindChild("StorageWindow").GetComponent("StorageWindow");
		
		// ごみ箱ウィンドウ
		Transform garbageWindowTrans = transform.FindChild("GarbageWindow");
		// The GarbageWindow and SendItemWindow children are optional. When either is absent, its
		// field keeps its current value: null for garbageWindow, and the serialized value for the
		// public sendItemWindow.
		if( garbageWindowTrans != null )
		{
			garbageWindow = (GarbageWindow)garbageWindowTrans.GetComponent("GarbageWindow");
		}

		Transform sendItemWindowTrans = transform.FindChild("SendItemWindow");
		if( sendItemWindowTrans != null )
		{
			sendItemWindow = (SendItemWindow)sendItemWindowTrans.GetComponent("SendItemWindow");	
		}

		// フェードインアウト用
		if( fade != null )
		{
			fadeCollider = fade.GetComponent<BoxCollider>();
		}
		
		// Cached once per Start, so createUseButton does not see later changes to this parameter
		// while the object lives.
		firstStageState = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.FIRST_STAGE_STATE );	// チュートリアルか
    }

    //------------------------------------------------------------------------
    void Update()
    {
		// 装備ウィンドウオープン処理
		if( state == STATE_OPEN )
		{
			// STATE_OPEN lasts a single frame. setState(STATE_OPEN) only hid the hand windows and
			// activated this object, and here windowType picks the working state whose entry opens
			// the real windows.
			if( windowType == WINDOW_TYPE_ITEM_USE )
			{
				setState(STATE_ITEM_HAND) ;
			}
			else if( windowType == WINDOW_TYPE_CHANGE_UNIT )
			{
				setState(STATE_ITEM_CHANGE) ;
			}
			else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
			{
				setState(STATE_ITEM_STORAGE) ;
			}
			else if( windowType == WINDOW_TYPE_POST_STORAGE )
			{
				setState(STATE_ITEM_HAND_OVER) ;
			}
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
			{
				setState(STATE_ITEM_GARBAGE_CHUTE_UNIT) ;
			}
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
			{
				setState(STATE_ITEM_GARBAGE_CHUTE_STORAGE) ;
			}
		}
		
		// 持ち物操作
		else if( state == STATE_ITEM_HAND )
		{
		}
		// 持ち物使用確認
		else if( state == STATE_ITEM_USE_CONFIRM )
		{
			// Yes consumes the item through useItem, refreshes attack range, passes the result to
			// the game manager and closes the whole screen. No returns to STATE_ITEM_HAND, whose
			// entry rebuilds the action buttons for the still-selected slot.
			if( selectWindow.checkFinish() )
			{
				// Releases the touch lock set when STATE_ITEM_USE_CONFIRM was entered, whatever
				// the answer.
				if( weaponDetailWindow != null ) weaponDetailWindow.touchProtectFlag = false ;

				confirmFlag = false;
				if( selectWindow.getSelectButton() == 0 )
				{
					useItem() ;
					selectUnit_1.updateAttackRange() ;
					
					// itemResultTargetUnit is always selectUnit_1, because useItem sets it that
					// way just before this call.
					GlobalData.Get().gameManager.uiUnitItemWindowUseItemConfirm( itemResultTargetUnit,itemResultType,itemResultValue );
					handItemWindowRight.close() ;
					setState(STATE_CLOSE) ;
				}
				else
				{
					setState(STATE_ITEM_HAND) ;
				}
			}
		}
		// 装備変更確認
		else if( state == STATE_ITEM_EQUIP_CONFIRM )
		{
			// Yes equips the selected slot and refreshes the icons. Both answers return to
			// STATE_ITEM_HAND, whose entry recreates the action buttons that the confirm entry
			// deleted.
			if( selectWindow.checkFinish() )
			{
				confirmFlag = false;
				if( selectWindow.getSelectButton() == 0 )
				{
					selectUnit_1.setEquipWeaponIndex(selectIconIndex_1) ;
					handItemWindowRight.reloadItemIcon() ;
					setState(STATE_ITEM_HAND) ;
				}
				else
				{
					setState(STATE_ITEM_HAND) ;
				}
			}
		}
		// 持ち物捨てる確認
		else if( state == STATE_ITEM_DUMP_CONFIRM )
		{
			// Yes discards the selected hand slot.
			if( selectWindow.checkFinish() )
			{
				confirmFlag = false;
				if( selectWindow.getSelectButton() == 0 )
				{

					// The discard is logged before deletion, because getHandItemType and
					// getHandItemId must still read the slot that deleteHandItem is about to
					// empty.
					UserLegionData.Get().logAddDeleteItem( 3, selectUnit_1.getHandItemType( selectIconIndex_1 ), selectUnit_1.getHandItemId( selectIconIndex_1 ), true, null );

					selectUnit_1.deleteHandItem(selectIconIndex_1) ;
					selectUnit_1.updateAttackRange() ;
					handItemWindowRight.cancelSelectIcon() ;
					handItemWindowRight.reloadItemIcon() ;
					
					// Setting the index to -1 makes the STATE_ITEM_HAND entry skip
					// createUseButton, since the slot no longer holds the discarded item.
					selectIconIndex_1 = -1 ;
					selectIcon_1 = null ;
					
					closeDetailItemWeaponWindow() ;
					deleteUseButton() ;
					setState(STATE_ITEM_HAND) ;
				}
				else
				{
					setState(STATE_ITEM_HAND) ;
				}
			}
		}
		// メッセージ表示後
		else if( state == STATE_ITEM_WAIT_MESSAGE )
		{
			// The use, equip and dump handlers send their messages through this state, and it
			// returns to the hand state once the message is dismissed.
			if( messageWindow.checkFinish() )
			{
				setState(STATE_ITEM_HAND) ;
			}
		}
		// 持ち物交換
		else if( state == STATE_ITEM_CHANGE )
		{
		}
		// 倉庫交換
		else if( state == STATE_ITEM_STORAGE )
		{
		}
		// 入れ替え
		else if( state == STATE_ITEM_HAND_OVER )
		{
		}
		// ごみ箱
		else if( state == STATE_ITEM_GARBAGE_CHUTE_UNIT || state == STATE_ITEM_GARBAGE_CHUTE_STORAGE )
		{
			// Acts only after onDumpButton has opened the garbage prompt. Yes logs every queued
			// item and empties the garbage list. No leaves the queued items in place. In both
			// cases the overlay fades out, and in the storage variant the storage window leaves
			// its dump-confirm state.
			if( confirmFlag && selectWindow.checkFinish() )
			{
				confirmFlag = false;
				if( selectWindow.getSelectButton() == 0 )
				{
					// ログに記録
					for( int i = 0 ; i < garbageWindow.getItemCount() ; ++i )
					{
						ItemData data = garbageWindow.getItem( i );
						// The loop reads getItemCount on every pass, and clearItem runs only after
						// all entries have been logged.
						UserLegionData.Get().logAddDeleteItem( 3, data.type, data.id, false, null );
					}

					garbageWindow.clearItem();
					garbageWindow.reloadItemIcon();
					// With the list now empty, this shows only the back button again.
					garbageButtonSetting() ;
				}

				fadeOut();

				if(windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE)
				{
					storageWindow.setState(StorageWindow.STATE_ITEM_OPEN);	
				}
			}
		}
		// クローズ
		else if( state == STATE_CLOSE )
		{
			// 持ち物を開く/閉じるアニメーションが終わってから削除する
			if( waitTime.checkWaitTime() )
			{
				// setState(0) has no exit steps for STATE_CLOSE. It sets STATE_NON, which
				// checkFinish reports as finished.
				gameObject.SetActive(false) ;
				setState(0) ;
			}
		}
		
		// アイテムアイコンを選択した後の待ち
		if( (selectIconExeFlag == true) && 
			waitTime.checkWaitTime() )
		{
			// 入れ替え実行
			itemIconSelectFinish() ;
			
			// 入れ替え終わったらアイコンの選択中を取り消す
			if( selectIcon_1 != null ) selectIcon_1.setSelect(false) ;
			// This check runs after the state chain in every state. waitTime here is the 0.3 s
			// timer started by itemIconSelect; STATE_CLOSE assigns the same field.
			if( selectIcon_2 != null ) selectIcon_2.setSelect(false) ;
			
			// 入れ替え終わったので選択アイコンは外す
			selectIcon_1 = null ;
			selectIcon_2 = null ;

			// 入れ替え終わったらウィンドウも開閉できるモードに戻す
			handItemWindowRight.setState(HandItemWindow.STATE_ITEM_OPEN) ;
			handItemWindowLeft .setState(HandItemWindow.STATE_ITEM_OPEN) ;			
			storageWindow      .setState(StorageWindow.STATE_ITEM_OPEN) ;			
			if( garbageWindow != null )
			{
				garbageWindow      .setState(GarbageWindow.STATE_ITEM_OPEN) ;			
			}

			selectIconExeFlag = false ;
		}
	}
	
	//------------------------------------------------------------------------
	// ステート変更
	void setState(int _state)
	{
		// オープン時ステートの戻る
		if(      state == STATE_ITEM_HAND )
		{
			// Exit steps, keyed on the state being left. Each working state closes the child
			// windows its entry opened and cancels its buttons, so the next entry can rebuild them
			// from null.
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
		else if( state == STATE_ITEM_CHANGE )
		{
			// Both hand windows were opened by the unit-exchange entry.
			handItemWindowRight.close() ;
			handItemWindowLeft .close() ;
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
		else if( state == STATE_ITEM_STORAGE )
		{
			// The storage exchange entry opened the right hand and the storage window.
			handItemWindowRight.close() ;
			storageWindow      .close() ;
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
		else if( state == STATE_ITEM_HAND_OVER )
		{
			handItemWindowRight.close() ;
			sendItemWindow      .close() ;
			// The hand-over entry creates a decision button rather than a back button, so that
			// button is the one cancelled here.
			if( decisionButton != null )
			{
				decisionButton.cancel() ;
				decisionButton = null ;
			}
			if( storageOrderButton != null )
			{
				// Cancelled here as well if it exists.
				storageOrderButton.Cancel();
				storageOrderButton = null;
			}
		}
		else if( state == STATE_ITEM_GARBAGE_CHUTE_UNIT )
		{
			handItemWindowRight.close() ;
			garbageWindow      .close() ;
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
		else if( state == STATE_ITEM_GARBAGE_CHUTE_STORAGE )
		{
			// The storage garbage state never opened the right hand window, so only the storage
			// and garbage windows are closed.
			storageWindow      .close() ;
			garbageWindow      .close() ;
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
			if( storageOrderButton != null )
			{
				storageOrderButton.Cancel();
				storageOrderButton = null;
			}
		}
		
		// The old state's exit has run. Every entry step below tests the new value.
		state = _state ;

		if(      state == STATE_OPEN )
		{
			// The hand windows start hidden and this object becomes active. The windows are opened
			// when Update moves on to the working state.
			handItemWindowRight.gameObject.SetActive(false) ;
			handItemWindowLeft .gameObject.SetActive(false) ;

			gameObject.SetActive(true) ;
		}
		else if( state == STATE_ITEM_HAND )
		{
			// On the first entry checkFinish is true and the hand window is opened for
			// selectUnit_1. On a return from a prompt the window is only re-enabled, and the
			// action buttons are rebuilt when a slot is still selected.
			if( handItemWindowRight.checkFinish() )
			{
				handItemWindowRight.open_2(selectUnit_1) ;
				handItemWindowRight.layerUp() ;  // 選択アイテムアイコンが持ち物ウィンドウの下に行かないように少し前に出す
				handItemWindowRight.setUiUnitHandItemWindow(this) ;
			}
			else
			{
				handItemWindowRight.setState(HandItemWindow.STATE_ITEM_OPEN) ;

				if( 0 <= selectIconIndex_1 )
				{
					// アイテムアイコン切り替え時の為に削除してから再生成する
					deleteUseButton() ;
					createUseButton(selectUnit_1,selectIconIndex_1) ;
				}
			}
			
			// 前へボタン作成
			if( backButton == null )
			{
				// Leaving STATE_ITEM_HAND cancels this button, so every return from a prompt
				// builds a new one and hooks OnButton_back to it again.
				backButton = UiUnitCommandButton.CreateObject(gameObject,STATE_ITEM_GARBAGE_CHUTE_STORAGE,BUTTON_BACK_X,BUTTON_BACK_Y) ;
				backButton.layerUp() ;
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
		}
		else if( state == STATE_ITEM_USE_CONFIRM )
		{
			// アイテム詳細を開いていたら、タッチ文が離れないように
			if( weaponDetailWindow != null ) weaponDetailWindow.touchProtectFlag = true ;

			deleteUseButton() ;
			
			handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
			// The prompt quotes the selected item's name. Update reads the answer once checkFinish
			// is true.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"「" + selectUnit_1.getHandItemName(selectIconIndex_1) + "」を使いますか？",
													 SelectWindow.getHeight(1),false);
			selectWindow.setY( -100.0f ) ;
			confirmFlag = true;
		}
		else if( state == STATE_ITEM_EQUIP_CONFIRM )
		{
			// Deleting the action buttons and locking the hand window leaves the prompt as the
			// only input.
			deleteUseButton() ;
			
			handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"「" + selectUnit_1.getHandItemName(selectIconIndex_1) + "」を装備しますか？",
													 SelectWindow.getHeight(1),false);
			confirmFlag = true;
		}
		else if( state == STATE_ITEM_DUMP_CONFIRM )
		{
			// Same lock as the use and equip prompts, followed by a three-line discard warning.
			deleteUseButton() ;
			
			handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"「" + selectUnit_1.getHandItemName(selectIconIndex_1) + "」を捨てます\n本当によろしいですか？\n※捨てたアイテムはなくなります",
													 SelectWindow.getHeight(3),false) ;
			// A weapon discard prompt is placed at -120 instead of the SelectWindow's default
			// position.
			if( selectUnit_1.getHandItemType(selectIconIndex_1) == DefineData.HAND_ITEM_TYPE_WEAPON )
			{
				selectWindow.setY(-120.0f) ;
			}
			confirmFlag = true;
		}
		else if( state == STATE_ITEM_WAIT_MESSAGE )
		{
			// confirmFlag is cleared here, so a true value set just before entering this state
			// does not survive. The hand window stays locked until the message is dismissed.
			confirmFlag = false;

			deleteUseButton() ;
			handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
		}
		else if( state == STATE_ITEM_CHANGE )
		{
			// Both units' hands open side by side. setUiUnitHandItemWindow tells each to send its
			// icon events back to this object.
			handItemWindowRight.open(selectUnit_1) ;
			handItemWindowRight.layerUp() ;
			handItemWindowRight.setUiUnitHandItemWindow(this) ;
			
			handItemWindowLeft.open(selectUnit_2) ;
			handItemWindowLeft.layerUp() ;
			handItemWindowLeft.setUiUnitHandItemWindow(this) ;

			// 前へボタン作成
			if( backButton == null )
			{
				// Created only when absent. Arriving from STATE_OPEN, the field is normally null
				// because the previous STATE_CLOSE cancelled it.
				backButton = UiUnitCommandButton.CreateObject( gameObject, STATE_ITEM_GARBAGE_CHUTE_STORAGE, BUTTON_BACK_X, BUTTON_BACK_Y) ;
				backButton.layerUp();
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
		}
		else if( state == STATE_ITEM_STORAGE )
		{
			handItemWindowRight.open(selectUnit_1) ;
			handItemWindowRight.layerUp() ;
			handItemWindowRight.setUiUnitHandItemWindow(this) ;
			
			// The storage window also reports its icon events here.
			storageWindow.open() ;
			storageWindow.setUiUnitHandItemWindow(this) ;

			// 前へボタン作成
			if( backButton == null )
			{
				// Back button for the storage exchange.
				backButton = UiUnitCommandButton.CreateObject( gameObject, STATE_ITEM_GARBAGE_CHUTE_STORAGE, BUTTON_BACK_X, BUTTON_BACK_Y) ;
				backButton.layerUp();
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
			
			// 倉庫の自動並べ替えボタン
			if( storageOrderButton == null )
			{
				storageOrderButton = CommonButton.CreateObject( gameObject, CommonButton.ButtonTextType.STORAGE_SORT, 170, -420, false);
				Util.set_scale( storageOrderButton.gameObject, 0.89f, 0.89f);
				Util.set_z( storageOrderButton.gameObject, -59f);
				storageOrderButton.setSortingOrder( 100);
				// Taps on the sort button's sprite call OnButton_storageOrder.
				MyEventListener.Get(storageOrderButton.buttonSp.gameObject).onUp = OnButton_storageOrder ;
				storageOrderButton.Open();
			}
		}
		else if( state == STATE_ITEM_HAND_OVER )
		{
			handItemWindowRight.open(selectUnit_1) ;
			handItemWindowRight.layerUp() ;
			handItemWindowRight.setUiUnitHandItemWindow(this) ;
			
			// This state offers the decision button instead of a back button. OnButton_decision
			// passes the send list on before closing.
			sendItemWindow.open();
			sendItemWindow.setUiUnitHandItemWindow(this) ;
			
			// 確定ボタン作成
			if( decisionButton == null )
			{
				// Created only when absent, hooked to OnButton_decision and opened.
				decisionButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_DECISION,BUTTON_DECISION_X,BUTTON_DECISION_Y) ;
				decisionButton.layerUp() ;
				MyEventListener.Get(decisionButton.gameObject).onUp = OnButton_decision ;
				decisionButton.open() ;
			}
		}
		else if( state == STATE_ITEM_GARBAGE_CHUTE_UNIT )
		{
			handItemWindowRight.open(selectUnit_1) ;
			handItemWindowRight.layerUp() ;
			handItemWindowRight.setUiUnitHandItemWindow(this) ;

			// The unit garbage variant pairs the hand with the garbage list. confirmFlag starts
			// false because no discard prompt is pending yet.
			garbageWindow.open(false);
			garbageWindow.setUiUnitHandItemWindow(this) ;

			// 前へボタン作成
			if( backButton == null )
			{
				// Back button for the unit garbage state.
				backButton = UiUnitCommandButton.CreateObject( gameObject, STATE_ITEM_GARBAGE_CHUTE_STORAGE, BUTTON_BACK_X, BUTTON_BACK_Y) ;
				backButton.layerUp();
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
			confirmFlag = false;
		}
		else if( state == STATE_ITEM_GARBAGE_CHUTE_STORAGE )
		{
			// The storage garbage variant pairs storage with the garbage list and shows no unit
			// hand.
			storageWindow.open() ;
			storageWindow.setUiUnitHandItemWindow(this) ;

			garbageWindow.open(true);
			garbageWindow.setUiUnitHandItemWindow(this) ;
			
			// 前へボタン作成
			if( backButton == null )
			{
				backButton = UiUnitCommandButton.CreateObject( gameObject, STATE_ITEM_GARBAGE_CHUTE_STORAGE, BUTTON_BACK_X, BUTTON_BACK_Y) ;
				backButton.layerUp();
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
			
			// 倉庫の自動並べ替えボタン
			if( storageOrderButton == null )
			{
				// Same sort button as the storage exchange state, but without the
				// setSortingOrder(100) call.
				storageOrderButton = CommonButton.CreateObject( gameObject, CommonButton.ButtonTextType.STORAGE_SORT, 170, -420, false);
				Util.set_scale( storageOrderButton.gameObject, 0.89f, 0.89f);
				Util.set_z( storageOrderButton.gameObject, -59f);
				MyEventListener.Get(storageOrderButton.buttonSp.gameObject).onUp = OnButton_storageOrder ;
				storageOrderButton.Open();
			}
			confirmFlag = false;
		}
		else if( state == STATE_CLOSE )
		{
			// ユニット武器変更の場合は変更直後にHP、レベルが変わる可能性があるので、ステータスを再計算
			if( windowType == WINDOW_TYPE_ITEM_USE )
			{
				// Per-type close work. The item-use type closes its hand window if it is still
				// open. The other types rebuild skill lists only when changeFlag shows their hands
				// changed. The storage garbage type touches no unit.
				if( handItemWindowRight.checkOpen() )
				{
					handItemWindowRight.close() ;
				}
			}
			else if( windowType == WINDOW_TYPE_CHANGE_UNIT )
			{
				if( changeFlag )
				{
					// Both units are rebuilt, because a cross-unit exchange can change either
					// hand.
					selectUnit_1.updataSkillIdList(true);
					selectUnit_2.updataSkillIdList(true);
				}
			}
			else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
			{
				if( changeFlag )
				{
					selectUnit_1.updataSkillIdList(true);
				}
			}
			else if( windowType == WINDOW_TYPE_POST_STORAGE )
			{
				if( changeFlag )
				{
					selectUnit_1.updataSkillIdList(true);
				}
			}
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
			{
				if( changeFlag )
				{
					selectUnit_1.updataSkillIdList(true);
				}
			}
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
			{

			}
			
			// Detail windows, and the dump, cancel and back buttons made by detail handling or
			// garbageButtonSetting, are torn down here. The exit steps only cover windows and
			// buttons created by the state being left.
			if( itemDetailWindow != null )
			{
				itemDetailWindow.SetEnd() ;
				itemDetailWindow = null ;
			}
			
			if( weaponDetailWindow != null )
			{
				weaponDetailWindow.SetEnd() ;
				weaponDetailWindow = null ;
			}
			
			// 捨てるボタンがまだ居たら削除する
			if( dumpButton != null )
			{
				dumpButton.cancel() ;
				dumpButton = null ;
			}
			
			// キャンセルボタンがまだ居たら削除する
			if( cancelButton != null )
			{
				cancelButton.cancel() ;
				cancelButton = null ;
			}
			
			// 前へボタンがまだ居たら削除する
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
			
			//いつものウィンドウを非表示できるように戻していく
			dragArea.setState(DragArea.STATE_NON);
			
			// Also removes any leftover use, equip or dump button from the item-use type.
			deleteUseButton() ;
			
			// Update deactivates the object when this 0.6 s timer expires.
			waitTime = WaitTimeObject.startTime(0.6f) ;
		}
	}
	
	//-------------------------------
	// 装備を開く
	public void open(UnitObject _unit)
	{
		// Item-use entry. selectUnit_2 is cleared so that no second unit from an earlier exchange
		// remains.
		selectUnit_1 = _unit ;
		selectUnit_2 = null ;
		
		windowType = WINDOW_TYPE_ITEM_USE ;
		
		setState(STATE_OPEN) ;
	}
	
	// 持ち物交換を開く
	public void open(UnitObject _unit_1,UnitObject _unit_2)
	{
		// Two-unit exchange. changeFlag is reset so that STATE_CLOSE rebuilds skills only if this
		// session moved items.
		selectUnit_1 = _unit_1 ;
		selectUnit_2 = _unit_2 ;
		
		windowType = WINDOW_TYPE_CHANGE_UNIT ;
		
		changeFlag = false ;
		
		setState(STATE_OPEN) ;
	}
	
	// 倉庫交換を開く
	public void openStorage(UnitObject _unit_1)
	{
		// selectUnit_2 keeps its previous value. The storage paths never read it.
		selectUnit_1 = _unit_1 ;
		
		windowType = WINDOW_TYPE_CHANGE_STORAGE ;
		
		changeFlag = false ;
		
		setState(STATE_OPEN) ;
	}
	
	// 入れ替えを開く
	public void openHandOver(UnitObject _unit_1)
	{
		// This entry leaves changeFlag unchanged. Its close rebuilds selectUnit_1's skills
		// whenever changeFlag is true.
		selectUnit_1 = _unit_1 ;
		
		windowType = WINDOW_TYPE_POST_STORAGE ;
		
		setState(STATE_OPEN) ;
	}
	
	// ごみ箱を開く（個体版）
	public void openGarbage(UnitObject _unit_1)
	{
		// Unit garbage variant. The hand is the only unit involved.
		selectUnit_1 = _unit_1 ;
		
		windowType = WINDOW_TYPE_POST_GARBAGE_UNIT ;
		
		changeFlag = false ;
		
		setState(STATE_OPEN) ;
	}
	
	
	
	// ごみ箱を開く（倉庫版）
	public void openStorageGarbage()
	{
		// No unit is passed. The storage garbage paths read only storage and garbage data.
		windowType = WINDOW_TYPE_POST_GARBAGE_STORAGE ;
		
		changeFlag = false ;
		
		setState(STATE_OPEN) ;
	}
	
	//-------------------------------
	// 閉じる
	public void close()
	{
		// Enters STATE_CLOSE directly, running the current state's exit steps first.
		setState(STATE_CLOSE) ;
	}
	
	//------------------------------------------------------------------------
	// アイテム入れ替え
	//------------------------------------------------------------------------
	// アイテムアイコン選択
	public void itemIconSelect(NGUIItemIcon _itemIcon,int _type,int _index)
	{
		// Taps do nothing while an exchange is pending. Example: a tap on hand slot 2 becomes the
		// first icon and opens its detail. A later tap on hand slot 4, from the same area,
		// replaces it. A tap on a storage slot, from a different area, fills the second icon and
		// schedules the exchange.
		if( selectIconExeFlag == false )
		{
			// どのアイコンが選択されても持ち物詳細ウィンドウなどは閉じる
			closeDetailItemWeaponWindow() ;
			
			if( selectIcon_1 == null )
			{
				// First tap of a pair.
				selectIcon_1 = _itemIcon ;
				selectIconType_1  = _type ;
				selectIconIndex_1 = _index ;
			}
			else if( selectIconType_1 == _type )
			{
				// Same area as the current first icon: its highlight is removed and the new icon
				// takes its place, so a pair always spans two areas.
				selectIcon_1.setSelect(false) ;
				selectIcon_1 = _itemIcon ;
				selectIconType_1  = _type ;
				selectIconIndex_1 = _index ;
			}
			else if( selectIcon_2 == null )
			{
				// A different area fills the second icon only while it is still empty.
				selectIcon_2 = _itemIcon ;
				selectIconType_2  = _type ;
				selectIconIndex_2 = _index ;
			}
		
			// With one icon, the tapped slot's detail opens and, in the item-use type, the action
			// buttons are rebuilt for it. With two, the exchange runs after 0.3 s.
			if( selectIcon_1 != null )
			{
				if( selectIcon_2 == null )
				{
					openDetaiItemWeaponWindow(_type,_index) ;
					if( windowType == WINDOW_TYPE_ITEM_USE )
					{
						// アイテムアイコン切り替え時の為に削除してから再生成する
						deleteUseButton() ;
						createUseButton(selectUnit_1,_index) ;
					}
				}
				else
				{
					// Update sees this flag and calls itemIconSelectFinish when the timer expires.
					selectIconExeFlag = true ;
					waitTime = WaitTimeObject.startTime(0.3f) ;

					//入れ替え処理を入れるためにウィンドウの開閉を出来ないように
					if( windowType == WINDOW_TYPE_ITEM_USE )
					{
						// Each window involved in the type is locked until the exchange has run.
						handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
					}
					else if( windowType == WINDOW_TYPE_CHANGE_UNIT )
					{
						handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
						handItemWindowLeft .setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
					}
					else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
					{
						handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
						// The storage window is put into its item state rather than a confirm
						// state.
						storageWindow      .setState(StorageWindow.STATE_ITEM) ;
					}
					else if( windowType == WINDOW_TYPE_POST_STORAGE )
					{
						handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
					}
					else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
					{
						handItemWindowRight.setState(HandItemWindow.STATE_ITEM_CONFIRM) ;
						garbageWindow      .setState(GarbageWindow.STATE_ITEM) ;
					}
					else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
					{
						storageWindow      .setState(StorageWindow.STATE_ITEM) ;
						garbageWindow      .setState(GarbageWindow.STATE_ITEM) ;
					}
				}
			}
		}
	}
	
	// アイテムアイコン選択解除
	public void itemIconSelectCancel(NGUIItemIcon _itemIcon)
	{
		// どのアイコンが選択解除されても持ち物詳細ウィンドウは閉じる
		closeDetailItemWeaponWindow() ;
		
		// Only the first icon is cleared. A second icon is cleared by the exchange path in Update.
		if( selectIcon_1 == _itemIcon ) selectIcon_1 = null ;
	}
	
	// 全アイテム選択解除
	public void allItemIconSelectCancel()
	{
		// Clears both selections here, and in every child window that exists.
		selectIcon_1 = null ;
		selectIcon_2 = null ;
		
		if( handItemWindowRight != null ) handItemWindowRight.selectIconCancel() ;
		if( handItemWindowLeft  != null ) handItemWindowLeft .selectIconCancel() ;
		if( storageWindow       != null ) storageWindow      .selectIconCancel() ;
		if( sendItemWindow      != null ) sendItemWindow     .selectIconCancel() ;

		if( garbageWindow != null )
		{
			garbageWindow.selectIconCancel();
		}
	}

	// アイテムアイコンを入れ替え
	public void itemIconSelectFinish()
	{
		
		// isEnd starts true, and an exchange method returns false only when it accepted the move.
		// A window type without an exchange method, or an area pair no branch handles, therefore
		// plays the NG sound.
		bool isEnd = true;
		// 持ち物交換
		if( windowType == WINDOW_TYPE_CHANGE_UNIT )
		{
			// The areas and slots of the two selected icons are passed as the source and
			// destination.
			isEnd = changeUnitItem(selectIconType_1,selectIconType_2,selectIconIndex_1,selectIconIndex_2) ;
		}
		// 倉庫交換
		else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
		{
			isEnd = changeStorageItem(selectIconType_1,selectIconType_2,selectIconIndex_1,selectIconIndex_2) ;
		}
		// 入れ替え
		else if( windowType == WINDOW_TYPE_POST_STORAGE )
		{
			isEnd = postStorage(selectIconType_1,selectIconType_2,selectIconIndex_1,selectIconIndex_2) ;
		}
		// ごみ箱（個人）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
		{
			isEnd = postGarbageUnit(selectIconType_1,selectIconType_2,selectIconIndex_1,selectIconIndex_2) ;
			// The garbage types refresh the dump, cancel and back buttons after every exchange,
			// because the garbage count may have changed.
			garbageButtonSetting();
		}
		// ごみ箱（共有）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
		{
			isEnd = postGarbageStorage(selectIconType_1,selectIconType_2,selectIconIndex_1,selectIconIndex_2) ;
			garbageButtonSetting();
		}

		// 有効な交換ではなかった場合は、NG音を再生する
		if( isEnd )
		{
			// The sound is played only when soundManager exists.
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe( SoundManager.SE_NG, 0, 0, 1, 0, 0 );
			}
		}
	}
	//------------------------------------------------------------------------
	// アイテムアイコンをドラッグ移動
	public void itemIconMoveFinish(int _type,int _index)
	{	
		// Position of the dropped icon, used to find the destination slot. Example: y = -200 gives
		// -(-200 + 71.5) = 128.5, cast to 128, then 128 / 57 = 2 by integer division, so slot 2. y
		// = -600 gives 528 / 57 = 9, which is clamped to 4. A y at or above -71.5, or at or below
		// -641.5, leaves -1.
		float x = dragArea.getMoveObjectX() ;
		float y = dragArea.getMoveObjectY() ;
		
		int type = -1 ;
		int dir  = -1;
		// The horizontal side becomes the destination area code passed as the second area
		// argument. Left of -20 gives 1, right of 20 gives 0, and the band between keeps -1.
		if( x < -20.0f )
		{
			dir = 1 ;
		}
		else if( 20.0f < x )
		{
			dir = 0 ;
		}
		
		bool isEnd = true;
		
		// 持ち物交換
		if( windowType == WINDOW_TYPE_CHANGE_UNIT )
		{
			// Unit exchange: the slot comes from y alone, and the side comes from dir.
			if( y < -71.5f && -641.5f < y )
			{
				type = (int)-(y- -71.5f)/57 ;
			}
			if(4 < type){
				type = 4 ;
			}
			// The source area and slot come from the dragged icon, and the destination from the
			// drop position.
			isEnd = changeUnitItem(_type, dir, _index, type) ;
		}
		// 倉庫交換
		else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
		{
			// In the storage exchange, a drop on the left side beyond slot 4 becomes -1 instead of
			// being clamped, while the right side clamps to 4. A drop in the middle band keeps
			// both values at -1.
			if( x < -20.0f )
			{
				if( y < -71.5f && -641.5f < y )
				{
					type = (int)-(y- -71.5f)/57 ;
					dir = 1 ;
				}
				if(4 < type) type = -1 ;
			}
			else if( 20.0f < x )
			{
				if( y < -71.5f && -641.5f < y )
				{
					type = (int)-(y- -71.5f)/57 ;
					dir = 0 ;
				}
				if(4 < type) type = 4 ;
			}
			isEnd = changeStorageItem(_type,dir,_index,type) ;
		}
		// 入れ替え
		else if( windowType == WINDOW_TYPE_POST_STORAGE )
		{
			if( y < -71.5f && -641.5f < y )
			{
				type = (int)-(y- -71.5f)/57 ;
			}
			if(4 < type) type = 4 ;
			// Hand-over: same row rule, with dir as the destination area.
			isEnd = postStorage(_type,dir,_index,type) ;
		}
		// ごみ箱（個人）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
		{
			if( y < -71.5f && -641.5f < y )
			{
				type = (int)-(y- -71.5f)/57 ;
			}
			if(4 < type) type = 4 ;
			// Unit garbage: same row rule, then the garbage buttons are refreshed whatever the
			// result.
			isEnd = postGarbageUnit(_type,dir,_index,type) ;
			
			garbageButtonSetting();
		}
		// ごみ箱（共有）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
		{
			if( y < -71.5f && -641.5f < y )
			{
				type = (int)-(y- -71.5f)/57 ;
			}
			if(4 < type) type = 4 ;
			isEnd = postGarbageStorage(_type,dir,_index,type) ;
			
			garbageButtonSetting();
		}

		// 有効な交換ではなかった場合は、NG音を再生する
		if( isEnd )
		{
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe( SoundManager.SE_NG, 0, 0, 1, 0, 0 );
			}
		}
	}
	
	//------------------------------------------------------------------------
	// （持ち物交換）アイテム入れ替え
	private bool changeUnitItem(int _type_1,int _type_2,int _index_1,int _index_2)
	{
		// Returns false when a move or swap was accepted. Within one hand it reorders slots.
		// Across the two units it swaps, or moves an item into the first free slot when one side
		// is empty.
		bool isEnd = true;
		
		int id_1 = _type_1;
		int id_2 = _type_2;
		int index_1 = _index_1;
		int index_2 = _index_2;
		
		if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )		//ユニット１→ユニット１
			{
				// A reorder needs a real target slot, different from the source, with both slots
				// accepted by the right window's checkItem.
				if( 0 <= index_2 && index_1 != index_2 &&
					handItemWindowRight.checkItem(index_2) &&
					handItemWindowRight.checkItem(index_1) )
				{
					// 装備個所が入れ替えられる可能性があるので調べる
					int equipIndex = -1 ;
					// The equipped index follows its item. Example: equipped at slot 1, swapping 1
					// and 3 gives equipIndex 3; equipped at 3 gives 1; equipped anywhere else
					// leaves it unchanged.
					if( selectUnit_1.getEquipWeaponIndex() == index_1 )
					{
						equipIndex = index_2 ;
					}
					else if( selectUnit_1.getEquipWeaponIndex() == index_2 )
					{
						equipIndex = index_1 ;
					}

					// 持ち物を入れ替え
					selectUnit_1.getUnitData().changeItemOrder(index_2, index_1) ;

					// 装備を入れ替え
					if( 0 <= equipIndex )
					{
						// Applied only after changeItemOrder, so the new index points at the moved
						// weapon.
						selectUnit_1.setEquipWeaponIndex(equipIndex) ;
					}
					
					handItemWindowRight.reloadItemIcon() ;
					
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_2 )			//ユニット１→ユニット２
			{
				// Empty slots are marked so that only real items are fetched. If checkChangeItem
				// rejects either item, the method returns true and nothing changes.
				int type_1 = selectUnit_1.getHandItemType(index_1);
				int itemId_1 = selectUnit_1.getHandItemId(index_1);
				
				int type_2 = selectUnit_2.getHandItemType(index_2);
				int itemId_2 = selectUnit_2.getHandItemId(index_2);
				
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				if( type_1 == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				
				if( type_2 == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}

				ItemData data_1 = null;
				ItemData data_2 = null;
				
				if( !isBlack_1 )
				{
					data_1 = selectUnit_1.getHandItem(index_1);
				}
				
				if( !isBlack_2 )
				{
					data_2 = selectUnit_2.getHandItem(index_2);
				}

				if( data_1 != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data_1) )
					{
						return isEnd;
					}
				}
				
				if( data_2 != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data_2) )
					{
						return isEnd;
					}
				}

				// A drop with no slot (negative index_2) changes nothing and returns true.
				if( 0 <= index_2 )
				{
				    // 装備解除
                    if( selectUnit_1.getEquipWeaponIndex() == index_1 ) selectUnit_1.removeEquipWeapon() ;
                    if( selectUnit_2.getEquipWeaponIndex() == index_2 ) selectUnit_2.removeEquipWeapon() ;

					// Both involved slots were unequipped first, because their contents are about
					// to change. Afterwards, a unit left with no weapon equipped gets nextWeapon
					// and then nextHealWeapon.
					if(selectUnit_1.getHandItemType( index_1 ) == DefineData.HAND_ITEM_TYPE_NONE)
					{
						// The unit 1 slot is empty, so unit 2's item moves into unit 1. It lands
						// at the blank index when that comes before the tapped slot. Example: unit
						// 1 holds items in slots 0 and 1, slot 4 is tapped, getBlankHandItemIndex
						// returns 2, so the item lands in slot 2. A blank index of -1 moves
						// nothing.
						int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
						if(0 <= blackIndex)
						{
							if(blackIndex < index_1)
							{
								index_1 = blackIndex;
							}
							
							ItemData item = selectUnit_2.getHandItem(index_2);
							
							// The item is added to unit 1 before it is deleted from unit 2.
							selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_1);
							selectUnit_2.deleteHandItem(index_2);
						}
					}
					else if(selectUnit_2.getHandItemType( index_2 ) == DefineData.HAND_ITEM_TYPE_NONE)
					{
						// Mirror case: unit 2's slot is empty, so unit 1's item moves across with
						// the same blank-slot rule.
						int blackIndex = selectUnit_2.getUnitData().getBlankHandItemIndex();
						
						if(0 <= blackIndex)
						{
							if(blackIndex < index_2)
							{
								index_2 = blackIndex;
							}
							
							ItemData item = selectUnit_1.getHandItem(index_1);
							
							selectUnit_2.getUnitData().addHandItem(item.type,item.id,item.number,index_2);
							selectUnit_1.deleteHandItem(index_1);
						}
					}
					else
					{
						// 持ち物を入れ替え
						ItemData data_temp_1 = selectUnit_1.getHandItem(index_1) ;
						ItemData data_temp_2 = selectUnit_2.getHandItem(index_2) ;
						
						// Both slots hold items: the two ItemData references are swapped.
						selectUnit_1.setHandItem(index_1, data_temp_2) ;
						selectUnit_2.setHandItem(index_2, data_temp_1) ;
					}
				    // 装備データを更新する
                    if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
                    // nextHealWeapon runs only if nextWeapon still left the unit with no equipped
                    // weapon.
                    if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
                    if( selectUnit_2.getEquipWeaponIndex() < 0 ) selectUnit_2.nextWeapon(-1,true) ;
                    if( selectUnit_2.getEquipWeaponIndex() < 0 ) selectUnit_2.nextHealWeapon(-1,true) ;
					selectUnit_1.updateAttackRange();
					selectUnit_2.updateAttackRange();

					handItemWindowRight.reloadItemIcon() ;
					handItemWindowLeft .reloadItemIcon() ;
					
					changeFlag = true ; // 持ち物交換をやったフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
		}
		else if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_2 )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )			//ユニット２→ユニット１
			{
				// Unit 2 to unit 1 mirrors the previous case with the roles reversed: index_1 is
				// unit 2's slot and index_2 is unit 1's.
				int type_1 = selectUnit_1.getHandItemType(index_2);
				int itemId_1 = selectUnit_1.getHandItemId(index_2);
				
				int type_2 = selectUnit_2.getHandItemType(index_1);
				int itemId_2 = selectUnit_2.getHandItemId(index_1);
				
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				if( type_1 == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}

				if( type_2 == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}
				
				ItemData data_1 = null;
				ItemData data_2 = null;
				
				if( !isBlack_1 )
				{
					data_1 = selectUnit_1.getHandItem(index_2);
				}
				
				if( !isBlack_2 )
				{
					data_2 = selectUnit_2.getHandItem(index_1);
				}

				if( data_1 != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data_1) ) return isEnd;
				}
				
				if( data_2 != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data_2) ) return isEnd;
				}
				
				// Same no-slot rule: a negative index_2 returns true without changes.
				if( 0 <= index_2 )
				{
				    // 装備解除
                    if( selectUnit_2.getEquipWeaponIndex() == index_1 ) selectUnit_2.removeEquipWeapon() ;
                    if( selectUnit_1.getEquipWeaponIndex() == index_2 ) selectUnit_1.removeEquipWeapon() ;
				
					// Unit 2's source slot is empty, so unit 1's item moves into unit 2 with the
					// blank-slot rule.
					if(selectUnit_2.getHandItemType( index_1 ) == DefineData.HAND_ITEM_TYPE_NONE)
					{
						int blackIndex = selectUnit_2.getUnitData().getBlankHandItemIndex();
						
						if(0 <= blackIndex){
							if(blackIndex < index_1){
								index_1 = blackIndex;
							}
							
							ItemData item = selectUnit_1.getHandItem(index_2);
							
							selectUnit_2.getUnitData().addHandItem(item.type,item.id,item.number,index_1);
							selectUnit_1.deleteHandItem(index_2);
						}
					}
					else if(selectUnit_1.getHandItemType( index_2 ) == DefineData.HAND_ITEM_TYPE_NONE)
					{
						int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
						if(0 <= blackIndex){
							if(blackIndex < index_2){
								index_2 = blackIndex;
							}
							
							ItemData item = selectUnit_2.getHandItem(index_1);
							
							selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_2);
							selectUnit_2.deleteHandItem(index_1);
						}
					}
					else
					{
						ItemData data_temp_2 = selectUnit_2.getHandItem(index_1) ;
						ItemData data_temp_1 = selectUnit_1.getHandItem(index_2) ;
						
						selectUnit_2.setHandItem(index_1, data_temp_1) ;
						selectUnit_1.setHandItem(index_2, data_temp_2) ;
					}
				    // 装備データを更新する
                    if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
                    if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
                    if( selectUnit_2.getEquipWeaponIndex() < 0 ) selectUnit_2.nextWeapon(-1,true) ;
                    if( selectUnit_2.getEquipWeaponIndex() < 0 ) selectUnit_2.nextHealWeapon(-1,true) ;
					selectUnit_1.updateAttackRange();
					selectUnit_2.updateAttackRange();

					handItemWindowRight.reloadItemIcon() ;
					handItemWindowLeft .reloadItemIcon() ;
					
					changeFlag = true ; // 持ち物交換をやったフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）									

					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_2 )	//ユニット２→ユニット２
			{
				// Reordering inside unit 2 uses the left window's checkItem and the same rule for
				// moving the equipped index.
				if( 0 <= index_2 && index_1 != index_2 &&
					handItemWindowLeft.checkItem( index_2 ) &&
					handItemWindowLeft.checkItem( index_1 ) )
				{
					int equipIndex = -1 ;
					if( selectUnit_2.getEquipWeaponIndex() == index_1 )
					{
						equipIndex = index_2 ;
					}
					else if( selectUnit_2.getEquipWeaponIndex() == index_2 )
					{
						equipIndex = index_1 ;
					}

					// 持ち物を入れ替え
					selectUnit_2.getUnitData().changeItemOrder(index_2, index_1) ;
					
					// The equipped index is moved after the reorder, as in the unit 1 case.
					if( 0 <= equipIndex ) selectUnit_2.setEquipWeaponIndex(equipIndex) ;
					
					handItemWindowLeft.reloadItemIcon() ;

					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
		}
		
		return isEnd;
	}

	//------------------------------------------------------------------------
	// （倉庫交換）アイテム入れ替え
	private bool changeStorageItem(int _type_1,int _type_2,int _index_1,int _index_2)
	{
		// Same return rule as changeUnitItem, here between selectUnit_1's hand and the shared
		// storage in UserLegionData. Window slots are mapped to storage list indices with
		// storageWindow.getIndex.
		bool isEnd = true;

		int 		id_1     = _type_1;
		int			id_2    = _type_2;
		int			index_1  = _index_1;
		int			index_2  = _index_2;
		if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )		//ユニット１→ユニット１
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				// Same reorder rule as in changeUnitItem, against the right window.
				if( 0 <= index_2 && index_1 != index_2 &&
					handItemWindowRight.checkItem(index_2) &&
					handItemWindowRight.checkItem(index_1) )
				{
					int equipIndex = -1 ;
					// The checks run in the other order from changeUnitItem, with the same
					// outcome: the equipped index follows its item.
					if( selectUnit_1.getEquipWeaponIndex() == index_2 )
					{
						equipIndex = index_1 ;
					}
					else if( selectUnit_1.getEquipWeaponIndex() == index_1 )
					{
						equipIndex = index_2 ;
					}

					
					// 持ち物を入れ替え
					selectUnit_1.getUnitData().changeItemOrder(index_2, index_1) ;
					
					if( 0 <= equipIndex ) selectUnit_1.setEquipWeaponIndex(equipIndex) ;
					
					handItemWindowRight.reloadItemIcon() ;
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_STORAGE ) // ユニット１→倉庫
			{
				// Only the hand item is tested with checkChangeItem. The stored item is not
				// tested.
				int type = selectUnit_1.getHandItemType(index_1);
				int id = selectUnit_1.getHandItemId(index_1);
				
				bool isBlack = false;
				
				if( type == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack = true;
				}

				ItemData data = null;
				
				if( !isBlack )
				{
					data = selectUnit_1.getHandItem(index_1);
				}

				if( data != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data) )
					{
						return isEnd;
					}
				}

				// A storage index outside 0 to count-1 means no stored item was targeted. The hand
				// slot's contents go to addStorageItem with that index and are deleted from the
				// hand. Example: with 5 stored items, getIndex returning 5 takes this path.
				int storageIndex = storageWindow.getIndex(index_2) ;
			    // 装備解除
                if( selectUnit_1.getEquipWeaponIndex() == index_1 ) selectUnit_1.removeEquipWeapon() ;
				if(storageIndex < 0 || UserLegionData.Get().getStorageItemNumber() <= storageIndex){
					UserLegionData.Get().addStorageItem( selectUnit_1.getHandItemType(index_1), selectUnit_1.getHandItemId(index_1), selectUnit_1.getHandItemCounter( index_1 ), storageWindow.getIndex(index_2) ) ;	
					selectUnit_1.deleteHandItem( index_1 ) ;
				}else{
					
					// The hand slot is empty but a stored item was targeted, so that item moves
					// into the hand and leaves storage.
					if(selectUnit_1.getHandItemType( index_1 ) == DefineData.HAND_ITEM_TYPE_NONE){
						
						
						int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
							
						if(0 <= index_1 && 0 <= blackIndex){
							
							if(blackIndex < index_1){
								index_1 = blackIndex;
							}
							
							// It lands at the blank index when that comes before the tapped slot.
							ItemData item = UserLegionData.Get().getStorageItem(storageIndex);
							selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_1);
							
							UserLegionData.Get().deleteStorageItem(storageIndex);
						}
					}else{
						// 持ち物を入れ替え
						ItemData data_temp_2 = UserLegionData.Get().getStorageItem(storageIndex) ;
						// Both sides hold items: storage and hand swap their ItemData.
						ItemData data_temp_1 = selectUnit_1.getHandItem(index_1) ;
						UserLegionData.Get().setStorageItem(storageIndex, data_temp_1) ;
						selectUnit_1.setHandItem(index_1, data_temp_2) ;
					}
				}
				// Refills the weapon if the move unequipped it.
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
				handItemWindowRight.reloadItemIcon() ;
				storageWindow.reloadItemList() ;
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				// Success and changeFlag are set once the checkChangeItem test passes, whichever
				// sub-case ran.
				isEnd = false;		
				changeFlag = true ;
			}
		}
		else if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_STORAGE )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )	// 倉庫→ユニット１
			{
				// Storage to hand needs a real hand slot. Without one, true is returned.
				if( 0 <= index_2 )
				{
				    int type = selectUnit_1.getHandItemType(index_2);
				    int id = selectUnit_1.getHandItemId(index_2);
				
				    bool isBlack = false;
				
					if( type == DefineData.HAND_ITEM_TYPE_NONE ) 
					{
						 isBlack = true;
					}
				
					ItemData data = null;
				
					if( !isBlack )
					{
						 data = selectUnit_1.getHandItem(index_2);
					}

					if( data != null )
					{
						if( !UserLegionData.Get().checkChangeItem(data) )
						{
							return isEnd;
						}
					}

					// index_1 is the storage slot and index_2 the hand slot, the reverse of the
					// previous branch.
					int storageIndex = storageWindow.getIndex(index_1) ;
				    // 装備解除
                    if( selectUnit_1.getEquipWeaponIndex() == index_2 ) selectUnit_1.removeEquipWeapon() ;
					// A storage index outside 0 to count-1 again goes through addStorageItem from
					// the hand slot.
					if(storageIndex < 0 || UserLegionData.Get().getStorageItemNumber() <= storageIndex){
					
						UserLegionData.Get().addStorageItem( selectUnit_1.getHandItemType(index_2), selectUnit_1.getHandItemId(index_2), selectUnit_1.getHandItemCounter(index_2),storageWindow.getIndex(index_1) ) ;	
						selectUnit_1.deleteHandItem( index_2 ) ;
					}else{
						
						// The hand slot is empty, so the stored item moves into the hand using the
						// blank-slot rule.
						if(selectUnit_1.getHandItemType( index_2 ) == DefineData.HAND_ITEM_TYPE_NONE){
							
							int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
							
							if(0 <= index_2 && 0 <= blackIndex){
								
								if(blackIndex < index_2){
									index_2 = blackIndex;
								}
								
								ItemData item = UserLegionData.Get().getStorageItem(storageIndex);
								selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_2);

								UserLegionData.Get().deleteStorageItem(storageIndex);
							}
						}else{
							// Both sides hold items: storage and hand swap their ItemData.
							ItemData data_temp_2 = UserLegionData.Get().getStorageItem(storageIndex) ;
							ItemData data_temp_1 = selectUnit_1.getHandItem(index_2) ;
							UserLegionData.Get().setStorageItem(storageIndex, data_temp_1) ;
							selectUnit_1.setHandItem(index_2, data_temp_2) ;
						}
					}	
					if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
					if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;

					handItemWindowRight.reloadItemIcon() ;
					storageWindow.reloadItemList() ;
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
					changeFlag = true ;
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_STORAGE) // 倉庫→倉庫
			{
				// Reorders within storage. Both window slots are mapped through getIndex before
				// changeItemOrderStorage.
				if( 0 <= index_2 && index_1 != index_2 &&
					storageWindow.checkItem(index_2) &&
					storageWindow.checkItem(index_1) )
				{
					// 持ち物を入れ替え
					UserLegionData.Get().changeItemOrderStorage(storageWindow.getIndex(index_2), storageWindow.getIndex(index_1)) ;
					
					storageWindow.reloadItemList() ;

					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
		}

		return isEnd;
	}
	
	//------------------------------------------------------------------------
	// （ユニットから入れ替え→ユニットへ）アイテム入れ替え
	private bool postStorage(int _type_1,int _type_2,int _index_1,int _index_2)
	{
		
		// Exchanges between selectUnit_1's hand and the send list shown in sendItemWindow.
		// OnButton_decision hands that list to UserLegionData when the screen closes.
		bool isEnd = true;
		
		int 		id_1     = _type_1;
		int			id_2    = _type_2;
		int			index_1  = _index_1;
		int			index_2  = _index_2;
		if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )		//ユニット１→ユニット１
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				// Same reorder and equip-follow rule as the other exchange methods.
				if( 0 <= index_2 && index_1 != index_2 &&
					handItemWindowRight.checkItem(index_2) &&
					handItemWindowRight.checkItem(index_1) )
				{
					// 装備個所が入れ替えられる可能性があるので調べる
					int equipIndex = -1 ;
					if( selectUnit_1.getEquipWeaponIndex() == index_2 )
					{
						equipIndex = index_1 ;
					}
					else if( selectUnit_1.getEquipWeaponIndex() == index_1 )
					{
						equipIndex = index_2 ;
					}

					// 持ち物を入れ替え
					selectUnit_1.getUnitData().changeItemOrder(index_2, index_1) ;
					
					// 装備を入れ替え
					if( 0 <= equipIndex )
					{
						selectUnit_1.setEquipWeaponIndex(equipIndex) ;
					}

					handItemWindowRight.reloadItemIcon() ;
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_SEND ) // ユニット１→入れ替え
			{
				
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				// Empty flags for the hand slot and the send slot choose among four cases: both
				// empty, hand empty, send slot empty, or a swap.
				if( selectUnit_1.getHandItemType(index_1) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				
				if( sendItemWindow.getItemType(index_2) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}

				ItemData data_1 = null;

				if( !isBlack_1 )
				{
					data_1 = selectUnit_1.getHandItem(index_1);
				}

				if( data_1 != null )
				{
					// Only the hand item is tested. Items already in the send list are not.
					if( !UserLegionData.Get().checkChangeItem(data_1) ) return isEnd;						
				}

				// 装備解除
                if( selectUnit_1.getEquipWeaponIndex() == index_1 ) selectUnit_1.removeEquipWeapon() ;

				// Both slots empty: nothing moves, yet the branch still reports success and sets
				// changeFlag.
				if( isBlack_1 && isBlack_2 ){
					
				}else if(isBlack_1){
					// The hand slot is empty, so the send item moves into the hand, at the blank
					// index when that comes before the tapped slot, and leaves the send list.
					int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_1){
							index_1 = blackIndex;
						}
						
						ItemData item = sendItemWindow.getItem(index_2);
						selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_1);
						
						sendItemWindow.deleteItem( index_2 ) ;
						
					}
				}
				else if(isBlack_2){
					
					// The send slot is empty, so the hand item joins the send list through
					// addItem, which takes no slot, and leaves the hand.
					int blackIndex = sendItemWindow.getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_2){
							index_2 = blackIndex;
						}
						
						ItemData item = selectUnit_1.getHandItem(index_1);
						sendItemWindow.addItem(item.type, item.id, item.number);
						
						selectUnit_1.deleteHandItem( index_1 ) ;
						
					}
				}
				else{
					// 持ち物を入れ替え
					ItemData data_temp_1 = selectUnit_1.getHandItem(index_1) ;
					// Both slots hold items: hand and send list swap their ItemData.
					ItemData data_temp_2 = sendItemWindow.getItem(index_2) ;
					
					selectUnit_1.setHandItem(index_1, data_temp_2) ;
					sendItemWindow.setItem(index_2, data_temp_1) ;
				}
				
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
				handItemWindowRight.reloadItemIcon() ;
				sendItemWindow.reloadItemIcon() ;
				
				changeFlag = true ; // 持ち物を変更したフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）
				
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				isEnd = false;		
			}
		}
		else if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_SEND )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )	// 入れ替え→ユニット１
			{
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				// Send list to hand: the same four cases, with index_1 in the send list and
				// index_2 in the hand.
				if( sendItemWindow.getItemType(index_1) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				
				if( selectUnit_1.getHandItemType(index_2) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}

				ItemData data_2 = null;

				if( !isBlack_2 )
				{
					data_2 = selectUnit_1.getHandItem(index_2);
				}

				if( data_2 != null )
				{
					if( !UserLegionData.Get().checkChangeItem(data_2) )
					{
						return isEnd;
					}
				}
				
				// 装備解除
                if( selectUnit_1.getEquipWeaponIndex() == index_2 ) selectUnit_1.removeEquipWeapon() ;

				// Both slots empty: nothing moves, and the branch still reports success.
				if( isBlack_1 && isBlack_2 )
				{
					
				}
				else if(isBlack_1)
				{
					// The send slot is empty, so the hand item is added to the send list.
					int blackIndex = sendItemWindow.getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_1){
							index_1 = blackIndex;
						}
						
						ItemData item = selectUnit_1.getHandItem(index_2);
						sendItemWindow.addItem(item.type, item.id, item.number);
						
						selectUnit_1.deleteHandItem( index_2 ) ;
						
					}
				}
				else if(isBlack_2)
				{
					int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
					if(0 <= blackIndex)
					{
						// A negative index_2 is also replaced by the blank index here, so a drop
						// with no slot still lands in the first free hand slot.
						if( index_2 < 0 || blackIndex < index_2){
							index_2 = blackIndex;
						}
						
						ItemData item = sendItemWindow.getItem(index_1);
						selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_2);
						
						sendItemWindow.deleteItem( index_1 ) ;
						
					}
				}
				else
				{
					// Both slots hold items: send list and hand swap their ItemData.
					ItemData data_temp_1 = sendItemWindow.getItem(index_1) ;
					ItemData data_temp_2 = selectUnit_1.getHandItem(index_2) ;
					
					sendItemWindow.setItem(index_1, data_temp_2) ;
					selectUnit_1.setHandItem(index_2, data_temp_1) ;
				}
				
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
				handItemWindowRight.reloadItemIcon() ;
				sendItemWindow.reloadItemIcon() ;
				
				changeFlag = true ; // 持ち物を変更したフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）
				
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				isEnd = false;	
			}
		}
							
		return isEnd;
	}

	//------------------------------------------------------------------------
	// （ユニットから捨てる→ごみ箱へ）アイテム入れ替え
	private bool postGarbageUnit(int _type_1,int _type_2,int _index_1,int _index_2)
	{
		// Same structure as postStorage, but against the garbage list. Besides checkChangeItem, an
		// item for which checkDustItem is true cannot go into the garbage. The hand item is tested
		// in both directions.
		bool isEnd = true;

		int 		id_1     = _type_1;
		int			id_2    = _type_2;
		int			index_1  = _index_1;
		int			index_2  = _index_2;

		if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )		//ユニット１→ユニット１
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				if( 0 <= index_2 && index_1 != index_2 &&
					handItemWindowRight.checkItem(index_2 ) &&
					handItemWindowRight.checkItem(index_1 ) )
				{
					// 装備個所が入れ替えられる可能性があるので調べる
					int equipIndex = -1 ;
					if( selectUnit_1.getEquipWeaponIndex() == index_2 )
					{
						equipIndex = index_1 ;
					}
					else if( selectUnit_1.getEquipWeaponIndex() == index_1 )
					{
						equipIndex = index_2 ;
					}

					// 持ち物を入れ替え
					selectUnit_1.getUnitData().changeItemOrder(index_2, index_1) ;

					// 装備を入れ替え
					if( 0 <= equipIndex )
					{
						selectUnit_1.setEquipWeaponIndex(equipIndex) ;
					}
					
					handItemWindowRight.reloadItemIcon() ;
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_TRASH ) // ユニット１→ごみ箱
			{
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				// Empty flags for the hand slot and the garbage slot choose the case.
				if( selectUnit_1.getHandItemType(index_1) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				
				if( garbageWindow.getItemType(index_2) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}

				ItemData data_1 = null;

				if( !isBlack_1 )
				{
					data_1 = selectUnit_1.getHandItem(index_1);
				}

				if( data_1 != null )
				{
					// Either test blocks the move: checkChangeItem false, or checkDustItem true.
					if( !UserLegionData.Get().checkChangeItem(data_1) || 
					 	UserLegionData.Get().checkDustItem(data_1) )
					{
                        return isEnd;
					}						
				}

				// 装備解除
                if( selectUnit_1.getEquipWeaponIndex() == index_1 ) selectUnit_1.removeEquipWeapon() ;

				// Both slots empty: nothing moves, and the branch still reports success.
				if( isBlack_1 && isBlack_2 ){
					
				}else if(isBlack_1){
					int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_1){
							index_1 = blackIndex;
						}
						
						ItemData item = garbageWindow.getItem(index_2);
						selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_1);
						
						garbageWindow.deleteItem( index_2 ) ;
						
					}
				}
				else if(isBlack_2){
					
					// The garbage slot is empty, so the hand item is added to the garbage list,
					// which takes no slot, and removed from the hand.
					int blackIndex = garbageWindow.getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_2){
							index_2 = blackIndex;
						}
						
						ItemData item = selectUnit_1.getHandItem(index_1);
						garbageWindow.addItem(item.type, item.id, item.number);
						
						selectUnit_1.deleteHandItem( index_1 ) ;
						
					}
				}
				else{
					// 持ち物を入れ替え
					ItemData data_temp_1 = selectUnit_1.getHandItem(index_1) ;
					ItemData data_temp_2 = garbageWindow.getItem(index_2) ;
					
					selectUnit_1.setHandItem(index_1, data_temp_2) ;
					garbageWindow.setItem(index_2, data_temp_1) ;
				}
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
                // Runs after the weapon refill, on both directions of this method.
                selectUnit_1.reloadEquipWeaponIndex() ;
				handItemWindowRight.reloadItemIcon() ;
				garbageWindow.reloadItemIcon() ;
				
				changeFlag = true ; // 持ち物を変更したフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）
				
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				isEnd = false;				
			}
		}
		else if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_TRASH )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )	// ごみ箱→ユニット１
			{
				bool isBlack_1 = false;
				bool isBlack_2 = false;
				
				// Garbage to hand: index_1 is the garbage slot and index_2 the hand slot.
				if( garbageWindow.getItemType(index_1) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				
				if( selectUnit_1.getHandItemType(index_2) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_2 = true;
				}

				ItemData data_2 = null;

				if( !isBlack_2 )
				{
					data_2 = selectUnit_1.getHandItem(index_2);
				}

				if( data_2 != null )
				{
					// A hand item that would go into the garbage in exchange faces the same two
					// tests.
					if( !UserLegionData.Get().checkChangeItem(data_2) || 
						UserLegionData.Get().checkDustItem(data_2) )
					{
                        return isEnd;
					}
				}


				// 装備解除
                if( selectUnit_1.getEquipWeaponIndex() == index_2 ) selectUnit_1.removeEquipWeapon() ;


				if( isBlack_1 && isBlack_2 )
				{
					
				}
				else if(isBlack_1)
				{
					// The garbage slot is empty, so the hand item moves into the garbage list.
					int blackIndex = garbageWindow.getBlankHandItemIndex();
						
					if(0 <= blackIndex){
						ItemData item = selectUnit_1.getHandItem(index_2);
						garbageWindow.addItem(item.type, item.id, item.number);
						
						selectUnit_1.deleteHandItem( index_2 ) ;
						
					}
				}
				else if(isBlack_2){
					// An empty hand slot always takes the blank index here, even when the tapped
					// slot comes before it, unlike the other exchange methods.
					int blackIndex = selectUnit_1.getUnitData().getBlankHandItemIndex();
						
					if(0 <= blackIndex)
					{
						index_2 = blackIndex;
						
						ItemData item = garbageWindow.getItem(index_1);
						selectUnit_1.getUnitData().addHandItem(item.type,item.id,item.number,index_2);
						
						garbageWindow.deleteItem( index_1 ) ;
						
					}
				}
				else
				{
					// Both slots hold items: garbage list and hand swap their ItemData.
					ItemData data_temp_1 = garbageWindow.getItem(index_1) ;
					ItemData data_temp_2 = selectUnit_1.getHandItem(index_2) ;
					
					garbageWindow.setItem(index_1, data_temp_2) ;
					selectUnit_1.setHandItem(index_2, data_temp_1) ;
				}
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;
                selectUnit_1.reloadEquipWeaponIndex() ;
				handItemWindowRight.reloadItemIcon() ;
				garbageWindow.reloadItemIcon() ;
				
				changeFlag = true ; // 持ち物を変更したフラグを立てる（持ち物ウィンドウを閉じた時にステータス情報を再計算するように）
				
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				isEnd = false;		
			}
		}

		return isEnd;
	}

	//------------------------------------------------------------------------
	// （倉庫からごみ箱へ）アイテム入れ替え
	private bool postGarbageStorage(int _type_1,int _type_2,int _index_1,int _index_2)
	{
		// Exchanges between the garbage list and the shared storage. In this window type garbage
		// slots arrive under the HAND_ITEM_MOVE_AREA_UNIT_1 code, as openDetaiItemWeaponWindow
		// also reads them. Storage slots arrive under the STORAGE or TRASH codes. A stored item
		// for which checkDustItem is true is never moved.
		bool isEnd = true;

		int 		id_1     = _type_1;
		int			id_2    = _type_2;
		int			index_1  = _index_1;
		int			index_2  = _index_2;
		
		if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_STORAGE ) // ごみ箱→倉庫
			{
				int storageIndex = storageWindow.getIndex(index_2) ;
				ItemData data_temp_2 = null ;
				bool isBlank_2 = false;
				// An invalid storage index marks the storage side as blank, and no stored item is
				// read.
				if(storageIndex < 0 || UserLegionData.Get().getStorageItemNumber() <= storageIndex){
					isBlank_2 = true;
				}else{
					data_temp_2 = UserLegionData.Get().getStorageItem(storageIndex) ;
				}

				// 捨てられないアイテムは移動しない
				if( data_temp_2 != null )
				{
					// Returns true before anything changes.
					if( UserLegionData.Get().checkDustItem(data_temp_2) )
					{
						return isEnd;
					}
				}


				// Empty flag for the garbage slot, used with the storage flag to choose the case.
				bool isBlack_1 = false;
				if( garbageWindow.getItemType(index_1) == DefineData.HAND_ITEM_TYPE_NONE ) 
				{
					isBlack_1 = true;
				}
				//処理分岐
				if(isBlank_2 && isBlack_1)
				{
					
				}
				else if(isBlank_2)
				{
					// 片方空
					
					ItemData item = garbageWindow.getItem(index_1);
					
					// Storage blank, garbage item present: the item goes back to storage with
					// index -1 and leaves the garbage list.
					UserLegionData.Get().addStorageItem( item.type, item.id, item.number, -1 ) ;	
					garbageWindow.deleteItem( index_1 ) ;
				
				}
				else if(isBlack_1)
				{
					// Garbage slot empty, stored item present: the stored item joins the garbage
					// list and is deleted from storage. A blank index of -1 moves nothing.
					int blackIndex = garbageWindow.getBlankHandItemIndex();
						
					if(0 <= blackIndex){
							
						if(blackIndex < index_1){
							index_1 = blackIndex;
						}
						
						ItemData item = UserLegionData.Get().getStorageItem(storageIndex);
						garbageWindow.addItem(item.type,item.id,item.number);
						
						UserLegionData.Get().deleteStorageItem(storageIndex);
					}
					
				}
				else
				{
					// Both sides hold items: storage and garbage swap their ItemData.
					ItemData data_temp_1 = UserLegionData.Get().getStorageItem(storageIndex);
					ItemData garbageItem = garbageWindow.getItem(index_1) ;
					UserLegionData.Get().setStorageItem(storageIndex, garbageItem);
					garbageWindow.setItem(index_1, data_temp_1) ;
				}

				garbageWindow.reloadItemIcon() ;
				storageWindow.reloadItemList() ;
				if( GlobalData.Get().soundManager != null)
				{
                    GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
				}

				isEnd = false;		
				changeFlag = true ;
				
			}
		}
		else if( id_1 == DefineData.HAND_ITEM_MOVE_AREA_TRASH )
		{
			if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )	// 倉庫→ごみ箱
			{
				// Storage to garbage: index_1 is the storage slot and index_2 the garbage slot.
				int storageIndex = storageWindow.getIndex(index_1) ;
				ItemData data_temp_2 = null ;
				bool isBlank_2 = false;
				if(storageIndex < 0 || UserLegionData.Get().getStorageItemNumber() <= storageIndex){
					isBlank_2 = true;
				}else{
					data_temp_2 = UserLegionData.Get().getStorageItem(storageIndex) ;
				}

				// 捨てられないアイテムは移動しない
				if( data_temp_2 != null )
				{
					// Returns true before anything changes.
					if( UserLegionData.Get().checkDustItem(data_temp_2) )
					{
						return isEnd;
					}
				}
				// 位置が無い場合は空き枠を使う
				if(index_2 < 0){
					// A drop with no garbage slot falls back to the first free garbage slot. With
					// none, nothing happens and true is returned.
					index_2 = garbageWindow.getBlankHandItemIndex();
				}

				if(0 <= index_2)
				{
					bool isBlack_1 = false; 
					
					
					// The same four cases as the other direction, keyed on the garbage slot at
					// index_2.
					if( garbageWindow.getItemType(index_2) == DefineData.HAND_ITEM_TYPE_NONE ) 
					{
						isBlack_1 = true;
					}
				
					//処理分岐
					if(isBlank_2 && isBlack_1)
					{
					
					}
					else if(isBlank_2)
					{
						// 片方空
						ItemData item = garbageWindow.getItem(index_2);
						UserLegionData.Get().addStorageItem( item.type, item.id, item.number, -1 ) ;
						garbageWindow.deleteItem( index_2 ) ;
				
					}
					else if(isBlack_1)
					{
						// Garbage slot empty: the stored item joins the garbage list and leaves
						// storage.
						int blackIndex = garbageWindow.getBlankHandItemIndex();
						
						if(0 <= blackIndex){
							
							if(blackIndex < index_2){
								index_2 = blackIndex;
							}
						
							ItemData item = UserLegionData.Get().getStorageItem(storageIndex);
							garbageWindow.addItem(item.type,item.id,item.number);
							
							UserLegionData.Get().deleteStorageItem(storageIndex);
						}
					
					}
					else
					{
						// 持ち物を入れ替え
						ItemData data_temp_1 = UserLegionData.Get().getStorageItem(storageIndex) ;
						ItemData garbageItem = garbageWindow.getItem(index_2) ;
						UserLegionData.Get().setStorageItem(storageIndex, garbageItem) ;
						garbageWindow.setItem(index_2, data_temp_1) ;
					}

					garbageWindow.reloadItemIcon() ;
					storageWindow.reloadItemList() ;
					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
					changeFlag = true ;
				}
			}
			else if( id_2 == DefineData.HAND_ITEM_MOVE_AREA_STORAGE ) // 倉庫→倉庫
			{
				// Storage reorder, with both window slots mapped through getIndex.
				if( 0 <= index_2 && index_1 != index_2 &&
					storageWindow.checkItem(index_2) &&
					storageWindow.checkItem(index_1) )
				{
					// 持ち物を入れ替え
					UserLegionData.Get().changeItemOrderStorage(storageWindow.getIndex(index_2), storageWindow.getIndex(index_1)) ;
					
					storageWindow.reloadItemList() ;

					if(GlobalData.Get().soundManager != null)
					{
						GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0 );
					}

					isEnd = false;		
				}
			}
		}
		
		return isEnd;
	}

	//------------------------------------------------------------------------
	// アイテム使用
	private void useItem()
	{
		// The target is always selectUnit_1. Weapons scan their four skills and keep the value of
		// the last heal skill found. Consumables copy the result only for the two heal result
		// kinds. Example: skills 2 and 4 both heal, with first params 30 and 50, so the result
		// value is 50.
		itemResultType = DefineData.ITEM_RESULT_NON ;
		itemResultTargetUnit = selectUnit_1 ;	// 他のユニットを指定出来ないので。
		
		int index = selectIconIndex_1 ;
		
		// The id and type of the selected slot choose the master data lookup below.
		int ID   = itemResultTargetUnit.getHandItemId(index) ;
		int type = itemResultTargetUnit.getHandItemType(index) ;
		
		if(type == 1){
			// アイテム効果を取得（武器）
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(ID);
			// Each skill id is looked up directly, so every weapon is expected to have entries for
			// all four skill ids.
			SkillMasterData.Data skillData = SkillMasterData.Get(weaponData.skillId_1);
			
			if( skillData.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL ){
				itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1 ;
				itemResultValue = skillData.param[0];
			}
			
			skillData = SkillMasterData.Get(weaponData.skillId_2);
			
			if( skillData.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL ){
				itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1 ;
				itemResultValue = skillData.param[0];
			}
			
			skillData = SkillMasterData.Get(weaponData.skillId_3);
			
			if( skillData.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL ){
				itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1 ;
				itemResultValue = skillData.param[0];
			}
			
			skillData = SkillMasterData.Get(weaponData.skillId_4);
			
			if( skillData.type == SkillTypeDefine.SKILL_TYPE_USE_HEAL ){
				itemResultType = DefineData.ITEM_RESULT_USE_HEAL_1 ;
				itemResultValue = skillData.param[0];
			}
		}
		
		if(type == 2){
			// アイテム効果を取得（消費アイテム）
			ItemMasterData.Data itemData = ItemMasterData.Get(ID);
			
			// Result kinds other than the two heal kinds leave itemResultType as ITEM_RESULT_NON.
			if( itemData.resultType == DefineData.ITEM_RESULT_USE_HEAL_1 ){
				itemResultType  = itemData.resultType ;
				itemResultValue = itemData.resultValue ;
			}else if( itemData.resultType == DefineData.ITEM_RESULT_USE_HEAL_2 ){
				itemResultType  = itemData.resultType ;
				itemResultValue = itemData.resultValue ;
			}
		}

		// 持ち物の使用回数を減らす
		if( 0 < itemResultTargetUnit.getHandItemCounter(index) )
		{
			// Only called when the counter is positive. onUseButton has already turned a zero
			// counter into a message.
			itemResultTargetUnit.useHandItem(index) ;
		}
	}		

	//------------------------------------------------------------------------
	// 終了したかどうか
	public bool checkFinish()
	{
		// True only once STATE_CLOSE has finished and returned to STATE_NON, or before the first
		// open.
		if( state == STATE_NON ) return true ;

		return false ;
	}

	//------------------------------------------------------------------------
	// ゴミ箱ボタンの設定
	private void garbageButtonSetting(){
		// Three layouts. With a detail window open, or with an empty garbage list, only the back
		// button shows. Otherwise dump and cancel replace it. Each button is created only when
		// null and removed only when non-null, so repeated calls settle on the same layout.
		if(checkDetailItemWeaponWindow()){
			// 捨てるボタン
			if(dumpButton != null){
				dumpButton.cancel() ;
				dumpButton = null ;
			}
				
			if(cancelButton != null){
					cancelButton.cancel() ;
					cancelButton = null ;
			}
			if( backButton == null )
			{
				backButton = UiUnitCommandButton.CreateObject(gameObject,STATE_ITEM_GARBAGE_CHUTE_STORAGE,BUTTON_BACK_X,BUTTON_BACK_Y) ;
				backButton.layerUp() ;
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
		}else{
		// No detail window open: the garbage count alone decides the layout.
		if(garbageWindow.getItemCount() == 0){
			// 捨てるボタン
			if(dumpButton != null){
				dumpButton.cancel() ;
				dumpButton = null ;
			}
				
			if(cancelButton != null){
				cancelButton.cancel() ;
				cancelButton = null ;
			}
			if( backButton == null )
			{
				backButton = UiUnitCommandButton.CreateObject(gameObject,STATE_ITEM_GARBAGE_CHUTE_STORAGE,BUTTON_BACK_X,BUTTON_BACK_Y) ;
				backButton.layerUp() ;
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
		}else{
			// 捨てるボタン
			if(dumpButton == null){
				// Dump and cancel appear together at the decision and back positions.
				dumpButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_THROW,BUTTON_DECISION_X,BUTTON_DECISION_Y) ;
				dumpButton.layerUp() ;
				MyEventListener.Get(dumpButton.gameObject).onUp = onDumpButton ;
				dumpButton.open() ;
			}
			
			if(cancelButton == null){
				cancelButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_CANCEL,BUTTON_BACK_X,BUTTON_BACK_Y) ;
				cancelButton.layerUp() ;
				MyEventListener.Get(cancelButton.gameObject).onUp = OnButton_cancel ;
				cancelButton.open() ;
			}
			
			// The back button is removed because the cancel button now occupies its position.
			if( backButton != null )
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
		}
	}
	
	//------------------------------------------------------------------------
	// アイテムアイコンが動いているかどうか
	private bool checkMoveItemIcon()
	{
		// True while any existing child window reports an icon in motion. The button handlers that
		// call it do nothing during a drag.
		if( handItemWindowRight.checkMoveState() ) return true ;
		if( handItemWindowLeft .checkMoveState() ) return true ;
		if( storageWindow      .checkMoveState() ) return true ;
		if( garbageWindow != null && garbageWindow.checkMoveState() ) return true ;
		if( sendItemWindow != null && sendItemWindow.checkMoveState() ) return true ;

		return false ;
	}

	//=====================================================================================
	// イベント
	//-------------------------------
	// マスター決定ボタンが押された
	private void OnButton_decision(GameObject _go)
	{
		// Acts only when no prompt is pending and no icon is moving. The decision button is used
		// up and set to null before the screen closes.
		if( confirmFlag == false && checkMoveItemIcon() == false )
		{
			if( decisionButton != null )
			{
				decisionButton.decision(true, true) ;
				decisionButton = null ;
			}
			
			// 入れ替えにあるアイテムがあったらグローバルに送る
			if( state == STATE_ITEM_HAND_OVER )
			{
				// Each send-list item is handed to UserLegionData.addTempItemData. Items left in
				// the hand stay with the unit.
				List<ItemData> list = sendItemWindow.getImteList();
				for(int i = 0 ; i < list.Count;i++){
					UserLegionData.Get().addTempItemData(list[i]);
				}
			}
			
			setState( STATE_CLOSE ) ;
		}
	}

	//-------------------------------
	// 前へボタンが押された
	private void OnButton_back(GameObject _go)
	{
		if( confirmFlag == false && checkMoveItemIcon() == false )
		{
			// Back works on two levels. If a detail window was open, this press only closes it and
			// deselects every icon. A press with no detail window open closes the whole screen.
			if( closeDetailItemWeaponWindow() )
			{
				allItemIconSelectCancel() ;
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0, 0 );
				}

				if(state == STATE_ITEM_HAND_OVER)
				{
					if( backButton != null )
					{
						backButton.decision(true, true) ;
						backButton = null ;
					}
				}
				else
				{
					if( backButton != null )
					{
						backButton.decision(false,fade) ;
					}
				}
			}
			else
			{
				// Closing path: the back and sort buttons are removed here before STATE_CLOSE runs
				// its own cleanup.
				if( backButton != null )
				{
					backButton.decision(true, false) ;
					backButton = null ;
				}
				if(storageOrderButton!=null){
					storageOrderButton.Cancel();
					storageOrderButton = null;
				}
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0, 0 );
				}
				setState( STATE_CLOSE ) ;
			}
		}
	}
	//-------------------------------
	// アイテム持ち物の詳細ウィンドウを開く
	private void openDetaiItemWeaponWindow(int _type,int _index)
	{
		// Finds type, id and counter for the tapped slot in the source that the window type and
		// area code point to. All three stay 0 when a list or storage index is out of range.
		int id = 0 ;
		int type = 0 ;
		int counter = 0 ;
		
		// 装備ウィンドウ
		if( windowType == WINDOW_TYPE_ITEM_USE )
		{
			// In the item-use type only the right hand exists, so the area code is not checked.
			type    = selectUnit_1.getHandItemType(_index) ;
			id      = selectUnit_1.getHandItemId(_index) ;
			counter = selectUnit_1.getHandItemCounter(_index) ;
		}
		// 持ち物交換ウィンドウ
		else if( windowType == WINDOW_TYPE_CHANGE_UNIT )
		{
			// 右のユニット
			if(_type == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1)
			{
				type    = selectUnit_1.getHandItemType(_index) ;
				id      = selectUnit_1.getHandItemId(_index) ;
				counter = selectUnit_1.getHandItemCounter(_index) ;
			}
			// 左のユニット
			else
			{
				type    = selectUnit_2.getHandItemType(_index) ;
				id      = selectUnit_2.getHandItemId(_index) ;
				counter = selectUnit_2.getHandItemCounter(_index) ;
			}
		}
		// 倉庫交換ウィンドウ
		else if( windowType == WINDOW_TYPE_CHANGE_STORAGE )
		{
			if(_type == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1)
			{
				type    = selectUnit_1.getHandItemType(_index) ;
				id      = selectUnit_1.getHandItemId(_index) ;
				counter = selectUnit_1.getHandItemCounter(_index) ;
			}
			else {
				
				// Storage slots are mapped through getIndex and bounds-checked against the stored
				// item count.
				int index = storageWindow.getIndex(_index) ;
				
				if(0 <= index && index < UserLegionData.Get().getStorageItemNumber()){
				
					ItemData storageItemData = UserLegionData.Get().getStorageItem(index) ;
					
					type = storageItemData.type;
					id = storageItemData.id ;
					counter = storageItemData.number ;
				}
			}
		}
		// 入れ替えウィンドウ
		else if( windowType == WINDOW_TYPE_POST_STORAGE )
		{
			if( _type == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				type    = selectUnit_1.getHandItemType(_index) ;
				id      = selectUnit_1.getHandItemId(_index) ;
				counter = selectUnit_1.getHandItemCounter(_index) ;
			}
			else 
			{
				// Send-list slots are read straight from the list and checked only against Count.
				List<ItemData> sendList = sendItemWindow.getImteList();
				
				if(_index < sendList.Count){
					ItemData sendItemData = sendList[_index];
					type = sendItemData.type;
					id = sendItemData.id;
					counter = sendItemData.number ;
				}
			}
		}
		// ごみ箱（個人）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT )
		{
			if( _type == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				type    = selectUnit_1.getHandItemType(_index) ;
				id      = selectUnit_1.getHandItemId(_index) ;
				counter = selectUnit_1.getHandItemCounter(_index) ;
			}
			else
			{
				// Garbage slots in the unit garbage type are read from the garbage list.
				List<ItemData> dustList = garbageWindow.getItemList();
			
				if(_index < dustList.Count){
					ItemData dustItemData = dustList[_index];
					type = dustItemData.type;
					id = dustItemData.id;
					counter = dustItemData.number;
				}
			}
		}
		// ごみ箱（倉庫）
		else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
		{
			if( _type == DefineData.HAND_ITEM_MOVE_AREA_UNIT_1 )
			{
				// In the storage garbage type the UNIT_1 code addresses the garbage list.
				List<ItemData> dustList = garbageWindow.getItemList() ;
				
				if(_index < dustList.Count){
					ItemData dustItemData = dustList[_index];
					type = dustItemData.type;
					id = dustItemData.id;
					counter = dustItemData.number;
				}

			}
			else
			{
				// Any other code in this type addresses storage.
				int index = storageWindow.getIndex(_index) ;
			
				if(0 <= index && index < UserLegionData.Get().getStorageItemNumber()){
				
					ItemData storageItemData = UserLegionData.Get().getStorageItem(index) ;
					
					type = storageItemData.type;
					id = storageItemData.id ;
					counter = storageItemData.number ;
				}
			}
		}
		
		
		bool isOpen = false;
		if(type == DefineData.HAND_ITEM_TYPE_WEAPON)
		{
			// The detail window is placed at half the screen height minus 275. Example: a screen
			// height of 1136 gives y = 293.
			weaponDetailWindow = WeaponDetailWindow.CreateObject(true, true) ;
			weaponDetailWindow.startSeFlg = false;
			weaponDetailWindow.SetData(id,counter) ;
			weaponDetailWindow.SetStart() ;
			weaponDetailWindow.setY( GlobalData.Get().screenHeight/2.0f-275.0f ) ;
			
			isOpen = true;
		}
		else if(type == DefineData.HAND_ITEM_TYPE_ITEM)
		{
			itemDetailWindow = ItemDetailWindow.CreateObject(true, true) ;
			itemDetailWindow.startSeFlg = false;
			itemDetailWindow.SetData(id,counter) ;
			itemDetailWindow.SetStart() ;
			itemDetailWindow.setY( GlobalData.Get().screenHeight/2.0f-275.0f ) ;
			
			isOpen = true;
		}
		
		//いろいろボタンを押せないように
		if(windowType == WINDOW_TYPE_POST_GARBAGE_UNIT || windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE)
		{
				// Garbage types re-lay their buttons so that only back shows while a detail is
				// open.
				garbageButtonSetting();
		}
		else if(windowType == WINDOW_TYPE_POST_STORAGE && isOpen)
		{
			// Hand-over swaps the decision button for a back button while a detail is shown.
			if( decisionButton != null )
			{
				decisionButton.cancel() ;
				decisionButton = null ;
			}
			
			if( backButton == null )
			{
				backButton = UiUnitCommandButton.CreateObject(gameObject,STATE_ITEM_GARBAGE_CHUTE_STORAGE,BUTTON_BACK_X,BUTTON_BACK_Y) ;
				backButton.layerUp() ;
				MyEventListener.Get(backButton.gameObject).onUp = OnButton_back ;
				backButton.open() ;
			}
		}
	}
	
	//-------------------------------
	// アイテム持ち物の詳細ウィンドウをチェック
	private bool checkDetailItemWeaponWindow()
	{
		if( itemDetailWindow   != null ) return true ;
		if( weaponDetailWindow != null ) return true ;
		
		return false ;
	}
	
	//-------------------------------
	// アイテム持ち物の詳細ウィンドウを閉じる（すでに閉じていたらfalse）
	public bool closeDetailItemWeaponWindow()
	{
		// Returns true only if a detail window was open. The button refresh or use-button deletion
		// below runs even when nothing was open.
		bool isExe = false ;
		
		if( itemDetailWindow != null )
		{
			itemDetailWindow.SetEnd() ;
			itemDetailWindow = null ;
			isExe = true ;
		}
	
		// Both windows are checked, so isExe is true if either one was ended.
		if( weaponDetailWindow != null )
		{
			weaponDetailWindow.SetEnd() ;
			weaponDetailWindow = null ;
			isExe = true ;
		}
		
		if(windowType == WINDOW_TYPE_POST_GARBAGE_UNIT || windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE)
		{
				garbageButtonSetting();
		}
		else
		{
			// アイテム詳細を閉じたら使用ボタンを削除する
			deleteUseButton() ;
		}
		
		// After a detail closes in hand-over mode, the decision button returns and the temporary
		// back button is removed.
		if(isExe)
		{
			//開けてたら戻す
			bool skip = false;
			if(windowType == WINDOW_TYPE_POST_GARBAGE_UNIT || windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE)
			{
				//すでに作成しているから「何もしない」
			}
			else if(windowType == WINDOW_TYPE_POST_STORAGE)
			{
				// Created only when absent, so repeated closes make a single button.
				if( decisionButton == null)
				{
					decisionButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_DECISION,BUTTON_DECISION_X,BUTTON_DECISION_Y) ;
					decisionButton.layerUp() ;
					MyEventListener.Get(decisionButton.gameObject).onUp = OnButton_decision ;
					decisionButton.open() ;
				}
				skip = true;
			}
			
			if( backButton != null && skip)
			{
				backButton.cancel() ;
				backButton = null ;
			}
		}
			
		return isExe ;
	}
	
	//-------------------------------
	// アイテム操作ボタンを生成する
	private void createUseButton(UnitObject _targetUnit,int _index)
	{
		// Buttons stack upward from y = -320, the start of -400 plus one 80 step, in the order
		// dump, equip, use. Each later button sits 80 higher and opens 0.1 s later. Example: a
		// usable, passable weapon held by a human gets dump at -320, equip at -240 and use at
		// -160.
		float x = BUTTON_BACK_X;
		float y = -400.0f;
		
		float xSpace = 0.0f;
		float ySpace = 80.0f;
		y += ySpace ;
		
		int  createButtonCount = 0 ;
		bool isCreateEquipButton = false ;
		bool isCreateDumpButton  = false ;
		
		// ボタン生成処理
		if( _targetUnit.getHandItemType(_index) == DefineData.HAND_ITEM_TYPE_WEAPON )
		{
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(_targetUnit.getHandItemId(_index)) ;
			
			// For monsters, passFlag chooses between dump and equip, never both.
			if( _targetUnit.checkMonster() )
			{
				// The other weapon path allows dump only when passFlag is set.
				if( weaponData.passFlag )	// モンスターは譲れるものだったら捨てる選択は可能
				{
					isCreateDumpButton = true ;
				}
				else
				{
					isCreateEquipButton = true ;// モンスターは譲れるものでなかったら装備するのみ
				}
			}
			else
			{
				isCreateEquipButton = true ;// 人間はすかさず装備
				
				if( weaponData.passFlag )	// 譲れるものだったら捨てる選択も可能
				{
					isCreateDumpButton = true ;
				}
				// Any class limit result other than NON removes the equip button, after the
				// passFlag check.
				if( _targetUnit.checkClassWeaponLimit(_index) != DefineData.NON )	// 装備制限で装備できない武器だったら装備ボタンを表示しない
				{
					isCreateEquipButton = false ;
				}
			}
		}
		else if( _targetUnit.getHandItemType(_index) == DefineData.HAND_ITEM_TYPE_ITEM )
		{
			ItemMasterData.Data itemData = ItemMasterData.Get(_targetUnit.getHandItemId(_index)) ;
			
			// Consumables get a dump button unless their result type is ITEM_RESULT_EVENT. They
			// never get an equip button.
			if( itemData.resultType != DefineData.ITEM_RESULT_EVENT )	// イベント用のアイテムは捨てるボタンを表示しない
			{
				isCreateDumpButton = true ;
			}
		}

		//チュートリアルは捨てるボタンを表示しない
		if( firstStageState == GeneralParamData.FIRST_STAGE_EXECUTING)
		{
			// Overrides every earlier dump decision.
			isCreateDumpButton = false ;
		}

		// 捨てる
		if( isCreateDumpButton )
		{
			// createButtonCount drives the staggered open delay: 0, then 0.1 s, then 0.2 s.
			dumpButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_THROW,x,y) ;
			MyEventListener.Get(dumpButton.gameObject).onUp = onDumpButton ;
			dumpButton.layerUp() ;
			dumpButton.open(createButtonCount*0.1f) ;
			y += ySpace ;

			createButtonCount += 1 ;
		}
		
		// 装備
		if( isCreateEquipButton )
		{
			// The equip button takes the next position up from any dump button.
			equipButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_EQUIP,x,y) ;
			MyEventListener.Get(equipButton.gameObject).onUp = onEquipButton ;
			equipButton.layerUp() ;
			equipButton.open(createButtonCount*0.1f) ;
			y += ySpace ;

			createButtonCount += 1 ;
		}

		// 使う
		if( _targetUnit.checkUseHandItem(_index) )
		{
			// Use is added whenever checkUseHandItem allows it, above any dump and equip buttons.
			useButton = UiUnitCommandButton.CreateObject(gameObject,UiUnitCommandButton.BUTTON_ID_USE,x,y) ;
			MyEventListener.Get(useButton.gameObject).onUp = onUseButton ;
			useButton.layerUp() ;
			useButton.open(createButtonCount*0.1f) ;
		}
	}
	
	//-------------------------------
	// アイテム操作ボタンを削除する
	private void deleteUseButton()
	{
		// Uses delete() instead of cancel(). All three fields are set to null, and dumpButton is
		// the same field that garbageButtonSetting manages.
		if( dumpButton != null )
		{
			dumpButton.delete() ;
			dumpButton = null ;
		}
		if( equipButton != null )
		{
			equipButton.delete() ;
			equipButton = null ;
		}
		if( useButton != null )
		{
			useButton.delete() ;
			useButton = null ;
		}
	}
	
	//-------------------------------
	// アイテム使用ボタンが押された
	public void onUseButton(GameObject _go)
	{
		if( confirmFlag == false )
		{
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0, 0 );
			}

			// A zero counter shows a message instead of the prompt. Any other value opens the use
			// confirmation.
			if(selectUnit_1.getHandItemCounter(selectIconIndex_1) == 0)
			{
				// The message state is left by Update once this window reports finished.
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"使用回数がありません",300,false);
				setState( STATE_ITEM_WAIT_MESSAGE ) ;	
			}
			else
			{
				setState( STATE_ITEM_USE_CONFIRM ) ;	
			}
		}
	}
	
	//-------------------------------
	// アイテム装備ボタンが押された
	public void onEquipButton(GameObject _go)
	{
		if( confirmFlag == false )
		{
			// Equipping applies directly, with no prompt. Equipping the slot that is already
			// equipped only shows a message.
			if( selectUnit_1.getEquipWeaponIndex() == selectIconIndex_1 )
			{
				// The message is placed at -200 before the screen switches to the message state.
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"すでに装備しています",MessageWindow.getHeight(1),false);
				messageWindow.setY( -200.0f ) ;
				setState( STATE_ITEM_WAIT_MESSAGE ) ;	
			}
			else
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_EQUIP, 0, 0, 1, 0, 0 );
				}

				// The skill list is rebuilt at once, and the STATE_ITEM_HAND entry then rebuilds
				// the action buttons.
				selectUnit_1.setEquipWeaponIndex(selectIconIndex_1) ;
				selectUnit_1.updataSkillIdList(true);
				handItemWindowRight.reloadItemIcon() ;
				
				setState( STATE_ITEM_HAND ) ;	
			}
		}
	}
	
	//-------------------------------
	// アイテム削除ボタンが押された
	public void onDumpButton(GameObject _go)
	{
		// Discard has two meanings. In the item-use type it asks about one hand slot. In the
		// garbage types it asks about the whole queued list.
		if( confirmFlag == false && checkMoveItemIcon() == false )
		{
			// 装備ウィンドウ
			if( windowType == WINDOW_TYPE_ITEM_USE )
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0, 0 );
				}

				ItemData data = selectUnit_1.getHandItem(selectIconIndex_1) ;
				
				// checkDustItem true means the item cannot be discarded. The name is read from
				// weapon data for type 1 and from item data for type 2, and stays empty for any
				// other type.
				if( UserLegionData.Get().checkDustItem(data) )
				{
					string itemName = string.Empty;
					if(data.type == 1){
						itemName = WeaponMasterData.Get(data.id).name;
					}
					else if(data.type == 2){
						itemName = ItemMasterData.Get(data.id).name;
					}
					// The message replaces the prompt, and the screen returns to the hand state
					// once it is dismissed.
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "「" + itemName + "」を捨てることはできません" , 300, false ) ;
					confirmFlag = true ;
					setState(STATE_ITEM_WAIT_MESSAGE);
				}
				else
				{
					setState( STATE_ITEM_DUMP_CONFIRM );	
				}
			}
			// ゴミ箱ウィンドウ
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT ||
			 		 windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0, 0, 1, 0, 0 );
				}
				
				// The prompt counts every queued item. confirmFlag blocks the other buttons until
				// Update reads the answer, the overlay fades in, and the storage variant holds its
				// window in the dump-confirm state.
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
														string.Empty + garbageWindow.getItemCount() + "個のアイテムを捨てますか？\n※捨てたアイテムは戻ってきません"
														,false,true) ;
				confirmFlag = true ;
				
				// Drag handling is set to STATE_NON while the prompt is shown.
				dragArea.setState(DragArea.STATE_NON);
				fadeIn();
				if(windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE){
					storageWindow.setState(StorageWindow.STATE_ITEM_DUMP_CONFIRM);	
				}
			}
			
		}
	}
	//-------------------------------
	// キャンセルボタンが押された
	public void OnButton_cancel(GameObject _go)
	{
		// Cancel returns every queued garbage item to where it came from, empties the garbage list
		// and re-lays the buttons.
		if( confirmFlag == false && checkMoveItemIcon() == false )
		{
			// ゴミ箱（個人）ウィンドウ
			if( windowType == WINDOW_TYPE_POST_GARBAGE_UNIT)
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0, 0 );
				}

				// Items go back into selectUnit_1's hand with addHandItem, which is given no slot.
				List<ItemData> list = garbageWindow.getItemList() ;
				for(int i = 0 ; i < list.Count ; i++){
					selectUnit_1.addHandItem(list[i].type,list[i].id,list[i].number) ;
				}
				
				garbageWindow.clearItem() ;
				
				// Refills the weapon in case an equipped weapon had been queued.
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextWeapon(-1,true) ;
				if( selectUnit_1.getEquipWeaponIndex() < 0 ) selectUnit_1.nextHealWeapon(-1,true) ;

				
				handItemWindowRight.reloadItemIcon() ;
				garbageWindow.reloadItemIcon() ;
				
				garbageButtonSetting();
			}
			// ゴミ箱（倉庫）ウィンドウ
			else if( windowType == WINDOW_TYPE_POST_GARBAGE_STORAGE )
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0, 0, 1, 0, 0 );
				}

				// In the storage variant the items go back into storage instead.
				List<ItemData> list = garbageWindow.getItemList() ;
				for(int i = 0 ; i < list.Count ; i++){
					UserLegionData.Get().addStorageItem(list[i]);
				}
				garbageWindow.clearItem() ;
				storageWindow.reloadItemList() ;
				garbageWindow.reloadItemIcon() ;
				
				garbageButtonSetting();
			}
			
		}
	}

	// 並べ替えボタン
	public void OnButton_storageOrder(GameObject _go)
	{
		if( confirmFlag == false && checkMoveItemIcon() == false )
		{
			// Selections are cleared before sorting, because the slot indices held by selected
			// icons would no longer match the sorted storage.
			storageOrderButton.Decision();
			allItemIconSelectCancel();
			// Sorting counts as a change, so changeFlag is set.
			UserLegionData.Get().sortStorage();
			storageWindow.reloadItemList() ;
			changeFlag = true;
		}
	}
	
	//------------------------------------------------------------------------
    public void setChangeFlag(bool _flag)
    {
    	// Lets outside callers override the change record that STATE_CLOSE reads.
    	changeFlag = _flag ;
    }
    
	//------------------------------------------------------------------------
    public bool getChangeFlag()
    {
    	// Exposes whether the session changed items.
    	return changeFlag ;
    }
    
    // フェードインアウト
    private void fadeIn()
	{
		// Fades the overlay's alpha from 0 to 0.7 over 0.3 s and enables its collider.
		MyTween.Add(fade,0.3f,0,MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f) ;
		
		if(fadeCollider != null) fadeCollider.enabled = true;
	}
	
	private void fadeOut()
	{
		// Reverses fadeIn in 0.2 s and disables the collider.
		MyTween.Add(fade,0.2f,0,MyTween.Loop.ONCE).FadeUIWidget(0.7f, 0.0f) ;
		
		if(fadeCollider != null) fadeCollider.enabled = false;
	}
}

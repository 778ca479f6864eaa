/*
 * Shows a side panel of five item slots that slides in from the left or right, lets the user tap a
 * slot to select it or drag its item away, and slides back out. open picks the side, Init builds
 * the title and icons, and setState starts tweens and WaitTimeObject timers that Update polls to
 * move from open to wait and from close to hidden. Item data lives in itemList and reaches the
 * icons only through reloadItemIcon. Taps and drags act only in STATE_WAIT, and a drag keeps the
 * window in STATE_ICON_MOVE until dragArea leaves its move state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarbageWindow : MonoBehaviour {
	public const int STATE_NON = 0;				//	非表示
	public const int STATE_OPEN_WAIT = 1;		//	開くウェイト
	public const int STATE_OPEN = 2;			//	開く
	public const int STATE_WAIT = 3; 			//	待機中
	public const int STATE_ICON_MOVE = 4;		//	アイコンを動かし中	
	public const int STATE_ICON_SELECT = 5;		//	アイコンを選択中
	public const int STATE_CLOSE = 6;			//	閉じる
	/// <summary>
	/// These share the values of STATE_ICON_SELECT and STATE_WAIT, so a check against either name
	/// matches the same state.
	/// </summary>
	public const int STATE_ITEM = STATE_ICON_SELECT;
	public const int STATE_ITEM_OPEN = STATE_WAIT;
	
	/// <summary>
	/// Sets the number of slots built in Init and refreshed in reloadItemIcon, and caps the index
	/// that getBlankHandItemIndex hands out.
	/// </summary>
	const int PAGE_ITEM_MAX = 5; // 1ページに表示するアイテム数
	
	private int state = 0;						//	ステート
	/// <summary>
	/// Subtracted from each icon's target x in both the open and the close tweens.
	/// </summary>
	private float screenAdjustX = 0.0f;
	private bool posRight = false;				//	右側表示フラグ 左:FALSE / 右:TRUE
	/// <summary>
	/// Slide distance: +500 on the left, -500 on the right. Icons are built at x - moveX, off to
	/// the side, and slide back by moveX.
	/// </summary>
	private float moveX = 0.0f;					//	移動値
	
	private GameObject titleObject = null;		//	タイトルオブジェクト
	private WaitTimeObject waitTime;			//	待機時間オブジェクト
	private List<NGUIItemIcon> itemIconList;	//	アイテムリスト
	private List<ItemData> itemList;			//	アイテムリスト

	public DragArea dragArea = null;
	private int moveItemIconIndex = 0;
	private NGUIItemIcon nguiItemIcon = null;
	private Vector2 dragPos;
	
	/// <summary>
	/// Sent to uiUnitHandItemWindow with select and move events: 1 for the left side, 0 for the
	/// right.
	/// </summary>
	private int posType = 1;
	private UnitEquipWindow unitEquipWindow = null;
	private UiUnitHandItemWindow uiUnitHandItemWindow = null;
	/// <summary>
	/// Lets repeated open calls skip the "title" child lookup after the first one.
	/// </summary>
	private bool initFlag = true;
	
	// Use this for initialization
	void Start () {
	}

	void Init () {
		if ( initFlag ) {
			titleObject = this.transform.FindChild( "title" ).gameObject;
			initFlag = false;
		}

		// Example: on the left, x = -164 and moveX = 500, so icons start at -664 and slide to
		// -164. On the right, x = 164 and moveX = -500, so they start at 664 and slide to 164.
		float x = -164.0f;
		moveX = 500.0f;
		if ( posRight == true ) {
			moveX = -moveX;
			x = -x;
			posType = 0;
		} else {
			posType = 1;
		}

		// Starts the title at zero scale so the STATE_OPEN tween can grow it to Vector3.one.
		Util.set_scale( titleObject, 0.0f, 0.0f );
		Util.set_xy( titleObject, x, -30 );

		// Each open replaces itemList with an empty list. Items must be added after open, and
		// reloadItemIcon called again to show them.
		itemList = new List<ItemData>();

		itemIconList = new List<NGUIItemIcon>();
		for( int i = 0; i < PAGE_ITEM_MAX; i++ ) {
			// y = -385 + 57 * (5 - i) gives -100 for slot 0 and -328 for slot 4, so slot 0 is at
			// the top.
			NGUIItemIcon item = NGUIItemIcon.CreateObject( GlobalData.Get().uiPanel.gameObject, "", "", "", x - moveX, -385.0f + 57 * ( PAGE_ITEM_MAX - i ) );
			UIEventListener.Get( item.gameObject ).onClick = OnUp;
			UIEventListener.Get( item.gameObject ).onDrag = OnDrag;
			itemIconList.Add( item );
		}
		
		reloadItemIcon();
		
		this.gameObject.SetActive( true );
	}
	
	// Update is called once per frame
	void Update () {
		// Each timed state waits for its timer: OPEN_WAIT moves to OPEN, OPEN to WAIT, and CLOSE
		// to hidden.
		if( state == STATE_OPEN_WAIT ) {				// オープン
			if( waitTime.checkWaitTime() == true ) {
				setState( STATE_OPEN );
			}
		} else if( state == STATE_OPEN ) {				// オープン
			if( waitTime.checkWaitTime() == true ) {
				setState( STATE_WAIT );
			}
		} else if( state == STATE_ICON_MOVE ) {			// アイコン移動
			// Waits while dragArea is still moving the copy. After that it restores the faded
			// slot, reports the slot to the hand window, destroys the copy and returns to waiting.
			if( dragArea.state == DragArea.STATE_ITEM_MOVE ) {
				return;
			}
			
			itemIconList[ moveItemIconIndex ].setAlpha( 1.0f );
			if ( uiUnitHandItemWindow != null ) {
				uiUnitHandItemWindow.itemIconMoveFinish( posType, moveItemIconIndex );
			}
			Destroy( nguiItemIcon.gameObject );
			nguiItemIcon = null;
			setState( STATE_WAIT );
		} else if( state == STATE_CLOSE ) {				// 閉じる
			if( waitTime.checkWaitTime() == true ) {
				setState( STATE_NON );
			}
		}
	}
	
	//	ステートを設定
	public void setState ( int _state ) {
		if ( state == STATE_ICON_MOVE ) {
		}
		
		state = _state;
		// Hiding destroys every icon and nulls the list, so the next open has to rebuild them
		// through Init.
		if ( state == STATE_NON ) {				//	非表示状態
			if ( itemIconList != null ) {
				for( int i = 0; i < itemIconList.Count; i++ ) {
					itemIconList[ i ].destroy();
				}
				itemIconList.Clear();
				itemIconList = null;
			}
			this.gameObject.SetActive( false );
		} else if ( state == STATE_OPEN_WAIT ) {// オープンウェイト状態
			waitTime = WaitTimeObject.startTime( 0.3f );
		} else if ( state == STATE_OPEN ) {		// オープン状態
			MyTween.Add( titleObject, 0.2f, 0.0f ).Scale( Vector3.one );
			for( int i = 0; i < itemIconList.Count; i++ ) {
				// Each icon starts 0.01 s after the one before it, so slot 4 starts 0.04 s after
				// slot 0. Its target x is the current x plus moveX minus screenAdjustX.
				MyTween.Add( itemIconList[ i ].gameObject, 0.2f, 0.01f * i ).Move( new Vector2( itemIconList[ i ].transform.localPosition.x + moveX - screenAdjustX, itemIconList[ i ].transform.localPosition.y ) );
			}
			
			// The 0.2 s timer matches the tween length, so Update switches to STATE_WAIT as the
			// slide ends.
			waitTime = WaitTimeObject.startTime( 0.2f );
		} else if ( state == STATE_WAIT ) {		// 待機中
			// Runs after the opening slide and after each icon move.
			dragArea.setState( DragArea.STATE_WAIT );
		} else if ( state == STATE_ICON_MOVE ) {// アイコン移動中
		} else if ( state == STATE_CLOSE ) {	// 閉じる
			// Turns dragArea off before the slide-out, so no new drag can start while closing.
			dragArea.setState( DragArea.STATE_NON );
			
			MyTween.Add( titleObject, 0.2f, 0.0f ).Scale( Vector3.zero );
			for( int i = 0; i < itemIconList.Count; i++ ) {
				MyTween.Add( itemIconList[ i ].gameObject, 0.2f, 0.0f ).Move( new Vector2( itemIconList[ i ].transform.localPosition.x - moveX - screenAdjustX, itemIconList[ i ].transform.localPosition.y ) );
			}
			
			waitTime = WaitTimeObject.startTime( 0.2f );
		}
	}
	
	//	アイテムアイコン更新
	public void reloadItemIcon () {
		// Fills slot i from itemList[i] and blanks every slot past the end. With two items, slots
		// 0–1 are filled and slots 2–4 are cleared. A slot whose item type is neither weapon nor
		// item keeps its previous look.
		for ( int i = 0; i < PAGE_ITEM_MAX; i++ ) {
			NGUIItemIcon item = itemIconList[i];
			if ( i < itemList.Count ) {
				int num = itemList[ i ].number;
				// A negative count is shown as "∞". A weapon count of 0 is shown in red, and any
				// other count in green.
				string counter = num < 0 ? "∞" : "" + num;
				if ( itemList[ i ].type == WpGetData.MODE_WEAPON ) { // 武器
					WeaponMasterData.Data data = WeaponMasterData.Get( itemList[ i ].id );
					item.setIconSp( WeaponMasterData.GetIconSprite( data.weaponType, data.imageId ), WeaponMasterData.GetIconBgSprite( data ) );
					item.setItemInfo( data.name, data.info, counter );
					if ( num == 0 ) {
						item.setItemCounterColor( UIPalette.PALETTE.COLOR_RED_WHITE );
					} else {
						item.setItemCounterColor( UIPalette.PALETTE.COLOR_GREEN_WHITE );
					}
					item.setBgActive( false );
				} else if ( itemList[ i ].type == WpGetData.MODE_ITEM ) { //  アクセサリ
					ItemMasterData.Data data = ItemMasterData.Get( itemList[ i ].id );
					item.setIconSp( ItemMasterData.GetIconSprite(data.imageId), ItemMasterData.GetIconBgSprite( data ) ); // アイテム
					item.setItemInfo( data.name, data.info, counter );
					item.setItemCounterColor( UIPalette.PALETTE.COLOR_GREEN_WHITE );
					item.setBgActive( false );
					item.setEquipIcon( false );
				}
			} else {
				item.setItemInfo( "", "", "" );
				item.deleteIconSp();
				item.setBgActive( true );
				item.setEquipIcon( false );
				item.setNonEquipIcon( false );
			}
		}
	}
	
	//	移動中か取得
	public bool checkMoveState () {
		if ( state == STATE_ICON_MOVE ) {
			return true;
		}
		return false;
	}
	
	//	開く
	public void open ( bool _posRight ) {
		// Jumps straight to STATE_OPEN after rebuilding, so the slide-in starts at once.
		posRight = _posRight;
		Init();
		setState( STATE_OPEN );
	}
	
	//	閉じる
	public void close () {
		setState( STATE_CLOSE );
	}
	
	//	アイテムUP
	private void OnUp( GameObject _go ) {
		// A tap toggles selection. A selected slot plays the cancel sound, deselects and reports a
		// cancel. Any other slot plays the select sound, is selected and reports its side and
		// index.
		if ( state != STATE_WAIT ) {
			return;
		}
		
		// Clears the drag baseline so the next drag gesture starts a new measurement.
		dragPos = Vector2.zero;
		
		int index = getItemIconIndex( _go );
		if ( itemIconList[index].selectFlag == true ) {
			if ( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			itemIconList[index].setSelect( false );
			
			if ( uiUnitHandItemWindow != null ) {
				uiUnitHandItemWindow.itemIconSelectCancel( itemIconList[index] );
			}
			return;
		}
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_SELECT, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
		}
		itemIconList[index].setSelect( true );
		
		if ( uiUnitHandItemWindow != null ) {
			uiUnitHandItemWindow.itemIconSelect( itemIconList[index], posType, index );
		}
	}
	
	//	アイテムドラッグ
	private void OnDrag( GameObject _go, Vector2 _v ) {
		if( state != STATE_WAIT ) {
			return;
		}
		
		// The first drag event after a reset only records its delta as the baseline. Later events
		// act only when their delta differs from it by more than 0.05.
		if ( dragPos == Vector2.zero ) {
			dragPos = _v;
			return;
		}
		
		if ( 0.05f >= Vector2.Distance( dragPos, _v ) ) {
			return;
		}
		
		int index = getItemIconIndex( _go );
		// Empty slots can't be dragged.
		if ( itemIconList[ index ].checkItem() == false ) {
			return;
		}
		
		// Closes the detail window and clears selections through the hand window before the drag
		// starts.
		allItemIconSelectCancel();
		
		DragArea drag = dragArea;

		// ドラッグオブジェクト
		itemIconList[ index ].setAlpha( 0.5f );
		nguiItemIcon = NGUIItemIcon.CreateObject( GlobalData.Get().uiPanel.gameObject, itemIconList[ index ].itemName, itemIconList[ index ].itemInfo, itemIconList[ index ].itemCounter, itemIconList[ index ].transform.localPosition.x, itemIconList[ index ].transform.localPosition.y );
		nguiItemIcon.setIconSp( itemIconList[ index ].getIconSp(), itemIconList[ index ].getIconBgSp() );
		nguiItemIcon.setSideOn( true );
		nguiItemIcon.setSelect( true );

		drag.setState( DragArea.STATE_ITEM_MOVE );
		drag.setMoveObject( nguiItemIcon.gameObject );
		drag.setSideOn( true );
		// Stored so Update can restore and report the right slot when the move ends.
		moveItemIconIndex = index;
		
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_SELECT, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
		}
		setState( STATE_ICON_MOVE );
	}
	
	//	選択キャンセル
	public void selectIconCancel () {
		if ( itemIconList != null ) {
			for( int i = 0; i < itemIconList.Count; i++ ) {
				itemIconList[ i ].setSelect( false );
			}
		}
	}
	
	//	必ず選択解除する
	private void allItemIconSelectCancel () {
		if ( uiUnitHandItemWindow != null ) {
			uiUnitHandItemWindow.closeDetailItemWeaponWindow();
			uiUnitHandItemWindow.allItemIconSelectCancel();
		}
	}
	
	//	アイテムのindex取得
	private int getItemIconIndex( GameObject _go ) {
		// Returns -1 when _go is not one of the slots.
		int index = -1;
		for( int i = 0; i < itemIconList.Count; i++ ) {
			if ( itemIconList[ i ].gameObject == _go ) {
				index = i;
				break;
			}
		}
		return index;
	}
	
	//　全アイテムを削除
	public void clearItem () {
		// Clears only the data. The icons keep their contents until reloadItemIcon runs.
		itemList.Clear();
	}
	
	public bool checkItem( int _index ) {
		return itemIconList[ _index ].checkItem();
	}
	
	//	アイテム取得
	public void addItem ( int _type, int _id, int _number ) {
		ItemData item = new ItemData();
		item.id = _id;
		item.type = _type;
		item.number = _number;
		itemList.Add( item );
	}

	public ItemData getItem( int _index ) {
		return itemList[ _index ];
	}
	
	//	アイテム削除
	public void deleteItem ( int _index ) {
		if ( _index < itemList.Count ) {
			// Later items shift down one place: deleting index 1 from [A,B,C] leaves [A,C].
			itemList.Remove( itemList[ _index ] );
		}
	}

	//　アイテムのタイプを取得
	//	_index = アイテムのインデックス
	public int getItemType ( int _index ) {
		// Returns ITEM_NON for a negative index, a missing list or an index past the end.
		if( _index < 0 ) return ItemData.ITEM_NON;
		if( itemList == null ) return ItemData.ITEM_NON;
		if( itemList.Count <= _index ) return ItemData.ITEM_NON;
		
		return itemList[_index].type;
	}
	
	//　アイテム情報を変更
	public void setItem( int _index, ItemData _itemData ) {
		if( _index < 0 ) return;
		itemList[ _index ] = _itemData;
	}

	//　アイテム数を取得
	public int getItemCount() {
		return itemList.Count;
	}

	//　アイテム一覧取得
	public List<ItemData> getItemList() {
		return itemList;
	}
	
	//　空いてる所持品のインデックスを取得
	public int getBlankHandItemIndex () {
		// Items fill from index 0, so the next free slot is Count. With 3 items it returns 3, and
		// with all 5 filled it returns -1.
		if ( itemList.Count < PAGE_ITEM_MAX ) {
			return itemList.Count;
		}
		return -1;
	}
	
	//　アイテムをアイテムアイコンに変換
	private NGUIItemIcon getItemIcon( int _index ) {
		// Builds a new icon at (0,0) on the UI panel. An out-of-range index or an unknown type
		// gives a blank icon with its background shown.
		if( _index < itemList.Count ) {
			int num = itemList[ _index ].number;
			string counter = num < 0 ? "∞" : "" + num;
			if ( itemList[ _index ].type == WpGetData.MODE_WEAPON ) { // 武器
				WeaponMasterData.Data data = WeaponMasterData.Get( itemList[ _index ].id );
				NGUIItemIcon item = NGUIItemIcon.CreateObject( GlobalData.Get().uiPanel.gameObject, data.name, data.info, counter, 0.0f, 0.0f );
				item.setIconSp( WeaponMasterData.GetIconSprite( data.weaponType, data.imageId ), WeaponMasterData.GetIconBgSprite( data ) );
				if ( num == 0 ) {
					item.setItemCounterColor( UIPalette.PALETTE.COLOR_RED_WHITE );
				} else {
					item.setItemCounterColor( UIPalette.PALETTE.COLOR_GREEN_WHITE );
				}
				return item;
			} else if ( itemList[ _index ].type == WpGetData.MODE_ITEM ) { // アイテム
				ItemMasterData.Data data = ItemMasterData.Get( itemList[ _index ].id );
				NGUIItemIcon item = NGUIItemIcon.CreateObject( GlobalData.Get().uiPanel.gameObject, data.name, data.info, counter, 0.0f, 0.0f );
				item.setIconSp( ItemMasterData.GetIconSprite(data.imageId), ItemMasterData.GetIconBgSprite( data ) );
				item.setItemCounterColor( UIPalette.PALETTE.COLOR_GREEN_WHITE );
				return item;
			}
		}
		
		NGUIItemIcon noItem = NGUIItemIcon.CreateObject( GlobalData.Get().uiPanel.gameObject, "", "", "", 0.0f, 0.0f );
		noItem.setBgActive( true );
		return noItem;
	}
	
	public void setUnitEquipWindow( UnitEquipWindow _obj ) {
		unitEquipWindow = _obj;
	}
	
	public void setUiUnitHandItemWindow( UiUnitHandItemWindow _uiUnitHandItemWindow ) {
		uiUnitHandItemWindow = _uiUnitHandItemWindow;
	}
}

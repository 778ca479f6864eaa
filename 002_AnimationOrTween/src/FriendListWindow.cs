/*
 * Runs a paged friend screen with three tabs as a state machine. open() runs Init once and starts
 * a server fetch for the friend tab. Each frame, Update polls whatever the current state waits on:
 * the connection, a select window, a timer or the unit detail window. It then calls setState,
 * which runs exit work for the old state and entry work for the new one. Touching an icon leads
 * through a menu or confirm dialog to a server action, and a successful action refetches the
 * affected tab. backState is a stack that records where the unit detail view returns to.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendListWindow : MonoBehaviour {

	/// <summary>
	/// State codes are only compared for equality; Update and setState each branch on them.
	/// </summary>
	private const int STATE_NON		= 0;
	private const int STATE_CONNECT_GET_FRIEND		= 1;
	private const int STATE_CONNECT_GET_APPROVAL		= 2;
	private const int STATE_CONNECT_GET_REQUEST		= 3;
	private const int STATE_WAIT		= 4;
	private const int STATE_UNIT_DETAIL		= 5;
	private const int STATE_CONFIRM_APPROVAL_OK		= 6;
	private const int STATE_CONFIRM_APPROVAL_NG		= 7;
	private const int STATE_CONFIRM_REQUEST		= 8;
	private const int STATE_CONFIRM_DELETE		= 9;
	private const int STATE_CONNECT_APPROVAL_OK		= 10;
	private const int STATE_CONNECT_APPROVAL_NG		= 11;
	private const int STATE_CONNECT_REQUEST		= 12;
	private const int STATE_CONNECT_DELETE		= 13;
	private const int STATE_FRIEND_MENU_OPEN		= 14;
	private const int STATE_FRIEND_MENU_WAIT		= 15;
	private const int STATE_CLOSE		= 16;

	/// <summary>
	/// STATE_NON doubles as the idle and finished state that checkFinish reports, before the first
	/// open() and after close.
	/// </summary>
	private int state		= STATE_NON;
	/// <summary>
	/// Icon slot i on a page sits at y = baseY + spaceY * i, so slot 0 is at 170 and slot 5 is at
	/// -330.
	/// </summary>
	private float baseX		= 0.0f;
	private float baseY		= 170f;
	private float spaceY	= -100f;
	/// <summary>
	/// 0, 1 and 2 pick the friend, approval and request lists; -1 marks a failed fetch. Update sets
	/// it before entering STATE_WAIT, which hands it to changeTag.
	/// </summary>
	private int tagId		= 0;

	public FadeObject fade = null;
	public UserStatusWindow userStatusWindow = null;

	private List<FriendIcon> friendIconList		= null;

	private KariButtonObject friendButton 	= null;
	private KariButtonObject approvalButton	= null;
	private KariButtonObject requestButton 	= null;
	private UiUnitCommandButton_3 backButton = null;

	private GameObject friendMenuRoot		= null;
	private GameObject friendMenuWindow		= null;
	private KariButtonObject friendInfoButton 	= null;
	private KariButtonObject friendDeleteButton 	= null;
	private KariButtonObject friendBackButton 	= null;

	private FriendIcon selectFriendIcon	= null;

	private bool initFlag			= false;
	/// <summary>
	/// This is the list UserFriendData returns for the current tab. The indexes stored in the icons
	/// point into it.
	/// </summary>
	private List<UserFriendData.Data> list		= null;
	private int page				= 0;
	private int pageMax				= 0;

	/// <summary>
	/// Icons per page; it drives both createIcon's slice and the pageMax formula in changeTag.
	/// </summary>
	private int PAGE_DRAW_MAX		= 6;
	private GameObject pageObject		= null;
	private GameObject pageLeftButton	= null;
	private GameObject pageRightButton	= null;
	private NGUILabel pageText	= null;

	public UiUnitDetailInfoWindow uiUnitDetailInfoWindow	= null;
	private UnitData unitData						= null;
	private UnitObject unitObject					= null;

	private int selectIndex			= 0;
	/// <summary>
	/// The entry picked by a touch. It is read by the friend menu, the confirm texts, the target id
	/// of the action states and the unit detail view.
	/// </summary>
	private UserFriendData.Data selectFriend;
	private SelectWindow selectWindow		= null;
	private ConnectObject connectObject		= null;
	private WaitTimeObject waitTime			= null;
	/// <summary>
	/// Stack of states to return to when the unit detail window finishes.
	/// </summary>
	private List<int> backState = null;

	// Use this for initialization
	void Start(){}

	/// <summary>
	/// initFlag makes repeated open() calls skip this, so the lists and page listeners are set up
	/// once. It must run before setState, which uses pageObject and friendIconList.
	/// </summary>
	void Init()
	{
		if( initFlag )	return;

		friendIconList = new List<FriendIcon>();
		backState = new List<int>();

		// The named children must exist under this object; the lookups are chained, so a missing
		// one fails here.
		friendMenuRoot		= transform.FindChild( "FriendMenu" ).gameObject;
		friendMenuWindow	= friendMenuRoot.transform.FindChild( "window" ).gameObject;

		pageObject			= transform.FindChild( "PageObject" ).gameObject;
		pageLeftButton		= pageObject.transform.FindChild( "pageButtonLeft" ).gameObject;
		pageRightButton		= pageObject.transform.FindChild( "pageButtonRight" ).gameObject;
		MyEventListener.Get( pageLeftButton ).onUp			= onPageChangeLeft;
		MyEventListener.Get( pageRightButton ).onUp			= onPageChangeRight;

		initFlag	= true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Connection states wait for checkFinish. Success needs a connect result of 0 and a result
		// state of 1. A fetch that succeeds records its tab in tagId; any other outcome sets -1.
		if( state == STATE_CONNECT_GET_FRIEND ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					tagId = 0;
					setState( STATE_WAIT );
				}
				else {
					// With tagId at -1, every tab button passes its "different tab" check, so any
					// tab can be fetched again.
					tagId = -1;
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONNECT_GET_APPROVAL ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					tagId = 1;
					setState( STATE_WAIT );
				}
				else {
					tagId = -1;
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONNECT_GET_REQUEST ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					tagId = 2;
					setState( STATE_WAIT );
				}
				else {
					tagId = -1;
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_WAIT ) {}
		else if( state == STATE_FRIEND_MENU_OPEN ) {
			if( waitTime.checkWaitTime() == true ) {
				setState( STATE_FRIEND_MENU_WAIT );
			}
		}
		else if( state == STATE_FRIEND_MENU_WAIT ) {
		}
		else if( state == STATE_UNIT_DETAIL ) {
			// Returns to the state pushed before entering detail, which is either the friend menu
			// or the state that was current when a unit icon was touched.
			if( uiUnitDetailInfoWindow.checkFinish() == true ) {
				setState( getBackState() );
			}
		}
		else if( state == STATE_CONFIRM_APPROVAL_OK ) {
			if( selectWindow.checkFinish() == true ) {
				// Button 0 confirms. The other button does not return to the list but opens the
				// reject confirm, so declining to approve then offers rejection.
				if( selectWindow.getSelectButton() == 0 ) {
					setState( STATE_CONNECT_APPROVAL_OK );
				}
				else {
					setState( STATE_CONFIRM_APPROVAL_NG );
				}
			}
		}
		else if( state == STATE_CONFIRM_APPROVAL_NG ) {
			if( selectWindow.checkFinish() == true ) {
				if( selectWindow.getSelectButton() == 0 ) {
					setState( STATE_CONNECT_APPROVAL_NG );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONFIRM_REQUEST ) {
			if( selectWindow.checkFinish() == true ) {
				if( selectWindow.getSelectButton() == 0 ) {
					setState( STATE_CONNECT_REQUEST );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONFIRM_DELETE ) {
			if( selectWindow.checkFinish() == true ) {
				if( selectWindow.getSelectButton() == 0 ) {
					setState( STATE_CONNECT_DELETE );
				}
				else {
					// Cancelling a delete reopens the friend menu. Its window was hidden when the
					// menu was left, so entering STATE_FRIEND_MENU_OPEN shows it again.
					setState( STATE_FRIEND_MENU_OPEN );
				}
			}
		}
		else if( state == STATE_CONNECT_APPROVAL_OK ) {
			if( connectObject.checkFinish() ) {
				// A successful action refetches the tab it changed: approve or reject refetches
				// the approval list, cancel refetches the request list, and delete refetches the
				// friend list. On failure, STATE_WAIT rebuilds the current tab from the unchanged
				// tagId.
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					setState( STATE_CONNECT_GET_APPROVAL );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONNECT_APPROVAL_NG ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					setState( STATE_CONNECT_GET_APPROVAL );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONNECT_REQUEST ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					setState( STATE_CONNECT_GET_REQUEST );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CONNECT_DELETE ) {
			if( connectObject.checkFinish() ) {
				if( connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1 ) {
					setState( STATE_CONNECT_GET_FRIEND );
				}
				else {
					setState( STATE_WAIT );
				}
			}
		}
		else if( state == STATE_CLOSE ) {
			if( waitTime.checkWaitTime() == true ) {
				setState( STATE_NON );
			}
		}
	}

	/// <summary>
	/// The order matters: exit work must read the old state before the assignment, and entry work
	/// reads the new one.
	/// </summary>
	private void setState(int _state)
	{
		///////////////////
		//状態終了時処理
		///////////////////
		if( state == STATE_WAIT ) {
			// Leaving STATE_WAIT closes the icons and hides paging. Every return to STATE_WAIT
			// rebuilds them through changeTag.
			deleteIcon();
			pageObject.SetActive(false);
			if( pageText != null ) {
				pageText.gameObject.SetActive( false );
			}
		}
		else if( state == STATE_UNIT_DETAIL ) {
			// Undoes the entry work of STATE_UNIT_DETAIL: it destroys the unit object, shows the
			// controls that were hidden again and fades back.
			unitData	= null;
			unitObject.destroy();
			unitObject	= null;
			userStatusWindow.setActive( true );
			friendButton.setActive( true );
			approvalButton.setActive( true );
			requestButton.setActive( true );
			backButton.gameObject.SetActive( true );
			fade.fadeOut();
		}
		else if( state == STATE_FRIEND_MENU_OPEN ) {}
		else if( state == STATE_FRIEND_MENU_WAIT ) {
			// Tears down the enlarged icon and the three menu buttons made on entry. The null
			// checks make a repeated teardown harmless.
			if( selectFriendIcon != null ) {
				selectFriendIcon.close();
				selectFriendIcon			= null;
			}
			friendMenuWindow.SetActive( false );

			if( friendInfoButton != null ) {
				friendInfoButton.destroy();
				friendInfoButton			= null;
			}
			if( friendDeleteButton != null ) {
				friendDeleteButton.destroy();
				friendDeleteButton			= null;
			}
			if( friendBackButton != null ) {
				friendBackButton.destroy();
				friendBackButton			= null;
			}
		}

		//////////////////
		//状態設定
		//////////////////
		state	= _state;

		///////////////////
		//状態開始時処理
		///////////////////
		if( state == STATE_CONNECT_GET_FRIEND ) {
			// Each fetch clears the shared friend data before creating its connection, so the
			// lists read in STATE_WAIT are emptied first. The numeric argument selects the
			// request.
			UserFriendData.Get().clear();
			connectObject	= ConnectObject.createObject( gameObject, 24, fade );
		}
		else if( state == STATE_CONNECT_GET_APPROVAL ) {
			UserFriendData.Get().clear();
			connectObject	= ConnectObject.createObject( gameObject, 26, fade );
		}
		else if( state == STATE_CONNECT_GET_REQUEST ) {
			UserFriendData.Get().clear();
			connectObject	= ConnectObject.createObject( gameObject, 25, fade );
		}
		else if( state == STATE_WAIT ) {
			pageObject.SetActive(true);
			// changeTag rebuilds icons and page text from whatever tagId Update or an action path
			// left.
			changeTag( tagId );
			if( pageText != null ) {
				pageText.gameObject.SetActive( true );
			}

			// Tab and back buttons are created only on the first entry to STATE_WAIT and reused
			// after that; STATE_CLOSE removes them so a later open() builds them again.
			if( friendButton == null ) {
				friendButton = KariButtonObject.CreateObject( gameObject, "フレンド", -200, 315 );
				MyEventListener.Get( friendButton.gameObject ).onUp			= OnButtonFriend;
			}
			if( approvalButton == null ) {
				approvalButton = KariButtonObject.CreateObject( gameObject, "承認待ち", 0, 315 );
				MyEventListener.Get( approvalButton.gameObject ).onUp		= OnButtonApproval;
			}
			if( requestButton == null ) {
				requestButton = KariButtonObject.CreateObject( gameObject, "申請中", 200, 315 );
				MyEventListener.Get( requestButton.gameObject ).onUp		= OnButtonRequest;
			}
			if( backButton == null ) {
				backButton			= UiUnitCommandButton_3.CreateObject( gameObject, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y );
				MyEventListener.Get( backButton.gameObject ).onUp			= OnButtonBack;
				backButton.open(0);
			}
		}
		else if( state == STATE_FRIEND_MENU_OPEN ) {
			friendMenuWindow.SetActive( true );
			// The window starts at zero scale and grows over 0.3 s. The 0.3 s timer lets Update
			// move to STATE_FRIEND_MENU_WAIT, whose entry creates the menu contents.
			Util.set_scale( friendMenuWindow, 0, 0 );
			MyTween.Add( friendMenuWindow, 0.3f, 0 ).Scale( new Vector3( 0.5f, 3.0f ) );
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
		else if( state == STATE_FRIEND_MENU_WAIT ) {
			// Shows the selected entry at y = 160 on this object, with index 0 and tab 0, beside
			// the menu buttons built under friendMenuRoot.
			selectFriendIcon		= FriendIcon.CreateObject( gameObject, 0, 160, 0, 0 );
			selectFriendIcon.setMessageData( selectFriend );
			selectFriendIcon.open();

			friendInfoButton		= KariButtonObject.CreateObject( friendMenuRoot, "情報を見る", 0, 0 );
			MyEventListener.Get( friendInfoButton.gameObject ).onUp		= OnButtonFriendMenuInfo;
			friendDeleteButton		= KariButtonObject.CreateObject( friendMenuRoot, "削除", 0, -100 );
			MyEventListener.Get( friendDeleteButton.gameObject ).onUp		= OnButtonFriendMenuDelete;
			friendBackButton		= KariButtonObject.CreateObject( friendMenuRoot, "戻る", 0, -200 );
			MyEventListener.Get( friendBackButton.gameObject ).onUp		= OnButtonFriendMenuBack;
		}
		else if( state == STATE_UNIT_DETAIL ) {
			// Hides the status window, the tab buttons and the back button while detail is open;
			// exiting this state shows them again.
			unitObject			= UnitObject.CreateObject( gameObject, selectFriend.unitData, 0, 0 );
			uiUnitDetailInfoWindow.setUnitObject( unitObject, true );
			uiUnitDetailInfoWindow.open();
			userStatusWindow.setActive( false );
			friendButton.setActive( false );
			approvalButton.setActive( false );
			requestButton.setActive( false );
			backButton.gameObject.SetActive( false );
			fade.fadeIn();
		}
		else if( state == STATE_CONFIRM_APPROVAL_OK ) {
			// Confirm dialogs go on the global UI panel, with the question, a blank line, then the
			// user's name. Update reads button 0 as yes.
			selectWindow	= SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "フレンド申請を承認しますか？" + "\n\n" + selectFriend.usreName, false, true );
		}
		else if( state == STATE_CONFIRM_APPROVAL_NG ) {
			selectWindow	= SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "フレンド申請を拒否しますか？" + "\n\n" + selectFriend.usreName, false, true );
		}
		else if( state == STATE_CONFIRM_REQUEST ) {
			selectWindow	= SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "フレンド申請をキャンセルしますか？" + "\n\n" + selectFriend.usreName, false, true );
		}
		else if( state == STATE_CONFIRM_DELETE ) {
			selectWindow	= SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "フレンドを解除しますか？" + "\n\n" + selectFriend.usreName, false, true );
		}
		else if( state == STATE_CONNECT_APPROVAL_OK ) {
			// Each action passes its target through the static ConnectObject.targetUserId, set
			// before the connection is created.
			ConnectObject.targetUserId	= selectFriend.userId;
			connectObject	= ConnectObject.createObject( gameObject, 30, fade );
		}
		else if( state == STATE_CONNECT_APPROVAL_NG ) {
			ConnectObject.targetUserId	= selectFriend.userId;
			connectObject	= ConnectObject.createObject( gameObject, 29, fade );
		}
		else if( state == STATE_CONNECT_REQUEST ) {
			ConnectObject.targetUserId	= selectFriend.userId;
			connectObject	= ConnectObject.createObject( gameObject, 28, fade );
		}
		else if( state == STATE_CONNECT_DELETE ) {
			ConnectObject.targetUserId	= selectFriend.userId;
			connectObject	= ConnectObject.createObject( gameObject, 31, fade );
		}
		else if( state == STATE_CLOSE ) {
			if( friendButton != null ) {
				friendButton.destroy();
				friendButton			= null;
			}
			if( approvalButton != null ) {
				approvalButton.destroy();
				approvalButton			= null;
			}
			if( requestButton != null ) {
				requestButton.destroy();
				requestButton			= null;
			}
			// backButton is cancelled, which removes it, and its field is cleared, so a later
			// open() builds a new one.
			backButton.cancel(0);
			backButton			= null;
			if( pageText != null ) {
				Destroy( pageText.gameObject );
				pageText			= null;
			}
			// checkFinish turns true only after this 0.3 s timer has run out and Update has moved
			// to STATE_NON.
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
	}
	
	/// <summary>
	/// Callers poll this after open() to learn when the window has closed.
	/// </summary>
	public bool checkFinish()
	{
		return ( state == STATE_NON );
	}

	/// <summary>
	/// Init must come first because the fetch's later entry into STATE_WAIT uses the paging objects
	/// it finds.
	/// </summary>
	public void open()
	{
		Init();
		setState( STATE_CONNECT_GET_FRIEND );
	}


	void OnButtonBack( GameObject _go )
	{
		setState( STATE_CLOSE );
	}

	/// <summary>
	/// The old icons are closed first. An unknown tagId, such as -1, returns before the list or
	/// page text is touched. Integer division gives pageMax: 13 entries give (12)/6+1 = 3 pages,
	/// and 0 entries give (-1)/6+1 = 1, since C# truncates toward zero.
	/// </summary>
	void changeTag(int _tagId)
	{
		deleteIcon();
		tagId		= _tagId;
		if( tagId == 0 ) {
			list		= UserFriendData.Get().getFriendList();
			userStatusWindow.openSub_1( "フレンド" );
		}
		else if( tagId == 1 ) {
			list		= UserFriendData.Get().getApprovalList();
			userStatusWindow.openSub_1( "承認待ち" );
		}
		else if( tagId == 2 ) {
			list		= UserFriendData.Get().getRequestList();
			userStatusWindow.openSub_1( "申請中" );
		}
		else {
			return;
		}
		page			= 0;
		pageMax			= (list.Count-1)/PAGE_DRAW_MAX+1;
		createIcon( page );

		//ページテキスト
		reloadPageText();
	}

	/// <summary>
	/// Tab buttons act only in STATE_WAIT and only for a tab not already shown; choosing one always
	/// fetches it from the server again.
	/// </summary>
	void OnButtonFriend( GameObject _go )
	{
		if( state == STATE_WAIT ) {
			if( tagId != 0 ) {
				setState( STATE_CONNECT_GET_FRIEND );
			}
		}
	}
	void OnButtonApproval( GameObject _go )
	{
		if( state == STATE_WAIT ) {
			if( tagId != 1 ) {
				setState( STATE_CONNECT_GET_APPROVAL );
			}
		}
	}
	void OnButtonRequest( GameObject _go )
	{
		if( state == STATE_WAIT ) {
			if( tagId != 2 ) {
				setState( STATE_CONNECT_GET_REQUEST );
			}
		}
	}

	/// <summary>
	/// Pushing STATE_FRIEND_MENU_OPEN makes closing detail replay the menu opening.
	/// </summary>
	void OnButtonFriendMenuInfo( GameObject _go )
	{
		setBackState( STATE_FRIEND_MENU_OPEN );
		setState( STATE_UNIT_DETAIL );
	}
	void OnButtonFriendMenuDelete( GameObject _go )
	{
		setState( STATE_CONFIRM_DELETE );
	}
	void OnButtonFriendMenuBack( GameObject _go )
	{
		setState( STATE_WAIT );
	}

	//アイコンを生成
	void createIcon(int _page)
	{
		// Example: page 1 gives startIndex 6, and with 8 entries the loop creates indexes 6 and 7,
		// then breaks. Each icon keeps its absolute index, so touch callbacks index list directly.
		if( list != null ) {
			//表示分生成
			int drawMax = PAGE_DRAW_MAX;
			int startIndex = _page*drawMax;
			for( int i=0; i<drawMax; i++ ) {
				if( list.Count <= (i + startIndex ) ) {
					break;
				}

				FriendIcon icon = FriendIcon.CreateObject( gameObject, baseX, baseY + spaceY * i, i+startIndex, tagId );
				icon.setMessageData(list[i+startIndex]);
				// Open delays step by 0.05 s per slot, so the icons appear one after another.
				icon.open(i*0.05f);

				icon.setFriendListWindow( this );
				friendIconList.Add(icon);
			}
		}
	}

	//生成したアイコンを削除
	void deleteIcon()
	{
		// Closing is staggered like opening. The icons remain responsible for their own removal;
		// this list just drops them.
		for( int i=0; i<friendIconList.Count; i++ ) {
			friendIconList[i].close( i*0.05f );
		}
		friendIconList.Clear();
	}

	private void reloadPageText() {
		// page is zero-based, so the text shows page + 1, for example 2/3 on the second of three
		// pages.
		string message = "ページ切替 " + (page + 1) + "/" + pageMax;

		// Created lazily on the global UI panel and destroyed in STATE_CLOSE, so each open()
		// creates a fresh label.
		if( pageText == null ) {
			pageText = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, message, -230, 256, 0 );
			pageText.setFontSize( 20 );
			pageText.setFontColor( 1 );
			pageText.setEffectOutline( Color.black );
		}
		else {
			pageText.setText( message );
		}
	}

	//左回転
	public void onPageChangeLeft(GameObject _go)
	{
		// With only one page, paging does nothing, not even the sound.
		if( pageMax <= 1 ) {
			return;
		}
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		--page;
		// Wraps around: going left from page 0 with pageMax 3 lands on page 2.
		if ((0 > page)) {
			page = (pageMax - 1);
		}
		deleteIcon();
		createIcon( page );

		//ページテキスト
		reloadPageText();
	}

	//右回転
	public void onPageChangeRight(GameObject _go)
	{
		if( pageMax <= 1 ) {
			return;
		}
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		++page;
		// Wraps around: going right from the last page returns to page 0.
		if ((pageMax <= page)) {
			page = 0;
		}
		deleteIcon();
		createIcon( page );

		//ページテキスト
		reloadPageText();
	}

	//「このフレンド」がタッチされたので
	public void onFriendIconTouch( int _id )
	{
		// _id is the absolute list index an icon was given in createIcon. The tab decides what
		// follows: the friend tab opens the menu, the approval tab asks to approve, and the
		// request tab asks to cancel.
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		selectIndex = _id;

		if( tagId == 0 ) {
			selectFriend		= list[ selectIndex ];
			setState( STATE_FRIEND_MENU_OPEN );
		}
		else if( tagId == 1 ) {
			selectFriend		= list[ selectIndex ];
			setState( STATE_CONFIRM_APPROVAL_OK );
		}
		else if( tagId == 2 ) {
			selectFriend		= list[ selectIndex ];
			setState( STATE_CONFIRM_REQUEST );
		}
	}

	//「このフレンド」がタッチされたので
	public void onCharaIconTouch( int _id )
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		selectIndex = _id;
		selectFriend		= list[ selectIndex ];
		setBackState( state );
		setState( STATE_UNIT_DETAIL );
	}

	private void setBackState( int _state )
	{
		backState.Add( _state );
	}
	private int getBackState(  )
	{
		// Pops the most recent push; the list must be non-empty. Both places in this class that
		// enter STATE_UNIT_DETAIL push first.
		int size = backState.Count-1;
		int returnState = backState[ size ];
		backState.RemoveAt( size );
		return returnState;
	}
	private void clearBackState(  )
	{
		backState.Clear();
	}
}

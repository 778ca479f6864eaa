/*
 * Builds and runs a side menu of eight buttons, each tied by list position to one menu type and
 * one general parameter. Init positions the panel, lays the buttons out in a column, wires each
 * press handler and creates one unlock flag per menu, so it must run before RefreshUnlock or any
 * button press. RefreshUnlock sets those flags from stored parameters and unlock master data,
 * queues unlock messages for the caller to show, and fills each button's count or NEW badge
 * through CalcNotification. A press on an unlocked button reports a scene change or the other
 * window to the listener. A press on a locked button dims the screen and shows the lock message.
 * Open and Close drive a timed state cycle that Update advances.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 部屋で利用する左から出るメニュー
/// </summary>
public class LeftSideMenu2 : MonoBehaviour
{
	/// <summary>
	/// ステート
	/// </summary>
	enum State
	{
		NON,	//何もしていない
		WAIT,	//待機中
		OPEN,	//開く
		CLOSE,	//閉じる
		TRANSITION_SCENE,	//シーン遷移
	}

	/// <summary>
	/// The cycle is NON to OPEN to WAIT to CLOSE and back to NON, because Open acts only from NON
	/// and Close only from WAIT.
	/// </summary>
	private State state = State.NON;
	/// <summary>
	/// Replaced by StartState whenever a timed state begins; Update polls it to know when that
	/// state is over.
	/// </summary>
	private WaitTimeObject waitTime = null;
	private MessageWindow messageWindow = null;

	/// <summary>
	/// Receives the menu's results: OnEventSceneChange gets the scene name a handler picked, and
	/// OnEventOpenOtherWindow is used only by the eighth button.
	/// </summary>
	public interface EventListner
	{
		void OnEventSceneChange( string nextScene );
		void OnEventOpenOtherWindow();
	}

	/// <summary>
	/// May stay null; every press handler checks it before calling, so presses still play their
	/// effect without a listener.
	/// </summary>
	private EventListner listner = null;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="listner">イベントの通知先</param>
	public void Init( EventListner listner )
	{
		this.listner = listner;
		
		// Keeps the y and z that the scene gave the panel and replaces only x below; SetOffestPos
		// later offsets from this stored position.
		initPos = transform.localPosition;
		// The menu's centre is parked half a panel width in from the left screen edge; with a 1080
		// wide screen x = -(1080 - 208) / 2 = -436. WINDOW_WIDTH_H is a half width, so it is
		// doubled here.
		initPos.x = - ( GlobalData.Get().screenWidth - (WINDOW_WIDTH_H * 2) ) / 2;
		
		transform.localPosition = initPos;
		
		// The panel needs a child named List with children Button1 to Button8, each with a
		// LeftSideMenu2Button; if one is missing, FindChild returns null and the chained call
		// throws.
		Transform listTra = transform.FindChild( "List" );
		
		// Buttons are added in name order, so list index i holds Button(i+1); this index must line
		// up with MENU_TYPES, GENERAL_PARAMS and unlockFlgs.
		for( int i=1; i<=8; i++ ){
			LeftSideMenu2Button bt = listTra.FindChild( "Button"+i ).gameObject.GetComponent<LeftSideMenu2Button>();
			bt.Init();
			buttons.Add( bt );
		}
		
		// A shared dim overlay on the UI panel, faded in and out by the handlers for locked
		// buttons.
		nguiFade = GlobalData.Get().uiPanel.transform.FindChild( "fade" ).GetComponent<UI2DSprite>();
		
		// The order of these assignments must match MENU_TYPES, because each handler reads its own
		// hard-coded index into unlockFlgs and buttons.
		int btIndex = 0;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventCamp;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventBar;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventShop;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventWeaponClaft;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventMonster;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventClassChange;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventJemShop;
		MyEventListener.Get( buttons[ btIndex++ ].gameObject ).onUp = OnButtonEventOther;
		
		// Height left for the column after the top window and bottom margin; the gaps share what
		// the icons leave over, e.g. for a 1920 high screen 1920 - 140 - 40 = 1740, and (1740 - 8
		// * 96) / 7 = about 138.86 between buttons.
		float screnHeight = GlobalData.Get().screenHeight - TOP_WINDOW_HEIGHT - BOT_MARGIN_HEIGHT;
		float margineHeight = ( screnHeight - ( buttons.Count * BUTTON_ICON_HEIGHT ) ) / ( buttons.Count - 1 );
		
		// The first icon's top edge sits 20 below the top window; for a 1920 high screen y = 960 -
		// 140 - 20 = 800.
		Vector3 setPos = new Vector3( 
		                             -5,
		                             ( ( GlobalData.Get().screenHeight / 2 ) - TOP_WINDOW_HEIGHT - 20 ),
		                             -20 );//余白の高さ
		// Each button's centre goes half an icon below the cursor, then the cursor moves down the
		// other half plus one gap; with the numbers above the centres are 752, about 517.14, and
		// so on.
		for( int i=0; i<buttons.Count; i++ ){
			setPos.y -= BUTTON_ICON_HEIGHT_H;
			buttons[i].transform.localPosition = setPos;
			setPos.y -= BUTTON_ICON_HEIGHT_H + margineHeight;
		}

		//解放のリストを作る
		for ( int i=0 ; i<MENU_TYPES.Length ; i++ ) {
			// Every menu starts locked until RefreshUnlock overwrites its flag.
			unlockFlgs.Add(false);
		}
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//開き終わった
		if ( state==State.OPEN ) {
			// When the opening time has run out, the menu rests in WAIT, the only state Close
			// accepts.
			if( waitTime.checkWaitTime() ){
				SetState( State.WAIT );
			}
		}
		else if ( state==State.WAIT )
		{
		}
		//閉じ終わった
		else if ( state==State.CLOSE ) {
			// When the closing time has run out, the menu returns to NON, so Open works again.
			if( waitTime.checkWaitTime() ){
				SetState( State.NON );
			}
		}
		//シーン遷移
		else if ( state == State.TRANSITION_SCENE ) {
			if( waitTime.checkWaitTime() ){
				// Loads the scene stored in transitionSceneName once its wait has finished.
				SceneTransition.LoadLevel( transitionSceneName );
			}
		}
	}
	
	/// <summary>
	/// ステートを変更
	/// </summary>
	/// <param name="nextState">次のステート</param>
	void SetState( State nextState )
	{
		// The old state is finished before the field changes and the new one is started after, so
		// each hook sees the right state.
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// このステートが終了したときに
	/// </summary>
	/// <param name="nextState">次のステート</param>
	void FinishState( State nextState )
	{
		// Every branch is empty, so leaving any state has no side effect.
		if ( state==State.OPEN ) {
			
		}
		else if ( state==State.WAIT ) {
		
		}
		//シーン遷移
		else if ( state == State.TRANSITION_SCENE ) {
		
		}
		else if ( state==State.CLOSE ) {
		}
	}
	/// <summary>
	/// このステートが始まった瞬間
	/// </summary>
	void StartState()
	{
		if ( state==State.OPEN ) {
			// OPEN, CLOSE and TRANSITION_SCENE each get a fresh 0.9 timer, while WAIT gets none
			// and lasts until Close is called.
			waitTime = WaitTimeObject.startTime( 0.9f );
		}
		else if ( state==State.WAIT ) {
		}
		//シーン遷移
		else if ( state == State.TRANSITION_SCENE ) {
			waitTime = WaitTimeObject.startTime( 0.9f );
		}
		else if ( state==State.CLOSE ) {
			waitTime = WaitTimeObject.startTime( 0.9f );
		}
	}



	/// <summary>
	/// 解放の確認を行う
	/// </summary>
	public void RefreshUnlock()
	{
		// Emptied first so that calling this again does not queue the same unlock messages twice.
		unlockViewMessageList.Clear();
		for( int i=0 ; i<MENU_TYPES.Length ; i++ ){
			// A table entry of -1 means the menu has no parameter, which is read as 0 and so goes
			// straight to the unlocked branch below; a stored value of -1 means the menu has not
			// been released yet.
			int unlockGeneralData = ( GENERAL_PARAMS[ i ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ i ] ) ) : 0;

			if ( unlockGeneralData == -1 ) {
				//まだ解放されていない
				unlockFlgs[ i ] = MenuUnlockMasterData.Get.CheckUnlock( MENU_TYPES[ i ] );
				buttons[ i ].SetButtonIconActive( unlockFlgs[ i ] );
				if ( unlockFlgs[ i ] == true ) {
					//解放された
					string unlockMsg = MenuUnlockMasterData.Get.GetUnlockMessage( MENU_TYPES[ i ] );
					// With a message, the icon stays hidden until the message has been shown, and
					// the reveal runs in the callback below.
					if ( !string.IsNullOrEmpty( unlockMsg ) ) {
						//解放メッセージがある
						LeftSideMenu2Button bt = buttons[ i ];
						// A copy per pass, so the callback uses this menu's index and not the loop
						// variable, which the loop shares and moves on.
						int dataIndex = i;
						bt.SetButtonIconActive( false );
						// Storing the unlock and setting the parameter to 0 makes the next refresh
						// take the else branch, so the message is queued only once; the 0 also
						// makes the Calc methods show the NEW badge.
						MenuUnlockPlayData.Get.SetUnlockState( MENU_TYPES[ i ], MenuUnlockPlayData.UnlockState.UNLOCK );
						GeneralParamData.Get.SetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ i ] ), 0 );	//解放済みにする
						// Only the message text is filled in; the title is empty.
						UnlockViewWindow.ViewData viewData = new UnlockViewWindow.ViewData( string.Empty, unlockMsg, null, 0.0f, null, 0.0f );
						// Runs once the unlock window has finished: shows NEW and the icon, plays
						// the press flash, then recalculates the badge.
						viewData.onViewEnd += () => {
							bt.SetButtonNewActive( true );
							bt.SetButtonIconActive( true );
							bt.SetEffectActive();
							CalcNotification( dataIndex );
						};
						viewData.viewEndWaitTime = 1.0f;
						// Not shown here; the caller takes the queue through
						// GetUnlockViewMessageList and empties it with ClearUnlockViewMessageList.
						unlockViewMessageList.Add( viewData );
					}
					else {
						//解放メッセージがない
						buttons[ i ].SetButtonIconActive( true );
						// With no message, the parameter stays -1, so every later refresh asks the
						// master data again, and the icon appears at once.
						CalcNotification( i );
					}
				}
				else {
					//まだ解放されていない
					buttons[ i ].SetButtonIconActive( false );
				}
			}
			else {
				// Any stored value other than -1, or a menu with no parameter, counts as already
				// released.
				unlockFlgs[ i ] = true;
				buttons[ i ].SetButtonIconActive( true );
				CalcNotification( i );
			}
		}
	}
	
	
	/// <summary>
	/// Index follows the MENU_TYPES order; any index outside 0 to 7 matches no case and does
	/// nothing.
	/// </summary>
	private void CalcNotification( int index )
	{
		switch ( index ) {
		//陣営
		case 0:
			CalcCampNotification();
			break;
			
		//酒場
		case 1:
			CalcBarNotification();
			break;
			
		//ショップ
		case 2:
			CalcShopNotification();
			break;
			
		//武器鍛冶
		case 3:
			CalcWeaponClaftNotification();
			break;
			
		//モンスター
		case 4:
			CalcMonstarNotification();
			break;
			
		//クラスチェンジ
		case 5:
			CalcClassChangeNotification();
			break;
			
		//宝石ショップ
		case 6:
			CalcJemShopNotification();
			break;
			
		//その他
		case 7:
			CalcOtherNotification();
			break;
		}
	}
	
	
	/// <summary>
	/// 陣営の未通知件数の計算
	/// </summary>
	private void CalcCampNotification()
	{
		// Every Calc method follows this pattern: a locked menu passes -1, which hides the digits,
		// and a stored parameter of 0 (just released) shows NEW. Otherwise the count is passed, or
		// -1 when it is zero.
		int buttonIndex = 0;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			// The fallback here is 1 rather than the 0 used in RefreshUnlock, so a menu without a
			// parameter never takes the NEW branch.
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				//現在は陣営のメニューを洗練するものはない
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				}
				else {
					// The sum for this menu never changes from 0, so once released the camp button
					// shows no number.
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// 酒屋の未通知件数の計算
	/// </summary>
	private void CalcBarNotification()
	{
		int buttonIndex = 1;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			//receiveして受け取るのを待っているページ
			sum += QuestSubMasterData.Get.GetOpenQuestNum();
			
			//クエスト配達はここでしか見ない
			if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.BAR_QUEST_DELIVERY ) ){
				sum += QuestDeliveryMasterData.Get.GetCanDeliveryNum();
			}
			
			
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				// E.g. 3 open quests and 2 possible deliveries give 5; the button caps anything
				// above 10 at its last digit sprite.
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// ショップの未通知件数の計算
	/// </summary>
	private void CalcShopNotification()
	{
		int buttonIndex = 2;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// 武器鍛冶の未通知数
	/// </summary>
	private void CalcWeaponClaftNotification()
	{
		int buttonIndex = 3;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
				
				//前作は他のメニュー画面に遷移しなかったら気がつかなかったので
				//ここでは計算だけ行い、通知は行わない
				if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.WEAPON_CLAFT ) ){
					WeaponStrengthMasterData.Get.GetCanStrengthCount();
				}
			}
			else {
				//武器修理 前はエルマと一緒だったがメニューが増えるので歯車だけで他のメニューに飛んだり
				//しないと報告できないだろうか、レベル上げのページを開いたときにカウントしたときに変化したら
				//通知する方向性で
				if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.WEAPON_REPAIR ) ){
					// Repair and strengthening are added together, each only if its sub-menu is
					// unlocked.
					sum += UserLegionData.Get().GetUseCountZeroWeaponNum();
				}
				if( MenuUnlockMasterData.Get.CheckUnlock( MenuUnlockMasterData.MenuType.WEAPON_CLAFT ) ){
					sum += WeaponStrengthMasterData.Get.GetCanStrengthCount();
				}
				
				
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// モンスターの未通知件数の計算
	/// </summary>
	private void CalcMonstarNotification()
	{
		int buttonIndex = 4;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				//------------
				//機密情報(ネットワーク情報)の件数
				List<BigNewsMasterData.Data> bigNewsList = BigNewsMasterData.Get.GetOpenBigNewsList();
				// Adds one for each open news entry whose read flag is still false.
				foreach( BigNewsMasterData.Data wThis in bigNewsList ){
					if( BigNewsMasterData.Get.CheckReadFlg( wThis.id ) == false ){
						sum ++;
					}
				}
				
				//------------
				//ペット宝石を持っているならカウントする
				sum += UserLegionData.Get().getHaveItemCounter( 2, 13 );
				
				// The number is the unread news count plus the result of the item count call
				// above.
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// クラスチェンジの未通知件数の計算
	/// </summary>
	private void CalcClassChangeNotification()
	{
		int buttonIndex = 5;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// 宝石ショップの未通知件数の計算
	/// </summary>
	private void CalcJemShopNotification()
	{
		int buttonIndex = 6;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			int sum = 0;
			
			int unlockGeneralData = ( GENERAL_PARAMS[ buttonIndex ] != -1 ) ? GeneralParamData.Get.GetParam( (GeneralParamData.ParamKey)( GENERAL_PARAMS[ buttonIndex ] ) ) : 1;
			if ( unlockGeneralData == 0 ) {
				//解放してない場合
				buttons[ buttonIndex ].SetButtonNewActive( true );
			}
			else {
				//現在宝石のメニューを洗練するものはない
				if ( sum > 0 ) {
					buttons[ buttonIndex ].SetButtonNumber( sum );
				} else {
					buttons[ buttonIndex ].SetButtonNumber( -1 );
				}
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}
	
	
	/// <summary>
	/// その他の未通知件数の計算
	/// </summary>
	private void CalcOtherNotification()
	{
		int buttonIndex = 7;
		if ( unlockFlgs[ buttonIndex ] == true ) {
			// This menu has no general parameter and no NEW branch; its badge is just the number
			// of unread messages.
			int sum = 0;
			
			//メッセージ
			sum += UserMessageData.Get().getUnreadMessageList().Count;
			
			if ( sum > 0 ) {
				buttons[ buttonIndex ].SetButtonNumber( sum );
			}
			else {
				buttons[ buttonIndex ].SetButtonNumber( -1 );
			}
		}
		else
		{
			buttons[ buttonIndex ].SetButtonNumber( -1 );
		}
	}



	
	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// Calls made while the menu is moving or already open are ignored.
		if ( state == State.NON ) {
			SetState( State.OPEN );
		}
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Only an open and resting menu can start closing; a press during OPEN is dropped, not
		// queued.
		if ( state == State.WAIT ) {
			SetState( State.CLOSE );
		}
	}
	
	/// <summary>
	/// 解放されたメッセージリスト
	/// </summary>
	public List<UnlockViewWindow.ViewData> GetUnlockViewMessageList()
	{
		// Hands out the field itself, so a later Clear or RefreshUnlock empties the list the
		// caller holds.
		return unlockViewMessageList;
	}
	
	/// <summary>
	/// 解放されたメッセージリストを消去
	/// </summary>
	public void ClearUnlockViewMessageList()
	{
		unlockViewMessageList.Clear();
	}
	
	
	/// <summary>
	/// The offset is relative to the position worked out in Init; called before Init, it is taken
	/// from Vector3.zero.
	/// </summary>
	public void SetOffestPos( Vector3 pos )
	{
		transform.localPosition = pos + initPos;
	}


	/// <summary>
	/// 陣営ボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventCamp(GameObject _go)
	{
		// Every press handler follows this flow with its own index and scene name: unlocked sends
		// the scene name and flashes the button, and locked plays a sound and shows the lock
		// message over a dimmed screen.
		int menuIndex = 0;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneCamp" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			// The text comes from the master data for this button's menu type.
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );

			// Fades the overlay to 0.7 over 0.1 to dim the menu behind the message.
			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			// The window is created under the shared UI panel, not under the menu.
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			// The dim is lifted only when the window reports it has finished, so it covers the
			// whole time the message is up.
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}

	/// <summary>
	/// 酒屋ボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventBar( GameObject _go )
	{
		// Index 1 ties this handler to BAR and to Button2.
		int menuIndex = 1;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneBar" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );

			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// ショップボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventShop( GameObject _go )
	{
		// Index 2 ties this handler to SHOP and to Button3.
		int menuIndex = 2;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneShop" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );

			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// 武器鍛冶ボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventWeaponClaft( GameObject _go )
	{
		// Index 3 ties this handler to WEAPON and to Button4; the scene name is spelled as the
		// scene is named.
		int menuIndex = 3;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneWeaponClaft" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );
			
			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// モンスターボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventMonster( GameObject _go )
	{
		// Index 4 ties this handler to MONSTER and to Button5.
		int menuIndex = 4;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneMonster" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );

			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// クラスチェンジを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventClassChange( GameObject _go )
	{
		// Index 5 ties this handler to CLASS_CHANGE and to Button6.
		int menuIndex = 5;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneClassChange" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );
			
			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// 宝石ショップボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventJemShop( GameObject _go )
	{
		// Index 6 ties this handler to JEM_SHOP and to Button7.
		int menuIndex = 6;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、シーン遷移を行う
			if ( listner != null ) {
				listner.OnEventSceneChange( "SceneJemShop" );
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );

			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// その他ボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventOther( GameObject _go )
	{
		// Index 7 ties this handler to OTHER and to Button8; this button has no general parameter,
		// so RefreshUnlock always marks it unlocked.
		int menuIndex = 7;
		if ( unlockFlgs[ menuIndex ] == true ) {
			//解放されているなら、その他のウィンドウを開く
			if ( listner != null ) {
				// Unlike the other buttons, this one asks the listener for a window instead of a
				// scene.
				listner.OnEventOpenOtherWindow();
			}
			buttons[ menuIndex ].SetEffectActive();
		}
		else
		{
			//解放されていないなら、ロックされている旨を出力する
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0 );
			}
			string lockMsg = MenuUnlockMasterData.Get.GetLockMessage( MENU_TYPES[ menuIndex ] );
			
			MyTween.Add(
				nguiFade.gameObject,
				0.1f, 0,
				MyTween.Loop.ONCE
				).FadeUIWidget( 0.7f );
			
			MessageWindow window = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, lockMsg, 220, true );
			window.onFinish += () => {
				MyTween.Add(
					nguiFade.gameObject,
					0.1f, 0,
					MyTween.Loop.ONCE
					).FadeUIWidget( 0f );
			};
		}
	}
	
	/// <summary>
	/// 何もしないボタンを押した時のコールバック
	/// </summary>
	/// <param name="_go">押されたボタン</param>
	void OnButtonEventDebugNoneJump( GameObject _go )
	{
		
	}
	



	//---------------------------------------------------
	//変数
	
	private UI2DSprite nguiFade = null;
	
	//メニューの種類 上から順に
	private MenuUnlockMasterData.MenuType[] MENU_TYPES = new MenuUnlockMasterData.MenuType[]
	{
		MenuUnlockMasterData.MenuType.CAMP,
		MenuUnlockMasterData.MenuType.BAR,
		MenuUnlockMasterData.MenuType.SHOP,
		MenuUnlockMasterData.MenuType.WEAPON,
		MenuUnlockMasterData.MenuType.MONSTER,
		MenuUnlockMasterData.MenuType.CLASS_CHANGE,
		MenuUnlockMasterData.MenuType.JEM_SHOP,
		MenuUnlockMasterData.MenuType.OTHER
	};
	//解放されているかの情報を取るparam 上から順に
	private int[] GENERAL_PARAMS = new int[]
	{
		(int)GeneralParamData.ParamKey.UNLOCK_CAMP,
		(int)GeneralParamData.ParamKey.UNLOCK_BAR,
		(int)GeneralParamData.ParamKey.UNLOCK_SHOP,
		(int)GeneralParamData.ParamKey.UNLOCK_WEAPON,
		(int)GeneralParamData.ParamKey.UNLOCK_MONSTER,
		(int)GeneralParamData.ParamKey.UNLOCK_CLASS_CHANGE,
		(int)GeneralParamData.ParamKey.UNLOCK_JEM_SHOP,
		-1
	};

	//ボタン
	private List<LeftSideMenu2Button> buttons = new List<LeftSideMenu2Button>();
	
	private string transitionSceneName = string.Empty;

	//解放されたメニューリスト
	private List<bool> unlockFlgs = new List<bool>();
	//解放されたメニューのメッセージリスト
	private List<UnlockViewWindow.ViewData> unlockViewMessageList = new List<UnlockViewWindow.ViewData>();
	
	/// <summary>
	/// Set in Init from the scene position with x replaced; SetOffestPos adds offsets to it.
	/// </summary>
	private Vector3 initPos = Vector3.zero;
	/// <summary>
	/// Half the panel's width, doubled in Init to get the full width.
	/// </summary>
	private const int WINDOW_WIDTH_H = 104;	//半分の横幅
	private const int TOP_WINDOW_HEIGHT = 140;	//上の幅
	private const int BOT_MARGIN_HEIGHT = 40;//下の幅
	private const int BUTTON_ICON_HEIGHT = 96;//アイコンと名前画像までの高さ
	/// <summary>
	/// Must stay half of BUTTON_ICON_HEIGHT, because the layout loop subtracts it twice per button
	/// while the gap sum uses the full height.
	/// </summary>
	private const int BUTTON_ICON_HEIGHT_H = 48;//アイコンと名前画像までの高さの半分
}

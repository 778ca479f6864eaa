/*
 * Drives a class-change screen for one unit: it shows the current class and up to two higher
 * classes, lets the player inspect one, confirms the change, applies it locally, sends a request
 * through a ConnectObject and plays an animation. Update polls the active state each frame, and
 * SetState runs FinishState for the old state, switches, then StartState for the new one, so each
 * state's setup and teardown sit in those two methods. Init must run first, and SetSelectUnitData
 * (plus SetWeapon for the animation) must come before Open. Taps reach the screen through
 * MyEventListener callbacks that only act in particular states, and isFinish turns true once the
 * state returns to NON.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClassChangeWindow2 : MonoBehaviour
{
	/// <summary>
	/// NON is the idle state checked by isFinish; the CLASS_CHANGE_MESSAGE state is only entered
	/// from the debug button.
	/// </summary>
	private enum State {
		NON = 0,
		OPEN,
		WAIT,
		CLASS_CHANGE_CONFIRM,
		CLASS_CHANGE_CONNECT,
		CLASS_CHANGE_CONNECT_ERROR,
		CLASS_CHANGE_ANIMETION,
		CLASS_CHANGE_MESSAGE,
		CLASS_CHANGE_DETAIL_INFO,
		CLASS_CHANGE_DETAIL_INFO_BACK,
		CLOSE
	}
	
	/// <summary>
	/// Enabled by FadeIn and disabled only when FadeOut's tween finishes, so it stays active for
	/// the whole fade.
	/// </summary>
	public GameObject		touchArea;
	public UI2DSprite 		nguiFade;
	public ClassChangeAnimeWindow	animeWindow;
	public UserStatusWindow2		userStatusWindow2;
	
	private ClassChangeCharacterWindow	charWindow;
	private ClassChangeJobWindow		nowJobWindow;
	
	private ClassChangeJobWindow		nextJob1Window;
	private ClassChangeJobWindow		nextJob2Window;
	private ClassChangeInfo				changeInfo;
	
	/// <summary>
	/// Detail view opened when a next-class window is tapped; it is closed when DETAIL_INFO ends or
	/// when the confirm dialog closes.
	/// </summary>
	private ClassChangeJobWindow		detailWindow;
	private ClassChangeCharacterWindow	charWindow_2;
	private ClassInfoWindow				classInfoWindow;
	
	private State 					state = State.NON;
	private WaitTimeObject 			waitTime;
	private ConnectObject			connectObject;
	private UnitData				selectUnitData;
	/// <summary>
	/// Index into highClassList of the chosen class (0 or 1); -1 means none is chosen, and it is
	/// reset after a cancel and after the animation.
	/// </summary>
	private int						classChangeIndex = -1;
	
	private SelectWindow			selectWindow;
	/// <summary>
	/// Armed when CLASS_CHANGE_CONFIRM starts so the detail windows are closed only once when the
	/// dialog closes.
	/// </summary>
	private bool					selectWindowCloseFlag;
	private MessageWindow			messageWindow;
	
	/// <summary>
	/// Higher classes for the unit's current class; availables has room for two entries, matching
	/// the two next-class windows.
	/// </summary>
	private List<ClassChangeMasterData.Data>	highClassList;
	private bool[]								availables;
	
	/// <summary>
	/// Weapon data set by SetWeapon and handed to animeWindow; the _1 pair goes with index 0 and
	/// the _2 pair with any other index.
	/// </summary>
	private int			oldClassWeaponType;
	private string		oldClassWeaponSpriteId;
	private int			newClassWeaponType_1;
	private string		newClassWeaponSpriteId_1;
	private int			newClassWeaponType_2;
	private string		newClassWeaponSpriteId_2;
	
	private CommonButton		debugButton;
	/// <summary>
	/// Holds the buttons created in WAIT and DETAIL_INFO; they are cancelled and the list cleared
	/// when those states end.
	/// </summary>
	private List<CommonButton> buttonList = new List<CommonButton>();
	
	
	/// <summary>
	/// Each named child must exist under this transform, or the chained FindChild call throws. The
	/// onUp handlers attached here make taps on the two next-class windows open their detail view.
	/// </summary>
	public void Init()
	{
		charWindow = transform.FindChild( "ClassChangeCharacterWindow" ).gameObject.GetComponent<ClassChangeCharacterWindow>();
		nowJobWindow = transform.FindChild( "ChangePrevWindow" ).gameObject.GetComponent<ClassChangeJobWindow>();
		nextJob1Window = transform.FindChild( "ChangeNext1Window" ).gameObject.GetComponent<ClassChangeJobWindow>();
		nextJob2Window = transform.FindChild( "ChangeNext2Window" ).gameObject.GetComponent<ClassChangeJobWindow>();
		changeInfo = transform.FindChild("ClassChangeInfo").gameObject.GetComponent<ClassChangeInfo>();
		
		detailWindow = transform.FindChild( "ClassChangeJobDetailWindow" ).gameObject.GetComponent<ClassChangeJobWindow>();
		charWindow_2 = transform.FindChild( "ClassChangeCharacterWindow_2" ).gameObject.GetComponent<ClassChangeCharacterWindow>();
		classInfoWindow = transform.FindChild( "ClassInfoWindow" ).gameObject.GetComponent<ClassInfoWindow>();
		
		charWindow.Init();
		nowJobWindow.Init();
		nextJob1Window.Init();
		nextJob2Window.Init();
		changeInfo.Init();
		animeWindow.Init();
		
		detailWindow.Init();
		charWindow_2.Init();
		classInfoWindow.Init();
		
		MyEventListener.Get( nextJob1Window.GetWindowObj()).onUp = OnWindowClassA;
		MyEventListener.Get( nextJob2Window.GetWindowObj()).onUp = OnWindowClassB;
		
		state = State.NON;
	}
	
	/// <summary>
	/// Waits on timers, dialogs, the connection or the animation for the current state; WAIT and
	/// DETAIL_INFO only react to button callbacks.
	/// </summary>
	private void Update ()
	{
		if( state == State.OPEN ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
		}else if( state == State.WAIT ) {
			
		}else if( state == State.CLASS_CHANGE_CONFIRM ) {
			// Button 0 confirms and moves to CONNECT. Any other button brings the main windows
			// back, clears the chosen index and returns to WAIT.
			if( selectWindow.checkFinish() && classChangeIndex >= 0 ) {
				if( selectWindow.getSelectButton() == 0 ) {
					SetState( State.CLASS_CHANGE_CONNECT );
				}else{
					setActiveWindows(true);
					classChangeIndex = -1;
					FadeOut();
					SetState( State.WAIT );
				}
			}
			// Closes the detail windows when the dialog closes; the flag keeps this from
			// repeating.
			if( selectWindow.checkClose() && selectWindowCloseFlag ) {
				selectWindowCloseFlag = false;
				detailWindow.Close();
				charWindow_2.Close();
				classInfoWindow.Close();
			}
		}else if( state == State.CLASS_CHANGE_CONNECT ) {
			if( connectObject.checkFinish() ) {
				// A connect result of 0 means a reply arrived. A result state of 1 keeps the local
				// edits made in StartState by saving them, while any other value reloads stored
				// data instead and returns to the list.
				if( connectObject.getConnectResult() == 0 ) {
					if( connectObject.getResultState() == 1 ) {
						UserLegionData.Get().Save();
						SetState( State.CLASS_CHANGE_ANIMETION );
					}else{
						UserLegionData.Get().Load();
						setActiveWindows(true);
						userStatusWindow2.UpdateText();
						FadeOut();
						SetState( State.WAIT );
					}
				}else if( connectObject.getConnectResult() == 1 ) {
					SetState( State.CLASS_CHANGE_CONNECT_ERROR );
				}
			}
		}else if( state == State.CLASS_CHANGE_CONNECT_ERROR ) {
			// Once the error message is dismissed, the scene changes to the title scene; the state
			// is not changed.
			if( messageWindow.checkFinish() ) {
				SceneTransition.LoadLevel("SceneTitle");
			}
		}else if( state == State.CLASS_CHANGE_ANIMETION ) {
			// Leaving this state through SetState runs FinishState, which clears the index and
			// rebuilds the windows for the unit's new class.
			if( animeWindow.isFinish() ) {
				GlobalData.Get().soundManager.playBgm(SoundManager.BGM_TEMPLE,false);
				userStatusWindow2.UpdateText();
				FadeOut();
				SetState(State.CLOSE);
			}
		}else if( state == State.CLASS_CHANGE_MESSAGE ) {
			if( messageWindow.checkFinish() ) {
				FadeOut();
				SetState( State.WAIT );
			}
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO ) {
			
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO_BACK ) {
			// Gives the child windows closed when DETAIL_INFO ended 0.3s before WAIT resumes.
			if( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
		}else if( state == State.CLOSE ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.NON );
			}
		}
	}
	
	/// <summary>
	/// The order matters: FinishState must still see the old state in the field, and StartState
	/// must see the new one.
	/// </summary>
	private void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	private void FinishState( State nextState )
	{
		if( state == State.OPEN ) {
			
		}else if( state == State.WAIT ) {
			// Cancels the back button, and in debug builds the debug button, so neither remains
			// after WAIT ends.
			for( int i = 0 ; i < buttonList.Count ; i++ ) {
				buttonList[ i ].Cancel();
			}
			buttonList.Clear();
			
			if( UnityEngine.Debug.isDebugBuild ) {
				if( debugButton != null ) {
					debugButton.Cancel();
					debugButton = null;
				}
			}
		}else if( state == State.CLASS_CHANGE_CONFIRM ) {
			
		}else if( state == State.CLASS_CHANGE_CONNECT ) {
			
		}else if( state == State.CLASS_CHANGE_CONNECT_ERROR ) {
			
		}else if( state == State.CLASS_CHANGE_ANIMETION ) {
			// The unit's classId was changed during CONNECT, so SetData now lists the higher
			// classes of the new class and reopens the windows.
			classChangeIndex = -1;
			SetData();
		}else if( state == State.CLOSE ) {
			// Clearing the unit makes Open ignore further calls until SetSelectUnitData is called
			// again.
			selectUnitData = null;
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO ) {
			// Tears down the detail view, its back button and the shortage message created in
			// OnWindowClassA or OnWindowClassB.
			detailWindow.Close();
			charWindow_2.Close();
			classInfoWindow.Close();
			for( int i = 0 ; i < buttonList.Count ; i++ ) {
				buttonList[ i ].Cancel();
			}
			buttonList.Clear();
			
			if( messageWindow != null ) {
				messageWindow.close();
				messageWindow = null;
			}
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO_BACK ) {
			// Shows the main windows again after DETAIL_INFO hid them.
			setActiveWindows(true);
		}
	}
	
	private void StartState()
	{
		if( state == State.OPEN ) {
			
			// Fills and opens the child windows, then waits 0.5s before accepting input in WAIT.
			SetData();
			waitTime = WaitTimeObject.startTime( (float)0.5f );
		}else if( state == State.WAIT ) {
			CommonButton	button;
			float			delay = 0f;
			
			button = CommonButton.CreateObject( gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y );
			MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonBack;
			button.Open( delay );
			buttonList.Add( button );
			delay += 0.1f;
			
			if( UnityEngine.Debug.isDebugBuild ) {
				// The debug button appears only in debug builds whose post URL flag is not the
				// release value.
				if( DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE ) {
					debugButton = CommonButton.CreateObject( gameObject, "デバッグ", 170, DefineData.BACK_BUTTON_POS_2.y, true );
					MyEventListener.Get( debugButton.buttonSp.gameObject ).onUp = OnButtonEventDebugAnimetion;
					debugButton.Open( 0 );
				}
			}
		}else if( state == State.CLASS_CHANGE_CONFIRM ) {
			selectWindowCloseFlag = true;
			setActiveWindows(false);
		}else if( state == State.CLASS_CHANGE_CONNECT ) {
			// Applies the change locally before the request is sent. An itemType of 0 means no
			// item is needed; otherwise the first stack with matching type and id loses one, so a
			// stack of 3 becomes 2 and a stack of 1 is deleted from storage.
			if( highClassList[classChangeIndex].itemType != 0 ) {
				List<ItemData> storageItemList = UserLegionData.Get().getStorageItemList();
				for( int i = 0 ; i < storageItemList.Count ; i ++ ) {
					if( storageItemList[i].type == highClassList[classChangeIndex].itemType ) {
						if( storageItemList[i].id == highClassList[classChangeIndex].itemId ) {
							if( storageItemList[i].number <= 1 ) {
								UserLegionData.Get().deleteStorageItem( i );
							}else{
								storageItemList[i].number--;
							}
							break;
						}
					}
				}
			}
			
			// The price is taken from money on hand without a check here; availability was already
			// checked in SetData.
			UserLegionData.Get().payMoneyHand(highClassList[classChangeIndex].price);
			
			// The history entry records the old level and class, so it must come before the level
			// reset and SetClassData. The unit then restarts at level 1 with 0 exp.
			selectUnitData.addClassChangeHistory(selectUnitData.level.Value,selectUnitData.classId.Value);
			selectUnitData.level.Value	= 1;
			selectUnitData.exp.Value	= 0;
			selectUnitData.SetClassData( highClassList[classChangeIndex].highClassId );
			selectUnitData.initParam( selectUnitData.level.Value, false );
			
			// A nonzero result from the weapon limit check clears the equip index to -1.
			if( selectUnitData.checkClassWeaponLimit( selectUnitData.equipItemIndex ) != 0 ) {
				selectUnitData.equipItemIndex = -1;
			}
			
			// Request parameters describing the change; the before and after class ids come from
			// the master row, not from the unit.
			Dictionary<string,object> dic = new Dictionary<string, object>();
			dic.Add("data_id",selectUnitData.dataId);
			
			dic.Add("unit_id",selectUnitData.unitId.Value);
			dic.Add("before_class_id",highClassList[classChangeIndex].classId);
			dic.Add("after_class_id",highClassList[classChangeIndex].highClassId);
			dic.Add("used_item_type",highClassList[classChangeIndex].itemType);
			dic.Add("used_item_id",highClassList[classChangeIndex].itemId);
			dic.Add("price",highClassList[classChangeIndex].price);
			dic.Add("need_level",highClassList[classChangeIndex].needLevel);
			
			// Update polls this object in CLASS_CHANGE_CONNECT until it finishes.
			connectObject = ConnectObject.createObject( gameObject, 43 , null, null, false );
			connectObject.dicSendParam = dic;
		}else if( state == State.CLASS_CHANGE_CONNECT_ERROR ) {
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "通信エラーが発生したので\nタイトルへ戻ります", MessageWindow.getHeight( 2 ), true );
		}else if( state == State.CLASS_CHANGE_ANIMETION ) {
			GlobalData.Get().soundManager.playBgm(SoundManager.BGM_CEDRIC_THEATER,false);
			// Index 0 uses the first new-weapon pair and any other index uses the second.
			if(classChangeIndex == 0){
				animeWindow.SetWeapon( oldClassWeaponType, oldClassWeaponSpriteId, newClassWeaponType_1, newClassWeaponSpriteId_1);
			}else{
				animeWindow.SetWeapon( oldClassWeaponType, oldClassWeaponSpriteId, newClassWeaponType_2, newClassWeaponSpriteId_2);
			}
			animeWindow.SetStart( highClassList[classChangeIndex].classId, highClassList[classChangeIndex].highClassId, selectUnitData.charaId, selectUnitData.name );
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO ) {
			CommonButton	button;
			float			delay = 0f;
			
			button = CommonButton.CreateObject( gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y );
			MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnButtonBack;
			button.Open( delay );
			buttonList.Add( button );
			
			// Hides the main windows while the detail view and its back button are shown;
			// OnButtonBack then moves to DETAIL_INFO_BACK.
			setActiveWindows(false);
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO_BACK ) {
			waitTime = WaitTimeObject.startTime( (float)0.3f );
		}else if( state == State.CLOSE ) {
			// Closes the main child windows and waits 0.4s before returning to NON.
			charWindow.Close();
			nowJobWindow.Close();
			nextJob1Window.Close();
			nextJob2Window.Close();
			changeInfo.Close();
			waitTime = WaitTimeObject.startTime( (float)0.4f );
		}
	}
	
	/// <summary>
	/// Loads the higher classes for the unit's current class, works out whether each one is
	/// available, fills every child window and opens it. OPEN calls this, and so does the end of
	/// the animation.
	/// </summary>
	private void SetData()
	{
		int classId = selectUnitData.classId.Value;
		highClassList = ClassChangeMasterData.Instance.GetHighClassList( classId );
		availables = new bool[2];
		for( int i = 0 ; i < highClassList.Count ; i++ ) {
			ClassChangeMasterData.Data highClass = highClassList[ i ];
			availables[ i ] = ClassChangeMasterData.IsAvailableClassChange( highClass, selectUnitData );
		}
		
		charWindow.SetData( selectUnitData );
		
		string		itemName = string.Empty;
		bool		okItemFlg = false;
		string		needMoney = string.Empty;
		bool		okMoneyFlg = false;
		
		// The current class window shows dashes in place of requirements.
		nowJobWindow.SetClassChangeData( selectUnitData, selectUnitData.classId.Value, false, "-", true, "-", true, "-", true );

		if( highClassList.Count > 0 ) {
			// An itemType of 2 reads the name from item master data and 1 from weapon master data;
			// any other type leaves the name empty. The level flag is true when level >=
			// needLevel, so level 20 against a need of 20 passes.
			if ( highClassList[0].itemType == 2 ){
				itemName = ItemMasterData.Get(highClassList[0].itemId).name;
			}else if ( highClassList[0].itemType == 1 ){
				itemName = WeaponMasterData.Get(highClassList[0].itemId).name;
			}
			okItemFlg = ClassChangeMasterData.CheckHasItemStorage(highClassList[0].itemType,highClassList[0].itemId);
			needMoney = "" + highClassList[0].price;
			okMoneyFlg = (highClassList[0].price <= UserLegionData.Get().getMoneyHand());
			nextJob1Window.SetClassChangeData( selectUnitData, highClassList[0].highClassId, availables[0], highClassList[0].needLevel.ToString(), (selectUnitData.level.Value >= highClassList[0].needLevel), itemName, okItemFlg, needMoney, okMoneyFlg );
		}else{
			// With no higher class, the window is filled with a null unit and class id -1.
			nextJob1Window.SetClassChangeData( null, -1, false, string.Empty, false, string.Empty, false, string.Empty, false );
		}
		
		// Only the item values are reset here; the money values are overwritten when a second
		// class exists and are unused otherwise.
		itemName = string.Empty;
		okItemFlg = false;
		
		if( highClassList.Count > 1 ) {
			if ( highClassList[1].itemType == 2 ){
				itemName = ItemMasterData.Get(highClassList[1].itemId).name;
			}else if ( highClassList[1].itemType == 1 ){
				itemName = WeaponMasterData.Get(highClassList[1].itemId).name;
			}
			okItemFlg = ClassChangeMasterData.CheckHasItemStorage(highClassList[1].itemType,highClassList[1].itemId);
			needMoney = "" + highClassList[1].price;
			okMoneyFlg = (highClassList[1].price <= UserLegionData.Get().getMoneyHand());
			nextJob2Window.SetClassChangeData( selectUnitData, highClassList[1].highClassId, availables[1], highClassList[1].needLevel.ToString(), (selectUnitData.level.Value >= highClassList[1].needLevel), itemName, okItemFlg, needMoney, okMoneyFlg );
		}else{
			nextJob2Window.SetClassChangeData( null, -1, false, string.Empty, false, string.Empty, false, string.Empty, false );
		}
		
		changeInfo.SetData( availables[0], availables[1] );
		
		charWindow.Open();
		nowJobWindow.Open();
		nextJob1Window.Open();
		nextJob2Window.Open();
		changeInfo.Open();
	}
	
	public void SetSelectUnitData( UnitData selectUnitData )
	{
		this.selectUnitData = selectUnitData;
	}
	/// <summary>
	/// Must be called before the animation starts; the two new pairs line up with indices 0 and 1
	/// of highClassList.
	/// </summary>
	public void SetWeapon( int _oldClassWeaponType, string _oldClassWeaponSpriteId,
	                      int _newClassWeaponType_1, string _newClassWeaponSpriteId_1,
	                      int _newClassWeaponType_2, string _newClassWeaponSpriteId_2)
	{
		oldClassWeaponType = _oldClassWeaponType;
		oldClassWeaponSpriteId = _oldClassWeaponSpriteId;
		
		newClassWeaponType_1 = _newClassWeaponType_1;
		newClassWeaponSpriteId_1 = _newClassWeaponSpriteId_1;
		
		newClassWeaponType_2 = _newClassWeaponType_2;
		newClassWeaponSpriteId_2 = _newClassWeaponSpriteId_2;
	}
	
	/// <summary>
	/// Turns on the touch area and tweens the fade sprite to 0.7.
	/// </summary>
	private void FadeIn()
	{
		touchArea.SetActive(true);
		MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 0.7f );
	}
	
	/// <summary>
	/// Tweens the fade sprite to 0 and turns off the touch area only when the tween finishes.
	/// </summary>
	private void FadeOut()
	{
		MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 0.0f );
		tween.OnFinish+= delegate() {
			touchArea.SetActive(false);
		};
	}
	
	public bool isFinish()
	{
		return ( state == State.NON );
	}

	/// <summary>
	/// Ignored while no unit is set.
	/// </summary>
	public void Open()
	{
		if( selectUnitData != null ) {
			SetState( State.OPEN );
		}
	}

	/// <summary>
	/// Can be called from any state; SetState runs the current state's teardown first.
	/// </summary>
	public void Close()
	{
		SetState( State.CLOSE );
	}

	/// <summary>
	/// Toggles both the text and the objects of the main windows so the labels are shown or hidden
	/// along with them.
	/// </summary>
	private void setActiveWindows( bool _active )
	{
		nowJobWindow.SetTextActive( _active );
		nextJob1Window.SetTextActive( _active );
		nextJob2Window.SetTextActive( _active );
		charWindow.SetTextActive( _active );
		
		nowJobWindow.gameObject.SetActive(_active);
		nextJob1Window.gameObject.SetActive(_active);
		nextJob2Window.gameObject.SetActive(_active);
		charWindow.gameObject.SetActive(_active);
		
		changeInfo.gameObject.SetActive(_active);
	}
	
	/// <summary>
	/// Back acts only in WAIT, where it closes the screen, and in DETAIL_INFO, where it returns to
	/// the list; other states just play the sound.
	/// </summary>
	private void OnButtonBack( GameObject go )
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
		
		if( state == State.WAIT ) {
			Close();
		}else if( state == State.CLASS_CHANGE_DETAIL_INFO ) {
			SetState( State.CLASS_CHANGE_DETAIL_INFO_BACK );
		}
	}
	
	/// <summary>
	/// Acts only in WAIT. It copies the first next-class window's data into the detail view and
	/// shows the level change, for example "Lv 35 ⇒ Lv 1". If the class is available it opens a
	/// confirm dialog and moves to CLASS_CHANGE_CONFIRM; otherwise it shows one shortage message
	/// and moves to CLASS_CHANGE_DETAIL_INFO.
	/// </summary>
	private void OnWindowClassA( GameObject _go )
	{
		if( state == State.WAIT ){
			detailWindow.SetClassChangeData( nextJob1Window.getUnitData(),  nextJob1Window.getClassId(),  availables[0],  nextJob1Window.getNeedLevel(),  nextJob1Window.getOkLevelFlg(),  nextJob1Window.getItemName(),  nextJob1Window.getOkItemFlg(),  nextJob1Window.getNeedMoney(),  nextJob1Window.getOkMoneyFlg() );
			detailWindow.Open();

			ClassMasterData.Data classData = ClassMasterData.Get( nextJob1Window.getClassId() );
			charWindow_2.SetData( selectUnitData.charaId, selectUnitData.name, "Lv " + selectUnitData.level.Value + " ⇒ Lv 1", string.Empty );
			charWindow_2.Open();
			
			// The class info text uses '@' as a line break.
			classInfoWindow.setData( classData.info.Replace('@','\n') );
			classInfoWindow.Open();
			if( availables[0] ){
				classChangeIndex = 0;
				ClassMasterData.Data highClass = ClassMasterData.Get( highClassList[classChangeIndex].highClassId );
				
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,highClass.name + "に転職しますか？\n※レベルは１になります",SelectWindow.getHeight(2),true);
				selectWindow.setY(-310);
				SetState(State.CLASS_CHANGE_CONFIRM);
			}else{
				// Conditions are checked in the order level, then item; any other failure shows
				// the money message.
				if( !nextJob1Window.getOkLevelFlg() ) {
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\nレベルが足りません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}else if( !nextJob1Window.getOkItemFlg() ) {
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\nアイテムがありません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}else{
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\n銀貨が足りません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}
				// The message stays up until DETAIL_INFO's teardown closes it.
				SetState( State.CLASS_CHANGE_DETAIL_INFO );
			}
		}
	}
	
	/// <summary>
	/// Same flow as OnWindowClassA but for the second window, using index 1 and availables[1].
	/// </summary>
	private void OnWindowClassB( GameObject _go )
	{
		if( state == State.WAIT ){
			detailWindow.SetClassChangeData( nextJob2Window.getUnitData(),  nextJob2Window.getClassId(),  availables[1],  nextJob2Window.getNeedLevel(),  nextJob2Window.getOkLevelFlg(),  nextJob2Window.getItemName(),  nextJob2Window.getOkItemFlg(),  nextJob2Window.getNeedMoney(),  nextJob2Window.getOkMoneyFlg() );
			detailWindow.Open();

			ClassMasterData.Data classData = ClassMasterData.Get( nextJob2Window.getClassId() );
			charWindow_2.SetData( selectUnitData.charaId, selectUnitData.name, "Lv " + selectUnitData.level.Value + " ⇒ Lv 1", string.Empty );
			charWindow_2.Open();
			
			
			
			classInfoWindow.setData( classData.info.Replace('@','\n') );
			classInfoWindow.Open();
			
			if( availables[1] ){
				classChangeIndex = 1;
				ClassMasterData.Data highClass = ClassMasterData.Get( highClassList[classChangeIndex].highClassId );
				
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,highClass.name + "に転職しますか？\n※レベルは１になります",SelectWindow.getHeight(2),true);
				selectWindow.setY(-310);
				SetState(State.CLASS_CHANGE_CONFIRM);
			}else{
				if( !nextJob2Window.getOkLevelFlg() ) {
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\nレベルが足りません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}else if( !nextJob2Window.getOkItemFlg() ) {
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\nアイテムがありません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}else{
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職するための\n銀貨が足りません", MessageWindow.getHeight( 1 ), false );
					messageWindow.DisableOnTap();
					messageWindow.setY( -280 );
				}
				SetState( State.CLASS_CHANGE_DETAIL_INFO );
				
			}
		}
	}
	
	private void OnButtonClassChangeA( GameObject _go )
	{
		
	}
	
	private void OnButtonClassChangeB( GameObject _go )
	{
		
	}
	
	/// <summary>
	/// Plays the animation for the first higher class without any request or local change. With no
	/// higher class it shows a message, and Update returns to WAIT once that message finishes.
	/// </summary>
	private void OnButtonEventDebugAnimetion( GameObject go )
	{
		FadeIn();
		if( highClassList.Count > 0 ){
			classChangeIndex = 0;
			SetState( State.CLASS_CHANGE_ANIMETION );
		}else{
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "転職できません", 180, true );
			
			SetState( State.CLASS_CHANGE_MESSAGE );
		}
		
	}
}

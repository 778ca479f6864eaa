/*
 * Runs the shop scene as a state machine that is checked every frame. Start sets up the shared
 * globals and enters START_WAIT. Update checks wait timers and popup windows each frame, and the
 * button callbacks drive everything else through SetState. SetState is the only place that changes
 * state: it runs FinishState for the outgoing state, stores the new state, then runs StartState
 * for it, so teardown can see where control is heading. The main menu and the item-buy menu share
 * message, buttonList, textList and buttonsBg, which each menu fills on entry and empties on exit.
 * Each purchase goes confirm, connect, result, and the whole sequence shares one dim overlay and
 * the touchArea blocker.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneJemShopManager : MonoBehaviour {
	public GameObject root;
	public UIPanel uiRoot;
	public FadeObject fade = null;
	/// <summary>
	/// Dim overlay shared across a popup sequence. A popup state creates it only when it is null,
	/// and the closing state fades it out and nulls it, so it must be non-null in every state whose
	/// FinishState fades it.
	/// </summary>
	private NGUIFadeObject nguiFade = null;
	public UserStatusWindow2 userStatusWindow2 = null;
	public AllJemShopBase allJemShopsBase = null;

	/// <summary>
	/// Indexed by button position 0 to 2 in SetButtonOtherInfoAnimetion, so this list needs at
	/// least three entries.
	/// </summary>
	public List<SpriteRenderer> buttonsBg = new List<SpriteRenderer>();  // ボタンの背景
	private MessageObject message = null;

	/// <summary>
	/// Turned on whenever a popup opens; every path that closes a popup must turn it off again.
	/// </summary>
	public GameObject touchArea = null;		// 操作用の透明オブジェクト
	/// <summary>
	/// Buttons of whichever menu is showing; FinishState cancels and clears them when that menu is
	/// left.
	/// </summary>
	private List<CommonButton> buttonList = new List<CommonButton>();
	/// <summary>
	/// Info labels created when a background fade-in finishes; they are destroyed together with
	/// their menu.
	/// </summary>
	private List<NGUILabel> textList = new List<NGUILabel>();
	private NGUILabel    charNameText  = null;

	/// <summary>
	/// Starts at NONE, which Update ignores until Start moves it to START_WAIT.
	/// </summary>
	private State state = State.NONE;
	/// <summary>
	/// Reused by START_WAIT and HOME_BACK_SELECT; Update checks it until the delay expires.
	/// </summary>
	private WaitTimeObject waitTime = null;

	public UnitNumberWindow unitNumberWindow = null;
	public StorageNumberWindow storageNumberWindow = null;

	private SelectWindow selectWindow = null;
	private MessageWindow messageWindow = null;
	private ConnectObject connectObject = null;

	private JemBuyListWindow jemBuyWindow = null;


	/// <summary>
	/// Each purchasable item has a CONFIRM, CONNECT, RESULT triple; the NG states cover a capacity
	/// already at its limit, and SHORT_CONFIRM covers holding no nuggets.
	/// </summary>
	private enum State {
		NONE = 0,
		START_WAIT,
		START,
		MAIN_MENU,
		ITEM_BUY_OPEN,
		ITEM_BUY_WAIT,
		ITEM_BUY_ACT_RECOVERY_CONFIRM,
		ITEM_BUY_ACT_RECOVERY_CONNECT,
		ITEM_BUY_ACT_RECOVERY_RESULT,
		ITEM_BUY_ITEM_BOX_CONFIRM,
		ITEM_BUY_ITEM_BOX_CONNECT,
		ITEM_BUY_ITEM_BOX_RESULT,
		ITEM_BUY_UNIT_BOX_CONFIRM,
		ITEM_BUY_UNIT_BOX_CONNECT,
		ITEM_BUY_UNIT_BOX_RESULT,
		ITEM_BUY_ITEM_NG_MESSAGE,
		ITEM_BUY_UNIT_NG_MESSAGE,
		SHORT_CONFIRM,
		HOME_BACK_SELECT,
	}

	private const string TITLE_MAIN_MENU = "金塊の店";
	private const string MAIN_MENU_CHAR_NAME = "イルマ";
	private const string MAIN_MENU_CHAR_MESSAGE = "ようこそ、いらっしゃいました！\nここは金塊と両替したり、貴重なアイテムを\n金塊と交換できたりしちゃいますよ！";
	private static readonly string ITEM_BUY_MESSAGE = "とても便利なアイテムばかりですよ\nどれを買いますか？";
	/// <summary>
	/// Order matches the main-menu buttons, because StartState indexes this array with the running
	/// button count.
	/// </summary>
	private static readonly string[] BUTTON_INFO_MSG = {"とても貴重な金塊はいかが？\n大人じゃないと購入できないよ！",
														"とても便利なアイテムはいかが？\n金塊をお持ちなら交換しますよ！",
														"使っていないあなたの金塊を\n確認しますか？"};

	/// <summary>
	/// Built once when the class loads, from the DefineData increments and caps; order must match
	/// the AP, storage and unit buttons indexed by dispCnt.
	/// </summary>
	private static readonly string[] BUTTON_INFO_BUY_MSG = {"アクションポイント（AP）を\n全回復しましょうか？",
		string.Format("金塊1個で倉庫を +{0}\n拡張しますよ！（最大{1}）", DefineData.BASENUM_BOX_ITEM , DefineData.MAXNUM_BOX_ITEM)
		,string.Format("金塊1個でユニット枠を +{0}\n拡張しますよ！（最大{1}）",	DefineData.BASENUM_BOX_UNIT , DefineData.MAXNUM_BOX_UNIT)
	};


	// Use this for initialization
	void Start ()
	{
		// Registered first because popup creation later reads GlobalData.Get().uiPanel.
		GlobalData.Get().uiPanel = uiRoot;
		GlobalData.Get().soundManager = SoundManager.Get();
		GlobalData.Get().soundManager.playBgm( SoundManager.BGM_GOLD, false );

		allJemShopsBase.Init();

		unitNumberWindow.open();
		storageNumberWindow.open();

		// メニューを登場させる
		if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_JEM_SHOP) == 0){
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_JEM_SHOP, 1);
		}

		// Update moves on once the short startup timer started by StartState expires.
		SetState(State.START_WAIT);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only checks state here; MAIN_MENU and ITEM_BUY_WAIT wait for button callbacks, and
		// ITEM_BUY_WAIT has no case at all.
		switch(state){
		case State.START_WAIT:
			if(waitTime != null && waitTime.checkWaitTime() == true){
				SetState(State.START);
			}
			break;
		case State.START:
			// StartState for START has already opened the shop base and set the title, so the menu
			// is built one frame later.
			SetState(State.MAIN_MENU);
			break;

			case State.MAIN_MENU:
			break;

			case State.HOME_BACK_SELECT:
			if(waitTime != null && waitTime.checkWaitTime() == true){
				// Runs once the 0.3 s timer started on entry to HOME_BACK_SELECT has expired.
				SceneTransition.LoadLevel( "SceneQuestSelect" );
			}
			break;

			case State.ITEM_BUY_OPEN:
			SetState(State.ITEM_BUY_WAIT);
			break;

			case State.ITEM_BUY_ACT_RECOVERY_CONFIRM:
			// Button 0 confirms. With DebugDefine.connectFlag false, confirming skips the server
			// call and returns to the wait state.
			if(selectWindow.checkFinish() == true){
				if(selectWindow.getSelectButton() == 0){
					if(DebugDefine.connectFlag == true){
						SetState(State.ITEM_BUY_ACT_RECOVERY_CONNECT);
					}else{
						SetState(State.ITEM_BUY_WAIT);
					}
				}else{
					touchArea.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
			}
			break;

			case State.ITEM_BUY_ACT_RECOVERY_CONNECT:
			// Success needs both getConnectResult() == 0 and getResultState() == 1; any other
			// outcome returns to waiting and releases touchArea. The status window is refreshed in
			// both cases.
			if(connectObject.checkFinish() == true){
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1){
					
					//サウンド出力
					if( GlobalData.Get().soundManager != null ){
						GlobalData.Get().soundManager.playSe( SoundManager.SE_REGISTER );
					}
					
					SetState(State.ITEM_BUY_ACT_RECOVERY_RESULT);
				}else{
					SetState(State.ITEM_BUY_WAIT);
					touchArea.SetActive(false);
				}
				userStatusWindow2.UpdateText();
			}
			break;

			case State.ITEM_BUY_ACT_RECOVERY_RESULT:
			// Closing the result message ends the sequence: input is released, and FinishState
			// fades the overlay.
			if(messageWindow.checkFinish() == true){
				touchArea.SetActive(false);
				SetState(State.ITEM_BUY_WAIT);
			}
			break;

			case State.ITEM_BUY_ITEM_BOX_CONFIRM:
			if(selectWindow.checkFinish() == true){
				if(selectWindow.getSelectButton() == 0){
					if(DebugDefine.connectFlag == true){
						SetState(State.ITEM_BUY_ITEM_BOX_CONNECT);
					}else{
						SetState(State.ITEM_BUY_WAIT);
					}
				}else{
					touchArea.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
			}
			break;

			case State.ITEM_BUY_ITEM_BOX_CONNECT:
			if(connectObject.checkFinish() == true){
			if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1){
					
					//サウンド出力
					if( GlobalData.Get().soundManager != null ){
						GlobalData.Get().soundManager.playSe( SoundManager.SE_REGISTER );
					}
					
					// Rebuilds the storage counter so it shows the new capacity before the result
					// message appears.
					storageNumberWindow.createText();
					SetState(State.ITEM_BUY_ITEM_BOX_RESULT);
				}else{
					touchArea.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
				userStatusWindow2.UpdateText();
			}
			break;

			case State.ITEM_BUY_ITEM_BOX_RESULT:
			if(messageWindow.checkFinish() == true){
				touchArea.SetActive(false);
				SetState(State.ITEM_BUY_WAIT);
			}
			break;

			case State.ITEM_BUY_UNIT_BOX_CONFIRM:
			if(selectWindow.checkFinish() == true){
				if(selectWindow.getSelectButton() == 0){
					if( DebugDefine.connectFlag == true ){
						SetState(State.ITEM_BUY_UNIT_BOX_CONNECT);
					}else{
						SetState(State.ITEM_BUY_WAIT);
					}
				}else{
					touchArea.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
			}
			break;

			case State.ITEM_BUY_UNIT_BOX_CONNECT:
			if(connectObject.checkFinish() == true){
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1){
					
					//サウンド出力
					if( GlobalData.Get().soundManager != null ){
						GlobalData.Get().soundManager.playSe( SoundManager.SE_REGISTER );
					}
					
					// Rebuilds the unit counter for the same reason as the storage path.
					unitNumberWindow.createText();
					SetState(State.ITEM_BUY_UNIT_BOX_RESULT);
				}else{
					touchArea.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
				userStatusWindow2.UpdateText();
			}
			break;

			case State.ITEM_BUY_UNIT_BOX_RESULT:
			if(messageWindow.checkFinish() == true){
				touchArea.SetActive(false);
				SetState(State.ITEM_BUY_WAIT);
			}
			break;

		// Limit-reached notice; closing it returns to the item menu like a result message does.
		case State.ITEM_BUY_ITEM_NG_MESSAGE:
			if(messageWindow.checkFinish() == true){
				touchArea.SetActive(false);
				SetState(State.ITEM_BUY_WAIT);
			}
			break;
		
		case State.ITEM_BUY_UNIT_NG_MESSAGE:
			if(messageWindow.checkFinish() == true){
				touchArea.SetActive(false);
				SetState(State.ITEM_BUY_WAIT);
			}
			break;

			case State.SHORT_CONFIRM:
			// Button 0 opens the nugget purchase list. Both branches return to waiting, and
			// FinishState for SHORT_CONFIRM fades the overlay either way.
			if(selectWindow.checkFinish() == true){
				if(selectWindow.getSelectButton() == 0){
					openJemBuyWindow();
					SetState(State.ITEM_BUY_WAIT);
				}else{
					touchArea.gameObject.SetActive(false);
					SetState(State.ITEM_BUY_WAIT);
				}
			}
			break;

		}
	}

	/// <summary>
	/// Order matters: FinishState still sees the old state plus the target, and StartState sees the
	/// new one.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Switches on the outgoing state; nextState decides whether shared pieces such as nguiFade
	/// survive the change.
	/// </summary>
	private void FinishState(State nextState)
	{
		switch(state){
		case State.START_WAIT:
			break;
		case State.START:
			break;

		case State.MAIN_MENU:
			// The shop base is ended only when heading home, not when switching to the item-buy
			// menu.
			if(nextState == State.HOME_BACK_SELECT){
				allJemShopsBase.end();
			}

			if(message != null){
				message.setActive(false);
				message = null;
			}
			// Cancel is called before Clear so the buttons are dismissed rather than just dropped
			// from the list.
			for(int i = 0; i < buttonList.Count; i++){
				buttonList[i].Cancel(0.0f, false);
			}
			buttonList.Clear();
			foreach( SpriteRenderer obj in buttonsBg){
				obj.gameObject.SetActive(false);
			}
			for (int i = 0; i < textList.Count; i++) {
				Destroy(textList[i].gameObject);
			}
			textList.Clear();
			break;

		case State.ITEM_BUY_WAIT:
			// Only a return to the main menu tears down the item menu; entering a popup keeps its
			// buttons in place underneath.
			if(nextState == State.MAIN_MENU){
				if(message != null){
					message.setActive(false);
					message = null;
				}
				for(int i = 0; i < buttonList.Count; i++){
					buttonList[i].Cancel(0.0f, false);
				}
				buttonList.Clear();
				foreach( SpriteRenderer obj in buttonsBg){
					obj.gameObject.SetActive(false);
				}
				for (int i = 0; i < textList.Count; i++) {
					Destroy(textList[i].gameObject);
				}
				textList.Clear();
			}
			break;
		case State.ITEM_BUY_ACT_RECOVERY_CONFIRM:
			// Keeps the overlay for the connect step. Example: CONFIRM to CONNECT keeps it, while
			// CONFIRM to WAIT fades it and nulls the field.
			if(nextState != State.ITEM_BUY_ACT_RECOVERY_CONNECT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_ACT_RECOVERY_CONNECT:
			if(nextState != State.ITEM_BUY_ACT_RECOVERY_RESULT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_ACT_RECOVERY_RESULT:
			// Result states always end the sequence, so the overlay is faded unconditionally.
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;
		case State.ITEM_BUY_ITEM_BOX_CONFIRM:
			if(nextState != State.ITEM_BUY_ITEM_BOX_CONNECT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_ITEM_BOX_CONNECT:
			if(nextState != State.ITEM_BUY_ITEM_BOX_RESULT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_ITEM_BOX_RESULT:
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;
		case State.ITEM_BUY_UNIT_BOX_CONFIRM:
			if(nextState != State.ITEM_BUY_UNIT_BOX_CONNECT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_UNIT_BOX_CONNECT:
			if(nextState != State.ITEM_BUY_UNIT_BOX_RESULT){
				nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
				nguiFade = null;
			}
			break;
		case State.ITEM_BUY_UNIT_BOX_RESULT:
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;
		
		case State.ITEM_BUY_ITEM_NG_MESSAGE:
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;
		
		case State.ITEM_BUY_UNIT_NG_MESSAGE:
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;

		case State.SHORT_CONFIRM:
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			break;

		case State.HOME_BACK_SELECT:
			break;
		}
	}
	
	private void StartState()
	{
		switch(state){
		case State.START_WAIT:
			// Update checks this 0.2 s timer before moving to START.
			waitTime = WaitTimeObject.startTime(0.2f);
			break;
		case State.START:
			allJemShopsBase.open();
			userStatusWindow2.SetTitle(TITLE_MAIN_MENU);
			break;

		case State.MAIN_MENU:
			// The name label is not in textList; only HOME_BACK_SELECT destroys it.
			message = MessageObject.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_MESSAGE, -30, -110);
			charNameText = NGUILabel.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_NAME, 160, -10, 2);
			charNameText.setFontSize(26);
			charNameText.setFontColor(1);
			charNameText.setEffectOutline(Color.black);

			foreach (SpriteRenderer obj in buttonsBg) {
				obj.gameObject.SetActive(true);
			}
			// Layout for the menu buttons: each one sits MENU_BUTTON_ADD_POSY below the previous
			// one and opens 0.1 s later, giving delays 0, 0.1 and 0.2, and 0.3 for the back
			// button.
			int mainDispCnt = 0;
			Vector3 mainButPos = DefineData.MENU_BUTTON_BASE_POS_2;
			CommonButton mainButton;
			float timeComMain = 0.0f;
			mainButton = CommonButton.CreateObject(root , CommonButton.ButtonTextType.GOLD_BUY, mainButPos.x, mainButPos.y, true);
			mainButton.Open(timeComMain);
			buttonList.Add(mainButton);
			if( MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.JEM_SHOP_BUY) == true ){
				MyEventListener.Get(mainButton.buttonSp.gameObject).onUp = this.onButtonJemBuy;
				SetButtonOtherInfoAnimetion(mainDispCnt, BUTTON_INFO_MSG[mainDispCnt], mainButPos);
			}else{
				// A locked menu gets a grey button with its collider off, so it cannot be pressed,
				// and shows the lock message instead of the info text.
				mainButton.SetColor(Color.gray);
				mainButton.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(mainDispCnt, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.JEM_SHOP_BUY), mainButPos);
			}
			mainDispCnt++;
			mainButPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeComMain += 0.1f;

			mainButton = CommonButton.CreateObject(root , CommonButton.ButtonTextType.GOLD_ITEM_BUY, mainButPos.x, mainButPos.y, true);
			mainButton.Open(timeComMain);
			buttonList.Add(mainButton);
			if( MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.JEM_SHOP_ITEM_BUY) == true ){
				MyEventListener.Get(mainButton.buttonSp.gameObject).onUp = this.onButtonBuy;
				SetButtonOtherInfoAnimetion(mainDispCnt, BUTTON_INFO_MSG[mainDispCnt], mainButPos);
			}else{
				mainButton.SetColor(Color.gray);
				mainButton.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(mainDispCnt, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.JEM_SHOP_ITEM_BUY), mainButPos);
			}
			mainDispCnt++;
			mainButPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeComMain += 0.1f;


			mainButton = CommonButton.CreateObject(root , CommonButton.ButtonTextType.GOLD_CHECK, mainButPos.x, mainButPos.y, true);
			mainButton.Open(timeComMain);
			buttonList.Add(mainButton);
			if( MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.JEM_SHOP_CHECK) == true ){
				MyEventListener.Get(mainButton.buttonSp.gameObject).onUp = this.onButtonJemCheck;
				SetButtonOtherInfoAnimetion(mainDispCnt, BUTTON_INFO_MSG[mainDispCnt], mainButPos);
			}else{
				mainButton.SetColor(Color.gray);
				mainButton.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(mainDispCnt, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.JEM_SHOP_CHECK), mainButPos);
			}
			mainDispCnt++;
			mainButPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeComMain += 0.1f;

			// The back button uses its own fixed position and gets no info panel, so it never
			// touches buttonsBg.
			mainButton = CommonButton.CreateObject(root , CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(mainButton.buttonSp.gameObject).onUp = this.OnButtonHomeBack;
			mainButton.Open(timeComMain);
			buttonList.Add(mainButton);
			timeComMain += 0.1f;

			break;

		case State.ITEM_BUY_WAIT:
			break;

		case State.ITEM_BUY_OPEN:
			foreach (SpriteRenderer obj in buttonsBg) {
				obj.gameObject.SetActive(true);
			}
			int dispCnt = 0;
			Vector3 butPos = DefineData.MENU_BUTTON_BASE_POS_2;
			CommonButton but;
			float timeCom = 0.0f;

			// Replaces the message cleared when the main menu was torn down; the character name
			// label stays from the main menu.
			message = MessageObject.CreateObject(uiRoot.gameObject, ITEM_BUY_MESSAGE, -30, -110);

			but = CommonButton.CreateObject(root , CommonButton.ButtonTextType.AP_RECOVERY, butPos.x, butPos.y, true);
			MyEventListener.Get(but.buttonSp.gameObject).onUp = this.onButtonActRecovery;
			but.Open(timeCom);
			SetButtonOtherInfoAnimetion(dispCnt, BUTTON_INFO_BUY_MSG[dispCnt], butPos);
			buttonList.Add(but);
			dispCnt++;
			butPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeCom += 0.1f;

			but = CommonButton.CreateObject(root , CommonButton.ButtonTextType.STRAGE_EXTEND, butPos.x, butPos.y, true);
			MyEventListener.Get(but.buttonSp.gameObject).onUp = this.onButtonStorageExtension;
			but.Open(timeCom);
			SetButtonOtherInfoAnimetion(dispCnt, BUTTON_INFO_BUY_MSG[dispCnt], butPos);
			buttonList.Add(but);
			dispCnt++;
			butPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeCom += 0.1f;

			but = CommonButton.CreateObject(root , CommonButton.ButtonTextType.UNIT_MAX_EXTEND, butPos.x, butPos.y, true);
			MyEventListener.Get(but.buttonSp.gameObject).onUp = this.onButtonUnitExtension;
			but.Open(timeCom);
			SetButtonOtherInfoAnimetion( dispCnt, BUTTON_INFO_BUY_MSG[dispCnt], butPos );
			buttonList.Add(but);
			dispCnt++;
			butPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			timeCom += 0.1f;

			but = CommonButton.CreateObject(root , CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(but.buttonSp.gameObject).onUp = this.onButtonBack;
			but.Open(timeCom);
			buttonList.Add(but);
			timeCom += 0.1f;
			break;

		case State.ITEM_BUY_ACT_RECOVERY_CONFIRM:
			touchArea.SetActive(true);
			// The prompt shows the cost of one use and the nuggets held; the overlay is created
			// only if an earlier state has not left one.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "APを全回復しますか？\n1回" + UserLegionData.getChargeMoneyText(1) + "（所持数　" + UserLegionData.Get().getChargeMoneyHand() + "個）",  SelectWindow.getHeight(2), false);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;
		case State.ITEM_BUY_ACT_RECOVERY_CONNECT:
			// The static value is set before createObject so the new connection can pick it up;
			// Update then checks connectObject for completion.
			ConnectObject.exec_item_use_item = 1;

			//createObject(通信元、コネクト先、送りたいデータ、リザルトデータ、脱出OKにするかどうか）
			connectObject = ConnectObject.createObject( this.gameObject , 6, null, null, false);
			break;
		case State.ITEM_BUY_ACT_RECOVERY_RESULT:
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "APを全回復しました", 180, true);
			break;
		case State.ITEM_BUY_ITEM_BOX_CONFIRM:
			touchArea.SetActive(true);
			// The prompt also shows the capacity change. Example: with a current max of 50 and an
			// increment of 10, it reads 50 ⇒ 60.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
			                                         "倉庫を拡張しますか？\n"
			                                         + "1回" + UserLegionData.getChargeMoneyText(1) + "（所持数　" + UserLegionData.Get().getChargeMoneyHand() + "個）"
			                                         + "\n" + UserLegionData.Get().getStorageItemMax() + " ⇒ "
			                                         +  (UserLegionData.Get().getStorageItemMax() + DefineData.BASENUM_BOX_ITEM),
			                                         SelectWindow.getHeight(3), false);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;
		case State.ITEM_BUY_ITEM_BOX_CONNECT:
			ConnectObject.exec_item_use_item = 3;

			//createObject(通信元、コネクト先、送りたいデータ、リザルトデータ、脱出OKにするかどうか）
			connectObject = ConnectObject.createObject( this.gameObject , 6, null, null, false);
			break;
		case State.ITEM_BUY_ITEM_BOX_RESULT:
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫を拡張しました", 180, true);
			break;
		case State.ITEM_BUY_UNIT_BOX_CONFIRM:
			touchArea.SetActive(true);
			// Same layout as the storage prompt, but using boxUnitMax and BASENUM_BOX_UNIT, and
			// the final flag is true where storage passes false.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
			                                         "所持可能ユニット数を拡張しますか？\n"
			                                         + "1回" + UserLegionData.getChargeMoneyText(1) + "（所持数　" + UserLegionData.Get().getChargeMoneyHand() + "個）"
			                                         +  "\n" + UserLegionData.Get().boxUnitMax.Value + " ⇒ "
			                                         +  (UserLegionData.Get().boxUnitMax.Value + DefineData.BASENUM_BOX_UNIT),
			                                         SelectWindow.getHeight(3), true);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;
		case State.ITEM_BUY_UNIT_BOX_CONNECT:
			ConnectObject.exec_item_use_item = 4;

			//createObject(通信元、コネクト先、送りたいデータ、リザルトデータ、脱出OKにするかどうか）
			connectObject = ConnectObject.createObject( this.gameObject , 6, null, null, false);
			break;
		case State.ITEM_BUY_UNIT_BOX_RESULT:
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "所持可能ユニット数を拡張しました", 180, true);
			break;
		case State.ITEM_BUY_ITEM_NG_MESSAGE:
			touchArea.SetActive(true);
			// Turns on touchArea and the overlay itself, because this state is entered straight
			// from the item menu without a confirm step.
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "これ以上、倉庫を\n拡張することはできません", MessageWindow.getHeight(2), true);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;
		case State.ITEM_BUY_UNIT_NG_MESSAGE:
			touchArea.SetActive(true);
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "これ以上、所持可能ユニット数を\n拡張することはできません", MessageWindow.getHeight(2), true);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;
		case State.SHORT_CONFIRM:
			touchArea.SetActive(true);
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
			                                         "金塊が足りません\n購入しますか？",
			                                         SelectWindow.getHeight(2), true);
			if(nguiFade == null){
				nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
			}
			break;

		case State.HOME_BACK_SELECT:
			// The name label from the main menu is removed here, because no other state destroys
			// it.
			if(charNameText != null){
				Destroy(charNameText.gameObject);
				charNameText = null;
			}
			// Update loads the next scene once this 0.3 s delay expires.
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		}
	}

	/// <summary>
	/// Fades a button's background panel in, then adds its info label once the fade ends. Example:
	/// index 2 waits 0.2 + 0.1 × 2 = 0.4 s, then fades over 0.4 s.
	/// </summary>
	private void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos)
	{
		Vector3 bgPos = pos;
		// The panel keeps the button's y position but uses a fixed x, so every panel lines up in
		// one column.
		bgPos.x = -32;

		buttonsBg[index].color = new Color(1.0f ,1.0f, 1.0f, 0.0f);	//背景
		buttonsBg[index].transform.localPosition = bgPos;

		MyTween winTween = MyTween.Add(buttonsBg[index].gameObject, 0.4f, (0.2f + (0.1f * index)), MyTween.Loop.ONCE);
		winTween.Fade(1.0f, null);
		winTween.OnFinish += () =>
		{
			// The label is created only after the fade, 20 units above the panel's centre; it goes
			// into textList so the menu teardown destroys it.
			NGUILabel text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -4, bgPos.y + 20);
			text.setFontSize(20);
			text.setFontColor(1);
			textList.Add(text);
		};
	}

	/// <summary>
	/// Shared by the main-menu button and the SHORT_CONFIRM "yes" branch. touchArea stays on until
	/// the window reports it has finished.
	/// </summary>
	private void openJemBuyWindow()
	{
		jemBuyWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
		                                             userStatusWindow2, true);
		touchArea.SetActive(true);
		jemBuyWindow.onFinish += () => {
			touchArea.SetActive(false);
		};

		jemBuyWindow.SetStart(true);
	}

	private void onButtonBuy(GameObject _go)
	{
		//サウンド出力
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		// Entering ITEM_BUY_OPEN tears down the main menu in FinishState; Update then moves on to
		// ITEM_BUY_WAIT the next frame.
		SetState(State.ITEM_BUY_OPEN);
	}

	private void onButtonJemBuy(GameObject _go)
	{
		//サウンド出力
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		openJemBuyWindow();
	}

	private void onButtonJemCheck(GameObject _go)
	{
		//サウンド出力
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		touchArea.SetActive(true);
		// This window manages its own overlay: it is created here, then faded and released in
		// onFinish instead of by FinishState.
		nguiFade = NGUIFadeObject.CreateObject(uiRoot.gameObject);
		JemCheckWindow jemCheckWindow = JemCheckWindow.CreateObject(true);
		jemCheckWindow.onFinish += () => {
			nguiFade.fadeOut(0.2f, 0.7f, 0.0f);
			nguiFade = null;
			touchArea.SetActive(false);
		};
		jemCheckWindow.Open();
	}

	private void OnButtonHomeBack(GameObject _go)
	{

		//サウンド出力
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		
		SetState(State.HOME_BACK_SELECT);
	}
	
	private void onButtonActRecovery(GameObject _go)
	{
		// The state guard ignores presses while a popup sequence is running, so a sequence cannot
		// be restarted mid-way.
		if(state == State.ITEM_BUY_WAIT){
			//サウンド出力
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}

			// Holding fewer than one nugget sends the player to the offer to buy more, instead of
			// the confirm prompt.
			if(UserLegionData.Get().getChargeMoneyHand() < 1){
				SetState(State.SHORT_CONFIRM);
			}else{
				SetState(State.ITEM_BUY_ACT_RECOVERY_CONFIRM);
			}
		}
	}
	
	private void onButtonStorageExtension(GameObject _go)
	{
		if(state == State.ITEM_BUY_WAIT){
			//サウンド出力
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}

			// The cap is checked before money, so a full storage shows the limit notice even with
			// no nuggets. Example: current max equal to MAXNUM_BOX_ITEM satisfies <= and goes to
			// NG.
			if(DefineData.MAXNUM_BOX_ITEM <= UserLegionData.Get().getStorageItemMax()){
				SetState(State.ITEM_BUY_ITEM_NG_MESSAGE);
			}else{
				if(UserLegionData.Get().getChargeMoneyHand() < 1){
					SetState(State.SHORT_CONFIRM);
				}else{
					SetState(State.ITEM_BUY_ITEM_BOX_CONFIRM);
				}
			}
		}
	}

	private void onButtonUnitExtension(GameObject _go)
	{
		if(state == State.ITEM_BUY_WAIT){
			//サウンド出力
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}

			// Same order as the storage check, using boxUnitMax against MAXNUM_BOX_UNIT.
			if(DefineData.MAXNUM_BOX_UNIT <= UserLegionData.Get().boxUnitMax.Value){
				SetState(State.ITEM_BUY_UNIT_NG_MESSAGE);
			}else{
				if(UserLegionData.Get().getChargeMoneyHand() < 1){
					SetState(State.SHORT_CONFIRM);
				}else{
					SetState(State.ITEM_BUY_UNIT_BOX_CONFIRM);
				}
			}
		}
	}

	private void onButtonBack(GameObject _go)
	{
		//サウンド出力
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		
		// Leaving ITEM_BUY_WAIT for MAIN_MENU makes FinishState clear the item menu before
		// StartState rebuilds the main one.
		SetState(State.MAIN_MENU);
	}

}

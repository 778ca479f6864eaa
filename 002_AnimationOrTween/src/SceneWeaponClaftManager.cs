/*
 * Runs the blacksmith scene as a state machine. Start sets up the windows and then picks either
 * the first-visit connect screen or the START_WAIT delay. Update advances states by polling timers
 * or the finish flags of the repair, strength and break windows. SetState calls FinishState while
 * the old state is still set, then StartState for the new one. MAIN_MENU builds its buttons, info
 * panels, labels and message, and leaving MAIN_MENU tears them down and tells allWeaponClaftBase
 * to move or end. Button handlers play a sound and change state, the menu ones after a 0.5 s
 * coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//装備屋管理クラス
public class SceneWeaponClaftManager : MonoBehaviour {
	
	private const string TITLE_MAIN_MENU = "鍛冶屋";
	private const string TITLE_REPAIR_MENU = "武器修理";
	private const string TITLE_STRENGTH_MENU = "武器強化";
	private const string TITLE_BREAK_MENU = "武器分解";

	private const int TITLE_MAIN_MENU_SIZE = 32;
	
	//メインメッセージ
	private const string MAIN_MENU_CHAR_NAME = "ダルトン";
	private const string MAIN_MENU_CHAR_MESSAGE = "いらっしゃい　よく来たな！\nそれで今日は何の用だ？";
	private const string MAIN_MENU_CHAR_MESSAGE_STRENGTH = "お、武器強化が出来る素材を持ってるな。\nどうだい？武器強化をやってみないか？";
	private const string MAIN_MENU_CHAR_MESSAGE_FIRST = "よう！オレのハンマーちゃんを\n見つけてくれたらしいな！\nありがとうよ！礼をいうぜ！";
	/// <summary>
	/// Indexed in menu order: 0 repair, 1 strength, 2 break. The same index selects the entry in
	/// buttonsBg.
	/// </summary>
	static readonly string[] BUTTON_INFO_MSG = new []
	{
		"耐久度が減っている武器を、\n修理してやるぜ。",
		"素材を持って来れば、\n武器を強化してやるぜ。",
		"不要になった武器は分解して\n強化用の素材にしてやるぜ。",
	};
	
	enum State
	{
		NON,
		START_WAIT,
		START,
		MAIN_MENU,
		REPAIR_SELECT,
		CREATE_WEAPON_SELECT,
		STRENGTH_WEAPON,
		BREAK_WEAPON,
		CONNECT_FIRST_COME,
		HOME_BACK_SELECT,
	};
	
	public GameObject root;
	public UIPanel uiRoot;
	public AllWeaponClaftBase allWeaponClaftBase;
	public UserStatusWindow2 userStatusWindow2;
	public GameObject touchArea;
	public WeaponClaftRepairListWindow repairListWindow;
	public WeaponCompositionListWindow compListWindow;
	public WeaponStrengthListWindow strengthListWindow;
	public WeaponBreakListWindow breakListWindow;
	public List<SpriteRenderer> buttonsBg;
	public CameraAdjust cameraAdjust;
	public List<NumbersIconsObject> numbersIcons;
	private ConnectObject connectObject;

	/// <summary>
	/// Labels are added from tween OnFinish callbacks in SetButtonOtherInfoAnimetion, and destroyed
	/// when MAIN_MENU is left.
	/// </summary>
	List<NGUILabel> textList = new List<NGUILabel>();
	/// <summary>
	/// Shared by MAIN_MENU and CREATE_WEAPON_SELECT. Leaving either state cancels and clears it, so
	/// a rebuild does not stack duplicate buttons.
	/// </summary>
	List<CommonButton> buttonList = new List<CommonButton>();
	List<WeaponClaftRepairData.Data> selectRepairWeaponList = new List<WeaponClaftRepairData.Data>();

	public UnitNumberWindow unitNumberWindow;

	private State state;
	private WaitTimeObject waitTime;

	private UnitSelectManager unitSelectManager;

	private MessageObject message;
	private NGUILabel charNameText;

	private UnitData selectUnitData;

	private bool firstComeFlg;
	
	// Use this for initialization
	void Start () 
	{
		GlobalData.Get().uiPanel = uiRoot;
		GlobalData.Get().soundManager = SoundManager.Get();
		GlobalData.Get().soundManager.playBgm(SoundManager.BGM_SMITH);
		allWeaponClaftBase.Init();
		compListWindow.Init ();
		strengthListWindow.Init();
		breakListWindow.Init();
		cameraAdjust.SetClipHeight(400f);
		foreach(NumbersIconsObject numberIcon in numbersIcons)
		{
			numberIcon.Init();
		}
		unitNumberWindow.open();
		
		// Visiting the scene marks the weapon menu as unlocked by changing the value 0 to 1; any
		// other stored value is left alone.
		if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_WEAPON) == 0)
		{
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_WEAPON, 1);
		}
		
		// This local shadows the field. A value of -1 means first visit.
		// StartState(CONNECT_FIRST_COME) writes 1, so later visits go straight to START_WAIT.
		int firstComeFlg = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.FIRST_WEAPON_COME);
		
		if(firstComeFlg == -1){
			this.firstComeFlg = true;

			SetState(State.CONNECT_FIRST_COME);
		}else{
			SetState(State.START_WAIT);
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		// The START_WAIT timer (0.3 s) and the START timer (0.2 s) give a 0.5 s delay before the
		// main menu appears.
		if (state == State.START_WAIT)
		{
			//終了
			if(waitTime.checkWaitTime()){
				SetState(State.START);
			}
		}
		else if (state == State.START)
		{
			//終了
			if(waitTime.checkWaitTime()){
				SetState(State.MAIN_MENU);
			}
		}
		else if (state == State.MAIN_MENU)
		{
			// Badge 0 belongs to the repair button and badge 1 to the strength button. Each badge
			// appears once its button's isWait() returns true, so numbersIcons needs at least two
			// entries.
			if(numbersIcons[0].gameObject.activeSelf == false){
				if(buttonList[0].isWait()){
					numbersIcons[0].gameObject.SetActive(true);
				}
			}
			
			if(numbersIcons[1].gameObject.activeSelf == false){
				if(buttonList[1].isWait()){
					numbersIcons[1].gameObject.SetActive(true);
				}
			}
		}
		else if (state == State.REPAIR_SELECT)
		{
			//修理終わったらメインに戻る
			if(repairListWindow.isFinshed()){
				SetState(State.MAIN_MENU);
			}
		}
		else if (state == State.CONNECT_FIRST_COME)
		{
			//初回のコネ画面
			if(connectObject.checkFinish()){
				SetState(State.START_WAIT);
			}
		}
		else if (state == State.STRENGTH_WEAPON)
		{
			if(strengthListWindow.isFinish()){
				SetState(State.MAIN_MENU);
			}
		}
		else if (state == State.BREAK_WEAPON)
		{
			if(breakListWindow.isFinish()){
				SetState(State.MAIN_MENU);
			}
		}
		else if (state == State.HOME_BACK_SELECT)
		{
			if(waitTime.checkWaitTime()){
				SceneTransition.LoadLevel ("SceneQuestSelect");
			}
		}
		
	}
	
	//ステート設定
	private void SetState(State nextState)
	{
		// FinishState runs before state is reassigned, so it tears down what the old state built
		// and can still branch on nextState.
		FinishState(nextState);
		
		state = nextState;
		
		StartState();
	}
	
	//ステート終了
	private void FinishState(State nextState)
	{
		if (state == State.MAIN_MENU)
		{
			// Going home plays the backdrop's END, which slides the character out and fades the
			// overlay to 1. Any other exit plays MOVE.
			if(nextState==State.HOME_BACK_SELECT){
				allWeaponClaftBase.end();
			}else{
				allWeaponClaftBase.move();
			}

			// The message is only deactivated and the reference dropped; the character-name label
			// below is destroyed.
			if(message!=null){
				message.setActive(false);
				message = null;
			}

			if(charNameText!=null){
				UnityEngine.Object.Destroy(charNameText.gameObject);
				charNameText = null;
			}
			
			// Cancel(0f) removes each button before the list is cleared, so the next MAIN_MENU
			// entry starts empty.
			for(int i = 0 ; i<buttonList.Count; i++)
			{
				buttonList[i].Cancel (0f);
			}
			buttonList.Clear ();
			
			foreach(SpriteRenderer sprite in buttonsBg)
			{
				sprite.gameObject.SetActive(false);
			}
			
			
			for(int i = 0 ; i<textList.Count; i++)
			{
				UnityEngine.Object.Destroy (textList[i].gameObject);
			}
			textList.Clear ();
			
			foreach(NumbersIconsObject numberIcon in numbersIcons)
			{
				numberIcon.gameObject.SetActive(false);
			}
			unitNumberWindow.setActive(false);
		}
		else if (state == State.REPAIR_SELECT)
		{
		}
		else if (state == State.CONNECT_FIRST_COME)
		{
		}
		else if (state == State.CREATE_WEAPON_SELECT)
		{
			for(int i = 0 ; i<buttonList.Count; i++)
			{
				buttonList[i].Cancel (0f);
			}
			buttonList.Clear ();
			compListWindow.Close ();
		}
		else if (state == State.STRENGTH_WEAPON)
		{
		}
		else if (state == State.BREAK_WEAPON)
		{
		}
	}
	
	//ステート開始
	private void StartState()
	{
		if (state == State.START_WAIT)
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.START)
		{
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == State.MAIN_MENU)
		{
			// On the first entry the backdrop is in NONE and plays its opening. On a return it is
			// in WAIT after the MOVE started on leaving, so it plays MOVE again and mainMenuFlg
			// flips back.
			allWeaponClaftBase.open();
			
			string inMessage = MAIN_MENU_CHAR_MESSAGE;

			//キャラ名
			charNameText = NGUILabel.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_NAME,160f,-10f);
			charNameText.setFontSize(26);
			charNameText.setFontColor(NGUILabel.FontColor.WHITE);
			charNameText.setEffectOutline(Color.black);
			// The label is made fully transparent after styling, so the 0.1 s fade after a 0.3 s
			// delay brings it in.
			charNameText.setFontColor(new Color(1f,1f,1f,0f));
			MyTween.Add(charNameText.gameObject, 0.1f, 0.3f).FadeUIWidget(1f);

			userStatusWindow2.SetTitle(TITLE_MAIN_MENU);
			
			foreach(SpriteRenderer sprite in buttonsBg)
			{
				sprite.gameObject.SetActive(true);
			}
			
			
			//ボタン作成
			int buttonInfoMsgIndex = 0;
			// Each menu button sits one MENU_BUTTON_ADD_POSY step from the previous one, and its
			// open is staggered by 0.1 s: 0, 0.1 and 0.2 s for the menu buttons, 0.3 s for back.
			Vector3 buttonPos = DefineData.MENU_BUTTON_BASE_POS_2;
			CommonButton button;
			float waitSec = 0f;
			
			//修理
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.WEAPON_REPAIR, buttonPos.x, buttonPos.y);
			button.Open (waitSec);
			buttonList.Add (button);
			// A locked menu is greyed out and its collider disabled so it cannot be pressed, and
			// its info panel shows the lock message instead.
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.WEAPON_REPAIR))
			{
				int userWeaponNum = UserLegionData.Get().GetUseCountZeroWeaponNum();
				numbersIcons[0].SetButtonNumber(userWeaponNum);
				
				MyEventListener.Get(button.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(OnButtonRepair);
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, BUTTON_INFO_MSG[buttonInfoMsgIndex], buttonPos);

			}
			else
			{
				button.SetColor (Color.gray);
				button.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.WEAPON_REPAIR), buttonPos);

			}
			buttonInfoMsgIndex++;
			buttonPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitSec += 0.1f;

			//強化
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.WEAPON_STRENGTH, buttonPos.x, buttonPos.y);
			button.Open(waitSec);
			buttonList.Add (button);
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.WEAPON_CLAFT))
			{
				int userStrenghtWeaponNum = WeaponStrengthMasterData.Get.GetCanStrengthCount();
				numbersIcons[1].SetButtonNumber(userStrenghtWeaponNum);
				
				// Any weapon that can be strengthened (count > 0) replaces the default greeting
				// with the strengthening prompt.
				if(userStrenghtWeaponNum > 0){
					inMessage = MAIN_MENU_CHAR_MESSAGE_STRENGTH;
				}
				
				MyEventListener.Get(button.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(OnButtonStrength);
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, BUTTON_INFO_MSG[buttonInfoMsgIndex], buttonPos);
			}
			else
			{
				button.SetColor (Color.gray);
				button.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.WEAPON_CLAFT), buttonPos);
			}

			buttonInfoMsgIndex++;
			buttonPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitSec += 0.1f;
			
			//分解
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.WEAPON_BREAK, buttonPos.x, buttonPos.y);
			button.Open(waitSec);
			buttonList.Add (button);
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.WEAPON_BREAK))
			{
				MyEventListener.Get(button.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(OnButtonBrak);
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, BUTTON_INFO_MSG[buttonInfoMsgIndex], buttonPos);
			}
			else
			{
				button.SetColor (Color.gray);
				button.buttonSp.gameObject.collider2D.enabled = false;
				SetButtonOtherInfoAnimetion(buttonInfoMsgIndex, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.WEAPON_BREAK), buttonPos);

			}
			buttonInfoMsgIndex++;
			buttonPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitSec += 0.1f;
			
			//もどる
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(OnButtonHomeBack);
			button.Open(waitSec);
			buttonList.Add (button);
			waitSec += 0.1f;



			//メッセージ
			message = MessageObject.CreateObject(uiRoot.gameObject, inMessage, -30f, -110f);

			unitNumberWindow.setActive (true);
		}
		else if (state == State.REPAIR_SELECT)
		{
			userStatusWindow2.SetTitle(TITLE_REPAIR_MENU);
			repairListWindow.Open();
		}
		else if (state == State.CREATE_WEAPON_SELECT)
		{
			float waitSec = 0f;
			CommonButton button;
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y,false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(OnButtonBack);
			button.Open(waitSec);
			buttonList.Add (button);
			waitSec += 0.1f;
			
			compListWindow.Open ();
		}
		else if (state == State.CONNECT_FIRST_COME)
		{
			//キャラコネの表示
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.FIRST_WEAPON_COME, 1);
			// Update polls checkFinish on this object and moves to START_WAIT when it reports
			// done.
			connectObject = ConnectObject.createObject(base.gameObject, 46, null, null, false);
		}
		else if (state == State.STRENGTH_WEAPON)
		{
			userStatusWindow2.SetTitle(TITLE_STRENGTH_MENU);

			strengthListWindow.Open ();
		}
		else if (state == State.BREAK_WEAPON)
		{
			userStatusWindow2.SetTitle(TITLE_BREAK_MENU);
			
			breakListWindow.Open ();
		}
		else if (state == State.HOME_BACK_SELECT)
		{
			// The 0.3 s wait matches the backdrop's END timer before Update loads
			// SceneQuestSelect.
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	
	private void SetButtonOtherInfoAnimetion(int index, string msg,Vector3 pos)
	{
		Vector3 bgPos = pos;
		// The panel's x is fixed at -32 while its y follows the button; the label is placed 20
		// units above that y.
		bgPos.x = -32f;
		
		
		buttonsBg[index].color = new Color(1f,1f,1f,0f);
		
		buttonsBg[index].transform.localPosition = bgPos;
		
		// The delay grows with the index: 0.2, 0.3 and 0.4 s. The panel then fades over 0.4 s to
		// alpha 0.7843.
		MyTween myTween = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index);
		myTween.Fade(0.7843f);
		myTween.OnFinish += delegate()
		{
			// The label goes under the panel that Start stored in GlobalData, which is uiRoot.
			NGUILabel text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg,-4f, bgPos.y + 20);
			text.setFontSize(20);
			text.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add (text);
		};
		
	}

	/// <summary>
	/// Colliders are disabled so no second press starts another transition during the delay.
	/// FinishState(MAIN_MENU) later cancels these same buttons.
	/// </summary>
	private IEnumerator SetStateDelay(State nextState, float delay)
	{
		foreach(CommonButton cb in buttonList)
		{
			cb.SetColliderEnable(false);
		}
		yield return new WaitForSeconds (delay);
		SetState (nextState);
	}

	//修理ボタン
	private void OnButtonRepair(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		// The listener sits on the button's sprite, so the CommonButton is fetched from the
		// sprite's parent to play the select effect.
		if(_go.transform.parent != null){
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		
		// The 0.5 s gives the select effect time to play before the menu is torn down.
		StartCoroutine(SetStateDelay(State.REPAIR_SELECT, 0.5f));
	}
	
	//作成ボタン
	private void OnButtonCreate(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		
		if(_go.transform.parent != null){
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		
		StartCoroutine(SetStateDelay(State.CREATE_WEAPON_SELECT, 0.5f));
	}
	
	//強化ボタン
	private void OnButtonStrength(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		
		if(_go.transform.parent != null){
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		
		StartCoroutine(SetStateDelay(State.STRENGTH_WEAPON, 0.5f));
	}
	
	//分解ボタン
	private void OnButtonBrak(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		
		if(_go.transform.parent != null){
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		
		StartCoroutine(SetStateDelay(State.BREAK_WEAPON, 0.5f));
	}
	
	//戻るボタンを押したとき
	private void OnButtonHomeBack(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		
		// Unlike the menu buttons, back switches state at once, without the delayed coroutine.
		SetState(State.HOME_BACK_SELECT);
	}
	
	//戻るボタンを押したとき
	private void OnButtonBack(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		
		// Only CREATE_WEAPON_SELECT handles this back button; in any other state it just plays the
		// sound.
		switch(state)
		{
		case State.CREATE_WEAPON_SELECT:
			SetState(State.MAIN_MENU);
			break;
		}
	}

	/// <summary>
	/// touchArea is shown while a weapon icon is being touched and hidden again by
	/// OnEventWeaponIconTouchEnd.
	/// </summary>
	public void OnEventWeaponIconTouch() {
		touchArea.gameObject.SetActive (true);
	}

	public void OnEventWeaponIconTouchEnd() {
		touchArea.gameObject.SetActive (false);
	}
}

/*
 * Runs the bar menu scene as a state machine. Start sets up sound, the sub-windows and the global
 * UI panel reference. It then either opens the quest list directly or waits through START_WAIT and
 * START before showing MAIN_MENU. Update polls timers and each sub-window's finish check, and
 * returns to MAIN_MENU when a window closes. Every change goes through SetState, which runs exit
 * logic for the old state and then entry logic for the new one. MAIN_MENU entry creates buttons,
 * labels and a message, and its exit destroys them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneBarManager : MonoBehaviour {

	public GameObject root;

	public UIPanel uiRoot;

	public AllBarBase allBarBase;

	public UserStatusWindow2 userStatusWindow2;

	public QuestInfoListWindow questInfoListWindow;

	public QuestDeliveryWindow questDeliveryWindow;

	/// <summary>
	/// Indexed by button position: entry 0 sits behind the quest button and entry 1 behind the
	/// delivery button.
	/// </summary>
	public List<SpriteRenderer> buttonsBg;

	/// <summary>
	/// Entry 0 shows the open quest count and entry 1 the deliverable count. Each is activated once
	/// its button in buttonList reports isWait.
	/// </summary>
	public List<NumbersIconsObject> numbersIcons;

	public FriendListWindow friendListWindow;

	public FriendSearchWindow friendSearchWindow;


	private List<NGUILabel> subTitleTextList = new List<NGUILabel>();

	/// <summary>
	/// Holds the labels created when each button background tween finishes. MAIN_MENU exit destroys
	/// them.
	/// </summary>
	private List<NGUILabel> textList = new List<NGUILabel>();

	// ここから酒場メニュー
	private const string TITLE_MAIN_MENU = "酒場";
	private const string TITLE_QUEST_MENU = "クエスト";
	private const string TITLE_DELIVERY_MENU = "納品クエスト";

	private State state;

	private WaitTimeObject waitTime;
	/// <summary>
	/// Filled on MAIN_MENU entry in the order quest, delivery, back, so indexes 0 and 1 line up
	/// with numbersIcons and buttonsBg.
	/// </summary>
	private List<CommonButton> buttonList = new List<CommonButton>();
	/// <summary>
	/// Picked by button index in SetButtonOtherInfoAnimetion; only indexes 0 and 1 are read.
	/// </summary>
	private static readonly string[] BUTTON_INFO_MSG = {
		"お客からいろんな依頼が来てるの。\nちょっと聞いてもらえないかしら？",
		"アイテムなどを納品する依頼よ。\n内容も日によって変わるわよ。",
		"",
	};

	private const string MAIN_MENU_CHAR_NAME = "シャーロット";
	private const string MAIN_MENU_CHAR_MESSAGE = "あら、いらっしゃい！ よく来たわね。\n今日は、何にするかしら？";
	private MessageObject message;

	private NGUILabel charNameText;

	public UnitNumberWindow unitNumberWindow;

	private void Start(){
		GlobalData.Get().uiPanel = uiRoot;
		// サウンド初期化
		GlobalData.Get().soundManager = SoundManager.Get();
		GlobalData.Get().soundManager.stopBgmField();
		GlobalData.Get().soundManager.playBgm( SoundManager.BGM_PUB, false );
		// ボタン初期化
		foreach(NumbersIconsObject ni in numbersIcons){
			ni.Init();
		}
		allBarBase.Init();
		questInfoListWindow.Init();
		questDeliveryWindow.Init();
		
		unitNumberWindow.open();
		// Marks the bar menu as unlocked the first time the scene starts; a nonzero value is left
		// alone.
		if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_BAR) == 0){
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_BAR, 1);
		}
		// A selectQuestTypeId of 1 skips the start waits and goes straight to the quest list. The
		// bar base is opened and then moved, as MAIN_MENU exit would do.
		if (GlobalData.Get().selectQuestTypeId == 1) {
			allBarBase.open();
			allBarBase.move();
			SetState(State.QUEST_INFO);
		} else {
			SetState(State.START_WAIT);
		}
	}

	private void Update(){
		if(state == State.START_WAIT){
			// 待ち時間
			if(waitTime.checkWaitTime()){
				SetState(State.START);
			}
		}
		else if(state == State.START){
			// 待ち時間
			if(waitTime.checkWaitTime()){
				SetState(State.MAIN_MENU);
			}

		}
		else if(state == State.MAIN_MENU){
			// Each count icon stays hidden until its button reports isWait, and is then activated
			// once.
			if(!numbersIcons[0].gameObject.activeSelf){
				if(buttonList[0].isWait()){
					numbersIcons[0].gameObject.SetActive(true);
				}
			}
			if(!numbersIcons[1].gameObject.activeSelf){
				if(buttonList[1].isWait()){
					numbersIcons[1].gameObject.SetActive(true);
				}
			}
		}
		else if(state == State.QUEST_INFO){
			if(questInfoListWindow.isFinished()){
				SetState(State.MAIN_MENU);
			}
		}
		else if(state == State.QUEST_DELIVERY){
			if(questDeliveryWindow.isFinished()){
				SetState(State.MAIN_MENU);
			}
		}
		else if(state == State.FRIEND){
			if(friendListWindow.checkFinish()){
				SetState(State.MAIN_MENU);
			}
		}
		else if(state == State.FRIEND_SEARCH){
			if(friendSearchWindow.checkFinish()){
				SetState(State.MAIN_MENU);
			}
		}
		
		else if(state == State.JEM_SELECT){
		}
		else if(state == State.HOME_BACK_SELECT){
			if(waitTime.checkWaitTime()){
				SceneTransition.LoadLevel("SceneQuestSelect");
			}
		}
	}

	//　メニュー情報
	private enum State{
		/// <summary>
		/// This is the default value of state, so the first SetState call matches no exit branch.
		/// </summary>
		NON,
		START_WAIT,
		START,
		MAIN_MENU,
		QUEST_INFO,
		QUEST_DELIVERY,
		FRIEND,
		FRIEND_SEARCH,

		JEM_SELECT,
		HOME_BACK_SELECT,
	}

	private void SetState(State nextState){
		// Exit runs while state still holds the old value and receives the target, so it can
		// choose by destination. Entry then receives the old state, so it can choose by origin.
		FinishState(nextState);
		State prevState = state;
		state = nextState;
		StartState(prevState);
	}

	private void FinishState(State nextState){
		if(state == State.START_WAIT){
		}
		else if(state == State.START){
		}
		else if(state == State.MAIN_MENU){
			// Leaving for home ends the bar base, FRIEND_SEARCH leaves it untouched, and any other
			// target moves it. Entry mirrors this by skipping open when coming back from
			// FRIEND_SEARCH.
			if(nextState == State.HOME_BACK_SELECT){
				allBarBase.end();
			}else if(nextState != State.FRIEND_SEARCH){
				allBarBase.move();
			}
			if(message != null){
				message.setActive(false);
				message = null;
			}
			if(charNameText != null){
				Destroy(charNameText.gameObject);
				charNameText = null;
			}
			// Every object built by MAIN_MENU entry is torn down here, so the next entry can build
			// a fresh set without duplicates.
			for(int i = 0; i < buttonList.Count; i++){
				buttonList[i].Cancel( 0, false );
			}
			buttonList.Clear();
			foreach(SpriteRenderer sr in buttonsBg){
				sr.gameObject.SetActive(false);
			}
			for(int i = 0; i < textList.Count; i++){
				Destroy(textList[i].gameObject);
			}
			foreach(NumbersIconsObject ni in numbersIcons){
				ni.gameObject.SetActive(false);
			}
			textList.Clear();
			unitNumberWindow.setActive(false);
		}
		else if(state == State.QUEST_INFO){
			for(int i = 0; i < buttonList.Count; i++){
				buttonList[i].Cancel( 0, false );
			}
			buttonList.Clear();
		}
		else if(state == State.QUEST_DELIVERY){

		}
		else if(state == State.FRIEND){
		}
		else if(state == State.FRIEND_SEARCH){
			for(int i = 0; i < buttonList.Count; i++){
				buttonList[i].Cancel( 0, false );
			}
			buttonList.Clear();
		}
		else if(state == State.JEM_SELECT){
		}
		else if(state == State.HOME_BACK_SELECT){
		}
	}
	private void StartState(State prevState){
		if(state == State.START_WAIT){
			// 待ち時間
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == State.START){
			// 待ち時間
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if(state == State.MAIN_MENU){
			if(prevState != State.FRIEND_SEARCH){
				allBarBase.open();
			}
			userStatusWindow2.SetTitle(TITLE_MAIN_MENU);
			message = MessageObject.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_MESSAGE, -30, -110);
			charNameText = NGUILabel.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_NAME, 160, -10, 2);
			charNameText.setFontSize(26);
			charNameText.setFontColor(1);
			charNameText.setEffectOutline(Color.black);
			// The name label starts fully transparent so the tween below can fade it in to alpha
			// 1.
			charNameText.setFontColor(new Color(1, 1, 1, 0));
			MyTween.Add(charNameText.gameObject, 0.1f, 0.3f, MyTween.Loop.ONCE).FadeUIWidget(1);
			
			foreach(SpriteRenderer sr in buttonsBg){
				sr.gameObject.SetActive(true);
			}
			
			int count = 0;
			Vector3 pos = DefineData.MENU_BUTTON_BASE_POS_2;

			CommonButton button;
			// Each button's Open gets 0.1 more than the one before: 0, 0.1 and 0.2 for quest,
			// delivery and back.
			float add_time = 0.1f;
			float button_time = 0;
			
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.QUEST, pos.x, pos.y, true);
			button.Open(button_time);
			buttonList.Add(button);
			// A locked menu gets a gray button with no onUp handler, and shows the lock message in
			// place of the info text.
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.BAR_QUEST)){
				// ボタン登録
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonQuestInfo;
				
				SetButtonOtherInfoAnimetion(count, BUTTON_INFO_MSG[count], pos);
			}else{
				button.SetColor(Color.gray);
				SetButtonOtherInfoAnimetion(count, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.BAR_QUEST), pos);
			}
			count++;
			// Buttons stack downward from MENU_BUTTON_BASE_POS_2 in steps of MENU_BUTTON_ADD_POSY.
			// count also indexes buttonsBg and BUTTON_INFO_MSG.
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			button_time += add_time;

			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.QUEST_DELIVERY, pos.x, pos.y, true);
			button.Open(button_time);
			buttonList.Add(button);
			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.BAR_QUEST_DELIVERY)){
				// ボタン登録
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonQuestDelivery;
				
				SetButtonOtherInfoAnimetion(count, BUTTON_INFO_MSG[count], pos);
				int num = QuestDeliveryMasterData.Get.GetCanDeliveryNum();
				numbersIcons[1].SetButtonNumber(num);
			}else{
				button.SetColor(Color.gray);
				SetButtonOtherInfoAnimetion(count, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.BAR_QUEST_DELIVERY), pos);
			}
			count++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			button_time += add_time;

			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			// The back button gets its handler whatever the unlock state.
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonHomeBack;
			button.Open(button_time);
			buttonList.Add(button);
			button_time += 0.1f;

			 int openQuestNum = QuestSubMasterData.Get.GetOpenQuestNum();
			numbersIcons[0].SetButtonNumber(openQuestNum);
			unitNumberWindow.setActive(true);
		}
		else if(state == State.QUEST_INFO){
			userStatusWindow2.SetTitle(TITLE_QUEST_MENU);
			// With selectQuestTypeId 1, a chapter clear flag of 1 is passed on to QuestClear with
			// the chapter and then reset, so it is handled only once. Otherwise the list opens
			// normally.
			if( GlobalData.Get().selectQuestTypeId == 1 ){
				if( GlobalData.Get().quest_select_chapter_clear_flag == 1 ){
					questInfoListWindow.QuestClear( GlobalData.Get().selectChapterId );
					GlobalData.Get().quest_select_chapter_clear_flag = 0;
				} else {
					questInfoListWindow.Open();
				}
				GlobalData.Get().selectStageClearFlag = 2;
			} else {
				// In the other case the current list page is copied to barQuestPage before the
				// list opens.
				GlobalData.Get().barQuestPage = questInfoListWindow.page;
				questInfoListWindow.Open();
			}
		}
		else if(state == State.QUEST_DELIVERY){
			userStatusWindow2.SetTitle(TITLE_DELIVERY_MENU);
			questDeliveryWindow.Open();
		}
		else if(state == State.FRIEND){
			friendListWindow.open();
		}
		else if(state == State.FRIEND_SEARCH){
			friendSearchWindow.open();
		}
		
		else if(state == State.JEM_SELECT){
		}
		else if(state == State.HOME_BACK_SELECT){
			// 待ち時間
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	/// <summary>ボタンが表示された後の説明文などを表示</summary>
	/// <param name="index">ボタンindex</param>
	private void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos){
		Vector3 bgPos = pos;
		// The background is placed at x -32 on the same row as its button.
		bgPos.x = -32f;

		buttonsBg[index].color = new Color(1, 1, 1, 0);
		buttonsBg[index].transform.localPosition = bgPos;
		// The third argument grows by 0.1 per index (0.2, then 0.3), which staggers the
		// backgrounds the same way as the buttons.
		MyTween tw = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index, MyTween.Loop.ONCE);
		tw.Fade(0.7843f);
		// The text is created only after the background tween finishes, 20 units above the
		// background. It is kept in textList so MAIN_MENU exit can destroy it.
		tw.OnFinish += () => {

			NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -4, bgPos.y + 20);
			label.setFontSize(20);
			label.setFontColor(1);
			textList.Add(label);
		};
	}

	private IEnumerator SetStateDelay(State nextState, float delay){
		// Colliders are turned off first, so no further tap registers during the delay.
		foreach(CommonButton cb in buttonList){
			cb.SetColliderEnable(false);
		}
		yield return new WaitForSeconds(delay);
		SetState(nextState);
	}

	// ボタン処理
	private void OnButtonQuestInfo(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		if(_go.transform.parent != null){
			// The tapped object is the button's sprite child, so the CommonButton is looked up on
			// its parent.
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		// The state change waits 0.5 s, while the select effect runs, before MAIN_MENU exit
		// cancels the buttons.
		StartCoroutine(SetStateDelay(State.QUEST_INFO, 0.5f));

	}

	private void OnButtonQuestDelivery(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		if(_go.transform.parent != null){
			CommonButton cb = _go.transform.parent.gameObject.GetComponent<CommonButton>();
			if(cb != null){
				cb.SelectEffect();
			}
		}
		StartCoroutine(SetStateDelay(State.QUEST_DELIVERY, 0.5f));
	}

	private void OnButtonFriend(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		SetState(State.FRIEND);
	}

	private void OnButtonFriendSearch(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		SetState(State.FRIEND_SEARCH);
	}

	private void OnButtonJemShop(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0, 0);
		}
		SetState(State.JEM_SELECT);
	}

	private void OnButtonHomeBack(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0, 0, 1, 0, 0);
		}
		// The state changes immediately; the scene load waits for the 0.3 s timer set on
		// HOME_BACK_SELECT entry.
		SetState(State.HOME_BACK_SELECT);
	}

	private void OnButtonBack(GameObject _go){
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0, 0, 1, 0, 0);
		}
		// Only the quest list and the two friend states return to MAIN_MENU. In any other state
		// only the sound plays.
		switch(state){
		case State.QUEST_INFO:
		case State.FRIEND:
		case State.FRIEND_SEARCH:
			SetState(State.MAIN_MENU);
			break;
		}
	}

}

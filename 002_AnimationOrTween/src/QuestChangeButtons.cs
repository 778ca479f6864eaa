/*
 * Drives a quest-type tab bar with three index slots: slot 0 is the main quest button, slot 1 is
 * an empty placeholder, and slot 2 is the event quest button. Init finds the child objects, adds
 * colliders and touch handlers, and fills the buttons, buttonActionObjs and numbersIcons lists in
 * that same slot order. It then reads the unlock state and draws the selected tab. CheckUnlock may
 * queue unlock messages that the caller collects through GetUnlockViewMessageList and shows later.
 * Once those views end, the event button is recoloured and its chapter-count badge is refreshed.
 * Touch handlers switch the highlighted tab and report the chosen type id to the listener.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class QuestChangeButtons : MonoBehaviour {
	/// <summary>
	/// Receives the chosen quest type, either 0 for main or 2 for event.
	/// </summary>
	public interface EventListner {
		/// <summary>
		/// クエストプレート選択
		/// </summary>
		/// <param name="_typeId">Type id.</param>
		void eventQuestTypePlate(int _typeId);
	}
	
	private GameObject mainButton;
	private GameObject eventButton;

	private List<GameObject> buttons = new List<GameObject>();
	/// <summary>
	/// Keys into each button's dictionary of child objects that are switched on and off as the
	/// button's state changes.
	/// </summary>
	private enum ActionObj : int{
		ColliderObj = 0,
		ActiveWindow = 1,
		NoneActiveWindow = 2,
		Dicision = 3,
	};

	/// <summary>
	/// Indexed by slot like buttons; slot 1 holds null, and SetButtonActive skips it.
	/// </summary>
	private List<Dictionary<ActionObj, GameObject>> buttonActionObjs = new List<Dictionary<ActionObj, GameObject>>();

	/// <summary>
	/// Unlock flags per slot; index 2 gates the event button's touch handler.
	/// </summary>
	private List<bool> activeFlgs = new List<bool> { true, false, false };

	private UI2DSprite nguiFade;


	/// <summary>
	/// Slot 2 holds the event button's badge renderer; slots 0 and 1 are null.
	/// </summary>
	private List<SpriteRenderer> numbersIcons = new List<SpriteRenderer>();

	private List<UnlockViewWindow.ViewData> unlockViewMessageList = new List<UnlockViewWindow.ViewData>();
	
	private EventListner listner;

	private Sprite[] numbersSpList;


	public void Init(EventListner listner, int selectType){

		this.listner = listner;


		numbersSpList = AssetBundleManager.instance.LoadSliceSprites("Sprites/Common", "numbersIcon", ".png", true);



		GameObject mainObj = transform.FindChild("0 Main").gameObject;
		buttons.Add(mainObj);
		BoxCollider2D mainBox = mainObj.AddComponent<BoxCollider2D>();
		mainBox.size = new Vector2(180f, 50f);
		mainBox.center = new Vector2(-125f, 315f);
		MyEventListener.Get(mainBox.gameObject).onUp = OnButtonEventMainSelect;

		Dictionary<ActionObj, GameObject> mainDic = new Dictionary<ActionObj, GameObject>();
		
		mainDic.Add(ActionObj.ColliderObj, mainBox.gameObject);
		mainDic.Add(ActionObj.ActiveWindow, mainObj.transform.FindChild("A Button main").gameObject);
		mainDic.Add(ActionObj.NoneActiveWindow, mainObj.transform.FindChild("B Button main").gameObject);
		mainDic.Add(ActionObj.Dicision, mainObj.transform.FindChild("0 Quest button dicision").gameObject);

		buttonActionObjs.Add(mainDic);


		// Placeholder entries keep slot 1 aligned across buttons, buttonActionObjs and
		// numbersIcons, so index 2 still refers to the event button.
		numbersIcons.Add(null);


		buttons.Add(null);

		buttonActionObjs.Add(null);
		
		numbersIcons.Add(null);


		GameObject eventObj = transform.FindChild("2 Event").gameObject;
		buttons.Add(eventObj);
		BoxCollider2D eventBox = eventObj.AddComponent<BoxCollider2D>();
		eventBox.size = new Vector2(180f, 50f);
		eventBox.center = new Vector2(235f, 315f);
		MyEventListener.Get(eventBox.gameObject).onUp = OnButtonEventEventSelect;

		Dictionary<ActionObj, GameObject> eventDic = new Dictionary<ActionObj, GameObject>();
		
		eventDic.Add(ActionObj.ColliderObj, eventBox.gameObject);
		eventDic.Add(ActionObj.ActiveWindow, eventObj.transform.FindChild("A Button main").gameObject);
		eventDic.Add(ActionObj.NoneActiveWindow, eventObj.transform.FindChild("B Button main").gameObject);
		eventDic.Add(ActionObj.Dicision, eventObj.transform.FindChild("0 Quest button dicision").gameObject);
		
		buttonActionObjs.Add(eventDic);

		numbersIcons.Add(eventObj.transform.FindChild("numbersIcon").gameObject.GetComponent<SpriteRenderer>());


		// Shared fade overlay, dimmed while a lock message is open.
		nguiFade = GlobalData.Get().uiPanel.transform.FindChild("fade").GetComponent<UI2DSprite>();



		activeFlgs[0] = true;
		activeFlgs[1] = (MenuUnlockPlayData.Get.GetUnlockState(MenuUnlockMasterData.MenuType.SUB_QUEST) == MenuUnlockPlayData.UnlockState.UNLOCK);
		activeFlgs[2] = (MenuUnlockPlayData.Get.GetUnlockState(MenuUnlockMasterData.MenuType.EVENT_QUEST) == MenuUnlockPlayData.UnlockState.UNLOCK);

		
		// Runs after the flags are read, because it only checks the master data when the event
		// flag is still false.
		CheckUnlock();



		for(int i = 0; i < buttons.Count; i++)
		{
			// Passes false so that the first draw shows no decision flash.
			SetButtonActive(i, (i == selectType), false);
		}

	}

	/// <summary>
	/// Rebuilds the queue of unlock views for the event quest. If the play data already marks it
	/// unlocked, only the badge is refreshed. Otherwise the master data decides. When it allows the
	/// unlock and has a message, the unlock is saved and a view is queued, and that view turns the
	/// button white and shows the badge when it ends. In every other case the button stays gray.
	/// </summary>
	private void CheckUnlock()
	{
		unlockViewMessageList.Clear();

		// Only a still-locked event quest is checked against the master data.
		if (!activeFlgs[2]) {

			activeFlgs[2] = MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.EVENT_QUEST);

			SpriteRenderer sp = buttonActionObjs[2][ActionObj.NoneActiveWindow].GetComponent<SpriteRenderer>();
			if (activeFlgs [2]) {
				sp.color = Color.gray;

				string message = MenuUnlockMasterData.Get.GetUnlockMessage (MenuUnlockMasterData.MenuType.EVENT_QUEST);
				
				if (!string.IsNullOrEmpty (message)) {
                    // Saving the unlock here means the next Init reads it from play data and goes
                    // straight to EventNotification.
                    MenuUnlockPlayData.Get.SetUnlockState(MenuUnlockMasterData.MenuType.EVENT_QUEST, MenuUnlockPlayData.UnlockState.UNLOCK);
					
					UnlockViewWindow.ViewData viewData
						= new UnlockViewWindow.ViewData (string.Empty, message, null);
					
					// The recolour and the badge are deferred until the player has seen the unlock
					// message.
					viewData.onViewEnd += () => {
						sp.color = Color.white;
						EventNotification();
					};
					unlockViewMessageList.Add (viewData);
				}
			} else {
				sp.color = Color.gray;
			}
		}
        else
        {
            EventNotification();
        }
	}

	/// <summary>
	/// 個数通知
	/// </summary>
	private void EventNotification(){
		// Counts event chapters and shows that count as a sprite from the sliced numbers sheet,
		// capped at 10. A count of 3 uses numbersSpList[2], 15 is capped to 10 and uses
		// numbersSpList[9], and 0 hides the badge.
		List<QuestEventMasterData.ChapterData> chapterDataList = QuestEventMasterData.Get.GetChapterList(true);
		
		int number = chapterDataList.Count;
		if(number > 0){
			if(10 < number){
				number = 10;
			}
			numbersIcons[2].sprite = numbersSpList[number-1];
			numbersIcons[2].gameObject.SetActive(true);
		}else{
			//表示なし
			numbersIcons[2].sprite = null;
			numbersIcons[2].gameObject.SetActive(false);
		}
	}

	public List<UnlockViewWindow.ViewData> GetUnlockViewMessageList(){
		return unlockViewMessageList;
	}
	public void ClearUnlockViewMessageList(){
		unlockViewMessageList.Clear ();
	}

	/// <summary>
	/// Shows the active or inactive look for one slot. The selected button's collider is disabled
	/// so it cannot be pressed again. The decision flash plays only when the slot is active and
	/// dicision is true.
	/// </summary>
	private void SetButtonActive(int index, bool active, bool dicision = true)
	{
		//アンロック情報がない場合はスルー
		if (buttonActionObjs [index] == null) {
			return;
		}

		BoxCollider2D button = buttonActionObjs[index][ActionObj.ColliderObj].GetComponent<BoxCollider2D>();

		button.enabled = (!active);
		buttonActionObjs[index][ActionObj.ActiveWindow].SetActive(active);
		buttonActionObjs[index][ActionObj.NoneActiveWindow].SetActive(!active);
		if(active && dicision){
			StartCoroutine(DicisionEffect(buttonActionObjs[index][ActionObj.Dicision]));
		}
	}


	/// <summary>
	/// Shows the decision object for one second, then hides it again.
	/// </summary>
	private IEnumerator DicisionEffect(GameObject dicisionObj){
		dicisionObj.SetActive(true);
		yield return new WaitForSeconds(1f);
		dicisionObj.SetActive(false);
	}






	private void OnButtonEventMainSelect(GameObject _go)
	{
		// With no listener set, nothing changes, not even the highlight.
		if(listner != null)
		{
			for(int i = 0; i < 3; i++)
			{
				SetButtonActive(i, (i == 0), true);
			}
			listner.eventQuestTypePlate (0);
		}
	}

	private void OnButtonEventEventSelect(GameObject _go)
	{
		// A locked event button shows the lock message over a dimmed fade instead of switching
		// tabs, and the fade is cleared when the message window finishes.
		if(activeFlgs[2])
		{
			if(listner != null)
			{
				for(int i = 0; i < 3; i++)
				{
					SetButtonActive(i, (i == 2), true);
				}
				listner.eventQuestTypePlate (2);
			}
		}
		else {
			
			string message = MenuUnlockMasterData.Get.GetLockMessage (MenuUnlockMasterData.MenuType.EVENT_QUEST);
			
			MyTween.Add(nguiFade.gameObject, 0.1f, 0f).FadeUIWidget (0.7f);
			
			MessageWindow mess =  MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, message, 180, true);
			mess.onFinish += () => {
				MyTween.Add(nguiFade.gameObject, 0.1f, 0f).FadeUIWidget (0f);
			};
		}
	}
}

/*
 * Drives a two-button quest-type selector with a main button and an event button. The list index
 * is 0 for main and 1 for event, but the type id reported to the listener for the event button is
 * 2. Init gathers each button's sprite, waiting effect, decision effect, badge and main-button
 * gear sprites into lists that share the same index order. It reads the unlock flag from a general
 * parameter, runs CheckUnlock, and then draws the selected button. Unlock views queued by
 * CheckUnlock are taken out by the caller, and when each view ends it reveals the event button and
 * its chapter badge.
 */
using UnityEngine;

using System.Collections.Generic;

public class QuestChangeButtons2 : MonoBehaviour {
	public interface EventListner {
		/// <summary>
		/// クエストプレート選択
		/// </summary>
		/// <param name="_typeId">Type id.</param>
		void eventQuestTypePlate(int _typeId);
	}

	public GameObject touchArea;

	/// <summary>
	/// Local positions of the four main-button gears, in the same order they are added to
	/// gearAnimes[0]. The open set moves each gear outward, for example (-16,17) to (-20,17) and
	/// (0,-22) to (0,-25).
	/// </summary>
	private static readonly List<Vector3> GEAR_CLOSE_POS = new List<Vector3>
	{   
		new Vector3(0f, 22f, 0f),
		new Vector3(-16f, 17f, 0f),
		new Vector3(16, 17f, 0f),
		new Vector3(0f, -22f, 0f)
	};
	
	private static readonly List<Vector3> GEAR_OPEN_POS = new List<Vector3>
	{   
		new Vector3(0f, 25f, 0f),
		new Vector3(-20f, 17f, 0f),
		new Vector3(20, 17f, 0f),
		new Vector3(0f, -25f, 0f)
	};

	private QuestChangeButtons2.EventListner listner;
	
	private List<SpriteRenderer> buttons = new List<SpriteRenderer>();
	private List<GameObject> buttonEffects = new List<GameObject>();
	private List<GameObject> buttonDecisionEffects = new List<GameObject>();
	/// <summary>
	/// Only indices 0 and 1 are used here; index 1 gates the event button.
	/// </summary>
	private List<bool> activeFlgs = new List<bool> { true, false, false };
	private UI2DSprite nguiFade;
	private MessageWindow messageWindow;

	private List<NumbersIconsObject> numbersIcons = new List<NumbersIconsObject>();

	private List<List<GearAnimetion>> gearAnimes = new List<List<GearAnimetion>>();

	private List<UnlockViewWindow.ViewData> unlockViewMessageList = new List<UnlockViewWindow.ViewData>();

	public void Init(QuestChangeButtons2.EventListner listner, int selectType){

		this.listner = listner;

		// Maps the listener's type id 2 to list index 1. Type id 0 stays at index 0.
		int selectTypeTemp = selectType;
		if(selectTypeTemp == 2){
			selectTypeTemp = 1;
		}

		//メインボタン
		SpriteRenderer mainSprite		  = transform.FindChild("ButtonMain").gameObject.GetComponent< SpriteRenderer >();
		GameObject mainEffect			  = mainSprite.transform.FindChild("button effect A wait").gameObject;

		buttons.Add(mainSprite);
		buttonEffects.Add(mainEffect);

		GameObject mainDecisionEffect	  = mainSprite.transform.FindChild("button effect A decision").gameObject;
		buttonDecisionEffects.Add(mainDecisionEffect);
		// A null entry keeps numbersIcons aligned with buttons, so index 1 is the event badge.
		numbersIcons.Add(null);

		gearAnimes.Add(new List<GearAnimetion>());
		gearAnimes[0].Add(mainSprite.transform.FindChild("GearSp1-1").gameObject.GetComponent<GearAnimetion>());
		gearAnimes[0].Add(mainSprite.transform.FindChild("GearSp1-2").gameObject.GetComponent<GearAnimetion>());
		gearAnimes[0].Add(mainSprite.transform.FindChild("GearSp1-3").gameObject.GetComponent<GearAnimetion>());
		gearAnimes[0].Add(mainSprite.transform.FindChild("GearSp2").gameObject.GetComponent<GearAnimetion>());

		//イベントボタン
		SpriteRenderer eventSprite		  = transform.FindChild("ButtonEvent").gameObject.GetComponent< SpriteRenderer >();
		GameObject eventEffect			  = eventSprite.transform.FindChild("Button effect event wait").gameObject;
		
		buttons.Add(eventSprite);
		buttonEffects.Add(eventEffect);

		GameObject eventDecisionEffect	  = eventSprite.transform.FindChild("Button effect event decision").gameObject;
		buttonDecisionEffects.Add(eventDecisionEffect);
		NumbersIconsObject eventNumbersIcon  = eventSprite.transform.FindChild("NumbersIcons").gameObject.GetComponent<NumbersIconsObject>();
		eventNumbersIcon.Init();
		numbersIcons.Add(eventNumbersIcon);


		// Both handlers sit on the sprite objects themselves, whose colliders SetButtonActive
		// switches on and off.
		MyEventListener.Get(buttons[0].gameObject).onUp = OnButtonEventMainSelect;
		MyEventListener.Get(buttons[1].gameObject).onUp = OnButtonEventEventSelect;


		nguiFade = GlobalData.Get().uiPanel.transform.FindChild("fade").GetComponent<UI2DSprite>();



		activeFlgs[0] = true;
		// A parameter value of -1 means the event quest is locked; any other value counts as
		// unlocked.
		activeFlgs[1] = (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_EVENT_QUEST) != -1);

		
		CheckUnlock();


		//最初の押しなし状態
		int index = 0;
		foreach(SpriteRenderer button in buttons)
		{
			SetButtonActive(index, index == selectTypeTemp, false);
			index++;
		}
	}

	/// <summary>
	/// Keeps the event button gray while it is locked. When the master data now allows the unlock
	/// and supplies a message, the unlock is stored in both the play data and the general
	/// parameter, and a view is queued. When that view ends, it whitens the button, shows the badge
	/// and flashes the decision effect for one second. If the event quest was already unlocked,
	/// only the badge is refreshed.
	/// </summary>
	private void CheckUnlock()
	{
		unlockViewMessageList.Clear ();

		if (!activeFlgs[1]) {

			activeFlgs[1] = MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.EVENT_QUEST);
			
			SpriteRenderer sp = buttons[1];
			sp.color = Color.gray;
			if (activeFlgs [1]) {
				string message = MenuUnlockMasterData.Get.GetUnlockMessage (MenuUnlockMasterData.MenuType.EVENT_QUEST);
				
				if (!string.IsNullOrEmpty (message)) {
                    MenuUnlockPlayData.Get.SetUnlockState(MenuUnlockMasterData.MenuType.EVENT_QUEST, MenuUnlockPlayData.UnlockState.UNLOCK);
					// Setting the parameter to 1 makes the next Init read the event quest as
					// unlocked, and it lets EventNotification show the count.
					GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_EVENT_QUEST, 1);

					UnlockViewWindow.ViewData viewData
                        = new UnlockViewWindow.ViewData(string.Empty, message, null);
					
					viewData.onViewEnd += () => {
						sp.color = Color.white;
						EventNotification();
						buttonDecisionEffects[1].SetActive(true);
						StartCoroutine(Util.DelaySetActive(buttonDecisionEffects[1], false, 1f));
						
					};
					// Waits 1 second after the view ends, as configured on the view data.
					viewData.viewEndWaitTime = 1f;
					unlockViewMessageList.Add (viewData);
				}
				
			}

		} else {
			EventNotification();
		}

	}

	/// <summary>
	/// 個数通知
	/// </summary>
	public void EventNotification(){
		// The badge is updated only when the unlock parameter is not -1, so a locked button never
		// shows a count.
		int unlockAfter = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_EVENT_QUEST);
		if(unlockAfter != -1){
			List<QuestEventMasterData.ChapterData> chapterDataList = QuestEventMasterData.Get.GetChapterList(true);
            int number = chapterDataList.Count;

			numbersIcons[1].SetButtonNumber(number);
		}
	}
	
	public List<UnlockViewWindow.ViewData> GetUnlockViewMessageList(){
		return unlockViewMessageList;
	}

	public void ClearUnlockViewMessageList(){
		unlockViewMessageList.Clear ();
	}

	/// <summary>
	/// Highlights only the given list index, with the decision effect enabled, and resets every
	/// other button.
	/// </summary>
	public void SetButtonActiveIndex(int index){
		int indexTemp = 0;
		foreach(SpriteRenderer button in buttons)
		{
			SetButtonActive(indexTemp, indexTemp == index, true);
			indexTemp++;
		}
	}

	/// <summary>
	/// Disables the active button's collider so it cannot be pressed again, and shows its waiting
	/// effect. Only index 0 has gears; they move to GEAR_OPEN_POS when active and to GEAR_CLOSE_POS
	/// otherwise, indexed by gear position.
	/// </summary>
	private void SetButtonActive(int index, bool active, bool decision = true)
	{
		//Collider
		((SpriteRenderer)buttons[index]).gameObject.collider2D.enabled = (!active);

		buttonEffects[index].gameObject.SetActive(active);
		
		if(active && decision){
			buttonDecisionEffects[index].SetActive(true);
			StartCoroutine(Util.DelaySetActive(buttonDecisionEffects[index], false, 1f));
		}
		
		if (index == 0) {
			if(active)
			{
				for (int i = 0; i < gearAnimes[index].Count; i++) {
					gearAnimes[index][i].transform.localPosition = GEAR_OPEN_POS[i];
				}
			}else
			{
				for (int i = 0; i < gearAnimes[index].Count; i++) {
					gearAnimes[index][i].transform.localPosition = GEAR_CLOSE_POS[i];
				}
			}
        }
    }

	public void OnButtonEventMainSelect(GameObject _go)
	{
		if(listner != null)
		{
			SetButtonActiveIndex(0);
			listner.eventQuestTypePlate (0);
		}
	}

	public void OnButtonEventEventSelect(GameObject _go)
	{
		// A locked press plays the decision sound if a sound manager exists, and it shows
		// touchArea. It also turns off the event collider so the button cannot be pressed again
		// while the lock message is open. Both are restored, and the fade cleared, when the window
		// finishes.
		if(activeFlgs[1])
		{
			if(listner != null)
			{
				SetButtonActiveIndex(1);
				// Reports type id 2 even though the list index is 1.
				listner.eventQuestTypePlate (2);
			}
		}
		else {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
            }

			touchArea.SetActive(true);
			((SpriteRenderer)buttons[1]).gameObject.collider2D.enabled = false;

			string message = MenuUnlockMasterData.Get.GetLockMessage (MenuUnlockMasterData.MenuType.EVENT_QUEST);

			MyTween.Add(nguiFade.gameObject, 0.1f, 0f).FadeUIWidget (0.7f);
			MessageWindow mess =  MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, message, 180, true);
			mess.onFinish += () => {
				touchArea.SetActive(false);
				((SpriteRenderer)buttons[1]).gameObject.collider2D.enabled = true;

				MyTween.Add(nguiFade.gameObject, 0.1f, 0f).FadeUIWidget (0f);
			};
		}
	}
}

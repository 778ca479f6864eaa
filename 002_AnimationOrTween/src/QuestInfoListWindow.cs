/*
 * Shows the player's sub-chapter quests as a swipeable, filterable and sortable list, six per
 * page, and runs the flow from opening the list to starting a quest or playing a clear animation.
 * Init must run first; Open, QuestClear and Close then drive a state machine whose current state
 * is polled each frame in Update. SetState always ends the old state in FinishState before
 * starting the new one in StartState. Filter and Sort rebuild viewList from the master chapter
 * list, and SetPage fills the containers for the current page. Drags on the containers or the
 * background collider move the list and its labels, and tweens either change the page or snap the
 * list back.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestInfoListWindow : MonoBehaviour
									,QuestFilterWindow.EventListner
									,QuestSortWindow.EventListner
									,QuestDetailExecWindow2.EventListner
									,QuestInfoListContainer2.EventListner
{
	/// <summary>
	/// Page size and the number of list containers Init creates; SetPage and the open and close
	/// timings all assume each page holds this many entries.
	/// </summary>
	const int PAGE_VIEW_NUM = 6;
	/// <summary>
	/// Horizontal distance that listObj and textLabelRoot slide to during a swipe before they jump
	/// to the opposite side and slide back to 0.
	/// </summary>
	const int OUT_POS_X = 700;

	public GameObject		root;
	public GameObject		touchArea;
	public QuestDetailExecWindow2 detailExecWindow;
	/// <summary>
	/// Separate container parented to this object and created with a null listener; only the
	/// quest-clear states use it, so it stays hidden otherwise.
	/// </summary>
	QuestInfoListContainer2  clearContainer;
	GameObject				textLabelRoot;
	GameObject				pageObj;
	GameObject				pageLeftObj;
	GameObject				pageRightObj;
	GameObject				pageButtonLeftEffect;
	GameObject				pageButtonRightEffect;
	public UI2DSprite		nguiFade;

	/// <summary>
	/// NON is the idle state; isFinished reports true only there, and CLOSE returns to it after a
	/// short wait.
	/// </summary>
	State					state = State.NON;
	public GameObject		listObj;
	SelectWindow 			selectWindow;
	MessageWindow 			messageWindow;
	ConnectObject			connectObject;
	WaitTimeObject			waitTime;
	List<CommonButton>		buttonList = new List<CommonButton>();
	List<QuestInfoListContainer2> containers = new List<QuestInfoListContainer2>();

	NGUILabel				pageLabelTitle;
	NGUILabel				pageLabelNum;
	GameObject				sortButton;
	GameObject				sortButtonEffect;
	GameObject				filterButton;
	GameObject				filterButtonEffect;
	GameObject				bgCollider;
	/// <summary>
	/// Kept at 1 or more by SetPage, so the modulo in the page buttons never divides by zero.
	/// </summary>
	int						pageMax = 1;

	QuestSubMasterData.ChapterData	selectChapter	= null;
	/// <summary>
	/// Set after the first successful server fetch and asset load, so later Open calls go straight
	/// to OPEN.
	/// </summary>
	bool					getStateFlg				= false;
	List<QuestSubMasterData.ChapterData>	subList = new List<QuestSubMasterData.ChapterData>();
	/// <summary>
	/// Built by Filter as filterPriority1List followed by filterPriority2List; SetPage takes slices
	/// of it.
	/// </summary>
	List<QuestSubMasterData.ChapterData>	viewList = new List<QuestSubMasterData.ChapterData>();
	List<QuestSubMasterData.ChapterData>	filterPriority1List = new List<QuestSubMasterData.ChapterData>();
	List<QuestSubMasterData.ChapterData>	filterPriority2List = new List<QuestSubMasterData.ChapterData>();
	Loading					loadingObj				= null;
	/// <summary>
	/// -1 means no clear animation is pending; LOAD_ASSET_BUNDLE uses this to choose between OPEN
	/// and QUEST_CLEAR.
	/// </summary>
	int						clearChapterId			= -1;
	/// <summary>
	/// Parallel to GENERAL_PARAMS: QUEST_CLEAR_END checks entry i of both arrays together, so they
	/// must keep the same length and order.
	/// </summary>
	MenuUnlockMasterData.MenuType[]	MENU_TYPES		= new MenuUnlockMasterData.MenuType[]
	{
		MenuUnlockMasterData.MenuType.SHOP,
		MenuUnlockMasterData.MenuType.WEAPON,
		MenuUnlockMasterData.MenuType.MONSTER,
		MenuUnlockMasterData.MenuType.CLASS_CHANGE,
		MenuUnlockMasterData.MenuType.EVENT_QUEST,
		MenuUnlockMasterData.MenuType.WEAPON_CLAFT,
	};
	int[]					GENERAL_PARAMS			= new int[]
	{
		(int)GeneralParamData.ParamKey.MENU_ALART_SHOP,
		(int)GeneralParamData.ParamKey.MENU_ALART_WEAPON,
		(int)GeneralParamData.ParamKey.MENU_ALART_MONSTER,
		(int)GeneralParamData.ParamKey.MENU_ALART_CLASSCHANGE,
		(int)GeneralParamData.ParamKey.MENU_ALART_AREA,
		(int)GeneralParamData.ParamKey.MENU_ALART_CLOUD,
	};

	/// <summary>
	/// Zero-based index of the page shown; SetPage clamps it into 0..pageMax-1.
	/// </summary>
	public int page
	{
		get;
		protected set;
	}

	/// <summary>
	/// Looks up child objects by name, hooks up button and collider events, creates the containers
	/// and builds the page labels on the global UI panel. The labels and page controls stay hidden
	/// until the OPEN state ends.
	/// </summary>
	public void Init()
	{
		listObj			= transform.FindChild("List").gameObject;
		filterButton	= transform.FindChild("FilterButton").gameObject;
		MyEventListener.Get(filterButton).onUp = OnButtonFilter;
		filterButtonEffect = filterButton.transform.FindChild("button effect C decision").gameObject;
		sortButton		= transform.FindChild("SortButton").gameObject;
		MyEventListener.Get(sortButton).onUp = OnButtonSort;
		sortButtonEffect = sortButton.transform.FindChild("button effect C decision").gameObject;
		pageObj			= transform.FindChild("Page").gameObject;
		pageLeftObj		= pageObj.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageLeftObj.transform.FindChild("button effect E decision").gameObject;
		pageRightObj	= pageObj.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageRightObj.transform.FindChild("button effect E decision").gameObject;
		MyEventListener.Get(pageLeftObj).onUp  = OnButtonPageLeft;
		MyEventListener.Get(pageRightObj).onUp = OnButtonPageRight;
		pageObj.gameObject.SetActive(false);

		bgCollider		= listObj.transform.FindChild("BgCollider").gameObject;
		MyEventListener.Get(bgCollider).onClick = OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag  = OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp	= OnEventUpCollider;

		// Container i always shows entry i + PAGE_VIEW_NUM * page of viewList.
		for (int i = 0; i < PAGE_VIEW_NUM; ++i)
		{
			var container = QuestInfoListContainer2.CreateObject(listObj, this, i);
			container.touchArea = touchArea;
			containers.Add(container);
		}
		clearContainer = QuestInfoListContainer2.CreateObject(gameObject, null, 0);
		clearContainer.gameObject.SetActive(false);
		page			= 0;

		Vector3		basePos = pageObj.transform.localPosition;
		// Both labels sit 4 units below the Page object: the title 38 units left of it and the
		// page number 78 units right of it.
		pageLabelTitle	= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", basePos.x - 38, basePos.y - 4, 5);
		pageLabelTitle.setFontSize(22);
		pageLabelTitle.setWidth(200);
		pageLabelTitle.setHeight(26);
		pageLabelTitle.setFontColor(1);
		pageLabelTitle.setEffectOutline(Color.black);
		pageLabelTitle.gameObject.SetActive(false);
		pageLabelNum	= NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", basePos.x + 78, basePos.y - 4, 5);
		pageLabelNum.setFontSize(22);
		pageLabelNum.setWidth(70);
		pageLabelNum.setHeight(26);
		pageLabelNum.setFontColor(1);
		pageLabelNum.setEffectOutline(Color.black);
		pageLabelNum.gameObject.SetActive(false);

		detailExecWindow.Init(this);

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		// Reset to x 0 because swipes move this root together with listObj.
		textLabelRoot.transform.localPosition = Vector3.zero;
		state = State.NON;
	}

	/// <summary>
	/// Each state polls its own window, connection or timer here and leaves only through SetState.
	/// </summary>
	void Update()
	{
		switch(state)
		{
		case State.OPEN:
			if (waitTime.checkWaitTime())
			{
				// After the move-in time, an empty list shows a message naming the current filter
				// and waits for it to be confirmed.
				if (viewList.Count > 0)
				{
					SetState(State.WAIT);
				}
				else
				{
					var filterType = (QuestFilterWindow.FilterType)UserSystemData.Get().questListFilterType;
					var text = QuestFilterWindow.FILTER_BUTTON_TEXT[filterType] + "のクエストはありません。";
					messageWindow   = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, text, 180, true);
					SetState(State.CONFIRM_MESSAGE);
				}
			}
			break;
		case State.WAIT:
			break;
		case State.CONFIRM:
			if (selectWindow.checkFinish()&& selectChapter != null)
			{
				// Button 0 starts the quest; any other choice drops the selection and goes back to
				// browsing.
				if (selectWindow.getSelectButton() == 0)
				{
					SetState(State.QUEST_START_CONNECT);
				}
				else
				{
					selectChapter = null;
					FadeOut();
					SetState(State.WAIT);
				}
			}
			break;
		case State.CONFIRM_MESSAGE:
			if (messageWindow.checkFinish())
			{
				FadeOut();
				SetState(State.WAIT);
			}
			break;
		case State.QUEST_START_CONNECT:
			if (connectObject.checkFinish())
			{
				// Success needs a connect result of 0 and a result state of 1; any other outcome
				// fades out and closes the list.
				if (connectObject.getConnectResult() == 0)
				{
					if (connectObject.getResultState() == 1)
					{
						SetState(State.QUEST_START_WAIT);
					}
					else
					{
						FadeOut();
						SetState(State.CLOSE);
					}
				}
				else
				{
					FadeOut();
					SetState(State.CLOSE);
				}
			}
			break;
		case State.QUEST_START_WAIT:
			if (waitTime.checkWaitTime())
			{
				// Runs after the 0.3 second fade started in QUEST_START_WAIT.
				SceneTransition.LoadLevel("SceneBattleField");
			}
			break;
		case State.NONE_CONTAINE_MESSAGE:
			if (messageWindow.checkFinish())
			{
				SetState(State.CLOSE);
			}
			break;
		case State.CONNECT_GET_STATE:
			if (connectObject.checkFinish())
			{
				// Fades out on every outcome, undoing the FadeIn done when this state started.
				FadeOut();
				if (connectObject.getConnectResult() == 0)
				{
					if (connectObject.getResultState() == 1)
					{
						getStateFlg = true;
						SetState(State.LOAD_ASSET_BUNDLE);
					}
					else
					{
						SetState(State.CLOSE);
					}
				}
				else
				{
					SetState(State.CLOSE);
				}
			}
			break;
		case State.LOAD_ASSET_BUNDLE:
			// Waits for the coroutine started in LOAD_ASSET_BUNDLE; a pending clearChapterId sends
			// the flow to the clear animation instead of the list.
			if(AssetBundleManager.instance.loadEndFlg)
			{
				if (clearChapterId == -1)
				{
					SetState(State.OPEN);
				}
				else
				{
					SetState(State.QUEST_CLEAR);
				}
			}
			break;
		case State.QUEST_CLEAR:
			// Clear sequence: wait until the container's animation reaches WAIT, show the clear
			// message, then start ClearAnimeEnd and wait for the animation to reach NONE.
			if (clearContainer.clearAnimeState == QuestInfoListContainer2.ClearAnimeState.WAIT)
			{
				SetState(State.QUEST_CLEAR_MESSAGE);
			}
			break;
		case State.QUEST_CLEAR_MESSAGE:
			if (messageWindow.checkFinish())
			{
				SetState(State.QUEST_CLEAR_END);
			}
			break;
		case State.QUEST_CLEAR_END:
			if (clearContainer.clearAnimeState == QuestInfoListContainer2.ClearAnimeState.NONE)
			{
				bool unlock = false;
				// Stops at the first menu whose general param is -1 and which CheckUnlock now
				// reports as unlocked. Because of the short-circuit, unlock is assigned only when
				// the param is -1, and it can stay true only by reaching the break.
				for (int i = 0; i < MENU_TYPES.Length; i++)
				{
					var value = GENERAL_PARAMS[i] != -1 ? GeneralParamData.Get.GetParam((GeneralParamData.ParamKey)GENERAL_PARAMS[i]) : 0;
					if (Debug.isDebugBuild)
					{
						Debug.Log("GeneralParam:" + GENERAL_PARAMS[i] + " gp:" + value + " now:" + MenuUnlockMasterData.Get.CheckUnlock(MENU_TYPES[i]));
					}
					if (value == -1 && (unlock = MenuUnlockMasterData.Get.CheckUnlock(MENU_TYPES[i])) == true)
					{
						// Of all the menus, only the MENU_ALART_CLOUD entry gets its param set to
						// 1 in this loop.
						if (GENERAL_PARAMS[i] == (int)GeneralParamData.ParamKey.MENU_ALART_CLOUD)
						{
							GeneralParamData.Get.SetParam((GeneralParamData.ParamKey)GENERAL_PARAMS[i], 1);
						}
						break;
					}
				}
				// A newly unlocked menu reloads the quest select scene; otherwise the pending
				// clear is cleared and the list opens normally.
				if (unlock)
				{
					SceneTransition.LoadLevel("SceneQuestSelect");
				}
				else
				{
					FadeOut();
					clearChapterId = -1;
					SetState(State.OPEN);
				}
			}
			break;
		case State.CLOSE:
			// Gives the move-out animations started in StartState(CLOSE) 0.1 seconds before going
			// idle.
			if (waitTime.checkWaitTime())
			{
				SetState(State.NON);
			}
			break;
		}
	}

	// ステート変更
	void SetState(State nextState)
	{
		// FinishState runs while state still holds the old value. StartState may call SetState
		// again, as WAIT and Filter do, which nests a second transition inside this one.
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	// ステートが終了するときの処理
	void FinishState(State nextState)
	{
		switch (state)
		{
		// The sort, filter and page controls become visible only when OPEN ends, whatever the next
		// state is.
		case State.OPEN:
			sortButton.SetActive(true);
			filterButton.SetActive(true);
			pageObj.SetActive(true);
			pageLabelTitle.gameObject.SetActive(true);
			pageLabelNum.gameObject.SetActive(true);
			break;
		case State.WAIT:
			break;
		case State.CONFIRM:
			break;
		case State.CONFIRM_MESSAGE:
			break;
		case State.QUEST_START_CONNECT:
			break;
		case State.CONNECT_GET_STATE:
			break;
		case State.LOAD_ASSET_BUNDLE:
			// Removes the loading indicator created in StartState(LOAD_ASSET_BUNDLE).
			if(loadingObj != null)
			{
				Destroy(loadingObj.gameObject);
				loadingObj = null;
			}
			break;
		case State.QUEST_CLEAR:
			break;
		case State.QUEST_CLEAR_MESSAGE:
			break;
		case State.QUEST_CLEAR_END:
			break;
		case State.CLOSE:

			// Stops any swipe tween and resets both roots to x 0, so a swipe cut short by closing
			// does not leave the list offset the next time it opens.
			MyTween tween = listObj.GetComponent<MyTween>();
			if (tween != null) tween.Clear();
			tween = textLabelRoot.GetComponent<MyTween>();
			if (tween != null) tween.Clear();

			Vector3 pos;
			pos = listObj.transform.localPosition;
			pos.x = 0;
			listObj.transform.localPosition = pos;
			pos = textLabelRoot.transform.localPosition;
			pos.x = 0;
			textLabelRoot.transform.localPosition = pos;
			foreach (var entry in containers)
			{
				entry.SetTextActive(false);
				entry.gameObject.SetActive(false);

			}
			listObj.SetActive(false);
			break;
		}
	}

	// ステートがはじまるときの処理
	void StartState()
	{
		switch(state)
		{
		case State.OPEN:
			// true restores the page from GlobalData.barQuestPage, which QUEST_START_CONNECT
			// saves.
			RefreshPage(true);

			foreach(var entry in containers)
			{
				entry.MoveInAnime();
			}
			listObj.SetActive(true);
			if (viewList.Count > 0)
			{
				// 0.3 seconds plus 0.15 for each filled container. With 14 quests, pageMax is 3;
				// on page 2 there are 14 - 12 = 2 entries, giving 0.6 seconds, and every other
				// page gives 1.2 seconds.
				var time = 0.3f + 0.15f * ((page + 1 == pageMax) ? viewList.Count - page * PAGE_VIEW_NUM : PAGE_VIEW_NUM);
				waitTime = WaitTimeObject.startTime(time);
			}
			else
			{
				waitTime = WaitTimeObject.startTime(0.1f);
			}
			break;
		case State.WAIT:
			// The nested switch to NONE_CONTAINE_MESSAGE returns here, and the rest of the WAIT
			// setup still runs after it.
			if (subList.Count == 0)
			{
				SetState(State.NONE_CONTAINE_MESSAGE);
			}
			// The back button is built only while buttonList is empty, so returning to WAIT does
			// not add a second one; CLOSE empties the list.
			if (buttonList.Count == 0)
			{
				float wait = 0f;
				var button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
				button.Open(wait);
				buttonList.Add(button);
				wait += 0.1f;
			}
			// Lets the background collider take drags again; OnEventContainerRelease turns it off
			// while a swipe animates.
			bgCollider.collider2D.enabled = true;
			break;
		case State.CONFIRM:
			break;
		case State.QUEST_START_CONNECT:
			// Starting a chapter clears its new flag in the save data. The stage chosen is always
			// the first section of the chapter.
			var chapterSaveData = QuestPlayData.Get.GetSubChapter(selectChapter.id);
			if (chapterSaveData.viewNewFlg)
			{
				chapterSaveData.viewNewFlg = false;
				QuestPlayData.Get.SaveSubChapter(chapterSaveData);
			}
			GlobalData.Get().selectQuestTypeId = (int)QuestMasterData.QuestType.SUB_CHAPTER;
			GlobalData.Get().selectChapterId = selectChapter.id;
			GlobalData.Get().selectStageId = selectChapter.GetSectionList()[0].id;
			GlobalData.Get().barQuestPage = page;
			connectObject = ConnectObject.createObject(base.gameObject, (int)ConnectObject.ParamNo.SUB_CHAPTER_START,null,null,false);
			break;
		case State.QUEST_START_WAIT:
			GlobalData.Get().gameModeType = (int)GlobalData.GameModeType.NORMAL_ADV;
			// Looks up the stage resource name from the chosen section and loads the stage data
			// before the fade to opacity 1, which lasts 0.3 seconds and matches the wait.
			GlobalData.Get().selectStageDataId = QuestSubMasterData.Get.GetSectionData(GlobalData.Get().selectStageId).resName;
			StageData data = new StageData();
			GlobalData.Get().stageData = data;
			data.Load(GlobalData.Get().selectStageDataId);
			var tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
			tween.FadeUIWidget (1, null);
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		case State.NONE_CONTAINE_MESSAGE:
			messageWindow   = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "現在クエストはありません。", 180, true);
			break;
		case State.CONNECT_GET_STATE:
			// FadeIn blocks input through touchArea while the request runs.
			FadeIn();
			connectObject = ConnectObject.createObject(base.gameObject, (int)ConnectObject.ParamNo.GET_SHOP_NEW_FLG,null,null,false);
			break;
		case State.LOAD_ASSET_BUNDLE:
			loadingObj = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);

			// Builds a list of asset bundle file names, with no duplicates or empty names, for
			// both reward slots of every chapter. Contains makes each check a linear scan.
			subList = QuestSubMasterData.Get.GetChapterList(true, true);
			List<string>	loadFileList = new List<string>();
			foreach(var e in subList)
			{
				string file = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(e.rewardType1, e.rewardId1);
				if (!string.IsNullOrEmpty(file) && !loadFileList.Contains(file))
				{
					loadFileList.Add(file);
				}
				file = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(e.rewardType2, e.rewardId2);
				if (!string.IsNullOrEmpty(file) && !loadFileList.Contains(file))
				{
					loadFileList.Add(file);
				}
			}
			StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(loadFileList,1));
			break;
		case State.QUEST_CLEAR:
			// Blocks touches behind the clear animation.
			touchArea.SetActive(true);
			var chapterData = QuestSubMasterData.Get.GetChapterData(clearChapterId);
			clearContainer.SetClearAnimetion(chapterData);
			break;
		case State.QUEST_CLEAR_MESSAGE:
			FadeIn();
			var chapterData2 = QuestSubMasterData.Get.GetChapterData(clearChapterId);
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, chapterData2.title + "\nをクリアしました", 180, true);
			break;
		case State.QUEST_CLEAR_END:
			// The coroutine moves the container's animation state on; Update waits for NONE.
			StartCoroutine(clearContainer.ClearAnimeEnd());
			break;
		case State.CLOSE:
			for(int i = 0;i < buttonList.Count;i++)
			{
				buttonList[i].Cancel(0.0f, false);
			}
			buttonList.Clear();
			sortButton.SetActive(false);
			filterButton.SetActive(false);
			pageObj.SetActive(false);
			pageLabelTitle.gameObject.SetActive(false);
			pageLabelNum.gameObject.SetActive(false);

			// Same filled-container count as in OPEN: the remainder on the last page and
			// PAGE_VIEW_NUM on every other page.
			int count = PAGE_VIEW_NUM;
			if (page + 1 == pageMax) count = viewList.Count - page * PAGE_VIEW_NUM;
			foreach(var entry in containers)
			{
				entry.MoveOutAnime(count);
			}
			waitTime = WaitTimeObject.startTime(0.1f);
			break;
		}
	}

	/// <summary>
	/// The first call goes through CONNECT_GET_STATE and LOAD_ASSET_BUNDLE before OPEN; later calls
	/// open at once.
	/// </summary>
	public void Open()
	{
		if (getStateFlg)
		{
			SetState(State.OPEN);
		}
		else
		{
			SetState(State.CONNECT_GET_STATE);
		}
	}

	/// <summary>
	/// Always fetches again, even after an earlier Open, so the asset load runs before the clear
	/// animation.
	/// </summary>
	public void QuestClear(int clearChapterId)
	{
		this.clearChapterId = clearChapterId;
		SetState(State.CONNECT_GET_STATE);
	}

	public void Close()
	{
		SetState(State.CLOSE);
	}

	public bool isFinished()
	{
		return state == State.NON;
	}

	/// <summary>
	/// Reloads subList from the master data each time, so the list reflects any change in unlock or
	/// clear status.
	/// </summary>
	void RefreshPage(bool selectStagePage = false)
	{
		// データ準備
		subList = QuestSubMasterData.Get.GetChapterList(true, true);
		Filter();
		if (selectStagePage)
		{
			page = GlobalData.Get().barQuestPage;
		}
		SetPage();
	}

	/// <summary>
	/// Rebuilds viewList from scratch. When the result is empty it also opens a message and
	/// switches to CONFIRM_MESSAGE, including when StartState(OPEN) or a filter or sort change
	/// called it.
	/// </summary>
	void Filter()
	{
		viewList.Clear();
		filterPriority1List.Clear();
		filterPriority2List.Clear();
		var filterType = (QuestFilterWindow.FilterType)UserSystemData.Get().questListFilterType;
		// With filter ALL, every quest goes to the first list. Any other filter puts matches first
		// and the rest after, so no quest is ever hidden, only reordered.
		if (filterType == QuestFilterWindow.FilterType.ALL)
		{
			foreach (var entry in subList)
			{
				filterPriority1List.Add(entry);
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.UNLOCK)
		{
			foreach (var entry in subList)
			{
				// The third argument is passed as false in both the UNLOCK and LOCK branches, so
				// the two branches split the same quests into opposite groups.
				if (QuestUnlockMasterData.Get.CheckUnlock(QuestUnlockMasterData.QuestType.SUB_CHAPTER, entry.id, false))
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.LOCK)
		{
			foreach (var entry in subList)
			{
				if (!QuestUnlockMasterData.Get.CheckUnlock(QuestUnlockMasterData.QuestType.SUB_CHAPTER, entry.id, false))
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.CLEAR)
		{
			foreach (var entry in subList)
			{
				if (QuestPlayData.Get.GetSubChapter(entry.id).clearFlg)
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.NONE_CLEAR)
		{
			foreach (var entry in subList)
			{
				if (!QuestPlayData.Get.GetSubChapter(entry.id).clearFlg)
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.NEW)
		{
			foreach (var entry in subList)
			{
				if (QuestPlayData.Get.GetSubChapter(entry.id).viewNewFlg)
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}
		else if(filterType == QuestFilterWindow.FilterType.NONE_NEW)
		{
			foreach (var entry in subList)
			{
				if (!QuestPlayData.Get.GetSubChapter(entry.id).viewNewFlg)
				{
					filterPriority1List.Add(entry);
				}
				else
				{
					filterPriority2List.Add(entry);
				}
			}
		}

		Sort();

		// Each group is sorted on its own, so matching quests stay ahead of the rest whatever the
		// sort order.
		viewList.AddRange(filterPriority1List);
		viewList.AddRange(filterPriority2List);

		if (viewList.Count == 0)
		{
			var text = QuestFilterWindow.FILTER_BUTTON_TEXT[filterType] + "のクエストはありません。";
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, text, 180, true);
			SetState(State.CONFIRM_MESSAGE);
		}
	}

	/// <summary>
	/// Compares by chapter difference. Sort types other than the two cases leave the groups in
	/// master list order, and because List.Sort is unstable, entries with equal chapters may change
	/// order.
	/// </summary>
	void Sort()
	{
		var sortType = (QuestSortWindow.SortType)UserSystemData.Get().questListSortType;
		switch (sortType)
		{
		case QuestSortWindow.SortType.CHAPTER_DESC:
			filterPriority1List.Sort( (a, b) =>
			{
				return b.chapter - a.chapter;
			});
			filterPriority2List.Sort( (a, b) =>
			{
				return b.chapter - a.chapter;
			});
			break;
		case QuestSortWindow.SortType.CHAPTER_ASC:
			filterPriority1List.Sort( (a, b) =>
			{
				return a.chapter - b.chapter;
			});
			filterPriority2List.Sort( (a, b) =>
			{
				return a.chapter - b.chapter;
			});
			break;
		}
	}

	void SetPage()
	{
		// 13 entries give ceil(13 / 6) = 3 pages; 0 entries give 0, which is raised to 1. The page
		// is pulled back to the last page when filtering shortens the list.
		pageMax		= (int)Mathf.Ceil((float)viewList.Count / PAGE_VIEW_NUM);
		if (pageMax < 1) pageMax = 1;
		if (page >= pageMax)
		{
		   	page = pageMax - 1;
		}
		pageLabelNum.setText((page + 1) + "/" + pageMax);

		for(int i = 0;i < containers.Count;i++)
		{
			containers[i].SetInitPos();
			// Containers past the end of viewList get null, which clears them on a partly filled
			// last page.
			if (i + containers.Count * page < viewList.Count)
			{
				containers[i].SetQuestSubChapterData(viewList[i + containers.Count * page]);
			}
			else
			{
				containers[i].SetQuestSubChapterData(null);
			}
		}
	}

	/// <summary>
	/// Turns on touchArea to block input behind the overlay and fades nguiFade to 0.7 over 0.3
	/// seconds.
	/// </summary>
	void FadeIn()
	{
		touchArea.SetActive(true);
		var tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0.7f, null);
	}
	/// <summary>
	/// touchArea is turned off only when the fade ends, so input stays blocked while the fade runs.
	/// </summary>
	void FadeOut()
	{
		var tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0, null);
		tween.OnFinish += delegate(){
			touchArea.SetActive(false);
		};
	}

	/// <summary>
	/// The cancel sound plays in any state, but only WAIT closes the list.
	/// </summary>
	void OnButtonBack(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
		switch (state)
		{
		case State.WAIT:
			SetState(State.CLOSE);
			break;
		}
	}

	void OnButtonPageLeft(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		pageButtonLeftEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonLeftEffect, false, 0.5f));
		// Wraps backward: with pageMax 3, page 0 becomes (0 + 3 - 1) % 3 = 2.
		page = (page + pageMax - 1) % pageMax;
		SetPage();
	}

	void OnButtonPageRight(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		pageButtonRightEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonRightEffect, false, 0.5f));
		// Wraps forward: the last page becomes page 0.
		page = (page + 1) % pageMax;
		SetPage();
	}

	void OnButtonFilter(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		filterButtonEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(filterButtonEffect, false, 0.5f));
		FadeIn();

		// The window reports a choice through OnExecFilter on this object as its listener;
		// onFinish undoes the FadeIn above.
		var window		= QuestFilterWindow.CreateObject(this);
		window.onFinish += delegate()
		{
			FadeOut();
		};
		window.Open();
	}

	void OnButtonSort(GameObject go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		sortButtonEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(sortButtonEffect, false, 0.5f));
		FadeIn();

		var window		= QuestSortWindow.CreateObject(this);
		window.onFinish += delegate()
		{
			FadeOut();
		};
		window.Open();
	}

	/// <summary>
	/// Size given to a dragged container's collider so the drag keeps getting events across the
	/// list area.
	/// </summary>
	static readonly Vector2	COLLIDER_SIZE	= new Vector2(700, 740);
	/// <summary>
	/// The list must be dragged more than 100 units either way to change page; a shorter drag snaps
	/// back.
	/// </summary>
	const float				overDragValue	= 100f;
	/// <summary>
	/// True from the start of a drag until release, which stops a second drag from starting.
	/// </summary>
	bool					dragFlg			= false;

	void OnEventClickCollider(GameObject go)
	{
		// Starts a drag from the background and turns off every container collider.
		if (dragFlg) return;

		for (int i = 0; i < containers.Count; ++i)
		{
			containers[i].SetColliderEnable(false);
		}
		var pos = bgCollider.transform.localPosition;
		pos.z -= 2;
		dragFlg = true;
	}

	void OnEventDragCollider(GameObject go, Vector2 delta)
	{
		OnEventContainerDrag(delta);
	}

	void OnEventHoverCollider(GameObject go, bool hover)
	{
		// Losing hover during a drag counts as release.
		if (dragFlg && !hover) OnEventUpCollider(go);
	}

	void OnEventUpCollider(GameObject go)
	{
		OnEventContainerRelease();
	}
	public void OnEventDetailButton(QuestSubMasterData.ChapterData chapterData)
	{
		selectChapter = chapterData;
		FadeIn();
		detailExecWindow.SetData(selectChapter);
		detailExecWindow.Open();
	}

	public void OnEventContainerDragStart(int index, BoxCollider2D collider)
	{
		if (dragFlg) return;

		for (int i = 0; i < containers.Count; ++i)
		{
			if (i != index) containers[i].SetColliderEnable(false);
		}

		// Moves the collider's center down by its own world y plus 40 and enlarges it, so the one
		// container still active covers the drag area.
		collider.center = Vector2.up * (-40 - collider.transform.position.y);
		collider.size  = COLLIDER_SIZE;

		dragFlg = true;
	}

	public void OnEventContainerDrag(Vector2 delta)
	{
		// A single page ignores drag movement. listObj and textLabelRoot move by the same x so the
		// labels stay aligned with the containers.
		if (pageMax == 1) return;
		if (!dragFlg) return;
		var pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;
		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}

	public void OnEventContainerRelease()
	{
		// All colliders stay off until the tween chain ends, so no new drag or tap can start while
		// a swipe animates.
		if (!dragFlg) return;

		dragFlg = false;
		for (int i = 0; i < containers.Count; ++i)
		{
			containers[i].SetColliderEnable(false);
		}
		bgCollider.collider2D.enabled = false;

		MyTween tween = listObj.GetComponent<MyTween>();
		if (tween != null) tween.Clear();
		tween = textLabelRoot.GetComponent<MyTween>();
		if (tween != null) tween.Clear();
		Vector3 pos	= listObj.transform.localPosition;
		var textPos = textLabelRoot.transform.localPosition;
		// Example: released at x 150, the list goes to the previous page; at -150, to the next
		// page; at 60, it snaps back to 0.
		if (pos.x > overDragValue)
		{
			//右ページ
			pos.x = OUT_POS_X;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos,null);
			// pos is a captured local, so the nested callbacks change the same variable. The page
			// changes while the list is off-screen, then the list enters from the opposite side.
			tween.OnFinish += delegate()
			{
				// Reuses the button handler, so a swipe also plays the sound and button effect and
				// wraps the page in the same way.
				OnButtonPageLeft(null);
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(pos,null);
				tween.OnFinish += delegate()
				{
					listObj.transform.localPosition = pos;
					for (int i = 0; i < containers.Count; ++i)
					{
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			textPos.x = OUT_POS_X;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos,null);
			// The labels follow the same out, jump and in path in a parallel tween chain, but only
			// the listObj chain changes the page and turns the colliders back on.
			tween.OnFinish += delegate()
			{
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(textPos,null);
				tween.OnFinish += delegate()
				{
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else if (pos.x < -overDragValue)
		{
			//左ページ
			pos.x = -OUT_POS_X;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos,null);
			tween.OnFinish += delegate()
			{
				OnButtonPageRight(null);
				pos.x = OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(pos,null);
				tween.OnFinish += delegate()
				{
					listObj.transform.localPosition = pos;
					for (int i = 0; i < containers.Count; ++i)
					{
						containers[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			textPos.x = -OUT_POS_X;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos,null);
			tween.OnFinish += delegate()
			{
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(textPos,null);
				tween.OnFinish += delegate()
				{
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else
		{
			//滑らかに戻す
			pos.x = 0;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos,null);
			tween.OnFinish += delegate()
			{
				listObj.transform.localPosition = pos;
				for (int i = 0; i < containers.Count; ++i)
				{
					containers[i].SetColliderEnable(true);
				}
				bgCollider.collider2D.enabled = true;
			};
			textPos.x = 0;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos,null);
			tween.OnFinish += delegate()
			{
				textLabelRoot.transform.localPosition = textPos;
			};
		}
	}

	public void OnEventQuestDetailExec()
	{
		FadeIn();
		// Too many items or units is blocked only when the count is above its maximum; a count
		// equal to the maximum may still start the quest.
		if (UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
		{
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫がいっぱいです。\n金塊購入の店で倉庫を拡張するか\n道具屋でアイテムを売ってください。", MessageWindow.getHeight(3), true);
			SetState(State.CONFIRM_MESSAGE);
		}
		else if (UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
		{
			messageWindow   = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "所持しているユニット数が\nオーバーしています\n神殿でベスティアを\nアイテム化してください", MessageWindow.getHeight(4), true);
			SetState(State.CONFIRM_MESSAGE);
		}
		else
		{
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "クエストに出発しますか？", false, true);
			SetState(State.CONFIRM);
		}
	}
	public void OnEventQuestDetailBack()
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
		// Undoes the FadeIn done in OnEventDetailButton.
		FadeOut();
	}
	public void OnExecFilter(QuestFilterWindow.FilterType filterType)
	{
		var beforeFilterType = (QuestFilterWindow.FilterType)UserSystemData.Get().questListFilterType;
		// Picking the filter already in use changes nothing and keeps the current page.
		if (filterType == beforeFilterType) return;
		UserSystemData.Get().questListFilterType = (int)filterType;
		UserSystemData.Get().Save();

		Filter();
		page = 0;
		// A new filter or sort is saved to user data and always returns to the first page.
		SetPage();
	}
	public void OnExecSort(QuestSortWindow.SortType sortType)
	{
		var beforeSortType = (QuestSortWindow.SortType)UserSystemData.Get().questListSortType;
		if (sortType == beforeSortType) return;

		UserSystemData.Get().questListSortType = (int)sortType;
		UserSystemData.Get().Save();

		Filter();
		page = 0;
		SetPage();
	}

	// ステート
	private enum State
	{
		NON,				// なし
		OPEN,
		WAIT,
		CONFIRM,
		CONFIRM_MESSAGE,

		QUEST_START_CONNECT,
		NONE_CONTAINE_MESSAGE,
		QUEST_START_WAIT,

		/// <summary>
		/// These states are entered in order by Open or QuestClear: server fetch, asset load, then
		/// either OPEN or the three clear states.
		/// </summary>
		CONNECT_GET_STATE,
		LOAD_ASSET_BUNDLE,
		QUEST_CLEAR,
		QUEST_CLEAR_MESSAGE,
		QUEST_CLEAR_END,
		CLOSE,			// 閉じる
	}
}

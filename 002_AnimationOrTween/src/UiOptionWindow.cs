/*
 * Runs an in-game option window as an integer state machine that a caller starts with open and
 * polls with checkFinish. Entering STATE_OPEN builds the buttons in Init, fades in and scales the
 * window up; when that tween ends, openFinish moves to STATE_WAIT, the main page. Button handlers
 * either swap immediately between the main page and the settings page (STATE_WAIT_2), or pass
 * through a 0.5 second STATE_WAIT_TIME delay into a dialog or hand-off state. Update polls those
 * waiting states each frame. Every settings change is written to UserSystemData and saved at once.
 * objectList holds every created button so one loop can destroy or reset them, and every close
 * ends in STATE_NON.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiOptionWindow : MonoBehaviour {

	//========================================================================================
	// 定数定義
	//========================================================================================
	const int STATE_NON				= 0;
	const int STATE_OPEN			= 1;
	const int STATE_WAIT			= 2;
	const int STATE_WAIT_2			= 3;
	const int STATE_CLOSE			= 4;
	const int STATE_WAIT_MESSAGE	= 5;
	const int STATE_DIALOG_RETRY	= 6;
	const int STATE_DIALOG_INTERRUPT= 7;
	const int STATE_MESSAGE_INTERRUPT= 8;
	const int STATE_CLEAR_CONDITION= 9;
	const int STATE_RANKING_DATA= 10;

	const int STATE_BACK= 11;
	/// <summary>
	/// STATE_WAIT_TIME holds until the timer in waitTime runs out, then enters whatever state is
	/// stored in nextState.
	/// </summary>
	const int STATE_WAIT_TIME= 12;

	//========================================================================================
	// 変数定義
	//========================================================================================
	private int state;
	/// <summary>
	/// Read by Init to decide how the two top buttons are wired: 0 wires both, 1 blanks both, and
	/// any other value blanks only tyudanButton.
	/// </summary>
	private int optionType;

	private FadeObject fade;
	private GameObject windowObject;
	private GameObject optionLabel;

	private UiOptionButton tyudanButton;
	private UiOptionButton retryButton;
	private UiOptionButton clearConditionButton;
	private UiOptionButton optionButton;

	private UiOptionButtonRange soundBgmButton;
	private UiOptionButtonRange soundSeButton;
	private UiOptionButton vibrationButton;
	private UiOptionButton animeSkipButton;
	private UiOptionButton highSpeedButton;
	private UiOptionButton rankingDataButton;
	private UiOptionButton backButton;
	private UiOptionButton forcingClearButton;
	private UiOptionButton forcingClearButton_2;
	private UiOptionButton forcingGameoverButton;

	/// <summary>
	/// Collects every button Init creates, including the debug ones, so objectDestory and setActive
	/// can reach all of them. It is emptied on destroy, so each open starts from an empty list.
	/// </summary>
	private List<UiOptionButton> objectList;

	private NGUIOptionTitle nguiOptionTitle;

	private MessageWindow messageWindow;
	private SelectWindow selectWindow;
	/// <summary>
	/// Set through setTitleMessage. When it is not null it replaces the title that would otherwise
	/// be built from quest data.
	/// </summary>
	private string originalTitle;

	private float screenAdjustX;

	/// <summary>
	/// Target state that Update enters once the STATE_WAIT_TIME delay has elapsed.
	/// </summary>
	private int nextState;
	private WaitTimeObject waitTime;


	//========================================================================================
	// 標準関数
	//========================================================================================
	// Use this for initialization
	void Start () 
	{
		// Start assigns windowObject and objectList, which Init and setState need, so open must
		// not be called before Start has run.
		windowObject = transform.FindChild("window").gameObject;
		optionLabel = transform.FindChild("optionLabel").gameObject;

		objectList = new List<UiOptionButton>();

		// For example, a screenWidth of 1080 gives -540 + 320 = -220.
		screenAdjustX = -(GlobalData.Get().screenWidth / 2f) + 320;
	}

	private void Init()
	{
		// Row n sits at y = 240 - 80n: rows 1 to 6 give 160, 80, 0, -80, -160 and -240. Main-page
		// and settings-page buttons share rows 1 to 5, which works because only one page is active
		// at a time.
		float sy = 240;
		float dy = -80;
		
		backButton = UiOptionButton.CreateObject_2(windowObject, 0, 0, sy + (dy * 6));
		clearConditionButton = UiOptionButton.CreateObject(windowObject, 3, 0, sy + (dy * 3));
		optionButton = UiOptionButton.CreateObject(windowObject, STATE_RANKING_DATA, 0, sy + (dy * 4));
		// The ranking button exists only when rankingStageType is nonzero, so later uses of it are
		// null-checked.
		if(GlobalData.Get().rankingStageType != 0)
		{
			rankingDataButton = UiOptionButton.CreateObject(windowObject, 15, 0, sy + (dy * 5));
		}
		soundBgmButton = UiOptionButtonRange.CreateObject(windowObject, 0, 0, sy + (dy * 1));
		soundSeButton = UiOptionButtonRange.CreateObject(windowObject, 1, 0, sy + (dy * 2));
		vibrationButton = UiOptionButton.CreateObject(windowObject, 8, 0, sy + (dy * 3));
		animeSkipButton = UiOptionButton.CreateObject(windowObject, STATE_BACK, 0, sy + (dy * 4));
		highSpeedButton = UiOptionButton.CreateObject(windowObject, 13, 0, sy + (dy * 5));
		
		objectList.Add(clearConditionButton);
		objectList.Add(optionButton);
		objectList.Add(soundBgmButton);
		objectList.Add(soundSeButton);
		objectList.Add(vibrationButton);
		if(animeSkipButton != null)
			objectList.Add(animeSkipButton);
		if(highSpeedButton != null)
			objectList.Add(highSpeedButton);
		if(rankingDataButton != null)
			objectList.Add(rankingDataButton);
		
		objectList.Add(backButton);
		
		// Plain buttons fire through an onUp listener, while the two range buttons take three
		// separate delegates for their main, left and right parts.
		MyEventListener.Get(clearConditionButton.gameObject).onUp = onClearConditionButton;
		MyEventListener.Get(optionButton.gameObject).onUp = onOptionButton;
		
		soundBgmButton.mainAction = onSoundBgmMain;
		soundBgmButton.leftAction = onSoundBgmLeft;
		soundBgmButton.rightAction = onSoundBgmRight;
		soundSeButton.mainAction = onSoundSeMain;
		soundSeButton.leftAction = onSoundSeLeft;
		soundSeButton.rightAction = onSoundSeRight;
		
		MyEventListener.Get(vibrationButton.gameObject).onUp = onVibrationButton;
		MyEventListener.Get(backButton.gameObject).onUp = onBackButton;
		if(animeSkipButton != null)
			MyEventListener.Get(animeSkipButton.gameObject).onUp = onAnimeSkipButton;
		if(highSpeedButton != null)
			MyEventListener.Get(highSpeedButton.gameObject).onUp = onHighSpeedButton;
		if(rankingDataButton != null)
			MyEventListener.Get(rankingDataButton.gameObject).onUp = onRankingDataButton;
		// The two debug buttons are created only in a debug build whose post URL flag is not the
		// release value. They sit at x = ±240, y = -420, outside the 80-step rows.
		if(Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
		{
			// ステージクリア処理
			forcingClearButton = UiOptionButton.CreateObject_2(windowObject, 16, 240, -420);
			objectList.Add(forcingClearButton);
			MyEventListener.Get(forcingClearButton.gameObject).onUp = onForcingClearButton;
			
			// ステージクリア処理　星２つ
			forcingClearButton_2 = UiOptionButton.CreateObject_2(windowObject, 16, -240, -420);
			objectList.Add(forcingClearButton_2);
			MyEventListener.Get(forcingClearButton_2.gameObject).onUp = onForcingClearButton_2;
		}
		
		// Both top buttons are always created and added to objectList, even when optionType leaves
		// them blank, so they are destroyed along with the rest.
		tyudanButton = UiOptionButton.CreateObject(windowObject, 1, 0, sy + (dy * 1));
		retryButton = UiOptionButton.CreateObject(windowObject, 2, 0, sy + (dy * 2));
		objectList.Add(tyudanButton);
		objectList.Add(retryButton);
		
		if(optionType == 0)
		{
			MyEventListener.Get(tyudanButton.gameObject).onUp = onTyudanButton;
			MyEventListener.Get(retryButton.gameObject).onUp = onRetireButton;
		}
		else if(optionType == 1)
		{
			tyudanButton.setBlank();
			retryButton.setBlank();
		}
		else
		{
			tyudanButton.setBlank();
			MyEventListener.Get(retryButton.gameObject).onUp = onRetireButton;
		}
		
		// Starts on the main page with the settings buttons hidden, the same layout that leaving
		// STATE_WAIT_2 restores.
		if(tyudanButton != null)
			tyudanButton.setActive(true);
		if(retryButton != null)
			retryButton.setActive(true);
		if(clearConditionButton != null)
			clearConditionButton.setActive(true);
		if(optionButton != null)
			optionButton.setActive(true);
		if(rankingDataButton != null)
			rankingDataButton.setActive(true);
		
		if(soundBgmButton != null)
			soundBgmButton.setActive(false);
		if(soundSeButton != null)
			soundSeButton.setActive(false);
		if(vibrationButton != null)
			vibrationButton.setActive(false);
		if(animeSkipButton != null)
			animeSkipButton.setActive(false);
		if(highSpeedButton != null)
			highSpeedButton.setActive(false);
		
		// An addValue of 0 means no press happened, so only the end-of-range normal flags can be
		// set. Labels are filled from the saved settings.
		updateSoundBgmButtonText(0);
		updateSoundSeButtonText(0);
		updateVibrationButtonText();
		updateBattleAnimeSkipButtonText();
		updateHighSpeedButtonText();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only states that wait on a window or timer are polled here. STATE_CLEAR_CONDITION and
		// STATE_RANKING_DATA do nothing, so the window stays in them until another setState or
		// close call.
		if(state == STATE_WAIT_MESSAGE)
		{
			if(messageWindow == null || messageWindow.checkFinish() == true)
			{
				setState(STATE_WAIT);
			}
		}
		else if(state == STATE_DIALOG_RETRY)
		{
			if(selectWindow == null || selectWindow.checkFinish() == true)
			{
				// Choice index 0 triggers retire in gameManager and closes the window. Any other
				// choice returns to the main page.
				if(selectWindow.getSelectButton() == 0)
				{
					GlobalData.Get().gameManager.onButtonOptionRetire();
					setState(STATE_NON);
				}
				else
				{
					setState(STATE_WAIT);
				}
			}
		}
		else if(state == STATE_DIALOG_INTERRUPT)
		{
			if(selectWindow == null || selectWindow.checkFinish() == true)
			{
				// Index 0 goes on to the saved-interrupt message. Any other choice hides the ad
				// banner that was shown when the dialog opened.
				if(selectWindow.getSelectButton() == 0)
				{
					setState(STATE_MESSAGE_INTERRUPT);
				}
				else
				{
					if(GlobalData.Get().nendAdBanner != null)
						GlobalData.Get().nendAdBanner.Hide();
					setState(STATE_WAIT);
				}
			}
		}
		else if(state == STATE_MESSAGE_INTERRUPT)
		{
			// The interrupt is passed to gameManager only after the message window reports it has
			// finished.
			if(messageWindow.checkFinish() == true)
			{
				GlobalData.Get().gameManager.onButtonOptionInterrupt();
				setState(STATE_NON);
			}
		}
		else if(state == STATE_CLEAR_CONDITION)
		{
		}
		else if(state == STATE_RANKING_DATA)
		{
		}
		else if(state == STATE_WAIT_TIME)
		{
			// waitTime is created when STATE_WAIT_TIME is entered, so it is always set by the time
			// this check runs.
			if(waitTime.checkWaitTime() == true)
			{
				setState(nextState);
			}
		}
	}

	/// <summary>
	/// Works in two phases: exit work for the old state, then the assignment, then entry work for
	/// the new state. Calling it with the current state therefore runs both its exit and entry work
	/// again.
	/// </summary>
	private void setState(int _state)
	{
		if(state == STATE_NON)
		{
		}
		else if(state == STATE_OPEN)
		{
		}
		else if(state == STATE_WAIT)
		{
		}
		else if(state == STATE_WAIT_2)
		{
			// Leaving the settings page mirrors entering it: the main-page buttons reopen, the
			// settings buttons and optionLabel are hidden.
			if(tyudanButton != null)
			{
				tyudanButton.setActive(true);
				tyudanButton.open();
			}

			if(retryButton != null)
			{
				retryButton.setActive(true);
				retryButton.open();
			}

			if(clearConditionButton != null)
			{
				clearConditionButton.setActive(true);
				clearConditionButton.open();
			}
			
			if(optionButton != null)
			{
				optionButton.setActive(true);
				optionButton.open();
			}

			if(rankingDataButton != null)
			{
				rankingDataButton.setActive(true);
			}

			if(soundBgmButton != null)
			{
				soundBgmButton.setActive(false);
			}
			
			if(soundSeButton != null)
			{
				soundSeButton.setActive(false);
			}
			
			if(vibrationButton != null)
			{
				vibrationButton.setActive(false);
			}
			
			if(animeSkipButton != null)
			{
				animeSkipButton.setActive(false);
			}

			if(highSpeedButton != null)
			{
				highSpeedButton.setActive(false);
			}

			if(optionLabel != null)
			{
				optionLabel.SetActive(false);
			}
		}
		else if(state == STATE_CLOSE)
		{
		}
		else if(state == STATE_WAIT_MESSAGE)
		{
			// Each dialog or message state hides the window when entered, so leaving it shows the
			// window again. STATE_WAIT_TIME has no exit work.
			setActive(true);
		}
		else if(state == STATE_DIALOG_RETRY)
		{
			setActive(true);
		}
		else if(state == STATE_DIALOG_INTERRUPT)
		{
			setActive(true);
		}
		else if(state == STATE_MESSAGE_INTERRUPT)
		{
			setActive(true);
		}

		state = _state;
		
		if(state == STATE_NON)
		{
			// Also reached from close(), which has already destroyed the buttons. Through
			// closeFinish, STATE_CLOSE entry has done the same.
			if(fade != null)
				fade.fadeOut();

			if(nguiOptionTitle != null)
			{
				Destroy(nguiOptionTitle.gameObject);
				nguiOptionTitle = null;
			}

			windowObject.SetActive(false);
			this.gameObject.SetActive(false);
		}
		else if(state == STATE_OPEN)
		{
			// Buttons are rebuilt on every open. They do not pile up because both closing paths
			// destroy them and clear objectList.
			Init();
			this.gameObject.SetActive(true);
			windowObject.SetActive(true);
			fade = GlobalData.Get().fade;
			if(fade != null)
				fade.fadeIn();

			// The window grows from scale 0 to 1 over 0.2 s. STATE_WAIT is entered only from
			// openFinish, so the back button, which checks for STATE_WAIT or STATE_WAIT_2, does
			// nothing during this tween.
			Util.set_scale(windowObject, 0, 0);
			MyTween.Add(windowObject, 0.2f).Scale(new Vector3(1,1,1)).OnFinish = openFinish;
			
			// タイトル
			nguiOptionTitle = NGUIOptionTitle.CreateObject(GlobalData.Get().uiPanel.gameObject, 0, 440);
			// A y scale of 0 makes the title bar open vertically only.
			Util.set_scale(nguiOptionTitle.gameObject, 1, 0);
			MyTween.Add(nguiOptionTitle.gameObject, 0.2f).Scale(new Vector3(1,1,1));
			
			// The title text is set only when selectChapterId is 0 or more. Quest type 0 builds
			// "title chapter-section", for example "X 2-3". Type 1 builds "No.4 X". Type 2 uses
			// the event section title, and any other type leaves an empty string.
			if(0 <= GlobalData.Get().selectChapterId)
			{
				string title = "";

				if(originalTitle != null)
				{
					title = originalTitle;
				}
				else
				{
					// メインストーリー
					if(GlobalData.Get().selectQuestTypeId == 0)
					{
						QuestMainMasterData.ChapterData chapterData = QuestMainMasterData.Get.GetChapterData(GlobalData.Get().selectChapterId);
						if(chapterData != null)
						{
							title += chapterData.title + " ";
							title += chapterData.chapter + "-";
							QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData(GlobalData.Get().selectStageId);
							title += sectionData.section;
						}
					}
					// サブストーリー
					else if(GlobalData.Get().selectQuestTypeId == 1)
					{
						QuestSubMasterData.ChapterData chapterData = QuestSubMasterData.Get.GetChapterData(GlobalData.Get().selectChapterId);
						if(chapterData != null)
						{
							title += "No." + chapterData.chapter + " ";
							title += chapterData.title;
						}
					}
					// イベント
					else if(GlobalData.Get().selectQuestTypeId == 2)
					{
						QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData(GlobalData.Get().selectStageId);
						if(sectionData != null)
						{
							title += sectionData.title;
						}
					}
				}
				nguiOptionTitle.setText(title);
			}

			// AP and the two currency values are read from UserLegionData again on every open.
			nguiOptionTitle.setApText(""+UserLegionData.Get().oneActionAct.Value);
			nguiOptionTitle.setGoldText(""+UserLegionData.Get().getChargeMoneyHand());
			nguiOptionTitle.setSilverText(""+UserLegionData.Get().getMoneyHand());
		}
		else if(state == STATE_WAIT)
		{
		}
		else if(state == STATE_WAIT_2)
		{
			// Swaps to the settings page: the main buttons are hidden, the settings buttons
			// reopen, and optionLabel grows in over 0.3 s.
			if(tyudanButton != null)
			{
				tyudanButton.setActive(false);
			}
			
			if(retryButton != null)
			{
				retryButton.setActive(false);
			}

			if(clearConditionButton != null)
			{
				clearConditionButton.setActive(false);
			}

			if(optionButton != null)
			{
				optionButton.setActive(false);
			}
			
			if(rankingDataButton != null)
			{
				rankingDataButton.setActive(false);
			}
			
			if(soundBgmButton != null)
			{
				soundBgmButton.setActive(true);
				soundBgmButton.open();
			}
			
			if(soundSeButton != null)
			{
				soundSeButton.setActive(true);
				soundSeButton.open();
			}
			
			if(vibrationButton != null)
			{
				vibrationButton.setActive(true);
				vibrationButton.open();
			}
			
			if(animeSkipButton != null)
			{
				animeSkipButton.setActive(true);
				animeSkipButton.open();
			}

			if(highSpeedButton != null)
			{
				highSpeedButton.setActive(true);
				highSpeedButton.open();
			}

			if(optionLabel != null)
			{
				optionLabel.SetActive(true);
				Util.set_scale(optionLabel, 1, 0);
				MyTween.Add(optionLabel, 0.3f).Scale(Vector3.one);
			}
		}
		else if(state == STATE_CLOSE)
		{
			// Buttons are destroyed at once while the window shrinks over 0.2 s. closeFinish then
			// moves to STATE_NON.
			objectDestory();

			MyTween.Add(windowObject, 0.2f).Scale(new Vector3(0,0,0)).OnFinish = closeFinish;
			MyTween.Add(nguiOptionTitle.gameObject, 0.2f).Scale(new Vector3(1,0));
		}
		else if(state == STATE_WAIT_MESSAGE)
		{
			// The window stays hidden until Update sees the message finish and returns to
			// STATE_WAIT.
			setActive(false);
		}
		else if(state == STATE_DIALOG_RETRY)
		{
			// The getHeight argument matches the line count of each text: 4 lines here and 2 in
			// the other branch. The interrupt dialog below has 5 lines.
			if(GlobalData.Get().gameModeType == 0)
			{
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "ワールドマップへ戻りますか？\n※このステージで手に入れた\nアイテム、経験値、仲間にした\nユニットを全て失います", SelectWindow.getHeight(4), false);
			}
			else
			{
				selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "投了しますか？\n※あなたの負けになります", SelectWindow.getHeight(2), false);
			}
			setActive(false);
		}
		else if(state == STATE_DIALOG_INTERRUPT)
		{
			// The banner stays visible through the interrupt dialog and is hidden in Update if
			// index 0 is not chosen.
			if(GlobalData.Get().nendAdBanner != null)
				GlobalData.Get().nendAdBanner.Show();
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "ゲームを中断して\nタイトル画面へ戻りますか？\n\n中断したところから、\nゲームを再開することが出来ます。", SelectWindow.getHeight(5), false);
			setActive(false);
		}
		else if(state == STATE_MESSAGE_INTERRUPT)
		{
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "中断セーブしました。\nタイトル画面へ戻ります。", MessageWindow.getHeight(2), false);
			setActive(false);
		}
		else if(state == STATE_CLEAR_CONDITION)
		{
			// Both hand-off states call gameManager on entry and leave the window visible.
			GlobalData.Get().gameManager.onButtonOptionClearCondition();
		}
		else if(state == STATE_RANKING_DATA)
		{
			GlobalData.Get().gameManager.onButtonOptionRankingData();
		}
		else if(state == STATE_BACK)
		{
			// Entering STATE_BACK chains straight into STATE_CLOSE. The nested call's exit phase
			// for STATE_BACK does nothing.
			setState(STATE_CLOSE);
		}
		else if(state == STATE_WAIT_TIME)
		{
			// Gives 0.5 s between a button's decision() call and the next state.
			waitTime = WaitTimeObject.startTime(0.5f);
		}
	}

	/// <summary>
	/// nextState must be stored before entering STATE_WAIT_TIME, because Update reads it once the
	/// timer ends.
	/// </summary>
	private void setWaitTimeState(int _nextState)
	{
		nextState = _nextState;
		setState(STATE_WAIT_TIME);
	}

	//========================================================================================
	// メソッド
	//========================================================================================
	// 終了判定
	public bool checkFinish()
	{
		// state starts at 0, which is STATE_NON, so this also returns true before the first open.
		if(state == STATE_NON)
		{
			return true;
		}
		return false;
	}
	
	// 開く
	public void open(int _optionType)
	{
		// optionType has to be assigned first because STATE_OPEN entry runs Init, which reads it.
		optionType = _optionType;
		setState(STATE_OPEN);
	}

	// 閉じる
	public void close()
	{
		// Skips the shrink tween and goes straight to STATE_NON. Exit work for a dialog state
		// still runs setActive(true), on an objectList that is empty by then.
		objectDestory();
		setState(STATE_NON);
	}
	
	// 終了
	private void openFinish()
	{
		setState(STATE_WAIT);
	}
	
	// 終了
	private void closeFinish()
	{
		setState(STATE_NON);
	}
	
	/// <summary>
	/// Clearing after the loop lets the next Init start from an empty list.
	/// </summary>
	private void objectDestory()
	{
		for(int i = 0; i < objectList.Count; ++i)
		{
			objectList[i].destroy();
		}
		objectList.Clear();
	}

	/// <summary>
	/// When hiding or showing, it also calls nonDecision on every button and toggles the title bar
	/// along with the window.
	/// </summary>
	private void setActive(bool _active)
	{
		windowObject.gameObject.SetActive(_active);
		for(int i = 0; i < objectList.Count; ++i)
		{
			objectList[i].nonDecision();
		}

		if(nguiOptionTitle != null)
			nguiOptionTitle.gameObject.SetActive(_active);
	}
	

	/// <summary>
	/// Has effect only if called before open, because the title is built on STATE_OPEN entry.
	/// </summary>
	public void setTitleMessage(string _mes)
	{
		originalTitle = _mes;
	}

	//========================================================================================
	// イベント
	//========================================================================================
	// 中断ボタン押下
	private void onTyudanButton(GameObject _go)
	{
		// Each main-page handler plays a sound, marks its button, then moves on after the timed
		// delay.
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		tyudanButton.decision();
		setWaitTimeState(STATE_DIALOG_INTERRUPT);
	}

	// リトライボタン押下
	private void onRetireButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		retryButton.decision();
		setWaitTimeState(STATE_DIALOG_RETRY);
	}

	// クリア条件ボタン押下
	private void onClearConditionButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		clearConditionButton.decision();
		setWaitTimeState(STATE_CLEAR_CONDITION);
	}
	
	// オプションボタン押下
	private void onOptionButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		optionButton.decision();
		// The page switch happens immediately, with no STATE_WAIT_TIME delay.
		setState(STATE_WAIT_2);
	}
	
	private void onSoundBgmMain()
	{
		// The guards keep the BGM level within 0 to 5: main and right act only below 5, left only
		// above 0. At 5, a right press is ignored.
		if(UserSystemData.Get().soundBgmFlg < 5)
		{
			soundBgmButton.decisionMain();
			bgmSet(1);
		}
	}
	
	private void onSoundBgmLeft()
	{
		if(UserSystemData.Get().soundBgmFlg > 0)
		{
			soundBgmButton.decisionLeft();
			bgmSet(-1);
		}
	}
	
	private void onSoundBgmRight()
	{
		if(UserSystemData.Get().soundBgmFlg < 5)
		{
			soundBgmButton.decisionRight();
			bgmSet(1);
		}
	}
	
	private void onSoundSeMain()
	{
		if(UserSystemData.Get().soundSeFlg < 5)
		{
			soundSeButton.decisionMain();
			seSet(1);
		}
	}
	
	private void onSoundSeLeft()
	{
		if(UserSystemData.Get().soundSeFlg > 0)
		{
			soundSeButton.decisionLeft();
			seSet(-1);
		}
	}
	
	private void onSoundSeRight()
	{
		if(UserSystemData.Get().soundSeFlg < 5)
		{
			soundSeButton.decisionRight();
			seSet(1);
		}
	}

	private void bgmSet(int addValue)
	{
		// Adds with no clamping, relying on the callers' guards. The value is saved before the
		// button and volume are updated.
		int soundBgmFlg = UserSystemData.Get().soundBgmFlg + addValue;
		UserSystemData.Get().soundBgmFlg = soundBgmFlg;
		UserSystemData.Get().Save();
		updateSoundBgmButtonText(addValue);
		
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.setVolumeBgm(soundBgmFlg);
		
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
	}
	
	
	private void seSet(int addValue)
	{
		int soundSeFlg = UserSystemData.Get().soundSeFlg + addValue;
		
		// Wraps the SE level: 6 becomes 0 and -1 becomes 5.
		if(5 < soundSeFlg)
			soundSeFlg = 0;
		if(soundSeFlg < 0)
			soundSeFlg = 5;

		UserSystemData.Get().soundSeFlg = soundSeFlg;
		UserSystemData.Get().Save();
		updateSoundSeButtonText(addValue);
		
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.setVolumeSe(soundSeFlg);
		
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
	}
	
	private void onVibrationButton(GameObject _go)
	{
		vibrationButton.decision();
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		
		// Toggles between 0 and 1. Switching on gives a 0.3 s vibration as feedback.
		if(UserSystemData.Get().vibrationFlag == 0)
		{
			UserSystemData.Get().vibrationFlag = 1;
			VibrationManager.vibrationStart(0.3f);
		}
		else
		{
			UserSystemData.Get().vibrationFlag = 0;
		}
		UserSystemData.Get().Save();
		updateVibrationButtonText();
	}

	private void onAnimeSkipButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		if(UserSystemData.Get().battleAnimeSkipFlag == 0)
		{
			UserSystemData.Get().battleAnimeSkipFlag = 1;
		}
		else
		{
			UserSystemData.Get().battleAnimeSkipFlag = 0;
		}
		UserSystemData.Get().Save();
		animeSkipButton.decision();
		updateBattleAnimeSkipButtonText();
	}

	private void onHighSpeedButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		
		// gameSpeed is saved as a 0 or 1 flag. The global multiplier is then set to 1 or
		// DefineData.GAME_SPEED_HIGH and applied to every unit at once.
		if(UserSystemData.Get().gameSpeed == 0)
		{
			UserSystemData.Get().gameSpeed = 1;
		}
		else
		{
			UserSystemData.Get().gameSpeed = 0;
		}
		UserSystemData.Get().Save();
		
		if(UserSystemData.Get().gameSpeed == 0)
		{
			GlobalData.Get().gameSpeed = 1f;
		}
		else
		{
			GlobalData.Get().gameSpeed = DefineData.GAME_SPEED_HIGH;
		}
		
		GlobalData.Get().gameManager.setAnimeSpeedAllUnit();
		
		highSpeedButton.decision();
		updateHighSpeedButtonText();
	}

	private void onRankingDataButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		if(rankingDataButton != null)
			rankingDataButton.decision();

		setWaitTimeState(STATE_RANKING_DATA);
	}

	private void onBackButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		backButton.decision();
		// On the main page, back closes the window after the delay. On the settings page it
		// returns to the main page immediately. In any other state it only plays the sound and
		// marks the button.
		if(state == STATE_WAIT)
		{
			setWaitTimeState(STATE_BACK);
		}
		else if(state == STATE_WAIT_2)
		{
			setState(STATE_WAIT);
		}
	}
	
	private void onForcingClearButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		forcingClearButton.decision();
		// The debug handlers call gameManager directly and do not change the window state.
		GlobalData.Get().gameManager.onButtonOptionForcingClear();
	}
	
	private void onForcingClearButton_2(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		forcingClearButton_2.decision();
		GlobalData.Get().gameManager.onButtonOptionForcingClear_2();
	}
	
	private void onForcingGameoverButton(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		forcingClearButton.decision();
		GlobalData.Get().gameManager.onButtonOptionForcingGameover();
	}
	
	
	/// <summary>
	/// The flags mark which range end a press just reached. Left to 0 sets decisionButton, right to
	/// 5 sets decisionButton2, right to 1 sets decisionDarkButton, and left to 4 sets
	/// decisionDarkButton2. The normal flags apply only to the refresh with no press (addValue 0).
	/// </summary>
	private void updateSoundBgmButtonText(int addValue)
	{
		int value = UserSystemData.Get().soundBgmFlg;
		
		soundBgmButton.setValue(value);

		bool decisionButton = (addValue < 0 && value == 0);
		bool decisionButton2 = (addValue > 0 && value == 5);
		bool decisionDarkButton = (addValue > 0 && value == 1);
		bool decisionDarkButton2 = (addValue < 0 && value == 4);

		bool normalnButton = (addValue == 0 && value == 0);
		bool normalnButton2 = (addValue == 0 && value == 5);

		soundBgmButton.checkButton(	decisionButton, decisionButton2,
		                           decisionDarkButton, decisionDarkButton2,
		                           normalnButton, normalnButton2);
	}
	
	private void updateSoundSeButtonText(int addValue)
	{
		int value = UserSystemData.Get().soundSeFlg;
		
		soundSeButton.setValue(value);
		
		bool decisionButton = (addValue < 0 && value == 0);
		bool decisionButton2 = (addValue > 0 && value == 5);
		bool decisionDarkButton = (addValue > 0 && value == 1);
		bool decisionDarkButton2 = (addValue < 0 && value == 4);
		
		bool normalnButton = (addValue == 0 && value == 0);
		bool normalnButton2 = (addValue == 0 && value == 5);
		
		soundSeButton.checkButton(	decisionButton, decisionButton2,
		                           decisionDarkButton, decisionDarkButton2,
		                           normalnButton, normalnButton2);
	}

	
	private void updateVibrationButtonText()
	{
		// A flag of 0 selects label 9, and any other value selects 8.
		if(UserSystemData.Get().vibrationFlag == 0)
		{
			vibrationButton.setLabel(9);
		}
		else
		{
			vibrationButton.setLabel(8);
		}
	}

	private void updateHighSpeedButtonText()
	{
		if(UserSystemData.Get().gameSpeed == 0)
		{
			highSpeedButton.setLabel(14);
		}
		else
		{
			highSpeedButton.setLabel(13);
		}
	}
	
	private void updateBattleAnimeSkipButtonText()
	{
		if(UserSystemData.Get().battleAnimeSkipFlag == 0)
		{
			animeSkipButton.setLabel(11);
		}
		else
		{
			animeSkipButton.setLabel(12);
		}
	}
}

/*
 * Runs a notice-list screen as a state machine. Start builds the page controls, five list slots
 * and the detail window, then starts fetching messages. Update polls the current state's
 * connection, timer or dialog and moves on; SetState always runs the leaving hook, switches, then
 * runs the entering hook. Messages show five per page, and page together with selectIndex gives
 * the position in messageList. Opening an unreceived message sends a receipt request, and can
 * start a further save request, before the screen returns to the list. A dialog can carry a
 * one-shot follow-up; a dialog without one closes the screen and loads the quest select scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInformationManager : MonoBehaviour, InfomationContainer.EventListner, InfomationMessageWindow.EventListner
{
	private enum State
	{
		NONE = 0,
		CONNECT_GET_MESSAGE,

		OPEN,
		WAIT,

		DETAIL,
		CONFIRM_DELETE,
		CONNECT_DELETE,
		CONNECT_PROTECT_SET,
		CONNECT_PROTECT_CANCEL,
		DIALOG_MESSAGE,
		GIFT_MESSAGE,

		CLOSE,
	}
	
	private State state = State.NONE;
	
	private const string TITLE_MAIN_MENU = "お知らせ";
	/// <summary>
	/// Slots per page; also the number of containers Start creates.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;
	
	public GameObject root = null;
	public UIPanel uiRoot = null;
	public GameObject touchArea = null;
	public UI2DSprite nguiFade;
	public UserStatusWindow2 userStatusWindow2;
	public InfomationMessageWindow infoMessageWindow;
	
	private WaitTimeObject waitTime;
	
	
	private ConnectObject connectObject = null;
	private MessageWindow messageWindow = null;

	private GameObject listObj;
	private List<InfomationContainer> containers = new List<InfomationContainer>();
	private List<CommonButton> buttonList = new List<CommonButton>();

	private GameObject pageObject;
	private GameObject pageButtonLeft;
	private GameObject pageButtonRight;
	private GameObject pageButtonLeftEffect;
	private GameObject pageButtonRightEffect;
	private List<UserMessageData.Data> messageList;
	/// <summary>
	/// Always at least 1, so the modulo in the page handlers never divides by zero.
	/// </summary>
	private int pageMax = 1;
	private int page = 0;

	private NGUILabel pageLabelTitle;
	private NGUILabel pageLabelNum;

	/// <summary>
	/// One-shot action run when the current dialog finishes; Update clears it before calling it.
	/// </summary>
	private System.Action onDialogMessageFinish = null;

	// --------------------------------------------------------------
	void Start ()
	{
		// The panel and sound manager are published through GlobalData before the labels below are
		// created under that panel.
		GlobalData.Get ().uiPanel = uiRoot;
		GlobalData.Get ().soundManager = SoundManager.Get ();
		GlobalData.Get ().soundManager.playMapBgm ();

		// リストの作成
		listObj = root.transform.FindChild ("List").gameObject;

		// ページボタンなど
		pageObject = listObj.transform.FindChild ("Page").gameObject;
		pageButtonLeft = pageObject.transform.FindChild ("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild ("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild ("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild ("button effect E decision").gameObject;
		
		MyEventListener.Get (pageButtonLeft).onUp = OnButtonPageLeft;
		MyEventListener.Get (pageButtonRight).onUp = OnButtonPageRight;
		
		// ページラベル作成
		Vector3 pagePos = pageObject.transform.localPosition;

		// Both page labels are placed relative to the page object and stay hidden until OPEN shows
		// them.
		pageLabelTitle = NGUILabel.CreateObject (GlobalData.Get ().uiPanel.gameObject, "ページ切替", pagePos.x - 38.0f, pagePos.y - 4.0f, 5);
		pageLabelTitle.setFontSize (22);
		pageLabelTitle.setWidth (200);
		pageLabelTitle.setHeight (26);
		pageLabelTitle.setFontColor (NGUILabel.FontColor.WHITE);
		pageLabelTitle.setEffectOutline (Color.black);
		pageLabelTitle.gameObject.SetActive (false);
		
		pageLabelNum = NGUILabel.CreateObject (GlobalData.Get ().uiPanel.gameObject, "1/1", pagePos.x + 78.0f, pagePos.y - 4.0f, 5);
		pageLabelNum.setFontSize (22);
		pageLabelNum.setWidth (70);
		pageLabelNum.setHeight (26);
		pageLabelNum.setFontColor (NGUILabel.FontColor.WHITE);
		pageLabelNum.setEffectOutline (Color.black);
		pageLabelNum.gameObject.SetActive (false);

		// お知らせリスト作成
		for (var i = 0; i < PAGE_ITEM_MAX; i ++) {
			// Each slot gets this object as its listener plus its slot number; the same slots are
			// reused for every page.
			InfomationContainer infoContainer = InfomationContainer.CreateObject (listObj, this, i);
			containers.Add (infoContainer);
		}

		// 詳細ウィンドウ初期化
		infoMessageWindow.Init (this);

		// Starting from NONE means the first SetState runs no leaving hook.
		state = State.NONE;
		SetState (State.CONNECT_GET_MESSAGE);
	}
	
	void OnApplicationPause( bool pause )
	{
		if( pause )
		{
		}
		else
		{
			// When the app resumes, an idle list is fetched again; other states are left as they
			// are.
			if( state == State.WAIT )
			{
				SetState( State.CONNECT_GET_MESSAGE );
			}
		}
	}

	// --------------------------------------------------------------
	void Update ()
	{
		// ステート毎の更新
		if (state == State.CONNECT_GET_MESSAGE) {
			if (connectObject.checkFinish ()) {
				// Success needs a connect result of 0 and a result state of 1; anything else shows
				// the failure dialog and then leaves for the quest select scene.
				if (connectObject.getConnectResult () == 0 && connectObject.getResultState () == 1) {
					messageList = UserMessageData.Get ().getMessageList ();
					if( messageList.Count > 0 )
					{
						if( messageList.Count > PAGE_ITEM_MAX ) {
							// Rounds up: 12 messages give 12 / 5 = 2.4, so 3 pages.
							pageMax = Mathf.CeilToInt(messageList.Count / (float)PAGE_ITEM_MAX);
						} else {
							pageMax = 1;
						}

						// After a refetch with fewer messages the page is clamped; page index 2
						// with 7 messages becomes index 1 of 2 pages.
						if( page >= pageMax ) {
							page = pageMax - 1;
						}
						pageLabelNum.setText (string.Format ("{0}/{1}", page + 1, pageMax));
						FadeOut ();

						SetState (State.OPEN);
					}
					else
					{
						// 無ければ内容をセットしない
						page = 0;
						pageMax = 1;
						pageLabelNum.setText (string.Format ("{0}/{1}", page + 1, pageMax));

						// ダイアログメッセージ
						messageWindow = MessageWindow.CreateObject (GlobalData.Get ().uiPanel.gameObject, "お知らせはありません", 180, true);
						// With no messages the list still opens after the dialog, with every slot
						// empty.
						onDialogMessageFinish += ()=>{
							FadeOut ();
							SetState (State.OPEN);
						};
						SetState (State.DIALOG_MESSAGE);
					}
				} else {
					// ダイアログメッセージ
					messageWindow = MessageWindow.CreateObject (GlobalData.Get ().uiPanel.gameObject, "取得に失敗しました", 180, true);
					onDialogMessageFinish += ()=>{
						SceneTransition.LoadLevel ("SceneQuestSelect");
					};
					SetState (State.DIALOG_MESSAGE);
				}
			}
		} else if (state == State.OPEN) {
			if (waitTime.checkWaitTime ()) {
				SetState (State.WAIT);
			}
		} else if (state == State.WAIT) {
		} else if (state == State.DETAIL) {
			bool isFinish = false;
			// Nothing is checked until the detail window reports it has finished; only then is the
			// receipt request started on entry examined.
			if (infoMessageWindow.isFinidh ()) {
				if (receiveConnectExecFlg) {
					// Same absolute index that StartState used; page 1, slot 2 gives 7.
					int index = page * PAGE_ITEM_MAX + selectIndex;
					UserMessageData.Data data = messageList [index];
					if (receiveConnectFlag && connectObject.checkFinish ()) {
						if (connectObject.getConnectResult () == 0 && connectObject.getResultState () == 1) {
							receiveConnectFlag = false;

							// カウント終了扱い
							data.receipt = 1;
							messageList[index] = data;

							// If the receipt set the gift flag, which StartState cleared, a save
							// step follows instead of finishing.
							if (UserLegionData.Get ().boxGiftGetFlag) {
								saveConnectFlag = true;
							} else {
								isFinish = true;
							}
						} else {
							isFinish = true;
							errorCheck = true;
						}
					}
					// Both branches start a type 3 connection; only a zero result ends the detail
					// view here.
					if (saveConnectFlag && connectObject.checkFinish ()) {
						if (connectObject.getConnectResult () == 0) {
							isFinish = true;

							// 終了時保存
							connectObject = ConnectObject.createObject (this.gameObject, 3);
						} else {
							// エラー
							connectObject = ConnectObject.createObject (this.gameObject, 3);
						}
					}
				} else {
					isFinish = true;
				}
			}
			// The status window and current page are refreshed before leaving; after a failed
			// receipt the whole list is fetched again.
			if (isFinish) {
				userStatusWindow2.UpdateText ();

				SetPageData ();
				FadeOut ();
				if (errorCheck) {
					SetState (State.CONNECT_GET_MESSAGE);
				} else {
					SetState (State.WAIT);
				}
			}
		} else if (state == State.CONFIRM_DELETE) {
		} else if (state == State.CONNECT_DELETE) {
		} else if (state == State.CONNECT_PROTECT_SET) {
		} else if (state == State.CONNECT_PROTECT_CANCEL) {
		} else if (state == State.DIALOG_MESSAGE) {
			if (messageWindow.checkFinish ()) {
				if (onDialogMessageFinish != null) {
					// The field is cleared before the callback runs, so a callback that opens
					// another dialog can register a new follow-up without it being wiped.
					System.Action callback = onDialogMessageFinish;
					onDialogMessageFinish = null;
					callback ();
				}else{
					// A dialog with no follow-up closes the screen.
					SetState (State.CLOSE);
				}
			}
		} else if (state == State.GIFT_MESSAGE) {
		} else if (state == State.CLOSE) {
			if( waitTime.checkWaitTime() ) {
				SetState (State.NONE);
			}
		}
	}
	
	// --------------------------------------------------------------
	private void SetState (State nextState)
	{
		FinishState (nextState);

		state = nextState;

		StartState ();
	}
	
	// --------------------------------------------------------------
	private void FinishState (State nextState)
	{
		// 終了時
		if (state == State.CONNECT_GET_MESSAGE) {
		} else if (state == State.OPEN) {
		} else if (state == State.WAIT) {
		} else if (state == State.DETAIL) {
		} else if (state == State.CONFIRM_DELETE) {
		} else if (state == State.CONNECT_DELETE) {
		} else if (state == State.CONNECT_PROTECT_SET) {
		} else if (state == State.CONNECT_PROTECT_CANCEL) {
		} else if (state == State.DIALOG_MESSAGE) {
		} else if (state == State.GIFT_MESSAGE) {
		} else if (state == State.CLOSE) {
			// The scene change happens on leaving CLOSE, that is once its 0.3s timer ends and
			// Update moves to NONE.
			SceneTransition.LoadLevel ("SceneQuestSelect");
		}
	}
	
	// --------------------------------------------------------------
	private void StartState ()
	{
		// 開始時
		if (state == State.CONNECT_GET_MESSAGE) {
			// The screen is dimmed while fetching, and the old message data is cleared before the
			// type 9 request starts.
			FadeIn ();
			UserMessageData.Get ().clear ();

			// 通信
			connectObject = ConnectObject.createObject (this.gameObject, 9);
		} else if (state == State.OPEN) {
			// メニューを開く
			userStatusWindow2.SetTitle (TITLE_MAIN_MENU);
			
			SetPageData ();

			// 各リストを開く
			foreach (var item in containers) {
				item.Open ();
			}

			// ページ番号の表示
			pageObject.SetActive (true);
			pageLabelNum.gameObject.SetActive (true);
			pageLabelTitle.gameObject.SetActive (true);

			// 戻るボタン
			float delaySecond = 0.0f;
			CommonButton btn;

			// Each entry to OPEN creates a new back button and adds it to buttonList, which CLOSE
			// cancels and clears.
			btn = CommonButton.CreateObject (this.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y);
			MyEventListener.Get (btn.buttonSp.gameObject).onUp = OnButtonBack;
			btn.Open (delaySecond);
			buttonList.Add (btn);
			delaySecond += 0.1f;

			
			// Leaves 0.8s for the slots and button to animate in before moving to WAIT.
			waitTime = WaitTimeObject.startTime(0.8f);
		} else if (state == State.WAIT) {
		} else if (state == State.DETAIL) {
			FadeIn ();

			int index = page * PAGE_ITEM_MAX + selectIndex;
			var data = messageList [index];

			// データセット
			infoMessageWindow.SetDate (data);
			
			// 開く
			infoMessageWindow.Open ();

			// Only an unreceived message (receipt 0) sends a type 10 request with its message id.
			// The gift flag and errorCheck are reset so that Update reads only this request's
			// outcome.
			if(data.receipt == 0) {
				//受け取る
				receiveConnectExecFlg = true;

				// 通信
				receiveConnectFlag = true;
				saveConnectFlag = false;
				ConnectObject.get_message_id = data.messageId;
				connectObject = ConnectObject.createObject(this.gameObject, 10);

				errorCheck = false;

				UserLegionData.Get().boxGiftGetFlag = false;
			} else {
				// Already received: no request is sent, so Update finishes as soon as the window
				// does.
				receiveConnectExecFlg = false;
				receiveConnectFlag = false;
				saveConnectFlag = false;
				connectObject = null;
			}
		} else if (state == State.CONFIRM_DELETE) {
		} else if (state == State.CONNECT_DELETE) {
		} else if (state == State.CONNECT_PROTECT_SET) {
		} else if (state == State.CONNECT_PROTECT_CANCEL) {
		} else if (state == State.DIALOG_MESSAGE) {
		} else if (state == State.GIFT_MESSAGE) {
		} else if (state == State.CLOSE) {
			// 各ボタンを消す
			foreach (CommonButton btn in buttonList) {
				// Every back button is cancelled and the list emptied, so a later OPEN starts with
				// none.
				btn.Cancel (0.0f, false);
			}
			buttonList.Clear ();

			waitTime = WaitTimeObject.startTime(0.3f);
		}

	}

	private void SetPageData() {
		for (var i = 0; i < PAGE_ITEM_MAX; i ++) {
			// Slots past the end of messageList are shown empty; with 12 messages, page index 2
			// fills only slots 0 and 1.
			int index = page * PAGE_ITEM_MAX + i;
			if( index < messageList.Count ) {
				containers[i].SetDate (messageList [index]);
			} else {
				containers[i].SetNoneData ();
			}
		}
	}

	// --------------------------------------------------------------
	private void FadeIn ()
	{
		// The touch area stays active from this fade-in until a fade-out tween finishes.
		touchArea.SetActive (true);

		MyTween tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0.7f, null);
	}
	
	// --------------------------------------------------------------
	private void FadeOut ()
	{
		MyTween tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0.0f, null);
		tween.OnFinish += ()=>{
			touchArea.SetActive (false);
		};
	}
	
	private int selectIndex;
	private bool receiveConnectExecFlg = false;
	private bool receiveConnectFlag = false;
	private bool saveConnectFlag = false;
	private bool loadConnectFlag = false;
	private bool errorCheck = false;

	/**
	 * インフォメーションの詳細ボタンを押した時
	 */ 
	public void OnEventSelectInfomation (int index)
	{
		// index is a slot on the current page; DETAIL combines it with page to pick the message.
		selectIndex = index;
		SetState (State.DETAIL);
	}

	// --------------------------------------------------------------
	public void OnEventInfomationMessageWindowClose() {
		
	}

	/**
	 * 左ページ切替ボタンが押されたとき
	 */ 
	private void OnButtonPageLeft (GameObject _go)
	{
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		
		pageButtonLeftEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (pageButtonLeftEffect, false, 0.5f));
		
		// Adding pageMax keeps the left operand non-negative, because C# % keeps the sign of the
		// dividend; page 0 of 3 wraps to 2.
		page = (page + pageMax - 1) % pageMax;
		
		pageLabelNum.setText (string.Format ("{0}/{1}", page + 1, pageMax));
		
		SetPageData ();
	}

	/**
	 * 右ページ切替ボタンが押されたとき
	 */ 
	private void OnButtonPageRight (GameObject _go)
	{
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		
		pageButtonRightEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (pageButtonRightEffect, false, 0.5f));
		
		// Wraps forward; page index 2 of 3 goes to 0.
		page = (page + 1) % pageMax;
		
		pageLabelNum.setText (string.Format ("{0}/{1}", page + 1, pageMax));
		
		SetPageData ();
	}	
	
	/**
	 * 戻るボタンが押されたら
	 */
	private void OnButtonBack (GameObject go)
	{
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		SetState (State.CLOSE);
	}
	
}

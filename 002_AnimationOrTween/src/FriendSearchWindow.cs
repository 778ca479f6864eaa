/*
 * Drives a friend search menu through an integer state machine. open() sets up once and enters the
 * menu. Update polls whatever the current state waits on: a connection, the ID input window, a
 * select dialog, the unit detail window or the close timer. setState tears down the old state
 * before building the new one. From the menu the user either fetches a user list, shown six per
 * page with wraparound paging, or enters an ID and fetches one user; either path can end in a
 * friend request connection that returns to the menu. checkFinish turns true once the close timer
 * brings the state back to STATE_NON.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンド検索ウインドウ.
/// </summary>
public class FriendSearchWindow : MonoBehaviour
{
	private const string MAIN_MENU_CHAR_NAME = "マスター";
	private const string MAIN_MENU_CHAR_MESSAGE = "フレンド検索ね！\nどんな方法を使う？";

	/// <summary>
	/// Indexed by menu button position; only entries 0 and 1 are read, since the menu builds two
	/// buttons.
	/// </summary>
	private static readonly string[] BUTTON_INFO_MSG =
	{
		"ランダムでユーザーを表示しますよ。",
		"友達のIDから検索しますよ。",
		string.Empty,
	};

	/// <summary>
	/// List icon i on a page sits at y = baseY + spaceY * i, so 170, 70, -30 and so on down to -330
	/// for the sixth.
	/// </summary>
	private float baseY = 170.0f;
	private float spaceY = -100.0f;

	/// <summary>
	/// Icons per page; createIcon, the paging handlers and the pageMax formula all depend on it.
	/// </summary>
	private int PAGE_DRAW_MAX = 6;

	/**initステート*/
	private const int STATE_NON = 0;		/**処理無し*/
	private const int STATE_OPEN = 1;		/**初期化*/
	private const int STATE_WAIT = 2;		/**ボタン待ちに入る*/

	/**ランダム表示用ステート*/
	private const int STATE_CONNECT_GET_USER_LIST = 3;		/**ランダムユーザー取得用の通信*/
	private const int STATE_USER_LIST = 4;			/**ユーザーリストを表示*/

	/**ID入力用ステート*/
	private const int STATE_FRIEND_ID_INPUT = 5;		/**ID入力ウインドウを表示*/
	private const int STATE_CONNECT_GET_FRIEND_ID = 6;		/**ユーザー(ID指定)を取得用の通信*/

	/**ユーザー情報表示用ステート*/
	private const int STATE_DRAW_FRIEND_ID = 7;			/**フレンド申請ダイアログを表示*/

	/**フレンド申請ダイアログ表示ステート*/
	private const int STATE_DIALOG_FRIEND_REQUEST = 8;			/**フレンド申請ダイアログを表示(ID指定用)*/

	private const int STATE_CONNECT_FRIEND_REQUEST = 9;		/**フレンド申請処理の通信*/
	private const int STATE_UNIT_DETAIL = 10;		/**ユニット詳細表示*/
	
	private const int STATE_CLOSE = 11;		/**ウインドウを閉じる*/

	/// <summary>
	/// Starts at STATE_NON (0), so checkFinish already reports true before open is called.
	/// </summary>
	private int state;
	private float baseX;
	private int tagId;

	public FadeObject fade;
	/**ステータスウインドウ*/
	public UserStatusWindow userStatusWindow;

	private List<FriendIcon> friendIconList;
	public InputFriendIdWindow inputFriendIdWindow;
	public AllBarBase allBarBase;
	private MessageObject message;
	private NGUILabel charNameText;
	public List<SpriteRenderer> buttonsBg;				/**ボタンの背景*/

	/// <summary>
	/// Menu buttons are built on entering STATE_WAIT and cancelled on leaving it; the back button
	/// is held apart because it survives across several states.
	/// </summary>
	private List<UiUnitCommandButton_3> buttonList;
	private List<NGUILabel> textList;
	private UiUnitCommandButton_3 backButton;
	/// <summary>
	/// Guards Init so the lists and page listeners are set up once, although open can run each time
	/// the window is shown.
	/// </summary>
	private bool initFlag;

	/// <summary>
	/// Snapshot taken on entering STATE_USER_LIST; icon ids are indices into it.
	/// </summary>
	private List<UserFriendData.Data> list;
	private int page;
	private int pageMax;
	private GameObject pageObject;
	private GameObject pageLeftButton;
	private GameObject pageRightButton;
	private NGUILabel pageText;

	public UiUnitDetailInfoWindow uiUnitDetailInfoWindow;
	private UnitData unitData;
	private UnitObject unitObject;

	/// <summary>
	/// The selected user supplies the name and level for the dialog, the user id for the request
	/// and the unit for the detail view.
	/// </summary>
	private int selectIndex;
	private UserFriendData.Data selectFriend;
	private FriendIcon selectFriendIcon;
	private SelectWindow selectWindow;

	private ConnectObject connectObject;
	private WaitTimeObject waitTime;

	/// <summary>
	/// States to return to after the unit detail view; setBackState pushes and getBackState pops.
	/// </summary>
	private List<int> backState;
	
	private void Start()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
		if(initFlag == true)
		{
			return;
		}

		this.friendIconList = new List<FriendIcon>();
		this.buttonList = new List<UiUnitCommandButton_3>();
		this.textList = new List<NGUILabel>();
		this.backState = new List<int>();

		// ページ切替表示のオーナー.
		this.pageObject = this.transform.FindChild("PageObject").gameObject;

		// ページボタン左.
		this.pageLeftButton = this.pageObject.transform.FindChild("pageButtonLeft").gameObject;
		// ページボタン右.
		this.pageRightButton = this.pageObject.transform.FindChild("pageButtonRight").gameObject;

		// Listener.
		MyEventListener.Get( this.pageLeftButton ).onUp = this.onPageChangeLeft;
		MyEventListener.Get( this.pageRightButton ).onUp = this.onPageChangeRight;

		this.initFlag = true;
	}

	private void Update()
	{
		// STATE_OPEN lasts one frame, so the menu is built on the next Update.
		if(this.state == STATE_OPEN)
		{
			this.setState(STATE_WAIT);
			return;
		}
		else if(this.state == STATE_WAIT)
		{
			return;
		}
		else if(this.state == STATE_CONNECT_GET_USER_LIST)
		{
			// 通信待ち.
			if(this.connectObject.checkFinish() == true)
			{
				// Only a connect result of 0 with a result state of 1 shows the list; every other
				// outcome moves the bar and returns to the menu.
				if(this.connectObject.getConnectResult() == 0)
				{
					
					if(this.connectObject.getResultState() == 1)
					{
						// 表示.
						this.setState(STATE_USER_LIST);
					}
					else
					{
						this.allBarBase.move();
						this.setState(STATE_WAIT);
					}
				}
				else
				{
					this.allBarBase.move();
					this.setState(STATE_WAIT);
				}
			}
		}
		else if(this.state == STATE_USER_LIST)
		{
			return;
		}
		else if(this.state == STATE_FRIEND_ID_INPUT)
		{
			if(inputFriendIdWindow.checkFinish() == true)
			{
				// The input window leaves inputText null when closed with its back button, which
				// returns to the menu instead of starting a lookup.
				if(inputFriendIdWindow.inputText != null)
				{
					this.setState(STATE_CONNECT_GET_FRIEND_ID);
				}
				else
				{
					this.allBarBase.move();
					this.setState(STATE_WAIT);
				}
			}
		}
		else if(this.state == STATE_CONNECT_GET_FRIEND_ID)
		{
			// 通信待ち.
			if(this.connectObject.checkFinish() == true)
			{
				if(this.connectObject.getConnectResult() == 0)
				{
					
					if(this.connectObject.getResultState() == 1)
					{
						// 表示.
						this.setState(STATE_DRAW_FRIEND_ID);
					}
					else
					{
						this.allBarBase.move();
						this.setState(STATE_WAIT);
					}
				}
				else
				{
					this.allBarBase.move();
					this.setState(STATE_WAIT);
				}
			}
		}
		else if(this.state == STATE_DRAW_FRIEND_ID)
		{
			// 選択待ち.
			if(this.selectWindow.checkFinish() == true)
			{
				// Button 0 sends the request; any other choice drops back to the menu and discards
				// the shown user.
				if(this.selectWindow.getSelectButton() == 0)
				{	// リクエスト送信.
					this.setState(STATE_CONNECT_FRIEND_REQUEST);
				}
				else
				{
					this.allBarBase.move();
					this.setState(STATE_WAIT);
				}
			}
		}
		else if(this.state == STATE_DIALOG_FRIEND_REQUEST)
		{
			// 選択待ち.
			if(this.selectWindow.checkFinish() == true)
			{
				if(this.selectWindow.getSelectButton() == 0)
				{	// リクエスト送信.
					this.setState(STATE_CONNECT_FRIEND_REQUEST);
				}
				else
				{
					// Declining returns to the list rather than the menu; the same page is rebuilt
					// because page is only reset by a new list fetch.
					this.setState(STATE_USER_LIST);
				}
			}
		}
		else if(this.state == STATE_CONNECT_FRIEND_REQUEST)
		{
			// 通信待ち.
			if(this.connectObject.checkFinish() == true)
			{
				// Success and failure alike end back at the menu with the bar moved.
				if(this.connectObject.getConnectResult() == 0)
				{
					
					if(this.connectObject.getResultState() == 1)
					{
						// メニューに戻る.
						this.allBarBase.move();
						this.setState(STATE_WAIT);
					}
					else
					{
						this.allBarBase.move();
						this.setState(STATE_WAIT);
					}
				}
				else
				{
					this.allBarBase.move();
					this.setState(STATE_WAIT);
				}
			}
		}
		else if(this.state == STATE_UNIT_DETAIL)
		{
			// Pops the state saved by onCharaIconTouch; leaving STATE_UNIT_DETAIL restores what
			// entering it hid.
			if(uiUnitDetailInfoWindow.checkFinish() == true)
			{
				// 元のステートに戻る.
				this.setState(getBackState());
			}
			
		}
		else if(this.state == STATE_CLOSE)
		{
			// クローズ待ち.
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_NON);
			}
		}
	}

	/// <summary>
	/// ステートの設定.
	/// </summary>
	private void setState(int _state)
	{
		// 抜けるとき.
		if(this.state == STATE_OPEN)
		{
		}
		else if(this.state == STATE_WAIT)
		{
			// Leaving the menu removes the character message and name label and sends the buttons
			// out.
			if(this.message != null)
			{
				this.message.setActive(false);
				this.message = null;
			}
			
			if(this.charNameText != null)
			{
				GameObject.Destroy(this.charNameText.gameObject);
				this.charNameText = null;
			}

			// ボタンをキャンセル.
			for(int i = 0; i < this.buttonList.Count; ++i)
			{
				if(this.buttonList[i] != null)
				{
					// Buttons leave staggered by 0.1 per index, so the second starts 0.1 after the
					// first.
					this.buttonList[i].cancel(((float)i) * 0.1f);
				}
			}

			this.buttonList.Clear();
			
			foreach(var bg in this.buttonsBg)
			{
				bg.gameObject.SetActive(false);
			}
			
			// テキストを削除.
			for(int i = 0; i < this.textList.Count; ++i)
			{
				GameObject.Destroy(this.textList[i].gameObject);
			}
			
			this.textList.Clear();
		}
		else if(this.state == STATE_CONNECT_GET_USER_LIST)
		{
			// 通信待ち.
		}
		else if(this.state == STATE_USER_LIST)
		{
			// ユーザーリストを表示.
			this.deleteIcon();
			// pageText already exists here because entering STATE_USER_LIST creates it through
			// reloadPageText.
			this.pageText.gameObject.SetActive(false);
			this.pageObject.SetActive(false);
		}
		else if(this.state == STATE_FRIEND_ID_INPUT)
		{

		}
		else if(this.state == STATE_CONNECT_GET_FRIEND_ID)
		{
			// 通信待ち.
		}
		else if(this.state == STATE_DRAW_FRIEND_ID)
		{
			// IDユーザー情報を表示.
			if(this.selectFriendIcon != null)
			{
				this.selectFriendIcon.close(0.0f);
				this.selectFriendIcon = null;
			}
		}
		else if(this.state == STATE_DIALOG_FRIEND_REQUEST)
		{

		}
		else if(this.state == STATE_CONNECT_FRIEND_REQUEST)
		{

		}
		else if(this.state == STATE_UNIT_DETAIL)
		{
			// ユニット詳細表示.
			unitData = null;
			this.unitObject.destroy();
			this.unitObject = null;
			this.userStatusWindow.setActive(true);
			this.backButton.gameObject.SetActive(true);
			this.pageText.gameObject.SetActive(true);
			this.fade.fadeOut();

		}
		////////////////////////////////////////////////////

		// ステートの入れ替え.
		int tempState = this.state;
		// tempState keeps the previous state so STATE_CLOSE can tell whether it was entered from
		// the menu.
		this.state = _state;

		if(this.state == STATE_OPEN)
		{
			// 初期化.
		}
		else if(this.state == STATE_WAIT)
		{
			// ボタン表示.
			this.message = MessageObject.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_MESSAGE, -30, -110);
			
			this.charNameText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, MAIN_MENU_CHAR_NAME, -160, -14, 2);
			this.charNameText.setFontSize(26);
			this.charNameText.setFontColor(1);
			this.charNameText.setEffectOutline(Color.black);

			// ステータスウインドウを表示.
			this.userStatusWindow.openSub_1("フレンド検索");
			
			// Both buttons step down from the shared base by MENU_BUTTON_ADD_POSY; buttonIndex
			// picks the background sprite, info text and open delay (0, then 0.2).
			Vector3 buttonPos = DefineData.MENU_BUTTON_BASE_POS;
			int buttonIndex = 0;

			// ボタン.
			UiUnitCommandButton_3 button = UiUnitCommandButton_3.CreateObject(base.gameObject, "ランダム表示", buttonPos.x, buttonPos.y);
			MyEventListener.Get( button.gameObject ).onUp = this.OnButtonGetList;
			this.buttonList.Add(button);
			button.open(((float)buttonIndex) * 0.2f);
			this.buttonsBg[buttonIndex].gameObject.SetActive(true);
			
			SetButtonOtherInfoAnimetion(buttonIndex, BUTTON_INFO_MSG[buttonIndex], buttonPos);
			
			buttonPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			++buttonIndex;

			// ボタン.
			button = UiUnitCommandButton_3.CreateObject(base.gameObject, "ID検索", buttonPos.x, buttonPos.y);
			MyEventListener.Get( button.gameObject ).onUp = this.OnButtonIdSerch;
			this.buttonList.Add(button);
			button.open(((float)buttonIndex) * 0.2f);
			this.buttonsBg[buttonIndex].gameObject.SetActive(true);
			
			SetButtonOtherInfoAnimetion(buttonIndex, BUTTON_INFO_MSG[buttonIndex], buttonPos);

			buttonPos.y += DefineData.MENU_BUTTON_ADD_POSY;
			++buttonIndex;

			// 戻るボタン.
			if(this.backButton == null)
			{
				// Created only when missing, as on the first open or after STATE_FRIEND_ID_INPUT
				// cancelled it.
				this.backButton = UiUnitCommandButton_3.CreateObject(base.gameObject, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y);
				MyEventListener.Get( this.backButton.gameObject ).onUp = this.OnButtonBack;
				this.backButton.open(0.0f);
			}
		}
		else if(this.state == STATE_CONNECT_GET_USER_LIST)
		{
			// 通信待ち.
			this.allBarBase.move();
			
			// userDataクリア.
			UserFriendData.Get().clear();
			// A fresh fetch starts on the first page, and the shared friend data is cleared so
			// STATE_USER_LIST reads only this response.
			this.page = 0;
			this.connectObject = ConnectObject.createObject(base.gameObject, 23, this.fade, null, false);

		}
		else if(this.state == STATE_USER_LIST)
		{
			this.list = UserFriendData.Get().getUserList();
			// Pages rounded up: 13 users give 12 / 6 + 1 = 3, and an empty list gives -1 / 6 + 1 =
			// 1 because C# integer division truncates toward zero.
			this.pageMax = (list.Count - 1) / PAGE_DRAW_MAX + 1;
			// ユーザーリストを表示.
			this.createIcon(this.page);
			this.reloadPageText();

			this.pageText.gameObject.SetActive(true);
			this.pageObject.SetActive(true);
		}
		else if(this.state == STATE_FRIEND_ID_INPUT)
		{
			// 入力待ち.
			this.allBarBase.move();
			// The back button is removed while the input window shows its own; re-entering
			// STATE_WAIT creates it again.
			this.inputFriendIdWindow.open();

			// 戻るボタン.
			if(this.backButton != null)
			{
				this.backButton.cancel(0.0f);
				this.backButton = null;
			}
		}
		else if(this.state == STATE_CONNECT_GET_FRIEND_ID)
		{
			UserFriendData.Get().clear();
			// The static target id must be set before the connection object is created;
			// STATE_CONNECT_FRIEND_REQUEST reuses the same field for the request target.
			ConnectObject.targetUserId = this.inputFriendIdWindow.inputText;
			// 通信待ち.
			this.connectObject = ConnectObject.createObject(base.gameObject, 32, this.fade, null, false);
		}
		else if(this.state == STATE_DRAW_FRIEND_ID)
		{
			// ユーザー情報を表示して、選択待ち.
			this.selectFriend = UserFriendData.Get().getUserList()[0];
			// Expects the lookup to have filled at least one entry; the first becomes both the
			// shown icon and the request target.
			this.selectFriendIcon = FriendIcon.CreateObject(base.gameObject, 0, 160, 0, -1);
			this.selectFriendIcon.setMessageData(this.selectFriend);
			this.selectFriendIcon.open(0.0f);

			this.selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
			                                              "フレンド申請しますか？", false, true);
		}
		else if(this.state == STATE_DIALOG_FRIEND_REQUEST)
		{
			// 選択待ち.
			this.selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
			                                              "フレンド申請しますか？\n\n" +
			                                              selectFriend.usreName + " Rank." +
			                                              selectFriend.userLevel, false, true);
		}
		else if(this.state == STATE_CONNECT_FRIEND_REQUEST)
		{
			// 通信待ち.
			ConnectObject.targetUserId = this.selectFriend.userId;
			this.connectObject = ConnectObject.createObject(base.gameObject, 27, this.fade, null, false);
		}
		else if(this.state == STATE_UNIT_DETAIL)
		{
			// ユニット詳細.
			this.unitObject = UnitObject.CreateObject(base.gameObject, selectFriend.unitData, 0, 0);
			// Hiding the status window, back button and page text and fading in are each reversed
			// by the exit branch for STATE_UNIT_DETAIL.
			this.uiUnitDetailInfoWindow.setUnitObject(this.unitObject, true);
			this.uiUnitDetailInfoWindow.open();

			this.userStatusWindow.setActive(false);

			this.backButton.gameObject.SetActive(false);
			this.pageText.gameObject.SetActive(false);
			this.fade.fadeIn();

		}
		else if(this.state == STATE_CLOSE)
		{
			bool isCloseEnd = false;
			// Closing from the menu skips allBarBase.move; any other previous state moves the bar.
			if(tempState == STATE_WAIT)
			{	// メニューから閉じる.
				isCloseEnd = true;
			}
			
			if(isCloseEnd == true)
			{
			}
			else
			{
				this.allBarBase.move();
			}

			this.pageObject.SetActive(false);
			
			if(this.backButton != null)
			{
				this.backButton.cancel(0.0f);
				this.backButton = null;
			}
			
			if(this.pageText != null)
			{
				// Destroyed rather than hidden, so the next list view makes a new label through
				// reloadPageText.
				GameObject.Destroy(this.pageText.gameObject);
				this.pageText = null;
			}

			// すぐにウインドウを消すときは無効.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	/// <summary>
	/// 終了を調べる.
	/// </summary>
	public bool checkFinish()
	{
		if(this.state == STATE_NON)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 開く.
	/// </summary>
	public void open()
	{
		// Init runs first because setState and the page handlers use the lists and objects it
		// prepares.
		this.Init();
		
		this.setState(STATE_OPEN);
	}
	
	/// <summary>
	/// メニューボタン.
	/// </summary>
	private void OnButtonGetList(GameObject _go)
	{
		this.setState(STATE_CONNECT_GET_USER_LIST);
	}

	/// <summary>
	/// ID検索ボタン.
	/// </summary>
	private void OnButtonIdSerch(GameObject _gi)
	{
		this.setState(STATE_FRIEND_ID_INPUT);
	}

	/// <summary>
	/// 戻るボタン.
	/// </summary>
	private void OnButtonBack(GameObject _go)
	{
		// クローズ.
		this.setState(STATE_CLOSE);
	}

	/// <summary>
	/// 各ボタンの説明文のアニメ設定
	/// </summary>
	void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos)
	{
		// The background starts off to the left at x = -1000 and is tweened toward (0, bgPos.y,
		// 0).
		Vector3 bgPos = pos;
		bgPos.x = -1000;
		this.buttonsBg[index].transform.localPosition = bgPos;
		
		// Staggered by index: 0.2 for the first button, 0.3 for the second.
		MyTween tw = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index, MyTween.Loop.ONCE);
		tw.Move(Vector3.up * bgPos.y, null);
		tw.OnFinish += delegate() {
			// The info label appears only after the slide ends, 20 above the row, and joins
			// textList so leaving STATE_WAIT destroys it.
			NGUILabel infoMessageText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -30, bgPos.y + 20);
			infoMessageText.setFontSize(20);
			infoMessageText.setFontColor(1);
			
			this.textList.Add(infoMessageText);	
			
		};
	}

	/// <summary>
	/// アイコン作成.
	/// </summary>
	private void createIcon(int _page)
	{
		if(this.list != null)
		{
			// Page 1 starts at index 6; with 8 users the loop breaks after two icons, indices 6
			// and 7.
			int top_index = _page * PAGE_DRAW_MAX;

			for(int i = 0; i < PAGE_DRAW_MAX; ++i)
			{
				if(this.list.Count <= i + top_index) break;

				// The list index is the icon's id, which the touch handlers use directly to index
				// list.
				FriendIcon fi = FriendIcon.CreateObject(base.gameObject, this.baseX, this.baseY + this.spaceY * i, i + top_index, -1);
				fi.setMessageData(this.list[i + top_index]);
				fi.open(((float)i) * 0.05f);
				fi.setFriendSearchWindow(this);
				this.friendIconList.Add(fi);
			}
		}

	}

	/// <summary>
	/// アイコン片付け.
	/// </summary>
	private void deleteIcon()
	{
		// Closing is staggered by 0.05 per icon, like the open delays in createIcon.
		for(int i = 0; i < this.friendIconList.Count; ++i)
		{
			this.friendIconList[i].close(((float)i) * 0.05f);
		}

		this.friendIconList.Clear();
	}

	/// <summary>
	/// ページテキスト再作成.
	/// </summary>
	private void reloadPageText()
	{
		// Shows a one-based page, so page 0 of 3 reads 1/3.
		string pageString = "ページ切替 " + (this.page + 1) + "/" + this.pageMax;
		
		// テキスト作成.
		if(this.pageText == null)
		{
			this.pageText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, pageString,
			                                       -230, 256, 0);
			this.pageText.setFontSize(20);
			this.pageText.setFontColor(1);
			this.pageText.setEffectOutline(Color.black);
		}
		else
		{
			this.pageText.setText(pageString);
		}
	}

	/// <summary>
	/// 左ページ.
	/// </summary>
	public void onPageChangeLeft(GameObject _go)
	{
		// With a single page there is nothing to switch, so no sound plays and nothing is rebuilt.
		if(this.pageMax <= 1)
		{
			return;
		}

		// 効果音.
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		// Wraps from the first page to the last: page 0 of 3 goes to 2.
		this.page--;
		if(this.page < 0)
		{
			this.page = this.pageMax - 1;
		}

		this.deleteIcon();
		this.createIcon(this.page);
		this.reloadPageText();
	}
	
	/// <summary>
	/// 右ページ.
	/// </summary>
	public void onPageChangeRight(GameObject _go)
	{
		if(this.pageMax <= 1)
		{
			return;
		}

		// 効果音.
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		// Wraps from the last page back to 0.
		this.page++;
		if(this.pageMax <= this.page)
		{
			this.page = 0;
		}
		
		this.deleteIcon();
		this.createIcon(this.page);
		this.reloadPageText();
	}

	/// <summary>
	/// アイコンタッチ.
	/// </summary>
	public void onFriendIconTouch(int _id)
	{
		// 効果音.
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		this.selectIndex = _id;
		this.selectFriend = this.list[this.selectIndex];
		
		// The touch selects the user in any state, but the dialog opens only while the list is
		// shown.
		if(state == STATE_USER_LIST)
		{
			this.setState(STATE_DIALOG_FRIEND_REQUEST);
		}
		
		return;
	}

	/// <summary>
	/// キャラアイコンタッチ.
	/// </summary>
	public void onCharaIconTouch(int _id)
	{
		// 効果音.
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		this.selectIndex = _id;
		this.selectFriend = this.list[this.selectIndex];
		
		// ユニット詳細.
		this.setBackState(state);
		// The state pushed just above is what Update returns to when the detail window finishes.
		this.setState(STATE_UNIT_DETAIL);
		
		return;
	}

	/// <summary>
	/// バックステートの設定.
	/// </summary>
	private void setBackState(int _state)
	{
		this.backState.Add (_state);
	}

	/// <summary>
	/// バックステートの取得、スタック削除.
	/// </summary>
	/// <returns>The back state.</returns>
	private int getBackState()
	{
		// Expects at least one pushed state; each detail view pushes once and pops once.
		int last_index = this.backState.Count - 1;
		int ret = this.backState[last_index];
		this.backState.RemoveAt(last_index);

		return ret;
	}

	/// <summary>
	/// バックステートクリア.
	/// </summary>
	private void clearBackState()
	{
		this.backState.Clear();
	}
}

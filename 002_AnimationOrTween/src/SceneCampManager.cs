/*
 * Runs the camp menu scene as a small state machine polled from Update. Start registers the UI
 * panel and sound manager in GlobalData, starts the village BGM and enters STATE_START. Timed
 * states then open the shared shop UI and build three menu buttons plus a back button, each with
 * staggered animations. A button press tears the menu down, waits in a delay state, and opens the
 * unit edit or unit equip window. When that window reports it has finished, the scene returns to
 * the menu wait and rebuilds the menu; the back button leads to a short wait and then loads the
 * quest select scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneCampManager : MonoBehaviour
{
	// 状態
	private const int STATE_NON = 0;
	private const int STATE_START_WAIT = 1;
	private const int STATE_START = 2;
	private const int STATE_MENU_WAIT = 3;
	private const int STATE_MENU = 4;
	private const int STATE_UNIT_EDIT = 5;
	private const int STATE_UNIT_EQUIP = 6;
	private const int STATE_STORAGE = 7;
	private const int STATE_DELAY = 98;
	private const int STATE_HOME_BACK = 99;

	// ボタン下の吹き出しテキストの内容
	private static readonly string[] BUTTON_INFO_MSG = new string[]
	{
		"みんなの装備は大丈夫かしら？\n壊れてなきゃいいけど…",
		"武器やアイテムは持つべき人が\n持たないと意味がないもんね！",
		"倉庫にまだ余裕があるかしら？\n要らないものは捨てないとね！"
	};

	/// <summary>
	/// Parent object under which the menu buttons are created.
	/// </summary>
	public	UnityEngine.GameObject				root;

	private	int						state;
	/// <summary>
	/// Target state and wait time for STATE_DELAY. setStateDelay fills them before it switches
	/// state.
	/// </summary>
	private	int						stateDelayNext;
	private	float					delayTime;

	public	UIPanel					uiRoot;							// UIのルート

	public	AllShopsBase			allShopsBase;					// ショップ共通UI
	public	UserStatusWindow2		userStatusWindow2;				// ステータスウィンドウ
	public	TitleWindow				titleWindowSub;					// titleウィンドウ

	public	SoundManager			soundManager;

	/// <summary>
	/// Background sprites behind each button's info text. SetButtonOtherInfoAnimetion indexes
	/// entries 0 to 2, so the list needs at least three.
	/// </summary>
	public	List<SpriteRenderer>	buttonsBg;

	private	CommonButton			buttonUnitEdit;					// ユニット編集ボタン
	private	CommonButton			buttonUnitItem;					// ユニットアイテムボタン
	private	CommonButton			buttonStorage;					// 倉庫ボタン
	private	NGUILabel				nameText;
	private	MessageObject			message;						// ボタン下吹き出し

	public	UnitEditWindow			unitEditWindow;					// ユニット編集
	public	UnitEquipWindow			unitEquipWindow;				// ユニットの装備・倉庫確認ウィンドウ
	private	CommonButton			backButton;						// 戻るボタン
	public	UnitNumberWindow		unitNumberWindow;				// ユニット数
	private	WaitTimeObject			waitTime;
	private	List<NGUILabel>			textList = new List<NGUILabel>();

	private void Start()
	{
        GlobalData.Get().uiPanel = this.uiRoot;
        GlobalData.Get().soundManager = SoundManager.Get();
        GlobalData.Get().soundManager.playBgm( SoundManager.BGM_VILLAGE );

		const float BASE_ASPECT = 1.5f;
		// Screen height over width. A ratio under 1.5 (for example 1024/768 ≈ 1.33) moves the unit
		// count window down 30 units; 960/640 = 1.5 or taller screens leave it in place.
		float aspect = (float)Screen.height / (float)Screen.width;
		if( aspect < BASE_ASPECT )
		{
			Util.move_y( unitNumberWindow.gameObject, -30f );
		}
		this.unitNumberWindow.open();
		this.allShopsBase.Init("camp_bg");

		// メニュー解禁
		if( GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_CAMP) == 0 ) {
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_CAMP, 1);
		}

		// STATE_START waits 0.3 s and leads to STATE_MENU_WAIT, whose own 0.3 s wait leads to
		// STATE_MENU.
		this.setState(STATE_START);
	}

	/// <summary>
	/// Polls the current state once per frame. Timed states advance when their WaitTimeObject
	/// expires. Window states return to STATE_MENU_WAIT once the opened window's checkFinish is
	/// true, and that state rebuilds the menu.
	/// </summary>
	private void Update()
	{
		if(this.state == STATE_START_WAIT)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_START);
			}
		}
		else if(this.state == STATE_START)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_MENU_WAIT);
			}
		}
		else if(this.state == STATE_MENU_WAIT)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_MENU);
			}
		}
		else if (this.state == STATE_UNIT_EDIT)			// ユニット編集ウィンドウ
		{
			if (this.unitEditWindow.checkFinish())
			{
				this.setState(STATE_MENU_WAIT);
			}
		}
		else if (this.state == STATE_UNIT_EQUIP)		// ユニット装備ウィンドウ
		{
			if( this.unitEquipWindow.checkFinish() == true)
			{
				this.setState(STATE_MENU_WAIT);
			}
		}
		else if (this.state == STATE_STORAGE)		// ユニット装備ウィンドウ
		{
			if( this.unitEquipWindow.checkFinish() == true)
			{
				this.setState(STATE_MENU_WAIT);
			}
		}
		else if(this.state == STATE_DELAY)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(this.stateDelayNext);
			}
		}
		else if(this.state == STATE_HOME_BACK)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				// Reached only after the 0.3 s wait set on entering STATE_HOME_BACK.
				SceneTransition.LoadLevel( "SceneQuestSelect" );
			}
		}
	}

	/// <summary>
	/// Switches state in two steps: first it undoes everything STATE_MENU built, if that was the
	/// old state, then it runs the entry actions of the new state. Writing state directly would
	/// leave the menu objects behind.
	/// </summary>
	private void setState(int _state)
	{
		// Teardown runs on any exit from STATE_MENU, including the switch to STATE_DELAY after a
		// button press. The buttons are cancelled and nulled at once, so none can be pressed again
		// during the delay.
		if(this.state == STATE_MENU)
		{
			// Going home ends the shared shop UI. Every other exit calls move instead, and
			// STATE_MENU_WAIT reopens the UI later.
			if(_state == STATE_HOME_BACK)
			{
				this.allShopsBase.end();
			}
			else
			{
				this.allShopsBase.move();
			}

			if(this.buttonUnitEdit != null)
			{
				buttonUnitEdit.Cancel(0f,false);
				this.buttonUnitEdit = null;
			}
			if(this.buttonUnitItem != null)
			{
				buttonUnitItem.Cancel(0f,false);
				this.buttonUnitItem = null;
			}
			if(this.buttonStorage != null)
			{
				buttonStorage.Cancel(0f,false);
				this.buttonStorage = null;
			}
			if(this.backButton != null)
			{
				this.backButton.Cancel(0f,false);
				this.backButton = null;
			}
			if(this.message != null)
			{
				this.message.setActive(false);
				this.message = null;
			}
			if(this.nameText != null)
			{
				Object.Destroy(this.nameText.gameObject);
				this.nameText = null;
			}
		

			foreach(var item in buttonsBg)
			{
				item.gameObject.SetActive(false);
			}

			// Destroys the info labels that the tween callbacks in SetButtonOtherInfoAnimetion
			// added.
			for (int i = 0; i < textList.Count; i++)
			{
				Destroy(textList[i].gameObject);
			}

			textList.Clear();
		}

		this.state = _state;
		if(this.state == STATE_START_WAIT)
		{
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(this.state == STATE_START)
		{
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(this.state == STATE_MENU_WAIT)
		{
			// Entered both at startup and after a sub-window closes, so the shop UI is reopened
			// and the title reset each time.
			this.allShopsBase.open();
			// メニュー表示
			userStatusWindow2.SetTitle("キャンプ");
			this.titleWindowSub.close();
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(this.state == STATE_MENU)
		{
			foreach(var item in buttonsBg)
			{
				item.gameObject.SetActive(true);
			}
			// Buttons stack from MENU_BUTTON_BASE_POS_2, each one MENU_BUTTON_ADD_POSY further
			// along y. Open delays grow 0, 0.1 and 0.2 s, and the back button opens at 0.3 s.
			int index = 0;
			Vector3 pos = DefineData.MENU_BUTTON_BASE_POS_2;
			float intervalDelay = 0f;
			buttonUnitEdit = CommonButton.CreateObject(root, CommonButton.ButtonTextType.EQUIP_CHANGE, pos.x, pos.y);
			MyEventListener.Get(buttonUnitEdit.buttonSp.gameObject).onUp = onButtonUnitEdit;
			buttonUnitEdit.Open(intervalDelay);
			SetButtonOtherInfoAnimetion(index, BUTTON_INFO_MSG[index], pos);
			index++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			intervalDelay += 0.1f;

			buttonUnitItem = CommonButton.CreateObject(root, CommonButton.ButtonTextType.EQUIP_EXCHANGE, pos.x, pos.y);
			MyEventListener.Get(buttonUnitItem.buttonSp.gameObject).onUp = onButtonUnitItem;
			buttonUnitItem.Open(intervalDelay);
			SetButtonOtherInfoAnimetion(index, BUTTON_INFO_MSG[index], pos);
			index++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			intervalDelay += 0.1f;

			buttonStorage = CommonButton.CreateObject( root, CommonButton.ButtonTextType.EQUIP_STORAGE, pos.x, pos.y );
			MyEventListener.Get( buttonStorage.buttonSp.gameObject ).onUp = onButtonStorage;
			buttonStorage.Open( intervalDelay );
			SetButtonOtherInfoAnimetion(index, BUTTON_INFO_MSG[index], pos);
			index++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			intervalDelay += 0.1f;

			// The back button uses its own fixed position and ignores pos.
			backButton = CommonButton.CreateObject( root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false );
			MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = onButtonHomeBack;
			backButton.Open( intervalDelay );

			this.message = MessageObject.CreateObject(this.uiRoot.gameObject, "さて！\n何をしようかな？", -30f, -110f);

			// Speaker label for the bubble. Leaving the menu destroys it rather than hiding it.
			this.nameText = NGUILabel.CreateObject(this.uiRoot.gameObject, "アン", 160, -10, 2);
			this.nameText.setFontSize(26);
			this.nameText.setFontColor(1);
			this.nameText.setEffectOutline(Color.black);
		}
		else if (this.state == STATE_UNIT_EDIT)
		{
			unitEditWindow.open();
			userStatusWindow2.SetTitle("ユニット詳細");
		}
		else if (this.state == STATE_UNIT_EQUIP)
		{
			// Mode 0 here and mode 1 in STATE_STORAGE pick the window's two uses. Both are polled
			// through the same checkFinish.
			this.unitEquipWindow.open(0);
			userStatusWindow2.SetTitle("アイテム交換");
		}
		else if (this.state == STATE_STORAGE)
		{
			this.unitEquipWindow.open(1);
			userStatusWindow2.SetTitle("倉庫確認");
		}
		else if(this.state == STATE_DELAY)
		{
			waitTime = WaitTimeObject.startTime(this.delayTime);
		}
		else if(this.state == STATE_HOME_BACK)
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	/// <summary>
	/// Uses the default delay of 0.3 s.
	/// </summary>
	private void setStateDelay(int _state)
	{
		this.setStateDelay(_state, 0.3f);
	}

	/// <summary>
	/// Stores the target state and the duration, then enters STATE_DELAY. Update calls
	/// setState(stateDelayNext) once the wait ends.
	/// </summary>
	private void setStateDelay(int _state, float _delayTime)
	{
		this.stateDelayNext = _state;
		this.delayTime = _delayTime;
		this.setState(STATE_DELAY);
	}

	/// <summary>
	/// Puts background number index at x = -32 on the button's row and makes it transparent. It
	/// then fades to alpha 0.7843 over 0.4 s after a delay of 0.2 + 0.1 × index seconds, giving
	/// 0.2, 0.3 and 0.4 s for the three buttons. When the fade ends, a label is created 20 units
	/// above the background and added to textList, so leaving the menu destroys it.
	/// </summary>
	private void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos)
	{
		// 現在置いてあるボタンの下に出てくる文言を作成
		var bgPos = pos;
		bgPos.x = -32f;
		this.buttonsBg[index].color = new Color(1f, 1f, 1f, 0f);
		this.buttonsBg[index].transform.localPosition = bgPos;
		MyTween tween    = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + 0.1f * index);
		tween.Fade(0.7843f);
		tween.OnFinish += () => {
			NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -4f, bgPos.y + 20f);
			label.setFontSize(20);
			label.setFontColor(1);
			this.textList.Add(label);
		};
	}

	/// <summary>
	/// Each menu button plays the decision sound when a sound manager exists, then goes through
	/// setStateDelay. Its window opens 0.3 s after the menu teardown.
	/// </summary>
	private void onButtonUnitEdit(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		this.setStateDelay(STATE_UNIT_EDIT);
	}

	private void onButtonUnitItem(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		this.setStateDelay(STATE_UNIT_EQUIP);
	}

	private void onButtonStorage(GameObject _go)
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		this.setStateDelay( STATE_STORAGE );
	}

	/// <summary>
	/// Plays the cancel sound and goes straight to STATE_HOME_BACK, which has its own 0.3 s wait
	/// before the scene load.
	/// </summary>
	private void onButtonHomeBack(GameObject _go)
	{
		if(GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		this.setState(STATE_HOME_BACK);
	}
}

/*
 * Shows a yes/no choice window whose height can be raised above the 250 default, moving its
 * buttons and gear sprites to fit. CreateObject instantiates the prefab and calls Init, which
 * sizes the label, wires both buttons, optionally fades in the shared fade, lays out the window
 * and enters OPEN. setState drives OPEN → WAIT → CLOSE → NON. The end of the grow tween enters
 * WAIT and shows the text, and a press during WAIT records the choice and enters CLOSE. The end of
 * the shrink tween enters NON, which fades out, clears the static activeWindow and destroys the
 * object; tween durations are divided by GlobalData's gameSpeed.
 */
using UnityEngine;

/// <summary>
/// 選択ウィンドウ.
/// </summary>
public class SelectWindow : MonoBehaviour
{
	//汎用選択ウィンドウ

	private const int STATE_NON					= 0;	/** 無し. */
	private const int STATE_OPEN                = 1;	/** オープン中. */
	private const int STATE_WAIT				= 2;	/** 待機	. */
	private const int STATE_CLOSE               = 3;    /** クローズ中. */
	public const int DEFAULT_WINDOW_HEIGHT = 250;		//デフォルトウインドウサイズ
	public const int fontHeight = 26;

	private int state;
	private NGUILabel textObject;
	private GameObject buttonYesObject;
	private GameObject buttonExecEffect;
	private GameObject buttonNoObject;
	private GameObject windowObject;
	private FadeObject fade;
	private GameObject gearTop;
	private GameObject gearBottom;
	private string text;
	/// <summary>
	/// -1 until a button is pressed during WAIT; then 0 for yes and 1 for no.
	/// </summary>
	private int select = -1;		//選択していたボタン
	private bool fadeFlag;
	private float delayTime;

	/// <summary>
	/// Set in Init to the window being initialized and cleared to null when a window reaches NON.
	/// </summary>
	public static SelectWindow activeWindow = null;

	void Start()
	{
		
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init(string _text, int _windowHeight, bool _fadeFlag)
	{
		activeWindow = this;

		//サイズの差
		int size = _windowHeight - DEFAULT_WINDOW_HEIGHT;

		fadeFlag = _fadeFlag;

		//フォントを取得(NGUI)
		textObject = (NGUILabel)transform.FindChild("NGUILabel").GetComponent("NGUILabel");
		textObject.Init(string.Empty);
		textObject.setFontSize(fontHeight);
		textObject.setWidth(540);
		// Label height follows size even when it is negative: 450 gives 320, 200 gives 70.
		textObject.setHeight(120 + size);
		textObject.setFontColor(1);

		text = _text;

		//通常とバックボタンのギミック記述
		buttonYesObject = transform.FindChild("ButtonYes").gameObject;
		UIEventListener.Get(buttonYesObject).onClick = OnButtonYes;
		buttonExecEffect = buttonYesObject.transform.FindChild("NGUIButtonEffect").gameObject;

		buttonNoObject = transform.FindChild("ButtonNo").gameObject;
		UIEventListener.Get(buttonNoObject).onClick = OnButtonNo;

		windowObject = transform.FindChild("windowObject").gameObject;

		UISprite window = (UISprite)windowObject.GetComponent("UISprite");

		if (fadeFlag)
		{
			fade = GlobalData.Get().fade;
			if (fade != null)
			{
				fade.fadeIn();
			}
		}

		gearTop = transform.FindChild("GearTop").gameObject;
		gearBottom = transform.FindChild("GearBottom").gameObject;

		// Only taller windows are relaid: for size 200 the sprite becomes 450 high, both buttons
		// and the bottom gear move down 100 and the top gear up 100. size/2 is integer division,
		// so 201 also moves by 100, and shorter windows keep the prefab's sprite height and
		// layout.
		if (0 < size)
		{
			window.height = _windowHeight;
			Util.move_y(buttonYesObject, -size / 2);
			Util.move_y(buttonNoObject, -size / 2);
			Util.move_y(gearTop, size / 2);
			Util.move_y(gearBottom, -size / 2);
		}

		// Scale is zeroed before OPEN so the window grows from nothing.
		Util.set_scale(gameObject, 0.0f, 0.0f);
		setState(STATE_OPEN);
	}
	
	void Update()
	{

	}

	/// <summary>
	/// ウィンドウの状態をセットする.
	/// </summary>
	/// <param name="_state">State.</param>
	void setState(int _state)
	{
		state = _state;

		if (state == STATE_NON)
		{
			if (fadeFlag)
			{
				if (fade != null)
				{
					fade.fadeOut();
				}
			}
			activeWindow = null;
			Destroy(gameObject);
		}
		else if (state == STATE_OPEN)
		{
			// delayTime is reset so the open tween starts at once.
			delayTime = 0f;

			// At gameSpeed 2 the 0.3 s grow takes 0.15 s; openFinish then enters WAIT.
			MyTween.Add(gameObject, 0.3f / GlobalData.Get().gameSpeed, delayTime, MyTween.Loop.ONCE)
				.Scale(new Vector3(1.0f, 1.0f, 1.0f)).OnFinish = openFinish;
		}
		else if (state == STATE_WAIT)
		{
			// The text appears only once the window is fully open, and CLOSE clears it again.
			textObject.setText(text);
		}
		else if (state == STATE_CLOSE)
		{
			buttonYesObject.collider.enabled = false;
			buttonNoObject.collider.enabled = false;
			textObject.setText(string.Empty);

			// delayTime (0.3 after yes, 0.2 after no) is not divided by gameSpeed; only the 0.3 s
			// shrink is.
			MyTween.Add(gameObject, 0.3f / GlobalData.Get().gameSpeed, delayTime, MyTween.Loop.ONCE)
				.Scale(new Vector3(0.0f, 0.0f, 0.0f)).OnFinish = closeFinish;
		}
	}

	/// <summary>
	/// オブジェクトを作成する.
	/// </summary>
	/// <param name="_parent">親のゲームオブジェクト</param>
	/// <param name="_text">ウィンドウに表示させる名称</param>
	public static SelectWindow CreateObject(GameObject _parent, string _text, bool _bigFlag = false, bool _fadeFlag = true)
	{
		if (_bigFlag)
		{
			// The big window is 450 high, so Init moves the buttons and gears by 100.
			return CreateObject(_parent, _text, 450, _fadeFlag);
		}
		else
		{
			//ウィンドウは Button No をベースに作るので、250固定
			return CreateObject(_parent, _text, DEFAULT_WINDOW_HEIGHT, _fadeFlag);
		}
	}

	/// <summary>
	/// オブジェクトを作成する.
	/// </summary>
	/// <param name="_parent">親のゲームオブジェクト</param>
	/// <param name="_text">ウィンドウに表示させる名称</param>
	//Windowの高さを変更できるように改修
	public static SelectWindow CreateObject(GameObject _parent, string _text, int _windowHeight, bool _fadeFlag = true)
	{
		// Created at world (0,0,-10) without a parent; local position, rotation and scale are
		// saved and written back after reparenting so the prefab's values become relative to the
		// parent.
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SelectWindow"), new Vector3(0.0f, 0.0f, -10.0f), _parent.transform.localRotation);

		//位置、スケールを待避して変化しないように修正
		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;

		obj.transform.parent = _parent.transform;

		//位置、スケールを元に戻す
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		SelectWindow window = (SelectWindow)obj.GetComponent("SelectWindow");
		window.Init(_text, _windowHeight, _fadeFlag);

		return window;
	}

	/// <summary>
	/// ボタンの画像を黒(クローバー警戒色)に変えます
	/// </summary>
	public void changeButtonImage()
	{
		// Looks the children up itself, so it can be called any time after creation while the
		// object exists.
		transform.FindChild("ButtonYes").FindChild("Background").gameObject.SetActive(false);
		transform.FindChild("ButtonYes").FindChild("Background_2").gameObject.SetActive(true);
		transform.FindChild("ButtonNo").FindChild("Background").gameObject.SetActive(false);
		transform.FindChild("ButtonNo").FindChild("Background_2").gameObject.SetActive(true);
	}

	/// <summary>
	/// ウィンドウが消えているかチェックする.
	/// </summary>
	/// <returns>The finish.</returns>
	public bool checkFinish()
	{
		// True from the moment the shrink tween ends.
		if (state == STATE_NON)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// どちらを選んだかを取得する.
	/// </summary>
	public int getSelectButton()
	{
		return select;
	}

	/// <summary>
	/// YES ボタンを押した時の処理.
	/// </summary>
	/// <param name="_go">押されたボタンのゲームオブジェクト</param>
	private void OnButtonYes(GameObject _go)
	{
		// Only WAIT acts, so presses during the open or close tween are ignored.
		if (state == STATE_WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
			}

			buttonExecEffect.SetActive(true);
			delayTime = 0.3f;
			select = 0;
			setState(STATE_CLOSE);
		}
	}

	/// <summary>
	/// NO ボタンを押した時の処理.
	/// </summary>
	/// <param name="_go">押されたボタンのゲームオブジェクト</param>
	private void OnButtonNo(GameObject _go)
	{
		if (state == STATE_WAIT)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0f, 0);
			}

			delayTime = 0.2f;
			select = 1;
			setState(STATE_CLOSE);
		}
	}

	/// <summary>
	/// ウィンドウのオープン終了後の処理
	/// </summary>
	private void openFinish()
	{
		setState(STATE_WAIT);
	}

	/// <summary>
	/// ウィンドウのクローズ終了後の処理
	/// </summary>
	private void closeFinish()
	{
		setState(STATE_NON);
	}

	/// <summary>
	/// ウィンドウが閉じたかチェック.
	/// </summary>
	/// <returns><c>true</c>, if close was checked, <c>false</c> otherwise.</returns>
	public bool checkClose()
	{
		// True only while the shrink tween runs; after NON this returns false again, so
		// checkFinish is the test for removal.
		if (state == STATE_CLOSE)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 画面位置を調整する.
	/// </summary>
	/// <param name="_y">The y coordinate.</param>
	public void setY(float _y)
	{
		Util.set_y(gameObject, _y);

		// fade is only set when the window was created with fadeFlag and GlobalData had a fade.
		if (fade != null)
		{
			// The fade gets the opposite y, e.g. setY(100) puts the window at 100 and the fade at
			// -100.
			Util.set_y(fade.gameObject, -_y);
		}
	}

	/// <summary>
	/// 行数からウィンドウサイズを取得する.
	/// </summary>
	/// <returns>ウィンドウサイズ</returns>
	public static int getHeight(int _lineNumber)
	{
		//デフォルト＋フォント１行分

		return DEFAULT_WINDOW_HEIGHT + fontHeight * _lineNumber;
	}

	/// <summary>
	/// フォントの色を設定.
	/// </summary>
	/// <param name="color">0:黒色 1:白色(デフォルト) それ以外 黒色</param>
	public void setFontColor(int color = 1)
	{
		textObject.setFontColor(color);
	}

	/// <summary>
	/// フォントの色を設定.
	/// </summary>
	/// <param name="color">フォントの色</param>
	public void setFontColor(Color color)
	{
		textObject.setFontColor(color);
	}
}

/*
 * Shows a text window that closes on a tap anywhere on the screen. CreateObject builds it under a
 * parent, and Init sizes the two full-screen colliders, makes the white label, optionally fades in
 * the shared fade object, sets the height and starts opening. Tween callbacks drive the states:
 * OPEN scales up, WAIT shows the text and takes taps, CLOSE calls onClose, clears the text and
 * scales down, and NON calls onFinish, fades out and destroys the object. Update only ends an
 * optional touch guard.
 */
using UnityEngine;

/// <summary>
/// メッセージウィンドウ. タップで閉じる.
/// </summary>
public class MessageWindow : MonoBehaviour
{
	private const int STATE_NON		= 0;
	private const int STATE_OPEN	= 1;
	private const int STATE_WAIT	= 2;
	private const int STATE_CLOSE	= 3;

	public const int DEFAULT_WINDOW_HEIGHT = 180;	// ウィンドウのデフォルトの高さ
	public const int WIDTH = DEFAULT_WINDOW_HEIGHT;
	public const int fontHeight = 26;

	private int state = STATE_NON;

	public UISprite windowObject;
	public BoxCollider2D touchCollider;			// 画面全体のタップ
	public BoxCollider touchColliderNGUI;		// 後ろの NGUI への入力を止める
	public GameObject gearTop;
	public GameObject gearBottom;
	private FadeObject fade;
	private NGUILabel textObject;

	private string text;
	private bool fadeFlag;
	private bool soundMuteFlag = false;
	private bool touchGuardFlag = false;
	private WaitTimeObject waitTime;

	public System.Action onFinish;	// 消えた時に呼ばれる
	public System.Action onClose;	// 閉じ始めに呼ばれる

	private void Init(string _text, int _windowHeight, bool _fadeFlag)
	{
		text = _text;
		fadeFlag = _fadeFlag;

		// 画面全体のタップで閉じる
		touchCollider.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		touchColliderNGUI.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		MyEventListener.Get(touchCollider.gameObject).onUp = OnUp;

		textObject = NGUILabel.CreateObject(gameObject, string.Empty, 0.0f, 0.0f, NGUILabel.ANCHOR_CENTER_MID);
		textObject.setFontSize(fontHeight);
		textObject.setWidth(540);
		textObject.setFontColor(NGUILabel.COLOR_WHITE);

		if (fadeFlag) {
			// fade is kept only when the flag is on; setY and the closing fade-out use it.
			fade = GlobalData.Get().fade;
			if (fade != null) {
				fade.fadeIn();
			}
		}

		windowObject.height = _windowHeight;
		// A taller window pushes each gear out by half the extra height, e.g. 232 gives 52 extra
		// and moves the gears 26 up and 26 down. Integer division drops the half on an odd extra.
		if (DEFAULT_WINDOW_HEIGHT < _windowHeight) {
			int addHeight = _windowHeight - DEFAULT_WINDOW_HEIGHT;
			Util.move_y(gearTop, addHeight / 2);
			Util.move_y(gearBottom, -(addHeight / 2));
		}

		// Starts at scale zero so the OPEN tween grows it.
		Util.set_scale(gameObject, 0.0f, 0.0f);
		setState(STATE_OPEN);
	}

	void Update()
	{
		// TouchGuard時間を超えていたら、タッチできるようにする
		if (touchGuardFlag) {
			if (waitTime.checkWaitTime()) {
				touchGuardFlag = false;
			}
		}
	}

	private void setState(int _state)
	{
		state = _state;
		if (state == STATE_NON) {
			// onFinish runs before the destroy and is cleared, so it fires once.
			if (onFinish != null) {
				onFinish();
				onFinish = null;
			}
			if (fadeFlag) {
				if (fade != null) {
					fade.fadeOut();
				}
			}
			Destroy(gameObject);
		} else if (state == STATE_OPEN) {
			// Durations are divided by the game speed, e.g. 0.15 s at speed 2.
			MyTween.Add(gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f), null).OnFinish = openFinish;
		} else if (state == STATE_WAIT) {
			// The text appears only once the window is fully open, and is cleared before it
			// shrinks.
			textObject.setText(text);
		} else if (state == STATE_CLOSE) {
			if (onClose != null) {
				onClose();
				onClose = null;
			}
			textObject.setText(string.Empty);
			MyTween.Add(gameObject, 0.3f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(new Vector3(0.0f, 0.0f, 0.0f), null).OnFinish = closeFinish;
		}
	}

	/// <summary>
	/// オブジェクトを作成する.
	/// </summary>
	public static MessageWindow CreateObject(GameObject _parent, string _text, int _windowHeight = DEFAULT_WINDOW_HEIGHT, bool _fadeFlag = true)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/MessageWindow"), new Vector3(0.0f, 0.0f, -10.0f), _parent.transform.localRotation);

		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		MessageWindow window = (MessageWindow)obj.GetComponent("MessageWindow");
		window.Init(_text, _windowHeight, _fadeFlag);
		return window;
	}

	/// <summary>
	/// 行数からウィンドウサイズを取得する.
	/// </summary>
	public static int getHeight(int _lineNumber)
	{
		// e.g. 2 lines give 180 + 26 × 2 = 232.
		return DEFAULT_WINDOW_HEIGHT + fontHeight * _lineNumber;
	}

	public bool checkFinish()
	{
		if (state == STATE_NON) {
			return true;
		}
		return false;
	}

	private void OnUp(GameObject _go)
	{
		// While the guard time runs, taps are dropped even in WAIT.
		if (touchGuardFlag) {
			return;
		}
		if (state == STATE_WAIT) {
			if (!soundMuteFlag && GlobalData.Get().soundManager != null) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}
			setState(STATE_CLOSE);
		}
	}

	private void openFinish()
	{
		setState(STATE_WAIT);
	}

	private void closeFinish()
	{
		setState(STATE_NON);
	}

	public void close()
	{
		// close() works only in WAIT; calls while opening or closing do nothing.
		if (state == STATE_WAIT) {
			setState(STATE_CLOSE);
		}
	}

	public void setY(float _y)
	{
		Util.set_y(gameObject, _y);
		if (fade != null) {
			// The fade object, when kept, gets the opposite y.
			Util.set_y(fade.gameObject, -_y);
		}
	}

	/// <summary>
	/// タップ処理を無効にする
	/// </summary>
	public void DisableOnTap()
	{
		touchCollider.enabled = false;
		touchColliderNGUI.enabled = false;
	}

	public int GetWindowHeight()
	{
		return windowObject.height;
	}

	public void setTouchGuardTime(float _time)
	{
		touchGuardFlag = true;
		waitTime = WaitTimeObject.startTime(_time);
	}

	public void setSoundMuteFlag(bool _flag)
	{
		soundMuteFlag = _flag;
	}

	/// <summary>
	/// 表示の奥行を上げる
	/// </summary>
	public void AddDepth(int _depth)
	{
		// Adds to every UIWidget below the window, the label included.
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			widget.depth += _depth;
		}
	}
}

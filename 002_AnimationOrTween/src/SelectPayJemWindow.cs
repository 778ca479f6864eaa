/*
 * Shows a three-button confirmation window (yes, no, buy) that grows in from zero scale, waits for
 * a press, then shrinks away and destroys itself. CreateObject builds it from a prefab and calls
 * Init, which enters the open state. When the open tween ends, its finish handler looks up the
 * buttons and hooks their clicks. A click records the choice and enters the close state, so state
 * moves OPEN → WAIT → CLOSE → NON through setState. Callers poll checkFinish and then read
 * getSelectButton, and when fadeFlag is set the shared fade from GlobalData fades in on open and
 * out on teardown.
 */
using UnityEngine;

/// <summary>
/// 購入確認ウィンドウ.
/// </summary>
public class SelectPayJemWindow : MonoBehaviour
{
	//汎用選択ウィンドウ

	private const int STATE_NON					= 0;	/** 無し. */
	private const int STATE_OPEN                = 1;	/** オープン中. */
	private const int STATE_WAIT				= 2;	/** 待機	. */
	private const int STATE_CLOSE               = 3;    /** クローズ中. */

	/// <summary>
	/// Holds one of the STATE_ constants; only setState changes it, and each change runs that
	/// state's entry step at once.
	/// </summary>
	private int state;
	private FadeObject fade;
	private GameObject windowObject;
	private GameObject yesButton;
	private GameObject noButton;
	private GameObject buyButton;
	private GameObject yesButtonExecEffect;
	private GameObject buyButtonExecEffect;
	private NGUILabel textObject;
	private string text;
	/// <summary>
	/// Set to 0 by yes, 1 by no and 2 by buy, just before closing.
	/// </summary>
	private int select;		//選択していたボタン
	/// <summary>
	/// Delay in seconds before the close tween starts: 0.3 after yes or buy, 0.2 after no.
	/// </summary>
	private float delayTime;
	private bool fadeFlag;

	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init(string _text, bool _fadeFlag)
	{
		windowObject = transform.FindChild("windowObject").gameObject;

		//フォントを取得(NGUI)
		textObject = (NGUILabel)transform.FindChild("NGUILabel").GetComponent("NGUILabel");
		textObject.Init();

		fadeFlag = _fadeFlag;
		text = _text;

		setState(STATE_OPEN);
	}

	// Update is called once per frame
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

		// NON is reached from closeFinish when the shrink tween ends; the effect fields used here
		// are the ones openFinish looked up.
		if (state == STATE_NON)
		{
			yesButtonExecEffect.SetActive(false);
			buyButtonExecEffect.SetActive(false);

			if (fadeFlag)
			{
				if (fade != null)
				{
					fade.fadeOut();
				}
			}

			// state is already NON at this point, so checkFinish reports true as soon as teardown
			// starts.
			Destroy(gameObject);
		}
		else if (state == STATE_OPEN)
		{
			windowObject.SetActive(true);

			if (fadeFlag)
			{
				//フェードをつける
				fade = GlobalData.Get().fade;
				// fade is only fetched here, so the fadeOut in NON needs the window to have passed
				// through OPEN with fadeFlag set.
				if (fade != null)
				{
					fade.fadeIn();
				}
			}

			// The window starts at zero x/y scale and tweens to full size over 0.2 s with no
			// delay; openFinish runs when the tween ends.
			Util.set_scale(gameObject, 0.0f, 0.0f);
			MyTween.Add(gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE)
				.Scale(new Vector3(1.0f, 1.0f, 1.0f)).OnFinish = openFinish;
		}
		else if (state == STATE_CLOSE)
		{
			// Colliders are switched off so no second press can land while the window shrinks; the
			// click handlers themselves do not check state.
			yesButton.collider.enabled = false;
			noButton.collider.enabled = false;
			buyButton.collider.enabled = false;

			textObject.setText(string.Empty);

			// The shrink waits delayTime and then takes 0.2 s, e.g. 0.3 + 0.2 = 0.5 s from a yes
			// press until NON.
			MyTween.Add(gameObject, 0.2f, delayTime, MyTween.Loop.ONCE)
				.Scale(new Vector3(0.0f, 0.0f, 0.0f)).OnFinish = closeFinish;
		}
	}

	/// <summary>
	/// オブジェクトを作成する.
	/// </summary>
	/// <param name="_parent">親のゲームオブジェクト</param>
	/// <param name="_text">ウィンドウに表示させる名称</param>
	public static SelectPayJemWindow CreateObject(GameObject _parent, string _text, bool _fadeFlag = true)
	{
		// Instantiated at world (0,0,-1) with the parent's local rotation, before it has a parent.
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/SelectPayJemWindow"), new Vector3(0.0f, 0.0f, -1.0f), _parent.transform.localRotation);

		//位置、スケールを待避して変化しないように修正
		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;

		// Reparenting keeps the world pose, which changes the local values; the saved values are
		// written back so the prefab's position, rotation and scale apply relative to the parent.
		obj.transform.parent = _parent.transform;

		//位置、スケールを元に戻す
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		tempScale = obj.transform.localScale;
		// The restored scale is then multiplied by the ratio of DefineData.UNIT_SIZE to
		// DefineData.UNIT_IMAGE_SIZE.
		tempScale *= DefineData.UNIT_SIZE / DefineData.UNIT_IMAGE_SIZE;
		obj.transform.localScale = tempScale;

		SelectPayJemWindow window = (SelectPayJemWindow)obj.GetComponent("SelectPayJemWindow");
		window.Init(_text, _fadeFlag);

		return window;
	}

	/// <summary>
	/// ウィンドウが消えているかチェックする.
	/// </summary>
	/// <returns>The finish.</returns>
	public bool checkFinish()
	{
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
	/// ウィンドウを開く.
	/// </summary>
	public void open()
	{
		setState(STATE_OPEN);
	}

	/// <summary>
	/// ウィンドウを閉じる.
	/// </summary>
	public void close()
	{
		setState(STATE_CLOSE);
	}

	/// <summary>
	/// ウィンドウのオープン終了後の処理
	/// </summary>
	private void openFinish()
	{
		//フォントの表示
		textObject.setText(text);

		// The buttons and their effects are only looked up and wired here, after the open tween;
		// setState's CLOSE and NON branches use these fields.
		yesButton = transform.FindChild("ButtonYes").gameObject;
		noButton = transform.FindChild("ButtonNo").gameObject;
		buyButton = transform.FindChild("ButtonBuy").gameObject;
		yesButtonExecEffect = yesButton.transform.FindChild("NGUIButtonEffect").gameObject;
		buyButtonExecEffect = buyButton.transform.FindChild("NGUIButtonEffect").gameObject;

		UIEventListener.Get(yesButton.gameObject).onClick = onYesButton;
		UIEventListener.Get(noButton.gameObject).onClick = onNoButton;
		UIEventListener.Get(buyButton.gameObject).onClick = onBuyButton;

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
	/// YES ボタンを押した時の処理.
	/// </summary>
	/// <param name="_go">押されたボタンのゲームオブジェクト</param>
	private void onYesButton(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
		}

		// An already active effect is switched off first, so the SetActive(true) below enables it
		// again rather than leaving it unchanged.
		if (yesButtonExecEffect.activeSelf == true)
		{
			yesButtonExecEffect.SetActive(false);
		}

		yesButtonExecEffect.SetActive(true);
		select = 0;
		delayTime = 0.3f;

		setState(STATE_CLOSE);
	}

	/// <summary>
	/// NO ボタンを押した時の処理.
	/// </summary>
	/// <param name="_go">押されたボタンのゲームオブジェクト</param>
	private void onNoButton(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
		}

		// No has no effect to show, so it only records the choice and uses the shorter 0.2 s
		// delay.
		select = 1;
		delayTime = 0.2f;

		setState(STATE_CLOSE);
	}

	/// <summary>
	/// 課金 ボタンを押した時の処理.
	/// </summary>
	/// <param name="_go">押されたボタンのゲームオブジェクト</param>
	private void onBuyButton(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0);
		}

		if (buyButtonExecEffect.activeSelf == true)
		{
			buyButtonExecEffect.SetActive(false);
		}

		buyButtonExecEffect.SetActive(true);
		select = 2;
		delayTime = 0.3f;

		setState(STATE_CLOSE);
	}
}

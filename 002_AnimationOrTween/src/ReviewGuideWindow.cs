/*
 * Review-request popup that sizes itself to its text, opens with a scale tween and a backdrop
 * fade, and then waits for Yes, No or After. Yes and No hide the view and send a request through
 * ConnectObject with review_status 1 or 2, while After just closes. setState stores the state and
 * runs its entry work; Update polls the connection or the error MessageWindow, and tween OnFinish
 * callbacks move OPEN to WAIT and CLOSE to NON. Entering NON destroys the object, and checkFinish
 * reports exactly that state to whoever created it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReviewGuideWindow : MonoBehaviour {
	//ウィンドウの高さ
	public const int DEFAULT_WINDOW_HEIGHT= 280;
	//各ステート
	private const int STATE_NON					= 0;		//何もしていない
	/// <summary>
	/// Left only through Update's 0.2 s timer; Init goes straight to STATE_OPEN instead.
	/// </summary>
	private const int STATE_OPEN_WAIT			= 1;		//開く前
	private const int STATE_OPEN				= 2;		//開く
	private const int STATE_WAIT 				= 3;		//Yes/No待ち
	/// <summary>
	/// In both connect states the view is hidden while Update polls the request, and a result of 0
	/// counts as success.
	/// </summary>
	private const int STATE_CONNECT_REVIEW		= 4;		//レビュー送信
	private const int STATE_CONNECT_NO_REVIEW	= 5;		//次回以降
	private const int STATE_WAIT_MESSAGE		= 6;		//ステート
	private const int STATE_CLOSE				= 7;		//閉じる
	//フォントの高さ
	public const int fontHeight = 26;

    //ステータス
    int state;
	//オブジェクト
	GameObject viewObject;					//アンサーピースポップアップ
	NGUILabel textObject;					//ラベル
	GameObject buttonYesObject;				//YESボタン
	GameObject buttonExecEffect;			//エフェクト
	GameObject buttonNoObject;				//NOボタン
	GameObject buttonAfterObject;			//後でボタン
	GameObject windowObject;				//ウインドウ外枠
	GameObject gearTop;						//ウィンドウ内
	GameObject gearBottom;					//ウィンドウ内
	ConnectObject connectObject;
	MessageWindow messageWindow;
	GameObject fadeObject;					//フェード
	string text;							//テキスト

	//各設定値
	float delayTime = 0;					//実行までのディレイ時間 移動の時間でもあるので閉じるアニメーションを見てもらう時間でもある
    /// <summary>
    /// Used only by STATE_OPEN_WAIT's 0.2 s pause.
    /// </summary>
    WaitTimeObject waitTime;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Lays the prefab out for the requested height. Example: two text lines give 280 + 3 × 26 =
	/// 358, so newHeight = 78 and buttonHeight = 108. The label becomes 198 high, Yes moves to y =
	/// -29, No and After to -99, the gears spread by ±54, and the label sits at 179 - 116.5 = 62.5.
	/// </summary>
	void Init(string _text, int _windowHeight)
    {
		int newHeight = _windowHeight - DEFAULT_WINDOW_HEIGHT;
		int buttonHeight		= _windowHeight - 250;

		//表示
		fadeObject = transform.FindChild ("Fade").gameObject;
		viewObject = transform.FindChild ("view").gameObject;
		textObject = (NGUILabel)viewObject.transform.FindChild ("NGUILabel").GetComponent ("NGUILabel");
		textObject.Init ("");
		textObject.setFontSize (fontHeight);
		textObject.setWidth (540);
		textObject.setHeight (120 + newHeight);
		textObject.setFontColor (1);
		text = _text;
		
		//ボタン
		buttonYesObject = viewObject.transform.FindChild ("ButtonYes").gameObject;
		UIEventListener.Get (buttonYesObject).onClick = this.OnButtonYes;
		buttonExecEffect = buttonYesObject.transform.FindChild ("NGUIButtonEffect").gameObject;

		buttonNoObject = viewObject.transform.FindChild ("ButtonNo").gameObject;
		UIEventListener.Get (buttonNoObject).onClick = this.OnButtonNo;

		buttonAfterObject = viewObject.transform.FindChild ("ButtonAfter").gameObject;
		UIEventListener.Get (buttonAfterObject).onClick = this.OnButtonAfter;

		//ウィンドウ
		windowObject = viewObject.transform.FindChild ("windowObject").gameObject;			//外枠
		UISprite window = (UISprite)windowObject.GetComponent ("UISprite");

		gearTop = viewObject.transform.FindChild ("GearTop").gameObject;
		gearBottom = viewObject.transform.FindChild ("GearBottom").gameObject;
		
		//高さ変更
		if (newHeight > 0)
        {
			window.height = _windowHeight;
			
			Util.set_y(buttonYesObject, ((-newHeight) / 2) + 10);
			Util.set_y(buttonNoObject, ((-newHeight) / 2) - 60);
			Util.set_y(buttonAfterObject, ((-newHeight) / 2) - 60);

			Util.move_y (gearTop, buttonHeight / 2);
			Util.move_y (gearBottom, -buttonHeight / 2);

			Util.set_y (textObject.gameObject, (_windowHeight / 2) - ((_windowHeight - 125f) / 2f));
		}

		//XYスケール
		Util.set_scale (viewObject, 1, 0);
		setState (STATE_OPEN);
	}


    // Update is called once per frame
    void Update()
    {
        if (this.state == STATE_OPEN_WAIT)
        {
            if (this.waitTime.checkWaitTime() == true)
            {
                setState(STATE_OPEN);
            }
        }
		else if(this.state == STATE_CONNECT_REVIEW)
		{
			if(connectObject.checkFinish())
			{
				if(connectObject.getConnectResult() == 0)
				{
					// Both success paths reset reviewId to -1. This one goes straight to
					// STATE_NON, so the window is destroyed without the close tween.
					UserLegionData.Get().reviewId = -1;
					ConnectObject.ReviewGuide();
					setState(STATE_NON);
				}
				else
				{
					// On failure an error message is shown, and the window closes once it is
					// dismissed.
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信に失敗しました", MessageWindow.getHeight(1),false);
					setState(STATE_WAIT_MESSAGE);
				}
			}
		}
		else if(this.state == STATE_CONNECT_NO_REVIEW)
		{
			if(connectObject.checkFinish())
			{
				if(connectObject.getConnectResult() == 0)
				{
					UserLegionData.Get().reviewId = -1;
					// Declining closes with the tween, delayed by the 0.2 s that OnButtonNo set.
					setState(STATE_CLOSE);
				}
				else
				{
					messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信に失敗しました", MessageWindow.getHeight(1),false);
					setState(STATE_WAIT_MESSAGE);
				}
			}
		}
		else if(this.state == STATE_WAIT_MESSAGE)
		{
			// messageWindow is assigned just before this state is entered, so it is set whenever
			// this branch runs.
			if(messageWindow.checkFinish())
			{
				setState(STATE_CLOSE);
			}
		}
	}

	/// <summary>
	/// 次のステートに移動する処理
	/// </summary>
	/// <param name="_state">State.</param>
	private void setState(int _state)
	{
		// The state is stored before the entry work, so Update and the button guards see it at
		// once.
		state = _state;

		if (state == STATE_NON)
        {
			
			UnityEngine.Object.Destroy(this.gameObject);
		}
		//開く前
		else if (this.state == STATE_OPEN_WAIT)
        {
			this.waitTime = WaitTimeObject.startTime(0.2f);
		}
        //開く
        else if (this.state == STATE_OPEN)
        {
			//設定
			delayTime = 0;
			//ウィンドウ
			MyTween.Add(viewObject, 0.3f, delayTime + 0.2f, MyTween.Loop.ONCE).Scale(Vector3.one).OnFinish = this.openFinish;
			//ウィンドウ横
			MyTween.Add(fadeObject, 0.3f, delayTime, MyTween.Loop.ONCE).FadeUIWidget(0.0f, 0.7f);
        }
        //Yes/No待ち
        else if (this.state == STATE_WAIT)
        {
			// Text appears only after the open scale tween ends (openFinish), so the label stays
			// empty while the view grows 0.2 s behind the fade.
			textObject.setText(text);
		}
        //レビュー送信
        else if (this.state == STATE_CONNECT_REVIEW)
        {
			// The request differs from the No path only in review_status: 1 here, 2 there.
			// review_value carries the selected chapter id.
			connectObject = ConnectObject.createObject(base.gameObject, 55, null, null, false);
			Dictionary<string, object> sendParam = new Dictionary<string, object>();
			sendParam.Add("review_id",UserLegionData.Get().reviewId);
			sendParam.Add("review_status",1);
			sendParam.Add("review_type",1);
			sendParam.Add("review_value",GlobalData.Get().selectChapterId);
			
			connectObject.dicSendParam = sendParam;
			// The view stays hidden until STATE_CLOSE reactivates it.
			viewObject.SetActive(false);
		}
        //次回以降
        else if (this.state == STATE_CONNECT_NO_REVIEW)
        {
			connectObject = ConnectObject.createObject(base.gameObject, 55, null, null, false);
			Dictionary<string, object> sendParam = new Dictionary<string, object>();
			sendParam.Add("review_id",UserLegionData.Get().reviewId);
			sendParam.Add("review_status",2);
			sendParam.Add("review_type",1);
			sendParam.Add("review_value",GlobalData.Get().selectChapterId);

			connectObject.dicSendParam = sendParam;
			viewObject.SetActive(false);
		}
        //メッセージ
        else if (this.state == ReviewGuideWindow.STATE_WAIT_MESSAGE)
        {
		}
        //閉じる
        else if (this.state == STATE_CLOSE)
        {
			// Needed after the connect states, which hid the view, so the close animation is
			// visible.
			if (!viewObject.activeSelf)
            {
				viewObject.SetActive(true);
			}
						
			// The button handlers also reject any tap outside STATE_WAIT.
			buttonYesObject.collider.enabled = false;
			buttonNoObject.collider.enabled = false;
			
			// Text is cleared before shrinking. Both close tweens wait delayTime (0.3 s after Yes,
			// 0.2 s after No or After), and closeFinish moves to STATE_NON when the scale-down
			// ends.
			textObject.setText("");
			
			//ウィンドウ
			MyTween.Add(viewObject, 0.3f, delayTime, MyTween.Loop.ONCE).Scale(new Vector3(1, 0, 1)).OnFinish = this.closeFinish;
			//ウィンドウ横
			MyTween.Add(fadeObject, 0.3f, delayTime, MyTween.Loop.ONCE).FadeUIWidget(0.7f, 0f);
		}
	}

	/// <summary>
	/// 作る
	/// </summary>
	/// <returns>作ったウィンドウ</returns>
	/// <param name="_parent">親</param>
	public static ReviewGuideWindow	CreateObject(GameObject _parent)
	{
		// Example: "a\nb" splits into 2 parts, plus 1 gives 3 lines, so the height is 280 + 78 =
		// 358.
		string nowText = UserLegionData.Get().reviewText;
		int reviewTextLine = nowText.Split('\n').Length + 1;
		return CreateObject(_parent, nowText, DEFAULT_WINDOW_HEIGHT + (reviewTextLine * fontHeight));
	}

	/// <summary>
	/// 作る
	/// </summary>
	/// <returns>作ったウィンドウ</returns>
	/// <param name="_parent">親</param>
	private static ReviewGuideWindow CreateObject(GameObject _parent, string _text, int _windowHeight)
    {

		// Spawned at z = -1 with the parent's rotation. The local transform is saved and restored
		// around reparenting so the prefab keeps its local layout.
		GameObject prefab = (GameObject)Instantiate (Resources.Load ("Prefabs/Common/ReviewGuideWindow"), new Vector3 (0, 0, -1.0f), _parent.transform.localRotation);
		
		Vector3 position = prefab.transform.localPosition;
		Quaternion rotation = prefab.transform.localRotation;
		Vector3 scale = prefab.transform.localScale;
		prefab.transform.parent = _parent.transform;
		prefab.transform.localPosition = position;
		prefab.transform.localRotation = rotation;
		prefab.transform.localScale = scale;

		// Init lays the window out and starts opening at once; the caller only polls checkFinish.
		ReviewGuideWindow c = (ReviewGuideWindow)prefab.GetComponent ("ReviewGuideWindow");
		c.Init (_text, _windowHeight);

		return c;
	}

	/// <summary>
	/// 終了チェック
	/// </summary>
	/// <returns><c>true</c>, if finish was checked, <c>false</c> otherwise.</returns>
	public bool checkFinish()
    {
		// True once STATE_NON is entered, after the close tween or right after a successful Yes
		// request; the object is destroyed at that point.
		if (state == ReviewGuideWindow.STATE_NON) return true;
		return false;
	}
		
	//--------------------------
	//ボタン関係
	//--------------------------
	/// <summary>
	/// Raises the button yes event.
	/// </summary>
	/// <param name="_go">_go.</param>
	private void OnButtonYes(GameObject _go)
    {
		// Taps before the open tween ends, or after a choice, are ignored.
		if (state != STATE_WAIT)
        {
			return;
		}

		if(GlobalData.Get().soundManager != null)
        {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// Activates the Yes button's effect child before the view is hidden.
		buttonExecEffect.SetActive(true);

		// Becomes the close-tween delay if the request fails and the window closes after the error
		// message.
		delayTime = 0.3f;
		setState(STATE_CONNECT_REVIEW);
		
	}

	/// <summary>
	/// Raises the button no event.
	/// </summary>
	/// <param name="_go">_go.</param>
	private void OnButtonNo(GameObject _go)
    {
		if(state != STATE_WAIT)
        {
			return;
		}

		if(GlobalData.Get().soundManager != null)
        {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
			
		// Delay for the close tween once the decline request succeeds or its error is dismissed.
		delayTime = 0.2f;
		setState(STATE_CONNECT_NO_REVIEW);
	}

	/// <summary>
	/// Raises the button after event.
	/// </summary>
	/// <param name="_go">_go.</param>
	private void OnButtonAfter(GameObject _go)
    {
		if(state != STATE_WAIT)
        {
			return;
		}
		
		if(GlobalData.Get().soundManager != null)
        {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
		
		delayTime = 0.2f;
		// Closes without any request, so reviewId is left unchanged.
		setState(STATE_CLOSE);
	}
	//--------------------------
	//Tween関係
	//--------------------------
	/// <summary>
	/// 開く
	/// </summary>
	private void openFinish()
    {
		// Hooked to the open scale tween's OnFinish; the text is shown and buttons are accepted
		// only from here.
		setState(STATE_WAIT);
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void closeFinish()
    {
		// Hooked to the close scale tween; entering STATE_NON destroys the window.
		setState(STATE_NON);
	}
	//--------------------------------------------
	//ゲット
	//--------------------------------------------
	/// <summary>
	/// Gets the height.
	/// </summary>
	/// <returns>The height.</returns>
	/// <param name="_lineNumber">_line number.</param>
	public static int getHeight(int _lineNumber)
    {
		// Example: getHeight(3) = 280 + 26 × 3 = 358. CreateObject adds one line beyond the
		// newline-separated parts, so two text lines give this same height.
		return DEFAULT_WINDOW_HEIGHT + (fontHeight * _lineNumber);
	}
};

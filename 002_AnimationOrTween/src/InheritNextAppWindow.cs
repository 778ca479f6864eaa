/*
 * Shows a window that slides in from the right, saves the player's data to the server, then
 * requests a code and shows it with its expiry date. A web view page opens only when the code is
 * currently valid. CreateObject instantiates the prefab and calls Init, which finds the child
 * objects and wires the two buttons. Open then starts a state machine that Update advances each
 * frame: OPEN, CONNECT_SAVE, CONNECT_INHERIT, then WAIT. SetState runs FinishState for the old
 * state before StartState for the new one. Leaving CLOSE fires onFinish, then destroys or hides
 * the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InheritNextAppWindow : MonoBehaviour {
	/// <summary>
	/// Steps of the window's life. Update polls the current step and SetState moves between them;
	/// NONE is both the starting step and the step after a finished close.
	/// </summary>
	private enum State {
		NONE,
		OPEN,
		WAIT,
		CONNECT_SAVE,
		CONNECT_INHERIT,
		CLOSE,
	}

	private enum ButtonPattern {
		PUBLISH,
		BACK,
	}

	private enum TextIndex {
		PUBLISH_CODE,
		PUBLISH_LIMIT,
	}
	

	/// <summary>
	/// Off-screen rest position 700 units to the right. Opening tweens from here to IN_POS and
	/// closing tweens back here.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;
	
	private State state;
	private WaitTimeObject waitTime;
	private ConnectObject connectObject;

	/// <summary>
	/// Filled once by Init. Init must run only once per instance, because Dictionary.Add throws on
	/// a repeated key.
	/// </summary>
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private Dictionary<TextIndex, UILabel> labels = new Dictionary<TextIndex, UILabel>();
	/// <summary>
	/// Index 0 (TextSp) is shown when no code has been issued and index 1 (TextSp2) when one has.
	/// Each response shows exactly one of them.
	/// </summary>
	private List<UI2DSprite> publishSpList = new List<UI2DSprite>();

	/// <summary>
	/// Sent as "type" in the CONNECT_INHERIT request. It starts at 0 and is set to 1 only after the
	/// request parameters are built, so the first request sends 0 and every later one sends 1.
	/// </summary>
	private int inheritType;
	/// <summary>
	/// Delay in seconds added before the open and close tweens and their wait timers. OPEN resets
	/// it to 0, and the back button sets it to 0.3, so closing by the back button takes 0.3 + 0.3 =
	/// 0.6 seconds before NONE.
	/// </summary>
	private float delayTime;

	private GameObject codeWindow;
	private WebViewWindow_2 webViewWindow;

	/// <summary>
	/// Chosen by CreateObject. When false, a finished close only deactivates the object, which
	/// leaves it in NONE so Open can show it again.
	/// </summary>
	private bool selfDestroy = true;
	/// <summary>
	/// Invoked once when the close finishes, then cleared so a reused window does not call it
	/// again.
	/// </summary>
	public Action onFinish { get; set; }


	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(bool selfDestroy) {
		// Children are found by fixed names. If a name is missing, FindChild returns null and the
		// chained calls that follow throw.
		this.selfDestroy = selfDestroy;

		// コードウィンドウの設定
		codeWindow = transform.FindChild("CodeWindow").gameObject;
		
		// ボタンの設定
		Transform buttonParent = codeWindow.transform.FindChild("Buttons");
		buttons.Add(ButtonPattern.PUBLISH, buttonParent.FindChild("ButtonPublish").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BACK, buttonParent.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());
		
		// ラベルの設定
		Transform labelParent = codeWindow.transform.FindChild("Labels");
		labels.Add(TextIndex.PUBLISH_CODE, labelParent.FindChild("LabelPublish").gameObject.GetComponent<UILabel>());
		labels.Add(TextIndex.PUBLISH_LIMIT, labelParent.FindChild("LabelLimit").gameObject.GetComponent<UILabel>());
		publishSpList.Add(buttons[ButtonPattern.PUBLISH].transform.FindChild("TextSp").GetComponent<UI2DSprite>());
		publishSpList.Add(buttons[ButtonPattern.PUBLISH].transform.FindChild("TextSp2").GetComponent<UI2DSprite>());
		
		// ボタンエフェクトの設定
		Transform buttonTransform = buttons[ButtonPattern.PUBLISH].transform;
		buttonEffects.Add(ButtonPattern.PUBLISH, buttonTransform.FindChild("NGUIButtonEffect").gameObject);
		
		// WebView設定
		webViewWindow = transform.FindChild("WebViewWindow").GetComponent<WebViewWindow_2>();
		// The web view is prepared here but is shown only by OpenInductionPage.
		string url = DefineData.GetPostUrlWeb() + "WebView/Gacha/index.html";
		webViewWindow.Init(url, 400, 560, true);
		
		// イベントの登録
		UIEventListener.Get(buttons[ButtonPattern.PUBLISH].gameObject).onClick = OnEventButtonPublish;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;
		
		// Starts off-screen in NONE; nothing moves until Open is called.
		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	private void Update() {
		// Transitions happen only when a wait timer expires or the current ConnectObject reports
		// that it has finished.
		if (state == State.OPEN) {
			if(waitTime != null && waitTime.checkWaitTime()) {
				// 開くアニメーション終了
				SetState(State.CONNECT_SAVE);
			}
		} else if (state == State.WAIT) {
			// 開きっぱなし
		} else if (state == State.CONNECT_SAVE) {
			// セーブ通信中
			if(connectObject.checkFinish()) {
				// 接続成功
				if(connectObject.getConnectResult() == 0 && connectObject.getResultState() == 1) {
					// The code request starts only if the save succeeded at both the connection
					// level and the result level. Any other outcome closes the window without
					// showing a code.
					SetState(State.CONNECT_INHERIT);
				}
				else {
					SetState(State.CLOSE);
				}
			}
		} else if (state == State.CONNECT_INHERIT) {
			// 通信成功
			if(connectObject.checkFinish()) {
				// A connection result of 0 fills the labels. A result of 1 shows the failure text.
				// Any other value leaves the labels as they were, but the window still moves to
				// WAIT.
				if(connectObject.getConnectResult() == 0) {
					if(connectObject.getResultState() == 1) {
						string codeStr = string.Empty;
						string limitStr = string.Empty;
						Color color = Color.white;
						
						if(connectObject.parseMsg.ContainsKey("inherit_info")) {
							Dictionary<string, object> inheritInfo = (Dictionary<string, object>)connectObject.parseMsg["inherit_info"];
							// The status arrives as a string and is parsed, so non-numeric text
							// makes int.Parse throw. 1 means an active code, 2 means an expired
							// code, and any other value falls to the not-issued branch.
							switch(int.Parse((string)inheritInfo["status"])) {
								// コード発行中
								case 1:
									codeStr = (string)inheritInfo["inherit_code"];
									limitStr = "有効期限：" + (string)inheritInfo["expire_date"];
									
									// 発行ボタンは表示、テキストは発行済み
									buttons[ButtonPattern.PUBLISH].gameObject.SetActive(true);
									publishSpList[0].gameObject.SetActive(false);
									publishSpList[1].gameObject.SetActive(true);

									// Only an active code reaches the web view page.
									OpenInductionPage();
									break;
							
								// コード発行済み、有効期限切れ
								case 2:
									codeStr = (string)inheritInfo["inherit_code"];
									limitStr = "有効期限：" + (string)inheritInfo["expire_date"] + "\n※有効期限が切れています";
									color = DefineData.FONT_RED;

									// 発行ボタンは表示、テキストは発行済み
									buttons[ButtonPattern.PUBLISH].gameObject.SetActive(true);
									publishSpList[0].gameObject.SetActive(false);
									publishSpList[1].gameObject.SetActive(true);
									break;
							
								// コード未発行
								default:
									codeStr = "発行されていません";

									// 発行ボタンは表示、テキストは発行
									buttons[ButtonPattern.PUBLISH].gameObject.SetActive(true);
									publishSpList[0].gameObject.SetActive(true);
									publishSpList[1].gameObject.SetActive(false);
									break;
							}
						}
						else {
							codeStr = "取得に失敗しました";
						}
						
						// Labels are written once after the switch, so the missing-info branch
						// also clears the limit text and resets its color to white.
						labels[TextIndex.PUBLISH_CODE].text = codeStr;
						labels[TextIndex.PUBLISH_LIMIT].text = limitStr;
						labels[TextIndex.PUBLISH_LIMIT].color = color;
					}
					else {
						labels[TextIndex.PUBLISH_CODE].text = "取得に失敗しました";
						labels[TextIndex.PUBLISH_LIMIT].text = string.Empty;
					}
				}
				else if (connectObject.getConnectResult() == 1) {
					labels[TextIndex.PUBLISH_CODE].text = "取得に失敗しました";
					labels[TextIndex.PUBLISH_LIMIT].text = string.Empty;
				}
				
				// The finished request is dropped. Each entry into a connect state creates a new
				// ConnectObject.
				connectObject = null;
				SetState(State.WAIT);
			}
		} else if (state == State.CLOSE) {
			if(waitTime != null && waitTime.checkWaitTime()) {
				// 閉じるアニメーション終了
				SetState(State.NONE);
			}
		}
	}
	

	/// <summary>
	/// 状態切り替え
	/// </summary>
	private void SetState(State nextState) {
		// FinishState must see the old state and StartState the new one. Because
		// FinishState(CLOSE) destroys or deactivates the object, the state change must come after
		// it.
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// 状態の終了
	/// </summary>
	private void FinishState(State nextState) {
		if (state == State.OPEN) {
			
		} else if (state == State.WAIT) {
			
		} else if (state == State.CONNECT_SAVE) {
			
		} else if (state == State.CONNECT_INHERIT) {
			// Re-enables touch when the code request ends, whatever its result.
			SetButtonColliderEnable(true);
		} else if (state == State.CLOSE) {
			if(onFinish != null) {
				// Called before Destroy, so the callback runs while the object still exists.
				onFinish();
				onFinish = null;
			}

			if(selfDestroy) {
				Destroy(this.gameObject);
			}
			else {
				gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 開始
	/// </summary>
	private void StartState() {
		if (state == State.OPEN) {
			// Resetting to 0 makes opening take exactly 0.3 seconds, even after a back-button
			// close set 0.3.
			delayTime = 0.0f;
			
			gameObject.SetActive(true);
			SetButtonColliderEnable(false); // ボタンのタッチを無効化
			
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move(IN_POS, null);
			// The timer matches the tween length, so Update leaves OPEN when the slide-in ends.
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		} else if (state == State.WAIT) {
			// 何もしない
		} else if (state == State.CONNECT_SAVE) {
			// The save request is created with id 34 and its save options are combined as bit
			// flags. OLD_DATA_FLG is set to 1 at the same time.
			connectObject = ConnectObject.createObject(gameObject, 34);
			connectObject.execSaveOptions = ConnectObject.ExecSaveOptions.PURCHASE | ConnectObject.ExecSaveOptions.AC_COIN | ConnectObject.ExecSaveOptions.PRESENT_BOX;
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.OLD_DATA_FLG, 1);
		} else if (state == State.CONNECT_INHERIT) {
			SetButtonColliderEnable(false);

			connectObject = ConnectObject.createObject(gameObject, 56);

			Dictionary<string, object> dicParams = new Dictionary<string, object>();
			// The current inheritType is stored here, before the assignment to 1 further down.
			dicParams.Add("type", inheritType);
			connectObject.dicSendParam = dicParams;

			// リトライの設定
			connectObject.onStartRetry += () => {
				// リトライポップアップを被らないよう時間をかけずに退避する
				MyTween.Add(gameObject, 0.1f, delayTime, MyTween.Loop.ONCE).Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			};
			
			// Slides back without easing once the retry ends. Like the slide-out, it still applies
			// the current delayTime.
			connectObject.onEndRetry += () => {
				// リトライキャンセル
				MyTween tween = MyTween.Add(gameObject, 0.1f, delayTime, MyTween.Loop.ONCE).Move(IN_POS, null);
			};

			// 確認モードで
			inheritType = 1;
		} else if (state == State.CLOSE) {
			// Touch stays off for the whole slide-out, so neither button can fire during the
			// close.
			SetButtonColliderEnable(false);
			
			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);

			// The web view is closed only if OpenInductionPage activated it.
			if(webViewWindow.gameObject.activeSelf) {
				webViewWindow.Close();
			}
		}
	}
	

	/// <summary>
	/// 開く
	/// </summary>
	public void Open() {
		// Ignored unless the window is idle. The publish button and both of its text sprites stay
		// hidden until the response decides which to show.
		if (state == State.NONE) {
			// ボタンは消しておく
			buttons[ButtonPattern.PUBLISH].gameObject.SetActive(false);
			publishSpList[0].gameObject.SetActive(false);
			publishSpList[1].gameObject.SetActive(false);

			SetState(State.OPEN);
		}
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close() {
		// Only WAIT can close here. The failed-save path goes to CLOSE through SetState directly.
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}

	/// <summary>
	/// WebView表示
	/// </summary>
	private void OpenInductionPage() {
		// The flag is written as 1 every time the page is shown.
		PlayerPrefs.SetInt("InheritNextAppFlag", 1);

		webViewWindow.gameObject.SetActive(true);
		webViewWindow.Open();

		const float TIME = 1f;
		// The code window slides up to (0, 200) over 1 second. This tween is separate from the
		// window's own slide.
		MyTween.Add(codeWindow, TIME, 0, MyTween.Loop.ONCE).Move(new Vector3(0f, 200f), null);
	}
	
	/// <summary>
	/// ボタンのコライダーの有効・無効
	/// タッチをできるようにするもしないも
	/// </summary>
	/// <param name="enable">有効：true, 無効：false</param>
	private void SetButtonColliderEnable(bool enable) {
		// Every button in the dictionary is switched, and each button needs a collider.
		foreach(UI2DSprite sprite in buttons.Values) {
			sprite.gameObject.collider.enabled = enable;
		}
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	public static InheritNextAppWindow CreateObject(bool selfDestroy = true) {
		Transform parentTransform = GlobalData.Get().uiPanel.transform;
		
		string path = "Prefabs/Common/InheritNextAppWindow";
		
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(path), new Vector3(0.0f, 0.0f, 0.0f), parentTransform.transform.localRotation);
		
		// Setting parent keeps the world transform. The prefab's local position, rotation and
		// scale are saved first and restored after reparenting so they stay as authored.
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parentTransform.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		InheritNextAppWindow script = obj.GetComponent<InheritNextAppWindow>();
		script.Init(selfDestroy);
		
		return script;
	}


	//==================================================================================
	//コールバック
	//==================================================================================

	// 戻る
	void OnEventButtonBack(GameObject go) {
		if(GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		// Delays the slide-out by 0.3 seconds before Close.
		delayTime = 0.3f;
		Close();
	}
	
	// 引き継ぎ申請
	void OnEventButtonPublish(GameObject go) {
		if(GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
			
		buttonEffects[ButtonPattern.PUBLISH].SetActive(true);
		// The effect is shown now and hidden 0.5 seconds later by a coroutine.
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.PUBLISH], false, 0.5f));

		// Goes from WAIT straight to the code request without a new save. By this point
		// inheritType is 1.
		SetState(State.CONNECT_INHERIT);
	}
}

/*
 * Shows a window that slides in from the right, requests a code from the server, and shows the
 * code, its expiry date and one of two publish texts. CreateObject instantiates the prefab and
 * calls Init, which finds the child objects and wires the buttons. Open starts a state machine:
 * OPEN, then CONNECT, then WAIT, where Close or the back button leads to CLOSE and then NONE.
 * SetState runs FinishState on the old state before StartState on the new one. Leaving CLOSE fires
 * onFinish, then destroys or hides the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InheritWindow : MonoBehaviour
{
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CONNECT,
		CLOSE,
	}

	private enum ButtonPattern
	{
		PUBLISH,
		BACK,
	}

	private enum TextIndex
	{
		PUBLISH_CODE,
		PUBLISH_LIMIT,
	}
	

	/// <summary>
	/// Off-screen rest position 700 units to the right. Open and close tween between this and
	/// IN_POS.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;
	
	private State state;
	private WaitTimeObject waitTime;
	private ConnectObject connectObject;

	/// <summary>
	/// Filled once by Init. A second Init would throw on the repeated Dictionary.Add keys.
	/// </summary>
	private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
	private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
	private Dictionary<TextIndex, UILabel> labels = new Dictionary<TextIndex, UILabel>();
	/// <summary>
	/// Index 0 (TextSp) is shown for a code not yet issued and index 1 (TextSp2) for an issued one.
	/// </summary>
	private List<UI2DSprite> publishSpList = new List<UI2DSprite>();

	/// <summary>
	/// Reset to 0 on each OPEN and sent as "type". It becomes 1 after each request is built, so
	/// each opening's automatic request sends 0 and a publish press sends 1.
	/// </summary>
	private int inheritType;
	/// <summary>
	/// Added before the close tween and its timer. The back button sets 0.3, so that close lasts
	/// 0.6 seconds.
	/// </summary>
	private float delayTime;
	
	/// <summary>
	/// When false, a finished close only deactivates the object, leaving it in NONE so it can be
	/// opened again.
	/// </summary>
	private bool selfDestroy = true;
	public Action onFinish { get; set; }
	

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(bool selfDestroy)
	{
		// Children are found by fixed names. A missing name makes FindChild return null and the
		// chained calls throw.
		this.selfDestroy = selfDestroy;
		
		//ボタンの設定
		Transform buttonParent = transform.FindChild("Buttons");
		buttons.Add(ButtonPattern.PUBLISH, buttonParent.FindChild("ButtonPublish").gameObject.GetComponent<UI2DSprite>());
		buttons.Add(ButtonPattern.BACK, buttonParent.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());
		
		//ラベルの設定
		Transform labelParent = transform.FindChild("Labels");
		labels.Add(TextIndex.PUBLISH_CODE, labelParent.FindChild("LabelPublish").gameObject.GetComponent<UILabel>());
		labels.Add(TextIndex.PUBLISH_LIMIT, labelParent.FindChild("LabelLimit").gameObject.GetComponent<UILabel>());
		publishSpList.Add(buttons[ButtonPattern.PUBLISH].transform.FindChild("TextSp").GetComponent<UI2DSprite>());
		publishSpList.Add(buttons[ButtonPattern.PUBLISH].transform.FindChild("TextSp2").GetComponent<UI2DSprite>());
		

		//ボタンエフェクトの設定
		Transform buttonTransform = buttons[ButtonPattern.PUBLISH].transform;
		buttonEffects.Add(ButtonPattern.PUBLISH, buttonTransform.FindChild("NGUIButtonEffect").gameObject);
		
		//イベントの登録
		UIEventListener.Get(buttons[ButtonPattern.PUBLISH].gameObject).onClick = OnEventButtonPublish;
		UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;
		
		// Starts off-screen and idle until Open.
		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	/// <summary>
	/// アップデート
	/// </summary>
	private void Update()
	{
		// Moves on only when a timer expires or the request reports that it has finished.
		if (state == State.OPEN) {
			if(waitTime != null && waitTime.checkWaitTime()) {
				//開くアニメーション終了
				SetState(State.CONNECT);
			}
		}
		else if (state == State.WAIT) {
			//開きっぱなし
		}
		else if (state == State.CONNECT) {
			//通信中
			if(connectObject.checkFinish()) {
				//通信成功
				if(connectObject.getConnectResult() == 0) {
					// A connection result of 0 with a result state other than 1 shows the failure
					// text.
					if(connectObject.getResultState() == 1) {
						string codeStr = string.Empty;
						string limitStr = string.Empty;
						Color color = Color.white;
						
						if(connectObject.parseMsg.ContainsKey("inherit_info")) {
							Dictionary<string, object> inheritInfo = (Dictionary<string, object>)connectObject.parseMsg["inherit_info"];
							// The status string is parsed, and non-numeric text throws. 1 means an
							// active code, 2 an expired code shown in red, and any other value
							// means no code.
							switch(int.Parse((string)inheritInfo["status"])) {
							//コード発行中
							case 1:
								codeStr = (string)inheritInfo["inherit_code"];
								limitStr = "有効期限：" + (string)inheritInfo["expire_date"];
								
								//発行済みテキストを表示にする
								publishSpList[0].gameObject.SetActive(false);
								publishSpList[1].gameObject.SetActive(true);
								break;
							
							//コード発行済み、有効期限切れ
							case 2:
								codeStr = (string)inheritInfo["inherit_code"];
								limitStr = "有効期限：" + (string)inheritInfo["expire_date"] + "\n※有効期限が切れています";
								color = DefineData.FONT_RED;

								//発行済みテキストを表示にする
								publishSpList[0].gameObject.SetActive(false);
								publishSpList[1].gameObject.SetActive(true);
								break;
							
							//コード未発行
							default:
									codeStr = "発行されていません";

									//発行テキストを表示にする
									publishSpList[0].gameObject.SetActive(true);
									publishSpList[1].gameObject.SetActive(false);
								break;
							}
						}
						else {
							codeStr = "取得に失敗しました";
						}
						
						// The color is set only on this path, so the failure branches keep
						// whatever color the limit label already had.
						labels[TextIndex.PUBLISH_CODE].text = codeStr;
						labels[TextIndex.PUBLISH_LIMIT].text = limitStr;
						labels[TextIndex.PUBLISH_LIMIT].color = color;
					}
					else {
						labels[TextIndex.PUBLISH_CODE].text = "取得に失敗しました";
						labels[TextIndex.PUBLISH_LIMIT].text = string.Empty;
					}
				}
				//通信失敗
				else if (connectObject.getConnectResult() == 1) {
					labels[TextIndex.PUBLISH_CODE].text = "取得に失敗しました";
					labels[TextIndex.PUBLISH_LIMIT].text = string.Empty;
				}

				// Each CONNECT entry creates a fresh request, so the finished one is released
				// here.
				connectObject = null;
				SetState(State.WAIT);
			}
		}
		else if (state == State.CLOSE) {
			if(waitTime != null && waitTime.checkWaitTime()) {
				//閉じるアニメーション終了
				SetState(State.NONE);
			}
		}
	}
	

	/// <summary>
	/// 状態切り替え
	/// </summary>
	private void SetState(State nextState)
	{
		// FinishState needs the old state. FinishState(CLOSE) can destroy the object, so the new
		// state is assigned only after it.
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// 状態の終了
	/// </summary>
	private void FinishState(State nextState)
	{
		if (state == State.OPEN) {
			// Touch comes back briefly when the slide-in ends. StartState(CONNECT) then turns it
			// off again until the response.
			SetButtonColliderEnable(true);
		}
		else if (state == State.WAIT) {
			//何もしない
		}
		else if (state == State.CONNECT) {
			SetButtonColliderEnable(true);
		}
		else if (state == State.CLOSE) {
			if(onFinish != null) {
				onFinish();
				onFinish = null;
			}

			if(selfDestroy) {
				// Destroyed after onFinish has run.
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
	private void StartState()
	{
		if (state == State.OPEN) {
			delayTime = 0.0f;
			// Each opening starts with type 0 for its automatic request.
			inheritType = 0;
			
			gameObject.SetActive(true);
			SetButtonColliderEnable(false); //ボタンのタッチを無効化
			
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move(IN_POS, null);
			// The timer matches the 0.3-second slide-in, so CONNECT starts as it lands.
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
		else if (state == State.WAIT) {
			//何もしない
		}
		else if (state == State.CONNECT) {
			SetButtonColliderEnable(false);
			
			// Request id 47. The parameter dictionary takes inheritType's value before it is set
			// to 1 below.
			connectObject = ConnectObject.createObject(gameObject, 47);

			Dictionary<string, object> dicParams = new Dictionary<string, object>();
			dicParams.Add("type", inheritType);
			connectObject.dicSendParam = dicParams;
			
			//リトライの設定
			connectObject.onStartRetry += () => {
				//リトライポップアップを被らないよう時間をかけずに退避する
				MyTween.Add(gameObject, 0.1f, delayTime, MyTween.Loop.ONCE).Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			};
			
			// Slides back without easing after a retry. The current delayTime still applies.
			connectObject.onEndRetry += () => {
				//リトライキャンセル
				MyTween tween = MyTween.Add(gameObject, 0.1f, delayTime, MyTween.Loop.ONCE).Move(IN_POS, null);
			};

			//確認モードで
			inheritType = 1;
		}
		else if (state == State.CLOSE) {
			// Buttons stay untouchable for the whole slide-out.
			SetButtonColliderEnable(false);
			
			MyTween.Add(gameObject, 0.3f, delayTime, MyTween.Loop.ONCE).Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
	}
	

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		// Does nothing unless idle. Both publish texts are hidden until the response picks one.
		if (state == State.NONE) {
			//ボタンの非表示を設定
			publishSpList[0].gameObject.SetActive(false);
			publishSpList[1].gameObject.SetActive(false);

			SetState(State.OPEN);
		}
	}
	
	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Only WAIT can close, so back presses during a request, already blocked by the disabled
		// colliders, cannot start CLOSE.
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}
	
	/// <summary>
	/// ボタンのコライダーの有効・無効
	/// タッチをできるようにするもしないも
	/// </summary>
	/// <param name="enable">有効：true, 無効：false</param>
	private void SetButtonColliderEnable(bool enable)
	{
		// Every button needs a collider.
		foreach(UI2DSprite sprite in buttons.Values) {
			sprite.gameObject.collider.enabled = enable;
		}
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	public static InheritWindow CreateObject(bool selfDestroy = true) {
		Transform parentTransform = GlobalData.Get().uiPanel.transform;
		
		string path = "Prefabs/Common/InheritWindow";
		
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(path), new Vector3(0.0f, 0.0f, 0.0f), parentTransform.transform.localRotation);
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		// Setting parent keeps the world transform, so the prefab's local values are saved before
		// and restored after.
		obj.transform.parent = parentTransform.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		InheritWindow script = obj.GetComponent<InheritWindow>();
		script.Init(selfDestroy);
		
		return script;
	}


	//==================================================================================
	//コールバック
	//==================================================================================

	//戻る
	void OnEventButtonBack(GameObject go)
	{
		if(GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		// Delays the slide-out by 0.3 seconds.
		delayTime = 0.3f;
		Close();
	}
	
	//引き継ぎ申請
	void OnEventButtonPublish(GameObject go)
	{
		if(GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
			
		buttonEffects[ButtonPattern.PUBLISH].SetActive(true);
		// Shows the button effect for 0.5 seconds.
		StartCoroutine(Util.DelaySetActive(buttonEffects[ButtonPattern.PUBLISH], false, 0.5f));

		// Sends a second request from WAIT, this time with type 1.
		SetState(State.CONNECT);
	}
}

/*
 * Shows a name-entry popup: open activates it and scales the window in, and Update moves between
 * states as timers expire. The decision button stores the typed text in inputText and scales the
 * window out. Callers poll checkFinish, which turns true once the close timer ends and the
 * GameObject is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputNameWindow : MonoBehaviour {
	int state;
	const int STATE_NON = 0;
	const int STATE_OPEN = 1;
	const int STATE_INPUT = 2;
	const int STATE_CLOSE = 3;

	public UIInput inputNameForm;
	public string inputText;
	GameObject window;
	List<NGUILabel> textList;
	bool initFlag;
	WaitTimeObject waitTime;

	GameObject buttonExec;
	GameObject buttonExecEffect;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Guarded by initFlag, so repeated open calls reuse the child references and the onClick
	/// binding.
	/// </summary>
	void Init() {
		if( initFlag == true ) return;

		window = this.transform.FindChild("View").gameObject;
		textList = new List<NGUILabel>();
		buttonExec = window.transform.FindChild("ButtonExec").gameObject;
		UIEventListener.Get( buttonExec ).onClick = onDecisionButton;
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		initFlag = true;
	}
	
	// Update is called once per frame
	void Update () {
		if( state == STATE_OPEN ) {
			if( waitTime.checkWaitTime() == true ) {
				setState(STATE_INPUT);
			}
		}
		else if( state == STATE_INPUT ) {
		}
		else if( state == STATE_CLOSE ) {
			if( waitTime.checkWaitTime() == true ) {
				setState(STATE_NON);
			}
		}
	}

	void setState(int _state) {
		state = _state;
		// Reaching STATE_NON is also what hides the window after closing.
		if( state == STATE_NON ) {
			this.gameObject.SetActive(false);
		}
		else if( state == STATE_OPEN ) {
			Util.set_scale( window, 0.0f, 0.0f );
			MyTween.Add( window, 0.3f, 0.0f ).Scale(new Vector3(1.0f, 1.0f,1.0f));
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if( state == STATE_INPUT ) {
			// The form and button become clickable only after the 0.3 s scale-in finishes.
			inputNameForm.collider.enabled = true;
			buttonExec.collider.enabled = true;

			// Both labels are parented to the global UI panel rather than this window, so they are
			// tracked in textList and destroyed on close.
			NGUILabel label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "名前入力", 0.0f, 140.0f, 5 );
			label.setFontSize(30);
			label.setHeight(35);
			label.setWidth(350);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			label.setDepth(200);
			textList.Add(label);
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "ユーザー登録を行います\n名前を入力してください\n（"+DefineData.MINNUM_NICKNAME+"文字以上"+DefineData.MAXNUM_NICKNAME+"文字まで）", 0.0f, 90.0f, 2 );
			label.setFontSize(26);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			label.setDepth(200);
			textList.Add(label);

			inputNameForm.gameObject.SetActive(true);
		}
		else if( state == STATE_CLOSE ) {
			for( int i=0; i<textList.Count; i++ ) {
				GameObject.Destroy( textList[i].gameObject );
			}
			textList.Clear();

			inputNameForm.gameObject.SetActive(false);
			// The window shrinks over 0.3 s after a 0.3 s delay, so the 0.6 s timer ends when the
			// tween does.
			MyTween.Add( window, 0.3f, 0.3f ).Scale(new Vector3(0.0f, 0.0f));
			waitTime = WaitTimeObject.startTime(0.6f);
		}
	}

	public bool checkFinish() {
		return (state == STATE_NON);
	}

	public void open() {
		this.gameObject.SetActive(true);
		Init();

		buttonExecEffect.SetActive(false);
		setState(STATE_OPEN);
	}

	// イベントボタンで選択
	void onDecisionButton( GameObject _go ) {

		// SE
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// Disabling the colliders first prevents a second submit while the close runs.
		inputNameForm.collider.enabled = false;
		buttonExec.collider.enabled = false;
		buttonExecEffect.SetActive(true);

		inputText = inputNameForm.value;
		setState(STATE_CLOSE);
	}
}

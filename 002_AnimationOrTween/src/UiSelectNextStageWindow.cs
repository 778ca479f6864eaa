/*
 * Shows a window where the player chooses to go on, take collected items home, or cancel, with a
 * yes/no confirmation before the first two. CreateObject instantiates and scales the prefab and
 * stores the fade object. open(type) lays out the buttons and starts the grow tween; when it ends,
 * openFinish wires the click handlers and adds captions. A click during WAIT restarts that
 * button's effect, waits in WAIT_TIME, then enters the chosen decision state. Next and go-home
 * hide the window behind a SelectWindow that Update polls. The answer either calls the game
 * manager and closes the window, or returns to WAIT.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * 先へ進むか選択するウィンドウ
 */
public class UiSelectNextStageWindow : MonoBehaviour {
	
	/// <summary>
	/// NON, OPEN, WAIT and CLOSE form the window's life. The decision states follow WAIT_TIME, and
	/// the two confirm states are where a SelectWindow is shown.
	/// </summary>
	private const int STATE_NON              = 0;
	private const int STATE_OPEN             = 1;
	private const int STATE_WAIT             = 2;
	private const int STATE_CLOSE            = 3;
	private const int STATE_BUTTON_NEXT_DECISION = 4;
	private const int STATE_BUTTON_GOHOME_DECISION = 5;
	private const int STATE_BUTTON_CANCEL_DECISION = 6;
	private const int STATE_BUTTON_NEXT_CONFIRM        = 7;
	private const int STATE_BUTTON_GOHOME_CONFIRM      = 8;
	private const int STATE_WAIT_TIME        = 9;

	private int state = STATE_NON;								// 状態

	/// <summary>
	/// open() reads this in bands: below 10 shows all three buttons, 10 to 19 shows next and
	/// cancel, and 20 or more shows next and go-home.
	/// </summary>
	private int type = 0; // 1: さらに先へ進む、今までに手に入れた武器、アイテムを持ち帰る　20:さらに先へ進む　30:今までに手に入れた武器、アイテムを持ち帰る

	/// <summary>
	/// Set by CreateObject after Init. It fades in on OPEN and fades out on NON.
	/// </summary>
	private FadeObject fade = null; 							    // フェードオブジェクト
	private UIWidget         windowObject   = null;                  // ウインドウオブジェクト
	private AdvGear          advGear        = null;
	private GameObject buttonNext = null;
	private GameObject buttonGohome = null;
	private GameObject buttonCancel = null;
	/// <summary>
	/// Effect children under each button. They restart on a click and are hidden whenever the
	/// window is hidden.
	/// </summary>
	private GameObject buttonNextDecision = null;
	private GameObject buttonGohomeDecision = null;
	private GameObject buttonCancelDecision = null;
	/// <summary>
	/// The frame, gear and button group, hidden and shown together by setActive while a
	/// confirmation is up.
	/// </summary>
	private List<GameObject> objtList                = null;                // まとめて管理するオブジェクト
	
	/// <summary>
	/// Caption labels. They are parented to the global UI panel rather than this window, so
	/// entering CLOSE destroys them explicitly.
	/// </summary>
	private List<NGUILabel> textList = null;

	/// <summary>
	/// The state entered when the WAIT_TIME timer runs out.
	/// </summary>
	private int nextState = STATE_NON;
	private WaitTimeObject waitTime = null;

	/// <summary>
	/// セレクトウィンドウ
	/// </summary>
	private SelectWindow selectWindow = null;

	/// <summary>
	/// Replaced by open(), which picks 520, 340 or 400.
	/// </summary>
	private float windowHeight = 200.0f; // ウィンドウの高さ

	/// <summary>
	/// 起動時初期化.
	/// </summary>
	void Start () {
	
	}

	
	// 初期化
	void Init () {
		
		this.windowObject  = this.transform.FindChild("window").GetComponent<UIWidget>();

		this.advGear = this.transform.FindChild ("gear").GetComponent<AdvGear>();
		this.advGear.setActive (true);
		
		// ボタンの生成
		Transform t = this.transform.FindChild ("Buttons");
		this.buttonNext = t.FindChild ("ButtonNext").gameObject;
		this.buttonGohome = t.FindChild ("ButtonGoHome").gameObject;
		this.buttonCancel = t.FindChild ("ButtonCancel").gameObject;
		this.buttonNextDecision = this.buttonNext.transform.FindChild ("NGUIButtonEffect").gameObject;
		this.buttonGohomeDecision = this.buttonGohome.transform.FindChild ("NGUIButtonEffect").gameObject;
		this.buttonCancelDecision = this.buttonCancel.transform.FindChild ("NGUIButtonEffect").gameObject;

		// リストの作成
		objtList = new List<GameObject>();
		objtList.Add( this.windowObject.gameObject );
		objtList.Add( this.advGear.gameObject );
		// The Buttons parent is in the list, so hiding it hides all three buttons at once.
		objtList.Add( t.gameObject );

		// テキストリストの作成
		textList = new List<NGUILabel>();

	}
	
	// 更新
	void Update () {

		// When the timer set on entering WAIT_TIME expires, the state saved by setWaitState is
		// entered. The NEXT and GOHOME decision states do nothing on entry, so Update moves them
		// to their confirm state on the next frame.
		if (state == STATE_WAIT_TIME) {
			if (waitTime.checkWaitTime ()) {
				setState (nextState);
			}
		} else if (state == STATE_BUTTON_NEXT_DECISION) {
			// 先へ進む
			setState(STATE_BUTTON_NEXT_CONFIRM);
		} else if (state == STATE_BUTTON_GOHOME_DECISION) {
			// 家に帰る
			setState(STATE_BUTTON_GOHOME_CONFIRM);
        } else if (state == STATE_BUTTON_NEXT_CONFIRM) {

            // 次に進むか確認する
            if (this.selectWindow.checkFinish()) {
                // 確認受付完了

                // セレクトウィンドウの操作結果
                if (selectWindow.getSelectButton () == 0) {

                    // YESボタンを押した
                    GlobalData.Get().gameManager.uiSelectNextStageWindowNextButton ();
                    // Leaving a confirm state makes setState show the window objects again before
                    // the shrink tween starts.
                    this.close ();

                } else {

                    // NOボタンを押した
                    this.setState (STATE_WAIT);
                }

            }

        } else if (state == STATE_BUTTON_GOHOME_CONFIRM) {
			
			// 家に帰るか確認する
			if (this.selectWindow.checkFinish ()) {
				// 確認受付完了
				
				// セレクトウィンドウの操作結果
				if (selectWindow.getSelectButton () == 0) {
					
					// YESボタンを押した
					GlobalData.Get().gameManager.uiSelectNextStageWindowGohomeButton ();
					this.close ();
					
				} else {
					
					// NOボタンを押した
					this.setState (STATE_WAIT);
				}
				
			}
			
		}
	}
	
	// 状態の変更
	void setState(int _state) {
		// 状態変更の前に処理を記述
		if (state == STATE_BUTTON_NEXT_CONFIRM) {
			// Leaving either confirm state shows the window again, whatever the next state is.
			// That is why answering NO and returning to WAIT needs no extra step.
			this.setActive(true);
		} else if (state == STATE_BUTTON_GOHOME_CONFIRM) {
			this.setActive(true);
		} 

		state = _state;
		
		if (state == STATE_NON) {
			
			if (fade!=null) {
				fade.fadeOut();
			}
			GameObject.Destroy( this.gameObject );
			
		} else if (state == STATE_OPEN) {

            if (fade != null)
            {
                fade.fadeIn();
            }

            // Scale is reset to zero so that the tween, 0.2 divided by gameSpeed (0.1 at speed 2),
            // grows the window. openFinish runs at the end.
            Util.set_scale(this.gameObject, 0.0f, 0.0f);
            
            MyTween.Add(this.gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f), null).OnFinish = openFinish;

		} else if (state == STATE_CLOSE) {

			// The labels sit under the UI panel, not under this object, so they would outlive the
			// window if not destroyed here.
			for (int i=0; i<textList.Count; i++) {
				GameObject.Destroy (textList[i].gameObject);
			}

			MyTween.Add(this.gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(new Vector3(0.0f, 0.0f), null).OnFinish = closeFinish; 

		} else if( state == STATE_BUTTON_NEXT_DECISION ) {


		} else if( state == STATE_BUTTON_GOHOME_DECISION ) {


		} else if( state == STATE_BUTTON_CANCEL_DECISION ) {
			
			// Cancel has no confirmation: the game manager is told at once and the window closes.
			GlobalData.Get().gameManager.uiSelectNextStageWindowCancelButton ();
			this.close ();

		}  else if( state == STATE_BUTTON_NEXT_CONFIRM ) {
			
            // The window hides while the dialog is up and comes back when setState leaves this
            // state.
            this.setActive(false);

            // セレクトウィンドウの作成
			this.selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, "先へ進みますか？", SelectWindow.getHeight (1), false);

			
		}  else if( state == STATE_BUTTON_GOHOME_CONFIRM ) {
			
            this.setActive(false);

            // セレクトウィンドウの作成
            this.selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, "今までに手に入れた\n武器、アイテムを持ち帰りますか？", SelectWindow.getHeight (1), false);

			
		} else if (state == STATE_WAIT_TIME) {
			
			// Delay is 0.5 divided by gameSpeed, for example 0.25 at speed 2.
			this.waitTime = WaitTimeObject.startTime(0.5f/GlobalData.Get().gameSpeed);
		}
		
	}


	// 次の状態への遷移開始
	void setWaitState (int _nextState) {
		this.nextState = _nextState;
		
		setState (STATE_WAIT_TIME);
	}
	
	
	// アクティブ状態の変更
	void setActive(bool _active) {
		for( int i=0; i<this.objtList.Count; i++ ) {
			this.objtList[i].SetActive( _active );
		}
		
		for( int i=0; i<this.textList.Count; i++ ) {
			this.textList[i].gameObject.SetActive( _active );
		}

		// Showing the window again does not bring the decision effects back; they reappear only on
		// the next click.
		if (_active == false) {
			this.buttonNextDecision.SetActive(false);
			this.buttonGohomeDecision.SetActive(false);
			this.buttonCancelDecision.SetActive(false);
		}
		
	}



	// オブジェクト生成
	public static UiSelectNextStageWindow CreateObject( GameObject _parent, FadeObject _fade) {
		
		// リソースのロード
		GameObject parent = (GameObject)GameObject.Instantiate (
			Resources.Load ("Prefabs/MapUI/UiSelectNextStageWindow"),
			new Vector3 (0.0f, 0.0f, -1.0f), 
			_parent.transform.localRotation);
		
		// Reparenting keeps the world pose and changes the local values, so these are saved and
		// restored to keep the prefab's own local pose.
		Vector3 tmpPos   = parent.transform.localPosition;
		Quaternion tmpQua= parent.transform.localRotation;
		Vector3 tmpScale = parent.transform.localScale;
		
		// 指定したオブジェクトの配下にする
		parent.transform.parent = _parent.transform;
		
		// 今までのスケールがおかしくなるので、戻す
		parent.transform.localPosition = tmpPos;
		parent.transform.localRotation = tmpQua;
		parent.transform.localScale    = tmpScale;
		
		tmpScale = parent.transform.localScale;
		// Then multiplies the restored scale by UNIT_SIZE / UNIT_IMAGE_SIZE.
		tmpScale *= ((float)DefineData.UNIT_SIZE / (float)DefineData.UNIT_IMAGE_SIZE);
		parent.transform.localScale = tmpScale;
		
		UiSelectNextStageWindow script = (UiSelectNextStageWindow)parent.GetComponent("UiSelectNextStageWindow");
		// Init does not touch fade. fade is first used when open() enters OPEN, so assigning it
		// after Init is enough.
		script.Init ();
		
		script.fade = _fade; // フェードオブジェクトの設定
		return script;
	}
	
	// オープンした後呼ばれる処理
	public bool checkFinish() {
		// True only after the close tween has ended and the window has begun to destroy itself.
		if (state == STATE_NON) {
			return true;
		}
		return false;
	}


	// オープンした後呼ばれる処理
	public void open (int _type) {
		// CreateObject does not open the window; the caller must call this to lay it out and start
		// the tween.
		this.type = _type;

		// ボタンと文言の配置
		if (type < 10) {
			this.buttonGohome.SetActive(true);
			// setWindowHeight also sets the gear to the height minus 56, for example 464 for a
			// height of 520.
			this.setWindowHeight(520.0f);
			
			Util.set_y(this.buttonNext.gameObject, 150.0f);
			Util.set_y(this.buttonGohome.gameObject, 26.0f);
			Util.set_y(this.buttonCancel.gameObject, -130.0f);

		} else if (type < 20) {
			this.buttonGohome.SetActive(false);
			this.setWindowHeight(340.0f);
			
			Util.set_y(this.buttonNext.gameObject, 70.0f);
			Util.set_y(this.buttonCancel.gameObject, -80.0f);
			
		} else {
			this.buttonCancel.SetActive(false);
			this.setWindowHeight(400.0f);
			
			Util.set_y(this.buttonNext.gameObject, 90.0f);
			Util.set_y(this.buttonGohome.gameObject, -50.0f);
			
		}

		setState (STATE_OPEN); 
	}
	
	// 表示後終了
	public void close() {
		setState (STATE_CLOSE);  
	}
	
	// 開く終了
	private void openFinish() {

		// Captions are 124 apart. For example, the band below 10 puts them at 108 and -16, and the
		// band of 20 or more puts them at 40 and -84.
		float startPosY = 108.0f;
		float offsetPosY = 124.0f;

		if (type < 10) {

			// Handlers are attached only after the open tween. Each one also checks for WAIT, so
			// clicks during a tween do nothing.
			UIEventListener.Get( this.buttonNext.gameObject ).onClick = this.onNextButton;
			UIEventListener.Get( this.buttonGohome.gameObject).onClick = this.onGohomeButton;
			UIEventListener.Get( this.buttonCancel.gameObject ).onClick = this.onCancelButton;
		} else if (type < 20) {

			UIEventListener.Get( this.buttonNext.gameObject ).onClick = this.onNextButton;
			UIEventListener.Get( this.buttonCancel.gameObject ).onClick = this.onCancelButton;

			startPosY = 20;

		} else {

			UIEventListener.Get( this.buttonNext.gameObject ).onClick = this.onNextButton;
			UIEventListener.Get( this.buttonGohome.gameObject).onClick = this.onGohomeButton;

			startPosY = 40;
		}

		NGUILabel label = null;

		if (type < 10) {
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "さらに先へ進みます", 0.0f, startPosY - offsetPosY*0, NGUILabel.ANCHOR_UP_CENTER );
			label.setFontSize(22);
			label.setWidth(500);
			label.setDepth(120);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);

			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "今までに手に入れた\n武器、アイテムを持ち帰ります", 0.0f, startPosY - offsetPosY*1, NGUILabel.ANCHOR_UP_CENTER );
			label.setFontSize(22);
			label.setWidth(500);
			label.setDepth(120);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);
		} else if (type < 20) {

			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "さらに先へ進みます", 0.0f, startPosY - offsetPosY*0, NGUILabel.ANCHOR_UP_CENTER );
			label.setFontSize(22);
			label.setWidth(500);
			label.setDepth(120);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);

		} else {

			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "さらに先へ進みます", 0.0f, startPosY - offsetPosY*0, NGUILabel.ANCHOR_UP_CENTER );
			label.setFontSize(22);
			label.setWidth(500);
			label.setDepth(120);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);
			
			label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "今までに手に入れた\n武器、アイテムを持ち帰ります", 0.0f, startPosY - offsetPosY*1, NGUILabel.ANCHOR_UP_CENTER );
			label.setFontSize(22);
			label.setWidth(500);
			label.setDepth(120);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);
		}

		setState (STATE_WAIT);        
	}

	private void setWindowHeight(float _height) {
		this.windowHeight = _height;
		this.windowObject.height = (int)this.windowHeight;
		// The gear height follows the window height minus 56.
		this.advGear.setHeight (this.windowHeight - 56);
	}
	
	// 表示後終了
	private void closeFinish() {
		setState (STATE_NON);        
	}
	
	// ボタンイベント
	void onNextButton(GameObject _go) {
		if (state == STATE_WAIT) {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
            }
            // If the effect is already on, it is switched off first so that SetActive(true)
            // switches it on again on repeated clicks.
            if (this.buttonNextDecision.activeSelf) {
				this.buttonNextDecision.SetActive(false);
			}
			this.buttonNextDecision.SetActive(true);

			// The state leaves WAIT at once, so further clicks are ignored until the window
			// returns to WAIT.
			setWaitState (STATE_BUTTON_NEXT_DECISION);
		} 
	}
	
	void onGohomeButton(GameObject _go) {
		if (state == STATE_WAIT) {
			if (GlobalData.Get().soundManager != null) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);				
			}
			if (this.buttonGohomeDecision.activeSelf) {
				this.buttonGohomeDecision.SetActive(false);
			}
			this.buttonGohomeDecision.SetActive(true);
			
			setWaitState (STATE_BUTTON_GOHOME_DECISION);
		} 
	}
	
	void onCancelButton(GameObject _go) {
		if (state == STATE_WAIT) {
			if (GlobalData.Get().soundManager != null) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);				
			}
			if (this.buttonCancelDecision.activeSelf) {
				this.buttonCancelDecision.SetActive(false);
			}
			this.buttonCancelDecision.SetActive(true);
			
			// Cancel goes through the same timed delay. Entering its decision state then notifies
			// the game manager and closes the window.
			setWaitState (STATE_BUTTON_CANCEL_DECISION);
		} 
	}

}

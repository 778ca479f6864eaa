/*
 * Drives a slide-in character panel through the states NONE, OPEN, WAIT, MOVE and END, combining
 * tweens with a timer. Init must run first: it finds the child objects, parks the character
 * off-screen and loads the background sprite. The public open, move and end methods each call
 * SetState, which runs the entry work for the new state. Update then waits on the timer started by
 * that entry work and advances OPEN and MOVE to WAIT, and END back to NONE. The mainMenuFlg field
 * records which of the two wait objects is showing, and MOVE flips it.
 */
using UnityEngine;

public class AllCassChangeBase : MonoBehaviour {
	private enum State {
		NONE,
		OPEN,	// 開き中
		WAIT,	// 待機中
		MOVE,	// 移動中
		END,	// 終了中
	}


	/// <summary>
	/// キャラ表示位置
	/// </summary>
	private static readonly Vector3[] CHAR_MOVE_POS = new Vector3 [] { new Vector3 ( 550.0f, -35.0f, 0.0f),		//待機時｜左画面外
																new Vector3 ( 150.0f, -35.0f, 0.0f),};		//選択時｜左画面

	private State state;

	/// <summary>
	/// フェードNgui
	/// </summary>
	public UI2DSprite nguiFade;

	/// <summary>
	/// 背景テクスチャー
	/// </summary>
	public SpriteRenderer sceneBg;

	/// <summary>
	/// 待機スプライト
	/// </summary>
	private GameObject waitObject;

	/// <summary>
	/// 待機スプライト２
	/// </summary>
	private GameObject waitObject_2;

	/// <summary>
	/// キャラスプライト
	/// </summary>
	private SpriteRenderer charSp;

	/// <summary>
	/// フェードスプライト
	/// </summary>
	private SpriteRenderer fade;

	/// <summary>
	/// 時間待機用オブジェクト
	/// </summary>
	private WaitTimeObject waitTime;

	/// <summary>
	/// タップ設定
	/// </summary>
	private bool mainMenuFlg;

	/// <summary>
	/// 初期化Init
	/// </summary>
	public void Init() {
		waitObject = transform.FindChild("wait").gameObject;
		waitObject_2 = transform.FindChild("wait2").gameObject;
		charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
		// The character starts at the off-screen spot, so the OPEN tween slides it in from there.
		charSp.transform.localPosition = CHAR_MOVE_POS[0];
		charSp.transform.localPosition = CHAR_MOVE_POS[0];
		fade = transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
		fade.gameObject.SetActive(true);
		sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/SceneBg/", "class_change_bg", ".png");
		state = State.NONE;

	}

	/// <summary>
	/// 毎フレーム呼ばれる.
	/// </summary>
	private void Update() {
		switch( state ) {
		case State.OPEN:
			// The null check keeps a state reached before any timer exists from advancing. The
			// same pattern in MOVE and END means the timer started in StartState decides how long
			// each transition lasts.
			if(waitTime != null && waitTime.checkWaitTime())
			{
				// ステートを変更
				SetState(State.WAIT);
			}
			break;

		case State.WAIT:
			break;

		case State.MOVE:
			if(waitTime != null && waitTime.checkWaitTime())
			{
				// ステートを変更
				SetState(State.WAIT);
			}
			break;

		case State.END:
			if(waitTime != null && waitTime.checkWaitTime())
			{
				// ステートを変更
				SetState(State.NONE);
			}
			break;
		}

	}

	/// <summary>
	/// ステート変更
	/// </summary>
	private void SetState( State nextState ){
		// The order matters: FinishState still sees the old state, and StartState switches on the
		// new one.
		FinishState( nextState );

		State prevState = state;
		state = nextState;

		StartState( prevState );
	}

	/// <summary>
	/// ステートの終了処理
	/// </summary>
	private void FinishState( State nextState ){
		switch( state ){
		case State.OPEN:break;
		case State.WAIT:break;
		case State.MOVE:break;
		case State.END:break;
		}
	}

	/// <summary>
	/// ステートの開始処理
	/// </summary>
	private void StartState( State prevState ){
		switch( state ){
		case State.OPEN:
			// OPEN always shows the first wait object and hides the second, whatever mainMenuFlg
			// held before.
			mainMenuFlg = true;

			// フェード表示
			MyTween.Add( nguiFade.gameObject, 0.3f).FadeUIWidget(0.0f);
			MyTween.Add( charSp.gameObject, 0.3f, 0.2f ).Move(CHAR_MOVE_POS[ 1 ] );

			waitObject.SetActive(mainMenuFlg);
			waitObject_2.SetActive(!mainMenuFlg);

			// The 0.5 s timer covers the 0.3 s fade plus the character tween started with the
			// extra 0.2 argument.
			waitTime = WaitTimeObject.startTime(0.5f);
			
			break;
		case State.WAIT:	
			break;

		case State.MOVE:

			// The character leaves only when the first view is showing, because the second view
			// has no character.
			if(mainMenuFlg){
				MyTween.Add( charSp.gameObject, 0.2f).Move(CHAR_MOVE_POS[ 0 ] );
			}

			MyTween tween = MyTween.Add( fade.gameObject, 0.15f);
			tween.Fade(1.0f );
			// The swap happens while the fade sprite is fully opaque (alpha 1), which hides the
			// switch. The reassigned tween variable only holds the fade back to 0.
			tween.OnFinish += delegate(){

				mainMenuFlg = !mainMenuFlg;
				waitObject.SetActive(mainMenuFlg);
				waitObject_2.SetActive(!mainMenuFlg);
				
				if(mainMenuFlg){
					MyTween.Add( charSp.gameObject, 0.15f).Move(CHAR_MOVE_POS[ 1 ] );
				}
				
				tween = MyTween.Add( fade.gameObject, 0.15f);
				tween.Fade(0.0f );

				return;
			};



			// 0.3 s equals the 0.15 s fade-in plus the 0.15 s fade-out, so the state returns to
			// WAIT about when the screen clears.
			waitTime = WaitTimeObject.startTime(0.3f);

			break;
		case State.END:

				MyTween.Add( charSp.gameObject, 0.2f).Move(CHAR_MOVE_POS[ 0 ] );

			MyTween.Add(nguiFade.gameObject, 0.3f).FadeUIWidget(1.0f);

			waitTime = WaitTimeObject.startTime(0.3f);
			
			break;
		}

	}

	/// <summary>
	/// 開く.
	/// </summary>
	public void open() {
		// A call in any other state (OPEN, MOVE, END) is ignored. A first call opens the panel,
		// and later calls from WAIT toggle the view.
		if(state == State.NONE)
		{
			SetState(State.OPEN);
		}else if(state == State.WAIT){
			SetState(State.MOVE);
		}
	}

	/// <summary>
	/// 表示切り替え
	/// </summary>
	public void move() {
		SetState(State.MOVE);
	}

	/// <summary>
	/// 閉じる.
	/// </summary>
	public void end() {
		// END applies from any state and returns to NONE after 0.3 s, which lets open() start
		// again.
		SetState(State.END);
	}

}

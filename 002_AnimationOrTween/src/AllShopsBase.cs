/*
 * Runs the shop backdrop as a state machine. Init finds the child objects, loads the background
 * sprite and sets the state to NONE; callers then step it with open, move and end. SetState runs
 * exit handling, stores the new state, then starts that state's tweens and a wait timer. Update
 * polls the timer, moving OPEN and MOVE into WAIT and END into NONE. mainMenuFlg persists between
 * entries and picks which wait object is shown and whether the character slides in.
 */
using UnityEngine;

public class AllShopsBase : MonoBehaviour {

	//ステータス
	enum State {
		NONE,

		OPEN,
		WAIT,
		MOVE,
		END,
	}
	//ステータス管理用
	private State state;

	public UI2DSprite nguiFade;

	public SpriteRenderer sceneBg;

	GameObject waitObject;
	GameObject waitObject_2;
	SpriteRenderer charSp;
	SpriteRenderer fade;
	/// <summary>
	/// Character x positions: index 0 is off-screen right (550) and index 1 is the on-screen spot
	/// (160).
	/// </summary>
	private static readonly Vector3[] CHAR_MOVE_POS = { new Vector3(550,-35), new Vector3(160,-35)};

	//ウエイトタイム
	private WaitTimeObject waitTime;

	//メインメニュフラグ
	private bool mainMenuFlg;

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init(string sceneBgFileName) {

		waitObject = transform.FindChild("wait").gameObject;
		waitObject_2 = transform.FindChild("wait2").gameObject;

		charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
		charSp.transform.localPosition = CHAR_MOVE_POS[0];

		fade = transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
		fade.gameObject.SetActive(true);

		// Only the camp scene swaps in CharaData sprite 0. Other scenes keep the prefab's sprite.
		if (Application.loadedLevelName == "SceneCamp") {
			charSp.sprite = CharaData.getCharaSprite(0);
		}

		sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/SceneBg/", sceneBgFileName, ".png");

		//状態をNONEに	
		state = State.NONE;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {

		if (state == State.OPEN)
		{
			//ウエイトタイム
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.MOVE)
		{
			//ウエイトタイム
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.END)
		{
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}

	/// <summary>
	/// ステータスを設定
	/// </summary>
	void SetState(State nextState) {
		//ステータスの終了
		FinishState(nextState);

		//バックアップを退避
		State prevState = state;

		//ステータスの設定
		state = nextState;

		//ステータスの開始
		StartState(prevState);
	}

	/// <summary>
	/// ステータスの終了
	/// </summary>
	void FinishState(State nextState) {
		if (state == State.OPEN)
		{
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.MOVE)
		{
		}
		else if (state == State.END)
		{
		}
	}

	/// <summary>
	/// ステータスの開始
	/// </summary>
	void StartState(State prevState) {
		if (state == State.OPEN)
		{
			//メインメニューフラグをオンにして
			mainMenuFlg = true;

			MyTween tween;

			// The NGUI cover fades out over 0.3 s while the character slides from x 550 to 160
			// after 0.2 s. The 0.5 s wait below covers both (0.2 + 0.3).
			tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
			tween.FadeUIWidget(0,null);

			tween = MyTween.Add (charSp.gameObject, 0.3f, 0.2f, MyTween.Loop.ONCE);
			tween.Move(CHAR_MOVE_POS[1],null);

			waitObject.SetActive (mainMenuFlg);
			waitObject_2.SetActive (!mainMenuFlg);
			//ウエイトタイムを設定
			waitTime = WaitTimeObject.startTime(0.5f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.MOVE)
		{
			if (mainMenuFlg) {
				MyTween tween = MyTween.Add (charSp.gameObject, 0.2f, 0, MyTween.Loop.ONCE);
				tween.Move(CHAR_MOVE_POS[0],null);
			}

			MyTween tween_f = MyTween.Add (fade.gameObject, 0.15f, 0, MyTween.Loop.ONCE);
			tween_f.Fade(1,null);
			// This runs only once the fade sprite is opaque, so the flag flip and the wait-object
			// swap are hidden. Example: from the main menu (flag true) the character leaves, the
			// flag turns false and wait2 shows. The next MOVE skips the exit and brings the
			// character back to 160.
			tween_f.OnFinish += delegate() {
				mainMenuFlg = !mainMenuFlg;
				waitObject.SetActive (mainMenuFlg);
				waitObject_2.SetActive (!mainMenuFlg);

				if (mainMenuFlg) {
					MyTween tween = MyTween.Add (charSp.gameObject, 0.15f, 0, MyTween.Loop.ONCE);
					tween.Move(CHAR_MOVE_POS[1],null);
				}

				tween_f = MyTween.Add (fade.gameObject, 0.15f, 0, MyTween.Loop.ONCE);
				tween_f.Fade(0,null);
			};

			//ウエイトタイムを設定
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.END)
		{
			MyTween tween;

			tween = MyTween.Add (charSp.gameObject, 0.2f, 0, MyTween.Loop.ONCE);
			tween.Move(CHAR_MOVE_POS[0],null);

			tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
			tween.FadeUIWidget(1,null);

			//ウエイトタイムを設定
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void open(){
		// From WAIT, opening reuses MOVE to swap back. Calls made in OPEN, MOVE or END are ignored
		// until a timer has run out.
		if (state == State.NONE) {
			SetState (State.OPEN);
		}else if (state == State.WAIT) {
			SetState (State.MOVE);
		}
	}

	public void move(){
		SetState (State.MOVE);
	}

	public void end(){
		SetState (State.END);
	}
}

/*
 * Runs the bar screen's background, standing character and two alternative wait panels as a small
 * state machine. Init must run first to cache the child objects, park the character off-screen and
 * load the background sprite. open, move and end choose a state, StartState starts that state's
 * tweens and a WaitTimeObject timer, and Update polls the timer to settle OPEN and MOVE into WAIT
 * and END into NONE.
 */
using UnityEngine;

/// <summary>
/// 酒場の背景と看板娘: NONE -> OPEN -> WAIT, WAIT -> MOVE -> WAIT, END -> NONE.
/// </summary>
public class AllBarBase : MonoBehaviour {

	private enum State {
		NONE,
		OPEN,
		WAIT,
		MOVE,
		END,
	}

	/// <summary>
	/// キャラ表示位置: 画面外, 表示中
	/// </summary>
	private static readonly Vector3[] CHAR_MOVE_POS = { new Vector3(550.0f, -35.0f, 0.0f), new Vector3(160.0f, -35.0f, 0.0f) };

	/// <summary>
	/// Only OPEN, MOVE and END are timed; NONE and WAIT stay until open, move or end is called.
	/// </summary>
	private State state;

	public UI2DSprite nguiFade;

	public SpriteRenderer sceneBg;

	private GameObject waitObject;
	private GameObject waitObject_2;
	private SpriteRenderer charSp;
	private SpriteRenderer fade;

	private WaitTimeObject waitTime;

	/// <summary>
	/// True while waitObject and the on-screen character are shown; false while waitObject_2 is
	/// shown with the character away.
	/// </summary>
	private bool mainMenuFlg;

	public void Init() {
		waitObject = transform.FindChild("wait").gameObject;
		waitObject_2 = transform.FindChild("wait2").gameObject;
		charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
		charSp.transform.localPosition = CHAR_MOVE_POS[0];
		fade = transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
		fade.gameObject.SetActive(true);
		sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/SceneBg/", "bar_back", ".png");
		state = State.NONE;
	}

	private void Update() {
		if (state == State.OPEN || state == State.MOVE) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		} else if (state == State.END) {
			if (waitTime != null && waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}

	private void SetState(State nextState) {
		state = nextState;
		StartState();
	}

	private void StartState() {
		if (state == State.OPEN) {
			mainMenuFlg = true;
			MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(0);
			MyTween.Add(charSp.gameObject, 0.3f, 0.2f, MyTween.Loop.ONCE).Move(CHAR_MOVE_POS[1]);
			waitObject.SetActive(mainMenuFlg);
			waitObject_2.SetActive(!mainMenuFlg);
			waitTime = WaitTimeObject.startTime(0.5f);
		} else if (state == State.MOVE) {
			if (mainMenuFlg) {
				MyTween.Add(charSp.gameObject, 0.2f, 0, MyTween.Loop.ONCE).Move(CHAR_MOVE_POS[0]);
			}
			MyTween tween = MyTween.Add(fade.gameObject, 0.15f, 0, MyTween.Loop.ONCE);
			tween.Fade(1);
			// The panel swap and flag flip wait until the fade to 1 has finished, so the switch
			// happens under the cover, which then fades back to 0.
			tween.OnFinish += delegate() {
				mainMenuFlg = !mainMenuFlg;
				waitObject.SetActive(mainMenuFlg);
				waitObject_2.SetActive(!mainMenuFlg);
				if (mainMenuFlg) {
					MyTween.Add(charSp.gameObject, 0.15f, 0, MyTween.Loop.ONCE).Move(CHAR_MOVE_POS[1]);
				}
				MyTween.Add(fade.gameObject, 0.15f, 0, MyTween.Loop.ONCE).Fade(0);
			};
			// 0.3 s covers the two 0.15 s fades, after which Update returns the state to WAIT.
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == State.END) {
			MyTween.Add(charSp.gameObject, 0.2f, 0, MyTween.Loop.ONCE).Move(CHAR_MOVE_POS[0]);
			MyTween.Add(nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE).FadeUIWidget(1);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	/// <summary>
	/// NONEからは開く, WAITからは表示切り替え.
	/// </summary>
	public void open() {
		// Calls in OPEN, MOVE or END are ignored here, unlike move and end, which switch state
		// unconditionally.
		if (state == State.NONE) {
			SetState(State.OPEN);
		} else if (state == State.WAIT) {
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
	/// 閉じる
	/// </summary>
	public void end() {
		SetState(State.END);
	}
}

/*
 * Plays a shop screen's opening, screen-swap and closing animations as a small state machine that
 * Update steps forward. Init must run first. It finds the child objects, puts the character sprite
 * at its off-screen spot and loads the background. open(), move() and end() request transitions.
 * Each timed state starts a WaitTimeObject that matches its tweens, and Update moves on to WAIT or
 * NONE when that time is up. mainMenuFlg picks which of the two wait objects is shown and whether
 * the character is on screen.
 */
using UnityEngine;

public class AllJemShopBase : MonoBehaviour {
	
	private enum State {
		NONE = 0,
		
		OPEN,
		WAIT,

		MOVE,

		END,
	}
	private State state = State.NONE;

	public UI2DSprite nguiFade;

	public SpriteRenderer sceneBg = null;
	private GameObject waitObject = null;
	private GameObject waitObject_2 = null;
	private SpriteRenderer charSp = null;
	private SpriteRenderer fade = null;

	private WaitTimeObject waitTime;

	private bool mainMenuFlg;

	/// <summary>
	/// Index 0 is the character's off-screen spot and index 1 its visible spot; every character
	/// tween moves between these two.
	/// </summary>
	private static readonly Vector3[] CHAR_MOVE_POS = {
		new Vector3(550.0f, -35f, 0.0f),
		new Vector3(165.0f, -35f, 0.0f),
	};

	//------------------------------------------------------------------------------
	public void Init (){
		waitObject = transform.FindChild ("wait").gameObject;
		waitObject_2 = transform.FindChild ("wait2").gameObject;

		charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
		charSp.transform.localPosition = CHAR_MOVE_POS [0];

		fade = transform.FindChild ("fade").gameObject.GetComponent<SpriteRenderer>();
		fade.gameObject.SetActive (true);

		//背景を作成
		sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite> ("Sprites/SceneBg/", "gold_shop", ".png");
		
		//メンバー初期化
		state = State.NONE;
	}

	//------------------------------------------------------------------------------
	// Update is called once per frame
	void Update () {
		if (state == State.OPEN) {
			if ( waitTime != null && waitTime.checkWaitTime()) {
				SetState (State.WAIT);
			}
		} else if (state == State.WAIT) {
			// 何もしない
		} else if (state == State.MOVE) {
			if( waitTime != null && waitTime.checkWaitTime() ) {
				SetState (State.WAIT);
			}
		} else if (state == State.END) {
			if( waitTime != null && waitTime.checkWaitTime()) {
				SetState (State.NONE);
			}
		}
	}

	/// <summary>
	/// The leaving state's hook runs before the switch and the entering state's hook after it, so
	/// the new state's tweens and timer start within this call.
	/// </summary>
	private void SetState (State nextState)
	{
		FinishState (nextState);
		
		State prevState = state;
		
		state = nextState;
		
		StartState (prevState);
	}
	
	private void FinishState (State nextState)
	{
		// 終了時
		if (state == State.OPEN) {
		} else if (state == State.WAIT) {
		} else if (state == State.MOVE) {
		} else if (state == State.END) {
		}
	}
	
	private void StartState (State prevState)
	{
		// 開始時
		if (state == State.OPEN) {
			mainMenuFlg = true;
			
			// The overlay clears over 0.3s while the character slides in after a 0.2s delay; both
			// end at 0.5s, which matches the timer below.
			MyTween.Add (nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
			MyTween.Add (charSp.gameObject, 0.3f, 0.2f, MyTween.Loop.ONCE).Move (CHAR_MOVE_POS [1]);
			
			// wait
			waitObject.SetActive (mainMenuFlg);
			waitObject_2.SetActive (!mainMenuFlg);
			
			waitTime = WaitTimeObject.startTime(0.5f);
		} else if (state == State.WAIT) {
		} else if (state == State.MOVE) {
			if( mainMenuFlg ) {
				MyTween.Add (charSp.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move (CHAR_MOVE_POS [0]);
			}
			// The cover reaches full in 0.15s. On finish the flag flips, the wait objects swap,
			// the character comes back if the flag is now true, and the cover clears over another
			// 0.15s.
			MyTween tween = MyTween.Add (fade.gameObject, 0.15f, 0.0f, MyTween.Loop.ONCE);
			tween.Fade (1f);
			tween.OnFinish += () => {
				mainMenuFlg = !mainMenuFlg;
				
				// wait
				waitObject.SetActive (mainMenuFlg);
				waitObject_2.SetActive (!mainMenuFlg);
				
				if( mainMenuFlg ) {
					MyTween.Add (charSp.gameObject, 0.15f, 0.0f, MyTween.Loop.ONCE).Move (CHAR_MOVE_POS [1]);
				}
				tween = MyTween.Add (fade.gameObject, 0.15f, 0.0f, MyTween.Loop.ONCE);
				tween.Fade (0f);
			};
			
			// 0.3 equals the two 0.15s fades, so WAIT begins once the swap has completed.
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == State.END) {
			// Reverses OPEN; after 0.3s Update returns to NONE, and open() can then play the intro
			// again.
			MyTween.Add (charSp.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move (CHAR_MOVE_POS [0]);
			MyTween.Add (nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(1f);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	//------------------------------------------------------------------------------
	public void open() {
		// From NONE this plays the intro; from WAIT it starts a swap. In any other state the call
		// does nothing.
		if (state == State.NONE) {
			SetState (State.OPEN);
		} else if (state == State.WAIT) {
			SetState (State.MOVE);
		}
	}

	//------------------------------------------------------------------------------
	public void move() {
		SetState (State.MOVE);
	}

	//------------------------------------------------------------------------------
	public void end() {
		SetState (State.END);
	}
}

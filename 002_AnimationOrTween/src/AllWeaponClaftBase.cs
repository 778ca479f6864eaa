/*
 * Animates the backdrop of the weapon-craft scene: a character sprite that slides between two
 * positions, an NGUI overlay fade, and a sprite fade that swaps which of two "wait" children is
 * visible. Init must run first, because it looks up the children that the tweens use. The public
 * open, move and end calls drive a small state machine through SetState, which runs FinishState
 * and then StartState. OPEN, MOVE and END each start tweens plus a WaitTimeObject timer, and
 * Update polls that timer to fall back to WAIT, or to NONE after END. mainMenuFlg flips on every
 * MOVE and chooses which wait object is shown.
 */
using UnityEngine;

public class AllWeaponClaftBase : MonoBehaviour {

	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		MOVE,
		END,
	};
	
	/// <summary>
	/// Index 0 is where the sprite sits after Init and where it returns on MOVE and END; index 1 is
	/// where OPEN and MOVE slide it in.
	/// </summary>
	static readonly Vector3[] CHAR_MOVE_POS = new []
	{
		new Vector3(550f,-35f,0f),
		new Vector3(160f,-35f,0f),
	};

	private State state = State.NONE;

	public UI2DSprite nguiFade;
	public SpriteRenderer sceneBg;

	private GameObject startObject;
	private GameObject waitObject;
	private GameObject waitObject_2;
	private GameObject endObject;
	private SpriteRenderer charSp;
	private SpriteRenderer fade;

	private WaitTimeObject waitTime;

	private bool mainMenuFlg;

	public void Init()
	{
		waitObject = transform.FindChild("wait").gameObject;
		waitObject_2 = transform.FindChild("wait2").gameObject;
		charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
		// Starting at index 0 lets the OPEN tween slide the sprite from 550 to 160 on x.
		charSp.transform.localPosition = CHAR_MOVE_POS[0];
		fade = transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
		fade.gameObject.SetActive(true);



		sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>("Sprites/SceneBg/", "weapon_bg", ".png");

		state = State.NONE;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (state == State.OPEN)
		{
			if(waitTime!= null && waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT){}
		else if (state == State.MOVE)
		{
			if(waitTime!= null && waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		}
		else if (state == State.END)
		{
			//終了
			if(waitTime!= null && waitTime.checkWaitTime()){
				SetState(State.NONE);
			}
		}

	}
	
	//ステート設定
	private void SetState(State nextState)
	{
		FinishState(nextState);
		
		State prevState = state;
		state = nextState;
		
		StartState(prevState);
	}
	
	//ステート終了
	private void FinishState(State nextState)
	{
		if (state == State.OPEN)
		{
		}
		else if (state == State.WAIT){}
		else if (state == State.MOVE){}
		else if (state == State.END){}
	}
	
	//ステート開始
	private void StartState(State prevState)
	{
		if (state == State.OPEN)
		{
			mainMenuFlg = true;

			MyTween.Add(nguiFade.gameObject, 0.3f, 0f).FadeUIWidget(0f);
			MyTween.Add(charSp.gameObject, 0.3f, 0.2f).Move(CHAR_MOVE_POS[1]);

			waitObject.SetActive(mainMenuFlg);
			waitObject_2.SetActive(!mainMenuFlg);

			// 0.5 s covers the character tween, which has a 0.2 s delay and runs 0.3 s, so WAIT
			// begins once it has arrived.
			waitTime = WaitTimeObject.startTime(0.5f);
		}
		else if (state == State.WAIT){}
		else if (state == State.MOVE)
		{
			if(mainMenuFlg){
				MyTween.Add(charSp.gameObject, 0.2f, 0f).Move(CHAR_MOVE_POS[0]);
			}

			MyTween tween = MyTween.Add(fade.gameObject, 0.15f, 0f);
			tween.Fade(1f);
			// The swap happens while the fade sprite is fully opaque, after 0.15 s. The fade back
			// then takes another 0.15 s, so the whole MOVE lasts 0.3 s, matching its timer.
			tween.OnFinish += delegate()
			{
				mainMenuFlg = !mainMenuFlg;
				waitObject.SetActive(mainMenuFlg);
				waitObject_2.SetActive(!mainMenuFlg);

				if(mainMenuFlg){
					MyTween.Add(charSp.gameObject, 0.15f, 0f).Move(CHAR_MOVE_POS[1]);
				}
				
				tween = MyTween.Add(fade.gameObject, 0.15f, 0f);
				tween.Fade(0f);
			};
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.END)
		{
			MyTween.Add(charSp.gameObject, 0.2f, 0f).Move(CHAR_MOVE_POS[0]);
			MyTween.Add(nguiFade.gameObject, 0.3f, 0f).FadeUIWidget(1f);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	
	/// <summary>
	/// From NONE this plays the opening; from WAIT it acts like move. In OPEN, MOVE or END the call
	/// does nothing.
	/// </summary>
	public void open()
	{
		if(state == State.NONE){
			SetState(State.OPEN);
		}else if(state == State.WAIT){
			SetState(State.MOVE);
		}
	}
	
	/// <summary>
	/// Unlike open, move and end switch state whatever the current state is.
	/// </summary>
	public void move()
	{
		SetState(State.MOVE);
	}
	
	public void end()
	{
		SetState(State.END);
	}
}

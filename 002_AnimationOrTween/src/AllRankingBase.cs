/*
 * Runs a ranking screen through OPEN, WAIT, MOVE and END states, each started by a tween and timed
 * by a WaitTimeObject that Update polls before moving on. Opening fades the NGUI overlay out and
 * shows wait2. Each later switch fades the fade sprite in, swaps which of wait and wait2 is shown,
 * and fades back out. end() fades the overlay back in and returns to NONE.
 */
using UnityEngine;

public class AllRankingBase : MonoBehaviour {
	enum State
	{
		NONE,
		OPEN,
		WAIT,
		MOVE,
		END,
	}
	
	private State state;
	public UI2DSprite nguiFade;
	private GameObject waitObject;
	private GameObject waitObject_2;
	private SpriteRenderer fade;
	private WaitTimeObject waitTime;
	bool mainMenuFlg;
	
	void Start () {
		waitObject   = transform.FindChild("wait").gameObject;
        waitObject_2 = transform.FindChild("wait2").gameObject;
        fade         = transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
        fade.gameObject.SetActive(true);
        state = State.NONE;
	}
	
	// Update is called once per frame
	void Update () {
		if(state==State.OPEN){
			if(waitTime!=null&&waitTime.checkWaitTime()){
				 
			   SetState(State.WAIT);
				}
		}else if(state==State.WAIT){
		}else if(state==State.MOVE){
			if(waitTime!=null&&waitTime.checkWaitTime()){
				 SetState(State.WAIT);
			}
		}else if(state==State.END){
			if(waitTime!=null&&waitTime.checkWaitTime()){
				 SetState(State.NONE);
			}
		}
	}
	/// <summary>
	/// FinishState runs while state still holds the old value; StartState then sees the new state,
	/// with the old one passed as prevState.
	/// </summary>
	void SetState(State nextState)
	{
		FinishState(nextState);
		State prevState = state;
		state = nextState;
		StartState(prevState);
		
	}
	
	void FinishState(State nextState)
	{
		if(state == State.OPEN){
			
		}else if(state == State.WAIT){

  	     }else if(state == State.MOVE){

		}else if(state == State.END){
			
		}
	}
	void StartState(State prevState)
	{
		if(state == State.OPEN){
			mainMenuFlg = true;
			fade.sortingLayerName = "MAP_INFO";
			MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(0f);
			waitObject_2.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.5f);
		}else if(state == State.WAIT){
		}else if(state == State.MOVE){
		
			fade.sortingLayerName = "Default";
				MyTween tween = MyTween.Add(fade.gameObject, 0.15f, 0.0f, MyTween.Loop.ONCE);
				tween.Fade(1f);
				// The swap happens only once the sprite has faded in. After OPEN the flag is true
				// and wait2 shows; the first MOVE makes it false so wait shows, and the next MOVE
				// turns it back.
				tween.OnFinish += () => 
				  {
					 mainMenuFlg = !mainMenuFlg;
					waitObject.SetActive(!mainMenuFlg);
					waitObject_2.SetActive(mainMenuFlg);
					tween = MyTween.Add(fade.gameObject, 0.15f, 0.0f, MyTween.Loop.ONCE);
					 tween.Fade(0f);
				  };
			waitTime = WaitTimeObject.startTime(0.3f);
		}else if(state == State.END){
			fade.sortingLayerName =  "MAP_INFO";
			MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).FadeUIWidget(1f);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	/// <summary>
	/// Acts only in NONE or WAIT, so a call during OPEN, MOVE or END is ignored; move() and end()
	/// switch from any state.
	/// </summary>
	public void open()
	{
		
		if(state == State.NONE){
			SetState(State.OPEN);
		}else if(state == State.WAIT){
			SetState(State.MOVE);
		}				
	}
	public void move()
	{
		SetState(State.MOVE);
	}
	
	public void end()
	{
		SetState(State.END);
	}
	
}

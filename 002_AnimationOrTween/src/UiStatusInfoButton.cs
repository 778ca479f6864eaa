/*
 * Runs a status-info button through fixed-time states. open shows the start child for 0.6 seconds,
 * and then the wait child with the collider on. A release switches to the decision child and
 * passes the stored unit to the game manager. close slides the button right and then resets it to
 * its starting place with all children hidden.
 */
using UnityEngine;
using MiniJSON;

public class UiStatusInfoButton : MonoBehaviour {
	public const int STATE_NON = 0;
	public const int STATE_OPEN = 1;
	public const int STATE_WAIT = 2;
	public const int STATE_DECISION = 3;
	public const int STATE_CLOSE = 4;
	public int state = 0;

	GameObject startObject;
	GameObject waitObject;
	GameObject decisionObject;
	
	BoxCollider2D boxCollider;
	
	WaitTimeObject waitTime;

	float baseX = 0.0f;
	float baseY = 0.0f;

	UnitObject unitObject;

	// Use this for initialization
	void Start () {

	}

	public void Init(){

		// Saved so that the STATE_NON step can put the button back after the close slide.
		baseX = transform.localPosition.x;
		baseY = transform.localPosition.y;

		startObject = transform.FindChild("start").gameObject;
		waitObject = transform.FindChild("wait").gameObject;
		decisionObject = transform.FindChild("decision").gameObject;
		
		
		boxCollider = (BoxCollider2D)this.GetComponent("BoxCollider2D");
		// The collider stays off until the wait state, so the button cannot be pressed during
		// opening, after a decision or while closing.
		boxCollider.enabled = false;
		MyEventListener.Get(this.gameObject).onUp = onUp;
	}


	// Update is called once per frame
	void Update () {
		if (state == STATE_OPEN) {
			if(waitTime.checkWaitTime()){
				setState(STATE_WAIT);
			}
		} else if(state == STATE_CLOSE){
			if(waitTime.checkWaitTime()){
				setState(STATE_NON);
			}
		}
	}

	void setState(int  _state){
		state = _state;
		if (state == STATE_NON) {
			// Undoes the 300-unit slide from the close state and hides all three children, so open
			// can run again.
			Util.set_xy(gameObject,baseX,baseY);
			startObject.SetActive(false);
			waitObject.SetActive(false);
			decisionObject.SetActive(false);
		} else if (state == STATE_OPEN) {
			startObject.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.6f);
		} else if (state == STATE_WAIT) {
			startObject.SetActive(false);
			waitObject.SetActive(true);
			boxCollider.enabled = true;
		} else if (state == STATE_DECISION) {
			waitObject.SetActive(false);
			decisionObject.SetActive(true);
			boxCollider.enabled = false;
		} else if (state == STATE_CLOSE) {
			boxCollider.enabled = false;
			// Slides 300 units to the right over 0.2 seconds, a time that is not scaled by
			// gameSpeed.
			MyTween.Add(gameObject,0.2f,0,MyTween.Loop.ONCE).Move(new Vector2(transform.localPosition.x+300.0f , transform.localPosition.y));
			waitTime = WaitTimeObject.startTime(0.2f);
		}
	}

	public void setUnitObject(UnitObject _unitObject){
		unitObject = _unitObject;
	}

	public void open(){
		setState(STATE_OPEN);
	}

	public void close(){
		setState(STATE_CLOSE);
	}

	void onUp(GameObject _go){
		// The collider was enabled only in the wait state; the decision state turns it off again.
		setState(STATE_DECISION);
		GlobalData.Get().gameManager.uiStatusInfoButton(unitObject);
	}



}

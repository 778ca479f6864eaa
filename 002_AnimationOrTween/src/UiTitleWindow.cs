/*
 * Shows a title banner that opens by stretching vertically and then shows its text. State moves
 * from open to wait after 0.3 seconds, and from close to none after another 0.3 seconds. The text
 * label is created under the UI panel in the wait state and destroyed in the close state.
 * setTextTitle and setFontSize store values for the next label and update any label that already
 * exists. Init gathers the descendant sprite renderers so layerUp and layerDown can shift their
 * draw order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class UiTitleWindow : MonoBehaviour {
	const int STATE_NON = 0;
	const int STATE_OPEN = 1;
	const int STATE_WAIT = 2;
	const int STATE_CLOSE = 3;
	int state = 0;

	GameObject windowObject;

	NGUILabel textTitle;

	string text;

	WaitTimeObject waitTime;
	List<SpriteRenderer> spriteRendererList;

	int fontSize = 26;
	bool initFlag = false;
	// Use this for initialization
	void Start () {
		Init ();
	}
	
	/// <summary>
	/// Safe to call more than once; open calls it so the window works even if open runs before
	/// Start.
	/// </summary>
	public void Init(){
		if (initFlag)
			return;
		windowObject = transform.FindChild("window").gameObject;
		spriteRendererList = new List<SpriteRenderer>();
		setLayer (transform);
		initFlag = true;
	}
	// Update is called once per frame
	void Update () {
		if (state == STATE_OPEN) {
			if(waitTime.checkWaitTime()){
				setState(STATE_WAIT);
			}
		} else if(state==STATE_CLOSE){
			if(waitTime.checkWaitTime()){
				setState(STATE_NON);
			}
		}
	}

	void setState(int _state){
		state = _state;
		if (state == STATE_NON) {
			windowObject.SetActive(false);
		} else if (state == STATE_OPEN) {
			windowObject.SetActive(true);
			// Starts with y scale 0 so the tween grows the window vertically to full size.
			Util.set_scale(windowObject,1,0);
			MyTween.Add(windowObject,0.3f,0,MyTween.Loop.ONCE).Scale(Vector3.one);
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_WAIT) {
			// The first entry into wait after an open creates the label 10 above the window, using
			// the stored text and fontSize.
			if(textTitle==null){
				textTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, text ,0.0f,transform.localPosition.y + 10.0f,(int)MapGlobal.LAYER.COST_INFO);
				textTitle.setFontColor(1);
				textTitle.setEffectOutline(Color.black);
			}else{
				textTitle.setText(text);
			}
			textTitle.setFontSize(fontSize);
		} else if (state == STATE_CLOSE) {
			// The label goes away at once while the window shrinks; textTitle becomes null, so the
			// next open plays the opening animation again.
			MyTween.Add(windowObject,0.3f,0,MyTween.Loop.ONCE).Scale(new Vector3(1.0f,0.0f));
			waitTime = WaitTimeObject.startTime(0.3f);
			if(textTitle!=null){
				UnityEngine.Object.Destroy(textTitle.gameObject);
				textTitle = null;
			}
		}
	}

	/// <summary>
	/// Walks all descendants depth-first (not the root itself), collecting each sprite renderer and
	/// moving it to the MAP_INFO sorting layer.
	/// </summary>
	void setLayer(Transform _t){
		for(int i = 0; i< _t.childCount;i++){
			Transform c = _t.GetChild(i);
			setLayer (c);
			SpriteRenderer sc = (SpriteRenderer)c.GetComponent("SpriteRenderer");
			if(sc!=null){
				spriteRendererList.Add(sc);
				sc.sortingLayerName = "MAP_INFO";
			}
		}
	}

	/// <summary>
	/// Shifts every collected renderer by +100; layerDown subtracts the same amount, so paired
	/// calls restore the original order.
	/// </summary>
	public void layerUp(){
		if(spriteRendererList!=null){
		for(int i =0 ; i< spriteRendererList.Count;i++){
			SpriteRenderer c = spriteRendererList[i];
			c.sortingOrder = c.sortingOrder + 100;
		}
		}
	}
	public void layerDown(){
		if(spriteRendererList!=null){
		for(int i =0 ; i< spriteRendererList.Count;i++){
			SpriteRenderer c = spriteRendererList[i];
			c.sortingOrder = c.sortingOrder - 100;
		}
		}
	}

	public void setTextTitle(string _text){
		text = _text;
		if (textTitle != null) {
			textTitle.setText(_text);
		}
	}

	public void setFontSize(int _size){
		fontSize = _size;
		if(textTitle!=null){
			textTitle.setFontSize(_size);
		}
	}

	public bool checkFinish(){
		if (state == STATE_NON) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// The label lives outside this object's hierarchy, so it must be toggled separately.
	/// </summary>
	public void setActive(bool _active){
		if (textTitle != null) {
			textTitle.gameObject.SetActive(_active);
		}
		gameObject.SetActive (_active);
	}

	/// <summary>
	/// With a label already showing, this skips the animation and only refreshes the text in the
	/// wait state.
	/// </summary>
	public void open(){
		Init ();
		if (textTitle == null) {
			setState (STATE_OPEN);
		} else {
			setState (STATE_WAIT);
		}
	}

	public void close(){
		if(state==STATE_OPEN || state==STATE_WAIT){
			setState(STATE_CLOSE);
		}
	}
}

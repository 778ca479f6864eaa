/*
 * Shows a character portrait with a message window as a popup that closes on a click. open or
 * open_2 set the sprite, name and message, park the character at x 800 and shrink the window to
 * zero, then enter the open state. Tweens slide the character in and grow the window. When the
 * wait timer ends, the message and name label appear, and a click on the screen-sized collider
 * starts the closing tweens. After the close timer the object deactivates, which callers detect by
 * polling checkFinish.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiBattleDeadWindow : MonoBehaviour {

	//========================================//

	private const int STATE_NON					= 0;
	private const int STATE_OPEN				= 1;
	private const int STATE_WAIT				= 2;
	private const int STATE_CLOSE				= 3;
	/// <summary>
	/// Holds one of the STATE_ constants; Update and onUp act only in OPEN, WAIT and CLOSE.
	/// </summary>
	private int state = 0;

	private SpriteRenderer charaSprite;
	private GameObject messageWindow;
	private MessageObject messageObject;
	private NGUILabel nameText;
	private GameObject collider;
	private BoxCollider2D boxCollider2D;
	private List<SpriteRenderer> spriteRendererList;

	private WaitTimeObject waitTime;
	private bool initFlag = false;
	private UnitObject unit;
	private string nameString;
	private string sayMessage;

	//========================================//

	void Start () {
	}
	
	//========================================//

	void Init () {
		// Child lookups and collider setup run once, on the first open call, so every open variant
		// calls this first.
		if (initFlag) {
			return;
		}
		
		charaSprite = (SpriteRenderer)transform.FindChild ("chara").GetComponent ("SpriteRenderer");
		messageWindow = transform.FindChild ("messageWindow").gameObject;
		collider = transform.FindChild ("collider").gameObject;

		boxCollider2D = (BoxCollider2D)collider.GetComponent("BoxCollider2D");
		// Sizing the collider to the whole screen lets a click anywhere close the window.
		boxCollider2D.size = new Vector2 (GlobalData.Get ().screenWidth, GlobalData.Get ().screenHeight);
		
		spriteRendererList = new List<SpriteRenderer>();
		setLayer (transform);

		MyEventListener.Get (collider).onClick = onUp;

		spriteRendererList = new List<SpriteRenderer>();
		setLayer (transform);

		initFlag = true;
	}
	
	//========================================//
	
	void Update () {

		if (state == STATE_OPEN) {
			// This timer has the same duration as the open tweens, so the text appears once the
			// slide-in has finished.
			if (waitTime.checkWaitTime()) {
				setState (STATE_WAIT);
			}
		}else if (state == STATE_CLOSE) {
			if (waitTime.checkWaitTime()) {
				setState (STATE_NON);
			}
		}
	}
	
	//========================================//

	private void setState (int _state) {
		state = _state;
		if (state == STATE_NON) {
			gameObject.SetActive (false);
		}else if (state == STATE_OPEN) {
			gameObject.SetActive (true);
			collider.SetActive (true);

			messageWindow.SetActive (true);
			// Grows the window from the zero scale set in open to full size.
			MyTween.Add (messageWindow, 0.3f * GlobalData.Get ().gameSpeed, 0f, MyTween.Loop.ONCE).Scale (Vector2.one);

			charaSprite.gameObject.SetActive (true);
			// Slides the character from x 800 to x 160 and keeps its current y.
			MyTween.Add (charaSprite.gameObject, 0.3f * GlobalData.Get ().gameSpeed, 0f, MyTween.Loop.ONCE).Move (new Vector3 (160, charaSprite.transform.localPosition.y));

			waitTime = WaitTimeObject.startTime (0.3f * GlobalData.Get ().gameSpeed);
		}else if (state == STATE_WAIT) {
			messageObject = MessageObject.CreateObject (gameObject, sayMessage, 0, -312);
			// The name label is parented to the shared UI panel rather than to this object, so the
			// close state destroys it explicitly.
			nameText = NGUILabel.CreateObject(GlobalData.Get ().uiPanel.gameObject, nameString, 180, -215);
			nameText.setFontSize (26);
			nameText.setWidth (540);
			nameText.setFontColor (NGUILabel.COLOR.WHITE);
			nameText.setEffectOutline (Color.black);

		}else if (state == STATE_CLOSE) {
			collider.SetActive (false);

			MyTween.Add (messageWindow, 0.3f * GlobalData.Get ().gameSpeed, 0f, MyTween.Loop.ONCE).Scale (Vector2.zero);
			MyTween.Add (charaSprite.gameObject, 0.3f * GlobalData.Get ().gameSpeed, 0f, MyTween.Loop.ONCE).Move (new Vector3 (800, charaSprite.transform.localPosition.y));

			if (messageObject != null) {
				messageObject.setActive (false);
				messageObject = null;
			}
			if (nameText != null) {
				Destroy (nameText.gameObject);
				nameText = null;
			}
			// Unlike the tween durations above, this timer is not multiplied by gameSpeed.
			waitTime = WaitTimeObject.startTime (0.3f);
		}
	}

	//========================================//

	public void open (UnitObject _unit) {
		Init ();

		unit = _unit;
		charaSprite.sprite = CharaData.getCharaSprite (unit.getInfoCharaId ());
		nameString = unit.getParamShortName ();
		sayMessage = unit.getDeadMessage ();

		Util.set_x (charaSprite.gameObject, 800);
		Util.set_scale (messageWindow, 0, 0);

		setState (STATE_OPEN);
	}


	public void open_2 (string _sayString) {
		Init ();

		unit = null;
		// Uses character id 0 and that entry's master-data name in place of a unit.
		charaSprite.sprite = CharaData.getCharaSprite (0);
		nameString = UnitMasterData.Get (0).name;
		sayMessage = _sayString;
		
		Util.set_x (charaSprite.gameObject, 800);
		Util.set_scale (messageWindow, 0, 0);
		
		setState (STATE_OPEN);
	}

	public void open_2 (int _sayId) {
		string sayString = null;
		// Ids 0 to 3 each pick a fixed message, and any other id passes null on as the message.
		if (_sayId == 0) {
			sayString = "仲間を見捨てて進むなんて私には出来ない！";
		}else if (_sayId == 1) {
			sayString = "守れなかったわ…" +
						"\nごめんなさい…";
		}else if (_sayId == 2) {
			sayString = "到達されてしまったわ…" +
						"\nごめんなさい…";
		}else if (_sayId == 3) {
			sayString = "間に合わなかったわ…";
		}
		open_2 (sayString);

	}


	//========================================//

	private void onUp (GameObject _go) {
		// Clicks during the open or close animation are ignored.
		if (state == STATE_WAIT) {
			setState(STATE_CLOSE);
		}
	}

	public bool checkFinish () {
		if (state == STATE_NON) {
			return true;
		}
		return false;
	}
	
	//========================================//
	
	private void setLayer (Transform _t) {
		// Recurses depth-first, so every descendant SpriteRenderer is collected and moved to the
		// Other sorting layer.
		for (int i = 0; i < _t.childCount; i++) {
			Transform child = _t.GetChild (i);
			setLayer (child);
			SpriteRenderer childSprite = (SpriteRenderer)child.GetComponent ("SpriteRenderer");
			if (childSprite != null) {
				spriteRendererList.Add (childSprite);
				childSprite.sortingLayerName = "Other";
			}
		}
	}

}

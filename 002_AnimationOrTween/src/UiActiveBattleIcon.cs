/*
 * A turn-order icon for the battle UI that shows one unit's portrait, or a turn-end marker when
 * the unit is null, and animates it through integer states. CreateObject instantiates the prefab
 * under a parent and calls Init, which picks the child sprites for the unit, hooks up the touch
 * handlers, and hides the icon in STATE_START_WAIT. setState applies each state's visuals right
 * away and starts tweens or timers. Update polls those timers, and tween OnFinish callbacks
 * advance the state, for example from START to WAIT after 0.1s, or from DEAD through a fade-out
 * into DEAD_END. checkDead depends on the numeric order of the constants.
 */
using UnityEngine;

public class UiActiveBattleIcon : MonoBehaviour {

	/// <summary>
	/// The order of these values matters because checkDead treats every state from STATE_DEAD (8)
	/// upward as dead. That covers DEAD_END, RETREAT, RESURRECTION and DELETE, so a new live state
	/// must be numbered below 8.
	/// </summary>
	public const int STATE_NON = -1;
	public const int STATE_START_WAIT = 0;
	public const int STATE_START = 1;
	public const int STATE_MOVE = 2;
	public const int STATE_WAIT = 3;
	public const int STATE_NORMAL = 4;
	public const int STATE_ACTIVE = 5;
	public const int STATE_NON_ACTIVE = 6;
	public const int STATE_ACTION_FINISH = 7;
	public const int STATE_DEAD = 8;
	public const int STATE_DEAD_END = 9;
	public const int STATE_RETREAT = 10;
	public const int STATE_RESURRECTION = 11;
	public const int STATE_DELETE = 12;

	int state;
	UiActiveBattleWindow uiActiveBattleWindow;
	float iconStartX;
	public UnitObject unit;
	Vector2 dragPos;
	BoxCollider2D boxCollider;
	SpriteRenderer iconSprite;
	SpriteRenderer iconBgSprite;
	MyTween myTweenScale;
	MyTween myTweenColor;
	MyTween myTweenBgColor;

	/// <summary>
	/// These are size factors for the icon's place in the queue. Index 0 is full size, index 1 is
	/// 0.8, and any other index is 0.7.
	/// </summary>
	float baseScale = 1f;
	float secondScale = 0.8f;
	float thirdScale = 0.7f;
	float moveX_now;
	float moveX_befor;

	Transform icon;
	GameObject targetIconBg;
	GameObject effectSelect;
	GameObject effectDecision;
	GameObject turnEnd;

	WaitTimeObject waitTime;
	/// <summary>
	/// This is null whenever no decision effect is waiting to be hidden.
	/// </summary>
	WaitTimeObject effectDecisionWaitTime;

	void Start () {
	}

	void Update () {
		if (state == STATE_START) {
			// Entering STATE_START starts a 0.1s timer, and this moves the icon to WAIT once it
			// expires.
			if (waitTime.checkWaitTime()) {
				setState(STATE_WAIT);
			}
		}
		else if (state == STATE_ACTION_FINISH) {
		}
		else if (state == STATE_DEAD_END) {
			// This timer is polled, but nothing changes state here, so the icon stays in DEAD_END
			// until setState is called again.
			if (waitTime.checkWaitTime()) {
			}
		}
		else if (state == STATE_RETREAT) {
			if (waitTime.checkWaitTime()) {
			}
		}
		else if (state == STATE_RESURRECTION) {
			// The 0.3s timer returns the icon to WAIT while the 0.5s fade-in is still running.
			if (waitTime.checkWaitTime()) {
				setState(STATE_WAIT);
			}
		}

		// This hides the decision effect one second after decision(), whatever the current state
		// is. Nulling the timer stops further checks.
		if (effectDecisionWaitTime != null) {
			if (effectDecisionWaitTime.checkWaitTime()) {
				effectDecision.SetActive(false);
				effectDecisionWaitTime = null;
			}
		}
	}

	/// <summary>
	/// unit must be assigned before setBgIcon, because that method chooses the child objects by
	/// unit and attribute.
	/// </summary>
	void Init (UnitObject _unit) {
		unit = _unit;
		
		setLayer(transform);
		setBgIcon();
		
		boxCollider = transform.GetComponent<BoxCollider2D>();
		
		MyEventListener.Get(gameObject).onClick = OnTouch;
		MyEventListener.Get(gameObject).onUp = OnUp;
		MyEventListener.Get(gameObject).onDrag = OnDrag;
		
		// The icon stays hidden until setState(STATE_START) activates it.
		gameObject.SetActive (false);
		
		setState(STATE_START_WAIT);
	}

	public int getState () {
		return state;
	}

	/// <summary>
	/// The state is stored first. Branches with no body only record the value.
	/// </summary>
	public void setState (int _state) {
		state = _state;
		if (state == STATE_NON) {
			
		}
		else if (state == STATE_START_WAIT) {
			
		}
		else if (state == STATE_START) {
			gameObject.SetActive (true);
			// The icon pops in at 0.7 of base scale whatever its queue slot is; setMove or
			// setScale later tweens it to the slot size.
			Util.set_scale(gameObject, baseScale*0.7f, baseScale*0.7f);
			if (iconSprite != null) {
				Util.set_alpha(iconSprite, 1f);
			}

			Util.set_alpha(iconBgSprite, 1f);

			
			// A null unit means the turn-end marker, so the blank background and the turnEnd
			// sprite are shown together.
			if (unit == null) {
				icon.gameObject.SetActive (true);
				turnEnd.SetActive (true);
			}
			else if (unit.attribute == UnitObject.ATTRIBUTE_ALLY) {
				icon.gameObject.SetActive (true);
			}
			else if (unit.attribute == UnitObject.ATTRIBUTE_ENEMY) {
				icon.gameObject.SetActive (true);
			}
			waitTime = WaitTimeObject.startTime(0.1f);
		}
		else if (state == STATE_WAIT) {
			if (iconSprite != null) {
				Util.set_alpha(iconSprite, 1f);
			}
			Util.set_alpha(iconBgSprite, 1f);
		}
		else if (state == STATE_NORMAL) {
			
		}
		else if (state == STATE_ACTIVE) {
			
		}
		else if (state == STATE_NON_ACTIVE) {
			
		}
		else if (state == STATE_ACTION_FINISH) {
			
			if (unit == null) {
				icon.gameObject.SetActive (true);
				turnEnd.SetActive (true);
			}
			else if (unit.attribute == UnitObject.ATTRIBUTE_ALLY) {
				icon.gameObject.SetActive (true);
			}
			else if (unit.attribute == UnitObject.ATTRIBUTE_ENEMY) {
				icon.gameObject.SetActive (true);
			}

			if (iconSprite != null) {
				MyTween.Add(iconSprite.gameObject, 0.3f,0f, MyTween.Loop.ONCE).FadeOut(null);
			}
			// Only the background tween reports completion. Both fades last 0.3s, so actionFinish
			// runs when both are done and returns the icon to START_WAIT unless it died in the
			// meantime.
			MyTween Transform1 = MyTween.Add(iconBgSprite.gameObject, 0.3f,0f, MyTween.Loop.ONCE).FadeOut(null);
			Transform1.OnFinish = actionFinish;
		}
		else if (state == STATE_DEAD) {
			if (iconSprite != null) {
				// The icon darkens from white to black over 1s. deadFinish then fades it out over
				// 0.5s and enters DEAD_END.
				MyTween.Add(iconSprite.gameObject, 1f,0f, MyTween.Loop.ONCE).Color(new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), null);
			}
			MyTween Transform = MyTween.Add(iconBgSprite.gameObject, 1f,0f, MyTween.Loop.ONCE).Color(new Color(1f, 1f, 1f), new Color(0f, 0f, 0f), null);
			Transform.OnFinish = deadFinish;
		}
		else if (state == STATE_DEAD_END) {
			waitTime = WaitTimeObject.startTime(0.5f);
		}
		else if (state == STATE_RETREAT) {
			if (iconSprite != null) {
				MyTween.Add(iconSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeOut(null);
			}
			MyTween.Add(iconBgSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeOut(null);
			
			waitTime = WaitTimeObject.startTime(0.5f);
		}
		else if (state == STATE_RESURRECTION) {
			// Colours are reset to opaque white so the fade-in starts from a visible tint, even
			// after a death darkening.
			stopMyTween();
			iconSprite.color = new Color(1f, 1f, 1f);
			iconBgSprite.color = new Color(1f, 1f, 1f);
			MyTween.Add(iconSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeIn(null);
			MyTween.Add(iconBgSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeIn(null);
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == STATE_DELETE) {
			iconSprite.gameObject.SetActive(false);
			iconBgSprite.gameObject.SetActive(false);
		}
	}
	
	public static UiActiveBattleIcon CreateObject (GameObject _parent, UnitObject _unit, float _x, float _y, UiActiveBattleWindow _uiActiveBattleWindow) {
		
		// The icon is spawned at (_x, _y, -1) with no parent, so its local values equal those
		// coordinates. Saving and reapplying them after reparenting makes them relative to
		// _parent; for example, _x = 100 ends with localPosition.x = 100.
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/MapUI/UiActiveBattleIcon"),new Vector3(_x, _y, -1), _parent.transform.localRotation);
		Vector3 bpos = go.transform.localPosition;
		Quaternion brot = go.transform.localRotation;
		Vector3 bsc = go.transform.localScale;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = bpos;
		go.transform.localRotation = brot;
		go.transform.localScale = bsc;
		
		UiActiveBattleIcon uiActiveBattleIcon = (UiActiveBattleIcon)go.GetComponent("UiActiveBattleIcon");

		uiActiveBattleIcon.uiActiveBattleWindow = _uiActiveBattleWindow;
		// The window reference is set before Init so that drag handling has it. iconStartX is
		// recorded afterwards.
		uiActiveBattleIcon.Init (_unit);
		uiActiveBattleIcon.iconStartX = _x;
		return uiActiveBattleIcon;
	}

	/// <summary>
	/// This recurses depth-first through every descendant, but not the root, and moves each sprite
	/// to the MAP_INFO sorting layer.
	/// </summary>
	void setLayer (Transform _t) {
		
		for(int i=0;i<_t.childCount;i++) {
			Transform child = _t.GetChild(i);
			
			setLayer (child);
			
			SpriteRenderer childRenderer = (SpriteRenderer)child.GetComponent("SpriteRenderer");
			
			if (childRenderer != null) {
				childRenderer.sortingLayerName = "MAP_INFO";
			}
		}
	}
	
	// タッチの挙動
	void OnTouch(GameObject _go) {
		// Clearing dragPos makes the next drag sample the new anchor.
		dragPos = Vector2.zero;
	}
	void OnUp(GameObject _go) {
		if (unit != null) {
			// The unit's current map-chip coordinates go to the game manager. An icon with no unit
			// reports a turn-end touch instead.
			GlobalData.Get().gameManager.activeIconTouchEvent(unit.getNowMapChip().posX, unit.getNowMapChip().posY);
			dragPos = Vector2.zero;
		}
		else {
			GlobalData.Get().gameManager.turnEndIconTouchEvent();
			dragPos = Vector2.zero;
		}
	}

	//死亡してるかどうかチェック
	public bool checkDead () {
		// For example, RETREAT (10) returns true and ACTION_FINISH (7) returns false.
		if (STATE_DEAD <= state) {
			return true;
		}
		return false;
	}

	void OnDrag(GameObject _go, Vector2 _v) {
		// Vector2.zero stands for "no anchor", so a drag sample at exactly (0,0) also re-anchors.
		// Later samples more than 1 unit from the anchor open the window's side view.
		if (dragPos == Vector2.zero) {
			dragPos = _v;
		}
		else {
			if (1 < Vector2.Distance(dragPos, _v)) {
				uiActiveBattleWindow.setSideOn (true);
			}
		}
	}

	public void setX (float _x) {
		Util.set_x(gameObject, _x);
		// Both move fields are synced to the jump, so no earlier position is kept.
		moveX_now = gameObject.transform.localPosition.x;
		moveX_befor = moveX_now;
	}

	public void setMove (float _targetX, float _time, float _delay, int _index) {
		Vector3 topPos = gameObject.transform.localPosition;

		// iy is positive when the target lies to the left of the current x.
		float iy = topPos.x - _targetX;
		topPos.x = _targetX;
		MyTween myTween = MyTween.Add(gameObject, _time, _delay, MyTween.Loop.ONCE).Move(topPos, null);

		if (_index == 0) {
			myTween.Scale(new Vector3(baseScale, baseScale, 1f), null);
		}
		else if (_index == 1) {
			myTween.Scale(new Vector3(baseScale*secondScale, baseScale*secondScale, 1f), null);
		}
		else {
			myTween.Scale(new Vector3(baseScale*thirdScale, baseScale*thirdScale, 1f), null);
		}
		// This gives one full background spin per whole 40 units travelled left, with the fraction
		// dropped. For example, moving from 200 to 100 gives 100/40 = 2, so the background turns
		// 720°; moving right gives negative turns.
		int a = (int)(iy / 40);
		MyTween.Add(targetIconBg, _time,_delay, MyTween.Loop.ONCE).Rotate(a*360f);
		
		// moveFinish switches to WAIT unless the icon has died while moving.
		myTween.OnFinish = moveFinish;
		
		setState(STATE_MOVE);
	}

	void moveFinish () {
		if (checkDead() == false) {
			setState(STATE_WAIT);
		}
	}
	
	void actionFinish () {
		if (checkDead() == false) {
			setState(STATE_START_WAIT);
		}
	}
	
	/// <summary>
	/// This runs after the 1s darkening, fades out over 0.5s, and starts DEAD_END's matching 0.5s
	/// timer.
	/// </summary>
	void deadFinish () {
		if (iconSprite != null) {
			MyTween.Add(iconSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeOut(null);
		}
		MyTween.Add(iconBgSprite.gameObject, 0.5f,0f, MyTween.Loop.ONCE).FadeOut(null);
		
		setState(STATE_DEAD_END);
	}


	/// <summary>
	/// The previous background is hidden first, so calling this again switches cleanly. Friends get
	/// a gray background with blue effects, and any attribute other than ally or friend gets red.
	/// </summary>
	public void setBgIcon () {
		
		if (icon != null) {
			icon.gameObject.SetActive (false);
		}

		if (unit == null) {
			turnEnd = gameObject.transform.FindChild("AT_turnEnd").gameObject;
			iconSprite = (SpriteRenderer)turnEnd.GetComponent("SpriteRenderer");
			icon = gameObject.transform.FindChild("AT_blank");
			iconBgSprite = ((SpriteRenderer)icon.GetComponent("SpriteRenderer"));

			effectSelect = gameObject.transform.FindChild("AT_blue_select").gameObject;
			effectDecision = gameObject.transform.FindChild("AT_blue_decision").gameObject;
			targetIconBg = icon.gameObject;
			return;
		}

		Transform charaBase = gameObject.transform.FindChild("chara");
		charaBase.gameObject.SetActive (true);
		iconSprite = (SpriteRenderer)charaBase.GetComponent("SpriteRenderer");
		iconSprite.sprite = UnitMasterData.GetCharaIconSprite(unit.getInfoCharaId());

		if (unit.attribute == UnitObject.ATTRIBUTE_ALLY) {
			icon = gameObject.transform.FindChild("AT_blue");
			effectSelect = gameObject.transform.FindChild("AT_blue_select").gameObject;
			effectDecision = gameObject.transform.FindChild("AT_blue_decision").gameObject;
		}
		else if (unit.attribute == UnitObject.ATTRIBUTE_FRIEND) {
			icon = gameObject.transform.FindChild("AT_gray");
			effectSelect = gameObject.transform.FindChild("AT_blue_select").gameObject;
			effectDecision = gameObject.transform.FindChild("AT_blue_decision").gameObject;
		}
		else {
			icon = gameObject.transform.FindChild("AT_red");
			effectSelect = gameObject.transform.FindChild("AT_red_select").gameObject;
			effectDecision = gameObject.transform.FindChild("AT_red_decision").gameObject;
		}
		icon.gameObject.SetActive(true);
		iconBgSprite = (SpriteRenderer)icon.GetComponent("SpriteRenderer");
		
		targetIconBg = icon.gameObject;
	}
	
	
	/// <summary>
	/// This reloads the portrait only when the renderer exists but has lost its sprite.
	/// </summary>
	public void rsetIconSprite () {
		if ((iconSprite != null) && (iconSprite.sprite == null)) {
			iconSprite.sprite = UnitMasterData.GetCharaIconSprite(unit.getInfoCharaId());
		}
	}

	public void setTextTopTail (int _id) {
		

	}

	/// <summary>
	/// This stops and clears each stored tween that is not null.
	/// </summary>
	void stopMyTween () {
		if (myTweenScale != null) {
			myTweenScale.Stop();
			myTweenScale = null;
		}
		
		if (myTweenColor != null) {
			myTweenColor.Stop();
			myTweenColor = null;
		}
		
		if (myTweenBgColor != null) {
			myTweenBgColor.Stop();
			myTweenBgColor = null;
		}
	}

	public UnitObject getUnitObject () {
		return unit;
	}

	public void setSelect (bool _active) {
		effectSelect.SetActive(_active);
	}

	public void decision () {
		// Switching the effect off before switching it on restarts it, and each call resets the
		// one-second hide timer.
		if (effectDecision.activeSelf) {
			effectDecision.SetActive(false);
		}
		effectDecision.SetActive(true);
		effectDecisionWaitTime = WaitTimeObject.startTime(1f);
	}

	/// <summary>
	/// This is the scaling half of setMove without any movement, over 0.3s, and it also ends
	/// through moveFinish.
	/// </summary>
	public void setScale (int _scaleId) {
		MyTween myTween = MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
		if (_scaleId == 0) {
			myTween.Scale(new Vector3(baseScale, baseScale, 1f), null);
		}
		else if (_scaleId == 1) {
			myTween.Scale(new Vector3(baseScale*secondScale, baseScale*secondScale, 1f), null);
		}
		else {
			myTween.Scale(new Vector3(baseScale*thirdScale, baseScale*thirdScale, 1f), null);
		}
		myTween.OnFinish = moveFinish;
		setState(STATE_MOVE);
	}

	public JSONObject getInterruptData () {
		JSONObject s = new JSONObject();
		
		return s;
	}

	public void setInterruptData (JSONObject _s) {
		// The argument is ignored; the icon simply restarts its pop-in from STATE_START.
		setState(STATE_START);
	}


}

/*
 * Drives a panel that shows a weapon next to the item it breaks into, and asks the player to
 * confirm or cancel the break. Init must run first: it finds child objects, attaches colliders and
 * click handlers, and builds the labels; SetData then fills sprites and labels from master data.
 * Open and Close run a small state machine polled in Update, NONE to OPEN to WAIT to CLOSE and
 * back to NONE, with slide tweens and timers. Input colliders stay off while the panel slides in
 * and come on when it reaches WAIT. The exec and back buttons close the panel and report the
 * choice through the EventListner given to Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponBreakExecWindow : MonoBehaviour {

	/// <summary>
	/// Parents of the weapon and item sections; TouchIcon moves an icon back under one of these
	/// after its enlarged view.
	/// </summary>
	private GameObject weaponRoot;
	private GameObject itemRoot;

	private GameObject buttonExec;
	private GameObject buttonExecEffect;
	private GameObject buttonBack;
	private BoxCollider weaponIconCollider;
	private BoxCollider itemIconCollider;

	/// <summary>
	/// Index-parallel lists built in Init, where entry i is skill button i (0 to 3), its effect
	/// object and whether that slot holds a skill; SetColliderEnable assumes all three hold exactly
	/// four entries.
	/// </summary>
	private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
	private List<GameObject> buttonSkillEffectList = new List<GameObject>();
	private List<bool> buttonSkillFlg = new List<bool>();

	/// <summary>
	/// Keys into dicSprite; each value is set once in Init from a named child object.
	/// </summary>
	private enum SpriteIndex
	{
		WEAPON_ICON = 0,
		WEAPON_ICON_BG,
		ITEM_ICON,
		ITEM_ICON_BG,
		SCALE_UP_BG,
		SCALE_UP_FRAME,
	}
	
	/// <summary>
	/// Keys into dicText, one per label made in CreateText.
	/// </summary>
	private enum TextIndex
	{
		WEAPON_NAME = 0,
		WEAPON_TYPE,
		WEAPON_RARE,
		WEAPON_RARE_VALUE,
		WEAPON_LV_LIMIT,
		WEAPON_LV_LIMIT_VALUE,
		WEAPON_USE_NUM,
		WEAPON_USE_NUM_VALUE,
		WEAPON_ATK,
		WEAPON_ATK_VALUE,
		WEAPON_HIT,
		WEAPON_HIT_VALUE,
		WEAPON_CRT,
		WEAPON_CRT_VALUE,
		WEAPON_RANGE,
		WEAPON_RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
		WEAPON_DETAIL,
		
		ITEM_NAME,
		ITEM_TYPE,
		ITEM_RARE,
		ITEM_RARE_VALUE,
		ITEM_USE_NUM,
		ITEM_USE_VALUE_NUM,
		ITEM_DETAIL,
		
		BREAK_MESSAGE,
	}

	private Dictionary<SpriteIndex,UI2DSprite> dicSprite = new Dictionary<SpriteIndex, UI2DSprite>();
	private Dictionary<TextIndex,NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	/// <summary>
	/// OPEN and CLOSE last as long as their slide tweens and are timed by waitTime; WAIT is the
	/// only state in which the exec and back handlers act.
	/// </summary>
	private enum State
	{
		NONE = 0,
		OPEN,
		WAIT,
		CLOSE,
	}
	
	private State state;

	/// <summary>
	/// Receives the player's choice; each callback fires after Close has already been requested.
	/// </summary>
	public interface EventListner
	{
		void OnEventBreakExec();
		void OnEventBreakClose();
	}
	
	private EventListner listner;

	/// <summary>
	/// Timer replaced at the start of OPEN and CLOSE and polled by Update until it reports that the
	/// time has passed.
	/// </summary>
	private WaitTimeObject waitTime;
	
	// -----------------------------------------------
	
	private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
	/// <summary>
	/// The panel rests 700 units to the right of IN_POS while hidden and slides between these two
	/// local positions.
	/// </summary>
	private static readonly Vector3 IN_POS = Vector3.zero;
	private static readonly Vector3 WEAPON_ICON_SIZE = new Vector3(64.0f,64.0f,0.0f);
	/// <summary>
	/// In the icon's local space, a 600 by 130 box centred at x 240 spans x -60 to 540 and y -65 to
	/// 65, so a tap anywhere on the row to the right of the icon counts as a tap on the icon.
	/// </summary>
	private static readonly Vector3 ICON_COLLIDER_SIZE = new Vector3(600.0f,130.0f,0.0f);
	private static readonly Vector3 ICON_COLLIDER_CENTER = new Vector3(240.0f,0.0f,0.0f);
	/// <summary>
	/// Home positions that an icon returns to after its enlarged view, indexed by IconType: the
	/// weapon icon returns to (-238, 330) and the item icon to (-238, -190).
	/// </summary>
	private static readonly Vector3[] ICON_POS_LIST = new Vector3[]{new Vector3(-238.0f,330.0f,0.0f),new Vector3(-238.0f,-190.0f,0.0f)};

	// -----------------------------------------------

	public void Init(EventListner listner)
	{
		// Every FindChild below needs the child to exist under this exact name; if one is missing,
		// the .gameObject access throws.
		this.listner = listner;

		buttonExec = transform.FindChild("ButtonExec").gameObject;
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonBack = transform.FindChild("ButtonBack").gameObject;
		
		dicSprite[SpriteIndex.SCALE_UP_BG] = transform.FindChild("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();
		dicSprite[SpriteIndex.SCALE_UP_FRAME] = transform.FindChild("ScaleUpBgFrameSp").gameObject.GetComponent<UI2DSprite>();
		
		weaponRoot = transform.FindChild("Weapon").gameObject;
		dicSprite[SpriteIndex.WEAPON_ICON] = weaponRoot.transform.FindChild("WeaponIconSp").gameObject.GetComponent<UI2DSprite>();
		dicSprite[SpriteIndex.WEAPON_ICON_BG] = weaponRoot.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();
		
		// The colliders are added here rather than found, so calling Init a second time would add
		// another BoxCollider to each icon.
		weaponIconCollider = dicSprite[SpriteIndex.WEAPON_ICON].gameObject.AddComponent<BoxCollider>();
		weaponIconCollider.size = ICON_COLLIDER_SIZE;
		weaponIconCollider.center = ICON_COLLIDER_CENTER;
		
		itemRoot = transform.FindChild("Item").gameObject;
		dicSprite[SpriteIndex.ITEM_ICON] = itemRoot.transform.FindChild("ItemIconSp").gameObject.GetComponent<UI2DSprite>();
		dicSprite[SpriteIndex.ITEM_ICON_BG] = itemRoot.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();
		itemIconCollider = dicSprite[SpriteIndex.ITEM_ICON].gameObject.AddComponent<BoxCollider>();
		itemIconCollider.size = ICON_COLLIDER_SIZE;
		itemIconCollider.center = ICON_COLLIDER_CENTER;

		// The four skill blocks repeat the same steps in order, so list index 0 to 3 matches
		// SkillBg1Sp to SkillBg4Sp and OnTouchSkill1 to OnTouchSkill4.
		UI2DSprite sp = weaponRoot.transform.FindChild("SkillBg1Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(sp);
		buttonSkillEffectList.Add(sp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(sp.gameObject).onClick = OnTouchSkill1;

		sp = weaponRoot.transform.FindChild("SkillBg2Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(sp);
		buttonSkillEffectList.Add(sp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(sp.gameObject).onClick = OnTouchSkill2;

		sp = weaponRoot.transform.FindChild("SkillBg3Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(sp);
		buttonSkillEffectList.Add(sp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(sp.gameObject).onClick = OnTouchSkill3;

		sp = weaponRoot.transform.FindChild("SkillBg4Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(sp);
		buttonSkillEffectList.Add(sp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(sp.gameObject).onClick = OnTouchSkill4;

		// Clicks are handled by replacing onClick, so any handler set on these objects earlier is
		// dropped.
		UIEventListener.Get(buttonExec).onClick = this.OnEventExec;
		UIEventListener.Get(buttonBack).onClick = this.OnEventBack;
		UIEventListener.Get(dicSprite[SpriteIndex.WEAPON_ICON].gameObject).onClick = OnTouchWeaponIcon;
		UIEventListener.Get(dicSprite[SpriteIndex.ITEM_ICON].gameObject).onClick = OnTouchItemIcon;

		// Labels are created as children of this object; their coordinates are local to the panel.
		CreateText();
		
		// Starts off-screen with state NONE, so only Open can bring the panel in.
		transform.localPosition = OUT_POS;
		
		state = State.NONE;
	}

	/// <summary>
	/// Only the timed states need polling: OPEN moves to WAIT and CLOSE moves to NONE once waitTime
	/// has run out, while WAIT waits for a button event.
	/// </summary>
	private void Update () {
		switch( state ){
		case State.OPEN:
			// オープン待ち
			if( waitTime.checkWaitTime() ){
				SetState( State.WAIT );
			}
			break;
		case State.WAIT:
			break;
		// After CLOSE ends, the object stays active at OUT_POS in state NONE, ready for another
		// Open.
		case State.CLOSE:
			if( waitTime.checkWaitTime() ){
				SetState( State.NONE );
			}
			break;
		}
	}
	
	// ------------------------------------------------------------------
	
	private void SetState( State nextState )
	{
		// The order matters: FinishState reads the outgoing state before it is replaced, and
		// StartState reads the new one.
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Leaving OPEN is the point where input is turned back on, so no tap can land while the panel
	/// is still sliding in.
	/// </summary>
	private void FinishState(State nextState)
	{
		switch( state ){
		case State.OPEN:
			SetColliderEnable( true );
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			break;
		}
	}
	
	/// <summary>
	/// OPEN turns input off, activates the object, snaps it to OUT_POS and tweens it to IN_POS over
	/// 0.3 s with a matching 0.3 s timer. CLOSE tweens out with an ease-back-in after delay seconds
	/// and waits 0.3 + delay; with the 0.1 s delay that the button handlers set, the timer runs 0.4
	/// s.
	/// </summary>
	private void StartState()
	{
		switch( state ){
		case State.OPEN:
			SetColliderEnable( false );
			gameObject.SetActive(true);
			transform.localPosition = OUT_POS;
			MyTween.Add(gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE)
				.Move(IN_POS);
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			MyTween.Add(gameObject, 0.3f, delay, MyTween.Loop.ONCE)
				.Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			waitTime = WaitTimeObject.startTime(0.3f+delay);
			break;
		}
	}

	// ------------------------------------------------------------------

	private void CreateText()
	{
		// Clearing first lets the Add calls below succeed on a repeat call, since Dictionary.Add
		// throws on a key that is already present.
		dicText.Clear();
		
		// Each label is built the same way: text, local x and y, and a final integer passed
		// straight to CreateObject, followed by size, white text with a black outline, and a box
		// size and depth. Labels created with string.Empty are filled in by SetData.
		NGUILabel label = NGUILabel.CreateObject(gameObject, string.Empty, -190.0f, 347.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_NAME, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -236.0f, 278.0f, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_TYPE, label);

		label = NGUILabel.CreateObject(gameObject, "スキル", -180.0f, 314.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_RARE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, 314.0f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_RARE_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 120.0f, 347.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_LV_LIMIT, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, 230.0f, 347.0f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(24);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_LV_LIMIT_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "耐久度", -180.0f, 288.0f, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_USE_NUM, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, 288.0f, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_USE_NUM_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "攻撃", 20.0f, 314.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_ATK, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 135.0f, 314.0f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_ATK_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "命中", 20.0f, 288.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_HIT, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 135.0f, 288.0f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(20);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_HIT_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "会心", 155.0f, 314.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_CRT, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 265.0f, 314.0f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_CRT_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "範囲", 155.0f, 288.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_RANGE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 265.0f, 288.0f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_RANGE_VALUE, label);

		// The skill name labels use depth 130, above the depth-110 stat labels, and are laid out
		// as a 2 by 2 grid at x ±140 and y 183 and 122.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -140.0f, 183.0f, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_1, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 140.0f, 183.0f, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_2, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -140.0f, 122.0f, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_3, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 140.0f, 122.0f, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_4, label);

		// The weapon description uses a 540 by 130 box for multi-line text.
		label = NGUILabel.CreateObject(gameObject, string.Empty, -270.0f, 62.0f, 0);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(540);
		label.setHeight(130);
		label.setDepth(120);
		dicText.Add(TextIndex.WEAPON_DETAIL, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -190.0f, -172.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_NAME, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -236.0f, -242.0f, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_TYPE, label);

		label = NGUILabel.CreateObject(gameObject, "レアリティ", -180.0f, -206.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_RARE, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, -206.0f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_RARE_VALUE, label);

		label = NGUILabel.CreateObject(gameObject, "使用回数", -180.0f, -230.0f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_USE_NUM, label);
		
		label = NGUILabel.CreateObject(gameObject, string.Empty, -60.0f, -230.0f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ITEM_USE_VALUE_NUM, label);

		label = NGUILabel.CreateObject(gameObject, string.Empty, 30.0f, -200.0f, 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(40);
		label.setDepth(130);
		dicText.Add(TextIndex.ITEM_DETAIL, label);

		// The confirmation line is created with fixed text and is never changed by SetData.
		label = NGUILabel.CreateObject(gameObject, "武器を分解しますか？", 0.0f, -300.0f, 5);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.BREAK_MESSAGE, label);
	}

	/// <summary>
	/// Skill button colliders are enabled only when enable is true and that slot holds a skill. For
	/// example, with skills in slots 0 and 1, enabling turns on only buttons 0 and 1.
	/// </summary>
	private void SetColliderEnable( bool enable )
	{
		dicSprite[SpriteIndex.WEAPON_ICON].gameObject.collider.enabled = enable;
		dicSprite[SpriteIndex.ITEM_ICON].gameObject.collider.enabled = enable;
		for( int i = 0; i < 4; i++ ){
			buttonSkillList[i].gameObject.collider.enabled = (enable&&buttonSkillFlg[i]);
		}
		buttonExec.collider.enabled = enable;
		buttonBack.collider.enabled = enable;
	}
	
	// ------------------------------------------------------------------

	private enum IconType
	{
		/// <summary>
		/// The numeric values match the order of ICON_POS_LIST, which TouchIcon indexes with them.
		/// </summary>
		WEAPON = 0,
		ITEM,
	}

	/// <summary>
	/// One flag shared by both icons, so while one icon is enlarged, the next tap on it shrinks it
	/// back.
	/// </summary>
	private bool scaleUpViewFlg = false;
	
	/// <summary>
	/// Toggles an enlarged view of the weapon or item icon. On the way up, the icon is moved under
	/// the panel root at its centre, scaled to 4 and faded in along with the background and frame,
	/// and its collider grows to screen size. On the way back, it returns to its section and home
	/// position, and the background and frame fade out.
	/// </summary>
	private void TouchIcon( IconType iconType )
	{
		// All input is turned off during the tween; in each branch, an OnFinish callback turns
		// back on only what should respond next.
		SetColliderEnable( false );
		
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		
		scaleUpViewFlg = !scaleUpViewFlg;
		
		// For example, IconType.ITEM (1) gives (-238, -190).
		Vector3 toPos = ICON_POS_LIST[(int)iconType];
		UI2DSprite iconSp;
		Transform iconParentTransform;
		BoxCollider iconCollider;
		if( iconType == IconType.WEAPON ){
			iconSp = dicSprite[SpriteIndex.WEAPON_ICON];
			iconParentTransform = weaponRoot.transform;
			iconCollider = weaponIconCollider;
			// The enlarged background copies the chosen icon's own background sprite, so it
			// matches whichever icon is shown.
			dicSprite[SpriteIndex.SCALE_UP_BG].sprite2D = dicSprite[SpriteIndex.WEAPON_ICON_BG].sprite2D;
		}else{
			iconSp = dicSprite[SpriteIndex.ITEM_ICON];
			iconParentTransform = itemRoot.transform;
			iconCollider = itemIconCollider;
			dicSprite[SpriteIndex.SCALE_UP_BG].sprite2D = dicSprite[SpriteIndex.ITEM_ICON_BG].sprite2D;
		}

		if( scaleUpViewFlg ){
			// Reparenting to the panel root lets the enlarged icon sit at the panel centre outside
			// its section's layout.
			iconSp.transform.parent = transform;
			iconSp.transform.localPosition = Vector3.zero;
			MyTween tween = MyTween.Add(iconSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
			tween.Scale(Vector3.one*4.0f);
			tween.FadeUIWidget(0.0f,1.0f);
			// Only the enlarged icon's collider comes back on, so the next tap can only shrink the
			// icon.
			tween.OnFinish += ()=>{
				iconSp.gameObject.collider.enabled = true;
			};
			tween = MyTween.Add(dicSprite[SpriteIndex.SCALE_UP_BG].gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
			tween.FadeUIWidget(0.0f,1.0f);
			tween = MyTween.Add(dicSprite[SpriteIndex.SCALE_UP_FRAME].gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
			tween.FadeUIWidget(0.0f,1.0f);
			// A screen-sized collider centred on the icon catches a tap anywhere and routes it to
			// this same icon handler. It is set in the icon's local space, so the icon's scale
			// also applies to it.
			iconCollider.size = new Vector3(GlobalData.Get().screenWidth,GlobalData.Get().screenHeight,0.0f);
			iconCollider.center = Vector3.zero;
		}else{
			iconSp.transform.parent = iconParentTransform.transform;
			MyTween tween = MyTween.Add(iconSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
			tween.Scale(Vector3.one);
			tween.Move(toPos);
			// Input for the whole panel returns only when the shrink tween ends, and the collider
			// is then restored to the row-shaped box from Init.
			tween.OnFinish += ()=>{
				SetColliderEnable( true );
				iconCollider.size = ICON_COLLIDER_SIZE;
				iconCollider.center = ICON_COLLIDER_CENTER;
			};
			// The background and frame fade out in 0.2 s, faster than the 0.3 s shrink.
			tween = MyTween.Add(dicSprite[SpriteIndex.SCALE_UP_BG].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
			tween.FadeUIWidget(0.0f);
			tween = MyTween.Add(dicSprite[SpriteIndex.SCALE_UP_FRAME].gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
			tween.FadeUIWidget(0.0f);
		}
	}
	
	/// <summary>
	/// This panel is deactivated while the skill detail window is open, which stops its Update and
	/// input. The onFinish handler reactivates it when that window ends; state stays unchanged
	/// throughout.
	/// </summary>
	private void OpenSkillDetailWindow( int skillId)
	{
		SkillDetailWindow skillDetailWindow = SkillDetailWindow.CreateObject( true );
		skillDetailWindow.SetData(SkillMasterData.Get(skillId), -1);
		skillDetailWindow.SetStart();
		
		skillDetailWindow.onFinish += ()=>{
			gameObject.SetActive(true);
		};
		gameObject.SetActive(false);
	}

	private WeaponMasterData.Data mstWeaponData;
	private ItemMasterData.Data mstItemData;

	public void SetData( WeaponMasterData.Data mstWeaponData, int useCnt )
	{
		this.mstWeaponData = mstWeaponData;
		// The item shown is looked up from the weapon's breakItemId, and the Item block below
		// reads its fields directly.
		this.mstItemData = ItemMasterData.Get(mstWeaponData.breakItemId);

		// ----------------------------------------

		// Weapon
		{
			// アイコン
			dicSprite[SpriteIndex.WEAPON_ICON].sprite2D = WeaponMasterData.GetIconSprite(mstWeaponData.weaponType, mstWeaponData.imageId);
			// アイコンBG
			dicSprite[SpriteIndex.WEAPON_ICON_BG].sprite2D = WeaponMasterData.GetIconBgSprite(mstWeaponData);

			// 名前
			dicText[TextIndex.WEAPON_NAME].setText(mstWeaponData.name);
			// 種類
			dicText[TextIndex.WEAPON_TYPE].setText(DefineData.WEAPN_TYPE_NAMES[mstWeaponData.weaponType]);
			// レア
			dicText[TextIndex.WEAPON_RARE_VALUE].setText(ItemMasterData.getSkillString(mstWeaponData));
			// 装備Lv
			dicText[TextIndex.WEAPON_LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(mstWeaponData.equipLv));
			// 詳細
			dicText[TextIndex.WEAPON_DETAIL].setText(mstWeaponData.info);

			// 武器耐久
			if( mstWeaponData.maxUseCounter == -1 ){
				// A maxUseCounter of -1 shows the infinity sign. Otherwise, a useCnt of -1 shows a
				// full counter, so max 10 gives "10/10", and any other useCnt shows it against the
				// max, so 3 gives "3/10".
				dicText[TextIndex.WEAPON_USE_NUM_VALUE].setText("∞");
			}else{
				if( useCnt == -1 ){
					dicText[TextIndex.WEAPON_USE_NUM_VALUE].setText(""+mstWeaponData.maxUseCounter+"/"+mstWeaponData.maxUseCounter);
				}else{
					dicText[TextIndex.WEAPON_USE_NUM_VALUE].setText(""+useCnt+"/"+mstWeaponData.maxUseCounter);
				}
			}

			// Weapons with the heal effect type relabel the attack stat; the value shown below is
			// still the attack field.
			if( mstWeaponData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL ){
				dicText[TextIndex.WEAPON_ATK].setText("回復");
			}else{
				dicText[TextIndex.WEAPON_ATK].setText("攻撃");
			}

			// 攻撃
			dicText[TextIndex.WEAPON_ATK_VALUE].setText(mstWeaponData.attack.ToString());
			// 命中
			dicText[TextIndex.WEAPON_HIT_VALUE].setText(mstWeaponData.hitAttack.ToString());
			// 会心
			dicText[TextIndex.WEAPON_CRT_VALUE].setText(mstWeaponData.spHit.ToString());
			// 範囲
			if( mstWeaponData.rangeMin == mstWeaponData.rangeMax ){
				// Equal ends show one number, so min 2 and max 2 give "2"; otherwise both ends are
				// joined, so min 1 and max 3 give "1 ～ 3".
				dicText[TextIndex.WEAPON_RANGE_VALUE].setText(""+mstWeaponData.rangeMin);
			}else{
				dicText[TextIndex.WEAPON_RANGE_VALUE].setText(""+mstWeaponData.rangeMin+" ～ "+mstWeaponData.rangeMax);
			}
		}
		
		// ----------------------------------------

		// スキル
		{
			// A skill id above 0 marks the slot as filled. The flag is kept for SetColliderEnable,
			// and the collider is set at once whatever the current state; an empty slot gets a
			// blank name and no collider.
			buttonSkillFlg[0] = (mstWeaponData.skillId_1 > 0);
			buttonSkillList[0].gameObject.collider.enabled = buttonSkillFlg[0];
			if( mstWeaponData.skillId_1 > 0 ){
				SkillMasterData.Data skillMstData = SkillMasterData.Get(mstWeaponData.skillId_1);
				dicText[TextIndex.SKILL_NAME_1].setText(skillMstData.name);
			}else{
				dicText[TextIndex.SKILL_NAME_1].setText(string.Empty);
			}
			buttonSkillFlg[1] = (mstWeaponData.skillId_2 > 0);
			buttonSkillList[1].gameObject.collider.enabled = buttonSkillFlg[1];
			if( mstWeaponData.skillId_2 > 0 ){
				SkillMasterData.Data skillMstData = SkillMasterData.Get(mstWeaponData.skillId_2);
				dicText[TextIndex.SKILL_NAME_2].setText(skillMstData.name);
			}else{
				dicText[TextIndex.SKILL_NAME_2].setText(string.Empty);
			}
			buttonSkillFlg[2] = (mstWeaponData.skillId_3 > 0);
			buttonSkillList[2].gameObject.collider.enabled = buttonSkillFlg[2];
			if( mstWeaponData.skillId_3 > 0 ){
				SkillMasterData.Data skillMstData = SkillMasterData.Get(mstWeaponData.skillId_3);
				dicText[TextIndex.SKILL_NAME_3].setText(skillMstData.name);
			}else{
				dicText[TextIndex.SKILL_NAME_3].setText(string.Empty);
			}
			buttonSkillFlg[3] = (mstWeaponData.skillId_4 > 0);
			buttonSkillList[3].gameObject.collider.enabled = buttonSkillFlg[3];
			if( mstWeaponData.skillId_4 > 0 ){
				SkillMasterData.Data skillMstData = SkillMasterData.Get(mstWeaponData.skillId_4);
				dicText[TextIndex.SKILL_NAME_4].setText(skillMstData.name);
			}else{
				dicText[TextIndex.SKILL_NAME_4].setText(string.Empty);
			}
		}

		// ----------------------------------------

		// Item
		{
			// アイコン
			dicSprite[SpriteIndex.ITEM_ICON].sprite2D = ItemMasterData.GetIconSprite(mstItemData.imageId);
			// アイコンBG
			dicSprite[SpriteIndex.ITEM_ICON_BG].sprite2D = ItemMasterData.GetIconBgSprite(mstItemData);

			// 名前
			dicText[TextIndex.ITEM_NAME].setText(mstItemData.name);
			// 種類
			dicText[TextIndex.ITEM_TYPE].setText(DefineData.ITEM_TYPE_NAMES[mstItemData.resultType]);
			// レアリティ
			dicText[TextIndex.ITEM_RARE_VALUE].setText(ItemMasterData.getReaeString(mstItemData.rare));

			// 使用回数
			if( mstItemData.maxUseCounter == -1 ){
				// The item counter has no current-use input here, so a finite counter always shows
				// full, as in "5/5".
				dicText[TextIndex.ITEM_USE_VALUE_NUM].setText("∞");
			}else{
				dicText[TextIndex.ITEM_USE_VALUE_NUM].setText(""+mstItemData.maxUseCounter+"/"+mstItemData.maxUseCounter);
			}

			// 詳細
			dicText[TextIndex.ITEM_DETAIL].setText(mstItemData.info);
		}
	}
	
	public void Open()
	{
		// Calls made outside state NONE are ignored, so Open cannot restart a panel that is
		// already open or closing.
		if( state == State.NONE ){
			SetState( State.OPEN );
		}
	}

	/// <summary>
	/// Start delay for the close tween and its timer; the exec and back handlers set it to 0.1
	/// before calling Close, and it is 0 until one of them runs.
	/// </summary>
	private float delay;

	/// <summary>
	/// Closing happens only from WAIT, so it cannot interrupt the slide-in.
	/// </summary>
	public void Close()
	{
		if( state == State.WAIT ){
			SetState( State.CLOSE );
		}
	}
	
	// ===================================================================
	
	private void OnEventExec(GameObject go)
	{
		// The WAIT check also rejects a second tap, because Close moves the state to CLOSE before
		// this handler can run again.
		if( state == State.WAIT ){
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}
			buttonExecEffect.SetActive(true);
			// The effect is shown for 0.5 s and then turned off by a coroutine on this component.
			StartCoroutine( Util.DelaySetActive(buttonExecEffect, false, 0.5f) );
			delay = 0.1f;
			// The close is requested before the listener is told, so any listener code that checks
			// this panel will find it already closing.
			Close();
			listner.OnEventBreakExec();
		}
	}
	
	private void OnEventBack(GameObject go)
	{
		// Same flow as the exec handler but with the cancel sound and no button effect, and it
		// reports OnEventBreakClose.
		if( state == State.WAIT ){
			if( GlobalData.Get().soundManager != null ){
				GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
			}
			delay = 0.1f;
			Close();
			listner.OnEventBreakClose();
		}
	}
	
	/// <summary>
	/// Both icon handlers ignore state and rely on collider enabling to block taps outside WAIT.
	/// </summary>
	private void OnTouchWeaponIcon(GameObject go)
	{
		TouchIcon( IconType.WEAPON );
	}
	
	private void OnTouchItemIcon(GameObject go)
	{
		TouchIcon( IconType.ITEM );
	}
	
	/// <summary>
	/// These pass the skill id from the data given to SetData, so a skill button works only after
	/// SetData has run.
	/// </summary>
	private void OnTouchSkill1(GameObject go)
	{
		OpenSkillDetailWindow( mstWeaponData.skillId_1 );
	}
	
	private void OnTouchSkill2(GameObject go)
	{
		OpenSkillDetailWindow( mstWeaponData.skillId_2 );
	}
	
	private void OnTouchSkill3(GameObject go)
	{
		OpenSkillDetailWindow( mstWeaponData.skillId_3 );
	}

	private void OnTouchSkill4(GameObject go)
	{
		OpenSkillDetailWindow( mstWeaponData.skillId_4 );
	}
}

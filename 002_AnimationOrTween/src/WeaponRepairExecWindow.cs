/*
 * Drives a weapon repair confirmation window: Init finds child widgets, wires click handlers and
 * builds the text labels, SetData fills them from a weapon's master data and works out the repair
 * cost, and Open and Close run a small state machine. Update walks that machine from NONE through
 * OPEN, WAIT and CLOSE back to NONE. Each move waits for a 0.3-second slide between an off-screen
 * and an on-screen position. Input is accepted only in WAIT, and the chosen action is passed to
 * the EventListner given to Init. Tapping the weapon icon toggles an enlarged view of it, and
 * tapping a skill hides this window behind a skill detail window. Init must run before SetData,
 * and SetData before Open, because SetData indexes the four skill entries Init adds and the button
 * colliders read the flag SetData sets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A MonoBehaviour that expects child objects named ButtonExec, ButtonBack, Icons, IconBgSp,
/// ScaleUpBgSp, ScaleUpBgFrameSp and SkillBg1Sp to SkillBg4Sp under its own transform.
/// </summary>
public class WeaponRepairExecWindow : MonoBehaviour
{
	/// <summary>
	/// Callback target supplied to Init. Exactly one of its two methods is called per accepted
	/// button press, after the close slide has already started.
	/// </summary>
	public interface EventListner
	{
		/// <summary>
		/// Called when the exec button is pressed in WAIT. The flag is true when the silver on hand
		/// is below the repair cost.
		/// </summary>
		void OnEventRepaierExec(bool useGoldFlg);
		/// <summary>
		/// Called when the back button is pressed in WAIT.
		/// </summary>
		void OnEventRepaierClose();
	}
	
	private UI2DSprite weaponIconSp;
	private UI2DSprite iconBgSp;
	private GameObject iconObj;
	private BoxCollider iconCollider;
	private UI2DSprite buttonExec;
	private UI2DSprite buttonExecLabel;
	private GameObject buttonExecEffect;
	private GameObject buttonBack;
	private UI2DSprite scaleUpBgSp;
	private UI2DSprite scaleUpBgFrameSp;
	/// <summary>
	/// These three lists run in parallel and are indexed 0 to 3 for skill slots 1 to 4, filled in
	/// that order by Init.
	/// </summary>
	private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
	private List<GameObject> buttonSkillEffectList = new List<GameObject>();
	private List<bool> buttonSkillFlg = new List<bool>();
	
	/// <summary>
	/// Holds one label per TextIndex value, created once in CreateText. SetData reads them with the
	/// indexer, so every key it uses must have been added there.
	/// </summary>
	private Dictionary<WeaponRepairExecWindow.TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	/// <summary>
	/// The window rests 700 units to the right while hidden and slides to the local origin when
	/// shown.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
	private static readonly Vector3 IN_POS = Vector3.zero;
	
	private enum TextIndex
	{
		WEAPON_NAME,
		WEAPON_TYPE,
		RARE,
		RARE_VALUE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		USE_NUM,
		USE_NUM_VALUE,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRT,
		CRT_VALUE,
		RANGE,
		RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
		HAS_SIRVER,
		REPAIR_VALUE,
		REPAIR_MESSAGE,
	};
	
	/// <summary>
	/// Runs in the cycle NONE, OPEN, WAIT, CLOSE and back to NONE. OPEN and CLOSE last only as long
	/// as their slide tween.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE,
	}
	
	/// <summary>
	/// The icon's local position inside the Icons group, used as the tween target when the enlarged
	/// view is dismissed.
	/// </summary>
	private static readonly Vector3 WEAPON_ICON_SIZE = new Vector3(64.0f, 64.0f, 0.0f);
	private static readonly Vector3 WEAPON_ICON_POS = new Vector3(-238.0f, 170.0f, 0.0f);
	
	private State state;
	
	private EventListner listner;
	/// <summary>
	/// Timer started together with each slide tween. Update polls it to know when the tween has
	/// ended.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// True when a repair is possible. It gates the exec button's collider every time colliders are
	/// re-enabled.
	/// </summary>
	private bool execFlg;
	private WeaponMasterData.Data mstData;
	
	/// <summary>
	/// Extra seconds before the close slide starts. It keeps its last value and starts at 0, so a
	/// Close from outside before any button press slides out at once.
	/// </summary>
	private float delay;
	
	/// <summary>
	/// True while the weapon icon is shown enlarged. Each icon tap flips it.
	/// </summary>
	private bool scaleUpViewFlg;
	
	/// <summary>
	/// Set by SetData when the cost exceeds the silver on hand. It is passed unchanged to
	/// OnEventRepaierExec.
	/// </summary>
	private bool useGoldFlg;
	
	/// <summary>
	/// Must be called once before SetData or Open. It leaves the window off-screen in NONE.
	/// </summary>
	public void Init(EventListner listner)
	{
		this.listner = listner;
		Transform windowTransform = this.transform;
		buttonExec = windowTransform.FindChild("ButtonExec").gameObject.GetComponent<UI2DSprite>();
		buttonBack = windowTransform.FindChild("ButtonBack").gameObject;
		buttonExecLabel = buttonExec.transform.FindChild("LabelSp").gameObject.GetComponent<UI2DSprite>();
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		iconObj = this.transform.FindChild("Icons").gameObject;
		iconBgSp = this.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();
		Transform icon = iconObj.transform;
		weaponIconSp = icon.FindChild("WeaponIconSp").gameObject.GetComponent<UI2DSprite>();
		// The collider is added here rather than found, so the icon's tap area can be resized
		// later for the enlarged view.
		iconCollider = weaponIconSp.gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3(600.0f, 130.0f, 0.0f);
		// The collider center is in the icon's local space. Offsetting it by minus the icon's x
		// moves the 600x130 strip away from the icon onto the Icons group's horizontal origin. For
		// example, an icon at x = -238 gets a center of 238.
		iconCollider.center = new Vector3(-weaponIconSp.transform.localPosition.x, 0.0f, 0.0f);
		scaleUpBgSp = this.transform.FindChild("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();
		scaleUpBgFrameSp = this.transform.FindChild("ScaleUpBgFrameSp").gameObject.GetComponent<UI2DSprite>();
		
		// The four skill blocks below must be added in slot order, because SetData and the
		// zoom-out handler address them by index 0 to 3.
		UI2DSprite button = this.transform.FindChild("SkillBg1Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(button);
		buttonSkillEffectList.Add(button.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(button.gameObject).onClick = OnTouchSkill1;
		
		button = this.transform.FindChild("SkillBg2Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(button);
		buttonSkillEffectList.Add(button.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(button.gameObject).onClick = OnTouchSkill2;
		
		button = this.transform.FindChild("SkillBg3Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(button);
		buttonSkillEffectList.Add(button.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(button.gameObject).onClick = OnTouchSkill3;
		
		button = this.transform.FindChild("SkillBg4Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(button);
		buttonSkillEffectList.Add(button.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(button.gameObject).onClick = OnTouchSkill4;
		
		
		UIEventListener.Get(buttonExec.gameObject).onClick = OnEventExec;
		UIEventListener.Get(buttonBack).onClick = OnEventBack;
		UIEventListener.Get(weaponIconSp.gameObject).onClick = OnTouchWeaponIcon;
		
		CreateText();
		
		// Starts hidden off to the right so that the first Open slides in from there.
		this.transform.localPosition = WeaponRepairExecWindow.OUT_POS;
		state = State.NONE;
	}
	
	/// <summary>
	/// Only OPEN and CLOSE advance on their own. WAIT leaves only through Close, and NONE leaves
	/// only through Open.
	/// </summary>
	void Update ()
	{
		if (state == State.OPEN)
		{
			// The timer length matches the 0.3-second slide, so WAIT begins as the window comes to
			// rest.
			if (waitTime.checkWaitTime())
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// NONE does not deactivate the object. The window simply stays parked at OUT_POS until
			// the next Open.
			if (waitTime.checkWaitTime())
			{
				SetState(State.NONE);
			}
		}
	}
	
	/// <summary>
	/// The order is fixed: clean up the old state while it is still current, switch, then run entry
	/// work for the new state.
	/// </summary>
	private void SetState(State nextState)
	{
		this.FinishState(nextState);
		state = nextState;
		this.StartState();
	}

	private void FinishState(State nextState)
	{
		if (state == State.OPEN)
		{
			// Buttons are switched off on entering OPEN and come back only here, so no tap is
			// taken during the slide-in.
			this.SetColliderEnable(true);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
		}
	}

	private void StartState()
	{
		if (state == State.OPEN)
		{
			// Disables the icon, exec and back colliders. The exec collider stays off later too
			// unless execFlg is set.
			this.SetColliderEnable(false);
			this.gameObject.SetActive(true);
			this.transform.localPosition = WeaponRepairExecWindow.OUT_POS;
			
			// The window is re-placed at OUT_POS before tweening, so the slide always starts from
			// the right even if the last close was cut short.
			MyTween tween = MyTween.Add(this.gameObject, 0.3f);
			tween.Move(WeaponRepairExecWindow.IN_POS);
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// The close tween is delayed by the current delay value and uses a back-in ease.
			MyTween tween = MyTween.Add(this.gameObject, 0.3f, delay);
			tween.Move(WeaponRepairExecWindow.OUT_POS, MyTween.EaseBackIn);
			
			// The wait covers both the delay and the 0.3-second tween. With delay = 0.1 this is
			// 0.4 seconds before NONE.
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
	}
	
	/// <summary>
	/// Builds every label that SetData fills. Some have fixed captions and the rest start empty.
	/// </summary>
	private void CreateText()
	{
		// Clearing first keeps the Add calls below from throwing on duplicate keys if this runs
		// again.
		dicText.Clear();
		NGUILabel label;
		
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -190, 187, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_NAME, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -236, 118, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.WEAPON_TYPE, label);

		label = NGUILabel.CreateObject(this.gameObject, "スキル", -180, 154, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RARE, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -60, 154, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RARE_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 120, 187, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 230, 187, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(24);
		label.setDepth(110);
		dicText.Add(TextIndex.LV_LIMIT_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, "耐久度", -180, 128, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.USE_NUM, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -60, 128, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.USE_NUM_VALUE, label);
		
		label = NGUILabel.CreateObject(this.gameObject, "攻撃", 20, 154, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ATK, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 135, 154, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.ATK_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, "命中", 20, 128, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.HIT, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 135, 128, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(20);
		label.setDepth(110);
		dicText.Add(TextIndex.HIT_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, "会心", 155, 154, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.CRT, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 265, 154, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.CRT_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, "範囲", 155, 128, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RANGE, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 265, 128, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.setDepth(110);
		dicText.Add(TextIndex.RANGE_VALUE, label);
		
		// The four skill-name labels sit in a 2x2 grid at x ±140 and y 23 / -42. They use depth
		// 130 rather than 110, which places them over the skill button backgrounds.
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -140, 23, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_1, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 140, 23, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_2, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, -140, -42, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_3, label);
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 140, -42, 5);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		label.setDepth(130);
		dicText.Add(TextIndex.SKILL_NAME_4, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, 238, 5);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.HAS_SIRVER, label);
		
		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, -130, 5);
		label.setFontSize(30);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight(40);
		label.setDepth(110);
		dicText.Add(TextIndex.REPAIR_VALUE, label);

		label = NGUILabel.CreateObject(this.gameObject, string.Empty, 0, -180, 5);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight(50);
		label.setDepth(110);
		dicText.Add(TextIndex.REPAIR_MESSAGE, label);
	}
	
	/// <summary>
	/// Applies to the icon, exec and back colliders only. The skill button colliders are set
	/// separately from buttonSkillFlg.
	/// </summary>
	private void SetColliderEnable(bool enable)
	{
		this.weaponIconSp.collider.enabled = enable;
		// The exec button is enabled only when both enable and execFlg are true, so the button
		// stays dead when no repair is needed.
		this.buttonExec.gameObject.collider.enabled = (enable && execFlg);
		this.buttonBack.collider.enabled = enable;
	}
	
	/// <summary>
	/// Fills every label and flag for one weapon. A useCnt of -1 is treated as full durability.
	/// </summary>
	public void SetData(WeaponMasterData.Data mstData, int useCnt)
	{
		this.mstData = mstData;
		weaponIconSp.sprite2D = WeaponMasterData.GetIconSprite(mstData.weaponType, mstData.imageId);
		
		// The same background sprite goes to the small icon and to the enlarged-view backdrop so
		// that the two match.
		Sprite sp = WeaponMasterData.GetIconBgSprite(mstData);
		iconBgSp.sprite2D = sp;
		scaleUpBgSp.sprite2D = sp;
		
		dicText[TextIndex.WEAPON_NAME].setText(mstData.name);
		dicText[TextIndex.WEAPON_TYPE].setText(DefineData.WEAPN_TYPE_NAMES[mstData.weaponType]);
		dicText[TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(mstData));
		dicText[TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(mstData.equipLv));
		
				
		// A maxUseCounter of -1 shows the infinity sign. Otherwise a useCnt of -1 shows max/max,
		// for example 30/30, and any other useCnt shows useCnt/max, for example 12/30.
		if (mstData.maxUseCounter == -1)
		{
			this.dicText[TextIndex.USE_NUM_VALUE].setText("∞");
		}
		else if (useCnt == -1)
		{
			this.dicText[TextIndex.USE_NUM_VALUE].setText(mstData.maxUseCounter + "/" + mstData.maxUseCounter);
		}
		else
		{
			this.dicText[TextIndex.USE_NUM_VALUE].setText(useCnt + "/" + mstData.maxUseCounter);
		}
		
		// Heal-type weapons reuse the attack row with a different caption.
		if (mstData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
		{
			dicText[TextIndex.ATK].setText("回復");
		}
		else
		{
			dicText[TextIndex.ATK].setText("攻撃");
		}
		dicText[TextIndex.ATK_VALUE].setText(mstData.attack.ToString());
		
		dicText[TextIndex.HIT_VALUE].setText(mstData.hitAttack.ToString());
		dicText[TextIndex.CRT_VALUE].setText(mstData.spHit.ToString());
		// Equal bounds show one number, for example 2. Different bounds show a span such as "1 ～
		// 3".
		if (mstData.rangeMin == mstData.rangeMax)
		{
			dicText[TextIndex.RANGE_VALUE].setText(mstData.rangeMin.ToString());
		}
		else
		{
			dicText[TextIndex.RANGE_VALUE].setText(mstData.rangeMin + " ～ " + mstData.rangeMax);
		}
		
		// Each slot's flag and collider follow whether its skill id is positive. Empty slots get
		// blank text and cannot be tapped. The flag is kept so the zoom-out handler can restore
		// the colliders.
		this.buttonSkillFlg[0] = (mstData.skillId_1 > 0);
		this.buttonSkillList[0].gameObject.collider.enabled = this.buttonSkillFlg[0];
		if (mstData.skillId_1 > 0)
		{
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_1);
			dicText[TextIndex.SKILL_NAME_1].setText(skillMstData.name);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_1].setText(string.Empty);
		}
		
		this.buttonSkillFlg[1] = (mstData.skillId_2 > 0);
		this.buttonSkillList[1].gameObject.collider.enabled = this.buttonSkillFlg[1];
		if (mstData.skillId_2 > 0)
		{
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_2);
			dicText[TextIndex.SKILL_NAME_2].setText(skillMstData.name);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_2].setText(string.Empty);
		}
		
		this.buttonSkillFlg[2] = (mstData.skillId_3 > 0);
		this.buttonSkillList[2].gameObject.collider.enabled = this.buttonSkillFlg[2];
		if (mstData.skillId_3 > 0)
		{
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_3);
			dicText[TextIndex.SKILL_NAME_3].setText(skillMstData.name);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_3].setText(string.Empty);
		}
		
		this.buttonSkillFlg[3] = (mstData.skillId_4 > 0);
		this.buttonSkillList[3].gameObject.collider.enabled = this.buttonSkillFlg[3];
		if (mstData.skillId_4 > 0)
		{
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_4);
			dicText[TextIndex.SKILL_NAME_4].setText(skillMstData.name);
		}
		else
		{
			dicText[TextIndex.SKILL_NAME_4].setText(string.Empty);
		}
		
		int hasGold = UserLegionData.Get().getMoneyHand();
		// Converting -1 to the maximum makes the cost below come out to zero and selects the
		// no-repair branch.
		if (useCnt == -1)
		{
			useCnt = mstData.maxUseCounter;
		}
		// The cost is the per-point repair price times the missing durability. For example, repair
		// = 10, max = 30 and useCnt = 12 give 10 × 18 = 180.
		int needMoney = mstData.repair * (mstData.maxUseCounter - useCnt);
		// With 200 silver on hand and a cost of 180, goldFlg is true. With 100 silver it is false,
		// yet the repair is still offered, through the useGoldFlg branch.
		bool goldFlg = (hasGold >= needMoney);
		dicText[TextIndex.HAS_SIRVER].setText("所持銀貨：" + hasGold + "枚");

		// A full weapon shows a yellow message, clears the cost text and disables the repair.
		if (useCnt == mstData.maxUseCounter)
		{
			dicText[TextIndex.REPAIR_VALUE].setText(string.Empty);
			dicText[TextIndex.REPAIR_MESSAGE].setText("修理の必要がありません");
			dicText[TextIndex.REPAIR_MESSAGE].setFontColor(Color.yellow);
			execFlg = false;
			useGoldFlg = false;
		}
		else if (goldFlg)
		{
			dicText[TextIndex.REPAIR_VALUE].setText("修理費　銀貨" + needMoney + "枚");
			dicText[TextIndex.REPAIR_MESSAGE].setText("修理しますか？");
			execFlg = true;
			useGoldFlg = false;
		}
		else
		{
			// Not enough silver still allows the repair. It only sets useGoldFlg so the listener
			// can handle payment differently.
			dicText[TextIndex.REPAIR_VALUE].setText("修理費　銀貨" + needMoney + "枚");
			dicText[TextIndex.REPAIR_MESSAGE].setText("修理しますか？");
			execFlg = true;
			useGoldFlg = true;
		}
		
		if (execFlg)
		{
			buttonExec.color = Color.white;
			buttonExecLabel.color = Color.white;
		}
		else
		{
			buttonExec.color = Color.gray;
			buttonExecLabel.color = Color.gray;
			// The collider is disabled here directly as well, because SetColliderEnable will not
			// turn it back on while execFlg is false.
			buttonExec.gameObject.collider.enabled = false;
		}
	}
	
	/// <summary>
	/// Ignored unless the window is fully closed in NONE, so repeated calls during a slide do
	/// nothing.
	/// </summary>
	public void Open()
	{
		if (state == State.NONE)
		{
			this.SetState(State.OPEN);
		}
	}
	
	/// <summary>
	/// Ignored unless the window is idle in WAIT, so it cannot interrupt the slide-in or start a
	/// second close.
	/// </summary>
	public void Close()
	{
		if (state == State.WAIT)
		{
			this.SetState(State.CLOSE);
		}
	}
	
	// スキル１詳細表示.
	private void OnTouchSkill1(GameObject go)
	{
		// The detail window is given the slot's skill from mstData, so SetData must have run. The
		// slot is only tappable when its skill id is positive.
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject(true);
		skillWindow.SetData(SkillMasterData.Get(mstData.skillId_1), -1);
		skillWindow.SetStart();
		// 終了時に元に戻す
		skillWindow.onFinish += () => this.gameObject.SetActive(true);
		// Deactivating the whole window also pauses its Update until the detail window's onFinish
		// turns it back on.
		this.gameObject.SetActive(false);
	}
	
	// スキル２詳細表示.
	private void OnTouchSkill2(GameObject go)
	{
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject(true);
		skillWindow.SetData(SkillMasterData.Get(mstData.skillId_2), -1);
		skillWindow.SetStart();
		// 終了時に元に戻す
		skillWindow.onFinish += () => this.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	// スキル３詳細表示.
	private void OnTouchSkill3(GameObject go)
	{
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject(true);
		skillWindow.SetData(SkillMasterData.Get(mstData.skillId_3), -1);
		skillWindow.SetStart();
		// 終了時に元に戻す
		skillWindow.onFinish += () => this.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	// スキル４詳細表示.
	private void OnTouchSkill4(GameObject go)
	{
		SkillDetailWindow skillWindow = SkillDetailWindow.CreateObject(true);
		skillWindow.SetData(SkillMasterData.Get(mstData.skillId_4), -1);
		skillWindow.SetStart();
		// 終了時に元に戻す
		skillWindow.onFinish += () => this.gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}
	
	private void OnEventExec(GameObject go)
	{
		if (state == State.WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}
			// エフェクト表示.
			buttonExecEffect.SetActive(true);
			
			// The coroutine runs on this component, which stays active while closing, so the
			// effect is hidden again 0.5 seconds later.
			StartCoroutine(Util.DelaySetActive(buttonExecEffect, false, 0.5f));

			// Both button handlers give the close slide a 0.1-second delay so the press feedback
			// shows first.
			delay = 0.1f;
			// Close runs before the listener call, so the state is already CLOSE when the listener
			// runs and a second tap fails the WAIT check.
			this.Close();
			listner.OnEventRepaierExec(useGoldFlg);
		}
	}
	
	private void OnEventBack(GameObject go)
	{
		if (state == State.WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
			}
			delay = 0.1f;
			this.Close();
			listner.OnEventRepaierClose();
		}
	}
	
	/// <summary>
	/// Toggles between the small icon and an enlarged, full-screen view. Every tween here lasts 0.3
	/// seconds or less.
	/// </summary>
	private void OnTouchWeaponIcon(GameObject go)
	{
		// All three colliders are turned off at once, so a second tap or a button press cannot
		// land during the tween.
		SetColliderEnable(false);
		
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		
		scaleUpViewFlg = !scaleUpViewFlg;

		if (scaleUpViewFlg)
		{
			// Re-parented to the window root and centered before scaling 4x and fading in.
			weaponIconSp.transform.parent = this.transform;
			weaponIconSp.transform.localPosition = Vector3.zero;
			MyTween tween;
			tween = MyTween.Add(weaponIconSp.gameObject, 0.3f);
			tween.Scale(Vector3.one * 4, null);
			tween.FadeUIWidget(0.0f, 1.0f, null);
			// Only the icon's collider comes back after the zoom-in. Exec and back stay disabled
			// while the enlarged view is up.
			tween.OnFinish += delegate()
			{
				weaponIconSp.gameObject.collider.enabled = true;
			};
			
			tween = MyTween.Add(scaleUpBgSp.gameObject, 0.3f);
			tween.FadeUIWidget(0.0f, 1.0f, null);
			
			tween = MyTween.Add(scaleUpBgFrameSp.gameObject, 0.3f);
			tween.FadeUIWidget(0.0f, 1.0f, null);
			
			// The tap area grows to the full screen size, so a tap anywhere dismisses the enlarged
			// view.
			iconCollider.size = new Vector3(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0.0f);
			iconCollider.center = Vector3.zero;
		}
		else
		{
			// Assigning parent keeps the world position, so the icon shrinks and moves back from
			// the center to WEAPON_ICON_POS.
			weaponIconSp.transform.parent = iconObj.transform;
			MyTween tween;
			tween = MyTween.Add(weaponIconSp.gameObject, 0.3f);
			tween.Scale(Vector3.one, null);
			tween.Move(WeaponRepairExecWindow.WEAPON_ICON_POS);
			// After the zoom-out, the buttons (exec still gated by execFlg) and the skill
			// colliders are restored. The icon's strip collider is rebuilt from its resting x, as
			// Init does.
			tween.OnFinish += delegate()
			{
				SetColliderEnable(true);
				for (int i = 0; i < 4; i++)
				{
					this.buttonSkillList[i].gameObject.collider.enabled = this.buttonSkillFlg[i];
				}
				iconCollider.size = new Vector3(600.0f, 130.0f, 0.0f);
				iconCollider.center = new Vector3(-weaponIconSp.transform.localPosition.x, 0.0f, 0.0f);
			};
			
			// The backdrop fades out in 0.2 seconds, faster than the 0.3-second icon tween.
			tween = MyTween.Add(scaleUpBgSp.gameObject, 0.2f);
			tween.FadeUIWidget(0.0f);
			tween = MyTween.Add(scaleUpBgFrameSp.gameObject, 0.2f);
			tween.FadeUIWidget(0.0f);
		}
	}
}

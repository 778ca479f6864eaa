/*
 * Shows a shop window that compares a unit's stats now with its stats after equipping a weapon
 * being bought, and lists the unit's held items beside the items being bought. The caller sets the
 * unit and the shop entry, calls setChangeParam and setUnitObject_2, and then calls open(). Update
 * then drives an integer state machine whose WaitTimeObject timers decide when labels and icons
 * are built, when icon taps open detail windows and when the close slide ends. Labels go into
 * textList and take their positions from textPosition by the order they were added. Item icons go
 * into haveItemList, and each one lines up with one of the five select effects and window
 * backgrounds. Buy and cancel taps only raise onFinishBuy or onFinishClose; the window closes
 * through close(), and checkFinish reports true once it is back in STATE_NON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// setChangeParam needs both the unit and buyShopData to be set. Its results are read by
/// setUnitObject_2 and by createText, so it must run before setUnitObject_2 and before the open
/// wait ends.
/// </summary>
public class ShopUnitDetailInfoWindow : MonoBehaviour {
	/// <summary>
	/// State values that Update and setState branch on. STATE_WAIT is the only state in which buy,
	/// cancel and item-icon taps are acted on. STATE_NON is the default value, so a new window
	/// starts closed.
	/// </summary>
	public const int STATE_NON = 0;
	public const int STATE_OPEN = 1;
	public const int STATE_WAIT = 2;
	public const int STATE_ITEM_ICON_WAIT = 3;
	public const int STATE_ITEM_ICON_WAIT_2 = 4;
	public const int STATE_SKILL_ICON_WAIT = 5;
	public const int STATE_SKILL_ICON_WAIT_2 = 6;
	public const int STATE_CLOSE = 7;
	public const int STATE_WAIT_MESSAGE = 8;
	/// <summary>
	/// Public so callers can read it. Changes should go through setState, because only setState
	/// runs each state's entry work.
	/// </summary>
	public int state;
	/// <summary>
	/// Set in Start to -screenWidth/2 + 320: 0 for a 640-wide screen and -248 for an 1136-wide one.
	/// It is added to -400 to give how far off screen the panels start and end, so wider screens
	/// push them further out.
	/// </summary>
	private float screenAdjustX;
	private GameObject leftObject;
	private GameObject rightObject;
	private CommonButton buttonBuy;
	private CommonButton buttonBack;
	/// <summary>
	/// Sized to the full screen in Start. It is enabled from open until the close slide finishes.
	/// </summary>
	private BoxCollider2D boxCollider2D;
	private bool initFlag;
	private UnitObject unit;
	/// <summary>
	/// Number of entries at the front of haveItemList that come from the unit's hand. Entries at or
	/// past this index are icons for the items being bought.
	/// </summary>
	private int handItemNum;
	private ShopData.Data buyShopData;
	/// <summary>
	/// How many icons of the shop item initList appends after the hand items.
	/// </summary>
	private int buyNum;
	/// <summary>
	/// Every SpriteRenderer below this object, collected by setLayer.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList;
	private SpriteRenderer charaSprite;

	/// <summary>
	/// Timer for the current timed state. It is replaced on entry to STATE_OPEN, STATE_CLOSE,
	/// STATE_ITEM_ICON_WAIT and STATE_SKILL_ICON_WAIT, and Update polls it.
	/// </summary>
	WaitTimeObject waitTime;
	private MessageWindow messageWindow;
	/// <summary>
	/// Index in haveItemList of the last tapped icon. STATE_ITEM_ICON_WAIT_2 uses it to choose
	/// which detail window to open.
	/// </summary>
	private int selectItemIndex;
	private int selectSkillIndex;


	/// <summary>
	/// Every label built by createText, in creation order. Entry i is placed at row i of
	/// textPosition. Close destroys the labels and sets the list to null.
	/// </summary>
	private List<NGUILabel> textList;

	/// <summary>
	/// Header labels, which become rows 0 to 6 of textPosition. Each label is created only while
	/// its field is null; its text is refreshed on every createText call.
	/// </summary>
	private NGUILabel textUnitName;
	private NGUILabel textClassName;
	private NGUILabel textLevel;
	private NGUILabel textUnitHp;
	private NGUILabel textUnitHpMax;
	private NGUILabel textExp;
	private NGUILabel textExpNext;

	/// <summary>
	/// The unit's base stat values, rows 7 to 15 of textPosition.
	/// </summary>
	private NGUILabel textUnitParamBasePower;
	private NGUILabel textUnitParamBaseMagic;
	private NGUILabel textUnitParamBaseTechnique;
	private NGUILabel textUnitParamBaseSpeed;
	private NGUILabel textUnitParamBaseLuck;
	private NGUILabel textUnitParamBaseDefence;
	private NGUILabel textUnitParamBaseMagicDefence;
	private NGUILabel textUnitParamBaseCharm;
	private NGUILabel textUnitParamBaseMove;
	
	/// <summary>
	/// Change values from setChangeParam, rows 16 to 24. They show the magnitude only, and colour
	/// carries the sign.
	/// </summary>
	private NGUILabel textUnitParamAddPower;
	private NGUILabel textUnitParamAddMagic;
	private NGUILabel textUnitParamAddTechnique;
	private NGUILabel textUnitParamAddSpeed;
	private NGUILabel textUnitParamAddLuck;
	private NGUILabel textUnitParamAddDefence;
	private NGUILabel textUnitParamAddMagicDefence;
	private NGUILabel textUnitParamAddCharm;
	private NGUILabel textUnitParamAddMove;
	
	/// <summary>
	/// Battle values as preformatted strings, rows 25 to 28.
	/// </summary>
	private NGUILabel textUnitAttackPower;
	private NGUILabel textUnitHitPower;
	private NGUILabel textUnitSpHit;
	private NGUILabel textUnitAvoidPower;
	
	/// <summary>
	/// Changes to the battle values, rows 29 to 32, shown the same way as the stat changes.
	/// </summary>
	private NGUILabel textUnitAddAttackPower;
	private NGUILabel textUnitAddHitPower;
	private NGUILabel textUnitAddSpHit;
	private NGUILabel textUnitAddAvoidPower;

	/// <summary>
	/// The three objects that slide in and out: the chara sprite, leftObject and rightObject, in
	/// that order. Row i of myTweenTime, myTweenDis and objectXList belongs to entry i.
	/// </summary>
	private List<GameObject> myTweenObjectList;
	
	/// <summary>
	/// For each slid object, the two timing arguments passed to MyTween.Add: 0.3, then 0.
	/// </summary>
	private float[,] myTweenTime = {
		{ 0.3f, 0.0f },
		{ 0.3f, 0.0f },
		{ 0.3f, 0.0f }
	};
	
	/// <summary>
	/// Side each object uses while off screen. With x = -400 + screenAdjustX, which is negative, 0
	/// means restX + x (to the left) and 1 means restX - x (to the right). So leftObject enters
	/// from the left and the chara sprite and rightObject enter from the right.
	/// </summary>
	private int[] myTweenDis = {
		1,
		0,
		1
	};
	/// <summary>
	/// Resting local x of each slid object, recorded in Start before any tween moves it. Open and
	/// close compute the off-screen positions from these values.
	/// </summary>
	private List<float> objectXList;

	/// <summary>
	/// Plus/minus markers: indices 0 to 8 are the status rows and 9 to 12 are the battle rows, in
	/// the order setUnitObject_2 reads them.
	/// </summary>
	private List<GameObject> addStatusBgObjectList;
	private List<GameObject> skillBgObjectList;
	private List<GameObject> itemBgObjectList;

	/// <summary>
	/// Gauge objects whose x scale setUnitObject_2 sets to a 0 to 1 fill ratio.
	/// </summary>
	private GameObject hpGaugeObject;
	private GameObject expGaugeObject;
	
	private Transform handItem;
	/// <summary>
	/// Icons built by initList: the hand items first, then buyNum copies of the shop item. Index i
	/// shares itemSelectEffectList[i] and itemWindowBgList[i].
	/// </summary>
	private List<ItemIcon> haveItemList;
	

	/// <summary>
	/// Five highlights, one for each icon slot. Open turns them all off.
	/// </summary>
	private List<GameObject> itemSelectEffectList;
	/// <summary>
	/// Background of each icon slot. Open resets them to white, and initList tints the purchase
	/// slots.
	/// </summary>
	private List<SpriteRenderer> itemWindowBgList;

	/// <summary>
	/// Local x and y for each label, indexed by the label's position in textList. createText lowers
	/// each y by 100, so row 0 lands at (50, 354). There are 33 rows, matching the 33 labels
	/// createText adds.
	/// </summary>
	private static float[,] textPosition = {
		{ 50f, 454f },
		{ 240f, 423f },
		{ 258f, 423f },
		{ 192f, 140f },
		{ 192f, 132f },
		{ 192f, 102f },
		{ 192f, 96f },
		{ -139f, 368f },
		{ -139f, 331f },
		{ -139f, 294f },
		{ -139f, 257f },
		{ -139f, 220f },
		{ -139f, 183f },
		{ -139f, 146f },
		{ -139f, 109f },
		{ -139f,  66f },
		{ -36f, 368f },
		{ -36f, 331f },
		{ -36f, 294f },
		{ -36f, 257f },
		{ -36f, 220f },
		{ -36f, 183f },
		{ -36f, 146f },
		{ -36f, 109f },
		{ -36f,  62f },
		{ -139f, -36f },// BATTLE_INFO
		{ -139f, -73f },
		{ -139f, -110f },
		{ -139f, -147f },
		{ -36f, -38f },
		{ -36f, -76f },
		{ -36f, -114f },
		{ -36f, -152f }
	};
	
	/// <summary>
	/// Five icon slots. initList lowers each y by 100, so slot 0 sits at (160, -98).
	/// </summary>
	private static float[,] itemPosition = {
		{160f,   2f }, 
		{160f, -56f }, 
		{160f,-114f }, 
		{160f,-172f }, 
		{160f,-230f } 
	};
	
	
	/// <summary>
	/// Raised when the buy button is released in STATE_WAIT. The window does not change state on
	/// its own after raising it.
	/// </summary>
	public Action onFinishBuy {get;set;}
	/// <summary>
	/// Raised when the cancel button is released in STATE_WAIT. The window stays open until close()
	/// is called.
	/// </summary>
	public Action onFinishClose {get;set;}



	/// <summary>
	/// Stat differences (after minus before) from equipping the weapon being bought. setChangeParam
	/// fills them, and they stay 0 whenever no comparison applies.
	/// </summary>
	private int changeParamAddPower;
	private int changeParamAddMagic;
	private int changeParamAddTechnique;
	private int changeParamAddSpeed;
	private int changeParamAddLuck;
	private int changeParamAddDefense;
	private int changeParamAddMagicDefense;
	private int changeParamAddCharm;
	private int changeParamAddMove;

	private int changeParamAddAttackPowerBoth;
	private int changeParamAddHitPower;
	private int changeParamAddCritical;
	private int changeParamAddAvoidPower;
	/// <summary>
	/// Looks up child objects by name and reads .gameObject from each result directly, so every
	/// name here must exist in the prefab hierarchy.
	/// </summary>
	private void Start () {
		screenAdjustX = -GlobalData.Get().screenWidth / 2f + 320f;
		
		leftObject = transform.FindChild("leftObject").gameObject;
		rightObject = transform.FindChild("rightObject").gameObject;
		myTweenObjectList = new List<GameObject>();
		
		// Looked up only when not already assigned.
		if (charaSprite == null) {
			charaSprite = (SpriteRenderer)transform.FindChild("chara").GetComponent("SpriteRenderer");
		}
		myTweenObjectList.Add(charaSprite.gameObject);
		myTweenObjectList.Add(leftObject);
		myTweenObjectList.Add(rightObject);


		// Nine status markers and then four battle-status markers go into one list, giving indices
		// 0 to 12.
		addStatusBgObjectList = new List<GameObject>();
		Transform targetTransform = leftObject.transform.FindChild("status");
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_1").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_2").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_3").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_4").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_5").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_6").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_7").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_8").gameObject);
		addStatusBgObjectList.Add(targetTransform.FindChild("addIcon_9").gameObject);

		Transform targetTransform2 = leftObject.transform.FindChild("battleStatus");
		addStatusBgObjectList.Add(targetTransform2.FindChild("addIcon_1").gameObject);
		addStatusBgObjectList.Add(targetTransform2.FindChild("addIcon_2").gameObject);
		addStatusBgObjectList.Add(targetTransform2.FindChild("addIcon_3").gameObject);
		addStatusBgObjectList.Add(targetTransform2.FindChild("addIcon_4").gameObject);



		handItem = rightObject.transform.FindChild("handItem");
		
		
		itemSelectEffectList = new List<GameObject>();
		itemSelectEffectList.Add(handItem.FindChild("itemSelect_1").gameObject);
		itemSelectEffectList.Add(handItem.FindChild("itemSelect_2").gameObject);
		itemSelectEffectList.Add(handItem.FindChild("itemSelect_3").gameObject);
		itemSelectEffectList.Add(handItem.FindChild("itemSelect_4").gameObject);
		itemSelectEffectList.Add(handItem.FindChild("itemSelect_5").gameObject);
		
		
		itemWindowBgList = new List<SpriteRenderer>();
		itemWindowBgList.Add(handItem.FindChild("itemWindow_1").FindChild("Unit_info_8").GetComponent<SpriteRenderer>());
		itemWindowBgList.Add(handItem.FindChild("itemWindow_2").FindChild("Unit_info_8").GetComponent<SpriteRenderer>());
		itemWindowBgList.Add(handItem.FindChild("itemWindow_3").FindChild("Unit_info_8").GetComponent<SpriteRenderer>());
		itemWindowBgList.Add(handItem.FindChild("itemWindow_4").FindChild("Unit_info_8").GetComponent<SpriteRenderer>());
		itemWindowBgList.Add(handItem.FindChild("itemWindow_5").FindChild("Unit_info_8").GetComponent<SpriteRenderer>());
		
		Transform gaugeTransform = rightObject.transform.FindChild("unitInfo").FindChild("info");
		hpGaugeObject = gaugeTransform.FindChild("hpGauge").gameObject;
		expGaugeObject = gaugeTransform.FindChild("expGauge").gameObject;
		//----------------
		objectXList = new List<float>();
		// Read before any tween runs, so these are the prefab's layout positions that open returns
		// each object to.
		for (int i = 0; i < myTweenObjectList.Count; i++) {
			objectXList.Add(myTweenObjectList[i].transform.localPosition.x);
		}
		//----------------
		boxCollider2D = (BoxCollider2D)GetComponent("BoxCollider2D");
		// Covers the whole screen, but stays disabled until open.
		boxCollider2D.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		boxCollider2D.enabled = false;


		// setLayer adds into this list, so the list must exist before the call.
		spriteRendererList = new List<SpriteRenderer>();
		// Runs once here; every later call would raise sorting orders by another 100.
		setLayer(transform);
	}
	private void Init() {
	
	
	}
	/// <summary>
	/// Polls the exit condition of the current state each frame. STATE_WAIT and the two *_2 states
	/// have no entry here; taps or detail-window callbacks move them on instead.
	/// </summary>
	private void Update () {

		if (state == STATE_OPEN) {
			// The open wait is 0.4 s, longer than the 0.3 used by the slide tweens, so labels and
			// icons appear after the panels arrive.
			if (waitTime.checkWaitTime()) {
				// createText runs before initList. Both read unit and buyShopData, and createText
				// also reads the values from setChangeParam.
				createText();
				initList();
				setState(STATE_WAIT);
			}
		} else if (state == STATE_CLOSE) {
			if (waitTime.checkWaitTime()) {
				waitTime = null;
				// The chara sprite is hidden here because entering STATE_NON hides only leftObject
				// and rightObject.
				charaSprite.gameObject.SetActive(false);
				boxCollider2D.enabled = false;
				setState(STATE_NON);
			}
		} else if (state == STATE_ITEM_ICON_WAIT) {
			// After the 0.3 s pause that follows a tap, the next state opens the detail window.
			if (waitTime.checkWaitTime()) {
				setState(STATE_ITEM_ICON_WAIT_2);
			}
		} else if (state == STATE_ITEM_ICON_WAIT_2) {
			
		} else if (state == STATE_SKILL_ICON_WAIT) {
			// Same 0.3 s pause for the skill branch.
			if (waitTime.checkWaitTime()) {
				setState(STATE_SKILL_ICON_WAIT_2);
			}
		} else if (state == STATE_SKILL_ICON_WAIT_2) {
			
		} else if (state == STATE_WAIT_MESSAGE) {
			// Returns to STATE_WAIT once messageWindow reports that it has finished.
			if (messageWindow.checkFinish()) {
				setState(STATE_WAIT);
			}
		}
	}
	
	/// <summary>
	/// Assigns the new state and then runs that state's entry work. The branch above the assignment
	/// has no effect. The entry work runs on every call, even when the state is unchanged.
	/// </summary>
	private void setState(int _state) {
		if (state == STATE_NON) {

		} else if (state == STATE_OPEN) {
		} else if (state == STATE_WAIT) {
		} else if (state == STATE_CLOSE) {
		}
		
		//---------------------------set
		state = _state;
		//---------------------------init
		if (state == STATE_NON) {
			// Hides both panels. The chara sprite and collider are handled when the close wait
			// ends.
			leftObject.SetActive(false);
			rightObject.SetActive(false);
		} else if (state == STATE_OPEN) {
			
			// For a 640-wide screen x is -400, so leftObject starts 400 left of its rest x and the
			// other two start 400 right of theirs. Each then tweens back to its rest x while
			// keeping its current y.
			float x = -400f + screenAdjustX;
			for (int i = 0; i < myTweenObjectList.Count; i++) {
				float targetX = objectXList[i];
				if (myTweenDis[i] == 0) {
					Util.set_x(myTweenObjectList[i], targetX + x);
				} else {
					Util.set_x(myTweenObjectList[i], targetX - x);
				}
				MyTween.Add(myTweenObjectList[i], myTweenTime[i, 0], myTweenTime[i, 1], MyTween.Loop.ONCE).Move(new Vector2(targetX, myTweenObjectList[i].transform.localPosition.y));
			}
			
			// Clears the selection highlights left from a previous opening.
			for (int i = 0; i < itemSelectEffectList.Count; i++) {
				itemSelectEffectList[i].SetActive(false);
			}
			
			leftObject.SetActive(true);
			rightObject.SetActive(true);
			
			charaSprite.gameObject.SetActive(true);
			
			// Resets every item background to white before initList tints the purchase slots.
			for (int i = 0; i < itemWindowBgList.Count; i++) {
				itemWindowBgList[i].color = Color.white;
			}

			// The buy button sits at (-150, -440) and cancel at (150, -440). Both use sorting
			// order 100, open with no delay and have their colliders enabled.
			buttonBuy = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.ITEM_SHOP_BUY, -150f, -440f, false);
			buttonBuy.setSortingOrder(100);
			buttonBuy.Open(0.0f);
			buttonBuy.SetColliderEnable(true);
			// Release on the buy sprite calls OnButtonBuy, which acts only in STATE_WAIT.
			MyEventListener.Get(buttonBuy.buttonSp.gameObject).onUp = OnButtonBuy;

			buttonBack = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.CANCEL, 150f, -440f, false);
			buttonBack.setSortingOrder(100);
			buttonBack.Open(0.0f);
			buttonBack.SetColliderEnable(true);
			// Release on the cancel sprite calls OnButtonClose.
			MyEventListener.Get(buttonBack.buttonSp.gameObject).onUp = OnButtonClose;

			boxCollider2D.enabled = true;
			
			// Update moves to STATE_WAIT when this 0.4 s has passed.
			waitTime = WaitTimeObject.startTime(0.4f);
		} else if (state == STATE_WAIT) {
		} else if (state == STATE_CLOSE) {
			// Labels and icons are destroyed at once and their lists set to null, so the next open
			// builds a fresh textList and haveItemList.
			if (textList != null) {
				for (int i = 0; i < textList.Count; i++) {
					if (textList[i] != null) {
						Destroy(textList[i].gameObject);
					}
				}
				textList.Clear();
				textList = null;
			}
			if (haveItemList != null) {
				for (int i = 0; i < haveItemList.Count; i++) {
					if (haveItemList[i] != null)
						haveItemList[i].destroy();
				}
				haveItemList.Clear();
				haveItemList = null;
			}

			// Mirror of the opening layout: each object tweens from wherever it is to the same
			// off-screen x it entered from.
			float x = -400f + screenAdjustX;
			for (int i = 0; i < myTweenObjectList.Count; i++) {
				if (myTweenObjectList[i] != null) {
					float targetX = 0;
					if (myTweenDis[i] == 0) {
						targetX = objectXList[i] + x;
					} else {
						targetX = objectXList[i] - x;
					}
					MyTween.Add(myTweenObjectList[i], myTweenTime[i, 0], myTweenTime[i, 1], MyTween.Loop.ONCE).Move(new Vector2(targetX, myTweenObjectList[i].transform.localPosition.y));
				}
			}
			
			// Update finishes the close in STATE_NON after this 0.3 s.
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ITEM_ICON_WAIT) {
			// Short pause between the tap and the detail window.
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ITEM_ICON_WAIT_2) {
			// Indices at or past handItemNum are purchase icons, so their data comes from
			// buyShopData with a count of -1. For example, with 3 hand items and buyNum 2, indices
			// 3 and 4 use the shop entry and 0 to 2 use the hand slots.
			if (handItemNum <= selectItemIndex) {
				drawItemDetailInfo(buyShopData.itemType, buyShopData.itemId, -1);
			} else {
				// Hand icons use the slot's own type, id and counter.
				drawItemDetailInfo(unit.getHandItemType(selectItemIndex), unit.getHandItemId(selectItemIndex), unit.getHandItemCounter(selectItemIndex));
			}
		} else if (state == STATE_SKILL_ICON_WAIT) {
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_SKILL_ICON_WAIT_2) {
			
		} else if (state == STATE_WAIT_MESSAGE) {
			
		}
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first and handles each child's descendants before the child
	/// itself; the root object is skipped. Each SpriteRenderer found is added to
	/// spriteRendererList, moved to sorting layer MAP_INFO and given 100 more sorting order, so a
	/// sprite at 5 ends at 105.
	/// </summary>
	private void setLayer(Transform _t) {
		for (int i = 0; i < _t.childCount; i++) {
			Transform tt = _t.GetChild(i);
			setLayer(tt);
			SpriteRenderer sp = (SpriteRenderer)tt.GetComponent("SpriteRenderer");
			if (sp != null) {
				spriteRendererList.Add(sp);
				sp.sortingLayerName = "MAP_INFO";
				sp.sortingOrder += 100;
			}
		}
	}
	
	/// <summary>
	/// Stores the unit and shows its character sprite. Start must already have run, because it is
	/// what fills charaSprite.
	/// </summary>
	public void setUnitObject(UnitObject _unitObject) {
		unit = _unitObject;
		charaSprite.sprite = CharaData.getCharaSprite(unit.getInfoCharaId());
		
		
	}

	/// <summary>
	/// Stores the shop entry and the number of copies being bought. initList and setChangeParam
	/// read both.
	/// </summary>
	public void setBuyShopData(ShopData.Data _buyShopData, int _buyNum) {
		buyShopData = _buyShopData;
		buyNum = _buyNum;
	}

	/// <summary>
	/// Computes how each stat would change if the unit equipped the weapon being bought. Only item
	/// type 1, looked up in WeaponMasterData, is handled, and only when checkClassWeaponLimit
	/// returns 0; otherwise every value stays 0. Each value starts as minus the current stat, the
	/// weapon is added and equipped, and the new stat is added, which gives after minus before. For
	/// example, power 10 before and 13 after gives +3.
	/// </summary>
	public void setChangeParam() {
		
		changeParamAddPower = 0;
		changeParamAddMagic = 0;
		changeParamAddTechnique = 0;
		changeParamAddSpeed = 0;
		changeParamAddLuck = 0;
		changeParamAddDefense = 0;
		changeParamAddMagicDefense = 0;
		changeParamAddCharm = 0;
		changeParamAddMove = 0;
		
		changeParamAddAttackPowerBoth = 0;
		changeParamAddHitPower = 0;
		changeParamAddCritical = 0;
		changeParamAddAvoidPower = 0;

		if (buyShopData.itemType == 1) {
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(buyShopData.itemId);
			if (unit.checkClassWeaponLimit(weaponData) == 0) {
				changeParamAddPower = -unit.getParamPower();
				changeParamAddMagic = -unit.getParamMagic();
				changeParamAddTechnique = -unit.getParamTechnique();
				changeParamAddSpeed = -unit.getParamSpeed();
				changeParamAddLuck = -unit.getParamLuck();
				changeParamAddDefense = -unit.getParamDefense();
				changeParamAddMagicDefense = -unit.getParamMagicDefense();
				changeParamAddCharm = -unit.getParamCharm();
				changeParamAddMove = -unit.getParamMove();
				
				// Passes the same null argument that createText uses when it shows the attack
				// value.
				changeParamAddAttackPowerBoth = -unit.getParamAttackPowerBoth(null);
				changeParamAddHitPower = -unit.getParamHitPower();
				changeParamAddCritical = -unit.getParamCriticalHit();
				changeParamAddAvoidPower = -unit.getParamAvoidPower();

				
				// Takes the blank slot index before adding the weapon, so the temporary weapon can
				// be equipped and later removed by that index.
				int addIndex = unit.getUnitData().getBlankHandItemIndex();
				unit.addHandItem(1, weaponData.id, weaponData.maxUseCounter);
				int oldWeaponIndex = unit.getEquipWeaponIndex();
				unit.setEquipWeaponIndex(addIndex);

				changeParamAddPower += unit.getParamPower();
				changeParamAddMagic += unit.getParamMagic();
				changeParamAddTechnique += unit.getParamTechnique();
				changeParamAddSpeed += unit.getParamSpeed();
				changeParamAddLuck += unit.getParamLuck();
				changeParamAddDefense += unit.getParamDefense();
				changeParamAddMagicDefense += unit.getParamMagicDefense();
				changeParamAddCharm += unit.getParamCharm();
				changeParamAddMove += unit.getParamMove();
				
				changeParamAddAttackPowerBoth += unit.getParamAttackPowerBoth(null);
				changeParamAddHitPower += unit.getParamHitPower();
				changeParamAddCritical += unit.getParamCriticalHit();
				changeParamAddAvoidPower += unit.getParamAvoidPower();
				
				// Restores the old equip index before deleting the temporary weapon, leaving the
				// unit's hand and equipment as they were.
				unit.setEquipWeaponIndex(oldWeaponIndex);
				unit.deleteHandItem(addIndex);
			}
		}
	}

	/// <summary>
	/// Sets both gauges and shows or hides the plus/minus markers. Call it after setChangeParam,
	/// because it reads the change values.
	/// </summary>
	public void setUnitObject_2() {
		
		// Uses float division for the fill ratio, so 15 of 20 HP sets the x scale to 0.75; y stays
		// at 1.
		Util.set_scale(hpGaugeObject, (float)unit.getParamHpNow() / (float)unit.getParamHpMax(), 1.0f);
		
		float exp = unit.getExpParcent();
		Util.set_scale(expGaugeObject, exp, 1.0f);


		// Marker indices follow the order Start added them: status rows 0 to 8, then battle rows 9
		// to 12.
		setActiveAddParam(addStatusBgObjectList[ 0], changeParamAddPower);
		setActiveAddParam(addStatusBgObjectList[ 1], changeParamAddMagic);
		setActiveAddParam(addStatusBgObjectList[ 2], changeParamAddTechnique);
		setActiveAddParam(addStatusBgObjectList[ 3], changeParamAddSpeed);
		setActiveAddParam(addStatusBgObjectList[ 4], changeParamAddLuck);
		setActiveAddParam(addStatusBgObjectList[ 5], changeParamAddDefense);
		setActiveAddParam(addStatusBgObjectList[ 6], changeParamAddMagicDefense);
		setActiveAddParam(addStatusBgObjectList[ 7], changeParamAddCharm);
		setActiveAddParam(addStatusBgObjectList[ 8], changeParamAddMove);
		
		setActiveAddParam(addStatusBgObjectList[ 9], changeParamAddAttackPowerBoth);
		setActiveAddParam(addStatusBgObjectList[10], changeParamAddHitPower);
		setActiveAddParam(addStatusBgObjectList[11], changeParamAddCritical);
		setActiveAddParam(addStatusBgObjectList[12], changeParamAddAvoidPower);
	}
	
	/// <summary>
	/// A zero change hides the marker. Otherwise the marker is shown with only its plus or minus
	/// child active, and it pops in from scale 0.
	/// </summary>
	private void setActiveAddParam(GameObject _targer, int _addParam) {
		if (_addParam == 0) {
			_targer.SetActive(false);
		} else if (0 < _addParam) {
			_targer.SetActive(true);
			_targer.transform.FindChild("plus").gameObject.SetActive(true);
			_targer.transform.FindChild("minus").gameObject.SetActive(false);
			
			// setLevelUpParamWindowInit gets 0.3 as its wait argument, so markers pop in after the
			// panels have slid in.
			setLevelUpParamWindowInit(_targer.transform, 0.3f);
		} else {
			_targer.SetActive(true);
			_targer.transform.FindChild("plus").gameObject.SetActive(false);
			_targer.transform.FindChild("minus").gameObject.SetActive(true);
			
			setLevelUpParamWindowInit(_targer.transform, 0.3f);
		}
	}
	/// <summary>
	/// Builds each label the first time its field is null and refreshes its text on every call. New
	/// labels are added to textList in a fixed order, and at the end every label is placed at its
	/// textPosition row. All labels are parented to the global uiPanel, not to this window.
	/// </summary>
	private void createText() {
		if (textList == null) {
			textList = new List<NGUILabel>();
		}
		
		//---------------------create
		if (textUnitName == null) {
			textUnitName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamName(), 0.0f, 0.0f, 0);
			textUnitName.setFontSize(26);
			textUnitName.setFontColor(NGUILabel.FontColor.WHITE);
			textUnitName.setEffectOutline(Color.black);
			textList.Add(textUnitName);
		}
		if (textClassName == null) {
			textClassName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, ClassMasterData.Get(unit.getParamClassId()).name, 0.0f, 0.0f, 1);
			textClassName.setFontSize(20);
			textClassName.setFontColor(NGUILabel.FontColor.WHITE);
			textClassName.setEffectOutline(Color.black);
			textList.Add(textClassName);
		}
		
		if (textLevel == null) {
			textLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 0);
			textLevel.setEffectOutline(Color.black);
			textLevel.setFontColor(NGUILabel.FontColor.WHITE);
			textLevel.setFontSize(20);
			textList.Add(textLevel);
		}
		// Level, HP and experience texts are set on every call, so they follow the unit's current
		// values.
		textLevel.setText("Lv " + unit.getParamLevel());
		
		if (textUnitHp == null) {
			textUnitHp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 1);
			textUnitHp.setFontSize(32);
			textUnitHp.setFontColor(NGUILabel.FontColor.WHITE);
			textUnitHp.setEffectOutline(Color.black);
			textUnitHp.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textUnitHp);
		}
		textUnitHp.setText("" + unit.getParamHpNow());
		
		if (textUnitHpMax == null) {
			textUnitHpMax = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 0);
			textUnitHpMax.setFontSize(24);
			textUnitHpMax.setFontColor(NGUILabel.FontColor.WHITE);
			textUnitHpMax.setEffectOutline(Color.black);
			textUnitHpMax.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textUnitHpMax);
		}
		textUnitHpMax.setText("/" + unit.getParamHpMax());
		
		if (textExp == null) {
			textExp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 1);
			textExp.setFontSize(30);
			textExp.setFontColor(NGUILabel.FontColor.WHITE);
			textExp.setEffectOutline(Color.black);
			textExp.gameObject.AddComponent<MyLabelFlashEffect>();
			textList.Add(textExp);
		}
		textExp.setText(unit.getExpText(1));
		
		if (textExpNext == null) {
			textExpNext = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 0);
			textExpNext.setFontSize(24);
			textExpNext.setFontColor(NGUILabel.FontColor.WHITE);
			textExpNext.setEffectOutline(Color.black);
			textExpNext.gameObject.AddComponent<MyLabelFlashEffect>(); textList.Add(textExpNext);
		}
		// When checkExpText is false, the next-exp label shows "-" instead of a value.
		if (unit.checkExpText()) {
			textExpNext.setText("/" + unit.getNextExpText());
		} else {
			textExpNext.setText("-");
		}
		
		if (textUnitParamBasePower == null) {
			textUnitParamBasePower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBasePower.setFontSize(26);
			textUnitParamBasePower.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBasePower);
		}
		textUnitParamBasePower.setText("" + unit.getParamBasePower());
		if (textUnitParamBaseMagic == null) {
			textUnitParamBaseMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseMagic.setFontSize(26);
			textUnitParamBaseMagic.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseMagic);
		}
		textUnitParamBaseMagic.setText("" + unit.getParamBaseMagic());
		
		if (textUnitParamBaseTechnique == null) {
			textUnitParamBaseTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseTechnique.setFontSize(26);
			textUnitParamBaseTechnique.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseTechnique);
		}
		textUnitParamBaseTechnique.setText("" + unit.getParamBaseTechnique());
		if (textUnitParamBaseSpeed == null) {
			textUnitParamBaseSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseSpeed.setFontSize(26);
			textUnitParamBaseSpeed.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseSpeed);
		}
		textUnitParamBaseSpeed.setText("" + unit.getParamBaseSpeed());
		
		if (textUnitParamBaseLuck == null) {
			textUnitParamBaseLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseLuck.setFontSize(26);
			textUnitParamBaseLuck.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseLuck);
		}
		textUnitParamBaseLuck.setText("" + unit.getParamBaseLuck());
		if (textUnitParamBaseDefence == null) {
			textUnitParamBaseDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseDefence.setFontSize(26);
			textUnitParamBaseDefence.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseDefence);
		}
		textUnitParamBaseDefence.setText("" + unit.getParamBaseDefense());
		
		if (textUnitParamBaseMagicDefence == null) {
			textUnitParamBaseMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseMagicDefence.setFontSize(26);
			textUnitParamBaseMagicDefence.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseMagicDefence);
		}
		textUnitParamBaseMagicDefence.setText("" + unit.getParamBaseMagicDefense());
		if (textUnitParamBaseCharm == null) {
			textUnitParamBaseCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseCharm.setFontSize(26);
			textUnitParamBaseCharm.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseCharm);
		}
		textUnitParamBaseCharm.setText("" + unit.getParamBaseCharm());
		if (textUnitParamBaseMove == null) {
			textUnitParamBaseMove = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f, 2);
			textUnitParamBaseMove.setFontSize(26);
			textUnitParamBaseMove.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitParamBaseMove);
		}
		textUnitParamBaseMove.setText("" + unit.getParamBaseMove());
		//---------------------anchor
		//---------------------anchor
		if (textUnitParamAddPower == null) {
			// Top-right pivot, so the right edge of the number sits at the textPosition x.
			textUnitParamAddPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddPower.setFontSize(22);
			textList.Add(textUnitParamAddPower);
		}
		// Shows the absolute value and uses colour for the sign: light blue for a rise, deep
		// raspberry for a drop. Zero clears the text. For example, -2 shows "2" in deep raspberry.
		int addValue = changeParamAddPower;
		if (addValue == 0) {
			textUnitParamAddPower.setText(string.Empty);
		} else {
			textUnitParamAddPower.setText("" + Mathf.Abs(addValue));
			if (0 < addValue) {
				textUnitParamAddPower.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddPower.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddMagic == null) {
			textUnitParamAddMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddMagic.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddMagic.setFontSize(22);
			textList.Add(textUnitParamAddMagic);
		}
		int addValue2 = changeParamAddMagic;
		if (addValue2 == 0) {
			textUnitParamAddMagic.setText(string.Empty);
		} else {
			textUnitParamAddMagic.setText("" + Mathf.Abs(addValue2));
			if (0 < addValue2) {
				textUnitParamAddMagic.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddMagic.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddTechnique == null) {
			textUnitParamAddTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddTechnique.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddTechnique.setFontSize(22);
			textList.Add(textUnitParamAddTechnique);
		}
		int addValue3 = changeParamAddTechnique;
		if (addValue3 == 0) {
			textUnitParamAddTechnique.setText(string.Empty);
		} else {
			textUnitParamAddTechnique.setText("" + Mathf.Abs(addValue3));
			if (0 < addValue3) {
				textUnitParamAddTechnique.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddTechnique.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddSpeed == null) {
			textUnitParamAddSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddSpeed.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddSpeed.setFontSize(22);
			textList.Add(textUnitParamAddSpeed);
		}
		int addValue4 = changeParamAddSpeed;
		if (addValue4 == 0) {
			textUnitParamAddSpeed.setText(string.Empty);
		} else {
			textUnitParamAddSpeed.setText("" + Mathf.Abs(addValue4));
			if (0 < addValue4) {
				textUnitParamAddSpeed.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddSpeed.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddLuck == null) {
			textUnitParamAddLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddLuck.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddLuck.setFontSize(22);
			textList.Add(textUnitParamAddLuck);
		}
		int addValue5 = changeParamAddLuck;
		if (addValue5 == 0) {
			textUnitParamAddLuck.setText(string.Empty);
		} else {
			textUnitParamAddLuck.setText("" + Mathf.Abs(addValue5));
			if (0 < addValue5) {
				textUnitParamAddLuck.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddLuck.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddDefence == null) {
			textUnitParamAddDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddDefence.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddDefence.setFontSize(22);
			textList.Add(textUnitParamAddDefence);
		}
		int addValue6 = changeParamAddDefense;
		if (addValue6 == 0) {
			textUnitParamAddDefence.setText(string.Empty);
		} else {
			textUnitParamAddDefence.setText("" + Mathf.Abs(addValue6));
			if (0 < addValue6) {
				textUnitParamAddDefence.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddDefence.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddMagicDefence == null) {
			textUnitParamAddMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddMagicDefence.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddMagicDefence.setFontSize(22);
			textList.Add(textUnitParamAddMagicDefence);
		}
		int addValue7 = changeParamAddMagicDefense;
		if (addValue7 == 0) {
			textUnitParamAddMagicDefence.setText(string.Empty);
		} else {
			textUnitParamAddMagicDefence.setText("" + Mathf.Abs(addValue7));
			if (0 < addValue7) {
				textUnitParamAddMagicDefence.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddMagicDefence.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddCharm == null) {
			textUnitParamAddCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddCharm.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddCharm.setFontSize(22);
			textList.Add(textUnitParamAddCharm);
		}
		int addValue8 = changeParamAddCharm;
		if (addValue8 == 0) {
			textUnitParamAddCharm.setText(string.Empty);
		} else {
			textUnitParamAddCharm.setText("" + Mathf.Abs(addValue8));
			if (0 < addValue8) {
				textUnitParamAddCharm.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddCharm.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitParamAddMove == null) {
			textUnitParamAddMove = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitParamAddMove.setAnchor(UIWidget.Pivot.TopRight);
			textUnitParamAddMove.setFontSize(22);
			textList.Add(textUnitParamAddMove);
		}
		int addValue9 = changeParamAddMove;
		if (addValue9 == 0) {
			textUnitParamAddMove.setText(string.Empty);
		} else {
			textUnitParamAddMove.setText("" + Mathf.Abs(addValue9));
			if (0 < addValue9) {
				textUnitParamAddMove.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitParamAddMove.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		//---------------------anchor
		if (textUnitAttackPower == null) {
			textUnitAttackPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAttackPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAttackPower.setFontSize(26);
			textUnitAttackPower.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitAttackPower);
		}
		// Battle values come from the unit as preformatted strings, not as numbers formatted here.
		textUnitAttackPower.setText(unit.getParamStringAttackPowerBoth(null));
		
		if (textUnitHitPower == null) {
			textUnitHitPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitHitPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitHitPower.setFontSize(26);
			textUnitHitPower.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitHitPower);
		}
		textUnitHitPower.setText(unit.getParamStringHitPower());
		
		if (textUnitSpHit == null) {
			textUnitSpHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitSpHit.setAnchor(UIWidget.Pivot.TopRight);
			textUnitSpHit.setFontSize(26);
			textUnitSpHit.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitSpHit);
		}
		textUnitSpHit.setText(unit.getParamStringCriticalHit());
		
		if (textUnitAvoidPower == null) {
			textUnitAvoidPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAvoidPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAvoidPower.setFontSize(26);
			textUnitAvoidPower.setFontColor(NGUILabel.FontColor.WHITE);
			textList.Add(textUnitAvoidPower);
		}
		textUnitAvoidPower.setText(unit.getParamStringAvoidPower());
		//---------------------
		if (textUnitAddAttackPower == null) {
			textUnitAddAttackPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAddAttackPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAddAttackPower.setFontSize(22);
			textList.Add(textUnitAddAttackPower);
		}
		// Battle-value changes follow the same rules as the stat changes: zero clears the text,
		// and colour carries the sign.
		int addValue10 = changeParamAddAttackPowerBoth;
		if (addValue10 == 0) {
			textUnitAddAttackPower.setText(string.Empty);
		} else {
			textUnitAddAttackPower.setText("" + Mathf.Abs(addValue10));
			if (0 < addValue10) {
				textUnitAddAttackPower.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitAddAttackPower.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitAddHitPower == null) {
			textUnitAddHitPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAddHitPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAddHitPower.setFontSize(22);
			textList.Add(textUnitAddHitPower);
		}
		int addValue11 = changeParamAddHitPower;
		if (addValue11 == 0) {
			textUnitAddHitPower.setText(string.Empty);
		} else {
			textUnitAddHitPower.setText("" + Mathf.Abs(addValue11));
			if (0 < addValue11) {
				textUnitAddHitPower.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitAddHitPower.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitAddSpHit == null) {
			textUnitAddSpHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAddSpHit.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAddSpHit.setFontSize(22);
			textList.Add(textUnitAddSpHit);
		}
		int addValue12 = changeParamAddCritical;
		if (addValue12 == 0) {
			textUnitAddSpHit.setText(string.Empty);
		} else {
			textUnitAddSpHit.setText("" + Mathf.Abs(addValue12));
			if (0 < addValue12) {
				textUnitAddSpHit.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitAddSpHit.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		
		if (textUnitAddAvoidPower == null) {
			textUnitAddAvoidPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0.0f, 0.0f);
			textUnitAddAvoidPower.setAnchor(UIWidget.Pivot.TopRight);
			textUnitAddAvoidPower.setFontSize(22);
			textList.Add(textUnitAddAvoidPower);
		}
		int addValue13 = changeParamAddAvoidPower;
		if (addValue13 == 0) {
			textUnitAddAvoidPower.setText(string.Empty);
		} else {
			textUnitAddAvoidPower.setText("" + Mathf.Abs(addValue13));
			if (0 < addValue13) {
				textUnitAddAvoidPower.setFontColor(NGUILabel.FontColor.LIGHT_BLUE);
			} else {
				textUnitAddAvoidPower.setFontColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
		}
		//-------------------- position
		float offsetY = 0.0f;
		// Row i of textPosition positions textList[i], so the order in which labels are added
		// above must match the table. offsetY is 0, and each y is lowered by 100.
		for (int i = 0; i < textList.Count; i++) {

			if (textList[i] != null) {
				textList[i].setXY(textPosition[i, 0], offsetY + textPosition[i, 1] - 100);
			}
		}
		
	}
	/// <summary>
	/// Fills haveItemList with hand slots 0 to 4 in order, stopping at the first slot whose icon
	/// comes back null, then adds buyNum icons of the shop item marked as new. positionCounter is
	/// shared, so purchases take the next free slots. With 2 hand items, the first purchase goes to
	/// slot 2 at (160, -214) and its background turns (1, 0.4, 0.4).
	/// </summary>
	private void initList() {
		haveItemList = new List<ItemIcon>();
		
		int positionCounter = 0;
		
		handItemNum = 0;
		for (int i = 0; i < 5; i++) {
			ItemIcon itemIcon = getItemIcon(i, itemPosition[positionCounter, 0], itemPosition[positionCounter, 1] - 100);
			if (itemIcon != null) {
				haveItemList.Add(itemIcon);
				handItemNum++;
				positionCounter++;
			} else {
				break;
			}
		}
		
		// Purchase icons show the item's full maxUseCounter; types other than 1 and 2 leave it at
		// 0.
		int buyItemMaxUseCounter = 0;
		if (buyShopData.itemType == 1) {
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(buyShopData.itemId);
			buyItemMaxUseCounter = weaponData.maxUseCounter;
		} else if (buyShopData.itemType == 2) {
			ItemMasterData.Data itemData = ItemMasterData.Get(buyShopData.itemId);
			buyItemMaxUseCounter = itemData.maxUseCounter;
		}
		// A purchase icon that comes back null takes no slot and no tint.
		for (int i = 0; i < buyNum; i++) {
			ItemIcon itemIcon = getItemIcon(buyShopData.itemType, buyShopData.itemId, buyItemMaxUseCounter, itemPosition[positionCounter, 0], itemPosition[positionCounter, 1] - 100);
			if (itemIcon != null) {
				itemIcon.setNewIcon(true);
				haveItemList.Add(itemIcon);
				itemWindowBgList[positionCounter].color = new Color(1f, 0.4f, 0.4f);
				positionCounter++;
			}
		}
		
	}
	/// <summary>
	/// Acts only in STATE_WAIT: it marks the cancel button as decided and starts the close slide.
	/// </summary>
	private void OnButtonBack(GameObject _go) {
		if (state == STATE_WAIT) {
			buttonBack.Decision(0.0f);
			setState(STATE_CLOSE);
		}
	}
	//--------------------------------------------------------- open close
	
	public void open() {
		setState(ShopUnitDetailInfoWindow.STATE_OPEN);
	}
	
	/// <summary>
	/// Starts the slide-out from any state and destroys the labels and icons at once.
	/// </summary>
	public void close() {
		setState(ShopUnitDetailInfoWindow.STATE_CLOSE);
	}
	
	/// <summary>
	/// True only in STATE_NON, which the window is in before its first open and again 0.3 s after
	/// close().
	/// </summary>
	public bool checkFinish() {
		if (state == ShopUnitDetailInfoWindow.STATE_NON) {
			return true;
		}
		return false;
	}
	//--------------------------------------------------------- normal
	
	private bool checkItem(int _index) {
		if (unit.getHandItemType(_index) == 0) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Builds the icon for hand slot _index. For weapons (type 1), a use count of 0 is coloured
	/// deep raspberry, the equipped slot gets the equip mark, and a nonzero checkClassWeaponLimit
	/// result adds the non-equip mark. It returns null when the slot's type is neither 1 nor 2,
	/// which ends the hand loop in initList.
	/// </summary>
	private ItemIcon getItemIcon(int _index, float _x, float _y) {
		int itemCounter = unit.getHandItemCounter(_index);
		ItemIcon itemIconObject = getItemIcon(unit.getHandItemType(_index), unit.getHandItemId(_index), itemCounter, _x, _y);
		if (unit.getHandItemType(_index) == 1) {
			if (itemCounter == 0) {
				itemIconObject.setItemCounterColor(NGUILabel.FontColor.DEEP_RASPBERRY);
			}
			if (unit.getEquipWeaponIndex() == _index) {
				itemIconObject.setEquipIcon(true);
			}
			if (unit.checkClassWeaponLimit(_index) != 0) {
				itemIconObject.setNonEquipIcon(true);
			}
		}
		return itemIconObject;
	}
	
	/// <summary>
	/// Shared icon builder; a negative count is shown as "∞". Types 1 and 2 differ only in which
	/// master table supplies the name and info and in the type passed to ItemIconObject. Any other
	/// type returns null.
	/// </summary>
	private ItemIcon getItemIcon(int _itemType, int _itemId, int _itemCount, float _x, float _y) {
		string labelCountText;
		if (_itemCount < 0) {
			labelCountText = "∞";
		} else {
			labelCountText = "" + _itemCount;
		}

		if (_itemType == 1) {
			int itemId = _itemId;
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(itemId);
			ItemIcon icon = ItemIcon.CreateObject(gameObject, weaponData.name, weaponData.info, labelCountText, _x, _y);
			icon.layerUp();
			icon.setBgSpriteActive(false);
			// Image child at x -130 on the icon, with its frame hidden and scaled to 0.8.
			ItemIconObject itemIconObject = ItemIconObject.CreateObject(icon.gameObject, -130, 0, 1, itemId);
			itemIconObject.layerUp();
			itemIconObject.setFrameActive(false);
			Util.set_scale(itemIconObject.gameObject, 0.8f, 0.8f);
			icon.setItemIcon(itemIconObject);

			// Releasing the icon calls onItemIcon, which finds the icon by matching its game
			// object in haveItemList.
			MyEventListener mel = MyEventListener.Get(icon.gameObject);
			mel.onUp = onItemIcon;
			return icon;
		} else if (_itemType == 2) {
			int itemId = _itemId;
			ItemMasterData.Data itemData = ItemMasterData.Get(itemId);
			ItemIcon icon = ItemIcon.CreateObject(gameObject, itemData.name, itemData.info, labelCountText, _x, _y);
			icon.layerUp();
			icon.setBgSpriteActive(false);
			ItemIconObject itemIconObject = ItemIconObject.CreateObject(icon.gameObject, -130, 0, 2, itemId);
			itemIconObject.layerUp();
			itemIconObject.setFrameActive(false);
			Util.set_scale(itemIconObject.gameObject, 0.8f, 0.8f);
			icon.setItemIcon(itemIconObject);

			MyEventListener mel = MyEventListener.Get(icon.gameObject);
			mel.onUp = onItemIcon;
			return icon;
		}
		return null;
	}
	
	/// <summary>
	/// Opens a weapon detail window for type 1 or an item detail window for type 2, with its start
	/// sound off. The detail window's onFinish returns this window to STATE_WAIT.
	/// </summary>
	private void drawItemDetailInfo (int _itemType, int _itemId, int _itemCount) {
		if (_itemType == 1) {
			WeaponDetailWindow itemDetail = WeaponDetailWindow.CreateObject(true, false);

			itemDetail.startSeFlg = false;
			itemDetail.SetData(_itemId ,_itemCount);
			itemDetail.SetStart();
			itemDetail.onFinish += () => { setState(STATE_WAIT); };
		} else if (_itemType == 2) {
			ItemDetailWindow itemDetail = ItemDetailWindow.CreateObject(true, false);

			itemDetail.startSeFlg = false;
			itemDetail.SetData(_itemId, _itemCount);
			itemDetail.SetStart();
			itemDetail.onFinish += () => { setState(STATE_WAIT); };
		}
	}
//-------------------------------------
	private void OnButtonBuy(GameObject _go) {
		if (state == STATE_WAIT) {
			buttonBuy.Decision(0.0f);
			buttonBack.Cancel(0.0f);
			if (onFinishBuy != null) {
				onFinishBuy();
			}
		}
	}
	
	/// <summary>
	/// Acts only in STATE_WAIT: it marks cancel as decided and buy as cancelled, then raises
	/// onFinishClose if it is set. The state stays the same until close() is called.
	/// </summary>
	private void OnButtonClose(GameObject _go) {
		if (state == STATE_WAIT) {
			buttonBuy.Cancel(0.0f);
			buttonBack.Decision(0.0f);
			if (onFinishClose != null) {
				onFinishClose();
			}
		}
	}
	
	/// <summary>
	/// Acts only in STATE_WAIT. The matched index becomes selectItemIndex and picks the highlight
	/// with the same index.
	/// </summary>
	private void onItemIcon(GameObject _go) {
		if (state == STATE_WAIT) {
			for (int i = 0; i < haveItemList.Count; i++) {
				if (haveItemList[i].gameObject == _go) {
					if (GlobalData.Get().soundManager != null) {GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0);}
					selectItemIndex = i;
					// Turning an active highlight off first means a repeat tap on the same icon
					// enables it again rather than leaving it unchanged.
					if (itemSelectEffectList[i].activeSelf) {
						itemSelectEffectList[i].SetActive(false);
					}
					itemSelectEffectList[i].SetActive(true);
					// Further taps are ignored until the detail window's onFinish sets STATE_WAIT
					// again.
					setState(STATE_ITEM_ICON_WAIT);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the scale to 0 and tweens it to Vector3.one, passing 0.3 and _waitTime as the two
	/// timing arguments of MyTween.Add.
	/// </summary>
	private void setLevelUpParamWindowInit(Transform _tra, float _waitTime) {
		Util.set_scale(_tra.gameObject, 0.0f, 0.0f);
		MyTween myTween = MyTween.Add(_tra.gameObject, 0.3f, _waitTime, MyTween.Loop.ONCE).Scale(Vector3.one);
	}
}

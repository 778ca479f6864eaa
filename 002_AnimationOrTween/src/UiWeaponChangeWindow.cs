/*
 * Runs a battle preview that slides an ally panel, an enemy panel and two character portraits onto
 * the screen. It shows each side's level, HP, weapon, damage, hit and critical figures, and lets
 * the player cycle the ally's weapon before confirming or cancelling. open() stores the two units,
 * picks starting weapons and starts the slide-in. After that, Update and setState drive an integer
 * state machine in which every input handler acts only in state 2. Closing slides everything back
 * out and, 0.3 seconds later, reports a decision or a cancel to the game manager according to
 * buttonOnId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The int constants below are the values stored in state; setState runs the entry actions for each
/// value and Update polls timers for the timed ones.
/// </summary>
public class UiWeaponChangeWindow : MonoBehaviour
{
	/// <summary>
	/// Idle and hidden; Update sets this once the close slide has finished and the panels are
	/// deactivated.
	/// </summary>
	public const int STATE_NON = 0;

	/// <summary>
	/// Entered from open(); Update waits on the 0.4 second timer started there, then builds the
	/// labels and moves to STATE_WAIT.
	/// </summary>
	public const int STATE_OPEN = 1;

	/// <summary>
	/// The only state that accepts input: each handler returns early in any other state, and
	/// setState turns touchArea and the status-icon colliders on when entering it and off when
	/// leaving it.
	/// </summary>
	public const int STATE_WAIT = 2;

	/// <summary>
	/// Slide-out; after its 0.3 second timer Update notifies the game manager, destroys the icons
	/// and drops to STATE_NON.
	/// </summary>
	public const int STATE_CLOSE = 3;

	/// <summary>
	/// A 0.3 second pause after the decision button, then STATE_CLOSE, so the window stays up while
	/// the button plays its decision effect.
	/// </summary>
	public const int STATE_DECISION = 4;

	/// <summary>
	/// Opens a weapon detail window for the ally's equipped weapon; its onFinish moves to
	/// STATE_WEAPON_INFO_CLOSE.
	/// </summary>
	public const int STATE_WEAPON_INFO_OPEN_ALLY = 5;

	public const int STATE_WEAPON_INFO_OPEN_ENEMY = 6;

	/// <summary>
	/// A 0.3 second pause after a weapon detail window finishes, then back to STATE_WAIT.
	/// </summary>
	public const int STATE_WEAPON_INFO_CLOSE = 7;

	/// <summary>
	/// Hands the ally unit to the game manager's status screen; Update takes no action in this
	/// state or in STATE_DECISION_UNIT_INFO_ENEMY.
	/// </summary>
	public const int STATE_DECISION_UNIT_INFO_ALLY = 8;

	public const int STATE_DECISION_UNIT_INFO_ENEMY = 9;

	/// <summary>
	/// Entered from STATE_WAIT when a status-icon manager starts; Update returns at once, and the
	/// manager's onFinish puts the window back to STATE_WAIT.
	/// </summary>
	public const int STATE_DECISION_ABNORMAL_STATE = 10;

	/// <summary>
	/// A generic delay: setWaitState stores the target state and duration, and Update switches to
	/// nextState once the timer expires.
	/// </summary>
	public const int STATE_WAIT_TIME = 11;

	/// <summary>
	/// Public so callers can read it; checkClose is the shown way to test it against the constants.
	/// </summary>
	public int state;

	/// <summary>
	/// Distance of the attack being previewed; it is used to count usable weapons, to check the
	/// equipped weapon's range and to pick the next weapon.
	/// </summary>
	private int attackRange;

	/// <summary>
	/// Chooses which buttons open() creates, and is passed to MapUtil as given for the enemy's
	/// figures and inverted for the ally's.
	/// </summary>
	private bool counterFlag;

	/// <summary>
	/// Horizontal correction for screens wider or narrower than 640 units: -screenWidth/2 + 320.
	/// For example, a width of 1136 gives -568 + 320 = -248, and a width of 640 gives 0.
	/// </summary>
	private float screenAdjustX;

	/// <summary>
	/// Vertical anchor for the window, the buttons and every label: -screenHeight/2 + 507. For
	/// example, a height of 1136 gives -61.
	/// </summary>
	private float baseY;

	/// <summary>
	/// When set, the button that would let the player back out or pick a weapon is left out; it
	/// must be set before open() to affect the buttons created in STATE_OPEN.
	/// </summary>
	private bool autoFlag;

	private bool weaponInfoOpenFlag;

	private GameObject PlayerObject;

	private GameObject EnemyObject;

	/// <summary>
	/// Rest X of the ally panel with screenAdjustX removed; open() and STATE_CLOSE place it 500 -
	/// screenAdjustX to the right of this value for the off-screen position.
	/// </summary>
	private float playerBaseX;

	private float enemyBaseX;

	private List<GameObject> playerObjectList;

	private List<GameObject> enemyObjectList;

	private UiUnitCommandButton buttonDecision;

	private UiUnitCommandButton buttonCancel;

	private GameObject buttonUnitInfoDecisionAlly;

	private GameObject buttonUnitInfoDecisionEnemy;

	private GameObject buttonItemInfoDecisionAlly;

	private GameObject buttonItemInfoDecisionEnemy;

	/// <summary>
	/// Which button ended the window: 0 for decision, 1 for cancel, -1 for close(). Update's close
	/// step calls the manager only for 0 or 1.
	/// </summary>
	private int buttonOnId;

	private GameObject weaponPlate_1;

	private GameObject weaponPlate_2;

	private GameObject weaponChangePlate_1;

	private GameObject weaponChangePlate_2;

	private GameObject weaponChangePlate_3;

	private GameObject buttonWeaponChangeColliderLeft;

	private GameObject buttonWeaponChangeColliderRight;

	private GameObject buttonWeaponChangeDicisionLeft;

	private GameObject buttonWeaponChangeDicisionRight;

	private GameObject doubleAttackAlly;

	private GameObject doubleAttackEnemy;

	private GameObject buttonWeaponInfoLeft;

	private GameObject buttonWeaponInfoRight;

	private GameObject touchArea;

	/// <summary>
	/// Reused in open(): first the enemy's count of weapons usable at attackRange, then the ally's.
	/// setState(STATE_OPEN) later reads the ally's value.
	/// </summary>
	private int weaponNumber;

	private ItemIconObject itemIconObject_1;

	private ItemIconObject itemIconObject_2;

	private GameObject plateLeft_P;

	private GameObject plateLeft_E;

	private GameObject plateRight_P;

	private GameObject plateRight_E;

	/// <summary>
	/// Portrait sprites that slide in with the panels; their base X values are stored the same way
	/// as the panel ones.
	/// </summary>
	private SpriteRenderer advChara_1;

	private SpriteRenderer advChara_2;

	private float charaBaseX_1;

	private float charaBaseX_2;

	/// <summary>
	/// The _1 figures are the ally attacking the enemy and the _2 figures the enemy attacking the
	/// ally; damageKeisan fills all six and the text setters display them.
	/// </summary>
	private int drawAttack_1;

	private int drawHit_1;

	private int drawCritical_1;

	private int drawAttack_2;

	private int drawHit_2;

	private int drawCritical_2;

	private UnitObject unitAlly;

	private UnitObject unitEnemy;

	/// <summary>
	/// X-scaled to current HP over max HP in open(); for example, 15 of 20 HP gives a scale of
	/// 0.75.
	/// </summary>
	private GameObject allyHpGauge;

	private GameObject enemyHpGauge;

	private GameObject allyHpGauge_2;

	private GameObject enemyHpGauge_2;

	private GameObject allyHpGauge_3;

	private GameObject enemyHpGauge_3;

	private AbnormalStateIconManager abnormalStateIconManagerAlly;

	private AbnormalStateIconManager abnormalStateIconManagerEnemy;

	private List<SpriteRenderer> spriteRendererList;

	/// <summary>
	/// Twenty x,y offsets, one per label in textList order. createText subtracts screenAdjustX from
	/// the x of the first ten (ally) rows, adds it to the last ten (enemy) rows, and adds baseY to
	/// every y.
	/// </summary>
	private static float[,] textPosition = new float[,]
	{
		{
			68f,
			-182f
		},
		{
			235f,
			-188f
		},
		{
			196f,
			-269f
		},
		{
			196f,
			-277f
		},
		{
			114f,
			-223f
		},
		{
			96f,
			-239f
		},
		{
			124f,
			-313f
		},
		{
			260f,
			-313f
		},
		{
			124f,
			-344f
		},
		{
			298f,
			-357f
		},
		{
			-200f,
			-182f
		},
		{
			-235f,
			-188f
		},
		{
			-134f,
			-269f
		},
		{
			-134f,
			-277f
		},
		{
			-210f,
			-223f
		},
		{
			-228f,
			-239f
		},
		{
			-192f,
			-313f
		},
		{
			-54f,
			-313f
		},
		{
			-54f,
			-344f
		},
		{
			-298f,
			-357f
		}
	};

	/// <summary>
	/// Every label createText builds, in the order that matches textPosition rows; STATE_CLOSE
	/// destroys them all and sets the list to null.
	/// </summary>
	private List<NGUILabel> textList;

	private NGUILabel textUnitName_1;

	private NGUILabel textUnitLevel_1;

	private NGUILabel textUnitWeapon_1;

	private NGUILabel textUnitWeaponCounter_1;

	private NGUILabel textUnitHp_1;

	private NGUILabel textUnitMaxHp_1;

	private NGUILabel textUnitAttack_1;

	private NGUILabel textUnitHit_1;

	private NGUILabel textUnitCritical_1;

	private NGUILabel textUnitMove_1;

	private NGUILabel textUnitAttribute_1;

	private NGUILabel textUnitName_2;

	private NGUILabel textUnitLevel_2;

	private NGUILabel textUnitWeapon_2;

	private NGUILabel textUnitWeaponCounter_2;

	private NGUILabel textUnitHp_2;

	private NGUILabel textUnitMaxHp_2;

	private NGUILabel textUnitAttack_2;

	private NGUILabel textUnitHit_2;

	private NGUILabel textUnitCritical_2;

	private NGUILabel textUnitMove_2;

	private NGUILabel textUnitAttribute_2;

	/// <summary>
	/// Target and delay for STATE_WAIT_TIME, set together by setWaitState before it enters that
	/// state.
	/// </summary>
	private int nextState;

	private float nextStateWaitTime;

	/// <summary>
	/// One timer shared by states 1, 3, 4, 7 and 11; entering any of them, or calling open(),
	/// replaces it, so only the latest wait is tracked.
	/// </summary>
	private WaitTimeObject waitTime;

	/// <summary>
	/// Caches every child the window uses, so each named child must exist under the prefab or the
	/// lookup throws.
	/// </summary>
	private void Start()
	{
		// The whole window is moved to baseY first, so later child positions and button Y values
		// are relative to that anchor.
		this.baseY = -GlobalData.Get().screenHeight / 2f + 507f;
		Util.set_y(base.gameObject, this.baseY);
		this.screenAdjustX = -GlobalData.Get().screenWidth / 2f + 320f;
		this.spriteRendererList = new List<SpriteRenderer>();
		// Applies the sorting layer only to descendants that exist now; icons, labels and buttons
		// created later are not covered.
		this.setLayer(base.transform);
		this.PlayerObject = base.transform.FindChild("charaInfoWindowAlly").gameObject;
		this.EnemyObject = base.transform.FindChild("charaInfoWindowEnemy").gameObject;
		this.touchArea = base.transform.FindChild("touchArea").gameObject;
		// The ally side subtracts screenAdjustX and the enemy side adds it, because the two panels
		// move off toward opposite edges.
		this.playerBaseX = this.PlayerObject.transform.localPosition.x - this.screenAdjustX;
		this.enemyBaseX = this.EnemyObject.transform.localPosition.x + this.screenAdjustX;
		// The enemy panel's plate children become the "left" plates and the ally panel's become
		// the "right" plates; setAttributePlate relies on this pairing.
		GameObject gameObject = this.PlayerObject.transform.FindChild("plate").gameObject;
		GameObject gameObject2 = this.EnemyObject.transform.FindChild("plate").gameObject;
		this.plateLeft_P = gameObject2.transform.FindChild("PLAYER").gameObject;
		this.plateLeft_E = gameObject2.transform.FindChild("ENEMY").gameObject;
		this.plateRight_P = gameObject.transform.FindChild("PLAYER").gameObject;
		this.plateRight_E = gameObject.transform.FindChild("ENEMY").gameObject;
		this.advChara_1 = (SpriteRenderer)base.transform.FindChild("charaAlly").GetComponent("SpriteRenderer");
		this.advChara_2 = (SpriteRenderer)base.transform.FindChild("charaEnemy").GetComponent("SpriteRenderer");
		this.charaBaseX_1 = this.advChara_1.transform.localPosition.x - this.screenAdjustX;
		this.charaBaseX_2 = this.advChara_2.transform.localPosition.x + this.screenAdjustX;
		this.allyHpGauge = this.PlayerObject.transform.FindChild("hpGauge").gameObject;
		this.enemyHpGauge = this.EnemyObject.transform.FindChild("hpGauge").gameObject;
		this.weaponPlate_1 = this.PlayerObject.transform.FindChild("battle status_B_2").gameObject;
		this.weaponPlate_2 = this.PlayerObject.transform.FindChild("battle status_B_3").gameObject;
		this.buttonWeaponChangeColliderLeft = this.PlayerObject.transform.FindChild("weaponChangeButtonLeft").gameObject;
		this.buttonWeaponChangeColliderRight = this.PlayerObject.transform.FindChild("weaponChangeButtonRight").gameObject;
		// The two arrow colliders cycle the ally's weapon, and both handlers check for STATE_WAIT.
		MyEventListener.Get(this.buttonWeaponChangeColliderLeft).onUp = new MyEventListener.VoidDelegate(this.OnButtonWeaponChangeLeft);
		MyEventListener.Get(this.buttonWeaponChangeColliderRight).onUp = new MyEventListener.VoidDelegate(this.OnButtonWeaponChangeRight);
		this.buttonWeaponChangeDicisionLeft = this.buttonWeaponChangeColliderLeft.transform.FindChild("decision").gameObject;
		this.buttonWeaponChangeDicisionRight = this.buttonWeaponChangeColliderRight.transform.FindChild("decision").gameObject;
		this.doubleAttackAlly = this.PlayerObject.transform.FindChild("doubleAttack").gameObject;
		this.doubleAttackEnemy = this.EnemyObject.transform.FindChild("doubleAttack").gameObject;
		// The double-attack markers bob 8 units right and back for as long as the object lives;
		// other code only toggles their visibility.
		MyTween.Add(this.doubleAttackAlly, 0.5f, 0f, MyTween.Loop.PING_PONG_LOOP).Move(new Vector3(this.doubleAttackAlly.transform.localPosition.x + 8f, this.doubleAttackAlly.transform.localPosition.y), null);
		MyTween.Add(this.doubleAttackEnemy, 0.5f, 0f, MyTween.Loop.PING_PONG_LOOP).Move(new Vector3(this.doubleAttackEnemy.transform.localPosition.x + 8f, this.doubleAttackEnemy.transform.localPosition.y), null);
		Transform transform = this.PlayerObject.transform.FindChild("unitInfoButton");
		Transform transform2 = this.EnemyObject.transform.FindChild("unitInfoButton");
		MyEventListener.Get(transform.gameObject).onUp = new MyEventListener.VoidDelegate(this.charaDetailButtonAllyUp);
		MyEventListener.Get(transform2.gameObject).onUp = new MyEventListener.VoidDelegate(this.charaDetailButtonEnemyUp);
		this.buttonUnitInfoDecisionAlly = transform.FindChild("decision").gameObject;
		this.buttonUnitInfoDecisionEnemy = transform2.FindChild("decision").gameObject;
		this.buttonWeaponInfoRight = this.PlayerObject.transform.FindChild("weaponIconButton").gameObject;
		this.buttonWeaponInfoLeft = this.EnemyObject.transform.FindChild("weaponIconButton").gameObject;
		MyEventListener.Get(this.buttonWeaponInfoRight).onUp = new MyEventListener.VoidDelegate(this.onWeaponIconAlly);
		MyEventListener.Get(this.buttonWeaponInfoLeft).onUp = new MyEventListener.VoidDelegate(this.onWeaponIconEnemy);
		this.buttonItemInfoDecisionAlly = this.buttonWeaponInfoRight.transform.FindChild("decision").gameObject;
		this.buttonItemInfoDecisionEnemy = this.buttonWeaponInfoLeft.transform.FindChild("decision").gameObject;
		this.abnormalStateIconManagerAlly = this.PlayerObject.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		// The icon managers are optional at this point, but setState later calls setIconCollider
		// on both without a check.
		if (this.abnormalStateIconManagerAlly != null)
		{
			this.abnormalStateIconManagerAlly.Init();
			AbnormalStateIconManager allyManager = this.abnormalStateIconManagerAlly;
			// An icon animation starting while the window waits for input blocks input by moving
			// to STATE_DECISION_ABNORMAL_STATE; starts in other states leave the state alone.
			allyManager.onStart = (Action)Delegate.Combine(allyManager.onStart, new Action(delegate()
			{
				if (this.state == 2)
				{
					this.setState(10);
				}
			}));
			// Returns to STATE_WAIT whatever the current state is when the icon animation
			// finishes.
			allyManager.onFinish = (Action)Delegate.Combine(allyManager.onFinish, new Action(delegate()
			{
				this.setState(2);
			}));
		}
		this.abnormalStateIconManagerEnemy = this.EnemyObject.transform.FindChild("abnormalStateIcon").GetComponent<AbnormalStateIconManager>();
		if (this.abnormalStateIconManagerEnemy != null)
		{
			this.abnormalStateIconManagerEnemy.Init();
			AbnormalStateIconManager enemyManager = this.abnormalStateIconManagerEnemy;
			enemyManager.onStart = (Action)Delegate.Combine(enemyManager.onStart, new Action(delegate()
			{
				if (this.state == 2)
				{
					this.setState(10);
				}
			}));
			enemyManager.onFinish = (Action)Delegate.Combine(enemyManager.onFinish, new Action(delegate()
			{
				this.setState(2);
			}));
		}
	}

	/// <summary>
	/// Polls the timer of the current timed state each frame; states 0, 2, 5, 6, 8, 9 and 10 wait
	/// on events instead.
	/// </summary>
	private void Update()
	{
		if (this.state == 1)
		{
			// Labels are built only after the 0.4 second slide-in delay, and the timer is cleared
			// so this runs once per open().
			if (this.waitTime != null && this.waitTime.checkWaitTime())
			{
				this.createText();
				this.setState(2);
				this.waitTime = null;
			}
		}
		else if (this.state == 3)
		{
			// At this point the panels have finished their 0.3 second slide-out tween.
			if (this.waitTime != null && this.waitTime.checkWaitTime())
			{
				// A value of -1 from close() matches neither branch, so an external close reports
				// nothing back to the game manager.
				if (this.buttonOnId == 0)
				{
					GlobalData.Get().gameManager.uiWeaponChangeDecition(0);
				}
				else if (this.buttonOnId == 1)
				{
					GlobalData.Get().gameManager.uiWeaponChangeCancel();
				}
				// The icons were already destroyed on entry to STATE_CLOSE, so these checks
				// usually find null.
				if (this.itemIconObject_1 != null)
				{
					UnityEngine.Object.Destroy(this.itemIconObject_1.gameObject);
					this.itemIconObject_1 = null;
				}
				if (this.itemIconObject_2 != null)
				{
					UnityEngine.Object.Destroy(this.itemIconObject_2.gameObject);
					this.itemIconObject_2 = null;
				}
				this.advChara_1.gameObject.SetActive(false);
				this.advChara_2.gameObject.SetActive(false);
				this.PlayerObject.SetActive(false);
				this.EnemyObject.SetActive(false);
				this.setState(0);
			}
		}
		else if (this.state == 4)
		{
			// After the decision pause, this enters the normal close sequence with buttonOnId
			// still 0.
			if (this.waitTime != null && this.waitTime.checkWaitTime())
			{
				this.setState(3);
			}
		}
		else if (this.state != 8 && this.state != 9)
		{
			// Input is blocked until the icon manager's onFinish sets STATE_WAIT.
			if (this.state == 10)
			{
				return;
			}
			if (this.state == 7)
			{
				if (this.waitTime.checkWaitTime())
				{
					this.setState(2);
				}
			}
			else if (this.state == 11 && this.waitTime.checkWaitTime())
			{
				this.setState(this.nextState);
			}
		}
	}

	/// <summary>
	/// Runs exit actions for STATE_WAIT, stores the new state, then runs the entry actions for it.
	/// </summary>
	private void setState(int _state)
	{
		// Leaving STATE_WAIT always disables input. Setting STATE_WAIT again while in it turns
		// input off and then back on.
		if (this.state == 2)
		{
			this.touchArea.SetActive(false);
			this.abnormalStateIconManagerAlly.setIconCollider(false);
			this.abnormalStateIconManagerEnemy.setIconCollider(false);
		}
		this.state = _state;
		// Button set by counterFlag and autoFlag: with counterFlag, cancel is always created and
		// decision only when not auto and the ally has at least one usable weapon; without it,
		// decision is always created and cancel only when not auto.
		if (this.state == 1)
		{
			if (this.counterFlag)
			{
				// weaponNumber holds the ally's count here, because open() assigns it last.
				if (!this.autoFlag && 0 < this.weaponNumber)
				{
					this.buttonDecision = UiUnitCommandButton.CreateObject(base.gameObject, 17, -267f, -440f);
					this.buttonDecision.setY(this.baseY);
				}
				this.buttonCancel = UiUnitCommandButton.CreateObject(base.gameObject, 2, 53f, -440f, true);
				this.buttonCancel.setY(this.baseY);
			}
			else
			{
				this.buttonDecision = UiUnitCommandButton.CreateObject(base.gameObject, 5, -267f, -440f);
				this.buttonDecision.setY(this.baseY);
				if (!this.autoFlag)
				{
					this.buttonCancel = UiUnitCommandButton.CreateObject(base.gameObject, 3, 53f, -440f, true);
					this.buttonCancel.setY(this.baseY);
				}
			}
			// Either button may be missing, so the handlers are wired only to the ones that were
			// built.
			if (this.buttonDecision != null)
			{
				MyEventListener.Get(this.buttonDecision.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonDecition);
				this.buttonDecision.open(0f);
			}
			if (this.buttonCancel != null)
			{
				MyEventListener.Get(this.buttonCancel.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonCancel);
				this.buttonCancel.open(0f);
			}
		}
		else if (this.state == 2)
		{
			this.touchArea.SetActive(true);
			this.abnormalStateIconManagerAlly.setIconCollider(true);
			this.abnormalStateIconManagerEnemy.setIconCollider(true);
		}
		else if (this.state == 3)
		{
			// Entry to close: the markers and labels go at once, the 0.3 second timer starts, and
			// the panels and portraits tween back to their off-screen X.
			this.doubleAttackAlly.SetActive(false);
			this.doubleAttackEnemy.SetActive(false);
			// The labels are parented to the shared uiPanel rather than this window, so they must
			// be destroyed here or they would outlive it.
			if (this.textList != null)
			{
				for (int i = 0; i < this.textList.Count; i++)
				{
					UnityEngine.Object.Destroy(this.textList[i].gameObject);
				}
				this.textList.Clear();
				this.textList = null;
			}
			this.waitTime = WaitTimeObject.startTime(0.3f);
			MyTween.Add(this.PlayerObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.playerBaseX + 500f - this.screenAdjustX, this.PlayerObject.transform.localPosition.y), null);
			MyTween.Add(this.EnemyObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.enemyBaseX - 500f + this.screenAdjustX, this.EnemyObject.transform.localPosition.y), null);
			MyTween.Add(this.advChara_1.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.charaBaseX_1 + 500f - this.screenAdjustX, this.advChara_1.transform.localPosition.y), null);
			MyTween.Add(this.advChara_2.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.charaBaseX_2 - 500f + this.screenAdjustX, this.advChara_2.transform.localPosition.y), null);
			// Buttons that already played decision() were set to null by their handler, so only
			// buttons still present are cancelled.
			if (this.buttonDecision != null)
			{
				this.buttonDecision.cancel(0f);
				this.buttonDecision = null;
			}
			if (this.buttonCancel != null)
			{
				this.buttonCancel.cancel(0f);
				this.buttonCancel = null;
			}
			if (this.itemIconObject_1 != null)
			{
				UnityEngine.Object.Destroy(this.itemIconObject_1.gameObject);
				this.itemIconObject_1 = null;
			}
			if (this.itemIconObject_2 != null)
			{
				UnityEngine.Object.Destroy(this.itemIconObject_2.gameObject);
				this.itemIconObject_2 = null;
			}
		}
		else if (this.state == 4)
		{
			// The decision pause; Update moves on to STATE_CLOSE when the timer expires.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (this.state == 5)
		{
			// The tap marker is hidden again as the detail window opens; the window reads the
			// unit's currently equipped weapon and counter.
			this.buttonItemInfoDecisionAlly.SetActive(false);
			WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true, false);
			weaponDetailWindow.SetData(this.unitAlly.getEquipWeaponId(), this.unitAlly.getEquipWeaponCounter());
			weaponDetailWindow.SetStart();
			// The only shown way out of this state: the detail window's finish callback.
			weaponDetailWindow.onFinish = (Action)Delegate.Combine(weaponDetailWindow.onFinish, new Action(delegate()
			{
				this.setState(7);
			}));
		}
		else if (this.state == 6)
		{
			this.buttonItemInfoDecisionEnemy.SetActive(false);
			WeaponDetailWindow weaponDetailWindow2 = WeaponDetailWindow.CreateObject(true, false);
			weaponDetailWindow2.SetData(this.unitEnemy.getEquipWeaponId(), this.unitEnemy.getEquipWeaponCounter());
			weaponDetailWindow2.SetStart();
			weaponDetailWindow2.onFinish = (Action)Delegate.Combine(weaponDetailWindow2.onFinish, new Action(delegate()
			{
				this.setState(7);
			}));
		}
		else if (this.state == 7)
		{
			// Short settle time before input is re-enabled in STATE_WAIT.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (this.state == 8)
		{
			// Passes the unit to the game manager's status view; the window stays in this state
			// until something outside Update changes it.
			this.buttonUnitInfoDecisionAlly.SetActive(false);
			GlobalData.Get().gameManager.uiStatusInfoButton(this.unitAlly);
		}
		else if (this.state == 9)
		{
			this.buttonUnitInfoDecisionEnemy.SetActive(false);
			GlobalData.Get().gameManager.uiStatusInfoButton(this.unitEnemy);
		}
		else if (this.state == 11)
		{
			// Starts the delay that setWaitState requested.
			this.waitTime = WaitTimeObject.startTime(this.nextStateWaitTime);
		}
	}

	/// <summary>
	/// Defers a state change so a tap marker can show first; the info buttons all pass 0.5 seconds,
	/// which is also the default.
	/// </summary>
	private void setWaitState(int _nextState, float _nextStateWaitTime = 0.5f)
	{
		this.nextState = _nextState;
		this.nextStateWaitTime = _nextStateWaitTime;
		this.setState(11);
	}

	/// <summary>
	/// Builds the twenty labels, positions them from textPosition, then fills in the combat
	/// figures; it runs once per open(), from Update's STATE_OPEN step.
	/// </summary>
	private void createText()
	{
		this.textList = new List<NGUILabel>();
		// The order of Add calls on each side (name, level, HP, max HP, weapon, counter, attack,
		// hit, critical, move) must match the rows of textPosition, and both sides must add the
		// same number of labels.
		this.textUnitName_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, this.unitAlly.getParamShortName(), 0f, 0f, 0);
		this.textUnitName_1.setWidth(400);
		this.textUnitName_1.setFontSize(20);
		this.textUnitName_1.setFontColor(1);
		this.textList.Add(this.textUnitName_1);
		this.textUnitLevel_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitAlly.getParamLevel(), 0f, 0f, 0);
		this.textUnitLevel_1.setWidth(150);
		this.textUnitLevel_1.setFontSize(18);
		this.textUnitLevel_1.setFontColor(1);
		this.textList.Add(this.textUnitLevel_1);
		this.textUnitHp_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitAlly.hpNow, 0f, 0f, 1);
		this.textUnitHp_1.setWidth(150);
		this.textUnitHp_1.setFontSize(32);
		this.textUnitHp_1.setEffectOutline(Color.black);
		this.textUnitHp_1.setFontColor(1);
		this.textList.Add(this.textUnitHp_1);
		this.textUnitMaxHp_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/" + this.unitAlly.getParamHpMax(), 0f, 0f, 0);
		this.textUnitMaxHp_1.setWidth(150);
		this.textUnitMaxHp_1.setFontSize(24);
		this.textUnitMaxHp_1.setEffectOutline(Color.black);
		this.textUnitMaxHp_1.setFontColor(1);
		this.textList.Add(this.textUnitMaxHp_1);
		// The weapon, counter, attack, hit and critical labels start empty and are filled by the
		// setWeaponInfoText methods below.
		this.textUnitWeapon_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 0);
		this.textUnitWeapon_1.setWidth(300);
		this.textUnitWeapon_1.setFontSize(18);
		this.textUnitWeapon_1.setFontColor(1);
		this.textList.Add(this.textUnitWeapon_1);
		this.textUnitWeaponCounter_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitWeaponCounter_1.setWidth(150);
		this.textUnitWeaponCounter_1.setFontSize(14);
		this.textUnitWeaponCounter_1.setFontColor(1);
		this.textList.Add(this.textUnitWeaponCounter_1);
		this.textUnitAttack_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitAttack_1.setWidth(150);
		this.textUnitAttack_1.setFontSize(24);
		this.textUnitAttack_1.setFontColor(1);
		this.textList.Add(this.textUnitAttack_1);
		this.textUnitHit_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitHit_1.setWidth(150);
		this.textUnitHit_1.setFontSize(24);
		this.textUnitHit_1.setFontColor(1);
		this.textList.Add(this.textUnitHit_1);
		this.textUnitCritical_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitCritical_1.setWidth(150);
		this.textUnitCritical_1.setFontSize(24);
		this.textUnitCritical_1.setFontColor(1);
		this.textList.Add(this.textUnitCritical_1);
		this.textUnitMove_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitAlly.getParamMoveDraw(), 0f, 0f, 2);
		this.textUnitMove_1.setWidth(150);
		this.textUnitMove_1.setFontSize(26);
		this.textUnitMove_1.setEffectOutline(Color.black);
		this.textUnitMove_1.setFontColor(1);
		this.textList.Add(this.textUnitMove_1);
		this.textUnitName_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, this.unitEnemy.getParamShortName(), 0f, 0f, 0);
		this.textUnitName_2.setWidth(400);
		this.textUnitName_2.setFontSize(20);
		this.textUnitName_2.setFontColor(1);
		this.textList.Add(this.textUnitName_2);
		this.textUnitLevel_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitEnemy.getParamLevel(), 0f, 0f, 0);
		this.textUnitLevel_2.setWidth(150);
		this.textUnitLevel_2.setFontSize(18);
		this.textUnitLevel_2.setFontColor(1);
		this.textList.Add(this.textUnitLevel_2);
		this.textUnitHp_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitEnemy.hpNow, 0f, 0f, 1);
		this.textUnitHp_2.setWidth(150);
		this.textUnitHp_2.setFontSize(32);
		this.textUnitHp_2.setFontColor(1);
		this.textUnitHp_2.setEffectOutline(Color.black);
		this.textList.Add(this.textUnitHp_2);
		this.textUnitMaxHp_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/" + this.unitEnemy.getParamHpMax(), 0f, 0f, 0);
		this.textUnitMaxHp_2.setWidth(150);
		this.textUnitMaxHp_2.setFontSize(24);
		this.textUnitMaxHp_2.setFontColor(1);
		this.textUnitMaxHp_2.setEffectOutline(Color.black);
		this.textList.Add(this.textUnitMaxHp_2);
		this.textUnitWeapon_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 0);
		this.textUnitWeapon_2.setWidth(300);
		this.textUnitWeapon_2.setFontSize(18);
		this.textUnitWeapon_2.setFontColor(1);
		this.textList.Add(this.textUnitWeapon_2);
		this.textUnitWeaponCounter_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitWeaponCounter_2.setWidth(150);
		this.textUnitWeaponCounter_2.setFontSize(14);
		this.textUnitWeaponCounter_2.setFontColor(1);
		this.textList.Add(this.textUnitWeaponCounter_2);
		this.textUnitAttack_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitAttack_2.setWidth(150);
		this.textUnitAttack_2.setFontSize(24);
		this.textUnitAttack_2.setFontColor(1);
		this.textList.Add(this.textUnitAttack_2);
		this.textUnitHit_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitHit_2.setWidth(150);
		this.textUnitHit_2.setFontSize(24);
		this.textUnitHit_2.setFontColor(1);
		this.textList.Add(this.textUnitHit_2);
		this.textUnitCritical_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 0f, 0f, 2);
		this.textUnitCritical_2.setWidth(150);
		this.textUnitCritical_2.setFontSize(24);
		this.textUnitCritical_2.setFontColor(1);
		this.textList.Add(this.textUnitCritical_2);
		this.textUnitMove_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + this.unitEnemy.getParamMoveDraw(), 0f, 0f, 2);
		this.textUnitMove_2.setWidth(150);
		this.textUnitMove_2.setFontSize(26);
		this.textUnitMove_2.setEffectOutline(Color.black);
		this.textUnitMove_2.setFontColor(1);
		this.textList.Add(this.textUnitMove_2);
		// With ten labels per side, num is 10, so row i places ally label i and row i+10 places
		// the enemy label at the same index.
		int num = this.textList.Count / 2;
		for (int i = 0; i < num; i++)
		{
			this.textList[i].setXY(UiWeaponChangeWindow.textPosition[i, 0] - this.screenAdjustX, this.baseY + UiWeaponChangeWindow.textPosition[i, 1]);
			this.textList[i + num].setXY(UiWeaponChangeWindow.textPosition[i + num, 0] + this.screenAdjustX, this.baseY + UiWeaponChangeWindow.textPosition[i + num, 1]);
		}
		// Figures must be computed before either text setter runs, because both read the draw
		// fields.
		this.damageKeisan();
		this.setWeaponInfoTextEnemy();
		this.setWeaponInfoTextAlly();
	}

	/// <summary>
	/// Depth-first walk over every descendant of _t (not _t itself) that moves each found
	/// SpriteRenderer to the MAP_INFO sorting layer and records it.
	/// </summary>
	private void setLayer(Transform _t)
	{
		for (int i = 0; i < _t.childCount; i++)
		{
			Transform child = _t.GetChild(i);
			this.setLayer(child);
			SpriteRenderer spriteRenderer = (SpriteRenderer)child.GetComponent("SpriteRenderer");
			if (spriteRenderer != null)
			{
				this.spriteRendererList.Add(spriteRenderer);
				spriteRenderer.sortingLayerName = "MAP_INFO";
			}
		}
	}

	/// <summary>
	/// Only affects which buttons the next setState(STATE_OPEN) creates.
	/// </summary>
	public void setAutoFlag(bool _flag)
	{
		this.autoFlag = _flag;
	}

	/// <summary>
	/// Recomputes both directions of the combat preview from each unit's current weapon.
	/// </summary>
	private void damageKeisan()
	{
		// The enemy's figures pass counterFlag as given; the ally's figures below pass its
		// inverse.
		this.drawAttack_2 = MapUtil.getAttackDamage(this.unitEnemy, this.unitAlly, 0, 0, this.counterFlag);
		// Negative damage is shown as 0.
		if (this.drawAttack_2 < 0)
		{
			this.drawAttack_2 = 0;
		}
		// Hit chance uses the defender's terrain avoid, so the ally's value feeds the enemy's hit
		// and the enemy's value feeds the ally's hit.
		int terrainAvoid = this.unitAlly.getTerrainAvoid();
		this.drawHit_2 = MapUtil.getParcentBattleHit(this.unitEnemy, this.unitAlly, terrainAvoid, this.counterFlag);
		this.drawCritical_2 = MapUtil.getParcentBattleCritical(this.unitEnemy, this.unitAlly, this.counterFlag);
		this.drawAttack_1 = MapUtil.getAttackDamage(this.unitAlly, this.unitEnemy, 0, 0, !this.counterFlag);
		if (this.drawAttack_1 < 0)
		{
			this.drawAttack_1 = 0;
		}
		terrainAvoid = this.unitEnemy.getTerrainAvoid();
		this.drawHit_1 = MapUtil.getParcentBattleHit(this.unitAlly, this.unitEnemy, terrainAvoid, !this.counterFlag);
		this.drawCritical_1 = MapUtil.getParcentBattleCritical(this.unitAlly, this.unitEnemy, !this.counterFlag);
	}

	/// <summary>
	/// Replaces the ally's weapon icon on the panel, destroying any earlier one first so repeated
	/// weapon changes do not stack icons.
	/// </summary>
	private void setWeaponIconAlly()
	{
		if (this.itemIconObject_1 != null)
		{
			UnityEngine.Object.Destroy(this.itemIconObject_1.gameObject);
			this.itemIconObject_1 = null;
		}
		bool flag = false;
		// A weapon icon is shown only when the unit can attack and has an equipped weapon index of
		// 0 or more; otherwise an icon is created with both arguments set to 0.
		if (this.unitAlly.attackFlag && 0 <= this.unitAlly.getEquipWeaponIndex())
		{
			flag = true;
		}
		if (flag)
		{
			this.itemIconObject_1 = ItemIconObject.CreateObject(this.PlayerObject, 68f, 43f, 1, this.unitAlly.getEquipWeaponId());
		}
		else
		{
			this.itemIconObject_1 = ItemIconObject.CreateObject(this.PlayerObject, 68f, 43f, 0, 0);
		}
		// The frame is hidden and the icon is drawn at 90% size.
		this.itemIconObject_1.setFrameActive(false);
		Util.set_scale(this.itemIconObject_1.gameObject, 0.9f, 0.9f);
	}

	/// <summary>
	/// Mirror of setWeaponIconAlly for the enemy panel, at its own fixed position.
	/// </summary>
	private void setWeaponIconEnemy()
	{
		if (this.itemIconObject_2 != null)
		{
			UnityEngine.Object.Destroy(this.itemIconObject_2.gameObject);
			this.itemIconObject_2 = null;
		}
		bool flag = false;
		if (this.unitEnemy.attackFlag && 0 <= this.unitEnemy.getEquipWeaponIndex())
		{
			flag = true;
		}
		if (flag)
		{
			this.itemIconObject_2 = ItemIconObject.CreateObject(this.EnemyObject, -254f, 43f, 1, this.unitEnemy.getEquipWeaponId());
		}
		else
		{
			this.itemIconObject_2 = ItemIconObject.CreateObject(this.EnemyObject, -254f, 43f, 0, 0);
		}
		this.itemIconObject_2.setFrameActive(false);
		Util.set_scale(this.itemIconObject_2.gameObject, 0.9f, 0.9f);
	}

	/// <summary>
	/// Fills the ally's weapon, counter, attack, hit and critical labels, and sets the
	/// double-attack marker and weapon-info button; a unit that cannot attack gets "-" everywhere
	/// and both are hidden.
	/// </summary>
	private void setWeaponInfoTextAlly()
	{
		if (this.unitAlly.attackFlag)
		{
			string name = WeaponMasterData.Get(this.unitAlly.getEquipWeaponId()).name;
			// Names shorter than 9 characters are shown whole. Longer ones keep 7 characters plus
			// an ellipsis, so a 10-character name shows as 8 characters and an 8-character name is
			// not cut.
			if (name.Length < 9)
			{
				this.textUnitWeapon_1.setText(name);
			}
			else
			{
				this.textUnitWeapon_1.setText(name.Substring(0, 7) + "…");
			}
			int handItemCounter = this.unitAlly.getHandItemCounter(this.unitAlly.getEquipWeaponIndex());
			// A negative counter shows as infinity in white, 0 turns both the counter and the
			// weapon name red, and any positive count is white.
			if (handItemCounter < 0)
			{
				this.textUnitWeaponCounter_1.setText("∞");
				this.textUnitWeaponCounter_1.setFontColor(Color.white);
				this.textUnitWeapon_1.setFontColor(Color.white);
			}
			else if (handItemCounter == 0)
			{
				this.textUnitWeaponCounter_1.setText(string.Empty + handItemCounter);
				this.textUnitWeaponCounter_1.setFontColor(DefineData.FONT_RED);
				this.textUnitWeapon_1.setFontColor(DefineData.FONT_RED);
			}
			else
			{
				this.textUnitWeaponCounter_1.setText(string.Empty + handItemCounter);
				this.textUnitWeaponCounter_1.setFontColor(Color.white);
				this.textUnitWeapon_1.setFontColor(Color.white);
			}
			this.textUnitAttack_1.setText(string.Empty + this.drawAttack_1);
			this.textUnitHit_1.setText(string.Empty + this.drawHit_1);
			this.textUnitCritical_1.setText(string.Empty + this.drawCritical_1);
			// Double attack is shown when the ally's speed is at least twice the enemy's, or a
			// double-attack skill returns a nonzero id; for example, 14 against 7 qualifies. An
			// enemy skill that prevents double attack overrides both.
			bool flag = false;
			if (this.unitAlly.getParamSpeed() >= this.unitEnemy.getParamSpeed() * 2)
			{
				flag = true;
			}
			else if (this.unitAlly.checkSkillDoubleAttack(false).id != 0)
			{
				flag = true;
			}
			if (this.unitEnemy.checkSkillPreventDoubleAttack())
			{
				flag = false;
			}
			if (flag)
			{
				this.doubleAttackAlly.SetActive(true);
			}
			else
			{
				this.doubleAttackAlly.SetActive(false);
			}
			// The weapon-info button is shown only when the unit can attack, which matches the
			// attackFlag check in onWeaponIconAlly.
			this.buttonWeaponInfoRight.SetActive(true);
		}
		else
		{
			this.textUnitWeapon_1.setText("-");
			this.textUnitWeaponCounter_1.setText("-");
			this.textUnitAttack_1.setText("-");
			this.textUnitHit_1.setText("-");
			this.textUnitCritical_1.setText("-");
			this.doubleAttackAlly.SetActive(false);
			this.buttonWeaponInfoRight.SetActive(false);
		}
	}

	/// <summary>
	/// Mirror of setWeaponInfoTextAlly for the enemy, with the speed comparison and the prevent
	/// check reversed.
	/// </summary>
	private void setWeaponInfoTextEnemy()
	{
		if (this.unitEnemy.attackFlag)
		{
			string name = WeaponMasterData.Get(this.unitEnemy.getEquipWeaponId()).name;
			if (name.Length < 9)
			{
				this.textUnitWeapon_2.setText(name);
			}
			else
			{
				this.textUnitWeapon_2.setText(name.Substring(0, 7) + "…");
			}
			int handItemCounter = this.unitEnemy.getHandItemCounter(this.unitEnemy.getEquipWeaponIndex());
			if (handItemCounter < 0)
			{
				this.textUnitWeaponCounter_2.setText("∞");
				this.textUnitWeaponCounter_2.setFontColor(Color.white);
				this.textUnitWeapon_2.setFontColor(Color.white);
			}
			else if (handItemCounter == 0)
			{
				this.textUnitWeaponCounter_2.setText(string.Empty + handItemCounter);
				this.textUnitWeaponCounter_2.setFontColor(DefineData.FONT_RED);
				this.textUnitWeapon_2.setFontColor(DefineData.FONT_RED);
			}
			else
			{
				this.textUnitWeaponCounter_2.setText(string.Empty + handItemCounter);
				this.textUnitWeaponCounter_2.setFontColor(Color.white);
				this.textUnitWeapon_2.setFontColor(Color.white);
			}
			this.textUnitAttack_2.setText(string.Empty + this.drawAttack_2);
			this.textUnitHit_2.setText(string.Empty + this.drawHit_2);
			this.textUnitCritical_2.setText(string.Empty + this.drawCritical_2);
			bool flag = false;
			if (this.unitEnemy.getParamSpeed() >= this.unitAlly.getParamSpeed() * 2)
			{
				flag = true;
			}
			else if (this.unitEnemy.checkSkillDoubleAttack(false).id != 0)
			{
				flag = true;
			}
			if (this.unitAlly.checkSkillPreventDoubleAttack())
			{
				flag = false;
			}
			if (flag)
			{
				this.doubleAttackEnemy.SetActive(true);
			}
			else
			{
				this.doubleAttackEnemy.SetActive(false);
			}
			this.buttonWeaponInfoLeft.SetActive(true);
		}
		else
		{
			this.textUnitWeapon_2.setText("-");
			this.textUnitWeaponCounter_2.setText("-");
			this.textUnitAttack_2.setText("-");
			this.textUnitHit_2.setText("-");
			this.textUnitCritical_2.setText("-");
			this.doubleAttackEnemy.SetActive(false);
			this.buttonWeaponInfoLeft.SetActive(false);
		}
	}

	/// <summary>
	/// Decision path: STATE_DECISION, then after 0.3 seconds STATE_CLOSE, then after 0.3 more
	/// seconds the game manager receives the decision.
	/// </summary>
	private void OnButtonDecition(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		// During this tutorial check the button plays decision(false, true) and the window stays
		// in STATE_WAIT.
		if (GlobalData.Get().gameManager.checkTutorial_13())
		{
			this.buttonDecision.decision(false, true);
		}
		else
		{
			// buttonDecision is cleared after decision() so STATE_CLOSE's cleanup does not cancel
			// it as well.
			this.buttonOnId = 0;
			if (this.buttonDecision != null)
			{
				this.buttonDecision.decision(true, true);
				this.buttonDecision = null;
			}
			this.setState(4);
		}
	}

	/// <summary>
	/// Cancel path: goes straight to STATE_CLOSE with buttonOnId 1, so the game manager's cancel
	/// call comes after the 0.3 second slide.
	/// </summary>
	private void OnButtonCancel(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		// Advances the tutorial when its button state is 13, then cancels normally.
		if (GlobalData.Get().gameManager.tutorialButtonState == 13)
		{
			GlobalData.Get().gameManager.setTutorial_13();
		}
		// In counter mode the cancel button plays its decision effect and supplies the feedback;
		// otherwise only the cancel sound plays.
		if (this.counterFlag)
		{
			if (this.buttonCancel != null)
			{
				this.buttonCancel.decision(true, true);
				this.buttonCancel = null;
			}
		}
		else if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0f, 0f, 1f, 0f, 0);
		}
		this.buttonOnId = 1;
		this.setState(3);
	}

	private void onScreenTouch(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		if (this.buttonDecision != null)
		{
			this.OnButtonDecition(_go);
		}
		else
		{
			this.OnButtonCancel(_go);
		}
	}

	/// <summary>
	/// True in states 0, 3, 4, 5, 6, 7 and 11, and false while opening, waiting for input, showing
	/// a status screen or running a status-icon animation.
	/// </summary>
	public bool checkClose()
	{
		return this.state != 1 && this.state != 2 && this.state != 8 && this.state != 9 && this.state != 10;
	}

	/// <summary>
	/// Closes from outside without reporting a result: buttonOnId -1 makes Update's close step skip
	/// both game manager calls.
	/// </summary>
	public void close()
	{
		this.buttonOnId = -1;
		if (this.buttonDecision != null)
		{
			this.buttonDecision.cancel(0f);
		}
		if (this.buttonCancel != null)
		{
			this.buttonCancel.cancel(0f);
		}
		this.setState(3);
	}

	/// <summary>
	/// Cycles the ally's weapon with nextWeapon's direction argument true, then refreshes skills,
	/// the combat figures, the icon and both sides' text.
	/// </summary>
	private void OnButtonWeaponChangeLeft(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_EQUIP, 0f, 0f, 1f, 0f, 0);
		}
		// Turning the marker off before on restarts it if it was still active from an earlier tap,
		// so anything tied to its enabling runs again.
		if (this.buttonWeaponChangeDicisionLeft.activeSelf)
		{
			this.buttonWeaponChangeDicisionLeft.SetActive(false);
		}
		this.buttonWeaponChangeDicisionLeft.SetActive(true);
		this.unitAlly.nextWeapon(this.attackRange, true);
		if (GlobalData.Get().gameManager != null)
		{
			GlobalData.Get().gameManager.updataUnitSkillParam(false);
		}
		// Both sides are redrawn because damageKeisan recomputes all six figures, and the enemy's
		// double-attack check reads the ally's speed and skills.
		this.damageKeisan();
		this.setWeaponIconAlly();
		this.setWeaponInfoTextAlly();
		this.setWeaponInfoTextEnemy();
	}

	/// <summary>
	/// Same as the left handler but passes false as nextWeapon's direction argument.
	/// </summary>
	private void OnButtonWeaponChangeRight(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_EQUIP, 0f, 0f, 1f, 0f, 0);
		}
		if (this.buttonWeaponChangeDicisionRight.activeSelf)
		{
			this.buttonWeaponChangeDicisionRight.SetActive(false);
		}
		this.buttonWeaponChangeDicisionRight.SetActive(true);
		this.unitAlly.nextWeapon(this.attackRange, false);
		if (GlobalData.Get().gameManager != null)
		{
			GlobalData.Get().gameManager.updataUnitSkillParam(false);
		}
		this.damageKeisan();
		this.setWeaponIconAlly();
		this.setWeaponInfoTextAlly();
		this.setWeaponInfoTextEnemy();
	}

	/// <summary>
	/// Entry point: stores the units and flags, slides the panels and portraits in, adjusts both
	/// units' starting weapons, prepares icons and status icons, and enters STATE_OPEN with a 0.4
	/// second timer.
	/// </summary>
	public void open(UnitObject _ally, UnitObject _enemy, int _attackRange, bool _counterFlag)
	{
		this.unitAlly = _ally;
		this.unitEnemy = _enemy;
		this.attackRange = _attackRange;
		this.counterFlag = _counterFlag;
		// The panels start 500 - screenAdjustX beyond their rest X and tween back over 0.3
		// seconds; for example, with screenAdjustX -248 they start 748 units out.
		Util.set_x(this.PlayerObject, this.playerBaseX + 500f - this.screenAdjustX);
		Util.set_x(this.EnemyObject, this.enemyBaseX - 500f + this.screenAdjustX);
		this.setAttributePlate(_ally.attribute, _enemy.attribute);
		this.PlayerObject.SetActive(true);
		this.EnemyObject.SetActive(true);
		MyTween.Add(this.PlayerObject.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.playerBaseX, this.PlayerObject.transform.localPosition.y), null);
		MyTween.Add(this.EnemyObject.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.enemyBaseX, this.EnemyObject.transform.localPosition.y), null);
		this.advChara_1.sprite = CharaData.getCharaSprite(_ally.getInfoCharaId());
		this.advChara_2.sprite = CharaData.getCharaSprite(_enemy.getInfoCharaId());
		Util.set_x(this.advChara_1.gameObject, this.charaBaseX_1 + 500f - this.screenAdjustX);
		Util.set_x(this.advChara_2.gameObject, this.charaBaseX_2 - 500f + this.screenAdjustX);
		this.advChara_1.gameObject.SetActive(true);
		this.advChara_2.gameObject.SetActive(true);
		// The portraits follow with a 0.05 second delay after the panels.
		MyTween.Add(this.advChara_1.gameObject, 0.3f, 0.05f, MyTween.Loop.ONCE).Move(new Vector2(this.charaBaseX_1, this.advChara_1.transform.localPosition.y), null);
		MyTween.Add(this.advChara_2.gameObject, 0.3f, 0.05f, MyTween.Loop.ONCE).Move(new Vector2(this.charaBaseX_2, this.advChara_2.transform.localPosition.y), null);
		Util.set_scale(this.allyHpGauge, (float)this.unitAlly.getParamHpNow() / (float)this.unitAlly.getParamHpMax(), 1f);
		Util.set_scale(this.enemyHpGauge, (float)this.unitEnemy.getParamHpNow() / (float)this.unitEnemy.getParamHpMax(), 1f);
		// The starting indexes are saved so skill parameters are refreshed only if the checks
		// below actually change a weapon.
		int equipWeaponIndex = this.unitAlly.getEquipWeaponIndex();
		int equipWeaponIndex2 = this.unitEnemy.getEquipWeaponIndex();
		if (this.unitEnemy.attackFlag)
		{
			this.weaponNumber = this.unitEnemy.getAttackPossibleWeaponNumber(this.attackRange);
		}
		else
		{
			this.weaponNumber = 0;
		}
		// If the enemy has any usable weapon but the equipped one is out of range for the ally's
		// width, or its effect type is neither POWER nor MAGIC, the enemy moves to its next
		// weapon.
		if (0 < this.weaponNumber && (!this.unitEnemy.checkEquipWeaponRange(this.attackRange, this.unitAlly.sizeWidth) || (this.unitEnemy.getEquipWeaponEffectType() != DefineData.WEAPON_EFFECT_TYPE_POWER && this.unitEnemy.getEquipWeaponEffectType() != DefineData.WEAPON_EFFECT_TYPE_MAGIC)))
		{
			this.unitEnemy.nextWeapon(this.attackRange, false);
		}
		// The same check for the ally; this value of weaponNumber is the one kept.
		if (this.unitAlly.attackFlag)
		{
			this.weaponNumber = this.unitAlly.getAttackPossibleWeaponNumber(this.attackRange);
		}
		else
		{
			this.weaponNumber = 0;
		}
		if (0 < this.weaponNumber && (!this.unitAlly.checkEquipWeaponRange(this.attackRange, this.unitEnemy.sizeWidth) || (this.unitAlly.getEquipWeaponEffectType() != DefineData.WEAPON_EFFECT_TYPE_POWER && this.unitAlly.getEquipWeaponEffectType() != DefineData.WEAPON_EFFECT_TYPE_MAGIC)))
		{
			this.unitAlly.nextWeapon(this.attackRange, false);
		}
		// The weapon-change plate and arrow colliders appear only when the ally has two or more
		// usable weapons.
		if (1 < this.weaponNumber)
		{
			this.weaponPlate_1.SetActive(false);
			this.weaponPlate_2.SetActive(true);
			if (this.buttonWeaponChangeColliderLeft != null)
			{
				this.buttonWeaponChangeColliderLeft.SetActive(true);
			}
			if (this.buttonWeaponChangeColliderRight != null)
			{
				this.buttonWeaponChangeColliderRight.SetActive(true);
			}
		}
		else
		{
			this.weaponPlate_1.SetActive(true);
			this.weaponPlate_2.SetActive(false);
			if (this.buttonWeaponChangeColliderLeft != null)
			{
				this.buttonWeaponChangeColliderLeft.SetActive(false);
			}
			if (this.buttonWeaponChangeColliderRight != null)
			{
				this.buttonWeaponChangeColliderRight.SetActive(false);
			}
		}
		if (equipWeaponIndex != this.unitAlly.getEquipWeaponIndex() || equipWeaponIndex2 != this.unitEnemy.getEquipWeaponIndex())
		{
			if (GlobalData.Get().gameManager != null)
			{
				GlobalData.Get().gameManager.updataUnitSkillParam(false);
			}
		}
		// Tap markers from the previous opening are cleared before the window is shown.
		this.buttonWeaponChangeDicisionLeft.SetActive(false);
		this.buttonWeaponChangeDicisionRight.SetActive(false);
		this.setWeaponIconAlly();
		this.setWeaponIconEnemy();
		if (this.abnormalStateIconManagerAlly != null)
		{
			// The last argument is false for the ally and true for the enemy.
			this.abnormalStateIconManagerAlly.setIcon(this.unitAlly.sleepFlag, this.unitAlly.poisonFlag, this.unitAlly.darkFlag, this.unitAlly.stanFlag, false);
		}
		if (this.abnormalStateIconManagerEnemy != null)
		{
			this.abnormalStateIconManagerEnemy.setIcon(this.unitEnemy.sleepFlag, this.unitEnemy.poisonFlag, this.unitEnemy.darkFlag, this.unitEnemy.stanFlag, true);
		}
		this.waitTime = WaitTimeObject.startTime(0.4f);
		this.setState(1);
	}

	/// <summary>
	/// Plays the decision sound and flashes the marker, then opens the ally's status screen after
	/// 0.5 seconds through STATE_WAIT_TIME.
	/// </summary>
	private void charaDetailButtonAllyUp(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
		}
		if (this.buttonUnitInfoDecisionAlly.activeSelf)
		{
			this.buttonUnitInfoDecisionAlly.SetActive(false);
		}
		this.buttonUnitInfoDecisionAlly.SetActive(true);
		this.setWaitState(8, 0.5f);
	}

	private void charaDetailButtonEnemyUp(GameObject _go)
	{
		if (this.state != 2)
		{
			return;
		}
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
		}
		if (this.buttonUnitInfoDecisionEnemy.activeSelf)
		{
			this.buttonUnitInfoDecisionEnemy.SetActive(false);
		}
		this.buttonUnitInfoDecisionEnemy.SetActive(true);
		this.setWaitState(9, 0.5f);
	}

	/// <summary>
	/// Does nothing when the ally cannot attack; otherwise the weapon detail window opens after the
	/// 0.5 second wait.
	/// </summary>
	private void onWeaponIconAlly(GameObject _go)
	{
		if (this.state != 2 || !this.unitAlly.attackFlag)
		{
			return;
		}
		if (this.buttonItemInfoDecisionAlly.activeSelf)
		{
			this.buttonItemInfoDecisionAlly.SetActive(false);
		}
		this.buttonItemInfoDecisionAlly.SetActive(true);
		this.setWaitState(5, 0.5f);
	}

	private void onWeaponIconEnemy(GameObject _go)
	{
		if (this.state != 2 || !this.unitEnemy.attackFlag)
		{
			return;
		}
		if (this.buttonItemInfoDecisionEnemy.activeSelf)
		{
			this.buttonItemInfoDecisionEnemy.SetActive(false);
		}
		this.buttonItemInfoDecisionEnemy.SetActive(true);
		this.setWaitState(6, 0.5f);
	}

	/// <summary>
	/// The right plates belong to the ally panel and the left plates to the enemy panel. Each side
	/// shows the PLAYER plate for ATTRIBUTE_ALLY, the ENEMY plate for ATTRIBUTE_ENEMY, and neither
	/// for any other value.
	/// </summary>
	public void setAttributePlate(int _attributeRight, int _attributeLeft)
	{
		if (_attributeRight == UnitObject.ATTRIBUTE_ALLY)
		{
			this.plateRight_P.SetActive(true);
			this.plateRight_E.SetActive(false);
		}
		else if (_attributeRight == UnitObject.ATTRIBUTE_ENEMY)
		{
			this.plateRight_P.SetActive(false);
			this.plateRight_E.SetActive(true);
		}
		else
		{
			this.plateRight_P.SetActive(false);
			this.plateRight_E.SetActive(false);
		}
		if (_attributeLeft == UnitObject.ATTRIBUTE_ALLY)
		{
			this.plateLeft_P.SetActive(true);
			this.plateLeft_E.SetActive(false);
		}
		else if (_attributeLeft == UnitObject.ATTRIBUTE_ENEMY)
		{
			this.plateLeft_P.SetActive(false);
			this.plateLeft_E.SetActive(true);
		}
		else
		{
			this.plateLeft_P.SetActive(false);
			this.plateLeft_E.SetActive(false);
		}
	}
}

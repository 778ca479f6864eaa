/*
 * Shows one row of the weapon-strengthening result list: a prefab with sprites plus separate NGUI
 * labels that list a weapon's stats, cost, success rate and material check. CreateObject
 * instantiates the prefab and calls Init, which wires pointer events, places the row, builds the
 * labels and leaves everything hidden in NONE. SetData fills or hides the row, and Open then
 * slides it in. Update advances the OPEN and CLOSE slides on a timer. Pointer input on the window
 * sprite counts as a tap (select) or, past 15 units of horizontal movement, as a drag that is
 * forwarded to the listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponStrengthAfterContainer : MonoBehaviour
{
	/// <summary>
	/// Target size passed to the icon scaling in SetData, where the same value is written inline as
	/// 64f.
	/// </summary>
	private const float ICON_SIZE = 64f;

	/// <summary>
	/// Target size for the icon background scaling, written inline as 84f in SetData.
	/// </summary>
	private const float ICON_BG_SIZE = 84f;

	/// <summary>
	/// Row y is BASE_POS_Y - index * OFFSET_POS_Y, so index 0 sits at y 200 and index 2 at y -60.
	/// </summary>
	private const int BASE_POS_Y = 200;

	private const int OFFSET_POS_Y = 130;

	/// <summary>
	/// X the row starts from when opening and slides back to when closing; the resting x is 0.
	/// </summary>
	private const int OUT_POS_X = 800;

	/// <summary>
	/// Size the window collider is reset to, with a zero center, when a drag ends, because drag
	/// start hands that collider to the listener.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 120f);

	/// <summary>
	/// Current animation phase; Update and SetState branch on it.
	/// </summary>
	private WeaponStrengthAfterContainer.State state;

	/// <summary>
	/// Timer started by StartState for OPEN and CLOSE and polled by Update; it is only assigned in
	/// those two states.
	/// </summary>
	private WaitTimeObject waitTime;

	private WeaponStrengthAfterContainer.EventListner listner;

	/// <summary>
	/// Slot of this row: it sets the row's y, the stagger of its tweens, and the number reported to
	/// the listener.
	/// </summary>
	private int index;

	private Dictionary<WeaponStrengthAfterContainer.SpriteIndex, SpriteRenderer> dicSprite = new Dictionary<WeaponStrengthAfterContainer.SpriteIndex, SpriteRenderer>();

	private Dictionary<WeaponStrengthAfterContainer.TextIndex, NGUILabel> dicText = new Dictionary<WeaponStrengthAfterContainer.TextIndex, NGUILabel>();

	/// <summary>
	/// Set once horizontal drag movement passes the threshold; from then until release, pointer-up
	/// ends the drag instead of selecting.
	/// </summary>
	private bool dragFlg;

	/// <summary>
	/// Horizontal movement summed since the last click or release, compared against plus or minus
	/// 15 to start a drag.
	/// </summary>
	private float dragValue;

	private WeaponStrengthMasterData.StrengthData strengthData;

	/// <summary>
	/// Must run once per instance, since a second call would Add duplicate dictionary keys and
	/// throw. InitPos runs before CreateText because CreateText places every label relative to the
	/// row's current local position.
	/// </summary>
	private void Init(WeaponStrengthAfterContainer.EventListner listner, int index)
	{
		this.listner = listner;
		this.index = index;
		this.dicSprite.Add(WeaponStrengthAfterContainer.SpriteIndex.WINDOW, base.transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponStrengthAfterContainer.SpriteIndex.WEAPON, base.transform.FindChild("WeaponSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponStrengthAfterContainer.SpriteIndex.WEAPON_BG, base.transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponStrengthAfterContainer.SpriteIndex.ICON_OK, base.transform.FindChild("IconOkSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponStrengthAfterContainer.SpriteIndex.ICON_NG, base.transform.FindChild("IconNgSp").gameObject.GetComponent<SpriteRenderer>());
		// All four pointer events go to the window sprite, so its collider is the only hit area;
		// pointer-up is handled as either select or drag release.
		MyEventListener.Get(this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject).onUp = new MyEventListener.VoidDelegate(this.OnEventSelect);
		MyEventListener.Get(this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject).onClick = new MyEventListener.VoidDelegate(this.OnEventClick);
		MyEventListener.Get(this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject).onDrag = new MyEventListener.VectorDelegate(this.OnEventDrag);
		MyEventListener.Get(this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject).onHover = new MyEventListener.BoolDelegate(this.OnEventHover);
		this.InitPos();
		this.CreateText();
		base.gameObject.SetActive(false);
		this.state = WeaponStrengthAfterContainer.State.NONE;
	}

	/// <summary>
	/// Unity does not call Update on an inactive object, so timers advance only while the row is
	/// shown. WAIT and NONE have no per-frame work.
	/// </summary>
	private void Update()
	{
		if (this.state == WeaponStrengthAfterContainer.State.OPEN)
		{
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(WeaponStrengthAfterContainer.State.WAIT);
			}
		}
		else if (this.state == WeaponStrengthAfterContainer.State.WAIT)
		{
		}
		else if (this.state == WeaponStrengthAfterContainer.State.CLOSE && this.waitTime.checkWaitTime())
		{
			this.SetState(WeaponStrengthAfterContainer.State.NONE);
		}
	}

	/// <summary>
	/// FinishState runs before the assignment so it still sees the outgoing state; StartState runs
	/// after it and sees the new one.
	/// </summary>
	private void SetState(WeaponStrengthAfterContainer.State nextState)
	{
		this.FinishState(nextState);
		this.state = nextState;
		this.StartState();
	}

	private void FinishState(WeaponStrengthAfterContainer.State nextState)
	{
		// Leaving OPEN makes the labels visible and the window clickable, so the row only reacts
		// once it has finished sliding in.
		if (this.state == WeaponStrengthAfterContainer.State.OPEN)
		{
			this.SetTextActive(true);
			this.SetColliderEnable(true);
		}
		else if (this.state == WeaponStrengthAfterContainer.State.WAIT)
		{
		}
		else if (this.state == WeaponStrengthAfterContainer.State.CLOSE)
		{
			// Leaving CLOSE hides the row, which also stops Update until it is shown again.
			base.gameObject.SetActive(false);
		}
	}

	private void StartState()
	{
		// The labels belong to the UI panel rather than this row, so they would not follow the
		// tween; they and the collider stay off while the row moves.
		if (this.state == WeaponStrengthAfterContainer.State.OPEN)
		{
			base.gameObject.SetActive(true);
			this.SetTextActive(false);
			this.SetColliderEnable(false);
			// For index 1 the row starts at (800, 70), tweens to (0, 70) over 0.3 s after a 0.1 s
			// delay, and the timer fires at 0.4 s, when Update switches to WAIT.
			Vector3 vector = new Vector3(800f, (float)(200 - this.index * 130), 0f);
			base.transform.localPosition = vector;
			vector.x = 0f;
			MyTween.Add(base.gameObject, 0.3f, 0.1f * (float)this.index, MyTween.Loop.ONCE).Move(vector, null);
			this.waitTime = WaitTimeObject.startTime(0.3f + 0.1f * (float)this.index);
		}
		else if (this.state == WeaponStrengthAfterContainer.State.WAIT)
		{
		}
		else if (this.state == WeaponStrengthAfterContainer.State.CLOSE)
		{
			this.SetTextActive(false);
			this.SetColliderEnable(false);
			// Closing uses a much smaller stagger: index 3 waits 0.03 s and the timer ends at 0.33
			// s. The row stays at x 800 afterwards; the next OPEN sets its start position again.
			Vector3 to = new Vector3(800f, (float)(200 - this.index * 130), 0f);
			MyTween.Add(base.gameObject, 0.3f, 0.01f * (float)this.index, MyTween.Loop.ONCE).Move(to, null);
			this.waitTime = WaitTimeObject.startTime(0.3f + 0.01f * (float)this.index);
		}
	}

	/// <summary>
	/// Creates one label per TextIndex entry on the shared UI panel, offset from the row position
	/// at this moment; later moves of the row do not move them. Caption labels get fixed text here,
	/// and value labels start empty for SetData to fill. All start hidden.
	/// </summary>
	private void CreateText()
	{
		Vector3 vector = base.transform.localPosition;
		NGUILabel nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x - 200f, vector.y + 34f, 3);
		nGUILabel.setFontSize(24);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(250);
		nGUILabel.setHeight(30);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.NAME, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x - 255f, vector.y - 35f, 5);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(75);
		nGUILabel.setHeight(23);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.TYPE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "スキル", vector.x - 190f, vector.y, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.LV_LIMIT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x - 75f, vector.y, 5);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.LV_LIMIT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "耐久度", vector.x - 190f, vector.y - 22f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.USE_COUNT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x - 75f, vector.y - 22f, 5);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.USE_COUNT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "攻撃", vector.x - 15f, vector.y + 2f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.ATK, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 100f, vector.y + 2f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.ATK_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "命中", vector.x - 15f, vector.y - 24f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.HIT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 100f, vector.y - 24f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.HIT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "会心", vector.x + 117f, vector.y + 2f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.CRT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 224f, vector.y + 2f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.CRT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "範囲", vector.x + 117f, vector.y - 24f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.RNG, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 224f, vector.y - 24f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.RNG_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "強化費", vector.x + 60f, vector.y + 34f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(80);
		nGUILabel.setHeight(20);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.PRICE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 238f, vector.y + 34f, 4);
		nGUILabel.setFontSize(20);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.PRICE_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 238f, vector.y - 48f, 4);
		nGUILabel.setFontSize(20);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponStrengthAfterContainer.TextIndex.SUCCESS_RATE, nGUILabel);
	}

	/// <summary>
	/// Shows or hides every label in dicText at once.
	/// </summary>
	public void SetTextActive(bool active)
	{
		foreach (KeyValuePair<WeaponStrengthAfterContainer.TextIndex, NGUILabel> current in this.dicText)
		{
			current.Value.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Turning off the window's 2D collider stops all pointer events wired in Init.
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject.collider2D.enabled = enable;
	}

	/// <summary>
	/// Resting position: x 0 and the slot's y from index.
	/// </summary>
	public void InitPos()
	{
		base.transform.localPosition = new Vector3(0f, (float)(200 - this.index * 130), 0f);
	}

	/// <summary>
	/// Null data hides the row and its labels, and because Open checks activeSelf, such a row also
	/// will not animate in. Non-null data activates the row and shows the labels at once, before
	/// any Open.
	/// </summary>
	public void SetData(WeaponStrengthMasterData.StrengthData strengthData)
	{
		this.strengthData = strengthData;
		if (strengthData != null)
		{
			this.SetTextActive(true);
			base.gameObject.SetActive(true);
			WeaponMasterData.Data data = WeaponMasterData.Get(strengthData.strengthWeaponId);
			int moneyHand = UserLegionData.Get().getMoneyHand();
			// Affordability only recolors the price: with 500 on hand and a price of 800 the price
			// text turns red.
			bool flag = moneyHand >= strengthData.price;
			this.dicText[WeaponStrengthAfterContainer.TextIndex.NAME].setText(data.name);
			this.dicText[WeaponStrengthAfterContainer.TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[data.weaponType]);
			this.dicText[WeaponStrengthAfterContainer.TextIndex.LV_LIMIT_VALUE].setText(ItemMasterData.getSkillString(data));
			// A negative maximum use count is shown as the infinity sign; otherwise the value is
			// shown as max over max.
			if (data.maxUseCounter >= 0)
			{
				this.dicText[WeaponStrengthAfterContainer.TextIndex.USE_COUNT_VALUE].setText(data.maxUseCounter + "/" + data.maxUseCounter);
			}
			else
			{
				this.dicText[WeaponStrengthAfterContainer.TextIndex.USE_COUNT_VALUE].setText("∞");
			}
			// The caption of the attack label switches when the weapon's effect type is healing;
			// the value label below still shows data.attack.
			if (data.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
			{
				this.dicText[WeaponStrengthAfterContainer.TextIndex.ATK].setText("回復");
			}
			else
			{
				this.dicText[WeaponStrengthAfterContainer.TextIndex.ATK].setText("攻撃");
			}
			this.dicText[WeaponStrengthAfterContainer.TextIndex.ATK_VALUE].setText(data.attack.ToString());
			this.dicText[WeaponStrengthAfterContainer.TextIndex.CRT_VALUE].setText(data.spHit.ToString());
			this.dicText[WeaponStrengthAfterContainer.TextIndex.HIT_VALUE].setText(data.hitAttack.ToString());
			// Equal bounds show a single number: a range of 1 to 2 shows both values with a
			// separator, and 1 to 1 shows just 1.
			this.dicText[WeaponStrengthAfterContainer.TextIndex.RNG_VALUE].setText((data.rangeMin != data.rangeMax) ? (data.rangeMin + "～" + data.rangeMax) : data.rangeMin.ToString());
			this.dicText[WeaponStrengthAfterContainer.TextIndex.PRICE_VALUE].setText("銀貨 " + strengthData.price + "枚");
			this.dicText[WeaponStrengthAfterContainer.TextIndex.PRICE_VALUE].setFontColor((!flag) ? DefineData.FONT_RED : Color.white);
			this.dicText[WeaponStrengthAfterContainer.TextIndex.SUCCESS_RATE].setText("成功確率 " + strengthData.getDrawSuccessRate() + "％");
			// All four material slots must pass CheckMat for the OK icon. The && stops at the
			// first failure, and exactly one of the OK and NG icons is shown.
			bool flag2 = WeaponStrengthMasterData.Get.CheckMat(strengthData.matType1, strengthData.matId1, strengthData.matNum1) && WeaponStrengthMasterData.Get.CheckMat(strengthData.matType2, strengthData.matId2, strengthData.matNum2) && WeaponStrengthMasterData.Get.CheckMat(strengthData.matType3, strengthData.matId3, strengthData.matNum3) && WeaponStrengthMasterData.Get.CheckMat(strengthData.matType4, strengthData.matId4, strengthData.matNum4);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.ICON_OK].gameObject.SetActive(flag2);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.ICON_NG].gameObject.SetActive(!flag2);
			Sprite weaponIconSprite = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WEAPON].sprite = weaponIconSprite;
			// The icon and its background each get a uniform scale from
			// Util.getTargetSizeSpriteScale for their target sizes, 64 and 84.
			float targetSizeSpriteScale = Util.getTargetSizeSpriteScale(weaponIconSprite, 64f);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WEAPON].transform.localScale = Vector3.one * targetSizeSpriteScale;
			weaponIconSprite = WeaponMasterData.GetIconBgSprite(data);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WEAPON_BG].sprite = weaponIconSprite;
			targetSizeSpriteScale = Util.getTargetSizeSpriteScale(weaponIconSprite, 84f);
			this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WEAPON_BG].transform.localScale = Vector3.one * targetSizeSpriteScale;
		}
		else
		{
			this.SetTextActive(false);
			base.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Only rows activated by SetData with non-null data can open; others stay hidden and in their
	/// current state.
	/// </summary>
	public void Open()
	{
		if (base.gameObject.activeSelf)
		{
			this.SetState(WeaponStrengthAfterContainer.State.OPEN);
		}
	}

	/// <summary>
	/// No activity check here: on an inactive row Update does not run, so the state stays CLOSE
	/// until the next SetState, whose FinishState then deactivates before starting the new state.
	/// </summary>
	public void Close()
	{
		this.SetState(WeaponStrengthAfterContainer.State.CLOSE);
	}

	public static WeaponStrengthAfterContainer CreateObject(GameObject parent, WeaponStrengthAfterContainer.EventListner listner, int index)
	{
		string name = "Prefabs/SceneWeaponClaft/WeaponStrengthAfterContainer";
		// The prefab path is under Resources, so Resources.Load finds it by that relative path.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name), new Vector3(0f, 0f, -1f), parent.transform.localRotation);
		// Assigning transform.parent keeps the world transform, so the prefab's local values are
		// saved first and restored afterwards to keep them relative to the new parent.
		Vector3 localPosition = gameObject.transform.localPosition;
		Quaternion localRotation = gameObject.transform.localRotation;
		Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localRotation = localRotation;
		gameObject.transform.localScale = localScale;
		WeaponStrengthAfterContainer component = gameObject.GetComponent<WeaponStrengthAfterContainer>();
		component.Init(listner, index);
		return component;
	}

	/// <summary>
	/// Reached on pointer-up and from OnEventHover. Without an active drag it is a tap: it plays
	/// the decision sound if a sound manager exists and reports this row's index. Otherwise it ends
	/// the drag.
	/// </summary>
	private void OnEventSelect(GameObject go)
	{
		if (!this.dragFlg)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f, 0f, 1f, 0f, 0);
			}
			if (this.listner != null)
			{
				this.listner.OnEventSelectStrengthWeapon(this.index);
			}
		}
		else
		{
			this.listner.OnEventStrengthWeaponContainerRelease();
			this.dragFlg = false;
			this.dragValue = 0f;
			// Restores the collider size and center after the listener has had access to it since
			// drag start.
			BoxCollider2D boxCollider2D = this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject.GetComponent<BoxCollider2D>();
			boxCollider2D.size = WeaponStrengthAfterContainer.COLLIDER_SIZE;
			boxCollider2D.center = Vector2.zero;
		}
	}

	/// <summary>
	/// Clearing the sum here keeps small movements from a tap from carrying over into the next
	/// gesture.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		this.dragValue = 0f;
	}

	/// <summary>
	/// Before the threshold only horizontal deltas add up, and opposite moves cancel. For deltas of
	/// 6, 5 and 4 the sum reaches 15 on the third event, which starts the drag but is not itself
	/// forwarded. Every later delta is passed on in full.
	/// </summary>
	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		if (this.dragFlg)
		{
			this.listner.OnEventStrengthWeaponContainerDrag(delta);
		}
		else
		{
			this.dragValue += delta.x;
			if (this.dragValue >= 15f || this.dragValue <= -15f)
			{
				this.dragFlg = true;
				BoxCollider2D collider = this.dicSprite[WeaponStrengthAfterContainer.SpriteIndex.WINDOW].gameObject.GetComponent<BoxCollider2D>();
				this.listner.OnEventStrengthWeaponContainerDragStart(this.index, collider);
			}
		}
	}

	/// <summary>
	/// Moving off the window during a drag ends the drag the same way a pointer-up would.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		if (this.dragFlg && !hover)
		{
			this.OnEventSelect(go);
		}
	}

	/// <summary>
	/// Callbacks the owning screen implements to learn of taps and of a drag's start, movement and
	/// release on a row.
	/// </summary>
	public interface EventListner
	{
		void OnEventSelectStrengthWeapon(int index);

		void OnEventStrengthWeaponContainerDragStart(int index, BoxCollider2D collider);

		void OnEventStrengthWeaponContainerDrag(Vector2 delta);

		void OnEventStrengthWeaponContainerRelease();
	}

	/// <summary>
	/// Keys for the child sprites looked up by name in Init.
	/// </summary>
	private enum SpriteIndex
	{
		WINDOW,
		WEAPON,
		WEAPON_BG,
		ICON_OK,
		ICON_NG
	}

	/// <summary>
	/// NONE is idle, OPEN is sliding in, WAIT is shown and interactive, and CLOSE is sliding out
	/// before the row hides.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE
	}

	/// <summary>
	/// One key per label made in CreateText; names ending in _VALUE hold data that SetData writes.
	/// </summary>
	private enum TextIndex
	{
		NAME,
		TYPE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		USE_COUNT,
		USE_COUNT_VALUE,
		ATK,
		ATK_VALUE,
		CRT,
		CRT_VALUE,
		HIT,
		HIT_VALUE,
		RNG,
		RNG_VALUE,
		PRICE,
		PRICE_VALUE,
		SUCCESS_RATE
	}
}

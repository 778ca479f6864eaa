/*
 * Shows one row of a vertical weapon list: the weapon's name, type, skill, level limit,
 * durability, attack or heal, hit, crit and range values, plus weapon and character icons.
 * CreateObject instantiates the prefab and calls Init, which gathers the child sprites, hooks the
 * pointer events, builds the labels and leaves the row hidden in state NONE. SetDate fills in and
 * shows a row. Open slides it in from the right with a delay based on its index, and Close slides
 * it back out, while Update moves OPEN to WAIT and CLOSE to NONE once each slide's timer runs out.
 * A horizontal drag of 15 units switches the row into drag mode, in which deltas go to the
 * listener until release or hover-out ends it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponBreakContainer : MonoBehaviour
{
	/// <summary>
	/// Shared parent for the labels, found under the global UI panel. The labels are not children
	/// of this row, so they do not follow its slide.
	/// </summary>
	private GameObject textLabelRoot;
	/// <summary>
	/// Current animation phase. Only SetState changes it, and only Open and Close start a change.
	/// </summary>
	private WeaponBreakContainer.State state;
	/// <summary>
	/// Target sizes for the weapon icon and its backdrop. SetDate passes the same numbers as
	/// literals.
	/// </summary>
	private const float ICON_SIZE = 64f;
	private const float ICON_BG_SIZE = 84f;
	/// <summary>
	/// Row layout values: the resting y is 200 - 130 * index and the off-screen x is 800. The code
	/// uses these as literals.
	/// </summary>
	private const int BASE_POS_Y = 200;
	private const int OFFSET_POS_Y = 130;
	private const int OUT_POS_X = 800;
	/// <summary>
	/// Timer for the current slide; Update polls it while the row is OPEN or CLOSE.
	/// </summary>
	private WaitTimeObject waitTime;
	private WeaponBreakContainer.EventListner listner;
	/// <summary>
	/// Row position in the list. It sets the y position and the slide delay, and it is reported
	/// back to the listener.
	/// </summary>
	private int index;
	/// <summary>
	/// Collider size put back when a drag ends, since the listener is handed the collider when a
	/// drag starts.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 120f);
	/// <summary>
	/// dragFlg is true once horizontal movement has passed the threshold. dragValue adds up
	/// horizontal movement until then.
	/// </summary>
	private bool dragFlg;
	private float dragValue;
	private Dictionary<WeaponBreakContainer.SpriteIndex, SpriteRenderer> dicSprite = new Dictionary<WeaponBreakContainer.SpriteIndex, SpriteRenderer>();
	private Dictionary<WeaponBreakContainer.TextIndex, NGUILabel> dicText = new Dictionary<WeaponBreakContainer.TextIndex, NGUILabel>();
	/// <summary>
	/// Must run once, from CreateObject. InitPos runs before CreateText, so the labels are placed
	/// around the resting position (0, 200 - 130 * index). Index 1 gives y = 70, so the name label
	/// sits at (-215, 94).
	/// </summary>
	private void Init(WeaponBreakContainer.EventListner listner, int index)
	{
		this.listner = listner;
		this.index = index;
		this.textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		this.dicSprite.Add(WeaponBreakContainer.SpriteIndex.WINDOW, base.transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponBreakContainer.SpriteIndex.WEAPON, base.transform.FindChild("WeaponSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponBreakContainer.SpriteIndex.WEAPON_BG, base.transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponBreakContainer.SpriteIndex.CHAR, base.transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(WeaponBreakContainer.SpriteIndex.CHAR_BG, base.transform.FindChild("CharBgSp").gameObject.GetComponent<SpriteRenderer>());
		MyEventListener.Get(base.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnEventSelect);
		MyEventListener.Get(base.gameObject).onClick = new MyEventListener.VoidDelegate(this.OnEventClick);
		MyEventListener.Get(base.gameObject).onDrag = new MyEventListener.VectorDelegate(this.OnEventDrag);
		MyEventListener.Get(base.gameObject).onHover = new MyEventListener.BoolDelegate(this.OnEventHover);
		this.InitPos();
		this.CreateText();
		this.SetTextActive(false);
		base.gameObject.SetActive(false);
		this.state = WeaponBreakContainer.State.NONE;
	}
	/// <summary>
	/// OPEN becomes WAIT when the slide-in time has passed. CLOSE becomes NONE when the slide-out
	/// time has passed. WAIT and NONE wait for Open or Close.
	/// </summary>
	private void Update()
	{
		if (this.state == WeaponBreakContainer.State.OPEN)
		{
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(WeaponBreakContainer.State.WAIT);
			}
		}
		else if (this.state != WeaponBreakContainer.State.WAIT && this.state == WeaponBreakContainer.State.CLOSE && this.waitTime.checkWaitTime())
		{
			this.SetState(WeaponBreakContainer.State.NONE);
		}
	}
	/// <summary>
	/// FinishState must run before the assignment, because it reads the old state to undo it.
	/// StartState then reads the new one.
	/// </summary>
	private void SetState(WeaponBreakContainer.State nextState)
	{
		this.FinishState(nextState);
		this.state = nextState;
		this.StartState();
	}
	/// <summary>
	/// Leaving OPEN reveals the text and enables the collider, so the row can be touched only after
	/// it has arrived. Leaving CLOSE hides the whole object.
	/// </summary>
	private void FinishState(WeaponBreakContainer.State nextState)
	{
		if (this.state == WeaponBreakContainer.State.OPEN)
		{
			this.SetTextActive(true);
			this.SetColliderEnable(true);
		}
		else if (this.state != WeaponBreakContainer.State.WAIT)
		{
			if (this.state == WeaponBreakContainer.State.CLOSE)
			{
				base.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// OPEN puts the row at x = 800 and tweens it to x = 0, with text and collider off during the
	/// move. The timer covers the delay plus the 0.3 s move: index 2 gets a 0.2 s delay and waits
	/// 0.5 s. CLOSE tweens back to x = 800 with a shorter 0.01 s step, so index 2 waits 0.32 s.
	/// </summary>
	private void StartState()
	{
		if (this.state == WeaponBreakContainer.State.OPEN)
		{
			base.gameObject.SetActive(true);
			this.SetTextActive(false);
			this.SetColliderEnable(false);
			Vector3 localPosition = new Vector3(800f, (float)(200 - 130 * this.index), 0f);
			base.transform.localPosition = localPosition;
			localPosition.x = 0f;
			MyTween.Add(base.gameObject, 0.3f, 0.1f * (float)this.index, MyTween.Loop.ONCE).Move(localPosition, null);
			this.waitTime = WaitTimeObject.startTime(0.3f + 0.1f * (float)this.index);
		}
		else if (this.state != WeaponBreakContainer.State.WAIT)
		{
			if (this.state == WeaponBreakContainer.State.CLOSE)
			{
				this.SetTextActive(false);
				this.SetColliderEnable(false);
				Vector3 vector = new Vector3(800f, (float)(200 - 130 * this.index), 0f);
				MyTween.Add(base.gameObject, 0.3f, 0.01f * (float)this.index, MyTween.Loop.ONCE).Move(vector, null);
				this.waitTime = WaitTimeObject.startTime(0.3f + 0.01f * (float)this.index);
			}
		}
	}
	/// <summary>
	/// Builds the labels, each one hidden and stored under its TextIndex key. Captions get fixed
	/// text here and value labels start empty for SetDate to fill. Offsets are relative to the
	/// row's resting position, and the last CreateObject argument varies between 3, 4 and 5 across
	/// the labels.
	/// </summary>
	private void CreateText()
	{
		Vector3 localPosition = base.transform.localPosition;
		NGUILabel nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x - 215f, localPosition.y + 24f, 3);
		nGUILabel.setFontSize(24);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(250);
		nGUILabel.setHeight(30);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.NAME, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x - 271f, localPosition.y - 42f, 5);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(75);
		nGUILabel.setHeight(23);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.TYPE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "スキル", localPosition.x - 215f, localPosition.y - 10f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.RARE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x - 80f, localPosition.y - 10f, 5);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.RARE_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 50f, localPosition.y + 25f, 3);
		nGUILabel.setFontSize(20);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.LV_LIMIT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 220f, localPosition.y + 25f, 4);
		nGUILabel.setFontSize(20);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.LV_LIMIT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "耐久度", localPosition.x - 215f, localPosition.y - 32f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.USE_COUNT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x - 80f, localPosition.y - 32f, 5);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.USE_COUNT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "攻撃", localPosition.x - 10f, localPosition.y - 8f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.ATK, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 105f, localPosition.y - 8f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.ATK_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "命中", localPosition.x - 10f, localPosition.y - 34f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.HIT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 105f, localPosition.y - 34f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.HIT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "会心", localPosition.x + 122f, localPosition.y - 8f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.CRT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 229f, localPosition.y - 8f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.CRT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, "範囲", localPosition.x + 122f, localPosition.y - 34f, 3);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.RNG, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(this.textLabelRoot, string.Empty, localPosition.x + 229f, localPosition.y - 34f, 4);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(26);
		nGUILabel.gameObject.SetActive(false);
		this.dicText.Add(WeaponBreakContainer.TextIndex.RNG_VALUE, nGUILabel);
	}
	/// <summary>
	/// Toggles every label created by CreateText. The labels live outside this object, so
	/// deactivating the row alone would leave them visible.
	/// </summary>
	private void SetTextActive(bool active)
	{
		foreach (NGUILabel current in this.dicText.Values)
		{
			current.gameObject.SetActive(active);
		}
	}
	/// <summary>
	/// Assumes the row has a 2D collider; its enabled flag controls whether pointer events reach
	/// this row.
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		base.gameObject.collider2D.enabled = enable;
	}
	/// <summary>
	/// A weaponId of -1 marks an empty slot: the row resets and hides. Otherwise it resets
	/// position, cancels any tween, and shows itself and its text directly without changing state.
	/// The row looks up the master data and fills every value label.
	/// </summary>
	public void SetDate(int weaponId, int useNum, int charId = -1)
	{
		if (weaponId != -1)
		{
			this.InitPos();
			WeaponMasterData.Data data = WeaponMasterData.Get(weaponId);
			base.gameObject.SetActive(true);
			this.SetTextActive(true);
			this.dicText[WeaponBreakContainer.TextIndex.NAME].setText(data.name);
			this.dicText[WeaponBreakContainer.TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[(int)data.weaponType]);
			this.dicText[WeaponBreakContainer.TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(data));
			this.dicText[WeaponBreakContainer.TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel((int)data.equipLv));
			// A negative maxUseCounter is shown as an infinity sign. Otherwise the label shows the
			// count as, for example, "3/10".
			if (data.maxUseCounter >= 0)
			{
				this.dicText[WeaponBreakContainer.TextIndex.USE_COUNT_VALUE].setText(string.Empty + useNum + "/" + data.maxUseCounter);
			}
			else
			{
				this.dicText[WeaponBreakContainer.TextIndex.USE_COUNT_VALUE].setText("∞");
			}
			// The attack caption is swapped for a heal caption when the weapon's effect type is
			// healing.
			if (data.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
			{
				this.dicText[WeaponBreakContainer.TextIndex.ATK].setText("回復");
			}
			else
			{
				this.dicText[WeaponBreakContainer.TextIndex.ATK].setText("攻撃");
			}
			this.dicText[WeaponBreakContainer.TextIndex.ATK_VALUE].setText(data.attack.ToString());
			this.dicText[WeaponBreakContainer.TextIndex.CRT_VALUE].setText(data.spHit.ToString());
			this.dicText[WeaponBreakContainer.TextIndex.HIT_VALUE].setText(data.hitAttack.ToString());
			// Equal min and max give a single number such as "2"; otherwise it shows a span such
			// as "1～3".
			this.dicText[WeaponBreakContainer.TextIndex.RNG_VALUE].setText((data.rangeMin == data.rangeMax) ? data.rangeMin.ToString() : (string.Empty + data.rangeMin + "～" + data.rangeMax));
			Sprite iconSprite = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
			this.dicSprite[WeaponBreakContainer.SpriteIndex.WEAPON].sprite = iconSprite;
			// The scale is recomputed for each sprite so that icons of different source sizes fit
			// the same 64-unit and 84-unit boxes.
			float num = Util.getTargetSizeSpriteScale(iconSprite, 64f);
			this.dicSprite[WeaponBreakContainer.SpriteIndex.WEAPON].transform.localScale = Vector3.one * num;
			Sprite iconBgSprite = WeaponMasterData.GetIconBgSprite(data);
			this.dicSprite[WeaponBreakContainer.SpriteIndex.WEAPON_BG].sprite = iconBgSprite;
			num = Util.getTargetSizeSpriteScale(iconBgSprite, 84f);
			this.dicSprite[WeaponBreakContainer.SpriteIndex.WEAPON_BG].transform.localScale = Vector3.one * num;
			// charId defaults to -1 when the caller gives none, and that value is passed on as is.
			Sprite charaIconSprite = UnitMasterData.GetCharaIconSprite(charId);
			this.dicSprite[WeaponBreakContainer.SpriteIndex.CHAR].sprite = charaIconSprite;
		}
		else
		{
			this.InitPos();
			this.SetTextActive(false);
			base.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Stops any running tween first, so a half-finished slide cannot move the row again after the
	/// reset. The row then snaps to x = 0 at its index's y.
	/// </summary>
	public void InitPos()
	{
		MyTween myTween = base.gameObject.GetComponent<MyTween>();
		if (myTween != null)
		{
			myTween.Clear();
			myTween = null;
		}
		base.transform.localPosition = new Vector3(0f, (float)(200 - 130 * this.index), 0f);
	}
	/// <summary>
	/// Only a row already shown by SetDate animates. A hidden row just resets its position and
	/// keeps its state.
	/// </summary>
	public void Open()
	{
		if (base.gameObject.activeSelf)
		{
			this.SetState(WeaponBreakContainer.State.OPEN);
		}
		else
		{
			this.InitPos();
		}
	}
	/// <summary>
	/// Inactive rows ignore Close, so empty slots never start a slide-out.
	/// </summary>
	public void Close()
	{
		if (base.gameObject.activeSelf)
		{
			this.SetState(WeaponBreakContainer.State.CLOSE);
		}
	}
	/// <summary>
	/// The local position, rotation and scale are captured before the row is attached to parent and
	/// applied again after. Init is called last, once the row sits under its parent.
	/// </summary>
	public static WeaponBreakContainer CreateObject(GameObject parent, WeaponBreakContainer.EventListner listner, int index)
	{
		string name = "Prefabs/SceneWeaponClaft/WeaponBreakContainer";
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(name), new Vector3(0f, 0f, -1f), parent.transform.localRotation);
		Vector3 localPosition = gameObject.transform.localPosition;
		Quaternion localRotation = gameObject.transform.localRotation;
		Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.parent = parent.transform;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localRotation = localRotation;
		gameObject.transform.localScale = localScale;
		WeaponBreakContainer component = gameObject.GetComponent<WeaponBreakContainer>();
		component.Init(listner, index);
		return component;
	}
	/// <summary>
	/// Runs on pointer up. Without a drag it plays the decision sound and reports the row's index.
	/// After a drag it reports release, clears the drag state and restores the collider's size and
	/// center.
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
				this.listner.OnEventContainerSelect(this.index);
			}
		}
		else
		{
			this.listner.OnEventContainerRelease();
			this.dragFlg = false;
			this.dragValue = 0f;
			BoxCollider2D component = base.gameObject.GetComponent<BoxCollider2D>();
			component.size = WeaponBreakContainer.COLLIDER_SIZE;
			component.center = Vector2.zero;
		}
	}
	/// <summary>
	/// Clears the horizontal total on a click, so small movement before a tap does not count toward
	/// a later drag.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		this.dragValue = 0f;
	}
	/// <summary>
	/// Before a drag, only x movement is added up. Deltas of 6, 5 and 4 reach 15 and start the
	/// drag, and leftward totals down to -15 also count. Once dragging, each full delta goes to the
	/// listener.
	/// </summary>
	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		if (this.dragFlg)
		{
			this.listner.OnEventContainerDrag(delta);
		}
		else
		{
			this.dragValue += delta.x;
			if (this.dragValue >= 15f || this.dragValue <= -15f)
			{
				this.dragFlg = true;
				BoxCollider2D component = base.gameObject.GetComponent<BoxCollider2D>();
				this.listner.OnEventContainerDragStart(this.index, component);
			}
		}
	}
	/// <summary>
	/// Losing hover during a drag ends it the same way a release does.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		if (this.dragFlg)
		{
			if (!hover)
			{
				this.OnEventSelect(go);
			}
		}
	}
	/// <summary>
	/// Callbacks the owner list implements; each row calls them with its own index or the drag
	/// movement.
	/// </summary>
	public interface EventListner
	{
		void OnEventContainerSelect(int index);
		void OnEventContainerDragStart(int index, BoxCollider2D collider);
		void OnEventContainerDrag(Vector2 delta);
		void OnEventContainerRelease();
	}
	/// <summary>
	/// Slide phases: NONE hidden or idle, OPEN sliding in, WAIT shown and touchable, CLOSE sliding
	/// out.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE
	}
	/// <summary>
	/// Keys for the child sprites collected in Init; SetDate assigns only WEAPON, WEAPON_BG and
	/// CHAR.
	/// </summary>
	private enum SpriteIndex
	{
		WINDOW,
		WEAPON,
		WEAPON_BG,
		CHAR,
		CHAR_BG
	}
	/// <summary>
	/// Keys for the labels; each caption is followed by the label that holds its value.
	/// </summary>
	private enum TextIndex
	{
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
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
		RNG_VALUE
	}
}

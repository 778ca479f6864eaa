/*
 * Builds and drives one row of the shop sell list: a prefab instance with its own sprites, plus
 * floating labels placed under a shared text root and filled from item or weapon master data.
 * CreateObject instantiates the prefab at a row position derived from its index, then calls Init,
 * which finds the child sprites, hooks the pointer callbacks, creates the labels and hides them.
 * SetData fills or hides the row, and SetSelect greys it and opens or closes the sell plan sprite.
 * Update times the START and END states. Pointer callbacks either report a tap as a selection or,
 * once a horizontal drag is detected, forward the drag to the listener until release.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShopSellListContainer : MonoBehaviour
{
	/// <summary>
	/// Callbacks to the row's owner. OnEventSelect fires on a tap without a drag.
	/// OnEventContainerDragStart fires once the summed horizontal drag reaches 15 either way.
	/// OnEventContainerDrag receives every later delta. OnEventContainerRelease fires on touch-up
	/// or on hover exit while dragging.
	/// </summary>
	public interface EventListner
	{
		void OnEventSelect(int index);

		void OnEventContainerDragStart(int index, BoxCollider2D collider);

		void OnEventContainerDrag(Vector2 delta);

		void OnEventContainerRelease();
	}

	/// <summary>
	/// NONE is idle. START waits 0.3 seconds and then becomes WAIT. WAIT holds until SetEnd is
	/// called. END hides the labels, closes the sell plan, waits 0.1 seconds and then returns to
	/// NONE.
	/// </summary>
	private enum State
	{
		NONE,
		START,
		WAIT,
		END
	}

	/// <summary>
	/// Keys for dicText. CreateText adds exactly one label per key, so every dictionary lookup in
	/// this class finds an entry once Init has run.
	/// </summary>
	private enum TextIndex
	{
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
		USE_NUM,
		USE_NUM_VALUE,
		SELL,
		SELL_VALUE,
		DETAIL,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRT,
		CRT_VALUE,
		RANGE,
		RANGE_VALUE
	}

	/// <summary>
	/// Row y is BASE_POS_Y minus OFFSET_POS_Y times index. For example, index 0 sits at 170 and
	/// index 2 at 170 - 220 = -50.
	/// </summary>
	private const float BASE_POS_Y = 170f;

	private const float OFFSET_POS_Y = 110f;

	/// <summary>
	/// Target sizes passed to Util.getTargetSizeSpriteScale in SetData, one for the icon and one
	/// for its background.
	/// </summary>
	private const int ICON_SIZE = 64;

	private const int ICON_BG_SIZE = 84;

	private SpriteRenderer itemBgSp;

	private SpriteRenderer weaponBgSp;

	private SpriteRenderer iconSp;

	private SpriteRenderer iconBgSp;

	private SpriteRenderer iconFrameSp;

	private SpriteRenderer partsSp;

	private SpriteRenderer typeBgSp;

	private GameObject textLabelRoot;

	/// <summary>
	/// These labels are children of textLabelRoot, not of this row. Activating or deactivating the
	/// row does not affect them, so they are shown and hidden separately through SetTextActive.
	/// </summary>
	private Dictionary<ShopSellListContainer.TextIndex, NGUILabel> dicText = new Dictionary<ShopSellListContainer.TextIndex, NGUILabel>();

	private SellPlanSp sellPlanSp;

	private ShopSellListContainer.State state;

	private WaitTimeObject waitTime;

	private ShopSellListContainer.EventListner listner;

	private int index;

	/// <summary>
	/// Set by SetData when the master price is negative. SetSelect then greys the row and keeps the
	/// sell value in the negative colour.
	/// </summary>
	public bool notSellFlag;

	private bool viewFlg = true;

	/// <summary>
	/// Read by SetSelect for its type, so SetSelect must only run after SetData has stored a
	/// non-null value.
	/// </summary>
	private ItemData itemData;

	/// <summary>
	/// Becomes true once the drag threshold is crossed. dragValue sums the horizontal deltas until
	/// then.
	/// </summary>
	private bool dragFlg;

	private float dragValue;

	/// <summary>
	/// The collider is handed to the listener at drag start. On release, its size is reset to this
	/// value and its center to zero.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 120f);

	/// <summary>
	/// Must run before any other member; CreateObject calls it. If a named child is missing,
	/// FindChild returns null and the following .gameObject access throws.
	/// </summary>
	public void Init(ShopSellListContainer.EventListner listner, int index)
	{
		this.listner = listner;
		this.index = index;

		// Labels and the sell plan sprite are parented under the panel's TextLabelRoot rather than
		// under this row.
		this.textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

		this.itemBgSp = base.transform.FindChild("ItemBgSp").gameObject.GetComponent<SpriteRenderer>();
		this.weaponBgSp = base.transform.FindChild("WeaponBgSp").gameObject.GetComponent<SpriteRenderer>();
		this.iconSp = base.transform.FindChild("IconSp").gameObject.GetComponent<SpriteRenderer>();
		this.iconBgSp = base.transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>();
		this.iconFrameSp = base.transform.FindChild("IconFrameSp").gameObject.GetComponent<SpriteRenderer>();
		this.partsSp = base.transform.FindChild("PartsSp").gameObject.GetComponent<SpriteRenderer>();
		this.typeBgSp = base.transform.FindChild("TypeBgSp").gameObject.GetComponent<SpriteRenderer>();
		
		// Touch-up goes to OnEventTouch, click to OnEventClick, drag to OnEventDrag and hover to
		// OnEventHover.
		MyEventListener.Get(this.gameObject).onUp = OnEventTouch;
		MyEventListener.Get(this.gameObject).onClick = OnEventClick;
		MyEventListener.Get(this.gameObject).onDrag = OnEventDrag;
		MyEventListener.Get(this.gameObject).onHover = OnEventHover;

		// Created once, at the row's local position at this moment.
		this.sellPlanSp = SellPlanSp.CreateObject(this.textLabelRoot, base.transform.localPosition);

		// Labels start empty and hidden until SetData supplies data.
		this.CreateText();
		this.SetTextActive(false);

		this.state = ShopSellListContainer.State.NONE;
	}
	
	/// <summary>
	/// Only START and END are timed. NONE and WAIT do nothing here, so WAIT lasts until SetEnd is
	/// called.
	/// </summary>
	private void Update()
	{
		switch (this.state)
		{
		case ShopSellListContainer.State.START:
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(ShopSellListContainer.State.WAIT);
			}
			break;
		case ShopSellListContainer.State.WAIT:
			break;
		case ShopSellListContainer.State.END:
			if (this.waitTime.checkWaitTime())
			{
				this.SetState(ShopSellListContainer.State.NONE);
			}
			break;
		}

		return;
	}

	/// <summary>
	/// FinishState runs against the old state, then the state is switched, then StartState runs
	/// with the previous state in hand. This order lets StartState's switch act on the new state.
	/// </summary>
	private void SetState(ShopSellListContainer.State nextState)
	{
		this.FinishState(nextState);
		ShopSellListContainer.State prevState = this.state;
		this.state = nextState;
		this.StartState(prevState);
	}

	/// <summary>
	/// No branch has an exit action, so every transition currently does nothing here.
	/// </summary>
	private void FinishState(ShopSellListContainer.State nextState)
	{
		switch (this.state)
		{
		case ShopSellListContainer.State.START:
			break;
		case ShopSellListContainer.State.WAIT:
			break;
		case ShopSellListContainer.State.END:
			break;
		}

		return;
	}

	/// <summary>
	/// The timers created here are polled by Update to move on to the next state.
	/// </summary>
	private void StartState(ShopSellListContainer.State prevState)
	{
		switch (this.state)
		{
		case ShopSellListContainer.State.START:
			this.waitTime = WaitTimeObject.startTime(0.3f);
			break;
			
		case ShopSellListContainer.State.WAIT:
			break;
			
		case ShopSellListContainer.State.END:
			this.SetTextActive(false);
			this.sellPlanSp.Close();
			this.waitTime = WaitTimeObject.startTime(0.1f);
			break;
		}

		return;
	}

	/// <summary>
	/// Positions are offsets from the row's local position shifted 210 to the left. For row 0 at y
	/// 170, the name label lands at y 195. Labels are placed once, so moving the row later leaves
	/// them where they were.
	/// </summary>
	private void CreateText()
	{
		NGUILabel label;
		
		Vector3 pos = base.transform.localPosition;

		GameObject parent = this.textLabelRoot;
		pos.x -= 210f;
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x, pos.y + 25f, 3);
		label.setFontSize(20);
		label.setWidth(280);
		label.setHeight(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		this.dicText.Add(ShopSellListContainer.TextIndex.NAME, label);

		// The type label sits 50 further left than the name and 42 lower.
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x - 50f, pos.y - 42f, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		this.dicText.Add(ShopSellListContainer.TextIndex.TYPE, label);


		// The rarity and use-count captions, and their value labels, share two lines at y - 10 and
		// y - 30. SetData rewrites the captions for weapons.
		label = NGUILabel.CreateObject(parent, "レアリティ", pos.x + 10f, pos.y - 10f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		this.dicText.Add(ShopSellListContainer.TextIndex.RARE, label);

		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 130f, pos.y - 10f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		this.dicText.Add(ShopSellListContainer.TextIndex.RARE_VALUE, label);

		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 10f, pos.y - 30f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		this.dicText.Add(ShopSellListContainer.TextIndex.USE_NUM, label);
		

		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 130f, pos.y - 30f, 5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		this.dicText.Add(ShopSellListContainer.TextIndex.USE_NUM_VALUE, label);

		
		// The price caption and its value share the name's line at y + 25.
		label = NGUILabel.CreateObject(parent, "価格", pos.x + 300f, pos.y + 25f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(24);
		this.dicText.Add(ShopSellListContainer.TextIndex.SELL, label);

		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 410f, pos.y + 25f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(24);
		this.dicText.Add(ShopSellListContainer.TextIndex.SELL_VALUE, label);
		
	
		// The item description label shares its area with the weapon stat labels below. SetData
		// shows only one of the two groups.
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 214f, pos.y - 3f, 0);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(40);
		this.dicText.Add(ShopSellListContainer.TextIndex.DETAIL, label);
		
		
		// The weapon stats form a two-by-two grid: attack and crit on y - 8, hit and range on y -
		// 34. Each value sits 115 or 105 right of its caption.
		label = NGUILabel.CreateObject(parent, "攻撃", pos.x + 210f, pos.y - 8f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.ATK, label);
		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 325f, pos.y - 8f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.ATK_VALUE, label);
		
		label = NGUILabel.CreateObject(parent, "命中", pos.x + 210f, pos.y - 34f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.HIT, label);
		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 325f, pos.y - 34f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.HIT_VALUE, label);
		
		
		label = NGUILabel.CreateObject(parent, "会心", pos.x + 345f, pos.y - 8f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.CRT, label);
		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 450f, pos.y - 8f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.CRT_VALUE, label);
		

		label = NGUILabel.CreateObject(parent, "射程", pos.x + 345f, pos.y - 34f, 3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.RANGE, label);
		
		label = NGUILabel.CreateObject(parent, string.Empty, pos.x + 450f, pos.y - 34f, 4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(ICON_SIZE);
		label.setHeight(20);
		this.dicText.Add(ShopSellListContainer.TextIndex.RANGE_VALUE, label);

		return;
	}

	/// <summary>
	/// Touches every label, including ones that SetData later hides again by type.
	/// </summary>
	private void SetTextActive(bool active)
	{
		foreach (NGUILabel label in this.dicText.Values)
		{
			label.gameObject.SetActive(active);
		}

		return;
	}

	/// <summary>
	/// Rows are reused. A null itemData closes the sell plan, hides the labels and deactivates the
	/// row. Otherwise every label is shown, filled, and then hidden by type.
	/// </summary>
	public void SetData(ItemData itemData, bool selectFlg)
	{
		this.itemData = itemData;

		if (itemData != null)
		{
			base.gameObject.SetActive(true);
			this.SetTextActive(true);

			// Any sale type other than ITEM takes the weapon path.
			bool isItem = itemData.type == eSaleType.ITEM;
			Sprite sprite = null;
			Sprite sprite2 = null;

			// Reset on each call, so an unsellable entry does not leave the flag set for the next
			// data.
			this.notSellFlag = false;

			if (isItem == true)
			{
				ItemMasterData.Data item = ItemMasterData.Get(itemData.id);

				this.dicText[ShopSellListContainer.TextIndex.NAME].setText(item.name);
				this.dicText[ShopSellListContainer.TextIndex.TYPE].setText(DefineData.ITEM_TYPE_NAMES[item.resultType]);
				this.dicText[ShopSellListContainer.TextIndex.RARE].setText("レアリティ");
				this.dicText[ShopSellListContainer.TextIndex.RARE_VALUE].setText(ItemMasterData.getReaeString(item.rare));
				this.dicText[ShopSellListContainer.TextIndex.USE_NUM].setText("使用回数");
				this.dicText[ShopSellListContainer.TextIndex.USE_NUM_VALUE].setText(itemData.number + "/" + item.maxUseCounter);

				// A negative master price marks the item unsellable and shows the sell value in
				// the negative colour.
				if (item.price < 0)
				{
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setText("売却不可");
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setFontColor(NGUILabel.FONT_COLOR_NAGATIVE);
					this.notSellFlag = true;
				}
				else
				{
					// Multiplication runs before the integer division, so truncation happens only
					// at the end. For example, price 100, number 1 and max 3 give 100 / 3 = 33.
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setText("銀貨" + item.price * itemData.number / item.maxUseCounter + "枚");
				}
				
				this.dicText[ShopSellListContainer.TextIndex.DETAIL].setText(item.info);

				sprite = ItemMasterData.GetIconSprite(item.imageId);
				sprite2 = ItemMasterData.GetIconBgSprite(item);
			}
			else
			{
				WeaponMasterData.Data weapon = WeaponMasterData.Get(itemData.id);

				this.dicText[ShopSellListContainer.TextIndex.NAME].setText(weapon.name);
				this.dicText[ShopSellListContainer.TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[weapon.weaponType]);
				this.dicText[ShopSellListContainer.TextIndex.RARE].setText("スキル");
				this.dicText[ShopSellListContainer.TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(weapon));
				this.dicText[ShopSellListContainer.TextIndex.USE_NUM].setText("耐久度");

				// A maxUseCounter of -1 or less counts as unlimited. Durability then shows as ∞
				// and the full price is shown without scaling.
				if (weapon.price < 0)
				{
					if (weapon.maxUseCounter > -1)
					{
						this.dicText[ShopSellListContainer.TextIndex.USE_NUM_VALUE].setText(itemData.number + "/" + weapon.maxUseCounter);
					}
					else
					{
						this.dicText[ShopSellListContainer.TextIndex.USE_NUM_VALUE].setText("∞");
					}
					
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setText("売却不可");
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setFontColor(NGUILabel.FONT_COLOR_NAGATIVE);
					this.notSellFlag = true;
				}
				else if (weapon.maxUseCounter > -1)
				{
					this.dicText[ShopSellListContainer.TextIndex.USE_NUM_VALUE].setText(itemData.number + "/" + weapon.maxUseCounter);
					// Same integer formula as for items. For example, price 300, number 5 and max
					// 20 give 1500 / 20 = 75.
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setText("銀貨" +  weapon.price * itemData.number / weapon.maxUseCounter + "枚");
				}
				else
				{
					this.dicText[ShopSellListContainer.TextIndex.USE_NUM_VALUE].setText("∞");
					this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setText("銀貨" + weapon.price + "枚");
				}

				// The attack caption is swapped for the heal caption on healing weapons, while
				// ATK_VALUE still shows weapon.attack.
				if (weapon.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
				{
					this.dicText[ShopSellListContainer.TextIndex.ATK].setText("回復");
				}
				else
				{
					this.dicText[ShopSellListContainer.TextIndex.ATK].setText("攻撃");
				}

				this.dicText[ShopSellListContainer.TextIndex.ATK_VALUE].setText(weapon.attack.ToString());
				this.dicText[ShopSellListContainer.TextIndex.HIT_VALUE].setText(weapon.hitAttack.ToString());
				this.dicText[ShopSellListContainer.TextIndex.CRT_VALUE].setText(weapon.spHit.ToString());
				
				// Equal min and max show a single number. Otherwise both are shown, for example
				// 1/2.
				if (weapon.rangeMin == weapon.rangeMax)
				{
					this.dicText[ShopSellListContainer.TextIndex.RANGE_VALUE].setText(weapon.rangeMax.ToString());
				}
				else
				{
					this.dicText[ShopSellListContainer.TextIndex.RANGE_VALUE].setText(weapon.rangeMin + "/" + weapon.rangeMax);
				}
				
				sprite = WeaponMasterData.GetIconSprite(weapon.weaponType, weapon.imageId);
				sprite2 = WeaponMasterData.GetIconBgSprite(weapon);
			}

			this.iconSp.sprite = sprite;
			this.iconBgSp.sprite = sprite2;

			float sizeScale;

			// Scales each sprite so it fits its target size. When a sprite is null, its renderer
			// keeps the scale from the previous data.
			if (sprite != null)
			{
				sizeScale = Util.getTargetSizeSpriteScale(this.iconSp.sprite, ShopSellListContainer.ICON_SIZE);
				this.iconSp.transform.localScale = Vector3.one * sizeScale;
			}

			if (sprite2 != null)
			{
				sizeScale = Util.getTargetSizeSpriteScale(this.iconBgSp.sprite, ShopSellListContainer.ICON_BG_SIZE);
				this.iconBgSp.transform.localScale = Vector3.one * sizeScale;
			}

			// Runs after SetTextActive(true) so that only the description, or only the weapon stat
			// labels, stay visible for this type.
			this.itemBgSp.gameObject.SetActive(isItem);
			this.dicText[ShopSellListContainer.TextIndex.DETAIL].gameObject.SetActive(isItem);
			
			this.weaponBgSp.gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.ATK].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.ATK_VALUE].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.HIT].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.HIT_VALUE].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.CRT].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.CRT_VALUE].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.RANGE].gameObject.SetActive(!isItem);
			this.dicText[ShopSellListContainer.TextIndex.RANGE_VALUE].gameObject.SetActive(!isItem);

			// Called last so the colours apply to the freshly filled labels.
			this.SetSelect(selectFlg);
		}
		else
		{
			this.sellPlanSp.Close();
			this.SetTextActive(false);
			base.gameObject.SetActive(false);
		}

		return;
	}

	/// <summary>
	/// Switches the row's 2D collider, which is what receives the pointer events hooked in Init.
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		base.gameObject.collider2D.enabled = enable;
		return;
	}

	/// <summary>
	/// The row is greyed when selected or unsellable. The sell plan opens only when selected and
	/// closes in every other case.
	/// </summary>
	public void SetSelect(bool selectFlg)
	{
		if (selectFlg == true || notSellFlag == true)
		{
			if (this.itemData.type == eSaleType.ITEM)
			{
				this.itemBgSp.color = Color.gray;
			}
			else
			{
				this.weaponBgSp.color = Color.gray;
			}
			
			this.iconSp.color = Color.gray;
			this.iconBgSp.color = Color.gray;
			this.iconFrameSp.color = Color.gray;
			this.partsSp.color = Color.gray;
			this.typeBgSp.color = Color.gray;

			// The loop overwrites every label colour, including the negative colour SetData put on
			// SELL_VALUE.
			foreach (NGUILabel label in this.dicText.Values)
			{
				label.setFontColor(Color.gray);
			}

			if (selectFlg == true)
			{
				this.sellPlanSp.Open();
			}
			else
			{
				this.sellPlanSp.Close();
			}
		}
		else
		{
			if (this.itemData.type == eSaleType.ITEM)
			{
				this.itemBgSp.color = Color.white;
			}
			else
			{
				this.weaponBgSp.color = Color.white;
			}
			
			this.iconSp.color = Color.white;
			this.iconBgSp.color = Color.white;
			this.iconFrameSp.color = Color.white;
			this.partsSp.color = Color.white;
			this.typeBgSp.color = Color.white;

			foreach (NGUILabel label in this.dicText.Values)
			{
				label.setFontColor(Color.white);
			}

			this.sellPlanSp.Close();
		}

		// Reapplies the negative colour after the loops above replaced it.
		if (this.notSellFlag == true)
		{
			this.dicText[ShopSellListContainer.TextIndex.SELL_VALUE].setFontColor(NGUILabel.FONT_COLOR_NAGATIVE);
		}

		return;
	}

	public void SetStart()
	{
		this.SetState(ShopSellListContainer.State.START);
		return;
	}

	public void SetEnd()
	{
		this.SetState(ShopSellListContainer.State.END);
		return;
	}

	/// <summary>
	/// The prefab is instantiated with no parent at pos, so its local position equals pos. The
	/// local transform is captured, the parent is set, and the transform is restored, making pos an
	/// offset inside the parent.
	/// </summary>
	public static ShopSellListContainer CreateObject(GameObject parent, ShopSellListContainer.EventListner listner, int index)
	{
		GameObject prefab = Resources.Load("Prefabs/SceneShop/ShopSellListContainer") as GameObject;
		Vector3 pos = new Vector3(0f, ShopSellListContainer.BASE_POS_Y - ShopSellListContainer.OFFSET_POS_Y * index, 0f);
		GameObject obj = UnityEngine.Object.Instantiate(prefab, pos, parent.transform.localRotation) as GameObject;

		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRota = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRota;
		obj.transform.localScale = localScale;

		ShopSellListContainer container = obj.GetComponent<ShopSellListContainer>();
		container.Init(listner, index);

		return container;
	}

	/// <summary>
	/// Called on touch-up. Without a drag, it reports the row index as a selection. After a drag,
	/// it notifies release, clears the drag state and restores the collider, ready for the next
	/// gesture.
	/// </summary>
	private void OnEventTouch(GameObject go)
	{
		if (this.dragFlg == false)
		{
			if (this.listner != null)
			{
				this.listner.OnEventSelect(this.index);
			}
		}
		else
		{
			this.listner.OnEventContainerRelease();
			this.dragFlg = false;
			this.dragValue = 0f;
			BoxCollider2D boxCollider2D = base.gameObject.GetComponent<BoxCollider2D>();
			boxCollider2D.size = ShopSellListContainer.COLLIDER_SIZE;
			boxCollider2D.center = Vector2.zero;
		}
		return;
	}

	/// <summary>
	/// Clears the drag sum so a click starts the next drag measurement from zero.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		this.dragValue = 0f;
	}

	/// <summary>
	/// Before the threshold, only x is summed. For example, deltas of 6, 5 and 4 reach 15 on the
	/// third call, which starts the drag without being forwarded. From then on, each full delta,
	/// including y, goes to the listener.
	/// </summary>
	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		if (this.dragFlg == true)
		{
			this.listner.OnEventContainerDrag(delta);
		}
		else
		{
			this.dragValue += delta.x;

			if (this.dragValue >= 15f || this.dragValue <= -15f)
			{
				this.dragFlg = true;
				BoxCollider2D boxCollider2D = base.gameObject.GetComponent<BoxCollider2D>();
				this.listner.OnEventContainerDragStart(this.index, boxCollider2D);
			}
		}

		return;
	}

	/// <summary>
	/// Leaving the row while dragging is treated as a touch-up, so the listener still gets the
	/// release.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		if (this.dragFlg == true && hover == false)
		{
			this.OnEventTouch(go);
		}
		return;
	}
}

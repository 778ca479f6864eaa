/*
 * Builds one shop slot from a prefab, with an icon sprite, a rarity frame, a tinted window
 * background and sixteen text labels that describe an item or a weapon. CreateObject instantiates
 * and parents the prefab. Init then finds the child sprites, hooks the tap handler, creates the
 * labels and fills them through setItemInfo. setItemInfo can be called again at any time to show
 * another shop entry in the same slot, and itemType 0 blanks the slot and disables its collider. A
 * tap toggles the selection tint and reports the slot's index and new flag to the
 * ShopItemListWindow given through setShopItemListWindow. The labels live under the global UI
 * panel, so destory removes them before the icon itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopItemIcon : MonoBehaviour
{
	/// <summary>
	/// State codes stored by setState; Init sets STATE_OPEN and no other state is set in this
	/// class.
	/// </summary>
	const int STATE_NON			= 0;
	const int STATE_OPEN		= 1;
	const int STATE_WAIT		= 2;
	const int STATE_CLOSE		= 3;

	/// <summary>
	/// Target width for the icon and frame sprites; each sprite is scaled by ICON_SIZE divided by
	/// its pixel width.
	/// </summary>
	const float ICON_SIZE = 80;

	int state;

	ShopItemListWindow		shopItemListWindow;
	SpriteRenderer			windowObject;
	SpriteRenderer			iconSp;
	SpriteRenderer			iconFrameSp;

	/// <summary>
	/// Local position captured in Init; every label in createText is placed relative to it.
	/// </summary>
	float baseX;
	float baseY;

	int		itemIndex;
	int		itemType;
	int		itemId;
	int		itemCounter;
	int		priceType;
	/// <summary>
	/// Price shown in the slot; for entries with a use limit, setItemInfo scales it by itemCounter
	/// / maxUseCounter.
	/// </summary>
	int		price;

	bool	selectFlag;

	/// <summary>
	/// Order matters: setItemInfo writes to fixed positions 0 to 15, in the order createText adds
	/// them.
	/// </summary>
	List<NGUILabel> textList;

	void Start()
	{

	}

	void Update()
	{

	}

	static public ShopItemIcon CreateObject
	(
		GameObject	_parent,
		int			_index,
		int			_itemType,
		int			_itemId,
		int			_itemCounter,
		int			_priceType,
		int			_price,
		float		_x,
		float		_y
	)
	{
		string prefabPath = "Prefabs/SceneShop/ShopItemIcon";
		// The prefab is spawned at world position (_x, _y, -1) with no parent, so its local
		// transform equals that world transform.
		GameObject prefab = (GameObject)Instantiate(Resources.Load(prefabPath), new Vector3(_x, _y, -1f), _parent.transform.localRotation);

		Vector3		pos = prefab.transform.localPosition;
		Quaternion	rot = prefab.transform.localRotation;
		Vector3		scl = prefab.transform.localScale;

		// Reparenting keeps the world placement, so the saved values are written back afterwards
		// to make _x and _y positions relative to _parent.
		prefab.transform.parent = _parent.transform;
		prefab.transform.localPosition = pos;
		prefab.transform.localRotation = rot;
		prefab.transform.localScale = scl;

		ShopItemIcon script = (ShopItemIcon)prefab.GetComponent("ShopItemIcon");
		script.Init(_index, _itemType, _itemId, _itemCounter, _priceType, _price);

		return script;
	}

	private void Init
	(
		int		_index,
		int		_itemType,
		int		_itemId,
		int		_itemCounter,
		int		_priceType,
		int		_price
	)
	{
		// baseX and baseY must be read before createText, because every label offset derives from
		// them.
		baseX = this.transform.localPosition.x;
		baseY = this.transform.localPosition.y;

		windowObject	= (SpriteRenderer)this.transform.FindChild("window").GetComponent("SpriteRenderer");
		iconSp			= this.transform.FindChild("IconSp").GetComponent<SpriteRenderer>();
		iconFrameSp		= this.transform.FindChild("IconFrameSp").GetComponent<SpriteRenderer>();

		// Routes taps on this object's collider to onUp.
		MyEventListener.Get(this.gameObject).onUp = onUp;

		selectFlag = false;

		textList = new List<NGUILabel>();
		createText();

		// Fills the slot with the given entry, unselected; the label list must already hold its
		// sixteen labels because setItemInfo indexes them directly.
		setItemInfo(_index, _itemType, _itemId, _itemCounter, _priceType, _price, false);

		setState(STATE_OPEN);
	}

	private void setState(int _state)
	{
		this.state = _state;

		if (this.state == STATE_OPEN) {
		}
	}

	public void setItemInfo
	(
		int		_index,
		int		_itemType,
		int		_itemId,
		int		_itemCounter,
		int		_priceType,
		int		_price,
		bool	_selectFlag
	)
	{
		this.itemIndex		= _index;
		this.itemType		= _itemType;
		this.itemId			= _itemId;
		this.itemCounter	= _itemCounter;
		this.priceType		= _priceType;
		this.price			= _price;

		// The tint is applied first, so an itemType other than 0, 1 or 2 still updates the tint
		// and stored fields but leaves sprites and text as they were.
		setSelect(_selectFlag);

		// Type 0 is an empty slot: sprites and text are cleared and the collider is disabled so
		// the slot ignores taps.
		if (this.itemType == 0) {
			this.iconSp.sprite			= null;
			this.iconFrameSp.sprite		= null;
			if (textList != null) {
				for (int i=0; i<textList.Count; i++) {
					textList[i].setText(string.Empty);
				}
			}

			this.gameObject.collider2D.enabled = false;
		}
		else if (this.itemType == 2) {
			ItemMasterData.Data data = ItemMasterData.Get(this.itemId);

			this.iconSp.sprite = ItemMasterData.GetIconSprite(data.imageId);
			if (this.iconSp.sprite != null) {
				// Example: a sprite 160 pixels wide gets scale 80 / 160 = 0.5, so it is drawn at
				// the same size whatever its source width.
				this.iconSp.transform.localScale = Vector3.one * (ICON_SIZE / this.iconSp.sprite.rect.width);
			}

			this.iconFrameSp.sprite = ItemMasterData.GetIconFrameSprite(data.rare);
			if (this.iconFrameSp.sprite != null) {
				this.iconFrameSp.transform.localScale = Vector3.one * (ICON_SIZE / this.iconFrameSp.sprite.rect.width);
			}

			textList[0].setText(data.name);
			textList[1].setText("レアリティ");
			textList[2].setText(ItemMasterData.getReaeString(data.rare));
			textList[3].setText("使用回数");
			// A maxUseCounter of 0 or less means unlimited uses, shown as the infinity sign, and
			// the price is left unchanged.
			if (data.maxUseCounter > 0) {
				textList[4].setText(string.Empty+this.itemCounter+"/"+data.maxUseCounter);
				// Integer arithmetic, multiplied before dividing: price 100 with 3 of 5 uses gives
				// 300 / 5 = 60. The result overwrites this.price, so the label shows the reduced
				// value.
				this.price = this.price * this.itemCounter / data.maxUseCounter;
			}
			else {
				textList[4].setText("∞");
			}
			textList[5].setText(string.Empty);
			textList[6].setText(string.Empty);
			textList[7].setText(string.Empty);
			textList[8].setText(string.Empty);
			textList[9].setText(string.Empty);
			textList[10].setText(string.Empty);
			textList[11].setText(string.Empty);
			textList[12].setText(string.Empty);
			textList[13].setText("価格");
			// priceType 1 uses the first currency wording; any other value uses the second.
			if (this.priceType == 1) {
				textList[14].setText("銀貨 "+this.price+"枚");
			}
			else {
				textList[14].setText("金塊 "+this.price+"個");
			}
			textList[15].setText(string.Empty+data.info);

			this.gameObject.collider2D.enabled = true;
		}
		else if (this.itemType == 1) {
			// Weapon entries fill all sixteen labels, including the four stat name/value pairs
			// that item entries leave blank.
			WeaponMasterData.Data data = WeaponMasterData.Get(this.itemId);

			this.iconSp.sprite = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
			if (this.iconSp.sprite != null) {
				this.iconSp.transform.localScale = Vector3.one * (ICON_SIZE / this.iconSp.sprite.rect.width);
			}

			this.iconFrameSp.sprite = WeaponMasterData.GetIconFrameSprite(data.rare);
			if (this.iconFrameSp.sprite != null) {
				this.iconFrameSp.transform.localScale = Vector3.one * (ICON_SIZE / this.iconFrameSp.sprite.rect.width);
			}

			textList[0].setText(data.name);
			textList[1].setText("スキル");
			textList[2].setText(ItemMasterData.getSkillString(data));
			textList[3].setText("使用回数");
			if (data.maxUseCounter > 0) {
				textList[4].setText(string.Empty+this.itemCounter+"/"+data.maxUseCounter);
				this.price = this.price * this.itemCounter / data.maxUseCounter;
			}
			else {
				textList[4].setText("∞");
			}
			textList[5].setText("攻撃");
			textList[6].setText(string.Empty+data.attack);
			textList[7].setText("命中");
			textList[8].setText(string.Empty+data.hitAttack);
			textList[9].setText("会心");
			textList[10].setText(string.Empty+data.spHit);
			textList[11].setText("射程");
			string rangeText = string.Empty;
			// One number when the minimum equals the maximum, otherwise a span; rangeMin 1 and
			// rangeMax 3 shows "1～3".
			if (data.rangeMin == data.rangeMax) {
				rangeText += data.rangeMin;
			}
			else {
				rangeText += data.rangeMin+"～"+data.rangeMax;
			}
			textList[12].setText(rangeText);
			textList[13].setText("価格");
			if (this.priceType == 1) {
				textList[14].setText("銀貨 "+this.price+"枚");
			}
			else {
				textList[14].setText("金塊 "+this.price+"個");
			}
			textList[15].setText(string.Empty+data.info);

			this.gameObject.collider2D.enabled = true;
		}
	}

	/// <summary>
	/// Creates sixteen labels in a fixed order: 0 is the name, then come the name/value pairs 1-2,
	/// 3-4, 5-6, 7-8, 9-10 and 11-12, then 13 and 14 for the price heading and amount, and 15 for
	/// the description. They are parented to the global UI panel, not to this icon, so they don't
	/// move with it and destory must remove them.
	/// </summary>
	private void createText()
	{
		NGUILabel		label;

		// Large outlined title line at the top left of the slot.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-220, this.baseY+40, 0);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		label.setFontSize(26);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-220, this.baseY+16, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-100, this.baseY+16, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-220, this.baseY-2, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-100, this.baseY-2, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-220, this.baseY-20, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-180, this.baseY-20, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-220, this.baseY-37, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-180, this.baseY-37, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		// Second column of pairs, to the right of pairs 5-6 and 7-8.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-120, this.baseY-20, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-60, this.baseY-20, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-120, this.baseY-37, 0);
		label.setFontColor(6);
		label.setFontSize(16);
		textList.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX-60, this.baseY-37, 0);
		label.setFontColor(1);
		label.setFontSize(16);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX, this.baseY+40, 0);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		label.setFontSize(26);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX+60, this.baseY+40, 0);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		label.setFontSize(26);
		textList.Add(label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.baseX, this.baseY+10, 0);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		label.setFontSize(20);
		textList.Add(label);
	}

	public void setShopItemListWindow(ShopItemListWindow _shopItemListWindow)
	{
		this.shopItemListWindow = _shopItemListWindow;
	}

	public int getItemIndex()
	{
		return this.itemIndex;
	}

	/// <summary>
	/// Also stores the flag so onUp can toggle it; selected slots are tinted pink-red and others
	/// are drawn plain white.
	/// </summary>
	public void setSelect(bool _active)
	{
		this.selectFlag = _active;

		if (_active) {
			this.windowObject.color = new Color(1.0f, 0.5f, 0.5f);
		}
		else {
			this.windowObject.color = new Color(1.0f, 1.0f, 1.0f);
		}
	}

	//============================================================
	// コールバック.
	//============================================================
	public void onUp(GameObject _go)
	{
		// The new flag is reported, so the window adds or removes the entry to match what the slot
		// now shows.
		this.setSelect(!this.selectFlag);

		// With no window set, a tap only changes the tint.
		if (this.shopItemListWindow != null) {
			this.shopItemListWindow.touchIcon(this.itemIndex, this.selectFlag);
		}
	}

	//--------------------------------------------------------------

	public void destory()
	{
		// The labels sit under the UI panel, not under this object, so destroying the icon alone
		// would leave them on screen.
		if (textList != null) {
			for (int i=0; i<textList.Count; i++) {
				Destroy(textList[i].gameObject);
			}
			textList.Clear();
			textList = null;
		}

		Destroy(this.gameObject);
	}
}

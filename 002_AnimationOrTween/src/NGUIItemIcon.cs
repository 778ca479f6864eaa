/*
 * An item row built from a prefab. CreateObject loads and instantiates it, puts it under the
 * parent with the instantiated local position, rotation and scale kept, then calls Init. Init
 * creates the name and counter labels as children, fills them through setItemInfo and hides every
 * marker object. The public setters can only run after that, since they use those labels. Later
 * calls switch the icon, background, equip, no-equip, no-change, no-use and select markers on or
 * off, and recolour the labels. setAlpha and setSideOn change every active UIWidget under the row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 所持アイテムの一行 (NGUI版). 名前と個数のラベル、アイコン、装備・不可のマークを持つ.
/// </summary>
public class NGUIItemIcon : MonoBehaviour
{
	public const int COLOR_WHITE = NGUILabel.COLOR_WHITE;
	public const int COLOR_RED = NGUILabel.COLOR_RED;

	/// <summary>
	/// setItemInfo keeps all three strings here. Only itemName and itemCounter reach a label;
	/// itemInfo is only stored.
	/// </summary>
	public string itemName;
	public string itemInfo;
	public string itemCounter;
	/// <summary>
	/// Kept equal to the select marker's active state by setSelect.
	/// </summary>
	public bool selectFlag;
	public bool zeroFlag;		// 個数0のアイテム

	NGUILabel textItemName;
	NGUILabel textItemCounter;
	List<NGUILabel> textList;

	public UI2DSprite iconSp;
	public UI2DSprite iconBgSp;
	public GameObject itemIconBgObject;
	public GameObject itemIconEquip;
	public GameObject itemIconNoEquip;
	public GameObject itemIconNoChange;
	public GameObject itemIconNoUse;
	public GameObject itemIconSelect;

	/// <summary>
	/// ラベルの位置. 0:名前 1:個数
	/// </summary>
	float[] posX = new float[]{ -96, 135 };
	float[] posY = new float[]{ 8, 3 };

	void Init(string _itemName, string _itemInfo, string _itemCounter)
	{
		textList = new List<NGUILabel>();
		// The name label uses the default anchor, and the counter label is centred. Their offsets
		// come from posX/posY index 0 and 1.
		textItemName = NGUILabel.CreateObject(gameObject, string.Empty, posX[0], posY[0]);
		textItemCounter = NGUILabel.CreateObject(gameObject, string.Empty, posX[1], posY[1], NGUILabel.ANCHOR_CENTER);
		textList.Add(textItemName);
		textList.Add(textItemCounter);
		textItemName.setFontSize(18);
		textItemName.setFontColor(NGUILabel.COLOR_WHITE);
		textItemCounter.setFontSize(26);
		textItemCounter.setFontColor(NGUILabel.COLOR_WHITE);

		// This has to come after both labels exist, because setItemInfo writes straight into them.
		setItemInfo(_itemName, _itemInfo, _itemCounter);
		// All markers start hidden, whatever state the prefab was saved in.
		setEquipIcon(false);
		setNonEquipIcon(false);
		setNonChangeIcon(false);
		setNonUseIcon(false);
		setSelect(false);
	}

	public static NGUIItemIcon CreateObject(GameObject _parent, string _itemName, string _itemInfo, string _itemCounter, float _x, float _y)
	{
		// Before it has a parent, the object's local position is this world position (_x, _y, -1).
		// It is read back below.
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/NGUIItemIcon"), new Vector3(_x, _y, -1), _parent.transform.localRotation);

		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;
		// Assigning a parent keeps the world position and rewrites the local values. Restoring the
		// saved values makes (_x, _y, -1) an offset from the parent.
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		NGUIItemIcon script = obj.GetComponent<NGUIItemIcon>();
		script.Init(_itemName, _itemInfo, _itemCounter);
		return script;
	}

	public void setItemInfo(string _itemName, string _itemInfo, string _itemCounter)
	{
		itemName = _itemName;
		itemInfo = _itemInfo;
		itemCounter = _itemCounter;
		textItemName.setText(itemName);
		textItemCounter.setText(itemCounter);
	}

	/// <summary>
	/// アイテムが入っているか
	/// </summary>
	public bool checkItem()
	{
		// Null and an empty string both count as an empty slot.
		return !string.IsNullOrEmpty(itemName);
	}

	public void setIconSp(Sprite _icon, Sprite _bg)
	{
		iconSp.sprite2D = _icon;
		iconBgSp.sprite2D = _bg;
		iconSp.gameObject.SetActive(true);
		iconBgSp.gameObject.SetActive(true);
	}

	public Sprite getIconSp()
	{
		return iconSp.sprite2D;
	}

	public Sprite getIconBgSp()
	{
		return iconBgSp.sprite2D;
	}

	public void deleteIconSp()
	{
		iconSp.sprite2D = null;
		iconBgSp.sprite2D = null;
		iconSp.gameObject.SetActive(false);
		iconBgSp.gameObject.SetActive(false);
	}

	public void setBgActive(bool _active)
	{
		itemIconBgObject.SetActive(_active);
	}

	public void setEquipIcon(bool _active)
	{
		itemIconEquip.SetActive(_active);
	}

	public void setNonEquipIcon(bool _active)
	{
		itemIconNoEquip.SetActive(_active);
	}

	public void setNonChangeIcon(bool _active)
	{
		itemIconNoChange.SetActive(_active);
	}

	public void setNonUseIcon(bool _active)
	{
		itemIconNoUse.SetActive(_active);
	}

	public void setSelect(bool _select)
	{
		selectFlag = _select;
		itemIconSelect.SetActive(_select);
	}

	public void setItemCounterColor(int _c)
	{
		// Despite the name, both the name and counter labels take the colour.
		textItemName.setFontColor(_c);
		textItemCounter.setFontColor(_c);
	}

	public void setItemCounterColor(Color _c)
	{
		textItemName.setFontColor(_c);
		textItemCounter.setFontColor(_c);
	}

	public void setAlpha(float _alpha)
	{
		// GetComponentsInChildren skips inactive objects by default, so a marker that is hidden
		// now keeps its old alpha.
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			widget.alpha = _alpha;
		}
	}

	/// <summary>
	/// 手前に出す (ドラッグ中)
	/// </summary>
	public void setSideOn(bool _flag)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
			// Each call shifts depth by 20. Calls must come in pairs (true, then false) to return
			// to the original depths; two true calls raise them by 40.
			widget.depth += _flag ? 20 : -20;
		}
	}

	public void destroy()
	{
		// The labels are children of this object, so they are destroyed with it.
		Destroy(gameObject);
	}
}

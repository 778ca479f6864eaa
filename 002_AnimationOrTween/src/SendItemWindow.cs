/*
 * Shows a slide-in window of five item slots, built from an ItemData list that the caller fills
 * through initItemList and addItem before calling open. open runs one-time setup, then steps
 * through timed states: the window and its icons slide in from moveX to the left, the header label
 * appears, and the window waits for input. A tap toggles a slot's selection and reports it to the
 * linked UiUnitHandItemWindow. A drag hands a copy icon to dragArea, and the drop is reported back
 * once dragArea leaves state 3. close slides everything out and, after 0.5 s, destroys the icons
 * and deactivates the object; checkFinish then returns true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SendItemWindow : MonoBehaviour
{
	// 状態
	private const int STATE_NON = 0;			// 通常
	private const int STATE_OPEN_WAIT = 1;
	private const int STATE_OPEN = 2;			// 表示
	private const int STATE_WAIT = 3;			// 通常待機
	private const int STATE_ICON_MOVE = 4;		// アイコン移動中
	private const int STATE_ITEM_USE = 5;		// アイテム使用
	private const int STATE_CLOSE = 6;			// 閉じ挙動中

	private	int							state;

	/// <summary>
	/// Distance used for sliding in and out. Init subtracts screenAdjustX from it once.
	/// </summary>
	private	float						moveX = 500f;
	/// <summary>
	/// Icon x offsets indexed by posId, so posId must be 0 or 1.
	/// </summary>
	private	float[]						textX = {0, -326};

	private	float						screenAdjustX;
	private	GameObject					windowObject;					// ウィンドウオブジェクト
	private	List<ItemData>				itemData;						// アイテム情報
	private	List<NGUILabel>				textList;
	private	List<NGUIItemIcon>			haveItemList;					//　所持アイテムリスト
	public	DragArea					dragArea;						// ドラックエリア
	/// <summary>
	/// Index of the slot whose copy is being dragged. It is reported to the hand window when the
	/// drag ends.
	/// </summary>
	private	int							moveItemIconIndex;				// 移動中アイテムアイコンインデックス
	private	NGUIItemIcon				nguiItemIcon;					// NGUIアイテムアイコン
	private	bool						initFlag;
	private	bool						layerFlag;
	private	List<SpriteRenderer>		spriteRendererList;				// スプライトレンダラーリスト
	private	float						windowBaseX;
	/// <summary>
	/// First drag delta of a gesture. Vector2.zero means none is stored yet, and OnTouch resets it
	/// to that.
	/// </summary>
	private	Vector2						dragPos;
	private	WaitTimeObject				waitTime;
	private	UnitEquipWindow				unitEquipWindow;
	private	UiUnitHandItemWindow		uiUnitHandItemWindow;

	public	int							posId = 1;

	private void Start()
	{
	}

	/// <summary>
	/// The setup block runs once per component because of initFlag. The object is reactivated on
	/// every call because STATE_NON deactivates it. For example, a 640-wide screen gives
	/// screenAdjustX = 0 and moveX = 500, while an 800-wide screen gives -80 and moveX = 580.
	/// </summary>
	private void Init()
	{
		if(this.initFlag == false)
		{
			this.screenAdjustX = -GlobalData.Get().screenWidth/2f + 320f;
			this.moveX -= screenAdjustX;
			this.windowObject = this.transform.FindChild("window").gameObject;
			this.spriteRendererList = new List<SpriteRenderer>();
			this.setLayer(this.transform);
			this.initFlag = true;
		}
		this.gameObject.SetActive(true);
	}

	private void Update()
	{
		if(this.state == STATE_OPEN_WAIT)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_OPEN);
			}
		}
		else if(this.state == STATE_OPEN)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.createItemIcon();

				this.setState(STATE_WAIT);
			}
		}
		else if(this.state == STATE_ICON_MOVE)
		{
			// dragArea leaves state 3 when the drag ends. The source slot gets full alpha back,
			// the hand window is told about the drop, and the copy icon is destroyed.
			if(this.dragArea != null && this.dragArea.state != 3)
			{
				haveItemList[this.moveItemIconIndex].setAlpha(1f);

				if(this.uiUnitHandItemWindow != null)
				{
					this.uiUnitHandItemWindow.itemIconMoveFinish(this.posId, this.moveItemIconIndex);
				}

				Destroy(this.nguiItemIcon.gameObject);
				this.nguiItemIcon = null;

				this.setState(STATE_WAIT);
			}
		}
		else if(this.state == STATE_CLOSE)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_NON);
			}
		}
	}

	/// <summary>
	/// Sets the state and runs its entry actions. Update advances the timed states when waitTime
	/// expires.
	/// </summary>
	private void setState(int _state)
	{
		this.state = _state;
		// Final state after closing. The icons are destroyed and the list nulled, so the next open
		// rebuilds them from itemData.
		if(this.state == STATE_NON)
		{
			if(this.haveItemList != null)
			{
				for(int i = 0; i < this.haveItemList.Count; i++)
				{
					this.haveItemList[i].destroy();
				}
				this.haveItemList.Clear();
				this.haveItemList = null;
			}
			this.gameObject.SetActive(false);
		}
		else if(this.state == STATE_OPEN_WAIT)
		{
			this.waitTime = WaitTimeObject.startTime(0.1f);
		}
		else if(this.state == STATE_OPEN)
		{
			// Places the window moveX to the left of x = -160, then slides it into place over 0.2
			// s.
			Util.set_x(this.windowObject, -160f - this.moveX);
			MyTween.Add(this.windowObject, 0.2f, 0f).Move(new Vector3(-160f, this.windowObject.transform.localPosition.y));

			// Icons are built only while the list is null. Reopening after a close rebuilds them;
			// icons that already exist need reloadItemIcon to refresh.
			if(this.haveItemList == null)
			{
				this.haveItemList = new List<NGUIItemIcon>();
				// Five slots are requested; getItemIcon returns empty slots for indexes past
				// itemData.Count.
				for(int i = 0; i < 5; i++)
				{
					NGUIItemIcon nguiItemIcon = this.getItemIcon(i);
					if(nguiItemIcon != null)
					{
						this.haveItemList.Add(nguiItemIcon);
						if( nguiItemIcon.checkItem() == true )
						{
							WeaponMasterData.Data weapon = WeaponMasterData.Get( this.itemData[i].id);
							// Weapons with a count of 0 get counter colour 5. Other weapons and
							// type 2 items get colour 1.
							if(this.itemData[i].type == 1)
							{
								if(this.itemData[i].number == 0)
								{
									nguiItemIcon.setItemCounterColor( 5 );
								}
								else
								{
									nguiItemIcon.setItemCounterColor( 1 );
								}
							}
							else if(this.itemData[i].type == 2)
							{
								nguiItemIcon.setItemCounterColor( 1 );
							}
						}

						UIEventListener.Get(nguiItemIcon.gameObject).onClick = this.OnTouch;
						UIEventListener.Get(nguiItemIcon.gameObject).onDrag = this.OnDrag;
						
						// Each slot starts moveX to the left of its target and slides to x = 164 +
						// textX[posId], y = -100 - 57 × i, staggered 0.03 s per slot. For example,
						// with posId 1, slot 2 ends at x = -162, y = -214.
						Util.set_xy(nguiItemIcon.gameObject, 164f + this.textX[this.posId] - this.moveX, -100f - 57f * i);
						MyTween.Add(
							nguiItemIcon.gameObject,
							0.2f,
							0.03f * i
						).Move(
							new Vector2(164f + this.textX[this.posId], -100f - 57f * i)
						);
					}
				}
			}

			// After 0.3 s, Update creates the header label and enters STATE_WAIT.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(this.state == STATE_WAIT)
		{
			// dragAreaを無効化する
			this.dragArea.setState( 2 );
		}
		else if(this.state == STATE_CLOSE)
		{
			// Slides the window back out by moveX and moves each icon the same distance left of
			// where it is now, over 0.3 s. The labels are destroyed right away; the icons only go
			// in STATE_NON, after 0.5 s.
			MyTween.Add(this.windowObject, 0.3f, 0f).Move(new Vector3(-160f - this.moveX, this.windowObject.transform.localPosition.y));

			if(this.haveItemList != null)
			{
				for(int i = 0; i < this.haveItemList.Count; i++)
				{
					MyTween.Add(
						this.haveItemList[i].gameObject,
						0.3f,
						0f
					).Move(
						new Vector2(this.haveItemList[i].transform.localPosition.x - this.moveX, this.haveItemList[i].transform.localPosition.y)
					);
				}
			}
			this.destroy();

			this.waitTime = WaitTimeObject.startTime(0.5f);
		}
	}

	/// <summary>
	/// Creates only the header label, in a fresh textList that destroy removes later. The item
	/// icons come from getItemIcon in STATE_OPEN.
	/// </summary>
	private void createItemIcon()
	{
		NGUILabel label;
		this.textList = new List<NGUILabel>();

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫へ送るアイテム", -160, -32, 2);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		label.setFontSize(20);
		this.textList.Add(label);
	}

	/// <summary>
	/// Refreshes the existing icons in place from itemData, so haveItemList must already hold five
	/// entries from STATE_OPEN. A negative count shows as ∞. Slots past itemData.Count are cleared
	/// to empty backgrounds, and entries whose type is neither 1 nor 2 keep their current look.
	/// </summary>
	public void reloadItemIcon()
	{
		for (int i = 0; i < 5; i++)
		{
			NGUIItemIcon nguiItemIcon = this.haveItemList[i];
			if (i < this.itemData.Count)
			{

				int number = this.itemData[i].number;
				string numberText;
				if(number < 0)
				{
					numberText = "∞";
				}
				else
				{
					numberText = "" + number;
				}

				if (this.itemData[i].type == 1)
				{
					WeaponMasterData.Data weaponName = WeaponMasterData.Get(this.itemData[i].id);
					nguiItemIcon.setIconSp(WeaponMasterData.GetIconSprite (weaponName.weaponType, weaponName.imageId), WeaponMasterData.GetIconBgSprite(weaponName));
					nguiItemIcon.setItemInfo(weaponName.name, weaponName.info, numberText);

					if (number == 0)
					{
						nguiItemIcon.setItemCounterColor( 5 );
					}
					else
					{
						nguiItemIcon.setItemCounterColor( 1 );
					}

					nguiItemIcon.setBgActive(false);
				}
				else if (this.itemData[i].type == 2)
				{
					ItemMasterData.Data itemName = ItemMasterData.Get(this.itemData[i].id);
					nguiItemIcon.setIconSp(ItemMasterData.GetIconSprite (itemName.imageId), ItemMasterData.GetIconBgSprite (itemName));
					nguiItemIcon.setItemInfo(itemName.name, itemName.info, numberText);

					nguiItemIcon.setItemCounterColor( 1 );
					nguiItemIcon.setBgActive(false);
					nguiItemIcon.setEquipIcon(false);
				}
			}
			else
			{
				nguiItemIcon.setItemInfo(string.Empty, string.Empty, string.Empty);
				nguiItemIcon.deleteIconSp();
				nguiItemIcon.setBgActive(true);
				nguiItemIcon.setEquipIcon(false);
				nguiItemIcon.setNonEquipIcon(false);
			}
		}
	}

	/// <summary>
	/// Taps act only in STATE_WAIT. The tapped slot's selection flips, the matching sound plays,
	/// and the hand window is told to select or cancel that slot.
	/// </summary>
	private void OnTouch(GameObject _go)
	{
		if(this.state == STATE_WAIT)
		{
			this.dragPos = Vector2.zero;

			int index = getItemIconIndex(_go);
			if(this.haveItemList[index].selectFlag == true)
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
				}

				this.haveItemList[index].setSelect(false);
				
				if(this.uiUnitHandItemWindow != null)
				{
					this.uiUnitHandItemWindow.itemIconSelectCancel(this.haveItemList[index]);
				}
			}
			else
			{
				if(GlobalData.Get().soundManager != null)
				{
					GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT);
				}

				this.haveItemList[index].setSelect(true);
				
				if(this.uiUnitHandItemWindow != null)
				{
					this.uiUnitHandItemWindow.itemIconSelect(this.haveItemList[index], this.posId, index);
				}
			}
		}
	}
	 
	/// <summary>
	/// The first drag event in STATE_WAIT stores its delta. A later delta more than 0.05 away from
	/// it starts a move, but only from a slot that holds an item. Other selections in the hand
	/// window are cancelled first. The source slot is then dimmed to alpha 0.5, and a selected copy
	/// at the same position is handed to dragArea in state 3.
	/// </summary>
	private void OnDrag(GameObject _go, Vector2 _v)
	{
		if(this.state == STATE_WAIT)
		{
			if (this.dragPos == Vector2.zero)
			{
				dragPos = _v;
			}
			else if(0.05f < Vector2.Distance(dragPos, _v))
			{
				if(this.dragArea != null)
				{
					int index = this.getItemIconIndex(_go);
					if (this.haveItemList[index].checkItem() == true)
					{
						this.allItemIconSelectCancel();

						DragArea dragArea = this.dragArea;

						this.haveItemList[index].setAlpha(0.5f);

						this.nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, this.haveItemList[index].itemName, this.haveItemList[index].itemInfo, this.haveItemList[index].itemCounter, this.haveItemList[index].transform.localPosition.x, this.haveItemList[index].transform.localPosition.y);
						this.nguiItemIcon.setIconSp(this.haveItemList[index].getIconSp(), this.haveItemList[index].getIconBgSp());
						this.nguiItemIcon.setSideOn(true);
						this.nguiItemIcon.setSelect(true);

						dragArea.setState(3);
						dragArea.setMoveObject(nguiItemIcon.gameObject);
						dragArea.setSideOn(true);

						this.moveItemIconIndex = index;

						if(GlobalData.Get().soundManager != null)
						{
							GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT);
						}

						this.setState(STATE_ICON_MOVE);
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the selection mark on every slot without telling the hand window.
	/// </summary>
	public void selectIconCancel()
	{
		if(this.haveItemList != null)
		{
			for(int i = 0; i < this.haveItemList.Count; i++)
			{
				this.haveItemList[i].setSelect(false);
			}
		}
	}

	/// <summary>
	/// Passes the cancel to the hand window, which also closes its detail window. Nothing happens
	/// when no hand window is linked.
	/// </summary>
	private void allItemIconSelectCancel()
	{
		if(this.uiUnitHandItemWindow != null)
		{
			this.uiUnitHandItemWindow.closeDetailItemWeaponWindow();
			this.uiUnitHandItemWindow.allItemIconSelectCancel();
		}
	}

	private void destroy()
	{
		if(this.textList != null)
		{
			for(int i = 0; i < this.textList.Count; i++)
			{
				Destroy(this.textList[i].gameObject);
			}
			this.textList.Clear();
			this.textList = null;
		}
	}

	/// <summary>
	/// Walks all descendants depth first, collects each SpriteRenderer into spriteRendererList and
	/// moves it to the MAP_INFO sorting layer. The transform passed in is not checked itself.
	/// </summary>
	private void setLayer(Transform _t)
	{
		for(int i = 0; i < _t.childCount; i++)
		{
			Transform t = _t.GetChild(i);
			this.setLayer(t);

			SpriteRenderer spriteRenderer = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(spriteRenderer != null)
			{
				this.spriteRendererList.Add(spriteRenderer);
				spriteRenderer.sortingLayerName = "MAP_INFO";
			}
		}
	}

	/// <summary>
	/// Raises the collected sprites' sorting order by 100 once; layerFlag stops repeated calls from
	/// stacking. Init must have run first so the list exists.
	/// </summary>
	public void layerUp()
	{
		if(this.layerFlag == false)
		{
			for(int i = 0; i < this.spriteRendererList.Count; i++)
			{
				SpriteRenderer spriteRenderer = this.spriteRendererList[i];
				spriteRenderer.sortingOrder += 100;
			}
			this.layerFlag = true;
		}
	}

	// 各関数
	public bool checkFinish()
	{
		if(this.state == STATE_NON)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Linear search for the icon object. Returns -1 when the object is not in haveItemList.
	/// </summary>
	private int getItemIconIndex(GameObject _go)
	{
		int index = -1;
		for(int i = 0; i < this.haveItemList.Count; i++)
		{
			if(this.haveItemList[i].gameObject == _go)
			{
				index = i;
				break;
			}
		}
		return index;
	}

	public bool checkItem(int _index)
	{
		return this.haveItemList[_index].checkItem();
	}

	public bool checkMoveState()
	{
		if(this.state == STATE_ICON_MOVE)
		{
			return true;
		}
		return false;
	}

	public void open()
	{
		this.Init();
		this.setState(STATE_OPEN);
	}

	public void close()
	{
		this.setState(STATE_CLOSE);
	}

	public void initItemList()
	{
		if(this.itemData == null)
		{
			this.itemData = new List<ItemData>();
		}
		else
		{
			this.itemData.Clear();
		}
	}

	public void addItem( int _type, int _id, int _number )
	{
		ItemData itemData = new ItemData();
		itemData.id = _id;
		itemData.type = _type;
		itemData.number = _number;
		this.itemData.Add(itemData);
	}

	public ItemData getItem( int _index )
	{
		return this.itemData[_index];
	}

	/// <summary>
	/// When the index is below Count, passes the entry found there to the list's Remove. The
	/// entries after the removed one move down one slot.
	/// </summary>
	public void deleteItem(int _index)
	{
		if(_index < this.itemData.Count)
		{
			this.itemData.Remove(this.itemData[_index]);
		}
	}

	/// <summary>
	/// Returns 0 for a negative index, a null list or an index past the end, so empty slots read as
	/// type 0.
	/// </summary>
	public int getItemType(int _index)
	{
		if(_index < 0)
		{
			return 0;
		}

		if(this.itemData == null || this.itemData.Count <= _index)
		{
			return 0;
		}

		return this.itemData[_index].type;
	}

	/// <summary>
	/// Ignores negative indexes; any other index must already exist in itemData.
	/// </summary>
	public void setItem(int _index, ItemData _itemData)
	{
		if(_index < 0)
		{
			return;
		}
		this.itemData[_index] = _itemData;
	}

	public List<ItemData> getImteList()
	{
		return this.itemData;
	}

	/// <summary>
	/// Next free slot out of five. With three items it returns 3; with five it returns -1.
	/// </summary>
	public int getBlankHandItemIndex()
	{
		if(this.itemData.Count < 5)
		{
			return this.itemData.Count;
		}
		return -1;
	}

	/// <summary>
	/// Builds the icon for one slot. Weapons (type 1) and items (type 2) take their name, info and
	/// sprites from master data, and counts below 0 show as ∞. Other types, and indexes past the
	/// list, give an empty slot with its background shown. Every icon is created at 0,0 and
	/// positioned by STATE_OPEN.
	/// </summary>
	private NGUIItemIcon getItemIcon(int _index)
	{
		if(_index < this.itemData.Count)
		{
			int number = this.itemData[_index].number;
			string numberText;
			if(number < 0)
			{
				numberText = "∞";
			}
			else
			{
				numberText = "" + number;
			}

			if(this.itemData[_index].type == 1)
			{
				WeaponMasterData.Data weaponName = WeaponMasterData.Get(this.itemData[_index].id);
				NGUIItemIcon nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, weaponName.name, weaponName.info, numberText, 0, 0);
				nguiItemIcon.setIconSp(WeaponMasterData.GetIconSprite (weaponName.weaponType, weaponName.imageId), WeaponMasterData.GetIconBgSprite(weaponName));
				
				if (number == 0)
				{
					nguiItemIcon.setItemCounterColor( 5 );
				}
				else
				{
					nguiItemIcon.setItemCounterColor( 1 );
				}
				return nguiItemIcon;
			}
			else if(this.itemData[_index].type == 2)
			{
				ItemMasterData.Data itemName = ItemMasterData.Get(this.itemData[_index].id);
				NGUIItemIcon nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, itemName.name, itemName.info, numberText, 0, 0);
				nguiItemIcon.setIconSp(ItemMasterData.GetIconSprite (itemName.imageId), ItemMasterData.GetIconBgSprite (itemName));
				nguiItemIcon.setItemCounterColor( 1 );
				return nguiItemIcon;
			}
			else
			{
				NGUIItemIcon nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, string.Empty, string.Empty, 0, 0);
				nguiItemIcon.setBgActive(true);
				return nguiItemIcon;
			}
		}
		else
		{
			NGUIItemIcon nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, string.Empty, string.Empty, 0, 0);
			nguiItemIcon.setBgActive(true);
			return nguiItemIcon;
		}
	}

	public void setUnitEquipWindow(UnitEquipWindow _obj)
	{
		this.unitEquipWindow = _obj;
	}

	/// <summary>
	/// Links the hand window that receives select, cancel and drop notices. Each call to it in this
	/// class is skipped while the link is null.
	/// </summary>
	public void setUiUnitHandItemWindow(UiUnitHandItemWindow _uiUnitHandItemWindow)
	{
		this.uiUnitHandItemWindow = _uiUnitHandItemWindow;
	}
}

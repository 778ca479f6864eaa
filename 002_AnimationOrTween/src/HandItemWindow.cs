/*
 * Shows one unit's portrait, HP gauge, stat labels and hand-item icons in a side panel that tweens
 * in from off screen and back out. open or open_2 stores the unit, runs Init and starts a timed
 * sequence that Update drives: OPEN_WAIT, then OPEN, which slides the panel in and builds the
 * icons, then WAIT or ITEM_USE depending on iconType. close moves to CLOSE, and after its timer to
 * NON, which destroys the icons and hides the object. Touches toggle icon selection and report it
 * to UiUnitHandItemWindow. A drag in WAIT creates a copy icon for DragArea to move, and Update
 * polls DragArea to detect the end of the move. reloadItemIcon rewrites the existing labels and
 * icons in place from the unit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HandItemWindow : MonoBehaviour
{
    /// <summary>
    /// State values held in state. checkOpen compares ranges of them, so their numeric order
    /// matters.
    /// </summary>
    public const int STATE_NON = 0;
	public const int STATE_OPEN_WAIT = 1;
	public const int STATE_OPEN = 2;
	public const int STATE_WAIT = 3;
	public const int STATE_ICON_MOVE = 4;
    public const int STATE_ITEM_USE = 5;
    public const int STATE_ICON_SELECT = 6;
	public const int STATE_CLOSE = 7;
	/// <summary>
	/// Never stored as the state: setState turns it into WAIT or ITEM_USE according to iconType.
	/// </summary>
	public const int STATE_ITEM_OPEN = 8;
	/// <summary>
	/// Has the same value as STATE_ICON_SELECT, so a check against either matches the same state.
	/// </summary>
	public const int STATE_ITEM_CONFIRM = STATE_ICON_SELECT;

    private int state;
    /// <summary>
    /// Horizontal correction for screens wider or narrower than 640; Init folds it into moveX.
    /// </summary>
    private float screenAdjustX;
	private GameObject hpWindowObject;
	private List<NGUILabel> textList;
    private GameObject charaObject;
    private SpriteRenderer charaSprite;
	private GameObject hpGauge_1;
	private List<NGUIItemIcon> haveItemList;
    /// <summary>
    /// Index into textX and itemIconX, so it must be 0 or 1. A value of 1 also mirrors the slide
    /// direction.
    /// </summary>
    public int posId;
	public DragArea dragArea;
	/// <summary>
	/// Slot of the icon being dragged. Update uses it to restore that icon and report it when the
	/// move ends.
	/// </summary>
	private int moveItemIconIndex;
	/// <summary>
	/// Copy of the dragged icon that DragArea moves. It exists only during STATE_ICON_MOVE.
	/// </summary>
	private NGUIItemIcon nguiItemIcon;
	/// <summary>
	/// Makes the one-time part of Init run only once, so moveX is not adjusted again on later
	/// opens.
	/// </summary>
	private bool initFlag;
	/// <summary>
	/// Stops layerUp from raising the sorting order more than once.
	/// </summary>
	private bool layerFlag;
	/// <summary>
	/// 0 when opened with open and 1 with open_2. It decides whether OPEN leads to WAIT or
	/// ITEM_USE.
	/// </summary>
	private int iconType;
	private UnitObject unit;
	/// <summary>
	/// Every descendant SpriteRenderer that setLayer found. layerUp shifts their sorting order.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList;

	/// <summary>
	/// Off-screen offset used for the slide tweens. Init makes it screen dependent: for screenWidth
	/// 800, screenAdjustX = -400 + 320 = -80 and moveX = 500 + 80 = 580; for posId 1 it becomes
	/// -580.
	/// </summary>
	private float moveX = 500f;
	/// <summary>
	/// Label x offsets per posId, added to the fixed label positions in createItemIcon.
	/// </summary>
	private float[] textX = new float[]{0f,-334f};
    private float[] itemIconX = new float[]{-2f,-328f};

    /// <summary>
    /// Resting x positions read from the prefab in Init. They are the targets of the slide-in
    /// tweens and the base of the slide-out targets.
    /// </summary>
    private float charaBaseX;
    private float hpWindowBaseX;

    /// <summary>
    /// Zero means no drag start has been recorded yet. OnTouch clears it so each new drag records a
    /// fresh reference.
    /// </summary>
    private Vector2 dragPos;

	/// <summary>
	/// Timer polled by Update to leave the OPEN_WAIT, OPEN and CLOSE states.
	/// </summary>
	private WaitTimeObject waitTime;

    private UnitEquipWindow unitEquipWindow;
    private UiUnitHandItemWindow uiUnitHandItemWindow;

	// Use this for initialization
	void Start ()
    {
	}

	/// <summary>
	/// The guarded block caches child objects and computes moveX once. Every call then parks the
	/// portrait and the HP window at the off-screen offset, sets the sprite and the HP gauge for
	/// the current unit, and activates the object, so unit must be set before the call.
	/// </summary>
	void Init()
	{
		if( !initFlag )
		{
            float screenWidth = GlobalData.Get().screenWidth;
            float screenDefaultWidth = 640f;
            screenAdjustX = -screenWidth/2 + screenDefaultWidth/2;
			// Subtracting screenAdjustX here is why the block must run only once; repeated runs
			// would push the offset further each time.
			moveX -= screenAdjustX;
            
            hpWindowObject = transform.FindChild("hpWindow").gameObject;
			spriteRendererList = new List<SpriteRenderer>();
			// Must come after spriteRendererList is created, because setLayer appends to it.
			setLayer( transform );
			charaSprite = (SpriteRenderer)transform.FindChild("chara").GetComponent("SpriteRenderer");
			hpGauge_1 = hpWindowObject.transform.FindChild("hpGauge").gameObject;
            charaObject = transform.FindChild("chara").gameObject;

            charaBaseX = charaSprite.transform.localPosition.x;
            hpWindowBaseX = hpWindowObject.transform.localPosition.x;
            
            if( posId == 1 )
            {
                moveX = -moveX;
            }
            
			initFlag = true;
		}

        Util.set_x( charaObject, charaBaseX + moveX );
        Util.set_x( hpWindowObject, hpWindowBaseX + moveX );
        
        charaSprite.sprite = CharaData.getCharaSprite(unit.getInfoCharaId());
        // The gauge is scaled on x by the HP ratio: 30 of 40 HP gives a scale of 0.75.
        float percent = (float)(unit.getParamHpNow())/(float)(unit.getParamHpMax());
        Util.set_scale( hpGauge_1, percent, 1 );
        gameObject.SetActive( true );
	}

	// Update is called once per frame
	void Update ()
    {
		// Each opening or closing state waits for waitTime before advancing. ITEM_USE has no
		// per-frame work.
		if( state == STATE_OPEN_WAIT )
		{
			if( waitTime.checkWaitTime() )
			{
				setState(STATE_OPEN);
			}
		}
        else if( state == STATE_OPEN )
		{
			// The 0.3 s timer started in setState(OPEN) lets the slide-in tweens run before the
			// text labels are created.
			if( waitTime.checkWaitTime() )
			{
				createItemIcon();
                if( iconType == 0 )
                {
                    setState(STATE_WAIT);
                }
                else
                {
                    setState(STATE_ITEM_USE);
                }
			}
		}
        else if( state == STATE_ITEM_USE )
        {
            
        }
        else if( state == STATE_ICON_MOVE )
        {
        	// The move ends once DragArea leaves STATE_HAVE_WEAPON_WAIT. The source icon gets full
        	// alpha again, the controller is told the window and slot, and the copy is destroyed.
        	if( dragArea != null && dragArea.state != DragArea.STATE_HAVE_WEAPON_WAIT )
			{	
				//移動終了
				haveItemList[moveItemIconIndex].setAlpha(1f);
                if( uiUnitHandItemWindow != null )
                {
                    uiUnitHandItemWindow.itemIconMoveFinish( posId,moveItemIconIndex );
                }
				UnityEngine.Object.Destroy(nguiItemIcon.gameObject);
				nguiItemIcon = null;
				setState(STATE_WAIT);
			}
            
        }
		else if( state == STATE_CLOSE )
		{
			// Waits for the 0.5 s timer so the slide-out tweens can play before the window is
			// hidden.
			if( waitTime.checkWaitTime() )
			{
				setState(STATE_NON);
			}
		}
	}

	/// <summary>
	/// Stores the new state and runs that state's entry action: tweens, icon building, timers and
	/// DragArea state changes. Update then polls the timer states.
	/// </summary>
	public void setState( int _state )
	{
		// ITEM_OPEN is a request to return to the interactive state that fits how the window was
		// opened.
		if( _state == STATE_ITEM_OPEN )
		{
			_state = ( iconType == 0 ) ? STATE_WAIT : STATE_ITEM_USE;
		}
		state = _state;
		// Labels are already gone, because CLOSE calls destroy(), so only the icons are removed
		// here before the object is deactivated.
		if( state == STATE_NON )
		{
			if( haveItemList != null )
			{
				for( int i = 0; i < haveItemList.Count; i++ )
				{
					haveItemList[i].destroy();
				}
				haveItemList.Clear();
				haveItemList = null;
			}
			
			gameObject.SetActive( false );
		}
		else if( state == STATE_OPEN_WAIT )
		{
			waitTime = WaitTimeObject.startTime(0.1f);
		}
		else if( state == STATE_OPEN )
		{
            //ウィンドウ移動
            MyTween.Add( charaObject.gameObject, 0.2f, 0f, MyTween.Loop.ONCE ).Move(new Vector3(charaBaseX, charaObject.transform.localPosition.y), null);
            MyTween.Add( hpWindowObject.gameObject, 0.2f, 0f, MyTween.Loop.ONCE ).Move(new Vector3(hpWindowBaseX, hpWindowObject.transform.localPosition.y), null);

			// Icons from an earlier open are destroyed first, so reopening does not stack a second
			// set.
			if( haveItemList != null )
			{
				for( int i = 0; i < haveItemList.Count; i++ )
				{
					haveItemList[i].destroy();
				}
				haveItemList.Clear();
				haveItemList = null;
			}
			
			int equipWeaponIndex = unit.getEquipWeaponIndex();
			haveItemList = new List<NGUIItemIcon>();
            // getItemIcon returns an icon in all three of its branches, so every hand slot gets
            // one. This keeps haveItemList indices equal to hand slot numbers, which
            // reloadItemIcon and getItemIconIndex rely on.
            for( int i=0; i < SortieUnitData.HAND_MAX; i++ )
            {
				NGUIItemIcon itemIcon = getItemIcon( i );
                if( itemIcon != null )
                {
					haveItemList.Add(itemIcon);
                    
					if( unit.getHandItemType(i) == ItemMasterData.TYPE_WEAPON )
                    {
						WeaponMasterData.Data wData = WeaponMasterData.Get(unit.getHandItemId(i));
						// A weapon with a counter of 0 shows its counter in red.
						if( unit.getHandItemCounter(i) == 0 )
						{
							itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_RED);
						}
						else
						{
							itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
						}
						
						if( equipWeaponIndex == i )
	                    {
	                        itemIcon.setEquipIcon(true);
	                    }
						else
						{
							itemIcon.setEquipIcon(false);
						}
	                    
	                    // When passFlag is false, only the non-change mark is set and the class
	                    // weapon limit is not checked.
	                    if( wData.passFlag == false )
	                    {
	                        //配備不可
	                        itemIcon.setNonChangeIcon(true);
	                    }
	                    else
	                    {
	                        itemIcon.setNonChangeIcon(false);
	                        if( unit.checkClassWeaponLimit(i) != 0 )
	                        {
	                            //装備不可
	                            itemIcon.setNonEquipIcon(true);
	                        }
	                        else
	                        {
	                            itemIcon.setNonEquipIcon(false);
	                        }
	                    }
                    }
                    else if( unit.getHandItemType(i) == ItemMasterData.TYPE_ITEM )
                    {
                        itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
                        // Only sets the non-use mark. The icons here are newly created, so there
                        // is no earlier mark to clear.
                        if( unit.checkUseItem(i) == false )
                        {
                        	itemIcon.setNonUseIcon(true);
                        }
                    }
                    
                    // Each icon starts moveX off screen and tweens to its slot with a delay of
                    // 0.03 s per index, so the icons arrive staggered. y steps down 57 from -100,
                    // so slot 2 ends at -214.
                    Util.set_xy( itemIcon.gameObject, 164f + itemIconX[posId] + moveX, -100f - 57f*i );
                    MyTween.Add( itemIcon.gameObject, 0.2f, 0.03f*i, MyTween.Loop.ONCE ).Move(new Vector2(164f + itemIconX[posId], -100f - 57f*i), null);

					// The same handlers serve every icon; they find the slot through
					// getItemIconIndex.
					UIEventListener.Get( itemIcon.gameObject ).onClick = OnTouch;
                    UIEventListener.Get( itemIcon.gameObject ).onDrag = OnDrag;
                }
            }
            
			// Update moves on to createItemIcon and the next state when this timer ends.
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
        else if( state == STATE_WAIT )
        {
			// Re-arms DragArea each time the window returns to WAIT, including after a drag.
			dragArea.setState(DragArea.STATE_OPEN);
        }
		else if( state == STATE_ICON_MOVE )
		{
		}
        else if( state == STATE_ITEM_USE )
		{
		}
		else if( state == STATE_CLOSE )
		{
			// DragArea is turned off first so no drag can start while the panel slides out.
			dragArea.setState(DragArea.STATE_NON);
            
            //ウィンドウ移動
            MyTween.Add( charaObject.gameObject, 0.3f, 0f, MyTween.Loop.ONCE ).Move(new Vector3(charaBaseX + moveX, charaObject.transform.localPosition.y), null);
            MyTween.Add( hpWindowObject.gameObject, 0.3f, 0f, MyTween.Loop.ONCE ).Move(new Vector3(hpWindowBaseX + moveX, hpWindowObject.transform.localPosition.y), null);

			//アイテム移動
			if( haveItemList != null )
			{
	            for( int i=0; i < haveItemList.Count; i++ )
	            {
					// Icons slide by moveX from wherever they currently are, not from a stored
					// base.
					MyTween.Add( haveItemList[i].gameObject, 0.3f, 0f, MyTween.Loop.ONCE ).Move(new Vector2((haveItemList[i].transform.localPosition.x + moveX), haveItemList[i].transform.localPosition.y), null);
	            }
			}
			
			// The text labels are removed at once instead of tweened.
			destroy();
			waitTime = WaitTimeObject.startTime(0.5f);
		}
	}
	
    /// <summary>
    /// Creates eight labels in this fixed order: name, level, current HP, "/" max HP, attack, hit,
    /// critical, avoid. reloadItemIcon updates indices 2 to 7 by position, so the order must not
    /// change. The labels are parented to the global uiPanel, not this window, which is why
    /// destroy() removes them explicitly.
    /// </summary>
    private void createItemIcon()
    {
		destroy();
		textList = new List<NGUILabel>();
		NGUILabel label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, unit.getParamShortName(), 36f + textX[posId], 69f);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		label.setFontSize(26);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "Lv " + unit.getParamLevel(), 236f + textX[posId], 68f);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		label.setFontSize(24);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, ""+unit.getParamHpNow(), 200f + textX[posId], 34, 1);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		label.setFontSize(32);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "/" + unit.getParamHpMax(), 200f + textX[posId], 26, 0);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		label.setFontSize(24);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "" + unit.getParamAttackPowerBoth(null), 95f + textX[posId], -9);
		label.setFontSize(24);label.setWidth(60);label.setAnchor(2);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, ""+unit.getParamHitPower(), 232f + textX[posId], -9);
		label.setFontSize(24);label.setWidth(60);label.setAnchor(2);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		textList.Add(label);

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, ""+unit.getParamCriticalHit(), 95f + textX[posId], -41);
		label.setFontSize(24);label.setWidth(60);label.setAnchor(2);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		textList.Add(label);
		
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, ""+unit.getParamAvoidPower(), 232f + textX[posId], -41);
		label.setFontSize(24);label.setWidth(60);label.setAnchor(2);
		label.setFontColor(NGUILabel.FontColorWhite);
		label.setEffectOutline(Color.black);
		textList.Add(label);
    }

	/// <summary>
	/// Rewrites labels and icons in place from the unit without re-creating them. p records
	/// progress: the hundreds part is slot + 1 and the rest is the step, so p = 305 means slot 2,
	/// step 5. Any exception is rethrown with p in its message.
	/// </summary>
	public void reloadItemIcon()
	{
		int p = 0;
		try
		{
            // Labels exist only after OPEN has finished, so they are skipped before that.
            if( textList != null && 0 < textList.Count )
	        {
				p = 1;
				textList[2].setText(""+unit.getParamHpNow());
				p = 2;
				textList[3].setText("/"+unit.getParamHpMax());
				
				textList[4].setText("" + unit.getParamAttackPowerBoth(null));
				textList[5].setText(""+unit.getParamHitPower());
				textList[6].setText(""+unit.getParamCriticalHit());
				textList[7].setText(""+unit.getParamAvoidPower());
				p = 3;
	        }
			
			p = 10;
			// Always visits slots 0 to 4, so haveItemList must hold at least five icons; with
			// fewer, the index error is caught and wrapped.
			for( int i = 0; i < 5; i++ )
			{
                p = 1 + (i+1)*100;
				NGUIItemIcon itemIcon = haveItemList[i];
                p = 2 + (i+1)*100;
				int counter = unit.getHandItemCounter(i);
				string str_counter;
				// A negative counter is shown as ∞.
				if( counter < 0 )
				{
					str_counter = "∞";
				}
				else
				{
					str_counter = ""+counter;
				}
                p = 3 + (i+1)*100;
	            if( unit.getHandItemType(i) == ItemMasterData.TYPE_WEAPON )
	            {
                    p = 4 + (i+1)*100;
					WeaponMasterData.Data wData = WeaponMasterData.Get(unit.getHandItemId(i));
                    p = 5 + (i+1)*100;
					itemIcon.setIconSp(WeaponMasterData.GetIconSprite(wData.weaponType, wData.imageId), WeaponMasterData.GetIconBgSprite(wData));
                    p = 6 + (i+1)*100;
					itemIcon.setItemInfo( wData.name, wData.info, str_counter );
                    p = 7 + (i+1)*100;
					if( counter == 0 )
					{
						itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_RED);
					}
					else
					{
						itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
					}
					
					// Weapon and item icons hide the empty-slot background; empty slots turn it on
					// below.
					itemIcon.setBgActive(false);
					
                    p = 8 + (i+1)*100;
					int equipIndex = unit.getEquipWeaponIndex();
                    if( i == equipIndex )
                    {
                        itemIcon.setEquipIcon(true);
                    }
					else
					{
						itemIcon.setEquipIcon(false);
					}
					
                    p = 9 + (i+1)*100;
                    if( wData.passFlag == false )
                    {
                        //配備不可
                        itemIcon.setNonChangeIcon(true);
                    }
                    else
                    {
                        itemIcon.setNonChangeIcon(false);
                        if( unit.checkClassWeaponLimit(i) == 0 )
                        {
                            itemIcon.setNonEquipIcon(false);
                        }
                        else
                        {
                            //装備不可
                            itemIcon.setNonEquipIcon(true);
                        }
                    }
					
                    p = 10 + (i+1)*100;
	            }
				else if( unit.getHandItemType(i) == ItemMasterData.TYPE_ITEM )
                {
                    p = 11 + (i+1)*100;
					ItemMasterData.Data iData = ItemMasterData.Get(unit.getHandItemId(i));
                    p = 12 + (i+1)*100;
                    itemIcon.setIconSp(ItemMasterData.GetIconSprite(iData.imageId), ItemMasterData.GetIconBgSprite(iData));
                    p = 13 + (i+1)*100;
					itemIcon.setItemInfo( iData.name, iData.info, str_counter );
                    itemIcon.setBgActive(false);

                    itemIcon.setEquipIcon(false);
                    itemIcon.setNonEquipIcon(false);
					itemIcon.setNonChangeIcon(false);
					itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
					
                    p = 14 + (i+1)*100;
                    // Unlike the first build in setState, this also clears the non-use mark,
                    // because the icon may be left over from an unusable item.
                    if( unit.checkUseItem(i) == false )
                    {
                        //使用不可
                        itemIcon.setNonUseIcon(true);
                    }
                    else
                    {
                        itemIcon.setNonUseIcon(false);
                    }
                    p = 15 + (i+1)*100;
				}
				else
				{
                    // A slot holding neither a weapon nor an item is reset to a blank icon with
                    // its background shown.
                    p = 16 + (i+1)*100;
					itemIcon.setItemInfo( string.Empty, string.Empty, string.Empty );
					itemIcon.deleteIconSp();
					itemIcon.setBgActive(true);
				
					itemIcon.setNonChangeIcon(false);
					itemIcon.setEquipIcon(false);
					itemIcon.setNonEquipIcon(false);
                    p = 17 + (i+1)*100;
				}
                p = 20 + (i+1)*100;
			}
            p = 1000;
		}
		catch (Exception e)
		{
            // Wraps the original exception text and the progress marker p.
            throw new ArgumentNullException("HandItemWindow:reloadItemIcon() Error:" + e.ToString() + " p = " + p, "original");
		}
	}

    /*
	 * アイテムアイコンタッチ
	 */
	private void OnTouch(GameObject _go)
    {
        // Touches count only in WAIT or ITEM_USE. A second touch on a selected icon deselects it,
        // and each change is reported to the controller.
        if( state == STATE_WAIT || state == STATE_ITEM_USE )
        {
            // Clearing dragPos makes the next drag record its own starting value.
            dragPos = Vector2.zero;
            int index = getItemIconIndex(_go);
            if( haveItemList[index].selectFlag == true )
            {
				if( GlobalData.Get().soundManager != null )
				{
					GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
				}
				
                haveItemList[index].setSelect(false);
                if( uiUnitHandItemWindow != null )
                {
                    uiUnitHandItemWindow.itemIconSelectCancel(haveItemList[index]);
                }
            }
            else
            {
				if( GlobalData.Get().soundManager != null )
				{
					GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT);
				}
				
                haveItemList[index].setSelect(true);
                if( uiUnitHandItemWindow != null )
                {
                    uiUnitHandItemWindow.itemIconSelect(haveItemList[index], posId, index);
                }
            }
        }
	}
    /*
	 * アイテムアイコンドラッグ
	 */
    private void OnDrag(GameObject _go, Vector2 _v)
    {
        // Drags count only in WAIT. The first event records its vector; a later event whose vector
        // differs from it by more than 0.05 starts the move.
        if( state == STATE_WAIT )
        {
            if( dragPos == Vector2.zero )
            {
                dragPos = _v;
            }
            else if( 0.05f < Vector2.Distance(dragPos, _v) && this.dragArea != null )
            {			
				int index = getItemIconIndex(_go);
				// Only icons for which checkItem is true can start a move.
				if( haveItemList[index].checkItem() == true )
				{
					// Closes the detail window and clears selections through the controller before
					// the copy is created.
					allItemIconSelectCancel();
					DragArea dragArea = this.dragArea;
				
					haveItemList[index].setAlpha(0.5f);
				
					// The copy starts at the source icon's position and repeats its name, info,
					// counter, sprites, equip mark and zero-counter colour.
					nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, haveItemList[index].itemName, haveItemList[index].itemInfo, haveItemList[index].itemCounter, haveItemList[index].transform.localPosition.x, haveItemList[index].transform.localPosition.y);
					nguiItemIcon.setIconSp(haveItemList[index].getIconSp(), haveItemList[index].getIconBgSp());
					if( index == unit.getEquipWeaponIndex() )
					{
						nguiItemIcon.setEquipIcon(true);
					}
					if( haveItemList[index].zeroFlag == true )
					{
						nguiItemIcon.setItemCounterColor(NGUIItemIcon.COLOR_RED);
						nguiItemIcon.zeroFlag = true;
					}
					else
					{
						nguiItemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
					}
					nguiItemIcon.setSideOn(true);
					nguiItemIcon.setSelect(true);
	
					// DragArea takes over moving the copy. Update ends the move when DragArea
					// leaves this state.
					dragArea.setState(DragArea.STATE_HAVE_WEAPON_WAIT);
					dragArea.setMoveObject(nguiItemIcon.gameObject);
					dragArea.setSideOn(true);

					moveItemIconIndex = index;
				
					//アイテム移動開始sound
					if( GlobalData.Get().soundManager != null )
					{
						GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT);
					}
				
					setState(STATE_ICON_MOVE);
				}
            }
        }
    }
    /*
     * アイテム選択状態一括解除
     */
    public void selectIconCancel()
    {
        // Does nothing if no icons have been built yet.
        if( haveItemList != null )
    	{
			for( int i=0; i < haveItemList.Count; i++ )
	        {
				haveItemList[i].setSelect(false);
	        }
    	}
    }
    /*
     * アイテム選択状態一括解除
     */
    private void allItemIconSelectCancel()
    {
        if( uiUnitHandItemWindow != null )
        {
            uiUnitHandItemWindow.closeDetailItemWeaponWindow();
            uiUnitHandItemWindow.allItemIconSelectCancel();
        }
    }
	
	private void destroy()
    {
		if( textList != null )
        {
            for( int i=0; i < textList.Count; i++ )
            {
                UnityEngine.Object.Destroy(textList[i].gameObject);
            }
			textList.Clear();
			textList = null;
        }
    }

	public void cancelSelectIcon()
	{
		// Also resets selectFlag directly. It indexes haveItemList without a check, so call it
		// only while icons exist.
		for( int i = 0; i < haveItemList.Count; i++ )
		{
			haveItemList[i].selectFlag = false;
			haveItemList[i].setSelect(false);
		}
	}
    
    /// <summary>
    /// Walks every descendant depth first, putting each SpriteRenderer on the MAP_INFO sorting
    /// layer and recording it for layerUp. The root's own renderer is not included.
    /// </summary>
    private void setLayer( Transform _t )
    {
        for( int i=0; i < _t.childCount; i++ )
        {
            Transform child = _t.GetChild(i);
            setLayer(child);
            SpriteRenderer spriteRenderer = (SpriteRenderer)child.GetComponent("SpriteRenderer");
            if( spriteRenderer != null )
            {
				spriteRendererList.Add(spriteRenderer);
            	spriteRenderer.sortingLayerName = "MAP_INFO";
            }
        }
    }
    
    /// <summary>
    /// Raises all recorded renderers by 100 sorting orders, at most once per window instance.
    /// </summary>
    public void layerUp()
    {
		if( layerFlag == false )
		{
	        for( int i = 0; i < spriteRendererList.Count; i ++ )
	        {
				SpriteRenderer spriteRenderer = spriteRendererList[i];
				spriteRenderer.sortingOrder += 100;
	        }
			layerFlag = true;
		}
    }
	
	public bool checkFinish()
	{
		if( state == STATE_NON )
		{
			return true;
		}
		return false;
	}
    
    private int getItemIconIndex( GameObject _go )
    {
        int tmpIndex = -1;
        for( int i=0; i < haveItemList.Count; i++ )
        {
            if( haveItemList[i].gameObject == _go )
            {
                tmpIndex = i;
                break;
            }
        }
        return tmpIndex;
    }

	public bool checkItem( int _index )
	{
		return haveItemList[_index].checkItem();
	}
	
	public bool checkMoveState()
	{
		if( state == STATE_ICON_MOVE )
		{
			return true;
		}
		return false;
	}
    
	public bool checkOpen()
	{
		// Covers WAIT, ICON_MOVE and ITEM_USE (3 to 5).
		if( STATE_WAIT <= state && state <= STATE_ITEM_USE )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the interactive variant that allows touches and drags. iconType is set after Init,
	/// which does not read it.
	/// </summary>
	public void open( UnitObject _unit )
	{
		unit = _unit;
		Init();
        iconType = 0;
		setState(STATE_OPEN_WAIT);
    }

	/// <summary>
	/// Opens the variant that ends in ITEM_USE, where touches work but drags are ignored.
	/// </summary>
	public void open_2( UnitObject _unit )
	{
		unit = _unit;
		Init();
        iconType = 1;
		setState(STATE_OPEN_WAIT);
	}
    
    public void close()
    {
        setState(STATE_CLOSE);
    }

	/// <summary>
	/// Creates an icon at (0, 0) for one hand slot; setState then positions and tweens it. zeroFlag
	/// is set only for a weapon with a counter of 0, and OnDrag copies that flag to the dragged
	/// copy.
	/// </summary>
	private NGUIItemIcon getItemIcon( int _index )
	{
		int counter = unit.getHandItemCounter(_index);
		string str_counter;
		if( counter < 0 )
		{
			str_counter = "∞";
		}
		else
		{
			str_counter = ""+counter;
		}
		
        if( unit.getHandItemType(_index) == ItemMasterData.TYPE_WEAPON )
        {
			WeaponMasterData.Data wData = WeaponMasterData.Get(unit.getHandItemId(_index));
            NGUIItemIcon itemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, wData.name, wData.info, str_counter, 0f,0f);
			itemIcon.setIconSp(WeaponMasterData.GetIconSprite(wData.weaponType, wData.imageId), WeaponMasterData.GetIconBgSprite(wData));
			if( counter == 0 )
			{
				itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_RED);
				itemIcon.zeroFlag = true;
			}
			else
			{
				itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
			}
            return itemIcon;
        }
        else if( unit.getHandItemType(_index) == ItemMasterData.TYPE_ITEM )
        {
        	ItemMasterData.Data iData = ItemMasterData.Get(unit.getHandItemId(_index));
            NGUIItemIcon itemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, iData.name, iData.info, str_counter, 0f,0f);
			itemIcon.setIconSp(ItemMasterData.GetIconSprite(iData.imageId), ItemMasterData.GetIconBgSprite(iData));
			itemIcon.setItemCounterColor(NGUIItemIcon.COLOR_WHITE);
            return itemIcon;
        }
        else
        {
        	// An empty slot gets a blank icon with its background shown.
        	NGUIItemIcon itemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, string.Empty, string.Empty, 0f,0f);
            itemIcon.setBgActive(true);
            return itemIcon;
        }
	}

    public void setUnitEquipWindow(UnitEquipWindow _obj)
    {
        unitEquipWindow = _obj;
    }
    /// <summary>
    /// Any callback into the controller is skipped while it is null.
    /// </summary>
    public void setUiUnitHandItemWindow(UiUnitHandItemWindow _uiUnitHandItemWindow)
    {
        uiUnitHandItemWindow = _uiUnitHandItemWindow;
    }
}

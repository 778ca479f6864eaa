/*
 * Shows a paged, swipeable window of weapon hunt entries with an animated unit holding the weapon.
 * Each page holds one weapon type, using the highest-rarity unlocked weapon of that type. Init
 * builds the page list and the page labels. SetStart then drives a NONE → START → WAIT → END →
 * NONE state machine: Update polls timers and load status, and SetState runs FinishState for the
 * old state and then StartState for the new one. Drag, release and skill-view events come back
 * from the shown page container through the EventListner interface.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 討伐ウィンドウ.
/// </summary>
public class MonsterHuntInfoWindow2 : MonoBehaviour, MonsterHuntNguiContainer.EventListner
{
	private const string TITLE_MAIN_MENU = "探索情報";

	/// <summary>
	/// Base spot for the animated unit; its y is raised by a per-class offset before spawning.
	/// UNIT_LOAD_POS places the loading indicator and is also added to unitObjRoot's offset while
	/// dragging.
	/// </summary>
	private static readonly Vector3 UNIT_ANIME_POS = new Vector3(135.0f, 215.0f, 0.0f);
	private static readonly Vector3 UNIT_LOAD_POS = new Vector3(135.0f, 145.0f, 0.0f);

	public GameObject touchArea;

	public UI2DSprite nguiFade;

	public UserStatusWindow2 userStatusWindow2;

	public GameObject unitObjRoot;

	private GameObject pageObject;
	private GameObject pageButtonLeft;
	private GameObject pageButtonRight;
	private GameObject pageButtonLeftEffect;
	private GameObject pageButtonRightEffect;

	private NGUILabel pageLabelTitle;
	private NGUILabel pageLabelNum;

	private State state;
	private WaitTimeObject waitTime;

	private MonsterHuntNguiContainer container;

	/// <summary>
	/// Set from AssetBundleManager.loadEndFlg while in WAIT and never set back to false here, so a
	/// later START skips queuing the loads again.
	/// </summary>
	private bool loadAssetBundleFlg = false;
	private Loading loadObj;
	/// <summary>
	/// Unit and weapon chosen while bundles were still loading; Update spawns the unit from it once
	/// loading ends.
	/// </summary>
	private LoadWaitData loadWaitData;
	private BattleUnitObject animeUnit;

	private System.Action onChangeList;

	private List<CommonButton> buttonList = new List<CommonButton>();

	private List<ItemHuntMasterData.HuntData> itemHuntDataList = new List<ItemHuntMasterData.HuntData>();

	/// <summary>
	/// Index into itemHuntDataList, kept in 0..pageMax-1 by modular wrap. With an empty list
	/// pageMax is 0, the label reads "1/0", and no container is built.
	/// </summary>
	private int page = 0;
	private int pageMax = 1;

	/// <summary>
	/// Must run before SetStart, because it resolves the child objects and creates the labels that
	/// the state methods toggle.
	/// </summary>
	public void Init( System.Action onChangeList )
	{
		this.onChangeList = onChangeList;

		pageObject = transform.FindChild("Page").gameObject;

		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;

		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		MyEventListener.Get(pageButtonLeft).onUp = OnEventButtonPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = OnEventButtonPageRight;

		// アイテムID取得（武器のみ）
		List<ItemHuntMasterData.HuntData> unlockList = ItemHuntMasterData.Get.GetUnlockUnitItemHuntDataList(1);
		// Keyed by weapon type. A later weapon replaces the stored one only if its rarity is
		// strictly higher. For example, a sword at rarity 3 then one at rarity 5 keeps the rarity
		// 5 sword, while two at rarity 5 keep the first.
		Dictionary<int, ItemHuntMasterData.HuntData> dic = new Dictionary<int, ItemHuntMasterData.HuntData>();

		foreach (ItemHuntMasterData.HuntData data in unlockList) {
			if (data.itemType == 1) {
				WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get(data.itemId);
				if (dic.ContainsKey(mstWeaponData.weaponType)) {
					WeaponMasterData.Data mstWeaponData2 = WeaponMasterData.Get(dic[mstWeaponData.weaponType].itemId);
					dic[mstWeaponData.weaponType] = mstWeaponData2.rare >= mstWeaponData.rare ?
						dic[mstWeaponData.weaponType] :
						data;
				} else {
					dic.Add(mstWeaponData.weaponType, data);
				}
			}
		}

		// Page order follows the dictionary's value enumeration.
		itemHuntDataList = new List<ItemHuntMasterData.HuntData>( dic.Values );
		page = 0;
		pageMax = itemHuntDataList.Count;

		Vector3 wkPos = pageObject.transform.localPosition;

		// Both labels are parented to the shared uiPanel rather than to this window, so they are
		// shown and hidden explicitly on entering and leaving WAIT.
		pageLabelTitle = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "ページ切替", wkPos.x - 38.0f, wkPos.y - 4.0f, 5 );
		pageLabelTitle.setFontSize( 22 );
		pageLabelTitle.setWidth( 200 );
		pageLabelTitle.setHeight( 26 );
		pageLabelTitle.setFontColor( 1 );
		pageLabelTitle.setEffectOutline( Color.black );
		pageLabelTitle.gameObject.SetActive( false );

		pageLabelNum = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "1/1", wkPos.x + 78.0f, wkPos.y - 4.0f, 5 );
		pageLabelNum.setFontSize( 22 );
		pageLabelNum.setWidth( 70 );
		pageLabelNum.setHeight( 26 );
		pageLabelNum.setFontColor( 1 );
		pageLabelNum.setEffectOutline( Color.black );
		pageLabelNum.gameObject.SetActive( false );

		state = State.NONE;
	}

	private void Update()
	{
		// START and END only wait for their timers. WAIT polls each frame until the bundles finish
		// loading.
		if( state == State.START ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
		} else if( state == State.WAIT ) {
			// Spawning is held back while the skill view is open. Once loadAssetBundleFlg latches
			// true, this block stops running.
			if( !skillViewFlg && !loadAssetBundleFlg ) {
				loadAssetBundleFlg = AssetBundleManager.instance.loadEndFlg;
				// loadWaitData is set only if a page finished moving in before loading ended;
				// otherwise SetPageData's callback spawns the unit directly.
				if( loadAssetBundleFlg && loadWaitData != null ) {
					Vector3 unitPos = UNIT_ANIME_POS;
					unitPos.y += BattleTokenData.getUnitPosition( loadWaitData.unit.classId.Value, 0 )[1];
					animeUnit = BattleUnitObject.CreateObjectAttack( unitObjRoot, BattleUnitObject.ATTRIBUTE_ALLY,
					                                                 loadWaitData.unit.classId.Value, loadWaitData.unit.charaId,
					                                                 unitPos.x, unitPos.y, loadWaitData.mstWeaponData.weaponType );
					animeUnit.setWeapon( loadWaitData.mstWeaponData.weaponType, loadWaitData.mstWeaponData.imageId );
					animeUnit.setState( 0, true );

					if( loadObj != null ) {
						Destroy( loadObj.gameObject );
						loadObj = null;
					}
				}
			}
		} else if( state == State.END ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.NONE );
			}
		}
	}

	private void SetState( State nextState )
	{
		// FinishState must run while state still holds the old value, because it branches on it.
		// StartState then branches on the new value.
		FinishState( nextState );

		State prevState = state;
		state = nextState;

		StartState( prevState );
	}

	private void FinishState( State nextState )
	{
		if( state == State.START ) {
			if( loadObj != null ) {
				Destroy( loadObj.gameObject );
				loadObj = null;
			}
		} else if( state == State.WAIT ) {
			pageObject.SetActive( false );
			pageLabelTitle.gameObject.SetActive( false );
			pageLabelNum.gameObject.SetActive( false );
		} else if( state == State.END ) {
			if( animeUnit != null ) {
				Destroy( animeUnit.gameObject );
				animeUnit = null;
			}
			if( loadObj != null ) {
				Destroy( loadObj.gameObject );
				loadObj = null;
			}
			// Reached on the END → NONE step. Deactivating the window stops Update until SetStart
			// reactivates it.
			base.gameObject.SetActive( false );
		}
	}

	private void StartState( State prevState )
	{
		if( state == State.START ) {
			// Queues loads only on the first START. The list collects every legion unit's battle
			// prefab and sprite, plus the item bundle and weapon-image bundle for every page,
			// without duplicates.
			if( !loadAssetBundleFlg ) {
				loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );

				List<string> fileList = new List<string>();

				List<UnitData> unitList = UserLegionData.Get().getUnitList();
				foreach( UnitData unit in unitList ) {
					int prefabId = ClassChangeMasterData.Instance.GetClassPrefab( unit.classId.Value );
					// The prefab id is zero-padded to four digits, so id 12 gives
					// "battleUnit_0012.prefab".
					string prefabPath = "Prefabs/BattleUnit/battleUnit_" + string.Format( "{0:D4}", prefabId ) + ".prefab";
					if( !fileList.Contains( prefabPath ) ) {
						fileList.Add( prefabPath );
					}
					// A class whose prefab is 1050 also pulls in the 1040 prefab.
					if( prefabId == 1050 ) {
						prefabId = 1040;
						prefabPath = "Prefabs/BattleUnit/battleUnit_" + string.Format( "{0:D4}", prefabId ) + ".prefab";
						if( !fileList.Contains( prefabPath ) ) {
							fileList.Add( prefabPath );
						}
					}
					string classIdText = string.Format( "{0:D4}", unit.classId.Value );
					string spritePath = "Sprites/BattleUnit/BattleUnit_" + classIdText;
					if( !fileList.Contains( spritePath ) ) {
						fileList.Add( spritePath );
					}
				}

				foreach( ItemHuntMasterData.HuntData data in itemHuntDataList ) {
					WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get( data.itemId );
					string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType( 1, data.itemId );
					if( !fileList.Contains( fileName ) ) {
						fileList.Add( fileName );
					}
					fileName = WeaponData.getLoadAssetBundleFileName( mstWeaponData.weaponType, mstWeaponData.imageId );
					// getLoadAssetBundleFileName may return null; a null name is skipped.
					if( fileName != null && !fileList.Contains( fileName ) ) {
						fileList.Add( fileName );
					}
				}

				// Completion is not awaited here. Update detects it by polling loadEndFlg in WAIT.
				StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFileList( fileList, 1 ) );
			}

			waitTime = WaitTimeObject.startTime( 0.1f );
		} else if( state == State.WAIT ) {
			// Entering WAIT builds the first page, shows the page controls and creates the list
			// and back buttons.
			userStatusWindow2.SetTitle( TITLE_MAIN_MENU );

			SetPageData( MonsterHuntNguiContainer.MoveType.RIGHT_2_LEFT );

			pageObject.gameObject.SetActive( true );
			pageLabelTitle.gameObject.SetActive( true );
			pageLabelNum.gameObject.SetActive( true );

			CommonButton button;

			button = CommonButton.CreateObject( base.gameObject, CommonButton.ButtonTextType.ITEM_HUNT_LIST,
			                                    DefineData.BACK_RIGHT_BUTTON_POS.x, DefineData.BACK_RIGHT_BUTTON_POS.y, true );
			MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnEventButtonList;
			button.Open( 0.0f );

			// Buttons are kept in buttonList so END can cancel every one and clear the list; the
			// next WAIT creates them again.
			buttonList.Add( button );

			button = CommonButton.CreateObject( base.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false );
			MyEventListener.Get( button.buttonSp.gameObject ).onUp = OnEventButtonBack;
			button.Open( 0.0f );

			buttonList.Add( button );
		} else if( state == State.END ) {
			// FinishState repeats these unit and loader checks when leaving END, so the fields are
			// null by then.
			if( animeUnit != null ) {
				Destroy( animeUnit.gameObject );
				animeUnit = null;
			}
			if( loadObj != null ) {
				Destroy( loadObj.gameObject );
				loadObj = null;
			}
			if( container != null ) {
				container.Close();
			}
			for( int i = 0; i < buttonList.Count; i++ ) {
				buttonList[i].Cancel( 0.0f, false );
			}
			buttonList.Clear();

			// The window stays active for 0.2 s so closing animations can play before
			// CheckFinished reports true.
			waitTime = WaitTimeObject.startTime( 0.2f );
		}
	}

	private void SetPageData( MonsterHuntNguiContainer.MoveType moveType )
	{
		// For example, page 0 of 3 shows "1/3".
		pageLabelNum.setText( ( page + 1 ) + "/" + pageMax );

		if( itemHuntDataList.Count == 0 ) {
			return;
		}

		// The outgoing container slides out in the same direction the new one slides in. The unit,
		// the loader and any pending load are dropped, and the drag offset on unitObjRoot is
		// reset.
		if( container != null ) {
			container.MoveOut( moveType );
			container = null;
		}
		if( animeUnit != null ) {
			Destroy( animeUnit.gameObject );
			animeUnit = null;
		}
		if( loadObj != null ) {
			Destroy( loadObj.gameObject );
			loadObj = null;
		}
		loadWaitData = null;
		unitObjRoot.transform.localPosition = Vector3.zero;

		container = MonsterHuntNguiContainer.CreateObject( GlobalData.Get().uiPanel.gameObject, this, touchArea );
		container.SetData( itemHuntDataList[page] );
		container.MoveIn( moveType );
		// Runs after the move-in finishes and reads page at that moment. It shows the first legion
		// unit without huntingFlg whose class can equip the weapon type; if no unit matches,
		// nothing is shown. If bundles are not loaded yet, it stores the choice and shows a loader
		// at UNIT_LOAD_POS instead.
		container.onMoveInFinish += () => {
			ItemHuntMasterData.HuntData data = itemHuntDataList[page];
			if( data.itemType != 1 ) {
				return;
			}
			WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get( data.itemId );
			List<UnitData> unitList = UserLegionData.Get().getUnitList();
			foreach( UnitData unit in unitList ) {
				if( unit.GetUnitMasterData().huntingFlg ) {
					continue;
				}
				if( !CheckUnitWeaponType( unit, mstWeaponData ) ) {
					continue;
				}
				if( loadAssetBundleFlg ) {
					Vector3 unitPos = UNIT_ANIME_POS;
					unitPos.y += BattleTokenData.getUnitPosition( unit.classId.Value, 0 )[1];
					animeUnit = BattleUnitObject.CreateObjectAttack( unitObjRoot, BattleUnitObject.ATTRIBUTE_ALLY,
					                                                 unit.classId.Value, unit.charaId,
					                                                 unitPos.x, unitPos.y, mstWeaponData.weaponType );
					animeUnit.setWeapon( mstWeaponData.weaponType, mstWeaponData.imageId );
					animeUnit.setState( 0, true );
				} else {
					loadWaitData = new LoadWaitData( unit, mstWeaponData );
					loadObj = Loading.CreateObject( GlobalData.Get().uiPanel.gameObject );
					loadObj.transform.localPosition = UNIT_LOAD_POS;
				}
				break;
			}
		};
	}

	/// <summary>
	/// True when any of the class's three equip slots matches the weapon's type.
	/// </summary>
	private bool CheckUnitWeaponType( UnitData unit, WeaponMasterData.Data weapon )
	{
		ClassMasterData.Data mstClassData = unit.GetClassMasterData();
		return mstClassData.equipWeaponType_1 == weapon.weaponType
			|| mstClassData.equipWeaponType_2 == weapon.weaponType
			|| mstClassData.equipWeaponType_3 == weapon.weaponType;
	}

	private void FadeIn()
	{
		// Enables the touch blocker and fades the overlay to 0.7 alpha over 0.3 s.
		touchArea.SetActive( true );

		MyTween myTween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
		myTween.FadeUIWidget( 0.7f );
	}

	private void FadeOut()
	{
		MyTween myTween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
		myTween.FadeUIWidget( 0.0f );
		// The touch blocker stays on until the fade to zero completes.
		myTween.OnFinish += () => {
			touchArea.SetActive( false );
		};
	}

	public void SetStart()
	{
		// Activation comes first so Update runs once START is set.
		base.gameObject.SetActive( true );

		SetState( State.START );
	}

	public void SetEnd()
	{
		SetState( State.END );
	}

	public bool CheckFinished()
	{
		// Also true right after Init, before any SetStart.
		return state == State.NONE;
	}

	private void OnEventButtonBack( GameObject go )
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		SetEnd();
	}

	private void OnEventButtonList( GameObject go )
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}
		// The list callback runs before END starts, while this window still exists.
		if( onChangeList != null ) {
			onChangeList();
		}
		SetEnd();
	}

	private void OnEventButtonPageLeft( GameObject go )
	{
		if( pageMax <= 1 ) {
			return;
		}
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}

		// Adding pageMax keeps the operand non-negative, so page 0 of 3 wraps to (0+3-1)%3 = 2.
		page = ( page + pageMax - 1 ) % pageMax;
		SetPageData( MonsterHuntNguiContainer.MoveType.LEFT_2_RIGHT );
	}

	private void OnEventButtonPageRight( GameObject go )
	{
		if( pageMax <= 1 ) {
			return;
		}
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}

		// Wraps forward: page 2 of 3 becomes 0.
		page = ( page + 1 ) % pageMax;
		SetPageData( MonsterHuntNguiContainer.MoveType.RIGHT_2_LEFT );
	}

	private bool dragFlg = false;

	/// <summary>
	/// dragFlg ensures a release is handled only after a matching drag start.
	/// </summary>
	public void OnEventContainerDragStart() 
	{
		if( dragFlg ) {
			return;
		}
		dragFlg = true;
	}

	public void OnEventContainerDrag( Vector2 delta ) 
	{
		if( pageMax <= 1 ) {
			return;
		}
		if( !dragFlg ) {
			return;
		}

		// Container and unit root move by the same x delta. The loader follows the root at the
		// root's offset plus UNIT_LOAD_POS.
		Vector3 wkPos = container.transform.localPosition;
		wkPos.x += delta.x;
		container.transform.localPosition = wkPos;

		wkPos = unitObjRoot.transform.localPosition;
		wkPos.x += delta.x;
		unitObjRoot.transform.localPosition = wkPos;

		if( loadObj != null ) {
			wkPos = unitObjRoot.transform.localPosition;
			wkPos += UNIT_LOAD_POS;
			loadObj.transform.localPosition = wkPos;
		}
	}

	public void OnEventContainerRelease() 
	{
		if( !dragFlg ) {
			return;
		}
		dragFlg = false;

		// Colliders stay off during the settle. The snap-back path re-enables them when its tween
		// ends; a page change replaces the container instead.
		container.SetColliderEnable( false );

		MyTween myTween = container.GetComponent<MyTween>();
		// Stops any tween still running on the container so its position can be read and reset.
		if( myTween != null ) {
			myTween.Clear();
		}

		Vector3 wkPos = container.transform.localPosition;
		// A release more than 100 units right goes to the previous page, and more than 100 units
		// left goes to the next. For example, x = 130 pages left, and x = 60 snaps back.
		if( wkPos.x > 100.0f ) {
			OnEventButtonPageLeft( null );
		} else if( wkPos.x < -100.0f ) {
			OnEventButtonPageRight( null );
		} else {
			// Container, unit root and loader snap back to their rest positions over 0.2 s.
			myTween = MyTween.Add( container.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE );
			myTween.Move( Vector3.zero );
			myTween.OnFinish += () => {
				container.SetColliderEnable( true );
			};

			myTween = MyTween.Add( unitObjRoot.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE );
			myTween.Move( Vector3.zero );

			if( loadObj != null ) {
				myTween = MyTween.Add( loadObj.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE );
				myTween.Move( UNIT_LOAD_POS );
			}
		}
	}

	/// <summary>
	/// While set, Update will not spawn the unit, and the unit and loader stay hidden.
	/// </summary>
	private bool skillViewFlg = false;

	public void OnEventContainerSkillOn() 
	{
		skillViewFlg = true;

		if( loadObj != null ) {
			loadObj.gameObject.SetActive( false );
		}
		if( animeUnit != null ) {
			animeUnit.gameObject.SetActive( false );
		}
	}

	public void OnEventContainerSkillOff()
	{
		skillViewFlg = false;

		if( loadObj != null ) {
			loadObj.gameObject.SetActive( true );
		}
		if( animeUnit != null ) {
			animeUnit.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// Holds the unit and weapon chosen before bundles finished loading, for Update to spawn later.
	/// </summary>
	private class LoadWaitData
	{
		public UnitData unit { get; protected set; }
		public WeaponMasterData.Data mstWeaponData { get; protected set; }

		public LoadWaitData( UnitData unit, WeaponMasterData.Data mstWeaponData )
		{
			this.unit = unit;
			this.mstWeaponData = mstWeaponData;
		}
	}

	/// <summary>
	/// NONE is idle or finished, START waits briefly after queuing loads, WAIT is the interactive
	/// page view, and END tears down during a short delay.
	/// </summary>
	private enum State {
		NONE,
		START,
		WAIT,
		END,
	}
}

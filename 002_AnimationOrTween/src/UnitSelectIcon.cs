/*
 * Builds and drives one unit tile on a unit-selection screen. CreateObject instantiates the prefab
 * under a parent and calls Init, which caches child objects and, when unit data is given, spawns a
 * hidden UnitObject. Init then registers touch handlers, re-sorts child renderers and creates the
 * floating text labels through setUnitInfo. Touch events are forwarded to whichever of the two
 * owners (UnitSelectManager or UiSortieUnitSelect) has been set, and those owners drive the tile
 * back through setButtonLabel, dicision and the collider and visibility setters. The labels live
 * under a separate parent, so the tile has to be removed with destroy rather than a plain Destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSelectIcon : MonoBehaviour {
	//ステータス
	private int state;
	/// <summary>
	/// Starts at -2, which matches no BUTTON_TYPE constant, so the first setButtonLabel call always
	/// passes its "changed" check, including the BUTTON_TYPE_NON (-1) call made by Init.
	/// </summary>
	private int buttonType = -2;

	/// <summary>
	/// States walked by setState and Update; STATE_NON (0) is the value state holds before Init
	/// runs.
	/// </summary>
	private const int STATE_NON				= 0;
	private const int STATE_OPEN_WAIT		= 1;
	private const int STATE_OPEN			= 2;
	private const int STATE_WAIT			= 3;
	private const int STATE_CLOSE			= 4;

	/// <summary>
	/// Values for setButtonLabel. A negative value hides the sortie plates, and 0 and above picks a
	/// plate and the select effect. WAIT, DECISION, ITEM_COUNT and SIZE have no branch of their own
	/// and fall into the hide-everything branch.
	/// </summary>
	public const int BUTTON_TYPE_NON		= -1;
	public const int BUTTON_TYPE_SORTIE		= 0;
	public const int BUTTON_TYPE_NO_SORTIE	= 1;
	public const int BUTTON_TYPE_WAIT		= 2;
	public const int BUTTON_TYPE_SELECT		= 3;
	public const int BUTTON_TYPE_DECISION	= 4;
	public const int BUTTON_TYPE_CHANGE		= 5;
	public const int BUTTON_TYPE_ITEM_COUNT	= 6;
	public const int BUTTON_TYPE_CLASS_CHANGE	= 7;
	public const int BUTTON_TYPE_NO_CLASS_CHANGE	= 8;
	public const int BUTTON_TYPE_EVOLUTION = 9;
	public const int BUTTON_TYPE_NO_EVOLUTION = 10;
	public const int BUTTON_TYPE_EQUIP = 11;
	public const int BUTTON_TYPE_NO_EQUIP = 12;
	public const int BUTTON_TYPE_REPAIR = 13;
	public const int BUTTON_TYPE_SIZE = 14;

	/// <summary>
	/// Collider size that defaultSizeCollider restores after setSizeCollider has stretched the box
	/// over the screen.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(212.0f, 122.0f);

	//決定表示オブジェクト
	private GameObject dicisionObject;
	//選択オブジェクト
	private GameObject selectObject;
	//選択エフェクトオブジェクト
	private GameObject effectOutObject;
	private GameObject effectInbject;
	//顔アイコン背景オブジェクト
	private GameObject unitIconBg_1;
	private GameObject unitIconBg_2;
	//ボタンオブジェクト
	private GameObject button_1;
	private GameObject button_2;
	//nguiTextの親
	private GameObject textParent;
	//当たり判定の抑止に使う
	private BoxCollider2D collider;
	//ボタン音反応させるように
	private MyButtonEffect myButtonEffect;
	//ボタンのテキストプレート
	private GameObject textPlateSortie;
	private GameObject textPlateSortieNot;
	private GameObject textPlateForceSortie;
	private GameObject textPlateClassChange;
	private GameObject textPlateNoClassChange;
	private GameObject textPlateEvolution;
	private GameObject textPlateNoEvolution;
	private GameObject textPlateEquip;
	private GameObject textPlateNoEquip;
	private GameObject textPlateRepair;
	/// <summary>
	/// setButtonLabel picks the one plate to show by reference equality against these entries, so
	/// list order does not matter but every plate must be in it.
	/// </summary>
	private List<GameObject> textPlateList;
	//SpriteRendererのリスト
	private List<SpriteRenderer> spriteRendererList;
	//nguiTextリスト
	private List<NGUILabel> textList;
	//持ち物
	private NGUILabel handItemCountLabel;
	//キャラデータ
	private UnitObject unitObject = null;
	/// <summary>
	/// Both stay null for an empty slot; setUnitInfo and destroy branch on unitObject for that.
	/// </summary>
	private UnitData unitData = null;
	//ボタン、ウィンドウオブジェクト
	private GameObject buttonObject;
	private GameObject windowObject;
	//ユニット選択画面マネージャー
	private UnitSelectManager unitSelectManager = null;
	private UiSortieUnitSelect uiSortieUnitSelect = null;
	//全体用タイマー
	private WaitTimeObject waitTime;
	//華が開く演出が終わるまで待つタイマー
	private float openWaitTime;

	void Start(){
	}

	/// <summary>
	/// Each frame, polls the timer only in the two timed states; on expiry OPEN_WAIT moves to OPEN
	/// (which starts a 0.23 s timer) and OPEN moves to WAIT, after which Update does nothing.
	/// </summary>
	void Update ()
	{
		//演出
		if( state == STATE_OPEN_WAIT ){
			if( waitTime.checkWaitTime () ){
				setState( STATE_OPEN );
			}
		}
		else if( state == STATE_OPEN ){
			if( waitTime.checkWaitTime () ){
				setState( STATE_WAIT );
			}
		}
	}

	/// <summary>
	/// Must run before any other member, because every cached reference used elsewhere is filled
	/// here; a child missing from the prefab makes FindChild return null and the .gameObject access
	/// throw.
	/// </summary>
	private void Init( UnitData _unitData, GameObject _nguiLabelParent ){
		textParent = _nguiLabelParent;

		dicisionObject = transform.FindChild( "dicision" ).gameObject;
		buttonObject = transform.FindChild( "button" ).gameObject;
		windowObject = transform.FindChild( "window" ).gameObject;
		selectObject = transform.FindChild( "light_1" ).gameObject;
		effectOutObject = transform.FindChild( "effectOut" ).gameObject;
		effectInbject = transform.FindChild( "effectIn" ).gameObject;
		unitIconBg_1 = transform.FindChild( "unitIconBg" ).gameObject;
		unitIconBg_2 = transform.FindChild( "unitIconBg2" ).gameObject;
		Transform plateParent = transform.FindChild( "textPlate" );
		textPlateSortie = plateParent.FindChild( "textPlateSortie" ).gameObject;
		textPlateSortieNot = plateParent.FindChild( "textPlateSortieNot" ).gameObject;
		textPlateForceSortie = plateParent.FindChild( "textPlateForceSortie" ).gameObject;
		textPlateClassChange = plateParent.FindChild( "textPlateClassChange" ).gameObject;
		textPlateNoClassChange = plateParent.FindChild( "textPlateNoClassChange" ).gameObject;
		textPlateEvolution = plateParent.FindChild( "textPlateEvolution" ).gameObject;
		textPlateNoEvolution = plateParent.FindChild( "textPlateNoEvolution" ).gameObject;
		textPlateEquip = plateParent.FindChild( "textPlateEquip" ).gameObject;
		textPlateNoEquip = plateParent.FindChild( "textPlateNoEquip" ).gameObject;
		textPlateRepair = plateParent.FindChild( "textPlateRepair" ).gameObject;
		textPlateList = new List<GameObject>();
		textPlateList.Add( textPlateSortie );
		textPlateList.Add( textPlateSortieNot );
		textPlateList.Add( textPlateForceSortie );
		textPlateList.Add( textPlateClassChange );
		textPlateList.Add( textPlateNoClassChange );
		textPlateList.Add( textPlateEvolution );
		textPlateList.Add( textPlateNoEvolution );
		textPlateList.Add( textPlateEquip );
		textPlateList.Add( textPlateNoEquip );
		textPlateList.Add( textPlateRepair );

		// Both components are expected on the prefab root; they are used below and in the collider
		// setters without null checks.
		collider = GetComponent<BoxCollider2D>();
		myButtonEffect = GetComponent<MyButtonEffect>();

		//ユニット
		if( _unitData != null ){
			unitData = _unitData;
			unitObject = UnitObject.CreateObjectSimple( this.gameObject, unitData );
			unitObject.fellowFlag = true;
			// The unit object goes to the UI layer and is kept inactive with its HP gauge off; the
			// visible face comes from the icon sprite set in setUnitInfo.
			int layer = LayerMask.NameToLayer( "UiLayer" );
			unitObject.setLayer_2( layer );
			unitObject.setXY( -65.0f, -36.0f );
			unitObject.setSortingOrder( 1 );
			unitObject.setHpGaugeDraw( false );
			unitObject.gameObject.SetActive( false );
			// Because buttonType starts at -2, this call always applies: it hides the three sortie
			// plates and fades both select effects out.
			setButtonLabel( BUTTON_TYPE_NON );

			unitIconBg_1.SetActive( true );
			unitIconBg_2.SetActive( true );
		}
		else{
			//ユニットいない場合はタッチ反応させない
			myButtonEffect.enabled = false;
			unitIconBg_1.SetActive( false );
			unitIconBg_2.SetActive( false );
		}
		//タッチ登録
		MyEventListener.Get( this.gameObject ).onClick = onIconClick;
		MyEventListener.Get( this.gameObject ).onDrag = onIconDrag;
		MyEventListener.Get( this.gameObject ).onUp = onIconTouch;
		// Re-enabled for every slot, empty ones included; only the button effect was switched off
		// for empty slots.
		collider.enabled = true;

		// Each call adds 100 to every descendant's sortingOrder, so it must run once per icon.
		// Labels from setUnitInfo go under textParent and are never touched by it.
		setLayer( transform );

		setUnitInfo();
		setState( STATE_WAIT );
	}

	/// <summary>
	/// Only the two timed states start a new WaitTimeObject; WAIT keeps the old timer, which Update
	/// no longer checks.
	/// </summary>
	void setState( int _state ){
		state = _state;
		//全体を管理するタイマーリセット
		if( state == STATE_OPEN_WAIT ){
			waitTime = WaitTimeObject.startTime( openWaitTime );
		}
		else if( state == STATE_OPEN ){
			waitTime = WaitTimeObject.startTime( 0.23f );
		}
		else if( state == STATE_WAIT ){
			//待機自体はタイマーとる必要なし
		}
	}

	/// <summary>
	/// 望まれる情報をもってUnitSelectIconオブジェクトを作成
	/// </summary>
	public static UnitSelectIcon CreateObject( GameObject _parent, UnitData _unitData, float _x, float _y, GameObject _nguiLabelParent = null ){
		string path = "Prefabs/SceneCamp/UnitSelectIcon";
		// Spawned with no parent, so the world position given here is read back below as the local
		// position. It is re-applied after reparenting, so (_x, _y, -1) ends up relative to
		// _parent. Example: _x = 100, _y = 50 gives localPosition (100, 50, -1) whatever _parent's
		// own position is.
		GameObject obj = (GameObject)Instantiate( Resources.Load( path ), new Vector3( _x, _y, -1.0f ), _parent.transform.localRotation );

		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;

		UnitSelectIcon unitSelectIcon = (UnitSelectIcon)obj.GetComponent( "UnitSelectIcon" );
		// Init runs at once, so callers get a built icon; setManager or setUiSortieUnitSelect must
		// still be called for touches to reach anyone.
		unitSelectIcon.Init( _unitData, _nguiLabelParent );

		return unitSelectIcon;
	}

	//ユニットのキャラ情報表示
	private void setUnitInfo(){
		Transform unitIcon = gameObject.transform.FindChild( "unitIcon" );

		if( unitObject != null ){
			//nguiTextの親
			if( textParent == null ){
				// With no parent supplied, labels fall back to the global UI panel.
				textParent = GlobalData.Get().uiPanel.gameObject;
			}

			//アイコン
			unitIcon.gameObject.SetActive( true );
			SpriteRenderer spriteR = (SpriteRenderer)unitIcon.GetComponent( "SpriteRenderer" );
			spriteR.sprite = UnitMasterData.GetCharaIconSprite( unitObject.getInfoCharaId() );

			textList = new List<NGUILabel>();

			//ユニット名
			NGUILabel infoText;
			// Label positions are fixed offsets from this icon's local position taken now; they do
			// not follow the icon if it moves later.
			infoText = NGUILabel.CreateObject( textParent, unitData.shortName, transform.localPosition.x - 80.0f, transform.localPosition.y + 50.0f, 0 );
			infoText.setWidth( 200 );
			infoText.setFontSize( 20 );
			infoText.setFontColor( 1 );
			infoText.setEffectOutline( Color.black );
			textList.Add( infoText );

			//ユニットレベル
			//固定個所数字扱い
			if( unitData.GetLevleMax() <= unitData.level.Value ){
				// Level text in four cases. At or above the unit max, or else at or above the
				// legion cap, the parenthesis repeats the level itself in colour 5. Otherwise, if
				// the max does not exceed the cap, it shows the master data's maxLevel, and if
				// not, the cap, both in colour 1. Example: level 30, max 50, cap 40 gives "30
				// (CAP40)"; level 45 with the same max and cap gives "45 (CAP45)".
				infoText = NGUILabel.CreateObject( textParent, "" + unitData.level.Value + " (MAX" + unitData.level.Value + ")", transform.localPosition.x + 14.0f, transform.localPosition.y + 23.0f, 0 );
				infoText.setFontColor( 5 );
			}
			//キャップ外にユニットレベルがいってしまっている場合
			else if( UserLegionData.Get().getUnitLevelCap() <= unitData.level.Value ){
				infoText = NGUILabel.CreateObject( textParent, "" + unitData.level.Value + " (CAP" + unitData.level.Value + ")", transform.localPosition.x + 14.0f, transform.localPosition.y + 23.0f, 0 );
				infoText.setFontColor( 5 );
			}
			else if( unitData.GetLevleMax() <= UserLegionData.Get().getUnitLevelCap() ){
				infoText = NGUILabel.CreateObject( textParent, "" + unitData.level.Value + " (MAX" + unitData.GetUnitMasterData().maxLevel + ")", transform.localPosition.x + 14.0f, transform.localPosition.y + 23.0f, 0 );
				infoText.setFontColor( 1 );
			}
			else{
				infoText = NGUILabel.CreateObject( textParent, "" + unitData.level.Value + " (CAP" + UserLegionData.Get().getUnitLevelCap() + ")", transform.localPosition.x + 14.0f, transform.localPosition.y + 23.0f, 0 );
				infoText.setFontColor( 1 );
			}

			// Width and font size are applied to whichever level label the branch above created.
			infoText.setWidth( 120 );
			infoText.setFontSize( 14 );
			textList.Add( infoText );

			//クラス名
			infoText = NGUILabel.CreateObject( textParent, "" + unitObject.getParamClassName(), transform.localPosition.x - 8.0f, transform.localPosition.y + 3.0f );
			infoText.setWidth( 110 );
			infoText.setHeight( 18 );
			infoText.setFontSize( 14 );
			infoText.setFontColor( 1 );
			infoText.setEffectOutline( Color.black );
			infoText.setAnchor( 0 );
			textList.Add( infoText );
		}
		else{
			//後のための空白用
			unitIcon.gameObject.SetActive( false );

			// An empty slot is dimmed to half grey and gets no labels, so textList stays null and
			// setActive and destroy skip it.
			SpriteRenderer spriteR = (SpriteRenderer)windowObject.GetComponent( "SpriteRenderer" );
			spriteR.color = new Color( 0.5f, 0.5f, 0.5f );
		}
	}

	//オブジェクトの子のレンダラーにソート追加
	private void setLayer( Transform _t ){
		// Depth-first over all descendants but not the root itself. Example: a child renderer at
		// sortingOrder 1 ends at 101 on the MAP_INFO layer.
		for( int i = 0; i < _t.childCount; i++ ){
			Transform target = _t.GetChild( i );
			//再帰呼び出し
			setLayer( target );

			//レンダラーあったら
			SpriteRenderer spriteRenderer = (SpriteRenderer)target.GetComponent( "SpriteRenderer" );
			if( spriteRenderer != null ){
				//MAP_INFOのレイヤーに設定
				spriteRenderer.sortingLayerName = "MAP_INFO";
				spriteRenderer.sortingOrder += 100;
			}
		}
	}

	/// <summary>
	/// クラスの設定
	/// </summary>
	public void setManager( UnitSelectManager _unitSelectManager ){
		// Either owner or both may be set; each touch callback forwards to every owner that is
		// non-null.
		unitSelectManager = _unitSelectManager;
	}

	public void setUiSortieUnitSelect( UiSortieUnitSelect _uiSortieUnitSelect ){
		uiSortieUnitSelect = _uiSortieUnitSelect;
	}

	/// <summary>
	/// 破棄処理
	/// </summary>
	public void destroy(){
		// Labels are destroyed first because they live under textParent, not under this object, so
		// Destroy(gameObject) alone would leave them on screen.
		if( textList != null ){
			for( int i = 0; i < textList.Count; i++ ){
				Destroy( textList[i].gameObject );
			}
			textList.Clear();
			textList = null;
		}

		if( unitObject != null ){
			unitObject.destroy();
		}
		Destroy( gameObject );
	}

	/// <summary>
	/// Toggles only the labels, not the icon object; the decision marker is hidden whatever _active
	/// is.
	/// </summary>
	public void setActive( bool _active ){
		if( textList != null ){
			for( int i = 0; i < textList.Count; i++ ){
				textList[i].gameObject.SetActive( _active );
			}
		}

		if( dicisionObject != null ){
			dicisionObject.SetActive( false );
		}
	}

	//表示するボタン情報をセット、同じだったらセットしない
	public void setButtonLabel( int _type ){
		// Skips repeated calls with the same type, so the fade tweens are not restarted every time
		// an owner refreshes the tile.
		if( buttonType != _type ){
			buttonType = _type;
			if( 0 <= buttonType ){
				if( _type == BUTTON_TYPE_SORTIE ){
					// A sortieType of 1 swaps in the forced-sortie plate for the normal one; both
					// paths fade the select effect in.
					if( unitData.sortieType == 1 ){
						for( int i = 0; i < textPlateList.Count; i++ ){
							if( textPlateForceSortie == textPlateList[i] ){
								textPlateList[i].SetActive( true );
							}
							else{
								textPlateList[i].SetActive( false );
							}
						}
					}
					else{
						for( int i = 0; i < textPlateList.Count; i++ ){
							if( textPlateSortie == textPlateList[i] ){
								textPlateList[i].SetActive( true );
							}
							else{
								textPlateList[i].SetActive( false );
							}
						}
					}
					setSelectEffect( true );
				}
				else if( _type == BUTTON_TYPE_NO_SORTIE ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateSortieNot == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
				}
				else if( _type == BUTTON_TYPE_SELECT || _type == BUTTON_TYPE_CHANGE ){
					// SELECT and CHANGE leave the plates as they were and only fade the effect in.
					setSelectEffect( true );
				}
				else if( _type == BUTTON_TYPE_CLASS_CHANGE ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateClassChange == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_NO_CLASS_CHANGE ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateNoClassChange == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_EVOLUTION ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateEvolution == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_NO_EVOLUTION ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateNoEvolution == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_EQUIP ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateEquip == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_NO_EQUIP ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateNoEquip == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else if( _type == BUTTON_TYPE_REPAIR ){
					for( int i = 0; i < textPlateList.Count; i++ ){
						if( textPlateRepair == textPlateList[i] ){
							textPlateList[i].SetActive( true );
						}
						else{
							textPlateList[i].SetActive( false );
						}
					}
					setSelectEffect( false );
				}
				else{
					//非表示
					for( int i = 0; i < textPlateList.Count; i++ ){
						textPlateList[i].SetActive( false );
					}
					setSelectEffect( false );
				}
			}
			else{
				//非表示
				textPlateSortie.SetActive( false );
				// For negative types, only the three sortie plates are hidden; the other plates
				// keep whatever state they had.
				textPlateSortieNot.SetActive( false );
				textPlateForceSortie.SetActive( false );
				setSelectEffect( false );
			}
		}
	}

	//持ち物数の表示
	public void setHandItemCount(){
		// The shown count is 5 minus the blank hand slots; for example, 2 blank slots give "持ち物
		// 3/5". Adding the label to textList lets setActive and destroy handle it too.
		handItemCountLabel = NGUILabel.CreateObject( textParent, "持ち物 " + (5 - unitData.getBlankHandItemNumber()) + "/5", transform.localPosition.x + 40.0f, transform.localPosition.y - 28.0f, 2 );
		handItemCountLabel.setWidth( 200 );
		handItemCountLabel.setFontSize( 20 );
		handItemCountLabel.setFontColor( 1 );
		handItemCountLabel.setEffectOutline( Color.black );
		textList.Add( handItemCountLabel );
	}

	//アイコンクリック時コールバック
	private void onIconClick( GameObject _go ){
		// A click is forwarded to each owner that is set, and the owner decides what the click
		// means.
		if( unitSelectManager != null ){
			unitSelectManager.onUnitIconClick( this );
		}
		if( uiSortieUnitSelect != null ){
			uiSortieUnitSelect.onUnitIconClick( this );
		}
	}

	//アイコンドラッグ時コールバック
	private void onIconDrag( GameObject _go, Vector2 _delta ){
		if( unitSelectManager != null ){
			unitSelectManager.onUnitIconDrag( this, _delta );
		}
		if( uiSortieUnitSelect != null ){
			uiSortieUnitSelect.onUnitIconDrag( this, _delta );
		}
	}

	//アイコンタッチ時コールバック
	private void onIconTouch( GameObject _go ){
		if( unitSelectManager != null ){
			unitSelectManager.setUnitInfoWindow( this );
		}
		if( uiSortieUnitSelect != null ){
			uiSortieUnitSelect.setUnitInfoWindow( this );
		}
	}

	//選択されたオブジェクトが呼び出す（決定されたよ！っていう）
	public void dicision(){
		if( dicisionObject != null ){
			// Deactivating first means the marker is always freshly enabled, so anything it runs
			// on enable plays again even if it was already showing.
			if( dicisionObject.activeSelf ){
				dicisionObject.SetActive( false );
			}
			dicisionObject.SetActive( true );
		}
	}

	//選択際の円エフェクトセット
	private void setSelectEffect( bool _select ){
		// Fades in over 0.3 s, the outer ring to full opacity and the inner one to 0.3.
		// Deselecting reverses both fades but leaves the objects active.
		if( _select ){
			effectOutObject.SetActive( true );
			effectInbject.SetActive( true );
			MyTween.Add( effectOutObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).Fade( 0.0f, 1.0f, (MyTween.Easing)null );
			MyTween.Add( effectInbject, 0.3f, 0.0f, MyTween.Loop.ONCE ).Fade( 0.0f, 0.3f, (MyTween.Easing)null );
		}
		else{
			MyTween.Add( effectOutObject, 0.3f, 0.0f, MyTween.Loop.ONCE ).Fade( 1.0f, 0.0f, (MyTween.Easing)null );
			MyTween.Add( effectInbject, 0.3f, 0.0f, MyTween.Loop.ONCE ).Fade( 0.3f, 0.0f, (MyTween.Easing)null );
		}
	}

	//アイコンが持つ情報取得
	public UnitObject getUnitObject(){
		return unitObject;
	}

	//NGUITextの親設定
	public void setNGUITextParent( GameObject _parent ){
		textParent = _parent;
	}

	//マウスとの判定をOFFにする
	public void setActiveCollider( bool _active ){
		if( _active ){
			collider.enabled = true;
		}
		else{
			collider.enabled = false;
		}
	}

	//当たり判定大きさ画面サイズへ
	public void setSizeCollider(){
		// Centres the box on the world origin by offsetting it by the icon's negated position,
		// then sizes it to the screen so touches anywhere hit this icon. Example: an icon at world
		// (200, -100) gets centre (-200, 100).
		collider.center = new Vector2( -collider.transform.position.x, -collider.transform.position.y );
		collider.size = new Vector2( GlobalData.Get().screenWidth, GlobalData.Get().screenHeight );
	}

	//当たり判定大きさをデフォルトへ
	public void defaultSizeCollider(){
		// Undoes setSizeCollider by returning to a zero offset and the prefab-sized box.
		collider.center = Vector2.zero;
		collider.size = COLLIDER_SIZE;
	}

	//ウィンドウのアクティブを設定
	public void setActiveWindow( bool _active ){
		// Shows or hides only the background window; labels and plates keep their state.
		windowObject.SetActive( _active );
	}
}

/*
 * Shows a paged list of weapon composition recipes, filtered by weapon type and sorted, and drives
 * the composition flow through a state machine that Update advances each frame. SetState ends the
 * old state with FinishState, stores the new one, then runs StartState. Choosing a list slot opens
 * the exec window, whose exec callback moves to DIALOG_CONFIRM; a yes runs RandamLots, then
 * DIALOG_CONNECT spends materials and money, stores the weapon locally and sends the request, with
 * an optional animation and message after it. Init must run before SetList and Open, because it
 * finds the buttons and creates the containers and labels they use.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponCompositionListWindow : MonoBehaviour, WeaponFilterWindow.EventListner, WeaponSortWindow.EventListner, WeaponCompositionExecWindow.EventListner, WeaponCompositionListContainer.EventListner {

	/// <summary>
	/// Update polls OPEN and CLOSE on a timer, and the DIALOG and animation states on their
	/// windows; WAIT is the idle state in which filter, sort and list input is offered.
	/// </summary>
	public enum State {
		NON,
		OPEN,
		WAIT,
		DIALOG_CONFIRM,
		DIALOG_CONNECT,
		DIALOG_CONNECT_ERROR,
		COMPOSITION_ANIMETION,
		DIALOG_MESSAGE,
		CLOSE,
	}

	const string TITLE_MAIN_MENU = "武器の制作";
	//	ページあたりに表示できるリストの数　5以上はめんどい
	const int PAGE_ITEM_MAX = 5;

	public UserStatusWindow2 userStatusWindow2;
	public GameObject touchArea;

	State state;
	WaitTimeObject waitTime;
	SelectWindow selectWindow;
	MessageWindow messageWindow;

	ConnectObject connectObject;

	public WeaponCompositionAnimeWindow compositionAnimeWindow;
	public UI2DSprite nguiFade;
	public WeaponCompositionExecWindow weaponCompositonExecWindow;

	CommonButton debugButton;

	GameObject listObj;
	GameObject pageObject;

	//	ページ移動ボタン
	GameObject pageButtonLeft;
	GameObject pageButtonRight;
	GameObject pageButtonLeftEffect;
	GameObject pageButtonRightEffect;
	//	ページ数
	int page;
	/// <summary>
	/// Fileter never sets pageMax below 1, so the modulo in the page button handlers always has a
	/// nonzero divisor.
	/// </summary>
	int pageMax = 1;
	//	全部のリスト
	List<WeaponCompMasterData.Data> compList;
	//	表示しているリスト
	List<WeaponCompMasterData.Data> viewCompList = new List<WeaponCompMasterData.Data>();
	//	リストを表示するprefabのコンテナ
	List<WeaponCompositionListContainer> containers = new List<WeaponCompositionListContainer>();

	List<NGUILabel> textList = new List<NGUILabel>();
	NGUILabel pageLabelTitle;
	NGUILabel pageLabelNum;

	//	どれを選択したか
	int selectIndex;

	/// <summary>
	/// Each lookup here uses a fixed child name, so renaming children in the prefab breaks these
	/// calls.
	/// </summary>
	public void Init() {
		listObj = transform.FindChild("List").gameObject;
		pageObject = transform.FindChild("Page").gameObject;

		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		MyEventListener.Get( pageButtonLeft ).onUp = OnButtonPageLeft;
		MyEventListener.Get( pageButtonRight ).onUp = OnButtonPageRight;

		// One container is created per slot on a page; they stay hidden until StartState for OPEN
		// turns them on.
		for ( int i = 0; i < PAGE_ITEM_MAX; ++i ) {
			var container = WeaponCompositionListContainer.CreateObject( listObj, this, i );
			container.gameObject.SetActive( false );

			containers.Add( container );
		}

		filterButton = transform.FindChild("FilterButton").gameObject.GetComponent<WeaponCompositionFilterButton>();
		MyEventListener.Get( filterButton.gameObject ).onUp = OnButtonFilter;
		filterButton.Close();
		filterButtonEffect = filterButton.transform.FindChild("button effect C decision").gameObject;

		sortButton = transform.FindChild("SortButton").gameObject.GetComponent<WeaponCompositionSortButton>();
		MyEventListener.Get( sortButton.gameObject ).onUp = OnButtonSort;
		sortButton.Close();
		sortButtonEffect = sortButton.transform.FindChild("button effect C decision").gameObject;

		//	合成実行画面
		weaponCompositonExecWindow.Init( this );

		compositionAnimeWindow.Init();

		Vector3 pagePos = pageObject.transform.localPosition;
		// The labels sit on the global UI panel, placed from the page object's local position, and
		// stay hidden until OPEN finishes.
		pageLabelTitle = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "ページ切替", pagePos.x - 38.0f, pagePos.y - 4.0f, (int)UIPanelManager.Depth.UNIT_STATUS );
		pageLabelTitle.setFontSize( 22 );
		pageLabelTitle.setWidth( 200 );
		pageLabelTitle.setHeight( 26 );
		pageLabelTitle.setFontColor( NGUILabel.COLOR_WHITE );
		pageLabelTitle.setEffectOutline( Color.black );
		pageLabelTitle.gameObject.SetActive( false );

		pageLabelNum = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "1/1", pagePos.x + 78.0f, pagePos.y - 4.0f, (int)UIPanelManager.Depth.UNIT_STATUS );
		pageLabelNum.setFontSize( 22 );
		pageLabelNum.setWidth( 70 );
		pageLabelNum.setHeight( 26 );
		pageLabelNum.setFontColor( NGUILabel.COLOR_WHITE );
		pageLabelNum.setEffectOutline( Color.black );
		pageLabelNum.gameObject.SetActive( false );

	}

	void Update() {
		if ( state == State.OPEN ) {
			// OPEN only waits out the 0.5 second intro timer started in StartState before
			// accepting input.
			if ( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
		}
		else if ( state == State.WAIT ) {
			//	dummy	ボタン押したとか。キャンセルとか
		}
		else if ( state == State.CLOSE ) {
			if ( waitTime.checkWaitTime() ) {
				SetState( State.NON );
			}
		}
		else if ( state == State.DIALOG_CONFIRM ) {
			if ( selectWindow.checkFinish() ) {
				//	０がはいだった
				if ( selectWindow.getSelectButton() == 0 ) {
					//	ランダム処理
					RandamLots();

					SetState( State.DIALOG_CONNECT );
				}
				else {
					FadeOut();
					SetState( State.WAIT );
				}
			}
		}
		else if ( state == State.DIALOG_CONNECT ) {
			// Until the connection reports success or error the state stays the same, so this
			// check repeats every frame.
			if ( connectObject.checkFinish() ) {
				if ( connectObject.getConnectResult() == ConnectObject.RESULT_SUCCESS ) {
					//	演出フラグONの時だけ
					if ( connectObject.getResultState() == 1 ) {
						SetState( State.COMPOSITION_ANIMETION );
					}
					else {
						SetData();
						userStatusWindow2.UpdateText();
						FadeOut();
						SetState( State.WAIT );
					}
				}
				else if ( connectObject.getConnectResult() == ConnectObject.RESULT_ERROR ) {
					SetData();
					userStatusWindow2.UpdateText();
					FadeOut();
					SetState( State.WAIT );
				}
			}
		}
		else if ( state == State.COMPOSITION_ANIMETION ) {
			if ( compositionAnimeWindow.isFinish() ) {
				SetData();
				userStatusWindow2.UpdateText();

				// RandamLots stores -1 in getResult when the attempt fails, so this picks the
				// success or failure message.
				if ( getResult != -1 ) {
					var data = WeaponMasterData.Get( getWeaponId );

					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, data.name + "を\n倉庫にしまいました。", MessageWindow.WIDTH, true );
					SetState( State.DIALOG_MESSAGE );
				}
				else {
					messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "制作に失敗し素材を失いました。", MessageWindow.WIDTH, true );
					SetState( State.DIALOG_MESSAGE );
				}
			}
		}
		else if ( state == State.DIALOG_MESSAGE ) {
			if ( messageWindow.checkFinish() ) {
				FadeOut();
				SetState( State.WAIT );
			}
		}
	}

	/// <summary>
	/// FinishState must run before state is overwritten, because it branches on the state being
	/// left.
	/// </summary>
	private void SetState( State nextState ) {
		FinishState( nextState );

		state = nextState;

		StartState();
	}

	private void FinishState( State nextState ) {
		// Leaving OPEN resets to the first page and shows the text and page controls that were
		// hidden during the intro.
		if ( state == State.OPEN ) {
			page = 0;
			foreach ( var container in containers ) {
				container.InitPos();
				container.SetTextActive( true );
			}
			pageObject.gameObject.SetActive( true );
			pageLabelTitle.gameObject.SetActive( true );
			pageLabelNum.gameObject.SetActive( true );
			pageLabelNum.setText( "" + (page + 1) + "/" + pageMax );
		}
		else if ( state == State.WAIT ) {
			// Hiding the filter and sort buttons here and opening them in StartState keeps them
			// usable only while in WAIT.
			filterButton.Close();
			sortButton.Close();

			if ( Debug.isDebugBuild
				 && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE ) {

				if ( null != debugButton ) {
					debugButton.Cancel();
					debugButton = null;
				}
			}
		}
		else if ( state == State.CLOSE ) {
		}
		else if ( state == State.DIALOG_CONFIRM ) {
		}
		else if ( state == State.DIALOG_CONNECT ) {
		}
		else if ( state == State.COMPOSITION_ANIMETION ) {
			// The smith music is restored only when the composition animation ends.
			GlobalData.Get().soundManager.playBgm( SoundManager.BGM_SMITH, false );
		}
		else if ( state == State.DIALOG_MESSAGE ) {
		}
	}


	private void StartState() {
		if ( state == State.OPEN ) {
			userStatusWindow2.SetTitle( TITLE_MAIN_MENU );
			page = 0;
			// SetData runs here with page 0, so the list contents are in place before the
			// containers are shown.
			SetData();
			pageObject.gameObject.SetActive( false );
			foreach ( var container in containers ) {
				container.gameObject.SetActive( true );
				container.InitPos();
				listObj.SetActive( true );
				container.SetTextActive( false );
			}

			waitTime = WaitTimeObject.startTime( 0.5f );
		}
		else if ( state == State.WAIT ) {
			filterButton.Open();
			sortButton.Open();

			if ( Debug.isDebugBuild
				 && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE ) {

				debugButton = CommonButton.CreateObject( gameObject, "デバッグ",
													 170f,
													 DefineData.BACK_BUTTON_POS_2.y, true );
				MyEventListener.Get( debugButton.buttonSp.gameObject ).onUp = OnButtonEventDebugAnimetion;
				debugButton.Open( 0f );
			}
		}
		else if ( state == State.CLOSE ) {
			pageObject.gameObject.SetActive( false );
			pageLabelTitle.gameObject.SetActive( false );
			pageLabelNum.gameObject.SetActive( false );
			foreach ( var container in containers ) {
				container.InitPos();
				listObj.SetActive( false );
				container.SetTextActive( false );
			}

			waitTime = WaitTimeObject.startTime( 0.5f );
		}
		else if ( state == State.DIALOG_CONFIRM ) {
			selectWindow = SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "武器合成をしますか？", false );
		}
		else if ( state == State.DIALOG_CONNECT ) {
			// The recipe is looked up again by page and slot, with a literal 5 that matches
			// PAGE_ITEM_MAX, and getWeaponId was already set by RandamLots in DIALOG_CONFIRM.
			var data = viewCompList[page * 5 + selectIndex];

			// Materials, the new weapon and the money are applied and saved locally before the
			// server request is built.
			UsedMatData( data.mat1Type, data.mat1Id, data.mat1Num );
			UsedMatData( data.mat2Type, data.mat2Id, data.mat2Num );
			UsedMatData( data.mat3Type, data.mat3Id, data.mat3Num );
			UsedMatData( data.mat4Type, data.mat4Id, data.mat4Num );
			UsedMatData( data.mat5Type, data.mat5Id, data.mat5Num );

			if ( getWeaponId != -1 ) {
				UserLegionData.Get().addStorageItem( ItemData.TYPE_WEAPON, getWeaponId );
			}
			UserLegionData.Get().SaveStorageItemList();

			if ( data.priceType == DefineData.PRICE_TYPE_ZENY ) {
				UserLegionData.Get().payMoneyHand( data.price );
			}

			UserLegionData.Get().SaveLegionData();
			//	ユーザーデータ保存＾＾

			//	初回チュートリアルのステート
			var setNum = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.FIRST_WEAPON_COMP_STATE );
			//	もし１なら
			if ( setNum == 1 ) {
				//	アイテムゲットのカットインみせて終了をまつこと
				GeneralParamData.Get.SetParam( GeneralParamData.ParamKey.FIRST_WEAPON_COMP_STATE, 2 );
			}

			// The request repeats the recipe, the drawn weapon id and every material slot, so the
			// server gets what was spent on this side.
			connectObject = ConnectObject.createObject( gameObject, ServerDefine.CONNECT_ID_WEAPON_COMPOSITION, null, null, false );
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add( "mix_id", data.id );//	合成ID
			dic.Add( "get_weapon_id", getWeaponId );//	得られる作ID
			dic.Add( "price_type", data.priceType );//	価格Type
			dic.Add( "price", data.price );//	価格
			dic.Add( "mat_1_type", data.mat1Type );//	素材１Type
			dic.Add( "mat_1_id", data.mat1Id );//	素材１ID
			dic.Add( "mat_1_num", data.mat1Num );//	素材１Num
			dic.Add( "mat_2_type", data.mat2Type );
			dic.Add( "mat_2_id", data.mat2Id );
			dic.Add( "mat_2_num", data.mat2Num );
			dic.Add( "mat_3_type", data.mat3Type );
			dic.Add( "mat_3_id", data.mat3Id );
			dic.Add( "mat_3_num", data.mat3Num );
			dic.Add( "mat_4_type", data.mat4Type );
			dic.Add( "mat_4_id", data.mat4Id );
			dic.Add( "mat_4_num", data.mat4Num );
			dic.Add( "mat_5_type", data.mat5Type );
			dic.Add( "mat_5_id", data.mat5Id );
			dic.Add( "mat_5_num", data.mat5Num );

			connectObject.dicSendParam = dic;
		}
		else if ( state == State.COMPOSITION_ANIMETION ) {
			GlobalData.Get().soundManager.playBgm( SoundManager.BGM_DALTON_THEATER, false );

			// The animation gets the same recipe and the draw results, so it can show success or
			// failure.
			var data = viewCompList[page * 5 + selectIndex];
			compositionAnimeWindow.SetStart( data, getWeaponId, getResult );
		}
		else if ( state == State.DIALOG_MESSAGE ) {
		}
	}

	/// <summary>
	/// Fills each container from the current page. For example with 7 items on page 1, slots 0 and
	/// 1 show items 5 and 6 and slots 2 to 4 get null.
	/// </summary>
	private void SetData() {
		int i = 0;
		foreach ( var container in containers ) {
			var index = i + (page * 5);
			if ( index < viewCompList.Count ) {

				container.SetData( viewCompList[index] );
			}
			else {
				container.SetData( null );
			}
			i+= 1;
		}
	}

	private void UsedMatData( int type, int id, int num ) {
		// A type of 0 marks an empty material slot, which is skipped.
		if ( type != 0 ) {
			var list = UserLegionData.Get().getStorageItemList();
			var dellist = new List<ItemData>();

			// Up to num matching items are collected first and deleted afterwards, so the storage
			// list is not changed while it is scanned. If fewer than num exist, only those are
			// removed; with num 2 and three matches, the first two go.
			for ( int i = num, n = 0; n < list.Count && i > 0; n++ ) {
				if ( list[n].type == type && list[n].id == id ) {
					dellist.Add( list[n] );
					i--;
				}
			}
			foreach ( var del in dellist ) {
				//	ログ
				UserLegionData.Get().logAddDeleteItem( DefineData.STORAGE_ITEM_WEAPON_SALE, del.type, del.id, false, null );
				UserLegionData.Get().deleteStorageItem( del );
			}
		}
	}

	public void SetList( List<WeaponCompMasterData.Data> compList ) {
		this.compList = compList;
		Fileter();
	}

	/// <summary>
	/// Rebuilds the view from compList by weapon type, recomputes the page count, then sorts.
	/// </summary>
	private void Fileter() {
		viewCompList.Clear();

		foreach ( var comp in compList ) {
			var wpn = WeaponMasterData.Get( comp.weaponId );
			if ( filterType == WeaponFilterWindow.WEAPON_TYPE_ALL
				 || wpn.weaponType == filterType ) {

				viewCompList.Add( comp );
			}
		}

		pageMax = 1;
		// For example 12 items give ceil(12/5) = 3 pages, while 5 or 0 items stay at 1 page.
		if ( viewCompList.Count > PAGE_ITEM_MAX ) {
			pageMax = Mathf.CeilToInt( (float)viewCompList.Count / (float)PAGE_ITEM_MAX );
		}

		Sort();
	}

	private void Sort() {
		// The button label is updated for every sort type, but only the two ID orders change the
		// list.
		sortButton.SetButtonLabel( sortType );

		switch ( sortType ) {
			case WeaponSortWindow.SortType.ID_ASC:
				viewCompList.Sort( ( a, b ) => {
					// Subtracting ids gives the sign the comparison needs; the recipes that can be
					// made are then moved to the front.
					return (a.id - b.id);
				} );
				viewCompList = CanCompositionListFront( viewCompList );
				break;
			case WeaponSortWindow.SortType.ID_DESC:
				viewCompList.Sort( ( a, b ) => {
					return (b.id - a.id);
				} );
				viewCompList = CanCompositionListFront( viewCompList );
				break;
			case WeaponSortWindow.SortType.VALUE_ASC:
				break;
			case WeaponSortWindow.SortType.VALUE_DESC:
				break;
		}
	}

	/// <summary>
	/// Splits the list into makeable and not makeable recipes, keeping the sorted order within each
	/// part, and returns them joined.
	/// </summary>
	private List<WeaponCompMasterData.Data> CanCompositionListFront( List<WeaponCompMasterData.Data> list ) {
		var exec = new List<WeaponCompMasterData.Data>();
		var no = new List<WeaponCompMasterData.Data>();

		var master = WeaponCompMasterData.Get;

		//	合成できる装備は一番前にくるようにする
		foreach ( var data in list ) {
			if ( master.CheckCanComposition( data.id ) ) {
				exec.Add( data );
			}
			else {
				no.Add( data );
			}
		}

		exec.AddRange( no );
		return exec;
	}

	// フィルター
	GameObject filterButtonEffect;
	WeaponCompositionFilterButton filterButton;
	int filterType;

	// ソート
	GameObject sortButtonEffect;
	WeaponCompositionSortButton sortButton;
	WeaponSortWindow.SortType sortType;

	//	全画面フェード
	private void FadeIn() {
		// The touch area is turned on to block input under the dimmed overlay, which fades to 0.7
		// alpha over 0.3 seconds.
		touchArea.SetActive( true );

		MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f );
		tween.FadeUIWidget( 0.7f );
	}

	private void FadeOut() {
		MyTween tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0.0f );
		tween.FadeUIWidget( 0.0f );
		// Input is released only after the fade to transparent has finished.
		tween.OnFinish += ()=> { touchArea.SetActive( false ); };
	}

	//	抽選結果をもとにして武器が出るか決まる
	int getWeaponId;
	int getResult;
	bool useGoldFlg;

	/// <summary>
	/// Sets getWeaponId and getResult for the selected recipe. With useGoldFlg the success check is
	/// skipped.
	/// </summary>
	private void RandamLots() {
		var compData = viewCompList[ page * 5 + selectIndex ];

		if ( !useGoldFlg && ! WeaponCompMasterData.Get.CheckCompositonSuccess( compData ) ) {
			// On failure both fields are -1, which the connect step and the animation step check.
			getWeaponId = -1;
			getResult = -1;
			return;
		}
		
		var set = WeaponCompRandomMasterData.Get.GetLotsRandSet( compData.randSetId );

		// A random set for the recipe overrides both the weapon and the result; without one, the
		// recipe's own weapon is a plain success.
		if ( set != null ) {
			getWeaponId = set.weaponId;
			getResult = set.result;

			return;
		}

		getWeaponId = compData.weaponId;
		getResult = DefineData.COMPOSITION_SUCCESSFUL;
	}

	public void Open() {
		SetState( State.OPEN );
	}

	public void Close() {
		// Close is ignored unless in WAIT, so it cannot interrupt a dialog, request or animation.
		if ( state == State.WAIT ) {
			SetState( State.CLOSE );
		}
	}


	private void OnButtonPageLeft( GameObject _go ) {
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
		
		pageButtonLeftEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( pageButtonLeftEffect, false, 0.5f ) );

		// Adding pageMax before the modulo wraps backwards. For example, with 3 pages, page 0
		// becomes (0+3-1)%3 = 2.
		page = (page + pageMax -1) % pageMax;
		pageLabelNum.setText( "" + (page + 1) + "/" + pageMax );
		SetData();
	}

	private void OnButtonPageRight( GameObject _go ) {
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}

		pageButtonRightEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( pageButtonRightEffect, false, 0.5f ) );

		// For example, with 3 pages, page 2 wraps to (2+1)%3 = 0.
		page = (page + 1) % pageMax;
		pageLabelNum.setText( "" + (page + 1) + "/" + pageMax );
		SetData();
	}

	private void OnButtonFilter(GameObject go) {
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		filterButtonEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( filterButtonEffect, false, 0.5f ) );

		FadeIn();

		// The filter window reports the choice through OnExecFilter and fades back out when it
		// finishes.
		var filter = WeaponFilterWindow.CreateObject( this );
		filter.onFinish += () => {
			FadeOut();
		};
		filter.Open();
	}

	private void OnButtonSort(GameObject go) {
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		sortButtonEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( sortButtonEffect, false, 0.5f ) );

		FadeIn();

		// The chosen order comes back through OnExecSort.
		var sort = WeaponSortWindow.CreateObject( this );
		sort.onFinish += () => {
			FadeOut();
		};
		sort.Open();
	}

	/// <summary>
	/// Runs the animation for the first slot of the current page without a confirm or server step.
	/// </summary>
	private void OnButtonEventDebugAnimetion(GameObject go) {
		if ( viewCompList.Count > 0 ) {
			selectIndex = 0;
			RandamLots();
			FadeIn();
			SetState( State.COMPOSITION_ANIMETION );
		}
		else {
			FadeIn();
			messageWindow = MessageWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "合成データがありません", MessageWindow.WIDTH, true );
			SetState( State.DIALOG_MESSAGE );
		}
	}

	/// <summary>
	/// index is a slot on the current page (0 to 4), not a position in the whole list.
	/// </summary>
	public void SelectComposition( int index ) {
		if ( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
		selectIndex = index;

		FadeIn();

		// The overlay stays up until the exec window calls exec or close.
		var data = viewCompList[ page * 5 + selectIndex ];
		weaponCompositonExecWindow.Open();
		weaponCompositonExecWindow.SetData( data );
	}

	public void OnExecFilter( int filterType ) {
		this.filterType = filterType;
		// Fileter recomputes pageMax for the new count, so the page is reset to 0 before the label
		// and list are refreshed.
		Fileter();
		page = 0;
		pageLabelNum.setText( "" + (page + 1) + "/" + pageMax );

		if ( filterType != WeaponFilterWindow.WEAPON_TYPE_ALL ) {
			// filterType is used as an index into the weapon type names; the all value uses a
			// fixed label instead.
			filterButton.SetButtonLabel( DefineData.WEAPN_TYPE_NAMES[ filterType ] );
		}
		else {
			filterButton.SetButtonLabel( "全て" );
		}

		SetData();
	}

	public void OnExecSort( WeaponSortWindow.SortType sortType ) {
		this.sortType = sortType;
		// Sorting keeps the item count, so pageMax is unchanged and only the page is reset.
		Sort();	
		page = 0;
		pageLabelNum.setText( "" + (page + 1) + "/" + pageMax );
		SetData();
	}

	/// <summary>
	/// The later states look up the recipe again by page and selectIndex; only the gold flag is
	/// kept here.
	/// </summary>
	public void OnEventCompositionExecWindowExec( WeaponCompMasterData.Data compData, bool useGoldFlg ) {
		this.useGoldFlg = useGoldFlg;
		//	武器合成確認ダイアログを出す
		SetState( State.DIALOG_CONFIRM );
	}

	/// <summary>
	/// Closing without exec only removes the overlay; the state stays WAIT.
	/// </summary>
	public void OnEventCompositionExecWindowClose() {
		FadeOut();
	}

}

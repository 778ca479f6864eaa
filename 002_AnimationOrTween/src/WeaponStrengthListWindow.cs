/*
 * Runs a two-step weapon upgrade screen as a state machine that Update polls each frame. The
 * player picks a base weapon from storage or from a unit's equipment, then one of its upgrade
 * targets, confirms the cost, and watches a result animation. StartState and FinishState build and
 * tear down each state's UI, and SetState and the SetStateDelay coroutine call them in a fixed
 * order. A confirmed upgrade is applied to the local inventory and saved before the result is sent
 * through a ConnectObject; asset bundles are then loaded for the animation and a result window
 * follows. Both steps reuse five containers each and page them by buttons or by dragging the list
 * sideways.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The base and target containers and the exec window call back through the three listener
/// interfaces; those calls arrive on the public OnEvent methods below.
/// </summary>
public class WeaponStrengthListWindow : MonoBehaviour, WeaponStrengthAfterContainer.EventListner, WeaponStrengthContainer.EventListner, WeaponStrengthExecWindow.EventListner
{
	/// <summary>
	/// Local x that the list and text root slide to when a drag flips the page; the next page then
	/// enters from the opposite side, at -700 or 700.
	/// </summary>
	private const int OUT_POS_X = 700;
	/// <summary>
	/// Size given to a dragged container's collider so the drag keeps tracking across the whole
	/// list area.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 740f);
	/// <summary>
	/// Entries per page. With 12 entries there are three pages, and the last page shows entries 10
	/// and 11 plus three empty slots.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;

	private const string SELECT_BASE_WEAPON_MESSAGE = "強化元を選択してください";
	private const string SELECT_STRENGTH_WEAPON_MESSAGE = "強化先を選択してください";

	/// <summary>
	/// Keys for the per-step page index and page count dictionaries.
	/// </summary>
	private enum PageIndex
	{
		SELECT_BASE,
		SELECT_STRENGTH,
	}
	/// <summary>
	/// NONE means idle and is what isFinish checks; Open enters OPEN, and Close ends in NONE after
	/// passing through CLOSE.
	/// </summary>
	private enum State
	{
		NONE = 0,

		OPEN,
		BASE_SELECT,		//強化元態勢選択
		STRENGTH_SELECT,	//強化先態勢選択
		DIALOG_CONFIRM,		//確認ダイアログ
		DIALOG_CONNECT,
		LOAD_ASSETBUNDLE,	//アニメーションアセットバンドル読み込み中
		ANIMETION,			//アニメーション中
		DIALOG_MESSAGE,
		ITEM_GET_WINDOW,
		CLOSE
	}

	/// <summary>
	/// Turned on while a step is opening or a dialog is up; turned off when the opening wait ends
	/// or a fade-out finishes.
	/// </summary>
	public GameObject touchArea;
	public UI2DSprite nguiFade;
	public WeaponStrengthExecWindow execWindow;
	public UserStatusWindow2 userStatusWindow2;

	//各リストオブジェクト
	private GameObject listObj;

	private GameObject pageObject;
	private GameObject pageButtonLeft;
	private GameObject pageButtonRight;
	private GameObject pageButtonLeftEffect;
	private GameObject pageButtonRightEffect;

	private GameObject textLabelRoot = null;

	private State state;
	/// <summary>
	/// Timer polled by Update. In the select states it marks when the containers have finished
	/// opening; in OPEN and CLOSE it delays the next state by 0.3 seconds.
	/// </summary>
	private WaitTimeObject waitTime;

	//ページ管理
	Dictionary<PageIndex, int> dicPage = new Dictionary<PageIndex, int>()
	{
		{PageIndex.SELECT_BASE,0},
		{PageIndex.SELECT_STRENGTH,0}
	};
	/// <summary>
	/// Page counts per step; dicPage beside it holds the zero-based current page. Counts are
	/// recomputed on each refresh and are at least 1, so the modulo in the page buttons never
	/// divides by zero.
	/// </summary>
	Dictionary<PageIndex, int> dicPageMax = new Dictionary<PageIndex, int>()
	{
		{PageIndex.SELECT_BASE,1},
		{PageIndex.SELECT_STRENGTH,1}
	};
	private NGUILabel pageLabelTitle;
	private NGUILabel pageLabelNum;
	private MessageWindow messageWindow;
	private ItemGetWindow itemGetWindow;
	private SelectWindow selectWindow;
	
	ConnectObject connectObject;
	public WeaponCompositionAnimeWindow compositionAnimeWindow;

	/// <summary>
	/// Five containers per step, created once in Init and refilled with SetDate or SetData on each
	/// page change rather than recreated.
	/// </summary>
	List<WeaponStrengthContainer> baseContainers = new List<WeaponStrengthContainer>();
	List<WeaponStrengthAfterContainer> strengthContainers = new List<WeaponStrengthAfterContainer>();

	/// <summary>
	/// Sorted base candidates: first those that can make at least one target, then those with
	/// targets but too few materials, then those with no targets.
	/// </summary>
	private List<SelectBaseData> selectBaseDataList = new List<SelectBaseData>();
	private List<WeaponStrengthMasterData.StrengthData> selectStrengthDataList = new List<WeaponStrengthMasterData.StrengthData>();

	private List<CommonButton> buttonList = new List<CommonButton>();
	private SelectBaseData selectBaseData = null;
	private WeaponStrengthMasterData.StrengthData selectStrengthData = null;
	/// <summary>
	/// Set by RandamLots. Both are -1 when the success roll fails; otherwise they hold the weapon
	/// to grant and the random set's result value.
	/// </summary>
	private int getWeaponId = -1;
	private int getResult = 0;
	/// <summary>
	/// Set from the exec window. It skips the success roll in RandamLots, changes the confirm text,
	/// and is sent to the server as 0 or 1.
	/// </summary>
	private bool useGoldFlg = false;
	private NGUIInfoTextObject nguiInfoTextObject;
	/// <summary>
	/// State that DIALOG_MESSAGE and ITEM_GET_WINDOW move to once their window finishes.
	/// </summary>
	private State messageDialogEndState = State.CLOSE;

	private GameObject bgCollider;
	/// <summary>
	/// True from a drag start (a container or background press) until its release; it blocks a
	/// second drag start and gates drag movement.
	/// </summary>
	private bool dragFlg = false;

	private CommonButton debugButton;

	//==========================================================
	public void Init()
	{
		// Must run before Open. It finds the child objects, wires input, creates the page labels
		// on the shared UI panel, and builds the container pools that the page methods index by
		// slot 0 to 4.
		listObj = transform.FindChild("List").gameObject;

		pageObject = transform.FindChild("Page").gameObject;
		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		bgCollider = listObj.transform.FindChild ("BgCollider").gameObject;
		// The background collider starts or continues a drag when the press is not on a container;
		// it is enabled only while a select step is shown.
		MyEventListener.Get(bgCollider).onClick = OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag = OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp = OnEventUpCollider;

		MyEventListener.Get(pageButtonLeft).onUp = OnButtonPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = OnButtonPageRight;

		Vector3 pos = pageObject.transform.localPosition;
		// The page labels live on the global UI panel, not under this object, so they are shown
		// and hidden explicitly together with the page object.
		pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", pos.x - 38, pos.y - 4, 5);
		pageLabelTitle.setFontSize(22);
		pageLabelTitle.setWidth(200);
		pageLabelTitle.setHeight(26);
		pageLabelTitle.setFontColor(1);
		pageLabelTitle.setEffectOutline(Color.black);
		pageLabelTitle.gameObject.SetActive(false);

		pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", pos.x + 78, pos.y - 4, 5);
		pageLabelNum.setFontSize(22);
		pageLabelNum.setWidth(70);
		pageLabelNum.setHeight(26);
		pageLabelNum.setFontColor(1);
		pageLabelNum.setEffectOutline(Color.black);
		pageLabelNum.gameObject.SetActive(false);

		//アニメーションウィンドウ初期化
		compositionAnimeWindow.Init();

		// The shared text label root moves along with listObj during drags, so it is reset to the
		// origin here.
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		textLabelRoot.transform.localPosition = Vector3.zero;

		//表示は必要なので、先に用意しておく
		for( int i=0; i<PAGE_ITEM_MAX; ++i )
		{
			// Both pools share listObj as parent, and each container gets the slot index it
			// reports back in its callbacks.
			WeaponStrengthContainer obj = WeaponStrengthContainer.CreateObject (listObj, this, i);
			baseContainers.Add(obj);

			WeaponStrengthAfterContainer obj2 = WeaponStrengthAfterContainer.CreateObject (listObj, this, i);
			strengthContainers.Add(obj2);
		}

		execWindow.Init (this);

		// Leaves the window idle, so isFinish returns true until Open is called.
		state = State.NONE;
	}

	//==================================================
	private void Update()
	{
		// Each frame checks the current state's completion condition and moves on; nothing here
		// runs in NONE.
		if( state == State.OPEN )
		{
			if( waitTime != null )
			{
				if( waitTime.checkWaitTime() )
				{
					SetState (State.BASE_SELECT);
				}
			}
		}
		else if( state == State.BASE_SELECT )
		{
			if( waitTime != null )
			{
				if( waitTime != null )
				{
					if( waitTime.checkWaitTime() )
					{
						// Once the opening delay has passed, input blocking is lifted and the
						// timer is cleared so this runs only once.
						touchArea.SetActive(false);
						waitTime = null;
					}
				}
			}
		}
		else if( state == State.STRENGTH_SELECT )
		{
			if( waitTime != null )
			{
				if( waitTime != null )
				{
					if( waitTime.checkWaitTime() )
					{
						touchArea.SetActive(false);
						waitTime = null;
					}
				}
			}
		}
		else if( state == State.DIALOG_CONFIRM )
		{
			// Button 0 confirms. The roll happens before entering DIALOG_CONNECT because that
			// state's StartState applies getWeaponId to the inventory. Any other button fades out
			// and returns to target selection.
			if( selectWindow.checkFinish() )
			{
				if( selectWindow.getSelectButton() == 0 )
				{
					RandamLots ();
					SetState (State.DIALOG_CONNECT);
				}
				else
				{
					FadeOut();
					SetState (State.STRENGTH_SELECT);
				}
			}
		}
		else if( state == State.DIALOG_CONNECT )
		{
			// Only a finished request with connect result 0 advances from here. A result state of
			// 1 continues toward the animation; any other result state refreshes the status text
			// and returns to base selection.
			if( connectObject.checkFinish() && connectObject.getConnectResult() == 0 )
			{
				if( connectObject.getResultState() == 1 )
				{
					//アセットバンドル読み込み
					if( getResult != -1 )
					{
						// Bundles are gathered for every upgrade target of the base weapon and
						// its materials, not just the one chosen, with duplicates and empty names
						// skipped.
						List<WeaponStrengthMasterData.StrengthData> strengthDataList = WeaponStrengthMasterData.Get.GetStrengthDataList (selectStrengthData.baseWeaponId);
						// A failed roll, or a base with no upgrade data, skips bundle loading and
						// goes straight to the animation.
						if( strengthDataList.Count > 0 )
						{
							List<string> nameList = new List<string>();
							foreach( WeaponStrengthMasterData.StrengthData strengthData in strengthDataList )
							{
								// Each upgrade weapon is looked up with item type 1, and each
								// material with its own type and id.
								string s = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(1, strengthData.strengthWeaponId);
								if( !string.IsNullOrEmpty(s) && !nameList.Contains (s) )
								{
									nameList.Add(s);
								}
								s = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(strengthData.matType1, strengthData.matId1);
								if( !string.IsNullOrEmpty(s) && !nameList.Contains (s) )
								{
									nameList.Add(s);
								}
								s = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(strengthData.matType2, strengthData.matId2);
								if( !string.IsNullOrEmpty(s) && !nameList.Contains (s) )
								{
									nameList.Add(s);
								}
								s = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(strengthData.matType3, strengthData.matId3);
								if( !string.IsNullOrEmpty(s) && !nameList.Contains (s) )
								{
									nameList.Add(s);
								}
								s = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(strengthData.matType4, strengthData.matId4);
								if( !string.IsNullOrEmpty(s) && !nameList.Contains (s) )
								{
									nameList.Add(s);
								}
							}

							// Loading runs as a coroutine; LOAD_ASSETBUNDLE then polls loadEndFlg
							// before the animation starts.
							StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (nameList, 1));

							SetState (State.LOAD_ASSETBUNDLE);
						}
						else
						{
							SetState (State.ANIMETION);
						}
					}
					else
					{
						SetState (State.ANIMETION);
					}
				}
				else
				{
					userStatusWindow2.UpdateText();
					
					FadeOut();
					SetState (State.BASE_SELECT);
				}
			}
		}
		else if( state == State.LOAD_ASSETBUNDLE )
		{
			if( AssetBundleManager.instance.loadEndFlg )
			{
				SetState (State.ANIMETION);
			}
		}
		else if( state == State.ANIMETION )
		{
			// After the animation, success shows an item window with the new weapon and failure
			// shows a message; either way the flow returns to BASE_SELECT.
			if( compositionAnimeWindow.isFinish() )
			{
				userStatusWindow2.UpdateText();
				if( getResult != -1 )
				{
					//アニメ再生後は武器取得ウィンドウ再生
					WeaponMasterData.Data weaponData = WeaponMasterData.Get (getWeaponId);
					string str = "";
					WeaponMasterData.Data baseWeaponData = WeaponMasterData.Get (selectStrengthData.baseWeaponId);
					// For an equipped base, the text names the unit and its old weapon; for a
					// storage base, it says the new weapon went to storage.
					if( selectBaseData.unit != null )
					{
						str = selectBaseData.unit.name + "の" + baseWeaponData.name + "を\n" + weaponData.name + "に強化しました。";
					}
					else
					{
						str = weaponData.name + "を\n倉庫にしまいました。";
					}
					//jingle
					if( GlobalData.Get().soundManager != null )
					{
						GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET, false);
					}

					itemGetWindow = ItemGetWindow.CreateObject (DropData.TYPE_WEAPON, weaponData.id, str);
					itemGetWindow.setSoundMuteFlag(true);
					// The overlay fades to clear when the item window closes; the touch area is
					// turned off in the ITEM_GET_WINDOW branch instead.
					itemGetWindow.onFinish += delegate() {
						MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
						tween.FadeUIWidget(0f, null);
					};
					itemGetWindow.Open();

					SetState(State.ITEM_GET_WINDOW);
					messageDialogEndState = State.BASE_SELECT;
				}
				else
				{
					// Failure path, reached when getResult is -1.
					messageWindow = MessageWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, "強化に失敗したため、\n強化元の武器以外を失いました。", 180, true);
					SetState (State.DIALOG_MESSAGE);
					messageDialogEndState = State.BASE_SELECT;
				}
			}
		}
		else if( state == State.DIALOG_MESSAGE )
		{
			if( messageWindow.checkFinish() )
			{
				FadeOut();
				SetState (messageDialogEndState);
			}
		}
		else if( state == State.ITEM_GET_WINDOW )
		{
			if( itemGetWindow.checkFinish() )
			{
				touchArea.SetActive(false);
				SetState (messageDialogEndState);
			}
		}
		else if( state == State.CLOSE )
		{
			// Close waits 0.3 seconds; entering NONE then makes isFinish true.
			if( waitTime != null )
			{
				if( waitTime.checkWaitTime() )
				{
					SetState (State.NONE);
				}
			}
		}
	}

	//======================
	
	private void SetState( State nextState )
	{
		// The old state is torn down while state still holds it, so FinishState's branches see the
		// outgoing state; StartState then sees the new one.
		FinishState (nextState);
		state = nextState;	
		StartState ();
	}

	/// <summary>
	/// Keeps SetState's order but adds optional waits. After finishDelay the old state is torn
	/// down; during startDelay, state already holds the new value while its UI is not yet built.
	/// For example, (STRENGTH_SELECT, 0, 0.35) closes the base containers at once and opens the
	/// target list 0.35 seconds later.
	/// </summary>
	private IEnumerator SetStateDelay( State nextState, float finishDelay, float startDelay )
	{
		if( finishDelay > 0f ) yield return new WaitForSeconds (finishDelay);
		FinishState (nextState);
		state = nextState;	
		if( startDelay > 0 ) yield return new WaitForSeconds (startDelay);
		StartState ();
	}
	
	private void FinishState( State nextState )
	{
		// Removes the UI owned by the outgoing state; nextState is not read.
		if( state == State.OPEN )
		{
		}
		else if( state == State.BASE_SELECT )
		{
			// Closes the five containers and disables drag input and page controls. It also
			// cancels the back button made in StartState, so a fresh one can be created on the
			// next entry.
			foreach( WeaponStrengthContainer container in baseContainers )
			{
				container.Close ();
			}
			bgCollider.collider2D.enabled = false;
			pageObject.SetActive (false);
			pageLabelTitle.gameObject.SetActive (false);
			pageLabelNum.gameObject.SetActive (false);

			if( nguiInfoTextObject != null )
			{
				nguiInfoTextObject.close ();
				nguiInfoTextObject = null;
			}
			
			for( int i=0; i<buttonList.Count; ++i )
			{
				buttonList[i].Cancel (0f);
			}
			buttonList.Clear ();
		}
		else if( state == State.STRENGTH_SELECT )
		{
			foreach( WeaponStrengthAfterContainer container in strengthContainers )
			{
				container.Close ();
			}
			bgCollider.collider2D.enabled = false;
			pageObject.SetActive (false);
			pageLabelTitle.gameObject.SetActive (false);
			pageLabelNum.gameObject.SetActive (false);

			if( nguiInfoTextObject != null )
			{
				nguiInfoTextObject.close ();
				nguiInfoTextObject = null;
			}
			
			for( int i=0; i<buttonList.Count; ++i )
			{
				buttonList[i].Cancel (0f);
			}
			buttonList.Clear ();
			// The debug button exists only in debug builds whose post URL flag is not the release
			// value, matching the condition that created it in StartState.
			if( Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE )
			{
				if( debugButton != null )
				{
					debugButton.Cancel (0f);
					debugButton = null;
				}
			}
		}
		else if( state == State.DIALOG_CONFIRM )
		{
		}
		else if( state == State.DIALOG_CONNECT )
		{
		}
		else if( state == State.ANIMETION )
		{
			// Switches the music back from the animation's track when leaving ANIMETION.
			GlobalData.Get().soundManager.playBgm(SoundManager.BGM_SMITH, false);
		}
		else if( state == State.DIALOG_MESSAGE )
		{
		}
		else if( state == State.CLOSE )
		{
		}
	}
	
	private void StartState()
	{
		// Builds the UI for the new state; states with no branch here, or an empty one, just wait
		// for Update.
		if( state == State.OPEN )
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if( state == State.BASE_SELECT )
		{
			//フェードアウト停止
			MyTween tween = nguiFade.gameObject.GetComponent<MyTween>();
			// Drops the callback of any fade still running, so it cannot turn the touch area off
			// after it is switched on below.
			if( tween != null )
			{
				tween.OnFinish = null;
			}
			touchArea.SetActive(true);

			// The base list is rebuilt each time this step opens, so inventory changes from an
			// upgrade show up on return.
			selectBaseData = null;
			RefreshSelectBaseDataList ();
			// count is the number of filled slots on the current page. With 5 filled, the opening
			// wait is 0.3 + 0.5 = 0.8 seconds; with 2 filled, it is 0.5 seconds.
			int count = SetPageBaseContainer ();
			// With nothing to pick, no containers or buttons are opened; the message's onFinish
			// closes the window while state stays BASE_SELECT.
			if( selectBaseDataList.Count == 0 )
			{
                messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "武器がありません。", 180, true);
                messageWindow.onFinish += delegate () {
                    touchArea.SetActive(false);
                    SetState(State.CLOSE);
                };
			}
			else
			{
				for( int i=0; i<PAGE_ITEM_MAX; ++i )
				{
					baseContainers[i].Open ();
				}
				bgCollider.collider2D.enabled = true;

				nguiInfoTextObject = NGUIInfoTextObject.CreateObject (gameObject, SELECT_BASE_WEAPON_MESSAGE);
				pageObject.SetActive (true);
				pageLabelTitle.gameObject.SetActive (true);
				pageLabelNum.gameObject.SetActive (true);

				CommonButton button;
				
				float delay = 0f;
				button = CommonButton.CreateObject (gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
				MyEventListener.Get (button.buttonSp.gameObject).onUp = OnButtonBack;
				button.Open (delay);
				buttonList.Add (button);
				delay += 0.1f;
			
				//開始時間設定
				waitTime = WaitTimeObject.startTime (0.3f + 0.1f*count);
			}
		}
		else if( state == State.STRENGTH_SELECT )
		{
			touchArea.SetActive(true);

			// This label is created before the list is checked. On the empty path, the nested
			// SetState below runs FinishState for STRENGTH_SELECT, which closes it again.
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject (gameObject, SELECT_STRENGTH_WEAPON_MESSAGE);

			RefreshSelectStrengthDataList ();

			// With no targets, the overlay fades in and the message leads back to base selection.
			if( selectStrengthDataList.Count == 0 )
			{
				FadeIn();
				messageWindow = MessageWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, "強化できません", 180, true);
				messageDialogEndState = State.BASE_SELECT;
				SetState (State.DIALOG_MESSAGE);
			}
			else
			{
				// The page was reset to 0 in RefreshSelectStrengthDataList, so this fills the
				// slots from the first target.
				int count = SetPageStrengthContainer ();
				for( int i=0; i<PAGE_ITEM_MAX; ++i )
				{
					strengthContainers[i].Open ();
				}
				bgCollider.collider2D.enabled = true;
				pageObject.SetActive (true);
				pageLabelTitle.gameObject.SetActive (true);
				pageLabelNum.gameObject.SetActive (true);

				CommonButton button;
				
				float delay = 0f;
				button = CommonButton.CreateObject (gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
				MyEventListener.Get (button.buttonSp.gameObject).onUp = OnButtonBack;
				button.Open (delay);
				buttonList.Add (button);
				delay += 0.1f;

				if( Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE )
				{
					// The debug button plays the animation for the first entry on the current page
					// without confirming or sending anything.
					debugButton = CommonButton.CreateObject(gameObject, "デバッグ", 170f, DefineData.BACK_BUTTON_POS_2.y, true);
					MyEventListener.Get (debugButton.buttonSp.gameObject).onUp = OnButtonEventDebugAnimetion;
					debugButton.Open(0f);
				}
				
				//開始時間設定
				waitTime = WaitTimeObject.startTime (0.3f + 0.1f*count);
			}
		}
		else if( state == State.DIALOG_CONFIRM )
		{
			// The cost text shows the silver price and, with useGoldFlg, one gold ingot; the
			// window is taller to fit the extra line.
			string str = "この武器強化には\n必要素材と銀貨"+selectStrengthData.price+"枚";
			if( useGoldFlg )
			{
				str += "\n金塊1個を使用します。\nよろしいでしょうか？";
				selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, str, 300, true);
			}
			else
			{
				str += "を使用します。\nよろしいでしょうか？";
				selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject, str, 280, true);
			}
		}
		else if( state == State.DIALOG_CONNECT )
		{
			// The inventory is changed locally before the request is sent. The base weapon is
			// removed first, while hasIndex still points at the entry found by the last refresh,
			// and then materials are consumed. On a failed roll the base stays, but materials and
			// price are still spent.
			if( getWeaponId != -1 )
			{
				//扱っていた武器削除
				if( selectBaseData.unit != null )
				{
					UserLegionData.Get().logAddDeleteItem(5, selectBaseData.unit.equipItem[selectBaseData.hasIndex].type, selectBaseData.unit.equipItem[selectBaseData.hasIndex].id, false, null);
					selectBaseData.unit.deleteHandItem (selectBaseData.hasIndex);
				}
				else
				{
					ItemData item = UserLegionData.Get().getStorageItem(selectBaseData.hasIndex);
					UserLegionData.Get().logAddDeleteItem(5, item.type, item.id, false, null);
					UserLegionData.Get().deleteStorageItem (selectBaseData.hasIndex);
				}
			}

			//必要素材消費
			UsedMatData(selectStrengthData.matType1, selectStrengthData.matId1, selectStrengthData.matNum1);
			UsedMatData(selectStrengthData.matType2, selectStrengthData.matId2, selectStrengthData.matNum2);
			UsedMatData(selectStrengthData.matType3, selectStrengthData.matId3, selectStrengthData.matNum3);
			UsedMatData(selectStrengthData.matType4, selectStrengthData.matId4, selectStrengthData.matNum4);

			//強化結果武器の取得
			if( getWeaponId != -1 )
			{
				//武器取得
				WeaponMasterData.Data weaponData = WeaponMasterData.Get(getWeaponId);
                // An equipped base receives the new weapon through addHandItem, with the same
                // hasIndex and the weapon's maxUseCounter; a storage base gets a new storage item
                // instead.
                UserLegionData.Get().logAddGetItem(4, 1, getWeaponId, (UnitObject)null);
				if( selectBaseData.unit != null )
				{
					selectBaseData.unit.addHandItem (1, getWeaponId, weaponData.maxUseCounter, selectBaseData.hasIndex);
				}
				else
				{
					UserLegionData.Get().addStorageItem (1, getWeaponId);
				}
			}

			// Storage, money and user data are saved before the server call, so local data already
			// reflects the result when the request goes out.
			UserLegionData.Get().SaveStorageItemList();
			UserLegionData.Get().payMoneyHand(selectStrengthData.price);
			UserLegionData.Get().Save(false);

			//強化結果をサーバーに送信
			//=============================================
			connectObject = ConnectObject.createObject (gameObject, 40, null, null, false);
			// The request carries the chosen recipe, the roll outcome, the gold flag, the unit's
			// dataId (or -1 for storage), and each of the four material slots.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add ("strength_id", selectStrengthData.id);
			param.Add ("get_weapon_id", getWeaponId);
			param.Add ("price", selectStrengthData.price);
			param.Add ("used_gold_flg", (useGoldFlg?1:0));
			param.Add ("unit_data_id", selectBaseData.unit!=null?selectBaseData.unit.dataId:-1);
			param.Add ("base_weapon_id", selectStrengthData.baseWeaponId);
			param.Add ("mat_1_type", selectStrengthData.matType1);
			param.Add ("mat_1_id", selectStrengthData.matId1);
			param.Add ("mat_1_num", selectStrengthData.matNum1);
			param.Add ("mat_2_type", selectStrengthData.matType2);
			param.Add ("mat_2_id", selectStrengthData.matId2);
			param.Add ("mat_2_num", selectStrengthData.matNum2);
			param.Add ("mat_3_type", selectStrengthData.matType3);
			param.Add ("mat_3_id", selectStrengthData.matId3);
			param.Add ("mat_3_num", selectStrengthData.matNum3);
			param.Add ("mat_4_type", selectStrengthData.matType4);
			param.Add ("mat_4_id", selectStrengthData.matId4);
			param.Add ("mat_4_num", selectStrengthData.matNum4);
			connectObject.dicSendParam = param;
		}
		else if( state == State.ANIMETION )
		{	
			GlobalData.Get().soundManager.playBgm(SoundManager.BGM_DALTON_THEATER, false);
			// The animation receives the recipe and the roll result, so it can show either success
			// or failure.
			compositionAnimeWindow.SetStart (selectStrengthData,getWeaponId,getResult,useGoldFlg);
		}
		else if( state == State.DIALOG_MESSAGE )
		{
		}
		else if( state == State.CLOSE )
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	//==================
	private void RefreshSelectBaseDataList()
	{
		// Rebuilds selectBaseDataList from storage and then from every unit's equipment. For each
		// weapon it counts how many of its upgrade targets the current stock can pay for.
		selectBaseDataList.Clear ();
		List<SelectBaseData> canList = new List<SelectBaseData> ();
		List<SelectBaseData> canNotList = new List<SelectBaseData> ();
		List<SelectBaseData> noneList = new List<SelectBaseData> ();

		// Owned counts keyed by item type, then by id; a missing key counts as not owned.
		Dictionary<int, Dictionary<int, int>> dicHasItem = UserLegionData.Get().getStorageHasNumMap();

		List<ItemData> itemList = UserLegionData.Get().getStorageItemList ();

		//未装備武器
		for( int i=0; i<itemList.Count; ++i )
		{
			// Only entries with type 1 are candidates, in both loops.
			if( itemList[i].type != 1 )
			{
				continue;
			}

			List<WeaponStrengthMasterData.StrengthData> strengthDataList = WeaponStrengthMasterData.Get.GetStrengthDataList (itemList [i].id);
			if( strengthDataList.Count > 0 )
			{
				//強化先武器があるならチェック。ない場合もリストには表示させる
				bool can;
				int canStrengthNum = 0;
				foreach( WeaponStrengthMasterData.StrengthData strengthData in strengthDataList )
				{
					can = true;
					//素材があるかチェック
					if( strengthData.matType1 != 0 )
					{
						// A material slot with type 0 is unused and does not block. For a slot
						// needing 3 of an item with 2 in stock, can becomes false and that target
						// is not counted.
						can = can && dicHasItem.ContainsKey (strengthData.matType1) && dicHasItem [strengthData.matType1].ContainsKey (strengthData.matId1) && ( dicHasItem [strengthData.matType1] [strengthData.matId1] >= strengthData.matNum1 );
					}
					if( strengthData.matType2 != 0 )
					{
						can = can && dicHasItem.ContainsKey (strengthData.matType2) && dicHasItem [strengthData.matType2].ContainsKey (strengthData.matId2) && ( dicHasItem [strengthData.matType2] [strengthData.matId2] >= strengthData.matNum2 );
					}
					if( strengthData.matType3 != 0 )
					{
						can = can && dicHasItem.ContainsKey (strengthData.matType3) && dicHasItem [strengthData.matType3].ContainsKey (strengthData.matId3) && ( dicHasItem [strengthData.matType3] [strengthData.matId3] >= strengthData.matNum3 );
					}
					if( strengthData.matType4 != 0 )
					{
						can = can && dicHasItem.ContainsKey (strengthData.matType4) && dicHasItem [strengthData.matType4].ContainsKey (strengthData.matId4) && ( dicHasItem [strengthData.matType4] [strengthData.matId4] >= strengthData.matNum4 );
					}
					if( can )
					{
						//１つでも作れるならOK
						canStrengthNum++;
					}
				}
				if( canStrengthNum > 0 )
				{	
					//1種類でも作れるならOK
					canList.Add (new SelectBaseData(itemList [i], null, i, canStrengthNum));
				}
				else
				{
					canNotList.Add (new SelectBaseData(itemList [i], null, i, canStrengthNum));
				}
			}
			else
			{
				// Weapons with no upgrade data still appear, at the end of the list with canNum 0.
				noneList.Add (new SelectBaseData(itemList[i], null, i, 0));
			}
		}

		//装備武器
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		foreach( UnitData unit in unitList )
		{
			itemList = unit.equipItem;
			for( int i=0; i<itemList.Count; ++i )
			{
				if( itemList[i].type != 1 )
				{
					continue;
				}
				//練習武器は元にできない
				WeaponMasterData.Data weaponData = WeaponMasterData.Get (itemList [i].id);
				// Equipped weapons whose passFlag is false are left out; storage entries get no
				// such check.
				if( !weaponData.passFlag ) continue;
				
				List<WeaponStrengthMasterData.StrengthData> strengthDataList = WeaponStrengthMasterData.Get.GetStrengthDataList (itemList [i].id);
				if( strengthDataList.Count > 0 )
				{
					//強化先武器があるならチェック。ない場合もリストには表示させる
					bool can;
					int canStrengthNum = 0;
					foreach( WeaponStrengthMasterData.StrengthData strengthData in strengthDataList )
					{
						can = true;
						//素材があるかチェック
						if( strengthData.matType1 != 0 )
						{
							can = can && dicHasItem.ContainsKey (strengthData.matType1) && dicHasItem [strengthData.matType1].ContainsKey (strengthData.matId1) && ( dicHasItem [strengthData.matType1] [strengthData.matId1] >= strengthData.matNum1 );
						}
						if( strengthData.matType2 != 0 )
						{
							can = can && dicHasItem.ContainsKey (strengthData.matType2) && dicHasItem [strengthData.matType2].ContainsKey (strengthData.matId2) && ( dicHasItem [strengthData.matType2] [strengthData.matId2] >= strengthData.matNum2 );
						}
						if( strengthData.matType3 != 0 )
						{
							can = can && dicHasItem.ContainsKey (strengthData.matType3) && dicHasItem [strengthData.matType3].ContainsKey (strengthData.matId3) && ( dicHasItem [strengthData.matType3] [strengthData.matId3] >= strengthData.matNum3 );
						}
						if( strengthData.matType4 != 0 )
						{
							can = can && dicHasItem.ContainsKey (strengthData.matType4) && dicHasItem [strengthData.matType4].ContainsKey (strengthData.matId4) && ( dicHasItem [strengthData.matType4] [strengthData.matId4] >= strengthData.matNum4 );
						}
						if( can )
						{
							//１つでも作れるならOK
							canStrengthNum++;
						}
					}
					if( canStrengthNum > 0 )
					{	
						//1種類でも作れるならOK
						canList.Add (new SelectBaseData (itemList [i], unit, i, canStrengthNum));
					}
					else
					{
						canNotList.Add (new SelectBaseData (itemList [i], unit, i, canStrengthNum));
					}
				}
				else
				{
					noneList.Add (new SelectBaseData (itemList [i], unit, i, 0));
				}
			}
		}

		// Entries are grouped as can, cannot, then none. Within each group, storage entries come
		// before equipped ones because storage is scanned first.
		selectBaseDataList.AddRange (canList);
		selectBaseDataList.AddRange (canNotList);
		selectBaseDataList.AddRange (noneList);

		if( selectBaseDataList.Count > 5 )
		{
			// 12 entries give CeilToInt(2.4) = 3 pages; 0 to 5 entries give 1 page.
			dicPageMax[PageIndex.SELECT_BASE] = Mathf.CeilToInt((float)selectBaseDataList.Count/5f);
		}
		else
		{
			dicPageMax[PageIndex.SELECT_BASE] = 1;
		}

		// The current base page is kept across visits but clamped. If it was 2 and the list drops
		// to 4 entries, the page becomes 0.
		if( dicPage[PageIndex.SELECT_BASE] >= dicPageMax[PageIndex.SELECT_BASE] )
		{
			dicPage[PageIndex.SELECT_BASE] = dicPageMax[PageIndex.SELECT_BASE] - 1;
		}

		pageLabelNum.setText( (dicPage[PageIndex.SELECT_BASE]+1) + "/" + dicPageMax[PageIndex.SELECT_BASE] );
	}
	
	//現在のページ情報を元に強化元リストを作成
	private int SetPageBaseContainer()
	{
		// Fills the five base containers from the current page and returns how many slots got an
		// entry.
		int count = 0;

		//現在のページから５個表示
		for( int i=0; i<PAGE_ITEM_MAX; ++i )
		{
			// For example, page 2, slot 3 maps to entry 13.
			int index = i + dicPage[PageIndex.SELECT_BASE] * PAGE_ITEM_MAX;
			if( index < selectBaseDataList.Count )
			{
				if( selectBaseDataList[index].unit == null )
				{
					baseContainers[i].SetDate (selectBaseDataList[index].itemData.id, selectBaseDataList[index].itemData.number , "倉庫", -1, selectBaseDataList[index].canNum );
				}
				else
				{
					baseContainers[i].SetDate (selectBaseDataList[index].itemData.id, selectBaseDataList[index].itemData.number , selectBaseDataList[index].unit.shortName, selectBaseDataList[index].unit.charaId, selectBaseDataList[index].canNum );
				}
				count++;
			}
			else
			{
				// Slots past the end of the list get id -1 and no owner name.
				baseContainers[i].SetDate (-1, 1, "倉庫", -1, 0);
			}

			// Stops any running tween on the container so a new page does not continue an old
			// animation.
			MyTween tween = baseContainers [i].gameObject.GetComponent<MyTween> ();
			if( tween != null )
			{
				tween.Clear();
			}
		}

		return count;
	}

	//===========================
	//強化先武器リスト更新
	private void RefreshSelectStrengthDataList()
	{
		// Uses the id of the chosen base item, so selectBaseData must be set before
		// STRENGTH_SELECT starts.
		selectStrengthDataList = WeaponStrengthMasterData.Get.GetStrengthDataList (selectBaseData.itemData.id);
		
		if( selectStrengthDataList.Count > 5 )
		{
			dicPageMax[PageIndex.SELECT_STRENGTH] = Mathf.CeilToInt((float)selectStrengthDataList.Count/5f);
		}
		else
		{
			dicPageMax[PageIndex.SELECT_STRENGTH] = 1;
		}
		// The target page always resets to the first page, unlike the base page.
		dicPage[PageIndex.SELECT_STRENGTH] = 0;
		
		pageLabelNum.setText( (dicPage[PageIndex.SELECT_STRENGTH]+1) + "/" + dicPageMax[PageIndex.SELECT_STRENGTH] );
	}

	//現在のページ情報を元に強化先リストを作成
	private int SetPageStrengthContainer()
	{
		int count = 0;
		
		//現在のページから５個表示
		for( int i=0; i<PAGE_ITEM_MAX; ++i )
		{
			int index = i + dicPage[PageIndex.SELECT_STRENGTH] * PAGE_ITEM_MAX;
			if( index < selectStrengthDataList.Count )
			{
				strengthContainers[i].SetData (selectStrengthDataList[index]);
				count++;
			}
			else
			{
				// Slots past the end of the list get null data.
				strengthContainers[i].SetData (null);
			}
		}
		
		return count;
	}

	//確率
	private void RandamLots()
	{
		//金塊を使っていない場合は成功判定
		if( !useGoldFlg && !WeaponStrengthMasterData.Get.CheckStrengthSuccess(selectStrengthData) )
		{
			// A failed roll leaves no weapon to grant; getResult -1 is what Update and the connect
			// step test for.
			getWeaponId = -1;
			getResult = -1;
			return;
		}
		// On success, or on any roll with gold, a random set picks the weapon and the result
		// value. Without a random set, the recipe's fixed target is granted with result 0.
		WeaponStrengthMasterData.RandomData randomData = WeaponStrengthMasterData.Get.GetLotsRandSet (selectStrengthData.randomId);
		if( randomData != null )
		{	
			getWeaponId = randomData.weaponId;
			getResult = randomData.result;
		}
		else
		{
			getWeaponId = selectStrengthData.strengthWeaponId;
			getResult = 0;
		}
	}

	//素材データ消費
	void UsedMatData(int type, int id, int num)
	{
		//=============
		if( type != 0 )
		{
			// Removes up to num storage entries matching type and id, taking them in list order;
			// type 0 means the slot is unused.
			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			List<ItemData> itemList2 = new List<ItemData>();
			int n = num;
			// Matches are collected first and deleted afterwards, so the storage list is not
			// changed while it is being scanned. With 5 matches and num 3, the first three are
			// removed; with fewer than num owned, all owned are removed.
			for( int i=0; i<itemList.Count && n>0; ++i )
			{
				if( itemList[i].type == type && itemList[i].id == id )
				{
					itemList2.Add (itemList[i]);
					n--;
				}
			}
			foreach( ItemData item in itemList2 )
			{
				UserLegionData.Get().logAddDeleteItem(5, item.type, item.id, false, null);
				UserLegionData.Get().deleteStorageItem (item);
			}
		}
	}

	//===================
	private void FadeIn()
	{
		// Dims the overlay to 0.7 alpha over 0.3 seconds and blocks touches behind the exec window
		// or a dialog.
		touchArea.SetActive(true);
		MyTween tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0.7f, null);
	}
	
	private void FadeOut()
	{
		// Clears the overlay. The touch area stays on until the fade finishes, and StartState of
		// BASE_SELECT can cancel that callback.
		MyTween tween = MyTween.Add (nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget (0f, null);
		tween.OnFinish += delegate() {
			touchArea.SetActive (false);
		};
	}

	void OnEventContainerDragStart( PageIndex pageIndex, int index, BoxCollider2D collider )
	{
		// Ignored while a drag is already active. The other containers stop taking input, so only
		// the pressed one drives the drag.
		if( dragFlg ) return;

		if( pageIndex == PageIndex.SELECT_BASE )
		{
			for( int i=0; i<baseContainers.Count; ++i )
			{
				if( i != index )
				{
					baseContainers[i].SetColliderEnable (false);
				}
			}
		}
		else
		{
			for( int i=0; i<strengthContainers.Count; ++i )
			{
				if( i != index )
				{
					strengthContainers[i].SetColliderEnable (false);
				}
			}
		}
		
		//コライダーはリスト全体サイズに
		collider.center = Vector2.up*(-40f-collider.transform.position.y);
		// The pressed container's collider is enlarged to the list size and recentred so the
		// pointer stays inside it while dragging. For example, a container at world y 100 gets
		// centre y -140.
		collider.size = COLLIDER_SIZE;
		
		dragFlg = true;
	}

	void OnEventContainerDrag( PageIndex pageIndex, Vector2 delta )
	{
		// The list cannot move when there is only one page, or unless a drag was started.
		if( dicPageMax[pageIndex] == 1 ) return;
		if( !dragFlg ) return;
		
		// The list and the text root move together, by the horizontal delta only.
		Vector3 pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;
		
		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}

	void OnEventContainerRelease( PageIndex pageIndex )
	{
		// Ends the drag. All container colliders and the background stay off until the snap or
		// page-flip tween finishes.
		if( !dragFlg ) return;
		
		dragFlg = false;
		
		if( pageIndex == PageIndex.SELECT_BASE )
		{
			for( int i=0; i<baseContainers.Count; ++i )
			{
				baseContainers[i].SetColliderEnable (false);
			}
		}
		else
		{
			for( int i=0; i<strengthContainers.Count; ++i )
			{
				strengthContainers[i].SetColliderEnable (false);
			}
		}
		bgCollider.collider2D.enabled = false;
		
		// Any tween still moving the list or text root is stopped, so the new tweens start from
		// the current position.
		MyTween tween = listObj.GetComponent<MyTween>();
		if( tween != null )
		{
			tween.Clear();
		}
		
		tween = textLabelRoot.GetComponent<MyTween>();
		if( tween != null )
		{
			tween.Clear();
		}
		
		Vector3 pos = listObj.transform.localPosition;
		Vector3 textPos = textLabelRoot.transform.localPosition;
		// A drag of more than 100 to the right shows the previous page: the list slides out to
		// 700, the page changes while it is off screen, and it re-enters from -700 to 0. A drag
		// past -100 does the mirror with the next page; anything in between snaps back to 0.
		if( pos.x > 100 )
		{
			pos.x = OUT_POS_X;
			tween = MyTween.Add (listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (pos, null);
			tween.OnFinish += delegate() {
				// OnButtonPageLeft picks the page list from the current state and also plays its
				// sound and button effect.
				OnButtonPageLeft(null);
				
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				
				tween = MyTween.Add (listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move (pos, null);
				tween.OnFinish += delegate() {
					// The position is set exactly after the tween, then input is restored for the
					// step that was dragged.
					listObj.transform.localPosition = pos;
					if( pageIndex == PageIndex.SELECT_BASE )
					{
						for( int i=0; i<baseContainers.Count; ++i )
						{
							baseContainers[i].SetColliderEnable (true);
						}
					}
					else
					{
						for( int i=0; i<strengthContainers.Count; ++i )
						{
							strengthContainers[i].SetColliderEnable (true);
						}
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			
			// The text root follows the same path on its own tweens but does not change the page
			// or input.
			textPos.x = OUT_POS_X;
			tween = MyTween.Add (textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (textPos, null);
			tween.OnFinish += delegate() {
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				
				tween = MyTween.Add (textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move (textPos, null);
				tween.OnFinish += delegate() {
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else if( pos.x < -100 )
		{
			// Mirror of the branch above: the list slides out left, moves to the next page, and
			// re-enters from the right.
			pos.x = -OUT_POS_X;
			tween = MyTween.Add (listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (pos, null);
			tween.OnFinish += delegate() {
				OnButtonPageRight(null);
				
				pos.x = OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0;
				
				tween = MyTween.Add (listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move (pos, null);
				tween.OnFinish += delegate() {
					listObj.transform.localPosition = pos;
					if( pageIndex == PageIndex.SELECT_BASE )
					{
						for( int i=0; i<baseContainers.Count; ++i )
						{
							baseContainers[i].SetColliderEnable (true);
						}
					}
					else
					{
						for( int i=0; i<strengthContainers.Count; ++i )
						{
							strengthContainers[i].SetColliderEnable (true);
						}
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			
			textPos.x = -OUT_POS_X;
			tween = MyTween.Add (textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (textPos, null);
			tween.OnFinish += delegate() {
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0;
				
				tween = MyTween.Add (textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move (textPos, null);
				tween.OnFinish += delegate() {
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else
		{
			// Small drags snap back without changing the page.
			pos.x = 0;
			tween = MyTween.Add (listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (pos, null);
			tween.OnFinish += delegate() {
				listObj.transform.localPosition = pos;
				if( pageIndex == PageIndex.SELECT_BASE )
				{
					for( int i=0; i<baseContainers.Count; ++i )
					{
						baseContainers[i].SetColliderEnable (true);
					}
				}
				else
				{
					for( int i=0; i<strengthContainers.Count; ++i )
					{
						strengthContainers[i].SetColliderEnable (true);
					}
				}
				bgCollider.collider2D.enabled = true;
			};
			
			textPos.x = 0;
			tween = MyTween.Add (textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move (textPos, null);
			tween.OnFinish += delegate() {
				textLabelRoot.transform.localPosition = textPos;
			};
		}
	}

	//============================
	public void Open()
	{
		// OPEN waits 0.3 seconds before base selection.
		SetState (State.OPEN);	
	}
	public void Close()
	{
		SetState (State.CLOSE);	
	}

	/// <summary>
	/// True before the first Open and after the CLOSE wait has ended.
	/// </summary>
	public bool isFinish()
	{
		return state == State.NONE;	
	}

	//=================================
	public void OnEventSelectBaseWeapon (int index)
	{
		// index is the container slot, 0 to 4, added to the page number times five to find the
		// entry.
		selectBaseData = selectBaseDataList [dicPage [PageIndex.SELECT_BASE] * PAGE_ITEM_MAX + index];
		//閉じてから開かんとフェード状態になるので
		StartCoroutine (SetStateDelay (State.STRENGTH_SELECT, 0f, 0.35f));
	}
	public void OnEventBaseWeaponContainerDragStart(int index, BoxCollider2D collider)
	{
		OnEventContainerDragStart (PageIndex.SELECT_BASE, index, collider);
	}
	public void OnEventBaseWeaponContainerDrag( Vector2 delta )
	{
		OnEventContainerDrag (PageIndex.SELECT_BASE, delta);
	}
	public void OnEventBaseWeaponContainerRelease()
	{
		OnEventContainerRelease (PageIndex.SELECT_BASE);
	}

	public void OnEventSelectStrengthWeapon (int index)
	{
		// The overlay dims before the exec window opens over the list.
		FadeIn();
		
		selectStrengthData = selectStrengthDataList [dicPage [PageIndex.SELECT_STRENGTH] * PAGE_ITEM_MAX + index];
		execWindow.Open ();
		int hasNum = 0;
		// For an equipped base, hasNum counts the unit's equipped items with the same type and id;
		// for storage, it asks UserLegionData for the owned count.
		if( selectBaseData.unit != null )
		{	
			//装備中武器
			foreach( ItemData item in selectBaseData.unit.equipItem )
			{
				if( item.type == selectBaseData.itemData.type && item.id == selectBaseData.itemData.id )
				{
					hasNum++;
				}
			}
		}
		else
		{
			hasNum = UserLegionData.Get().getStrorageHasNum (1, selectBaseData.itemData.id);
		}
		execWindow.SetData (selectStrengthData, hasNum);
	}
	public void OnEventStrengthWeaponContainerDragStart(int index, BoxCollider2D collider)
	{
		OnEventContainerDragStart (PageIndex.SELECT_STRENGTH, index, collider);
	}
	public void OnEventStrengthWeaponContainerDrag( Vector2 delta )
	{
		OnEventContainerDrag (PageIndex.SELECT_STRENGTH, delta);
	}
	public void OnEventStrengthWeaponContainerRelease()
	{
		OnEventContainerRelease (PageIndex.SELECT_STRENGTH);
	}

	public void OnEventStrengthExecWindowExec (WeaponStrengthMasterData.StrengthData strengthData, bool useGoldFlg )
	{
		// The confirm and connect steps use selectStrengthData from the target pick. The 0.3
		// second finish delay lets the exec window close before the confirm window opens.
		this.useGoldFlg = useGoldFlg;
		//閉じてから開かんとフェード状態になるので
		StartCoroutine (SetStateDelay (State.DIALOG_CONFIRM, 0.3f, 0f));
	}
	public void OnEventStrengthExecWindowClose()
	{
		// Closing the exec window only undoes the dim; the state stays STRENGTH_SELECT.
		FadeOut();
	}

	private void OnButtonPageLeft(GameObject _go)
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f, 0f, 1.0f, 0f, 0);
		}
		
		pageButtonLeftEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (pageButtonLeftEffect, false, 0.5f));
		
		// Any state other than BASE_SELECT pages the target list.
		PageIndex pageIndex = state==State.BASE_SELECT ? PageIndex.SELECT_BASE : PageIndex.SELECT_STRENGTH;
		
		// Adding max - 1 before the modulo avoids a negative result: with 3 pages, page 0 goes to
		// 2.
		dicPage [pageIndex] = (dicPage [pageIndex] + dicPageMax [pageIndex] - 1) % dicPageMax [pageIndex];
		pageLabelNum.setText((dicPage [pageIndex] + 1) + "/" + dicPageMax [pageIndex] );
		
		if( pageIndex == PageIndex.SELECT_BASE )
		{
			SetPageBaseContainer ();
		}
		else
		{
			SetPageStrengthContainer ();
		}
	}
	
	private void OnButtonPageRight(GameObject _go)
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f, 0f, 1.0f, 0f, 0);
		}
		
		pageButtonRightEffect.SetActive (true);
		StartCoroutine (Util.DelaySetActive (pageButtonRightEffect, false, 0.5f));
		
		PageIndex pageIndex = state==State.BASE_SELECT ? PageIndex.SELECT_BASE : PageIndex.SELECT_STRENGTH;
		
		// Wraps forward: with 3 pages, page 2 goes to 0.
		dicPage [pageIndex] = (dicPage [pageIndex] + 1) % dicPageMax [pageIndex];
		pageLabelNum.setText((dicPage [pageIndex] + 1) + "/" + dicPageMax [pageIndex] );
		
		if( pageIndex == PageIndex.SELECT_BASE )
		{
			SetPageBaseContainer ();
		}
		else
		{
			SetPageStrengthContainer ();
		}
	}
	
	//戻るボタン
	private void OnButtonBack(GameObject go)
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

		// Back does nothing in other states. From target selection it returns to base selection
		// after 0.35 seconds.
		switch (state) 
		{
		case State.BASE_SELECT:
			SetState (State.CLOSE);
			break;
		case State.STRENGTH_SELECT:
			//ここで開いてる
			StartCoroutine (SetStateDelay (State.BASE_SELECT, 0f, 0.35f));
			break;
		}
	}

	private void OnButtonEventDebugAnimetion(GameObject go)
	{
		// Takes the first entry of the current target page, forces a roll without gold, and jumps
		// to ANIMETION, skipping confirmation and inventory changes.
		selectStrengthData = selectStrengthDataList [dicPage [PageIndex.SELECT_STRENGTH] * PAGE_ITEM_MAX];
		useGoldFlg = false;
		RandamLots ();
		SetState (State.ANIMETION);
	}

	//===============================================
	private void OnEventClickCollider(GameObject go)
	{
		// A press on the background starts a drag like a container press, but without resizing any
		// collider.
		if( dragFlg ) return;

		PageIndex pageIndex = state==State.BASE_SELECT ? PageIndex.SELECT_BASE : PageIndex.SELECT_STRENGTH;

		if( pageIndex == PageIndex.SELECT_BASE )
		{
			for( int i=0; i<baseContainers.Count; ++i )
			{
				baseContainers[i].SetColliderEnable (false);
			}
		}
		else
		{
			for( int i=0; i<strengthContainers.Count; ++i )
			{
				strengthContainers[i].SetColliderEnable (false);
			}
		}

		dragFlg = true;
	}
	
	private void OnEventDragCollider( GameObject go, Vector2 delta )
	{
		PageIndex pageIndex = state==State.BASE_SELECT ? PageIndex.SELECT_BASE : PageIndex.SELECT_STRENGTH;
		// Background drags move the list of whichever step is shown.
		OnEventContainerDrag (pageIndex, delta);
	}
	
	private void OnEventHoverCollider( GameObject go, bool hover )
	{
		// Moving off the background while dragging counts as a release, so the list snaps back or
		// flips the page.
		if( dragFlg && !hover )
		{
			OnEventUpCollider (go);
		}
	}
	
	private void OnEventUpCollider(GameObject go)
	{
		PageIndex pageIndex = state==State.BASE_SELECT ? PageIndex.SELECT_BASE : PageIndex.SELECT_STRENGTH;
		OnEventContainerRelease (pageIndex);
	}
	//----------------------------------
	private class SelectBaseData
	{
		/// <summary>
		/// One base candidate. hasIndex is its position in the storage list or in the unit's
		/// equipItem, and unit is null for storage.
		/// </summary>
		public ItemData itemData;
		public UnitData unit;
		public int hasIndex;
		public int canNum;
		public bool canFlg;
		
		public SelectBaseData( ItemData itemData, UnitData unit, int hasIndex, int canNum )
		{
			this.itemData = itemData;
			this.unit = unit;
			this.hasIndex = hasIndex;
			this.canNum = canNum;

			// canFlg is derived from canNum; with canNum 0 it is false.
			this.canFlg = canNum > 0;
		}
	}
}

/*
 * Runs a screen where the player picks a unit and turns it into an item or a weapon, driven by a
 * small state machine. Update checks whatever the current state is waiting on (a wait timer, the
 * unit picker, the asset loader, a dialog, the server connection or the animation) and then calls
 * SetState. SetState runs FinishState for the old state, stores the new one, and runs StartState
 * for it. The usual path is START, WAIT, LOAD_ASSET_BUNDLE, CHANGE_ITEM_SELECT,
 * CHANGE_ITEM_CONFIRM, CHANGE_ITEM_CONNECT, CHANGE_ITEM_ANIME, an optional CHANGE_ITEM_MESSAGE,
 * and then START again. END waits briefly and settles on NONE, which CheckFinished reports. Init
 * must run first, and the selected unit, master row and target item fields carry data from one
 * state to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterChangeItemWindow2 : MonoBehaviour
{
	/// <summary>
	/// FadeIn, the detail windows and the debug path switch this on, and it is switched off only
	/// when FadeOut's tween finishes or a detail window closes.
	/// </summary>
	public GameObject touchArea;

	/// <summary>
	/// The widget that FadeIn tweens toward 0.7 and FadeOut tweens back to 0.
	/// </summary>
	public UI2DSprite nguiFade;

	/// <summary>
	/// Invoked once each time the conversion animation reports finished, before the result message
	/// or the return to START.
	/// </summary>
	public Action onFinishItem;

	/// <summary>
	/// Same value as the literal 64f passed when scaling the item icon in StartState.
	/// </summary>
	private const float ICON_SIZE = 64f;

	/// <summary>
	/// Same value as the literal 84f passed when scaling the icon background in StartState.
	/// </summary>
	private const float ICON_BG_SIZE = 84f;

	/// <summary>
	/// The "ItemObject" child that holds the sprites. Init looks it up, and it is shown only while
	/// the state is CHANGE_ITEM_SELECT.
	/// </summary>
	private GameObject itemObj;

	/// <summary>
	/// Init fills this with one entry for each SpriteIndex value, so the indexers in StartState
	/// assume Init has already run.
	/// </summary>
	private Dictionary<MonsterChangeItemWindow2.SpriteIndex, SpriteRenderer> dicSprite = new Dictionary<MonsterChangeItemWindow2.SpriteIndex, SpriteRenderer>();

	/// <summary>
	/// CreateText fills this with one label for each TextIndex value. The labels are parented to
	/// the UI panel rather than to itemObj, so they have to be shown and hidden separately through
	/// SetTextActive.
	/// </summary>
	private Dictionary<MonsterChangeItemWindow2.TextIndex, NGUILabel> dicText = new Dictionary<MonsterChangeItemWindow2.TextIndex, NGUILabel>();

	private List<NGUILabel> textList = new List<NGUILabel>();

	/// <summary>
	/// Starts as NONE. SetState is the only place it changes, so FinishState and StartState always
	/// run around every change.
	/// </summary>
	private MonsterChangeItemWindow2.State state;

	/// <summary>
	/// Shared by START, where it delays showing the unit picker, and END, where it delays the move
	/// to NONE. Each of those states restarts it with 0.3.
	/// </summary>
	private WaitTimeObject waitTime;

	private UnitSelectManager unitSelectManager;

	/// <summary>
	/// These two keep the picker's page and sort order across visits. They are saved whenever the
	/// picker is closed and are applied again when START rebuilds it.
	/// </summary>
	private int unitSelectPage;

	private int unitSelectSortId;

	/// <summary>
	/// Holds the back and convert buttons for the current state. Every state that removes buttons
	/// cancels each one and then clears the list.
	/// </summary>
	private List<CommonButton> buttonList = new List<CommonButton>();

	private SelectWindow selectWindow;

	private MessageWindow messageWindow;

	private ConnectObject connectObject;

	public MonsterChangeItemAnimeWindow animeWindow;

	private UnitObject unitObject;

	private UiUnitInfoWindow uiUnitWindow;

	public UiUnitDetailInfoWindow uiUnitDetailInfoWindow;

	public UserStatusWindow2 userStatusWindow2;

	/// <summary>
	/// The unit chosen in WAIT. It is still used for the request, the animation and the message
	/// after CHANGE_ITEM_CONNECT has removed it from the legion data.
	/// </summary>
	private UnitData selectUnitData;

	private Loading loadingObj;

	/// <summary>
	/// The conversion row for the selected unit's id and rarity. It is null when no row exists, and
	/// that case blocks conversion.
	/// </summary>
	private ChangeItemListMasterData.Data changeItemMstData;

	/// <summary>
	/// Set by SetTargetItem. The code treats 2 as an entry in ItemMasterData and 1 as an entry in
	/// WeaponMasterData.
	/// </summary>
	private int targetItemType;

	private int targetItemId;

	private ItemGetWindow itemGetWindow;

	/// <summary>
	/// Created only in debug builds whose postUrlFlag is not the release value. It lets the
	/// animation be replayed without a server call.
	/// </summary>
	private CommonButton debugButton;

	/// <summary>
	/// Keys into dicSprite. Each one matches a child of itemObj looked up by name in Init.
	/// </summary>
	private enum SpriteIndex
	{
		ICON_SP,
		ICON_BG_SP,
		ICON_FRAME_SP,
		TYPE_BG_SP,
		WEAPON_WINDOW_SP,
		ITEM_WINDOW_SP,
		PARTS_SP,
		ARROW_SP
	}

	/// <summary>
	/// Update polls these states and SetState moves between them. CHANGE_ITEM_SELECT and NONE do
	/// nothing each frame and change only through button callbacks or SetStateStart.
	/// </summary>
	private enum State
	{
		NONE,
		START,
		WAIT,
		LOAD_ASSET_BUNDLE,
		CHANGE_ITEM_SELECT,
		CHANGE_ITEM_CONFIRM,
		CHANGE_ITEM_CONNECT,
		CHANGE_ITEM_CONNECT_ERROR,
		CHANGE_ITEM_ANIME,
		CHANGE_ITEM_MESSAGE,
		UNIT_DETAIL_INFO,
		END
	}

	/// <summary>
	/// Keys into dicText. Most entries form a caption and value pair, such as ATK and ATK_VALUE.
	/// </summary>
	private enum TextIndex
	{
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
		USE_NUM,
		USE_NUM_VALUE,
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
	/// Must be called once before SetStateStart. A second call would throw, because Dictionary.Add
	/// rejects keys that are already present.
	/// </summary>
	public void Init()
	{
		this.state = MonsterChangeItemWindow2.State.NONE;
		this.itemObj = base.transform.FindChild("ItemObject").gameObject;
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.ICON_SP, this.itemObj.transform.FindChild("IconSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.ICON_BG_SP, this.itemObj.transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.ICON_FRAME_SP, this.itemObj.transform.FindChild("IconFrameSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.TYPE_BG_SP, this.itemObj.transform.FindChild("TypeBgSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.ITEM_WINDOW_SP, this.itemObj.transform.FindChild("ItemWindowSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.WEAPON_WINDOW_SP, this.itemObj.transform.FindChild("WeaponWindowSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.PARTS_SP, this.itemObj.transform.FindChild("PartsSp").gameObject.GetComponent<SpriteRenderer>());
		this.dicSprite.Add(MonsterChangeItemWindow2.SpriteIndex.ARROW_SP, this.itemObj.transform.FindChild("ArrowSp").gameObject.GetComponent<SpriteRenderer>());
		// Tapping the item panel opens a detail window for the current target. See
		// OnButtonDetailItem.
		MyEventListener.Get(this.itemObj).onUp = new MyEventListener.VoidDelegate(this.OnButtonDetailItem);
		this.CreateText();
		// The labels are created visible, so they are hidden here until CHANGE_ITEM_SELECT shows
		// them.
		this.SetTextActive(false);
		this.animeWindow.Init();
	}

	/// <summary>
	/// Each branch only checks whether the object the current state created has completed, and then
	/// moves on. Any outcome this code does not handle leaves the state as it is, and it is checked
	/// again on the next frame.
	/// </summary>
	private void Update()
	{
		if (this.state == MonsterChangeItemWindow2.State.START)
		{
			// START moves to WAIT only after the 0.3 timer expires. When there are no eligible
			// units, waitTime is not restarted and the message window's onFinish drives the exit
			// instead.
			if (this.waitTime != null && this.waitTime.checkWaitTime())
			{
				this.SetState(MonsterChangeItemWindow2.State.WAIT);
			}
		}
		else if (this.state == MonsterChangeItemWindow2.State.WAIT)
		{
			// The picker is polled every frame, and the first unit it returns is kept as
			// selectUnitData.
			if (this.unitSelectManager != null && this.unitSelectManager.getSelectUnit() != null)
			{
				this.selectUnitData = this.unitSelectManager.getSelectUnit().getUnitData();
				this.SetState(MonsterChangeItemWindow2.State.LOAD_ASSET_BUNDLE);
			}
		}
		else if (this.state == MonsterChangeItemWindow2.State.LOAD_ASSET_BUNDLE)
		{
			// The load itself was started by StartState(LOAD_ASSET_BUNDLE). This only waits for
			// the manager's flag.
			if (AssetBundleManager.instance.loadEndFlg)
			{
				this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT);
			}
		}
		else if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT)
		{
			if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_CONFIRM)
			{
				if (this.selectWindow.checkFinish())
				{
					// Button index 0 confirms. Any other button fades out and returns to the
					// selection view, which is rebuilt from the current fields.
					if (this.selectWindow.getSelectButton() == 0)
					{
						this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_CONNECT);
					}
					else
					{
						this.FadeOut();
						this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT);
					}
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_CONNECT)
			{
				if (this.connectObject.checkFinish())
				{
					// Result 0 with result state 1 leads to the animation. Result 0 with any other
					// result state, or result 1, ends the window with a fade-out. Any other result
					// value keeps polling.
					if (this.connectObject.getConnectResult() == 0)
					{
						if (this.connectObject.getResultState() == 1)
						{
							this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_ANIME);
						}
						else
						{
							this.FadeOut();
							this.SetState(MonsterChangeItemWindow2.State.END);
						}
					}
					else if (this.connectObject.getConnectResult() == 1)
					{
						this.FadeOut();
						this.SetState(MonsterChangeItemWindow2.State.END);
					}
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_ANIME)
			{
				if (this.animeWindow.isFinish())
				{
					// The BGM changed when the animation started is switched back here, before
					// onFinishItem and the result message.
					GlobalData.Get().soundManager.playBgm(SoundManager.BGM_TEMPLE, false);
					if (this.onFinishItem != null)
					{
						this.onFinishItem();
					}
					// When checkSkip returns true, an ItemGetWindow is shown and the fade stays on
					// until it closes. Otherwise the fade is removed and START rebuilds the unit
					// list, which no longer contains the converted unit.
					if (this.animeWindow.checkSkip())
					{
						string text = string.Empty;
						// The item name comes from the table that matches the type. For any type
						// other than 1 or 2 it stays empty, and the message holds only the unit
						// name and the fixed text.
						if (this.targetItemType == 2)
						{
							text = ItemMasterData.Get(this.targetItemId).name;
						}
						else if (this.targetItemType == 1)
						{
							text = WeaponMasterData.Get(this.targetItemId).name;
						}
						this.itemGetWindow = ItemGetWindow.CreateObject(this.targetItemType, this.targetItemId, string.Concat(new string[]
						{
							this.selectUnitData.name,
							"が\n",
							text,
							"になりました\n※倉庫に入れました"
						}));
						this.itemGetWindow.setSoundMuteFlag(true);
						this.itemGetWindow.Open();
						this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_MESSAGE);
					}
					else
					{
						this.FadeOut();
						this.SetState(MonsterChangeItemWindow2.State.START);
					}
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_MESSAGE)
			{
				// Once the result message closes, the fade is removed and the flow starts again
				// from the unit list.
				if (this.itemGetWindow.checkFinish())
				{
					this.FadeOut();
					this.SetState(MonsterChangeItemWindow2.State.START);
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.UNIT_DETAIL_INFO)
			{
				// On leaving this state, FinishState shows userStatusWindow2 again.
				// CHANGE_ITEM_SELECT then rebuilds the unit and info windows that were removed on
				// the way in.
				if (this.uiUnitDetailInfoWindow.checkFinish())
				{
					this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT);
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.END && this.waitTime.checkWaitTime())
			{
				this.SetState(MonsterChangeItemWindow2.State.NONE);
			}
		}
	}

	/// <summary>
	/// The order matters. FinishState has to see the old state, and StartState has to see the new
	/// one.
	/// </summary>
	private void SetState(MonsterChangeItemWindow2.State nextState)
	{
		this.FinishState(nextState);
		this.state = nextState;
		this.StartState();
	}

	/// <summary>
	/// Tears down whatever the state being left had set up. nextState is passed in, but these
	/// branches decide only by the current state.
	/// </summary>
	private void FinishState(MonsterChangeItemWindow2.State nextState)
	{
		if (this.state == MonsterChangeItemWindow2.State.START)
		{
			// The picker was created inactive in StartState(START), and it becomes visible here,
			// once the wait is over.
			if (this.unitSelectManager != null)
			{
				this.unitSelectManager.setActive(true);
			}
			float num = 0f;
			// The back button exists during WAIT. Pressing it there leads to END, because
			// OnButtonBack returns to START only from CHANGE_ITEM_SELECT. Leaving START straight
			// for END also creates this button, and StartState(END) cancels it straight away.
			CommonButton commonButton = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(commonButton.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonBack);
			commonButton.Open(num);
			this.buttonList.Add(commonButton);
			num += 0.1f;
		}
		else if (this.state != MonsterChangeItemWindow2.State.WAIT)
		{
			if (this.state == MonsterChangeItemWindow2.State.LOAD_ASSET_BUNDLE)
			{
				if (this.loadingObj != null)
				{
					// Removes the loading indicator created when the asset load began.
					UnityEngine.Object.Destroy(this.loadingObj.gameObject);
					this.loadingObj = null;
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT)
			{
				// Hides the panel and labels and removes the buttons, unit object and info window.
				// CHANGE_ITEM_SELECT recreates all of them each time it is entered.
				this.itemObj.SetActive(false);
				this.SetTextActive(false);
				for (int i = 0; i < this.buttonList.Count; i++)
				{
					this.buttonList[i].Cancel(0f, false);
				}
				this.buttonList.Clear();
				if (this.unitObject != null)
				{
					this.unitObject.destroy();
					this.unitObject = null;
				}
				if (this.uiUnitWindow != null)
				{
					this.uiUnitWindow.close();
					this.uiUnitWindow = null;
				}
				// Uses the same condition that created the debug button, so the button is
				// cancelled only in builds where it can exist.
				if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE && this.debugButton != null)
				{
					this.debugButton.Cancel(0f, false);
					this.debugButton = null;
				}
			}
			else if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_CONFIRM)
			{
				if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_CONNECT)
				{
					if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_ANIME)
					{
						if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_MESSAGE)
						{
							if (this.state == MonsterChangeItemWindow2.State.UNIT_DETAIL_INFO)
							{
								// Shows the status view again that StartState(UNIT_DETAIL_INFO)
								// hid.
								this.userStatusWindow2.SetViewActive(true);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the objects and UI that the new state needs, using the fields that earlier states
	/// filled in.
	/// </summary>
	private void StartState()
	{
		if (this.state == MonsterChangeItemWindow2.State.START)
		{
			List<UnitData> unitList = UserLegionData.Get().getUnitList();
			List<UnitData> list = new List<UnitData>();
			// Only units for which CheckChangeItemUnit returns true are offered for conversion.
			foreach (UnitData current in unitList)
			{
				if (current.CheckChangeItemUnit())
				{
					list.Add(current);
				}
			}
			if (list.Count > 0)
			{
				// The picker starts inactive with the saved sort order and page.
				// FinishState(START) shows it after the 0.3 wait.
				this.unitSelectManager = UnitSelectManager.CreateObject(base.gameObject, 0f, 0f, list, false, false, 8, 0);
				this.unitSelectManager.onButtonUnitSort(this.unitSelectSortId);
				this.unitSelectManager.pageChange(this.unitSelectPage);
				this.unitSelectManager.setActive(false);
				this.waitTime = WaitTimeObject.startTime(0.3f);
			}
			else
			{
				// With no eligible units, only a message is shown, and closing it goes to END. The
				// timer is not started, so Update stays in START until then.
				this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテム化出来るユニットがいません。", 180, true);
				this.messageWindow.onFinish += delegate
				{
					this.SetState(MonsterChangeItemWindow2.State.END);
				};
			}
		}
		else if (this.state != MonsterChangeItemWindow2.State.WAIT)
		{
			if (this.state == MonsterChangeItemWindow2.State.LOAD_ASSET_BUNDLE)
			{
				// The row is looked up by unit id and rarity. The unit needs both a row and at
				// least needLevel1 before any assets are loaded.
				this.changeItemMstData = ChangeItemListMasterData.Get.GetData(this.selectUnitData.unitId.Value, this.selectUnitData.GetUnitMasterData().rare);
				if (this.changeItemMstData != null && this.selectUnitData.level.Value >= this.changeItemMstData.needLevel1)
				{
					// The target has to be chosen before the asset list is built, because the item
					// bundle name depends on targetItemType and targetItemId.
					this.SetTargetItem();
					List<string> list = new List<string>();
					// "{0:D4}" pads the class id to four digits. For example, class 7 gives
					// "BattleUnit_0007".
					string fileName = "Sprites/BattleUnit/BattleUnit_" + string.Format("{0:D4}", this.selectUnitData.classId.Value);
					// The Contains checks keep a name out of the list when it is already there,
					// for example when the item's bundle name matches one of the unit entries.
					if (!list.Contains(fileName))
					{
						list.Add(fileName);
					}
					// The ".prefab" suffix is appended after the prefab id is zero-padded to
					// four digits.
					string fileName2 = "Prefabs/BattleUnit/battleUnit_" + string.Format("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(this.selectUnitData.classId.Value)) + ".prefab";
					if (!list.Contains(fileName2))
					{
						list.Add(fileName2);
					}
					string assetBundleFileNameFromItemType = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(this.targetItemType, this.targetItemId);
					if (!list.Contains(assetBundleFileNameFromItemType))
					{
						list.Add(assetBundleFileNameFromItemType);
					}
					base.StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(list, 0));
					// FinishState(LOAD_ASSET_BUNDLE) destroys this loading indicator.
					this.loadingObj = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
				}
				else
				{
					// For an ineligible unit, the screen fades in behind the message, and closing
					// the message fades out and returns to START.
					this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテム化出来ません", 180, true);
					this.FadeIn();
					this.messageWindow.onFinish += delegate
					{
						this.FadeOut();
						this.SetState(MonsterChangeItemWindow2.State.START);
					};
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT)
			{
				if (this.unitSelectManager != null)
				{
					// The picker's page and sort order are saved before it is closed, so the next
					// START restores them.
					this.unitSelectPage = this.unitSelectManager.getPage();
					this.unitSelectSortId = this.unitSelectManager.getSortId();
					this.unitSelectManager.close();
					this.unitSelectManager = null;
				}
				for (int i = 0; i < this.buttonList.Count; i++)
				{
					this.buttonList[i].Cancel(0f, false);
				}
				this.buttonList.Clear();
				this.itemObj.SetActive(true);
				this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.PARTS_SP].gameObject.SetActive(true);
				this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ARROW_SP].gameObject.SetActive(true);
				this.SetTextActive(true);
				// Without a master row, the panel stays visible but its labels are hidden, and no
				// unit window is built.
				if (this.changeItemMstData != null)
				{
					this.unitObject = UnitObject.CreateObject(base.gameObject, this.selectUnitData, 0, 0);
					this.unitObject.gameObject.SetActive(false);
					this.uiUnitWindow = UiUnitInfoWindow.CreateObject(base.gameObject, this.unitObject, true, false, true);
					this.uiUnitWindow.setY(50f);
					this.uiUnitWindow.SetChangeItemNoneActive();
					this.uiUnitWindow.SetTouchAreaPosY(-50f);
					// Hands the unit object to the detail window and opens it before changing
					// state, so FinishState(CHANGE_ITEM_SELECT) runs after the detail window is
					// already open.
					this.uiUnitWindow.onUnitDetail += delegate
					{
						this.uiUnitDetailInfoWindow.setUnitObject(this.unitObject, true);
						this.uiUnitDetailInfoWindow.open();
						this.SetState(MonsterChangeItemWindow2.State.UNIT_DETAIL_INFO);
					};
					if (this.selectUnitData.level.Value >= this.changeItemMstData.needLevel1)
					{
						Sprite sprite = null;
						Sprite sprite2 = null;
						// Item targets show the DETAIL text, and weapon targets show the stat
						// pairs instead.
						bool active = this.targetItemType == 2;
						if (this.targetItemType == 2)
						{
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ITEM_WINDOW_SP].gameObject.SetActive(true);
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.WEAPON_WINDOW_SP].gameObject.SetActive(false);
							ItemMasterData.Data data = ItemMasterData.Get(this.targetItemId);
							this.dicText[MonsterChangeItemWindow2.TextIndex.NAME].setText(data.name);
							this.dicText[MonsterChangeItemWindow2.TextIndex.TYPE].setText(DefineData.ITEM_TYPE_NAMES[data.resultType]);
							this.dicText[MonsterChangeItemWindow2.TextIndex.RARE_VALUE].setText(ItemMasterData.getReaeString(data.rare));
							this.dicText[MonsterChangeItemWindow2.TextIndex.USE_NUM].setText("使用回数");
							// An item's use count is shown full, for example maxUseCounter 5 gives
							// "5/5".
							this.dicText[MonsterChangeItemWindow2.TextIndex.USE_NUM_VALUE].setText(data.maxUseCounter + "/" + data.maxUseCounter);
							this.dicText[MonsterChangeItemWindow2.TextIndex.DETAIL].setText(data.info);
							sprite = ItemMasterData.GetIconSprite(data.imageId);
							sprite2 = ItemMasterData.GetIconBgSprite(data);
						}
						else if (this.targetItemType == 1)
						{
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ITEM_WINDOW_SP].gameObject.SetActive(false);
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.WEAPON_WINDOW_SP].gameObject.SetActive(true);
							WeaponMasterData.Data data2 = WeaponMasterData.Get(this.targetItemId);
							this.dicText[MonsterChangeItemWindow2.TextIndex.NAME].setText(data2.name);
							this.dicText[MonsterChangeItemWindow2.TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[data2.weaponType]);
							this.dicText[MonsterChangeItemWindow2.TextIndex.RARE_VALUE].setText(ItemMasterData.getReaeString(data2.rare));
							this.dicText[MonsterChangeItemWindow2.TextIndex.USE_NUM].setText("耐久度");
							// A weapon with maxUseCounter 30 shows "30/30". With -1 or any value
							// below it, "∞" is shown instead.
							if (data2.maxUseCounter > -1)
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.USE_NUM_VALUE].setText(data2.maxUseCounter + "/" + data2.maxUseCounter);
							}
							else
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.USE_NUM_VALUE].setText("∞");
							}
							// The ATK caption changes for healing weapons. The value shown is
							// still data2.attack.
							if (data2.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.ATK].setText("回復");
							}
							else
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.ATK].setText("攻撃");
							}
							this.dicText[MonsterChangeItemWindow2.TextIndex.ATK_VALUE].setText(data2.attack.ToString());
							this.dicText[MonsterChangeItemWindow2.TextIndex.HIT_VALUE].setText(data2.hitAttack.ToString());
							this.dicText[MonsterChangeItemWindow2.TextIndex.CRT_VALUE].setText(data2.spHit.ToString());
							// Equal bounds show one number, for example 2. Different bounds show
							// both, for example 1 and 3 give "1/3".
							if (data2.rangeMin == data2.rangeMax)
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.RANGE_VALUE].setText(data2.rangeMax.ToString());
							}
							else
							{
								this.dicText[MonsterChangeItemWindow2.TextIndex.RANGE_VALUE].setText(data2.rangeMin + "/" + data2.rangeMax);
							}
							sprite = WeaponMasterData.GetIconSprite(data2.weaponType, data2.imageId);
							sprite2 = WeaponMasterData.GetIconBgSprite(data2);
						}
						// For a type other than 1 or 2, both sprites stay null, so the icon and
						// its background are hidden.
						this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_SP].sprite = sprite;
						if (sprite != null)
						{
							// Util.getTargetSizeSpriteScale gives the uniform scale for the 64
							// icon target. The background below uses 84.
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_SP].transform.localScale = Vector3.one * Util.getTargetSizeSpriteScale(sprite, 64f);
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_SP].gameObject.SetActive(true);
						}
						else
						{
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_SP].gameObject.SetActive(false);
						}
						this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_BG_SP].sprite = sprite2;
						if (sprite2 != null)
						{
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_BG_SP].transform.localScale = Vector3.one * Util.getTargetSizeSpriteScale(sprite2, 84f);
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_BG_SP].gameObject.SetActive(true);
						}
						else
						{
							this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_BG_SP].gameObject.SetActive(false);
						}
						this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.ICON_FRAME_SP].gameObject.SetActive(true);
						this.dicSprite[MonsterChangeItemWindow2.SpriteIndex.TYPE_BG_SP].gameObject.SetActive(true);
						// DETAIL and the stat labels are switched in opposite directions, so only
						// one group shows at a time.
						this.dicText[MonsterChangeItemWindow2.TextIndex.DETAIL].gameObject.SetActive(active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.ATK].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.ATK_VALUE].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.HIT].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.HIT_VALUE].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.CRT].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.CRT_VALUE].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.RANGE].gameObject.SetActive(!active);
						this.dicText[MonsterChangeItemWindow2.TextIndex.RANGE_VALUE].gameObject.SetActive(!active);
					}
					else
					{
						// With a row but a level below needLevel1, no target details are filled in
						// and all labels are hidden.
						this.SetTextActive(false);
					}
				}
				else
				{
					this.SetTextActive(false);
				}
				float num = 0f;
				// The convert button is placed 100 above the back button's position. Both are
				// cancelled when this state is left.
				CommonButton commonButton = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.CHANGE_ITEM, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y + 100f, true);
				MyEventListener.Get(commonButton.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonChangeItem);
				commonButton.Open(num);
				this.buttonList.Add(commonButton);
				num += 0.1f;
				commonButton = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
				// Back from this state returns to START, not to END. See OnButtonBack.
				MyEventListener.Get(commonButton.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonBack);
				commonButton.Open(num);
				this.buttonList.Add(commonButton);
				num += 0.1f;
				if (Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE)
				{
					this.debugButton = CommonButton.CreateObject(base.gameObject, "デバッグ", 170f, DefineData.BACK_BUTTON_POS_2.y, true);
					MyEventListener.Get(this.debugButton.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(this.OnButtonEventDebugAnimetion);
					this.debugButton.Open(0f);
				}
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_CONFIRM)
			{
				this.FadeIn();
				// Update reads the chosen button when this window finishes. The fade started here
				// stays on through the connection and the animation.
				this.selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテム化しますか？\n※所持アイテムは倉庫に送られます", false, true);
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_CONNECT)
			{
				// The request parameters are captured before the unit is deleted below. change_id
				// is -1 when there is no master row.
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("data_id", this.selectUnitData.dataId);
				dictionary.Add("change_id", (this.changeItemMstData == null) ? -1 : this.changeItemMstData.id);
				dictionary.Add("unit_id", this.selectUnitData.unitId.Value);
				dictionary.Add("rare", this.selectUnitData.GetUnitMasterData().rare);
				dictionary.Add("level", this.selectUnitData.level.Value);
				dictionary.Add("get_item_type", this.targetItemType);
				dictionary.Add("get_item_id", this.targetItemId);
				// The local data changes in this order: log the gained item, store the target
				// item, move the unit's equipment to storage, delete the unit, then save. All of
				// this happens before the ConnectObject is created.
				UserLegionData.Get().logAddGetItem(5, this.targetItemType, this.targetItemId, (UnitObject)null);
				UserLegionData.Get().addStorageItem(this.targetItemType, this.targetItemId);
				List<ItemData> equipItem = this.selectUnitData.equipItem;
				for (int i = 0; i < equipItem.Count; i++)
				{
					// Equipment of type 0 is skipped. Type 1 is moved only when its weapon's
					// passFlag is true. Any other type is always moved.
					if (equipItem[i].type != 0)
					{
						if (equipItem[i].type != 1 || WeaponMasterData.Get(equipItem[i].id).passFlag)
						{
							UserLegionData.Get().addStorageItem(equipItem[i]);
						}
					}
				}
				UserLegionData.Get().deleteUnitData(this.selectUnitData);
				UserLegionData.Get().Save(false);
				this.connectObject = ConnectObject.createObject(base.gameObject, 36, null, null, false);
				this.connectObject.dicSendParam = dictionary;
			}
			else if (this.state == MonsterChangeItemWindow2.State.CHANGE_ITEM_ANIME)
			{
				GlobalData.Get().soundManager.playBgm(SoundManager.BGM_CEDRIC_THEATER, false);
				// The animation uses the unit's class, character, name and the chosen target. The
				// BGM set here is switched back when Update sees the animation finish.
				this.animeWindow.SetStart(this.selectUnitData.classId.Value, this.selectUnitData.charaId, this.targetItemType, this.targetItemId, this.selectUnitData.name);
			}
			else if (this.state != MonsterChangeItemWindow2.State.CHANGE_ITEM_MESSAGE)
			{
				if (this.state == MonsterChangeItemWindow2.State.UNIT_DETAIL_INFO)
				{
					// The status view is hidden while the detail window is open, and
					// FinishState(UNIT_DETAIL_INFO) shows it again.
					this.userStatusWindow2.SetViewActive(false);
				}
				else if (this.state == MonsterChangeItemWindow2.State.END)
				{
					// Like CHANGE_ITEM_SELECT, END saves the picker's page and sort order before
					// closing it, so a later START restores them.
					if (this.unitSelectManager != null)
					{
						this.unitSelectPage = this.unitSelectManager.getPage();
						this.unitSelectSortId = this.unitSelectManager.getSortId();
						this.unitSelectManager.close();
						this.unitSelectManager = null;
					}
					for (int i = 0; i < this.buttonList.Count; i++)
					{
						this.buttonList[i].Cancel(0f, false);
					}
					this.buttonList.Clear();
					// Update moves to NONE, which CheckFinished reports as finished, once this 0.3
					// timer expires.
					this.waitTime = WaitTimeObject.startTime(0.3f);
				}
			}
		}
	}

	/// <summary>
	/// Builds one label for each TextIndex, positioned by offsets from itemObj's local position but
	/// parented to the UI panel. Only RARE, ATK, HIT, CRT and RANGE get fixed captions. StartState
	/// fills in the rest.
	/// </summary>
	private void CreateText()
	{
		Vector3 localPosition = this.itemObj.transform.localPosition;
		GameObject gameObject = GlobalData.Get().uiPanel.gameObject;
		NGUILabel nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x - 210f, localPosition.y + 25f, 3);
		nGUILabel.setFontSize(20);
		nGUILabel.setWidth(280);
		nGUILabel.setHeight(26);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.NAME, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x - 260f, localPosition.y - 42f, 5);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(80);
		nGUILabel.setHeight(26);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.TYPE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, "レアリティ", localPosition.x - 200f, localPosition.y - 10f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.RARE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x - 80f, localPosition.y - 10f, 5);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(120);
		nGUILabel.setHeight(26);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.RARE_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x - 200f, localPosition.y - 30f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.USE_NUM, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x - 80f, localPosition.y - 30f, 5);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(100);
		nGUILabel.setHeight(26);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.USE_NUM_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x + 4f, localPosition.y - 3f, 0);
		nGUILabel.setFontSize(18);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(250);
		nGUILabel.setHeight(40);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.DETAIL, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, "攻撃", localPosition.x + 0f, localPosition.y - 8f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.ATK, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x + 115f, localPosition.y - 8f, 4);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.ATK_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, "命中", localPosition.x + 0f, localPosition.y - 34f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.HIT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x + 115f, localPosition.y - 34f, 4);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.HIT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, "会心", localPosition.x + 135f, localPosition.y - 8f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.CRT, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x + 240f, localPosition.y - 8f, 4);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.CRT_VALUE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, "射程", localPosition.x + 135f, localPosition.y - 34f, 3);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.RANGE, nGUILabel);
		nGUILabel = NGUILabel.CreateObject(gameObject, string.Empty, localPosition.x + 240f, localPosition.y - 34f, 4);
		nGUILabel.setFontSize(16);
		nGUILabel.setFontColor(Color.white);
		nGUILabel.setEffectOutline(Color.black);
		nGUILabel.setWidth(64);
		nGUILabel.setHeight(20);
		this.dicText.Add(MonsterChangeItemWindow2.TextIndex.RANGE_VALUE, nGUILabel);
	}

	/// <summary>
	/// Shows or hides every label in dicText, whatever the target type. StartState then hides the
	/// group that does not apply.
	/// </summary>
	private void SetTextActive(bool active)
	{
		foreach (NGUILabel current in this.dicText.Values)
		{
			current.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Picks the highest tier the unit's level reaches. With needLevel1 10, needLevel2 20 and
	/// needLevel3 30, level 25 gives tier 2 and level 30 gives tier 3. Below needLevel1, or with no
	/// row, the previous target is left unchanged.
	/// </summary>
	private void SetTargetItem()
	{
		if (this.changeItemMstData != null && this.selectUnitData.level.Value >= this.changeItemMstData.needLevel1)
		{
			if (this.selectUnitData.level.Value >= this.changeItemMstData.needLevel3)
			{
				this.targetItemType = this.changeItemMstData.itemType3;
				this.targetItemId = this.changeItemMstData.itemId3;
			}
			else if (this.selectUnitData.level.Value >= this.changeItemMstData.needLevel2)
			{
				this.targetItemType = this.changeItemMstData.itemType2;
				this.targetItemId = this.changeItemMstData.itemId2;
			}
			else
			{
				this.targetItemType = this.changeItemMstData.itemType1;
				this.targetItemId = this.changeItemMstData.itemId1;
			}
		}
	}

	/// <summary>
	/// touchArea is turned on at once, so input is blocked from the start of the fade.
	/// </summary>
	private void FadeIn()
	{
		this.touchArea.SetActive(true);
		MyTween myTween = MyTween.Add(this.nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
		myTween.FadeUIWidget(0.7f, null);
	}

	/// <summary>
	/// touchArea is turned off only in the tween's OnFinish, so input stays blocked until the fade
	/// has finished.
	/// </summary>
	private void FadeOut()
	{
		MyTween myTween = MyTween.Add(this.nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
		myTween.FadeUIWidget(0f, null);
		myTween.OnFinish += delegate
		{
			this.touchArea.SetActive(false);
		};
	}

	/// <summary>
	/// This starts the flow from the outside. Init must already have run.
	/// </summary>
	public void SetStateStart()
	{
		this.SetState(MonsterChangeItemWindow2.State.START);
	}

	public void SetStateEnd()
	{
		this.SetState(MonsterChangeItemWindow2.State.END);
	}

	/// <summary>
	/// This is true both before SetStateStart is called and after END's wait has expired.
	/// </summary>
	public bool CheckFinished()
	{
		return this.state == MonsterChangeItemWindow2.State.NONE;
	}

	/// <summary>
	/// From CHANGE_ITEM_SELECT this goes back to the unit list. From any other state, such as WAIT,
	/// it ends the window.
	/// </summary>
	private void OnButtonBack(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0f, 0f, 1f, 0f, 0);
		}
		MonsterChangeItemWindow2.State state = this.state;
		if (state != MonsterChangeItemWindow2.State.CHANGE_ITEM_SELECT)
		{
			this.SetState(MonsterChangeItemWindow2.State.END);
		}
		else
		{
			this.SetState(MonsterChangeItemWindow2.State.START);
		}
	}

	private void OnButtonChangeItem(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
		}
		this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_CONFIRM);
	}

	/// <summary>
	/// Plays the animation for the current target without connecting to the server or changing any
	/// data.
	/// </summary>
	private void OnButtonEventDebugAnimetion(GameObject go)
	{
		this.FadeIn();
		this.SetState(MonsterChangeItemWindow2.State.CHANGE_ITEM_ANIME);
	}

	/// <summary>
	/// Registered on the item panel in Init. Type 2 opens the item detail window and type 1 the
	/// weapon detail window, and any other type does nothing. touchArea blocks input until the
	/// detail window finishes.
	/// </summary>
	private void OnButtonDetailItem(GameObject go)
	{
		if (this.targetItemType == 2)
		{
			this.touchArea.SetActive(true);
			ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject(true, false);
			itemDetailWindow.SetData(this.targetItemId, -1);
			itemDetailWindow.SetStart();
			itemDetailWindow.onFinish += delegate
			{
				this.touchArea.SetActive(false);
			};
		}
		else if (this.targetItemType == 1)
		{
			this.touchArea.SetActive(true);
			WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true, false);
			weaponDetailWindow.SetData(this.targetItemId, -1);
			weaponDetailWindow.SetStart();
			weaponDetailWindow.onFinish += delegate
			{
				this.touchArea.SetActive(false);
			};
		}
	}
}

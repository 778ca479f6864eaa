/*
 * Runs a weapon repair window as a state machine. Open enters OPEN, Update polls dialogs, the unit
 * selector and the server connection each frame, and SetState runs FinishState for the old state
 * before StartState builds the new one. The user picks a unit or the storage, then a weapon from a
 * list of five rows per page that can be paged with buttons or by dragging. Picking a weapon opens
 * repairExecWindow, whose callbacks return here to repair with silver or with gold, which can lead
 * into a gold purchase flow. A bulk path totals every damaged weapon on units and in storage, asks
 * for confirmation and sends them all in one request. isFinshed becomes true once CLOSE has waited
 * and the state returns to NON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponClaftRepairListWindow : MonoBehaviour, WeaponClaftRepairListContainer2.EventListner, WeaponRepairExecWindow.EventListner
{
	#region 定数

	/// <summary>
	/// Screen states. Update, FinishState and StartState each branch on these, so a new state
	/// usually needs a case in all three. DELAY only holds input while SetStateDelay waits.
	/// </summary>
	private enum State
	{
		NON,
		OPEN,
		SELECT_UNIT,
		SELECT_WEAPON,
		DIALOG_NO_WEAPON_1,
		DIALOG_NO_WEAPON_2,
		SHORT_GOLD_SELECT,
		CONFIRM_USED_GOLD,
		BUY_GOLD,
		DIALOG_ALL_REPAIR_CONFIRM,
		DIALOG_ALL_REPAIR_NOT_MONEY,
		DIALOG_ALL_REPAIR_CONNECT,
		DIALOG_ALL_REPAIR_MESSAGE,
		DIALOG_CONFIRM,
		DIALOG_CONNECT,
		DIALOG_CONNECT_ERROR,
		DIALOG_MESSAGE,
		CLOSE,
		DELAY,
	}

	/// <summary>
	/// Rows per page. SetList always creates this many containers, and the paging code indexes
	/// containerList from 0 to this value minus one.
	/// </summary>
	private const int PAGE_ITEM_MAX = 5;

	private const string SELECT_UNIT_MESSAGE = "ユニットを選択してください";
	private const string SELECT_WEAPON_MESSAGE = "修理する武器を選択してください";

	/// <summary>
	/// Horizontal distance a list slides off screen when a drag flips the page. It is also the
	/// position the list jumps to on the opposite side before sliding back to 0.
	/// </summary>
	private const int OUT_POS_X = 700;

	#endregion

	public GameObject touchArea;
	public UI2DSprite nguiFade;
	public UserStatusWindow2 userStatusWindow2;
	public WeaponRepairExecWindow repairExecWindow;

	private GameObject pageObject;
	private GameObject pageButtonLeft = null;
	private GameObject pageButtonRight = null;
	private GameObject pageButtonLeftEffect = null;
	private GameObject pageButtonRightEffect = null;
	private GameObject textLabelRoot = null;

	/// <summary>
	/// Current state. SetStateDelay sets it to DELAY while it waits, so Update matches no branch
	/// and does nothing during that time.
	/// </summary>
	private State		state;
	/// <summary>
	/// Timer shared by OPEN and CLOSE, each of which starts a 0.2 second wait that Update polls.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// Buttons created by the current SELECT_UNIT or SELECT_WEAPON state. FinishState cancels and
	/// clears them on leaving either state.
	/// </summary>
	private List<CommonButton>	buttonList = new List<CommonButton>();
	private UnitSelectManager	unitSelectManager;
	private SelectWindow		selectWindow;
	private MessageWindow		messageWindow;
	private ConnectObject		connectObject;
	
	private GameObject listObj;
	/// <summary>
	/// Unit whose equipped weapons are listed. It is null when the storage was chosen instead, and
	/// later steps use that null to pick the storage list and send data_id -1.
	/// </summary>
	private UnitData selectUnitData;
	private WeaponDetailWindow weapoDetailWindow;

	/// <summary>
	/// Weapons from the current source that can still be repaired, filled by SetList. Page p shows
	/// entries p*5 to p*5+4.
	/// </summary>
	private List<WeaponClaftRepairData.Data> repairList = new List<WeaponClaftRepairData.Data>();
	private WeaponClaftRepairData.Data selectWeaponData;
	/// <summary>
	/// The five row views for the current page. They are reused by the page handlers and destroyed
	/// when SELECT_WEAPON ends.
	/// </summary>
	private List<WeaponClaftRepairListContainer2>	containerList = new List<WeaponClaftRepairListContainer2>();
	private NGUIInfoTextObject nguiInfoTextObject;
	
	/// <summary>
	/// Zero-based current page; pageMax is at least 1, so the modulo in the page handlers never
	/// divides by zero.
	/// </summary>
	private int page = 0;
	private int pageMax = 1;
	private NGUILabel pageLabelTitle, pageLabelNum;

	/// <summary>
	/// Set by OnEventRepaierExec. When true, DIALOG_CONNECT charges no silver and sends
	/// used_gold_flg 1.
	/// </summary>
	private bool useGoldFlg = false;
	private JemBuyListWindow jemBuyListWindow;
	private GameObject bgCollider;

	/// <summary>
	/// True while a list drag is in progress. It is set by a container drag start or a click on the
	/// background collider, and cleared in OnEventContainerRelease.
	/// </summary>
	private bool dragFlg = false;

	/// <summary>
	/// Silver total and weapon count for the bulk repair, computed when DIALOG_ALL_REPAIR_CONFIRM
	/// starts. They are read by its confirmation and by the connect step that pays the total.
	/// </summary>
	private int allRepairMoney = 0;
	private int allRepairWeapon = 0;

	/// <summary>
	/// Size given to a dragged container's collider in OnEventContainerDragStart.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700.0f, 740.0f);
	
	/**
	 * 初期化.
	 * シーン中でオブジェクト化された時に一度実行される
	 */
	private void Start()
	{
		// textLabelRoot sits on the shared UI panel and is moved together with listObj while
		// dragging, so it starts at the origin to line up with the list.
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		textLabelRoot.transform.localPosition = Vector3.zero;

		listObj = transform.FindChild("List").gameObject;
		pageObject = transform.FindChild("Page").gameObject;
		pageButtonLeft = pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight = pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		bgCollider = listObj.transform.FindChild("BgCollider").gameObject;
		// The background collider turns touches and drags on empty parts of the list into the same
		// drag handling that containers use. SetList enables it and leaving SELECT_WEAPON disables
		// it.
		MyEventListener.Get(bgCollider).onClick = OnEventClickCollider;
		MyEventListener.Get(bgCollider).onDrag = OnEventDragCollider;
		MyEventListener.Get(bgCollider).onHover = OnEventHoverCollider;
		MyEventListener.Get(bgCollider).onUp = OnEventUpCollider;
		
		MyEventListener.Get(pageButtonLeft).onUp = OnButtonPageLeft;
		MyEventListener.Get(pageButtonRight).onUp = OnButtonPageRight;
		
		Vector3 pos = pageObject.transform.localPosition;
		// Page title and counter labels are placed relative to the page object and start hidden.
		// SetList shows them, and leaving SELECT_WEAPON or entering CLOSE hides them.
		pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", pos.x - 38.0f, pos.y - 4.0f, 5);
		pageLabelTitle.setFontSize(22);
		pageLabelTitle.setWidth(200);
		pageLabelTitle.setHeight(26);
		pageLabelTitle.setFontColor(1);
		pageLabelTitle.setEffectOutline(Color.black);
		pageLabelTitle.gameObject.SetActive(false);

		pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", pos.x + 78.0f, pos.y - 4.0f, 5);
		pageLabelNum.setFontSize(22);
		pageLabelNum.setWidth(70);
		pageLabelNum.setHeight(26);
		pageLabelNum.setFontColor(1);
		pageLabelNum.setEffectOutline(Color.black);
		pageLabelNum.gameObject.SetActive(false);
		
		// Registers this window as the listener for repairExecWindow, which reports back through
		// OnEventRepaierExec and OnEventRepaierClose.
		repairExecWindow.Init(this);
	}
	
	/**
	 * 更新
	 * 毎フレーム実行される
	 */
	private void Update()
	{
		// The first chain handles OPEN and SELECT_UNIT. The chain from SELECT_WEAPON down is a
		// separate if, so a state set here is checked again by the second chain in the same frame.
		if (state == State.OPEN)
		{
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.SELECT_UNIT);
			}
		}
		else if (state == State.SELECT_UNIT)
		{
			// 選択中
			if (unitSelectManager.getIconCounter() == 0)
			{
				// With no selectable icons, StartState showed a no-weapon message, and closing it
				// closes the window.
				if (messageWindow.checkFinish() == true)
				{
					SetState(State.CLOSE);
				}
			}
			else
			{
				if (unitSelectManager.getSelectUnit() != null)
				{
					selectUnitData = unitSelectManager.getSelectUnit().getUnitData();
					SetState(State.SELECT_WEAPON);
				}
				// This check runs even if a unit was just picked. If both are true in the same
				// frame, SELECT_WEAPON is entered a second time with the storage as source.
				if (unitSelectManager.getSelectStorageFlag())
				{
					selectUnitData = null;
					SetState(State.SELECT_WEAPON);
				}
			}
		}
		
		if (state == State.SELECT_WEAPON)
		{
			// 選択中
		}
		else if (state == State.DIALOG_NO_WEAPON_1 || state == State.DIALOG_NO_WEAPON_2)
		{
			if(messageWindow.checkFinish() == true)
			{
				SetState(State.SELECT_UNIT);
			}
		}
		else if (state == State.SHORT_GOLD_SELECT)
		{
			// Button 0 opens the gold purchase and button 1 cancels back to the weapon list. Any
			// other value leaves the state unchanged, so the check runs again next frame.
			switch(selectWindow.getSelectButton())
			{
			case 0:
				SetState(State.BUY_GOLD);
				break;
			case 1:
				FadeOut();
				SetState(State.SELECT_WEAPON);
				break;
			}
		}
		else if (state == State.CONFIRM_USED_GOLD)
		{
			switch(selectWindow.getSelectButton())
			{
			case 0:
				// Even after confirming the gold repair, the player may hold no gold. In that case
				// the purchase prompt opens after a 0.3 second pause instead of the server call.
				if (UserLegionData.Get().getChargeMoneyHand() == 0)
				{
					// 購入しなければいけない
					StartCoroutine(SetStateDelay(State.SHORT_GOLD_SELECT, 0.3f));
				}
				else
				{
					SetState(State.DIALOG_CONNECT);
				}
				break;
			case 1:
				FadeOut();
				SetState(State.SELECT_WEAPON);
				break;
			}
		}
		else if (state == State.BUY_GOLD)
		{
			// After the purchase window ends, the held gold decides the next step: with some gold
			// the player is asked to confirm again, with none the purchase prompt returns.
			if (jemBuyListWindow.isFinished() == true)
			{
				if (UserLegionData.Get().getChargeMoneyHand() > 0)
				{
					SetState(State.CONFIRM_USED_GOLD);
				}
				else
				{
					SetState(State.SHORT_GOLD_SELECT);
				}
			}
		}
		else if (state == State.DIALOG_ALL_REPAIR_CONFIRM)
		{
			if (selectWindow.checkFinish() == true)
			{
				if (selectWindow.getSelectButton() == 0)
				{
					// The player needs at least the silver total computed on entry. For example, a
					// total of 120 with 100 on hand leads to the not-enough-money message.
					if (allRepairMoney <= UserLegionData.Get().getMoneyHand())
					{
						SetState(State.DIALOG_ALL_REPAIR_CONNECT);
					}
					else {
						SetState(State.DIALOG_ALL_REPAIR_NOT_MONEY);
					}
				}
				else {
					SetState(State.SELECT_UNIT);
				}
			}
		}
		else if(state == State.DIALOG_ALL_REPAIR_NOT_MONEY)
		{
			if(messageWindow.checkFinish() == true)
			{
				SetState(State.SELECT_UNIT);
			}
		}
		else if(state == State.DIALOG_CONNECT || state == State.DIALOG_ALL_REPAIR_CONNECT)
		{
			// サーバ通信中
			if(connectObject.checkFinish() == true)
			{
				// 通信終了
				if(connectObject.getConnectResult() == 0)
				{
					// 成功
					if(connectObject.getResultState() == 1)
					{
						if (GlobalData.Get().soundManager != null)
						{
							GlobalData.Get().soundManager.playSe(SoundManager.SE_GUARD);
						}
						// After a single repair, the message leads back to the weapon list. After
						// a bulk repair, it leads to CLOSE.
						messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "武器を修理しました", 180);
						userStatusWindow2.UpdateText();
						if (state == State.DIALOG_CONNECT)
						{
							SetState(State.DIALOG_MESSAGE);
						}
						else {
							SetState(State.DIALOG_ALL_REPAIR_MESSAGE);
						}
					}
					else {
						FadeOut();
						SetState(State.SELECT_UNIT);
					}
				}
				else {
						FadeOut();
						SetState(State.SELECT_UNIT);
				}
			}
		}
		else if (state == State.DIALOG_ALL_REPAIR_MESSAGE)
		{
			if(messageWindow.checkFinish() == true)
			{
				SetState(State.CLOSE);
			}
		}
		else if (state == State.DIALOG_MESSAGE)
		{
			if(messageWindow.checkFinish() == true)
			{
				SetState(State.SELECT_WEAPON);
			}
		}
		else if(state == State.CLOSE)
		{
			// CLOSE waits 0.2 seconds before NON, which is the value isFinshed checks for.
			if(waitTime.checkWaitTime() == true)
			{
				SetState(State.NON);
			}
		}
	}
	
	/**
	 * ステート変更
	 */
	private void SetState(State nextState)
	{
		// FinishState still sees the old state here, so it can tear down what that state created
		// before StartState builds the next one.
		FinishState(nextState);
		
		state = nextState;
		
		StartState();
	}
	/// <summary>
	/// Coroutine variant: the old state is finished at once, and the state is DELAY for startDelay
	/// seconds so Update stops polling the dialogs. Only then does the target state start.
	/// </summary>
	private IEnumerator SetStateDelay(State nextState, float startDelay)
	{
		FinishState(nextState);

		state = State.DELAY;
		yield return new WaitForSeconds(startDelay);

		state = nextState;

		StartState();
	}
	private void FinishState(State nextState)
	{
		// Empty branches mark states that need no cleanup. Their windows are read through
		// checkFinish or getSelectButton and are not closed here.
		if (state == State.OPEN)
		{
		}
		else if (state == State.SELECT_UNIT)
		{
			// Leaving unit selection closes the selector and the info text, and cancels the back
			// and bulk repair buttons immediately with a zero delay.
			if(unitSelectManager != null)
			{
				unitSelectManager.close();
			}
			if (nguiInfoTextObject != null)
			{
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
			
			for(int i=0;i<buttonList.Count;i++)
			{
				// 即破棄させる
				buttonList[i].Cancel(0, false);
			}
			buttonList.Clear();
		}
		
		if (state == State.SELECT_WEAPON)
		{
			for (int i = 0; i < buttonList.Count; i++)
			{
				// 即破棄させる
				buttonList[i].Cancel(0, false);
			}
			buttonList.Clear();
			
			if (nguiInfoTextObject != null)
			{
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
			
			// The containers are finalised and destroyed. The next SELECT_WEAPON builds new ones
			// in SetList.
			if (containerList.Count > 0)
			{
				for (int i=0; i<containerList.Count; i++)
				{
					WeaponClaftRepairListContainer2	container = containerList[i];
					container.Final();
					Destroy(container.gameObject);
				}
				pageObject.SetActive(false);

				containerList.Clear();
			}
			bgCollider.collider2D.enabled = false;
			pageLabelTitle.gameObject.SetActive(false);
			pageLabelNum.gameObject.SetActive(false);
		}
		else if (state == State.DIALOG_NO_WEAPON_1)
		{
			FadeOut();
		}
		else if (state == State.DIALOG_NO_WEAPON_2)
		{
			FadeOut();
		}
		else if (state == State.SHORT_GOLD_SELECT)
		{
		}
		else if (state == State.CONFIRM_USED_GOLD)
		{
		}
		else if (state == State.BUY_GOLD)
		{
		}
		else if (state == State.DIALOG_ALL_REPAIR_CONFIRM)
		{
		}
		else if (state == State.DIALOG_ALL_REPAIR_NOT_MONEY)
		{
		}
		else if (state == State.DIALOG_ALL_REPAIR_CONNECT)
		{
		}
		else if (state == State.DIALOG_ALL_REPAIR_MESSAGE)
		{
		}
		else if (state == State.DIALOG_CONNECT)
		{
			// Only the single-repair connection reference is dropped here;
			// DIALOG_ALL_REPAIR_CONNECT leaves connectObject set.
			connectObject = null;
		}
		else if (state == State.DIALOG_MESSAGE)
		{
			// DIALOG_MESSAGE follows a successful single repair. The fade that the weapon
			// selection started is undone here before the list is rebuilt.
			if (weapoDetailWindow != null)
			{
				weapoDetailWindow.SetEnd();
				weapoDetailWindow = null;
			}
			FadeOut();
		}
		else if (state == State.CLOSE)
		{
		}
	}
	
	private void StartState()
	{
		if (state == State.OPEN)
		{
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == State.SELECT_UNIT)
		{
			CommonButton button;
			
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject(base.gameObject, SELECT_UNIT_MESSAGE);
			
			// The repair flag from the legion data is passed to the unit selector, and the icon
			// count it reports decides whether the no-weapon message is shown.
			bool useWeaponRepair = UserLegionData.Get().checkWeaponRepair();
			
			unitSelectManager = UnitSelectManager.CreateObject(base.gameObject, 0.0f, 0.0f, useWeaponRepair, false, 7, 0);
			
			float delay = 0.0f;
			// 戻る
			button = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get (button.buttonSp.gameObject).onUp = OnButtonBack;
			
			button.Open(delay);
			buttonList.Add(button);
			// 一括修理
			button = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.ALL_REPAIR, -DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get (button.buttonSp.gameObject).onUp = OnButtonAllRepair;
			
			button.Open(delay);
			buttonList.Add(button);
			
			// 対象がなければダイアログ
			if (unitSelectManager.getIconCounter() == 0)
			{
				messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "修理可能な武器がありません。", MessageWindow.getHeight(1));
			}
		}
		
		// The list source is the selected unit's equipment, or the storage when selectUnitData is
		// null. An empty filtered result moves straight to the matching no-weapon dialog.
		if (state == State.SELECT_WEAPON)
		{
			nguiInfoTextObject = NGUIInfoTextObject.CreateObject(base.gameObject, SELECT_WEAPON_MESSAGE);
			
			int cnt = 0;
			
			if (selectUnitData != null)
			{
				cnt = SetList(selectUnitData.equipItem);
				if (cnt == 0)
				{
					SetState(State.DIALOG_NO_WEAPON_1);
				}
			}
			else
			{
				cnt = SetList(UserLegionData.Get().getStorageItemList());
				if (cnt == 0)
				{
					SetState(State.DIALOG_NO_WEAPON_2);
				}
			}
			
			CommonButton button;
			
			float delay = 0.0f;
			// 戻る
			button = CommonButton.CreateObject(base.gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get (button.buttonSp.gameObject).onUp = OnButtonBack;
			
			button.Open(delay);
			buttonList.Add(button);
		}
		else if (state == State.DIALOG_NO_WEAPON_1)
		{
			FadeIn();
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "修理可能な武器がありません。", MessageWindow.getHeight(1));
		}
		else if (state == State.DIALOG_NO_WEAPON_2)
		{
			FadeIn();
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫に修理可能な武器がありません。", MessageWindow.getHeight(1));
		}
		else if (state == State.SHORT_GOLD_SELECT)
		{
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "金塊が不足しています。\n購入しますか？", SelectWindow.getHeight(2));
		}
		else if (state == State.CONFIRM_USED_GOLD)
		{
			// Offers one gold piece in place of the missing silver and shows how many pieces the
			// player holds.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "銀貨が不足しています。\n銀貨の代わりに金塊１個で修理しますか？\n" + UserLegionData.getChargeMoneyText(1)+ "（所持数\u3000" + UserLegionData.Get().getChargeMoneyHand() + "個）", SelectWindow.getHeight(3));
		}
		else if (state == State.BUY_GOLD)
		{
			jemBuyListWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, userStatusWindow2);
			jemBuyListWindow.SetStart();
		}
		else if (state == State.DIALOG_ALL_REPAIR_CONFIRM)
		{
			// Counts every type 1 item on units and in storage whose maximum use count is 0 or
			// more and whose current count is below it. The cost is repair times the missing uses;
			// for example, repair 10, maximum 30 and current 25 gives 5 uses and 50 silver.
			allRepairMoney = 0;
			allRepairWeapon = 0;
			
			List<UnitData>	dataList = UserLegionData.Get().getUnitList();

			// ユニット装備中の武器
			for (int i = 0; i < dataList.Count; i++)
			{
				if (dataList[i].equipItem != null)
				{
					for (int j = 0; j < dataList[i].equipItem.Count; j++)
					{
						if (dataList[i].equipItem[j].type == 1)
						{
							WeaponMasterData.Data weaponData = WeaponMasterData.Get(dataList[i].equipItem[j].id);
							
							if (weaponData.maxUseCounter >= 0 && dataList[i].equipItem[j].number < weaponData.maxUseCounter)
							{
								allRepairWeapon++;

								allRepairMoney += weaponData.repair * (weaponData.maxUseCounter - dataList[i].equipItem[j].number);
							}
						}
					}
				}
			}
			
			// 倉庫の武器
			List<ItemData> weaponList = UserLegionData.Get().getStorageItemList();
			for (int i = 0; i < weaponList.Count; i++)
			{
				if (weaponList[i].type == 1)
				{
					WeaponMasterData.Data weaponData = WeaponMasterData.Get(weaponList[i].id);
					
					if (weaponData.maxUseCounter >= 0 && weaponList[i].number < weaponData.maxUseCounter)
					{
						allRepairWeapon++;

						allRepairMoney += weaponData.repair * (weaponData.maxUseCounter - weaponList[i].number);
					}
				}
			}
			
			// The confirmation shows the computed count and silver total. Update compares that
			// total with the silver on hand when the player answers.
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "武器 " + allRepairWeapon + "個を\n" + UserLegionData.getMoneyText(allRepairMoney) + "で\n一括修理しますか？"
			                                         , SelectWindow.getHeight(3));
		}
		else if (state == State.DIALOG_ALL_REPAIR_NOT_MONEY)
		{
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "銀貨が不足しています。", MessageWindow.getHeight(1));
		}
		else if (state == State.DIALOG_ALL_REPAIR_CONNECT)
		{
			// 先に金を支払う
			UserLegionData.Get().payMoneyHand(allRepairMoney);
			// Each repaired weapon becomes one entry in repairDic under consecutive keys from 0,
			// in the order units then storage.
			int index = 0;
			Dictionary<int, object> repairDic = new Dictionary<int, object>();
			
			List<UnitData>	dataList = UserLegionData.Get().getUnitList();

			// ユニット装備中の武器
			for (int i = 0; i < dataList.Count; i++)
			{
				if (dataList[i].equipItem != null)
				{
					for (int j = 0; j < dataList[i].equipItem.Count; j++)
					{
						if (dataList[i].equipItem[j].type == 1)
						{
							WeaponMasterData.Data weaponData = WeaponMasterData.Get(dataList[i].equipItem[j].id);
							
							if (weaponData.maxUseCounter >= 0 && dataList[i].equipItem[j].number < weaponData.maxUseCounter)
							{
								int _repairCnt = weaponData.maxUseCounter - dataList[i].equipItem[j].number;
								int _repairPay = weaponData.repair * _repairCnt;
								Dictionary<string, object> _dic = new Dictionary<string, object>();
								_dic.Add("data_id", dataList[i].dataId);	// ユニットのDataID
								_dic.Add("slot", j);						// 装備中のスロットID
								_dic.Add("weapon_id", weaponData.id);		// 武器ID
								_dic.Add("repair_cnt", _repairCnt);			// 修理する回数
								_dic.Add("repair_pay", _repairPay);			// 修理にかかる料金
								_dic.Add("used_gold_flg", 0);				// 銀貨の代わりに金塊を使うフラグ
								repairDic.Add(index, _dic);
								index++;

								// The local use count is set to the maximum right after its entry
								// is recorded.
								dataList[i].equipItem[j].number = weaponData.maxUseCounter;
							}
						}
					}
				}
			}
			
			// 倉庫の武器
			List<ItemData> weaponList = UserLegionData.Get().getStorageItemList();
			for (int i = 0; i < weaponList.Count; i++)
			{
				if (weaponList[i].type == 1)
				{
					WeaponMasterData.Data weaponData = WeaponMasterData.Get(weaponList[i].id);
					
					if (weaponData.maxUseCounter >= 0 && weaponList[i].number < weaponData.maxUseCounter)
					{
						int _repairCnt = weaponData.maxUseCounter - weaponList[i].number;
						int _repairPay = weaponData.repair * _repairCnt;
						Dictionary<string, object> _dic = new Dictionary<string, object>();
						// Storage weapons are sent with data_id -1, and their slot is the index in
						// the storage item list.
						_dic.Add("data_id", -1);	// ユニットのDataID
						_dic.Add("slot", i);		// 装備中のスロットID
						_dic.Add("weapon_id", weaponData.id);		// 武器ID
						_dic.Add("repair_cnt", _repairCnt);			// 修理する回数
						_dic.Add("repair_pay", _repairPay);			// 修理にかかる料金
						_dic.Add("used_gold_flg", 0);				// 銀貨の代わりに金塊を使うフラグ
						repairDic.Add(index, _dic);
						index++;

						weaponList[i].number = weaponData.maxUseCounter;
					}
				}
			}
			
			// The local changes are saved before the ConnectObject is created. The request carries
			// the list under weapon_repair_list.
			UserLegionData.Get().Save(false);
			
			connectObject = ConnectObject.createObject(base.gameObject, (int)CommonButton.ButtonTextType.BACK);
			
			Dictionary<string, object> param = new Dictionary<string, object>();
			
			param.Add("weapon_repair_list", repairDic);
			
			connectObject.dicSendParam = param;
		}
		else if (state == State.DIALOG_ALL_REPAIR_MESSAGE)
		{
		}
		else if (state == State.DIALOG_CONNECT)
		{
			// サーバーへ通信.修理実行
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(selectWeaponData.weaponId);
			
			// 回復量を計算
			int _repairCnt = weaponData.maxUseCounter - selectWeaponData.usedNum;
			int money = 0;
			if (useGoldFlg == false)
			{
				// 銀貨使用
				money = weaponData.repair * _repairCnt;
				UserLegionData.Get().payMoneyHand(money);
			}
			else
			{
				// 金塊を使ってしまっているため修理費はすべて金塊でまかなう
			}
			
			// 武器の残量を変更
			int usedNum = weaponData.maxUseCounter >= 0 ? weaponData.maxUseCounter : 0;
			// equipIndex addresses the unit's equipment slot when a unit is selected, and the
			// storage list index otherwise.
			if (selectUnitData != null)
			{
				selectUnitData.equipItem[selectWeaponData.equipIndex].number = usedNum;
			}
			else
			{
				List<ItemData>	dataList = UserLegionData.Get().getStorageItemList();
				dataList[selectWeaponData.equipIndex].number = usedNum;
			}
			
			// ローカルデータを補正
			selectWeaponData.usedNum = usedNum;

			UserLegionData.Get().Save(false);
			
			// サーバー通信---ここから
			connectObject = ConnectObject.createObject(base.gameObject, (int)CommonButton.ButtonTextType.BACK);
				
			Dictionary<string, object> param = new Dictionary<string, object>();
			
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("data_id", (selectUnitData != null ? selectUnitData.dataId : -1));		// ユニットのDataID
			dic.Add("slot", selectWeaponData.equipIndex);				// 装備中のスロットID
			dic.Add("weapon_id", selectWeaponData.weaponId);			// 武器ID
			dic.Add("repair_cnt", _repairCnt);							// 修理する回数
			dic.Add("repair_pay", money);								// 修理にかかる料金
			dic.Add("used_gold_flg", (useGoldFlg ? 1 : 0));				// 銀貨の代わりに金塊を使うフラグ
			// A single repair is sent in the same weapon_repair_list shape as the bulk one, with
			// one entry under key 0.
			Dictionary<int, object> repairDic = new Dictionary<int, object>();
			repairDic.Add(0, dic);
			
			param.Add("weapon_repair_list", repairDic);
			
			connectObject.dicSendParam = param;
			// サーバー通信---ここまで
		}
		else if (state == State.DIALOG_MESSAGE)
		{
		}
		else if (state == State.CLOSE)
		{
			pageLabelTitle.gameObject.SetActive(false);
			pageLabelNum.gameObject.SetActive(false);
			// Starts the 0.2 second wait that Update polls before switching to NON.
			waitTime = WaitTimeObject.startTime(0.2f);
		}
	}

	private void FadeIn()
	{
		// Activates the touch area and fades the overlay widget to 0.7 over 0.3 seconds. It is
		// paired with FadeOut, which reverses both.
		touchArea.SetActive(true);
		MyTween mt = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		mt.FadeUIWidget(0.7f);
	}

	private void FadeOut()
	{
		MyTween mt = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		mt.FadeUIWidget(0.0f);
		// The touch area is turned off only when the fade finishes, not when it starts.
		mt.OnFinish += delegate
		{
			touchArea.SetActive(false);
		};
	}

	/**
	 * 表示データを更新
	 */
	public void SetRefresh()
	{
		// Asks every current row to redraw itself; with no list built, containerList is empty and
		// nothing happens.
		foreach (WeaponClaftRepairListContainer2 container in containerList)
		{
			container.SetRefresh();
		}
	}

	/**
	 * コンテナデータをセット
	 */
	private int SetList(List<ItemData> list)
	{
		// Resets to the first page and keeps only weapons with a positive maximum and used count
		// below it. The factory list may therefore be longer than the returned count.
		page = 0;
		repairList.Clear();
		List<WeaponClaftRepairData.Data> allList = WeaponClaftRepairData.Get().CreateList(list);
		foreach (WeaponClaftRepairData.Data data in allList)
		{
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(data.weaponId);
			if (data.usedNum < weaponData.maxUseCounter && weaponData.maxUseCounter > 0)
			{
				repairList.Add(data);
			}
		}

		pageMax = 1;
		pageObject.SetActive(true);
		pageLabelTitle.gameObject.SetActive(true);
		pageLabelNum.gameObject.SetActive(true);
		// Pages round up; for example, 12 repairable weapons give ceil(12/5) = 3 pages. Five or
		// fewer, including none, give 1 page.
		if (repairList.Count > PAGE_ITEM_MAX)
		{
			pageMax = Mathf.CeilToInt(repairList.Count/(float)PAGE_ITEM_MAX);
		}
		else
		{
			pageMax = 1;
		}
		pageLabelNum.setText((page+1) + "/" + pageMax);

		bgCollider.collider2D.enabled = true;
		// Always creates five containers and passes null data for slots past the end of
		// repairList. The page handlers can then fill every index without resizing.
		for (int i=0; i<PAGE_ITEM_MAX; i++)
		{
			WeaponClaftRepairData.Data data = null;
			int index = page * PAGE_ITEM_MAX + i;
			if (index < repairList.Count)
			{
				data = repairList[index];
			}
			WeaponClaftRepairListContainer2	container = WeaponClaftRepairListContainer2.CreateObject(this, listObj, data, i);

			containerList.Add(container);
		}

		// Returns the filtered count, which StartState uses to decide on the no-weapon dialogs.
		return repairList.Count;
	}
	
	/**
	 * ウィンドウを開く
	 */
	public void Open()
	{
		SetState(State.OPEN);
	}

	/**
	 * 処理が完了したかどうか
	 */
	public bool isFinshed()
	{
		bool flag = (state == State.NON);
		
		return flag;
	}
	
	/**
	 * 修理対象を選択
	 */
	public void OnEventSelectContainer(WeaponClaftRepairData.Data weaponData)
	{
		// Stores the selection, which DIALOG_CONNECT later reads, and opens the repair window over
		// the faded overlay with the weapon's master data and used count.
		selectWeaponData = weaponData;

		FadeIn();

		repairExecWindow.SetData(WeaponMasterData.Get(selectWeaponData.weaponId), selectWeaponData.usedNum);
		repairExecWindow.Open();
	}
	/// <summary>
	/// The detail-open event does exactly what a row selection does.
	/// </summary>
	public void OnEventWeaponDetailOpen(WeaponClaftRepairData.Data weaponData)
	{
		selectWeaponData = weaponData;

		FadeIn();

		repairExecWindow.SetData(WeaponMasterData.Get(selectWeaponData.weaponId), selectWeaponData.usedNum);
		repairExecWindow.Open();
	}

	/**
	 * リストのドラッグ開始
	 */
	public void OnEventContainerDragStart(int index, BoxCollider2D collider)
	{
		// Ignored when a drag is already running. Otherwise every other container stops taking
		// touches, so only the dragged row keeps input.
		if (dragFlg)
			return ;

		for(int i=0; i<containerList.Count; i++)
		{
			if(i != index)
			{
				// 選択標以外はタッチ範囲をつぶす
				containerList[i].SetColliderEnable(false);
			}
		}

		// The dragged row's collider is resized to COLLIDER_SIZE, and its vertical centre is set
		// from the row's world y position. Every container collider stays off until the release
		// tween ends.
		Vector2 pos = collider.center;
		pos.y = -40.0f - collider.transform.position.y;
		collider.center = pos;

		collider.size = COLLIDER_SIZE;
		
		dragFlg = true;
	}

	public void OnEventContainerDrag(Vector2 delta)
	{
		// A single page cannot be scrolled, so drags are ignored when pageMax is 1.
		if (pageMax == 1)
			return;

		if(!dragFlg)
			return;

		// The list and the text label root move by the same x delta so the row labels stay aligned
		// with the rows.
		Vector3 pos = listObj.transform.localPosition;
		pos.x += delta.x;
		listObj.transform.localPosition = pos;
		pos = textLabelRoot.transform.localPosition;
		pos.x += delta.x;
		textLabelRoot.transform.localPosition = pos;
	}

	/**
	 * リストのドラッグ解除
	 */
	public void OnEventContainerRelease()
	{
		if(!dragFlg)
			return ;

		dragFlg = false;
		// Colliders stay off while the release animation plays. The tween that brings the list
		// back to 0 turns them on again.
		for (int i=0; i<containerList.Count; i++)
		{
			containerList[i].SetColliderEnable(false);
		}

		bgCollider.collider2D.enabled = false;
		// Any running tween on the list or labels is cleared first so a new slide does not fight
		// an old one.
		MyTween tween = listObj.GetComponent<MyTween>();
		if (tween != null)
		{
			tween.Clear();
		}
		tween = textLabelRoot.GetComponent<MyTween>();
		if (tween != null)
		{
			tween.Clear();
		}
		
		Vector3 pos = listObj.transform.localPosition;
		Vector3 textPos = textLabelRoot.transform.localPosition;
		// A drag beyond 100 units right slides the list to 700, shows the previous page, jumps to
		// -700 and slides back to 0. For example, on page 0 of 3 the previous page wraps to page
		// 2.
		if (pos.x > 100.0f)
		{
			// リストを右へスクロールさせる
			pos.x = OUT_POS_X;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos);
			// The page change happens while the list is off screen, between the outgoing and
			// incoming slides.
			tween.OnFinish += delegate
			{
				if (containerList.Count > 0)
					OnButtonPageLeft(null);
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0.0f;
				tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += delegate
				{
					listObj.transform.localPosition = pos;
					for (int i=0; i<containerList.Count; i++)
					{
						containerList[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			// The labels run the same out, jump and in motion in parallel, but the page change and
			// collider re-enable happen only in the list's tween.
			textPos.x = OUT_POS_X;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += delegate
			{
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0.0f;
				tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += delegate
				{
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else if (pos.x < -100.0f)
		{
			// リストを左へスクロールさせる
			pos.x = -OUT_POS_X;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos);
			tween.OnFinish += delegate
			{
				if (containerList.Count > 0)
					OnButtonPageRight(null);
				pos.x = OUT_POS_X;
				listObj.transform.localPosition = pos;
				pos.x = 0.0f;
				tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(pos);
				tween.OnFinish += delegate
				{
					listObj.transform.localPosition = pos;
					for (int i=0; i<containerList.Count; i++)
					{
						containerList[i].SetColliderEnable(true);
					}
					bgCollider.collider2D.enabled = true;
				};
			};
			textPos.x = -OUT_POS_X;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += delegate
			{
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition = textPos;
				textPos.x = 0.0f;
				tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Move(textPos);
				tween.OnFinish += delegate
				{
					textLabelRoot.transform.localPosition = textPos;
				};
			};
		}
		else
		{
			// リストを戻す
			pos.x = 0.0f;
			tween = MyTween.Add(listObj, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(pos);
			tween.OnFinish += delegate
			{
				listObj.transform.localPosition = pos;
				for (int i=0; i<containerList.Count; i++)
				{
					containerList[i].SetColliderEnable(true);
				}
				bgCollider.collider2D.enabled = true;
			};
			textPos.x = 0.0f;
			tween = MyTween.Add(textLabelRoot, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Move(textPos);
			tween.OnFinish += delegate
			{
				textLabelRoot.transform.localPosition = textPos;
			};
		}
	}


	/**
	 * 修理実行
	 */
	public void OnEventRepaierExec(bool useGoldFlg)
	{
		// The flag is stored for DIALOG_CONNECT. A gold repair first asks for confirmation after a
		// 0.3 second delay; a silver repair connects at once.
		this.useGoldFlg = useGoldFlg;
		if (useGoldFlg)
		{
			StartCoroutine(SetStateDelay(State.CONFIRM_USED_GOLD, 0.3f));
		}
		else
		{
			SetState(State.DIALOG_CONNECT);
		}
	}

	/**
	 * 修理実行画面クローズ
	 */
	public void OnEventRepaierClose()
	{
		// The repair window closed without a repair, so only the overlay raised at selection is
		// removed.
		FadeOut();
	}

	/**
	 * 戻るボタン
	 */
	private void OnButtonBack(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}
		
		// The back button only works in the two selection states: weapon selection returns to unit
		// selection, and unit selection closes the window. In other states it only plays the
		// sound.
		switch(state)
		{
		case State.SELECT_UNIT:
			SetState(State.CLOSE);
			break;
		case State.SELECT_WEAPON:
			SetState(State.SELECT_UNIT);
			break;
		}
	}

	/**
	 * ページ切替
	 */
	private void OnButtonPageLeft(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}

		pageButtonLeftEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonLeftEffect, false, 0.5f));

		// Adding pageMax before subtracting keeps the result non-negative, so page 0 of 3 goes to
		// page 2. The five existing containers are refilled instead of being rebuilt.
		page = (page + pageMax - 1) % pageMax;
		for (int i=0; i<PAGE_ITEM_MAX; i++)
		{
			WeaponClaftRepairData.Data data = null;
			int index = page * PAGE_ITEM_MAX + i;
			if (index < repairList.Count)
			{
				data = repairList[index];
			}
			containerList[i].SetData(data);
		}
		pageLabelNum.setText((page+1) + "/" + pageMax);
	}
	private void OnButtonPageRight(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}

		pageButtonRightEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(pageButtonRightEffect, false, 0.5f));

		// Wraps forward, so the last page leads back to page 0; for example, page 2 of 3 goes to
		// page 0.
		page = (page + 1) % pageMax;
		for (int i=0; i<PAGE_ITEM_MAX; i++)
		{
			WeaponClaftRepairData.Data data = null;
			int index = page * PAGE_ITEM_MAX + i;
			if (index < repairList.Count)
			{
				data = repairList[index];
			}
			containerList[i].SetData(data);
		}
		pageLabelNum.setText((page+1) + "/" + pageMax);
	}

	/**
	 * 一括修理開始
	 */
	private void OnButtonAllRepair(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		
		// Entering the confirm state computes the totals and opens the confirmation dialog.
		SetState(State.DIALOG_ALL_REPAIR_CONFIRM);
	}

	/**
	 * タッチ範囲クリック時の動作
	 */
	private void OnEventClickCollider(GameObject go)
	{
		// A touch on empty list space starts drag mode just as a container drag does: it disables
		// every row collider and sets dragFlg, and release undoes both.
		if(dragFlg)
			return ;
		
		for(int i=0; i<containerList.Count; i++)
		{
			// タッチ範囲をつぶす
			containerList[i].SetColliderEnable(false);
		}
		
		Vector3 pos = bgCollider.transform.localPosition;
		pos.z -= 2.0f;
		
		dragFlg = true;
	}

	/**
	 * タッチ範囲おしっぱなしの動作 
	 */
	private void OnEventDragCollider(GameObject go, Vector2 delta)
	{
		// Background drags share the container drag path, including the single-page check.
		OnEventContainerDrag(delta);
	}

	/**
	 * ホバー開始・ホバー終了時の動作
 	 */
	private void OnEventHoverCollider(GameObject go, bool hover)
	{
		// Moving off the collider during a drag is handled as a release, so the list still settles
		// and input comes back.
		if(dragFlg && hover == false)
		{
			// ドラッグ終了の処理をする
			OnEventUpCollider(go);
		}
	}

	/**
	 * ドラッグ終了時の動作
	 */
	private void OnEventUpCollider(GameObject go)
	{
		// Lifting the touch on the background ends the drag through the same release handling that
		// containers use.
		OnEventContainerRelease();
	}
}

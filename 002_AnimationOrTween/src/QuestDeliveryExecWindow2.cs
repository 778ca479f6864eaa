/*
 * Shows a quest delivery window that slides in from the right. It lists the quest text, a reward
 * icon and up to three required items, and colours each required count red when the player holds
 * too few. Call Init once first: it finds the child objects, wires the click handlers and builds
 * the labels. Then SetData fills the contents, and Open starts the cycle
 * NONE→OPEN→WAIT→CLOSE→NONE, which Update advances with WaitTimeObject timers that match MyTween
 * slides. Buttons and icon taps respond only in WAIT. Icon taps hide this window while a weapon or
 * item detail window is up, then reopen it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestDeliveryExecWindow2 : MonoBehaviour {


	/// <summary>
	/// Back is reported as soon as the back tap closes the window; Exec is reported 0.4 s after the
	/// exec tap, once the delayed close slide has finished.
	/// </summary>
	public interface EventListner{
		void OnQuestDeliveryWindowExec();
		void OnQuestDeliveryWindowBack();
	}

	/// <summary>
	/// Horizontal spacing between delivery icon centres in SetData; it is also the width of the
	/// reward count label.
	/// </summary>
	private const int DELIVERY_ICON_MARGIN = 90;

	/// <summary>
	/// Resting position while hidden, 700 units to the right; the window stays active at NONE and
	/// is simply moved off-screen.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700f;
	private static readonly Vector3 IN_POS = Vector3.zero;

	private static readonly Vector2 ICON_SIZE_REWARD = Vector2.one * 100f;	//報酬アイテムアイコンサイズ.
	private static readonly Vector2 ICON_SIZE_DELIVERY = Vector2.one * 60f;	//納品アイテムアイコンサイズ.


	private GameObject buttonExec,buttonExecEffect, buttonBack;
	private GameObject labels;

	private	UI2DSprite	rewardIconSp;						//報酬アイテムアイコンスプライト.
	private	UI2DSprite	rewardIcpnFrameSp;					//報酬アイテムアイコンフレームスプライト.
	private	UI2DSprite	rewardIcpnBgSp;						//報酬アイテムアイコン背景スプライト.
	private List<UI2DSprite> deliveryIconSpList = new List<UI2DSprite>();		//納品アイテムアイコンスプライトリスト.
	private List<UI2DSprite> deliveryIconFrameSpList = new List<UI2DSprite>();		//納品アイテムアイコンフレームスプライトリスト.
	private List<UI2DSprite> deliveryIconBgSpList = new List<UI2DSprite>();		//納品アイテムアイコン背景スプライトリスト.

	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();		//文字リスト.

	/// <summary>
	/// Advanced by Update and changed only through SetState; Open and Close act only from NONE and
	/// WAIT respectively.
	/// </summary>
	private State	state;
	private EventListner listner;
	private WaitTimeObject waitTime;
	/// <summary>
	/// Read by the icon click handlers, so SetData must run before the icons can be tapped.
	/// </summary>
	private QuestDeliveryMasterData.Data data;
	/// <summary>
	/// True only when every required item count is met; it gates the exec button's collider and
	/// colour.
	/// </summary>
	private bool	execFlg;
	/// <summary>
	/// Start delay of the close slide, in seconds; only OnEventExec sets it (to 0.1), and it stays
	/// at that value for later closes.
	/// </summary>
	private float delay;

	/// <summary>
	/// OPEN and CLOSE each last as long as their slide tween; WAIT is the only state in which input
	/// is accepted.
	/// </summary>
	private enum State {
		NONE,
		OPEN,
		WAIT,
		CLOSE,
	}

	/// <summary>
	/// SetData reaches the count labels as DELIVERY_1_NUM + i, so those three entries must stay
	/// consecutive and in this order.
	/// </summary>
	private enum TextIndex {
		TITLE, 			//タイトル.
		DETAIL,			//詳細.
		REWARD,			//報酬.
		REWARD_NUM,		//報酬登録数.
		DELIVERY,		//納品物.
		DELIVERY_1_NUM,	//納品物登録数.
		DELIVERY_2_NUM,	//納品物登録数.
		DELIVERY_3_NUM	//納品物登録数.
	}

	public void Init(EventListner listner){

		//EventListner登録.
		this.listner = listner;
		
		//Object取得.
		Transform trans = this.transform;
		// FindChild throws at .gameObject if a named child is missing, so the prefab must contain
		// every path used here.
		buttonExec = trans.FindChild("ButtonExec").gameObject;
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonBack = trans.FindChild("ButtonBack").gameObject;
		labels = trans.FindChild("Labels").gameObject;

		Transform spriteTrans = base.transform.FindChild ("SpObjects");
		
		//報酬アイテムアイコンスプライト取得.
		this.rewardIconSp = spriteTrans.FindChild("RewardSp").gameObject.GetComponent<UI2DSprite>();
		// The collider lets NGUI deliver clicks to the icon; 100 units matches the reward icon
		// size.
		this.rewardIconSp.gameObject.AddComponent<BoxCollider>().size = ICON_SIZE_REWARD;
		//報酬アイテムアイコンフレームスプライト取得.
		this.rewardIcpnFrameSp = spriteTrans.FindChild("RewardFrameSp").gameObject.GetComponent<UI2DSprite>();
		//報酬アイテムアイコン背景スプライト取得.
		this.rewardIcpnBgSp = this.rewardIcpnFrameSp.transform.FindChild("DeliveryBgSp").gameObject.GetComponent<UI2DSprite>();

		//納品アイテムアイコンスプライト3つ分取得.
		for (int i = 1; i <= 3; i++) {
			// Children are named DeliverySp1..3 and DeliveryFrameSp1..3; list index i-1 holds slot
			// i.
			UI2DSprite spr = spriteTrans.FindChild("DeliverySp" + i).gameObject.GetComponent<UI2DSprite>();
			spr.gameObject.AddComponent<BoxCollider>().size = ICON_SIZE_DELIVERY;
			this.deliveryIconSpList.Add(spr);
			//納品アイテムアイコンフレームスプライト3つ分取得.
			spr = spriteTrans.FindChild("DeliveryFrameSp" + i).gameObject.GetComponent<UI2DSprite>();
			this.deliveryIconFrameSpList.Add(spr);
			//納品アイテムアイコン背景スプライト3つ分取得.
			spr = spr.transform.FindChild("DeliveryBgSp").gameObject.GetComponent<UI2DSprite>();
			this.deliveryIconBgSpList.Add(spr);
		}

		//イベント登録.
		UIEventListener.Get(this.buttonExec).onClick = this.OnEventExec;
		UIEventListener.Get(this.buttonBack).onClick = this.OnEventBack;
		UIEventListener.Get(this.rewardIconSp.gameObject).onClick = this.OnEventRewardIcon;
		// Each delivery slot has its own handler so the matching type and id fields of data are
		// read at tap time.
		UIEventListener.Get(this.deliveryIconSpList[0].gameObject).onClick = this.OnEventDelivery1Icon;
		UIEventListener.Get(this.deliveryIconSpList[1].gameObject).onClick = this.OnEventDelivery2Icon;
		UIEventListener.Get(this.deliveryIconSpList[2].gameObject).onClick = this.OnEventDelivery3Icon;

		this.CreateText();
		
		// Starts hidden off-screen; the window stays there until Open.
		this.transform.localPosition = OUT_POS;
		this.state = State.NONE;
	}

	void Update () {
		
		//State毎の処理.
		if(this.state == State.OPEN) {
			// OPEN ends when its 0.3 s timer runs out, which is the length of the slide-in.
			if(this.waitTime.checkWaitTime() == true) {
				SetState(State.WAIT);
			}
		}
		else if(this.state == State.WAIT) {
		}
		else if(this.state == State.CLOSE) {
			// CLOSE waits 0.3 s plus delay, so the state returns to NONE only after the delayed
			// slide-out.
			if(this.waitTime.checkWaitTime() == true) {
				SetState(State.NONE);
			}
		}
	}

	private void SetState(State nextState) {
		// FinishState runs while this.state still holds the old state, so the exit logic matches
		// the state being left.
		this.FinishState(nextState);
		this.state = nextState;
		this.StartState();
	}

	private void FinishState(State nextState) {
		//State毎の終了処理.
		if (this.state == State.OPEN) {
			// Leaving OPEN enables the buttons, so they respond from WAIT on; the exec collider
			// also needs execFlg.
			this.SetButtonEventEnable(true);
		}
		else if (this.state == State.WAIT) {
		}
		else if (this.state == State.CLOSE) {
		}
	}

	private void StartState() {
		//State毎の処理.
		if (this.state == State.OPEN) {
			this.gameObject.SetActive(true);
			// Reset to the off-screen start so every open slides the full distance, even if a
			// previous tween left it elsewhere.
			this.transform.localPosition = OUT_POS;
			
			MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
			myTween.Move(IN_POS);
			// The timer matches the 0.3 s tween, so WAIT begins once the window is in place.
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (this.state == State.WAIT) {
		}
		else if (this.state == State.CLOSE) {
			// Disabled before sliding out so no button tap is taken during the close.
			this.SetButtonEventEnable(false);
			
			// The tween starts after this.delay seconds, and the timer below adds the same delay:
			// 0.1 + 0.3 = 0.4 s after an exec tap.
			MyTween myTween = MyTween.Add(this.gameObject, 0.3f, this.delay, MyTween.Loop.ONCE);
			myTween.Move(OUT_POS, MyTween.EaseBackIn);
			this.waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
	}

	/** 文字生成. **/
	private void CreateText() {
		
		// Clears the dictionary so the Add calls below do not throw on duplicate keys; labels
		// created earlier are not removed.
		this.dicText.Clear();
		
		//タイトル.
		NGUILabel label = NGUILabel.CreateObject(this.labels, string.Empty, 0f, 265f, 5);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(380);
		label.setHeight(36);
		label.setDepth(200);
		this.dicText.Add(TextIndex.TITLE, label);

		//詳細.
		label = NGUILabel.CreateObject(this.labels, string.Empty, -32.5f * 8, 228f, 0);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(520);
		label.setHeight(300);
		label.setDepth(200);
		this.dicText.Add(TextIndex.DETAIL, label);
		
		//報酬.
		label = NGUILabel.CreateObject(this.labels, "報酬", -135f, -124f, 5);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(30);
		label.setDepth(200);
		this.dicText.Add(TextIndex.REWARD, label);		
		//報酬登録数.
		label = NGUILabel.CreateObject(this.labels, string.Empty, -88f, -246f, 7);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(DELIVERY_ICON_MARGIN);
		label.setHeight(25);
		label.setDepth(200);
		this.dicText.Add(TextIndex.REWARD_NUM, label);
		
		//納品物.
		label = NGUILabel.CreateObject(this.labels, "納品物", 135f, -124f, 5);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(30);
		label.setDepth(200);
		this.dicText.Add(TextIndex.DELIVERY, label);
		//納品物登録数.
		label = NGUILabel.CreateObject(this.labels, string.Empty, 25f, -228f, 7);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(50);
		label.setHeight(20);
		label.setDepth(200);
		this.dicText.Add(TextIndex.DELIVERY_1_NUM, label);
		label = NGUILabel.CreateObject(this.labels, string.Empty, 25f, -228f, 7);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(50);
		label.setHeight(20);
		label.setDepth(200);
		this.dicText.Add(TextIndex.DELIVERY_2_NUM, label);
		label = NGUILabel.CreateObject(this.labels, string.Empty, 25f, -228f, 7);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(50);
		label.setHeight(20);
		label.setDepth(200);
		this.dicText.Add(TextIndex.DELIVERY_3_NUM, label);
	}

	private void SetButtonEventEnable(bool enable) {
		// Exec stays disabled while execFlg is false, even when buttons are enabled in general.
		this.buttonExec.collider.enabled = (enable && this.execFlg);
		this.buttonBack.collider.enabled = enable;
	}

	//アイテムアイコン選択イベント制御.
	private void SetItemIconEventEnable(bool enable) {
	}

	/* **
	 * アイテム詳細ウィンドウ.
	 * **/
	private IEnumerator OpenItemDetailWindow(int type, int id) {
		// Taps are ignored outside WAIT; since Close moves the state to CLOSE at once, a second
		// tap during the slide does nothing.
		if (this.state != State.WAIT) {
			yield break;
		}

		// Only weapons (1) and items (2) have detail windows; the other types fall through without
		// closing the window.
		switch (type) {
			//装備.
			case 1:

				if (GlobalData.Get ().soundManager != null) {
					GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION, 0f, 0.0f);
				}
				
				//ウィンドウ閉じる.
				this.Close();

				// Waits the 0.3 s close slide before the detail window opens. Icon taps are
				// ignored unless in WAIT, so only one detail window opens per close.
				yield return new WaitForSeconds(0.3f);

				//装備詳細ウィンドウ表示.
				WeaponDetailWindow wdw = WeaponDetailWindow.CreateObject(true,false);
				wdw.SetData(id);
				wdw.startSeFlg = false;

				wdw.SetStart();
				wdw.SetNoneFadeView();
				// When the detail window finishes, Open reopens this window; it acts only if the
				// close has already reached NONE.
				wdw.onFinish += () => {
					//ウィンドウ開く.
					this.Open();
				};

				break;
			//アイテム.
			case 2:
				if (GlobalData.Get ().soundManager != null) {
					GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION, 0f, 0.0f);
				}
				//ウィンドウ閉じる.
				this.Close();
				
				// Same 0.3 s wait as the weapon case, so the item window opens after the
				// slide-out.
				yield return new WaitForSeconds(0.3f);
				
				//アイテム詳細ウィンドウ表示.
				ItemDetailWindow idw = ItemDetailWindow.CreateObject(true,false);
				idw.SetData(id);
				idw.startSeFlg = false;

				idw.SetStart();
				idw.SetNoneFadeView();
				idw.onFinish += () => {
					//ウィンドウ開く.
					this.Open();
				};
			
				break;			
		}

		yield break;
	}

	public void SetData(QuestDeliveryMasterData.Data data) {
		this.data = data;
		
		//納品物個数.
		List<int> deliveryNum = QuestDeliveryMasterData.Get.GetHasDeliveryNum (data.id);
		//納品可能か（納品物がすべて足りているか）
		List<bool> canDeliveryFlg_List = new List<bool>{
			(deliveryNum[0] >= data.deliveryItem1Num),
			(deliveryNum[1] >= data.deliveryItem2Num),
			(deliveryNum[2] >= data.deliveryItem3Num)
		};
		
		this.dicText[TextIndex.TITLE].setText(data.title);
		// Each required weapon or item adds a line with owned/required counts; other types add
		// nothing.
		string detail = data.detail + "\n＜納品物リスト＞";
		detail += this.GetDetailDeliveryItemInfo(data.deliveryItem1Type, data.deliveryItem1Id, data.deliveryItem1Num);
		detail += this.GetDetailDeliveryItemInfo(data.deliveryItem2Type, data.deliveryItem2Id, data.deliveryItem2Num);
		detail += this.GetDetailDeliveryItemInfo(data.deliveryItem3Type, data.deliveryItem3Id, data.deliveryItem3Num);
		this.dicText[TextIndex.DETAIL].setText(detail);
		
		//報酬登録個数.
		this.dicText[TextIndex.REWARD_NUM].setText((data.rewardItemNum > 0) ? "x" + data.rewardItemNum : string.Empty);
		//納品物登録個数.
		this.dicText[TextIndex.DELIVERY_1_NUM].setText((data.deliveryItem1Num > 0) ? "x" + data.deliveryItem1Num : string.Empty);
		// Red marks a slot whose owned count is below its required count; a slot requiring 0
		// passes whenever the owned count is not negative.
		this.dicText[TextIndex.DELIVERY_1_NUM].setFontColor(canDeliveryFlg_List[0]? Color.white : DefineData.FONT_RED);
		this.dicText[TextIndex.DELIVERY_2_NUM].setText((data.deliveryItem2Num > 0) ? "x" + data.deliveryItem2Num : string.Empty);
		this.dicText[TextIndex.DELIVERY_2_NUM].setFontColor(canDeliveryFlg_List[1]? Color.white : DefineData.FONT_RED);
		this.dicText[TextIndex.DELIVERY_3_NUM].setText((data.deliveryItem3Num > 0) ? "x" + data.deliveryItem3Num : string.Empty);
		this.dicText[TextIndex.DELIVERY_3_NUM].setFontColor(canDeliveryFlg_List[2]? Color.white : DefineData.FONT_RED);

		//実行可能.
		this.execFlg = (canDeliveryFlg_List[0] && canDeliveryFlg_List[1] && canDeliveryFlg_List[2]);

		//アイテム数
		int itemNum = 0;
		// Counts slots with a nonzero type; this count sets how wide the centred icon row is.
		itemNum += ((data.deliveryItem1Type != 0)? 1 : 0);
		itemNum += ((data.deliveryItem2Type != 0)? 1 : 0);
		itemNum += ((data.deliveryItem3Type != 0)? 1 : 0);


		// Centres itemNum icons on x = 135. With 3: ceil(180 / -2) = -90, +135 = 45, giving 45,
		// 135, 225. With 2: -45 + 135 = 90, giving 90 and 180. With 1: 135.
		int offsetPosX = Mathf.CeilToInt(((float)(DELIVERY_ICON_MARGIN * (itemNum - 1)) / -2f));
		offsetPosX += 135;
		// All three slots are moved; slots beyond itemNum are hidden by SetIcon when their type is
		// 0.
		for(int i = 0; i < 3; ++i) {						
			TextIndex textIndex = TextIndex.DELIVERY_1_NUM + i;
			Vector3 pos = this.deliveryIconSpList[i].transform.localPosition;
			pos.x = (float)(offsetPosX + (DELIVERY_ICON_MARGIN * i));
			this.deliveryIconSpList[i].transform.localPosition = pos;
			this.deliveryIconFrameSpList[i].transform.localPosition = pos;
			// Places the count label 25 units right of the icon centre (half of 60, minus 5), on
			// the row at y = -228.
			pos.x += ICON_SIZE_DELIVERY.x / 2f - 5f;
			pos.y = -228f;
			this.dicText[textIndex].transform.localPosition = pos;
		}
		
		//報酬アイテムアイコン.
		this.SetIcon(data.rewardItemType, data.rewardItemId, this.rewardIconSp, this.rewardIcpnFrameSp, this.rewardIcpnBgSp);
		//納品物アイテムアイコン.
		this.SetIcon(data.deliveryItem1Type, data.deliveryItem1Id, this.deliveryIconSpList[0], this.deliveryIconFrameSpList[0], this.deliveryIconBgSpList[0]);
		this.SetIcon(data.deliveryItem2Type, data.deliveryItem2Id, this.deliveryIconSpList[1], this.deliveryIconFrameSpList[1], this.deliveryIconBgSpList[1]);
		this.SetIcon(data.deliveryItem3Type, data.deliveryItem3Id, this.deliveryIconSpList[2], this.deliveryIconFrameSpList[2], this.deliveryIconBgSpList[2]);
		
		//実行ボタンの色変更.
		UI2DSprite spr = this.buttonExec.GetComponent<UI2DSprite>();
		// Grey signals that delivery cannot be done yet.
		spr.color = this.execFlg ? Color.white : Color.gray;
		// Can only turn the exec collider off here; turning it on is left to SetButtonEventEnable
		// when OPEN ends.
		this.buttonExec.collider.enabled = this.buttonExec.collider.enabled && this.execFlg;
	}

	/* **
	 * アイテムアイコン登録.
	 * **/
	private void SetIcon(int type, int itemId, UI2DSprite iconSp, UI2DSprite iconFrameSp, UI2DSprite iconBg) {
		// Types: 2 item, 1 weapon, 3/4/5 fixed icons loaded from Resources with the normal
		// background; any other value, including 0, hides the slot.
		if (type == 2) {
			//アイテムの場合、アイテムアイコン登録.
			ItemMasterData.Data md = ItemMasterData.Get(itemId);
			iconSp.sprite2D = ItemMasterData.GetIconSprite(md.imageId);
			iconFrameSp.gameObject.SetActive(true);
			iconBg.sprite2D = ItemMasterData.GetIconBgSprite(md);
		}
		else if (type == 1) {
			//装備の場合、装備アイコン登録.
			WeaponMasterData.Data md = WeaponMasterData.Get(itemId);
			iconSp.sprite2D = WeaponMasterData.GetIconSprite(md.weaponType, md.imageId);
			iconFrameSp.gameObject.SetActive(true);
			iconBg.sprite2D = WeaponMasterData.GetIconBgSprite(md);
		}
		else if(type == 3) {
				iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
				iconFrameSp.gameObject.SetActive (true);
				iconBg.sprite2D = ItemMasterData.GetIconNormalBgSprite ();
		}else if(type == 4){
				iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/gold_icon");
				iconFrameSp.gameObject.SetActive(true);
			iconBg.sprite2D = ItemMasterData.GetIconNormalBgSprite ();
			
		}else if(type == 5){
			iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/EXP_icon");
				iconFrameSp.gameObject.SetActive(true);
			iconBg.sprite2D = ItemMasterData.GetIconNormalBgSprite ();
			
		}
		else {
			//なにもない場合、表示しない.
			iconSp.sprite2D = null;
			iconFrameSp.gameObject.SetActive(false);
			iconBg.sprite2D = null;
		}
	}

    /* **
	 * 納品アイテムの説明部分作成.
	 * **/
    private string GetDetailDeliveryItemInfo(int itemType, int itemId, int itemNum)
    {
        string exec_deliveryItemDetailInfo = string.Empty;
        // Weapons and items produce one line; any other type returns an empty string, so nothing
        // is added to the detail.
        if (itemType == 2)
        {
            //アイテムの場合、
            int hasItemNum = 0;
            List<ItemData> itemData_List = UserLegionData.Get().getStorageItemList();
            foreach (ItemData wk_item in itemData_List)
            {
                // Each matching storage entry counts as one, whatever its stack size; for example
                // two matching entries give "2/3" when 3 are required.
                if (wk_item.type == itemType && wk_item.id == itemId)
                {
                    hasItemNum++;
                }
            }

            ItemMasterData.Data itemMasterData = ItemMasterData.Get(itemId);
            exec_deliveryItemDetailInfo = "\n" + "【" + itemMasterData.name + "】 ・・・ 現在 " + hasItemNum + "/" + itemNum + "個";
        }
        else if (itemType == 1)
        {
            //装備の場合、
            int hasItemNum = 0;
            List<ItemData> itemData_List = UserLegionData.Get().getStorageItemList();
            foreach (ItemData wk_item in itemData_List)
            {
                if (wk_item.type == itemType && wk_item.id == itemId)
                {
                    hasItemNum++;
                }
            }

            WeaponMasterData.Data itemMasterData = WeaponMasterData.Get(itemId);
            exec_deliveryItemDetailInfo = "\n" + "【" + itemMasterData.name + "】 ・・・ 現在 " + hasItemNum + "/" + itemNum + "個";
        }
        return exec_deliveryItemDetailInfo;
    }

    private IEnumerator OnQuestDeliveryWindowExecDelay(float delay){
        // The wait matches the 0.1 s delay plus 0.3 s close slide, so the listener is told once
        // the window is off-screen.
        yield return new WaitForSeconds(delay);
        listner.OnQuestDeliveryWindowExec();
    }

	public void Open() {
		// Open is ignored unless the window is fully closed, so repeated calls or a detail window
		// finishing mid-slide do nothing.
		if (this.state == State.NONE) {
			this.gameObject.SetActive(true);
			this.SetState(State.OPEN);
		}
	}
	
	public void Close() {
		// Close acts only from WAIT, so it cannot interrupt an opening slide or restart a closing
		// one.
		if (this.state == State.WAIT) {
			this.SetState(State.CLOSE);
		}
	}
	
	private void OnEventExec(GameObject go) {
		if (GlobalData.Get ().soundManager != null) {
			GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION, 0f, 0.0f);
		}
		// The button effect plays for 0.5 s on every tap, even when the state is not WAIT and
		// nothing else happens.
		buttonExecEffect.SetActive(true);
		StartCoroutine (Util.DelaySetActive (buttonExecEffect, false, 0.5f));
		if (this.state == State.WAIT) {
			// Set before Close so StartState reads it for the tween and its timer.
			this.delay = 0.1f;
			this.Close();
            StartCoroutine(OnQuestDeliveryWindowExecDelay(0.4f));
		}
	}
	
	private void OnEventBack(GameObject go) {
		// The listener is told at once while the slide-out is still running, unlike exec, which
		// waits until it ends.
		if (this.state == State.WAIT) {
			this.Close();
			if(this.listner != null) {
				this.listner.OnQuestDeliveryWindowBack();
			}
		}
	}

	private void OnEventRewardIcon(GameObject go) {
        // OpenItemDetailWindow checks the state itself, so these handlers start it on every tap.
        StartCoroutine(OpenItemDetailWindow(this.data.rewardItemType, this.data.rewardItemId));
	}

	private void OnEventDelivery1Icon(GameObject go) {
		StartCoroutine (OpenItemDetailWindow (this.data.deliveryItem1Type, this.data.deliveryItem1Id));
    }

	private void OnEventDelivery2Icon(GameObject go) {
		StartCoroutine (OpenItemDetailWindow (this.data.deliveryItem2Type, this.data.deliveryItem2Id));
    }

	private void OnEventDelivery3Icon(GameObject go) {
		StartCoroutine (OpenItemDetailWindow (this.data.deliveryItem3Type, this.data.deliveryItem3Id));
    }
}

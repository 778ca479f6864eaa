/*
 * Runs the class-change (evolution) screen for one selected unit as a state machine that Update
 * polls every frame. Callers pass the unit to SetSelectUnitData and then call Open. That plays the
 * opening tree, then builds the wait view: unit previews and stat comparison labels for up to two
 * evolution targets. A button press asks for confirmation. A confirmed choice spends the item and
 * money, returns equipped items, rewrites the unit, saves and sends a request. Depending on the
 * reply, the screen plays the evolution animation or returns to waiting. Close tears the view down
 * and clears the selected unit.
 */
using UnityEngine;
using System.Collections.Generic;

public class EvolutionWindow : MonoBehaviour {
	/// <summary>
	/// Blocks touches behind the fade overlay: FadeIn turns it on at once, and FadeOut turns it off
	/// only when the fade tween finishes.
	/// </summary>
	public GameObject touchArea;
	public UI2DSprite nguiFade;
	public SpriteRenderer charSp;
	public UserStatusWindow2 userStatusWindow2;

	// ステータス
	private enum State{
		NON,
		OPEN,
		WAIT,
		EVOLUTION_CONFIRM,
		EVOLUTION_CONNECT,
		EVOLUTION_CONNECT_ERROR,
		EVOLUTION_ANIMETION,
		EVOLUTION_MESSAGE,
		CLOSE,
	}

	/// <summary>
	/// Every transition goes through SetState, so FinishState always sees the state being left and
	/// StartState the state being entered.
	/// </summary>
	private State state = State.NON;

	/// <summary>
	/// Child trees found by name in Start: start is shown while opening, wait holds the interactive
	/// view and its two buttons, end is shown while closing.
	/// </summary>
	private ClassChangeTree start;
	private ClassChangeTree wait;
	private ClassChangeTree end;

	/// <summary>
	/// Shared by OPEN and CLOSE, which both start a 0.4 second timer and advance in Update when it
	/// runs out.
	/// </summary>
	private WaitTimeObject waitTime = null;
	private ConnectObject connectObject = null;

	public EvolutionAnimeWindow animeWindow;

	/// <summary>
	/// Must be set through SetSelectUnitData before Open; cleared when CLOSE finishes, so each
	/// reopening needs it set again.
	/// </summary>
	private UnitData selectUnitData = null;
	/// <summary>
	/// Index 0 is the selected unit; when evolutions exist, index 1 is the first (left) target and
	/// index 2 the second (right), because CreateUnitObject adds them in that order.
	/// </summary>
	private List<UnitObject> unitObjects = new List<UnitObject>();
	/// <summary>
	/// -1 means no target chosen; the two evolution buttons set 0 or 1, matching an entry of
	/// evolUnitList.
	/// </summary>
	private int evolutionIndex = -1;
	/// <summary>
	/// Copy of the chosen entry kept after evolutionIndex is reset, so the animation still knows
	/// the before and after unit ids once evolUnitList has been rebuilt.
	/// </summary>
	private EvolutionMasterData.Data evolutionData;

	private SelectWindow selectWindow;
	private MessageWindow messageWindow;

	/// <summary>
	/// Created by CreateText and destroyed item by item when the view is rebuilt or closed; they
	/// stay null until CreateText first runs.
	/// </summary>
	private List<NGUILabel> nowEvolutionTextList;
	private List<NGUILabel> newLeftEvolutionTextList;
	private List<NGUILabel> newRightEvolutionTextList;
	private List<NGUILabel> otherTextList;

	/// <summary>
	/// Horizontal offsets from a block's base position for a stat's title, value and difference,
	/// and the vertical step between stat rows.
	/// </summary>
	private int PARAM_TITLE_POS_X = -143;
	private int PARAM_NOW_POS_X = 30;
	private int PARAM_DIFF_POS_X = 40;
	private int PARAM_OFFSET_POS_Y = -22;

	/// <summary>
	/// Evolution entries for the selected unit's current unit id, reloaded on OPEN and after a
	/// connection so buttons and labels follow the unit's new class.
	/// </summary>
	private List<EvolutionMasterData.Data> evolUnitList;
	private CommonButton debugButton;

	void Start() {
		// Start expects children named start, wait and end, each carrying a ClassChangeTree.
		start = transform.FindChild("start").gameObject.GetComponent<ClassChangeTree>();
		wait = transform.FindChild("wait").gameObject.GetComponent<ClassChangeTree>();
		end = transform.FindChild("end").gameObject.GetComponent<ClassChangeTree>();
		animeWindow.Init();
		state = State.NON;
	}
	
	// Update is called once per frame
	void Update() {
		// ステータスごとに処理を分ける
		if(state == State.OPEN){
			// 動き終わっていたら移行する
			if(waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT){
		}
		else if(state == State.EVOLUTION_CONFIRM){
			// Waits for the dialog to finish; button 0 confirms and any other answer cancels.
			if(selectWindow.checkFinish() && evolutionIndex >= 0){
				if(selectWindow.getSelectButton() == 0){
					SetState(State.EVOLUTION_CONNECT);
				}
				else{
					// Cancelling clears the choice and lifts the overlay without touching unit,
					// item or money data.
					evolutionIndex = -1;
					FadeOut();
					SetState(State.WAIT);
				}
			}
		}
		else if(state == State.EVOLUTION_CONNECT){
			if(connectObject.checkFinish()){
				// Only result 0 with result state 1 plays the animation; result 0 with another
				// state and result 1 just refresh the status window and go back to waiting. Other
				// results leave the screen in this state.
				if(connectObject.getConnectResult() == 0){
					if(connectObject.getResultState() == 1){
						SetState(State.EVOLUTION_ANIMETION);
					}
					else{
						userStatusWindow2.UpdateText();
						FadeOut();
						SetState(State.WAIT);
					}
				}
				else if(connectObject.getConnectResult() == 1){
					userStatusWindow2.UpdateText();
					FadeOut();
					SetState(State.WAIT);
				}
			}
		}
		else if(state == State.EVOLUTION_ANIMETION){
			// The status window is refreshed only after the animation so the new values appear
			// when it ends.
			if(animeWindow.isFinish()){
				userStatusWindow2.UpdateText();
				FadeOut();
				SetState(State.WAIT);
			}
		}
		else if(state == State.EVOLUTION_MESSAGE){
			// Reached only from the debug button when the unit has no evolution entries.
			if(messageWindow.checkFinish()){
				FadeOut();
				SetState(State.WAIT);
			}
		}
		else if(state == State.CLOSE){
			// 動き終わっていたら移行する
			if(waitTime.checkWaitTime()){
				SetState(State.NON);
			}
		}
	}
	
	//! 状態を変える
	private void SetState(State nextState){
		// 次の状態への移行前処理
		FinishState(nextState);
		// 現在の状態を変える
		state = nextState;
		// 新しい状態の初期化を行う
		StartState();
	}

	//! 次の状態への移行前処理
	private void FinishState(State nextState){
		// 状態の終了時処理
		if(state == State.OPEN){
			// Leaving OPEN builds the wait view; this also runs when Close is called during OPEN,
			// just before CLOSE tears it down again.
			start.gameObject.SetActive(false);
			wait.gameObject.SetActive(true);
			wait.SetActionClassChangeA(OnButtonEvolutionA);
			wait.SetActionClassChangeB(OnButtonEvolutionB);
			// The second id is passed only when a second entry exists, and missing slots get -1,
			// so CreateUnitObject skips them.
			CreateUnitObject(evolUnitList.Count > 0?evolUnitList[0].evolUnitId:-1, evolUnitList.Count > 1?evolUnitList[1].evolUnitId:-1);
			CreateText();
			charSp.gameObject.SetActive(true);
		}
		else if(state == State.WAIT){
			if(Debug.isDebugBuild){
				// Removes the debug button created on entering WAIT, if one was made.
				if(DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE && debugButton != null){
					debugButton.Cancel(0, false);
					debugButton = null;
				}
			}
		}
		else if(state == State.EVOLUTION_CONFIRM){
		}
		else if(state == State.EVOLUTION_CONNECT){
			// By now the unit was already rewritten to its evolved id, so this loads the new
			// class's evolutions. Flags, sprite, previews and labels are then rebuilt from it.
			evolUnitList = EvolutionMasterData.Instance.GetEvolutionUnitList(selectUnitData.unitId.Value);
			// Two flags for the two buttons; a slot with no entry keeps false.
			bool[] flg = new bool[2];
			for(int i=0;i<evolUnitList.Count;i++){
				EvolutionMasterData.Data data = evolUnitList[i];
				flg[i] = IsAvailableClassChange(data);
			}
			charSp.sprite = CharaData.getCharaSprite(selectUnitData.charaId);
			start.SetAvailable(flg[0], flg[1]);
			wait.SetAvailable(flg[0], flg[1]);
			end.SetAvailable(flg[0], flg[1]);
			// Old labels and previews are destroyed before CreateText and CreateUnitObject replace
			// them, so none pile up across evolutions.
			for(int i=0;i<nowEvolutionTextList.Count;i++){
				Destroy(nowEvolutionTextList[i].gameObject);
			}
			nowEvolutionTextList.Clear();
			for(int i=0;i<newLeftEvolutionTextList.Count;i++){
				Destroy(newLeftEvolutionTextList[i].gameObject);
			}
			newLeftEvolutionTextList.Clear();
			for(int i=0;i<newRightEvolutionTextList.Count;i++){
				Destroy(newRightEvolutionTextList[i].gameObject);
			}
			newRightEvolutionTextList.Clear();
			for(int i=0;i<otherTextList.Count;i++){
				Destroy(otherTextList[i].gameObject);
			}
			otherTextList.Clear();
			DeleteUnitObject();
			CreateUnitObject(evolUnitList.Count > 0?evolUnitList[0].evolUnitId:-1, evolUnitList.Count > 1?evolUnitList[1].evolUnitId:-1);
			CreateText();
		}
		else if(state == State.EVOLUTION_ANIMETION){
		}
		else if(state == State.CLOSE){
			// Clearing the unit means Open does nothing until SetSelectUnitData is called again.
			end.gameObject.SetActive(false);
			selectUnitData = null;
		}
	}
	
	//! 新しい状態の初期化
	private void StartState(){
		// Hides a wait view that may still be showing from an earlier open before the start tree
		// plays.
		if(state == State.OPEN){
			if(wait.gameObject.activeSelf){
				wait.gameObject.SetActive(false);
			}

			// 各ボタンの有り無し
			evolUnitList = EvolutionMasterData.Instance.GetEvolutionUnitList(selectUnitData.unitId.Value);
			// Example: a unit level 10 with entries needing levels 10 and 20 gets flags true and
			// false if money and items allow, so only button A is enabled.
			bool[] flg = new bool[2];
			for(int i=0;i<evolUnitList.Count;i++){
				EvolutionMasterData.Data data = evolUnitList[i];
				flg[i] = IsAvailableClassChange(data);
			}
			start.SetAvailable(flg[0], flg[1]);
			wait.SetAvailable(flg[0], flg[1]);
			end.SetAvailable(flg[0], flg[1]);

			// The wait view is not built yet; FinishState(OPEN) builds it once the 0.4 second
			// timer ends.
			start.gameObject.SetActive(true);
			// 時間を開始する
			waitTime = WaitTimeObject.startTime(0.4f);
		}
		else if(state == State.WAIT){
			if(Debug.isDebugBuild){
				if(DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE){
					// Only in debug builds whose post URL flag is not the release value.
					debugButton = CommonButton.CreateObject(gameObject, "デバッグ", 170, DefineData.BACK_BUTTON_POS_2.y, true);
					MyEventListener.Get(debugButton.buttonSp.gameObject).onUp = OnButtonEventDebugAnimetion;
					debugButton.Open(0);
				}
			}
		}
		else if(state == State.EVOLUTION_CONFIRM){
		}
		else if(state == State.EVOLUTION_CONNECT){
			// 進化石使用
			if(evolUnitList[evolutionIndex].itemType != 0){
				// Spends one of the required item: the first storage stack matching type and id
				// loses one, or is deleted when it holds one or fewer.
				List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
				for(int i=0;i<itemList.Count;i++){
					ItemData data = itemList[i];
					if(data.type == evolUnitList[evolutionIndex].itemType && data.id == evolUnitList[evolutionIndex].itemId){
						// The slot is deleted by index, so the loop breaks right after to avoid
						// continuing over a shifted list.
						if(data.number <= 1){
							ItemData item = UserLegionData.Get().getStorageItem(i);
							UserLegionData.Get().logAddDeleteItem(8, item.type, item.id, false, null);
							UserLegionData.Get().deleteStorageItem(i);
						}
						else{
							data.number --;
						}
						// Storage is saved once per use, then the loop stops so at most one item
						// is taken.
						UserLegionData.Get().SaveStorageItemList();
						break;
					}
				}
			}
			// お金支払い
			UserLegionData.Get().payMoneyHand(evolUnitList[evolutionIndex].price);

			// 装備アイテム
			List<ItemData> lostItemList = selectUnitData.equipItem;
			// Equipped items go back to storage before the unit is rebuilt. Entries of type 0 are
			// skipped, and so are type 1 weapons whose master data has passFlag false.
			for(int i=0;i<lostItemList.Count;i++){
				if(lostItemList[i].type == 0){
					continue;
				}
				if(lostItemList[i].type == 1){
					if(!WeaponMasterData.Get(lostItemList[i].id).passFlag){
						continue;
					}
				}
				UserLegionData.Get().addStorageItem(lostItemList[i].type, lostItemList[i].id);
			}

			// データを進化先に更新する
			selectUnitData.createUnitData(evolUnitList[evolutionIndex].evolUnitId);

			// The local save happens before the request is sent, so the change is stored whatever
			// the connection result.
			UserLegionData.Get().Save(false);
			
			// Parameters describe the evolution just applied; before_unit_id is read from the list
			// entry because selectUnitData already holds the new unit.
			Dictionary<string, object> dicSendParam = new Dictionary<string, object>();
			dicSendParam.Add("data_id", selectUnitData.dataId);
			dicSendParam.Add("before_unit_id", evolUnitList[evolutionIndex].unitId);
			dicSendParam.Add("after_unit_id", evolUnitList[evolutionIndex].evolUnitId);
			dicSendParam.Add("used_item_type", evolUnitList[evolutionIndex].itemType);
			dicSendParam.Add("used_item_id", evolUnitList[evolutionIndex].itemId);
			dicSendParam.Add("price", evolUnitList[evolutionIndex].price);
			dicSendParam.Add("need_level", evolUnitList[evolutionIndex].needLevel);
			
			// ここで選択した単位をリセットする
			evolutionData = evolUnitList[evolutionIndex];
			evolutionIndex = -1;
			
			// Creates the request object with code 44; Update polls checkFinish on it while in
			// EVOLUTION_CONNECT.
			connectObject = ConnectObject.createObject(gameObject, 44, null, null, false);
			connectObject.dicSendParam = dicSendParam;
		}
		else if(state == State.EVOLUTION_ANIMETION){
			// The animation gets class and character ids for both the old and the new unit, plus
			// the unit's name and new unit id.
			UnitMasterData.Data unitData = UnitMasterData.Get(evolutionData.unitId);
			UnitMasterData.Data nextUnitData = UnitMasterData.Get(evolutionData.evolUnitId);
			animeWindow.SetStart(unitData.classId, nextUnitData.classId, unitData.charaId, nextUnitData.charaId, selectUnitData.name, evolutionData.evolUnitId);
		}
		else if(state == State.CLOSE){
			// Closing removes everything the wait view built: labels, previews and the character
			// sprite, then plays the end tree.
			if(wait.gameObject.activeSelf){
				wait.gameObject.SetActive(false);
			}
			for(int i=0;i<nowEvolutionTextList.Count;i++){
				Destroy(nowEvolutionTextList[i].gameObject);
			}
			nowEvolutionTextList.Clear();
			for(int i=0;i<newLeftEvolutionTextList.Count;i++){
				Destroy(newLeftEvolutionTextList[i].gameObject);
			}
			newLeftEvolutionTextList.Clear();
			for(int i=0;i<newRightEvolutionTextList.Count;i++){
				Destroy(newRightEvolutionTextList[i].gameObject);
			}
			newRightEvolutionTextList.Clear();
			for(int i=0;i<otherTextList.Count;i++){
				Destroy(otherTextList[i].gameObject);
			}
			otherTextList.Clear();
			DeleteUnitObject();
			charSp.gameObject.SetActive(false);
			end.gameObject.SetActive(true);
			// 時間を開始する
			waitTime = WaitTimeObject.startTime(0.4f);
		}
	}

	/// <summary>
	/// Previews are parented to the wait tree on the UI layer with HP gauges hidden. The selected
	/// unit is at (-275, 252) and the targets at (-275, -172) and (55, -172).
	/// </summary>
	private void CreateUnitObject(int unitId1 = -1, int unitId2 = -1){
		int layerId = LayerMask.NameToLayer("UiLayer");
		UnitObject uo = UnitObject.CreateObject(wait.gameObject, selectUnitData, 0, 0);
		uo.setLayer_2(layerId);
		uo.setSortingOrder(1);
		uo.setXY(-275f, 252f);
		uo.setHpGaugeDraw(false);
		unitObjects.Add(uo);
		// A value of -1 means no target in that slot and creates nothing, leaving unitObjects
		// shorter.
		if(unitId1 != -1){
			UnitData ud = new UnitData();
			ud.createUnitData(unitId1);
			uo = UnitObject.CreateObject(wait.gameObject, ud, 0, 0);
			uo.setLayer_2(layerId);
			uo.setSortingOrder(1);
			uo.setXY(-275f, -172f);
			uo.setHpGaugeDraw(false);
			unitObjects.Add(uo);
		}
		if(unitId2 != -1){
			UnitData ud = new UnitData();
			ud.createUnitData(unitId2);
			uo = UnitObject.CreateObject(wait.gameObject, ud, 0, 0);
			uo.setLayer_2(layerId);
			uo.setSortingOrder(1);
			uo.setXY(55f, -172f);
			uo.setHpGaugeDraw(false);
			unitObjects.Add(uo);
		}

		// ユニットのレベルアップ待ち
		int level = selectUnitData.level.Value;
		// Each object gets level - 1 calls to unitLevelUp; a level 5 unit means 4 calls on every
		// preview, starting the previews at level 1.
		for(int i=0;i<level - 1;i++){
			foreach(UnitObject data in unitObjects){
				data.unitLevelUp();
			}
		}
	}

	/// <summary>
	/// Destroys the preview game objects and empties the list so the next CreateUnitObject starts
	/// again at index 0.
	/// </summary>
	private void DeleteUnitObject(){
		foreach(UnitObject data in unitObjects){
			Destroy(data.gameObject);
		}
		unitObjects.Clear();
	}

	/// <summary>
	/// Checks in order: unit level against needLevel, hand money against price, then the item.
	/// Example: level 12, need 10, money 500, price 300, item type 0 returns true; the same with
	/// item type 2 needs a stored item of that type and id.
	/// </summary>
	private bool IsAvailableClassChange(EvolutionMasterData.Data data){
		if(selectUnitData.level.Value < data.needLevel){
			return false;
		}
		if(UserLegionData.Get().getMoneyHand() < data.price){
			return false;
		}
		// Item type 0 needs no item.
		if(data.itemType == 0){
			return true;
		}
		List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
		foreach(ItemData itemData in itemList){
			if(itemData.type == data.itemType && itemData.id == data.itemId){
				return true;
			}
		}
		return false;
	}

	private void CreateText(){
		// The current block passes the same unit as base and next, so every difference is zero and
		// no difference label appears. needLevel -1 and an empty item name leave the requirement
		// labels blank.
		nowEvolutionTextList = _CreateText(new Vector3(-165f, 188f, 0f), unitObjects[0].getUnitData(), unitObjects[0].getUnitData(), selectUnitData.level.Value, -1, string.Empty);

		if(evolUnitList.Count > 0){
			string itemName = string.Empty;
			// Type 2 names come from item master data, type 1 from weapon master data; other types
			// leave the name empty, which hides the stone row.
			if(evolUnitList[0].itemType == 2){
				itemName = ItemMasterData.Get(evolUnitList[0].itemId).name;
			}
			else if(evolUnitList[0].itemType == 1){
				itemName = WeaponMasterData.Get(evolUnitList[0].itemId).name;
			}
			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			// True when storage holds any stack of the required item, used only to color the item
			// name.
			bool flg = false;
			foreach(ItemData itemData in itemList){
				if(itemData.type == evolUnitList[0].itemType && itemData.id == evolUnitList[0].itemId){
					flg = true;
					break;
				}
			}
			// unitObjects[1] is the left preview because CreateUnitObject adds the first target
			// right after the selected unit.
			newLeftEvolutionTextList = _CreateText(new Vector3(-165f, -236f, 0f), unitObjects[0].getUnitData(), unitObjects[1].getUnitData(), selectUnitData.level.Value, evolUnitList[0].needLevel, itemName, flg);
		}
		else{
			// Without an entry the right or left block is an empty list, so the destroy loops have
			// nothing to remove.
			newLeftEvolutionTextList = _CreateEmptyText(new Vector3(-165f, -236f, 0f));
		}

		if(evolUnitList.Count > 1){
			string itemName = string.Empty;
			if(evolUnitList[1].itemType == 2){
				itemName = ItemMasterData.Get(evolUnitList[1].itemId).name;
			}
			else if(evolUnitList[1].itemType == 1){
				itemName = WeaponMasterData.Get(evolUnitList[1].itemId).name;
			}
			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			bool flg = false;
			foreach(ItemData itemData in itemList){
				if(itemData.type == evolUnitList[1].itemType && itemData.id == evolUnitList[1].itemId){
					flg = true;
					break;
				}
			}
			newRightEvolutionTextList = _CreateText(new Vector3(165f, -236f, 0f), unitObjects[0].getUnitData(), unitObjects[2].getUnitData(), selectUnitData.level.Value, evolUnitList[1].needLevel, itemName, flg);
		}
		else{
			newRightEvolutionTextList = _CreateEmptyText(new Vector3(165f, -236f, 0f));
		}

		// Name, level and experience labels are kept here so they are destroyed with the others.
		otherTextList = new List<NGUILabel>();

		// 名前
		NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnitData.name, 10 , 71);
		SetLabelParam(label, 20, 1, Color.black, 100);
		otherTextList.Add(label);

		// レベル
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnitData.level.Value.ToString(), 290 , 71);
		SetLabelParam(label, 20, 1, Color.black, 100);
		otherTextList.Add(label);

		// 経験値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnitData.exp.Value + "%", 180 , 45, 2);
		SetLabelParam(label, 20, 1, Color.black, 100);
		otherTextList.Add(label);
	}

	/// <summary>
	/// Builds one block of labels around basePos and returns them for the caller to own and
	/// destroy. The block has the target class name, required level and item rows, then nine stat
	/// rows. Each stat row shows the next unit's value and, when it differs, the change from
	/// baseUnit.
	/// </summary>
	private List<NGUILabel> _CreateText(Vector3 basePos, UnitData baseUnit, UnitData nextUnit, int nowLevel, int needLevel, string needItem, bool itemOkFlg = false)
	{
		int diff = 0;
		int diffCol = 1;
		List<NGUILabel> temp = new List<NGUILabel>();

		// Layout relative to basePos: class name at +151, level row at +127, item row at +103,
		// stats from +36 downward.
		NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.GetClassMasterData().name, basePos.x - 55, basePos.y + 151);
		SetLabelParam(label, 18, 1, Color.black, 200);
		temp.Add(label);

		// A negative needLevel leaves both level labels empty.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, needLevel >= 0 ? "必要Lv" : string.Empty, basePos.x - 55, basePos.y + 127f);
		SetLabelParam(label, 16, 6, Color.black, 100);
		temp.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, needLevel >= 0 ? needLevel.ToString() : string.Empty, basePos.x + 21, basePos.y + 127f);
		// Level text uses the plain style when met and color 5 when short; with needLevel -1 the
		// check always passes.
		if(nowLevel >= needLevel){
			SetLabelParam(label, 16);
		}
		else{
			SetLabelParam(label, 16, 5, Color.black, 100);
		}
		temp.Add(label);

		// An empty item name leaves both item labels blank.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, !string.IsNullOrEmpty(needItem) ? "転生石" : string.Empty, basePos.x - 55, basePos.y + 103);
		SetLabelParam(label, 16, 6, Color.black, 100);
		temp.Add(label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, !string.IsNullOrEmpty(needItem) ? needItem : string.Empty, basePos.x + 21, basePos.y + 103);
		// itemOkFlg picks the plain style when the item is owned and color 5 otherwise.
		if(itemOkFlg){
			SetLabelParam(label, 16);
		}
		else{
			SetLabelParam(label, 16, 5, Color.black, 100);
		}
		temp.Add(label);

		//　位置の基準
		int posY = 36;

		// パワー
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "パワー", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		// Example: base power 12, next 15 gives "+3" in color 3; base 15, next 13 gives "-2" in
		// color 5.
		diff = nextUnit.getParamPower() - baseUnit.getParamPower();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamPower().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		// Equal values add no difference label, so blocks can hold different numbers of labels.
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// エーテル
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "エーテル", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamMagic() - baseUnit.getParamMagic();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamMagic().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// テクニック
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "テクニック", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamTechnique() - baseUnit.getParamTechnique();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamTechnique().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// スピード
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "スピード", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamSpeed() - baseUnit.getParamSpeed();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamSpeed().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// ラック
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ラック", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamLuck() - baseUnit.getParamLuck();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamLuck().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// ガード
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ガード", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamDefense() - baseUnit.getParamDefense();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamDefense().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// マインド
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "マインド", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamMagicDefense() - baseUnit.getParamMagicDefense();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamMagicDefense().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// ＨＰ
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ＨＰ", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		diff = nextUnit.getParamHpMax() - baseUnit.getParamHpMax();
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.getParamHpMax().ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		posY += PARAM_OFFSET_POS_Y;

		// 移動力
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "移動", basePos.x + PARAM_TITLE_POS_X, basePos.y + posY);
		SetLabelParam(label, 18, 6, Color.black, 100);
		temp.Add(label);
		// Move power comes from the class master data rather than a unit parameter getter.
		diff = nextUnit.GetClassMasterData().movePower - baseUnit.GetClassMasterData().movePower;
		diffCol = GetDiffCol(diff);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnit.GetClassMasterData().movePower.ToString(), basePos.x + PARAM_NOW_POS_X, basePos.y + posY, 1);
		SetLabelParam(label, 18, 1, Color.black, 100);
		temp.Add(label);
		if(diff != 0){
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, diff > 0 ? "+" + diff : diff.ToString(), basePos.x + PARAM_DIFF_POS_X, basePos.y + posY, 0);
			SetLabelParam(label, 18, diffCol, Color.black, 100);
			temp.Add(label);
		}

		return temp;
	}

	/// <summary>
	/// Returns a fresh empty list so later destroy loops and Clear calls work on it.
	/// </summary>
	private List<NGUILabel> _CreateEmptyText(Vector3 basePos)
	{
		List<NGUILabel> temp = new List<NGUILabel>();
		return temp;
	}

	/// <summary>
	/// Maps a difference to a color code: 1 for zero, 3 for a gain, 5 for a loss.
	/// </summary>
	private int GetDiffCol(int diff)
	{
		int col;
		if(diff == 0){
			col = 1;
		}
		else if(diff > 0){
			col = 3;
		}
		else{
			col = 5;
		}
		return col;
	}

	/// <summary>
	/// Shortcut for the plain style: color 1, black outline, width 100.
	/// </summary>
	private void SetLabelParam(NGUILabel label, int size)
	{
		SetLabelParam(label, size, 1, Color.black, 100);
	}

	private void SetLabelParam(NGUILabel label, int size, int fontCol, Color outLineCol, int width = 100)
	{
		label.setFontSize(size);
		label.setFontColor(fontCol);
		label.setEffectOutline(outLineCol);
		label.setWidth(width);
		// Height is size + 4, so an 18 point stat label is 22 high, the same as the row step of
		// 22.
		label.setHeight(size + 4);
	}

	private void FadeIn()
	{
		// The touch area goes on before the tween so input is blocked during the fade.
		touchArea.SetActive(true);
		MyTween myTween = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f);
		myTween.FadeUIWidget(0.7f, null);
	}

	private void FadeOut()
	{
        MyTween myTween = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f);
        myTween.FadeUIWidget(0.0f, null);
        // The touch area stays on until the overlay has faded out.
        myTween.OnFinish += () => {
			touchArea.SetActive(false);
		};
	}

	/// <summary>
	/// Also sets the character sprite right away, though it is shown only once the wait view is
	/// built.
	/// </summary>
	public void SetSelectUnitData(UnitData selectUnitData)
	{
		this.selectUnitData = selectUnitData;
		charSp.sprite = CharaData.getCharaSprite(selectUnitData.charaId);
	}

	public void Open()
	{
		// Without a selected unit Open does nothing and the state stays as it was.
		if(selectUnitData != null){
			SetState(State.OPEN);
		}
	}

	/// <summary>
	/// Calls SetState with no check of the current state.
	/// </summary>
	public void Close()
	{
		SetState(State.CLOSE);
	}

	/// <summary>
	/// Button A handler registered on the wait tree when leaving OPEN; it chooses the first
	/// evolution entry and asks for confirmation with the target's name.
	/// </summary>
	private void OnButtonEvolutionA(GameObject _go)
	{
		FadeIn();
		// Set before the dialog is made so Update in EVOLUTION_CONFIRM sees a choice of 0 or more.
		evolutionIndex = 0;
		UnitMasterData.Data nextUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].evolUnitId);
		selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnitData.name + "に進化しますか？");
		SetState(State.EVOLUTION_CONFIRM);
	}

	/// <summary>
	/// Same as button A but for the second entry.
	/// </summary>
	private void OnButtonEvolutionB(GameObject _go)
	{
		FadeIn();
		evolutionIndex = 1;
		UnitMasterData.Data nextUnitData = UnitMasterData.Get(evolUnitList[evolutionIndex].evolUnitId);
		selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, nextUnitData.name + "に進化しますか？");
		SetState(State.EVOLUTION_CONFIRM);
	}

	/// <summary>
	/// Debug handler that plays the animation for the first entry directly, with no confirmation,
	/// payment, data change or request.
	/// </summary>
	private void OnButtonEventDebugAnimetion(GameObject go)
	{
		FadeIn();
		// With no entries a message window is shown instead, and EVOLUTION_MESSAGE returns to
		// waiting once it closes.
		if(evolUnitList.Count > 0){
			evolutionIndex = 0;
			evolutionData = evolUnitList[evolutionIndex];
			SetState(State.EVOLUTION_ANIMETION);
		}
		else{
			messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "進化できません", 180, true);
			SetState(State.EVOLUTION_MESSAGE);
		}
	}
}

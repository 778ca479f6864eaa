/*
 * Drives a class-change panel as a state machine that Update polls each frame and that moves only
 * through SetState. Open goes to OPEN, which shows the start panel, and after a 0.4 s timer the
 * window moves to WAIT, where the wait panel, unit previews and stat labels appear. Button A or B
 * picks a destination index and opens a confirm dialog; a yes answer enters CLASS_CHANGE_CONNECT.
 * That state spends the item and money, rewrites and saves the unit locally, and starts a request.
 * On the result it either plays the animation or goes back to WAIT. SetSelectUnitData must be
 * called before Open, and highClassList is rebuilt on OPEN and again when CONNECT ends. Close
 * tears everything down and shows the end panel before going idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClassChangeWindow : MonoBehaviour {
	/// <summary>
	/// States that have no branch in Update (NON, WAIT) change only through Open, Close or a button
	/// callback.
	/// </summary>
	enum State {
		NON,
		OPEN,
		WAIT,
		CLASS_CHANGE_CONFIRM,
		CLASS_CHANGE_CONNECT,
		CLASS_CHANGE_CONNECT_ERROR,
		CLASS_CHANGE_ANIMETION,
		CLASS_CHANGE_MESSAGE,
		CLOSE,
	};

	/// <summary>
	/// Change this only through SetState, so that the matching FinishState and StartState hooks
	/// run.
	/// </summary>
	State state;

	public GameObject touchArea;
	public UI2DSprite nguiFade;

	/// <summary>
	/// These are three child panels found by name in Start. start is visible in OPEN, wait from
	/// WAIT until CLOSE, and end in CLOSE. Each receives the same availability flags.
	/// </summary>
	ClassChangeTree start;
	ClassChangeTree wait;
	ClassChangeTree end;

	//一定時間だけ待つ
	WaitTimeObject waitTime;
	//通信処理用
	protected ConnectObject connectObject;

	//キャラスプライト
	public SpriteRenderer charSp;

	//ステータスウィンドウ
	public UserStatusWindow2 userStatusWindow2;

	//アニメーションさせる
	public ClassChangeAnimeWindow animeWindow;

	/// <summary>
	/// This is the index into highClassList of the chosen destination, or -1 when none is chosen.
	/// Buttons A and B set it to 0 and 1. It is cleared on cancel and as soon as the connect
	/// request has been built.
	/// </summary>
	int classChangeIndex = -1;
	/// <summary>
	/// The before and after class ids are copied here in the connect step, so the animation state
	/// still knows them after classChangeIndex has been reset to -1.
	/// </summary>
	int animeBeforeClassId = -1;
	int animeAfterClassId = -1;

	//選択されたユニットデータ
	UnitData selectUnitData = null;
	SelectWindow selectWindow = null;

	MessageWindow messageWindow = null;

	/// <summary>
	/// Each list holds labels built by CreateText. The labels are parented to the shared uiPanel,
	/// not to this window, so they are destroyed by hand before each rebuild and on close.
	/// </summary>
	List<NGUILabel> nowClassTextList;
	List<NGUILabel> newLeftClassTextList;
	List<NGUILabel> newRightClassTextList;
	List<NGUILabel> otherTextList;

    // 今現在、転生可能クラスの配列
	List<ClassChangeMasterData.Data> highClassList;

    // ユニットオブジェクトリスト
	List<UnitObject> unitObjects = new List<UnitObject>();

	// デバッグボタン
	CommonButton debugButton = null;

	// パラメータの位置関係
	int PARAM_TITLE_POS_X = -143;
	/// <summary>
	/// Together with PARAM_TITLE_POS_X above, these are x offsets from a column's basePos for the
	/// stat title, the value and the diff text. PARAM_OFFSET_POS_Y is the step between stat rows.
	/// </summary>
	int PARAM_NOW_POS_X = 30;
	int PARAM_DIFF_POS_X = 40;
	int PARAM_OFFSET_POS_Y = -22;

	/// <summary>
	/// Start has to run before Open, because StartState(OPEN) uses start, wait and end.
	/// </summary>
	void Start() {
		start = transform.FindChild("start").gameObject.GetComponent<ClassChangeTree>();
		wait = transform.FindChild("wait").gameObject.GetComponent<ClassChangeTree>();
		end = transform.FindChild("end").gameObject.GetComponent<ClassChangeTree>();

		animeWindow.Init();

		state = State.NON;
	}

	void Update() {
		if (state == State.OPEN) {
			if (waitTime.checkWaitTime() == true) {
				SetState(State.WAIT);
			}
		} else if (state == State.WAIT) {

		} else if (state == State.CLASS_CHANGE_CONFIRM) {
			// Nothing happens until the dialog finishes and an index is set. Button 0 goes on to
			// the connect step. Any other button clears the index, fades out and returns to WAIT.
			if (selectWindow.checkFinish() == true) {
				//索引がセットされてるかどうか.
				if (classChangeIndex >= 0) {
					if (selectWindow.getSelectButton() == 0) {
						SetState(State.CLASS_CHANGE_CONNECT);
					}
					else {
						classChangeIndex = -1;
						FadeOut();
						SetState(State.WAIT);
					}
				}
			}
		} else if (state == State.CLASS_CHANGE_CONNECT) {
			if (connectObject.checkFinish() == true) {
				// A connect result of 0 with result state 1 plays the animation. Result 0 with any
				// other state, or result 1, refreshes the status window and returns to WAIT. Any
				// other result value leaves the state unchanged, so polling continues.
				if (connectObject.getConnectResult() == 0) {
    				if (connectObject.getResultState() == 1) {
						SetState(State.CLASS_CHANGE_ANIMETION);
					}
					else {
						userStatusWindow2.UpdateText();
						FadeOut();
						SetState(State.WAIT);
					}
				}
				else if (connectObject.getConnectResult() == 1) {
					userStatusWindow2.UpdateText();
					FadeOut();
					SetState(State.WAIT);
				}
			}
		} else if (state == State.CLASS_CHANGE_ANIMETION) {
			//クラス交換アニメーションの終わり待ち
			if (animeWindow.isFinish() == true) {
				userStatusWindow2.UpdateText();
				FadeOut();
				SetState(State.WAIT);
			}
		} else if (state == State.CLASS_CHANGE_MESSAGE) {
			if (messageWindow.checkFinish() == true) {
				FadeOut();
				SetState(State.WAIT);
			}
		} else if (state == State.CLOSE) {
			// Waits out the 0.4 s timer that StartState(CLOSE) started while the end panel shows.
			if (waitTime.checkWaitTime() == true) {
				SetState(State.NON);
			}
		}
	}

	/// <summary>
	/// FinishState runs while state still holds the old value, so it tears down what is being left.
	/// StartState then sees the new value. Swapping the order would run the wrong hooks.
	/// </summary>
	void SetState(State nextState) {
		FinishState(nextState);
		state = nextState;
		StartState();
	}

	void FinishState(State nextState) {
		// Leaving OPEN swaps the start panel for the wait panel and wires the two class-change
		// buttons. CreateText here uses the highClassList built in StartState(OPEN).
		if (state == State.OPEN) {
			start.gameObject.SetActive(false);
			wait.gameObject.SetActive(true);

			wait.SetActionClassChangeA(OnButtonClassChangeA);
			wait.SetActionClassChangeB(OnButtonClassChangeB);

			CreateText();

			charSp.gameObject.SetActive(true);
		} else if (state == State.WAIT) {
			// This uses the same condition as the creation in StartState(WAIT), so the debug
			// button is cancelled whenever WAIT is left, for example by pressing A or B.
			if (Debug.isDebugBuild == true) {
				if (DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
					if (debugButton != null) {
						debugButton.Cancel(0.0f);
						debugButton = null;
					}
				}
			}

		} else if (state == State.CLASS_CHANGE_CONFIRM) {
        } else if (state == State.CLASS_CHANGE_CONNECT) {
			// By this point StartState(CONNECT) has already moved the unit to its new class. The
			// destination list is therefore rebuilt from the new class. Example: after class A
			// becomes B, highClassList holds B's destinations, and the flags and labels below show
			// the next step.
			int classId = selectUnitData.classId.Value;
			//高位クラスリスト作成
			highClassList = ClassChangeMasterData.Instance.GetHighClassList(classId);

			//行き先が二つあり得る。
			bool[] availableFlg = new bool[2];

			// Slot 0 is the left destination and slot 1 the right one. With zero or one
			// destination, the unfilled slots stay false when passed to the panels.
			for (int i = 0; i < highClassList.Count; i++) {
				ClassChangeMasterData.Data data = highClassList[i];

				//選択したユニットの転職情報を取得して、今のレベル、必要素材を持ってるか判定する
    			bool flg = IsAvailableClassChange(data);

				availableFlg[i] = flg;
			}

			// All three panels get the same flags, so they agree through OPEN, WAIT and CLOSE.
			start.SetAvailable(availableFlg[0], availableFlg[1]);
			wait.SetAvailable(availableFlg[0], availableFlg[1]);
			end.SetAvailable(availableFlg[0], availableFlg[1]);

			//テキストの削除
			for (int i = 0; i < nowClassTextList.Count; i++) {
    			Destroy(nowClassTextList[i].gameObject);
			}

			nowClassTextList.Clear();

			for (int i = 0; i < newLeftClassTextList.Count; i++) {
				Destroy(newLeftClassTextList[i].gameObject);
			}

			newLeftClassTextList.Clear();

			for (int i = 0; i < newRightClassTextList.Count; i++) {
				Destroy(newRightClassTextList[i].gameObject);
			}

			newRightClassTextList.Clear();

			for (int i = 0; i < otherTextList.Count; i++) {
				Destroy(otherTextList[i].gameObject);
			}

			otherTextList.Clear();


			//テキスト作成
			CreateText();
		} else if (state == State.CLASS_CHANGE_ANIMETION) {
		} else if (state == State.CLOSE) {
			// The unit reference is dropped, so a later Open does nothing until SetSelectUnitData
			// is called again.
			end.gameObject.SetActive(false);
			selectUnitData = null;
		}
	}

	void StartState() {
		if (state == State.OPEN) {
			if (wait.gameObject.activeSelf == true) {
				wait.gameObject.SetActive(false);
			}
			// Requires selectUnitData, which Open checks for null before entering this state.
			int classId = selectUnitData.classId.Value;
			//高位クラスリスト作成
			highClassList = ClassChangeMasterData.Instance.GetHighClassList(classId);

			//行き先が二つあり得る。
			bool[] availableFlg = new bool[2];

			for(int i = 0; i < highClassList.Count; i++) {
				ClassChangeMasterData.Data data = highClassList[i];

				//選択したユニットの転職情報を取得して、今のレベル、必要素材を持ってるか判定する
    			bool flg = IsAvailableClassChange(data);

				availableFlg[i] = flg;
			}

			start.SetAvailable(availableFlg[0], availableFlg[1]);
			wait.SetAvailable(availableFlg[0], availableFlg[1]);
			end.SetAvailable(availableFlg[0], availableFlg[1]);

			//ユニットの出力
			CreateUnitObject(
				highClassList.Count > 0 ? highClassList[0].highClassId : -1,
				highClassList.Count > 1 ? highClassList[1].highClassId : -1
			);

			start.gameObject.SetActive(true);

			// Update in OPEN polls this timer before switching to WAIT.
			waitTime = WaitTimeObject.startTime(0.4f);

		} else if (state == State.WAIT) {
			if (Debug.isDebugBuild == true) {
				if (DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
					// This button exists only in debug builds whose post URL flag is not the
					// release value. Releasing it runs OnButtonEventDebugAnimetion.
					debugButton = CommonButton.CreateObject(
						gameObject,
						"デバッグ",
						170,
						DefineData.BACK_BUTTON_POS_2.y,
						true
					);
					MyEventListener.Get(debugButton.buttonSp.gameObject).onUp = OnButtonEventDebugAnimetion;

					debugButton.Open();
				}
			}
		}else if (state == State.CLASS_CHANGE_CONNECT) {
			//アイテムを所持是非
			if (highClassList[classChangeIndex].itemType != 0) {
				List<ItemData> itemList = UserLegionData.Get().getStorageItemList();

				for (int i = 0; i < itemList.Count; i++) {
					ItemData d = itemList[i];

					if (d.type != highClassList[classChangeIndex].itemType) {
						continue;
					}

					if (d.id != highClassList[classChangeIndex].itemId) {
						continue;
					}

					//倉庫から消費する
					if (d.number <= 1) {
						// The entry is read before deleteStorageItem, so the deletion log carries
						// the type and id of the removed item.
						ItemData logd = UserLegionData.Get().getStorageItem(i);
						UserLegionData.Get().logAddDeleteItem(
							8,
							logd.type,
							logd.id,
							false
						);
						UserLegionData.Get().deleteStorageItem(i);
					}
					else {
						itemList[i].number--;
					}

					//一旦保存
					UserLegionData.Get().SaveStorageItemList();

					break;
				}
			}
			//クラス交換料を引く
			UserLegionData.Get().payMoneyHand(highClassList[classChangeIndex].price);

			//ユニットデータの更新
			selectUnitData.addClassChangeHistory(selectUnitData.level.Value, selectUnitData.classId.Value);
			selectUnitData.level.Value = 1;
			selectUnitData.exp.Value = 0;

			//ソフトにクラス更新処理
			selectUnitData.SetClassData(highClassList[classChangeIndex].highClassId);
			//ローカル保存
			UserLegionData.Get().Save(false);

			//送信パラメータ作成
			Dictionary<string, object> sendParam = new Dictionary<string, object>();
			// Parameters come from the highClassList entry, not from the updated unit, so
			// before_class_id is still the old class.
			sendParam.Add("data_id", selectUnitData.dataId);
			sendParam.Add("unit_id", selectUnitData.unitId);
			sendParam.Add("before_class_id", highClassList[classChangeIndex].classId);
			sendParam.Add("after_class_id", highClassList[classChangeIndex].highClassId);
			sendParam.Add("used_item_type", highClassList[classChangeIndex].itemType);
			sendParam.Add("used_item_id", highClassList[classChangeIndex].itemId);
			sendParam.Add("price", highClassList[classChangeIndex].price);
			sendParam.Add("need_level", highClassList[classChangeIndex].needLevel);
			// The ids are saved before the index is cleared; the animation state falls back to
			// them when classChangeIndex is -1.
			animeBeforeClassId = highClassList[classChangeIndex].classId;
			animeAfterClassId = highClassList[classChangeIndex].highClassId;
			classChangeIndex = -1;

			// ConnectObjectを作成
			connectObject = ConnectObject.createObject(gameObject, 43, null, null, false);
			connectObject.dicSendParam = sendParam;
		}else if (state == State.CLASS_CHANGE_ANIMETION) {
			// The debug path arrives with index 0 and reads the ids from the list. The normal path
			// arrives with -1 and uses the ids saved in the connect step.
			if (classChangeIndex >= 0) {
				animeBeforeClassId = highClassList[classChangeIndex].classId;
				animeAfterClassId = highClassList[classChangeIndex].highClassId;
			}
			animeWindow.SetStart(animeBeforeClassId, animeAfterClassId, selectUnitData.charaId, selectUnitData.name);
		} else if (state == State.CLOSE) {
			//パネルが変えってきたか、
			if (wait.gameObject.activeSelf == true) {
  				wait.gameObject.SetActive(false);
			}

			for (int i = 0; i < nowClassTextList.Count; i++) {
    			Destroy(nowClassTextList[i].gameObject);
			}

			nowClassTextList.Clear();

			for (int i = 0; i < newLeftClassTextList.Count; i++) {
				Destroy(newLeftClassTextList[i].gameObject);
			}

			newLeftClassTextList.Clear();

			for (int i = 0; i < newRightClassTextList.Count; i++) {
				Destroy(newRightClassTextList[i].gameObject);
			}

			newRightClassTextList.Clear();

			for (int i = 0; i < otherTextList.Count; i++) {
				Destroy(otherTextList[i].gameObject);
			}

			otherTextList.Clear();

			//ユニットの削除
			DeleteUnitObject();

			charSp.gameObject.SetActive(false);

			end.gameObject.SetActive(true);

			waitTime = WaitTimeObject.startTime(0.4f);
		}
	}

	// ユニットオブジェクトの作成
	void CreateUnitObject(int classId1 = -1, int classId2 = -1) {
		//UI レイヤー
		int layer = LayerMask.NameToLayer("UiLayer");

		//選択されてるキャラを作る
		UnitObject unitObject = UnitObject.CreateObject(wait.gameObject, selectUnitData, 0, 0);
		// The selected unit is drawn at (-275, 252). The destination previews go at (-275, -172)
		// for the first and (55, -172) for the second. Each is parented to the wait panel and
		// tracked in unitObjects for DeleteUnitObject.
		unitObject.setLayer_2(layer);
		unitObject.setSortingOrder(1);
		unitObject.setXY(-275, 252);
		unitObject.setHpGaugeDraw(false);
		unitObjects.Add(unitObject);

		//IDが無効でない場合は生成する
		if (classId1 != -1) {
			//ユニットデータ作成
			UnitData unitData = new UnitData();
			// Each preview is a new UnitData with the selected unit's unitId and the destination
			// class, filled in by createUnitData. The real unit is left unchanged.
			unitData.unitId = selectUnitData.unitId;
			unitData.classId.Value = classId1;
			unitData.createUnitData();

			unitObject = UnitObject.CreateObject(wait.gameObject, unitData, 0, 0);
			unitObject.setLayer_2(layer);
			unitObject.setSortingOrder(1);
			unitObject.setXY(-275, -172);
			unitObject.setHpGaugeDraw(false);
			unitObjects.Add(unitObject);
		}

		//IDが無効でない場合は生成する
		if (classId2 != -1) {
			//ユニットデータ作成
			UnitData unitData = new UnitData();
			unitData.unitId = selectUnitData.unitId;
			unitData.classId.Value = classId2;
			unitData.createUnitData();

			unitObject = UnitObject.CreateObject(wait.gameObject, unitData, 0, 0);
			unitObject.setLayer_2(layer);
			unitObject.setSortingOrder(1);
			unitObject.setXY(55, -172);
			unitObject.setHpGaugeDraw(false);
			unitObjects.Add(unitObject);
		}
	}

	/// <summary>
	/// Clearing the list after the destroys lets the next Open start with no stale references.
	/// </summary>
	void DeleteUnitObject() {
		foreach(UnitObject obj in unitObjects) {
			Destroy(obj.gameObject);
		}
		unitObjects.Clear();
	}

	/// <summary>
	/// The checks run in order: level against needLevel, then hand money against price, then the
	/// item. Example: needLevel 20 with level 19 returns false whatever the money. An itemType of 0
	/// needs no item. Otherwise any storage entry with matching type and id is enough; its number
	/// is not compared.
	/// </summary>
	bool IsAvailableClassChange(ClassChangeMasterData.Data data) {
		//今のユニットのレベルが必要レベルに到達してるか
		if (selectUnitData.level.Value < data.needLevel) {
			return false;
		}

		//お金があるかどうか
		if (UserLegionData.Get().getMoneyHand() < data.price) {
			return false;
		}

		//アイテムが必要なのかそうでないか
		if (data.itemType == 0) {
			return true;
		}
		else {
			List<ItemData> list = UserLegionData.Get().getStorageItemList();

			foreach (ItemData d in list) {
				if (d.type != data.itemType) {
					continue;
				}

				if (d.id != data.itemId) {
					continue;
				}

				return true;
			}
		}

		return false;
	}

	//パネル上に文字列を作る
	void CreateText() {
		//今のクラス情報作成
		nowClassTextList = _CreateText(
			new Vector3(-165, 188, 0),
			ClassMasterData.Get(selectUnitData.classId.Value),
			selectUnitData.level.Value,
			-1,
			string.Empty
		);

		//左のクラス情報作成
		if (highClassList.Count > 0) {
			//アイテム名
			string itemName = string.Empty;

			// itemType 2 takes its name from ItemMasterData and 1 from WeaponMasterData. Any other
			// type leaves the name empty, and _CreateText then leaves the item rows blank.
			if (highClassList[0].itemType == 2) {
				itemName = ItemMasterData.Get(highClassList[0].itemId).name;
			} else if (highClassList[0].itemType == 1) {
				itemName = WeaponMasterData.Get(highClassList[0].itemId).name;
			}

			//所持のチェック
			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			// itemOk only picks the style of the item label: the default style when owned, colour
			// 5 when missing.
			bool itemOk = false;
			foreach (ItemData itemData in itemList) {
				//種類が不正
				if (itemData.type != highClassList[0].itemType) {
    				continue;
				}

				if (itemData.id != highClassList[0].itemId) {
					continue;
				}
				itemOk = true;
				break;
			}

			// The left destination column sits at (-165, -236) and the right one at (165, -236).
			// The current class column above passes needLevel -1 and no item, so its requirement
			// rows stay blank.
			newLeftClassTextList = _CreateText(
				new Vector3(-165, -236, 0),
				ClassMasterData.Get(highClassList[0].highClassId),
				selectUnitData.level.Value,
				highClassList[0].needLevel,
				itemName,
				itemOk
			);
		} else {
			// An empty list still lets the later destroy-and-clear loops run with nothing to
			// remove.
			newLeftClassTextList = _CreateEmptyText(
				new Vector3(-165, -236, 0)
			);
		}

		//右のクラス情報作成
		if (highClassList.Count > 1) {
			string itemName = string.Empty;
			if (highClassList[1].itemType == 2) {
				itemName = ItemMasterData.Get(highClassList[1].itemId).name;
			} else if (highClassList[1].itemType == 1) {
				itemName = WeaponMasterData.Get(highClassList[1].itemId).name;
			}

			//所持のチェック
			List<ItemData> itemList = UserLegionData.Get().getStorageItemList();
			bool itemOk = false;
			foreach (ItemData itemData in itemList) {
				//種類が不正
				if (itemData.type != highClassList[1].itemType) {
    				continue;
				}

				if (itemData.id != highClassList[1].itemId) {
					continue;
				}
				itemOk = true;
				break;
			}

			newRightClassTextList = _CreateText(
				new Vector3(165, -236, 0),
				ClassMasterData.Get(highClassList[1].highClassId),
				selectUnitData.level.Value,
				highClassList[1].needLevel,
				itemName,
				itemOk
			);

		} else {
			newRightClassTextList = _CreateEmptyText(
				new Vector3(165, -236, 0)
			);
		}

		//名前、レベル、サブ情報を作る
		otherTextList = new List<NGUILabel>();

		//名前
		NGUILabel label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			selectUnitData.name,
			10,
			71,
			0
		);
		// Name, level and exp (shown with a % suffix) use fixed positions and are collected in
		// otherTextList for the same teardown.
		SetLabelParam(label, 20, 1, Color.black);
		otherTextList.Add(label);
		//レベル
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			selectUnitData.level.Value.ToString(),
			290,
			71,
			0
		);
		SetLabelParam(label, 20, 1, Color.black);
		otherTextList.Add(label);
		//経験値
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			selectUnitData.exp.Value.ToString() + "%",
			180,
			45,
			2
		);
		SetLabelParam(label, 20, 1, Color.black);
		otherTextList.Add(label);
	}

	/// <summary>
	/// Builds one class column: the name, the required-level and item rows, then eight stat rows.
	/// Each stat compares the target class's initial value with the unit's current class. The shown
	/// value is the unit's param plus the target class's initial value. Example: current power 10,
	/// target 14, getParamPower 30 gives 44 and "+4". The caller owns the returned labels.
	/// </summary>
	List<NGUILabel> _CreateText(
		Vector3 basePos,
		ClassMasterData.Data classMstData,
		int nowLevel,
		int needLevel,
		string needItem,
		bool itemOkFlg = false) {

		ClassMasterData.Data nowClassMaster = ClassMasterData.Get(selectUnitData.classId.Value);

		int diff = 0;
		int value = 0;
		int col = 1;

		List<NGUILabel> labelList = new List<NGUILabel>();

		//クラスID
		NGUILabel label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			classMstData.name,
			basePos.x - 55,
			basePos.y + 151,
			0
		);
		SetLabelParam(label, 18, 1, Color.black, 200);
		labelList.Add(label);

		//レベル
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			needLevel >= 0 ? "必要Lv" : string.Empty,
			basePos.x - 55,
			basePos.y + 127,
			0
		);
		SetLabelParam(label, 16, 6, Color.black);
		labelList.Add(label);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			needLevel >= 0 ? needLevel.ToString() : string.Empty,
			basePos.x + 21,
			basePos.y + 127,
			0
		);
		// With needLevel -1, as for the current class column, this always holds, so the default
		// style is used. A unit below the requirement gets colour 5.
		if (nowLevel >= needLevel) {
			SetLabelParam(label, 16);
		} else {
			SetLabelParam(label, 16, 5, Color.black);
		}
		labelList.Add(label);

		//アイテム
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			!string.IsNullOrEmpty(needItem) ? "転生石" : string.Empty,
			basePos.x - 55,
			basePos.y + 103,
			0
		);
		SetLabelParam(label, 16, 6, Color.black);
		labelList.Add(label);

		//アイテム
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			!string.IsNullOrEmpty(needItem) ? needItem : string.Empty,
			basePos.x + 21,
			basePos.y + 103,
			0
		);
		// When no item is needed the text is empty, so this style choice has nothing to show.
		if (itemOkFlg) {
			SetLabelParam(label, 16);
		} else {
			SetLabelParam(label, 16, 5, Color.black);
		}
		labelList.Add(label);

		labelList.Add(label);

		//ステータス作成
		int h = 36;

		//power
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"パワー",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		// For the current class column classMstData equals nowClassMaster, so every diff is 0 and
		// no diff label is made.
		diff = classMstData.initParamPower - nowClassMaster.initParamPower;
		value = selectUnitData.getParamPower() + classMstData.initParamPower;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		// The diff label appears only for a non-zero diff. Positives get an explicit "+" (4
		// becomes "+4"), and negatives already carry "-" from ToString (-3).
		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//magic
		h += PARAM_OFFSET_POS_Y;
		// h starts at 36 and drops by 22 per row, giving y offsets 36, 14, -8, -30, -52, -74, -96
		// and -118 for the eight stats.
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"エーテル",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamMagic - nowClassMaster.initParamMagic;
		value = selectUnitData.getParamMagic() + classMstData.initParamMagic;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//technique
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"テクニック",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamTechnique - nowClassMaster.initParamTechnique;
		value = selectUnitData.getParamTechnique() + classMstData.initParamTechnique;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//speed
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"スピード",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamSpeed - nowClassMaster.initParamSpeed;
		value = selectUnitData.getParamSpeed() + classMstData.initParamSpeed;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//luck
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"ラック",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamLuck - nowClassMaster.initParamLuck;
		value = selectUnitData.getParamLuck() + classMstData.initParamLuck;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//defense
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"ガード",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamDefense - nowClassMaster.initParamDefense;
		value = selectUnitData.getParamDefense() + classMstData.initParamDefense;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//magicdefense
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"マインド",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamMagicDefense - nowClassMaster.initParamMagicDefense;
		value = selectUnitData.getParamMagicDefense() + classMstData.initParamMagicDefense;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//hp
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"ＨＰ",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		diff = classMstData.initParamHpMax - nowClassMaster.initParamHpMax;
		value = selectUnitData.getParamHpMax() + classMstData.initParamHpMax;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		//move
		h += PARAM_OFFSET_POS_Y;
		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			"移動",
			basePos.x + PARAM_TITLE_POS_X,
			basePos.y + h,
			0
		);
		SetLabelParam(label, 18, 6, Color.black);
		labelList.Add(label);

		// Movement shows the class's movePower alone; no unit parameter is added as in the other
		// rows.
		diff = classMstData.movePower - nowClassMaster.movePower;
		value = classMstData.movePower;

		//差分と違いの色
		col = this.GetDiffCol(diff);

		label = NGUILabel.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
			value.ToString(),
			basePos.x + PARAM_NOW_POS_X,
			basePos.y + h,
			1
		);
		SetLabelParam(label, 18, col, Color.black);
		labelList.Add(label);

		if (diff != 0) {
			label = NGUILabel.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				diff > 0 ? "+" + diff : diff.ToString(),
				basePos.x + PARAM_DIFF_POS_X,
				basePos.y + h,
				0
			);
			SetLabelParam(label, 18, col, Color.black);
			labelList.Add(label);
		}

		return labelList;
	}

	/// <summary>
	/// Gives a column with no destination an empty list to own, so callers never see null.
	/// </summary>
	List<NGUILabel> _CreateEmptyText(Vector3 basePos) {
		List<NGUILabel> labelList = new List<NGUILabel>();

		return labelList;
	}

	/// <summary>
	/// A diff of 0 gives colour 1, a positive diff 3 and a negative diff 5. The same colour is used
	/// for both the value and the diff label.
	/// </summary>
	int GetDiffCol(int diff) {
		int col;

		if (diff == 0) {
			col = 1;
		} else if (diff > 0) {
			col = 3;
		} else {
			col = 5;
		}

		return col;
	}

	/// <summary>
	/// Shorthand for colour 1, a black outline and the default width of 100.
	/// </summary>
	void SetLabelParam(NGUILabel label, int size) {
		SetLabelParam(
			label,
			size,
			1,
			Color.black
		);
	}

	/// <summary>
	/// The height follows the font size plus 4; size 18 gives 22.
	/// </summary>
	void SetLabelParam(NGUILabel label, int size, int fontCol, Color outLineCol, int width = 100) {
		label.setFontSize(size);
		label.setFontColor(fontCol);
		label.setEffectOutline(outLineCol);
		label.setWidth(width);
		label.setHeight(size + 4);
	}

	/// <summary>
	/// Must be called before Open. The character sprite is taken from the unit's charaId here,
	/// though it is shown only when OPEN is left.
	/// </summary>
	public void SetSelectUnitData(UnitData selectUnitData) {
		this.selectUnitData = selectUnitData;
		this.charSp.sprite = CharaData.getCharaSprite(this.selectUnitData.charaId);
	}

	void FadeIn() {
		// The touch area is enabled before the fade widget tweens toward 0.7.
		touchArea.SetActive(true);

		MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget(0.7f);
	}

	void FadeOut() {
		// The touch area stays enabled until the fade back to 0 finishes, then the OnFinish
		// handler disables it.
		MyTween tween = MyTween.Add(nguiFade.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget(0.0f);

		//フェード終了時にタッチエリアを無効にする
		tween.OnFinish += () => {
            touchArea.SetActive(false);
		};
	}

	/////////////////////////////////////////////////////////////////////

	public void Open() {
		// Without a selected unit this call does nothing.
		if (selectUnitData != null) {
			SetState(State.OPEN);
		}
	}
	public void Close() {
		// No guard here: CLOSE is entered from whatever state is current.
		SetState(State.CLOSE);
	}

	/////////////////////////////////////////////////////////////////////

	void OnButtonClassChangeA(GameObject _go) {
		// Button A chooses destination 0, the left column. The confirm dialog is created before
		// CLASS_CHANGE_CONFIRM, which Update then polls. Leaving WAIT removes the debug button.
		FadeIn();

		classChangeIndex = 0;
		ClassMasterData.Data classData = ClassMasterData.Get(highClassList[classChangeIndex].highClassId);

		selectWindow = SelectWindow.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
            classData.name + "に転職しますか？",
			false,
			true
		);

		SetState(State.CLASS_CHANGE_CONFIRM);
	}

	void OnButtonClassChangeB(GameObject _go) {
		// Mirrors button A with destination 1, the right column.
		FadeIn();

		classChangeIndex = 1;
		ClassMasterData.Data classData = ClassMasterData.Get(highClassList[classChangeIndex].highClassId);

		selectWindow = SelectWindow.CreateObject(
			GlobalData.Get().uiPanel.gameObject,
            classData.name + "に転職しますか？",
			false,
			true
		);

		SetState(State.CLASS_CHANGE_CONFIRM);
	}

	void OnButtonEventDebugAnimetion(GameObject go) {
		// Plays the animation for the first destination with no request and no data change. With
		// no destination it shows a message instead; CLASS_CHANGE_MESSAGE then fades out and
		// returns to WAIT once the message is closed.
		FadeIn();

		//転職先が無い場合はメッセージを出す
		if (highClassList.Count > 0) {
			classChangeIndex = 0;
			SetState(State.CLASS_CHANGE_ANIMETION);
		}
		else {
			messageWindow = MessageWindow.CreateObject(
				GlobalData.Get().uiPanel.gameObject,
				"転職できません",
				180,
				true
			);
			SetState(State.CLASS_CHANGE_MESSAGE);
		}
	}
}

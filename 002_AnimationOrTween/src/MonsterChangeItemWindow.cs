/*
 * Runs a Unity screen where the player picks a unit that can be turned into an item, sees which
 * item that unit would give, and confirms the change. On confirm, the unit is removed from the
 * user data, the item and some of its equipment are put into storage, the data is saved, and a
 * ConnectObject is created with the request parameters. A successful result plays an animation.
 * Control runs through one state field: Update polls the helper object that belongs to the current
 * state, and SetState runs FinishState for the old state and then StartState for the new one.
 * Button callbacks also call SetState. Callers call Init first, then SetStateStart, and poll
 * CheckFinished, which turns true once the state is back at NONE.
 */
using UnityEngine;
using System.Collections.Generic;

// モンスターアイテム化ウインドウ
public class MonsterChangeItemWindow : MonoBehaviour {

	// キャラアイコンのサイズ
	private const float ICON_SIZE = 80f;

	/// <summary>
	/// The normal path is START, WAIT, CHANGE_ITEM_SELECT, CHANGE_ITEM_CONFIRM,
	/// CHANGE_ITEM_CONNECT, CHANGE_ITEM_ANIME and back to START; leaving goes END then NONE.
	/// </summary>
	private enum State {
		NONE = 0,
		START = 1, 			// 開始
		WAIT = 2,  			// ユニット選択
		CHANGE_ITEM_SELECT = 3,   	// アイテム化
		CHANGE_ITEM_CONFIRM = 4,   	// アイテム化確認
		CHANGE_ITEM_CONNECT = 5,   	// アイテム化
		CHANGE_ITEM_CONNECT_ERROR = 6, 	// アイテム化エラー
		CHANGE_ITEM_ANIME = 7,		// アイテム化演出
		CHANGE_ITEM_MESSAGE = 8,	// アイテム化完了メッセージ
		END = 9,           		// 終了
	};

	public GameObject 			root;						// ユニットオブジェクトのルートオブジェクト
	public GameObject 			touchArea;					// タッチエリア
	public UI2DSprite 			nguiFade;					// NGUIフェード用スプライト

	private State state;								// ステート
	/// <summary>
	/// Shared by START and END, which each start a fresh 0.3-second timer in StartState.
	/// </summary>
	private WaitTimeObject 			waitTime;					// WaitTimeObject
	private UnitSelectManager		unitSelectManager;				// UnitSelectManager
	private SelectWindow 			selectWindow;					// 選択ダイアログ
	private MessageWindow 			messageWindow;					// メッセージ
	private ConnectObject 			connectObject;					// 通信

	public MonsterChangeItemAnimeWindow	animeWindow;					// アニメウインドウ

	// 表示
	private UnitData 	selectUnitData;				// 選択ユニットデータ
	private GameObject 	unitInfoObj;				// ユニット情報
	private SpriteRenderer 	selectUnitSp; 				// 選択ユニットSprite
	private SpriteRenderer 	itemIconSp; 				// 変換アイテムSprite

	private ChangeItemListMasterData.Data	changeItemMstData;		// アイテム化マスターデータ
	/// <summary>
	/// Set only in StartState of CHANGE_ITEM_SELECT when the unit reaches needLevel1; read later
	/// when building the request, filling storage and starting the animation.
	/// </summary>
	private int				targetItemType;			// モンスターアイテム化時のアイテム種別.
	private int				targetItemId;			// モンスターアイテム化時のアイテムID.

	/// <summary>
	/// Labels are destroyed and buttons cancelled by FinishState and StartState, so each selection
	/// screen starts from empty lists.
	/// </summary>
	private List<NGUILabel>		textList = new List<NGUILabel>();			// テキスト配列
	private List<CommonButton>	buttonList = new List<CommonButton>();			// ボタン配列

	// デバッグ
	private CommonButton debugButton;

	// 初期化
	public void Init() {
		// FindChild returns null for a missing child, so the later .gameObject access throws if
		// UnitInfo, UnitSp or ItemIconSp is absent.
		state = State.NONE;

		unitInfoObj = transform.FindChild("UnitInfo").gameObject;
		selectUnitSp = unitInfoObj.transform.FindChild("UnitSp").gameObject.GetComponent<SpriteRenderer>();
		itemIconSp = unitInfoObj.transform.FindChild("ItemIconSp").gameObject.GetComponent<SpriteRenderer>();

		// アニメウインドウ
		animeWindow.Init();
	}
	
	// 更新
	private void Update() {
		// Input is not read until the 0.3-second timer from StartState has run out.
		if (state == State.START) {
			if (waitTime.checkWaitTime() == true) {
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT) {
			if (unitSelectManager != null) {
				// A non-null selection means a unit was picked; StartState of CHANGE_ITEM_SELECT
				// then closes the picker and sets it to null, which stops this check.
				if (unitSelectManager.getSelectUnit() != null) {
					// ユニットが決定した
					selectUnitData = unitSelectManager.getSelectUnit().getUnitData();

					// 選択ユニットSpriteを更新.
					selectUnitSp.sprite = CharaData.getCharaSprite(selectUnitData.charaId);

					// アイテム化確認を表示
					SetState(State.CHANGE_ITEM_SELECT);
				}
			}
		}
		else if (state == State.CHANGE_ITEM_SELECT) {
		}
		else if (state == State.CHANGE_ITEM_CONFIRM) {
			// Button index 0 confirms. Any other index fades out and re-enters CHANGE_ITEM_SELECT,
			// whose StartState rebuilds the labels and buttons that were removed on leaving it.
			if (selectWindow.checkFinish() == true) {
				if (selectWindow.getSelectButton() == 0) {
					// アイテム化開始
					SetState(State.CHANGE_ITEM_CONNECT);
				}
				else {
					// キャンセル
					FadeOut();

					// アイテム化候補選択へ
					SetState(State.CHANGE_ITEM_SELECT);
				}
			}
		}
		else if (state == State.CHANGE_ITEM_CONNECT) {
			// Result 0 with result state 1 goes to the animation. Result 0 with any other state,
			// or result 1, fades out and ends. Any other result value keeps polling. By this point
			// the unit has already been deleted and saved locally.
			if (connectObject.checkFinish() == true) {
				if (connectObject.getConnectResult() == 0) {
					// 通信に成功
					if (connectObject.getResultState() == 1) {
						// アイテム化成功
						SetState(State.CHANGE_ITEM_ANIME);
					}
					else {
						// アイテム化失敗
						FadeOut();
						SetState(State.END);
					}
				}
				else if (connectObject.getConnectResult() == 1) {
					// 通信エラー
					FadeOut();
					SetState(State.END);
				}
			}
		}
		else if (state == State.CHANGE_ITEM_ANIME) {
			// Returning to START rebuilds the picker from the current user data, so the converted
			// unit no longer appears in the list.
			if(animeWindow.isFinish()) {
				FadeOut();
				SetState(State.START);
			}
		}
		else if (state == State.CHANGE_ITEM_MESSAGE) {
			if (messageWindow.checkFinish() == true) {
				FadeOut();

				// ユニット選択へ
				SetState(State.START);
			}
		}
		else if (state == State.END) {
		
			// Reaching NONE makes CheckFinished return true.
			if (waitTime.checkWaitTime() == true) {
				SetState(State.NONE);
			}
		}
	}

	// ステートを変更
	private void SetState(State nextState) {
		// ステート終了
		FinishState(nextState);

		state = nextState;

		// ステート開始
		StartState();
	}

	// ステート終了
	private void FinishState(State nextState) {
		// Leaving START adds a back button to buttonList, so the next CHANGE_ITEM_SELECT or END
		// cleanup cancels it.
		if (state == State.START) {
			float delay = 0f;

			// 戻るボタン
			CommonButton button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
			button.Open(delay);
			buttonList.Add(button);

			delay += 0.1f;
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CHANGE_ITEM_SELECT) {
			// メニューを非表示
			unitInfoObj.gameObject.SetActive(false);

			for (int i = 0; i < textList.Count; i++) {
				Destroy(textList[i].gameObject);
			}
			textList.Clear();

			for (int i = 0; i < buttonList.Count; i++) {
				buttonList[i].Cancel();
			}
			buttonList.Clear();

			// Uses the same debug-build condition that created the debug button, plus a null
			// check.
			if(Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE && debugButton != null) {
				debugButton.Cancel();
				debugButton = null;
			}
		}
		else if (state == State.CHANGE_ITEM_CONFIRM) {
		}
		else if (state == State.CHANGE_ITEM_CONNECT) {
		}
		else if (state == State.CHANGE_ITEM_ANIME) {
		}
		else if (state == State.CHANGE_ITEM_MESSAGE) {
		}
		else if (state == State.END) {
		}
	}

	// ステート開始
	private void StartState() {
		if (state == State.START) {
			// アイテム化可能なユニットを表示
			List<UnitData> unitDataList =  UserLegionData.Get().getUnitList();
			List<UnitData> itemList = new List<UnitData>();

			// 変換可能なキャラのみを抽出
			foreach(var item in unitDataList) {
				if(item.CheckChangeItemUnit()) {
					itemList.Add(item);
				}
			}

			// ユニット選択を作成
			unitSelectManager = UnitSelectManager.CreateObject(root, 0f, 0f, itemList, false, false, 0, 0);

			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT) {
		}
		else if (state == State.CHANGE_ITEM_SELECT) {

			// 選択画面を閉じる
			if (unitSelectManager != null) {
				unitSelectManager.close();
				unitSelectManager = null;
			}
			
			// Cancels the back button created when leaving START before this state adds its own
			// buttons.
			for (int i = 0; i < buttonList.Count; i++) {
				buttonList[i].Cancel();
			}
			buttonList.Clear();

			// 選択したユニットの情報を表示
			unitInfoObj.gameObject.SetActive(true);

			// 名前を表示
			NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnitData.name, -300, 35, 0);
			label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
			label.setFontSize(26);
			textList.Add(label);

			// 職業を表示
			ClassMasterData.Data classData = ClassMasterData.Get(selectUnitData.classId.Value);
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "職業:" + classData.name, -300, -30, 0);
			label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
			label.setFontSize(24);
			textList.Add(label);

			// レベルを表示
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "Lv:" + selectUnitData.level.Value, -300, -60, 0);
			label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
			label.setFontSize(24);
			textList.Add(label);

			// アイテムを表示
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテム化で獲得出来るアイテム", -300, -90, 0);
			label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
			label.setFontSize(24);
			textList.Add(label);

			// 変換データを取得
			changeItemMstData = ChangeItemListMasterData.Get.GetData(selectUnitData.unitId.Value, selectUnitData.GetUnitMasterData().rare);
			if(changeItemMstData != null) {
				// The highest tier reached wins because needLevel3 is tested first. Example:
				// needLevel1=10, needLevel2=20, needLevel3=30 and level 25 pass the first test,
				// fail 30 and pass 20, so tier 2 is chosen. Level 5 shows "なし".
				if(selectUnitData.level.Value >= changeItemMstData.needLevel1) {
					if(selectUnitData.level.Value >= changeItemMstData.needLevel3) {
						targetItemType = changeItemMstData.itemType3;
						targetItemId = changeItemMstData.itemId3;
					} else if(selectUnitData.level.Value >= changeItemMstData.needLevel2) {
						targetItemType = changeItemMstData.itemType2;
						targetItemId = changeItemMstData.itemId2;
					} else {
						targetItemType = changeItemMstData.itemType1;
						targetItemId = changeItemMstData.itemId1;
					}

					string itemName = string.Empty;
					Sprite itemIconSprite = null;

					// Only ITEM and WEAPON set a name and an icon. Any other type leaves the name
					// empty and itemIconSp showing its previous sprite.
					if(targetItemType == (int)ItemCommonType.ITEM) {
						ItemMasterData.Data item = ItemMasterData.Get(targetItemId);
						itemName = item.name;
						itemIconSprite = ItemMasterData.GetIconSprite(item.imageId);
						itemIconSp.sprite = itemIconSprite;
					} else if(targetItemType == (int)ItemCommonType.WEAPON) { 
						WeaponMasterData.Data weapon = WeaponMasterData.Get(targetItemId);
						itemName = weapon.name;
						itemIconSprite = WeaponMasterData.GetIconSprite(weapon.weaponType, weapon.imageId);
						itemIconSp.sprite = itemIconSprite;
					}

					if(itemIconSprite != null) {
						// Scales the icon so its width matches ICON_SIZE; for example, a
						// 160-pixel-wide sprite gets scale 80/160 = 0.5.
						itemIconSp.transform.localScale = Vector3.one * (ICON_SIZE / itemIconSprite.rect.width);
					}

					// アイテム名を表示
					label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, itemName, -200, -150, 0);
					label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
					label.setFontSize(30);
					textList.Add(label);
				} else {
					// 表示できるアイテムがない
					label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "なし", -200, -150, 0);
					label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
					label.setFontSize(30);
					textList.Add(label);
				}
			} else {
				// 表示できるアイテムがない
				label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "なし", -200, -150, 0);
				label.setFontColor(NGUILabel.FONT_COLOR.WHITE);
				label.setFontSize(30);
				textList.Add(label);
			}

			float delay = 0f;

			// 決定ボタン
			CommonButton button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.CHANGE_ITEM, 170 - 102f, -190, true);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonChangeItem;
			button.Open(delay);
			buttonList.Add(button);

			delay += 0.1f;
	
			// 戻るボタン
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
			button.Open(delay);
			buttonList.Add(button);

			delay += 0.1f;

			// The debug button is parented to this object rather than root, and is not tracked in
			// buttonList.
			if(Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
				// デバッグ用ボタン
				debugButton = CommonButton.CreateObject(base.gameObject, "デバッグ", 170f, DefineData.BACK_BUTTON_POS_2.y, true);
				MyEventListener.Get(debugButton.gameObject).onUp = OnButtonEventDebugAnimetion;
				debugButton.Open();
			}
		}
		else if (state == State.CHANGE_ITEM_CONFIRM) {

			// 操作をロック
			FadeIn();

			// 確認メッセージ
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテム化しますか？\n※所持アイテムは倉庫に送られます", false, true);
		}
		else if (state == State.CHANGE_ITEM_CONNECT) {
			Dictionary<string, object> dicParam = new Dictionary<string, object>();
			dicParam.Add("data_id", selectUnitData.dataId);
			// The change id is sent as -1 when no master row was found.
			dicParam.Add("change_id", changeItemMstData != null ? changeItemMstData.id : -1);
			dicParam.Add("unit_id", selectUnitData.unitId.Value);
			dicParam.Add("rare", selectUnitData.GetUnitMasterData().rare);
			dicParam.Add("level", selectUnitData.level.Value);
			dicParam.Add("get_item_type", targetItemType);
			dicParam.Add("get_item_id", targetItemId);

			// ユニットをアイテム化する
			UserLegionData.Get().addStorageItem(targetItemType, targetItemId);

			// 装備アイテムも倉庫に入れておく
			List<ItemData> equipItem = selectUnitData.equipItem;
			// Entries of type 0 are skipped. Entries of type 1 are moved only when their weapon
			// master passFlag is true. All other types are moved with their count.
			for(int i = 0; i < equipItem.Count; i++) {
				if(equipItem[i].type == 0) {
					continue;
				}
				if(equipItem[i].type == 1) {
					if (!WeaponMasterData.Get(equipItem[i].id).passFlag) {
						continue;
					}
				}
				UserLegionData.Get().addStorageItem(equipItem[i].type, equipItem[i].id, equipItem[i].number, -1);
			}

			// ユニットをユーザ情報から削除する
			UserLegionData.Get().deleteUnitData(selectUnitData);

			// データを保存
			UserLegionData.Get().Save();

			// 通信開始
			connectObject = ConnectObject.createObject(base.gameObject, 36, null, null, false);
			connectObject.dicSendParam = dicParam;
		}
		else if (state == State.CHANGE_ITEM_ANIME) {
			animeWindow.SetStart(selectUnitData.classId.Value, selectUnitData.charaId, targetItemType, targetItemId, selectUnitData.name);
		}
		else if (state == State.CHANGE_ITEM_MESSAGE) {
		}
		else if (state == State.END) {

			// 選択画面を閉じる
			if (unitSelectManager != null) {
				// END can be reached from START, WAIT or CHANGE_ITEM_SELECT through the back
				// button, so it closes the picker and cancels any open buttons.
				unitSelectManager.close();
				unitSelectManager = null;
			}
			
			for (int i = 0; i < buttonList.Count; i++) {
				buttonList[i].Cancel();
			}
			buttonList.Clear();

			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	// フェードイン開始
	private void FadeIn() {
		// touchArea stays active through the whole tween and is disabled only in OnFinish, once
		// the overlay has reached zero.
		touchArea.SetActive(true);
		
		MyTween fade = MyTween.Add(nguiFade.gameObject, 0.3f);
		fade.FadeUIWidget(0.7f);
	}
	
	// フェードアウト開始
	private void FadeOut() {
		MyTween fade = MyTween.Add(nguiFade.gameObject, 0.3f);
		fade.FadeUIWidget(0.0f);
		fade.OnFinish += () => {
			touchArea.SetActive(false);
		};
	}

	// 開始命令
	public void SetStateStart() {
		SetState(State.START);
	}

	// 終了命令
	public void SetStateEnd() {
		SetState(State.END);
	}

	// 終了チェック
	public bool CheckFinished() {
		return ((state == State.NONE) ? true : false);
	}

	// 戻るボタン
	private void OnButtonBack(GameObject _go) {

		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// Back from the item screen returns to unit selection; back from any other state closes
		// the window.
		if (state == State.CHANGE_ITEM_SELECT) {
			SetState(State.START);
		}
		else {
			SetState(State.END);
		}
	}

	// アイテム化ボタン
	private void OnButtonChangeItem(GameObject _go) {

		// 変換できるアイテムがない
		if (changeItemMstData == null || selectUnitData.level.Value < changeItemMstData.needLevel1) {
			return;
		}

		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// アイテム化に移動
		SetState(State.CHANGE_ITEM_CONFIRM);
	}
	/// <summary>
	/// Jumps straight to the animation with the current unit and the last computed target item,
	/// skipping confirmation and connection. FadeIn is called here because CHANGE_ITEM_CONFIRM,
	/// which normally fades in, is bypassed.
	/// </summary>
	private void OnButtonEventDebugAnimetion(GameObject go) {
		FadeIn();
		SetState(State.CHANGE_ITEM_ANIME);
	}
}

/*
 * Sends one JSON request to a numbered server API and applies the reply to the game's data
 * singletons. createObject attaches a ConnectObject under a parent; the caller then sets
 * dicSendParam and flags before Unity calls Start, which starts the Send coroutine. Send posts the
 * body from CreateSendData, parses the reply and, on a network or parse failure, can ask the
 * player whether to retry; callers poll checkFinish, then read getConnectResult, getResultState
 * and parseMsg. The public static exec values are shared by every instance and go into every
 * request until overwritten.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

/// <summary>
/// サーバー通信。createObject で作られ、1回リクエストを送り、checkFinish で終了を待つ。
/// 送信内容は dicSendParam と exec_* の値、受信内容は parseMsg に入り、各データへ反映する。
/// </summary>
public class ConnectObject : MonoBehaviour
{
	/// <summary>
	/// These numbers are what the server returns in result; only RESULT_SUCCESS makes Parse apply
	/// the reply.
	/// </summary>
	public const int RESULT_SUCCESS = 0;
	public const int RESULT_ERROR = 1;
	public const int RESULT_USER_NONE = 2;

	// 通信結果
	public enum Result
	{
		SUCCESS = RESULT_SUCCESS,
		ERROR = RESULT_ERROR,
		USER_NONE = RESULT_USER_NONE,
	}

	// サーバー側の処理結果
	public enum ResultState
	{
		/// <summary>
		/// resultState falls back to NG when the reply carries no result_state.
		/// </summary>
		NG = 0,
		OK = 1,
		AUTH_ERROR = 2,
	}

	// 接続先
	public enum API
	{
		/// <summary>
		/// Values match the API_* constants where both exist; for example STAGE_START and
		/// API_STAGE_START are both 4.
		/// </summary>
		QUEST_MAIN = 1,
		STAGE_START = 4,
		ITEM_USE_ITEM = 6,
		NEWS = 8,
		MESSAGE = 9,
		CONNECTING = 11,
	}

	public enum Connect
	{
		JEMUSHOP_GET = 49,
		JEMUSHOP_EXEC = 50,
	}

	public enum ParamNo
	{
		GET_SHOP_NEW_FLG = 1,
		SUB_CHAPTER_START = 4,
	}

	public enum Mode
	{
		EVOLUTION = 44,
	}

	// セーブ通信のオプション
	[Flags]
	public enum ExecSaveOptions
	{
		/// <summary>
		/// Options combine bitwise and are sent as one integer in save_options; CAMP | PURCHASE,
		/// for example, sends 9.
		/// </summary>
		NONE = 0,
		CAMP = 1,
		out_SaveEnd = 2,
		change_trg21 = 4,
		PURCHASE = 8,
		AC_COIN = 16,
		PRESENT_BOX = 32,
	}

	// 接続番号
	const int API_STATE = 1;
	/// <summary>
	/// apiNo is compared against these in CreateSendData and Apply; a number with no case here is
	/// still sent, but its reply only updates user status, general parameters and quest status.
	/// </summary>
	const int API_USER_DATA = 2;
	const int API_SAVE = 3;
	const int API_STAGE_START = 4;
	const int API_STAGE_CLEAR = 5;
	const int API_NEWS = 8;
	const int API_MESSAGE = 9;
	const int API_MESSAGE_RECEIVE = 10;
	const int API_USER_LIST = 23;
	const int API_FRIEND_LIST = 24;
	const int API_FRIEND_REQUEST_LIST = 25;
	const int API_FRIEND_APPROVAL_LIST = 26;
	const int API_USER_DATA_TARGET = 32;
	const int API_RANKING = 33;
	const int API_EXEC_SAVE = 34;
	const int API_RESOURCE_LIST = 57;
	const int API_MASTER_1 = 58;
	const int API_MASTER_2 = 59;

	// サーバーへ送るセーブデータ（UserLegionData が PlayerPrefs に書くもの）
	static readonly string[] SAVE_STRING_KEYS = { "UserData", "boxGiftData", "unitData", "storageItemList", "logItem" };
	/// <summary>
	/// These keys are sent for API_SAVE and API_EXEC_SAVE and written back by ApplySave; integer
	/// values travel as strings in both directions.
	/// </summary>
	static readonly string[] SAVE_INT_KEYS = { "uDIdIndex", "uCounter" };

	// 通信で送る値
	public static string targetUserId = string.Empty;
	/// <summary>
	/// Static, so a value set for one request stays and is sent with every later request of any API
	/// until reset.
	/// </summary>
	public static string exec_check_word_name = string.Empty;
	public static string exec_code_input_code = string.Empty;
	public static string get_message_id = string.Empty;
	public static int exec_item_use_item;
	public static int exec_item_use_turn_num;
	public static int exec_item_use_dead_unit_id;
	public static int exec_stamina_action;
	public static int exec_stamina_value;
	public static int exec_gold_value;
	public static int exec_persuade_target_unit_id;
	public static int exec_persuade_price_id;
	public static int record_1;
	public static int record_3;

	public Dictionary<string, object> dicSendParam;
	/// <summary>
	/// Holds the whole decoded reply after a successful parse, even when result is not success, so
	/// callers can read extra keys.
	/// </summary>
	public Dictionary<string, object> parseMsg = new Dictionary<string, object>();
	public bool getGeneralParamFlg;
	public bool firstConnectFlag;
	public ExecSaveOptions execSaveOptions;
	public Action onStartRetry;
	public Action onEndRetry;

	private int apiNo;
	private FadeObject fade;
	private Loading loading;
	private bool retryFlag;
	private bool drawLoadingFlag = true;
	private bool finishFlag;
	/// <summary>
	/// Starts as RESULT_ERROR so a finished request that never parsed a reply reports an error.
	/// </summary>
	private int connectResult = RESULT_ERROR;
	private int resultState;

	/// <summary>
	/// 通信オブジェクトを作る（通信元、接続先、フェード、ローディング、エラー時に再通信を聞くか）
	/// </summary>
	public static ConnectObject createObject(GameObject _parent, int _apiNo, FadeObject _fade = null, Loading _loading = null, bool _retryFlag = true) {
		GameObject go = new GameObject("ConnectObject_" + _apiNo);
		// The object hangs under _parent, so destroying the parent also removes the request.
		go.transform.parent = _parent.transform;
		ConnectObject connectObject = go.AddComponent<ConnectObject>();
		connectObject.apiNo = _apiNo;
		// fade and loading are used only in Send's check for whether to create its own loading
		// indicator.
		connectObject.fade = _fade;
		connectObject.loading = _loading;
		connectObject.retryFlag = _retryFlag;
		return connectObject;
	}

	// ローディング表示と再通信確認の有無
	public void setdDrawLoadingFlag(bool _drawLoadingFlag, bool _retryFlag) {
		// drawLoadingFlag only has effect before Start runs, because Send reads it once at its
		// start; retryFlag is read on each failure.
		drawLoadingFlag = _drawLoadingFlag;
		retryFlag = _retryFlag;
	}

	public bool checkFinish() {
		return finishFlag;
	}

	public int getConnectResult() {
		return connectResult;
	}

	public int getResultState() {
		return resultState;
	}

	// レビューページを開く
	public static void ReviewGuide() {
		Application.OpenURL(ServerDefine.URL + "review/");
	}

	void Start() {
		StartCoroutine(Send());
	}

	IEnumerator Send() {
		Loading drawLoading = null;
		// A loading indicator is created only when requested and the caller gave neither a fade
		// nor a Loading of its own, and it is destroyed after the loop.
		if(drawLoadingFlag && loading == null && fade == null) {
			drawLoading = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
		}

		while(true) {
			// The body is rebuilt on every attempt, so static exec values changed during a retry
			// prompt are sent on the retry.
			byte[] postData = Encoding.UTF8.GetBytes(Json.Serialize(CreateSendData()));
			WWW www = new WWW(ServerDefine.GetApiUrl(apiNo), postData);
			while(!www.isDone) {
				yield return null;
			}

			// Only a transport error or an unparseable reply counts as failure; a parsed reply
			// with an error result ends the loop without a retry prompt.
			if(string.IsNullOrEmpty(www.error) && Parse(www.text)) {
				break;
			}
			Debug.Log("ConnectObject " + apiNo + " error : " + www.error);
			connectResult = RESULT_ERROR;
			if(!retryFlag) {
				break;
			}

			// 再通信の確認
			if(onStartRetry != null) onStartRetry();
			SelectWindow selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信エラーが発生しました\n再通信を行いますか？", SelectWindow.getHeight(2), true);
			// Send stays suspended, one frame at a time, until the player picks a button.
			while(!selectWindow.checkFinish()) {
				yield return null;
			}
			// Button 0 loops to resend; any other button gives up, calls onEndRetry and leaves
			// connectResult at RESULT_ERROR.
			if(selectWindow.getSelectButton() != 0) {
				if(onEndRetry != null) onEndRetry();
				break;
			}
		}

		if(drawLoading != null) {
			Destroy(drawLoading.gameObject);
		}
		// Set on every exit path: success, give-up or a failure with retry turned off.
		finishFlag = true;
	}

	// 送信データ
	Dictionary<string, object> CreateSendData() {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("user_id", UserLegionData.Get().userId);
		// A null dicSendParam is sent as an empty object.
		data.Add("params", dicSendParam != null ? dicSendParam : new Dictionary<string, object>());
		data.Add("general_param", GeneralParamData.Get.GetSendData());
		data.Add("first_connect", firstConnectFlag ? 1 : 0);
		data.Add("save_options", (int)execSaveOptions);

		Dictionary<string, object> exec = new Dictionary<string, object>();
		exec.Add("target_user_id", targetUserId);
		exec.Add("check_word_name", exec_check_word_name);
		exec.Add("code_input_code", exec_code_input_code);
		exec.Add("message_id", get_message_id);
		exec.Add("item_use_item", exec_item_use_item);
		exec.Add("item_use_turn_num", exec_item_use_turn_num);
		exec.Add("item_use_dead_unit_id", exec_item_use_dead_unit_id);
		exec.Add("stamina_action", exec_stamina_action);
		exec.Add("stamina_value", exec_stamina_value);
		exec.Add("gold_value", exec_gold_value);
		exec.Add("persuade_target_unit_id", exec_persuade_target_unit_id);
		exec.Add("persuade_price_id", exec_persuade_price_id);
		exec.Add("record_1", record_1);
		exec.Add("record_3", record_3);
		exec.Add("box_item_add", DefineData.BASENUM_BOX_ITEM);
		exec.Add("box_unit_add", DefineData.BASENUM_BOX_UNIT);
		// The exec block also reads the current quest selection and ranking ID from GlobalData at
		// send time.
		exec.Add("ranking_id", GlobalData.Get().getRankingId);
		exec.Add("quest_type_id", GlobalData.Get().selectQuestTypeId);
		exec.Add("chapter_id", GlobalData.Get().selectChapterId);
		exec.Add("stage_id", GlobalData.Get().selectStageId);
		exec.Add("stage_clear_flag", GlobalData.Get().selectStageClearFlag);
		data.Add("exec", exec);

		// Only the two save APIs carry the device's PlayerPrefs save; integer keys become strings,
		// and missing keys are sent as an empty string or "0".
		if(apiNo == API_SAVE || apiNo == API_EXEC_SAVE) {
			Dictionary<string, object> save = new Dictionary<string, object>();
			foreach(string key in SAVE_STRING_KEYS) {
				save.Add(key, PlayerPrefs.GetString(key, string.Empty));
			}
			foreach(string key in SAVE_INT_KEYS) {
				save.Add(key, PlayerPrefs.GetInt(key, 0).ToString());
			}
			data.Add("save", save);
		}
		return data;
	}

	// 受信データの解析と反映
	bool Parse(string _text) {
		// A reply that is not a JSON object or lacks result counts as a failed attempt and, with
		// retryFlag, brings up the retry prompt.
		Dictionary<string, object> msg = Json.Deserialize(_text) as Dictionary<string, object>;
		if(msg == null || !msg.ContainsKey("result")) {
			return false;
		}
		parseMsg = msg;
		// result and result_state must be JSON strings, because they are cast to string before
		// int.Parse; a numeric JSON value makes the cast throw.
		connectResult = int.Parse((string)msg["result"]);
		resultState = msg.ContainsKey("result_state") ? int.Parse((string)msg["result_state"]) : (int)ResultState.NG;
		if(connectResult == RESULT_SUCCESS) {
			Apply(msg);
		}
		return true;
	}

	void Apply(Dictionary<string, object> msg) {
		// Read before user_status overwrites the level, so API_STAGE_CLEAR can detect a level up;
		// 9 before and 10 after sets levelUpFlag to 1.
		int beforeLevel = UserLegionData.Get().userLevel;
		if(msg.ContainsKey("user_status")) {
			ApplyUserStatus((Dictionary<string, object>)msg["user_status"]);
		}
		// general_param in a reply is ignored unless the caller set getGeneralParamFlg.
		if(getGeneralParamFlg && msg.ContainsKey("general_param")) {
			GeneralParamData.Get.LoadServerData((Dictionary<string, object>)msg["general_param"]);
		}
		if(msg.ContainsKey("quest_status")) {
			UserLegionData.Get().questStatus = int.Parse((string)msg["quest_status"]);
			// quest_status_text becomes null when absent, so an old text is not kept.
			UserLegionData.Get().questStatusText = msg.ContainsKey("quest_status_text") ? (string)msg["quest_status_text"] : null;
		}

		switch(apiNo) {
		case API_STATE:
			// 各章・節の進行状況（BEGIN/CLEAR/LOCK/DISP）、イベント・サブクエストも
			if(GetMaster(msg).ContainsKey(MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER)) {
				QuestMainMasterData.Get.LoadServerData(GetTable(GetMaster(msg), MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER), GetTable(GetMaster(msg), MasterDataFileName.MASTER_QUEST_MAIN_SECTION));
			}
			if(GetMaster(msg).ContainsKey("questEventChapter")) {
				QuestEventMasterData.Get.LoadServerData(GetTable(GetMaster(msg), "questEventChapter"), GetTable(GetMaster(msg), "questEventSection"));
			}
			if(GetMaster(msg).ContainsKey("questSubChapter")) {
				QuestSubMasterData.Get.LoadServerData(GetTable(GetMaster(msg), "questSubChapter"), GetTable(GetMaster(msg), "questSubSection"));
			}
			break;
		case API_USER_DATA:
			// 端末にセーブがないときだけサーバーのセーブで復元する
			if(msg.ContainsKey("save") && PlayerPrefs.GetString("unitData", string.Empty).Length == 0) {
				ApplySave((Dictionary<string, object>)msg["save"]);
			}
			break;
		case API_STAGE_START:
			if(msg.ContainsKey("stage_token_id")) {
				UserLegionData.Get().stageTokenId = (string)msg["stage_token_id"];
			}
			break;
		case API_STAGE_CLEAR:
			UserLegionData.Get().sectionRewardList = GetItemList(msg, "section_reward");
			UserLegionData.Get().chapterRewardList = GetItemList(msg, "chapter_reward");
			// Missing clear flags become 0, and the quest-select copies take the same values.
			GlobalData.Get().section_clear_flag = msg.ContainsKey("section_clear_flag") ? int.Parse((string)msg["section_clear_flag"]) : 0;
			GlobalData.Get().chapter_clear_flag = msg.ContainsKey("chapter_clear_flag") ? int.Parse((string)msg["chapter_clear_flag"]) : 0;
			GlobalData.Get().quest_select_section_clear_flag = GlobalData.Get().section_clear_flag;
			GlobalData.Get().quest_select_chapter_clear_flag = GlobalData.Get().chapter_clear_flag;
			if(beforeLevel < UserLegionData.Get().userLevel) {
				GlobalData.Get().levelUpFlag = 1;
			}
			break;
		case API_NEWS:
			LoadTable(GetMaster(msg), "news", NewsMasterData.Get.LoadServerData);
			LoadTable(GetMaster(msg), "bigNews", BigNewsMasterData.Get.LoadServerData);
			break;
		case API_MESSAGE:
			// The message list is cleared first, so each reply replaces it rather than adding to
			// it.
			UserMessageData.Get().clear();
			if(msg.ContainsKey("message_list")) {
				foreach(KeyValuePair<string, object> pair in (Dictionary<string, object>)msg["message_list"]) {
					UserMessageData.Get().addMessage(CreateMessage((Dictionary<string, object>)pair.Value));
				}
			}
			break;
		case API_MESSAGE_RECEIVE:
			// 受け取ったプレゼントはギフトボックスに入れて受け取り処理をする
			if(msg.ContainsKey("gift")) {
				Dictionary<string, object> gift = (Dictionary<string, object>)msg["gift"];
				UserLegionData data = UserLegionData.Get();
				if(data.boxGiftDataList == null) {
					data.boxGiftDataList = new List<UserLegionData.BoxGiftData>();
				}
				UserLegionData.BoxGiftData boxGift = new UserLegionData.BoxGiftData();
				// The new gift's index is the list count before adding, keeping indices 0..n-1 in
				// order; the gift is saved at once with an empty date.
				boxGift.index = data.boxGiftDataList.Count;
				boxGift.type = int.Parse((string)gift["type"]);
				boxGift.id = int.Parse((string)gift["id"]);
				boxGift.count = int.Parse((string)gift["count"]);
				boxGift.date = string.Empty;
				data.boxGiftDataList.Add(boxGift);
				data.Save(true);
			}
			break;
		case API_USER_LIST:
		case API_USER_DATA_TARGET:
			// Entries are added without clearing the lists first in this method.
			foreach(UserFriendData.Data friend in GetFriendList(msg, "user_list")) {
				UserFriendData.Get().addUser(friend);
			}
			break;
		case API_FRIEND_LIST:
			foreach(UserFriendData.Data friend in GetFriendList(msg, "friend_list")) {
				UserFriendData.Get().addFriend(friend);
			}
			break;
		case API_FRIEND_REQUEST_LIST:
			foreach(UserFriendData.Data friend in GetFriendList(msg, "friend_list")) {
				UserFriendData.Get().addRequest(friend);
			}
			break;
		case API_FRIEND_APPROVAL_LIST:
			foreach(UserFriendData.Data friend in GetFriendList(msg, "friend_list")) {
				UserFriendData.Get().addApproval(friend);
			}
			break;
		case API_RANKING:
			// A missing ranking_list builds the ranking from an empty table.
			RankingData.CreateRankingList(msg.ContainsKey("ranking_list") ? (Dictionary<string, object>)msg["ranking_list"] : new Dictionary<string, object>());
			break;
		case API_RESOURCE_LIST:
			// This reply must contain assetbundle, since it is read without a key check.
			GlobalData.Get().dicAssetbundle = (Dictionary<string, object>)msg["assetbundle"];
			LoadTable(GetMaster(msg), "dataVersionUpdate", DataVersionUpdateMasterData.Get.LoadServerData);
			break;
		case API_MASTER_1:
			LoadMasterData1(GetMaster(msg));
			break;
		case API_MASTER_2:
			LoadMasterData2(GetMaster(msg));
			break;
		}
	}

	Dictionary<string, object> GetMaster(Dictionary<string, object> msg) {
		// Missing master or table sections become empty dictionaries, so lookups can be chained
		// without null checks.
		return msg.ContainsKey("master") ? (Dictionary<string, object>)msg["master"] : new Dictionary<string, object>();
	}

	Dictionary<string, object> GetTable(Dictionary<string, object> master, string _name) {
		return master.ContainsKey(_name) ? (Dictionary<string, object>)master[_name] : new Dictionary<string, object>();
	}

	// 送られてきた表だけ反映する
	void LoadTable(Dictionary<string, object> master, string _name, Action<Dictionary<string, object>> _load) {
		// Tables absent from the reply are skipped, leaving that master data as it was.
		if(master.ContainsKey(_name)) {
			_load((Dictionary<string, object>)master[_name]);
		}
	}

	// マスターデータ（前半）：受け取ったものを保存する（名前は MasterDataFileName）
	void LoadMasterData1(Dictionary<string, object> master) {
		LoadTable(master, MasterDataFileName.MASTER_UNIT, UnitMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_CLASS, ClassMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_CLASS_CHANGE, ClassChangeMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_EVOLUTION, EvolutionMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_CHANGE_ITEM, ChangeItemListMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_WEAPON, WeaponMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_WEAPON_MIX, WeaponCompMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_WEAPON_MIX_RANDOM, WeaponCompRandomMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_WEAPON_STRENGTH, WeaponStrengthMasterData.Get.LoadServerStrengthData);
		LoadTable(master, "weaponStrengthRandom", WeaponStrengthMasterData.Get.LoadServerRandomData);
		LoadTable(master, MasterDataFileName.MASTER_ITEM, ItemMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_SKILL, SkillMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_SKILL_LEARING, SkillLearningMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_EXP_TABLE, ExpTableMasterData.Instance.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_CHARA, CharaData.Instance.LoadServerData);
	}

	// マスターデータ（後半）
	void LoadMasterData2(Dictionary<string, object> master) {
		LoadTable(master, MasterDataFileName.MASTER_QUEST_UNLOCK, QuestUnlockMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_MENU_UNLOCK, MenuUnlockMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_HUNT, HuntMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_HUNT_UNLOCK, HuntUnlockMasterData.Get.LoadServerData);
		// Item hunt data loads only when its main table is present; its list and unlock tables
		// default to empty.
		if(master.ContainsKey(MasterDataFileName.MASTER_ITEM_HUNT)) {
			ItemHuntMasterData.Get.LoadServerData(GetTable(master, MasterDataFileName.MASTER_ITEM_HUNT_LIST), GetTable(master, MasterDataFileName.MASTER_ITEM_HUNT_UNLOCK), GetTable(master, MasterDataFileName.MASTER_ITEM_HUNT));
		}
		LoadTable(master, MasterDataFileName.MASTER_PURCHASE, PurchaseMasterData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_LEVELUP_MESSAGE, UnitLinesLevelUpData.Get.LoadServerData);
		LoadTable(master, MasterDataFileName.MASTER_PERSUASION_MESSAGE, UnitLinesPersuasionData.Get.LoadServerData);
		if(master.ContainsKey(MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER)) {
			// This path calls LoadServerDataAll, while API_STATE calls LoadServerData with the
			// same two tables.
			QuestMainMasterData.Get.LoadServerDataAll(GetTable(master, MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER), GetTable(master, MasterDataFileName.MASTER_QUEST_MAIN_SECTION));
		}
		if(master.ContainsKey("questSubChapter")) {
			QuestSubMasterData.Get.LoadServerData(GetTable(master, "questSubChapter"), GetTable(master, "questSubSection"));
		}
		if(master.ContainsKey("questEventChapter")) {
			QuestEventMasterData.Get.LoadServerData(GetTable(master, "questEventChapter"), GetTable(master, "questEventSection"));
		}
		LoadTable(master, "questDelivery", QuestDeliveryMasterData.Get.LoadServerData);
		LoadTable(master, "shop", ShopData.Get().LoadServerData);
	}

	// ユーザー状態
	void ApplyUserStatus(Dictionary<string, object> s) {
		UserLegionData data = UserLegionData.Get();
		// Every key here must be present, and numeric values must be strings for int.Parse.
		data.userId = (string)s["user_id"];
		data.friendId = (string)s["friend_id"];
		data.userName = (string)s["name"];
		data.userLevel = int.Parse((string)s["level"]);
		data.userExp = int.Parse((string)s["exp"]);
		data.userExpMax = int.Parse((string)s["exp_max"]);
		data.actionPowerMax.Value = int.Parse((string)s["action_power_max"]);
		data.oneActionRecoveryTime.Value = int.Parse((string)s["one_action_recovery_time"]);
		data.oneActionAct.Value = int.Parse((string)s["one_action_act"]);
		// action_power and recovery_time go together to setRecoveryTime rather than into separate
		// fields.
		data.setRecoveryTime(int.Parse((string)s["action_power"]), int.Parse((string)s["recovery_time"]));
		data.setChargeMoneyHand(int.Parse((string)s["charge_money"]));
		GlobalData.Get().paymentGoldNum = int.Parse((string)s["payment_gold"]);
		GlobalData.Get().freeGoldNum = int.Parse((string)s["free_gold"]);
		data.boxItemMax.Value = int.Parse((string)s["box_item_max"]);
		data.boxUnitMax.Value = int.Parse((string)s["box_unit_max"]);
		data.friendMax.Value = int.Parse((string)s["friend_max"]);
		data.setUnitLevelCap(int.Parse((string)s["unit_level_cap"]));
		// Only the string 1 sets preCodeFlag; any other value clears it.
		data.preCodeFlag = (string)s["pre_code_flag"] == "1";
	}

	// セーブデータを端末に書いて読み直す
	void ApplySave(Dictionary<string, object> save) {
		foreach(string key in SAVE_STRING_KEYS) {
			if(save.ContainsKey(key)) PlayerPrefs.SetString(key, (string)save[key]);
		}
		foreach(string key in SAVE_INT_KEYS) {
			if(save.ContainsKey(key)) PlayerPrefs.SetInt(key, int.Parse((string)save[key]));
		}
		PlayerPrefs.Save();
		// Reloading UserLegionData makes the in-memory data match the save just written.
		UserLegionData.Get().Load();
	}

	List<ItemData> GetItemList(Dictionary<string, object> msg, string _key) {
		if(!msg.ContainsKey(_key)) {
			// Unlike GetFriendList, a missing key yields null, so reward lists are null rather
			// than empty when the reply omits them.
			return null;
		}
		List<ItemData> list = new List<ItemData>();
		foreach(KeyValuePair<string, object> pair in (Dictionary<string, object>)msg[_key]) {
			Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
			ItemData item = new ItemData();
			item.type = int.Parse((string)values["type"]);
			item.id = int.Parse((string)values["id"]);
			item.number = int.Parse((string)values["number"]);
			list.Add(item);
		}
		return list;
	}

	List<UserFriendData.Data> GetFriendList(Dictionary<string, object> msg, string _key) {
		List<UserFriendData.Data> list = new List<UserFriendData.Data>();
		if(!msg.ContainsKey(_key)) {
			return list;
		}
		foreach(KeyValuePair<string, object> pair in (Dictionary<string, object>)msg[_key]) {
			Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
			UserFriendData.Data friend = new UserFriendData.Data();
			friend.userId = (string)values["user_id"];
			friend.usreName = (string)values["name"];
			friend.userLevel = int.Parse((string)values["level"]);
			friend.unitId = int.Parse((string)values["unit_id"]);
			friend.unitClassId = int.Parse((string)values["unit_class_id"]);
			friend.unitLevel = int.Parse((string)values["unit_level"]);
			friend.updateTime = (string)values["update_time"];
			friend.unitData = new UnitData();
			// Each entry builds a fresh UnitData from unit_id alone; class and level stay in the
			// friend's own fields.
			friend.unitData.createUnitData(friend.unitId);
			list.Add(friend);
		}
		return list;
	}

	UserMessageData.Data CreateMessage(Dictionary<string, object> values) {
		UserMessageData.Data data = new UserMessageData.Data();
		// All nine fields are required; receipt, protect and the gift target values are parsed
		// from strings.
		data.messageId = (string)values["message_id"];
		data.title = (string)values["title"];
		data.body = (string)values["body"];
		data.time = (string)values["time"];
		data.receipt = int.Parse((string)values["receipt"]);
		data.protect = int.Parse((string)values["protect"]);
		data.gift_target_type = int.Parse((string)values["gift_target_type"]);
		data.gift_target_id = int.Parse((string)values["gift_target_id"]);
		data.gift_target_count = int.Parse((string)values["gift_target_count"]);
		return data;
	}
}

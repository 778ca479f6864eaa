/*
 * Holds quest unlock conditions grouped by quest type and then by quest id, each entry a subclass
 * of UnlockData that checks one requirement against the player's current state. The shared
 * instance loads a comma-separated text asset on first access to Get, unless the development
 * master-data state is NONE_MASTER_DATA. LoadStorageData replaces that content from a stored JSON
 * file, and LoadServerData only writes that file, so a LoadStorageData call is needed before
 * server data takes effect. CheckUnlock combines a quest's conditions with AND, and
 * GetUnlockMessage reports each condition's result and message.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class QuestUnlockMasterData
{
	private const string DATA_FILE_NAME_UNLOCK = "questUnlock";
	private const string MST_DATA_NAME = "MstDataQuestUnlock";
	private static QuestUnlockMasterData instance;
    public enum QuestType {
		MAIN_CHAPTER = 1,
		MAIN_SECTION = 2,
		SUB_CHAPTER = 3,
		SUB_SECTION = 4,

		EVENT_CHAPTER = 10,
		EVENT_SECTION = 11,

		DELIVERY = 20,
	};

	public enum UnlockType {
		MAIN_QUEST_CLEAR = 1,
		SUB_QUEST_CLEAR = 2,
		NEED_LEVEL = 3,
		NEED_UNIT = 4,
		EVENT_QUEST_CLEAR = 5,
        DELIVERY_QUEST_CLEAR = 6,
	};

	/// <summary>
	/// Maps quest type to quest id to a list of conditions kept in load order; that order matters
	/// to CheckUnlock's key shortcut.
	/// </summary>
	private Dictionary<QuestType, Dictionary<int, List<UnlockData>>> dic;

	public QuestUnlockMasterData() {}
	public static QuestUnlockMasterData Get
	{
		get
		{
			if(instance == null) {
				instance = new QuestUnlockMasterData();
				instance.Load();
			}
        	return instance;
		}
	}

	private void Load()
	{
		dic = new Dictionary<QuestType, Dictionary<int, List<UnlockData>>>();

		// 初回データ時は読み込まない
		if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.NONE_MASTER_DATA) {
			return;
		}

		TextAsset dataResouces = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_UNLOCK, ".txt");
		if( dataResouces == null ) return;

		TextReader reader = new StringReader(dataResouces.text);
		string line;
		while((line = reader.ReadLine()) != null) {
			// Reading stops at the first empty line.
			if(line.Length == 0) break;
			string[] values = line.Split(',');
			UnlockData data = CreateData(values);
			// A row with an unknown unlock type produces no entry.
			if( data == null ) continue;

			if (!dic.ContainsKey(data.questType)) {
				dic.Add(data.questType, new Dictionary<int, List<UnlockData>>());
			}
			if (!dic[data.questType].ContainsKey(data.questId)) {
				dic[data.questType].Add(data.questId, new List<UnlockData>());
			}
			dic[data.questType][data.questId].Add(data);
		}
		reader.Close();
	}

	/// <summary>
	/// Returns false when no stored file exists or when any parse or cast fails, and the exception
	/// is logged. Because dic is cleared before parsing, a failure can leave it partly filled.
	/// </summary>
	public bool LoadStorageData()
	{
		try {
			string stringData = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_QUEST_UNLOCK);
			if (stringData == null) return false;
			Dictionary<string, object> jsonObject = ConvertDictionary.GetDict(stringData);

			if (dic == null) dic = new Dictionary<QuestType, Dictionary<int, List<UnlockData>>>();
			else dic.Clear();
			
			foreach (var pair in jsonObject)
			{
				Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
				int id = int.Parse((string)values["id"]);
				// Casting an int to an enum does not check the value, so an unknown unlock type
				// falls to the default branch and the row is skipped.
				QuestType questType = (QuestType)(int.Parse((string)values["quest_type"]));
				int questId = int.Parse((string)values["quest_id"]);
				UnlockType unlockType = (UnlockType)(int.Parse((string)values["unlock_type"]));
				int unlockKey = int.Parse((string)values["unlock_key"]);
				string unlockMessage = (string)values["unlock_message"];
				UnlockData data = null;
				switch (unlockType) {
				case UnlockType.MAIN_QUEST_CLEAR:
					data = new MainQuestClearUnlockData{ sectionId = int.Parse((string)values["unlock_conditional"]) };
					break;
				case UnlockType.SUB_QUEST_CLEAR:
					data = new SubQuestClearUnlockData { sectionId = int.Parse((string)values["unlock_conditional"]) };
					break;
				case UnlockType.NEED_LEVEL:
					data = new NeedLevelUnlockData { needLevel = int.Parse((string)values["unlock_conditional"]) };
					break;
				case UnlockType.NEED_UNIT:
					data = new NeedUnitUnlockData { unitId = int.Parse((string)values["unlock_conditional"]) };
					break;

				case UnlockType.EVENT_QUEST_CLEAR:
					data = new EventQuestClearUnlockData { sectionId = int.Parse((string)values["unlock_conditional"]) };
					break;
                case UnlockType.DELIVERY_QUEST_CLEAR:
                    data = new DeliveryQuestClearUnlockData { sectionId = int.Parse((string)values["unlock_conditional"]) };
                    break;
				default:
					break;
				}

				if (data != null) {
					data.id = id;
					data.questType = questType;
					data.questId = questId;
					data.unlockType = unlockType;
					data.unlockKey = unlockKey;
					data.unlockMessage = unlockMessage;

					if (!dic.ContainsKey(data.questType)) {
						dic.Add(data.questType, new Dictionary<int, List<UnlockData>>());
					}
					if (!dic[data.questType].ContainsKey(data.questId)) {
						dic[data.questType].Add(data.questId, new List<UnlockData>());
					}
					dic[data.questType][data.questId].Add(data);
				}
			}
		}
		catch (Exception ex) {
			Debug.Log("Error:" + GetType().FullName + ":" + ex);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only persists the payload. The in-memory conditions stay unchanged until LoadStorageData
	/// reads the file back.
	/// </summary>
	public void LoadServerData(Dictionary<string, object> values)
	{
		// 一応、でーたは保存しておく
		MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_QUEST_UNLOCK, ConvertDictionary.GetLine(values));
	}

	/// <summary>
	/// Column order is id, quest type, quest id, unlock type, condition value, unlock key, message.
	/// The condition column is read only inside a known case; for an unknown type, the null result
	/// makes Load skip the row.
	/// </summary>
	private UnlockData CreateData(string[] values)
	{
		int idx = 0;

		int id = int.Parse(values[idx++]);
		QuestType questType = (QuestType)(int.Parse(values[idx++]));
		int questId = int.Parse(values[idx++]);
		UnlockType unlockType = (UnlockType)(int.Parse(values[idx++]));

		UnlockData data = null;
		switch (unlockType) {
		case UnlockType.MAIN_QUEST_CLEAR:
			data = new MainQuestClearUnlockData{ sectionId = int.Parse(values[idx++]) };
			break;
		case UnlockType.SUB_QUEST_CLEAR:
			data = new SubQuestClearUnlockData { sectionId = int.Parse(values[idx++]) };
			break;
		case UnlockType.NEED_LEVEL:
			data = new NeedLevelUnlockData { needLevel = int.Parse(values[idx++]) };
			break;
		case UnlockType.NEED_UNIT:
			data = new NeedUnitUnlockData { unitId = int.Parse(values[idx++]) };
			break;

		case UnlockType.EVENT_QUEST_CLEAR:
			data = new EventQuestClearUnlockData { sectionId = int.Parse(values[idx++]) };
			break;

		case UnlockType.DELIVERY_QUEST_CLEAR:
            data = new DeliveryQuestClearUnlockData { sectionId = int.Parse(values[idx++]) };
			break;
		default:
			break;
		}
		int unlockKey = int.Parse(values[idx++]);
		string unlockMessage = values[idx++];
		if (data != null) {
			data.id = id;
			data.questType = questType;
			data.questId = questId;
			data.unlockType = unlockType;
			data.unlockKey = unlockKey;
			data.unlockMessage = unlockMessage;
		}
		return data;
	}

	public class UnlockData
	{
		public int id;
		public QuestType questType;
		public int questId;
		public UnlockType unlockType;
		public int unlockKey;
		public string unlockMessage;

		/// <summary>
		/// The base condition reports locked and has no message; the loaders only ever create
		/// subclasses.
		/// </summary>
		public virtual bool CheckUnlok() { return false; }
		public virtual string GetUnlockMessage() { return string.Empty; }
	}

	public class MainQuestClearUnlockData : UnlockData
	{
		public int sectionId;
		public override bool CheckUnlok() {
			return QuestPlayData.Get.GetMainSection(sectionId).clearFlg;
		}
		public override string GetUnlockMessage() {
			return unlockMessage;
		}
	}

	public class SubQuestClearUnlockData : UnlockData
	{
		public int sectionId;
		public override bool CheckUnlok() {
			return QuestPlayData.Get.GetSubSection(sectionId).clearFlg;
		}
		public override string GetUnlockMessage() {
			return unlockMessage;
		}
	}

	public class EventQuestClearUnlockData : UnlockData
	{
		public int sectionId;
		public override bool CheckUnlok() {
			return QuestPlayData.Get.GetEventSection(sectionId).clearFlg;
		}
		public override string GetUnlockMessage() {
			return unlockMessage;
		}
	}

    public class DeliveryQuestClearUnlockData : UnlockData
    {
        public int sectionId;
        public override bool CheckUnlok()
        {
            // The condition is met once the delivery quest's user delivery count is above zero.
            return (0 < QuestDeliveryMasterData.Get.GetData(sectionId).userDeliveryCount);
        }
        public override string GetUnlockMessage()
        {
            return unlockMessage;
        }
    }

	public class NeedUnitUnlockData : UnlockData
	{
		public int unitId;
		/// <summary>
		/// Does a linear scan of the player's units for one whose unitId matches.
		/// </summary>
		public override bool CheckUnlok() {
			bool ret = false;
			List<UnitData> unitList = UserLegionData.Get().getUnitList ();
			foreach (UnitData data in unitList) {
				if (data.unitId.Value == unitId) {
					ret = true;
					break;
				}
			}
			return ret;
		}
		public override string GetUnlockMessage() {
			return unlockMessage;
		}
	}
	
	public class NeedLevelUnlockData : UnlockData
	{
		public int needLevel;
		public override bool CheckUnlok() {
			// The check is inclusive, so a needLevel of 10 is met at level 10.
			return UserLegionData.Get ().userLevel >= needLevel;
		}
		public override string GetUnlockMessage() {
			return unlockMessage;
		}
	}

	/// <summary>
	/// Pairs one condition's current result with its message, as returned by GetUnlockMessage.
	/// </summary>
	public class UnlockInfo
	{
		public bool unlockClearFlg;
		public string unlockMessage;
		public UnlockInfo( bool unlockClearFlg, string unlockMessage )
		{
			this.unlockClearFlg = unlockClearFlg;
			this.unlockMessage = unlockMessage;
		}
	}

	/// <summary>
	/// A quest with no registered conditions is always unlocked. Otherwise, conditions are checked
	/// in list order and the first failure returns false. With keyCheck, reaching a condition whose
	/// unlockKey is 0 returns true before that condition is checked. For [A met with key 5, B unmet
	/// with key 0], keyCheck gives true and no keyCheck gives false; if an unmet condition comes
	/// before B, the result is false either way.
	/// </summary>
	public bool CheckUnlock(QuestType questType, int id, bool keyCheck = false) {

		if (!dic.ContainsKey(questType) || !dic[questType].ContainsKey(id) || dic[questType][id].Count == 0) {
			return true;
		}

		// 全ての条件を満たした場合に遷移可能に
		List<UnlockData> dataList = dic [questType] [id];
		foreach (UnlockData data in dataList) {
			if (keyCheck) {
				//アンロックキーを所持している場合
				if (data.unlockKey == 0) {
					return true;
				}
			}
			if (!data.CheckUnlok ()) {
				return false;
			}
		}
		//全ての条件をクリア
		return true;
	}

	/// <summary>
	/// Returns an empty list for a quest without conditions. Otherwise it returns one UnlockInfo
	/// per condition in load order, and removeMain skips main-quest-clear conditions.
	/// </summary>
	public List<UnlockInfo> GetUnlockMessage(QuestType questType, int id, bool removeMain = false) {
		List<UnlockInfo> unlockInfoList = new List<UnlockInfo>();


		if (!dic.ContainsKey(questType) || !dic[questType].ContainsKey(id) || dic[questType][id].Count == 0) {
			return unlockInfoList;
		}

		List<UnlockData> dataList = dic [questType] [id];
		foreach (UnlockData data in dataList) {
			// メインクエストクリアは除く場合はスルー
			if (removeMain && data.unlockType == UnlockType.MAIN_QUEST_CLEAR) {
				continue;
			}
			unlockInfoList.Add (new UnlockInfo(data.CheckUnlok(), data.GetUnlockMessage()));
		}

		return unlockInfoList;
	}

	/// <summary>
	/// True when any conditions are registered for this type and id, whether or not they are met.
	/// </summary>
	public bool CheckChapter(QuestType questType, int id) {
		return dic.ContainsKey(questType) && dic[questType].ContainsKey(id);
	}
}

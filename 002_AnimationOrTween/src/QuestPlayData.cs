/*
 * Keeps quest progress flags for main, sub and event quests, split into chapter and section
 * records, and stores each of those six groups in PlayerPrefs as its own JSON string. The lazy
 * singleton behind Get loads all six dictionaries once, on first access. After that, the Save*
 * methods, and any Get* call that has to create a record, work on the in-memory dictionaries and
 * rewrite the whole affected group to PlayerPrefs. Each nested save-data class serializes its own
 * group: Save writes a count plus fields suffixed with a running index, and Load reads them back
 * in that same layout. Only some flags of each record are written, so the others come back at
 * their field defaults after a restart.
 */
using UnityEngine;

using System.Collections.Generic;

public class QuestPlayData
{
	/// <summary>
	/// Each label is joined with its version as label + "_" + version to form the PlayerPrefs key,
	/// for example "QUEST_MAIN_CHAPTER_SAVE_DATA_1". Changing a version makes Load read under a new
	/// key, so records stored under the old key are no longer picked up.
	/// </summary>
	const string SAVE_LABEL_MAIN_CHAPTER_QUEST = "QUEST_MAIN_CHAPTER_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_MAIN_CHAPTER_QUEST = "1";//ゲームタイトル別に固定
	const string SAVE_LABEL_MAIN_SECTION_QUEST = "QUEST_MAIN_SECTION_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_MAIN_SECTION_QUEST = "1";//ゲームタイトル別に固定

	const string SAVE_LABEL_SUB_CHAPTER_QUEST = "QUEST_SUB_CHAPTER_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_SUB_CHAPTER_QUEST = "1";//ゲームタイトル別に固定
	const string SAVE_LABEL_SUB_SECTION_QUEST = "QUEST_SUB_SECTION_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_SUB_SECTION_QUEST = "1";//ゲームタイトル別に固定

	const string SAVE_LABEL_EVENT_CHAPTER_QUEST = "QUEST_EVENT_CHAPTER_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_EVENT_CHAPTER_QUEST = "1";//ゲームタイトル別に固定
	const string SAVE_LABEL_EVENT_SECTION_QUEST = "QUEST_EVENT_SECTION_SAVE_DATA";//ゲームタイトル別に固定
	const string SAVE_VERSION_EVENT_SECTION_QUEST = "1";//ゲームタイトル別に固定

	/// <summary>
	/// In-memory records for each group, keyed by the record's id. These empty initial dictionaries
	/// are replaced by Load as soon as Get creates the instance.
	/// </summary>
	Dictionary<int, QuestMainChapterSaveData> questMainChapterData = new Dictionary<int, QuestMainChapterSaveData>();
	Dictionary<int, QuestMainSectionSaveData> questMainSectionData = new Dictionary<int, QuestMainSectionSaveData>();
	Dictionary<int, QuestSubChapterSaveData> questSubChapterData = new Dictionary<int, QuestSubChapterSaveData>();
	Dictionary<int, QuestSubSectionSaveData> questSubSectionData = new Dictionary<int, QuestSubSectionSaveData>();
	Dictionary<int, QuestEventChapterSaveData> questEventChapterData = new Dictionary<int, QuestEventChapterSaveData>();
	Dictionary<int, QuestEventSectionSaveData> questEventSectionData = new Dictionary<int, QuestEventSectionSaveData>();

	/// <summary>
	/// Private, so the only instance comes from Get, which loads the stored data before handing it
	/// out.
	/// </summary>
	private QuestPlayData()
	{
	}

	private static QuestPlayData instance = null;
	/// <summary>
	/// Creates the single instance on first access and fills it from PlayerPrefs. Later accesses
	/// return the same object, so a change made through one caller is seen by all callers.
	/// </summary>
	public static QuestPlayData Get
	{
		get
		{
			if (instance == null)
			{
				instance = new QuestPlayData();
				instance.Load();
			}
			return instance;
		}
	}

	/// <summary>
	/// Replaces all six dictionaries with freshly parsed ones. A group with no stored string comes
	/// back as an empty dictionary.
	/// </summary>
	private void Load()
	{
		questMainChapterData = QuestMainChapterSaveData.Load();
		questMainSectionData = QuestMainSectionSaveData.Load();
		questSubChapterData = QuestSubChapterSaveData.Load();
		questSubSectionData = QuestSubSectionSaveData.Load();
		questEventChapterData = QuestEventChapterSaveData.Load();
		questEventSectionData = QuestEventSectionSaveData.Load();
	}

	/// <summary>
	/// Writes both main groups in full, overwriting what PlayerPrefs held for them. SaveSub and
	/// SaveEvent do the same for their own pairs of groups.
	/// </summary>
	public void SaveMain()
	{
		QuestMainChapterSaveData.Save(questMainChapterData);
		QuestMainSectionSaveData.Save(questMainSectionData);
	}

	/// <summary>
	/// Clears memory first and then saves, so the stored strings become JSON with num set to 0 and
	/// a later Load yields empty dictionaries. The sub and event Delete methods follow the same
	/// order.
	/// </summary>
	public void DeleteMain()
	{
		questMainChapterData.Clear();
		questMainSectionData.Clear();
		SaveMain();
	}

	public void SaveSub()
	{
		QuestSubChapterSaveData.Save(questSubChapterData);
		QuestSubSectionSaveData.Save(questSubSectionData);
	}

	public void DeleteSub()
	{
		questSubChapterData.Clear();
		questSubSectionData.Clear();
		SaveSub();
	}

	public void SaveEvent()
	{
		QuestEventChapterSaveData.Save(questEventChapterData);
		QuestEventSectionSaveData.Save(questEventSectionData);
	}

	public void DeleteEvent()
	{
		questEventChapterData.Clear();
		questEventSectionData.Clear();
		SaveEvent();
	}

	/// <summary>
	/// Resets every cached main chapter to the fresh state: not cleared, new, locked and hidden.
	/// Only field values of the stored objects change, so iterating Keys while doing it is allowed.
	/// Nothing is written here; a later main-chapter save stores the change, and of these four
	/// flags only clearFlg and newFlg are written. Main sections are left as they are.
	/// </summary>
	public void DeleteAllClearFlag()
	{
		foreach (int key in questMainChapterData.Keys)
		{
			questMainChapterData[key].clearFlg = false;
			questMainChapterData[key].newFlg = true;
			questMainChapterData[key].lockFlg = true;
			questMainChapterData[key].dispFlg = false;
		}
	}

	//------------------------------------------------メインチャプター------------------------------------------------
	public void SaveMainChapter(QuestMainChapterSaveData saveData)
	{
		// Inserts or replaces the record under saveData.id, then rewrites the whole main chapter
		// group. The caller's object itself becomes the cached record, so later edits to it also
		// change the cache.
		if (questMainChapterData.ContainsKey(saveData.id))
		{
			questMainChapterData[saveData.id] = saveData;
		}
		else
		{
			questMainChapterData.Add(saveData.id, saveData);
		}
		QuestMainChapterSaveData.Save(questMainChapterData);
	}

	public QuestMainChapterSaveData GetMainChapter(int id)
	{
		// An unknown id gets a new default record, which is cached and saved at once, so this
		// getter never returns null but may write to PlayerPrefs. A known id returns the cached
		// object; edits to it persist only after a later save of this group.
		QuestMainChapterSaveData result = null;
		if (!questMainChapterData.ContainsKey(id))
		{
			result = new QuestMainChapterSaveData();
			result.id = id;
			questMainChapterData.Add(result.id, result);
			QuestMainChapterSaveData.Save(questMainChapterData);
		}
		else
		{
			result = questMainChapterData[id];
		}
		return result;
	}

	//------------------------------------------------メインセクション------------------------------------------------
	public void SaveMainSection(QuestMainSectionSaveData saveData)
	{
		// Same insert-or-replace and full rewrite as SaveMainChapter, applied to main sections.
		if (questMainSectionData.ContainsKey(saveData.id))
		{
			questMainSectionData[saveData.id] = saveData;
		}
		else
		{
			questMainSectionData.Add(saveData.id, saveData);
		}
		QuestMainSectionSaveData.Save(questMainSectionData);
	}

	/// <summary>
	/// An unknown id gets a default section with clearFlg false, so asking about an unknown section
	/// reports it as not cleared and also adds it to storage.
	/// </summary>
	public QuestMainSectionSaveData GetMainSection(int id)
	{
		QuestMainSectionSaveData result;
		if (!questMainSectionData.ContainsKey(id))
		{
			result = new QuestMainSectionSaveData();
			result.id = id;
			questMainSectionData.Add(result.id, result);
			QuestMainSectionSaveData.Save(questMainSectionData);
		}
		else
		{
			result = questMainSectionData[id];
		}
		return result;
	}

	//------------------------------------------------サブチャプター------------------------------------------------
	public void SaveSubChapter(QuestSubChapterSaveData saveData)
	{
		// Insert-or-replace by id, followed by a full rewrite of the sub chapter group.
		if (questSubChapterData.ContainsKey(saveData.id))
		{
			questSubChapterData[saveData.id] = saveData;
		}
		else
		{
			questSubChapterData.Add(saveData.id, saveData);
		}
		QuestSubChapterSaveData.Save(questSubChapterData);
	}

	/// <summary>
	/// Creates, caches and saves a default sub chapter when the id is missing; otherwise returns
	/// the cached object.
	/// </summary>
	public QuestSubChapterSaveData GetSubChapter(int id)
	{
		QuestSubChapterSaveData result = null;
		if (!questSubChapterData.ContainsKey(id))
		{
			result = new QuestSubChapterSaveData();
			result.id = id;
			questSubChapterData.Add(result.id, result);
			QuestSubChapterSaveData.Save(questSubChapterData);
		}
		else
		{
			result = questSubChapterData[id];
		}
		return result;
	}

	//------------------------------------------------サブセクション------------------------------------------------
	public void SaveSubSection(QuestSubSectionSaveData saveData)
	{
		// Insert-or-replace by id, followed by a full rewrite of the sub section group.
		if (questSubSectionData.ContainsKey(saveData.id))
		{
			questSubSectionData[saveData.id] = saveData;
		}
		else
		{
			questSubSectionData.Add(saveData.id, saveData);
		}
		QuestSubSectionSaveData.Save(questSubSectionData);
	}

	/// <summary>
	/// Missing ids get a default sub section that is stored immediately; known ids return the
	/// cached instance.
	/// </summary>
	public QuestSubSectionSaveData GetSubSection(int id)
	{
		QuestSubSectionSaveData result;
		if (!questSubSectionData.ContainsKey(id))
		{
			result = new QuestSubSectionSaveData();
			result.id = id;
			questSubSectionData.Add(result.id, result);
			QuestSubSectionSaveData.Save(questSubSectionData);
		}
		else
		{
			result = questSubSectionData[id];
		}
		return result;
	}

	//------------------------------------------------イベントチャプター------------------------------------------------
	public void SaveEventChapter(QuestEventChapterSaveData saveData)
	{
		// Insert-or-replace by id, followed by a full rewrite of the event chapter group.
		if (questEventChapterData.ContainsKey(saveData.id))
		{
			questEventChapterData[saveData.id] = saveData;
		}
		else
		{
			questEventChapterData.Add(saveData.id, saveData);
		}
		QuestEventChapterSaveData.Save(questEventChapterData);
	}

	/// <summary>
	/// Missing ids get a default event chapter that is stored immediately; known ids return the
	/// cached instance.
	/// </summary>
	public QuestEventChapterSaveData GetEventChapter(int id)
	{
		QuestEventChapterSaveData result = null;
		if (!questEventChapterData.ContainsKey(id))
		{
			result = new QuestEventChapterSaveData();
			result.id = id;
			questEventChapterData.Add(result.id, result);
			QuestEventChapterSaveData.Save(questEventChapterData);
		}
		else
		{
			result = questEventChapterData[id];
		}
		return result;
	}

	//------------------------------------------------イベントセクション------------------------------------------------
	public void SaveEventSection(QuestEventSectionSaveData saveData)
	{
		// Insert-or-replace by id, followed by a full rewrite of the event section group.
		if (questEventSectionData.ContainsKey(saveData.id))
		{
			questEventSectionData[saveData.id] = saveData;
		}
		else
		{
			questEventSectionData.Add(saveData.id, saveData);
		}
		QuestEventSectionSaveData.Save(questEventSectionData);
	}

	/// <summary>
	/// Missing ids get a default event section that is stored immediately; known ids return the
	/// cached instance.
	/// </summary>
	public QuestEventSectionSaveData GetEventSection(int id)
	{
		QuestEventSectionSaveData result;
		if (!questEventSectionData.ContainsKey(id))
		{
			result = new QuestEventSectionSaveData();
			result.id = id;
			questEventSectionData.Add(result.id, result);
			QuestEventSectionSaveData.Save(questEventSectionData);
		}
		else
		{
			result = questEventSectionData[id];
		}
		return result;
	}

	/// <summary>
	/// Looks up the section through the matching Get*Section, so an id with no record gets an
	/// uncleared default record created and saved as a side effect. type is compared with the
	/// QuestData.QuestType values cast to int.
	/// </summary>
	public bool CheckSectionClear( int type, int id ) {

		if( type == (int)QuestData.QuestType.MAIN ) {
		
			QuestMainSectionSaveData data = GetMainSection( id );
			return data.clearFlg;
		}
		else if( type == (int)QuestData.QuestType.SUB ) {

			QuestSubSectionSaveData data = GetSubSection( id );
			return data.clearFlg;
		} 
		else if( type == (int)QuestData.QuestType.EVENT ) {
			
			QuestEventSectionSaveData data = GetEventSection( id );
			return data.clearFlg;
		} 


		// A type matching none of MAIN, SUB and EVENT counts as cleared.
		return true;
	}
	
	//------------------------------------------------メインチャプター------------------------------------------------
	public class QuestMainChapterSaveData
	{
		/// <summary>
		/// A fresh chapter starts not cleared, hidden, new and locked. Only id, clearFlg and newFlg
		/// go through _Save and _Load, so dispFlg and lockFlg return to these initial values after
		/// a reload.
		/// </summary>
		public int id;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool newFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Rebuilds the group from its PlayerPrefs string; an absent or empty string gives an empty
		/// dictionary. The num field tells how many records follow, and each record is read from
		/// keys suffixed with its index.
		/// </summary>
		public static Dictionary<int, QuestMainChapterSaveData> Load()
		{
			Dictionary<int, QuestMainChapterSaveData> dic = new Dictionary<int, QuestMainChapterSaveData>();
			string saveLabel = SAVE_LABEL_MAIN_CHAPTER_QUEST + "_" + SAVE_VERSION_MAIN_CHAPTER_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestMainChapterSaveData data = new QuestMainChapterSaveData();
					data._Load(js, i);

					// Add throws ArgumentException if two stored records carry the same id.
					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Serializes the whole dictionary: num holds the count, and records are numbered 0 to
		/// num-1 in enumeration order. For example, ids 7 and 3 become id_0=7, clearFlg_0,
		/// newFlg_0, id_1=3, clearFlg_1, newFlg_1. The index only marks a position, because Load
		/// keys the records by their stored id.
		/// </summary>
		public static void Save(Dictionary<int, QuestMainChapterSaveData> dic)
		{

			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_MAIN_CHAPTER_QUEST + "_" + SAVE_VERSION_MAIN_CHAPTER_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestMainChapterSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			// Replaces the entire stored value for this group; records missing from dic are
			// dropped.
			PlayerPrefs.SetString(saveLabel, js.print());
		}

		/// <summary>
		/// Reads the index-suffixed fields that _Save wrote. The default passed for newFlg here is
		/// false, while a newly constructed object starts with newFlg true.
		/// </summary>
		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
			this.newFlg = Util.getBoolJsonData(s, "newFlg" + "_" + index, false);
		}

		/// <summary>
		/// Key names and the index suffix must match _Load exactly; a key renamed in only one of
		/// the two methods leaves that flag unread on the next load.
		/// </summary>
		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
			s.AddField("newFlg" + "_" + index, this.newFlg);
		}
	}
	
	//------------------------------------------------メインセクション------------------------------------------------
	public class QuestMainSectionSaveData
	{
		/// <summary>
		/// Same layout as the main chapter record; only id, clearFlg and newFlg are persisted.
		/// </summary>
		public int id;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool newFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Same parsing as the main chapter Load, reading from the main section key.
		/// </summary>
		public static Dictionary<int, QuestMainSectionSaveData> Load()
		{
			Dictionary<int, QuestMainSectionSaveData> dic = new Dictionary<int, QuestMainSectionSaveData>();
			string saveLabel = SAVE_LABEL_MAIN_SECTION_QUEST + "_" + SAVE_VERSION_MAIN_SECTION_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestMainSectionSaveData data = new QuestMainSectionSaveData();
					data._Load(js, i);

					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Writes num and the indexed records under the main section key, replacing the previous
		/// value.
		/// </summary>
		public static void Save(Dictionary<int, QuestMainSectionSaveData> dic)
		{
			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_MAIN_SECTION_QUEST + "_" + SAVE_VERSION_MAIN_SECTION_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestMainSectionSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			PlayerPrefs.SetString(saveLabel, js.print());
		}

		/// <summary>
		/// Mirrors _Save below field for field; dispFlg and lockFlg are not read.
		/// </summary>
		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
			this.newFlg = Util.getBoolJsonData(s, "newFlg" + "_" + index, false);
		}

		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
			s.AddField("newFlg" + "_" + index, this.newFlg);
		}
	}

	//------------------------------------------------サブチャプター------------------------------------------------
	public class QuestSubChapterSaveData
	{
		/// <summary>
		/// A sub chapter persists id, takeFlg, clearFlg, viewNewFlg and takeViewNewFlg. dispFlg and
		/// lockFlg revert to these initial values on reload.
		/// </summary>
		public int id;
		public bool takeFlg = false;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool viewNewFlg = true;
		public bool takeViewNewFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Reads the sub chapter key. Each stored id may appear only once, because Add throws on a
		/// repeat.
		/// </summary>
		public static Dictionary<int, QuestSubChapterSaveData> Load()
		{
			Dictionary<int, QuestSubChapterSaveData> dic = new Dictionary<int, QuestSubChapterSaveData>();

			string saveLabel = SAVE_LABEL_SUB_CHAPTER_QUEST + "_" + SAVE_VERSION_SUB_CHAPTER_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestSubChapterSaveData data = new QuestSubChapterSaveData();
					data._Load(js, i);

					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Writes five indexed fields per record plus num under the sub chapter key.
		/// </summary>
		public static void Save(Dictionary<int, QuestSubChapterSaveData> dic)
		{

			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_SUB_CHAPTER_QUEST + "_" + SAVE_VERSION_SUB_CHAPTER_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestSubChapterSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			PlayerPrefs.SetString(saveLabel, js.print());
		}

		/// <summary>
		/// Each value is looked up by name and index, so field order inside the JSON doesn't
		/// matter. The two view flags are given false as their default here, not the true of a
		/// fresh object.
		/// </summary>
		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.viewNewFlg = Util.getBoolJsonData(s, "viewNewFlg" + "_" + index, false);
			this.takeViewNewFlg = Util.getBoolJsonData(s, "takeViewNewFlg" + "_" + index, false);
			this.takeFlg = Util.getBoolJsonData(s, "takeFlg" + "_" + index, false);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
		}

		/// <summary>
		/// Adding a persisted flag means adding it both here and in _Load, with the same key name.
		/// </summary>
		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("viewNewFlg" + "_" + index, this.viewNewFlg);
			s.AddField("takeViewNewFlg" + "_" + index, this.takeViewNewFlg);
			s.AddField("takeFlg" + "_" + index, this.takeFlg);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
		}
	}

	//------------------------------------------------サブセクション------------------------------------------------
	public class QuestSubSectionSaveData
	{
		/// <summary>
		/// A sub section persists only id, takeViewNewFlg and clearFlg.
		/// </summary>
		public int id;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool takeViewNewFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Reads the sub section key; an empty or missing string leaves the group empty.
		/// </summary>
		public static Dictionary<int, QuestSubSectionSaveData> Load()
		{
			Dictionary<int, QuestSubSectionSaveData> dic = new Dictionary<int, QuestSubSectionSaveData>();
			string saveLabel = SAVE_LABEL_SUB_SECTION_QUEST + "_" + SAVE_VERSION_SUB_SECTION_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestSubSectionSaveData data = new QuestSubSectionSaveData();
					data._Load(js, i);

					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Writes num plus three indexed fields per record under the sub section key.
		/// </summary>
		public static void Save(Dictionary<int, QuestSubSectionSaveData> dic)
		{
			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_SUB_SECTION_QUEST + "_" + SAVE_VERSION_SUB_SECTION_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestSubSectionSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			PlayerPrefs.SetString(saveLabel, js.print());
		}

		/// <summary>
		/// Reads takeViewNewFlg and clearFlg for the given index; dispFlg and lockFlg keep their
		/// initializers.
		/// </summary>
		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.takeViewNewFlg = Util.getBoolJsonData(s, "takeViewNewFlg" + "_" + index, false);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
		}

		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("takeViewNewFlg" + "_" + index, this.takeViewNewFlg);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
		}
	}

	//------------------------------------------------イベントチャプター------------------------------------------------
	public class QuestEventChapterSaveData
	{
		/// <summary>
		/// Event chapters persist id, clearFlg and newFlg, like main chapters.
		/// </summary>
		public int id;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool newFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Reads the event chapter key using the same num-plus-index layout.
		/// </summary>
		public static Dictionary<int, QuestEventChapterSaveData> Load()
		{
			Dictionary<int, QuestEventChapterSaveData> dic = new Dictionary<int, QuestEventChapterSaveData>();
			string saveLabel = SAVE_LABEL_EVENT_CHAPTER_QUEST + "_" + SAVE_VERSION_EVENT_CHAPTER_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestEventChapterSaveData data = new QuestEventChapterSaveData();
					data._Load(js, i);

					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Writes num and the indexed records under the event chapter key, replacing the previous
		/// value.
		/// </summary>
		public static void Save(Dictionary<int, QuestEventChapterSaveData> dic)
		{
			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_EVENT_CHAPTER_QUEST + "_" + SAVE_VERSION_EVENT_CHAPTER_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestEventChapterSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			PlayerPrefs.SetString(saveLabel, js.print());
		}

		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
			this.newFlg = Util.getBoolJsonData(s, "newFlg" + "_" + index, false);
		}

		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
			s.AddField("newFlg" + "_" + index, this.newFlg);
		}
	}
	//------------------------------------------------イベントセクション------------------------------------------------
	public class QuestEventSectionSaveData
	{
		/// <summary>
		/// Event sections persist id, clearFlg and newFlg; dispFlg and lockFlg reset on reload.
		/// </summary>
		public int id;
		public bool clearFlg = false;
		public bool dispFlg = false;
		public bool newFlg = true;
		public bool lockFlg = true;

		/// <summary>
		/// Reads the event section key; a repeated stored id makes Add throw.
		/// </summary>
		public static Dictionary<int, QuestEventSectionSaveData> Load()
		{
			Dictionary<int, QuestEventSectionSaveData> dic = new Dictionary<int, QuestEventSectionSaveData>();
			string saveLabel = SAVE_LABEL_EVENT_SECTION_QUEST + "_" + SAVE_VERSION_EVENT_SECTION_QUEST;

			string str = PlayerPrefs.GetString(saveLabel);
			if (!string.IsNullOrEmpty(str))
			{
				JSONObject js = new JSONObject(str);
				int num = Util.getIntJsonData(js, "num", 0);
				for (int i = 0; i < num; i++)
				{
					QuestEventSectionSaveData data = new QuestEventSectionSaveData();
					data._Load(js, i);

					dic.Add(data.id, data);
				}
			}

			return dic;
		}

		/// <summary>
		/// Writes the event section group in full, with records numbered by enumeration position.
		/// </summary>
		public static void Save(Dictionary<int, QuestEventSectionSaveData> dic)
		{
			JSONObject js = new JSONObject();

			string saveLabel = SAVE_LABEL_EVENT_SECTION_QUEST + "_" + SAVE_VERSION_EVENT_SECTION_QUEST;

			int num = dic.Count;
			js.AddField("num", num);

			int i = 0;
			foreach (KeyValuePair<int, QuestEventSectionSaveData> kvp in dic)
			{
				kvp.Value._Save(js, i);
				i++;
			}

			PlayerPrefs.SetString(saveLabel, js.print());
		}

		/// <summary>
		/// Reads back the three fields that _Save writes for this index.
		/// </summary>
		void _Load(JSONObject s, int index)
		{
			this.id = Util.getIntJsonData(s, "id" + "_" + index, 0);
			this.clearFlg = Util.getBoolJsonData(s, "clearFlg" + "_" + index, false);
			this.newFlg = Util.getBoolJsonData(s, "newFlg" + "_" + index, false);
		}

		void _Save(JSONObject s, int index)
		{
			s.AddField("id" + "_" + index, this.id);
			s.AddField("clearFlg" + "_" + index, this.clearFlg);
			s.AddField("newFlg" + "_" + index, this.newFlg);
		}
	}
}

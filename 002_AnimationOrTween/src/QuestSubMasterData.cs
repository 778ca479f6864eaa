/*
 * Keeps sub-quest chapter and section master records in memory and hands out filtered, sorted
 * views of them. The shared instance is built on first access to Get, which fills both
 * dictionaries from two comma-separated text assets. LoadServerData can later replace that
 * content, and it also writes per-record progress flags into QuestPlayData. Chapters must be
 * loaded before sections, because each section is attached to its chapter's dicSection and is
 * dropped when its chapter id is unknown. GetChapterList and GetOpenQuestNum combine the
 * dictionaries with QuestPlayData's display and lock flags.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class QuestSubMasterData
{
	private const string DATA_FILE_NAME_CHAPTER = "questSubChapter";
	private const string DATA_FILE_NAME_SECTION = "questSubSection";

	private static QuestSubMasterData instance;

	// 報酬の種類（rewardType）
	public enum GetRewardType
	{
		NONE	= 0,
		WEAPON	= 1,
		ITEM	= 2,
		PEARL	= 3,
		GOLD	= 4,
		EXP		= 5,
	}

	/// <summary>
	/// Chapters are keyed by their id field, and each chapter also holds its own sections in its
	/// dicSection.
	/// </summary>
	private Dictionary<int, ChapterData> dicChapter;
	/// <summary>
	/// Flat index of every attached section by section id, used by GetSectionData. Sections whose
	/// chapter is missing are never added here.
	/// </summary>
	private Dictionary<int, SectionData> dicSection;

	public QuestSubMasterData() {}
	/// <summary>
	/// Lazily creates the shared instance and runs Load once. Nothing in this class resets
	/// instance, so later replacement of the data goes through LoadServerData.
	/// </summary>
	public static QuestSubMasterData Get
	{
		get
		{
			if(instance == null) {
				instance = new QuestSubMasterData();
				instance.Load();
			}
        	return instance;
		}
	}

	private void Load()
	{
		dicChapter = new Dictionary<int, ChapterData>();
		dicSection = new Dictionary<int, SectionData>();

		// チャプター用マスターデータ読み込み
		TextAsset dataResouces = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_CHAPTER, ".txt");
		// A missing chapter asset leaves both dictionaries empty but non-null. GetChapterList then
		// returns an empty list, and id lookups throw KeyNotFoundException.
		if( dataResouces == null ) return;

		TextReader reader = new StringReader(dataResouces.text);
		string line;
		string[] values;
		while((line = reader.ReadLine()) != null) {
			// Reading stops at the first empty line, so any rows after a blank line are ignored.
			if(line.Length == 0) break;
			// Fields are split on every comma with no quoting, so titles and details cannot
			// contain commas.
			values = line.Split(',');
			ChapterData data = CreateChapterData(values);
			// Dictionary.Add throws on a repeated id, which aborts the rest of the load.
			dicChapter.Add(data.id, data);
		}
		reader.Close();
		line = null;
		values = null;

		// セクション用マスターデータ読み込み
		dataResouces = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_SECTION, ".txt");
		// Without the section asset, chapters stay loaded but have no sections.
		if( dataResouces == null ) return;

		reader = new StringReader(dataResouces.text);
		while((line = reader.ReadLine()) != null) {
			if(line.Length == 0) break;
			values = line.Split(',');
			SectionData data = CreateSectionData(values);

			// A section that points at an unknown chapter is skipped entirely, including from the
			// flat index.
			if( !dicChapter.ContainsKey(data.chapterId ) ) continue;
			// Within a chapter, sections are keyed by their section number, so two rows with the
			// same number in one chapter make Add throw.
			dicChapter[data.chapterId].dicSection.Add(data.section, data);
			dicSection.Add(data.id, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Expects 13 columns in this order: id, chapter, title, detail, type/id/count for each of two
	/// rewards, recommended level, x and y.
	/// </summary>
	private ChapterData CreateChapterData(string[] values)
	{
		int idx = 0;
		ChapterData data = new ChapterData();
		data.id = int.Parse(values[idx++]);
		data.chapter = int.Parse(values[idx++]);
		data.title = values[idx++];
		// The detail column uses '@' as its line separator, and every part gets a trailing
		// newline, so "A@B" becomes "A\nB\n".
		string[] detail = values[idx++].Split('@');
		data.detail = string.Empty;
		foreach (string line in detail) {
			data.detail += line + "\n";
		}
		data.rewardType1 = int.Parse(values[idx++]);		
		data.rewardId1 = int.Parse(values[idx++]);		
		data.rewardNum1 = int.Parse(values[idx++]);		
		data.rewardType2 = int.Parse(values[idx++]);		
		data.rewardId2 = int.Parse(values[idx++]);		
		data.rewardNum2 = int.Parse(values[idx++]);		
		data.recommendLv = values[idx++];
		int x = int.Parse(values[idx++]);
		int y = int.Parse(values[idx++]);
		data.pos = new Vector2(x, y);
		return data;
	}
	
	/// <summary>
	/// Expects 18 columns: id, chapter id, section number, title, two reward triples, stamina,
	/// resource name, recommended level, x, y, then the item, gold and experience drop rates.
	/// </summary>
	private SectionData CreateSectionData(string[] values)
	{
		int idx = 0;
		SectionData data = new SectionData();
		data.id = int.Parse(values[idx++]);
		data.chapterId = int.Parse(values[idx++]);
		data.section = int.Parse(values[idx++]);
		data.title = values[idx++];
		data.rewardType1 = int.Parse(values[idx++]);		
		data.rewardId1 = int.Parse(values[idx++]);		
		data.rewardNum1 = int.Parse(values[idx++]);		
		data.rewardType2 = int.Parse(values[idx++]);		
		data.rewardId2 = int.Parse(values[idx++]);		
		data.rewardNum2 = int.Parse(values[idx++]);		
		data.usedStamina = int.Parse(values[idx++]);		
		data.resName = values[idx++];
		data.recommendLv = values[idx++];
		int x = int.Parse(values[idx++]);
		int y = int.Parse(values[idx++]);
		data.pos = new Vector2(x, y);
		data.rateDropItem = int.Parse(values[idx++]);		
		data.rateDropGold = int.Parse(values[idx++]);		
		data.rateDropExp = int.Parse(values[idx++]);		
		return data;
	}

	/// <summary>
	/// Rebuilds both dictionaries in place from server rows, where each value is a field dictionary
	/// holding strings. A missing key or a non-numeric value throws partway through and leaves the
	/// dictionaries partly filled.
	/// </summary>
	public void LoadServerData(Dictionary<string, object> chapterValues, Dictionary<string, object> sectionValues)
	{
		if( dicChapter == null ) dicChapter = new Dictionary<int, ChapterData>();
		else					 dicChapter.Clear();

		foreach (var pair in chapterValues) {
				Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
				ChapterData data = new ChapterData();
				data.id = int.Parse((string)values["id"]);
				data.chapter = int.Parse((string)values["chapter"]);		
				data.title = (string)values["title"];		
				// Unlike the text-asset path, the server detail text is stored as it is, with no
				// '@' splitting.
				data.detail = (string)values["detail"];		
				data.rewardType1 = int.Parse((string)values["reward_type_1"]);		
				data.rewardId1 = int.Parse((string)values["reward_id_1"]);		
				data.rewardNum1 = int.Parse((string)values["reward_num_1"]);		
				data.rewardType2 = int.Parse((string)values["reward_type_2"]);		
				data.rewardId2 = int.Parse((string)values["reward_id_2"]);		
				data.rewardNum2 = int.Parse((string)values["reward_num_2"]);		
				data.recommendLv = (string)values["recommend_lv"];		
				int x = int.Parse((string)values["pos_x"]);
				int y = int.Parse((string)values["pos_y"]);
				data.pos = new Vector2(x, y);
				dicChapter.Add(data.id, data);

				// 進行状況データ
				bool beginFlg 	= int.Parse((string)values["BEGIN"]) == 0;
				bool clearFlg	= int.Parse((string)values["CLEAR"]) == 1;
				QuestPlayData.QuestSubChapterSaveData saveData = QuestPlayData.Get.GetSubChapter(data.id);
				saveData.clearFlg = clearFlg;
				// takeFlg is only ever switched on here: once true it stays true, and it becomes
				// true whenever BEGIN is non-zero.
				saveData.takeFlg = (saveData.takeFlg || !beginFlg);
				// Both "new" markers are on only when BEGIN is 0 and CLEAR is not 1. For example,
				// BEGIN 0 with CLEAR 0 gives true, and BEGIN 0 with CLEAR 1 gives false.
				saveData.viewNewFlg = (beginFlg && !clearFlg);
				saveData.takeViewNewFlg = (beginFlg && !clearFlg);
				saveData.lockFlg = int.Parse((string)values["LOCK"]) == 1;
				saveData.dispFlg = int.Parse((string)values["DISP"]) == 1;
		}

		if( dicSection == null ) dicSection = new Dictionary<int, SectionData>();
		else					 dicSection.Clear();
		
		foreach (var pair in sectionValues) {
				Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
				SectionData data = new SectionData();
				data.id = int.Parse((string)values["id"]);
				data.chapterId = int.Parse((string)values["chapter_id"]);		
				data.section = int.Parse((string)values["section"]);		
				data.title = (string)values["title"];		
				data.rewardType1 = int.Parse((string)values["reward_type_1"]);		
				data.rewardId1 = int.Parse((string)values["reward_id_1"]);		
				data.rewardNum1 = int.Parse((string)values["reward_num_1"]);		
				data.rewardType2 = int.Parse((string)values["reward_type_2"]);		
				data.rewardId2 = int.Parse((string)values["reward_id_2"]);		
				data.rewardNum2 = int.Parse((string)values["reward_num_2"]);		
				data.usedStamina = int.Parse((string)values["used_stamina"]);		
				data.resName = (string)values["res_name"];		
				data.recommendLv = (string)values["recommend_lv"];		
				int x = int.Parse((string)values["pos_x"]);
				int y = int.Parse((string)values["pos_y"]);
				data.pos = new Vector2(x, y);
				data.rateDropItem = int.Parse((string)values["rate_drop_item"]);		
				data.rateDropGold = int.Parse((string)values["rate_drop_gold"]);		
				data.rateDropExp = int.Parse((string)values["rate_drop_exp"]);		
				// As in the text-asset path, a section whose chapter is absent is skipped, and its
				// progress flags below are not written.
				if( !dicChapter.ContainsKey(data.chapterId ) ) continue;
				dicChapter[data.chapterId].dicSection.Add(data.section, data);
				dicSection.Add(data.id, data);

				// 進行状況データ
				QuestPlayData.QuestSubSectionSaveData saveData = QuestPlayData.Get.GetSubSection(data.id);
				// For sections, BEGIN 0 sets only the take-view marker, and viewNewFlg is not
				// touched.
				saveData.takeViewNewFlg = int.Parse((string)values["BEGIN"]) == 0;
				saveData.clearFlg		= int.Parse((string)values["CLEAR"]) == 1;
				saveData.lockFlg 		= int.Parse((string)values["LOCK"]) == 1;
				saveData.dispFlg 		= int.Parse((string)values["DISP"]) == 1;
		}
	}

	/// <summary>
	/// Returns a new list sorted by chapter number. With unlockCheck, chapters and sections whose
	/// save data is both hidden and locked are dropped. Each kept chapter is a clone that carries
	/// only its visible sections, so the master records are left unchanged.
	/// </summary>
	public List<ChapterData> GetChapterList(bool unlockCheck = true, bool keyCheck = true)
	{
	    List<ChapterData> list = new List<ChapterData>(dicChapter.Values);
		if(unlockCheck) {
			List<ChapterData> listUnlockCheck = new List<ChapterData>();
			foreach (ChapterData chapterData in list) {
				QuestPlayData.QuestSubChapterSaveData saveData = QuestPlayData.Get.GetSubChapter(chapterData.id);
				// An entry is dropped only when dispFlg is false and lockFlg is true. Any
				// displayed or unlocked entry stays.
				if( !saveData.dispFlg && saveData.lockFlg ){
					continue;
				}
				Dictionary<int, SectionData> dicSec = new Dictionary<int, SectionData>();
				foreach (KeyValuePair<int, SectionData> pair in chapterData.dicSection) {
					QuestPlayData.QuestSubSectionSaveData sectionData = QuestPlayData.Get.GetSubSection(pair.Value.id);
					if( !sectionData.dispFlg && sectionData.lockFlg ){
						continue;
					}
					// The filtered dictionary is keyed by section id, whereas the master chapter
					// keys sections by section number. GetSectionList sorts by the section field,
					// so its output order is the same either way.
					dicSec.Add(pair.Value.id, pair.Value);
				}
				ChapterData chapterData2 = chapterData.Clone();
				chapterData2.dicSection = dicSec;
				listUnlockCheck.Add(chapterData2);
			}
			list = listUnlockCheck;
		}
		// Sorts ascending by chapter number; for example, chapters 3, 1, 2 come out as 1, 2, 3.
		list.Sort((ChapterData x, ChapterData y) => x.chapter - y.chapter);
		return list;
	}
	/// <summary>
	/// Throws KeyNotFoundException for an unknown id, and GetSectionData below does the same.
	/// </summary>
	public ChapterData GetChapterData(int chapterId)
	{
		return dicChapter[chapterId];
	}

	public SectionData GetSectionData(int sectionId)
	{
		return dicSection[sectionId];
	}
	/// <summary>
	/// Counts the chapters that survive the default visibility filter and whose progress is not
	/// cleared.
	/// </summary>
	public int GetOpenQuestNum()
	{
		int ret = 0;

		List<ChapterData> chapterList = GetChapterList();
		if (chapterList.Count > 0) {
			foreach (ChapterData chapter in chapterList) {
				if ( QuestPlayData.Get.GetSubChapter (chapter.id).clearFlg == false ) {
					ret++;
				}
			}
		}

		return ret;
	}

	public class ChapterData
	{
		public int id;
		public int chapter;
		public string title;
		public string detail;
		public int rewardType1;
		public int rewardId1;
		public int rewardNum1;
		public int rewardType2;
		public int rewardId2;
		public int rewardNum2;
		public string recommendLv;
		public Vector2 pos;
		public Dictionary<int, SectionData> dicSection = new Dictionary<int, SectionData>();
		public ChapterData() {}
		/// <summary>
		/// Copies every field. The new dicSection is a separate dictionary but holds the same
		/// SectionData objects, so editing a section through the clone also changes the master.
		/// </summary>
		public ChapterData Clone()
		{
			ChapterData newData = new ChapterData();
			newData.id = this.id;
			newData.chapter = this.chapter;
			newData.title = this.title;
			newData.detail = this.detail;
			newData.rewardType1 = this.rewardType1;
			newData.rewardId1 = this.rewardId1;
			newData.rewardNum1 = this.rewardNum1;
			newData.rewardType2 = this.rewardType2;
			newData.rewardId2 = this.rewardId2;
			newData.rewardNum2 = this.rewardNum2;
			newData.recommendLv = this.recommendLv;
			newData.pos = this.pos;
			newData.dicSection = new Dictionary<int, SectionData>();
			foreach (var pair in dicSection) newData.dicSection.Add(pair.Key, pair.Value);
			return newData;
		}
		/// <summary>
		/// Returns a new list of this chapter's sections, ordered by section number.
		/// </summary>
		public List<SectionData> GetSectionList()
		{
			List<SectionData> list = new List<SectionData>(dicSection.Values);
			list.Sort((SectionData x, SectionData y) => x.section - y.section);
			return list;
		}
	}
	
	public class SectionData
	{
		public int id;
		public int chapterId;
		public int section;
		public string title;
		public int rewardType1;
		public int rewardId1;
		public int rewardNum1;
		public int rewardType2;
		public int rewardId2;
		public int rewardNum2;
		public int usedStamina;
		public string resName;
		public string recommendLv;
		public Vector2 pos;
		public int rateDropItem;
		public int rateDropGold;
		public int rateDropExp;
	}

}

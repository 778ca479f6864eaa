/*
 * Holds event quest master data: chapters, the sections attached to each chapter, and ranking
 * names. The first Get runs Load, which reads three comma-separated text assets in the order
 * chapter, section, ranking. LoadServerData rebuilds chapters and sections from server
 * dictionaries and writes per-user flags into QuestPlayData. It also queues the ids of chapters
 * and sections that were shown locked before and are unlocked now; callers read, pop or clear
 * these queues. GetChapterList uses the saved flags to hide entries and returns filtered clones,
 * while the other getters return the stored objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// クエスト:イベント
/// </summary>
public class QuestEventMasterData
{
	/// <summary>
	/// Asset names read by Load in this order; each later file depends on the earlier ones being
	/// present.
	/// </summary>
	private const string DATA_FILE_NAME_CHAPTER = "questEventChapter";
	private const string DATA_FILE_NAME_SECTION = "questEventSection";
	private const string DATA_FILE_NAME_RANKING = "questEventRanking";

	private static QuestEventMasterData instance = null;
	/// <summary>
	/// The first access creates the instance and runs Load once. After that, only LoadServerData
	/// changes chapters and sections.
	/// </summary>
	public static QuestEventMasterData Get { get {
			if(instance==null){
				instance = new QuestEventMasterData();
				instance.Load();
			}
			return instance;
		}}

	/// <summary>
	/// dicChapter and dicSection are keyed by id. Each chapter also holds its own section map keyed
	/// by section number.
	/// </summary>
	private Dictionary<int, ChapterData> dicChapter;
	private Dictionary<int, SectionData> dicSection;
	private Dictionary<int, RankingData> dicRanking;

	/// <summary>
	/// These hold ids unlocked by LoadServerData. LoadServerData never clears them, so they build
	/// up across calls until popped or cleared.
	/// </summary>
	private List<int> newViewUnlockChapterList = new List<int>();
	private List<int> newViewUnlockSectionList = new List<int>();

	public QuestEventMasterData(){
	}

	private void Load()
	{
		dicChapter = new Dictionary<int, ChapterData>();
		dicSection = new Dictionary<int, SectionData>();
		dicRanking = new Dictionary<int, RankingData>();

        {
            // A missing chapter asset returns from Load at once, so sections and rankings are
            // skipped too and their maps stay empty.
            TextAsset textDt = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_CHAPTER, ".txt");
            if (textDt == null)
            {
                return;
            }
            StringReader sr = new StringReader(textDt.text);

            // ファイルの終端まで繰り返す
            while (sr.Peek() > -1)
            {
                // Reading stops at the first empty line, so rows after a blank line are ignored.
                string line = sr.ReadLine();
                // 空行の場合はここで終了
                if (line.Length == 0) { break; }

                string[] values = line.Split(',');

                ChapterData data = CreateChapterData(values);

                // Dictionary.Add throws on a repeated chapter id.
                dicChapter.Add(data.id, data);
            }

            // ストリームを閉じる
            sr.Close();
        }

        {
            // Sections are read after chapters because each row is attached to its chapter. A
            // missing section asset also skips the ranking asset.
            TextAsset textDt = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_SECTION, ".txt");
            if (textDt == null)
            {
                return;
            }
            StringReader sr = new StringReader(textDt.text);

            // ファイルの終端まで繰り返す
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                // 空行の場合はここで終了
                if (line.Length == 0) { break; }

                string[] values = line.Split(',');

                SectionData data = CreateSectionData(values);

                // A section whose chapter was not loaded is dropped from both maps.
                if (!dicChapter.ContainsKey(data.chapterId))
                {
                    continue;
                }

                // The chapter's map is keyed by section number, so two rows with the same number
                // in one chapter throw. The global map is keyed by id.
                dicChapter[data.chapterId].dicSection.Add(data.section, data);
                dicSection.Add(data.id, data);
            }

            // ストリームを閉じる
            sr.Close();
        }

        {
            // Rankings are read only if both earlier assets were found.
            TextAsset textDt = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_RANKING, ".txt");
            if (textDt == null)
            {
                return;
            }
            StringReader sr = new StringReader(textDt.text);

            // ファイルの終端まで繰り返す
            while (sr.Peek() > -1)
            {
                string line = sr.ReadLine();
                // 空行の場合はここで終了
                if (line.Length == 0) { break; }

                string[] values = line.Split(',');

                RankingData data = CreateRankingData(values);

                dicRanking.Add(data.id, data);
            }

            // ストリームを閉じる
            sr.Close();
        }
	}

	private ChapterData CreateChapterData(string[] values)
	{
		// Columns in order: id, chapter, title, detail, eventType, eventId, two reward type/id/num
		// triples, recommendLv, posX, posY, openDate, closeDate. A short row throws
		// IndexOutOfRangeException.
		int wk = 0;
		ChapterData data = new ChapterData ();
		
		data.id = int.Parse (values [wk++]);
		data.chapter = int.Parse (values [wk++]);
		data.title = values [wk++];
		// Each '@' piece gets "\n" appended, so the result always ends with a line break. For
		// example, "a@b" becomes "a\nb\n".
		string[] detail = values [wk++].Split('@');
		data.detail = string.Empty;
		foreach(string d in detail){
			data.detail += d + "\n";
		}
		data.eventType = int.Parse (values [wk++]);
		data.eventId = int.Parse (values [wk++]);
		data.rewardType1 = int.Parse (values [wk++]);
		data.rewardId1 = int.Parse (values [wk++]);
		data.rewardNum1 = int.Parse (values [wk++]);
		data.rewardType2 = int.Parse (values [wk++]);
		data.rewardId2 = int.Parse (values [wk++]);
		data.rewardNum2 = int.Parse (values [wk++]);
		data.recommendLv = values [wk++];
		int posX = int.Parse (values [wk++]);
		int posY = int.Parse (values [wk++]);
		data.pos = new Vector2 ((float)posX, (float)posY);
		// The dates are kept as raw strings. mapNo has no column here and stays 0.
		data.openDate = values [wk++];
		data.closeDate = values [wk++];
        // titleImageText is derived from the title through Util.bracketsDecomp, both here and in
        // the server and section loaders.
        data.titleImageText = Util.bracketsDecomp(data.title);

		return data;
	}
	
	private SectionData CreateSectionData(string[] values)
	{
		// Columns in order: id, chapterId, section, title, two reward type/id/num triples,
		// usedStamina, resName, recommendLv, posX, posY, then the item, gold and exp drop rates.
		int wk = 0;
		SectionData data = new SectionData ();
		
		data.id = int.Parse (values [wk++]);
		data.chapterId = int.Parse (values [wk++]);
		data.section = int.Parse (values [wk++]);
		data.title = values [wk++];
		data.rewardType1 = int.Parse (values [wk++]);
		data.rewardId1 = int.Parse (values [wk++]);
		data.rewardNum1 = int.Parse (values [wk++]);
		data.rewardType2 = int.Parse (values [wk++]);
		data.rewardId2 = int.Parse (values [wk++]);
		data.rewardNum2 = int.Parse (values [wk++]);
		data.usedStamina = int.Parse (values [wk++]);
		data.resName = values [wk++];
		data.recommendLv = values [wk++];
		int posX = int.Parse (values [wk++]);
		int posY = int.Parse (values [wk++]);
		data.pos = new Vector2 ((float)posX, (float)posY);
		data.rateDropItem = int.Parse (values [wk++]);
		data.rateDropGold = int.Parse (values [wk++]);
		data.rateDropExp = int.Parse (values [wk++]);
        data.titleImageText = Util.bracketsDecomp(data.title);
		
		return data;
	}

	private RankingData CreateRankingData(string[] values)
	{
		// Only the first two columns, id and name, are read; any further columns are ignored.
		int wk = 0;
		RankingData data = new RankingData ();
		
		data.id = int.Parse (values [wk++]);
		data.rankingName = values [wk++];

		return data;
	}


	/// <summary>
	/// イベント情報をサーバーデータから呼び出し.
	/// </summary>
	/// <param name="chapterValues">Chapter values.</param>
	/// <param name="sectionValues">Section values.</param>
	public void LoadServerData(Dictionary<string,object> chapterValues, Dictionary<string,object> sectionValues)
	{
		// 前回ロック解除判定
		List<int> beforeLockChapterList = new List<int>();

		// Chapters that were shown but locked are recorded before the map is cleared, so that
		// unlocks can be detected after the rebuild. dicChapter is null only if no Load has built
		// it.
		if (dicChapter == null) {
			dicChapter = new Dictionary<int, ChapterData> ();
		} else {
			foreach (int key in dicChapter.Keys) {
				QuestPlayData.QuestEventChapterSaveData eventChapter = QuestPlayData.Get.GetEventChapter (key);
				if(eventChapter.dispFlg && eventChapter.lockFlg){
					beforeLockChapterList.Add (key);
				}
			}
			dicChapter.Clear ();
		}

		// サーバーデータを全件繰り返す
        foreach( KeyValuePair<string, object> item in chapterValues )
		{
			// Every field must be a string. Unlike CreateChapterData, detail is used as it is,
			// with no '@' handling.
			Dictionary<string, object> tt = (Dictionary<string, object>)item.Value;
			ChapterData data = new ChapterData ();

			data.id = int.Parse( (string)tt["id"] );
			data.chapter = int.Parse( (string)tt["chapter"] );
			data.title = (string)tt["title"];
			data.detail = (string)tt["detail"];
			data.eventType = int.Parse( (string)tt["event_type"] );
			data.eventId = int.Parse( (string)tt["event_type_id"] );
			data.rewardType1 = int.Parse( (string)tt["reward_type_1"] );
			data.rewardId1 = int.Parse( (string)tt["reward_id_1"] );
			data.rewardNum1 = int.Parse( (string)tt["reward_num_1"] );
			data.rewardType2 = int.Parse( (string)tt["reward_type_2"] );
			data.rewardId2 = int.Parse( (string)tt["reward_id_2"] );
			data.rewardNum2 = int.Parse( (string)tt["reward_num_2"] );
			data.recommendLv = (string)tt["recommend_lv"];
			int posX =  int.Parse( (string)tt["pos_x"] );
			int posY =  int.Parse( (string)tt["pos_y"] );
			data.pos = new Vector2 ((float)posX, (float)posY);
			// map_no is optional. Without it mapNo stays 0.
			if(tt.ContainsKey("map_no")){
				data.mapNo = int.Parse( (string)tt["map_no"] );
			}
			data.openDate = (string)tt["open_date"];
			data.closeDate = (string)tt["close_date"];
            data.titleImageText = Util.bracketsDecomp(data.title);

			// New chapter objects start with an empty dicSection, which the section loop below
			// fills. A repeated id throws.
			dicChapter.Add (data.id, data);


			// The saved chapter object is changed in place. BEGIN equal to 0 marks the chapter
			// new, and CLEAR, LOCK and DISP equal to 1 set their flags.
			QuestPlayData.QuestEventChapterSaveData eventChapter = QuestPlayData.Get.GetEventChapter (data.id);
			eventChapter.newFlg = int.Parse ((string)tt ["BEGIN"]) == 0 ? true : false;
			eventChapter.clearFlg = int.Parse ((string)tt ["CLEAR"]) == 1 ? true : false;
			eventChapter.lockFlg = int.Parse ((string)tt ["LOCK"]) == 1 ? true : false;
			eventChapter.dispFlg = int.Parse ((string)tt ["DISP"]) == 1 ? true : false;

			// ロック解放チェック
			if (!newViewUnlockChapterList.Contains (data.id) && beforeLockChapterList.Contains (data.id) && !eventChapter.lockFlg) {
				// A chapter is queued only if it was in the snapshot, is now unlocked, and is not
				// already queued. For example, if chapter 5 was shown locked and now has LOCK "0",
				// it is queued once. A chapter first seen in this call is never queued.
				newViewUnlockChapterList.Add (data.id);
			}
		}

		// 前回ロック解除判定
		List<int> beforeLockSectionList = new List<int>();

		// This is the same snapshot step for sections, using their saved display and lock flags.
		if (dicSection == null) {
			dicSection = new Dictionary<int, SectionData> ();
		}else{
			foreach(int key in dicSection.Keys){
				QuestPlayData.QuestEventSectionSaveData eventSection = QuestPlayData.Get.GetEventSection (key);
				if (eventSection.dispFlg && eventSection.lockFlg) {
					beforeLockSectionList.Add (key);
				}
			}
			dicSection.Clear ();
		}

		// サーバーデータを全件繰り返す
		foreach( KeyValuePair<string, object> item in sectionValues )
		{
			Dictionary<string, object> tt = (Dictionary<string, object>)item.Value;
			SectionData data = new SectionData ();

			data.id = int.Parse( (string)tt["id"] );
			data.chapterId = int.Parse( (string)tt["chapter_id"] );
			data.section = int.Parse( (string)tt["section"] );
			data.title = (string)tt["title"];
			data.rewardType1 = int.Parse( (string)tt["reward_type_1"] );
			data.rewardId1 = int.Parse( (string)tt["reward_id_1"] );
			data.rewardNum1 = int.Parse( (string)tt["reward_num_1"] );
			data.rewardType2 = int.Parse( (string)tt["reward_type_2"] );
			data.rewardId2 = int.Parse( (string)tt["reward_id_2"] );
			data.rewardNum2 = int.Parse( (string)tt["reward_num_2"] );
			data.usedStamina = int.Parse( (string)tt["used_stamina"] );
			data.resName = (string)tt["res_name"];
			data.recommendLv = (string)tt["recommend_lv"];
			int posX =  int.Parse( (string)tt["pos_x"] );
			int posY =  int.Parse( (string)tt["pos_y"] );
			data.pos = new Vector2 ((float)posX, (float)posY);
			if(tt.ContainsKey("map_no")){
				data.mapNo = int.Parse( (string)tt["map_no"] );
			}
			data.rateDropItem = int.Parse( (string)tt["rate_drop_item"] );
			data.rateDropGold = int.Parse( (string)tt["rate_drop_gold"] );
			data.rateDropExp = int.Parse( (string)tt["rate_drop_exp"] );
            data.titleImageText = Util.bracketsDecomp(data.title);

			// The chapter check comes after parsing. A section whose chapter is absent from this
			// call is skipped before its save flags are written.
			if (!dicChapter.ContainsKey (data.chapterId)) {
				continue;
			}

			// Sections attach by section number to the chapters just rebuilt. dicRanking is not
			// touched by this method.
			dicChapter [data.chapterId].dicSection.Add (data.section, data);
			dicSection.Add (data.id, data);


			QuestPlayData.QuestEventSectionSaveData eventSection = QuestPlayData.Get.GetEventSection (data.id);
			eventSection.newFlg = int.Parse ((string)tt ["BEGIN"]) == 0 ? true : false;
			eventSection.clearFlg = int.Parse ((string)tt ["CLEAR"]) == 1 ? true : false;
			eventSection.lockFlg = int.Parse ((string)tt ["LOCK"]) == 1 ? true : false;
			eventSection.dispFlg = int.Parse ((string)tt ["DISP"]) == 1 ? true : false;

			// ロック解放チェック
			if (!newViewUnlockSectionList.Contains (data.id) && beforeLockSectionList.Contains (data.id) && !eventSection.lockFlg) {
				newViewUnlockSectionList.Add (data.id);
			}
		}
	}


	/// <summary>
	/// Gets the chapter list.
	/// </summary>
	/// <returns>The chapter list.</returns>
	public List<ChapterData> GetChapterList(bool unlockCheck=true){
		// With unlockCheck false, the list holds the stored chapter objects themselves.
		List<ChapterData> list = new List<ChapterData>(dicChapter.Values);
		if (unlockCheck) {
			List<ChapterData> retList = new List<ChapterData> ();

			foreach (ChapterData chapter in list) {
				QuestPlayData.QuestEventChapterSaveData save = QuestPlayData.Get.GetEventChapter (chapter.id);
				// Chapters that are both hidden and locked are dropped. A chapter that is shown
				// but locked is kept with an empty section map.
				if (!save.dispFlg && save.lockFlg) {
					continue;
				}
				// The filtered map is keyed by section id, not section number as in the stored
				// map. GetSectionList still orders by section number.
				Dictionary<int, SectionData> dicSection = new Dictionary<int, SectionData> ();
				if(!save.lockFlg){
					foreach(var s in chapter.dicSection){
						QuestPlayData.QuestEventSectionSaveData section = QuestPlayData.Get.GetEventSection (s.Value.id);
						if (!section.dispFlg && section.lockFlg) {
							continue;
						}
						dicSection.Add (s.Value.id, s.Value);
					}
				}

				// Working on a clone keeps the stored chapter's section map unchanged. Clone
				// shares that map, and the next line replaces it on the clone only.
				ChapterData chapterData = chapter.Clone ();
				chapterData.dicSection = dicSection;
				retList.Add (chapterData);
			}

			list = retList;
		}
		// Chapters are sorted ascending by chapter number through subtraction.
		list.Sort((ChapterData x, ChapterData y) => { return x.chapter - y.chapter; });
		return list;
	}

	/// <summary>
	/// Gets the data of the chapter
	/// </summary>
	/// <returns>The chapter data.</returns>
	public ChapterData GetChapterData( int chapterId ){
		// Returns null for an unknown id, whereas GetRankingData throws.
		if (dicChapter.ContainsKey (chapterId)) {
			return dicChapter [chapterId];
		}
		return null;
	}

	/// <summary>
	/// Gets the data of the section.
	/// </summary>
	/// <returns>The section data.</returns>
	public SectionData GetSectionData(int sectionId){
		if (dicSection.ContainsKey (sectionId)) {
			return dicSection [sectionId];
		}
		return null;
	}

	/// <summary>
	/// ランキングデータ取得
	/// </summary>
	/// <returns>The ranking data.</returns>
	/// <param name="rankingId">Ranking identifier.</param>
	public RankingData GetRankingData(int rankingId){
		// The indexer throws KeyNotFoundException for an unknown id, including when the ranking
		// asset was never read.
		return dicRanking[rankingId];
	}

	/// <summary>
	/// 取得したイベントを取得します.
	/// </summary>
	/// <returns>The new view unlock chapter.</returns>
	public List<int> GetNewViewUnlockChapter(){
		// This is the live queue, so callers see later additions, and changes they make affect
		// Pop.
		return newViewUnlockChapterList;
	}
	/// <summary>
	/// 取得したイベントを全て削除します.
	/// </summary>
	public void ClearNewViewUnlockChapter(){
		newViewUnlockChapterList.Clear ();
	}
	/// <summary>
	/// 取得したイベントを最前の情報を削除して返します.
	/// </summary>
	/// <returns>削除したイベントデータ (なければ -1)</returns>
	public int PopNewViewUnlockChapter(){
		// Works first in, first out. For example, a queue of [5, 7] returns 5, then 7, then -1
		// once empty.
		int ret = -1;
		if (newViewUnlockChapterList.Count > 0) {
			ret = newViewUnlockChapterList [0];
			newViewUnlockChapterList.RemoveAt (0);
		}
		return ret;
	}

	/// <summary>
	/// 取得したイベントを取得します.
	/// </summary>
	/// <returns>The new view unlock section.</returns>
	public List<int> GetNewViewUnlockSection(){
		return newViewUnlockSectionList;
	}
	/// <summary>
	/// 取得したイベントを全て削除します.
	/// </summary>
	public void ClearNewViewUnlockSection(){
		newViewUnlockSectionList.Clear ();
	}
	/// <summary>
	/// 取得したイベントを最前の情報を削除して返します.
	/// </summary>
	/// <returns>削除したイベントデータ (なければ -1)</returns>
	public int PopNewViewUnlockSection(){
		// Same first-in, first-out pop for section ids, returning -1 when the queue is empty.
		int ret = -1;
		if (newViewUnlockSectionList.Count > 0) {
			ret = newViewUnlockSectionList [0];
			newViewUnlockSectionList.RemoveAt (0);
		}
		return ret;
	}

	/// <summary>
	/// ChapterのMaster情報
	/// </summary>
	public class ChapterData
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// チャプター
		/// </summary>
		public int chapter;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// 概要説明
		/// </summary>
		public string detail;
		/// <summary>
		/// イベント種別
		/// </summary>
		public int eventType;
		/// <summary>
		/// イベントID
		/// </summary>
		public int eventId;
		/// <summary>
		/// 報酬
		/// </summary>
		public int rewardType1;
		/// <summary>
		/// 報酬1
		/// </summary>
		public int rewardId1;
		/// <summary>
		/// 報酬1 数量
		/// </summary>
		public int rewardNum1;
		/// <summary>
		/// 報酬2.
		/// </summary>
		public int rewardType2;
		/// <summary>
		/// 報酬2
		/// </summary>
		public int rewardId2;
		/// <summary>
		/// 報酬2 数量
		/// </summary>
		public int rewardNum2;
		/// <summary>
		/// おすすめLv
		/// </summary>
		public string recommendLv;
		/// <summary>
		/// 位置
		/// </summary>
		public Vector2 pos;
		/// <summary>
		/// マップ番号
		/// </summary>
		public int mapNo;
		/// <summary>
		/// 開始日
		/// </summary>
		public string openDate;
		/// <summary>
		/// クローズ日
		/// </summary>
		public string closeDate;
        public string titleImageText;

        /// <summary>
        /// The loaders fill this with the chapter's sections keyed by section number. Clones from
        /// GetChapterList hold a filtered map keyed by section id instead.
        /// </summary>
        public Dictionary<int, SectionData> dicSection = new Dictionary<int, SectionData> ();


		/// <summary>
		/// クローンを作成する
		/// 子供の情報は参照を共有する
		/// </summary>
		/// <returns>The clone.</returns>
		public ChapterData Clone(){
			// This is a shallow copy: dicSection and the strings are shared with the original.
			ChapterData clone = new ChapterData ();

			clone.id = this.id;
			clone.chapter = this.chapter;
			clone.title = this.title;
			clone.detail = this.detail;
			clone.eventType = this.eventType;
			clone.eventId = this.eventId;
			clone.rewardType1 = this.rewardType1;
			clone.rewardId1 = this.rewardId1;
			clone.rewardNum1 = this.rewardNum1;
			clone.rewardType2 = this.rewardType2;
			clone.rewardId2 = this.rewardId2;
			clone.rewardNum2 = this.rewardNum2;
			clone.recommendLv = this.recommendLv;
			clone.pos = this.pos;
			clone.mapNo = this.mapNo;
			clone.openDate = this.openDate;
			clone.closeDate = this.closeDate;
			clone.dicSection = this.dicSection;
            clone.titleImageText = this.titleImageText;

			return clone;
		}


		public List<SectionData> GetSectionList(){
			// The list is sorted ascending by section number, whatever the map's keys are.
			List<SectionData> list = new List<SectionData>(dicSection.Values);
			list.Sort((SectionData x, SectionData y) => { return x.section - y.section; });
			return list;
		}
	}

	/// <summary>
	/// SectionのMaster情報
	/// </summary>
	public class SectionData
	{
		/// <summary>
		/// ID
		/// </summary>
		public int id;
		/// <summary>
		/// ChapterID
		/// </summary>
		public int chapterId;
		/// <summary>
		/// Section
		/// </summary>
		public int section;
		/// <summary>
		/// タイトル
		/// </summary>
		public string title;
		/// <summary>
		/// 報酬
		/// </summary>
		public int rewardType1;
		/// <summary>
		/// 報酬1
		/// </summary>
		public int rewardId1;
		/// <summary>
		/// 報酬1 数量
		/// </summary>
		public int rewardNum1;
		/// <summary>
		/// 報酬2.
		/// </summary>
		public int rewardType2;
		/// <summary>
		/// 報酬2
		/// </summary>
		public int rewardId2;
		/// <summary>
		/// 報酬2 数量
		/// </summary>
		public int rewardNum2;
		/// <summary>
		/// 消費スタミナ
		/// </summary>
		public int usedStamina;
		/// <summary>
		/// リソース名
		/// </summary>
		public string resName;
		/// <summary>
		/// おすすめLv
		/// </summary>
		public string recommendLv;
		/// <summary>
		/// 位置
		/// </summary>
		public Vector2 pos;
		/// <summary>
		/// マップ番号
		/// </summary>
		public int mapNo;
		/// <summary>
		/// These drop rates are parsed as integers from the file or the rate_drop_* server fields
		/// and are not interpreted in this class.
		/// </summary>
		public int rateDropItem;
		public int rateDropGold;
		public int rateDropExp;
        public string titleImageText;
	}

	/// <summary>
	/// ランキングデータ
	/// </summary>
	public class RankingData
	{
		/// <summary>
		/// ランキングID
		/// </summary>
		public int id;
		/// <summary>
		/// Read from the second column of the ranking asset.
		/// </summary>
		public string rankingName;
	}
}

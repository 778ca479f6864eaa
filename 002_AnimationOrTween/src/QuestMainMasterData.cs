/*
 * Keeps main-quest chapter and section master data in a singleton that is created on first access.
 * On first access it is filled from bundled text files, and later it is refilled from server
 * dictionaries or from a stored copy. Two pairs of maps are kept. dicChapter/dicSection hold the
 * server data and write each entry's player flags into QuestPlayData. dicChapterAll/dicSectionAll
 * are filled from the bundled files and the stored copy. Each section goes into its chapter's
 * dicSection and is also indexed by id; a section whose chapter is absent is dropped. When a
 * server reload unlocks an entry that was shown but locked before, its id is queued in the
 * new-unlock lists, which callers read, pop or clear.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class QuestMainMasterData {
    const string DATA_FILE_NAME_CHAPTER = "questMainChapter";
    const string DATA_FILE_NAME_SECTION = "questMainSection";

    /// <summary>
    /// Set once by Get and never reset here, so Load runs at most once through Get.
    /// </summary>
    private static QuestMainMasterData instance;
    /// <summary>
    /// Keyed by chapter id. Load fills it from the bundled file and LoadServerData clears and
    /// refills it; GetChapterList, GetChapterData and GetSectionIndex read it.
    /// </summary>
    private Dictionary<int, ChapterData> dicChapter;
    /// <summary>
    /// Keyed by section id. It holds the same SectionData objects that sit in the matching
    /// chapter's dicSection.
    /// </summary>
    private Dictionary<int, SectionData> dicSection;

    /// <summary>
    /// A separate set of ChapterData objects. Load and LoadStorageData fill it, and no per-player
    /// flags are tied to it.
    /// </summary>
    private Dictionary<int, ChapterData> dicChapterAll;
    private Dictionary<int, SectionData> dicSectionAll;

    // 新規解放データ
    private List<int> newViewUnlockChapterList = new List<int>() { };
    /// <summary>
    /// Ids are appended in order and popped from index 0, so they come out first-in first-out. The
    /// Contains checks in LoadServerData stop the same id being queued twice before it is popped or
    /// cleared.
    /// </summary>
    private List<int> newViewUnlockSectionList = new List<int>() { };

    public QuestMainMasterData() {
    }

    /// <summary>
    /// The first access builds the instance and runs Load. If a bundled file is missing, Load
    /// returns early but the four maps already exist, so later lookups see empty maps rather than
    /// null.
    /// </summary>
    public static QuestMainMasterData Get {
        get { 
            if(instance == null){
                instance = new QuestMainMasterData();
                instance.Load();
            }
            return instance; 
        }
    }

    //=================================================================
    // データ読み込み
    // ファイルt
    //=================================================================
    void Load(){
        // All four maps are created before any file is read, so an early return below still leaves
        // them empty and non-null.
        dicChapter = new Dictionary<int, ChapterData>();
        dicSection = new Dictionary<int, SectionData>();
        dicChapterAll = new Dictionary<int, ChapterData>();
        dicSectionAll = new Dictionary<int, SectionData>();

        // Each line of the chapter file is one comma-separated record that CreateChapterData
        // parses.
        TextAsset textAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_CHAPTER, ".txt", true);
        if (textAsset == null) return;
        StringReader reader = new StringReader(textAsset.text);
        string line;
        while ((line = reader.ReadLine()) != null){
            // A blank line ends reading, so any records after the first blank line are ignored.
            if (line.Length == 0) break;
            // Fields are split on commas only, so no field can hold a comma; the detail text marks
            // its line breaks with '@' instead.
            string[] values = line.Split(',');
            ChapterData data = CreateChapterData(values);
            // Dictionary.Add throws on a repeated id, which aborts the whole load.
            dicChapter.Add(data.id, data);
            // The row is parsed a second time so dicChapterAll gets its own ChapterData with its
            // own dicSection. If both maps shared one object, the second Add below would insert
            // the same section key into the same dictionary and throw.
            data = CreateChapterData(values);
            dicChapterAll.Add(data.id, data);
        }
        reader.Close();
        textAsset = null;

        // If the section file is missing, the chapters stay loaded with empty section maps.
        textAsset = AssetBundleManager.instance.LoadResource<TextAsset>("Data", DATA_FILE_NAME_SECTION, ".txt", true);
        if (textAsset == null) return;
        reader = new StringReader(textAsset.text);
        while ((line = reader.ReadLine()) != null){
            if (line.Length == 0) break;
            string[] values = line.Split(',');
            SectionData data = CreateSectionData(values);
            // A section whose chapterId is not a loaded chapter is skipped completely, so it also
            // stays out of dicSectionAll.
            if (!dicChapter.ContainsKey(data.chapterId)) continue;
            dicChapter[data.chapterId].dicSection.Add(data.id, data);
            dicSection.Add(data.id, data);

            // The same SectionData instance goes into both chapter maps; only the chapters were
            // parsed twice.
            if (!dicChapterAll.ContainsKey(data.chapterId)) continue;
            dicChapterAll[data.chapterId].dicSection.Add(data.id, data);
            dicSectionAll.Add(data.id, data);
        }
        reader.Close();
    }
    /// <summary>
    /// Expects 13 columns in this order: id, chapter, title, detail, six reward ints, recommendLv,
    /// posX, posY. A short row throws IndexOutOfRangeException and a non-numeric value throws
    /// FormatException; mapNo is never set here and stays 0.
    /// </summary>
    ChapterData CreateChapterData(string[] values){
        int index = 0;
        ChapterData data = new ChapterData();
        data.id = int.Parse(values[index++]);
        data.chapter = int.Parse(values[index++]);
        data.title = values[index++];

        // Each '@' piece becomes one line followed by "\n". For example, "A@B" becomes "A\nB\n",
        // with a trailing newline.
        string[] details = values[index++].Split('@');
        data.detail = string.Empty;
        foreach(string s in details){
            data.detail = data.detail + s + "\n";
        }

        data.rewardType1 = int.Parse(values[index++]);
        data.rewardId1 = int.Parse(values[index++]);
        data.rewardNum1 = int.Parse(values[index++]);
        data.rewardType2 = int.Parse(values[index++]);
        data.rewardId2 = int.Parse(values[index++]);
        data.rewardNum2 = int.Parse(values[index++]);
        
        // Kept as raw text rather than parsed into a number.
        data.recommendLv = values[index++];

        int posX = int.Parse(values[index++]);
        int posY = int.Parse(values[index++]);
        data.pos = new Vector2(posX, posY);
        return data;
    }
    /// <summary>
    /// Expects 19 columns: id, chapterId, section, title, six reward ints, usedStamina, resName,
    /// recommendLv, posX, posY, loupe_flag, and the item, gold and exp drop rates. mapNo is never
    /// set here and stays 0.
    /// </summary>
    SectionData CreateSectionData(string[] values){
        int index = 0;
        SectionData data = new SectionData();
        data.id = int.Parse(values[index++]);
        data.chapterId = int.Parse(values[index++]);
        data.section = int.Parse(values[index++]);
        data.title = values[index++];
        
        data.rewardType1 = int.Parse(values[index++]);
        data.rewardId1 = int.Parse(values[index++]);
        data.rewardNum1 = int.Parse(values[index++]);
        data.rewardType2 = int.Parse(values[index++]);
        data.rewardId2 = int.Parse(values[index++]);
        data.rewardNum2 = int.Parse(values[index++]);

        data.usedStamina = int.Parse(values[index++]);
        
        data.resName = values[index++];
        
        data.recommendLv = values[index++];

        int posX = int.Parse(values[index++]);
        int posY = int.Parse(values[index++]);
        data.pos = new Vector2(posX, posY);
        
        data.loupe_flag = int.Parse(values[index++]);

        data.rateDropItem = int.Parse(values[index++]);
        data.rateDropGold = int.Parse(values[index++]);
        data.rateDropExp = int.Parse(values[index++]);
        
        return data;
    }

    //=================================================================
    // サーバデータ読み込み
    // リストで返ってくるのでマスターデータの保持方法が異なる
    //=================================================================
    public void LoadServerData( Dictionary<string, object> chapterValues, Dictionary<string, object> sectionValues ){
        // The ids of chapters that were both displayed and locked before this reload are recorded
        // first, because the save flags are overwritten below and the old state would be lost.
        List<int> beforeLockChapter = new List<int>();
        // dicChapter is null only on an instance that did not go through Get, because Load always
        // creates it.
        if (dicChapter == null) {
            dicChapter = new Dictionary<int, ChapterData>();
        } else {
            foreach(int id in dicChapter.Keys){
                QuestPlayData.QuestMainChapterSaveData saveData = QuestPlayData.Get.GetMainChapter(id);
                if (saveData.dispFlg && saveData.lockFlg){
                    beforeLockChapter.Add(id);
                }
            }
            // Only the server-side map is cleared; dicChapterAll keeps what was loaded earlier.
            dicChapter.Clear();
        }
        // Each value must be a string-to-object dictionary whose fields are strings. The outer
        // keys are not used, and a missing key or a non-string value throws.
        foreach( KeyValuePair<string, object> p in chapterValues ){
            Dictionary<string, object> dict = (Dictionary<string, object>)p.Value;
            ChapterData data = new ChapterData();
            data.id = int.Parse((string)dict["id"]);
            data.chapter = int.Parse((string)dict["chapter"]);
            data.title = (string)dict["title"];
            // Used as sent, with no '@' to newline conversion as in CreateChapterData.
            data.detail = (string)dict["detail"];
            data.rewardType1 = int.Parse((string)dict["reward_type_1"]);
            data.rewardId1 = int.Parse((string)dict["reward_id_1"]);
            data.rewardNum1 = int.Parse((string)dict["reward_num_1"]);
            data.rewardType2 = int.Parse((string)dict["reward_type_2"]);
            data.rewardId2 = int.Parse((string)dict["reward_id_2"]);
            data.rewardNum2 = int.Parse((string)dict["reward_num_2"]);
            data.recommendLv = (string)dict["recommend_lv"];
            int posX = int.Parse((string)dict["pos_x"]);
            int posY = int.Parse((string)dict["pos_y"]);
            data.pos = new Vector2(posX, posY);
            // map_no is optional; without it mapNo stays 0.
            if(dict.ContainsKey("map_no")) {
                data.mapNo = int.Parse((string)dict["map_no"]);
            }
            // The chapter comes from a fresh object with an empty dicSection, so sections from the
            // previous load are not carried over.
            dicChapter.Add(data.id, data);

            QuestPlayData.QuestMainChapterSaveData saveData = QuestPlayData.Get.GetMainChapter(data.id);
            // BEGIN equal to 0 sets newFlg. CLEAR, LOCK and DISP are true only when the value is
            // exactly 1, so LOCK "0" or "2" both mean unlocked.
            saveData.newFlg = int.Parse((string)dict["BEGIN"]) == 0;
            saveData.clearFlg = int.Parse((string)dict["CLEAR"]) == 1;
            saveData.lockFlg = int.Parse((string)dict["LOCK"]) == 1;
            saveData.dispFlg = int.Parse((string)dict["DISP"]) == 1;

            // For example, chapter 5 was shown and locked before, and LOCK now arrives as 0, so 5
            // is queued. A chapter that is new in this reload was not in the recorded list and is
            // never queued.
            if (!newViewUnlockChapterList.Contains(data.id) && beforeLockChapter.Contains(data.id) && !saveData.lockFlg){
                newViewUnlockChapterList.Add(data.id);
            }
        }
        // Same snapshot as for chapters, taken from dicSection before it is cleared.
        List<int> beforeLockSection = new List<int>();
        if (dicSection == null) {
            dicSection = new Dictionary<int, SectionData>();
        } else {
            foreach(int id in dicSection.Keys){
                QuestPlayData.QuestMainSectionSaveData saveData = QuestPlayData.Get.GetMainSection(id);
                if (saveData.dispFlg && saveData.lockFlg){
                    beforeLockSection.Add(id);
                }
            }
            dicSection.Clear();
        }
        foreach( KeyValuePair<string, object> p in sectionValues ){
            Dictionary<string, object> dict = (Dictionary<string, object>)p.Value;
            SectionData data = new SectionData();
            data.id = int.Parse((string)dict["id"]);
            data.chapterId = int.Parse((string)dict["chapter_id"]);
            data.section = int.Parse((string)dict["section"]);
            data.title = (string)dict["title"];
            data.rewardType1 = int.Parse((string)dict["reward_type_1"]);
            data.rewardId1 = int.Parse((string)dict["reward_id_1"]);
            data.rewardNum1 = int.Parse((string)dict["reward_num_1"]);
            data.rewardType2 = int.Parse((string)dict["reward_type_2"]);
            data.rewardId2 = int.Parse((string)dict["reward_id_2"]);
            data.rewardNum2 = int.Parse((string)dict["reward_num_2"]);
            data.usedStamina = int.Parse((string)dict["used_stamina"]);
            data.resName = (string)dict["res_name"];
            data.recommendLv = (string)dict["recommend_lv"];
            int posX = int.Parse((string)dict["pos_x"]);
            int posY = int.Parse((string)dict["pos_y"]);
            data.pos = new Vector2(posX, posY);
            if( dict.ContainsKey("map_no") ){
                data.mapNo = int.Parse((string)dict["map_no"]);
            }

            // loupe_flag is optional and stays 0 when absent, while the three drop rates below are
            // required.
            if(dict.ContainsKey("loupe_flag")) {
                data.loupe_flag = int.Parse((string)dict["loupe_flag"]);
            }

            data.rateDropItem = int.Parse((string)dict["rate_drop_item"]);
            data.rateDropGold = int.Parse((string)dict["rate_drop_gold"]);
            data.rateDropExp = int.Parse((string)dict["rate_drop_exp"]);

            // Chapters are rebuilt first so this lookup sees this reload's chapters. A skipped
            // section gets no flag update and cannot be queued as newly unlocked.
            if (!dicChapter.ContainsKey(data.chapterId)) continue;
            // Add throws if this chapter already holds the section id, for example when the same
            // id comes twice.
            dicChapter[data.chapterId].dicSection.Add(data.id, data);
            dicSection.Add(data.id, data);

            // Flags are decoded the same way as for chapters: BEGIN 0 sets newFlg, and the other
            // flags need exactly 1.
            QuestPlayData.QuestMainSectionSaveData saveData = QuestPlayData.Get.GetMainSection(data.id);
            saveData.newFlg = int.Parse((string)dict["BEGIN"]) == 0;
            saveData.clearFlg = int.Parse((string)dict["CLEAR"]) == 1;
            saveData.lockFlg = int.Parse((string)dict["LOCK"]) == 1;
            saveData.dispFlg = int.Parse((string)dict["DISP"]) == 1;

            if (!newViewUnlockSectionList.Contains(data.id) && beforeLockSection.Contains(data.id) && !saveData.lockFlg){
                newViewUnlockSectionList.Add(data.id);
            }
        }
    }
    //=================================================================
    // ストレージからデータを読み込む
    // 先にLoadServerDataを読んでおくのでダウンロード済
    //=================================================================
    public bool LoadStorageData(){
        // Rebuilds dicChapterAll/dicSectionAll from the stored files that LoadServerDataAll
        // writes. It returns false when either file is absent or when anything throws, such as a
        // bad number, a missing key, a cast or a duplicate id; the exception is logged first.
        try{
            string chapterFileData = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER);
            // Returning before any map is cleared keeps the previous All maps when a stored file
            // is missing.
            if ( chapterFileData == null ) {
                return false;
            }
            string sectionFileData = MasterDataFileName.loadMasterDataFile(MasterDataFileName.MASTER_QUEST_MAIN_SECTION);
            if(sectionFileData == null) {
                return false;
            }

            Dictionary<string, object> chapterValues = ConvertDictionary.GetDict(chapterFileData, false);
            Dictionary<string, object> sectionValues = ConvertDictionary.GetDict(sectionFileData, false);

            if (dicChapterAll == null) {
                dicChapterAll = new Dictionary<int, ChapterData>();
            } else {
                // From here on, an exception leaves the All maps partly filled, since they are
                // cleared before parsing finishes.
                dicChapterAll.Clear();
            }
            foreach( KeyValuePair<string, object> p in chapterValues ){
                Dictionary<string, object> dict = (Dictionary<string, object>)p.Value;
                ChapterData data = new ChapterData();
                data.id = int.Parse((string)dict["id"]);
                data.chapter = int.Parse((string)dict["chapter"]);
                data.title = (string)dict["title"];
                data.detail = (string)dict["detail"];
                data.rewardType1 = int.Parse((string)dict["reward_type_1"]);
                data.rewardId1 = int.Parse((string)dict["reward_id_1"]);
                data.rewardNum1 = int.Parse((string)dict["reward_num_1"]);
                data.rewardType2 = int.Parse((string)dict["reward_type_2"]);
                data.rewardId2 = int.Parse((string)dict["reward_id_2"]);
                data.rewardNum2 = int.Parse((string)dict["reward_num_2"]);
                data.recommendLv = (string)dict["recommend_lv"];
                int posX = int.Parse((string)dict["pos_x"]);
                int posY = int.Parse((string)dict["pos_y"]);
                // mapNo is not read from the stored data and stays 0.
                data.pos = new Vector2(posX, posY);
                dicChapterAll.Add(data.id, data);
            }

            if (dicSectionAll == null) {
                dicSectionAll = new Dictionary<int, SectionData>();
            } else {
                dicSectionAll.Clear();
            }
            foreach( KeyValuePair<string, object> p in sectionValues ){
                Dictionary<string, object> dict = (Dictionary<string, object>)p.Value;
                SectionData data = new SectionData();
                data.id = int.Parse((string)dict["id"]);
                data.chapterId = int.Parse((string)dict["chapter_id"]);
                data.section = int.Parse((string)dict["section"]);
                data.title = (string)dict["title"];
                data.rewardType1 = int.Parse((string)dict["reward_type_1"]);
                data.rewardId1 = int.Parse((string)dict["reward_id_1"]);
                data.rewardNum1 = int.Parse((string)dict["reward_num_1"]);
                data.rewardType2 = int.Parse((string)dict["reward_type_2"]);
                data.rewardId2 = int.Parse((string)dict["reward_id_2"]);
                data.rewardNum2 = int.Parse((string)dict["reward_num_2"]);
                data.usedStamina = int.Parse((string)dict["used_stamina"]);
                data.resName = (string)dict["res_name"];
                data.recommendLv = (string)dict["recommend_lv"];
                int posX = int.Parse((string)dict["pos_x"]);
                int posY = int.Parse((string)dict["pos_y"]);
                // loupe_flag is not read here either, so sections from storage keep 0.
                data.pos = new Vector2(posX, posY);
                data.rateDropItem = int.Parse((string)dict["rate_drop_item"]);
                data.rateDropGold = int.Parse((string)dict["rate_drop_gold"]);
                data.rateDropExp = int.Parse((string)dict["rate_drop_exp"]);
                // Sections pointing at a chapter that is not in dicChapterAll are left out of both
                // All maps.
                if(!dicChapterAll.ContainsKey(data.chapterId)) continue;
                dicChapterAll[data.chapterId].dicSection.Add(data.id, data);
                dicSectionAll.Add(data.id, data);
            }


        } catch (System.Exception e){
            Debug.Log("Error:" + GetType().FullName + ":" + e);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Only writes the raw dictionaries to storage; the maps change only when LoadStorageData later
    /// reads the files back.
    /// </summary>
    public void LoadServerDataAll(Dictionary<string, object> chapterValues, Dictionary<string, object> sectionValues){
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_QUEST_MAIN_CHAPTER, ConvertDictionary.GetLine(chapterValues));
        MasterDataFileName.saveMasterDataFile(MasterDataFileName.MASTER_QUEST_MAIN_SECTION, ConvertDictionary.GetLine(sectionValues));
    }

    //=================================================================
    // 章データ取得
    //=================================================================
    public List<ChapterData> GetChapterList(bool unlockCheck = true, bool unlockDis = true){
        // With unlockCheck false, the cached ChapterData objects themselves are returned, only
        // sorted.
        List<ChapterData> dataList = new List<ChapterData>(dicChapter.Values);

        // Filtering builds clones and never changes the cached chapters.
        if(unlockCheck){
            List<ChapterData> dataList2 = new List<ChapterData>();
            foreach(ChapterData data1 in dataList){
                QuestPlayData.QuestMainChapterSaveData saveData = QuestPlayData.Get.GetMainChapter(data1.id);
                // A chapter that is locked and not displayed is always hidden; a chapter that is
                // locked but displayed is kept unless unlockDis is false.
                if(!saveData.dispFlg && saveData.lockFlg) {
                    continue;
                }
                if(!unlockDis && saveData.lockFlg) {
                    continue;
                }
                Dictionary<int, SectionData> sectionDict = new Dictionary<int, SectionData>();
                // A locked chapter that is still listed gets an empty section map. In an unlocked
                // chapter, only sections that are locked and not displayed are dropped.
                if(!saveData.lockFlg){
                    foreach(KeyValuePair<int, SectionData> p in data1.dicSection){
                        QuestPlayData.QuestMainSectionSaveData saveData2 = QuestPlayData.Get.GetMainSection(p.Value.id);
                        if(!saveData2.dispFlg && saveData2.lockFlg){
                            continue;
                        }

                        sectionDict.Add(p.Value.id, p.Value);
                    }
                }

                // Cloned so the filtered section dictionary does not replace the cached chapter's
                // own sections. The clone keeps the chapter's mapNo.
                ChapterData data2 = data1.Clone();
                data2.dicSection = sectionDict;
                dataList2.Add(data2);
            }
            dataList = dataList2;
        }

        // Sorts by chapter number ascending. List.Sort is not stable, so chapters with equal
        // numbers come out in no fixed order.
        dataList.Sort((ChapterData x, ChapterData y) => {
            return x.chapter - y.chapter;
        });
        return dataList;
    }
    public List<ChapterData> GetChapterListAll(){
        // Returns a new list over the cached objects, in dictionary order and unsorted.
        if ( dicChapterAll != null ) {
            return new List<ChapterData>(dicChapterAll.Values);
        } else {
            return new List<ChapterData>();
        }
    }
    /// <summary>
    /// An unknown id falls back to the first chapter in dictionary enumeration order, which is not
    /// necessarily the lowest chapter number. Null comes back only when no chapter is loaded.
    /// </summary>
    public ChapterData GetChapterData(int chapterId){
        if (dicChapter.ContainsKey(chapterId)) {
            return dicChapter[chapterId];
        }
        foreach(ChapterData data in dicChapter.Values){
            return data; // 先頭のデータを返す
        }
        return null;
    }
    //=================================================================
    // 節データ取得
    //=================================================================
    public SectionData GetSectionData(int sectionId){
        // Unlike GetChapterData, an unknown id returns null with no fallback.
        if (dicSection.ContainsKey(sectionId))
        {
            return dicSection[sectionId];
        }
        return null;
    }
    //=================================================================
    // 現在プレイしている節のインデックスを返す
    //=================================================================
    public int GetSectionIndex(int sectionId, int chapterId = -1)
    {
        // The result is the zero-based position of the section among its chapter's sections sorted
        // by section number, or -1 if the section is unknown.
        int ret = -1;
        if (!dicSection.ContainsKey(sectionId)) return ret;
        SectionData targetData = dicSection[sectionId];
        if (chapterId < 0 && dicChapter.ContainsKey(chapterId))
        {
            ret = dicChapter[chapterId].GetSectionList().IndexOf(targetData);
        }
        else
        {
            // Finds the chapter whose map holds this exact SectionData instance; SectionData does
            // not override Equals, so the match is by reference. For example, if the sections are
            // numbered 3, 1 and 2, the section numbered 3 gets index 2.
            foreach (ChapterData chapterData in dicChapter.Values)
            {
                if (!chapterData.dicSection.ContainsValue(targetData)) continue;
                ret = chapterData.GetSectionList().IndexOf(targetData);
                break;
            }
        }
        return ret;
    }
    //=================================================================
    // 新規解放チェック章
    //=================================================================
    public List<int> GetNewViewUnlockChapter(){
        // Returns the live list, not a copy, so changes made by the caller alter the queue.
        return newViewUnlockChapterList;
    }
    public void ClearNewViewUnlockChapter(){
        newViewUnlockChapterList.Clear();
    }
    /// <summary>
    /// Takes the oldest queued id. For example, [4, 7] returns 4 and leaves [7]; an empty queue
    /// returns -1.
    /// </summary>
    public int PopNewViewUnlockChapter(){
        int chapterId = -1;
        if (newViewUnlockChapterList.Count > 0){
            chapterId = newViewUnlockChapterList[0];
            newViewUnlockChapterList.RemoveAt(0);
        }
        return chapterId;
    }
    //=================================================================
    // 新規解放チェック節
    //=================================================================
    public List<int> GetNewViewUnlockSection(){
        // Also the live list, shared with Pop and Clear.
        return newViewUnlockSectionList;
    }
    public void ClearNewViewUnlockSection(){
        newViewUnlockSectionList.Clear();
    }
    /// <summary>
    /// Works like PopNewViewUnlockChapter: first-in first-out, and -1 when empty.
    /// </summary>
    public int PopNewViewUnlockSection(){
        int sectionId = -1;
        if (newViewUnlockSectionList.Count > 0){
            sectionId = newViewUnlockSectionList[0];
            newViewUnlockSectionList.RemoveAt(0);
        }
        return sectionId;
    }


    /// <summary>
    /// One chapter with its sections keyed by section id. Each instance starts with its own empty
    /// section map.
    /// </summary>
    public class ChapterData {
        public int id;
        public int chapter;
        public string title;
        public string detail;
        public int rewardType1; // 報酬１：種別
        public int rewardId1; // 報酬１：ID
        public int rewardNum1; // 報酬１：個数
        public int rewardType2; // 報酬２：種別
        public int rewardId2; // 報酬２：ID
        public int rewardNum2; // 報酬２：個数
        public string recommendLv;
        public Vector2 pos;
        /// <summary>
        /// Set only from server data that includes map_no; otherwise 0.
        /// </summary>
        public int mapNo;
        public Dictionary<int, SectionData> dicSection = new Dictionary<int, SectionData>();

        public ChapterData(){
        }

        /// <summary>
        /// A shallow copy: dicSection still points at the same dictionary, so adding to the clone's
        /// map before replacing it would also change the source chapter.
        /// </summary>
        public ChapterData Clone(){
            return new ChapterData(){
                id = id,
                chapter = chapter,
                title = title,
                detail = detail,
                rewardType1 = rewardType1,
                rewardId1 = rewardId1,
                rewardNum1 = rewardNum1,
                rewardType2 = rewardType2,
                rewardId2 = rewardId2,
                rewardNum2 = rewardNum2,
                recommendLv = recommendLv,
                pos = pos,
                mapNo = mapNo,
                dicSection = dicSection,
            };
        }

        /// <summary>
        /// Returns a new list of this chapter's sections sorted by section number ascending;
        /// editing the list does not change dicSection.
        /// </summary>
        public List<SectionData> GetSectionList(){
            List<SectionData> ret = new List<SectionData>(dicSection.Values);
            ret.Sort((SectionData x, SectionData y) => {
                return x.section - y.section;
            });
            return ret;
        }
    }
    /// <summary>
    /// One section row. The same instance is shared between the id map and its chapter's
    /// dicSection.
    /// </summary>
    public class SectionData {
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
        public int mapNo;
        /// <summary>
        /// Read only from the section file and from server data that includes loupe_flag; otherwise
        /// 0.
        /// </summary>
        public int loupe_flag;

        public int rateDropItem;
        public int rateDropGold;
        public int rateDropExp;
    }

}

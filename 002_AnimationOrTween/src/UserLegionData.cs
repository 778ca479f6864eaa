/*
 * Keeps one shared record of the player's progress (units, stored items, silver, gold, stamina,
 * gift box and item logs) and persists each part as a JSON string or int under its own PlayerPrefs
 * key. Get builds the instance on first use, fills default values, then loads saved parts
 * according to GlobalData's load state. Load and Save walk every part; inside Save, pending
 * gift-box entries are applied to units, storage and silver before units and storage are written.
 * Stamina is held as an absolute deadline in seconds that setRecoveryTime and payActionPower set
 * and that updateRecoveryTime, polled by callers, turns back into current stamina. Unit ids come
 * from unitDataIdIndex, which getDataId keeps above every dataId already in the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserLegionData {
    /// <summary>
    /// Upper bound for silver; getMoneyHand and setMoneyHand clamp to it, so 999990 plus 20 ends at
    /// 999999.
    /// </summary>
    const int MAX_MONEY_HAND = 999999;

    // クエストステータス
    public const int QUEST_STATUS_NO_QUEST = 0;			// クエストなし
    /// <summary>
    /// The tens digit of a status marks which update family it belongs to (10 stage data, 20 app,
    /// 30 both). The ones digit gives the result (1 success, 2 resettable failure, 3 failure that
    /// cannot be reset); checkQuestStatus reads statuses this way.
    /// </summary>
    public const int QUEST_STATUS_UPDATE_STAGE_DATA = 10;	// クエスト中
    public const int QUEST_STATUS_UPDATE_APP = 20;		// クエスト中
    public const int QUEST_STATUS_UPDATE_BOTH = 30;		// クエスト中

    public const int QUEST_STATUS_OK	= 1;		// クエスト成功
    public const int QUEST_STATUS_NG_RESET	= 2;		// クエスト失敗 リセット出来るぜ
    public const int QUEST_STATUS_NG_SAVE	= 3;		// クエスト失敗 リセット出来ないぜ

    public const int QUEST_STATUS_UPDATE_STAGE_DATA_OK	= 11;		// クエスト成功
    public const int QUEST_STATUS_UPDATE_STAGE_DATA_RESET	= 12;		// クエスト失敗 リセット出来るぜ
    public const int QUEST_STATUS_UPDATE_STAGE_DATA_SAVE	= 13;		// クエスト失敗 リセット出来ないぜ

    public const int QUEST_STATUS_UPDATE_APP_OK			= 21;		// クエスト成功
    public const int QUEST_STATUS_UPDATE_APP_RESET		= 22;		// クエスト失敗 リセット出来るぜ
    public const int QUEST_STATUS_UPDATE_APP_SAVE		= 23;		// クエスト失敗 リセット出来ないぜ

    public const int QUEST_STATUS_UPDATE_BOTH_OK		= 31;		// クエスト成功
    public const int QUEST_STATUS_UPDATE_BOTH_RESET	= 32;		// クエスト失敗 リセット出来るぜ
    public const int QUEST_STATUS_UPDATE_BOTH_SAVE	= 33;		// クエスト失敗 リセット出来ないぜ

    /// <summary>
    /// Single shared instance, created lazily by Get and never replaced afterwards.
    /// </summary>
    private static UserLegionData instance = null;

    // ステージ選択画面で自由探索か段階通知かをわかるためのトークンID
    public string stageTokenId;

    /// <summary>
    /// Starts at success, so checkQuestStatus returns 0 until another status is set, unless a
    /// version update takes priority.
    /// </summary>
    public int	questStatus = QUEST_STATUS_OK;
    public string questStatusText;

    public int version_master_data;
    public int version_assetbundle_data;
    public int version_save_data;

    public System.Collections.Generic.List<ItemData> sectionRewardList; // 段階報酬リスト
    public System.Collections.Generic.List<ItemData> chapterRewardList; // チャプター報酬リスト

    public string	userId;
    public string	friendId;
    public int		initializeState;
    public int		unitSortId;

    /// <summary>
    ///チームのＩＤ(プレイヤーの指定した並び順。" ":指定なし、LoadUserData）
    /// </summary>
    public string term_id;

    public string userName;
    public int userLevel;
    public bool userRankMaxFlag;
    public int    userExp;
    public int    userExpMax;

    /// <summary>
    /// Seconds of countdown per stamina point; the recovery methods divide by it and multiply by
    /// it, so it must stay above zero.
    /// </summary>
    public EntangledInt oneActionRecoveryTime = new EntangledInt(300);
    public EntangledInt oneActionAct = new EntangledInt(0);

    public EntangledInt actionPowerNow = new EntangledInt();
    public EntangledInt actionPowerMax = new EntangledInt();

    /// <summary>
    /// Absolute time, in the offset-seconds scale used by the stamina methods, at which stamina is
    /// full again; 0 means no countdown is running.
    /// </summary>
    public long recoveryTime = 0;
    /// <summary>
    /// Seconds left to full stamina as of the last updateRecoveryTime call; the method recomputes
    /// stamina only when this value changes.
    /// </summary>
    public int recoveryTimeNow;
    /// <summary>
    /// Seconds remaining on the point currently recovering, returned by getRecoveryTime.
    /// </summary>
    public int recoveryTimeNext;

    /// <summary>
    /// Set to 1000 in Get before any load, so it keeps that value when no UserData is saved.
    /// </summary>
    private EntangledInt moneyHand;
    private int chargeMoneyHand;
    public int chargeMoneyUseCounter;

    /// <summary>
    /// Normal unit level cap, returned by getUnitLevelCap unless a versus cap applies.
    /// </summary>
    private EntangledInt unitLevelMax = new EntangledInt(18);
    /// <summary>
    /// Versus level cap; 0 means no versus cap is in force, and releaseVsUnitLevelCap sets it back
    /// to 0.
    /// </summary>
    private EntangledInt vsUnitLevelMax = new EntangledInt(0);

    /// <summary>
    /// Last unit dataId handed out; getDataId and checkUnitDataIdIndex keep it at or above the
    /// highest dataId in the list.
    /// </summary>
    public int unitDataIdIndex = 0;
    /// <summary>
    /// The player's units. LoadUnitData and newUnitDataList replace this list object, so references
    /// taken earlier keep pointing at the old one.
    /// </summary>
    private List<UnitData> list = new List<UnitData>();
    private List<ItemData> storageItemList = new List<ItemData>();

    public EntangledInt boxItemMax = new EntangledInt(); // 446 アイテム保存容量超過ボックス 保存容量MAX 未実装 
    public EntangledInt boxUnitMax = new EntangledInt(20); // 901 ユニット保管容量超過ボックス 保存容量MAX 実装拡張しました。 

    public EntangledInt friendMax = new EntangledInt(); // 333 フレンド 友人リスト 登録MAX数 

    /// <summary>
    /// Holds the previous unit list after newUnitDataList; deleteOldUnitDataList clears it and
    /// needs newUnitDataList to have run first.
    /// </summary>
    private List<UnitData> listOld;

    /// <summary>
    /// Staging list for items that addTempItemSave later moves into storage; stays null until
    /// addTempItemInit runs.
    /// </summary>
    private List<ItemData> tempItemList;
    private List<UnitData> tempUnitList;


    // プレイ履歴へのログ出力
    public class BoxGiftData {
        /// <summary>
        /// One gift-box entry. flag 0 is unclaimed, 1 is claimed by SaveBoxGift, 2 is removed on
        /// the next SaveBoxGift; type 1 weapon, 2 item, 3 silver, 6 unit.
        /// </summary>
        public int index, type, id, count, flag;
        public string date;
    }
    // プレイ履歴を保存
    public int getItemIndex = 0;
    /// <summary>
    /// Item-acquired log, created on the first logAddGetItem or on load; getItemIndex is saved
    /// alongside it.
    /// </summary>
    public List<GetItemData> getItemList = null;
    public int deleteItemIndex = 0;
    public List<GetItemData> deleteItemList = null;
    public class GetItemData
    {
        /// <summary>
        /// A log entry; getType is the source code passed by callers, and SaveBoxGift logs gifts
        /// with 9.
        /// </summary>
        public int itemType, itemId, getType;
        public string date;
        public string note; // ステージだった場合、ステージIDを記録
    }

    /// <summary>
    /// Set by SaveBoxGift whenever it claims an entry, whatever its type.
    /// </summary>
    public bool boxGiftGetFlag;
    public List<BoxGiftData> boxGiftDataList = null;

    public int reviewId = -1; // 選択したレビューイベントのID
    public int reviewChapterMax = 999; // 全部表示にしとく
    public string reviewName; // フレンド名
    public string reviewText; // レビューのメッセージ
    public List<ItemData> reviewGiftList; // 配布アイテムリスト
    public int reviewChapterMin; // Quest選択初期表示チャプター

    public int haveTicketNumber = -1; // ログイン時に所持出来るチケット数記録用

    public bool preCodeFlag;

    /// <summary>
    /// Creates the instance on the first call and fills dummy values first, so fields that a load
    /// finds no data for keep these defaults; for example silver stays 1000 when UserData is
    /// absent.
    /// </summary>
    public static UserLegionData Get() {
        if(instance == null) {
            instance = new UserLegionData();

            // ダミーデータ
            instance.userLevel = 1;
            instance.userExp = 350;
            instance.userExpMax = 1000;
            instance.actionPowerNow.Value = 100;
            instance.actionPowerMax.Value = 100;
            instance.recoveryTime = 0;
            instance.moneyHand = new EntangledInt(1000);
            instance.chargeMoneyHand = 100;

            instance.reviewId = -1;

            // Only the LOCAL load state goes through Load, which also reads units, gift box and
            // storage; any other state reads only legion and user data here, so units and storage
            // stay empty until Load is called.
            if(GlobalData.Get().developMstDataLoadState == GlobalData.DevelopMstDataLoadState.LOCAL) {
                // ローカルから読み込んだ場合はロードチェックする
                instance.Load();
            } else {
                instance.LoadLegionData();
                instance.LoadUserData();
            }

            // The item log loads on every path, after the other data.
            instance.LoadItemLogData();
        }
        return instance;
    }

    /// 各データロード
    public void Load(bool _beforSortieClearFlag = true){
        // When the flag is false, the sortie wait counts of the units held in memory are copied
        // onto the freshly loaded units that share their dataId.
        if (_beforSortieClearFlag) {
            list = LoadUnitData( _beforSortieClearFlag );
        } else {
            // Keeps the old list before LoadUnitData replaces the list field; without this
            // reference the old counts would be gone.
            List<UnitData> li = list;
            list = LoadUnitData( _beforSortieClearFlag );
            // Nested scan over old and new units, so its cost grows with the product of the two
            // counts; units with no match in the old list keep their loaded value.
            for ( int i = 0; i < li.Count; i++) {
                for ( int j = 0; j < list.Count; j++) {
                    if ( li[i].dataId == list[j].dataId ) {
                        list[j].setLogSortieWaitCount( li[i].getLogSortieWaitCount() );
                    }
                }
            }
        }
        LoadBoxGift();
        LoadStorageItemList();
        LoadLegionData();
        LoadUserData();
    }

    /// <summary>
    /// Writes every part to PlayerPrefs. The order matters: SaveBoxGift may add units, storage
    /// items and silver, and units and storage are written after it. Silver credited by gifts
    /// reaches the stored UserData only on a later SaveUserData call.
    /// </summary>
    public void Save(bool _saveFlag = false){
        SaveUserData();
        SaveLegionData();
        SaveBoxGift();
        SaveUnitData();
        SaveStorageItemList();
        // Flushes PlayerPrefs to disk only when asked.
        if(_saveFlag){
            PlayerPrefs.Save();
        }
    }

    /**
     * 所属データの初期化処理
     */
    public void Init() {
        // Resets identity and clears the unit and storage lists in place, so callers that hold
        // those list objects see them emptied. Silver, stamina and the logs are left as they are.
        userId = "0";
        initializeState = -1;
        unitSortId = 2;

        if(list != null){
            list.Clear();
        }else{
            list = new List<UnitData>();
        }
        if(storageItemList != null){
            storageItemList.Clear();
        }else{
            storageItemList = new List<ItemData>();
        }
    }

    /**
     * 所属データをロード
     */
    public void LoadLegionData(){
        // Reads userId, initializeState and unitSortId; missing keys fall back to empty, -1 and 2.
        string json_str = PlayerPrefs.GetString( "LegionData", string.Empty );
        if( 0 < json_str.Length ){
            JSONObject jsonSaveObject = new JSONObject( json_str );
            this.userId				= Util.getStringJsonData( jsonSaveObject, "userId", string.Empty );
            this.initializeState	= (int)Util.getIntJsonData( jsonSaveObject, "initializeState", -1 );
            this.unitSortId			= (int)Util.getIntJsonData( jsonSaveObject, "unitSortId", 2 );
        }else{
            // With nothing saved, the id comes from the debug source, and initializeState is -1
            // for id "0" or 1 for any other id.
            this.userId = UserDebugUserIdData.Get().getUserId();
            if( this.userId.Equals( "0" ) ){
                this.initializeState = -1;
            }else{
                this.initializeState = 1;
            }
            this.unitSortId = 2;
        }
    }
    
    /**
     * ユーザー名　getter
     */
    public string getUserName(){
        return userName;
    }
    /**
     * ユーザーレベル　getter
     */
    public int getUserLevel(){
        return userLevel;
    }
    /**
     * ユーザー経験値　getter
     */
    public int getUserExp(){
        return userExp;
    }
    /**
     * ユーザー経験値最大値　getter
     */
    public int getUserExpMax(){
        return userExpMax;
    }

    /**
     * 行動力増減
     */
    public int getActionPowerNow(){
        // Returns the current stamina value; payActionPower and updateRecoveryTime are what change
        // it.
        return actionPowerNow.Value;
    }
    public int getActionPowerMax(){
        return actionPowerMax.Value;
    }

    /**
     * 行動力回復時間更新
     */
    public bool updateRecoveryTime(){
        // Stamina above the maximum counts as an update, and the timer is not touched while it
        // stays overfilled.
        if(actionPowerMax.Value < actionPowerNow.Value){
            return true;
        }
        // No countdown is running, so nothing changes.
        if(recoveryTime == 0){
            return false;
        }
        // Seconds left until full. Ticks are 100-nanosecond units, so Ticks/10000000 gives
        // seconds, and the same fixed offset is subtracted here as in setRecoveryTime and
        // payActionPower so that all three compare in one scale.
        int rtn = (int)(recoveryTime - (DateTime.Now.Ticks/10000000 - 63500000000));
        if( rtn < 0 ){
            rtn = 0;
        }
        // Work happens only when the remaining seconds change, so calling this several times in
        // one second returns true at most once.
        if(recoveryTimeNow != rtn){
            recoveryTimeNow = rtn;
            // At zero remaining, stamina is raised to the maximum if it is not above it already.
            if(recoveryTimeNow == 0){
                // 0になるときに+1されて納品数が一つ足りないことがあるので 念のため符号変更
                if (actionPowerNow.Value <= actionPowerMax.Value) {
                    actionPowerNow.Value = actionPowerMax.Value;
                }
            }else{
                // 切り上げ（recoveryTime + oneActionRecoveryTime)
                actionPowerNow.Value = actionPowerMax.Value - ((recoveryTimeNow-1) / oneActionRecoveryTime.Value) - 1;
            }
            // Seconds into the point now recovering; with 650 left this is 649 % 300 = 49. At zero
            // remaining it is -1, which the block below resets.
            recoveryTimeNext = (recoveryTimeNow-1) % oneActionRecoveryTime.Value;
            // 左を-1するとＭＡＸになるのが１秒時間がかかる
            if (actionPowerMax.Value <= actionPowerNow.Value){
                actionPowerNow.Value = actionPowerMax.Value;
                recoveryTimeNext = 0;
                recoveryTime = 0;
            }
            return true;
        }
        return false;
    }
    /**
     * 行動力回復時間更新「次の一個」getter
     */
    public int getRecoveryTime(){
        // Returns seconds for the point in progress, not the time until full.
        return recoveryTimeNext;
    }

    /**
     * 行動力回復セット
     */
    public void setRecoveryTime(int _actionPowerNow, int _recoveryTime){
        // Sets stamina directly and starts a countdown of _recoveryTime seconds from now, in the
        // same offset-seconds scale used by updateRecoveryTime.
        actionPowerNow.Value = _actionPowerNow;
        recoveryTime = DateTime.Now.Ticks/10000000 - 63500000000 + _recoveryTime;
    }
    
    /**
     * 行動力消費
     */
    public void payActionPower(int _power){
        // Spending from an overfilled amount clears the timer, unless the payment leaves stamina
        // below the maximum. The amount left after paying may still be at or above the maximum,
        // and a later update would then see no timer running.
        if(actionPowerMax.Value < actionPowerNow.Value){
            // Only the part of the payment that drops below the maximum is timed. With max 100,
            // 105 held and 10 paid, 5 points are missing, giving now + 5 × 300 = 1500 seconds.
            if(actionPowerNow.Value - _power < actionPowerMax.Value){
                recoveryTime = DateTime.Now.Ticks/10000000 - 63500000000 + ((actionPowerMax.Value - actionPowerNow.Value + _power) * oneActionRecoveryTime.Value);
            }else{
                recoveryTime = 0;
            }
        }else if(actionPowerNow.Value == actionPowerMax.Value){
            // Starting from exactly full, a new countdown begins now; paying 10 at 300 seconds per
            // point sets it 3000 seconds ahead.
            recoveryTime = DateTime.Now.Ticks/10000000 - 63500000000 + (_power * oneActionRecoveryTime.Value);
        }else{
            // Already below the maximum, so the existing deadline is pushed back by the cost of
            // the new points instead of restarting from now.
            recoveryTime = recoveryTime + (_power * oneActionRecoveryTime.Value);
        }
        // Stamina is lowered without a floor, so paying more than is held leaves a negative value.
        actionPowerNow.Value -= _power;
    }

    /**
     * ユーザーデータ保存
     */
    public void SaveUserData() {
        // Only chargeMoneyUseCounter and silver go into UserData; gold is not stored by this
        // method.
        JSONObject json_obj = new JSONObject();
        json_obj.AddField("chargeMoneyUseCounter", chargeMoneyUseCounter);
        json_obj.AddField("moneyHand", moneyHand.Value);
        PlayerPrefs.SetString("UserData", json_obj.print());
    }

    /**
     * ユーザーデータ読込
     */
    public void LoadUserData() {

        string json_str = PlayerPrefs.GetString("UserData", string.Empty);
        if (0 < json_str.Length) {
            JSONObject json_obj = new JSONObject(json_str);
            chargeMoneyUseCounter = (int)Util.getIntJsonData(json_obj, "chargeMoneyUseCounter", 0);
            // Silver is read only when UserData exists; otherwise it keeps its current value.
            moneyHand.Value = (int)Util.getIntJsonData(json_obj, "moneyHand", 0);
        } else {
            // With no saved UserData only the counter is reset.
            chargeMoneyUseCounter = 0;
        }
    }

    /**
     * ギフトデータ保存
     */
    public void SaveBoxGift() {

        // With no gift list, an empty JSON object is still written, replacing any earlier gift
        // data.
        JSONObject json_obj = new JSONObject();
        if (boxGiftDataList != null) {

            // ユニットゲット数えておく
            UnitData GetUnitData = null;

            // ユニットを一番最初に持ってくる
            for (int i = boxGiftDataList.Count - 1; 0 <= i; i--) {
                // First pass creates every unclaimed unit gift. Because the loop runs backward,
                // GetUnitData ends as the unclaimed unit gift with the lowest index, and the
                // second pass gives items to that unit.
                if (boxGiftDataList[i].flag == 0) {
                    if (boxGiftDataList[i].type == 6) {
                        UnitData addUnitData = new UnitData();
                        addUnitData.createUnitData(boxGiftDataList[i].id);
                        UserLegionData.Get().addNewUnitData(addUnitData, true);
                        logAddGetItem(9, 6, boxGiftDataList[i].id);
                        this.boxGiftGetFlag = true;

                        GetUnitData = addUnitData; // カウントしたユニットを記録
                    }
                }
            }

            //　他のアイテムの受け取り
            for (int i = boxGiftDataList.Count-1; 0 <= i ; i--) {
                // Second pass, also backward so that RemoveAt does not shift entries not yet
                // visited. Weapons and items go into the newly received unit's hand when a unit
                // gift was claimed in this call, otherwise into storage, once per count.
                if (boxGiftDataList[i].flag == 0) {
                    if (boxGiftDataList[i].type == 1) {
                        for (int j=0; j<boxGiftDataList[i].count; j++) {
                            if (GetUnitData != null) {
                                GetUnitData.addHandItem(1, boxGiftDataList[i].id); // 所持武器
                            } else {
                                addStorageItem(1, boxGiftDataList[i].id);
                            }
                            logAddGetItem(9, 1, boxGiftDataList[i].id);
                        }
                        this.boxGiftGetFlag = true;

                    } else if (boxGiftDataList[i].type == 2) {
                        for(int j=0; j<boxGiftDataList[i].count; j++){
                            // アイテム
                            if (GetUnitData != null) {
                                GetUnitData.addHandItem(2, boxGiftDataList[i].id); // 所持アイテム
                            } else {
                                addStorageItem(2, boxGiftDataList[i].id);
                            }
                            logAddGetItem(9, 2, boxGiftDataList[i].id);
                        }
                        this.boxGiftGetFlag = true;

                    } else if (boxGiftDataList[i].type == 6) {
                        // ユニットは上のところでやったからここではしないよ
                        this.boxGiftGetFlag = true;

                    } else if (boxGiftDataList[i].type == 3) {
                        // 銀貨
                        getMoneyHand(boxGiftDataList[i].count);
                        // For silver the logged id is the amount, and the credit still passes
                        // through the 999999 cap in getMoneyHand.
                        logAddGetItem(9, 3, boxGiftDataList[i].count);
                        this.boxGiftGetFlag = true;
                    }

                    // Every unclaimed entry is marked claimed and timestamped, including types
                    // this method does not handle. A claimed entry stays in the list until
                    // something sets its flag to 2.
                    boxGiftDataList[i].flag = 1;
                    boxGiftDataList[i].date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                } else if (boxGiftDataList[i].flag == 2) {
                    // 処理済のボックスは削除する
                    boxGiftDataList.RemoveAt(i);
                }
            }
            // 保存
            json_obj.AddField("giftCount", boxGiftDataList.Count);
            // Entries are written by position, so a later load numbers them from 0 in their
            // current order.
            for (int i = 0; i < boxGiftDataList.Count; i++) {
                json_obj.AddField("gifIndex_" + i, boxGiftDataList[i].index);
                json_obj.AddField("gifType_" + i, boxGiftDataList[i].type);
                json_obj.AddField("gifId_" + i, boxGiftDataList[i].id);
                json_obj.AddField("gifCount_" + i, boxGiftDataList[i].count);
                json_obj.AddField("gifFlag_" + i, boxGiftDataList[i].flag);
                json_obj.AddField("gifDate_" + i, boxGiftDataList[i].date);
            }
        }
        PlayerPrefs.SetString("boxGiftData", json_obj.print());
    }

    /**
     * ギフトボックスのデータ読込
     */
    public void LoadBoxGift() {

        // Rebuilds the list from the indexed keys that SaveBoxGift wrote; a missing or zero
        // giftCount leaves the list null instead of empty.
        string json_str = PlayerPrefs.GetString("boxGiftData", string.Empty);
        JSONObject json_obj = new JSONObject(json_str);
        // Entries missing from the saved data load with 0 in every int field, so they come back as
        // unclaimed entries of type 0.
        int count = (int)Util.getIntJsonData(json_obj, "giftCount", 0);
        if(0 < count) {
            boxGiftDataList = new List<BoxGiftData>();
            for (int i = 0; i < count; i++) {
                BoxGiftData data = new BoxGiftData();
                data.index = (int)Util.getIntJsonData(json_obj, "gifIndex_" + i, 0);
                data.type = (int)Util.getIntJsonData(json_obj, "gifType_" + i, 0);
                data.id = (int)Util.getIntJsonData(json_obj, "gifId_" + i, 0);
                data.count = (int)Util.getIntJsonData(json_obj, "gifCount_" + i, 0);
                data.flag = (int)Util.getIntJsonData(json_obj, "gifFlag_" + i, 0);
                data.date = Util.getStringJsonData(json_obj, "gifDate_" + i, string.Empty);
                boxGiftDataList.Add(data);
            }
        } else {
            boxGiftDataList = null;
        }

    }

    /**
     * ボックスおくりにもの一覧にまだあたらしいギフトが入っているかどうかをテスト
     */
    public bool checkBoxGift() {
        // Linear scan that stops at the first entry still unclaimed or claimed.
        int i=0;
        if (boxGiftDataList == null) {
            return false;
        }
        
        while(i<boxGiftDataList.Count){
            // Any gift with flag 0 or 1 counts as still present. A null boxGiftDataList, which
            // LoadBoxGift sets when there are no gifts, returns false above.
            if (boxGiftDataList[i].flag < 2) {
                return true;
            }
            i++;
        }

        return false;
    }

    /**
     * 所属データを保存
     */
    public void SaveLegionData(){
        JSONObject jsonSaveObject = new JSONObject();

        jsonSaveObject.AddField( "userId", userId );
        jsonSaveObject.AddField( "initializeState", initializeState );
        jsonSaveObject.AddField( "unitSortId", unitSortId );

        PlayerPrefs.SetString( "LegionData", jsonSaveObject.print() );
    }

    /**
     * 銀貨の増減
     */
    public void getMoneyHand(int _money){
        // Adds silver and clamps at MAX_MONEY_HAND, but does not floor it, so a negative amount
        // can drop it below zero.
        moneyHand.Value += _money;
        if(MAX_MONEY_HAND < moneyHand.Value){
            moneyHand.Value = MAX_MONEY_HAND;
        }
    }
    /// <summary>
    /// Subtracts and floors at zero: paying 50 from 30 leaves 0, not -20.
    /// </summary>
    public void payMoneyHand(int _pay){
        moneyHand.Value -= _pay;
        if(moneyHand.Value < 0){
            moneyHand.Value = 0;
        }
    }
    public int getMoneyHand(){
        return moneyHand.Value;
    }
    /// <summary>
    /// Clamps at the upper bound only.
    /// </summary>
    public void setMoneyHand(int _money){
        moneyHand.Value = _money;
        if(MAX_MONEY_HAND < moneyHand.Value){
            moneyHand.Value = MAX_MONEY_HAND;
        }
    }

    /// <summary>
    /// Builds display text from any amount, independent of the instance.
    /// </summary>
    static public string getMoneyText(int _money){
        return "銀貨　" + _money + "枚";
    }

    public string getMoneyText(){
        return getMoneyText(moneyHand.Value);
    }

    /**
     * 金塊の増減
     */
    public int getChargeMoneyHand(){
        return chargeMoneyHand;
    }
    /// <summary>
    /// Gold is set with no bounds check and is not written by SaveUserData.
    /// </summary>
    public void setChargeMoneyHand(int _money){
        chargeMoneyHand = _money;
    }

    static public string getChargeMoneyText(int _money){
        return "金塊　" + _money + "個";
    }

    public string getChargeMoneyText(){
        return getChargeMoneyText(chargeMoneyHand);
    }
    
    /**
     * ユニットレベルキャップの設定
     */
    public void setUnitLevelCap(int _unitLevelCap){
        unitLevelMax.Value = _unitLevelCap;
    }
    public int getVsUnitLevelCap(){
        return vsUnitLevelMax.Value;
    }
    /// <summary>
    /// Applies the versus cap to every unit now. Each unit first stores its level through
    /// setSaveLevel, which releaseVsUnitLevelCap later reads, then is rebuilt from initParam(1,
    /// false) with levelUp repeated; a level-25 unit under cap 18 gets 17 levelUp calls.
    /// </summary>
    public void setVsUnitLevelCap(int _unitLevelCap){
        vsUnitLevelMax.Value = _unitLevelCap;
        
        //レベルハックにより最初のレディ画面から相手のステータスパネルで見えなくなるパラメータを作らないとだめ・・・

        List<UnitData> li = list;
        for(int i = 0 ; i < li.Count ; i++){
            li[i].setSaveLevel();
            int lvl = li[i].getParamLevel();
            // Units already at or below the cap are rebuilt to their own level.
            if(_unitLevelCap < lvl){
                lvl = _unitLevelCap;
            }
            li[i].initParam(1,false);
            for (int j = 0; j < lvl-1; j++) {
                li[i].levelUp(); // 一気に作るためにパラメータを直接操作
            }
        }
    }
    
    /// <summary>
    /// Restores every unit from the level stored by setVsUnitLevelCap, so it should follow that
    /// call. Units added after the cap was set may have no stored level.
    /// </summary>
    public void releaseVsUnitLevelCap(){
        vsUnitLevelMax.Value = 0;
        
        List<UnitData> li = list;
        for(int i = 0 ; i < li.Count ; i++){
            // A stored level of 1 or less means levelUp never runs.
            int lvl = li[i].getSaveLevel();
            li[i].initParam(1,false);
            for (int j = 0; j < lvl-1; j++) {
                li[i].levelUp(); // 一気に作るためにパラメータを直接操作
            }
        }
    }
    
    public int getUnitLevelCap(){
        // The versus cap is used only when GlobalData's fieldFlag is set and a versus cap above 0
        // exists; otherwise the normal cap applies.
        if( GlobalData.Get().fieldFlag && 0 < vsUnitLevelMax.Value ){
            return vsUnitLevelMax.Value;
        }
        return unitLevelMax.Value;
    }

    /**
     * ユニットデータをロード
     */
    public List<UnitData> LoadUnitData( bool _beforSortieClearFlag=true ){
        
        // The id counter and unit count are stored as separate PlayerPrefs ints, next to the unit
        // JSON.
        unitDataIdIndex = PlayerPrefs.GetInt("uDIdIndex", 0);
        int uCounter = PlayerPrefs.GetInt("uCounter", 0);
        
        string json_str = PlayerPrefs.GetString( "unitData", string.Empty );
        JSONObject jsonObject = new JSONObject( json_str );
        
        // Assigns the list field as well as returning it, so Load's assignment of the result
        // points at the same list.
        list = new List<UnitData>();
        for (int i = 0; i < uCounter; i++) {
            UnitData addData = new UnitData();
            // Reads units by position "uData0", "uData1", and so on up to uCounter, matching the
            // keys SaveUnitData writes.
            addData.setSaveData( jsonObject.GetField( "uData" + i ) );
            list.Add(addData);
        }

        return list;
    }

    /**
     * 最初のユニットを登録
     */
    public void firstUnit(){
        // Takes a fresh dataId before adding the unit, so the id counter also moves past it.
        UnitData addUnitData = new UnitData();
        addUnitData.dataId = getDataId();
        addUnitData.createUnitData(0);
        addUnitData.leaderFlag = 1; // フレンドはリーダーにしとく
        list.Add(addUnitData);
    }

    /**
     * ユニットデータを保存
     */
    public void SaveUnitData(){
        // Writes the count alongside the units, since LoadUnitData reads exactly that many
        // entries.
        PlayerPrefs.SetInt("uDIdIndex", unitDataIdIndex);
        PlayerPrefs.SetInt("uCounter", list.Count);
        
        JSONObject jsonObject = new JSONObject();
        for(int i = 0; i < list.Count; i++){
            jsonObject.AddField("uData"+i, list[i].getSaveData() );
        }
        PlayerPrefs.SetString( "unitData", jsonObject.print() );
    }

    /**
     * ユニットの数　getter
     */
    public int getUnitNumber(){
        return list.Count;
    }

    /**
     * データID取得
     */
    public int getDataId() {

        // Normally returns the previous index plus one. If any unit already holds an id at or
        // above that, it jumps to the highest dataId plus one; index 5 with ids {3, 7} gives 8.
        unitDataIdIndex++;
        if (list != null) {

            bool flag = false;
            int max = 0;
            for (int i = 0; i < list.Count; i++) {
                if (unitDataIdIndex <= list[i].dataId) {
                    flag = true;
                }
                // Tracks the highest id plus one whatever the list order: ids {3, 7} step max to 4
                // then 8, and ids {7, 3} go to 8 and stay there.
                if (max <= list[i].dataId) {
                    max = list[i].dataId + 1; // 1あげる
                }
            }

            if (flag) {
                unitDataIdIndex = max;
            }
        }
        return unitDataIdIndex;
    }
    /// <summary>
    /// Raises the counter to at least the highest dataId plus one without handing out an id; the
    /// counter ends as the larger of its own value and that bound.
    /// </summary>
    public void checkUnitDataIdIndex(){
        if(list != null){
            for (int i = 0; i < list.Count; i++) {
                if (unitDataIdIndex <= list[i].dataId) {
                    unitDataIdIndex = list[i].dataId+1; // 1あげる
                }
            }
        }
    }

    /**
     * ユニットを検索
     */
    public bool checkUnitId(int _unitId){
        if(list != null){
            for(int i = 0; i < list.Count; i++){
                // Searches by unit id through UnitData's own check, unlike getUnitData_2, which
                // matches dataId.
                if(list[i].checkUnitId(_unitId)){
                    return true;
                }
            }
        }
        return false;
    }

    public UnitData getUnitData(int _unitId){
        if(list != null){
            for(int i = 0; i < list.Count; i++){
                if(list[i].checkUnitId(_unitId)){
                    return list[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Finds a unit by the dataId given by getDataId; returns null when none matches.
    /// </summary>
    public UnitData getUnitData_2(int _dataId){
        if(list != null){
            for(int i = 0; i < list.Count; i++){
                if(list[i].dataId == _dataId){
                    return list[i];
                }
            }
        }
        return null;
    }

    /**
     * 助っ人以外のユニットの数
     */
    public int getFellowUnitNumber(){
        int rtn = 0;
        if(list != null){
            for(int i = 0; i < list.Count; i++){
                // Counts units whose master data has changeItemFlg unset; units with it set are
                // left out of the count.
                if(!list[i].GetUnitMasterData().changeItemFlg){
                    rtn++;
                }
            }
        }
        return rtn;
    }

    /**
     * ユニットデータ数増減
     */
    public void addUnitData(UnitData _unitData){
        // Appends without touching the id counter; addNewUnitData keeps ids in step.
        list.Add(_unitData);
    }
    /// <summary>
    /// With newIdFlag the unit gets a fresh id. Without it the unit keeps its id and the counter
    /// rises only to that id, and the next getDataId's scan moves past it.
    /// </summary>
    public void addNewUnitData(UnitData _unitData,bool newIdFlag = true){
        if (newIdFlag) {
            _unitData.dataId = getDataId();
        } else {
            // Lowers nothing: a smaller dataId leaves the counter as it is.
            if (unitDataIdIndex < _unitData.dataId) {
                unitDataIdIndex = _unitData.dataId;
            }
        }
        list.Add(_unitData);
    }
    public void deleteUnitData(UnitData _unitData){
        list.Remove(_unitData);
    }

    public void newUnitDataList(){
        // Keeps the current list as listOld and starts an empty one; earlier references from
        // getUnitList still point at the old list.
        listOld = list;
        list = new List<UnitData>();
    }

    public void deleteOldUnitDataList(){
        // Clears the old list object itself, which also empties any caller-held reference to it.
        listOld.Clear();
        listOld = null;
    }

    /**
     * ユニットデータリスト　getter
     */
    public List<UnitData> getUnitList(){
        return list;
    }

    /**
     * 編成シーンへ行く前の初期化
     */
    public void sortieBefor(){
        // Resets sortie state on every unit; enemyAiId -1 marks player input.
        for(int i = 0; i < list.Count; i++){
            list[i].sortieFlag = false;
            list[i].sortieType = 0;
            list[i].enemyAiId = -1; // -1 = 入力、 0以上 = enemyAiのデータ
        }
    }

    /**
     * アイテム系データをロード
     */
    public void LoadStorageItemList() {

        // Always starts from a fresh list, so with no saved data storage ends up empty.
        storageItemList = new List<ItemData>();
        string json_str = PlayerPrefs.GetString("storageItemList", string.Empty);
        if (0 < json_str.Length) {
            JSONObject jsonObject = new JSONObject(json_str);

            int count = (int)Util.getIntJsonData(jsonObject, "sICounter", 0);
            for (int i = 0; i < count; i++) {
                ItemData addData = new ItemData();
                // Each value is read back by parsing the printed field, which works for the plain
                // ints SaveStorageItemList writes.
                addData.type = int.Parse(jsonObject.GetField("type" + i).print());
                addData.id = int.Parse(jsonObject.GetField("id" + i).print());
                addData.number = int.Parse(jsonObject.GetField("number" + i).print());
                storageItemList.Add(addData);
            }
        }
    }

    /**
     * アイテム系データを保存
     */
    public void SaveStorageItemList() {

        // セーブする
        int c = storageItemList.Count;
        // Items are keyed by position "type0", "id0", "number0" and so on, with the count under
        // sICounter.
        JSONObject jsonObject = new JSONObject();
        jsonObject.AddField("sICounter", c);

        for (int i = 0; i < c; i++) {
            jsonObject.AddField("type" + i, storageItemList[i].type);
            jsonObject.AddField("id" + i, storageItemList[i].id);
            jsonObject.AddField("number" + i, storageItemList[i].number);
        }
        // The item log is saved together with storage, so SaveStorageItemList also writes logItem
        // and the log indices.
        PlayerPrefs.SetString("storageItemList", jsonObject.print());

        // 出納帳保存
        SaveItemLogData();
    }

    /**
     * 出納帳をロード
     */
    public void LoadItemLogData() {
        // Loads both logs from one stored object.
        string json_str = PlayerPrefs.GetString("logItem", string.Empty);
        if (0 < json_str.Length) {
            JSONObject jsonObject = new JSONObject(json_str);
            this.logLoadGetItemJson(jsonObject.GetField("getItem"));
            this.logLoadDeleteItemJson(jsonObject.GetField("delItem"));
        } else {
            // With no saved log, the indices come from the general parameters that SaveItemLogData
            // mirrors them to, floored at 0.
            getItemIndex = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.ITEM_GET_INDEX );
            deleteItemIndex = GeneralParamData.Get.GetParam( GeneralParamData.ParamKey.ITEM_DELETE_INDEX );
            if( getItemIndex < 0 ) {
                getItemIndex = 0;
            }
            if( deleteItemIndex < 0 ) {
                deleteItemIndex = 0;
            }
        }
    }

    /**
     * 出納帳を保存
     */
    public void SaveItemLogData() {
        JSONObject jsonObject = new JSONObject();
        // Both logs go into one object under separate fields.
        jsonObject.AddField("getItem", this.logSaveGetItemJson());
        jsonObject.AddField("delItem", this.logSaveDeleteItemJson());
        PlayerPrefs.SetString("logItem", jsonObject.print());
        // Mirrors the indices outside the log, so they survive even when logItem is missing.
        GeneralParamData.Get.SetParam( GeneralParamData.ParamKey.ITEM_GET_INDEX, getItemIndex );
        GeneralParamData.Get.SetParam( GeneralParamData.ParamKey.ITEM_DELETE_INDEX, deleteItemIndex );
    }

    /**
     * 持ち物データ追加
     */
    public void addStorageItem(ItemData _itemData) {
        storageItemList.Add(_itemData);
    }
    public ItemData addStorageItem(int _type, int _itemId) {
        int itemNumber = 0;
        // Types 2 and 1 start with their master data's maxUseCounter as the remaining count; any
        // other type starts at 0.
        if (_type == 2) {
            itemNumber = ItemMasterData.Get(_itemId).maxUseCounter;
        } else if (_type == 1) {
            itemNumber = WeaponMasterData.Get(_itemId).maxUseCounter;
        }
        // Index -1 always appends.
        return addStorageItem(_type, _itemId, itemNumber, -1);
    }
    public ItemData addStorageItem(int _type, int _itemId, int _number) {
        return addStorageItem(_type, _itemId, _number, -1);
    }
    public ItemData addStorageItem(int _type, int _itemId, int _number, int _index) {
        ItemData add_data = new ItemData();
        add_data.type = _type;
        add_data.id = _itemId;
        add_data.number = _number;
        // An index outside the list appends and an index inside it inserts: with 3 items, index 5
        // appends and index 1 inserts at position 1.
        if (_index < 0 || storageItemList.Count <= _index) {
            storageItemList.Add(add_data);
        } else {
            storageItemList.Insert(_index, add_data);
        }
        return add_data;
    }
    /**
     * 持ち物データ削除
     */
    public void deleteStorageItem(ItemData _d) {
        storageItemList.Remove(_d);
    }
    public void deleteStorageItem(int _index) {
        // Throws for an index outside the list, as List.RemoveAt does.
        storageItemList.RemoveAt(_index);
    }
    public void deleteStorageItemAll(){
        storageItemList.Clear();
    }

    /**
     * 持ち物データリストget
     */
    public List<ItemData> getStorageItemList() {
        return this.storageItemList;
    }
    /**
     * Indexで持ち物データget
     */
    public ItemData getStorageItem(int _index) {
        return this.storageItemList[_index];
    }
    /**
     * Indexに持ち物データset
     */
    public void setStorageItem(int _index, ItemData _itemData) {
        this.storageItemList[_index] = _itemData;
    }
    /**
     * アイテム並び変え
     */
    public void changeItemOrderStorage(int _index_1, int _index_2) {
        ItemData temp_data = storageItemList[_index_1];
        storageItemList[_index_1] = storageItemList[_index_2];
        storageItemList[_index_2] = temp_data;
    }

    /**
     * データリストの数　getter
     */
    public int getStorageItemNumber() {
        return storageItemList.Count;
    }

    /**
     * 収納できる最大数　getter
     */
    public int getStorageItemMax() {
        return boxItemMax.Value;
    }

    /**
     * 後で押し込めるアイテムリスト
     */
    public void addTempItemInit() {
        // Must run before addTempItemData, since the staging list starts null.
        if (tempItemList == null) {
            tempItemList = new List<ItemData>();
        }
        tempItemList.Clear();
    }
    public void addTempItemData(ItemData _itemData) {
        tempItemList.Add(_itemData);
    }
    /// <summary>
    /// Builds an item like addStorageItem(type, id), starting types 1 and 2 at their master use
    /// count, but stages it instead of storing it.
    /// </summary>
    public void addTempItemData(int _type, int _itemId) {
        ItemData add_data = new ItemData();
        add_data.type = _type;
        add_data.id = _itemId;
        if(_type == 2){
            add_data.number = ItemMasterData.Get(_itemId).maxUseCounter;
        }else if(_type == 1){
            add_data.number = WeaponMasterData.Get(_itemId).maxUseCounter;
        }
        tempItemList.Add(add_data);
    }
    /// <summary>
    /// Moves staged items into storage in order, then empties the staging list; nothing happens if
    /// it was never created.
    /// </summary>
    public void addTempItemSave() {
        if(tempItemList != null){
            for (int i = 0; i < tempItemList.Count; i++) {
                addStorageItem(tempItemList[i]);
            }
            tempItemList.Clear();
        }
    }
    public List<ItemData> getTempItemList() {
        return tempItemList;
    }

    /**
     * HasNumsetを作成
     */
    public Dictionary<int, Dictionary<int, int>> getStorageHasNumMap() {
        // Counts storage entries per type and then per id, counting entries rather than their
        // number field: two entries of type 1 and id 5 give map[1][5] = 2.
        Dictionary<int, Dictionary<int, int>> numMap = new Dictionary<int, Dictionary<int, int>>();
        
        foreach(ItemData strItem in storageItemList) {
            if (!numMap.ContainsKey(strItem.type)) {
                numMap.Add(strItem.type, new Dictionary<int, int>());
            }
            if (!numMap[strItem.type].ContainsKey(strItem.id)) {
                numMap[strItem.type].Add(strItem.id, 0);
            }
            numMap[strItem.type][strItem.id]++;
        }
        return numMap;
    }
    /// <summary>
    /// Counts entries the same way as getHaveItemCounter.
    /// </summary>
    public int getStrorageHasNum(int itemType, int itemId) {
        int cnt = 0;

        foreach(ItemData strItem in storageItemList) {
            if (strItem.type == itemType && strItem.id == itemId) {
                cnt++;
            }
        }
        
        return cnt;
    }
    
    /**
     * アイテム検索(1つ目のみ返します)
     */
    public int checkHaveItem(int _itemType, int _itemId) {
        // Returns the position of the first match, or -1 when none is found.
        for (int i=0; i<storageItemList.Count; i++) {
            if (storageItemList[i].type == _itemType && storageItemList[i].id == _itemId) {
                return i;
            }
        }
        return -1;
    }
    /**
     * アイテム検索(見つかった数を返します)
     */
    public int getHaveItemCounter(int _itemType, int _itemId) {
        int rtn = 0;
        for (int i=0; i<storageItemList.Count; i++) {
            if (storageItemList[i].type == _itemType && storageItemList[i].id == _itemId) {
                rtn++;
            }
        }
        return rtn;
    }

    /**
     * 武器の使用回数が減っている武器があるかどうか
     * @return true:ある
     */
    public bool checkWeaponRepair(){

        // Only weapons with a non-negative number are compared against the master maximum; the
        // first one below it returns true.
        foreach(ItemData item in storageItemList){
            if( item.type == 1 ){
                if( 0 <= item.number ){
                    int useCounter = item.number;
                    WeaponMasterData.Data weaponData = WeaponMasterData.Get(item.id);
                    if( useCounter < weaponData.maxUseCounter ){
                        return true;
                    }
                }
            }
        }
        
        return false;
    }

    /** 持ち物並び替えで使われる */
    public void sortStorage() {

        // Sorts storage in place with MySortItemList's order, so saved positions change on the
        // next save.
        MySortItemList strg_sort = new MySortItemList();
        storageItemList.Sort(strg_sort.order);

    }

    /**
     * アイテムが不要かどうかをチェック
     * @return true 不要
     */
    public bool checkDustItem(ItemData _itemData) {
        // Items count as unneeded when their result type is event, experience learning or forest
        // ticket; weapons count as unneeded when their master passFlag is off. Every other case
        // returns false.
        if (_itemData.type == 2) {
            int resultType = ItemMasterData.Get(_itemData.id).resultType; // アイテムの機能
            if (resultType == DefineData.ITEM_RESULT_EVENT) {
                return true;
            }else if(resultType == DefineData.ITEM_RESULT_EXP_LEARNING){
                return true;
            }else if (resultType == DefineData.ITEM_RESULT_FOREST_TICKET) {
                return true;
            }
        } else if (_itemData.type == 1) {
            if (!WeaponMasterData.Get(_itemData.id).passFlag) {
                return true;
            }
        }
        return false;
    }

    /**
     * アイテムが押し込み可能かどうかをチェック
     * @return true 不要
     */
    public bool checkChangeItem(ItemData _itemData) {
        // Items of type 2 are always accepted; only weapons without passFlag are refused.
        if (_itemData.type == 2) {
        } else if (_itemData.type == 1) {
            if (!WeaponMasterData.Get(_itemData.id).passFlag) {
                return false;
            }
        }
        return true;
    }

    /**
     * 出納帳　アイテム追加
     */
    public void logAddGetItem(int _getType, int _itemType, int _itemId, UnitObject _targetUnit = null) {
        // Creates the log on first use, so it works before any load.
        if (getItemList == null) {
            getItemList = new List<GetItemData>();
        }

        GetItemData addItemData = new GetItemData();
        addItemData.getType = _getType;
        addItemData.itemType = _itemType;
        addItemData.itemId = _itemId;
        addItemData.date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // Source codes 1, 2, 10, 11 and 12 note the selected stage id, plus the turn and unit id
        // when a game manager or target unit exists, for example "12：Turn3：uId5".
        if (_getType == 1 || _getType == 2 || _getType == 10 || _getType == 11 || _getType == 12) {
            addItemData.note = "" + GlobalData.Get().selectStageDataId;
            if (GlobalData.Get().gameManager != null) {
                addItemData.note += "：Turn" + GlobalData.Get().gameManager.getTurn();
                if (_targetUnit != null) {
                    addItemData.note += "：uId" + _targetUnit.getParamUnitId();
                }
            }
        } else {
            addItemData.note = null;
        }

        getItemList.Add(addItemData);
    }

    public void logAddGetItem(int _getType, int _itemType, int _itemId,  QuestDeliveryMasterData.Data _selectData) {
        if (getItemList == null) {
            getItemList = new List<GetItemData>();
        }

        GetItemData addItemData = new GetItemData();
        addItemData.getType = _getType;
        addItemData.itemType = _itemType;
        addItemData.itemId = _itemId;
        addItemData.date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // This form records the delivery data's id as the note.
        addItemData.note = "" + _selectData.id;

        getItemList.Add(addItemData);
    }

    /**
     *出納帳リセット
     */
    public void logClearGetItem() {
        if (getItemList != null) {
            getItemList.Clear();
        }
    }
    public void logClearGetItem_2() {
        if (this.getItemList != null) {
            this.getItemList.Clear();
        }
    }

    /// <summary>
    /// Replaces the whole in-memory log with the saved one; a null object leaves both the log and
    /// getItemIndex as they are.
    /// </summary>
    public void logLoadGetItemJson(JSONObject s) {
        if (s != null) {
            getItemIndex = (int)Util.getIntJsonData(s, "getItemIndex", 0);

            int cnt = (int)Util.getIntJsonData(s, "getItemListC", 0);
            if (getItemList == null) {
                getItemList = new List<GetItemData>();
            } else {
                getItemList.Clear();
            }
            if (0 < cnt) {
                for (int i=0; i<cnt; i++) {
                    // Notes are not part of the saved form, so loaded entries have a null note.
                    GetItemData addData = new GetItemData();
                    addData.getType = (int)Util.getIntJsonData(s, "getItemGT" + i, 0);
                    addData.itemType = (int)Util.getIntJsonData(s, "getItemIT" + i, 0);
                    addData.itemId = (int)Util.getIntJsonData(s, "getItemII" + i, 0);
                    addData.date = Util.getStringJsonData(s, "getItemDate" + i, string.Empty);
                    getItemList.Add(addData);
                }
            }
        }
    }
    
    public JSONObject logSaveGetItemJson() {
        JSONObject json = new JSONObject();

        // The index is written even when the log is null; the count key is then absent and loads
        // as 0.
        json.AddField("getItemIndex", getItemIndex);
        
        if (getItemList != null) {
            json.AddField("getItemListC", getItemList.Count);
            for (int i = 0; i < getItemList.Count; i++) {
                json.AddField("getItemGT" + i, getItemList[i].getType);
                json.AddField("getItemIT" + i, getItemList[i].itemType);
                json.AddField("getItemII" + i, getItemList[i].itemId);
                json.AddField("getItemDate" + i, getItemList[i].date);
            }
        }
        
        return json;
    }

    /**
     * 破棄アイテム　アイテム追加
     */
    public void logAddDeleteItem(int _getType, int _itemType, int _itemId, bool _stageFlag = false ,UnitObject _targetUnit = null) {
        // Creates the discard log on first use.
        if (deleteItemList == null) {
            deleteItemList = new List<GetItemData>();
        }
        
        GetItemData addItemData = new GetItemData();
        addItemData.getType = _getType;
        addItemData.itemType = _itemType;
        addItemData.itemId = _itemId;
        addItemData.date =  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        // The stage note is added when _stageFlag is set or the source code is 1, with the same
        // format as logAddGetItem.
        if (_stageFlag || _getType == 1) {
            addItemData.note ="" + GlobalData.Get().selectStageDataId;
            if (GlobalData.Get().gameManager != null) {
                addItemData.note += "：Turn" + GlobalData.Get().gameManager.getTurn();
                if (_targetUnit != null) {
                    addItemData.note += "：uId" + _targetUnit.getParamUnitId();
                }
            }
        } else {
            
            addItemData.note = null;
        }
        
        deleteItemList.Add(addItemData);
    }

    public void logAddDeleteItem(int _getType, int _itemType, int _itemId, QuestDeliveryMasterData.Data _selectData) {
        if (deleteItemList == null) {
            deleteItemList = new List<GetItemData>();
        }
        
        GetItemData addItemData = new GetItemData();
        addItemData.getType = _getType;
        addItemData.itemType = _itemType;
        addItemData.itemId = _itemId;
        addItemData.date =  DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        addItemData.note = "" + _selectData.id;
        
        deleteItemList.Add(addItemData);
    }

    /**
     *出納帳リセット
     */
    public void logClearDeleteItem() {
        if (deleteItemList != null) {
            deleteItemList.Clear();
        }
    }
    public void logClearDeleteItem_2() {
        if (this.deleteItemList != null) {
            this.deleteItemList.Clear();
        }
    }
    
    /// <summary>
    /// Mirrors logLoadGetItemJson with its own key prefix; notes are not restored here either.
    /// </summary>
    public void logLoadDeleteItemJson(JSONObject s) {
        if (s != null) {
            deleteItemIndex = (int)Util.getIntJsonData(s, "deleteItemIndex", 0);

            int cnt = (int)Util.getIntJsonData(s, "deleteItemListC", 0);
            if (deleteItemList == null) {
                deleteItemList = new List<GetItemData>();
            } else {
                deleteItemList.Clear();
            }
            if (0 < cnt) {
                for (int i=0; i<cnt; i++) {
                    GetItemData addData = new GetItemData();
                    addData.getType = (int)Util.getIntJsonData(s, "deleteItemGT" + i, 0);
                    addData.itemType = (int)Util.getIntJsonData(s, "deleteItemIT" + i, 0);
                    addData.itemId = (int)Util.getIntJsonData(s, "deleteItemII" + i, 0);
                    addData.date = Util.getStringJsonData(s, "deleteItemDate" + i, string.Empty);
                    deleteItemList.Add(addData);
                }
            }
        }
    }

    /// <summary>
    /// Same layout as logSaveGetItemJson under "deleteItem" keys.
    /// </summary>
    public JSONObject logSaveDeleteItemJson() {
        JSONObject json = new JSONObject();

        json.AddField("deleteItemIndex", deleteItemIndex);
        
        if (deleteItemList != null) {
            json.AddField("deleteItemListC", deleteItemList.Count);
            for (int i = 0; i < deleteItemList.Count; i++) {
                json.AddField("deleteItemGT" + i, deleteItemList[i].getType);
                json.AddField("deleteItemIT" + i, deleteItemList[i].itemType);
                json.AddField("deleteItemII" + i, deleteItemList[i].itemId);
                json.AddField("deleteItemDate" + i, deleteItemList[i].date);
            }
        }
        
        return json;
    }

    /// <summary>
    /// Returns 4 when a save-data or asset-bundle version update is due with timing 0, and 3 for a
    /// master-data update with timing 0. Otherwise questStatus decides: success statuses and no
    /// quest give 0, resettable failures give 1, and unresettable failures or the bare in-progress
    /// values 10, 20 and 30 give 2. Unlisted values give 0; for example 22 gives 1.
    /// </summary>
    public int checkQuestStatus()
    {
        int rtn = 0;
        // The version checks come first, so a pending update overrides any quest status.
        if (DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.SAVE_DATA_ID, version_save_data) && (DataVersionUpdateMasterData.Get.GetTiming(DataVersionUpdateMasterData.ID_PATTERN.SAVE_DATA_ID) == 0)) {
            rtn = 4;
        }
        else if (DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID, version_assetbundle_data) && (DataVersionUpdateMasterData.Get.GetTiming(DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID) == 0)) {
			rtn = 4;
        }
        else if (DataVersionUpdateMasterData.Get.CheckVersionUp(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID, version_master_data) && (DataVersionUpdateMasterData.Get.GetTiming(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID) == 0)) {
            rtn = 3;
        }
        /* データアップデート通信クエスト関連の処理NGリスト(起動中は上記のままNG) */

		// クエスト状況表示関連
		else if(questStatus==UserLegionData.QUEST_STATUS_NO_QUEST) {
			// The chain below must test each constant exactly, since unlisted statuses keep rtn at
			// 0.
			rtn = 0;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_STAGE_DATA) {
			rtn = 2;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_APP) {
			rtn = 2;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_BOTH) {
			rtn = 2;
		}
        else if (questStatus == UserLegionData.QUEST_STATUS_OK) {
            rtn = 0;
        }
        else if (questStatus == UserLegionData.QUEST_STATUS_NG_RESET) {
            rtn = 1;
        }
        else if (questStatus == UserLegionData.QUEST_STATUS_NG_SAVE) {
			rtn = 2;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_STAGE_DATA_OK) {
			rtn = 0;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_STAGE_DATA_RESET) {
			rtn = 1;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_STAGE_DATA_SAVE) {
			rtn = 2;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_APP_OK) {
			rtn = 0;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_APP_RESET) {
			rtn = 1;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_APP_SAVE) {
			rtn = 2;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_BOTH_OK) {
			rtn = 0;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_BOTH_RESET) {
			rtn = 1;
		}
		else if(questStatus==UserLegionData.QUEST_STATUS_UPDATE_BOTH_SAVE) {
			rtn = 2;
		}
        
        return rtn;
    }

    //所持アイテム、ユニット装備品から耐久値が0になっている武器の数を返す
    public int GetUseCountZeroWeaponNum()
    {
        // Counts weapons whose remaining count is exactly 0, both in storage and in every unit's
        // equipped items; negative counts are not included.
        int result = 0;

        List<ItemData> storageItemList = getStorageItemList();

        foreach (ItemData itemdata in storageItemList)
        {
            if (itemdata.type == 1 && itemdata.number == 0)
            {
                result++;
            }
        }

        List<UnitData> unitList = getUnitList();

        foreach (UnitData unitdata in unitList)
        {
            foreach (ItemData itemdata in unitdata.equipItem)
            {
                if (itemdata.type == 1 && itemdata.number == 0)
                {
                    result++;
                }
            }
        }

        // The post-increment comes after the value is read, so the count is returned as computed.
        return result++;
    }

    public bool checkStageSortie( int type, int id ){
        // One PlayerPrefs int per type and id pair, e.g. key "stageSortieFlag_1_5"; a missing key
        // reads as 0 and so returns false.
        int rtn = PlayerPrefs.GetInt("stageSortieFlag_"+type+"_"+id, 0);
        if (rtn == 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Stores 1 under the same key that checkStageSortie reads.
    /// </summary>
    public void setStageSortie( int type, int id ){
        PlayerPrefs.SetInt("stageSortieFlag_"+type+"_"+id, 1);
    }
    /// <summary>
    /// Deleting the key makes checkStageSortie return false again.
    /// </summary>
    public void deleteStageSortie( int type, int id ){
        PlayerPrefs.DeleteKey("stageSortieFlag_"+type+"_"+id);
    }
}

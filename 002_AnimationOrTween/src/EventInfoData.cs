/// <summary>
/// Holds one adventure event from a server response and turns its encoded script into data a scene
/// can play. ParseDataList keeps only unread events, and Parse fills their fields. Prepare must run
/// next, before getAdvText, getAdvBinary or getPrepareLoadData, because it builds the StageData
/// those methods read. The static getPrepareLoadData lists the character, background, BGM and SE
/// asset paths that a prepared StageData needs.
/// </summary>
public class EventInfoData {
	/** 読んだか */
	public int readFlg		{ get; protected set; }
	/** 進めるイベントが発生するクエストタイプ */
	public int questType	{ get; protected set; }
	/** 進めるイベントが発生するクエストID */
	public int questId		{ get; protected set; }
	/** アドベンチャースクリプトのファイル名 */
	public string fileScript{ get; protected set; }
	/** アドベンチャーテキストのファイル名 */
	public string fileText	{ get; protected set; }
	
	/// <summary>
	/// レスポンスのパース
	/// </summary>
	public void Parse(System.Collections.Generic.Dictionary<string, object> param) {
		// 必須もの
		readFlg = int.Parse((string)param["read_flag"]);
		// 読んだ情報以外をパースする
		if (readFlg == 0) {
			// For a read event, the quest and file fields are not parsed and keep their defaults
			// of 0 and null.
			System.Collections.Generic.Dictionary<string, object> readParam = (System.Collections.Generic.Dictionary<string, object>)param["read_param"];
			questType = int.Parse((string)readParam["quest_type"]);
			questId = int.Parse((string)readParam["quest_id"]);
			fileScript = (string)param["file_script"];
			fileText = (string)param["file_text"];
		}
	}
	/// <summary>
	/// EventInfoDataリストへのパース
	/// </summary>
	public static System.Collections.Generic.List<EventInfoData> ParseDataList(System.Collections.Generic.Dictionary<string, object> values) {
		System.Collections.Generic.List<EventInfoData>dataList = new System.Collections.Generic.List<EventInfoData>();
		foreach (System.Collections.Generic.KeyValuePair<string, object> pair in values) {
			System.Collections.Generic.Dictionary<string, object> v = (System.Collections.Generic.Dictionary<string, object>)pair.Value;
            // 既読チェック
			int read = int.Parse((string)v["read_flag"]);
			if (read == 0) {
				EventInfoData data = new EventInfoData();
				data.Parse(v);
				dataList.Add(data);
			}
		}
		return dataList;
	}
	
    private StageData stageDataForAdv;
    /// <summary>受け取ったファイルをつかって各Dataを準備する</summary>
	public void Prepare() {
		stageDataForAdv = new StageData();
		// テキストとバイナリを用意
		byte[] advBinary = System.Convert.FromBase64String(fileScript);
		// The first two bytes hold a little-endian 16-bit header value. It is passed on with start
		// index 2, just past those bytes.
		int headerOffset = getShort(advBinary, 0);

		stageDataForAdv.SetDataForOut(advBinary, 2, headerOffset);
		stageDataForAdv.LoadText(fileText);
		stageDataForAdv.LoadAdv();
		stageDataForAdv.LoadPrepareAdv();
	}
    
	/// <summary>既読を立てる</summary>
	public void Read() {
		// Changes only this object's flag.
		readFlg = 1;
	}

	public System.Collections.Generic.List<string> getAdvText() {
		// Throws NullReferenceException if Prepare has not run.
		return stageDataForAdv.strList;
	}
	public System.Collections.Generic.List<System.Collections.Generic.List<int>> getAdvBinary() {
		// Returns only the first entry of advData.
		return stageDataForAdv.advData[0];
	}
	
	/// <summary>容量大きいので別スレッドでやる方がよき</summary>
	public System.Collections.Generic.List<string> getPrepareLoadData() {
		return getPrepareLoadData(stageDataForAdv);
	}
	
	public static System.Collections.Generic.List<string> getPrepareLoadData(StageData _stageDataForAdv) {
		// BPでの登場キャラ、背景、BGM、SEのファイル名リストを作って返す
		System.Collections.Generic.List<string>fileNameList = new System.Collections.Generic.List<string>();
		// キャラ
		for (int i = 0; i < _stageDataForAdv.getAdvCharaIdCount(); i++) {
			// Ids are zero-padded to four digits, so id 7 gives advChara_0007.png. Character paths
			// are added without the duplicate check used for the other asset types.
			fileNameList.Add("Sprites/advChara/advChara_" + string.Format("{0:D4}", _stageDataForAdv.getAdvCharaId(i))+".png");
		}
		// 背景
		for (int i = 0; i < _stageDataForAdv.getAdvBgIdCount(); i++) {
			string tmp = "Sprites/BattleBg/" + string.Format("{0:D4}", _stageDataForAdv.getAdvBgId(i))+".png";
			if (fileNameList.Contains(tmp) == false) {
				fileNameList.Add(tmp);
			}
		}
		// BGM
		System.Collections.Generic.List<int>bgmList = _stageDataForAdv.getUseBgmList();
		foreach(int id in bgmList) {
			// The id indexes SoundManager.BGM_FILE_NAMES directly, so an id outside that array
			// throws.
			string tmp = "Sounds/" + SoundManager.BGM_FILE_NAMES[id] + ".wav";
			if (fileNameList.Contains(tmp) == false) {
				fileNameList.Add(tmp);
			}
		}
		// SE
		System.Collections.Generic.List<int>seList = _stageDataForAdv.getUseSeList();
		foreach(int id in seList) {
			string tmp = "Sounds/" + SoundManager.SE_FILE_NAMES[id].fileName + ".wav";
			if (fileNameList.Contains(tmp) == false) {
				fileNameList.Add(tmp);
			}
		}
		return fileNameList;
	}
	private short getShort(byte[] b_data, int index) {
		// The byte at index is the low byte and the one at index+1 the high byte, so 0x34, 0x12
		// gives 0x1234 (4660). The cast to short makes values from 0x8000 upward negative.
		short d = (short)(((b_data[index+1] & 0xFF) << 8) + (b_data[index] & 0xFF));
		return d;
	}
}

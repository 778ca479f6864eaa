/*
 * A process-wide singleton holds screen size, scene references, and quest, level-up, map and
 * screen-shake values; it is created and initialised on the first Get. Init fixes the logical
 * screen size from the device aspect ratio. getMapX and getMapY use that size with the map fields,
 * which callers must fill first, to keep a view position inside the movable area. screenShake only
 * stores shake parameters for per-frame code to advance, and the version methods compare, save or
 * delete the master data version in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ゲーム全体で共有するデータ.
/// </summary>
public class GlobalData
{
	// マスターデータの読み込み方
	public enum DevelopMstDataLoadState
	{
		NORMAL,
		NONE,
		NO,
		NORESOURCES,
		NO_ASSSET_BUNDLE,
		NONE_MASTER_DATA,
		ReadOff,
		DevelopOnly,
		SERVER,
		LOCAL,
	}

	public enum GameModeType
	{
		NORMAL_ADV = 0,
	}

	public enum MapObjectType
	{
		UNIT = 7,
	}

	private const string MASTER_DATA_VERSION_KEY = "masterDataVersion";

	private static GlobalData instance;

	public static GlobalData Get()
	{
		if (instance == null) {
			instance = new GlobalData();
			instance.Init();
		}
		return instance;
	}

	public string app_version = "1.0.0";
	public bool iPadFlag;
	public float screenWidth;
	public float screenHeight;

	private SoundManager _soundManager;
	/// <summary>
	/// Fetched from SoundManager.Get on first read unless a value was set earlier.
	/// </summary>
	public SoundManager soundManager
	{
		get {
			if (_soundManager == null) {
				_soundManager = SoundManager.Get();
			}
			return _soundManager;
		}
		set { _soundManager = value; }
	}
	public UIPanel uiPanel;
	public GameObject uiPanelBattleLayer;
	public GameObject uiFade;
	public FadeObject fade;
	public FadeObject fadeBattle;
	public GameManager gameManager;
	public NendUnityPlugin.AD.NendAdBanner nendAdBanner;

	public DevelopMstDataLoadState developMstDataLoadState = DevelopMstDataLoadState.NORMAL;
	public string MstDataSavePath;
	public Dictionary<string, object> dicAssetbundle;

	public float gameSpeed = 1.0f;
	public int gameModeType;
	public bool fieldFlag;
	public bool interruptFlag;
	public int continueStageFlag;
	public bool debugAiWaitReleaseArea;
	public bool enemyDamageFlag;

	// クエスト選択
	public int selectQuestTypeId;
	/// <summary>
	/// -1 means no chapter or stage is chosen; SetChapterSectionId restores it.
	/// </summary>
	public int selectChapterId = -1;
	public int selectStageId = -1;
	public string selectStageDataId;
	public int selectStageClearFlag;
	public int selectWorldMapNo;
	public int chapter_clear_flag;
	public int section_clear_flag;
	public int quest_select_chapter_clear_flag;
	public int quest_select_section_clear_flag;
	public int rankingStageType;
	public int getRankingId;
	public int barQuestPage;
	public StageData stageData;
	public List<int> viewBigNewsAdvList = new List<int>();
	public ItemData prevGetHuntItem;
	public bool monsterWevViewFlg;

	// ユーザーランクアップ
	public int levelUpFlag;
	public int levelUpBefor;
	public int levelUpAfter;
	public int apRecoveryGold = 1;
	public int paymentGoldNum;
	public int freeGoldNum;

	// マップ
	public int mapBaseX;
	public int mapBaseY;
	public int mapChipNumber_w;
	public int mapChipNumber_h;
	public int mapMovePossible_x;
	public int mapMovePossible_y;
	public int mapMovePossible_w;
	public int mapMovePossible_h;
	public int activeUnitAttackRangeMin;
	public int activeUnitAttackRangeMax;
	public int activeUnitHealRangeMin;
	public int activeUnitHealRangeMax;

	// 画面揺れ
	public bool screenShakeFlag;
	public float screenShakeHeight;
	public float screenShakeeTimeEnd;
	public float screenShakeeTimeNow;
	public int screenShakeCounter;
	public float kakudo_second;
	public float kakudo_now;
	public float kakudo_end;

	private void Init()
	{
		// 縦長なら横幅を、横長(iPad)なら高さを基準にする
		float aspect = (float)Screen.height / (float)Screen.width;
		// Example: a 1136×640 portrait screen gives an aspect of 1.775, so the width stays
		// SCREEN_WIDTH and the height becomes width × 1.775. A 1024×768 screen gives 1.333, so it
		// counts as iPad: the height stays SCREEN_HEIGHT and the width becomes height ÷ 1.333.
		if (aspect < 1.5f) {
			iPadFlag = true;
			screenHeight = DefineData.SCREEN_HEIGHT;
			screenWidth = screenHeight / aspect;
		} else {
			screenWidth = DefineData.SCREEN_WIDTH;
			screenHeight = screenWidth * aspect;
		}
		MstDataSavePath = Application.persistentDataPath + "/MstData/";
	}

	public int getRandom(int _min, int _max)
	{
		return Random.Range(_min, _max);
	}

	/// <summary>
	/// 表示位置をマップの移動可能範囲に収める
	/// </summary>
	public float getMapX(float _x)
	{
		// The view centre may range from half a screen past the first movable column to half a
		// screen before the last. Each bound is offset by half the screen width less half a chip.
		float min = mapBaseX + mapMovePossible_x * DefineData.MAP_CHIP_SIZE + (screenWidth - DefineData.MAP_CHIP_SIZE) / 2.0f;
		float max = mapBaseX + (mapMovePossible_w - 1) * DefineData.MAP_CHIP_SIZE - (screenWidth - DefineData.MAP_CHIP_SIZE) / 2.0f;
		// When the movable span is narrower than the screen, the bounds cross and the view is
		// pinned to their midpoint.
		if (max < min) {
			return (min + max) / 2.0f;
		}
		return Mathf.Clamp(_x, min, max);
	}

	public float getMapY(float _y)
	{
		// Rows run downward, so each row lowers y; the top edge gives max and the bottom edge
		// gives min.
		float max = mapBaseY - mapMovePossible_y * DefineData.MAP_CHIP_SIZE - (screenHeight - DefineData.MAP_CHIP_SIZE) / 2.0f;
		float min = mapBaseY - (mapMovePossible_h - 1) * DefineData.MAP_CHIP_SIZE + (screenHeight - DefineData.MAP_CHIP_SIZE) / 2.0f;
		if (max < min) {
			return (min + max) / 2.0f;
		}
		return Mathf.Clamp(_y, min, max);
	}

	public void screenShake(float _h, float _time, int _counter)
	{
		screenShakeFlag = true;
		screenShakeHeight = _h;
		screenShakeeTimeEnd = _time;
		screenShakeCounter = _counter;
		screenShakeeTimeNow = 0.0f;
		// Each counter step is a half swing of 180 degrees. A counter of 3 over 0.6 seconds gives
		// kakudo_end 540 and kakudo_second 900 degrees per second.
		kakudo_end = _counter * 180.0f;
		kakudo_second = kakudo_end / _time;
		kakudo_now = 0.0f;
	}

	/// <summary>
	/// クエスト選択をチャプター未選択から始める
	/// </summary>
	public void SetChapterSectionId()
	{
		selectChapterId = -1;
		selectStageId = -1;
		selectStageClearFlag = 0;
	}

	/// <summary>
	/// 保存済みマスターデータのバージョンが今のバージョンと同じか
	/// </summary>
	public bool checkMasterDataVersion()
	{
		// With no saved version the default -1 is compared, so the check fails unless the current
		// version is also -1.
		return PlayerPrefs.GetInt(MASTER_DATA_VERSION_KEY, -1) == DataVersionUpdateMasterData.Get.GetVersionValue(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID);
	}

	public void saveMasterDataVersion()
	{
		PlayerPrefs.SetInt(MASTER_DATA_VERSION_KEY, DataVersionUpdateMasterData.Get.GetVersionValue(DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID));
		PlayerPrefs.Save();
	}

	public void deleteMasterDataVersion()
	{
		PlayerPrefs.DeleteKey(MASTER_DATA_VERSION_KEY);
		PlayerPrefs.Save();
	}
}

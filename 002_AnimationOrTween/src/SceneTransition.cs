/*
 * Runs a loading step between scenes. A static call records the previous and next scene names and
 * loads the "SceneTransition" scene. That scene's component then frees temporary asset bundles,
 * forces a collection, preloads the asset bundle files the target scene needs, and finally loads
 * the target by name. Start drives the sequence as a coroutine and starts one loader coroutine at
 * a time, waiting on the shared assetbundleLoadFlg that each loader sets true as its last step.
 * Inside every loader, each request goes to AssetBundleManager.instance and is awaited by polling
 * its loadEndFlg, so requests run strictly one after another.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class SceneTransition : MonoBehaviour
{
	/// <summary>
	/// Target of the current or most recent transition. It is static so it survives the scene load
	/// started by LoadLevel; a fresh component's Start reads it there. LoadLevel copies the old
	/// value into prevScene before overwriting it, so prevScene is the previous target passed
	/// through LoadLevel, not any scene loaded by other means.
	/// </summary>
	private static string nextScene;
	/// <summary>
	/// Handshake between Start and the loader coroutines: Start sets it false, starts one loader,
	/// and yields each frame until the loader sets it true as its final step. With a single flag,
	/// loaders must not run side by side, because whichever finished first would release Start's
	/// wait.
	/// </summary>
	private bool assetbundleLoadFlg;

	/// <summary>
	/// Assigned in the Unity inspector, like the next two fields. Start drives it in percent only
	/// for the title-to-quest-select path, the battle field loader drives it on every battle
	/// transition, and the quest select loader drives it when coming from the title.
	/// </summary>
	public ProgressBar progressBar;
	/// <summary>
	/// Passed to Loading.CreateObject at the start of Start, before any bundle is unloaded.
	/// </summary>
	public GameObject uiPanel;
	/// <summary>
	/// Shows per-step timings and is touched only when the debug-build test holds; on startup that
	/// test also gives it a heading and moves it 60 units down.
	/// </summary>
	public UILabel debugLogTextLabel;

	/// <summary>
	/// Time.time at the end of the previous timed step. Each debug line reports Time.time minus
	/// this value and then resets it, so every line shows one step's duration, not a running total.
	/// </summary>
	private float prevTime;

	// 移動先に遷移したかを判定するためのMap
	private static Dictionary<string, int> fieldMapMoveClearMap = new Dictionary<string, int>();

	/// <summary>
	/// Previous target before the latest LoadLevel call, or "SceneLogo" on the first call. Start
	/// and the quest select loader compare it with "SceneTitle" to decide whether to drive the
	/// progress bar; the protected setter limits writes to this class and subclasses.
	/// </summary>
	public static string prevScene { get; protected set;}

	/// <summary>
	/// Callers pass the target name here instead of loading the scene directly, so the cleanup and
	/// preload in Start run first. Example: from a fresh start, LoadLevel("SceneTitle") sets
	/// prevScene to "SceneLogo"; a later LoadLevel("SceneQuestSelect") sets prevScene to
	/// "SceneTitle", which turns on the progress bar path.
	/// </summary>
	public static void LoadLevel(string nextScene)
	{
		// The old target must be read before it is overwritten below; swapping these steps would
		// make prevScene equal the new target.
		prevScene = SceneTransition.nextScene;

		// The static nextScene starts out null, so this holds on the very first call, and also
		// whenever an empty name was passed before.
		if (string.IsNullOrEmpty(prevScene))
		{
			prevScene = "SceneLogo";
		}

		SceneTransition.nextScene = nextScene;
		// Application.LoadLevel loads a scene by name. The preload only runs if that scene holds
		// an instance of this component, whose Start then reads the static nextScene set just
		// above.
		Application.LoadLevel("SceneTransition");
	}
	//--------------------------------------------------------------------------------------

	// 移動先に遷移したかを判定するためのMap操作
	public static void SetFieldMapMoveClearState(string key, int value)
	{
		// Inserts or overwrites: an existing key takes the new value and a new key is added.
		// Values persist across transitions until Start clears the map for a SceneBattleField
		// target.
		if (fieldMapMoveClearMap.ContainsKey (key)) {
			fieldMapMoveClearMap [key] = value;
		} else {
			fieldMapMoveClearMap.Add (key, value);
		}
	}
	//--------------------------------------------------------------------------------------

	public static int GetFieldMapMoveClearState(string key, int defaultValue)
	{
		// Unknown keys return defaultValue instead of throwing, including every key after the map
		// was cleared on the way into SceneBattleField.
		if (fieldMapMoveClearMap.ContainsKey (key)) {
			return fieldMapMoveClearMap [key];
		} else {
			return defaultValue;
		}
	}
	//--------------------------------------------------------------------------------------

	IEnumerator Start()
	{
		// Unity runs an IEnumerator Start as a coroutine, so each yield below spreads the work
		// over frames. The bar is initialised here only for title to quest select; the battle
		// field loader initialises it itself, and other targets leave it untouched.
		if (prevScene == "SceneTitle" && nextScene == "SceneQuestSelect")
		{
			progressBar.init();
			// A 0 target starts the scale that passes 10, 20 and 30 in this method and ends at 99
			// in the quest select loader.
			progressBar.setTargetParcent(0);
		}
		// Timing output is on only in debug builds whose DebugDefine.postUrlFlag differs from the
		// release value; the same two-part test guards every timing line in this class. Setting
		// prevTime here makes the first reported interval cover the bundle unload.
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			prevTime = Time.time;
			debugLogTextLabel.text = "[Debug Log]";
			debugLogTextLabel.fontSize = 16;
			Vector3 tmpPos = debugLogTextLabel.transform.localPosition;
			tmpPos.y -= 60;
			debugLogTextLabel.transform.localPosition = tmpPos;
		}

		//-----------------------------------------------------
		// Panelのインスタンスを生成
		//-----------------------------------------------------
		Loading.CreateObject (uiPanel);

		if (prevScene == "SceneTitle" && nextScene == "SceneQuestSelect")
		{
			// Reached after the loading panel is created and before any bundle is unloaded.
			progressBar.setTargetParcent(10);
		}
		// bundleの解放(memory前処理)
		AssetBundleManager.instance.UnloadTmpBundles (1, true);
		if (nextScene == "SceneBattleField") {
			// This is the only place the field-map state map is emptied. Those states therefore
			// last from one battle field transition through all other transitions until the next
			// transition into SceneBattleField.
			fieldMapMoveClearMap.Clear ();
			AssetBundleManager.instance.UnloadTmpBundles(2, true);
		}
		AssetBundleManager.instance.UnloadTmpBundles (3, true);
		// Yielding the AsyncOperation from Resources.UnloadUnusedAssets waits until Unity has
		// released unreferenced assets, including any freed by the bundle unloads above. The
		// forced garbage collection follows, so managed memory is released before the new scene's
		// loads begin.
		yield return Resources.UnloadUnusedAssets ();
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			// This interval covers the bundle unloads and the wait for UnloadUnusedAssets.
			debugLogTextLabel.text += "\nAssetBundle tmp Unload time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		System.GC.Collect ();
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			// Measures only the blocking System.GC.Collect call above.
			debugLogTextLabel.text += "\nGC time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		if (prevScene == "SceneTitle" && nextScene == "SceneQuestSelect")
		{
			progressBar.setTargetParcent(20);
		}

		// nextSceneがタイトルでは無かった場合
		if (nextScene != "SceneTitle") {
			//---------------------------------
			// アイコンの前処理
			//---------------------------------
			assetbundleLoadFlg = false;
			// For every target except SceneTitle, three shared preloads run in this fixed order
			// before the scene-specific one: party active icons and map prefabs, item icons, then
			// sound effects. Resetting assetbundleLoadFlg before each StartCoroutine keeps the
			// true left by the previous loader from ending the next wait at once.
			StartCoroutine (LoadAssetBundleUserActiveIcon ());
			while (!assetbundleLoadFlg) {
				yield return null;
			}
			//---------------------------------
			// 部隊アイコンの前処理
			//---------------------------------
			assetbundleLoadFlg = false;
			// Starts only after the icon loader has set the flag, so its requests never overlap
			// with the earlier ones on loadEndFlg.
			StartCoroutine (LoadAssetBundleUserItem ());
			while (!assetbundleLoadFlg) {
				yield return null;
			}
			//---------------------------------
			// SE用の前処理
			//---------------------------------
			assetbundleLoadFlg = false;
			// The sound effect loader picks its groups from nextScene, so this shared step loads
			// different files per target.
			StartCoroutine (LoadAssetBundleSe ());
			while (!assetbundleLoadFlg) {
				yield return null;
			}

		}

		// 前処理
		if (prevScene == "SceneTitle" && nextScene == "SceneQuestSelect")
		{
			progressBar.setTargetParcent(30);
		}
		// Reset before the switch so a true left by the SE loader, or by the icon loaders, does
		// not skip the wait for the scene-specific loader.
		assetbundleLoadFlg = false;
		// Exactly one loader starts per transition. Any name not listed, SceneTitle included,
		// takes the default branch, which only waits one frame; those targets get the unload and
		// collection above but no scene-specific preload.
		switch (nextScene) {
		case "SceneBattleField":
			StartCoroutine (LoadAssetBundleBattleField ());
			break;
		case "SceneCamp":
			StartCoroutine (LoadAssetBundleCamp ());
			break;
		case "SceneQuestSelect":
			StartCoroutine (LoadAssetBundleQuestSelect ());
			break;
		case "SceneShop":
			StartCoroutine (LoadAssetBundleShop ());
			break;
		case "SceneWeaponClaft":
			StartCoroutine (LoadAssetBundleWeaponClaft ());
			break;
		case "SceneClassChange":
			StartCoroutine (LoadAssetBundleClassChange ());
			break;
		case "SceneBar":
			StartCoroutine (LoadAssetBundleBar ());
			break;
		case "SceneJemShop":
			StartCoroutine (LoadAssetBundleJemShop ());
			break;
		case "SceneMonster":
			StartCoroutine (LoadAssetBundleMonster ());
			break;
		case "SceneDebug":
			StartCoroutine (LoadAssetBundleDebug ());
			break;
		default:
			StartCoroutine (LoadAssetBundleDefault ());
			break;
		}
		// The scene-specific loader's last statement sets the flag, and only then does Start leave
		// this loop.
		while (!assetbundleLoadFlg) {
			yield return null;
		}
		// Runs once the scene-specific loader has set the flag, so every load it requested has
		// reported loadEndFlg before the target scene is loaded by name.
		Application.LoadLevel(nextScene);
	}
	//--------------------------------------------------------------------------------------
	// デフォルトの遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleDefault()
	{
		// Sets the flag after one frame, so Start goes straight on to load the target scene with
		// nothing preloaded.
		yield return null;
		assetbundleLoadFlg = true;
	}
	//--------------------------------------------------------------------------------------
	// バトルフィールドの遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleBattleField()
	{
		// Resets the bar and drives it from 0 to 99 on every battle field transition, whatever the
		// previous scene was.
		progressBar.init();
		progressBar.setTargetParcent(0);
		// The party list is read here but used only after the stage, background and sound loads.
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		StageData stageData;
		// Uses the stage already held in GlobalData. When none is held, it loads one from
		// selectStageDataId and stores it back, so later readers of GlobalData see the same
		// instance.
		stageData = GlobalData.Get().stageData;
		if (stageData == null)
		{
			stageData = new StageData();
			stageData.Load(GlobalData.Get().selectStageDataId);
			GlobalData.Get().stageData = stageData;
		}
		// In an interrupted session the flag comes from the PlayerPrefs key "continueStageFlag",
		// which Unity returns as 0 if it was never saved; otherwise it comes from the stage data.
		// A value of 1 later widens the map unit preload to every class.
		if (GlobalData.Get().interruptFlag) {
			GlobalData.Get().continueStageFlag = UnityEngine.PlayerPrefs.GetInt ("continueStageFlag");
		} else {
			GlobalData.Get().continueStageFlag = stageData.continueStageFlag;
		}

		// マップチップ用
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/MapChip/" + stageData.mapChipImageId + ".png", 1));
		// Pattern used for every load in this class: start the manager's coroutine, give it one
		// frame, then poll loadEndFlg each frame. Because only the single loadEndFlg is watched, a
		// new request must not start until the previous one has reported completion.
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load MapChip time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		// The bar moves to 10, 20 and 30 around the map chip, background and sound loads, before
		// the larger collection phase.
		progressBar.setTargetParcent(10);

		//-----------------------------------------------------
		// 背景画像を取得
		//-----------------------------------------------------
		List<string> battleBgList = new List<string>();
		// Background ids are zero-padded to four digits and duplicates removed before a single
		// list load. For example, ids 3, 3 and 12 give "Sprites/BattleBg/0003.png" and
		// "Sprites/BattleBg/0012.png".
		int advBattleBgIdCnt = stageData.getAdvBgIdCount();
		for (int i = 0; i < advBattleBgIdCnt; i++) {
			string fileName = "Sprites/BattleBg/" + System.String.Format ("{0:D4}", stageData.getAdvBgId (i)) + ".png";
			if (!battleBgList.Contains (fileName)) {
				battleBgList.Add (fileName);
			}
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(battleBgList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(20);

		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_BATTLE_HEAL] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_SAD_PIANO] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_COMPATRIOT] + ".wav",
		};
		// Three fixed BGM files are always included. Each stage BGM id is then mapped through
		// SoundManager.BGM_FILE_NAMES and added only if not present, so a stage that uses one of
		// the fixed tracks does not load it twice.
		List<int> useBgmIdList = stageData.getUseBgmList();
		foreach (int bgmId in useBgmIdList) {
			string fileName = "Sounds/" + SoundManager.BGM_FILE_NAMES[bgmId] + ".wav";
			if (!soundList.Contains (fileName)) {
				soundList.Add (fileName);
			}
		}
		// Every BGM list in this class is loaded with second argument 3.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		//-----------------------------------------------------
		// SEを取得
		//-----------------------------------------------------
		List<string> seList = new List<string>();
		// Stage sound effects are mapped through SE_FILE_NAMES[id].fileName and loaded with second
		// argument 0, the same value the shared SE preload uses.
		List<int> useSeIdList = stageData.getUseSeList();
		foreach (int seId in useSeIdList) {
			string fileName = "Sounds/" + SoundManager.SE_FILE_NAMES[seId].fileName + ".wav";
			if (!seList.Contains (fileName)) {
				seList.Add (fileName);
			}
		}
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(seList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(30);

		//-----------------------------------------------------
		// 必要な情報を取得
		//-----------------------------------------------------
		int stageUnitCount = stageData.getUnitCount();
		// Collection phase: eight name lists are filled from the party, the stage units,
		// optionally every class, the stage weapons and the stage adv characters, and nothing
		// loads until all are built. Each list drops duplicates by exact string, so a class shared
		// by party and stage loads once.
		int stageWeaponCount = stageData.getWeaponIdCount();
		List<string> mapUnitFileNameList = new List<string>();
		List<string> mapUnitPrefabFileNameList = new List<string>();
		List<string> battleUnitFileNameList = new List<string>();
		List<string> advFileNameList = new List<string>();
		List<string> weaponIconList = new List<string>();
		List<string> battleWeaponList = new List<string>();
		List<string> activeIconList = new List<string>();
		List<string> battleUnitPrefabFileNameList = new List<string>();
		//-----------------------------------------------------
		// 編成からアイコンを取得
		//-----------------------------------------------------
		foreach (UnitData unit in unitList) {
			// Sprite names use the unit's own class id, while prefab names use the id returned by
			// GetClassPrefab. For example, if GetClassPrefab returned 1200 for class 1205, the
			// sprite would be "Sprites/MapUnit/MapUnit_1205" and the prefab
			// "Prefabs/MapUnit/mapUnit_1200.prefab".
			int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab(unit.classId.Value);
			string classIdFormat = System.String.Format ("{0:D4}", unit.classId.Value);
			string baseClassIdFormat = System.String.Format ("{0:D4}", baseClassId);
			string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", unit.charaId) + ".png";
			string mapUnitPrefabFileName = "Prefabs/MapUnit/mapUnit_" + baseClassIdFormat + ".prefab";
			if (!mapUnitFileNameList.Contains (mapUnitFileName)) {
				mapUnitFileNameList.Add (mapUnitFileName);
			}
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
			List<ItemData> equipItemList = unit.equipItem;
			foreach (ItemData item in equipItemList) {
				// Only equipped items of type 1 add battle weapon sprites. Weapons whose master
				// imageId is "0" are skipped, and a null name from getLoadAssetBundleFileName is
				// not added.
				if (item.type == 1) {
					WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get (item.id);
					if (mstWeaponData.imageId.CompareTo ("0") != 0) {
						string battleWeaponFileName = WeaponData.getLoadAssetBundleFileName (mstWeaponData.weaponType, mstWeaponData.imageId);
						if (battleWeaponFileName != null && !battleWeaponList.Contains (battleWeaponFileName)) {
							battleWeaponList.Add (battleWeaponFileName);
						}
					}
				}
			}
		}
		//-----------------------------------------------------
		// ステージ情報からアイコンを取得
		//-----------------------------------------------------
		for (int i = 0; i < stageUnitCount; i++) {
			// For each stage unit, the adv portrait, both prefabs and the battle sprite are always
			// queued. The map sprite and active icon are queued only when the base class id is
			// below 3000.
			int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab (stageData.getUnitClassId (i));
			string classIdFormat = System.String.Format ("{0:D4}", stageData.getUnitClassId (i));
			string baseClassIdFormat = System.String.Format ("{0:D4}", baseClassId);
			string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
			string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + classIdFormat;
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", stageData.getUnitCharaId (i)) + ".png";
			string activeIconFileName = UnitMasterData.GetCharaIconAssetBundleFileName (stageData.getUnitCharaId (i));
			string mapUnitPrefabFileName = "Prefabs/MapUnit/mapUnit_" + baseClassIdFormat + ".prefab";
			string battleUnitPrefabFileName = "Prefabs/BattleUnit/battleUnit_" + baseClassIdFormat + ".prefab";
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
			if (!mapUnitPrefabFileNameList.Contains (mapUnitPrefabFileName)) {
				mapUnitPrefabFileNameList.Add (mapUnitPrefabFileName);
			}
			if (!battleUnitPrefabFileNameList.Contains (battleUnitPrefabFileName)) {
				battleUnitPrefabFileNameList.Add (battleUnitPrefabFileName);
			}
			if (!battleUnitFileNameList.Contains (battleUnitFileName)) {
				battleUnitFileNameList.Add (battleUnitFileName);
			}
			if (3000 > baseClassId) {
				if (!mapUnitFileNameList.Contains (mapUnitFileName)) {
					mapUnitFileNameList.Add (mapUnitFileName);
				}
				if (!activeIconList.Contains (activeIconFileName)) {
					activeIconList.Add (activeIconFileName);
				}
			}
			//-----------------------------------------------------
			// 戦闘前に進化して生成する可能性のある敵対策
			//-----------------------------------------------------
			if (baseClassId == 1050)
			{
				// The ids 1050 and 1040 pull in each other's battle prefab, so a stage containing
				// either has both prefabs ready. The pair is symmetric, and neither branch adds
				// sprites.
				string tmpFileName = "Prefabs/BattleUnit/battleUnit_" + System.String.Format ("{0:D4}", 1040) + ".prefab";
				if (!battleUnitPrefabFileNameList.Contains (tmpFileName)) {
					battleUnitPrefabFileNameList.Add (tmpFileName);
				}
			}
			else if (baseClassId == 1040)
			{
				string tmpFileName = "Prefabs/BattleUnit/battleUnit_" + System.String.Format ("{0:D4}", 1050) + ".prefab";
				if (!battleUnitPrefabFileNameList.Contains (tmpFileName)) {
					battleUnitPrefabFileNameList.Add (tmpFileName);
				}
			}
		}

		// This branch adds map prefabs for every class in ClassMasterData, and map sprites only
		// where the base class id is below 3000, the same cut-off as for stage units. Battle
		// sprites and prefabs are not widened.
		if (GlobalData.Get().continueStageFlag == 1 || GlobalData.Get().gameModeType == 1)
		{
			//-----------------------------------------------------
			// パーティに参加する可能性のある兵種アイコンを取得
			// 中断再開とチュートリアル時はアイコンを全取得
			//-----------------------------------------------------
			List<ClassMasterData.Data> tempList = ClassMasterData.GetDataList();
			for (int i = 0; i < tempList.Count; i++)
			{
				int baseClassId = ClassChangeMasterData.Instance.GetClassPrefab (tempList [i].id);
				string classIdFormat = System.String.Format ("{0:D4}", tempList [i].id);
				string baseClassIdFormat = System.String.Format ("{0:D4}", baseClassId);
				string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + classIdFormat;
				string mapUnitPrefabFileName = "Prefabs/MapUnit/mapUnit_" + baseClassIdFormat + ".prefab";
				if (!mapUnitPrefabFileNameList.Contains (mapUnitPrefabFileName)) {
					mapUnitPrefabFileNameList.Add (mapUnitPrefabFileName);
				}
				if (3000 > baseClassId) {
					if (!mapUnitFileNameList.Contains (mapUnitFileName)) {
						mapUnitFileNameList.Add (mapUnitFileName);
					}
				}
			}
		}

		//-----------------------------------------------------
		// 武器を所持する可能性がある兵種分の武器アイコンを取得
		//-----------------------------------------------------
		for(int i = 0; i < stageWeaponCount; i++){
			// Stage weapons add a type-1 item icon and, when imageId is not "0", a battle weapon
			// sprite. Both merge with the names already taken from the party's equipment.
			int weaponId = stageData.getWeaponId (i);
			WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get (weaponId);
			string weaponIconFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (1, mstWeaponData.id);
			if (!weaponIconList.Contains (weaponIconFileName)) {
				weaponIconList.Add (weaponIconFileName);
			}
			if (mstWeaponData.imageId.CompareTo ("0") != 0) {
				string battleWeaponFileName = WeaponData.getLoadAssetBundleFileName (mstWeaponData.weaponType, mstWeaponData.imageId);
				if (battleWeaponFileName != null && !battleWeaponList.Contains (battleWeaponFileName)) {
					battleWeaponList.Add (battleWeaponFileName);
				}
			}
		}
		//-----------------------------------------------------
		// 酒場用の画像を取得
		//-----------------------------------------------------
		int advCharaCount = stageData.getAdvCharaIdCount();
		// Stage adv character ids join the same list as party and stage unit portraits, so each
		// portrait file loads once.
		for(int i = 0; i < advCharaCount; i++){
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", stageData.getAdvCharaId(i)) + ".png";
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
		}
		// Loading phase: nine list loads run in a fixed order, and the bar steps by 10 from 40 to
		// 90 between them. The active icon, battle weapon and item icon loads run without a step
		// of their own.
		progressBar.setTargetParcent(40);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (mapUnitFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load MapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(50);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (battleUnitFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(60);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (advFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load AdvChara time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (activeIconList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load ActiveIcon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (battleWeaponList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleWeapon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(70);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (weaponIconList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load WeaponIcon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// プレイヤー所持アイテムのアイコン
		//-----------------------------------------------------
		int itemCnt = stageData.getItemIdCount ();
		// Stage items are resolved as item type 2 icon names, with duplicates dropped.
		List<string> itemIconFileNameList = new List<string> ();
		for (int i = 0; i < itemCnt; i++) {
			string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (2, stageData.getItemId (i));
			if (!itemIconFileNameList.Contains(fileName)) {
				itemIconFileNameList.Add(fileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (itemIconFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load ItemIcon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(80);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (mapUnitPrefabFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Prefab MapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		progressBar.setTargetParcent(90);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (battleUnitPrefabFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Prefab BattleUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		// The final target is 99. The loop waits until getParcent reports at least 99, so the bar
		// has reached its target before the flag releases Start and the battle scene loads.
		progressBar.setTargetParcent(99);
		while (progressBar.getParcent () < 99) {
			yield return null;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// キャンプの遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleCamp()
	{
		//-----------------------------------------------------
		// 編成からアイコンを取得
		//-----------------------------------------------------
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		// Portraits for every party unit, with duplicates dropped, load first with second argument
		// 2; the camp background and the village BGM follow, each awaited in turn.
		List<string> advFileNameList = new List<string>();
		foreach (UnitData unit in unitList) {
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", unit.charaId) + ".png";
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (advFileNameList, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load AdvChara time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		// 背景用
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/camp_bg.png", 2));
		// Fixed background file, loaded with second argument 2 like the other scene backgrounds
		// outside the battle field.
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_VILLAGE] + ".wav",
		};
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// クエスト選択画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleQuestSelect()
	{
		// The bar is driven only when coming from the title, continuing the 0–30 marks set in
		// Start. From other scenes the same files load without touching the bar.
		if (prevScene == "SceneTitle")
		{
			progressBar.setTargetParcent (50);
		}
		//-----------------------------------------------------
		// 編成からアイコンを取得
		//-----------------------------------------------------
		UnitData anne = UserLegionData.Get ().getUnitData (0);
		// Only the party unit at index 0 adds a map sprite. Its class id is zero-padded to four
		// digits, so class 12 gives "Sprites/MapUnit/MapUnit_0012".
		string mapUnitFileName = "Sprites/MapUnit/MapUnit_" + System.String.Format("{0:D4}", anne.classId.Value);
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFile(mapUnitFileName, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load MapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// 背景を取得
		//-----------------------------------------------------
		if (prevScene == "SceneTitle")
		{
			progressBar.setTargetParcent (70);
		}
		// The chapter's map number is stored in GlobalData.selectWorldMapNo before the background
		// name is built, so the stored value and the loaded background come from the same chapter
		// lookup.
		int mapNo = QuestMainMasterData.Get.GetChapterData(GlobalData.Get().selectChapterId).mapNo;
		GlobalData.Get().selectWorldMapNo = mapNo;
		string worldMapBgFileName = "Sprites/SceneBg/" + AssetBundleManager.GetAssetBundleFileNameWorldMap(mapNo) + ".png";
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile(worldMapBgFileName, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		if (prevScene == "SceneTitle")
		{
			progressBar.setTargetParcent (99);
		}
		// The wait is tied to the same title test. From other scenes the bar never got a target in
		// this transition, so waiting on it is skipped.
		if (prevScene == "SceneTitle")
		{
			while (progressBar.getParcent () < 99) {
				yield return null;
			}
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// ショップ画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleShop()
	{
		//-----------------------------------------------------
		// 編成からアイコンを取得
		//-----------------------------------------------------
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		// Party portraits load first with second argument 2, then the item shop BGM, then the shop
		// background.
		List<string> advFileNameList = new List<string>();
		foreach (UnitData unit in unitList) {
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", unit.charaId) + ".png";
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (advFileNameList, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load AdvChara time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_ITEMSHOP] + ".wav",
		};
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		// 背景
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/shop_back.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// 武器クラフト画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleWeaponClaft()
	{
		//---------------------------------
		// サウンドを取得
		//---------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_SMITH] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_DALTON_THEATER] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_DALTON_THEATER_2] + ".wav",
		};
		// Three BGM files load as one list before any sprite, prefab or icon for this scene.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		//---------------------------------
		// ダルトン(Lvアップ演出)を取得
		//---------------------------------
		UnitMasterData.Data dalton = UnitMasterData.Get(8);
		// The unit fetched with id 8 supplies a battle sprite named from its class id and a battle
		// prefab named from that class's GetClassPrefab result, both loaded with second argument
		// 2.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/BattleUnit/BattleUnit_" + System.String.Format("{0:D4}", dalton.classId), 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFile("Prefabs/BattleUnit/battleUnit_" + System.String.Format("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(dalton.classId)) + ".prefab" , 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleUnit Prefabs time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//---------------------------------
		// 背景を取得
		//---------------------------------
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/weapon_bg.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//---------------------------------
		// 強化対象武器一覧のアイコンを取得
		//---------------------------------
		List<string> strengthIconFileList = new List<string>();
		// ユニット一覧が持っている武器を対象にする
		List<int> weaponList = new List<int>();
		// weaponList keeps distinct weapon ids from both equipment and storage and drives the
		// strength pass below, so a weapon held several times is expanded once. The break item
		// icon is looked up for every occurrence, and its duplicates are dropped by file name.
		List<int> strengthWeaponList = new List<int>();
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		foreach (UnitData unit in unitList) {
			List<ItemData> equipItemList = unit.equipItem;
			foreach (ItemData equipItem in equipItemList) {
				if (equipItem.type == 1) {
					if (!weaponList.Contains(equipItem.id)) {
						weaponList.Add (equipItem.id);
						string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (1, equipItem.id);
						if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
							strengthIconFileList.Add (fileName);
						}
					}
					WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get (equipItem.id);
					string breakFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (2, mstWeaponData.breakItemId);
					if (!string.IsNullOrEmpty(breakFileName) && !strengthIconFileList.Contains(breakFileName)) {
						strengthIconFileList.Add (breakFileName);
					}
				}
			}
		}
		// 武器倉庫武器
		List<ItemData> storageItemList = UserLegionData.Get().getStorageItemList();
		// Storage weapons get the same treatment as equipped ones: icon once per distinct id,
		// break item icon with duplicates dropped by name. Non-weapon storage items add nothing
		// here.
		foreach (ItemData storageItem in storageItemList) {
			if (storageItem.type == 1) {
				if (!weaponList.Contains(storageItem.id)) {
					weaponList.Add(storageItem.id);
					string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (1, storageItem.id);
					if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
						strengthIconFileList.Add(fileName);
					}
				}
				WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get (storageItem.id);
				string breakFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (2, mstWeaponData.breakItemId);
				if (!string.IsNullOrEmpty(breakFileName) && !strengthIconFileList.Contains(breakFileName)) {
					strengthIconFileList.Add (breakFileName);
				}
			}
		}
		// ユニット一覧によって取れる武器の可能性分画像を追加する
		foreach (int weaponId in weaponList) {
			// For each distinct weapon, every strength entry adds the icon of the resulting weapon
			// plus up to four material icons, each resolved with its own item type. Empty names
			// are dropped.
			List<WeaponStrengthMasterData.StrengthData> strengthDataList = WeaponStrengthMasterData.Get.GetStrengthDataList (weaponId);
			foreach (WeaponStrengthMasterData.StrengthData strengthData in strengthDataList) {
				WeaponMasterData.Data mstWeaponData = WeaponMasterData.Get (strengthData.strengthWeaponId);
				string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (1, strengthData.strengthWeaponId);
				if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
					strengthIconFileList.Add (fileName);
				}
				fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (strengthData.matType1, strengthData.matId1);
				if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
					strengthIconFileList.Add (fileName);
				}
				fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (strengthData.matType2, strengthData.matId2);
				if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
					strengthIconFileList.Add (fileName);
				}
				fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (strengthData.matType3, strengthData.matId3);
				if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
					strengthIconFileList.Add (fileName);
				}
				fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (strengthData.matType4, strengthData.matId4);
				if (!string.IsNullOrEmpty(fileName) && !strengthIconFileList.Contains(fileName)) {
					strengthIconFileList.Add (fileName);
				}
			}
		}
		// The whole icon list for equipment, storage, strength results and materials is loaded at
		// once with second argument 1.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (strengthIconFileList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Icon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//---------------------------------
		// ダルトン(Lvアップ演出)を取得
		//---------------------------------
		string battleWeaponFileName = WeaponData.getLoadAssetBundleFileName (10, "10_0013");
		// The name comes from getLoadAssetBundleFileName with the fixed arguments 10 and
		// "10_0013", the same helper the battle field loader uses for equipped weapons.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFile (battleWeaponFileName, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleWeapon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// クラスチェンジ画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleClassChange()
	{
		//-----------------------------------------------------
		// 編成からアイコンを取得
		//-----------------------------------------------------
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		// The portrait list is filled from the party and loaded with second argument 2 before any
		// class-change assets.
		List<string> mapUnitFileNameList = new List<string>();
		List<string> battleUnitFileNameList = new List<string>();
		List<string> advFileNameList = new List<string>();
		foreach(UnitData unit in unitList){
			string classIdFormat = System.String.Format ("{0:D4}", unit.classId.Value);
			string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_"+ classIdFormat;
			string advCharaFileName = "Sprites/advChara/advChara_" + System.String.Format ("{0:D4}", unit.charaId) + ".png";
			if (!advFileNameList.Contains (advCharaFileName)) {
				advFileNameList.Add (advCharaFileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (advFileNameList, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load AdvChara time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// デフォルトのチェンジ可能なクラスのアイコンを取得
		// (セドリック)
		//-----------------------------------------------------
		UnitMasterData.Data cedlic = UnitMasterData.Get(7);
		{
			// The braces only scope the file name. The list ends up holding one battle sprite,
			// from the class of the unit with id 7; it loads with second argument 1, while its
			// prefab below uses 2.
			string battleUnitFileName = "Sprites/BattleUnit/BattleUnit_" + System.String.Format ("{0:D4}", cedlic.classId);
			if (!battleUnitFileNameList.Contains (battleUnitFileName)) {
				battleUnitFileNameList.Add (battleUnitFileName);
			}
		}

		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (battleUnitFileNameList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Prefabs/BattleUnit/battleUnit_" + System.String.Format("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(cedlic.classId)) + ".prefab" , 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load BattleUnit Prefabs time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_TEMPLE] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_CEDRIC_THEATER] + ".wav",
		};
		// Two BGM files load as one list after the sprite and prefab.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// 背景画像を取得
		//-----------------------------------------------------
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/class_change_bg.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// 酒場画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleBar()
	{
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_PUB] + ".wav",
		};
		// BGM first, then the bar background, each awaited before the flag is set.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/bar_back.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// ジェムショップ画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleJemShop()
	{
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_GOLD] + ".wav",
		};
		// BGM first, then the gem shop background, each awaited before the flag is set.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/gold_shop.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// モンスター画面の遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleMonster()
	{
		//---------------------------------
		// 背景を取得
		//---------------------------------
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/MapChip/map_1.png", 2));
		// This map chip load has no debug timing line, so its duration shows up in the next
		// reported interval, the sound step.
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_FOREST_SEARCH] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_FOREST_SEARCH_2] + ".wav",
		};
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// モンムスの画像を取得
		//-----------------------------------------------------
		UnitMasterData.Data poot = UnitMasterData.Get(11);
		// The unit with id 11 supplies a map sprite named from its class id, loaded with second
		// argument 1.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/MapUnit/MapUnit_" + System.String.Format("{0:D4}", poot.classId), 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load MapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		// モンムスのPrefabを取得自体の可能性　と　酒場で取得に失敗した場合の救済措置としてプレイヤーパーティの仮Prefabも事前に取得しておく
		List<string> mapUnitPrefabFileNameList = new List<string>();
		// Two map prefabs load in one list: the base class prefab of that unit and the fixed
		// mapUnit_3004 prefab. Neither name is checked against the other.
		mapUnitPrefabFileNameList.Add("Prefabs/MapUnit/mapUnit_" + System.String.Format("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(poot.classId)) + ".prefab");
		mapUnitPrefabFileNameList.Add("Prefabs/MapUnit/mapUnit_" + "3004" + ".prefab");
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(mapUnitPrefabFileNameList, 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Prefab MapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// 背景標準を取得
		//-----------------------------------------------------
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Sprites/SceneBg/monster_bg.png", 2));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load SceneBg time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		//-----------------------------------------------------
		// アイテムアイコンを取得
		//-----------------------------------------------------
		List<ItemHuntMasterData.HuntData> itemHuntDataList = ItemHuntMasterData.Get.GetUnlockUnitItemHuntDataList(1);
		// GetUnlockUnitItemHuntDataList is called with 1. Each entry's item type and id give an
		// icon name, with empty names and duplicates dropped.
		List<string> itemIconList = new List<string>();
		foreach (ItemHuntMasterData.HuntData huntData in itemHuntDataList) {
			string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(huntData.itemType, huntData.itemId);
			if (!string.IsNullOrEmpty (fileName) && !itemIconList.Contains (fileName)) {
				itemIconList.Add (fileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (itemIconList, 1));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load ItemIcon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// デバッグの遷移
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleDebug()
	{
		//-----------------------------------------------------
		// サウンドを取得
		//-----------------------------------------------------
		List<string> soundList = new List<string>() {
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_BATTLE] + ".wav",
			"Sounds/" + SoundManager.BGM_FILE_NAMES[SoundManager.BGM_BATTLE_HEAL] + ".wav",
		};
		// Two battle BGM files load for the debug scene; the battle field loader also includes the
		// BGM_BATTLE_HEAL track.
		StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(soundList, 3));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}

		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// 編成済みユニットのアクティブアイコン
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleUserActiveIcon()
	{
		//---------------------------------
		// 編成中のユニットのアクティブアイコンのみ取得
		//---------------------------------
		List<UnitData> unitList = UserLegionData.Get ().getUnitList ();
		// Runs for every target except SceneTitle. Each party unit adds its character icon,
		// skipped when empty, and the map prefab of its base class; both lists load with second
		// argument 0.
		List<string> fileList = new List<string>();
		List<string> prefabMapUnitfileList = new List<string>();
		foreach (UnitData unit in unitList) {
			string fileName = UnitMasterData.GetCharaIconAssetBundleFileName (unit.charaId);
			if (!string.IsNullOrEmpty(fileName) && !fileList.Contains (fileName)) {
				fileList.Add (fileName);
			}
			string prefabMapuUnitFileName = "Prefabs/MapUnit/mapUnit_" + System.String.Format ("{0:D4}", ClassChangeMasterData.Instance.GetClassPrefab(unit.classId.Value)) + ".prefab";
			if (!string.IsNullOrEmpty(prefabMapuUnitFileName) && !prefabMapUnitfileList.Contains (prefabMapuUnitFileName)) {
				prefabMapUnitfileList.Add (prefabMapuUnitFileName);
			}
		}
		// The icon for chara id -1 is appended after the loop without the empty or duplicate
		// checks the party entries get.
		fileList.Add (UnitMasterData.GetCharaIconAssetBundleFileName(-1));
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (fileList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load UserActiveIcon time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		// The fixed mapUnit_Simple prefab is appended after the party prefabs, so it loads even
		// when the party is empty.
		prefabMapUnitfileList.Add ("Prefabs/MapUnit/mapUnit_Simple.prefab");
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (prefabMapUnitfileList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load PrefabMapUnit time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// 編成済みユニットの所持アイテムアイコン
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleUserItem()
	{
		//---------------------------------
		// 在庫情報回収処理
		//---------------------------------
		List<UnitData> unitList = UserLegionData.Get().getUnitList();
		// Gathers icon names for everything the party holds or may receive: each equipped item by
		// its own type, items granted by skills on equipped weapons, items granted by learned
		// skills, and each storage item. All of them go into one list loaded with second argument
		// 0.
		List<string> fileList = new List<string>();
		foreach (UnitData unit in unitList) {
			List<ItemData> equipItemList = unit.equipItem;
			foreach (ItemData equipItem in equipItemList) {
				string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (equipItem.type, equipItem.id);
				if (!string.IsNullOrEmpty (fileName) && !fileList.Contains (fileName)) {
					fileList.Add (fileName);
				}
				// 捨てる可能性のある武器のスキルも入れておく
				if (equipItem.type == 1) {
					// Each equipped weapon checks its four skill slots. For a skill of type
					// SKILL_TYPE_ATTACK_GET_ITME, param[0] is passed as the item type and param[1]
					// as the item id to build the icon name.
					WeaponMasterData.Data weaponMstData = WeaponMasterData.Get (equipItem.id);
					SkillMasterData.Data skillMstData = SkillMasterData.Get (weaponMstData.skillId_1);
					if (skillMstData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						string skillFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (skillMstData.param [0], skillMstData.param [1]);
						if (!string.IsNullOrEmpty (skillFileName) && !fileList.Contains (skillFileName)) {
							fileList.Add (skillFileName);
						}
					}
					skillMstData = SkillMasterData.Get (weaponMstData.skillId_2);
					if (skillMstData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						string skillFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (skillMstData.param [0], skillMstData.param [1]);
						if (!string.IsNullOrEmpty (skillFileName) && !fileList.Contains (skillFileName)) {
							fileList.Add (skillFileName);
						}
					}
					skillMstData = SkillMasterData.Get (weaponMstData.skillId_3);
					if (skillMstData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						string skillFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (skillMstData.param [0], skillMstData.param [1]);
						if (!string.IsNullOrEmpty (skillFileName) && !fileList.Contains (skillFileName)) {
							fileList.Add (skillFileName);
						}
					}
					skillMstData = SkillMasterData.Get (weaponMstData.skillId_4);
					if (skillMstData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						string skillFileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (skillMstData.param [0], skillMstData.param [1]);
						if (!string.IsNullOrEmpty (skillFileName) && !fileList.Contains (skillFileName)) {
							fileList.Add (skillFileName);
						}
					}
				}
			}
			// 閃きスキル でアイテムを貰うスキルも入れておく
			if (unit.skillLearningList != null) {
				// A null learned-skill list is skipped. Each learned skill id goes through the
				// same item-granting type check as the weapon skills.
				for (int i = 0; i < unit.skillLearningList.Count; i++) {
					SkillMasterData.Data skillMstData = SkillMasterData.Get (unit.skillLearningList [i]);
					if (skillMstData.type == SkillTypeDefine.SKILL_TYPE_ATTACK_GET_ITME) {
						string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (skillMstData.param [0], skillMstData.param [1]);
						if (!string.IsNullOrEmpty (fileName) && !fileList.Contains (fileName)) {
							fileList.Add (fileName);
						}
					}
				}
			}
		}
		// Storage items of every type are resolved by their own type and id, not only weapons.
		List<ItemData> storageItemList = UserLegionData.Get().getStorageItemList();
		foreach (ItemData storageItem in storageItemList) {
			string fileName = AssetBundleManager.instance.GetAssetBundleFileNameFromItemType (storageItem.type, storageItem.id);
			if (!string.IsNullOrEmpty (fileName) && !fileList.Contains (fileName)) {
				fileList.Add (fileName);
			}
		}
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (fileList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load UserItem time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;
	}
	//--------------------------------------------------------------------------------------
	// SE用の前処理
	//--------------------------------------------------------------------------------------
	IEnumerator LoadAssetBundleSe()
	{
		//---------------------------------
		// 在庫情報回収処理
		//---------------------------------
		List<string> soundList = new List<string>();
		// Sound effect groups are chosen by target: SceneBattleField takes the battle field group,
		// the listed menu scenes take the other group, and SceneDebug takes the battle field,
		// other and battle use groups. Any other non-title target matches no case, so an empty
		// list is still passed and awaited.
		switch (nextScene) {
		case "SceneBattleField":
			foreach (string fileName in SoundManager.GetSeUsedFlgFileNameList(SoundManager.SE_USED_FLG.SE_USED_BATTLE_FIELD)) {
				string soundFileName = "Sounds/" + fileName + ".wav";
				// The empty check is on the raw name, because the prefixed soundFileName is never
				// empty.
				if (!string.IsNullOrEmpty (fileName) && !soundList.Contains (soundFileName)) {
					soundList.Add (soundFileName);
				}
			}
			break;
		case "SceneCamp":
		case "SceneQuestSelect":
		case "SceneShop":
		case "SceneWeaponClaft":
		case "SceneClassChange":
		case "SceneBar":
		case "SceneJemShop":
		case "SceneMonster":
			foreach (string fileName in SoundManager.GetSeUsedFlgFileNameList(SoundManager.SE_USED_FLG.SE_USED_OTHER)) {
				string soundFileName = "Sounds/" + fileName + ".wav";
				if (!string.IsNullOrEmpty (fileName) && !soundList.Contains (soundFileName)) {
					soundList.Add (soundFileName);
				}
			}
			break;
		case "SceneDebug":
			foreach (string fileName in SoundManager.GetSeUsedFlgFileNameList(SoundManager.SE_USED_FLG.SE_USED_BATTLE_FIELD)) {
				string soundFileName = "Sounds/" + fileName + ".wav";
				if (!string.IsNullOrEmpty (fileName) && !soundList.Contains (soundFileName)) {
					soundList.Add (soundFileName);
				}
			}
			foreach (string fileName in SoundManager.GetSeUsedFlgFileNameList(SoundManager.SE_USED_FLG.SE_USED_OTHER)) {
				string soundFileName = "Sounds/" + fileName + ".wav";
				if (!string.IsNullOrEmpty (fileName) && !soundList.Contains (soundFileName)) {
					soundList.Add (soundFileName);
				}
			}
			foreach (string fileName in SoundManager.GetSeUsedFlgFileNameList(SoundManager.SE_USED_FLG.SE_USED_BATTLE_USE)) {
				string soundFileName = "Sounds/" + fileName + ".wav";
				if (!string.IsNullOrEmpty (fileName) && !soundList.Contains (soundFileName)) {
					soundList.Add (soundFileName);
				}
			}
			break;
		}
		// Loaded with second argument 0, like the other two shared preloads that run before the
		// scene-specific loader.
		StartCoroutine (AssetBundleManager.instance.AssetBundleLoadFileList (soundList, 0));
		yield return null;
		while (!AssetBundleManager.instance.loadEndFlg) {
			yield return null;
		}
		if (UnityEngine.Debug.isDebugBuild && DebugDefine.postUrlFlag != DebugDefine.POST_URL_FLAG_RELEASE) {
			debugLogTextLabel.text += "\nAssetBudle tmp Load Sound Se time:" + (Time.time - prevTime);
			prevTime = Time.time;
		}
		assetbundleLoadFlg = true;
		yield break;

	}
}

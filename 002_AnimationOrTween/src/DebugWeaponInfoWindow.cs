/*
 * Shows one weapon's master data in a debug window, opens a skill detail window for any of up to
 * four skills, and can preview the weapon on an animated battle unit. CreateObject instantiates
 * the prefab under the UI panel and calls Init, which caches child widgets, wires the click
 * handlers and enters START. A SetData overload must then fill the labels; when a unit root was
 * given, it picks a unit that can equip the weapon and starts loading its asset bundles. Update
 * moves START to WAIT after 0.1 s, polls in WAIT until loading ends, then sets the icon and builds
 * the unit. Back or Get sets getFlg and enters END, which becomes NONE after 0.1 s so the caller
 * can check isFinish, read getFlg and call DestoryObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugWeaponInfoWindow : MonoBehaviour {
	// 変数宣言エリア ---------------------------------------------------

	private static readonly Vector3 UNIT_ANIME_POS		= new Vector3(135.0f, 215.0f, 0.0f);

	/** ステート */
	private enum State {
		/// <summary>
		/// Default value of state before Init runs, and the final state that isFinish reports.
		/// </summary>
		NONE,
		START,
		WAIT,
		END,
	}

	/** ラベル */
	private enum LabelEnum{
		/// <summary>
		/// Keys into the labels dictionary; Init registers every member once, and caption keys such
		/// as ATK sit beside their value keys such as ATK_VALUE.
		/// </summary>
		TYPE,
		NAME,
		DETAIL,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		RARE,
		RARE_VALUE,
		USE_CNT,
		USE_CNT_VALUE,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRITICAL,
		CRITICAL_VALUE,
		RANGE,
		RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
	}

	// 変数宣言エリア ---------------------------------------------------
	private GameObject view = null;
	private GameObject upObject = null;
	private GameObject labelsObj = null;
	
	private UISprite windowSp = null;
	private UI2DSprite iconSp = null;
	private UI2DSprite scaleUpBgSp = null;
	
	/// <summary>
	/// These three lists run in parallel, with index 0 to 3 for skill slots 1 to 4, and Init fills
	/// them in that order.
	/// </summary>
	private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
	private List<GameObject> buttonSkillEffectList = new List<GameObject>();
	/// <summary>
	/// True when the slot holds a skill id above zero; SetData keeps the slot's collider enabled
	/// state equal to it.
	/// </summary>
	private List<bool> buttonSkillFlg = new List<bool>();
	
	private GameObject backButton = null;
	private GameObject getButton = null;
	
	private Dictionary<LabelEnum, UILabel> labels = new Dictionary<LabelEnum, UILabel>();
	
	private State			state;
	/// <summary>
	/// Replaced with a fresh 0.1 s timer on each entry to START or END.
	/// </summary>
	private WaitTimeObject	waitTime;
	
	/// <summary>
	/// Parent for the preview unit; null disables the preview, and SetData also sets it to null
	/// when no unit can equip the weapon.
	/// </summary>
	private GameObject			unitObjRoot;
	/// <summary>
	/// Loading indicator shown while bundles load; Update destroys it once the unit is built.
	/// </summary>
	private Loading				loadObj;
	private BattleUnitObject	animeUnit;
	/// <summary>
	/// SetData resets this to false; once Update sees loading finished it stays true, so the unit
	/// is built once per SetData.
	/// </summary>
	private bool				loadAssetBundleFlg;
	private UnitMasterData.Data	unitData;
	
	// プロパティ宣言エリア -----------------------------------------------

	/** ボタンフラグ */
	public bool getFlg {
		get;
		protected set;
	}

	/** 表示中の武器マスターデータ */
	public WeaponMasterData.Data mstWeaponData{
		get;
		protected set;
	}

	// メソッド宣言エリア -----------------------------------------------
	//================================================
	// 初期化します。
	//================================================
	private void Init(GameObject unitObjRoot) {
		this.unitObjRoot = unitObjRoot;
		getFlg			= false;
		
		// オブジェクトの参照を取る
		Transform tra = transform;
		view = tra.FindChild("View").gameObject;
		upObject = view.transform.FindChild("UpObj").gameObject;
		windowSp = view.transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
		iconSp = view.transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>();
		scaleUpBgSp = view.transform.FindChild("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();
		
		labelsObj = upObject.transform.FindChild("Labels").gameObject;
		tra = labelsObj.transform;
		
		labels.Add(LabelEnum.TYPE, tra.FindChild("LabelType").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.NAME, tra.FindChild("LabelName").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.DETAIL, tra.FindChild("LabelDetail").gameObject.GetComponent<UILabel>());
		
		labels.Add(LabelEnum.RARE, tra.FindChild("LabelRare").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.RARE_VALUE, tra.FindChild("LabelRareValue").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.LV_LIMIT, tra.FindChild("LabelLvLimit").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.LV_LIMIT_VALUE, tra.FindChild("LabelLvLimitValue").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.USE_CNT, tra.FindChild("LabelUseCnt").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.USE_CNT_VALUE, tra.FindChild("LabelUseCntValue").gameObject.GetComponent<UILabel>());
		
		labels.Add(LabelEnum.ATK, tra.FindChild("LabelAtk").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.ATK_VALUE, tra.FindChild("LabelAtkValue").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.HIT, tra.FindChild("LabelHit").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.HIT_VALUE, tra.FindChild("LabelHitValue").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.CRITICAL, tra.FindChild("LabelCritical").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.CRITICAL_VALUE, tra.FindChild("LabelCriticalValue").gameObject.GetComponent<UILabel>());
		
		labels.Add(LabelEnum.RANGE, tra.FindChild("LabelRange").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.RANGE_VALUE, tra.FindChild("LabelRangeValue").gameObject.GetComponent<UILabel>());
		
		labels.Add(LabelEnum.SKILL_NAME_1, tra.FindChild("LabelSkill1Name").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.SKILL_NAME_2, tra.FindChild("LabelSkill2Name").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.SKILL_NAME_3, tra.FindChild("LabelSkill3Name").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.SKILL_NAME_4, tra.FindChild("LabelSkill4Name").gameObject.GetComponent<UILabel>());
		
		// Each slot gets its sprite, its NGUIButtonEffect child, a false flag and its own click
		// handler; SetData relies on this 1 to 4 order.
		UI2DSprite object2DSp = null;
		
		object2DSp = upObject.transform.FindChild("SkillBg1Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(object2DSp);
		buttonSkillEffectList.Add(object2DSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(object2DSp.gameObject).onClick = OnTouchSkill1;
		
		object2DSp = upObject.transform.FindChild("SkillBg2Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(object2DSp);
		buttonSkillEffectList.Add(object2DSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(object2DSp.gameObject).onClick = OnTouchSkill2;
		
		object2DSp = upObject.transform.FindChild("SkillBg3Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(object2DSp);
		buttonSkillEffectList.Add(object2DSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(object2DSp.gameObject).onClick = OnTouchSkill3;
		
		object2DSp = upObject.transform.FindChild("SkillBg4Sp").gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add(object2DSp);
		buttonSkillEffectList.Add(object2DSp.transform.FindChild("NGUIButtonEffect").gameObject);
		buttonSkillFlg.Add(false);
		UIEventListener.Get(object2DSp.gameObject).onClick = OnTouchSkill4;
		
		backButton = view.transform.FindChild("ButtonBack").gameObject;
		UIEventListener.Get(backButton).onClick = OnButtonBack;
		
		getButton = view.transform.FindChild("ButtonGet").gameObject;
		UIEventListener.Get(getButton).onClick = OnButtonGet;
		
		// Entering START starts the 0.1 s timer that Update waits on before moving to WAIT.
		SetState(State.START);
	}
	
	//　更新
	//================================================
	//================================================
	private void Update() {
		if (state == State.START) {
			if (waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
			return;
		} else if (state == State.WAIT) {
			// Polls the bundle manager each frame; once loadAssetBundleFlg turns true this
			// condition fails, so the build below runs once. It relies on SetData having set
			// mstWeaponData and unitData.
			if (unitObjRoot != null && ! loadAssetBundleFlg) {
				loadAssetBundleFlg = AssetBundleManager.instance.loadEndFlg;
				
				if (loadAssetBundleFlg) {
					// The icon is assigned only here, after the bundles load, so it stays empty
					// when no preview unit is loaded.
					iconSp.sprite2D	= WeaponMasterData.GetIconSprite(mstWeaponData.weaponType, mstWeaponData.imageId);
					
					Vector3 objPos = UNIT_ANIME_POS;
					// Index 1 of the returned array is added to the base y; for example, an offset
					// of 20 gives y = 235.
					objPos.y += BattleTokenData.getUnitPosition(unitData.classId, 0)[1];
					
					animeUnit			= BattleUnitObject.CreateObjectAttack(unitObjRoot, BattleUnitObject.ATTRIBUTE_ALLY,
					                                                       unitData.classId, unitData.charaId,
					                                                       objPos.x, objPos.y,
					                                                       mstWeaponData.weaponType);
					
					animeUnit.setWeapon(mstWeaponData.weaponType, mstWeaponData.imageId);
					animeUnit.setState(0, true);
					
					// Removes the loading indicator once the preview unit exists.
					if (loadObj != null) {
						Destroy(loadObj.gameObject);
						loadObj = null;
					}
				}
			}
		} else if (state == State.END) {
			// The window is not destroyed here; reaching NONE only lets isFinish return true.
			if (waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}
	
	//================================================
	private void SetState(State nextState)
	{
		// Order is FinishState on the old state (given the next one), then the assignment, then
		// StartState on the new state.
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	//================================================
	private void FinishState(State nextState)
	{
		if (state == State.START)
		{
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END)
		{
		}
	}
	
	//================================================
	private void StartState()
	{
		if (state == State.START)
		{
			// A short delay before WAIT, so the bundle polling starts a few frames after opening.
			waitTime = WaitTimeObject.startTime(0.1f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END) {
			waitTime = WaitTimeObject.startTime(0.1f);
		}
	}
	
	/** スキル詳細の表示 */
	private void OpenSkillDetailWindow(int skillId)
	{
		// Hides this window while the skill window is shown; the onFinish handler reactivates it,
		// which also resumes Update.
		SkillDetailWindow window = SkillDetailWindow.CreateObject(true);
		window.SetData(SkillMasterData.Get(skillId), -1);
		window.SetStart();
		window.onFinish += () => {
			gameObject.SetActive(true);
		};
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// True when any of the class's three equip weapon types matches the weapon's type.
	/// </summary>
	private bool CheckUnitWeaponType(UnitMasterData.Data mstUnit, WeaponMasterData.Data weapon) {
		ClassMasterData.Data mstClass = ClassMasterData.Get(mstUnit.classId);
		return (mstClass.equipWeaponType_1 == weapon.weaponType
		        || mstClass.equipWeaponType_2 == weapon.weaponType
		        || mstClass.equipWeaponType_3 == weapon.weaponType);
	}
	
	/** データをセットする(マスター武器] */
	public void SetData(int weaponId) {
		// Looks up the master record by id and passes it to the main overload.
		SetData(WeaponMasterData.Get(weaponId));
	}
	
	/** データをセットする(倉庫武器] */
	public void SetData(ItemHuntMasterData.HuntData huntData) {
		// Only item type 1 is shown, the same type passed to the bundle file lookup below; other
		// types return and leave the window unchanged.
		if (huntData.itemType != 1) return;
		
		WeaponMasterData.Data mstData = WeaponMasterData.Get(huntData.itemId);
		SetData(mstData);
	}
	
	/// <summary>
	/// Needs Init to have run first, because the labels and skill lists are empty until then.
	/// </summary>
	public void SetData(WeaponMasterData.Data mstData) {
		mstWeaponData			= mstData;
		
		// Cleared so a previous weapon's icon is not shown while the new bundles load.
		iconSp.sprite2D			= null;
		scaleUpBgSp.sprite2D	= WeaponMasterData.GetIconBgSprite(mstData);
		
		// 情報の登録
		labels[LabelEnum.NAME].text					= mstData.name;
		labels[LabelEnum.DETAIL].text				= mstData.info;
		labels[LabelEnum.TYPE].text					= DefineData.WEAPN_TYPE_NAMES[mstData.weaponType];
		
		labels[LabelEnum.RARE_VALUE].text			= ItemMasterData.getSkillString(mstData);
		labels[LabelEnum.LV_LIMIT_VALUE].text		= WeaponMasterData.getWeaponLevel(mstData.equipLv);
		
		// -1 is shown as ∞; otherwise the maximum is shown twice, for example 30 gives "30/30".
		if (mstData.maxUseCounter == -1) {
			labels[LabelEnum.USE_CNT_VALUE].text	= "∞";
		} else {
			labels[LabelEnum.USE_CNT_VALUE].text	= mstData.maxUseCounter.ToString() + "/" + mstData.maxUseCounter.ToString();
		}
		
		// The caption reads heal for heal-effect weapons and attack for all others.
		if (mstData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
			labels[LabelEnum.ATK].text = "回復";
		} else {
			labels[LabelEnum.ATK].text = "攻撃";
		}
		
		labels[LabelEnum.ATK_VALUE].text = mstData.attack.ToString();
		labels[LabelEnum.HIT_VALUE].text = mstData.hitAttack.ToString();
		labels[LabelEnum.CRITICAL_VALUE].text = mstData.spHit.ToString();
		// Equal bounds show one number, for example 2 gives "2"; otherwise 1 and 3 give "1～3".
		labels[LabelEnum.RANGE_VALUE].text = mstData.rangeMin == mstData.rangeMax
			? mstData.rangeMin.ToString() : mstData.rangeMin + "～" + mstData.rangeMax;

		// A slot with id zero or below gets a disabled collider and an empty name, so its
		// OnTouchSkill handler cannot fire.
		buttonSkillFlg[0] = mstData.skillId_1 > 0;
		buttonSkillList[0].gameObject.collider.enabled = buttonSkillFlg[0];
		
		if (mstData.skillId_1 > 0) {
			SkillMasterData.Data SkillMstData = SkillMasterData.Get(mstData.skillId_1);
			labels[LabelEnum.SKILL_NAME_1].text = SkillMstData.name;
		} else {
			labels[LabelEnum.SKILL_NAME_1].text = string.Empty;
		}
		
		buttonSkillFlg[1] = mstData.skillId_2 > 0;
		buttonSkillList[1].gameObject.collider.enabled = buttonSkillFlg[1];
		
		if (mstData.skillId_2 > 0) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_2);
			labels[LabelEnum.SKILL_NAME_2].text = skillMstData.name;
		} else {
			labels[LabelEnum.SKILL_NAME_2].text = string.Empty;
		}
		
		buttonSkillFlg[2] = mstData.skillId_3 > 0;
		buttonSkillList[2].gameObject.collider.enabled = buttonSkillFlg[2];
		
		if (mstData.skillId_3 > 0) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_3);
			labels[LabelEnum.SKILL_NAME_3].text = skillMstData.name;
		} else {
			labels[LabelEnum.SKILL_NAME_3].text = string.Empty;
		}
		
		buttonSkillFlg[3] = mstData.skillId_4 > 0;
		buttonSkillList[3].gameObject.collider.enabled = buttonSkillFlg[3];
		
		if (mstData.skillId_4 > 0) {
			SkillMasterData.Data skillMstData = SkillMasterData.Get(mstData.skillId_4);
			labels[LabelEnum.SKILL_NAME_4].text = skillMstData.name;
		} else {
			labels[LabelEnum.SKILL_NAME_4].text = string.Empty;
		}
		
		// キャラアニメ用ロード
		loadAssetBundleFlg = false;
		// The preview setup runs only when CreateObject received a unit root.
		if (unitObjRoot != null) {
			bool classOk = false;
			List<UnitMasterData.Data> unitList = UnitMasterData.GetDataList();
			// Takes the first unit, in master list order, whose class can equip this weapon;
			// Update later uses unitData to build the animated unit.
			foreach (UnitMasterData.Data mstUnit in unitList) {
				// 武器タイプが何かしら一致していればOK
				if (CheckUnitWeaponType(mstUnit, mstData)) {
					unitData = mstUnit;
					classOk = true;
					break;
				}
			}
			
			if (classOk) {
				loadObj = Loading.CreateObject(gameObject);
				
				List<string> loadFileList = new List<string>();
				
				// Pads the class id to four digits, for example 12 becomes "0012".
				string classIdString	= string.Format("{0:D4}", unitData.classId);
				string unitSpriteFile	= "Sprites/BattleUnit/BattleUnit_" + classIdString;
				// The Contains checks keep each file in the load list once.
				if (! loadFileList.Contains(unitSpriteFile)) loadFileList.Add(unitSpriteFile);
				
				int prefabId	= ClassChangeMasterData.Instance.GetClassPrefab(unitData.classId);
				string loadFileName		= "Prefabs/BattleUnit/battleUnit_"
					+ string.Format("{0:D4}", prefabId) + ".prefab";
				if (! loadFileList.Contains(loadFileName)) loadFileList.Add(loadFileName);
				
				if (prefabId == 1050) {
					// 歌姫装甲の共通マテリアル用にそちらも読んでおきます
					string prefabPathFriend		= "Prefabs/BattleUnit/battleUnit_"
						+ string.Format("{0:D4}", 1040) + ".prefab";
					
					if (! loadFileList.Contains(prefabPathFriend)) loadFileList.Add(prefabPathFriend);
				}
				
				int iconId				= mstData.id;
				string fileName			= AssetBundleManager.instance.GetAssetBundleFileNameFromItemType(1, iconId);
				if (! loadFileList.Contains(fileName)) loadFileList.Add(fileName);
				
				string bgSpName = WeaponData.getLoadAssetBundleFileName(mstData.weaponType, mstData.imageId);
				// A null name from the lookup is left out of the list.
				if (bgSpName != null && ! loadFileList.Contains(bgSpName)) loadFileList.Add(bgSpName);
				
				// The coroutine runs on this component; Update's WAIT branch watches loadEndFlg to
				// learn when it is done.
				StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(loadFileList, 1));
			} else {
				// With no fitting unit, clearing the root stops Update from building a unit; it
				// also skips the preview on any later SetData for this window.
				loadObj = null;
				unitObjRoot = null;
				
			}
		}
	}
	
	/// <summary>
	/// True only after END's timer has run out.
	/// </summary>
	public bool isFinish() {
		return state == State.NONE;
	}
	
	/** 破棄 */
	public void DestoryObject() {
		Destroy(gameObject);
		
		if (animeUnit != null) {
			Destroy(animeUnit.gameObject);
			animeUnit = null;
		}
	}
	
	//================================================
	// 生成してゲームシーンに登録します。
	//================================================
	public static DebugWeaponInfoWindow CreateObject(GameObject unitObjRoot = null) {
		// 作成
		GameObject parent		= GlobalData.Get().uiPanel.gameObject;
		string prefabPath		= "Prefabs/SceneDebug/DebugWeaponInfoWindow";
		GameObject resObj		= (GameObject) Instantiate(Resources.Load(prefabPath), new Vector3(0.0f, 0.0f, -1.0f), parent.transform.localRotation);
		
		// 親のオブジェクトをセットしたら、即ローカルの数値を更新しましょう
		Vector3 pos				= resObj.transform.localPosition;
		Quaternion rot			= resObj.transform.localRotation;
		Vector3 scale			= resObj.transform.localScale;
		
		// 親の情報を入れます
		resObj.transform.parent	= parent.transform;
		
		// ローカルの情報入れます
		resObj.transform.localPosition	= pos;
		resObj.transform.localRotation	= rot;
		resObj.transform.localScale		= scale;
		
		// ウィンドウのスクリプトを登録しているオブジェクトを取得
		DebugWeaponInfoWindow window = resObj.GetComponent<DebugWeaponInfoWindow>();
		window.Init(unitObjRoot);
		
		return window;
	}

	// イベントハンドラ定義エリア -------------------------------------------
	//================================================
	// 一個、戻るボタンを押したら
	//================================================
	private void OnButtonBack(GameObject go)
	{
		// Back records false before closing.
		getFlg = false;
		
		SetState(State.END);
	}
	
	//================================================
	// 一個、獲得するボタンを押したら
	//================================================
	private void OnButtonGet(GameObject go)
	{
		// Get records true before closing.
		getFlg = true;
		
		SetState(State.END);
	}
	
	/// <summary>
	/// Each handler opens the detail window for its slot's skill id from the weapon currently
	/// shown.
	/// </summary>
	private void OnTouchSkill1(GameObject go)
	{
		OpenSkillDetailWindow(mstWeaponData.skillId_1);
	}
	private void OnTouchSkill2(GameObject go)
	{
		OpenSkillDetailWindow(mstWeaponData.skillId_2);
	}
	private void OnTouchSkill3(GameObject go)
	{
		OpenSkillDetailWindow(mstWeaponData.skillId_3);
	}
	private void OnTouchSkill4(GameObject go)
	{
		OpenSkillDetailWindow(mstWeaponData.skillId_4);
	}
}

/*
 * Runs the temple scene as a per-frame state machine. Start sets up the shared windows and the
 * global UI and sound references, then two timed intro states lead into a main menu whose buttons
 * open item conversion, evolution, class change or the way back to quest select. Every transition
 * goes through SetState: FinishState first tears down the current state's UI, while it can still
 * see both the old state and the target, and then StartState builds the new one. Update only polls
 * for whatever condition ends the current state. Class change and evolution follow the same path:
 * pick a unit, queue every sprite, prefab and weapon bundle the result window needs, wait for the
 * asset bundle manager's completion flag, then pass the unit and its weapon sprite data to the
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneClassChangeManager : MonoBehaviour
{
	/// <summary>
	/// A weapon type paired with a sprite id. The pair is passed both to
	/// WeaponData.getLoadAssetBundleFileName, to name the bundle to load, and to the class change
	/// and evolution windows' SetWeapon.
	/// </summary>
	public class WeaponSpriteData
	{
		public int type;
		public string spriteId;
	}
	/// <summary>
	/// Scene phases. Update, FinishState and StartState each branch on the current value, so a new
	/// phase needs a branch in all three wherever it has work to do.
	/// </summary>
	private enum State
	{
		NON = 0,
		START_WAIT,
		START,
		MAIN_MENU,
		CLASS_CHANGE_SELECT,
		CLASS_CHANGE_LOAD,
		CLASS_CHANGE_CLASS_SELECT,
		EVOLUTION_SELECT,
		EVOLUTION_LOAD,
		EVOLUTION_CLASS_SELECT,
		MONSTER_CHANGE_ITEM,
		JEM_SELECT,
		HOME_BACK_SELECT
	}


	private const string TITLE_MAIN_MENU = "神殿";
	private const string TITLE_CALSS_CANGE_MENU = "クラスチェンジ";
	private const string TITLE_EVOLUTION_MENU = "進化";	
	private const string TITLE_CHANGE_ITEM_MENU = "アイテム化";
	/// <summary>
	/// Hint texts for the three main menu buttons, indexed by openCount in build order: item
	/// conversion at 0, evolution at 1 and class change at 2. The order must match the button
	/// creation order in StartState.
	/// </summary>
	private static readonly string[] BUTTON_INFO_MSG =
		{"使わないベスティアをアイテム化\nするのも一つの選択です！", "ベスティアも進化させることで\nもっと強く優秀になりますよ！",
		 "さらなる高みをお望みなら、\nクラスチェンジするべきです！"};
	
	private const int TITLE_MAIN_MENU_SIZE = 32;
	private const string TITLE_CLASS_CHANGE = "クラスチェンジさせたいユニットを選んで下さい";	
	private const int TITLE_CLASS_CHANGE_SIZE = 22;
	private const string TITLE_CLASS_CHANGE_CLASS = "クラスチェンジさせたいクラスを選んで下さい";
	private const int TITLE_CLASS_CHANGE_CLASS_SIZE = 22;

	private const string MAIN_MENU_CHAR_NAME= "セドリック";
	private const string MAIN_MENU_CHAR_MESSAGE = "星々は常に貴方の姿を見ておられます。\nくれぐれも道を違えませぬように…";
	
	public GameObject root;
	public UIPanel uiRoot;
	
	public AllCassChangeBase allClassChangeBase;
	public UserStatusWindow2 userStatusWindow2;
	public UnitNumberWindow unitNumberWindow;
	
	// クラスチェンジ用
	private UnitObject selectUnit;
	/// <summary>
	/// Weapon sprite for the unit's current class. StartState replaces it in each LOAD state, and
	/// Update passes it to the window once loading ends.
	/// </summary>
	private WeaponSpriteData oldClassWeapon;
	/// <summary>
	/// Holds two preallocated entries, created in Start. The LOAD states overwrite them in place by
	/// the index of each higher class or evolution target, and Update always reads entries 0 and 1.
	/// </summary>
	private List<WeaponSpriteData> newClassWeapon;
	
	public ClassChangeWindow2 classChangeWindow;
	public EvolutionWindow2 evolutionWindow;

	public MonsterChangeItemWindow2 monsterChangeItemWindow;

	//ボタン小画面関連
	public List<SpriteRenderer> buttonsBg;
	/// <summary>
	/// Hint labels created when each background fade finishes. Leaving MAIN_MENU destroys them and
	/// clears this list.
	/// </summary>
	List<NGUILabel> subTitleTextList = new List<NGUILabel>(); 
	List<NGUILabel> textList = new List<NGUILabel>();

	/// <summary>
	/// Buttons of the current menu state. Leaving MAIN_MENU or either unit selection cancels and
	/// clears them.
	/// </summary>
	List<CommonButton> buttonList = new List<CommonButton>();
	
	private State state = State.NON;
	
	/// <summary>
	/// Timer polled by the START_WAIT, START and HOME_BACK_SELECT states. StartState replaces it on
	/// entering each of those states.
	/// </summary>
	private WaitTimeObject waitTime = null;

	/// <summary>
	/// Created fresh every time a unit selection state starts, and closed when that state ends.
	/// Update polls it for the chosen unit.
	/// </summary>
	private UnitSelectManager unitSelectManager = null;
	
	private MessageObject message;
	private NGUILabel charNameText;
	/// <summary>
	/// Loading indicator shown while a LOAD state waits for asset bundles. Update destroys it once
	/// loading ends.
	/// </summary>
	private Loading loadingObject;
	
	// 最初に一回実行される
	void Start () {
		
		// Publishes the scene's UI root and sound manager through GlobalData, so later code here
		// (the loading indicator, the hint labels, the sound guards in the button handlers) can
		// reach them.
		GlobalData.Get().uiPanel = uiRoot;
		GlobalData.Get().soundManager = SoundManager.Get();

		GlobalData.Get().soundManager.playBgm(SoundManager.BGM_TEMPLE, false);
		
		allClassChangeBase.Init();
		
		classChangeWindow.Init();
		evolutionWindow.Init();
		monsterChangeItemWindow.Init();
		
		unitNumberWindow.open();
		
		// Item conversion reports completion through this callback, which refreshes the unit
		// number window's text.
		monsterChangeItemWindow.onFinishItem = onFinishItem;

		// 最初に解放されるメニュー
		if(GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_CLASS_CHANGE) == 0)
		{
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_CLASS_CHANGE, 1);
		}
		
		// The new-class weapon list gets exactly two slots, matching the three weapon pairs that
		// SetWeapon receives, the old one plus two new ones.
		oldClassWeapon = new WeaponSpriteData();
		newClassWeapon = new List<WeaponSpriteData>();
		newClassWeapon.Add(new WeaponSpriteData());
		newClassWeapon.Add(new WeaponSpriteData());
		
		// Called last so that START_WAIT's timer exists before the first Update; Unity runs Start
		// before the first Update, so waitTime is never null there.
		SetState(State.START_WAIT);
	}
	
	// 毎フレーム呼ばれる
	void Update () {
				
		// 演出で使用する値を調整できるようにステートを分けておく
		if(state == State.START_WAIT)
		{
			// 一定時間待つ
			if(waitTime.checkWaitTime() == true)
			{
				// Together the intro states wait 0.3 s and then 0.2 s before the main menu
				// appears.
				SetState(State.START);
			}	
		}
		else if(state == State.START)
		{
			if(waitTime.checkWaitTime() == true)
			{
				SetState(State.MAIN_MENU);
			}
		}
		else if(state == State.MAIN_MENU)
		{
			// ボタン選択待ち
		}
		else if(state == State.CLASS_CHANGE_SELECT)
		{
			// ユニット選択完了
			if(unitSelectManager.getSelectUnit() != null)
			{
				// The manager returns null until the player picks a unit, so this state simply
				// polls every frame.
				selectUnit = unitSelectManager.getSelectUnit();
				SetState(State.CLASS_CHANGE_LOAD);				
			}
		}
		else if(state == State.CLASS_CHANGE_LOAD)
		{
			// 武器画像読み込み完了
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				// The window setup below runs once the manager's loadEndFlg is true, meaning the
				// bundles queued in StartState have loaded.
				if(loadingObject != null)
				{
					Destroy(loadingObject.gameObject);
					loadingObject = null;
				}
				
				UnitData unitData = selectUnit.getUnitData();
				classChangeWindow.SetSelectUnitData(unitData);
				// Passes the old class weapon first, then the two new-class slots in the order of
				// the high class list.
				classChangeWindow.SetWeapon(oldClassWeapon.type, oldClassWeapon.spriteId,
				                            newClassWeapon[0].type, newClassWeapon[0].spriteId,
				                            newClassWeapon[1].type, newClassWeapon[1].spriteId);
			
				SetState(State.CLASS_CHANGE_CLASS_SELECT);
			}
		}
		else if(state == State.CLASS_CHANGE_CLASS_SELECT)
		{
			// 戻る
			if(classChangeWindow.isFinish() == true)
			{
				// 最初に戻る
				SetState(State.CLASS_CHANGE_SELECT);
			}
		}
		else if(state == State.EVOLUTION_SELECT)
		{
			// ユニット選択完了
			if(unitSelectManager.getSelectUnit() != null)
			{
				selectUnit = unitSelectManager.getSelectUnit();
				SetState(State.EVOLUTION_LOAD);				
			}
		}
		else if(state == State.EVOLUTION_LOAD)
		{
			// 武器画像読み込み完了
			if(AssetBundleManager.instance.loadEndFlg == true)
			{
				if(loadingObject != null)
				{
					Destroy(loadingObject.gameObject);
					loadingObject = null;
				}
				
				UnitData unitData = selectUnit.getUnitData();
				evolutionWindow.SetSelectUnitData(unitData);
				evolutionWindow.SetWeapon(oldClassWeapon.type, oldClassWeapon.spriteId,
				                          newClassWeapon[0].type, newClassWeapon[0].spriteId,
				                          newClassWeapon[1].type, newClassWeapon[1].spriteId);

				SetState(State.EVOLUTION_CLASS_SELECT);
			}
		}
		else if(state == State.EVOLUTION_CLASS_SELECT)
		{
			// 戻る
			if(evolutionWindow.isFinish() == true)
			{
				// 最初に戻る
				SetState(State.EVOLUTION_SELECT);
			}
		}
		else if(state == State.MONSTER_CHANGE_ITEM)
		{
			// Item conversion runs its own flow inside its window; this scene only waits for it to
			// report the end and then rebuilds the main menu.
			if(monsterChangeItemWindow.CheckFinished())
			{
				SetState(State.MAIN_MENU);
			}
		}
		else if(state == State.JEM_SELECT)
		{
			// ジムショップ待ち
		}
		else if(state == State.HOME_BACK_SELECT)
		{
			// 一定時間待つ
			if(waitTime.checkWaitTime() == true)
			{
				// Reached 0.3 s after the home-back button, leaving time for
				// allClassChangeBase.end(), which FinishState called on the way out of the main
				// menu.
				SceneTransition.LoadLevel("SceneQuestSelect");
			}	
		}
	}
	
	/// <summary>
	/// Order matters: FinishState runs while state still holds the old phase, so it knows what to
	/// tear down, and StartState runs after the assignment, so it builds the new phase.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	private void FinishState(State nextState)
	{
		if(state == State.START_WAIT)
		{
			// なし
		}
		else if(state == State.START)
		{
			// なし
		}
		else if(state == State.MAIN_MENU)
		{
			// Going home ends the base animation, while any other exit from the menu moves it
			// instead, so the base stays in place for the submenu.
			if(nextState == State.HOME_BACK_SELECT)
			{
				allClassChangeBase.end();
			}
			else
			{
				allClassChangeBase.move();
			}
			
			if(message != null)
			{
				message.setActive(false);
				message = null;
			}
			
			if (charNameText != null)
			{
				Destroy(charNameText.gameObject);
				charNameText = null;
			}
			
			// Cancels and drops every menu button, including the back button, so nothing from the
			// old menu can fire once the next state begins.
			for (int i = 0; i < buttonList.Count; i++)
			{
				buttonList[i].Cancel();
			}
			buttonList.Clear();

			foreach (SpriteRenderer buttonBg in buttonsBg)
				buttonBg.gameObject.SetActive(false);
			
			for (int i = 0; i < textList.Count; i++)
				Destroy(textList[i].gameObject);
			
			textList.Clear();
			
			// The unit count window shows only on the main menu; StartState turns it back on when
			// the menu is rebuilt.
			unitNumberWindow.setActive(false);
		}
		else if(state == State.CLASS_CHANGE_SELECT)
		{
			// ホームに戻るならユニット選択解除
			if(unitSelectManager != null)
			{
				// Closing the selector on every exit also covers the move to CLASS_CHANGE_LOAD;
				// the chosen unit was already copied into selectUnit.
				unitSelectManager.close();
			}
			
			for (int i = 0; i < buttonList.Count; i++)
			{
				buttonList[i].Cancel();
			}
			buttonList.Clear();
		}
		else if(state == State.CLASS_CHANGE_LOAD)
		{
			// なし
		}
		else if(state == State.CLASS_CHANGE_CLASS_SELECT)
		{
			// なし
		}
		else if(state == State.EVOLUTION_SELECT)
		{
			// ホームに戻るならユニット選択解除
			if(unitSelectManager != null)
			{
				unitSelectManager.close();
			}
			
			for (int i = 0; i < buttonList.Count; i++)
			{
				buttonList[i].Cancel();
			}
			buttonList.Clear();
		}
		else if(state == State.EVOLUTION_LOAD)
		{
			// なし
		}
		else if(state == State.EVOLUTION_CLASS_SELECT)
		{
			// なし
		}		
		else if(state == State.MONSTER_CHANGE_ITEM)
		{
			// なし
		}
		else if(state == State.JEM_SELECT)
		{
			// なし
		}
		else if(state == State.HOME_BACK_SELECT)
		{
			// なし
		}
	}
		
	private void StartState()
	{
		if(state == State.START_WAIT)
		{
			// The START_WAIT and START delays add up to 0.5 s before the menu opens.
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == State.START)
		{
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if(state == State.MAIN_MENU)
		{
			allClassChangeBase.open();

			message = message = MessageObject.CreateObject(uiRoot.gameObject, MAIN_MENU_CHAR_MESSAGE,
			                               						-30, -110);

			charNameText = NGUILabel.CreateObject(uiRoot.gameObject,
				MAIN_MENU_CHAR_NAME, 160, -10, 2);
			charNameText.setFontSize(26);
			charNameText.setFontColor(1);
			charNameText.setEffectOutline(Color.black);

			// The name label is made fully transparent right after styling, so the tween on the
			// next lines fades it in from zero alpha.
			charNameText.setFontColor(new Color(1.0f, 1.0f, 1.0f, 0));
			MyTween tween = MyTween.Add(charNameText.gameObject, 0.1f, 0.3f);
			tween.FadeUIWidget(1.0f);

			userStatusWindow2.SetTitle(TITLE_MAIN_MENU);

			foreach (SpriteRenderer buttonBg in buttonsBg)
				buttonBg.gameObject.SetActive(true);
			
			int openCount = 0;

			Vector3 pos = DefineData.MENU_BUTTON_BASE_POS_2;
			
			CommonButton button;
			// A local stagger delay for button open animations, separate from the waitTime timer
			// field. It grows by 0.1 per button, giving delays of 0, 0.1, 0.2 and 0.3.
			float waitTime = 0.0f;

			// MonsterChangeItem, 要解放
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.CHANGE_ITEM, pos.x, pos.y, true);
			button.Open(waitTime);
			buttonList.Add(button);

			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.MONSTER_CHANGE_ITEM))
			{
				// アイテム化ボタン
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonChangeItem;
				SetButtonOtherInfoAnimetion(openCount, BUTTON_INFO_MSG[openCount], pos);
			}
			else
			{
				button.SetColor(Color.gray);
				SetButtonOtherInfoAnimetion(openCount, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.MONSTER_CHANGE_ITEM), pos);
			}
			
			openCount++;
			// Each button sits one MENU_BUTTON_ADD_POSY step from the previous one, starting at
			// MENU_BUTTON_BASE_POS_2. The same pos also places that button's hint background.
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitTime += 0.1f;
			
			// Evolution
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.EVOLUTION, pos.x, pos.y, true);
			button.Open(waitTime);
			buttonList.Add(button);

			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.CLASS_CHANGE_EVOLUTION))
			{
				// 進化ボタン
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonEvolution;
				SetButtonOtherInfoAnimetion(openCount, BUTTON_INFO_MSG[openCount], pos);
			}
			else
			{
				button.SetColor(Color.gray);
				SetButtonOtherInfoAnimetion(openCount, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.CLASS_CHANGE_EVOLUTION), pos);
			}
			
			openCount++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitTime += 0.1f;

			// クラスチェンジ
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.CLASS_CHANGE, pos.x, pos.y, true);
			button.Open(waitTime);
			buttonList.Add(button);

			if(MenuUnlockMasterData.Get.CheckUnlock(MenuUnlockMasterData.MenuType.CLASS_CHANGE_HIGHT_CLASS))
			{
				// クラスチェンジボタン
				MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonClassChange;
				SetButtonOtherInfoAnimetion(openCount, BUTTON_INFO_MSG[openCount], pos);
			}
			else
			{
				button.SetColor(Color.gray);
				SetButtonOtherInfoAnimetion(openCount, MenuUnlockMasterData.Get.GetLockMessage(MenuUnlockMasterData.MenuType.CLASS_CHANGE_HIGHT_CLASS), pos);
			}
			
			openCount++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			waitTime += 0.1f;
			
			// 戻るボタン
			button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonHomeBack;				
			button.Open(waitTime);
			buttonList.Add(button);
			waitTime += 0.1f;

			unitNumberWindow.setActive(true);
		}
		else if(state == State.CLASS_CHANGE_SELECT)
		{
			userStatusWindow2.SetTitle(TITLE_CALSS_CANGE_MENU);
			
			// ユニットを選ぶ
			List<UnitData> allUnit = UserLegionData.Get().getUnitList();
			// Class change lists only units for which CheckHuntingUnit() is false; the evolution
			// branch lists the opposite set.
			List<UnitData> huntingUnitList = new List<UnitData>();
			foreach(UnitData unit in allUnit)
			{
				if(unit.CheckHuntingUnit() == false)
				{
					huntingUnitList.Add(unit);
				}
			}
			unitSelectManager = UnitSelectManager.CreateObject(root, 0, 0, huntingUnitList, false, false, 4/*クラスチェンジで使用中は強化できない*/);
			

			//キャンセールボタンがないため仮で戻るボタンを表示
			float waitTime = 0.0f;
			CommonButton button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, 
			                                                DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
			button.Open(waitTime);
			buttonList.Add(button);
			waitTime += 0.1f;
		}
		else if(state == State.CLASS_CHANGE_LOAD)
		{
			// 全ての画像を事前ロードしておく必要がある
			UnitData unitData = selectUnit.getUnitData();
			// Every asset the class change window can show is queued up front: the current class's
			// map and battle sprites, its battle prefab and its weapon bundle, then the same for
			// each higher class.
			List<string> loadAssetBundleFileNameList = new List<string>();
			
			int oldPrefab = ClassChangeMasterData.Instance.GetClassPrefab(unitData.classId.Value);
			// IDs are zero-padded to four digits; for example, class 12 becomes "0012" and gives
			// "Sprites/MapUnit/MapUnit_0012".
			string oldPrefabId = string.Format("{0:D4}", oldPrefab);
			string oldClassId = string.Format("{0:D4}", unitData.classId.Value);
			string oldMapUnitSpriteName = "Sprites/MapUnit/MapUnit_" + oldClassId;
			string oldBattleUnitSpriteName = "Sprites/BattleUnit/BattleUnit_" + oldClassId;
			string oldBattleUnitPrefabName = "Prefabs/BattleUnit/battleUnit_" + oldPrefabId + ".prefab";
			loadAssetBundleFileNameList.Add(oldMapUnitSpriteName);
			loadAssetBundleFileNameList.Add(oldBattleUnitSpriteName);
			loadAssetBundleFileNameList.Add(oldBattleUnitPrefabName);
			
			oldClassWeapon = getWeaponSpriteData(unitData, unitData.classId.Value);
			string loadString = WeaponData.getLoadAssetBundleFileName(oldClassWeapon.type, oldClassWeapon.spriteId);
			loadAssetBundleFileNameList.Add(loadString);
			
			List<ClassChangeMasterData.Data> highClassList = ClassChangeMasterData.Instance.GetHighClassList(unitData.classId.Value);
			for(int i = 0; i < highClassList.Count; i++)
			{
				string newClassId = string.Format("{0:D4}", highClassList[i].highClassId);
				string newMapUnitSpriteName = "Sprites/MapUnit/MapUnit_" + newClassId;
				string newBattleUnitSpriteName = "Sprites/BattleUnit/BattleUnit_" + newClassId;
				loadAssetBundleFileNameList.Add(newMapUnitSpriteName);
				loadAssetBundleFileNameList.Add(newBattleUnitSpriteName);
				
				// prefabが別IDの可能性がある
				int newPrefab = ClassChangeMasterData.Instance.GetClassPrefab(highClassList[i].highClassId);
				// When a higher class shares the current class's prefab, it is already queued, so
				// only a differing prefab adds map and battle prefab entries.
				if(oldPrefab != newPrefab)
				{
					string newPrefabId = string.Format("{0:D4}", newPrefab);
					string newMapUnitPrefabName = "Prefabs/MapUnit/mapUnit_" + newPrefabId + ".prefab";
					string newBattleUnitPrefabName = "Prefabs/BattleUnit/battleUnit_" + newPrefabId + ".prefab";
					loadAssetBundleFileNameList.Add(newMapUnitPrefabName);
					loadAssetBundleFileNameList.Add(newBattleUnitPrefabName);
				}
				
				// The weapon shown for each higher class comes from the unit's current equipment,
				// checked against that higher class's limits.
				WeaponSpriteData wsprite = getWeaponSpriteData(unitData, highClassList[i].highClassId);
				loadString = WeaponData.getLoadAssetBundleFileName(wsprite.type, wsprite.spriteId);
				loadAssetBundleFileNameList.Add(loadString);
				newClassWeapon[i].type = wsprite.type;
				newClassWeapon[i].spriteId = wsprite.spriteId;
			}
			
			// The load runs as a coroutine. Update watches loadEndFlg to leave this state, and the
			// loading indicator stays on screen until then.
			StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(loadAssetBundleFileNameList, 1));
			
			loadingObject = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
		}
		else if(state == State.CLASS_CHANGE_CLASS_SELECT)
		{
			classChangeWindow.Open();
		}
		else if(state == State.EVOLUTION_SELECT)
		{
			userStatusWindow2.SetTitle(TITLE_EVOLUTION_MENU);
			
			// ユニットを選ぶ
			List<UnitData> allUnit = UserLegionData.Get().getUnitList();
			List<UnitData> huntingUnitList = new List<UnitData>();
			foreach(UnitData unit in allUnit)
			{
				// Evolution lists only units for which CheckHuntingUnit() is true.
				if(unit.CheckHuntingUnit() == true)
				{
					huntingUnitList.Add(unit);
				}
			}
			unitSelectManager = UnitSelectManager.CreateObject(root, 0, 0, huntingUnitList, false, false, 5/*進化で使用中は強化できない*/);
			
			
			//キャンセールボタンがないため仮で戻るボタンを表示
			float waitTime = 0.0f;
			CommonButton button = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK, 
			                                                DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
			MyEventListener.Get(button.buttonSp.gameObject).onUp = OnButtonBack;
			button.Open(waitTime);
			buttonList.Add(button);
			waitTime += 0.1f;
		}
		else if(state == State.EVOLUTION_LOAD)
		{
			// 全ての画像を事前ロードしておく必要がある
			UnitData unitData = selectUnit.getUnitData();
			List<string> loadAssetBundleFileNameList = new List<string>();

			int oldPrefab = ClassChangeMasterData.Instance.GetClassPrefab(unitData.classId.Value);
			string oldPrefabId = string.Format("{0:D4}", oldPrefab);
			string oldClassId = string.Format("{0:D4}", unitData.classId.Value);
			string oldMapUnitSpriteName = "Sprites/MapUnit/MapUnit_" + oldClassId;
			string oldBattleUnitSpriteName = "Sprites/BattleUnit/BattleUnit_" + oldClassId;
			string oldBattleUnitPrefabName = "Prefabs/BattleUnit/battleUnit_" + oldPrefabId + ".prefab";
			loadAssetBundleFileNameList.Add(oldMapUnitSpriteName);
			loadAssetBundleFileNameList.Add(oldBattleUnitSpriteName);
			loadAssetBundleFileNameList.Add(oldBattleUnitPrefabName);
			
			{
				oldClassWeapon = getWeaponSpriteData(unitData, unitData.classId.Value);
				string loadString = WeaponData.getLoadAssetBundleFileName(oldClassWeapon.type, oldClassWeapon.spriteId);
				loadAssetBundleFileNameList.Add(loadString);
			}
			
			// Evolution targets come from the unit id rather than the class. Each target's class
			// gives the sprite, prefab and weapon names, the same way as in class change.
			List<EvolutionMasterData.Data> evolutionList = EvolutionMasterData.Instance.GetEvolutionUnitList(unitData.unitId.Value);
			for(int i = 0; i < evolutionList.Count; i++)
			{
				UnitMasterData.Data evolutuonUnitData = UnitMasterData.Get(evolutionList[i].evolUnitId);
				string newClassId = string.Format("{0:D4}", evolutuonUnitData.classId);
				string newMapUnitSpriteName = "Sprites/MapUnit/MapUnit_" + newClassId;
				string newBattleUnitSpriteName = "Sprites/BattleUnit/BattleUnit_" + newClassId;
				loadAssetBundleFileNameList.Add(newMapUnitSpriteName);
				loadAssetBundleFileNameList.Add(newBattleUnitSpriteName);

				// prefabが別IDの可能性がある
				int newPrefab = ClassChangeMasterData.Instance.GetClassPrefab(evolutuonUnitData.classId);
				if(oldPrefab != newPrefab)
				{
					string newPrefabId = string.Format("{0:D4}", newPrefab);
					string newMapUnitPrefabName = "Prefabs/MapUnit/mapUnit_" + newPrefabId + ".prefab";
					string newBattleUnitPrefabName = "Prefabs/BattleUnit/battleUnit_" + newPrefabId + ".prefab";
					loadAssetBundleFileNameList.Add(newMapUnitPrefabName);
					loadAssetBundleFileNameList.Add(newBattleUnitPrefabName);
				}
				
				// Evolution also needs each target's character art and icon bundle. For example,
				// charaId 5 gives "Sprites/advChara/advChara_0005.png".
				string newCharaSprite = "Sprites/advChara/advChara_" + string.Format("{0:D4}", evolutuonUnitData.charaId) + ".png";
				string newCharaBundle = UnitMasterData.GetCharaIconAssetBundleFileName(evolutuonUnitData.charaId);
				loadAssetBundleFileNameList.Add(newCharaSprite);
				loadAssetBundleFileNameList.Add(newCharaBundle);

				// The weapon preview uses the current unit's equipment with the evolved unit's
				// class.
				WeaponSpriteData wsprite = getWeaponSpriteData(unitData, evolutuonUnitData.classId);
				string loadString = WeaponData.getLoadAssetBundleFileName(wsprite.type, wsprite.spriteId);
				loadAssetBundleFileNameList.Add(loadString);
				newClassWeapon[i].type = wsprite.type;
				newClassWeapon[i].spriteId = wsprite.spriteId;
			}
			
			StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFileList(loadAssetBundleFileNameList, 1));
			
			loadingObject = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
		}
		else if(state == State.EVOLUTION_CLASS_SELECT)
		{
			evolutionWindow.Open();
		}
		else if(state == State.MONSTER_CHANGE_ITEM)
		{
			userStatusWindow2.SetTitle(TITLE_CHANGE_ITEM_MENU);
			// From here the item conversion window drives itself until CheckFinished() turns true
			// in Update.
			monsterChangeItemWindow.SetStateStart();
		}
		else if(state == State.JEM_SELECT)
		{
			// クラスチェンジ時に画面遷移
		}
		else if(state == State.HOME_BACK_SELECT)
		{
			// Gives the closing menu 0.3 s before Update loads the quest select scene.
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}
	
	/// <summary>
	/// Places the hint background at x = -32 on the button's row, starting fully transparent and
	/// fading to 200/255 alpha. The tween is added with 0.4 and 0.2 + index*0.1, so the three rows
	/// get 0.2, 0.3 and 0.4 and appear in button order.
	/// </summary>
	private void SetButtonOtherInfoAnimetion(int index, string msg, Vector3 pos)
	{
		Vector3 bgPos = pos;
		bgPos.x = -32; 
		buttonsBg[index].color = new Color(1, 1, 1, 0);
		buttonsBg[index].transform.localPosition = bgPos;
		MyTween tween = MyTween.Add(buttonsBg[index].gameObject, 0.4f, 0.2f + index*0.1f);
		tween.Fade(200f / 255);
		// The hint label appears only after the fade ends. It sits 20 units above the background
		// at x = -4 and is added to textList so that leaving the menu destroys it.
		tween.OnFinish += () =>
		{
			NGUILabel text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg,
				-4, bgPos.y+20);
			text.setFontSize(20);
			text.setFontColor(1);
			textList.Add(text);
		};
		
	}

	/// <summary>
	/// Picks the weapon sprite a unit would show in a given class. The first equipped item of type
	/// 1 whose weapon passes checkClassWeaponLimit with a result of 0 wins; otherwise the result
	/// falls back to the class's first equip weapon type.
	/// </summary>
	private WeaponSpriteData getWeaponSpriteData(UnitData _unit, int _classId)
	{
		WeaponSpriteData spriteData = new WeaponSpriteData();
		ClassMasterData.Data classData = ClassMasterData.Get(_classId);

		// 装備武器が優先
		spriteData.type = 0;
		for(int k = 0; k < DefineData.ITEM_MAX_HAVE; k++)
		{
			if(_unit.equipItem[k].type == 1)
			{
				WeaponMasterData.Data weaponData = WeaponMasterData.Get(_unit.equipItem[k].id);
				if(_unit.checkClassWeaponLimit(weaponData, classData) == 0)
				{
					// 装備できるのでこれを使う
					spriteData.type = weaponData.weaponType;
					spriteData.spriteId = weaponData.imageId;
					break;
				}
			}
		}
		
		// A type of 0 serves as the "nothing matched" marker here. The fallback sprite id joins
		// the type with "_0001"; for example, type 3 gives "3_0001".
		if(spriteData.type == 0)
		{
			// なし
			spriteData.type = classData.equipWeaponType_1;
			spriteData.spriteId = string.Empty + spriteData.type + "_" + "0001";
		}

		return spriteData;
	}


	void OnButtonClassChange(GameObject _go)
	{
		// 決定音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		SetState(State.CLASS_CHANGE_SELECT);
	}
	
	void OnButtonEvolution(GameObject _go)
	{
		// 決定音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		SetState(State.EVOLUTION_SELECT);
	}
	
	void OnButtonChangeItem(GameObject _go)
	{
		// 決定音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		
		SetState(State.MONSTER_CHANGE_ITEM);
	}
	
	void OnButtonJemShop(GameObject _go)
	{
		// 決定音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);

		SetState(State.JEM_SELECT);
	}

	void OnButtonHomeBack(GameObject _go)
	{
		// キャンセル音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		
		SetState(State.HOME_BACK_SELECT);
	}

	void OnButtonBack(GameObject _go)
	{
		// キャンセル音
		if(GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		
		// Back returns one level: from either unit selection to the main menu, and from a class or
		// evolution window to its unit selection.
		if(state == State.CLASS_CHANGE_SELECT)
		{
			SetState(State.MAIN_MENU);
		}
		else if(state == State.CLASS_CHANGE_CLASS_SELECT)
		{
			// 最初に戻る
			SetState(State.CLASS_CHANGE_SELECT);
		}
		else if(state == State.EVOLUTION_SELECT)
		{
			SetState(State.MAIN_MENU);
		}
		else if(state == State.EVOLUTION_CLASS_SELECT)
		{
			// 最初に戻る
			SetState(State.EVOLUTION_SELECT);
		}
	}

	void onFinishItem()
	{
		// Called through monsterChangeItemWindow.onFinishItem, which is hooked up in Start, so the
		// unit count shown stays current after items are made.
		unitNumberWindow.createText();
	}
}

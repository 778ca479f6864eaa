using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The map battle of stage 001-1 (Resources/Data): an ally sorties at (0,5), orcs stand at (8,2) and (7,5).
public class BattleTests
{
	const int STATE_INPUT_UNIT = 13, STATE_COMMAND_ATTACK = 16, STATE_UNIT_WEAPON_SELECT = 33, STATE_BATTLE = 42, STATE_BATTLE_RESULT = 43, STATE_BATTLE_RESULT_EXP_LEARNING = 44;
	const int STATE_UNIT_COUNTER_SELECT = 34, STATE_BATTLE_RESULT_2 = 46;
	const int STATE_BATTLE_DEAD = 45, STATE_UNIT_ITEM_DROP = 58, STATE_BATTLE_KEGA = 48, STATE_GAMEOVER_WINDOW = 78, STATE_GAMEOVER_GIVEUP_DIALOG = 113;

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	static GameManager Game { get { return GlobalData.Get().gameManager; } }
	static int State { get { return (int)Field(Game, "state"); } }
	static MapChipObject Chip(int x, int y) { return ((List<List<MapChipObject>>)Field(Game, "map"))[x][y]; }

	// A request the way the game's screens send it.
	static void Connect(int api)
	{
		ConnectObject connect = ConnectObject.createObject(new GameObject("BattleTests"), api);
		connect.setdDrawLoadingFlag(false, false);
		GameHost.StepUntil(connect.checkFinish, 10, "api " + api);
		Assert.Equal(ConnectObject.RESULT_SUCCESS, connect.getConnectResult());
	}

	// What the title (a new player, the stage data download, the first unit) and the quest select (the stage start) do.
	static void StartStage()
	{
		GameHost.Load("SceneLogo");
		PlayerPrefs.DeleteAll();
		UserLegionData.Get().Init();
		ConnectObject.exec_check_word_name = "Hero";
		Connect(22);
		Connect(58);
		Connect(59);
		Connect(1);
		AssetBundleManager.instance.Download(new Dictionary<string, object> { { "Data", "1" } });
		GameHost.StepUntil(() => AssetBundleManager.instance.downloadEndFlg, 5, "the stage data download");
		AssetBundleManager.instance.StartCoroutine(AssetBundleManager.instance.AssetBundleLoadFile("Data", 0));
		Host.Step(2);
		if (UserLegionData.Get().LoadUnitData(true).Count == 0)
		{
			UserLegionData.Get().firstUnit();
			UserLegionData.Get().Save(false);
		}
		GlobalData.Get().interruptFlag = false;
		GlobalData.Get().selectQuestTypeId = 0;
		GlobalData.Get().selectChapterId = 1;
		GlobalData.Get().selectStageId = 1;
		Connect(4);
		GlobalData.Get().selectStageDataId = QuestMainMasterData.Get.GetSectionData(1).resName;
		GlobalData.Get().stageData = new StageData();
		GlobalData.Get().stageData.Load(GlobalData.Get().selectStageDataId);
		UnityEngine.Random.InitState(0);
		GameHost.Load("SceneBattleField");
		Host.Step(60);
		Host.Click("button_3");
		Host.Step(60);
		Host.Click("ButtonYes");
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 30, "the first player input");
	}

	// A tap on a map chip, as the host's click does it.
	static void Tap(int x, int y) { Press(Chip(x, y).gameObject); }

	static void Press(GameObject go)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Host.Step(1);
	}

	static void MoveAndWait(int x, int y)
	{
		Tap(x, y);
		GameHost.StepUntil(() => State == STATE_COMMAND_ATTACK, 10, "the move to " + x + "," + y);
		Host.Step(30);
		Host.Click("UiUnitCommandButton_2");
	}

	// The weapon window's first button confirms the attack or the counter; the battle plays to its result window.
	static void Fight(int choiceState)
	{
		GameHost.StepUntil(() => State == choiceState, 30, "the weapon choice");
		Host.Step(60);
		Host.Click("uiWeaponChangeWindow/UiUnitCommandButton(Clone)");
		GameHost.StepUntil(() => State == STATE_BATTLE, 10, "the battle");
		GameHost.StepUntil(() => State == STATE_BATTLE_RESULT, 20, "the battle's end");
		for (int i = 0; i < 10 && (State == STATE_BATTLE_RESULT || State == STATE_BATTLE_RESULT_EXP_LEARNING); i++)
		{
			Host.Step(300);
			Host.Click("uiBattleResultWindow/collider");
		}
		GameHost.StepUntil(() => State != STATE_BATTLE_RESULT && State != STATE_BATTLE_RESULT_EXP_LEARNING && State != STATE_BATTLE_RESULT_2, 10, "the end of the battle result");
	}

	// Turn 1: the ally walks to (5,5) and waits; the orc from (7,5) steps to (6,5) and attacks, the ally counters.
	static void FirstTurn()
	{
		StartStage();
		MoveAndWait(5, 5);
		Fight(STATE_UNIT_COUNTER_SELECT);
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 40, "the second turn");
	}

	[Fact]
	public void TheStageLoadsAndTheSortiedUnitGetsTheFirstTurn()
	{
		StartStage();
		UnitObject ally = Chip(0, 5).getUnitObject();
		Assert.NotNull(ally);
		Assert.Equal(UnitObject.ATTRIBUTE_ALLY, ally.attribute);
		Assert.Equal(UnitObject.ATTRIBUTE_ENEMY, Chip(8, 2).getUnitObject().attribute);
		Assert.Equal(UnitObject.ATTRIBUTE_ENEMY, Chip(7, 5).getUnitObject().attribute);
		Assert.Equal(0, Chip(5, 5).getActiveFlashType());
		Assert.Equal(1, Chip(6, 5).getActiveFlashType());
		Assert.Equal(-1, Chip(7, 5).getActiveFlashType());
	}

	// In the player's turn a finger drawn 800 up pans the map to its bottom (24 rows: 400 below the screen's 1136), and
	// the map camera with it: chip (3,5), at 512,248 before, is tapped 400 higher, and the ally moves there.
	[Fact]
	public void ADragPansTheMapAndATapAtAChipsNewPointHitsIt()
	{
		StartStage();
		UnitObject ally = Chip(0, 5).getUnitObject();
		Host.Drag(100, 200, 100, 1000);
		Host.Step(60);
		Assert.Equal(-936f, Game.panelMap.transform.position.y);
		Host.Tap(512, 648);
		GameHost.StepUntil(() => State == STATE_COMMAND_ATTACK, 10, "the move to 3,5");
		Assert.Same(ally, Chip(3, 5).getUnitObject());
	}

	[Fact]
	public void AfterThePlayerWaitsAnOrcClosesInAndAttacks()
	{
		StartStage();
		UnitObject ally = Chip(0, 5).getUnitObject();
		UnitObject orc = Chip(7, 5).getUnitObject();
		int allyHp = ally.getParamHpNow(), orcHp = orc.getParamHpNow();
		MoveAndWait(5, 5);
		Fight(STATE_UNIT_COUNTER_SELECT);
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 40, "the second turn");
		Assert.Same(ally, Chip(5, 5).getUnitObject());
		Assert.Same(orc, Chip(6, 5).getUnitObject());
		Assert.Equal(allyHp - (int)Field(Game, "damageDefenseAll"), ally.getParamHpNow());
		Assert.Equal(orcHp - (int)Field(Game, "damageAttackAll"), orc.getParamHpNow());
		Assert.True(ally.getParamHpNow() < allyHp);
	}

	[Fact]
	public void TheAllyAttacksTheOrcNextToItAndTheDamageIsApplied()
	{
		FirstTurn();
		UnitObject orc = Chip(6, 5).getUnitObject();
		int orcHp = orc.getParamHpNow();
		Tap(6, 5);
		Fight(STATE_UNIT_WEAPON_SELECT);
		int damage = (int)Field(Game, "damageDefenseAll");
		Assert.True(0 < damage);
		Assert.Equal(orcHp - damage, orc.getParamHpNow());
	}

	// A window's last command button: the counter's "no counter", the game over's "give up".
	static GameObject LastButton(string window)
	{
		GameObject last = null;
		foreach (Transform button in GameObject.Find(window).transform)
			if (button.name == "UiUnitCommandButton(Clone)") last = button.gameObject;
		return last;
	}

	[Fact]
	public void WhenTheOnlyAllyFallsTheGameIsOverAndGivingUpLeavesTheStage()
	{
		FirstTurn();
		UnitObject ally = Chip(5, 5).getUnitObject();
		for (int turn = 0; turn < 10 && State != STATE_GAMEOVER_WINDOW; turn++)
		{
			MoveAndWait(5, 5);
			GameHost.StepUntil(() =>
			{
				if (State == STATE_UNIT_COUNTER_SELECT && LastButton("uiWeaponChangeWindow") != null) Press(LastButton("uiWeaponChangeWindow"));
				else if (State == STATE_BATTLE_RESULT || State == STATE_BATTLE_RESULT_EXP_LEARNING) Host.Click("uiBattleResultWindow/collider");
				else if (State == STATE_BATTLE_DEAD) Host.Click("uiBattleDeadWindow/collider");
				else if (State == STATE_BATTLE_KEGA) Host.Click("touchCollider");
				Host.Step(60);
				return State == STATE_INPUT_UNIT || State == STATE_GAMEOVER_WINDOW;
			}, 600, "the enemy turn");
		}
		Assert.True(ally.checkDead());
		Assert.Contains("部隊が全滅しました", Host.Labels());
		Host.Step(120);
		Press(LastButton("UiGameoverWindow(Clone)"));
		GameHost.StepUntil(() => State == STATE_GAMEOVER_GIVEUP_DIALOG, 10, "the give-up question");
		Host.Step(60);
		Host.Click("ButtonYes");
		GameHost.StepUntil(() => Application.loadedLevelName == "SceneQuestSelect", 60, "the quest select after giving up");
	}

	// The orc from (8,2) has fallen and the one at (6,5) is down to 1 HP: the ally strikes it down, takes its drop,
	// the stage is cleared (the clear request, API 5) and the reward window leads on to the quest select.
	[Fact]
	public void WhenTheLastOrcFallsTheStageIsClearedAndTheGameGoesOnToTheQuestSelect()
	{
		FirstTurn();
		UnitObject orc = Chip(6, 5).getUnitObject();
		foreach (UnitObject unit in (List<UnitObject>)Field(Game, "unitList"))
			if (unit.attribute == UnitObject.ATTRIBUTE_ENEMY && unit != orc) unit.dead();
		orc.damage(orc.getParamHpNow() - 1);
		Tap(6, 5);
		GameHost.StepUntil(() => State == STATE_UNIT_WEAPON_SELECT, 30, "the weapon choice");
		Host.Step(60);
		Host.Click("uiWeaponChangeWindow/UiUnitCommandButton(Clone)");
		GameHost.StepUntil(() =>
		{
			if (State == STATE_BATTLE_RESULT || State == STATE_BATTLE_RESULT_EXP_LEARNING) Host.Click("uiBattleResultWindow/collider");
			else if (State == STATE_UNIT_ITEM_DROP) { Host.Click("touchCollider"); Host.Click("ItemDetailWindow(Clone)/Fade"); }
			Host.Step(60);
			return GameObject.Find("UiStageClearRewardWindow(Clone)") != null;
		}, 120, "the stage clear reward");
		Assert.True(orc.checkDead());
		Assert.Contains("ステージクリア報酬", Host.Labels());
		Host.Step(120);
		Host.Click("UiStageClearRewardWindow(Clone)/collider");
		GameHost.StepUntil(() => Application.loadedLevelName == "SceneQuestSelect", 60, "the quest select after the clear");
		GameHost.StepUntil(() => QuestPlayData.Get.GetMainSection(1).clearFlg, 10, "stage 001-1 shown as cleared");
	}

	static bool Check(string rule)
	{
		return (bool)typeof(GameManager).GetMethod(rule, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(Game, null);
	}

	// Stage 001-1 is won when every orc is down (its event 137) and lost when no growing ally stands.
	[Fact]
	public void TheStageIsWonOnlyWhenEveryOrcIsDownAndLostWhenNoAllyStands()
	{
		StartStage();
		UnitObject ally = Chip(0, 5).getUnitObject(), orc1 = Chip(8, 2).getUnitObject(), orc2 = Chip(7, 5).getUnitObject();
		Assert.False(Check("checkWinCondition"));
		Assert.False(Check("checkLoseCondition"));
		orc1.state = UnitObject.STATE_DEAD;
		Assert.False(Check("checkWinCondition"));
		orc2.state = UnitObject.STATE_RETREAT;
		Assert.True(Check("checkWinCondition"));
		ally.state = UnitObject.STATE_DEAD;
		Assert.True(Check("checkLoseCondition"));
	}
}

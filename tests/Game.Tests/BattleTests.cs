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

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	static GameManager Game { get { return GlobalData.Get().gameManager; } }
	static int State { get { return (int)Field(Game, "state"); } }
	static MapChipObject Chip(int x, int y) { return ((List<List<MapChipObject>>)Field(Game, "map"))[x][y]; }

	// What the title's download and the quest select leave behind: the stage data bundle, a first unit, the chosen stage.
	static void StartStage()
	{
		GameHost.Load("SceneLogo");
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
	static void Tap(int x, int y)
	{
		GameObject go = Chip(x, y).gameObject;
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
}

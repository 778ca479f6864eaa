using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The map battle of stage 001-1 (Resources/Data): an ally sorties at (0,5), orcs stand at (8,2) and (7,5).
public class BattleTests
{
	const int STATE_INPUT_UNIT = 13, STATE_COMMAND_ATTACK = 16, STATE_UNIT_WEAPON_SELECT = 33, STATE_BATTLE = 42, STATE_BATTLE_RESULT = 43;
	const int STATE_ENEMY_AI_MOVE = 24, STATE_TURN_END_1 = 7;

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
	public void AfterThePlayerWaitsTheEnemiesActAndANewTurnBegins()
	{
		StartStage();
		UnitObject ally = Chip(0, 5).getUnitObject();
		UnitObject orc = Chip(7, 5).getUnitObject();
		MoveAndWait(5, 5);
		GameHost.StepUntil(() => State == STATE_ENEMY_AI_MOVE, 10, "the enemy AI");
		GameHost.StepUntil(() => State == STATE_TURN_END_1, 20, "the turn end");
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 20, "the next player input");
		Assert.Same(ally, Chip(5, 5).getUnitObject());
		Assert.NotSame(orc, Chip(7, 5).getUnitObject());
	}

	[Fact]
	public void AMovedUnitAttacksAndTheBattleRunsToItsResult()
	{
		StartStage();
		MoveAndWait(5, 5);
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 40, "the second player turn");
		UnitObject ally = Chip(5, 5).getUnitObject();
		UnitObject orc = Chip(5, 1).getUnitObject();
		int orcHp = orc.getParamHpNow();
		Tap(5, 2);
		GameHost.StepUntil(() => State == STATE_COMMAND_ATTACK, 10, "the move next to the orc");
		Host.Step(30);
		Host.Click("UiUnitCommandButton_1");
		GameHost.StepUntil(() => State == STATE_UNIT_WEAPON_SELECT, 5, "the weapon choice");
		Host.Step(60);
		Host.Click("uiWeaponChangeWindow/UiUnitCommandButton(Clone)");
		GameHost.StepUntil(() => State == STATE_BATTLE, 10, "the battle");
		GameHost.StepUntil(() => State == STATE_BATTLE_RESULT, 20, "the battle's end");
		Assert.Same(ally, Chip(5, 2).getUnitObject());
		Host.Step(600);
		Host.Click("uiBattleResultWindow/collider");
		GameHost.StepUntil(() => State == STATE_INPUT_UNIT, 40, "the turn after the battle");
		int damage = (int)Field(Game, "damageDefenseAll");
		Assert.True(0 < damage);
		Assert.Equal(orcHp - damage, orc.getParamHpNow());
	}
}

/*
 * Each test plays a town scene end to end. It rebuilds the save with Seed, loads a scene through
 * GameHost, presses buttons found by the handler method their tap listener calls, and then asserts
 * on the legion data. Live fetches behaviours by reflection from a non-public static Behaviours
 * method on UnityEngine.Engine, and Handler, PickUnit and PickStorageIcon search that list. Every
 * press first steps until its target exists, then steps 60 more before sending the press, release
 * and click messages. Tests share the PlayerPrefs save and the UserLegionData object, which Seed
 * resets at the start of each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The camp, the temple (class change, evolution) and the bar, played through their scenes with a save set up by the game's own classes.
public class TownTests
{
	// A save like the title's first launch leaves (UserLegionData.firstUnit), plus the given unit, money and storage.
	static void Seed(int unitId, int level, int money, params int[] storage)
	{
		// PlayerPrefs are wiped and the legion's own unit list and storage are emptied too, so the
		// seed does not depend on state already held in the object Get returns.
		PlayerPrefs.DeleteAll();
		UserLegionData legion = UserLegionData.Get();
		legion.getUnitList().Clear();
		legion.deleteStorageItemAll();
		// The starting unit goes in before the seeded one, which is why the camp tests use index 0
		// for it and SoleUnit takes the last match.
		legion.firstUnit();
		UnitData unit = new UnitData();
		unit.createUnitData(unitId);
		unit.level.Value = level;
		legion.addNewUnitData(unit);
		legion.setMoneyHand(money);
		// The storage values are read in threes as addStorageItem's arguments; the tests read the
		// middle value back as id and the last as number, so 2,1,3,2,2,2 gives two entries with
		// ids 1 and 2.
		for (int i = 0; i < storage.Length; i += 3) legion.addStorageItem(storage[i], storage[i + 1], storage[i + 2]);
		// Saving is what lets the scene loaded next see this state.
		legion.Save();
	}

	static List<MonoBehaviour> Live()
	{
		// The method is found by name on a type in the engine assembly, so it returns null if
		// either is absent, and Invoke would then throw.
		MethodInfo behaviours = typeof(GameObject).Assembly.GetType("UnityEngine.Engine").GetMethod("Behaviours", BindingFlags.NonPublic | BindingFlags.Static);
		return (List<MonoBehaviour>)behaviours.Invoke(null, null);
	}

	static IEnumerable<T> Live<T>() { return Live().OfType<T>(); }

	// What Host.Click does, on an object found by its handler rather than by name.
	static void Press(GameObject go)
	{
		// Sending with DontRequireReceiver lets objects lacking any of these handlers be pressed
		// without an error; the single step lets the handlers' effects run.
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Host.Step(1);
	}

	// The object whose tap listener calls the named method (of the given owner type, when given), in scene order.
	static GameObject Handler(string method, int index = 0, Type owner = null)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (MonoBehaviour b in Live())
		{
			// Only these two listener types are searched: MyEventListener through onUp and
			// onClick, UIEventListener through onClick. Matching on the delegate's target type
			// tells apart same-named handlers, such as OnUp on StorageWindow and on GarbageWindow.
			Delegate[] handlers = b is MyEventListener my ? new Delegate[] { my.onUp, my.onClick } : b is UIEventListener ui ? new Delegate[] { ui.onClick } : new Delegate[0];
			if (handlers.Any(h => h != null && h.Method.Name == method && (owner == null || owner.IsInstanceOfType(h.Target)))) found.Add(b.gameObject);
		}
		// The index counts matches in behaviour-list order; null means fewer matches than that.
		return found.Count > index ? found[index] : null;
	}

	// Windows show their buttons before they take taps, so each press waits a second first.
	static void PressWhenShown(string method, int index = 0, Type owner = null)
	{
		// The handler is looked up again after the extra 60 steps rather than reused from the
		// wait.
		GameHost.StepUntil(() => Handler(method, index, owner) != null, 5, method + " shown");
		Host.Step(60);
		Press(Handler(method, index, owner));
	}

	static void PickUnit(UnitData unit)
	{
		// Icons are matched by UnitData reference, not by id, so the seeded unit is picked even
		// when the starting unit shares its id.
		GameHost.StepUntil(() => Live<UnitSelectIcon>().Any(i => i.getUnitObject() != null && i.getUnitObject().getUnitData() == unit), 5, "unit icon shown");
		Host.Step(60);
		Press(Live<UnitSelectIcon>().First(i => i.getUnitObject() != null && i.getUnitObject().getUnitData() == unit).gameObject);
	}

	static void PickStorageIcon(int type)
	{
		GameHost.StepUntil(() => Live<StorageSelectIcon>().Any(i => i.getIconType() == type), 5, "storage icon shown");
		Host.Step(60);
		Press(Live<StorageSelectIcon>().First(i => i.getIconType() == type).gameObject);
	}

	/// <summary>
	/// A substring match, so a label with more text around the wanted words still counts; null
	/// labels are skipped.
	/// </summary>
	static bool Shown(string text) { return Host.Labels().Any(l => l != null && l.Contains(text)); }

	static UnitData SoleUnit(int unitId) { return UserLegionData.Get().getUnitList().Last(u => u.unitId.Value == unitId); }

	// Camp: the first unit's hand item and the first storage item change places; returns the unit.
	static UnitData SwapStorageItemIntoHand()
	{
		// In order: open hand-item editing, choose the starting unit, switch the source to
		// storage, take the first storage item, then drop it on the hand window.
		GameHost.Load("SceneCamp");
		PressWhenShown("onButtonUnitItem");
		PickUnit(UserLegionData.Get().getUnitList()[0]);
		PickStorageIcon(StorageSelectIcon.TYPE_STORAGE);
		PressWhenShown("OnUp", 0, typeof(StorageWindow));
		PressWhenShown("OnTouch", 0, typeof(HandItemWindow));
		Host.Step(30);
		return UserLegionData.Get().getUnitList()[0];
	}

	[Fact]
	public void Camp_weapon_from_storage_goes_to_the_hand_and_is_equipped()
	{
		// Seven of storage item 1; the hand item the starting unit carried ends in storage slot 0
		// as a stack of 30.
		Seed(0, 1, 1000, 1, 1, 7);
		UnitData allen = SwapStorageItemIntoHand();
		Assert.Equal(7, allen.equipItem[0].number);
		Assert.Equal(0, allen.equipItemIndex);
		Assert.Equal(30, UserLegionData.Get().getStorageItem(0).number);
	}

	[Fact]
	public void Camp_storage_item_dropped_in_the_garbage_chute_is_thrown_away()
	{
		// Storage holds ids 1 and 2; the first is dragged to the chute and dumped, leaving id 2.
		Seed(0, 1, 1000, 2, 1, 3, 2, 2, 2);
		GameHost.Load("SceneCamp");
		PressWhenShown("onButtonStorage");
		PressWhenShown("OnUp", 0, typeof(StorageWindow));
		PressWhenShown("OnUp", 0, typeof(GarbageWindow));
		PressWhenShown("onDumpButton");
		PressWhenShown("OnButtonYes");
		Host.Step(30);
		List<ItemData> storage = UserLegionData.Get().getStorageItemList();
		Assert.Single(storage);
		Assert.Equal(2, storage[0].id);
	}

	[Fact]
	public void Camp_weapon_the_class_cannot_use_is_carried_but_not_equipped()
	{
		// Item 3 reaches the hand but equipItemIndex stays -1, and the swapped-out hand item, id
		// 1, goes to storage.
		Seed(0, 1, 1000, 1, 3, 20);
		UnitData allen = SwapStorageItemIntoHand();
		Assert.Equal(3, allen.equipItem[0].id);
		Assert.Equal(-1, allen.equipItemIndex);
		Assert.Equal(1, UserLegionData.Get().getStorageItem(0).id);
	}

	[Fact]
	public void Camp_garbage_chute_refuses_a_ticket()
	{
		// A single ticket, id 11; the chute's item count staying 0 means it never took it, so
		// storage is unchanged.
		Seed(0, 1, 1000, 2, 11, 1);
		GameHost.Load("SceneCamp");
		PressWhenShown("onButtonStorage");
		PressWhenShown("OnUp", 0, typeof(StorageWindow));
		PressWhenShown("OnUp", 0, typeof(GarbageWindow));
		Host.Step(30);
		Assert.Equal(0, Live<GarbageWindow>().Single().getItemCount());
		Assert.Equal(11, UserLegionData.Get().getStorageItemList().Single().id);
	}

	[Fact]
	public void Camp_unit_list_sorts_by_level_and_keeps_the_choice()
	{
		// A level-9 unit next to the level-1 starting unit; unsorted, the level-1 unit lists
		// first, and after sort option 3 the level-9 one leads and unitSortId is kept as 3.
		Seed(7, 9, 1000);
		GameHost.Load("SceneCamp");
		PressWhenShown("onButtonUnitEdit");
		GameHost.StepUntil(() => Live<UnitSelectIcon>().Count(i => i.getUnitObject() != null) == 2, 5, "both units listed");
		Assert.Equal(1, Live<UnitSelectIcon>().First(i => i.getUnitObject() != null).getUnitObject().getUnitData().level.Value);
		PressWhenShown("onUnitSort");
		PressWhenShown("OnUpButtonSort_3");
		Host.Step(60);
		Assert.Equal(3, UserLegionData.Get().unitSortId);
		UnitSelectIcon first = Live<UnitSelectIcon>().First(i => i.getUnitObject() != null);
		Assert.Equal(9, first.getUnitObject().getUnitData().level.Value);
	}

	[Fact]
	public void Temple_class_change_pays_its_cost_and_starts_the_new_class_at_level_1()
	{
		// A separate level-10 unit of the same kind gives the HP reference the last assertion
		// needs.
		Seed(7, 10, 1000, 2, 20, 1);
		UnitData fencer = new UnitData();
		fencer.createUnitData(7);
		fencer.initParam(10);
		GameHost.Load("SceneClassChange");
		PressWhenShown("OnButtonClassChange");
		PickUnit(SoleUnit(7));
		PressWhenShown("OnWindowClassA");
		PressWhenShown("OnButtonYes");
		GameHost.StepUntil(() => SoleUnit(7).classId.Value == 1011, 10, "class change");
		Assert.Equal(1, SoleUnit(7).level.Value);
		// 1000 silver minus the 500 cost, with the single stone used up.
		Assert.Equal(500, UserLegionData.Get().getMoneyHand());
		Assert.Empty(UserLegionData.Get().getStorageItemList());
		// The level-10 fencer's HP carries over: the swordmaster starts from it plus the unit's and the new class's base.
		Assert.Equal(fencer.getParamHpMax() + UnitMasterData.Get(7).initParamHpMax + ClassMasterData.Get(1011).initParamHpMax, SoleUnit(7).getParamHpMax());
	}

	// The first unmet condition, in the order level, item, silver, is told and nothing is paid.
	[Theory]
	[InlineData(9, 1000, true, "レベルが足りません")]
	[InlineData(10, 1000, false, "アイテムがありません")]
	[InlineData(10, 499, true, "銀貨が足りません")]
	public void Temple_refuses_a_class_change_whose_condition_is_not_met(int level, int money, bool stone, string told)
	{
		// Without the stone, storage gets item 1 instead, so only the item condition fails; the
		// level-9 row fails on level even though stone and silver are present.
		if (stone) Seed(7, level, money, 2, 20, 1);
		else Seed(7, level, money, 2, 1, 3);
		GameHost.Load("SceneClassChange");
		PressWhenShown("OnButtonClassChange");
		PickUnit(SoleUnit(7));
		PressWhenShown("OnWindowClassA");
		GameHost.StepUntil(() => Shown(told), 5, told);
		// With no confirm button shown there is no path to paying, which the money check then
		// confirms.
		Assert.Null(Handler("OnButtonYes"));
		Assert.Equal(ClassMasterData.CLASS_ID_FENCER, SoleUnit(7).classId.Value);
		Assert.Equal(money, UserLegionData.Get().getMoneyHand());
	}

	[Fact]
	public void Temple_class_change_takes_one_stone_from_a_stack()
	{
		// A stack of three stones drops to two, and the entry stays in storage.
		Seed(7, 10, 1000, 2, 20, 3);
		GameHost.Load("SceneClassChange");
		PressWhenShown("OnButtonClassChange");
		PickUnit(SoleUnit(7));
		PressWhenShown("OnWindowClassA");
		PressWhenShown("OnButtonYes");
		GameHost.StepUntil(() => SoleUnit(7).classId.Value == 1011, 10, "class change");
		Assert.Equal(2, UserLegionData.Get().getStorageItemList().Single().number);
	}

	[Fact]
	public void Temple_refuses_an_evolution_without_the_silver()
	{
		// One short of the 500 an evolution costs here, with the stone present, so silver alone
		// fails.
		Seed(30, 10, 499, 2, 20, 1);
		GameHost.Load("SceneClassChange");
		PressWhenShown("OnButtonEvolution");
		PickUnit(SoleUnit(30));
		PressWhenShown("OnWindowEvolutionA");
		GameHost.StepUntil(() => Shown("銀貨が足りません"), 5, "refusal");
		Assert.Null(Handler("OnButtonYes"));
		Assert.Equal(30, SoleUnit(30).unitId.Value);
		Assert.Single(UserLegionData.Get().getStorageItemList());
	}

	// The orc's own axe can't be passed on, so it stays with the new form; the sword it was handed goes back to storage.
	[Fact]
	public void Temple_evolution_turns_the_monster_into_its_next_form_and_returns_its_weapon()
	{
		Seed(30, 10, 1000, 2, 20, 1);
		// The hand item is added after Seed's save, so the legion is saved again for the scene to
		// see it.
		SoleUnit(30).addHandItem(1, 1);
		UserLegionData.Get().Save();
		GameHost.Load("SceneClassChange");
		PressWhenShown("OnButtonEvolution");
		PickUnit(SoleUnit(30));
		PressWhenShown("OnWindowEvolutionA");
		PressWhenShown("OnButtonYes");
		GameHost.StepUntil(() => UserLegionData.Get().getUnitList().Any(u => u.unitId.Value == 31), 10, "evolution");
		Assert.Equal(500, UserLegionData.Get().getMoneyHand());
		ItemData weapon = UserLegionData.Get().getStorageItemList().Single();
		Assert.Equal(ItemData.TYPE_WEAPON, weapon.type);
		Assert.Equal(1, weapon.id);
		Assert.Equal(5, SoleUnit(31).equipItem[0].id);
	}

	// The hunt's goblin at level 1 becomes the first item of its changeItemList row, put in storage.
	[Fact]
	public void Temple_item_ize_turns_the_monster_into_its_item()
	{
		Seed(11, 1, 1000);
		GameHost.Load("SceneClassChange");
		// Both the scene manager and the confirm window have an OnButtonChangeItem handler, so the
		// owner type chooses which one to press.
		PressWhenShown("OnButtonChangeItem", 0, typeof(SceneClassChangeManager));
		PickUnit(SoleUnit(11));
		PressWhenShown("OnButtonChangeItem", 0, typeof(MonsterChangeItemWindow2));
		PressWhenShown("OnButtonYes");
		GameHost.StepUntil(() => UserLegionData.Get().getUnitList().All(u => u.unitId.Value != 11), 10, "item-ize");
		ItemData item = UserLegionData.Get().getStorageItemList().Single();
		Assert.Equal(ItemData.TYPE_ITEM, item.type);
		Assert.Equal(20, item.id);
	}

	[Fact]
	public void Bar_opens_its_quest_and_delivery_lists_and_goes_back_to_quest_select()
	{
		Seed(0, 1, 1000);
		// Each list is left through its own window's back handler before the next opens; leaving
		// the bar counts as done once a QuestSelectManager is live.
		GameHost.Load("SceneBar");
		PressWhenShown("OnButtonQuestInfo");
		GameHost.StepUntil(() => Shown("オーク討伐"), 5, "quest list");
		PressWhenShown("OnButtonBack", 0, typeof(QuestInfoListWindow));
		PressWhenShown("OnButtonQuestDelivery");
		GameHost.StepUntil(() => Shown("薬の納品"), 5, "delivery list");
		PressWhenShown("OnButtonBack", 0, typeof(QuestDeliveryWindow));
		PressWhenShown("OnButtonHomeBack");
		GameHost.StepUntil(() => Live<QuestSelectManager>().Any(), 10, "quest select");
	}
}

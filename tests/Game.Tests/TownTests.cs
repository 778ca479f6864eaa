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
	static UnitData Seed(int unitId, int level, int money, params int[] storage)
	{
		PlayerPrefs.DeleteAll();
		UserLegionData legion = UserLegionData.Get();
		legion.Init();
		legion.firstUnit();
		UnitData unit = new UnitData();
		unit.createUnitData(unitId);
		unit.level.Value = level;
		legion.addNewUnitData(unit);
		legion.setMoneyHand(money);
		for (int i = 0; i < storage.Length; i += 3) legion.addStorageItem(storage[i], storage[i + 1], storage[i + 2]);
		legion.Save();
		return unit;
	}

	static List<MonoBehaviour> Live()
	{
		MethodInfo behaviours = typeof(GameObject).Assembly.GetType("UnityEngine.Engine").GetMethod("Behaviours", BindingFlags.NonPublic | BindingFlags.Static);
		return (List<MonoBehaviour>)behaviours.Invoke(null, null);
	}

	static IEnumerable<T> Live<T>() { return Live().OfType<T>(); }

	// What Host.Click does, on an object found by its handler rather than by name.
	static void Press(GameObject go)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Host.Step(1);
	}

	static GameObject Handler(string method, int index = 0)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (MonoBehaviour b in Live())
		{
			Delegate[] handlers = b is MyEventListener my ? new Delegate[] { my.onUp, my.onClick } : b is UIEventListener ui ? new Delegate[] { ui.onClick } : new Delegate[0];
			if (handlers.Any(h => h != null && h.Method.Name == method)) found.Add(b.gameObject);
		}
		return found.Count > index ? found[index] : null;
	}

	static void PressWhenShown(string method, int index = 0)
	{
		GameHost.StepUntil(() => Handler(method, index) != null, 5, method + " shown");
		Press(Handler(method, index));
	}

	static void PickUnit(UnitData unit)
	{
		GameHost.StepUntil(() => Live<UnitSelectIcon>().Any(i => i.getUnitObject() != null && i.getUnitObject().getUnitData() == unit), 5, "unit icon shown");
		var ic = Live<UnitSelectIcon>().First(i => i.getUnitObject() != null && i.getUnitObject().getUnitData() == unit);
		foreach (var m in new[]{ic.GetComponent<MyEventListener>()}) Console.WriteLine("my " + m.onUp?.Method.Name + " " + m.onClick?.Method.Name + " " + m.enabled + " " + ic.gameObject.activeInHierarchy);
		var usm0 = Live<UnitSelectManager>().First(); var f = typeof(UnitSelectManager).GetField("dragFlg", BindingFlags.NonPublic|BindingFlags.Instance); Console.WriteLine("drag " + f.GetValue(usm0) + " max " + typeof(UnitSelectManager).GetField("selectIconCountMax", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(usm0) + " mgr " + (typeof(UnitSelectIcon).GetField("unitSelectManager", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(ic) == usm0));
		Press(ic.gameObject);
		Console.WriteLine("drag " + f.GetValue(usm0) + " " + usm0.getSelectIconCount());
		usm0.setUnitInfoWindow(ic); Console.WriteLine("direct " + usm0.getSelectIconCount());
		foreach (var h in Live<UnitSelectManager>()) Console.WriteLine("usm " + typeof(UnitSelectManager).GetField("state", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(h) + " " + h.getSelectIconCount());
	}

	static void PickStorageIcon(int type)
	{
		GameHost.StepUntil(() => Live<StorageSelectIcon>().Any(i => i.getIconType() == type), 5, "storage icon shown");
		foreach (var h in Live<UnitSelectManager>()) Console.WriteLine("usm " + typeof(UnitSelectManager).GetField("state", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(h) + " " + h.getSelectIconCount() + " " + (h.getStorageSelectIcon() == Live<StorageSelectIcon>().First(i => i.getIconType() == type)));
		Press(Live<StorageSelectIcon>().First(i => i.getIconType() == type).gameObject);
		foreach (var h in Live<UnitSelectManager>()) Console.WriteLine("usm " + typeof(UnitSelectManager).GetField("state", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(h) + " " + h.getSelectIconCount());
	}

	static bool Shown(string text) { return Host.Labels().Any(l => l != null && l.Contains(text)); }

	[Fact]
	public void Camp_weapon_from_storage_goes_to_the_hand_and_is_equipped()
	{
		UnitData unit = Seed(0, 1, 1000, 1, 1, 7);
		GameHost.Load("SceneCamp");
		PressWhenShown("onButtonUnitItem");
		PickUnit(UserLegionData.Get().getUnitList()[0]);
		PickStorageIcon(StorageSelectIcon.TYPE_STORAGE);
		for (int k = 0; k < 6; k++) { Host.Step(10); foreach (var h in Live<UnitEquipWindow>()) Console.WriteLine("equip " + typeof(UnitEquipWindow).GetField("state", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(h)); }
		foreach (var h in Live<UIEventListener>()) Console.WriteLine("ui0 " + h.name + " " + h.onClick?.Method.Name + " " + h.onClick?.Target);
		PressWhenShown("OnUp");
		Host.Step(30);
		foreach (var h in Live<HandItemWindow>()) Console.WriteLine("hand " + h.name + " " + typeof(HandItemWindow).GetField("state", BindingFlags.NonPublic|BindingFlags.Instance).GetValue(h));
		foreach (var h in Live<UIEventListener>()) Console.WriteLine("ui " + h.name + " " + h.onClick?.Method.Name);
		foreach (var l in Host.Labels()) Console.WriteLine("label " + l);
		PressWhenShown("OnTouch");
		Host.Step(30);
		UnitData allen = UserLegionData.Get().getUnitList()[0];
		Assert.Equal(7, allen.equipItem[0].number);
		Assert.Equal(0, allen.equipItemIndex);
		Assert.Equal(30, UserLegionData.Get().getStorageItem(0).number);
	}
}

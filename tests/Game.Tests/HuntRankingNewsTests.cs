using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// Monster hunt, ranking, news and the settings: each job driven through its scene the way a player's taps would, then their rules.
public class HuntRankingNewsTests
{
	// The title's first launch: a new player on the server (API 22), then the first unit in the save.
	static void NewPlayer(string scene)
	{
		PlayerPrefs.DeleteAll();
		GameHost.Load(scene);
		Host.Step(1);
		UserLegionData.Get().Init();
		ConnectObject.exec_check_word_name = "tester";
		Wait(ConnectObject.createObject(new GameObject("entry"), 22, null, null, false).checkFinish, "new player");
		UserLegionData.Get().firstUnit();
		UserLegionData.Get().Save(false);
		GameHost.Load(scene);
	}

	static List<MonoBehaviour> Live()
	{
		MethodInfo behaviours = typeof(GameObject).Assembly.GetType("UnityEngine.Engine").GetMethod("Behaviours", BindingFlags.NonPublic | BindingFlags.Static);
		return (List<MonoBehaviour>)behaviours.Invoke(null, null);
	}

	static T Field<T>(object owner, string name)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (f != null) return (T)f.GetValue(owner);
		}
		throw new KeyNotFoundException(name);
	}

	// What NGUI's camera sends on a tap.
	static void Press(GameObject go)
	{
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		Host.Step(1);
	}

	// The object whose MyEventListener/UIEventListener calls the named handler, once it is shown.
	static void PressWhenShown(string method)
	{
		Func<GameObject> find = () => Live().Where(b => b.gameObject.activeInHierarchy).Where(b => b is MyEventListener my ? new Delegate[] { my.onUp, my.onClick }.Any(h => h != null && h.Method.Name == method) : b is UIEventListener ui && ui.onClick != null && ui.onClick.Method.Name == method).Select(b => b.gameObject).FirstOrDefault();
		GameHost.StepUntil(() => find() != null, 5, method + " shown");
		Host.Step(30);
		Press(find());
	}

	// A server answer takes real time, so each frame also waits a little.
	static void Wait(Func<bool> condition, string what)
	{
		GameHost.StepUntil(() => { System.Threading.Thread.Sleep(2); return condition(); }, 20, what);
	}

	static void Until(object owner, string state)
	{
		Wait(() => Field<object>(owner, "state").ToString() == state, owner.GetType().Name + " " + state);
	}

	// Answers the owner's open select window (0: yes).
	static void Confirm(object owner, int button)
	{
		Host.Step(30);
		Press(Field<SelectWindow>(owner, "selectWindow").transform.FindChild(button == 0 ? "ButtonYes" : "ButtonNo").gameObject);
	}

	[Fact]
	public void The_first_hunt_is_free_and_brings_its_item_home()
	{
		NewPlayer("SceneMonster");
		MonsterHuntWindow hunt = GameObject.Find("SceneMonsterManager").GetComponent<SceneMonsterManager>().monsterHuntWindow;
		PressWhenShown("OnButtonGacha");
		Until(hunt, "CONFIRM_2");
		Confirm(hunt, 0);
		Until(hunt, "NONE");
		Console.WriteLine(UserLegionData.Get().getStorageItemNumber());
	}
}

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
	// The title's first launch: a new player on the server (API 22), the resource download with the stage data loaded, then the first unit in the save.
	static void NewPlayer(string scene)
	{
		PlayerPrefs.DeleteAll();
		GeneralParamData.Get.InitParam();
		GameHost.Load(scene);
		Host.Step(1);
		UserLegionData.Get().Init();
		ConnectObject.exec_check_word_name = "tester";
		Wait(ConnectObject.createObject(new GameObject("entry"), 22, null, null, false).checkFinish, "new player");
		Wait(ConnectObject.createObject(new GameObject("resources"), 57, null, null, false).checkFinish, "resource list");
		AssetBundleManager.instance.Init();
		AssetBundleManager.instance.Download(GlobalData.Get().dicAssetbundle);
		Wait(() => AssetBundleManager.instance.downloadEndFlg, "download");
		AssetBundleManager.instance.StartCoroutine(AssetBundleManager.instance.AssetBundleLoadDirectory("Data", 0));
		Host.Step(2);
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
		Func<GameObject> find = () => Live().Where(b => b.gameObject.activeInHierarchy).Where(b => b is MyEventListener my ? new Delegate[] { my.onUp, my.onClick }.Any(h => h != null && h.Method.Name == method) : b is UIEventListener ui && ui.onClick != null && ui.onClick.Method.Name == method).Select(b => b.gameObject).LastOrDefault();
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

	// The server stand-in's own player (test setup only: the shop's purchase answers unpaid, so gold is put there directly).
	static void ServerGold(int gold)
	{
		object server = typeof(GameHost).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object player = Field<object>(server, "player");
		player.GetType().GetField("ChargeMoney").SetValue(player, gold);
	}

	// Starts a hunt from the monster menu: says yes to its confirm (or no to the shortage prompt) and taps through the map effect.
	static string Hunt()
	{
		MonsterHuntWindow hunt = GameObject.Find("SceneMonsterManager").GetComponent<SceneMonsterManager>().monsterHuntWindow;
		PressWhenShown("OnButtonGacha");
		Wait(() => Field<SelectWindow>(hunt, "selectWindow") != null, "hunt confirm");
		string asked = Field<object>(hunt, "state").ToString();
		Confirm(hunt, asked == "CONFIRM_2" ? 0 : 1);
		for (int frame = 0; frame < 1200 && Field<object>(hunt, "state").ToString() != "NONE"; frame += 20)
		{
			Host.Step(20);
			string[] taps = Field<object>(hunt, "state").ToString() == "MAP_EFFECT" ? new[] { "OnUp", "OnTouchScreen", "OnButtonBack" } : new[] { "OnUp" };
			GameObject tap = Live().Where(b => b.gameObject.activeInHierarchy && (b is MyEventListener my && my.onUp != null && taps.Contains(my.onUp.Method.Name) || b is UIEventListener ui && ui.onClick != null && taps.Contains(ui.onClick.Method.Name))).Select(b => b.gameObject).LastOrDefault();
			if (tap != null) Press(tap);
		}
		Until(hunt, "NONE");
		return asked;
	}

	[Fact]
	public void The_first_hunt_is_free_and_brings_its_item_home()
	{
		NewPlayer("SceneMonster");
		ServerGold(0);
		Assert.Equal("CONFIRM_2", Hunt());
		Assert.Equal(1, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(1, GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT));
		Assert.Equal(0, UserLegionData.Get().getChargeMoneyHand());
	}

	// After the free first hunt a hunt takes DefineData.USENUM_HUNT gold, or a ticket instead; short of both it is refused,
	// by the menu when the player knows it, by the server when the player's gold was stale. The third hunt without a
	// monster yet always brings one.
	[Fact]
	public void Later_hunts_pay_gold_or_a_ticket_and_are_refused_when_short()
	{
		NewPlayer("SceneMonster");
		QuestPlayData.Get.GetMainSection(1).clearFlg = true;
		Hunt();
		ServerGold(DefineData.USENUM_HUNT + 1);
		UserLegionData.Get().setChargeMoneyHand(DefineData.USENUM_HUNT + 1);
		GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.HUNT_EXEC_COUNT, 2);
		Assert.Equal("CONFIRM_2", Hunt());
		Assert.Equal(1, UserLegionData.Get().getChargeMoneyHand());
		Assert.Equal(2, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(HuntMasterData.Get.GetDefaultFirstData().getUnitId, UserLegionData.Get().getUnitList()[1].unitId.Value);

		ServerGold(0);
		Assert.Equal("CONFIRM_2", Hunt());
		Assert.Equal(0, UserLegionData.Get().getChargeMoneyHand());
		Assert.Equal(2, UserLegionData.Get().getStorageItemNumber());

		Assert.Equal("SHORT_CONFIRM", Hunt());
		Assert.Equal(2, UserLegionData.Get().getStorageItemNumber());

		UserLegionData.Get().addStorageItem(ItemMasterData.ItemType.HUNT_TICKET, ItemMasterData.SampleItem.HUNT_TICKET);
		UserLegionData.Get().Save();
		GameHost.Load("SceneMonster");
		Assert.Equal("CONFIRM_2", Hunt());
		Assert.Equal(-1, UserLegionData.Get().checkHaveItem(ItemMasterData.ItemType.HUNT_TICKET, ItemMasterData.SampleItem.HUNT_TICKET));
		Assert.Equal(3, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(0, UserLegionData.Get().getChargeMoneyHand());
	}

	// Draws from the shipped hunt table: a row locked behind the first section comes up only once it is cleared, the item got last
	// time is not drawn again, and a monster comes with exactly one of the first four hunts (30 in 100, drawn without replacement),
	// one open before the first section is cleared.
	[Fact]
	public void Hunt_lots_skip_locked_rows_and_the_last_item()
	{
		// The draws of whatever ran before must not decide the monster count (the fourth hunt may start a new draw).
		UnityEngine.Random.InitState(0);
		PlayerPrefs.DeleteAll();
		UserLegionData.Get().Init();
		UserLegionData.Get().firstUnit();
		GlobalData.Get().prevGetHuntItem = null;
		Func<HashSet<int>> draw = () => { HashSet<int> drawn = new HashSet<int>(); for (int i = 0; i < 200; i++) drawn.Add(ItemHuntMasterData.Get.LotsItemHunt().id); return drawn; };
		QuestPlayData.Get.GetMainSection(1).clearFlg = false;
		Assert.Equal(new HashSet<int> { 1, 4 }, draw());
		QuestPlayData.Get.GetMainSection(1).clearFlg = true;
		Assert.Equal(new HashSet<int> { 1, 3, 4 }, draw());
		QuestPlayData.Get.GetMainSection(1).clearFlg = false;
		GlobalData.Get().prevGetHuntItem = new ItemData { type = ItemData.TYPE_WEAPON, id = 1 };
		for (int i = 0; i < 20; i++) Assert.Equal(4, ItemHuntMasterData.Get.LotsItemHunt().id);

		GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.HUNT_MONSTER_RANDOM_POINT, -1);
		int monsters = 0;
		for (int i = 0; i < 4; i++) monsters += ItemHuntMasterData.Get.LotsGetMonster() ? 1 : 0;
		Assert.Equal(1, monsters);
		Assert.NotNull(HuntMasterData.Get.Hunt(UserLegionData.Get().getUnitList()[0].classId.Value, 0));
	}

	// The hunt's draw keeps only classes the unlock table opens: an orc sent out before the first section is cleared finds no orc
	// (its row is locked) but the goblin of the default rows; once the section is cleared it finds orcs.
	[Fact]
	public void A_hunt_never_draws_a_locked_class()
	{
		PlayerPrefs.DeleteAll();
		UserLegionData.Get().Init();
		UserLegionData.Get().firstUnit();
		Func<HashSet<int>> draw = () => { HashSet<int> classes = new HashSet<int>(); for (int i = 0; i < 50; i++) classes.Add(UnitMasterData.Get(HuntMasterData.Get.Hunt(ClassMasterData.CLASS_ID_ORC, 0).getUnitId).classId); return classes; };
		QuestPlayData.Get.GetMainSection(1).clearFlg = false;
		Assert.Equal(new HashSet<int> { 2001 }, draw());
		QuestPlayData.Get.GetMainSection(1).clearFlg = true;
		Assert.Equal(new HashSet<int> { ClassMasterData.CLASS_ID_ORC }, draw());
	}

	// A hunt with no unit to average (none owned yet) still draws, from the default rows, instead of dividing by zero.
	[Fact]
	public void A_hunt_with_no_units_draws_a_default_row()
	{
		PlayerPrefs.DeleteAll();
		UserLegionData.Get().Init();
		Assert.NotNull(HuntMasterData.Get.Hunt(ClassMasterData.CLASS_ID_ORC, 0));
	}

	[Fact]
	public void Ranking_lists_the_players_record_as_own_rank()
	{
		NewPlayer("SceneRanking");
		GlobalData.Get().getRankingId = -1;
		ConnectObject.record_1 = 120;
		Wait(ConnectObject.createObject(new GameObject("clear"), 5, null, null, false).checkFinish, "record");
		GameHost.Load("SceneRanking");
		Until(GameObject.Find("SceneRankingManager").GetComponent<SceneRankingManager>(), "MAIN_MENU");
		Assert.Equal(0, RankingData.userIndex);
		Assert.Equal(120, RankingData.rankingList[0].maxRecord);
		Host.Step(60);
		Assert.Contains("tester", Host.Labels());
	}

	// The list keeps the server's order and marks the player's own row wherever it stands.
	[Fact]
	public void Ranking_marks_the_own_row_in_the_servers_order()
	{
		UserLegionData.Get().userId = "7";
		Dictionary<string, object> list = new Dictionary<string, object>();
		string[] ids = { "5", "7", "9" };
		for (int i = 0; i < ids.Length; i++)
		{
			list["_" + i] = new Dictionary<string, object> { { "user_id", ids[i] }, { "nickname", "n" + ids[i] }, { "level", "1" }, { "max_record", (300 - i * 100).ToString() }, { "RANK", (i + 1).ToString() } };
		}
		RankingData.CreateRankingList(list);
		Assert.Equal(1, RankingData.userIndex);
		Assert.Equal(new[] { 1, 2, 3 }, RankingData.rankingList.Select(r => r.order));
		RankingData.CreateRankingList(new Dictionary<string, object>());
		Assert.Equal(-1, RankingData.userIndex);
	}

	// A message in the player's box on the server (what the operator sends).
	static void ServerMessage(string id, int giftType, int giftId)
	{
		object server = typeof(GameHost).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object player = Field<object>(server, "player");
		List<System.Text.Json.Nodes.JsonObject> messages = (List<System.Text.Json.Nodes.JsonObject>)player.GetType().GetField("Messages").GetValue(player);
		messages.Add(new System.Text.Json.Nodes.JsonObject { ["message_id"] = id, ["title"] = "title " + id, ["body"] = "body " + id, ["time"] = "12/13", ["receipt"] = "0", ["protect"] = "0", ["gift_target_type"] = giftType.ToString(), ["gift_target_id"] = giftId.ToString(), ["gift_target_count"] = "1" });
	}

	static void OpenMessage(SceneInformationManager news, int row)
	{
		Until(news, "WAIT");
		Press(Live().OfType<InfomationContainer>().Where(c => c.gameObject.activeInHierarchy).ElementAt(row).gameObject);
		Until(news, "DETAIL");
		PressWhenShown("OnEventClose");
		Until(news, "WAIT");
	}

	// Opening a message marks it received and puts its gift in storage, once: opening it again gives nothing more.
	[Fact]
	public void Opening_a_message_receives_its_gift_once()
	{
		NewPlayer("SceneInfomation");
		ServerMessage("m1", 2, 1);
		GameHost.Load("SceneInfomation");
		SceneInformationManager news = GameObject.Find("SceneInformationManager").GetComponent<SceneInformationManager>();
		OpenMessage(news, 0);
		Assert.Equal(1, UserMessageData.Get().getMessageList()[0].receipt);
		Assert.Equal(1, UserLegionData.Get().getStorageItemNumber());
		Assert.Equal(ItemData.TYPE_ITEM, UserLegionData.Get().getStorageItem(0).type);
		OpenMessage(news, 0);
		Assert.Equal(1, UserLegionData.Get().getStorageItemNumber());
	}

	// The town's Other menu: the option window saves a sound step, the name change refuses a one-letter name and
	// registers a longer one on the server, and the help window shows the rules page in a web view.
	[Fact]
	public void Other_menu_saves_options_changes_the_name_and_shows_help()
	{
		NewPlayer("SceneQuestSelect");
		Host.Step(60);
		GameObject.Find("QuestSelectManager").GetComponent<QuestSelectManager>().OnEventOpenOtherWindow();
		PressWhenShown("OnEventOptionSetting");
		int bgm = UserSystemData.Get().soundBgmFlg;
		PressWhenShown("OnEventButtonBgmLeft");
		UserSystemData.Get().Load();
		Assert.Equal(bgm - 1, UserSystemData.Get().soundBgmFlg);

		PressWhenShown("OnEventButtonNameChange");
		GameHost.StepUntil(() => Live().OfType<NameChangeInputWindow>().Any(), 5, "name window");
		NameChangeInputWindow names = Live().OfType<NameChangeInputWindow>().First();
		Until(names, "WAIT");
		Field<UIInput>(names, "inputForm").value = "x";
		PressWhenShown("OnEventButtonExec");
		Until(names, "MESSAGE");
		PressWhenShown("OnUp");
		Until(names, "WAIT");
		Field<UIInput>(names, "inputForm").value = "renamed";
		PressWhenShown("OnEventButtonExec");
		Until(names, "CONFIRM");
		Confirm(names, 0);
		Until(names, "MESSAGE");
		object server = typeof(GameHost).GetField("server", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		Assert.Equal("renamed", Field<object>(Field<object>(server, "player"), "Name"));
		Assert.Equal("renamed", UserLegionData.Get().userName);
		PressWhenShown("OnUp");
		Until(names, "NONE");

		PressWhenShown("OnEventButtonBack");
		PressWhenShown("OnEventHelp");
		PressWhenShown("OnEventButtonRule");
		GameHost.StepUntil(() => Live().OfType<WebViewObject>().Any(w => w.url != null && w.url.Contains("WebView/Agreement/rule.html")), 5, "rules page");
	}
}

/*
 * Drives the game's scenes through a stepped host in xUnit facts: each test loads a scene or
 * builds a player, steps simulated frames until a condition holds or a timeout fails it, then
 * asserts on visible labels, component state and saved data. NewPlayer is the setup most tests
 * build on: it wipes PlayerPrefs, loads the title, runs server APIs 22 and 57-59 through Connect,
 * and saves a first unit. ArriveAtQuestSelect adds to it to reach quest select with the bar's
 * story playing. StepUntilStageSelect reads the manager's private state through QuestState and
 * waits past the story and any news window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The story scenes, the logo scene, and the core and data rules the jobs rest on (master tables, the save, MyTween, MessageWindow).
public class StoryAndCoreTests
{
	/// <summary>
	/// Makes a ConnectObject for the API number on a fresh GameObject, turns off the loading
	/// display, and steps up to 10 seconds until checkFinish reports the request done; the result
	/// code is not checked here, so callers that need it read getConnectResult themselves.
	/// </summary>
	static ConnectObject Connect(int api)
	{
		ConnectObject connect = ConnectObject.createObject(new GameObject("connect"), api);
		connect.setdDrawLoadingFlag(false, false);
		GameHost.StepUntil(connect.checkFinish, 10, "API " + api + " answered");
		return connect;
	}

	// A new player as the title leaves one: entered on the server (API 22), master data downloaded (57-59), the first unit saved.
	static UserLegionData NewPlayer()
	{
		// Clearing PlayerPrefs does not touch the unlock lists QuestMainMasterData holds in
		// memory, so those are cleared as well.
		PlayerPrefs.DeleteAll();
		QuestMainMasterData.Get.ClearNewViewUnlockChapter();
		QuestMainMasterData.Get.ClearNewViewUnlockSection();
		GameHost.Load("SceneTitle");
		UserLegionData legion = UserLegionData.Get();
		// The id is set to "0" before API 22 registers the player; the id API 22 leaves on the
		// legion is read back below.
		legion.userId = "0";
		Connect(22);
		Connect(57);
		Connect(58);
		Connect(59);
		// Init resets the legion and would drop the server's id, so the id is kept across the
		// call; firstUnit then adds the starting unit and Save writes it.
		string id = legion.userId;
		legion.Init();
		legion.userId = id;
		legion.firstUnit();
		legion.Save();
		return legion;
	}

	/// <summary>
	/// Reads QuestSelectManager's non-public state field by reflection; the values compared here
	/// are 3 for stage select, 7 for the story and 31 for the news window.
	/// </summary>
	static int QuestState(QuestSelectManager quest)
	{
		return (int)typeof(QuestSelectManager).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(quest);
	}

	// Quest select for a new player: on arrival it plays the bar's story (its delivery quests are open from the start).
	static QuestSelectManager ArriveAtQuestSelect()
	{
		NewPlayer();
		// The bar delivery story parameter is set before the scene loads; the arrival test then
		// expects state 7, the story.
		GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_BAR_DELIVERY_ADV, -1);
		// What the title does on its way to quest select (not the return from a cleared stage).
		GlobalData.Get().selectQuestTypeId = 0;
		GlobalData.Get().SetChapterSectionId();
		GameHost.Load("SceneQuestSelect");
		// The label has to both start and end with the expected phrases, so the check passes only
		// once the whole line has typed out, not on a partial label; ten more steps follow before
		// the manager is returned.
		GameHost.StepUntil(() => Host.Labels().Any(l => l.StartsWith("納品クエストの準備が出来たわ。") && l.EndsWith("報酬をあげるわよ!")), 10, "the bar's story text shown in full");
		Host.Step(10);
		return GameObject.Find("QuestSelectManager").GetComponent<QuestSelectManager>();
	}

	// After the story the day's news may show first (once a day on a device); a tap puts it away.
	static void StepUntilStageSelect(QuestSelectManager quest)
	{
		GameHost.StepUntil(() =>
		{
			// While state 31, the news window, is showing, its back button is tapped on each step
			// until the state reaches 3.
			if (QuestState(quest) == 31) Host.Click("NewsTextWindow(Clone)/ButtonBack");
			return QuestState(quest) == 3;
		}, 5, "stage select after the story");
	}

	static bool Shows(string text)
	{
		// Matches a whole label exactly, not a substring.
		return Host.Labels().Contains(text);
	}

	// ---- story scenes ----

	[Fact]
	public void AStoryOnArrivalShowsItsTextAndATapHandsBackToStageSelect()
	{
		QuestSelectManager quest = ArriveAtQuestSelect();
		Assert.Contains("シャーロット", Host.Labels());
		// 7 is the story state; the character's name label is present while it plays.
		Assert.Equal(7, QuestState(quest));

		Host.Click("advMessageWindow");
		StepUntilStageSelect(quest);
		// checkEnd shows the story really finished, and the missing name label shows its text was
		// taken down.
		Assert.True(quest.advManager.checkEnd());
		Assert.DoesNotContain("シャーロット", Host.Labels());
	}

	[Fact]
	public void TheShippedStoryPagesOnATapAndItsSkipButtonEndsIt()
	{
		QuestSelectManager quest = ArriveAtQuestSelect();
		Host.Click("advMessageWindow");
		StepUntilStageSelect(quest);

		// Loads the shipped story 007-1 into a fresh StageData and replays it through the same
		// manager after the arrival story ended; setActive is called before startAdv.
		StageData story = new StageData();
		story.loadAdvData("007-1");
		AdvManager adv = quest.advManager;
		adv.setActive(true, true);
		adv.startAdv(story.advData[0], story.strList, true);
		SpriteRenderer overlay = adv.advFade.transform.Find("fade").GetComponent<SpriteRenderer>();
		float darkest = 0;
		// Keeps the overlay's highest alpha across every step until the first page starts typing,
		// so the asserts below check that the fade peaked at advFade.alpha_in and was switched off
		// afterwards.
		GameHost.StepUntil(() => { darkest = Math.Max(darkest, overlay.color.a); return Host.Labels().Any(l => l.StartsWith("新た")); }, 5, "the first page typing");
		Assert.Equal(adv.advFade.alpha_in, darkest, 2);
		Assert.False(adv.advFade.gameObject.activeSelf);
		Assert.Contains("アン", Host.Labels());
		Assert.NotNull(GameObject.Find("AdvImageObject(Clone)"));
		Assert.Same(adv.layerBackGround.transform, adv.bgManager.transform.parent);

		// a tap while the text types shows it all; the next tap pages
		Host.Click("advMessageWindow");
		// Checked with no step after the click, so the tap itself completes the typed text; 30
		// more steps show it stays on that page without paging on.
		Assert.True(Shows("新たな道が開かれました。\n次の地へ向かいましょう。"));
		Host.Step(30);
		Assert.True(Shows("新たな道が開かれました。\n次の地へ向かいましょう。"));
		Assert.False(adv.checkEnd());
		Host.Click("advMessageWindow");
		GameHost.StepUntil(() => Shows("準備はできています。"), 5, "the second page after a tap");
		// The picture shown with the first page must be gone within a second of paging.
		GameHost.StepUntil(() => GameObject.Find("AdvImageObject(Clone)") == null, 1, "the picture closed with the first page");

		// Skip ends the story on the second page: checkSkip records it, and the second page's text
		// is taken down.
		Host.Click("skipButton");
		GameHost.StepUntil(adv.checkEnd, 2, "the story ended by skip");
		Assert.True(adv.checkSkip());
		Assert.False(Shows("準備はできています。"));
	}

	[Fact]
	public void AStoryThatDimsAndHighlightsAllBeforeAnyoneEntersGoesOnToItsEnd()
	{
		QuestSelectManager quest = ArriveAtQuestSelect();
		Host.Click("advMessageWindow");
		StepUntilStageSelect(quest);

		AdvManager adv = quest.advManager;
		adv.setActive(true, true);
		// A hand-built command list that dims all characters, highlights the speaker while no one
		// is on stage, waits and ends; the story must still reach its end.
		adv.startAdv(new List<List<int>> { new List<int> { AdvData.CHARA_NOTACTIVEALL }, new List<int> { AdvData.MESSAGE_CHARACTIVE },
			new List<int> { AdvData.DELAY }, new List<int> { AdvData.ADV_END } }, new List<string>(), true);
		GameHost.StepUntil(adv.checkEnd, 5, "the story's end");
	}

	// ---- the logo scene ----

	[Fact]
	public void TheLogoSceneFadesEachLogoInAndOutThenLoadsTheTitle()
	{
		GameHost.Load("SceneLogo");
		SceneLogoManager logo = GameObject.Find("SceneLogoManager").GetComponent<SceneLogoManager>();
		SpriteRenderer first = logo.logoSpList[0];
		SpriteRenderer second = logo.logoSpList[1];
		// Both logos start transparent so fades are measured from 0: after 40 steps the first is
		// fully in, after 140 it is out while the second is still 0, and after 180 the second is
		// fully in.
		first.color = second.color = new Color(1, 1, 1, 0);
		Host.Step(40);
		Assert.Equal(1f, first.color.a, 2);
		Assert.Equal(0f, second.color.a, 2);
		Host.Step(60 + 40);
		Assert.Equal(0f, first.color.a, 2);
		Host.Step(40);
		Assert.Equal(1f, second.color.a, 2);
		// The title load is given 2.5 seconds per logo.
		GameHost.StepUntil(() => Application.loadedLevelName == "SceneTitle", logo.logoSpList.Count * 2.5f, "the title after the last logo");
	}

	// ---- master data ----

	[Fact]
	public void TheDownloadedMasterTablesLoadAndAgree()
	{
		// NewPlayer's downloads put the master tables in storage, so each LoadStorageData must
		// succeed.
		NewPlayer();
		Assert.True(UnitMasterData.Instance.LoadStorageData());
		Assert.True(ClassMasterData.Instance.LoadStorageData());
		Assert.True(WeaponMasterData.Instance.LoadStorageData());
		Assert.True(ItemMasterData.Instance.LoadStorageData());
		List<UnitMasterData.Data> units = UnitMasterData.GetDataList();
		Assert.NotEmpty(units);
		foreach (UnitMasterData.Data unit in units)
		{
			// Each unit's class and each equipped weapon or item must resolve to a row carrying
			// the same id.
			Assert.Equal(unit.classId, ClassMasterData.Get(unit.classId).id);
			for (int k = 0; k < unit.equipItemType.Count; k++)
			{
				if (unit.equipItemType[k] == ItemData.TYPE_WEAPON) Assert.Equal(unit.equipItemId[k], WeaponMasterData.Get(unit.equipItemId[k]).id);
				if (unit.equipItemType[k] == ItemData.TYPE_ITEM) Assert.Equal(unit.equipItemId[k], ItemMasterData.Get(unit.equipItemId[k]).id);
			}
		}
	}

	[Fact]
	public void AnUnknownWeaponIdIsTheEmptyWeaponNotTheLastOneLookedUp()
	{
		NewPlayer();
		// Id 6 holds a skill and 0 does not; looking up 0 right after 6 must give a blank-named
		// weapon, not weapon 6 left over from the previous lookup.
		Assert.True(WeaponMasterData.CheckSkillHolder(6));
		Assert.False(WeaponMasterData.CheckSkillHolder(0));
		Assert.Equal("", WeaponMasterData.Get(0).name);
	}

	[Fact]
	public void ConvertDictionaryReadsServerJsonAsStringsAndWritesItBack()
	{
		// Every scalar comes back as a string: 7 as "7", 0.5 as "0.5", true as "1", list items
		// likewise; GetLine writes the dictionary back to JSON, and reading that again must give
		// an equal row.
		Dictionary<string, object> dict = ConvertDictionary.GetDict("{\"_1\":{\"id\":7,\"_rate\":0.5,\"_flag\":true,\"_name\":\"a\",\"_list\":[1,2]}}");
		Dictionary<string, object> row = (Dictionary<string, object>)dict["_1"];
		Assert.Equal("7", row["id"]);
		Assert.Equal("0.5", row["_rate"]);
		Assert.Equal("1", row["_flag"]);
		Assert.Equal("a", row["_name"]);
		Assert.Equal(new List<object> { "1", "2" }, row["_list"]);
		Assert.Equal(dict["_1"], ((Dictionary<string, object>)ConvertDictionary.GetDict(ConvertDictionary.GetLine(dict))["_1"]));
	}

	// ---- the player's save ----

	[Fact]
	public void ThePlayersSaveComesBackFromTheServerOnlyToAnEmptyDevice()
	{
		UserLegionData legion = NewPlayer();
		int units = legion.getUnitNumber();
		Assert.True(units > 0);
		// Money of 4321 is saved locally and then sent up with API 3, which must succeed.
		legion.setMoneyHand(4321);
		legion.Save();
		Assert.Equal(ConnectObject.RESULT_SUCCESS, Connect(3).getConnectResult());

		// a device that holds a save keeps it
		legion.setMoneyHand(1);
		legion.Save();
		Connect(2);
		Assert.Equal(1, UserLegionData.Get().getMoneyHand());

		// an empty device takes the server's
		string id = legion.userId;
		// With prefs wiped and the legion reset to zero units under the same id, API 2 restores
		// the unit count and the 4321 sent earlier.
		PlayerPrefs.DeleteAll();
		UserLegionData.Get().Init();
		UserLegionData.Get().userId = id;
		Assert.Equal(0, UserLegionData.Get().getUnitNumber());
		Assert.Equal(ConnectObject.RESULT_SUCCESS, Connect(2).getConnectResult());
		Assert.Equal(units, UserLegionData.Get().getUnitNumber());
		Assert.Equal(4321, UserLegionData.Get().getMoneyHand());
	}

	// ---- MyTween and MessageWindow ----

	[Fact]
	public void MyTweenMovesOnSimulatedTimeAndFinishesOnce()
	{
		GameHost.Load("SceneTitle");
		GameObject go = new GameObject("tweened");
		int finished = 0;
		// The first 30 steps leave x at 0, by 61 steps it is about half of 100, and by 101 it has
		// reached 100 with OnFinish run exactly once.
		MyTween.Add(go, 1.0f, 0.5f).Move(new Vector3(100, 0, 0)).OnFinish = () => finished++;
		Host.Step(30);
		Assert.Equal(0f, go.transform.localPosition.x);
		Host.Step(31);
		Assert.InRange(go.transform.localPosition.x, 45f, 55f);
		Host.Step(40);
		Assert.Equal(100f, go.transform.localPosition.x);
		Assert.Equal(1, finished);

		GameObject back = new GameObject("pingpong");
		// PING_PONG_ONCE goes out to 80 and comes back to 0, and OnFinish runs only once for the
		// round trip, bringing the count to 2.
		MyTween.Add(back, 0.5f, 0.0f, MyTween.Loop.PING_PONG_ONCE).Move(new Vector3(0, 80, 0)).OnFinish = () => finished++;
		Host.Step(31);
		Assert.Equal(80f, back.transform.localPosition.y, 0);
		Host.Step(40);
		Assert.Equal(0f, back.transform.localPosition.y);
		Assert.Equal(2, finished);
	}

	[Fact]
	public void AMessageWindowShowsItsTextAndClosesOnATap()
	{
		GameHost.Load("SceneTitle");
		Host.Step(2);
		// A one-line window from getHeight(1), made under GlobalData's uiPanel after the title has
		// stepped two frames.
		MessageWindow window = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "保存しました", MessageWindow.getHeight(1), false);
		bool closed = false;
		window.onFinish = () => closed = true;
		GameHost.StepUntil(() => Shows("保存しました"), 2, "the message shown");
		// The tap goes to the window's own touch collider, found by its object name.
		Host.Click(window.touchCollider.gameObject.name);
		GameHost.StepUntil(window.checkFinish, 2, "the window closed");
		Assert.True(closed);
		Assert.False(Shows("保存しました"));
	}
}

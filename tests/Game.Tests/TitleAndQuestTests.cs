/*
 * Plays the title and quest select scenes as a player would, tapping again every 90 steps until
 * the screen answers, and reading managers' non-public state fields through Live and State. Setup
 * helpers build on each other: NewDevice wipes the save and in-memory quest data,
 * TitleToInitChoice reaches the new-game or hand-over choice, and FirstLaunch runs the terms, name
 * entry and downloads. ReturningPlayerToQuestSelect sets the first stage as played and re-enters
 * quest select through QuestSelectReady. Rule tests skip the screens: RegisterPlayer and PlayStage
 * call the server APIs directly through Connect, which fails unless each answer succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// The first launch and the return to the title, the quest select hub and the quest progress the server hands the client.
public class TitleAndQuestTests
{
	// SceneTitleManager's states
	const int TitleWait = 5, TitleNameInput = 6, TitleNameConfirm = 7, TitleNameError = 8, TitleTouchWait = 12, TitleInheritInput = 21, TitleInitConfirm = 23, TitleAgreement = 26;
	// QuestSelectManager's states
	const int QuestStageSelect = 3, QuestClear = 5, QuestEventAdv = 7, QuestViewNews = 31;

	/// <summary>
	/// Gets the live MonoBehaviours by invoking the non-public static Behaviours method of
	/// UnityEngine.Engine, found in the assembly that defines GameObject.
	/// </summary>
	static List<MonoBehaviour> Live()
	{
		MethodInfo behaviours = typeof(GameObject).Assembly.GetType("UnityEngine.Engine").GetMethod("Behaviours", BindingFlags.NonPublic | BindingFlags.Static);
		return (List<MonoBehaviour>)behaviours.Invoke(null, null);
	}

	/// <summary>
	/// Returns -1 when no T is live, so a wait on a state keeps stepping until the scene exists
	/// instead of throwing.
	/// </summary>
	static int State<T>() where T : MonoBehaviour
	{
		T manager = Live().OfType<T>().FirstOrDefault();
		return manager == null ? -1 : (int)typeof(T).GetField("state", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
	}

	/// <summary>
	/// Title waits default to 10 seconds; the first wait after a load is given 60.
	/// </summary>
	static void StepUntilTitle(int state, float seconds = 10) { GameHost.StepUntil(() => State<SceneTitleManager>() == state, seconds, "title state " + state); }

	static void StepUntilScene(string scene, float seconds = 30) { GameHost.StepUntil(() => Application.loadedLevelName == scene, seconds, scene); }

	// Windows take taps once they are open: the player taps again until the screen answers.
	static void ClickUntil(string name, Func<bool> answered, string what, float seconds = 10)
	{
		// answered is checked before any tap, so no extra tap lands once the screen has moved on;
		// because frame starts at 0, the first tap goes on the first step and then every 90th, and
		// only while an object of that name exists.
		int frame = 0;
		// On timeout the message is rethrown with the loaded scene, both managers' states (-1
		// where absent) and all labels, to show where the flow stopped.
		try
		{
			GameHost.StepUntil(() =>
			{
				if (answered()) return true;
				if (frame++ % 90 == 0 && GameObject.Find(name) != null) Host.Click(name);
				return false;
			}, seconds, what);
		}
		catch (TimeoutException e) { throw new TimeoutException(e.Message + " (" + Application.loadedLevelName + " in state " + State<SceneTitleManager>() + "/" + State<QuestSelectManager>() + ": " + string.Join("|", Host.Labels()) + ")"); }
	}

	static void ClickUntilTitle(string name, int state) { ClickUntil(name, () => State<SceneTitleManager>() == state, "title state " + state); }

	/// <summary>
	/// Substring match that skips null labels.
	/// </summary>
	static bool Shown(string text) { return Host.Labels().Any(l => l != null && l.Contains(text)); }

	// A player's typing into the shown input field.
	static void TypeName(string text) { Live().OfType<InputNameWindow>().First().inputNameForm.value = text; }

	/// <summary>
	/// Sets the value of the private inputForm on the first live hand-over window, as typing would.
	/// </summary>
	static void TypeCode(string text)
	{
		InheritInputWindow window = Live().OfType<InheritInputWindow>().First();
		((UIInput)typeof(InheritInputWindow).GetField("inputForm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).value = text;
	}

	/// <summary>
	/// Object paths of the exec buttons in the name window and the hand-over code window.
	/// </summary>
	const string NameExec = "inputNameWindow/View/ButtonExec", CodeExec = "inheritInputWindow/View/Buttons/ButtonExec";

	// A new install: no save on the device, nothing the app keeps in memory from an earlier player.
	static void NewDevice()
	{
		PlayerPrefs.DeleteAll();
		// Load after DeleteAll reads an empty save; the name, params and unlock lists are reset
		// because they persist in memory from test to test.
		UserLegionData.Get().Load();
		UserLegionData.Get().userName = "";
		GeneralParamData.Get.InitParam();
		QuestMainMasterData.Get.ClearNewViewUnlockChapter();
		QuestMainMasterData.Get.ClearNewViewUnlockSection();
	}

	// The title of a new player up to the new-game / hand-over choice.
	static void TitleToInitChoice()
	{
		NewDevice();
		GameHost.Load("SceneTitle");
		StepUntilTitle(TitleWait, 60);
		// Tapping touchArea leads from the waiting title to state 23, the new-game or hand-over
		// choice.
		ClickUntilTitle("touchArea", TitleInitConfirm);
	}

	// New game, terms accepted, master data downloaded, then the name entry.
	static void FirstLaunchToNameEntry()
	{
		TitleToInitChoice();
		// InitButton opens the terms (26); ButtonYes accepts them and, after the master download,
		// reaches name input (6).
		ClickUntilTitle("InitButton", TitleAgreement);
		ClickUntilTitle("ButtonYes", TitleNameInput);
	}

	static void FirstLaunch(string name)
	{
		FirstLaunchToNameEntry();
		TypeName(name);
		// The typed name goes to the confirm (7); ButtonYes starts the downloads, given 30 seconds
		// to reach state 12, and one more tap moves the title off 12.
		ClickUntilTitle(NameExec, TitleNameConfirm);
		ClickUntil("ButtonYes", () => State<SceneTitleManager>() == TitleTouchWait, "downloads", 30);
		ClickUntil("touchArea", () => State<SceneTitleManager>() != TitleTouchWait, "tap after the downloads");
	}

	// A player who has played the first stage (the battle's clear sets FIRST_STAGE_STATE) starts the app again.
	static void ReturningPlayerToQuestSelect()
	{
		FirstLaunch("Hero");
		// Waiting for the battle makes sure the first launch has finished before FIRST_STAGE_STATE
		// is set to 1, which makes the next title tap go to quest select.
		StepUntilScene("SceneBattleField");
		GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.FIRST_STAGE_STATE, 1);
		GameHost.Load("SceneTitle");
		StepUntilTitle(TitleWait, 60);
		ClickUntil("touchArea", () => Application.loadedLevelName == "SceneQuestSelect", "quest select", 30);
		QuestSelectReady();
	}

	// Quest select waits for the player; the talk, the unlock notices and the day's news it shows on entry are skipped or tapped away.
	static void QuestSelectReady()
	{
		// Fade is tapped every 90 steps; each step also skips the story (7) or closes the news
		// (31) if shown, until state 3, then 60 more steps let stage select settle.
		ClickUntil("Fade", () =>
		{
			if (State<QuestSelectManager>() == QuestEventAdv) Host.Click("skipButton");
			if (State<QuestSelectManager>() == QuestViewNews) Host.Click("NewsTextWindow(Clone)/ButtonBack");
			return State<QuestSelectManager>() == QuestStageSelect;
		}, "quest select waits for the player", 30);
		Host.Step(60);
	}

	// A request the way the game's screens send it, answered by the server stand-in.
	static ConnectObject Connect(int api, Dictionary<string, object> param = null)
	{
		// Each call gets a new holder object; dicSendParam carries the request's parameters, null
		// for none, and any answer other than RESULT_SUCCESS fails the test.
		GameObject holder = new GameObject("TitleAndQuestTests");
		ConnectObject connect = ConnectObject.createObject(holder, api);
		connect.setdDrawLoadingFlag(false, false);
		connect.dicSendParam = param;
		GameHost.StepUntil(connect.checkFinish, 10, "api " + api + " answered");
		Assert.Equal(ConnectObject.RESULT_SUCCESS, connect.getConnectResult());
		return connect;
	}

	// A new player registered the way the title does it (API 22 as a guest, then the state).
	static void RegisterPlayer(string name)
	{
		// The logo scene is loaded before the wipe; exec_check_word_name is the name API 22
		// registers, 58 and 59 download master data, and 1 fetches the quest state.
		GameHost.Load("SceneLogo");
		NewDevice();
		UserLegionData.Get().Init();
		ConnectObject.exec_check_word_name = name;
		Connect(22);
		Connect(58);
		Connect(59);
		Connect(1);
	}

	static void PlayStage(int chapterId, int stageId, bool cleared)
	{
		GlobalData.Get().selectQuestTypeId = 0;
		GlobalData.Get().selectChapterId = chapterId;
		GlobalData.Get().selectStageId = stageId;
		// API 4 starts the stage chosen in GlobalData and API 5 reports its result, with
		// selectStageClearFlag 1 for a clear and 2 for a loss.
		Connect(4);
		GlobalData.Get().selectStageClearFlag = cleared ? 1 : 2;
		Connect(5);
	}

	// ---- the jobs ----

	[Fact]
	public void First_launch_goes_through_terms_name_and_downloads_to_the_first_stage()
	{
		FirstLaunch("Hero");
		StepUntilScene("SceneBattleField");
		Assert.Equal("Hero", UserLegionData.Get().userName);
		// initializeState 1 and the selected data id 001-1 show the first launch ended at the
		// first stage.
		Assert.Equal(1, UserLegionData.Get().initializeState);
		Assert.Equal("001-1", GlobalData.Get().selectStageDataId);
		Assert.NotEmpty(UserLegionData.Get().getUnitList());
	}

	[Fact]
	public void Returning_player_goes_from_the_title_to_quest_select()
	{
		ReturningPlayerToQuestSelect();
		Assert.True(Shown("旅立ち"));
		Assert.True(Shown("Hero"));
	}

	[Fact]
	public void Quest_select_section_details_and_sortie_load_the_battle()
	{
		ReturningPlayerToQuestSelect();
		// Tapping the second section container opens its details; the exec button there must load
		// the battle for stage 1.
		ClickUntil("QuestSelectSectionContainer2(Clone)", () => Shown("出発しますか？"), "section details");
		Assert.True(Shown("森の入口"));
		ClickUntil("ButtonExec", () => Application.loadedLevelName == "SceneBattleField", "sortie", 30);
		Assert.Equal(1, GlobalData.Get().selectStageId);
		Assert.Equal("001-1", GlobalData.Get().selectStageDataId);
	}

	[Fact]
	public void Side_menu_leads_to_the_camp()
	{
		ReturningPlayerToQuestSelect();
		// Button1 on the side menu leads to the camp.
		ClickUntil("Button1", () => Application.loadedLevelName == "SceneCamp", "camp", 30);
		GameHost.StepUntil(() => Shown("キャンプ"), 5, "camp title");
	}

	// The event's progress comes with the state answer (the name entry deletes what the master download set): its plate shows on the
	// event tab, and the ranking button on it leads to the ranking.
	[Fact]
	public void Event_tab_shows_the_event_whose_ranking_button_leads_to_the_ranking()
	{
		ReturningPlayerToQuestSelect();
		ClickUntil("ButtonEvent", () => Shown("腕試し"), "event plate");
		ClickUntil("QuestSelectRankingButton(Clone)", () => Application.loadedLevelName == "SceneRanking", "ranking", 30);
		GameHost.StepUntil(() => Shown("あなたの順位"), 10, "own rank");
	}

	// ---- the rules they rest on ----

	[Fact]
	public void Main_quest_opens_section_after_section_and_flags_only_a_first_clear()
	{
		RegisterPlayer("Rule");
		// A fresh player has chapter 1 and section 1 open and section 2 locked.
		Assert.False(QuestPlayData.Get.GetMainChapter(1).lockFlg);
		Assert.False(QuestPlayData.Get.GetMainSection(1).lockFlg);
		Assert.True(QuestPlayData.Get.GetMainSection(2).lockFlg);
		Assert.Equal(1, QuestMainMasterData.Get.GetChapterList(true, true)[0].id);

		// A loss leaves the section clear flag at 0; the first clear sets it to 1 but not the
		// chapter flag, which waits for stage 1-2.
		PlayStage(1, 1, false);
		Assert.Equal(0, GlobalData.Get().quest_select_section_clear_flag);
		PlayStage(1, 1, true);
		Assert.Equal(1, GlobalData.Get().quest_select_section_clear_flag);
		Assert.Equal(0, GlobalData.Get().quest_select_chapter_clear_flag);
		// The unlock list is cleared before API 1 so that it holds only section 2, the one this
		// clear opened.
		QuestMainMasterData.Get.ClearNewViewUnlockSection();
		Connect(1);
		Assert.False(QuestPlayData.Get.GetMainSection(2).lockFlg);
		Assert.True(QuestPlayData.Get.GetMainSection(1).clearFlg);
		Assert.Equal(new List<int> { 2 }, QuestMainMasterData.Get.GetNewViewUnlockSection());

		// Clearing 1-1 again is not a first clear, so the flag is 0; clearing 1-2 sets the chapter
		// flag, which API 1 turns into chapter 1's clearFlg.
		PlayStage(1, 1, true);
		Assert.Equal(0, GlobalData.Get().quest_select_section_clear_flag);
		PlayStage(1, 2, true);
		Assert.Equal(1, GlobalData.Get().quest_select_chapter_clear_flag);
		Connect(1);
		Assert.True(QuestPlayData.Get.GetMainChapter(1).clearFlg);
	}

	[Fact]
	public void Chapter_list_hides_locked_hidden_chapters_and_shows_locked_ones_without_sections()
	{
		RegisterPlayer("Rule");
		Dictionary<string, object> chapters = new Dictionary<string, object>();
		Dictionary<string, object> sections = new Dictionary<string, object>();
		// Three chapters with one section each, every field "0" unless set: chapter 1 unlocked, 2
		// locked but displayed, 3 locked with DISP 0.
		string[] names = { "id", "chapter", "reward_type_1", "reward_id_1", "reward_num_1", "reward_type_2", "reward_id_2", "reward_num_2", "pos_x", "pos_y", "BEGIN", "CLEAR" };
		foreach (int id in new[] { 1, 2, 3 })
		{
			Dictionary<string, object> chapter = names.ToDictionary(n => n, n => (object)"0");
			chapter["id"] = chapter["chapter"] = id.ToString();
			chapter["title"] = chapter["detail"] = chapter["recommend_lv"] = "";
			chapter["LOCK"] = id == 1 ? "0" : "1";
			chapter["DISP"] = id == 3 ? "0" : "1";
			chapters["_" + id] = chapter;
			Dictionary<string, object> section = names.ToDictionary(n => n, n => (object)"0");
			section["id"] = (10 + id).ToString();
			section["chapter_id"] = id.ToString();
			section["section"] = "1";
			section["title"] = section["res_name"] = section["recommend_lv"] = "";
			foreach (string n in new[] { "used_stamina", "rate_drop_item", "rate_drop_gold", "rate_drop_exp", "LOCK" }) section[n] = "0";
			section["DISP"] = "1";
			sections["_" + id] = section;
		}
		QuestMainMasterData.Get.LoadServerData(chapters, sections);

		List<QuestMainMasterData.ChapterData> shown = QuestMainMasterData.Get.GetChapterList(true, true);
		// With both flags true the list holds chapters 1 and 2, and locked chapter 2 carries no
		// sections; with the second flag false only chapter 1 is listed.
		Assert.Equal(new[] { 1, 2 }, shown.Select(c => c.id));
		Assert.Single(shown[0].dicSection);
		Assert.Empty(shown[1].dicSection);
		Assert.Equal(new[] { 1 }, QuestMainMasterData.Get.GetChapterList(true, false).Select(c => c.id));
	}

	[Fact]
	public void Name_entry_refuses_an_empty_name_and_asks_again()
	{
		FirstLaunchToNameEntry();
		// An empty name leads to state 8 with the refusal; tapping it away returns to name input,
		// and the user id is still "0", so nothing was registered.
		TypeName("");
		ClickUntilTitle(NameExec, TitleNameError);
		GameHost.StepUntil(() => Shown("入力されていません。"), 5, "empty name refused");
		ClickUntilTitle("touchCollider", TitleNameInput);
		Assert.Equal("0", UserLegionData.Get().userId);
	}

	[Fact]
	public void Hand_over_refuses_a_wrong_code_and_takes_the_player_over_with_the_right_one()
	{
		RegisterPlayer("Old");
		string userId = UserLegionData.Get().userId;
		// API 47 with type 1 issues a hand-over code for the registered player, read from
		// inherit_info in the reply.
		ConnectObject issue = Connect(47, new Dictionary<string, object> { { "type", 1 } });
		string code = (string)((Dictionary<string, object>)issue.parseMsg["inherit_info"])["inherit_code"];

		// TitleToInitChoice wipes the device, so the current id differs from the old one until the
		// right code restores it; a wrong code keeps the title in state 21.
		TitleToInitChoice();
		ClickUntilTitle("InheritButton", TitleInheritInput);
		TypeCode("WRONGCODE1");
		ClickUntil(CodeExec, () => Shown("入力された引き継ぎコードに該当するデータがありません。"), "wrong code refused");
		Assert.Equal(TitleInheritInput, State<SceneTitleManager>());
		Assert.NotEqual(userId, UserLegionData.Get().userId);

		TypeCode(code);
		ClickUntil(CodeExec, () => Shown("引き継ぎに成功しました。"), "hand-over accepted");
		Assert.Equal(userId, UserLegionData.Get().userId);
	}

	[Fact]
	public void Quest_select_after_a_first_clear_plays_the_clear_and_tells_the_unlocked_section()
	{
		ReturningPlayerToQuestSelect();
		PlayStage(1, 1, true);
		GameHost.Load("SceneQuestSelect");
		// Loading quest select after a first clear shows the clear (5), and by then the section
		// clear flag is 0 again; a Fade tap then brings the notice for stage 1-2.
		GameHost.StepUntil(() => State<QuestSelectManager>() == QuestClear, 10, "stage clear shown");
		Assert.Equal(0, GlobalData.Get().quest_select_section_clear_flag);
		ClickUntil("Fade", () => Shown("ストーリー ステージ1-2\nが開放されました。"), "unlock notice for stage 1-2", 30);
	}

	// The shipped story has one chapter: clearing its last stage clears it with no next chapter to go on to.
	[Fact]
	public void Quest_select_after_clearing_the_last_chapter_plays_the_clear_and_waits_for_the_player()
	{
		ReturningPlayerToQuestSelect();
		// Clearing 1-1 and 1-2 finishes chapter 1; after the chapter clear shows, quest select
		// must still come to wait in stage select.
		PlayStage(1, 1, true);
		PlayStage(1, 2, true);
		GameHost.Load("SceneQuestSelect");
		GameHost.StepUntil(() => State<QuestSelectManager>() == QuestClear, 10, "chapter clear shown");
		QuestSelectReady();
	}
}

// The start: the engine host's part only (shared/DESIGN.md "The start"): it starts the server stand-in,
// names each scene's manager class, loads the first scene and runs the steps it is given. No game logic here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using StandIn;

public static class Program
{
	// One line a scene: its name and its manager classes (looked up by name, so a scene whose class is not in the build is told).
	static readonly Dictionary<string, string> sceneClasses = new Dictionary<string, string> {
		{ "SceneLogo", "SceneLogoManager" },
		{ "SceneTitle", "SceneTitleManager" },
		{ "SceneTransition", "SceneTransition" },
		{ "SceneQuestSelect", "QuestSelectManager" },
		{ "SceneBattleField", "GameManager" },
		{ "SceneBar", "SceneBarManager" },
		{ "SceneCamp", "SceneCampManager" },
		{ "SceneClassChange", "SceneClassChangeManager" },
		{ "SceneJemShop", "SceneJemShopManager" },
		{ "SceneMonster", "SceneMonsterManager" },
		{ "SceneShop", "SceneShopManager" },
		{ "SceneWeaponClaft", "SceneWeaponClaftManager" },
		{ "SceneRanking", "SceneRankingManager" },
		{ "SceneInfomation", "SceneInformationManager" },
		{ "SampleScene", "SampleSceneGUI StopCAM VisibleBG" },
	};

	public static void NameScenes()
	{
		Assembly game = Assembly.Load("Game");
		foreach (var scene in sceneClasses)
		{
			Type[] types = Array.ConvertAll(scene.Value.Split(' '), game.GetType);
			if (Array.IndexOf(types, null) < 0) Host.Scenes[scene.Key] = types;
		}
	}

	// A screen point "X,Y" of a step.
	static float[] Point(string text)
	{
		return Array.ConvertAll(text.Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
	}

	static int Main(string[] args)
	{
		NameScenes();
		int i = 0;
		string first = "SceneLogo";
		if (args.Length > 0 && !args[0].StartsWith("--")) first = args[i++];
		if (!Host.Scenes.ContainsKey(first))
		{
			Console.WriteLine("scene " + first + ": " + (sceneClasses.TryGetValue(first, out string name) ? "its class " + name + " is not in the build yet" : "no such scene"));
			return 1;
		}
		var server = new GameServer();
		server.Start();
		try
		{
			Host.LoadScene(first);
			for (; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--wait": Host.Step((int)Math.Round(double.Parse(args[++i], CultureInfo.InvariantCulture) * 60)); break;
				case "--click": Host.Click(args[++i]); Host.Step(1); break;
				case "--tap":
					float[] xy = Point(args[++i]);
					Host.Tap(xy[0], xy[1]);
					Host.Step(1);
					break;
				case "--drag":
					float[] from = Point(args[++i]), to = Point(args[++i]);
					Host.Drag(from[0], from[1], to[0], to[1]);
					Host.Step(1);
					break;
				case "--type": Host.Type(args[i + 1], args[i + 2]); i += 2; Host.Step(1); break;
				case "--labels": foreach (string label in Host.Labels()) Console.WriteLine("label: " + label); break;
				default: Console.WriteLine("unknown step: " + args[i]); return 2;
				}
			}
		}
		finally
		{
			server.Stop();
		}
		return 0;
	}
}

using System;
using System.IO;
using StandIn;
using UnityEngine;

// Test helper: the start's part for a test: the server stand-in (once) and the scene table; then the scene.
public static class GameHost
{
	static GameServer server;

	public static void Load(string scene)
	{
		if (server == null)
		{
			server = new GameServer();
			server.Start();
			Program.NameScenes();
		}
		Host.LoadScene(scene);
	}

	// Steps frames until the condition holds; fails the test after the given simulated seconds.
	public static void StepUntil(Func<bool> condition, float seconds, string what)
	{
		for (int frame = 0; frame < seconds * 60; frame++)
		{
			if (condition()) return;
			Host.Step(1);
		}
		if (!condition()) throw new TimeoutException(what + " did not happen within " + seconds + " s");
	}
}

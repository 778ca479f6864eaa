using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The story scenes, the logo scene, and the core and data rules the jobs rest on.
public class StoryAndCoreTests
{
	[Fact]
	public void AStoryScriptShowsItsTextPagesOnATapAndEnds()
	{
		GameHost.Load("SceneTitle");
		Host.Scenes["SceneAdv"] = new[] { typeof(AdvManager) };
		Host.LoadScene("SceneAdv");
		Host.Step(1);
		AdvManager adv = GameObject.Find("AdvManager").GetComponent<AdvManager>();
		StageData story = new StageData();
		story.loadAdvData("007-1");
		adv.setActive(true, true);
		adv.startAdv(story.advData[0], story.strList, true);
		for (int i = 0; i < 10; i++) { Host.Step(30); Console.WriteLine("state " + adv.state + " " + string.Join("|", Host.Labels())); }
		Host.Click("advMessageWindow");
		for (int i = 0; i < 10; i++) { Host.Step(30); Console.WriteLine("state " + adv.state + " " + string.Join("|", Host.Labels())); }
		Host.Click("advMessageWindow");
		for (int i = 0; i < 10; i++) { Host.Step(30); Console.WriteLine("state " + adv.state + " " + string.Join("|", Host.Labels())); }
	}
}

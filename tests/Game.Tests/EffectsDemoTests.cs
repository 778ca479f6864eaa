using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EffectsDemoTests
{
	[Fact]
	public void AButtonOfTheDemoSpawnsItsEffect()
	{
		GameHost.Load("SampleScene");
		Host.Step(1);
		SampleSceneGUI demo = GameObject.Find("SampleSceneGUI").GetComponent<SampleSceneGUI>();
		Host.Click("GroundHit01");
		Host.Step(1);
		GameObject effect = GameObject.Find(demo.effect01.name + "(Clone)");
		Assert.NotNull(effect);
		Assert.Equal(new Vector3(0, 0.1f, 0), effect.transform.position);
	}
}

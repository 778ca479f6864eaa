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
		// One frame lets the scene's objects start before the GUI component is looked up.
		Host.Step(1);
		SampleSceneGUI demo = GameObject.Find("SampleSceneGUI").GetComponent<SampleSceneGUI>();
		Host.Click("GroundHit01");
		Host.Step(1);
		// An instantiated copy takes the prefab's name plus "(Clone)". The button's spawn is
		// expected at (0, 0.1, 0).
		GameObject effect = GameObject.Find(demo.effect01.name + "(Clone)");
		Assert.NotNull(effect);
		Assert.Equal(new Vector3(0, 0.1f, 0), effect.transform.position);
	}

	[Fact]
	public void ADeadTimeEffectLivesItsTimeThenGoes()
	{
		GameHost.Load("SampleScene");
		GameObject effect = new GameObject("Effect");
		effect.SetActive(false);
		effect.AddComponent<DeadTime>().deadTime = 2f;
		effect.SetActive(true);
		// At 60 frames per simulated second, 2 s is 120 frames. After 115 frames the object must
		// still exist; after 125 it must be gone.
		Host.Step(115);
		Assert.True(effect != null);
		Host.Step(10);
		Assert.True(effect == null);
	}

	[Fact]
	public void EffectsDestroyThemselvesOnlyOnceSpent()
	{
		GameHost.Load("SampleScene");
		GameObject shuriken = new GameObject("Shuriken");
		shuriken.AddComponent<ParticleSystem>().Play();
		shuriken.AddComponent<CFX_AutoDestructShuriken>();
		GameObject pooled = new GameObject("Pooled");
		ParticleSystem pooledParticles = pooled.AddComponent<ParticleSystem>();
		pooledParticles.Play();
		pooled.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		GameObject group = new GameObject("Group");
		GameObject child = new GameObject("Child");
		child.transform.parent = group.transform;
		group.AddComponent<CFX_AutodestructWhenNoChildren>();
		Host.Step(60);
		Assert.True(shuriken != null && pooled.activeSelf && group != null);

		// Stopping both particle systems and destroying the group's only child are what the three
		// components wait for. 31 frames are allowed for them to react.
		shuriken.GetComponent<ParticleSystem>().isPlaying = false;
		pooledParticles.isPlaying = false;
		Object.Destroy(child);
		Host.Step(31);
		Assert.True(shuriken == null && group == null);
		// With OnlyDeactivate the pooled object is hidden instead of destroyed, so the lines below
		// can replay it and expect the same cycle.
		Assert.True(pooled != null && !pooled.activeSelf);

		pooledParticles.Play();
		pooled.SetActive(true);
		Host.Step(60);
		Assert.True(pooled.activeSelf);
		pooledParticles.isPlaying = false;
		Host.Step(31);
		Assert.False(pooled.activeSelf);
	}

	[Fact]
	public void ClickingTheCameraOrBackgroundButtonTogglesIt()
	{
		GameHost.Load("SampleScene");
		GameObject cam = new GameObject("Main Camera");
		Animation anim = cam.AddComponent<Animation>();
		anim.Play();
		cam.AddComponent<StopCAM>().camAnim = anim;
		GameObject bg = new GameObject("BG");
		GameObject floor = new GameObject("Floor");
		floor.transform.parent = bg.transform;
		GameObject button = new GameObject("BGButton");
		button.AddComponent<VisibleBG>().BG = bg;

		// Each click toggles. The first pair stops the camera animation and hides BG together with
		// its child; the second pair restores both.
		Host.Click("Main Camera");
		Host.Click("BGButton");
		Assert.False(anim.isPlaying);
		Assert.False(bg.activeSelf || floor.activeSelf);
		Host.Click("Main Camera");
		Host.Click("BGButton");
		Assert.True(anim.isPlaying);
		Assert.True(bg.activeSelf && floor.activeSelf);
	}

	[Fact]
	public void DemoMoversGoBySimulatedSeconds()
	{
		GameHost.Load("SampleScene");
		GameObject spinner = new GameObject("Spinner");
		spinner.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0f, 90f, 0f);
		GameObject mover = new GameObject("Mover");
		CFX_Demo_RandomDirectionTranslate translate = mover.AddComponent<CFX_Demo_RandomDirectionTranslate>();
		translate.speed = 2f;
		translate.axis = Vector3.zero;
		translate.baseDir = new Vector3(1f, 0f, 0f);
		translate.gravity = true;
		// 60 frames make one simulated second. 90 degrees per second gives y = 90, and speed 2
		// along baseDir gives x = 2. One second of gravity puts y at Physics.gravity.y. Each value
		// is checked to one decimal.
		Host.Step(60);
		Assert.Equal(90f, spinner.transform.eulerAngles.y, 1);
		Assert.Equal(2f, mover.transform.position.x, 1);
		Assert.Equal(Physics.gravity.y, mover.transform.position.y, 1);
	}

	[Fact]
	public void APlayedTrailBuildsANarrowingRibbonUntilItsPointsExpire()
	{
		GameHost.Load("SampleScene");
		GameObject blade = new GameObject("Blade");
		Trail trail = blade.AddComponent<Trail>();
		trail.createPointInFrame = true;
		// The first frame is expected to add the MeshFilter whose mesh is read next.
		Host.Step(1);
		Mesh mesh = blade.GetComponent<MeshFilter>().mesh;
		trail.Play();
		// Four moved frames plus the closing frame give five points with two vertices each. That
		// makes four quads of six indices: (5 - 1) * 6 = 24.
		for (int i = 0; i < 4; i++)
		{
			Host.Step(1);
			blade.transform.position += new Vector3(0.5f, 0f, 0f);
		}
		Host.Step(1);
		int points = mesh.vertices.Length / 2;
		Assert.Equal(5, points);
		Assert.Equal((points - 1) * 6, mesh.triangles.Length);
		// Compares the width of vertex pair 2/3 with the newest pair. The newest must be wider,
		// but still below trailHeight.
		float oldest = (mesh.vertices[2] - mesh.vertices[3]).magnitude;
		float newest = (mesh.vertices[points * 2 - 2] - mesh.vertices[points * 2 - 1]).magnitude;
		Assert.True(oldest < newest && newest < trail.trailHeight);

		// After a simulated second every point has expired. A later move and two more frames must
		// not bring any point back.
		Host.Step(60);
		Assert.Empty(mesh.vertices);
		blade.transform.position += new Vector3(0.5f, 0f, 0f);
		Host.Step(2);
		Assert.Empty(mesh.vertices);
	}
}

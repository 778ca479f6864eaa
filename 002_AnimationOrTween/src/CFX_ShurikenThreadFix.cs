/*
 * On each enable, turns off emission on every particle system in this object and its children,
 * then one frame later turns emission back on and restarts them with their children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

    ParticleSystem[] systems;


	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem> ();

		foreach (ParticleSystem system in systems)
			system.enableEmission = false;


		StartCoroutine ("WaitFrame");

	}

	IEnumerator WaitFrame()
	{
		yield return null;

		foreach (ParticleSystem ps in systems)
		{
			ps.enableEmission = true;
			ps.Play (true);
		}
	}

}

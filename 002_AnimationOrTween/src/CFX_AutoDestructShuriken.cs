/*
 * Every 0.5 s checks whether the particle system or its children still have live particles, and
 * once none do, deactivates or destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour {

	public bool OnlyDeactivate;

	void OnEnable ()
	{
		// Restarted on each enable, because deactivating the object stops its coroutines.
		StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					this.gameObject.SetActive(false);
				}
				else
					GameObject.Destroy(this.gameObject);
				break;
			}
		}
	}
}

/*
 * Resets the shared material's _AddColor to opaque white when destroyed.
 */
using UnityEngine;

public class TitleAnn : MonoBehaviour {

	void OnDestroy()
	{
		GetComponent<Renderer>().sharedMaterial.SetColor("_AddColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
	}
}

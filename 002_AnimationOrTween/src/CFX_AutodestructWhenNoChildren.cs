using UnityEngine;

public class CFX_AutodestructWhenNoChildren : MonoBehaviour {

	
	// Update is called once per frame
	void Update () {
	
		// This also fires on the first frame if the object has no children then.
		if (transform.childCount == 0)
			Destroy(gameObject);
	
	}
}

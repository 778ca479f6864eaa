using UnityEngine;

public class CFX_AutoRotate : MonoBehaviour {

	public Vector3 rotation;
	public Space space = Space.Self; //local

	// Update is called once per frame
	void Update () {

		// rotation is in degrees per second per axis, so it does not depend on frame rate.
		transform.Rotate(rotation*Time.deltaTime, space);
	
	}
}

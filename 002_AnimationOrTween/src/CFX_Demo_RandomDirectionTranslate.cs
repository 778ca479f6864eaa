/*
 * Moves the object each frame in a random direction picked at Start, optionally adding gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour {

	public float speed = 30f;
	public bool gravity;
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;

	private Vector3 dir;



	// Use this for initialization
	void Start () {
	
		// All components start positive and aren't renormalized after masking. For example, (120,
		// 240, 60) normalizes to about (0.44, 0.87, 0.22), the default axis keeps (0, 0, 0.22),
		// and at speed 30 that is about 6.5 units per second.
		dir = new Vector3(Random.Range(0f, 360f), Random.Range(0f, 360f), Random.Range(0f, 360f)).normalized;
		dir.Scale(axis);
		dir += baseDir;


	}
	
	// Update is called once per frame
	void Update () {
	
		transform.Translate(dir * speed * Time.deltaTime);

		if (gravity)
			transform.Translate(Physics.gravity * Time.deltaTime);
	
	}
}

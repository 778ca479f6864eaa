/*
 * Spawns the BombNumberObject prefab under a parent and returns its component; Start, Update and
 * Init have empty bodies.
 */
using UnityEngine;

public class BombNumberObject : MonoBehaviour
{
	public BombNumberObject()
	{
	}
	
	void Start ()
	{
	}

	void Update ()
	{
	}
	
	private void Init()
	{
	}
	
	static public BombNumberObject CreateObject( GameObject _parent, float _x, float _y, bool _upFlag )
	{
		GameObject gameObj = (GameObject)Instantiate( Resources.Load( "Prefabs/Map/BombNumberObject" ), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		// Reading the local values before reparenting and writing them back afterwards makes (_x,
		// _y, -1) a position relative to _parent, because setting transform.parent alone keeps the
		// world pose.
		Vector3 position = gameObj.transform.localPosition;
		Quaternion rotation = gameObj.transform.localRotation;
		Vector3 scale = gameObj.transform.localScale;
		gameObj.transform.parent = _parent.transform;
		gameObj.transform.localPosition = position;
		gameObj.transform.localRotation = rotation;
		gameObj.transform.localScale = scale;
		
		BombNumberObject bombNumberObject = (BombNumberObject)gameObj.GetComponent( "BombNumberObject" );
		bombNumberObject.Init();
		return bombNumberObject;
	}
}

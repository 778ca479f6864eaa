/*
 * Number marker: CreateObject places the prefab at depth -10 under the parent, and Init switches
 * on the child named "number_" plus the given value and adds a flash effect to it. For 3 it looks
 * for "number_3"; the prefab needs such a child for every number passed in, or the GetComponent
 * call is made on a null transform.
 */
using UnityEngine;

public class HpNumberObject
:
MonoBehaviour
{
	SpriteRenderer sp;

	void Start ()
	{
	}

	void Init( int _number )
	{
		sp = transform.FindChild( "number_" + _number ).GetComponent<SpriteRenderer>();
		sp.gameObject.SetActive( true );
		sp.gameObject.AddComponent<MyHpNumberFlashEffect>();
	}

	void Update ()
	{
	}

	public static HpNumberObject CreateObject( GameObject _parent, int _number, float _x, float _y )
	{
		GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/MapUI/HpNumberObject"), new Vector3( _x, _y, -10 ), _parent.transform.localRotation );
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		//Attach
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		HpNumberObject script = obj.GetComponent<HpNumberObject>();
		script.Init( _number );
		
		return script;
	}
}

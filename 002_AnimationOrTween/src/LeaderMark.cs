/*
 * Flashing marker chosen by type: CreateObject parents the prefab, and Init activates one of four
 * children, adds a flash effect and keeps its sprite renderer. Types 1 and 2 pick "leadermark0"
 * and "leadermark1", and types 3 and 4 pick "targetmark0" and "targetmark1". Any other value shows
 * nothing and leaves the renderer null, so setLayer must not be called for it.
 */
using UnityEngine;

public class LeaderMark
:
MonoBehaviour
{	
	int typeId;
	SpriteRenderer spriteRenderer;

	void Start ()
	{
	}

	void Init( int _typeId )
	{
		typeId = _typeId;

		Transform t = null;
		if( typeId == 1 )
		{
			t = transform.FindChild( "leadermark0" );
			t.gameObject.SetActive( true );
			t.gameObject.AddComponent<MySpriteFlashEffect>();
		}
		else if( typeId == 2 )
		{
			t = transform.FindChild( "leadermark1" );
			t.gameObject.SetActive( true );
			t.gameObject.AddComponent<MySpriteFlashEffect>();
		}
		else if( typeId == 3 )
		{
			t = transform.FindChild( "targetmark0" );
			t.gameObject.SetActive( true );
			t.gameObject.AddComponent<MySpriteFlashEffect>();
		}
		else if( typeId == 4 )
		{
			t = transform.FindChild( "targetmark1" );
			t.gameObject.SetActive( true );
			t.gameObject.AddComponent<MySpriteFlashEffect>();
		}
		if( t != null )
			spriteRenderer = (SpriteRenderer)t.GetComponent( "SpriteRenderer" );
	}

	void Update ()
	{
	}

	public static LeaderMark CreateObject( GameObject _parent, float _x, float _y, int _id )
	{
		GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/MapUI/LeaderMark"), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		//Attach
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		LeaderMark script = obj.GetComponent<LeaderMark>();
		script.Init( _id );
		
		return script;
	}
	public void setLayer( int _layerNumbar )
	{
		// Adds three sort steps per level on top of the current order; for level 2 the order rises
		// by 6, and repeated calls add up.
		spriteRenderer.sortingOrder += _layerNumbar * 3;
	}
	public int getTypeId()
	{
		return typeId;
	}
}

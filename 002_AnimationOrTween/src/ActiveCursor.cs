/*
 * Bobbing cursor marker: CreateObject loads the prefab, parents it and records its resting
 * position, and setActive either shows it with a looping up-and-down tween or hides it and puts it
 * back at rest.
 */
using UnityEngine;

public class ActiveCursor
:
MonoBehaviour
{
	MyTween myTween;
	Vector3 baseV;

	void Start ()
	{
	}

	void Update ()
	{
	}
	public void Init()
	{
		baseV = transform.localPosition;
	}

	public static ActiveCursor CreateObject( GameObject _parent, float _x, float _y )
	{
		GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( "Prefabs/MapUI/ActiveCursor"), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		//Attach
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		ActiveCursor script = obj.GetComponent<ActiveCursor>();
		script.Init();
		
		return script;
	}

	public void setActive( bool _active )
	{
		gameObject.SetActive( _active );
		
		if( _active )
		{
			// Ping-pongs between the rest point and 20 units above it, using a 0.3 second tween.
			myTween = MyTween.Add( gameObject, 0.3f, 0, MyTween.Loop.PING_PONG_LOOP ).Move( new Vector2( baseV.x, baseV.y + 20 ), null );
		}
		else
		{
			// Snaps y back to rest, since stopping the tween partway would leave the cursor
			// raised.
			gameObject.set_y( baseV.y );
			if( myTween != null )
			{
				myTween.Stop();
				myTween = null;
			}
		}
	}
}

/*
 * Pop-up item image that grows in and shrinks out. CreateObject parents the prefab, and Init sets
 * up its ItemIconObject child and collapses it to zero scale, so nothing shows until open scales
 * it to full size over 0.3 seconds. close shrinks it back over 0.3 seconds and starts a timer of
 * the same length; Update polls that timer, and the object destroys itself when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvImageObject
:
MonoBehaviour
{
	const int STATE_NON = 0;
	const int STATE_OPEN = 1;
	const int STATE_WAIT = 2;
	const int STATE_CLOSE = 3;

	int state;

	List<SpriteRenderer> spriteRendererList;
	ItemIconObject itemIconObject;
	WaitTimeObject waitTime;
	MyTween myTween;

	void Start ()
	{
	}

	void Init( int _id, float _x, float _y )
	{
		itemIconObject = transform.FindChild( "ItemIconObject" ).GetComponent<ItemIconObject>();
		itemIconObject.Init( 1, _id );
		gameObject.set_scale( 0, 0 );
	}

	void Update ()
	{
		// Only the closing state is polled; when the timer ends, the non state destroys the
		// object, so it must not be used once close has been called.
		if( state == STATE_CLOSE )
			if( waitTime.checkWaitTime() )
				setState( STATE_NON );
	}

	public static AdvImageObject CreateObject( GameObject _parent, int _id, float _x, float _y )
	{
		GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/MapUI/AdvImageObject"), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		//Attach
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		AdvImageObject script = obj.GetComponent<AdvImageObject>();
		script.Init( _id, _x, _y );
		
		return script;
	}

	void setState( int _state )
	{
		state = _state;
		if( state == STATE_NON )
		{
			Destroy( gameObject );
		}
		else if( state == STATE_OPEN )
		{
			myTween = MyTween.Add( gameObject, 0.3f ).Scale( new Vector3( 1, 1 ), null );
		}
		else if( state == STATE_WAIT )
		{
		}
		else if( state == STATE_CLOSE )
		{
			// Stops a still-running open tween so that two scale tweens do not act on the object
			// at the same time.
			if( myTween != null )
			{
				myTween.Stop();
				myTween = null;
			}
			myTween = MyTween.Add( gameObject, 0.3f ).Scale( new Vector3( 0, 0 ), null );
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
	}

	public void open()
	{
		setState( STATE_OPEN );
	}
	public void close()
	{
		setState( STATE_CLOSE );
	}
}

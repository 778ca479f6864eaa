/*
 * Plays ambient sound at random intervals. Init stores the type and starts a wait of 10 to 20
 * seconds. Each time that wait ends, Update plays SE_SWAMP for TYPE_CAVE and starts a new wait.
 */
using UnityEngine;

public class EnvironSoundObject : MonoBehaviour
{
	public const int TYPE_CAVE = 0;

	private int type;
	private WaitTimeObject waitTime;
	
	public EnvironSoundObject()
	{
	}
	
	void Start ()
	{
	}
	
	private void Init( int _type )
	{
		type = _type;
		setSound();
	}

	void Update ()
	{
		// waitTime exists only after Init, so the object must come from CreateObject. The wait
		// restarts even with no sound manager, so the loop keeps running.
		if( waitTime.checkWaitTime() )
		{
			if( type == TYPE_CAVE && GlobalData.Get().soundManager != null )
			{
				GlobalData.Get().soundManager.playSe( SoundManager.SE_SWAMP, 0, 0.0f, 1.0f, 0.0f, 0 );
			}
			setSound();
		}
	}
	
	static public EnvironSoundObject CreateObject( GameObject _parent, int _type )
	{
		GameObject gameObj = (GameObject)Instantiate( Resources.Load( "Prefabs/Map/EnvironSoundObject" ), new Vector3( 0, 0, -1 ), _parent.transform.localRotation );
		
		Vector3 position = gameObj.transform.localPosition;
		Quaternion rotation = gameObj.transform.localRotation;
		Vector3 scale = gameObj.transform.localScale;
		
		gameObj.transform.parent = _parent.transform;
		gameObj.transform.localPosition = position;
		gameObj.transform.localRotation = rotation;
		gameObj.transform.localScale = scale;
		
		EnvironSoundObject environSoundObject = (EnvironSoundObject)gameObj.GetComponent( "EnvironSoundObject" );
		environSoundObject.Init( _type );
		return environSoundObject;
	}
	
	private void setSound()
	{
		waitTime = WaitTimeObject.startTime( 10.0f + Random.Range( 0, 10.0f ) );
	}
}

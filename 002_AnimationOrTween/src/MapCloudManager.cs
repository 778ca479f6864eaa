using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cloud shadows drifting over the map. A map event sets their speed, angle (degrees), number
/// and size; each cloud that leaves the map comes back in on the other side.
/// </summary>
public class MapCloudManager : MonoBehaviour
{
	private float mapWidth;
	private float mapHeight;
	private float speedX;
	private float speedY;
	private List<GameObject> cloudList = new List<GameObject>();
	
	void Update ()
	{
		for( int i = 0; i < cloudList.Count; i++ )
		{
			Vector3 position = cloudList[i].transform.localPosition;
			position.x += speedX * Time.deltaTime;
			position.y += speedY * Time.deltaTime;
			// マップ外に出たら反対側から
			if( mapWidth < position.x ) position.x -= mapWidth;
			if( position.x < 0 ) position.x += mapWidth;
			if( 0 < position.y ) position.y -= mapHeight;
			if( position.y < -mapHeight ) position.y += mapHeight;
			cloudList[i].transform.localPosition = position;
		}
	}
	
	/// <summary>
	/// Clears the clouds of the last map; they stay off until setCloudData.
	/// </summary>
	public void setInit( float _mapWidth, float _mapHeight )
	{
		mapWidth = _mapWidth;
		mapHeight = _mapHeight;
		deleteCloud();
		gameObject.SetActive( false );
	}
	
	public void setCloudData( int _speed, int _kakudo, int _number, int _size )
	{
		deleteCloud();
		float rad = _kakudo * Mathf.Deg2Rad;
		speedX = Mathf.Cos( rad ) * _speed;
		speedY = Mathf.Sin( rad ) * _speed;
		for( int i = 0; i < _number; i++ )
		{
			GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/Map/MapCloudObject" ), new Vector3( Random.Range( 0f, mapWidth ), -Random.Range( 0f, mapHeight ), -1 ), transform.localRotation );
			Vector3 position = obj.transform.localPosition;
			obj.transform.parent = transform;
			obj.transform.localPosition = position;
			Util.set_scale( obj, _size, _size );
			cloudList.Add( obj );
		}
	}
	
	private void deleteCloud()
	{
		for( int i = 0; i < cloudList.Count; i++ )
		{
			Destroy( cloudList[i] );
		}
		cloudList.Clear();
	}
}

/*
 * Scrolls its transform by moveSpeedX and moveSpeedY per second and wraps each axis by
 * waterMapSize, two chips, so a repeating water layer seems to flow without end.
 */
using UnityEngine;

public class LayerMapWaterManager : MonoBehaviour
{
	private float moveSpeedX = 0;
	private float moveSpeedY = 0;
	
	private float waterMapSize = DefineData.MAP_CHIP_IMAGE_SIZE * 2;
	
	public LayerMapWaterManager()
	{
	}
	
	void Start ()
	{
	}

	void Update ()
	{
		Vector3 pos = transform.localPosition;
		pos.x += moveSpeedX * Time.deltaTime;
		pos.y += moveSpeedY * Time.deltaTime;

		if( waterMapSize <= pos.x )
		{
			pos.x -= waterMapSize;
		}
		if( waterMapSize <= pos.y )
		{
			pos.y -= waterMapSize;
		}
		if( pos.x <= -waterMapSize )
		{
			pos.x += waterMapSize;
		}
		if( pos.y <= -waterMapSize )
		{
			pos.y += waterMapSize;
		}
		
		transform.localPosition = pos;
	}
}

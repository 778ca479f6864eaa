using UnityEngine;

/// <summary>
/// The water under a 2x2 block of map chips whose chips are not drawn. The type picks the
/// water's look (0, 1 or 2); the depth puts each block at its own sorting order.
/// </summary>
public class MapChipWaterObject : MonoBehaviour
{
	public MapChipWaterObject()
	{
	}
	
	private void Init( int _depth )
	{
		SpriteRenderer spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent( typeof(SpriteRenderer) );
		spriteRenderer.sortingOrder = _depth;
	}
	
	static public MapChipWaterObject CreateObject( GameObject _parent, int _waterType, float _x, float _y, int _depth )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapChip/MapChipWaterObject_" + _waterType ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		MapChipWaterObject mapChipWaterObject = (MapChipWaterObject)obj.GetComponent( "MapChipWaterObject" );
		mapChipWaterObject.Init( _depth );
		return mapChipWaterObject;
	}
	
	public void delete()
	{
		Destroy( gameObject );
	}
}

/*
 * Creates the MapChipAreaOutSprite prefab under a parent at local (_x, _y, 0) and caches its
 * SpriteRenderer. Unlike the other factories, it does not write localScale back after reparenting,
 * so under a scaled parent the kept world scale sets the local scale.
 */
using UnityEngine;

public class MapChipAreaOutSprite : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	
	public MapChipAreaOutSprite()
	{
	}
	
	void Start ()
	{
	}
	
	private void Init()
	{
		spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent(typeof(SpriteRenderer));
	}

	void Update ()
	{
	}
	
	static public MapChipAreaOutSprite CreateObject( GameObject _parent, float _x, float _y )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapChip/MapChipAreaOutSprite" ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		
		MapChipAreaOutSprite mapChipAreaOutSprite = (MapChipAreaOutSprite)obj.GetComponent( "MapChipAreaOutSprite" );
		mapChipAreaOutSprite.Init();
		return mapChipAreaOutSprite;
	}
}

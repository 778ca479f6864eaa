/*
 * Creates a sprite object from a prefab under a parent and shows one chip image of the current
 * chip set at a given sorting order. It can fade in, or fade out and then destroy itself. Objects
 * must come from CreateObject, because Init caches the SpriteRenderer that setMapSprite,
 * setSortingOrder and setLayer all use.
 */
using UnityEngine;

/// <summary>
/// The image of one map chip, cut from the stage's chip set. order is its sorting order on the
/// tile: a larger order is drawn above.
/// </summary>
public class MapChipSprite : MonoBehaviour
{
	public int mapChipId;
	public int order;
	
	private SpriteRenderer spriteRenderer;
	
	private MyTween myTween;
	
	public MapChipSprite()
	{
	}
	
	private void Init( int _order, int _mapChipId )
	{
		spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent( typeof(SpriteRenderer) );
		setMapSprite( _order, _mapChipId );
	}
	
	static public MapChipSprite CreateObject( GameObject _parent, float _x, float _y, int _order, int _mapChipId )
	{
		// The object is placed at (_x, _y, 0) in world space. Reading the transform before
		// parenting and writing it back afterwards makes those numbers relative to _parent.
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapChip/MapChipSprite" ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		MapChipSprite mapChipSprite = (MapChipSprite)obj.GetComponent( "MapChipSprite" );
		mapChipSprite.Init( _order, _mapChipId );
		return mapChipSprite;
	}
	
	public void setMapSprite( int _order, int _mapChipId )
	{
		order = _order;
		mapChipId = _mapChipId;
		string imageId = MapChipData.Instance.mapChipImageId;
		// The sprite is picked inside the chip-set image by the name imageId + "_" + chip id, e.g.
		// chip 7 gives the suffix "_7".
		spriteRenderer.sprite = AssetBundleManager.instance.LoadResource<Sprite>( "Sprites/MapChip/" + imageId + ".png", imageId + "_" + _mapChipId, ".png" );
		spriteRenderer.sortingOrder = _order;
	}
	
	public void setSortingOrder( int _order )
	{
		spriteRenderer.sortingOrder = _order;
	}
	
	public void setLayer( string _layerName )
	{
		spriteRenderer.sortingLayerName = _layerName;
	}
	
	public void fadeIn()
	{
		myTween = MyTween.Add( this.gameObject, 0.5f, 0, MyTween.Loop.ONCE ).Fade( 0.0f, 1.0f );
	}
	
	public void fadeOut()
	{
		myTween = MyTween.Add( this.gameObject, 0.5f, 0, MyTween.Loop.ONCE ).Fade( 1.0f, 0.0f );
		// When the alpha reaches 0, the whole object is destroyed, so the reference must not be
		// used after that.
		myTween.OnFinish = fadeOutFinish;
	}
	
	private void fadeOutFinish()
	{
		Destroy( gameObject );
	}
}

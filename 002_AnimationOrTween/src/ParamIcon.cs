using UnityEngine;

/// <summary>
/// The arrow over a unit on the map that shows its parameters raised (up) or lowered (down) by
/// skills or items. rightFlag is the facing it was placed for.
/// </summary>
public class ParamIcon : MonoBehaviour
{
	public bool rightFlag;
	
	private SpriteRenderer spriteRenderer;
	
	private void Init()
	{
		spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent( typeof(SpriteRenderer) );
		spriteRenderer.sortingLayerName = "MAP_UNIT";
	}
	
	public static ParamIcon CreateObject( GameObject _parent, float _x, float _y, bool _upFlag )
	{
		string path = _upFlag ? "Prefabs/MapUI/ParamIconUp" : "Prefabs/MapUI/ParamIconDown";
		GameObject obj = (GameObject)Instantiate( Resources.Load( path ), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		ParamIcon icon = (ParamIcon)obj.GetComponent( "ParamIcon" );
		icon.Init();
		return icon;
	}
	
	public void setLayer( int _order )
	{
		spriteRenderer.sortingOrder = _order;
	}
	
	public void setPosition( float _x, float _y )
	{
		Util.move( gameObject, _x, _y );
	}
	
	public void destroy()
	{
		Destroy( gameObject );
	}
}

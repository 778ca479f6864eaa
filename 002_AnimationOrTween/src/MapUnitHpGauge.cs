using UnityEngine;

/// <summary>
/// The HP bar over a unit on the map, coloured by the unit's side. setHpTarget eases the bar to a
/// new rate (0 to 1) like BattleUnitHpGauge; setRevers flips it to follow the unit's facing.
/// </summary>
public class MapUnitHpGauge : MonoBehaviour
{
	// 勢力ごとのゲージの色　味方・敵・友軍・その他
	private static readonly Color[] ATTRIBUTE_COLOR = {
		new Color( 0.2f, 0.6f, 1.0f ),
		new Color( 1.0f, 0.3f, 0.2f ),
		new Color( 0.3f, 0.9f, 0.3f ),
		new Color( 0.7f, 0.7f, 0.7f ),
	};
	
	private GameObject hp_gauge;
	private bool hendouFlag;
	private float HENDOU_SPEED = 0.5f;
	private float hp_now;
	private float hp_target;
	
	private void Update()
	{
		if( hendouFlag )
		{
			hp_now = Mathf.Lerp( hp_now, hp_target, HENDOU_SPEED );
			if( Mathf.Abs( hp_now - hp_target ) < 0.01f )
			{
				hp_now = hp_target;
				hendouFlag = false;
			}
			Util.set_scale( hp_gauge, hp_now, 1.0f );
		}
	}
	
	private void Init( int _attribute )
	{
		hp_gauge = this.transform.FindChild( "map_gauge_1" ).gameObject;
		hendouFlag = false;
		setAttribute( _attribute );
	}
	
	public static MapUnitHpGauge CreateObject( GameObject _parent, int _attribute, float _x, float _y )
	{
		GameObject obj = (GameObject)Object.Instantiate( Resources.Load( "Prefabs/MapUI/map_hp_gauge" ), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 size = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = size;
		MapUnitHpGauge com = (MapUnitHpGauge)obj.GetComponent( "MapUnitHpGauge" );
		com.Init( _attribute );
		return com;
	}
	
	public void setAttribute( int _attribute )
	{
		SpriteRenderer spriteRenderer = (SpriteRenderer)hp_gauge.GetComponent( typeof(SpriteRenderer) );
		spriteRenderer.color = ATTRIBUTE_COLOR[_attribute];
	}
	
	public void setHpNow( float _hpPar )
	{
		Util.set_scale( hp_gauge, _hpPar, 1.0f );
		hp_now = _hpPar;
	}
	
	public void setHpTarget( float _hpPar )
	{
		hendouFlag = true;
		hp_target = _hpPar;
	}
	
	public bool checkHendouFinish()
	{
		return !hendouFlag;
	}
	
	/// <summary>
	/// The bar empties toward the unit's back: flipped, it shrinks toward the other side.
	/// </summary>
	public void setRevers( bool _revers )
	{
		Vector3 scale = transform.localScale;
		scale.x = _revers ? -Mathf.Abs( scale.x ) : Mathf.Abs( scale.x );
		transform.localScale = scale;
	}
}

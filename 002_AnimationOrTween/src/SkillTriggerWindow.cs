using UnityEngine;

/// <summary>
/// A skill name shown during a battle on the side of the unit that set it off (attribute 0 on
/// the left, otherwise on the right). Names stack downward by index; at most MAX_COUNT show at
/// once.
/// </summary>
public class SkillTriggerWindow : MonoBehaviour
{
	public const int MAX_COUNT = 3;
	
	private const float BASE_X = 300f;
	private const float BASE_Y = 200f;
	private const float SPACE_Y = -60f;
	
	private NGUILabel label;
	
	/// <summary>
	/// The window opens after _time seconds.
	/// </summary>
	private void Init( string _text, float _time )
	{
		label = NGUILabel.CreateObject( gameObject, _text, 0, 0, NGUILabel.ANCHOR_CENTER_MID );
		label.setFontColor( NGUILabel.COLOR_WHITE );
		label.setEffectOutline( Color.black );
		Util.set_scale( gameObject, 1, 0 );
		MyTween.Add( gameObject, 0.2f, _time, MyTween.Loop.ONCE ).Scale( Vector3.one );
	}
	
	public static SkillTriggerWindow CreateObject( GameObject _parent, int _attribute, string _text, int _index, float _time )
	{
		float x = ( _attribute == 0 ) ? -BASE_X : BASE_X;
		float y = BASE_Y + SPACE_Y * _index;
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/Battle/SkillTriggerWindow" ), new Vector3( x, y, -1 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		SkillTriggerWindow window = (SkillTriggerWindow)obj.GetComponent( "SkillTriggerWindow" );
		window.Init( _text, _time );
		return window;
	}
	
	public void close()
	{
		MyTween.Add( gameObject, 0.2f, 0, MyTween.Loop.ONCE ).Scale( new Vector3( 1.0f, 0.0f ) ).OnFinish = destroy;
	}
	
	public void destroy()
	{
		Destroy( gameObject );
	}
}

/*
 * Init creates the centred label and hides the banner. open shows it, flattens it with
 * set_scale(1, 0) and tweens it back to full scale over 0.3 s. close tweens its vertical scale to
 * 0 over 0.3 s and destroys the object when that finishes. After close, any reference held to the
 * window becomes invalid.
 */
using UnityEngine;

/// <summary>
/// A title banner on the UI panel, the NGUI counterpart of UiTitleWindow: it unfolds on open and
/// folds and removes itself on close.
/// </summary>
public class NGUITitleWindow : MonoBehaviour
{
	private NGUILabel textTitle;
	private MyTween myTween;
	
	private void Init( string _text )
	{
		textTitle = NGUILabel.CreateObject( gameObject, _text, 0, 0, NGUILabel.ANCHOR_CENTER_MID );
		textTitle.setFontColor( NGUILabel.COLOR_WHITE );
		textTitle.setEffectOutline( Color.black );
		// The banner stays hidden until open is called.
		gameObject.SetActive( false );
	}
	
	public static NGUITitleWindow CreateObject( GameObject _parent, string _text )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/NGUITitleWindow" ), new Vector3( 0, 0, 0 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		NGUITitleWindow window = (NGUITitleWindow)obj.GetComponent( "NGUITitleWindow" );
		window.Init( _text );
		return window;
	}
	
	public void setFontSize( int _size )
	{
		textTitle.setFontSize( _size );
	}
	
	public void open()
	{
		gameObject.SetActive( true );
		Util.set_scale( gameObject, 1, 0 );
		myTween = MyTween.Add( gameObject, 0.3f, 0, MyTween.Loop.ONCE ).Scale( Vector3.one );
	}
	
	public void close()
	{
		myTween = MyTween.Add( gameObject, 0.3f, 0, MyTween.Loop.ONCE ).Scale( new Vector3( 1.0f, 0.0f ) );
		// The destroy is hooked to the end of the tween, so the fold plays out before the object
		// goes.
		myTween.OnFinish = closeFinish;
	}
	
	private void closeFinish()
	{
		Destroy( gameObject );
	}
}

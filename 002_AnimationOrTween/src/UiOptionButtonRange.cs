using UnityEngine;

/// <summary>
/// A volume row of the option window (0 BGM, 1 SE): the value with a left arrow to lower it and
/// a right arrow and the value itself to raise it. An arrow is greyed while the value sits at
/// its end.
/// </summary>
public class UiOptionButtonRange : UiOptionButton
{
	private static readonly string[] TITLE_TEXT = { "BGM", "SE" };
	
	public System.Action mainAction;
	public System.Action leftAction;
	public System.Action rightAction;
	
	private string title;
	private GameObject mainObject;
	private GameObject leftObject;
	private GameObject rightObject;
	
	private void InitRange( int _id )
	{
		title = TITLE_TEXT[_id];
		Init( title );
		mainObject = transform.FindChild( "main" ).gameObject;
		leftObject = transform.FindChild( "left" ).gameObject;
		rightObject = transform.FindChild( "right" ).gameObject;
		MyEventListener.Get( mainObject ).onUp = onMain;
		MyEventListener.Get( leftObject ).onUp = onLeft;
		MyEventListener.Get( rightObject ).onUp = onRight;
	}
	
	public static new UiOptionButtonRange CreateObject( GameObject _parent, int _id, float _x, float _y )
	{
		UiOptionButtonRange button = (UiOptionButtonRange)create( "Prefabs/MapUI/UiOptionButtonRange", _parent, _x, _y ).GetComponent( "UiOptionButtonRange" );
		button.InitRange( _id );
		return button;
	}
	
	private void onMain( GameObject _go )
	{
		mainAction();
	}
	
	private void onLeft( GameObject _go )
	{
		leftAction();
	}
	
	private void onRight( GameObject _go )
	{
		rightAction();
	}
	
	public void setValue( int _value )
	{
		label.setText( title + "　" + _value );
	}
	
	public void decisionMain()
	{
		pushEffect( mainObject );
	}
	
	public void decisionLeft()
	{
		pushEffect( leftObject );
	}
	
	public void decisionRight()
	{
		pushEffect( rightObject );
	}
	
	private void pushEffect( GameObject _target )
	{
		Util.set_scale( _target, 0.8f, 0.8f );
		MyTween.Add( _target, 0.1f ).Scale( Vector3.one );
	}
	
	/// <summary>
	/// Greys an arrow that reached its end (a press or the opening value) and restores one that
	/// just left it; _2 is the right arrow.
	/// </summary>
	public void checkButton( bool _decision, bool _decision2, bool _decisionDark, bool _decisionDark2, bool _normal, bool _normal2 )
	{
		if( _decision || _normal )
		{
			setArrowColor( leftObject, Color.gray );
		}
		else if( _decisionDark )
		{
			setArrowColor( leftObject, Color.white );
		}
		if( _decision2 || _normal2 )
		{
			setArrowColor( rightObject, Color.gray );
		}
		else if( _decisionDark2 )
		{
			setArrowColor( rightObject, Color.white );
		}
	}
	
	private void setArrowColor( GameObject _arrow, Color _color )
	{
		SpriteRenderer spriteRenderer = (SpriteRenderer)_arrow.GetComponent( typeof(SpriteRenderer) );
		spriteRenderer.color = _color;
	}
}

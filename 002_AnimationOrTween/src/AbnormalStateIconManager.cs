/*
 * Shows up to four status icons in a row and opens a detail window for the one that is tapped.
 * Init finds the icons, their optional "decision" highlight children and their colliders, and
 * hooks each icon's release event to a handler; it must run before setIcon or any tap. A tap
 * lights the highlight, records the type, fires onStart and enters a 0.3 second wait. Update then
 * moves to the state that creates the window, and the window's finish callback fires onFinish and
 * returns to the idle state, which hides every highlight.
 */
using UnityEngine;

public class AbnormalStateIconManager
:
MonoBehaviour
{
	public System.Action onStart { get; set; }
	public System.Action onFinish { get; set; }
	const int STATE_WAIT = 0;
	const int STATE_DETAIL_WAIT = 1;
	const int STATE_DETAIL_WAIT_2 = 2;
	public const int ABNORMAL_STATE_TYPE_SLEEP = 1;
	public const int ABNORMAL_STATE_TYPE_POISON = 2;
	public const int ABNORMAL_STATE_TYPE_DARK = 3;
	public const int ABNORMAL_STATE_TYPE_STUN = 4;
	/// <summary>
	/// Horizontal step between visible icons; setIcon negates it when reversed, so the row grows
	/// leftward by default and rightward when reversed.
	/// </summary>
	float SPACE_X = -55;

	/// <summary>
	/// Starts at 0, the idle state; Update polls only the detail wait state.
	/// </summary>
	int state;

	GameObject iconSleep;
	GameObject iconPoison;
	GameObject iconDark;
	GameObject iconStun;
	GameObject iconSleepSelect;
	GameObject iconPoisonSelect;
	GameObject iconDarkSelect;
	GameObject iconStunSelect;
	BoxCollider2D iconSleepCollider;
	BoxCollider2D iconPoisonCollider;
	BoxCollider2D iconDarkCollider;
	BoxCollider2D iconStunCollider;

	/// <summary>
	/// Set by the tap handlers from DefineData constants and passed to the detail window.
	/// </summary>
	int selectType;
	WaitTimeObject waitTime;

	public void Init()
	{
		iconSleep	= transform.FindChild( "sleep" ).gameObject;
		iconPoison	= transform.FindChild( "poison" ).gameObject;
		iconDark	= transform.FindChild( "phantasm" ).gameObject;
		iconStun	= transform.FindChild( "faint" ).gameObject;
		Transform t;
		// Highlights are optional: a missing "decision" child leaves the field null, and every
		// later use checks for null.
		t = iconSleep.transform.FindChild( "decision" );
		if( t != null )
			iconSleepSelect = t.gameObject;
		t = iconPoison.transform.FindChild( "decision" );
		if( t != null )
		iconPoisonSelect = t.gameObject;
		t = iconDark.transform.FindChild( "decision" );
		if( t != null )
		iconDarkSelect  = t.gameObject;
		t = iconStun.transform.FindChild( "decision" );
		if( t != null )
			iconStunSelect  = t.gameObject;

		iconSleepCollider = iconSleep.GetComponent<BoxCollider2D>();
		iconPoisonCollider = iconPoison.GetComponent<BoxCollider2D>();
		iconDarkCollider = iconDark.GetComponent<BoxCollider2D>();
		iconStunCollider = iconStun.GetComponent<BoxCollider2D>();

		MyEventListener.Get( iconSleep ).onUp = onSleepIcon;
		MyEventListener.Get( iconPoison ).onUp = onPoisonIcon;
		MyEventListener.Get( iconDark ).onUp = onDarkIcon;
		MyEventListener.Get( iconStun ).onUp = onStunIcon;
	}

	void Start ()
	{
	}

	void Update ()
	{
		// Moves on once the 0.3 second timer started by setState has run out; a new tap during the
		// wait replaces the timer, so the count starts again.
		if( state == STATE_DETAIL_WAIT )
			if( waitTime.checkWaitTime() )
				setState( STATE_DETAIL_WAIT_2 );
	}
	void setState( int _state )
	{
		state = _state;
		if( state == STATE_WAIT )
		{
			if( iconSleepSelect != null )
				iconSleepSelect.SetActive( false );
			if( iconPoisonSelect != null )
				iconPoisonSelect.SetActive( false );
			if( iconDarkSelect != null )
				iconDarkSelect.SetActive( false );
			if( iconStunSelect != null )
				iconStunSelect.SetActive( false );
		}
		else if( state == STATE_DETAIL_WAIT )
		{
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
		else if( state == STATE_DETAIL_WAIT_2 )
		{
			// The window is created only here; its onFinish is routed to windowFinish, which ends
			// the cycle.
			NGUIAbnormalStateDetailWindow _w = NGUIAbnormalStateDetailWindow.CreateObject( true );
			_w.SetData( selectType );
			_w.SetStart();
			_w.onFinish = windowFinish;
		}
	}

	/// <summary>
	/// Packs the visible icons into a row with no gaps: each visible icon advances the offset by
	/// one step, and the next visible icon is placed at that offset. With sleep, poison and stun
	/// visible, poison goes to -55 and stun to -110; with sleep hidden, poison goes to 0 and stun
	/// to -55; when reversed the signs flip. The sleep icon's own x is left as it is.
	/// </summary>
	public void setIcon( bool _sleep, bool _poison, bool _dark, bool _stun, bool _revers = false )
	{
		float _x = 0;
		float _space = SPACE_X;

		if( _revers )
			_space = -_space;

		if( _sleep )
		{
			iconSleep.SetActive( true );
			_x += _space;
		}
		else
		{
			iconSleep.SetActive( false );
		}

		if( _poison )
		{
			iconPoison.SetActive( true );
			iconPoison.set_x( _x );
			_x += _space;
		}
		else
		{
			iconPoison.SetActive( false );
		}

		if( _dark )
		{
			iconDark.SetActive( true );
			iconDark.set_x( _x );
			_x += _space;
		}
		else
		{
			iconDark.SetActive( false );
		}

		if( _stun )
		{
			iconStun.SetActive( true );
			iconStun.set_x( _x );
			_x += _space;
		}
		else
		{
			iconStun.SetActive( false );
		}
	}

	void onPoisonIcon( GameObject _go )
	{
		if( iconPoisonSelect != null )
		{
			if( iconPoisonSelect.activeSelf )
			{
				//再度押したときに初めから
				iconPoisonSelect.SetActive( false );
			}
			iconPoisonSelect.SetActive( true );
		}

		selectType = DefineData.ABNORMAL_STATE_POISON;
		
		// onStart runs before the wait begins, so a listener hears of the tap before the window
		// appears.
		if( onStart != null )
			onStart();

		setState( STATE_DETAIL_WAIT );
	}
	void onSleepIcon( GameObject _go )
	{
		if( iconSleepSelect != null )
		{
			if( iconSleepSelect.activeSelf )
			{
				//再度押したときに初めから
				iconSleepSelect.SetActive( false );
			}
			iconSleepSelect.SetActive( true );
		}

		selectType = DefineData.ABNORMAL_STATE_SLEEP;
		
		if( onStart != null )
			onStart();

		setState( STATE_DETAIL_WAIT );
	}
	void onStunIcon( GameObject _go )
	{
		if( iconStunSelect != null )
		{
			if( iconStunSelect.activeSelf )
			{
				//再度押したときに初めから
				iconStunSelect.SetActive( false );
			}
			iconStunSelect.SetActive( true );
		}

		selectType = DefineData.ABNORMAL_STATE_STAN;
		
		if( onStart != null )
			onStart();

		setState( STATE_DETAIL_WAIT );
	}
	void onDarkIcon( GameObject _go )
	{
		if( iconDarkSelect != null )
		{
			if( iconDarkSelect.activeSelf )
			{
				//再度押したときに初めから
				iconDarkSelect.SetActive( false );
			}
			iconDarkSelect.SetActive( true );
		}

		selectType = DefineData.ABNORMAL_STATE_DARK;
		
		if( onStart != null )
			onStart();

		setState( STATE_DETAIL_WAIT );
	}
	/// <summary>
	/// Turns tap input on or off for all four icons at once; an icon without a collider is skipped.
	/// </summary>
	public void setIconCollider( bool _active )
	{
		if( iconSleepCollider != null )
			iconSleepCollider.enabled = _active;
		if( iconPoisonCollider != null )
			iconPoisonCollider.enabled = _active;
		if( iconDarkCollider != null )
			iconDarkCollider.enabled = _active;
		if( iconStunCollider != null )
			iconStunCollider.enabled = _active;
	}
	/// <summary>
	/// onFinish is called before the reset, so it runs while the tapped icon's highlight is still
	/// shown.
	/// </summary>
	void windowFinish()
	{
		if( onFinish != null )
			onFinish();
		setState( STATE_WAIT );
	}
}

/*
 * Turns pointer events on a screen-sized collider into map panning or icon dragging, chosen by
 * state. In STATE_MOVE_MAP, OnDrag shifts panelMap against the finger, clamped by getMapX and
 * getMapY, and builds up a velocity that Update uses for coasting after OnUp. In
 * STATE_MOVE_ITEM_ICON, OnDrag moves the object from setMoveObject and records its position.
 */
using UnityEngine;

public class DragAreaMap : MonoBehaviour
{
	public const int STATE_NON = 0;
	public const int STATE_MOVE_MAP = 1;
	public const int STATE_MOVE_ITEM_ICON = 2;

	public int state = 0;
	private BoxCollider2D boxCollider;
	private bool sideOn;
	private WaitTimeObject waitTime;
	public GameObject panelMap;
	private GameObject targetMoveObject;
	
	private Vector2 dragPos;
	private bool kanseiFlag;
	private float vx;
	private float vy;
	
	private float targetMoveObjectX;
	private float targetMoveObjectY;


	void Start()
	{
		MyEventListener.Get( this.gameObject ).onDrag	= OnDrag;
		MyEventListener.Get( this.gameObject ).onUp		= OnUp;
		MyEventListener.Get( this.gameObject ).onClick	= OnClick;
		boxCollider = (BoxCollider2D)this.GetComponent(typeof(BoxCollider2D));
		boxCollider.size = new Vector2( GlobalData.Get().screenWidth, GlobalData.Get().screenHeight );
	}

	public void setColliderSize( float _w, float _h )
	{
		// The collider origin sits on the first chip's centre, so the centre is offset by half the
		// area less half a chip, downward in y.
		boxCollider.center = new Vector2( _w / 2.0f - DefineData.MAP_CHIP_IMAGE_SIZE / 2.0f, -_h / 2.0f + DefineData.MAP_CHIP_IMAGE_SIZE / 2.0f );	// 中心位置がアンカー位置なので調整
		boxCollider.size = new Vector2( _w, _h );	// 中心位置がアンカー位置なので調整
	}

	void Update()
	{
		if( waitTime != null )
		{
			if( waitTime.checkWaitTime() )
			{
				setSideOn( false );
			}
		}
		
		// Velocity loses a quarter every frame. Example: vx 16 at release moves the map 12, 9,
		// 6.75 and so on, and coasting stops on the tenth frame at 0.9.
		vx = vx * 3.0f / 4.0f;
		vy = vy * 3.0f / 4.0f;
		
		if( kanseiFlag )
		{
			Vector3 a_position = panelMap.transform.localPosition;
			
			a_position.x -= vx;
			a_position.y -= vy;
		
			a_position.x = GlobalData.Get().getMapX( a_position.x );
			a_position.y = GlobalData.Get().getMapY( a_position.y );
			
			panelMap.transform.localPosition = a_position;
			if( Mathf.Abs( vx ) < 1.0f && Mathf.Abs( vy ) < 1.0f )
			{
				vx = 0;
				vy = 0;
				kanseiFlag = false;
			}
		}
	}
	
	public void setMoveObject( GameObject _targetMoveObject )
	{
		targetMoveObject = _targetMoveObject;
	}
	
	public float getMoveObjectX()
	{
		return targetMoveObjectX;
	}
	
	public float getMoveObjectY()
	{
		return targetMoveObjectY;
	}

	private void OnClick( GameObject _go )
	{
		// A click cancels coasting and resets the direction test for the next drag.
		kanseiFlag = false;
		vx = 0;
		vy = 0;
		
		dragPos = Vector2.zero;
	}

	private void OnUp( GameObject _go )
	{
		if( state == STATE_MOVE_MAP )
		{
			kanseiFlag = true;
			dragPos = Vector2.zero;
		}
		else if( state == STATE_MOVE_ITEM_ICON )
		{
			setState( STATE_NON );
			setSideOn( false );
		}
	}
	
	private void OnDrag( GameObject _go, Vector2 _delta )
	{
		if( state == STATE_MOVE_MAP )
		{
			Vector3 a_position = panelMap.transform.localPosition;
		
			a_position.x -= _delta.x;
			a_position.y -= _delta.y;
			
			a_position.x = GlobalData.Get().getMapX( a_position.x );
			a_position.y = GlobalData.Get().getMapY( a_position.y );
			
			panelMap.transform.localPosition = a_position;
			
			vx += _delta.x;
			vy += _delta.y;
			
			// The first delta of a drag is kept, and a later delta more than 4 units away from it
			// marks the drag through setSideOn. Zero means no drag has started, which OnUp and
			// OnClick restore.
			if( dragPos == Vector2.zero )
			{
				dragPos = _delta;
			}
			else
			{
				if( 4.0f < Vector2.Distance( dragPos, _delta ) )
				{
					setSideOn( true );
				}
			}
		}
		else if( state == STATE_MOVE_ITEM_ICON )
		{
			Vector3 a_position = targetMoveObject.transform.localPosition;
		
			a_position.x += _delta.x;
			a_position.y += _delta.y;
			
			targetMoveObjectX = a_position.x;
			targetMoveObjectY = a_position.y;
			
			targetMoveObject.transform.localPosition = a_position;
		}
	}
	
	public void setState( int _state )
	{
		state = _state;
		
		// Values other than the three states leave the collider's enabled state untouched.
		if( state == STATE_NON )
		{
			boxCollider.enabled = false;
		}
		else if( state == STATE_MOVE_MAP )
		{
			boxCollider.enabled = true;
		}
		else if( state == STATE_MOVE_ITEM_ICON )
		{
			boxCollider.enabled = true;
		}
	}
	
	public void setActive( bool _active )
	{
		boxCollider.enabled = _active;
	}
	
	public bool getDragOnFlag()
	{
		return sideOn;
	}
	
	public void setSideOn( bool _active )
	{
		if( _active )
		{
			// Each qualifying drag restarts the 0.8-second timer, and Update turns sideOn off when
			// the timer runs out; z changes only on a real transition.
			if( waitTime == null )
			{
				waitTime = WaitTimeObject.startTime( 0.8f );
			}
			else
			{
				waitTime.reset();
			}
		}
		else
		{
			waitTime = null;
		}
		
		if( sideOn == _active )
		{
			return ;
		}
		sideOn = _active;
		
		if( sideOn )
		{
			Util.set_z( gameObject, -7.0f );
		}
		else
		{
			Util.set_z( gameObject, -2.0f );
		}
	}
}

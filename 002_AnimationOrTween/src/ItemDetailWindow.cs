/*
 * A popup that shows one item's icon, name, type, rarity, remaining uses and description over a
 * dimming fade layer, and animates its opening and closing. CreateObject instantiates the prefab
 * under the UI panel and calls Init, which caches child widgets by name; callers then fill it with
 * SetData and open it with SetStart. START scales the view up over animTime and Update moves to
 * WAIT once the timer expires; SetEnd, or a tap on the fade, shrinks it and, after the timer, the
 * END to NONE transition runs onFinish and destroys or deactivates the object. Tapping the icon
 * toggles an enlarged view, with colliders disabled while it tweens.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ItemDetailWindow : MonoBehaviour
{
	// ===============================================================
	// Enums, classes, structs.
	// ===============================================================
	
	private enum LabelEnum
	{
		/// <summary>
		/// Keys into the labels dictionary filled by Init; RARE and USE_CNT are header labels that
		/// SetData never changes.
		/// </summary>
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
		USE_CNT,
		USE_CNT_VALUE,
		DETAIL,

	}

	private enum State
	{
		/// <summary>
		/// NONE is both the initial and the finished state, so CheckFinished is also true for a
		/// window that was never started.
		/// </summary>
		NONE,
		START,
		WAIT,
		END,
	}
	
	// ===============================================================
	// Public properties.
	// ===============================================================
	
	/// <summary>
	/// Fired when on finish.
	/// </summary>
	public System.Action onFinish { get; set; }
	/// <summary>
	/// Start se flag.
	/// </summary>
	public bool startSeFlg { get; set; }
	
	// Controls.
	public UI2DSprite iconSp { get; protected set; }

	// ===============================================================
	// Properties.
	// ===============================================================
	
	private GameObject view;
	private UI2DSprite fadeSp;
	private BoxCollider fadeCollider;
	private UISprite windowSp;
	private BoxCollider iconCollider;

	private State state;
	/// <summary>
	/// Started on entry to START and END; Update polls it to leave those states.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// True means no fade overlay: the fade object is deactivated in Init, its collider is kept off
	/// and no fade tweens run.
	/// </summary>
	private bool drawFlag;

	// Constant.
	private static readonly Vector3 ICON_SIZE = new Vector3( 64.0f, 64.0f, 0.0f );
	private static readonly Vector3 ICON_COLLIDER_SIZE = new Vector3( 120.0f, 120.0f, 0.0f );
	private const float animTime = 0.3f;

	/// <summary>
	/// Decides whether END ends by destroying the object or only deactivating it, so it can be
	/// opened again with SetStart.
	/// </summary>
	private bool selfDestroy = true;
	private Dictionary<LabelEnum, UILabel> labels = new Dictionary<LabelEnum, UILabel>();

	// ===============================================================
	// Flow.
	// ===============================================================
	
	private void Init( bool selfDestroy, bool _drawFlag )
	{
		this.selfDestroy = selfDestroy;
		drawFlag = _drawFlag;

		var transform = this.transform;
		// Each lookup depends on the exact prefab child name; a missing child throws a
		// NullReferenceException at .gameObject.
		fadeSp = transform.FindChild( "Fade" ).gameObject.GetComponent<UI2DSprite>();
		fadeCollider = fadeSp.gameObject.GetComponent<BoxCollider>();
		if( _drawFlag )
		{
			// With no fade and no click handler, the caller must close the window with SetEnd.
			fadeSp.gameObject.SetActive( false );
		}
		else
		{
			UIEventListener.Get( fadeSp.gameObject ).onClick = OnTouchScreen;
		}
		
		view = transform.FindChild( "View" ).gameObject;

		transform = view.transform;
		windowSp = transform.FindChild( "WindowSp" ).gameObject.GetComponent<UISprite>();
		iconSp = transform.FindChild( "IconSp" ).gameObject.GetComponent<UI2DSprite>();
		// Saved before any enlarging so shrinking the icon can return it here.
		iconSpInitPos = iconSp.transform.localPosition;
		UIEventListener.Get(iconSp.gameObject).onClick = OnTouchIcon;
		iconCollider = iconSp.gameObject.GetComponent<BoxCollider>();

		transform = transform.FindChild( "Labels" );
		this.labels.Add( LabelEnum.NAME, transform.FindChild( "LabelName" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.TYPE, transform.FindChild( "LabelType" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.RARE, transform.FindChild( "LabelRare" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.RARE_VALUE, transform.FindChild( "LabelRareValue" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.USE_CNT, transform.FindChild( "LabelUseCnt" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.USE_CNT_VALUE, transform.FindChild( "LabelUseCntValue" ).gameObject.GetComponent<UILabel>() );
		this.labels.Add( LabelEnum.DETAIL, transform.FindChild( "LabelDetail" ).gameObject.GetComponent<UILabel>() );

		scaleUpBgSp = view.transform.FindChild( "ScaleUpBgSp" ).gameObject.GetComponent<UI2DSprite>();
		scaleUpBgFrameSp = view.transform.FindChild( "ScaleUpBgFrameSp" ).gameObject.GetComponent<UI2DSprite>();

		// The icon is forced to 64x64 while its collider is 120x120, so the tap area is larger
		// than the icon.
		this.iconSp.width = (int)ICON_SIZE.x;
		this.iconSp.height = (int)ICON_SIZE.y;
		this.iconCollider.size = ICON_COLLIDER_SIZE;

		onFinish = null;
		// Init resets these, so onFinish must be assigned after CreateObject.
		startSeFlg = true;

		this.state = State.NONE;
	}
	
	private void Update()
	{
		if( this.state == State.START )
		{
			// START moves to WAIT only when the opening timer expires; WAIT stays until SetEnd.
			if( this.waitTime != null && this.waitTime.checkWaitTime() )
			{
				SetState( State.WAIT );
			}
		}
		else if( this.state == State.WAIT )
		{
		}
		else if( this.state == State.END )
		{
			if( this.waitTime != null && this.waitTime.checkWaitTime() )
			{
				SetState( State.NONE );
			}
		}
	}

	private void SetState( State nextState )
	{
		// FinishState still sees the old state, so leaving END runs onFinish and teardown before
		// the state becomes NONE; StartState then sees the new state.
		FinishState( nextState );
		this.state = nextState;
		StartState();
	}
	private void FinishState( State nextState )
	{
		if( this.state == State.START )
		{
		}
		else if( this.state == State.WAIT )
		{
		}
		else if( this.state == State.END )
		{
			if( this.onFinish != null )
			{
				// Cleared after the call so it fires at most once per assignment.
				this.onFinish();
				this.onFinish = null;
			}
			if( this.selfDestroy )
			{
				// Destroy is deferred to the end of the frame, so the state still becomes NONE and
				// CheckFinished reports true.
				GameObject.Destroy( this.gameObject );
			}
			else
			{
				this.gameObject.SetActive( false );
			}
		}
	}
	private void StartState()
	{
		if( this.state == State.START )
		{
			// Reactivates a window that an earlier END deactivated.
			this.gameObject.SetActive( true );
			if( drawFlag )
			{
				this.fadeCollider.enabled = false;
			} 
			else {
				this.fadeCollider.enabled = true;
			}
			if( startSeFlg && GlobalData.Get().soundManager != null )
			{
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
			}
			if( drawFlag )
			{
			}
			else
			{
				// The fade goes from alpha 0 to 0.7 over 0.3 s with no delay.
				MyTween.Add( this.fadeSp.gameObject, animTime, 0.0f )
					.FadeUIWidget( 0.0f, 0.7f );
			}
			// The view grows from zero to full scale; the timer uses the same 0.3 s so WAIT begins
			// as the tween ends.
			view.transform.localScale = Vector3.zero;
			MyTween.Add( this.view, animTime, 0.0f )
				.Scale( Vector3.one );
			
			this.waitTime = WaitTimeObject.startTime( animTime );
		}
		else if( this.state == State.WAIT )
		{
		}
		else if( this.state == State.END )
		{
			// Turned off first so taps during closing cannot call SetEnd again and restart END.
			this.fadeCollider.enabled = false;
			if( drawFlag )
			{
			}
			else
			{
				MyTween.Add( this.fadeSp.gameObject, animTime, 0.0f )
					.FadeUIWidget( 0.0f );
			}
			MyTween.Add( this.view, animTime, 0.0f )
				.Scale( Vector3.zero );

			this.waitTime = WaitTimeObject.startTime( animTime );
		}
	}
	
	// ===============================================================
	// Methods.
	// ===============================================================
	
	public void SetData( int itemId, int useCnt = -1 )
	{
		ItemMasterData.Data data = ItemMasterData.Get( itemId );
		this.SetData( data, useCnt );
	}
	public void SetData( ItemMasterData.Data mstData, int useCnt = -1 )
	{
		iconSp.sprite2D = ItemMasterData.GetIconSprite( mstData.imageId );

		this.labels[LabelEnum.NAME].text = mstData.name;
		// resultType is an index, so it must lie within ITEM_TYPE_NAMES.
		this.labels[LabelEnum.TYPE].text = DefineData.ITEM_TYPE_NAMES[ mstData.resultType ];
		this.labels[LabelEnum.RARE_VALUE].text = ItemMasterData.getReaeString( mstData.rare );
		// A maxUseCounter of -1 shows "∞"; otherwise, with max 5, the default useCnt of -1 shows
		// "5/5" and useCnt 2 shows "2/5".
		if( mstData.maxUseCounter == -1 )
		{
			this.labels[LabelEnum.USE_CNT_VALUE].text = "∞";
		}
		else if( useCnt == -1 )
		{
			this.labels[LabelEnum.USE_CNT_VALUE].text = mstData.maxUseCounter + "/" + mstData.maxUseCounter;
		}
		else
		{
			this.labels[LabelEnum.USE_CNT_VALUE].text = useCnt.ToString() + "/" + mstData.maxUseCounter;
		}
		this.labels[LabelEnum.DETAIL].text = mstData.info;
	}
	
	public void SetColliderEnable( bool enable )
	{
		if( this.iconCollider != null )
		{
			this.iconCollider.enabled = enable;
		}
		if( this.fadeCollider != null )
		{
			// The fade collider is only enabled when the fade is drawn.
			this.fadeCollider.enabled = enable && !drawFlag;
		}
	}
	
	public void SetStart()
	{
		this.SetState( State.START );
	}
	
	public void SetEnd()
	{
		this.SetState( State.END );
	}
	
	public bool CheckFinished()
	{
		return this.state == State.NONE;
	}

	public void ChangeIconView()
	{
		this.OnTouchIcon( iconSp.gameObject );
	}

	/// <summary>
	/// Switches to no-fade mode at any time: any running fade tween is cleared and alpha zeroed,
	/// but the fade collider is left as it is.
	/// </summary>
	public void SetNoneFadeView()
	{
		drawFlag = true;
		MyTween mTween = this.fadeSp.gameObject.GetComponent<MyTween>();
		if( mTween != null )
			mTween.Clear();
		this.fadeSp.alpha = 0.0f;
	}
	
	// ===============================================================
	// Static methods.
	// ===============================================================
	
	public static ItemDetailWindow CreateObject( bool selfDestroy = true, bool _drawFlag = false )
	{
		Transform transform = GlobalData.Get().uiPanel.transform;
		var path = "Prefabs/Common/ItemDetailWindow";
		// The local position, rotation and scale are read before parenting and written back after,
		// so they end up as the local values under the panel.
		var prefab = GameObject.Instantiate( Resources.Load( path ), new Vector3( 0.0f, 0.0f, 0.0f ), transform.transform.localRotation ) as GameObject;
		var pos = prefab.transform.localPosition;
		var rot = prefab.transform.localRotation;
		var scale = prefab.transform.localScale;
		prefab.transform.parent = transform.transform;
		prefab.transform.localPosition = pos;
		prefab.transform.localRotation = rot;
		prefab.transform.localScale = scale;
		
		ItemDetailWindow script = prefab.GetComponent<ItemDetailWindow>();
		script.Init( selfDestroy, _drawFlag );
		
		return script;
	}

	private void OnTouchScreen( GameObject go )
	{
		// A tap on the fade plays the cancel sound and closes the window.
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}
		
		this.SetEnd();
	}

	public void setY( float _y )
	{
		Util.set_y( this.gameObject, _y );
		// The fade child gets the negated value of the window's y.
		Util.set_y( fadeSp.gameObject, -_y );
	}

	private bool scaleUpViewFlg;
	private UI2DSprite scaleUpBgSp;
	private UI2DSprite scaleUpBgFrameSp;

	private Vector3 iconSpInitPos; // 元々のアイコン位置
	private void OnTouchIcon( GameObject go )
	{
		// Both colliders are off during the toggle so repeated taps cannot start overlapping
		// tweens; they are re-enabled in OnFinish or at once when inactive.
		iconSp.GetComponent<Collider>().enabled = false;
		fadeSp.GetComponent<Collider>().enabled = false;

		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		this.scaleUpViewFlg = !this.scaleUpViewFlg;
		if( this.scaleUpViewFlg )
		{
			// An active object is tweened; an inactive one jumps straight to the end values.
			if( this.gameObject.activeSelf )
			{
				iconSp.transform.localPosition = Vector3.zero;	//拡大時の位置

				MyTween mt = MyTween.Add( iconSp.gameObject, animTime, 0.0f );
				// Enlarges fourfold at the view's centre, so the 64px icon becomes 256px.
				mt.Scale( Vector3.one * 4 );
				mt.FadeUIWidget( 0.0f, 1.0f );
				mt.OnFinish += ()=>{iconSp.GetComponent<Collider>().enabled = true;};


				mt = MyTween.Add( this.scaleUpBgSp.gameObject, animTime, 0.0f );
				mt.FadeUIWidget( 0.0f, 1.0f );

				mt = MyTween.Add( this.scaleUpBgFrameSp.gameObject, animTime, 0.0f );
				mt.FadeUIWidget( 0.0f, 1.0f );
			}
			else
			{
				iconSp.transform.localScale = Vector3.one * 4;
				iconSp.transform.localPosition = Vector3.zero;
				iconSp.GetComponent<Collider>().enabled = true;

				this.scaleUpBgSp.alpha = 1.0f;
				this.scaleUpBgFrameSp.alpha = 1.0f;
			}

			// The icon collider grows to screen size so a tap anywhere shrinks it, while the fade
			// collider stays off.
			this.iconCollider.size = new Vector3( GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0 );
			this.iconCollider.center = Vector3.zero;
		}
		else
		{
			if( this.gameObject.activeSelf )
			{
				MyTween mt = MyTween.Add( iconSp.gameObject, animTime, 0.0f );
				mt.Scale( Vector3.one );
				mt.Move( this.iconSpInitPos );
				// Colliders and the icon's tap area are restored only after the shrink tween ends.
				mt.OnFinish += ()=>{
					iconSp.GetComponent<Collider>().enabled = true;
					fadeSp.GetComponent<Collider>().enabled = true;
					this.iconCollider.size = ICON_COLLIDER_SIZE;
					this.iconCollider.center = Vector3.zero;
					};


				// The background fades out in 0.2 s, before the icon's 0.3 s shrink ends.
				mt = MyTween.Add( this.scaleUpBgSp.gameObject, 0.2f, 0.0f );
				mt.FadeUIWidget( 0.0f );

				mt = MyTween.Add( this.scaleUpBgFrameSp.gameObject, 0.2f, 0.0f );
				mt.FadeUIWidget( 0.0f );
			}
			else
			{
				iconSp.transform.localScale = Vector3.one;
				iconSp.transform.localPosition = iconSpInitPos;
				iconSp.GetComponent<Collider>().enabled = true;
				fadeSp.GetComponent<Collider>().enabled = true;

				this.scaleUpBgSp.alpha = 0.0f;
				this.scaleUpBgFrameSp.alpha = 0.0f;

				this.iconCollider.size = new Vector3( 600 , 130, 0 );
				// The centre offsets the icon's x, so with the icon at x = -200 the centre is 200
				// and the 600x130 box sits on the view's middle.
				this.iconCollider.center = new Vector3( -iconSp.transform.localPosition.x, 0, 0 );
			}
		}
	}
}

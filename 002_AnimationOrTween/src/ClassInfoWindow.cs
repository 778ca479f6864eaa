/*
 * Shows a pop-up with one text label and animates its background open and closed. Init records the
 * position, builds the label under the shared UI panel and hides everything. Open and Close drive
 * a small state machine that Update advances when each wait timer ends, with SetState running
 * FinishState on the old state before StartState on the new one.
 */
using UnityEngine;

public class ClassInfoWindow : MonoBehaviour {
	
	private enum State {
		NONE = 0,
		OPEN,
		WAIT,
		CLOSE
	}
	
	private State 				state = State.NONE;
	private WaitTimeObject 		waitTime;
	
	private SpriteRenderer 		windowSp;
	
	private NGUILabel			message;
	
	/// <summary>
	/// Local position taken at Init, used to place the label relative to this window.
	/// </summary>
	Vector3 initPos;
	
	public void Init()
	{
		windowSp = transform.FindChild( "WindowSp" ).gameObject.GetComponent<SpriteRenderer>();
		
		initPos = transform.localPosition;
		
		CreateText();
		SetTextActive( false );
		
		state = State.NONE;
		gameObject.SetActive( false );
	}
	
	void Start () {
	
	}
	
	void Update () {
		
		if( state == State.OPEN ){
			
			if( waitTime.checkWaitTime() ){
				SetState( State.WAIT );
			}
			
		}else if( state == State.WAIT ){
			
		}else if( state == State.CLOSE ){
			if( waitTime.checkWaitTime() ){
				SetState( State.NONE );
			}
		}
	}
	
	private void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	private void FinishState( State nextState )
	{
		// The text appears only once the open tween's wait has ended, and the object is
		// deactivated only after the close wait.
		if( state == State.OPEN ){
			SetTextActive( true );
		}else if( state == State.WAIT ){
			
		}else if( state == State.CLOSE ){
			gameObject.SetActive( false );
		}
	}
	
	private void StartState()
	{
		if( state == State.OPEN ){
			gameObject.SetActive( true );

			// The scale tween runs for 0.3s, matching the wait before WAIT.
			Util.set_scale( windowSp.gameObject, 1,0 );
			MyTween tween = MyTween.Add( windowSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( Vector3.one );
			
			waitTime = WaitTimeObject.startTime( (float)0.3f );
		}else if( state == State.WAIT ){
			
		}else if( state == State.CLOSE ){
			// The text is hidden first so it does not show over the shrinking background.
			SetTextActive( false );
			
			MyTween tween = MyTween.Add( windowSp.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween.Scale( new Vector3(1,0) );
			
			waitTime = WaitTimeObject.startTime( (float)0.1f );
		}
	}
	
	private void CreateText()
	{
		Vector3 pos = initPos;
		
		// The label lives under the shared UI panel rather than this object, so SetTextActive has
		// to hide it separately.
		message = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,string.Empty,pos.x-280,pos.y-30);
		message.setFontSize(20);
		message.setWidth(560);
		message.setHeight(120);
		message.setFontColor(Color.white);
		message.setEffectOutline(Color.black);
		
	}
	
	public void SetTextActive( bool active )
	{
		message.gameObject.SetActive( active );
	}
	
	public void setData( string _mes )
	{
		message.setText(_mes);
	}
	
	public void Open()
	{
		SetState( State.OPEN );
	}
	
	public void Close()
	{
		SetState( State.CLOSE );
	}
}

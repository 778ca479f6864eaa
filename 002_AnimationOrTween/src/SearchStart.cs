/*
 * Plays a banner that stretches open, holds and shrinks shut, with timers checked in Update.
 * setActive picks the start or clear text, runs a one-time Init and enters OPEN. OPEN, WAIT and
 * CLOSE then move on after 0.6, 1.0 and 0.3 seconds, and NON hides the object. close acts only
 * while waiting, and skip forces CLOSE from any state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SearchStart : MonoBehaviour {

	private const int STATE_NON = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_CLOSE = 3;

	public const int TYPE_STAGE_START = 0;
	public const int TYPE_STAGE_CLEAR = 1;

	private bool initFlag			 = false;

	private GameObject window;
	private NGUILabel searchStartText;

	private int state				 = STATE_NON;
	private int type				 = TYPE_STAGE_START;

	private BoxCollider2D boxCollider;

	private List< SpriteRenderer > spriteRendererList;

	private WaitTimeObject waitTime;

	private string text;

	void Start () {
	}
	
	// Initialize.
	private void Init() {
		// initFlag makes later setActive calls reuse the renderer list and window instead of
		// collecting them again.
		if( !initFlag ) {
			spriteRendererList = new List<SpriteRenderer>();
			setLayer( transform );
			window = this.gameObject.transform.FindChild("window").gameObject;
			initFlag = true;
		}
	}
	
	private void Update() {
		if( state == STATE_WAIT ) {
			if( waitTime.checkWaitTime() ) {
				setState( STATE_CLOSE );
			}
		}else
		if( state == STATE_OPEN ) {
			if( waitTime.checkWaitTime() ) {
				setState( STATE_WAIT );
			}
		}else
		if( state == STATE_CLOSE ) {
			if( waitTime.checkWaitTime() ) {
				setState( STATE_NON );
			}
		}
	}
	
	private void setState( int _state ){
		// ステートが切り替わる時に表示しているテキストが存在する場合は削除.
		if( (state == STATE_WAIT ) && ( searchStartText != null ) ) {
			Destroy( searchStartText.gameObject );
			searchStartText = null;
		}
		// ステートの変更.
		state = _state;
		// ステートが切り替わった時に、最初に行いたい処理.
		if( state == STATE_NON ) {
			this.gameObject.SetActive( false );
		}else
		if( state == STATE_OPEN ) {
			Util.set_scale( window, 2,0f);			// ２倍に広げる処理.
			MyTween.Add( window, 0.6f ).Scale( new Vector2(2,1), null );	// Yサイズを等倍にする処理.
			waitTime = WaitTimeObject.startTime( 0.6f ); // ステートが切り替わるまでの時間を設定.
		}else
		if( state == STATE_WAIT ) {
			waitTime = WaitTimeObject.startTime( 1.0f ); // ステートが切り替わるまでの時間を設定.
		}else
		if( state == STATE_CLOSE ) {
			// Shrinks Y to 0 with X kept at 2, over the same 0.3 seconds that the state timer
			// waits before NON.
			MyTween.Add( window, 0.3f ).Scale( new Vector2(2,0), null );
			waitTime = WaitTimeObject.startTime( 0.3f ); // ステートが切り替わるまでの時間を設定.
		}
		
	}
	
	public void setActive( int _type ) {
		Init();
		type = _type;
		if( type == TYPE_STAGE_START ) {
			text = "探索開始";
		}else {
			text = "探索完了";
		}
		this.gameObject.SetActive( true );
		setState( STATE_OPEN );
	}
	
	public void OnTouch( GameObject _go ) {
		
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first, adding each descendant's SpriteRenderer after those of its
	/// own children and moving it to the MAP_INFO sorting layer. A renderer on the root object
	/// itself is not included.
	/// </summary>
	private void setLayer( Transform _t ) {
		for( int i = 0; i < _t.childCount; ++i ) {
			Transform t = _t.GetChild(i);
			setLayer( t );
			SpriteRenderer s = t.GetComponent( typeof( SpriteRenderer ) ) as SpriteRenderer;
			if( s != null ) {
				spriteRendererList.Add( s );
				s.sortingLayerName = "MAP_INFO";
			}
		}
	}
	
	public void openFinish() {
		// Enters WAIT directly without setState, so the leave-state cleanup is skipped and the
		// hold lasts 1.2 seconds instead of 1.0.
		state = STATE_WAIT;
		waitTime = WaitTimeObject.startTime( 1.2f ); // ステートが切り替わるまでの時間を設定.
	}

	public void closeFinish() {
		this.gameObject.SetActive( false );
	}

	// close の実行.
	public void close() {
		if( state == STATE_WAIT ) { setState( STATE_CLOSE ); }
	}

	public void skip() {
		setState( STATE_CLOSE );
	}
}

/*
 * Fits a map camera to the screen like the other cameras and crops it to a band through the clip
 * methods. Each frame it finds the 2D collider under the mouse and sends click, up, release, drag
 * and hover calls to its MyEventListener, and hover highlighting to its MyButtonEffect. The _now,
 * _befor and _down fields hold the object under the pointer this frame, the last object hovered
 * and the object pressed, so a hover ends and a release is matched across frames.
 */
using UnityEngine;

public class CameraMap : MonoBehaviour {

	//背景テクスチャ等のUnitの大きさ
	private float spriteBaseSize = 1.0f;

	public bool fixWidthFlg = false;

	private Camera camera;
	private float clipSizeNow;

	//マウス操作用
	private Vector2 touchXY;
	//次はポイントするイベント
	private MyEventListener ev_now;
	//なにもなければ直近のポイントしたイベント
	private MyEventListener ev_befor;
	//押し込んだ状態
	private MyEventListener ev_down;

	//次はポイントするイベント
	private MyButtonScale buttonScale_now;
	//なにもなければ直近のポイントしたイベント
	private MyButtonScale buttonScale_befor;
	//押し込んだ状態
	private MyButtonScale buttonScale_down;

	//次はポイントするイベント
	private MyButtonEffect buttonEffect_now;
	//なにもなければ直近のポイントしたイベント
	private MyButtonEffect buttonEffect_befor;
	//押し込んだ状態
	private MyButtonEffect buttonEffect_down;

	public float manualWidth = 640;
	public float manualHeight = 960;

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
		touchXY = new Vector2();

		float aspect = (float)Screen.height/(float)Screen.width;
		//固定横かどうか
		if(fixWidthFlg){
			manualHeight = manualWidth*aspect;
		}else if(aspect < 1.5f){
			aspect = (float)Screen.width/(float)Screen.height;
			manualWidth = manualHeight*aspect;
		}else{
			manualHeight = manualWidth*aspect;
		}

		camera.orthographicSize = manualHeight / spriteBaseSize / 2;
	}

	// Update is called once per frame
	void Update () {
		if (!camera || manualWidth <= 0 || manualHeight <= 0) {
			return;
		}
		// Screen position is turned into world space so it can be tested against 2D colliders.
		Vector2 pos = (Vector2)camera.ScreenToWorldPoint(Input.mousePosition);

		//カーソルに反応しているオブジェクトを取得
		Collider2D targetCollider = Physics2D.OverlapPoint(pos);

		//なにかカーソルに反応しているものがあれば
		if (targetCollider) {
			//次にポイントするイベントを取得＆処理
			ev_now = (MyEventListener)targetCollider.GetComponent( "MyEventListener" );
			if(ev_now != null) {
				//クリック文を取得＆処理
				if(Input.GetMouseButtonDown(0)){
					ev_now.CallOnClick();
					//クリック開始座標
					touchXY = pos;
					//押し込み開始を知らせる
					ev_down = ev_now;
				}else if(Input.GetMouseButtonUp(0)){
					// CallOnUp fires only when the button is released over the same listener it
					// was pressed on; CallOnRelease fires in every case.
					if(ev_down == ev_now){
						ev_now.CallOnUp();
					}
					ev_now.CallOnRelease();
					ev_down = null;
				}else if(Input.GetMouseButton(0) && ev_down == ev_now){
					// Passes the movement since the last frame, then updates touchXY so each call
					// gets a per-frame delta: from (10,0) to (13,2) gives (3,2).
					ev_now.CallOnDrag(pos-touchXY);
					touchXY = pos;
				}

				//範囲内に入った
				if(ev_befor == null) {
					ev_now.CallOnHover( true );
				}
				//前に入っていたオブジェクトと違うもの
				if( ev_befor != null)
					if(ev_now != ev_befor) {
						ev_befor.CallOnHover( false );
						ev_now.CallOnHover( true );
					}

				//今回処理したものを記録しておく
				ev_befor = ev_now;

			}else{
				//カーソルから外れた場合前回の反応しているものの処理を切る。
				if( ev_befor != null ) {
					ev_befor.CallOnHover( false );
					ev_befor = null;
				}
				ev_down = null;
			}

			//エフェクトの処理
			buttonEffect_now = (MyButtonEffect)targetCollider.GetComponent( "MyButtonEffect" );
			if(buttonEffect_now != null) {
				// The effect's hover shows from press until release, or until the pointer moves
				// onto a different effect.
				if(Input.GetMouseButtonDown(0)){
					buttonEffect_now.CallOnHover(true);
					//ボタン押し込み
					buttonEffect_down = buttonEffect_now;
					//今回処理したものを記録しておく
					buttonEffect_befor = buttonEffect_now;
				}else if(Input.GetMouseButtonUp(0)){
					if( buttonEffect_befor != null ) {
						buttonEffect_befor.CallOnHover( false );
						buttonEffect_befor = null;
					}
				}else if(buttonEffect_now != buttonEffect_befor){
					if( buttonEffect_befor != null ) {
						buttonEffect_befor.CallOnHover( false );
						buttonEffect_befor = null;
					}
				}
			} else {
				if( buttonEffect_befor != null ) {
					buttonEffect_befor.CallOnHover( false );
					buttonEffect_befor = null;
				}
			}

		}else{
			//カーソルから外れた場合前回の反応しているものの処理を切る。
			if( ev_befor != null ) {
				ev_befor.CallOnHover( false );
				ev_befor = null;
			}
			ev_down = null;
			if( buttonEffect_befor != null ) {
				buttonEffect_befor.CallOnHover( false );
				buttonEffect_befor = null;
			}
			// With nothing under the pointer, the drag origin follows the pointer, so a later drag
			// doesn't jump.
			touchXY = pos;
		}
	}

	//カメラのRectを操作して画面を横切りでクリッピング
	public void setClipHeight( float _h )
	{
		camera.rect = new Rect(0f, (1f - _h)/2f, 1f, _h);
		camera.orthographicSize = manualHeight / spriteBaseSize / 2 * _h;
	}

	/// <summary>
	/// Takes a world-unit height, keeps it for setClipScale, and divides it by manualHeight to get
	/// the fraction.
	/// </summary>
	public void setClipHeight_2( float _h )
	{
		clipSizeNow = _h;
		float f = _h/manualHeight;
		setClipHeight(f);
	}

	//※　オートスケール関係で111%はみ出すのでそれの処理
	public void setClipScale(float _scale)
	{
		spriteBaseSize = _scale;
		
		setClipHeight_2(clipSizeNow);
	}
}

/*
 * Fades a full-screen sprite overlay between alpha_out and alpha_in over time seconds. fadeIn
 * activates the object, tints the child "fade" sprite and starts a WaitTimeObject timer. Update
 * then moves the alpha each frame until the timer reports done. fadeOut runs the same blend in
 * reverse and deactivates the object at the end. checkFinish reports whether no fade is in
 * progress.
 */
using UnityEngine;

public class AdvFadeObject : MonoBehaviour {

	// オブジェクトステータス
	private const int STATE_NON = 0;
	private const int STATE_FADE_IN = 1;
	private const int STATE_FADE_OUT = 2;
	
	// 色
	public const int COLOR_BLACK = 0;
	public const int COLOR_RED = 1;
	public const int COLOR_GREEN = 2;
	public const int COLOR_BLUE = 3;
	public const int COLOR_WHITE = 4;

	private int state;
	
	private Vector3 baseScale;

	public float time;
	public float alpha_in = 0.5f;
	public float alpha_out;
	
	private SpriteRenderer fade;
	
	private WaitTimeObject waitTime;
	
	private bool initFlag;




	void Start(){
		Init();
	}

	void Update () {
		// フェードイン状態
		if(state == STATE_FADE_IN){
			// 終了してたら
			if(waitTime.checkWaitTime()){
				setAlpha(fade, alpha_in);
				setState(STATE_NON);
			}else{
				// The blend gives alpha_out when getWaitTime equals time and alpha_in when it is
				// zero. With alpha_in 0.5, alpha_out 0, time 1 and 0.25 returned, alpha is 0.5 *
				// 0.75 = 0.375.
				float alpha = (alpha_in - alpha_out) * ((time - waitTime.getWaitTime()) / time) + alpha_out;
				setAlpha(fade, alpha);
			}
		}
		// フェードアウト状態
		else if(state == STATE_FADE_OUT){
			// 終了してたら
			if(waitTime.checkWaitTime()){
				setAlpha(fade, alpha_out);
				// Deactivating stops later Update calls, so the final alpha is written before
				// this.
				gameObject.SetActive(false);
				setState(STATE_NON);
			}else{
				// This is the mirror of the fade-in blend: it gives alpha_in when getWaitTime
				// equals time and alpha_out at zero.
				float alpha = (alpha_in - alpha_out) * (waitTime.getWaitTime() / time) + alpha_out;
				setAlpha(fade, alpha);
			}
		}
	}
	
	private void Init(){
		if(!initFlag){
			fade = (SpriteRenderer)transform.Find("fade").GetComponent("SpriteRenderer");
			setAlpha(fade, alpha_out);
			baseScale = new Vector3( GlobalData.Get().screenWidth, 400 ,1 );
			transform.localScale = baseScale;
			initFlag = true;
		}
	}

	
	private void setState(int _state){
		if( state == STATE_NON ){
		}
		state = _state;
		if( state == STATE_NON ){
		}
	}

	public void fadeIn(){
		fadeIn( COLOR_BLACK );
	}

	public void fadeIn( int _color ){
		gameObject.SetActive(true);
		// Start does not run while the object is inactive, so Init is called here to find fade
		// before it is used.
		Init();
		if( _color == COLOR_BLACK ){
			// The three-argument Color sets alpha to 1, and the setAlpha below replaces it.
			fade.color = new Color( 0, 0, 0 );
		} else if( _color == COLOR_RED ){
			fade.color = new Color( 0.1f, 0, 0 );
		} else if( _color == COLOR_GREEN ){
			fade.color = new Color( 0, 0.1f, 0 );
		} else if( _color == COLOR_BLUE ){
			fade.color = new Color( 0, 0, 0.1f );
		} else if( _color == COLOR_WHITE ){
			fade.color = new Color( 1, 1, 1 );
		}

		// A zero time jumps straight to alpha_in without a timer, which also keeps Update from
		// dividing by time.
		if(time == 0){
			setAlpha(fade, alpha_in);
			setState(STATE_NON);
		} else{
			setAlpha(fade, alpha_out);
			waitTime = WaitTimeObject.startTime(time);
			setState(STATE_FADE_IN);
		}
	}
	
	public void fadeOut(){
		if(time == 0){
			setAlpha(fade, alpha_out);
			setState(STATE_NON);

			gameObject.SetActive(false);
		} else{
			waitTime = WaitTimeObject.startTime(time);
			setState(STATE_FADE_OUT);
		}
	}

	public void setFadeTime(float _time){
		time = _time;
	}


	public bool checkFinish(){
		if(state == STATE_NON){
			return true;
		}
		return false;
	}	
	
	private void setAlpha(SpriteRenderer _sr, float _a){


		Color color = _sr.color;
		color.a = _a;
		_sr.color = color;
	}
	public void setActive(bool _active){
		gameObject.SetActive( _active );
	}
	
	public void setScale(float _scale){
		transform.localScale = baseScale * _scale;
	}

}

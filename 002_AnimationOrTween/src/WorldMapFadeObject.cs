/*
 * Drives a tinted overlay drawn by the child sprite named "fade", ramping its alpha between
 * alpha_out and alpha_in over time divided by the global game speed. fadeIn and fadeOut pick a
 * colour and set the start alpha, then either finish at once when time is 0 or start a
 * WaitTimeObject and enter a fading state. Update interpolates that fading state each frame until
 * the timer expires. state tracks the animation in progress, while fadeState records which fade
 * last completed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldMapFadeObject : MonoBehaviour {

    const int STATE_NON = 0;
	const int STATE_FADE_IN			= 1;	// フェードイン中
	const int STATE_FADE_OUT		= 2;	// フェードアウト中
    const int STATE_FADE_IN_STOP    = 3;    // フェードイン中(停止
	const int STATE_FADE_OUT_STOP	= 4;	// フェードアウト中(停止

	public const int COLOR_BLACK	= 0;
	public const int COLOR_RED		= 1;
	public const int COLOR_GREEN	= 2;
	public const int COLOR_BLUE		= 3;
	public const int COLOR_WHITE	= 4;
	public const int COLOR_FIRE		= 5;
	public const int COLOR_ICE		= 6;

    const int FADE_STATE_INIT       = 0;   
    const int FADE_STATE_IN         = 1;    // フェードインした
    const int FADE_STATE_OUT        = 2;    // フェードアウトした

	public int state = 0;
	private Vector3 baseScale;

	public float time = 0;
	public float alpha_in= 0.5f;
	public float alpha_out = 0;

	private float	initAlphaIn;
	private float	initAlphaOut;
	private float	initTime;

	
	private SpriteRenderer fade;	
	private WaitTimeObject	waitTime;

	private bool	initFlag;

	public System.Action onFadeIn;
	public System.Action onFadeOut;
	public System.Action onFadeInStop;
	public System.Action onFadeOutStop;

    // フェード状態(操作用)
    private int fadeState;

	// Use this for initialization
	void Start () {
		Init();
	}
	
	// Update is called once per frame
	void Update () {

        //カウント終了
        if(state == STATE_FADE_IN) {
			// 終了
			if(waitTime.checkWaitTime()){
				// 不透明度を直接指定
				setAlpha(fade, alpha_in);
                fadeState = FADE_STATE_IN;
                setState(STATE_NON);
			} else {
				// 徐々に不透明(フェードイン)
				float a = ((alpha_in - alpha_out)*((time-waitTime.getWaitTime())/time))+alpha_out;
				// With alpha_in 0.5, alpha_out 0, time 1 and getWaitTime() at 0.25, this is 0.5 *
				// 0.75 = 0.375. The fade-out branch uses getWaitTime() / time instead and gives
				// 0.125 for the same values, so the two ramps run in opposite directions.
				setAlpha(fade, a);
			}
			
		} else if(state == STATE_FADE_OUT) {
			// 終了したので終了
			if(waitTime.checkWaitTime()){
				// 不透明度を直接指定
				setAlpha(fade, alpha_out);
                // Only a finished fade-out turns the object off. A finished fade-in leaves it
                // active, which is the condition fadeIn's early return checks.
                this.gameObject.SetActive(false);
                fadeState = FADE_STATE_OUT;
                setState(STATE_NON);
			} else {
				// 徐々に透明(フェードアウト)
				float a = (alpha_in - alpha_out)*((waitTime.getWaitTime()) / time) + alpha_out;
				setAlpha(fade, a);
			}
		}
	}

	public void Init(){
		if(initFlag == false){
			// Guarded by initFlag. fadeIn, fadeOut, setActive and GetAlpha call Init, so they work
			// before Start has run. The alpha_in, alpha_out and time values seen at this first
			// call are the ones resetAlhpa restores.
			fade = (SpriteRenderer)transform.Find("fade").GetComponent("SpriteRenderer");
			setAlpha(fade, alpha_out);
			initAlphaIn = alpha_in;
			initAlphaOut = alpha_out;
			initTime = time;

			initFlag = true;
		}
    }

    public void setSize(int _width, int _height) {    
		baseScale = new Vector3(_width, _height, 1.0f);
    	this.transform.localScale = baseScale;
    }

	public void setParam(float time, float alphaIn, float alphaOut){
		// Ignored unless state is STATE_NON, so a running or stopped fade keeps the values it
		// started with.
		if(state == STATE_NON){
			this.time = time;
			alpha_in = alphaIn;
			alpha_out = alphaOut;
		}
	}

    void setState(int _state) {
		if(state == STATE_NON){
		}

		state = _state;

		// 終了
		if(state == STATE_NON) {

		// 停止
		} else if(state == STATE_FADE_IN_STOP) {
			if(onFadeInStop != null){
				onFadeInStop();
			}

			setAlpha(fade, alpha_out);
		} else if(state == STATE_FADE_OUT_STOP) {
			if(onFadeOutStop != null){
				onFadeOutStop ();
			}

			setAlpha(fade, alpha_in);
		}

	}

    private void setColor(int _color) {
        if(_color == COLOR_BLACK) {
			// A three-component Color has alpha 1, so fadeIn and fadeOut set the alpha again right
			// after choosing the colour. An unknown code leaves the colour unchanged.
			fade.color = new Color(0.0f, 0.0f, 0.0f);
		} else if(_color == COLOR_RED) {
			fade.color = new Color(1.0f, 0.0f, 0.0f);
		} else if(_color == COLOR_GREEN) {
			fade.color = new Color(0.0f, 1.0f, 0.0f);
		} else if(_color == COLOR_BLUE) {
			fade.color = new Color(0.0f, 0.0f, 1.0f);
		} else if(_color == COLOR_WHITE) {
			fade.color = new Color(1.0f, 1.0f, 1.0f);
		} else if(_color == COLOR_FIRE) {
			fade.color = new Color(0.75f, 0.25f, 0.0f);
		} else if(_color == COLOR_ICE) {
			fade.color = new Color(0.125f, 0.125f, 0.75f);
		}
    }

	public void fadeStop(){
        if (state == STATE_FADE_IN) {
			setState (STATE_FADE_IN_STOP);
        } else {
			setState(STATE_FADE_OUT_STOP);
        }
	}

    public void fadeIn() {
		fadeIn(COLOR_BLACK);
	}
    public void fadeIn(int _color) {
		// Returns early when the object is active and idle, so a repeated fadeIn does not restart.
		// fadeOut has no such check.
		if(this.gameObject.activeSelf && state == STATE_NON)			return;

        this.gameObject.SetActive(true);
		
		Init ();
        setColor(_color);

        // 数値固定でセット
        if (time == 0) {
            setAlpha(fade, alpha_in);
            fadeState = FADE_STATE_IN;
            setState(STATE_NON);
        }

        // 数値動かす
        else {
            setAlpha(fade, alpha_out);
			waitTime = WaitTimeObject.startTime(time / GlobalData.Get().gameSpeed);
			setState(STATE_FADE_IN);
        }

		// The callback fires when the fade starts, not when it ends.
		if(onFadeIn != null){
			onFadeIn();
		}
    }

    public void fadeOut() {
		fadeOut(COLOR_BLACK);
	}
    public void fadeOut(int _color) {
		this.gameObject.SetActive(true);

		Init ();
        setColor(_color);

        // 数値固定でセット
        if (time == 0) {
            setAlpha(fade, alpha_out);
        	fadeState = FADE_STATE_OUT;
            setState(STATE_NON);
            this.gameObject.SetActive(false);
        }
        // 数値動かす
        else {
            setAlpha(fade, alpha_in);
			waitTime = WaitTimeObject.startTime(time / GlobalData.Get().gameSpeed);
			setState(STATE_FADE_OUT);
        }

		if(onFadeOut != null){
			onFadeOut();
		}
    }

    public bool checkFadeIn() {
        if (state == STATE_FADE_OUT_STOP)
            return false;
        
        return true;
	}

    public bool checkFadeOut() {
        // fadeState changes only when a fade completes, so this is true from the end of a fade-in
        // until a later fade-out completes.
        if (fadeState == FADE_STATE_IN) {
            return true;
        }

        return false;
	}

	public bool checkFinish() {
        if (state == STATE_NON) {
            return true;
        }

        return false;
	}

	private void setAlpha (SpriteRenderer _sr, float _a)
	{
		Color oColor = _sr.color;
		oColor.a = _a;
		_sr.color = oColor;
	}

	public void setActive(bool _active){
		Init ();

		// フェードセット
		this.gameObject.SetActive(_active);
	}

	public void setScale(float _scale){
		// baseScale is zero until setSize is called, so calling this first collapses the object.
		this.transform.localScale = baseScale * _scale;
	}

    /*
	 * 不透明度をセット
	*/
	public void setAlpha(float _a){
		setAlpha(fade, _a);
	}

	public float GetAlpha(){
		Init ();

		return fade.color.a;
	}

	public void resetAlhpa(){
		alpha_in = initAlphaIn;
		alpha_out = initAlphaOut;
		time = initTime;
	}
}

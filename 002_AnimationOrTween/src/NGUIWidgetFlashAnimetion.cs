/*
 * Makes a UIWidget blink by alternating fades between minAlpha and maxAlpha. The FlashAnimetion
 * coroutine runs one fade, waits, flips the state and restarts itself. StartAnime and StopAnime
 * guard it with stopFlg, while OnEnable and OnDisable tie it to the object's active state.
 */
using UnityEngine;
using System.Collections;


public class NGUIWidgetFlashAnimetion : MonoBehaviour {
    public float maxAlpha = 1f;
	public float minAlpha;

    public float maxWaitTime = 0.3f;
    public float minWaitTime = 0.1f;

    public float fadeInTime = 1f;
    public float fadeOutTime = 1f;

    public State state;
    public enum State{
        FADE_IN,
        FADE_OUT
    }

    UIWidget widget;

    /// <summary>
    /// True while no coroutine is running; it starts true so that the first OnEnable can start one.
    /// </summary>
    bool stopFlg = true;


	// Use this for initialization
    void Awake()
    {
        widget = this.gameObject.GetComponent<UIWidget>();

        if (widget != null)
        {
            state = State.FADE_IN;
            // The first cycle fades up from minAlpha.
            widget.alpha = minAlpha;
        }
    }

    public void Init(State state)
    {
        this.StopAnime();
        this.state = state;
        this.StartAnime();
    }
	
    void OnEnable()
    {
        this.StartAnime();
    }
	
    void OnDisable()
    {
        this.StopAnime();
    }

    /// <summary>
    /// With no widget the coroutine ends at once, but stopFlg stays false, so StartAnime will not
    /// start it again until StopAnime runs.
    /// </summary>
    public IEnumerator FlashAnimetion()
    {
        //ウィジェットがない場合終了
        if (widget == null) yield break;

        if (state == State.FADE_IN)
        {
            MyTween tw = MyTween.Add(this.widget.gameObject, this.fadeInTime);
            tw.FadeUIWidget(maxAlpha);

            // Waits the fade time plus a pause at the bright end; the dark end uses minWaitTime
            // instead.
            yield return new WaitForSeconds(this.fadeInTime + this.maxWaitTime);

            
        }
        else if (state == State.FADE_OUT)
        {
            MyTween tw = MyTween.Add(this.widget.gameObject, this.fadeOutTime);
            tw.FadeUIWidget(minAlpha);

            yield return new WaitForSeconds(this.fadeOutTime + this.minWaitTime);
        }

        //次のステートへ
        int temp = (int)this.state;
        // Cycles through the two states: FADE_IN (0) becomes 1 and FADE_OUT (1) wraps back to 0.
        temp = (temp + 1) % System.Enum.GetNames(typeof(State)).Length;
        this.state = (State)temp;

        //アクティブ状態である場合は続ける
        if( this.gameObject.activeSelf ){
            // Started by name so that StopCoroutine with the same string can stop it.
            this.StartCoroutine("FlashAnimetion");
        }
    }

	public void StopAnime()
	{
		if (this.stopFlg) return;
        this.stopFlg = true;
        
        this.StopCoroutine("FlashAnimetion");

    }

    public void StartAnime()
    {
        if (!this.stopFlg ||
            !this.gameObject.activeSelf) return;

        this.stopFlg = false;
        
        this.StartCoroutine("FlashAnimetion");
    }
}

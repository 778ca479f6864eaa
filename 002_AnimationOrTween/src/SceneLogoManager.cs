/*
 * Plays each sprite in logoSpList in turn as a splash sequence and then loads "SceneTitle". A
 * looping state machine handles each logo: START fades it in over 0.5 s, WAIT holds it for 1 s,
 * END fades it out over 0.6 s, and NONE pauses 0.1 s before START shows the next one. Update
 * advances when the current WaitTimeObject timer expires. logoViewIndex picks the logo and is
 * advanced when END finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneLogoManager : MonoBehaviour {

    enum State
    {
        NONE,
        START,
        WAIT,
        END,
    };
    State state;

    WaitTimeObject waitObject;//ウェイト管理

	public List<SpriteRenderer> logoSpList;
	public SpriteRenderer fade;

	private int logoViewIndex;

    /// <summary>
    /// 初期化.
    /// </summary>
    void Start () 
	{
		logoViewIndex = 0;

        state = State.NONE;
		
	    // Entering START here sets waitObject before the first Update, which reads it without a
	    // null check.
	    SetState (State.START);
        PT.PT_Start();
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update () 
    {
        if (state == State.START)
        {
            if (waitObject.checkWaitTime())
            {
                SetState(State.WAIT);
            }
        }
        else if (state == State.WAIT)
        {
            if (waitObject.checkWaitTime())
            {
                SetState(State.END);
            }
        }
        else if (state == State.END)
        {
            if (waitObject.checkWaitTime())
            {
                SetState(State.NONE);
            }
        }
        else if (state == State.NONE)
        {
            if (waitObject.checkWaitTime())
            {
                SetState(State.START);
            }
        }
    }

	void SetState( State nextState )
	{
        FinishState(nextState);

		var prevState = state;
		state = nextState;

		StartState( prevState );
	}

	void FinishState( State nextState )
	{
        if (state == State.START)
        {

        }

        if (state == State.WAIT)
        {

        }

        if (state == State.END)
        {
            // With two logos, the index goes from 0 to 1 after the first END and continues to the
            // second logo. After the second END it reaches 2, which is at least Count, so the
            // title scene loads.
            this.logoViewIndex++;
            if (this.logoViewIndex >= this.logoSpList.Count)
            {
                SceneTransition.LoadLevel("SceneTitle");
            }
        }
        

    }

	void StartState( State prevState )
	{
        if (state == State.START)
        {
            MyTween.Add(this.logoSpList[logoViewIndex].gameObject, 0.5f, 0)
                .Fade(1);
            waitObject = WaitTimeObject.startTime(0.5f);
        }

        if (state == State.WAIT)
        {
            waitObject = WaitTimeObject.startTime(1);
        }

        if (state == State.END)
        {
            MyTween.Add(this.logoSpList[logoViewIndex].gameObject, 0.5f, 0)
                .Fade(0);

            // This is true only for the final logo, and there the fade sprite is also tweened from
            // 0 to 1 alongside the logo fade-out.
            if (this.logoViewIndex >= this.logoSpList.Count - 1)
            {
                MyTween.Add(this.fade.gameObject, 0.5f, 0)
                    .Fade(0, 1);
            }

            waitObject = WaitTimeObject.startTime(0.6f);
        }

        if (state == State.NONE)
        {
            // This is a short gap between one logo's fade-out and the next logo's fade-in.
            waitObject = WaitTimeObject.startTime(0.1f);
        }
    }
}

/*
 * Drives a menu-character screen through a small state machine: Init caches the child objects,
 * parks the character off to the right and loads the background, and then open(), move() and end()
 * request state changes. Each state change fires MyTween animations and starts a WaitTimeObject
 * timer. Update polls that timer, returning to WAIT after OPEN or MOVE and to NONE after END.
 * mainMenuFlg picks which of the two "wait" children is shown and whether the character is on
 * screen, and each MOVE flips it in the middle of a fade.
 */
using UnityEngine;

public class MonsterBase : MonoBehaviour {

    enum State
    {
        NONE,
        OPEN,
        WAIT,
        MOVE,
        END,
    };
    State state;
    public UI2DSprite nguiFade;
    public SpriteRenderer sceneBg;

    GameObject waitObject;
    GameObject waitObject_2;

    SpriteRenderer charSp;
    SpriteRenderer fade;

    WaitTimeObject waitTime;

    bool mainMenuFlg;

    /// <summary>
    /// Index 0 (x = 550) is the off-screen parking spot and index 1 (x = 160) is the shown
    /// position.
    /// </summary>
    private static readonly Vector3[] CHAR_MOVE_POS = {
        new Vector3(550, -35, 0),
        new Vector3(160, -35, 0)
       
    };
    public void Init () {
        waitObject = this.transform.FindChild("wait").gameObject;
        waitObject_2 = this.transform.FindChild("wait2").gameObject;
        charSp = this.transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
        this.charSp.transform.localPosition = CHAR_MOVE_POS[0];

        this.fade = this.transform.FindChild("fade").gameObject.GetComponent<SpriteRenderer>();
        this.fade.gameObject.SetActive(true);

        sceneBg.sprite = AssetBundleManager.instance.LoadResourceFromFileName<Sprite>(
                    "Sprites/SceneBg/",
                    "monster_bg",
                    ".png");

        state = State.NONE;
	}
	
    void Update () {

        if (state == State.OPEN)
		{
			// waitTime stays null until the first OPEN, so the null check keeps Update idle right
			// after Init.
			if (waitTime != null && waitTime.checkWaitTime())
			{
				SetState( State.WAIT );
			}
		}
		else if ( state == State.WAIT )
		{
		}
        else if (state == State.MOVE)
        {
            if (waitTime != null && waitTime.checkWaitTime())
            {
                SetState(State.WAIT);
            }
        }
        else if ( state == State.END )
		{
			if ( waitTime != null && waitTime.checkWaitTime() )
			{
				SetState( State.NONE );
			}
		}
    }

    void SetState( State nextState )
    {
        // FinishState runs while state still holds the old value and StartState runs after it is
        // replaced; both branch on state, so swapping the order would run the wrong branch.
        FinishState(nextState);

        var prevState = state;
        state = nextState;

        StartState(prevState);
    }

    void FinishState(State nextState)
    {
        if (state == State.OPEN)
        {
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.MOVE)
        {
        }
        else if (state == State.END)
        {
        }

    }

    void StartState(State prevState)
    {
        if (state == State.OPEN)
        {
            this.mainMenuFlg = true;
            // The UI fade is tweened to 0 while the character slides to the shown position, and
            // mainMenuFlg is reset to true so that each reopen starts on the "wait" child.
            MyTween.Add(this.nguiFade.gameObject, 0.3f,0)
               .FadeUIWidget(0); 
            MyTween.Add(this.charSp.gameObject, 0.3f, 0.2f)
                .Move(CHAR_MOVE_POS[1]);

            waitObject.SetActive(this.mainMenuFlg);
            waitObject_2.SetActive(!this.mainMenuFlg);

            waitTime = WaitTimeObject.startTime(0.5f);
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.MOVE)
        {
            if (this.mainMenuFlg)
            {
                // When the character is currently shown, it slides out to the parking spot before
                // the swap.
                MyTween.Add(this.charSp.gameObject, 0.2f, 0)
                    .Move(CHAR_MOVE_POS[0]);
            }

            MyTween tween = MyTween.Add(this.fade.gameObject, 0.15f);
                tween.Fade(1);
            // The swap happens only after the fade sprite finishes going to 1: the flag flips, the
            // visible wait child changes, and the character slides back in only if the flag is now
            // true. The fade then returns to 0.
            tween.OnFinish += () =>
            {
                this.mainMenuFlg = !this.mainMenuFlg;
                this.waitObject.SetActive(this.mainMenuFlg);
                this.waitObject_2.SetActive(!this.mainMenuFlg);

                if (this.mainMenuFlg)
                {
                    MyTween.Add(this.charSp.gameObject, 0.15f, 0)
                        .Move(CHAR_MOVE_POS[1]);
                }

                tween = MyTween.Add(this.fade.gameObject, 0.15f);
                tween.Fade(0);
            };
      
            // This 0.3 s timer matches the 0.15 s fade in plus the 0.15 s fade out.
            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.END)
        {
            MyTween.Add(this.charSp.gameObject, 0.2f, 0)
                .Move(CHAR_MOVE_POS[0]);
            MyTween.Add(this.nguiFade.gameObject, 0.3f, 0)
               .FadeUIWidget(1); 
            waitTime = WaitTimeObject.startTime(0.3f);
        }

    }

    /// <summary>
    /// Calls made while in OPEN, MOVE or END are ignored here, so a request in the middle of an
    /// animation cannot restart it; move() and end() have no such guard.
    /// </summary>
    public void open()
    {
        if (state == State.NONE)
        {
            SetState(State.OPEN);
        } else if (state == State.WAIT)
        {
            SetState(State.MOVE);
        }
    }

    public void move()
    {
        SetState(State.MOVE);
    }

    public void end()
    {
        SetState(State.END);
    }
}

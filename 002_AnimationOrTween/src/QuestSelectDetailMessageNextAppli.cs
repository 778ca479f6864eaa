/*
 * A popup for moving data to a successor app has one fixed info label and an inherit button, and
 * opens and closes with the same grow and fade animation and timer states as the detail popup.
 * Pressing the button in WAIT moves to INHERITING_CONFIRM, which opens a yes/no SelectWindow and
 * dims the screen with a shared overlay and a touch-blocking area. Update polls that window:
 * button 0 leads to INHERITING_RESULT, which opens an InheritNextAppWindow whose onFinish returns
 * to WAIT, and any other answer returns to WAIT directly. FinishState removes the dim so that it
 * stays on from confirm through to result.
 */
using UnityEngine;
using System.Collections.Generic;


public class QuestSelectDetailMessageNextAppli : MonoBehaviour
{

    //------------------------------------
    private enum State {
        NONE,

        START,
        WAIT,
        /// <summary>
        /// The confirm dialog is open; Update polls it every frame until it finishes.
        /// </summary>
        INHERITING_CONFIRM,
        /// <summary>
        /// The result window is open; nothing in Update leaves this state, only the window's
        /// onFinish callback does.
        /// </summary>
        INHERITING_RESULT,
        END,
    }

    private enum TextIndex {
        INFO,
    }

    private static readonly Vector3 VIEW_POS = new Vector3(0.0f, 250.0f, 0.0f);

    //初期状態はY方向にスケールを０にする
	private static readonly Vector3 FADE_IN_SCALE = new Vector3(1.0f, 0.0f, 1.0f);
    //------------------------------------
    SpriteRenderer windowSp;
    /// <summary>
    /// Background sprite that fades in and out together with windowSp.
    /// </summary>
    SpriteRenderer windowBgSp;

    private GameObject textLabelRoot;

    SelectWindow selectWindow;

    /// <summary>
    /// Created as a child of this object, so unlike the label it is hidden along with the window.
    /// </summary>
    CommonButton inheritingButton;

    State state;

    WaitTimeObject waitTime;
    
    //------------------------------------
    GameObject touchArea;
    /// <summary>
    /// Shared dim overlay under the UI panel, driven by FadeIn and FadeOut.
    /// </summary>
    UI2DSprite nguiFade;

    private Dictionary<TextIndex,NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();


    //------------------------------------

    private void Init(GameObject _touchArea){
        // The caller supplies touchArea; FadeIn turns it on and FadeOut turns it off.
        this.touchArea = _touchArea;
        this.nguiFade = GlobalData.Get().uiPanel.transform.FindChild("fade").gameObject.GetComponent<UI2DSprite>();
        //------------------

        this.textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("ChapterContainerTextRoot").gameObject;
        this.windowSp = this.transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer> ();
        this.windowBgSp = this.transform.FindChild("WindowBgSp").gameObject.GetComponent<SpriteRenderer> ();

        this.CreateText();
        this.gameObject.SetActive (false);
        
        this.state = State.NONE;
    }

    void Update () {
		if (this.state == State.START) {
			if (this.waitTime != null && this.waitTime.checkWaitTime ()) {
				this.SetState (State.WAIT);
			}
		} else if (this.state == State.WAIT) {
		} else if (this.state == State.INHERITING_CONFIRM) {
            if (this.selectWindow.checkFinish())
            {
                // Selection 0 goes on to the result window; any other selection returns to WAIT.
                if (this.selectWindow.getSelectButton() == 0)
                {
                    this.SetState(State.INHERITING_RESULT);
                }
                else
                {
                    this.SetState(State.WAIT);
                }
            }
        }
        else if (this.state == State.INHERITING_RESULT)
        {
        }
        else if (this.state == State.END) {
			if (this.waitTime != null && this.waitTime.checkWaitTime ()) {
				this.SetState (State.NONE);
			}
		}
    }

    private void SetState( State nextState ){
        this.FinishState(nextState);

        this.state = nextState;

        this.StartState();
    }

    private void FinishState( State nextState ){
		if( this.state == State.START ){
			this.SetTextActive(true);
		}else if( this.state == State.WAIT ){
        }else if (this.state == State.INHERITING_CONFIRM)
        {
            // The dim stays when moving on to the result window, and is faded out on any other
            // exit, including a SetEnd call made during confirmation.
            if (nextState != State.INHERITING_RESULT) {
                this.FadeOut();
            }            
        }else if (this.state == State.INHERITING_RESULT) {
            // Leaving the result window, through its onFinish or through SetEnd, always removes
            // the dim.
            this.FadeOut();
        }
        else if (this.state == State.END ){
			this.gameObject.SetActive(false);
		}
    }

    private void StartState(){
		if( this.state == State.START ){
			this.gameObject.SetActive(true);
			this.SetTextActive(false);

			transform.localPosition = Vector3.zero;
			transform.localScale = FADE_IN_SCALE;

			MyTween tween1 = MyTween.Add( this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween1.Move( QuestSelectDetailMessageNextAppli.VIEW_POS );
			tween1.Scale(Vector3.one);

			MyTween tween2 = MyTween.Add( this.windowSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween2.Fade( 0.0f, 1.0f );

			MyTween tween3 = MyTween.Add( this.windowBgSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE );
			tween3.Fade( 0.0f, 1.0f );


			this.waitTime = WaitTimeObject.startTime(0.3f);
		}else if( this.state == State.WAIT ){
        }else if (this.state == State.INHERITING_CONFIRM)
        {            
            // The dialog is created under the UI panel, not this object, so the window's own close
            // animation does not hide it.
            this.selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,
                "新レギオンへの引き継ぎコードを\n発行しますか？\n※本アプリは遊べなくなります\n※「武器」「アイテム」及び「ストーリーの進行度」は引き継がれません", SelectWindow.getHeight(4));

            this.FadeIn();//フェードインする
        }else if (this.state == State.INHERITING_RESULT){
            InheritNextAppWindow inheritWindow = InheritNextAppWindow.CreateObject(true);
            // Returning to WAIT passes through FinishState for INHERITING_RESULT, which fades the
            // dim out.
            inheritWindow.onFinish += () =>
            {
                this.SetState(State.WAIT);
            };

            inheritWindow.Open();
        } else if( this.state == State.END ){
			this.SetTextActive(false);

			MyTween tween1 = MyTween.Add( this.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween1.Move( Vector3.zero );
			tween1.Scale(QuestSelectDetailMessageNextAppli.FADE_IN_SCALE);

			MyTween tween2 = MyTween.Add( this.windowSp.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween2.Fade( 0.0f);

			MyTween tween3 = MyTween.Add( this.windowBgSp.gameObject, 0.1f, 0.0f, MyTween.Loop.ONCE );
			tween3.Fade( 0.0f);


			this.waitTime = WaitTimeObject.startTime(0.1f);
		}
    }


	private void CreateText(){

		Vector3 pos = this.transform.position;

		// The info text is fixed at creation; this popup has no SetData.
		NGUILabel detailSp = NGUILabel.CreateObject(this.textLabelRoot,"キャラクター画像を一新！\n６章の続きが遊べる新しいレギオンはこちらから\n※一部アイテムは引き継ぐことができません",  pos.x-218, pos.y+420, 0);
		detailSp.setFontSize(20);
		detailSp.setWidth(450);
		detailSp.setHeight(250);
		detailSp.setFontColor(NGUIText.textColor.normal);
        detailSp.setEffectOutline(Color.black);
        detailSp.gameObject.SetActive(false);

        this.dicText.Add(QuestSelectDetailMessageNextAppli.TextIndex.INFO,detailSp);

        //次アプリ引き継ぎボタン
        this.inheritingButton = CommonButton.CreateObject(this.gameObject,CommonButton.ButtonTextType.INHERITING,0, -100,true);
        // The press is handled on release of the button sprite; OnInheritingButton checks the
        // state itself.
        MyEventListener.Get(this.inheritingButton.buttonSp.gameObject).onUp = this.OnInheritingButton;
        this.inheritingButton.Open();
    }


    //------------------------------------

    public void SetStart(){
		this.SetState( QuestSelectDetailMessageNextAppli.State.START);
    }

	public void SetEnd(){
		if( this.state != QuestSelectDetailMessageNextAppli.State.NONE && this.state != QuestSelectDetailMessageNextAppli.State.END) {
			this.SetState( QuestSelectDetailMessageNextAppli.State.END);
		}
	}

	public void SetDestroy(){
        foreach (KeyValuePair<TextIndex, NGUILabel> pair in this.dicText) {
            GameObject.Destroy(pair.Value.gameObject);
        }
        this.dicText.Clear();
	}

    public void SetTextActive(bool active ){
        foreach (KeyValuePair<TextIndex, NGUILabel> pair in this.dicText) {
            pair.Value.gameObject.SetActive(active);
        }
    }

    //------------------------------------
    public static QuestSelectDetailMessageNextAppli CreateObject(GameObject parent, GameObject _touchArea) {
        string resourcePath = "Prefabs/SceneQuestSelect/QuestSelectDetailMessageNextAppli";
        // The transform is saved and restored around parenting in the same way as in the detail
        // popup, and Init runs last so that CreateText sees the final position.
        GameObject resource = (GameObject)Instantiate(Resources.Load(resourcePath), new Vector3(0.0f, 0.0f, 0.0f), parent.transform.localRotation);
        Vector3 localPosition = resource.transform.localPosition;
        Quaternion localRotation = resource.transform.localRotation;
        Vector3 localScale = resource.transform.localScale;
        resource.transform.parent = parent.transform;
        resource.transform.localPosition = localPosition;
        resource.transform.localRotation = localRotation;
        resource.transform.localScale = localScale;
        QuestSelectDetailMessageNextAppli result = resource.GetComponent<QuestSelectDetailMessageNextAppli>();
        result.Init(_touchArea);
        return result;
    }

    /// <summary>
    /// フェードイン
    /// </summary>
    private void FadeIn()
    {
        // Touches are blocked as soon as the dim starts, before the overlay has reached its 0.7
        // target.
        this.touchArea.SetActive(true);
        MyTween nguiFadeTween = MyTween.Add(this.nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
        nguiFadeTween.FadeUIWidget(0.7f);
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    private void FadeOut()
    {
        MyTween nguiFadeTween = MyTween.Add(this.nguiFade.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
        nguiFadeTween.FadeUIWidget(0f);
        // The touch area is released only when the fade-out finishes, so input stays blocked
        // during the 0.3 fade.
        nguiFadeTween.OnFinish += delegate
        {
            this.touchArea.SetActive(false);
        };
    }

    private void OnInheritingButton(GameObject _go)
    {
        // Only WAIT accepts the press, so presses during animations or while a dialog is open are
        // ignored.
        if(this.state == State.WAIT)
        {
            this.inheritingButton.SelectEffect();
            this.inheritingButton.Decision();
            this.SetState(State.INHERITING_CONFIRM);
        }
    }
}

/*
 * Quest sort popup with a slide-in, wait and slide-out lifecycle. CreateObject loads the prefab
 * under the UI panel, wires each sort button and the back button, and leaves the window idle until
 * Open is called. Update advances OPEN to WAIT, and later leaves CLOSE, when a 0.3 s timer
 * matching the tween runs out. SetState finishes the old state before starting the new one, and
 * leaving CLOSE runs onFinish once and destroys the object. A sort tap reports the SortType, taken
 * from the button's list index, to the listener.
 */
using UnityEngine;

using System.Collections.Generic;

public class QuestSortWindow : MonoBehaviour
{
    /// <summary>
    /// Receives the chosen order only when the tap actually begins closing the window.
    /// </summary>
    public interface EventListner
    {
        void OnExecSort(SortType sortType);
    }

    /// <summary>
    /// Index-based: the first button in buttonSortTypeList maps to CHAPTER_DESC (0) and the second
    /// to CHAPTER_ASC (1).
    /// </summary>
    public enum SortType
    {
        CHAPTER_DESC,
        CHAPTER_ASC,
    }

    enum State
    {
        NONE,
        OPEN,   // 開始中
        WAIT,   // 選択待機中
        CLOSE,  // 終了中
    }

    /// <summary>
    /// Horizontal offset used for the start of the slide-in and the end of the slide-out.
    /// </summary>
    private static readonly Vector3 OUT_POS = Vector3.right * 640.0f;
    private static readonly Vector3 IN_POS = Vector3.zero;

    /// <summary>
    /// Must be ordered like SortType, since the handler casts each button's list index to the enum.
    /// </summary>
    public List<UI2DSprite> buttonSortTypeList;
    public UI2DSprite buttonBack;

    /// <summary>
    /// Fired once as the window leaves CLOSE, then nulled before the object is destroyed.
    /// </summary>
    public System.Action onFinish = null;

    State state = State.NONE;

    WaitTimeObject waitTime;

    EventListner listner = null;


    /// <summary>
    /// Only CreateObject calls this; colliders start off so no button responds before Open has slid
    /// the window in.
    /// </summary>
    private void Init(EventListner listner)
    {
        this.listner = listner;

        for (int i = 0; i < this.buttonSortTypeList.Count; ++i)
        {
            UI2DSprite button = this.buttonSortTypeList[i];
            UIEventListener.Get(button.gameObject).onClick = this.OnEventSortTypeTouch;
        }

        UIEventListener.Get(this.buttonBack.gameObject).onClick = this.OnEventBack;

        SetButtonCollider(false);
        this.state = State.NONE;
    }


    // Update is called once per frame
    void Update()
    {
        if (this.state == State.OPEN)
        {
            // Slide-in finished, so WAIT enables input.
            if (this.waitTime.checkWaitTime() == true)
            {
                SetState(State.WAIT);
            }
        }
        else if (this.state == State.WAIT)
        {

        }
        else if (this.state == State.CLOSE)
        {
            // Leaving CLOSE after the slide-out is what triggers onFinish and the Destroy in
            // FinishState.
            if (this.waitTime.checkWaitTime() == true)
            {
                SetState(State.WAIT);
            }
        }
    }


    void SetState(State nextState)
    {
        // Cleanup depends on the outgoing state, so it must run before the field is overwritten.
        FinishState(nextState);

        this.state = nextState;

        StartState();
    }

    void FinishState(State nextState)
    {
        if (this.state == State.OPEN)
        {

        }
        else if (this.state == State.WAIT)
        {

        }
        else if (this.state == State.CLOSE)
        {
            if (this.onFinish != null)
            {
                this.onFinish.Invoke();
                this.onFinish = null;
            }
			
            // Destruction is deferred by Unity until the end of the frame.
            Destroy(this.gameObject);
        }
    }

    void StartState()
    {
        if (this.state == State.OPEN)
        {
            SetButtonCollider(false);

            // Starting from OUT_POS gives every open the same 640-unit slide, whatever the
            // prefab's position.
            this.transform.localPosition = OUT_POS;

            MyTween tween = MyTween.Add(this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
            tween.Move(IN_POS);

            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (this.state == State.WAIT)
        {
            SetButtonCollider(true);
        }
        else if (this.state == State.CLOSE)
        {
            SetButtonCollider(false);

            MyTween tween = MyTween.Add(this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
            // Back-in easing for the exit, matching the 0.3 s wait below.
            tween.Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));

            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
    }



    public void Open()
    {
        // Only a window still in NONE can be opened.
        if (this.state == State.NONE)
        {
            SetState(State.OPEN);
        }
    }

    public void Close()
    {
        // Taps during OPEN or CLOSE do not reach this transition, so repeated taps cannot restart
        // the close.
        if (this.state == State.WAIT)
        {
            SetState(State.CLOSE);
        }
    }

    void SetButtonCollider(bool enable)
    {
        foreach (var button in this.buttonSortTypeList)
        {
            button.collider.enabled = enable;
        }
        this.buttonBack.collider.enabled = enable;
    }


    public static QuestSortWindow CreateObject(QuestSortWindow.EventListner listner)
    {
        GameObject parent = GlobalData.Get().uiPanel.transform.gameObject;

        string path = "Prefabs/Common/QuestSortWindow";
        // The prefab's local transform is kept by saving it before reparenting under the UI panel
        // and restoring it afterwards.
        GameObject obj = GameObject.Instantiate(Resources.Load(path), Vector3.zero, parent.transform.localRotation) as GameObject;
        Vector3 pos = obj.transform.localPosition;
        Quaternion rot = obj.transform.localRotation;
        Vector3 scl = obj.transform.localScale;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = rot;
        obj.transform.localScale = scl;

        QuestSortWindow window = obj.GetComponent<QuestSortWindow>();
        // The caller still has to call Open.
        window.Init(listner);

        return window;
    }


    void OnEventSortTypeTouch(GameObject go)
    {
        UI2DSprite button = go.GetComponent<UI2DSprite>();

        // Rejects clicks from objects that are not sort buttons.
        if (button != null && this.buttonSortTypeList.Contains(button) == true)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
            }

            // Example: the second list entry, index 1, gives CHAPTER_ASC.
            SortType sortType = (SortType)this.buttonSortTypeList.IndexOf(button);
			
			this.Close();
			
            // Notify only if Close really moved the window into CLOSE.
            if (this.state == State.CLOSE)
            {
                this.listner.OnExecSort(sortType);
            }
		}
    }

    void OnEventBack(GameObject go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
        }

        // Cancels without a sort; the window just slides out and onFinish runs.
        this.Close();
    }
}

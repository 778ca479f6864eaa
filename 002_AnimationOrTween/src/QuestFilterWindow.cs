/*
 * Quest filter popup that slides in from the right, waits for a filter button or the back button,
 * then slides out and destroys itself. CreateObject instantiates the prefab under the UI panel and
 * wires the click handlers, leaving the window idle in NONE until Open is called. Update moves
 * OPEN to WAIT, and later leaves CLOSE, by polling a 0.3 s timer that matches the tween length.
 * SetState runs FinishState for the old state before StartState for the new one. A filter tap
 * reports its FilterType to the listener given at creation, and leaving CLOSE fires onFinish once
 * and destroys the object.
 */
using UnityEngine;

using System.Collections.Generic;

public class QuestFilterWindow : MonoBehaviour
{
    /// <summary>
    /// Called only when a filter tap actually moves the window from WAIT to CLOSE.
    /// </summary>
    public interface EventListner
    {
        void OnExecFilter(FilterType filterType);
    }

    /// <summary>
    /// Order matters: a button's index in buttonFilterTypeList is cast straight to this enum, so
    /// index 0 means ALL, 3 means CLEAR and 6 means NONE_NEW.
    /// </summary>
    public enum FilterType
    {
        ALL,
        UNLOCK,
        LOCK,
        CLEAR,
        NONE_CLEAR,
        NEW,
        NONE_NEW,
    }

    enum State
    {
        NONE,
        OPEN,   // 開始中
        WAIT,   // 選択待機中
        CLOSE,  // 終了中
    }

    /// <summary>
    /// The window is placed 640 units to the right before opening and slid back to its local
    /// origin, then returned there on close.
    /// </summary>
    private static readonly Vector3 OUT_POS = Vector3.right * 640.0f;
    private static readonly Vector3 IN_POS = Vector3.zero;

    /// <summary>
    /// Label text keyed by every FilterType value.
    /// </summary>
    public static readonly Dictionary<FilterType, string> FILTER_BUTTON_TEXT = new Dictionary<FilterType, string>()
    {
        { FilterType.ALL,        "全て" },
        { FilterType.UNLOCK,     "開放" },
        { FilterType.LOCK,       "未開放" },
        { FilterType.CLEAR,      "クリア済み" },
        { FilterType.NONE_CLEAR, "未クリア" },
        { FilterType.NEW,        "新規" },
        { FilterType.NONE_NEW,   "新規以外" },
    };

    /// <summary>
    /// Must be ordered like FilterType, because OnEventFilterTypeTouch derives the filter from the
    /// list index.
    /// </summary>
    public List<UI2DSprite> buttonFilterTypeList;
    public UI2DSprite buttonBack;

    /// <summary>
    /// Invoked when the window leaves CLOSE, just before Destroy, and then cleared so it cannot run
    /// twice.
    /// </summary>
    public System.Action onFinish = null;

    State state = State.NONE;

    /// <summary>
    /// Shared by OPEN and CLOSE; StartState restarts it with the same 0.3 s as the slide tween, so
    /// the state changes when the motion ends.
    /// </summary>
    WaitTimeObject waitTime;

    EventListner listner = null;


    /// <summary>
    /// Called only from CreateObject. Every filter button gets one shared handler, and all
    /// colliders start disabled so nothing can be tapped before the slide-in finishes.
    /// </summary>
    private void Init(EventListner listner)
    {
        this.listner = listner;

        for (int i = 0; i < this.buttonFilterTypeList.Count; ++i)
        {
            UI2DSprite button = this.buttonFilterTypeList[i];
            UIEventListener.Get(button.gameObject).onClick = this.OnEventFilterTypeTouch;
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
            // Taps become possible only here, once the 0.3 s slide-in has elapsed.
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
            // After the slide-out, leaving CLOSE is what makes FinishState fire onFinish and
            // destroy the object.
            if (this.waitTime.checkWaitTime() == true)
            {
                SetState(State.WAIT);
            }
        }
    }


    void SetState(State nextState)
    {
        // Runs before the field changes, so FinishState still sees the previous state.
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

            // Unity defers destruction to the end of the frame, so the rest of SetState still
            // runs.
            Destroy(this.gameObject);
        }
    }

    void StartState()
    {
        if (this.state == State.OPEN)
        {
            SetButtonCollider(false);

            // Snapping to OUT_POS first makes the tween always start 640 units to the right,
            // wherever the prefab was placed.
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
            // EaseBackIn is used on the way out; the way in uses the tween's default easing.
            tween.Move(OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));

            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
    }



    public void Open()
    {
        // Ignored unless the window has never opened, so a second call cannot restart the
        // animation.
        if (this.state == State.NONE)
        {
            SetState(State.OPEN);
        }
    }

    public void Close()
    {
        // Accepted only in WAIT, so taps during either slide do nothing; callers check the state
        // afterwards to see whether it took effect.
        if (this.state == State.WAIT)
        {
            SetState(State.CLOSE);
        }
    }

    /// <summary>
    /// The back button is toggled with every filter button, so all input is on or off together.
    /// </summary>
    void SetButtonCollider(bool enable)
    {
        foreach (var button in this.buttonFilterTypeList)
        {
            button.collider.enabled = enable;
        }
        this.buttonBack.collider.enabled = enable;
    }


    public static QuestFilterWindow CreateObject(QuestFilterWindow.EventListner listner)
    {
        GameObject parent = GlobalData.Get().uiPanel.transform.gameObject;

        string path = "Prefabs/Common/QuestFilterWindow";
        // Spawned at the origin with the panel's rotation and then reparented. Local position,
        // rotation and scale are saved and restored because setting transform.parent keeps world
        // values and would change the prefab's local layout.
        GameObject obj = GameObject.Instantiate(Resources.Load(path), Vector3.zero, parent.transform.localRotation) as GameObject;
        Vector3 pos = obj.transform.localPosition;
        Quaternion rot = obj.transform.localRotation;
        Vector3 scl = obj.transform.localScale;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = rot;
        obj.transform.localScale = scl;

        QuestFilterWindow window = obj.GetComponent<QuestFilterWindow>();
        // Returned idle in NONE; the caller must call Open to show it.
        window.Init(listner);

        return window;
    }


    void OnEventFilterTypeTouch(GameObject go)
    {
        UI2DSprite button = go.GetComponent<UI2DSprite>();

        // Clicks from objects that are not in the list are ignored.
        if (button != null && this.buttonFilterTypeList.Contains(button) == true)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
            }

            // Example: tapping the fourth button in the list (index 3) yields CLEAR.
            FilterType filterType = (FilterType)this.buttonFilterTypeList.IndexOf(button);

            this.Close();

            // The listener is told only if Close succeeded, which needs the window to have been in
            // WAIT.
            if (this.state == State.CLOSE)
            {
                this.listner.OnExecFilter(filterType);
            }
        }
    }

    void OnEventBack(GameObject go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1.0f, 0.0f, 0);
        }

        // Back closes without notifying the listener; only onFinish runs after the slide-out.
        this.Close();
    }
}

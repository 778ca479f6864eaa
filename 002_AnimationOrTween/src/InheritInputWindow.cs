/*
 * Runs a popup that takes an inheritance code, sends it through a ConnectObject and, when a
 * matching record comes back, stores the returned user id before closing. Init binds the child
 * labels, buttons and input field, Open starts a scale-in, and Update polls the current State each
 * frame. The states run from OPEN through WAIT, CONNECT and INHERIT_MESSAGE to CLOSE and back to
 * NONE. Every transition goes through SetState, which runs FinishState for the old state before
 * StartState for the new one. Callers poll isFinish and then read selectResult: 0 while open, 1
 * after a successful inheritance, 2 after the back button.
 */
using System.Collections.Generic;
using UnityEngine;

public class InheritInputWindow : MonoBehaviour
{
    private enum ButtonPattern
    {
        EXEC = 0,
        BACK = 1
    }

    private enum State
    {
        NONE = 0,
        OPEN = 1,
        WAIT = 2,
        CONNECT = 3,
        INHERIT_MESSAGE = 4,
        CLOSE = 5
    }

    private enum TextIndex
    {
        TITILE = 0,
        MESSAGE = 1,
        ERROR = 2
    }

    /// <summary>
    /// Child "View" holding the labels, buttons and input; it is hidden while a request is in
    /// flight and shown again on failure.
    /// </summary>
    private GameObject view;
    private UIInput inputForm;
    private State state;
    private WaitTimeObject waitTime;
    private ConnectObject connectObject;
    private MessageWindow messageWindow;
    /// <summary>
    /// Extra delay before the close tween starts; the back button sets 0.3 and a successful
    /// inheritance sets 0.
    /// </summary>
    private float delayTime;

    private Dictionary<ButtonPattern, UI2DSprite> buttons = new Dictionary<ButtonPattern, UI2DSprite>();
    private Dictionary<ButtonPattern, GameObject> buttonEffects = new Dictionary<ButtonPattern, GameObject>();
    private Dictionary<TextIndex, UILabel> labels = new Dictionary<TextIndex, UILabel>();

    /// <summary>
    /// Outcome read by the caller once isFinish is true; Init and Open reset it to 0.
    /// </summary>
    public int selectResult
    {
        get;
        protected set;
    }

    /// <summary>
    /// Must run once before Open: the dictionaries are filled with Add, so a second call throws on
    /// the duplicate keys. Only the exec button gets an entry in buttonEffects.
    /// </summary>
    public void Init()
    {
        selectResult = 0;
        view = base.transform.FindChild("View").gameObject;
        Transform transform = view.transform.FindChild("Labels");
        labels.Add(TextIndex.TITILE, transform.FindChild("LabelTitle").gameObject.GetComponent<UILabel>());
        labels.Add(TextIndex.MESSAGE, transform.FindChild("LabelMessage").gameObject.GetComponent<UILabel>());
        labels.Add(TextIndex.ERROR, transform.FindChild("LabelError").gameObject.GetComponent<UILabel>());
        transform = view.transform.FindChild("Buttons");
        buttons.Add(ButtonPattern.EXEC, transform.FindChild("ButtonExec").gameObject.GetComponent<UI2DSprite>());
        buttons.Add(ButtonPattern.BACK, transform.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>());
        inputForm = view.transform.FindChild("InputForm").gameObject.GetComponent<UIInput>();
        buttonEffects.Add(ButtonPattern.EXEC, buttons[ButtonPattern.EXEC].transform.FindChild("NGUIButtonEffect").gameObject);
        UIEventListener.Get(buttons[ButtonPattern.EXEC].gameObject).onClick = OnEventButtonExec;
        UIEventListener.Get(buttons[ButtonPattern.BACK].gameObject).onClick = OnEventButtonBack;
        state = State.NONE;
    }

    private void Update()
    {
        switch (state)
        {
            default:
                return;
            case State.OPEN:
                // The open tween and this timer share the 0.3 s length, so the buttons unlock as
                // the scale-in ends, because leaving OPEN enables their colliders in FinishState.
                if (waitTime.checkWaitTime())
                {
                    SetState(State.WAIT);
                }
                return;
            case State.WAIT:
                return;
            case State.CONNECT:
                // Success needs connect result 0, result state 1, an inherit_info entry and a
                // status of 1 parsed from a string. A finished request whose connect result is
                // neither 0 nor 1 leaves the state at CONNECT, so these checks run again next
                // frame.
                if (connectObject.checkFinish())
                {
                    if (connectObject.getConnectResult() == 0)
                    {
                        if (connectObject.getResultState() == 1)
                        {
                            if (connectObject.parseMsg.ContainsKey("inherit_info"))
                            {
                                Dictionary<string, object> dictionary = (Dictionary<string, object>)connectObject.parseMsg["inherit_info"];
                                if (int.Parse((string)dictionary["status"]) == 1)
                                {
                                    string userId = (string)dictionary["user_id"];
                                    UserLegionData.Get().userId = userId;
                                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "引き継ぎに成功しました。", 180, true);
                                    SetState(State.INHERIT_MESSAGE);
                                }
                                else
                                {
                                    // No data matches the code: the view comes back with the error
                                    // text, the exec effect is hidden and the buttons are
                                    // re-enabled so the user can retry from WAIT.
                                    view.SetActive(true);
                                    labels[TextIndex.ERROR].text = "入力された引き継ぎコードに該当するデータがありません。";
                                    buttonEffects[ButtonPattern.EXEC].SetActive(false);
                                    SetButtonColliderEnable(true);
                                    SetState(State.WAIT);
                                }
                            }
                            else
                            {
                                view.SetActive(true);
                                labels[TextIndex.ERROR].text = "取得処理に失敗しました。";
                                buttonEffects[ButtonPattern.EXEC].SetActive(false);
                                SetButtonColliderEnable(true);
                                SetState(State.WAIT);
                            }
                        }
                        else
                        {
                            view.SetActive(true);
                            labels[TextIndex.ERROR].text = "取得処理に失敗しました。";
                            buttonEffects[ButtonPattern.EXEC].SetActive(false);
                            SetButtonColliderEnable(true);
                            SetState(State.WAIT);
                        }
                    }
                    else if (connectObject.getConnectResult() == 1)
                    {
                        view.SetActive(true);
                        labels[TextIndex.ERROR].text = "取得処理に失敗しました。";
                        buttonEffects[ButtonPattern.EXEC].SetActive(false);
                        SetButtonColliderEnable(true);
                        SetState(State.WAIT);
                    }
                }
                return;
            case State.INHERIT_MESSAGE:
                if (messageWindow.checkFinish())
                {
                    // With no extra delay the close tween starts at once, and the window is gone
                    // 0.3 s later.
                    delayTime = 0f;
                    selectResult = 1;
                    SetState(State.CLOSE);
                }
                return;
            case State.CLOSE:
                if (waitTime.checkWaitTime())
                {
                    SetState(State.NONE);
                }
                return;
        }
    }

    /// <summary>
    /// Order matters: FinishState acts on the outgoing state (leaving CLOSE deactivates the
    /// GameObject) before state is overwritten and StartState sets up the new one.
    /// </summary>
    private void SetState(State nextState)
    {
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    private void FinishState(State nextState)
    {
        switch (state)
        {
            case State.OPEN:
                SetButtonColliderEnable(true);
                break;
            case State.WAIT:
                break;
            case State.CONNECT:
                break;
            case State.INHERIT_MESSAGE:
                break;
            case State.CLOSE:
                base.gameObject.SetActive(false);
                break;
        }
    }

    private void StartState()
    {
        switch (state)
        {
            case State.OPEN:
                base.gameObject.SetActive(true);
                SetButtonColliderEnable(false);
                // Scale is zeroed before the tween, so the window grows from nothing to full size
                // over 0.3 s.
                base.transform.localScale = Vector3.zero;
                MyTween.Add(base.gameObject, 0.3f, 0f).Scale(Vector3.one);
                waitTime = WaitTimeObject.startTime(0.3f);
                break;
            case State.WAIT:
                break;
            case State.CONNECT:
            {
                // Both buttons stay locked until the reply arrives. The typed code is sent with
                // type 1 under inherit_code, and the view is hidden meanwhile.
                SetButtonColliderEnable(false);
                string value = inputForm.value;
                connectObject = ConnectObject.createObject(base.gameObject, 48, null, null, false);
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                dictionary.Add("type", 1);
                dictionary.Add("inherit_code", value);
                connectObject.dicSendParam = dictionary;
                view.SetActive(false);
                break;
            }
            case State.CLOSE:
                SetButtonColliderEnable(false);
                MyTween.Add(base.gameObject, 0.3f, delayTime).Scale(Vector3.zero);
                // The wait covers delay plus tween: after the back button it is 0.3 + 0.3 = 0.6 s,
                // and after a success it is 0.3 s.
                waitTime = WaitTimeObject.startTime(0.3f + delayTime);
                break;
        }
    }

    /// <summary>
    /// Ignored unless the window is idle, so repeated calls while it is open do not restart it.
    /// </summary>
    public void Open()
    {
        if (state == State.NONE)
        {
            selectResult = 0;
            SetState(State.OPEN);
        }
    }

    /// <summary>
    /// Only honoured in WAIT; a request during OPEN, CONNECT or CLOSE is dropped.
    /// </summary>
    public void Close()
    {
        if (state == State.WAIT)
        {
            SetState(State.CLOSE);
        }
    }

    public bool isFinish()
    {
        return state == State.NONE;
    }

    /// <summary>
    /// Toggles the colliders on both buttons, which is what blocks or allows their clicks.
    /// </summary>
    private void SetButtonColliderEnable(bool enable)
    {
        foreach (UI2DSprite value in buttons.Values)
        {
            value.gameObject.collider.enabled = enable;
        }
    }

    private void OnEventButtonBack(GameObject go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
        }
        // selectResult is set before Close, so it is still 2 when the close finishes.
        selectResult = 2;
        delayTime = 0.3f;
        Close();
    }

    private void OnEventButtonExec(GameObject go)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
        }
        buttonEffects[ButtonPattern.EXEC].SetActive(true);
        // Entering CONNECT disables both buttons at once, so a second tap cannot start another
        // request.
        SetState(State.CONNECT);
    }
}

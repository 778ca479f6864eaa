/*
 * Shows a tutorial message window that is driven by a small state machine. CreateObject loads the
 * prefab, attaches it to a parent and calls Init, and the caller then sets the text and calls
 * open. The window grows from zero scale with a tween, then waits half a second before taps are
 * accepted. In the key-wait state a tap plays a sound and calls onUp, and close works only in that
 * state. Closing shrinks the window, calls onFinish and destroys the object, and every duration is
 * divided by the global game speed.
 */
using System;
using UnityEngine;

public class TutorialWindowNGUI : MonoBehaviour
{
    // ウインドウ状態
    const int STATE_NON = 0;
    const int STATE_OPEN = 1;
    const int STATE_WAIT = 2;
    const int STATE_KEY_WAIT = 3;
    const int STATE_CLOSE = 4;
    /// <summary>
    /// Starts at 0, which is STATE_NON, so checkFinish already returns true before open is called.
    /// </summary>
    int state;

    // 本文
    NGUILabel textObject;

    // ウインドウ本体
    GameObject windowObject;

    BoxCollider2D boxCollider;
    BoxCollider boxColliderNGUI;

    FadeObject fade;

    public Action onUp;
    public Action onFinish;

    bool fadeFlag = false;

    WaitTimeObject waitTime;
    WaitTimeObject waitTimeMessage;
    void Start()
    {
    }

    // 初期化？
    void Init()
    {
        // 本文
        textObject = (NGUILabel)(transform.FindChild("NGUILabel").GetComponent("NGUILabel"));
        textObject.Init(string.Empty);
        textObject.setFontColor(1);// 色
        textObject.setEffectOutline(Color.black);// 黒枠
        // ウインドウ本体
        windowObject = transform.FindChild("windowObject").gameObject;

        // 2Dボックスコライダー
        boxCollider = (BoxCollider2D)(transform.FindChild("collider").GetComponent("BoxCollider2D"));
        // The size is divided by the great-grandparent's scale so the collider covers the whole
        // screen in world units, e.g. a width of 960 under a scale of 0.5 gives a local width of
        // 1920.
        boxCollider.size = new Vector2(GlobalData.Get().screenWidth / transform.parent.parent.parent.localScale.x,
            GlobalData.Get().screenHeight / transform.parent.parent.parent.localScale.y);
        // NGUIボックスコライダー
        boxColliderNGUI = (BoxCollider)(transform.FindChild("colliderNGUI").GetComponent("BoxCollider"));
        boxColliderNGUI.size = new Vector2(GlobalData.Get().screenWidth,GlobalData.Get().screenHeight);
        
        // Taps released on the 2D collider are routed to OnUp.
        MyEventListener listener = MyEventListener.Get(boxCollider.gameObject);
        listener.onUp = OnUp;

        // The window starts at zero scale so that the open tween grows it from nothing.
        Util.set_scale(windowObject.gameObject, 0f, 0f);

    }

    void Update()
    {
        // The timer is polled every frame, and taps are ignored until the state becomes
        // STATE_KEY_WAIT.
        if (state == STATE_WAIT)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_KEY_WAIT);
            }
        }

    }

    void setState(int _state)
    {
        state = _state;
        if (state == STATE_NON)
        {

            // onFinish is cleared after it is called so it fires at most once before the object is
            // destroyed.
            if (onFinish != null)
            {
                onFinish();
                onFinish = null;
            }
            Destroy(this.gameObject);

        }
        else if (state == STATE_OPEN)
        {
            // The duration scales with game speed, e.g. 0.3 / 2 gives 0.15 seconds at double
            // speed.
            MyTween tween = MyTween.Add(windowObject.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0f);
            tween.Scale(new Vector3(1f, 1f, 1f), null);
            tween.OnFinish = openFinish;
        }
        else if (state == STATE_WAIT)
        {
            // This is a half-second guard delay after opening so that a tap that is still held
            // does not count at once.
            waitTime = WaitTimeObject.startTime(0.5f / GlobalData.Get().gameSpeed);
        }
        else if (state == STATE_CLOSE)
        {
            // The text is cleared first so that it does not show while the window shrinks.
            textObject.setText(string.Empty);

            MyTween tween = MyTween.Add(windowObject.gameObject, 0.3f / GlobalData.Get().gameSpeed, 0f);
            tween.Scale(new Vector3(0f, 0f, 0f), null);
            tween.OnFinish = closeFinish;
        }
    }

    // ウインドウ本体の生成
    public static TutorialWindowNGUI CreateObject(GameObject _parent)
    {
        GameObject target = (GameObject)Instantiate(Resources.Load("Prefabs/Common/TutorialWindowNGUI"),
            new Vector3(0f,0f,-1f), _parent.transform.localRotation);

        // The local values are saved because assigning a parent keeps the world pose and changes
        // them, and restoring them makes the spawn position and prefab scale relative to the
        // parent.
        Vector3 tempPos = target.transform.localPosition;
        Quaternion tempRot = target.transform.localRotation;
        Vector3 tempScale = target.transform.localScale;

        target.transform.parent = _parent.transform;
        target.transform.localPosition = tempPos;
        target.transform.localRotation = tempRot;
        target.transform.localScale = tempScale;

        TutorialWindowNGUI script = (TutorialWindowNGUI)target.GetComponent("TutorialWindowNGUI");
        script.Init();
        return script;

    }

    public bool checkFinish()
    {
        if (state == STATE_NON)
        {
            return true;
        }
        return false;
    }

    void OnUp(GameObject _go)
    {
        // A tap does not close the window; the caller decides through onUp, for example by calling
        // close.
        if (state == STATE_KEY_WAIT)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
            }
            if (onUp != null)
            {
                onUp();
            }
        }
    }

    void openFinish()
    {
        setState(STATE_WAIT);

    }

    void closeFinish()
    {
        setState(STATE_NON);
    }

    public void setMessage(string _text)
    {
        textObject.setText(_text);
    }

    public void open()
    {
        setState(STATE_OPEN);
    }

    public void close()
    {
        // Calls in any other state are ignored, including calls made during the open animation.
        if (state == STATE_KEY_WAIT)
        {
            setState(STATE_CLOSE);
        }
    }

    public void setTextAnchor(TextAnchor _anc)
    {
        textObject.setAnchor((int)_anc);
    }

    public void setY(float _y)
    {
        // Moves the window vertically; a fade object, if set, is moved by the opposite amount.
        Util.set_y(gameObject, _y);
        if (fade != null)
        {
            Util.set_y(fade.gameObject, -_y);
        }
    }

}

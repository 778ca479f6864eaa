/*
 * Shows a weapon sort panel that slides in from the right, lets the player choose one of four sort
 * orders, then slides out and destroys itself. CreateObject instantiates the prefab under the UI
 * panel and calls Init, and Open runs NONE → OPEN → WAIT → CLOSE, with Update moving on when each
 * 0.3 s timer ends. A press in WAIT turns the button's index into a SortType, starts the close and
 * passes the type to the listener. onFinish runs once the slide-out completes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponSortWindow : MonoBehaviour {
  public enum SortType {
    ID_DESC,
    ID_ASC,
    VALUE_DESC,
    VALUE_ASC,
  }

  private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
  private static readonly Vector3 IN_POS = Vector3.zero;
  /// <summary>
  /// Button label for each sort type; the two value labels hold a newline so they wrap onto two
  /// lines.
  /// </summary>
  public static readonly Dictionary<SortType, string> SORT_BUTTON_TEXT = new Dictionary<SortType, string>() {
    {SortType.ID_DESC,   "No降順"},
    {SortType.ID_ASC,    "No昇順"},
    {SortType.VALUE_DESC, "攻撃/回復\n降順"},
    {SortType.VALUE_ASC,  "攻撃/回復\n昇順"},
  };
  
  //--------------------------------------------------

  public List<UI2DSprite> buttonSortTypeList;
  public UI2DSprite buttonBack;

  //--------------------------------------------------

  public System.Action onFinish;

  public interface EventListner {
    void OnExecSort(SortType sortType);
  }

  private enum State {
    NONE,
    OPEN,
    WAIT,
    CLOSE,
  }
  private State state;
  private WaitTimeObject waitTime;

  private EventListner listner;
	
  //--------------------------------------------------
  // public
  //--------------------------------------------------

  private void Init(EventListner listner)
  {
    this.listner = listner;

    for (int i = 0; i < buttonSortTypeList.Count; i ++)
    {
      UI2DSprite spTmp = buttonSortTypeList[i];
      // One handler serves every sort button; the pressed sprite's index in buttonSortTypeList
      // picks the order.
      UIEventListener.Get(spTmp.gameObject).onClick = OnEventSortTypeTouch;
    }
    UIEventListener.Get(buttonBack.gameObject).onClick = OnEventBack;

    // Buttons start without colliders and are only enabled once the slide-in has landed in WAIT.
    SetButtonCollider(false);

    state = State.NONE;
  }

  // Update is called once per frame
  void Update () 
  {
    switch (state) 
    {
    case State.OPEN:
    {
      if (waitTime.checkWaitTime())
      {
        SetState(State.WAIT);
      }
    }
    break;
    case State.WAIT:
      break;
    case State.CLOSE:
    {
      // When the slide-out timer ends, leaving CLOSE makes FinishState call onFinish and destroy
      // the window.
      if (waitTime.checkWaitTime())
      {
        SetState(State.WAIT);
      }
    }
    break;
    }
  }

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
    {
    }
    break;
    case State.WAIT:
    {
    }
    break;
    case State.CLOSE:
    {
      if (onFinish != null)
      {
        onFinish();
        // Nulled so a second pass through CLOSE cannot call it again.
        onFinish = null;
      }

      Destroy(this.gameObject);
    }
    break;
    }
  }

  private void StartState() 
  {
    switch (state) 
    {
    case State.OPEN:
    {
      SetButtonCollider(false);

      transform.localPosition = OUT_POS;
      
      MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
      myTween.Move(IN_POS);
      
      waitTime = WaitTimeObject.startTime(0.3f);
    }
    break;
    case State.WAIT:
    {
      SetButtonCollider(true);
    }
    break;
    case State.CLOSE:
    {
      SetButtonCollider(false);

      MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
      myTween.Move(OUT_POS, MyTween.EaseBackIn);
      
      waitTime = WaitTimeObject.startTime(0.3f);
    }
    break;
    }
  }

  //--------------------------------------------------

  public void Open()
  {
    if (state == State.NONE)
    {
      SetState(State.OPEN);
    }
  }

  public void Close()
  {
    // Only WAIT can close, so presses during either slide are ignored.
    if (state == State.WAIT)
    {
      SetState(State.CLOSE);
    }
  }

  //--------------------------------------------------
  // View
  //--------------------------------------------------

  private void SetButtonCollider(bool enable)
  {

    foreach (UI2DSprite spTmp in buttonSortTypeList)
    {
      //コリジョン
      spTmp.collider.enabled = enable;
    }
    //コリジョン
    buttonBack.collider.enabled = enable;
  }

  //--------------------------------------------------

  public static WeaponSortWindow CreateObject(EventListner listner)
  {
    Transform parent = GlobalData.Get().uiPanel.transform;
    string resourcePath = "Prefabs/Common/WeaponSortWindow";
    // Position, rotation and scale are saved and restored around reparenting, since assigning
    // transform.parent preserves the world pose and would otherwise alter the local ones.
    GameObject objTmp = (GameObject)Instantiate(Resources.Load(resourcePath), Vector3.zero, parent.transform.localRotation);
    Vector3 pos = objTmp.transform.localPosition;
    Quaternion q = objTmp.transform.localRotation;
    Vector3 scale = objTmp.transform.localScale;
    objTmp.transform.parent = parent.transform;
    objTmp.transform.localPosition = pos;
    objTmp.transform.localRotation = q;
    objTmp.transform.localScale = scale;
    
    WeaponSortWindow comp = objTmp.GetComponent<WeaponSortWindow>();
    // Wiring happens here because Init is private; Open must still be called to slide the window
    // in.
    comp.Init(listner);
    
    return comp;
  }

  //--------------------------------------------------
  // private
  //--------------------------------------------------

  private void OnEventSortTypeTouch(GameObject go)
  {
    UI2DSprite spTouch = go.GetComponent<UI2DSprite>();
    if (spTouch != null && buttonSortTypeList.Contains(spTouch))
    {
      // The button list must follow the enum order: index 0 gives ID_DESC, 1 ID_ASC, 2 VALUE_DESC
      // and 3 VALUE_ASC.
      SortType sortType = (SortType)buttonSortTypeList.IndexOf(spTouch);
      Close();
      
      //実行
      if (state == State.CLOSE)
      {
        // Reached only when Close moved the state to CLOSE, so each accepted press reports exactly
        // one sort type.
        listner.OnExecSort(sortType);
      }
    }
  }

  private void OnEventBack(GameObject go)
  {
    Close();
  }
}

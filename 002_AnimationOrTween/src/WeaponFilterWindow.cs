/*
 * Shows a weapon filter panel that slides in from 700 units to the right, takes one button press,
 * then slides back out and destroys itself. CreateObject builds and wires it, and Open starts a
 * NONE → OPEN → WAIT → CLOSE cycle that Update advances on 0.3 s timers matching the tween length.
 * Buttons accept touches only in WAIT. A filter press reports the button's list index to the
 * listener as the close starts, and onFinish fires when the close ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponFilterWindow : MonoBehaviour {
  public const int WEAPON_TYPE_ALL = 0;
  private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
  private static readonly Vector3 IN_POS = Vector3.zero;

  //--------------------------------------------------

  public List<UI2DSprite> buttonWeaponTypeList;
  public UI2DSprite buttonBack;

  //--------------------------------------------------

  public System.Action onFinish;

  public interface EventListner {
    void OnExecFilter(int filterType);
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

    for (int i = 0; i < buttonWeaponTypeList.Count; i ++)
    {
      UI2DSprite spTmp = buttonWeaponTypeList[i];
      // All filter buttons share one handler, which tells them apart by their position in
      // buttonWeaponTypeList.
      UIEventListener.Get(spTmp.gameObject).onClick = OnEventWepanTypeTouch;
    }
    UIEventListener.Get(buttonBack.gameObject).onClick = OnEventBack;

    // Colliders stay off until the slide-in ends, so nothing can be pressed before Open has
    // finished.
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
      // Each timed state waits 0.3 s, the same as its tween, so the state changes as the slide
      // lands.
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
      // Leaving CLOSE runs the teardown in FinishState, which calls onFinish and destroys the
      // window.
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
      // Cleared after the call so the callback runs at most once.
      if (onFinish != null)
      {
        onFinish();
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
    // Open acts only from NONE and Close only from WAIT, so calls made during a slide are ignored.
    if (state == State.NONE)
    {
      SetState(State.OPEN);
    }
  }

  public void Close()
  {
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
    foreach (UI2DSprite spTmp in buttonWeaponTypeList)
    {
      //コリジョン
      spTmp.collider.enabled = enable;
    }
    //コリジョン
    buttonBack.collider.enabled = enable;
  }

  //--------------------------------------------------

  public static WeaponFilterWindow CreateObject(EventListner listner)
  {
    Transform parent = GlobalData.Get().uiPanel.transform;
    string resourcePath = "Prefabs/Common/WeaponFilterWindow";
    // The local pose is read before reparenting and written back after, because assigning
    // transform.parent keeps the world pose and would change the prefab's local values.
    GameObject objTmp = (GameObject)Instantiate(Resources.Load(resourcePath), Vector3.zero, parent.transform.localRotation);
    Vector3 pos = objTmp.transform.localPosition;
    Quaternion q = objTmp.transform.localRotation;
    Vector3 scale = objTmp.transform.localScale;
    objTmp.transform.parent = parent.transform;
    objTmp.transform.localPosition = pos;
    objTmp.transform.localRotation = q;
    objTmp.transform.localScale = scale;
    
    WeaponFilterWindow comp = objTmp.GetComponent<WeaponFilterWindow>();
    // Init is private and only called here, so windows must come from CreateObject; the caller
    // still calls Open to show one.
    comp.Init(listner);
    
    return comp;
  }

  //--------------------------------------------------
  // private
  //--------------------------------------------------

  private void OnEventWepanTypeTouch(GameObject go)
  {
    UI2DSprite spTouch = go.GetComponent<UI2DSprite>();
    if (spTouch != null && buttonWeaponTypeList.Contains(spTouch))
    {
      // The filter type is the button's list index; for example, the third button sends 2.
      int filterType = buttonWeaponTypeList.IndexOf(spTouch);
      Close();
      
      //実行
      if (state == State.CLOSE)
      {
        // Checked after Close so the listener fires only when the close really began, that is,
        // when the press came in WAIT.
        listner.OnExecFilter(filterType);
      }
    }
  }

  private void OnEventBack(GameObject go)
  {
    Close();
  }
}

/*
 * Shows a confirmation window with an embedded web view above Yes and No buttons, sliding in and
 * out like the other popups. CreateObject builds it under the UI panel, and Init finds its child
 * parts by name, sizes the frame and web view, and leaves it off-screen in NONE. Open runs OPEN →
 * WAIT → CLOSE → NONE from Update; the web view appears and loads the URL only after the slide-in,
 * and hides before the slide-out. A Yes or No press stores 1 or 2, which GetSelectState returns
 * once the window is back in NONE.
 */
using UnityEngine;

public class WebViewConfirmWindow : MonoBehaviour {
  private const int WEB_VIEW_TOP_MARGIN        =  30;
  private const int WEB_VIEW_BOTTOM_MARGIN     =  80;
  private const int WEB_VIEW_SIDE_MARGIN       =  15;

  //--------------------------------------------------

  private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
  private static readonly Vector3 IN_POS = Vector3.zero;
  
  //--------------------------------------------------
  
  private WebViewObject webview = null;
  private UISprite windowSp = null;
  private UI2DSprite buttonYes = null;
  private UI2DSprite buttonNo = null;

  private enum State {
    NONE,
    OPEN,
    WAIT,
    CLOSE,
  }
  private State state;
  private WaitTimeObject waitTime;
  private int selectState;
  
  private bool selfDestroy = true;
  private string url = string.Empty;
  
  //--------------------------------------------------
  // public
  //--------------------------------------------------
  
  public System.Action onFinish {get; set;}

  //--------------------------------------------------
  
  // Use this for initialization
  private void Init(string url, int webviewHeight, int webviewWidth, bool selfDestroy)
  {
    this.selfDestroy = selfDestroy;
    // Each part is looked up by child name, so a prefab missing WebView, WindowSp, ButtonYes or
    // ButtonNo makes the .gameObject access fail.
    webview = transform.FindChild("WebView").gameObject.GetComponent<WebViewObject>();
    windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
    buttonYes = transform.FindChild("ButtonYes").gameObject.GetComponent<UI2DSprite>();
    buttonNo = transform.FindChild("ButtonNo").gameObject.GetComponent<UI2DSprite>();
    
    //イベント
    UIEventListener.Get(buttonYes.gameObject).onClick = OnEventButtonYes;
    UIEventListener.Get(buttonNo.gameObject).onClick = OnEventButtonNo;
    
    SetWebViewParam(url, webviewHeight, webviewWidth);
    
    // The web view stays inactive until the slide-in has ended.
    webview.gameObject.SetActive(false);
    transform.localPosition = OUT_POS;
    
    state = State.NONE;
  }

  // Update is called once per frame
  void Update () 
  {
    switch (state) 
    {
    case State.OPEN:
    {
      if (waitTime != null)
      {
        if (waitTime.checkWaitTime())
        {
          SetState(State.WAIT);
        }
      }
    }
    break;
    case State.WAIT:
      break;
    case State.CLOSE:
    {
      if (waitTime != null)
      {
        if (waitTime.checkWaitTime())
        {
          // The close ends in NONE, so a window kept with selfDestroy false can be opened again.
          SetState(State.NONE);
        }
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
      //コリジョン
      buttonYes.gameObject.collider.enabled = true;
      buttonNo.gameObject.collider.enabled = true;

      //WebView
      webview.gameObject.SetActive(true);
      webview.SetVisibility(true);
    }
    break;
    case State.WAIT:
    {
    }
    break;
    case State.CLOSE:
    {
      // state becomes NONE before onFinish runs, so GetSelectState called from the callback
      // already returns 1 or 2 instead of 0.
      state = nextState;
      if (onFinish != null)
      {
        onFinish();
        onFinish = null;
      }

      // With selfDestroy false the object is only deactivated, and the OPEN case of StartState
      // reactivates it on the next Open.
      if (selfDestroy)
      {
        Destroy(this.gameObject);
      }
      else
      {
        this.gameObject.SetActive(false);
      }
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
      this.gameObject.SetActive(true);

      //WebView
      webview.SetVisibility(false);
      webview.gameObject.SetActive(false);

      //コリジョン
      buttonYes.gameObject.collider.enabled = false;
      buttonNo.gameObject.collider.enabled = false;
      
      transform.localPosition = OUT_POS;
      MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
      myTween.Move(IN_POS);
      waitTime = WaitTimeObject.startTime(0.3f);
    }
    break;
    // Entering WAIT loads the URL, so every Open fetches the page again.
    case State.WAIT:
    {
      //WebView
      webview.LoadURL(url);
    }
    break;
    case State.CLOSE:
    {
      //WebView
      webview.SetVisibility(false);
      webview.gameObject.SetActive(false);

      //コリジョン
      buttonYes.gameObject.collider.enabled = false;
      buttonNo.gameObject.collider.enabled = false;

      MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
      myTween.Move(OUT_POS, MyTween.EaseBackIn);
      waitTime = WaitTimeObject.startTime(0.3f);
    }
    break;
    }
  }

  private void SetWebViewParam(string url, int webviewHeight, int webviewWidth)
  {
    webview.Init(null);
    
    this.url = url;
    
    // scale turns layout units into screen pixels against DefineData.SCREEN_WIDTH, or against
    // GlobalData's screenWidth when height/width is below 1.5.
    float scale = Screen.width / DefineData.SCREEN_WIDTH;
    if ((float)Screen.height / (float)Screen.width < 1.5f)
    {
      scale = Screen.width / GlobalData.Get().screenWidth;
    }
    
    int webviewBaseHeight = (int)(webviewHeight * scale);
    int webViewBaseWidth = (int)(webviewWidth * scale);
    
    // The frame stays in layout units; with the default 300×560 it is 300+30+80 = 410 high and
    // 560+30 = 590 wide.
    int windowSpHeigt = webviewHeight + WEB_VIEW_TOP_MARGIN + WEB_VIEW_BOTTOM_MARGIN;
    int windowSpWidth = webviewWidth + WEB_VIEW_TOP_MARGIN;

    // Margins centre the scaled view and add the insets as raw pixels; scale 2 on a 1920-high
    // screen gives base height 600, top 660+30 = 690 and bottom 660+80 = 740.
    int top = ((Screen.height - webviewBaseHeight) / 2) + WEB_VIEW_TOP_MARGIN;
    int botton = ((Screen.height - webviewBaseHeight) / 2) + WEB_VIEW_BOTTOM_MARGIN;
    int leftRight = ((Screen.width - webViewBaseWidth ) / 2) + WEB_VIEW_SIDE_MARGIN;
    
    windowSp.height = windowSpHeigt;
    windowSp.width = windowSpWidth;
    webview.SetMargins(leftRight, top, leftRight, botton);
    
    Vector3 localPosition = buttonYes.transform.localPosition;
    // Buttons sit 85 units above the frame's lower edge; for a 410-high frame y = -205+85 = -120,
    // and x and z are kept.
    localPosition.y = -windowSpHeigt / 2 + 85;
    buttonYes.transform.localPosition =  localPosition;

    localPosition = buttonNo.transform.localPosition;
    localPosition.y = -windowSpHeigt / 2 + 85;
    buttonNo.transform.localPosition = localPosition;
  }
  
  //--------------------------------------------------
  // public
  //--------------------------------------------------
  
  public int GetSelectState()
  {
    // Gives 0 while the window is open or moving; in NONE it is 0 if nothing was chosen, 1 for Yes
    // and 2 for No.
    if (state == State.NONE)
    {
      return selectState;
    }
    return 0;
  }
  
  //--------------------------------------------------
  
  public void Open()
  {
    if (state == State.NONE)
    {
      // Reset so a reused window does not report the previous answer.
      selectState = 0;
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
  
  public static WebViewConfirmWindow CreateObject(string url, int webviewHeight = 300, int webviewWidth = 560, bool selfDestroy = true)
  {
    Transform parent = GlobalData.Get().uiPanel.transform;
    string resourcePath = "Prefabs/Common/WebViewConfirmWindow";
    // The local pose is saved and restored around reparenting, because assigning transform.parent
    // keeps the world pose.
    GameObject objTmp = (GameObject)Instantiate(Resources.Load(resourcePath), new Vector3(0, 0, 0), parent.transform.localRotation);
    Vector3 pos = objTmp.transform.localPosition;
    Quaternion q = objTmp.transform.localRotation;
    Vector3 scale = objTmp.transform.localScale;
    objTmp.transform.parent = parent.transform;
    objTmp.transform.localPosition = pos;
    objTmp.transform.localRotation = q;
    objTmp.transform.localScale = scale;
    
    WebViewConfirmWindow comp = objTmp.GetComponent<WebViewConfirmWindow>();
    comp.Init(url, webviewHeight, webviewWidth, selfDestroy);
    
    return comp;
  }

  //--------------------------------------------------
  // Event
  //--------------------------------------------------

  private void OnEventButtonYes(GameObject go)
  {
    if (GlobalData.Get().soundManager != null)
    {
      GlobalData.Get().soundManager.playSe (SoundManager.SE_DECISION);
    }

    // 1 means Yes; it is read through GetSelectState after the close completes.
    selectState = 1;
    Close();
  }

  private void OnEventButtonNo(GameObject go)
  {
    if (GlobalData.Get().soundManager != null)
    {
      GlobalData.Get().soundManager.playSe (SoundManager.SE_CANCEL);
    }
    
    // 2 means No.
    selectState = 2;
    Close();
  }
}

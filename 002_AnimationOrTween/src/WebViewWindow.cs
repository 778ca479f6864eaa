/*
 * Shows a web page inside a framed window with a Back button and two gear decorations, sliding in
 * from the right and back out. CreateObject adds a time stamp to the URL and builds the window,
 * and Init finds the parts by name, sizes the frame, gears and web view, and parks it off-screen
 * in NONE. Open then drives OPEN → WAIT → CLOSE → NONE through Update on 0.3 s timers. The web
 * view is shown and loaded only in WAIT, and Back closes the window. onFinish runs at the end of
 * the close, followed by destroy or deactivate according to selfDestroy.
 */
using UnityEngine;

public class WebViewWindow : MonoBehaviour {
  private const int WEB_VIEW_TOP_MARGIN        =  30;
  private const int WEB_VIEW_BOTTOM_MARGIN     =  80;
  private const int WEB_VIEW_SIDE_MARGIN       =  15;

  /// <summary>
  /// Moves each gear 30 units inward from the frame's top or bottom edge.
  /// </summary>
  private const int GEAR_OFFSET_Y              = -30;

  //--------------------------------------------------

  private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
  private static readonly Vector3 IN_POS = Vector3.zero;
  
  //--------------------------------------------------
  
  private WebViewObject webview = null;
  private UISprite windowSp = null;
  private UI2DSprite buttonBack = null;
  private GameObject gearTop = null;
  private GameObject gearBottom = null;

  private enum State {
    NONE,
    OPEN,
    WAIT,
    CLOSE,
  }
  private State state;
  private WaitTimeObject waitTime;
  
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
    webview = transform.FindChild("WebView").gameObject.GetComponent<WebViewObject>();
    windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
    buttonBack = transform.FindChild("ButtonBack").gameObject.GetComponent<UI2DSprite>();
    // The gears are only repositioned in SetWebViewParam to match the frame height.
    gearTop = transform.FindChild("GearTop").gameObject;
    gearBottom = transform.FindChild("GearBottom").gameObject;
    
    //イベント
    UIEventListener.Get(buttonBack.gameObject).onClick = OnEventButtonBack;
    
    SetWebViewParam(url, webviewHeight, webviewWidth);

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
          // Ending in NONE lets a window with selfDestroy false be reopened.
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
    // The Back button and web view come on only after the slide-in, since the web view sits at
    // fixed screen-pixel margins and would not move with the tween.
    case State.OPEN:
    {
      //コリジョン
      buttonBack.gameObject.collider.enabled = true;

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
      // Called once and then cleared, before the window is destroyed or hidden.
      if (onFinish != null)
      {
        onFinish();
        onFinish = null;
      }
      
      // A kept window is only deactivated; the OPEN case of StartState turns it back on.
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
      buttonBack.gameObject.collider.enabled = false;

      transform.localPosition = OUT_POS;
      MyTween myTween = MyTween.Add(this.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
      myTween.Move(IN_POS);
      waitTime = WaitTimeObject.startTime(0.3f);
    }
    break;
    // Each entry into WAIT reloads the stored URL, including on a reopened window.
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
      buttonBack.gameObject.collider.enabled = false;
      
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

    // The first value is always replaced: screens with height/width below 1.5 scale by height
    // against GlobalData's screenHeight, taller ones by width against its screenWidth.
    float scale = Screen.width / DefineData.SCREEN_WIDTH;
    if ((float)Screen.height / (float)Screen.width < 1.5f)
    {
      scale = Screen.height / GlobalData.Get().screenHeight;
    }
    else
    {
      scale = Screen.width / GlobalData.Get().screenWidth;
    }

    int webviewBaseHeight = (int)(webviewHeight * scale);
    int webViewBaseWidth = (int)(webviewWidth * scale);
    
    int windowSpHeigt = webviewHeight + WEB_VIEW_TOP_MARGIN + WEB_VIEW_BOTTOM_MARGIN;
    int windowSpWidth = webviewWidth + WEB_VIEW_TOP_MARGIN;

    // Unlike the frame size, the insets are scaled; at scale 2 on a 1920-high screen with height
    // 300, top = 660+60 = 720 and bottom = 660+160 = 820.
    int top = ((Screen.height - webviewBaseHeight) / 2) + (int)((float)WEB_VIEW_TOP_MARGIN * scale);
    int botton = ((Screen.height - webviewBaseHeight) / 2) + (int)((float)WEB_VIEW_BOTTOM_MARGIN * scale);
    int leftRight = ((Screen.width - webViewBaseWidth ) / 2) + (int)((float)WEB_VIEW_SIDE_MARGIN * scale);

    windowSp.height = windowSpHeigt;
    windowSp.width = windowSpWidth;

    Vector3 localPosition;
    
    localPosition = gearTop.transform.localPosition;
    // For a 410-high frame the top gear lands at 205-30 = 175 and the bottom gear at -205+30 =
    // -175.
    localPosition.y = windowSpHeigt / 2 + GEAR_OFFSET_Y;
    gearTop.transform.localPosition =  localPosition;

    localPosition = gearBottom.transform.localPosition;
    localPosition.y = -windowSpHeigt / 2 - GEAR_OFFSET_Y;
    gearBottom.transform.localPosition =  localPosition;

    webview.SetMargins(leftRight, top, leftRight, botton);

    // This replaces the whole local position, so the button is centred at x 0; for a 410-high
    // frame it sits at y -(205-85) = -120.
    buttonBack.transform.localPosition = Vector3.down * (windowSpHeigt / 2 - 85);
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
    if (state == State.WAIT)
    {
      SetState(State.CLOSE);
    }
  }
  
  //--------------------------------------------------
  // View
  //--------------------------------------------------
  
  public static WebViewWindow CreateObject(string url, int webviewHeight = 300, int webviewWidth = 560, bool selfDestroy = true)
  {
    Transform parent = GlobalData.Get().uiPanel.transform;
    string resourcePath = "Prefabs/Common/WebViewWindow";
    GameObject objTmp = (GameObject)Instantiate(Resources.Load(resourcePath), new Vector3(0, 0, 0), parent.transform.localRotation);
    Vector3 pos = objTmp.transform.localPosition;
    Quaternion q = objTmp.transform.localRotation;
    Vector3 scale = objTmp.transform.localScale;
    objTmp.transform.parent = parent.transform;
    objTmp.transform.localPosition = pos;
    objTmp.transform.localRotation = q;
    objTmp.transform.localScale = scale;

    //キャッシュにかち合うので、GETパラメタとして現在時刻をくっつけることで更新するようにしてみる(HTMLのaタグの実装では解決してないっぽい)
    string urlTmp = url;
    // The stamp is fixed at creation, so a reopened window reloads the same stamped URL.
    urlTmp += "?now=" + System.DateTime.Now.ToString();

    WebViewWindow comp = objTmp.GetComponent<WebViewWindow>();
    comp.Init(urlTmp, webviewHeight, webviewWidth, selfDestroy);
    
    return comp;
  }
  
  //--------------------------------------------------
  // Event
  //--------------------------------------------------

  private void OnEventButtonBack(GameObject go)
  {
    // The cancel sound plays only if a sound manager exists; Close then acts only in WAIT.
    if (GlobalData.Get().soundManager != null)
    {
      GlobalData.Get().soundManager.playSe (SoundManager.SE_CANCEL);
    }

    Close();
  }
}

/*
 * A popup frame around a native web view that slides up into place, loads its URL, and slides back
 * out when closed. CreateObject instantiates the prefab under the shared UI panel and calls Init,
 * which finds the child objects, sizes the frame and the web view margins, and parks the window
 * off-screen with the web view hidden. Open, Update and Close then drive one cycle NONE, OPEN,
 * WAIT, CLOSE, NONE through SetState, with Update polling a WaitTimeObject to end the two timed
 * phases. Leaving CLOSE fires onFinish and then either destroys the object or only deactivates it.
 */
using UnityEngine;

/// <summary>
/// Web view window 2.
/// </summary>
public class WebViewWindow_2 : MonoBehaviour {

	/// <summary>
	/// ボタン状態
	/// </summary>
	private enum State {
		/// <summary>
		/// Open is accepted only in NONE and Close only in WAIT; calls made in any other state are
		/// ignored, not queued.
		/// </summary>
		NONE		= 0,
		OPEN,
		WAIT,
		CLOSE,
	}

	private const	int WEB_VIEW_TOP_MARGIN		= 30;
	private const	int WEB_VIEW_BOTTOM_MARGIN	= 30;
	private const	int WEB_VIEW_SIDE_MARGIN	= 15;
	private const	int GEAR_OFFSET_Y	= -30;
	
	/// <summary>
	/// OUT_POS is the off-screen parking spot, and IN_POS is the resting spot 260 units below
	/// centre. SetWebViewParam folds IN_POS into the web view's pixel margins.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.down * 700.0f;
	private static readonly Vector3 IN_POS = Vector3.down * 260.0f;

	private WebViewObject		webview;
	private UISprite			windowSp;
	private GameObject			gearTop;
	private GameObject			gearBottom;
	private GameObject			collider;
	
	private State				state;
	private WaitTimeObject		waitTime;
	private bool				selfDestroy = true;

    private string url = string.Empty;

	/// <summary>
	/// 終了時のコールバック.
	/// </summary>
	public System.Action		onFinish{ get; set; }

	/// <summary>
	/// Init the window with the specified url and web view size.
	/// </summary>
	public void Init(string url, int webviewHeight=300, int webviewWidth=560, bool selfDestroy=true){
		this.selfDestroy = selfDestroy;

		webview = transform.FindChild("WebView").gameObject.GetComponent<WebViewObject>();
		windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
		gearTop = transform.FindChild("GearTop").gameObject;
		gearBottom = transform.FindChild("GearBottom").gameObject;
		collider = transform.FindChild("Collider").gameObject;
		
		UIEventListener.Get(collider.gameObject).onClick = OnEventTouch;

		Util.set_scale(collider, webviewWidth, webviewHeight);

		SetWebViewParam(url, webviewHeight, webviewWidth);
		
		webview.gameObject.SetActive(false);
		
		this.transform.localPosition = OUT_POS;
		
		state = State.NONE;
	}


	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update () {
		if (state == State.OPEN) {
			if (waitTime != null && waitTime.checkWaitTime() == true) {
				SetState(State.WAIT);
			}
		} else if (state == State.WAIT) {
		} else if (state == State.CLOSE) {
			if (waitTime != null && waitTime.checkWaitTime() == true) {
				SetState(State.NONE);
			}
		}
	}

	/// <summary>
	/// Sets the state.
	/// </summary>
	private void SetState(State nextState){
		// FinishState runs while state still holds the old value, so it acts on the phase being
		// left. StartState runs after the assignment, so it acts on the phase being entered.
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// Finishs the state.
	/// </summary>
	private void FinishState(State nextState){
		if(state == State.OPEN) {
			webview.gameObject.SetActive(true);
			webview.SetVisibility(true);
		} else if (state == State.WAIT) {
		} else if (state == State.CLOSE) {
			// The callback is cleared after one call, so a reused window's next close does not
			// fire it again unless it is set anew.
			if (onFinish != null) {
				onFinish();
				onFinish = null;
			}

			if (selfDestroy == true) {
				GameObject.Destroy(this.gameObject);
			} else {
				// With selfDestroy false, the object survives inactive and state then becomes
				// NONE, so Open can start a new cycle. StartState for OPEN reactivates the object.
				gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Starts the state.
	/// </summary>
	private void StartState(){
		if(state == State.OPEN) {
			this.gameObject.SetActive(true);

			webview.SetVisibility(false);
			webview.gameObject.SetActive(false);
			this.transform.localPosition = OUT_POS;
			MyTween.Add(this.gameObject, 1.0f, 0.0f, MyTween.Loop.ONCE).Move(IN_POS);
			
			waitTime = WaitTimeObject.startTime(1.0f);

		} else if(state == State.WAIT) {
			// The URL is loaded on every entry to WAIT, so each reopening of a kept window reloads
			// the page.
			webview.LoadURL(url);
		} else if (state == State.CLOSE) {
			webview.SetVisibility(false);
			webview.gameObject.SetActive(false);
			MyTween.Add(this.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move(OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	private void SetWebViewParam(string url, int webviewHeight, int webviewWidth){
		webview.Init();
		this.url = url;

        float rate = ((float)Screen.width / DefineData.SCREEN_WIDTH);
        if (((float)Screen.height / Screen.width) < 1.5f)      // 横幅表示
        {
            rate = ((float)Screen.height) / GlobalData.Get().screenHeight;
        }
        else
        {
            rate = ((float)Screen.width) / GlobalData.Get().screenWidth;
        }
		
		int height = (int) ( webviewHeight * rate);
		int width = (int) (webviewWidth * rate);
		
		// Frame sizes stay in unscaled UI units. A 300 by 560 view gives a 360 by 590 sprite, and
		// the top gear then sits at 360 / 2 - 30 = 150.
		int margintTopHeight = webviewHeight + WEB_VIEW_TOP_MARGIN * 2;
		int margintbtttomWidth = webviewWidth + WEB_VIEW_SIDE_MARGIN * 2;

		// Margins are in screen pixels, so the view size is scaled by rate. IN_POS.y is -260, so
		// with rate 2 top gains 520 pixels and bottom loses 520, moving the native view down to
		// where the frame rests.
		int top = (Screen.height - height) / 2 + (int) (WEB_VIEW_TOP_MARGIN * rate) - (int)(IN_POS.y * rate);
		int bottom = (Screen.height - height) / 2 + (int) (WEB_VIEW_TOP_MARGIN * rate) + (int)(IN_POS.y * rate);
		int side = (Screen.width - width) / 2 + (int) (WEB_VIEW_SIDE_MARGIN * rate);

		windowSp.height = margintTopHeight;
		windowSp.width = margintbtttomWidth;

		Vector3 pos = gearTop.transform.localPosition;
		pos.y = margintTopHeight / 2 + GEAR_OFFSET_Y;
		gearTop.transform.localPosition = pos;

		pos = gearBottom.transform.localPosition;
		pos.y = - margintTopHeight / 2 - GEAR_OFFSET_Y;
		gearBottom.transform.localPosition = pos;

		webview.SetMargins(side, top, side, bottom);
	}

	/// <summary>
	/// Open this instance.
	/// </summary>
	public void Open(){
		if (state == State.NONE) {
			SetState(State.OPEN);
		}
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close(){
		if (state == State.WAIT) {
			SetState(State.CLOSE);
		}
	}

	public static WebViewWindow_2 CreateObject(string url, int webviewHeight=300, int webviewWidth=560, bool selfDestroy=true){
		Transform uiPanel = GlobalData.Get().uiPanel.transform;
		string resourcePath = "Prefabs/Common/WebViewWindow_2";

		GameObject obj = (GameObject)Instantiate(Resources.Load(resourcePath), new Vector3(0,0,0), uiPanel.transform.localRotation);
		
		// The prefab's local position, rotation and scale are read before reparenting and written
		// back afterwards, so they apply relative to the UI panel.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scl = obj.transform.localScale;
		obj.transform.parent = uiPanel.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scl;

		// Appending the current time as a query gives each created window a different URL string.
		string nowUrl = url + "?now=" + System.DateTime.Now.ToString();
		WebViewWindow_2 component = obj.GetComponent<WebViewWindow_2>();
		component.Init(nowUrl, webviewHeight, webviewWidth, selfDestroy);
		
		return component;
	}

	/// <summary>
	/// Raises the event touch event.
	/// </summary>
	private void OnEventTouch(GameObject go){
	}

}

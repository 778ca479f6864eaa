/*
 * Shows a pop-up window with six sort buttons and a back button, then reports which one was
 * tapped. CreateObject instantiates the prefab under a parent and calls Init, which wires the
 * button listeners and starts the window at zero scale. The state machine grows the window to full
 * size (OPEN), accepts taps only while waiting (WAIT), and shrinks it (CLOSE). Once the shrink
 * ends it moves to NON, where it passes the chosen id to onFinish and destroys the window. onClose
 * fires when closing starts, and onFinish fires when it completes.
 */
using System;
using UnityEngine;

public class UnitSortSelectWindow : MonoBehaviour
{

	// ウィンドウの高さ
	private const int DEFAULT_WINDOW_HEIGHT = 180;

	private const int STATE_NON = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_CLOSE = 3;
	public const int WINDOW_TYPE_SORTIE = 0;				//部隊追加出撃
	public const int WINDOW_TYPE_BUY = 1;				//追加購入
	public const int WINDOW_TYPE_TEMPLE = 2;				//神殿

	private int	state;
	private FadeObject		fade;
	
	private GameObject buttonSort_1;
	private GameObject buttonSort_2;
	private GameObject buttonSort_3;
	private GameObject buttonSort_4;
	private GameObject buttonSort_5;
	private GameObject buttonSort_6;
	private GameObject buttonBack;		//戻るボタン

	/// <summary>
	/// Holds 1 to 6 for the sort buttons and 0 for back. It keeps its default of 0 when close() is
	/// called without a tap.
	/// </summary>
	private	int selectButtonId;					//何番目をタップしたか
	public int windowType;
	public Action<int> onFinish;
	public Action onClose;			//クローズ処理

	//突っ込んだので、基準が変わり、コライダーの大きさを調整する
	//現在、座標は0なので以下の式で処理
	private BoxCollider2D boxCollider;

	void Start ()
	{

	}

	//-------------------------------------------------------------------
	// 初期化処理.
	private void Init(int _windowType)
	{
		// The window type decides which child serves as the first sort button. For
		// WINDOW_TYPE_TEMPLE no child is chosen, so buttonSort_1 stays null and gets no click
		// listener.
		windowType = _windowType;
		if(windowType == WINDOW_TYPE_SORTIE)
		{
			buttonSort_1 = transform.FindChild("ButtonSort_1").gameObject;
			buttonSort_1.SetActive(true);
		}
		else if(windowType == WINDOW_TYPE_BUY)
		{
			buttonSort_1 = transform.FindChild("ButtonSort_1_1").gameObject;
			buttonSort_1.SetActive(true);
		}
		else if(windowType == WINDOW_TYPE_TEMPLE)
		{
		}
		
		boxCollider = (BoxCollider2D)transform.FindChild("collider").GetComponent("BoxCollider2D");
		// The collider size is the screen size divided by the scale of the great-grandparent. For
		// example, a 1280-wide screen under an ancestor scaled 2 gives a width of 640, so in world
		// space the collider spans the whole screen.
		boxCollider.size = new Vector2(GlobalData.Get().screenWidth/transform.parent.parent.parent.localScale.x ,GlobalData.Get().screenHeight/transform.parent.parent.parent.localScale.y );

		buttonSort_2 = transform.FindChild("ButtonSort_2").gameObject;
		buttonSort_3 = transform.FindChild("ButtonSort_3").gameObject;
		buttonSort_4 = transform.FindChild("ButtonSort_4").gameObject;
		buttonSort_5 = transform.FindChild("ButtonSort_5").gameObject;
		buttonSort_6 = transform.FindChild("ButtonSort_6").gameObject;
		buttonBack = transform.FindChild("ButtonBack").gameObject;

		
		if(buttonSort_1 != null)
		{
			UIEventListener.Get(buttonSort_1).onClick = OnUpButtonSort_1;
		}
		UIEventListener.Get(buttonSort_2).onClick = OnUpButtonSort_2;
		UIEventListener.Get(buttonSort_3).onClick = OnUpButtonSort_3;
		UIEventListener.Get(buttonSort_4).onClick = OnUpButtonSort_4;
		UIEventListener.Get(buttonSort_5).onClick = OnUpButtonSort_5;
		UIEventListener.Get(buttonSort_6).onClick = OnUpButtonSort_6;
		UIEventListener.Get(buttonBack).onClick = OnUpButtonBack;

		// The window starts at zero scale so the OPEN tween grows it from nothing to full size.
		Util.set_scale(this.gameObject, 0, 0);

		setState(STATE_OPEN);
	}
	
	void Update()
	{
	}
	
	// ------------------------------------------------
	// ステート設定
	//-------------------------------------------------
	private void setState(int _state)
	{
		state = _state;
		
		// 空きなし
		if(state == STATE_NON)
		{
			// 終了通知
			if(this.onFinish != null)
			{
				this.onFinish(selectButtonId);
				this.onFinish = null;
			}
			// フェードアウト
			if(this.fade != null)
			{
				fade.fadeOut();
			}
			GameObject.Destroy(this.gameObject);
			return;
		}
		// ウィンドウ待機
		else if(state == STATE_OPEN)
		{
            // The tween's completion callback openFinish moves the window to WAIT. Until then,
            // button handlers ignore taps.
            MyTween.Add(gameObject, 0.3f).Scale(new Vector3(1f, 1f, 1f)).OnFinish = openFinish;
        }
		else if(state == STATE_WAIT)
		{
			return;
		}
		else if(state == STATE_CLOSE) {
			// onClose runs when the shrink begins, and onFinish runs later when the shrink ends.
			if(this.onClose != null)
			{
				this.onClose();
				this.onClose = null;
			}
			
			MyTween.Add(gameObject, 0.3f).Scale(new Vector3(0f, 0f, 0f)).OnFinish = closeFinish;
		}
		
	}
	
	public static UnitSortSelectWindow CreateObject(GameObject _parent,int _windowType)
	{
		// The prefab is loaded from Resources. Its local position, rotation and scale are read
		// before reparenting and written back afterwards, so the values from the prefab still
		// apply under the new parent.
		GameObject go = Instantiate(Resources.Load("Prefabs/SceneCamp/UnitSortSelectWindow"), new Vector3(0f,0f,-1f), _parent.transform.localRotation) as GameObject;
		
		Vector3 pos = go.transform.localPosition;
		Quaternion rota = go.transform.localRotation;
		Vector3 scale = go.transform.localScale;
		
		go.transform.parent = _parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = rota;
		go.transform.localScale = scale;
		
		UnitSortSelectWindow myComponent = (UnitSortSelectWindow)go.GetComponent("UnitSortSelectWindow");
		myComponent.Init(_windowType);
		
		return myComponent;
	}
	
	// 終了チェック
	public bool checkFinish()
	{
		// This returns true only once setState(STATE_NON) has run, which happens in the same call
		// that destroys the window.
		if(state == STATE_NON)
		{
			return true;
		}
		return false;	
	}
	//-------------------------------------------------------------------
	// クローズ処理.
	public void close()
	{
		setState(STATE_CLOSE);
	}
	
	//-------------------------------------------------------------------
	// タッチ開始ソート⓪.
	private void OnUpButtonSort_1(GameObject _go)
	{
		// Each sort handler works the same way: only in WAIT does it play the decision sound,
		// record its id and start closing. Because CLOSE leaves WAIT, further taps are ignored, so
		// the first tap's id is final.
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
			}
			
			selectButtonId = 1;
			
			setState(STATE_CLOSE);
		}
	}
	
	//-------------------------------------------------------------------
	// タッチ開始ソート1.
	private void OnUpButtonSort_2(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
				}
				
			selectButtonId = 2;

			setState(STATE_CLOSE);
		}
	}

	//-------------------------------------------------------------------
	// タッチ開始ソート2.
	private void OnUpButtonSort_3(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
			}
			
			selectButtonId = 3;
			
			setState(STATE_CLOSE);
		}
	}

	//-------------------------------------------------------------------
	// タッチ開始ソート3.
	private void OnUpButtonSort_4(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
			}
			
			selectButtonId = 4;
			
			setState(STATE_CLOSE);
		}
	}

	//-------------------------------------------------------------------
	// タッチ開始ソート4.
	private void OnUpButtonSort_5(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
			}
			
			selectButtonId = 5;
			
			setState(STATE_CLOSE);
		}
	}

	//-------------------------------------------------------------------
	// タッチ開始ソート5.
	private void OnUpButtonSort_6(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0,0);
			}
			
			selectButtonId = 6;
			
			setState(STATE_CLOSE);
		}
	}
	
	//-------------------------------------------------------------------
	// タッチ開始ボタン
	private void OnUpButtonBack(GameObject _go)
	{
		if(state == STATE_WAIT)
		{
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL,0,0,1,0,0);
			}
			// The back button reports id 0 and plays the cancel sound instead of the decision
			// sound.
			selectButtonId = 0;
			
			// 非表示に設定
			setState(STATE_CLOSE);
		}
	}

	//-------------------------------------------------------------------
	// オープン時の最後に呼ばれる.
	private void openFinish()
	{
		setState(STATE_WAIT);
	}
	
	//-------------------------------------------------------------------
	// クローズ時の最後に呼ばれる.
	private void closeFinish()
	{
		// closeFinish runs when the shrink tween ends. It triggers the NON branch, which notifies
		// onFinish and destroys the window.
		setState(STATE_NON);
	}
}

/*
 * Shows a queue of title and message popups one after another over a dimmed screen, advancing on
 * each tap. CreateObject reuses an existing instance under the UI panel or instantiates the prefab
 * and runs Init to find its child widgets. Callers append entries with SetViewData and then call
 * StartView. START hides the window for 0.1 s. NEXT_START runs SetViewStart, which hides the
 * previous entry, runs its end callback, then runs the next entry's start callback, fills the
 * labels and grows the window in. WAIT enables the tap collider. After the last entry, END waits
 * 0.1 s, then clears the list, calls onFinish and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アンロック表示ウィンドウ
/// </summary>
public class UnlockViewWindow : MonoBehaviour {


	//================================================================================
	//! 列挙
	//================================================================================
	enum State{
		/// <summary>
		/// Idle state; StartView only begins from here.
		/// </summary>
		NONE,
		START,
		/// <summary>
		/// The SetViewStart coroutine is running; Update leaves this state only after the coroutine
		/// has started its final timer.
		/// </summary>
		NEXT_START,
		/// <summary>
		/// An entry is fully shown, and only a tap moves on.
		/// </summary>
		WAIT,
		END,
	}
	enum LabelEnum{
		TITLE,			//!< タイトル
		MESSAGE,		//!< メッセージ
	};

	/// <summary>
	/// One popup entry, with optional callbacks run around its display and the seconds to wait
	/// after each one.
	/// </summary>
	public class ViewData{

		public string title;			//!< タイトル
		public string message;			//!< メッセージ

		public System.Action onViewStart;	//!< 表示開始時処理
		/// <summary>
		/// The coroutine waits this long after onViewStart before showing the text; it is ignored
		/// when onViewStart is null.
		/// </summary>
		public float viewStartWaitTime;		//!< 表示開始処理待ち時間

		public System.Action onViewEnd;		//!< 表示終了時処理
		/// <summary>
		/// The coroutine waits this long after onViewEnd; it is ignored when onViewEnd is null.
		/// </summary>
		public float viewEndWaitTime;		//!< 表示終了処理待ち時間

		public ViewData(){
			this.title = "";
			this.message = "";

			this.onViewStart = null;
			this.viewStartWaitTime = 0f;
			this.onViewEnd = null;
			this.viewEndWaitTime = 0f;
		}

		public ViewData(string title, string message, System.Action onViewStart = null, float viewStartWaitTime = 0f, System.Action onViewEnd = null, float viewEndWaitTime = 0f){
			this.title = title;
			this.message = message;

			this.onViewStart = onViewStart;
			this.viewStartWaitTime = viewStartWaitTime;
			this.onViewEnd = onViewEnd;
			this.viewEndWaitTime = viewEndWaitTime;
		}

		public void SetOnViewStart(System.Action onViewStart, float viewStartWaitTime = 0f){
			this.onViewStart = onViewStart;
			this.viewStartWaitTime = viewStartWaitTime;
		}
		public void SetOnViewEnd(System.Action onViewEnd, float viewEndWaitTime = 0f ){
			this.onViewEnd = onViewEnd;
			this.viewEndWaitTime = viewEndWaitTime;
		}
	}

	//======================================================================
	//! メンバ
	//======================================================================
	private GameObject view;		//!< 表示ウィンドウ
	/// <summary>
	/// Filled with Add by Init, which CreateObject runs only on a newly instantiated window.
	/// </summary>
	private Dictionary<LabelEnum, UILabel> labels = new Dictionary<LabelEnum, UILabel>();
	private UI2DSprite fadeSp;
	/// <summary>
	/// Enabled only in WAIT, so taps during transitions never reach OnTouchScreen.
	/// </summary>
	private BoxCollider fadeCollider;

	/// <summary>
	/// Shown in order; SetViewData appends to it, and leaving END clears it.
	/// </summary>
	private List<ViewData> viewList = new List<ViewData>();	//!< 表示データ
	
	State state = State.NONE;				//!< 状態

	WaitTimeObject waitTime;				//!< 時間待ち
	/// <summary>
	/// Index of the next entry to show; the entry on screen is at viewListIndex - 1.
	/// </summary>
	int viewListIndex;						//!< 表示リストインデックス

	/// <summary>終了時に呼ばれるメソッド</summary>
	public System.Action onFinish;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(){
		
		// Children are looked up by the fixed names "Fade", "View", "View/Labels/LabelTitle" and
		// "View/Labels/LabelMessage".
		Transform ex = transform;

		//============================================================
		// シーン指
		//============================================================
		fadeSp = ex.FindChild("Fade").gameObject.GetComponent<UI2DSprite>();
		fadeCollider = fadeSp.gameObject.GetComponent<BoxCollider>();
		UIEventListener.Get(fadeSp.gameObject).onClick = OnTouchScreen;
		//============================================================
		// ウィンドウ
		//============================================================
		view = ex.FindChild("View").gameObject;
		ex = view.transform;
		// ラベル
		ex = ex.FindChild("Labels");
		labels.Add(LabelEnum.TITLE, ex.FindChild("LabelTitle").gameObject.GetComponent<UILabel>());
		labels.Add(LabelEnum.MESSAGE, ex.FindChild("LabelMessage").gameObject.GetComponent<UILabel>());

		state = State.NONE;
	}
	
	private void Update(){
		if(state == State.START){
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState(State.NEXT_START);
			}
		}else if(state == State.NEXT_START){
			// waitTime is null until the coroutine sets it, so the state holds through the whole
			// transition and then 0.3 s more.
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		}else if(state == State.WAIT){
		}else if(state == State.END){
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState(State.NONE);
			}
		}
	}

	/// <summary>
	/// 状態設定
	/// </summary>
	private void SetState(State nextState){
		// FinishState runs before the assignment, so it sees the state being left.
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	/// <summary>
	/// 状態終了
	/// </summary>
	private void FinishState(State nextState){
		if(state == State.START){
		}else if(state == State.NEXT_START){
		}else if(state == State.WAIT){
		}else if(state == State.END){
			viewList.Clear();
			if(onFinish != null){
				onFinish();
			}
			// The object stays under the UI panel while inactive, so a later CreateObject finds it
			// by name and reuses it.
			this.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// 状態開始
	/// </summary>
	private void StartState(){
		if(state == State.START){
			this.gameObject.SetActive(true);
			fadeCollider.enabled = false;
			// Zero scale and zero alpha let the first entry grow and fade in from nothing.
			view.transform.localScale = Vector3.zero;
			viewListIndex = 0;
			fadeSp.alpha = 0f;
			waitTime = WaitTimeObject.startTime(0.1f);
		}else if(state == State.NEXT_START){
			fadeCollider.enabled = false;
			waitTime = null;
			StartCoroutine(SetViewStart());
		}else if(state == State.WAIT){
			fadeCollider.enabled = true;
		}else if(state == State.END){
			waitTime = WaitTimeObject.startTime(0.1f);
		}
	}

	/// <summary>
	/// 表示設定
	/// </summary>
	private IEnumerator SetViewStart(){

		MyTween tween;

		// 表示していた場合は消す
		if(viewListIndex > 0){
			
			// Shrinks and undims the previous entry before the next one appears.
			tween = MyTween.Add(view,0.3f,0f,MyTween.Loop.ONCE);
			tween.Scale(Vector3.zero, null);
			
			tween = MyTween.Add(fadeSp.gameObject,0.3f,0f,MyTween.Loop.ONCE);
			tween.FadeUIWidget(0f, (MyTween.Easing)null);
			// Matches the 0.3 s tweens so the old entry is gone before its end callback runs.
			yield return new WaitForSeconds(0.3f);
			
			ViewData pastData = viewList[viewListIndex - 1];
			if(pastData.onViewEnd != null){
				pastData.onViewEnd();
				yield return new WaitForSeconds(pastData.viewEndWaitTime);
			}
		}

		// 次の表示が無い場合は終了する
		if(viewListIndex < viewList.Count){
			ViewData nextData = viewList[viewListIndex];
			if(nextData.onViewStart != null){
				nextData.onViewStart();
				yield return new WaitForSeconds(nextData.viewStartWaitTime);
			}
			
			SetTextData(nextData);
			
			if(GlobalData.Get().soundManager!=null){
				GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY);
			}
			
			tween = MyTween.Add(view,0.3f,0f,MyTween.Loop.ONCE);
			tween.Scale(Vector3.one, null);
			
			tween = MyTween.Add(fadeSp.gameObject,0.3f,0f,MyTween.Loop.ONCE);
			// Dims the background to alpha 0.7 behind the popup.
			tween.FadeUIWidget(0.7f, (MyTween.Easing)null);

			viewListIndex++;
			// Update moves to WAIT when this 0.3 s timer expires, which matches the grow-in tween.
			waitTime = WaitTimeObject.startTime(0.3f);
		}else{
			SetState(State.END);
		}
	}

	/// <summary>
	/// テキスト表示設定
	/// </summary>
	private void SetTextData(ViewData viewData){
		labels[LabelEnum.TITLE].text = viewData.title;
		labels[LabelEnum.MESSAGE].text = viewData.message;
	}

	/// <summary>
	/// 表示データ設定
	/// </summary>
	public void SetViewData(List<ViewData> viewList){
		// Appends, so calls made before StartView add up into one queue.
		this.viewList.AddRange(viewList);
	}

	/// <summary>
	/// 表示開始
	/// ※表示データ設定SetViewData後に実行してください
	/// </summary>
	public void StartView(System.Action onFinish = null){
		// Does nothing while a sequence is running or when nothing is queued.
		if(state == State.NONE && viewList.Count > 0){
			this.onFinish = onFinish;
			SetState(State.START);
		}
	}



	/// <summary>
	/// 作成
	/// </summary>
	static public UnlockViewWindow CreateObject(){

		Transform uiRoot = GlobalData.Get().uiPanel.transform;
		UnlockViewWindow unlockViewWindow = null;
		// A reused instance skips Init, so its labels dictionary and tap handler carry over.
		Transform exist = uiRoot.FindChild("UnlockViewWindow(Clone)");
		if(exist == null){
			GameObject prefab = Resources.Load<GameObject>("Prefabs/Common/UnlockViewWindow");
			GameObject uiObj = (GameObject)Object.Instantiate(prefab, new Vector3(0.0f, 0.0f, 0.0f), uiRoot.transform.localRotation);
			Vector3 pos = uiObj.transform.localPosition;
			Quaternion rot = uiObj.transform.localRotation;
			Vector3 sca = uiObj.transform.localScale;
			uiObj.transform.parent = uiRoot.transform;
			uiObj.transform.localPosition = pos;
			uiObj.transform.localRotation = rot;
			uiObj.transform.localScale = sca;

			unlockViewWindow = uiObj.GetComponent<UnlockViewWindow>();
			unlockViewWindow.Init();

		}else{
			unlockViewWindow = exist.gameObject.GetComponent<UnlockViewWindow>();
		}
		return unlockViewWindow;
	}

	/// <summary>
	/// シーン指タップ
	/// </summary>
	private void OnTouchScreen(GameObject go){
		if(GlobalData.Get().soundManager!=null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		// Hides the current entry and shows the next, or ends the sequence when none remain.
		SetState(UnlockViewWindow.State.NEXT_START);
	}

}

/*
 * Animates a popup that grows with a bounce and fades in on Open, then shrinks and fades out on
 * Close. CreateObject instantiates the prefab under a parent, keeps the prefab's local rotation
 * and scale, and calls Init, which offsets and tilts it. SetState runs FinishState on the old
 * state and StartState on the new one. Update moves START into WAIT once its 0.3 s timer expires.
 */
using UnityEngine;

public class SellPlanSp : MonoBehaviour {

	//状態
	enum State{
		NONE = 0,

		START,
		WAIT,
		END,
	};

	//ステータス
	private State state;

	//ウエイトタイム
	private WaitTimeObject waitTime;
	//表示向き
	private static readonly Vector3 VIEW_ROT = new Vector3(0 , 0 , -15);

	/// <summary>
	/// 初期化
	/// </summary>
	void Init( ){

		//表示位置設定
		transform.localPosition = transform.localPosition + new Vector3(-255 , 30 );
		// Tilts the popup 10 degrees about the z axis.
		transform.localEulerAngles = Vector3.forward * 10;

		//状態をNONEに
		state = State.NONE;
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {

		//ステータスごとの処理
		if (state == State.START)
		{
			//ウエイトタイム
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState( State.WAIT );
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END)
		{
			//ウエイトタイム
			if(waitTime != null && waitTime.checkWaitTime()){
				SetState( State.END );
			}
		}
	}
//ステータス用///////////////////////////////////////////////////
	/// <summary>
	/// ステータスを設定
	/// </summary>
	void SetState(State nextState){
		//ステータスの終了
		FinishState();
		
		//ステータスの設定
		state = nextState;
		
		//ステータスの開始
		StartState();
	}
	/// <summary>
	/// ステータスの終了
	/// </summary>
	void FinishState(){
		if (state == State.START)
		{
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END)
		{
			// Leaving END deactivates the object. The next Open reactivates it in START before the
			// grow tween.
			base.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// ステータスの開始
	/// </summary>
	void StartState(){

		if (state == State.START)
		{
			base.gameObject.SetActive(true);
			//最初は0サイズ
			transform.localScale = Vector3.zero;

			// One 0.3 s tween scales from zero to full size with a bounce and fades the widget in.
			// The 0.3 s wait below lets START end when the tween does.
			MyTween mt = MyTween.Add (base.gameObject, 0.3f , 0 , MyTween.Loop.ONCE);
			mt.Scale(Vector3.one,new MyTween.Easing(MyTween.EaseBounceOut));
			mt.FadeUIWidget(1,null);
			//ウエイトタイムを設定
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END)
		{
			MyTween mt = MyTween.Add (base.gameObject, 0.3f , 0 , MyTween.Loop.ONCE);
			mt.Scale(Vector3.zero,null);
			mt.FadeUIWidget(0,null);
			//ウエイトタイムを設定
			waitTime = WaitTimeObject.startTime(0.3f);;
		}
	}

	//外部から操作する的な
	public void Open()
	{
		SetState( State.START );
	}

	public void Close()
	{
		SetState( State.END );
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	public static SellPlanSp CreateObject(GameObject parent ,Vector3 initPos ){

		//プレハブ取得
		string prefabName = "Prefabs/SceneShop/SellPlanSp";
		// The prefab is created with the parent's local rotation, and its rotation and scale are
		// saved before parenting.
		GameObject dataObject = (GameObject)Instantiate(Resources.Load( prefabName ), Vector3.zero ,parent.transform.localRotation );
		
		//回転を保存
		Vector3 pos = initPos;
		Quaternion qua = dataObject.transform.localRotation;
		Vector3 sca = dataObject.transform.localScale;
		//親を設定
		dataObject.transform.parent = parent.transform;
		//回転を戻す
		dataObject.transform.localPosition = pos;
		// Assigning transform.parent keeps the world transform, which changes the local values.
		// Restoring the saved ones keeps the prefab's own rotation and scale relative to the
		// parent.
		dataObject.transform.localRotation = qua;
		dataObject.transform.localScale = sca;

		//コンポーネント取得
		SellPlanSp sellPlanSp = dataObject.GetComponent<SellPlanSp>();

		//初期化
		sellPlanSp.Init();
		
		return sellPlanSp;
	}
}

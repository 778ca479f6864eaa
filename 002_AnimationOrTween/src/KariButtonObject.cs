/*
 * Builds a button from a prefab loaded from Resources and parents it under a given object. It
 * pairs the button with a text label that is created separately on the shared UI panel. Because
 * the label lives outside the button's hierarchy, showing, hiding and destroying go through this
 * class so both stay in step.
 */
using UnityEngine;

/// <summary>
/// 仮ボタン用に作られたボタンオブジェクト
/// </summary>
public class KariButtonObject : MonoBehaviour {
	/// <summary>
	/// Created in Init on the global UI panel rather than as a child of this button, so it stays
	/// null until Init runs and has to be toggled and destroyed explicitly.
	/// </summary>
	private NGUILabel		textButton;
	private GameObject		bgObject;		// 背景のオブジェクト
	/// <summary>
	/// Hidden every time the button is activated, and restarted by decision().
	/// </summary>
	private GameObject		decisionObject;	// 押したときに反応するオブジェクト

	/// <summary>
	/// Position passed to Init; the label is placed at this point, raised by 8 on Y.
	/// </summary>
	float 					baseX;
	float 					baseY;

	#region 初期化
	// Use this for initialization
	void Start () {
    
	}
  
	// 初期化
	private void Init(string _text, float _x, float _y){

	  	baseX = _x;
	  	baseY = _y;

		bgObject 		= transform.FindChild ("window").gameObject;
		decisionObject 	= transform.FindChild ("decision").gameObject;
		textButton 		= NGUILabel.CreateObject (GlobalData.Get ().uiPanel.gameObject, _text, baseX, baseY+8);
    	textButton.setFontColor(1);
    	textButton.setEffectOutline (Color.black);
    	textButton.setWidth (200);
    	textButton.setFontSize (22);
    }
	#endregion


	#region 生成
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 普通の四角いボタン用
	/// </summary>
	public static KariButtonObject CreateObject( GameObject _parent, string _text, float _x,float _y){
    	// Spawned with no parent at world (_x, _y, -1), so the local values read next are those
    	// world values.
    	GameObject	obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/KariButtonObject"), new Vector3(_x,_y,-1), _parent.transform.localRotation);
		// オリジナルのTransform値を保存
		Vector3		pos = obj.transform.localPosition;
		Quaternion	rot = obj.transform.localRotation;
		Vector3		sc  = obj.transform.localScale;



    	// Assigning parent keeps the world pose and rewrites the local values, so the saved ones
    	// are written back. For example, _x = 100 ends up as local X 100 under _parent rather than
    	// world X 100.
    	obj.transform.parent = _parent.transform;
    	obj.transform.localPosition = pos;
    	obj.transform.localRotation = rot;
    	obj.transform.localScale = sc;

    	// Init has to run before any setter, because the label and the child references are only
    	// assigned there.
    	KariButtonObject script = (KariButtonObject)obj.GetComponent("KariButtonObject");
    	script.Init (_text, _x,_y);

    	return script;
  	}

	/// <summary>
	/// 丸いボタン用
	/// </summary>
	public static KariButtonObject CreateObject_2( GameObject _parent, string _text, float _x,float _y){
    	// Same steps as CreateObject; only the prefab differs.
    	GameObject	obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/KariButtonObject_2"), new Vector3(_x,_y,-1), _parent.transform.localRotation);
		// オリジナルのTransform値を保存
		Vector3		pos = obj.transform.localPosition;
		Quaternion	rot = obj.transform.localRotation;
		Vector3		sc  = obj.transform.localScale;


    	obj.transform.parent = _parent.transform;
    	obj.transform.localPosition = pos;
    	obj.transform.localRotation = rot;
    	obj.transform.localScale = sc;

    	KariButtonObject script = (KariButtonObject)obj.GetComponent("KariButtonObject");
    	script.Init (_text, _x,_y);

    	return script;
  	}
	#endregion


  	/// <summary>
  	/// アクティブ化
  	/// </summary>
  	public void setActive( bool _active){
    	textButton.gameObject.SetActive (_active);
    	gameObject.SetActive ( _active);
		// Activating the button clears any earlier decision highlight.
		if( _active){
			decisionObject.SetActive (false);
		}
  	}

	// 消す
	public void destroy(){
    	// The label is a separate object, so it is destroyed on its own; the check covers a button
    	// whose Init never ran.
    	if (textButton != null) {
      		Destroy (textButton.gameObject);
    	}
   	 	Destroy (this.gameObject);
  	}


	/// <summary>
	/// 設定値を保存した場合の表示
	/// </summary>
	public void decision(){
		// Turning it off first makes the following SetActive(true) a fresh enable, so the decision
		// object starts over even if it was still showing.
		if (decisionObject.activeSelf) {
			decisionObject.SetActive (false);
		}
		decisionObject.SetActive (true);
	}

	/// <summary>
	/// ボタンのサイズを変更
	/// </summary>
	public void setButtonSize( float _w , float _h){
		Util.set_scale (gameObject, _w, _h);
	}

	/// <summary>
	/// テキストのサイズを変更
	/// </summary>
	public void setTextFontSize( int _size){
		// Unlike setText, this has no null check and relies on Init having run.
		textButton.setFontSize (_size);
	}

	/// <summary>
	/// 文字列変更
	/// </summary>
	public void setText(string _text){
		if (textButton != null) {
			textButton.setText (_text);
		}
	}
}

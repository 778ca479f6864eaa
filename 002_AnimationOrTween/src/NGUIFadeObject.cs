/*
 * Wraps a full-screen fade prefab. CreateObject instantiates it under a parent and runs Init,
 * which finds the "fade" child and scales the root to the screen. fadeIn and fadeOut tween that
 * child's alpha, and fadeOut destroys the whole object when its tween finishes.
 */
using UnityEngine;

public class NGUIFadeObject : MonoBehaviour {
    private GameObject fadeObject;
    private MyTween myTween;


	// Use this for initialization
	void Start () {
	
	}

    private void Init()
    {
        // Init must run before fadeIn or fadeOut, which tween this child; CreateObject always
        // calls it.
        fadeObject = transform.Find("fade").gameObject;

        // 背景サイズを補正する
        Vector3 scale = new Vector3(GlobalData.Get().screenWidth/100f, GlobalData.Get().screenHeight/100f, 1);
        this.transform.localScale = scale;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    public static NGUIFadeObject CreateObject( GameObject _parent )
    {
        // 本体作成
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/NGUIFadeObject"),new Vector3(0,0,-1),_parent.transform.localRotation);
        // The instantiated position, rotation and scale are read before reparenting and written
        // back as local values, so the prefab keeps them relative to _parent.
        Vector3 setPos = obj.transform.localPosition;
        Quaternion setRot = obj.transform.localRotation;
        Vector3 setScale = obj.transform.localScale;
        obj.transform.parent = _parent.transform;
        obj.transform.localPosition = setPos;
        obj.transform.localRotation = setRot;
        obj.transform.localScale = setScale;

        //スクリプト取得
        NGUIFadeObject script = (NGUIFadeObject)obj.GetComponent("NGUIFadeObject");
        script.Init();

        //戻り値
        return script;
    }

    /// <summary>
    /// フェードイン
    /// </summary>
    public void fadeIn(float _time = 0.3f,float _startAlpha = 0f,float _endAlpha = 0.7f)
    {
        // Stopping the previous tween keeps a fade-in and a fade-out from driving the same alpha
        // at once.
        if(this.myTween != null) {
            myTween.Stop();
        }
        myTween = MyTween.Add(fadeObject,
                _time,
                0f).FadeUIWidget(_startAlpha, _endAlpha);
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    public void fadeOut(float _time = 0.2f, float _startAlpha = 0.7f, float _endAlpha = 0f)
    {
        if(this.myTween != null) {
            myTween.Stop();
        }
        myTween = MyTween.Add(fadeObject,
                _time,
                0f).FadeUIWidget( _startAlpha,  _endAlpha);

        // Once the fade-out completes the object removes itself, and the reference returned by
        // CreateObject then points to a destroyed object.
        myTween.OnFinish = this.finishFadeOut;
    }
    /// <summary>
    /// フェードアウト
    /// </summary>
    private void finishFadeOut()
    {
        GameObject.Destroy(this.gameObject);
    }
}

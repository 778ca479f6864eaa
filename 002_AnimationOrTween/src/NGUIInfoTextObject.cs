/*
 * Shows a pop-up info notice. CreateObject places the prefab near the top of the screen, and init
 * builds a white, outlined label for the text. setState then drives the opening, closing and
 * teardown. The label is created under the global UI panel rather than under this object, so it is
 * kept in textList. Every show, hide, move and destroy call therefore handles the label alongside
 * this object. close runs shrink tweens whose completion moves the state to STATE_NON, which
 * destroys both.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIInfoTextObject : MonoBehaviour {
    //ステート
    const int STATE_NON		= 0;		//通常状態
    const int STATE_OPEN	= 1;		//ポップアップ状態
    const int STATE_WAIT	= 2;		//待機状態
    const int STATE_CLOSE	= 3;		//クローズ状態

    /// <summary>
    /// Holds one of the STATE_ constants and is changed only through setState.
    /// </summary>
    int state = 0;

    // テキスト格納
    List<NGUILabel> textList;
    private NGUILabel infoText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void init(string _text)
    {
        if (this.textList == null) {
            textList = new List<NGUILabel>();
        }
        // Only one label is made per notice; a later init keeps the existing label and only
        // replays the opening.
        if (this.infoText == null) {
            // 文字数によって、背景も幅を変更する
            if (16 <= _text.Length) {
                infoText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, _text, 
                    -150,
                    transform.localPosition.y + 5);
            }
            else {
                infoText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, _text, 
                    0,
                    transform.localPosition.y + 5, NGUILabel.ANCHOR_CENTER);
            }
            
            infoText.setWidth(600);
            infoText.setFontSize(20);
            infoText.setFontColor(NGUILabel.COLOR_WHITE);
            infoText.setEffectOutline(Color.black);

            textList.Add(infoText);
        }

        setState(STATE_OPEN);
    }

    /// <summary>
    /// 作成
    /// </summary>
    public static NGUIInfoTextObject CreateObject( GameObject _parent, string _text )
    {
        //座標
        const float setX = 0;
        // Places the notice 130 units below the top edge, e.g. a 720-high screen gives y 230.
        float setY = (GlobalData.Get().screenHeight / 2f) - 130;
        
        // 本体作成
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/NGUIInfoTextObject"),new Vector3(setX, setY,-1),_parent.transform.localRotation);
        Vector3 setPos = obj.transform.localPosition;
        Quaternion setRot = obj.transform.localRotation;
        Vector3 setScale = obj.transform.localScale;
        obj.transform.parent = _parent.transform;
        obj.transform.localPosition = setPos;
        obj.transform.localRotation = setRot;
        obj.transform.localScale = setScale;

        //スクリプト取得
        NGUIInfoTextObject script = (NGUIInfoTextObject)obj.GetComponent("NGUIInfoTextObject");
        script.init( _text);

        //戻り値
        return script;
    }

    /// <summary>
    /// ステート設定
    /// </summary>
    private void setState(int _state)
    {
        state = _state;

        if (state == STATE_NON)
        {
            this.destroy();
        }
        else if (state == STATE_OPEN)
        {
            // Both objects are reset through Util.set_scale and then tweened to full scale. The
            // frame takes 0.3 s, and the label takes 0.2 s after a 0.1 s wait.
            Util.set_scale(this.gameObject, 1, 0);

            //ポップアップ
            MyTween.Add(this.gameObject, 0.3f, 0).Scale(Vector3.one);

            Util.set_scale(this.infoText.gameObject, 1, 0);

            //ポップアップ
            MyTween.Add(this.infoText.gameObject, 0.2f, 0.1f).Scale(Vector3.one);
        }
        else if (state == STATE_CLOSE)
        {
            //フェードアウト
            MyTween.Add(this.gameObject, 0.3f).Scale(new Vector3(1, 0)).OnFinish = this.onFinishClose;

            //フェードアウト
            MyTween.Add(this.infoText.gameObject, 0.2f).Scale(new Vector3(1, 0)).OnFinish = this.onFinishClose;
        }
    }

    /// <summary>
    /// 通知を閉じる
    /// </summary>
    public void close()
    {
        this.setState(STATE_CLOSE);
    }

    /// <summary>
    /// 閉じる処理が終わったらステートを切り替えて破棄
    /// </summary>
    private void onFinishClose()
    {
        // Each of the two shrink tweens calls this, so STATE_NON can be entered twice. The second
        // destroy skips the label loop because textList was already set to null.
        this.setState(STATE_NON);
    }
    /// <summary>
    /// 表示設定
    /// </summary>
    public void SetView(bool viewFlg)
    {
        // すべての子
        foreach (NGUILabel obj in this.textList) {
            obj.gameObject.SetActive(viewFlg);
        }

        // 自分自身
        this.gameObject.SetActive(viewFlg);
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public void destroy()
    {
        // The labels are destroyed here explicitly because they are not children of this object.
        if (this.textList != null) {
            for (int i = 0; i < textList.Count; i++) {
                GameObject.Destroy(textList[i].gameObject);
            }
            textList.Clear();
            textList = null;
        }

        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// 表示設定
    /// </summary>
    public void setActive(bool _active)
    {
    
        // 子ウインドウもアクティブを切り替える
        if (this.textList != null) {
            for (int i = 0; i < textList.Count; i++) {
                textList[i].gameObject.SetActive(_active);
            }
        }

        this.gameObject.SetActive(_active);
    }

    /// <summary>
    /// 座標設定
    /// </summary>
    public void setY( float _y )
    {
        Util.set_y(this.gameObject, _y);
        // Keeps the 5-unit offset that init gave the label.
        Util.set_y(this.infoText.gameObject, _y + 5);
    }
}

/*
 * Fades every UIWidget found under targetEffectObject while this button is held down. Start
 * collects the widgets once and subscribes press and hover handlers on this object's
 * UIEventListener. Those handlers track two flags and call StartHoverEffect or EndHoverEffect.
 * Each of those first stops and discards the running tweens in myTweenList, then queues one 0.3 s
 * fade per widget. CancelHoverEffect stops the tweens and hides the widgets at once, without a
 * reverse fade.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIButtonHoverEffect : MonoBehaviour {
    //========================================
    // メンバ変数
    //========================================
    // 対象となるウイジット系
    List<UIWidget> widgetList = new List<UIWidget>();

    /// <summary>
    /// startAlpha is the resting alpha and endAlpha the pressed alpha; the end fade runs the same
    /// pair in reverse.
    /// </summary>
    public float startAlpha = 0f;
    public float endAlpha = 0.7f;

    // 押下中か
    private bool downFlg = false;
    // ホバー中か
    private bool hoverFlg = false;

    // エフェクト用トゥイーン
    private System.Collections.Generic.List<MyTween> myTweenList = new System.Collections.Generic.List<MyTween>();

    public GameObject targetEffectObject;
    
    bool initFlg = false;

	void Start () {
        // initFlg keeps a repeated Start call from collecting the widgets again and subscribing
        // the handlers a second time.
        if(initFlg) {
            return;
        }

        // Without a target nothing is subscribed, so the button shows no effect at all.
        if(targetEffectObject != null) {
            // イベント登録
            GetChildeWidget(targetEffectObject.transform);
            UIEventListener.Get(this.gameObject).onHover += this.OnEventHover;
            UIEventListener.Get(this.gameObject).onPress += this.OnEventPress;
        }

        initFlg = true;
	}

    /// <summary>
    /// 指定Transform以下の子供のWidgetを全てリストに登録
    /// </summary>
    private void GetChildeWidget(Transform _t){
        // Depth-first: the recursive call runs before the child itself is added, so deeper widgets
        // appear earlier in the list.
        for(int i = 0; i < _t.childCount; i ++){
            Transform child = _t.GetChild(i);

            // 子供の子供も再帰的に登録
            this.GetChildeWidget(child);

            // ウイジットがアタッチされてたら登録
            UIWidget wg = child.GetComponent<UIWidget>();
            if(wg != null){
                widgetList.Add(wg);
            }
        }
    }

    /// <summary>
    /// エフェクトスタート
    /// </summary>
    private void StartHoverEffect() {

        // Stopping and clearing first keeps an older fade from running against the new one on the
        // same widget after a quick press and release.
        if(myTweenList != null) {
            for(int i = 0; i < this.myTweenList.Count; i ++) {
                myTweenList[i].Stop();
            }
            myTweenList.Clear();
        }

        for(int i = 0; i < this.widgetList.Count; i ++) {
            // ここでウイジットをシェーダ系のやつをフェード
            this.myTweenList.Add(
                MyTween.Add(
                    (this.widgetList[i] as Component).gameObject,
                    0.3f
                    ).FadeUIWidget(startAlpha, endAlpha)
                );
        }
    }

    /// <summary>
    /// エフェクトエンド
    /// </summary>
    private void EndHoverEffect() {
        if(myTweenList != null) {
            for(int i = 0; i < this.myTweenList.Count; i ++) {
                myTweenList[i].Stop();
            }
            myTweenList.Clear();
        }

        for(int i = 0; i < this.widgetList.Count; i ++) {
            // ここでウイジットをシェーダ系のやつをフェード
            this.myTweenList.Add(
                MyTween.Add(
                    (this.widgetList[i] as Component).gameObject,
                    0.3f
                ).FadeUIWidget(endAlpha, startAlpha)
            );
        }
    }

    /// <summary>
    /// A press starts the fade only on the first down event. A release ends it only while downFlg
    /// is still set, so a release after the pointer already left does nothing.
    /// </summary>
    private void OnEventPress(GameObject gameobject, bool isPressed) {
        //押下中確認
        if(downFlg == false && isPressed == true) {
            //アニメ開始
            this.StartHoverEffect();
            this.hoverFlg = true;
            this.downFlg = true;
        } else if (this.downFlg == true && isPressed == false) {
            //アニメ終了
            this.EndHoverEffect();
            this.hoverFlg = false;
            this.downFlg = false;
        }
    }

    /// <summary>
    /// Hover only matters during a press. Leaving ends the effect and clears downFlg as well, so
    /// coming back while still held does not restart it.
    /// </summary>
    private void OnEventHover(GameObject gameobject, bool isOver) {
        //ホバー確認
        if (this.downFlg == true && this.hoverFlg == false && isOver == true) {
            //アニメ開始
            this.StartHoverEffect();
            this.hoverFlg = true;
        }
        else if(this.downFlg == true && this.hoverFlg == true && isOver == false) {
            //アニメ終了
            this.EndHoverEffect();
            this.hoverFlg = false;
            this.downFlg = false;
        }
    }

    /// <summary>
    /// エフェクトエンド
    /// </summary>
    public void CancelHoverEffect() {
        if(myTweenList != null) {
            for(int i = 0; i < this.myTweenList.Count; i ++) {
                myTweenList[i].Stop();
            }
            myTweenList.Clear();
        }

        // Alpha is set straight to 0 instead of fading, whatever value startAlpha holds.
        for(int i = 0; i < this.widgetList.Count; i ++) {
            this.widgetList[i].alpha = 0f;
        }
    }
}

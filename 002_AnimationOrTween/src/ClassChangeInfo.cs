/*
 * Shows an arrow and two pairs of can / can't class-change indicators. SetData stores one flag per
 * pair. Open enters OPEN, which hides all indicators and fades the arrow in. After 0.5 s Update
 * moves to WAIT, and leaving OPEN shows one sprite of each pair according to its flag. Close hides
 * the indicators and fades the arrow out, then after 0.1 s NONE hides the object. The flags are
 * read only when OPEN ends, so SetData must come before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClassChangeInfo : MonoBehaviour {
    private enum State {
        NONE,
        OPEN,
        WAIT,
        CLOSE,
    }
    /// <summary>
    /// Two indicator pairs, 1 and 2; in WAIT exactly one sprite from each pair is visible.
    /// </summary>
    private enum SpriteIndex {            //テキスト画像 
        ARROW,
        CAN_CHANGE_1,
        CANT_CHANGE_1,
        CAN_CHANGE_2,
        CANT_CHANGE_2,
    }
    /// <summary>
    /// Filled once in Init; a second Init would throw on duplicate keys.
    /// </summary>
    private Dictionary<SpriteIndex, SpriteRenderer> dicSpriteRenderer = new Dictionary<SpriteIndex, SpriteRenderer>();


    private State state = State.NONE;

    private WaitTimeObject waitTime;

    /// <summary>
    /// A flag set after OPEN has ended takes effect only on the next Open.
    /// </summary>
    private bool canFlg1;
    private bool canFlg2;
    /// <summary>
    /// Each child must exist under the listed name, or the chained call throws.
    /// </summary>
    public void Init() {
        dicSpriteRenderer.Add(SpriteIndex.ARROW, transform.FindChild("ArrowSp").gameObject.GetComponent<SpriteRenderer>());
        dicSpriteRenderer.Add(SpriteIndex.CAN_CHANGE_1, transform.FindChild("CanChange1").gameObject.GetComponent<SpriteRenderer>());
        dicSpriteRenderer.Add(SpriteIndex.CANT_CHANGE_1, transform.FindChild("CantChange1").gameObject.GetComponent<SpriteRenderer>());
        dicSpriteRenderer.Add(SpriteIndex.CAN_CHANGE_2, transform.FindChild("CanChange2").gameObject.GetComponent<SpriteRenderer>());
        dicSpriteRenderer.Add(SpriteIndex.CANT_CHANGE_2, transform.FindChild("CantChange2").gameObject.GetComponent<SpriteRenderer>());

        state = State.NONE;
        this.gameObject.SetActive(false);
    }

    /*--------------------------------------------
     * メイン
    --------------------------------------------*/

    /// Update is called once per frame
    void Update() {
        //-------------------
        // 状態遷移
        //-------------------
        if(state == State.OPEN) {
            if (waitTime.checkWaitTime() == true) {
                SetState(State.WAIT);
            }
        }else if(state == State.WAIT) {
        }else if(state == State.CLOSE) {
            if(waitTime.checkWaitTime() == true) {
                SetState(State.NONE);
            }
        }
    }

    // 状態変更
    void SetState(State nextState) {
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    // 状態を終了
    void FinishState(State nextState) {
        // true shows the "can" sprite and false shows the "can't" sprite, for each pair
        // separately.
        if(state == State.OPEN) {
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_1].gameObject.SetActive(canFlg1);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_1].gameObject.SetActive(!canFlg1);
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_2].gameObject.SetActive(canFlg2);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_2].gameObject.SetActive(!canFlg2);
        }else if(state == State.WAIT) {
        }else if(state == State.CLOSE) {
            this.gameObject.SetActive(false);
        }
    }

    // 状態を開始
    void StartState() {
        if(state == State.OPEN) {
            this.gameObject.SetActive(true);
            //初期設定
            dicSpriteRenderer[SpriteIndex.ARROW].gameObject.SetActive(true);
            // Alpha is set to 0 before the fade so the arrow does not flash at full opacity.
            Util.set_alpha(dicSpriteRenderer[SpriteIndex.ARROW], 0.0f);
			
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_1].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_1].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_2].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_2].gameObject.SetActive(false);

            // Fades from 0 to 1; the two time arguments 0.2 and 0.3 add up to the 0.5 s wait
            // below.
            MyTween tween = MyTween.Add(dicSpriteRenderer[SpriteIndex.ARROW].gameObject, 0.2f, 0.3f, MyTween.Loop.ONCE);
            tween.Fade(0.0f, 1.0f);
            waitTime = WaitTimeObject.startTime(0.5f);
        }else if(state == State.WAIT) {
        }else if(state == State.CLOSE) {
            // The indicators vanish at once while the arrow fades.
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_1].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_1].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CAN_CHANGE_2].gameObject.SetActive(false);
            dicSpriteRenderer[SpriteIndex.CANT_CHANGE_2].gameObject.SetActive(false);

            //閉じるアニメ
            MyTween tween = MyTween.Add(dicSpriteRenderer[SpriteIndex.ARROW].gameObject, 0.1f, MyTween.Loop.ONCE);
            // The 0.1 s fade matches the 0.1 s timer, after which NONE hides the object.
            tween.Fade(0.0f);
            waitTime = WaitTimeObject.startTime(0.1f);
        }
    }
    /// <summary>
    /// Only stores the flags; nothing changes on screen until OPEN ends.
    /// </summary>
    public void SetData(bool canFlg1, bool canFlg2) {
        this.canFlg1 = canFlg1; 
        this.canFlg2 = canFlg2;
    }

    /// <summary>
    /// Open and Close do no state check, so they restart or cut short whatever state is current.
    /// </summary>
    public void Open() {
        SetState(State.OPEN);
    }
    public void Close() {
        SetState(State.CLOSE);
    }
}

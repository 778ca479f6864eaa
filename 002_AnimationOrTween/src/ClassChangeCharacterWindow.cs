/*
 * Slides a character panel in from x 800 and fills an experience gauge, with name, level and
 * experience labels. Open enters OPEN: the labels are hidden, the panel moves to its starting
 * position over 0.3 s and the gauge grows from zero width. When the timer ends, Update moves to
 * WAIT, and leaving OPEN shows the labels. Close enters CLOSE, which hides the labels and slides
 * the panel out over 0.1 s, then NONE hides the object. The labels live on the shared UI panel and
 * not under this object, so they are shown and hidden explicitly. Init must run before SetData.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClassChangeCharacterWindow : MonoBehaviour {
    /// <summary>
    /// Off-screen x used as both the slide-in start and the slide-out target.
    /// </summary>
    private const float IN_POS_X = 800;
    /// <summary>
    /// Scale of a full gauge; x is scaled down by the experience value.
    /// </summary>
    private const float GUADE_SCALE = 0.8f;
    private enum State {
        NONE,
        OPEN,
        WAIT,
        CLOSE,
    }
    private enum TextIndex {            //テキスト画像 
        NAME,
        LV,
        EXP,
    }
    private SpriteRenderer charSp;
    private SpriteRenderer expGuageSp;

    private State state = State.NONE;

    private WaitTimeObject waitTime;
    private Vector3 initPos;

    private UnitData selectUnitData;
    /// <summary>
    /// CreateText fills this map; because the labels belong to the UI panel, hiding this object
    /// does not hide them, which is why SetTextActive exists.
    /// </summary>
    private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
    public void Init() {
        charSp = transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>();
        expGuageSp = transform.FindChild("ExpGaudeSp").gameObject.GetComponent<SpriteRenderer>();

        // initPos is captured before CreateText because the labels are placed relative to it.
        initPos = transform.localPosition;
        CreateText();
        SetTextActive(false);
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
        // FinishState sees the old state and StartState sees the new one.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    // 状態を終了
    void FinishState(State nextState) {
        // Leaving OPEN shows the labels once the slide-in has ended; leaving CLOSE hides the
        // panel.
        if(state == State.OPEN) {
            SetTextActive(true);
        }else if(state == State.WAIT) {
        }else if(state == State.CLOSE) {
            SetTextActive(false);
            this.gameObject.SetActive(false);
        }
    }

    // 状態を開始
    void StartState() {
        if(state == State.OPEN) {
            this.gameObject.SetActive(true);
            SetTextActive(false);
            //初期設定
            transform.localPosition = new Vector3(IN_POS_X, initPos.y, initPos.z);
            // The panel is placed at x 800 and moves back to initPos over 0.3 s.
            MyTween tween = MyTween.Add(this.gameObject, 0.3f, MyTween.Loop.ONCE);
            tween.Move(initPos);

            // The gauge starts at zero width in both branches; with no unit data the target stays
            // at zero.
            Vector3 guadeScale = Vector3.one * GUADE_SCALE;
            guadeScale.x = 0.0f;
            if(selectUnitData != null ) {
                expGuageSp.transform.localScale = guadeScale;
                // Example: exp 50 gives 0.8 × 50 / 100 = 0.4 as the target x scale.
                guadeScale.x = GUADE_SCALE * selectUnitData.exp.Value / 100.0f;
            }else {
                expGuageSp.transform.localScale = guadeScale;
            }
            // This Add overload takes an extra 0.15 s argument.
            tween = MyTween.Add(expGuageSp.gameObject, 0.15f, 0.15f, MyTween.Loop.ONCE);
            tween.Scale(guadeScale);
            // The wait equals the 0.3 s slide.
            waitTime = WaitTimeObject.startTime(0.3f);
        }else if(state == State.WAIT) {
        }else if(state == State.CLOSE) {
            // Labels disappear at once, before the panel leaves.
            SetTextActive(false);
            //閉じるアニメ
            Vector3 moveVec = initPos;
            // The panel keeps its y and z and leaves toward x 800.
            moveVec.x = IN_POS_X;

            //ポジション
            MyTween tween = MyTween.Add(this.gameObject, 0.1f, MyTween.Loop.ONCE);
            tween.Move(moveVec);

            waitTime = WaitTimeObject.startTime(0.1f);
        }
    }
    private void CreateText() {
        NGUILabel label;
        // Offsets from initPos are: name at (x-140, y-124), level at (x+130, y-124) and experience
        // at (x+30, y-150). Calling this a second time would throw, because Dictionary.Add rejects
        // duplicate keys.
        Vector3 pos = initPos;
        //テキスト
        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty,
            pos.x - (200 / 2)-40, pos.y - 74-50, 3);
        label.setFontSize(20);
        label.setWidth(200);
        label.setHeight(23);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        dicText.Add(TextIndex.NAME, label);
        
        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty,
            pos.x + (200 / 2) + 30, pos.y - 74 - 50, 4);
        label.setFontSize(20);
        label.setWidth(200);
        label.setHeight(23);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        dicText.Add(TextIndex.LV, label);
        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty,
            pos.x + 30, pos.y - 100 - 50, 2);
        label.setFontSize(20);
        label.setWidth(60);
        label.setHeight(23);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        dicText.Add(TextIndex.EXP, label);
    }

    /// <summary>
    /// Keeps the unit so that the next Open can size the gauge from its experience.
    /// </summary>
    public void SetData(UnitData selectUnitData) {
        this.selectUnitData = selectUnitData;
        //画像
        charSp.sprite = CharaData.getCharaSprite(selectUnitData.charaId);
        //テキスト
        dicText[TextIndex.NAME].setText(selectUnitData.name);
        dicText[TextIndex.LV].setText("Lv " + selectUnitData.level.Value);
        dicText[TextIndex.EXP].setText(selectUnitData.getExpText(0));
    }

    /// <summary>
    /// Takes ready-made strings and leaves selectUnitData unchanged, so the gauge uses whatever
    /// unit was stored earlier, or zero width if none.
    /// </summary>
    public void SetData(int _charaId, string _name, string _level, string _exp)
    {
        //画像
        charSp.sprite = CharaData.getCharaSprite(_charaId);
        //テキスト
        dicText[TextIndex.NAME].setText(_name);
        dicText[TextIndex.LV].setText("" + _level);
        dicText[TextIndex.EXP].setText(_exp);
    }

    public void SetTextActive(bool active) {
        foreach(NGUILabel label in dicText.Values) {
            label.gameObject.SetActive(active);
        }
    }
    /// <summary>
    /// Open and Close do no state check; calling Close during OPEN runs OPEN's exit step, which
    /// shows the labels, and then CLOSE hides them again.
    /// </summary>
    public void Open() {
        SetState(State.OPEN);
    }
    public void Close() {
        SetState(State.CLOSE);
    }
}

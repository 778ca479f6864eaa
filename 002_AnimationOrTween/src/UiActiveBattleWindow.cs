/*
 * Shows a scrollable strip of unit icons in battle. Icons in iconList are for the current turn,
 * then comes a single turn-end icon, then icons in iconListNext are waiting. Init runs once, the
 * first time createIcon or open is called; it finds the child objects and attaches the drag,
 * release and option handlers. Dragging slides iconParent sideways, works out which slot lies
 * under the anchor, enlarges that icon and tells gameManager. setSideOn keeps restarting a short
 * timer, and when it expires Update tweens the strip back inside its limits or onto the selected
 * icon. moveFlag blocks dragging and snapping while such a tween runs, and moveFinish clears it.
 * setIconState removes dead icons, sorts both lists and slides every icon to its slot.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
///   バトル中にアクティブなユニットを表示するウィンドウ.
/// </summary>
public class UiActiveBattleWindow : MonoBehaviour {
    /// <summary>
    /// Sets the vertical placement: Start parks the window at screenHeight/2 + 146, open drops it
    /// from screenHeight/2 + 142 to screenHeight/2 - 71, and close raises it to screenHeight/2 +
    /// 71.
    /// </summary>
    private const float selfHeight = 71f;

    /// <summary>
    /// Gaps between slots: slot 0 to 1 is 113, slot 1 to 2 is 95, and every later gap is iconSpace
    /// (87), so slot 2 sits 208 past slot 0.
    /// </summary>
    private const float iconSpaceFirst = 113f;
    private const float iconSpaceSecond = 95f;
    private const float iconSpace = 87f;
    private const float iconBaseY = 27f;
    /// <summary>
    /// Icons still in state 0 are snapped to this x before sliding into their slot, and the
    /// turn-end icon is reset here by open and delete.
    /// </summary>
    private const float iconStartX = 533f;

    /// <summary>
    /// Set by Init to -width/2 + 320: a 640-wide screen gives 0 and a 1136-wide screen gives -248,
    /// which moves the strip and turn display to the left edge.
    /// </summary>
    private float screenAdjustX;

    private float iconBaseX = -276f;

    /// <summary>
    /// Icon whose end-of-action change is pending; Update calls setIconState once its state returns
    /// to 0.
    /// </summary>
    private UiActiveBattleIcon actionFinishTarget;

    private GameObject iconParent;
    private GameObject dragArea;

    private GameObject backObjectRight;
    private GameObject backObjectLeft;

    private GameObject optionButton;
    private GameObject optionButtonDecision;

    /// <summary>
    /// Whether dragArea is pulled forward to z -3; it changes only when setSideOn is given a
    /// different value.
    /// </summary>
    private bool sideOn;

    /// <summary>
    /// Non-null while the no-input timer from setSideOn is running; Update clears it after acting
    /// on expiry.
    /// </summary>
    private WaitTimeObject waitTime;

    private bool openFlag;

    /// <summary>
    /// Makes Init do its setup only on its first call.
    /// </summary>
    private bool initFlag = true;

    /// <summary>
    ///   現在のアイコンリスト.
    /// </summary>
    public List<UiActiveBattleIcon> iconList;

    /// <summary>
    ///   次のアイコンリスト.
    /// </summary>
    public List<UiActiveBattleIcon> iconListNext;

    /// <summary>
    /// Created with a null unit; setIconState always places it in the slot right after the last
    /// iconList entry.
    /// </summary>
    private UiActiveBattleIcon turnEndIcon;

    /// <summary>
    /// Clamped to 999 because the display has only three digit places.
    /// </summary>
    private int turnNumber;

    /// <summary>
    /// Digit holders for ones, tens and hundreds, each with children named "Figure_" plus a digit.
    /// </summary>
    private GameObject figureObject;
    private Transform figureObject_000;
    private Transform figureObject_010;
    private Transform figureObject_100;
    /// <summary>
    /// Digit sprites currently shown, kept so the next setTurnNumber call can hide them.
    /// </summary>
    private SpriteRenderer beforObject_000;
    private SpriteRenderer beforObject_010;
    private SpriteRenderer beforObject_100;

    /// <summary>
    /// Index of the enlarged icon in iconList, or -1 when the selection is in iconListNext; at most
    /// one of the pair is non-negative after a selection.
    /// </summary>
    private int selectUnitId;
    private int selectUnitIdNext = -1;
    /// <summary>
    /// True while a strip tween is running; OnDrag, OnUp and Update skip their moves until
    /// moveFinish clears it.
    /// </summary>
    private bool moveFlag;

    /// <summary>
    ///   顔を表示するユニット.
    /// </summary>
    private UnitObject drawObject;

    // Use this for initialization
    private void Start() {
        // 位置設定
        Util.set_y(gameObject, GlobalData.Get().screenHeight / 2f + selfHeight * 2f + 4f);
    }

    /// <summary>
    /// Lazy one-time setup. Methods that touch the lists, iconParent, dragArea or turnEndIcon
    /// expect createIcon or open to have run first.
    /// </summary>
    private void Init() {
        if (initFlag) {
            initFlag = false;
            // リスト生成
            iconList = new List<UiActiveBattleIcon>();
            iconListNext = new List<UiActiveBattleIcon>();

            // レイヤー調整
            setLayer(transform);

            // オブジェクトの取得
            iconParent = transform.FindChild("iconParent").gameObject;
            dragArea = transform.FindChild("dragArea").gameObject;
            // Dragging stays off until setActive(true) is called.
            dragArea.SetActive(false);

            var turnObject = transform.FindChild("Turn");
            figureObject = turnObject.FindChild("Figure").gameObject;

            figureObject_000 = figureObject.transform.FindChild("number_000");
            figureObject_010 = figureObject.transform.FindChild("number_010");
            figureObject_100 = figureObject.transform.FindChild("number_100");

            backObjectRight = transform.FindChild("backObjectRight").gameObject;
            backObjectLeft = transform.FindChild("backObjectLeft").gameObject;

            optionButton = backObjectRight.transform.FindChild("AT_1B").gameObject;
            optionButtonDecision = backObjectRight.transform.FindChild("optionButtonDecision").gameObject;

            // イベント登録
            MyEventListener.Get(dragArea).onDrag = OnDrag;
            MyEventListener.Get(dragArea).onUp = OnUp;
            MyEventListener.Get(optionButton).onUp = OnOptionButton;

            // ターンエンドに進むアイコン
            turnEndIcon = UiActiveBattleIcon.CreateObject(iconParent, null, iconStartX, iconBaseY, this);

            // The turn display and left background move to the left screen edge, and the right
            // background is mirrored to the right edge.
            var width = GlobalData.Get().screenWidth;
            screenAdjustX = -width / 2f + 320f;
            Util.set_scale(dragArea, width, dragArea.transform.localScale.y);
            Util.set_x(turnObject.gameObject, screenAdjustX);
            Util.set_x(backObjectRight, -screenAdjustX);
            Util.set_x(backObjectLeft, screenAdjustX);
        }
    }

    // Update is called once per frame
    private void Update() {
        // アイコンに対する操作が無い場合移動・サイズ変更
        if (waitTime != null && waitTime.checkWaitTime()) {
            // setSideOn restarts the timer, so waitTime is nulled next; otherwise Update would act
            // again when the restarted timer expires.
            setSideOn(false);
            waitTime = null;
            if (!moveFlag) {
                // Only one snap is tweened, checked in this order: past the left limit, past the
                // right limit, then centre on the selected current icon, else on the selected
                // waiting icon.
                if (getLeftLimitX() < iconParent.transform.localPosition.x) {
                    moveFlag = true;
                    MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                        .Move(new Vector2(getLeftLimitX(), iconParent.transform.localPosition.y), null)
                        .OnFinish = moveFinish;
                } else if (iconParent.transform.localPosition.x < getRightLimitX()) {
                    moveFlag = true;
                    MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                        .Move(new Vector2(getRightLimitX(), iconParent.transform.localPosition.y), null)
                        .OnFinish = moveFinish;
                } else if (0 <= selectUnitId) {
                    moveFlag = true;
                    MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                        .Move(new Vector2(getDragAreaX(selectUnitId), iconParent.transform.localPosition.y), null)
                        .OnFinish = moveFinish;
                } else if (0 <= selectUnitIdNext) {
                    moveFlag = true;
                    MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                        .Move(new Vector2(getDragAreaNextX(selectUnitIdNext), iconParent.transform.localPosition.y),
                            null).OnFinish = moveFinish;
                }
            }
        }

        // 行動終了中のアイコンの更新
        if (actionFinishTarget != null && actionFinishTarget.getState() == 0) {
            setIconState();
            actionFinishTarget = null;
        }
    }

    // 作成系---------------------
    public UiActiveBattleIcon createIcon(UnitObject _unit, int _activeIconFlag = 0) {
        Init();

        var y = iconBaseY;
        var ub = UiActiveBattleIcon.CreateObject(iconParent, _unit, iconStartX, y, this);
        if (_activeIconFlag == 0) {
            iconListNext.Add(ub);
        }
        return ub;
    }

    /// <summary>
    /// A null icon is ignored; _nowFlag 0 adds it to iconList and any other value adds it to
    /// iconListNext.
    /// </summary>
    public void setIcon(UiActiveBattleIcon _ub, int _nowFlag) {
        if (_ub == null) return;
        if (_nowFlag == 0) iconList.Add(_ub);
        else iconListNext.Add(_ub);
    }

    // 開閉系---------------------
    public void open() {
        Init();
        Util.set_xy(turnEndIcon.gameObject, iconStartX, iconBaseY);
        var height = GlobalData.Get().screenHeight / 2f + selfHeight * 2f;
        Util.set_y(gameObject, height);

        var goalHeight = GlobalData.Get().screenHeight / 2f - selfHeight;
        MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(
            new Vector3(transform.localPosition.x, goalHeight, -10f), null);
        // The tween is registered while the object may still be inactive, and activation follows
        // right after.
        gameObject.SetActive(true);

        openFlag = true;
    }

    public void close() {
        // The window only slides up; it stays active, and openFlag drops at once even though the
        // tween is still running.
        var goalHeight = GlobalData.Get().screenHeight / 2f + selfHeight;
        MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(
            new Vector3(transform.localPosition.x, goalHeight, -10f), null);
        openFlag = false;
    }

    // 状態取得---------------------
    public bool checkOpen() {
        return openFlag;
    }

    // folda操作系---------------------
    private void OnDrag(GameObject _go, Vector2 _delta) {
        // A drag is ignored entirely during a snap tween, so the strip cannot be moved against a
        // running Move.
        if (moveFlag) return;

        var pos = iconParent.transform.localPosition;
        pos.x += _delta.x;
        iconParent.transform.localPosition = pos;
        // Each drag event restarts the timer, so Update's snap waits until dragging has stopped.
        setSideOn(true);

        // ユニットアイコンの選択判定
        var unitId = 0;
        // Maps strip x to a slot using midpoint thresholds. For x = -400: -(-400 - 43 + 208) / 87
        // = 2.70, truncated to 2, plus 2 gives slot 4.
        if (-43f < pos.x) unitId = 0;
        else if (-156f < pos.x) unitId = 1;
        else if (-251f < pos.x) unitId = 2;
        else unitId = (int) (-(pos.x - 43f + iconSpaceFirst + iconSpaceSecond) / iconSpace) + 2;
        // With no current icons nothing is selected, even if waiting icons exist.
        if (0 < iconList.Count) {
            var nowIcon = true;
            // A slot past the current icons is clamped to the last current icon when no waiting
            // icons exist, and is otherwise treated as a waiting icon.
            if (iconList.Count <= unitId) {
                if (iconListNext.Count == 0) unitId = iconList.Count - 1;
                else nowIcon = false;
            }
            if (nowIcon) {
                if (selectUnitId != unitId) {
                    // 前のアイコンを大きさ変更前に戻す
                    if (0 <= selectUnitId && selectUnitId < iconList.Count) iconList[selectUnitId].setScale(selectUnitId);
                    if (0 <= selectUnitIdNext && selectUnitIdNext < iconListNext.Count)
                        iconListNext[selectUnitIdNext].setScale(100);

                    selectUnitId = unitId;
                    selectUnitIdNext = -1;

                    // 新規アイコンの大きさを変更して、判定を行う
                    if (null != iconList && 0 <= selectUnitId && selectUnitId < iconList.Count) {
                        iconList[selectUnitId].setScale(0);
                        // gameManager is notified only when the selected slot changes, not on
                        // every drag event.
                        GlobalData.Get().gameManager.callUiActiveBattleWindow(iconList[selectUnitId].unit);
                    }
                }
            } else {
                // Skips the current icons and the turn-end slot. With 3 current icons, slot 5
                // becomes waiting index 1, and slot 3 (turn-end) gives -1, which is clamped to 0.
                unitId -= iconList.Count + 1;
                if (unitId < 0) unitId = 0;
                else if (iconListNext.Count <= unitId) unitId = iconListNext.Count - 1;
                if (selectUnitIdNext != unitId) {
                    // 前のアイコンを大きさ変更前に戻す
                    if (0 <= selectUnitId && selectUnitId < iconList.Count) iconList[selectUnitId].setScale(selectUnitId);
                    if (0 <= selectUnitIdNext && selectUnitIdNext < iconListNext.Count)
                        iconListNext[selectUnitIdNext].setScale(100);

                    selectUnitId = -1;
                    selectUnitIdNext = unitId;

                    // 新規アイコンの大きさを変更して、判定を行う
                    if (null != iconListNext && 0 <= selectUnitIdNext && selectUnitIdNext < iconListNext.Count) {
                        iconListNext[selectUnitIdNext].setScale(0);
                        GlobalData.Get().gameManager.callUiActiveBattleWindow(iconListNext[selectUnitIdNext].unit);
                    }
                }
            }
        }
    }

    /// <summary>
    /// On release only the out-of-bounds snap is done; centring on the selection is left to the
    /// timer in Update.
    /// </summary>
    private void OnUp(GameObject _go) {
        if (!moveFlag) {
            if (getLeftLimitX() < iconParent.transform.localPosition.x) {
                moveFlag = true;
                MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                    .Move(new Vector2(getLeftLimitX(), iconParent.transform.localPosition.y), null).OnFinish =
                    moveFinish;
            }
            // Separate from the left check, but both cannot hold, because getLeftLimitX is 0 and
            // getRightLimitX is never above 0.
            if (iconParent.transform.localPosition.x < getRightLimitX()) {
                moveFlag = true;
                MyTween.Add(iconParent, 0.3f, 0f, MyTween.Loop.ONCE)
                    .Move(new Vector2(getRightLimitX(), iconParent.transform.localPosition.y), null).OnFinish =
                    moveFinish;
            }
        }
    }

    // fold--------------
    private void OnOptionButton(GameObject _go) {
        // The sound and highlight happen only when gameManager accepts the option press.
        if (GlobalData.Get().gameManager.onButtonOption()) {
            // SE再生
            if (GlobalData.Get().soundManager != null) {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0f, 0f, 1f, 0f, 0);
            }

            // Turning the object off first makes SetActive(true) activate it anew even if it was
            // already showing.
            if (optionButtonDecision.activeSelf) optionButtonDecision.SetActive(false);
            optionButtonDecision.SetActive(true);
        }
    }

    // 画像の表示レイヤーを設定
    private void setLayer(Transform _t) {
        // Walks all descendants depth-first (not the root itself) and puts every SpriteRenderer on
        // the "MAP_INFO" sorting layer.
        for (var i = 0; i < _t.childCount; i++) {
            var obj = _t.GetChild(i);
            setLayer(obj);

            var sp = (SpriteRenderer) obj.GetComponent("SpriteRenderer");
            if (sp != null) sp.sortingLayerName = "MAP_INFO";
        }
    }

    // ターン開始------------
    public void turnStart() {
        // 新しいアイコンの状態変更
        for (var i = iconListNext.Count - 1; 0 <= i; i--) {
            iconList.Add(iconListNext[i]);
            iconListNext.Remove(iconListNext[i]);
        }
    }

    // ユニットが行動終了した場合----------
    public void unitActionFinish(UiActiveBattleIcon _target) {
        // The finished icon moves to the waiting list with state 7; Update calls setIconState once
        // the icon reports state 0 again.
        iconList.Remove(_target);
        iconListNext.Add(_target);
        _target.setState(7);
        actionFinishTarget = _target;
    }

    // アイコンの状態更新----------
    public void setIconState() {
        // 削除
        for (var i = iconList.Count - 1; 0 <= i; i--) {
            if (iconList[i].checkDead()) {
                var ua = iconList[i];
                iconList.Remove(ua);
                Destroy(ua.gameObject);
            }
        }
        for (var i = iconListNext.Count - 1; 0 <= i; i--) {
            if (iconListNext[i].checkDead()) {
                var ua = iconListNext[i];
                iconListNext.Remove(ua);
                Destroy(ua.gameObject);
            }
        }

        // ソート
        iconList.Sort((a, b) => { return a.unit.orderIndex - b.unit.orderIndex; });
        var sortUnitList = new MySortUnitList();
        iconListNext.Sort(sortUnitList.behaviorOrder);

        // num is the running slot index across all three groups. effectFlag staggers newly placed
        // current icons, whose delays are 0.2, 0.3, 0.4 and so on; icons already placed move in
        // 0.4 s after 0.2 s.
        var num = 0;
        var effectFlag = 0;
        for (var i = 0; i < iconList.Count; i++) {
            if (iconList[i].getState() == 0) {
                iconList[i].setX(iconStartX);
                iconList[i].setState(1);
                iconList[i].setMove(getIconX(num), 0.3f, 0.2f + effectFlag * 0.1f, num);
                effectFlag++;
            } else iconList[i].setMove(getIconX(num), 0.4f, 0.2f, num);
            num++;
        }
        // ターン終了アイコン
        if (turnEndIcon.getState() == 0) {
            turnEndIcon.setX(iconStartX);
            turnEndIcon.setState(1);
            turnEndIcon.setMove(getIconX(num), 0.3f, 0.2f + effectFlag * 0.1f, num);
        } else turnEndIcon.setMove(getIconX(num), 0.4f, 0.2f, num);
        num++;
        for (var i = 0; i < iconListNext.Count; i++) {
            if (iconListNext[i].getState() == 0) {
                iconListNext[i].setX(iconStartX);
                iconListNext[i].setState(1);
                iconListNext[i].setMove(getIconX(num), 0.4f, 0.2f, num);
            } else iconListNext[i].setMove(getIconX(num), 0.4f, 0.2f, num);
            num++;
        }
    }

    // アイコンを並べる位置の取得
    private float getIconX(int _id) {
        // Slot x from the left edge, for example slot 4: screenAdjustX - 276 + 113 + 95 + 87 * 2 =
        // screenAdjustX + 106.
        if (_id == 0) return screenAdjustX + iconBaseX;
        if (_id == 1) return screenAdjustX + iconBaseX + iconSpaceFirst;
        return screenAdjustX + iconBaseX + iconSpaceFirst + iconSpaceSecond + iconSpace * (_id - 2);
    }

    // リセット時の処理
    public void delete() {
        // Destroys every icon in both lists and empties them; the turn-end icon is kept and moved
        // back to its start point, and the selection indexes are left as they are.
        for (var i = 0; i < iconList.Count; i++) {
            if (null != iconList[i]) {
                Destroy(iconList[i].gameObject);
                iconList[i] = null;
            }
        }
        for (var i = 0; i < iconListNext.Count; i++) {
            if (null != iconListNext[i]) {
                Destroy(iconListNext[i].gameObject);
                iconListNext[i] = null;
            }
        }
        iconList.Clear();
        iconListNext.Clear();
        actionFinishTarget = null;
        Util.set_xy(turnEndIcon.gameObject, iconStartX, iconBaseY);
    }

    // 移動操作終了までのタイマーリセット、移動後にサイドボタンを閉じる
    public void setSideOn(bool _active) {
        // Every call restarts the 0.5 s timer, even when _active is unchanged.
        if (waitTime == null) {
            waitTime = WaitTimeObject.startTime(0.5f);
        } else waitTime.reset();
        if (sideOn == _active) return;
        sideOn = _active;

        if (sideOn) Util.set_z(dragArea, -3f);
        else Util.set_z(dragArea, 0f);
    }

    // アイコンの表示位置初期化
    public void initIconPos() {
        // Does not set moveFlag, so a drag can start during this tween.
        MyTween.Add(iconParent, 0.4f, 0f, MyTween.Loop.ONCE).Move(Vector3.zero, null);
    }

    // ドラッグを行える限界位置取得
    private float getLeftLimitX() {
        // Strip x above 0 counts as too far right.
        return 0f;
    }

    // ドラッグを行える限界位置取得
    private float getRightLimitX() {
        // Furthest-left offset that keeps the last icon in view. With 5 current and 2 waiting
        // icons, num = 2 + 3 = 5, giving -(208 + 435) = -643; few icons give a positive value,
        // which is clamped to 0.
        var num = iconList.Count - 3;
        if (0 < iconListNext.Count) num += iconListNext.Count + 1;
        float _return = -(208 + iconSpace * num);
        if (0 < _return) _return = 0f;
        return _return;
    }

    /// <summary>
    /// Strip offset that puts current icon _id at slot 0's position, the reverse of the spacing in
    /// getIconX: id 1 gives -113 and id 2 gives -208.
    /// </summary>
    private float getDragAreaX(int _id) {
        float _return = 0f;
        if (_id == 0) _return = 0f;
        else if (_id == 1) _return = -iconSpaceFirst;
        else _return = -(208 + iconSpace * (_id - 2));
        return _return;
    }

    private float getDragAreaNextX(int _id) {
        // Waiting icon _id sits at slot iconList.Count + 1 + _id, so with 3 current icons index 0
        // is slot 4 and gets -(208 + 87 * 2) = -382.
        float _return = -(208 + iconSpace * (_id - 1 + iconList.Count));
        return _return;
    }

    /// <summary>
    /// Only the drag area is toggled; the rest of the window stays as it is.
    /// </summary>
    public void setActive(bool _active) {
        dragArea.SetActive(_active);
    }

    // ターン数表示の変更
    public void setTurnNumber(int _turnNumber) {
        // The previous digits are hidden first, so a negative argument leaves no digits shown.
        turnNumber = _turnNumber;
        if (999 < turnNumber) turnNumber = 999;

        // 前の画像を削除する
        if (beforObject_000 != null) {
            beforObject_000.gameObject.SetActive(false);
            beforObject_000 = null;
        }
        if (beforObject_010 != null) {
            beforObject_010.gameObject.SetActive(false);
            beforObject_010 = null;
        }
        if (beforObject_100 != null) {
            beforObject_100.gameObject.SetActive(false);
            beforObject_100 = null;
        }

        if (_turnNumber < 0) return;

        // Digits come from children named "Figure_" plus the digit: 47 shows 7 under the ones
        // holder and 4 under the tens holder, and 123 shows 3, 2 and 1.
        if (turnNumber < 10) {
            beforObject_000 =
                (SpriteRenderer) ((Component) figureObject_000.FindChild("Figure_" + turnNumber)).GetComponent(
                    "SpriteRenderer");
            // One digit sits nearly centred at full width; two digits are narrowed to 0.7 and
            // three to 0.5 and spread apart.
            Util.set_x(figureObject_000.gameObject, -1f);
            Util.set_scale(figureObject_000.gameObject, 1f, 1f);
        } else if (turnNumber < 100) {
            beforObject_000 =
                (SpriteRenderer) ((Component) figureObject_000.FindChild("Figure_" + turnNumber % 10)).GetComponent(
                    "SpriteRenderer");
            beforObject_010 =
                (SpriteRenderer) ((Component) figureObject_010.FindChild("Figure_" + turnNumber / 10)).GetComponent(
                    "SpriteRenderer");
            Util.set_x(figureObject_000.gameObject, 14f);
            Util.set_scale(figureObject_000.gameObject, 0.7f, 1f);
            Util.set_x(beforObject_010.gameObject, -16f);
            Util.set_scale(beforObject_010.gameObject, 0.7f, 1f);
        } else {
            beforObject_000 =
                (SpriteRenderer)
                    figureObject_000.transform.FindChild("Figure_" + turnNumber % 10).GetComponent(
                        "SpriteRenderer");
            beforObject_010 =
                (SpriteRenderer)
                    figureObject_010.transform.FindChild("Figure_" + turnNumber / 10 % 10).GetComponent(
                        "SpriteRenderer");
            beforObject_100 =
                (SpriteRenderer)
                    figureObject_100.transform.FindChild("Figure_" + turnNumber / 100 % 10).GetComponent(
                        "SpriteRenderer");
            Util.set_x(figureObject_000.gameObject, 22f);
            Util.set_scale(figureObject_000.gameObject, 0.5f, 1f);
            Util.set_x(beforObject_010.gameObject, -1f);
            Util.set_scale(beforObject_010.gameObject, 0.5f, 1f);
            Util.set_x(beforObject_100.gameObject, -24f);
            Util.set_scale(beforObject_100.gameObject, 0.5f, 1f);
        }

        if (beforObject_000 != null) beforObject_000.gameObject.SetActive(true);
        if (beforObject_010 != null) beforObject_010.gameObject.SetActive(true);
        if (beforObject_100 != null) beforObject_100.gameObject.SetActive(true);

        // 演出
        if (beforObject_000 != null) {
            beforObject_000.gameObject.SetActive(true);
            Util.set_alpha(beforObject_000, 0f);
            MyTween.Add(beforObject_000.gameObject, 0.4f, 0.5f, MyTween.Loop.ONCE).Fade(0f, 1f, null);
        }
        if (beforObject_010 != null) {
            beforObject_010.gameObject.SetActive(true);
            Util.set_alpha(beforObject_010, 0f);
            MyTween.Add(beforObject_010.gameObject, 0.4f, 0.5f, MyTween.Loop.ONCE).Fade(0f, 1f, null);
        }
        if (beforObject_100 != null) {
            beforObject_100.gameObject.SetActive(true);
            Util.set_alpha(beforObject_100, 0f);
            MyTween.Add(beforObject_100.gameObject, 0.4f, 0.5f, MyTween.Loop.ONCE).Fade(0f, 1f, null);
        }

        // Together with the fade, the number shrinks from scale 5 to 0.5 over 0.5 s after the same
        // delay.
        Util.set_scale(figureObject, 5f, 5f);
        MyTween.Add(figureObject, 0.5f, 0.5f, MyTween.Loop.ONCE).Scale(new Vector3(0.5f, 0.5f), null);
    }

    // ターン終了アイコンを行動終了状態にする
    public void turnEnd() {
        // Uses state 7, the same state unitActionFinish gives a finished unit icon.
        turnEndIcon.setState(7);
    }

    // ユニットアクションウィンドウを戻したときのアイコンの位置
    public void backActiveIconPosition() {
        // Resets every icon to its unselected size, then scrolls back to the first current icon
        // and selects it. The tween lasts 0.2 s plus 0.1 s per icon crossed, so coming back from
        // current index 3 takes 0.5 s.
        for (var i = 0; i < iconList.Count; i++) iconList[i].setScale(i);
        for (var i = 0; i < iconListNext.Count; i++) iconListNext[i].setScale(100);

        moveFlag = true;
        MyTween.Add(iconParent, 0.2f + 0.1f * getBackDistance(0, -1), 0f, MyTween.Loop.ONCE)
            .Move(new Vector2(getDragAreaX(0), iconParent.transform.localPosition.y), null).OnFinish = moveFinish;
        selectUnitId = 0;
        selectUnitIdNext = -1;
    }

    // 指定ユニットのアイコンの位置へ移動
    public void setActiveIconPosition(UnitObject _targetUnit) {
        // 現在のアイコン確認
        for (var i = 0; i < iconList.Count; i++) {
            // Units are matched by reference; the first match in the current list wins, and the
            // waiting list is searched only if the current list has none.
            if (iconList[i].unit == _targetUnit) {
                moveFlag = true;
                MyTween.Add(iconParent, 0.2f + 0.1f * getBackDistance(i, -1), 0f, MyTween.Loop.ONCE).Move(
                    new Vector2(getDragAreaX(i), iconParent.transform.localPosition.y), null).OnFinish = moveFinish;
                // 前のアイコンを大きさ変更前に戻す
                if (0 <= selectUnitId && selectUnitId < iconList.Count) iconList[selectUnitId].setScale(selectUnitId);
                if (0 <= selectUnitIdNext && selectUnitIdNext < iconListNext.Count)
                    iconListNext[selectUnitIdNext].setScale(100);

                selectUnitId = i;
                selectUnitIdNext = -1;
                iconList[selectUnitId].setScale(0);
                return;
            }
        }
        // 待機アイコン確認
        for (var i = 0; i < iconListNext.Count; i++) {
            if (iconListNext[i].unit == _targetUnit) {
                moveFlag = true;
                MyTween.Add(iconParent, 0.2f + 0.1f * getBackDistance(-1, i), 0f, MyTween.Loop.ONCE).Move(
                    new Vector2(getDragAreaNextX(i), iconParent.transform.localPosition.y), null).OnFinish = moveFinish;

                // 前のアイコンを大きさ変更前に戻す
                if (0 <= selectUnitId && selectUnitId < iconList.Count) iconList[selectUnitId].setScale(selectUnitId);
                if (0 <= selectUnitIdNext && selectUnitIdNext < iconListNext.Count)
                    iconListNext[selectUnitIdNext].setScale(100);

                selectUnitId = -1;
                selectUnitIdNext = i;
                iconListNext[selectUnitIdNext].setScale(0);
                return;
            }
        }
    }

    /// <summary>
    /// Counts the icons between the old selection and the new one, used to scale tween time. A move
    /// across lists ignores the turn-end slot: with 4 current icons, waiting index 1 to current
    /// index 2 gives 4 - 2 + 1 = 3.
    /// </summary>
    private int getBackDistance(int _selectId, int _selectIdNext) {
        var _return = 0;
        if (0 <= _selectId) {
            if (0 <= selectUnitId) _return = Mathf.Abs(_selectId - selectUnitId);
            else _return = iconList.Count - _selectId + selectUnitIdNext;
        } else {
            if (0 <= selectUnitId) _return = iconList.Count - selectUnitId + selectUnitIdNext;
            else _return = Mathf.Abs(_selectIdNext - selectUnitIdNext);
        }
        return _return;
    }

    // ターン終了のアイコンをターン終了ボタンでクリックしたと同じ状態にします
    public void turnEndIconDecision() {
        turnEndIcon.decision();
    }

    // 移動操作が可能になる
    private void moveFinish() {
        // Set as OnFinish on each strip tween started with moveFlag, so dragging and snapping
        // resume only after that tween ends.
        moveFlag = false;
    }
}

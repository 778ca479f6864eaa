/*
 * Shows a modal window that scales open, lists this run's ranking stats next to the best record,
 * and scales shut on a tap. CreateObject instantiates the prefab under a given parent and calls
 * Init. Init sizes the full-screen tap colliders, fades in the shared fade object, stretches the
 * frame and starts the open tween. The state then runs OPEN, WAIT, CLOSE, NON: the end of the open
 * tween builds the labels, and a tap or close() during WAIT starts the shrink tween. When the
 * shrink tween ends, onFinish fires, the fade object fades out and the window is destroyed.
 * Callers fill the public ranking fields before the open tween ends and can poll checkFinish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UI　ランキングデータウィンドウ
/// </summary>
public class UiRankingDataWindow : MonoBehaviour {
    /// <summary>
    /// Frame height the prefab is laid out for. Init compares its own height against this to decide
    /// how far to move the gears.
    /// </summary>
    private const int DEFAULT_WINDOW_HEIGHT = 180; // ウィンドウのデフォルトの高さ

    /// <summary>
    /// Lifecycle states. setState runs the entry work for each one, in the order OPEN, WAIT, CLOSE,
    /// then NON, which destroys the window.
    /// </summary>
    private const int STATE_NON             =  0;
    private const int STATE_OPEN            =  1;
    private const int STATE_WAIT            =  2;
    private const int STATE_CLOSE           =  3;

    public const  int fontHeight            = 26;
    
    /// <summary>
    /// Starts at NON, but CreateObject calls Init, which moves it to OPEN before the caller gets
    /// the script.
    /// </summary>
    private int                         state = STATE_NON;    // 状態

    private UISprite                    windowObject;         // ウィンドウオブジェクト
    private BoxCollider2D               boxCollider;          // 箱状のコリジョン
    private BoxCollider                 boxColliderNGUI;      // 箱状のコリジョン
    private FadeObject                  fade;                 // フェードオブジェクト

    /// <summary>
    /// Built by createText when WAIT is entered. On entering CLOSE the labels are destroyed and the
    /// list is set back to null.
    /// </summary>
    private List<NGUILabel>             textList = null;
    /// <summary>
    /// Invoked once the window reaches NON, just before the fade-out and Destroy. It is cleared
    /// after the call so it cannot fire twice.
    /// </summary>
    public  System.Action               onFinish;             // 終了時に呼ばれる
    /// <summary>
    /// Invoked as closing begins, before the labels are removed and the shrink tween starts. It is
    /// cleared after the call.
    /// </summary>
    public  System.Action               onClose;              // 終了時に呼ばれる

    /// <summary>
    /// When true, Init fades the shared fade object in and reaching NON fades it out.
    /// </summary>
    private bool fadeFlag = true;

    private GameObject                  gearTop = null;
    private GameObject                  gearBottom = null;

    /// <summary>
    /// While true, OnUp ignores taps. setTouchGuardTime sets it, and Update clears it once waitTime
    /// reports that the time is up.
    /// </summary>
    private bool                        touchGuardFlag = false;
    private WaitTimeObject                 waitTime;

    /// <summary>
    /// Picks the layout in createText. 1 lists stage, turn, kill and damage stats; 2 lists an item
    /// count with its icon; any other value creates no labels.
    /// </summary>
    public int rankingType = -1; // 開催されたランキングタイプ
    /// <summary>
    /// A negative id means no item. createText then leaves both count labels blank and creates no
    /// icons.
    /// </summary>
    public int rankingPointItemId = -1; // ランキングに記録されたアイテムのID

    // 今回のランキング記録
    public int rankingClearStageCounter = 0;
    public int rankingAllTurn = 0;
    public int rankingEnemyKillCounter = 0;
    public int rankingDamageScore = 0;
    /// <summary>
    /// Item count shown by layout 2. recordPoint holds the matching best record.
    /// </summary>
    public int rankingPoint = 0;

    // 最高記録
    public int recordRanking = 0;
    public int recordClearStageCounter = 0;
    public int recordAllTurn = 0;
    public int recordEnemyKillCounter = 0;
    public int recordDamageScore = 0;
    public int recordPoint = 0;

    /// <summary>
    /// Icons created by layout 2, one beside the current count and one beside the best record. They
    /// are parented to this window and are not kept in textList.
    /// </summary>
    private NGUIItemIconObject itemIconObject_1;
    private NGUIItemIconObject itemIconObject_2;

	/// <summary>
    /// 起動時初期化.
    /// </summary>
    private void Start() {
    }

    
    // 初期化
    private void Init() {
        // Fixed frame height. Against DEFAULT_WINDOW_HEIGHT 180 the extra is 260, so gearTop gets
        // +130 and gearBottom gets -130.
        int windowHeight = 440;

        fadeFlag = true;
        // 背景
        windowObject = this.transform.FindChild("windowObject").gameObject.GetComponent<UISprite>();

        boxCollider    = (BoxCollider2D)this.transform.FindChild("collider").GetComponent("BoxCollider2D");
        // Divides the screen size by the local scale of the transform three levels up, to offset
        // that scaling. For example, a 640-wide screen under a 0.5 scale gives a width of 1280.
        boxCollider.size = new Vector2(GlobalData.Get().screenWidth/this.transform.parent.parent.parent.localScale.x, GlobalData.Get().screenHeight/this.transform.parent.parent.parent.localScale.y);
        boxColliderNGUI = (BoxCollider)this.transform.FindChild("colliderNGUI").GetComponent("BoxCollider");
        // The NGUI collider takes the raw screen size, with no division.
        boxColliderNGUI.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);

        // Only the 2D collider's object gets the tap handler.
        MyEventListener.Get(boxCollider.gameObject).onUp = OnUp;

        // フェードオブジェクトがあれば、フェードインする
        if (fadeFlag) {
            // Kept in a field so setState can fade it out later and setY can move it.
            fade = GlobalData.Get().fade;
            if (fade != null) {
                fade.fadeIn();
            }
        }

        gearTop = transform.FindChild ("GearTop").gameObject;
        gearBottom = transform.FindChild ("GearBottom").gameObject;

        // The frame only ever grows here: a height below 180 leaves the prefab's frame and gear
        // positions unchanged. Each gear moves by half of the extra height.
        if (windowHeight>=DEFAULT_WINDOW_HEIGHT) {
            windowObject.height = windowHeight;
            int addHeight =  (int)(windowHeight-DEFAULT_WINDOW_HEIGHT);
            Util.move_y (gearTop, addHeight / 2);
            Util.move_y (gearBottom, (int)-(addHeight / 2));
        }

        // Taps are allowed at first. A caller can block them for a while with setTouchGuardTime.
        touchGuardFlag = false;

        //ウィンドウを開く処理にする
        Util.set_scale (this.gameObject, 0.0f, 0.0f);
        // The scale was just set to zero, so the OPEN tween grows the window from nothing.
        setState(STATE_OPEN);
    }

    

    // 更新
    private void Update() {
        
        // TouchGuard時間を超えていたら、タッチできるようにする
        if (touchGuardFlag) {
            // waitTime is assigned only in setTouchGuardTime, which also sets the flag, so it has
            // always been assigned by the time this line runs.
            if (waitTime.checkWaitTime ()) {
                touchGuardFlag = false;
            }
        }

    }

    // 状態の変更
    private void setState(int _state) {
        // Entry actions run right after the assignment, and entering the same state again repeats
        // them.
        state = _state;
        
        if (state == STATE_NON) {
            // Finish時に指定があったら、呼ぶ
            if (onFinish!=null) {
                onFinish();
                onFinish = null;
            }
            if (fadeFlag) {
                if (fade != null) {
                    fade.fadeOut();
                }
            }
            // Unity defers Destroy to the end of the frame, so code after setState in the same
            // frame still runs.
            GameObject.Destroy( this.gameObject );
        } else if( state == STATE_OPEN ) {
            // Tween length is 0.3 divided by gameSpeed, for example 0.15 at speed 2, toward unit
            // scale. Its OnFinish calls openFinish, which enters WAIT.
            MyTween.Add( this.gameObject, 0.3f / GlobalData.Get ().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale( new Vector3(1.0f, 1.0f, 1.0f), null).OnFinish = openFinish; 
        } else if( state == STATE_WAIT ) {
            // Labels are built only once the window is fully open, using the ranking fields as
            // they stand at that moment.
            createText ();
        } else if( state == STATE_CLOSE ) {
            
            if (onClose!=null) {
                onClose();
                onClose = null;
            }
            
            // Labels are destroyed before the shrink tween starts, so the window shrinks without
            // its text.
            if (textList!=null) {
                for (int i=0; i<textList.Count; i++) {
                    GameObject.Destroy (textList [i].gameObject);
                }
                textList.Clear ();
                textList = null;
            }

            // Shrinks to zero over the same scaled time. closeFinish then enters NON, which
            // destroys the window.
            MyTween.Add( this.gameObject, 0.3f / GlobalData.Get ().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale( new Vector3(0.0f, 0.0f), null).OnFinish = closeFinish; 
          
        }
    }
    
    
    /**
     * オブジェクトを生成
     */
    public static UiRankingDataWindow CreateObject( GameObject _parent ) {

        // リソースのロード
        GameObject parent = (GameObject)GameObject.Instantiate ( 
                Resources.Load ("Prefabs/MapUI/UiRankingDataWindow"),
                new Vector3 (0.0f, 0.0f, -1.0f),  
                _parent.transform.localRotation
         );
        
        // Instantiate places the copy in world space, and setting transform.parent keeps the world
        // pose by changing the local values. Saving the local values here and writing them back
        // afterward keeps the prefab's own local pose under the new parent.
        Vector3 tmpPos   = parent.transform.localPosition;
        Quaternion tmpQua= parent.transform.localRotation;
        Vector3 tmpScale = parent.transform.localScale;

        // 指定したオブジェクトの配下にする
        parent.transform.parent = _parent.transform;
        
        // 今までのスケールがおかしくなるので、戻す
        parent.transform.localPosition = tmpPos;
        parent.transform.localRotation = tmpQua;
        parent.transform.localScale    = tmpScale;
        
        UiRankingDataWindow script = (UiRankingDataWindow)parent.GetComponent("UiRankingDataWindow");
        // Init runs before the caller gets the script, so the open tween has already started when
        // CreateObject returns.
        script.Init();
        
        return script;
    }
    
    // オープンした後呼ばれる処理
    public bool checkFinish() {
        // True only after the close tween has finished and the window has begun to destroy itself.
        if (state == STATE_NON) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Tap handler for the full-screen collider. A tap anywhere closes the window, but only in
    /// WAIT, so taps during the open or close tween do nothing.
    /// </summary>
    void OnUp(GameObject _go) {

        // タッチできない状態であれば、反応しない。
        if (touchGuardFlag) {
            return;
        }

        // クローズ処理を呼ぶ
        if (state == STATE_WAIT) {
            if (GlobalData.Get ().soundManager != null) {
                GlobalData.Get ().soundManager.playSe (SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
            }
            setState(STATE_CLOSE);
        }
    }

    // 開く終了
    private void openFinish() {
        setState(STATE_WAIT);        
    }
    
    // 表示後終了
    private void closeFinish() {
        setState(STATE_NON);        
    }
    
    // 表示後終了
    public void close() {
        // Follows the same WAIT-only rule as a tap but does not check the touch guard.
        if (state == STATE_WAIT) {
            setState (STATE_CLOSE);  
        }
    }

    // Y座標の設定
    public void setY( float _y ) {
        Util.set_y( this.gameObject, _y );
        if( fade != null ) {
            // The fade object gets the negated value. For example, setY(100) puts the fade object
            // at -100.
            Util.set_y( fade.gameObject, -_y );
        }
    }

    /// <summary>
    /// タップ処理を無効にする
    /// </summary>
    public void DisableOnTap(){
        // With both colliders off, taps no longer reach the window, but close() still works.
        this.boxCollider.enabled = false;
        this.boxColliderNGUI.enabled = false;
    }

    // ウィンドウ自身の高さ（GUI）の取得
    public int GetWindowHeight() {
        return windowObject.height;
    }


    // TouchGuard時間を設定する
    public void setTouchGuardTime(float _time) {
        // The guard starts now and Update lifts it once the given time has passed.
        touchGuardFlag = true;
        waitTime = WaitTimeObject.startTime(_time);
    }

    // テキスト文字列の生成
    void createText() {

        // A fresh list is made each time WAIT is entered, and every label is parented to this
        // window.
        textList = new List<NGUILabel>();

        // Rows are 32 apart, starting at 200: the header at 200, then stats at 168, 136, 104 and
        // 72.
        if (rankingType == 1) {

            // 今回の記録
            float startPosY = 200.0f;
            float offsetPosY = -32.0f;
            int index = 0;

            // 今回の記録
            NGUILabel label = NGUILabel.CreateObject (this.gameObject, "今回の記録", 0.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_CENTER);
            label.setDepth (120);
            label.setFontSize (28);
            label.setFontColor (1);
            textList.Add (label);
            index++;

            // クリアステージ数
            label = NGUILabel.CreateObject( this.gameObject, "■ クリアステージ数 " + rankingClearStageCounter, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 経過ターン数
            label = NGUILabel.CreateObject( this.gameObject,  "■ 経過ターン数 " + rankingAllTurn, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 倒した敵の数
            label = NGUILabel.CreateObject( this.gameObject,  "■ 倒した敵 " + rankingEnemyKillCounter + "体", -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 最大ダメージ
            label = NGUILabel.CreateObject( this.gameObject, "■ ダメージスコア " + rankingDamageScore, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            // Skips a row so the best-record block starts after a gap. Its header is at index 6,
            // so y = 200 - 32*6 = 8, and its last stat is at -120.
            index+=2;

            // 過去最高記録
            label = NGUILabel.CreateObject( this.gameObject, "", 0.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_CENTER );
            label.setDepth(120);
            label.setFontSize(28);
            label.setFontColor(1);
            // A rank of 0 is shown as a dash rather than a number.
            if (recordRanking == 0) {
                label.setText ("過去最高 （ - 位）");
            }else{
                label.setText("過去最高 （ " + recordRanking + " 位）");
            }
            textList.Add( label );
            index++;

            // クリアステージ数
            label = NGUILabel.CreateObject( this.gameObject, "■ クリアステージ数 " + recordClearStageCounter, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 経過ターン数
            label = NGUILabel.CreateObject( this.gameObject, "■ 経過ターン数 " + recordAllTurn, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 倒した敵の数
            label = NGUILabel.CreateObject( this.gameObject, "■ 倒した敵 " + recordEnemyKillCounter + "体", -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

            // 最大ダメージ
            label = NGUILabel.CreateObject( this.gameObject, "■ ダメージスコア " + recordDamageScore, -170.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            index++;

        } else if (rankingType == 2) {

            // 今回の記録
            float startPosY = 120.0f;
            float offsetPosY = -50.0f;
            int index = 0;

            // Stays null when no item is recorded, which leaves both count labels empty.
            string pointItemName = null;

            if (0 <= rankingPointItemId) {
                pointItemName = ItemMasterData.Get (rankingPointItemId).name;
            }

            // 今回の記録
            NGUILabel label = NGUILabel.CreateObject (this.gameObject, "今回の記録", 0.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_CENTER);
            label.setDepth (120);
            label.setFontSize (28);
            label.setFontColor (1);
            textList.Add (label);
            index++;

            // Count label on row 1, at x -80 and y 70. The icon sits to its left at x -120, 10
            // lower at y 60.
            label = NGUILabel.CreateObject( this.gameObject, "", -80.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            if(pointItemName!=null)
                label.setText (pointItemName + " × " + rankingPoint+"個");
            
            // アイテムアイコン
            if (0 <= rankingPointItemId) {
                this.itemIconObject_1 = NGUIItemIconObject.CreateObject (this.gameObject, -120.0f, startPosY + offsetPosY * index - 10.0f, NGUILabel.ANCHOR_UP_CENTER, rankingPointItemId);
                // The icon is scaled down to 0.2.
                Util.set_scale (this.itemIconObject_1.gameObject, 0.2f, 0.2f);
            }
            // Skips a row, so the best-record header is at index 3, which is y = 120 - 150 = -30.
            // Its count row is at -80, with the icon at -90.
            index+=2;

            // 過去最高記録
            label = NGUILabel.CreateObject( this.gameObject, "", 0.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_CENTER );
            label.setDepth(120);
            label.setFontSize(28);
            label.setFontColor(1);
            if (recordRanking == 0) {
                label.setText ("過去最高 （ - 位）");
            }else{
                label.setText("過去最高 （ " + recordRanking + " 位）");
            }
            textList.Add( label );
            index++;

            label = NGUILabel.CreateObject( this.gameObject, "", -80.0f, startPosY + offsetPosY * index, NGUILabel.ANCHOR_UP_LEFT );
            label.setDepth(120);
            label.setFontSize(24);
            label.setFontColor(1);
            textList.Add( label );
            if(pointItemName!=null)
                label.setText (pointItemName + " × " + recordPoint+"個");

            // アイテムアイコン
            if (0 <= rankingPointItemId) {
                this.itemIconObject_2 = NGUIItemIconObject.CreateObject (this.gameObject, -120.0f, startPosY + offsetPosY * index - 10.0f, NGUILabel.ANCHOR_UP_CENTER, rankingPointItemId);
                Util.set_scale (this.itemIconObject_2.gameObject, 0.2f, 0.2f);
            }
            index++;

        }
    }
}

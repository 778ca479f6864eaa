/*
 * Slides a panel that lists unlocked and newly unlocked monster classes in from the right and back
 * out again. Init must run first: it caches the child objects, builds the labels once from the
 * unlock master data, parks the panel off screen and hides it. Open acts only from NONE and Close
 * only from WAIT, and Update moves on from OPEN and CLOSE after a 0.3 second timer, so calls made
 * during a slide are ignored. The back button is clickable only in WAIT, and leaving CLOSE fires
 * onFinish once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MonsterLiveInfoWindow : MonoBehaviour {

    private static readonly Vector3 OUT_POS = Vector3.right * 700;
    private static readonly Vector3 IN_POS  = Vector3.zero;

    private enum State {
        NONE   = 0,
        OPEN   = 1,
        WAIT   = 2,
        CLOSE  = 3,
    }

    private enum TextIndex {
        TITLE,
        MESSAGE,
        INFO,
    }

    private UISprite windowSp;
    private GameObject labels;

    private UI2DSprite buttonBack;

    /// <summary>
    /// SetDeta clears this before filling it, so rebuilding the labels does not add a duplicate
    /// key.
    /// </summary>
    private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

    /// <summary>
    /// INFO_TEXT_SIZE is both the info font size and the height allowed for each text line.
    /// INFO_TEXT_MARGIN is the gap allowed between lines. SetDeta sizes the window from these.
    /// </summary>
    private int INFO_TEXT_SIZE   = 24;
    private int INFO_TEXT_MARGIN = 3;

    /// <summary>
    /// FinishState calls this and then clears it when the panel leaves CLOSE, so a handler set
    /// before Open runs once.
    /// </summary>
    public System.Action onFinish;

    // 初期化.
    public void Init() {
        windowSp = transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
        labels   = transform.FindChild("Labels").gameObject;

        buttonBack = transform.FindChild( "ButtonBack" ).gameObject.GetComponent<UI2DSprite>();

        UIEventListener.Get( buttonBack.gameObject ).onClick = OnButtonEventtBack;

        // テキスト整形
        SetDeta();

        transform.localPosition = OUT_POS;

        gameObject.SetActive( false );
        state  = State.NONE;
    }

    private State state;
    private WaitTimeObject waitTime;

    /// <summary>
    /// OPEN and CLOSE move on when their 0.3 second timer ends. WAIT stays until Close or the back
    /// button.
    /// </summary>
    private void Update() {
        // 待機.
        if( state == State.OPEN ) { if( waitTime.checkWaitTime() ) { SetState(State.WAIT); } }else
        if( state == State.WAIT ) {}else
        if( state == State.CLOSE) { if( waitTime.checkWaitTime() ) { SetState(State.NONE); } }
    }

    // ステート管理.
    private void SetState( State nextState ) {
        // FinishState reads the old state before it is replaced, and StartState is given the
        // previous one, so each hook sees both ends of the change.
        FinishState( nextState );
        State prevState = state;
        state = nextState;
        StartState( prevState );
    }

    // ステート終了時処理.
    private void FinishState( State nextState ) {
        // The back button is turned back on only after the slide-in ends, pairing with the disable
        // in StartState.
        if( state == State.OPEN ) { buttonBack.collider.enabled = true; }else
        if( state == State.WAIT ) {}else
        if( state == State.CLOSE) { if( onFinish != null ) { onFinish(); onFinish = null; } }
    }

    // ステート開始処理.
    private void StartState( State prevState ) {
        if( state == State.OPEN ) { 
            gameObject.SetActive( true ); 
            buttonBack.collider.enabled = false;

            transform.localPosition = OUT_POS;

            // The unlock flags are saved on each open, after the label text was already built in
            // Init.
            HuntUnlockMasterData.Get.HuntUnlockFlgUpdateSave();

            MyTween.Add( gameObject, 0.3f ).Move( IN_POS, null );

            waitTime = WaitTimeObject.startTime( 0.3f ); 
        }else
        if( state == State.WAIT ) { }else
        if( state == State.CLOSE) { 
            buttonBack.collider.enabled = false;

            MyTween.Add( gameObject, 0.3f ).Move( OUT_POS, MyTween.EaseBackIn );

            waitTime = WaitTimeObject.startTime( 0.3f ); 
        }
    }

    // テキスト整形
    private void SetDeta() {
        dicText.Clear();

        NGUILabel nguiLabel;

        // アンロック所得数取得.
        List<int> unlockList = HuntUnlockMasterData.Get.GetUnlockClassList();
        List<HuntUnlockMasterData.Data> newNumList = HuntUnlockMasterData.Get.NewHuntUnlockNum();

        // Height of the unlocked-class lines: n lines of INFO_TEXT_SIZE plus n-1 margins. With 3
        // classes this is 24*3 + 3*2 = 78.
        int textSize = INFO_TEXT_SIZE * unlockList.Count + INFO_TEXT_MARGIN * ( unlockList.Count - 1);

        if( newNumList.Count > 0 ) {
            // m new messages add m lines plus the two blank lines written after the last one, so
            // m+2 lines and m+1 margins. With one new message this adds 24*3 + 3*2 = 78, for 156
            // in total.
            textSize += INFO_TEXT_SIZE * ( newNumList.Count + 2 ) + INFO_TEXT_MARGIN * ( newNumList.Count + 1) ;
        }

        // タイトル
        nguiLabel = NGUILabel.CreateObject( labels, "生息情報", 0, 100 + textSize / 2, 5 );
        nguiLabel.setFontSize( 26 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth(500);
        nguiLabel.setHeight(30);
        nguiLabel.setDepth(200);
        dicText.Add( TextIndex.TITLE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( labels, "下記の種族が仲間になる可能性があるぜ", 0, 50 + textSize / 2, 5 );
        nguiLabel.setFontSize( 26 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth(500);
        nguiLabel.setHeight(30);
        nguiLabel.setDepth(200);
        dicText.Add( TextIndex.MESSAGE, nguiLabel );

        //アンロック生息種族のテキストを解放されている種族分作る.
        string infoText = string.Empty;

        for( int i = 0; i < newNumList.Count; ++i ) {

            infoText += newNumList[i].unlockMessage + "\n";

            // After the last new message two more newlines follow, which leaves the blank lines
            // counted in textSize before the class names.
            if( i == newNumList.Count - 1 ) {

                infoText += "\n\n";
            }
        }

        for( int i = 0; i < unlockList.Count; ++i ) {

            ClassMasterData.Data data = ClassMasterData.Get( unlockList[i] );

            infoText += data.name + "族";

            // Class names are joined with newlines and no trailing one, matching the n-1 margins
            // in textSize.
            if( i < unlockList.Count - 1) {
                infoText += "\n";
            }
        }


        nguiLabel = NGUILabel.CreateObject( labels, infoText, 0, 0, 5 );
        nguiLabel.setFontSize( INFO_TEXT_SIZE );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth(500);
        nguiLabel.setHeight(textSize);
        nguiLabel.setDepth(200);
        dicText.Add( TextIndex.INFO, nguiLabel );

        // This mirrors the title: half the text height plus 100 below the origin, so 156 gives y
        // -178.
        buttonBack.transform.localPosition = new Vector3( 0, -100 - textSize / 2, 0 );

        // 300 of fixed height plus the text block, so 156 gives 456.
        windowSp.height = 300 + textSize;
    }

    // 開く.
    public void Open() {
        if( state == State.NONE ) {
            SetState( State.OPEN );
        }
    }

    // 閉じる.
    public void Close() {
        if( state == State.WAIT ) {
            SetState( State.CLOSE );
        }
    }
    
    private void OnButtonEventtBack( GameObject go ) {        
        // Accepted only in WAIT. The collider is also off during OPEN and CLOSE.
        if( state == State.WAIT ) {
            Close();
        }
    }
}

/*
 * Represents one row of the ranking page: CreateObject loads the prefab, parents it under the
 * given window and places it by row index, and CreateText builds three hidden labels for name,
 * rank and order on the shared UI panel. Open slides the row in horizontally after a delay that
 * grows with the index and shows the labels when the slide ends. Close destroys the labels, slides
 * the row out and destroys the row itself half a second later. Update drives these steps from
 * timers, and SetState runs the leaving step of the old state before the entering step of the new
 * one. SetData must follow CreateObject, because the labels are only filled in by Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingListContainer2 : MonoBehaviour{
    private enum State{
        NONE,
        START,
        WAIT,
        END
    }

    enum TextIndex{
        NICKNAME,    //二つ名
        RANK,        //プレイヤーランク
        ORDER        //順位
    }

    /// <summary>
    /// Vertical gap between rows: index i sits at y = 230 - 110 * i, e.g. index 4 gives y = -210.
    /// </summary>
    const float OFFSET_Y = 110f;
    /// <summary>
    /// Horizontal distance a row travels when sliding in or out.
    /// </summary>
    const float MOVE_POS_X = 700f;
    private static readonly Vector3 BASE_POS = new Vector3( 0f, 230f, 0f);

    State state;
    WaitTimeObject waitTime;
    /// <summary>
    /// Created at declaration, so the dictionary exists even before Init, though it stays empty
    /// until CreateText runs.
    /// </summary>
    Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
    int index;
    /// <summary>
    /// Direction of the slide: with -1 a row enters from the right (x = +700) and exits to the left
    /// (x = -700); 1 mirrors this.
    /// </summary>
    int moveVec=-1;
    //============================================================================================
    //処理
    void Init (int index) {
        this.index = index;
        //Container位置
        Vector3 pos = BASE_POS;
        pos.y -= OFFSET_Y * index;
        transform.localPosition = pos;

        // CreateText reads the position set just above, so it must come after the placement.
        CreateText();

        state = State.NONE;
    }

    //更新
    void Update () {
        //毎フレーム毎の処理
        if( state == State.START ){
            // Waits for the delayed slide-in to finish before moving to WAIT, which lasts until
            // Close is called.
            if(waitTime.checkWaitTime()){
                SetState( State.WAIT );
            }
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            if(waitTime.checkWaitTime()){
                // Leaving END through SetState triggers the Destroy in FinishState.
                SetState( State.NONE );
            }
        }
    }

    //============================================================================================
    //ステート移行処理
    void SetState(State nextState){
        // FinishState sees the old state and StartState the new one; moving the assignment would
        // run the wrong branches.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    void FinishState(State nextState){
        if(state == State.START){
            // Text appears only once the row has arrived; a Close during START also passes here,
            // showing labels that the END branch of StartState then destroys at once.
            SetTextActive(true);
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            // Removes the row itself after the slide-out timer has run out.
            Destroy(gameObject);
        }
    }

    void StartState(){
        if(state == State.START){
            Vector3 pos1 = BASE_POS;
            pos1.y -= OFFSET_Y * index;
            Vector3 pos0 = pos1;
            // With moveVec -1 the row starts at x = 700 and tweens to x = 0.
            pos0.x -= MOVE_POS_X * moveVec;
            transform.localPosition = pos0;

            // Delay of 0.1 s per index, then a 0.5 s move; the timer matches their sum, e.g. index
            // 2 ends after 0.7 s.
            MyTween.Add(gameObject, 0.5f, (0.1f * index), MyTween.Loop.ONCE)
            .Move(pos1);
            waitTime = WaitTimeObject.startTime(0.5f+ 0.1f* index);
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            // Labels live on the UI panel, not under the row, so they are destroyed here rather
            // than left standing as the row slides away.
            foreach (var text in dicText){
                Destroy(text.Value.gameObject);
            }
            dicText.Clear();

            Vector3 pos0 = BASE_POS;
            pos0.y -= OFFSET_Y * index;
            Vector3 pos1 = pos0;
            // With moveVec -1 the target is x = -700, off to the left.
            pos0.x += MOVE_POS_X * moveVec;

            MyTween.Add(gameObject, 0.5f, 0f, MyTween.Loop.ONCE)
            .Move(pos0);
            waitTime = WaitTimeObject.startTime(0.5f);
        }
    }

    //============================================================================================
    public void SetData(RankingData rankingData){
        //進行度
        dicText[TextIndex.NICKNAME].setText(rankingData.nickName);
        dicText[TextIndex.RANK].setText("Rank" + rankingData.playerRank);
        dicText[TextIndex.ORDER].setText(rankingData.order + "位");
        // Rows belonging to the signed-in user get a yellowish tint; other rows are set to color
        // 1, so a repeated SetData clears an earlier tint.
        if (rankingData.userId == UserLegionData.Get().userId){
            Color fontColor = new Color(0.9f, 0.9f, 0.4f, 1.0f);
            dicText[TextIndex.NICKNAME].setFontColor(fontColor);
            dicText[TextIndex.RANK].setFontColor(fontColor);
            dicText[TextIndex.ORDER].setFontColor(fontColor);
        }
        else{
            dicText[TextIndex.NICKNAME].setFontColor(1);
            dicText[TextIndex.RANK].setFontColor(1);
            dicText[TextIndex.ORDER].setFontColor(1);
        }
    }

    //============================================================================================
    //テキスト
    void CreateText(){
        //-----------------------------------------------------
        Vector3 pos = transform.localPosition;

        //「？？？」名前
        {
            // All three labels share a y 8 units below the row and are placed relative to it: the
            // name from x - 170 anchored top-left, the rank right-anchored at x + 220, and the
            // order left-anchored at x - 220.
            NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, 
                                                     string.Empty, 
                                                     pos.x - 170f, pos.y - 8f,
                                                     (int)NGUILabel.PosBase.TOP_LEFT
                                                     );
            label.setFontSize(30);
            label.setFontColor(1);
            label.setEffectOutline(Color.black);
            label.setWidth(300);
            label.setHeight(35);
            // Hidden until the slide-in ends, since the labels do not move with the row.
            label.gameObject.SetActive(false);
            dicText.Add(TextIndex.NICKNAME, label);
        }
        //ランク
        {
            NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                                     string.Empty, 
                                                     pos.x + 220f, pos.y - 8f,
                                                     (int)NGUILabel.PosBase.CENTER_RIGHT
            );
            label.setFontSize(18);
            label.setFontColor(1);
            label.setEffectOutline(Color.black);
            label.setWidth(80);
            label.setHeight(25);
            label.gameObject.SetActive(false);
            dicText.Add(TextIndex.RANK, label);
        }
        //順位
        {
            NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                                     string.Empty,
                                                     pos.x - 220f, pos.y - 8f,
                                                     (int)NGUILabel.PosBase.CENTER_LEFT
            );
            label.setFontSize(30);
            label.setFontColor(1);
            label.setEffectOutline(Color.black);
            label.setWidth(60);
            label.setHeight(35);
            label.gameObject.SetActive(false);
            dicText.Add(TextIndex.ORDER, label);
        }
    }

    /// <summary>
    /// Acts on whatever labels are still in the dictionary; after Close it is empty and the call
    /// does nothing.
    /// </summary>
    public void SetTextActive(bool active){
        foreach (var text in dicText){
            text.Value.gameObject.SetActive(active);
        }
    }


    /// <summary>
    /// moveVec must be set before SetState, as StartState reads it for the slide.
    /// </summary>
    public void Open(int moveVec){
        this.moveVec = moveVec;
        SetState(State.START);
    }
    public void Close(int moveVec){
        this.moveVec = moveVec;
        SetState(State.END);
    }

    //生成
    public static RankingListContainer2 CreateObject(GameObject parent,int index){
        //リソース取得 
        string resourceName = "RankingListContainer2";
        string resourcePath = "Prefabs/SceneRanking/" + resourceName;
        // Spawned at the origin with the parent's local rotation.
        GameObject go = (GameObject)Instantiate(Resources.Load(resourcePath), Vector3.zero, parent.transform.localRotation);

        //プロパティをセット 
        Vector3 pos = go.transform.localPosition;       //座標データ保存 
        Quaternion rota = go.transform.localRotation;   //回転データ保存
        Vector3 scale = go.transform.localScale;        //大きさデータ保存
        // Setting parent keeps the world transform and alters the local values, so the saved
        // prefab values are restored to apply relative to the new parent.
        go.transform.parent = parent.transform;          //指定したGameObjectの子に設定 
        go.transform.localPosition = pos;               //座標データを再セット 
        go.transform.localRotation = rota;              //回転データを再セット
        go.transform.localScale = scale;                //大きさデータを再セット

        RankingListContainer2 s = go.GetComponent<RankingListContainer2>();
        // Init places the row and builds its labels; the caller then sets data and opens it.
        s.Init(index);
        return s;
    }
}

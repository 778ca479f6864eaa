/*
 * Builds one row of a ranking list: a prefab is loaded and parented, placed by its row index, and
 * four hidden text labels are created for it on the shared UI panel. Open slides the row in from
 * the side, with a delay that grows with the index, and shows the labels only once that slide
 * ends. Close destroys the labels at once, slides the row out and destroys the row half a second
 * later. Update advances the state on timers, and every state change passes through SetState so
 * that the leaving and entering steps run in order. SetData fills the labels and must follow
 * CreateObject, since the labels only exist from Init on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingListContainer : MonoBehaviour{
    private enum State{
        NONE,
        START,
        WAIT,
        END
    }

    enum TextIndex{
        NICKNAME,    //二つ名
        QUEST_TITLE, //クリア段階
        RANK,        //プレイヤーランク
        ORDER        //順位
    }

    /// <summary>
    /// Row 0 sits at this local position and each later row 115 units lower, e.g. index 2 gives y =
    /// 242 - 230 = 12.
    /// </summary>
    private static readonly Vector3 BASE_POS = new Vector3( 0f,242f,0f);

    State state;
    WaitTimeObject waitTime;
    Dictionary<TextIndex, NGUILabel> dicText;
    int index;
    /// <summary>
    /// Sign of the horizontal slide: with -1 a row enters from x = +700 and leaves towards x =
    /// -700; with 1 the reverse.
    /// </summary>
    int moveVec=-1;
    //============================================================================================
    //処理
    void Init (int index) {
        // The dictionary is created here, so SetData and SetTextActive need Init to have run
        // first.
        dicText = new Dictionary<TextIndex, NGUILabel>();
        this.index = index;
        //Container位置
        Vector3 pos = BASE_POS;
        pos.y -= 115* index;
        transform.localPosition = pos;

        // The labels read the position set just above, so CreateText must follow the placement.
        CreateText();

        state = State.NONE;
    }

    void CreateText(){
        // Labels are children of the shared UI panel, not of this row, so they do not follow the
        // row's tween; they are made hidden and shown only when the slide-in has ended.
        Vector3 pos = transform.localPosition;
        NGUILabel label;

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x -230f, pos.y +22f,0);
        label.setFontSize(34);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.NICKNAME, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x -220f, pos.y -26f,0);
        label.setFontSize(18);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.QUEST_TITLE, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x +240f, pos.y +20f, (int)NGUILabel.PosBase.TOP_RIGHT);
        label.setFontSize(18);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.RANK, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x -290f, pos.y +20f, 0);
        label.setFontSize(30);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.ORDER, label);
    }

    //更新
    void Update () {
        //毎フレーム毎の処理
        if( state == State.START ){
            // START ends once the tween delay plus its duration have passed; WAIT then holds until
            // Close is called.
            if(waitTime.checkWaitTime()){
                SetState( State.WAIT );
            }
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            if(waitTime.checkWaitTime()){
                // Leaving END destroys the whole row, see FinishState.
                SetState( State.NONE );
            }
        }
    }

    //============================================================================================
    //ステート移行処理
    void SetState(State nextState){
        // FinishState runs while state still holds the old value and StartState runs with the new
        // one, so this order picks the right branches.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    void FinishState(State nextState){
        if(state == State.START){
            // The row has reached its final place, so the labels, built at that place, are now
            // shown.
            SetTextActive(true);
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            Destroy(gameObject);
        }
    }

    void StartState(){
        if(state == State.START){
            Vector3 pos1 = BASE_POS;
            pos1.y -= 115* index;
            Vector3 pos0 = pos1;
            // e.g. moveVec -1 puts the row at x = 700 before it tweens back to x = 0.
            pos0.x -= 700 * moveVec;
            transform.localPosition = pos0;

            // Each row waits 0.1 s per index before a 0.5 s move, so rows arrive one after
            // another; the timer below covers the same span, e.g. 0.8 s for index 3.
            MyTween.Add(gameObject, 0.5f, (0.1f * index), MyTween.Loop.ONCE)
            .Move(pos1);
            waitTime = WaitTimeObject.startTime(0.5f+ 0.1f* index);
        }
        else if(state == State.WAIT){
        }
        else if(state == State.END){
            // Labels are removed before the slide-out because they would otherwise stay in place
            // while the row moves away.
            foreach (var text in dicText){
                Destroy(text.Value.gameObject);
            }
            dicText.Clear();

            Vector3 pos0 = BASE_POS;
            pos0.y -= 115* index;
            Vector3 pos1 = pos0;
            // e.g. moveVec -1 sends the row to x = -700.
            pos0.x += 700 * moveVec;

            MyTween.Add(gameObject, 0.5f, 0f, MyTween.Loop.ONCE)
            .Move(pos0);
            waitTime = WaitTimeObject.startTime(0.5f);
        }
    }

    //============================================================================================
    public void SetData(RankingData rankingData){
        //進行度
        dicText[TextIndex.NICKNAME].setText(rankingData.nickName);
        dicText[TextIndex.QUEST_TITLE].setText("進行度:" + rankingData.maxRecord);
        dicText[TextIndex.RANK].setText("Rank" + rankingData.playerRank);
        dicText[TextIndex.ORDER].setText(rankingData.order + "位");
        // The signed-in user's own row gets a yellowish tint on all four labels; any other row is
        // set to color 1, so a later SetData on the same row clears the tint.
        if (rankingData.userId == UserLegionData.Get().userId){
            Color fontColor = new Color(0.9f, 0.9f, 0.4f, 1.0f);
            dicText[TextIndex.NICKNAME].setFontColor(fontColor);
            dicText[TextIndex.QUEST_TITLE].setFontColor(fontColor);
            dicText[TextIndex.RANK].setFontColor(fontColor);
            dicText[TextIndex.ORDER].setFontColor(fontColor);
        }
        else{
            dicText[TextIndex.NICKNAME].setFontColor(1);
            dicText[TextIndex.QUEST_TITLE].setFontColor(1);
            dicText[TextIndex.RANK].setFontColor(1);
            dicText[TextIndex.ORDER].setFontColor(1);
        }
    }

    /// <summary>
    /// moveVec is stored before SetState because StartState reads it for the slide direction.
    /// </summary>
    public void Open(int moveVec){
        this.moveVec = moveVec;
        SetState(State.START);
    }
    public void Close(int moveVec){
        this.moveVec = moveVec;
        SetState(State.END);
    }

    public void SetTextActive(bool active){
        foreach (var text in dicText){
            text.Value.gameObject.SetActive(active);
        }
    }

    //生成
    public static RankingListContainer CreateObject(GameObject parent,int index){
        //リソース取得 
        string resourceName = "RankingListContainer";
        string resourcePath = "Prefabs/SceneRanking/" + resourceName;
        // Spawned at the origin with the parent's local rotation.
        GameObject go = (GameObject)Instantiate(Resources.Load(resourcePath), Vector3.zero, parent.transform.localRotation);

        //プロパティをセット 
        Vector3 pos = go.transform.localPosition;       //座標データ保存 
        Quaternion rota = go.transform.localRotation;   //回転データ保存
        Vector3 scale = go.transform.localScale;        //大きさデータ保存
        // Assigning parent keeps the world transform and changes the local values, so the saved
        // prefab values are written back afterwards to hold relative to the new parent.
        go.transform.parent = parent.transform;          //指定したGameObjectの子に設定 
        go.transform.localPosition = pos;               //座標データを再セット 
        go.transform.localRotation = rota;              //回転データを再セット
        go.transform.localScale = scale;                //大きさデータを再セット

        RankingListContainer s = go.GetComponent<RankingListContainer>();
        s.Init(index);
        return s;
    }
}

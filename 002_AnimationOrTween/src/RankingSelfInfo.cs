/*
 * Shows the player's own ranking summary and two jump buttons under the ranking list. Init wires
 * the buttons, enables or greys each one depending on whether the user has an entry and whether
 * there is more than one page, and rebuilds four hidden labels that the caller then shows with
 * SetTextActive. Button presses are forwarded to the EventListner as a position in the ranking
 * list, which the listener turns into a page.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingSelfInfo : MonoBehaviour {
    /// <summary>
    /// The index passed is a position in the ranking list, not a page number.
    /// </summary>
    public interface EventListner{
        void JumpPage(int index);
    }
    
    private enum TextIndex{
        QUEST_TITLE,//クリア段階
        ORDER,      //順位
        BUTTON_SELF,//ボタンself
        BUTTON_TOP  //ボタンTOP
    }

    /// <summary>
    /// May stay null, in which case button presses do nothing.
    /// </summary>
    EventListner listner;

    SpriteRenderer buttonSelf;
    SpriteRenderer buttonTop;

    Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

    //============================================================================================
    //処理
    public void Init(EventListner listner,int pageMax){
        this.listner = listner;

        buttonSelf = transform.FindChild("ButtonSelfPage").gameObject.GetComponent<SpriteRenderer>();
        buttonTop = transform.FindChild("ButtonTopPage").gameObject.GetComponent<SpriteRenderer>();
        // The handlers are assigned, replacing any set by an earlier Init.
        MyEventListener.Get(buttonSelf.gameObject).onUp = OnButtonEventJumpSelfPage;
        MyEventListener.Get(buttonTop.gameObject).onUp = OnButtonEventJumpTopPage;

        string progressTxt = string.Empty;
        string selfOrderTxt = string.Empty;
        // userIndex -1 means the user has no row in the loaded list; the self button is then
        // greyed and its collider disabled so it cannot be pressed.
        if (RankingData.userIndex != -1){
            RankingData rankingData = RankingData.rankingList[RankingData.userIndex];
            progressTxt = "進行度:" + rankingData.maxRecord;
            selfOrderTxt = "あなたの順位:" + rankingData.order + "位";

            buttonSelf.color = Color.white;
            BoxCollider2D btnCollider = buttonSelf.GetComponent<BoxCollider2D>();
            btnCollider.enabled = true;
        }
        else{
            progressTxt = "進行度:なし";
            selfOrderTxt = "あなたの順位: - 位";

            buttonSelf.color = Color.gray;
            BoxCollider2D btnCollider = buttonSelf.GetComponent<BoxCollider2D>();
            btnCollider.enabled = false;
        }

        // Jumping to the top page only matters when there is more than one page.
        if (pageMax > 1){
            buttonTop.color = Color.white;
            BoxCollider2D btnCollider = buttonTop.GetComponent<BoxCollider2D>();
            btnCollider.enabled = true;
        }
        else{
            buttonTop.color = Color.gray;
            BoxCollider2D btnCollider = buttonTop.GetComponent<BoxCollider2D>();
            btnCollider.enabled = false;
        }


        // Init can run on each entry to the main menu, and Dictionary.Add throws on a key that is
        // already present, so the old labels are removed first.
        DestroyText();

        Vector3 pos = transform.localPosition;
        // Label positions are offsets from this object's local position; the two button captions
        // use each button's local position plus 5 units up.
        NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, 
                                                 progressTxt,
                                                 pos.x -260f, pos.y -22f,
                                                 0);
        label.setFontSize(24);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        // Created hidden; the caller shows the labels after Init.
        label.gameObject.SetActive(false);
        label.setWidth(350);
        label.setHeight(30);
        dicText.Add(TextIndex.QUEST_TITLE, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, 
                                       selfOrderTxt,
                                       pos.x -290f, pos.y +38f,
                                       0);
        label.setFontSize(32);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.ORDER, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                                 "自身のページヘ",
                                                 pos.x + buttonSelf.transform.localPosition.x, pos.y + buttonSelf.transform.localPosition.y +5f,
                                                 (int)NGUILabel.PosBase.CENTER);
        label.setFontSize(16);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.BUTTON_SELF, label);

        label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,
                                                 "トップのページヘ",
                                                 pos.x + buttonTop.transform.localPosition.x, pos.y + buttonTop.transform.localPosition.y +5f,
                                                 (int)NGUILabel.PosBase.CENTER);
        label.setFontSize(16);
        label.setFontColor(1);
        label.setEffectOutline(Color.black);
        label.gameObject.SetActive(false);
        dicText.Add(TextIndex.BUTTON_TOP, label);
    }

    public void DestroyText(){
        foreach(var text in dicText){
            Destroy(text.Value.gameObject);
        }
        dicText.Clear();
    }

    public void SetTextActive(bool active){
        foreach(var text in dicText){
            text.Value.gameObject.SetActive(active);
        }
    }



    //自身のページへボタン
    void OnButtonEventJumpSelfPage(GameObject go){
        if (listner != null){
            // e.g. with userIndex 12 and five rows per page, the listener lands on page 2, the
            // third.
            listner.JumpPage(RankingData.userIndex);
        }
    }

    void OnButtonEventJumpTopPage(GameObject go){
        if (listner != null){
            // Index 0 maps to the first page.
            listner.JumpPage(0);
        }
    }

    
}

/*
 * Shows the amount from UserLegionData.Get().getChargeMoneyHand() as two orange, black-outlined
 * labels on the shared UI panel: a fixed unit label and a number label, both placed relative to
 * this object's local position. open() calls Init, which calls createText to build the labels.
 * Start and Update do nothing, so the labels appear only after open() or a direct createText call.
 * textList tracks every label so that setActive, SetView and destroy act on the labels together
 * with this object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ミッション一覧のスコア枠
/// </summary>
public class GoldNumberWindow : MonoBehaviour 
{
    List<NGUILabel> textList;

    NGUILabel unitText;
    NGUILabel numberText;
    //--------------------------------
	// Use this for initialization
	void Start () 
    {
        
	}

    void Init()
    {
        createText();
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void createText()
    {
        // The list and each label are created only when missing, so repeated calls build the
        // labels once and afterwards only refresh the number.
        if (textList == null) textList = new List<NGUILabel>();
        if (unitText == null)
        {
            // The unit label sits 40 left of and 10 above this object and the number label sits 82
            // right of it; for example, at local position (100, 0) they land at (60, 10) and (182,
            // 10).
            unitText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "金塊", this.transform.localPosition.x - 40f, this.transform.localPosition.y + 10, 2);
            unitText.setWidth(200);
            unitText.setFontSize(22);
            unitText.setFontColor(NGUILabel.COLOR.ORANGE);
            unitText.setEffectOutline(Color.black);
            textList.Add(unitText);
        }
        if (numberText == null)
        {
            numberText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", this.transform.localPosition.x + 82, this.transform.localPosition.y + 10, 2);
            numberText.setWidth(200);
            numberText.setFontSize(22);
            numberText.setEffectOutline(Color.black);
            numberText.setFontColor(NGUILabel.COLOR.ORANGE);
            textList.Add(numberText);
        }
        // This runs on every call, so calling createText again updates the shown amount without
        // creating new labels.
        numberText.setText("" + UserLegionData.Get().getChargeMoneyHand());
    }

    

    public void open()
    {
        Init();
    }



    public void SetView(bool viewFlg)
    {
        // Call this only after createText has run, because textList and numberText are read here
        // without null checks.
        foreach (NGUILabel _ngui in textList)
        {
            _ngui.gameObject.SetActive(viewFlg);
        }
        if (unitText != null)
        {
            unitText.gameObject.SetActive(viewFlg);
        }
        numberText.gameObject.SetActive(viewFlg);
        this.gameObject.SetActive(viewFlg);
    }

    /// <summary>
    /// 削除処理
    /// </summary>
    public void destroy()
    {
        // This destroys each tracked label and then sets textList to null, so a later setActive
        // only toggles this object.
        if (textList != null)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                GameObject.Destroy(textList[i].gameObject);
            }
            textList.Clear();
            textList = null;
        }
        GameObject.Destroy(this.gameObject);
    }

    public void setActive(bool _active)
    {
        if (textList != null)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                textList[i].gameObject.SetActive(_active);
            }
        }
        this.gameObject.SetActive(_active);
    }

    

    

}

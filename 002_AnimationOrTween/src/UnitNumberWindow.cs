/*
 * Shows the unit count as three labels created on the shared UI panel and placed from this
 * object's local position: a caption, the current count, and "/" followed by the box maximum.
 * createText builds each label only once but updates the count and maximum on every call, so open
 * can be repeated to refresh the text. The labels are kept in textList so setActive and SetView
 * can show or hide them with this object, and destroy removes them along with it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット画面所持ユニット数表示
/// </summary>
public class UnitNumberWindow : MonoBehaviour
{
    List<NGUILabel> textList;

    NGUILabel unitText;
    NGUILabel numberText;
    NGUILabel numberMaxText;

    void Start()
    {
    }
    private void Init()
    {
        createText();
    }
    void Update()
    {
    }
    public void createText()
    {
        if(textList == null)
        {
            textList = new List<NGUILabel>();
        }
        if (unitText == null)
        {
            unitText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ユニット数", transform.localPosition.x + 10, transform.localPosition.y + 10, 1);
            unitText.setWidth(200);
            unitText.setFontSize(22);
            unitText.setFontColor(1);
            unitText.setEffectOutline(Color.black);
            textList.Add(unitText);
        }
        if (numberText == null)
        {
            numberText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty , transform.localPosition.x + 54, transform.localPosition.y + 10, 1);
            numberText.setWidth(200);
            numberText.setFontSize(22);
            numberText.setEffectOutline(Color.black);
            textList.Add(numberText);
        }
        // The count switches to font color 5 only when it exceeds boxUnitMax. Exactly at the limit
        // it keeps color 1: 30 units with a maximum of 30 stay color 1.
        if(UserLegionData.Get().boxUnitMax.Value < UserLegionData.Get().getUnitNumber())
        {
            numberText.setFontColor(5);
        }
        else
        {
            numberText.setFontColor(1);
        }
        numberText.setText(string.Empty + UserLegionData.Get().getUnitNumber());
        if (numberMaxText == null)
        {
            numberMaxText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, transform.localPosition.x + 54, transform.localPosition.y + 10, 0);
            numberMaxText.setWidth(200);
            numberMaxText.setFontSize(22);
            numberMaxText.setFontColor(1);
            numberMaxText.setEffectOutline(Color.black);
            textList.Add(numberMaxText);
        }
        numberMaxText.setText("/" + UserLegionData.Get().boxUnitMax.Value);
    }

    public void open()
    {
        Init();
    }

    /// <summary>
    /// createText must have run first, because textList and all three labels are used here without
    /// null checks.
    /// </summary>
    public void SetView(bool viewFlg){
        foreach(NGUILabel nowNguiLable in textList)
        {
            nowNguiLable.gameObject.SetActive(viewFlg);
        }
        unitText.gameObject.SetActive(viewFlg);
        numberText.gameObject.SetActive(viewFlg);
        numberMaxText.gameObject.SetActive(viewFlg);
        gameObject.SetActive(viewFlg);
    }

    public void destroy()
    {
        if(textList != null)
        {
            // The labels are created on the UI panel object rather than under this one, so each is
            // destroyed one by one before this object.
            for (int i = 0; i < textList.Count; i++)
            {
                Destroy(textList[i].gameObject);
            }
            textList.Clear();
            textList = null;
        }
        Destroy(gameObject);
    }
    public void setActive(bool _active)
    {
        // Before open, textList is null and only this object is toggled.
        if (textList != null)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                textList[i].gameObject.SetActive(_active);
            }
        }
        gameObject.SetActive(_active);
    }
}

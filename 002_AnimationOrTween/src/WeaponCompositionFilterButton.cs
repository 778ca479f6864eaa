/*
 * A filter button whose text is an outlined white label. The label is created once in Start on the
 * shared UI panel, and Open and Close show or hide the button together with that label.
 */
using UnityEngine;

public class WeaponCompositionFilterButton : MonoBehaviour
{
    private NGUILabel textLabel = null;

	// Use this for initialization
	void Start ()
	{
        if (textLabel == null)
        {
            // The label sits on the global UI panel rather than under this object, so deactivating
            // the button alone would not hide it.
            textLabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "全て", 255, 300, 5);
            textLabel.setFontSize(24);
            textLabel.setFontColor(UnityEngine.Color.white);
            textLabel.setEffectOutline(UnityEngine.Color.black);
            textLabel.setWidth(100);
            textLabel.setHeight(30);
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public void Open()
    {
        gameObject.SetActive(true);
        if (textLabel != null)
        {
            textLabel.gameObject.SetActive(true);
        }
    }

    public void Close()
    {
        if (textLabel != null)
        {
            textLabel.gameObject.SetActive(false);
        }
	    gameObject.SetActive(false);
	}

    public void SetButtonLabel(string text)
    {
        // Needs Start to have run first, since textLabel is only created there.
        textLabel.setText(text);
    }
}

/*
 * Shows a storage label and a count/max readout as three NGUI labels placed relative to this
 * object's local position. open builds them through createText, which can be called again to
 * refresh the count's text and colour. SetView and setActive show or hide the labels together with
 * this object, and destroy removes the labels and then the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageNumberWindow : MonoBehaviour
{
	private	List<NGUILabel>	textList;
	private	NGUILabel		unitText;
	private	NGUILabel		numberText;
	private	NGUILabel		numberMaxText;

	private void Start()
	{
	}

	private void Init()
	{
		this.createText();
	}

	private void Update()
	{

	}

	/// <summary>
	/// Each label is created only while its field is null, so repeated calls reuse the labels and
	/// only update colour and text.
	/// </summary>
	public void createText()
	{
		if(this.textList == null)
		{
			this.textList = new List<NGUILabel>();
		}

		if(this.unitText == null)
		{
			this.unitText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫", this.transform.localPosition.x - 18f, this.transform.localPosition.y + 10f, 1);
			this.unitText.setWidth(200);
			this.unitText.setFontSize(22);
			this.unitText.setFontColor(1);
			this.unitText.setEffectOutline(Color.black);
			textList.Add(this.unitText);
		}
		
		if(this.numberText == null)
		{
			this.numberText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.transform.localPosition.x + 54f, this.transform.localPosition.y + 10f, 1);
			this.numberText.setWidth(200);
			this.numberText.setFontSize(22);
			this.numberText.setEffectOutline(Color.black);
			textList.Add(this.numberText);
		}

		// Count colour 5 marks a stored item number above boxItemMax. The text shown comes from
		// the storage list's Count.
		if(UserLegionData.Get().boxItemMax.Value < UserLegionData.Get().getStorageItemNumber())
		{
			this.numberText.setFontColor(5);
		}
		else
		{
			this.numberText.setFontColor(1);
		}
		this.numberText.setText("" + UserLegionData.Get().getStorageItemList().Count);

		if(this.numberMaxText == null)
		{
			this.numberMaxText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, this.transform.localPosition.x + 54f, this.transform.localPosition.y + 10f, 0);
			this.numberMaxText.setWidth(200);
			this.numberMaxText.setFontSize(22);
			this.numberMaxText.setFontColor(1);
			this.numberMaxText.setEffectOutline(Color.black);
			textList.Add(this.numberMaxText);
		}
		// Shown as a slash followed by the capacity.
		this.numberMaxText.setText("/" + UserLegionData.Get().boxItemMax.Value);
	}

	public void open()
	{
		this.Init();
	}

	/// <summary>
	/// Reads textList directly, so createText must have run first.
	/// </summary>
	public void SetView(bool viewFlg)
	{
		foreach (NGUILabel item in textList) {
			item.gameObject.SetActive(viewFlg);
		}

		this.unitText.gameObject.SetActive(viewFlg);
		this.numberText.gameObject.SetActive(viewFlg);
		this.numberMaxText.gameObject.SetActive(viewFlg);

		this.gameObject.SetActive(viewFlg);
	}

	/// <summary>
	/// Destroys the labels, which sit under the UI panel rather than under this object, then
	/// destroys this object.
	/// </summary>
	public void destroy()
	{
		if(this.textList != null)
		{
			for(int i = 0; i < this.textList.Count; i++)
			{
				Destroy(this.textList[i].gameObject);
			}
			this.textList.Clear();
			this.textList = null;
		}

		Destroy(this.gameObject);
	}

	public void setActive(bool _active)
	{
		if(this.textList != null)
		{
			for(int i = 0; i < this.textList.Count; i++)
			{
				this.textList[i].gameObject.SetActive(_active);
			}
		}
		this.gameObject.SetActive(_active);
	}
}

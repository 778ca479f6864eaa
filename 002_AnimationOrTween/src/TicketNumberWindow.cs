/*
 * Shows a caption and the player's quest ticket count as two labels created on the global UI
 * panel, placed relative to this object's local position. open builds the labels or refreshes
 * them, and the other methods show, hide or destroy the labels together with this object.
 */
using UnityEngine;

using System.Collections.Generic;

public class TicketNumberWindow : MonoBehaviour {
	
	private List<NGUILabel> textList;

	private NGUILabel unitText;
	private NGUILabel numberText;

	// Use this for initialization
	void Start () {	
	}

	private void Init()
	{
		createText ();
	}

	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Creates each label only once, so calling it again just recounts the tickets and updates the
	/// number.
	/// </summary>
	public void createText()  
	{
		if (textList == null) {
			textList = new List<NGUILabel>();
		}

		if (unitText == null) {

			//単位テキスト
			unitText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "プートの好物", transform.localPosition.x+30 ,transform.localPosition.y + 10,1);
			unitText.setWidth(200);
			unitText.setFontSize(22);
			unitText.setFontColor(1);
			unitText.setEffectOutline(Color.black);
			textList.Add(unitText); 
		}

		List<ItemData> storageList = UserLegionData.Get().getStorageItemList();

		int ticketNumber = 0;

		// Each matching storage entry adds one to the count, and the total is capped at 999.
		foreach(ItemData itemData in storageList){
			if(itemData.type == ItemData.ItemKey.gameItem && itemData.id == (int)ItemData.GameItem.QUEST_TICKET){
				ticketNumber++;
			}
		}
		if(999 < ticketNumber){
			ticketNumber = 999;
		}

		
		if (numberText == null) {
			//数値テキスト
			numberText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, transform.localPosition.x + 82 ,transform.localPosition.y + 10,2);
			numberText.setWidth(200);
			numberText.setFontSize(22);
			numberText.setEffectOutline(Color.black);
			numberText.setFontColor(1);
			textList.Add(numberText);
		}	
		
		numberText.setText(string.Empty+ticketNumber);


		
	}


	public void open(){
		Init ();
	}

	/// <summary>
	/// Dereferences textList and numberText, so open must have run before this is called.
	/// </summary>
	public void SetView(bool viewFlg){


		foreach (NGUILabel label in textList) {
			label.gameObject.SetActive (viewFlg);
		}

		if (unitText != null) {
			unitText.gameObject.SetActive(viewFlg);
		}
		numberText.gameObject.SetActive (viewFlg);


		gameObject.SetActive (viewFlg);
	}

	/// <summary>
	/// The labels are created on the UI panel rather than under this object, so each one is
	/// destroyed here before the object itself.
	/// </summary>
	public void destroy()
	{
		if (textList != null)
		{
			for(int i = 0; i < textList.Count; i++)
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
		if(textList != null)
		{
			for(int i = 0; i < textList.Count; i++)
			{
				textList[i].gameObject.SetActive(_active);
			}
		}
		
		gameObject.SetActive(_active);
	}
}

/*
 * Shows the money on hand and the charge count as two outlined labels. setMoneyText creates each
 * label on first use under the global UI panel rather than under this object. For that reason
 * destroy and SetActiveAll must handle the labels separately from this object.
 */
using UnityEngine;

public class MoneyHandWindow : MonoBehaviour {

	NGUILabel textMoney_1;
	NGUILabel textMoney_2;
	
	void Start () {
	}
	
	void Update () {
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void destroy(){
		//所持金
		if (textMoney_1 != null) {
			Object.Destroy( textMoney_1.gameObject );
		}
		//所持個数
		if (textMoney_2 != null) {
			Object.Destroy( textMoney_2.gameObject );
		}

		//自分を破棄
		Object.Destroy( this.gameObject );
	}

	/// <summary>
	/// 手数料テキストを設定
	/// </summary>
	public void setMoneyText(){

		//所持金
		if( textMoney_1 == null ){
			textMoney_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 300, 316, NGUILabel.POS.LEFT);
			textMoney_1.setFontSize (22);
			textMoney_1.setFontColor (NGUILabel.FontColor.WHITE);
			textMoney_1.setEffectOutline (Color.black);

		}
		
		// The text is read again on every call, so calling this after a purchase refreshes both
		// labels.
		textMoney_1.setText("￥" + UserLegionData.Get().getMoneyHand());

		//所持個数
		if( textMoney_2 == null ){
			textMoney_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 140, 316, NGUILabel.POS.LEFT);
			textMoney_2.setFontSize (22);
			textMoney_2.setFontColor (NGUILabel.FontColor.WHITE);
			textMoney_2.setEffectOutline (Color.black);
		}
		
		textMoney_2.setText( "" + UserLegionData.Get().getChargeMoneyHand() + "個" );

	}

	/// <summary>
	/// すべてアクティブにする
	/// </summary>
	public void SetActiveAll(bool active){

		if (textMoney_1 != null) {
			textMoney_1.gameObject.SetActive(active);
		}
		if (textMoney_2 != null) {
			textMoney_2.gameObject.SetActive(active);
		}

		base.gameObject.SetActive(active);
	}
}

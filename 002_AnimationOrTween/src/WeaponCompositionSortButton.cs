/*
 * Wraps the sort button with a text label that is created on first access; Open and Close show and
 * hide both, and SetButtonLabel shows a sort type's text.
 */
using UnityEngine;

public class WeaponCompositionSortButton : MonoBehaviour {

	NGUILabel _textLabel;
	private NGUILabel textLabel {
		get {
			if (null == _textLabel) {
				_textLabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "No降順", 100, 300, (int)UIPanelManager.Depth.UNIT_STATUS);
				_textLabel.setFontSize(24);
				_textLabel.setFontColor(Color.white);
				_textLabel.setEffectOutline(Color.black);
				_textLabel.setWidth(100);
				_textLabel.setHeight(30);
				// _textLabel is already set at this point, so the getter used inside
				// SetButtonLabel returns it instead of creating another label.
				SetButtonLabel(WeaponSortWindow.SortType.ID_DESC);
			}
			return _textLabel;
		}
	}

	public void Open() {
		gameObject.SetActive(true);
		if ( null != textLabel ) {
			textLabel.gameObject.SetActive(true);
		}
	}

	public void Close() {
		if ( null != textLabel ) {
			textLabel.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}


	public void SetButtonLabel( WeaponSortWindow.SortType sortType ) {
		textLabel.setText( WeaponSortWindow.SORT_BUTTON_TEXT[ sortType ] );
	}
}

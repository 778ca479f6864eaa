/*
 * Creates option-window buttons from a prefab under a parent and labels them from a fixed text
 * table indexed by button id. CreateObject and CreateObject_2 differ only in the prefab they load.
 * Both go through create and then Init, which must run before decision, nonDecision, setLabel or
 * setBlank, since those use the label Init makes. open starts the button at zero height and scales
 * it to full size over 0.2 seconds.
 */
using UnityEngine;

/// <summary>
/// A row button of the option window. Its id picks the label text (setLabel changes it later);
/// the window listens to the button's own object for the press.
/// </summary>
public class UiOptionButton : MonoBehaviour
{
	// ボタンIDごとの文字
	private static readonly string[] LABEL_TEXT = {
		"戻る",				// 0
		"中断",				// 1
		"リタイア",			// 2
		"クリア条件",		// 3
		"",
		"",
		"",
		"",
		"振動　ON",			// 8
		"振動　OFF",		// 9
		"オプション",		// 10
		"戦闘アニメ　ON",	// 11
		"戦闘アニメ　OFF",	// 12
		"高速モード　ON",	// 13
		"高速モード　OFF",	// 14
		"ランキング",		// 15
		"強制クリア",		// 16
	};
	
	protected NGUILabel label;
	
	protected void Init( string _text )
	{
		label = NGUILabel.CreateObject( gameObject, _text, 0, 0, NGUILabel.ANCHOR_CENTER_MID );
		label.setFontSize( 26 );
		label.setFontColor( NGUILabel.COLOR_WHITE );
	}
	
	public static UiOptionButton CreateObject( GameObject _parent, int _id, float _x, float _y )
	{
		UiOptionButton button = (UiOptionButton)create( "Prefabs/MapUI/UiOptionButton", _parent, _x, _y ).GetComponent( "UiOptionButton" );
		button.Init( LABEL_TEXT[_id] );
		return button;
	}
	
	// 小さいボタン（戻る・デバッグ用）
	public static UiOptionButton CreateObject_2( GameObject _parent, int _id, float _x, float _y )
	{
		UiOptionButton button = (UiOptionButton)create( "Prefabs/MapUI/UiOptionButton_2", _parent, _x, _y ).GetComponent( "UiOptionButton" );
		button.Init( LABEL_TEXT[_id] );
		return button;
	}
	
	protected static GameObject create( string _path, GameObject _parent, float _x, float _y )
	{
		// With no parent yet, the local position equals (_x, _y, -1). Setting the parent keeps
		// world values, so the saved local position, rotation and scale are put back to place the
		// button at _x, _y within the parent.
		GameObject obj = (GameObject)Instantiate( Resources.Load( _path ), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		return obj;
	}
	
	public void open()
	{
		Util.set_scale( gameObject, 1, 0 );
		MyTween.Add( gameObject, 0.2f ).Scale( Vector3.one );
	}
	
	// 押した見た目
	public void decision()
	{
		label.setFontColor( NGUILabel.COLOR_ORANGE );
	}
	
	public void nonDecision()
	{
		label.setFontColor( NGUILabel.COLOR_WHITE );
	}
	
	public void setLabel( int _id )
	{
		// _id must index LABEL_TEXT. Ids 4 to 7 give empty text, and any id outside 0 to 16
		// throws.
		label.setText( LABEL_TEXT[_id] );
	}
	
	// 使えないボタン　文字を消す
	public void setBlank()
	{
		label.setText( "" );
	}
	
	public void setActive( bool _active )
	{
		gameObject.SetActive( _active );
	}
	
	public void destroy()
	{
		Destroy( gameObject );
	}
}

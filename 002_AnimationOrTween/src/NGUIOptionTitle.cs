/*
 * A header row made from a prefab. CreateObject parents it with the instantiated local transform
 * kept, then Init creates four labels through createLabel, which gives them all the same 24-point
 * white text with a black outline. The title sits centred at y 20. AP, gold and silver sit
 * left-anchored at x -200, 0 and 200 on y -20. Every label starts empty until its setter is
 * called, and the three value setters add a fixed prefix.
 */
using UnityEngine;

/// <summary>
/// The option window's title bar: the stage title with the action cost (AP), the gold and the
/// silver in hand.
/// </summary>
public class NGUIOptionTitle : MonoBehaviour
{
	private NGUILabel titleLabel;
	private NGUILabel apLabel;
	private NGUILabel goldLabel;
	private NGUILabel silverLabel;
	
	private void Init()
	{
		titleLabel = createLabel( "", 0, 20, NGUILabel.ANCHOR_CENTER_MID );
		apLabel = createLabel( "", -200, -20, NGUILabel.ANCHOR_LEFT_MID );
		goldLabel = createLabel( "", 0, -20, NGUILabel.ANCHOR_LEFT_MID );
		silverLabel = createLabel( "", 200, -20, NGUILabel.ANCHOR_LEFT_MID );
	}
	
	private NGUILabel createLabel( string _text, float _x, float _y, int _anc )
	{
		NGUILabel label = NGUILabel.CreateObject( gameObject, _text, _x, _y, _anc );
		label.setFontSize( 24 );
		label.setFontColor( NGUILabel.COLOR_WHITE );
		label.setEffectOutline( Color.black );
		return label;
	}
	
	public static NGUIOptionTitle CreateObject( GameObject _parent, float _x, float _y )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/NGUIOptionTitle" ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		// These are saved before parenting and written back, so (_x, _y, 0) becomes the offset
		// from the parent.
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		// GetComponent by type name returns a plain Component, hence the cast.
		NGUIOptionTitle title = (NGUIOptionTitle)obj.GetComponent( "NGUIOptionTitle" );
		title.Init();
		return title;
	}
	
	public void setText( string _text )
	{
		titleLabel.setText( _text );
	}
	
	public void setApText( string _text )
	{
		apLabel.setText( "AP " + _text );
	}
	
	public void setGoldText( string _text )
	{
		goldLabel.setText( "金塊 " + _text );
	}
	
	public void setSilverText( string _text )
	{
		silverLabel.setText( "銀貨 " + _text );
	}
}

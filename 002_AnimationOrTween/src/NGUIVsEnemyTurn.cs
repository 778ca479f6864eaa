using UnityEngine;

/// <summary>
/// The banner shown in a versus battle while the opponent acts (type 0) or prepares its sortie
/// (type 1). The game manager removes it when the wait ends.
/// </summary>
public class NGUIVsEnemyTurn : MonoBehaviour
{
	private static readonly string[] TEXT = { "相手の行動を待っています", "相手の出撃準備を待っています" };
	
	private void Init( int _type )
	{
		NGUILabel label = NGUILabel.CreateObject( gameObject, TEXT[_type], 0, 0, NGUILabel.ANCHOR_CENTER_MID );
		label.setFontColor( NGUILabel.COLOR_WHITE );
		label.setEffectOutline( Color.black );
		label.setFadeLoop();
	}
	
	public static NGUIVsEnemyTurn CreateObject( GameObject _parent, int _type )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/NGUIVsEnemyTurn" ), new Vector3( 0, 0, 0 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		NGUIVsEnemyTurn banner = (NGUIVsEnemyTurn)obj.GetComponent( "NGUIVsEnemyTurn" );
		banner.Init( _type );
		return banner;
	}
}

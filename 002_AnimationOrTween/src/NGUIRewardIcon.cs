using UnityEngine;

/// <summary>
/// One reward row of the stage clear reward window: the reward's icon, name and number. With the
/// effect flag the row pops in.
/// </summary>
public class NGUIRewardIcon : MonoBehaviour
{
	// Types 3 to 5 (silver coins, gold bars, experience) have no master row; the quest windows show them by these icons.
	private static readonly string[] MONEY_NAME = { "銀貨", "金塊", "経験値" };
	private static readonly string[] MONEY_ICON = { "coin_icon", "gold_icon", "EXP_icon" };

	private void Init( ItemData _data, bool _effectFlag )
	{
		UI2DSprite icon = (UI2DSprite)this.gameObject.GetComponent( typeof(UI2DSprite) );
		string name;
		if( _data.type == ItemData.TYPE_WEAPON )
		{
			WeaponMasterData.Data weaponData = WeaponMasterData.Get( _data.id );
			name = weaponData.name;
			icon.sprite2D = WeaponMasterData.GetIconSprite( weaponData.weaponType, weaponData.imageId );
		}
		else if( _data.type == ItemData.TYPE_ITEM )
		{
			ItemMasterData.Data itemData = ItemMasterData.Get( _data.id );
			name = itemData.name;
			icon.sprite2D = ItemMasterData.GetIconSprite( itemData.imageId );
		}
		else
		{
			name = MONEY_NAME[_data.type - DropData.TYPE_COIN];
			icon.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/" + MONEY_ICON[_data.type - DropData.TYPE_COIN] );
		}
		
		NGUILabel label = NGUILabel.CreateObject( gameObject, name + "　×" + _data.number, 60, 0, NGUILabel.ANCHOR_LEFT_MID );
		label.setFontColor( NGUILabel.COLOR_WHITE );
		label.setEffectOutline( Color.black );
		
		if( _effectFlag )
		{
			Util.set_scale( gameObject, 0, 0 );
			MyTween.Add( gameObject, 0.3f, 0, MyTween.Loop.ONCE ).Scale( Vector3.one );
		}
	}
	
	public static NGUIRewardIcon CreateObject( GameObject _parent, float _x, float _y, ItemData _data, bool _effectFlag )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/NGUIRewardIcon" ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		NGUIRewardIcon rewardIcon = (NGUIRewardIcon)obj.GetComponent( "NGUIRewardIcon" );
		rewardIcon.Init( _data, _effectFlag );
		return rewardIcon;
	}
}

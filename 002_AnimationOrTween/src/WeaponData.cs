/*
 * Builds the resource path of a battle weapon sprite from its sprite id, and loads the sliced
 * sprites for it through AssetBundleManager.
 */
using UnityEngine;

// 武器情報
public class WeaponData
{

    public WeaponData()
	{
    }
	
	// 武器画像取得
	static public Sprite[] getCharaSprite(int _weaponType, string _spriteId)
	{

		string pachFile = "Sprites/BattleWeapon";
		string fileName = "weaponSprite_" + _spriteId;

		// スプライト取得
		Sprite[] sprites = AssetBundleManager.instance.LoadSliceSpritesFromFileName(pachFile, fileName, ".png", false);

		return sprites;
	}

	// 読み込むアセットバンドルのファイル名を取得する
	static public string getLoadAssetBundleFileName(int _weaponType, string _spriteId)
	{

		string directory = "Sprites/BattleWeapon";

		// For example, sprite id "12" gives "Sprites/BattleWeapon/weaponSprite_12.png", the same
		// folder, name and extension that getCharaSprite loads.
		string dataName =  directory + "/weaponSprite_" + _spriteId + ".png";

		return dataName;
	}
}

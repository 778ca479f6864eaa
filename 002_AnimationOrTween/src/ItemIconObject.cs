/*
 * Builds a reward icon from a prefab with three SpriteRenderer children (icon, frame and
 * background) and fills them according to the reward type. CreateObject instantiates the prefab
 * under a given parent and calls Init, which collects the renderers into spList and passes them to
 * SetRewardSprite. layerUp and setFrameActive work on that list afterwards, so Init must run
 * before either.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 報酬情報のアイコン
/// </summary>
public class ItemIconObject : MonoBehaviour {

    /// <summary>
    /// Target size handed to Util.getTargetSizeSpriteScale for every non-null sprite.
    /// </summary>
    const float ICON_SIZE = 50f;

    /// <summary>
    /// Renderers held in the fixed order icon, frame, background; setFrameActive depends on index 1
    /// being the frame.
    /// </summary>
    List<SpriteRenderer> spList;

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start () {

    }
	
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update () {
	
    }

    /// <summary>
    /// 報酬情報の初期化
    /// </summary>
    public void Init(int _type, int _id) {

        spList = new List<SpriteRenderer>();

        SpriteRenderer iconRender = (SpriteRenderer)transform.FindChild("icon").GetComponent("SpriteRenderer");
        spList.Add(iconRender);
        SpriteRenderer frameRender = (SpriteRenderer)transform.FindChild("frame").GetComponent("SpriteRenderer");
        spList.Add(frameRender);
        SpriteRenderer bgRender = (SpriteRenderer)transform.FindChild("iconBg").GetComponent("SpriteRenderer");
        spList.Add(bgRender);

        SetRewardSprite(iconRender, frameRender, bgRender, _type, _id);
    }

    /// <summary>
    /// オブジェクト作成
    /// </summary>
    public static ItemIconObject CreateObject(GameObject _parent, float _x, float _y, int _type, int _id) {

        // Created at (_x, _y, -1) with the parent's local rotation; the local values are then
        // recorded, reparented and restored so those coordinates end up relative to _parent.
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Common/ItemIconObject"), new Vector3(_x, _y, -1), _parent.transform.localRotation);

        var pos = obj.transform.localPosition;
        var rot = obj.transform.localRotation;
        var scale = obj.transform.localScale;

        obj.transform.parent = _parent.transform;

        obj.transform.localPosition = pos;
        obj.transform.localRotation = rot;
        obj.transform.localScale = scale;

        ItemIconObject window = (ItemIconObject)obj.GetComponent("ItemIconObject");
        window.Init(_type, _id);

        return window;
    }

    /// <summary>
    /// 報酬情報のスプライト設定
    /// </summary>
    private void SetRewardSprite(SpriteRenderer _spRenderer, SpriteRenderer _spFrameRenderer, SpriteRenderer _spBg,
                                 int type, int id) {

        Sprite iconSp  = null;
        Sprite iconFrameSp = null;
        Sprite iconBgSp = null;

        // Weapons and items get all three sprites from master data, with the frame chosen by
        // rarity; coin, gold and EXP get only an icon; NONE gets only a background; any other type
        // gets none.
        switch(type) {
            case DropData.TYPE_WEAPON:                              // 武器
                WeaponMasterData.Data weaponData = WeaponMasterData.Get(id);
	            iconSp = WeaponMasterData.GetIconSprite(weaponData.weaponType , weaponData.imageId);
                iconFrameSp = WeaponMasterData.GetIconFrameSprite(weaponData.rare);
                iconBgSp = WeaponMasterData.GetIconBgSprite(weaponData);
                break;
            case DropData.TYPE_ITEM:                                // アイテム
                ItemMasterData.Data itemData = ItemMasterData.Get(id);
	            iconSp = ItemMasterData.GetIconSprite( itemData.imageId);
                iconFrameSp = ItemMasterData.GetIconFrameSprite(itemData.rare);
                iconBgSp = ItemMasterData.GetIconBgSprite(itemData);
                break;
            case DropData.TYPE_COIN:                                // コイン
				iconSp = Resources.Load< Sprite >("Sprites/ItemIcon/coin_icon");
                break;
            case DropData.TYPE_GOLD:                                // ゴールド
				iconSp = Resources.Load< Sprite >("Sprites/ItemIcon/gold_icon");
                break;
            case DropData.TYPE_EXP:                                 // 経験値
				iconSp = Resources.Load< Sprite >("Sprites/ItemIcon/EXP_icon");
                break;
            case DropData.TYPE_NONE:                               // なし
                iconBgSp = ItemMasterData.GetIconNormalBgSprite();
                break;
        }

        // Null sprites are assigned too, which clears any sprite the prefab renderer held.
        _spRenderer.sprite = iconSp;
        _spFrameRenderer.sprite = iconFrameSp; 
        _spBg.sprite = iconBgSp;

        // Each renderer with a sprite is scaled uniformly to fit ICON_SIZE; a renderer whose
        // sprite is null keeps its prefab scale.
        if(iconSp != null) {
            float scale = Util.getTargetSizeSpriteScale(iconSp, ICON_SIZE);
            _spRenderer.transform.localScale = Vector3.one * scale;
        }
        if(iconFrameSp != null) {
            float scale = Util.getTargetSizeSpriteScale(iconFrameSp, ICON_SIZE);
            _spFrameRenderer.transform.localScale = Vector3.one * scale;
        }
        if(iconBgSp != null) {
            float scale = Util.getTargetSizeSpriteScale(iconBgSp, ICON_SIZE);
            _spBg.transform.localScale = Vector3.one * scale;
        }

    }

    /// <summary>
    /// Adds 100 to the sortingOrder of all three renderers on each call, so the effect stacks: two
    /// calls raise them 200 above the prefab order.
    /// </summary>
    public void layerUp() {
        for(int i=0; i<spList.Count; ++i) {
            SpriteRenderer temp = spList[i];
            temp.sortingOrder += 100;
        }
    }

    /// <summary>
    /// Toggles only the frame child and leaves the icon and background visible.
    /// </summary>
    public void setFrameActive(bool _active) {
        spList[1].gameObject.SetActive(_active);
    }

}

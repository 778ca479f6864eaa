/*
 * Shows an item, weapon or coin icon with its background. CreateObject instantiates the prefab
 * under a parent and calls Init. Init finds three child sprites and picks the icon and background
 * sprites by the get type, taking them from the matching master data. It then fades all three in
 * from transparent.
 */
using UnityEngine;

public class NGUIItemIconObject : MonoBehaviour {
    private UI2DSprite iconSp;
    private UI2DSprite iconBgSp;
    private UI2DSprite iconBgFrameSp;

    /// <summary>
    /// Stored by Init; the sprites are chosen only once, there.
    /// </summary>
    int itemType = 0;
    int itemId = 0;

	// Use this for initialization
	void Start () {
	
	}

    private void Init(int _itemType, int _itemId)
    {
        this.itemType = _itemType;
        this.itemId = _itemId;

        // Children named IconSp, IconBgSp and IconBgFrameSp must exist in the prefab, or FindChild
        // returns null and the chained gameObject access throws.
        iconSp = this.transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>() as UI2DSprite;
        iconBgSp = this.transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>() as UI2DSprite;
        iconBgFrameSp = this.transform.FindChild("IconBgFrameSp").gameObject.GetComponent<UI2DSprite>() as UI2DSprite;

        Sprite itemIcon = null;
        Sprite bgIcon = null;

        // アイテム
        if (itemType == (int)DefineSet.GET_TYPE.ITEM)
        {
            // The master record's imageId selects the icon, while the background is derived from
            // the whole record.
            ItemMasterData.Data data = ItemMasterData.Get(itemId);
            itemIcon = ItemMasterData.GetIconSprite(data.imageId);
            bgIcon   = ItemMasterData.GetIconBgSprite(data);
        }
        // ウェポン
        else if (itemType == (int)DefineSet.GET_TYPE.WEAPON)
        {
            WeaponMasterData.Data data = WeaponMasterData.Get(itemId);
            // Weapon icons depend on weaponType as well as imageId.
            itemIcon = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
            bgIcon = WeaponMasterData.GetIconBgSprite(data);
        }
        else if (itemType == (int)DefineSet.GET_TYPE.COIN)
        {
            // コインアイコン
            itemIcon = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
            bgIcon = ItemMasterData.GetIconNormalBgSprite();
        }

        // データをセット
        iconSp.sprite2D = itemIcon;
        iconBgSp.sprite2D = bgIcon;


        // 透明からフェードイン
        MyTween.Add(this.iconSp.gameObject,
                0.3f).FadeUIWidget( 0f,1f);

        MyTween.Add(this.iconBgSp.gameObject,
                0.3f).FadeUIWidget( 0f,1f);

        MyTween.Add(this.iconBgFrameSp.gameObject,
                0.3f).FadeUIWidget( 0f,1f);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// 作成
    /// </summary>
    public static NGUIItemIconObject CreateObject(GameObject _parent, float _x, float _y,int _itemType, int _itemId)
    {
        string path = "Prefabs/Common/NGUIItemIconObject";

        // 本体作成
        GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load(path),new Vector3(_x,_y,0),_parent.transform.localRotation);
        Vector3 setPos = obj.transform.localPosition;
        Quaternion setRot = obj.transform.localRotation;
        Vector3 setScale = obj.transform.localScale;
        obj.transform.parent = _parent.transform;
        obj.transform.localPosition = setPos;
        obj.transform.localRotation = setRot;
        obj.transform.localScale = setScale;

        //スクリプト取得
        NGUIItemIconObject script = obj.GetComponent<NGUIItemIconObject>();
        script.Init(_itemType, _itemId);

        //戻り値
        return script;
    }
}

/*
 * Shows one row of the weapon composition list: a prefab instance with four child sprites plus
 * text labels showing one recipe's weapon stats, price and success rate. CreateObject instantiates
 * and reparents the prefab, then Init finds the sprites, hooks the window sprite's release event,
 * places the row by its index and builds the labels. SetData fills in or hides everything for a
 * recipe and shows an OK or NG icon depending on whether money and all five materials suffice.
 * Releasing the window sprite reports the row's index to the listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponCompositionListContainer : MonoBehaviour
{
    /// <summary>
    /// Target size passed to Util.getTargetSizeSpriteScale when scaling the weapon icon in SetData.
    /// </summary>
    private const float ICON_SIZE = 60;

    /// <summary>
    /// Rows stack downward from this base: index 0 sits at y 200, index 1 at 70 and index 2 at -60.
    /// </summary>
    private const int BASE_POS_Y = 200;
    private const int OFFSET_POS_Y = 130;

    /// <summary>
    /// The callback receives only the row index, so the receiver must map it back to its own recipe
    /// list.
    /// </summary>
    public interface EventListner
    {
        void SelectComposition(int index);
    }
    // イベントコールバック.
    private EventListner listner = null;
    // 現在表示してるコンポジションのインデックス.
    private int index = 0;
    // 現在表示しているコンポジション情報.
    private WeaponCompMasterData.Data compData = null;

    // 表示スプライトリスト.
    enum SpriteIndex
    {
        WINDOW,
        WEAPON,
        ICON_OK,
        ICON_NG,
    }
    /// <summary>
    /// Filled in Init by looking up child objects by name, so the prefab must contain all four
    /// children.
    /// </summary>
    private Dictionary<SpriteIndex, SpriteRenderer> dicSprite = new Dictionary<SpriteIndex, SpriteRenderer>();

    // 表示テキストリスト.
    enum TextIndex
    {
        NAME,
        TYPE,
        LV_LIMIT,
        LV_LIMIT_VALUE,
        USE_COUNT,
        USE_COUNT_VALUE,
        ATK,
        ATK_VALUE,
        CRT,
        CRT_VALUE,
        HIT,
        HIT_VALUE,
        RNG,
        RNG_VALUE,
        PRICE,
        PRICE_VALUE,
        SUCCESS_RATE,
    }
    /// <summary>
    /// Labels are created on the global UI panel, not under this row, so their positions come from
    /// the row's localPosition at creation time.
    /// </summary>
    private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

    /// <summary>
    /// Dictionary.Add throws on duplicate keys, so Init may run only once per instance.
    /// </summary>
    public void Init(EventListner listner, int index)
    {
        dicSprite.Add(SpriteIndex.WINDOW, transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>());
        dicSprite.Add(SpriteIndex.WEAPON, transform.FindChild("WeaponSp").gameObject.GetComponent<SpriteRenderer>());
        dicSprite.Add(SpriteIndex.ICON_OK, transform.FindChild("IconOkSp").gameObject.GetComponent<SpriteRenderer>());
        dicSprite.Add(SpriteIndex.ICON_NG, transform.FindChild("IconNgSp").gameObject.GetComponent<SpriteRenderer>());
        // Releasing the window sprite is what triggers OnButtonComposition.
        MyEventListener.Get(dicSprite[SpriteIndex.WINDOW].gameObject).onUp = this.OnButtonComposition;

        this.listner = listner;
        this.index = index;

        // Must come before CreateText, which reads transform.localPosition to place every label.
        InitPos();

        CreateText();
    }

    public void InitPos()
    {
        // For example, index 3 gives 200 - 130 * 3 = -190. This also resets z to 0.
        transform.localPosition = new Vector3(0, BASE_POS_Y - OFFSET_POS_Y * index, 0);
    }

    /// <summary>
    /// The text labels live on the UI panel, so they are removed explicitly. The one-argument call
    /// resolves to UnityEngine.Object.Destroy, not this method.
    /// </summary>
    public void Destroy()
    {
        foreach (var val in dicText)
        {
            Destroy(val.Value.gameObject);
        }
        dicText.Clear();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stores the recipe first, so that SetTextActive can see whether data is present.
    /// </summary>
    public void SetData(WeaponCompMasterData.Data compData)
    {
        this.compData = compData;

        if (compData == null)
        {
            // With compData stored as null, any later SetTextActive(true) does nothing until real
            // data arrives.
            SetTextActive(false);
            foreach (var val in dicSprite.Values)
            {
                val.gameObject.SetActive(false);
            }
        }
        else
        {
            // Shows all sprites here; the OK/NG branch below then hides one of the two icons.
            foreach (var val in dicSprite.Values)
            {
                val.gameObject.SetActive(true);
            }
            WeaponMasterData.Data weaponData = WeaponMasterData.Get(compData.weaponId);
            // priceType 1 compares against hand money, and any other value compares against charge
            // money. For example, money 500 against price 300 makes isMonetf true.
            int money = compData.priceType == 1 ? UserLegionData.Get().getMoneyHand() : UserLegionData.Get().getChargeMoneyHand();
            bool isMonetf = money >= compData.price;

            dicText[TextIndex.NAME].setText(weaponData.name);
            // weaponType is used directly as an index into the type-name table.
            dicText[TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[weaponData.weaponType]);
            dicText[TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(weaponData.equipLv));

            // A negative counter means unlimited durability and shows ∞. Otherwise full durability
            // is shown, e.g. 30 gives "30/30".
            if (weaponData.maxUseCounter >= 0)
            {
                dicText[TextIndex.USE_COUNT_VALUE].setText(weaponData.maxUseCounter + "/" + weaponData.maxUseCounter);
            }
            else
            {
                dicText[TextIndex.USE_COUNT_VALUE].setText("∞");
            }
            dicText[TextIndex.ATK_VALUE].setText(weaponData.attack.ToString());
            dicText[TextIndex.CRT_VALUE].setText(weaponData.spHit.ToString());
            dicText[TextIndex.HIT_VALUE].setText(weaponData.hitAttack.ToString());
            // Equal ends show a single number. Otherwise both are joined, e.g. min 1 and max 3
            // give "1～3".
            dicText[TextIndex.RNG_VALUE].setText(weaponData.rangeMin == weaponData.rangeMax ? weaponData.rangeMin.ToString() : weaponData.rangeMin + "～" + weaponData.rangeMax);
            // The unit text follows the same priceType switch as the money check above, with 1
            // selecting the first form.
            dicText[TextIndex.PRICE_VALUE].setText(compData.priceType == 1 ? "銀貨 " + compData.price + "枚" : "金塊 " + compData.price + "個");
            // An unaffordable price turns red, independent of whether materials are sufficient.
            dicText[TextIndex.PRICE_VALUE].setFontColor(isMonetf ? Color.white : DefineData.FONT_RED);
            dicText[TextIndex.SUCCESS_RATE].setText("成功確率 " + compData.successRate + "％");
            // 素材満たしてるかチェック.
            bool isMatMonetf =
                (isMonetf &&
                    WeaponCompMasterData.Get.CheckMat(compData.mat1Type, compData.mat1Id, compData.mat1Num)
                    && WeaponCompMasterData.Get.CheckMat(compData.mat2Type, compData.mat2Id, compData.mat2Num)
                    && WeaponCompMasterData.Get.CheckMat(compData.mat3Type, compData.mat3Id, compData.mat3Num)
                    && WeaponCompMasterData.Get.CheckMat(compData.mat4Type, compData.mat4Id, compData.mat4Num)
                    && WeaponCompMasterData.Get.CheckMat(compData.mat5Type, compData.mat5Id, compData.mat5Num)
                );
            // The && chain short-circuits: if money is short, no CheckMat call runs. All five
            // material checks must pass for the OK icon.
            if (isMatMonetf)
            {
Debug.Log("ABC_1");
                // リソース充分．表示OK．表示NG.
                dicSprite[SpriteIndex.ICON_OK].gameObject.SetActive(true);
                // Exactly one of the two status icons stays visible in either branch.
                dicSprite[SpriteIndex.ICON_NG].gameObject.SetActive(false);
            }
            else
            {
Debug.Log("ABC_2");
                // リソース不足．表示OFF．表示NG.
                dicSprite[SpriteIndex.ICON_OK].gameObject.SetActive(false);
                dicSprite[SpriteIndex.ICON_NG].gameObject.SetActive(true);
            }

            // 武器アイコン読み込み.
            Sprite sp = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);
            // The icon is reloaded on every SetData call, so it always matches the current weapon
            // type and image id.
            dicSprite[SpriteIndex.WEAPON].sprite = sp;
            // The uniform scale makes the sprite fit ICON_SIZE whatever the source sprite's pixel
            // size is.
            float scale = Util.getTargetSizeSpriteScale(sp, ICON_SIZE);
            dicSprite[SpriteIndex.WEAPON].transform.localScale = Vector3.one * scale;

            // Labels are shown only after every value has been written, so stale text from a
            // previous recipe is never visible.
            SetTextActive(true);
        }
    }

    private void FontFadeIn(NGUILabel label)
    {
        MyTween tween = MyTween.Add(label.gameObject, 0.5f, 0);
        tween.FadeUIWidget(1);
        tween.OnFinish += () =>
        {
            FontFadeOut(label);
        };
    }

    private void FontFadeOut(NGUILabel label)
    {
        MyTween tween = MyTween.Add(label.gameObject, 1, 2);
        tween.FadeUIWidget(0);
        tween.OnFinish += () =>
        {
            FontFadeIn(label);
        };
    }

    private void CreateText()
    {
        // Positions are read once here; later changes to the row's position do not move the
        // labels.
        Vector3 pos = transform.localPosition;
		
        var obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 200f, pos.y + 26f, 3);
        obj.setFontSize(24);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(250);
        obj.setHeight(30);
        // Every label starts hidden and stays hidden until SetData receives non-null data.
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.NAME, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 255f, pos.y - 40.0f, 5);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(75);
        obj.setHeight(23);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.TYPE, obj);

		
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 190.0f, pos.y - 8.0f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(100);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.LV_LIMIT, obj);
		
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 75.0f, pos.y - 8.0f, 5);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(120);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.LV_LIMIT_VALUE, obj);

        // Caption labels get fixed text here, while the paired value labels start empty and are
        // filled by SetData.
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "耐久度", pos.x - 190.0f, pos.y - 30.0f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(100);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.USE_COUNT, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 75.0f, pos.y - 30.0f, 5);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(100);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.USE_COUNT_VALUE, obj);

        // Stat captions and values form a two-column grid: attack and hit on the left, crit and
        // range on the right, with values offset 115 or 107 to the right.
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "攻撃", pos.x - 15.0f, pos.y - 6.0f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.ATK, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 100f, pos.y - 6.0f, 4);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.ATK_VALUE, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "命中", pos.x - 15.0f, pos.y - 32f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.HIT, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 100f, pos.y - 32f, 4);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.HIT_VALUE, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "会心", pos.x + 117f, pos.y - 6.0f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.CRT, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 224f, pos.y - 6.0f, 4);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.CRT_VALUE, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "範囲", pos.x + 117f, pos.y - 32f, 3);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.RNG, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 224f, pos.y - 32f, 4);
        obj.setFontSize(18);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(64);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.RNG_VALUE, obj);

        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "制作費", pos.x + 60 /* 武器画像のサイズ */, pos.y + 34f, 3);
        obj.setFontSize(16);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(80);
        obj.setHeight(20);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.PRICE, obj);

        // The price value shares the name row's y (+26) and is placed at the far right.
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 238f, pos.y + 26f, 4);
        obj.setFontSize(20);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(120);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.PRICE_VALUE, obj);

        // The success rate sits lowest, 57 below the row centre, at the same x as the price value.
        obj = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 238f, pos.y - 57f, 4);
        obj.setFontSize(20);
        obj.setFontColor(UnityEngine.Color.white);
        obj.setEffectOutline(UnityEngine.Color.black);
        obj.setWidth(120);
        obj.setHeight(26);
        obj.gameObject.SetActive(false);
        dicText.Add(TextIndex.SUCCESS_RATE, obj);
    }

    /// <summary>
    /// Hiding always proceeds, but showing is refused while no recipe is set.
    /// </summary>
    public void SetTextActive(bool active)
    {
        if (active && compData == null)
        {
            return;
        }
        foreach (var val in dicText)
        {
            val.Value.gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Loads the prefab from Resources and instantiates it at world (0, 0, -1) with the parent's
    /// local rotation, before reparenting.
    /// </summary>
    public static WeaponCompositionListContainer CreateObject(GameObject parent, WeaponCompositionListContainer.EventListner listner, int index)
    {
        string resobjname = "Prefabs/SceneWeaponClaft/WeaponCompositionListContainer";
        GameObject obj = (GameObject)Instantiate(Resources.Load(resobjname), new Vector3(0.0f, 0.0f, -1f), parent.transform.localRotation);
        // 座標系を引き継いでおく（極力使わないようにすること）
        Vector3 pos = obj.transform.localPosition;
        Quaternion rot = obj.transform.localRotation;
        Vector3 scl = obj.transform.localScale;
        // Assigning transform.parent keeps the world pose and rewrites the local values. Restoring
        // the saved values makes the prefab's own pose relative to the new parent.
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = rot;
        obj.transform.localScale = scl;
        WeaponCompositionListContainer script = obj.GetComponent<WeaponCompositionListContainer>();

        // Init immediately overrides the restored localPosition through InitPos, so the row ends
        // at its index-based position.
        script.Init(listner, index);

        return script;
    }

    /// <summary>
    /// ボタンイベントコールバック.
    /// </summary>
    private void OnButtonComposition(GameObject _go)
    {
        // Without a listener, releasing the window does nothing.
        if (listner != null)
        {
            listner.SelectComposition(index);
        }
    }
}

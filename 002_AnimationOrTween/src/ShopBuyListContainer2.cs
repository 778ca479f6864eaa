/*
 * Runs one row of a shop purchase list: a prefab instance that shows an item or weapon entry as
 * sprites plus labels, slides in on open, and turns touch and horizontal drags into listener
 * calls. CreateObject instantiates and parents the row, then Init caches the child sprites, hooks
 * the input callbacks and builds the labels. SetData then fills or hides the row. Open and Close
 * run a small state machine that Update advances through timers. The labels live under a shared UI
 * root rather than under the row, so every path that removes the row also destroys them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// SHOP一覧のコンテナ
/// </summary>
public class ShopBuyListContainer2 : MonoBehaviour
{
    //==========================================
    private static readonly Vector2 COLLIDER_SIZE = new Vector2(700, 120);
    //==========================================

	// 内部クラス
	public interface EventListner
	{
        // コンテナへタッチ
		void OnEventTouchContainer(ShopData.Data shopData);

        // ドラッグ開始
        void OnEventContainerDragStart(int index, BoxCollider2D collider);
        // ドラッグ中
        void OnEventContainerDrag(Vector2 delta);
        // リリース
        void OnEventContainerRelease();
	}

    /// <summary>
    /// Row lifecycle: NONE is idle, START waits for the slide-in before showing text, WAIT is fully
    /// shown, and CLOSE waits before the object is destroyed.
    /// </summary>
    private enum State
    {
        NONE = 0,
        START,
        WAIT,
        CLOSE,
    }
    
    /// <summary>
    /// Keys into dicText. Entries from ATK onward are only made visible for weapons by
    /// SetTextActive.
    /// </summary>
    private enum TextIndex
    {
        NAME = 0,
        TYPE,
        RARE,
        RARE_VALUE,
        PRICE,
        PRICE_VALUE,
        USE_NUM,
        USE_NUM_VALUE,
        DETAIL,
        // 武器専用
        ATK,
        ATK_VALUE,
        HIT,
        HIT_VALUE,
        CRT,
        CRT_VALUE,
        RANGE,
        RANGE_VALUE,
    }

    /// <summary>
    /// Target pixel size passed to Util.getTargetSizeSpriteScale for the icon; also used as the
    /// width of the weapon stat labels.
    /// </summary>
    private const int ICON_SIZE = 64;
    private const int ICON_BG_SIZE = 84;
    private SpriteRenderer itemWindowSp = null;
    private SpriteRenderer weaponWindowSp = null;
    private SpriteRenderer iconSp = null;
    private SpriteRenderer iconBgSp = null;
    /// <summary>
    /// Holds one label per TextIndex, filled by CreateText. Lookups elsewhere index it directly, so
    /// it must stay populated until the row closes.
    /// </summary>
    private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
    /// <summary>
    /// Shared parent for the labels, looked up on the global UI panel rather than under this row.
    /// </summary>
    private GameObject textLabelRoot = null;

    private State state = State.NONE;
    /// <summary>
    /// Timer polled by Update during START and CLOSE. It is replaced each time one of those states
    /// starts.
    /// </summary>
    private WaitTimeObject waitTime = null;

	private EventListner listner = null;
    private ShopData.Data shopData = null;
    /// <summary>
    /// Used both to stagger the slide-in per row and as the value reported to the listener at drag
    /// start.
    /// </summary>
    private int index = -1;      // 最初の位置インデックス
    private bool dragFlg = false;       // ドラッグ中かどうか
    /// <summary>
    /// Sums horizontal drag deltas until they cross the ±15 threshold that turns a touch into a
    /// drag.
    /// </summary>
    private float dragValue = 0;        // 判定用のドラッグ蓄積値
    private Vector3 initPos = Vector3.zero;      // 初期位置


    // 初期化
    private void Init(EventListner listner, int index, Vector3 initPos)
    {
        // Called from CreateObject right after instantiation, so the transform already sits at its
        // initial position when CreateText reads it.
        this.listner = listner;
        this.index = index;
        this.initPos = initPos;
        

        // Labels are created under this root, so they do not move with the row's transform.
        textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

        itemWindowSp = this.transform.FindChild("ItemWindowSp").gameObject.GetComponent<SpriteRenderer>();
        weaponWindowSp = this.transform.FindChild("WeaponWindowSp").gameObject.GetComponent<SpriteRenderer>();
        iconSp = this.transform.FindChild("IconSp").gameObject.GetComponent<SpriteRenderer>();
        iconBgSp = this.transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>();

        // Release goes to OnEventTouch, which either ends a drag or reports a tap. Click only
        // resets the drag accumulator.
        MyEventListener.Get(gameObject).onUp = OnEventTouch;
        MyEventListener.Get(gameObject).onClick = OnEventClick;
        MyEventListener.Get(gameObject).onDrag = OnEventDrag;
        MyEventListener.Get(gameObject).onHover = OnEventHover;

        CreateText();
        
        // The row starts hidden and is only shown once SetData receives non-null data.
        gameObject.SetActive(false);
        
        state = State.NONE;
    }

    /// <summary>
    /// Only START and CLOSE poll the timer. Reaching NONE from CLOSE triggers destruction inside
    /// FinishState.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case State.START:
                {
                    if (waitTime.checkWaitTime())
                    {
                        SetState(State.WAIT);
                    }
                }
                break;
            case State.WAIT:
                break;
            case State.CLOSE:
                {
                    if (waitTime.checkWaitTime())
                    {
                        SetState(State.NONE);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Exit actions of the old state run before the field changes, and entry actions of the new
    /// state run after. nextState is passed to FinishState but not read there.
    /// </summary>
    private void SetState(State nextState)
    {
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    private void FinishState(State nextState)
    {
        switch (state)
        {
            // Text is revealed only when START finishes, after the slide-in delay has elapsed.
            case State.START:
                {
                    // テキストを表示する
                    SetTextActive(true);
                }
                break;
            case State.WAIT:
                break;
            case State.CLOSE:
                {
                    // Leaving CLOSE, which happens only when its timer reaches NONE, is what
                    // destroys the row.
                    Destroy(gameObject);
                }
                break;
            default:
                break;
        }
    }

    private void StartState()
    {
        switch (state)
        {
            case State.START:
                {
                    // The row is placed off to the side at x = 800, with text hidden. The labels
                    // do not follow the tween, so showing them mid-slide would leave them detached
                    // from the row.
                    gameObject.SetActive(true);

                    // テキストを非表示にする
                    SetTextActive(false);
                    
                    var tPos = initPos;
                    tPos.x = 800;
                    transform.localPosition = tPos;

                    // The delay grows by 0.1 s per row. For index 2 it is 0.3 + 0.2 = 0.5, so rows
                    // slide in one after another.
                    float wait = 0.3f + 0.1f * index;
                    MyTween.Add(gameObject, 0.3f, wait).Move(initPos);

                    // ちょっと待つ
                    waitTime = WaitTimeObject.startTime(0.6f + 0.1f * index);
                }
                break;
            case State.WAIT:
                break;
            case State.CLOSE:
                {
                    // The labels are destroyed and the dictionary is emptied at the start of the
                    // close. The object itself is destroyed 0.3 s later, when the timer ends
                    // CLOSE.
                    foreach (var text in dicText.Values)
                    {
                        Destroy(text.gameObject);
                    }
                    dicText.Clear();

                    // ちょっと待つ
                    waitTime = WaitTimeObject.startTime(0.3f);
                }
                break;
            default:
                break;
        }
    }
    
    // 表示
    public void SetActive(bool _active)
    {
        // A row without data is always hidden, whatever the caller asks for.
        bool active = _active && (shopData != null);

        SetTextActive(active);

        gameObject.SetActive(active);

    }

    /// <summary>
    /// 生成
    /// </summary>
    private void CreateText()
    {
        dicText.Clear();

        NGUILabel label = null;

        // Positions use the row's world position at creation time. For example, the name label
        // sits 210 left of and 25 above the row's centre.
        Vector3 tPos = transform.position;
        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x - 210, tPos.y + 25, 3);
        label.setFontSize(20);
        label.setWidth(200);
        label.setHeight(26);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        dicText.Add(TextIndex.NAME, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x - 260, tPos.y - 42, 5);
        label.setFontSize(18);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(80);
        label.setHeight(26);
        dicText.Add(TextIndex.TYPE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "レアリティ", tPos.x - 200, tPos.y - 10, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(100);
        label.setHeight(26);
        dicText.Add(TextIndex.RARE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x - 80, tPos.y - 10, 5);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(120);
        label.setHeight(26);
        dicText.Add(TextIndex.RARE_VALUE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "価格", tPos.x, tPos.y + 25, 3);
        label.setFontSize(18);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(52);
        label.setHeight(26);
        dicText.Add(TextIndex.PRICE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 50, tPos.y + 25, 3);
        label.setFontSize(20);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(150);
        label.setHeight(25);
        dicText.Add(TextIndex.PRICE_VALUE, label);


        // In SetTextActive, DETAIL is the only label hidden for weapons, where the stat labels
        // take its place.
        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 4, tPos.y - 3, 0);
        label.setFontSize(18);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(250);
        label.setHeight(40);
        dicText.Add(TextIndex.DETAIL, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x - 200, tPos.y - 30, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(100);
        label.setHeight(26);
        dicText.Add(TextIndex.USE_NUM, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x - 80, tPos.y - 30, 5);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(100);
        label.setHeight(26);
        dicText.Add(TextIndex.USE_NUM_VALUE, label);




        // The stat captions and values below are only shown for weapons. The value labels sit 115
        // to the right of their captions.
        label = NGUILabel.CreateObject(textLabelRoot, "攻撃", tPos.x, tPos.y - 8, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.ATK, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 115, tPos.y - 8, 4);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.ATK_VALUE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "命中", tPos.x, tPos.y - 34, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.HIT, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 115, tPos.y - 34, 4);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.HIT_VALUE, label);


        label = NGUILabel.CreateObject(textLabelRoot, "会心", tPos.x + 135, tPos.y - 8, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.CRT, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 240, tPos.y - 8, 4);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.CRT_VALUE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "射程", tPos.x + 135, tPos.y - 34, 3);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.RANGE, label);

        label = NGUILabel.CreateObject(textLabelRoot, "", tPos.x + 240, tPos.y - 34, 4);
        label.setFontSize(16);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(ICON_SIZE);
        label.setHeight(20);
        dicText.Add(TextIndex.RANGE_VALUE, label);
    }

    /// <summary>
    /// コライダーの有効状態の設定
    /// </summary>
    /// <param name="enable"></param>
    public void SetColliderEnable(bool enable)
    {
        // Leaves the drag bookkeeping untouched and only toggles hit detection.
        gameObject.collider2D.enabled = enable;
    }

    /// <summary>
    /// データがあるかどうか
    /// </summary>
    /// <returns></returns>
    public bool CheckNoneShopData()
    {
        // Returns true when a ShopData entry is assigned, and false for an empty row.
        return (shopData != null);
    }

    public void Open()
    {
        // Only rows already shown by SetData with data play the slide-in.
        if (gameObject.activeSelf)
        {
            SetState(State.START);
        }
    }

    public void Close()
    {
        // A visible row animates out through CLOSE. A hidden row skips the timer, and its labels
        // and object are destroyed at once.
        if (gameObject.activeSelf)
        {
            SetState(State.CLOSE);
        }
        else
        {
            foreach (var text in dicText.Values)
            {
                Destroy(text.gameObject);
            }
            dicText.Clear();
            Destroy(gameObject);
        }
    }


    /// <summary>
    /// itemType 2 fills item text and 1 fills weapon text. Any data makes the labels and body
    /// visible.
    /// </summary>
    public void SetData(ShopData.Data shopData)
    {
        this.shopData = shopData;

        
        if (shopData != null)
        {

            if (shopData.itemType == 2)
            {
                SetItemData();

            }
            else if (shopData.itemType == 1)
            {
                SetWeaponData();
            }


            // テキストの表示
            SetTextActive(true);

            // 本体の表示
            gameObject.SetActive(true);
        }
        else
        {
            // テキストの非表示
            SetTextActive(false);
            // Clearing the sprites prevents a previous entry's icon from reappearing if the row is
            // reused.
            iconSp.sprite = null;
            iconBgSp.sprite = null;

            // 本体の非表示
            gameObject.SetActive(false);
        }
        
        // コライダーはshopData-が存在する場合のみ
        gameObject.collider2D.enabled = (shopData != null);
    }
    
    // アイテムのテキストを設定する
    private void SetItemData()
    {
        // Only one window frame is shown at a time: the item frame here, the weapon frame in
        // SetWeaponData.
        itemWindowSp.gameObject.SetActive(true);
        weaponWindowSp.gameObject.SetActive(false);

        var data = ItemMasterData.Get(shopData.itemId);

        dicText[TextIndex.NAME].setText(data.name);
        dicText[TextIndex.TYPE].setText(DefineData.ITEM_TYPE_NAMES[data.resultType]);
        dicText[TextIndex.RARE].setText("レアリティ");
        dicText[TextIndex.RARE_VALUE].setText( ItemMasterData.getReaeString(data.rare) );

        // priceType 1 is shown as silver coins, and any other value as gold nuggets. A price of
        // 300 with type 1 becomes "銀貨 300枚".
        if (shopData.priceType == 1)
        {
            dicText[TextIndex.PRICE_VALUE].setText("銀貨 " + shopData.price + "枚");
        }
        else
        {
            dicText[TextIndex.PRICE_VALUE].setText("金塊 " + shopData.price + "個");
        }

        dicText[TextIndex.DETAIL].setText(data.info);

        dicText[TextIndex.USE_NUM].setText("使用回数");
        // A maxUseCounter of 5 is shown as "5/5", since the shop always lists a full count. A
        // value of -1 is shown as "1/1" for items.
        if (data.maxUseCounter != -1)
        {
            // 使用回数
            dicText[TextIndex.USE_NUM_VALUE].setText(data.maxUseCounter + "/" + data.maxUseCounter);
        }
        else
        {
            dicText[TextIndex.USE_NUM_VALUE].setText("1/1");
        }

        // アイコン
        iconSp.sprite = ItemMasterData.GetIconSprite(data.imageId);
        // The scale factor makes the sprite fit ICON_SIZE. The background uses ICON_BG_SIZE (84)
        // so it frames the 64-pixel icon.
        float scale = Util.getTargetSizeSpriteScale(iconSp.sprite, ICON_SIZE);
        iconSp.transform.localScale = Vector3.one * scale;

        iconBgSp.sprite = ItemMasterData.GetIconBgSprite(data);
        scale = Util.getTargetSizeSpriteScale(iconBgSp.sprite, ICON_BG_SIZE);
        iconBgSp.transform.localScale = Vector3.one * scale;
    }

    // 武器のテキストを設定する
    private void SetWeaponData()
    {
        itemWindowSp.gameObject.SetActive(false);
        weaponWindowSp.gameObject.SetActive(true);

        var data = WeaponMasterData.Get(shopData.itemId);

        dicText[TextIndex.NAME].setText(data.name);
        dicText[TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[data.weaponType]);
        // For weapons the rarity slot is reused to show skill text, under a different caption.
        dicText[TextIndex.RARE].setText("スキル");
        dicText[TextIndex.RARE_VALUE].setText( ItemMasterData.getSkillString(data) );

        if (shopData.priceType == 1)
        {
            dicText[TextIndex.PRICE_VALUE].setText("銀貨 " + shopData.price + "枚");
        }
        else
        {
            dicText[TextIndex.PRICE_VALUE].setText("金塊 " + shopData.price + "個");
        }


        dicText[TextIndex.DETAIL].setText(data.info);

        dicText[TextIndex.USE_NUM].setText("耐久度");
        // For weapons, -1 means unlimited durability and is shown as "∞" instead of "1/1".
        if (data.maxUseCounter != -1)
        {
            // 耐久度
            dicText[TextIndex.USE_NUM_VALUE].setText(data.maxUseCounter + "/" + data.maxUseCounter);
        }
        else
        {
            // 無制限
            dicText[TextIndex.USE_NUM_VALUE].setText("∞");
        }


        // Heal-type weapons relabel the attack caption as recovery. The value still comes from
        // data.attack.
        if (data.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
        {
            dicText[TextIndex.ATK].setText("回復");
        }
        else
        {
            dicText[TextIndex.ATK].setText("攻撃");
        }
        dicText[TextIndex.ATK_VALUE].setText("" + data.attack);

        dicText[TextIndex.HIT_VALUE].setText("" + data.hitAttack);
        dicText[TextIndex.CRT_VALUE].setText("" + data.spHit);

        // Equal bounds show a single number, for example "2". Otherwise both are shown, for
        // example min 1 and max 3 give "1 ～ 3".
        if (data.rangeMin == data.rangeMax)
        {
            dicText[TextIndex.RANGE_VALUE].setText("" + data.rangeMin);
        }
        else
        {
            dicText[TextIndex.RANGE_VALUE].setText("" + data.rangeMin + " ～ " + data.rangeMax);
        }




        // アイコン
        iconSp.sprite = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
        float scale = Util.getTargetSizeSpriteScale(iconSp.sprite, ICON_SIZE);
        iconSp.transform.localScale = Vector3.one * scale;

        iconBgSp.sprite = WeaponMasterData.GetIconBgSprite(data);
        scale = Util.getTargetSizeSpriteScale(iconBgSp.sprite, ICON_BG_SIZE);
        iconBgSp.transform.localScale = Vector3.one * scale;
    }


    // アクティブ状態の設定
    private void SetTextActive(bool active)
    {
        // All labels are toggled first, then the weapon-dependent ones are overridden. A null
        // shopData counts as not a weapon.
        foreach (var label in dicText.Values)
        {
            label.gameObject.SetActive(active);
        }

        bool isWeapon = (shopData != null) && (shopData.itemType == 1);

        dicText[TextIndex.DETAIL].gameObject.SetActive(active && !isWeapon);

        // 武器の場合のステータス
        dicText[TextIndex.ATK].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.ATK_VALUE].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.HIT].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.HIT_VALUE].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.CRT].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.CRT_VALUE].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.RANGE].gameObject.SetActive(active && isWeapon);
        dicText[TextIndex.RANGE_VALUE].gameObject.SetActive(active && isWeapon);
    }




    /// <summary>
    /// 生成
    /// </summary>
    public static ShopBuyListContainer2 CreateObject(EventListner listner, GameObject parent, Vector3 initPos, int index)
    {

        // Loaded from Resources by path, so the prefab must exist under that name and carry this
        // component.
        string path = "Prefabs/SceneShop/ShopBuyListContainer2";

        // Spawned unparented at initPos, so the local values read next equal the world ones.
        GameObject obj = (GameObject)Instantiate(Resources.Load(path), initPos, parent.transform.localRotation);
        Vector3 pos = obj.transform.localPosition;
        Quaternion local = obj.transform.localRotation;
        Vector3 scale = obj.transform.localScale;
        // Assigning the parent keeps the world transform, so the saved local position, rotation
        // and scale are reapplied. The result is that initPos acts as the local position under the
        // parent.
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = local;
        obj.transform.localScale = scale;

        var table = obj.GetComponent<ShopBuyListContainer2>();
        // Init must run before SetData, Open or Close, because those rely on the cached sprites
        // and labels.
        table.Init(listner, index, initPos);

        return table;
    }
    


    private void OnEventTouch(GameObject go)
    {
        // A release after a drag ends the drag instead of counting as a tap.
        if (dragFlg)
        {
            listner.OnEventContainerRelease();

            dragFlg = false;
            dragValue = 0;

            // The collider was handed to the listener at drag start. It is restored here to the
            // fixed 700×120 size, centred.
            var collider = gameObject.GetComponent<BoxCollider2D>();
            collider.size = COLLIDER_SIZE;
            collider.center = Vector2.zero;
        }
        else
        {
            if (listner != null)
            {
                // The tap reports this row's data, which is null for an empty row.
                listner.OnEventTouchContainer(shopData);
            }
        }
    }

    private void OnEventClick(GameObject go)
    {
        // Clears movement left over from a drag that never reached the threshold, so it does not
        // add to the next gesture.
        dragValue = 0;
    }

    private void OnEventDrag(GameObject go, Vector2 delta)
    {
        if (dragFlg)
        {
            listner.OnEventContainerDrag(delta);
        }
        else
        {
            // Only horizontal movement counts, and opposite directions cancel out. Deltas of 6, 5
            // and 5 reach 16, which starts a drag. Deltas of 10 and -10 sum to 0, which does not.
            dragValue += delta.x;
            if ((dragValue >= 15) || (dragValue <= -15))
            {
                dragFlg = true;
                var collider = gameObject.GetComponent<BoxCollider2D>();
                // The listener receives this row's index and collider, and then gets every later
                // delta through OnEventContainerDrag.
                listner.OnEventContainerDragStart(index, collider);
            }
        }
    }

    /// <summary>
    /// Leaving the row while dragging is handled the same as a release, so the listener still gets
    /// OnEventContainerRelease.
    /// </summary>
    private void OnEventHover(GameObject go, bool hover)
    {
         // ドラッグの状態でユーザーがスライドによる入力をキャンセルした場合
        if (dragFlg && !hover)
        {
            // 強制的にタッチ終了
            OnEventTouch(go);
        }
    }


}

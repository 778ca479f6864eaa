/*
 * Shows one shop entry as a touchable row: an icon, a rarity frame and a set of text labels
 * describing an item or a weapon and its price. CreateObject instantiates the prefab and runs
 * Init, which builds the labels and hides the row. Open and Close drive a small state machine that
 * Update advances on timers. SetData fills or blanks the row from a ShopData.Data, and a touch
 * reports that same data back to the EventListner. The labels are kept in dicText, which SetData,
 * SetTextActive and the CLOSE step all share.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBuyListContainer : MonoBehaviour
{
    /// <summary>
    /// NONE is the state before Open and after a close has finished; WAIT is the idle, fully shown
    /// state, and Update does nothing in it.
    /// </summary>
    private enum State
    {
        NONE,
        START,
        WAIT,
        CLOSE,
    }

    /// <summary>
    /// Receives the ShopData.Data of the touched row, which is null if SetData was last given null.
    /// </summary>
    public interface EventListner
    {
        void OnEventTouchContainer(ShopData.Data shopData);
    }

    /// <summary>
    /// Caption and value labels come in pairs, such as ATK with ATK_VALUE. CreateText adds exactly
    /// one label for each of these 17 keys, and the dicText indexers elsewhere rely on that.
    /// </summary>
    private enum TextIndex
    {
        NAME,
        TYPE,
        RARE,
        RARE_VALUE,
        PRICE,
        PRICE_VALUE,
        DETAIL,
        USE_NUM,
        USE_NUM_VALUE,
        ATK,
        ATK_VALUE,
        HIT,
        HIT_VALUE,
        CRT,
        CRT_VALUE,
        RANGE,
        RANGE_VALUE,
    }

    SpriteRenderer iconSp;
    SpriteRenderer iconFrameSp;
    /// <summary>
    /// Every label here is created by CreateText and destroyed on CLOSE, after which the dictionary
    /// is empty.
    /// </summary>
    Dictionary<ShopBuyListContainer.TextIndex, NGUILabel> dicText = new Dictionary<ShopBuyListContainer.TextIndex,NGUILabel>();

    State state;
    /// <summary>
    /// Target size passed to Util.getTargetSizeSpriteScale when both icon sprites are scaled.
    /// </summary>
    int ICON_SIZE = 80; 

    /// <summary>
    /// Assigned only when START or CLOSE begins, which are the only states in which Update reads
    /// it.
    /// </summary>
    WaitTimeObject waitTime;

    EventListner listner;

    ShopData.Data shopData;

    /// <summary>
    /// Called once from CreateObject. The two child lookups require the prefab to have children
    /// named "IconSp" and "IconFrameSp". The row is left inactive until Open runs.
    /// </summary>
    void Init( EventListner listner )
    {
        this.listner = listner;
        this.iconSp = this.transform.FindChild( "IconSp" ).gameObject.GetComponent<SpriteRenderer>();
        this.iconFrameSp = this.transform.FindChild( "IconFrameSp" ).gameObject.GetComponent<SpriteRenderer>();

        MyEventListener.Get( this.gameObject ).onUp = OnEventTouch;

        CreateText();

        this.gameObject.SetActive( false );

        this.state	= State.NONE;
    }

    // Update is called once per frame
    void Update () 
    {
        // START turns into WAIT once its 0.3 s timer expires. CLOSE turns into NONE once its 0.1 s
        // timer expires, and that change destroys the object.
        if( this.state == State.START )
        {
            if( this.waitTime.checkWaitTime() == true )
            {
                SetState( State.WAIT );
            }
        }
        else if( this.state == State.WAIT )
        {
        }
        else if( this.state == State.CLOSE )
        {
            if( this.waitTime.checkWaitTime() == true )
            {
                SetState( State.NONE );
            }
        }
    }

    /// <summary>
    /// FinishState must run before the field is overwritten, because it acts on the state being
    /// left. StartState runs after, because it acts on the new state.
    /// </summary>
    void SetState( State nextState )
    {
        FinishState( nextState );

        this.state	= nextState;

        StartState();
    }

    void FinishState( State nextState )
    {
        if( this.state == State.START )
        {
            // Labels stay hidden for the 0.3 s of START and are shown only as the row leaves it.
            SetTextActive( true );
        }
        else if( this.state == State.WAIT )
        {
        }
        else if( this.state == State.CLOSE )
        {
            // Leaving CLOSE is the only place the row object itself is destroyed, so Close is the
            // whole teardown path.
            GameObject.Destroy( gameObject );
        }
    }

    void StartState()
    {
        if( this.state == State.START )
        {
            this.gameObject.SetActive( true );
            // Labels are hidden first and shown again by FinishState when the timer in Update
            // moves the row to WAIT.
            SetTextActive( false );

            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if( this.state == State.WAIT )
        {
        }
        else if( this.state == State.CLOSE )
        {
            // The labels are destroyed one by one here and are not left to go with this object.
            // Clearing the dictionary afterwards drops the references to them.
            foreach( NGUILabel label in this.dicText.Values )
            {
                GameObject.Destroy( label.gameObject );
            }
            this.dicText.Clear();

            this.waitTime = WaitTimeObject.startTime(0.1f);
        }
    }

    void CreateText()
    {
        // Dictionary.Add throws on a duplicate key, so clearing first lets a repeat call add the
        // keys again.
        this.dicText.Clear();

        NGUILabel nguiLabel;
        // Vector3 is a struct, so every label offset is taken from the container's world position
        // as it stands at this moment.
        Vector3 pos = this.transform.position;

        // Each label is passed the shared UI panel object rather than this container. Captions use
        // a left pivot and most values a right or centre pivot. For example, the RARE caption
        // starts at x-200 and its value ends at x-75.
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-200, pos.y+30, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 24 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 300 );
        nguiLabel.setHeight( 30 );
        this.dicText.Add( TextIndex.NAME, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-250, pos.y-50, UIWidget.Pivot.Right );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 80 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.TYPE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "レアリティ", pos.x-200, pos.y, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 100 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.RARE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-75, pos.y+2, UIWidget.Pivot.Right );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 120 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.RARE_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "価格", pos.x+110, pos.y+30, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 20 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 52 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.PRICE, nguiLabel );
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+160, pos.y+30, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 24 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 140 );
        nguiLabel.setHeight( 30 );
        this.dicText.Add( TextIndex.PRICE_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x, pos.y, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 20 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 300 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.DETAIL, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-200, pos.y-25, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 100 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.USE_NUM, nguiLabel );


        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-75, pos.y-25, UIWidget.Pivot.Right );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 100 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.USE_NUM_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "攻撃", pos.x-200, pos.y-50, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.ATK, nguiLabel );
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-110, pos.y-50, UIWidget.Pivot.Center );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.ATK_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "命中", pos.x-80, pos.y-50, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.HIT, nguiLabel );
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+5, pos.y-50, UIWidget.Pivot.Center );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.HIT_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "会心", pos.x+35, pos.y-50, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.CRT, nguiLabel );
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+120, pos.y-50, UIWidget.Pivot.Center );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.CRT_VALUE, nguiLabel );

        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "射程", pos.x+145, pos.y-50, UIWidget.Pivot.Left );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.RANGE, nguiLabel );
        nguiLabel = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+220, pos.y-50, UIWidget.Pivot.Right );
        nguiLabel.setFontSize( 18 );
        nguiLabel.setFontColor( Color.white );
        nguiLabel.setEffectOutline( Color.black );
        nguiLabel.setWidth( 64 );
        nguiLabel.setHeight( 26 );
        this.dicText.Add( TextIndex.RANGE_VALUE, nguiLabel );
    }

    /// <summary>
    /// Moves the row into START: the object is activated, the labels are hidden and the 0.3 s
    /// reveal timer begins.
    /// </summary>
    public void Open()
    {
        this.SetState( State.START );
    }

    /// <summary>
    /// Labels are destroyed at once, and the row object goes about 0.1 s later when Update leaves
    /// CLOSE.
    /// </summary>
    public void Close()
    {
        this.SetState( State.CLOSE );
    }

    /// <summary>
    /// Can be called again on the same row. With null data the labels and icons are blanked. An
    /// itemType that is neither item nor weapon sets no new text but still shows the labels with
    /// whatever text they already hold.
    /// </summary>
    public void SetData( ShopData.Data shopData )
    {
        // SetTextActive reads this field, so it must be stored before either call to SetTextActive
        // below.
        this.shopData   = shopData;

        if( shopData != null )
        {
            if( shopData.itemType == ShopData.ItemType.VALUE_ITEM )
            {
                SetItemData();
            }
            else if( shopData.itemType == ShopData.ItemType.VALUE_WEAPON )
            {
                SetWeaponData();
            }

            SetTextActive( true );
        }
        else
        {
            SetTextActive( false );

            this.iconSp.sprite = null;
            this.iconFrameSp.sprite = null;
        }

        // 購入枠のタッチ判定をshopDataの有無で切り替える
this.gameObject.collider2D.enabled = ( this.shopData != null ) ? true : false;
    }

    /// <summary>
    /// Writes every non-weapon label, including the RARE and USE_NUM captions. SetWeaponData
    /// rewrites those captions, so a reused row has to reset them here.
    /// </summary>
    void SetItemData()
    {
        // The item master record is looked up by shopData.itemId, and its fields fill the labels
        // below.
        ItemMasterData.Data itemData = ItemMasterData.Get( this.shopData.itemId );

        this.dicText[TextIndex.NAME].setText( itemData.name );
        this.dicText[TextIndex.TYPE].setText( DefineData.ITEM_TYPE_NAMES[(int)itemData.resultType] );
        this.dicText[TextIndex.RARE].setText( "レアリティ" );
        this.dicText[TextIndex.RARE_VALUE].setText( ItemMasterData.getReaeString(itemData.rare ) );
        // priceType 1 selects the first currency wording. Any other value, including 0, falls to
        // the second.
        if( this.shopData.priceType == 1 )
        {
            this.dicText[TextIndex.PRICE_VALUE].setText( "銀貨 " + this.shopData.price + "枚" );
        }
        else
        {
            this.dicText[TextIndex.PRICE_VALUE].setText( "金塊 " + this.shopData.price + "個" );
        }
        this.dicText[TextIndex.DETAIL].setText( itemData.info );
        this.dicText[TextIndex.USE_NUM].setText( "使用回数" );
        // A limited item shows its maximum twice; for example, maxUseCounter 5 gives "5/5". The
        // value -1 is shown as "1/1".
        if( itemData.maxUseCounter != -1 )
        {
            this.dicText[TextIndex.USE_NUM_VALUE].setText( itemData.maxUseCounter + "/" + itemData.maxUseCounter );
        }
        else
        {
            this.dicText[TextIndex.USE_NUM_VALUE].setText( "1/1" );
        }

        this.iconSp.sprite = ItemMasterData.GetIconSprite(itemData.imageId );
        this.iconFrameSp.sprite = ItemMasterData.GetIconFrameSprite(itemData.rare );

        // リサイズの必要性確認+処理
        float scale = Util.getTargetSizeSpriteScale( this.iconSp.sprite, this.ICON_SIZE );
        // The same uniform scale factor goes on all three axes, so the icon keeps its aspect
        // ratio.
        this.iconSp.transform.localScale = Vector3.one * scale;

        scale = Util.getTargetSizeSpriteScale( this.iconFrameSp.sprite, this.ICON_SIZE );
        this.iconFrameSp.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Fills the same labels as SetItemData, plus the four weapon stat pairs that SetTextActive
    /// shows only for weapons.
    /// </summary>
    void SetWeaponData()
    {
        WeaponMasterData.Data weaponData = WeaponMasterData.Get( this.shopData.itemId );

        this.dicText[TextIndex.NAME].setText( weaponData.name );
        // The weapon type is used directly as an index into the name table.
        this.dicText[TextIndex.TYPE].setText( DefineData.WEAPN_TYPE_NAMES[weaponData.weaponType] );
        this.dicText[TextIndex.RARE].setText( "スキル" );
        this.dicText[TextIndex.RARE_VALUE].setText( ItemMasterData.getSkillString( weaponData ) );
        if( this.shopData.priceType == 1 )
        {
            this.dicText[TextIndex.PRICE_VALUE].setText( "銀貨 " + this.shopData.price + "枚" );
        }
        else
        {
            this.dicText[TextIndex.PRICE_VALUE].setText( "金塊 " + this.shopData.price + "個" );
        }
        this.dicText[TextIndex.DETAIL].setText( weaponData.info );
        this.dicText[TextIndex.USE_NUM].setText("耐久度");
        // For weapons, -1 is shown as "∞" rather than "1/1" as for items.
        if( weaponData.maxUseCounter != -1 )
        {
            this.dicText[TextIndex.USE_NUM_VALUE].setText( weaponData.maxUseCounter + "/" + weaponData.maxUseCounter );
        }
        else
        {
            this.dicText[TextIndex.USE_NUM_VALUE].setText( "∞" );
        }
        // Concatenating with "" turns the numeric stats into strings.
        this.dicText[TextIndex.ATK_VALUE].setText( "" + weaponData.attack );
        this.dicText[TextIndex.HIT_VALUE].setText( "" + weaponData.hitAttack );
        this.dicText[TextIndex.CRT_VALUE].setText( ""+ weaponData.spHit );
        // Equal bounds show one number; for example, rangeMin 1 and rangeMax 1 give "1". Otherwise
        // both are shown, so 1 and 3 give "1 ～ 3".
        if( weaponData.rangeMin == weaponData.rangeMax )
        {
            this.dicText[TextIndex.RANGE_VALUE].setText( ""+ weaponData.rangeMin );
        }
        else
        {
            this.dicText[TextIndex.RANGE_VALUE].setText( weaponData.rangeMin + " ～ " + weaponData.rangeMax ); 
        }

        this.iconSp.sprite = WeaponMasterData.GetIconSprite( weaponData.weaponType, weaponData.imageId );
        this.iconFrameSp.sprite = WeaponMasterData.GetIconFrameSprite(weaponData.rare );

        // リサイズの必要性確認+処理
        float scale = Util.getTargetSizeSpriteScale( this.iconSp.sprite, this.ICON_SIZE );
        this.iconSp.transform.localScale = Vector3.one * scale;

        scale = Util.getTargetSizeSpriteScale( this.iconFrameSp.sprite, this.ICON_SIZE );
        this.iconFrameSp.transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// First sets every label to active, then forces the eight weapon stat labels off unless the
    /// current data is a weapon. All indexed keys must still be in dicText when this runs.
    /// </summary>
    void SetTextActive( bool active )
    {
        foreach( NGUILabel label in this.dicText.Values )
        {
            label.gameObject.SetActive( active );
        }

        // When shopData is null, back is false, so the stat labels stay hidden even when active is
        // true.
        bool back = ( shopData != null ) ? (shopData.itemType == ShopData.ItemType.VALUE_WEAPON) : false;
        this.dicText[TextIndex.ATK].gameObject.SetActive( active && back );
        this.dicText[TextIndex.ATK_VALUE].gameObject.SetActive( active && back );
        this.dicText[TextIndex.HIT].gameObject.SetActive( active && back );
        this.dicText[TextIndex.HIT_VALUE].gameObject.SetActive( active && back );
        this.dicText[TextIndex.CRT].gameObject.SetActive( active && back );
        this.dicText[TextIndex.CRT_VALUE].gameObject.SetActive( active && back );
        this.dicText[TextIndex.RANGE].gameObject.SetActive( active && back );
        this.dicText[TextIndex.RANGE_VALUE].gameObject.SetActive( active && back );
    }

    /// <summary>
    /// The prefab must carry this component, since its Init is called straight away. initPos ends
    /// up as the position relative to parent.
    /// </summary>
    public static ShopBuyListContainer CreateObject( EventListner listner, GameObject parent, Vector3 initPos )
    {
        string path = "Prefabs/SceneShop/ShopItemListContainer";
        // The copy has no parent yet, so its local position equals initPos in world space.
        GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load( path ), initPos, parent.transform.localRotation );

        // Assigning transform.parent keeps the world pose, which changes the local values. Saving
        // them first and restoring them afterwards makes initPos, the rotation and the prefab
        // scale apply relative to parent.
        Vector3 tempPos = obj.transform.localPosition;
        Quaternion tempRot = obj.transform.localRotation;
        Vector3 tempScale = obj.transform.localScale;
        obj.transform.parent = parent.transform;
        obj.transform.localPosition = tempPos;
        obj.transform.localRotation = tempRot;
        obj.transform.localScale = tempScale;

        ShopBuyListContainer script = obj.GetComponent<ShopBuyListContainer>();
        script.Init( listner );

        return script;
    }
    
    /// <summary>
    /// Registered as the onUp handler in Init. It forwards the row's current shopData, and nothing
    /// is sent if the row was created with a null listener.
    /// </summary>
    void OnEventTouch( GameObject go )
    {
        if( this.listner != null )
        {
            this.listner.OnEventTouchContainer( this.shopData );
        }
    }
}

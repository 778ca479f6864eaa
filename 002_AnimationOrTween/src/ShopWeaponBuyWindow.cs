/*
 * Drives a weapon purchase window. Init wires child sprites, buttons and labels once, SetData
 * fills them from a shop entry and its weapon master record, and Open and Close animate the window
 * in and out. A four-step state machine (NONE, START, WAIT, CLOSE), advanced by Update and
 * SetState, gates input: colliders come on only after the slide-in finishes, and the object is
 * hidden after the slide-out. The purchase count is held in buyNum and bounded by buyMaxNum, which
 * SetData derives from the player's currency divided by the unit price. Button callbacks report to
 * the EventListner and then close, while the icon and skill panels open a zoom view or a skill
 * detail window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/**
 * ショップ購入ウィンドウ.
 */
public class ShopWeaponBuyWindow : MonoBehaviour
{

    /// <summary>
    /// Window lifecycle: NONE is hidden and idle, START is the 0.3 s slide-in with input off, WAIT
    /// is the interactive state, and CLOSE is the 0.3 s slide-out that ends back in NONE.
    /// </summary>
    private enum State : int
    {
        NONE = 0,
        START,
        WAIT,
        CLOSE,
    }

    /// <summary>
    /// Receiver for the window's outcome. Init stores it, and the Buy and Back handlers do nothing
    /// while it is null.
    /// </summary>
    public interface EventListner
    {
        /// <summary>
        /// Called from the Buy button with the entry passed to SetData and the current buyNum, just
        /// before the window starts closing.
        /// </summary>
        void OnEventBuyExec(ShopData.Data shopData, int num);

        /// <summary>
        /// Called from the Back button just before the window starts closing, with no purchase
        /// reported.
        /// </summary>
        void OnEventBuyWindowClose();
    }

	/// <summary>
	/// Keys into dicText. CreateText registers one label for each value, so every lookup in SetData
	/// and SetBuyNumInfo finds an entry.
	/// </summary>
	private enum TextIndex : int
	{
		BUY_NUM,
		PAY_ONE_VALUE,
		PAY_SUM,
		HAS,
		SHORT_ERROR,
		MULTIPLY,
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
        USE_NUM,
        USE_NUM_VALUE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
        ATK,
        ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRT,
		CRT_VALUE,
        RANGE,
        RANGE_VALUE,
		SKILL_NAME_1,
		SKILL_NAME_2,
		SKILL_NAME_3,
		SKILL_NAME_4,
		DETAIL,
	}

    /// <summary>
    /// Resting position while closed. StartState slides from here to IN_POS on open and back here
    /// on close.
    /// </summary>
    private static readonly Vector3 OUT_POS = Vector3.right * 700f;
    private static readonly Vector3 IN_POS = Vector3.zero;
    private static readonly Vector3 ITEM_ICON_SIZE = new Vector3(64f, 64f, 0f);
    /// <summary>
    /// Normal local position of the icon. The zoom-out branch of OnTouchItemIcon moves it back
    /// here, and its x of -238 is why the restored collider center becomes +238.
    /// </summary>
    private static readonly Vector3 ITEM_ICON_POS = new Vector3(-238f, 285f, -1f);


    //--------------------------

    private UI2DSprite weaponBgSp = null;
    private UISprite skillBgSp = null;
    private UI2DSprite iconSp = null;
    private UI2DSprite iconBgSp = null;
    /// <summary>
    /// Hit area added to the icon in Init. Its size and center switch between a 600 by 130 strip
    /// and the full screen as the zoom view toggles.
    /// </summary>
    private BoxCollider iconCollider = null;

    private GameObject buttonBuy = null;
    private GameObject buttonBuyEffect = null;

    private GameObject buttonBack = null;
    private GameObject buttonBackEffect = null;

    private GameObject buttonRight = null;
    private GameObject buttonRightEffect = null;

    private GameObject buttonLeft = null;
    private GameObject buttonLeftEffect = null;

    /// <summary>
    /// Backdrop and frame faded in behind the enlarged icon while the zoom view is shown.
    /// </summary>
    private UI2DSprite scaleUpBgSp = null;
    private UI2DSprite scaleUpBgFrameSp = null;

	private State state = State.NONE;

    /// <summary>
    /// Timer shared by the START and CLOSE states. StartState replaces it on each entry and Update
    /// polls it.
    /// </summary>
    private WaitTimeObject waitTime = null;

    private EventListner listner = null;

    /// <summary>
    /// One-shot callback run when the slide-out completes. FinishState clears it after the call, so
    /// it has to be set again for each close.
    /// </summary>
    public Action onFinish;

    /// <summary>
    /// Entry from the last SetData call. The buy and skill handlers read it, so they rely on
    /// SetData having run.
    /// </summary>
    private ShopData.Data shopData = null;

    //購入数.
    private int buyMaxNum = 100;
    /// <summary>
    /// Count as last passed to SetBuyNumInfo. The maximum above stays 100 until SetData replaces it
    /// with wallet divided by price.
    /// </summary>
    private int buyNum = 0;

    /// <summary>
    /// True while the icon is enlarged. OnTouchItemIcon flips it on each tap to choose the zoom-in
    /// or zoom-out branch.
    /// </summary>
    private bool scaleUpViewFlg = false;

    /// <summary>
    /// Parallel lists indexed 0 to 3 for the four skill panels found in Init. buttonSkillFlg[i]
    /// records whether the weapon has skill i+1, and SetEventEnable uses it to keep empty panels
    /// untouchable.
    /// </summary>
    List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
    List<GameObject> buttonSkillEffectList = new List<GameObject>();
    List<bool> buttonSkillFlg = new List<bool>();

    private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

    /**
     * 初期化
     */
    public void Init( EventListner listner )
    {
        this.listner = listner;

        // Every child lookup assumes these names exist. A missing child makes FindChild return
        // null, and the following .gameObject then throws.
        weaponBgSp = transform.FindChild("WeaponBgSp").gameObject.GetComponent<UI2DSprite>();
        skillBgSp = transform.FindChild("SkillBgSp").gameObject.GetComponent<UISprite>();
        iconSp = transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>();
        iconBgSp = transform.FindChild("IconBgSp").gameObject.GetComponent<UI2DSprite>();

        // The collider is added here rather than found, and kept for OnTouchItemIcon to resize.
        // Offsetting the center by minus the icon's x centers the 600-wide strip on the window's
        // horizontal origin instead of on the icon.
        iconCollider = iconSp.gameObject.AddComponent<BoxCollider>();
        iconCollider.size = new Vector3(600f, 130f, 0f);
        iconCollider.center = new Vector3(-iconSp.transform.localPosition.x, 0f, 0f);

        buttonBuy = ( transform.FindChild( "ButtonBuy" ) ).gameObject;
        buttonBuyEffect = (buttonBuy.transform.FindChild("NGUIButtonEffect")).gameObject;

        buttonBack = ( transform.FindChild( "ButtonBack" ) ).gameObject;
        buttonBackEffect = (buttonBack.transform.FindChild("NGUIButtonEffect")).gameObject;

        buttonRight = ( transform.FindChild( "ButtonRight" ) ).gameObject;
        buttonRightEffect = (buttonRight.transform.FindChild("NGUIButtonEffect")).gameObject;

        buttonLeft = ( transform.FindChild( "ButtonLeft" ) ).gameObject;
        buttonLeftEffect = (buttonLeft.transform.FindChild("NGUIButtonEffect")).gameObject;

        scaleUpBgSp = transform.FindChild("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();
        scaleUpBgFrameSp = transform.FindChild("ScaleUpBgFrameSp").gameObject.GetComponent<UI2DSprite>();


        {
            // Each skill panel adds one entry to each of the three parallel lists, in order 1 to
            // 4, and gets its own click handler. Flags start false until SetData reads the weapon.
            UI2DSprite skill = skillBgSp.transform.FindChild("SkillBg1Sp").gameObject.GetComponent<UI2DSprite>();
            buttonSkillList.Add(skill);
            buttonSkillEffectList.Add(skill.transform.FindChild("NGUIButtonEffect").gameObject);
            buttonSkillFlg.Add(false);
            UIEventListener.Get( skill.gameObject ).onClick = OnTouchSkill1;

            skill = skillBgSp.transform.FindChild("SkillBg2Sp").gameObject.GetComponent<UI2DSprite>();
            buttonSkillList.Add(skill);
            buttonSkillEffectList.Add(skill.transform.FindChild("NGUIButtonEffect").gameObject);
            buttonSkillFlg.Add(false);
            UIEventListener.Get( skill.gameObject ).onClick = OnTouchSkill2;

            skill = skillBgSp.transform.FindChild("SkillBg3Sp").gameObject.GetComponent<UI2DSprite>();
            buttonSkillList.Add(skill);
            buttonSkillEffectList.Add(skill.transform.FindChild("NGUIButtonEffect").gameObject);
            buttonSkillFlg.Add(false);
            UIEventListener.Get( skill.gameObject ).onClick = OnTouchSkill3;
            
            skill = skillBgSp.transform.FindChild("SkillBg4Sp").gameObject.GetComponent<UI2DSprite>();
            buttonSkillList.Add(skill);
            buttonSkillEffectList.Add(skill.transform.FindChild("NGUIButtonEffect").gameObject);
            buttonSkillFlg.Add(false);
            UIEventListener.Get(skill.gameObject).onClick = OnTouchSkill4;
        }


        UIEventListener.Get(iconSp.gameObject).onClick = OnTouchItemIcon;

        UIEventListener.Get(buttonBuy).onClick = OnEventBuyButton;
        UIEventListener.Get(buttonBack).onClick = OnEventBackButton;
        UIEventListener.Get(buttonRight).onClick = OnEventRightButton;
        UIEventListener.Get(buttonLeft).onClick = OnEventLeftButton;

		// Labels must exist before SetData or SetBuyNumInfo run, since both index dicText
		// directly.
		CreateText();

        // Starts parked at OUT_POS and inactive, so nothing shows and Update does not run until
        // Open.
        transform.localPosition = OUT_POS;
        this.gameObject.SetActive(false);

        state = State.NONE;
    }

    /**
     * 更新.
     */
    void Update()
    {

        // Only START and CLOSE are timed. Each waits out the 0.3 s timer set in StartState, which
        // matches the tween length, before moving on. WAIT leaves the transition to Close.
        if (state == State.START) {
            // START→WAIT.
            if (waitTime.checkWaitTime()) {
                this.SetState(State.WAIT);
            }
        }
        else if (state == State.WAIT) {
        }
        else if (state == State.CLOSE) {
            // CLOSE→NONE.
            if (waitTime.checkWaitTime()) {
                this.SetState(State.NONE);
            }
        }
    }


    /// <summary>
    /// Runs the outgoing state's exit step while state still holds the old value, then switches and
    /// runs the new state's entry step. Swapping these steps would run the exit logic for the wrong
    /// state.
    /// </summary>
    private void SetState(State nextState)
    {
        this.FinishState(nextState);

        state = nextState;

        this.StartState();
    }

    /*
     * 現在のステートを終了.
     */
    private void FinishState(State nextState)
    {
        // Leaving START turns input on, which is why buttons respond only after the slide-in ends.
        if (state == State.START) {
            this.SetEventEnable(true);
        }
        else if (state == State.WAIT) {
            
        }
        else if (state == State.CLOSE) {
            // Button flashes are switched off here because deactivating the object below stops any
            // DelaySetActive coroutine that would otherwise have hidden them.
            this.buttonBuyEffect.SetActive (false);
            this.buttonBackEffect.SetActive (false);
            this.buttonRightEffect.SetActive (false);
            this.buttonLeftEffect.SetActive (false);

            // Cleared after one call so that a later close does not fire it again.
            if (this.onFinish != null) {
                this.onFinish();
                this.onFinish = null;
            }
            // Deactivating also stops Update, so the window stays idle in NONE until Open
            // reactivates it.
            this.gameObject.SetActive(false);
        }
    }

    /*
     * 次のステートを開始.
     */
    private void StartState()
    {
        // Input is disabled and the object reset to OUT_POS before tweening to IN_POS, so every
        // open slides in from the same place.
        if (state == State.START) {
            this.SetEventEnable(false);
            this.gameObject.SetActive(true);
            this.transform.localPosition = OUT_POS;
            MyTween.Add(this.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(IN_POS, null);
            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.WAIT) {
        }
        else if (state == State.CLOSE) {
            // Slides back to OUT_POS with a back-in ease over the same 0.3 s that the timer below
            // waits.
            MyTween.Add (this.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move (OUT_POS, new MyTween.Easing (MyTween.EaseBackIn));
            this.waitTime = WaitTimeObject.startTime(0.3f);
        }
    }

    /// <summary>
    /// Clamps the request to 1..buyMaxNum for display, showing the left arrow only above 1 and the
    /// right arrow only below the maximum. The field keeps the argument as passed, and at either
    /// end the hidden arrow is what stops further steps. Example: with buyMaxNum 2, a call with 2
    /// hides the right arrow and shows 2個 with a total of price times 2.
    /// </summary>
    private void SetBuyNumInfo(int buyNum)
    {
        this.buyNum = buyNum;
        if(buyNum < 1) buyNum = 1;
        if(buyNum > buyMaxNum) buyNum = buyMaxNum;

        buttonLeft.SetActive(buyNum > 1);
        buttonRight.SetActive(buyNum != buyMaxNum);

        // When buyMaxNum is 0 the clamps leave 0, so both arrows are hidden, and this fallback
        // still shows one item and the single-item total.
        int btnNum = buyNum > 0 ? buyNum : 1;
		dicText[TextIndex.BUY_NUM].setText(btnNum + "個");

        // priceType 1 totals in silver coins and any other value in gold bars, matching the wallet
        // chosen in SetData.
        if(shopData.priceType == 1)
        {
            //銀貨
			dicText[TextIndex.PAY_SUM].setText("合計 銀貨 " + (shopData.price * btnNum) + "枚");
        }
        else
        {
            //金塊
			dicText[TextIndex.PAY_SUM].setText("合計 金塊 " + (shopData.price * btnNum) + "個");
        }
    }


	/// <summary>
	/// Builds each label as a child of this window at a fixed offset from its origin and registers
	/// it under its TextIndex. Most labels start empty and are filled by SetData, while a few carry
	/// fixed captions.
	/// </summary>
	private void CreateText()
	{
		// Clearing first keeps Dictionary.Add from throwing on duplicate keys if this runs again.
		this.dicText.Clear();

		NGUILabel label;

        // Both offsets are zero, so each position below is the literal offset from the window's
        // origin.
        float baseOffsetX = 0;
        float baseOffsetY = 0;

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 140, baseOffsetY - 155, 5);
		label.setFontSize (32);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (100);
		label.setHeight (32);
		label.setDepth (200);
		this.dicText.Add (TextIndex.BUY_NUM, label);

        label = NGUILabel.CreateObject(base.gameObject, string.Empty, baseOffsetX - 20, baseOffsetY - 155, 4);
		label.setFontSize (32);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (300);
		label.setHeight (32);
		label.setDepth (200);
		this.dicText.Add (TextIndex.PAY_ONE_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 20, baseOffsetY - 225, 4);
		label.setFontSize (32);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (220);
		label.setHeight (32);
		label.setDepth (200);
		this.dicText.Add (TextIndex.PAY_SUM, label);

		// Shortage message, drawn in the red font color. SetData leaves it empty when at least one
		// item is affordable.
		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 0, baseOffsetY - 265, 5);
		label.setFontSize (32);
		label.setFontColor (DefineData.FONT_RED);
		label.setEffectOutline (Color.black);
		label.setWidth (500);
		label.setHeight (32);
		label.setDepth (200);
		this.dicText.Add (TextIndex.SHORT_ERROR, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 260, baseOffsetY - 225, 4);
		label.setFontSize (32);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (220);
		label.setHeight (32);
		label.setDepth (200);
		this.dicText.Add (TextIndex.HAS, label);

        label = NGUILabel.CreateObject(base.gameObject, "×", baseOffsetX + 0, baseOffsetY - 155, 5);
		label.setFontSize (32);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setDepth (200);
		this.dicText.Add (TextIndex.MULTIPLY, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 190, baseOffsetY + 300, 3);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (200);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.NAME, label);

        label = NGUILabel.CreateObject(base.gameObject, string.Empty, baseOffsetX - 236, baseOffsetY + 235, 5);
		label.setFontSize (18);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (80);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.TYPE, label);

		// The RARE label gets a fixed caption, while RARE_VALUE receives
		// ItemMasterData.getSkillString in SetData.
		label = NGUILabel.CreateObject (base.gameObject, "スキル", baseOffsetX - 180, baseOffsetY + 265, 3);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (100);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.RARE, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 60, baseOffsetY + 265, 5);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (120);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.RARE_VALUE, label);

        label = NGUILabel.CreateObject(base.gameObject, string.Empty, baseOffsetX - 180, baseOffsetY + 245, 3);
        label.setFontSize(18);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(100);
        label.setHeight(26);
        label.setDepth(200);
        this.dicText.Add(TextIndex.USE_NUM, label);

        label = NGUILabel.CreateObject(base.gameObject, string.Empty, baseOffsetX - 60, baseOffsetY + 245, 5);
        label.setFontSize(18);
        label.setFontColor(Color.white);
        label.setEffectOutline(Color.black);
        label.setWidth(100);
        label.setHeight(26);
        label.setDepth(200);
        this.dicText.Add(TextIndex.USE_NUM_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 120, baseOffsetY + 300, 3);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (80);
		label.setHeight (24);
		label.setDepth (200);
		this.dicText.Add (TextIndex.LV_LIMIT, label);

        label = NGUILabel.CreateObject(base.gameObject, string.Empty, baseOffsetX + 230, baseOffsetY + 300, 5);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (100);
		label.setHeight (24);
		label.setDepth (200);
		this.dicText.Add (TextIndex.LV_LIMIT_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, "攻撃", baseOffsetX + 20, baseOffsetY + 267, 3);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.ATK, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 135, baseOffsetY + 267, 4);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.ATK_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, "命中", baseOffsetX + 20, baseOffsetY + 241, 3);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.HIT, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 135, baseOffsetY + 241, 4);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.HIT_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, "会心", baseOffsetX + 155, baseOffsetY + 267, 3);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.CRT, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 265, baseOffsetY + 267, 4);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.CRT_VALUE, label);

		label = NGUILabel.CreateObject (base.gameObject, "射程", baseOffsetX + 155, baseOffsetY + 241, 3);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.RANGE, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 265, baseOffsetY + 241, 4);
		label.setFontSize (16);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (64);
		label.setHeight (26);
		label.setDepth (200);
		this.dicText.Add (TextIndex.RANGE_VALUE, label);

		// The four skill name labels form a two-by-two grid at x ±140 and y 137 and 77, and
		// SetData fills them in slot order 1 to 4.
		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 140, baseOffsetY + 137, 5);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (300);
		label.setHeight (25);
		label.setDepth (200);
		this.dicText.Add (TextIndex.SKILL_NAME_1, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 140, baseOffsetY + 137, 5);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (300);
		label.setHeight (25);
		label.setDepth (200);
		this.dicText.Add (TextIndex.SKILL_NAME_2, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 140, baseOffsetY + 77, 5);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (300);
		label.setHeight (25);
		label.setDepth (200);
		this.dicText.Add (TextIndex.SKILL_NAME_3, label);

		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX + 140, baseOffsetY + 77, 5);
		label.setFontSize (20);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (300);
		label.setHeight (25);
		label.setDepth (200);
		this.dicText.Add (TextIndex.SKILL_NAME_4, label);

		// DETAIL is the largest box, 540 by 110, and holds the weapon's info text.
		label = NGUILabel.CreateObject (base.gameObject, string.Empty, baseOffsetX - 270, baseOffsetY + 28, 0);
		label.setFontSize (24);
		label.setFontColor (Color.white);
		label.setEffectOutline (Color.black);
		label.setWidth (540);
		label.setHeight (110);
		label.setDepth (200);
		this.dicText.Add (TextIndex.DETAIL, label);
	}

    /// <summary>
    /// Turns every touch target on or off together, with two exceptions: Buy stays off while
    /// buyMaxNum is 0, and each skill panel stays off while its flag is false. The loop bound of 4
    /// matches the four panels added in Init.
    /// </summary>
    private void SetEventEnable(bool enable)
    {
        iconSp.collider.enabled = enable;
        buttonBuy.collider.enabled = enable && buyMaxNum > 0;
        buttonBack.collider.enabled = enable;
        buttonRight.collider.enabled = enable;
        buttonLeft.collider.enabled = enable;

        for( int i=0; i<4; i++ )
        {
            buttonSkillList[i].gameObject.collider.enabled = enable && buttonSkillFlg[i];
        }
    }

    /**
     * ウィンドウを開く.
     */
    public void Open()
    {
        //NONEの時しか処理を受け付けない.
        if( state != State.NONE ) {
            // Calls outside NONE are ignored, so Open has no effect while the window is animating
            // or already shown.
            return; // Error.
        }

        SetState(State.START);
    }

    /**
     * ウィンドウを閉じる.
     */
    public void Close()
    {
        //WAITの時しか処理を受け付けない.
        if( state != State.WAIT ) {
            // Ignored unless in WAIT, which covers taps during the slide-in and repeated Close
            // calls during the slide-out.
            return; // Error.
        }

        SetState(State.CLOSE);
    }

    /**
     * ショップ情報からデータを作成.
     */
    public void SetData(ShopData.Data shopData)
    {
        // Fills every label and sprite from the entry and its weapon record, then recomputes
        // affordability and resets the count to 1. Because the window is reused, each branch sets
        // both its on and off values rather than relying on earlier state.
        this.shopData = shopData;

        //武器表示ON.
        weaponBgSp.gameObject.SetActive(true);
        skillBgSp.gameObject.SetActive(true);

        // The weapon record is looked up by the entry's itemId, and the skill handlers repeat this
        // same lookup later.
        WeaponMasterData.Data weaponData = WeaponMasterData.Get(shopData.itemId);
        iconSp.sprite2D = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);

        // One background sprite serves both the small icon and the zoom backdrop.
        Sprite spr = WeaponMasterData.GetIconBgSprite(weaponData);
        iconBgSp.sprite2D = spr;
        scaleUpBgSp.sprite2D = spr;

		dicText [TextIndex.NAME].setText (weaponData.name);
		dicText [TextIndex.TYPE].setText (DefineData.WEAPN_TYPE_NAMES [weaponData.weaponType]);
		dicText [TextIndex.RARE_VALUE].setText (ItemMasterData.getSkillString(weaponData));

        //使用回数.
        dicText [TextIndex.USE_NUM].setText("耐久度");
        // A maxUseCounter of -1 shows ∞. Any other value appears as full out of full, so 30 shows
        // as 30/30.
        if (weaponData.maxUseCounter != -1) {
            dicText[TextIndex.USE_NUM_VALUE].setText(weaponData.maxUseCounter + "/" + weaponData.maxUseCounter);
        } else {
            dicText[TextIndex.USE_NUM_VALUE].setText("∞");
        }


		dicText [TextIndex.LV_LIMIT].gameObject.SetActive (true);
		dicText [TextIndex.LV_LIMIT_VALUE].gameObject.SetActive (true);
		dicText [TextIndex.ATK].gameObject.SetActive (true);
		dicText [TextIndex.ATK_VALUE].gameObject.SetActive (true);
		dicText [TextIndex.HIT].gameObject.SetActive (true);
		dicText [TextIndex.HIT_VALUE].gameObject.SetActive (true);
		dicText [TextIndex.CRT].gameObject.SetActive (true);
		dicText [TextIndex.CRT_VALUE].gameObject.SetActive (true);
		dicText [TextIndex.RANGE].gameObject.SetActive (true);
		dicText [TextIndex.RANGE_VALUE].gameObject.SetActive (true);

		dicText [TextIndex.SKILL_NAME_1].gameObject.SetActive (true);
		dicText [TextIndex.SKILL_NAME_2].gameObject.SetActive (true);
		dicText [TextIndex.SKILL_NAME_3].gameObject.SetActive (true);
		dicText [TextIndex.SKILL_NAME_4].gameObject.SetActive (true);


		dicText [TextIndex.LV_LIMIT_VALUE].setText (WeaponMasterData.getWeaponLevel(weaponData.equipLv));

        // Heal weapons relabel the attack stat, while the value shown below is attack in both
        // cases.
        if(weaponData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
        {
            //回復.
            dicText[TextIndex.ATK].setText("回復");
        }
        else
        {
            //攻撃.
            dicText[TextIndex.ATK].setText("攻撃");
        }
        dicText[TextIndex.ATK_VALUE].setText(weaponData.attack.ToString());
        dicText[TextIndex.HIT_VALUE].setText(weaponData.hitAttack.ToString());
        dicText[TextIndex.CRT_VALUE].setText(weaponData.spHit.ToString());

        // Equal bounds show one number, such as 1, and different bounds show a span such as 1 ～ 3.
        if (weaponData.rangeMin == weaponData.rangeMax) {
            dicText[TextIndex.RANGE_VALUE].setText("" + weaponData.rangeMin);
        } else {
            dicText[TextIndex.RANGE_VALUE].setText(weaponData.rangeMin + " ～ " + weaponData.rangeMax);
        }

        
        //スキル1.
        buttonSkillFlg[0] = (weaponData.skillId_1 > 0);
        // The flag and collider are set together, and an id of 0 or less leaves the name label
        // empty. SetEventEnable later reapplies the flag, so an empty slot stays untouchable
        // whenever input is toggled.
        buttonSkillList[0].gameObject.collider.enabled = buttonSkillFlg[0];
        if(weaponData.skillId_1 > 0)
        {
            dicText[TextIndex.SKILL_NAME_1].setText(SkillMasterData.Get(weaponData.skillId_1).name);
        }
        else
        {
            dicText[TextIndex.SKILL_NAME_1].setText(string.Empty);
        }

        //スキル2.
        buttonSkillFlg[1] = (weaponData.skillId_2 > 0);
        buttonSkillList[1].gameObject.collider.enabled = buttonSkillFlg[1];
        if(weaponData.skillId_2 > 0)
        {
            dicText[TextIndex.SKILL_NAME_2].setText(SkillMasterData.Get(weaponData.skillId_2).name);
        }
        else
        {
            dicText[TextIndex.SKILL_NAME_2].setText(string.Empty);
        }

        //スキル3.
        buttonSkillFlg[2] = (weaponData.skillId_3 > 0);
        buttonSkillList[2].gameObject.collider.enabled = buttonSkillFlg[2];
        if(weaponData.skillId_3 > 0)
        {
            dicText[TextIndex.SKILL_NAME_3].setText(SkillMasterData.Get(weaponData.skillId_3).name);
        }
        else
        {
            dicText[TextIndex.SKILL_NAME_3].setText(string.Empty);
        }

        //スキル4.
        buttonSkillFlg[3] = (weaponData.skillId_4 > 0);
        buttonSkillList[3].gameObject.collider.enabled = buttonSkillFlg[3];
        if(weaponData.skillId_4 > 0)
        {
            dicText[TextIndex.SKILL_NAME_4].setText(SkillMasterData.Get(weaponData.skillId_4).name);
        }
        else
        {
            dicText[TextIndex.SKILL_NAME_4].setText(string.Empty);
        }

        // wallet takes the currency that matches priceType, and the same value feeds both the
        // owned-amount label and the maximum count.
        int wallet = 0;
        if(shopData.priceType == 1)
        {
            //銀貨
            wallet = UserLegionData.Get().getMoneyHand();
			dicText[TextIndex.HAS].setText("所持 " +  wallet + "枚");
			dicText[TextIndex.PAY_ONE_VALUE].setText("価格 銀貨 " + shopData.price + "枚");
        }
        else
        {
            //金塊
            wallet = UserLegionData.Get().getChargeMoneyHand();
			dicText[TextIndex.HAS].setText("所持 " +  wallet + "個");
			dicText[TextIndex.PAY_ONE_VALUE].setText("価格 金塊 " + shopData.price + "個");
        }

        // The maximum affordable count is the floor of wallet over price. For example, 250 at 100
        // each gives floor(2.5) = 2, while 99 gives 0.
        buyMaxNum = Mathf.FloorToInt((float)wallet / (float)shopData.price);
        // Nothing is affordable here, so the Buy button is grayed and made untouchable and the
        // shortage message is shown. SetEventEnable also keeps Buy off while buyMaxNum is 0.
        if(buyMaxNum == 0)
        {
            UI2DSprite buttonSpr = this.buttonBuy.GetComponent<UI2DSprite>();
            buttonSpr.color = Color.gray;
            this.buttonBuy.collider.enabled = false;
			dicText[TextIndex.HAS].setFontColor(DefineData.FONT_RED);

			if(shopData.priceType == 1) {
				dicText[TextIndex.SHORT_ERROR].setText("所持銀貨が不足しているため購入できません");
			}else{
				dicText[TextIndex.SHORT_ERROR].setText("所持金塊が不足しているため購入できません");
			}
        }
        else
        {
            // Restores the normal look, since an earlier unaffordable entry may have grayed the
            // button and reddened the label.
            UI2DSprite buttonSpr = this.buttonBuy.GetComponent<UI2DSprite>();
            buttonSpr.color = Color.white;
			dicText[TextIndex.HAS].setFontColor(Color.white);
			dicText[TextIndex.SHORT_ERROR].setText(string.Empty);
        }

		dicText[TextIndex.DETAIL].setText(weaponData.info);

        // Has to follow the buyMaxNum update so that the clamp and arrow visibility use this
        // item's limit.
        this.SetBuyNumInfo(1);
    }
 
    /**
     * ボタンタッチ時のコールバック.
     * @param go イベントの発生したゲームオブジェクト
     */
    void OnEventBuyButton(GameObject go)
    {
        // Without a listener the tap is ignored entirely: no sound, no flash and no close.
        if (this.listner == null) {
            return;
        }

        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }

        // The flash is shown now and hidden 0.5 s later by a coroutine. If the window deactivates
        // first, FinishState hides it instead.
        this.buttonBuyEffect.SetActive (true);
        StartCoroutine (Util.DelaySetActive (this.buttonBuyEffect, false, 0.5f));

        // Input is cut before notifying, so no further tap can reach the listener while the window
        // closes.
        this.SetEventEnable(false);
        // The purchase is reported with the current buyNum, then Close starts the slide-out. Close
        // proceeds only from WAIT.
        this.listner.OnEventBuyExec(this.shopData, this.buyNum);
        this.Close();
    }

    void OnEventBackButton(GameObject go)
    {
        if (this.listner == null) {
            return;
        }

        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
        }
        this.buttonBackEffect.SetActive (true);
        StartCoroutine (Util.DelaySetActive (this.buttonBackEffect, false, 0.5f));

        this.SetEventEnable(false);
        // Reports a close without a purchase, then runs the same slide-out as Buy.
        this.listner.OnEventBuyWindowClose();
        this.Close();
    }

    /// <summary>
    /// Steps down by one. SetBuyNumInfo clamps the value and updates the arrows, and the left arrow
    /// is hidden at 1.
    /// </summary>
    void OnEventLeftButton(GameObject go)
    {
        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
        }
        this.buttonLeftEffect.SetActive (true);
        StartCoroutine (Util.DelaySetActive (this.buttonLeftEffect, false, 0.5f));

        this.SetBuyNumInfo(this.buyNum - 1);
    }

    /// <summary>
    /// Steps up by one. The right arrow is hidden once the count reaches buyMaxNum.
    /// </summary>
    void OnEventRightButton(GameObject go)
    {
        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
        }
        this.buttonRightEffect.SetActive (true);
        StartCoroutine (Util.DelaySetActive (this.buttonRightEffect, false, 0.5f));

        this.SetBuyNumInfo(this.buyNum + 1);
    }

    /// <summary>
    /// Toggles the zoomed icon view, with all input disabled first. Zooming in re-enables only the
    /// icon's collider, enlarged to the whole screen so that any tap zooms out. Zooming out
    /// re-enables everything once its tween ends.
    /// </summary>
    void OnTouchItemIcon(GameObject go)
    {
        this.SetEventEnable(false);

        if (GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
        }
        this.scaleUpViewFlg = !this.scaleUpViewFlg;
        if(this.scaleUpViewFlg)
        {
            // Zoom in: the icon is moved to the center and scaled 4x over 0.3 s, while it and the
            // backdrop fade from 0 to 1.
            this.iconSp.transform.localPosition = Vector3.zero;
            MyTween mt = MyTween.Add(this.iconSp.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
            mt.Scale(Vector3.one * 4f, null);
            mt.FadeUIWidget(0f, 1f, null);
            mt.OnFinish += delegate { this.iconSp.collider.enabled = true; };

            mt = MyTween.Add(this.scaleUpBgSp.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
            mt.FadeUIWidget(0f, 1f, null);

            mt = MyTween.Add(this.scaleUpBgFrameSp.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
            mt.FadeUIWidget(0f, 1f, null);

            // Full-screen hit area centered on the icon, which now sits at the origin.
            this.iconCollider.size = new Vector3(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0f);
            this.iconCollider.center = Vector3.zero;
        }
        else
        {
            // Zoom out: the icon returns to scale 1 and ITEM_ICON_POS, while the backdrop fades to
            // 0 in 0.2 s.
            MyTween mt = MyTween.Add(this.iconSp.gameObject, 0.3f, 0f, MyTween.Loop.ONCE);
            mt.Scale(Vector3.one, null);
            mt.Move(ITEM_ICON_POS, null);
            // The collider reset waits for the move to finish, so its center uses the final x.
            // With ITEM_ICON_POS.x at -238, the center becomes +238.
            mt.OnFinish += delegate
            {
                this.SetEventEnable(true);
                this.iconCollider.size = new Vector3(600f, 130f, 0f);
                this.iconCollider.center = new Vector3(-this.iconSp.transform.localPosition.x, 0f, 0f);
            };

            mt = MyTween.Add(this.scaleUpBgSp.gameObject, 0.2f, 0f, MyTween.Loop.ONCE);
            mt.FadeUIWidget(0f, null);

            mt = MyTween.Add(this.scaleUpBgFrameSp.gameObject, 0.2f, 0f, MyTween.Loop.ONCE);
            mt.FadeUIWidget(0f, null);
        }
	}

	/// <summary>
	/// Opens the skill detail window for slot 1 and deactivates this window until the detail
	/// window's onFinish reactivates it. The panel is touchable only when skillId_1 is above 0, so
	/// the lookup receives a positive id.
	/// </summary>
	void OnTouchSkill1( GameObject go )
	{
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(this.shopData.itemId);

		SkillDetailWindow wnd = SkillDetailWindow.CreateObject(true);
		wnd.SetData(SkillMasterData.Get(weaponData.skillId_1), -1);
		wnd.SetStart();
		wnd.onFinish += delegate
		{
			this.gameObject.SetActive(true);
		};

		// Deactivating stops this window's Update and any running coroutines while the detail
		// window is up. The state field is left unchanged.
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Same as slot 1, for skill 2.
	/// </summary>
	void OnTouchSkill2( GameObject go )
	{
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(this.shopData.itemId);

		SkillDetailWindow wnd = SkillDetailWindow.CreateObject(true);
		wnd.SetData(SkillMasterData.Get(weaponData.skillId_2), -1);
		wnd.SetStart();
		wnd.onFinish += delegate
		{
			this.gameObject.SetActive(true);
		};

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Same as slot 1, for skill 3.
	/// </summary>
	void OnTouchSkill3( GameObject go )
	{
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(this.shopData.itemId);

		SkillDetailWindow wnd = SkillDetailWindow.CreateObject(true);
		wnd.SetData(SkillMasterData.Get(weaponData.skillId_3), -1);
		wnd.SetStart();
		wnd.onFinish += delegate
		{
			this.gameObject.SetActive(true);
		};

		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Same as slot 1, for skill 4.
	/// </summary>
	void OnTouchSkill4(GameObject go)
	{
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(this.shopData.itemId);

		SkillDetailWindow wnd = SkillDetailWindow.CreateObject(true);
		wnd.SetData(SkillMasterData.Get(weaponData.skillId_4), -1);
		wnd.SetStart();
		wnd.onFinish += delegate
		{
			this.gameObject.SetActive(true);
		};

		this.gameObject.SetActive(false);
	}
}

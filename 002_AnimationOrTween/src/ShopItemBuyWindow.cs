/*
 * Shows a sliding purchase window for one shop entry, lets the player pick a quantity, and reports
 * the choice to a listener. Init caches the named child objects, wires the click handlers, builds
 * the text labels, and parks the window off screen and inactive. SetData fills the labels for an
 * item or a weapon, works out how many the player can afford, and resets the quantity to 1. Open
 * slides the window in, and Update switches to the interactive WAIT state when the 0.3 s timer
 * ends. Buy or Back notify the listener, then Close slides the window out and onFinish fires once.
 * Call Init first, and call SetData before Open.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemBuyWindow : MonoBehaviour
{
	/// <summary>
	/// Raised by the Buy and Back buttons. Each call happens before Close starts the slide-out, so
	/// the listener runs while the window is still in WAIT.
	/// </summary>
	public interface EventListner
	{
		void OnEventBuyExec(ShopData.Data shopData,int num);
		void OnEventBuyWindowClose();
	}

	/// <summary>
	/// Off-screen position, 700 units right of the parent's origin. START and CLOSE tween between
	/// this and IN_POS.
	/// </summary>
	static readonly Vector3 OUT_POS = (Vector3.right * 700.0f);
	static readonly Vector3 IN_POS = Vector3.zero;
	
	static readonly Vector3 ITEM_ICON_SIZE = new Vector3( 64.0f, 64.0f, 0.0f );
	static readonly Vector3 ITEM_ICON_POS = new Vector3( -238.0f, 210.0f, -1.0f );
	
	private UI2DSprite		itemBgSp;
	private UI2DSprite		weaponBgSp;
	private UISprite		skillBgSp;
	/// <summary>
	/// Three parallel lists indexed 0 to 3, filled in Init in the order SkillBg1Sp to SkillBg4Sp.
	/// They hold the button sprite, its press effect, and whether that slot has a skill;
	/// SetEventEnable uses the flag to keep empty slots untappable.
	/// </summary>
	private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
	private List<GameObject> buttonSkillEffectList = new List<GameObject>();
	private List<bool>		buttonSkillFlg = new List<bool>();
	private UI2DSprite		iconSp;
	private UI2DSprite		iconBgSp;
	
	/// <summary>
	/// Added to the icon in Init. Its size and center change while the enlarged view is open and
	/// are restored when it closes.
	/// </summary>
	private BoxCollider		iconCollider;
	
	private GameObject		buttonBuy;
	private GameObject		buttonBuyEffect;
	private GameObject		buttonBack;
	private GameObject		buttonBackEffect;
	private GameObject		buttonRight;
	private GameObject		buttonRightEffect;
	private GameObject		buttonLeft;
	private GameObject		buttonLeftEffect;
	
	private UI2DSprite		scaleUpBgSp;
	private UI2DSprite		scaleUpBgFrameSp;
	
	/// <summary>
	/// Keys for the labels in dicText. CreateText adds exactly one label for every value, and the
	/// code only uses the key, never its number.
	/// </summary>
	private enum TextIndex{
		BUY_NUM = 0,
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
		ITEM_DETAIL,
	};
	
	private Dictionary<TextIndex,NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	
	/// <summary>
	/// NONE is hidden and idle, START is sliding in, WAIT accepts input, and CLOSE is sliding out.
	/// Update advances START and CLOSE when waitTime expires.
	/// </summary>
	private enum State{
		NONE,
		START,
		WAIT,
		CLOSE,
	}

	private State			state;
	/// <summary>
	/// Restarted by StartState for each slide. Update polls it only in START and CLOSE.
	/// </summary>
	private WaitTimeObject	waitTime;

	EventListner			listner;
	
	/// <summary>
	/// Invoked once when the close slide ends and then cleared, so a caller has to subscribe again
	/// for each opening.
	/// </summary>
	public System.Action	onFinish;
	
	private ShopData.Data	shopData;
	
	private int				buyNum;
	/// <summary>
	/// Largest affordable quantity. The 100 here holds only until SetData replaces it with held
	/// currency divided by price.
	/// </summary>
	private int				buyMaxNum = 100;
	
	/// <summary>
	/// True while the enlarged icon is shown. Each icon tap flips it.
	/// </summary>
	private bool 			scaleUpViewFlg;
	
	/// <summary>
	/// Every FindChild path must exist under this transform, or the chained .gameObject access
	/// throws.
	/// </summary>
	public void Init( EventListner listner )
	{
		this.listner = listner;
		
		itemBgSp = transform.FindChild( "ItemBgSp" ).gameObject.GetComponent<UI2DSprite>();
		weaponBgSp = transform.FindChild( "WeaponBgSp" ).gameObject.GetComponent<UI2DSprite>();
		skillBgSp = transform.FindChild( "SkillBgSp" ).gameObject.GetComponent<UISprite>();
		iconSp = transform.FindChild( "IconSp" ).gameObject.GetComponent<UI2DSprite>();
		iconBgSp = transform.FindChild( "IconBgSp" ).gameObject.GetComponent<UI2DSprite>();
		// The 600 by 130 box is centered at minus the icon's local x, so its center lands on the
		// window's horizontal origin and the tap area is a wide strip rather than the icon alone.
		// Example: with the icon at x -238 the center is +238 in icon space, spanning -300 to 300
		// in window space at scale 1.
		iconCollider = iconSp.gameObject.AddComponent<BoxCollider>();
		iconCollider.size = new Vector3( 600.0f, 130.0f, 0.0f );
		iconCollider.center = new Vector3( -iconSp.transform.localPosition.x, 0.0f, 0.0f );
		buttonBuy = transform.FindChild( "ButtonBuy" ).gameObject ;
		buttonBuyEffect = buttonBuy.transform.FindChild( "NGUIButtonEffect" ).gameObject;
		buttonBack = transform.FindChild( "ButtonBack" ).gameObject ;
		buttonBackEffect = buttonBack.transform.FindChild( "NGUIButtonEffect" ).gameObject;
		buttonRight = transform.FindChild( "ButtonRight" ).gameObject ;
		buttonRightEffect = buttonRight.transform.FindChild( "NGUIButtonEffect" ).gameObject;
		buttonLeft = transform.FindChild( "ButtonLeft" ).gameObject ;
		buttonLeftEffect = buttonLeft.transform.FindChild( "NGUIButtonEffect" ).gameObject;
		
		scaleUpBgSp = transform.FindChild( "ScaleUpBgSp" ).gameObject.GetComponent<UI2DSprite>();
		scaleUpBgFrameSp = transform.FindChild( "ScaleUpBgFrameSp" ).gameObject.GetComponent<UI2DSprite>();
		
		// Each slot is appended to all three lists in the same order, so index n refers to the
		// same slot everywhere. Flags start false until SetData finds a skill id.
		UI2DSprite skillButton;
		skillButton = skillBgSp.transform.FindChild( "SkillBg1Sp" ).gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add( skillButton );
		buttonSkillEffectList.Add( skillButton.transform.FindChild( "NGUIButtonEffect" ).gameObject );
		buttonSkillFlg.Add( false );
		UIEventListener.Get( skillButton.gameObject ).onClick = OnTouchSkill1;
		
		skillButton = skillBgSp.transform.FindChild( "SkillBg2Sp" ).gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add( skillButton );
		buttonSkillEffectList.Add( skillButton.transform.FindChild( "NGUIButtonEffect" ).gameObject );
		buttonSkillFlg.Add( false );
		UIEventListener.Get( skillButton.gameObject ).onClick = OnTouchSkill2;
		
		skillButton = skillBgSp.transform.FindChild( "SkillBg3Sp" ).gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add( skillButton );
		buttonSkillEffectList.Add( skillButton.transform.FindChild( "NGUIButtonEffect" ).gameObject );
		buttonSkillFlg.Add( false );
		UIEventListener.Get( skillButton.gameObject ).onClick = OnTouchSkill3;
		
		skillButton = skillBgSp.transform.FindChild( "SkillBg4Sp" ).gameObject.GetComponent<UI2DSprite>();
		buttonSkillList.Add( skillButton );
		buttonSkillEffectList.Add( skillButton.transform.FindChild( "NGUIButtonEffect" ).gameObject );
		buttonSkillFlg.Add( false );
		UIEventListener.Get( skillButton.gameObject ).onClick = OnTouchSkill4;
		
		// Tapping the icon toggles the enlarged view.
		UIEventListener.Get( iconSp.gameObject ).onClick = OnTouchItemIcon;
		
		// Buy and Back lead to Close, while Left and Right only change the quantity.
		UIEventListener.Get( buttonBuy ).onClick = OnEventBuyButton;
		UIEventListener.Get( buttonBack ).onClick = OnEventBackButton;
		UIEventListener.Get( buttonRight ).onClick = OnEventRightButton;
		UIEventListener.Get( buttonLeft ).onClick = OnEventLeftButton;
		
		CreateText();
		
		// Starts hidden and off screen in NONE, so only Open can bring it in.
		transform.localPosition = OUT_POS;
		gameObject.SetActive(false);
		state = State.NONE;
	
	}
	
	/// <summary>
	/// Builds every label as a child of this object at fixed offsets from the window center, all at
	/// depth 200, and stores each by key. Labels with fixed captions get their text here; the rest
	/// start empty and are filled by SetData and SetBuyNumInfo.
	/// </summary>
	void CreateText()
	{
		// Dictionary.Add throws on a key that is already present, so the map is emptied before the
		// labels are added again.
		dicText.Clear();
		
		NGUILabel label;
		
		float x = 0.0f;
		float y = 0.0f;
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+140,y-80,5);
		label.setFontSize(32);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight( 32 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.BUY_NUM , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-20,y-80,4);
		label.setFontSize(32);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight( 32 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.PAY_ONE_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-20,y-150,4);
		label.setFontSize(32);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(220);
		label.setHeight( 32 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.PAY_SUM , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x,y-185,5);
		label.setFontSize(32);
		label.setFontColor(DefineData.FONT_RED);
		label.setEffectOutline(Color.black);
		label.setWidth(500);
		label.setHeight( 32 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.SHORT_ERROR , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x + 260,y-150,4);
		label.setFontSize(32);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(220);
		label.setHeight( 32 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.HAS , label );
		
		// The multiply sign sits between the unit price and the count, and keeps its default size
		// because no width or height is set.
		label = NGUILabel.CreateObject(gameObject,"×",x,y-80,5);
		label.setFontSize(32);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setDepth( 200 );
		dicText.Add( TextIndex.MULTIPLY , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-190,y+240-15,3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.NAME , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-236,y+175-15,5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.TYPE , label );
		
		// This caption is overwritten in SetData, because the same label holds the skill caption
		// for weapons.
		label = NGUILabel.CreateObject(gameObject,"レアリティ",x-180,y+190,3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.RARE , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-60,y+190,5);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.RARE_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+30,y+200,0);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight( 40 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.ITEM_DETAIL , label );
		
		// Caption filled in SetData, with different text for items and for weapons.
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-180,y+215-45,3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.USE_NUM , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-60,y+215-45,5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.USE_NUM_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+120,y+240-15,3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight( 24 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.LV_LIMIT , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+230,y+240-15,5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight( 24 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.LV_LIMIT_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,"攻撃",x+20,y+207-15,3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.ATK , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+20+115,y+207-15,4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.ATK_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,"命中",x+20,y+181-15,3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.HIT , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+20+115,y+181-15,4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.HIT_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,"会心",x+20+135,y+207-15,3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.CRT , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+20+245,y+207-15,4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.CRT_VALUE , label );
		
		label = NGUILabel.CreateObject(gameObject,"射程",x+20+135,y+181-15,3);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.RANGE , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+20+245,y+181-15,4);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight( 26 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.RANGE_VALUE , label );
		
		// The four skill names form a 2 by 2 grid at x -140 and +140 and y 62 and 2.
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-140,y+62,5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight( 25 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.SKILL_NAME_1 , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+140,y+62,5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight( 25 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.SKILL_NAME_2 , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x-140,y+2,5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight( 25 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.SKILL_NAME_3 , label );
		
		label = NGUILabel.CreateObject(gameObject,string.Empty,x+140,y+2,5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight( 25 );
		label.setDepth( 200 );
		dicText.Add( TextIndex.SKILL_NAME_4 , label );
	}
	
	/// <summary>
	/// Runs each frame while the object is active. START and CLOSE last until waitTime reports that
	/// the 0.3 s slide has elapsed; WAIT lasts until a button calls Close.
	/// </summary>
	void Update()
	{
		if( state == State.START ){
			if( waitTime.checkWaitTime() == true ){
				SetState( State.WAIT );
			}
		} else if( state == State.CLOSE ){
			if( waitTime.checkWaitTime() == true ){
				SetState( State.NONE );
			}
			// エフェクトとか終了待ち
		} else if( state == State.WAIT ){
			// 待ち
		}
	}

	/// <summary>
	/// FinishState must run before state is reassigned because it branches on the state being left.
	/// StartState runs afterwards so that it sees the new state.
	/// </summary>
	void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Leaving START turns input on. Leaving CLOSE hides any press effects still shown, calls
	/// onFinish, and deactivates the window, which also stops Update.
	/// </summary>
	void FinishState( State nextState )
	{
		if( state == State.START ){
			SetEventEnable( true );
		} else if( state == State.WAIT ){
			// 待ち終了
		} else if( state == State.CLOSE ){
			buttonBuyEffect.SetActive( false );
			buttonBackEffect.SetActive( false );
			buttonRightEffect.SetActive( false );
			buttonLeftEffect.SetActive( false );
			
			// Cleared after the call, so a later close does not fire the same handlers again.
			if( onFinish != null ){
				onFinish();
				onFinish = null;
			}
			
			gameObject.SetActive(false);
		}
	}

	void StartState()
	{
		// Input stays off for the whole slide and is turned on when Update leaves START. The
		// position is reset to OUT_POS so every opening starts from the right. The timer uses the
		// same 0.3 s as the tween, so WAIT begins as the move ends.
		if( state == State.START ){
			SetEventEnable( false );
			
			gameObject.SetActive(true);
			
			transform.localPosition = OUT_POS;
			MyTween myTween = MyTween.Add(gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.Move( IN_POS, null);
			waitTime = WaitTimeObject.startTime( 300.0f/1000.0f );
			
		} else if( state == State.CLOSE ){
			MyTween myTween = MyTween.Add(gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			// The closing move uses EaseBackIn, while the opening move passes null for easing. The
			// timer again matches the 0.3 s tween.
			myTween.Move( OUT_POS, new MyTween.Easing(MyTween.EaseBackIn));
			waitTime = WaitTimeObject.startTime( 300.0f/1000.0f );
		}
	}
	
	/// <summary>
	/// Clamps the requested quantity to 1..buyMaxNum for display, shows or hides the arrow buttons,
	/// and rewrites the count and the total. The field is assigned before the clamp, so it keeps
	/// the value passed in. Example with price 30 and buyMaxNum 5: passing 1 hides the left arrow
	/// and shows a count of 1 and a total of 30. Passing 5 hides the right arrow and gives a total
	/// of 150. shopData must already be set.
	/// </summary>
	void SetBuyNumInfo( int buyNum )
	{
		this.buyNum = buyNum;
		
		if( buyNum < 1 ){
			buyNum = 1;
		}
		// When buyMaxNum is 0 this check pulls the value back to 0, so both arrows hide, while the
		// count label below still shows 1.
		if( buyNum > buyMaxNum ){
			buyNum = buyMaxNum;
		}
		
		buttonLeft.SetActive( buyNum > 1 );
		buttonRight.SetActive( buyNum != buyMaxNum );
		
		int num = buyNum > 0 ? buyNum : 1;
		dicText[ TextIndex.BUY_NUM ].setText( num+"個" );
		
		// priceType 1 uses the currency named in the comment. Any other value is shown as the
		// other currency.
		if( shopData.priceType == 1 /*銀貨*/ ){
			dicText[ TextIndex.PAY_SUM ].setText( "合計 銀貨 "+(shopData.price*num)+"枚" );
		}else{
			dicText[ TextIndex.PAY_SUM ].setText( "合計 金塊 "+(shopData.price*num)+"個" );
		}
	}

	/// <summary>
	/// Turns all tappable colliders on or off together. Buy stays off while buyMaxNum is 0, and a
	/// skill slot stays off unless its flag is set, whatever enable is. The loop expects the four
	/// slots added in Init.
	/// </summary>
	void SetEventEnable( bool enable )
	{
		iconSp.collider.enabled = enable;
		buttonBuy.collider.enabled = enable && (buyMaxNum > 0);
		buttonBack.collider.enabled = enable;
		buttonRight.collider.enabled = enable;
		buttonLeft.collider.enabled = enable;
		for( int index = 0 ; index < 4 ; ++index ){
			buttonSkillList[index].gameObject.collider.enabled = enable && buttonSkillFlg[index];
		}
	}


	/// <summary>
	/// Ignored unless the window is hidden in NONE, so repeated calls during a slide do nothing.
	/// </summary>
	public void Open()
	{
		if( state == State.NONE ){
			SetState( State.START );
		}
	}
	
	/// <summary>
	/// Acts only in WAIT; a call made while the window slides in or out is dropped.
	/// </summary>
	public void Close()
	{
		if( state == State.WAIT ){
			SetState( State.CLOSE );
		}
	}
	
	/// <summary>
	/// Overwrites the sprites and labels for the new entry. itemType 2 takes the item layout and 1
	/// the weapon layout. Any other type keeps the previous layout and refreshes only the price and
	/// quantity part below.
	/// </summary>
	public void SetData( ShopData.Data shopData )
	{
		this.shopData = shopData;
		
		if( shopData.itemType == 2 ){
			itemBgSp.gameObject.SetActive( true );
			weaponBgSp.gameObject.SetActive( false );
			skillBgSp.gameObject.SetActive( false );
			ItemMasterData.Data itemData = ItemMasterData.Get( shopData.itemId );
			iconSp.sprite2D = ItemMasterData.GetIconSprite( itemData.imageId );
			Sprite iconBgSprite = ItemMasterData.GetIconBgSprite( itemData );
			iconBgSp.sprite2D = iconBgSprite;
			// The enlarged view reuses the small icon's background sprite.
			scaleUpBgSp.sprite2D = iconBgSprite;
			
			dicText[ TextIndex.NAME ].setText( itemData.name );
			dicText[ TextIndex.TYPE ].setText( DefineData.ITEM_TYPE_NAMES[ itemData.resultType ] );
			dicText[ TextIndex.RARE ].setText( "レアリティ" );
			dicText[ TextIndex.RARE_VALUE ].setText( ItemMasterData.getReaeString( itemData.rare ) );
			dicText[ TextIndex.USE_NUM ].setText( "使用回数" );
			// A counter of -1 shows as "1". Any other value is shown twice, so 30 becomes "30/30".
			if( itemData.maxUseCounter != -1 ){
				dicText[ TextIndex.USE_NUM_VALUE ].setText( itemData.maxUseCounter+"/"+itemData.maxUseCounter );
			} else {
				dicText[ TextIndex.USE_NUM_VALUE ].setText( "1" );
			}
			
			// Weapon-only labels are hidden for items, and the description label is shown in their
			// place.
			dicText[ TextIndex.LV_LIMIT ].gameObject.SetActive( false );
			dicText[ TextIndex.LV_LIMIT_VALUE ].gameObject.SetActive( false );
			dicText[ TextIndex.ATK ].gameObject.SetActive( false );
			dicText[ TextIndex.ATK_VALUE ].gameObject.SetActive( false );
			dicText[ TextIndex.HIT ].gameObject.SetActive( false );
			dicText[ TextIndex.HIT_VALUE ].gameObject.SetActive( false );
			dicText[ TextIndex.CRT ].gameObject.SetActive( false );
			dicText[ TextIndex.CRT_VALUE ].gameObject.SetActive( false );
			dicText[ TextIndex.RANGE ].gameObject.SetActive( false );
			dicText[ TextIndex.RANGE_VALUE ].gameObject.SetActive( false );
			dicText[ TextIndex.SKILL_NAME_1 ].gameObject.SetActive( false );
			dicText[ TextIndex.SKILL_NAME_2 ].gameObject.SetActive( false );
			dicText[ TextIndex.SKILL_NAME_3 ].gameObject.SetActive( false );
			dicText[ TextIndex.SKILL_NAME_4 ].gameObject.SetActive( false );
			dicText[ TextIndex.ITEM_DETAIL ].gameObject.SetActive( true );
			dicText[ TextIndex.ITEM_DETAIL ].setText( itemData.info );
		} else if( shopData.itemType == 1 ){
			itemBgSp.gameObject.SetActive( false );
			weaponBgSp.gameObject.SetActive( true );
			skillBgSp.gameObject.SetActive( true );
			WeaponMasterData.Data weaponData = WeaponMasterData.Get( shopData.itemId );
			iconSp.sprite2D = WeaponMasterData.GetIconSprite( weaponData.weaponType,weaponData.imageId );
			Sprite iconBgSprite = WeaponMasterData.GetIconBgSprite( weaponData );
			iconBgSp.sprite2D = iconBgSprite;
			scaleUpBgSp.sprite2D = iconBgSprite;
			
			dicText[ TextIndex.NAME ].setText( weaponData.name );
			dicText[ TextIndex.TYPE ].setText( DefineData.WEAPN_TYPE_NAMES[ weaponData.weaponType ] );
			dicText[ TextIndex.RARE ].setText( "スキル" );
			dicText[ TextIndex.RARE_VALUE ].setText( ItemMasterData.getSkillString( weaponData ) );
			dicText[ TextIndex.USE_NUM ].setText( "耐久度" );
			// For weapons, a counter of -1 shows as the infinity sign instead.
			if( weaponData.maxUseCounter != -1 ){
				dicText[ TextIndex.USE_NUM_VALUE ].setText( weaponData.maxUseCounter+"/"+weaponData.maxUseCounter );
			} else {
				dicText[ TextIndex.USE_NUM_VALUE ].setText( "∞" );
			}
			
			dicText[ TextIndex.LV_LIMIT ].gameObject.SetActive( true );
			dicText[ TextIndex.LV_LIMIT_VALUE ].gameObject.SetActive( true );
			dicText[ TextIndex.ATK ].gameObject.SetActive( true );
			dicText[ TextIndex.ATK_VALUE ].gameObject.SetActive( true );
			dicText[ TextIndex.HIT ].gameObject.SetActive( true );
			dicText[ TextIndex.HIT_VALUE ].gameObject.SetActive( true );
			dicText[ TextIndex.CRT ].gameObject.SetActive( true );
			dicText[ TextIndex.CRT_VALUE ].gameObject.SetActive( true );
			dicText[ TextIndex.RANGE ].gameObject.SetActive( true );
			dicText[ TextIndex.RANGE_VALUE ].gameObject.SetActive( true );
			dicText[ TextIndex.SKILL_NAME_1 ].gameObject.SetActive( true );
			dicText[ TextIndex.SKILL_NAME_2 ].gameObject.SetActive( true );
			dicText[ TextIndex.SKILL_NAME_3 ].gameObject.SetActive( true );
			dicText[ TextIndex.SKILL_NAME_4 ].gameObject.SetActive( true );
			
			dicText[ TextIndex.LV_LIMIT_VALUE ].setText( WeaponMasterData.getWeaponLevel( weaponData.equipLv ) );
			dicText[ TextIndex.ATK_VALUE ].setText( weaponData.attack.ToString() );
			dicText[ TextIndex.HIT_VALUE ].setText( weaponData.hitAttack.ToString() );
			dicText[ TextIndex.CRT_VALUE ].setText( weaponData.spHit.ToString() ); // 会心の値はspHitの値
			// Example: a range of 1 to 1 shows "1", and a range of 1 to 3 shows "1 ～ 3".
			if( weaponData.rangeMin == weaponData.rangeMax ){
				dicText[ TextIndex.RANGE_VALUE ].setText( weaponData.rangeMin.ToString() );
			} else {
				dicText[ TextIndex.RANGE_VALUE ].setText( weaponData.rangeMin+" ～ "+weaponData.rangeMax );
			}
			
			// A skill id above 0 marks a filled slot. The flag also gates this slot's collider in
			// later SetEventEnable calls, and an empty slot gets an empty name.
			buttonSkillFlg[0] = 0 < weaponData.skillId_1;
			buttonSkillList[0].gameObject.collider.enabled = buttonSkillFlg[0];
			if( 0 < weaponData.skillId_1 ){
				dicText[TextIndex.SKILL_NAME_1].setText(  SkillMasterData.Get(weaponData.skillId_1).name );
			}else{
				dicText[TextIndex.SKILL_NAME_1].setText( string.Empty );
			}
			buttonSkillFlg[1] = 0 < weaponData.skillId_2;
			buttonSkillList[1].gameObject.collider.enabled = buttonSkillFlg[1];
			if( 0 < weaponData.skillId_2 ){
				dicText[TextIndex.SKILL_NAME_2].setText(  SkillMasterData.Get(weaponData.skillId_2).name );
			}else{
				dicText[TextIndex.SKILL_NAME_2].setText( string.Empty );
			}
			buttonSkillFlg[2] = 0 < weaponData.skillId_3;
			buttonSkillList[2].gameObject.collider.enabled = buttonSkillFlg[2];
			if( 0 < weaponData.skillId_3 ){
				dicText[TextIndex.SKILL_NAME_3].setText(  SkillMasterData.Get(weaponData.skillId_3).name );
			}else{
				dicText[TextIndex.SKILL_NAME_3].setText( string.Empty );
			}
			buttonSkillFlg[3] = 0 < weaponData.skillId_4;
			buttonSkillList[3].gameObject.collider.enabled = buttonSkillFlg[3];
			if( 0 < weaponData.skillId_4 ){
				dicText[TextIndex.SKILL_NAME_4].setText(  SkillMasterData.Get(weaponData.skillId_4).name );
			}else{
				dicText[TextIndex.SKILL_NAME_4].setText( string.Empty );
			}
			
			// Weapons show stats and skills in place of the description text.
			dicText[ TextIndex.ITEM_DETAIL ].gameObject.SetActive( false );
		}
		
		int hasNum = 0;
		
		// The amount held is read from the currency this entry is priced in, and the same branch
		// picks the unit word for both labels.
		if( shopData.priceType == 1 /*銀貨*/ ){
			hasNum= UserLegionData.Get().getMoneyHand();
			dicText[ TextIndex.HAS ].setText( "所持 "+hasNum+"枚" );
			dicText[ TextIndex.PAY_ONE_VALUE ].setText( "価格 銀貨 "+shopData.price +"枚" );
		} else {
			hasNum = UserLegionData.Get().getChargeMoneyHand();
			dicText[ TextIndex.HAS ].setText( "所持 "+hasNum+"個" );
			dicText[ TextIndex.PAY_ONE_VALUE ].setText( "価格 金塊 "+shopData.price +"個" );
		}
		
		// Example: holding 250 at a price of 60 gives 250 / 60 = 4.17, floored to 4. Holding less
		// than one price gives 0.
		buyMaxNum = Mathf.FloorToInt( (float)hasNum / (float)shopData.price );
		
		// With nothing affordable, the buy button is greyed and its collider turned off, the held
		// amount turns red, and the shortage message appears. Otherwise the colors are reset and
		// the message cleared, since the same labels are reused between entries.
		if( buyMaxNum == 0 ){
			UI2DSprite button = buttonBuy.GetComponent<UI2DSprite>();
			button.color = Color.gray;
			buttonBuy.collider.enabled = false;
			dicText[ TextIndex.HAS ].setFontColor( DefineData.FONT_RED );
			
			if( shopData.priceType == 1 /*銀貨*/ ){
				dicText[ TextIndex.SHORT_ERROR ].setText( "所持銀貨が不足しているため購入できません" );
			} else {
				dicText[ TextIndex.SHORT_ERROR ].setText( "所持金塊が不足しているため購入できません" );
			}
		} else {
			UI2DSprite button = buttonBuy.GetComponent<UI2DSprite>();
			button.color = Color.white;
			dicText[ TextIndex.HAS ].setFontColor( Color.white );
			dicText[ TextIndex.SHORT_ERROR ].setText( string.Empty );
		}
		
		// Every new entry starts at a quantity of 1.
		SetBuyNumInfo( 1 );
	}

	/// <summary>
	/// Does nothing if no listener is set. Plays the decide sound when a sound manager exists and
	/// shows the press effect for 0.5 s. Then it passes the entry and the stored buyNum to the
	/// listener before starting the close.
	/// </summary>
	void OnEventBuyButton( GameObject go )
	{
		if( listner == null ){
			return;
		}
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION ,0,0 );
		}
		buttonBuyEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonBuyEffect,false,0.5f ) );
		
		// 二重購入を防ぐため入力を無効化
		SetEventEnable( false );
		listner.OnEventBuyExec( shopData,buyNum );
		// Input stays off through the slide-out; it comes back only when a later Open leaves
		// START.
		Close();
	}
	
	/// <summary>
	/// Same flow as the buy handler, except the listener is told the window closed without a
	/// purchase.
	/// </summary>
	void OnEventBackButton( GameObject go )
	{
		if( listner == null ){
			return;
		}
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL ,0,0 );
		}
		buttonBackEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonBackEffect,false,0.5f ) );
		
		SetEventEnable( false );
		listner.OnEventBuyWindowClose();
		Close();
	}

	/// <summary>
	/// Steps the stored quantity down by one. The arrow is hidden once the shown count reaches 1,
	/// and SetBuyNumInfo clamps what it displays.
	/// </summary>
	void OnEventLeftButton( GameObject go )
	{
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT ,0,0 );
		}
		buttonLeftEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonLeftEffect,false,0.5f ) );
		
		SetBuyNumInfo( buyNum-1 );
	}
	
	/// <summary>
	/// Steps the stored quantity up by one. The arrow is hidden once the shown count equals
	/// buyMaxNum.
	/// </summary>
	void OnEventRightButton( GameObject go )
	{
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT ,0,0 );
		}
		buttonRightEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonRightEffect,false,0.5f ) );
		
		SetBuyNumInfo( buyNum+1 );
	}
	
	/// <summary>
	/// Input goes off first, so nothing else can be tapped during the 0.3 s tween.
	/// </summary>
	void OnTouchItemIcon( GameObject go )
	{
		SetEventEnable( false );
		if( GlobalData.Get().soundManager != null ){
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION ,0,0 );
		}
		scaleUpViewFlg = !scaleUpViewFlg;
		
		if( scaleUpViewFlg ){
			
			// Opening: the icon jumps to the window center, grows to four times its size and fades
			// in, while the backdrop and frame fade in with it. When the tween ends, only the icon
			// collider comes back, so the next tap can only close the view.
			iconSp.transform.localPosition = Vector3.zero;
			MyTween myTween = MyTween.Add(iconSp.gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.Scale( Vector3.one*4.0f , null );
			myTween.FadeUIWidget( 0.0f,1.0f , null );
			myTween.OnFinish += ()=>{
				iconSp.collider.enabled = true;
			};
			
			myTween = MyTween.Add(scaleUpBgSp.gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.FadeUIWidget( 0.0f,1.0f , null );
			
			myTween = MyTween.Add(scaleUpBgFrameSp.gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.FadeUIWidget( 0.0f,1.0f , null );
			
			// The collider is sized from the screen dimensions and recentered, so the tap area
			// covers the enlarged view instead of the narrow strip.
			iconCollider.size = new Vector3( GlobalData.Get().screenWidth, GlobalData.Get().screenHeight, 0.0f );
			iconCollider.center = Vector3.zero;
			
		}else{
			
			// Closing: the icon shrinks back to normal size and returns to ITEM_ICON_POS. The
			// backdrop and frame fade over a shorter 0.2 s.
			MyTween myTween = MyTween.Add(iconSp.gameObject, 300.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.Scale( Vector3.one , null );
			myTween.Move( ITEM_ICON_POS, null);
			// Input and the narrow strip collider return only after the move ends, so the center
			// is computed from ITEM_ICON_POS: an x of -238 gives a center of +238.
			myTween.OnFinish += ()=>{
				SetEventEnable( true );
				iconCollider.size = new Vector3( 600.0f, 130.0f, 0.0f );
				iconCollider.center = new Vector3( -iconSp.transform.localPosition.x, 0.0f, 0.0f );
			};
			
			myTween = MyTween.Add(scaleUpBgSp.gameObject, 200.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.FadeUIWidget( 0.0f , null );
			myTween = MyTween.Add(scaleUpBgFrameSp.gameObject, 200.0f/1000.0f , 0, MyTween.Loop.ONCE);
			myTween.FadeUIWidget( 0.0f , null );
			
		}
	}
	
	/// <summary>
	/// Only weapons have skills, so items return early. Opens a skill detail window for slot 1 and
	/// hides this window; the detail window's onFinish shows it again.
	/// </summary>
	void OnTouchSkill1( GameObject go )
	{
		if( shopData.itemType != 1 ){
			return;
		}
		
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(shopData.itemId);
		
		SkillDetailWindow detailWindow = SkillDetailWindow.CreateObject(true);
		detailWindow.SetData( SkillMasterData.Get( weaponData.skillId_1 ) , -1 );
		detailWindow.SetStart();
		detailWindow.onFinish += ()=>{
			gameObject.SetActive( true );
		};
		
		// Deactivating also pauses Update, and state keeps its value while the detail window is
		// open.
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Same flow as OnTouchSkill1, reading the weapon's second skill id.
	/// </summary>
	void OnTouchSkill2( GameObject go )
	{
		if( shopData.itemType != 1 ){
			return;
		}
		
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(shopData.itemId);
		
		SkillDetailWindow detailWindow = SkillDetailWindow.CreateObject(true);
		detailWindow.SetData( SkillMasterData.Get( weaponData.skillId_2 ) , -1 );
		detailWindow.SetStart();
		detailWindow.onFinish += ()=>{
			gameObject.SetActive( true );
		};
		
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Same flow as OnTouchSkill1, reading the weapon's third skill id.
	/// </summary>
	void OnTouchSkill3( GameObject go )
	{
		if( shopData.itemType != 1 ){
			return;
		}
		
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(shopData.itemId);
		
		SkillDetailWindow detailWindow = SkillDetailWindow.CreateObject(true);
		detailWindow.SetData( SkillMasterData.Get( weaponData.skillId_3 ) , -1 );
		detailWindow.SetStart();
		detailWindow.onFinish += ()=>{
			gameObject.SetActive( true );
		};
		
		gameObject.SetActive( false );
	}
	
	/// <summary>
	/// Same flow as OnTouchSkill1, reading the weapon's fourth skill id.
	/// </summary>
	void OnTouchSkill4( GameObject go )
	{
		if( shopData.itemType != 1 ){
			return;
		}
		
		WeaponMasterData.Data weaponData = WeaponMasterData.Get(shopData.itemId);
		
		SkillDetailWindow detailWindow = SkillDetailWindow.CreateObject(true);
		detailWindow.SetData( SkillMasterData.Get( weaponData.skillId_4 ) , -1 );
		detailWindow.SetStart();
		detailWindow.onFinish += ()=>{
			gameObject.SetActive( true );
		};
		
		gameObject.SetActive( false );
	}
}

/*
 * A sliding confirmation panel for a quest delivery: it shows the quest's title and details, one
 * reward and up to three delivery items with their required counts, and lets the player confirm or
 * back out. Init must run first: it finds child objects, adds colliders and click handlers, and
 * builds the labels. SetData then fills the panel and decides whether the exec button can be used,
 * based on the counts the player holds. Open and Close drive a state machine (NONE, OPEN, WAIT,
 * CLOSE, back to NONE), which Update advances with a 0.3-second timer that matches the tween
 * length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestDeliveryExecWindow : MonoBehaviour
{
	/// <summary>
	/// Receives one of these calls after Close has been requested from WAIT by the matching button.
	/// </summary>
	public interface EventListner
	{
		void OnQuestDeliveryWindowExec();
		void OnQuestDeliveryWindowBack();
	}

	/// <summary>
	/// NONE is parked off-screen, OPEN is sliding in, WAIT accepts input, and CLOSE is sliding out;
	/// every change goes through SetState.
	/// </summary>
	private enum State
	{
		NONE = 0,
		OPEN,
		WAIT,
		CLOSE,
	}
	/// <summary>
	/// The window is parked 700 units to the right of its local origin when hidden and tweens to
	/// IN_POS when shown.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700.0f;
	private static readonly Vector3 IN_POS = Vector3.zero;

	/// <summary>
	/// Horizontal distance between delivery icon centres, used by SetData to centre the icons in
	/// use.
	/// </summary>
	private const int DELIVERY_ICON_MARGIN = 90;
	/// <summary>
	/// Size of the colliders on clickable icons; SetData also offsets each count label by half its
	/// width.
	/// </summary>
	private static readonly Vector2 ICON_SIZE = Vector2.one * 50f;

	private GameObject buttonExec;
	private GameObject buttonBack;
	private GameObject labels;
	private UI2DSprite rewardIconSp;
	private UI2DSprite rewardIcpnFrameSp;
	/// <summary>
	/// Index 0-2 matches DeliverySp1-3 and DeliveryFrameSp1-3; Init fills both lists in the same
	/// order.
	/// </summary>
	private List<UI2DSprite> deliveryIconSpList = new List<UI2DSprite>();
	private List<UI2DSprite> deliveryIconFrameSpList = new List<UI2DSprite>();

	private enum TextIndex
	{
		TITLE = 0,	// タイトル
		DETAIL,		// 詳細
		REWARD,		// 「報酬」
		REWARD_NUM,	// 報酬件数
		DELIVERY,	// 「納品物」
		DELIVERY_1_NUM,	// 納品物1件数
		DELIVERY_2_NUM,	// 納品物2件数
		DELIVERY_3_NUM,	// 納品物3件数
	}

	/// <summary>
	/// CreateText fills this dictionary; SetData indexes it directly, so CreateText must have run
	/// first.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	private State state;

	private EventListner listner;

	private WaitTimeObject waitTime;

	private QuestDeliveryMasterData.Data data;

	/// <summary>
	/// True only when held counts meet all three delivery requirements; it gates the exec button's
	/// collider.
	/// </summary>
	private bool execFlg;


	/*
	 * 初期化
	 */
	public void Init( EventListner listner )
	{
		this.listner = listner;

		Transform root = this.transform;
		this.buttonExec = root.FindChild( "ButtonExec" ).gameObject;
		this.buttonBack = root.FindChild( "ButtonBack" ).gameObject;
		this.labels     = root.FindChild( "Labels"     ).gameObject;

		root = this.transform.FindChild( "SpObjects" );

		GameObject go;
		go = root.FindChild( "RewardSp" ).gameObject;
		rewardIconSp = go.GetComponent<UI2DSprite>();
		// The icon gets a collider so it can receive clicks; its frame gets none, so frames are
		// not clickable.
		go.AddComponent<BoxCollider>().size = ICON_SIZE;
		go = root.FindChild( "RewardFrameSp" ).gameObject;
		rewardIcpnFrameSp = go.GetComponent<UI2DSprite>();

		for( int i=1; i<=3; ++i )
		{
			go = root.FindChild( "DeliverySp"+i ).gameObject;
			UI2DSprite sp = go.GetComponent<UI2DSprite>();
			go.AddComponent<BoxCollider>().size = ICON_SIZE;
			deliveryIconSpList.Add( sp );
			go = root.FindChild( "DeliveryFrameSp"+i ).gameObject;
			sp = go.GetComponent<UI2DSprite>();
			deliveryIconFrameSpList.Add( sp );
		}

		//--------------------
		// イベント.
		UIEventListener.Get( this.buttonExec ).onClick = this.OnEventExec;
		UIEventListener.Get( this.buttonBack ).onClick = this.OnEventBack;

		UIEventListener.Get( this.rewardIconSp.gameObject ).onClick = this.OnEventRewardIcon;
		UIEventListener.Get( this.deliveryIconSpList[0].gameObject ).onClick = this.OnEventDelivery1Icon;
		UIEventListener.Get( this.deliveryIconSpList[1].gameObject ).onClick = this.OnEventDelivery2Icon;
		UIEventListener.Get( this.deliveryIconSpList[2].gameObject ).onClick = this.OnEventDelivery3Icon;
		//--------------------

		// テキストの生成.
		this.CreateText();

		// Starting off-screen in NONE is what lets the first Open call go through.
		this.transform.localPosition = OUT_POS;

		this.state = State.NONE;
	}

	/*
	 * 更新
	 */
	void Update()
	{
		// OPEN and CLOSE each last until the 0.3 s timer expires; WAIT stays until Close is
		// called.
		switch( state )
		{
		case State.OPEN:
			if( this.waitTime.checkWaitTime() )
			{
				SetState( State.WAIT );
			}
			break;
		case State.WAIT:
			break;
		case State.CLOSE:
			if( this.waitTime.checkWaitTime() )
			{
				SetState( State.NONE );
			}
			break;
		}
	}

	/*
	 * 状態設定.
	 */
	private void SetState( State nextState )
	{
		// FinishState runs before the assignment so it still sees the outgoing state; leaving OPEN
		// turns the buttons on, so input starts only after the slide-in ends.
		FinishState( nextState );
		this.state = nextState;
		StartState();
	}

	/*
	 * 状態終了処理.
	 */
	private void FinishState( State nextState )
	{
		switch( this.state )
		{
		case State.OPEN:
			this.SetButtonEventEnable( true );
			break;

		case State.WAIT:
			break;

		case State.CLOSE:
			break;
		}
	}

	/*
	 * 状態開始処理.
	 */
	private void StartState()
	{
		switch( this.state )
		{
		// 準備.
		case State.OPEN:
			this.gameObject.SetActive( true );

			// 位置.
			this.transform.localPosition = OUT_POS;

			// The tween length matches the timer below, so WAIT begins as the panel arrives.
			MyTween.Add( this.gameObject, 0.3f, 0, MyTween.Loop.ONCE ).Move( IN_POS );

			this.waitTime = WaitTimeObject.startTime( 0.3f );
			break;

		case State.WAIT:
			break;

		case State.CLOSE:
			// Buttons are disabled before the slide-out so taps during it are not received.
			this.SetButtonEventEnable( false );

			// After CLOSE reaches NONE the object stays active, parked at OUT_POS.
			MyTween.Add( this.gameObject, 0.3f, 0, MyTween.Loop.ONCE ).Move( OUT_POS, MyTween.EaseBackIn );

			this.waitTime = WaitTimeObject.startTime( 0.3f );
			break;
		}
	}


	/// <summary>
	/// Builds the eight labels under Labels; the three delivery count labels are all created at the
	/// same spot because SetData repositions them.
	/// </summary>
	private void CreateText()
	{
		this.dicText.Clear();

		NGUILabel label;

		label = NGUILabel.CreateObject( this.labels, "", 0, 316, 5 );
		label.setFontSize( 32 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 280 );
		label.setHeight( 36 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.TITLE, label );

		label = NGUILabel.CreateObject( this.labels, "", -250, 288, 0 );
		label.setFontSize( 24 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 500 );
		label.setHeight( 350 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.DETAIL, label );

		label = NGUILabel.CreateObject( this.labels, "報酬", 0, -84, 5 );
		label.setFontSize( 26 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 500 );
		label.setHeight( 350 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.REWARD, label );

		label = NGUILabel.CreateObject( this.labels, "", 25, -170, 7 );
		label.setFontSize( 16 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 50 );
		label.setHeight( 20 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.REWARD_NUM, label );


		label = NGUILabel.CreateObject( this.labels, "納品物", 0, -200, 5 );
		label.setFontSize( 26 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 400 );
		label.setHeight( 30 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.DELIVERY, label );

		label = NGUILabel.CreateObject( this.labels, "", 25, -290, 7 );
		label.setFontSize( 16 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 50 );
		label.setHeight( 20 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.DELIVERY_1_NUM, label );
		label = NGUILabel.CreateObject( this.labels, "", 25, -290, 7 );
		label.setFontSize( 16 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 50 );
		label.setHeight( 20 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.DELIVERY_2_NUM, label );
		label = NGUILabel.CreateObject( this.labels, "", 25, -290, 7 );
		label.setFontSize( 16 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		label.setWidth( 50 );
		label.setHeight( 20 );
		label.setDepth( 200 );
		this.dicText.Add( TextIndex.DELIVERY_3_NUM, label );
	}





	private void SetButtonEventEnable( bool enable )
	{
		// Exec stays unclickable when the player lacks items, even when buttons are otherwise
		// enabled.
		this.buttonExec.collider.enabled = enable && this.execFlg;
		this.buttonBack.collider.enabled = enable;
	}

	private void SetItemIconEventEnable( bool enable )
	{
	}


	/// <summary>
	/// Only weapons (type 1) and items (type 2) open a detail window; any other type does nothing.
	/// The panel closes, waits 0.3 s for the slide-out, then opens the detail window, whose
	/// onFinish calls Open to bring this panel back.
	/// </summary>
	private IEnumerator OpenItemDetailWindow( int type, int id )
	{
		// Taps during slide-in or slide-out are ignored.
		if( this.state != State.WAIT ) yield break;
		switch( type )
		{
		case 1:
			{
				// 武器詳細ウィンドウを開く.
				this.Close();

				yield return new WaitForSeconds( 0.3f );

				WeaponDetailWindow window = WeaponDetailWindow.CreateObject( true, false );
				window.SetData( id, -1 );
				window.SetStart();
				window.SetNoneFadeView();

				// 閉じた時イベント.
				window.onFinish += () =>
				{
					// ウィンドウを開き直す
					this.Open();
				};	
			}
			break;

		case 2:
			{
				// アイテム詳細画面を開く.
				this.Close();

				yield return new WaitForSeconds( 0.3f );

				ItemDetailWindow window = ItemDetailWindow.CreateObject( true, false );
				window.SetData( id, -1 );
				window.SetStart();
				window.SetNoneFadeView();

				// 閉じた時イベント.
				window.onFinish += () =>
				{
					// ウィンドウを開き直す
					this.Open();
				};	
			}
			break;
		}

	}



	public void SetData( QuestDeliveryMasterData.Data data )
	{
		this.data = data;

		// Held counts for the quest's three delivery slots, read by index 0-2.
		List<int> deliveryNumList = QuestDeliveryMasterData.Get.GetHasDeliveryNum( data.id );
		// Each slot is met when held is at least required, so a required count of 0 is met by any
		// held count of 0 or more.
		List<bool> isEnoughList = new List<bool>()
		{
			( deliveryNumList[0] >= data.deliveryItem1Num ),
			( deliveryNumList[1] >= data.deliveryItem2Num ),
			( deliveryNumList[2] >= data.deliveryItem3Num ),
		};

		this.dicText[TextIndex.TITLE].setText( data.title );
		this.dicText[TextIndex.DETAIL].setText( data.detail );

		// Counts of 0 show no text, which hides labels for empty slots.
		this.dicText[TextIndex.REWARD_NUM].setText( data.rewardItemNum>0 ? "x"+data.rewardItemNum : string.Empty );

		this.dicText[TextIndex.DELIVERY_1_NUM].setText( data.deliveryItem1Num>0 ? "x"+data.deliveryItem1Num : string.Empty );
		this.dicText[TextIndex.DELIVERY_1_NUM].setFontColor( isEnoughList[0] ? Color.white : DefineData.FONT_RED );
		this.dicText[TextIndex.DELIVERY_2_NUM].setText( data.deliveryItem2Num>0 ? "x"+data.deliveryItem2Num : string.Empty );
		this.dicText[TextIndex.DELIVERY_2_NUM].setFontColor( isEnoughList[1] ? Color.white : DefineData.FONT_RED );
		this.dicText[TextIndex.DELIVERY_3_NUM].setText( data.deliveryItem3Num>0 ? "x"+data.deliveryItem3Num : string.Empty );
		this.dicText[TextIndex.DELIVERY_3_NUM].setFontColor( isEnoughList[2] ? Color.white : DefineData.FONT_RED );

		this.execFlg = ( isEnoughList[0] && isEnoughList[1] && isEnoughList[2] );

		// Counts delivery slots with a nonzero type; the icons are centred on that number.
		int deliveryNum = 0 + (data.deliveryItem1Type==0 ? 0 : 1) + (data.deliveryItem2Type==0 ? 0 : 1) + (data.deliveryItem3Type==0 ? 0 : 1);
		// The integer division happens before CeilToInt. For 3 used slots, 90*2/-2 = -90, giving x
		// = -90, 0, 90. For 2 slots, -45, giving -45 and 45, with the unused third at 135. For 1
		// slot, 0.
		int start_x = Mathf.CeilToInt( DELIVERY_ICON_MARGIN * (deliveryNum-1) / -2 );
		for( int i=0; i<3; ++i )
		{
			// This enum arithmetic relies on DELIVERY_1_NUM to DELIVERY_3_NUM being consecutive.
			TextIndex index = TextIndex.DELIVERY_1_NUM + i;
			Vector3 pos = this.deliveryIconSpList[i].transform.localPosition;
			pos.x = start_x + DELIVERY_ICON_MARGIN * i;
			this.deliveryIconSpList[i].transform.localPosition = pos;
			this.deliveryIconFrameSpList[i].transform.localPosition = pos;
			// The count label sits 25 units right of the icon centre, on a fixed row at y = -290.
			pos.x += ICON_SIZE.x/2;
			pos.y = -290;
			this.dicText[index].transform.localPosition = pos;
		}

		this.SetIcon( data.rewardItemType, data.rewardItemId, rewardIconSp, rewardIcpnFrameSp );
		this.SetIcon( data.deliveryItem1Type, data.deliveryItem1Id, deliveryIconSpList[0], deliveryIconFrameSpList[0] );
		this.SetIcon( data.deliveryItem2Type, data.deliveryItem2Id, deliveryIconSpList[1], deliveryIconFrameSpList[1] );
		this.SetIcon( data.deliveryItem3Type, data.deliveryItem3Id, deliveryIconSpList[2], deliveryIconFrameSpList[2] );

		UI2DSprite spObj = buttonExec.GetComponent<UI2DSprite>();
		spObj.color = ( this.execFlg ? Color.white : Color.gray );
		// This can only turn the collider off; it is turned on when OPEN ends, through
		// SetButtonEventEnable.
		buttonExec.collider.enabled = ( buttonExec.collider.enabled && this.execFlg );
	}


	/// <summary>
	/// Icons and rarity frames come from master data only for weapons and items; coin, gold and EXP
	/// use fixed sprites with no frame, and any other type clears both sprites so the slot shows
	/// nothing.
	/// </summary>
	private void SetIcon( int type, int id, UI2DSprite iconSp, UI2DSprite iconFrameSp )
	{
		// アイテム
		if( type == 2 )
		{
			ItemMasterData.Data itemData = ItemMasterData.Get( id );
			iconSp.sprite2D = ItemMasterData.GetIconSprite( itemData.imageId );
			iconFrameSp.sprite2D = ItemMasterData.GetIconFrameSprite( itemData.rare );
		}
		// 武器
		else if( type == 1 )
		{
			WeaponMasterData.Data weaponData = WeaponMasterData.Get( id );
			iconSp.sprite2D = WeaponMasterData.GetIconSprite( weaponData.weaponType, weaponData.imageId );
			iconFrameSp.sprite2D = WeaponMasterData.GetIconFrameSprite( weaponData.rare );
		}
		// コイン
		else if( type == 3 )
		{
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/coin_icon" );
			iconFrameSp.sprite2D = null;
		}
		// ゴールド
		else if( type == 4 )
		{
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/gold_icon" );
			iconFrameSp.sprite2D = null;
		}
		// 獲得経験値
		else if( type == 5 )
		{
			iconSp.sprite2D = Resources.Load<Sprite>( "Sprites/ItemIcon/EXP_icon" );
			iconFrameSp.sprite2D = null;
		}
		// クエストがおかしい場合
		else
		{
			iconSp.sprite2D = null;
			iconFrameSp.sprite2D = null;
		}
	}






	/*
	 * 開く.
	 */
	public void Open()
	{
		// Calls made while the panel is animating or already shown are ignored.
		if( state == State.NONE )
		{
			this.gameObject.SetActive( true );

			this.SetState( State.OPEN );
		}
	}


	/*
	 * 閉じる.
	 */
	public void Close()
	{
		// Only a fully shown panel can close, so a second Close during the slide-out does nothing.
		if( this.state == State.WAIT )
		{
			this.SetState( State.CLOSE );
		}
	}

	

	/// <summary>
	/// Close is requested before the listener is notified, and only from WAIT, so a tap during an
	/// animation neither closes the panel nor notifies the listener.
	/// </summary>
	private void OnEventExec( GameObject go )
	{
		if( state == State.WAIT )
		{
			// 閉じる.
			this.Close();

			if( listner != null )
			{
				listner.OnQuestDeliveryWindowExec();
			}
		}
	}

	private void OnEventBack( GameObject go )
	{
		if( state == State.WAIT )
		{
			// 閉じる.
			this.Close();

			if( listner != null )
			{
				listner.OnQuestDeliveryWindowBack();
			}
		}
	}

	

	/// <summary>
	/// Each icon handler passes its slot's type and id from the data given to SetData.
	/// </summary>
	private void OnEventRewardIcon( GameObject go )
	{
		StartCoroutine( OpenItemDetailWindow( data.rewardItemType, data.rewardItemId ) );
	}

	private void OnEventDelivery1Icon( GameObject go )
	{
		StartCoroutine( OpenItemDetailWindow( data.deliveryItem1Type, data.deliveryItem1Id ) );
	}

	private void OnEventDelivery2Icon( GameObject go )
	{
		StartCoroutine( OpenItemDetailWindow( data.deliveryItem2Type, data.deliveryItem2Id ) );
	}


	private void OnEventDelivery3Icon( GameObject go )
	{
		StartCoroutine( OpenItemDetailWindow( data.deliveryItem3Type, data.deliveryItem3Id ) );
	}
}

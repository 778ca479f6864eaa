/*
 * Shows one row of a list of hunt entries, each an item or a weapon, and reports taps and
 * horizontal drags on it to a listener. Init places the row at slot index, builds its labels under
 * a shared label root, then parks the row at OUT_POS_X with labels hidden. SetData fills labels
 * and icons from item or weapon master data, or hides the row for null. SetStart slides the row in
 * with a delay growing with index; leaving START reapplies the stored data so labels reappear once
 * the slide ends. SetEnd hides row and labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterHuntInfoContainer : MonoBehaviour {

	/// <summary>
	/// Implemented by the row's owner: SelectContainer on a tap, and the three drag callbacks once
	/// a horizontal drag passes the threshold.
	/// </summary>
	public interface EventListner
	{
		void SelectContainer( int index, ItemHuntMasterData.HuntData huntData );

		void OnEventContainerDragStart( int index, BoxCollider2D collider );
		void OnEventContainerDrag( Vector2 delta );
		void OnEventContainerRelease();
	}

	private enum State
	{
		NONE,
		START,
		WAIT,
		END
	};

	private enum TextIndex
	{
		NAME,
		TYPE,
		RARE,
		RARE_VALUE,
		USE_NUM,
		USE_NUM_VALUE,
		DETAIL,
		ATK,
		ATK_VALUE,
		HIT,
		HIT_VALUE,
		CRT,
		CRT_VALUE,
		RANGE,
		RANGE_VALUE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
	};

	private const int ICON_SIZE = 64;
	private const float ICON_BG_SIZE = 84.0f;
	/// <summary>
	/// Row index n sits at y = 200 - 130 * n; for n = 2 that is -60.
	/// </summary>
	private const int BASE_POS_Y = 200;
	private const int OFFSET_POS_Y = 130;

	/// <summary>
	/// x the row starts from before sliding to x = 0.
	/// </summary>
	private const int OUT_POS_X = 800;

	private SpriteRenderer itemBgSp;
	private SpriteRenderer weaponBgSp;
	private SpriteRenderer iconSp;
	private SpriteRenderer iconBgSp;

	private GameObject textLabelRoot;

	private State state = State.NONE;
	private WaitTimeObject waitTime;

	private EventListner listner;

	private int index;
	private ItemHuntMasterData.HuntData huntData;
	/// <summary>
	/// Set by SetData, true when it received data; START uses it to decide whether to slide the row
	/// in at all.
	/// </summary>
	private bool viewFlg = true;

	/// <summary>
	/// Labels keyed by role, created with textLabelRoot as parent at coordinates taken from the
	/// row's slot, which is why they are hidden while the row moves.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	// ドラッグ
	private bool dragFlg = false;
	/// <summary>
	/// Running sum of horizontal drag deltas; dragFlg turns on once it reaches 15 in either
	/// direction.
	/// </summary>
	private float dragValue = 0.0f;
	/// <summary>
	/// Size the collider is restored to when a drag ends, with its center reset to zero.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2( 700.0f, 120.0f );


	public void Init( int index, EventListner listner )
	{
		this.listner = listner;
		this.index = index;

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

		itemBgSp = transform.FindChild("ItemBgSp").gameObject.GetComponent<SpriteRenderer>();
		weaponBgSp = transform.FindChild("WeaponBgSp").gameObject.GetComponent<SpriteRenderer>();
		iconSp = transform.FindChild("IconSp").gameObject.GetComponent<SpriteRenderer>();
		iconBgSp = transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>();

		MyEventListener.Get(this.gameObject).onUp = this.OnEventTouch;
		MyEventListener.Get(this.gameObject).onClick = this.OnEventClick;
		MyEventListener.Get(this.gameObject).onDrag = this.OnEventDrag;
		MyEventListener.Get(this.gameObject).onHover = this.OnEventHover;

		// Labels take their positions from transform.localPosition as it is at this call, with
		// the row placed at its final slot.
		transform.localPosition = new Vector3( 0.0f, BASE_POS_Y - OFFSET_POS_Y * index, 0.0f );
		CreateText();

		// Same row height, but parked at OUT_POS_X for the slide-in; state goes to NONE so Update
		// idles until SetStart.
		transform.localPosition = new Vector3( OUT_POS_X, BASE_POS_Y - OFFSET_POS_Y * index, 0.0f );
		this.SetTextActive(false);
		state = State.NONE;
	}

	private void Update()
	{
		if( state == State.START )
		{
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.WAIT );
			}
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.END )
		{
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.NONE );
			}
		}
	}
	
	private void SetState( State nextState )
	{
		FinishState( nextState );
		// The old state is kept so StartState can receive it as prevState after the switch.
		State preState = state;
		state = nextState;
		StartState( preState );
	}
	
	private void FinishState( State nextState )
	{
		if( state == State.START )
		{
			// Reapplying the data on leaving START turns the labels back on once the slide has
			// finished, since SetData shows them for non-null data.
			SetData( this.huntData );
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.END )
		{
		}
	}
	
	private void StartState( State prevState )
	{
		if( state == State.START )
		{
			if( this.viewFlg )
			{
				gameObject.SetActive(true);

				this.SetTextActive(false);

				Vector3 pos = new Vector3( OUT_POS_X, BASE_POS_Y - OFFSET_POS_Y * index, 0.0f );
				transform.localPosition = pos;
				pos.x = 0.0f;
				// The tween lasts 0.3 s after a delay of 0.1 s per index, and the wait covers
				// both: for index 2, delay 0.2 and wait 0.5, so rows land one after another.
				MyTween.Add( gameObject, 0.3f, 0.1f * index, MyTween.Loop.ONCE ).Move( pos );
				waitTime = WaitTimeObject.startTime(0.3f + 0.1f * index);
			}
			else
			{
				// An empty row is never shown; START just waits 0.1 s, and the SetData(null) on
				// leaving START keeps it hidden.
				waitTime = WaitTimeObject.startTime(0.1f);
			}
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.END )
		{
			this.SetTextActive(false);
			gameObject.SetActive(false);
		}
	}

	private void CreateText()
	{
		NGUILabel text;
		// Every offset below is relative to the row's slot position at call time.
		Vector3 pos = transform.localPosition;
		GameObject parent = textLabelRoot;

		// 名前
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 210.0f, pos.y + 25.0f, 3 );
		text.setFontSize(20);
		text.setWidth(280);
		text.setHeight(26);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		dicText.Add( TextIndex.NAME, text );

		// 種類
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 260.0f, pos.y - 42.0f, 5 );
		text.setFontSize(18);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(80);
		text.setHeight(26);
		dicText.Add( TextIndex.TYPE, text );

		// レアリティ
		text = NGUILabel.CreateObject(parent, "レアリティ", pos.x - 200.0f, pos.y - 10.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		dicText.Add( TextIndex.RARE, text );

		// レアリティ値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 80.0f, pos.y - 10.0f, 5 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(120);
		text.setHeight(26);
		dicText.Add( TextIndex.RARE_VALUE, text );

		// 使用回数
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 200.0f, pos.y - 30.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		dicText.Add( TextIndex.USE_NUM, text );

		// 使用回数値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 80.0f, pos.y - 30.0f, 5 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(26);
		dicText.Add( TextIndex.USE_NUM_VALUE, text );

		// 効果説明値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x - 6.0f, pos.y, 0 );
		text.setFontSize(18);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(250);
		text.setHeight(40);
		dicText.Add( TextIndex.DETAIL, text );

		// 攻撃力
		text = NGUILabel.CreateObject(parent, "攻撃", pos.x, pos.y - 8.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.ATK, text );

		// 攻撃力値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 115.0f, pos.y - 8.0f, 4 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.ATK_VALUE, text );

		// 命中
		text = NGUILabel.CreateObject(parent, "命中", pos.x, pos.y - 34.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.HIT, text );

		// 命中値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 115.0f, pos.y - 34.0f, 4 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.HIT_VALUE, text );

		// 会心
		text = NGUILabel.CreateObject(parent, "会心", pos.x + 135.0f, pos.y - 8.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.CRT, text );

		// 会心値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 240.0f, pos.y - 8.0f, 4 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.CRT_VALUE, text );

		// 射程
		text = NGUILabel.CreateObject(parent, "射程", pos.x + 135.0f, pos.y - 34.0f, 3 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.RANGE, text );

		// 射程値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 240.0f, pos.y - 34.0f, 4 );
		text.setFontSize(16);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(ICON_SIZE);
		text.setHeight(20);
		dicText.Add( TextIndex.RANGE_VALUE, text );

		// レベル制限
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 90.0f, pos.y + 25.0f, 3 );
		text.setFontSize(20);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(80);
		text.setHeight(24);
		dicText.Add( TextIndex.LV_LIMIT, text );

		// レベル制限値
		text = NGUILabel.CreateObject(parent, string.Empty, pos.x + 200.0f, pos.y + 25.0f, 5 );
		text.setFontSize(20);
		text.setFontColor( Color.white );
		text.setEffectOutline(Color.black);
		text.setWidth(100);
		text.setHeight(24);
		dicText.Add( TextIndex.LV_LIMIT_VALUE, text );
	}

	private void SetTextActive( bool active )
	{
		foreach( NGUILabel label in this.dicText.Values )
		{
			label.gameObject.SetActive( active );
		}
	}

	public void SetData( ItemHuntMasterData.HuntData huntData )
	{
		// Stored first, so isEmptyData and the reapply on leaving START see it even when it is
		// null.
		this.huntData = huntData;
		if( huntData != null )
		{
			SetTextActive( true );

			string			name = string.Empty;
			string			type = string.Empty;
			string			rare = string.Empty;
			string			rareValue = string.Empty;
			string			useNum = string.Empty;
			string			useNumValue = string.Empty;
			Sprite			iconSprite = null;
			Sprite			iconBgSprite = null;

			// itemType 2 selects the item layout; any other value is read as a weapon.
			bool			isItem = huntData.itemType == 2;
			if( isItem )
			{
				// アイテム
				itemBgSp.gameObject.SetActive(true);
				weaponBgSp.gameObject.SetActive(false);

				// 効果説明
				ItemMasterData.Data data = ItemMasterData.Get( huntData.itemId );

				// アイテム
				name = data.name;
				type = DefineData.ITEM_TYPE_NAMES[ data.resultType ];
				rare = "レアリティ";
				rareValue = ItemMasterData.getReaeString( data.rare );
				useNum = "使用回数";
				// A counter of -1 is shown as 1/1 for items; otherwise max over max, so 5 gives
				// 5/5.
				if( data.maxUseCounter != -1 )
				{
					useNumValue = data.maxUseCounter + "/" + data.maxUseCounter;
				}
				else
				{
					useNumValue = "1/1";
				}
				dicText[TextIndex.DETAIL].setText( data.info );

				iconSprite = ItemMasterData.GetIconSprite( data.imageId );
				iconBgSprite = ItemMasterData.GetIconBgSprite( data );
			}
			else
			{
				// 装備
				itemBgSp.gameObject.SetActive(false);
				weaponBgSp.gameObject.SetActive(true);

				// 効果説明
				WeaponMasterData.Data data = WeaponMasterData.Get( huntData.itemId );
				
				// 武器
				name = data.name;
				type = DefineData.WEAPN_TYPE_NAMES[ data.weaponType ];
				rare = "スキル";
				rareValue = ItemMasterData.getSkillString( data  );
				useNum = "耐久度";
				// For weapons a counter of -1 is shown as infinity instead.
				if( data.maxUseCounter != -1 )
				{
					useNumValue = data.maxUseCounter + "/" + data.maxUseCounter;
				}
				else
				{
					useNumValue = "∞";
				}

				// Heal weapons relabel the attack row; the value shown stays data.attack either
				// way.
				if( data.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL )
				{
					dicText[TextIndex.ATK].setText("回復");
				}
				else
				{
					dicText[TextIndex.ATK].setText("攻撃");
				}
				dicText[TextIndex.ATK_VALUE].setText( data.attack.ToString() );
				dicText[TextIndex.HIT_VALUE].setText( data.hitAttack.ToString() );
				dicText[TextIndex.CRT_VALUE].setText( data.spHit.ToString() );
				// Equal bounds show one number; rangeMin 1 and rangeMax 3 show both joined by a
				// tilde.
				if( data.rangeMin == data.rangeMax )
				{
					dicText[TextIndex.RANGE_VALUE].setText( data.rangeMax.ToString() );
				}
				else
				{
					dicText[TextIndex.RANGE_VALUE].setText( data.rangeMin + " ～ " + data.rangeMax );
				}
				dicText[TextIndex.LV_LIMIT_VALUE].setText( WeaponMasterData.getWeaponLevel( data.equipLv ) );
				iconSprite = WeaponMasterData.GetIconSprite( data.weaponType, data.imageId );
				iconBgSprite = WeaponMasterData.GetIconBgSprite( data );
			}

			// アイコンスプライト
			this.iconSp.sprite = iconSprite;
			this.iconBgSp.sprite = iconBgSprite;

			// Each icon gets a uniform scale from Util.getTargetSizeSpriteScale for its own target
			// size, 64 for the icon and 84 for its background.
			float scale = Util.getTargetSizeSpriteScale( this.iconSp.sprite, ICON_SIZE );
			this.iconSp.transform.localScale = Vector3.one * scale;

			scale = Util.getTargetSizeSpriteScale( this.iconBgSp.sprite, ICON_BG_SIZE );
			this.iconBgSp.transform.localScale = Vector3.one * scale;

			dicText[TextIndex.NAME].setText( name );
			dicText[TextIndex.TYPE].setText( type );
			dicText[TextIndex.RARE].setText( rare );
			dicText[TextIndex.RARE_VALUE].setText( rareValue );
			dicText[TextIndex.USE_NUM].setText( useNum );
			dicText[TextIndex.USE_NUM_VALUE].setText( useNumValue );
			// Items show only the description and weapons only the stat labels; hidden labels keep
			// whatever text they last held.
			dicText[TextIndex.DETAIL].gameObject.SetActive(isItem);
			dicText[TextIndex.ATK].gameObject.SetActive(!isItem);
			dicText[TextIndex.ATK_VALUE].gameObject.SetActive(!isItem);
			dicText[TextIndex.HIT].gameObject.SetActive(!isItem);
			dicText[TextIndex.HIT_VALUE].gameObject.SetActive(!isItem);
			dicText[TextIndex.CRT].gameObject.SetActive(!isItem);
			dicText[TextIndex.CRT_VALUE].gameObject.SetActive(!isItem);
			dicText[TextIndex.RANGE].gameObject.SetActive(!isItem);
			dicText[TextIndex.RANGE_VALUE].gameObject.SetActive(!isItem);
			dicText[TextIndex.LV_LIMIT].gameObject.SetActive(!isItem);
			dicText[TextIndex.LV_LIMIT_VALUE].gameObject.SetActive(!isItem);

			this.viewFlg = true;
		}
		else
		{
			SetTextActive( false );
			this.viewFlg = false;
		}

		// A null entry deactivates the whole row.
		gameObject.SetActive( this.viewFlg );
	}

	public void SetColliderEnable( bool enable )
	{
		// Lets the owner switch taps and drags on this row on or off.
		this.gameObject.collider2D.enabled = enable;
	}

	public bool isEmptyData() { return ( huntData == null ); }

	public void SetStart(){ SetState(State.START); }
	public void SetEnd(){ SetState(State.END); }

	private void OnEventTouch( GameObject go )
	{
		// A release without a drag counts as a selection and passes index and data, which may be
		// null, to the listener.
		if( dragFlg == false )
		{
			if( listner != null )
			{
				listner.SelectContainer( this.index, this.huntData );
			}
		}
		else
		{
			// A release after a drag ends it: the listener is told, the sum is reset and the
			// collider handed out at drag start is restored.
			listner.OnEventContainerRelease();
			dragFlg = false;
			dragValue = 0.0f;
			BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
			collider.size = COLLIDER_SIZE;
			collider.center = Vector2.zero;
		}
	}

	private void OnEventClick( GameObject go )
	{
		// A click clears the sum so small movements from separate presses do not add up.
		dragValue = 0.0f;
	}

	private void OnEventDrag( GameObject go, Vector2 delta )
	{
		if( this.dragFlg )
		{
			// Once dragging, each delta goes straight to the listener.
			listner.OnEventContainerDrag( delta );
		}
		else
		{
			// 閾値を超えたらドラッグ操作として扱う
			dragValue += delta.x;
			// Only x counts: deltas of 6, 6 and 4 reach 16 on the third event and start the drag,
			// handing this row's collider to the listener.
			if( dragValue >= 15.0f || dragValue <= -15.0f )
			{
				this.dragFlg = true;
				BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
				listner.OnEventContainerDragStart( index, collider );
			}
		}
	}
	
	private void OnEventHover( GameObject go, bool hover )
	{
		// ドラッグ中にhoverがfalseになるとタッチ系のイベントが呼ばれないので、ここで拾う
		if( this.dragFlg && hover == false )
		{
			// Handled as a release, which ends the drag through OnEventTouch's drag branch.
			OnEventTouch( go );
		}
	}
}

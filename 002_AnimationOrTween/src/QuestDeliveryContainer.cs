/*
 * A single row in a vertical list of delivery quests. Init places it by its index and caches its
 * child sprites, then SetData fills its icons and overlay labels from one quest record and works
 * out whether every required item is held. The labels live under a shared UI root rather than
 * under this object, so SetViewText shows and hides them separately, including around the slide-in
 * and slide-out tweens. Touch callbacks from MyEventListener tell a tap, which reports the row to
 * the listener, from a horizontal drag, which hands the collider and later deltas to the listener
 * until release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestDeliveryContainer : MonoBehaviour
{
	/// <summary>
	/// The owner of the rows implements this. SelectContainer fires on a tap, and once a drag
	/// begins the other three fire in the order start, drag (repeatedly), release.
	/// </summary>
	public interface EventListner
	{
		void SelectContainer ( QuestDeliveryMasterData.Data deliveryData, int index );

		void OnEventContainerDragStart ( int index, BoxCollider2D collider );
		void OnEventContainerDrag ( Vector2 delta );
		void OnEventContainerRelease ();
	}

	/// <summary>
	/// BASE_POS_Y and OFFSET_POS_Y stack rows top-down, e.g. index 2 rests at y = 200 - 110 * 2 =
	/// -20; ICON_SIZE is the target size handed to the sprite scaler.
	/// </summary>
	const float ICON_SIZE = 30f;
	const float BASE_POS_Y = 200f;
	const float OFFSET_POS_Y = 110f;

	enum State
	{
		NONE = 0,
		START,
		WAIT,
		END,
	}

	private SpriteRenderer rewardIconSp = null;
	private List<SpriteRenderer> deliveryIconSpList = new List<SpriteRenderer>();

	private SpriteRenderer okSp = null;
	private SpriteRenderer ngSp = null;
	private SpriteRenderer newSp = null;
	private SpriteRenderer clearSp = null;

	private GameObject textLabelRoot = null;

	enum TextIndex
	{
		TITLE = 0,
		REWARD_NUM,
		DELIVERY_1_NUM,
		DELIVERY_2_NUM,
		DELIVERY_3_NUM,
	}
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	private State state;
	private WaitTimeObject waitTime;
	private QuestDeliveryMasterData.Data data;
	private EventListner listner;
	private int index;
	/// <summary>
	/// True only when held counts meet all three required counts, as computed in SetData.
	/// </summary>
	private bool execFlg;

	/// <summary>
	/// Resting local position set in Init; the slide-in tween ends here.
	/// </summary>
	private Vector3 initPos = Vector3.zero;
	/// <summary>
	/// dragFlg turns on once horizontal movement passes the threshold; dragValue accumulates
	/// delta.x until then.
	/// </summary>
	private bool dragFlg = false;
	private float dragValue = 0f;

	/// <summary>
	/// The collider's size and center are reset to this after a drag, since the listener receives
	/// the collider at drag start.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2( 700f, 120f );

	/// <summary>
	/// Must run once before SetData or any animation, because it caches the renderers and labels
	/// they use; a second call would append three more icons and throw on the duplicate dictionary
	/// keys in CreateText.
	/// </summary>
	public void Init ( EventListner listner, int index )
	{
		this.listner = listner;
		this.index = index;

		initPos = new Vector3 ( 0f, BASE_POS_Y - OFFSET_POS_Y * index, 0f );
		transform.localPosition = initPos;

		// Labels are parented here, not under the row, so they do not follow the row's transform.
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

		rewardIconSp = transform.FindChild ( "RewardIconSp" ).gameObject.GetComponent<SpriteRenderer>();
		SpriteRenderer sp = null;
		sp = transform.FindChild ( "DeliveryIconSp1" ).gameObject.GetComponent<SpriteRenderer>();
		deliveryIconSpList.Add ( sp );
		sp = transform.FindChild ( "DeliveryIconSp2" ).gameObject.GetComponent<SpriteRenderer>();
		deliveryIconSpList.Add ( sp );
		sp = transform.FindChild ( "DeliveryIconSp3" ).gameObject.GetComponent<SpriteRenderer>();
		deliveryIconSpList.Add ( sp );
		okSp = transform.FindChild ( "OkSp" ).gameObject.GetComponent<SpriteRenderer>();
		ngSp = transform.FindChild ( "NgSp" ).gameObject.GetComponent<SpriteRenderer>();
		newSp = transform.FindChild ( "NewSp" ).gameObject.GetComponent<SpriteRenderer>();
		clearSp = transform.FindChild ( "ClearSp" ).gameObject.GetComponent<SpriteRenderer>();

		// onUp also serves as the drag release when a drag is in progress.
		MyEventListener.Get( this.gameObject ).onUp = this.OnEventTouchContainer;
		MyEventListener.Get( this.gameObject ).onClick = this.OnEventClick;
		MyEventListener.Get( this.gameObject ).onDrag = this.OnEventDrag;
		MyEventListener.Get( this.gameObject ).onHover = this.OnEventHover;

		CreateText();

		state = State.NONE;
	}

	/// <summary>
	/// Label positions are fixed from the row position at creation, e.g. row 0's title sits at
	/// (-245, 220); later tweens of the row leave them behind, which is why they are hidden while
	/// it moves.
	/// </summary>
	private void CreateText()
	{
		NGUILabel label;
		Vector3 pos = transform.localPosition;

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, pos.x - 245f, pos.y + 20f, 3);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setFontSize(20);
		label.setWidth(250);
		label.setHeight(30);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.TITLE, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, pos.x - OFFSET_POS_Y, pos.y - 36f, 7);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setFontSize(16);
		label.setWidth(34);
		label.setHeight(20);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.REWARD_NUM, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, pos.x + 150f, pos.y - 36f, 7);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setFontSize(16);
		label.setWidth(34);
		label.setHeight(20);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.DELIVERY_1_NUM, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, pos.x + 192f, pos.y - 36f, 7);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setFontSize(16);
		label.setWidth(34);
		label.setHeight(20);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.DELIVERY_2_NUM, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, pos.x + 236f, pos.y - 36f, 7);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setFontSize(16);
		label.setWidth(34);
		label.setHeight(20);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.DELIVERY_3_NUM, label);
	}

	public void SetViewText(bool active)
	{
		foreach (NGUILabel label in dicText.Values)
		{
			label.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// A null record hides the row and its labels; otherwise every field is rewritten, so one row
	/// can be reused for another record.
	/// </summary>
	public void SetData ( QuestDeliveryMasterData.Data data )
	{
		this.data = data;

		if ( data != null )
		{
			gameObject.SetActive(true);
			SetViewText(true);

			// Held counts are indexed 0 to 2 for delivery items 1 to 3, and the list needs at
			// least three entries; e.g. holding 3 of a required 5 turns that count red.
			List<int> hasNumList = QuestDeliveryMasterData.Get.GetHasDeliveryNum( data.id );
			List<bool> isExecList = new List<bool>
			{
				hasNumList[0] >= data.deliveryItem1Num,
				hasNumList[1] >= data.deliveryItem2Num,
				hasNumList[2] >= data.deliveryItem3Num,
			};

			dicText[TextIndex.TITLE].setText(data.title);
			// A count of zero or less leaves the label blank; such a slot also counts as met
			// whenever the held count is zero or more.
			dicText[TextIndex.REWARD_NUM].setText(data.rewardItemNum > 0 ? "x" + data.rewardItemNum : string.Empty);
			dicText[TextIndex.DELIVERY_1_NUM].setText(data.deliveryItem1Num > 0 ? "x" + data.deliveryItem1Num : string.Empty);
			dicText[TextIndex.DELIVERY_1_NUM].setFontColor(isExecList[0] ? Color.white : DefineData.FONT_RED);
			dicText[TextIndex.DELIVERY_2_NUM].setText(data.deliveryItem2Num > 0 ? "x" + data.deliveryItem2Num : string.Empty);
			dicText[TextIndex.DELIVERY_2_NUM].setFontColor(isExecList[1] ? Color.white : DefineData.FONT_RED);
			dicText[TextIndex.DELIVERY_3_NUM].setText(data.deliveryItem3Num > 0 ? "x" + data.deliveryItem3Num : string.Empty);
			dicText[TextIndex.DELIVERY_3_NUM].setFontColor(isExecList[2] ? Color.white : DefineData.FONT_RED);

			execFlg = isExecList[0] && isExecList[1] && isExecList[2];

			SetIconSp(data.rewardItemType, data.rewardItemId, this.rewardIconSp, ICON_SIZE);

			SetIconSp(data.deliveryItem1Type, data.deliveryItem1Id, deliveryIconSpList[0], ICON_SIZE);
			SetIconSp(data.deliveryItem2Type, data.deliveryItem2Id, deliveryIconSpList[1], ICON_SIZE);
			SetIconSp(data.deliveryItem3Type, data.deliveryItem3Id, deliveryIconSpList[2], ICON_SIZE);

			okSp.gameObject.SetActive(execFlg);

			// Any past delivery shows the clear badge instead of the new badge.
			bool alreadyClear = data.userDeliveryCount > 0;
			clearSp.gameObject.SetActive(alreadyClear);
			newSp.gameObject.SetActive(!alreadyClear);
		}
		else
		{
			gameObject.SetActive(false);
			SetViewText(false);
		}
	}

	/// <summary>
	/// Types 1 and 2 look up master data by id, 3 and 4 load fixed sprites, and any other type
	/// leaves the sprite null, which blanks the renderer and skips rescaling.
	/// </summary>
	private void SetIconSp ( int itemType, int itemId, SpriteRenderer iconSpRenderer, float iconSize )
	{
		Sprite sprite = null;
		switch ( itemType )
		{
		// 武器
		case 1:
			{
				WeaponMasterData.Data weaponData = WeaponMasterData.Get( itemId );
				sprite = WeaponMasterData.GetIconSprite( weaponData.weaponType, weaponData.imageId );
			}
			break;
		// アイテム
		case 2:
			{
				ItemMasterData.Data itemData = ItemMasterData.Get( itemId );
				sprite = ItemMasterData.GetIconSprite( itemData.imageId );
			}
			break;
		// コイン
		case 3:
			{
				sprite = Resources.Load <Sprite>( "Sprites/ItemIcon/coin_icon" );
			}
			break;
		// ゴールド
		case 4:
			{
				sprite = Resources.Load <Sprite>( "Sprites/ItemIcon/gold_icon" );
			}
			break;
		}

		iconSpRenderer.sprite = sprite;
		if ( sprite ) SetSpriteRnederSize ( iconSpRenderer, iconSize );
	}

	/// <summary>
	/// Uniform scale from the helper so the sprite fits the target size.
	/// </summary>
	private void SetSpriteRnederSize ( SpriteRenderer sp, float size )
	{
		float scale = Util.getTargetSizeSpriteScale( sp.sprite, size );
		sp.transform.localScale = Vector3.one * scale;
	}

	/// <summary>
	/// Only x is reset, keeping the row's vertical slot.
	/// </summary>
	public void SetInitPos()
	{
		Vector3 pos = transform.localPosition;
		pos.x = 0f;
		transform.localPosition = pos;
	}

	/// <summary>
	/// The row jumps to x = 800 and tweens back with a per-row value of 0.15 * (index + 1), e.g.
	/// 0.45 for index 2; labels return only in OnFinish, after the position is snapped to initPos.
	/// </summary>
	public void MoveInAnime()
	{
		if(!this.gameObject.activeSelf) return;

		SetViewText(false);

		Vector3 pos = transform.localPosition;
		pos.x = 800f;
		transform.localPosition = pos;
		pos.x = 0f;

		MyTween tween = MyTween.Add ( this.gameObject, 0.3f, 0.15f * (index+1), MyTween.Loop.ONCE );
		tween.Move ( initPos, null );
		tween.OnFinish += () => {
			transform.localPosition = initPos;
			SetViewText(true);
		};
	}

	/// <summary>
	/// The staggering is reversed: with max = 5, index 4 gets 0 and index 0 gets 0.2. Labels stay
	/// hidden afterwards.
	/// </summary>
	public void MoveOutAnime( int max )
	{
		if(!this.gameObject.activeSelf) return;

		SetViewText(false);

		Vector3 endPos = transform.localPosition;
		endPos.x = 800f;

		MyTween tween = MyTween.Add ( this.gameObject, 0.9f, 0.05f * (max - (index+1)), MyTween.Loop.ONCE );
		tween.Move ( endPos, null );
	}

	public void SetColliderEnable( bool enable )
	{
		gameObject.collider2D.enabled = enable;
	}

	/// <summary>
	/// Reference comparison, not a field-by-field match.
	/// </summary>
	public bool CheckTargetDataContainer(QuestDeliveryMasterData.Data data)
	{
		return this.data == data;
	}

	/// <summary>
	/// Coroutine that swaps the new badge for the clear badge and shrinks it from 2x to 0.7x over
	/// 0.3 s. It plays the board sound if a sound manager exists, then holds 0.5 s, so a caller
	/// yielding on it waits about 0.8 s.
	/// </summary>
	public IEnumerator StartClearAnimetion()
	{
		if(this.newSp.gameObject.activeSelf)
		{
			this.newSp.gameObject.SetActive(false);
		}

		if(!this.clearSp.gameObject.activeSelf)
		{
			this.clearSp.gameObject.SetActive(true);
		}
		this.clearSp.transform.localScale = Vector3.one * 2f;
		MyTween tween = MyTween.Add( this.clearSp.gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		tween.Scale ( Vector3.one * 0.7f, new MyTween.Easing( MyTween.EaseBackIn ) );
		yield return new WaitForSeconds(0.3f);

		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_BOARD, 0f, 0f, 1f, 0f, 0 );
		}
		yield return new WaitForSeconds(0.5f);
	}

	/// <summary>
	/// Touch up without a drag counts as a tap and selects; after a drag it ends the drag, clears
	/// the distance and restores the collider.
	/// </summary>
	void OnEventTouchContainer ( GameObject go )
	{
		if ( !dragFlg )
		{
			if ( listner != null ) listner.SelectContainer( this.data, this.index );
		}
		else
		{
			listner.OnEventContainerRelease();
			dragFlg = false;
			dragValue = 0f;

			BoxCollider2D col = this.gameObject.GetComponent<BoxCollider2D>();
			col.size = COLLIDER_SIZE;
			col.center = Vector2.zero;
		}
	}

	/// <summary>
	/// Clears leftover distance so a click does not carry it into the next drag.
	/// </summary>
	void OnEventClick ( GameObject go )
	{
		dragValue = 0f;
	}

	/// <summary>
	/// Before dragging, only delta.x accumulates, and a drag starts once |dragValue| reaches 15,
	/// e.g. deltas 6, 5, 4 start it on the third call; that delta is not forwarded. After that,
	/// every full delta goes to the listener.
	/// </summary>
	void OnEventDrag ( GameObject go, Vector2 delta )
	{
		if ( dragFlg )
		{
			listner.OnEventContainerDrag ( delta );
		}
		else
		{
			dragValue += delta.x;
			if ( dragValue >= 15 || dragValue <= -15 )
			{
				dragFlg = true;
				BoxCollider2D col = this.gameObject.GetComponent<BoxCollider2D>();
				listner.OnEventContainerDragStart ( this.index, col );
			}
		}
	}

	/// <summary>
	/// Leaving the row mid-drag is treated as a release.
	/// </summary>
	void OnEventHover ( GameObject go, bool hover )
	{
		if ( !hover && dragFlg )
		{
			OnEventTouchContainer( go );
		}
	}
}

/*
 * Drives one row of a vertical quest sub-chapter list. The row is built from a prefab, placed by
 * its index and filled from chapter data: lock state, new and clear badges, title text and up to
 * two reward icons. Its text labels are parented under a shared UI panel root rather than under
 * the row, so they are created once in Init and must be shown, hidden and destroyed along with the
 * row. Input on the window sprite works two ways: a horizontal drag past 15 units is handed to the
 * listener, and a plain release opens the chapter detail after a short delay. The clear animation
 * runs clearAnimeState from IN to WAIT, and the caller then runs ClearAnimeEnd to slide the row
 * out and reset the state to NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestInfoListContainer2 : MonoBehaviour {

	/// <summary>報酬アイコンのサイズ</summary>
	private const float ICON_ITEM_SIZE = 45.0f;
	/// <summary>報酬アイコンの背景フレームのサイズ</summary>
	private const float ICON_FRANE_SIZE = 50.0f;

	/// <summary>初期のY位置</summary>
	private const float BASE_POS_Y = 200.0f;
	/// <summary>１つずらすY値</summary>
	private const float OFFSET_POS_Y = -110.0f;
	
	/// <summary>
	/// IN is set while ClearAnimetion plays and WAIT once it finishes; ClearAnimeEnd returns the
	/// state to NONE.
	/// </summary>
	public enum ClearAnimeState
	{
		NONE,
		IN,
		WAIT,
		OUT
	}

	/// <summary>
	/// Receives the row's detail request and the start, movement and release of a horizontal drag,
	/// so the owner can handle scrolling.
	/// </summary>
	public interface EventListner
	{
		void OnEventDetailButton( QuestSubMasterData.ChapterData chapterData);

		void OnEventContainerDragStart(int index, BoxCollider2D collider);
		void OnEventContainerDrag(Vector2 delta);
		void OnEventContainerRelease();
	}


	/// <summary>
	/// スプライト取得用のENUM
	/// </summary>
	private enum SpriteIndex
	{
		WINDOW,
		REWARD_ICON_1,
		REWARD_ICON_2,
		LOCK_ICON,
		UNLOCK_ICON,
		NEW_ICON,
		CLEAR_ICON
    }

	private enum TextIndex
	{
		TITLE,
		CHAPTER,
		REWARD_NUM_1,
		REWARD_NUM_2,
	}

	/// <summary>
	/// Optional object switched on while a reward detail window is open and off in that window's
	/// onFinish; if null, that step is skipped.
	/// </summary>
	public GameObject touchArea = null;
	/// <summary>
	/// Found under the global UI panel in Init; every label from CreateText is parented here, not
	/// under the row.
	/// </summary>
	private GameObject			textLabelRoot = null;
	/// <summary>
	/// Shown on a tap and switched off again 0.5 seconds later.
	/// </summary>
	private GameObject			buttonEffect = null;

	private EventListner		listner = null;

	/// <summary>
	/// Size given back to the window collider when a drag is released, with its center reset to
	/// zero, after the collider was handed to the listener at drag start.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700.0f, 120.0f);

	public ClearAnimeState clearAnimeState
	{
		get;
		protected set;
	}

	/// <summary>
	/// Filled in Init by child name; a missing child makes Init throw, because FindChild returns
	/// null before .gameObject is read.
	/// </summary>
	private Dictionary<SpriteIndex, SpriteRenderer> dicSprendere = new Dictionary<SpriteIndex, SpriteRenderer>();
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	/// <summary>
	/// Position of the row in the list; it sets the Y position and the stagger delays in
	/// MoveInAnime and MoveOutAnime.
	/// </summary>
	private int				index			= 0;

	/// <summary>
	/// Becomes true once dragValue reaches +15 or -15; from then on drag deltas go straight to the
	/// listener until release.
	/// </summary>
	private bool			dragFlg			= false;
	private float			dragValue		= 0.0f;

	/// <summary>
	/// Must run before any other call. CreateObject calls it right after instantiation.
	/// </summary>
	public void Init(EventListner listner, int index)
	{
		this.listner = listner;

		this.index = index;

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild( "TextLabelRoot" ).gameObject;

		{
			dicSprendere[SpriteIndex.WINDOW]		 = transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>();

			dicSprendere[SpriteIndex.REWARD_ICON_1]	 = transform.FindChild("RewardIcon1").gameObject.GetComponent<SpriteRenderer>();

			dicSprendere[SpriteIndex.REWARD_ICON_2]	 = transform.FindChild("RewardIcon2").gameObject.GetComponent<SpriteRenderer>();

			dicSprendere[SpriteIndex.LOCK_ICON] = transform.FindChild("LockIconSp").gameObject.GetComponent<SpriteRenderer>();
			dicSprendere[SpriteIndex.UNLOCK_ICON] = transform.FindChild("UnlockIconSp").gameObject.GetComponent<SpriteRenderer>();

			dicSprendere[SpriteIndex.NEW_ICON] = transform.FindChild("NewIconSp").gameObject.GetComponent<SpriteRenderer>();

			dicSprendere[SpriteIndex.CLEAR_ICON] = transform.FindChild("ClearIconSp").gameObject.GetComponent<SpriteRenderer>();
        }

		buttonEffect = transform.FindChild("button effect questselect decision").gameObject;

		// The window sprite carries all input for the row; onUp serves both a tap and the end of a
		// drag.
		MyEventListener.Get(dicSprendere[SpriteIndex.WINDOW].gameObject).onUp		= OnButtonDetail;
		MyEventListener.Get(dicSprendere[SpriteIndex.WINDOW].gameObject).onClick	= OnEventClick;
		MyEventListener.Get(dicSprendere[SpriteIndex.WINDOW].gameObject).onDrag		= OnEventDrag;
		MyEventListener.Get(dicSprendere[SpriteIndex.WINDOW].gameObject).onHover	= OnEventHover;
		MyEventListener.Get(dicSprendere[SpriteIndex.REWARD_ICON_1].gameObject).onUp	= OnButtonRewardIcon1;
		MyEventListener.Get(dicSprendere[SpriteIndex.REWARD_ICON_2].gameObject).onUp	= OnButtonRewardIcon2;

		// Must come before CreateText, because the label positions are taken from the row's local
		// position at that moment.
		SetInitPos();

		CreateText();

		// Labels stay hidden until SetQuestSubChapterData supplies data.
		SetTextActive(false);
	}

	public void Destroy()
	{
		// Only the labels are destroyed here, because they live outside the row's hierarchy; the
		// row's own GameObject is left as it is.
		DestroyText();
	}

	/// <summary>
	/// 指定のテキストオブジェクトを作成
	/// </summary>
	private void CreateText()
	{
		NGUILabel label;

		// Labels are placed once, as offsets from this position. For example, index 2 puts the row
		// at y = -20, so the title sits at (-215, -25).
		Vector3 basePos = transform.localPosition;

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, basePos.x - 215.0f, basePos.y - 5.0f, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(280);
		label.setHeight(27);
		dicText.Add(TextIndex.TITLE, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, basePos.x - 210.0f, basePos.y + 18.0f, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(25);
		dicText.Add(TextIndex.CHAPTER, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, basePos.x + 168.0f, basePos.y - 35.0f, 7);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(45);
		label.setHeight(20);
		dicText.Add(TextIndex.REWARD_NUM_1, label);

		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, basePos.x + 227.0f, basePos.y - 35.0f, 7);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(45);
		label.setHeight(20);
		dicText.Add(TextIndex.REWARD_NUM_2, label);

	}

	private void DestroyText()
	{
		if (dicText.Count > 0)
		{
			foreach (NGUILabel val in dicText.Values)
			{
				Destroy(val.gameObject);
			}
			dicText.Clear();
		}
	}

	public void SetTextActive(bool active)
	{
		foreach (NGUILabel val in dicText.Values)
		{
			val.gameObject.SetActive(active);
		}
	}

	public void SetColliderEnable(bool enable)
	{
		dicSprendere[SpriteIndex.WINDOW].gameObject.collider2D.enabled = enable;
	}

	/// <summary>
	/// 報酬画像設定
	/// </summary>
	/// <param name="iconSpRender">アイコン画像参照用</param>
	/// <param name="frameSpRender">フレーム画像参照用</param>
	/// <param name="textLabel">個数表示用</param>
	/// <param name="type">タイプ</param>
	/// <param name="id">ID</param>
	/// <param name="num">個数</param>
	private void SetRewardSprite(SpriteRenderer iconSpRender, SpriteRenderer frameSpRender, NGUILabel textLabel, int type, int id, int num)
	{
		// The icon is switched on even for NONE or an unknown type; the sprite then stays null and
		// the count text is cleared.
		iconSpRender.gameObject.SetActive(true);

		Sprite spriteIcon = null;

		switch (type)
		{
		case (int)QuestSubMasterData.GetRewardType.WEAPON:
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(id);
			spriteIcon = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);
			break;

		case (int)QuestSubMasterData.GetRewardType.ITEM:
			ItemMasterData.Data itemData = ItemMasterData.Get(id);
			spriteIcon = ItemMasterData.GetIconSprite(itemData.imageId);
			break;

		case (int)QuestSubMasterData.GetRewardType.PEARL:
			spriteIcon = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
			break;

		case (int)QuestSubMasterData.GetRewardType.GOLD:
			spriteIcon = Resources.Load<Sprite>("Sprites/ItemIcon/gold_icon");
			break;

		case (int)QuestSubMasterData.GetRewardType.EXP:
			spriteIcon = Resources.Load<Sprite>("Sprites/ItemIcon/EXP_icon");
			break;

		case (int)QuestSubMasterData.GetRewardType.NONE:
			break;
		}

		iconSpRender.sprite = spriteIcon;

		if (spriteIcon != null)
		{
			// Scales by the longer side so the icon fits ICON_ITEM_SIZE. For example, a 90x60
			// sprite gives size 90 and scale 0.5, so it is drawn 45 units wide.
			float size = spriteIcon.rect.height > spriteIcon.rect.width ? spriteIcon.rect.height : spriteIcon.rect.width;

			float scale = ICON_ITEM_SIZE / size;

			iconSpRender.transform.localScale = Vector3.one * scale;
			BoxCollider2D col = iconSpRender.GetComponent<BoxCollider2D>();
			// The collider is divided by the scale so that, once scaled, it still covers 60x60.
			// With scale 0.5, the local size is 120x120.
			col.size = new Vector2(60.0f, 60.0f) / scale;

			// A count is shown only above one, for example "x3"; a single reward shows no number.
			if (num > 1)
			{
				textLabel.setText("x" + num);
			}
			else
			{
				textLabel.setText(string.Empty);
			}
		}
		else
		{
			textLabel.setText(string.Empty);
		}
	}

	/// <summary>
	/// 指定のタイプと同じ報酬用のウィンドウを開く
	/// </summary>
	private void OpenRewardItemDetailWindow(int type, int id)
	{
		// Only WEAPON and ITEM rewards open a detail window; every other type does nothing.
		switch (type)
		{
		case (int)QuestSubMasterData.GetRewardType.WEAPON:
		{
			if (touchArea != null)
			{
				touchArea.SetActive(true);
			}
			WeaponDetailWindow window = WeaponDetailWindow.CreateObject(true, false);
			window.SetData(id, -1);
			window.SetStart();
			window.onFinish += () =>
			{
				if (touchArea != null)
				{
					touchArea.SetActive(false);
				}
			};
		}
			break;

		case (int)QuestSubMasterData.GetRewardType.ITEM:
		{
			if (touchArea != null)
			{
				touchArea.SetActive(true);
			}
			ItemDetailWindow window = ItemDetailWindow.CreateObject(true, false);
			window.SetData(id, -1);
			window.SetStart();
			window.onFinish += () =>
			{
				if (touchArea != null)
				{
					touchArea.SetActive(false);
				}
			};
		}
			break;
		}
	}

	/// <summary>
	/// 詳細ボタン押した時の遅延処理
	/// </summary>
	private IEnumerator OnEventDetailButtonDealy(float delay)
	{
		// OnButtonDetail turned the collider off before starting this, so no second tap lands
		// during the wait; it is turned back on after the listener is notified.
		yield return new WaitForSeconds(delay);
		listner.OnEventDetailButton(chapterData);
		SetColliderEnable(true);
	}

	/// <summary>
	/// 指定の場所へ
	/// </summary>
	public void SetInitPos()
	{
		// For example, index 0 gives y = 200 and index 3 gives 200 + (-110 × 3) = -130.
		Vector3 pos = new Vector3(0.0f, BASE_POS_Y + (OFFSET_POS_Y * index), 0.0f);
		transform.localPosition = pos;
	}

	private QuestSubMasterData.ChapterData chapterData = null;
	/// <summary>
	/// チャプターデータ設定
	/// </summary>
	public void SetQuestSubChapterData(QuestSubMasterData.ChapterData chapterData)
	{
		this.chapterData = chapterData;


		// Null data hides both the row and its labels.
		if (chapterData != null)
		{
			gameObject.SetActive(true);
			SetTextActive(true);

			bool unlock = QuestUnlockMasterData.Get.CheckUnlock(QuestUnlockMasterData.QuestType.SUB_CHAPTER, chapterData.id, false);
			dicSprendere[SpriteIndex.UNLOCK_ICON].gameObject.SetActive(unlock);
			dicSprendere[SpriteIndex.LOCK_ICON].gameObject.SetActive(!unlock);

			dicText[TextIndex.TITLE].setText(chapterData.title);
			dicText[TextIndex.CHAPTER].setText("No." + chapterData.chapter);

			QuestPlayData.QuestSubChapterSaveData saveData = QuestPlayData.Get.GetSubChapter(chapterData.id);
			// The clear badge takes priority; the new badge shows only for a chapter that is not
			// cleared and has viewNewFlg set.
			if (saveData.clearFlg)
			{
				dicSprendere[SpriteIndex.CLEAR_ICON].gameObject.SetActive(true);
				dicSprendere[SpriteIndex.NEW_ICON].gameObject.SetActive(false);
			}
			else
			{
				if (saveData.viewNewFlg)
				{
					dicSprendere[SpriteIndex.CLEAR_ICON].gameObject.SetActive(false);
					dicSprendere[SpriteIndex.NEW_ICON].gameObject.SetActive(true);
				}
				else
				{
					dicSprendere[SpriteIndex.CLEAR_ICON].gameObject.SetActive(false);
					dicSprendere[SpriteIndex.NEW_ICON].gameObject.SetActive(false);
				}
			}

			// Rewards always come from the first section, so an empty section list throws here.
			QuestSubMasterData.SectionData sectionData = chapterData.GetSectionList()[0];
			SetRewardSprite(dicSprendere[SpriteIndex.REWARD_ICON_1], null, dicText[TextIndex.REWARD_NUM_1], sectionData.rewardType1, sectionData.rewardId1, sectionData.rewardNum1);
			SetRewardSprite(dicSprendere[SpriteIndex.REWARD_ICON_2], null, dicText[TextIndex.REWARD_NUM_2], sectionData.rewardType2, sectionData.rewardId2, sectionData.rewardNum2);
		}
		else
		{
			gameObject.SetActive(false);
			SetTextActive(false);
		}
	}

	/// <summary>
	/// クリア演出
	/// </summary>
	public void SetClearAnimetion(QuestSubMasterData.ChapterData chapterData)
	{
		// Data is applied first, and then the clear icon it may have shown is hidden again, so the
		// coroutine can reveal it later. The row starts at x = 800 with input off.
		SetQuestSubChapterData(chapterData);
		Vector3 outPos = transform.localPosition;
		outPos.x = 800.0f;
		transform.localPosition = outPos;
		dicSprendere[SpriteIndex.CLEAR_ICON].gameObject.SetActive(false);
		clearAnimeState = ClearAnimeState.IN;
		SetColliderEnable(false);
		gameObject.SetActive(true);
		SetTextActive(false);
		StartCoroutine(ClearAnimetion());
	}

	/// <summary>
	/// クリア演出
	/// </summary>
	private IEnumerator ClearAnimetion()
	{
		// Timeline: slide to x = 0 over 0.3 s, show the labels, wait 1.0 s, shrink the clear icon
		// from 2x to 0.7x over 0.3 s, play a sound, wait 0.5 s, then set WAIT. The whole run takes
		// about 2.1 s.
		Vector3 pos = transform.localPosition;
		pos.x = 0.0f;
		MyTween tween = MyTween.Add(gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.Move(pos);

		yield return new WaitForSeconds(0.3f);

		SetTextActive(true);

		yield return new WaitForSeconds(1.0f);

		dicSprendere[SpriteIndex.CLEAR_ICON].gameObject.SetActive(true);
		dicSprendere[SpriteIndex.CLEAR_ICON].transform.localScale = Vector3.one * 2.0f;

		tween = MyTween.Add(dicSprendere[SpriteIndex.CLEAR_ICON].gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);

		tween.Scale(Vector3.one * 0.7f, MyTween.EaseBackIn);

		yield return new WaitForSeconds(0.3f);
		if (GlobalData.Get().soundManager != null)
		{
			GlobalData.Get().soundManager.playSe(SoundManager.SE_BOARD, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}

		yield return new WaitForSeconds(0.5f);

		clearAnimeState = ClearAnimeState.WAIT;
		yield break;
	}

	/// <summary>
	/// Must be started by the caller with StartCoroutine. It slides the row back to x = 800 over
	/// 0.3 s, deactivates it and sets NONE.
	/// </summary>
	public IEnumerator ClearAnimeEnd()
	{
		SetTextActive(false);

		Vector3 pos = transform.localPosition;
		pos.x = 800.0f;
		MyTween tween = MyTween.Add(gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tween.Move(pos);

		yield return new WaitForSeconds(0.3f);

		gameObject.SetActive(false);
		clearAnimeState = ClearAnimeState.NONE;
		yield break;
	}

	/// <summary>
	/// 登場演出
	/// </summary>
	public void MoveInAnime()
	{
		// Inactive rows, which have no data, are skipped.
		if (!gameObject.activeSelf)
		{
			return;
		}

		SetTextActive(false);
		SetColliderEnable(false);

		Vector3 pos = transform.localPosition;
		pos.x = 800.0f;
		transform.localPosition = pos;

		pos.x = 0.0f;

		// The delay grows with index, so rows enter top to bottom. Index 0 waits 0.15 s and index
		// 3 waits 0.6 s. The collider and labels come back only in OnFinish.
		MyTween tween = MyTween.Add(gameObject, 0.3f, 0.15f * (index + 1), MyTween.Loop.ONCE);
		tween.Move(pos);
		tween.OnFinish += () =>
		{
			SetColliderEnable(true);
			SetTextActive(true);
		};
	}

	/// <summary>
	/// 退場演出
	/// </summary>
	public void MoveOutAnime(int max)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}

		SetTextActive(false);
		SetColliderEnable(false);

		Vector3 pos = transform.localPosition;
		pos.x = 800.0f;

		// The delay shrinks as index rises, so the bottom rows leave first. With max 5, index 4
		// waits 0 s and index 0 waits 0.2 s.
		MyTween tween = MyTween.Add(gameObject, 0.9f, 0.05f * (max - (index + 1)), MyTween.Loop.ONCE);
		tween.Move(pos);
		// No finish callback, so the labels and collider stay off after the row leaves.
		tween.OnFinish = null;
	}


	/// <summary>
	/// プレハブから作成
	/// </summary>
	public static QuestInfoListContainer2 CreateObject(GameObject parent, EventListner listner, int index)
	{
		string prefabPath = "Prefabs/SceneBar/" + "QuestInfoListContainer2";
		// Spawns at (0, 0, -1) with the parent's rotation. The transform values are captured
		// before reparenting and written back after it, because setting transform.parent keeps the
		// world transform. Init then moves the row through SetInitPos.
		GameObject obj = (GameObject)Instantiate(Resources.Load(prefabPath), new Vector3(0.0f, 0.0f, -1.0f), parent.transform.localRotation);

		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;

		QuestInfoListContainer2 dataComponent = obj.GetComponent<QuestInfoListContainer2>();
		dataComponent.Init(listner, index);

		return dataComponent;
	}

	/// <summary>
	/// A tap, with no drag, plays a sound and shows the button effect. If both a listener and data
	/// exist, it sends the detail request after 0.4 s. After a drag, the same release ends the drag
	/// instead.
	/// </summary>
	private void OnButtonDetail(GameObject go)
	{
		if (!dragFlg)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}
			buttonEffect.SetActive(true);
			StartCoroutine(Util.DelaySetActive(buttonEffect, false, 0.5f));

			if (listner != null && chapterData != null)
			{
				SetColliderEnable(false);
				StartCoroutine(OnEventDetailButtonDealy(0.4f));
			}
		}
		else
		{
			listner.OnEventContainerRelease();
			dragFlg = false;
			dragValue = 0.0f;

			BoxCollider2D col = dicSprendere[SpriteIndex.WINDOW].gameObject.GetComponent<BoxCollider2D>();
			col.size = COLLIDER_SIZE;
			col.center = Vector2.zero;
		}
	}

	/// <summary>
	/// Resets the drag counter, so short wiggles from earlier taps do not add up.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		dragValue = 0.0f;
	}

	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		if (dragFlg)
		{
			listner.OnEventContainerDrag(delta);
		}
		else
		{
			// Only the horizontal part counts. For example, deltas of 6, 5 and 4 reach 15 and
			// start a drag; once dragging, full deltas, including vertical movement, go to the
			// listener.
			dragValue += delta.x;

			if (dragValue >= 15.0f || dragValue <= -15.0f)
			{
				dragFlg = true;
				BoxCollider2D col = dicSprendere[SpriteIndex.WINDOW].gameObject.GetComponent<BoxCollider2D>();
				listner.OnEventContainerDragStart(index, col);
			}
		}
	}

	/// <summary>
	/// If the pointer leaves the window during a drag, the drag ends as if it had been released.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		if (dragFlg && !hover)
		{
			OnButtonDetail(go);
		}
	}

	private void OnButtonRewardIcon1(GameObject go)
	{
		// Reads the same first section that SetQuestSubChapterData used for icon 1, so the window
		// matches the displayed reward.
		OpenRewardItemDetailWindow(chapterData.GetSectionList()[0].rewardType1, chapterData.GetSectionList()[0].rewardId1);
	}

	private void OnButtonRewardIcon2(GameObject go)
	{
		OpenRewardItemDetailWindow(chapterData.GetSectionList()[0].rewardType2, chapterData.GetSectionList()[0].rewardId2);
	}
}

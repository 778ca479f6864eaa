/*
 * A quest chapter detail panel slides in from the right and shows the chapter's title and detail
 * text, up to three unlock conditions, two first-section rewards, an AP cost and a recommended
 * level, then forwards button taps to an EventListner. Init must run first: it caches child
 * objects, builds every label, wires the tap handlers and parks the panel off screen in NONE.
 * SetData fills the labels. Open, Close and Update then step the state NONE → OPEN → WAIT → CLOSE
 * → NONE, with each transition timed to its 0.3 s slide tween. Taps only do anything in WAIT.
 * Tapping a weapon or item reward closes the panel, shows that reward's detail window, and reopens
 * the panel when the window finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestDetailExecWindow2 : MonoBehaviour
{
	/// <summary>
	/// The panel rests at IN_POS while shown and sits 700 units to the right, at OUT_POS, while
	/// hidden; both tweens move between these two positions.
	/// </summary>
	private static readonly Vector3 OUT_POS = Vector3.right * 700;
	private static readonly Vector3 IN_POS = Vector3.zero;
	/// <summary>
	/// Size given to the BoxCollider that Init adds to each reward sprite, so the sprites can
	/// receive taps.
	/// </summary>
	private static readonly Vector2 ICON_SIZE = Vector2.one * 80;

	private GameObject			buttonExec;
	private GameObject			buttonExecEffect;
	private GameObject			buttonBack;
	private GameObject			labels;
	/// <summary>
	/// Init puts exactly three check marks here. Index n belongs to the unlock message label
	/// UNLOCK_MESSAGE_1 + n.
	/// </summary>
	private List<UI2DSprite>	checkSpList			= new List<UI2DSprite>();
	private List<UI2DSprite>	rewardIconSpList = new List<UI2DSprite>();
	private List<UI2DSprite>	rewardIconBgSpList = new List<UI2DSprite>();

	// テキスト
	private enum TextIndex
	{
		TITLE = 0,
		DETAIL,
		UNLOCK,
		UNLOCK_MESSAGE_1,
		UNLOCK_MESSAGE_2,
		UNLOCK_MESSAGE_3,
		REWARD,
		REWARD_NUM_1,
		REWARD_NUM_2,
		USE_AP,
		USE_AP_VALUE,
		RECOMMEND_LV,
		RECOMMEND_LV_VALUE,
	};
	/// <summary>
	/// Filled by CreateText. SetData reaches the unlock rows as UNLOCK_MESSAGE_1 + loop, so those
	/// three members must stay consecutive in the enum.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel>	dicText			= new Dictionary<TextIndex, NGUILabel>();

	// ステータス
	private enum State
	{
		NONE = 0,
		OPEN,
		WAIT,
		CLOSE
	};
	private State		state;
	
	public interface EventListner
	{
		void	OnEventQuestDetailExec();
		void	OnEventQuestDetailBack();
	};
	private EventListner					listner;

	/// <summary>
	/// Timer started by StartState for OPEN and CLOSE and polled by Update to know when the slide
	/// has ended.
	/// </summary>
	private WaitTimeObject					waitTime;
	private QuestSubMasterData.ChapterData	chapterData;
	/// <summary>
	/// Stays true only when every unlock condition shown by SetData is cleared. While it is false,
	/// the exec button cannot receive taps.
	/// </summary>
	private bool							execFlg;
	/// <summary>
	/// Extra wait before the close slide begins. Exec and back set it to 0.1. It keeps its last
	/// value afterwards, so a reward tap closes with 0 until one of those buttons has been used.
	/// </summary>
	private float							delay;

	//----------------------------------------------------
	// public 関数
	//----------------------------------------------------
	public void Init(EventListner listner)
	{
		this.listner = listner;

		Transform trans = transform;

		buttonExec			= trans.FindChild("ButtonExec").gameObject;
		buttonExecEffect	= buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonBack			= trans.FindChild("ButtonBack").gameObject;
		labels				= trans.FindChild("Labels").gameObject;
		
		trans = transform.FindChild("SpObjects");
		checkSpList.Clear();
		// Check marks start hidden. SetData shows only those whose condition is cleared.
		for (int loop = 0; loop < 3; ++loop){
			UI2DSprite _checkSp = trans.FindChild("CheckSp" + (loop + 1)).gameObject.GetComponent<UI2DSprite>();
			checkSpList.Add(_checkSp);
			_checkSp.gameObject.SetActive(false);
		}
		rewardIconSpList.Clear();
		for (int loop = 0; loop < 2; ++loop){
			UI2DSprite _iconSp = trans.FindChild("RewardSp" + (loop + 1)).gameObject.GetComponent<UI2DSprite>();
			// The collider makes the reward sprite tappable. SetRewardIconEventEnable later
			// switches it on and off.
			_iconSp.gameObject.AddComponent<BoxCollider>().size = ICON_SIZE;
			rewardIconSpList.Add(_iconSp);
			_iconSp = trans.FindChild("RewardBgSp" + (loop + 1)).gameObject.GetComponent<UI2DSprite>();
			rewardIconBgSpList.Add(_iconSp);
		}
		
		UIEventListener.Get(buttonExec).onClick			= OnEventExec;
		UIEventListener.Get(buttonBack).onClick			= OnEventBack;
		UIEventListener.Get(rewardIconSpList[0].gameObject).onClick	= OnEventRewardIcon1;
		UIEventListener.Get(rewardIconSpList[1].gameObject).onClick	= OnEventRewardIcon2;

		CreateText();

		// The panel stays off screen in NONE until Open is called.
		transform.localPosition = OUT_POS;
		state = State.NONE;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// OPEN and CLOSE each end when their timer runs out. WAIT lasts until Close is called.
		if (state == State.OPEN){
			if (waitTime.checkWaitTime()){
				SetState(State.WAIT);
			}
		} else if (state == State.WAIT){
			// とりあえずやることない
		} else if (state == State.CLOSE){
			if (waitTime.checkWaitTime()){
				SetState(State.NONE);
			}
		}	// if(state)
	}
	
	/// <summary>
	/// FinishState runs while state still holds the old value and StartState after it changes, so
	/// each one reacts to the state being left or entered.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);
		state = nextState;
		StartState();
	}
	
	private void FinishState(State nextState)
	{
		// Taps are enabled only once the slide-in has finished, so nothing can be pressed while
		// the panel is moving.
		if (state == State.OPEN){
			SetRewardIconEventEnable(true);
			SetButtonEventEnable(true);
		} else if (state == State.WAIT){
		} else if (state == State.CLOSE){
		}
	}
	
	private void StartState()
	{
		if (state == State.OPEN){
			gameObject.SetActive(true);
			transform.localPosition = OUT_POS;
			// The timer has the same 0.3 s length as the tween, so WAIT begins exactly as the
			// panel arrives.
			MyTween.Add(gameObject, 0.3f, 0).Move(IN_POS);
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == State.WAIT){
		} else if (state == State.CLOSE){
			SetRewardIconEventEnable(false);
			SetButtonEventEnable(false);
			// EaseBackIn slide out after delay seconds. The timer covers both, e.g. 0.1 + 0.3 =
			// 0.4 s after an exec or back tap, before NONE is entered.
			MyTween.Add(gameObject, 0.3f, delay).Move(OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
	}
	
	/// テキスト作成
	private void CreateText()
	{
		dicText.Clear();
		// Each label is parented under Labels at a fixed x, y. Empty labels are filled by SetData;
		// the ones created with text are fixed headings.
		NGUILabel label = NGUILabel.CreateObject(labels, string.Empty, 0.0f, 285.0f, 5);
		label.setFontSize(26);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(380);
		label.setHeight(36);
		label.setDepth(110);
		dicText.Add(TextIndex.TITLE, label);
		
		label = NGUILabel.CreateObject(labels, string.Empty, -260.0f, 246.0f, 0);
		label.setFontSize(22);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(520);
		label.setHeight(300);
		label.setDepth(110);
		dicText.Add(TextIndex.DETAIL, label);

		label = NGUILabel.CreateObject(labels, "クエスト開放条件", -135.0f, -142.0f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(30);
		label.setDepth(110);
		dicText.Add(TextIndex.UNLOCK, label);

		label = NGUILabel.CreateObject(labels, string.Empty, -230.0f, -190.0f, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(22);
		label.setDepth(110);
		dicText.Add(TextIndex.UNLOCK_MESSAGE_1, label);

		label = NGUILabel.CreateObject(labels, string.Empty, -230.0f, -220.0f, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(22);
		label.setDepth(110);
		dicText.Add(TextIndex.UNLOCK_MESSAGE_2, label);

		label = NGUILabel.CreateObject(labels, string.Empty, -230.0f, -250.0f, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(200);
		label.setHeight(22);
		label.setDepth(110);
		dicText.Add(TextIndex.UNLOCK_MESSAGE_3, label);

		label = NGUILabel.CreateObject(labels, "クリア報酬", 135.0f, -142.0f, 5);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(22);
		label.setDepth(110);
		dicText.Add(TextIndex.REWARD, label);

		// The reward count labels use depth 200 so they draw above the reward sprites and the
		// 110-depth labels.
		label = NGUILabel.CreateObject(labels, string.Empty, 96.0f, -260.0f, 7);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(70);
		label.setHeight(23);
		label.setDepth(200);
		dicText.Add(TextIndex.REWARD_NUM_1, label);

		label = NGUILabel.CreateObject(labels, string.Empty, 245.0f, -260.0f, 7);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(70);
		label.setHeight(23);
		label.setDepth(200);
		dicText.Add(TextIndex.REWARD_NUM_2, label);

		label = NGUILabel.CreateObject(labels, "消費AP", -210.0f, -83.0f, 3);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(30);
		label.setDepth(200);
		dicText.Add(TextIndex.USE_AP, label);

		label = NGUILabel.CreateObject(labels, string.Empty, -60.0f, -83.0f, 4);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(50);
		label.setHeight(30);
		label.setDepth(200);
		dicText.Add(TextIndex.USE_AP_VALUE, label);

		label = NGUILabel.CreateObject(labels, "推奨Lv", 60.0f, -83.0f, 3);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(30);
		label.setDepth(200);
		dicText.Add(TextIndex.RECOMMEND_LV, label);

		label = NGUILabel.CreateObject(labels, string.Empty, 210.0f, -83.0f, 4);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(60);
		label.setHeight(30);
		label.setDepth(200);
		dicText.Add(TextIndex.RECOMMEND_LV_VALUE, label);
	}

	// ボタンタップイベント設定
	private void SetButtonEventEnable(bool enable)
	{
		// Back follows enable alone. Exec also needs every unlock condition to be cleared.
		buttonExec.collider.enabled = (enable && execFlg);
		buttonBack.collider.enabled = enable;
	}

	// リワードアイコンのタップイベント設定
	private void SetRewardIconEventEnable(bool enable)
	{
		// Only the icon sprites carry colliders; the background sprites stay untouched.
		foreach (UI2DSprite _iconSp in rewardIconSpList){
			_iconSp.gameObject.collider.enabled = enable;
		}
	}

	/// <summary>
	/// Only reward types 1 (weapon) and 2 (item) have a detail window; any other type plays no
	/// sound and leaves the panel open. The 0.3 s wait matches the close slide when delay is 0.
	/// onFinish calls Open, which succeeds because the panel reached NONE by then.
	/// </summary>
	private IEnumerator OpenRewardItemDetailWindow(int type, int id)
	{
		switch (type)
		{
		// 武器
		case 1:
			if (GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}
			// Close does nothing unless the panel is in WAIT, yet the coroutine still goes on to
			// open the detail window.
			Close();
			yield return new WaitForSeconds(0.3f);
			
			WeaponDetailWindow _weaponDetailWin = WeaponDetailWindow.CreateObject(true, false);
			_weaponDetailWin.SetData(id);
			_weaponDetailWin.startSeFlg = false;
			_weaponDetailWin.SetStart();
			_weaponDetailWin.SetNoneFadeView();
			_weaponDetailWin.onFinish		+= () => {
				Open();
			};
			break;

		// 消費アイテム
		case 2:
			if (GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}
			Close();
			yield return new WaitForSeconds(0.3f);
			
			ItemDetailWindow _itemDetailWin = ItemDetailWindow.CreateObject (true, false);
			_itemDetailWin.SetData(id);
			_itemDetailWin.startSeFlg = false;
			_itemDetailWin.SetStart();
			_itemDetailWin.SetNoneFadeView();
			_itemDetailWin.onFinish		+= () => {
				Open();
			};
			break;
		}	// switch
	}

	// データ受け取り
	public void	SetData(QuestSubMasterData.ChapterData chapterData)
	{
		this.chapterData = chapterData;

		dicText[TextIndex.TITLE].setText(chapterData.title);
		dicText[TextIndex.DETAIL].setText(chapterData.detail);

		// Starts true and is ANDed with each condition's clear flag, so one uncleared condition
		// makes it false.
		execFlg = true;
		List<QuestUnlockMasterData.UnlockInfo> unlockMessageList = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.SUB_CHAPTER, chapterData.id);
		for (int loop = 0; loop < 3; ++loop){
			TextIndex _index = TextIndex.UNLOCK_MESSAGE_1 + loop;
			if (loop < unlockMessageList.Count){
				dicText[_index].setText(unlockMessageList[loop].unlockMessage);
				// Cleared conditions are white with a check mark. Uncleared ones are red with no
				// check mark.
				dicText[_index].setFontColor(unlockMessageList[loop].unlockClearFlg ? Color.white : DefineData.FONT_RED);
				checkSpList[loop].gameObject.SetActive(unlockMessageList[loop].unlockClearFlg);
				execFlg = unlockMessageList[loop].unlockClearFlg && execFlg;
			} else {
				dicText[_index].setText(string.Empty);
				checkSpList[loop].gameObject.SetActive(false);
			}
		}	// for(loop)

		// With no conditions, the first row shows a placeholder text and the exec button stays
		// usable.
		if (unlockMessageList.Count == 0){
			dicText[TextIndex.UNLOCK_MESSAGE_1].setText("なし");
		}

		// All reward, AP and level values come from the first section, so the chapter must have at
		// least one section.
		QuestSubMasterData.SectionData firstSection = chapterData.GetSectionList()[0];

		SetRewardIcon(firstSection.rewardType1, firstSection.rewardId1, rewardIconSpList[0], rewardIconBgSpList[0]);
		SetRewardIcon(firstSection.rewardType2, firstSection.rewardId2, rewardIconSpList[1], rewardIconBgSpList[1]);

		// A count is shown only above 1, e.g. rewardNum1 = 3 gives "×3" and 1 gives an empty
		// label.
		dicText[TextIndex.REWARD_NUM_1].setText(firstSection.rewardNum1 > 1 ? "×" + firstSection.rewardNum1 : string.Empty);
		dicText[TextIndex.REWARD_NUM_2].setText(firstSection.rewardNum2 > 1 ? "×" + firstSection.rewardNum2 : string.Empty);

		UI2DSprite _sprite = buttonExec.GetComponent<UI2DSprite>();
		// A locked chapter greys the exec button. The collider line can only keep or remove tap
		// input here; it never turns it on.
		_sprite.color = (execFlg) ? Color.white : Color.gray;
		buttonExec.collider.enabled = (buttonExec.collider.enabled && execFlg);

		dicText[TextIndex.USE_AP_VALUE].setText(firstSection.usedStamina.ToString());
		dicText[TextIndex.RECOMMEND_LV_VALUE].setText(firstSection.recommendLv);
	}

	// 報酬アイコン設定
	private void SetRewardIcon(int type, int id, UI2DSprite iconSp, UI2DSprite iconBgSp)
	{
		// Types 1 and 2 look up master data by id. Types 3 to 5 load a fixed icon and the normal
		// background. Any other type clears the icon but still sets the normal background.
		switch(type)
		{
		case 2:
			ItemMasterData.Data item = ItemMasterData.Get(id);
			iconSp.sprite2D = ItemMasterData.GetIconSprite(item.imageId);
			iconBgSp.sprite2D = ItemMasterData.GetIconBgSprite(item);
			break;

		case 1:
			WeaponMasterData.Data weapon = WeaponMasterData.Get(id);
			iconSp.sprite2D = WeaponMasterData.GetIconSprite(weapon.weaponType, weapon.imageId);
			iconBgSp.sprite2D = WeaponMasterData.GetIconBgSprite(weapon);
			break;

		case 3:
			iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
			iconBgSp.sprite2D = ItemMasterData.GetIconNormalBgSprite();
			break;

		case 4:
			iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/gold_icon");
			iconBgSp.sprite2D = ItemMasterData.GetIconNormalBgSprite();
			break;
		
		case 5:
			iconSp.sprite2D = Resources.Load<Sprite>("Sprites/ItemIcon/EXP_icon");
			iconBgSp.sprite2D = ItemMasterData.GetIconNormalBgSprite();
			break;

		default:
			iconSp.sprite2D = null;
			iconBgSp.sprite2D = ItemMasterData.GetIconNormalBgSprite();
			break;
		}
	}

	/// <summary>
	/// Notifies the listener only after the given wait, with no null check on listner.
	/// </summary>
	private IEnumerator OnEventQuestDetailExecDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		listner.OnEventQuestDetailExec ();
	}

	//----------------------------------------------------
	// public 関数(アクセス用)
	//----------------------------------------------------
	public void		Open()
	{
		// Calls in any state other than NONE are ignored, so opening twice or opening during a
		// close does nothing.
		if (state == State.NONE){
			gameObject.SetActive(true);
			SetState(State.OPEN);
		}
	}
	
	public void		Close()
	{
		// Only a fully shown panel can close. Calls during OPEN, CLOSE or NONE are ignored.
		if (state == State.WAIT){
			SetState(State.CLOSE);
		}
	}

	/// <summary>
	/// True while the panel is sliding in or fully shown. False while closing or hidden.
	/// </summary>
	public bool		checkOpen()
	{
		// どっちかだったら真
		if ((state == State.OPEN) || (state == State.WAIT)){
			return(true);
		}
		// それ以外は偽
		return(false);
	}
	
	//----------------------------------------------------
	// イベント関数
	//----------------------------------------------------
	// ゲーム開始イベント
	private void OnEventExec(GameObject go)
	{
		if (GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

		// The button effect is shown for 0.5 s whether or not the exec goes ahead.
		buttonExecEffect.SetActive(true);
		StartCoroutine(Util.DelaySetActive(buttonExecEffect, false, 0.5f));

		// The listener fires after 0.4 s, which equals the 0.1 s delay plus the 0.3 s slide, so
		// the panel is already off screen when the exec event arrives.
		if (state == State.WAIT){
			delay = 0.1f;
			Close();
			StartCoroutine(OnEventQuestDetailExecDelay(0.4f));
		}
    }
    
    // 戻るボタンタップイベント
    private void OnEventBack(GameObject go)
    {
	    // Unlike exec, back notifies the listener at once, while the close slide is still running.
	    if (state == State.WAIT){
		    delay = 0.1f;
		    Close();
		    if (listner != null){
			    listner.OnEventQuestDetailBack();
		    }
	    }
    }
    
	// 報酬アイテムタップイベント
	private void OnEventRewardIcon1(GameObject go)
	{
		// Opens the first section's reward, the one SetData draws on the icon.
		StartCoroutine(OpenRewardItemDetailWindow(chapterData.GetSectionList()[0].rewardType1, chapterData.GetSectionList()[0].rewardId1));
	}
	/// <summary>
	/// Opens the second first-section reward, the one SetData draws on the second icon.
	/// </summary>
	private void OnEventRewardIcon2(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(chapterData.GetSectionList()[0].rewardType2, chapterData.GetSectionList()[0].rewardId2));
	}
}

/*
 * Shows a quest section's details in a panel that slides in from x=700 and back out: title,
 * stamina cost, recommended level, up to three unlock conditions and two rewards. CreateObject
 * instantiates the prefab under the global UI panel and runs Init, which finds the child objects,
 * wires the click handlers and builds the labels. SetData then fills the labels and decides
 * whether the exec button is usable, and Open starts the slide. A small state machine, advanced by
 * Update polling WaitTimeObject timers, drives the rest: leaving OPEN enables input, leaving CLOSE
 * destroys the object, and BACK hides the window so a reward detail window can show and later call
 * Open again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * クエストセクション情報ウィンドウ
 */
public class QuestSelectSectionInfoWindow : MonoBehaviour
{
	/// <summary>
	/// Callbacks raised by the exec and back click handlers; on those clicks the window itself only
	/// plays the exec effect and records the delay a later close will use.
	/// </summary>
	public interface EventListner
	{
		void OnEventExecSelectSection();
		void OnEventBackSectionInfo();
	}

	// 画面外の座標
	private static readonly Vector3 OUT_POS = new Vector3(700.0f, 0.0f, 0.0f);
	// 画面内の座標
	private static readonly Vector3 IN_POS  = new Vector3(0.0f, 0.0f, 0.0f);

	// ステート
	private enum State : int
	{
		/// <summary>
		/// Lifecycle: NONE until Open, OPEN while sliding in, WAIT while shown and accepting input,
		/// then either CLOSE (slide out and destroy) or BACK (slide out and stay alive for
		/// reopening), both ending in NONE.
		/// </summary>
		NONE = 0,
		OPEN,
		WAIT,
		BACK,
		CLOSE,
	}

	// テキストインデックス
	private enum TextIndex : int
	{
		TITLE = 0,
		LV,
		LV_VALUE,
		USE_AP,
		USE_AP_VALUE,
		REWARD,
		REWARD_1_VALUE,
		REWARD_2_VALUE,
		UNLOCK,
		/// <summary>
		/// UNLOCK_MSG_1 to UNLOCK_MSG_3 must stay consecutive, because SetData reaches them as
		/// UNLOCK_MSG_1 + i.
		/// </summary>
		UNLOCK_MSG_1,
		UNLOCK_MSG_2,
		UNLOCK_MSG_3,
		MESSAGE,
	}

	// 報酬アイコン
	private UI2DSprite rewardIconSp1;
	private UI2DSprite rewardIconFrameSp1;
	private UI2DSprite rewardIconSp2;
	private UI2DSprite rewardIconFrameSp2;

	// ボタン
	private GameObject buttonExec;
	/// <summary>
	/// Child effect object of the exec button, switched on in OnEventExec.
	/// </summary>
	private GameObject buttonExecEffect;
	private GameObject buttonBack;
	private GameObject buttonBackEffect;

	// ラベルのGameObject
	private GameObject labels;
	// テキスト
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	// ステート
	private State state;

	// リスナー
	private EventListner listner;
	
	// Waitクラス
	private WaitTimeObject waitTime;

	// 実行フラグ
	private bool execFlg;

	// ディレイタイム
	private float delayTime;

	// 報酬
	private int selectQuestType;
	private int sectionId;
	/// <summary>
	/// Reward type and id are kept as fields because the reward icon click handlers need them later
	/// to open a detail window; the counts only affect labels and stay local to SetData.
	/// </summary>
	private int rewaedType1;
	private int rewaedId1;
	private int rewaedType2;
	private int rewaedId2;

	/**
	 * 初期化
	 */
	private void Init(EventListner listner)
	{
		this.listner = listner;

		Transform tr = this.transform;

		// ボタン
		buttonExec = tr.FindChild("ButtonExec").gameObject;
		// The prefab must contain these named children; if one is missing, the .gameObject access
		// on the null result throws.
		buttonExecEffect = buttonExec.transform.FindChild("NGUIButtonEffect").gameObject;
		buttonBack = tr.FindChild("ButtonBack").gameObject;
		buttonBackEffect   = buttonBack.transform.FindChild("NGUIButtonEffect").gameObject;

		// アイコン
		rewardIconSp1 = tr.FindChild("RewardIconSp1").gameObject.GetComponent<UI2DSprite>();
		rewardIconFrameSp1 = tr.FindChild("RewardIconFrameSp1").gameObject.GetComponent<UI2DSprite>();
		rewardIconSp2 = tr.FindChild("RewardIconSp2").gameObject.GetComponent<UI2DSprite>();
		rewardIconFrameSp2 = tr.FindChild("RewardIconFrameSp2").gameObject.GetComponent<UI2DSprite>();

		// テキスト
		labels = tr.FindChild("Labels").gameObject;

		// リスナー登録
		UIEventListener.Get(buttonExec).onClick    += OnEventExec;
		// The exec handler is added to any existing delegate with +=, while the back and icon
		// handlers replace whatever was assigned.
		UIEventListener.Get(buttonBack).onClick    = OnEventBack;
		UIEventListener.Get(rewardIconSp1.gameObject).onClick = OnEventRewardIcon1;
		UIEventListener.Get(rewardIconSp2.gameObject).onClick = OnEventRewardIcon2;

		// テキスト作成
		CreateText();

		// 画面外に移動
		this.gameObject.transform.localPosition = OUT_POS;
	}

	/**
	 * 更新
	 */
	private void Update()
	{
		// Only OPEN, BACK and CLOSE are timed, each polling the WaitTimeObject that StartState
		// created on entry; WAIT stays until Close is called or a reward icon is clicked.
		if(state == State.OPEN)
		{
			if(waitTime.checkWaitTime())
			{
				SetState(State.WAIT);
			}
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.BACK)
		{
			if(waitTime.checkWaitTime())
			{
				// BACK ends in NONE without destroying anything, leaving the window off screen so
				// a later Open is accepted.
				SetState(State.NONE);
			}
		}
		else if(state == State.CLOSE)
		{
			if(waitTime.checkWaitTime())
			{
				// Leaving CLOSE destroys the GameObject in FinishState, so the window is gone
				// after this transition.
				SetState(State.NONE);
			}
		}
	}

	/**
	 * ステート設定
	 */
	private void SetState(State nextState)
	{
		// FinishState runs while state still holds the old value, so the cleanup is the one for
		// the state being left; StartState then acts on the new value.
		FinishState(nextState);

		state = nextState;

		StartState();
	}

	/**
	 * ステート終了
	 */
	private void FinishState(State nextState)
	{
		if(state == State.OPEN)
		{
			// Input is enabled only when the slide-in has finished, so clicks during the animation
			// are ignored.
			SetRewardIconEventEnable(true);
			SetButtonEventEnable(true);
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.BACK)
		{
		}
		else if(state == State.CLOSE)
		{
			// Unity defers Destroy to the end of the frame, so the rest of SetState still runs on
			// this object.
			GameObject.Destroy(this.gameObject);
		}
	}

	/**
	 * ステート開始
	 */
	private void StartState()
	{
		if(state == State.OPEN)
		{
			// ディレイタイム設定
			delayTime = 0.2f;

			// 表示
			gameObject.SetActive(true);
			SetRewardIconEventEnable(false);
			SetButtonEventEnable(false);

			// 初期位置のセット
			transform.localPosition = OUT_POS;

			// Tweenを使って移動
			MyTween.Add(gameObject, 0.3f, delayTime).Move(IN_POS);
			// Example: a 0.2 s delay plus a 0.3 s tween gives a 0.5 s wait before WAIT is entered
			// and input is enabled.
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
		else if(state == State.WAIT)
		{
		}
		else if(state == State.BACK)
		{
			// ディレイタイム設定
			delayTime = 0.0f;

			SetRewardIconEventEnable(false);
			SetButtonEventEnable(false);

			// BACK uses no delay, so the window is off screen after 0.3 s, matching the 0.3 s wait
			// in OpenRewardItemDetailWindow.
			MyTween.Add (gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
		else if(state == State.CLOSE)
		{
			SetRewardIconEventEnable(false);
			SetButtonEventEnable(false);

			// CLOSE does not set delayTime, so the value left by the last click applies: 0.3 after
			// exec gives 0.6 s before destruction, 0.2 after back gives 0.5 s, and with no click
			// the 0.2 set by OPEN applies.
			MyTween.Add (gameObject, 0.3f, delayTime).Move(OUT_POS, MyTween.EaseBackIn);
			waitTime = WaitTimeObject.startTime(0.3f + delayTime);
		}
	}

	/**
	 * テキスト作成
	 */
	private void CreateText()
	{
		// 作成済みのテキストを破棄
		foreach(NGUILabel item in dicText.Values)
		{
			// Destroying the old labels and clearing the map lets CreateText run again without
			// duplicate keys, which Dictionary.Add would reject with an exception.
			GameObject.Destroy(item.gameObject);
		}
		dicText.Clear();

		NGUILabel tmpLabel;
		// Offsets are added to the window's current local position; Init calls this before moving
		// the window to OUT_POS, so the offsets use the position CreateObject left.
		Vector3 vec = base.gameObject.transform.localPosition;

		// タイトル
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x, vec.y + 200, 5);
		tmpLabel.setFontSize(36);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(250);
		tmpLabel.setHeight(40);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.TITLE, tmpLabel);

		// 消費AP
		tmpLabel = NGUILabel.CreateObject(labels, "消費AP", vec.x - 170.0f, vec.y + 120.0f, 3);
		tmpLabel.setFontSize(24);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(250);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.USE_AP, tmpLabel);

		// 消費AP数値
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x - 35.0f, vec.y + 120.0f, 4);
		tmpLabel.setFontSize(24);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(50);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.USE_AP_VALUE, tmpLabel);

		// Lv
		tmpLabel = NGUILabel.CreateObject(labels, "推奨Lv", vec.x + 30.0f, vec.y + 120.0f, 3);
		tmpLabel.setFontSize(24);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(250);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.LV, tmpLabel);

		// Lv数値
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x + 170.0f, vec.y + 120.0f, 4);
		tmpLabel.setFontSize(24);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(60);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.LV_VALUE, tmpLabel);

		// 報酬
		tmpLabel = NGUILabel.CreateObject(labels, "クリア報酬", vec.x + 130.0f, vec.y + 60.0f, 5);
		tmpLabel.setFontSize(26);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(250);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.REWARD, tmpLabel);

		// 報酬1数値
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x + 105.0f, vec.y - 43.0f, 7);
		tmpLabel.setFontSize(22);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(70);
		tmpLabel.setHeight(25);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.REWARD_1_VALUE, tmpLabel);

		// 報酬2数値
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x + 215.0f, vec.y - 43.0f, 7);
		tmpLabel.setFontSize(22);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(70);
		tmpLabel.setHeight(25);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.REWARD_2_VALUE, tmpLabel);

		// 開放条件
		tmpLabel = NGUILabel.CreateObject(labels, "開放条件", vec.x - 130.0f, vec.y + 60.0f, 5);
		tmpLabel.setFontSize(26);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(250);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.UNLOCK, tmpLabel);

		// 開放条件メッセージ1
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x - 126.0f, vec.y + 20.0f, 5);
		tmpLabel.setFontSize(20);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(300);
		tmpLabel.setHeight(23);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.UNLOCK_MSG_1, tmpLabel);

		// 開放条件メッセージ2
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x - 126.0f, vec.y - 10.0f, 5);
		tmpLabel.setFontSize(20);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(300);
		tmpLabel.setHeight(23);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.UNLOCK_MSG_2, tmpLabel);

		// 開放条件メッセージ3
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x - 126.0f, vec.y - 40.0f, 5);
		tmpLabel.setFontSize(20);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(300);
		tmpLabel.setHeight(23);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.UNLOCK_MSG_3, tmpLabel);


		// Bottom message line; SetData writes either a departure prompt or a notice that the
		// conditions are unmet.
		tmpLabel = NGUILabel.CreateObject(labels, string.Empty, vec.x, vec.y - 110, 5);
		tmpLabel.setFontSize(24);
		tmpLabel.setFontColor(Color.white);
		tmpLabel.setEffectOutline(Color.black);
		tmpLabel.setWidth(400);
		tmpLabel.setHeight(30);
		tmpLabel.setDepth(200);
		dicText.Add(TextIndex.MESSAGE, tmpLabel);
	}

	/**
	 * ボタンのイベント変更
	 */
	private void SetButtonEventEnable(bool enable)
	{
		// The exec collider also requires execFlg, so a section with an uncleared condition never
		// gets a clickable exec button; SetData therefore has to run before input is enabled.
		buttonExec.collider.enabled = enable && execFlg;
		buttonBack.collider.enabled = enable;
	}

	private void SetRewardIconEventEnable(bool enable)
	{
		// Both icons get colliders whatever their reward type; a click on an icon whose type is
		// not 1 or 2 does nothing in OpenRewardItemDetailWindow.
		rewardIconSp1.collider.enabled = enable;
		rewardIconSp2.collider.enabled = enable;
	}
	/**
	 * 設定
	 */
	public void SetData(int selectQuestType, int sectionId)
	{
		this.selectQuestType = selectQuestType;
		this.sectionId = sectionId;

		string strTitle       = string.Empty;
		string strUsedStamina = string.Empty;
		string strRecommend   = string.Empty;
		string strLv          = string.Empty;
		
		rewaedType1 = 0;
		rewaedId1   = 0;
		int rewaedNum1 = 0;
		rewaedType2 = 0;
		rewaedId2   = 0;
		int rewaedNum2 = 0;

		List<QuestUnlockMasterData.UnlockInfo> infoList = null;
		// selectQuestType picks the data source: 0 reads QuestMainMasterData, 1
		// QuestSubMasterData, 2 QuestEventMasterData. Any other value leaves the texts empty, both
		// rewards at zero and infoList null, which shows なし.
		if(selectQuestType == 0)
		{
			QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData(sectionId);
			QuestMainMasterData.ChapterData chapterData = QuestMainMasterData.Get.GetChapterData(sectionData.chapterId);

			// テキスト作成
			strTitle       = sectionData.title;
			strUsedStamina = sectionData.usedStamina.ToString();
			strRecommend   = sectionData.recommendLv;

			// 解放条件
			infoList = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.MAIN_SECTION, sectionId, true);

			rewaedType1 = sectionData.rewardType1;
			rewaedId1   = sectionData.rewardId1;
			rewaedNum1  = sectionData.rewardNum1;
			rewaedType2 = sectionData.rewardType2;
			rewaedId2   = sectionData.rewardId2;
			rewaedNum2  = sectionData.rewardNum2;
		}
		else if(selectQuestType == 1)
		{
			QuestSubMasterData.SectionData sectionData = QuestSubMasterData.Get.GetSectionData(sectionId);
			QuestSubMasterData.ChapterData chapterData = QuestSubMasterData.Get.GetChapterData(sectionData.chapterId);

			// テキスト作成
			strTitle       = sectionData.title;
			strUsedStamina = sectionData.usedStamina.ToString();
			strRecommend   = sectionData.recommendLv;

			// 解放条件
			infoList = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.SUB_SECTION, sectionId, false);

			rewaedType1 = sectionData.rewardType1;
			rewaedId1   = sectionData.rewardId1;
			rewaedNum1  = sectionData.rewardNum1;
			rewaedType2 = sectionData.rewardType2;
			rewaedId2   = sectionData.rewardId2;
			rewaedNum2  = sectionData.rewardNum2;
		}
		else if(selectQuestType == 2)
		{
			QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData(sectionId);
			QuestEventMasterData.ChapterData chapterData = QuestEventMasterData.Get.GetChapterData(sectionData.chapterId);

			// テキスト作成
			strTitle       = sectionData.title;
			strUsedStamina = sectionData.usedStamina.ToString();
			strRecommend   = sectionData.recommendLv;

			// 解放条件
			infoList = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.EVENT_SECTION, sectionId, false);

			rewaedType1 = sectionData.rewardType1;
			rewaedId1   = sectionData.rewardId1;
			rewaedNum1  = sectionData.rewardNum1;
			rewaedType2 = sectionData.rewardType2;
			rewaedId2   = sectionData.rewardId2;
			rewaedNum2  = sectionData.rewardNum2;
		}

		dicText[TextIndex.TITLE].setText(strTitle);
		dicText[TextIndex.USE_AP_VALUE].setText(strUsedStamina);
		dicText[TextIndex.LV_VALUE].setText(strRecommend);

		// 条件確認
		execFlg = true;
		// execFlg starts true and is ANDed with each shown condition's clear flag, so it ends
		// false if any of the first three conditions is unmet; conditions past the third are
		// neither shown nor checked.
		if(infoList != null)
		{
			if(infoList.Count > 0)
			{
				for(int i = 0; i < 3; i++)
				{
					TextIndex index = TextIndex.UNLOCK_MSG_1 + i;
					if(i < infoList.Count)
					{
						dicText[index].setText(infoList[i].unlockMessage);
						dicText[index].setFontColor((infoList[i].unlockClearFlg == true) ? Color.white : DefineData.FONT_RED);
						execFlg = execFlg && infoList[i].unlockClearFlg;
					}
					else
					{
						dicText[index].setText(string.Empty);
					}
				}
			}
			else
			{
				// For an empty list only the first condition line is written here.
				dicText[TextIndex.UNLOCK_MSG_1].setText("条件なし");
				dicText[TextIndex.UNLOCK_MSG_1].setFontColor(Color.white);
			}
		}
		else
		{
			dicText[TextIndex.UNLOCK_MSG_1].setText("なし");
			dicText[TextIndex.UNLOCK_MSG_1].setFontColor(Color.white);
		}

		// 報酬アイコン
		SetRewardIconSp(rewardIconSp1, rewardIconFrameSp1, rewaedType1, rewaedId1);
		SetRewardIconSp(rewardIconSp2, rewardIconFrameSp2, rewaedType2, rewaedId2);

		// A count above one shows as ×N (3 gives ×3), exactly one shows 1, and zero or below
		// clears the label.
		if(rewaedNum1 > 1)
		{
			dicText[TextIndex.REWARD_1_VALUE].setText("×" + rewaedNum1);
		}
		else if(rewaedNum1 == 1)
		{
			dicText[TextIndex.REWARD_1_VALUE].setText(rewaedNum1.ToString());
		}
		else
		{
			dicText[TextIndex.REWARD_1_VALUE].setText(string.Empty);
		}

		if(rewaedNum2 > 1)
		{
			dicText[TextIndex.REWARD_2_VALUE].setText("×" + rewaedNum2);
		}
		else if(rewaedNum2 == 1)
		{
			dicText[TextIndex.REWARD_2_VALUE].setText(rewaedNum2.ToString());
		}
		else
		{
			dicText[TextIndex.REWARD_2_VALUE].setText(string.Empty);
		}

		// メッセージ
		if(execFlg == true)	dicText[TextIndex.MESSAGE].setText("出発しますか？");
		else				dicText[TextIndex.MESSAGE].setText("条件を満たしていないため出発できません。");

		// ボタン
		UI2DSprite sprite = buttonExec.GetComponent<UI2DSprite>();
		// The exec sprite is tinted gray when departure is blocked; its collider is handled
		// separately by SetButtonEventEnable.
		sprite.color = (execFlg == true) ? Color.white : Color.gray;
	}

	/**
	 * アイコンスプライトの設定
	 */
	private void SetRewardIconSp(UI2DSprite iconSp, UI2DSprite iconFrameSp, int type, int id)
	{
		Sprite sprite = null;
		Sprite spriteFrame = null;

		// Type 1 uses weapon master data and type 2 item master data, both with a rarity frame;
		// types 3 to 5 load fixed sprites from Resources with no frame; any other type, including
		// 0, clears both sprites.
		switch(type)
		{
			case 1:
				{
					WeaponMasterData.Data data = WeaponMasterData.Get(id);
					sprite = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
					spriteFrame = WeaponMasterData.GetIconFrameSprite(data.rare);
				}
				break;

			case 2:
				{
					ItemMasterData.Data data = ItemMasterData.Get(id);
					sprite = ItemMasterData.GetIconSprite(data.imageId);
					spriteFrame = ItemMasterData.GetIconFrameSprite(data.rare);
				}
				break;
			
			case 3:
				sprite = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
				spriteFrame = null;
				break;
			case 4:
				sprite = Resources.Load<Sprite>("Sprites/ItemIcon/gold_icon");
				spriteFrame = null;
				break;
			case 5:
				sprite = Resources.Load<Sprite>("Sprites/ItemIcon/EXP_icon");
				spriteFrame = null;
				break;
		}

		iconSp.sprite2D = sprite;
		iconFrameSp.sprite2D = spriteFrame;
	}

	/**
	 * 実行ボタンのGameObject取得
	 */
	public GameObject GetExecButtonGameObject()
	{
		// Returns the object found in Init, so this is null until CreateObject has run Init.
		return buttonExec;
	}

	/**
	 * クエスト選択に戻るボタンのGameObject取得
	 */
	public GameObject GetBackButtonGameObject()
	{
		return buttonBack;
	}

	/**
	 * 開く
	 */
	public void Open()
	{
		// Ignored unless the window is idle in NONE, so repeated calls during an animation or
		// while shown do nothing; a detail window's onFinish reopens the window through this check
		// after BACK.
		if(state == State.NONE)
		{	// ステート設定
			SetState(State.OPEN);
		}
	}

	/**
	 * 閉じる
	 */
	public void Close()
	{
		// Only a fully shown window can close; a call during OPEN or BACK is ignored.
		if(state == State.WAIT)
		{	// ステート設定
			SetState(State.CLOSE);
		}
	}

	/**
	 * 作成
	 */
	public static QuestSelectSectionInfoWindow CreateObject(EventListner listner)
	{
		// プレハブのパス
		string path = "Prefabs/SceneQuestSelect/QuestSelectSectionInfoWindow";
		// GlobalData must already hold a uiPanel; the window becomes its child.
		GameObject parentObj = GlobalData.Get().uiPanel.gameObject;
		
		// リソースデータの読み取り
		GameObject createdObject = (GameObject)Instantiate(Resources.Load(path),
		                                                   Vector3.zero, parentObj.transform.localRotation);
		// 座標保持
		Vector3    tempLocalPos      = createdObject.transform.localPosition;
		// The local transform is saved before parenting, because assigning transform.parent keeps
		// the world placement and recomputes local values; restoring them gives local position
		// zero, local rotation equal to the parent's local rotation, and the prefab's scale.
		Quaternion tempLocalRotation = createdObject.transform.localRotation;
		Vector3    tempLocalScale    = createdObject.transform.localScale;
		
		//ゲームオブジェクトをUIシーンに追加
		createdObject.transform.parent = parentObj.transform;
		
		// 座標再設定
		createdObject.transform.localPosition = tempLocalPos;
		createdObject.transform.localRotation = tempLocalRotation;
		createdObject.transform.localScale    = tempLocalScale;
		
		// ウィンドウクラスの初期化
		QuestSelectSectionInfoWindow scene = createdObject.GetComponent<QuestSelectSectionInfoWindow>();
		// Init runs here, so callers get a window with its labels built but empty; SetData and
		// then Open come next.
		scene.Init(listner);
		
		return (scene);
	}

	/**
	 * 実行ボタン押下イベント
	 */
	private void OnEventExec(GameObject go)
	{
		// The delay set here is read by a following CLOSE: 0.3 after exec and 0.2 after back (see
		// StartState).
		if(listner != null)	delayTime = 0.3f;

		buttonExecEffect.SetActive(true);

		listner.OnEventExecSelectSection();
	}

	/**
	 * 戻るボタン押下イベント
	 */
	private void OnEventBack(GameObject go)
	{
		if(listner != null)	delayTime = 0.2f;
		listner.OnEventBackSectionInfo();
	}

	/**
	 * 報酬アイコン1押下イベント
	 */
	private void OnEventRewardIcon1(GameObject go)
	{
		// Reward type and id come from the last SetData call.
		StartCoroutine(OpenRewardItemDetailWindow(rewaedType1, rewaedId1));
	}

	/**
	 * 報酬アイコン2押下イベント
	 */
	private void OnEventRewardIcon2(GameObject go)
	{
		StartCoroutine(OpenRewardItemDetailWindow(rewaedType2, rewaedId2));
	}
	// 報酬詳細ウィンドウ
	private IEnumerator OpenRewardItemDetailWindow(int type, int id)
	{
		// Types other than 1 and 2 leave the window and its state unchanged.
		switch(type)
		{
		case 1:
			// ステート設定
			SetState(State.BACK);

			// The 0.3 s wait matches the BACK slide, so the detail window appears after this one
			// has left; Update moves state to NONE at about the same time, which Open needs when
			// onFinish fires.
			yield return new WaitForSeconds(0.3f);

			WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject(true, false);
			weaponDetailWindow.SetData(id, -1);
			weaponDetailWindow.SetStart();
			weaponDetailWindow.SetNoneFadeView();
			// Reopening runs the full OPEN sequence again, sliding in after the 0.2 s delay, with
			// input off until it ends.
			weaponDetailWindow.onFinish += () => {
				Open();
			};
			break;
			
		case 2:
			// ステート設定
			SetState(State.BACK);
			
			yield return new WaitForSeconds(0.3f);
			
			ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject(true, false);
			itemDetailWindow.SetData(id, -1);
			itemDetailWindow.SetStart();
			itemDetailWindow.SetNoneFadeView();
			itemDetailWindow.onFinish += () => {
				Open();
			};
			break;
		}
	}
}

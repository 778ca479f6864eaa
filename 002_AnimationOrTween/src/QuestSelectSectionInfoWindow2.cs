/*
 * Shows the details of one quest section in a window that slides in from the side. CreateObject
 * instantiates the prefab under the global UI panel and calls Init, which caches child objects,
 * binds click handlers, builds every label and parks the window at OUT_POS. SetData then fills the
 * labels and reward icons from main, sub or event master data, and decides from the unlock
 * conditions whether the exec button can be used. Open, Close and a reward-icon click drive a
 * small state machine. SetState leaves the old state and enters the new one, while Update polls a
 * WaitTimeObject to end each slide. The exec and back clicks are only passed on to the listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestSelectSectionInfoWindow2 : MonoBehaviour
{
		/// <summary>
		/// Receives the exec and back clicks. The window forwards them and leaves any state change
		/// to the implementer.
		/// </summary>
		public interface EventListner
		{
				void OnEventExecSelectSection();
				void OnEventBackSectionInfo();
		}
	
		/// <summary>
		/// NONE is parked, OPEN slides in, and WAIT accepts input. BACK slides out so the window
		/// can be reopened; CLOSE slides out and then destroys the window.
		/// </summary>
		enum State
		{
				NONE,
				OPEN,
				WAIT,
				BACK,
				CLOSE,
		}
	
		/// <summary>
		/// UNLOCK_MSG_1 to UNLOCK_MSG_3 must stay consecutive, because SetData reaches them by
		/// adding 0 to 2 to UNLOCK_MSG_1.
		/// </summary>
		enum TextIndex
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
				UNLOCK_MSG_1,
				UNLOCK_MSG_2,
				UNLOCK_MSG_3,
				MESSAGE,
	
		}
	
		//=========================================================================
		//
		//=========================================================================

		static readonly Vector3 OUT_POS = new Vector3 (700f, 0f, 0f);
		/// <summary>
		/// OUT_POS is 700 units along x from IN_POS. Opening tweens from OUT_POS to IN_POS, and
		/// BACK and CLOSE tween back out.
		/// </summary>
		static readonly Vector3 IN_POS = new Vector3 (0f, 0f, 0f);

		/// <summary>
		/// CreateText fills it with one label per TextIndex. SetData indexes it directly, so Init
		/// must have run first.
		/// </summary>
		private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel> ();

		private UI2DSprite rewardIconSp1;
		private UI2DSprite rewardIconFrameSp1;
		private UI2DSprite rewardIconSp2;
		private UI2DSprite rewardIconFrameSp2;
		private GameObject buttonExec;
		private GameObject buttonBack;
		private GameObject labels;

		//========

		private State state;
		private EventListner listner;

		/// <summary>
		/// Set on entering each animated state; Update polls it to end OPEN, BACK and CLOSE.
		/// </summary>
		private WaitTimeObject waitTime;
		/// <summary>
		/// True only when every shown unlock condition is cleared. It decides both the exec
		/// button's collider and its colour.
		/// </summary>
		private bool execFlg;
		private int selectQuestType;
		private int sectionId;
		/// <summary>
		/// Type and id of each reward slot, kept from SetData so the icon clicks know which detail
		/// window to open.
		/// </summary>
		private int rewaedType1;
		private int rewaedId1;
		private int rewaedType2;
		private int rewaedId2;

		/// <summary>
		/// Called once by CreateObject. Labels are built before the move to OUT_POS, so their
		/// offsets start from the local position the window had after instantiation.
		/// </summary>
		void Init (EventListner listner)
		{
				this.listner = listner;

				Transform trans = transform;

				buttonExec = trans.FindChild ("ButtonExec").gameObject;
				buttonBack = trans.FindChild ("ButtonBack").gameObject;
				rewardIconSp1 = trans.FindChild ("RewardIconSp1").gameObject.GetComponent<UI2DSprite> ();
				rewardIconFrameSp1 = trans.FindChild ("RewardIconFrameSp1").gameObject.GetComponent<UI2DSprite> ();
				rewardIconSp2 = trans.FindChild ("RewardIconSp2").gameObject.GetComponent<UI2DSprite> ();
				rewardIconFrameSp2 = trans.FindChild ("RewardIconFrameSp2").gameObject.GetComponent<UI2DSprite> ();
				labels = trans.FindChild ("Labels").gameObject;

				UIEventListener.Get (buttonExec).onClick = OnEventExec;
				UIEventListener.Get (buttonBack).onClick = OnEventBack;
				UIEventListener.Get (rewardIconSp1.gameObject).onClick = OnEventRewardIcon1;
				UIEventListener.Get (rewardIconSp2.gameObject).onClick = OnEventRewardIcon2;

				CreateText ();
				
				gameObject.transform.localPosition = OUT_POS;
		}

		/// <summary>
		/// OPEN reads waitTime without a null check, which holds because entering OPEN always sets
		/// it. BACK and CLOSE both return to NONE, but leaving CLOSE destroys the object.
		/// </summary>
		void Update ()
		{
				if (state == State.OPEN) {
						if (waitTime.checkWaitTime ()) {
								SetState (State.WAIT);
						}

				}  else if (state == State.WAIT) {

				} else if (state == State.BACK && waitTime.checkWaitTime ()) {
						SetState (State.NONE);

				} else if (state == State.CLOSE && waitTime.checkWaitTime ()) {
						SetState (State.NONE);

				}
		}

		private void SetState (State nextState)
		{
				FinishState (nextState);

				state = nextState;

				StartState ();
		}

		private void FinishState (State nextState)
		{
				// Buttons and icons are switched on only when OPEN ends, that is after the
				// slide-in timer.
				if (state == State.OPEN) {
						SetRewardIconEventEnable (true);
						SetButtonEventEnable (true);

				}  else if (state == State.WAIT) {
						
				} else if (state == State.BACK) {
						
				} else if (state == State.CLOSE) {
						// Reached when Update moves CLOSE to NONE, so a closed window cannot be
						// reopened.
						Destroy (gameObject);
				}
		}

		private void StartState ()
		{
				if (state == State.OPEN) {
						gameObject.SetActive (true);
						// Resetting to OUT_POS first makes a reopen after BACK start its slide
						// from the same place.
						transform.localPosition = OUT_POS;

						MyTween.Add (gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move (IN_POS);

						waitTime = WaitTimeObject.startTime (0.3f);

				}  else if (state == State.WAIT) {
						
				} else if (state == State.BACK) {
						// Input is switched off for the whole slide-out, so no further click can
						// start another transition while the window leaves.
						SetRewardIconEventEnable (false);
						SetButtonEventEnable (false);

						MyTween.Add (gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move (OUT_POS, new MyTween.Easing (MyTween.EaseBackIn));

						waitTime = WaitTimeObject.startTime (0.3f);

				} else if (state == State.CLOSE) {
						SetRewardIconEventEnable (false);
						SetButtonEventEnable (false);

						MyTween.Add (gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE).Move (OUT_POS, new MyTween.Easing (MyTween.EaseBackIn));
	
						waitTime = WaitTimeObject.startTime (0.3f);
				}

		}

		private void CreateText ()
		{
				//すでにある場合は削除
				foreach (NGUILabel nguiLabel in dicText.Values) {
						Destroy (nguiLabel.gameObject);
				}
				
				dicText.Clear ();

				NGUILabel nguiLabel2;

				// Every label offset is added to this position; for example the title sits at
				// pos.y + 226.
				Vector3 pos = gameObject.transform.localPosition;

				//タイトル
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x, pos.y + 210 + 10 + 6, 5);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (250);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.TITLE, nguiLabel2);
				
				
				//消費AP
				nguiLabel2 = NGUILabel.CreateObject (labels, "消費AP", pos.x - 170, pos.y + 170, 3);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (250);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.USE_AP, nguiLabel2);

				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x - 35, pos.y + 170, 4);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (50);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.USE_AP_VALUE, nguiLabel2);
				
		
				//推奨LV
				nguiLabel2 = NGUILabel.CreateObject (labels, "推奨Lv", pos.x + 40, pos.y + 170, 3);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (250);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.LV, nguiLabel2);
		
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x + 170, pos.y + 170, 4);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (50);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.LV_VALUE, nguiLabel2);
		
		
				//報酬
				nguiLabel2 = NGUILabel.CreateObject (labels, "報酬", pos.x, pos.y + 120, 5);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (250);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.REWARD, nguiLabel2);
	
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x - 50, pos.y + 25, 7);
				nguiLabel2.setFontSize (20);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (60);
				nguiLabel2.setHeight (23);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.REWARD_1_VALUE, nguiLabel2);

				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x + 110, pos.y + 25, 7);
				nguiLabel2.setFontSize (20);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (60);
				nguiLabel2.setHeight (23);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.REWARD_2_VALUE, nguiLabel2);

				
				nguiLabel2 = NGUILabel.CreateObject (labels, "開放条件", pos.x, pos.y - 3, 5);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (250);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.UNLOCK, nguiLabel2);
				
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x - 200, pos.y - 50, 3);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (400);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.UNLOCK_MSG_1, nguiLabel2);
				
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x - 200, pos.y - 90, 3);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (400);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.UNLOCK_MSG_2, nguiLabel2);
				
				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x - 200, pos.y - 130, 3);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (400);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.UNLOCK_MSG_3, nguiLabel2);


				nguiLabel2 = NGUILabel.CreateObject (labels, string.Empty, pos.x, pos.y - 180, 5);
				nguiLabel2.setFontSize (24);
				nguiLabel2.setFontColor (Color.white);
				nguiLabel2.setEffectOutline (Color.black);
				nguiLabel2.setWidth (400);
				nguiLabel2.setHeight (30);
				nguiLabel2.setDepth (200);
				dicText.Add (TextIndex.MESSAGE, nguiLabel2);
		}

		/// <summary>
		/// Exec stays disabled whenever execFlg is false, even if enable is true, while back
		/// follows enable alone.
		/// </summary>
		private void SetButtonEventEnable (bool enable)
		{
				buttonExec.collider.enabled = enable &&  execFlg;
				buttonBack.collider.enabled = enable;
		}

		private void SetRewardIconEventEnable (bool enable)
		{
				rewardIconSp1.collider.enabled = enable;
				rewardIconSp2.collider.enabled = enable;		
		}

		private IEnumerator OpenRewardItemDetailWindow (int type, int id)
		{
				// Only types 1 and 2 open a detail window; any other type does nothing and keeps
				// the current state. The 0.3 s wait matches the BACK timer, so the slide-out ends
				// first. The detail window's onFinish calls Open, which reopens only if Update has
				// already set the state back to NONE.
				switch (type) {
				case 1:
						SetState (State.BACK);
						yield return new WaitForSeconds (0.3f);
			
						WeaponDetailWindow weaponDetailWindow = WeaponDetailWindow.CreateObject (true, false);
						weaponDetailWindow.SetData (id, -1);
						weaponDetailWindow.SetStart ();
			
						weaponDetailWindow.SetNoneFadeView ();
						weaponDetailWindow.onFinish += () => {
								Open ();
						};
						break;

				case 2:
						SetState (State.BACK);
						yield return new WaitForSeconds (0.3f);
			
						ItemDetailWindow itemDetailWindow = ItemDetailWindow.CreateObject (true, false);
						itemDetailWindow.SetData (id, -1);
						itemDetailWindow.SetStart ();
			
						itemDetailWindow.SetNoneFadeView ();
						itemDetailWindow.onFinish += () => {
								Open ();
						};
						break;
				}
		}

		//=========================================================================
		//
		//=========================================================================
	
		public void SetData (int selectQuestType, int sectionId)
		{
				// Must run after CreateObject, because it writes into dicText and buttonExec.
				// Types 0, 1 and 2 pick main, sub or event master data, and each branch reads the
				// same fields. Any other type leaves the texts empty and the reward types 0, and
				// takes the null unlock path.
				this.selectQuestType = selectQuestType;
				this.sectionId = sectionId;

				//表示しようとしている情報
				string title = string.Empty;
				string useAp = string.Empty;
				string recomend = string.Empty;

				this.rewaedType1 = 0;
				this.rewaedId1 = 0;
				int rewaedData1 = 0;
				this.rewaedType2 = 0;
				this.rewaedId2 = 0;
				int rewaedData2 = 0;
				List<QuestUnlockMasterData.UnlockInfo> unlockInfoList = null;
		
				if (selectQuestType == 0) {
						QuestMainMasterData.SectionData sectionData = QuestMainMasterData.Get.GetSectionData (sectionId);
						QuestMainMasterData.ChapterData chapterData = QuestMainMasterData.Get.GetChapterData (sectionData.chapterId);
				
						title = sectionData.title;
						useAp = sectionData.usedStamina.ToString ();
						recomend = chapterData.recommendLv;
				
						unlockInfoList = QuestUnlockMasterData.Get.GetUnlockMessage (QuestUnlockMasterData.QuestType.MAIN_SECTION, sectionId, true);

						rewaedType1 = sectionData.rewardType1;
						rewaedId1 = sectionData.rewardId1;
						rewaedData1 = sectionData.rewardNum1;
						rewaedType2 = sectionData.rewardType2;
						rewaedId2 = sectionData.rewardId2;
						rewaedData2 = sectionData.rewardNum2;
				} else if (selectQuestType == 1) {
						QuestSubMasterData.SectionData sectionData = QuestSubMasterData.Get.GetSectionData (sectionId);
						QuestSubMasterData.ChapterData chapterData = QuestSubMasterData.Get.GetChapterData (sectionData.chapterId);
				
						title = sectionData.title;
						useAp = sectionData.usedStamina.ToString ();
						recomend = chapterData.recommendLv;
				
						unlockInfoList = QuestUnlockMasterData.Get.GetUnlockMessage (QuestUnlockMasterData.QuestType.SUB_SECTION, sectionId, false);

						rewaedType1 = sectionData.rewardType1;
						rewaedId1 = sectionData.rewardId1;
						rewaedData1 = sectionData.rewardNum1;
						rewaedType2 = sectionData.rewardType2;
						rewaedId2 = sectionData.rewardId2;
						rewaedData2 = sectionData.rewardNum2;
				} else if (selectQuestType == 2) {
						QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData (sectionId);
						QuestEventMasterData.ChapterData chapterData = QuestEventMasterData.Get.GetChapterData (sectionData.chapterId);
				
						title = sectionData.title;
						useAp = sectionData.usedStamina.ToString ();
						recomend = chapterData.recommendLv;

						unlockInfoList = QuestUnlockMasterData.Get.GetUnlockMessage (QuestUnlockMasterData.QuestType.EVENT_SECTION, sectionId, false);

						rewaedType1 = sectionData.rewardType1;
						rewaedId1 = sectionData.rewardId1;
						rewaedData1 = sectionData.rewardNum1;
						rewaedType2 = sectionData.rewardType2;
						rewaedId2 = sectionData.rewardId2;
						rewaedData2 = sectionData.rewardNum2;
				}
				
				dicText [TextIndex.TITLE].setText (title);
				dicText [TextIndex.USE_AP_VALUE].setText (useAp);
				dicText [TextIndex.LV_VALUE].setText (recomend);
		

				// Starts true and is ANDed with each shown condition, so an empty or null list
				// leaves it true.
				execFlg = true;

				if (unlockInfoList != null) {
						if (unlockInfoList.Count > 0) {
								// At most three conditions are shown and checked. For example,
								// with two entries MSG_1 and MSG_2 get their messages, red where
								// not cleared, and MSG_3 is blanked.
								for (int i = 0; i < 3; i++) {
										TextIndex textIndex = (TextIndex)((int)TextIndex.UNLOCK_MSG_1 + i);
					
										if (i < unlockInfoList.Count) {
												dicText [textIndex].setText (unlockInfoList [i].unlockMessage);
												dicText [textIndex].setFontColor (unlockInfoList [i].unlockClearFlg ? Color.white : DefineData.FONT_RED);

												execFlg = execFlg && unlockInfoList [i].unlockClearFlg;

										} else {
												dicText [textIndex].setText (string.Empty);
										}
								}
						} else {
								dicText [TextIndex.UNLOCK_MSG_1].setText ("条件なし");
								dicText [TextIndex.UNLOCK_MSG_1].setFontColor (Color.white);
						}
				} else {
						// With no list, only MSG_1 is written and execFlg stays true.
						Debug.Log ("unlockInfoList null:");
						dicText [TextIndex.UNLOCK_MSG_1].setText ("なし");
						dicText [TextIndex.UNLOCK_MSG_1].setFontColor (Color.white);
				}

				SetRewardIconSp (rewardIconSp1, rewardIconFrameSp1, rewaedType1, rewaedId1);
				SetRewardIconSp (rewardIconSp2, rewardIconFrameSp2, rewaedType2, rewaedId2);

				// Counts above 1 get a multiplication sign, so 3 becomes ×3, while 1 and 0 print
				// as plain digits.
				dicText [TextIndex.REWARD_1_VALUE].setText (rewaedData1 > 1 ? "×"+rewaedData1 : rewaedData1.ToString ());
				dicText [TextIndex.REWARD_2_VALUE].setText (rewaedData2 > 1 ? "×"+rewaedData2 : rewaedData2.ToString ());


				if (execFlg) {
						dicText [TextIndex.MESSAGE].setText ("出発しますか？");

				} else {
						dicText [TextIndex.MESSAGE].setText ("条件を満たしていないため出発できません。");
				}

			
				{
						// The exec sprite is greyed when execFlg is false, matching its disabled
						// collider.
						UI2DSprite execBtn = buttonExec.GetComponent<UI2DSprite> ();
						execBtn.color = execFlg ? Color.white : Color.gray;
				}

		}

		/// <summary>
		/// Types 1 and 2 look up master data for the icon and a rarity frame, and types 3 to 5 load
		/// a fixed resource icon with no frame. Any other type, including 0 for an empty slot, sets
		/// both sprites to null.
		/// </summary>
		private void SetRewardIconSp (UI2DSprite iconSp, UI2DSprite iconFrameSp, int type, int id)
		{
				Sprite iconSprite = null;
				Sprite iconFrameSprite = null;

				switch (type) {
				case 1:
						WeaponMasterData.Data weaponData = WeaponMasterData.Get (id);
						iconSprite = WeaponMasterData.GetIconSprite (weaponData.weaponType, weaponData.imageId);
						iconFrameSprite = WeaponMasterData.GetIconFrameSprite (weaponData.rare);
						break;
			
				case 2:
						ItemMasterData.Data itemData = ItemMasterData.Get (id);
						iconSprite = ItemMasterData.GetIconSprite (itemData.imageId);
						iconFrameSprite = ItemMasterData.GetIconFrameSprite (itemData.rare);
						break;

				case 3:
						iconSprite = Resources.Load<Sprite> ("Sprites/ItemIcon/coin_icon");
						iconFrameSprite = null;
						break;
			
				case 4:
						iconSprite = Resources.Load<Sprite> ("Sprites/ItemIcon/gold_icon");
						iconFrameSprite = null;
						break;
			
				case 5:
						iconSprite = Resources.Load<Sprite> ("Sprites/ItemIcon/EXP_icon");
						iconFrameSprite = null;
						break;
				}
			
				iconSp.sprite2D = iconSprite;
				iconFrameSp.sprite2D = iconFrameSprite;
		}

		public GameObject GetExecButtonGameObject ()
		{
				return buttonExec;
		}

		public GameObject GetBackButtonGameObject ()
		{
				return buttonBack;
		}

		/// <summary>
		/// Ignored unless the state is NONE, so a call during a slide or while WAIT does nothing.
		/// </summary>
		public void Open ()
		{
				if (state == State.NONE) {
						SetState (State.OPEN);
				}
		}
	
		/// <summary>
		/// Works only from WAIT, so a close during OPEN or BACK is dropped.
		/// </summary>
		public void Close ()
		{
				if (state == State.WAIT) {
						SetState (State.CLOSE);
				}
		}
	
	
		/// <summary>
		/// The window stays parked at OUT_POS and empty until SetData and Open are called on the
		/// returned component.
		/// </summary>
		public static QuestSelectSectionInfoWindow2 CreateObject (EventListner listner)
		{
				string path = "Prefabs/SceneQuestSelect/QuestSelectSectionInfoWindow2";
				
				GameObject parentObj = GlobalData.Get ().uiPanel.gameObject;
		
				//位置、向きを指定して作成
				GameObject obj = (GameObject)Instantiate (Resources.Load (path), Vector3.zero, parentObj.transform.localRotation);
		
				//親を設定してワールド行列でなくローカル行列で座標を指定するように切り替える
				//作った後にparentを切り替えると現在の位置と向きがリセットされてしまうので一時保存しておく
				Vector3 pos = obj.transform.localPosition;
				Quaternion q = obj.transform.localRotation;
				Vector3 localScale = obj.transform.localScale;
				
				obj.transform.parent = parentObj.transform;
				
				//ローカル行列の座標と向きを設定
				obj.transform.localPosition = pos;
				obj.transform.localRotation = q;
				obj.transform.localScale = localScale;
				

				// Init runs after reparenting, so CreateText reads the restored local position.
				QuestSelectSectionInfoWindow2 obj2 = obj.GetComponent<QuestSelectSectionInfoWindow2> ();
				obj2.Init (listner);
		
				return obj2;
		}
		
		/// <summary>
		/// Only forwards the click and leaves the window's state unchanged.
		/// </summary>
		private void OnEventExec (GameObject go)
		{
				if (listner != null) {
						listner.OnEventExecSelectSection ();
				}
		}
		
		private void OnEventBack (GameObject go)
		{
				if (listner != null) {
						listner.OnEventBackSectionInfo ();
				}
		}

		/// <summary>
		/// Uses the type and id that SetData saved for the first slot.
		/// </summary>
		private void OnEventRewardIcon1 (GameObject go)
		{
				StartCoroutine (OpenRewardItemDetailWindow (rewaedType1, rewaedId1));
		}
		
		private void OnEventRewardIcon2 (GameObject go)
		{
				StartCoroutine (OpenRewardItemDetailWindow (rewaedType2, rewaedId2));
		}
}

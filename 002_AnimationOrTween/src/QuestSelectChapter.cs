/*
 * Builds and animates one chapter plate of the quest select screen, optionally with its unlocked
 * section plates. A static CreateObject or CreateObjectWithSection loads the prefab, places it
 * under a parent and calls Init. Init finds the five phase child objects, adds a tap collider and
 * creates hidden title and status labels. Callers then drive a state machine through the
 * ChangeState methods. SetState runs the leaving state's cleanup before the entered state's setup,
 * Update advances the timed states after their 0.3 second wait, and the END state finishes by
 * destroying the plate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestSelectChapter : MonoBehaviour
{
	/// <summary>
	/// StartState and FinishState switch these children on and off so each phase shows its own
	/// animation object.
	/// </summary>
	GameObject wait;
	GameObject start;
	GameObject end;
	GameObject open;
	GameObject close;

	/// <summary>
	/// Every plate starts in NONE, and only ChangeStateStart and ChangeStateOpen accept a move out
	/// of NONE.
	/// </summary>
	State state = State.NONE;
	EventListner listner;

	/// <summary>
	/// Set on entering START, START_OPEN, CLOSE and END, which are the only states in which Update
	/// reads it.
	/// </summary>
	WaitTimeObject waitTime;
	
	int chapterId=0;
	/// <summary>
	/// Labels made by Init stay hidden until START or START_OPEN finishes, and are destroyed on
	/// entering END.
	/// </summary>
	List<NGUILabel> textList = new List<NGUILabel>();

	//セクションのクラスを作る
	List<QuestSelectSection> selectSectionList = new List<QuestSelectSection>();

	//クエストプレートボタン判定領域
	BoxCollider2D coll;
	

	//NGUI
	//--------------------------------------------------------
	public interface EventListner
	{
		/// <summary>
		/// Called with this plate's chapterId when the collider's onUp reaches
		/// OnButtonEventChapterSelect.
		/// </summary>
		void eventChapterPlate(int chapterId);

		void eventStagePlate(int _chapterId, int _stageId);
		void eventChapterSelectBack();

	}

	public enum State
	{
		NONE,
		START,
		WAIT,
		END,
		START_OPEN,
		OPEN,
		CLOSE,
	}


	// Update is called once per frame
	void Update()
	{
		if (state == State.NONE)
		{
			//__なにもしない状態
		}
		else if (state == State.START)
		{
			// When START finishes, the labels are revealed, and WAIT then enables the collider.
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.WAIT)
		{
			//__開いている状態
		}
		else if (state == State.END)
		{
			if (waitTime.checkWaitTime() == true)
			{
				// The plate is removed only after the 0.3 second end animation has had time to
				// play.
				Destroy(gameObject);
			}
		}
		else if (state == State.START_OPEN)
		{
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.OPEN);
			}
		}
		else if (state == State.OPEN)
		{
		}
		else if (state == State.CLOSE)
		{
			// Going from CLOSE to END first runs CLOSE's cleanup, which hides close and shows
			// wait. END's setup then hides wait again and shows end.
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.END);
			}
		}
	}

	/// <summary>
	/// Must run once right after instantiation, since every state method relies on the children,
	/// the collider and the labels it sets up.
	/// </summary>
	void Init(string chapterTitle, int chapterId, bool newFlg, bool clearFlg)
	{
		this.chapterId = chapterId;

		wait = transform.FindChild("0A Quest window main wait").gameObject;
		start = transform.FindChild("0B Quest window main start").gameObject;
		end = transform.FindChild("0C Quest window main end").gameObject;
		open = transform.FindChild("0D Quest window main open").gameObject;
		close = transform.FindChild("0E Quest window main close").gameObject;
		// The missing-child checks only log, and only in debug builds.
		if (Debug.isDebugBuild == true)
		{
			if (wait == null)
			{
				Debug.Log("QuestSelectTab wait:null");
			}
			if (start == null)
			{
				Debug.Log("QuestSelectTab start:null");
			}
			if (end == null)
			{
				Debug.Log("QuestSelectTab end:null");
			}
			if (open == null)
			{
				Debug.Log("QuestSelectTab open:null");
			}
			if (close == null)
			{
				Debug.Log("QuestSelectTab close:null");
			}
		}

		
		// The tap area is 520 by 60, centred at (-320, 238) in local space, which is the same
		// offset the labels use. It stays disabled until WAIT or OPEN.
		coll = gameObject.AddComponent<BoxCollider2D>();
		coll.size   = new Vector2( 520, 60);
		coll.center = new Vector2(-320,238);
		MyEventListener.Get(gameObject).onUp = OnButtonEventChapterSelect;
		coll.enabled = false;

		// Label positions are worked out from the plate's local position, because the labels are
		// created on the uiPanel object rather than on the plate. For example, a plate at (370,
		// -200) puts the title at x = 370 - 320 - 210 = -160.
		Vector3 pos = transform.localPosition + new Vector3( -320, 238, 0);

		//章の題名
		NGUILabel nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, chapterTitle, pos.x -210, pos.y+20, 0);
		nguiText.setFontSize(22);
		nguiText.setFontColor(1);
		nguiText.setEffectOutline(Color.black);
		nguiText.gameObject.SetActive(false);
		textList.Add(nguiText);

		//新規達成>達成
		if (newFlg == true)
		{
			// New takes precedence over Clear, so a chapter flagged both new and cleared shows
			// only "New". With neither flag, only the title label exists.
			nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "New", pos.x + 155, pos.y + 18, 0);
			nguiText.setFontSize(16);
			nguiText.setFontColor(1);
			nguiText.gameObject.SetActive(false);
			textList.Add(nguiText);
		}
		else if(clearFlg == true)
		{
			nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "Clear", pos.x + 155, pos.y + 18, 0);
			nguiText.setFontSize(16);
			nguiText.setFontColor(1);
			nguiText.gameObject.SetActive(false);
			textList.Add(nguiText);
		}
	}




	//状態遷移のメソッド=============================
	void SetState(State nextState)
	{
		//前の状態の終了処理
		FinishState(nextState);
		//次の状態に移る
		state = nextState;
		//次の状態の開始処理
		StartState();
	}
	//各状態の終了処理
	void FinishState(State nextState)
	{
		if (state == State.NONE)
		{
			//__なにもしない
		}
		else if (state == State.START)
		{
			start.SetActive(false);
			foreach (NGUILabel tmp in textList)
			{
				tmp.gameObject.SetActive(true);
			}
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.END)
		{
			//__なにもしない
		}
		else if (state == State.START_OPEN)
		{
			start.SetActive(false);
			foreach (NGUILabel tmp in textList)
			{
				tmp.gameObject.SetActive(true);
			}
		}
		else if (state == State.OPEN)
		{
		}
		else if (state == State.CLOSE)
		{
			// This restores wait so that END can hide it and play end in its place.
			close.SetActive(false);
			wait.SetActive(true);
		}
	}
	//各状態の開始処理
	void StartState()
	{
		if (state == State.NONE)
		{
			coll.enabled = false;
		}
		else if (state == State.START)
		{
			coll.enabled = false;
			start.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
			coll.enabled = true;
			// The activeSelf check avoids re-activating wait when it is already on.
			if (wait.activeSelf == false)
			{
				wait.SetActive(true);
			}
		}
		else if (state == State.END)
		{
			coll.enabled = false;

			wait.SetActive(false);
			end.SetActive(true);
			// The labels are destroyed now, not when the plate is destroyed, and the list is
			// cleared so nothing refers to them afterwards.
			foreach (NGUILabel tmp in textList)
			{
 				Destroy(tmp.gameObject);
			}
			textList.Clear();
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.START_OPEN)
		{
			coll.enabled = false;
			start.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.OPEN)
		{
			// When the plate was built with sections, the collider's onUp is
			// OnButtonEventChapterSelectBack, not the chapter select handler.
			coll.enabled = true;
			wait.SetActive(false);
			open.SetActive(true);
			
			//セクションを表示
			foreach (QuestSelectSection tmp in selectSectionList)
			{
				tmp.Open();
			}
			
		}
		else if (state == State.CLOSE)
		{
			coll.enabled = false;

			//セクションを閉じる
			foreach ( QuestSelectSection tmp in selectSectionList)
			{
				tmp.Close();
			}
			// Clearing the list after Close stops a later OPEN from calling Open on these sections
			// again.
			selectSectionList.Clear();
			
			open.SetActive(false);
			close.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	//==============================================

	public IEnumerator ChangeStateStart(float wait)
	{
		// The NONE check happens before the delay, so the state is not checked again once the wait
		// ends.
		if (state == State.NONE)
		{
			if(wait>0)
			{
				yield return new WaitForSeconds(wait);
			}
			SetState(State.START);
		}
	}

	public IEnumerator ChangeStateEnd(float wait)
	{
		// This is accepted from START, WAIT, START_OPEN, OPEN or CLOSE, and ignored if the plate
		// is already ending or never started.
		if ((state != State.END) && (state != State.NONE))
		{
			if (wait > 0)
			{
				yield return new WaitForSeconds(wait);
			}
			SetState(State.END);
		}
	}

	public void ChangeStateOpen()
	{
		if (state == State.NONE)
		{
			SetState(State.START_OPEN);
		}
	}

	public void ChangeStateClose()
	{
		// Closing is only allowed from OPEN, the state in which the sections were opened.
		if (state == State.OPEN)
		{
			SetState(State.CLOSE);
		}
	}



	//クエストプレート生成
	//-----------------------------------
	static public QuestSelectChapter CreateObject(GameObject parent, EventListner listner, QuestMainMasterData.ChapterData questData, int offset)
	{
		///Resouces/Prefabs/Scene〜 から開始
		string resoure_name = "Prefabs/SceneQuestSelect/QuestSelectChapter";
		// The prefab is instantiated at z = -1 with the parent's local rotation, then reparented
		// below.
		GameObject obj = (GameObject)Instantiate(Resources.Load(resoure_name), new Vector3(0, 0, -1f), parent.transform.localRotation);

		Vector3 pos = obj.transform.localPosition;
		Quaternion quat = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;

		// Assigning parent keeps the world transform, so the saved local values are applied again
		// afterwards. Each offset step moves the plate 100 down, so offset 1 gives (370, -200,
		// -1).
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos + new Vector3(370, -100 - 100 * offset, 0);
		obj.transform.localRotation = quat;
		obj.transform.localScale = scale;

		//ローカルデータから対応したものを探して、テキスト設定
		QuestPlayData.QuestMainChapterSaveData save = QuestPlayData.Get.GetMainChapter(questData.id);

		QuestSelectChapter script = obj.GetComponent<QuestSelectChapter>();
		script.listner = listner;

		// A main chapter titled "X" with chapter 3 is shown as "3章 X" and takes its New flag from
		// newFlg.
		script.Init( questData.chapter + "章 " + questData.title, questData.id, save.newFlg, save.clearFlg);
		return script;
	}
	//通常ストーリー
	static public QuestSelectChapter CreateObject(GameObject parent, EventListner listner, QuestSubMasterData.ChapterData questData, int offset)
	{
		///Resouces/Prefabs/Scene〜 から開始
		string resoure_name = "Prefabs/SceneQuestSelect/QuestSelectChapter";
		GameObject obj = (GameObject)Instantiate(Resources.Load(resoure_name), new Vector3(0, 0, -1f), parent.transform.localRotation);

		Vector3 pos = obj.transform.localPosition;
		Quaternion quat = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;

		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos + new Vector3(370, -100 - 100 * offset, 0);
		obj.transform.localRotation = quat;
		obj.transform.localScale = scale;

		//ローカルデータから対応したものを探して、テキスト設定
		QuestPlayData.QuestSubChapterSaveData save = QuestPlayData.Get.GetSubChapter(questData.id);
		
		QuestSelectChapter script = obj.GetComponent<QuestSelectChapter>();
		script.listner = listner;
		// A sub chapter is labelled in the form "No.2 X", and takeViewNewFlg supplies the New
		// flag.
		script.Init("No." + questData.chapter + " " + questData.title, questData.id, save.takeViewNewFlg, save.clearFlg);


		return script;
	}





	//--------------------------------------
	//セクションプレートの生成
	//-----------------------------------
	//メイン
	static public QuestSelectChapter CreateObjectWithSection(GameObject parent, EventListner listner, QuestMainMasterData.ChapterData questData)
	{
		//チャプターボタン
		QuestSelectChapter chapterScript = CreateObject( parent, listner, questData, 0);

		//チャプターに対応したセクションのリスト
		List<QuestMainMasterData.SectionData> sectionList = questData.GetSectionList();

		//セクション
		int cnt = 0;
		// cnt counts only unlocked sections, so each plate's index has no gaps. For three sections
		// with the second one locked, the plates get indexes 0 and 1.
		foreach (QuestMainMasterData.SectionData tmp in sectionList)
		{

			//アンロックデータがあったら
			if (QuestUnlockMasterData.Get.CheckUnlock(QuestUnlockMasterData.QuestType.MAIN_SECTION, tmp.id, false) == true)
			{
				QuestSelectSection sectionScript = QuestSelectSection.CreateObject(chapterScript.gameObject, listner, cnt, tmp );
				chapterScript.selectSectionList.Add(sectionScript);
				cnt++;
			}

		}
		// This replaces the chapter select handler that Init assigned, so tapping the plate no
		// longer reports eventChapterPlate.
		MyEventListener.Get(chapterScript.gameObject).onUp = chapterScript.OnButtonEventChapterSelectBack;

		return chapterScript;
	}
	//通常ストーリー
	static public QuestSelectChapter CreateObjectWithSection(GameObject parent, EventListner listner, QuestSubMasterData.ChapterData questData)
	{
		//チャプターボタン
		QuestSelectChapter chapterScript = CreateObject(parent, listner, questData, 0);

		//チャプターに対応したセクションのリスト
		List<QuestSubMasterData.SectionData> sectionList = questData.GetSectionList();

		//セクション
		int cnt = 0;
		foreach (QuestSubMasterData.SectionData tmp in sectionList)
		{

			//アンロックデータがあったら
			if (QuestUnlockMasterData.Get.CheckUnlock(QuestUnlockMasterData.QuestType.SUB_SECTION, tmp.id, false) == true)
			{
				QuestSelectSection sectionScript = QuestSelectSection.CreateObject(chapterScript.gameObject, listner, cnt, tmp);
				chapterScript.selectSectionList.Add(sectionScript);
				cnt++;
			}

		}
		MyEventListener.Get(chapterScript.gameObject).onUp = chapterScript.OnButtonEventChapterSelectBack;

		return chapterScript;
	}
	//---------------------------------------


	void OnButtonEventChapterSelect(GameObject _go)
	{
		// listner is assigned by CreateObject before Init, but the null check keeps taps harmless
		// if it was passed as null.
		if (listner != null)
		{
			listner.eventChapterPlate(chapterId);
		}
	}
	void OnButtonEventChapterSelectBack(GameObject _go)
	{

	}
}

/*
 * A section plate goes through NONE → OPEN → WAIT → CLOSE. A public CreateObject overload stacks
 * the plate under its chapter, reads the save flags and calls Init. Init adds a disabled collider
 * and puts the title and badge labels on the global UI panel, then hides everything. Open shows
 * the plate, and 0.3 s later Update moves it to WAIT, which shows the labels and enables taps.
 * Close destroys the labels at once, and 0.3 s later Update destroys the plate. A tap passes
 * chapterId and sectionId to the listener.
 */
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------
// 章プレートの下に並ぶ節プレート
// タップでステージを選ぶ
//--------------------------------------------
public class QuestSelectSection : MonoBehaviour
{
	enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE,
	}

	State state = State.NONE;
	QuestSelectChapter.EventListner listner;
	/// <summary>
	/// Only OPEN and CLOSE start this timer, and Update checks it only in those two states.
	/// </summary>
	WaitTimeObject waitTime;

	int chapterId = 0;
	int sectionId = 0;
	List<NGUILabel> textList = new List<NGUILabel>();

	BoxCollider2D coll;

	/// <summary>
	/// Update runs only while the object is active. That is why Close activates the plate: so its
	/// destroy timer advances even if it was never opened.
	/// </summary>
	void Update()
	{
		if (state == State.OPEN)
		{
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.CLOSE)
		{
			if (waitTime.checkWaitTime() == true)
			{
				Destroy(gameObject);
			}
		}
	}

	void Init(string sectionTitle, int chapterId, int sectionId, bool newFlg, bool clearFlg)
	{
		// Init runs after CreateObject has parented the plate. The label position computation
		// depends on that parent.
		this.chapterId = chapterId;
		this.sectionId = sectionId;

		coll = gameObject.AddComponent<BoxCollider2D>();
		coll.size   = new Vector2( 480, 60);
		// The centre is offset by the same (-300, 238) that is added to the label position, so the
		// tap area lines up with the labels.
		coll.center = new Vector2(-300,238);
		MyEventListener.Get(gameObject).onUp = OnButtonEventSectionSelect;
		// Taps stay off until the WAIT state, so the plate cannot be chosen while it is opening.
		coll.enabled = false;

		//章プレートと同じずらしで、ラベルをタップ領域に合わせる
		Vector3 pos = transform.parent.localPosition + transform.localPosition + new Vector3( -300, 238, 0);

		//節の題名
		NGUILabel nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, sectionTitle, pos.x -190, pos.y+20, NGUILabel.ANCHOR_LEFT);
		// These labels hang on the UI panel, not on the plate. Hiding or destroying the plate does
		// not reach them, so the states handle them one by one.
		nguiText.setFontSize(20);
		nguiText.setFontColor(NGUILabel.COLOR_WHITE);
		nguiText.setEffectOutline(Color.black);
		textList.Add(nguiText);

		//新規>達成
		if (newFlg == true)
		{
			// New takes precedence over Clear, so at most one badge is shown.
			nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "New", pos.x + 145, pos.y + 18, NGUILabel.ANCHOR_LEFT);
			nguiText.setFontSize(16);
			nguiText.setFontColor(NGUILabel.COLOR_WHITE);
			textList.Add(nguiText);
		}
		else if (clearFlg == true)
		{
			nguiText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "Clear", pos.x + 145, pos.y + 18, NGUILabel.ANCHOR_LEFT);
			nguiText.setFontSize(16);
			nguiText.setFontColor(NGUILabel.COLOR_WHITE);
			textList.Add(nguiText);
		}

		//章が開くまで隠す
		gameObject.SetActive(false);
		foreach (NGUILabel tmp in textList)
		{
			tmp.gameObject.SetActive(false);
		}
	}

	void SetState(State nextState)
	{
		state = nextState;

		if (state == State.OPEN)
		{
			gameObject.SetActive(true);
			coll.enabled = false;
			// The labels stay hidden for this 0.3 s and appear in WAIT.
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == State.WAIT)
		{
			coll.enabled = true;
			foreach (NGUILabel tmp in textList)
			{
				tmp.gameObject.SetActive(true);
			}
		}
		else if (state == State.CLOSE)
		{
			coll.enabled = false;
			foreach (NGUILabel tmp in textList)
			{
				Destroy(tmp.gameObject);
			}
			// The list is emptied so no later step touches destroyed labels.
			textList.Clear();
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	public void Open()
	{
		if (state == State.NONE)
		{
			// Only a plate that has never opened can open. After Close, Open does nothing.
			SetState(State.OPEN);
		}
	}

	public void Close()
	{
		// Close works from any state except CLOSE, so a repeated Close does not restart the timer.
		if (state != State.CLOSE)
		{
			gameObject.SetActive(true);
			SetState(State.CLOSE);
		}
	}

	static QuestSelectSection CreateObject(GameObject parent, QuestSelectChapter.EventListner listner, int offset)
	{
		string resoure_name = "Prefabs/SceneQuestSelect/QuestSelectSection";
		GameObject obj = (GameObject)Instantiate(Resources.Load(resoure_name), new Vector3(0, 0, -1f), parent.transform.localRotation);

		Vector3 pos = obj.transform.localPosition;
		Quaternion quat = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;

		obj.transform.parent = parent.transform;
		//章プレートの下に70ずつ並べる
		obj.transform.localPosition = pos + new Vector3(20, -70 - 70 * offset, 0);
		obj.transform.localRotation = quat;
		obj.transform.localScale = scale;

		QuestSelectSection script = obj.GetComponent<QuestSelectSection>();
		script.listner = listner;
		// Init is not called here, so the public overloads must call it. Without it coll stays
		// null and Open would throw.
		return script;
	}

	//メイン
	static public QuestSelectSection CreateObject(GameObject parent, QuestSelectChapter.EventListner listner, int offset, QuestMainMasterData.SectionData questData)
	{
		QuestSelectSection script = CreateObject(parent, listner, offset);
		QuestPlayData.QuestMainSectionSaveData save = QuestPlayData.Get.GetMainSection(questData.id);
		// The main story shows "<section>節 <title>" and uses newFlg as the New flag.
		script.Init(questData.section + "節 " + questData.title, questData.chapterId, questData.id, save.newFlg, save.clearFlg);
		return script;
	}
	//通常ストーリー
	static public QuestSelectSection CreateObject(GameObject parent, QuestSelectChapter.EventListner listner, int offset, QuestSubMasterData.SectionData questData)
	{
		QuestSelectSection script = CreateObject(parent, listner, offset);
		QuestPlayData.QuestSubSectionSaveData save = QuestPlayData.Get.GetSubSection(questData.id);
		// The sub story uses takeViewNewFlg as the New flag.
		script.Init("No." + questData.section + " " + questData.title, questData.chapterId, questData.id, save.takeViewNewFlg, save.clearFlg);
		return script;
	}

	void OnButtonEventSectionSelect(GameObject _go)
	{
		if (listner != null)
		{
			// Both ids come from Init, so a plate that was never initialised reports 0 and 0.
			listner.eventStagePlate(chapterId, sectionId);
		}
	}
}

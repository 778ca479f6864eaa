/*
 * Shows one friend row that slides in from the right with four labels and a character icon, and
 * forwards taps by its ID to whichever list or search window was set. CreateObject instantiates
 * the prefab and calls Init; the caller then fills it with setMessageData and calls open, with an
 * optional delay for staggering rows. Update polls a WaitTimeObject to move OPEN to WAIT and CLOSE
 * to NONE. SetState always runs the old state's finish step before the new state's start step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンドリストの１行。ユーザー名、ランク、アクティブユニットを表示し、タッチを番号で窓へ返す
/// </summary>
public class FriendIcon : MonoBehaviour {

	private enum State {
		NONE,
		OPEN,
		WAIT,
		CLOSE
	}

	enum TextIndex {
		NAME,
		RANK,
		UNIT,
		TIME
	}

	/// <summary>
	/// Local x distance the row starts from when opening and ends at when closing.
	/// </summary>
	const float MOVE_POS_X = 700f;

	State state;
	WaitTimeObject waitTime;
	Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	SpriteRenderer charaSp;

	int id;
	float delay;
	Vector3 basePos;

	FriendListWindow friendListWindow;
	FriendSearchWindow friendSearchWindow;

	void Init(int _id)
	{
		id = _id;
		// Captured before CreateText, which places the labels relative to this position.
		basePos = transform.localPosition;

		charaSp = transform.FindChild("CharaSp").gameObject.GetComponent<SpriteRenderer>();
		MyEventListener.Get(gameObject).onUp = OnEventSelect;
		MyEventListener.Get(charaSp.gameObject).onUp = OnEventSelectChara;

		CreateText();
		// The labels stay hidden until the slide-in finishes.
		SetTextActive(false);
		state = State.NONE;
	}

	void Update()
	{
		if(state == State.OPEN) {
			if(waitTime.checkWaitTime()) {
				SetState(State.WAIT);
			}
		}
		else if(state == State.CLOSE) {
			if(waitTime.checkWaitTime()) {
				SetState(State.NONE);
			}
		}
	}

	void SetState(State nextState)
	{
		// Finishing OPEN shows the labels, and finishing CLOSE destroys the row.
		FinishState();
		state = nextState;
		StartState();
	}

	void FinishState()
	{
		if(state == State.OPEN) {
			SetTextActive(true);
		}
		else if(state == State.CLOSE) {
			Destroy(gameObject);
		}
	}

	void StartState()
	{
		if(state == State.OPEN) {
			// 右から入る
			Vector3 pos = basePos;
			pos.x += MOVE_POS_X;
			transform.localPosition = pos;
			MyTween.Add(gameObject, 0.3f, delay, MyTween.Loop.ONCE).Move(basePos);
			// The wait covers the delay plus the 0.3-second tween; a delay of 0.1 gives 0.4
			// seconds before WAIT.
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
		else if(state == State.CLOSE) {
			// The labels are children of the shared UI panel, not of this row, so they are
			// destroyed here rather than with the row.
			foreach(var text in dicText) {
				Destroy(text.Value.gameObject);
			}
			dicText.Clear();
			Vector3 pos = basePos;
			pos.x += MOVE_POS_X;
			MyTween.Add(gameObject, 0.3f, delay, MyTween.Loop.ONCE).Move(pos);
			waitTime = WaitTimeObject.startTime(0.3f + delay);
		}
	}

	void CreateText()
	{
		NGUILabel label;
		// Name and unit anchor top-left, 130 left of the row's base; rank and time anchor
		// top-right, 220 to the right. The upper pair sits 24 above the base and the lower pair 12
		// below.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, basePos.x - 130f, basePos.y + 24f, (int)NGUILabel.PosBase.TOP_LEFT);
		label.setFontSize(26);
		label.setFontColor(NGUILabel.COLOR_WHITE);
		label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.NAME, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, basePos.x + 220f, basePos.y + 24f, (int)NGUILabel.PosBase.TOP_RIGHT);
		label.setFontSize(20);
		label.setFontColor(NGUILabel.COLOR_WHITE);
		label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.RANK, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, basePos.x - 130f, basePos.y - 12f, (int)NGUILabel.PosBase.TOP_LEFT);
		label.setFontSize(20);
		label.setFontColor(NGUILabel.COLOR_WHITE);
		label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.UNIT, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, basePos.x + 220f, basePos.y - 12f, (int)NGUILabel.PosBase.TOP_RIGHT);
		label.setFontSize(18);
		label.setFontColor(NGUILabel.COLOR_WHITE);
		label.setEffectOutline(Color.black);
		dicText.Add(TextIndex.TIME, label);
	}

	void SetTextActive(bool active)
	{
		foreach(var text in dicText) {
			text.Value.gameObject.SetActive(active);
		}
	}

	public void setMessageData(UserFriendData.Data _data)
	{
		// Needs the labels made in Init and must come before close, which empties the label
		// dictionary.
		dicText[TextIndex.NAME].setText(_data.usreName);
		dicText[TextIndex.RANK].setText("Rank." + _data.userLevel);
		dicText[TextIndex.UNIT].setText(_data.unitData.name + " Lv." + _data.unitLevel);
		dicText[TextIndex.TIME].setText(_data.updateTime);
		charaSp.sprite = UnitMasterData.GetCharaIconSprite(_data.unitData.charaId);
	}

	public void setFriendListWindow(FriendListWindow _window)
	{
		friendListWindow = _window;
	}

	public void setFriendSearchWindow(FriendSearchWindow _window)
	{
		friendSearchWindow = _window;
	}

	public void open()
	{
		open(0f);
	}

	public void open(float _waitTime)
	{
		delay = _waitTime;
		SetState(State.OPEN);
	}

	public void close()
	{
		close(0f);
	}

	public void close(float _waitTime)
	{
		delay = _waitTime;
		SetState(State.CLOSE);
	}

	void OnEventSelect(GameObject _go)
	{
		// Taps while sliding in or out are ignored.
		if(state != State.WAIT) {
			return;
		}
		// If both windows were set, both are notified.
		if(friendListWindow != null) {
			friendListWindow.onFriendIconTouch(id);
		}
		if(friendSearchWindow != null) {
			friendSearchWindow.onFriendIconTouch(id);
		}
	}

	void OnEventSelectChara(GameObject _go)
	{
		if(state != State.WAIT) {
			return;
		}
		if(friendListWindow != null) {
			friendListWindow.onCharaIconTouch(id);
		}
		if(friendSearchWindow != null) {
			friendSearchWindow.onCharaIconTouch(id);
		}
	}

	public static FriendIcon CreateObject(GameObject _parent, float _x, float _y, int _id, int _tagId)
	{
		// Parenting keeps the prefab's own local rotation and scale, and the local position is
		// reassigned, so the row lands at (_x, _y, -1) in the parent's space.
		GameObject go = (GameObject)Instantiate(Resources.Load("Prefabs/SceneBar/FriendIcon"), new Vector3(_x, _y, -1), _parent.transform.localRotation);
		Quaternion rota = go.transform.localRotation;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = new Vector3(_x, _y, -1);
		go.transform.localRotation = rota;
		go.transform.localScale = scale;

		FriendIcon s = go.GetComponent<FriendIcon>();
		s.Init(_id);
		return s;
	}
}

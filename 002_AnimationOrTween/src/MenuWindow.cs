/*
 * Tracks the open and close timing of a popup that closes when its own object is released. open()
 * registers the listener and goes OPEN for 0.3 s, then WAIT; a release in WAIT goes CLOSE for 0.3
 * s, then NON, which hides the object and makes checkFinish true. Update advances only the two
 * timed states.
 */
using UnityEngine;

//--------------------------------------------
// メニューボタンで開くポップアップ
// タップで閉じる
//--------------------------------------------
public class MenuWindow : MonoBehaviour {

	private const int STATE_NON = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_CLOSE = 3;
	private int state;

	private WaitTimeObject waitTime;

	private bool initFlag;

	//--------------------------------------------
	// 初期化
	//--------------------------------------------
	private void Init()
	{
		// Init runs on every open(); the flag makes the setup happen once.
		if(initFlag) return;

		//ボタンコールバック用
		MyEventListener.Get(gameObject).onUp = onCloseButton;

		initFlag = true;
	}

	//--------------------------------------------
	// 更新
	//--------------------------------------------
	void Update ()
	{
		switch(state)
		{
		case STATE_OPEN:
			if(waitTime.checkWaitTime())
			{
				setState(STATE_WAIT);
			}
			break;
		case STATE_CLOSE:
			if(waitTime.checkWaitTime())
			{
				setState(STATE_NON);
			}
			break;
		}
	}

	//--------------------------------------------
	// ステート設定
	//--------------------------------------------
	private void setState(int _state)
	{
		state = _state;

		if(state == STATE_NON)
		{
			// Hidden, not destroyed, so open() can show it again.
			gameObject.SetActive(false);
		}
		else if(state == STATE_OPEN)
		{
			gameObject.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == STATE_CLOSE)
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
	}

	//--------------------------------------------
	// 処理終わったかチェック
	//--------------------------------------------
	public bool checkFinish()
	{
		return state == STATE_NON;
	}

	//--------------------------------------------
	// 開く
	//--------------------------------------------
	public void open()
	{
		Init();
		setState(STATE_OPEN);
	}

	//--------------------------------------------
	// 閉じるボタンイベント
	//--------------------------------------------
	private void onCloseButton(GameObject _go)
	{
		// Releases while opening or closing are ignored.
		if(state == STATE_WAIT)
		{
			setState(STATE_CLOSE);
		}
	}
}

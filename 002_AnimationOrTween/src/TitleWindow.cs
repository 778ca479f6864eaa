/*
 * A pop-up title window that shows its start, wait and end child objects according to an integer
 * state. open plays a 0.3 s opening, then shows the wait view with a title label created on the UI
 * panel. close plays a 0.3 s ending, removes the label and returns to STATE_NON, which checkFinish
 * reports. layerUp and layerDown move all of its sprites together in sorting order.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------
// メニュー用汎用ウィンドウ
// ポップで表示される
//--------------------------------------------
public class TitleWindow : MonoBehaviour {
	
	private const int STATE_NON = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_CLOSE = 3;
	private int state;
	
	private GameObject startObject;
	private GameObject waitObject;
	private GameObject endObject;
	private NGUILabel textTitle;
	private int fontSize = 32;
	private string text;
	
	private WaitTimeObject waitTime;
	private List<SpriteRenderer> spriteRendererList;

	/// <summary>
	/// Makes Init run only once, even though both Start and open call it.
	/// </summary>
	private bool initFlag;

	// Use this for initialization
	void Start () 
	{
		Init();
	}

	//--------------------------------------------
	// 初期化
	//--------------------------------------------
	public void Init()
	{
		if(initFlag) return;

		startObject = transform.FindChild("start").gameObject;
		waitObject = transform.FindChild("wait").gameObject;
		endObject = transform.FindChild("end").gameObject;

		spriteRendererList = new List<SpriteRenderer>();
		// Sets the layer only. Unlike the menu window, Init does not call layerUp, so sprites keep
		// their prefab order until a caller asks for it.
		setLayer(transform);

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
		// There is no exit step for the state being left. Each branch sets the visibility of
		// start, wait and end itself.
		state = _state;
		
		if(state == STATE_NON)
		{
			startObject.SetActive(false);
			waitObject.SetActive(false);
			endObject.SetActive(false);
		}
		else if(state == STATE_OPEN)
		{
			startObject.SetActive(true);
			waitObject.SetActive(false);
			endObject.SetActive(false);
			
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == STATE_WAIT)
		{
			startObject.SetActive(false);
			waitObject.SetActive(true);
			endObject.SetActive(false);
			
			if(textTitle == null)
			{
				// Created once, under the global UI panel, at x 0 and 10 above the window's local
				// y. Later visits to WAIT reuse it with the latest text and size.
				textTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, text, 0, transform.localPosition.y + 10);
				textTitle.setFontColor(1);
				textTitle.setEffectOutline(Color.black);
			}
			else
			{
				textTitle.setText(text);
			}
			textTitle.setFontSize(fontSize);
		}
		else if(state == STATE_CLOSE)
		{
			startObject.SetActive(false);
			waitObject.SetActive(false);
			endObject.SetActive(true);
			
			waitTime = WaitTimeObject.startTime(0.3f);
			
			if(textTitle != null)
			{
				// Destroying the label makes the next open replay the 0.3 s opening, because open
				// checks textTitle.
				Destroy(textTitle.gameObject);
				textTitle = null;
			}
		}
	}
	
	//--------------------------------------------
	// レイヤーを注視位置に指定する
	//--------------------------------------------
	private void setLayer(Transform _t)
	{
		// Recurses depth-first over descendants only, so a SpriteRenderer on the root itself is
		// never collected.
		for(int i=0; i<_t.childCount; i++)
		{
			Transform t = _t.GetChild(i);
			setLayer(t);
			
			SpriteRenderer spriteRenderer = ((SpriteRenderer)t.GetComponent("SpriteRenderer"));
			
			if(spriteRenderer != null)
			{
				spriteRendererList.Add(spriteRenderer);
				spriteRenderer.sortingLayerName = "MAP_INFO";
			}
		}
	}
	
	//--------------------------------------------
	// レイヤーを上げる
	//--------------------------------------------
	public void layerUp()
	{
		for(int i=0; i<spriteRendererList.Count; i++)
		{
			SpriteRenderer spriteRenderer = spriteRendererList[i];
			spriteRenderer.sortingOrder += 100;
		}
	}
	
	//--------------------------------------------
	// レイヤーを下げる
	//--------------------------------------------
	public void layerDown()
	{
		for(int i=0; i<spriteRendererList.Count; i++)
		{
			SpriteRenderer spriteRenderer = spriteRendererList[i];
			// Undoes one layerUp, so calls should be balanced: an order of 5 becomes 105 after
			// layerUp and 5 again after layerDown.
			spriteRenderer.sortingOrder -= 100;
		}
	}
	
	
	//--------------------------------------------
	// ウィンドウタイトルのテキストを設定
	//--------------------------------------------
	public void setTextTitle(string _text)
	{
		// Stored so that a label created later in STATE_WAIT uses it. An existing label is updated
		// at once.
		text = _text;
		
		if(textTitle != null)
		{
			textTitle.setText(_text);
		}
	}
	
	//--------------------------------------------
	// ウィンドウタイトルの文字サイズを設定
	//--------------------------------------------
	public void setFontSize(int _size)
	{
		fontSize = _size;
		
		if(textTitle != null)
		{
			textTitle.setFontSize(_size);
		}
	}

	//--------------------------------------------
	// 処理終わったかチェック
	//--------------------------------------------
	public bool checkFinish()
	{
		// Also true before the first open, since state starts at 0.
		if(state==STATE_NON)
		{
			return(true);
		}
		return(false);
	}
	
	//--------------------------------------------
	// アクティブ状態を設定
	//--------------------------------------------
	public void setActive(bool _active)
	{
		// The label lives under the UI panel, not under this object, so it has to be toggled
		// separately to hide along with the window.
		if(textTitle != null)
		{
			textTitle.gameObject.SetActive(_active);
		}

		gameObject.SetActive(_active);
	}
	
	//--------------------------------------------
	// 開く
	//--------------------------------------------
	public void open()
	{
		Init();

		// An existing label means the window has not closed since its last WAIT, so it goes
		// straight to the wait view.
		if(textTitle == null)
		{
			setState(STATE_OPEN);
		}
		else
		{
			setState(STATE_WAIT);
		}
	}
	
	//--------------------------------------------
	// 閉じる
	//--------------------------------------------
	public void close()
	{
		// Ignored in STATE_NON and STATE_CLOSE, so a second close neither restarts the 0.3 s timer
		// nor touches the label again.
		if(state == STATE_OPEN || state == STATE_WAIT)
		{
			setState(STATE_CLOSE);
		}
	}
}

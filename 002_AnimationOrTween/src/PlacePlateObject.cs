/*
 * Shows a place name over a fading window. open fades the window in, and after 0.2 seconds Update
 * enters STATE_WAIT, which creates the text label at the plate's position. close hides the label
 * and fades the window out. After another 0.2 seconds, STATE_NON destroys the label and
 * deactivates the plate.
 */
using UnityEngine;

//! @brief 場所名の表示用プレート
public class PlacePlateObject : MonoBehaviour
{
	const int STATE_NON		=	0;
	const int STATE_OPEN	=	1;
	const int STATE_WAIT	=	2;
	const int STATE_CLOSE	=	3;
	int state;

	GameObject 		windowObject;
	NGUILabel		textPlace;
	string			placeNameText;
	
	//! 待っている時間を扱うオブジェクト
	private WaitTimeObject	waitTime;

	//! @brief Start
	//============================
	void Start()
	{

	}
	
	//! @brief 更新処理
	//============================
	void Update()
	{
		if(state == STATE_OPEN)	
		{	
			if(waitTime.checkWaitTime())
			{
				setState(STATE_WAIT);	
			}
		}
		else if(state == STATE_CLOSE)	
		{
			if(waitTime.checkWaitTime())
			{
				setState(STATE_NON);	
			}
		}
	}
	
	//! @brief 状態変更
	//============================
	void setState(
		int _state		//!<	状態
	){
		state = _state;
		
		if(state == STATE_NON)	
		{
			if(textPlace != null)
			{
				Destroy((GameObject)textPlace.gameObject);
			}
			gameObject.SetActive(false);
		}
		else if(state == STATE_OPEN)	
		{
			if(windowObject == null)
			{
				windowObject 	= transform.FindChild("window").gameObject;
			}

			MyTween.Add(windowObject,0.2f,0,MyTween.Loop.ONCE).FadeIn();
			
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if(state == STATE_WAIT)	
		{	
			// The label is created only once the fade-in has run its 0.2 seconds, 10 above the
			// plate's position.
			textPlace = NGUILabel.CreateObject(GlobalData.Get().uiPanelBattleLayer, placeNameText, transform.localPosition.x, transform.localPosition.y+10, 2);
		
			textPlace.setFontColor(1);
			textPlace.setEffectOutline(Color.black);			
			textPlace.setFontSize(22);			
		}
		else if(state == STATE_CLOSE)	
		{
			((GameObject)textPlace.gameObject).SetActive(false);

			waitTime = WaitTimeObject.startTime(0.2f);
			
			if(windowObject != null){
				MyTween.Add(windowObject,0.2f,0,MyTween.Loop.ONCE).FadeOut();
			}
		}
	}	
	
	//! @brief オープン
	//============================
	public void open(
		string _name		//!<	表記する場所の名前
	){
		gameObject.SetActive(true);		
		
		placeNameText = _name;
		
		// While the name is already showing, open only swaps the label text instead of replaying
		// the fade.
		if(state != STATE_WAIT)
		{
			setState(STATE_OPEN);
		}
		else
		{
			if(textPlace != null)
			{
				textPlace.setText(placeNameText);
			}
		}
	}
	
	//! @brief クローズ
	//============================
	public void close()
	{
		// close acts only in STATE_WAIT, where the label exists for STATE_CLOSE to hide; during
		// the fade-in or fade-out it is ignored.
		if(state == STATE_WAIT)
		{
			setState(STATE_CLOSE);
		}
	}	
	
	//! @brief ウィンドウオブジェクトのセット
	//============================
	public void setWindowObject(
		GameObject	_windowObject			//!<	ウィンドウオブジェクトの参照
	){
		this.windowObject 	= _windowObject;
	}	
}

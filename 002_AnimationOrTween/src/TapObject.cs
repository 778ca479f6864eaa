/*
 * Animates a tap hint. open activates it and finds its children on first use. It then grows the
 * background, with a half turn, and the label from zero over 0.3 seconds, after which Update moves
 * to STATE_WAIT. close shrinks both back to zero, and 0.3 seconds later Update sets STATE_NON,
 * which deactivates the object.
 */
using UnityEngine;

//! @brief タップ説明
public class TapObject : MonoBehaviour
{
	const int STATE_NON		=	0;
	const int STATE_START	=	1;
	const int STATE_WAIT	=	2;
	const int STATE_END		=	3;
	int state;
	
	GameObject bgObject;
	GameObject waitEffectObject;
	GameObject labelObject;
		
	//! 待っている時間を扱うオブジェクト
	private WaitTimeObject	waitTime;
	
	/// <summary>
	/// Holds only the most recently added tween, the label's scale tween, so Stop in STATE_END
	/// affects that one.
	/// </summary>
	MyTween myTween;

	//! @brief Start
	//============================
	void Start()
	{

	}
	
	//! @brief 更新処理
	//============================
	void Update()
	{
		if(state == STATE_START)
		{		
			//待ちが終了したら状態をSTATE_WAITへ
			if(waitTime.checkWaitTime())
			{				
				setState(STATE_WAIT);
			}
		}
		else if(state == STATE_END)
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
			gameObject.SetActive(false);
		}
		else if(state == STATE_START)	
		{		
			gameObject.SetActive(true);
			
			if(bgObject == null)
			{
				bgObject 			= transform.FindChild("bgObject").gameObject;			
			}
			
			if(waitEffectObject == null)
			{
				waitEffectObject 	= transform.FindChild("waitEffect").gameObject;
			}
			
			if(labelObject == null)
			{
				labelObject 	= transform.FindChild("label").gameObject;
			}
			
			waitEffectObject.SetActive(true);
			Util.set_scale(bgObject,0,0);
						
			myTween = MyTween.Add(bgObject,0.3f,0,MyTween.Loop.ONCE).Scale(Vector3.one);
			myTween.Rotate(180);
			
			Util.set_scale(labelObject,0,0);
			
			// The label grows only to 0.6 scale while the background reaches full size.
			myTween = MyTween.Add(labelObject,0.3f,0,MyTween.Loop.ONCE).Scale(new Vector3(0.6f,0.6f,1));			
						
			waitTime = WaitTimeObject.startTime(0.3f);			
		}					
		else if(state == STATE_WAIT)	
		{	
		}
		else if(state == STATE_END)	
		{		
			if(myTween != null)
			{
				myTween.Stop();
			}
						
			// Children are looked up only in STATE_START, so if close comes first they are null
			// and these steps are skipped.
			if(bgObject != null)
			{
				myTween = MyTween.Add(bgObject,0.3f,0,MyTween.Loop.ONCE).Scale(Vector3.zero);
				myTween.Rotate(180);
			}
			
			if(waitEffectObject != null)
			{
				waitEffectObject.SetActive(false);
			}
			
			if(labelObject != null)
			{
				myTween = MyTween.Add(labelObject,0.3f,0,MyTween.Loop.ONCE).Scale(Vector3.zero);
			}
						
			waitTime = WaitTimeObject.startTime(0.3f);						
		}
	}
	//! @brief オープン
	//============================
	public void open()
	{
		setState(STATE_START);
	}
		
	//! @brief クローズ
	//============================
	public void close()
	{
		setState(STATE_END);
	}
}

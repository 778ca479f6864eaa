/*
 * Drives a dialogue message window through an integer state machine. open shows the start frame,
 * and after 0.4 seconds Update moves to STATE_MESSAGE_END. setMessage then reveals the text one
 * character per wait until STATE_WAIT. A tap in OnClick either completes the text or moves to
 * STATE_MESSAGE_END, which callers poll with checkEnd. close swaps to the end frame, destroys the
 * text label and hides the object 0.4 seconds later. setState is where frame objects are toggled
 * and waitTime restarted, and Update advances only states with a pending wait. open must run
 * before setMessage, because the collider is only looked up in Init, which open calls.
 */
using UnityEngine;

//! @brief ADVのメッセージウィンドウ
public class AdvMessageWindow : MonoBehaviour
{
	//状態定数
	public const int STATE_NON			=	0;
	public const int STATE_OPEN			=	1;
	public const int STATE_MESSAGE_SCROLL	=	2;
	public const int STATE_WAIT			=	3;
	public const int STATE_MESSAGE_END	=	4;
	public const int STATE_HISTORY		=	5;
	public const int STATE_CLOSE		=	6;
	
	//メッセージスクロール定数
	private const float WAIT_TIME_MESSAGE_START		=	0.1f;
	private const float WAIT_TIME_MESSAGE_SCROLL	=	0.02f;
	private const float WAIT_TIME_MESSAGE_NEW_LINE	=	0.25f;
	private float mWait_time_message_start			=	WAIT_TIME_MESSAGE_START;
	private float mWait_time_message_scroll			=	WAIT_TIME_MESSAGE_SCROLL;	
	private float mWait_time_message_new_line		=	0.5f;
		
	private int state;//現在の状態
	
	//メッセージウィンドウの座標等
	private NGUILabel guiTextMessage;
	private BoxCollider2D boxCollider2D;
	private float baseX					=	0f;
	/// <summary>
	/// Vertical position the window is moved to in open; the collider centre and the label position
	/// are both derived from it.
	/// </summary>
	private float baseY					=	-266.66666f;	
	private float baseScale				=	0f;
	/// <summary>
	/// When false, the collider is off while text scrolls, the hand marker is hidden then and shown
	/// on STATE_WAIT; tapObject must be assigned in that case.
	/// </summary>
	private bool mTapEndFlag			=	true;
		
	//メッセージ関連
	private string message;
	/// <summary>
	/// Number of characters currently shown; Update runs it one past message.Length to detect that
	/// the whole text is out.
	/// </summary>
	private int   messageIndex;
	private int   posFlag;
	
	//初期化用のフラグ
	private bool initFlag;

	//ウェイト用
	private WaitTimeObject waitTime;
	
	//オブジェクト
	private GameObject startObject;
	private GameObject endObject;
	private GameObject waitObject1;
	private GameObject waitObject2;
	private GameObject dicisionObject;
	public TapObject tapObject;
				
	//ネームプレート関連
	NamePlateObject namePlateObject;

	//! @brief Start
	//============================
	void Start()
	{

	}
	
	//! @brief 初期化
	//============================
	void  Init()
	{
		//初回初期化フラグ
		if(initFlag == false)
		{
			//オブジェクト取得
			startObject				=	transform.FindChild("start").gameObject;
			endObject				=	transform.FindChild("end").gameObject;
			waitObject1				=	transform.FindChild("wait0").gameObject;
			waitObject2				=	transform.FindChild("wait1").gameObject;
			dicisionObject			=	transform.FindChild("dicision").gameObject;
			
			//座標と大きさ			
			baseScale				=	transform.localScale.x;
			boxCollider2D			=	(BoxCollider2D)GetComponent("BoxCollider2D");
			// Dividing by the scale cancels it, so the collider covers the whole screen in local
			// units and a tap anywhere reaches OnClick: a 960-wide screen at scale 2 gives a local
			// width of 480.
			boxCollider2D.size		=	new Vector2(GlobalData.Get().screenWidth / transform.localScale.x,GlobalData.Get().screenHeight / transform.localScale.y);
			// The window itself is moved to baseY, so offsetting the centre by -baseY/scale puts
			// the collider back on the parent's origin; at scale 1 the centre is 266.67 above the
			// window.
			boxCollider2D.center	=	new Vector2(0,-baseY / transform.localScale.y);				
			
			
			//クリック時のリスナー					
			MyEventListener.Get(gameObject).onClick = OnClick;

			//はじめに非表示状態にしておき
			setState(STATE_NON);
			
			//初回初期化フラグ
			initFlag = true;
		}		
	}	
	
	//! @brief 更新処理
	//============================
	void Update()
	{	
		// The opening wait set in setState(STATE_OPEN) ends here, and checkEnd then reports true
		// so the caller can send the first message.
		if(state == STATE_OPEN)
		{		
			//待ちが終了したら状態をSTATE_MESSAGE_ENDへ
			if(waitTime.checkWaitTime())
			{
				//タップ通知
				if(tapObject != null)
				{
					tapObject.open();
				}	

				setState(STATE_MESSAGE_END);
			}
		}
		else if(state == STATE_MESSAGE_SCROLL)
		{		
			//時間をチェック
			if(waitTime.checkWaitTime())
			{
				//表示する文字数を1加算
				messageIndex++;
									
				//全て表示し終えたら状態をSTATE_WAIT
				if(message.Length < messageIndex)
				{
					setState(STATE_WAIT);
				}
				else if(message.Length <= messageIndex)
				{
					//最後	
					guiTextMessage.setText(message.Substring(0, messageIndex ));	
					
					waitTime.setTime(mWait_time_message_scroll / GlobalData.Get().gameSpeed);	
				}
				else
				{	
					//文字表示
					guiTextMessage.setText(message.Substring(0, messageIndex ));
					
					//改行コードの場合は長い時間待ちを入れる
					if(message.Substring(messageIndex,1).CompareTo("\n") == 0)
					{
						// Waits shrink as gameSpeed grows: a 0.25 wait at speed 2 becomes 0.125.
						waitTime.setTime(mWait_time_message_new_line / GlobalData.Get().gameSpeed);	
					}
					else
					{
						waitTime.setTime( mWait_time_message_scroll / GlobalData.Get().gameSpeed);	
					}					
				}
			}
		}
		else if(state == STATE_CLOSE)
		{
								
			//待ちが終了したら終了
			if(waitTime.checkWaitTime())
			{				
				//状態をSTATE_MESSAGE_ENDへ
				setState(STATE_MESSAGE_END);

				//オフに
				setActive(false);
			}
		}
	}

	//! @brief 状態変更
	//============================
	public void setState(
		int _state		//!<	状態
	){
		// Stored before the branch so Update and OnClick see the new state at once; each branch
		// sets the frame objects and, where the state times out, starts a fresh waitTime.
		state = _state;
		
		if(state == STATE_NON)	
		{
		}
		else if(state == STATE_OPEN)
		{							
			//開始フレームON
			startObject.SetActive(true);
			
			//終了フレームOFF
			endObject.SetActive(false);
			
			//継続矢印OFF
			waitObject1.SetActive(false);
			waitObject2.SetActive(false);
						
			//開始フレームが出るまで時間を作る
			waitTime = WaitTimeObject.startTime(0.4f);
		}					
		else if(state == STATE_MESSAGE_SCROLL)	
		{	
			//開始フレームOFF
			startObject.SetActive(false);
			
			//終了フレームOFF
			endObject.SetActive(false);
				
			//継続矢印へ
			waitObject1.SetActive(true);
			waitObject2.SetActive(false);
							
			//テキストスクロール開始
			if(mTapEndFlag == false)
			{
				//手マーク非表示
				tapObject.close();
			}

			((GameObject)guiTextMessage.gameObject).SetActive(true);								

			// Delay before the first character, scaled by gameSpeed like the scroll waits.
			waitTime = WaitTimeObject.startTime(mWait_time_message_start / GlobalData.Get().gameSpeed);
		}
		else if(state == STATE_WAIT)	
		{	
			//タップボタンの当たり判定を有効に
            boxCollider2D.collider2D.enabled = true;
			
			//継続矢印へ
			waitObject1.SetActive(false);
			// The collider was switched back on just above, so a tap is accepted here even when
			// setMessage had disabled it.
			waitObject2.SetActive(true);
			
			// The decision object is switched off first when active, so that SetActive(true)
			// really re-activates it instead of doing nothing.
			if(mTapEndFlag == false)
			{
				//手マーク表示
				tapObject.open();
					
				if(dicisionObject.activeSelf == true)
				{
					dicisionObject.SetActive(false);	
				}
				
				dicisionObject.SetActive(true);
			}
		}
		else if(state == STATE_CLOSE)
		{	
			//手マーク非表示
			if(tapObject != null)
			{
				tapObject.close();
			}
			
			//メッセージテキストを非表示に
			if(guiTextMessage != null)
			{
				// The label is destroyed, not hidden; the next open builds a new one because
				// guiTextMessage is then null.
				Destroy((GameObject)guiTextMessage.gameObject);
				guiTextMessage = null;
			}
			//開始フレームOFF
			if(startObject != null)
			{
				startObject.SetActive(false);
			}
			//終了フレームON
			if(endObject != null)
			{
				endObject.SetActive(true);
			}
			//継続矢印OFF
			if(waitObject1 != null)
			{
				waitObject1.SetActive(false);
			}
			if(waitObject2 != null)
			{
				waitObject2.SetActive(false);
			}
			//メッセージウィンドウを閉じるまで待ち時間を作る
			waitTime = WaitTimeObject.startTime(0.4f);
						
			//決定SEオフ
			if(dicisionObject != null)
			{
				if(dicisionObject.activeSelf == true)
				{
					dicisionObject.SetActive(false);	
				}
			}
		}
	}

	//! @brief アクティブ状態変更
	//============================
	public void setActive(
		bool _active	//!<	Active状態
	){
		// Activation is left to open; only false does any work here.
		if(_active == true)
		{
		}
		else
		{
			//全フレームを非表示に
		
			//開始フレーム非表示
			if(startObject != null)
			{
				startObject.gameObject.SetActive(false);	
			}
			//終了フレームOFF
			if(endObject != null)
			{
				endObject.gameObject.SetActive(false);
			}
			//継続矢印OFF
			if(waitObject1 != null)
			{
				waitObject1.gameObject.SetActive(false);
			}
			if(waitObject2 != null)
			{
				waitObject2.gameObject.SetActive(false);
			}
			
			gameObject.SetActive(false);
		}
	}
	
	//! @brief クリックイベント
	//============================
	void OnClick(
		GameObject _go		//!<	クリックされたGameObject
	){
	
		//テキスト表示中のクリック
		if(state == STATE_MESSAGE_SCROLL)
		{
		
			if(dicisionObject.activeSelf == true)
			{
				dicisionObject.SetActive(false);	
			}
			
			dicisionObject.SetActive(true);
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_TAP, 0, 0, 1, 0, 0);	
			}
										
			//全てのテキストを表示
			guiTextMessage.setText(message);
			
			setState(STATE_WAIT);
		}	
		else if(state == STATE_WAIT)
		{
		
			if(dicisionObject.activeSelf == true)
			{
				dicisionObject.SetActive(false);	
			}
			
			dicisionObject.SetActive(true);
			
			if(GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_TAP, 0, 0, 1, 0, 0);	
			}
						
			// A tap in STATE_WAIT finishes the message; taps in any other state are ignored.
			setState(STATE_MESSAGE_END);			
		}
	}
	
	//! @brief ウィンドウオープン
	//============================
	public void open(
		int _posFLag			//!<	表示位置
	){
		//アクティブ状態に
		gameObject.SetActive(true);
		
		//表示位置
		posFlag = _posFLag;

		//NGUIの生成
		if(guiTextMessage == null)
		{
			// Created only when absent, which is the first open and every open after close
			// destroyed it; it stays hidden until scrolling starts.
			guiTextMessage = NGUILabel.CreateObject(GlobalData.Get().uiPanelBattleLayer,string.Empty,0,0);
			
			guiTextMessage.setWidth(580); 
			guiTextMessage.setFontSize(24);
			guiTextMessage.setSpacing(6);		
			// The left edge sits half the 580 width to the left of the window centre, 40 above
			// baseY.
			guiTextMessage.setXY(baseX - 290, baseY + 40);
			guiTextMessage.setFontColor(1);
		}
		((GameObject)guiTextMessage.gameObject).SetActive(false);
		
		// Init does work only on its first call; it finds the child frames that
		// setState(STATE_OPEN) toggles next.
		Init();
		
		//座標移動
		Util.set_xy(gameObject, baseX, baseY);

		//オープン開始
		setState(STATE_OPEN);
	}
	
	//! @brief クローズ開始
	//============================
	public void close()
	{
		setState(STATE_CLOSE);
	}	
	
	//! @brief セリフセット
	//============================
	public void setMessage(
		string _mes,															//!<	セットするメッセージ
		float start 		= WAIT_TIME_MESSAGE_START,							//!<	セリフ開始時のウェイト
		float scroll 		= WAIT_TIME_MESSAGE_SCROLL,							//!<	セリフスクロールのウェイト
		float new_line 		= WAIT_TIME_MESSAGE_NEW_LINE,						//!<	改行のウェイト
		bool _tapEndFlag	=	true											//!<	タップ待ち表示フラグ
	){	
		//表示するメッセージの変更	
		message = _mes;
		
		//文字数リセット
		messageIndex = 0;	

		mWait_time_message_start 	= start;		
		mWait_time_message_scroll	= scroll;	
		mWait_time_message_new_line = new_line;	
				
		// Negative waits fall back to the defaults, so setMessage("x", -1) uses a start wait of
		// 0.1.
		if(mWait_time_message_start < 0)
		{
			mWait_time_message_start = WAIT_TIME_MESSAGE_START;
		}
		if(mWait_time_message_scroll < 0)
		{
			mWait_time_message_scroll = WAIT_TIME_MESSAGE_SCROLL;
		}
		if(mWait_time_message_new_line < 0)
		{
			mWait_time_message_new_line = WAIT_TIME_MESSAGE_NEW_LINE;
		}
		
		mTapEndFlag = _tapEndFlag;
		boxCollider2D.collider2D.enabled = mTapEndFlag;			
		
		//メッセージスクロール状態へ
		setState(STATE_MESSAGE_SCROLL);				
	}	
	
	//! @brief スクロールせずにセリフをセットする
	//============================
	public void setMessageNotScroll(string _mes)
	{
		// Shows the whole text and goes straight to STATE_WAIT without scrolling; message and
		// messageIndex keep their old values.
		guiTextMessage.setText(_mes);
		
		((GameObject)guiTextMessage.gameObject).SetActive(true);

		setState(STATE_WAIT);
	}
	
	//! @brief ヒストリー表示
	//============================
	public void setMessageHistory(string _mes)
	{
		//表示するメッセージの変更	        
		guiTextMessage.setText(_mes);

		//ヒストリー表示状態へ
		setState(STATE_HISTORY);
	}	
	
	//! @brief セリフクリア
	//============================
	public void clearMessage()
	{
		message = string.Empty;

		if(guiTextMessage != null)
		{
			guiTextMessage.setText(string.Empty);
		}
	}	
	
	//! @brief ネームプレートセット
	//============================
	public void setNamePlate(
		NamePlateObject _obj		//!<	NamePlateObject
	){
		namePlateObject = _obj;	
	}	
	
	//! @brief セリフ終了チェック
	//!	@retval	true	終了済み
	//!	@retval	false	未終了
	//============================
	public bool checkEnd()
	{
		// The same state marks the end of the opening wait, of an acknowledged message and of the
		// closing wait.
		if(state == STATE_MESSAGE_END)
		{
			return true;	
		}
		return false;
	}
		
	//! @brief 開始アニメーション終了
	//============================
	public void openFinish()
	{
		// Skips whatever remains of the opening wait.
		setState(STATE_MESSAGE_END);
	}	
	
	//! @brief クローズアニメーション終了
	//============================
	public void closeFinish()
	{
		gameObject.SetActive(false);
	}		
}

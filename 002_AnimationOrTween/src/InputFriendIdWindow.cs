/*
 * Shows a friend ID entry panel. open activates it and scales the window in, and after a 0.3
 * second wait the input state adds labels, a search button and the input field. Either button
 * closes it with a reverse scale and another 0.3 second wait before the object deactivates. The
 * caller reads inputText once checkFinish is true: the field's value after a search, null after
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フレンドIDウインドウ.
/// </summary>
public class InputFriendIdWindow : MonoBehaviour
{
	private const int STATE_NON = 0;		/**処理無し*/
	private const int STATE_OPEN = 1;		/**開く*/
	private const int STATE_INPUT = 2;	    /**入力*/
	private const int STATE_CLOSE = 3;		/**閉じる*/

	private int state;

	
	private GameObject window;
	private KariButtonObject decisionButton;
	private UiUnitCommandButton_3 backButton;
	public UIInput inputFriendIdForm;
	public string inputText;				/**選択ID*/
	private List<NGUILabel> textList;
	
	private bool initFlag;

	private WaitTimeObject waitTime;


	
	private void Start()
	{
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init()
	{
		if(initFlag == true)
		{
			return;
		}

		window = transform.FindChild("window").gameObject;
		textList = new List<NGUILabel>();

		initFlag = true;
	}
	
	private void Update()
	{
		// Each timed state polls the WaitTimeObject started on entry; STATE_INPUT only waits for a
		// button.
		if(this.state == STATE_OPEN)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_INPUT);
			}

			return;
		}
		else if(this.state == STATE_INPUT)
		{
			// ボタン押すまで.
			return;
		}
		else if(this.state == STATE_CLOSE)
		{
			if(this.waitTime.checkWaitTime() == true)
			{
				this.setState(STATE_NON);
			}
		}
	}

	/// <summary>
	/// ステートの設定.
	/// </summary>
	private void setState(int _state)
	{
		// ステートの入れ替え.
		this.state = _state;
		
		// setState has no exit actions; entering STATE_NON deactivates the object, which also
		// stops Update until the next open.
		if(this.state == STATE_NON)
		{
			// 無効化.
			this.gameObject.SetActive(false);
		}
		else if(this.state == STATE_OPEN)
		{
			showAnimation();

			this.waitTime = WaitTimeObject.startTime(0.3f);


			// 戻るボタン.
			if(this.backButton == null)
			{
				this.backButton = UiUnitCommandButton_3.CreateObject(base.gameObject, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y);
				MyEventListener.Get( this.backButton.gameObject ).onUp = this.OnButtonBack;
				this.backButton.open(0.0f);
			}
		}
		else if(this.state == STATE_INPUT)
		{	// 文言.
			//プレイヤーID::表示
			NGUILabel playerIdText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "あなたのID", 0, 120, 2);
			playerIdText.setFontSize(26);
			playerIdText.setFontColor(1);
			playerIdText.setEffectOutline(Color.black);
			this.textList.Add(playerIdText);
			{
				string userId = null;
				if(UserLegionData.Get().friendId != null)
				{
					// Splits a nine character id into three groups, so 123456789 becomes
					// 123.456.789; the id needs at least nine characters.
					userId = UserLegionData.Get().friendId.Substring(0, 3) + "." +
							UserLegionData.Get().friendId.Substring(3, 3) + "." +
							UserLegionData.Get().friendId.Substring(6, 3);
				}
				else
				{
					userId = "000.000.000";
				}
				playerIdText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, userId, 0, 80, 2);
				playerIdText.setFontSize(26);
				playerIdText.setFontColor(1);
				playerIdText.setEffectOutline(Color.black);
				this.textList.Add(playerIdText);
			}
			//案内文::表示
			NGUILabel guideText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "IDを入力してフレンドを検索します", 0, 40, 2);
			guideText.setFontSize(26);
			guideText.setFontColor(1);
			guideText.setEffectOutline(Color.black);
			this.textList.Add(guideText);
				
			// 決定ボタン.
			this.decisionButton = KariButtonObject.CreateObject(base.gameObject, "検索", 0, -120);
			MyEventListener.Get( this.decisionButton.gameObject ).onUp = this.onDecisionButton;

			// 表示.
			this.inputFriendIdForm.gameObject.SetActive(true);
		}
		else if(this.state == STATE_CLOSE)
		{
			// Every label made in STATE_INPUT is destroyed and both buttons removed before the
			// window scales out.
			for(int i = 0; i < this.textList.Count; ++i)
			{
				GameObject.Destroy(this.textList[i].gameObject);
			}
			this.textList.Clear();
			
			// 決定ボタン.
			if(this.decisionButton != null)
			{
				this.decisionButton.destroy();
				this.decisionButton = null;
			}
			
			// 戻るボタン.
			if(this.backButton != null)
			{
				this.backButton.cancel(0.0f);
				this.backButton = null;
			}

			// 非表示.
			this.inputFriendIdForm.gameObject.SetActive(false);

			hideAnimation();

			this.waitTime = WaitTimeObject.startTime(0.3f);

		}
	}

	/// <summary>
	/// 終了を調べる.
	/// </summary>
	public bool checkFinish()
	{
		if(this.state == STATE_NON)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// 開く.
	/// </summary>
	public void open()
	{
		// 有効化.
		this.gameObject.SetActive(true);

		// Activating first lets Update run while the window is open.
		this.Init();
		
		this.setState(STATE_OPEN);
	}
		
	/// <summary>
	/// 入力決定ボタン.
	/// </summary>
	private void onDecisionButton(GameObject _go)
	{
		// inputText is set before closing because the caller reads it once checkFinish turns true.
		this.inputText = this.inputFriendIdForm.value;
		this.setState(STATE_CLOSE);
	}

	/// <summary>
	/// 戻るボタン.
	/// </summary>
	private void OnButtonBack(GameObject _go)
	{
		this.inputText = null;
		this.setState(STATE_CLOSE);
	}

	private void showAnimation()
	{
		// Collapsed first so the tween grows the window from zero to (0.8, 3).
		Util.set_scale(window, 0, 0);
		MyTween tw = MyTween.Add(window, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tw.Scale(new Vector3(0.8f, 3), null);	
	}
	
	private void hideAnimation()
	{
		MyTween tw = MyTween.Add(window, 0.3f, 0.0f, MyTween.Loop.ONCE);
		tw.Scale(new Vector3(0f, 0), null);	
	}



}

/*
 * Runs the gacha screen as a state machine polled from Update. SetStateStart enters START, which
 * arms a 0.3 second wait; when it expires the window builds its title label and back button,
 * enables the gacha button and idles in WAIT. The gacha button opens a yes/no window
 * (GACHA_CONFIRM); accepting draws a unit, saves it, and chains two message windows through
 * GACHA_ANIME and GACHA_RESULT back to WAIT. The back button moves to END, which tears the widgets
 * down so CheckFinished returns true.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterGachaWindow : MonoBehaviour {

	private enum State
	{
		NONE,
		START,
		WAIT,
		GACHA_CONFIRM,
		GACHA_ANIME,
		GACHA_RESULT,
		END
	};

	public GameObject root;
	public GameObject touchArea;

	private State state = State.NONE;
	/// <summary>
	/// Armed and polled only in START.
	/// </summary>
	private WaitTimeObject waitTime;

	private List<NGUILabel> textList = new List<NGUILabel>();
	private List<UiUnitCommandButton_3> buttonList = new List<UiUnitCommandButton_3>();

	private SelectWindow selectWindow;
	private MessageWindow messageWindow;

	private GameObject gachaButton;

	/// <summary>
	/// Unit drawn in GACHA_CONFIRM, kept so GACHA_ANIME can put its name in the result message.
	/// </summary>
	private UnitData getUnitData;

	
	public void Init()
	{
		// Init must run before the window is started, since leaving START calls SetActive on this
		// button.
		gachaButton = transform.FindChild("ButtonGacha").gameObject;

		MyEventListener.Get(this.gachaButton).onUp = this.OnButtonGacha;
	}

	private void Update()
	{
		if( state == State.START )
		{
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.WAIT );
			}
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.GACHA_CONFIRM )
		{
			if( selectWindow.checkFinish() ) 
			{
				// Index 0 is taken as the accepting choice; any other answer returns to WAIT with
				// nothing drawn.
				if( selectWindow.getSelectButton() == 0 ) 
				{
					int _unitId = GachaMasterData.Get.GetLotsUnitId();
					this.getUnitData = new UnitData();
					this.getUnitData.createUnitData(_unitId);
					// The unit is added and saved before any message appears, so it is already
					// kept while the two messages play.
					UserLegionData.Get().addNewUnitData(this.getUnitData, true);
					UserLegionData.Get().SaveUnitData();

					this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "ガチャ演出は未実装です。", 180, true);
					SetState( State.GACHA_ANIME );
				}
				else
				{
					SetState( State.WAIT );
				}
			}
		}
		else if( state == State.GACHA_ANIME )
		{
			if( messageWindow.checkFinish() ) 
			{
				this.messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, this.getUnitData.name + "を\n手に入れた", 180, true);
				SetState( State.GACHA_RESULT );
			}
		}
		else if( state == State.GACHA_RESULT )
		{
			if( messageWindow.checkFinish() ) 
			{
				SetState( State.WAIT );
			}
		}
		else if( state == State.END )
		{
		}
	}
	
	private void SetState( State nextState )
	{
		// FinishState runs while state still holds the old value and StartState after the new one
		// is set; swapped, each hook would run on the wrong state.
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	private void FinishState( State nextState )
	{
		if( state == State.START )
		{
			UiUnitCommandButton_3 backButton;
			float timing = 0.0f;
			
			// The widgets are built on leaving START, after the 0.3 second delay, not on entering
			// it.
			this.gachaButton.SetActive(true);
			
			NGUILabel text;
			text = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ガチャ", 0.0f, -190.0f, 2 );
			text.setFontColor(1);
			textList.Add(text);
			
			backButton = UiUnitCommandButton_3.CreateObject( root, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y );
			MyEventListener.Get(backButton.gameObject).onUp = this.OnButtonBack;
			backButton.open(timing);
			buttonList.Add( backButton );
			timing += 0.1f;
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.GACHA_CONFIRM )
		{
			// Switched off on leaving each dialog state and on again on entering the next, so from
			// GACHA_CONFIRM to GACHA_ANIME it goes off and straight back on.
			touchArea.SetActive(false);
		}
		else if( state == State.GACHA_ANIME )
		{
			touchArea.SetActive(false);
		}
		else if( state == State.GACHA_RESULT )
		{
			touchArea.SetActive(false);
		}
		else if( state == State.END )
		{
		}
	}
	
	private void StartState()
	{
		if( state == State.START )
		{
			this.waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if( state == State.WAIT )
		{
		}
		else if( state == State.GACHA_CONFIRM )
		{
			touchArea.SetActive(true);
			this.selectWindow = SelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, "ガチャしますか？", false, true);
		}
		else if( state == State.GACHA_ANIME )
		{
			touchArea.SetActive(true);
		}
		else if( state == State.GACHA_RESULT )
		{
			touchArea.SetActive(true);
		}
		else if( state == State.END )
		{
			if( this.gachaButton.activeSelf )
			{
				this.gachaButton.SetActive(false);
			}
			
			for( int i = 0; i < textList.Count; i++ )
			{
				NGUILabel text = textList[i];
				GameObject.Destroy(text.gameObject);
			}
			textList.Clear();
			
			for( int i = 0; i < buttonList.Count; i++ )
			{
				// Buttons are cancelled rather than destroyed; the list is cleared either way, so
				// a later START builds fresh ones.
				buttonList[i].cancel(0);
			}
			buttonList.Clear();
		}
	}
	
	public void SetStateStart(){ SetState(State.START); }
	public void SetStateEnd(){ SetState(State.END); }
	
	public bool CheckFinished() { return ( state == State.END ); }
	
	
	private void OnButtonGacha( GameObject _go )
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION,0,0,1.0f);
		}

		SetState( State.GACHA_CONFIRM );
	}

	private void OnButtonBack( GameObject _go )
	{
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION,0,0,1.0f);
		}
		
		SetState( State.END );
	}
}

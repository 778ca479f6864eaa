/*
 * Runs the battle result screen as a timed state machine. Start makes uiRoot the global UI panel,
 * stops the field BGM and enters START_WAIT. Update polls timers to move START_WAIT (0.2 s) to
 * START (0.3 s) to MAIN_MENU, and HOME_BACK_SELECT loads SceneQuestSelect after its own 0.3 s.
 * SetState runs FinishState on the old state before StartState on the new one, so MAIN_MENU's
 * button, background and label setup has a matching teardown.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneBattleResultManager : MonoBehaviour {
	enum State {
		NONE,
		START_WAIT,
		START,
		MAIN_MENU,
		HOME_BACK_SELECT,
	};
	const string TITLE_MAIN_MENU = "戦闘結果";

	// ボタンの情報
	static readonly string[] BUTTON_INFO_MSG = new string[ ]{
		string.Empty,
		string.Empty,
		string.Empty
	};
	public GameObject	root;
	public UIPanel		uiRoot;
	public List<SpriteRenderer>		buttonsBg;		// ボタンの背景
	List<UiUnitCommandButton_3>	buttonList = new List<UiUnitCommandButton_3>();
	List<NGUILabel> textList = new List<NGUILabel>(); // テキスト

	public UserStatusWindow		userStatusWindow;

	State			state;
	WaitTimeObject	waitTime;

	// Use this for initialization
	void Start () {
		// Set first because every label and icon created later is parented to GlobalData's
		// uiPanel.
		GlobalData.Get().uiPanel = uiRoot;
		GlobalData.Get().soundManager.stopBgmField();
		SetState( State.START_WAIT );
	}
	
	// Update is called once per frame
	void Update () {
		
		if( state == State.START_WAIT ) {
			if( waitTime != null ) {
				if( waitTime.checkWaitTime() ) {
					SetState( State.START );
				}
			}
		} else if ( state == State.START ) {
			if( waitTime != null ) {
				if( waitTime.checkWaitTime() ) {
					SetState( State.MAIN_MENU );
				}
			}
		} else if( state == State.MAIN_MENU ) {
		} else if( state == State.HOME_BACK_SELECT ) {
			if( waitTime != null ) {
				if( waitTime.checkWaitTime() ) {
					SceneTransition.LoadLevel( "SceneQuestSelect" );
				}
			}
		}
		
	}

	void SetState( State nextState ) {
		// Runs while state still holds the old value, so the old state's teardown happens before
		// the switch.
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	void FinishState( State nextState ) {

		if( state == State.START ) {

		} else if ( state == State.START_WAIT ) {

		} else if ( state == State.MAIN_MENU ) {
			// Leaving the menu cancels each button with no delay, hides the row backgrounds and
			// destroys the info labels.
			for( int i = 0; i < buttonList.Count; i++ ) {
				buttonList[ i ].cancel( 0.0f );
			}
			foreach( SpriteRenderer spriteRenderer in buttonsBg )
			{
				spriteRenderer.gameObject.SetActive( false );
			}
			for( int i = 0; i < textList.Count; i++ ) {
				Destroy( textList[ i ].gameObject );
			}
			textList.Clear();
		} else if ( state == State.HOME_BACK_SELECT ) {

		}
	}

	void StartState() {
		if( state == State.START ) {
			waitTime = WaitTimeObject.startTime( 0.3f );
		} else if ( state == State.START_WAIT ) {
			waitTime = WaitTimeObject.startTime( 0.2f );
		} else if ( state == State.MAIN_MENU ) {
			userStatusWindow.openSub_1( TITLE_MAIN_MENU );

			// ボタンの背景
			foreach( SpriteRenderer spriteRenderer in buttonsBg )
			{
				spriteRenderer.gameObject.SetActive( true );
			}

			int   button_count	= 0;		// ボタンカウント
			Vector3 button_pos	= DefineData.MENU_BUTTON_BASE_POS;
			UiUnitCommandButton_3  backButton;
			float openWait		= 0.0f;

			backButton = UiUnitCommandButton_3.CreateObject( root, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y );
			// The back button is the only way into HOME_BACK_SELECT, which then waits 0.3 s and
			// loads the next scene.
			MyEventListener.Get( backButton.gameObject ).onUp = OnButtonHomeBack;
			backButton.open( openWait );
			buttonList.Add( backButton );
			openWait += 0.1f;

			// Builds three rows, each MENU_BUTTON_ADD_POSY lower or higher than the one before,
			// starting at MENU_BUTTON_BASE_POS.
			SetButtonOtherInfoAnimetion( button_count, BUTTON_INFO_MSG[ button_count ], button_pos );
			button_count++;
			button_pos.y += DefineData.MENU_BUTTON_ADD_POSY;

			SetButtonOtherInfoAnimetion( button_count, BUTTON_INFO_MSG[ button_count ], button_pos );
			button_count++;
			button_pos.y += DefineData.MENU_BUTTON_ADD_POSY;

			SetButtonOtherInfoAnimetion( button_count, BUTTON_INFO_MSG[ button_count ], button_pos );
		} else if( state == State.HOME_BACK_SELECT ) {
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
	}

	///////////////////////////////////////////////
	///// 情報表示の演出設定
	///////////////////////////////////////////////
	void SetButtonOtherInfoAnimetion( int index, string msg, Vector3 pos ) {

		Vector3 bgPos = pos;
		// Each background starts at x = -1000 and slides to (0, y) over 0.4 s after a delay of 0.2
		// + 0.1 × index, so row 2 waits 0.4 s. When it lands, a label is created at (-30, y + 20)
		// and added to textList so FinishState can destroy it.
		bgPos.x = -1000.0f;
		buttonsBg[ index ].transform.localPosition = bgPos;
		MyTween tween = MyTween.Add( buttonsBg[ index ].gameObject, 0.4f, 0.2f + ( 0.1f * index ), MyTween.Loop.ONCE );
		tween.Move( Vector3.up * bgPos.y );
		tween.OnFinish += () => {
			//　メッセージ
			NGUILabel mage_label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, msg, -30.0f, bgPos.y + 20 );
			mage_label.setFontSize( 20 );
			mage_label.setFontColor( UIPalette.PALETTE.COLOR_GREEN_WHITE );
			textList.Add( mage_label );
		};
	}

	///////////////////////////////////////////////
	///// ボタン処理
	///////////////////////////////////////////////
	void OnButtonHomeBack( GameObject _go ) {
		SetState( State.HOME_BACK_SELECT );
	}
}

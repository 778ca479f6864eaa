using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game over window. Its buttons follow the kind of game over: a fallen unit may be brought
/// back (paid), left behind to fight on, or the stage given up; when every ally fell only revival
/// or giving up is offered, and a lost turn limit only gives up. A press closes the window and
/// hands the choice to the game manager.
/// </summary>
public class UiGameoverWindow : MonoBehaviour
{
	private const int BUTTON_RESURRECTION = 0;
	private const int BUTTON_CONTINUE = 1;
	private const int BUTTON_GIVEUP = 2;
	
	private static readonly string[] BUTTON_TEXT = { "復活させる", "退却させて続ける", "あきらめる" };
	
	private string text;
	private NGUILabel textLabel;
	private List<UiUnitCommandButton> buttonList = new List<UiUnitCommandButton>();
	private List<int> buttonIdList = new List<int>();
	
	/// <summary>
	/// _text replaces the message; null shows the one of the game over kind.
	/// </summary>
	public static UiGameoverWindow CreateObject( GameObject _parent, string _text )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/UiGameoverWindow" ), new Vector3( 0, 0, -1 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		UiGameoverWindow window = (UiGameoverWindow)obj.GetComponent( "UiGameoverWindow" );
		window.text = _text;
		return window;
	}
	
	public void open( int _gameOverType )
	{
		string message = text;
		if( message == null )
		{
			if( _gameOverType == DefineData.GAME_OVER_TURN )
			{
				message = "ターン数の上限に達しました";
			}
			else if( _gameOverType == DefineData.GAME_OVER_PLARER_ELIMINATION )
			{
				message = "部隊が全滅しました";
			}
			else
			{
				message = "ユニットが倒れました";
			}
		}
		textLabel = NGUILabel.CreateObject( gameObject, message, 0, 200, NGUILabel.ANCHOR_CENTER_MID );
		textLabel.setFontColor( NGUILabel.COLOR_WHITE );
		textLabel.setEffectOutline( Color.black );
		
		if( _gameOverType != DefineData.GAME_OVER_TURN )
		{
			addButton( BUTTON_RESURRECTION );
		}
		if( _gameOverType == DefineData.GAME_OVER_UNIT_DEAD )
		{
			addButton( BUTTON_CONTINUE );
		}
		addButton( BUTTON_GIVEUP );
	}
	
	private void addButton( int _id )
	{
		UiUnitCommandButton button = UiUnitCommandButton.CreateObject( gameObject, BUTTON_TEXT[_id], 0, 60f - buttonList.Count * 100f );
		button.open( buttonList.Count * 0.05f );
		MyEventListener.Get( button.gameObject ).onUp = onButton;
		buttonList.Add( button );
		buttonIdList.Add( _id );
	}
	
	private void onButton( GameObject _go )
	{
		int id = buttonIdList[buttonList.FindIndex( b => b.gameObject == _go )];
		for( int i = 0; i < buttonList.Count; i++ )
		{
			if( buttonList[i].gameObject == _go )
			{
				buttonList[i].decision();
			}
			else
			{
				buttonList[i].cancel( 0 );
			}
		}
		buttonList.Clear();
		Destroy( gameObject );
		
		if( id == BUTTON_RESURRECTION )
		{
			GlobalData.Get().gameManager.uiGameoverWindowResurrectionButton();
		}
		else if( id == BUTTON_CONTINUE )
		{
			GlobalData.Get().gameManager.uiGameOverWindowContinueButton();
		}
		else
		{
			GlobalData.Get().gameManager.uiGameOverWindowGiveupButton();
		}
	}
}

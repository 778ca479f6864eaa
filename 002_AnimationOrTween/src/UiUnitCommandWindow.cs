/*
 * Builds the column anew on each setActive or setActiveActionOrder call: CloseNonAnime first
 * deletes any buttons left, then each enabled command is added in call order, so the first one
 * added sits lowest. buttonList and buttonIdList stay parallel, with one id for each button at the
 * same index. A press marks the chosen button, cancels the rest and empties both lists before it
 * calls the game manager, so checkClose already reports the column closed during that call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The command column shown after a unit moves: one UiUnitCommandButton per command offered,
/// stacked up from the bottom right, 80 apart. A press closes the column and hands the command
/// to the game manager's unitCommand methods.
/// </summary>
public class UiUnitCommandWindow : MonoBehaviour
{
	private List<UiUnitCommandButton> buttonList = new List<UiUnitCommandButton>();
	private List<int> buttonIdList = new List<int>();
	
	/// <summary>
	/// Back is always offered, wait with _move. The map and event flags have no command of their own.
	/// </summary>
	public void setActive( bool _attack, bool _move, bool _item, bool _map, bool _event, bool _talk, bool _persuasion,
		bool _callEvent, bool _heal, bool _medical, bool _itemChange, bool _chest, bool _nextUnit, bool _victory,
		bool _step, bool _examine )
	{
		// Clearing first keeps a second call from stacking new buttons over old ones.
		CloseNonAnime();
		addButton( true, UiUnitCommandButton.BUTTON_ID_BACK );
		addButton( _move, UiUnitCommandButton.BUTTON_ID_WAIT );
		addButton( _item, UiUnitCommandButton.BUTTON_ID_ITEM );
		addButton( _itemChange, UiUnitCommandButton.BUTTON_ID_CHANGE );
		addButton( _nextUnit, UiUnitCommandButton.BUTTON_ID_ACTION_ORDER );
		addButton( _chest, UiUnitCommandButton.BUTTON_ID_TREASURE_CHEST );
		addButton( _examine, UiUnitCommandButton.BUTTON_ID_EXAMINE );
		addButton( _callEvent, UiUnitCommandButton.BUTTON_ID_CALL );
		// Victory and step share the step command, and either flag shows it once.
		addButton( _victory || _step, UiUnitCommandButton.BUTTON_ID_STEP );
		addButton( _persuasion, UiUnitCommandButton.BUTTON_ID_PERSUASION );
		addButton( _talk, UiUnitCommandButton.BUTTON_ID_TALK );
		addButton( _medical, UiUnitCommandButton.BUTTON_ID_MEDICAL );
		addButton( _heal, UiUnitCommandButton.BUTTON_ID_HEAL );
		addButton( _attack, UiUnitCommandButton.BUTTON_ID_ATTACK );
	}
	
	// 行動順　次の後へ・最後へ・戻る
	public void setActiveActionOrder( bool _orderDown, bool _tailEnd, bool _back )
	{
		CloseNonAnime();
		addButton( _back, UiUnitCommandButton.BUTTON_ID_BACK );
		addButton( _tailEnd, UiUnitCommandButton.BUTTON_ID_TAIL_END );
		addButton( _orderDown, UiUnitCommandButton.BUTTON_ID_ORDER_DOWN );
	}
	
	private void addButton( bool _active, int _id )
	{
		if( !_active )
		{
			return;
		}
		// Example: on a 1280 by 720 screen the first button gets x 540 and y -310, and the third
		// gets y -310 + 2 * 80 = -150.
		float x = GlobalData.Get().screenWidth / 2f - 100f;
		float y = -GlobalData.Get().screenHeight / 2f + 50f + buttonList.Count * 80f;
		UiUnitCommandButton button = UiUnitCommandButton.CreateObject( gameObject, _id, x, y );
		// The name carries the command id, so each button can be found by name.
		button.gameObject.name = "UiUnitCommandButton_" + _id;
		button.open( buttonList.Count * 0.05f );
		MyEventListener.Get( button.gameObject ).onUp = onButton;
		buttonList.Add( button );
		buttonIdList.Add( _id );
	}
	
	private void onButton( GameObject _go )
	{
		// The pressed object's index in buttonList also locates its command id in buttonIdList.
		int index = buttonList.FindIndex( b => b.gameObject == _go );
		int id = buttonIdList[index];
		for( int i = 0; i < buttonList.Count; i++ )
		{
			if( i == index )
			{
				buttonList[i].decision();
			}
			else
			{
				buttonList[i].cancel( 0 );
			}
		}
		// Emptying both lists before the call lets the game manager see checkClose as true. It
		// also means a setActive called from there builds a new column without deleting the
		// buttons just decided or cancelled.
		buttonList.Clear();
		buttonIdList.Clear();
		
		GameManager gameManager = GlobalData.Get().gameManager;
		// An id with no branch here calls nothing.
		if( id == UiUnitCommandButton.BUTTON_ID_ATTACK ) gameManager.unitCommandAttack();
		else if( id == UiUnitCommandButton.BUTTON_ID_WAIT ) gameManager.unitCommandWait();
		else if( id == UiUnitCommandButton.BUTTON_ID_BACK ) gameManager.unitCommandCancel();
		else if( id == UiUnitCommandButton.BUTTON_ID_ITEM ) gameManager.unitCommandItem();
		else if( id == UiUnitCommandButton.BUTTON_ID_CHANGE ) gameManager.unitCommandItemChange();
		else if( id == UiUnitCommandButton.BUTTON_ID_TALK ) gameManager.unitCommandTalk();
		else if( id == UiUnitCommandButton.BUTTON_ID_PERSUASION ) gameManager.unitCommandPersuasion();
		else if( id == UiUnitCommandButton.BUTTON_ID_EXAMINE ) gameManager.unitCommandExamine();
		else if( id == UiUnitCommandButton.BUTTON_ID_HEAL ) gameManager.unitCommandHeal();
		else if( id == UiUnitCommandButton.BUTTON_ID_CALL ) gameManager.unitCommandCall();
		else if( id == UiUnitCommandButton.BUTTON_ID_TREASURE_CHEST ) gameManager.unitCommandChest();
		else if( id == UiUnitCommandButton.BUTTON_ID_ACTION_ORDER ) gameManager.unitCommandActionOrder();
		else if( id == UiUnitCommandButton.BUTTON_ID_ORDER_DOWN ) gameManager.unitCommandOrderDown();
		else if( id == UiUnitCommandButton.BUTTON_ID_TAIL_END ) gameManager.unitCommandOrderLast();
		else if( id == UiUnitCommandButton.BUTTON_ID_STEP ) gameManager.unitCommandStep();
		else if( id == UiUnitCommandButton.BUTTON_ID_MEDICAL ) gameManager.unitCommandMedical();
	}
	
	public bool checkClose()
	{
		// True once a press or CloseNonAnime has emptied the list, and also before the first
		// setActive.
		return buttonList.Count == 0;
	}
	
	public void CloseNonAnime()
	{
		for( int i = 0; i < buttonList.Count; i++ )
		{
			// Unlike a press, which calls decision or cancel, this deletes each button directly.
			buttonList[i].delete();
		}
		buttonList.Clear();
		buttonIdList.Clear();
	}
}

/*
 * Init adds a title, then one tappable label for each learned skill and one for the new skill.
 * buttonList and indexList grow side by side. The first tap stores the matching index and sets
 * finishFlag; later taps are ignored. The caller polls checkFinish, reads getSelectSkillIndex and
 * then removes the window with destory.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asked when a unit learns a skill with every skill slot full: the learned skills and the new
/// one are listed, and the one tapped is to be forgotten. getSelectSkillIndex gives the slot, or
/// -1 for the new skill (given up).
/// </summary>
public class NGUISkillForgetWindow : MonoBehaviour
{
	private const float BASE_Y = 200f;
	private const float SPACE_Y = -70f;
	
	private List<GameObject> buttonList = new List<GameObject>();
	private List<int> indexList = new List<int>();
	private int selectSkillIndex;
	private bool finishFlag;
	
	private void Init( UnitObject _unit, int _newSkillId )
	{
		NGUILabel title = NGUILabel.CreateObject( gameObject, "忘れるスキルを選んでください", 0, BASE_Y + 80f, NGUILabel.ANCHOR_CENTER_MID );
		title.setFontColor( NGUILabel.COLOR_WHITE );
		
		List<int> skillList = _unit.getUnitData().skillLearningList;
		for( int i = 0; i < skillList.Count; i++ )
		{
			// Slots whose id is 0 or less get no button, but i is still passed on. The result is
			// therefore a slot in skillLearningList, not a button position. Example: the list {5,
			// 0, 7} gives buttons for slots 0 and 2 and then -1.
			if( 0 < skillList[i] )
			{
				addButton( SkillMasterData.Get( skillList[i] ).name, i );
			}
		}
		addButton( SkillMasterData.Get( _newSkillId ).name + "（新）", -1 );
		finishFlag = false;
	}
	
	private void addButton( string _name, int _index )
	{
		// y is 200 - 70 × (buttons so far), so the rows sit at 200, 130, 60 and so on, below the
		// title at 280.
		NGUILabel label = NGUILabel.CreateObject( gameObject, _name, 0, BASE_Y + SPACE_Y * buttonList.Count, NGUILabel.ANCHOR_CENTER_MID );
		label.setFontColor( NGUILabel.COLOR_WHITE );
		label.setEffectOutline( Color.black );
		// The collider gives the label a hit area for the onUp handler.
		label.gameObject.AddComponent<BoxCollider>();
		MyEventListener.Get( label.gameObject ).onUp = onSkillButton;
		buttonList.Add( label.gameObject );
		indexList.Add( _index );
	}
	
	private void onSkillButton( GameObject _go )
	{
		// This keeps the first choice, so a second tap cannot change it after checkFinish turns
		// true.
		if( finishFlag )
		{
			return;
		}
		if( GlobalData.Get().soundManager != null )
		{
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0f, 0 );
		}
		// Both lists were filled in the same order, so the button's position leads back to its
		// slot index.
		selectSkillIndex = indexList[buttonList.IndexOf( _go )];
		finishFlag = true;
	}
	
	public static NGUISkillForgetWindow CreateObject( GameObject _parent, UnitObject _unit, int _newSkillId )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapUI/NGUISkillForgetWindow" ), new Vector3( 0, 0, 0 ), _parent.transform.localRotation );
		Vector3 p = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 s = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = p;
		obj.transform.localRotation = q;
		obj.transform.localScale = s;
		
		NGUISkillForgetWindow window = (NGUISkillForgetWindow)obj.GetComponent( "NGUISkillForgetWindow" );
		window.Init( _unit, _newSkillId );
		return window;
	}
	
	public bool checkFinish()
	{
		return finishFlag;
	}
	
	public int getSelectSkillIndex()
	{
		return selectSkillIndex;
	}
	
	public void destory()
	{
		Destroy( gameObject );
	}
}

/*
 * Handles the tutorial and enemy-AI trigger logic on the map. setMapUnitArea flashes the ally
 * deployment rectangles. setTutorial turns a stage event type into one of three things: a tutorial
 * window opened at once, a TutorialReservData queued in tutorialList, or a button state that
 * checkTutorial_13 later tests. setAiWaitReleaseArea registers rectangles that
 * checkAiWaitReleaseArea consumes when a unit stops inside one, and each consumed rectangle wakes
 * matching enemies through aiWaitRelease. mapEventnAnalysis walks the stage's event tokens using
 * the shared mapEventTokenIndex, so it can pause and resume.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// (1-1)ユニットの初期位置にフラッシュ表示
	/// </summary>
	public void setMapUnitArea()
	{
		// In mode 0 every deployment area flashes with pattern 4 and gets a collider. Otherwise
		// only areas with id 0 do, and the rest flash pattern 1 without a collider.
		if( gameModeType == 0 )
		{
			// ユニット操作状態

			for( int aC = 0; aC < allyUnitInitPosList.Count; aC++ )
			{
				int xs = allyUnitInitPosList[aC].x;
				int ys = allyUnitInitPosList[aC].y;
				// The end bounds are exclusive: x = 3 and w = 2 cover columns 3 and 4.
				int xe = allyUnitInitPosList[aC].x + allyUnitInitPosList[aC].w;
				int ye = allyUnitInitPosList[aC].y + allyUnitInitPosList[aC].h;

				for( int x = xs; x < xe; x++ )
				{
					for( int y = ys; y < ye; y++ )
					{
						// Cells whose normal move cost is 0 or less are skipped, so they never
						// flash.
						if( 0 < map[x][y].getMoveCost( DefineData.MOVE_TYPE_NORMAL ) )
						{
							map[x][y].setActiveFlash( 4, 0.0f );
							map[x][y].setActiveCollider( true );
						}
					}
				}
			}
		}
		else
		{
			// プレイヤーフェイズ

			for( int aC = 0; aC < allyUnitInitPosList.Count; aC++ )
			{
				int xs = allyUnitInitPosList[aC].x;
				int ys = allyUnitInitPosList[aC].y;
				int xe = allyUnitInitPosList[aC].x + allyUnitInitPosList[aC].w;
				int ye = allyUnitInitPosList[aC].y + allyUnitInitPosList[aC].h;

				for( int x = xs; x < xe; x++ )
				{
					for( int y = ys; y < ye; y++ )
					{
						if( 0 < map[x][y].getMoveCost( DefineData.MOVE_TYPE_NORMAL ) )
						{
							if( allyUnitInitPosList[aC].id == 0 )
							{
								map[x][y].setActiveFlash( 4, 0.0f );
								map[x][y].setActiveCollider( true );
							}
							else
							{
								map[x][y].setActiveFlash( 1, 0.0f );
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// TutorialWindowを開く
	/// </summary>
	/// <param name="_tutorialId">チュートリアルのID</param>
	public void openTutorial( string _tutorialId )
	{
		if( tutorialWindow != null )
		{
			// Any window that is still open is closed before the new one replaces the reference.
			if( tutorialWindow.checkClose() != true )
			{
				tutorialWindow.close();
			}
		}
		// The id is the stage id, a hyphen and the tutorial id, so stage 3 with tutorial 2 gives
		// "3-2".
		tutorialWindow = TutorialWindow.CreateObject( this.gameObject, _tutorialId );
	}

	/// <summary>
	/// ユニットがウェポンセレクトに入った場合のチュートリアル
	/// </summary>
	/// <returns>true = チュートリアル適用, false = チュートリアル未適用</returns>
	public bool checkTutorial_13()
	{
		bool result = false;

		// Only state STATE_INPUT_UNIT is checked; in any other state this returns false and
		// changes nothing.
		if( tutorialButtonState == STATE_INPUT_UNIT )
		{
			bool flg = false;
			UnitObject obj = null;
			if( actionUnit.growFlag == true ) obj = actionUnit;
			// When both units have growFlag set, attackTargetUnit wins because it is assigned
			// last.
			if( attackTargetUnit.growFlag == true ) obj = attackTargetUnit;
			if( obj != null )
			{
				// 薙刀（黒鉄斬）を装備可能
				int handTbl = -1;
				for( int hC = 0; hC < DefineData.ITEM_MAX_HAVE; hC++ )
				{
					ItemData item = obj.getHandItem( hC );
					// Finds the first hand slot holding an item with type 1 and id 1; if there is
					// none, handTbl stays -1.
					if( item.type == 1 && item.id == 1 )
					{
						handTbl = hC;
						break;
					}
				}

				// The tutorial fires only when such a slot exists, the class limit check returns 0
				// for it, and the equipped weapon's id is not 1.
				if( 0 <= handTbl && obj.getUnitData().checkClassWeaponLimit( handTbl ) == 0 )
				{
					// 薙刀（黒鉄斬）をまだ装備していない
					if( obj.getEquipWeapon().id == 1 )
					{
						flg = false;
					}
					else
					{
						flg = true;
					}
				}
			}

			if( flg == true )
			{
				result = true;
				openTutorial( GlobalData.Get().selectStageDataId + "-" + tutorialButtonId );
			}
			else
			{
				// Resetting the state means this check does nothing until a setter sets it again.
				tutorialButtonState = 0;
			}
		}

		return result;
	}

	/// <summary>
	/// ユニットがウェポンセレクトに入った場合のチュートリアルをリストにセット
	/// </summary>
	public void setTutorial_13()
	{
		TutorialReservData td = new TutorialReservData();
		td.tutorialId = 2;
		td.tutorialState = STATE_UNIT_WEAPON_SELECT;
		// This is the same setup as setTutorial type 8, with the id fixed at 2.
		tutorialButtonState = 3;
		tutorialButtonId = 2;
		tutorialList.Add( td );
	}

	/// <summary>
	/// チュートリアム表示のセット
	/// </summary>
	/// <param name="_id">チュートリアルのID</param>
	/// <param name="_type">表示のタイミング指定</param>
	/// <returns>true = 個別に進行不可（キャラの操作等が不可になる状態）, false = 個別ではなく進行可</returns>
	public bool setTutorial( int _id, int _type )
	{
		bool result = false;

		int type = _type;
		// Types at or above STATE_EVENT_PERSUASION_SUCCESS are folded back by the modulo, so that
		// value plus 2 acts as type 2. After the stage is cleared they become -1, and no branch
		// runs.
		if( STATE_EVENT_PERSUASION_SUCCESS <= type )
		{
			if( stageClearFlag != true )
			{
				type %= STATE_EVENT_PERSUASION_SUCCESS;
			}
			else
			{
				type = -1;
			}
		}

		if( type == 0 )
		{
			// Only this immediate-open path returns true, and it is suppressed while map events
			// are being skipped.
			if( mapEventSkipFlag != true )
			{
				openTutorial( GlobalData.Get().selectStageDataId + "-" + _id );
				result = true;
			}
		}
		else if( type == 1 )
		{
			// 未行動状態のユニットを操作した場合にTutorialWindowを出す。

			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			td.tutorialState = STATE_INPUT_UNIT;
			tutorialList.Add( td );
		}
		else if( type == 2 )
		{
			// 別のユニットを攻撃モードで操作した場合にTutorialWindowを出す。

			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			td.tutorialState = STATE_COMMAND_ATTACK;
			td.other = 0;

			tutorialList.Add( td );
		}
		else if( type == 3 )
		{
			// 未行動状態の別のユニットを攻撃モードで操作した場合にTutorialWindowを出す。

			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			td.tutorialState = STATE_COMMAND_ATTACK;
			td.other = 1;

			tutorialList.Add( td );
		}
		else if( type == 4 )
		{
			// 能力値ボタンを押した場合に進行
			tutorialButtonState = 1;
			tutorialButtonId = _id;
		}
		else if( type == 5 )
		{
			// ウェポンセレクトボタンを押した場合に進行
			tutorialButtonState = 2;
			tutorialButtonId = _id;
		}
		else if( type == 6 )
		{
			// 主人公を操作した場合に進行
			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			// The literal 7 is stored here instead of a named state constant.
			td.tutorialState = 7;
			tutorialList.Add( td );
		}
		else if( type == 7 )
		{
			// 敵を操作した場合に進行
			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			td.tutorialState = STATE_UNIT_WEAPON_SELECT;
			td.other = 0;

			tutorialList.Add( td );
		}
		else if( type == 8 )
		{
			// 未行動の敵を操作した場合に進行
			TutorialReservData td = new TutorialReservData();
			td.tutorialId = _id;
			td.tutorialState = STATE_UNIT_WEAPON_SELECT;
			td.other = 1;

			// Unlike type 7, this also arms the button state that checkTutorial_13 tests.
			tutorialButtonState = 3;
			tutorialButtonId = _id;

			tutorialList.Add( td );
		}

		return result;
	}

	/// <summary>
	/// AI待機解除区分をセット
	/// </summary>
	private void setAiWaitReleaseArea( int _id, int _x, int _y, int _w, int _h )
	{
		// The list is created on first use, so checkAiWaitReleaseArea must keep handling null.
		if( aiWaitReleaseAreaData == null )
		{
			aiWaitReleaseAreaData = new List<AiWaitReleaseAreaData>();
		}

		AiWaitReleaseAreaData data = new AiWaitReleaseAreaData();
		data.id = _id;
		data.x = _x;
		data.y = _y;
		data.w = _w;
		data.h = _h;
		aiWaitReleaseAreaData.Add( data );

		if( GlobalData.Get().debugAiWaitReleaseArea )
		{
			// debug表示
			float size = DefineData.MAP_CHIP_SIZE / DefineData.MAP_CHIP_IMAGE_SIZE;
			for( int x = _x; x < _x + _w; x++ )
			{
				for( int y = _y; y < _y + _h; y++ )
				{
					float xs = x * size * DefineData.MAP_CHIP_IMAGE_SIZE;
					// Y is negated so that map rows run downward in layer 6. Each sprite is offset
					// by 1.0 on both axes.
					float ys = -y * size * DefineData.MAP_CHIP_IMAGE_SIZE;
					
					MapChipFlashSprite obj = MapChipFlashSprite.CreateObject( mapLayerPanel[6].gameObject, xs + 1.0f, ys + 1.0f );
					obj.setActive( STATE_EVENT_PERSUASION_SUCCESS, 0.0f );
				}
			}
		}
	}

	/// <summary>
	/// AI待機領域とめた場所が一致しているかチェック
	/// </summary>
	/// <param name="_posX">とめた場所</param>
	/// <param name="_posY">とめた場所</param>
	private void checkAiWaitReleaseArea(int _posX, int _posY)
	{
		if( aiWaitReleaseAreaData != null )
		{
			for( int aC = 0; aC < aiWaitReleaseAreaData.Count; aC++ )
			{
				AiWaitReleaseAreaData data = aiWaitReleaseAreaData[aC];
				bool hitFlag = false;
				// The bounds are inclusive: x = 5 and w = 3 match columns 5 through 7.
				if( ( data.x <= _posX && _posX <= data.x + data.w - 1 ) && ( data.y <= _posY && _posY <= data.y + data.h - 1 ) )
				{
					hitFlag = true;
				}

				if( hitFlag )
				{
					aiWaitRelease( data.id );
					// Removing the area makes it trigger only once. The following aC-- re-examines
					// the element that shifted into this index.
					aiWaitReleaseAreaData.Remove( data );
					aC--;
				}
			}
		}
	}

	/// <summary>
	/// AI待機の解除
	/// </summary>
	/// <param name="_id">解除ID</param>
	private void aiWaitRelease( int _id )
	{
		for( int uC = 0; uC < unitList.Count; uC++ )
		{
			if( unitList[uC].attribute == UnitObject.ATTRIBUTE_ENEMY )
			{
				// Only enemies in aiState 2 whose aiMoveAreaId equals the released id switch to
				// move state 1.
				if( unitList[uC].aiState == 2 )
				{
					// 防衛軍状態

					if( unitList[uC].aiMoveAreaId == _id )
					{
						// 防衛軍ID紐づけが一致

						unitList[uC].setAiMoveState( 1 );
					}
				}
			}
		}
	}

	/// <summary>
	/// AI解除のリンク
	/// </summary>
	/// <param name="_linkId">リンクID</param>
	private void aiLink( int _linkId )
	{
		// A link id of 0 means no link, so it never wakes any unit.
		if( _linkId == 0 ) return;

		for( int uC = 0; uC < unitList.Count; uC++ )
		{
			if( unitList[uC].attribute == UnitObject.ATTRIBUTE_ENEMY )
			{
				if( unitList[uC].aiLinkId == _linkId )
				{
					// Move states 0 and 2 become 1 and other states are left alone. An
					// aiNearAttack of 1 is also cleared.
					if( unitList[uC].aiMoveState == 0 )
					{
						unitList[uC].setAiMoveState( 1 );
					}
					else if( unitList[uC].aiMoveState == 2 )
					{
						unitList[uC].setAiMoveState( 1 );
					}

					if( unitList[uC].aiNearAttack == 1 )
					{
						unitList[uC].aiNearAttack = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// マップイベントの解析
	/// </summary>
	private void mapEventnAnalysis()
	{

		// The index is advanced before each token is analysed. When a token returns true the loop
		// stops after that token, and the next call resumes from there.
		while( mapEventTokenIndex < stageData.mapEventData.Count )
		{
			List<int> eventData = stageData.mapEventData[mapEventTokenIndex++];
			bool result = mapEventTokenAnalysis( eventData );
			if( result == true ) break;
		}
	}
}

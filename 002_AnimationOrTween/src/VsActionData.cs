/*
 * Describes one battle action as a type code plus an ordered list of integer parameters, and
 * converts it to and from a flat JSON object. Factory methods build each action type with its
 * parameters in a fixed order. Move stores x then y. Attack, heal and medical store target x,
 * target y and weapon. The remaining types carry no parameters. setJson reads back exactly the
 * keys that getJson writes.
 */
using UnityEngine;
using System.Collections.Generic;

// 行動データ
public class VsActionData
{
    /// <summary>
    /// Holds one of the ACTION_TYPE_ constants. What each param entry means depends on this value.
    /// </summary>
    public int actionType;
    /// <summary>
    /// Initialised here so the factories and setJson can call Add without a null check.
    /// </summary>
    public List<int> param = new List<int>();
    
    // 行動タイプ
    public const int ACTION_TYPE_WAIT = 0;
    public const int ACTION_TYPE_MOVE = 1;
    public const int ACTION_TYPE_ATTACK = 2;
    public const int ACTION_TYPE_HEAL = 3;
    public const int ACTION_TYPE_MEDICAL = 4;
    public const int ACTION_TYPE_ITEM_USE = 5;
    public const int ACTION_TYPE_ITEM_CHANGE = 6;
    public const int ACTION_TYPE_EXAMINE = 7;
    public const int ACTION_TYPE_CHEST = 8;
    public const int ACTION_TYPE_TALK = 9;
    public const int ACTION_TYPE_CALL = 10;


    // JSONオブジェクト化
    public JSONObject getJson()
    {
        JSONObject json = new JSONObject();
        // "at" holds the type, "pc" the parameter count, and "p0", "p1" and so on each parameter
        // in order. For example, a move to (3, 5) becomes at=1, pc=2, p0=3, p1=5.
        json.AddField( "at", actionType );
        json.AddField( "pc", param.Count );
        for( int i=0; i<param.Count; i++ )
        {
            json.AddField( "p"+i, param[i] );
        }
        
        return json;
    }

    // データセット
    public static VsActionData setJson( JSONObject _s )
    {
        VsActionData data = new VsActionData();

		data.actionType = Util.getIntJsonData( _s, "at", 0 );
		// pc is read first and exactly that many p entries are then read. The parameter list
		// length follows pc, not the number of p keys actually present.
		int lenPram = Util.getIntJsonData( _s, "pc", 0 );

        for( int i=0; i<lenPram; i++ )
        {
            data.param.Add( Util.getIntJsonData( _s, "p"+i, 0 ) );
        }

        return data;
    }


    // 待機
    public static VsActionData createActionWait()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_WAIT;

        return data;
    }
    
    // 移動
    public static VsActionData createActionMove( int _moveX, int _moveY )
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_MOVE;
        // Order matters: readers of param take index 0 as x and index 1 as y.
        data.param.Add( _moveX );
        data.param.Add( _moveY );

        return data;
    }
    
    // 攻撃
    public static VsActionData createActionAttack( int _targetX, int _targetY, int _selectWeapon )
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_ATTACK;
        // Index 2 holds the weapon choice after the two target coordinates. Heal and medical use
        // the same layout.
        data.param.Add( _targetX );
        data.param.Add( _targetY );
        data.param.Add( _selectWeapon );

        return data;
    }

    // 癒す
    public static VsActionData createActionHeal( int _targetX, int _targetY, int _selectWeapon )
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_HEAL;
        data.param.Add( _targetX );
        data.param.Add( _targetY );
        data.param.Add( _selectWeapon );

        return data;
    }


    // 治療
    public static VsActionData createActionMedical( int _targetX, int _targetY, int _selectWeapon )
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_MEDICAL;
        data.param.Add( _targetX );
        data.param.Add( _targetY );
        data.param.Add( _selectWeapon );

        return data;
    }
    
    // アイテム使用
    public static VsActionData createActionItemUse()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_ITEM_USE;

        return data;
    }
    
    // アイテム入れ替え
    public static VsActionData createActionItemChange()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_ITEM_CHANGE;

        return data;
    }
    
    // 調査
    public static VsActionData createActionExamine()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_EXAMINE;

        return data;
    }
    
    // 宝箱
    public static VsActionData createActionChest()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_CHEST;

        return data;
    }
    
    // 会話
    public static VsActionData createActionTalk()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_TALK;

        return data;
    }
    
    // 呼ぶ
    public static VsActionData createActionCall()
    {
        VsActionData data = new VsActionData();

        data.actionType = ACTION_TYPE_CALL;

        return data;
    }
}

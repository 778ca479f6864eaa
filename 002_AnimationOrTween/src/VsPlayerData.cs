/*
 * Keeps one shared record of the opposing player in a match: user id, name, a progress state and a
 * list of units. Units are added one at a time, looked up by dataId, and reordered in place by
 * setSortieUnit using GlobalData's random source.
 */
using UnityEngine;
using System.Collections.Generic;

// 対戦時のプレイヤーのパラメーター
public class VsPlayerData
{

    // 状態
    public const int STATE_NON							= -1;		// 未セット
    public const int STATE_DATA_SET_INIT				= 0;		// 初期化
    public const int STATE_DATA_SET_LEGION				= 1;		// 陣地データセット
    public const int STATE_DATA_SET_ACTION				= 2;		// アクションデータセット
    public const int STATE_DATA_SET_LOSE				= 3;		// 降参

    public string			userId;						    // プレイヤーのユーザーＩＤ
    public string			userName;						// プレイヤーのユーザー名        

    public List<UnitData>	unitList;						// ユニットリスト

	static VsPlayerData 	instance;						// 対戦プレイヤーデータインスタンス

    /// <summary>
    /// Starts at STATE_NON (-1) until one of the STATE_DATA_SET_ values is assigned.
    /// </summary>
    public int				state = STATE_NON;				// 行動状態

    public string			unitListData;

    // 対戦プレイヤーデータ取得
    static public VsPlayerData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new VsPlayerData();
            }

            return instance;
        }
    }
	
    // クリア
    public void clear()
    {
        // The list is set to null rather than left empty, so getUnitData_2 returns null until
        // addUnitData creates a new one. userId, userName and state are left as they are.
        if( unitList != null )
        {
            unitList.Clear();
            unitList = null;
        }
    }
    
    // ユニットデータ追加
    public void addUnitData( UnitData _unitData )
    {
        if( unitList==null )
        {
            unitList = new List<UnitData>();
        }

        unitList.Add( _unitData );
    }

    // ユニットデータを取得
    public UnitData getUnitData_2( int _dataId )
    {
        if( unitList != null )
        {
            for( int i=0; i<unitList.Count; i++ )
            {
                // Returns the first match, so when two units share a dataId the later one is never
                // found.
                if( unitList[i].dataId == _dataId )
                {
                    return unitList[i];
                }
            }
        }

        return null;
    }

    // 出撃ユニットセット
    public void setSortieUnit()
    {
        // unitList must be non-null here, since shuffleUnitList reads unitList.Count without a
        // check.
        shuffleUnitList();
    }

    // ユニットリストをシャッフル
    private void shuffleUnitList()
    {
        for (int i = 0; i < unitList.Count; i++)
        {
            // Each position in turn is swapped with a randomly chosen position. When r equals i,
            // that element stays where it is for this step.
            int r = GlobalData.Get().getRandom (0, unitList.Count);	// ランダムに入れ替える配列を指定しています
            if (r != i)
            {	// 交換する相手が自分じゃないことを判別しています
                UnitData units = unitList[i];	// 一時的にデータを入れておく場所です
                unitList[i] = unitList[r];
                unitList[r] = units;
            }
        }
    }
};

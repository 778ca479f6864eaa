/*
 * Pairwise comparers for item and unit lists. Each returns 1, -1 or 0 and chains tie-breakers,
 * taking the first non-zero result. Used as a Comparison for List.Sort, a positive result puts
 * obj_1 after obj_2.
 */
using UnityEngine;

public class MySortItemList
{
    private const int SORT_CHANGE = 1;
    private const int SORT_NO_CHANGE = -1;

    public MySortItemList()
    {

    }

    /// <summary>
    /// Dust items go last, then higher type values come first. Items of the same type are then
    /// ordered by weapon type or result type, and finally by ascending id. Equal items of any other
    /// type compare as 0.
    /// </summary>
    public int order( ItemData obj_1, ItemData obj_2 )
    {
        int res = dustOrder( obj_1, obj_2 );
        if( res == 0 )
        {
            res = typeOrder( obj_1, obj_2 );
        }
        if( res == 0 )
        {
            // Only obj_1.type is checked because typeOrder has already matched the two types.
            if( obj_1.type == ItemMasterData.TYPE_WEAPON )
            {
                res = weaponTypeOrder( WeaponMasterData.Get(obj_1.id),WeaponMasterData.Get(obj_2.id) );
                if( res == 0 )
                {
                    res = idOrder(obj_1, obj_2);
                }
            }
            else if( obj_1.type == ItemMasterData.TYPE_ITEM )
            {
                res = itemResultTypeOrder( ItemMasterData.Get(obj_1.id),ItemMasterData.Get(obj_2.id) );
                if( res == 0 )
                {
                    res = idOrder(obj_1, obj_2);
                }
            }
        }
        return res;
    }

    public int dustOrder( ItemData obj_1, ItemData obj_2 )
    {
        // Dust status comes from the user's legion data, not from the item itself.
        bool flag_1 = UserLegionData.Get().checkDustItem( obj_1 );
        bool flag_2 = UserLegionData.Get().checkDustItem( obj_2 );

        if( flag_1 == true && flag_2 == false )
        {
            return SORT_CHANGE;
        }
        else if( flag_1 == false && flag_2 == true )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int typeOrder( ItemData obj_1, ItemData obj_2 )
    {
        // A lower type value returns 1, so higher type values sort first.
        if( obj_1.type < obj_2.type )
        {
            return SORT_CHANGE;
        }
        else if( obj_2.type < obj_1.type )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int idOrder( ItemData obj_1, ItemData obj_2 )
    {
        // Ascending id order: the larger id returns 1 and goes later.
        if( obj_2.id < obj_1.id )
        {
            return SORT_CHANGE;
        }
        else if( obj_1.id < obj_2.id )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int weaponTypeOrder( WeaponMasterData.Data obj_1, WeaponMasterData.Data obj_2 )
    {
        // Ascending weaponType order.
        if( obj_2.weaponType < obj_1.weaponType )
        {
            return SORT_CHANGE;
        }
        else if( obj_1.weaponType < obj_2.weaponType )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int itemResultTypeOrder( ItemMasterData.Data obj_1, ItemMasterData.Data obj_2 )
    {
        // Ascending resultType order.
        if( obj_2.resultType < obj_1.resultType )
        {
            return SORT_CHANGE;
        }
        else if( obj_1.resultType < obj_2.resultType )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }
}

/// <summary>
/// Unit comparers that use the same 1 and -1 convention as MySortItemList.
/// </summary>
public class MySortUnitList
{
    private const int SORT_CHANGE = 1;
    private const int SORT_NO_CHANGE = -1;

    public MySortUnitList()
    {

    }

    public int behaviorOrder( UiActiveBattleIcon obj_1, UiActiveBattleIcon obj_2 )
    {
        return behaviorOrder( obj_1.unit, obj_2.unit );
    }

    /// <summary>
    /// Higher level first, then higher speed, then lower createIndex.
    /// </summary>
    public int behaviorOrder( UnitObject obj_1, UnitObject obj_2 )
    {
        int res = levelOrder( obj_1, obj_2 );
        if( res == 0 )
        {
            res = speedOrder( obj_1, obj_2 );
        }
        if( res == 0 )
        {
            res = createOrder( obj_1, obj_2 );
        }
        return res;
    }

    public int levelOrder( UnitObject obj_1, UnitObject obj_2 )
    {
        if( obj_1.getParamLevel() < obj_2.getParamLevel() )
        {
            return SORT_CHANGE;
        }
        else if( obj_2.getParamLevel() < obj_1.getParamLevel() )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int speedOrder( UnitObject obj_1, UnitObject obj_2 )
    {
        if( obj_1.getParamSpeed() < obj_2.getParamSpeed() )
        {
            return SORT_CHANGE;
        }
        else if( obj_2.getParamSpeed() < obj_1.getParamSpeed() )
        {
            return SORT_NO_CHANGE;
        }
        return 0;
    }

    public int createOrder( UnitObject obj_1, UnitObject obj_2 )
    {
        // Ascending createIndex: the earlier-created unit returns -1 and goes first.
        if( obj_1.createIndex < obj_2.createIndex )
        {
            return SORT_NO_CHANGE;
        }
        else if( obj_2.createIndex < obj_1.createIndex )
        {
            return SORT_CHANGE;
        }
        return 0;
    }

    /// <summary>
    /// SORTIE_TYPE_NULL sorts first, then SORTIE_TYPE_ENABLE, then any other type. For example,
    /// obj_1 ENABLE against obj_2 NULL returns 1. Equal types fall through to the wait count.
    /// </summary>
    public int canSortieNumber( UnitData obj_1, UnitData obj_2 )
    {
        if( obj_1.sortieType == obj_2.sortieType )
        {
            return beforSortieNumber(obj_1, obj_2);
        }

        if( obj_1.sortieType == UnitData.SORTIE_TYPE_NULL )
        {
            return SORT_NO_CHANGE;
        }
        else if( obj_1.sortieType == UnitData.SORTIE_TYPE_ENABLE )
        {
            if( obj_2.sortieType == UnitData.SORTIE_TYPE_NULL )
            {
                return SORT_CHANGE;
            }
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    public int nowSortieNumber( UnitData obj_1, UnitData obj_2 )
    {
        // A unit already in the sortie goes first. When both are or neither is, the wait count
        // decides.
        if( obj_1.sortieFlag == true && obj_2.sortieFlag == false )
        {
            return SORT_NO_CHANGE;
        }
        else if( obj_1.sortieFlag == false && obj_2.sortieFlag == true )
        {
            return SORT_CHANGE;
        }
        return beforSortieNumber( obj_1, obj_2 );
    }

    /// <summary>
    /// Lower sortie wait count first. On a tie, a higher sortie count goes first, then ascending
    /// entry number.
    /// </summary>
    public int beforSortieNumber( UnitData obj_1, UnitData obj_2 )
    {
        if( obj_1.getLogSortieWaitCount() == obj_2.getLogSortieWaitCount() )
        {
            return sortieNumber( obj_1, obj_2 );
        }
        else if( obj_1.getLogSortieWaitCount() < obj_2.getLogSortieWaitCount() )
        {
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    /// <summary>
    /// Equipped units go first; units with the same equip state go by entry number.
    /// </summary>
    public int beforEquip( UnitData obj_1, UnitData obj_2 )
    {
        if( obj_1.equipState == obj_2.equipState )
        {
            return entryOrder(obj_1, obj_2);
        }

        if( obj_1.equipState == true )
        {
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    /// <summary>
    /// Same type ranking as canSortieNumber, but a tie goes straight to entry number.
    /// </summary>
    public int sortiePossible( UnitData obj_1, UnitData obj_2 )
    {
        if( obj_1.sortieType == obj_2.sortieType )
        {
            return entryOrder(obj_1, obj_2);
        }

        if( obj_1.sortieType == UnitData.SORTIE_TYPE_NULL )
        {
            return SORT_NO_CHANGE;
        }
        else if( obj_1.sortieType == UnitData.SORTIE_TYPE_ENABLE )
        {
            if( obj_2.sortieType == UnitData.SORTIE_TYPE_NULL )
            {
                return SORT_CHANGE;
            }
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    public int sortieNumber( UnitData obj_1, UnitData obj_2 )
    {
        if( obj_1.getLogSortieCount() == obj_2.getLogSortieCount() )
        {
            return entryOrder( obj_1, obj_2 );
        }
        else if( obj_1.getLogSortieCount() < obj_2.getLogSortieCount() )
        {
            return SORT_CHANGE;
        }
        return SORT_NO_CHANGE;
    }

    public int sortieParamLevel( UnitData obj_1, UnitData obj_2 )
    {
        // Higher level first. An equal level returns 0, so sortieParamLevelEntry adds the entry
        // number.
        if( obj_1.level.Value == obj_2.level.Value )
        {
            return 0;
        }
        else if( obj_1.level.Value < obj_2.level.Value )
        {
            return SORT_CHANGE;
        }
        return SORT_NO_CHANGE;
    }

    //ユニットのエントリー番号 ※ユニークID ではない.
    public int entryOrder( UnitData obj_1, UnitData obj_2 )
    {
        // Ascending dataId order.
        if( obj_1.dataId == obj_2.dataId )
        {
            return 0;
        }
        if( obj_1.dataId < obj_2.dataId )
        {
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    public int classOrder( UnitData obj_1, UnitData obj_2 )
    {
        // Ascending classId order.
        if( obj_1.classId.Value == obj_2.classId.Value )
        {
            return 0;
        }
        if( obj_1.classId.Value < obj_2.classId.Value )
        {
            return SORT_NO_CHANGE;
        }
        return SORT_CHANGE;
    }

    public int sortieParamLevelEntry( UnitData obj_1, UnitData obj_2 )
    {
        int res = sortieParamLevel( obj_1, obj_2 );
        if( res == 0 )
        {
            res = entryOrder( obj_1, obj_2 );
        }
        return res;
    }

    /// <summary>
    /// Ascending class, then ascending entry number.
    /// </summary>
    public int sortieParamClassEntry( UnitData obj_1, UnitData obj_2 )
    {
        int res = classOrder( obj_1, obj_2 );
        if( res == 0 )
        {
            res = entryOrder( obj_1, obj_2 );
        }
        return res;
    }
}

/// <summary>
/// Defines consecutive integer codes 0 through 32 for unit AI commands, plus a table, paramNumber,
/// that holds one integer per code in the same order. The code value is the index of its table
/// entry, so adding or renumbering a code means updating the table at that position too.
/// </summary>
public class UnitAiDefine {

    /// <summary>
    /// Code 0 maps to the only zero entry in paramNumber.
    /// </summary>
    public const int AI_END = 0;
    public const int MOVE_SET_STOP = 1;
    public const int MOVE_SET_AUTO = 2;
    public const int MOVE_WAIT_TURN = 3;
    public const int MOVE_SET_POS = 4;
    public const int MOVE_SET_TARGET = 5;
    public const int ATTACK_ON = 6;
    public const int ATTACK_BOSS = 7;
    public const int ATTACK_OFF = 8;
    public const int COUNTER_ON = 9;
    public const int COUNTER_OFF = 10;
    public const int SEARCH_AREA_SET = 11;
    public const int HEAL_ITEM_PARCENT = 12;
    public const int ATTACK_PRIORITY_NORMAL = 13;
    public const int ATTACK_PRIORITY_HP_LOW = 14;
    public const int ATTACK_PRIORITY_HP_HI = 15;
    public const int MOVE_SET_TARGET_2 = 16;
    public const int MOVE_SET_STOP_ABSOLUTELY = 17;

    public const int ATTACK_TARGET_ONLY = 18;
    public const int ATTACK_PRIORITY_HEALER = 19;

    public const int ATTACK_PRIORITY_USE_HEAL = 20;
    public const int ATTACK_PRIORITY_RANDOM = 21;
    public const int ATTACK_PRIORITY_FIRST = 22;
    public const int ATTACK_PRIORITY_MORE_ATTACK = 23;

    public const int PATROL_ROUTE_ADD = 24;
    public const int PATROL_ROUTE_CLEAR = 25;
    public const int STATE_SET_SLEEP = 26;
    public const int STATE_SET_POISION = 27;

    public const int ATTACK_TARGET_ONLY_2 = 28;
    public const int ATTACK_TARGET_MOVE_AFTER_NEAR = 29;
    public const int ATTACK_TARGET_SHORT_RANGE = 30;
    public const int HEAL_TARGET_ONLY = 31;

    /// <summary>
    /// This is the highest code, so its entry is the last one in paramNumber.
    /// </summary>
    public const int HEAL_TARGET_AREA_SET = 32;

    /// <summary>
    /// There are 33 entries, indexed by code value, for example MOVE_SET_POS (4) and
    /// PATROL_ROUTE_ADD (24) each map to 3.
    /// </summary>
    public static int[] paramNumber = { 0, 1, 1, 2, 3, 2, 1, 1, 1, 1, 1 , 2, 2, 1, 1, 1,
                                        2, 1, 2, 1, 1, 1, 1, 1, 3, 1, 1, 3, 2, 2, 2, 2, 2};
   
}

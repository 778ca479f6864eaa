/// <summary>
/// Numbers the skill types held in the type field of SkillMasterData rows, and maps each type to
/// how many integer parameters its row carries. The values run consecutively from 0 to 171 and
/// match the indexes of paramNumber. SkillMasterData.CreateData reads paramNumber[type] to decide
/// how many columns after the type belong to a text row. A new type therefore needs both a new
/// constant and a paramNumber entry appended at the same index.
/// </summary>
public class SkillTypeDefine
{
    /// <summary>
    /// These fields are static but neither const nor readonly, so they can be reassigned at runtime
    /// and can't be used as case labels in a switch. paramNumber[0] = 0, so rows of this type read
    /// no parameters.
    /// </summary>
    public static int SKILL_TYPE_NON                        = 0;
    public static int SKILL_TYPE_OPEN_KEY                   = 1;
    /// <summary>
    /// paramNumber[2] = 2, so a row of this type takes the two columns after the type.
    /// </summary>
    public static int SKILL_TYPE_SP                         = 2;
    /// <summary>
    /// Types 3 through 10 each take one parameter.
    /// </summary>
    public static int SKILL_TYPE_SELF_UP_HP                 = 3;
    public static int SKILL_TYPE_SELF_UP_POWER              = 4;
    public static int SKILL_TYPE_SELF_UP_MAGIC              = 5;
    public static int SKILL_TYPE_SELF_UP_TECHNIQUE          = 6;
    public static int SKILL_TYPE_SELF_UP_SPEED              = 7;
    public static int SKILL_TYPE_SELF_UP_LUCK               = 8;
    public static int SKILL_TYPE_SELF_UP_DEFENSE            = 9;
    public static int SKILL_TYPE_SELF_UP_MAGIC_DEFENSE      = 10;
    /// <summary>
    /// Types 11 and 12 take two parameters while 13 takes one, so this group does not share one
    /// count.
    /// </summary>
    public static int SKILL_TYPE_EQUIP_SELF_UP_POWER        = 11;
    public static int SKILL_TYPE_EQUIP_SELF_UP_MAGIC        = 12;
    public static int SKILL_TYPE_EQUIP_SELF_UP_ALL          = 13;
    /// <summary>
    /// From here through type 49, every paramNumber entry is 2.
    /// </summary>
    public static int SKILL_TYPE_AREA_ALLY_UP_POWER         = 14;
    public static int SKILL_TYPE_AREA_ALLY_UP_MAGIC         = 15;
    public static int SKILL_TYPE_AREA_ALLY_UP_TECHNIQUE     = 16;
    public static int SKILL_TYPE_AREA_ALLY_UP_SPEED         = 17;
    public static int SKILL_TYPE_AREA_ALLY_UP_LUCK          = 18;
    public static int SKILL_TYPE_AREA_ALLY_UP_DEFENSE       = 19;
    public static int SKILL_TYPE_AREA_ALLY_UP_MAGIC_DEFENSE = 20;
    public static int SKILL_TYPE_AREA_ALLY_UP_ALL           = 21;
    public static int SKILL_TYPE_NON_ALLY_UP_ALL            = 22;
    public static int SKILL_TYPE_AREA_ALLY_MAN_UP_POWER     = 23;
    public static int SKILL_TYPE_AREA_ALLY_WOMAN_UP_POWER   = 24;
    public static int SKILL_TYPE_AREA_ALLY_MAN_UP_MAGIC     = 25;
    public static int SKILL_TYPE_AREA_ALLY_WOMAN_UP_MAGIC   = 26;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_POWER      = 27;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_MAGIC      = 28;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_POWER_MAGIC= 29;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_DEFENSE    = 30;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_MAGIC_DEFENSE = 31;
    public static int SKILL_TYPE_HP_OVER_SELF_UP_DEFENCE_2  = 32;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_POWER     = 33;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_MAGIC     = 34;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_POWER_MAGIC = 35;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_DEFENSE   = 36;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_MAGIC_DEFENSE = 37;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_DEFENSE_2 = 38;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_POWER      = 39;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_MAGIC      = 40;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_TECHNIQUE  = 41;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_SPEED      = 42;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_LCUK       = 43;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_DEFENSE    = 44;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_MAGIC_DEFENSE = 45;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_ATTACK     = 46;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_HIT        = 47;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_AVOID      = 48;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_ALL        = 49;
    /// <summary>
    /// Types 50 to 53 take one parameter, 54 takes two, and 55 to 59 take one again.
    /// </summary>
    public static int SKILL_TYPE_SELF_UP_HIT                = 50;
    public static int SKILL_TYPE_SELF_UP_AVOID              = 51;
    public static int SKILL_TYPE_SELF_UP_CRITICAL           = 52;
    public static int SKILL_TYPE_SELF_UP_CRITICAL_AVOID     = 53;
    public static int SKILL_TYPE_SELF_DOWN_HIT_UP_CRITICAL  = 54;
    public static int SKILL_TYPE_SELF_UP_HIT_AVOID          = 55;
    public static int SKILL_TYPE_INDOOR_SELF_UP_HIT_AVOID   = 56;
    public static int SKILL_TYPE_HP_UNDER_SELF_FIRST_ATTACK = 57;
    public static int SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK= 58;
    public static int SKILL_TYPE_COUNTER_SELF_UP_HIT_AVOID  = 59;
	public static int SKILL_TYPE_ATTACK_SELF_UP_HIT_AVOID   = 60;
	public static int SKILL_TYPE_AREA_NON_ALLY_SELF_UP_CRITICAL	= 61;
	public static int SKILL_TYPE_SELF_UP_HEAL				   = 62;
    /// <summary>
    /// Types 63 to 66 take two parameters, 67 and 68 take one, and 69 takes two.
    /// </summary>
    public static int SKILL_TYPE_AREA_ALLY_MAN_UP_AVOID_2   = 63;
    public static int SKILL_TYPE_AREA_ALLY_WOMAN_UP_AVOID_2 = 64;
    public static int SKILL_TYPE_AREA_ALLY_UP_AVOID_2		   = 65;
    public static int SKILL_TYPE_AREA_NON_ALLY_SELF_UP_HIT_AVOID = 66;
	public static int SKILL_TYPE_TURN_ODD_SELF_UP_HIT_AVOID = 67;
	public static int SKILL_TYPE_TURN_EVEN_SELF_UP_HIT_AVOID= 68;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_UP_DAMAGE = 69;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_POWER = 70;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DEFENSE = 71;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE_MAGIC = 72;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_CUT_DAMAGE = 73;
    public static int SKILL_TYPE_HP_UNDER_SELE_UP_CRITICAL = 74;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL = 75;
    public static int SKILL_TYPE_EQUIP_ENEMY_SELF_UP_HIT_AVOID  = 76;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_PERFECT_KILL  = 77;
    public static int SKILL_TYPE_RANDOM_TECHNIQUE_HP_DECREASE_ADD_DAMAGE  = 78;
	public static int SKILL_TYPE_EVERY_TURN_SELF_UP_HIT_AVOID = 79;
	public static int SKILL_TYPE_ATTACK_ENEMY_DEAD_HEAL = 80;
	public static int SKILL_TYPE_ATTACK_ENEMY_DEAL_REACTION = 81;
	public static int SKILL_TYPE_BATTLE_START_SELF_UP_HIT_AVOID = 82;
    /// <summary>
    /// Types 83 and 84 have paramNumber 0, so CreateData reads no parameter columns for them.
    /// </summary>
    public static int SKILL_TYPE_COUNTER_FIRST_ATTACK = 83;
    public static int SKILL_TYPE_ATTACK_CERTAINLY_HIT = 84;
	public static int SKILL_TYPE_ATTACK_SELF_UP_ATTACK = 85;
	public static int SKILL_TYPE_TURN_SELF_UP_HIT_AVOID = 86;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_AVOID_2 = 87;
    public static int SKILL_TYPE_AREA_ENEMY_MAN_DOWN_AVOID=88;
	public static int SKILL_TYPE_AREA_ENEMY_WOMAN_DOWN_AVOID=89;
	public static int SKILL_TYPE_SELF_UP_MOVE = 90;
	public static int SKILL_TYPE_AREA_ALLY_UP_MOVE = 91;
    public static int SKILL_TYPE_AREA_ENEMY_DOWN_MOVE = 92;
	public static int SKILL_TYPE_FREE_MOVE_1 = 93;
    /// <summary>
    /// paramNumber[94] = 3, so a text row with type 94 followed by a, b, c gets param [a, b, c].
    /// </summary>
    public static int SKILL_TYPE_ATTACK_GET_ITME = 94;
    public static int SKILL_TYPE_ATTACK_UP_ITEM_DROP = 95;
	public static int SKILL_TYPE_UP_EXP = 96;
	public static int SKILL_TYPE_AREA_ALLY_UP_EXP = 97;
    public static int SKILL_TYPE_AREA_NON_ALLY_SELF_HEAL = 98;
    public static int SKILL_TYPE_SELF_HEAL = 99;
    public static int SKILL_TYPE_AREA_ALLY_HEAL = 100;
    /// <summary>
    /// Types 101 and 103 take one parameter, and 102 takes two.
    /// </summary>
    public static int SKILL_TYPE_SELF_NOT_SP = 101;
    public static int SKILL_TYPE_SELF_NOT_SP_2 = 102;
    public static int SKILL_TYPE_AREA_ALLY_NOT_SP = 103;
    public static int SKILL_TYPE_DOWN_MOVE_UP_DEFENSE = 104;
    public static int SKILL_TYPE_DOWN_MOVE_UP_MAGIC_DEFENSE = 105;
    public static int SKILL_TYPE_DOWN_MOVE_UP_POWER = 106;
    public static int SKILL_TYPE_DOWN_MOVE_UP_MAGIC = 107;
    public static int SKILL_TYPE_DOWN_MOVE = 108;
	public static int SKILL_TYPE_USE_HEAL		  = 109;
	public static int SKILL_TYPE_TURN_DAMAGE = 110;
	public static int SKILL_TYPE_ATTACK_TARGET_SELF = 111;
	/// <summary>
	/// Types 112 through 115 all take no parameters.
	/// </summary>
	public static int SKILL_TYPE_PREVENT_DOUBLE_ATTACK = 112;
    public static int SKILL_TYPE_DOUBLE_ATTACK = 113;
    public static int SKILL_TYPE_PROTECT_RANDOM = 114;
    public static int SKILL_TYPE_PROTECT_KILL = 115;
    public static int SKILL_TYPE_PROTECT_ABNORMAL = 116;
    public static int SKILL_TYPE_AREA_PERFECT_AVOID = 117;
    public static int SKILL_TYPE_AREA_CUT_DAMAGE_POWER = 118;
    public static int SKILL_TYPE_AREA_CUT_DAMAGE_MAGIC = 119;
    public static int SKILL_TYPE_AREA_CUT_DAMAGE = 120;
	/// <summary>
	/// Types 121 and 122 take three parameters and 123 takes four.
	/// </summary>
	public static int SKILL_TYPE_ABNORMAL_POISON = 121;
	public static int SKILL_TYPE_ABNORMAL_STAN = 122;
	public static int SKILL_TYPE_ABNORMAL_DARK = 123;
	public static int SKILL_TYPE_SELF_DAMAGE_POWER = 124;
	public static int SKILL_TYPE_SELF_DAMAGE_MAGIC = 125;
	public static int SKILL_TYPE_SELF_DAMAGE = 126;
	public static int SKILL_TYPE_PERFECT_AVOID_ATTACK = 127;
	public static int SKILL_TYPE_PERFECT_AVOID_MAGIC = 128;
    public static int SKILL_TYPE_ATTACK_UP = 129;
    public static int SKILL_TYPE_RANDOM_ATTACK_UP = 130;
    /// <summary>
    /// Types 131 and 132 take no parameters.
    /// </summary>
    public static int SKILL_TYPE_CHANGE_TYPE_PHYSICS = 131;
    public static int SKILL_TYPE_CHANGE_TYPE_MAGIC = 132;
    public static int SKILL_TYPE_AREA_ALLY_MAN_DOWN_HIT = 133;
    public static int SKILL_TYPE_AREA_ALLY_WOMAN_DOWN_HIT = 134;
    public static int SKILL_TYPE_AREA_ALLY_MAN_DOWN_ATTACK = 135;
    public static int SKILL_TYPE_AREA_ALLY_WOMAN_DOWN_ATTACK = 136;
    public static int SKILL_TYPE_ALLY_MAN_UP_HEAL = 137;
    public static int SKILL_TYPE_ALLY_WOMAN_UP_HEAL = 138;
	public static int SKILL_TYPE_TERRAIN_SELF_UP = 139;
	public static int SKILL_TYPE_REFLECTION_DAMAGE_ATTACK = 140;
	public static int SKILL_TYPE_REFLECTION_DAMAGE_MAGIC = 141;
	public static int SKILL_TYPE_REFLECTION_DAMAGE_SHORT_RANGE = 142;
	public static int SKILL_TYPE_REFLECTION_DAMAGE_LONG_RANGE = 143;
	public static int SKILL_TYPE_REFLECTION_DAMAGE = 144;
	public static int SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_ATTACK = 145;
	public static int SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_MAGIC = 146;
	public static int SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_SHORT_RANGE = 147;
	public static int SKILL_TYPE_RANDOM_REFLECTION_DAMAGE_LONG_RANGE = 148;
	public static int SKILL_TYPE_RANDOM_REFLECTION_DAMAGE = 149;
	/// <summary>
	/// Counts vary within 150 to 159: 151, 152 and 156 to 158 take three, 153 to 155 take two, and
	/// 150 and 159 take one.
	/// </summary>
	public static int SKILL_TYPE_GET_MONEY_UP = 150;
	public static int SKILL_TYPE_AT_ATTRIBUTE_SELF_PARAM_UP = 151;
	public static int SKILL_TYPE_RANDOM_AT_ATTRIBUTE_SELF_PARAM_UP = 152;
	public static int SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_POWER = 153;
	public static int SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC = 154;
	public static int SKILL_TYPE_DF_ATTRIBUTE_SELF_DAMAGE = 155;
	public static int SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_POWER = 156;
	public static int SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE_MAGIC = 157;
	public static int SKILL_TYPE_RANDOM_DF_ATTRIBUTE_SELF_DAMAGE = 158;
	public static int SKILL_TYPE_RANDOM_DOUBLE_ATTACK = 159;
	public static int SKILL_TYPE_RANDOM_SP = 160;
	public static int SKILL_TYPE_RANDOM_ALLY_UP_HEAL = 161;
	public static int SKILL_TYPE_BATTLE_RANGE_PARAM_UP = 162;
	public static int SKILL_TYPE_AREA_CLASS_UP_AVOID = 163;
	public static int SKILL_TYPE_AREA_CLASS_UP_ATTACK = 164;
	public static int SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_POWER = 165;
	public static int SKILL_TYPE_AREA_CLASS_CUT_DAMAGE_MAGIC = 166;
	public static int SKILL_TYPE_AREA_CLASS_CUT_DAMAGE = 167;
    public static int SKILL_TYPE_ABNORMAL_REGISTANCE = 168;
    public static int SKILL_TYPE_TERRAIN_CUT_DAMAGE = 169;
	/// <summary>
	/// The only type with five parameters, the largest count in the table. It matches the five
	/// _arg_ columns that SkillMasterData.LoadStorageData reads for every row.
	/// </summary>
	public static int SKILL_TYPE_EXTENSION_SKILL = 170;
    /// <summary>
    /// paramNumber has 172 entries, indexes 0 to 171, and paramNumber[171] = 1.
    /// </summary>
    public static int SKILL_TYPE_AREA_ENEMY_UNAVAILABLE = 171; //専用 使用不可判定

    /// <summary>
    /// Read as paramNumber[type]. Each row of ten covers types 10k to 10k+9, so type 94 is the
    /// fifth value in the tenth row. Values range from 0 to 5. SkillMasterData.CreateData reads it
    /// and LoadStorageData does not. Since it is a public static array, its elements can be
    /// overwritten at runtime, which changes how many columns later text rows consume.
    /// </summary>
    public static int[] paramNumber = new int[]{
		0, 0, 2, 1, 1, 1, 1, 1, 1, 1,
		1, 2, 2, 1, 2, 2, 2, 2, 2, 2,
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		2, 2, 2, 2, 2, 2, 2, 2, 2, 2,
		1, 1, 1, 1, 2, 1, 1, 1, 1, 1,
		1, 2, 1, 2, 2, 2, 2, 1, 1, 2,
		2, 2, 2, 2, 2, 2, 2, 1, 2, 2,
		1, 1, 2, 0, 0, 1, 2, 2, 2, 2,
		1, 2, 2, 0, 3, 2, 1, 2, 2, 1,
		2, 1, 2, 1, 2, 2, 2, 2, 1, 1,
		1, 1, 0, 0, 0, 0, 1, 1, 2, 2,
		2, 3, 3, 4, 1, 1, 1, 0, 0, 1,
		2, 0, 0, 2, 2, 2, 2, 1, 1, 3,
		1, 1, 1, 1, 1, 2, 2, 2, 2, 2,
		1, 3, 3, 2, 2, 2, 3, 3, 3, 1,
		3, 2, 4, 3, 3, 3, 3, 3, 2, 2,
		5, 1
    };
}

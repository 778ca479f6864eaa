public partial class BattleTokenData
{

#region 関数

#region 汎用
    /// <summary>
    /// Appends a skill-trigger token labelled 未実装 with the given attack attribute, then a wait of
    /// 2.
    /// </summary>
    public static void Unimplemented(System.Collections.Generic.List<BattleToken> battleToken,int _attackAttribute)
    {
		// まだ作りかけの場合はスキル始動
		battleToken.Add(BattleToken.drawSkillTrigger(_attackAttribute,"未実装",0,0f));
		battleToken.Add(BattleToken.waitTime(2));
	}
#endregion

#endregion

}

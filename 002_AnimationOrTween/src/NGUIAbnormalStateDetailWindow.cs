using UnityEngine;

/// <summary>
/// 状態異常の詳細ウインドウ
/// Tapping an abnormal state icon opens this window with the state's name and effect; a tap on the
/// screen closes it.
/// </summary>
public class NGUIAbnormalStateDetailWindow : MapObjectDetailWindow
{
	public void SetData(int abnormalStateType)
	{
		if (abnormalStateType == DefineData.ABNORMAL_STATE_SLEEP)
		{
			this.labelName.text = "睡眠";
			this.labelDetail.text = "目が覚めるまで行動できません";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_POISON)
		{
			this.labelName.text = "毒";
			this.labelDetail.text = "ターン開始時にダメージを受けます";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_DARK)
		{
			this.labelName.text = "暗闇";
			this.labelDetail.text = "命中率が下がります";
		}
		else if (abnormalStateType == DefineData.ABNORMAL_STATE_STAN)
		{
			this.labelName.text = "スタン";
			this.labelDetail.text = "行動できません";
		}
	}

	public static new NGUIAbnormalStateDetailWindow CreateObject(bool selfDestroy = true)
	{
		return CreateObject<NGUIAbnormalStateDetailWindow>("Prefabs/MapUI/NGUIAbnormalStateDetailWindow", selfDestroy);
	}
}

/*
 * Defines QuestType, numbering the main, sub and event chapter kinds.
 */
using UnityEngine;

/// <summary>
/// クエストの種類（GlobalData.selectQuestTypeId）
/// </summary>
public class QuestMasterData
{
	public enum QuestType
	{
		MAIN_CHAPTER	= 0,
		SUB_CHAPTER		= 1,
		EVENT_CHAPTER	= 2,
	}
}

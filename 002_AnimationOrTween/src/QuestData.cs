/// <summary>
/// クエストの種類（CheckSectionClear の type）
/// </summary>
public class QuestData
{
	public enum QuestType
	{
		MAIN	= 1,
		SUB		= 2,
		EVENT	= 3,
	}
}

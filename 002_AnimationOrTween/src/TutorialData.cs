using UnityEngine;
/// <summary>
/// チュートリアルデータクラス
/// </summary>
public class TutorialData
{

	public TutorialData ()
	{
	}
}

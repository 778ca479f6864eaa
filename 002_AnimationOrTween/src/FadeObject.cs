/*
 * Sizes the inherited world-map fade to the shared logical screen size on Awake.
 */
using UnityEngine;

/// <summary>
/// 画面全体を覆うフェード. 動きはワールドマップのフェードと同じで、大きさを画面に合わせる.
/// </summary>
public class FadeObject : WorldMapFadeObject
{
	void Awake()
	{
		setSize((int)GlobalData.Get().screenWidth, (int)GlobalData.Get().screenHeight);
	}
}

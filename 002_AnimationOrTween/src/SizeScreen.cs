using UnityEngine;

/// <summary>
/// 画面サイズに応じてゲームオブジェクトのサイズを調整するクラス.
/// </summary>
public class SizeScreen : MonoBehaviour
{

	/// <summary>
	/// 開始処理.
	/// </summary>
	void Start()
	{
		// The object's x and y scale are set to the screen size in pixels, so it should be
		// authored at one unit square.
		Util.set_scale(gameObject, GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	void Update()
	{
	}
}

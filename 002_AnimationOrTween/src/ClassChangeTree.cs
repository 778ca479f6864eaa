/*
 * Wires the two branch buttons of the class change tree to caller actions and shows only the
 * available branches.
 */
using UnityEngine;

/// <summary>
/// 転職・進化の分岐図（左右二つの行き先ボタン）
/// </summary>
public class ClassChangeTree : MonoBehaviour
{
	public GameObject buttonA;
	public GameObject buttonB;

	/// <summary>
	/// 左の行き先ボタンの処理
	/// </summary>
	public void SetActionClassChangeA(MyEventListener.VoidDelegate _action)
	{
		// Assignment replaces any earlier onUp handler instead of adding one.
		MyEventListener.Get(buttonA).onUp = _action;
	}

	/// <summary>
	/// 右の行き先ボタンの処理
	/// </summary>
	public void SetActionClassChangeB(MyEventListener.VoidDelegate _action)
	{
		MyEventListener.Get(buttonB).onUp = _action;
	}

	/// <summary>
	/// 行き先ごとに転職できるボタンだけ出す
	/// </summary>
	public void SetAvailable(bool _a, bool _b)
	{
		buttonA.SetActive(_a);
		buttonB.SetActive(_b);
	}
}

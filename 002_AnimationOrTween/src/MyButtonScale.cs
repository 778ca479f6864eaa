/*
 * While hovered, the scale is downScale times the scale captured at Start, e.g. 0.9; otherwise it
 * returns to that scale.
 */
using UnityEngine;

/// <summary>
/// 押している間、ボタンを少し小さくする.
/// </summary>
public class MyButtonScale : MonoBehaviour
{
	public float downScale = 0.9f;

	private Vector3 baseScale;

	void Start()
	{
		baseScale = transform.localScale;
	}

	public void CallOnHover(bool _state)
	{
		transform.localScale = _state ? baseScale * downScale : baseScale;
	}
}

/*
 * Darkens every child sprite while hovered by multiplying red, green and blue by downColor, e.g.
 * white becomes 0.6 grey. Colours captured at Start are restored afterwards, and alpha is kept.
 */
using UnityEngine;

/// <summary>
/// 押している間、ボタンのスプライトを暗くする.
/// </summary>
public class MyButtonEffect : MonoBehaviour
{
	public float downColor = 0.6f;

	private SpriteRenderer[] spriteRenderers;
	private Color[] baseColors;

	void Start()
	{
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		baseColors = new Color[spriteRenderers.Length];
		for (int i = 0; i < spriteRenderers.Length; i++) {
			baseColors[i] = spriteRenderers[i].color;
		}
	}

	public void CallOnHover(bool _state)
	{
		// Calls before Start are ignored.
		if (!enabled || spriteRenderers == null) {
			return;
		}
		for (int i = 0; i < spriteRenderers.Length; i++) {
			Color c = baseColors[i];
			if (_state) {
				c.r *= downColor;
				c.g *= downColor;
				c.b *= downColor;
			}
			spriteRenderers[i].color = c;
		}
	}
}

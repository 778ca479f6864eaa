/*
 * Each frame sets the alpha of all sprites on this object and its children from global time. It
 * uses MyLabelFlashEffect's period and floor, so both flash in step.
 */
using UnityEngine;

/// <summary>
/// HP の数字スプライト (子の数字も含む) を点滅させる. MyLabelFlashEffect とそろって点滅する.
/// </summary>
public class MyHpNumberFlashEffect : MonoBehaviour
{
	void Update()
	{
		float rate = (Mathf.Cos(Time.time * Mathf.PI * 2.0f / MyLabelFlashEffect.FLASH_TIME) + 1.0f) / 2.0f;
		float alpha = MyLabelFlashEffect.MIN_ALPHA + (1.0f - MyLabelFlashEffect.MIN_ALPHA) * rate;
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			Color c = sr.color;
			c.a = alpha;
			sr.color = c;
		}
	}
}

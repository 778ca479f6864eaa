/*
 * Sets the sprite's alpha every frame on the same cosine wave as MyLabelFlashEffect, keeping its
 * colour; the constants here are its own.
 */
using UnityEngine;

/// <summary>
/// スプライトを点滅させる. 時間で決まるので、付いているもの同士がそろって点滅する.
/// </summary>
public class MySpriteFlashEffect : MonoBehaviour
{
	public const float FLASH_TIME = 1.0f;	// 1回の点滅の秒数
	public const float MIN_ALPHA = 0.3f;

	private SpriteRenderer spriteRenderer;

	void Start()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		// At time 0 alpha is 1; at 0.5 s it is 0.3.
		float rate = (Mathf.Cos(Time.time * Mathf.PI * 2.0f / FLASH_TIME) + 1.0f) / 2.0f;
		Color c = spriteRenderer.color;
		c.a = MIN_ALPHA + (1.0f - MIN_ALPHA) * rate;
		spriteRenderer.color = c;
	}
}

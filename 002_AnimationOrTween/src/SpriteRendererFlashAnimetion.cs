/*
 * Makes a sprite's alpha pulse by alternating MyTween fades toward maxAlpha and minAlpha, each
 * followed by a hold time. A coroutine started by name runs one phase, flips state, and restarts
 * itself while the object is active. stopFlg keeps StartAnime and StopAnime from starting or
 * stopping it twice, and OnEnable and OnDisable call them.
 */
using UnityEngine;
using System.Collections;

public class SpriteRendererFlashAnimetion : MonoBehaviour {

	public enum State {
		FADE_IN = 0,
		FADE_OUT,
	}

	public float maxAlpha = 1.0f;
	public float maxWaitTime = 0.3f;
	public float minAlpha = 0.0f;
	public float minWaitTime = 0.1f;

	public float fadeInTime = 1.0f;
	public float fadeOutTime = 1.0f;
	public State state;

	SpriteRenderer spRenderer;

	bool stopFlg = true;

	void Awake()
	{
		spRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		if (spRenderer != null) {
			state = State.FADE_IN;
			Color c = spRenderer.color;
			c.a = minAlpha;
			spRenderer.color = c;
		}
	}

	public void Init(State state)
	{
		StopAnime ();
		this.state = state;
		StartAnime ();
	}

	void OnEnable()
	{
		StartAnime ();
	}

	void OnDisable()
	{
		StopAnime ();
	}

	public IEnumerator FlashAnimetion()
	{
		if (spRenderer == null)
			yield break;

		switch (state) {
		case State.FADE_IN:
			MyTween tween = MyTween.Add (spRenderer.gameObject, fadeInTime, 0.0f, MyTween.Loop.ONCE);
			tween.Fade (maxAlpha, null);
			// Waits for the fade length plus the hold, so the sprite rests at maxAlpha for
			// maxWaitTime before fading out.
			yield return new WaitForSeconds (fadeInTime + maxWaitTime);
			break;
		
		case State.FADE_OUT:
			MyTween tween2 = MyTween.Add (spRenderer.gameObject, fadeOutTime, 0.0f, MyTween.Loop.ONCE);
			tween2.Fade (minAlpha, null);
			yield return new WaitForSeconds (fadeOutTime + minWaitTime);
			break;
		}

		int temp = (int)state;
		// Steps to the next enum value and wraps around: FADE_IN (0) becomes 1, and FADE_OUT (1)
		// becomes 2 % 2 = 0.
		temp = (temp + 1) % System.Enum.GetNames (typeof(State)).Length;
		state = (State)temp;

		if (this.gameObject.activeSelf) {
			StartCoroutine ("FlashAnimetion");
		}
	}

	public void StopAnime()
	{
		if (stopFlg)
			return;
		
		stopFlg = true;
		StopCoroutine ("FlashAnimetion");
	}

	public void StartAnime()
	{
		if (!stopFlg || !this.gameObject.activeSelf)
			return;

		stopFlg = false;
		StartCoroutine ("FlashAnimetion");

	}
}

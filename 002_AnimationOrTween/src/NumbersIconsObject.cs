/*
 * Controls a badge that shows either a new-item marker or a count icon from 1 to 10, over a
 * background with an effect. Init must run first to map the child sprites. The marker takes
 * precedence: SetButtonNumber does nothing while it is shown.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumbersIconsObject : MonoBehaviour {

	private Dictionary<SpriteIndex, SpriteRenderer> spNumRenderers = new Dictionary<SpriteIndex, SpriteRenderer>();
	private GameObject numberEffectObj;
	
	private enum SpriteIndex {
		NEW, ICON_1, ICON_2, ICON_3, ICON_4, ICON_5, ICON_6, ICON_7, ICON_8, ICON_9, ICON_10, BG
	};

	public void Init()
	{
		Transform numberIconTransform = transform.FindChild("NumBgSp");
		GameObject obj = numberIconTransform.gameObject;
		spNumRenderers.Add(SpriteIndex.BG, obj.GetComponent<SpriteRenderer>());

		numberIconTransform = transform.FindChild("NewIcon");
		obj = numberIconTransform.gameObject;
		spNumRenderers.Add(SpriteIndex.NEW, obj.GetComponent<SpriteRenderer>());

		for (int i = 1; i <= 10; i++) {
			numberIconTransform = transform.FindChild("NumbersIcon" + i);
			obj = numberIconTransform.gameObject;
			// ICON_1 to ICON_10 are consecutive enum values, so i maps to ICON_i, for example 3 to
			// ICON_3.
			spNumRenderers.Add((SpriteIndex)(SpriteIndex.ICON_1 + (i - 1)), obj.GetComponent<SpriteRenderer>());
		}

		numberEffectObj = transform.FindChild("orange_effect").gameObject;
	}

	//新着情報アイコンのセット
	public void SetButtonNewActive(bool active)
	{
		// Shows or hides the background, the "new" marker and the effect according to active.
		spNumRenderers[SpriteIndex.BG].gameObject.SetActive(active);
		spNumRenderers[SpriteIndex.NEW].gameObject.SetActive(active);
		numberEffectObj.SetActive(active);
	}

	//数字アイコンのセット
	public void SetButtonNumber(int sum)
	{
		if(spNumRenderers[SpriteIndex.NEW].gameObject.activeSelf == true) {
			return;
		}

		// Counts above 10 show the 10 icon, so 14 shows ICON_10; 0 or less hides every number, the
		// background and the effect.
		if (sum > 10) {
			sum = 10;
		}

		for (int i = 1; i <= 10; i++) {
			spNumRenderers[(SpriteIndex)(SpriteIndex.ICON_1 + (i - 1))].gameObject.SetActive(i == sum);
		}

		bool enable = sum >= 1;
		spNumRenderers[SpriteIndex.BG].gameObject.SetActive(enable);
		numberEffectObj.SetActive(enable);
	}
}

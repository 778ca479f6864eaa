/*
 * Animates a bar and percentage label upward toward a target value: init finds the children,
 * empties the bar and fades it in, setTargetParcent stores a goal, and each Update steps the
 * current value toward it, rescaling the bar and label.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {

	float SECOND_SPEED = 0.3f;
	float HENDOU_SPEED = 1f;

	GameObject bgObject;
	GameObject barObject;

	int nowParcent = 0;
	int targetParcent;
	int timeParcent;
	
	UILabel labelObject;

	void Start () {
	}
	
	public void init()
	{
		gameObject.SetActive(true);
		bgObject = transform.FindChild("bgImage").gameObject;
		barObject = transform.FindChild("barImage").gameObject;
		labelObject = transform.FindChild("Label").GetComponent<UILabel>();
		Util.set_scale(barObject, 0f, 1f);
		nowParcent = 0;
		MyTween.Add(bgObject, 0.2f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f, 1f);
		MyTween.Add(barObject, 0.2f, 0f, MyTween.Loop.ONCE).FadeUIWidget(0f, 1f);
		setParcentText(nowParcent);
	}

	void Update () {
		//数値をプログレスバーに適用させる処理
		if (nowParcent < targetParcent) {
			int speed = 1;
			int difference = targetParcent - nowParcent;
			// Step grows with the gap: 40 away moves 5 per frame, 20 moves 3, 10 or less moves 1.
			if (30 < difference) {
				speed = 5;
			} else if (10 < difference) {
				speed = 3;
			}
			nowParcent += speed;
			if (targetParcent <= nowParcent) {
				nowParcent = targetParcent;
			}


			// Percent maps to horizontal scale, so 45 gives 0.45 width.
			Util.set_scale(barObject, nowParcent / 100f, 1f);
			setParcentText(nowParcent);
		}
	}

	/// <summary>
	/// プログレスバーの現在の値を取得する
	/// </summary>
	public int getParcent()
	{
		return nowParcent;
	}

	/// <summary>
	/// プログレスバーのパーセントを変更する
	/// </summary>
	public void setTargetParcent(int _par)
	{
		targetParcent = _par;
	}

	/// <summary>
	/// 一定時間でプログレスバーのパーセントを如何に変更させるか
	/// 現在未使用
	/// </summary>
	public void setTimeParcent(int _par)
	{
	}
	private void setParcentText(float _par)
	{
		labelObject.text = (string.Empty + (int)(_par)) + "%";
	}
}

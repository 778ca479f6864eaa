/*
 * Shows a "Now Loading" label near the bottom-right corner, with trailing dots that change every
 * 0.3 seconds. CreateObject instantiates the prefab under the parent and calls Init, which starts
 * the timer Update reads.
 */
using UnityEngine;

/// <summary>
/// 通信・読み込み中の表示.
/// </summary>
public class Loading : MonoBehaviour
{
	private const string TEXT = "Now Loading";
	private const float DOT_TIME = 0.3f;	// 点が増える間隔
	private const int DOT_MAX = 3;

	private NGUILabel textObject;
	private WaitTimeObject waitTime;
	private int dotCount;

	private void Init()
	{
		// The position is relative to the screen centre: 20 in from the right edge and 60 up from
		// the bottom, using the logical screen size.
		textObject = NGUILabel.CreateObject(gameObject, TEXT,
			GlobalData.Get().screenWidth / 2.0f - 20.0f, -GlobalData.Get().screenHeight / 2.0f + 60.0f, NGUILabel.ANCHOR_RIGHT_BOT);
		textObject.setFontSize(28);
		textObject.setFontColor(NGUILabel.COLOR_WHITE);
		dotCount = 0;
		waitTime = WaitTimeObject.startTime(DOT_TIME);
	}

	void Update()
	{
		if (waitTime.checkWaitTime()) {
			// Taking the count modulo DOT_MAX + 1 cycles it 0, 1, 2, 3, 0, so the label shows zero
			// to three dots.
			dotCount = (dotCount + 1) % (DOT_MAX + 1);
			textObject.setText(TEXT + new string('.', dotCount));
			waitTime = WaitTimeObject.startTime(DOT_TIME);
		}
	}

	public static Loading CreateObject(GameObject _parent)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/Loading"), new Vector3(0.0f, 0.0f, -20.0f), _parent.transform.localRotation);

		// The prefab's local values are reapplied after parenting so the parent's transform does
		// not change them.
		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		Loading script = (Loading)obj.GetComponent("Loading");
		script.Init();
		return script;
	}
}

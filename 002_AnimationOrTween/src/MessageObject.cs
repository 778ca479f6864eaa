/*
 * Creates a speech bubble under a parent with a centred black label of the given text, and pops it
 * from zero to full size. setActive(false) and Destroy both remove the whole object.
 */
using UnityEngine;

/// <summary>
/// キャラクターの吹き出しメッセージ.
/// </summary>
public class MessageObject : MonoBehaviour
{
	public const int fontHeight = 24;

	private NGUILabel textObject;

	private void Init(string _text)
	{
		textObject = NGUILabel.CreateObject(gameObject, _text, 0.0f, 0.0f, NGUILabel.ANCHOR_CENTER_MID);
		textObject.setFontSize(fontHeight);
		textObject.setFontColor(NGUILabel.COLOR_BLACK);

		// ポップして出す
		Util.set_scale(gameObject, 0.0f, 0.0f);
		// The pop lasts 0.2 s divided by the game speed, e.g. 0.1 s at speed 2, with an expo-out
		// ease.
		MyTween.Add(gameObject, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).Scale(new Vector3(1.0f, 1.0f, 1.0f), MyTween.EaseExpoOut);
	}

	/// <summary>
	/// オブジェクトを作成する.
	/// </summary>
	public static MessageObject CreateObject(GameObject _parent, string _text, float _x, float _y)
	{
		GameObject obj = (GameObject)Instantiate(Resources.Load("Prefabs/Common/MessageObject"), new Vector3(_x, _y, -1.0f), _parent.transform.localRotation);

		Vector3 tempPos = obj.transform.localPosition;
		Quaternion tempRot = obj.transform.localRotation;
		Vector3 tempScale = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tempPos;
		obj.transform.localRotation = tempRot;
		obj.transform.localScale = tempScale;

		MessageObject script = (MessageObject)obj.GetComponent("MessageObject");
		script.Init(_text);
		return script;
	}

	/// <summary>
	/// 表示切替. 消すときはオブジェクトごと破棄する.
	/// </summary>
	public void setActive(bool _active)
	{
		gameObject.SetActive(_active);
		if (!_active) {
			// Hiding also destroys the object, so it can't be shown again afterwards.
			Destroy(gameObject);
		}
	}

	public void Destroy()
	{
		Destroy(gameObject);
	}
}

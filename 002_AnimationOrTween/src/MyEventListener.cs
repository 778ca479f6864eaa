/*
 * Keeps one set of touch callbacks per object: delegates for press, up, release, hover and drag.
 * Each CallOn method invokes its delegate with the object, skipping any left null, and NGUI
 * messages are routed into the same calls.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクトへのタッチを受けて登録された処理を呼ぶ.
/// CameraMap からの呼び出しと、NGUI のカメラから届くメッセージの両方で動く.
/// </summary>
public class MyEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public VoidDelegate onUp;
	public VoidDelegate onRelease;
	public BoolDelegate onHover;
	public VectorDelegate onDrag;

	public static MyEventListener Get(GameObject go)
	{
		MyEventListener listener = go.GetComponent<MyEventListener>();
		if (listener == null) {
			// Get reuses an existing listener, so assigning a delegate replaces one set earlier.
			listener = go.AddComponent<MyEventListener>();
		}
		return listener;
	}

	// 押し込み
	public void CallOnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	// 押したものの上で離した
	public void CallOnUp()
	{
		if (onUp != null) onUp(gameObject);
	}

	// 上で離した
	public void CallOnRelease()
	{
		if (onRelease != null) onRelease(gameObject);
	}

	public void CallOnHover(bool _state)
	{
		if (onHover != null) onHover(gameObject, _state);
	}

	public void CallOnDrag(Vector2 _delta)
	{
		if (onDrag != null) onDrag(gameObject, _delta);
	}

	// NGUI のメッセージ
	void OnPress(bool isPressed)
	{
		// Press-down maps to onClick and NGUI's OnClick to onUp, so onClick fires on touch, before
		// a tap completes.
		if (isPressed) {
			CallOnClick();
		} else {
			CallOnRelease();
		}
	}

	void OnClick()
	{
		CallOnUp();
	}

	void OnHover(bool isOver)
	{
		CallOnHover(isOver);
	}

	void OnDrag(Vector2 delta)
	{
		CallOnDrag(delta);
	}
}

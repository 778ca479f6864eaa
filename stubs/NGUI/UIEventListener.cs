// Stand-in for NGUI: UIEventListener, which hands the click, press, hover and drag messages its object gets on to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onHover;
	public VectorDelegate onDrag;

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(gameObject, isPressed);
	}

	void OnHover(bool isOver)
	{
		if (onHover != null) onHover(gameObject, isOver);
	}

	void OnDrag(Vector2 delta)
	{
		if (onDrag != null) onDrag(gameObject, delta);
	}

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

// Stand-in for the in-app web view plug-in: keeps the page, margins and visibility it is given and shows nothing.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visibility;
	public int marginLeft, marginTop, marginRight, marginBottom;
	public System.Action<string> callback;

	public void Init(System.Action<string> cb = null)
	{
		callback = cb;
	}

	public void LoadURL(string _url)
	{
		url = _url;
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}
}

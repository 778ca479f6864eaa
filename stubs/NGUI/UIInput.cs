// Stand-in for NGUI: UIInput, a text field that keeps the value typed or set into it.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
}

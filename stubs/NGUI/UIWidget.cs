// Stand-in for NGUI: UIWidget, the base of every drawn element; keeps colour, alpha, depth, size and pivot, and draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

// Stand-in for NGUI: UILabel, a widget that keeps its text and font settings and draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }
	public enum Overflow { ShrinkContent }

	public string text = "";
	public int fontSize = 16;
	public int spacingY;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Overflow overflowMethod = Overflow.ShrinkContent;
}

// Stand-in for NGUI: UI2DSprite, a widget that keeps the Sprite it is given and draws nothing.
using UnityEngine;

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

// Stand-in for NGUI: UISprite, an atlas sprite widget that draws nothing.
using UnityEngine;

public class UISprite : UIWidget
{
}

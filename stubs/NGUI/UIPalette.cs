// Stand-in for NGUI: UIPalette, the named colours the files give labels and icons.
using UnityEngine;

public static class UIPalette
{
	public static class PALETTE
	{
		public static readonly Color COLOR_GREEN_WHITE = new Color(0.7f, 1f, 0.7f);
		public static readonly Color COLOR_RED_WHITE = new Color(1f, 0.7f, 0.7f);
	}
}

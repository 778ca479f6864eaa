// Stand-in for NGUI: NGUIText, only the alignment names and the text colours the files use.
using UnityEngine;

public static class NGUIText
{
	public enum Alignment { Left, Center, Right }

	public static class textColor
	{
		public static readonly Color normal = Color.white;
		public static readonly Color gray = new Color(0.5f, 0.5f, 0.5f);
	}
}

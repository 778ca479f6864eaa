/*
 * Maps rectangles laid out for a fixed reference resolution onto the real screen. It scales them
 * uniformly to fit and centers them, leaving bars on the sides or at top and bottom. The
 * constructor computes the scale and offset once from the current Screen size, and the GetRect
 * methods apply them.
 */
using UnityEngine;


public class GuiScaler
{
	private float _scale;
	private Vector2 _offset;

	public GuiScaler(  int fixWidth = 640, 
						int fixHeight = 960,
						bool isPortrait = false )
	{
		Calc(fixWidth, fixHeight, isPortrait);
	}

	/// <summary>
	/// Example, 640x960 on a 1080x1920 screen: sample 0.667, ratio 0.5625/0.667 = 0.844 &lt; 1, so
	/// width fits, scale = 1080/640 = 1.6875, offset.y = 0.078 × 1920 = 150. On 1920x1080 the else
	/// branch gives scale 1.125 and offset.x 600.
	/// </summary>
	void Calc( int w, int h, bool portrait = false )
	{
		// isPortrait swaps the reference width and height.
		float guiW = portrait ? h : w;
		float guiH = portrait ? w : h;
		float sample = guiW / guiH;
		float screenRatio = Screen.width / (float)Screen.height;
		float ratio = screenRatio / sample;

		Rect rect = new Rect( 0, 0, 1, 1 );
		if( ratio < 1f )
		{
			rect.x = 0;
			rect.width = 1;
			rect.y = ( 1f - ratio ) / 2f;
			rect.height = ratio;
			this._scale = Screen.width / guiW;
		}
		else
		{
			ratio = 1f / ratio;
			rect.x = ( 1f - ratio ) / 2f;
			rect.width = ratio;
			rect.y = 0;
			rect.height = 1;
			this._scale = Screen.height / guiH;
		}

		this._offset.x = rect.x * Screen.width;
		this._offset.y = rect.y * Screen.height;
	}

	/// <summary>
	/// 座標を調整する.
	/// </summary>
	/// <param name="x">調整したいX座標（基準座標）</param>
	/// <param name="y">調整したいY座標（基準座標）</param>
	/// <param name="width">調整したい横幅（基準の横幅）</param>
	/// <param name="height">調整したい縦幅（基準の縦幅）</param>
	public Rect GetRect( float x, float y, float width, float height )
	{
		Rect returnRect = new Rect
		(
			this._offset.x + x * this._scale,
			this._offset.y + y * this._scale,
			width * this._scale,
			height * this._scale
		);

		return returnRect;
	}

	public Rect GetRect( Rect rect )
	{
		return GetRect( rect.x, rect.y, rect.width, rect.height );
	}

	/// <summary>
	/// Halves everything, the offset included.
	/// </summary>
	public Rect GetRectHalf( float x, float y, float width, float height )
	{
		Rect returnRect = new Rect
		(
			( this._offset.x + x * this._scale ) / 2,
			( this._offset.y + y * this._scale ) / 2,
			( width * this._scale  ) / 2,
			( height * this._scale  ) / 2
		);

		return returnRect;
	}

	public Rect GetRectHalf( Rect rect )
	{
		return GetRectHalf( rect.x, rect.y, rect.width, rect.height );
	}
}

/*
 * Sizes a battle camera to the screen and crops it to a centred horizontal band. Awake ends with
 * setClipHeight(0), so the viewport has zero height until a caller opens it.
 */
using UnityEngine;

public class CameraBattle : MonoBehaviour {

	public bool iPadFlag = false;
	//背景テクスチャ等のUnitの大きさ
	private float spriteBaseSize = 1.0f;

	private float clipSizeNow;
	public  float gameScreenWidth = 640;
	public  float gameScreenHeight = 960;

	// Use this for initialization
	void Awake () {
		float aspect = (float)Screen.height/(float)Screen.width;
		//固定横かどうか
		if(iPadFlag){
			gameScreenHeight = gameScreenWidth*aspect;
			camera.orthographicSize = gameScreenWidth / spriteBaseSize / 2;
		}else if(aspect < 1.5f){
			aspect = (float)Screen.width/(float)Screen.height;
			gameScreenWidth = gameScreenHeight*aspect;
		}else{
			gameScreenHeight = gameScreenWidth*aspect;
		}

		setClipHeight(0.0f);
	}

	/// <summary>
	/// _h is a fraction of the screen height from 0 to 1; for example, 0.5 gives rect y 0.25,
	/// height 0.5 and half the view size.
	/// </summary>
	public void setClipHeight( float _h )
	{
		camera.rect = new Rect(0f, (1f - _h)/2f, 1f, _h);
		camera.orthographicSize = gameScreenHeight / spriteBaseSize / 2 * _h;
	}

	/// <summary>
	/// Takes a height in world units, keeps it so setClipScale can apply it again, and turns it
	/// into a fraction.
	/// </summary>
	public void setClipHeight_2( float _h )
	{
		clipSizeNow = _h;
		float f = _h/gameScreenHeight;
		setClipHeight(f);
	}

	public void setClipScale(float _scale)
	{
		spriteBaseSize = _scale;

		setClipHeight_2(clipSizeNow);
	}

	/// <summary>
	/// Resets only the divisor; the camera keeps its size until a clip method is called again.
	/// </summary>
	public void clearClipScale()
	{
		spriteBaseSize = 1.0f;
	}
}

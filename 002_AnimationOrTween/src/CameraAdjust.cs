/*
 * Fits an orthographic camera to the screen around a 640x960 design area, once in Awake. With
 * fixWidthFlg set, or on screens whose height/width is 1.5 or more, width stays fixed and height
 * follows the aspect. Otherwise height stays fixed and width widens; for example, 1536x2048 gives
 * width 960*0.75 = 720.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {

	//背景テクスチャ等のUnitの大きさ
	private const float spriteBaseSize = 1.0f;

	public bool fixWidthFlg = false;
	public float manualWidth = 640;
	public float manualHeight = 960;

	// Use this for initialization
	void Awake () {
		Camera camera = GetComponent<Camera>();
		float aspect = (float)Screen.height/(float)Screen.width;
		//固定横かどうか
		if(fixWidthFlg){
			manualHeight = manualWidth*aspect;
		}else if(aspect < 1.5f){
			aspect = (float)Screen.width/(float)Screen.height;
			manualWidth = manualHeight*aspect;
		}else{
			manualHeight = manualWidth*aspect;
		}

		camera.orthographicSize = manualHeight / spriteBaseSize / 2;
	}
	/// <summary>
	/// height is in world units; f is its share of the full height, and the viewport is centred
	/// vertically with the view size scaled to match.
	/// </summary>
	public void SetClipHeight( float height )
	{
		float f = height/manualHeight;
		camera.rect = new Rect(0f, (1f - f)/2f, 1f, f);
		camera.orthographicSize = manualHeight / spriteBaseSize / 2 * f;
	}
}

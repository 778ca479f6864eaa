/*
 * Fits an orthographic camera to the screen once, in Start, using the same fixed-width and
 * fixed-height rules as the other cameras. For example, 1080x1920 has height/width 1.78, so the
 * height becomes 640*1.78 = 1138 and orthographicSize 569.
 */
using UnityEngine;

public class CameraTouchViewer : MonoBehaviour {

	//背景テクスチャ等のUnitの大きさ
	private float spriteBaseSize = 1.0f;

	public bool fixWidthFlg = false;

	private Camera camera;
	private float clipSizeNow;

	//ワールド座標での横の大きさ
	public float manualWidth = 640;
	//ワールド座標での縦の大きさ
	public float manualHeight = 960;

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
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
}

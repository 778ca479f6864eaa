/*
 * Resizes an orthographic camera every frame so that changes to the screen's aspect are followed.
 * Start copies the inspector sizes into base values, so each frame starts from them and earlier
 * results don't build up. Screens whose height/width is under 1.5 keep the base height; taller
 * ones keep the base width.
 */
using UnityEngine;

public class CameraEffect : MonoBehaviour {

	//背景テクスチャ等のUnitの大きさ
	private float spriteBaseSize = 1.0f;

	private Camera camera;

	//マウス操作用
	private bool touchFlag = false;
	private Vector2 touchXY;

	public float manualWidth = 640;
	public float manualHeight = 960;

	private float baseWidth;
	private float baseHeight;

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
		touchFlag = false;
		touchXY = new Vector2();
		baseWidth = manualWidth;
		baseHeight = manualHeight;
	}

	// Update is called once per frame
	void Update () {
		// Skips the frame before Start has found the camera, or when a size is not positive.
		if (!camera || manualWidth <= 0 || manualHeight <= 0) {
			return;
		}
		float aspect = (float)Screen.height/(float)Screen.width;
		if(aspect < 1.5f){
			aspect = (float)Screen.width/(float)Screen.height;
			manualHeight = baseHeight;
			manualWidth = baseHeight*aspect;
		}else{
			manualWidth = baseWidth;
			manualHeight = baseWidth*aspect;
		}

		camera.orthographicSize = manualHeight / spriteBaseSize / 2;
	}
}

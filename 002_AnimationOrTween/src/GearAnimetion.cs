/*
 * Turns the object about its local z axis in a loop of tween steps. Each step waits moveSpan
 * seconds, then replaces any MyTween on the object with a new one that rotates by rotValue over
 * moveSpeed seconds using the chosen easing. It waits that long and starts itself again. Enabling
 * and disabling the component start and stop the loop, and stopFlg keeps either call from acting
 * twice.
 */
using UnityEngine;
using System.Collections;

//歯車などを回転するスクリプト
public class GearAnimetion : MonoBehaviour {

	//歯車などを回転するスクリプト
	public float rotValue = 0.0f;	//回転量(符号で方向)
	public float moveSpan = 0.0f;	//待機
	public float moveSpeed = 0.0f;	//回転速度
	public EasingType easingType = EasingType.BACK_IN;
	
	private bool stopFlg = true;
	
	private MyTween.Easing easing = MyTween.EaseBackIn;

	public enum EasingType {
		BACK_IN,
		EXPO_OUT,
		EXPO_IN,
	}

	// Use this for initialization
	void Start () {
		
		//リセット
		transform.localEulerAngles = Vector3.zero;
		
		if(easingType == EasingType.BACK_IN) {
			easing = MyTween.EaseBackIn;
		}else if(easingType == EasingType.EXPO_OUT) {
			easing = MyTween.EaseExpoOut;
		}else if(easingType == EasingType.EXPO_IN) {
			easing = MyTween.EaseExpoIn;
		}
		
	}
	
	void OnEnable() {
		StartAnime();
	}
	void OnDisable() {
		StopAnime();
	}
	
	//回転を繰り返し再生
	public IEnumerator RotAnimetion () {
		
		if(moveSpan > 0) yield return new WaitForSeconds(moveSpan);
		
		MyTween tween = gameObject.GetComponent<MyTween>();
		if(tween != null) {
			tween.Clear();
			tween = null;
		}
		Vector3 rot = transform.localEulerAngles;
		// The target adds to the current angle, so with rotValue 90 each step goes a further 90
		// degrees.
		rot.z += rotValue;
		tween = MyTween.Add(gameObject, moveSpeed, 0, MyTween.Loop.ONCE); 
		tween.Rotate(rot, easing);
		
		yield return new WaitForSeconds(moveSpeed);
		
		//REPLAY
		if(rotValue != 0.0f)StartCoroutine("RotAnimetion");
	}

	//歯車を停止
	public void StopAnime () {
		
		if(stopFlg == true)return;
		
		stopFlg = true;
		
		StopCoroutine("RotAnimetion");
			
	}
		
	//歯車を回転開始
	public void StartAnime () {
		if(stopFlg == false)return;
		
		
		stopFlg = false;

		// If rotValue is zero, the flag is still cleared but no rotation runs.
		if(rotValue != 0.0f)StartCoroutine("RotAnimetion");
	}
}

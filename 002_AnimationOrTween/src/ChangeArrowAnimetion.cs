/*
 * Loops a ping-pong move and scale tween on this object while it is enabled. OnEnable starts a
 * coroutine by name. The coroutine clears any existing MyTween, snaps back to initPos and
 * initScale, and adds a ping-pong tween toward the targets. It then waits animeTime plus
 * maxWaitTime and starts itself again. stopFlg pairs enable with disable, so only one coroutine
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
// 向きを変えるアニメーションをつける
//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆
//★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆★☆

/// <summary>
/// マイチェンジアローアニメーションクラス
/// </summary>
public class ChangeArrowAnimetion : MonoBehaviour {

	private enum SP_TYPE
	{
		NONE=0,
		SP_RENDERER,
		UI2D,
	}
	private SP_TYPE spType;

	/// <summary>
	/// アニメーションの速さ
	/// </summary>
	public float animeTime = 0.6f;

	/// <summary>
	/// 極端に頭の部分で待つ時間
	/// </summary>
	public float maxWaitTime = 0.25f;

	/// <summary>初期ポジション</summary>
	public Vector3 initPos = new Vector3( 0.0f, 95.0f, 0.0f );
	/// <summary>ターゲットポジション</summary>
	public Vector3 targetPos = new Vector3( 0.0f,  90.0f, 0.0f );

	/// <summary>初期サイズ</summary>
	public Vector3 initScale = new Vector3( 0.8f, 0.8f, 1.0f );
	/// <summary>ターゲットサイズ</summary>
	public Vector3 targetScale = new Vector3( 0.9f, 0.8f, 1.0f );
	
	private bool stopFlg = true;

	// Use this for initialization
	void Start () {
		SpriteRenderer sRenderer = gameObject.GetComponent<SpriteRenderer>();
		if(sRenderer!=null)
		{
			spType = SP_TYPE.SP_RENDERER;
		}
		else{
		
			UI2DSprite ui2d = gameObject.GetComponent<UI2DSprite>();
			if(ui2d!=null)
			{
				spType = SP_TYPE.UI2D;
			}
			else{
				spType = SP_TYPE.NONE;
			}
		}
	}

	void OnEnable() {
		// stopFlg keeps repeated enables from starting a second loop.
		if(!stopFlg) {
			return;
		}
		stopFlg = false;
		StartCoroutine("StartAnimeTion");
	}

	void OnDisable() {
		if(stopFlg) {
			return;
		}
		stopFlg = true;
		// The string form is used because StopCoroutine(string) only stops coroutines started by
		// the same name string.
		StopCoroutine("StartAnimeTion");
	}

	//表示場所のチェンジ
	private IEnumerator StartAnimeTion() {
	
		// Any earlier tween is cleared first so tweens don't stack on each restart.
		MyTween tween = gameObject.GetComponent<MyTween>();
		if(tween != null) {
			tween.Clear();
			tween = null;
		}
		transform.localPosition = initPos;
		transform.localScale = initScale;
		tween = MyTween.Add( gameObject, animeTime, 0.0f, MyTween.Loop.PING_PONG_LOOP );
		tween.Move(targetPos, MyTween.EaseExpoIn );
		tween.Scale(targetScale, MyTween.EaseExpoIn );
		// With the defaults this waits 0.6 + 0.25 = 0.85 s, after which the restart snaps the
		// arrow back to its start values.
		yield return new WaitForSeconds(animeTime+maxWaitTime);
		//再度呼び出し
		StartCoroutine("StartAnimeTion");
	}
}

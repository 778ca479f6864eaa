/*
 * Manages battle effects, a slash ("zangeki") effect sequence, left/right scene-change animations
 * and screen fades. Effects are first created hidden and off-screen, stored in a list and keyed by
 * effect id and target id. They are later found again and started, moved, shown or destroyed. Each
 * start call clears waitEffectFlag. Update (for scene changes and fades) or the animation end
 * callback (for slashes) sets it again, and callers poll checkEffectEndFlag. One shared myTween
 * handle means that starting a move or destroying any effect stops whichever move tween is
 * running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleEffectManager : MonoBehaviour
{
	private const float		SCENE_CHANGE_SPEED		= 2140.0f;
	/// <summary>
	/// The scene-change exit calls use this as the stop position, positive for the ally side and
	/// negative for the enemy side.
	/// </summary>
	private const float		SCENE_CHANGE_FADE_SIZE	= 840.0f;
	public  FadeObject		fade;
	public	FadeObject		fadeInside;
	public	GameObject		fadeSceneChange;		// Ｌ―Ｒシーンチェンジ

	// メンバ
	bool					waitEffectFlag;
	bool					zangekiEndEvent;
	BattleEffectObject		zangekiObject;
	/// <summary>
	/// Slash effects use these counters as their target ids. The nth createEffectZangeki call pairs
	/// with the nth startEffectZangeki call.
	/// </summary>
	int						zangekiCreateIndex;
	int						zangekiStartIndex;
	bool					sceneChangeFadeEndFlag_Ally;		// シーンチェンジが終わったかフラグ
	bool					sceneChangeFadeEndFlag_Enemy;		// シーンチェンジが終わったかフラグ
	float					targetX;
	float					nowX;
	bool					fadeFlag;							// フェードが終了しているかフラグ
	
	// エフェクト
	List< BattleEffectObject >	battleEffectObject;

	// 動作
	float			animeSpeed = 1.0f;

	// Tween
	private MyTween	myTween;

	void Start()
	{
	}

	void Update()
	{
		// シーンチェンジの終了チェック
		if( sceneChangeFadeEndFlag_Ally )
		{
			// The scene change counts as done once its animator is back in its wait or default
			// state.
			if( fadeSceneChange.GetComponent<AnimSceneChange>().GetStateWait() ||
				 fadeSceneChange.GetComponent<AnimSceneChange>().GetStateDefault() )
			{
				sceneChangeFadeEndFlag_Ally = false;

				waitEffectFlag = true;
			}
		}

		// シーンチェンジの終了チェック
		if( sceneChangeFadeEndFlag_Enemy )
		{
			if( fadeSceneChange.GetComponent<AnimSceneChange>().GetStateWait() ||
				 fadeSceneChange.GetComponent<AnimSceneChange>().GetStateDefault() )
			{
				sceneChangeFadeEndFlag_Enemy = false;

				waitEffectFlag = true;
			}
		}

		// フェードの終了チェック
		if( fadeFlag )
		{
			if( fadeInside.checkFinish() )
			{
				fadeFlag = false;

				waitEffectFlag = true;
			}
		}
	}

	// アクティブ
	public void setActive( bool _active )
	{
		if( _active )
		{
			// Activation restarts the slash pairing from index 0.
			zangekiCreateIndex = 0;
			zangekiStartIndex = 0;
		}
		else
		{
			// Deactivation fades out, hides the scene-change object and destroys every stored
			// effect.
			fade.fadeOut();
			fadeSceneChange.SetActive( false );
			effectDestroyAll();
		}
	}

	// エフェクト生成
	public void createEffect( int _effectId, int _targetId, float _x, float _y, float _z, float _time, bool _revers, bool _backFlag, float _scale )
	{
		// The effect is parked at (-1000,1000) and hidden. Position, time and mirroring are
		// applied later by startEffect.
		BattleEffectObject effectObject	= BattleEffectObject.CreateObject( gameObject, _effectId, _targetId, -1000.0f, 1000.0f, _z, _backFlag, _scale );
		effectObject.gameObject.SetActive( false );
		addEffect( effectObject );
	}

	// エフェクト追加
	private void addEffect( BattleEffectObject _obj )
	{
		if( battleEffectObject == null )
		{
			// The list is created lazily, and effectDestroyAll sets it back to null.
			battleEffectObject = new List< BattleEffectObject >();
		}

		battleEffectObject.Add( _obj );
	}

	// エフェクト検索
	private BattleEffectObject searchEffect( int _effectId, int _targetId )
	{
		if( battleEffectObject != null )
		{
			for( int i=0; i<battleEffectObject.Count; i++ )
			{
				// This returns the first match in creation order. getEffectObject matches on
				// target id alone and searches from the newest entry, so the two can pick
				// different objects when ids repeat.
				if( battleEffectObject[i].effectId == _effectId && battleEffectObject[i].targetId == _targetId )
				{
					return battleEffectObject[i];
				}
			}
		}

		return null;
	}

	// エフェクト開始
	public void startEffect( int _effectId, int _targetId, float _x, float _y, float _z, float _time, bool _revers, bool _backFlag, float _scale )
	{
		BattleEffectObject eo = searchEffect( _effectId, _targetId );
		if( eo == null )
		{
			return;
		}

		Util.set_xy( eo.gameObject, _x, _y );
		eo.gameObject.SetActive( true );

		// エフェクト時間
		if( 0 < _time )
		{
			eo.setEffectTime( _time );
		}

		// REVERS
		if( _revers )
		{
			// 3D effects are mirrored by flipping their scale. Others go through Util.setRevers.
			if( eo.flag3D )
			{
				Util.scale_reverse( eo.gameObject );
			}
			else
			{
				Util.setRevers( eo.gameObject );
			}
		}
	}
	
	//////////////////////
	// ZANGEKIエフェクト
	public void createEffectZangeki( float _angle, int _effectId )
	{
		// エフェクトゲームオブジェクト生成
		BattleEffectObject effectObject	= BattleEffectObject.CreateObject( gameObject, _effectId, zangekiCreateIndex, -1000.0f, 1000.0f, 0.0f, false, 1.0f );
		effectObject.gameObject.SetActive( false );
		addEffect( effectObject );

		// インデックス
		zangekiCreateIndex++;
	}
	
	// ZANGEKIエフェクト開始
	public void startEffectZangeki( float _angle, int _effectId )
	{
		zangekiObject = searchEffect( _effectId, zangekiStartIndex );
		// The index advances even when no effect is found, so later starts stay paired with their
		// create calls.
		zangekiStartIndex++;
		if( zangekiObject == null )
		{
			return;
		}
		// The object is turned off first, so the SetActive(true) below is always a fresh
		// activation.
		if( zangekiObject.gameObject.activeSelf )
		{
			zangekiObject.gameObject.SetActive( false );
		}

		Util.set_xy( zangekiObject.gameObject, 0.0f, 0.0f );
		Util.setRotation( zangekiObject.gameObject, _angle + 90.0f );
		zangekiObject.gameObject.SetActive( true );

		// フェードイン
		fade.fadeIn();

		// エフェクト時間
		zangekiObject.setEffectTime( 1.5f );

		// 終了イベント用
		GameObject go = zangekiObject.transform.FindChild( "anime" ).gameObject;
		// The effect's "anime" child reports its animation end to endEffectZangeki, when it has
		// the listener.
		var ael = (go.GetComponent("AnimationEventListener") as AnimationEventListener);
		if( ael != null )
		{
			ael.animeEnd = endEffectZangeki;
		}
		zangekiEndEvent = false;

		// 待機
		waitEffectFlag = false;
	}
	
	//////////////////////
	// エフェクト終了処理
	public void endEffectZangeki()
	{
		// The first end call after a start marks the slash as finished. Any further call only
		// hides the effect.
		if( !zangekiEndEvent )
		{
			zangekiEndEvent = true;
			waitEffectFlag = true;
		}
		else
		{
			// 非表示化
			zangekiObject.gameObject.SetActive( false );
		}
	}

	//////////////////////
	// エフェクトフェード終了
	public void endEffectZangekiFadeOut()
	{
		// This undoes the fade.fadeIn started with the slash.
		fade.fadeOut();
	}


	////////////////////////////////////////////////////// シーンチェンジ
	// F 戦闘シーンフェードイン		ALLY
	public void sceneChangeFadeOut_Ally()
	{
		// オブジェクトON
		fadeSceneChange.SetActive( true );
		
		// シーンチェンジ_Ｌ->Ｒ
		fadeSceneChange.GetComponent<AnimSceneChange>().StartL2R();
		SoundManager.Get().playSe( SoundManager.SE_SCENECHANGE, -1.0f, 1.0f, 0.4f, 0.0f, 0 );		// SE

		// シーンチェンジエフェクト終了待機
		sceneChangeFadeEndFlag_Ally = true;

		// 終了チェック
		waitEffectFlag = false;

		// 停止位置
		targetX = 0.0f;
		nowX = -840;
	}

	// Ｆ 戦闘シーンフェードアウト		ALLY
	public void sceneChangeFadeIn_Ally()
	{
		// オブジェクトON
		fadeSceneChange.SetActive( true );
		
		// シーンチェンジ_Ｌ->Ｒ
		fadeSceneChange.GetComponent<AnimSceneChange>().EndL2R();

		// シーンチェンジエフェクト終了待機
		sceneChangeFadeEndFlag_Ally = true;

		// 終了チェック
		waitEffectFlag = false;

		// 停止位置
		targetX = SCENE_CHANGE_FADE_SIZE;
	}

	// F 戦闘シーンフェードイン		ENEMY
	public void sceneChangeFadeOut_Enemy()
	{
		// オブジェクトON
		fadeSceneChange.SetActive( true );
		
		// シーンチェンジ_Ｒ->Ｌ
		fadeSceneChange.GetComponent<AnimSceneChange>().StartR2L();
		SoundManager.Get().playSe(SoundManager.SE_SCENECHANGE, 1.0f, -1.0f, 0.4f, 0.0f, 0);		// SE

		// シーンチェンジエフェクト終了待機
		sceneChangeFadeEndFlag_Enemy = true;

		// 終了チェック
		waitEffectFlag = false;

		// 停止位置
		targetX = 0.0f;
		nowX = SCENE_CHANGE_FADE_SIZE;
	}

	// Ｆ 戦闘シーンフェードアウト		ENEMY
	public void sceneChangeFadeIn_Enemy()
	{
		// オブジェクトON
		fadeSceneChange.SetActive( true );
		
		// シーンチェンジ_Ｒ->Ｌ
		fadeSceneChange.GetComponent<AnimSceneChange>().EndR2L();

		// シーンチェンジエフェクト終了待機
		sceneChangeFadeEndFlag_Enemy = true;

		// 終了チェック
		waitEffectFlag = false;

		// 停止位置
		targetX = -SCENE_CHANGE_FADE_SIZE;
	}

	////////////////////////////////////////////////////// フェード
	// G シーン画面フェードアウト
	public void sceneChangeScreenFadeIn( float _time )
	{
		// フェードフラグ
		fadeFlag = true;

		// フェードインアウト
		fadeInside.time = _time;
		// This runs fadeInside.fadeOut for _time. Update sets waitEffectFlag when
		// fadeInside.checkFinish reports the end.
		fadeInside.fadeOut();

		// 終了チェック
		waitEffectFlag = false;
	}

	// G シーン画面フェードイン
	public void sceneChangeScreenFadeOut( int _colorId, float _time )
	{
		// フェードフラグ
		fadeFlag = true;

		// フェードインアウト
		fadeInside.time = _time;
		// This runs fadeInside.fadeIn with a colour id, and completion is detected the same way.
		fadeInside.fadeIn(_colorId);

		// 終了チェック
		waitEffectFlag = false;
	}

	/////////////////////////////////////// エフェクト
	// エフェクト終了チェック
	public bool checkEffectEndFlag()
	{
		return waitEffectFlag;
	}

	// エフェクトアクティブ
	public void effectSetActive( int _targetId, bool _active )
	{
		// The lookup is by target id only, and the most recently added match wins.
		BattleEffectObject eo = getEffectObject( _targetId );
		if( eo != null )
		{
			eo.gameObject.SetActive( _active );
		}
	}

	// エフェクト位置X設定
	public void effectSetPositionX( int _targetId, float _x )
	{
		// move停止
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		// ゲームオブジェクト位置
		BattleEffectObject eo = getEffectObject( _targetId );
		if( eo != null )
		{
			Util.set_x( eo.gameObject, _x );
		}
	}

	// エフェクト移動_１
	public void effectSetMove_1( int _targetId, float _x, float _y, float _speed )
	{
		// move停止
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		// ゲームオブジェクト位置
		BattleEffectObject eo = getEffectObject( _targetId );
		if( eo != null )
		{
			// Easing
			Vector3 distance		= eo.gameObject.transform.localPosition;
			distance.x				= _x;
			distance.y				= _y;
			// _speed goes into the same tween slot that myTweenBgColor fills with a time.
			myTween = MyTween.Add( eo.gameObject, _speed, 0, MyTween.Loop.ONCE ).Move( distance );
		}
	}

	// エフェクト移動_２
	public void effectSetMove_2( int _targetId, float _speed )
	{
		// move停止
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		// ゲームオブジェクト位置
		BattleEffectObject eo = getEffectObject( _targetId );
		if( eo != null )
		{
			// Movement is handed to the effect object itself instead of the shared tween.
			eo.setMove( _speed );
		}
	}

	// エフェクト削除
	public void effectDestroy( int _targetId )
	{
		// move停止
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		// ゲームオブジェクト位置
		BattleEffectObject eo = getEffectObject( _targetId );
		if( eo != null )
		{
			// The entry stays in battleEffectObject until effectDestroyAll clears the list.
			UnityEngine.Object.Destroy( eo.gameObject );
		}
	}

	// ゲームオブジェクト取得
	private BattleEffectObject getEffectObject( int _targetId )
	{
		if( battleEffectObject != null )
		{
			// The search runs from the end so the newest effect for a target is returned.
			for( int i=battleEffectObject.Count-1; 0<=i; i-- )
			{
				if( battleEffectObject[i].targetId == _targetId )
				{
					return battleEffectObject[i];
				}
			}
		}

		return null;
	}

	// 全エフェクトを削除
	public void effectDestroyAll()
	{
		// move停止
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		if( battleEffectObject != null )
		{
			for( int i=0; i<battleEffectObject.Count; i++ )
			{
				if( battleEffectObject[i] != null )
				{
					UnityEngine.Object.Destroy( battleEffectObject[i].gameObject );
					battleEffectObject[i] = null;
				}
			}
			// After the objects are destroyed the list is dropped, and the next addEffect creates
			// a new one.
			battleEffectObject.Clear();
			battleEffectObject = null;
		}

		// The slash counters reset so the next created slash pairs again with index 0.
		zangekiCreateIndex = 0;
		zangekiStartIndex = 0;
	}
}

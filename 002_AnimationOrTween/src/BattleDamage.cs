/*
 * Shows a short battle status label whose child object (miss, critical, guard, poison or stun) is
 * chosen by a type number from 1 to 5. CreateObject spawns it off-screen, Init hides it and
 * setDamage turns on the matching child. startObject later places and shows it. Types other than 2
 * hide again after two seconds, through a WaitTimeObject that Update polls. Type 2 runs a
 * coroutine that fades the label, lifts it and then destroys it.
 */
using UnityEngine;
using System.Collections;

public class BattleDamage : MonoBehaviour
{
	public const int	TYPE_ANIMAL		= 1;
	public const int	TYPE_ARMOR		= 2;
	public const int	TYPE_FLAPPING	= 3;
	public const int	TYPE_FLAPPING2	= 4;
	public const int	TYPE_ETC_COLOR	= 5;
	public const float	TEXT_BASE_Y		= 100.0f;

	public int			type;
	private GameObject	targetObject;

	private WaitTimeObject	waitTime;

	private float			baseY;

	void Start()
	{
	}

	void Update()
	{
		// Only type 2 sets targetObject, so this timed hide covers the other types. They are
		// deactivated but not destroyed.
		if( targetObject == null )
		{
			if( waitTime != null && waitTime.checkWaitTime() )
			{
				waitTime = null;

				gameObject.SetActive( false );
			}
		}
	}

	// 初期化
	private void Init()
	{
		gameObject.SetActive( false );
	}

	// オブジェクトの生成
	public static BattleDamage CreateObject( GameObject _parent, int _type, float _x, float _y ) 
	{
		// プリファブのロード
		GameObject obj = ( GameObject )Instantiate( Resources.Load( "Prefabs/BattleUI/battleDamage" ), new Vector3(-1000.0f,1000.0f,-10), _parent.transform.localRotation );

		// トランスフォームの設定
		Vector3 pos = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 scl = obj.transform.localScale;
		obj.transform.parent = _parent.transform ;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = q;
		obj.transform.localScale = scl;
		
		// スクリプトの取得
		BattleDamage script = ( BattleDamage )obj.GetComponent( "BattleDamage" );
		
		// Init deactivates the root first. The child that setDamage turns on therefore stays
		// unseen until startObject activates the root.
		script.Init();

		script.setDamage( _type );

		return script;
	}

	// 開始
	public void startObject( float _x, float _y )
	{
		// 位置設定
		Util.set_xy( gameObject, _x, _y );

		// アクティブ化
		gameObject.SetActive( true );

		// その他
		if( type == 1 )
		{
			// Types 1, 3, 4 and 5 all use a 2-second display timer.
			waitTime = WaitTimeObject.startTime( 2.0f );
		}
		else if( type == 2 )	// Critical
		{
			// The object was activated just above, which is required because Unity does not start
			// coroutines on an inactive GameObject.
			StartCoroutine( "anime" );
		}
		else if( type == 3 )	// Guard
		{
			waitTime = WaitTimeObject.startTime( 2.0f );
		}
		else if( type == 4 )	// Poison
		{
			waitTime = WaitTimeObject.startTime( 2.0f );
		}
		else if( type == 5 )	// Stun
		{
			waitTime = WaitTimeObject.startTime( 2.0f );
		}
	}

	// ダメージ設定
	private void setDamage( int _type )
	{
		type = _type;

		// その他
		if( type == 1 )
		{
			transform.FindChild("miss").gameObject.SetActive(true);
		}
		else if( type == 2 )	// Critical
		{
			transform.FindChild("critical").gameObject.SetActive(true);
			targetObject = transform.FindChild("critical").gameObject;
		}
		else if( type == 3 )	// Guard
		{
			transform.FindChild("guard").gameObject.SetActive(true);
		}
		else if( type == 4 )	// Poison
		{
			transform.FindChild("poison").gameObject.SetActive(true);
		}
		else if( type == 5 )	// Stun
		{
			transform.FindChild("stun").gameObject.SetActive(true);
		}
	}



	///////////////////////////////// CRITICAL
	// CRITICAL演出
	private IEnumerator anime()
	{
		// The label holds for 0.4 s before the fade starts.
		yield return new WaitForSeconds(0.4f);

		var spriteRenders = targetObject.GetComponentsInChildren< SpriteRenderer >();

		// Animatorの停止
		if( targetObject.GetComponent< Animator >() )
		{
			targetObject.GetComponent< Animator >().enabled = false;
		}

		var orgPosition = transform.localPosition;
		var startTime = Time.time;
		var currentTime = startTime;
		var effectTime = 0.2f;
		var effectMove = 20f;

		while( currentTime - startTime < effectTime )
		{
			currentTime = Time.time;
			var progressTime = currentTime - startTime;
			// Progress is elapsed time divided by 0.2 s. At 0.1 s it is 0.5, so alpha is 0.5 and
			// the label is raised 10 of its 20 units.
			var progress_move = progressTime / effectTime;
			var progress_color = 1f - progress_move;

			if( spriteRenders != null )
			{
				foreach( var sr in spriteRenders )
				{
					Util.set_alpha( sr, progress_color );
				}
			}

			transform.localPosition = orgPosition + Vector3.up * MyTween.EaseLiner( 0f, effectMove, progress_move );

			yield return null;
		}

		// The final frame of the loop can stop short, so the label is snapped to the full 20-unit
		// rise.
		transform.localPosition = orgPosition + Vector3.up * effectMove;

		// 終了処理
		// 表示をＯＦＦにする
		gameObject.SetActive( false );

		// オブジェクトの削除
		Destroy( gameObject );
	}
}

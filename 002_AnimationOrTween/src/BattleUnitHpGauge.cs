/*
 * Animates an HP bar by passing a 0–1 fraction to Util.set_scale on a child gauge object.
 * CreateObject builds the prefab under a parent and calls Init, which must run before any setter
 * because it finds the gauge child. setHpNow jumps the bar at once, while setHpTarget arms a flag
 * that lets Update ease hp_now toward hp_target each frame.
 */
using UnityEngine;

/// <summary>
/// バトルユニットHPゲージクラス。
/// </summary>
public class BattleUnitHpGauge : MonoBehaviour
{
#region 変数
	// パーツ
	GameObject		hp_gauge		;

	// 作業用変数
	bool hendouFlag;
	float			HENDOU_SPEED	= 0.5f;
	float				hp_now			;
	float				hp_target		;
#endregion

#region override・virtual関数

///////////////////////////////////////////////////////////////
//																//
//	Start														//
//																//
///////////////////////////////////////////////////////////////
	private void Start()
	{
	}

///////////////////////////////////////////////////////////////
//																//
//	Update														//
//																//
///////////////////////////////////////////////////////////////
	private void Update()
	{
		// ステータスが動いてたら・・・
		if (hendouFlag) {
			// Moves a fixed share of the remaining gap each frame, so timing depends on frame
			// rate. At speed 0.5, going from 1.0 to 0.0 gives 0.5, 0.25, 0.125, 0.0625, then snaps
			// to 0.
			hp_now = Mathf.Lerp(hp_now,hp_target,HENDOU_SPEED);
			if (Mathf.Abs(hp_now - hp_target) < 0.1f) {
				hp_now = hp_target;
				hendouFlag = false;
			}
			
			// HPゲージの表示変更
			Util.set_scale(hp_gauge,hp_now,1.0f);
		}
	}
#endregion
#region 任意呼び出し関数

#region 生成処理
///////////////////////////////////////////////////////////////
//																//
//	Init														//
//																//
///////////////////////////////////////////////////////////////
	public void Init()
	{
		// The child lookup runs only on the first Init.
		if (hp_gauge == null) {
			hp_gauge	= this.transform.FindChild("battle_gauge_1").gameObject	;	// HPゲージ
		}
		// Stops any running animation but leaves hp_now unchanged.
		hendouFlag				= false;
	}

///////////////////////////////////////////////////////////////
//																//
//	インスタンス化												//
//																//
///////////////////////////////////////////////////////////////
	public static BattleUnitHpGauge CreateObject(GameObject _parent,float _x,float _y)
	{
		// 戦闘画面HP表示オブジェクト
		GameObject obj				=(GameObject)Object.Instantiate(Resources.Load("Prefabs/MapUI/hp_gauge"),new Vector3(_x,_y,-1),_parent.transform.localRotation);
		// The copy is spawned with no parent, so these local values equal its world values.
		// Reapplying them after parenting makes (_x, _y, -1) an offset inside the parent.
		Vector3 position			=obj.transform.localPosition;
		Quaternion rotation			=obj.transform.localRotation;
		Vector3 size				=obj.transform.localScale;
		obj.transform.parent		=_parent.transform;
		obj.transform.localPosition			=position;
		obj.transform.localRotation			=rotation;
		obj.transform.localScale			=size;
		BattleUnitHpGauge com		=(BattleUnitHpGauge)obj.GetComponent("BattleUnitHpGauge");
		com.Init();

		return com;
	}
///////////////////////////////////////////////////////////////
//																//
//	set HPゲージ変更（　0.0f 〜 1.0f 　）						//
//																//
///////////////////////////////////////////////////////////////
	public void setHpNow(float _hpPar)
	{
		// hendouFlag is not cleared here, so a running animation keeps pulling the bar toward the
		// old target.
		Util.set_scale(hp_gauge,_hpPar,1.0f);
		hp_now		= _hpPar;
	}
///////////////////////////////////////////////////////////////
//																//
//	set HPゲージ目標												//
//																//
///////////////////////////////////////////////////////////////
	public void setHpTarget(float _hpPar)
	{
		hendouFlag	= true	;
		hp_target	= _hpPar;
	}

///////////////////////////////////////////////////////////////
//																//
//	get 処理フラグ												//
//																//
///////////////////////////////////////////////////////////////
	public bool getHendouFlag(){ return hendouFlag; }
	/// <summary>
	/// This is the share of the gap closed per frame: 1 reaches the target in one frame, and 0
	/// never moves the bar.
	/// </summary>
	public void setHendouSpeed(float _hendouSpeed){HENDOU_SPEED = _hendouSpeed;}
#endregion

#endregion
}

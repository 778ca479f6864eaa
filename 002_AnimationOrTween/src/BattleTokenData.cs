/*
 * Builds battle animation scripts as lists of BattleToken commands that the caller plays back in
 * order; nothing here animates directly, each method only appends tokens. createUnit looks up
 * per-prefab position offsets through getUnitPosition, places a unit, and stores the offsets in
 * static fields by side. sceneBack and the heal routines later read those statics, so createUnit
 * must have run for the relevant sides first. attackStart and healStart first hide the other unit,
 * then append a prefab-specific sequence chosen from the class's prefab id.
 */
using System.Collections.Generic;
using UnityEngine;
using BT_Base = System.Collections.Generic.List<BattleToken>;

public partial class BattleTokenData
{
	/// <summary>
	/// Offsets written by createUnit: the attackUnit pair for ALLY, the defenseUnit pair for ENEMY,
	/// ALLY_HEAL and ENEMY_HEAL; sceneBack and the heal routines read them back.
	/// </summary>
	private static float	attackUnitX;
	private static float	attackUnitY;
	private static float	defenseUnitX;
	private static float	defenseUnitY;
	/// <summary>
	/// Second offset pair (indices 2 and 3 of getUnitPosition); createUnit stores it without using
	/// it, and the heal routines use the defense copy to place the healed unit.
	/// </summary>
	private static float	attackUnitX_2;
	private static float	attackUnitY_2;
	private static float	defenseUnitX_2;
	private static float	defenseUnitY_2;

	private static BT_Base	battleToken	= null;



	// キャラの位置を調整した値を返す.
	public static List<float> getUnitPosition( int _classId, int _weaponType ) {
		// Every branch adds exactly four values [x, y, x2, y2], so callers may index 0 to 3
		// without checks; for example prefab 2160 yields [200, -133, 100, -133] and any unlisted
		// prefab gets the default [0, -93, 0, -93].
		int						prefabId	= ClassChangeMasterData.Instance.GetClassPrefab(  _classId );
		List<float>				unitPositionList	= new List<float>();

		if ( prefabId == 2000 ) {	////////「ゴブリン」
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-144 - 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-144 - 0 );
		}
		else if ( prefabId == 2160 ) {	////////「ドラゴン」
			unitPositionList.Add(	200 );
			unitPositionList.Add(	-133 );
			unitPositionList.Add(	100 );
			unitPositionList.Add(	-133 );
		}
		else if ( prefabId == 2120 ) {	////////「ジラン」
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-72 - 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-72 - 0 );
		}
		else if ( prefabId == 2080 ) {	////////「カーバンクル」
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-95 + 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-95 + 0 );
		}
		else if ( prefabId == 1030 ) {	////////「ガンナー」
			unitPositionList.Add(	60 );
			unitPositionList.Add(	-93 + 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-93 + 0 );
		}
		else if ( ( prefabId == 1080 && _weaponType == (int)WeaponMasterData.WeaponTypeId.Gun ) || ( prefabId == 2142 && _weaponType == (int)WeaponMasterData.WeaponTypeId.Gun ) ) {	////////「ガンナー」ガンランス「ストライカー」
			unitPositionList.Add(	60 );
			unitPositionList.Add(	-93 + 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-93 + 0 );
		}
		else if ( prefabId == 3000 ) {	////////「ビビ」
			// Only branch with a y of 0, and the only one whose second x equals its first nonzero
			// x.
			unitPositionList.Add(	130 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	130 );
			unitPositionList.Add(	0 );
		}
		else {
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-93 + 0 );
			unitPositionList.Add(	0 );
			unitPositionList.Add(	-93 + 0 );
		}

		return unitPositionList;
	}

	// ユニットを配置.
	public static void createUnit( List<BattleToken> _battleToken, int _attribute, int _classId, int _charaId, int _weaponType ) {
		// Position values depend on both class and weapon type, so a unit's weapon must be known
		// before it is placed.
		List<float>				unitPositionList= getUnitPosition( _classId, _weaponType );
		float	x	= unitPositionList[0];
		float	y	= unitPositionList[1];
		float	x2	= unitPositionList[2];
		float	y2	= unitPositionList[3];

		// Sign applied to x when placing: 1 for ALLY, -1 for the three other attributes, mirroring
		// them across the centre; enemy prefab 2160 with x = 200 is placed at -200. An attribute
		// matching no branch keeps c = 1 and updates no statics.
		float	c	= 1;
		if ( _attribute == BattleUnitObject.ATTRIBUTE_ALLY ) {
			attackUnitX 	= x;
			attackUnitY 	= y;
			attackUnitX_2	= x2;
			attackUnitY_2	= y2;
		}
		else if ( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ) {
			defenseUnitX 	= x;
			defenseUnitY 	= y;
			defenseUnitX_2	= x2;
			defenseUnitY_2	= y2;
			c				= -1;
		}
		else if ( _attribute == BattleUnitObject.ATTRIBUTE_ALLY_HEAL ) {
			// ENEMY, ALLY_HEAL and ENEMY_HEAL all write the same defense fields, so the last
			// createUnit call among them decides what sceneBack and the heal routines later read.
			defenseUnitX 	= x;
			defenseUnitY 	= y;
			defenseUnitX_2	= x2;
			defenseUnitY_2	= y2;
			c				= -1;
		}
		else if ( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY_HEAL ) {
			defenseUnitX 	= x;
			defenseUnitY 	= y;
			defenseUnitX_2	= x2;
			defenseUnitY_2	= y2;
			c				= -1;
		}

		// Only x and y position the unit; y is never mirrored.
		_battleToken.Add(	BattleToken.unitCreate( _attribute, _classId, _charaId, ( x ) * c, y, _weaponType )	);
	}

	////////アタック開始
	public static void attackStart( List<BattleToken> _battleToken, int _attribute, int _classId, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag, int _abnormalStateId, int _attackWeaponType, int _attackWeaponEffectId ) {
		int						prefabId	= ClassChangeMasterData.Instance.GetClassPrefab(  _classId );
		int						attribute	= _attribute;
		// Opposite side for two-valued attributes: 0 gives 1 and 1 gives 0.
		int						attribute2	= ( 1 - _attribute );
		// Appended before the class sequence so every attack starts with the other unit hidden;
		// for a prefab matching no branch below, this is the only token added.
		_battleToken.Add(	BattleToken.unitActive( attribute2, false )	);		/////相手を隠す

		if ( prefabId == 1000 ) {	////////「ナイト」
			attackKnight( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1010 ) {	////////「フェンサー」
			attackFencer( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1020 ) {	////////「ウォリアー」
			attackWorrior( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponType, _attackWeaponEffectId );
		}
		else if ( prefabId == 1022 ) {	////////「パニッシャー」
			attackPunisher( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponType, _attackWeaponEffectId );
		}
		else if ( prefabId == 1030 ) {	////////「ガンナー」
			attackGunner( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1032 ) {	////////「ガンスリンガー」
			attackGunslinger( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1040 || prefabId == 1050 ) {			////////「マジック」
			attackWizard( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1060 ) {	////////「ローグ」
			attackRogue( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 1070 ) {		////////「ストライカー」
			// This prefab picks its sequence by weapon type, Wand versus anything else.
			if ( _attackWeaponType == (int)WeaponMasterData.WeaponTypeId.Wand ) {
				attackStrikerMagic( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
			} else {
				attackStrikerPhysics( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
			}
		}
		else if ( prefabId == 1080 || prefabId == 2140 || prefabId == 2141 || prefabId == 2142 ) {		////////「ヘビーアーマー」
			if ( _attackWeaponType == (int)WeaponMasterData.WeaponTypeId.Gun ) {
				attackHeavyArmorGun( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId, prefabId );
			} else {
				attackHeavyArmorPunch( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
			}
		}
		else if ( prefabId == 2000 ) {	////////「ゴブリン」
			attackGobrin( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponType, _attackWeaponEffectId );
		}
		else if ( prefabId == 2100 ) {	////////「トロル」
			attackTroll( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponType, _attackWeaponEffectId );
		}
		else if ( prefabId == 2020 ) {		////////「ハーピー」
			attackHarpy( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 2040 ) {	////////「ウェアウルフ」
			attackWerewolf( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 2080 ) {	////////「カーバンクル」
			attackCarbuncle( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 2060 ) {	////////「レイス」
			attackReiss( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 2120 ) {	////////「ジラン」
			attackZilant( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
		}
		else if ( prefabId == 2160 ) {	////////「ドラゴン」
			// Unlike the other weapon-dependent branches, this one selects by weapon effect id
			// rather than weapon type.
			if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LONG_RANGE ) {
				attackDoragonLongRange( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
			} else {
				attackDoragon( _battleToken, _attribute, _deadFlag, _missFlag, _criticalFlag, _guardFlag, _abnormalStateId, _attackWeaponEffectId );
			}
		}
	}
	
	////////回復開始
	public static void healStart( List<BattleToken> _battleToken, int _classId ) {
		// Healing is always shown from the ally side; the unit being healed uses the ALLY_HEAL
		// attribute and is hidden first so it can appear after the scene change.
		int						prefabId	= ClassChangeMasterData.Instance.GetClassPrefab(  _classId );
		int						attribute	= BattleUnitObject.ATTRIBUTE_ALLY;
		int						attribute2	= BattleUnitObject.ATTRIBUTE_ALLY_HEAL;
		_battleToken.Add(	BattleToken.unitActive( attribute2, false )	);		/////相手を隠す

		// Only prefab 2080 has its own heal sequence; every other class uses the default one.
		if ( prefabId == 2080 ) {	////////「カーバンクル」
			healCarbuncle( _battleToken );
		}
		else {		////////「ヒーラー」
			healHealer( _battleToken );
		}
	}
	
	////////シーン切替
	public static void sceneBack( List<BattleToken> battleToken, int _attribute ) {								////////シーン切替
		// -1 for ENEMY mirrors x the same way createUnit's c does; ALLY and any other attribute
		// keep 1.
		float	limitDistance	= ( 1 );
		float	direction		= ( 1 );
		if ( _attribute == BattleUnitObject.ATTRIBUTE_ALLY ) {	////////味方
		}
		else if ( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ) {	////////敵
			limitDistance	= ( -1 );
			direction		= ( -1 );
		}

		int						attribute	= _attribute;
		int						attribute2	= ( 1 - _attribute );
		float					newAttackUnitX		= attackUnitX;
		float					newAttackUnitY		= attackUnitY;
		float					newDefenseUnitX		= defenseUnitX;
		float					newDefenseUnitY		= defenseUnitY;
		float					newAttackUnitX_2	= attackUnitX_2;
		float					newAttackUnitY_2	= attackUnitY_2;
		float					newDefenseUnitX_2	= defenseUnitX_2;
		float					newDefenseUnitY_2	= defenseUnitY_2;
		// The enemy's offsets live in the defense fields, so they are swapped in; with
		// limitDistance = -1 an enemy created at x = 200 returns to -200, matching createUnit, as
		// long as the defense fields still hold the enemy's values.
		if ( _attribute == BattleUnitObject.ATTRIBUTE_ENEMY ) {	////////敵
			//////逆転値代入
			newAttackUnitX		= defenseUnitX;
			newAttackUnitY		= defenseUnitY;
			newDefenseUnitX		= attackUnitX;
			newDefenseUnitY		= attackUnitY;
			newAttackUnitX_2	= defenseUnitX_2;
			newAttackUnitY_2	= defenseUnitY_2;
			newDefenseUnitX_2	= attackUnitX_2;
			newDefenseUnitY_2	= attackUnitY_2;
		}
		// Order matters: the full-screen effect covers the scene, the wait lets it finish, and
		// only then are the unit hidden, background swapped and attacker repositioned, so the
		// changes are never visible before sceneChangeIn reveals them.
		battleToken.Add(	BattleToken.sceneChangeOut( attribute2 )	);		/////////フルスクリーンエフェクト
		battleToken.Add(	BattleToken.waitEffect()	);						/////////エフェクト完了待ち
		battleToken.Add(	BattleToken.unitActive( attribute2, false )	);	/////カーソル隠し
		battleToken.Add(	BattleToken.changeBg()	);						////////背景切替
		battleToken.Add(	BattleToken.backgroundSpeed( 0 )	);							////////背景の動き設定
		// Only the attacker's primary X and Y are used; the swapped defense and second-pair values
		// are computed but not applied here.
		battleToken.Add(	BattleToken.unitPositionXY( attribute, newAttackUnitX * limitDistance, newAttackUnitY )	);					////////位置調整
		battleToken.Add(	BattleToken.animePlay( SpineManager.IDLE, attribute, true )	);
		battleToken.Add(	BattleToken.unitActive( attribute, true )	);		/////カーソル表示
		battleToken.Add(	BattleToken.sceneChangeIn( attribute2 )	);			/////////フルスクリーンエフェクト
		battleToken.Add(	BattleToken.waitEffect()	);
	}
	
	////////受けた時の振動(0:小、1:大)
	private static void unitBlow( List<BattleToken> battleToken, int _attribute, int _type ) {
		// Type 0 adds a smaller blow (66 with 30), type 1 a larger one (133 with 50); any other
		// type adds no token.
		if ( _type == 0 ) {		////////小ダメージ
			battleToken.Add(	BattleToken.unitBlow( _attribute, 66, 0.3f, 1, 30, false )	);	////////ダメージ食らい
		}
		else if ( _type == 1 ) {		////////大ダメージ
			battleToken.Add(	BattleToken.unitBlow( _attribute, 133, 0.3f, 1, 50, false )	);	////////ダメージ食らい
		}
	}

	/////////////////////////////////////////////////////////////////////
	////////回復
	/////////////////////////////////////////////////////////////////////
	////////カーバンクル
	public static void healCarbuncle( List<BattleToken> battleToken ) {
		// Local copies shadow the static fields with the same names; limitDistance and direction
		// are fixed at 1 because this sequence always runs on the ally side.
		float	limitDistance	= ( 1 );
		float	direction		= ( 1 );
		float	attackUnitX		= BattleTokenData.attackUnitX;
		float	attackUnitY		= BattleTokenData.attackUnitY;
		float	defenseUnitX	= BattleTokenData.defenseUnitX;
		float	defenseUnitY	= BattleTokenData.defenseUnitY;
		float	attackUnitX_2	= BattleTokenData.attackUnitX_2;
		float	attackUnitY_2	= BattleTokenData.attackUnitY_2;
		float	defenseUnitX_2	= BattleTokenData.defenseUnitX_2;
		float	defenseUnitY_2	= BattleTokenData.defenseUnitY_2;
		int		attribute		= BattleUnitObject.ATTRIBUTE_ALLY;
		int		attribute2		= BattleUnitObject.ATTRIBUTE_ALLY_HEAL;
		
		// First phase: the healer moves to its stored ally X over 1.0, then plays the casting
		// animation and sounds with the screen faded.
		battleToken.Add(	BattleToken.unitMove_1( attribute, attackUnitX * limitDistance, 1.0f )	);	////////移動
		battleToken.Add(	BattleToken.waitTime( 1.4f )	);				////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_HEAL01, ( limitDistance * 1.0f ), ( limitDistance * -1.0f ), 0.18f, 0.0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK )	);		////////音
		battleToken.Add(	BattleToken.waitTime( 0.2f )	);				////////少し待機
		// Faded on here and released by screenFadeOn(false, 0) near the end, so the whole heal
		// plays under this fade.
		battleToken.Add(	BattleToken.screenFadeOn( true, 0 )	);						////////フェード閉じる
		battleToken.Add(	BattleToken.animePlay( 25, attribute, true ) );
		battleToken.Add(	BattleToken.waitTime( 2.0f )	);				////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_SYUWA_2, ( limitDistance * 0.8f ), ( limitDistance * -0.8f ), 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE )	);	////////音
		// Waiting for the animation before the scene change keeps the cast from being cut off by
		// the fade-out.
		battleToken.Add(	BattleToken.waitAnime( attribute )	);			////////アニメ完了待ち
		battleToken.Add(	BattleToken.sceneChangeFadeOut( 4, 0.3f )	);			////////フェード開ける
		battleToken.Add(	BattleToken.waitEffect()	);						/////////エフェクト完了待ち
		battleToken.Add(	BattleToken.changeBg()	);						////////背景切替
		battleToken.Add(	BattleToken.backgroundSpeed( 0 )	);			////////背景の動き設定
		// Swaps visible units: the healer is hidden and the healed unit shown while the effect
		// still covers the screen.
		battleToken.Add(	BattleToken.unitActive( attribute, false )	);
		battleToken.Add(	BattleToken.unitActive( attribute2, true )	);	/////カーソル表示
		// Places the healed unit at the negated second defense X; a stored defenseUnitX_2 of 100
		// puts it at -100, with Y taken unchanged from defenseUnitY_2.
		battleToken.Add(	BattleToken.unitPositionXY( attribute2, ( defenseUnitX_2 * direction * -1 ), defenseUnitY_2 )	);				////////位置調整
		battleToken.Add(	BattleToken.animePlay( SpineManager.IDLE, attribute2, true )	);
		battleToken.Add(	BattleToken.sceneChangeFadeIn( 0.5f )	);			/////////フルスクリーンエフェクト
		battleToken.Add(	BattleToken.waitEffect()	);						/////////エフェクト完了待ち
		battleToken.Add(	BattleToken.waitTime( 0.4f )	);			////////少し待機
		// The heal effect, its sound and then the HP gauge follow in timed steps so the gauge
		// change lands after the effect appears.
		battleToken.Add(	BattleToken.effectCreate( attribute, 11, 20, 0.0f, -50.0f, 3.0f, false, 1f, 2 )	);	////////エフェクト表示
		battleToken.Add(	BattleToken.waitTime( 0.1f )	);					////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_HEAL02_03, ( limitDistance * -0.7f ), ( limitDistance * -0.7f ), 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE )	);		////////音
		battleToken.Add(	BattleToken.waitTime( 1.4f )	);					////////少し待機
		// Shows the gauge for the healed unit; the -1 argument is passed as is.
		battleToken.Add(	BattleToken.hpGauge( attribute2, -1 )	);		////////HPゲージ表示
		battleToken.Add(	BattleToken.waitTime( 1.5f )	);					////////少し待機
		battleToken.Add(	BattleToken.screenFadeOn( false, 0 )	);					////////フェード開ける
		battleToken.Add(	BattleToken.waitTime( 0.8f )	);					////////少し待機
		// Removes every effect created during the sequence so none carries over into the next
		// script.
		battleToken.Add(	BattleToken.effectDestroyAll()	);					////////エフェクト削除
	}
	
	////////ヒーラー
	private static void healHealer( List<BattleToken> battleToken ) {
		// Same token sequence as healCarbuncle except for two waits, 1.8 instead of 1.4 before the
		// first sound and 1.6 instead of 2.0 after the casting animation starts; it is private and
		// reached only through healStart.
		float	limitDistance	= ( 1 );
		float	direction		= ( 1 );
		float	attackUnitX		= BattleTokenData.attackUnitX;
		float	attackUnitY		= BattleTokenData.attackUnitY;
		float	defenseUnitX	= BattleTokenData.defenseUnitX;
		float	defenseUnitY	= BattleTokenData.defenseUnitY;
		float	attackUnitX_2	= BattleTokenData.attackUnitX_2;
		float	attackUnitY_2	= BattleTokenData.attackUnitY_2;
		float	defenseUnitX_2	= BattleTokenData.defenseUnitX_2;
		float	defenseUnitY_2	= BattleTokenData.defenseUnitY_2;
		int		attribute		= BattleUnitObject.ATTRIBUTE_ALLY;
		int		attribute2		= BattleUnitObject.ATTRIBUTE_ALLY_HEAL;
		
		// Moves the healer to the stored ally X; the pause that follows is longer here than in the
		// other heal sequence.
		battleToken.Add(	BattleToken.unitMove_1( attribute, attackUnitX * limitDistance, 1.0f )	);	////////移動
		battleToken.Add(	BattleToken.waitTime( 1.8f )	);				////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_HEAL01, ( limitDistance * 1.0f ), ( limitDistance * -1.0f ), 0.18f, 0.0f, SoundManager.PAN_PLAYTYPE.LOOP_BACK )	);		////////音
		battleToken.Add(	BattleToken.waitTime( 0.2f )	);				////////少し待機
		battleToken.Add(	BattleToken.screenFadeOn( true, 0 )	);						////////フェード閉じる
		battleToken.Add(	BattleToken.animePlay( 25, attribute, true ) );
		// Shorter than the matching wait in the other heal sequence, so the second sound starts
		// sooner after the casting animation begins.
		battleToken.Add(	BattleToken.waitTime( 1.6f )	);				////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_SYUWA_2, ( limitDistance * 0.8f ), ( limitDistance * -0.8f ), 0.4f, 0.1f, SoundManager.PAN_PLAYTYPE.ONCE )	);	////////音
		battleToken.Add(	BattleToken.waitAnime( attribute )	);			////////アニメ完了待ち
		battleToken.Add(	BattleToken.sceneChangeFadeOut( 4, 0.3f )	);			////////フェード開ける
		battleToken.Add(	BattleToken.waitEffect()	);						/////////エフェクト完了待ち
		battleToken.Add(	BattleToken.changeBg()	);						////////背景切替
		battleToken.Add(	BattleToken.backgroundSpeed( 0 )	);			////////背景の動き設定
		battleToken.Add(	BattleToken.unitActive( attribute, false )	);
		battleToken.Add(	BattleToken.unitActive( attribute2, true )	);	/////カーソル表示
		// Same placement rule as the other heal sequence: the healed unit goes to the negated
		// second defense X and to defenseUnitY_2.
		battleToken.Add(	BattleToken.unitPositionXY( attribute2, ( defenseUnitX_2 * direction * -1 ), defenseUnitY_2 )	);				////////位置調整
		battleToken.Add(	BattleToken.animePlay( SpineManager.IDLE, attribute2, true )	);
		battleToken.Add(	BattleToken.sceneChangeFadeIn( 0.5f )	);			/////////フルスクリーンエフェクト
		battleToken.Add(	BattleToken.waitEffect()	);						/////////エフェクト完了待ち
		battleToken.Add(	BattleToken.waitTime( 0.4f )	);		////////少し待機
		battleToken.Add(	BattleToken.effectCreate( attribute, 11, 20, 0.0f, -50.0f, 3.0f, false, 1f, 2 )	);	////////エフェクト表示
		battleToken.Add(	BattleToken.waitTime( 0.1f )	);					////////少し待機
		battleToken.Add(	BattleToken.playSe( SoundManager.SE_HEAL02_03, ( limitDistance * -0.7f ), ( limitDistance * -0.7f ), 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE )	);		////////音
		battleToken.Add(	BattleToken.waitTime( 1.4f )	);					////////少し待機
		battleToken.Add(	BattleToken.hpGauge( attribute2, -1 )	);		////////HPゲージ表示
		battleToken.Add(	BattleToken.waitTime( 1.5f )	);					////////少し待機
		battleToken.Add(	BattleToken.screenFadeOn( false, 0 )	);					////////フェード開ける
		battleToken.Add(	BattleToken.waitTime( 0.8f )	);					////////少し待機
		battleToken.Add(	BattleToken.effectDestroyAll()	);					////////エフェクト削除
	}
}

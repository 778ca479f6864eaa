using System.Collections.Generic;

/// <summary>
/// バトルトークンデータ
/// </summary>
public partial class BattleTokenData {
#if BATTLETOKENDATA_REPEATS
    static BT_Base battleToken;
#endif

    /// <summary>
    /// 銃ビーム演出
    /// </summary>
    public static void gunBeam_1(List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag) {
        if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 37, _targetId, _x, _y, _time, _backFlag, 1, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 50, _targetId, _x, _y, _time, _backFlag, 1f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 64, _targetId, _x, _y, _time, _backFlag, 1, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 46, _targetId, _x, _y, _time, _backFlag, 1, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 83, _targetId, _x, _y, _time, _backFlag, 1, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 70, _targetId, _x, _y, _time, _backFlag, 1, 2));
        } else {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 6, _targetId, _x, _y, _time, _backFlag, 1f, 2));
        }
    }

    /// <summary>
    /// This has the same element ids as gunBeam_1 but draws the element beams at scale 2. The
    /// default case uses effect 5 and stays at scale 1.
    /// </summary>
    public static void gunBeam_2(List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag) {
        if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 37, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 50, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 64, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 46, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 83, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else if (_attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK) {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 70, _targetId, _x, _y, _time, _backFlag, 2f, 2));
        } else {
            battleToken.Add(BattleToken.effectCreate(_attackAttribute, 5, _targetId, _x, _y, _time, _backFlag, 1f, 2));
        }
    }
    
    /// <summary>
    /// ヒット演出
    /// </summary>
    public static void hitEffect_1( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 7, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        }
    }

    /// <summary>
    /// This has the same element choice as hitEffect_1 but pulls the effects forward to about z
    /// -450. Each element has its own y lift, and the default case uses effect 8 at z -250. Ice is
    /// still 2D and is drawn at scale 2.
    /// </summary>
    public static void hitEffect_2( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, -450, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y + 80, -450, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y + 50, -450, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 2f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 80, -350, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y + 20, -450, _time, 1f, 2 ) );
        } else {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 8, _targetId, _x, _y, -250, _time, 1f, 2 ) );
        }
    }

    /// <summary>
    /// 残撃エフェクト揃え用
    /// </summary>
    public static void zangekiEffect_1( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag = false ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
        }
    }

    /// <summary>
    /// ヒット演出
    /// </summary>
    public static void harpyHitEffect( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 20, _targetId, _x, _y - 20, -100, _time, 1f, 2 ) );
        }
    }

    /// <summary>
    /// 間隙演出
    /// </summary>
    public static void roguHitEffect_1( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag = false ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 20, _targetId, _x, _y - 20, -100, _time, 1f, 2 ) );
        }
    }

    /// <summary>
    /// ストライカー
    /// </summary>
    public static void strikerHitEffect_1( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _ar, float _x, float _y, float _time, bool _backFlag = false ) {
        // Poison fires four shots with pauses of 0.06, 0.06 and 0.13 seconds, so the last shot
        // starts 0.25 seconds after the first. The first three sit at z 450, and the last lands on
        // the target at z 0.
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x - _ar * 17, _y - 283, 450, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
            battleToken.Add( BattleToken.waitTime( 0.06f ) );
            // This second shot takes _targetId + 1 so it does not share an id with the first one,
            // which is still playing.
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId + 1, _x - _ar * 169, _y - 57, 450, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
            battleToken.Add( BattleToken.waitTime( 0.06f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId + 2, _x + _ar * 37, _y + 163, 450, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
            battleToken.Add( BattleToken.waitTime( 0.13f ) );
            // The last poison shot lands on the unshifted target point with no x or y offset.
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId + 3, _x, _y, 0, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x - _ar * 56, _y - 164, 100, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_THUNDER ) );
            battleToken.Add( BattleToken.waitTime( 0.13f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId + 1, _x + _ar * 76, _y + 81, 100, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_THUNDER ) );
            battleToken.Add( BattleToken.waitTime( 0.2f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId + 2, _x - _ar * 10, _y, -100, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_THUNDER ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x + _ar * 46, _y - 196, 200, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04 ) );
            battleToken.Add( BattleToken.waitTime( 0.13f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId + 1, _x - _ar * 112, _y - 62, 200, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04 ) );
            battleToken.Add( BattleToken.waitTime( 0.2f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId + 2, _x - _ar * 19, _y - 82, -200, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x + _ar * 69, _y - 64, _time, _backFlag, 0.4f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
            battleToken.Add( BattleToken.waitTime( 0.08f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId + 1, _x + _ar * 3, _y - 11, _time, _backFlag, 0.4f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
            battleToken.Add( BattleToken.waitTime( 0.08f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId + 2, _x + _ar * 29, _y + 38, _time, _backFlag, 0.4f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
            // The longer 0.15 second pause before the fourth shard marks the finishing hit. The
            // shards before it are spaced 0.08 seconds apart.
            battleToken.Add( BattleToken.waitTime( 0.15f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId + 3, _x + _ar * 20, _y, _time, _backFlag, 0.8f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x + _ar * 141, _y - 110 + 69, 520, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
            battleToken.Add( BattleToken.waitTime( 0.08f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId + 1, _x - _ar * 67, _y - 110 - 341, 520, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
            battleToken.Add( BattleToken.waitTime( 0.08f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId + 2, _x - _ar * 131, _y - 110 - 208, 520, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
            battleToken.Add( BattleToken.waitTime( 0.15f ) );
            // The last flash drops to the plain _y - 110 base and z 100, which matches the light
            // offset used by the single hit methods.
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId + 3, _x, _y - 110, 100, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x + _ar * 121, _y - 339, 600, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
            battleToken.Add( BattleToken.waitTime( 0.15f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId + 1, _x - _ar * 65, _y - 37, 600, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
            battleToken.Add( BattleToken.waitTime( 0.15f ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
            battleToken.Add( BattleToken.waitTime( 0.15f ) );
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId + 2, _x + _ar * 32, _y - 30, -100, _time, 1f, 2 ) );
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
        } else {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 17, _targetId, _x + _ar * 69, _y - 64, _time, _backFlag, 0.5f, 2 ) );
            battleToken.Add( BattleToken.waitTime( 0.1f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 17, _targetId + 1, _x + _ar * 3, _y - 37, _time, _backFlag, 0.5f, 2 ) );
            battleToken.Add( BattleToken.waitTime( 0.1f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 17, _targetId + 2, _x + _ar * 55, _y + 29, _time, _backFlag, 0.5f, 2 ) );
            battleToken.Add( BattleToken.waitTime( 0.2f ) );
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 17, _targetId + 3, _x + _ar * 20, _y, _time, _backFlag, 0.9f, 2 ) );
        }
    }

    /// <summary>
    /// This is the single hit version of the striker effect. It has no _ar, so the placement does
    /// not depend on direction.
    /// </summary>
    public static void strikerHitEffect_2( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag = false ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 20, _targetId, _x, _y - 20, -100, _time, 1f, 2 ) );
        }
    }


    /// <summary>
    /// ドラゴン_ブレスビーム演出
    /// </summary>
    public static void dragonBreath( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 38, _targetId, _x, _y, _time, _backFlag, 1, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 48, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 65, _targetId, _x, _y, _time, _backFlag, 1, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 45, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 82, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 69, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else {
        }
    }

    
    /// <summary>
    /// ドラゴン_ブレスビーム_ヒット演出
    /// </summary>
    public static void dragonBreathHitEffect( List<BattleToken> battleToken, int _attackAttribute, int _targetId, int _attackWeaponEffectId, float _x, float _y, float _time, bool _backFlag ) {
        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 30, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 49, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 58, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.effectCreate( _attackAttribute, 44, _targetId, _x, _y, _time, _backFlag, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 87, _targetId, _x, _y - 110, 0, _time, 1f, 2 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.effectCreate3D( _attackAttribute, 78, _targetId, _x, _y, 0, _time, 1f, 2 ) );
        } else {
        }
    }

    /// <summary>
    /// 演出_sec
    /// </summary>
    public static void effectSe( List<BattleToken> battleToken, int _attackWeaponEffectId, bool _guardFlag ) {
        if ( _guardFlag ) {
            return;
        }

        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_THUNDER ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
        } else {
        }
    }

    /// <summary>
    /// 演出_sec
    /// </summary>
    public static void effectSe( List<BattleToken> battleToken, int _attackWeaponEffectId, bool _guardFlag, int defalutSe, float _panStart, float _panEnd, float _panTime, float _panDelay ) {
        if ( _guardFlag ) {
            return;
        }

        if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_POISON ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_POISON_ECO ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_THUNDER ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_THUNDER ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_FIRE ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_MAGIC04 ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_ICE ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_ICE ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_LIGHT ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_LIGHT_FLASH ) );
        } else if ( _attackWeaponEffectId == DefineData.WEAPON_EFFECT_TYPE_DARK ) {
            battleToken.Add( BattleToken.playSe( SoundManager.SE_DARK_ATK ) );
        } else {
            battleToken.Add( BattleToken.playSe( defalutSe, _panStart, _panEnd, _panTime, _panDelay, SoundManager.PAN_PLAYTYPE.ONCE ) );
        }
    }

    /// <summary>
    /// ユニット消滅_死亡と死んだフレーム
    /// </summary>
    public static void drawDead( List<BattleToken> battleToken, int _attribute, float waitTime ) {
        battleToken.Add( BattleToken.animePause( _attribute ) );
        battleToken.Add( BattleToken.unitDead( _attribute ) );
    }

    /// <summary>
    /// The 0.2 second waits on both sides keep the poison mark apart from the tokens around it.
    /// Effect 39 runs with a time of 1.0, and drawPoison is added after the effect.
    /// </summary>
    public static void drawPoison( List<BattleToken> battleToken, int _attribute, int targetId, float dx, float dy ) {
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
        battleToken.Add( BattleToken.effectCreate( _attribute, 39, targetId, dx, dy, 1.0f, false, 1, 2 ) );
        battleToken.Add( BattleToken.drawPoison( _attribute ) );
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
    }

    /// <summary>
    /// This uses the same wait, effect, wait pattern as drawPoison, with effect 91 and a time of
    /// 3.0. drawStun is added after the effect.
    /// </summary>
    public static void drawStan( List<BattleToken> battleToken, int _attribute, int targetId, float dx, float dy ) {
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
        battleToken.Add( BattleToken.effectCreate( _attribute, 91, targetId, dx, dy, 3.0f, false, 1, 2 ) );
        battleToken.Add( BattleToken.drawStun( _attribute ) );
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
    }

    /// <summary>
    /// Blind adds effect 90 with a time of 3.0 between the two waits and adds no status token of
    /// its own.
    /// </summary>
    public static void drawDark( List<BattleToken> battleToken, int _attribute, int targetId, float dx, float dy ) {
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
        battleToken.Add( BattleToken.effectCreate( _attribute, 90, targetId, dx, dy, 3.0f, false, 1, 2 ) );
        battleToken.Add( BattleToken.waitTime( 0.2f ) );
    }
}

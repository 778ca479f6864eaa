/*
 * Builds two battle cutscenes by appending BattleToken steps to a list supplied by the caller:
 * attackWerewolf scripts a claw attack and attackTroll an axe attack. Each method takes a
 * direction sign and the attacker and defender slots from _attribute. When the enemy attacks, it
 * swaps the shared static BattleTokenData coordinates. It then appends movement, animation, sound,
 * effect, HP-gauge and wait tokens in playback order. _criticalFlag, _missFlag and _guardFlag
 * choose between branch sequences, and a common tail handles defeat, the status-ailment label, the
 * exit and effect cleanup. Static helpers such as zangekiEffect_1 and effectSe are handed the same
 * list at the point where their steps belong.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// バトルシーンで表示する要素のデータ
/// </summary>
public partial class BattleTokenData
{
    /// <summary>
    /// 《人狼系》「爪」で攻撃 
    /// </summary>
    public static void attackWerewolf(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag,
                                      int _abnormalStateId, int _attackWeaponEffectId)
    {
        // Sign applied to every X offset and sound pan: 1 when the ally attacks and -1 when the
        // enemy attacks. Any other _attribute matches neither branch and keeps 1. unitDir_2 is
        // always set to the same value and is used for the defender's placement and the effect X.
        float unitDir = 1f;
        float unitDir_2 = 1f;

        // The ally branch leaves both signs at their default of 1.
        if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
            
        } else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
            unitDir = -1f;
            unitDir_2 = -1f;
        }
        
        // The attribute doubles as the attacker's unit slot, and 1 - _attribute gives the opposite
        // slot. For example, 0 yields defender 1 and 1 yields defender 0, so this only pairs the
        // two units when _attribute is 0 or 1.
        int attackUnitIndex   = _attribute;
        int defenseUnitIndex  = (1 - _attribute);
        
        // Copies the shared static coordinates into locals. This method reads those statics and
        // never writes them.
        float attackUnitX       = BattleTokenData.attackUnitX;
        float attackUnitY       = BattleTokenData.attackUnitY;
        float defenseUnitX      = BattleTokenData.defenseUnitX;
        float defenseUnitY      = BattleTokenData.defenseUnitY;

        float attackUnitX_2     = BattleTokenData.attackUnitX_2;
        float attackUnitY_2     = BattleTokenData.attackUnitY_2;
        float defenseUnitX_2    = BattleTokenData.defenseUnitX_2;
        float defenseUnitY_2    = BattleTokenData.defenseUnitY_2;

        // When the enemy attacks, the attacker and defender coordinate pairs swap, so the locals
        // describe whoever is acting rather than a fixed side. For example, attackUnitY then holds
        // the static defenseUnitY, so the effect heights computed later from attackUnitY + 50f
        // follow the acting unit.
        if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
            attackUnitX         = BattleTokenData.defenseUnitX;
            attackUnitY         = BattleTokenData.defenseUnitY;
            defenseUnitX        = BattleTokenData.attackUnitX;
            defenseUnitY        = BattleTokenData.attackUnitY;

            attackUnitX_2       = BattleTokenData.defenseUnitX_2;
            attackUnitY_2       = BattleTokenData.defenseUnitY_2;
            defenseUnitX_2      = BattleTokenData.attackUnitX_2;
            defenseUnitY_2      = BattleTokenData.attackUnitY_2;
        }

        // 画面中央へ
        battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, attackUnitX * unitDir, 1.0f));
        
        // 背景停止
        battleToken.Add(BattleToken.backgroundSpeed(0f));

        // Pause after the background stops scrolling and before the camera move.
        battleToken.Add(BattleToken.waitTime(1f));

        battleToken.Add(BattleToken.cameraMove(1f, 0, 0, 7f));
        
        // ぱんち
        battleToken.Add(BattleToken.waitTime(0.8f));
        // Starts animation 20 on the attacker. The waitAnime further down holds the script until
        // it finishes, so the sound in between lands 0.2 s into the motion.
        battleToken.Add(BattleToken.animePlay(20, attackUnitIndex, true));
        
        // ぱんち効果音 
        battleToken.Add(BattleToken.waitTime(0.2f));
        // Both pan values are scaled by unitDir, so they mirror per side: the ally gives 1 and
        // -0.6, the enemy gives -1 and 0.6.
        battleToken.Add(BattleToken.playSe(SoundManager.SE_FAST_RUN, unitDir, unitDir * -0.6f, 0.8f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

        // 攻撃待機モーション終了待ち
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
        
        // 画面外に退場
        battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir * -700f, 1.0f));
        // Paired with the move to unitDir * -700 over 1 s. The ally heads to -700, the enemy to
        // 700, while jumping 300 over 0.7 s.
        battleToken.Add(BattleToken.unitJump(attackUnitIndex, 300f, 0.7f));
        
        // 背景が流れる
        battleToken.Add(BattleToken.backgroundSpeed(6f * unitDir));

        // シーン切り替え
        battleToken.Add(BattleToken.waitTime(0.3f));
        // sceneChangeOut and the following waitEffect make changeBg happen only after the
        // transition effect ends. backgroundSpeed(0f) then stops the scrolling started at 6f *
        // unitDir.
        battleToken.Add(BattleToken.sceneChangeOut(attackUnitIndex));

        battleToken.Add(BattleToken.waitEffect());
        battleToken.Add(BattleToken.changeBg());
        battleToken.Add(BattleToken.backgroundSpeed(0f));
        
        // 所定位置に移動する
        battleToken.Add(BattleToken.unitPositionX(attackUnitIndex, 800f * unitDir));
        // The attacker is parked at X 800 * unitDir (800 for the ally, -800 for the enemy) with
        // height 400. unitLanding later brings it down, and the unitPositionH(attackUnitIndex, 0f)
        // near the end resets the height.
        battleToken.Add(BattleToken.unitPositionH(attackUnitIndex, 400f));
        
        // The defender is placed at the mirror of defenseUnitX_2, set to idle animation 0 and
        // activated before sceneChangeIn. Because unitDir_2 always equals unitDir, a
        // defenseUnitX_2 of 300 puts the defender at -300 for the ally's attack and 300 for the
        // enemy's.
        battleToken.Add(BattleToken.unitPositionXY(defenseUnitIndex, -defenseUnitX_2 * unitDir_2, defenseUnitY_2));
        battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
        battleToken.Add(BattleToken.unitActive(defenseUnitIndex, true));
        
        battleToken.Add(BattleToken.sceneChangeIn(attackUnitIndex));
        
        battleToken.Add(BattleToken.waitEffect());
        // The skill trigger list is drawn for the defender only after the reveal effect has
        // finished.
        battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitIndex));
        
        // 着地
        battleToken.Add(BattleToken.unitLanding(attackUnitIndex, 0.3f));
        
        // Short beat after landing, then a 120 * unitDir step forward over 0.5 s.
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir * 120f, 0.5f));
        battleToken.Add(BattleToken.waitTime(0.2f));
        
        // 画面を揺らす
        battleToken.Add(BattleToken.screenShake(10f, 0.3f, 3));
        // Both pan values carry -unitDir, the opposite sign from the attacker's approach sound.
        battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC00, -unitDir * 0.9f, -unitDir * 0.9f,
                                       0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

        //▽通常タイプ
        if (_criticalFlag == false){
            // 攻撃防御アニメーション再生
            battleToken.Add(BattleToken.animePlay(1, attackUnitIndex, true));
            // These two consecutive waits add up to 0.5 s.
            battleToken.Add(BattleToken.waitTime(0.4f));
            battleToken.Add(BattleToken.waitTime(0.1f));
            
            // 動き終了待ち
            battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
                
            
            // Miss path: no hpGauge token is added. The defender plays animation 24, the same one
            // used for a guard, and the attacker advances to 160 * unitDir.
            if (_missFlag == true){
                battleToken.Add(BattleToken.drawMiss(defenseUnitIndex));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                
                battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir * 160f, 0.5f));
            }else{
                // The attack sound plays only on an unguarded hit; a guarded hit gets SE_GUARD
                // further down instead.
                if (_guardFlag == false){
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, unitDir * 0.7f, -unitDir, 0.7f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));                        
                }
                
                // Claw slash at X -95 * unitDir (-95 for the ally, 95 for the enemy). The
                // waitEffect holds until the slash completes before it fades out.
                BattleTokenData.zangekiClaw_1(battleToken, -95f * unitDir, _attackWeaponEffectId);
                      
                battleToken.Add(BattleToken.waitEffect());
                battleToken.Add(BattleToken.effectZangekiFadeOut());
                    
                // Adds effect 30 at height attackUnitY + 50. The X argument 0f * unitDir_2 is 0
                // for either side.
                BattleTokenData.zangekiEffect_1(battleToken, attackUnitIndex, 30, _attackWeaponEffectId, 0f * unitDir_2, attackUnitY+50f, 2f, false);
                
                battleToken.Add(BattleToken.screenShake(20f, 0.3f, 4));
                battleToken.Add(BattleToken.waitTime(0.05f));
                
                // 斬撃エフェクト効果音
                BattleTokenData.effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                
                //※ガードモーション呼び出しは崩れた時の攻撃モーション！
                if (_guardFlag == true){
                    // Guard: the defender plays 24, the guard sound and label are shown, effect
                    // 12/1000 appears at offset (0, -50), and the defender slides 40 past its
                    // start in 0.2 s. For example, with defenseUnitX_2 = 300 and unitDir 1 it
                    // moves from -300 to -340.
                    battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    battleToken.Add(BattleToken.drawGuard(defenseUnitIndex));
                    battleToken.Add(BattleToken.effectCreate(defenseUnitIndex, 12, 1000, unitDir*0f, -50f, 1.0f, false, 1.0f, 2));
                    
                    battleToken.Add(BattleToken.unitMove_1(defenseUnitIndex, -(defenseUnitX_2+40f)*unitDir, 0.2f));
                }else{
                    // Unguarded hit: animation 8 plus unitBlow. _deadFlag is forwarded so that a
                    // lethal single hit is reflected in the blow.
                    battleToken.Add(BattleToken.animePlay(8, defenseUnitIndex, true));
                    battleToken.Add(BattleToken.unitBlow(defenseUnitIndex, 67f, 0.3f, 1, 50f, _deadFlag));
                }
                    
                // Gauge step of 1f. It is reached on both a hit and a guard, but never on a miss.
                battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 1f));
                
                // The attacker moves on to 220 * unitDir over 0.5 s.
                battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir*220f, 0.5f));
            }
        //▽クリティカルタイプ
        }else{
            // 攻撃防御アニメーション再生
            battleToken.Add(BattleToken.animePlay(3, attackUnitIndex, true));
            battleToken.Add(BattleToken.waitTime(0.5f));
            battleToken.Add(BattleToken.screenFadeOn(true, 0));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_WEREWOLF_CRY, -unitDir*0.7f, -unitDir*0.7f, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));

            battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
            
            // As in the normal path, the attack sound is skipped when guarded.
            if (_guardFlag == false){
                battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, unitDir*0.7f, -unitDir, 0.7f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));                        
            }
            
            // First critical slash uses the same -95 offset and effect 30 as the normal hit, but
            // without a screen shake.
            BattleTokenData.zangekiClaw_1(battleToken, -95f*unitDir, _attackWeaponEffectId);
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            
            BattleTokenData.zangekiEffect_1(battleToken, attackUnitIndex, 30, _attackWeaponEffectId, 0f*unitDir_2, attackUnitY+50f, 2f, false);
            battleToken.Add(BattleToken.waitTime(0.05f));

            // 斬撃エフェクト効果音
            BattleTokenData.effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

            //※ガードモーション呼び出しは崩れた時の攻撃モーション！
            if (_guardFlag == true){
                // On the first critical hit, a guard shows no guard label; the label only appears
                // on the second hit.
                battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseUnitIndex, 12, 1000, unitDir*0f, -50f, 1.0f, false, 1.0f, 2));
                
                battleToken.Add(BattleToken.unitMove_1(defenseUnitIndex, -(defenseUnitX_2+40f)*unitDir, 0.2f));
            }else{
                battleToken.Add(BattleToken.animePlay(8, defenseUnitIndex, true));
                // The first critical hit passes false for the dead flag, so the blow never
                // finishes the defender. _deadFlag is passed to the second hit's unitBlow instead.
                battleToken.Add(BattleToken.unitBlow(defenseUnitIndex, 67f, 0.3f, 1, 50f, false));
            }
            
            // Each critical hit adds hpGauge 0.5f, two in total, where the normal path adds a
            // single 1f.
            battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 0.5f));
            battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir*220f, 0.5f));


            // 攻撃演出終了
            battleToken.Add(BattleToken.waitTime(0.2f));
            
            // Between the two strikes the defender returns to idle animation 0.
            battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));

            // 攻撃待機モーション終了待ち
            battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
            

            // The attacker sweeps to -1100 * unitDir over 2 s. For the ally that is from 220 to
            // -1100, which carries it past the defender's side for the second strike.
            battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, -1100f*unitDir, 2.0f));

            if (_guardFlag == false){
                battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, unitDir*0.7f, -unitDir, 0.6f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));                        
            }
            
         
            // Second slash at -85 * unitDir, with an extra 0.05 s wait before fading. It then uses
            // effect 31 instead of 30.
            BattleTokenData.zangekiClaw_1(battleToken, -85f*unitDir, _attackWeaponEffectId);
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.waitTime(0.05f));  
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            
            BattleTokenData.zangekiEffect_1(battleToken, attackUnitIndex, 31, _attackWeaponEffectId, 0f*unitDir_2,                                 attackUnitY+50f, 2f, false);

            // Heavier shake than the first hit (27 vs 20, 0.4 s vs 0.3 s, 5 vs 4).
            battleToken.Add(BattleToken.screenShake(27f, 0.4f, 5));
            battleToken.Add(BattleToken.waitTime(0.05f));
                        
            // 斬撃エフェクト効果音
            BattleTokenData.effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                        
            //※ガードモーション呼び出しは崩れた時の攻撃モーション！
            if (_guardFlag == true){
                battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.drawGuard(defenseUnitIndex));
                // Guarded second hit: effect 1001 offset -40 * unitDir, and a push to
                // defenseUnitX_2 + 80, twice the first push. With 300 and unitDir 1 that is -380.
                battleToken.Add(BattleToken.effectCreate(defenseUnitIndex, 12, 1001, -40f*unitDir, -50f, 1.0f, false, 1.0f, 2));
                
                battleToken.Add(BattleToken.unitMove_1(defenseUnitIndex, -(defenseUnitX_2+80f)*unitDir, 0.2f));
            }else{
                battleToken.Add(BattleToken.animePlay(8, defenseUnitIndex, true));
                battleToken.Add(BattleToken.unitBlow(defenseUnitIndex, 67f, 0.3f, 1, 50f, _deadFlag));
                // The critical label appears only on an unguarded second hit.
                battleToken.Add(BattleToken.drawCritical(defenseUnitIndex));
            }
        
            // Vibration is started once per critical attack, together with the second half of the
            // gauge.
            battleToken.Add(BattleToken.vibrationStart(0.5f));
            battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 0.5f));     
        }

        // Common tail for both branches: defeat or status label, exit, reset.
        battleToken.Add(BattleToken.waitTime(0.3f));

        //------------------------------
        // 倒れモーション
        //------------------------------
        if (_deadFlag == true){
            // On defeat, drawDead is given 0.6 and is followed by a matching 0.6 s wait. No
            // status-ailment label is drawn in this case.
            BattleTokenData.drawDead(battleToken, defenseUnitIndex, 0.6f);
            battleToken.Add(BattleToken.waitTime(0.6f));
        }else{
            // 攻撃を外した or ガードした場合は、ダメージモーションを再生しない
            if (_guardFlag == false && _missFlag == false){
                // ダメージモーションを再生しない
                battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
            }

            // クリティカルの場合は文字をずらして表示する
            if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
                // At most one label is drawn, because poison, stun and dark are tested as an
                // else-if chain; any other id draws nothing. Critical hits shift the label to -90
                // * unitDir instead of -40 * unitDir, for example -90 vs -40 for the ally.
                if (_criticalFlag == false){
                    BattleTokenData.drawPoison(battleToken, defenseUnitIndex, 100, -40f*unitDir, -60f);
                }else{
                    BattleTokenData.drawPoison(battleToken, defenseUnitIndex, 100, -90f*unitDir, -60f);
                }
            }else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
                if (_criticalFlag == false){
                    BattleTokenData.drawStan(battleToken, defenseUnitIndex, 100, -40f*unitDir, -60f);
                }else{
                    BattleTokenData.drawStan(battleToken, defenseUnitIndex, 100, -90f*unitDir, -60f);
                }
            }else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
                if (_criticalFlag == false){
                    BattleTokenData.drawDark(battleToken, defenseUnitIndex, 100, -40f*unitDir, -60f);
                }else{
                    BattleTokenData.drawDark(battleToken, defenseUnitIndex, 100, -90f*unitDir, -60f);
                }
            }
        }

        // Short beat before the exit.
        battleToken.Add(BattleToken.waitTime(0.1f));

        // 退場モーション
        battleToken.Add(BattleToken.animePlay(19, attackUnitIndex, true));
        battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, unitDir * 500f, 0.7f));
        battleToken.Add(BattleToken.unitJump(attackUnitIndex, 200f, 0.7f));
        
        // Closes the fade opened only on the critical path.
        if (_criticalFlag == true){
            battleToken.Add(BattleToken.screenFadeOn(false, 0));
        }

        //ガード時･攻撃失敗時
        if (_guardFlag == true || _missFlag == true){
            // After a guard or miss, the defender is still in animation 24 at this point, so it is
            // set back to idle here, after the exit starts. On a hit it was reset earlier in the
            // tail.
            battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
        }

        // Waits for the 0.7 s exit move and jump to complete.
        battleToken.Add(BattleToken.waitTime(0.8f));

        // 所定位置に移動する
        battleToken.Add(BattleToken.unitPositionH(attackUnitIndex, 0f));
        
        // エフェクトを削除
        battleToken.Add(BattleToken.effectDestroyAll());
    }



    


    /// <summary>
    /// 《羊男系》「斧」で攻撃 
    /// </summary>
    public static void attackTroll(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag, bool _guardFlag,
                                  int _abnormalStateId, int _attackWeaponType, int _attackWeaponEffectId)
    {
        // Same sign scheme as the claw attack: -1 only for the enemy, 1 otherwise.
        float unitDir = 1f;
        float unitDir_2 = 1f;

        if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY){
            
        } else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
            unitDir = -1f;
            unitDir_2 = -1f;
        }
        
        
        // Attacker slot is _attribute and defender slot is 1 - _attribute, e.g. 1 gives 0.
        int attackUnitIndex   = _attribute;
        int defenseUnitIndex  = (1 - _attribute);
        
        float attackUnitX       = BattleTokenData.attackUnitX;
        float attackUnitY       = BattleTokenData.attackUnitY;
        float defenseUnitX      = BattleTokenData.defenseUnitX;
        float defenseUnitY      = BattleTokenData.defenseUnitY;

        float attackUnitX_2     = BattleTokenData.attackUnitX_2;
        float attackUnitY_2     = BattleTokenData.attackUnitY_2;
        float defenseUnitX_2    = BattleTokenData.defenseUnitX_2;
        float defenseUnitY_2    = BattleTokenData.defenseUnitY_2;

        // Swaps the coordinate pairs for an enemy attacker, so attackUnitY refers to the acting
        // unit in the effect heights below.
        if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY){
            attackUnitX = BattleTokenData.defenseUnitX;
            attackUnitY = BattleTokenData.defenseUnitY;
            defenseUnitX = BattleTokenData.attackUnitX;
            defenseUnitY = BattleTokenData.attackUnitY;

            attackUnitX_2 = BattleTokenData.defenseUnitX_2;
            attackUnitY_2 = BattleTokenData.defenseUnitY_2;
            defenseUnitX_2 = BattleTokenData.attackUnitX_2;
            defenseUnitY_2 = BattleTokenData.attackUnitY_2;
        }

        // 動かす座標を算出する
        float moveX = 200.0f;

        // 画面中央へ
        battleToken.Add(BattleToken.unitMove_1(attackUnitIndex, 0f, 2.0f));
        
        // ちょっと待機
        battleToken.Add(BattleToken.waitTime(1f));

        // The heavy footstep sound is only queued when gameSpeed is below 1.5; at faster speeds
        // the walk is silent. Its pan runs from unitDir to -unitDir, and the return walk reverses
        // these signs.
        if(GlobalData.Get().gameSpeed < 1.5f) {
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_WALK_HEAVYWEIGHT,unitDir*1.0f,-unitDir*1.0f ,0.4f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
        }
        
        //------------------------------
        // 移動開始
        //------------------------------
        battleToken.Add(BattleToken.animePlay(13, attackUnitIndex, true));
        // Walk cycle: animation 13 starts, then unitMove_2 gets -moveX * unitDir (-200 for the
        // ally, 200 for the enemy). After each waitAnime it is set to 0 for a short pause, so the
        // value only changes between animation cycles. This first walk has three segments.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));

        // 移動＆待機モーション終了待ち
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

        //------------------------------
        // 移動中
        //------------------------------
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));
        
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex) ); 
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        // The second pause is 0.08 s rather than 0.1 s.
        battleToken.Add(BattleToken.waitTime(0.08f));
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));
        
        //------------------------------
        // 移動終了
        //------------------------------
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

        // Sets unitMove_2 back to 0 before the scene transition, so the next scene starts with the
        // value at rest.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));

        // シーン切り替え
        battleToken.Add(BattleToken.sceneChangeOut(attackUnitIndex));

        // The background is only swapped after the transition-out effect finishes; scrolling is
        // then stopped at 0.
        battleToken.Add(BattleToken.waitEffect());
        battleToken.Add(BattleToken.changeBg());
        battleToken.Add(BattleToken.backgroundSpeed(0));
        
        
        // 所定位置に移動する
        battleToken.Add(BattleToken.unitPositionXY(attackUnitIndex, 340*unitDir, attackUnitY));
        
        // The defender is activated and then placed at the mirror of defenseUnitX_2 with idle
        // animation 0, all before sceneChangeIn.
        battleToken.Add(BattleToken.unitActive(defenseUnitIndex, true));
        
        // unitDir_2 equals unitDir, so the defender sits on the side opposite the attacker's 340 *
        // unitDir.
        battleToken.Add(BattleToken.unitPositionXY(defenseUnitIndex, -defenseUnitX_2*unitDir_2, defenseUnitY_2));
        battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
        
        battleToken.Add(BattleToken.sceneChangeIn(attackUnitIndex));
        
        battleToken.Add(BattleToken.waitEffect());
        battleToken.Add(BattleToken.drawSkillTriggerList(defenseUnitIndex));
        
        //------------------------------
        // 移動開始
        //------------------------------
        battleToken.Add(BattleToken.animePlay(13, attackUnitIndex, true));
        // Second walk in the new scene: four -moveX * unitDir segments, each ending at a waitAnime
        // and followed by a 0 and a 0.1 s pause.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));

        // 移動＆待機モーション終了待ち
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

        //------------------------------
        // 移動中
        //------------------------------
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex) );
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -moveX*unitDir));
        
        //------------------------------
        // 移動終了
        //------------------------------
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex));
        // unitMove_2 is set to 0 on both sides of the 0.2 s wait before the swing.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.2f));
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));

        //------------------------------
        // 攻撃モーション
        //------------------------------
        battleToken.Add(BattleToken.animePlay(1, attackUnitIndex, true));
        // Animations 1 and 2 are each played to completion before the strike resolves.
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

        battleToken.Add(BattleToken.animePlay(2, attackUnitIndex, true));
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 


        // Miss path: the miss label, sound and defender animation 24 only. There is no gauge
        // change, and the critical follow-up is inside the else, so it never runs on a miss.
        if (_missFlag == true){
            battleToken.Add(BattleToken.drawMiss(defenseUnitIndex));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
            battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
        }else{
            if (_guardFlag == false){
                // _attackWeaponType 10 selects the hatchet sound; any other value falls back to
                // SE_COMMANDER_ATTACK.
                if (_attackWeaponType == 10){
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET, unitDir*0.7f, -unitDir, 0.7f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }else{
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, unitDir*0.7f, -unitDir, 0.7f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }
            }
        
            // The attacker's animation is paused while the zangeki slash at -10 * unitDir plays.
            // waitEffect then resumes it, holding the pose for the length of the slash.
            battleToken.Add(BattleToken.animePause(attackUnitIndex));
             
            BattleTokenData.zangeki(battleToken, -10*unitDir, _attackWeaponEffectId);
        
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.animeResume(attackUnitIndex));
            
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            
            // Effect 30 at attackUnitY + 50, with X 0 for either side.
            BattleTokenData.zangekiEffect_1(battleToken, attackUnitIndex, 30, _attackWeaponEffectId, 0*unitDir_2, attackUnitY+50f, 2f, false);
                
            // 斬撃エフェクト効果音
            BattleTokenData.effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

            // Shake comes after the weapon effect sound.
            battleToken.Add(BattleToken.screenShake(20f, 0.3f, 4));
            
            //※ガードモーション呼び出しは崩れた時の攻撃モーション！
            if (_guardFlag == true){
                battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));                        

                //クリティカル時は後ででてくる文字が８文字もある為、先にガード文字は出さない
                if (_criticalFlag == false){
                    battleToken.Add(BattleToken.drawGuard(defenseUnitIndex));
                }

                // Guard effect 12/1000 at (0, -50), then a push 40 beyond the defender's start.
                battleToken.Add(BattleToken.effectCreate(defenseUnitIndex, 12, 1000, unitDir*0f, -50f, 1.0f, false, 1.0f, 2));
                
                battleToken.Add(BattleToken.unitMove_1(defenseUnitIndex, -(defenseUnitX_2+40f)*unitDir, 0.2f));
            }else{
                battleToken.Add(BattleToken.animePlay(8, defenseUnitIndex, true));
                // The dead flag is _deadFlag && !_criticalFlag, so on a critical the first blow
                // never carries the defeat. True and true gives false; true and false gives true.
                // The critical second blow passes _deadFlag directly.
                battleToken.Add(BattleToken.unitBlow(defenseUnitIndex, 67f, 0.27f, 1, 50f, (_deadFlag && !_criticalFlag) ));
            }

            //------------------------------
            // クリティカルの場合
            //------------------------------
            if (_criticalFlag == true){
                // First half of a critical's damage. The second 0.5f follows the second strike,
                // where a normal hit uses a single 1f.
                battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 0.5f));
                battleToken.Add(BattleToken.waitTime(0.2f));
                
                // The defender returns to idle while the attacker plays 3 and steps with
                // unitMove_2 at -100 * unitDir.
                battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
                
                
                battleToken.Add(BattleToken.animePlay(3, attackUnitIndex, true));
                battleToken.Add(BattleToken.waitTime(0.2f));
                
                battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, -100f*unitDir));

                battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

                // 攻撃モーション
                battleToken.Add(BattleToken.animePlay(4, attackUnitIndex, true));
                // Waits for the full animation 4 before queuing the critical strike.
                battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

                
                //------------------------------
                // クリティカル攻撃
                //------------------------------
                if (_guardFlag == false){
                    // Weapon type 10 plays the hatchet critical sound with a first pan of 0f;
                    // other types use SE_COMMANDER_CRITICAL.
                    if (_attackWeaponType == 10){
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET_CRITICAL, 0f, -unitDir, 0.6f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                    }else{
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, unitDir*0.7f, -unitDir, 0.6f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }
                }

                // unitMove_2 is set to 0 before the pause so the attacker is still during the
                // slash.
                battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0));
                
                battleToken.Add(BattleToken.animePause(attackUnitIndex));
            
                // Critical slash at -30 * unitDir. Vibration starts here and again after the
                // knockback, so a critical queues vibrationStart twice.
                BattleTokenData.zangeki(battleToken, -30*unitDir, _attackWeaponEffectId);
                
                battleToken.Add(BattleToken.vibrationStart(0.5f));
                
                battleToken.Add(BattleToken.waitEffect());
                battleToken.Add(BattleToken.animeResume(attackUnitIndex));
                
                battleToken.Add(BattleToken.effectZangekiFadeOut());

                // Effect 31 for the critical strike instead of 30.
                BattleTokenData.zangekiEffect_1(battleToken, attackUnitIndex, 31, _attackWeaponEffectId, 0*unitDir_2, attackUnitY+50f, 2f, false);
                
                // 攻撃特有のエフェクト表示
                BattleTokenData.effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                battleToken.Add(BattleToken.screenShake(20f, 0.3f, 4));
                battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 0.5f));

                //※被攻撃エフェクト表示 & ノックバック
                if (_guardFlag == true){
                    battleToken.Add(BattleToken.animePlay(24, defenseUnitIndex, true));
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -unitDir, -unitDir, 0.0f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    battleToken.Add(BattleToken.drawGuard(defenseUnitIndex));
                    // Guarded critical: effect 1001 at -40 * unitDir and a push to defenseUnitX_2
                    // + 80. For 300 and unitDir 1 that is -380.
                    battleToken.Add(BattleToken.effectCreate(defenseUnitIndex, 12, 1001, -40f*unitDir, -50f, 1.0f, false, 1.0f, 2));
                    
                    battleToken.Add(BattleToken.unitMove_1(defenseUnitIndex, -(defenseUnitX_2+80f)*unitDir, 0.2f));
                }else{
                    //クリティカル時は後ででてくる文字が８文字もある為、先にガード文字は出さない。Miss文字はもう一つの魔王表示の所で出す
                    if (_missFlag == false){
                        battleToken.Add(BattleToken.drawCritical(defenseUnitIndex));
                    }

                    battleToken.Add(BattleToken.animePlay(8, defenseUnitIndex, true));
                    // The critical blow is larger than the first (90, 0.35 s, 80 vs 67, 0.27 s,
                    // 50) and carries _deadFlag.
                    battleToken.Add(BattleToken.unitBlow(defenseUnitIndex, 90f, 0.35f, 1, 80f, _deadFlag));
                }

                battleToken.Add(BattleToken.vibrationStart(0.5f));
            }else{
                // A non-critical hit or guard applies the full 1f in one step.
                battleToken.Add(BattleToken.hpGauge(defenseUnitIndex, 1f));
            }
        }

        // Common tail, matching the claw attack's order.
        battleToken.Add(BattleToken.waitTime(0.3f));

        //------------------------------
        // 倒れモーション
        //------------------------------
        if (_deadFlag == true){
            // On defeat, drawDead is followed by a 0.6 s wait, and no status label is drawn.
            BattleTokenData.drawDead(battleToken, defenseUnitIndex, 0.6f);
            battleToken.Add(BattleToken.waitTime(0.6f));
        }else{
            // 攻撃を外した or ガードした場合は、ダメージモーションを再生しない
            if (_guardFlag == false && _missFlag == false){
                // ダメージモーションを再生しない
                battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
            }

            // クリティカルの場合は文字をずらして表示する
            if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
                // Only the first matching ailment is drawn. The label is offset -50 * unitDir
                // normally and -135 * unitDir on a critical, e.g. -135 vs -50 for the ally.
                if (_criticalFlag == false){
                    BattleTokenData.drawPoison(battleToken, defenseUnitIndex, 100, -50f*unitDir, -60f);
                }else{
                    BattleTokenData.drawPoison(battleToken, defenseUnitIndex, 100, -135f*unitDir, -60f);
                }
            }else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
                if (_criticalFlag == false){
                    BattleTokenData.drawStan(battleToken, defenseUnitIndex, 100, -50f*unitDir, -60f);
                }else{
                    BattleTokenData.drawStan(battleToken, defenseUnitIndex, 100, -135f*unitDir, -60f);
                }
            }else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
                if (_criticalFlag == false){
                    BattleTokenData.drawDark(battleToken, defenseUnitIndex, 100, -50f*unitDir, -60f);
                }else{
                    BattleTokenData.drawDark(battleToken, defenseUnitIndex, 100, -135f*unitDir, -60f);
                }
            }
        }

        // Longer 0.5 s beat before the defender reset and the turn back.
        battleToken.Add(BattleToken.waitTime(0.5f));
        
        //ガード時･攻撃失敗時
        if (_guardFlag == true || _missFlag == true){
            // Defenders left in animation 24 by a guard or miss return to idle here.
            battleToken.Add(BattleToken.animePlay(0, defenseUnitIndex, true));
        }

        // 向きを変える
        battleToken.Add(BattleToken.unitScaleReverse(attackUnitIndex));
        
        // 戻る音
        if(GlobalData.Get().gameSpeed < 1.5f) {
            // The return footstep sound is also gated on gameSpeed, with its pan signs reversed
            // from the approach.
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_WALK_HEAVYWEIGHT, -unitDir*1.0f, unitDir*1.0f, 0.4f, 0.0f, SoundManager.PAN_PLAYTYPE.ONCE));
        }
        
        // 戻りモーション
        battleToken.Add(BattleToken.animePlay(13, attackUnitIndex, true));
        // The return walk uses +moveX * unitDir, the opposite sign of the approach, in three
        // segments. The last segment ends on a timed 0.6 s wait rather than a waitAnime.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, moveX*unitDir));

        // 移動＆待機モーション終了待ち
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex)); 

        //------------------------------
        // 移動中
        //------------------------------
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, moveX*unitDir));
        
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex) );
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, moveX*unitDir));
        
        battleToken.Add(BattleToken.waitAnime(attackUnitIndex) );
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        battleToken.Add(BattleToken.waitTime(0.1f));
        
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, moveX*unitDir));
        
        //------------------------------
        // 移動終了
        //------------------------------
        
        battleToken.Add(BattleToken.waitTime(0.6f));
        // Stops motion before the second unitScaleReverse. The two reverses cancel, so the
        // attacker ends facing its starting direction.
        battleToken.Add(BattleToken.unitMove_2(attackUnitIndex, 0*unitDir));
        
        // 向きを変える(開始は正面の筈なので、終了も正面にする)
        battleToken.Add(BattleToken.unitScaleReverse(attackUnitIndex));

        // Sets the height to 0; nothing earlier in this method changes it, so this leaves a known
        // state.
        battleToken.Add(BattleToken.unitPositionH(attackUnitIndex, 0f));
        
        // エフェクトを削除
        battleToken.Add(BattleToken.effectDestroyAll());
    }
}

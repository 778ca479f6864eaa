/*
 * Builds scripted attack sequences for three unit kinds by appending BattleToken steps, in order,
 * to a list the caller supplies. Each method only queues tokens and plays nothing itself. All
 * three follow the same shape. They pick a direction sign from the attacking side and find the
 * opposing side id. When the enemy attacks, they swap the shared attack and defense coordinates.
 * They then queue an approach and a scene change, branch on miss, guard and critical to queue hit
 * effects and gauge steps, handle death or a status ailment, and finish with a retreat and
 * cleanup. Because every step is appended, the order of Add calls and helper calls (zangeki,
 * effectSe, drawPoison and the rest) is the order of the script, so each wait must stay in front
 * of the steps it holds back.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class BattleTokenData {

	//ゴブリン専用
	public static void attackGobrin(List<BattleToken> battleToken, int _attribute
        , bool _deadFlag, bool _missFlag, bool _criticalFlag
        , bool _guardFlag, int _abnormalStateId
        , int _attackWeaponType
        , int _attackWeaponEffectId
        ) {
        // attribute is the horizontal sign for every X value below: 1 for an ally, -1 for an
        // enemy, and left at 1 for any other side id. attribute2 goes through the same branches,
        // so in this method it always equals attribute. For example, the walk-in move of -533f *
        // attribute is -533 for an ally and 533 for an enemy.
        float attribute = 1f;
        float attribute2 = 1f;
        if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
            attribute = 1f;
        }else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            attribute = -1f;
            attribute2 = -1f;
        }

        //自分の陣営
        int live = _attribute;
        //相手の陣営
        int dead = 1 - _attribute;
        //攻撃者 X座標
        float attackUnitX_work = attackUnitX;
        //攻撃者 Y座標
        float attackUnitY_work = attackUnitY;
        //防御者 X座標
        float defenseUnitX_work = defenseUnitX;
        //防御者 Y座標
        float defenseUnitY_work = defenseUnitY;
        //攻撃者 X座標 2
        float attackUnitX_2_work = attackUnitX_2;
        //攻撃者 Y座標 2
        float attackUnitY_2_work = attackUnitY_2;
        //防御者 X座標 2
        float defenseUnitX_2_work = defenseUnitX_2;
        //防御者 Y座標 2
        float defenseUnitY_2_work = defenseUnitY_2;
        //敵衝突
        if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            // When the enemy attacks, the stored attack and defense coordinates are swapped, so
            // the _work copies always treat the acting unit as attacker; the shared fields
            // themselves are not changed. The opposing side id was computed as 1 - _attribute,
            // which names the other side only when the two side ids are 0 and 1.
            attackUnitX_work = defenseUnitX;
            attackUnitY_work = defenseUnitY;
            defenseUnitX_work = attackUnitX;
            defenseUnitY_work = attackUnitY;
            attackUnitX_2_work = defenseUnitX_2;
            attackUnitY_2_work = defenseUnitY_2;
            defenseUnitX_2_work = attackUnitX_2;
            defenseUnitY_2_work = attackUnitY_2;
        }

		battleToken.Add(BattleToken.waitTime(1)); 
        //-----攻撃者が移動-----
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
        // The first two sound arguments are attribute and -attribute, so they flip sign with the
        // attacking side; the walk sound is queued with the ONCE play type.
        battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_BATTLEWALK, attribute, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
        // A zero-offset move is queued first. The background then scrolls at 2 in the attacker's
        // direction, and that scroll is stopped with backgroundSpeed(0f) straight after the scene
        // change.
        battleToken.Add(BattleToken.unitMove_1(live, 0f, 2f));
        battleToken.Add(BattleToken.backgroundSpeed(2f * attribute));
        battleToken.Add(BattleToken.waitTime(0.8f));
        // Walks the attacker 533 units toward negative X for an ally (positive X for an enemy);
        // the retreat near the end uses 533f * attribute, the mirror of this value.
        battleToken.Add(BattleToken.unitMove_1(live, -533f * attribute, 5));
        battleToken.Add(BattleToken.waitTime(0.5f));
		//-------------------- 画面切り替え -----------
		battleToken.Add(BattleToken.sceneChangeOut(live));
		// waitEffect holds the script until the scene-out transition ends, so the background swap
		// and the repositioning below are queued after it.
		battleToken.Add(BattleToken.waitEffect());
		//バックグラウンド
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0f));
		//攻撃者を移動
		battleToken.Add(BattleToken.unitPositionXY(live, 800 * attribute, attackUnitY_work));
        //防御者を配置
        battleToken.Add(BattleToken.unitActive(dead, true));
        // The defender is placed at -defenseUnitX_2_work * attribute2. With an X2 of 300 this
        // gives -300 for an ally attack, and +300 for an enemy attack whose swapped X2 is 300. The
        // defender is activated and given its wait pose before sceneChangeIn.
        battleToken.Add(BattleToken.unitPositionXY(dead, -defenseUnitX_2_work * attribute2, defenseUnitY_2_work));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
		//アニメーションスタート
		battleToken.Add(BattleToken.sceneChangeIn(live));
		battleToken.Add(BattleToken.waitEffect());
        //-----攻撃者攻撃-----
        battleToken.Add(BattleToken.drawSkillTriggerList(dead));
        // The attacker steps 107 units forward before the attack animation. waitAnime then holds
        // the script until the swing ends, so all hit results are queued after it.
        battleToken.Add(BattleToken.unitMove_1(live, 107f * attribute, 1f));
        battleToken.Add(BattleToken.waitTime(0.3f));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK, live, true));
        battleToken.Add(BattleToken.waitAnime(live));
        // Miss branch: only the miss label, the miss sound and the dodge animation are queued. No
        // gauge step, slash or screen shake is added, and the defender is put back in its wait
        // pose during the retreat.
        if(_missFlag == true) {
            battleToken.Add(BattleToken.drawMiss(dead));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_AVOID, dead, true));
        } else {
	        // A swing sound is queued only for an unguarded hit: axe weapons get the hatchet
	        // sound, and every other weapon type gets the generic attack sound.
	        if(_guardFlag == false) {
                if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }else {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }                
            }
            // Slash sequence: zangeki gets an X offset of -10 * attribute on a normal hit (the
            // critical uses -30). The script waits for that effect and fades it out.
            // zangekiEffect_1 then adds the follow-up effect at the attacker's Y plus 50 with
            // scale 2, and effectSe, which also receives the guard flag, adds its sound.
            zangeki(battleToken, -10 * attribute, _attackWeaponEffectId);
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            zangekiEffect_1(battleToken, live, 30, _attackWeaponEffectId, 0f * attribute2, attackUnitY_work + 50f, 2f, false);
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
            //-----防御者防御---     
            if(_guardFlag == true) {      
                // Guarded hit: the guard label is drawn here only when the hit is not critical,
                // because a critical draws it during the second strike.
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                if(_criticalFlag == false) {
                    battleToken.Add(BattleToken.drawGuard(dead));
                }
                battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD, 0f * attribute, -50f, 1f, false));
                // A guarded defender slides ADD_X further out than where it was placed. With an X2
                // of 300, an ally attack places it at -300 and moves it to -300 - ADD_X; an enemy
                // attack places it at +300 and moves it to 300 + ADD_X.
                battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X) * attribute, 0.2f));
            } else {
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
                // Unguarded hit: the blow animation and a knockback of 67 over 0.27 are queued at
                // once, before any critical handling.
                battleToken.Add(BattleToken.unitBlow(dead, 67f, 0.27f, 1, 50f, false));
            }
            //-----クリティカル-----
            if(_criticalFlag == true) {
                // A critical gives the gauge 0.5 here and 0.5 again after the second strike, which
                // adds up to the single 1f step of a normal hit.
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));
                battleToken.Add(BattleToken.waitTime(0.2f));
                //クリティカルのワザが残るので初期ponに戻す
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK_CRITICAL, live, true));
                // The attacker is offset 100 back while the critical animation plays and returned
                // to offset 0 once waitAnime sees the animation finish.
                battleToken.Add(BattleToken.unitMove_2(live, -100f * attribute));
                battleToken.Add(BattleToken.waitAnime(live));
                battleToken.Add(BattleToken.unitMove_2(live, 0f));
                if(_guardFlag == false) {
                    if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                        // For the axe critical sound the first argument is 0, not attribute * 0.7f
                        // as in the other swing sounds.
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET_CRITICAL, 0f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }else {
	            	    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, attribute*0.7f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }
                }
                zangeki(battleToken, -30 * attribute, _attackWeaponEffectId);
                battleToken.Add(BattleToken.vibrationStart(0.5f));
                battleToken.Add(BattleToken.waitEffect());
                battleToken.Add(BattleToken.effectZangekiFadeOut());
                zangekiEffect_1(battleToken, live, 31, _attackWeaponEffectId, 0f * attribute2, attackUnitY_work + 50f, 2f, false);
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));  
                if(_guardFlag == true) {       
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                    //ガードが上に出ないように。
                    battleToken.Add(BattleToken.drawGuard(dead));
                    //クリティカルはガード埋めのエフェクトを少しずらす。
                    battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD_CRITICAL, -80f * attribute, -50f, 1f, false));
                    // A guarded critical pushes the defender two ADD_X steps past its placed X,
                    // one step more than the normal guard push.
                    battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X - DefineData.ADD_X) * attribute, 0.2f));
                } else {
                    battleToken.Add(BattleToken.drawCritical(dead));
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
                    // The unguarded critical knockback uses larger values than the first blow (80,
                    // 0.38, 2, 100 against 67, 0.27, 1, 50) and adds its own vibration.
                    battleToken.Add(BattleToken.unitBlow(dead, 80f, 0.38f, 2, 100f, false));
                    battleToken.Add(BattleToken.vibrationStart(0.5f));
                }
            } else {
                battleToken.Add(BattleToken.hpGauge(dead, 1f));
            }
        }
        battleToken.Add(BattleToken.waitTime(0.2f));
        // On death the defender's animation is paused, then unitDead is queued with a 0.6 s wait,
        // and no ailment icon is shown.
        if(_deadFlag == true) {
            battleToken.Add(BattleToken.animePause(dead));
            battleToken.Add(BattleToken.unitDead(dead));
            battleToken.Add(BattleToken.waitTime(0.6f));
        } else {
            battleToken.Add(BattleToken.waitTime(0.2f));
            //防御者仰け反りアニメーション
            if((_guardFlag == false) && (_missFlag == false)) {
                // A defender that was hit without guarding is put back in its wait pose here.
                // Guarded and missed defenders are reset later, after the attacker starts leaving.
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
            }
	        //毒、麻痺、暗闇表示 100は倍率
	        if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
                // Status icons use an X offset of -50 * attribute normally and -145 * attribute
                // after a critical (for an ally attacker -50 or -145, for an enemy 50 or 145). At
                // most one ailment is shown, chosen by _abnormalStateId; any other id shows none.
                if(_criticalFlag == false) {
		            drawPoison(battleToken, dead, 100, -50 * attribute, -60);
                } else {
		            drawPoison(battleToken, dead, 100, -145 * attribute, -60);
                }
            } else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
                if(_criticalFlag == false) {
		            drawStan(battleToken, dead, 100, -50 * attribute, -60);
                } else {
		            drawStan(battleToken, dead, 100, -145 * attribute, -60);
                }
            } else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
                if(_criticalFlag == false) {
		            drawDark(battleToken, dead, 100, -50 * attribute, -60);
                } else {
		            drawDark(battleToken, dead, 100, -145 * attribute, -60);
                }
	        }
        }
        //------攻撃者移動-----
        battleToken.Add(BattleToken.waitTime(0.5f));
        // Retreat: the escape animation, a 533-unit move back in the attacker's direction and a
        // jump of 200, with the move and the jump both over 0.7 seconds.
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_MOVE_ESCAPE, live, true));
        battleToken.Add(BattleToken.unitMove_1(live, 533f * attribute, 0.7f));
        battleToken.Add(BattleToken.unitJump(live, 200, 0.7f));
        //必要に応じて防御者をノーマルに。
        if((_guardFlag == true) || (_missFlag == true)) {
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
        }
        battleToken.Add(BattleToken.waitTime(0.8f));
        // The attacker's H position is reset to 0, and every effect is destroyed, including the
        // guard and status effects queued above, to close the sequence.
        battleToken.Add(BattleToken.unitPositionH(live, 0));
        battleToken.Add(BattleToken.effectDestroyAll());
    }

	//戦士専用
	public static void attackWorrior(List<BattleToken> battleToken, int _attribute
        , bool _deadFlag, bool _missFlag, bool _criticalFlag
        , bool _guardFlag, int _abnormalStateId
        , int _attackWeaponType
        , int _attackWeaponEffectId
        ) {
        // Same side setup as the goblin sequence: attribute and attribute2 are 1 for an ally and
        // -1 for an enemy, and the opposing side id is 1 - _attribute.
        float attribute = 1f;
        float attribute2 = 1f;
        if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
            attribute = 1f;
        }else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            attribute = -1f;
            attribute2 = -1f;
        }

        //自分の陣営
        int live = _attribute;
        //相手の陣営
        int dead = 1 - _attribute;
        //攻撃者 X座標
        float attackUnitX_work = attackUnitX;
        //攻撃者 Y座標
        float attackUnitY_work = attackUnitY;
        //防御者 X座標
        float defenseUnitX_work = defenseUnitX;
        //防御者 Y座標
        float defenseUnitY_work = defenseUnitY;
        //攻撃者 X座標 2
        float attackUnitX_2_work = attackUnitX_2;
        //攻撃者 Y座標 2
        float attackUnitY_2_work = attackUnitY_2;
        //防御者 X座標 2
        float defenseUnitX_2_work = defenseUnitX_2;
        //防御者 Y座標 2
        float defenseUnitY_2_work = defenseUnitY_2;
        //敵衝突
        if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            // Enemy attacks swap the stored coordinates, so the _work copies treat the acting unit
            // as attacker.
            attackUnitX_work = defenseUnitX;
            attackUnitY_work = defenseUnitY;
            defenseUnitX_work = attackUnitX;
            defenseUnitY_work = attackUnitY;
            attackUnitX_2_work = defenseUnitX_2;
            attackUnitY_2_work = defenseUnitY_2;
            defenseUnitX_2_work = attackUnitX_2;
            defenseUnitY_2_work = attackUnitY_2;
        }

		battleToken.Add(BattleToken.waitTime(1)); 
        //-----攻撃者が移動-----
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
        battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_BATTLEWALK, attribute, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
        battleToken.Add(BattleToken.unitMove_1(live, 0f, 2f));
        battleToken.Add(BattleToken.backgroundSpeed(2f * attribute));
        battleToken.Add(BattleToken.waitTime(0.8f));
        battleToken.Add(BattleToken.unitMove_1(live, -533f * attribute, 5));
        battleToken.Add(BattleToken.waitTime(0.5f));
		//-------------------- 画面切り替え -----------
		battleToken.Add(BattleToken.sceneChangeOut(live));
		battleToken.Add(BattleToken.waitEffect());
		//バックグラウンド
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0f));
		//攻撃者を移動
		battleToken.Add(BattleToken.unitPositionXY(live, 800 * attribute, attackUnitY_work));
        //防御者を配置
        battleToken.Add(BattleToken.unitActive(dead, true));
        battleToken.Add(BattleToken.unitPositionXY(dead, -defenseUnitX_2_work * attribute2, defenseUnitY_2_work));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
		//アニメーションスタート
		battleToken.Add(BattleToken.sceneChangeIn(live));
		battleToken.Add(BattleToken.waitEffect());
        //-----攻撃者攻撃-----
        battleToken.Add(BattleToken.drawSkillTriggerList(dead));
        // The warrior steps only 60 forward and waits 0.1 seconds before swinging, against the
        // goblin's 107 and 0.3.
        battleToken.Add(BattleToken.unitMove_1(live, 60f * attribute, 1f));
        battleToken.Add(BattleToken.waitTime(0.1f));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK, live, true));
        battleToken.Add(BattleToken.waitAnime(live));
        if(_missFlag == true) {
            battleToken.Add(BattleToken.drawMiss(dead));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
            // On a miss the script waits on the attacker's animation a second time before the
            // dodge animation is queued.
            battleToken.Add(BattleToken.waitAnime(live));
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_AVOID, dead, true));
        } else {
	        if(_guardFlag == false) {
                if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }else {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }
            }
            // Unlike the goblin sequence, a hit waits for the attack animation again before the
            // slash effect is queued.
            battleToken.Add(BattleToken.waitAnime(live));
            zangeki(battleToken, -10 * attribute, _attackWeaponEffectId);
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            zangekiEffect_1(battleToken, live, 30, _attackWeaponEffectId, 0f * attribute2, attackUnitY_work + 50f, 2f, false);
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
            //-----防御者防御---     
            if(_guardFlag == true) {      
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                if(_criticalFlag == false) {
                    battleToken.Add(BattleToken.drawGuard(dead));
                }
                battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD, 0f * attribute, -50f, 1f, false));
                battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X) * attribute, 0.2f));
            } else {
                // The unguarded branch only starts the blow animation. The knockback itself is
                // queued later, with different values for critical and normal hits.
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
            }
            //-----クリティカル-----
            if(_criticalFlag == true) {
                // The first strike of a critical knocks the defender back before the gauge takes
                // its first 0.5; the second strike adds the other 0.5.
                battleToken.Add(BattleToken.unitBlow(dead, 67f, 0.3f, 1, 50f, false));
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));
                battleToken.Add(BattleToken.waitTime(0.2f));
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK_CRITICAL, live, true));
                // The attacker is offset 50 back during the critical animation (half the goblin's
                // 100) and reset to 0 after it.
                battleToken.Add(BattleToken.unitMove_2(live, -50f * attribute));
                battleToken.Add(BattleToken.waitAnime(live));
                battleToken.Add(BattleToken.unitMove_2(live, 0f));
                if(_guardFlag == false) {
                    if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET_CRITICAL, 0f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }else {
	            	    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, attribute*0.7f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }
                    // This vibration fires only for an unguarded critical. A second vibrationStart
                    // after the strike fires for every critical.
                    battleToken.Add(BattleToken.vibrationStart(0.5f));
                }
                // The attack animation is paused across the slash effects and resumed with
                // animeResume once effectSe is queued, so the attacker holds its pose while the
                // effect plays.
                battleToken.Add(BattleToken.waitAnime(live));
                //攻撃アニメを止める。
                battleToken.Add(BattleToken.animePause(live));
                zangeki(battleToken, -30 * attribute, _attackWeaponEffectId);
                battleToken.Add(BattleToken.waitEffect());
                battleToken.Add(BattleToken.effectZangekiFadeOut());
                zangekiEffect_1(battleToken, live, 31, _attackWeaponEffectId, 0f * attribute2, attackUnitY_work + 50f, 2f, false);
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                //攻撃アニメ再開
                battleToken.Add(BattleToken.animeResume(live));
                battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));  
                if(_guardFlag == true) {       
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                    //ガードが上に出ないように。
                    battleToken.Add(BattleToken.drawGuard(dead));
                    //クリティカルはガード埋めのエフェクトを少しずらす。
                    battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD_CRITICAL, -DefineData.ADD_X * attribute, -50f, 1f, false));
                    // A guarded critical pushes the defender two ADD_X steps past its placed X,
                    // and the guard effect is offset by -ADD_X * attribute rather than the
                    // goblin's fixed -80.
                    battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X - DefineData.ADD_X) * attribute, 0.2f));
                } else {
                    battleToken.Add(BattleToken.drawCritical(dead));
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
                    // unitBlow receives _deadFlag here, and drawDead is queued right after the
                    // strike, so the warrior shows a death inside the hit branch, not after it.
                    battleToken.Add(BattleToken.unitBlow(dead, 90f, 0.3f, 1, 80f, _deadFlag));
                }
                if(_deadFlag) {
                    drawDead(battleToken, dead, 0.6f);
                }
                battleToken.Add(BattleToken.vibrationStart(0.5f));
            } else {
	            // A non-critical hit, guarded or not, gets a knockback of 67 and then the full 1f
	            // gauge step, again passing _deadFlag and drawing the death at once.
	            battleToken.Add(BattleToken.unitBlow(dead, 67f, 0.3f, 1, 50f, _deadFlag));
                battleToken.Add(BattleToken.hpGauge(dead, 1f));
                if(_deadFlag) {
                    drawDead(battleToken, dead, 0.6f);
                }
            }
        }
        battleToken.Add(BattleToken.waitAnime(live));
        // This branch is empty because a death was already drawn in the hit branch. Otherwise the
        // else-if chain queues at most one ailment icon, at -40 or -120 times attribute.
        if(_deadFlag == true) {
            //死亡時の処理はしない。
        }
        //毒、麻痺、暗闇表示 100は倍率
        else if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
            if(_criticalFlag == false) {
		        drawPoison(battleToken, dead, 100, -40 * attribute, -60);
            } else {
		        drawPoison(battleToken, dead, 100, -120 * attribute, -60);
            }
        } else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
            if(_criticalFlag == false) {
		        drawStan(battleToken, dead, 100, -40 * attribute, -60);
            } else {
		        drawStan(battleToken, dead, 100, -120 * attribute, -60);
            }
        } else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
            if(_criticalFlag == false) {
		        drawDark(battleToken, dead, 100, -40 * attribute, -60);
            } else {
		        drawDark(battleToken, dead, 100, -120 * attribute, -60);
            }
	    }
        
        //------攻撃者移動-----
        battleToken.Add(BattleToken.waitTime(0.2f));
        // The retreat mirrors the goblin's but with shorter waits (0.2, 0.2 and 0.6 instead of 0.5
        // and 0.8). A guarded or missed defender is reset to its wait pose between those waits.
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_MOVE_ESCAPE, live, true));
        battleToken.Add(BattleToken.unitMove_1(live, 533 * attribute, 0.7f));
        battleToken.Add(BattleToken.unitJump(live, 200, 0.7f));
        battleToken.Add(BattleToken.waitTime(0.2f));
        //必要に応じて防御者をノーマルに。
        if((_guardFlag == true) || (_missFlag == true)) {
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
        }
        battleToken.Add(BattleToken.waitTime(0.6f));
        battleToken.Add(BattleToken.unitPositionH(live, 0));
        battleToken.Add(BattleToken.effectDestroyAll());
    }

    //処刑人の専用
    public static void attackPunisher(List<BattleToken> battleToken, int _attribute
        , bool _deadFlag, bool _missFlag, bool _criticalFlag
        , bool _guardFlag, int _abnormalStateId
        , int _attackWeaponType
        , int _attackWeaponEffectId
        ) {
	    // Side setup shared with the other two methods: attribute and attribute2 are 1 for an ally
	    // and -1 for an enemy.
	    float attribute = 1f;
        float attribute2 = 1f;
        if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY) {
            attribute = 1f;
        }else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            attribute = -1f;
            attribute2 = -1f;
        }

        //自分の陣営
        int live = _attribute;
        //相手の陣営
        int dead = 1 - _attribute;
        //攻撃者 X座標
        float attackUnitX_work = attackUnitX;
        //攻撃者 Y座標
        float attackUnitY_work = attackUnitY;
        //防御者 X座標
        float defenseUnitX_work = defenseUnitX;
        //防御者 Y座標
        float defenseUnitY_work = defenseUnitY;
        //攻撃者 X座標 2
        float attackUnitX_2_work = attackUnitX_2;
        //攻撃者 Y座標 2
        float attackUnitY_2_work = attackUnitY_2;
        //防御者 X座標 2
        float defenseUnitX_2_work = defenseUnitX_2;
        //防御者 Y座標 2
        float defenseUnitY_2_work = defenseUnitY_2;
        //敵衝突
        if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY) {
            // Enemy attacks swap the stored coordinates, so the _work copies treat the acting unit
            // as attacker.
            attackUnitX_work = defenseUnitX;
            attackUnitY_work = defenseUnitY;
            defenseUnitX_work = attackUnitX;
            defenseUnitY_work = attackUnitY;
            attackUnitX_2_work = defenseUnitX_2;
            attackUnitY_2_work = defenseUnitY_2;
            defenseUnitX_2_work = attackUnitX_2;
            defenseUnitY_2_work = attackUnitY_2;
        }
        //下がる距離
        float distance = 150;
        //-----攻撃者が移動-----
        battleToken.Add(BattleToken.unitMove_1(live, 0f, 2f));
        battleToken.Add(BattleToken.waitTime(1));
        // The heavy footstep sound is queued only when the game speed is below 1.5; at faster
        // speeds the approach is silent.
        if(GlobalData.Get().gameSpeed < 1.5f) {
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_WALK_HEAVYWEIGHT, attribute*1f, -attribute*1f, 0.4f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
        }
        // The approach is one back-step with the move-back animation, then three walk steps. Each
        // step is an offset of -distance * attribute (-150 for an ally, +150 for an enemy)
        // followed by waitAnime, with offset resets to 0 and 0.01 s waits in between.
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_MOVE_BACK, live, true));
        battleToken.Add(BattleToken.waitAnime(live));
        //歩きに戻す。
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.waitTime(0.01f));
        //可変すれすれ攻撃時に続けて。
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.waitTime(0.01f));
        //可変すれすれ攻撃時に続けて。
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));
        //-------------------- 画面切り替え -----------
        battleToken.Add(BattleToken.sceneChangeOut(live));
        battleToken.Add(BattleToken.waitEffect());
        //バックグラウンド
        battleToken.Add(BattleToken.changeBg());
        //攻撃者を移動
        battleToken.Add(BattleToken.unitPositionXY(live, 340 * attribute, attackUnitY_work));
        //防御者を配置
        battleToken.Add(BattleToken.unitActive(dead, true));
        // The attacker was placed at 340 * attribute (800 in the other two methods), and the
        // defender uses the same -defenseUnitX_2_work * attribute2 formula. No backgroundSpeed
        // call appears in this method, so none is reset here.
        battleToken.Add(BattleToken.unitPositionXY(dead, -defenseUnitX_2_work * attribute2, defenseUnitY_2_work));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
        battleToken.Add(BattleToken.sceneChangeIn(live));
        battleToken.Add(BattleToken.waitEffect());
        //-----攻撃者攻撃-----
        battleToken.Add(BattleToken.drawSkillTriggerList(dead));
        // Once the scene opens, the same three walk steps are repeated, followed by two
        // zero-offset resets before the attack animation.
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.waitTime(0.01f));
        //可変すれすれ攻撃時に続けて。
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.waitTime(0.01f));
        //可変すれすれ攻撃時に続けて。
        battleToken.Add(BattleToken.unitMove_2(live, -distance * attribute));
        battleToken.Add(BattleToken.waitAnime(live));        
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK, live, true));
        battleToken.Add(BattleToken.waitAnime(live));
        // After the swing the attacker moves 180 forward, then 50 forward, with a waitAnime
        // between the two moves, before the result is shown.
        battleToken.Add(BattleToken.unitMove_1(live, 180f * attribute, 1f));
        battleToken.Add(BattleToken.waitAnime(live));
        //すれすれまで移動
        battleToken.Add(BattleToken.unitMove_1(live, 50f * attribute, 1f));
        battleToken.Add(BattleToken.waitTime(0.05f));
        // The miss branch matches the other methods: miss label, miss sound and dodge animation
        // only, with no gauge step.
        if(_missFlag == true) {
            battleToken.Add(BattleToken.drawMiss(dead));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_AVOID, dead, true));
        } else {
	        if(_guardFlag == false) {
                if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                } else {
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_ATTACK, attribute * 0.7f, -attribute, 0.7f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                }
            }
            // Unlike the other two methods, the screen shake is queued before zangekiEffect_1, and
            // the follow-up effect sits at a fixed Y of -93 with scale 1.2, not at the attacker's
            // Y plus 50 with scale 2.
            zangeki(battleToken, -10 * attribute, _attackWeaponEffectId);
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
            zangekiEffect_1(battleToken, live, 30, _attackWeaponEffectId, 0f * attribute2, -93f, 1.2f, false);
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            //-----防御者防御-----     
            if(_guardFlag == true) {      
                // A guarded punisher hit moves the attacker a further 200 forward before the guard
                // reaction.
                battleToken.Add(BattleToken.unitMove_1(live, 200 * attribute, 0.5f));
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                if(_criticalFlag == false) {
                    battleToken.Add(BattleToken.drawGuard(dead));
                }
                battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD, 0f * attribute, -50f, 1f, false));
                battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - DefineData.ADD_X) * attribute, 0.2f));
            } else {
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
                battleToken.Add(BattleToken.unitBlow(dead, 67f, 0.27f, 1, 50f, false));
            }
            //-----クリティカル-----   
            if(_criticalFlag == true) {
                // Critical: the screen fade is switched on before the critical animation and
                // switched off later by screenFadeOn(false), which checks the same critical flag.
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));
                battleToken.Add(BattleToken.waitTime(0.2f));
                battleToken.Add(BattleToken.screenFadeOn());
                battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_ATTACK_CRITICAL, live, true));
                //すれすれまで移動
                battleToken.Add(BattleToken.unitMove_1(live, 180f * attribute, 1f));
                battleToken.Add(BattleToken.waitAnime(live));
                //可変すれすれ攻撃時に続けて。
                battleToken.Add(BattleToken.unitMove_2(live, -300f * attribute));
                battleToken.Add(BattleToken.waitAnime(live));
                //すれすれまで移動
                battleToken.Add(BattleToken.unitMove_1(live, 50f * attribute, 1f));
                battleToken.Add(BattleToken.unitMove_2(live, 0f));
                battleToken.Add(BattleToken.waitAnime(live));
                if(_guardFlag == false) {
                    if(_attackWeaponType == DefineData.WEAPON_TYPE_AXE) {
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_HATCHET_CRITICAL, 0f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    } else {
                        battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, attribute*0.7f, -attribute, 0.6f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
                    }
                }
                // The attack animation is paused while the second slash and its effects are
                // queued, and resumed before the screen shake.
                battleToken.Add(BattleToken.animePause(live));
                zangeki(battleToken, -30 * attribute, _attackWeaponEffectId);
                battleToken.Add(BattleToken.vibrationStart(0.5f));
                battleToken.Add(BattleToken.waitEffect());
                battleToken.Add(BattleToken.effectZangekiFadeOut());
                zangekiEffect_1(battleToken, live, 31, _attackWeaponEffectId, 0f * attribute2, attackUnitY_work + 50f, 2f, false);
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                battleToken.Add(BattleToken.animeResume(live));
                battleToken.Add(BattleToken.screenShake(20, 0.3f, 4));   
                // A lower background effect for the punisher critical is created at -60 *
                // attribute, using the same Y of -93 and scale of 1.2 as the first hit's follow-up
                // effect.
                battleToken.Add(BattleToken.effectCreate(live, EffectCreate.EFFECT_KIND_LOWER, EffectBackgroundLower.PUNISHER_CRITICAL, -60f * attribute, -93, 1.2f, false));
                battleToken.Add(BattleToken.hpGauge(dead, 0.5f));  
                if(_guardFlag == true) {       
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_GUARD, dead, true));
                    battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -attribute, -attribute, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                    //ガードが上に出ないように。
                    battleToken.Add(BattleToken.drawGuard(dead));
                    //クリティカルはガード埋めのエフェクトを少しずらす。
                    battleToken.Add(BattleToken.effectCreate(dead, EffectCreate.EFFECT_KIND_CHARACTOR, EffectCharacter.GUARD_CRITICAL, -DefineData.ADD_X * attribute, -50f, 1f, false));
                    // A guarded critical push uses a fixed 67 instead of two ADD_X steps. With an
                    // X2 of 300, an ally attack moves the defender to -367 and an enemy attack to
                    // 367.
                    battleToken.Add(BattleToken.unitMove_1(dead, (-defenseUnitX_2_work - 67f) * attribute, 0.2f));
                } else {
                    battleToken.Add(BattleToken.drawCritical(dead));
                    battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_BLOW, dead, true));
                    battleToken.Add(BattleToken.unitBlow(dead, 90f, 0.35f, 1, 80f, false));
                }
                battleToken.Add(BattleToken.vibrationStart(0.5f));
            } else {
                battleToken.Add(BattleToken.hpGauge(dead, 1f));
            }
        }
        battleToken.Add(BattleToken.waitTime(0.2f));
        // Death is drawn after the hit branch, followed by a 0.6 s wait. Otherwise at most one
        // ailment icon is queued, at -64 or -126 times attribute.
        if(_deadFlag == true) {
            drawDead(battleToken, dead, 0.6f);
            battleToken.Add(BattleToken.waitTime(0.6f));
        } else {
            //毒、麻痺、暗闇表示 100は倍率
            if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON){
                if(_criticalFlag == false) {
		            drawPoison(battleToken, dead, 100, -64 * attribute, -60);
                } else {
		            drawPoison(battleToken, dead, 100, -126 * attribute, -60);
                }
            } else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN){
                if(_criticalFlag == false) {
		            drawStan(battleToken, dead, 100, -64 * attribute, -60);
                } else {
		            drawStan(battleToken, dead, 100, -126 * attribute, -60);
                }
            } else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK){
                if(_criticalFlag == false) {
		            drawDark(battleToken, dead, 100, -64 * attribute, -60);
                } else {
		            drawDark(battleToken, dead, 100, -126 * attribute, -60);
                }
	        }     
        }
        battleToken.Add(BattleToken.waitTime(0.5f));
        //セリフを見せるため
        if(_criticalFlag == true) {
        	battleToken.Add(BattleToken.screenFadeOn(false));
        }
        //表示位置を戻す。
        battleToken.Add(BattleToken.unitScaleReverse(live));
        // The exit footstep uses the same speed gate as the approach, with both pan arguments
        // flipped in sign compared with the entry sound.
        if(GlobalData.Get().gameSpeed < 1.5f) {
            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_WALK_HEAVYWEIGHT, -attribute*1f, attribute*1f, 0.4f, 0f, SoundManager.PAN_PLAYTYPE.ONCE));
        }
        // The exit move offsets the attacker by +distance * attribute (150 for an ally), opposite
        // to the approach steps, while the move-back animation plays.
        battleToken.Add(BattleToken.unitMove_2(live, distance * attribute));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_MOVE_BACK, live, true));
        battleToken.Add(BattleToken.waitAnime(live));
        battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WALK, live, true));
        //必要に応じて防御者をノーマルに。
        if((_guardFlag == true) || (_missFlag == true)) {
            battleToken.Add(BattleToken.animePlay(BattleUnitAnimation.ANIMATION_ID_WAIT, dead, true));
        }
        //処刑人は画面外に下がる時間を長くとる
        battleToken.Add(BattleToken.waitTime(2.0f));
        //左から入場をもとの位置に
        battleToken.Add(BattleToken.unitMove_2(live, 0f * attribute));

        //表示位置を戻して終了
        battleToken.Add(BattleToken.unitScaleReverse(live));
        // The offset is reset to 0 and unitScaleReverse is queued a second time (the first came
        // before the walk out). The H position is then reset to 0, as in the other methods.
        battleToken.Add(BattleToken.unitPositionH(live, 0));

        // Destroys all effects, including the punisher critical background effect, to close the
        // sequence.
        battleToken.Add(BattleToken.effectDestroyAll());
    }
}

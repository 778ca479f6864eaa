/*
 * Builds the token sequence for the harpy's counterattack by appending BattleToken entries to the
 * caller's list in order. Helper calls (harpyHitEffect, effectSe, zangeki, drawPoison, drawStan,
 * drawDark) add to the same list. The method first derives a mirror factor and the attacker and
 * defender indices from _attribute, and reads the class's attack and defense coordinate fields. It
 * then queues a shared entrance: fly-out, scene change and defender placement. One of three
 * outcome branches follows, chosen by _missFlag first and then _criticalFlag, each split further
 * by _guardFlag and, where a hit lands, by _deadFlag and _abnormalStateId. A shared exit flight
 * closes the sequence; it reads posX, which each branch sets, and clears a screen fade only when
 * the critical branch turned it on.
 */
using System.Collections.Generic;
using UnityEngine;

/*
 戦闘トークンデータ作成用クラス
*/
public partial class BattleTokenData
{
    /*
     反撃（ハーピィ・ドラゴン_爪）
     _attribute：攻撃側のユニット陣営
     _deadFlag:true → 攻撃を受けたユニットは死亡する
     _missFlag:true → 攻撃側のミス
     _criticalFlag: true → 攻撃側のクリティカル
     _guardFlag:true → 攻撃を受けたユニットがガード
     _abnormalStateId：状態異常ID
     _attackWeaponEffectId：0,1,2 攻撃武器エフェクトID（金属系エフェクト設定用）
    */
    public static void attackHarpy(List<BattleToken> battleToken, int _attribute, bool _deadFlag, bool _missFlag, bool _criticalFlag,
        bool _guardFlag, int _abnormalStateId, int _attackWeaponEffectId)
    {
        //work
        float scale = 1.0f;
        // Both factors start at 1 and become -1 only when _attribute equals ATTRIBUTE_ENEMY, so
        // any other value, ATTRIBUTE_ALLY included, keeps them at 1. scale multiplies every
        // horizontal position, move distance and effect x offset below, so one layout serves both
        // sides: the fly-out position 220f * scale is 220 for one side and -220 for the other.
        // scaleR is used only when placing the defender.
        float scaleR = 1.0f;

        //reverse
        if (_attribute == BattleUnitObject.ATTRIBUTE_ALLY)
        {
        }
        else if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
        {
            scale = -1.0f;
            scaleR = -1.0f;
        }

        //攻撃側のユニットＩＤ
        int unitId = _attribute;

        //防衛側のユニットＩＤ
        int defenseId = 1 - _attribute;

        // unitId reuses _attribute as a unit index, and defenseId = 1 - _attribute picks the other
        // one, so _attribute is expected to be 0 or 1 (0 gives defender 1, 1 gives defender 0).
        // These copies are taken before the enemy swap below.
        float a_unit_x = attackUnitX;
        float a_unit_y = attackUnitY;
        float d_unit_x = defenseUnitX;
        float d_unit_y = defenseUnitY;
        //连携场景用数据
        float a_unit_x_2 = attackUnitX_2;
        float a_unit_y_2 = attackUnitY_2;
        float d_unit_x_2 = defenseUnitX_2;
        float d_unit_y_2 = defenseUnitY_2;


        //ENEMY
        if (_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
        {
            // When the enemy side attacks, the attack and defense coordinates swap roles, so
            // a_unit_* hold the defense fields and d_unit_* hold the attack fields. Later code
            // reads a_unit_y for hit-effect height, and d_unit_x_2 and d_unit_y_2 for the
            // defender's placement and guard pushback, so those values follow the swap.
            a_unit_x = defenseUnitX;
            a_unit_y = defenseUnitY;
            d_unit_x = attackUnitX;
            d_unit_y = attackUnitY;
            //连携场景用数据
            a_unit_x_2 = defenseUnitX_2;
            a_unit_y_2 = defenseUnitY_2;
            d_unit_x_2 = attackUnitX_2;
            d_unit_y_2 = attackUnitY_2;
        }

        //interval
        battleToken.Add(BattleToken.backgroundSpeed(0.0f));

        // Entrance: background stopped, camera moved and attacker stepped forward. The 1.0f wait
        // that follows matches the 1.0f duration passed to unitMove_1.
        battleToken.Add(BattleToken.cameraMove(1f, 0, 0, 7));
        battleToken.Add(BattleToken.unitMove_1(unitId, 0.0f, 1.0f));     //前に出る

        battleToken.Add(BattleToken.waitTime(1.0f));

        //anime
        battleToken.Add(BattleToken.animePlay(3, unitId, true));

        // The shadow is hidden while animation 3 plays, and waitAnime holds the sequence until
        // that attacker animation ends. The shadow is shown again once the attacker has been
        // lifted.
        battleToken.Add(BattleToken.setActiveShadow(unitId, false));
        battleToken.Add(BattleToken.waitAnime(unitId));

        battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_FLY, scale, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));

        //advance a unit
        battleToken.Add(BattleToken.animePlay(13, unitId, true));   
        // Switch to animation 13 and lift the attacker to 220f * scale at height 140 before the
        // glide. The glide's x value (-2000f * scale) and the background speed (4.0f * scale) both
        // flip sign with the side.
        battleToken.Add(BattleToken.unitPositionX(unitId, 220f * scale));
        battleToken.Add(BattleToken.unitPositionH(unitId, 140f));
        battleToken.Add(BattleToken.setActiveShadow(unitId, true));

        battleToken.Add(BattleToken.unitGlide(unitId, 0.4f, (-2000f) * scale, -1400f, 9000f));

        battleToken.Add(BattleToken.backgroundSpeed(4.0f * scale));
        battleToken.Add(BattleToken.waitTime(0.5f));

        // waitEffect makes the outgoing scene change finish before changeBg. The background swap,
        // attacker parking and defender placement are therefore all queued between the outgoing
        // and incoming transitions.
        battleToken.Add(BattleToken.sceneChangeOut(unitId));
        battleToken.Add(BattleToken.waitEffect());

        battleToken.Add(BattleToken.changeBg());
        battleToken.Add(BattleToken.backgroundSpeed(0.0f));

        // The attacker is parked at 400f * scale with animation -1 while the new scene is set up.
        battleToken.Add(BattleToken.unitPositionX(unitId, 400.0f * scale));
        battleToken.Add(BattleToken.animePlay(-1, unitId, true));   //デフォルトアニメ

        // The defender is placed at (-d_unit_x_2 * scaleR, d_unit_y_2) and activated. For example,
        // d_unit_x_2 = 150 gives x = -150 for scale 1 and x = 150 for scale -1.
        battleToken.Add(BattleToken.unitPositionXY(defenseId, -d_unit_x_2 * scaleR, d_unit_y_2));
        battleToken.Add(BattleToken.animePlay(0, defenseId, true)); //デフォルトアニメ
        battleToken.Add(BattleToken.unitActive(defenseId, true));

        battleToken.Add(BattleToken.sceneChangeIn(unitId));
        battleToken.Add(BattleToken.waitEffect());

        //skill trigger
        battleToken.Add(BattleToken.drawSkillTriggerList(defenseId));

        // Short pause after the defender's skill trigger list before the attack begins.
        battleToken.Add(BattleToken.waitTime(0.5f));



        // The attacker is brought back to ground height at 20f * scale, the starting point shared
        // by all three outcome branches.
        battleToken.Add(BattleToken.unitPositionH(unitId, 0.0f));
        battleToken.Add(BattleToken.unitPositionX(unitId, 20f * scale));

        // posX is the x offset, multiplied by scale, where the attacker is placed for the exit
        // flight after the branch. It is 60 for a normal hit, 200 on a miss and 30 on a critical;
        // an enemy critical therefore gives 30 * -1 = -30.
        float posX = 60f;

        // _missFlag is tested first, so a miss ignores _criticalFlag, _guardFlag, _deadFlag and
        // _abnormalStateId. On a miss the attacker advances 40f * scale with animation 2. The
        // defender plays animation 24 three times, and each beat waits on the attacker's animation
        // and plays the miss SE.
        if (_missFlag == true)
        {
            posX = 200f;

            battleToken.Add(BattleToken.setActiveShadow(unitId, false));
            battleToken.Add(BattleToken.animePlay(2, unitId, true));
            battleToken.Add(BattleToken.unitMove_1(unitId, 40f * scale, 0.2f));
            battleToken.Add(BattleToken.animePlay(24, defenseId, true));
            battleToken.Add(BattleToken.waitAnime(unitId));

            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));

            battleToken.Add(BattleToken.waitTime(0.25f));
            // The defender returns to animation 0 between beats before animation 24 is played
            // again.
            battleToken.Add(BattleToken.animePlay(0, defenseId, true));
            battleToken.Add(BattleToken.waitTime(0.1f));

            battleToken.Add(BattleToken.animePlay(24, defenseId, true));
            battleToken.Add(BattleToken.waitAnime(unitId));

            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));

            battleToken.Add(BattleToken.waitTime(0.25f));
            battleToken.Add(BattleToken.animePlay(0, defenseId, true));
            battleToken.Add(BattleToken.waitTime(0.1f));

            battleToken.Add(BattleToken.animePlay(24, defenseId, true));
            battleToken.Add(BattleToken.waitAnime(unitId));

            battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));

            // drawMiss follows only the third dodge beat, so the miss label appears once.
            battleToken.Add(BattleToken.drawMiss(defenseId));

            battleToken.Add(BattleToken.waitTime(0.3f));
            battleToken.Add(BattleToken.animePlay(0, defenseId, true));

        }
        else if (_criticalFlag == false)
        {
            // Normal hit: animation 2 with no forward move (0f * scale) and a wait on it, followed
            // by either three guarded blocks or three kicks.
            battleToken.Add(BattleToken.setActiveShadow(unitId, false));
            battleToken.Add(BattleToken.animePlay(2, unitId, true));
            battleToken.Add(BattleToken.unitMove_1(unitId, 0f * scale, 0.2f));
            battleToken.Add(BattleToken.waitAnime(unitId));

            if (_guardFlag == true)
            {
                // Guarded normal hit: three blocks using effect ids 1000, 1001 and 1002. Each
                // block pushes the defender 20 further from its placement: (-d_unit_x_2 -
                // 20/40/60) * scale. For example, d_unit_x_2 = 150 with scale 1 gives -170, -190
                // and -210, and with scale -1 gives 170, 190 and 210. Only the first two blocks
                // wait on the attacker's animation.
                battleToken.Add(BattleToken.animePlay(24, defenseId, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1000, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 20f) * scale, 0.2f));
                battleToken.Add(BattleToken.waitAnime(unitId));


                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 40f) * scale, 0.2f));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1001, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.waitAnime(unitId));

                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 60f) * scale, 0.2f));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1002, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));

                // _deadFlag is not read on this guarded path. After drawGuard and a 0.4 s wait the
                // defender returns to animation 0, and only a status effect can follow, drawn at x
                // -60f * scale.
                battleToken.Add(BattleToken.drawGuard(defenseId));
                battleToken.Add(BattleToken.waitTime(0.4f));
                battleToken.Add(BattleToken.animePlay(0, defenseId, true));

                //状態異常
                if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
                {
                    //毒
                    drawPoison(battleToken, defenseId, 100, -60.0f * scale, -60.0f);
                }
                else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
                {
                    //スタン
                    drawStan(battleToken, defenseId, 100, -60.0f * scale, -60.0f);
                }
                else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
                {
                    //暗闇
                    drawDark(battleToken, defenseId, 100, -60.0f * scale, -60.0f);
                }
            }
            else
            {
                // Unguarded normal hit: three kicks. Each adds an SE, hit animation 8 on the
                // defender and harpyHitEffect with ids 30, 31 and 32 at x 0, -50 and -100 times
                // scale, at height a_unit_y + 50. Each also adds a blow, an HP gauge step and a
                // screen shake.
                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 30, _attackWeaponEffectId, 0.0f * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 30f, 0.25f, 1, 40f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.3f));
                battleToken.Add(BattleToken.screenShake(15.0f, 0.3f, 4));
                battleToken.Add(BattleToken.waitTime(0.1f));
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                battleToken.Add(BattleToken.waitTime(0.15f));

                // Between kicks the attacker steps back to -20f and then -40f times scale, and the
                // defender is reset to its default animation.
                battleToken.Add(BattleToken.unitMove_1(unitId, -20f * scale, 0.2f));
                battleToken.Add(BattleToken.animePlay(0, defenseId, true)); //デフォルトアニメ
                battleToken.Add(BattleToken.waitAnime(unitId));

                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 31, _attackWeaponEffectId, (-50.0f) * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 30f, 0.25f, 1, 40f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.3f));
                battleToken.Add(BattleToken.screenShake(15.0f, 0.3f, 4));
                battleToken.Add(BattleToken.waitTime(0.1f));
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
                battleToken.Add(BattleToken.waitTime(0.15f));

                battleToken.Add(BattleToken.unitMove_1(unitId, -40f * scale, 0.2f));
                battleToken.Add(BattleToken.animePlay(0, defenseId, true)); //デフォルトアニメ
                battleToken.Add(BattleToken.waitAnime(unitId));

                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 32, _attackWeaponEffectId, (-100.0f) * scale, a_unit_y + 50.0f, 2.0f, false);
                // The third kick is heavier than the first two: blow 80f/0.3f/50f instead of
                // 30f/0.25f/40f, HP gauge 0.4 instead of 0.3, and shake 20 instead of 15.
                battleToken.Add(BattleToken.unitBlow(defenseId, 80f, 0.3f, 1, 50f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.4f));
                battleToken.Add(BattleToken.screenShake(20.0f, 0.3f, 4));
                battleToken.Add(BattleToken.waitTime(0.1f));

                //金属系エフェクト
                effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

                // Death is decided only after the final kick. The defender's animation is paused
                // before unitDead, and the status-effect block is skipped, so a killed unit gets
                // no poison, stun or darkness token.
                if (_deadFlag == true)
                {
                    //死亡
                    battleToken.Add(BattleToken.animePause(defenseId));
                    battleToken.Add(BattleToken.unitDead(defenseId));
                    battleToken.Add(BattleToken.waitTime(0.2f));
                }
                else
                {
                    // A surviving defender returns to its default animation after 0.4 s. At most
                    // one status effect follows, at x -125f * scale (125 for the enemy side). An
                    // _abnormalStateId that matches none of the three constants draws nothing.
                    battleToken.Add(BattleToken.waitTime(0.4f));
                    battleToken.Add(BattleToken.animePlay(0, defenseId, true)); //デフォルトアニメ

                    //状態異常
                    if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
                    {
                        //毒
                        drawPoison(battleToken, defenseId, 100, -125.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
                    {
                        //スタン
                        drawStan(battleToken, defenseId, 100, -125.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
                    {
                        //暗闇
                        drawDark(battleToken, defenseId, 100, -125.0f * scale, -60.0f);
                    }
                }


            }
        }
        else
        {
            // Critical: the attacker uses animation 4 and posX becomes 30. Each of the three beats
            // chooses guard or hit on its own, and the shake, wait and effectSe after it run in
            // both cases.
            posX = 30f;

            battleToken.Add(BattleToken.setActiveShadow(unitId, false));
            battleToken.Add(BattleToken.animePlay(4, unitId, true));
            battleToken.Add(BattleToken.unitMove_1(unitId, 0f * scale, 0.2f));
            battleToken.Add(BattleToken.waitAnime(unitId));


            // A guarded beat pushes the defender to -d_unit_x_2 minus 20, then 40, then 60. An
            // unguarded beat uses hit ids 30, 31 and 32, with a lighter blow (20f/30f) and HP
            // gauge 0.2 than the normal hit.
            if (_guardFlag == true)
            {
                battleToken.Add(BattleToken.animePlay(24, defenseId, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1000, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 20f) * scale, 0.2f));
            }
            else
            {
                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 30, _attackWeaponEffectId, 0.0f * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 20f, 0.25f, 1, 30f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.2f));
            }

            battleToken.Add(BattleToken.screenShake(15.0f, 0.3f, 4));
            battleToken.Add(BattleToken.waitTime(0.1f));
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            battleToken.Add(BattleToken.waitTime(0.15f));

            battleToken.Add(BattleToken.unitMove_1(unitId, -20f * scale, 0.2f));
            // The defender is reset to animation 0 only when unguarded, so a guarding defender
            // keeps animation 24 between beats.
            if (_guardFlag == false)
            {
                battleToken.Add(BattleToken.animePlay(0, defenseId, true));
            }
                battleToken.Add(BattleToken.waitAnime(unitId));

            if (_guardFlag == true)
            {
                battleToken.Add(BattleToken.animePlay(24, defenseId, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1001, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 40f) * scale, 0.2f));
            }
            else
            {
                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 31, _attackWeaponEffectId, (-50.0f) * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 20f, 0.25f, 1, 30f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.2f));
            }

            battleToken.Add(BattleToken.screenShake(15.0f, 0.3f, 4));
            battleToken.Add(BattleToken.waitTime(0.1f));
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            battleToken.Add(BattleToken.waitTime(0.15f));

            battleToken.Add(BattleToken.unitMove_1(unitId, -40f * scale, 0.2f));
            if (_guardFlag == false)
            {
                battleToken.Add(BattleToken.animePlay(0, defenseId, true));
            }
            battleToken.Add(BattleToken.waitAnime(unitId));

            if (_guardFlag == true)
            {
                battleToken.Add(BattleToken.animePlay(24, defenseId, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1002, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 60f) * scale, 0.2f));
            }
            else
            {
                battleToken.Add(BattleToken.playSe(SoundManager.SE_HARPY_KICK_CRITICAL, -scale * 0.5f, -scale, 0.7f, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 32, _attackWeaponEffectId, (-100.0f) * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 20f, 0.25f, 1, 30f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.2f));
            }



            battleToken.Add(BattleToken.screenShake(15.0f, 0.3f, 4));
            battleToken.Add(BattleToken.waitTime(0.1f));
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);
            battleToken.Add(BattleToken.waitTime(0.15f));

            battleToken.Add(BattleToken.unitMove_1(unitId, -60f * scale, 0.2f));
            if (_guardFlag == false)
            {
                battleToken.Add(BattleToken.animePlay(0, defenseId, true));
            }
            battleToken.Add(BattleToken.waitAnime(unitId));

            // screenFadeOn(true, 0) is switched off near the end of the method under the same
            // condition that selects this branch: critical and not a miss. Changing one condition
            // without the other breaks the pairing.
            battleToken.Add(BattleToken.screenFadeOn(true, 0));
            // The attacker is paused while effect 50 and SE_PIKAN play, then resumed after 0.6 s
            // and awaited.
            battleToken.Add(BattleToken.animePause(unitId));

            battleToken.Add(BattleToken.effectCreate(unitId, 0, 50, -5.0f * scale, 100.0f, 0.8f, false, 1.0f, 2));
            battleToken.Add(BattleToken.playSe(SoundManager.SE_PIKAN, scale * 0.8f, scale * 0.8f, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));

            battleToken.Add(BattleToken.waitTime(0.6f));
            battleToken.Add(BattleToken.animeResume(unitId));
            battleToken.Add(BattleToken.waitAnime(unitId));

            battleToken.Add(BattleToken.playSe(SoundManager.SE_COMMANDER_CRITICAL, scale * 0.7f, -scale, 0.6f, 0, SoundManager.PAN_PLAYTYPE.ONCE));

            // zangeki adds its own tokens at x -15f * scale. The attacker is paused again until
            // waitEffect and a 0.05 s wait pass, then the slash effect fades and the attacker
            // resumes.
            zangeki(battleToken, -15.0f * scale, _attackWeaponEffectId);

            battleToken.Add(BattleToken.vibrationStart(0.5f));

            battleToken.Add(BattleToken.animePause(unitId));
            battleToken.Add(BattleToken.waitEffect());
            battleToken.Add(BattleToken.waitTime(0.05f));
            battleToken.Add(BattleToken.effectZangekiFadeOut());
            battleToken.Add(BattleToken.animeResume(unitId));

            // Final critical blow. Guarded, it adds effect 1003, a fourth pushback to -d_unit_x_2
            // - 80, and drawGuard. Unguarded, it adds hit id 35 at x -180f * scale, the strongest
            // blow (100f, 0.33f, 70f), HP gauge 0.4 and drawCritical.
            if (_guardFlag == true)
            {
                battleToken.Add(BattleToken.animePlay(24, defenseId, true));
                battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD, -scale, -scale, 0, 0, SoundManager.PAN_PLAYTYPE.ONCE));
                battleToken.Add(BattleToken.effectCreate(defenseId, 12, 1003, 0.0f * scale, -50.0f, 1.0f, false, 1.0f, 2));
                battleToken.Add(BattleToken.unitMove_1(defenseId, (-d_unit_x_2 - 80f) * scale, 0.2f));
                battleToken.Add(BattleToken.drawGuard(defenseId));
            }
            else
            {
                battleToken.Add(BattleToken.animePlay(8, defenseId, true));
                harpyHitEffect(battleToken, unitId, 35, _attackWeaponEffectId, (-180.0f) * scale, a_unit_y + 50.0f, 2.0f, false);
                battleToken.Add(BattleToken.unitBlow(defenseId, 100f, 0.33f, 1, 70f, false));
                battleToken.Add(BattleToken.hpGauge(defenseId, 0.4f));
                battleToken.Add(BattleToken.drawCritical(defenseId));
            }

            // The shake, vibration and effectSe run for both guarded and unguarded finishers.
            battleToken.Add(BattleToken.screenShake(30.0f, 0.3f, 4));
            battleToken.Add(BattleToken.vibrationStart(0.5f));
            battleToken.Add(BattleToken.waitTime(0.1f));
            effectSe(battleToken, _attackWeaponEffectId, _guardFlag);

            // Here _deadFlag is checked whether or not the defender guarded.
            if (_deadFlag == true)
            {
                //死亡
                battleToken.Add(BattleToken.animePause(defenseId));
                battleToken.Add(BattleToken.unitDead(defenseId));
                battleToken.Add(BattleToken.waitTime(0.2f));
            }
            else
            {
                // Status offsets for a surviving defender depend on the guard: -90f * scale after
                // a guarded finisher and -160f * scale after an unguarded one.
                battleToken.Add(BattleToken.waitTime(0.35f));
                battleToken.Add(BattleToken.animePlay(0, defenseId, true)); //デフォルトアニメ

                //状態異常
                if (_guardFlag == true)
                {
                    //攻撃方を防がれた場合
                    if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
                    {
                        //毒
                        drawPoison(battleToken, defenseId, 100, -90.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
                    {
                        //スタン
                        drawStan(battleToken, defenseId, 100, -90.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
                    {
                        //暗闇
                        drawDark(battleToken, defenseId, 100, -90.0f * scale, -60.0f);
                    }
                }
                else
                {
                    //攻撃方を防がれなかった場合
                    if (_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
                    {
                        //毒
                        drawPoison(battleToken, defenseId, 100, -160.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
                    {
                        //スタン
                        drawStan(battleToken, defenseId, 100, -160.0f * scale, -60.0f);
                    }
                    else if (_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
                    {
                        //暗闇
                        drawDark(battleToken, defenseId, 100, -160.0f * scale, -60.0f);
                    }
                }
            }
        }

        // Exit flight, shared by all branches. This unitScaleReverse pairs with the second call at
        // the end of the method, which is queued after the attacker is lowered.
        battleToken.Add(BattleToken.unitScaleReverse(unitId));
        battleToken.Add(BattleToken.animePlay(13, unitId, true));
        // The attacker is placed at posX * scale and height 140, then glides with 1000f * scale,
        // -400f and 5000f.
        battleToken.Add(BattleToken.unitPositionX(unitId, posX * scale));
        battleToken.Add(BattleToken.unitPositionH(unitId, 140f));
        battleToken.Add(BattleToken.setActiveShadow(unitId, true));
        battleToken.Add(BattleToken.unitGlide(unitId, 0.6f, (1000f) * scale, -400f, 5000f));
        // unitMove_2 targets 400f * scale, and after 0.8 s it targets 0.
        battleToken.Add(BattleToken.unitMove_2(unitId, 400.0f * scale));
        
        battleToken.Add(BattleToken.waitTime(0.8f));
        battleToken.Add(BattleToken.unitMove_2(unitId, 0.0f * scale));

        //screenFadeOutの解除
        if (_criticalFlag == true && _missFlag == false)
        {
            // This matches the screenFadeOn(true, 0) queued only in the critical branch.
            battleToken.Add(BattleToken.screenFadeOn(false, 0));
        }

        battleToken.Add(BattleToken.waitTime(0.4f));
        battleToken.Add(BattleToken.setActiveShadow(unitId, true));

        // The attacker is grounded and the second scale reversal is queued. All effects are then
        // destroyed, after every effect-producing token from the branches.
        battleToken.Add(BattleToken.unitPositionH(unitId, 0f));
        battleToken.Add(BattleToken.unitScaleReverse(unitId));
        battleToken.Add(BattleToken.effectDestroyAll());
    }
}

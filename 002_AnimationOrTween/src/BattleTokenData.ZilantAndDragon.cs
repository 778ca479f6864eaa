/*
 * Builds scripted battle attacks by adding BattleToken commands to the caller's list: one for the
 * zilant type, one for the dragon's close attack and one for the dragon's long-range attack. Each
 * method only appends to the list and runs nothing itself, so the order of the Add calls is the
 * order of the script, and wait tokens separate its stages. All three follow the same shape. They
 * mirror signs and swap attacker and defender coordinates by side, play the attacker's move,
 * change scene and place the defender. They then resolve a miss, guard or hit, add a second hit on
 * critical, show death or a status effect, and destroy all effects. Positions come from the
 * class's static attack and defense unit fields.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class BattleTokenData
{
	// ジランタイプの攻撃判定
	public static void attackZilant(List<BattleToken> battleToken,int _attribute,bool _deadFlag,bool _missFlag,bool _criticalFlag,bool _guardFlag,int _abnormalStateId,int _attackWeaponEffectId)
	{
		// These are sign multipliers for every X offset, sound pan and scroll speed. They are 1
		// when the ally attacks and -1 when the enemy attacks, so one script serves both
		// directions. For any other attribute value both stay 1.
		float scaleX = 1;
		float scaleY = 1;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY)
		{
		}
		else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			scaleX = -1;
			scaleY = -1;
		}
		
		// The attacking side is _attribute and the defending side is 1 minus it. This names the
		// other side only when the two attribute values are 0 and 1.
		int _ally = _attribute;
		int _enemy = 1-_attribute;
		
		float _att_x = attackUnitX;
		float _att_y = attackUnitY;
		float _def_x = defenseUnitX;
		float _def_y = defenseUnitY;
		
		float _att_x_2 = attackUnitX_2;
		float _att_y_2 = attackUnitY_2;
		float _def_x_2 = defenseUnitX_2;
		float _def_y_2 = defenseUnitY_2;
		
		// When the enemy attacks, the stored attack and defense positions are swapped. After that,
		// _att_* always describes the unit doing the attack and _def_* the unit being hit. The _2
		// values are the ones used to place the defender after the scene change.
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			_att_x = defenseUnitX;
			_att_y = defenseUnitY;
			_def_x = attackUnitX;
			_def_y = attackUnitY;
			
			_att_x_2 = defenseUnitX_2;
			_att_y_2 = defenseUnitY_2;
			_def_x_2 = attackUnitX_2;
			_def_y_2 = attackUnitY_2;
		}	//if文終了

		// Background scrolling is stopped for the run-up. It is set to 4*scaleX while the zilant
		// glides off, and reset to 0 once the background has been swapped.
		battleToken.Add(BattleToken.backgroundSpeed(0));
		//カメラ補正,x,y,速度
		battleToken.Add(BattleToken.cameraMove(1f,0,0,7));
		// 移動,attribute,x,速度
		battleToken.Add(BattleToken.unitMove_1(_ally,0,1));
		//弾丸詠唱
		
		battleToken.Add(BattleToken.waitTime(1.8f));
		
		//影を消す
		battleToken.Add(BattleToken.setActiveShadow(_ally,false));
		
		// The charge-up animation is 14 normally and 15 on critical. Only the critical branch
		// waits for 15 to finish and turns the screen fade on. That fade is turned off again near
		// the end, also only on critical.
		if(!_criticalFlag)
		{
			// アニメーション再生,アニメID,attribute,ループ
			battleToken.Add(BattleToken.animePlay(14,_ally,true));
		}
		else
		{
			battleToken.Add(BattleToken.animePlay(15,_ally,true));
			
			battleToken.Add(BattleToken.waitAnime(_ally));
			battleToken.Add(BattleToken.screenFadeOn(true,0));
			
			
		}
		
		battleToken.Add(BattleToken.waitAnime(_ally));
		
		// 音再生 左は−1右は１							　　　　　　音量,ループ,遅延(ループは術終わり次第ループOFFも)
		battleToken.Add(BattleToken.playSe(SoundManager.SE_ZILANT_FLY,scaleX,-scaleX,0.7f,0,SoundManager.PAN_PLAYTYPE.ONCE));
		
		// The flight animation is 13 normally and 16 on critical. The unit is lifted to height 140
		// at X 220*scaleX, and its shadow is shown again for the glide.
		if(!_criticalFlag)
		{
			battleToken.Add(BattleToken.animePlay(13,_ally,true));
		}
		else
		{
			battleToken.Add(BattleToken.animePlay(16,_ally,true));
		}
		
		//ポジションを飛んでいるように
		battleToken.Add(BattleToken.unitPositionX(_ally,220*scaleX));
		battleToken.Add(BattleToken.unitPositionH(_ally,140));
		
		//影を出す
		battleToken.Add(BattleToken.setActiveShadow(_ally,true));
		
		battleToken.Add(BattleToken.unitGlide(_ally,0.8f,-1400*scaleX,-800,2200));
		// The background scrolls while the unit glides away. The waitEffect after sceneChangeOut
		// lets the transition finish before changeBg swaps the background.
		battleToken.Add(BattleToken.backgroundSpeed(4*scaleX));
		// シーン遷移
		battleToken.Add(BattleToken.waitTime(0.8f));
		battleToken.Add(BattleToken.sceneChangeOut(_ally));
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.changeBg());

		battleToken.Add(BattleToken.backgroundSpeed(0));
		
		// デフォルトの高さに
		battleToken.Add(BattleToken.unitPositionH(_ally,0));
		// Height goes back to 0 and the attacker moves back to X 0 before the new scene is shown.
		battleToken.Add(BattleToken.unitMove_2(_ally,0*scaleX));
		// 位置変更
		battleToken.Add(BattleToken.unitPositionXY(_enemy,-_def_x_2*scaleY,_def_y_2));
		// idelアニメーション
		battleToken.Add(BattleToken.animePlay(0,_enemy,true));
		// The defender sits at X -_def_x_2*scaleY; for _def_x_2 = 200 that is -200 when the ally
		// attacks and 200 when the enemy attacks. It is activated in idle animation 0 before
		// sceneChangeIn, so it is present when the new scene appears.
		battleToken.Add(BattleToken.unitActive(_enemy,true));

		battleToken.Add(BattleToken.sceneChangeIn(_ally));

		battleToken.Add(BattleToken.waitEffect());
	
		//--------------------
		// スキルトリガー
		//--------------------
		battleToken.Add(BattleToken.drawSkillTriggerList(_enemy));
		// For the first strike the shadow is hidden and the attacker is placed at X 20*scaleX,
		// height 0. The strike animation is 4 on critical and 2 otherwise.
		battleToken.Add(BattleToken.setActiveShadow(_ally,false));
		//ポジションを戻す
		battleToken.Add(BattleToken.unitPositionX(_ally,20*scaleX));
		battleToken.Add(BattleToken.unitPositionH(_ally,0));
		if(_criticalFlag)
		{
			battleToken.Add(BattleToken.animePlay(4,_ally,true));
		}
		else
		{
			battleToken.Add(BattleToken.animePlay(2,_ally,true));
		}
		battleToken.Add(BattleToken.waitAnime(_ally));
		// Miss is checked first. A miss therefore skips guard and hit handling entirely, including
		// every hpGauge token and the critical second strike.
		if(_missFlag == true)
		{
			battleToken.Add(BattleToken.animePlay(24,_enemy,true));
			battleToken.Add(BattleToken.drawMiss(_enemy));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS,-scaleX,-scaleX,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			
			battleToken.Add(BattleToken.waitTime(0.3f));
			battleToken.Add(BattleToken.animePlay(0,_enemy,true));	// こっちの方がかっこいい
		}
		else
		{
			// On guard the zilant attack sound is not added; effectSe below receives _guardFlag
			// instead.
			if(!_guardFlag)
			{
				battleToken.Add(BattleToken.playSe(SoundManager.SE_ZILANT_ATK,scaleX*(0.9f),-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
			}
			
			// zangeki gets the first strike's X offset of -80*scaleX. Its slash is waited on and
			// faded out before zangekiEffect_1 is called with 30 at X 0 and the attacker's height
			// plus 30.
			zangeki(battleToken,-80*scaleX,_attackWeaponEffectId);
			
			//				　個数,id,音,x,y,スピード,ループ,scale
			battleToken.Add(BattleToken.waitEffect());
			battleToken.Add(BattleToken.effectZangekiFadeOut());			
			zangekiEffect_1(battleToken,_ally,30,_attackWeaponEffectId,0*scaleY,_att_y+30,2,false);
			
			battleToken.Add(BattleToken.waitTime(0.05f));
			effectSe(battleToken,_attackWeaponEffectId,_guardFlag);
			// On guard the defender plays animation 24 and a guard effect. It is pushed back to
			// (-_def_x_2-40)*scaleX, which is -240 for _def_x_2 = 200 when the ally attacks. The
			// guard label is drawn here only when not critical, because the critical second strike
			// draws it.
			if(_guardFlag)
			{
				battleToken.Add(BattleToken.animePlay(24,_enemy,true));

				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-scaleX,-scaleX,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
				if(!_criticalFlag)
				{
					battleToken.Add(BattleToken.drawGuard(_enemy));
				}
				// エフェクト個数定義,attribute,HitBackAnimationId,id,ｘ,ｙ,scale,loopF,speed,sortprio
				battleToken.Add(BattleToken.effectCreate(_enemy,12,1000,0*scaleX,-50,1,false,1,2));
				battleToken.Add(BattleToken.unitMove_1(_enemy,(-_def_x_2-40)*scaleX,0.2f));
				battleToken.Add(BattleToken.waitTime(0.3f));
				battleToken.Add(BattleToken.animePlay(0,_enemy,true));	// こっちの方がかっこいい
			}
			else
			{
				// The death flag given to unitBlow is _deadFlag && !_criticalFlag. On critical the
				// lethal knockback is therefore held back for the second strike, which passes
				// _deadFlag unchanged.
				battleToken.Add(BattleToken.animePlay(8,_enemy,true));
				// のけぞり,power,時間,方向
				battleToken.Add(BattleToken.unitBlow(_enemy,50,0.28f,1,50,_deadFlag&&!_criticalFlag));
				// The gauge step is split on critical: 0.5 here plus 0.5 on the second strike, 1
				// in all. A normal hit shows 1 at once. Under guard neither strike adds an hpGauge
				// token.
				if(_criticalFlag == false)
				{
					battleToken.Add(BattleToken.hpGauge(_enemy,1));
				}
				else
				{
					battleToken.Add(BattleToken.hpGauge(_enemy,0.5f));
				}
				// shake,power,時間,方向
				battleToken.Add(BattleToken.screenShake(15,0.3f,4));
				
				battleToken.Add(BattleToken.waitTime(0.3f));
			}//if false文終了
			// Critical adds a second strike from X -20*scaleX with animation 3, following the
			// first one's steps. The slash offset is 85*scaleX, zangekiEffect_1 is called with 31
			// at X -60*scaleY, and a vibration token is added.
			if(_criticalFlag)
			{
				//一回めとはちょっとちがう
				battleToken.Add(BattleToken.waitTime(0.4f));
				battleToken.Add(BattleToken.unitPositionX(_ally,-20*scaleX));
				battleToken.Add(BattleToken.animePlay(3,_ally,true));
				battleToken.Add(BattleToken.waitAnime(_ally));

				// 2回目攻撃
				if(!_guardFlag)
				{
					battleToken.Add(BattleToken.playSe(SoundManager.SE_ZILANT_ATK,-scaleX,scaleX*(0.9f),0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
				}
				
				// 弾丸補正
				zangeki(battleToken,85*scaleX,_attackWeaponEffectId);
				battleToken.Add(BattleToken.vibrationStart(0.5f));				// バイブレーション

				battleToken.Add(BattleToken.waitEffect());
				battleToken.Add(BattleToken.effectZangekiFadeOut());
				zangekiEffect_1(battleToken,_ally,31,_attackWeaponEffectId,-60*scaleY,_att_y+30,2,false);
				
				battleToken.Add(BattleToken.waitTime(0.05f));
				effectSe(battleToken,_attackWeaponEffectId,_guardFlag);
				// On guard the defender's scale is reversed before the guard animation and
				// reversed again at the end, so the two calls cancel out. It is pushed further
				// back this time, to (-_def_x_2-80)*scaleX.
				if(_guardFlag)
				{
					battleToken.Add(BattleToken.unitScaleReverse(_enemy));
					battleToken.Add(BattleToken.animePlay(24,_enemy,true));

					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-scaleX,-scaleX,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.drawGuard(_enemy));

					battleToken.Add(BattleToken.effectCreate(_enemy,12,1001,-40*scaleX,-50,1,false,1,2));
					battleToken.Add(BattleToken.unitMove_1(_enemy,(-_def_x_2-80)*scaleX,0.2f));
					battleToken.Add(BattleToken.waitTime(0.3f));
					battleToken.Add(BattleToken.animePlay(0,_enemy,true));	// こっちの方がかっこいい
					battleToken.Add(BattleToken.unitScaleReverse(_enemy));
				}
				else
				{
					// power,時間,回数,方向
					battleToken.Add(BattleToken.animePlay(8,_enemy,true));

					// The second knockback is stronger than the first (power 80 against 50) and
					// carries the real death flag. drawCritical then labels the hit.
					battleToken.Add(BattleToken.unitBlow(_enemy,80,0.3f,1,50,_deadFlag));
					battleToken.Add(BattleToken.hpGauge(_enemy,0.5f));
					
					// shake,power,時間,方向
					battleToken.Add(BattleToken.screenShake(15,0.3f,4));
					battleToken.Add(BattleToken.drawCritical(_enemy));
					
					battleToken.Add(BattleToken.waitTime(0.4f));
				}
			}   //if文おわり
			
		}

		
		// On a normal exit the zilant plays animation 13 and its scale is reversed. It is raised
		// to _att_y+300, set at X -500*scaleX and moved to 1000*scaleX, crossing the screen. The
		// final unitScaleReverse, also added only when not critical, undoes this reversal.
		if(!_criticalFlag)
		{
			// アニメーション遅延
			battleToken.Add(BattleToken.waitTime(0.3f));
			battleToken.Add(BattleToken.animePlay(13,_ally,true));
			// 影を戻す
			battleToken.Add(BattleToken.setActiveShadow(_ally,true));
			battleToken.Add(BattleToken.unitScaleReverse(_ally));
			
			
			battleToken.Add(BattleToken.unitPositionH(_ally,_att_y+300));
			// 、移動位置を画面の向こう側に
			battleToken.Add(BattleToken.unitPositionX(_ally,-500*scaleX));
			// 移動,attribute,x,速度
			battleToken.Add(BattleToken.unitMove_2(_ally,1000*scaleX));
		}
		// Death comes before status effects. Otherwise the first matching abnormal state is drawn
		// at X -40*scaleX, or at -100*scaleX on critical.
		if(_deadFlag)
		{
			
			drawDead(battleToken,_enemy,0.6f);
			battleToken.Add(BattleToken.waitTime(0.6f));
		}
		else if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
		{
			if(!_criticalFlag)
			{
				drawPoison(battleToken,_enemy,100,-40*scaleX,-60);
			}
			else
			{
				drawPoison(battleToken,_enemy,100,-100*scaleX,-60);
			}
		}
		else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
		{
			if(!_criticalFlag)
			{
				drawStan(battleToken,_enemy,100,-40*scaleX,-60);
			}
			else
			{
				drawStan(battleToken,_enemy,100,-100*scaleX,-60);
			}
		}
		else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
		{
			if(!_criticalFlag)
			{
				drawDark(battleToken,_enemy,100,-40*scaleX,-60);
			}
			else
			{
				drawDark(battleToken,_enemy,100,-100*scaleX,-60);
			}
		}
		
		// After a guard or miss the defender is set to idle animation 0 once more, on top of the
		// idle already set inside those branches.
		if(_guardFlag == true || _missFlag == true)
		{
			battleToken.Add(BattleToken.animePlay(0,_enemy,true));
		}
		
		battleToken.Add(BattleToken.waitTime(1));
		
		// The critical path clears the fade turned on during the charge-up, shows the shadow and
		// places the attacker at X 600*scaleX before it returns.
		if(_criticalFlag)
		{
			battleToken.Add(BattleToken.screenFadeOn(false,0));

			battleToken.Add(BattleToken.setActiveShadow(_ally,true));
			battleToken.Add(BattleToken.unitPositionX(_ally,600*scaleX));
		}
		
		// 待機
		battleToken.Add(BattleToken.waitTime(1));
		// Both paths end at height 0 with a move back to X 0. The scale reverse that follows pairs
		// with the one added on the non-critical exit flight, leaving the scale as it started.
		battleToken.Add(BattleToken.unitPositionH(_ally,0));
		battleToken.Add(BattleToken.unitMove_2(_ally,0*scaleX));		// 移動,attribute,x,速度
		if(!_criticalFlag)
		{
			battleToken.Add(BattleToken.unitScaleReverse(_ally));
		}
		//全部のエフェクトを消す
		battleToken.Add(BattleToken.effectDestroyAll());
	}




	
	
	/**ドラゴンタイプの攻撃判定*/
	public static void attackDoragon(List<BattleToken> battleToken,int _attribute,bool _deadFlag,bool _missFlag,bool _criticalFlag,bool _guardFlag,int _abnormalStateId,int _attackWeaponEffectId)
	{
		// The setup is the same as in the zilant sequence: signs flip and attacker and defender
		// positions swap when the enemy attacks.
		float scaleX = 1;
		float scaleY = 1;

		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY)
		{
		}
		else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			scaleX = -1;
			scaleY = -1;
		}

		int _ally = _attribute;
		int _enemy = 1-_attribute;
		
		float _att_x = attackUnitX;
		float _att_y = attackUnitY;
		float _def_x = defenseUnitX;
		float _def_y = defenseUnitY;
		
		float _att_x_2 = attackUnitX_2;
		float _att_y_2 = attackUnitY_2;
		float _def_x_2 = defenseUnitX_2;
		float _def_y_2 = defenseUnitY_2;
		
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			_att_x = defenseUnitX;
			_att_y = defenseUnitY;
			_def_x = attackUnitX;
			_def_y = attackUnitY;
			
			_att_x_2 = defenseUnitX_2;
			_att_y_2 = defenseUnitY_2;
			_def_x_2 = attackUnitX_2;
			_def_y_2 = attackUnitY_2;
		}	//if文終了

		// 移動,attribute,x,速度
		battleToken.Add(BattleToken.unitMove_1(_ally,_att_x*scaleX,1));
		// The attacker moves to its own _att_x and pauses for one second before the fade. The
		// fade's second argument depends on the weapon effect: 5 for fire and for any effect not
		// listed, 6 for ice, and 0 for poison, thunder, light and dark.
		battleToken.Add(BattleToken.waitTime(1));
		
		// フェードアウト,維持,色
		if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_POISON)  {
			battleToken.Add(BattleToken.screenFadeOn(true,0));
		}else if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_THUNDER)  {
			battleToken.Add(BattleToken.screenFadeOn(true,0));
		}else if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_FIRE)  {
			battleToken.Add(BattleToken.screenFadeOn(true,5));
		}else if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_ICE)  {
			battleToken.Add(BattleToken.screenFadeOn(true,6));
		}else if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_LIGHT)  {
			battleToken.Add(BattleToken.screenFadeOn(true,0));
		}else if(_attackWeaponEffectId==DefineData.WEAPON_EFFECT_TYPE_DARK)  {
			battleToken.Add(BattleToken.screenFadeOn(true,0));
		}else{
			battleToken.Add(BattleToken.screenFadeOn(true,5));
		}
		
		//彼女処理
		if(!_criticalFlag)
		{
			// アニメーション再生,アニメID,attribute,ループ
			battleToken.Add(BattleToken.animePlay(1,_ally,true));
			// The camera zooms to 1.25, then returns to zoom 1 further along, with waits on the
			// animation between steps. dragonBreath is then given 20, the same number later used
			// by effectMove_2, effectPositionX and effectDestroy for the breath.
			battleToken.Add(BattleToken.cameraMove(1.25f,-90*scaleX,220,5));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_VOICE,scaleX*(0.9f),scaleX*(0.9f),0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitAnime(_ally));
			battleToken.Add(BattleToken.cameraMove(1,-170*scaleX,0,8.5f));
			battleToken.Add(BattleToken.waitAnime(_ally));
			
			dragonBreath(battleToken,_ally,20,_attackWeaponEffectId,-285*scaleX,-40,10,true);
			//player移動提供者
			battleToken.Add(BattleToken.unitMove_1(_ally,(_att_x+120)*scaleX,2));
			// The attacker steps to _att_x+120 while breath 20 is sent to -1000*scaleX under a
			// long, light screen shake.
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGONFIRE,scaleX*(0.9f),-scaleX*(0.6f),0.5f,0.2f,SoundManager.PAN_PLAYTYPE.ONCE));			
			battleToken.Add(BattleToken.screenShake(4,1.6f,75));	

			// id Create,ｘ,ｙ,速さ
			battleToken.Add(BattleToken.effectMove_2(20,-1000*scaleX));
			
		}
		else
		{
			// アニメーション再生,アニメID,attribute,ループ
			battleToken.Add(BattleToken.animePlay(3,_ally,true));
			battleToken.Add(BattleToken.cameraMove(1.25f,-90*scaleX,220,5));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_VOICE,scaleX*(0.9f),scaleX*(0.9f),0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitTime(0.3f));
			battleToken.Add(BattleToken.waitAnime(_ally));
			battleToken.Add(BattleToken.cameraMove(1,-210*scaleX,0,8.5f));
			battleToken.Add(BattleToken.waitAnime(_ally));
			
			// On critical the animation is paused while a charge effect and the rifle charge sound
			// play for 0.7 s, then resumed. Two breaths follow: 20 from -350*scaleX and 21 from
			// -280*scaleX, each sent to -1000*scaleX. Between them the attacker moves to _att_x+40
			// and then to _att_x+120.
			battleToken.Add(BattleToken.animePause(_ally));
			battleToken.Add(BattleToken.effectCreate(_ally,21,50,-265*scaleX,-50,0.8f,false,1,2));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_ATTACK_RIFLE_CHARGE,0,0,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.waitTime(0.7f));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_SWING_CONNECT,scaleX*(0.9f),scaleX*(0.9f),0,0,SoundManager.PAN_PLAYTYPE.ONCE));
			battleToken.Add(BattleToken.animeResume(_ally));
			battleToken.Add(BattleToken.waitAnime(_ally));
			dragonBreath(battleToken,_ally,20,_attackWeaponEffectId,-350*scaleX,-15,10,true);
			
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGONFIRE,scaleX*(0.9f),-scaleX*(0.6f),0.5f,0.2f,SoundManager.PAN_PLAYTYPE.ONCE));			
			battleToken.Add(BattleToken.effectMove_2(20,-1000*scaleX));
			// id Create,ｘ,ｙ,速さ
			battleToken.Add(BattleToken.unitMove_1(_ally,(_att_x+40)*scaleX,2));
			battleToken.Add(BattleToken.screenShake(4,1.6f,75));	
			battleToken.Add(BattleToken.waitAnime(_ally));
			//player移動提供者
			dragonBreath(battleToken,_ally,21,_attackWeaponEffectId,-280*scaleX,-15,10,true);
			battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGONFIRE,scaleX*(0.9f),-scaleX*(0.6f),0.5f,0.2f,SoundManager.PAN_PLAYTYPE.ONCE));			
			battleToken.Add(BattleToken.effectMove_2(21,-1000*scaleX));
			// id Create,ｘ,ｙ,速さ
			battleToken.Add(BattleToken.unitMove_1(_ally,(_att_x+120)*scaleX,2));
			battleToken.Add(BattleToken.screenShake(4,1.6f,75));	
		}
		
		// 背景
		battleToken.Add(BattleToken.backgroundSpeed(2*scaleX));
		
		// 移動,attribute,x,速度
		battleToken.Add(BattleToken.unitMove_1(_ally,(_att_x+667)*scaleX,2));
		
		// シーンOUT
		battleToken.Add(BattleToken.waitTime(1));
		// The background scrolls and the attacker moves to _att_x+667 before the scene changes
		// out. The camera is then reset to zoom 1 at 0,0 and the background swapped before the
		// defending side is set up.
		battleToken.Add(BattleToken.sceneChangeOut(_ally));
		battleToken.Add(BattleToken.waitEffect());
		
		battleToken.Add(BattleToken.cameraPosition(1,0,0));
		// 背景
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0));
		
		// 非アクティブ
		battleToken.Add(BattleToken.unitActive(_ally,false));
		

		
		// 非アクティブ
		battleToken.Add(BattleToken.unitActive(_enemy,true));

		// The attacker is deactivated and stays inactive for the rest of this method. The defender
		// is activated and placed at -_def_x_2*scaleY, _def_y_2.
		battleToken.Add(BattleToken.unitPositionXY(_enemy,-_def_x_2*scaleY,_def_y_2));

		// idelアニメーション
		battleToken.Add(BattleToken.animePlay(0,_enemy,true));

		// The breaths carry over into the new scene. Breath 20, plus breath 21 on critical, is set
		// to (480-20)*scaleX, which is 460*scaleX, and then moved to X 0.
		battleToken.Add(BattleToken.effectPositionX(20,(480-20)*scaleX));
		battleToken.Add(BattleToken.effectMove_2(20,0));		// 弾移動
		if(_criticalFlag)
		{
			battleToken.Add(BattleToken.effectPositionX(21,(480-20)*scaleX));
			battleToken.Add(BattleToken.effectMove_2(21,0));		// 弾移動
		}
		battleToken.Add(BattleToken.sceneChangeIn(_ally));
		
		battleToken.Add(BattleToken.waitEffect());

		//--------------------
		// スキルトリガー
		//--------------------
		battleToken.Add(BattleToken.drawSkillTriggerList(_enemy));

		// After the skill trigger and a short wait, breath 20 is sent on to -2500*scaleX, and the
		// hit is resolved 0.15 s later.
		battleToken.Add(BattleToken.waitTime(0.5f));
		
		battleToken.Add(BattleToken.effectMove_2(20,-2500*scaleX));
		battleToken.Add(BattleToken.waitTime(0.15f));
		
		// A miss skips the hit effect, the gauge and both critical hits. The breath effects remain
		// until effectDestroyAll at the end.
		if(_missFlag == true)
		{
			battleToken.Add(BattleToken.drawMiss(_enemy));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS));
			battleToken.Add(BattleToken.animePlay(24,_enemy,true));
		}
		else
		{
			//				　個数,id,音,x,y,スピード,ループ,scale
			dragonBreathHitEffect(battleToken,_ally,50,_attackWeaponEffectId,0*scaleX,-50,1,false);
			
			// The hit effect (50, at X 0) comes before breath 20 is destroyed. The gauge then
			// drops by 0.5 on critical, with the other half coming with breath 21, or by 1
			// otherwise. Unlike the zilant sequence, the gauge is also updated under guard.
			battleToken.Add(BattleToken.waitTime(0.05f));
			
			// id削除
			battleToken.Add(BattleToken.effectDestroy(20));
			
			if(_criticalFlag)
			{
				battleToken.Add(BattleToken.hpGauge(_enemy,0.5f));
			}
			else
			{
				battleToken.Add(BattleToken.hpGauge(_enemy,1));
			}
			

			// On guard the defender plays animation 24 with the guard sound and a guard effect,
			// and is pushed back to (-_def_x_2-40)*scaleX. The guard label is drawn only when not
			// critical.
			if(_guardFlag)
			{
				battleToken.Add(BattleToken.animePlay(24,_enemy,true));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-scaleX,-scaleX,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
				if(!_criticalFlag)
				{
					battleToken.Add(BattleToken.drawGuard(_enemy));
				}
				//attribute,HitBackAnimationId,id,ｘ,ｙ,scale,loopF,speed,sortprio
				battleToken.Add(BattleToken.effectCreate(_enemy,12,1000,0*scaleX,-50,1,false,1,2));
				battleToken.Add(BattleToken.unitMove_1(_enemy,(-_def_x_2-40)*scaleX,0.2f));
			}
			else
			{
				// On a hit the defender gets a knockback of power 90 for 0.4 s, a screen shake and
				// the weapon effect sound. _deadFlag is passed to this first knockback even on
				// critical, and again to the second.
				battleToken.Add(BattleToken.animePlay(8,_enemy,true));
				battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_ATTACK,-scaleX*0.4f,-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
				//powerf,koutai合,回数,のけぞり方向0:ly,1ｙ２水
				
				battleToken.Add(BattleToken.unitBlow(_enemy,90,0.4f,1,50,_deadFlag));

				// shake,power,時間,方向
				battleToken.Add(BattleToken.screenShake(13,1,20));
				effectSe(battleToken,_attackWeaponEffectId,_guardFlag);	//1つ目のエフェクトのSE
			}//else
			
			// On critical, breath 21 follows the same path 0.15 s later, with hit effect 51 at
			// 50*scaleX and its own 0.5 gauge step. It ends either in a guard with pushback to
			// (-_def_x_2-80)*scaleX, or in drawCritical and a stronger knockback of 120 with two
			// as its third argument.
			if(_criticalFlag)
			{
				battleToken.Add(BattleToken.waitTime(0.15f));		
				battleToken.Add(BattleToken.effectMove_2(21,-2500*scaleX));
				battleToken.Add(BattleToken.waitTime(0.15f));
				
				dragonBreathHitEffect(battleToken,_ally,51,_attackWeaponEffectId,50*scaleX,-50,1,false);
				
				battleToken.Add(BattleToken.waitTime(0.05f));
				
				// id削除
				battleToken.Add(BattleToken.effectDestroy(21));
				battleToken.Add(BattleToken.hpGauge(_enemy,0.5f));

				
				if(_guardFlag)
				{
					battleToken.Add(BattleToken.animePlay(24,_enemy,true));
					battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD,-scaleX,-scaleX,0,0,SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.drawGuard(_enemy));
					//attribute,HitBackAnimationId,id,ｘ,ｙ,scale,loopF,speed,sortprio
					battleToken.Add(BattleToken.effectCreate(_enemy,12,1001,0*scaleX,-50,1,false,1,2));
					battleToken.Add(BattleToken.unitMove_1(_enemy,(-_def_x_2-80)*scaleX,0.2f));
					
					
				}
				else
				{
					battleToken.Add(BattleToken.drawCritical(_enemy));
					battleToken.Add(BattleToken.animePlay(8,_enemy,true));
					// powerf,koutai合,回数,のけぞり方向0:ly,1ｙ２水
					battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_ATTACK,-scaleX*0.4f,-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
					battleToken.Add(BattleToken.unitBlow(_enemy,120,0.4f,2,80,_deadFlag));
					// shake,power,時間,方向
					battleToken.Add(BattleToken.screenShake(13,1,20));
					effectSe(battleToken,_attackWeaponEffectId,_guardFlag);	//1つ目のエフェクトのSE
					
				}//else
			}
			// Vibration is added for every outcome except a miss, guard included.
			battleToken.Add(BattleToken.vibrationStart(0.5f));				// バイブレーション
			
		}
		
		// 待機
		battleToken.Add(BattleToken.waitTime(0.4f));
		// A dead defender gets drawDead. Otherwise a guard or miss adds 0.8 s, the defender
		// returns to idle, and at most one status effect is drawn, at -40*scaleX or at -125*scaleX
		// on critical.
		if(_deadFlag)
		{
			drawDead(battleToken,_enemy,0.6f);
			battleToken.Add(BattleToken.waitTime(0.6f));
		}
		else
		{
			if(_guardFlag || _missFlag)
			{
				battleToken.Add(BattleToken.waitTime(0.8f));
			}
			battleToken.Add(BattleToken.animePlay(0,_enemy,true));	// こっちの方がかっこいい
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
			{
				if(!_criticalFlag)
				{
					drawPoison(battleToken,_enemy,100,-40*scaleX,-60);
				}
				else
				{
					drawPoison(battleToken,_enemy,100,-125*scaleX,-60);
				}
			}
			else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
			{
				if(!_criticalFlag)
				{
					drawStan(battleToken,_enemy,100,-40*scaleX,-60);
				}
				else
				{
					drawStan(battleToken,_enemy,100,-125*scaleX,-60);
				}
			}
			else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
			{
				if(!_criticalFlag)
				{
					drawDark(battleToken,_enemy,100,-40*scaleX,-60);
				}
				else
				{
					drawDark(battleToken,_enemy,100,-125*scaleX,-60);
				}
			}
		}
		// フェードイン,維持,色
		battleToken.Add(BattleToken.screenFadeOn(false,0));
		// The fade set at the start is cleared on the line above in every path. effectDestroyAll
		// then removes any effects still present, including the breaths left after a miss.
		battleToken.Add(BattleToken.waitTime(0.8f));
		
		//全部のエフェクトを消す
		battleToken.Add(BattleToken.effectDestroyAll());
	}
	/**ドラゴンタイプ 遠距離攻撃の攻撃判定*/
	public static void attackDoragonLongRange(List<BattleToken> battleToken,int _attribute,bool _deadFlag,bool _missFlag,bool _criticalFlag,bool _guardFlag,int _abnormalStateId,int _attackWeaponEffectId)
	{
		// The side mirroring and position swap match the two sequences above. _criticalFlag is not
		// read anywhere in this sequence.
		float scaleX = 1;
		float scaleY = 1;
		
		if(_attribute == BattleUnitObject.ATTRIBUTE_ALLY)
		{
		}
		else if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			scaleX = -1;
			scaleY = -1;
		}

		int _ally = _attribute;
		int _enemy = 1-_attribute;
		
		float _att_x = attackUnitX;
		float _att_y = attackUnitY;
		float _def_x = defenseUnitX;
		float _def_y = defenseUnitY;
		
		float _att_x_2 = attackUnitX_2;
		float _att_y_2 = attackUnitY_2;
		float _def_x_2 = defenseUnitX_2;
		float _def_y_2 = defenseUnitY_2;
		
		if(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY)
		{
			_att_x = defenseUnitX;
			_att_y = defenseUnitY;
			_def_x = attackUnitX;
			_def_y = attackUnitY;
			
			_att_x_2 = defenseUnitX_2;
			_att_y_2 = defenseUnitY_2;
			_def_x_2 = attackUnitX_2;
			_def_y_2 = attackUnitY_2;
		}	//if文終了

		
		// 移動,attribute,x,速度
		battleToken.Add(BattleToken.unitMove_1(_ally,_att_x*scaleX,1));
		// The fade argument here is always 5, whatever the weapon effect.
		battleToken.Add(BattleToken.waitTime(1));
		
		// フェードアウト,維持,色
		battleToken.Add(BattleToken.screenFadeOn(true,5));
		
		// アニメーション再生,アニメID,attribute,ループ
		battleToken.Add(BattleToken.animePlay(5,_ally,true));
		
		//彼女描く
		battleToken.Add(BattleToken.waitTime(0.1f));
		// The camera zooms to 1.25 and then back to 1, with waits on animation 5 between them. The
		// attacker then steps to _att_x+150.
		battleToken.Add(BattleToken.cameraMove(1.25f,30*scaleX,-60,12));
		battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGON_VOICE,scaleX*(0.9f),scaleX*(0.9f),0,0,SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.waitAnime(_ally));
		battleToken.Add(BattleToken.cameraMove(1,-150*scaleX,180,4));
		battleToken.Add(BattleToken.waitAnime(_ally));
		battleToken.Add(BattleToken.unitMove_1(_ally,(_att_x+150)*scaleX,2));
		
		// A projectile effect is created at (-178*scaleX, 165) and sent by effectMove_1 toward
		// (-1518*scaleX, 725) under a strong screen shake. Nothing later refers to it, so
		// effectDestroyAll clears it.
		battleToken.Add(BattleToken.playSe(SoundManager.SE_DRAGONFIRE,scaleX*(0.9f),-scaleX*(0.6f),0.5f,0.2f,SoundManager.PAN_PLAYTYPE.ONCE));
		// エフェクト個数定義,attribute,id,ｘ,ｙ,scale,loopF,speed,sortprio
		battleToken.Add(BattleToken.effectCreate(_ally,66,20,(-178)*scaleX,165,1,false,1,2));
		
		// 移動する(ID,移動先X,移動先Y,スピード)
		battleToken.Add(BattleToken.effectMove_1(20,-1518*scaleX,725,3));
		
		// シェイク,power,時間,方向
		battleToken.Add(BattleToken.screenShake(30,0.7f,12));

		battleToken.Add(BattleToken.waitTime(0.7f));
		// The scene change follows the close dragon attack: camera reset, background swapped,
		// attacker deactivated, and the defender placed and set idle before sceneChangeIn.
		battleToken.Add(BattleToken.sceneChangeOut(_ally));
		battleToken.Add(BattleToken.waitEffect());
		battleToken.Add(BattleToken.cameraPosition(1,0,0));
		// 背景
		battleToken.Add(BattleToken.changeBg());
		battleToken.Add(BattleToken.backgroundSpeed(0));
		
		// 非アクティブ
		battleToken.Add(BattleToken.unitActive(_ally,false));
		// 非アクティブ
		battleToken.Add(BattleToken.unitActive(_enemy,true));
		// 位置変更
		battleToken.Add(BattleToken.unitPositionXY(_enemy,-_def_x_2*scaleY,_def_y_2));
		// idelアニメーション
		battleToken.Add(BattleToken.animePlay(0,_enemy,true));


		battleToken.Add(BattleToken.sceneChangeIn(_ally));
		
		battleToken.Add(BattleToken.waitEffect());
		
		//--------------------
		// スキルトリガー
		//--------------------
		battleToken.Add(BattleToken.drawSkillTriggerList(_enemy));
		
		// 待機
		battleToken.Add(BattleToken.waitTime(0.3f));

		//魔法出現開始。段々あたり範囲が広がる
		// (_ally,_effectilID,_animationID,_x,_y,_scale,_loopFlag,_speed,_order)sortprio
		battleToken.Add(BattleToken.effectCreate(_ally,9,24,(122+72+50)*scaleX,-90,1.2f,true,1,2));
		// Three effects land in turn at X (122+72+50)*scaleX = 244*scaleX, 149*scaleX and
		// 10*scaleX, at Y -90, -173 and -143. Only the first is created with its loop argument
		// true. Each landing has a shake and a sound, and the last shake is twice as strong (13.33
		// against 6.67).
		battleToken.Add(BattleToken.waitTime(0.2f));
		// シェイク,power,時間,方向
		battleToken.Add(BattleToken.screenShake(6.6666665f,0.8f,10));
		// 音再生,音IDばらばらだが効果音までの長さは一定
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC04,-scaleX*(0.4f),-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.waitTime(0.02f));
		// (_ally,_effectilID,_animationID,_x,_y,_scale,_loopFlag,_speed,_order)
		
		battleToken.Add(BattleToken.effectCreate(_ally,9,25,149*scaleX,-83-90,1.2f,false,1,2));
		battleToken.Add(BattleToken.waitTime(0.2f));
		// シェイク,power,時間,方向
		battleToken.Add(BattleToken.screenShake(6.6666665f,0.8f,10));
		// 音再生,音IDばらばらだが効果音までの長さは一定
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC04,-scaleX*(0.4f),-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
		battleToken.Add(BattleToken.waitTime(0.1f));
		battleToken.Add(BattleToken.effectCreate(_ally,9,26,10*scaleX,-53-90,1.2f,false,1,2));
		battleToken.Add(BattleToken.waitTime(0.2f));
		// シェイク,power,時間,方向
		battleToken.Add(BattleToken.screenShake(13.333333f,1,20));
		// 音再生,音IDばらばらだが効果音までの長さは一定
		battleToken.Add(BattleToken.playSe(SoundManager.SE_MAGIC04,-scaleX*(0.4f),-scaleX,0.6f,0,SoundManager.PAN_PLAYTYPE.ONCE));
		// The outcome checks miss first, then guard. The hit branch knocks the defender back with
		// power 400/3, about 133.3.
		battleToken.Add(BattleToken.waitTime(0.1f));
		//のけぞらない。動画入れて終わり。
		if(_missFlag == true)
		{
			battleToken.Add(BattleToken.drawMiss(_enemy));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_BATTLE_MISS));
			battleToken.Add(BattleToken.animePlay(24,_enemy,true));
		}
		else if(_guardFlag)
		{
			battleToken.Add(BattleToken.animePlay(24,_enemy,true));
			battleToken.Add(BattleToken.playSe(SoundManager.SE_GUARD));
			battleToken.Add(BattleToken.drawGuard(_enemy));
			//attribute,HitBackAnimationId,id,ｘ,ｙ,scale,loopF,speed,sortprio
			battleToken.Add(BattleToken.effectCreate(_enemy,12,1000,0*scaleX,-50,1,false,1,2));
			battleToken.Add(BattleToken.unitMove_1(_enemy,(-_def_x_2-40)*scaleX,0.3f));
		}
		else 
		{
			battleToken.Add(BattleToken.animePlay(8,_enemy,true));
			
			// powerf,koutai合,回数,のけぞり方向0:ly,1ｙ２水
			battleToken.Add(BattleToken.unitBlow(_enemy,400f/3,0.35f,1,60,_deadFlag));
			
		}
		// のけぞり小休止 
		battleToken.Add(BattleToken.hpGauge(_enemy,1));
		// hpGauge with 1 is added after the outcome branch, so it is emitted on a miss and on a
		// guard as well as on a hit.
		battleToken.Add(BattleToken.waitTime(0.4f));
		
		// A dead defender gets drawDead. Otherwise a guard or miss adds 0.8 s, the defender goes
		// to idle, and at most one status effect is drawn at -60*scaleX.
		if(_deadFlag)
		{
			drawDead(battleToken,_enemy,0.6f);
			battleToken.Add(BattleToken.waitTime(0.6f));
		}
		else
		{
			if(_guardFlag || _missFlag)
			{
				battleToken.Add(BattleToken.waitTime(0.8f));
			}
			battleToken.Add(BattleToken.animePlay(0,_enemy,true));	// idel
			if(_abnormalStateId == DefineData.ABNORMAL_STATE_POISON)
			{
				drawPoison(battleToken,_enemy,100,-60*scaleX,-60);
			}
			else if(_abnormalStateId == DefineData.ABNORMAL_STATE_STAN)
			{
				drawStan(battleToken,_enemy,100,-60*scaleX,-60);
			}
			else if(_abnormalStateId == DefineData.ABNORMAL_STATE_DARK)
			{
				drawDark(battleToken,_enemy,100,-60*scaleX,-60);
			}
		}
		
		// 待機
		battleToken.Add(BattleToken.screenFadeOn(false,0));
		// After the fade is cleared there is a 1.5 s hold. effectDestroyAll then removes every
		// remaining effect, including the looping one.
		battleToken.Add(BattleToken.waitTime(1.5f));
		//全部のエフェクトを消す
		battleToken.Add(BattleToken.effectDestroyAll());
	}
	
}

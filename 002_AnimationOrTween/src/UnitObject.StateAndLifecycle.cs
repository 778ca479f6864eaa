/*
 * Part of the map unit component: it moves a unit through its display states, builds unit objects
 * from prefabs, and works out level, experience and combat figures. setState runs an exit step for
 * the old state, assigns the new state, then runs an entry step for it. Many entry steps arm
 * waitTime, and setStateWaitTime uses that timer with waitTimeNextState to put off a later change.
 * The factory methods instantiate a prefab under a parent, keep its local transform, run the init
 * calls, and take a creation index from a static counter that all variants share. The parameter
 * getters read unitData and master data and apply the percent or flat bonuses in the add* fields
 * with integer math; the string getters show "-" when no weapon index is set.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using System;
using System.Collections.Generic;

/**
 * ユニットオブジェクト
 */
public partial class UnitObject : MonoBehaviour {
	//************************
	// プロパティ
	//************************
	// state
	public void setState(int _state) {
		// Nothing runs when the requested state equals the current one, so setting the same state
		// again neither restarts its timer nor repeats its effects. Otherwise the first chain
		// undoes the old state, then state is assigned, then the second chain sets up the new one;
		// the exit chain can only test the old value because the assignment comes after it.
		if(state != _state) {
			// 前のstate終了時処理
			if(state == STATE_SET_EFFECT) {
				// 配置エフェクト
				setAlpha(1.0f);
				// Leaving the placement effect forces full opacity and then stops the tween, so
				// the unit is fully visible even if the fade-in is cut short.
				clearMyTween();
			} else if(state == STATE_WAIT) {
				// 待機
			} else if(state == STATE_WAIT_ACTIVE) {
				// 待機
				unitCursor.setActive(false);
			} else if(state == STATE_WALK) {
				// 移動
				move_speed = default_move_speed_2;
				// Leaving walk restores move_speed to default_move_speed_2 and calls setUnitObject
				// again; entering walk called deleteUnitObject.
				setUnitObject();
				// The sound manager's stopSe is called only when glassSePlayFlag is set; entering
				// STATE_WALK clears that flag.
				if(glassSePlayFlag) {
					if(GlobalData.Get().soundManager != null) {
						GlobalData.Get().soundManager.stopSe();
					}
				}
			} else if(state == STATE_WALK_FREE) {
				// 移動
				
			} else if(state == STATE_DEAD) {
				// 戦闘後死亡
				if(reborn != null) {
					// The link with the reborn object is cleared on both sides before the unit's
					// map object is deleted.
					reborn.checkUnitObject = null;
					reborn = null;
				}
				deleteUnitObject();
				clearMyTween();
			} else if(state == STATE_RESURRECTION_END) {
				// 復活終了
				fade(0.25f, 0.0f, 0.5f, 1.0f);
			} else if(state == STATE_WARP_START_EFFECT) {
				// ワープ開始エフェクト
				setAlpha(0.0f);
				// Leaving the warp-out half sets alpha to 0 and resumes the animation that its
				// entry step stopped, so any later fade-in starts from invisible.
				clearMyTween();
				animeResume();
			} else if(state == STATE_WARP_END_EFFECT) {
				// ワープ終了エフェクト
				setAlpha(1.0f);
				// Leaving the warp-in half pins alpha at 1 and resumes animation, so the unit is
				// fully visible even if the fade is cut short.
				clearMyTween();
				animeResume();
			}
			
			// 次のstateの開始時処理
			state = _state;
			// Entry chain for the new state. Most branches arm waitTime with
			// WaitTimeObject.startTime and a length in seconds; effect branches place
			// MapEffectObject instances on layer layerNumberNow * 3 + 10, so layerNumberNow 2
			// gives layer 16.
			if(state == STATE_SET_EFFECT) {
				// 配置エフェクト
				animeResume();
				// Placement effect: alpha is set to 0 before fadeIn, so the fade starts from
				// invisible; the timer is 0.6 seconds.
				waitTime = WaitTimeObject.startTime(0.6f);
				setAlpha(0.0f);
				fadeIn();
			} else if(state == STATE_WAIT) {
				// 待機
				clearShortEffectList();
				// Plain waiting clears the short effect list, then resets the facing and switches
				// to the wait animation.
				setDirectionDefault();
				setAnimation(ANIME_WAIT);
			} else if(state == STATE_WAIT_ACTIVE) {
				// 待機
				unitCursor.setActive(true);
			} else if(state == STATE_WALK) {
				// 移動
				deleteUnitObject();
				// Entering walk stores the current chip, clears checkMoveFlag and glassSePlayFlag,
				// and copies move_speed into now_move_speed. Exit resets move_speed to
				// default_move_speed_2, so a speed set before entry lasts for this one walk.
				nowMapChip = getNowMapChip();
				checkMoveFlag = false;
				glassSePlayFlag = false;
				now_move_speed = move_speed;
				// The walk sound plays only when nextTarget returns true.
				if(nextTarget()) {
					playSeWalk();
				}
			} else if(state == STATE_WALK_FREE) {
				// 移動
				
			} else if(state == STATE_WALK_FREE_2) {
				// 移動
				playSeWalk();
			} else if(state == STATE_DEAD) {
				// 戦闘後死亡
				deleteParamIcon();
				// Death after battle: deadEffect becomes 0, animation stops, sleep, stun and dark
				// are cleared if set, the mark icon is hidden, the colour tweens to black, a 1
				// second timer starts and the battle icon gets state 8.
				deadEffect = 0;
				animeStop();
				if(sleepFlag) {
					setSleep(false);
				}
				if(stanFlag) {
					setStan(false);
				}
				if(darkFlag) {
					setDark(false);
				}
				setMarkIconActive(false);
				setColorTween(0.0f, 0.0f, 0.0f);
				waitTime = WaitTimeObject.startTime(1.0f);
				if(uiActiveBattleIcon != null) {
					uiActiveBattleIcon.setState(8);
				}
			} else if(state == STATE_DEAD_2) {
				// 戦闘後死亡
				deadEffect = 0;
				// Same steps as STATE_DEAD, except that the parameter icon is not deleted and the
				// mark icon is left as it is.
				animeStop();
				if(sleepFlag) {
					setSleep(false);
				}
				if(stanFlag) {
					setStan(false);
				}
				if(darkFlag) {
					setDark(false);
				}
				setColorTween(0.0f, 0.0f, 0.0f);
				waitTime = WaitTimeObject.startTime(1.0f);
				if(uiActiveBattleIcon != null) {
					uiActiveBattleIcon.setState(8);
				}
			} else if(state == STATE_DEAD_HOUSE) {
				// 戦闘後死亡
				setHpGaugeDraw(false);
				
				// The house's map object is swapped for a new one on the same chip: type 15
				// becomes 17 and 16 becomes 18. The new object is made from the old one's parent,
				// chip x and y before the old one is deleted, then the game manager's list swaps
				// old for new and the chip is bound to the new object.
				MapChipObject chipObj = mapObject.getMapChipObject();
				MapObject nextMapObject = null;
				
				if(mapObject.getTypeId() == 15) {
					nextMapObject = MapObject.CreateObject(mapObject.gameObject.transform.parent.gameObject, 17, chipObj.x, chipObj.y, map);
				}else if(mapObject.getTypeId() == 16) {
					nextMapObject = MapObject.CreateObject(mapObject.gameObject.transform.parent.gameObject, 18, chipObj.x, chipObj.y, map);
				}
				
				GlobalData.Get().gameManager.deleteMapObjectList(mapObject);
				mapObject.delete();
				
				mapObject = nextMapObject;
				GlobalData.Get().gameManager.addMapObjectList(mapObject);
				nextMapObject.setMapChipObject(chipObj);
				nextMapObject.setMapObject();
				
				deleteUnitObject();
			} else if(state == STATE_RESURRECTION) {
				// 復活
				gameObject.SetActive(true);
				// The GameObject is reactivated first. Then deadEffect becomes 1, a 1 second timer
				// starts, effect 0 is placed at the unit's position and the battle icon gets state
				// 11.
				deadEffect = 1;
				waitTime = WaitTimeObject.startTime(1.0f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             0,
				                             transform.localPosition.x,
				                             transform.localPosition.y,
				                             layerNumberNow * 3 + 10,
				                             1.0f);
				if(uiActiveBattleIcon != null) {
					uiActiveBattleIcon.setState(11);
				}
			} else if(state == STATE_RESURRECTION_END) {
				// This entry step only resumes animation; the fade from 0.25 to 1.0 runs when the
				// unit leaves this state.
				animeResume();
			} else if(state == STATE_RETREAT) {
				// Retreat removes the icons and the map-side object, sets the battle icon to state
				// 10, stops animation, clears sleep, sets sortieType to 0 and fades out on a 0.6
				// second timer; the GameObject stays active here.
				deleteParamIcon();
				deleteUnitObject();
				if(uiActiveBattleIcon != null) {
					uiActiveBattleIcon.setState(10);
				}
				
				animeStop();
				if(sleepFlag) {
					setSleep(false);
				}
				unitData.sortieType = 0;
				
				waitTime = WaitTimeObject.startTime(0.6f);
				fadeOut();
			} else if(state == STATE_RETREAT_END) {
			} else if(state == STATE_RETREAT_END_2) {
				// Instant retreat: the same cleanup as STATE_RETREAT but with no fade or timer,
				// and the GameObject is then deactivated.
				deleteParamIcon();
				deleteUnitObject();
				if(uiActiveBattleIcon != null) {
					uiActiveBattleIcon.setState(10);
				}
				
				if(sleepFlag) {
					setSleep(false);
				}
				animeStop();
				unitData.sortieType = 0;
				gameObject.SetActive(false);
			} else if(state == STATE_HEAL_EFFECT) {
				// Heal effect: the heal sound plays only when a sound manager exists, with a 1
				// second timer and effect 0 on the unit.
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.0f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             0,
				                             transform.localPosition.x,
				                             transform.localPosition.y,
				                             layerNumberNow * 3 + 10,
				                             1.0f);
			} else if(state == STATE_DAMAGE_TEXT_EFFECT) {
				// The damage number sits at y + 70 + 30 * sizeHeight above the unit's local y, so
				// sizeHeight 2 puts it 130 higher; the third argument is 0 here and 1 for healing.
				waitTime = WaitTimeObject.startTime(1.5f);
				UnitDamageNumberManager.CreateObject(transform.parent.gameObject,
				                             shortEffectDamage, 
				                             0, 
				                             transform.localPosition.x,
				                             transform.localPosition.y + 70.0f + 30.0f * sizeHeight,
				                             10000);
			} else if(state == STATE_HEAL_TEXT_EFFECT) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             0,
				                             transform.localPosition.x,
				                             transform.localPosition.y,
				                             layerNumberNow * 3 + 10,
				                             1.0f);
				// Heal text shows the effect and also the shortEffectHeal number, at the same
				// height as the damage number.
				UnitDamageNumberManager.CreateObject(transform.parent.gameObject,
				                             shortEffectHeal,  
				                             1, 
				                             transform.localPosition.x,
				                             transform.localPosition.y + 70.0f + 30.0f * sizeHeight,
				                             10000);
			} else if(state == STATE_POISON_EFFECT) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_ECO, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             1,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 40.0f,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             7,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 46.0f,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
				// 毒状態にする
				if(!poisonFlag) {
					// setPoison runs only when the unit is not already poisoned, so a repeat
					// replays sound and effects without setting the state again.
					setPoison(true);
				}
			} else if(state == STATE_POISON_EFFECT_2) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_ECO, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             1,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 40.0f,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
				// ライフダウン
				if(shortEffectDamage != 0) {
					// The number appears only when shortEffectDamage is non-zero; unlike
					// STATE_POISON_EFFECT, this branch does not set the poison state.
					UnitDamageNumberManager.CreateObject(transform.parent.gameObject,
					                             shortEffectDamage, 
					                             0, 
					                             transform.localPosition.x,
					                             transform.localPosition.y + 70.0f + 30.0f * sizeHeight,
					                             10000);
				}
			} else if(state == STATE_STAN_EFFECT) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_ECO, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				// スタンの星が回る
				if(stanObject == null) {
					// The stun stars are made once, as a child of the unit at local offset (14, 0)
					// on layer +20. They move with the unit, and the null check stops a second set
					// on repeated stuns.
					stanObject = MapEffectObject.CreateObject(gameObject,
					                             11,
					                             14.0f,
					                             0.0f,
					                             layerNumberNow * 3 + 20,
					                             0.0f);
				}
				// A separate one-off effect, type 8, goes on the parent at 46 above the unit and
				// is not kept.
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             8,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 46.0f,
				                             layerNumberNow * 3 + 10,
				                             1.2f);
				// スタン状態にする
				if(!stanFlag) {
					setStan(true);
				}
			} else if(state == STATE_DARK_EFFECT) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_ECO, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				// 暗闇状態にする
				if(darkObject == null) {
					// The dark object is made once, as a child of the unit at local offset (60,
					// 50), and is kept in darkObject; setDark runs only if the unit is not already
					// dark.
					darkObject = MapEffectObject.CreateObject(gameObject,
					                                          10,
					                                          60.0f,
					                                          50.0f,
					                                          layerNumberNow * 3 + 10,
					                                          0.0f);
				}
				if(!darkFlag) {
					setDark(true);
				}
			} else if(state == STATE_EXPLOSION_EFFECT) {
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_ECO, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             1,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 40.0f,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
				// Explosion shows effect 1 and, only for non-zero shortEffectDamage, a damage
				// number.
				if(shortEffectDamage != 0) {
					UnitDamageNumberManager.CreateObject(transform.parent.gameObject,
					                             shortEffectDamage, 
					                             0, 
					                             transform.localPosition.x,
					                             transform.localPosition.y + 70.0f + 30.0f * sizeHeight,
					                             10000);
				}
			} else if(state == STATE_MISS_EFFECT) {
				waitTime = WaitTimeObject.startTime(1.5f);
				// Miss, guard and critical use effects 4, 5 and 6 at y + 16 + 30 * sizeHeight,
				// each with a 1.5 second timer.
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             4,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 16.0f + 30.0f * sizeHeight,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
			} else if(state == STATE_GAUDE_EFFECT) {
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             5,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 16.0f + 30.0f * sizeHeight,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
			} else if(state == STATE_CRITICAL_EFFECT) {
				waitTime = WaitTimeObject.startTime(1.5f);
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             6,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 16.0f + 30.0f * sizeHeight,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
			} else if(state == STATE_GET_UP_EFFECT) {
				// 逃走後の凱旋
				waitTime = WaitTimeObject.startTime(1.5f);
				// Effect 2 is placed highest, at y + 100 + 30 * sizeHeight, and plays with the
				// exclamation sound.
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_EXCLAMATION_MARK, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
				MapEffectObject.CreateObject(transform.parent.gameObject,
				                             2,
				                             transform.localPosition.x,
				                             transform.localPosition.y + 100.0f + 30.0f * sizeHeight,
				                             layerNumberNow * 3 + 10,
				                             2.0f);
			} else if(state == STATE_WARP_START_EFFECT) {
				// ワープエフェクト前半
				animeStop();
				// Warp-out stops animation, arms 0.6 seconds and starts fadeOut and warpOut
				// together; the exit step later resets alpha and resumes animation.
				waitTime = WaitTimeObject.startTime(0.6f);
				fadeOut();
				warpOut();
				if(GlobalData.Get().soundManager != null) {
					GlobalData.Get().soundManager.playSe(SoundManager.SE_POISON_WORSEN, 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
			} else if(state == STATE_WARP_END_EFFECT) {
				// ワープエフェクト後半
				waitTime = WaitTimeObject.startTime(0.6f);
				// Warp-in arms 0.6 seconds and starts fadeIn and warpIn; its exit step pins alpha
				// at 1.
				fadeIn();
				warpIn();
			} else if(state == STATE_SHORT_EFFECT) {
				// 短期エフェクト
				setMarkIconActive(false);
			} else if(state == STATE_WAIT_TIME) {
			}
		}
	}
	
	// 一定時間ウェイト後にstateを変える
	public void setStateWaitTime(int _nextState, float _waitTime) {
		// The target state and timer are stored before the switch, and the STATE_WAIT_TIME entry
		// step does nothing, so they are kept. If the unit is already in STATE_WAIT_TIME, setState
		// does nothing but the new target and timer still replace the old ones.
		waitTimeNextState = _nextState;
		waitTime = WaitTimeObject.startTime(_waitTime);
		setState(STATE_WAIT_TIME);
	}
	
	// マップ表示
	public static UnitObject CreateObject(GameObject _parent, 
	                                      UnitData _unitData, 
	                                      int _attribute,
	                                      MapChipObject _obj, 
	                                      List<List<MapChipObject>> _map,
	                                      int _dataType) {
		// 生成初期化
		UnitObject obj = CreateObject(_parent, _unitData, _attribute, _dataType);
		// マップ設定
		obj.map = _map;
		// マップのオブジェクトフラグ
		obj.setNowMapChip(_obj);
		// ユニット選択オブジェクトの生成
		obj.setUnitObject();
		// 座標をオブジェクトと同じにする
		obj.setXY(_obj.x ,_obj.y);
		// The map variant builds through the base CreateObject, then stores the grid, marks the
		// chip with setNowMapChip, makes the selection object and moves the unit to the chip's x
		// and y.
		return obj;
	}

	// オブジェクト生成のみ基底
	public static UnitObject CreateObject(GameObject _parent, UnitData _unitData, int _attribute, int _dataType) {
		// The class's prefab number is padded to four digits, so prefab 12 loads mapUnit_0012.
		// When the asset bundle returns null, the dummy prefab from Resources is used.
		int classPrefab = ClassChangeMasterData.Instance.GetClassPrefab(_unitData.classId.Value);
		UnityEngine.Object prefab = AssetBundleManager.instance.LoadResourceFromFileName<UnityEngine.Object>("Prefabs/MapUnit/", "mapUnit_" + string.Format("{0:D4}", classPrefab), ".prefab");
		if(prefab == null) {
			prefab = Resources.Load("Prefabs/MapUnit/mapUnit_Dummy");
		}
		// The object is made at z -1 with the parent's local rotation. Its local position,
		// rotation and scale are saved before setting the parent, which in Unity keeps world
		// values, and then written back, so the prefab's values become local to the parent.
		GameObject obj = (GameObject)Instantiate(prefab, new Vector3(0.0f, 0.0f, -1.0f), _parent.transform.localRotation);
		Vector3 tmppos = obj.transform.localPosition;
		Quaternion tmprot = obj.transform.localRotation;
		Vector3 tmpsca = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tmppos;
		obj.transform.localRotation = tmprot;
		obj.transform.localScale = tmpsca;
		// The component is looked up by name, then added by name, then added by type, each step
		// only when the previous one gave null.
		UnitObject unitObject = (UnitObject)obj.GetComponent("UnitObject");
		if(unitObject == null) {
			unitObject = (UnitObject)obj.AddComponent("UnitObject");
		}
		if(unitObject == null) {
			unitObject = obj.AddComponent<UnitObject>();
		}
		// 初期化
		unitObject.InitAttribute(_attribute);
		// Init order is attribute, then unit data with data type, then InitObject, then InitData;
		// the simple variant leaves out InitObject.
		unitObject.InitSet(_unitData, _dataType);
		unitObject.InitObject();
		unitObject.InitData();
		
		// 生成順
		unitObject.createIndex = createIndexCounter;
		// createIndex comes from the static counter shared by all factory variants. It moves on by
		// 1, or by 2 when gameModeType is 1: in that mode, counter 5 gives this unit 5 and the
		// next unit 7.
		createIndexCounter++;
		if(GlobalData.Get().gameModeType == 1) {
			createIndexCounter++;
		}
		
		return unitObject;
	}

	public static UnitObject CreateObjectSimple(GameObject _parent, UnitData _unitData) {
		int classPrefab = ClassChangeMasterData.Instance.GetClassPrefab(_unitData.classId.Value);
		// Simple variant: it loads mapUnit_Simple whatever the class, adds the component by type
		// only, fixes the attribute to ATTRIBUTE_ALLY and the data type to 0, and does not call
		// InitObject.
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(AssetBundleManager.instance.LoadResourceFromFileName<UnityEngine.Object>("Prefabs/MapUnit/", "mapUnit_Simple", ".prefab"), new UnityEngine.Vector3(0.0f, 0.0f, -1.0f), _parent.transform.localRotation);
		Vector3 tmppos = obj.transform.localPosition;
		Quaternion tmprot = obj.transform.localRotation;
		Vector3 tmpsca = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tmppos;
		obj.transform.localRotation = tmprot;
		obj.transform.localScale = tmpsca;
		UnitObject unitObject = (UnitObject)obj.GetComponent("UnitObject");
		if(unitObject == null) {
			unitObject = obj.AddComponent<UnitObject>();
		}
		// 初期化
		unitObject.InitAttribute(ATTRIBUTE_ALLY);
		unitObject.InitSet(_unitData, 0);
		unitObject.InitData();
		
		// 生成順
		unitObject.createIndex = createIndexCounter;
		createIndexCounter++;
		if(GlobalData.Get().gameModeType == 1) {
			createIndexCounter++;
		}
		
		return unitObject;
	}
	
	// スプライト用
	public static UnitObject CreateObjectSprite(GameObject _parent, int _charaId, int _classId, int _attribute) {
		// Sprite variant: it takes the class id directly instead of from unit data, uses the same
		// four-digit name and dummy fallback, and runs InitSprite in place of InitSet, InitObject
		// and InitData.
		int classPrefab = ClassChangeMasterData.Instance.GetClassPrefab(_classId);
		UnityEngine.Object prefab = AssetBundleManager.instance.LoadResourceFromFileName<UnityEngine.Object>("Prefabs/MapUnit/", "mapUnit_" + string.Format("{0:D4}", classPrefab), ".prefab");
		if(prefab == null) {
			prefab = Resources.Load("Prefabs/MapUnit/mapUnit_Dummy");
		}
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(prefab, new UnityEngine.Vector3(0.0f, 0.0f, -1.0f), _parent.transform.localRotation);
		Vector3 tmppos = obj.transform.localPosition;
		Quaternion tmprot = obj.transform.localRotation;
		Vector3 tmpsca = obj.transform.localScale;
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = tmppos;
		obj.transform.localRotation = tmprot;
		obj.transform.localScale = tmpsca;
		UnitObject unitObject = (UnitObject)obj.GetComponent("UnitObject");
		if(unitObject == null) {
			unitObject = obj.AddComponent<UnitObject>();
		}
		// 初期化
		unitObject.InitAttribute(_attribute);
		unitObject.InitSprite(_charaId, _classId);
		// 生成順
		unitObject.createIndex = createIndexCounter;
		createIndexCounter++;
		if(GlobalData.Get().gameModeType == 1) {
			createIndexCounter++;
		}
		return unitObject;
	}

	// オブジェクトの削除
	public void destroy() {
		// The map-side object is removed first; Unity's Destroy removes the GameObject at the end
		// of the frame, not at once.
		deleteUnitObject();
		UnityEngine.Object.Destroy(gameObject);
	}

	// 全消し
	public void destroyAll() {
		// Unlike destroy, this also sets sortieType to 0 and sets the battle icon to state 12
		// before removal.
		unitData.sortieType = 0;
		if(uiActiveBattleIcon != null) {
			uiActiveBattleIcon.setState(12);
		}
		deleteUnitObject();
		UnityEngine.Object.Destroy(gameObject);
	}

	// ターン開始時初期化
	public void turnInit() {
		// Clears the flags that hold for one turn: done, repair, win-condition step, action and
		// once-per-turn effect.
		doFlag = false;
		repairFlag = false;
		
		winConditionStepFlag = false;
		
		actionFlag = false;
		turnOnceEffectFlag = false;
	}

	public void actionEndInit() {
		// Marks the unit as having acted and resets actionOrder to 0.
		actionOrder = 0;
		actionFlag = true;
	}

	// 戦闘終了時初期化
	public void battleEndInit() {
		// Each trigger list may be null and is skipped if so; lists that exist are emptied and
		// kept for reuse.
		if(battleSkillTriggerATList_1 != null) {
			battleSkillTriggerATList_1.Clear();
		}
		if(battleSkillTriggerATList_2 != null) {
			battleSkillTriggerATList_2.Clear();
		}
		if(battleSkillTriggerDTList_1 != null) {
			battleSkillTriggerDTList_1.Clear();
		}
		if(battleSkillTriggerDTList_2 != null) {
			battleSkillTriggerDTList_2.Clear();
		}
	}

	public UnitData getUnitData() {
		return unitData;
	}

	/**
	 * パラメータをレベルアップさせる
	 */
	public void unitLevelUp() {
		unitData.levelUp();
	}

	/**
	 * ユニットのHPを設定
	 */
	public void setUnitHp(int _hpPar) {
		// HP comes from a percentage of the effective maximum, with integer truncation: max 57 at
		// 50 gives 28. The gauge target is the new fraction of the maximum.
		hpNow = getParamHpMax() * _hpPar / 100;
		if(hpGauge != null) {
			hpGauge.setHpTarget((float)hpNow / (float)getParamHpMax());
		}
	}

	/**
	 * ユニットのHP最大
	 */
	public void setUnitHpMax() {
		hpNow = getParamHpMax();
		if(hpGauge != null) {
			hpGauge.setHpTarget((float)hpNow / (float)getParamHpMax());
		}
	}

	/**
	 * オブジェクト判定
	 */
	public bool checkObject() {
		// Class id ranges sort units: 3000 and up count as objects, 2000 to 2999 as monsters.
		if(3000 <= getParamClassId()) {
			return true;
		}
		return false;
	}
	
	/**
	 * モンスター判定
	 */
	public bool checkMonster() {
		if(2000 <= getParamClassId() && getParamClassId() < 3000) {
			return true;
		}
		return false;
	}
	
	/**
	 * 性別判定
	 */
	public bool checkSex(int _type) {
		// Data type 2 reads sex from the character data by chara id; other types use
		// unitMasterData. SEX_TYPE_BOTH matches any requested type.
		if(dataType == 2) {
			int sex = CharaData.Get().GetData(getParamCharaId()).sex;
			if(sex == DefineData.SEX_TYPE_BOTH || sex == _type) {
				return true;
			}
			return false;
		}else {
			if(unitMasterData.sex == DefineData.SEX_TYPE_BOTH || unitMasterData.sex == _type) {
				return true;
			}
			return false;
		}
	}
	
	/**
	 * 回復クラス
	 */
	public bool checkHealClass() {
		return unitData.checkHealClass();
	}

	/**
	 * レベル最大判定
	 */
	public bool checkLevelMax() {
		return unitData.CheckLevelMax();
	}

	/**
	 * レベルアップ判定
	 */
	public bool checkLevelUp(int _getExp) {
		// True when exp plus the gain reaches the table value for the current level: table 100,
		// exp 80 and gain 20 give true.
		int tableNum = ExpTableMasterData.Instance.getExpTable(getParamExpTableId(), getParamLevel());
		if(tableNum <= (getParamExp() + _getExp)) {
			return true;
		}
		return false;
	}

	/**
	 * 経験値テキスト
	 */
	public string getExpText(int _type = 0) {
		// beforeExpTableNum is fixed at 0, so exp 30 with table 100 gives "30/100" for type 0 and
		// "30" for any other type. A negative unit id or max level gives "-".
		if(!checkExpText()) {
			return "-";
		}
		int level = getParamLevel();
		int expTableId = getParamExpTableId();
		int beforeExpTableNum = 0;
		int nextExpTableNum = ExpTableMasterData.Instance.getExpTable(expTableId, level);
		int currentExp = getParamExp();
		if(_type == 0) {
			return string.Empty + (currentExp - beforeExpTableNum) + "/" + (nextExpTableNum - beforeExpTableNum);
		}else {
			return string.Empty + (currentExp - beforeExpTableNum);
		}
	}
	
	public string getNextExpText() {
		int level = getParamLevel();
		int expTableId = getParamExpTableId();
		return string.Empty + ExpTableMasterData.Instance.getExpTable(expTableId, level);
	}

	// 経験値溜まってる
	public bool checkExpText() {
		if(getParamUnitId() < 0) {
			return false;
		}
		if(checkLevelMax()) {
			return false;
		}
		return true;
	}
	
	// 経験値の溜まり具合
	public float getExpParcent() {
		// Exp as a fraction of the table value, e.g. 30 of 100 gives 0.3. A negative unit id gives
		// 0; unlike the text, max level is not checked here.
		if(getParamUnitId() < 0) {
			return 0.0f;
		}
		int level = getParamLevel();
		int expTableId = getParamExpTableId();
		int beforeExpTableNum = 0;
		int nextExpTableNum = ExpTableMasterData.Instance.getExpTable(expTableId, level);
		int currentExp = getParamExp();
		return (float)(currentExp - beforeExpTableNum) / (float)(nextExpTableNum - beforeExpTableNum);
	}
	
	public int getNextLevelExt() {
		int level = getParamLevel();
		int beforeExpTableNum = 0;
		int nextExpTableNum = 0;
		int expTableId = getParamExpTableId();
		// At max level the result is 0; otherwise it is the table value for the current level.
		if(unitData.CheckLevelMax()) {
			nextExpTableNum = 0;
		}else {
			nextExpTableNum = ExpTableMasterData.Instance.getExpTable(expTableId, level);
		}
		return nextExpTableNum - beforeExpTableNum;
	}

	/**
	 * 移動音
	 */
	private void playSeWalk() {
		// オブジェクト以外の移動音を鳴らす
		if((GlobalData.Get().soundManager != null) && (!checkObject())) {
			// Specific class ids are checked before move type: three groups pick the heavy-armour,
			// wing and field-wing sounds. After that, floating units are silent, flying units use
			// the wing sound and all others the normal step. Objects and a missing sound manager
			// give no sound.
			if(getParamClassId() == 1080 || 
			   getParamClassId() == 1081 || 
			   getParamClassId() == 1082 || 
			   getParamClassId() == 2140 || 
			   getParamClassId() == 2141 || 
			   getParamClassId() == 2142) {
				// 重鎧
				GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAVYARMOR_FIELDWALK_2, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}else if(getParamClassId() == 2020 ||
			         getParamClassId() == 2021 ||
			         getParamClassId() == 2022) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_WING_4, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}else if(getParamClassId() == 2120 ||
			         getParamClassId() == 2121 ||
			         getParamClassId() == 2122) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_FIELDWING, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}else if(getParamMoveType() == DefineData.MOVE_TYPE_FLOAT) {
				// 浮遊は無音
			}else if(getParamMoveType() == DefineData.MOVE_TYPE_FLIGHT) {
				// 飛行
				GlobalData.Get().soundManager.playSe(SoundManager.SE_WING_4, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}else {
				// 通常歩行
				GlobalData.Get().soundManager.playSe(SoundManager.SE_WALK, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}
		}
	}

	public int getParamLevel() {
		return unitData.level.Value;
	}

	public int getParamExp() {
		return unitData.exp.Value;
	}

	public void setParamExp(int _exp){
		unitData.exp.Value = _exp;
	}
	
	public int getParamExpTableId() {
		// Master data is looked up by unit id on each call; the grow table getter reads the same
		// record.
		return UnitMasterData.Get(getParamUnitId()).expTable;
	}
	
	public int getParamGrowTypeId() {
		return UnitMasterData.Get(getParamUnitId()).growTable;
	}

	public int getParamUnitId() {
		return unitData.unitId.Value;
	}
	
	public string getParamName() {
		// A name set by setParamName overrides both the full name and the short name from
		// unitData.
		if(setName != null) {
			return setName;
		}
		return unitData.name;
	}
	
	public void setParamName(string _name, int _index) {
		setName = _name;
		setNameStageDataIndex = _index;
	}

	public string getParamShortName() {
		if(setName != null) {
			return setName;
		}
		return unitData.shortName;
	}

	public int getParamClassId() {
		return unitData.classId.Value;
	}
	
	public string getParamClassName() {
		return ClassMasterData.Get(unitData.classId.Value).name;
	}
	
	public int getParamCharaId() {
		return unitData.charaId;
	}
	
	public List<int> getParamUnitAttribute() {
		return classMasterData.unitAttribute;
	}

	/**
	 * パラメータ:HP
	 */
	public int getParamHpNow() {
		return hpNow;
	}
	
	public int getParamHpNowPercent() {
		if(getParamHpMax() == 0) {
			return 0;
		}
		// Percent of max HP with integer truncation, 0 when the maximum is 0: 45 of 60 gives 75.
		return getParamHpNow() * 100 / getParamHpMax();
	}
	
	public int getParamHpMax() {
		// addParamHpMax acts as a percent on the base: base 40 with 25 gives 40 * 125 / 100 = 50.
		return unitData.getParamHpMax() * (100 + addParamHpMax) / 100;
	}
	
	/**
	 * 攻撃力
	 */
	// 総攻撃力
	public int getParamAttackPowerBoth(List<int> _targetType = null) {
		int powerWeapon = 0;
		// Heal weapons give 0, magic weapons use the magic formula and every other type uses the
		// physical one.
		if(equipWeaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
		}else if(equipWeaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
			powerWeapon = getParamMagicAttackPower(_targetType);
		}else {
			powerWeapon = getParamAttackPower(_targetType);
		}
		return powerWeapon;
	}
	
	// スキルを含めた攻撃力
	public int getParamAttackPower(List<int> _targetType = null) {
		int weaponAt = weaponMasterData.attack;
		// When getEquipWeaponCounter is 0, weapon attack drops to a third, truncated: 10 becomes
		// 3.
		if(getEquipWeaponCounter() == 0) {
			weaponAt /= 3;
		}
		int skillSpParcent = 100;
		// Each target type multiplies the percent in turn, dividing by 100 each step: 150 then 120
		// gives 100, 150, 180.
		if(_targetType != null) {
			for(int i = 0;i < _targetType.Count;i++) {
				skillSpParcent *= checkSkillSp(_targetType[i]);
				skillSpParcent /= 100;
			}
		}
		// Only the weapon part is scaled by the skill percent, then the whole sum by
		// addParamAttack: power 12, weapon 10, 150 and 20 give (12 + 15) * 120 / 100 = 32.
		return (getParamPower() + (weaponAt * skillSpParcent / 100)) * (100 + addParamAttack) / 100;
	}
	
	// スキルを含めた魔装攻撃力
	public int getParamMagicAttackPower(List<int> _targetType = null) {
		// Same steps as getParamAttackPower, but with getParamMagic as the base stat.
		int weaponAt = weaponMasterData.attack;
		if(getEquipWeaponCounter() == 0) {
			weaponAt /= 3;
		}
		int skillSpParcent = 100;
		if(_targetType != null) {
			for(int i = 0;i < _targetType.Count;i++) {
				skillSpParcent *= checkSkillSp(_targetType[i]);
				skillSpParcent /= 100;
			}
		}
		return (getParamMagic() + (weaponAt * skillSpParcent / 100)) * (100 + addParamAttack) / 100;
	}
	
	// 素の攻撃力
	public int getParamBaseAttackPowerBoth() {
		// Base attack keeps the one-third cut for a zero weapon counter but leaves out skill
		// percentages and addParamAttack; heal weapons give 0.
		int weaponAt = weaponMasterData.attack;
		if(getEquipWeaponCounter() == 0) {
			weaponAt /= 3;
		}
		int result = 0;
		if(equipWeaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
		}else if(equipWeaponEffectType == DefineData.WEAPON_EFFECT_TYPE_MAGIC) {
			result = getParamMagic() + weaponAt;
		}else {
			result = getParamPower() + weaponAt;
		}
		return result;
	}
	
	// スキルで増減した攻撃力
	public int getParamAddAttackPowerBoth() {
		// Bonus shown as the difference, so it is 0 when no target types are given and
		// addParamAttack is 0.
		return getParamAttackPowerBoth() - getParamBaseAttackPowerBoth();
	}
	
	// スキルを含めた命中力
	public int getParamHitPower() {
		return getParamBaseHitPower() * (100 + addParamHit) / 100;
	}
	
	// スキル重ねch時の計算
	public int getParamHitPower_2() {
		// Same scaling as getParamHitPower but without the weapon's hitAttack.
		return (getParamTechnique() * 3 + getParamLuck()) * (100 + addParamHit) / 100;
	}
	
	// 素の命中力
	public int getParamBaseHitPower() {
		// Technique 5, luck 4 and weapon hit 70 give 15 + 4 + 70 = 89.
		return (getParamTechnique() * 3 + getParamLuck()) + weaponMasterData.hitAttack;
	}
	
	// スキルで増減した命中力
	public int getParamAddHitPower() {
		return getParamHitPower() - getParamBaseHitPower();
	}
	
	// スキルを含めた回避力
	public int getParamAvoidPower() {
		return getParamBaseAvoidPower() * (100 + addParamAvoid) / 100;
	}
	
	// 素の回避力
	public int getParamBaseAvoidPower() {
		// Speed 6 and luck 4 give 22; no weapon value is added.
		return getParamSpeed() * 3 + getParamLuck();
	}
	
	// スキルで増減した回避力
	public int getParamAddAvoidPower() {
		return getParamAvoidPower() - getParamBaseAvoidPower();
	}
	
	// スキルを含めたクリティカルヒット
	public int getParamCriticalHit() {
		// Critical takes addParamCritical as a flat addition, not a percent.
		return getParamBaseCritical() + addParamCritical;
	}
	
	// 素のクリティカルヒット
	public int getParamBaseCritical() {
		return weaponMasterData.spHit;
	}
	
	// スキルで増減したクリティカル
	public int getParamAddCritical() {
		return getParamCriticalHit() - getParamBaseCritical();
	}
	
	// スキル回復
	public int getParamHealPower() {
		// Weapon attack, cut to a third for a zero counter, plus magic, scaled by
		// addParamHealPower: (9 + 11) * 110 / 100 = 22.
		int weaponAt = weaponMasterData.attack;
		if(getEquipWeaponCounter() == 0) {
			weaponAt /= 3;
		}
		return (weaponAt + getParamMagic()) * (100 + addParamHealPower) / 100;
	}
	
	// ------------------------------
	
	// 総攻撃力
	public string getParamStringAttackPowerBoth(List<int> _targetType = null) {
		// These display getters return "-" when getEquipWeaponIndex is negative and otherwise the
		// matching number as text.
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamAttackPowerBoth(_targetType);
	}
	
	// 総攻撃力（基礎）
	public string getParamStringAttackPowerBaseBoth() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamBaseAttackPowerBoth();
	}
	
	// スキルを含めた命中力
	public string getParamStringHitPower() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamHitPower();
	}
	
	// スキルを含めた命中力（基礎）
	public string getParamStringHitPowerBase() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamBaseHitPower();
	}
	
	// スキルを含めた回避力
	public string getParamStringAvoidPower() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamAvoidPower();
	}
	
	// スキルを含めた回避力（基礎）
	public string getParamStringAvoidPowerBase() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamBaseAvoidPower();
	}
	
	// スキルを含めたクリティカルヒット
	public string getParamStringCriticalHit() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamCriticalHit();
	}
	
	// スキルを含めたクリティカルヒット（基礎）
	public string getParamStringCriticalHitBase() {
		if(getEquipWeaponIndex() < 0) {
			return "-";
		}
		return string.Empty + getParamBaseCritical();
	}
}

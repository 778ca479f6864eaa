/*
 * Drives the battle map's state machine through a single transition method. A call first runs
 * cleanup for the state being left, chosen by the current value of state, then stores the new
 * value, then runs setup for the state being entered. States with no branch do nothing on that
 * side. The branches share the GameManager fields: actionUnit and attackTargetUnit, waitTime,
 * dragArea, fade, the UI windows, and the battle result fields damageAttack, damageDefense,
 * damageAttackAll and damageDefenseAll. Those battle result fields are filled when the battle
 * loads and are read by the result, experience and end states. After setup, any pending tutorial
 * tied to the new state is opened and removed.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Runs the exit block for the current state, assigns _state, then runs the entry block for it.
    /// Both halves are long else-if chains, so at most one exit branch and at most one entry branch
    /// run per call. Calling with the state already in force runs that state's exit and then its
    /// entry again. One entry branch (STATE_INPUT_UNIT with a pending pause) calls setState itself,
    /// so a nested transition can finish before this call reaches its tutorial check.
    /// </summary>
    public void setState(int _state)
    {
        //終了処理
        if (state == 0)
        {
        } else
        if (state == 1)
        {
            // The loading text is created when state 1 is entered. Setting the field to null after
            // Destroy keeps a second exit, or the same check in the ally-battle-unit load state,
            // from destroying it twice. It also lets state 1 create a fresh one later.
            if (textLoading != null)
            {
                Destroy(textLoading.gameObject);
                textLoading = null;
            }
        } else

        //ポーズ
        if (state == 2)
        {
            // The pause window is closed only while checkFinish still reports false, so a window
            // that has already finished on its own is not closed a second time.
            if (!uiOptionWindow.checkFinish())
            {
                uiOptionWindow.close();
            }
        } else

        //出撃準備
        if (state == 3)
        {
            if (!uiSortiePrepareWindow.checkFinish())
            {
                // Leaving sortie preparation for STATE_WAIT_SCENE_OUT leaves the window up and
                // lays a new fade object over the UI panel, called with 0.8, 0 and 1. That state's
                // entry also starts a 0.8 second wait. Any other next state hides the window and
                // reverses the shared fade that was started on entry.
                if (_state != STATE_WAIT_SCENE_OUT)
                {
                    uiSortiePrepareWindow.setActive(false);
                    fade.fadeOut();
                } else
                {
                    // The fade object is parented to the global UI panel rather than to this
                    // object, so it belongs to that panel's hierarchy, not to the map.
                    var fadeObject = NGUIFadeObject.CreateObject(GlobalData.Get().uiPanel.gameObject);
                    fadeObject.fadeIn(0.8f, 0f, 1f);
                }
            } else
            if (2 <= sortieNumberMax)
            {
                // If the window had already finished, the fade is still reversed when two or more
                // units may sortie, because that is the case in which the entry of state 3 opened
                // the window and faded in.
                fade.fadeOut();
            }
        } else

        //ユニット配置
        if (state == 4)
        {
            // Leaving unit placement closes the banner and moves it back to 170 below half the
            // screen height. Entry had placed it at 34 below, so with a height of 1136 it goes
            // from y 534 back to y 398.
            titleWindow.close();
            Util.set_y(titleWindow.gameObject, GlobalData.Get().screenHeight / 2f - 170f);
            // The info window is closed but the reference is kept. The input state's entry closes
            // it again before making its own.
            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
            }
            // Dropping the selected map object, the tile flashes and drag mode 0 leaves no
            // placement highlight behind when the turn starts.
            selectMapObject = null;
            offFlashMapChipAll();
            dragArea.setState(0);
            // The cancel button made on entry is cancelled with no delay, and the field is cleared
            // so the next state that needs a cancel button can create its own.
            if (cancelButton != null)
            {
                cancelButton.cancel(0f);
                cancelButton = null;
            }
        } else
        if (state == 5 || state == 6 || state == 7 || state == 8 || state == 9
            || state == STATE_NEXT_UNIT || state == STATE_MOVE_MAP)
        {
        } else

        //入力募集
        if (state == STATE_INPUT_UNIT)
        {
            // Leaving input clears every tile flash that setMovePossibleAlly drew on entry. It
            // then closes the info window and releases it, unlike unit placement, which only
            // closes it.
            offFlashMapChipAll();
            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
                uiUnitInfoWindow = null;
            }
            // The terrain window opened on entry to input is closed here, whatever the next state
            // is.
            uiTerrainWindow.close();
        } else

        //移動
        if (state == STATE_MOVE_UNIT || state == STATE_MOVE_UNIT_ATTACK)
        {
            // Leaving either move state clears the acting unit's queued next map chip, so the path
            // built for this move does not carry into the next state.
            actionUnit.clearNextMapChip();
        } else

        //コマンドメニュー
        if (state == STATE_COMMAND_ATTACK)
        {
            // Leaving the command menu removes the flashes drawn by areaDrawUnit and
            // drawAttackRange. The menu is closed through CloseNonAnime only while checkClose
            // reports it is still open.
            offFlashMapChipAll();
            if (!uiUnitCommandWindow.checkClose())
            {
                uiUnitCommandWindow.CloseNonAnime();
            }
            // The terrain window may not have been opened by the command menu entry, because that
            // depends on the layout test there. It is closed in either case.
            uiTerrainWindow.close();
        } else
        if (state == STATE_COMMAND_ACTION_ORDER || state == STATE_COMMAND_ORDER_CHANGE)
        {
        } else

        //アイテム一覧
        if (state == STATE_ITEM_LIST)
        {
            // Leaving the item list closes the hand item window if it is still running, recomputes
            // skill parameters because the held items may have changed, and reverses the fade
            // started on entry.
            if (!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            updataUnitSkillParam(false);
            fade.fadeOut();
        } else
        if (state == STATE_ITEM_USE_CONFIRM)
        {
        } else

        //交換アイテム選択
        if (state == STATE_ITEM_CHANGE_SELECT_UNIT)
        {
            // Leaving trade-partner selection removes the banner, the flashes on the partners'
            // tiles and the cancel button that entry created.
            titleWindow.close();
            offFlashMapChipAll();
            if (cancelButton != null)
            {
                cancelButton.cancel(0f);
                cancelButton = null;
            }
        } else

        //　アイテム交換
        if (state == STATE_ITEM_CHANGE)
        {
            // After a trade, both units' attack ranges are recomputed because weapons may have
            // moved between them. The skill parameters are refreshed and the entry fade is
            // reversed.
            if (!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            updataUnitSkillParam(false);
            actionUnit.updateAttackRange();
            changeItemTarget.updateAttackRange();
            fade.fadeOut();
        } else
        if (state == STATE_ENEMY_AI_WAIT)
        {
        } else

        //　移動
        if (state == STATE_ENEMY_AI_MOVE)
        {
            // Leaving the enemy AI move clears every flash, including the flash of 3 placed on the
            // actor during STATE_ENEMY_AI_WAIT.
            offFlashMapChipAll();
        } else
        if (state == STATE_ENEMY_AI_ATTACK)
        {
        } else

        //ユニット詳細ウィンドウ
        if (state == STATE_UNIT_INFO)
        {
            // Leaving unit info both closes and releases the info window created on entry.
            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
                uiUnitInfoWindow = null;
            }
        } else
        if (state == STATE_UNIT_INFO_BACK)
        {
        } else

        //詳細情報
        if (state == STATE_UNIT_INFO_DETAIL)
        {
            // Leaving the detail view undoes its entry: the action window comes back, the fade is
            // reversed and the skill parameters are refreshed.
            updataUnitSkillParam(false);
            uiActWindow.setActive(true);
            fade.fadeOut();
        } else
        if (state == STATE_UNIT_EQUIP_WEAPON_INFO)
        {
        } else

        //武器選択
        if (state == STATE_UNIT_WEAPON_SELECT)
        {
            // Leaving weapon selection closes the weapon window if checkClose reports it open.
            // Both units' flashes, set to 3 and 1 on entry, are reset with -1, the value the input
            // state tests for as "no active flash".
            if (!uiWeaponChangeWindow.checkClose())
            {
                uiWeaponChangeWindow.close();
            }
            actionUnit.setMapChipFlash(-1, 0f);
            attackTargetUnit.setMapChipFlash(-1, 0f);
        } else
        if (state == STATE_UNIT_COUNTER_SELECT)
        {
            // Counter selection does not turn off the drag area on entry, so its exit does that
            // before it closes the window and clears both flashes.
            dragArea.setState(0);
            if (!uiWeaponChangeWindow.checkClose())
            {
                uiWeaponChangeWindow.close();
            }
            actionUnit.setMapChipFlash(-1, 0f);
            attackTargetUnit.setMapChipFlash(-1, 0f);
        } else

        //　杖武器選択
        if (state == STATE_UNIT_CANE_SELECT)
        {
            // Leaving staff selection mirrors weapon selection, but closes the staff window
            // instead of the weapon window.
            dragArea.setState(0);
            if (!uiCaneChangeWindow.checkClose())
            {
                uiCaneChangeWindow.close();
            }
            actionUnit.setMapChipFlash(-1, 0f);
            attackTargetUnit.setMapChipFlash(-1, 0f);
        } else

        //　攻撃する
        if (state == STATE_UNIT_ATTACK_SELECT)
        {
            // Leaving target selection removes the attack range flashes, the question banner and
            // the cancel button made on entry.
            offFlashMapChipAll();
            titleWindow.close();
            if (cancelButton != null)
            {
                cancelButton.cancel(0f);
                cancelButton = null;
            }
        } else

        //　回復
        if (state == STATE_UNIT_HEAL_SELECT)
        {
            // Leaving heal target selection clears the same three things that attack selection
            // clears.
            offFlashMapChipAll();
            titleWindow.close();
            if (cancelButton != null)
            {
                cancelButton.cancel(0f);
                cancelButton = null;
            }
        } else
        if (state == STATE_NPC_BATTLE_WAIT)
        {
            // The NPC battle wait flashed both combatants with 1 on entry, so all flashes are
            // cleared when it is left.
            offFlashMapChipAll();
        } else
        if (state == STATE_BATTLE_RESULT || state == STATE_BATTLE_RESULT_EXP_LEARNING
            || state == STATE_BATTLE_DEAD || state == STATE_BATTLE_RESULT_2)
        {
        } else

        //バトル終了後
        if (state == STATE_BATTLE_END)
        {
            // The battle scene is torn down here only if it was actually shown, that is when
            // animation skip is off or this is a scripted event battle. If the animation was
            // skipped, only the open height of the battle window is reset.
            if (UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag)
            {
                battleManager.setActive(false);
                // When the battle used its own BGM, it is stopped. The field BGM then resumes with
                // a 0.5 argument, unless the battle killed a growing allied unit. In that case the
                // field tune stays off, and the death screen entry plays BGM_SAD_PIANO instead.
                if (!battleBgmSkipFlag)
                {
                    soundManager.stopBgm();
                    var resumeBgmFlag = true;
                    if (!battleHealFlag)
                    {
                        // A kill is judged from the net totals: for example, a target with hpNow
                        // 12 and damageDefenseAll 15 counts as lethal. Healing battles skip this
                        // test, so the field BGM always resumes after them.
                        if (attackTargetUnit.hpNow <= damageDefenseAll && attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ALLY && attackTargetUnit.growFlag)
                        {
                            resumeBgmFlag = false;
                        } else
                        if (actionUnit.hpNow <= damageAttackAll && actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY && actionUnit.growFlag)
                        {
                            resumeBgmFlag = false;
                        }
                    }
                    if (resumeBgmFlag)
                    {
                        soundManager.resumeBgmField(0.5f);
                    }
                }
            } else
            {
                // With the animation skipped, the window height is reset directly, because the
                // close step above never ran.
                battleWindowOpenHeight = 0f;
            }
        } else
        if (state == STATE_BATTLE_KEGA)
        {
        } else

        //ゲームオーバー
        if (state == STATE_BATTLE_KEGA_2)
        {
            // The game-over window's entry faded in only when checkFadeIn was true. The same
            // condition guards the fade-out here.
            if (fade.checkFadeIn())
            {
                fade.fadeOut();
            }
        } else
        if (state == STATE_UNIT_END || state == STATE_UNIT_END_CHECK || state == STATE_UNIT_DEAD
            || state == STATE_UI_ACTIVE_ICON_WAIT || state == STATE_STAGE_START || state == STATE_STAGE_CLEAR
            || state == STATE_STAGE_CLEAR_REWARD_CONNECT || state == STATE_STAGE_CLEAR_REWARD_LOAD
            || state == STATE_STAGE_CLEAR_REWARD_WINDOW || state == STATE_USER_RANK_UP
            || state == STATE_USER_RANK_UP_2 || state == STATE_GAMEOVER)
        {
        } else

        //ゲームオーバーウインドウ
        if (state == STATE_GAMEOVER_WINDOW)
        {
            // Leaving the game-over window reverses the fade shared with its dialogs. The continue
            // and give-up dialogs fade out only when they do not return to this window.
            fade.fadeOut();
        } else
        if (state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE || state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2)
        {
        } else

        //アイテム保持制限ウインドウ
        if (state == STATE_UNIT_ITEM_HAND_OVER_WINDOW)
        {
            // Leaving the hand-over window closes its title and the hand item window. The treasure
            // unit's attack range is recomputed because items may have been moved out of its
            // hands.
            nguiTitleWindow.close();
            if (!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            // Held items feed updateAttackRange, so this runs after the window closes and the
            // hand-over choice is final.
            treasureUnit.updateAttackRange();
        } else

        //アイテムを倉庫へ送る
        if (state == STATE_UNIT_ITEM_SEND_STORAGE)
        {
            // Reverses the fade used while the items that did not fit were sent to storage.
            fade.fadeOut();
        } else
        if (state == STATE_EVENT_ADV_START || state == STATE_EVENT_ADV_LOAD
            || state == STATE_EVENT_ADV || state == STATE_EVENT_ADV_END)
        {
        } else

        //ADV終了の待ち時間
        if (state == STATE_EVENT_ADV_END_2)
        {
            // The second argument passes !duringFadeFlag, the same expression used when the ADV
            // was activated on load, so deactivation follows the same fade handling.
            advManager.setActive(false, !duringFadeFlag);
        } else
        if (state == STATE_EVENT_MAP)
        {
        } else

        //移動完了まで待機
        if (state == STATE_EVENT_MAP_WAIT_UNIT_MOVE)
        {
            // If an event-driven walk is left early, the event unit's queued path is cleared.
            mapEventTargetUnitObject.clearNextMapChip();
        } else
        if (state == STATE_EVENT_MAP_MOVE_CAMERA || state == STATE_EVENT_UNIT_POP_MOVE || state == STATE_EVENT_UNIT_POP_WAIT)
        {
        } else

        //　説得開始ウインドウ
        if (state == STATE_EVENT_PERSUASION_WINDOW)
        {
            // Leaving the persuasion window closes it if it is still open and resets the flashes
            // of 3 and 1 that entry put on the persuader and the target.
            if (!uiPersuasionWindow.checkClose())
            {
                uiPersuasionWindow.close();
            }
            actionUnit.setMapChipFlash(-1, 0f);
            persuasionUnit.setMapChipFlash(-1, 0f);
        } else
        if (state == STATE_EVENT_PERSUASION_START || state == STATE_EVENT_PERSUASION_SUCCESS
            || state == STATE_EVENT_PERSUASION_FAIL_1 || state == STATE_EVENT_PERSUASION_FAIL_2
            || state == STATE_EVENT_PERSUASION_FAIL_3 || state == STATE_EVENT_PERSUASION_LEAVE)
        {
        } else

        //駒を選んでください
        if (state == STATE_EVENT_PERSUASION_SELECT_TARGET)
        {
            // Leaving persuasion target selection removes the banner, every flash on the
            // candidates and the cancel button.
            titleWindow.close();
            offFlashMapChipAll();
            if (cancelButton != null)
            {
                cancelButton.cancel(0f);
                cancelButton = null;
            }
        } else

        //チャプタークリア後の選択ステージウインドウ
        if (state == STATE_EVENT_DIALOG_STAGE_CONTINUE_1)
        {
            // Reverses the fade that the stage-continue window's entry started when checkFadeIn
            // was true.
            fade.fadeOut();
        } else
        if (state == STATE_EVENT_DIALOG_STAGE_CONTINUE_2)
        {
        } else

        //コンティニューゴールド支払いウインドウ
        if (state == STATE_CONTIUNE_DIALOG_1)
        {
            // The payment dialog keeps its fade unless the next step is the continue connection.
            // In that case the fade is reversed, but only while checkFinish reports the fade as
            // unfinished.
            if (_state == STATE_CONNECT_CONTINUE && !fade.checkFinish())
            {
                fade.fadeOut();
            }
        } else
        if (state == STATE_CONTIUNE_EFFECT)
        {
        } else
        if (state == STATE_GAMEOVER_CONTINUE_DIALOG)
        {
            // Going back to the game-over window keeps the current fade, because that window
            // shares it. Any other next state fades out.
            if (_state != STATE_GAMEOVER_WINDOW)
            {
                fade.fadeOut();
            }
        } else
        if (state == STATE_GAMEOVER_GIVEUP_DIALOG)
        {
            // Same rule as the continue dialog: the fade survives only when the game-over window
            // comes next.
            if (_state != STATE_GAMEOVER_WINDOW)
            {
                fade.fadeOut();
            }
        } else
        if (state == STATE_CONNECT_STAGE_CLEAR || state == STATE_CONNECT_STAGE_CLEAR_2
            || state == STATE_CONNECT_CONTINUE || state == STATE_CONNECT_PERSUATION_GOLD_USE
            || state == STATE_WAIT_LOAD_CONTINUE)
        {
        } else

        //攻撃キャラクターをロードする
        if (state == STATE_WAIT_LOAD_ALLY_BATTLE_UNIT)
        {
            // The loading text from state 1 may still exist when ally battle units are loaded. It
            // is destroyed when this load state ends, and the field is nulled so it cannot be
            // destroyed twice.
            if (textLoading != null)
            {
                Destroy(textLoading.gameObject);
                textLoading = null;
            }
        } else
        if (state == STATE_VS_PLAYER_WAIT_1 || state == STATE_VS_PLAYER_WAIT_2
            || state == STATE_VS_PLAYER_DRAW || state == STATE_VS_SORTIE_WAIT)
        {
        } else
        if (state == STATE_VS_WAIT_LOAD_BATTLE_UNIT)
        {
            // The versus turn banner created at STATE_VS_SORTIE_WAIT is destroyed once the battle
            // units have loaded.
            if (nguiVsEnemyTurn != null)
            {
                Destroy(nguiVsEnemyTurn.gameObject);
                nguiVsEnemyTurn = null;
            }
        } else
        if (state == STATE_VS_ACTION_WAIT)
        {
            // The banner created when STATE_VS_ACTION_WAIT was entered is destroyed when that
            // state is left.
            if (nguiVsEnemyTurn != null)
            {
                Destroy(nguiVsEnemyTurn.gameObject);
                nguiVsEnemyTurn = null;
            }
        }

        // Every exit branch above saw the old value and every entry branch below sees the new one.
        // Moving this assignment would make the exit and entry logic run for the same state.
        state = _state;

        //画面
        if (state == 0)
        {
            // The opening state only waits one second. The driver that polls waitTime lives
            // elsewhere.
            waitTime = WaitTimeObject.startTime(1f);
        } else
        if (state == 1)
        {
            // State 1 starts the stage load from zero: the load step counter and the asset bundle
            // flag are reset, a loading text is placed on the UI panel, and the previous win and
            // lose conditions are cleared.
            nextStageLoadState = 0;
            assetbundleLoadFlg = false;
            textLoading = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
            clearWinLoseCondition();
        } else

        //ポーズ
        if (state == 2)
        {
            // A non-negative uniqueTitleMessageSetId is an index into the stage string list, used
            // as the pause window's title. Negative means no custom title, and null is passed
            // instead.
            if (0 <= uniqueTitleMessageSetId)
            {
                uiOptionWindow.setTitleMessage(GlobalData.Get().stageData.strList[uniqueTitleMessageSetId]);
            } else
            {
                uiOptionWindow.setTitleMessage(null);
            }
            // The window opens in the mode held by optionType, and map dragging is turned off for
            // the length of the pause.
            uiOptionWindow.open(optionType);
            dragArea.setState(0);
        }else

        //出撃準備
        if (state == 3)
        {
            // Entering sortie preparation forgets the acting unit and purges dead units. The list
            // is walked from the end so that Remove does not shift an unvisited entry. For [A,
            // B(dead), C], index 2 sees C, index 1 removes B, and index 0 still sees A.
            actionUnit = null;

            for (var i = unitList.Count - 1; 0 <= i; i--)
            {
                if (unitList[i].checkDead())
                {
                    var unitObject = unitList[i];
                    unitList.Remove(unitObject);
                    // Units with deadAfterFlag are only hidden, so their objects survive. All
                    // other dead units are fully destroyed with destroyAll.
                    if (unitObject.deadAfterFlag)
                    {
                        unitObject.gameObject.SetActive(false);
                    } else
                    {
                        unitObject.destroyAll();
                    }
                }
            }

            // The action window is hidden for the whole preparation phase.
            uiActWindow.setActive(false);

            // A paused preparation window, for example one left for the detail view, is
            // reactivated instead of reopened, so its contents are kept.
            if (uiSortiePrepareWindow.checkPause())
            {
                uiSortiePrepareWindow.setActive(true);
                fade.fadeIn();
            }else
            if (2 <= sortieNumberMax)
            {
                // The window opens fresh only when two or more units may sortie.
                uiSortiePrepareWindow.open();
                fade.fadeIn();
            }else
            {
                // With a sortie limit below two and no paused window, no choice is offered: the
                // legion's unit at index 0 is marked to sortie directly.
                UserLegionData.Get().getUnitData(0).sortieFlag = true;
            }
        }else

        //ユニット配置
        if (state == 4)
        {
            // The banner sits 34 below the top half-height during placement, and the exit of state
            // 4 moves it back to 170 below. The text reads "Please place your units".
            Util.set_y(titleWindow.gameObject, GlobalData.Get().screenHeight / 2f - 34f);
            titleWindow.setTextTitle("ユニットを配置してください");
            titleWindow.open();

            // Units are placed automatically first, and then the area they may be moved within is
            // marked.
            unitMapAutoSet();
            setMapUnitArea();

            // Drag mode 1 is the mode the input and unit info states also use for map interaction.
            dragArea.setState(1);

            // Every unit and every map object gets an active collider so that it can be picked
            // during placement.
            for (var i = 0; i < unitList.Count; i++)
            {
                unitList[i].setUnitMapChipCollider();
            }
            for (var i = 0; i < mapObjectList.Count; i++)
            {
                mapObjectList[i].getMapChipObject().setActiveCollider(true);
            }

            // Skill parameters are recomputed after placement, because positions can affect them,
            // and then drawn on every unit.
            updataUnitSkillParam(false);
            drawSkillAll();


            // The cancel button is created at x -267, 50 units above the bottom edge (y =
            // -screenHeight/2 + 50, so -518 for a height of 1136). It is passed STATE_MOVE_MAP as
            // its second argument, and its release calls onCancelButton.
            cancelButton = UiUnitCommandButton.CreateObject(gameObject, STATE_MOVE_MAP, -267f, -GlobalData.Get().screenHeight / 2f + 50);
            MyEventListener.Get(cancelButton.gameObject).onUp = onCancelButton;
            cancelButton.open(0);
        }else

        //ターン開始 味方ターン
        if (state == 5)
        {
            // A new allied turn raises the turn counter and shows it. On ranking stages the
            // separate rankingAllTurn counter also grows, and STATE_RANKING_DRAW reports it.
            turn++;
            uiActiveBattleWindow.setTurnNumber(turn);

            if (GlobalData.Get().rankingStageType != 0)
            {
                rankingAllTurn++;
            }
            // The action point cost of one action is staged in payActTemp. The act-pay connection
            // states later add it into payActPost.
            payActTemp = UserLegionData.Get().oneActionAct.Value;

            // Dead units are purged before the turn begins. The loop walks backward for the same
            // reason as in sortie preparation, and deadAfterFlag again decides between hiding and
            // destroying.
            for (var i = unitList.Count - 1; 0 <= i; i--)
            {
                if (unitList[i].checkDead())
                {
                    var unitObject = unitList[i];
                    unitList.Remove(unitObject);
                    if (unitObject.deadAfterFlag)
                    {
                        unitObject.gameObject.SetActive(false);
                    } else
                    {
                        unitObject.destroyAll();
                    }
                }
            }
            // Units waiting to appear are released, and every remaining unit runs turnInit.
            for (var i = 0; i < unitList.Count; i++)
            {
                if (unitList[i].getAppearWaitFlag())
                {
                    unitList[i].setAppearWaitFlag(false);
                }
                unitList[i].turnInit();
            }

            // Every enemy on the reborn list has doFlag cleared for the new turn.
            for (var i = rebornEnemyList.Count - 1; 0 <= i; i--)
            {
                rebornEnemyList[i].doFlag = false;
            }

            // Skill parameters are refreshed after the purge and turnInit, so they reflect who is
            // still on the map.
            updataUnitSkillParam(false);

            // The pause is scaled by game speed: 0.3 seconds at speed 1, 0.15 seconds at speed 2.
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);

            // activeIndex is reset to the start of unitList. The command menu's next-unit search
            // and the order change state both work from this index.
            activeIndex = 0;
            turnEndSelectFlag = false;
        }else
        if (state == 6)
        {
        }else

        //UI表示
        if (state == 7)
        {
            waitTime = WaitTimeObject.startTime(0.8f);
        }else

        //　アイコンアニメーション待機
        if (state == 8)
        {
            waitTime = WaitTimeObject.startTime(0.4f);
        }else
        if (state == 9)
        {
        }else

        //次のユニット
        if (state == STATE_NEXT_UNIT)
        {
            // The icon row is refreshed only when a map event has added a unit, and the flag is
            // cleared so the refresh happens once.
            if (mapEventNewUnit)
            {
                uiActiveBattleWindow.setIconState();
                mapEventNewUnit = false;
            }
        }else

        //マップ移動
        if (state == STATE_MOVE_MAP)
        {
            // deadUnit is cleared, and the camera scrolls to the acting unit's tile over 0.7
            // seconds divided by game speed.
            deadUnit = null;
            setMapMove(actionUnit.getNowMapChip().posX, actionUnit.getNowMapChip().posY, 0.7f / GlobalData.Get().gameSpeed);
        }else

        //ユニット回復処理
        if (state == STATE_UNIT_HEALING)
        {
            // Before each unit's turn, interrupt data may be saved. interruptFlag 1 is only
            // advanced to 2, which STATE_CONNECT_ACT_PAY reads later. A manually controlled unit
            // saves and sets interruptSaveFlag, unless the turn-end choice has already been made.
            // The next automatic unit then saves once more and clears the flag.
            if (interruptFlag == 1)
            {
                interruptFlag = 2;
            }else
            if (!actionUnit.autoFlag && !turnEndSelectFlag)
            {
                saveInterruptData(0, saveInterruptDataForcingFlag);
                interruptSaveFlag = true;
            }else
            if (interruptSaveFlag)
            {
                saveInterruptData(0, saveInterruptDataForcingFlag);
                interruptSaveFlag = false;
            }

            // The queue of pre-action effects is rebuilt from empty for each unit. Every living
            // unit's skill id list is refreshed first, so the skill checks below see the current
            // state.
            actionBeforEffectList.Clear();

            for (var i = 0; i < unitList.Count; i++)
            {
                if (!unitList[i].checkDead())
                {
                    unitList[i].updataSkillIdList(true);
                }
            }
            // turnOnceEffectFlag is set at the end of this branch. If it is already set, no
            // healing, damage or status ticks are applied again, and waitTime is nulled.
            if (actionUnit.turnOnceEffectFlag)
            {
                waitTime = null;
            }else
            {

                // A healing tile queues a type 0, valueType 0 entry whose value is the constant
                // STATE_UNIT_INFO_BACK.
                if (actionUnit.getNowMapChip().checkHealing())
                {
                    var actionBeforEffect = new ActionBeforEffect();
                    actionBeforEffect.type = 0;
                    actionBeforEffect.valueType = 0;
                    actionBeforEffect.value = STATE_UNIT_INFO_BACK;

                    actionBeforEffectList.Add(actionBeforEffect);
                }

                // Two self-heal skills are summed, for example 5 and 3 give 8. A type 0 entry
                // carrying the sum is queued only if the sum is above zero.
                var healValue = actionUnit.checkSkillSelfHeal();
                healValue += actionUnit.checkSkillSelfHeal_2();

                if (0 < healValue)
                {
                    var actionBeforEffect = new ActionBeforEffect();
                    actionBeforEffect.type = 0;
                    actionBeforEffect.valueType = 0;
                    actionBeforEffect.value = healValue;

                    actionBeforEffectList.Add(actionBeforEffect);
                }

                // An area ally-heal skill queues a type 2 entry that carries no value.
                if (actionUnit.checkSkillAreaAllyHeal())
                {
                    var actionBeforEffect = new ActionBeforEffect();
                    actionBeforEffect.type = 2;

                    actionBeforEffectList.Add(actionBeforEffect);
                }
                // Turn damage starts from the skill result. Poison adds poisonDamage and uses up
                // one poison turn.
                var damageValue = actionUnit.checkSkillTurnDamage();

                if (actionUnit.poisonFlag)
                {
                    damageValue += actionUnit.poisonDamage;
                    actionUnit.poisonTurn--;
                }

                // Stun lasts while stanTurn stays above zero after this decrement. From 2 the
                // count drops to 1 and a type 3 entry is queued; on the next turn it drops to 0,
                // the stun is lifted and no entry is queued.
                if (actionUnit.stanFlag)
                {
                    actionUnit.stanTurn--;
                    if (actionUnit.stanTurn <= 0)
                    {
                        actionUnit.setStan(false);
                    } else
                    {
                        var actionBeforEffect = new ActionBeforEffect();
                        actionBeforEffect.type = 3;

                        actionBeforEffectList.Add(actionBeforEffect);
                    }
                }

                // Blindness only counts down here and is lifted at 0. It queues no entry.
                if (actionUnit.darkFlag)
                {
                    actionUnit.darkTurn--;
                    if (actionUnit.darkTurn <= 0)
                    {
                        actionUnit.setDark(false);
                    }
                }

                //地形ダメージ
                if (mapChipDamageDataList != null)
                {
                    // Terrain damage has two totals. Entries with a negative mapChipId add to the
                    // map-wide total M; entries whose chip id matches the unit's tile add to U. If
                    // any tile-specific entry matched, U is used and M is ignored; otherwise M is
                    // used if present.
                    var damageValueM = 0;
                    var damageValueU = 0;

                    var mapChipFlag = false;
                    var damageFlag = false;
                    for (var i = 0; i < mapChipDamageDataList.Count; i++)
                    {
                        // Entries with damageType 0 or below are ignored.
                        if (0 < mapChipDamageDataList[i].damageType)
                        {
                            //地形ダメージ軽減スキル
                            var skillData = actionUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_TERRAIN_CUT_DAMAGE);
                            // skillDamageCut is the percentage of damage that remains. A terrain
                            // cut skill applies when its param[0] is 0 or equals this entry's
                            // damage type, and lowers the percentage by param[1].
                            var skillDamageCut = 100;

                            if (skillData.type == SkillTypeDefine.SKILL_TYPE_TERRAIN_CUT_DAMAGE)
                            {
                                if (skillData.param[0] == 0 || skillData.param[0] == mapChipDamageDataList[i].damageType)
                                {
                                    skillDamageCut -= skillData.param[1];
                                }
                            }
                            if (mapChipDamageDataList[i].mapChipId < 0)
                            {
                                // Integer arithmetic rounds down: 20 damage with a 25 cut gives
                                // 20*75/100 = 15, and 7 damage gives 525/100 = 5.
                                damageValueM += ((mapChipDamageDataList[i].damageValue * skillDamageCut) / 100);
                                mapChipFlag = true;
                            }
                            // This match test runs for every entry, including map-wide ones, and
                            // only then decides between U and M.
                            if (actionUnit.getNowMapChip().checkMapChipId(mapChipDamageDataList[i].mapChipId))
                            {
                                damageValueU += ((mapChipDamageDataList[i].damageValue * skillDamageCut) / 100);
                                damageFlag = true;
                            }
                        }
                    }
                    if (damageFlag)
                    {
                        damageValue += damageValueU;
                    }else
                    if (mapChipFlag)
                    {
                        damageValue += damageValueM;
                    }
                }

                // Skill, poison and terrain damage are combined into one type 1 entry, and only
                // when the total is positive.
                if (0 < damageValue)
                {
                    var actionBeforEffect = new ActionBeforEffect();
                    actionBeforEffect.type = 1;
                    actionBeforEffect.valueType = 0;
                    actionBeforEffect.value = damageValue;

                    actionBeforEffectList.Add(actionBeforEffect);
                }
            }

            // The warp index is reset to -1 for the new unit.
            mapWarpIndex = -1;

            // The flag is set even when no effect was queued, so the unit is treated as processed
            // for the turn. Items left in sendItemList from earlier are dropped.
            actionUnit.turnOnceEffectFlag = true;
            if (sendItemList != null)
            {
                sendItemList.Clear();
            }
        }else

        //入力募集
        if (state == STATE_INPUT_UNIT)
        {
            // A pending pause interrupts input. The flag is cleared, input is remembered as the
            // state to return to, and setState is called again for the resume connection. This
            // call then still runs the tutorial check, reading state as the nested call left it.
            if (pauseFlag != 0)
            {
                pauseFlag = 0;
                setBackState(STATE_INPUT_UNIT);
                setState(STATE_RESUME_CONNECT_START);
            }else
            {
                // The map camera and the screen's drag area move with the map panel that map dragging
                // pans: they hang on it where they stand.
                cameraOther.transform.parent = panelMap.transform;
                dragArea.transform.parent = panelMap.transform;
                // Drag mode 1 allows map interaction while input is awaited, and the active battle
                // window is shown again.
                dragArea.setState(1);
                uiActiveBattleWindow.setActive(true);
                // The acting unit's reachable tiles are drawn with the arguments false and true.
                // Its exit state clears them again with offFlashMapChipAll.
                setMovePossibleAlly(actionUnit, false, true);

                // Colliders are turned on only for map objects of type id 0 whose chip shows no
                // flash (-1). Flashed chips are left as they are.
                for (var i = 0; i < mapObjectList.Count; i++)
                {
                    if (mapObjectList[i].getTypeId() == 0
                      && mapObjectList[i].getMapChipObject().getActiveFlashType() == -1)
                    {
                        mapObjectList[i].getMapChipObject().setActiveCollider(true);
                    }
                }

                // The trade flag and the pending-drop fields are reset to their "nothing" values.
                // STATE_UNIT_ITEM_DROP tests dropItemTreasureId at -1 and dropItemItemType at 0
                // for this.
                uiUnitHandItemWindow.setChangeFlag(false);
                dropItemTreasureId = -1;
                dropItemItemType = 0;

                // Walking speed is reset to 100 each time input starts for a unit.
                actionUnit.setMoveSpeed(100);

                // The previous info window is closed before a new one is made for the acting unit
                // with the flags true, false and true. layerUp then raises it.
                if (uiUnitInfoWindow != null)
                {
                    uiUnitInfoWindow.close();
                }

                uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(layerUi, actionUnit, true, false, true);
                uiUnitInfoWindow.layerUp();

                // Skills are recomputed and drawn before the terrain window opens on the unit's
                // current tile.
                updataUnitSkillParam(false);
                drawSkillAll();

                uiTerrainWindow.open(actionUnit.getNowMapChip());
            }
        }else

        //移動
        if (state == STATE_MOVE_UNIT || state == STATE_MOVE_UNIT_ATTACK)
        {
            // Starting a move hides the skill icons, stops dragging, hides the icon row and resets
            // its icon positions, so nothing can be tapped while the unit walks.
            noDrawSkillAll();

            dragArea.setState(0);
            uiActiveBattleWindow.setActive(false);
            uiActiveBattleWindow.initIconPos();

            // The tile the unit leaves from is recorded as its start chip before it begins
            // walking.
            actionUnit.setStartMapChip(actionUnit.getNowMapChip());

            actionUnit.setState(UnitObject.STATE_WALK);

            // The camera scrolls over 2 seconds to the last chip of the path, but only if
            // getMapChipMoveEnd returned one.
            var target = actionUnit.getMapChipMoveEnd();
            if (target != null)
            {
                setMapMove(target.posX, target.posY, 2f);
            }
        }else

        //コマンドメニュー
        if (state == STATE_COMMAND_ATTACK)
        {
            // Builds the command menu. Each flag shows a button, and commandNum counts buttons for
            // layout, starting at 2. Every command found below adds 1, and the total decides
            // whether the terrain window fits.
            areaDrawUnit();

            var commandAttackFlag = false;
            var commandMoveFlag = true;
            var commandItemFlag = true;
            var commandMapFlag = true;
            var commandEventFlag = false;
            var commandTalkFlag = false;
            var commandPersuasionFlag = false;
            var commandCallEventFlag = false;
            var commandHealFlag = false;
            var commandMedicalFlag = false;
            var commandItemChangeFlag = false;
            var commandChestFlag = false;
            var commandNextUnitFlag = false;
            var commandVictoryFlag = false;
            var commandStepFlag = false;
            var commandExamineTriggerFlag = false;

            var commandNum = 2;

            // The attack, heal and medical commands each need a target list that exists and is not
            // empty. A null list and an empty list both hide the command.
            drawAttackRange(false);

            if (attackTargetList != null)
            {
                if (0 < attackTargetList.Count)
                {
                    commandAttackFlag = true;
                    commandNum += 1;
                }
            }
            if (healTargetList != null)
            {
                if (0 < healTargetList.Count)
                {
                    commandHealFlag = true;
                    commandNum += 1;
                }
            }
            if (medicalTargetList != null)
            {
                if (0 < medicalTargetList.Count)
                {
                    commandMedicalFlag = true;
                    commandNum += 1;
                }
            }

            // Once a trade has been done this action (change flag set), the item command is turned
            // off but still adds to commandNum. Otherwise changeItemList fills
            // changeItemTargetList, and trade is offered if it is not empty.
            if (uiUnitHandItemWindow.getChangeFlag())
            {
                commandItemFlag = false;
                commandNum += 1;
            }else
            {
                changeItemList(actionUnit);
                if (0 < changeItemTargetList.Count)
                {
                    commandItemChangeFlag = true;
                    commandNum += 1;
                }
            }

            // Every adjacent unit is checked for talk and persuasion. The first unit with a talk
            // event sets talkAdvId, adds talk, removes attack and stops the scan, so units later
            // in the list are never tested for persuasion.
            talkAdvId = -1;
            var findUnitList = actionUnit.getAdjacentUnitList(-1);
            // persuasionUnitList is reused from the previous menu, or created on first use, so it
            // holds only this menu's candidates.
            if (persuasionUnitList != null)
            {
                persuasionUnitList.Clear();
            }else
            {
                persuasionUnitList = new List<UnitObject>();
            }

            for (var i = 0; i < findUnitList.Count; i++)
            {
                var talkId = actionUnit.checkTalkEvent(findUnitList[i].getMapUnitId());

                if (0 <= talkId)
                {
                    talkAdvId = talkId;
                    commandTalkFlag = true;
                    commandNum += 1;
                    commandAttackFlag = false;
                    break;
                }
                // Persuasion is allowed only between two non-monsters or two monsters. Each
                // candidate is appended and adds 1 to commandNum, and persuasionUnit ends up as
                // the last candidate found.
                if (findUnitList[i].checkPersuasionEvent())
                {
                    if (!actionUnit.checkMonster() && !findUnitList[i].checkMonster())
                    {
                        persuasionUnit = findUnitList[i];
                        persuasionUnitList.Add(findUnitList[i]);
                        commandPersuasionFlag = true;
                        commandNum += 1;
                    }
                    if (actionUnit.checkMonster() && findUnitList[i].checkMonster())
                    {
                        persuasionUnit = findUnitList[i];
                        persuasionUnitList.Add(findUnitList[i]);
                        commandPersuasionFlag = true;
                        commandNum += 1;
                    }
                }
            }

            // A type 0 chest next to the unit can always be opened. A type 1 chest also needs
            // checkOpenChest on the unit. The chest is stored in chestOnMapChipObect for the open
            // action.
            var chest = actionUnit.getAdjacentChest();
            if (chest != null)
            {
                if (chest.getChestType() == 0)
                {
                    chestOnMapChipObect = chest;
                    commandChestFlag = true;
                    commandNum += 1;
                }else
                if (chest.getChestType() == 1 && actionUnit.checkOpenChest())
                {
                    chestOnMapChipObect = chest;
                    commandChestFlag = true;
                    commandNum += 1;
                }
            }

            // A tile with a non-negative ADV event id enables the event-call command.
            if (0 <= actionUnit.getNowMapChip().mapChipCallAdvEventId)
            {
                commandCallEventFlag = true;
                commandNum += 1;
            }

            // Next-unit is offered only when checkMove reports false and no trade has happened.
            // The scan starts at activeIndex: orderUnitNext is the first living, non-waiting unit
            // other than the actor, and orderUnitLast is the last such unit. If the actor is the
            // only one, next stays null and no command appears.
            if ((!actionUnit.checkMove() && !uiUnitHandItemWindow.getChangeFlag()))
            {
                orderUnitNext = null;
                orderUnitLast = null;
                for (var i = activeIndex; i < unitList.Count; i++)
                {
                    if (!unitList[i].checkDead()
                      && !unitList[i].getAppearWaitFlag())
                    {
                        if (orderUnitNext == null && actionUnit != unitList[i])
                        {
                            orderUnitNext = unitList[i];
                        }
                        orderUnitLast = unitList[i];
                    }
                }

                if (orderUnitNext != null
                  && orderUnitLast != null)
                {
                    commandNextUnitFlag = true;
                    commandNum += 1;
                }
            }
            // Step victory needs a map object on the unit's tile. If winStepTargetUnitMapId names
            // a unit, that unit must be a fellow. Object type ids 7 or 8 offer the victory
            // command, and a type id equal to STATE_ENEMY_AI_HEAL offers the step command.
            if (winConditionStep)
            {
                var winConditionStepTargetUnit = null as UnitObject;
                if (0 <= winStepTargetUnitMapId)
                {
                    winConditionStepTargetUnit = getUnitObjectTargetMapUnitId(winStepTargetUnitMapId);
                }

                var onmapChipObject = actionUnit.getNowMapChip().getMapObject();

                if (onmapChipObject != null)
                {
                    if (winConditionStepTargetUnit == null || winConditionStepTargetUnit.fellowFlag)
                    {
                        if (onmapChipObject.getTypeId() == 7 || onmapChipObject.getTypeId() == 8)
                        {
                            commandVictoryFlag = true;
                            commandNum += 1;
                        }else
                        if (onmapChipObject.getTypeId() == STATE_ENEMY_AI_HEAL)
                        {
                            commandStepFlag = true;
                            commandNum += 1;
                        }
                    }
                }
            }

            //コマンドイベント
            callTriggerEventId = getTriggerEventCall(actionUnit.getNowMapChip().posX, actionUnit.getNowMapChip().posY);
            if (0 <= callTriggerEventId)
            {
                commandCallEventFlag = true;
                commandNum += 1;
            }

            // An examine trigger on this tile stores its id in examineTriggerEventId and adds its
            // own command.
            examineTriggerEventId = getTriggerEventExamine(actionUnit.getNowMapChip().posX, actionUnit.getNowMapChip().posY);
            if (0 <= examineTriggerEventId)
            {
                commandExamineTriggerFlag = true;
                commandNum += 1;
            }
            // In gameModeType 1, next-unit, map and trade are removed after counting, so
            // commandNum still includes them.
            if (gameModeType == 1)
            {
                commandNextUnitFlag = false;
                commandMapFlag = false;
                commandItemChangeFlag = false;
            }

            // The sixteen flags are passed in a fixed positional order that must match the
            // parameters of setActive.
            uiUnitCommandWindow.setActive(commandAttackFlag, commandMoveFlag, commandItemFlag, commandMapFlag, commandEventFlag, commandTalkFlag, commandPersuasionFlag,
              commandCallEventFlag, commandHealFlag, commandMedicalFlag, commandItemChangeFlag, commandChestFlag, commandNextUnitFlag, commandVictoryFlag,
              commandStepFlag, commandExamineTriggerFlag);

            drawSkillAll();

            // The terrain window opens only if the top of the command stack stays below the base
            // line. For a height of 1136 the base is 78 and commandY is -518 + 80*commandNum, so 7
            // commands give 42 (window opens) and 8 give 122 (window stays closed).
            var commandY = -GlobalData.Get().screenHeight / 2f + 50 + (commandNum * 80);
            var commandBaseY = (GlobalData.Get().screenHeight / 2f) - 490;
            if (commandY < commandBaseY)
            {
                uiTerrainWindow.open(actionUnit.getNowMapChip());
            }

            // Tutorial step 1 moves on when move is available, and step 2 moves on when attack is
            // available. The new step values are the numbers of STATE_MOVE_MAP and
            // STATE_UNIT_HEALING.
            if (tutorialButtonState == 1)
            {
                if (commandMoveFlag)
                {
                    tutorialButtonState = STATE_MOVE_MAP;
                }
            }else
            if (tutorialButtonState == 2)
            {
                if (commandAttackFlag)
                {
                    tutorialButtonState = STATE_UNIT_HEALING;
                }
            }
        }else

        //行動順
        if (state == STATE_COMMAND_ACTION_ORDER)
        {
            // Shows the action order controls with three true flags.
            uiUnitCommandWindow.setActiveActionOrder(true, true, true);
        }else

        //行動順入れ替え
        if (state == STATE_COMMAND_ORDER_CHANGE)
        {
            // activeIndex is stepped back by one before unitListSort_2 reorders the list, then the
            // icons are redrawn. A short wait scaled by game speed follows.
            activeIndex--;
            unitListSort_2();
            uiActiveBattleWindow.setIconState();
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }else

        //アイテム一覧
        if (state == STATE_ITEM_LIST)
        {
            // The hand item window opens for the actor, and a fade starts that the item list's
            // exit reverses.
            uiUnitHandItemWindow.open(actionUnit);
            fade.fadeIn();
        }else

        //アイテム使用確認
        if (state == STATE_ITEM_USE_CONFIRM)
        {
            // The item is looked up by useItemIndex in useItemUnit's hands, and its master data
            // name goes into the prompt "Use 「name」?".
            var itemId = useItemUnit.getHandItemId(useItemIndex);
            var itemMasterData = ItemMasterData.Get(itemId);
            var itemName = itemMasterData.name;
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "「" + itemName + "」を使用しますか？", false, true);
        }else

        //交換アイテム選択
        if (state == STATE_ITEM_CHANGE_SELECT_UNIT)
        {
            // The banner asks "Who will you trade with?". Every trade candidate's tile is flashed
            // with 1 and gets a collider, so only those tiles can be picked.
            titleWindow.setTextTitle("誰と交換しますか？");
            titleWindow.open();
            offFlashMapChipAll();
            for (var i = 0; i < changeItemTargetList.Count; i++)
            {
                var mapChip = changeItemTargetList[i].getNowMapChip();
                mapChip.setActiveFlash(1, 0f);
                mapChip.setActiveCollider(true);
            }

            // This cancel button uses 3 as its second argument and sits at x 40, the same setup
            // used by attack, heal and persuasion target selection.
            cancelButton = UiUnitCommandButton.CreateObject(gameObject, 3, 40, -GlobalData.Get().screenHeight / 2f + 50);
            MyEventListener.Get(cancelButton.gameObject).onUp = onCancelButton;
            cancelButton.open(0);
        }else

        //　アイテム交換
        if (state == STATE_ITEM_CHANGE)
        {
            // The trade window opens with the actor and the chosen partner, behind a fade.
            uiUnitHandItemWindow.open(actionUnit, changeItemTarget);
            fade.fadeIn();
        }else

        //敵AI
        if (state == STATE_ENEMY_AI_WAIT)
        {
            // Enemy AI turn begins: skills are drawn and the actor is flashed with 3. The route
            // data on every tile of the map (rows, then cells) is cleared before the
            // searchUnitRoute coroutine starts. The move state's movePower checks read this route
            // data.
            drawSkillAll();

            actionUnit.setMapChipFlash(3, 0f);

            // searchUnitRouteFlg is cleared before the coroutine starts. The route search runs
            // across frames while the short wait counts down.
            searchUnitRouteFlg = false;
            for (var y = 0; y < map.Count; y++)
            {
                for (var x = 0; x < map[y].Count; x++)
                {
                    map[y][x].routeObject.clear();
                }
            }

            StartCoroutine(searchUnitRoute(actionUnit));

            waitTime = WaitTimeObject.startTime(0.1f / GlobalData.Get().gameSpeed);
        }else

        //　移動
        if (state == STATE_ENEMY_AI_MOVE)
        {
            //ターゲット先の設定
            var moveTargetUnit = null as UnitObject;
            // The AI move target is chosen in this order: a specific map unit id, then a unit id,
            // then, only if no target chip is set, the next patrol route chip.
            var moveTargetMapChip = actionUnit.moveTargetMapChip;

            if (0 <= actionUnit.moveTargetUnitMapId)
            {
                moveTargetUnit = getMapUnitIdObject(actionUnit.moveTargetUnitMapId);
            }else
            if (0 <= actionUnit.moveTargetUnitId)
            {
                moveTargetUnit = getUnitIdObject(actionUnit.moveTargetUnitId);
            }else
            if (moveTargetMapChip == null && actionUnit.getPatrolRoute() != null)
            {
                moveTargetMapChip = actionUnit.getPatrolRoute();
            }

            // The three action targets start empty each time. They stay set only if the chosen
            // destination leads to an attack, a heal or a chest.
            targetAttackEnemy = null;
            targetHealEnemy = null;
            targetChest = null;


            // Candidate holders: the *Unit and *Ally names hold the units, and the MapChipObject
            // ones hold the tiles to stand on. Chips with movePower above 0, or the unit's own
            // chip, count as reachable this turn; other chips are kept as far options.
            var attackEnemy = null as UnitObject;
            var attackEnemyM = null as UnitObject;
            var attackTarget = null as MapChipObject;
            var attackTargetEnemy = null as MapChipObject;
            var attackAlly = null as UnitObject;
            var attackAllyNearHeal = null as MapChipObject;
            var healEnemyUnit = null as MapChipObject;
            var healAlly = null as UnitObject;
            var healAllyFar = null as UnitObject;
            var healAllyNearHeal = null as MapChipObject;
            var healAllyFarHeal = null as MapChipObject;
            var chestMoveChip = null as MapChipObject;
            var chestMoveChipNonRoute = null as MapChipObject;
            var moveChip = null as MapChipObject;
            // findRouteFlag false skips the general search over all units. farMoveFlag marks a
            // move toward a fixed chip, which cuts the candidate list later.
            var findRouteFlag = true;
            var farMoveFlag = false;

            // For a chest target, the nearest standing chip is taken. It is reachable if its
            // movePower is above 0 or it is the unit's own tile; otherwise it is kept as an
            // out-of-route choice. If no chip is found, the search is repeated with false as the
            // last argument.
            if (actionUnit.targetChestMapChip != null)
            {
                var target = getNearPosition(actionUnit, actionUnit.targetChestMapChip, true);
                if (target != null)
                {
                    if (0 < target.routeObject.movePower || target == actionUnit.getNowMapChip())
                    {
                        chestMoveChip = target;
                    }else
                    {
                        chestMoveChipNonRoute = target;
                    }
                } else
                {
                    chestMoveChipNonRoute = getNearPosition(actionUnit, actionUnit.targetChestMapChip, false);
                }
            }

            if (moveTargetUnit != null
              && !moveTargetUnit.checkDead())
            {
                // When the target is on the same side, the AI heads to the target's tile and skips
                // the general search. If the unit can heal (aiHealParcent above 0), a heal
                // position next to the target is also found and split into reachable or far.
                if (actionUnit.attribute == moveTargetUnit.attribute)
                {
                    moveChip = moveTargetUnit.getNowMapChip();
                    findRouteFlag = false;

                    if (0 < actionUnit.aiHealParcent)
                    {
                        var target = getNearHealPosition(actionUnit, moveTargetUnit);
                        if (target != null)
                        {
                            if (0 < target.routeObject.movePower || target == actionUnit.getNowMapChip())
                            {
                                healAllyNearHeal = target;
                                healAlly = moveTargetUnit;
                            }else
                            {
                                healAllyFarHeal = target;
                                healAllyFar = moveTargetUnit;
                            }
                        }
                    }
                }else
                {
                    // When the target is on the other side and can be attacked, a reachable attack
                    // chip (search mode 0) fixes the target and ends the search. An unreachable
                    // one is kept in attackEnemy and healEnemyUnit; with aiAttackPriority 3 the
                    // search also ends there.
                    var moveTarget = moveTargetUnit;
                    if (moveTarget.checkAttackTarget())
                    {
                        var target = getNearAttackPosition(actionUnit, moveTarget, 0);
                        if (target != null)
                        {
                            if (0 < target.routeObject.movePower)
                            {
                                attackEnemyM = moveTarget;
                                attackTargetEnemy = target;
                                findRouteFlag = false;
                            }else
                            {
                                attackEnemy = moveTarget;
                                healEnemyUnit = target;

                                if (actionUnit.aiAttackPriority == 3)
                                {
                                    findRouteFlag = false;
                                }
                            }
                        }else
                        if (actionUnit.aiAttackPriority == 3)
                        {
                            // With priority 3 and no attack chip at all, the AI falls back to the
                            // nearest move position toward the target and stops searching.
                            target = getNearMovePosition(actionUnit, moveTarget);
                            if (target != null)
                            {
                                attackEnemy = moveTarget;
                                healEnemyUnit = target;
                                findRouteFlag = false;
                            }
                        }
                    }
                }
            } else
            if (actionUnit.skillAttackTargetUnitObject != null)
            {
                // A unit fixed by a skill as the attack target is pursued when an attack chip
                // exists. This test accepts movePower of 0 or more, where the branches above
                // require more than 0.
                var moveTarget = actionUnit.skillAttackTargetUnitObject;
                if (moveTarget.checkAttackTarget())
                {
                    var target = getNearAttackPosition(actionUnit, moveTarget, 0);
                    if (target != null && 0 <= target.routeObject.movePower)
                    {
                        attackEnemyM = moveTarget;
                        attackTargetEnemy = target;
                        findRouteFlag = false;
                    }
                }
            } else
            if (moveTargetMapChip != null)
            {
                // A target chip held by a unit is replaced by the nearest free position next to
                // it. Either way, farMoveFlag is set.
                if (moveTargetMapChip.getUnitObject() != null)
                {
                    moveChip = getNearPosition(actionUnit, moveTargetMapChip, true);
                }else
                {
                    moveChip = moveTargetMapChip;
                }
                farMoveFlag = true;
            }

            // The first attack candidate always stores its score here. Only the default priority
            // compares against this value later, so -9999 is just a starting floor.
            var targetMaxParam = -9999;

            if (findRouteFlag)
            {
                // General heal search: same-side units other than the actor, which can be healed
                // and are not objects, with HP percent at or below aiHealParcent. For example,
                // with 50 a unit at 40% qualifies and one at 60% does not.
                if (0 < actionUnit.aiHealParcent)
                {
                    for (var i = 0; i < unitList.Count; i++)
                    {
                        if (unitList[i].attribute == actionUnit.attribute
                          && actionUnit != unitList[i] 
                          && unitList[i].checkHealTarget() 
                          && !unitList[i].checkObject())
                        {
                            if (unitList[i].getParamHpNowPercent() <= actionUnit.aiHealParcent)
                            {
                                var target = getNearHealPosition(actionUnit, unitList[i]);
                                if (target != null)
                                {
                                    //検索上限をこえていたら回復対象にしない
                                    if (0 <= actionUnit.healSearchRange)
                                    {
                                        if (actionUnit.healSearchRange < MapUtil.getMapChipDistance(actionUnit, unitList[i]))
                                        {
                                            continue;
                                        }
                                    }

                                    // Reachable and far heal candidates are kept apart. In each
                                    // group, the ally with the lowest HP percent wins, and ties
                                    // keep the earlier one.
                                    if (0 < target.routeObject.movePower || target == actionUnit.getNowMapChip())
                                    {
                                        if (healAllyNearHeal == null)
                                        {
                                            healAllyNearHeal = target;
                                            healAlly = unitList[i];
                                        }else
                                        if (unitList[i].getParamHpNowPercent() < healAlly.getParamHpNowPercent())
                                        {
                                            healAllyNearHeal = target;
                                            healAlly = unitList[i];
                                        }
                                    }else
                                    {
                                        if (healAllyFarHeal == null)
                                        {
                                            healAllyFarHeal = target;
                                            healAllyFar = unitList[i];
                                        }else
                                        if (unitList[i].getParamHpNowPercent() < healAllyFar.getParamHpNowPercent())
                                        {
                                            healAllyFarHeal = target;
                                            healAllyFar = unitList[i];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // aiNearAttack 2 turns the attack search off. Otherwise short-range positions
                // (mode 1) are tried first when checkAiAttackTargetShortRange allows, and mode 0
                // is tried only if that found nobody.
                if (actionUnit.aiNearAttack != 2)
                {
                    if (actionUnit.checkAiAttackTargetShortRange())
                    {
                        var randomNumber = 1;
                        for (var i = 0; i < unitList.Count; i++)
                        {
                            if (unitList[i].attribute != actionUnit.attribute
                                && unitList[i].checkAttackTarget())
                            {
                                var target = getNearAttackPosition(actionUnit, unitList[i], 1);

                                if (target != null)
                                {
                                    // A target counts when the attack chip is reachable or the
                                    // actor already stands on it. The first such target is taken;
                                    // later ones replace it according to aiAttackPriority.
                                    if (0 < target.routeObject.movePower || target.getUnitObject() == actionUnit)
                                    {
                                        if (attackAlly == null)
                                        {
                                            attackTarget = target;
                                            attackAlly = unitList[i];
                                            targetMaxParam = MapUtil.getAiAttackTargetSerchDamage(actionUnit, unitList[i]);
                                        }else
                                        if (actionUnit.aiAttackPriority == 1)
                                        {
                                            if (unitList[i].getParamHpNow() < attackAlly.getParamHpNow())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 2)
                                        {
                                            if (attackAlly.getParamHpNow() < unitList[i].getParamHpNow())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 4)
                                        {
                                            if (unitList[i].checkHealClass())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 5)
                                        {
                                            if (unitList[i].useHealFlag)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 6)
                                        {
                                            randomNumber += 1;
                                            if (GlobalData.Get().getRandom(0, randomNumber) == 0)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        {
                                            // Any other priority keeps the target with the highest
                                            // getAiAttackTargetSerchDamage score. A strictly
                                            // higher score is needed to replace it.
                                            var tempValue = MapUtil.getAiAttackTargetSerchDamage(actionUnit, unitList[i]);
                                            if (targetMaxParam < tempValue)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                                targetMaxParam = tempValue;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The mode 0 fallback runs only when the short-range search found no reachable
                    // target. Unlike the first pass, it also keeps an unreachable attack chip.
                    if (attackAlly == null)
                    {
                        var randomNumber = 1;
                        for (var i = 0; i < unitList.Count; i++)
                        {
                            if (unitList[i].attribute != actionUnit.attribute
                                && unitList[i].checkAttackTarget())
                            {
                                var target = getNearAttackPosition(actionUnit, unitList[i], 0);

                                if (target != null)
                                {
                                    if (0 < target.routeObject.movePower || target.getUnitObject() == actionUnit)
                                    {
                                        if (attackAlly == null)
                                        {
                                            attackTarget = target;
                                            attackAlly = unitList[i];
                                            targetMaxParam = MapUtil.getAiAttackTargetSerchDamage(actionUnit, unitList[i]);
                                        }else
                                        if (actionUnit.aiAttackPriority == 1)
                                        {
                                            if (unitList[i].getParamHpNow() < attackAlly.getParamHpNow())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 2)
                                        {
                                            if (attackAlly.getParamHpNow() < unitList[i].getParamHpNow())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 4)
                                        {
                                            if (unitList[i].checkHealClass())
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 5)
                                        {
                                            if (unitList[i].useHealFlag)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        if (actionUnit.aiAttackPriority == 6)
                                        {
                                            randomNumber += 1;
                                            if (GlobalData.Get().getRandom(0, randomNumber) == 0)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                            }
                                        }else
                                        {
                                            var tempValue = MapUtil.getAiAttackTargetSerchDamage(actionUnit, unitList[i]);
                                            if (targetMaxParam < tempValue)
                                            {
                                                attackTarget = target;
                                                attackAlly = unitList[i];
                                                targetMaxParam = tempValue;
                                            }
                                        }
                                    } else
                                    {
                                        if (attackAllyNearHeal == null)
                                        {
                                            attackAllyNearHeal = target;
                                        }else
                                        if (attackAllyNearHeal.routeObject.movePower < target.routeObject.movePower)
                                        {
                                            attackAllyNearHeal = target;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A move toward a fixed chip drops the far options. With aiNearAttack 0 the reachable
            // attack and heal choices are kept; otherwise the reachable attack and all heal chips
            // are dropped as well.
            if (farMoveFlag)
            {
                if (actionUnit.aiNearAttack == 0)
                {
                    attackAllyNearHeal = null;
                    healAllyFarHeal = null;
                } else
                {
                    attackTarget = null;
                    attackAllyNearHeal = null;
                    healAllyNearHeal = null;
                    healAllyFarHeal = null;
                }
            }

            // Destination order: reachable chest, out-of-route chest, forced reachable attack,
            // reachable heal, attack target, known enemy chip, far heal, far attack. The first one
            // present wins.
            if (chestMoveChip != null)
            {
                moveChip = chestMoveChip;
                targetChest = actionUnit.targetChestMapChip.getMapObject();
            }else
            if (chestMoveChipNonRoute != null)
            {
                // When the chest is out of route, an AI with aiNearAttack 0 and an attack chip
                // attacks instead. Otherwise it walks toward the chest.
                if (actionUnit.aiNearAttack == 0 && attackTarget != null)
                {
                    moveChip = attackTarget;
                    targetAttackEnemy = attackAlly;
                } else
                {
                    moveChip = chestMoveChipNonRoute;
                }
            }else
            if (attackEnemyM != null)
            {
                moveChip = attackTargetEnemy;
                targetAttackEnemy = attackEnemyM;
            }else
            if (healAllyNearHeal != null)
            {
                moveChip = healAllyNearHeal;
                // The heal target is set only if the ally is below 100%, so walking to a full-HP
                // ally does not lead to a heal.
                if (healAlly.getParamHpNowPercent() < 100)
                {
                    targetHealEnemy = healAlly;
                }
            }else
            if (attackTarget != null)
            {
                if (moveTargetUnit != null && actionUnit.aiAttackPriority == 3)
                {
                    if (healEnemyUnit != null)
                    {
                        moveChip = healEnemyUnit;
                        if (attackEnemy.getParamHpNowPercent() < 100)
                        {
                            targetHealEnemy = attackEnemy;
                        }
                    }
                } else
                {
                    moveChip = attackTarget;
                    targetAttackEnemy = attackAlly;
                }
            }else
            if (attackEnemy != null)
            {
                moveChip = healEnemyUnit;
            }else
            if (healAllyFarHeal != null)
            {
                moveChip = healAllyFarHeal;
            }else
            if (attackAllyNearHeal != null)
            {
                moveChip = attackAllyNearHeal;
            }

            // An actor already on its destination does not move. In aiMoveState 0 it moves only
            // with aiNearAttack 0 and a reachable chip; it then switches to move state 1 and wakes
            // its link group through aiLink. Otherwise it drops all targets and waits.
            var moveFlag = false;
            if (moveChip != null)
            {
                if (actionUnit == moveChip.getUnitObject())
                {
                    moveFlag = false;
                }else
                if (actionUnit.aiMoveState == 0)
                {
                    if (actionUnit.aiNearAttack == 0 & 0 < moveChip.routeObject.movePower)
                    {
                        moveFlag = true;
                        actionUnit.setAiMoveState(1);
                        aiLink(actionUnit.aiLinkId);
                    }else
                    {
                        targetAttackEnemy = null;
                        targetHealEnemy = null;
                        targetChest = null;
                    }
                }else
                if (actionUnit.aiMoveState == 2)
                {
                    targetAttackEnemy = null;
                    targetHealEnemy = null;
                    targetChest = null;
                }else
                if (actionUnit.aiNearAttack == 1)
                {
                    moveFlag = false;
                }else
                {
                    moveFlag = true;
                }
                if (moveFlag)
                {
                    // If mapChipMove fails, all three targets are dropped, so the unit does not
                    // try to act from a tile it never reached.
                    if (!mapChipMove(actionUnit, moveChip.posX, moveChip.posY))
                    {
                        targetAttackEnemy = null;
                        targetHealEnemy = null;
                        targetChest = null;
                    }
                }
            }

            // aiState 3 counts aiMoveTurn down once per move phase. At 0 or below the unit starts
            // moving and wakes its link group, for example after two phases when the count starts
            // at 2.
            if (actionUnit.aiState == 3)
            {
                actionUnit.aiMoveTurn--;
                if (actionUnit.aiMoveTurn <= 0)
                {
                    actionUnit.setAiMoveState(1);
                    aiLink(actionUnit.aiLinkId);
                }
            }

            dragArea.setState(0);
            uiActiveBattleWindow.setActive(false);
            // With no movement and no target, waitTime is nulled. Any other result waits 0.3
            // seconds divided by game speed.
            if (!moveFlag && targetAttackEnemy == null && targetHealEnemy == null && targetChest == null)
            {
                waitTime = null;
            }else
            {
                waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
            }
        }else

        //　移動中
        if (state == STATE_ENEMY_AI_MOVE_2)
        {
            // The AI's second move step clears its flash, scrolls the camera over 2 seconds to the
            // path end (if one exists) and starts walking.
            actionUnit.setMapChipFlash(-1, 0f);

            var target = actionUnit.getMapChipMoveEnd();
            if (target != null)
            {
                setMapMove(target.posX, target.posY, 2f);
            }
            actionUnit.setState(UnitObject.STATE_WALK);
        }else

        //　攻撃
        if (state == STATE_ENEMY_AI_ATTACK)
        {
        }else

        //　宝箱開ける
        if (state == STATE_ENEMY_AI_CHEST_OPEN)
        {
            // The chest chosen during the AI move is opened with true, and any message window
            // reference is dropped.
            targetChest.openChest(true);
            messageWindow = null;
        }else

        //ユニット詳細ウィンドウ
        if (state == STATE_UNIT_INFO)
        {
            // Unit info shows the reachable tiles of the selected unit, using the enemy or ally
            // version by its attribute, and centres the camera on it.
            dragArea.setState(1);
            uiActiveBattleWindow.setActive(true);
            if (selectUnit.attribute == UnitObject.ATTRIBUTE_ENEMY)
            {
                setMovePossibleEnemy(selectUnit, true, true);
            }
            else
            {
                setMovePossibleAlly(selectUnit, true, true);
            }
            goUnitCamera(selectUnit);

            if (uiUnitInfoWindow != null)
            {
                uiUnitInfoWindow.close();
            }

            // The skill button in the info window is enabled only for enemies, and not when the
            // state to return to is 4, unit placement.
            var skillButtonEnableFlag = false;
            if (selectUnit.attribute == UnitObject.ATTRIBUTE_ENEMY && checkBackState() != 4)
            {
                skillButtonEnableFlag = true;
            }
            uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(layerUi, selectUnit, false, skillButtonEnableFlag, true);
            uiUnitInfoWindow.layerUp();

            drawSkillAll();
        }else

        //　　複数キャラ
        if (state == STATE_UNIT_INFO_BACK)
        {
            // The icons are moved back only when the sortie window is not paused, then a 0.2
            // second wait starts.
            if (!uiSortiePrepareWindow.checkPause())
            {
                uiActiveBattleWindow.backActiveIconPosition();
            }
            waitTime = WaitTimeObject.startTime(0.2f);
        }else

        //詳細情報
        if (state == STATE_UNIT_INFO_DETAIL)
        {
            // The detail view hides the action window, opens the detail window, stops dragging and
            // fades in. The exit of this state reverses each step.
            uiActWindow.setActive(false);

            uiUnitDetailInfoWindow.open();

            dragArea.setState(0);

            fade.fadeIn();
        }else

        //装備武器情報
        if (state == STATE_UNIT_EQUIP_WEAPON_INFO)
        {
            // Weapon info only stops dragging and hides the icon row.
            dragArea.setState(0);

            uiActiveBattleWindow.setActive(false);
        }else

        //武器選択
        if (state == STATE_UNIT_WEAPON_SELECT)
        {
            // Within three tiles the camera centres between both units and two rows higher, using
            // integer division: x 3 and 6 give 4, and y 4 and 5 give 4 + 2 = 6. Farther apart, it
            // centres on the target plus two rows.
            dragArea.setState(0);

            var mapChipDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);
            if (mapChipDistance <= 3)
            {
                var mapChip1 = actionUnit.getNowMapChip();
                var mapChip2 = attackTargetUnit.getNowMapChip();
                setMapMove((mapChip1.posX + mapChip2.posX) / 2, ((mapChip1.posY + mapChip2.posY) / 2) + 2, 1f);
            }else
            {
                var mapChip2 = attackTargetUnit.getNowMapChip();
                setMapMove(mapChip2.posX, mapChip2.posY + 2, 1f);
            }

            actionUnit.setMapChipFlash(3, 0f);
            attackTargetUnit.setMapChipFlash(1, 0f);

            // Both sides start able to attack. The target loses its counter if it is stunned, if
            // it is a non-growing unit with aiCounterAttack 1, or if its range does not cover the
            // current distance.
            actionUnit.attackFlag = true;
            attackTargetUnit.attackFlag = true;

            var currentTargetDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);
            if (attackTargetUnit.stanFlag)
            {
                attackTargetUnit.attackFlag = false;
            }else
            if (!attackTargetUnit.growFlag && attackTargetUnit.aiCounterAttack == 1)
            {
                attackTargetUnit.attackFlag = false;
            }else
            if (!attackTargetUnit.checkAttackRange(currentTargetDistance))
            {
                attackTargetUnit.attackFlag = false;
            }

            // The weapon window's auto flag copies the actor's autoFlag. Counter selection copies
            // the defender's instead.
            if (actionUnit.autoFlag)
            {
                uiWeaponChangeWindow.setAutoFlag(true);
            }else
            {
                uiWeaponChangeWindow.setAutoFlag(false);
            }

            // The window opens from the actor's side, with false as the last argument.
            uiWeaponChangeWindow.open(actionUnit, attackTargetUnit, currentTargetDistance, false);

            // Each unit faces the other only when their x positions differ. On the same column
            // both keep their current facing.
            if (actionUnit.getNowMapChip().posX < attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionRight();
                attackTargetUnit.setDirectionLeft();
            }else
            if (actionUnit.getNowMapChip().posX > attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionLeft();
                attackTargetUnit.setDirectionRight();
            }

            // Tutorial step 3 moves on only when the actor is unit id 0.
            if (tutorialButtonState == 3)
            {
                if (actionUnit.checkUnitId(0))
                {
                    tutorialButtonState = STATE_INPUT_UNIT;
                }
            }
        }else
        if (state == STATE_UNIT_COUNTER_SELECT)
        {
            // Counter selection repeats the weapon selection setup but leaves dragging as it is,
            // opens the window from the defender's side with true, and takes the auto flag from
            // the defender.
            var mapChipDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);
            if (mapChipDistance <= 3)
            {
                var mapChip1 = actionUnit.getNowMapChip();
                var mapChip2 = attackTargetUnit.getNowMapChip();
                setMapMove((mapChip1.posX + mapChip2.posX) / 2, ((mapChip1.posY + mapChip2.posY) / 2) + 2, 1f);
            }
            else
            {
                var mapChip2 = attackTargetUnit.getNowMapChip();
                setMapMove(mapChip2.posX, mapChip2.posY + 2, 1f);
            }


            actionUnit.setMapChipFlash(3, 0f);
            attackTargetUnit.setMapChipFlash(1, 0f);

            actionUnit.attackFlag = true;
            attackTargetUnit.attackFlag = true;

            var currentTargetDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);
            if (attackTargetUnit.stanFlag)
            {
                attackTargetUnit.attackFlag = false;
            }else
            if (!attackTargetUnit.growFlag && attackTargetUnit.aiCounterAttack == 1)
            {
                attackTargetUnit.attackFlag = false;
            }else
            if (!attackTargetUnit.checkAttackRange(currentTargetDistance))
            {
                attackTargetUnit.attackFlag = false;
            }

            if (attackTargetUnit.autoFlag)
            {
                uiWeaponChangeWindow.setAutoFlag(true);
            }else
            {
                uiWeaponChangeWindow.setAutoFlag(false);
            }

            uiWeaponChangeWindow.open(attackTargetUnit, actionUnit, currentTargetDistance, true);

            if (actionUnit.getNowMapChip().posX < attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionRight();
                attackTargetUnit.setDirectionLeft();
            }else
            if (actionUnit.getNowMapChip().posX > attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionLeft();
                attackTargetUnit.setDirectionRight();
            }

            if (tutorialButtonState == 3)
            {
                // Here the tutorial step moves on when the defender is unit id 0.
                if (attackTargetUnit.checkUnitId(0))
                {
                    tutorialButtonState = STATE_INPUT_UNIT;
                }
            }
        }else

        //　杖武器選択
        if (state == STATE_UNIT_CANE_SELECT)
        {
            // Staff selection always centres on the target two rows higher and flashes the target
            // with 2.
            dragArea.setState(0);

            var mapChip2 = attackTargetUnit.getNowMapChip();
            setMapMove(mapChip2.posX, mapChip2.posY + 2, 1f);

            actionUnit.setMapChipFlash(3, 0f);
            attackTargetUnit.setMapChipFlash(2, 0f);

            var currentTargetDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);

            // The window mode depends on the item and the target: 0 for the HEAL_1 result type, 1
            // for poison, 2 for stun, 3 otherwise. Poison is tested first, so a unit both poisoned
            // and stunned gets mode 1.
            if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
            {
                uiCaneChangeWindow.open(actionUnit, attackTargetUnit, currentTargetDistance, 0);
            }else
            if (attackTargetUnit.poisonFlag)
            {
                uiCaneChangeWindow.open(actionUnit, attackTargetUnit, currentTargetDistance, 1);
            }else
            if (attackTargetUnit.stanFlag)
            {
                uiCaneChangeWindow.open(actionUnit, attackTargetUnit, currentTargetDistance, 2);
            } else
            {
                uiCaneChangeWindow.open(actionUnit, attackTargetUnit, currentTargetDistance, 3);
            }

            if (actionUnit.getNowMapChip().posX < attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionRight();
                attackTargetUnit.setDirectionLeft();
            }else
            if (actionUnit.getNowMapChip().posX > attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionLeft();
                attackTargetUnit.setDirectionRight();
            }
        }else

        //　攻撃する
        if (state == STATE_UNIT_ATTACK_SELECT)
        {
            // The banner asks "Who will you attack?", the camera moves to the actor, and
            // drawAttackRange(true) shows what can be hit.
            titleWindow.setTextTitle("誰を攻撃しますか？");
            titleWindow.open();

            goUnitCamera(actionUnit);
            drawAttackRange(true);

            cancelButton = UiUnitCommandButton.CreateObject(gameObject, 3, 40, -GlobalData.Get().screenHeight / 2f + 50);
            MyEventListener.Get(cancelButton.gameObject).onUp = onCancelButton;
            cancelButton.open(0);
        }else

        //　回復
        if (state == STATE_UNIT_HEAL_SELECT)
        {
            // The banner reads "Whose HP will you restore?" for the HEAL_1 result type and "Who
            // will you treat?" for other heals.
            if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
            {
                titleWindow.setTextTitle("誰のHPを回復しますか？");
            }else
            {
                titleWindow.setTextTitle("誰を治療しますか？");
            }
            titleWindow.open();
            goUnitCamera(actionUnit);
            drawAttackRange(true);

            cancelButton = UiUnitCommandButton.CreateObject(gameObject, 3, 40, -GlobalData.Get().screenHeight / 2f + 50);
            MyEventListener.Get(cancelButton.gameObject).onUp = onCancelButton;
            cancelButton.open(0);
        }else

        //NPC戦開始
        if (state == STATE_NPC_BATTLE_WAIT)
        {
            // An NPC battle centres directly on the target tile and flashes both units with 1.
            var mapChip2 = attackTargetUnit.getNowMapChip();
            setMapMove(mapChip2.posX, mapChip2.posY, 1f);

            actionUnit.setMapChipFlash(1, 0f);
            attackTargetUnit.setMapChipFlash(1, 0f);

            if (actionUnit.getNowMapChip().posX < attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionRight();
                attackTargetUnit.setDirectionLeft();
            }
            else
            if (actionUnit.getNowMapChip().posX > attackTargetUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionLeft();
                attackTargetUnit.setDirectionRight();
            }
            var currentTargetDistance = MapUtil.getMapChipDistance(actionUnit, attackTargetUnit);

            // Each side can attack only if it is not stunned and has at least one weapon usable at
            // the current distance. If checkEquipWeaponRange passes for the distance and the other
            // unit's width, nextWeapon is called with false.
            var weaponNumber = 0;
            if (!actionUnit.stanFlag)
            {
                weaponNumber = actionUnit.getAttackPossibleWeaponNumber(currentTargetDistance);
            }
            if (0 < weaponNumber)
            {
                actionUnit.attackFlag = true;
                if (actionUnit.checkEquipWeaponRange(currentTargetDistance, attackTargetUnit.sizeWidth))
                {
                    actionUnit.nextWeapon(currentTargetDistance, false);
                }
            }else
            {
                actionUnit.attackFlag = false;
            }

            weaponNumber = 0;
            if (!attackTargetUnit.stanFlag)
            {
                weaponNumber = attackTargetUnit.getAttackPossibleWeaponNumber(currentTargetDistance);
            }
            if (0 < weaponNumber)
            {
                attackTargetUnit.attackFlag = true;
                if (attackTargetUnit.checkEquipWeaponRange(currentTargetDistance, actionUnit.sizeWidth))
                {
                    attackTargetUnit.nextWeapon(currentTargetDistance, false);
                }
            }else
            {
                attackTargetUnit.attackFlag = false;
            }

            // Starts a 0.8 second wait divided by game speed.
            waitTime = WaitTimeObject.startTime(0.8f / GlobalData.Get().gameSpeed);
        }else

        //バトル画面の読み込み
        if (state == STATE_BATTLE_LOADING)
        {
            // Battle loading turns off map input, hides the skill icons and clears the back state.
            // It marks this as a normal battle (eventBattleFlag false) and sets interruptSaveFlag.
            dragArea.setState(0);
            uiActiveBattleWindow.setActive(false);

            noDrawSkillAll();

            clearBackState();

            eventBattleFlag = false;

            interruptSaveFlag = true;

            // With interruptFlag 1 no battle is computed: only the flag is changed, to the value
            // of STATE_EVENT_PERSUASION_START. The battle manager is still started or skipped at
            // the end of this branch.
            if (interruptFlag != 1)
            {
                battleManager.setActive(true);

                // A unit with aiNearAttack 1 that takes part in a battle is switched to 0. Both
                // units then wake their link groups.
                if (actionUnit.aiNearAttack == 1)
                {
                    actionUnit.aiNearAttack = 0;
                }

                if (attackTargetUnit.aiNearAttack == 1)
                {
                    attackTargetUnit.aiNearAttack = 0;
                }

                aiLink(actionUnit.aiLinkId);
                aiLink(attackTargetUnit.aiLinkId);

                var attackType = actionUnit.attribute;
                var defenseType = attackTargetUnit.attribute;

                var numberCounter = 0;
                var defenseNumberCounter = 0;
                weaponZeroFlag = 0;
                // unitObject_0 is the side that strikes first and unitObject_1 the side that
                // answers. They start as actor and target.
                var unitObject_0 = actionUnit;
                var unitObject_1 = attackTargetUnit;

                firstAttackFlag = false;

                var firstAttackSkill = SkillMasterData.Get(0);

                // Waking from sleep happens only in combat, not in healing battles.
                if (!battleHealFlag)
                {
                    if (actionUnit.sleepFlag)
                    {
                        actionUnit.setSleep(false);
                    }
                    if (attackTargetUnit.sleepFlag)
                    {
                        attackTargetUnit.setSleep(false);
                    }

                    var attackFlag = true;
                    var defenseFlag = true;

                    var doubleAttack_0 = false;
                    var doubleAttack_1 = false;

                    var doubleAttackData_0 = SkillMasterData.Get(0);
                    var doubleAttackData_1 = doubleAttackData_0;

                    var defenseDeadFlag = false;
                    var attackDeadFlag = false;
                    var attackFinaleFlag = false;
                    var defenseFinaleFlag = false;

                    var attackMissFlag = false;
                    var defenseMissFlag = false;
                    var attackMissFlag_2 = false;
                    var defenseMissFlag_2 = false;

                    var attackCriticalFlag = false;
                    var defenseCriticalFlag = false;
                    var attackCriticalFlag_2 = false;
                    var defenseCriticalFlag_2 = false;

                    var defenseGardeFlag = false;
                    var attackGardeFlag = false;
                    var defenseGardeFlag_2 = false;
                    var attackGardeFlag_2 = false;

                    var abnormalState_0 = DefineData.ABNORMAL_STATE_NON;
                    var abnormalState_1 = DefineData.ABNORMAL_STATE_NON;
                    var abnormalState_2 = DefineData.ABNORMAL_STATE_NON;
                    var abnormalState_3 = DefineData.ABNORMAL_STATE_NON;

                    var damageValue_0 = 0;
                    var damageValue_1 = 0;
                    var damageValue_push_0 = 0;
                    var damageValue_push_1 = 0;

                    var drainValue_0 = 0;
                    var drainValue_1 = 0;
                    var drainValue_push_0 = 0;
                    var drainValue_push_1 = 0;

                    // When both sides can attack and the defender has a first-attack skill, the
                    // roles and attribute types swap. firstAttackFlag is set so the totals can be
                    // swapped back after the battle.
                    if (unitObject_0.attackFlag && unitObject_1.attackFlag)
                    {
                        firstAttackSkill = unitObject_1.checkSkillFirstAttack();
                        if (firstAttackSkill.id != 0)
                        {
                            unitObject_0 = attackTargetUnit;
                            unitObject_1 = actionUnit;
                            firstAttackFlag = true;

                            attackType = unitObject_0.attribute;
                            defenseType = unitObject_1.attribute;
                        }
                    }


                    // attackFlag records whether the first striker attacks at all. It is passed to
                    // battleManager.setData.
                    if (!unitObject_0.attackFlag)
                    {
                        attackFlag = false;
                    }

                    // A second strike comes from a double attack skill, or from speed at least
                    // twice the opponent's: 14 against 7 qualifies, 13 does not. Either way the
                    // opponent's prevent skill cancels it.
                    if (unitObject_0.attackFlag)
                    {
                        doubleAttackData_0 = unitObject_0.checkSkillDoubleAttack(true);
                        if (doubleAttackData_0.id != 0)
                        {
                            if (!unitObject_1.checkSkillPreventDoubleAttack())
                            {
                                doubleAttack_0 = true;
                            }
                        }else
                        if (unitObject_0.getParamSpeed() >= (unitObject_1.getParamSpeed() * 2))
                        {
                            if (!unitObject_1.checkSkillPreventDoubleAttack())
                            {
                                doubleAttack_0 = true;
                            }
                        }
                    }


                    if (unitObject_1.attackFlag)
                    {
                        doubleAttackData_1 = unitObject_1.checkSkillDoubleAttack(true);
                        if (doubleAttackData_1.id != 0)
                        {
                            if (!unitObject_0.checkSkillPreventDoubleAttack())
                            {
                                doubleAttack_1 = true;
                            }
                        }else
                        if (unitObject_1.getParamSpeed() >= (unitObject_0.getParamSpeed() * 2))
                        {
                            if (!unitObject_0.checkSkillPreventDoubleAttack())
                            {
                                doubleAttack_1 = true;
                            }
                        }
                    }


                    if (unitObject_0.attackFlag)
                    {
                        // The defender's on-defence triggers run before the hit roll, so that the
                        // roll can use the defender's terrain avoid.
                        unitObject_1.exeSkillBattleTriggerDT(1, unitObject_0);
                        var targetAvoid = unitObject_1.getTerrainAvoid();

                        if (MapUtil.checkBattleHitSuccess(unitObject_0, unitObject_1, targetAvoid, true))
                        {
                            unitObject_0.exeSkillBattleTriggerAT(1, unitObject_1);
                            unitObject_1.exeSkillBattleTriggerDT_2(1, unitObject_0);

                            // On a hit, strike triggers and post-hit defence triggers fire and
                            // damage is computed. A critical multiplies it by 1.5 and drops the
                            // fraction (13 becomes 19). Zero or less is stored as 0 and counts as
                            // a guard.
                            damageValue_0 = MapUtil.getAttackDamage(unitObject_0, unitObject_1, 1, 0, true);

                            if (MapUtil.checkBattleCriticalSuccess(unitObject_0, unitObject_1, true))
                            {
                                attackCriticalFlag = true;
                                damageValue_0 = (int)(damageValue_0 * 1.5f);
                            }

                            if (damageValue_0 <= 0)
                            {
                                defenseGardeFlag = true;
                                damageValue_0 = 0;
                            }

                            var randomSkill = unitObject_0.checkSkillBattleTriggerAT(1, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL);

                            if (randomSkill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL)
                            {
                                // The drain skill heals the striker by param[1] percent of the
                                // damage: 19 damage at 30 gives 5.
                                drainValue_0 += (damageValue_0 * randomSkill.param[1]) / 100;
                            }

                            // Reflection is checked only when this strike alone does not kill the
                            // defender.
                            if (damageValue_0 < unitObject_1.hpNow)
                            {
                                drainValue_0 += MapUtil.checkSkillReflection(unitObject_0, unitObject_1, 1, damageValue_0);
                            }

                            // Status triggers are recorded for the scene. Stun also takes away the
                            // opponent's counter or second strike. Blindness lowers the opponent's
                            // hit by param[1], unless it is already blinded. Other triggers go
                            // straight to the battle manager.
                            var triggerList = unitObject_0.getSkillBattleTriggerATList(1);

                            for (var i = 0; i < triggerList.Count; i++)
                            {
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                                {
                                    abnormalState_0 = DefineData.ABNORMAL_STATE_POISON;
                                }else
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                                {
                                    abnormalState_0 = DefineData.ABNORMAL_STATE_STAN;
                                    unitObject_1.attackFlag = false;
                                }else
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                                {
                                    abnormalState_0 = DefineData.ABNORMAL_STATE_DARK;
                                    if (!unitObject_1.darkFlag)
                                    {
                                        unitObject_1.addParamAddHit(-triggerList[i].param[1]);
                                    }
                                }else
                                {
                                    battleManager.setSkillTriggerAttackAT(1, triggerList[i]);
                                }
                            }
                        }else
                        {
                            attackMissFlag = true;
                            damageValue_0 = 0;
                        }

                        // Each swing normally uses up one weapon use. None is counted when the
                        // luck-based free attack triggers, or when a miss happens with a weapon
                        // type of 1, 2, 3 or 5, or with one equal to STATE_NEXT_UNIT,
                        // STATE_UNIT_HEALING or STATE_INPUT_UNIT.
                        var unitAttackBaseSkill = unitObject_0.checkSkillBattleTriggerAT(1, SkillTypeDefine.SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK);

                        if (unitAttackBaseSkill.type == SkillTypeDefine.SKILL_TYPE_NON)
                        {
                            var weaponType = unitObject_0.getEquipWeaponType();

                            if (!(attackMissFlag
                                && (weaponType == 1
                                || weaponType == 2
                                || weaponType == 3
                                || weaponType == 5
                                || weaponType == STATE_NEXT_UNIT
                                || weaponType == STATE_UNIT_HEALING
                                || weaponType == STATE_INPUT_UNIT)))
                            {
                                numberCounter += 1;
                            }
                        }
                    }

                    // If the first strike is lethal, there is no counter and no second strike. The
                    // finishing heal skill stores param[0] percent of maximum HP: 40 HP at 25
                    // gives 10, applied when the result is resolved.
                    if (unitObject_1.hpNow <= damageValue_0)
                    {
                        defenseFlag = false;

                        defenseDeadFlag = true;

                        doubleAttack_0 = false;

                        var attackFinaleSkill = unitObject_0.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_ENEMY_DEAD_HEAL);
                        if (attackFinaleSkill.type == SkillTypeDefine.SKILL_TYPE_ATTACK_ENEMY_DEAD_HEAL)
                        {
                            unitObject_0.battleFinishHealValue = (unitObject_0.getParamHpMax() * attackFinaleSkill.param[0]) / 100;
                        }
                    }else
                    if (!unitObject_1.growFlag && unitObject_1.aiCounterAttack == 1)
                    {
                        defenseFlag = false;
                        unitObject_1.attackFlag = false;
                    }else
                    if (!unitObject_1.checkAttackRange(MapUtil.getMapChipDistance(unitObject_0, unitObject_1)))
                    {
                        defenseFlag = false;
                        unitObject_1.attackFlag = false;
                    }else
                    if (unitObject_1.attackFlag)
                    {
                        unitObject_0.exeSkillBattleTriggerDT(1, unitObject_1);
                        var targetAvoid = unitObject_0.getTerrainAvoid();

                        if (MapUtil.checkBattleHitSuccess(unitObject_1, unitObject_0, targetAvoid, false))
                        {
                            unitObject_1.exeSkillBattleTriggerAT(1, unitObject_0);
                            unitObject_0.exeSkillBattleTriggerDT_2(1, unitObject_1);
                            // The counter follows the same roll, damage, critical and guard steps,
                            // with the first strike's damage passed as an argument.
                            damageValue_1 = MapUtil.getAttackDamage(unitObject_1, unitObject_0, 1, damageValue_0, false);

                            if (MapUtil.checkBattleCriticalSuccess(unitObject_1, unitObject_0, false))
                            {
                                defenseCriticalFlag = true;
                                damageValue_1 = (int)(damageValue_1 * 1.5f);
                            }

                            if (damageValue_1 <= 0)
                            {
                                attackGardeFlag = true;
                                damageValue_1 = 0;
                            }

                            // attackDeadFlag marks a counter that kills the first striker. It
                            // blocks the defender's second strike and is passed to the scene.
                            if (unitObject_0.hpNow <= damageValue_1)
                            {
                                attackDeadFlag = true;
                            }


                            var randomSkill = unitObject_1.checkSkillBattleTriggerAT(1, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL);
                            if (randomSkill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL)
                            {
                                drainValue_1 += (damageValue_1 * randomSkill.param[1]) / 100;
                            }


                            if (damageValue_1 < unitObject_0.hpNow)
                            {
                                drainValue_1 += MapUtil.checkSkillReflection(unitObject_1, unitObject_0, 1, damageValue_1);

                            }

                            var triggerList = unitObject_1.getSkillBattleTriggerATList(1);

                            for (var i = 0; i < triggerList.Count; i++)
                            {
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                                {
                                    abnormalState_1 = DefineData.ABNORMAL_STATE_POISON;
                                }else
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                                {
                                    abnormalState_1 = DefineData.ABNORMAL_STATE_STAN;
                                    unitObject_0.attackFlag = false;
                                }else
                                if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                                {
                                    abnormalState_1 = DefineData.ABNORMAL_STATE_DARK;
                                    if (!unitObject_0.darkFlag)
                                    {
                                        unitObject_0.addParamAddHit(-triggerList[i].param[1]);
                                    }
                                }else
                                {
                                    battleManager.setSkillTriggerDefenseAT(1, triggerList[i]);
                                }
                            }
                        }else
                        {
                            defenseMissFlag = true;
                            damageValue_1 = 0;
                        }

                        var unitAttackBaseSkill = unitObject_1.checkSkillBattleTriggerAT(1, SkillTypeDefine.SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK);

                        if (unitAttackBaseSkill.type == SkillTypeDefine.SKILL_TYPE_NON)
                        {
                            var weaponType = unitObject_1.getEquipWeaponType();

                            if (!(defenseMissFlag
                                && (weaponType == 1
                                || weaponType == 2
                                || weaponType == 3
                                || weaponType == 5
                                || weaponType == STATE_NEXT_UNIT
                                || weaponType == STATE_UNIT_HEALING
                                || weaponType == STATE_INPUT_UNIT)))
                            {
                                defenseNumberCounter += 1;
                            }
                        }
                    }else
                    {
                        defenseFlag = false;
                        damageValue_1 = 0;
                    }

                    if (doubleAttack_0)
                    {
                        // The second strike needs the striker still able to attack, a defender
                        // still alive, and a counter smaller than hp plus first-strike drain: hp
                        // 10, drain 3 and counter 12 give 12 < 13, so it goes ahead.
                        if (unitObject_0.attackFlag
                            && (damageValue_1 < (unitObject_0.hpNow + drainValue_0))
                            && defenseDeadFlag == false)
                        {
                            unitObject_1.exeSkillBattleTriggerDT(2, unitObject_0);
                            var targetAvoid = unitObject_1.getTerrainAvoid();

                            if (MapUtil.checkBattleHitSuccess(unitObject_0, unitObject_1, targetAvoid, true))
                            {
                                unitObject_0.exeSkillBattleTriggerAT(2, unitObject_1);
                                unitObject_1.exeSkillBattleTriggerDT_2(2, unitObject_0);
                                damageValue_push_0 = MapUtil.getAttackDamage(unitObject_0, unitObject_1, 2, damageValue_1, true);

                                if (MapUtil.checkBattleCriticalSuccess(unitObject_0, unitObject_1, true))
                                {
                                    attackCriticalFlag_2 = true;
                                    damageValue_push_0 = (int)(damageValue_push_0 * 1.5f);
                                }

                                if (damageValue_push_0 <= 0)
                                {
                                    defenseGardeFlag_2 = true;
                                    damageValue_push_0 = 0;
                                }

                                var randomSkill = unitObject_0.checkSkillBattleTriggerAT(2, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL);

                                if (randomSkill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL)
                                {
                                    drainValue_push_0 += (damageValue_push_0 * randomSkill.param[1]) / 100;
                                }

                                //実ダメージが、防御側のHPを下回っていたらリフレクション
                                if ((damageValue_0 + damageValue_push_0) < unitObject_1.hpNow)
                                {
                                    drainValue_push_0 += MapUtil.checkSkillReflection(unitObject_0, unitObject_1, 2, damageValue_push_0);
                                }

                                var triggerList = unitObject_0.getSkillBattleTriggerATList(2);
                                for (var i = 0; i < triggerList.Count; i++)
                                {
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                                    {
                                        abnormalState_2 = DefineData.ABNORMAL_STATE_POISON;
                                    }else
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                                    {
                                        abnormalState_2 = DefineData.ABNORMAL_STATE_STAN;
                                        unitObject_1.attackFlag = false;
                                    }else
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                                    {
                                        abnormalState_2 = DefineData.ABNORMAL_STATE_DARK;
                                    }else
                                    {
                                        battleManager.setSkillTriggerAttackAT(2, triggerList[i]);
                                    }
                                }
                            } else
                            {
                                attackMissFlag_2 = true;
                            }

                            // attackFinaleFlag marks a kill once both strikes add up to at least
                            // the defender's HP plus its drain. The finishing heal skill is
                            // checked again at that point.
                            if (unitObject_1.hpNow + drainValue_1 <= (damageValue_0 + damageValue_push_0))
                            {
                                attackFinaleFlag = true;
                                var attackFinaleSkill = unitObject_0.checkSkill(SkillTypeDefine.SKILL_TYPE_ATTACK_ENEMY_DEAD_HEAL);
                                if (attackFinaleSkill.type == SkillTypeDefine.SKILL_TYPE_ATTACK_ENEMY_DEAD_HEAL)
                                {
                                    unitObject_0.battleFinishHealValue = (unitObject_0.getParamHpMax() * attackFinaleSkill.param[0]) / 100;
                                }
                            }

                            var unitAttackBaseSkill = unitObject_0.checkSkillBattleTriggerAT(2, SkillTypeDefine.SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK);

                            if (unitAttackBaseSkill.type == SkillTypeDefine.SKILL_TYPE_NON)
                            {
                                var weaponType = unitObject_0.getEquipWeaponType();

                                if (!(attackMissFlag_2
                                    && (weaponType == 1
                                    || weaponType == 2
                                    || weaponType == 3
                                    || weaponType == 5
                                    || weaponType == STATE_NEXT_UNIT
                                    || weaponType == STATE_UNIT_HEALING
                                    || weaponType == STATE_INPUT_UNIT)))
                                {
                                    numberCounter += 1;
                                }
                            }
                        } else
                        {
                            // When its preconditions fail, the planned second strike is cancelled,
                            // so the scene is not told to show it.
                            doubleAttack_0 = false;
                        }
                    }

                    if (doubleAttack_1)
                    {
                        // The defender's second strike needs it able to attack, the first striker
                        // alive, and total damage taken below its HP plus drain.
                        if (unitObject_1.attackFlag
                            && (damageValue_0 + damageValue_push_0) < (unitObject_1.hpNow + drainValue_1)
                            && attackDeadFlag == false)
                        {
                            unitObject_0.exeSkillBattleTriggerDT(2, unitObject_1);
                            var targetAvoid = unitObject_0.getTerrainAvoid();

                            if (MapUtil.checkBattleHitSuccess(unitObject_1, unitObject_0, targetAvoid, false))
                            {
                                unitObject_1.exeSkillBattleTriggerAT(2, unitObject_0);
                                unitObject_0.exeSkillBattleTriggerDT_2(2, unitObject_1);
                                // The value passed here is the damage taken minus the defender's
                                // drain.
                                damageValue_push_1 = MapUtil.getAttackDamage(unitObject_1, unitObject_0, 2, damageValue_0 + damageValue_push_0 - drainValue_1, false);

                                if (MapUtil.checkBattleCriticalSuccess(unitObject_1, unitObject_0, false))
                                {
                                    defenseCriticalFlag_2 = true;
                                    damageValue_push_1 = (int)(damageValue_push_1 * 1.5f);
                                }

                                if (damageValue_push_1 <= 0)
                                {
                                    attackGardeFlag_2 = true;
                                    damageValue_push_1 = 0;
                                }

                                var randomSkill = unitObject_1.checkSkillBattleTriggerAT(2, SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL);

                                if (randomSkill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_TECHNIQUE_DAMAGE_HEAL)
                                {
                                    drainValue_push_1 += (damageValue_push_1 * randomSkill.param[1]) / 100;
                                }


                                //実ダメージが、攻撃側のHPを下回っていたらリフレクション
                                if ((damageValue_1 + damageValue_push_1) < unitObject_0.hpNow)
                                {
                                    drainValue_push_1 += MapUtil.checkSkillReflection(unitObject_1, unitObject_0, 2, damageValue_push_1);
                                }

                                var triggerList = unitObject_1.getSkillBattleTriggerATList(2);
                                for (var i = 0; i < triggerList.Count; i++)
                                {
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                                    {
                                        abnormalState_3 = DefineData.ABNORMAL_STATE_POISON;
                                    }else
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                                    {
                                        abnormalState_3 = DefineData.ABNORMAL_STATE_STAN;
                                        unitObject_0.attackFlag = false;
                                    }else
                                    if (triggerList[i].type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                                    {
                                        abnormalState_3 = DefineData.ABNORMAL_STATE_DARK;
                                    }else
                                    {
                                        battleManager.setSkillTriggerDefenseAT(2, triggerList[i]);
                                    }
                                }
                            } else
                            {
                                defenseMissFlag_2 = true;
                            }

                            // defenseFinaleFlag marks a kill by the counters, counting the
                            // striker's drain from both strikes.
                            if (unitObject_0.hpNow + drainValue_0 + drainValue_push_0 <= (damageValue_1 + damageValue_push_1))
                            {
                                defenseFinaleFlag = true;
                            }

                            var unitAttackBaseSkill = unitObject_1.checkSkillBattleTriggerAT(2, SkillTypeDefine.SKILL_TYPE_RANDOM_LUCK_NON_COST_ATTACK);
                            if (unitAttackBaseSkill.type == SkillTypeDefine.SKILL_TYPE_NON)
                            {
                                var weaponType = unitObject_1.getEquipWeaponType();

                                if (!(defenseMissFlag_2
                                    && (weaponType == 1
                                    || weaponType == 2
                                    || weaponType == 3
                                    || weaponType == 5
                                    || weaponType == STATE_NEXT_UNIT
                                    || weaponType == STATE_UNIT_HEALING
                                    || weaponType == STATE_INPUT_UNIT)))
                                {
                                    defenseNumberCounter += 1;
                                }
                            }
                        } else
                        {
                            doubleAttack_1 = false;
                        }
                    }

                    // The totals are stored from the first striker's view: damageDefense was dealt
                    // to unitObject_1 and damageAttack to unitObject_0. They are swapped back
                    // after a first-attack reversal.
                    damageDefense = damageValue_0 + damageValue_push_0;
                    damageAttack = damageValue_1 + damageValue_push_1;
                    drainAttack = drainValue_0 + drainValue_push_0;
                    drainDefense = drainValue_1 + drainValue_push_1;

                    // The short markers use 1 for miss, 2 for guard and 3 for critical; the result
                    // state turns them into effects. A guard is preferred over a miss when no
                    // damage was dealt, and a critical is shown only when damage was dealt.
                    shortDrawAttack = 0;

                    if (damageAttack == 0)
                    {
                        if (attackGardeFlag || attackGardeFlag_2)
                        {
                            shortDrawAttack = 2;
                        }else
                        if (defenseMissFlag || defenseMissFlag_2)
                        {
                            shortDrawAttack = 1;
                        }
                    } else
                    if (defenseCriticalFlag || defenseCriticalFlag_2)
                    {
                        shortDrawAttack = 3;
                    }



                    shortDrawDefense = 0;

                    if (damageDefense == 0)
                    {
                        if (defenseGardeFlag || defenseGardeFlag_2)
                        {
                            shortDrawDefense = 2;
                        }else
                        if (attackMissFlag || attackMissFlag_2)
                        {
                            shortDrawDefense = 1;
                        }
                    } else
                    if (attackCriticalFlag || attackCriticalFlag_2)
                    {
                        shortDrawDefense = 3;
                    }


                    // HP bars use fractions of maximum HP: hpNow 30 of 40 is 0.75, and 10 damage
                    // is 0.25. A first striker of ATTRIBUTE_OTHER is shown on the enemy side and
                    // an OTHER defender on the other side; otherwise the striker's attribute
                    // decides.
                    if (attackType == UnitObject.ATTRIBUTE_OTHER)
                    {
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageValue_1 / unitObject_0.getParamHpMax(), (float)damageValue_push_1 / unitObject_0.getParamHpMax());
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), (float)damageValue_0 / unitObject_1.getParamHpMax(), (float)damageValue_push_0 / unitObject_1.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY, (float)drainValue_0 / unitObject_0.getParamHpMax(), (float)drainValue_push_0 / unitObject_0.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY, (float)drainValue_1 / unitObject_1.getParamHpMax(), (float)drainValue_push_1 / unitObject_1.getParamHpMax());
                        battleManager.setData(BattleUnitObject.ATTRIBUTE_ENEMY, attackFlag, defenseFlag);
                    } else
                    if (defenseType == UnitObject.ATTRIBUTE_OTHER)
                    {
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageValue_1 / unitObject_0.getParamHpMax(), (float)damageValue_push_1 / unitObject_0.getParamHpMax());
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), (float)damageValue_0 / unitObject_1.getParamHpMax(), (float)damageValue_push_0 / unitObject_1.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY, (float)drainValue_0 / unitObject_0.getParamHpMax(), (float)drainValue_push_0 / unitObject_0.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY, (float)drainValue_1 / unitObject_1.getParamHpMax(), (float)drainValue_push_1 / unitObject_1.getParamHpMax());
                        battleManager.setData(BattleUnitObject.ATTRIBUTE_ALLY, attackFlag, defenseFlag);
                    }else
                    if (attackType == UnitObject.ATTRIBUTE_ALLY)
                    {
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageValue_1 / unitObject_0.getParamHpMax(), (float)damageValue_push_1 / unitObject_0.getParamHpMax());
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), (float)damageValue_0 / unitObject_1.getParamHpMax(), (float)damageValue_push_0 / unitObject_1.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY, (float)drainValue_0 / unitObject_0.getParamHpMax(), (float)drainValue_push_0 / unitObject_0.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY, (float)drainValue_1 / unitObject_1.getParamHpMax(), (float)drainValue_push_1 / unitObject_1.getParamHpMax());
                        battleManager.setData(BattleUnitObject.ATTRIBUTE_ALLY, attackFlag, defenseFlag);
                    }else
                    if (attackType == UnitObject.ATTRIBUTE_ENEMY)
                    {
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageValue_1 / unitObject_0.getParamHpMax(), (float)damageValue_push_1 / unitObject_0.getParamHpMax());
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), (float)damageValue_0 / unitObject_1.getParamHpMax(), (float)damageValue_push_0 / unitObject_1.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY, (float)drainValue_0 / unitObject_0.getParamHpMax(), (float)drainValue_push_0 / unitObject_0.getParamHpMax());
                        battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY, (float)drainValue_1 / unitObject_1.getParamHpMax(), (float)drainValue_push_1 / unitObject_1.getParamHpMax());
                        battleManager.setData(BattleUnitObject.ATTRIBUTE_ENEMY, attackFlag, defenseFlag);
                    }


                    // Backgrounds are loaded only when the animation will be shown.
                    if (UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag)
                    {
                        battleManager.setBackgroundImage(unitObject_0.getNowMapChip().getBattleBgId(), unitObject_1.getNowMapChip().getBattleBgId());
                    }

                    battleManager.setAttackData(unitObject_0.getParamClassId(), unitObject_0.getParamCharaId());
                    battleManager.setDefenseData(unitObject_1.getParamClassId(), unitObject_1.getParamCharaId());

                    battleManager.setDoubleAttack(doubleAttack_0, doubleAttack_1, doubleAttackData_0, doubleAttackData_1);


                    // In gameModeType 1, a battle between two units that are not ATTRIBUTE_OTHER
                    // uses colour 1.
                    if (gameModeType == 1
                        && unitObject_0.attribute != UnitObject.ATTRIBUTE_OTHER
                        && unitObject_1.attribute != UnitObject.ATTRIBUTE_OTHER)
                    {
                        battleManager.setAttributeColor(1);
                    }

                    var weapon_0 = unitObject_0.getEquipWeapon();
                    var weapon_1 = unitObject_1.getEquipWeapon();

                    battleManager.setDataWeapon(weapon_0.weaponType, weapon_1.weaponType, weapon_0.imageId, weapon_1.imageId);
                    battleManager.setDataWeaponEffect(weapon_0.effectId, weapon_1.effectId);

                    battleManager.setDataDead(defenseDeadFlag, attackDeadFlag, attackFinaleFlag, defenseFinaleFlag);
                    battleManager.setDataMiss(attackMissFlag, defenseMissFlag, attackMissFlag_2, defenseMissFlag_2);
                    battleManager.setDataCritical(attackCriticalFlag, defenseCriticalFlag, attackCriticalFlag_2, defenseCriticalFlag_2);
                    battleManager.setDataGuard(defenseGardeFlag, attackGardeFlag, defenseGardeFlag_2, attackGardeFlag_2);

                    if (firstAttackFlag)
                    {
                        battleManager.setFirstAttack(firstAttackSkill);
                    }

                    // Defence triggers are forwarded for strike 1 and then strike 2, the first
                    // striker's list through the attack-side setter and the defender's through the
                    // defence-side setter.
                    for (var i = 1; i <= 2; i++)
                    {
                        var defenseTriggerList = unitObject_0.getSkillBattleTriggerDTList(i);   //攻撃されたトリガー
                        for (var d = 0; d < defenseTriggerList.Count; d++)
                        {
                            battleManager.setSkillTriggerAttackDT(i, defenseTriggerList[d]);
                        }

                        var attackTriggerList = unitObject_1.getSkillBattleTriggerDTList(i);   //攻撃されたトリガー
                        for (var d = 0; d < attackTriggerList.Count; d++)
                        {
                            battleManager.setSkillTriggerDefenseDT(i, attackTriggerList[d]);
                        }
                    }

                    // The four slots are, in order: first strike, counter, second strike, second
                    // counter.
                    battleManager.setAbnormalState(abnormalState_0, abnormalState_1, abnormalState_2, abnormalState_3);

                    // All setter data is committed together, so dataCommit must stay after every
                    // setter.
                    battleManager.dataCommit();
                } else
                {
                    // A healing battle counts one use, and the heal amount gets the bonus skill's
                    // param[1] percent: 20 at 50 gives 30. Result types other than HEAL_1 carry no
                    // amount.
                    unitObject_0.exeSkillBattleTriggerHeal(unitObject_1);

                    numberCounter += 1;

                    if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
                    {
                        itemResultValue = MapUtil.getHealValue(actionUnit, attackTargetUnit);

                        //大盤振る舞い
                        var healSkill = unitObject_0.checkSkillBattleTriggerHeal(SkillTypeDefine.SKILL_TYPE_RANDOM_ALLY_UP_HEAL);
                        if (healSkill.type == SkillTypeDefine.SKILL_TYPE_RANDOM_ALLY_UP_HEAL)
                        {
                            itemResultValue += (itemResultValue * healSkill.param[1]) / 100;
                        }
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageAttack / unitObject_0.getParamHpMax(), 0);
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY_HEAL, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), (float)itemResultValue / unitObject_1.getParamHpMax(), 0);
                    }else
                    {
                        itemResultValue = 0;
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), (float)damageAttack / unitObject_0.getParamHpMax(), 0);
                        battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY_HEAL, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), 0, 0);
                    }

                    var triggerList = unitObject_0.getSkillBattleTriggerHealList();
                    for (var i = 0; i < triggerList.Count; i++)
                    {
                        battleManager.setSkillTriggerAttackAT(1, triggerList[i]);
                    }

                    if (UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag)
                    {
                        battleManager.setBackgroundImage(unitObject_0.getNowMapChip().getBattleBgId(), unitObject_1.getNowMapChip().getBattleBgId());
                    }

                    if (gameModeType == 1
                        && unitObject_0.attribute != UnitObject.ATTRIBUTE_OTHER
                        && unitObject_1.attribute != UnitObject.ATTRIBUTE_OTHER)
                    {

                        battleManager.setAttributeColor(1);
                    }

                    battleManager.setDataHeal(unitObject_0.attribute);
                    battleManager.setAttackData(unitObject_0.getParamClassId(), unitObject_0.getParamCharaId());
                    battleManager.setDefenseData(unitObject_1.getParamClassId(), unitObject_1.getParamCharaId());

                    battleManager.setDataWeapon(unitObject_0.getEquipWeaponType(), unitObject_1.getEquipWeaponType(), unitObject_0.getEquipWeaponImageId(), unitObject_1.getEquipWeaponImageId());

                    battleManager.dataCommit();
                }

                // When the battle uses up an allied weapon's remaining uses (counter 2, used 2),
                // weaponZeroFlag is set to 2 for heal weapons and 1 otherwise. The defender's
                // check runs second and can overwrite the value.
                if (0 < numberCounter)
                {
                    //武器回数消化処理、アイテムを一つ減らす
                    if (0 < unitObject_0.getEquipWeaponCounter())
                    {
                        if (unitObject_0.getEquipWeaponCounter() <= numberCounter)
                        {
                            if (unitObject_0.attribute == UnitObject.ATTRIBUTE_ALLY)
                            {
                                if (unitObject_0.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_HEAL)
                                {
                                    weaponZeroFlag = 2;
                                }else
                                {
                                    weaponZeroFlag = 1;
                                }
                            }
                        }
                    }
                }
                if (0 < defenseNumberCounter)
                {
                    if (0 < unitObject_1.getEquipWeaponCounter())
                    {
                        if (unitObject_1.getEquipWeaponCounter() <= defenseNumberCounter)
                        {
                            if (unitObject_1.attribute == UnitObject.ATTRIBUTE_ALLY)
                            {
                                if (unitObject_1.getEquipWeaponEffectType() == DefineData.WEAPON_EFFECT_TYPE_HEAL)
                                {
                                    weaponZeroFlag = 2;
                                }else
                                {
                                    weaponZeroFlag = 1;
                                }
                            }
                        }
                    }
                }

                // Each counted use removes one use from the equipped item, and attack ranges are
                // refreshed after that.
                for (var i = 0; i < numberCounter; i++)
                {
                    unitObject_0.useHandItem(unitObject_0.getEquipWeaponIndex());
                }

                for (var i = 0; i < defenseNumberCounter; i++)
                {
                    unitObject_1.useHandItem(unitObject_1.getEquipWeaponIndex());
                }

                unitObject_0.updateAttackRange();
                unitObject_1.updateAttackRange();
                // A first-attack reversal swaps the totals back, so that damageAttack and
                // drainAttack refer to actionUnit and damageDefense and drainDefense to
                // attackTargetUnit.
                if (firstAttackFlag)
                {
                    var tempValue = damageDefense;
                    damageDefense = damageAttack;
                    damageAttack = tempValue;

                    tempValue = drainDefense;
                    drainDefense = drainAttack;
                    drainAttack = tempValue;
                }

                if (!battleHealFlag)
                {
                    // The *All values are net HP loss: 8 damage minus 5 drain minus 6 finishing
                    // heal gives -3, which the result state applies as a 3 HP heal.
                    damageAttackAll = damageAttack - drainAttack - actionUnit.battleFinishHealValue;
                    damageDefenseAll = damageDefense - drainDefense - attackTargetUnit.battleFinishHealValue;

                    // Versus mode also keeps the loss capped at current HP: with hp 5 and a net
                    // loss of 9, 5 is recorded.
                    if (gameModeType == 1)
                    {
                        if (actionUnit.getParamHpNow() < damageAttackAll)
                        {
                            vsDamageAttackAll = actionUnit.getParamHpNow();
                        }else
                        {
                            vsDamageAttackAll = damageAttackAll;
                        }
                        if (attackTargetUnit.getParamHpNow() < damageDefenseAll)
                        {
                            vsDamageDefenseAll = attackTargetUnit.getParamHpNow();
                        }else
                        {
                            vsDamageDefenseAll = damageDefenseAll;
                        }
                    }
                }

                // Resurrection and interrupt data are saved right after the result is fixed,
                // before any animation plays.
                saveResurrectionFlag(false);
                saveInterruptData(1, false);
            } else
            {
                interruptFlag = STATE_EVENT_PERSUASION_START;
            }

            // The battle manager plays the loading step when the animation is shown, and setSkip
            // is called otherwise.
            if (UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag)
            {
                battleManager.setState(BattleManager.STATE_LOADING);
            }else
            {
                battleManager.setSkip();
            }
        }else

        //バトル開始後待機  待機後ウインドウを開く
        if (state == STATE_BATTLE_START_WINDOW)
        {
            // The battle window starts closed: the clip heights of both cameras are reset to 0.
            // The attribute plate always lists the allied side first when the actor is an ally.
            waitTime = WaitTimeObject.startTime(0.4f / GlobalData.Get().gameSpeed);
            battleWindowOpenHeight = 0;
            cameraBattle.clearClipScale();
            cameraBattle.setClipHeight_2(battleWindowOpenHeight);

            cameraBattleEffect3D.clearClipScale();
            cameraBattleEffect3D.setClipHeight_2(battleWindowOpenHeight);

            if (actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY)
            {
                battleWindow.setAttributePlate(actionUnit.attribute, attackTargetUnit.attribute);
            }else
            {
                battleWindow.setAttributePlate(attackTargetUnit.attribute, actionUnit.attribute);
            }
            battleWindow.open();

            deadUnit = null;
            deadMessageUnit = null;

            fade.fadeIn();
            battleBgmId = -1;

            // BGM choice: heal battles use the heal theme. An order to skip keeps the field music.
            // An enemy with a negative battleBgm also keeps it; otherwise its own tune is used.
            // With no enemy involved, the default battle theme plays.
            var bgmId = SoundManager.BGM_BATTLE;

            if (battleHealFlag)
            {
                bgmId = SoundManager.BGM_BATTLE_HEAL;
            }else
            if (battleBgmSkipOrder)
            {
                battleBgmSkipFlag = true;
            }else
            if (actionUnit.attribute == UnitObject.ATTRIBUTE_ENEMY)
            {
                if (actionUnit.battleBgm < 0)
                {
                    battleBgmSkipFlag = true;
                }else
                {
                    bgmId = actionUnit.battleBgm;
                    battleBgmSkipFlag = false;
                }
            }else
            if (attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ENEMY)
            {
                if (attackTargetUnit.battleBgm < 0)
                {
                    battleBgmSkipFlag = true;
                }else
                {
                    bgmId = attackTargetUnit.battleBgm;
                    battleBgmSkipFlag = false;
                }
            }else
            {
                battleBgmSkipFlag = false;
            }

            // When battle music will play, its id is stored and the wait grows from 0.4 to 0.6
            // seconds divided by game speed.
            if (!battleBgmSkipFlag)
            {
                battleBgmId = bgmId;
                waitTime = WaitTimeObject.startTime(0.6f / GlobalData.Get().gameSpeed);
            }

            battleManager.setState(BattleManager.STATE_BATTLE);
        }else

        //バトル開始から攻撃＋攻撃反撃が終了するまで
        if (state == STATE_BATTLE_START || state == STATE_BATTLE)
        { }else

        //バトル終了後、経験値
        if (state == STATE_BATTLE_RESULT)
        {
            // expLearningUnit starts empty; it is filled only if another unit takes part of the
            // experience.
            expLearningUnit = null;

            //対戦
            if (0 < vsLevelCap)
            {
                if (battleHealFlag)
                {
                    actionUnit.useHealFlag = true;
                }
            }else

            //回復アイテム
            if (battleHealFlag)
            {
                actionUnit.useHealFlag = true;
                //　経験値
                if (actionUnit.growFlag)
                {
                    var healValue = 0;
                    var payExpValue = 0;

                    // HEAL_1 experience is scaled by the HP actually restored. With a table value
                    // of 20, a heal of 15 and 6 missing HP, the result is 20*6/15 = 8. Other heals
                    // give half the table value.
                    if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
                    {
                        healValue = itemResultValue;
                        if (attackTargetUnit.getParamHpMax() - attackTargetUnit.getParamHpNow() < healValue)
                        {
                            healValue = attackTargetUnit.getParamHpMax() - attackTargetUnit.getParamHpNow();
                        }
                        payExpValue = ExpTableMasterData.Instance.getHealExpTable(actionUnit.getParamLevel()) * healValue / itemResultValue;
                    }else
                    {
                        payExpValue = ExpTableMasterData.Instance.getHealExpTable(actionUnit.getParamLevel()) / 2;
                    }

                    // Healing a lower-level unit divides experience by the level gap plus one:
                    // level 10 healing level 7 divides by 4, so 8 becomes 2.
                    if (attackTargetUnit.getParamLevel() < actionUnit.getParamLevel())
                    {
                        var levelAdvantage_2 = actionUnit.getParamLevel() - attackTargetUnit.getParamLevel() + 1;
                        payExpValue /= levelAdvantage_2;
                    }

                    // The unit's experience bonus and the UP_EXP skill each add their percentage
                    // in turn, and the result never drops below 1.
                    if (0 < actionUnit.getParamGetExpValue())
                    {
                        payExpValue += (payExpValue * actionUnit.getParamGetExpValue()) / 100;
                    }

                    var skillData = actionUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_UP_EXP);
                    if (skillData.type == SkillTypeDefine.SKILL_TYPE_UP_EXP)
                    {
                        payExpValue += (payExpValue * skillData.param[0]) / 100;
                    }

                    if (payExpValue <= 0)
                    {
                        payExpValue = 1;
                    }

                    // With skipped battles, the result window appears only on a level-up;
                    // otherwise experience is added silently. Units at maximum level gain nothing.
                    if (!actionUnit.checkLevelMax())
                    {
                        if (!battleManager.getSkipFlag() || actionUnit.checkLevelUp(payExpValue))
                        {
                            uiBattleResultWindow.setActive(actionUnit, payExpValue, 0, false);

                            var uiActWindowPos = uiActWindow.transform.localPosition;

                            if (uiActWindowPos.y < 465)
                            {
                                uiActWindow.setActiveText(false);
                            }
                        }else
                        {
                            actionUnit.setParamExp(actionUnit.getParamExp() + payExpValue);
                        }
                    }
                }
            }else

            //攻撃した側
            if (!actionUnit.checkDead() && actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY && actionUnit.growFlag)
            {
                // A kill pays the base payExp plus payExp scaled by the target's hpNow over its
                // maximum: 30 base, 10 of 40 HP gives 7 + 30 = 37. Without a kill, damage is
                // scaled the same way: 12 of 40 gives 9, and at least 1.
                if (0 < attackTargetUnit.payExp)
                {
                    var payExpValue = 0;
                    if (attackTargetUnit.hpNow <= damageDefenseAll)
                    {
                        payExpValue = attackTargetUnit.payExp * attackTargetUnit.hpNow / attackTargetUnit.getParamHpMax();
                        payExpValue += attackTargetUnit.payExp;
                        if (payExpValue <= 0)
                        {
                            payExpValue = 1;
                        }
                    }else
                    if (0 < damageDefenseAll)
                    {
                        payExpValue = attackTargetUnit.payExp * damageDefenseAll / attackTargetUnit.getParamHpMax();
                        if (payExpValue <= 0)
                        {
                            payExpValue = 1;
                        }
                    }

                    if (0 < actionUnit.getParamGetExpValue())
                    {
                        payExpValue += (payExpValue * actionUnit.getParamGetExpValue()) / 100;
                    }

                    var skillData = actionUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_UP_EXP);
                    if (skillData.type == SkillTypeDefine.SKILL_TYPE_UP_EXP)
                    {
                        payExpValue += (payExpValue * skillData.param[0]) / 100;
                    }

                    if (0 < payExpValue)
                    {
                        // Part of the experience can go to another unit. If both are at maximum
                        // level, or only the partner is, nobody shares. If only the actor is at
                        // maximum, the partner gets 30% + 1. Otherwise 37 becomes 12 for the
                        // partner and 26 for the actor.
                        expLearningUnit = getExpLearningUnit();
                        if (expLearningUnit != null)
                        {
                            if (actionUnit != expLearningUnit)
                            {
                                if (actionUnit.checkLevelMax() && expLearningUnit.checkLevelMax())
                                {
                                    expLearningUnit = null;
                                }else
                                if (actionUnit.checkLevelMax())
                                {
                                    expLearningValue = (int)(payExpValue * 0.3f) + 1;
                                }else
                                if (expLearningUnit.checkLevelMax())
                                {
                                    expLearningUnit = null;
                                }else
                                {
                                    expLearningValue = (int)(payExpValue * 0.3f) + 1;
                                    payExpValue = (int)(payExpValue * 0.7f) + 1;
                                }
                            }else
                            {
                                expLearningUnit = null;
                            }
                        }
                        if (!actionUnit.checkLevelMax())
                        {
                            if (!battleManager.getSkipFlag() || actionUnit.checkLevelUp(payExpValue))
                            {
                                uiBattleResultWindow.setActive(actionUnit, payExpValue, 0, false);

                                var uiActWindowPos = uiActWindow.transform.localPosition;

                                if (uiActWindowPos.y < 465)
                                {
                                    uiActWindow.setActiveText(false);
                                }
                            }else
                            {
                                actionUnit.setParamExp(actionUnit.getParamExp() + payExpValue);
                            }
                        }
                    }
                }
            }else


            //防御側
            if (!attackTargetUnit.checkDead() && attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ALLY && attackTargetUnit.growFlag && 0 < actionUnit.payExp)
            {
                // Defender experience is checked only when the attacker branch did not apply, so a
                // single battle pays at most one of the two sides.
                var payExpValue = 0;
                if (actionUnit.hpNow <= damageAttackAll)
                {
                    payExpValue = actionUnit.payExp * actionUnit.hpNow / actionUnit.getParamHpMax();
                    payExpValue += actionUnit.payExp;

                    if (payExpValue <= 0)
                    {
                        payExpValue = 1;
                    }
                }else
                if (0 < damageAttackAll)
                {
                    payExpValue = actionUnit.payExp * damageAttackAll / actionUnit.getParamHpMax();
                    if (payExpValue <= 0)
                    {
                        payExpValue = 1;
                    }
                }

                if (0 < attackTargetUnit.getParamGetExpValue())
                {
                    payExpValue += (payExpValue * attackTargetUnit.getParamGetExpValue()) / 100;
                }

                var skillData = attackTargetUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_UP_EXP);
                if (skillData.type == SkillTypeDefine.SKILL_TYPE_UP_EXP)
                {
                    payExpValue += (payExpValue * skillData.param[0]) / 100;
                }

                if (0 < payExpValue)
                {
                    expLearningUnit = getExpLearningUnit();
                    if (expLearningUnit != null)
                    {
                        if (attackTargetUnit != expLearningUnit)
                        {
                            if (attackTargetUnit.checkLevelMax() && expLearningUnit.checkLevelMax())
                            {
                                expLearningUnit = null;
                            }else
                            if (attackTargetUnit.checkLevelMax())
                            {
                                expLearningValue = (int)(payExpValue * 0.3f) + 1;
                            }else
                            if (expLearningUnit.checkLevelMax())
                            {
                                expLearningUnit = null;
                            }else
                            {
                                expLearningValue = (int)(payExpValue * 0.3f) + 1;
                                payExpValue = (int)(payExpValue * 0.7f) + 1;
                            }
                        }else
                        {
                            expLearningUnit = null;
                        }
                    }
                    if (!attackTargetUnit.checkLevelMax())
                    {
                        if (!battleManager.getSkipFlag() || attackTargetUnit.checkLevelUp(payExpValue))
                        {
                            uiBattleResultWindow.setActive(attackTargetUnit, payExpValue, 0, false);

                            var uiActWindowPos = uiActWindow.transform.localPosition;

                            if (uiActWindowPos.y < 465)
                            {
                                uiActWindow.setActiveText(false);
                            }
                        }else
                        {
                            attackTargetUnit.setParamExp(attackTargetUnit.getParamExp() + payExpValue);
                        }
                    }
                }
            }


            // On ranking stages, the net damage lead of the allied side is added to the score:
            // dealing 20 while taking 5 adds 15. A negative lead adds nothing.
            if (GlobalData.Get().rankingStageType != 0)
            {
                if (!battleHealFlag)
                {
                    if (actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY
                        && attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ENEMY)
                    {
                        var damageValue = damageDefenseAll - damageAttackAll;
                        if (0 < damageValue)
                        {
                            rankingDamageScore += damageValue;
                        }
                    }else
                    if (actionUnit.attribute == UnitObject.ATTRIBUTE_ENEMY
                        && attackTargetUnit.attribute == UnitObject.ATTRIBUTE_ALLY)
                    {
                        var damageValue = damageAttackAll - damageDefenseAll;
                        if (0 < damageValue)
                        {
                            rankingDamageScore += damageValue;
                        }
                    }
                }
            }
        }else

        //バトル終了後、経験値習得
        if (state == STATE_BATTLE_RESULT_EXP_LEARNING)
        {
            // The sharing partner gets expLearningValue under the same rules as the main unit: the
            // result window on a level-up or when animations are shown, otherwise silent addition.
            if (!expLearningUnit.checkLevelMax())
            {
                if (!battleManager.getSkipFlag() || expLearningUnit.checkLevelUp(expLearningValue))
                {
                    uiBattleResultWindow.setActive(expLearningUnit, expLearningValue, 0, true);

                    var uiActWindowPos = uiActWindow.transform.localPosition;

                    if (uiActWindowPos.y < 465)
                    {
                        uiActWindow.setActiveText(false);
                    }
                }else
                {
                    expLearningUnit.setParamExp(expLearningUnit.getParamExp() + expLearningValue);
                }
            }
        }else

        //ユニット死亡画面表示
        if (state == STATE_BATTLE_DEAD)
        {
            if (GlobalData.Get().soundManager != null)
            {
                soundManager.playBgm(SoundManager.BGM_SAD_PIANO, false);
            }
            // The dead unit's window opens for deadMessageUnit.
            uiBattleDeadWindow.open(deadMessageUnit);
        }else

        //バトル終了後
        if (state == STATE_BATTLE_RESULT_2)
        {
            // The battle outcome is applied to the map here. Leftover short effects are cleared
            // first, so only this battle's effects are shown.
            actionUnit.clearShortEffectList();
            attackTargetUnit.clearShortEffectList();

            if (battleHealFlag)
            {
                // HEAL_1 restores the stored amount. HEAL_2 lifts poison, stun and blindness,
                // whichever are present.
                if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
                {
                    attackTargetUnit.healing(itemResultValue);
                    attackTargetUnit.addShortEffectId(UnitObject.STATE_HEAL_TEXT_EFFECT);
                }else
                if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_2)
                {
                    if (attackTargetUnit.poisonFlag)
                    {
                        attackTargetUnit.setPoison(false);
                    }
                    if (attackTargetUnit.stanFlag)
                    {
                        attackTargetUnit.setStan(false);
                    }
                    if (attackTargetUnit.darkFlag)
                    {
                        attackTargetUnit.setDark(false);
                    }
                    attackTargetUnit.addShortEffectId(UnitObject.STATE_HEAL_EFFECT);
                }
            } else
            {
                //攻撃されたほうがダメージを受ける
                var targetUnit = attackTargetUnit;
                // The marker effect belongs to whoever was unitObject_1 in the battle, which after
                // a first-attack reversal is the actor.
                if (firstAttackFlag)
                {
                    targetUnit = actionUnit;
                }

                if (shortDrawDefense == 1)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_MISS_EFFECT);
                }else
                if (shortDrawDefense == 2)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_GAUDE_EFFECT);
                }else
                if (shortDrawDefense == 3)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_CRITICAL_EFFECT);
                }

                // This recomputes damageDefenseAll. A positive value damages the target, a
                // negative one heals it unless it is already full, and zero still calls damage(0).
                var damageValue = damageDefense - drainDefense - attackTargetUnit.battleFinishHealValue;

                if (0 < damageValue)
                {
                    attackTargetUnit.damage(damageValue);
                    attackTargetUnit.addShortEffectId(UnitObject.STATE_DAMAGE_TEXT_EFFECT);
                }else
                if (damageValue < 0)
                {
                    if (attackTargetUnit.getParamHpNow() < attackTargetUnit.getParamHpMax())
                    {
                        attackTargetUnit.healing(-damageValue);
                        attackTargetUnit.addShortEffectId(UnitObject.STATE_HEAL_TEXT_EFFECT);
                    }
                }else
                {
                    attackTargetUnit.damage(0);
                }
                if (expLearningUnit != null)
                {
                    expLearningUnit.damage(0);
                }
                // The finishing heal is cleared once applied, so a later battle does not count it
                // again.
                attackTargetUnit.battleFinishHealValue = 0;

                damageValue = damageAttackAll;

                //攻撃した側がダメージを受ける
                targetUnit = actionUnit;
                if (firstAttackFlag)
                {
                    targetUnit = attackTargetUnit;
                }

                if (shortDrawAttack == 1)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_MISS_EFFECT);
                }else
                if (shortDrawAttack == 2)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_GAUDE_EFFECT);
                }else
                if (shortDrawAttack == 3)
                {
                    targetUnit.addShortEffectId(UnitObject.STATE_CRITICAL_EFFECT);
                }

                // The actor's net loss is applied the same way as the target's.
                if (0 < damageValue)
                {
                    actionUnit.damage(damageValue);
                    actionUnit.addShortEffectId(UnitObject.STATE_DAMAGE_TEXT_EFFECT);
                }
                else if (damageValue < 0)
                {
                    if (actionUnit.getParamHpNow() < actionUnit.getParamHpMax())
                    {
                        actionUnit.healing(-damageValue);
                        actionUnit.addShortEffectId(UnitObject.STATE_HEAL_TEXT_EFFECT);
                    }
                }
                else
                {
                    actionUnit.damage(0);
                }
                actionUnit.battleFinishHealValue = 0;

                // Status effects are applied only to survivors, for both strikes. Poison always
                // takes the newer damage and turn values, but the effect is shown only when it is
                // new.
                if (0 < attackTargetUnit.getParamHpNow())
                {
                    for (var d = 1; d <= 2; d++)
                    {
                        var attackTrigger = actionUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
                        if (attackTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                        {
                            if (!attackTargetUnit.poisonFlag)
                            {
                                attackTargetUnit.addShortEffectId(UnitObject.STATE_POISON_EFFECT);
                            }
                            attackTargetUnit.poisonDamage = attackTrigger.param[1];
                            attackTargetUnit.poisonTurn = attackTrigger.param[2];
                        }

                        attackTrigger = actionUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
                        if (attackTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                        {
                            if (!attackTargetUnit.stanFlag)
                            {
                                attackTargetUnit.addShortEffectId(UnitObject.STATE_STAN_EFFECT);
                                // A new stun gets a random draw between param[1] and param[2] + 1
                                // as passed, plus one. STATE_UNIT_HEALING lowers the count at each
                                // of the unit's turns and lifts it at 0, so a value of 3 gives two
                                // stunned turns.
                                attackTargetUnit.stanTurn = GlobalData.Get().getRandom( attackTrigger.param[1], attackTrigger.param[2] + 1) + 1;
                            }
                        }

                        attackTrigger = actionUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
                        if (attackTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                        {
                            if (!attackTargetUnit.darkFlag)
                            {
                                attackTargetUnit.addShortEffectId(UnitObject.STATE_DARK_EFFECT);
                            }
                            // Blindness takes the newer hit penalty and turn count even if already
                            // blinded, but its effect is shown only when it is new.
                            attackTargetUnit.darkDownHit = attackTrigger.param[1];
                            attackTargetUnit.darkTurn = GlobalData.Get().getRandom(attackTrigger.param[2], attackTrigger.param[3] + 1);
                        }
                    }
                }

                if (0 < actionUnit.getParamHpNow())
                {
                    for (var d = 1; d <= 2; d++)
                    {
                        var defenseTrigger = attackTargetUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON);
                        if (defenseTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_POISON)
                        {
                            if (!actionUnit.poisonFlag)
                            {
                                actionUnit.addShortEffectId(UnitObject.STATE_POISON_EFFECT);
                            }
                            actionUnit.poisonDamage = defenseTrigger.param[1];
                            actionUnit.poisonTurn = defenseTrigger.param[2];
                        }

                        defenseTrigger = attackTargetUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN);
                        if (defenseTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_STAN)
                        {
                            if (!actionUnit.stanFlag)
                            {
                                actionUnit.addShortEffectId(UnitObject.STATE_STAN_EFFECT);
                                actionUnit.stanTurn = GlobalData.Get().getRandom(defenseTrigger.param[1], defenseTrigger.param[2] + 1) + 1;
                            }
                        }

                        defenseTrigger = attackTargetUnit.checkSkillBattleTriggerAT(d, SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK);
                        if (defenseTrigger.type == SkillTypeDefine.SKILL_TYPE_ABNORMAL_DARK)
                        {
                            if (!actionUnit.darkFlag)
                            {
                                actionUnit.addShortEffectId(UnitObject.STATE_DARK_EFFECT);
                            }
                            actionUnit.darkDownHit = defenseTrigger.param[1];
                            actionUnit.darkTurn = GlobalData.Get().getRandom(defenseTrigger.param[2], defenseTrigger.param[3] + 1);
                        }
                    }
                }
            }
            messageWindow = null;

            // Both units' effect queues start playing after everything has been queued.
            actionUnit.startShortEffect();
            attackTargetUnit.startShortEffect();
        } else

        //バトル終了後ダメージがAPPする
        if (state == STATE_BATTLE_END)
        {
            // Ending a shown battle closes the battle window and destroys the four name and level
            // labels. Each field is nulled so a later battle can make fresh ones.
            if (UserSystemData.Get().battleAnimeSkipFlag == 0 || eventBattleFlag)
            {
                battleWindow.close();

                if (battleAllyUnitName != null)
                {
                    Destroy(battleAllyUnitName.gameObject);
                    battleAllyUnitName = null;
                }
                if (battleAllyUnitLevel != null)
                {
                    Destroy(battleAllyUnitLevel.gameObject);
                    battleAllyUnitLevel = null;
                }
                if (battleEnemyUnitName != null)
                {
                    Destroy(battleEnemyUnitName.gameObject);
                    battleEnemyUnitName = null;
                }
                if (battleEnemyUnitLevel != null)
                {
                    Destroy(battleEnemyUnitLevel.gameObject);
                    battleEnemyUnitLevel = null;
                }
            }
        }else

        //ユニット死亡  ここでキャラクターが倒れる
        if (state == STATE_BATTLE_KEGA)
        {
            // The message reads "X has fallen". A fade-in starts only when checkFadeIn reports
            // true.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, deadMessageUnit.getParamName() + "は倒れた", MessageWindow.getHeight(1), false);
            if (fade.checkFadeIn())
            {
                fade.fadeIn();
            }
        }else

        //ゲームオーバー
        if (state == STATE_BATTLE_KEGA_2)
        {
            // A stage-specific lose message is shown unless its text is "無し" ("none"), which shows
            // nothing. Without one, gameOverSayId is used when it is set.
            if (0 <= uniqueLoseMessageSetId)
            {
                var titleMessage = GlobalData.Get().stageData.strList[uniqueLoseMessageSetId];
                if (titleMessage.CompareTo("無し") == 0)
                {
                    //何もしない
                } else
                {
                    uiBattleDeadWindow.open_2(titleMessage);
                }
            }else
            if (0 <= gameOverSayId)
            {
                uiBattleDeadWindow.open_2(gameOverSayId);
            }
            fade.fadeIn();
        }else

        //ユニットの行動終了した
        if (state == STATE_UNIT_END)
        {
            // Every unit that took part is reset with battleEndInit, for both sides.
            if (actionUnit != null)
            {
                actionUnit.battleEndInit();
            }
            if (attackTargetUnit != null)
            {
                attackTargetUnit.battleEndInit();
            }

            // When the actor has not yet been marked done, an ally releases waiting AI units
            // around its tile, a living actor's icon is marked finished, and actionEndInit closes
            // its action.
            if (actionUnit != null && !actionUnit.actionFlag && !actionUnit.doFlag)
            {
                if (actionUnit.attribute == UnitObject.ATTRIBUTE_ALLY)
                {
                    var mapchip = actionUnit.getNowMapChip();
                    checkAiWaitReleaseArea(mapchip.posX, mapchip.posY);
                }

                if (!actionUnit.checkDead())
                {
                    uiActiveBattleWindow.unitActionFinish(actionUnit.getUiActiveBattleIcon());
                }

                actionUnit.actionEndInit();
            }

            updataUnitSkillParam(false);
            drawSkillAll();

            // A unit standing on its current patrol chip moves its patrol route to the next point.
            if (actionUnit != null)
            {
                if (actionUnit.getPatrolRoute() == actionUnit.getNowMapChip())
                {
                    actionUnit.setNextPatrolRoute();
                }
            }
        }else

        //ユニットが終了して状態をチェックする
        if (state == STATE_UNIT_END_CHECK)
        {
        } else

        //ユニット死亡  ここではダメージがすでに入っている
        if (state == STATE_UNIT_DEAD)
        {
            // A death plays the disappear sound only if the global sound manager exists, then
            // calls dead() on deadUnit.
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DISAPPEAR, 0f, 0f, 1f, 0f, 0);
            }
            deadUnit.dead();
        }else

        //ユニット死亡  イベントでキャラクターが倒れる
        if (state == STATE_UNIT_DEAD_EVENT)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DISAPPEAR, 0f, 0f, 1f, 0f, 0);
            }
            deadUnit.dead();
        }else
        if (state == STATE_UNIT_DEAD_CONTINUE)
        {
        }else

        //目覚める
        if (state == STATE_UNIT_GET_UP)
        {
            actionUnit.setSleep(false);
            actionUnit.setState(UnitObject.STATE_GET_UP_EFFECT);
        }else

        //アイテムの効果を表示する
        if (state == STATE_UNIT_ITEM_EFFECT)
        {
            // HEAL_1 heals the target, HEAL_2 here lifts only poison, and REPAIR restores weapon
            // uses. Each waits one second; any other item waits 0.3 seconds.
            if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_1)
            {
                waitTime = WaitTimeObject.startTime(1);

                itemResultTargetUnit.healing(itemResultValue);
                itemResultTargetUnit.setState(UnitObject.STATE_HEAL_TEXT_EFFECT);
            }else
            if (itemResultType == DefineData.ITEM_RESULT_USE_HEAL_2)
            {
                waitTime = WaitTimeObject.startTime(1);

                itemResultTargetUnit.setPoison(false);
                itemResultTargetUnit.setState(UnitObject.STATE_HEAL_EFFECT);
            }else
            if (itemResultType == DefineData.ITEM_RESULT_USE_REPAIR)
            {
                waitTime = WaitTimeObject.startTime(1);

                itemResultTargetUnit.repairWeapon(itemResultValue);
                itemResultTargetUnit.setState(UnitObject.STATE_HEAL_EFFECT);
            }else
            {
                waitTime = WaitTimeObject.startTime(0.3f);
            }
            messageWindow = null;
        }else

        //宝箱開ける
        if (state == STATE_UNIT_OPEN_CHEST)
        {
        }else

        //ユニットのアイテムドロップをチェックする
        if (state == STATE_UNIT_ITEM_DROP_CHECK)
        {
        } else

        //アイテムドロップ　表示
        if (state == STATE_UNIT_ITEM_DROP)
        {
            // A drop comes either from a treasure entry or from a direct item type. Each source is
            // reset once read, so the same drop is not shown twice.
            if (0 <= dropItemTreasureId
                || dropItemItemType != 0)
            {
                var dropItem = null as TreasureData;

                if (0 <= dropItemTreasureId)
                {
                    dropItem = treasureManager.getTreasureData(dropItemTreasureId);
                    dropItemTreasureId = -1;
                }
                else if (dropItemItemType != 0)
                {
                    dropItem = new TreasureData();
                    dropItem.itemType = dropItemItemType;
                    dropItem.itemId = dropItemItemId;

                    dropItemItemType = 0;
                }

                if (dropItem != null)
                {
                    // Type 3 is money. An enemy drop collected by a unit with the money-up skill
                    // gains param[0] percent: 100 at 20 gives 120.
                    if (dropItem.itemType == 3)
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                        }
                        var getValue = dropItem.getNumber;

                        if (treasureEnemyDropFlag)
                        {
                            var skillData = treasureUnit.checkSkill(SkillTypeDefine.SKILL_TYPE_GET_MONEY_UP);
                            if (skillData.type == SkillTypeDefine.SKILL_TYPE_GET_MONEY_UP)
                            {
                                getValue += (getValue * skillData.param[0]) / 100;
                            }
                        }

                        UserLegionData.Get().getMoneyHand(getValue);

                        itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, "銀貨を" + getValue + "枚手に入れた");
                        itemGetWindow.setSoundMuteFlag(true);
                        itemGetWindow.Open();
                        UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId);
                    }else
                    if (checkWinConditionItem(dropItem.itemType, dropItem.itemId))
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                        }
                        // A win-condition item raises the counter at the index where its id
                        // appears in winConditionItemId.
                        var itemIndex = -1;
                        if (winConditionItemId != null && 0 < winConditionItemId.Count)
                        {
                            for (var i = 0; i < winConditionItemId.Count; i++)
                            {
                                if (winConditionItemId[i] == dropItem.itemId)
                                {
                                    itemIndex = i;
                                    break;
                                }
                            }
                        }

                        winConditionItemCounter[itemIndex]++;
                        var itemName = string.Empty;
                        var itemMasterData_3 = ItemMasterData.Get(dropItem.itemId);
                        itemName = itemMasterData_3.name;

                        itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, itemName + "を手に入れた");
                        itemGetWindow.setSoundMuteFlag(true);
                        itemGetWindow.Open();
                    }else
                    if (dropItem.itemType == 2
                      && (ItemMasterData.Get(dropItem.itemId).resultType == DefineData.ITEM_RESULT_MATERIAL
                      || ItemMasterData.Get(dropItem.itemId).resultType == DefineData.ITEM_RESULT_EVENT))
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                        }
                        UserLegionData.Get().addTempItemData(2, dropItem.itemId);

                        var itemName = string.Empty;
                        var itemMasterData_2 = ItemMasterData.Get(dropItem.itemId);
                        itemName = itemMasterData_2.name;

                        itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, itemName + "を手に入れた" + "\n※素材のため倉庫へ送ります");
                        itemGetWindow.setSoundMuteFlag(true);
                        itemGetWindow.Open();
                        UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId);
                    }else
                    if (dropItem.itemType == 2
                      && ItemMasterData.Get(dropItem.itemId).resultType == DefineData.ITEM_TYPE_AP_RECOVERY)
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                        }
                        // AP recovery items add their resultValue to apRecoveryItemCounter. The
                        // stage clear connection reports this counter.
                        apRecoveryItemCounter.Value += ItemMasterData.Get(dropItem.itemId).resultValue;

                        var itemName = string.Empty;
                        var itemMasterData_1 = ItemMasterData.Get(dropItem.itemId);
                        itemName = itemMasterData_1.name;

                        itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, itemName + "を手に入れた");
                        itemGetWindow.setSoundMuteFlag(true);
                        itemGetWindow.Open();
                        UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId);
                    }else
                    if (dropItem.itemType == 2
                      && ItemMasterData.Get(dropItem.itemId).resultType == DefineData.ITEM_TYPE_RANKING_POINT)
                    {
                        if (GlobalData.Get().soundManager != null)
                        {
                            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                        }
                        // The ranking point window receives the current rankingPoint before the
                        // drop's amount is added.
                        rankingItemGetWindow = RankingItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, rankingPoint, dropItem.getNumber);
                        rankingItemGetWindow.setSoundMuteFlag(true);
                        rankingItemGetWindow.Open();

                        rankingPoint += dropItem.getNumber;
                    }else
                    {
                        // With no receiving unit, weapons (1) and items (2) go to storage, and
                        // anything else shows "there was nothing".
                        if (treasureUnit == null)
                        {
                            var itemName = string.Empty;
                            if (dropItem.itemType == 1)
                            {
                                if (GlobalData.Get().soundManager != null)
                                {
                                    GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY);
                                }
                                UserLegionData.Get().addTempItemData(1, dropItem.itemId);
                                var weaponMasterData_2 = WeaponMasterData.Get(dropItem.itemId);
                                itemName = weaponMasterData_2.name;

                                itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, itemName + "を手に入れた" + "\n※倉庫へ送ります");
                                itemGetWindow.setSoundMuteFlag(true);
                                itemGetWindow.Open();
                                UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId);
                            } else
                            if (dropItem.itemType == 2)
                            {
                                if (GlobalData.Get().soundManager != null)
                                {
                                    GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                                }
                                UserLegionData.Get().addTempItemData(2, dropItem.itemId);
                                var itemMasterData_0 = ItemMasterData.Get(dropItem.itemId);
                                itemName = itemMasterData_0.name;

                                itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, itemName + "を手に入れた" + "\n※倉庫へ送ります");
                                itemGetWindow.setSoundMuteFlag(true);
                                itemGetWindow.Open();
                                UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId);
                            } else
                            {
                                messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "何もなかった", MessageWindow.getHeight(1), false);
                            }
                        }else
                        if (dropItem.itemType == 1
                            || dropItem.itemType == 2)
                        {
                            // A unit with a free slot takes the item, and equips a weapon if it
                            // had none. A full unit queues the item in sendItemList with its full
                            // use count, for STATE_UNIT_ITEM_SEND_STORAGE to handle.
                            var blankIndex = treasureUnit.getUnitData().getBlankHandItemIndex();
                            if (0 <= blankIndex)
                            {
                                treasureUnit.addHandItem(dropItem.itemType, dropItem.itemId);
                                if (dropItem.itemType == 1 && treasureUnit.getEquipWeaponIndex() < 0)
                                {
                                    treasureUnit.equipWeapon();
                                    treasureUnit.updateAttackRange();
                                }
                            } else
                            {
                                var useCounter = 0;
                                if (dropItem.itemType == 1)
                                {
                                    var weaponMasterData_1 = WeaponMasterData.Get(dropItem.itemId);
                                    useCounter = weaponMasterData_1.maxUseCounter;
                                }else
                                if (dropItem.itemType == 2)
                                {
                                    var itemMasterData_1 = ItemMasterData.Get(dropItem.itemId);
                                    useCounter = itemMasterData_1.maxUseCounter;
                                }

                                if (sendItemList == null)
                                {
                                    sendItemList = new List<ItemData>();
                                }
                                var itemData = new ItemData();
                                itemData.type = dropItem.itemType;
                                itemData.id = dropItem.itemId;
                                itemData.number = useCounter;

                                sendItemList.Add(itemData);
                            }

                            var itemName = string.Empty;
                            if (dropItem.itemType == 1)
                            {
                                if (GlobalData.Get().soundManager != null)
                                {
                                    GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY);
                                }
                                var weaponMasterData = WeaponMasterData.Get(dropItem.itemId);
                                itemName = weaponMasterData.name;
                            }else
                            if (dropItem.itemType == 2)
                            {
                                if (GlobalData.Get().soundManager != null)
                                {
                                    GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                                }
                                var itemMasterData = ItemMasterData.Get(dropItem.itemId);
                                itemName = itemMasterData.name;
                            }
                            itemGetWindow = ItemGetWindow.CreateObject(dropItem.itemType, dropItem.itemId, treasureUnit.getParamName() + "は" + "\n" + itemName + "を手に入れた");
                            itemGetWindow.setSoundMuteFlag(true);
                            itemGetWindow.Open();
                            UserLegionData.Get().logAddGetItem(1, dropItem.itemType, dropItem.itemId, treasureUnit);
                        }else
                        {
                            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "何もなかった", MessageWindow.getHeight(1), false);
                        }
                    }
                }
            }else
            {
                messageWindow = null;
            }
        }else

        //アイテム保持制限を超えた
        if (state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE)
        {
            // The message reads "X's inventory is full", shown under a fade that the hand-over
            // states later reverse.
            fade.fadeIn();
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, treasureUnit.getParamName() + "は\n持ち物がいっぱいです", MessageWindow.getHeight(2), false);
        }else

        //アイテム保持制限メッセージを表示して少し待つ
        if (state == STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2)
        {
            // The follow-up message asks the player to choose an item to send to storage.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫へ送るアイテムを選択してください", MessageWindow.getHeight(1), false);
        }else

        //アイテム保持制限ウインドウを表示する
        if (state == STATE_UNIT_ITEM_HAND_OVER_WINDOW)
        {
            // The same prompt becomes a title window, and the hand item window opens in hand-over
            // mode for the treasure unit.
            nguiTitleWindow = NGUITitleWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "倉庫へ送るアイテムを選択してください");
            nguiTitleWindow.open();
            nguiTitleWindow.setFontSize(STATE_ITEM_CHANGE);

            uiUnitHandItemWindow.openHandOver(treasureUnit);
        } else

        //アイテム保持制限により表示しなかったアイテムを倉庫へ送る
        if (state == STATE_UNIT_ITEM_SEND_STORAGE)
        {
            // The message confirms that the items were sent to storage.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "アイテムを倉庫へ送りました", MessageWindow.getHeight(1), true);
        } else

        //ドア開
        if (state == STATE_DOOR_OPEN)
        {
        }else

        //ドア行く
        if (state == STATE_DOOR_GO_MOVE)
        {
            // The door move scrolls to the chip of the waiting animation object; the way back uses
            // the stored coordinates.
            setMapMove(waitAnimationObject.getMapChipObject().posX, waitAnimationObject.getMapChipObject().posY, 1f);
        }else

        //ドア戻る
        if (state == STATE_DOOR_BACK_MOVE)
        {
            setMapMove_2(waitAnimationBackX, waitAnimationBackY, 1f);
        }else

        //行動アイコン待機
        if (state == STATE_UI_ACTIVE_ICON_WAIT)
        {
            // The icon row is redrawn and given 0.6 seconds.
            uiActiveBattleWindow.setIconState();
            waitTime = WaitTimeObject.startTime(0.6f);
        }else

        //ステージ開始
        if (state == STATE_STAGE_START)
        {
            // Stage start opens the action and icon windows, orders the unit list and computes
            // skills with true. A start jingle plays only if the sound manager exists.
            uiActWindow.open();
            uiActiveBattleWindow.open();
            dragArea.setState(0);
            stageClearWindow.setActive(0);
            unitListSort_1();
            updataUnitSkillParam(true);

            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_START);
            }
        }else

        //ステージクリア
        if (state == STATE_STAGE_CLEAR)
        {
            // Stage clear records the clear flag, shows the clear window, plays the clear jingle,
            // stops the field BGM and waits 4 seconds.
            GlobalData.Get().selectStageClearFlag = 1;
            stageClearState = 1;
            dragArea.setState(0);
            stageClearWindow.setActive(1);
            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_STAGECLEAR, true);
            GlobalData.Get().soundManager.stopBgmField();

            waitTime = WaitTimeObject.startTime(4f);
        }else

        //報酬を取得する
        if (state == STATE_STAGE_CLEAR_REWARD_GET)
        {
            // Section rewards: types 1 and 2 go to temporary storage, 3 is money, 4 and 5 are only
            // logged, and 6 creates a new unit. Any entry sets section_reward_flag.
            var addTempItemFlag = false;

            if (UserLegionData.Get().sectionRewardList != null)
            {
                for (var i = 0; i < UserLegionData.Get().sectionRewardList.Count; i++)
                {
                    var rewardType = UserLegionData.Get().sectionRewardList[i].type;
                    var rewardId = UserLegionData.Get().sectionRewardList[i].id;
                    var rewardNumber = UserLegionData.Get().sectionRewardList[i].number;

                    if (rewardType == 1)
                    {
                        UserLegionData.Get().addTempItemData(rewardType, rewardId);
                        addTempItemFlag = true;
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardId);
                    }else
                    if (rewardType == 2)
                    {
                        UserLegionData.Get().addTempItemData(rewardType, rewardId);
                        addTempItemFlag = true;
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardId);
                    }else
                    if (rewardType == 3)
                    {
                        UserLegionData.Get().getMoneyHand(rewardNumber);
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardNumber);
                    }else
                    if (rewardType == 4)
                    {
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardNumber);
                    }else
                    if (rewardType == 5)
                    {
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardNumber);
                    }else
                    if (rewardType == 6)
                    {
                        var unitData = new UnitData();
                        unitData.createUnitData(rewardId);
                        UserLegionData.Get().addNewUnitData(unitData, true);
                        UserLegionData.Get().logAddGetItem(2, rewardType, rewardId);
                    }
                    section_reward_flag = true;
                }
            }
            if (UserLegionData.Get().chapterRewardList != null)
            {
                for (var i = 0; i < UserLegionData.Get().chapterRewardList.Count; i++)
                {
                    var rewardType = UserLegionData.Get().chapterRewardList[i].type;
                    var rewardId = UserLegionData.Get().chapterRewardList[i].id;
                    var rewardNumber = UserLegionData.Get().chapterRewardList[i].number;
                    // For chapter rewards, types 1 and 2 are added number times each. Logging
                    // passes STATE_UNIT_HEALING as its first argument.
                    if (rewardType == 1 || rewardType == 2)
                    {
                        for (var d = 0; d < UserLegionData.Get().chapterRewardList[i].number; d++)
                        {
                            UserLegionData.Get().addTempItemData(rewardType, rewardId);
                            UserLegionData.Get().logAddGetItem(STATE_UNIT_HEALING, rewardType, rewardId);
                        }
                        addTempItemFlag = true;
                    }else
                    if (rewardType == 3)
                    {
                        UserLegionData.Get().getMoneyHand(rewardNumber);
                        UserLegionData.Get().logAddGetItem(STATE_UNIT_HEALING, rewardType, rewardNumber);
                    }else
                    if (rewardType == 4)
                    {
                        UserLegionData.Get().logAddGetItem(STATE_UNIT_HEALING, rewardType, rewardNumber);
                    }else
                    if (rewardType == 5)
                    {
                        UserLegionData.Get().logAddGetItem(STATE_UNIT_HEALING, rewardType, rewardNumber);
                    }else
                    if (rewardType == 6)
                    {
                        var unitData = new UnitData();
                        unitData.createUnitData(rewardId);
                        UserLegionData.Get().addNewUnitData(unitData, true);
                        UserLegionData.Get().logAddGetItem(STATE_UNIT_HEALING, rewardType, rewardId);
                    }
                    chapter_reward_flag = true;
                }
            }

            // Temporary items are saved once, after both lists, only if any were added.
            if (addTempItemFlag)
            {
                UserLegionData.Get().addTempItemSave();
            }
        }else

        //報酬取得チェック
        if (state == STATE_STAGE_CLEAR_CHECK)
        {
        }else

        //報酬取得接続
        if (state == STATE_STAGE_CLEAR_REWARD_CONNECT)
        {
            connectObject = ConnectObject.createObject(gameObject, 3, null, loadingObject, false);

        }else

        //　アセットバンドルからアイテム画像を取得する
        if (state == STATE_STAGE_CLEAR_REWARD_LOAD)
        {
            // The reward item images load in a coroutine, after the route flag is cleared.
            searchUnitRouteFlg = false;

            StartCoroutine(LoadAssetBundleRewardItem());
        }else

        //報酬ウインドウ
        if (state == STATE_STAGE_CLEAR_REWARD_WINDOW)
        {
            // The reward window shows section rewards first. Each flag is cleared as it is shown,
            // so entering again shows chapter rewards. A type 4 chapter reward plays the level-up
            // jingle.
            dragArea.setState(0);
            uiStageClearRewardWindow = UiStageClearRewardWindow.CreateObject(GlobalData.Get().uiPanel.gameObject);
            if (section_reward_flag)
            {
                if (GlobalData.Get().soundManager != null)
                {
                    GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                }
                section_reward_flag = false;
                uiStageClearRewardWindow.open(0);
            }else
            if (chapter_reward_flag)
            {
                var levelUpFlag = false;
                for (var i = 0; i < UserLegionData.Get().chapterRewardList.Count; i++)
                {
                    var rewardType = UserLegionData.Get().chapterRewardList[i].type;
                    if (rewardType == 4)
                    {
                        levelUpFlag = true;
                        break;
                    }
                }

                if (GlobalData.Get().soundManager != null)
                {
                    if(levelUpFlag)
                    {
                        GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP);
                    } else
                    {
                        GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_ITEM_GET);
                    }
                }
                chapter_reward_flag = false;
                uiStageClearRewardWindow.open(1);
            }
        }else

        //ユーザーランクアップ　表示
        if (state == STATE_USER_RANK_UP)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP);
            }

            // The message gives the user's rank before and after. A line about the new AP maximum
            // is added only when it exceeds apMaxNumber.
            var messageText = UserLegionData.Get().getUserName()
                              + "のランクが\n"
                              + "アップしました！\n"
                              + "Rank." + GlobalData.Get().levelUpBefor + "\u3000⇒\u3000" + "Rank." + GlobalData.Get().levelUpAfter;

            if (apMaxNumber < UserLegionData.Get().actionPowerMax.Value)
            {
                messageText += "\n\nAP上限が増えました。\n"
                            + "AP" + apMaxNumber + " ⇒ " + UserLegionData.Get().actionPowerMax.Value;
            }
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, messageText, MessageWindow.getHeight(6), false);
            messageWindow.setSoundMuteFlag(true);
        }else

        //ユーザーランクアップ　回復とか
        if (state == STATE_USER_RANK_UP_2)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03, 0f, 0f, 1f, 0f, 0);
            }
            // The message says that the rank-up fully restored AP.
            var messageText = "ランクアップにより\n"
                              +"APが全回復しました。";

            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, messageText, MessageWindow.getHeight(2), false);
            messageWindow.setSoundMuteFlag(true);
        }else

        //ゲームオーバー
        if (state == STATE_GAMEOVER || state == STATE_GAMEOVER_2)
        {
            // Game over stops all music if the sound manager exists, plays the game-over jingle,
            // shows the result window in mode 2 and closes the action and icon windows.
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.stopBgmField();
                GlobalData.Get().soundManager.stopBgm();

                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_OVER);
            }
            stageClearWindow.setActive(2);
            uiActWindow.close();
            uiActiveBattleWindow.close();
        }else

        //ゲームオーバーウインドウを開く
        if (state == STATE_GAMEOVER_WINDOW)
        {
            // The game-over window opens with gameOverType. A fade-in starts only when checkFadeIn
            // is true.
            uiGameoverWindow = UiGameoverWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, null);
            uiGameoverWindow.open(gameOverType);

            if (fade.checkFadeIn())
            {
                fade.fadeIn();
            }
        }else
        if (state == STATE_EVENT_ADV_START)
        {
        }else

        //ADVファイルを読み込む
        if (state == STATE_EVENT_ADV_LOAD)
        {
            // Before an ADV, the battle cameras are reset to height 0 and the ADV manager is
            // enabled, with !duringFadeFlag, the same argument its deactivation uses.
            battleWindowOpenHeight = 0;
            cameraBattle.clearClipScale();
            cameraBattle.setClipHeight_2(battleWindowOpenHeight);
            cameraBattleEffect3D.clearClipScale();
            cameraBattleEffect3D.setClipHeight_2(battleWindowOpenHeight);

            advManager.setActive(true, !duringFadeFlag);
            if (0 <= advId)
            {
                // The skip button is hidden for stage ADVs after the sortie limit is reached while
                // the stage is not cleared, and for stages not cleared and not yet sortied.
                advManager.startAdv(advId, true);
                if (sortieOverFlag)
                {
                    if (!stageClearFlag)
                    {
                        advManager.setSkipHideFlag(true);
                    }
                }else if (!stageClearFlag && !UserLegionData.Get().checkStageSortie(GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId))
                {
                    advManager.setSkipHideFlag(true);
                }
            }else
            {
                // A persuasion ADV plays from the stored data and string, with both skip and
                // history hidden.
                advManager.startAdv(persuasionAdvData, persuasionAdvString, true);
                advManager.setSkipHideFlag(true);
                advManager.setHistoryHideFlag(true);
            }
        }else

        //ADV再生中
        if (state == STATE_EVENT_ADV)
        {
        }else

        //ADV終了
        if (state == STATE_EVENT_ADV_END)
        {
            // A finished stage ADV is recorded, and the persuasion data is released.
            if (0 <= advId)
            {
                finishAdvIdList.Add(advId);
            }
            persuasionAdvData = null;
            persuasionAdvString = null;
        }else

        //ADV終了の待ち時間
        if (state == STATE_EVENT_ADV_END_2)
        {
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }else

        if (state == STATE_EVENT_ADV_AFTER_EVENT)
        {
        }else

        //マップイベント
        if (state == STATE_EVENT_MAP)
        {
        }else

        //カメラ移動
        if (state == STATE_EVENT_MAP_MOVE_CAMERA)
        {
        }else

        //イベントユニット出現移動
        if (state == STATE_EVENT_UNIT_POP_MOVE)
        {
            // The camera follows the unit that appeared, over one second.
            setMapMove(popUnitObject.getNowMapChip().posX, popUnitObject.getNowMapChip().posY, 1f);
        }else

        //ユニットが移動したら
        if (state == STATE_EVENT_UNIT_POP_WAIT)
        {
        }else

        //移動完了まで待機
        if (state == STATE_EVENT_MAP_WAIT_UNIT_MOVE)
        {
        } else

        //ユニットをどかす
        if (state == STATE_EVENT_MAP_WAIT_UNIT_RETREAT)
        {
            // Retreat waits one second and hides the skill icons.
            waitTime = WaitTimeObject.startTime(1.0f);

            noDrawSkillAll();
        }else

        //フェードが始まるまで待機
        if (state == STATE_EVENT_MAP_WAIT_SCREEN_FADE_IN)
        {
        }else

        //フェードが始まるまで待機（終了）
        if (state == STATE_EVENT_MAP_WAIT_SCREEN_FADE_OUT)
        {
        }else

        //チュートリアルメッセージが終了するまで待機
        if (state == STATE_EVENT_MAP_WAIT_TUTORIAL_MESSAGE)
        {
        } else

        //バトル画面の読み込み
        if (state == STATE_EVENT_BATTLE_LOADING)
        {
            // An event battle uses scripted results. actionUnit and attackTargetUnit are replaced
            // with the event pair, so the result states read them.
            dragArea.setState(0);
            uiActiveBattleWindow.setActive(false);
            eventBattleFlag = true;

            battleManager.setActive(true);

            var unitObject_0 = getMapUnitIdObject(eventBattleAllyUnitId);
            var unitObject_1 = getMapUnitIdObject(eventBattleEnemyUnitId);

            var attackType = unitObject_0.attribute;

            actionUnit = unitObject_0;
            attackTargetUnit = unitObject_1;

            if (!battleHealFlag)
            {
                var attackFlag = true;
                var defenseFlag = true;

                var defenseDeadFlag = false;
                var attackDeadFlag = false;
                var attackFinaleFlag = false;
                var defenseFinaleFlag = false;

                var attackMissFlag = false;
                var defenseMissFlag = false;
                var attackMissFlag_2 = false;
                var defenseMissFlag_2 = false;

                var attackCriticalFlag = false;
                var defenseCriticalFlag = false;
                var attackCriticalFlag_2 = false;
                var defenseCriticalFlag_2 = false;

                var defenseGardeFlag = false;
                var attackGardeFlag = false;
                var defenseGardeFlag_2 = false;
                var attackGardeFlag_2 = false;

                // Ally attack types 0 or 1 miss and type 2 is normal; anything else is a critical.
                // For the enemy, 0 means no counter, 1 a miss, 2 normal, and anything else a
                // critical.
                if (eventBattleAllyAttackType <= 1)
                {
                    attackMissFlag = true;
                    eventBattleAllyDamage = 0;
                }else
                if (eventBattleAllyAttackType != 2)
                {
                    attackCriticalFlag = true;
                }

                if (eventBattleEnemyAttackType == 0)
                {
                    defenseFlag = false;
                    eventBattleEnemyDamage = 0;
                }else
                if (eventBattleEnemyAttackType == 1)
                {
                    defenseMissFlag = true;
                    eventBattleEnemyDamage = 0;
                }else
                if (eventBattleEnemyAttackType != 2)
                {
                    defenseCriticalFlag = true;
                }

                // A scripted hit with 0 damage counts as a guard.
                if (!attackMissFlag && eventBattleAllyDamage == 0)
                {
                    defenseGardeFlag = true;
                }

                if (!defenseMissFlag && eventBattleEnemyDamage == 0)
                {
                    attackGardeFlag = true;
                }

                // Damage is a percentage of maximum HP, so 100 or more is lethal: 50 against a
                // maximum of 36 gives 18 HP.
                if (100 <= eventBattleAllyDamage)
                {
                    defenseDeadFlag = true;
                    defenseFlag = false;
                }
                if (100 <= eventBattleEnemyDamage)
                {
                    attackDeadFlag = true;
                }

                damageDefense = unitObject_1.getParamHpMax() * eventBattleAllyDamage / 100;
                damageAttack = unitObject_0.getParamHpMax() * eventBattleEnemyDamage / 100;

                // Bars take the percentages divided by 100, and drain is always zero.
                if (attackType == BattleUnitObject.ATTRIBUTE_ALLY)
                {
                    battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), eventBattleEnemyDamage / 100f, 0);
                    battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), eventBattleAllyDamage / 100f, 0);
                    battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY,  0, 0);
                    battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY,  0, 0);
                }else
                if (attackType == BattleUnitObject.ATTRIBUTE_ENEMY)
                {
                    battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ENEMY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), eventBattleEnemyDamage / 100f, 0);
                    battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), eventBattleAllyDamage / 100f, 0);
                    battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ENEMY, 0, 0);
                    battleManager.setHpDrain(BattleUnitObject.ATTRIBUTE_ALLY, 0, 0);
                }

                battleManager.setData(unitObject_0.attribute, attackFlag, defenseFlag);

                battleManager.setBackgroundImage(unitObject_0.getNowMapChip().getBattleBgId(), unitObject_1.getNowMapChip().getBattleBgId());
                battleManager.setAttackData(unitObject_0.getParamClassId(), unitObject_0.getParamCharaId());
                battleManager.setDefenseData(unitObject_1.getParamClassId(), unitObject_1.getParamCharaId());

                battleManager.setDefenseData(unitObject_1.getParamClassId(), unitObject_1.getParamCharaId());

                var doubleAttackData = SkillMasterData.Get(0);
                battleManager.setDoubleAttack(false, false, doubleAttackData, doubleAttackData);

                // Two allied units use colour 1 and two enemies colour 2.
                if (unitObject_0.attribute == UnitObject.ATTRIBUTE_ALLY && unitObject_1.attribute == UnitObject.ATTRIBUTE_ALLY)
                {
                    battleManager.setAttributeColor(1);
                }else
                if (unitObject_0.attribute == UnitObject.ATTRIBUTE_ENEMY && unitObject_1.attribute == UnitObject.ATTRIBUTE_ENEMY)
                {
                    battleManager.setAttributeColor(2);
                }

                var weapon_0 = unitObject_0.getEquipWeapon();
                var weapon_1 = unitObject_1.getEquipWeapon();

                battleManager.setDataWeapon(weapon_0.weaponType, weapon_1.weaponType, weapon_0.imageId, weapon_1.imageId);
                battleManager.setDataWeaponEffect(weapon_0.effectId, weapon_1.effectId);

                battleManager.setDataDead(defenseDeadFlag, attackDeadFlag, attackFinaleFlag, defenseFinaleFlag);
                battleManager.setDataMiss(attackMissFlag, defenseMissFlag, attackMissFlag_2, defenseMissFlag_2);
                battleManager.setDataCritical(attackCriticalFlag, defenseCriticalFlag, attackCriticalFlag_2, defenseCriticalFlag_2);
                battleManager.setDataGuard(defenseGardeFlag, attackGardeFlag, defenseGardeFlag_2, attackGardeFlag_2);

                battleManager.dataCommit();
            }else
            {
                // An event heal passes both percentages straight to the bars, without checking.
                battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY, (float)unitObject_0.hpNow / unitObject_0.getParamHpMax(), eventBattleAllyDamage / 100f, 0);
                battleManager.setHpDamage(BattleUnitObject.ATTRIBUTE_ALLY_HEAL, (float)unitObject_1.hpNow / unitObject_1.getParamHpMax(), eventBattleEnemyDamage / 100f, 0);

                battleManager.setBackgroundImage(unitObject_0.getNowMapChip().getBattleBgId(), unitObject_1.getNowMapChip().getBattleBgId());
                battleManager.setDataHeal(unitObject_0.attribute);
                battleManager.setAttackData(unitObject_0.getParamClassId(), unitObject_0.getParamCharaId());
                battleManager.setDefenseData(unitObject_1.getParamClassId(), unitObject_1.getParamCharaId());

                battleManager.setDataWeapon(unitObject_0.getEquipWeaponType(), unitObject_1.getEquipWeaponType(), unitObject_0.getEquipWeaponImageId(), unitObject_1.getEquipWeaponImageId());

                battleManager.dataCommit();
            }

            battleManager.setState(BattleManager.STATE_LOADING);
        } else

        //　説得開始ウインドウを開く
        if (state == STATE_EVENT_PERSUASION_WINDOW)
        {
            // Chance = the target's base + charm / (2 + level/2), then scaled by (200 - HP%)/100
            // and capped at 100. Base 30, charm 12 and level 6 give 32; a target at 50% HP makes
            // that 48.
            var probability = persuasionUnit.getPersuasionEventParcent() + actionUnit.getParamCharm() / (2 + actionUnit.getParamLevel() / 2);
            probability = probability * (100 + (100 - persuasionUnit.getParamHpNowPercent())) / 100;

            if (100 < probability)
            {
                probability = 100;
            }

            // The window opens with the chance and the price. The camera moves two rows above the
            // actor.
            uiPersuasionWindow.open(actionUnit, persuasionUnit, probability, persuasionUnit.getPersuasionMoney());

            var mapChip1 = actionUnit.getNowMapChip();
            setMapMove(mapChip1.posX, mapChip1.posY + 2, 1f);
            actionUnit.setMapChipFlash(3, 0f);
            persuasionUnit.setMapChipFlash(1, 0f);

            if (actionUnit.getNowMapChip().posX < persuasionUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionRight();
                persuasionUnit.setDirectionLeft();
            }else
            if (actionUnit.getNowMapChip().posX > persuasionUnit.getNowMapChip().posX)
            {
                actionUnit.setDirectionLeft();
                persuasionUnit.setDirectionRight();
            }
        }else

        //　説得開始
        if (state == STATE_EVENT_PERSUASION_START)
        {
        }else

        //　説得成功
        if (state == STATE_EVENT_PERSUASION_SUCCESS)
        {
            // Success plays the party jingle, says "X joined the party", makes the unit a fellow,
            // logs it, removes its persuasion event and clears persuasionUnit.
            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY, true);

            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, persuasionUnit.getParamName() + "が\n仲間になった", MessageWindow.getHeight(2), true);
            persuasionUnit.getFellow();
            UserLegionData.Get().logAddGetItem(STATE_MOVE_MAP, 6, persuasionUnit.getParamUnitId());
            persuasionUnit.deletePersuasionEvent();
            persuasionUnit = null;
        }else

        //　説得失敗
        //　襲われる
        if (state == STATE_EVENT_PERSUASION_FAIL_1)
        {
        }else

        //　怒る
        if (state == STATE_EVENT_PERSUASION_FAIL_2)
        {
            // Fail 2 says the unit "got angry and attacked"; fail 3 says the persuasion failed.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, persuasionUnit.getParamName() + "は怒って\n襲いかかってきた！", MessageWindow.getHeight(2), true);
        }else

        //　説得失敗
        if (state == STATE_EVENT_PERSUASION_FAIL_3)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, persuasionUnit.getParamName() + "の\n説得に失敗した", MessageWindow.getHeight(2), true);
        }else

        //　退散
        if (state == STATE_EVENT_PERSUASION_LEAVE)
        {
            // The unit withdraws over a one second wait.
            persuasionUnit.setState(UnitObject.STATE_RETREAT);
            waitTime = WaitTimeObject.startTime(1);
        }else

        //駒を選んでください
        if (state == STATE_EVENT_PERSUASION_SELECT_TARGET)
        {
            // The banner asks "Who will you persuade?". Every candidate is flashed with 1 and gets
            // a collider.
            titleWindow.setTextTitle("誰を説得しますか？");
            titleWindow.open();

            goUnitCamera(actionUnit);

            for (var i = 0; i < persuasionUnitList.Count; i++)
            {
                persuasionUnitList[i].setMapChipFlash(1, 0f);
                persuasionUnitList[i].setUnitMapChipCollider();

            }
            cancelButton = UiUnitCommandButton.CreateObject(gameObject, 3, 40, -GlobalData.Get().screenHeight / 2f + 50);
            MyEventListener.Get(cancelButton.gameObject).onUp = onCancelButton;
            cancelButton.open(0);
        }else

        //チャプタークリア後の選択ステージウインドウ表示
        if (state == STATE_EVENT_DIALOG_STAGE_CONTINUE_1)
        {
            // The next-stage window opens with winStepType. A fade-in starts only when checkFadeIn
            // is true.
            uiSelectNextStageWindow = UiSelectNextStageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, null);
            uiSelectNextStageWindow.open(winStepType);
            if (fade.checkFadeIn())
            {
                fade.fadeIn();
            }
        }else

        //チャプタークリア後の選択ステージウインドウ表示2
        if (state == STATE_EVENT_DIALOG_STAGE_CONTINUE_2)
        {
        }else

        //ステージクリア条件表示ウインドウ用待ち
        if (state == STATE_STAGE_CLEAR_CONDITION)
        {
            uiVictoryCondition = UiVictoryCondition.CreateObject(layerUi);
            // Win text from the stage list overrides everything. Otherwise each condition adds its
            // own line: defeat or destroy targets, reach the panel, stairs or NEXT, turns, items
            // with counts, talk, points.
            if (winConditionText != null)
            {
                for (var i = 0; i < winConditionText.Count; i++)
                {
                    uiVictoryCondition.addWinText(GlobalData.Get().stageData.strList[winConditionText[i]]);
                }
            }
            else
            {
                var addTextFlag = true;
                if (winConditionsTarget != null && 0 < winConditionsTarget.Count)
                {
                    for (var i = 0; i < winConditionsTarget.Count; i++)
                    {
                        var target = getMapUnitIdObject(winConditionsTarget[i]);
                        if (target != null)
                        {
                            if (target.checkObject())
                            {
                                uiVictoryCondition.addWinText("・" + target.getParamName() + "を壊す");
                            }
                            else
                            {
                                uiVictoryCondition.addWinText("・" + target.getParamName() + "を倒す");
                            }
                        }
                    }

                    addTextFlag = false;
                }

                if (winConditionsArrive != null && 0 < winConditionsArrive.Count)
                {
                    for (var i = 0; i < winConditionsArrive.Count; i++)
                    {
                        // An arrival id below 0, or equal to 999, means any allied unit.
                        if (winConditionsArrive[i].id < 0 || winConditionsArrive[i].id == 999)
                        {
                            uiVictoryCondition.addWinText("・味方が勝利パネルに到達する");
                        }else
                        {
                            var unitObject = getMapUnitIdObject(winConditionsArrive[i].id);
                            if (unitObject != null)
                            {
                                uiVictoryCondition.addWinText("・" + unitObject.getParamName() + "が勝利パネルに到達する");
                            }
                        }
                    }

                    addTextFlag = false;
                }

                if (winConditionStep)
                {
                    if (winStepTargetUnitMapId < 0)
                    {
                        // winStepType modulo STATE_NEXT_UNIT below 2 chooses the stairs wording;
                        // other values choose NEXT.
                        if (winStepType % STATE_NEXT_UNIT < 2)
                        {
                            uiVictoryCondition.addWinText("・階段に到達する");
                        }else
                        {
                            uiVictoryCondition.addWinText("・NEXTに到達する");
                        }
                    } else
                    {
                        var unitObject = getUnitObjectTargetMapUnitId(winStepTargetUnitMapId);
                        if (winStepType % STATE_NEXT_UNIT < 2)
                        {
                            uiVictoryCondition.addWinText("・" + unitObject.getParamName() + "が階段に到達する");
                        }else
                        {
                            uiVictoryCondition.addWinText("・" + unitObject.getParamName() + "がNEXTに到達する");
                        }
                    }

                    addTextFlag = false;
                }

                if (0 < winConditionsTurn)
                {
                    uiVictoryCondition.addWinText("・" + winConditionsTurn + "ターン経過する");
                    addTextFlag = false;
                }
                if (winConditionItemId != null && 0 < winConditionItemId.Count)
                {
                    var itemList = "";
                    for (var i = 0; i < winConditionItemId.Count; i++)
                    {
                        var itemName = ItemMasterData.Get(winConditionItemId[i]).name;

                        // Each item line shows the target count and progress, for example "(2 /
                        // 5)".
                        itemList += "・" + itemName + "を\n" + "   " + winConditionItemMax[i] + "個集める";
                        itemList += "（" + winConditionItemCounter[i] + " / " + winConditionItemMax[i] + "）\n";
                    }

                    uiVictoryCondition.addWinText(itemList);
                    addTextFlag = false;
                }
                if (0 <= winConditionTalkTargetMapUnitId)
                {
                    var text = null as string;
                    var unitObject = getMapUnitIdObject(winConditionTalkTargetMapUnitId);
                    if (unitObject != null)
                    {
                        if (0 <= winConditionTalkUnitId)
                        {
                            text = "・" + UnitMasterData.Get(winConditionTalkUnitId).name + "と" + unitObject.getParamName() + "が会話する";
                        }else
                        {
                            text = "・" + unitObject.getParamName() + "と会話する";
                        }
                        uiVictoryCondition.addWinText(text);
                        addTextFlag = false;
                    }
                }
                if (0 < vsWinPoint)
                {
                    uiVictoryCondition.addWinText("・自軍の勝利ポイント " + vsWinPoint);
                    addTextFlag = false;
                }
                // "Annihilate the enemy" is added when no other condition was written, or when
                // winConditionEnemyAllDeadFlag is set.
                if (addTextFlag || winConditionEnemyAllDeadFlag)
                {
                    uiVictoryCondition.addWinText("・敵を全滅する");
                }
            }

            if (loseConditionText != null)
            {
                for (var i = 0; i < loseConditionText.Count; i++)
                {
                    uiVictoryCondition.addLoseText(GlobalData.Get().stageData.strList[loseConditionText[i]]);
                }
            }
            else
            {
                var addTextFlag = true;

                // Lose targets do not clear addTextFlag and neither do the lose turns, so "all
                // allies defeated" can still appear next to them.
                if (loseConditionsTarget != null && 0 < loseConditionsTarget.Count)
                {
                    for (var i = 0; i < loseConditionsTarget.Count; i++)
                    {
                        var target = getMapUnitIdObject(loseConditionsTarget[i]);
                        if (target != null)
                        {
                            if (target.checkObject())
                            {
                                uiVictoryCondition.addLoseText("・" + target.getParamName() + "が壊される");
                            }
                            else
                            {
                                uiVictoryCondition.addLoseText("・" + target.getParamName() + "が倒れる");
                            }
                        }
                    }
                }
                if (loseConditionsTarget_2 != null && 0 < loseConditionsTarget_2.Count)
                {
                    for (var i = 0; i < loseConditionsTarget_2.Count; i++)
                    {
                        var objectName = UnitMasterData.Get(loseConditionsTarget_2[i]).name;

                        uiVictoryCondition.addLoseText("・" + objectName + "が倒れる");
                        addTextFlag = false;
                    }
                }

                if (loseConditionsArrive != null && 0 < loseConditionsArrive.Count)
                {
                    for (var i = 0; i < loseConditionsArrive.Count; i++)
                    {
                        // A lose arrival id below 0, or equal to 1000, means any enemy.
                        if (loseConditionsArrive[i].id < 0 || loseConditionsArrive[i].id == 1000)
                        {
                            uiVictoryCondition.addLoseText("・敵が敗北パネルに到達する");
                        }else
                        {
                            var unitObject = getMapUnitIdObject(loseConditionsArrive[i].id);
                            uiVictoryCondition.addLoseText("・" + unitObject.getParamName() + "が敗北パネルに到達する");
                        }
                    }
                }

                if (0 < loseConditionsTurn)
                {
                    uiVictoryCondition.addLoseText("・" + loseConditionsTurn + "ターン経過する");
                }

                if (loseConditionOneDeadFlag)
                {
                    uiVictoryCondition.addLoseText("・味方が一人でも倒れる");
                    addTextFlag = false;
                }
                if (0 < vsWinPoint)
                {
                    uiVictoryCondition.addLoseText("・敵軍の勝利ポイント " + vsWinPoint);
                    addTextFlag = false;
                }

                if (addTextFlag)
                {
                    uiVictoryCondition.addLoseText("・味方が全滅する");
                }
            }
        }else

        //コンティニューゴールド支払いウインドウ表示
        if (state == STATE_CONTIUNE_DIALOG_1)
        {
            // The revive prompt stops the fade and shows a cost of 1 together with the gold held.
            GlobalData.Get().fade.fadeStop();
            selectPayJemWindow = SelectPayJemWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + deadMessageUnit.getParamName() + "を復活させますか？" + "\n" +
                                                                    UserLegionData.getChargeMoneyText(1) + "（所持　" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）", false);
        }else

        //コンティニューウインドウ表示
        if (state == STATE_CONTIUNE_DIALOG_2)
        {
            // The shortfall prompt says there is not enough gold to revive and offers to buy more.
            GlobalData.Get().fade.fadeStop();
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty + deadMessageUnit.getParamName()
                                                    + "を復活させるには\n金塊が足りません" + "\n"
                                                    + UserLegionData.getChargeMoneyText(1) + "（所持　" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）" + "\n"
                                                    + "金塊を購入しますか？", SelectWindow.getHeight(4), false);
        }else

        //コンティニューエフェクト　復活エフェクトを立ち上げる
        if (state == STATE_CONTIUNE_EFFECT)
        {
            // The continue effect rolls back the unit's loss record and starts its resurrection.
            deadUnit.getUnitData().backLogLose();
            deadUnit.setState(UnitObject.STATE_RESURRECTION);
        }else

        //ロストユニットがいる状態のままゲームオーバーしたときのウインドウ表示
        if (state == STATE_GAMEOVER_CONTINUE_DIALOG)
        {
            // The message warns that a retreated unit cannot return until the stage ends, and asks
            // whether to keep fighting.
            GlobalData.Get().fade.fadeStop();
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "退却するとステージ終了まで\n復活出来ません。\n倒れたユニットを退却させて\n戦闘を続けますか？", SelectWindow.getHeight(4), false);
        }else

        //ステージを投了した場合の確認ウインドウ
        if (state == STATE_GAMEOVER_GIVEUP_DIALOG)
        {
            GlobalData.Get().fade.fadeStop();
            // The message asks whether to return to the world map, and warns that the stage's
            // items, experience and recruits will be lost.
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "ワールドマップへ戻りますか？\n" + "※このステージで手に入れた\nアイテム、経験値、仲間にした\nユニットを全て失います", SelectWindow.getHeight(4), false);
        }else

        //ステージクリア報酬・仲間入手接続
        if (state == STATE_CONNECT_STAGE_CLEAR)
        {
            // The loading object is reused and made visible. The first-stage parameter goes from
            // -1 to 1 once. The reward flags are cleared for the next reward step.
            if (loadingObject == null)
            {
                loadingObject = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
            }
            loadingObject.gameObject.SetActive(true);

            var firstClearFlag = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.FIRST_STAGE_STATE);
            if (firstClearFlag == -1)
            {
                GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.FIRST_STAGE_STATE, 1);
            }
            section_reward_flag = false;
            chapter_reward_flag = false;

            //最大LVに達してるか
            if (UserLegionData.Get().userLevel < DefineData.MAX_USER_LEVEL)
            {
                UserLegionData.Get().userRankMaxFlag = false;
            } else
            {
                UserLegionData.Get().userRankMaxFlag = true;
            }

            // AP recovery items are reported only on a clear.
            if (GlobalData.Get().selectStageClearFlag == 1 && 0 < apRecoveryItemCounter.Value)
            {
                ConnectObject.record_3 = apRecoveryItemCounter.Value;
            }else
            {
                ConnectObject.record_3 = 0;
            }
            connectObject = ConnectObject.createObject(gameObject, 5, null, loadingObject, false);
        }else

        //チャプタークリア報酬・仲間入手接続
        if (state == STATE_CONNECT_STAGE_CLEAR_2)
        {
            if (loadingObject == null)
            {
                loadingObject = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
            }
            loadingObject.gameObject.SetActive(true);

            // The chapter connection sends continueStageCounter and no AP items.
            ConnectObject.record_1 = continueStageCounter;
            ConnectObject.record_3 = 0;
            connectObject = ConnectObject.createObject(gameObject, 5, null, loadingObject, false);
        }else

        //コンティニュー接続
        if (state == STATE_CONNECT_CONTINUE)
        {
            // The continue connection stores the resurrection flag and sends the gold used, the
            // current turn and the revived unit's id.
            saveResurrectionFlag(true);

            ConnectObject.exec_gold_value = usedCoinCounter;
            ConnectObject.exec_item_use_item = 2;
            ConnectObject.exec_item_use_turn_num = turn;
            ConnectObject.exec_item_use_dead_unit_id = deadUnit.getParamUnitId();

            connectObject = ConnectObject.createObject(gameObject, 6, null, loadingObject, false);
        }else

        //説得金用接続
        if (state == STATE_CONNECT_PERSUATION_GOLD_USE)
        {
            ConnectObject.exec_persuade_target_unit_id = persuasionUnit.getParamUnitId();
            ConnectObject.exec_persuade_price_id = uiPersuasionWindow.persuationMoney;

            connectObject = ConnectObject.createObject(gameObject, STATE_NPC_BATTLE_WAIT, null, loadingObject, false);
        }else

        if (state == STATE_CONNECT_ACT_PAY)
        {
            // The staged action cost is moved into payActPost. On later calls the connection runs
            // with false; the first call either marks an interrupt resume or pays locally, and
            // connects with true.
            payActPost += payActTemp;
            payActTemp = 0;

            if (1 <= payActConnectCounter)
            {
                payActBackgroundFlag = false;
                ConnectObject.exec_stamina_action = STATE_MOVE_MAP;
                ConnectObject.exec_stamina_value = payActPost;
                // testStateFlag overrides both connection values with 1.
                if (testStateFlag)
                {
                    ConnectObject.exec_stamina_action = 1;
                    ConnectObject.exec_stamina_value = 1;
                }
                connectObject = ConnectObject.createObject(gameObject, 7, null, null, false);
            } else
            {
                // interruptFlag 2, set in STATE_UNIT_HEALING, is replaced with the value of
                // STATE_EVENT_PERSUASION_START instead of a local payment.
                if (interruptFlag == 2)
                {
                    interruptFlag = STATE_EVENT_PERSUASION_START;
                }else
                {
                    UserLegionData.Get().payActionPower(UserLegionData.Get().oneActionAct.Value);
                }
                payActBackgroundFlag = true;
                payActFlag = true;
                ConnectObject.exec_stamina_action = STATE_MOVE_MAP;
                ConnectObject.exec_stamina_value = payActPost;
                if (testStateFlag)
                {
                    ConnectObject.exec_stamina_action = 1;
                    ConnectObject.exec_stamina_value = 1;
                }
                connectObject = ConnectObject.createObject(gameObject, 7, null, null, true);
            }
        }else

        if (state == STATE_CONNECT_ACT_RECOVERY)
        {
            // AP recovery sends the gold used with item code 1 and passes the fade along.
            ConnectObject.exec_gold_value = usedCoinCounter;
            ConnectObject.exec_item_use_item = 1;

            connectObject = ConnectObject.createObject(gameObject, 6, fade, null, false);
        }else

        if (state == STATE_CONNECT_ACT_PAY_SCENE_END)
        {
            // At scene end, the remaining staged cost is flushed into one connection.
            payActPost += payActTemp;
            payActTemp = 0;
            ConnectObject.exec_stamina_action = STATE_MOVE_MAP;
            ConnectObject.exec_stamina_value = payActPost;
            if (testStateFlag)
            {
                ConnectObject.exec_stamina_action = 1;
                ConnectObject.exec_stamina_value = 1;
            }

            connectObject = ConnectObject.createObject(gameObject, 7, null, null, true);
        }else

        if (state == STATE_ACT_NOT_ENOUGH)
        {
            // The ad banner held by GlobalData is shown only if it exists.
            if (GlobalData.Get().nendAdBanner != null)
            {
                GlobalData.Get().nendAdBanner.Show();
            }
        }else

        //AP・金塊購入ダイアログ表示
        if (state == STATE_ACT_NOT_ENOUGH_DIALOG_1)
        {
            // The text gives the AP cost. Minutes to full come from (max - now) *
            // oneActionRecoveryTime, divided by the value of STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2,
            // using whole numbers. The dialog offers a full recovery for gold.
            var messageText = "APが不足しています（消費AP：" + UserLegionData.Get().oneActionAct.Value + "）\n";
            messageText += "AP全回復まで " + (UserLegionData.Get().getActionPowerMax() - UserLegionData.Get().getActionPowerNow()) * UserLegionData.Get().oneActionRecoveryTime.Value / STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2 + "分\n";
            messageText += "金塊を使って、APを全回復しますか？" + "\n"
                         + "AP全回復：" + UserLegionData.getChargeMoneyText(GlobalData.Get().apRecoveryGold) + "（所持" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）";

            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, messageText, SelectWindow.getHeight(4), true);
        }else

        if (state == STATE_ACT_NOT_ENOUGH_DIALOG_2)
        {
            var messageText = "APが不足しています（消費AP：" + UserLegionData.Get().oneActionAct.Value + "）\n";
            messageText += "AP全回復まで " + (UserLegionData.Get().getActionPowerMax() - UserLegionData.Get().getActionPowerNow()) * UserLegionData.Get().oneActionRecoveryTime.Value / STATE_UNIT_ITEM_HAND_OVER_MESSAGE_2 + "分\n";
            // This variant says there is not enough gold and offers to buy more.
            messageText += "APを全回復するには金塊が足りません";
            messageText += "\n" + "AP全回復：" + UserLegionData.getChargeMoneyText(GlobalData.Get().apRecoveryGold) + "（所持" + UserLegionData.getChargeMoneyText(UserLegionData.Get().getChargeMoneyHand()) + "）\n";
            messageText += "金塊を購入しますか？";

            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, messageText, SelectWindow.getHeight(5), true);
        }else

        //AP・金塊購入最終確認
        if (state == STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG)
        {
            // The final check asks whether to spend gold.
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "金塊を消費しますがよろしいですか？", SelectWindow.getHeight(1), true);
        }else

        if (state == STATE_DIALOG_INTERRUPT)
        {
            if (GlobalData.Get().nendAdBanner != null)
            {
                GlobalData.Get().nendAdBanner.Show();
            }
            // The dialog offers to suspend and return to title, and says play can resume from this
            // point.
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "ゲームを中断して\nタイトル画面へ戻りますか？" + "\n"
                                                      + "\n" + "中断したところから、\nゲームを再開することが出来ます。", SelectWindow.getHeight(5), true);
        }else

        if (state == STATE_MESSAGE_INTERRUPT)
        {
            // The message confirms the suspend save and the return to title.
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "中断セーブしました。\nタイトル画面へ戻ります。", MessageWindow.getHeight(2), false);
        }else

        if (state ==  STATE_JEM_BUY)
        {
            // Opens the gold purchase list with true, then SetStart(false).
            jemBuyListWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, null, true);
            jemBuyListWindow.SetStart(false);
        }else

        if (state == STATE_WAIT_MAP_OBJECT_INFO_WINDOW)
        {
            dragArea.setState(0);
        }else

        if (state == STATE_RESUME_CONNECT_START)
        {
            // Resuming sends the accumulated payActPost.
            ConnectObject.exec_stamina_action = STATE_MOVE_MAP;
            ConnectObject.exec_stamina_value = payActPost;
            connectObject = ConnectObject.createObject(gameObject, 7, null, null, false);
        }else

        if (state == STATE_RESUME_CONNECT_RETRY)
        {
            // The error dialog offers to retry, and says that declining returns to title.
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信エラーが発生しました\n再通信を行いますか？" + "\n"
                                                      + "\n" + "※再通信を行わない場合\nタイトル画面へ戻ります", SelectWindow.getHeight(5), true);
        }else

        if (state == STATE_MAP_SHAKE)
        {
            // The shake stores the map panel's current y as its base position.
            cameraYNow = panelMap.transform.localPosition.y;
        }else

        //ワープ開始
        if (state == STATE_UNIT_MAP_WARP_START)
        {
            actionUnit.setState(UnitObject.STATE_WARP_START_EFFECT);
        }else

        //ワープ終了
        if (state == STATE_UNIT_MAP_WARP_END)
        {
            actionUnit.setState(UnitObject.STATE_WARP_END_EFFECT);
        }else

        //トラップを実行する
        if (state == STATE_UNIT_TRAP_ON)
        {
            // A trap acts once: it is deleted after it fires. Explosion deals its damage; poison,
            // blindness and stun set their values. Without a trap, waitTime is nulled.
            var trap = actionUnit.getNowMapChip().getTrapObject();
            if (trap != null)
            {
                if (trap.trapType == TrapObject.TRAP_TYPE_EXPLOSION)
                {
                    actionUnit.damage_2(trap.explosionDamage, 0);
                    actionUnit.setState(UnitObject.STATE_EXPLOSION_EFFECT);

                    waitTime = WaitTimeObject.startTime(1.4f / GlobalData.Get().gameSpeed);
                } else
                if (trap.trapType == TrapObject.TRAP_TYPE_POISON)
                {
                    actionUnit.setState(UnitObject.STATE_POISON_EFFECT);
                    actionUnit.poisonDamage = trap.poisonDamage;
                    actionUnit.poisonTurn = trap.poisonTurn;
                    waitTime = WaitTimeObject.startTime(1.4f / GlobalData.Get().gameSpeed);
                } else
                if (trap.trapType == TrapObject.TRAP_TYPE_DARK)
                {
                    actionUnit.setState(UnitObject.STATE_DARK_EFFECT);
                    actionUnit.darkDownHit = trap.darkDownHit;
                    actionUnit.darkTurn = trap.darkTurn;
                }else
                if (trap.trapType == TrapObject.TRAP_TYPE_STAN)
                {
                    actionUnit.setState(UnitObject.STATE_STAN_EFFECT);
                    actionUnit.stanTurn = trap.stanTurn;
                    waitTime = WaitTimeObject.startTime(1.4f / GlobalData.Get().gameSpeed);
                }

                actionUnit.getNowMapChip().deleteTrapObject();

            }else
            {
                waitTime = null;
            }
        }else

        if (state == STATE_DRAW_BATTLE_SKIP)
        {
            // Skipping the draw battle clears the dead unit references, plays the skip effect and
            // fades in.
            deadUnit = null;
            deadMessageUnit = null;

            battleAnimeSkipEffect.setActive();

            fade.fadeIn();
        }else

        if (state == STATE_DIALOG_TURN_END)
        {
            // The turn-end dialog turns off dragging, flashes and skills, places the actor's icon
            // and asks whether to end the allied turn.
            dragArea.setState(0);

            offFlashMapChipAll();
            noDrawSkillAll();
            uiActiveBattleWindow.setActiveIconPosition(actionUnit);

            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "味方ユニットのターンを終了しますか？", SelectWindow.getHeight(1), true);
        }else

        //ターンエンド待機
        if (state == STATE_WAIT_TURN_END)
        {
        } else

        //アクションイベントトリガー
        if (state == STATE_TRIGGER_EVENT)
        {
        } else

        //ダイアログ　接続エラーです
        if (state == STATE_CONNECT_ERROR)
        {
            selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "通信エラーが発生しました\n再通信を行いますか？" + "\n"
                                                     + "\n" + "※再通信を行わない場合\nタイトル画面へ戻ります", SelectWindow.getHeight(5), true);
        }else

        //ステージ情報が異常なためにリセット
        if (state == STATE_QUEST_STATUS_NG_RESET)
        {
            // A reset reloads user data and saves it back, then clears both item logs.
            UserLegionData.Get().Load(false);
            UserLegionData.Get().Save(false);

            UserLegionData.Get().logClearGetItem_2();
            UserLegionData.Get().logClearDeleteItem_2();
        }else

        //ステージ情報が異常の保存
        if (state == STATE_QUEST_STATUS_NG_SAVE)
        {
            // A save stores the temporary items and user data, then connects with mode 3.
            UserLegionData.Get().addTempItemSave();

            UserLegionData.Get().Save(false);

            connectObject = ConnectObject.createObject(gameObject, 3, null, loadingObject, false);
        }else

        //継続接続
        if (state == STATE_WAIT_LOAD_CONTINUE)
        {
        } else

        //攻撃キャラクターをロードする
        if (state == STATE_WAIT_LOAD_ALLY_BATTLE_UNIT)
        {
            // Ally battle units load in a coroutine, after assetbundleLoadFlg is cleared, with a
            // 0.3 second wait.
            assetbundleLoadFlg = false;

            StartCoroutine(LoadAssetBundleBattleAllyUnit());
            waitTime = WaitTimeObject.startTime(0.3f);
        } else

        //　画面遷移
        if (state == STATE_WAIT_SCENE_OUT)
        {
            // Leaving the scene prepares the sortie data, clears the stage token and gold value,
            // and fades in fully over 0.8 seconds.
            UserLegionData.Get().sortieBefor();

            UserLegionData.Get().stageTokenId = "";

            ConnectObject.exec_gold_value = 0;

            fade.alpha_in = 1f;
            fade.time = 0.8f;
            fade.fadeIn();

            waitTime = WaitTimeObject.startTime(0.8f);
        }else

        if (state == STATE_VS_PLAYER_WAIT_1)
        {
            connectObject = ConnectObject.createObject(gameObject, STATE_ENEMY_AI_WAIT, null, null, false);
        }else
        if (state == STATE_VS_PLAYER_WAIT_2)
        {
            // Opponents are taken in turn: with three in the list, the index goes 0, 1, 2 and back
            // to 0.
            ConnectObject.targetUserId = vsOpponentList[vsOpponentIndex];
            connectObject = ConnectObject.createObject(gameObject, STATE_UNIT_EQUIP_WEAPON_INFO, null, null, false);

            Debug.Log("vsOpponentUserId = " + ConnectObject.targetUserId);

            vsOpponentIndex += 1;
            if (vsOpponentList.Count <= vsOpponentIndex)
            {
                vsOpponentIndex = 0;
            }
        }else
        if (state == STATE_VS_PLAYER_DRAW)
        {
            // The versus message starts at 7 lines. Each sortie condition line adds one: 0 humans
            // only, 1 bestia only, 2 male only, 3 female only.
            var maxLineNumber = 7;
            var messageText = UserLegionData.Get().userName + "\nvs\n" + VsPlayerData.Instance.userName;

            messageText += "\n\n" + "出撃ユニット数 " + stageData.sortieNumber + "体";
            messageText += "\n" + "レベル制限 Lv" + vsLevelCap;

            if (0 < vsWinPoint)
            {
                messageText += "\n" + "勝利条件 勝利ポイント" + vsWinPoint + "P";
            }else
            {
                messageText += "\n" + "勝利条件 敵を全滅";
            }


            if (vsSortieConditionList == null)
            {
                messageText += "\n" + "出撃条件 なし";
                maxLineNumber += 1;
            }else
            {
                for (var i = 0; i < vsSortieConditionList.Count; i++)
                {
                    if (vsSortieConditionList[i] == 0)
                    {
                        messageText += "\n" + "出撃条件 人間のみ";
                        maxLineNumber += 1;
                    }else
                    if (vsSortieConditionList[i] == 1)
                    {
                        messageText += "\n" + "出撃条件 ベスティアのみ";
                        maxLineNumber += 1;
                    }else
                    if (vsSortieConditionList[i] == 2)
                    {
                        messageText += "\n" + "出撃条件 男性のみ";
                        maxLineNumber += 1;
                    }else
                    if (vsSortieConditionList[i] == 3)
                    {
                        messageText += "\n" + "出撃条件 女性のみ";
                        maxLineNumber += 1;
                    }
                }
            }

            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, messageText, MessageWindow.getHeight(maxLineNumber), true);
        }else
        if (state == STATE_VS_SORTIE_WAIT)
        {
            // The sortie wait shows banner type 1 for 0.5 seconds.
            waitTime = WaitTimeObject.startTime(0.5f);

            nguiVsEnemyTurn = NGUIVsEnemyTurn.CreateObject(GlobalData.Get().uiPanel.gameObject, 1);
        }else

        if (state == STATE_VS_WAIT_LOAD_BATTLE_UNIT)
        {
            // Versus units are placed automatically before their assets load in a coroutine.
            unitMapAutoSetVs();

            assetbundleLoadFlg = false;

            StartCoroutine(LoadAssetBundleBattleVsUnit());
        }else

        if (state == STATE_VS_ACTION_WAIT)
        {
            // The versus action wait clears all targets and shows banner type 0 for 0.6 seconds.
            targetAttackEnemy = null;
            targetHealEnemy = null;
            targetMedicalEnemy = null;
            targetChest = null;

            nguiVsEnemyTurn = NGUIVsEnemyTurn.CreateObject(GlobalData.Get().uiPanel.gameObject, 0);
            waitTime = WaitTimeObject.startTime(0.6f);
        }else
        if (state == STATE_VS_WIN)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "対戦相手が投了しました\nあなたの勝ちです", MessageWindow.getHeight(2), true);
        }else
        if (state == STATE_VS_BACK_SCENE)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "対戦相手から一定時間応答がありません\nワールドマップへ戻ります", MessageWindow.getHeight(2), true);
        }else
        if (state == STATE_RANKING_DRAW)
        {
            // Ranking type 1 shows the stage counters; any other type shows the points and the
            // point item.
            uiRankingDataWindow = UiRankingDataWindow.CreateObject(GlobalData.Get().uiPanel.gameObject);
            if (GlobalData.Get().rankingStageType == 1)
            {
                uiRankingDataWindow.rankingType = 1;
                uiRankingDataWindow.rankingClearStageCounter = rankingClearStageCounter;
                uiRankingDataWindow.rankingAllTurn = rankingAllTurn;
                uiRankingDataWindow.rankingEnemyKillCounter = rankingEnemyKillCounter;

                uiRankingDataWindow.rankingDamageScore = rankingDamageScore;
            } else
            {
                uiRankingDataWindow.rankingType = 2;
                uiRankingDataWindow.rankingPoint = rankingPoint;
                uiRankingDataWindow.rankingPointItemId = rankingPointItemId;
            }
        }

        // Tutorials are scanned backward so that Remove does not skip an entry. If the command
        // menu has no attack targets, an attack tutorial (other 1) stops the whole scan, and
        // earlier entries stay unchecked.
        for (var i = tutorialList.Count - 1; 0 <= i; i--)
        {
            var openFlag = false;
            if (tutorialList[i].tutorialState == state)
            {
                if (state == STATE_COMMAND_ATTACK && tutorialList[i].other == 1)
                {
                    if (attackTargetList == null || attackTargetList.Count <= 0)
                    {
                        break;
                    }
                }
                openFlag = true;
            }

            // Entering counter selection also opens the weapon-select tutorials with other 1 when
            // either unit is id 0.
            if (state == STATE_UNIT_COUNTER_SELECT
                && tutorialList[i].tutorialState == STATE_UNIT_WEAPON_SELECT
                && tutorialList[i].other == 1)
            {
                if (actionUnit.checkUnitId(0) || targetAttackEnemy.checkUnitId(0))
                {
                    openFlag = true;
                }
            }

            if (openFlag)
            {
                // The key joins the stage id and the tutorial id with "-". Each tutorial is
                // removed once opened, so it shows only once.
                openTutorial(GlobalData.Get().selectStageDataId + "-" + tutorialList[i].tutorialId);
                tutorialList.Remove(tutorialList[i]);
            }
        }
    }
}

/*
 * Runs one stored map trigger event for GameManager. exeTriggerEvent takes the parameter list
 * registered under an id in triggerEventList and removes it, so a later call with the same id does
 * nothing unless the id is registered again. It then dispatches on list[0] to the matching event
 * kind, which reads its own positional ints from the rest of the list. Most kinds write the id of
 * the next chained event into the shared triggerEventId field, taken from a slot that differs per
 * kind. Kinds that play out over time switch the manager's state and return true so the caller
 * waits; mapEventSkipFlag selects an instant path that skips those waits, and some kinds read a
 * different list layout depending on stageData.dataVersion.
 */
using System.Collections.Generic;
using UnityEngine;
public partial class GameManager : MonoBehaviour
{
    /// <summary>
    /// Returns true when the chosen branch has put the manager into a waiting state (or started a
    /// tutorial), and false when the event finished at once. The caller reads the follow-up id from
    /// triggerEventId after the call.
    /// </summary>
    private bool exeTriggerEvent(int _triggerEventId)
    {
        bool ret = false;
        // Cleared first so that an id with no entry, an unmatched list[0], or a branch that writes
        // no follow-up leaves triggerEventId at -1.
        triggerEventId = -1;

        // When mapEventWaitState is 4 and the awaited trigger is this id, the awaited id is reset
        // to -1. This happens before the lookup, so it also happens for an id that has no entry.
        if (mapEventWaitState == 4 && mapEventWaitTriggerEventId == _triggerEventId)
        {
            mapEventWaitTriggerEventId = -1;
        }

        if (triggerEventList.ContainsKey(_triggerEventId))
        {
            List<int> list = triggerEventList[_triggerEventId];
            // Removed before dispatch, so branches that call back into event handling cannot see
            // this entry again. The STATE_WAIT_SCENE_OUT branch below can also remove other ids
            // from this dictionary.
            triggerEventList.Remove(_triggerEventId);

            // Layout: list[3], list[1] and list[2] go to createStageDataUnitObject in that order,
            // list[4] is the map unit id, list[5] selects the appear effect, and list[7] is the
            // next id.
            if (list[0] == STATE_EVENT_UNIT_POP_WAIT)
            {
                UnitObject unitObject = createStageDataUnitObject(list[3], list[1], list[2]);
                // The new unit is marked as waiting to appear, and mapEventNewUnit records that an
                // event added a unit during this map event.
                unitObject.setAppearWaitFlag(true);
                mapEventNewUnit = true;
                unitObject.setMapUnitId(list[4]);
                unitList.Add(unitObject);

                // The set effect plays only when list[5] is 1 and events are not being skipped. In
                // every other case the unit is still added, but the call returns false with no
                // wait.
                if (list[5] == 1 && !mapEventSkipFlag)
                {
                    unitObject.setState(UnitObject.STATE_SET_EFFECT);
                    setState(STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT);
                    ret = true;
                }

                triggerEventId = list[7];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_WINDOW)
            {
                // Data at or above this version place the object on a random free cell in a
                // rectangle: list[1], list[2] give the origin, list[3], list[4] the extent,
                // list[5] the object id, list[6] the object type and list[8] the next id. Older
                // data place it on one fixed cell.
                if (STATE_ITEM_LIST <= stageData.dataVersion)
                {
                    List<Vector2> list_2 = new List<Vector2>();
                    // The rectangle is half-open. For example, list[1]=2 and list[3]=3 visit i =
                    // 2, 3, 4. Every visited index goes straight into map[i][j], so the rectangle
                    // must lie inside the map.
                    for (int i = list[1]; i < list[1] + list[3]; i++)
                    {
                        for (int j = list[2]; j < list[2] + list[4]; j++)
                        {
                            // A cell qualifies only if it holds neither a unit nor a map object.
                            if (map[i][j].getUnitObject() == null && map[i][j].getMapObject() == null)
                            {
                                Vector2 t = new Vector2(i, j);
                                list_2.Add(t);
                            }
                        }
                    }

                    // Stays -1 when no cell qualified. In that case nothing is created, but
                    // triggerEventId still advances to list[8].
                    int index = -1;
                    if (0 < list_2.Count)
                    {
                        index = GlobalData.Get().getRandom(0, list_2.Count);
                    }

                    if (0 <= index)
                    {
                        MapChipObject mapChipObject = map[(int)list_2[index].x][(int)list_2[index].y];
                        MapObject mapObject;
                        // Types 7 and 8 use the longer CreateObject overload with the extra
                        // "MAP_01", -1, 0 arguments. Every other type uses the short overload.
                        if (list[6] == 7 || list[6] == 8)
                        {
                            mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, list[6], mapChipObject.x, mapChipObject.y, "MAP_01", -1, 0, map);
                        }
                        else
                        {
                            mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, list[6], mapChipObject.x, mapChipObject.y, map);
                        }

                        // The object is linked to its chip and registered in mapObjectList before
                        // setHouseObject runs on it.
                        mapObject.setMapChipObject(mapChipObject);
                        mapObject.setMapObject();
                        mapObject.setMapObjectId(list[5]);
                        mapObjectList.Add(mapObject);
                        setHouseObject(mapObject);
                    }

                    triggerEventId = list[8];
                }
                else
                {
                    // Older layout: list[1], list[2] name the cell, list[3] the object id, list[4]
                    // the type and list[6] the next id. The cell is used without checking whether
                    // it is occupied, and setHouseObject is not called on this path.
                    MapChipObject mapChipObject = map[list[1]][list[2]];
                    MapObject mapObject;
                    if (list[4] == 7 || list[4] == 8)
                    {
                        mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, list[4], mapChipObject.x, mapChipObject.y, "MAP_01", -1, 0, map);
                    }
                    else
                    {
                        mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, list[4], mapChipObject.x, mapChipObject.y, map);
                    }

                    mapObject.setMapChipObject(mapChipObject);
                    mapObject.setMapObject();
                    mapObject.setMapObjectId(list[3]);
                    mapObjectList.Add(mapObject);
                    triggerEventId = list[6];
                }
            }
            else if (list[0] == STATE_EVENT_PERSUASION_START)
            {
                // Looks up the object by the map id in list[1]. It is taken out of mapObjectList
                // before delete() runs; a missing id just advances to list[3].
                MapObject mapObject = getMapObjectMapId(list[1]);
                if (mapObject != null)
                {
                    mapObjectList.Remove(mapObject);
                    mapObject.delete();
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_SUCCESS)
            {
                // The whole placement is gated by Util.successCheck on list[5]. Whether or not it
                // passes, triggerEventId still advances to the slot at index STATE_NEXT_UNIT.
                if (Util.successCheck(list[5]))
                {
                    List<Vector2> list_3 = new List<Vector2>();
                    for (int i = list[1]; i < list[1] + list[3]; i++)
                    {
                        for (int j = list[2]; j < list[2] + list[4]; j++)
                        {
                            // Besides being empty, a cell must have a positive normal move cost,
                            // so cells a normally moving unit cannot enter are never chosen.
                            if (map[i][j].getUnitObject() == null && map[i][j].getMapObject() == null && 0 < map[i][j].getMoveCost(DefineData.MOVE_TYPE_NORMAL))
                            {
                                Vector2 t = new Vector2(i, j);
                                list_3.Add(t);
                            }
                        }
                    }

                    int index = -1;
                    if (0 < list_3.Count)
                    {
                        index = GlobalData.Get().getRandom(0, list_3.Count);
                    }

                    if (0 <= index)
                    {
                        // Picks the object type from list[7]. Values 0 and 2 give type 3 and any
                        // other value gives type 4; for example, list[7]=1 gives 4.
                        int id = 3;
                        if (list[7] == 0 || list[7] == 2)
                        {
                            id = 3;
                        }
                        else
                        {
                            id = 4;
                        }

                        MapChipObject mapChipObject = map[(int)list_3[index].x][(int)list_3[index].y];
                        MapObject mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, id, mapChipObject.x, mapChipObject.y, map);
                        mapObject.mapObjectId = list[8];
                        mapObject.setMapChipObject(mapChipObject);
                        mapObject.setMapObject();
                        // Stays -1 unless list[6] is zero or more, in which case
                        // treasureManager.lotItem draws a treasure and the id is stored on the
                        // chip.
                        int treasureId = -1;
                        if (0 <= list[6])
                        {
                            treasureId = treasureManager.lotItem(list[6]);
                            mapChipObject.setChestId(treasureId);
                        }

                        mapChipObject.setChestType(list[7]);
                        // mapObject.chestType is read after the chip's chest type is set from
                        // list[7]. The chest is opened at once without animation when that type is
                        // 2 or more, or when no treasure was drawn.
                        if (2 <= mapObject.chestType || treasureId < 0)
                        {
                            mapObject.openChest(false);
                        }

                        mapObjectList.Add(mapObject);
                    }
                }

                // The next id is read from the slot whose index is the value of STATE_NEXT_UNIT,
                // not from a literal index.
                triggerEventId = list[STATE_NEXT_UNIT];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_FAIL_1)
            {
                // Same gated random placement as the branch above, but with no move-cost filter
                // and a fixed object type of 5. list[7] gives the map object id and list[9] the
                // next id.
                if (Util.successCheck(list[5]))
                {
                    List<Vector2> list_4 = new List<Vector2>();
                    for (int i = list[1]; i < list[1] + list[3]; i++)
                    {
                        for (int j = list[2]; j < list[2] + list[4]; j++)
                        {
                            if (map[i][j].getUnitObject() == null && map[i][j].getMapObject() == null)
                            {
                                Vector2 t = new Vector2(i, j);
                                list_4.Add(t);
                            }
                        }
                    }

                    int index = -1;
                    if (0 < list_4.Count)
                    {
                        index = GlobalData.Get().getRandom(0, list_4.Count);
                    }

                    if (0 <= index)
                    {
                        MapChipObject mapChipObject = map[(int)list_4[index].x][(int)list_4[index].y];
                        MapObject mapObject = MapObject.CreateObject(mapLayerPanel[7].gameObject, 5, mapChipObject.x, mapChipObject.y, map);
                        mapObject.mapObjectId = list[7];
                        mapObject.setMapChipObject(mapChipObject);
                        mapObject.setMapObject();
                        if (0 <= list[6])
                        {
                            // Here the drawn item is stored with setTreasureId rather than
                            // setChestId, and no chest type is set.
                            int treasureId = treasureManager.lotItem(list[6]);
                            mapChipObject.setTreasureId(treasureId);
                        }

                        mapObjectList.Add(mapObject);
                    }
                }

                triggerEventId = list[9];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_FAIL_2)
            {
                // Both paths use list[1] - 1 as advId, so list[1]=1 selects 0. Skipping applies
                // its after-effects at once through mapEventSkipAdvAfter. Otherwise the manager
                // switches to the load state and waits.
                if (mapEventSkipFlag)
                {
                    advId = list[1] - 1;
                    mapEventSkipAdvAfter(advId);
                }
                else
                {
                    advId = list[1] - 1;
                    setState(STATE_EVENT_ADV_LOAD);
                    ret = true;
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_FAIL_3)
            {
                // Reloads the AI of the unit with map id list[1] from stage data entry list[2]. A
                // missing unit is ignored.
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null)
                {
                    unitObject.readStageDataAi(list[2]);
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_LEAVE)
            {
                // When skipping, no drop takes place and only the next id in list[3] is set.
                if (mapEventSkipFlag)
                {
                }
                else
                {
                    // The receiver is the acting unit unless there is none or it is an enemy; in
                    // those cases treasureUnit is null.
                    if (actionUnit == null || actionUnit.attribute == UnitObject.ATTRIBUTE_ENEMY)
                    {
                        treasureUnit = null;
                    }
                    else
                    {
                        treasureUnit = actionUnit;
                    }

                    // Uses list[2] as a key into triggerEventDropItemList through its indexer, so
                    // the key must be present or the lookup throws.
                    dropItemTreasureId = triggerEventDropItemList[list[2]];
                    treasureEnemyDropFlag = false;
                    setState(STATE_UNIT_ITEM_DROP);
                    ret = true;
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_EVENT_PERSUASION_SELECT_TARGET)
            {
                // This kind has no effect of its own; it only chains to list[3].
                triggerEventId = list[3];
            }
            else if (list[0] == STATE_EVENT_DIALOG_STAGE_CONTINUE_1)
            {
                if (mapEventSkipFlag)
                {
                }
                else
                {
                    // Only when not skipping, and only for a unit that getFellow reports true for,
                    // this logs the gain, plays the party jingle and shows a one-line message
                    // built from the unit's name. It then sets sortieType to 1 and waits on the
                    // message.
                    UnitObject unitObject = getUnitObjectTargetMapUnitId(list[1]);
                    if (unitObject != null && unitObject.getFellow())
                    {
                        UserLegionData.Get().logAddGetItem(STATE_NEXT_UNIT, 6, unitObject.getParamUnitId());
                        GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY, true);
                        messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, unitObject.getParamName() + "が仲間になった", MessageWindow.getHeight(1), true);
                        unitObject.getUnitData().sortieType = 1;
                        setState(STATE_WAIT_MESSAGE);
                        ret = true;
                    }
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_EVENT_DIALOG_STAGE_CONTINUE_2)
            {
                // Newer data carry a retreat mode in list[2] and the next id in list[4]; older
                // data always use STATE_RETREAT and read the next id from list[3]. Skipping
                // removes a living unit at once with destroyAll.
                if (STATE_ENEMY_AI_MOVE_2 <= stageData.dataVersion)
                {
                    if (mapEventSkipFlag)
                    {
                        UnitObject unitObject = getMapUnitIdObject(list[1]);
                        if (unitObject != null && !unitObject.checkDead())
                        {
                            unitObject.destroyAll();
                        }
                    }
                    else
                    {
                        UnitObject unitObject = getMapUnitIdObject(list[1]);
                        if (unitObject != null && !unitObject.checkDead())
                        {
                            // Mode 0 selects STATE_RETREAT_END_2 and any other value selects
                            // STATE_RETREAT.
                            if (list[2] == 0)
                            {
                                unitObject.setState(UnitObject.STATE_RETREAT_END_2);
                            }
                            else
                            {
                                unitObject.setState(UnitObject.STATE_RETREAT);
                            }
                        }

                        // The wait state is set even when the unit is missing or already dead.
                        setState(STATE_EVENT_MAP_WAIT_UNIT_RETREAT);
                        ret = true;
                    }

                    triggerEventId = list[4];
                }
                else
                {
                    if (mapEventSkipFlag)
                    {
                        UnitObject unitObject = getMapUnitIdObject(list[1]);
                        if (unitObject != null && !unitObject.checkDead())
                        {
                            unitObject.destroyAll();
                        }
                    }
                    else
                    {
                        UnitObject unitObject = getMapUnitIdObject(list[1]);
                        if (unitObject != null && !unitObject.checkDead())
                        {
                            unitObject.setState(UnitObject.STATE_RETREAT);
                        }

                        setState(STATE_EVENT_MAP_WAIT_UNIT_RETREAT);
                        ret = true;
                    }

                    triggerEventId = list[3];
                }
            }
            else if (list[0] == STATE_STAGE_CLEAR_CONDITION)
            {
                // Points the unit with map id list[1] at the chip of map object list[2] and sets
                // its drop percent to list[3]. Nothing changes unless both the unit and the object
                // exist.
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null)
                {
                    MapObject mapObject = getMapObjectMapId(list[2]);
                    if (mapObject != null)
                    {
                        unitObject.targetChestMapChip = mapObject.getMapChipObject();
                        // -1 is written as the starting item index before the drop percent is set.
                        unitObject.chestGetItemIndex = -1;
                        unitObject.chestGetItemDropPercent = list[3];
                    }
                }

                triggerEventId = list[5];
            }
            else if (list[0] == STATE_CONTIUNE_DIALOG_1)
            {
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null && !unitObject.checkDead())
                {
                    // Only living units get the limit from list[2]. The next id comes from
                    // list[4], so list[3] is not read here.
                    unitObject.setSpMovePowerLimit(list[2]);
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_CONTIUNE_DIALOG_2)
            {
                if (mapEventSkipFlag)
                {
                    // Skipping jumps the view straight to list[1], list[2].
                    setMapXY(list[1], list[2]);
                }
                else
                {
                    // The duration is list[3] tenths of a second scaled by gameSpeed. For example,
                    // list[3]=15 at gameSpeed 1.5 gives 15 / 10 / 1.5 = 1.0.
                    setMapMove(list[1], list[2], list[3] / 10.0f / GlobalData.Get().gameSpeed);
                    setState(STATE_EVENT_MAP_MOVE_CAMERA);
                    ret = true;
                }

                triggerEventId = list[5];
            }
            else if (list[0] == STATE_CONTIUNE_EFFECT)
            {
                if (mapEventSkipFlag)
                {
                    UnitObject unitObject = getUnitObjectTargetMapUnitId(list[1]);
                    if (unitObject != null)
                    {
                        // Centres on the current chip of the unit found by list[1]. When the unit
                        // is missing, neither path moves the view, and the normal path then
                        // returns false.
                        setMapXY(unitObject.getNowMapChip().posX, unitObject.getNowMapChip().posY);
                    }
                }
                else
                {
                    UnitObject unitObject = getUnitObjectTargetMapUnitId(list[1]);
                    if (unitObject != null)
                    {
                        setMapMove(unitObject.getNowMapChip().posX, unitObject.getNowMapChip().posY, list[2] / 10.0f / GlobalData.Get().gameSpeed);
                        setState(STATE_EVENT_MAP_MOVE_CAMERA);
                        ret = true;
                    }
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_GAMEOVER_CONTINUE_DIALOG)
            {
                if (mapEventSkipFlag)
                {
                }
                else
                {
                    // Counts lines to size the window. Each "\n" found adds one to a base of 1.
                    // For "ab\ncd\nef" the searches hit 2 and 5, then return -1, so line = 3.
                    // Because the first search starts at position 1, a newline at position 0 is
                    // not counted.
                    int line = 1;
                    int index = 0;
                    string str = GlobalData.Get().stageData.strList[list[1]];
                    while (true)
                    {
                        index = str.IndexOf("\n", index + 1);
                        if (index < 0)
                        {
                            break;
                        }

                        line += 1;
                    }

                    // The string comes from GlobalData's stageData rather than the stageData field
                    // used by other branches. Skipping shows nothing and only advances to list[3].
                    messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, str, MessageWindow.getHeight(line), false);
                    setState(STATE_WAIT_MESSAGE);
                    ret = true;
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_GAMEOVER_GIVEUP_DIALOG)
            {
                // Registers an area respawn rule. list[1]..list[4] give x, y, w and h, list[5] the
                // group, list[6] the respawn turn, list[7] the loop value and list[8] the rule id.
                RebornEnemyData rebornEnemyData = new RebornEnemyData();
                rebornEnemyData.x = list[1];
                rebornEnemyData.y = list[2];
                rebornEnemyData.w = list[3];
                rebornEnemyData.h = list[4];
                rebornEnemyData.groupId = list[5];
                rebornEnemyData.firstTurn = 0;
                rebornEnemyData.rebornTurn = list[6];
                rebornEnemyData.loop = list[7];
                rebornEnemyData.rebornCounter = 0;
                // The counter starts at 0, and nextReborn is copied from firstTurn, so the first
                // respawn is due at turn 0 of the rule.
                rebornEnemyData.nextReborn = rebornEnemyData.firstTurn;
                rebornEnemyData.id = list[8];
                rebornEnemyList.Add(rebornEnemyData);
                triggerEventId = list[STATE_NEXT_UNIT];
            }
            else if (list[0] == STATE_CONNECT_STAGE_CLEAR)
            {
                // Deletes every respawn rule whose id matches list[1]. Walking from the end keeps
                // indices valid while elements shift down after each removal.
                for (int i = rebornEnemyList.Count - 1; 0 <= i; i--)
                {
                    if (rebornEnemyList[i].id == list[1])
                    {
                        rebornEnemyList.Remove(rebornEnemyList[i]);
                    }
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_CONNECT_STAGE_CLEAR_2)
            {
                // Newer data read an animation request from list[2] and the next id from list[4].
                // Older data toggle the object without waiting and read the next id from list[3].
                if (STATE_ITEM_USE_CONFIRM <= stageData.dataVersion)
                {
                    MapObject mapObject = getMapObjectMapId(list[1]);
                    if (mapObject != null)
                    {
                        bool animationFlag = false;
                        // Animation is used only when list[2] is 1 and events are not being
                        // skipped.
                        if (list[2] == 1 && !mapEventSkipFlag)
                        {
                            animationFlag = true;
                        }

                        if (mapObject.checkDoor())
                        {
                            // A door with a reserved close is opened at once, without animation,
                            // and this check takes priority over an animation request.
                            if (mapObject.closeReserveFlag)
                            {
                                mapObject.openDoor(false);
                            }
                            else if (animationFlag)
                            {
                                // For an animated door, the door itself is not toggled here. The
                                // object is stored for the door-move states, and the current panel
                                // offset from the map base is saved so the back-move state can
                                // return the view to it.
                                waitAnimationObject = mapObject;
                                waitAnimationBackX = (int)(panelMap.transform.localPosition.x - GlobalData.Get().mapBaseX);
                                waitAnimationBackY = (int)(panelMap.transform.localPosition.y - GlobalData.Get().mapBaseY);
                                setState(STATE_DOOR_GO_MOVE);
                                setBackState(STATE_DOOR_BACK_MOVE);
                                ret = true;
                            }
                            else if (mapObject.openDoorFlag)
                            {
                                // These two branches are reached only when animationFlag is false,
                                // because the animated case was handled above, so the door always
                                // switches without animation here.
                                mapObject.closeDoor(animationFlag);
                            }
                            else
                            {
                                mapObject.openDoor(animationFlag);
                            }
                        }
                        else if (mapObject.checkSwitch())
                        {
                            // A switch is flipped to the opposite of its openDoorFlag. The wait on
                            // STATE_DOOR_OPEN happens only when animated.
                            mapObject.setSwitch(!mapObject.openDoorFlag, animationFlag);
                            if (animationFlag)
                            {
                                waitAnimationObject = mapObject;
                                setState(STATE_DOOR_OPEN);
                                ret = true;
                            }
                        }
                        else if (mapObject.checkChest())
                        {
                            // A chest is opened with the chosen animation, and the method waits
                            // only when that animation plays.
                            mapObject.openChest(animationFlag);
                            if (animationFlag)
                            {
                                waitAnimationObject = mapObject;
                                setState(STATE_DOOR_OPEN);
                                ret = true;
                            }
                        }
                    }

                    triggerEventId = list[4];
                }
                else
                {
                    MapObject mapObject = getMapObjectMapId(list[1]);
                    if (mapObject != null)
                    {
                        // Older data never return true from this branch. Even so, a door closes
                        // with animation while an opening door, a switch and a chest each use a
                        // fixed flag.
                        if (mapObject.checkDoor())
                        {
                            if (mapObject.openDoorFlag)
                            {
                                mapObject.closeDoor(true);
                            }
                            else
                            {
                                mapObject.openDoor(false);
                            }
                        }
                        else if (mapObject.checkSwitch())
                        {
                            mapObject.setSwitch(!mapObject.openDoorFlag, false);
                        }
                        else if (mapObject.checkChest())
                        {
                            mapObject.openChest(true);
                        }
                    }

                    triggerEventId = list[3];
                }
            }
            else if (list[0] == STATE_CONNECT_CONTINUE)
            {
                if (mapEventSkipFlag)
                {
                }
                else
                {
                    // Waits list[1] tenths of a second scaled by gameSpeed. For example, 20 at
                    // speed 2 gives a 1.0 second timer. Skipping does not wait.
                    waitTime = WaitTimeObject.startTime(list[1] / 10.0f / GlobalData.Get().gameSpeed);
                    setState(STATE_WAIT_TIME_2);
                    ret = true;
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_CONNECT_ACT_PAY_SCENE_END)
            {
                // Instead of calling setState, this sets mapEventWaitState to 5 and returns true;
                // the method's opening check compares the same field with 4.
                mapEventWaitState = 5;
                ret = true;
                triggerEventId = list[2];

            }
            else if (list[0] == STATE_ACT_NOT_ENOUGH)
            {
                // Moves the manager to the game-over state and reports a wait. The next id is
                // still taken from list[2].
                setState(STATE_GAMEOVER);
                ret = true;
                triggerEventId = list[2];
            }
            else if (list[0] == STATE_ACT_NOT_ENOUGH_DIALOG_1)
            {
                // Field music changes even while skipping. The null check lets the event advance
                // when no sound manager exists.
                if (GlobalData.Get().soundManager != null)
                {
                    GlobalData.Get().soundManager.playBgmField(list[1], false);
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_ACT_NOT_ENOUGH_DIALOG_2)
            {
                // Unlike the music branches, a sound effect is suppressed while skipping.
                if (mapEventSkipFlag)
                {
                }
                else if (GlobalData.Get().soundManager != null)
                {
                    GlobalData.Get().soundManager.playSe(list[1]);
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_ACT_NOT_ENOUGH_USE_GOLD_DIALOG)
            {
                if (GlobalData.Get().soundManager != null)
                {
                    GlobalData.Get().soundManager.stopBgmField();
                }

                triggerEventId = list[2];
            }
            else if (list[0] == STATE_WAIT_MESSAGE)
            {
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null && !unitObject.checkDead())
                {
                    // Renames a living unit to the stage string at index list[2] and passes that
                    // index along with it.
                    unitObject.setParamName(stageData.strList[list[2]], list[2]);
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_RESUME_CONNECT_START)
            {
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null && !unitObject.checkDead())
                {
                    // Calls setParamName with null and 0 for a living unit found by list[1].
                    unitObject.setParamName(null, 0);
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_RESUME_CONNECT_RETRY)
            {
                // Teleports the unit found by list[3] to cell list[1], list[2]. It first detaches
                // the unit from its old chip, then sets the position to (list[1] * MAP_CHIP_SIZE,
                // -list[2] * MAP_CHIP_SIZE), so higher rows sit lower, and finally links the chip
                // and unit both ways.
                UnitObject unitObject = getUnitObjectTargetMapUnitId(list[3]);
                if (unitObject != null)
                {
                    unitObject.deleteUnitObject();
                    unitObject.setNowMapChip(null);
                    unitObject.setXY(list[1] * DefineData.MAP_CHIP_SIZE, -list[2] * DefineData.MAP_CHIP_SIZE);
                    unitObject.setNowMapChip(map[list[1]][list[2]]);
                    map[list[1]][list[2]].setUnitObject(unitObject);
                }

                triggerEventId = list[5];
            }
            else if (list[0] == STATE_MAP_SHAKE)
            {
                if (mapEventSkipFlag)
                {
                    // The skip path looks up the unit named by list[3], as the normal path does.
                    mapEventTargetUnitObject = getMapUnitIdObject(list[3]);
                    if (mapEventTargetUnitObject != null)
                    {
                        mapEventTargetUnitObject.deleteUnitObject();
                        // Skipping places the unit directly on the target chip, using the chip's
                        // own x and y and no walk.
                        MapChipObject mapChipObject = map[list[1]][list[2]];
                        mapEventTargetUnitObject.setXY(mapChipObject.x, mapChipObject.y);
                        mapEventTargetUnitObject.setNowMapChip(mapChipObject);
                        mapEventTargetUnitObject.setUnitObject();
                    }
                }
                else
                {
                    mapEventTargetUnitObject = getMapUnitIdObject(list[3]);
                    if (mapEventTargetUnitObject != null)
                    {
                        // Every chip's routeObject is cleared so that the search from the unit's
                        // chip starts on a clean grid. The search uses a range of 999 and the
                        // unit's own attribute.
                        for (int i = 0; i < map.Count; i++)
                        {
                            for (int j = 0; j < map[i].Count; j++)
                            {
                                map[i][j].routeObject.clear();
                            }
                        }

                        mapEventTargetUnitObject.getNowMapChip().routeObject.search(mapEventTargetUnitObject, 999, 0, 0, mapEventTargetUnitObject.attribute, true, 0, null);
                        int x = list[1];
                        int y = list[2];
                        // A target off the map is recorded as an off-screen position, and then
                        // each coordinate is clamped to the nearest edge. For example, with 20
                        // columns, x=-2 becomes 0 and x=25 becomes 19. The height bound comes from
                        // map[0], so all columns are taken to be the same height.
                        if (x < 0 || y < 0 || map.Count <= x || map[0].Count <= y)
                        {
                            mapEventTargetUnitObject.addMapOffScreenPosition(x, y);
                            if (x < 0)
                            {
                                x = 0;
                            }
                            else if (map.Count <= x)
                            {
                                x = map.Count - 1;
                            }

                            if (y < 0)
                            {
                                y = 0;
                            }
                            else if (map[0].Count <= y)
                            {
                                y = map[0].Count - 1;
                            }

                            mapChipMove(mapEventTargetUnitObject, x, y);
                            mapEventTargetUnitObject.deleteMoveEndMapChip();
                        }
                        else if (map[x][y].getUnitObject() != null)
                        {
                            // When the target cell already holds a unit, serchSpaceMapChip picks
                            // another chip for the unit's move type. If none is found, no move is
                            // issued, but the speed and walk state are still set.
                            MapChipObject mapChipObject = serchSpaceMapChip(x, y, mapEventTargetUnitObject.getParamMoveType());
                            if (mapChipObject != null)
                            {
                                mapChipMove(mapEventTargetUnitObject, mapChipObject.posX, mapChipObject.posY);
                            }
                        }
                        else
                        {
                            mapChipMove(mapEventTargetUnitObject, x, y);
                        }

                        mapEventTargetUnitObject.setMoveSpeed(list[4]);
                        mapEventTargetUnitObject.setState(UnitObject.STATE_WALK);
                        // The value of list[5] decides the wait. With 0 the camera follows the
                        // move end over 2 and the method waits; with 2 it waits without the
                        // camera; any other value returns false so the walk continues alongside
                        // later events.
                        if (list[5] == 0)
                        {
                            MapChipObject mapChipObject = mapEventTargetUnitObject.getMapChipMoveEnd();
                            if (mapChipObject != null)
                            {
                                setMapMove(mapChipObject.posX, mapChipObject.posY, 2);
                            }

                            setState(STATE_EVENT_MAP_WAIT_UNIT_MOVE);
                            ret = true;
                        }
                        else if (list[5] == 2)
                        {
                            setState(STATE_EVENT_MAP_WAIT_UNIT_MOVE);
                            ret = true;
                        }
                    }
                }

                triggerEventId = list[7];
            }
            else if (list[0] == STATE_UNIT_MAP_WARP_START)
            {
                if (mapEventSkipFlag)
                {
                    mapEventTargetUnitObject = getMapUnitIdObject(list[3]);
                    if (mapEventTargetUnitObject != null)
                    {
                        mapEventTargetUnitObject.deleteUnitObject();
                        mapEventTargetUnitObject.setNowMapChip(null);
                        mapEventTargetUnitObject.setXY(list[1] * DefineData.MAP_CHIP_SIZE, -list[2] * DefineData.MAP_CHIP_SIZE);
                        mapEventTargetUnitObject.setNowMapChip(map[list[1]][list[2]]);
                        map[list[1]][list[2]].setUnitObject(mapEventTargetUnitObject);
                    }
                }
                else
                {
                    mapEventTargetUnitObject = getMapUnitIdObject(list[3]);
                    if (mapEventTargetUnitObject != null)
                    {
                        mapEventTargetUnitObject.setMoveSpeed(list[4]);
                        // Before a warp move, the unit is cleared from its current chip, since
                        // setMovePositionAbsolutely_2 is given only the target cell. The list[5]
                        // wait modes match the walk branch above.
                        if (mapEventTargetUnitObject.getNowMapChip() != null)
                        {
                            mapEventTargetUnitObject.getNowMapChip().setUnitObject(null);
                        }

                        mapEventTargetUnitObject.setMovePositionAbsolutely_2(list[1], list[2]);
                        if (list[5] == 0)
                        {
                            MapChipObject mapChipObject = mapEventTargetUnitObject.getMapChipMoveEnd();
                            if (mapChipObject != null)
                            {
                                setMapMove(mapChipObject.posX, mapChipObject.posY, 2);
                            }

                            setState(STATE_EVENT_MAP_WAIT_UNIT_MOVE);
                            ret = true;
                        }
                        else if (list[5] == 2)
                        {
                            setState(STATE_EVENT_MAP_WAIT_UNIT_MOVE);
                            ret = true;
                        }
                    }
                }

                triggerEventId = list[7];
            }
            else if (list[0] == STATE_UNIT_MAP_WARP_END)
            {
                // Both of these kinds pass list[1] to a wait-turn removal helper and chain to
                // list[3].
                deleteTriggerEventWaitTurnCall_2(list[1]);
                triggerEventId = list[3];
            }
            else if (list[0] == STATE_UNIT_DEAD_CONTINUE)
            {
                deleteTriggerEventWaitTurn_2(list[1]);
                triggerEventId = list[3];
            }
            else if (list[0] == STATE_DIALOG_TURN_END)
            {
                if (mapEventSkipFlag)
                {
                }
                else
                {
                    // Shakes the screen with list[1]..list[3] and waits. Skipping produces no
                    // shake and chains to list[5].
                    GlobalData.Get().screenShake(list[1], list[2], list[3]);
                    setState(STATE_MAP_SHAKE);
                    ret = true;
                }

                triggerEventId = list[5];
            }
            else if (list[0] == STATE_WAIT_TURN_END)
            {
                // Random branch: if Util.successCheck passes on list[1], the next id is list[3];
                // otherwise it is list[4].
                if (Util.successCheck(list[1]))
                {
                    triggerEventId = list[3];
                }
                else
                {
                    triggerEventId = list[4];
                }
            }
            else if (list[0] == STATE_TRIGGER_EVENT)
            {
                // Schedules event list[3] to run list[1] turns from now; for example, at turn 5
                // with list[1]=2 it runs on turn 7. No next id is written here, so triggerEventId
                // stays -1.
                addTriggerEventWaitTurn(turn + list[1], list[3]);
            }
            else if (list[0] == STATE_WAIT_TIME)
            {
                // Chains to list[2] while the stage is not cleared and to list[3] once it is.
                if (!stageClearFlag)
                {
                    triggerEventId = list[2];
                }
                else
                {
                    triggerEventId = list[3];
                }
            }
            else if (list[0] == STATE_WAIT_TIME_2)
            {
                // In newer data, a unit whose unit id UserLegionData already holds gets list[3] as
                // its first value and other units get list[2], with the next id in list[7]. Older
                // data always use list[2], list[3] and list[4], with the next id in list[6].
                if (STATE_ENEMY_AI_ATTACK <= stageData.dataVersion)
                {
                    UnitObject unitObject = getMapUnitIdObject(list[1]);
                    if (unitObject != null)
                    {
                        if (UserLegionData.Get().checkUnitId(unitObject.getParamUnitId()))
                        {
                            unitObject.setPersuasionEventParcent(list[3], list[4], list[5]);
                        }
                        else
                        {
                            unitObject.setPersuasionEventParcent(list[2], list[4], list[5]);
                        }
                    }

                    triggerEventId = list[7];
                }
                else
                {
                    UnitObject unitObject = getMapUnitIdObject(list[1]);
                    if (unitObject != null)
                    {
                        unitObject.setPersuasionEventParcent(list[2], list[3], list[4]);
                    }

                    triggerEventId = list[6];
                }
            }
            else if (list[0] == STATE_WAIT_SCENE_OUT)
            {
                // Removes every registration of the event named by list[1], not of the running
                // one. That covers turn waits, examine and call data, the parameter and drop
                // dictionaries, dead, battle and chest triggers, and warp counters. Each list is
                // walked from the end so RemoveAt does not skip entries, and null or empty
                // collections are passed over.
                if (triggerEventWaitTurnList != null && 0 < triggerEventWaitTurnList.Count)
                {
                    for (int i = triggerEventWaitTurnList.Count - 1; 0 <= i; i--)
                    {
                        if (triggerEventWaitTurnList[i].triggerEventId == list[1])
                        {
                            triggerEventWaitTurnList.RemoveAt(i);
                        }
                    }
                }

                if (triggerEventExamineDataList != null && 0 < triggerEventExamineDataList.Count)
                {
                    for (int i = triggerEventExamineDataList.Count - 1; 0 <= i; i--)
                    {
                        if (triggerEventExamineDataList[i].triggerEventId == list[1])
                        {
                            triggerEventExamineDataList.RemoveAt(i);
                        }
                    }
                }

                if (triggerEventCallDataList != null && 0 < triggerEventCallDataList.Count)
                {
                    for (int i = triggerEventCallDataList.Count - 1; 0 <= i; i--)
                    {
                        if (triggerEventCallDataList[i].triggerEventId == list[1])
                        {
                            triggerEventCallDataList.RemoveAt(i);
                        }
                    }
                }

                // Once its parameter list is gone, that id can no longer run through this method.
                if (triggerEventList != null && triggerEventList.ContainsKey(list[1]))
                {
                    triggerEventList.Remove(list[1]);
                }

                if (triggerEventDropItemList != null && triggerEventDropItemList.ContainsKey(list[1]))
                {
                    triggerEventDropItemList.Remove(list[1]);
                }

                if (deadTriggerEventList != null && 0 < deadTriggerEventList.Count)
                {
                    for (int i = deadTriggerEventList.Count - 1; 0 <= i; i--)
                    {
                        if (deadTriggerEventList[i].eventId == list[1])
                        {
                            deadTriggerEventList.RemoveAt(i);
                        }
                    }
                }

                if (battleTriggerEventList != null && 0 < battleTriggerEventList.Count)
                {
                    for (int i = battleTriggerEventList.Count - 1; 0 <= i; i--)
                    {
                        if (battleTriggerEventList[i].eventId == list[1])
                        {
                            battleTriggerEventList.RemoveAt(i);
                        }
                    }
                }

                if (openChestTriggerEventList != null && 0 < openChestTriggerEventList.Count)
                {
                    for (int i = openChestTriggerEventList.Count - 1; 0 <= i; i--)
                    {
                        if (openChestTriggerEventList[i].eventId == list[1])
                        {
                            openChestTriggerEventList.RemoveAt(i);
                        }
                    }
                }

                if (mapWarpCounterTriggerDataList != null && 0 < mapWarpCounterTriggerDataList.Count)
                {
                    for (int i = mapWarpCounterTriggerDataList.Count - 1; 0 <= i; i--)
                    {
                        if (mapWarpCounterTriggerDataList[i].triggerId == list[1])
                        {
                            mapWarpCounterTriggerDataList.RemoveAt(i);
                        }
                    }
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_VS_PLAYER_WAIT_1)
            {
                // Wakes the unit with map id list[1] only if it is asleep: it clears sleep and
                // plays the get-up effect. The next kind does exactly the same.
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null && unitObject.sleepFlag)
                {
                    unitObject.setSleep(false);
                    unitObject.setState(UnitObject.STATE_GET_UP_EFFECT);
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_VS_PLAYER_WAIT_2)
            {
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null && unitObject.sleepFlag)
                {
                    unitObject.setSleep(false);
                    unitObject.setState(UnitObject.STATE_GET_UP_EFFECT);
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_VS_PLAYER_DRAW)
            {
                UnitObject unitObject = getMapUnitIdObject(list[1]);
                if (unitObject != null)
                {
                    // Sets findExclamationFlag on the unit with map id list[1], if that unit
                    // exists.
                    unitObject.findExclamationFlag = true;
                }

                triggerEventId = list[3];
            }
            else if (list[0] == STATE_VS_SORTIE_WAIT)
            {
                // Works like the unit-pop branch, but the unit id is resolved from list[3] through
                // getStageGroupUnitId. A negative result creates nothing, and triggerEventId still
                // moves to list[7].
                int stageGroupUnitId = getStageGroupUnitId(list[3]);
                if (0 <= stageGroupUnitId)
                {
                    UnitObject unitObject = createStageDataUnitObject(stageGroupUnitId, list[1], list[2]);
                    unitObject.setAppearWaitFlag(true);
                    mapEventNewUnit = true;
                    unitObject.setMapUnitId(list[4]);
                    unitList.Add(unitObject);

                    if (list[5] == 1 && !mapEventSkipFlag)
                    {
                        unitObject.setState(UnitObject.STATE_SET_EFFECT);
                        setState(STATE_EVENT_MAP_WAIT_UNIT_SET_EFFECT);
                        ret = true;
                    }
                }

                triggerEventId = list[7];
            }
            else if (list[0] == STATE_VS_WAIT_LOAD_BATTLE_UNIT)
            {
                UnitObject unitObject = getUnitObjectTargetMapUnitId(list[1]);
                if (unitObject != null)
                {
                    // An icon value of 0 removes the mark, and any other value sets it. This
                    // branch finds the unit by map unit id, while the next one uses
                    // getUnitObjectTargetUnitId.
                    if (list[2] == 0)
                    {
                        unitObject.deleteMarkIcon();
                    }
                    else
                    {
                        unitObject.setMarkIcon(list[2]);
                    }
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_VS_ACTION_WAIT)
            {
                UnitObject unitObject = getUnitObjectTargetUnitId(list[1]);
                if (unitObject != null)
                {
                    if (list[2] == 0)
                    {
                        unitObject.deleteMarkIcon();
                    }
                    else
                    {
                        unitObject.setMarkIcon(list[2]);
                    }
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_VS_WIN)
            {
                // Waits only when setTutorial reports that it started for list[1], list[2].
                if (setTutorial(list[1], list[2]))
                {
                    ret = true;
                }

                triggerEventId = list[4];
            }
            else if (list[0] == STATE_QUEST_STATUS_NG_RESET)
            {
                // Updates the damage entries for chip id list[1]. A value of 0 or less removes
                // matching entries, and a positive value overwrites their type and value. When no
                // entry matched, a new one is added with list[2] and list[3], even if the value is
                // 0 or less.
                bool find = false;
                for (int i = mapChipDamageDataList.Count - 1; 0 <= i; i--)
                {
                    if (mapChipDamageDataList[i].mapChipId == list[1])
                    {
                        if (list[3] <= 0)
                        {
                            mapChipDamageDataList.RemoveAt(i);
                        }
                        else
                        {
                            mapChipDamageDataList[i].damageType = list[2];
                            mapChipDamageDataList[i].damageValue = list[3];
                        }

                        find = true;
                    }
                }

                if (!find)
                {
                    mapChipDamageData temp = new mapChipDamageData();
                    temp.mapChipId = list[1];
                    temp.damageType = list[2];
                    temp.damageValue = list[3];
                    mapChipDamageDataList.Add(temp);
                }

                triggerEventId = list[5];
            }
            else if (list[0] == 164)
            {
                // Does the same upsert for every chip id from list[1] through list[2] inclusive;
                // for example, 10..12 covers 10, 11 and 12. When list[1] is greater than list[2],
                // nothing is touched.
                for (int i = list[1]; i <= list[2]; i++)
                {
                    bool find = false;
                    for (int j = mapChipDamageDataList.Count - 1; 0 <= j; j--)
                    {
                        if (mapChipDamageDataList[j].mapChipId == i)
                        {
                            if (list[4] <= 0)
                            {
                                mapChipDamageDataList.RemoveAt(j);
                            }
                            else
                            {
                                mapChipDamageDataList[j].damageType = list[3];
                                mapChipDamageDataList[j].damageValue = list[4];
                            }

                            find = true;
                        }
                    }

                    if (!find)
                    {
                        mapChipDamageData temp = new mapChipDamageData();
                        temp.mapChipId = i;
                        temp.damageType = list[3];
                        temp.damageValue = list[4];
                        mapChipDamageDataList.Add(temp);
                    }
                }

                triggerEventId = list[6];
            }
            else if (list[0] == STATE_QUEST_STATUS_NG_SAVE)
            {
                // Adds a warp area with id list[1], ends a (list[2], list[3]) and b (list[4],
                // list[5]), and type list[6]. Duplicate ids are not checked.
                mapWarpArea temp = new mapWarpArea();
                temp.id = list[1];
                temp.a_posX = list[2];
                temp.a_posY = list[3];
                temp.b_posX = list[4];
                temp.b_posY = list[5];
                temp.warpType = list[6];
                mapWarpAreaList.Add(temp);
                triggerEventId = list[8];
            }
            else if (list[0] == 160)
            {
                // Removes every warp area with id list[1], walking from the end.
                for (int i = mapWarpAreaList.Count - 1; 0 <= i; i--)
                {
                    if (mapWarpAreaList[i].id == list[1])
                    {
                        mapWarpAreaList.Remove(mapWarpAreaList[i]);
                    }
                }

                triggerEventId = list[3];
            }
            else if (list[0] == 161)
            {
                // Registers a warp counter entry: id list[1], counter list[2], and trigger id
                // list[3], which the scene-out branch matches against when purging.
                mapWarpCounterTriggerData temp = new mapWarpCounterTriggerData();
                temp.id = list[1];
                temp.counter = list[2];
                temp.triggerId = list[3];
                mapWarpCounterTriggerDataList.Add(temp);
                triggerEventId = list[5];
            }
            else if (list[0] == 165)
            {
                int subRoutineIndex = list[1];
                // The next id is set before the jump, so it is already in place when the
                // subroutine's token stream runs.
                triggerEventId = list[3];

                if (mapEventSkipFlag)
                {
                }
                else if (!subRoutineExecBackIndexList.ContainsKey(subRoutineIndex))
                {
                    // Saves the current token index as the return point, jumps to the subroutine's
                    // start, and sets the finish state to STATE_BACK_STATE before restarting map
                    // event processing.
                    subRoutineExecBackIndexList.Add(subRoutineIndex, mapEventTokenIndex);
                    mapEventTokenIndex = stageData.subRoutineDataList[subRoutineIndex].startIndex;
                    subRoutineFinishState = STATE_BACK_STATE;
                    setState(STATE_EVENT_MAP);
                    ret = true;
                }
            }
            else if (list[0] == 172)
            {
                if (trapObjectList != null)
                {
                    // Removes every trap with map id list[1]. The trap is deleted from its chip
                    // first and then dropped from the list, walking from the end.
                    for (int i = trapObjectList.Count - 1; 0 <= i; i--)
                    {
                        if (trapObjectList[i].mapId == list[1])
                        {
                            trapObjectList[i].getMapChipObject().deleteTrapObject();
                            trapObjectList.RemoveAt(i);
                        }
                    }
                }

                triggerEventId = list[3];
            }
            else if (list[0] == 186)
            {
                // Chains to list[3] on every list[1]-th clear, counting the next one. For example,
                // list[1]=3 with counter 5 gives 6 % 3 = 0. list[1] must not be 0, or the modulo
                // throws.
                if (((rankingClearStageCounter + 1) % list[1]) == 0)
                {
                    triggerEventId = list[3];
                }
                else
                {
                    triggerEventId = list[4];
                }
            }
            else if (list[0] == 187)
            {
                // Chains to list[3] once the clear counter reaches list[1], and to list[4] before
                // that.
                if (list[1] <= rankingClearStageCounter)
                {
                    triggerEventId = list[3];
                }
                else
                {
                    triggerEventId = list[4];
                }
            }
            else if (list[0] == 188)
            {
                // rankingLotUp uses -1 to mean no roll so far, so the first roll uses list[1] and
                // each failure adds list[2]. For example, with 10 and 5 the rolls use 10, 15, 20
                // and so on until one succeeds, which resets the value to -1.
                if (rankingLotUp == -1)
                {
                    rankingLotUp = list[1];
                }
                else
                {
                    rankingLotUp += list[2];
                }

                if (Util.successCheck(rankingLotUp))
                {
                    rankingLotUp = -1;
                    triggerEventId = list[4];
                }
                else
                {
                    triggerEventId = list[5];
                }
            }
        }

        // Kinds that only change data, as well as every skip path, reach this point with ret still
        // false.
        return ret;
    }
}

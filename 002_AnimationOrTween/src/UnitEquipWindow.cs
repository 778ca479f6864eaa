/*
 * Drives the equipment screen as a state machine: Update advances it once per frame, and setState
 * runs exit work for the old state before entry work for the new one. open stores the type and
 * enters the opening state. The item-change type loops between picking two units in a
 * UnitSelectManager and editing their items in the child UiUnitHandItemWindow. The other type goes
 * straight to the storage-and-garbage item view. Changes reported by the item window build up in
 * changeFlg; when the screen is left with the flag set, a ConnectObject request runs before the
 * 0.3 s close delay, and checkFinish turns true back at STATE_NON.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// ユニット装備画面.
/// </summary>
public class UnitEquipWindow : MonoBehaviour
{
    /// <summary>
    /// State ids compared in Update and setState. The DICISION and ITEM_CHANGE states pair by
    /// suffix: 1 is a two-unit swap, 2 storage, 3 garbage chute, and 4 storage with garbage chute.
    /// Each decision state opens the matching item view.
    /// </summary>
    private const int STATE_NON = 0;
    private const int STATE_OPEN = 1;
    private const int STATE_UNIT_SELECT = 2;
    private const int STATE_UNIT_SELECT_DICISION_1 = 3;
    private const int STATE_UNIT_SELECT_DICISION_2 = 4;
    private const int STATE_UNIT_SELECT_DICISION_3 = 5;
    private const int STATE_UNIT_SELECT_DICISION_4 = 6;
    private const int STATE_ITEM_CHANGE_1 = 7;
    private const int STATE_ITEM_CHANGE_2 = 8;
    private const int STATE_ITEM_CHANGE_3 = 9;
    private const int STATE_ITEM_CHANGE_4 = 10;
    private const int STATE_CLOSE = 11;
    private const int STATE_CHANGE_CONNECT = 12;
    private const int STATE_ERROR = 13;

    /// <summary>
    /// Values for type, set by open. Any value other than TYPE_ITEM_CHANGE takes the else branches:
    /// it skips unit selection and leaves after one item view.
    /// </summary>
    public const int TYPE_ITEM_CHANGE = 0;
    public const int TYPE_STORAGE_CONFIRM = 1;

    private int state;
    private int type;

    private UnitSelectManager unitSelectManager;
    private UiUnitHandItemWindow uiUnitHandItemWindow;
    public UnitNumberWindow unitNumberWindow;

    private NGUIInfoTextObject nguiInfoTextObject;
    private CommonButton backButton;
    public DragArea dragArea;
    public GameObject touchArea;
    public FadeObject fade;

    /// <summary>
    /// Inactive UnitObjects built from the selected unit data and handed to the item window.
    /// selectUnit_2 is filled only for the two-unit swap.
    /// </summary>
    private UnitObject selectUnit_1;
    private UnitObject selectUnit_2;
    /// <summary>
    /// Selection page kept between visits to unit selection so each new UnitSelectManager opens on
    /// it; reset to 0 on open.
    /// </summary>
    private int selectUnitPage;
    /// <summary>
    /// Icon count seen on the last frame, so the hint text is created or closed only when the count
    /// changes; reset to 0 on each entry to unit selection.
    /// </summary>
    private int selectUnitNumber;

    /// <summary>
    /// One timer shared by the 0.5 s decision pause and the 0.3 s close delay; only the one started
    /// most recently is polled.
    /// </summary>
    private WaitTimeObject waitTime;
    private ConnectObject connectObject;

    private bool changeFlg;//内部データで変更が一つでも行われたかを判定

    void Start()
    {
        // The item window is looked up by child name once at Start, so that child must exist
        // before any item-change state is entered.
        uiUnitHandItemWindow = (UiUnitHandItemWindow)transform.FindChild("UiUnitHandItemWindow").GetComponent("UiUnitHandItemWindow");
    }
    void Update()
    {
        // STATE_OPEN lasts a single frame and only dispatches on type.
        if (state == STATE_OPEN)
        {
            if (type == TYPE_ITEM_CHANGE)
            {
                setState(STATE_UNIT_SELECT);
            }
            else
            {
                setState(STATE_ITEM_CHANGE_4);
            }
            return;
        }
        if (state == STATE_UNIT_SELECT)
        {
            // Two picks (the cap set on entry) end selection. The manager is locked and its page
            // and unit data are read here; the manager itself is closed later, when the decision
            // state exits.
            if (unitSelectManager.getSelectIconCount() >= 2)
            {
                unitSelectManager.setLock();
                selectUnitPage = unitSelectManager.getPage();
                List<UnitData> unitDataList = unitSelectManager.getSelectUnitDataList();
                // The storage and garbage-chute flags choose the branch. Both set needs no unit
                // objects, one set needs only the first unit, and neither set means a swap. For
                // example, two ordinary units lead to DICISION_1 with both selectUnit fields
                // filled.
                if (unitSelectManager.getSelectStorageFlag() && unitSelectManager.getSelectGarbageChuteFlag())
                {
                    setState(STATE_UNIT_SELECT_DICISION_4);
                }
                else if (unitSelectManager.getSelectStorageFlag())
                {
                    selectUnit_1 = UnitObject.CreateObject(gameObject, unitDataList[0], 0, 0);
                    selectUnit_1.gameObject.SetActive(false);
                    setState(STATE_UNIT_SELECT_DICISION_2);
                }
                else if (unitSelectManager.getSelectGarbageChuteFlag())
                {
                    selectUnit_1 = UnitObject.CreateObject(gameObject, unitDataList[0], 0, 0);
                    selectUnit_1.gameObject.SetActive(false);
                    setState(STATE_UNIT_SELECT_DICISION_3);
                }
                else
                {
                    selectUnit_1 = UnitObject.CreateObject(gameObject, unitDataList[0], 0, 0);
                    selectUnit_2 = UnitObject.CreateObject(gameObject, unitDataList[1], 0, 0);
                    selectUnit_1.gameObject.SetActive(false);
                    selectUnit_2.gameObject.SetActive(false);
                    setState(STATE_UNIT_SELECT_DICISION_1);
                }
            }
            else
            {
                // With fewer than two picks, the hint text appears when the count becomes 1 and is
                // closed when it falls back to 0. Comparing against selectUnitNumber keeps this
                // from running every frame.
                if(selectUnitNumber != unitSelectManager.getSelectIconCount())
                {
                    selectUnitNumber = unitSelectManager.getSelectIconCount();
                    if(selectUnitNumber == 1)
                    {
                        nguiInfoTextObject = NGUIInfoTextObject.CreateObject(gameObject, "交換するユニットを選んでください");
                    }
                    else if(nguiInfoTextObject != null)
                    {
                        nguiInfoTextObject.close();
                        nguiInfoTextObject = null;
                    }
                }
            }
            return;
        }
        if (state == STATE_UNIT_SELECT_DICISION_1)
        {
            // Each decision state waits out the 0.5 s started on entry, then opens its paired item
            // view.
            if (waitTime.checkWaitTime())
            {
                setState(STATE_ITEM_CHANGE_1);
            }
            return;
        }
        if (state == STATE_UNIT_SELECT_DICISION_2)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_ITEM_CHANGE_2);
            }
            return;
        }
        if (state == STATE_UNIT_SELECT_DICISION_3)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_ITEM_CHANGE_3);
            }
            return;
        }
        if (state == STATE_UNIT_SELECT_DICISION_4)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_ITEM_CHANGE_4);
            }
            return;
        }
        if (state == STATE_ITEM_CHANGE_1 ||
            state == STATE_ITEM_CHANGE_2 ||
            state == STATE_ITEM_CHANGE_3 ||
            state == STATE_ITEM_CHANGE_4)
        {
            // The item window's change flag is ORed in so a later edit with no change cannot clear
            // an earlier one. The item-change type returns to selection for another pair. The
            // other type leaves, going through the connect state only if something changed.
            if (uiUnitHandItemWindow.checkFinish())
            {
                changeFlg |= uiUnitHandItemWindow.getChangeFlag();
                if (type == TYPE_ITEM_CHANGE)
                {
                    setState(STATE_UNIT_SELECT);
                }
                else
                {
                    if (changeFlg)
                    {
                        setState(STATE_CHANGE_CONNECT);
                    }
                    else
                    {
                        setState(STATE_CLOSE);
                    }
                }
            }
            return;
        }
        // Reaching STATE_NON after the close delay is what makes checkFinish return true.
        if (state == STATE_CLOSE)
        {
            if (waitTime.checkWaitTime())
            {
                setState(STATE_NON);
            }
            return;
        }
        if (state == STATE_CHANGE_CONNECT)
        {
            // The touch area enabled on entry is turned off once the request finishes. Results 0
            // and 1 both lead to the close delay.
            if (connectObject.checkFinish())
            {
                touchArea.gameObject.SetActive(false);
                if (connectObject.getConnectResult() == 0)
                {
                    setState(STATE_CLOSE);
                }
                else if (connectObject.getConnectResult() == 1)
                {
                    setState(STATE_CLOSE);
                }
            }
            return;
        }
    }
    /// <summary>
    /// First the exit block for the current state runs, then _state is stored and its entry block
    /// runs. This means calling with the current state still runs both halves, e.g. UNIT_SELECT to
    /// UNIT_SELECT rebuilds the selection manager.
    /// </summary>
    private void setState(int _state)
    {
        // Leaving selection removes the hint text and the back button. The selection manager stays
        // alive here and is closed by the decision-state exit or by OnButton_back.
        if (state == STATE_UNIT_SELECT)
        {
            if (nguiInfoTextObject != null)
            {
                nguiInfoTextObject.close();
                nguiInfoTextObject = null;
            }
            if (backButton != null)
            {
                backButton.Cancel(0, false);
                backButton = null;
            }
        }
        else if (state == STATE_UNIT_SELECT_DICISION_1 ||
                 state == STATE_UNIT_SELECT_DICISION_2 ||
                 state == STATE_UNIT_SELECT_DICISION_3 ||
                 state == STATE_UNIT_SELECT_DICISION_4 )
        {
            // The manager is closed only if it has not already finished by itself.
            if(!unitSelectManager.checkFinish())
            {
                unitSelectManager.close();
            }
        }
        else if (state == STATE_ITEM_CHANGE_1)
        {
            // Leaving an item view closes the item window if it is still open (e.g. left via the
            // back button). It also shows the unit count display that entry hid and saves the
            // legion data.
            if(!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            unitNumberWindow.setActive(true);
            UserLegionData.Get().Save(false);
        }
        else if (state == STATE_ITEM_CHANGE_2)
        {
            if(!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            unitNumberWindow.setActive(true);
            UserLegionData.Get().Save(false);
        }
        else if (state == STATE_ITEM_CHANGE_3)
        {
            if(!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            unitNumberWindow.setActive(true);
            UserLegionData.Get().Save(false);
        }
        else if (state == STATE_ITEM_CHANGE_4)
        {
            // The storage-and-garbage view never hid the unit count display, so only the close and
            // the save happen here.
            if(!uiUnitHandItemWindow.checkFinish())
            {
                uiUnitHandItemWindow.close();
            }
            UserLegionData.Get().Save(false);
        }

        state = _state;
        if (state == STATE_OPEN)
        {
            selectUnitPage = 0;
            changeFlg = false;
            return;
        }
        if (state == STATE_UNIT_SELECT)
        {
            // A fresh selection manager is built on each entry, opened on the remembered page and
            // capped at two picks. A back button is created only when none exists, e.g. after
            // OnButton_back has cleared it.
            unitSelectManager = UnitSelectManager.CreateObject(gameObject, 0, 0, true, true, 2, selectUnitPage);
            unitSelectManager.setSelectButtonType(5);
            unitSelectManager.setSelectIconMax(2);
            dragArea.setState(0);
            if (backButton == null)
            {
                backButton = CommonButton.CreateObject(gameObject, CommonButton.ButtonTextType.BACK, DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
                MyEventListener.Get(backButton.buttonSp.gameObject).onUp = OnButton_back;
                backButton.Open(0);
            }
            selectUnitNumber = 0;
            return;
        }
        if (state == STATE_UNIT_SELECT_DICISION_1 ||
            state == STATE_UNIT_SELECT_DICISION_2 ||
            state == STATE_UNIT_SELECT_DICISION_3 ||
            state == STATE_UNIT_SELECT_DICISION_4)
        {
            // Short pause between confirming the pair and opening the item view.
            waitTime = WaitTimeObject.startTime(0.5f);
            return;
        }
        if (state == STATE_ITEM_CHANGE_1)
        {
            uiUnitHandItemWindow.open(selectUnit_1, selectUnit_2);
            unitNumberWindow.setActive(false);
            return;
        }
        if (state == STATE_ITEM_CHANGE_2)
        {
            uiUnitHandItemWindow.openStorage(selectUnit_1);
            unitNumberWindow.setActive(false);
            return;
        }
        if (state == STATE_ITEM_CHANGE_3)
        {
            uiUnitHandItemWindow.openGarbage(selectUnit_1);
            unitNumberWindow.setActive(false);
            return;
        }
        if (state == STATE_ITEM_CHANGE_4)
        {
            uiUnitHandItemWindow.openStorageGarbage();
            return;
        }
        if (state == STATE_CLOSE)
        {
            waitTime = WaitTimeObject.startTime(0.3f);
            return;
        }
        if (state == STATE_CHANGE_CONNECT)
        {
            // The touch area stays enabled while the request runs. changeFlg is cleared here as
            // the save request is issued.
            touchArea.gameObject.SetActive(true);
            changeFlg = false;
            connectObject = ConnectObject.createObject(gameObject, 34, null, null, false);
            connectObject.execSaveOptions = ConnectObject.ExecSaveOptions.out_SaveEnd | ConnectObject.ExecSaveOptions.change_trg21;
            return;
        }
    }
    /// <summary>
    /// With no argument this defaults to the item-change flow; the next Update dispatches on the
    /// stored type.
    /// </summary>
    public void open(int _type = TYPE_ITEM_CHANGE)
    {
        type = _type;
        setState(STATE_OPEN);
    }
    public bool checkFinish()
    {
        if (state == STATE_NON)
        {
            return true;
        }
        return false;
    }
    //button イベント
    private void OnButton_back(GameObject _go)
    {
        // The button is cancelled and cleared first, so the exit block in setState finds it null
        // and does not cancel it a second time.
        if (backButton != null)
        {
            backButton.Cancel(0, true);
            backButton = null;
        }
        // Back during selection closes the manager and leaves, connecting first if anything
        // changed. Back from any other state returns to selection, whose exit handling closes an
        // open item window or selection manager.
        if(state == STATE_UNIT_SELECT)
        {
            if(!unitSelectManager.checkFinish())
            {
                unitSelectManager.close();
            }
            if(changeFlg)
            {
                setState(STATE_CHANGE_CONNECT);
            }
            else
            {
                setState(STATE_CLOSE);
            }
        }
        else
        {
            setState(STATE_UNIT_SELECT);
        }
    }

    public UiUnitHandItemWindow getUnitHandItemWindow()
    {
        return uiUnitHandItemWindow;
    }
}

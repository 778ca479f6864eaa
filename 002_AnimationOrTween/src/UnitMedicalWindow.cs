/*
 * Runs the treatment screen as a per-frame state machine. open resets kegaList and shows the
 * object; Update then moves to unit selection, or to a notice and close when the list is empty.
 * Picking a unit prices treatment at its level times 30 and asks for confirmation if the money on
 * hand covers the cost; otherwise it shows a shortage notice. Confirming sets the unit's state to
 * 0, pays, refreshes the money display and saves. Each notice returns to STATE_OPEN, while back
 * from selection ends in a 0.3 s delay that hides the object and sets STATE_NON for checkFinish.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニットの治療画面
/// </summary>
public class UnitMedicalWindow : MonoBehaviour
{
    private const int STATE_NON = 0;
    private const int STATE_OPEN = 1;
    private const int STATE_UNIT_SELECT = 2;
    private const int STATE_MEDICAL_CONFIRM = 3;
    private const int STATE_MEDICAL_DECISION = 4;
    private const int STATE_NO_KEGA = 5;
    private const int STATE_NO_MONEY = 6;
    private const int STATE_CLOSE = 7;

    private int state;

    public TitleWindow titleWindowSub;
    private UnitSelectManager unitSelectManager;
    public MoneyHandWindow moneyHandWindow;
    private UiUnitCommandButton_3 backButton;
    private UnitObject selectUnit;

    /// <summary>
    /// Units offered for selection; a new list is made on each entry to STATE_OPEN and passed to
    /// the selection manager.
    /// </summary>
    private List<UnitData> kegaList;

    private MessageWindow messageWindow;
    private SelectWindow selectWindow;

    private WaitTimeObject waitTime;

    /// <summary>
    /// Set on entering confirmation and paid when the player confirms; for example, a level 4 unit
    /// costs 4 * 30 = 120.
    /// </summary>
    private int medicalCost;

    void Start()
    {
    }
    void Update()
    {
        if (state == STATE_OPEN)
        {
            if (kegaList.Count == 0)
            {
                setState(STATE_NO_KEGA);
            }
            else
            {
                setState(STATE_UNIT_SELECT);
            }
            return;
        }
        if (state == STATE_UNIT_SELECT)
        {
            // A non-null selected unit ends selection; it is stored before the state change
            // because the exit block closes the manager.
            if (unitSelectManager.getSelectUnit() != null)
            {
                selectUnit = unitSelectManager.getSelectUnit();
                setState(STATE_MEDICAL_CONFIRM);
            }
            return;
        }
        if (state == STATE_MEDICAL_CONFIRM)
        {
            if (selectWindow.checkFinish())
            {
                // Button 0 confirms treatment; any other button returns to selection without
                // paying.
                if (selectWindow.getSelectButton() == 0)
                {
                    // The payment happens before the money display is refreshed and the data is
                    // saved, so the shown amount and the saved amount agree.
                    selectUnit.getUnitData().state = 0;
                    UserLegionData.Get().payMoneyHand(medicalCost);
                    moneyHandWindow.setMoneyText();
                    UserLegionData.Get().Save(false);
                    setState(STATE_MEDICAL_DECISION);
                }
                else
                {
                    setState(STATE_UNIT_SELECT);
                }
            }
            return;
        }
        if (state == STATE_MEDICAL_DECISION)
        {
            if (messageWindow.checkFinish())
            {
                // Going back to STATE_OPEN rather than straight to selection rebuilds kegaList
                // before selection reopens.
                setState(STATE_OPEN);
            }
            return;
        }
        if (state == STATE_NO_KEGA)
        {
            if (messageWindow.checkFinish())
            {
                setState(STATE_CLOSE);
            }
            return;
        }
        if (state == STATE_NO_MONEY)
        {
            if (messageWindow.checkFinish())
            {
                setState(STATE_OPEN);
            }
            return;
        }

        if(state == STATE_CLOSE)
        {
            if(waitTime.checkWaitTime())
            {
                // The object is hidden before STATE_NON is set; a later open makes it active
                // again.
                this.gameObject.SetActive(false);
                setState(STATE_NON);
            }
            return;
        }
    }
    private void setState(int _state)
    {
        // Leaving selection always closes the manager and removes the back button, so each entry
        // builds new ones.
        if (state == STATE_UNIT_SELECT)
        {
            unitSelectManager.close();
            if (backButton != null)
            {
                backButton.cancel(0);
                backButton = null;
            }
        }
        state = _state;
        if (state == STATE_OPEN)
        {
            kegaList = new List<UnitData>();
            List<UnitData> unitList = UserLegionData.Get().getUnitList();
            for (int i = 0; i < unitList.Count; i++)
            {
            }
            this.gameObject.SetActive(true);
            return;
        }
        if (state == STATE_UNIT_SELECT)
        {
            unitSelectManager = UnitSelectManager.CreateObject(gameObject, 0, 0, kegaList, false, false, 0, 0);

            if (backButton == null)
            {
                backButton = UiUnitCommandButton_3.CreateObject(gameObject, 12, DefineData.BACK_BUTTON_POS.x, DefineData.BACK_BUTTON_POS.y);
                MyEventListener.Get(backButton.gameObject).onUp = OnButton_back;
                backButton.open(0);
            }
            titleWindowSub.open();
            titleWindowSub.setTextTitle("ユニットを選択してください");
            return;
        }
        if (state == STATE_MEDICAL_CONFIRM)
        {
            medicalCost = selectUnit.getParamLevel() * 30;
            // Equal money is enough: with a cost of 120 and 120 on hand, the confirm window
            // appears. With less, setState recurses into STATE_NO_MONEY, and no select window is
            // made.
            if (medicalCost <= UserLegionData.Get().getMoneyHand())
            {
                selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, selectUnit.getParamName() + "の治療を行いますか？\n治療費：" + medicalCost + "ゴールド", false, true);
            }
            else
            {
                setState(STATE_NO_MONEY);
            }
            return;
        }
        if (state == STATE_MEDICAL_DECISION)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "治療しました", 180, true);
            return;
        }
        if (state == STATE_NO_KEGA)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "怪我をしているユニットがいません", 180, true);
            return;
        }
        if (state == STATE_NO_MONEY)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "お金が足りません", 180, true);
            return;
        }

        if (state == STATE_CLOSE)
        {
            waitTime = WaitTimeObject.startTime(0.3f);
            return;
        }
    }
    public void open()
    {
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
        if (backButton != null)
        {
            backButton.decision();
            backButton = null;
        }
        if (state == STATE_UNIT_SELECT)
        {
            setState(STATE_CLOSE);
        }
        else
        {
            setState(STATE_UNIT_SELECT);
        }
    }
}

/*
 * Shows one weapon's details as a card that can slide in from either side and be swiped.
 * CreateObject instantiates the prefab, reparents it and calls Init, which caches the child
 * widgets and attaches the input handlers. SetData then fills the labels and arms one button per
 * skill. Public calls route through SetState, which runs FinishState for the old state and then
 * StartState for the new one; Update advances the timed states, and leaving END destroys the card.
 * Drags and presses are handled only in WAIT, and SetData must run before a skill button is
 * touched, because the handlers read mstData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterHuntNguiContainer : MonoBehaviour
{
    private enum State
    {
        NONE,
        START,
        WAIT,
        MOVE_IN,
        MOVE_OUT,
        END,
    }

    public enum MoveType
    {
        NONE,
        LEFT_2_RIGHT,
        RIGHT_2_LEFT,
    }

    private enum LabelEnum
    {
        TYPE,
        NAME,
        DETAIL,
        LV_LIMIT,
        LV_LIMIT_VALUE,
        RARE,
        RARE_VALUE,
        USE_CNT,
        USE_CNT_VALUE,
        ATK,
        ATK_VALUE,
        HIT,
        HIT_VALUE,
        CRITICAL,
        CRITICAL_VALUE,
        RANGE,
        RANGE_VALUE,
        SKILL_NAME_1,
        SKILL_NAME_2,
        SKILL_NAME_3,
        SKILL_NAME_4,
    }

    public interface EventListner
    {
        void OnEventContainerDragStart();
        void OnEventContainerDrag(Vector2 delta);
        void OnEventContainerRelease();
        void OnEventContainerSkillOn();

        void OnEventContainerSkillOff();
    }

    private GameObject view;
    private GameObject upObject;
    private GameObject labelsObj;
    private UISprite windowSp;
    private UI2DSprite iconSp;
    private UI2DSprite scaleUpBgSp;
    /// <summary>
    /// These three lists are filled in the same order by Init, so index i is skill slot i+1 in each
    /// list, in mstData.skillId_(i+1) and in SKILL_NAME_(i+1).
    /// </summary>
    private List<UI2DSprite> buttonSkillList = new List<UI2DSprite>();
    private List<GameObject> buttonSkillEffectList = new List<GameObject>();
    /// <summary>
    /// Set by SetData to whether each slot has a skill, and read again by SetColliderEnable, so an
    /// empty slot's button stays off even when the card's input is switched back on.
    /// </summary>
    private List<bool> buttonSkillFlg = new List<bool>();

    private Dictionary<LabelEnum, UILabel> labels = new Dictionary<LabelEnum, UILabel>();
    private MonsterHuntNguiContainer.State state;
    /// <summary>
    /// Replaced each time a timed state starts; Update only polls it in MOVE_IN, MOVE_OUT and END,
    /// where StartState has always just set it.
    /// </summary>
    private WaitTimeObject waitTime;
    private WeaponMasterData.Data mstData;

    /// <summary>
    /// Stored by MoveIn and MoveOut, so it also picks which side MOVE_OUT exits toward.
    /// </summary>
    private MoveType move;

    private EventListner listner;

    private GameObject touchArea;

    /// <summary>
    /// Called at most once: FinishState clears it after invoking it when MOVE_IN ends, so a later
    /// slide-in needs it assigned again.
    /// </summary>
    public Action onMoveInFinish;

    /// <summary>
    /// clickFlg marks a press in progress on the window; dragFlg marks that it has become a drag;
    /// dragValue sums horizontal movement until the drag threshold is met.
    /// </summary>
    private bool clickFlg;
    private bool dragFlg;
    private float dragValue;

    private Loading iconLoadObj;

    //移動開始位置
    private static readonly Vector3 RIGHT_POS = new Vector3(800f, 0, 0);

    /// <summary>
    /// RIGHT_2_LEFT enters from RIGHT_POS and leaves toward LEFT_POS; LEFT_2_RIGHT uses the mirror
    /// pair.
    /// </summary>
    private static readonly Vector3 LEFT_POS = new Vector3(-800f, 0, 0);

    // Use this for initialization
    private void Init(EventListner listner, GameObject touchArea)
    {
        // Dictionary.Add throws on a repeated key, so Init can run only once per card;
        // CreateObject is where it is called.
        this.listner = listner;
        this.touchArea = touchArea;
        Transform transform = base.transform;
        view = transform.FindChild("View").gameObject;
        upObject = view.transform.FindChild("UpObj").gameObject;
        windowSp = view.transform.FindChild("WindowSp").gameObject.GetComponent<UISprite>();
        iconSp = view.transform.FindChild("IconSp").gameObject.GetComponent<UI2DSprite>();
        scaleUpBgSp = view.transform.FindChild("ScaleUpBgSp").gameObject.GetComponent<UI2DSprite>();

        labelsObj = upObject.transform.FindChild("Labels").gameObject;
        transform = labelsObj.transform;
        // Only the value labels and the ATK caption are written later by SetData; the other
        // caption labels keep the text already set in the prefab.
        labels.Add(LabelEnum.TYPE, transform.FindChild("LabelType").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.NAME, transform.FindChild("LabelName").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.DETAIL, transform.FindChild("LabelDetail").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.RARE, transform.FindChild("LabelRare").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.RARE_VALUE, transform.FindChild("LabelRareValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.LV_LIMIT, transform.FindChild("LabelLvLimit").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.LV_LIMIT_VALUE, transform.FindChild("LabelLvLimitValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.USE_CNT, transform.FindChild("LabelUseCnt").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.USE_CNT_VALUE, transform.FindChild("LabelUseCntValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.ATK, transform.FindChild("LabelAtk").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.ATK_VALUE, transform.FindChild("LabelAtkValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.HIT, transform.FindChild("LabelHit").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.HIT_VALUE, transform.FindChild("LabelHitValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.CRITICAL, transform.FindChild("LabelCritical").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.CRITICAL_VALUE, transform.FindChild("LabelCriticalValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.RANGE, transform.FindChild("LabelRange").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.RANGE_VALUE, transform.FindChild("LabelRangeValue").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.SKILL_NAME_1, transform.FindChild("LabelSkill1Name").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.SKILL_NAME_2, transform.FindChild("LabelSkill2Name").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.SKILL_NAME_3, transform.FindChild("LabelSkill3Name").gameObject.GetComponent<UILabel>());
        labels.Add(LabelEnum.SKILL_NAME_4, transform.FindChild("LabelSkill4Name").gameObject.GetComponent<UILabel>());

        //スキルボタン
        UI2DSprite skillSp = upObject.transform.FindChild("SkillBg1Sp").gameObject.GetComponent<UI2DSprite>();
        buttonSkillList.Add(skillSp);
        buttonSkillEffectList.Add(skillSp.transform.FindChild("NGUIButtonEffect").gameObject);
        buttonSkillFlg.Add(false);


        // Each slot gets its own handler so the touch opens the skill stored for that slot in
        // mstData.
        UIEventListener.Get(skillSp.gameObject).onClick = OnTouchSkill1;

        skillSp = upObject.transform.FindChild("SkillBg2Sp").gameObject.GetComponent<UI2DSprite>();
        buttonSkillList.Add(skillSp);
        buttonSkillEffectList.Add(skillSp.transform.FindChild("NGUIButtonEffect").gameObject);
        buttonSkillFlg.Add(false);
        UIEventListener.Get(skillSp.gameObject).onClick = OnTouchSkill2;

        skillSp = upObject.transform.FindChild("SkillBg3Sp").gameObject.GetComponent<UI2DSprite>();
        buttonSkillList.Add(skillSp);
        buttonSkillEffectList.Add(skillSp.transform.FindChild("NGUIButtonEffect").gameObject);
        buttonSkillFlg.Add(false);
        UIEventListener.Get(skillSp.gameObject).onClick = OnTouchSkill3;

        skillSp = upObject.transform.FindChild("SkillBg4Sp").gameObject.GetComponent<UI2DSprite>();
        buttonSkillList.Add(skillSp);
        buttonSkillEffectList.Add(skillSp.transform.FindChild("NGUIButtonEffect").gameObject);
        buttonSkillFlg.Add(false);
        UIEventListener.Get(skillSp.gameObject).onClick = OnTouchSkill4;

        // Press, drag and hover on the window sprite drive the swipe gesture; all three handlers
        // ignore input outside WAIT.
        UIEventListener.Get(windowSp.gameObject).onPress = new UIEventListener.BoolDelegate(OnEventPress);
        UIEventListener.Get(windowSp.gameObject).onDrag = new UIEventListener.VectorDelegate(OnEventDrag);
        UIEventListener.Get(windowSp.gameObject).onHover = new UIEventListener.BoolDelegate(OnEventHover);

    }

    /// <summary>
    /// START moves on to WAIT on the next frame and WAIT needs no per-frame work; only the timed states poll their wait and advance.
    /// </summary>
    private void Update()
    {
        if (state == State.START)
        {
            // START lasts one frame: the switch to WAIT runs FinishState(START), which turns input
            // back on.
            SetState(State.WAIT);
        }
        else if (state == State.WAIT)
        {
            return;
        }
        else if (state == State.MOVE_IN)
        {
            // 0.5 from StartState, so the card stays non-interactive for that wait before
            // returning to WAIT.
            if (waitTime.checkWaitTime())
            {
                SetState(State.WAIT);
            }
        }
        else if (state == State.MOVE_OUT)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.END);
            }

        }
        else if (state == State.END)
        {
            // After 0.1, moving to NONE runs FinishState(END), which destroys the card.
            if (waitTime.checkWaitTime())
            {
                SetState(State.NONE);
            }
        }
    }

    private void SetState(State nextState)
    {

        // Cleanup reads the old value of state, so it must run before the assignment; StartState
        // then reads the new one.
        FinishState(nextState);

        state = nextState;

        StartState();
    }


    private void FinishState(State nextState)
    {
        if (state == State.START)
        {
            SetColliderEnable(true);
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.MOVE_IN)
        {
            // Invoked before colliders come back, then cleared so a second MOVE_IN finishing does
            // not repeat it.
            if (onMoveInFinish != null)
            {
                onMoveInFinish();
                onMoveInFinish = null;
            }
            SetColliderEnable(true);
        }
        else if (state == State.MOVE_OUT)
        {
        }
        else if (state == State.END)
        {
            // Any exit from END destroys the card, including a MoveIn or Open called during the
            // 0.1 wait.
            if (iconLoadObj != null)
            {
                Destroy(iconLoadObj.gameObject);
                iconLoadObj = null;
            }

            Destroy(gameObject);
        }
    }

    private void StartState()
    {
        if (state == State.START)
        {
            // Snaps to the centre with no tween, covering a card left off-centre by an earlier
            // move.
            this.gameObject.transform.localPosition = Vector3.zero;
            SetColliderEnable(false);
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.MOVE_IN)
        {
            SetColliderEnable(false);
            // Starts off screen on the side the card comes from, e.g. RIGHT_2_LEFT starts at x =
            // 800 and tweens to x = 0.
            this.gameObject.transform.localPosition = (move == MoveType.RIGHT_2_LEFT) ? RIGHT_POS : LEFT_POS;
            MyTween tween = MyTween.Add( this.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE );
            tween.Move( Vector3.zero, null );
            // The wait uses the same 0.5 value given to the tween, and Update ends MOVE_IN when it
            // runs out.
            waitTime = WaitTimeObject.startTime(0.5f);
        }
        else if (state == State.MOVE_OUT)
        {
            // Input is cut at once so no press or drag starts while the card slides away.
            SetColliderEnable(false);

            MyTween tween = MyTween.Add( this.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE );
            tween.Move( (move == MoveType.RIGHT_2_LEFT) ? LEFT_POS : RIGHT_POS, null );
            waitTime = WaitTimeObject.startTime(0.5f);
        }
        else if (state == State.END)
        {
            // No tween here; END is only a short wait before destruction.
            waitTime = WaitTimeObject.startTime(0.1f);
        }

    }

    private void OpenSkillDetailWindow(int skillId)
    {
        // The listener is told first, then the card hides itself and touchArea is shown until the
        // detail window reports finishing; deactivating the card also stops its Update while the
        // window is open.
        listner.OnEventContainerSkillOn();

        SkillDetailWindow w = SkillDetailWindow.CreateObject(true);
        w.SetData(SkillMasterData.Get(skillId), -1);
        w.SetStart();
        // Runs when the detail window finishes and undoes the three changes in reverse: card
        // visible, touchArea hidden, listener told the skill view closed.
        w.onFinish += () =>
            {
                gameObject.SetActive(true);
                touchArea.SetActive(false);
                listner.OnEventContainerSkillOff();
            };
        touchArea.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void SetData(int weaponId)
    {
        SetData( WeaponMasterData.Get(weaponId) );
    }
    public void SetData(ItemHuntMasterData.HuntData huntData)
    {
        // Hunt entries with any other itemType return without touching the card, so it keeps
        // whatever it showed before.
        if (huntData.itemType != 1)
        {
            return;
        }
        WeaponMasterData.Data mstData = WeaponMasterData.Get(huntData.itemId);
        SetData(mstData);
    }
    public void SetData(WeaponMasterData.Data mstData)
    {
        this.mstData = mstData;
        // Every field shown is read from mstData, so a null record fails here before any label
        // changes.
        iconSp.sprite2D = WeaponMasterData.GetIconSprite( mstData.weaponType, mstData.imageId );
        scaleUpBgSp.sprite2D = WeaponMasterData.GetIconBgSprite( mstData );

        labels [LabelEnum.NAME].text = mstData.name;
        labels [LabelEnum.DETAIL].text = mstData.info;
        // weaponType is used directly as an array index, so it must fall inside WEAPN_TYPE_NAMES.
        labels [LabelEnum.TYPE].text = DefineData.WEAPN_TYPE_NAMES [mstData.weaponType];
        labels [LabelEnum.RARE_VALUE].text = ItemMasterData.getSkillString(mstData);
        labels [LabelEnum.LV_LIMIT_VALUE].text = WeaponMasterData.getWeaponLevel(mstData.equipLv);
        // -1 marks unlimited uses and shows "∞"; otherwise the maximum is shown as both current
        // and maximum, e.g. 5 becomes "5/5".
        if (mstData.maxUseCounter == -1)
        {
            labels [LabelEnum.USE_CNT_VALUE].text = "∞";
        }
        else
        {
            labels [LabelEnum.USE_CNT_VALUE].text = mstData.maxUseCounter + "/" + mstData.maxUseCounter;
        }
        // The ATK caption switches between two fixed texts depending on whether the weapon's
        // effect type is the heal type.
        if (mstData.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
        {
            labels [LabelEnum.ATK].text = "回復";
        }
        else
        {
            labels [LabelEnum.ATK].text = "攻撃";
        }

        labels [LabelEnum.ATK_VALUE].text = mstData.attack.ToString();
        labels [LabelEnum.HIT_VALUE].text = mstData.hitAttack.ToString();
        labels [LabelEnum.CRITICAL_VALUE].text = mstData.spHit.ToString();
        // Equal bounds show one number, e.g. 3 and 3 give "3"; otherwise a span, e.g. 2 and 4 give
        // "2～4".
        labels [LabelEnum.RANGE_VALUE].text = (mstData.rangeMin == mstData.rangeMax) ?
            mstData.rangeMin.ToString() : mstData.rangeMin + "～" + mstData.rangeMax;

        buttonSkillFlg [0] = mstData.skillId_1 > 0;
        // Sets the button collider directly, whatever the current state; a later SetColliderEnable
        // call recombines it with the card-wide setting.
        buttonSkillList [0].gameObject.collider.enabled = buttonSkillFlg [0];
        // Any id of 0 or less counts as an empty slot, with a blank name and a disabled button;
        // the other three slots follow the same rule.
        if (mstData.skillId_1 > 0)
        {
            SkillMasterData.Data skillMst = SkillMasterData.Get(mstData.skillId_1);
            labels [LabelEnum.SKILL_NAME_1].text = skillMst.name;
        } else
        {
            labels [LabelEnum.SKILL_NAME_1].text = string.Empty;
        }
        
        buttonSkillFlg [1] = mstData.skillId_2 > 0;
        buttonSkillList [1].gameObject.collider.enabled = buttonSkillFlg [1];
        if (mstData.skillId_2 > 0)
        {
            SkillMasterData.Data skillMst = SkillMasterData.Get(mstData.skillId_2);
            labels [LabelEnum.SKILL_NAME_2].text = skillMst.name;
        } else
        {
            labels [LabelEnum.SKILL_NAME_2].text = string.Empty;
        }

        buttonSkillFlg [2] = mstData.skillId_3 > 0;
        buttonSkillList [2].gameObject.collider.enabled = buttonSkillFlg [2];
        if (mstData.skillId_3 > 0)
        {
            SkillMasterData.Data skillMst = SkillMasterData.Get(mstData.skillId_3);
            labels [LabelEnum.SKILL_NAME_3].text = skillMst.name;
        } else
        {
            labels [LabelEnum.SKILL_NAME_3].text = string.Empty;
        }

        buttonSkillFlg [3] = mstData.skillId_4 > 0;
        buttonSkillList [3].gameObject.collider.enabled = buttonSkillFlg [3];
        if (mstData.skillId_4 > 0)
        {
            SkillMasterData.Data skillMst = SkillMasterData.Get(mstData.skillId_4);
            labels [LabelEnum.SKILL_NAME_4].text = skillMst.name;
        } else
        {
            labels [LabelEnum.SKILL_NAME_4].text = string.Empty;
        }
    }

    public void SetColliderEnable(bool enable)
    {
        windowSp.gameObject.collider.enabled = enable;

        for (int i = 0; i < buttonSkillList.Count; i++)
        {
            // A slot's button is enabled only when input is on and the slot has a skill, e.g.
            // enable true with skillId_2 = 0 leaves button 2 off.
            buttonSkillList [i].gameObject.collider.enabled = enable && buttonSkillFlg [i];
        }
    }

    public void Open()
    {
        // Opening centres the card without a slide; input returns one frame later when START hands
        // over to WAIT.
        SetState(State.START);
    }
    public void Close()
    {
        // Skips MOVE_OUT, so the card is destroyed about 0.1 after the call without moving.
        SetState(State.END);
    }
    public void MoveIn(MoveType move)
    {
        this.move = move;

        // NONE means no slide: the card appears centred via START.
        if (move == MoveType.NONE)
        {
            SetState(State.START);
        }
        else
        {
            SetState(State.MOVE_IN);
        }
    }
    public void MoveOut(MoveType move)
    {
        this.move = move;
        // NONE means no slide: the card is closed in place as Close would.
        if (move == MoveType.NONE)
        {
            SetState( State.END );
        }
        else
        {
            SetState(State.MOVE_OUT);
        }
    }

    public static MonsterHuntNguiContainer CreateObject(GameObject parent, EventListner listner, GameObject touchArea)
    {
        string path = "Prefabs/SceneMonster/MonsterHuntNguiContainer";
        // The first placement uses the prefab's own values; its world position and the parent's
        // rotation affect only the moment before reparenting.
        GameObject obj = (GameObject)Instantiate(Resources.Load(path), new Vector3(0, 0, -1), parent.transform.localRotation);

        //          最初のローカライズはPrefabに入っているパラメータを使用して行う。
        Vector3 local_pos = obj.transform.localPosition;
        Quaternion local_rot = obj.transform.localRotation;
        Vector3 local_scale = obj.transform.localScale;

        //          セットアップ
        obj.transform.parent = parent.transform;

        //          Parentを再設定した時に、正規化する
        obj.transform.localPosition = local_pos;
        obj.transform.localRotation = local_rot;
        obj.transform.localScale = local_scale;

        MonsterHuntNguiContainer container = obj.GetComponent<MonsterHuntNguiContainer>();
        // Init runs here so the caller gets a card whose widgets are found and wired; SetData
        // still has to be called.
        container.Init(listner, touchArea);
        return container;
    }

    private void OnEventPress(GameObject go, bool isPressed)
    {
        if (state != State.WAIT)
        {
            return;
        }

        // A press opens a gesture only when none is open; the matching release tells the listener
        // and clears both flags, whether or not the gesture became a drag.
        if (clickFlg)
        {
            if (!isPressed)
            {
                listner.OnEventContainerRelease();

                dragFlg = false;
                clickFlg = false;

            }
        }
        else
        {
            if (isPressed)
            {
                // Each gesture starts its drag count from zero, so movement from an earlier press
                // never counts toward the threshold.
                dragValue = 0;
                clickFlg = true;
            }
        }
    }

    private void OnEventDrag(GameObject go, Vector2 delta)
    {
        if (state != State.WAIT)
        {
            return;
        }

        if (clickFlg)
        {
            // Once dragging, each delta is passed on whole, vertical part included.
            if (dragFlg)
            {
                listner.OnEventContainerDrag(delta);
            }
            else
            {
                // Only horizontal movement counts toward the start, e.g. deltas of 6, 5 and 4
                // reach 15 on the third event, which raises DragStart; those three deltas are not
                // passed to OnEventContainerDrag.
                dragValue += delta.x;

                if (dragValue >= 15 || dragValue <= -15)
                {
                    dragFlg = true;
                    listner.OnEventContainerDragStart();
                }
            }
        }
    }

    private void OnEventHover(GameObject go, bool hover)
    {
        if (state != State.WAIT)
        {
            return;
        }

        // Losing hover mid-drag acts as a release, so the listener still gets
        // OnEventContainerRelease and both flags are cleared.
        if (dragFlg && !hover)
        {
            OnEventPress(go, false);
        }
    }

    private void OnTouchSkill1(GameObject go)
    {
        // Each slot handler passes that slot's skill id from the current mstData; its collider is
        // enabled only when the id is above 0.
        OpenSkillDetailWindow(mstData.skillId_1);
    }
    
    private void OnTouchSkill2(GameObject go)
    {
        OpenSkillDetailWindow(mstData.skillId_2);
    }
    
    private void OnTouchSkill3(GameObject go)
    {
        OpenSkillDetailWindow(mstData.skillId_3);
    }

    private void OnTouchSkill4(GameObject go)
    {
        OpenSkillDetailWindow(mstData.skillId_4);
    }
}

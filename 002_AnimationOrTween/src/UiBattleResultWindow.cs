/*
 * Runs the post-battle result screen for one unit. It slides the portrait and two info panels in,
 * counts up the defeat log, animates gained experience into the gauge, and plays one level-up
 * sequence per threshold crossed, with stat-gain icons and skill learning. When skill slots are
 * full, the player chooses a skill to forget or gives up the new one. setActive is the entry
 * point: it stores the unit and gained experience, runs the one-time Init that looks up child
 * objects, and starts a state machine. Update polls timers, tweens and child windows each frame,
 * while setState runs exit work for the old state and entry work for the new one. Taps on a
 * screen-wide collider advance the two waiting states, and closing hides the object so chechFinish
 * reports true.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects a child hierarchy whose names match the lookups in Init (leftObject, rightObject,
/// messageWindow, chara, levelup, collider and their descendants); a missing child makes Init throw
/// on the first setActive.
/// </summary>
public class UiBattleResultWindow : MonoBehaviour
{
    /// <summary>
    /// State ids for the result sequence. Update and setState compare them only for equality, so
    /// the values just need to be distinct; the order of transitions comes from the branches, not
    /// from the numbers.
    /// </summary>
    private const int STATE_NON = 0;
    private const int STATE_START_WAIT = 1;
    private const int STATE_START = 2;
    private const int STATE_START_2 = 3;
    private const int STATE_CHECK = 4;
    private const int STATE_EXP_BAR_STOP = 5;
    /// <summary>
    /// LEVELUP_1 to LEVELUP_6 run once per level gained. In order they do the level-up and window
    /// pop, the staggered stat-gain icons, a pass-through, the message window pop, the level-up
    /// message with the skill lookup, and a short pause before skill learning.
    /// </summary>
    private const int STATE_LEVELUP_1 = 6;
    private const int STATE_LEVELUP_2 = 7;
    private const int STATE_LEVELUP_3 = 8;
    private const int STATE_LEVELUP_4 = 9;
    private const int STATE_LEVELUP_5 = 10;
    private const int STATE_LEVELUP_6 = 11;
    /// <summary>
    /// Skill learning path: announce the skill, and if the unit's skill slots are full, show a
    /// notice (OVER_1), let the player pick a slot (OVER_2), confirm the choice (OVER_3), then
    /// report the outcome (OVER_4).
    /// </summary>
    private const int STATE_SKILL_LEARNING = 12;
    private const int STATE_SKILL_LEARNING_OVER_1 = 13;
    private const int STATE_SKILL_LEARNING_OVER_2 = 14;
    private const int STATE_SKILL_LEARNING_OVER_3 = 15;
    private const int STATE_SKILL_LEARNING_OVER_4 = 16;
    /// <summary>
    /// Both wait states open the tap prompt and do nothing in Update; only OnTouch moves them on,
    /// to STATE_CHECK or STATE_CLOSE respectively.
    /// </summary>
    private const int STATE_WAIT_LEVELUP = 17;
    private const int STATE_WAIT = 18;
    private const int STATE_CLOSE = 19;

    /// <summary>
    /// Current state; change it only through setState so that exit and entry work for each state
    /// runs.
    /// </summary>
    private int state = STATE_NON;
    /// <summary>
    /// Init subtracts the screen adjustment once, so on wider screens the panels start and end
    /// farther off-screen; the start and close tweens use base position plus or minus this value.
    /// </summary>
    private float moveX = 500;//左右から並ぶ移動量
    private GameObject leftObject;
    private GameObject rightObject;
    private GameObject messageWindowObject;
    private GameObject levelupWindowObject;
    private GameObject learningItemIcon;
    private NGUISkillForgetWindow skillForgetWindow;
    private NGUIFadeObject nguiFade;
    private SpriteRenderer charaSprite;
    /// <summary>
    /// Experience gauge. setHpNow jumps it to a fraction, setHpTarget animates it toward one, and
    /// getHendouFlag reports whether that animation is still running.
    /// </summary>
    private LevelupExpGauge battleUnitHpGauge1 = null;
    private NGUILabel textLevel;
    private NGUILabel textParamHpMax;
    private NGUILabel textParamPower;
    private NGUILabel textParamMagic;
    private NGUILabel textParamTechnique;
    private NGUILabel textParamSpeed;
    private NGUILabel textParamLuck;
    private NGUILabel textParamDefence;
    private NGUILabel textParamMagicDefence;
    private NGUILabel textParamCharm;
    private NGUILabel textParamMove;
    private NGUILabel textParamAttack;
    private NGUILabel textParamHit;
    private NGUILabel textParamCritical;
    private NGUILabel textParamAvoid;
    private NGUILabel textAddParamHpMax;
    private NGUILabel textAddParamPower;
    private NGUILabel textAddParamMagic;
    private NGUILabel textAddParamTechnique;
    private NGUILabel textAddParamSpeed;
    private NGUILabel textAddParamLuck;
    private NGUILabel textAddParamDefence;
    private NGUILabel textAddParamMagicDefence;
    private NGUILabel textAddParamCharm;
    private NGUILabel textAddParamAttack;
    private NGUILabel textAddParamHit;
    private NGUILabel textAddParamCritical;
    private NGUILabel textAddParamAvoid;
    private NGUILabel textLevelUpNextLevel;
    private NGUILabel textBaseLevel;
    private NGUILabel textBaseLevelValue;
    /// <summary>
    /// Thirteen stat-gain icons, indexed to match setLevelupObject: 0 to 8 are the base stats (HP,
    /// power, magic, technique, speed, luck, defence, magic defence, charm), and 9 to 12 are
    /// attack, hit, critical and avoid.
    /// </summary>
    private List<Transform> levleUpParamWaitObjectList;
    private List<Transform> levleUpParamEndObjectList;
    /// <summary>
    /// Horizontal correction for screens wider or narrower than the 640-wide layout; see Init.
    /// </summary>
    private float screenAdjustX;
    /// <summary>
    /// Layout x positions captured once in Init, before any tween moves these objects; the start
    /// and close tweens use them as the on-screen targets.
    /// </summary>
    private float charaBaseX;
    private float leftBaseX;
    private float rightBaseX;
    /// <summary>
    /// Shows experience within the current level as "now/needed", or "-" at max level; created
    /// lazily by setExpText.
    /// </summary>
    private NGUILabel expText;
    private SpriteRenderer levelUpObject;
    /// <summary>
    /// Level-up animation object assigned from outside Init; its Animator gets the Restart trigger
    /// on each level-up and End on close, and Init copies the position of the "levelup" child onto
    /// it.
    /// </summary>
    public GameObject levelUpObject2;
    /// <summary>
    /// Created on the first level-up of a showing and reused afterwards. Non-null makes later
    /// level-ups use the shorter wait; STATE_CLOSE hides it and clears it.
    /// </summary>
    private MessageObject messageObject;
    /// <summary>
    /// Tap prompt inside the message window; opened on entering either wait state and closed on
    /// leaving it or on close.
    /// </summary>
    private TapObject tapObject;
    private GameObject tapDecisionObject;
    /// <summary>
    /// Full-screen touch area whose click goes to OnTouch; active only between STATE_START and
    /// STATE_CLOSE.
    /// </summary>
    private GameObject collider;
    private MessageWindow messageWindow;
    private SelectWindow selectWindow;
    private SkillDetailWindow skillDetailWindow;
    /// <summary>
    /// Every NGUILabel this window creates is added here so STATE_CLOSE can destroy them all at
    /// once.
    /// </summary>
    private List<NGUILabel> textList;
    private List<SpriteRenderer> spriteRendererList;
    /// <summary>
    /// Timer shared by most states. Each state that waits replaces it in setState and polls it in
    /// Update; STATE_START_2 only resets its time.
    /// </summary>
    private WaitTimeObject waitTime;
    private WaitTimeObject levelupWaitTime;
    private WaitTimeObject levelupWaitTime_2;
    private BoxCollider2D boxCollider2D;
    private int getExp;//ゲットした経験値
    private int beforExp;//前のレベルの経験値
    private int nextExp;//次のレベルまでに必要な経験値
    private int nowExp;//開始時の経験値
    private int gekihaCount;//倒した数
    private int gekihaDraw;//倒した数描画用
    private int oneFrameExp = 1;//1フレームあたりに増える経験値
    private float levelUpObjectY;
    /// <summary>
    /// When true, the learning item icon is shown during the slide-in.
    /// </summary>
    private bool learningFlag;

    //-----------
    private int paramAttack;
    /// <summary>
    /// Snapshot of the four derived battle stats (with paramAttack above) taken just before a
    /// level-up; reloadParamAfter subtracts it from the new values.
    /// </summary>
    private int paramHit;
    private int paramCritical;
    private int paramAvoid;

    /// <summary>
    /// Gains in the derived battle stats for the latest level-up. The base stats read their gains
    /// from the unit directly; these four must be computed as before/after differences.
    /// </summary>
    private int addParamAttack;
    private int addParamHit;
    private int addParamCritical;
    private int addParamAvoid;
    //---------------

    private UnitObject unit;
    private MyTween myTween;
    private bool levelUpFlag;
    /// <summary>
    /// Makes Init run only once per component, so the child lookups, moveX correction and base
    /// positions are not redone on later showings.
    /// </summary>
    private bool initFlag = false;
    /// <summary>
    /// Skill id offered at the current level; 0 or less means none. It is kept through the forget
    /// flow so the chosen slot can be overwritten with it.
    /// </summary>
    private int skillLearning;
    /// <summary>
    /// Slot picked in the skill forget window. A negative value means the player picked the new
    /// skill itself, that is, chose to give it up.
    /// </summary>
    private int selectSkillForgetIndex;
    /// <summary>
    /// Last integer experience value written to expText during the gauge animation, so the label is
    /// only rewritten when the shown number changes.
    /// </summary>
    private int hendouExp;

    //------------ログ数
    private List<List<GameObject>> logWinNumber;
    private List<List<GameObject>> logLoseNumber;
    /// <summary>
    /// Number of level-ups in this showing. Reset in setActive and used to pick a longer pause
    /// before the first skill learning.
    /// </summary>
    private int levelUpCounter;
    private void Start()
    {
    }
    /// <summary>
    /// Looks up and caches child objects, lays out the gauge, collider and log digits, and records
    /// base positions. It is called from setActive on every showing but returns early after the
    /// first.
    /// </summary>
    private void Init()
    {
        if (initFlag == true)
        {
            return;
        }
        //---------画面補正
        screenAdjustX = -GlobalData.Get().screenWidth / 2f + 320f;
        moveX -= screenAdjustX;
        //------------------
        textList = new List<NGUILabel>();
        // FindChild returns null for a missing name, so each .gameObject here throws if the
        // hierarchy changes.
        leftObject = base.transform.FindChild("leftObject").gameObject;
        rightObject = base.transform.FindChild("rightObject").gameObject;
        messageWindowObject = base.transform.FindChild("messageWindow").gameObject;
        tapObject = messageWindowObject.transform.FindChild("tapObject").GetComponent<TapObject>();
        tapDecisionObject = messageWindowObject.transform.FindChild("tapDecisionEffect").gameObject;
        Transform unitInfo = rightObject.transform.FindChild("unitInfo");
        levelupWindowObject = unitInfo.FindChild("levelupWindow").gameObject;
        learningItemIcon = rightObject.transform.FindChild("learningItemIcon").gameObject;

        GameObject item1 = learningItemIcon.transform.FindChild("iconSpAdd").FindChild("sprite").gameObject;
        // Starts a looping ping-pong fade on the learning icon's sprite once; learningItemIcon is
        // only activated or deactivated later, never recreated.
        MyTween.Add(item1, 1f, 0f, MyTween.Loop.PING_PONG_LOOP).Fade(0.4f);
        charaSprite = base.transform.FindChild("chara").GetComponent("SpriteRenderer") as SpriteRenderer;
        battleUnitHpGauge1 = unitInfo.FindChild("expGauge").GetComponent("LevelupExpGauge") as LevelupExpGauge;
        // setHendouSpeed sets how fast setHpTarget animations move; setActive calls Init on the
        // gauge again on every showing.
        battleUnitHpGauge1.Init();
        battleUnitHpGauge1.setHendouSpeed(7.0f);
        levelUpObject = base.transform.FindChild("levelup").GetComponent("SpriteRenderer") as SpriteRenderer;
        // The original y of the "levelup" sprite is kept, and levelUpObject2 is placed at the same
        // local position so the animated version appears where the sprite sits.
        levelUpObjectY = levelUpObject.transform.localPosition.y;
        levelUpObject2.transform.localPosition = levelUpObject.transform.localPosition;
        levleUpParamWaitObjectList = new List<Transform>();
        Transform status = leftObject.transform.FindChild("status");
        // Order matters: the list index must match the index used for each stat in
        // setLevelupObject. Base stats use addIcon_0 to 8; battle stats use addIcon_1 to 4 of a
        // separate parent.
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_0"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_1"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_2"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_3"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_4"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_5"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_6"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_7"));
        levleUpParamWaitObjectList.Add(status.FindChild("addIcon_8"));
        Transform battleStatus = leftObject.transform.FindChild("battleStatus");
        levleUpParamWaitObjectList.Add(battleStatus.FindChild("addIcon_1"));
        levleUpParamWaitObjectList.Add(battleStatus.FindChild("addIcon_2"));
        levleUpParamWaitObjectList.Add(battleStatus.FindChild("addIcon_3"));
        levleUpParamWaitObjectList.Add(battleStatus.FindChild("addIcon_4"));
        //--
        spriteRendererList = new List<SpriteRenderer>();
        // Moves every renderer under this window onto the "Other" sorting layer and records the
        // SpriteRenderers.
        setLayer(base.transform);
        //-----
        collider = base.transform.FindChild("collider").gameObject;
        boxCollider2D = collider.GetComponent("BoxCollider2D") as BoxCollider2D;
        // The collider is sized to the whole screen so a tap anywhere reaches OnTouch.
        boxCollider2D.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
        MyEventListener.Get(collider).onClick = OnTouch;
        //--
        logWinNumber = new List<List<GameObject>>();
        logLoseNumber = new List<List<GameObject>>();
        Transform logWinLose = leftObject.transform.FindChild("logWinLose");
        // Builds the win-count digits for slots numberWin_1 to 4, each with children _0 to _9, so
        // logWinNumber[i][d] shows digit d in slot i.
        for (int i = 1; i <= 4; i++)
        {
            List<GameObject> list = new List<GameObject>();
            Transform tra = logWinLose.FindChild("numberWin_" + i);
            for (int j = 0; j < 10; j++)
            {
                list.Add(tra.FindChild("_" + j).gameObject);
            }
            logWinNumber.Add(list);
        }
        // Same layout for the loss count; setLogWin indexes both tables with the same bounds, so
        // both need four slots of ten.
        for (int i = 1; i <= 4; i++)
        {
            List<GameObject> list = new List<GameObject>();
            Transform tra = logWinLose.FindChild("numberLose_" + i);
            for (int j = 0; j < 10; j++)
            {
                list.Add(tra.FindChild("_" + j).gameObject);
            }
            logLoseNumber.Add(list);
        }
        // Captured after the moveX correction but before any tween offsets these objects, so they
        // hold the layout positions used as slide-in targets.
        charaBaseX = charaSprite.transform.localPosition.x;
        leftBaseX = leftObject.transform.localPosition.x;
        rightBaseX = rightObject.transform.localPosition.x;
        initFlag = true;
    }
    /// <summary>
    /// Per-frame driver. Each branch polls a timer, a gauge animation or a child window for the
    /// current state and calls setState when its condition is met; the wait states do nothing here.
    /// </summary>
    private void Update()
    {
        // STATE_START_WAIT lasts one frame; its entry work (hiding windows, placing panels
        // off-screen) happens in setState before the slide-in starts.
        if (state == STATE_START_WAIT)
        {
            setState(STATE_START);
        }
        else if (state == STATE_START)
        {
            // Waits for the 0.3 s slide-in to end; START_2 then resets the same timer to 0.7 s.
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_START_2);
            }
        }
        else if (state == STATE_START_2)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_CHECK);
            }
        }
        else if (state == STATE_CHECK)
        {
            // The checks are ordered. The defeat log is added first, then max level ends the
            // screen, then a full bar levels up, then no experience left waits for a tap, and
            // otherwise experience is added.
            if (0 < gekihaCount)
            {
                // Stays in STATE_CHECK without a setState, so the next frame runs the remaining
                // checks; gekihaCount is zeroed so the log is only updated once.
                gekihaDraw = gekihaCount;
                setLogWin();
                gekihaCount = 0;
            }
            else if (unit.checkLevelMax() == true)
            {
                setState(STATE_CLOSE);
            }
            else if (nextExp <= nowExp)
            {
                setState(STATE_LEVELUP_1);
            }
            else if (getExp <= 0)
            {
                setState(STATE_WAIT);
            }
            else
            {
                // Experience is added up to the next threshold only, and the rest stays in getExp.
                // For example, nowExp 40, nextExp 100, getExp 150 gives r = 60, so nowExp becomes
                // 100 and getExp 90, and the next CHECK levels up. With getExp 30 instead, nowExp
                // becomes 70 and getExp 0.
                if (nextExp < getExp + nowExp)
                {
                    int r = nextExp - nowExp;
                    getExp -= r;
                    nowExp += r;
                }
                else
                {
                    nowExp += getExp;
                    getExp = 0;
                }
                // The unit's stored experience is updated before the gauge animates, and the
                // target is the fraction of this level's span; with beforExp 0, 70 of 100 gives
                // 0.7.
                unit.setParamExp(nowExp);
                getExpGaugeObject().setHpTarget((float)(nowExp - beforExp) / (nextExp - beforExp));
                setState(STATE_EXP_BAR_STOP);
            }
        }
        else if (state == STATE_EXP_BAR_STOP)
        {
            // Once the gauge animation ends, the label is set to the exact value and CHECK runs
            // again to consume any remaining experience.
            if (getExpGaugeObject().getHendouFlag() == false)
            {
                setExpText();
                setState(STATE_CHECK);
            }
            else
            {
                // Shows the number matching the gauge's current fill. With a span of 100 and a
                // fill of 0.456, (int)45.6 gives 45; the text is only rewritten when this integer
                // changes.
                int hendouNextExp = (int)((nextExp - beforExp) * getExpGaugeObject().getHpNow());

                if (hendouNextExp != hendouExp)
                {
                    hendouExp = hendouNextExp;
                    expText.setText(string.Empty + (hendouExp) + "/" + (nextExp - beforExp));
                }

            }
        }
        else if (state == STATE_LEVELUP_1)
        {
            // After the level-up window pops, the new level is shown in the "next level" label.
            if (waitTime.checkWaitTime() == true)
            {
                setLevelupParamTextNextLevel();
                setState(STATE_LEVELUP_2);
            }
        }
        else if (state == STATE_LEVELUP_2)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_LEVELUP_3);
            }
        }
        else if (state == STATE_LEVELUP_3)
        {
            // STATE_LEVELUP_3 starts no timer of its own, so it polls the timer created on
            // entering LEVELUP_2.
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_LEVELUP_4);
            }
        }
        else if (state == STATE_LEVELUP_4)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_LEVELUP_5);
            }
        }
        else if (state == STATE_LEVELUP_5)
        {
            if (waitTime.checkWaitTime() == true)
            {
                // Looks up a skill for the unit's id, class and new level; 0 or less means none is
                // learned at this level.
                skillLearning = SkillLearningMasterData.Instance.getSkillId(unit.getParamUnitId(), unit.getParamClassId(), unit.getParamLevel());
                // A skill is offered only if it exists and the unit does not already have it.
                if (0 < skillLearning && unit.checkSkillLearningSame(skillLearning) == false)
                {
                    setState(STATE_LEVELUP_6);
                }
                else if (nextExp < getExp + nowExp)
                {
                    setState(STATE_WAIT_LEVELUP);
                }
                else
                {
                    setState(STATE_CHECK);
                }
            }
        }
        else if (state == STATE_LEVELUP_6)
        {
            if (waitTime.checkWaitTime() == true)
            {
                setState(STATE_SKILL_LEARNING);
            }
        }
        else if (state == STATE_SKILL_LEARNING)
        {
            // After the announcement closes, the skill is added directly if there is a free slot;
            // otherwise the forget flow starts. Either way control returns to STATE_CHECK
            // afterwards, not to the tap wait.
            if (messageWindow.checkFinish() == true)
            {
                if (unit.checkSkillLearningOver() == true)
                {
                    setState(STATE_SKILL_LEARNING_OVER_1);
                }
                else
                {
                    unit.skillLearning(skillLearning);
                    setState(STATE_CHECK);
                }
            }
        }
        else if (state == STATE_SKILL_LEARNING_OVER_1)
        {
            if (messageWindow.checkFinish() == true)
            {
                setState(STATE_SKILL_LEARNING_OVER_2);
            }
        }
        else if (state == STATE_SKILL_LEARNING_OVER_2)
        {
            // A choice has been made in the forget window. The detail and confirmation windows are
            // built for either the old skill (to forget) or the new one (to give up), and the
            // forget window is destroyed.
            if (skillForgetWindow.checkFinish() == true)
            {
                selectSkillForgetIndex = skillForgetWindow.getSelectSkillIndex();
                int skillIdTmep = 0;
                // A negative index means the new skill was selected, so its details are shown.
                if (selectSkillForgetIndex < 0)
                {
                    skillIdTmep = skillLearning;
                }
                else
                {
                    skillIdTmep = unit.getUnitData().skillLearningList[selectSkillForgetIndex];
                }
                //--
                skillDetailWindow = SkillDetailWindow.CreateObject(true);
                skillDetailWindow.SetData(skillIdTmep);
                skillDetailWindow.SetStart();
                skillDetailWindow.onFinish += () => {};
                //--
                skillDetailWindow.setY(180f);//仮
                //--
                if (0 <= selectSkillForgetIndex)
                {
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "上記のスキルを忘れますか？", 276);
                }
                else
                {
                    selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "上記のスキルを覚えるのをあきらめますか？", 276);
                }
                Util.move_y(selectWindow.gameObject, -120f);//仮
                setState(STATE_SKILL_LEARNING_OVER_3);
                // The forget window is destroyed once its result is read; OVER_2 creates a new one
                // if the player declines the confirmation.
                skillForgetWindow.destory();
                skillForgetWindow = null;
            }
        }
        else if (state == STATE_SKILL_LEARNING_OVER_3)
        {
            if (selectWindow.checkFinish() == true)
            {
                // Closes the skill detail window before acting on the answer, whichever button was
                // pressed.
                if (skillDetailWindow != null)
                {
                    skillDetailWindow.SetEnd();
                    skillDetailWindow = null;
                }
                // Button 0 is taken as acceptance. With a slot chosen, the new skill overwrites it
                // in the unit's skill list; with the new skill chosen, nothing is stored.
                if (selectWindow.getSelectButton() == 0)
                {
                    if (0 <= selectSkillForgetIndex)
                    {
                        unit.getUnitData().skillLearningList[selectSkillForgetIndex] = skillLearning;
                    }
                    setState(STATE_SKILL_LEARNING_OVER_4);
                }
                else
                {
                    // Any other button returns to OVER_2, which opens a fresh forget window so the
                    // player can choose again.
                    setState(STATE_SKILL_LEARNING_OVER_2);
                }
            }
        }
        else if (state == STATE_SKILL_LEARNING_OVER_4)
        {
            // The result message is dismissed, then STATE_CHECK continues with any leftover
            // experience.
            if (messageWindow.checkFinish() == true)
            {
                setState(STATE_CHECK);
            }
        }
        else if (state == STATE_WAIT_LEVELUP)
        {

        }
        else if (state == STATE_WAIT)
        {

        }
        else if (state == STATE_CLOSE)
        {
            // Waits for the 0.3 s close tweens, then hides the whole window; chechFinish reports
            // true from then on.
            if (waitTime.checkWaitTime() == true)
            {
                waitTime = null;
                nonActive();
            }
        }
    }
    /// <summary>
    /// Runs exit work for the current state, switches the state, then runs entry work for the new
    /// one. Most timers, windows and sounds are started here, so Update only has to poll them.
    /// </summary>
    private void setState(int _state)
    {
        if (state == STATE_START_WAIT)
        {
        }
        else if (state == STATE_START)
        {
        }
        else if (state == STATE_WAIT)
        {
            // Leaving either wait state closes the tap prompt opened on entry.
            tapObject.close();
        }
        else if (state == STATE_WAIT_LEVELUP)
        {
            tapObject.close();
        }
        else if (state == STATE_EXP_BAR_STOP)
        {
            // Stops the looping meter sound started on entering STATE_EXP_BAR_STOP; every exit
            // from that state goes through here.
            GlobalData.Get().soundManager.stopSe_loop();
        }
        else if (state == STATE_SKILL_LEARNING)
        {
            // The dark fade stays up when moving into the full-slots path, so it covers the whole
            // forget flow; it is faded out when leaving OVER_4 instead.
            if (_state != STATE_SKILL_LEARNING_OVER_1 && nguiFade != null)
            {
                nguiFade.fadeOut(0.2f, 0.7f);
                nguiFade = null;
            }
        }
        else if (state == STATE_SKILL_LEARNING_OVER_1)
        {
        }
        else if (state == STATE_SKILL_LEARNING_OVER_2)
        {
        }
        else if (state == STATE_SKILL_LEARNING_OVER_3)
        {
        }
        else if (state == STATE_SKILL_LEARNING_OVER_4)
        {
            // Fades out the dark fade kept from STATE_SKILL_LEARNING through the forget flow.
            if (nguiFade != null)
            {
                nguiFade.fadeOut(0.2f, 0.7f);
                nguiFade = null;
            }
        }
        //--
        state = _state;
        //--
        if (state == STATE_START_WAIT)
        {
            // Hides all stat-gain icons and places the portrait and both panels off-screen by
            // moveX, ready to slide in during STATE_START.
            initLevelupObject();

            // Sets the gauge to nowExp's fraction of the level span, replacing the temporary
            // nowExp/100 value set in setActive.
            setExpGauge();

            Util.set_x(charaSprite.gameObject, charaBaseX + moveX);
            Util.set_x(leftObject, leftBaseX - moveX);
            Util.set_x(rightObject, rightBaseX + moveX);
            messageWindowObject.SetActive(false);
            tapDecisionObject.SetActive(false);
            levelupWindowObject.SetActive(false);
            learningItemIcon.SetActive(false);
            //--
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }
        else if (state == STATE_START)
        {
            // Slides the three parts back to their base positions over 0.3 s; the defeat log is
            // first drawn without this battle's kills.
            charaSprite.gameObject.SetActive(true);
            MyTween.Add(charaSprite.gameObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(charaBaseX, charaSprite.transform.localPosition.y));
            leftObject.SetActive(true);
            MyTween.Add(leftObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(leftBaseX, leftObject.transform.localPosition.y));
            rightObject.SetActive(true);
            MyTween.Add(rightObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(rightBaseX, rightObject.transform.localPosition.y));

            if (learningFlag == true)
            {
                learningItemIcon.SetActive(true);
            }
            else
            {
                learningItemIcon.SetActive(false);
            }
            collider.SetActive(true);
            setLogWin();
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }
        else if (state == STATE_START_2)
        {
            // Creates the name and class labels and fills the level, experience and stat labels.
            // reloadParamBefor takes a first snapshot, which LEVELUP_1 takes again before each
            // level-up.
            setBaseInfoText();
            setBaseLevelText();
            setExpText();
            setParamText();

            reloadParamBefor();
            waitTime.setTime(0.7f / GlobalData.Get().gameSpeed);
        }
        else if (state == STATE_EXP_BAR_STOP)
        {
            // Plays a looping meter sound while the gauge animates; it is stopped on exit in
            // setState.
            GlobalData.Get().soundManager.playSe_loop(SoundManager.SE_METER);
        }
        else if (state == STATE_LEVELUP_1)
        {
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP);
            }
            // Order matters: the old derived stats are snapshot and displayed before unitLevelUp,
            // and the new ones are read after it, so reloadParamAfter yields this level's gains.
            reloadParamBefor();
            setParamText();
            unit.unitLevelUp();
            // Experience restarts from 0 at the new level; the surplus still waits in getExp
            // because STATE_CHECK only filled to the threshold.
            nowExp = 0;
            unit.setParamExp(nowExp);
            reloadParamAfter();

            getExpGaugeObject().setHpNow(nowExp / 100f);
            skillLearning = 0;
            // Recomputes nextExp for the new level before the label and gauge are redrawn, so they
            // show 0 of the new requirement.
            setExp();//ゲージ用
            setExpText();
            setExpGauge();
            //--
            levelUp();
            setBaseLevelText();
            //--
            levelupWindowObject.SetActive(true);
            Util.set_scale(levelupWindowObject, 0, 1f);
            // The level-up window pops by scaling to full size over 0.2 s.
            MyTween.Add(levelupWindowObject, 0.2f / GlobalData.Get().gameSpeed).Scale(Vector3.one);
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
            levelUpFlag = true;
            levelUpCounter++;
        }
        else if (state == STATE_LEVELUP_2)
        {
            // Waits as long as the staggered stat icons take to appear, as computed by
            // setLevelupObject.
            float levelupRetTime = setLevelupObject();
            waitTime = WaitTimeObject.startTime(levelupRetTime);
        }
        else if (state == STATE_LEVELUP_3)
        {

        }
        else if (state == STATE_LEVELUP_4)
        {
            // The message window is only popped the first time; on later level-ups of the same
            // showing it is already open.
            if (messageWindowObject.activeSelf == false)
            {
                messageWindowObject.SetActive(true);
                Util.set_scale(messageWindowObject, 0f, 0f);
                MyTween.Add(messageWindowObject, 0.3f / GlobalData.Get().gameSpeed).Scale(Vector3.one);
            }
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }
        else if (state == STATE_LEVELUP_5)
        {
            // The level-up message is created once per showing with a 1.5 s wait; later level-ups
            // reuse it and wait 0.5 s.
            if (messageObject == null)
            {
                messageObject = MessageObject.CreateObject(base.gameObject, unit.getLevelupMessage(), 0f, -324f);
                waitTime = WaitTimeObject.startTime(1.5f / GlobalData.Get().gameSpeed);
            }
            else
            {
                waitTime = WaitTimeObject.startTime(0.5f / GlobalData.Get().gameSpeed);
            }
        }
        else if (state == STATE_LEVELUP_6)
        {
            // The pause before the skill announcement is 0.5 s after the first level-up and 0.1 s
            // after later ones.
            if (levelUpCounter <= 1)
            {
                waitTime = WaitTimeObject.startTime(0.5f / GlobalData.Get().gameSpeed);
            }
            else
            {
                waitTime = WaitTimeObject.startTime(0.1f / GlobalData.Get().gameSpeed);
            }
        }
        else if (state == STATE_SKILL_LEARNING)
        {
            //SE
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_PARTY);
            }
            //--
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "スキル「" + SkillMasterData.Get(skillLearning).name + "」を覚えた", 220);
            messageWindow.setTouchGuardTime(0.6f / GlobalData.Get().gameSpeed);
            //--
            nguiFade = NGUIFadeObject.CreateObject(GlobalData.Get().uiPanel.gameObject);
            // Darkens the screen behind the announcement. The fade is removed on exit, either from
            // SKILL_LEARNING or, on the full-slots path, from OVER_4.
            nguiFade.fadeIn(0.3f, 0.0f, 0.7f);
        }
        else if (state == STATE_SKILL_LEARNING_OVER_1)
        {
            messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "これ以上スキルを\n覚えることができません", 220);
        }
        else if (state == STATE_SKILL_LEARNING_OVER_2)
        {
            // The forget window gets the unit and the new skill id; its result is read in Update
            // through checkFinish and getSelectSkillIndex.
            skillForgetWindow = NGUISkillForgetWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, unit, skillLearning);
        }
        else if (state == STATE_SKILL_LEARNING_OVER_3)
        {

        }
        else if (state == STATE_SKILL_LEARNING_OVER_4)
        {
            // The final message depends on whether an existing slot was replaced or the new skill
            // was given up.
            if (0 <= selectSkillForgetIndex)
            {
                messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "新しいスキルを覚えた", 220);
            }
            else
            {
                messageWindow = MessageWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "新しいスキルを覚えるのをあきらめた", 220);
            }
        }
        else if (state == STATE_WAIT_LEVELUP)
        {
            tapObject.open();
        }
        else if (state == STATE_WAIT)
        {
            tapObject.open();
        }
        else if (state == STATE_CLOSE)
        {
            // Ends the level-up animation and redraws the gauge, then disables taps and slides the
            // parts out by moveX over 0.3 s.
            levelUpObject2.GetComponent<Animator>().SetTrigger("End");
            setExpGauge();
            tapObject.close();
            collider.SetActive(false);
            MyTween.Add(charaSprite.gameObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(charaBaseX + moveX, charaSprite.transform.localPosition.y));
            MyTween.Add(leftObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(leftBaseX - moveX, leftObject.transform.localPosition.y));
            MyTween.Add(rightObject, 0.3f / GlobalData.Get().gameSpeed).Move(new Vector3(rightBaseX + moveX, rightObject.transform.localPosition.y));
            MyTween.Add(messageWindowObject, 0.3f / GlobalData.Get().gameSpeed).Scale(Vector3.zero);


            //destroy
            if (textList != null)
            {
                // Iterates backwards so removing items does not skip entries; every label created
                // by this window is destroyed here.
                for (int i = textList.Count - 1; 0 <= i; i--)
                {
                    NGUILabel e = textList[i];
                    textList.Remove(e);
                    Destroy(e.gameObject);
                }
                textList.Clear();
            }

            if (messageObject != null)
            {
                // The message object is hidden and dropped so the next showing creates a new one
                // and uses the long first wait.
                messageObject.setActive(false);
                messageObject = null;
            }
            waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
        }
    }
    /// <summary>
    /// Tap handler for the full-screen collider; only the two wait states respond.
    /// </summary>
    private void OnTouch(GameObject _go)
    {
        if (state == STATE_WAIT)
        {
            // Deactivating first means the decision effect is activated again even when it was
            // already showing from an earlier tap.
            if (tapDecisionObject.activeSelf == true)
            {
                tapDecisionObject.SetActive(false);
            }
            tapDecisionObject.SetActive(true);
            // In STATE_WAIT all experience is used up, so a tap closes the screen.
            setState(STATE_CLOSE);
        }
        else if (state == STATE_WAIT_LEVELUP)
        {
            if (tapDecisionObject.activeSelf == true)
            {
                tapDecisionObject.SetActive(false);
            }
            tapDecisionObject.SetActive(true);
            // In STATE_WAIT_LEVELUP a tap goes back to STATE_CHECK, which fills the bar and starts
            // the next level-up.
            setState(STATE_CHECK);
        }
    }
    /// <summary>
    /// Reports true once nonActive has hidden the window at the end of STATE_CLOSE, or before the
    /// first setActive if the object starts inactive.
    /// </summary>
    public bool chechFinish()
    {
        if (this.gameObject.activeSelf == false)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Depth-first over all descendants (not _t itself). Each SpriteRenderer is recorded, and any
    /// renderer is put on the "Other" sorting layer.
    /// </summary>
    private void setLayer(Transform _t)
    {
        for (int i = 0; i < _t.childCount; i++)
        {
            Transform child = _t.GetChild(i);
            setLayer(child);
            SpriteRenderer sr = child.GetComponent("SpriteRenderer") as SpriteRenderer;
            if (sr != null)
            {
                spriteRendererList.Add(sr);
                sr.sortingLayerName = "Other";
            }
            if (child.renderer)
            {
                child.renderer.sortingLayerName = "Other";
            }
        }
    }

    /// <summary>
    /// Jumps the gauge without animation. At max level it shows empty; otherwise it shows progress
    /// within the level, for example (70 - 0) / (100 - 0) = 0.7.
    /// </summary>
    private void setExpGauge()
    {
        if (unit.checkLevelMax() == true)
        {
            battleUnitHpGauge1.setHpNow(0f);
        }
        else
        {
            float setHpNow = (float)(nowExp - beforExp) / (float)(nextExp - beforExp);
            battleUnitHpGauge1.setHpNow(setHpNow);
        }
    }
    private LevelupExpGauge getExpGaugeObject()
    {
        return battleUnitHpGauge1;
    }

    //_learningFlag=スキル習得待ちがあるかどうか--------
    public void setActive(UnitObject _unit, int _getExp, int _gekihaCount, bool _learningFlag = false)
    {
        // Public entry point. Takes the unit, the experience gained, the number of defeated
        // enemies and whether a learning item is pending; it resets per-showing counters and
        // starts the sequence from STATE_START_WAIT.
        unit = _unit;
        getExp = _getExp;
        gekihaCount = _gekihaCount;
        // Starts from the unit's stored experience; setExp then supplies the threshold for its
        // current level.
        nowExp = unit.getParamExp();
        learningFlag = _learningFlag;
        //--
        gekihaDraw = 0;
        levelUpCounter = 0;
        //--
        setExp();
        // beforExp is 0 after setExp, so this raises a negative stored experience to 0.
        if (nowExp < beforExp)
        {
            nowExp = beforExp;
        }
        levelUpFlag = false;
        // Init must run before the gauge and sprite are touched; on the first showing it is what
        // finds them.
        Init();
        //--
        battleUnitHpGauge1.Init();
        charaSprite.sprite = CharaData.getCharaSprite(unit.getInfoCharaId());
        // A provisional fill that the entry work of STATE_START_WAIT replaces with the correct
        // fraction.
        getExpGaugeObject().setHpNow(nowExp / 100f);
        this.gameObject.SetActive(true);

        setState(STATE_START_WAIT);
    }
    /// <summary>
    /// Hides the animated level-up object, the three moving parts, the message window and finally
    /// this object, which makes chechFinish return true.
    /// </summary>
    public void nonActive()
    {
        levelUpObject2.SetActive(false);
        charaSprite.gameObject.SetActive(false);
        leftObject.SetActive(false);
        rightObject.SetActive(false);
        messageWindowObject.SetActive(false);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Sets the experience span for the unit's current level: beforExp is always 0 and nextExp is
    /// the table value for the unit's table id and level, or 0 at max level.
    /// </summary>
    private void setExp()
    {
        int playerLevel = unit.getParamLevel();
        int expTableId = unit.getParamExpTableId();
        //--
        beforExp = 0;
        if (unit.checkLevelMax() == true)
        {
            nextExp = 0;
        }
        else
        {
            nextExp = ExpTableMasterData.Instance.getExpTable(expTableId, playerLevel);
        }
    }
    /// <summary>
    /// Plays the level-up animation from the start at the current game speed; the Restart trigger
    /// lets it replay for each level gained in one showing.
    /// </summary>
    public void levelUp()
    {
        levelUpObject2.GetComponent<Animator>().speed = GlobalData.Get().gameSpeed;
        levelUpObject2.SetActive(true);
        levelUpObject2.GetComponent<Animator>().SetTrigger("Restart");
    }
    /// <summary>
    /// Hides the level-up animation object.
    /// </summary>
    public void levelUpFinish()
    {
        levelUpObject2.SetActive(false);
    }
    /// <summary>
    /// Creates the name and class labels. There is no null check, so each call adds new labels;
    /// STATE_START_2 calls it once per showing and STATE_CLOSE destroys them through textList.
    /// </summary>
    private void setBaseInfoText()
    {
        NGUILabel key = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamName(), 50f, 132f, NGUILabel.ANCHOR_UPPER_LEFT);
        key.setFontSize(26);
        key.setFontColor(1);
        key.setEffectOutline(Color.black);
        textList.Add(key);
        key = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unit.getParamClassName(), 96f, 102f, NGUILabel.ANCHOR_UPPER_RIGHT);
        key.setFontSize(20);
        key.setWidth(170);
        key.setHeight(26);
        key.setFontColor(1);
        key.setEffectOutline(Color.black);
        textList.Add(key);
    }
    /// <summary>
    /// Creates the "Lv" and value labels once, then rewrites the value with a suffix naming the
    /// limit that applies.
    /// </summary>
    private void setBaseLevelText()
    {
        if (textBaseLevel == null)
        {
            textBaseLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "Lv", 180f, 102f, NGUILabel.ANCHOR_UPPER_LEFT);
            textBaseLevel.setFontSize(20);
            textBaseLevel.setFontColor(1);
            textBaseLevel.setEffectOutline(Color.black);
            textList.Add(textBaseLevel);
        }
        if (textBaseLevelValue == null)
        {
            textBaseLevelValue = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 210f, 102f, NGUILabel.ANCHOR_UPPER_LEFT);
            textBaseLevelValue.setFontSize(20);
            textBaseLevelValue.setFontColor(1);
            textBaseLevelValue.setEffectOutline(Color.black);
            textList.Add(textBaseLevelValue);
        }
        // Four cases, checked in order. At or above the unit's max it shows "lv (MAXlv)",
        // highlighted. At or above the legion cap it shows "lv (CAPlv)", highlighted. A unit max
        // no higher than the cap shows the master max. Otherwise it shows the cap. With level 20,
        // max 50 and cap 40 it shows "20 (CAP40)"; at level 40 it shows "40 (CAP40)".
        if (unit.getUnitData().GetLevleMax() <= unit.getUnitData().level.Value)
        {
            textBaseLevelValue.setText(string.Empty + unit.getUnitData().level.Value + " (MAX" + unit.getUnitData().level.Value + ")");
            textBaseLevelValue.setFontColor(5);
        }
        else if (UserLegionData.Get().getUnitLevelCap() <= unit.getUnitData().level.Value)
        {
            textBaseLevelValue.setText(string.Empty + unit.getUnitData().level.Value + " (CAP" + unit.getUnitData().level.Value + ")");
            textBaseLevelValue.setFontColor(5);
        }
        else if (unit.getUnitData().GetLevleMax() <= UserLegionData.Get().getUnitLevelCap())
        {
            textBaseLevelValue.setText(string.Empty + unit.getUnitData().level.Value + " (MAX" + unit.getUnitData().GetUnitMasterData().maxLevel + ")");
            textBaseLevelValue.setFontColor(1);
        }
        else
        {
            textBaseLevelValue.setText(string.Empty + unit.getUnitData().level.Value + " (CAP" + UserLegionData.Get().getUnitLevelCap() + ")");
            textBaseLevelValue.setFontColor(1);
        }
    }
    /// <summary>
    /// Snapshots attack, hit, critical and avoid before a level-up so reloadParamAfter can compute
    /// the gains.
    /// </summary>
    private void reloadParamBefor()
    {
        paramAttack = unit.getParamAttackPowerBoth();
        paramHit = unit.getParamHitPower();
        paramCritical = unit.getParamCriticalHit();
        paramAvoid = unit.getParamAvoidPower();
    }
    /// <summary>
    /// Gains in the four derived stats from the last snapshot. Attack going from 30 to 33 gives
    /// addParamAttack 3; a drop gives a negative value, which the label methods treat as no gain.
    /// </summary>
    private void reloadParamAfter()
    {
        addParamAttack = unit.getParamAttackPowerBoth() - paramAttack;
        addParamHit = unit.getParamHitPower() - paramHit;
        addParamCritical = unit.getParamCriticalHit() - paramCritical;
        addParamAvoid = unit.getParamAvoidPower() - paramAvoid;
    }
    /// <summary>
    /// Creates each stat label on first use and refreshes every value from the unit. Base stats
    /// come from the base getters; attack, hit, critical and avoid are the derived values that also
    /// feed the snapshots.
    /// </summary>
    private void setParamText()
    {
        if (textLevel == null)
        {
            textLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 62f, -146f, NGUILabel.ANCHOR_UPPER_LEFT);
            textLevel.setFontSize(30);
            textLevel.setFontColor(1);
            textLevel.setEffectOutline(Color.black);
            textList.Add(textLevel);
        }
        textLevel.setText(string.Empty + unit.getParamLevel());
        if (textParamHpMax == null)
        {
            textParamHpMax = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 354f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamHpMax.setFontSize(26);
            textParamHpMax.setWidth(60);
            textParamHpMax.setFontColor(1);
            textParamHpMax.setEffectOutline(Color.black);
            textList.Add(textParamHpMax);
        }
        textParamHpMax.setText(string.Empty + unit.getParamHpMax());
        if (textParamPower == null)
        {
            textParamPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 308f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamPower.setFontSize(26);
            textParamPower.setWidth(60);
            textParamPower.setFontColor(1);
            textParamPower.setEffectOutline(Color.black);
            textList.Add(textParamPower);
        }
        textParamPower.setText(string.Empty + unit.getParamBasePower());
        if (textParamMagic == null)
        {
            textParamMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 271f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamMagic.setFontSize(26);
            textParamMagic.setWidth(60);
            textParamMagic.setFontColor(1);
            textParamMagic.setEffectOutline(Color.black);
            textList.Add(textParamMagic);
        }
        textParamMagic.setText(string.Empty + unit.getParamBaseMagic());
        if (textParamTechnique == null)
        {
            textParamTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 234f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamTechnique.setFontSize(26);
            textParamTechnique.setWidth(60);
            textParamTechnique.setFontColor(1);
            textParamTechnique.setEffectOutline(Color.black);
            textList.Add(textParamTechnique);
        }
        textParamTechnique.setText(string.Empty + unit.getParamBaseTechnique());
        if (textParamSpeed == null)
        {
            textParamSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 197f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamSpeed.setFontSize(26);
            textParamSpeed.setWidth(60);
            textParamSpeed.setFontColor(1);
            textParamSpeed.setEffectOutline(Color.black);
            textList.Add(textParamSpeed);
        }
        textParamSpeed.setText(string.Empty + unit.getParamBaseSpeed());
        if (textParamLuck == null)
        {
            textParamLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 160f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamLuck.setFontSize(26);
            textParamLuck.setWidth(60);
            textParamLuck.setFontColor(1);
            textParamLuck.setEffectOutline(Color.black);
            textList.Add(textParamLuck);
        }
        textParamLuck.setText(string.Empty + unit.getParamBaseLuck());
        if (textParamDefence == null)
        {
            textParamDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 123f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamDefence.setFontSize(26);
            textParamDefence.setWidth(60);
            textParamDefence.setFontColor(1);
            textParamDefence.setEffectOutline(Color.black);
            textList.Add(textParamDefence);
        }
        textParamDefence.setText(string.Empty + unit.getParamBaseDefense());
        if (textParamMagicDefence == null)
        {
            textParamMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 86f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamMagicDefence.setFontSize(26);
            textParamMagicDefence.setWidth(60);
            textParamMagicDefence.setFontColor(1);
            textParamMagicDefence.setEffectOutline(Color.black);
            textList.Add(textParamMagicDefence);
        }
        textParamMagicDefence.setText(string.Empty + unit.getParamBaseMagicDefense());
        if (textParamCharm == null)
        {
            textParamCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 49f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamCharm.setFontSize(26);
            textParamCharm.setWidth(60);
            textParamCharm.setFontColor(1);
            textParamCharm.setEffectOutline(Color.black);
            textList.Add(textParamCharm);
        }
        textParamCharm.setText(string.Empty + unit.getParamBaseCharm());
        if (textParamMove == null)
        {
            textParamMove = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, 5f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamMove.setFontSize(26);
            textParamMove.setWidth(60);
            textParamMove.setFontColor(1);
            textParamMove.setEffectOutline(Color.black);
            // Only the move value is center-aligned.
            textParamMove.setAnchor(NGUIText.Alignment.Center);
            textList.Add(textParamMove);
        }
        textParamMove.setText(string.Empty + unit.getParamBaseMove());
        if (textParamAttack == null)
        {
            textParamAttack = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, -96f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamAttack.setFontSize(26);
            textParamAttack.setWidth(60);
            textParamAttack.setFontColor(1);
            textParamAttack.setEffectOutline(Color.black);
            textList.Add(textParamAttack);
        }
        textParamAttack.setText(string.Empty + unit.getParamAttackPowerBoth());
        if (textParamHit == null)
        {
            textParamHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, -133f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamHit.setFontSize(26);
            textParamHit.setWidth(60);
            textParamHit.setFontColor(1);
            textParamHit.setEffectOutline(Color.black);
            textList.Add(textParamHit);
        }
        textParamHit.setText(string.Empty + unit.getParamHitPower());
        if (textParamCritical == null)
        {
            textParamCritical = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, -170f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamCritical.setFontSize(26);
            textParamCritical.setWidth(60);
            textParamCritical.setFontColor(1);
            textParamCritical.setEffectOutline(Color.black);
            textList.Add(textParamCritical);
        }
        textParamCritical.setText(string.Empty + unit.getParamCriticalHit());
        if (textParamAvoid == null)
        {
            textParamAvoid = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140f, -207f, NGUILabel.ANCHOR_UPPER_RIGHT);
            textParamAvoid.setFontSize(26);
            textParamAvoid.setWidth(60);
            textParamAvoid.setFontColor(1);
            textParamAvoid.setEffectOutline(Color.black);
            textList.Add(textParamAvoid);
        }
        textParamAvoid.setText(string.Empty + unit.getParamAvoidPower());
    }
    /// <summary>
    /// Creates the experience label lazily and writes "-" at max level or "now/needed", for example
    /// "70/100".
    /// </summary>
    private void setExpText()
    {
        if (expText == null)
        {
            expText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 200f, -187f, NGUILabel.ANCHOR_UPPER_RIGHT);
            expText.setFontSize(22);
            expText.setWidth(300);
            expText.setFontColor(1);
            expText.setEffectOutline(Color.black);
            textList.Add(expText);
        }
        if (unit.checkLevelMax() == true)
        {
            expText.setText("-");
        }
        else
        {
            expText.setText(string.Empty + (nowExp - beforExp) + "/" + (nextExp - beforExp));
        }
    }
    /// <summary>
    /// Shows the unit's level in the next-level label; LEVELUP_1 calls it after unitLevelUp, so the
    /// value is the new level.
    /// </summary>
    private void setLevelupParamTextNextLevel()
    {
        if (textLevelUpNextLevel == null)
        {
            textLevelUpNextLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 224f, -146f);
            textLevelUpNextLevel.setFontSize(32);
            textLevelUpNextLevel.setFontColor(1);
            textLevelUpNextLevel.setEffectOutline(Color.black);
            textList.Add(textLevelUpNextLevel);
        }
        textLevelUpNextLevel.setText(string.Empty + unit.getParamLevel());
    }
    /// <summary>
    /// Shows the HP gain only when it is positive, creating the label on first need; otherwise an
    /// existing label is blanked so a previous level's gain does not linger. The other base-stat
    /// methods below follow the same pattern.
    /// </summary>
    private void setLevelupParamTextHp()
    {
        if (0 < unit.getLevelupParamHpMax())
        {
            if (textAddParamHpMax == null)
            {
                textAddParamHpMax = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 351f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamHpMax.setFontSize(22);
                textAddParamHpMax.setWidth(60);
                textAddParamHpMax.setFontColor(1);
                textAddParamHpMax.setEffectOutline(Color.black);
                textList.Add(textAddParamHpMax);
            }
            textAddParamHpMax.setText(string.Empty + unit.getLevelupParamHpMax());
        }
        else if (textAddParamHpMax != null)
        {
            textAddParamHpMax.setText(string.Empty);
        }
    }
    private void setLevelupParamTextPower()
    {
        if (0 < unit.getLevelupParamPower())
        {
            if (textAddParamPower == null)
            {
                textAddParamPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 309f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamPower.setFontSize(22);
                textAddParamPower.setWidth(60);
                textAddParamPower.setFontColor(1);
                textAddParamPower.setEffectOutline(Color.black);
                textList.Add(textAddParamPower);
            }
            textAddParamPower.setText(string.Empty + unit.getLevelupParamPower());
        }
        else if (textAddParamPower != null)
        {
            textAddParamPower.setText(string.Empty);
        }
    }
    private void setLevelupParamTextMagic()
    {
        if (0 < unit.getLevelupParamMagic())
        {
            if (textAddParamMagic == null)
            {
                textAddParamMagic = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 272f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamMagic.setFontSize(22);
                textAddParamMagic.setWidth(60);
                textAddParamMagic.setFontColor(1);
                textAddParamMagic.setEffectOutline(Color.black);
                textList.Add(textAddParamMagic);
            }
            textAddParamMagic.setText(string.Empty + unit.getLevelupParamMagic());
        }
        else if (textAddParamMagic != null)
        {
            textAddParamMagic.setText(string.Empty);
        }
    }
    private void setLevelupParamTextTechnique()
    {
        if (0 < unit.getLevelupParamTechnique())
        {
            if (textAddParamTechnique == null)
            {
                textAddParamTechnique = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 235f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamTechnique.setFontSize(22);
                textAddParamTechnique.setWidth(60);
                textAddParamTechnique.setFontColor(1);
                textAddParamTechnique.setEffectOutline(Color.black);
                textList.Add(textAddParamTechnique);
            }
            textAddParamTechnique.setText(string.Empty + unit.getLevelupParamTechnique());
        }
        else if (textAddParamTechnique != null)
        {
            textAddParamTechnique.setText(string.Empty);
        }
    }
    private void setLevelupParamTextSpeed()
    {
        if (0 < unit.getLevelupParamSpeed())
        {
            if (textAddParamSpeed == null)
            {
                textAddParamSpeed = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 198f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamSpeed.setFontSize(22);
                textAddParamSpeed.setWidth(60);
                textAddParamSpeed.setFontColor(1);
                textAddParamSpeed.setEffectOutline(Color.black);
                textList.Add(textAddParamSpeed);
            }
            textAddParamSpeed.setText(string.Empty + unit.getLevelupParamSpeed());
        }
        else if (textAddParamSpeed != null)
        {
            textAddParamSpeed.setText(string.Empty);
        }
    }
    private void setLevelupParamTextLuck()
    {
        if (0 < unit.getLevelupParamLuck())
        {
            if (textAddParamLuck == null)
            {
                textAddParamLuck = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 161f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamLuck.setFontSize(22);
                textAddParamLuck.setWidth(60);
                textAddParamLuck.setFontColor(1);
                textAddParamLuck.setEffectOutline(Color.black);
                textList.Add(textAddParamLuck);
            }
            textAddParamLuck.setText(string.Empty + unit.getLevelupParamLuck());
        }
        else if (textAddParamLuck != null)
        {
            textAddParamLuck.setText(string.Empty);
        }
    }
    private void setLevelupParamTextDefense()
    {
        if (0 < unit.getLevelupParamDefense())
        {
            if (textAddParamDefence == null)
            {
                textAddParamDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 124f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamDefence.setFontSize(22);
                textAddParamDefence.setWidth(60);
                textAddParamDefence.setFontColor(1);
                textAddParamDefence.setEffectOutline(Color.black);
                textList.Add(textAddParamDefence);
            }
            textAddParamDefence.setText(string.Empty + unit.getLevelupParamDefense());
        }
        else if (textAddParamDefence != null)
        {
            textAddParamDefence.setText(string.Empty);
        }
    }
    private void setLevelupParamTextMagicDefense()
    {
        if (0 < unit.getLevelupParamMagicDefense())
        {
            if (textAddParamMagicDefence == null)
            {
                textAddParamMagicDefence = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 87f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamMagicDefence.setFontSize(22);
                textAddParamMagicDefence.setWidth(60);
                textAddParamMagicDefence.setFontColor(1);
                textAddParamMagicDefence.setEffectOutline(Color.black);
                textList.Add(textAddParamMagicDefence);
            }
            textAddParamMagicDefence.setText(string.Empty + unit.getLevelupParamMagicDefense());
        }
        else if (textAddParamMagicDefence != null)
        {
            textAddParamMagicDefence.setText(string.Empty);
        }
    }
    private void setLevelupParamTextCharm()
    {
        if (0 < unit.getLevelupParamCharm())
        {
            if (textAddParamCharm == null)
            {
                textAddParamCharm = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, 50f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamCharm.setFontSize(22);
                textAddParamCharm.setWidth(60);
                textAddParamCharm.setFontColor(1);
                textAddParamCharm.setEffectOutline(Color.black);
                textList.Add(textAddParamCharm);
            }
            textAddParamCharm.setText(string.Empty + unit.getLevelupParamCharm());
        }
        else if (textAddParamCharm != null)
        {
            textAddParamCharm.setText(string.Empty);
        }
    }
    /// <summary>
    /// Same pattern as the base stats, but driven by the difference computed in reloadParamAfter
    /// because the unit has no level-up getter for these four.
    /// </summary>
    private void setLevelupParamTextAttack()
    {
        if (0 < addParamAttack)
        {
            if (textAddParamAttack == null)
            {
                textAddParamAttack = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, -97f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamAttack.setFontSize(22);
                textAddParamAttack.setWidth(60);
                textAddParamAttack.setFontColor(1);
                textAddParamAttack.setEffectOutline(Color.black);
                textList.Add(textAddParamAttack);
            }
            textAddParamAttack.setText(string.Empty + addParamAttack);
        }
        else if (textAddParamAttack != null)
        {
            textAddParamAttack.setText(string.Empty);
        }
    }
    private void setLevelupParamTextHit()
    {
        if (0 < addParamHit)
        {
            if (textAddParamHit == null)
            {
                textAddParamHit = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, -135f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamHit.setFontSize(22);
                textAddParamHit.setWidth(60);
                textAddParamHit.setFontColor(1);
                textAddParamHit.setEffectOutline(Color.black);
                textList.Add(textAddParamHit);
            }
            textAddParamHit.setText(string.Empty + addParamHit);
        }
        else if (textAddParamHit != null)
        {
            textAddParamHit.setText(string.Empty);
        }
    }
    private void setLevelupParamTextCritical()
    {
        if (0 < addParamCritical)
        {
            if (textAddParamCritical == null)
            {
                textAddParamCritical = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, -173f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamCritical.setFontSize(22);
                textAddParamCritical.setWidth(60);
                textAddParamCritical.setFontColor(1);
                textAddParamCritical.setEffectOutline(Color.black);
                textList.Add(textAddParamCritical);
            }
            textAddParamCritical.setText(string.Empty + addParamCritical);
        }
        else if (textAddParamCritical != null)
        {
            textAddParamCritical.setText(string.Empty);
        }
    }
    private void setLevelupParamTextAvoid()
    {
        if (0 < addParamAvoid)
        {
            if (textAddParamAvoid == null)
            {
                textAddParamAvoid = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -38f, -211f, NGUILabel.ANCHOR_UPPER_RIGHT);
                textAddParamAvoid.setFontSize(22);
                textAddParamAvoid.setWidth(60);
                textAddParamAvoid.setFontColor(1);
                textAddParamAvoid.setEffectOutline(Color.black);
                textList.Add(textAddParamAvoid);
            }
            textAddParamAvoid.setText(string.Empty + addParamAvoid);
        }
        else if (textAddParamAvoid != null)
        {
            textAddParamAvoid.setText(string.Empty);
        }
    }
    /// <summary>
    /// Hides all thirteen stat-gain icons before a showing; setLevelupObject turns on only those
    /// whose stat rose.
    /// </summary>
    private void initLevelupObject()
    {
        for (int i = 0; i < levleUpParamWaitObjectList.Count; i++)
        {
            levleUpParamWaitObjectList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Staggers the stat-gain display. Each stat that rose gets its icon popped after unitCount
    /// times flameTime, and its label appears colorFlameTime later. For example, at gameSpeed 1
    /// with HP, power and luck up, the icons start at 0, 0.15 and 0.30 s and the labels appear at
    /// 0.10, 0.25 and 0.40 s. The return value is 3 × 0.15 + 0.1 = 0.55 s, or 0.1 s when nothing
    /// rose.
    /// </summary>
    private float setLevelupObject()
    {
        int unitCount = 0;
        // Both step times shrink with gameSpeed. The 0.3 s icon scale tween in
        // setLevelUpParamWindowInit is not divided by gameSpeed and is not counted in the returned
        // time.
        float flameTime = 0.15f / GlobalData.Get().gameSpeed;
        float colorFlameTime = 0.1f / GlobalData.Get().gameSpeed;
        //---------
        setLevelupParamTextHp();
        if (0 < unit.getLevelupParamHpMax())
        {
            levleUpParamWaitObjectList[0].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[0], unitCount * flameTime);
            // Hidden now and shown by a coroutine after the icon's delay plus colorFlameTime, so
            // the number appears just after its icon starts to grow.
            textAddParamHpMax.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamHpMax.gameObject, true, unitCount * flameTime + colorFlameTime));
            // unitCount counts only stats that rose, so the icons appear back to back with no gaps
            // for unchanged stats.
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[0].gameObject.SetActive(false);
        }
        setLevelupParamTextPower();
        if (0 < unit.getLevelupParamPower())
        {
            levleUpParamWaitObjectList[1].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[1], unitCount * flameTime);
            textAddParamPower.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamPower.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[1].gameObject.SetActive(false);
        }
        setLevelupParamTextMagic();
        if (0 < unit.getLevelupParamMagic())
        {
            levleUpParamWaitObjectList[2].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[2], unitCount * flameTime);
            textAddParamMagic.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamMagic.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[2].gameObject.SetActive(false);
        }
        setLevelupParamTextTechnique();
        if (0 < unit.getLevelupParamTechnique())
        {
            levleUpParamWaitObjectList[3].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[3], unitCount * flameTime);
            textAddParamTechnique.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamTechnique.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[3].gameObject.SetActive(false);
        }
        setLevelupParamTextSpeed();
        if (0 < unit.getLevelupParamSpeed())
        {
            levleUpParamWaitObjectList[4].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[4], unitCount * flameTime);
            textAddParamSpeed.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamSpeed.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[4].gameObject.SetActive(false);
        }
        setLevelupParamTextLuck();
        if (0 < unit.getLevelupParamLuck())
        {
            levleUpParamWaitObjectList[5].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[5], unitCount * flameTime);
            textAddParamLuck.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamLuck.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[5].gameObject.SetActive(false);
        }
        setLevelupParamTextDefense();
        if (0 < unit.getLevelupParamDefense())
        {
            levleUpParamWaitObjectList[6].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[6], unitCount * flameTime);
            textAddParamDefence.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamDefence.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[6].gameObject.SetActive(false);
        }
        setLevelupParamTextMagicDefense();
        if (0 < unit.getLevelupParamMagicDefense())
        {
            levleUpParamWaitObjectList[7].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[7], unitCount * flameTime);
            textAddParamMagicDefence.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamMagicDefence.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[7].gameObject.SetActive(false);
        }
        setLevelupParamTextCharm();
        if (0 < unit.getLevelupParamCharm())
        {
            levleUpParamWaitObjectList[8].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[8], unitCount * flameTime);
            textAddParamCharm.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamCharm.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[8].gameObject.SetActive(false);
        }
        //--
        setLevelupParamTextAttack();
        // The four derived stats use the gains computed by reloadParamAfter instead of the unit's
        // level-up getters, and continue the same stagger after the base stats.
        if (0 < addParamAttack)
        {
            levleUpParamWaitObjectList[9].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[9], unitCount * flameTime);
            textAddParamAttack.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamAttack.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[9].gameObject.SetActive(false);
        }
        setLevelupParamTextHit();
        if (0 < addParamHit)
        {
            levleUpParamWaitObjectList[10].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[10], unitCount * flameTime);
            textAddParamHit.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamHit.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[10].gameObject.SetActive(false);
        }
        setLevelupParamTextCritical();
        if (0 < addParamCritical)
        {
            levleUpParamWaitObjectList[11].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[11], unitCount * flameTime);
            textAddParamCritical.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamCritical.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[11].gameObject.SetActive(false);
        }
        setLevelupParamTextAvoid();
        if (0 < addParamAvoid)
        {
            levleUpParamWaitObjectList[12].gameObject.SetActive(true);
            setLevelUpParamWindowInit(levleUpParamWaitObjectList[12], unitCount * flameTime);
            textAddParamAvoid.gameObject.SetActive(false);
            StartCoroutine(Util.DelaySetActive(textAddParamAvoid.gameObject, true, unitCount * flameTime + colorFlameTime));
            unitCount++;
        }
        else
        {
            levleUpParamWaitObjectList[12].gameObject.SetActive(false);
        }
        //--
        return unitCount * flameTime + colorFlameTime;
    }
    /// <summary>
    /// Collapses the icon to zero scale and tweens it back to full size over 0.3 s, starting after
    /// _waitTime; the tween's start callback plays the sound.
    /// </summary>
    private void setLevelUpParamWindowInit(Transform _tra, float _waitTime)
    {
        Util.set_scale(_tra.gameObject, 0f, 0f);

        //--
        MyTween scaleTween = MyTween.Add(_tra.gameObject, 0.3f, _waitTime).Scale(Vector3.one);
        // Using OnStart makes each icon's sound play when its delayed tween actually begins,
        // matching the stagger rather than firing all at once.
        scaleTween.OnStart = onStartUpParamWindow;
    }
    /// <summary>
    /// Plays the stat-up sound when a sound manager exists; without one the icons appear silently.
    /// </summary>
    private void onStartUpParamWindow()
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_LEVELUP_ON);
        }
    }
    /// <summary>
    /// Draws the win count (stored wins plus gekihaDraw) and the loss count as digit sprites. All
    /// forty digit objects of each table are hidden, then one digit per slot is shown from the ones
    /// place up.
    /// </summary>
    private void setLogWin()
    {
        // gekihaDraw is 0 during STATE_START and set to the kill count in STATE_CHECK, so the win
        // total visibly rises by this battle's kills.
        int _logWin = unit.getUnitData().getLogWin() + gekihaDraw;
        int _logLose = unit.getUnitData().getLogLose();
        for (int i = 0; i < 4; i++)
        {
            // Both tables are cleared with the win table's digit count, which works because both
            // are built with ten digits per slot.
            for (int j = 0; j < logWinNumber[i].Count; j++)
            {
                logWinNumber[i][j].SetActive(false);
                logLoseNumber[i][j].SetActive(false);
            }
        }
        // Zero shows a single "0" in the ones slot; other values show no leading zeros.
        if (_logWin == 0)
        {
            logWinNumber[0][0].SetActive(true);
        }
        else
        {
            // Peels off digits from the lowest place. For 305, slot 0 shows 5, slot 1 shows 0 and
            // slot 2 shows 3, and the loop stops when the value reaches 0. Only the lowest four
            // digits can be shown, so 12345 displays as 2345.
            for (int i = 0; i < 4; i++)
            {
                int _index = _logWin % 10;
                logWinNumber[i][_index].SetActive(true);
                _logWin = _logWin / 10;
                if (_logWin == 0)
                {
                    break;
                }
            }
        }
        // The loss count uses the same digit layout and rules as the win count.
        if (_logLose == 0)
        {
            logLoseNumber[0][0].SetActive(true);
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                int _index = _logLose % 10;
                logLoseNumber[i][_index].SetActive(true);
                _logLose = _logLose / 10;
                if (_logLose == 0)
                {
                    break;
                }
            }
        }
    }
}

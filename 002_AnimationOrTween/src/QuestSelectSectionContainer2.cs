/*
 * Builds and animates one selectable row in a quest section list. A static factory instantiates
 * the prefab under a parent at a slot chosen by its index. Init then wires child sprites, a
 * collider and input delegates, and SetData fills icons, the label sprite, stage-number digit
 * sprites and text labels from master and save data. A small state machine, driven by Update and
 * the public Set* calls, tweens the row in or out and uses one shared WaitTimeObject to decide
 * when to advance. Leaving START or OPEN shows the labels and enables the collider; leaving END or
 * NONE_CLOSE_END destroys the labels and the row. A release without a drag is a tap that reports
 * the row index to the listener, while horizontal motion in WAIT becomes a drag forwarded to the
 * listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestSelectSectionContainer2 : MonoBehaviour
{
    /// <summary>
    /// Vertical spacing between rows: row n sits at y = -115 - 100 * n, so index 2 lands at y =
    /// -315.
    /// </summary>
    private const float OFFSET_POS_Y = 100;

    /// <summary>
    /// Horizontal step between digit sprites in CreateStageNumberSp, also reused as the stamina
    /// label's font size.
    /// </summary>
    private const int NUMBER_OFFSET_VALUE = 20;
    private const string STAGE_LABEL_SP_NAME = "107";
    
    /// <summary>
    /// Lifecycle phases run by SetState. START, OPEN, END and NONE_CLOSE_END advance on the shared
    /// timer in Update. CLOSE ends by deactivating the object, and DELAY is only held while the
    /// delayed SetState coroutine waits.
    /// </summary>
    public enum State
    {
        NONE = 0,
        START,
        WAIT,
        END,
        OPEN,
        CLOSE,
        NONE_CLOSE_END,
        DELAY
    };

    private static readonly Vector2 COLLIDER_SIZE =  new Vector2(496f, 95f);
    private static readonly List<string> NUMBER_FILE_NAME = new List<string>(){ "108", "109", "110", "111", "112", "113", "114", "115", "116", "117", "118", "119" };
    /// <summary>
    /// The label lists below are indexed by the row index, so SetData for events needs index in
    /// 0..3.
    /// </summary>
    private static readonly List<string> EVENT_LABEL_SP_NAME = new List<string>(){ "942", STAGE_LABEL_SP_NAME, STAGE_LABEL_SP_NAME, STAGE_LABEL_SP_NAME };
    private static readonly List<string> WEEK_LABEL_SP_NAME = new List<string>(){ "938", "939", "940", "941" };
    private static readonly List<string> EVENT_LABEL_SP_NAME_2 = new List<string>(){ STAGE_LABEL_SP_NAME, STAGE_LABEL_SP_NAME, STAGE_LABEL_SP_NAME, STAGE_LABEL_SP_NAME };
    private static readonly Vector3 STAGE_LABEL_SP_POS = new Vector3(-110, 0, 0);
    private static readonly List<Vector3> EVENT_LABEL_SP_POS = new List<Vector3>(){ new Vector3(-90, 0, 0), new Vector3(-110, 0, 0), new Vector3(-110, 0, 0), new Vector3(-110, 0, 0) };
    private static readonly List<Vector3> EVENT_LABEL_SP_POS_2 = new List<Vector3>(){ new Vector3(-110, 0, 0), new Vector3(-110, 0, 0), new Vector3(-110, 0, 0), new Vector3(-110, 0, 0) };
    private static readonly Vector3 WEEK_LABEL_SP_POS = new Vector3(-120, 0, 0);

    /// <summary>
    /// Receives taps and drags from a row. Drag callbacks come only while the row is in WAIT; the
    /// tap callback passes the row index.
    /// </summary>
    public interface EventListner
    {
        void OnEventSelectSection(int index);
        void OnEventDragStartSection(int index, BoxCollider2D collider);
        void OnEventSectionDrag(Vector2 delta);
        void OnEventSectionUp();
    }

    public int chapterId { get; protected set; }
    public int sectionId { get; protected set; }
    public bool lockFlg { get; protected set; }

    public List<QuestUnlockMasterData.UnlockInfo> unlockInfos { get; protected set; }


    private SpriteRenderer lockSp;
    private SpriteRenderer unlockSp;
    private SpriteRenderer clearSp;
    private SpriteRenderer newSp;

    private GameObject textLabelRoot;

    private GameObject selectEffectObj;

    private SpriteRenderer labelSp;

    private GameObject lock2UnlockObj;

    /// <summary>
    /// Current phase. The drag and hover handlers and OnEventClick do nothing unless this is WAIT.
    /// </summary>
    private State state = State.NONE;
    
    /// <summary>
    /// Single timer shared by every timed phase; each StartState branch that needs a timeout
    /// replaces it, and SetOpen sets it before entering OPEN.
    /// </summary>
    private WaitTimeObject waitTime;

    private BoxCollider2D coll;

    /// <summary>
    /// Text labels created by SetData. They live under a UI root outside this object, so this row
    /// destroys them itself when it finishes END or NONE_CLOSE_END.
    /// </summary>
    private List<NGUILabel> textList = new List<NGUILabel>();

    /// <summary>
    /// Row position in the list. It sets the spawn and tween target y and selects the event label
    /// entries, and it is reported to the listener on a tap.
    /// </summary>
    private int index = 0;

    private EventListner listner = null;

    /// <summary>
    /// dragFlg turns true once the accumulated horizontal motion in dragValue reaches 15 units
    /// either way; both reset on release.
    /// </summary>
    private bool dragFlg = false;
    private float dragValue = 0.0f;

    /// <summary>
    /// Must run before SetData, which uses the sprite fields found here. CreateObject calls both in
    /// that order.
    /// </summary>
    void Init()
    {
        lockSp = transform.FindChild("LockSp").gameObject.GetComponent<SpriteRenderer>();
        unlockSp = transform.FindChild("UnlockSp").gameObject.GetComponent<SpriteRenderer>();
        clearSp = transform.FindChild("ClearSp").gameObject.GetComponent<SpriteRenderer>();
        newSp = transform.FindChild("NewSp").gameObject.GetComponent<SpriteRenderer>();
        selectEffectObj = transform.FindChild("button effect stageselect decision").gameObject;
        labelSp = transform.FindChild("LabelSp").gameObject.GetComponent<SpriteRenderer>();
        lock2UnlockObj = transform.FindChild("lock to unlock").gameObject;
        // Text labels are parented to this shared UI panel child instead of to this row.
        textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("ChapterContainerTextRoot").gameObject;

        // The collider is added at runtime at 496x95 and stays disabled until START or OPEN is
        // finished, so the row ignores input while it animates in.
        coll = gameObject.AddComponent<BoxCollider2D>();
        coll.size = COLLIDER_SIZE;

        // Release goes to OnButtonEventSectionSelect, which decides between tap and end of drag.
        MyEventListener mylistener = MyEventListener.Get(gameObject);
        mylistener.onClick = new MyEventListener.VoidDelegate(OnEventClick);
        mylistener.onDrag = new MyEventListener.VectorDelegate(OnEventDrag);
        mylistener.onHover = new MyEventListener.BoolDelegate(OnEventHover);
        mylistener.onUp = new MyEventListener.VoidDelegate(OnButtonEventSectionSelect);

        coll.enabled = false;

        unlockInfos = null;
    }

    /// <summary>
    /// Polls the shared timer each frame. WAIT has no timeout and stays until a Set* call changes
    /// it.
    /// </summary>
    void Update()
    {
        if (state == State.START)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.WAIT);
            }
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.END)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.NONE);
            }
        }
        else if (state == State.OPEN)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.WAIT);
            }
        }
        else if (state == State.CLOSE)
        {
            // In CLOSE the row only deactivates itself. State stays CLOSE and the labels are kept,
            // so SetOpen can later show it again.
            if(waitTime != null)
            {
                if (waitTime.checkWaitTime())
                {
                    this.gameObject.SetActive(false);
                }
            }
        }
        else if (state == State.NONE_CLOSE_END)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.NONE);
            }
        }
    }

    /// <summary>
    /// Order matters: FinishState must see the outgoing state before state is overwritten, and
    /// StartState then branches on the new state.
    /// </summary>
    private void SetState(State nextState)
    {
        FinishState(nextState);
        State prevState = state;
        state = nextState;
        StartState(prevState);
    }
    /// <summary>
    /// Coroutine form; it must be started with StartCoroutine. The outgoing state is finished at
    /// once, and the state then holds DELAY so Update and input handlers idle until the delay ends.
    /// </summary>
    private IEnumerator SetState(State nextState, float delay)
    {
        FinishState(nextState);
        if (delay > 0f)
        {
            state = State.DELAY;
            yield return new WaitForSeconds(delay);
        }
        State prevState = state;
        state = nextState;
        StartState(prevState);
    }


    /// <summary>
    /// Runs side effects for the state being left. Leaving START also starts the new icon's endless
    /// fade out and in cycle if that icon is visible.
    /// </summary>
    private void FinishState(State nextState)
    {
        if (state == State.START)
        {
            SetTextActive(true);
            coll.enabled = true;
            if (newSp.gameObject.activeSelf)
            {
                SpriteFadeOut(newSp);
            }
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.END)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                // Labels are under another parent, so destroying this object would not remove
                // them.
                Destroy(textList[i].gameObject);
            }
            textList.Clear();
            Destroy(gameObject);
        }
        else if (state == State.OPEN)
        {
            SetTextActive(true);
            coll.enabled = true;
        }
        else if (state == State.CLOSE)
        {
        }
        else if (state == State.NONE_CLOSE_END)
        {
            for (int i = 0; i < textList.Count; i++)
            {
                Destroy(textList[i].gameObject);
            }
            textList.Clear();
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Branches only on the new state; prevState is not read by any branch here.
    /// </summary>
    private void StartState(State prevState)
    {
        if (state == State.START)
        {
            gameObject.SetActive(true);
            SetTextActive(false);
            // Target is the row's slot, the same offset _CreateObject used. With index 1 that is
            // (-3, -215, -1).
            Vector3 toPos = new Vector3(-3, -115 - (OFFSET_POS_Y * index), -1);

            // Jumps to the parent origin and slides back into the slot over 0.3 s. The timer has
            // the same length, so WAIT starts as the tween ends.
            transform.localPosition = new Vector3(0, 0, -1);
            MyTween tween = MyTween.Add(gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
            tween.Move(toPos, null);

            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.WAIT)
        {
        }
        else if (state == State.END)
        {
            coll.enabled = false;
            SetTextActive(false);
            MyTween tween = MyTween.Add(gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
            // Slides back to the origin in 0.2 s; the timer then moves to NONE, whose finish step
            // destroys the row.
            tween.Move(Vector3.back, null);

            waitTime = WaitTimeObject.startTime(0.2f);
        }
        else if (state == State.OPEN)
        {
            // No tween and no timer here: SetOpen has already started the timer, and Update moves
            // to WAIT when it expires.
            gameObject.SetActive(true);
            SetTextActive(false);
        }
        else if (state == State.CLOSE)
        {
            coll.enabled = false;
            SetTextActive(false);
            MyTween tween = MyTween.Add(gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
            tween.Move(Vector3.back, null);
            waitTime = WaitTimeObject.startTime(0.2f);
        }
        else if (state == State.NONE_CLOSE_END)
        {
            coll.enabled = false;
            SetTextActive(false);
            // No movement; after 0.7 s the state moves to NONE, which destroys the row and its
            // labels.
            waitTime = WaitTimeObject.startTime(0.7f);
        }
    }

    /// <summary>
    /// Lays out digit sprites right to left. Section digits come first from the ones place, then
    /// the entry at index 11 when section &gt; 0, then the chapter digits. Example: chapter 3,
    /// section 12, pos.x -40 gives the list [2, 1, sep, 3]. offset.x starts at -40 + 80 = 40, so
    /// the sprites land at 20, 0, -20 and -40, reading 3 sep 1 2 from left to right. A section of 0
    /// gives only the chapter digits with no separator.
    /// </summary>
    private void CreateStageNumberSp(int chapter, int section, Vector3 pos)
    {
        Vector3 offset = pos;

        List<SpriteRenderer> tmpSpList = new List<SpriteRenderer>();
        for (int num = section; num > 0; num /= 10)
        {
            // Ones digit (num % 10), which is used as the index into NUMBER_FILE_NAME.
            int value = num - (num/10*10);
            SpriteRenderer sp = CreateNumberSp(NUMBER_FILE_NAME[value]);
            tmpSpList.Add(sp);
        }
        if(0 < section)
            tmpSpList.Add(CreateNumberSp(NUMBER_FILE_NAME[11]));
        for (int num = chapter; num > 0; num /= 10)
        {
            int value = num - (num / 10 * 10);
            SpriteRenderer sp = CreateNumberSp(NUMBER_FILE_NAME[value]);
            tmpSpList.Add(sp);
        }



        // Shift right by the full width so each loop step can subtract one step before placing a
        // sprite.
        offset.x += NUMBER_OFFSET_VALUE * tmpSpList.Count;

        for (int i = 0; i < tmpSpList.Count; i++)
        {
            offset.x -= NUMBER_OFFSET_VALUE;
            tmpSpList[i].transform.localPosition = offset;
        }
    }

    private void CreateEventNumberSp(int num1, int num2, Vector3 pos)
    {
    }

    /// <summary>
    /// Label text is the stamina cost. It is placed from this row's world position at the time of
    /// the call, so it must be created while the row sits at its slot.
    /// </summary>
    private void CreateTextApCost(int act)
    {
        Vector3 wPos = transform.transform.position;

        NGUILabel nText = NGUILabel.CreateObject(textLabelRoot, "" + act, wPos.x + 172f, wPos.y - 15, 3);
        nText.setWidth(30);
        nText.setHeight(23);
        nText.setFontSize(NUMBER_OFFSET_VALUE);
        nText.setFontColor(1);
        nText.setEffectOutline(Color.black);

        // Hidden until START or OPEN finishes, via SetTextActive.
        nText.gameObject.SetActive(false);

        textList.Add(nText);

    }
    /// <summary>
    /// Same placement scheme as the stamina label, to the left and above, sized for a 245-wide
    /// name.
    /// </summary>
    private void CreateTextStageName(string _name)
    {
        Vector3 wPos = transform.transform.position;

        NGUILabel nText = NGUILabel.CreateObject(textLabelRoot, _name, wPos.x - 155, wPos.y + 12, 0);
        nText.setWidth(245);
        nText.setHeight(30);
        nText.setFontSize(26);
        nText.setFontColor(1);
        nText.setEffectOutline(Color.black);

        nText.gameObject.SetActive(false);

        textList.Add(nText);

    }

    private SpriteRenderer CreateNumberSp(string fileName)
    {
        string path = "Prefabs/SceneQuestSelect/QuestSelectSectionNumberSp";

        // The prefab's local transform values are captured before reparenting and written back
        // afterwards. Assigning parent keeps the world pose, which would otherwise alter them.
        GameObject obj = Instantiate(Resources.Load(path), new Vector3(0f, 0f, -1f), transform.localRotation) as GameObject;
        Vector3 pos = obj.transform.localPosition;
        Quaternion quat = obj.transform.localRotation;
        Vector3 scl = obj.transform.localScale;
        obj.transform.parent = transform;
        obj.transform.localPosition = pos;
        obj.transform.localRotation = quat;
        obj.transform.localScale = scl;

        SpriteRenderer spRenderer = obj.GetComponent<SpriteRenderer>();
        spRenderer.sprite = Resources.Load<Sprite>("Sprites/Text/" + fileName);

        return spRenderer;
    }


    /// <summary>
    /// Fills the row for a main quest section. The new and clear icons exclude each other (new
    /// wins), and exactly one of the lock and unlock sprites is shown.
    /// </summary>
    public void SetData(QuestMainMasterData.SectionData questData, bool stateIconViewFlg = true)
    {
        chapterId = questData.chapterId;
        sectionId = questData.id;

        QuestPlayData.QuestMainSectionSaveData saveData = QuestPlayData.Get.GetMainSection(questData.id);
        newSp.gameObject.SetActive(stateIconViewFlg && saveData.newFlg);
        clearSp.gameObject.SetActive(stateIconViewFlg && !saveData.newFlg && saveData.clearFlg);
        lockFlg = saveData.lockFlg;
        lockSp.gameObject.SetActive(lockFlg);
        unlockSp.gameObject.SetActive(!lockFlg);

        // unlockInfos stays null, as set in Init, for an unlocked section.
        if (lockFlg)
        {
            unlockInfos = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.MAIN_SECTION, questData.id, false);
        }

        int chapter = QuestMainMasterData.Get.GetChapterData(questData.chapterId).chapter;


        CreateTextApCost(questData.usedStamina);
        // The digits are centred around x = -40, next to the label sprite at x = -110.
        CreateStageNumberSp(chapter, questData.section, Vector3.left * NUMBER_OFFSET_VALUE * 2);

        labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", STAGE_LABEL_SP_NAME, ".png", false);
        labelSp.transform.localPosition = STAGE_LABEL_SP_POS;
    }

    /// <summary>
    /// Fills the row for an event section. The label and numbering depend on the chapter's
    /// eventType, and for types 1 to 5 on this row's index, which must already be set.
    /// </summary>
    public void SetData(QuestEventMasterData.SectionData questData, bool stateIconViewFlg = true)
    {
        chapterId = questData.chapterId;
        sectionId = questData.id;

        QuestPlayData.QuestEventSectionSaveData saveData = QuestPlayData.Get.GetEventSection(questData.id);
        newSp.gameObject.SetActive(stateIconViewFlg && saveData.newFlg);
        clearSp.gameObject.SetActive(stateIconViewFlg && !saveData.newFlg && saveData.clearFlg);
        lockFlg = saveData.lockFlg;
        lockSp.gameObject.SetActive(lockFlg);
        unlockSp.gameObject.SetActive(!lockFlg);

        if (lockFlg)
        {
            unlockInfos = QuestUnlockMasterData.Get.GetUnlockMessage(QuestUnlockMasterData.QuestType.EVENT_SECTION, questData.id, false);
        }

        int chapter = QuestEventMasterData.Get.GetChapterData(questData.chapterId).chapter;


        CreateTextApCost(questData.usedStamina);

        QuestEventMasterData.ChapterData chapterData = QuestEventMasterData.Get.GetChapterData(chapterId);
        QuestEventMasterData.SectionData sectionData = QuestEventMasterData.Get.GetSectionData(sectionId);

        // Types 1 and 3 run the same steps. Type 2 uses week labels, 4 always numbers from the
        // title, 5 matches the title against four fixed strings, and 10/11/20/99 show the section
        // title as text. Any other type gets only the stamina label.
        switch (chapterData.eventType)
        {
            case 1:

                labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", EVENT_LABEL_SP_NAME[index], ".png", false);
                labelSp.transform.localPosition = EVENT_LABEL_SP_POS[index];

                // Row 0 gets only its label; rows after it get a stage range.
                if (0 < index)
                {
                    if (sectionData.titleImageText != null)
                    {
                        int stage1 = 0;
                        int stage2 = 0;
                        // titleImageText is either one number or two numbers split by this
                        // character. "5～8" draws 5 sep 8. "7" draws only 7, because stage2 stays
                        // 0. int.Parse throws on non-numeric text.
                        int symbIdx = sectionData.titleImageText.IndexOf("～");
                        if (0 <= symbIdx)
                        {
                            stage1 = int.Parse(sectionData.titleImageText.Substring(0, symbIdx));
                            stage2 = int.Parse(sectionData.titleImageText.Substring(symbIdx + 1, sectionData.titleImageText.Length - symbIdx - 1));
                        }
                        else
                        {
                            stage1 = int.Parse(sectionData.titleImageText);
                        }

                        CreateStageNumberSp(stage1, stage2, Vector3.left * NUMBER_OFFSET_VALUE * 2);

                    }
                    else
                    {
                        // Without title text the range is derived from the row: index 2 gives 11
                        // and 20, drawn as 11 sep 20.
                        CreateStageNumberSp((index - 1) * 10 + 1, index * 10, Vector3.left * NUMBER_OFFSET_VALUE * 2);
                    }
                }

                break;
            case 2:

                labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", WEEK_LABEL_SP_NAME[index], ".png", false);
                labelSp.transform.localPosition = WEEK_LABEL_SP_POS;
                break;
            case 3:

                labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", EVENT_LABEL_SP_NAME[index], ".png", false);
                labelSp.transform.localPosition = EVENT_LABEL_SP_POS[index];

                if (0 < index)
                {
                    if (sectionData.titleImageText != null)
                    {
                        int stage1 = 0;
                        int stage2 = 0;
                        int symbIdx = sectionData.titleImageText.IndexOf("～");
                        if (0 <= symbIdx)
                        {
                            stage1 = int.Parse(sectionData.titleImageText.Substring(0, symbIdx));
                            stage2 = int.Parse(sectionData.titleImageText.Substring(symbIdx + 1, sectionData.titleImageText.Length - symbIdx - 1));
                        }
                        else
                        {
                            stage1 = int.Parse(sectionData.titleImageText);
                        }

                        CreateStageNumberSp(stage1, stage2, Vector3.left * NUMBER_OFFSET_VALUE * 2);

                    }
                    else
                    {
                        CreateStageNumberSp((index - 1) * 10 + 1, index * 10, Vector3.left * NUMBER_OFFSET_VALUE * 2);
                    }
                }

                break;
            case 4:

                labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", EVENT_LABEL_SP_NAME_2[index], ".png", false);
                labelSp.transform.localPosition = EVENT_LABEL_SP_POS_2[index];

                // Unlike types 1 and 3, row 0 is numbered too when title text exists.
                if (sectionData.titleImageText != null)
                {
                    int stage1 = 0;
                    int stage2 = 0;
                    int symbIdx = sectionData.titleImageText.IndexOf("～");
                    if (0 <= symbIdx)
                    {
                        stage1 = int.Parse(sectionData.titleImageText.Substring(0, symbIdx));
                        stage2 = int.Parse(sectionData.titleImageText.Substring(symbIdx + 1, sectionData.titleImageText.Length - symbIdx - 1));
                    }
                    else
                    {
                        stage1 = int.Parse(sectionData.titleImageText);
                    }

                    CreateStageNumberSp(stage1, stage2, Vector3.left * NUMBER_OFFSET_VALUE * 2);
                }
                break;
            case 5:

                // If the text matches none of the four strings, the sprite is left unchanged but
                // is still moved.
                if (sectionData.titleImageText != null)
                {
                    if (sectionData.titleImageText.Equals("初級"))
                    {
                        labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", "938", ".png", false);
                    }
                    else if (sectionData.titleImageText.Equals("中級"))
                    {
                        labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", "939", ".png", false);
                    }
                    else if (sectionData.titleImageText.Equals("上級"))
                    {
                        labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", "940", ".png", false);
                    }
                    else if (sectionData.titleImageText.Equals("超級"))
                    {
                        labelSp.sprite = AssetBundleManager.instance.LoadResource<Sprite>("Sprites/Text", "941", ".png", false);
                    }

                    labelSp.transform.localPosition = EVENT_LABEL_SP_POS_2[index];
                }
                break;
            case 10:
                CreateTextStageName(sectionData.title);
                break;
            case 11:
                CreateTextStageName(sectionData.title);
                break;
            case 20:
                CreateTextStageName(sectionData.title);
                break;
            case 99:
                CreateTextStageName(sectionData.title);
                break;
        }
    }

    public void SetStart()
    {
        SetState(State.START);
    }

    public void SetEnd()
    {
        SetState(State.END);
    }

    /// <summary>
    /// The timer is started here because StartState for OPEN does not start one. The row reaches
    /// WAIT, and takes input, after `wait` seconds.
    /// </summary>
    public void SetOpen(float wait = 0.7f)
    {
        waitTime = WaitTimeObject.startTime(wait);
        SetState(State.OPEN);
    }

    public void SetClose()
    {
        SetState(State.CLOSE);
    }
    public void SetNoneCloseEnd()
    {
        SetState(State.NONE_CLOSE_END);
    }
    /// <summary>
    /// Plain delayed transition; unlike the two-argument SetState, it finishes the current state
    /// only when the delay ends.
    /// </summary>
    private IEnumerator SetStateCoroutine(State nextState, float delay = 0)
    {

        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        SetState(nextState);
    }



    public void SetTextActive(bool active)
    {
        foreach (NGUILabel nLabel in textList)
            nLabel.gameObject.SetActive(active);
    }

    /// <summary>
    /// Shows lockSp when lockFlg is false and unlockSp when it is true; the argument is not read.
    /// </summary>
    public void SetViewUnLock(bool unlockView)
    {
        lockSp.gameObject.SetActive(!lockFlg);
        unlockSp.gameObject.SetActive(lockFlg);
    }

    /// <summary>
    /// Plays only the effect and sound, without notifying the listener.
    /// </summary>
    public void SelectEffectOn()
    {
        selectEffectObj.SetActive(true);
        StartCoroutine(Util.DelaySetActive(selectEffectObj, false, 0.5f));
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0);
        }
    }

    /// <summary>
    /// Raises clearSp's sorting order by 50 while it animates and restores it after 0.4 s. The icon
    /// starts at 2x, fades in over 0.2 s, then shrinks to 0.6x over 0.3 s. The whole coroutine
    /// takes 0.5 s.
    /// </summary>
    public IEnumerator StartClearAnimetion()
    {
        SpriteRenderer cSprite = clearSp;
        cSprite.sortingOrder += 50;

        clearSp.gameObject.SetActive(true);
        clearSp.transform.localScale = Vector3.one * 2.0f;
        MyTween tween = MyTween.Add(clearSp.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
        tween.Fade(0.0f, 1.0f, null );

        yield return new WaitForSeconds(0.2f);
        tween = MyTween.Add(clearSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
        tween.Scale(Vector3.one * 0.6f, new MyTween.Easing(MyTween.EaseBackIn));

        yield return new WaitForSeconds(0.2f);

        cSprite = clearSp;
        cSprite.sortingOrder -= 50;

        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_BOARD, 0, 0, 1, 0, 0);
        }
        yield return new WaitForSeconds(0.1f);

    }

    /// <summary>
    /// The icon shrinks from 2x to 1x after fading in, holds for 0.5 s, then starts the repeating
    /// fade cycle of SpriteFadeOut.
    /// </summary>
    public IEnumerator StartNewAnimetion()
    {
        newSp.gameObject.SetActive(true);
        newSp.transform.localScale = Vector3.one * 2.0f;
        MyTween tween = MyTween.Add(newSp.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
        tween.Fade(0.0f, 1.0f, null);

        yield return new WaitForSeconds(0.2f);

        tween = MyTween.Add(newSp.gameObject, 0.3f, 0.0f, MyTween.Loop.ONCE);
        tween.Scale(Vector3.one * 1.0f, new MyTween.Easing(MyTween.EaseBackIn));

        yield return new WaitForSeconds(0.3f);

        yield return new WaitForSeconds(0.5f);

        SpriteFadeOut(newSp);
    }

    /// <summary>
    /// Shows the transition object for one second in place of the lock sprite, then shows the
    /// unlock sprite; lockFlg is not changed.
    /// </summary>
    public IEnumerator StartUnlockAnimetion()
    {
        lockSp.gameObject.SetActive(false);
        lock2UnlockObj.gameObject.SetActive(true);

        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_EQUIP, 0, 0, 1, 0, 0);
        }

        yield return new WaitForSeconds(1.0f);

        lock2UnlockObj.gameObject.SetActive(false);

        unlockSp.gameObject.SetActive(true);
    }

    // コンテナ生成
    public static QuestSelectSectionContainer2 CreateObject(GameObject parent, QuestMainMasterData.SectionData questData, EventListner listner, int index, bool stateIconViewFlg = true)
    {
        // Init must precede SetData, and index must be set before SetData reads it.
        QuestSelectSectionContainer2 obj = _CreateObject(parent, index);
        obj.Init();
        obj.listner = listner;
        obj.index = index;
        obj.SetData(questData, stateIconViewFlg);
        return obj;
    }

    /// <summary>
    /// Same steps as the main overload; the event SetData reads index, so it is assigned first.
    /// </summary>
    public static QuestSelectSectionContainer2 CreateObject(GameObject parent, QuestEventMasterData.SectionData questData, EventListner listner, int index, bool stateIconViewFlg = true)
    {
        QuestSelectSectionContainer2 obj = _CreateObject(parent, index);
        obj.Init();
        obj.index = index;
        obj.listner = listner;
        obj.SetData(questData, stateIconViewFlg);
        return obj;
    }

    private static QuestSelectSectionContainer2 _CreateObject(GameObject parent, int index)
    {
        string path = "Prefabs/SceneQuestSelect/QuestSelectSectionContainer2";

        GameObject obj = Instantiate(Resources.Load(path), new Vector3(0f, 0f, -1f), parent.transform.localRotation) as GameObject;

        Vector3 pos = obj.transform.localPosition;
        Quaternion quat = obj.transform.localRotation;
        Vector3 scl = obj.transform.localScale;
        obj.transform.parent = parent.transform;
        // Places the new row at its slot, e.g. index 0 at (-3, -115) added to the prefab's own
        // local position.
        obj.transform.localPosition = pos + new Vector3(-3, -115 - (OFFSET_POS_Y * index), 0);
        obj.transform.localRotation = quat;
        obj.transform.localScale = scl;

        QuestSelectSectionContainer2 container = obj.GetComponent<QuestSelectSectionContainer2>();

        return container;
    }

    /// <summary>
    /// Started after a tap so the listener is told only after the 0.3 s delay.
    /// </summary>
    private IEnumerator OnEventSelectSectionDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        // コンテナがタッチされた
        listner.OnEventSelectSection(index);
    }


    /// <summary>
    /// SpriteFadeIn and SpriteFadeOut chain through OnFinish: fade out over 0.2 s after a 2 s
    /// delay, then fade back in over 1 s after 0.2 s, repeating while the tweens finish.
    /// </summary>
    private void SpriteFadeIn(SpriteRenderer spRenderer)
    {
        MyTween tween = MyTween.Add(spRenderer.gameObject, 1.0f, 0.2f, MyTween.Loop.ONCE);
        tween.Fade(1.0f, null);
        tween.OnFinish += () => SpriteFadeOut(spRenderer);
    }
    private void SpriteFadeOut(SpriteRenderer spRenderer)
    {
        MyTween tween = MyTween.Add(spRenderer.gameObject, 0.2f, 2.0f, MyTween.Loop.ONCE);
        tween.Fade(0.0f, null);
        tween.OnFinish += () => SpriteFadeIn(spRenderer);
    }

    /// <summary>
    /// Handles release. Without a drag it counts as a tap, whatever the state. It disables the
    /// collider so the row takes no more taps until START or OPEN finishes again, plays feedback,
    /// and reports the index after 0.3 s.
    /// </summary>
    private void OnButtonEventSectionSelect(GameObject _go)
    {
        if (!dragFlg)
        {
            //クリックが終わった
            coll.enabled = false;
            if (GlobalData.Get().soundManager != null)
            {
                GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0, 0, 1, 0, 0);
            }
            selectEffectObj.SetActive(true);
            StartCoroutine(Util.DelaySetActive(selectEffectObj, false, 0.5f));

            StartCoroutine(OnEventSelectSectionDelay(0.3f));
        }
        else if (state == State.WAIT)
        {
            // Ends a drag: the listener is told, and the collider's size and centre are restored
            // because OnEventDragStartSection is handed the collider.
            listner.OnEventSectionUp();
            dragFlg = false;
            dragValue = 0.0f;
            coll.size = COLLIDER_SIZE;
            coll.center = Vector2.zero;
        }
    }

    private void OnEventClick(GameObject go)
    {
        if (state != State.WAIT)
        {
            return;
        }
        // Clears accumulated motion so drag detection starts from zero.
        dragValue = 0f;
    }

    private void OnEventDrag(GameObject go, Vector2 delta)
    {
        if (state != State.WAIT)
        {
            return;
        }

        if (dragFlg)
        {
            listner.OnEventSectionDrag(delta);
        }
        else
        {
            // Only horizontal motion counts. For example, deltas of 6, 5 and 4 reach 15 and turn
            // the gesture into a drag on the third event.
            dragValue += delta.x;

            if (dragValue >= 15f || dragValue <= -15f)
            {
                dragFlg = true;
                // From here on, later drag deltas go straight to the listener.
                listner.OnEventDragStartSection(index, coll);
            }
        }
    }

    private void OnEventHover(GameObject go, bool hover)
    {
        if (state != State.WAIT)
        {
            return;
        }

        // Leaving the collider during a drag ends the drag, the same as a release.
        if (dragFlg && !hover)
        {
            OnButtonEventSectionSelect(go);
        }
    }
}

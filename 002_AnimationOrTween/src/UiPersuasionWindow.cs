/*
 * Runs a persuasion panel that slides an ally and an enemy portrait and info plate onto the
 * screen. It shows the enemy's forecast attack, hit and critical against the ally, a success
 * percentage and an optional gold offer, then reports the player's choice to the game manager.
 * open() positions everything and starts the tweens, Update advances an integer state machine on
 * timers and child windows, and setState runs each state's entry work, such as building the
 * buttons or tearing down the labels. Labels are built only after the opening wait, once
 * damageKeisan has filled the forecast values. The outcome is read back through
 * checkPersuasionSuccess, getGoldUseFlag and createPersuasionAdvData, which fills a scripted event
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiPersuasionWindow : MonoBehaviour {
  /// <summary>
  /// Values held in state; Update polls the current one each frame, and setState is the path that
  /// also runs each state's exit and entry work.
  /// </summary>
  public const int STATE_NON = 0;
  public const int STATE_OPEN = 1;
  public const int STATE_WAIT = 2;
  public const int STATE_CLOSE = 3;
  public const int STATE_DECISION = 4;
  public const int STATE_DECISION_UNIT_INFO_ALLY = 5;
  public const int STATE_DECISION_UNIT_INFO_ENEMY = 6;
  public const int STATE_GOLD_BUY_WINDOW_CONFIRM = 7;
  public const int STATE_GOLD_BUY_WINDOW_WAIT = 8;
  public const int STATE_WAIT_TIME = 9;

  /// <summary>
  /// Public and starts at STATE_NON; writing it directly skips the work that setState does on exit
  /// and entry.
  /// </summary>
  public int state = 0;

  /// <summary>
  /// Horizontal shift from a 640-wide layout, computed as -screenWidth/2 + 320, e.g. 0 at width 640
  /// and -160 at width 960; ally-side elements subtract it and enemy-side elements add it, which
  /// pushes the two sides apart on wider screens.
  /// </summary>
  float screenAdjustX;

  GameObject PlayerObject;
  GameObject EnemyObject;
  GameObject infoWindow;
  GameObject infoWindow_2;
  GameObject bgObiObject;

  /// <summary>
  /// Resting x of the two info panels, with the screen shift already applied in Start; open and
  /// close slide the panels 500 units outward from these values.
  /// </summary>
  float playerBaseX;
  float enemyBaseX;

  UiUnitCommandButton buttonDecision;
  UiUnitCommandButton buttonCancel;

  GameObject buttonUnitInfoDecisionAlly;
  GameObject buttonUnitInfoDecisionEnemy;

  GameObject buttonGoldUseDecision;

  GameObject buttonGoldUseLabel_1;
  GameObject buttonGoldUseLabel_2;

  /// <summary>
  /// Which button ended the window: 0 for decision, 1 for cancel, -1 after close(); the close
  /// branch of Update reports only 0 and 1 to the game manager.
  /// </summary>
  int buttonOnId;

  GameObject touchArea;

  GameObject goldUseButton;

  SpriteRenderer advChara_1;
  SpriteRenderer advChara_2;

  /// <summary>
  /// Portrait resting x, derived the same way as playerBaseX; portraits enter from 500 units out
  /// and leave to 533.3333 units out.
  /// </summary>
  float charaBaseX_1;
  float charaBaseX_2;

  int drawAttack_1;
  int drawHit_1;
  int drawCritical_1;

  /// <summary>
  /// Enemy-against-ally forecast written by damageKeisan and read by createText, so they must be
  /// set before the labels are built.
  /// </summary>
  int drawAttack_2;
  int drawHit_2;
  int drawCritical_2;

  UnitObject unitAlly;
  UnitObject unitEnemy;

  /// <summary>
  /// Ally and enemy marker plates; the Right pair sits under the ally panel and the Left pair under
  /// the enemy panel, and setAttributePlate shows at most one plate of each pair.
  /// </summary>
  GameObject plateLeft_P;
  GameObject plateLeft_E;
  GameObject plateRight_P;
  GameObject plateRight_E;

  static int LOT_AMOUNT_MAX = 100;
  int persuasionParcent;
  public int persuationMoney;
  /// <summary>
  /// goldUseFlag flips with the gold button and each open() resets it to false; while it is set,
  /// the shown rate is 100% and checkPersuasionSuccess returns true without a draw.
  /// </summary>
  bool goldUseFlag;
  bool goldUseCanFlag;

  /// <summary>
  /// Public fields passed by reference to Util.RandamManagementLots, so whatever that call writes
  /// here carries over to the next check; lotAmountHitPoint starts at -1.
  /// </summary>
  public int lotAmount;
  public int lotAmountHitPoint = -1;

  GameObject allyHpGauge;
  GameObject enemyHpGauge;

  /// <summary>
  /// Every SpriteRenderer that setLayer finds under this object, filled once in Start.
  /// </summary>
  List<SpriteRenderer> spriteRendererList;

  /// <summary>
  /// Vertical anchor for the root, the buttons and every label.
  /// </summary>
  float baseY;

  /// <summary>
  /// State that STATE_WAIT_TIME switches to when its timer ends.
  /// </summary>
  int nextState;

  SelectWindow selectWindow;

  JemBuyListWindow jemBuyListWindow;

  WaitTimeObject waitTime;

  NGUIFadeObject nguiFade;

  /// <summary>
  /// Label positions indexed by the order labels are added to textList. Rows 0-7 are the ally
  /// labels and rows 8-15 the matching enemy labels, shifted by screenAdjustX in opposite
  /// directions. Rows 16-21 hold the probability, info, gold and three gold-offer labels, placed
  /// with no horizontal shift. Changing the add order in createText misplaces labels.
  /// </summary>
  static float[,] textPosition = {
    {68, -92},
    {235, -98},

    {215, -126}, {215, -134},// 左ひょー最大　攻撃
    {124,-170}, {260, -170}, {124, -201},
    {298,-214},// 左移動　

    {-200, -92},
    {-235, -98},

    {-110, -126}, {-110, -134},// 左ひょー最大　攻撃
    {-192,-170}, {-54, -170}, {-54, -201},

		{-298,-214},// 左移動　

    { -233f, -330f}, // 説得確立
    { 0, -254f}, // 所持金額
    { -6, -349f},
    {-124, -304},
    {-117, -304},
    {-108, -304},

    {141f, -351}
  };

  NGUILabel textUnitName_1;
  NGUILabel textUnitLevel_1;
  NGUILabel textUnitHp_1;
  NGUILabel textUnitHpMax_1;
  NGUILabel textUnitAttack_1;
  NGUILabel textUnitHit_1;
  NGUILabel textUnitCritical_1;
  NGUILabel textUnitMove_1;

  NGUILabel textUnitAttribute_1;

  NGUILabel textUnitName_2;
  NGUILabel textUnitLevel_2;
  NGUILabel textUnitHp_2;
  NGUILabel textUnitHpMax_2;
  NGUILabel textUnitAttack_2;
  NGUILabel textUnitHit_2;
  NGUILabel textUnitCritical_2;
  NGUILabel textUnitMove_2;

  NGUILabel textUnitAttribute_2;

  NGUILabel textPersuasionInfo;
  NGUILabel textPersuasionProbability;

  NGUILabel textGold;
  NGUILabel textGoldInfo_1;
  NGUILabel textGoldInfo_2;
  NGUILabel textGoldInfo_3;

  NGUILabel textGoldUseButtonLabel;

  /// <summary>
  /// Owns every label that createText makes; the labels are parented to the shared uiPanel, not
  /// this object, so entering STATE_CLOSE destroys them through this list.
  /// </summary>
  List<NGUILabel> textList;

  // ---------------------------------------------------------------
  // adv

  /// <summary>
  /// Starts this instance.
  /// </summary>
  void Start () {
    // -screenHeight/2 + 507 keeps the root 507 units above the bottom edge, e.g. 27 on a screen
    // 960 high.
    baseY = -1 * GlobalData.Get().screenHeight/2f + 507f;
    Util.set_y(this.gameObject, baseY);
  	
    screenAdjustX = -1 * GlobalData.Get().screenWidth/2f + 320f; 
    // spriteRenderer adjust
    spriteRendererList = new List<SpriteRenderer>();

    // The list must exist before this recursive walk, which adds to it.
    setLayer(this.transform);

    // Child names here and below must match the hierarchy; FindChild returns null for a missing
    // name, and the following .gameObject then throws.
    PlayerObject = transform.FindChild("charaInfoWindowAlly").gameObject;
    EnemyObject = transform.FindChild("charaInfoWindowEnemy").gameObject;
    touchArea = transform.FindChild("touchArea").gameObject;

    // Removes the screen shift from the authored x, e.g. an authored x of 200 at width 960 gives
    // 360.
    playerBaseX = PlayerObject.transform.localPosition.x - screenAdjustX;
    enemyBaseX = EnemyObject.transform.localPosition.x + screenAdjustX;

    GameObject go1 = PlayerObject.transform.FindChild("plate").gameObject;
    GameObject go2 = EnemyObject.transform.FindChild("plate").gameObject;

    plateLeft_P = go2.transform.FindChild("PLAYER").gameObject;
    plateLeft_E = go2.transform.FindChild("ENEMY").gameObject;
    plateRight_P = go1.transform.FindChild("PLAYER").gameObject;
    plateRight_E = go1.transform.FindChild("ENEMY").gameObject;

    advChara_1 = (SpriteRenderer)transform.FindChild("charaAlly").GetComponent("SpriteRenderer");
    advChara_2 = (SpriteRenderer)transform.FindChild("charaEnemy").GetComponent("SpriteRenderer");

    charaBaseX_1 = advChara_1.transform.localPosition.x - screenAdjustX;
    charaBaseX_2 = advChara_2.transform.localPosition.x + screenAdjustX;

    allyHpGauge = PlayerObject.transform.FindChild("hpGauge").gameObject;
    enemyHpGauge = EnemyObject.transform.FindChild("hpGauge").gameObject;

    Transform t = PlayerObject.transform.FindChild("unitInfoButton");
    Transform t2 = EnemyObject.transform.FindChild("unitInfoButton");

    // Both info buttons fire on release and lead through setWaitState to the status display for
    // their unit.
    MyEventListener.Get(t.gameObject).onUp = charaDetailButtonAllyUp;
    MyEventListener.Get(t2.gameObject).onUp = charaDetailButtonEnemyUp;

    buttonUnitInfoDecisionAlly = t.FindChild("decision").gameObject;
    buttonUnitInfoDecisionEnemy = t2.FindChild("decision").gameObject;
 
    bgObiObject = transform.FindChild("persuasion_2").gameObject;

    infoWindow = transform.FindChild("infoWindow").gameObject;
    infoWindow_2 = transform.FindChild("infoWindow_2").gameObject;

    goldUseButton = infoWindow.transform.FindChild("goldUseButton").gameObject;
    // Toggles the gold offer; the cost is checked only when the decision button is pressed.
    MyEventListener.Get(goldUseButton).onUp = onGoldUseButton;

    buttonGoldUseDecision = goldUseButton.transform.FindChild("decision").gameObject;

    buttonGoldUseLabel_1 = goldUseButton.transform.FindChild("label_1").gameObject;
    buttonGoldUseLabel_2 = goldUseButton.transform.FindChild("label_2").gameObject;
  }

  void Update() {
    // Opening: after the timer from open() ends, computes the forecast before building the labels,
    // because createText prints the forecast values.
    if (state == STATE_OPEN) {
      if (waitTime != null && waitTime.checkWaitTime()) {
        damageKeisan();
        createText();
        setState(STATE_WAIT);

        // Dropped once used; every timed state that follows creates a fresh timer on entry.
        waitTime = null;
      }
    } else if (state == STATE_CLOSE) {
      if (waitTime != null && waitTime.checkWaitTime()) {
        // 判断
        if (buttonOnId == 0) {
          GlobalData.Get().gameManager.uiPersuasionDecition();
        } else if (buttonOnId == 1) {
          GlobalData.Get().gameManager.uiPersuasionCancel();
        }
        // Objects are hidden only after the close timer, so the slide-out tweens started on
        // entering STATE_CLOSE can play first.
        advChara_1.gameObject.SetActive(false);
        advChara_2.gameObject.SetActive(false);
        PlayerObject.SetActive(false);
        EnemyObject.SetActive(false);
        infoWindow.SetActive(false);
        infoWindow_2.SetActive(false);
        bgObiObject.SetActive(false);

        setState(STATE_NON);
      }
    } else if (state == STATE_DECISION) {
      // Waits on its own timer and then takes the common close path, so a decision and a cancel
      // end the same way except for buttonOnId.
      if (waitTime != null && waitTime.checkWaitTime()) {
        setState(STATE_CLOSE);
      }
    } else if (state == STATE_DECISION_UNIT_INFO_ALLY) {

    } else if (state == STATE_DECISION_UNIT_INFO_ENEMY) {

    } else if (state == STATE_GOLD_BUY_WINDOW_CONFIRM) {
      // Confirm dialog: button 0 opens the purchase list; any other answer returns to waiting,
      // where the dimming fade is removed.
      if (selectWindow.checkFinish()) {
        if (selectWindow.getSelectButton() == 0) {
          setState(STATE_GOLD_BUY_WINDOW_WAIT);
        } else {
          setState(STATE_WAIT);
        }
      }

    } else if (state == STATE_GOLD_BUY_WINDOW_WAIT) {

      // Returning to STATE_WAIT refreshes the shown gold from the hand total, so a purchase shows
      // before the decision is pressed again.
      if (jemBuyListWindow.isFinished()) {
        setState(STATE_WAIT);
      }

    } else if (state == STATE_WAIT_TIME) {
        // No null check is needed here, because entering this state always creates the timer.
        if (waitTime.checkWaitTime()) {
          setState(nextState);
        }
    }
  }

  /// <summary>
  /// Runs the exit work of the old state, then stores the new state and runs its entry work;
  /// STATE_WAIT is the only state with exit work, which turns touchArea off.
  /// </summary>
  void setState(int _state) {
    if (state == STATE_NON) {
    } else if (state == STATE_OPEN) {
    } else if (state == STATE_WAIT) {
      touchArea.SetActive(false);
    } else if (state == STATE_CLOSE) {
    } else if (state == STATE_GOLD_BUY_WINDOW_CONFIRM) {
    }

    state = _state;

    if (state == STATE_NON) {

    } else if (state == STATE_OPEN) {
      // Each entry into STATE_OPEN builds new decision and cancel buttons, parented to this window
      // and moved to baseY; a release on either one goes to the handlers below.
      buttonDecision = UiUnitCommandButton.CreateObject(this.gameObject, 5,
        -267f, -440);
      buttonDecision.setY(baseY);
      MyEventListener.Get(buttonDecision.gameObject).onUp = OnButtonDecition;
      buttonDecision.open(0.0f);

      buttonCancel = UiUnitCommandButton.CreateObject(this.gameObject, 3,
        53f, -440, true);
      buttonCancel.setY(baseY);
      MyEventListener.Get(buttonCancel.gameObject).onUp = OnButtonCancel;
      buttonCancel.open(0.0f);

    } else if (state == STATE_WAIT) {
      // A fade exists only after the gold purchase dialog; it is faded out and dropped so that a
      // second dialog makes a new one.
      if (nguiFade != null) {
        nguiFade.fadeOut(0.2f, 0.7f, 0);
        nguiFade = null;
      }

      // textGold is created only when persuationMoney is above 0.
      if (textGold != null) {
        textGold.setText("" + UserLegionData.Get().getChargeMoneyHand());
      }

      touchArea.SetActive(true);
    } else if (state == STATE_CLOSE) {

      // Closing: hides the selection highlights, destroys the labels, starts the timer that Update
      // waits on, and slides the panels and portraits back out.
      buttonUnitInfoDecisionAlly.SetActive(false);
      buttonUnitInfoDecisionEnemy.SetActive(false);
      buttonGoldUseDecision.SetActive(false);

      // Null when the labels were never built, e.g. when the window closes before the opening
      // timer ends.
      if (textList != null) {
        for (int i = 0; i < textList.Count; i++) {
          Destroy(textList[i].gameObject);
        }
        textList.Clear();
        textList = null;
      }

      waitTime = WaitTimeObject.startTime(0.4f);

      MyTween.Add(PlayerObject, 0.3f, 0f, MyTween.Loop.ONCE)
        .Move(new Vector2(playerBaseX + 500f, PlayerObject.transform.localPosition.y));

      MyTween.Add(EnemyObject, 0.3f, 0f, MyTween.Loop.ONCE)
        .Move(new Vector2(enemyBaseX - 500f, EnemyObject.transform.localPosition.y));

      MyTween.Add(advChara_1.gameObject, 0.3f, 0f, MyTween.Loop.ONCE)
        .Move(new Vector2(charaBaseX_1 + 533.3333f, advChara_1.transform.localPosition.y));

      MyTween.Add(advChara_2.gameObject, 0.3f, 0f, MyTween.Loop.ONCE)
        .Move(new Vector2(charaBaseX_2 - 533.3333f, advChara_2.transform.localPosition.y));

      // Only the active info window is shrunk; open() enables exactly one of the two.
      if (infoWindow.activeSelf) {
        MyTween.Add(infoWindow, 0.3f, 0f, MyTween.Loop.ONCE)
          .Scale(new Vector2(0f,0f));
      }
      if (infoWindow_2.activeSelf) {
        MyTween.Add(infoWindow_2, 0.3f, 0f, MyTween.Loop.ONCE)
          .Scale(new Vector2(0f,0f));
      }

      MyTween.Add(bgObiObject, 0.2f, 0, MyTween.Loop.ONCE)
        .Scale(new Vector2(1f,0f));

      // The references are cleared after cancel, so later null checks skip these buttons.
      if (buttonDecision != null) {
        buttonDecision.cancel();
        buttonDecision = null;
      }

      if (buttonCancel != null) {
        buttonCancel.cancel();
        buttonCancel = null;
      }

    } else if (state == STATE_DECISION) {
      waitTime = WaitTimeObject.startTime(0.4f);
    } else if (state == STATE_DECISION_UNIT_INFO_ALLY) {
      // Hides the tapped highlight and passes the unit to the game manager's status display.
      buttonUnitInfoDecisionAlly.SetActive(false);
      GlobalData.Get().gameManager.uiStatusInfoButton(unitAlly);
    } else if (state == STATE_DECISION_UNIT_INFO_ENEMY) {
      buttonUnitInfoDecisionEnemy.SetActive(false);
      GlobalData.Get().gameManager.uiStatusInfoButton(unitEnemy);
    } else if (state == STATE_GOLD_BUY_WINDOW_CONFIRM) {
      // Reached when gold use is on but the hand holds less than persuationMoney; the fade dims
      // the panel behind the dialog until STATE_WAIT removes it.
      selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, "説得に必要な金塊が足りません\n購入しますか？", false, false);
      nguiFade = NGUIFadeObject.CreateObject(GlobalData.Get().uiPanel.gameObject);
      nguiFade.fadeIn(0.3f, 0f, 0.7f);

    } else if (state == STATE_GOLD_BUY_WINDOW_WAIT) {
      jemBuyListWindow = JemBuyListWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, null, true);
      jemBuyListWindow.SetStart(true);
    } else if (state == STATE_WAIT_TIME) {
      waitTime = WaitTimeObject.startTime(0.5f);
    }
  }

  /// <summary>
  /// Delays entry into _nextState by the STATE_WAIT_TIME timer, while the tapped highlight stays
  /// visible.
  /// </summary>
  void setWaitState(int _nextState) {
    nextState = _nextState;
    setState(STATE_WAIT_TIME);
  }

  // adv --------------------------------------------------------------------------------

  void createText() {
    // 表示オブジェクト作成
    textList = new List<NGUILabel>();

    // 左側 ----------

    textUnitName_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unitAlly.getParamShortName(), 0, 0, 0);
    // Labels are added in a fixed order: the ally's name, level, HP, max HP, attack, hit, critical
    // and move, then the enemy's in the same order, so textPosition row i and row i+8 line up. The
    // ally's attack, hit and critical show a dash, because only the enemy's forecast is computed.
    textUnitName_1.setWidth(400);
    textUnitName_1.setFontSize(20);
    textUnitName_1.setFontColor(1);
    textList.Add(textUnitName_1);

    textUnitLevel_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unitAlly.getParamLevel(), 0, 0, 0);
    textUnitLevel_1.setWidth(150);
    textUnitLevel_1.setFontSize(18);
    textUnitLevel_1.setFontColor(1);
    textList.Add(textUnitLevel_1);

    textUnitHp_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, ""+ unitAlly.hpNow, 0, 0, 1);
    textUnitHp_1.setWidth(150);
    textUnitHp_1.setFontSize(32);
    textUnitHp_1.setEffectOutline(Color.black);
    textUnitHp_1.setFontColor(1);
    textUnitHp_1.gameObject.AddComponent<MyLabelFlashEffect>();
    textList.Add(textUnitHp_1);

    textUnitHpMax_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/" + unitAlly.getParamHpMax(), 0, 0, 0);
    textUnitHpMax_1.setWidth(150);
    textUnitHpMax_1.setFontSize(24);
    textUnitHpMax_1.setEffectOutline(Color.black);
    textUnitHpMax_1.setFontColor(1);
    textUnitHpMax_1.gameObject.AddComponent<MyLabelFlashEffect>();
    textList.Add(textUnitHpMax_1);

    textUnitAttack_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "-", 0, 0, 2);
    textUnitAttack_1.setWidth(150);
    textUnitAttack_1.setFontSize(24);
    textUnitAttack_1.setFontColor(1);
    textList.Add(textUnitAttack_1);

    textUnitHit_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "-", 0, 0, 2);
    textUnitHit_1.setWidth(150);
    textUnitHit_1.setFontSize(24);
    textUnitHit_1.setFontColor(1);
    textList.Add(textUnitHit_1);

    textUnitCritical_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "-", 0, 0, 2);
    textUnitCritical_1.setWidth(150);
    textUnitCritical_1.setFontSize(24);
    textUnitCritical_1.setFontColor(1);
    textList.Add(textUnitCritical_1);

    textUnitMove_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unitAlly.getParamMoveDraw(), 0, 0, 2);
    textUnitMove_1.setWidth(150);
    textUnitMove_1.setFontSize(26);
    textUnitMove_1.setEffectOutline(Color.black);
    textUnitMove_1.setFontColor(1);
    textList.Add(textUnitMove_1);

    // 右側 ------------

    textUnitName_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, unitEnemy.getParamShortName(), 0, 0, 0);
    textUnitName_2.setWidth(400);
    textUnitName_2.setFontSize(20);
    textUnitName_2.setFontColor(1);
    textList.Add(textUnitName_2);

    textUnitLevel_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unitEnemy.getParamLevel(), 0, 0, 0);
    textUnitLevel_2.setWidth(150);
    textUnitLevel_2.setFontSize(18);
    textUnitLevel_2.setFontColor(1);
    textList.Add(textUnitLevel_2);

    textUnitHp_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, ""+ unitEnemy.hpNow, 0, 0, 1);
    textUnitHp_2.setWidth(150);
    textUnitHp_2.setFontSize(32);
    textUnitHp_2.setFontColor(1);
    textUnitHp_2.setEffectOutline(Color.black);
    textUnitHp_2.gameObject.AddComponent<MyLabelFlashEffect>();
    textList.Add(textUnitHp_2);

    textUnitHpMax_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "/" + unitEnemy.getParamHpMax(), 0, 0, 0);
    textUnitHpMax_2.setWidth(150);
    textUnitHpMax_2.setFontSize(24);
    textUnitHpMax_2.setFontColor(1);
    textUnitHpMax_2.setEffectOutline(Color.black);
    textUnitHpMax_2.gameObject.AddComponent<MyLabelFlashEffect>();
    textList.Add(textUnitHpMax_2);

    // These values come from damageKeisan, which Update runs just before this method.
    textUnitAttack_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + drawAttack_2, 0, 0, 2);
    textUnitAttack_2.setWidth(150);
    textUnitAttack_2.setFontSize(24);
    textUnitAttack_2.setFontColor(1);
    textList.Add(textUnitAttack_2);

    textUnitHit_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + drawHit_2, 0, 0, 2);
    textUnitHit_2.setWidth(150);
    textUnitHit_2.setFontSize(24);
    textUnitHit_2.setFontColor(1);
    textList.Add(textUnitHit_2);

    textUnitCritical_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + drawCritical_2, 0, 0, 2);
    textUnitCritical_2.setWidth(150);
    textUnitCritical_2.setFontSize(24);
    textUnitCritical_2.setFontColor(1);
    textList.Add(textUnitCritical_2);

    textUnitMove_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + unitEnemy.getParamMoveDraw(), 0, 0, 2);
    textUnitMove_2.setWidth(150);
    textUnitMove_2.setFontSize(26);
    textUnitMove_2.setEffectOutline(Color.black);
    textUnitMove_2.setFontColor(1);
    textList.Add(textUnitMove_2);

    // 説得確率
    textPersuasionProbability = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", 0, 0, 2);
    // Starts at the base rate; when gold is offered, setGoldUseText below sets the text again.
    textPersuasionProbability.setFontColor(1);
    textPersuasionProbability.setEffectOutline(Color.black);
    textPersuasionProbability.setFontSize(26);
    textPersuasionProbability.setWidth(300);
    textPersuasionProbability.setText("" + persuasionParcent + "%");
    textList.Add(textPersuasionProbability);

    // 文章
    textPersuasionInfo = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "説得に成功すると仲間にすることができます", 0, 0, 2);
    textPersuasionInfo.setFontColor(1);
    textPersuasionInfo.setEffectOutline(Color.black);
    textPersuasionInfo.setFontSize(22);
    textPersuasionInfo.setWidth(640);
    textList.Add(textPersuasionInfo);

    // Gold labels exist only when gold can be offered; they take textList indices 18-21, so
    // textPosition rows 18-21 are read only in this case.
    if (persuationMoney > 0) {
      // 所持金
      textGold = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + UserLegionData.Get().getChargeMoneyHand(), 0, 0, 1);
      textGold.setFontColor(1);
      textGold.setEffectOutline(Color.black);
      textGold.setFontSize(26);
      textGold.setWidth(150);
      textList.Add(textGold);

      // gold
      textGoldInfo_1 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "金塊を", 0, 0, 1);
      textGoldInfo_1.setFontColor(Color.yellow);
      textGoldInfo_1.setEffectOutline(Color.black);
      textGoldInfo_1.setFontSize(16);
      textGoldInfo_1.setWidth(400);
      textList.Add(textGoldInfo_1);

      textGoldInfo_2 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "" + persuationMoney, 0, 0, 2);
      textGoldInfo_2.setFontColor(5);
      textGoldInfo_2.setEffectOutline(Color.black);
      textGoldInfo_2.setFontSize(18);
      textGoldInfo_2.setWidth(400);
      textList.Add(textGoldInfo_2);

      textGoldInfo_3 = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "個使用する事で成功確率を100%にできます", 0, 0, 0);
      textGoldInfo_3.setFontColor(Color.yellow);
      textGoldInfo_3.setEffectOutline(Color.black);
      textGoldInfo_3.setFontSize(16);
      textGoldInfo_3.setWidth(400);
      textList.Add(textGoldInfo_3);

      // goldUseFlag is false after open(), so this shows the base rate and the gold button's
      // second label.
      setGoldUseText(goldUseFlag);
    }

    // Example with screenAdjustX at -160 (width 960): the ally name from row 0 lands at x 68+160 =
    // 228 and the enemy name from row 8 at -200-160 = -360; both y values add baseY.
    for (int i = 0; i < 8; i++) {
      textList[i].setXY(textPosition[i, 0] - screenAdjustX, baseY + textPosition[i, 1]);
      textList[i + 8].setXY(textPosition[i + 8, 0] + screenAdjustX, baseY + textPosition[i + 8, 1]);
    }

    // The remaining labels, 18 or 22 in total depending on the gold offer, use their rows
    // unchanged.
    for (int i = 16; i < textList.Count; i++) {
      textList[i].setXY(textPosition[i, 0], baseY + textPosition[i, 1]);
    }

    // Without the gold offer, the probability label is centred horizontally instead of using row
    // 16's x.
    if (persuationMoney <= 0) {
      textPersuasionProbability.setXY(0f, baseY + -330f);
    }
  }

  /// <summary>
  /// Swaps the rate text and which of the gold button's two labels is shown; it needs
  /// textPersuasionProbability, which only createText creates.
  /// </summary>
  void setGoldUseText(bool _useFlag) {
    if (_useFlag) {
      textPersuasionProbability.setText("100%");
      buttonGoldUseLabel_1.SetActive(true);
      buttonGoldUseLabel_2.SetActive(false);
    } else {
      textPersuasionProbability.setText("" + persuasionParcent + "%");
      buttonGoldUseLabel_1.SetActive(false);
      buttonGoldUseLabel_2.SetActive(true);
    }
  }

  /// <summary>
  /// Depth-first over all descendants but not _t itself: each child's subtree is visited before the
  /// child's own renderer is checked, and every renderer found is moved to the MAP_INFO sorting
  /// layer and recorded.
  /// </summary>
  void setLayer(Transform _t) {
    for (int i = 0; i < _t.childCount; i++) {
      Transform t = _t.GetChild(i);

      setLayer(t);
      SpriteRenderer spriteRenderer = t.GetComponent("SpriteRenderer") as SpriteRenderer;
      if (spriteRenderer != null) {
        spriteRendererList.Add(spriteRenderer);
        spriteRenderer.sortingLayerName = "MAP_INFO";
      }
    }
  }

  /// <summary>
  /// Example: with gold use on, 3 gold in hand and persuationMoney 5, the purchase dialog opens and
  /// the window stays open; in any other case the decision is recorded and the window closes after
  /// STATE_DECISION's timer.
  /// </summary>
  void OnButtonDecition(GameObject _go) {
    if (goldUseFlag && UserLegionData.Get().getChargeMoneyHand() < persuationMoney) {
      setState(STATE_GOLD_BUY_WINDOW_CONFIRM);
    } else {
      buttonOnId = 0;
      if (buttonDecision != null) {
        // Clearing the reference keeps the STATE_CLOSE entry from cancelling the button that has
        // just played its decision.
        buttonDecision.decision(true, true);
        buttonDecision = null;
      }

      setState(STATE_DECISION);
    }
  }

  void OnButtonCancel(GameObject _go) {
    // Goes straight to STATE_CLOSE with no extra wait; Update later calls uiPersuasionCancel.
    buttonOnId = 1;
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
		}

    setState(STATE_CLOSE);
  }

  /// <summary>
  /// False only while the window is opening, waiting for input or showing a unit's status; every
  /// other state, including STATE_NON, STATE_CLOSE and the gold purchase states, counts as closed.
  /// Update takes no step in the two status states, so only a button handler or close() leaves
  /// them.
  /// </summary>
  public bool checkClose() {
    if (state == STATE_OPEN || state == STATE_WAIT ||state == STATE_DECISION_UNIT_INFO_ALLY ||state == STATE_DECISION_UNIT_INFO_ENEMY) {
      return false;
    } else {
      return true;
    }
  }

  /// <summary>
  /// Dismisses the window without a result.
  /// </summary>
  public void close() {
    buttonOnId = -1;
    if (buttonDecision != null) {
      buttonDecision.cancel();
    }

    if (buttonCancel != null) {
      buttonCancel.cancel();
    }

    setState(STATE_CLOSE);
  }

  /// <summary>
  /// Must follow Start, which looks up every object used here. Stores the units, rate and gold
  /// cost, places the panels and portraits 500 units outside their resting x and tweens them in,
  /// then enters STATE_OPEN with a 0.4 timer; labels appear only when that timer ends.
  /// </summary>
  public void open(UnitObject _ally, UnitObject _enemy, int _par, int _money) {
    unitAlly = _ally;
    unitEnemy = _enemy;

    persuasionParcent = _par;
    persuationMoney = _money;

    // 初期化
    Util.set_x(PlayerObject, playerBaseX + 500f);
    Util.set_x(EnemyObject, enemyBaseX - 500f);

    MyTween.Add(PlayerObject, 0.3f, 0f, MyTween.Loop.ONCE)
      .Move(new Vector2(playerBaseX, PlayerObject.transform.localPosition.y));

    MyTween.Add(EnemyObject, 0.3f, 0f, MyTween.Loop.ONCE)
      .Move(new Vector2(enemyBaseX, EnemyObject.transform.localPosition.y));

    PlayerObject.SetActive(true);
    EnemyObject.SetActive(true);

    infoWindow.SetActive(true);

    bgObiObject.SetActive(true);

    // キャラ画像;
    advChara_1.sprite = CharaData.getCharaSprite(_ally.getInfoCharaId());
    advChara_2.sprite = CharaData.getCharaSprite(_enemy.getInfoCharaId());

    Util.set_x(advChara_1.gameObject, charaBaseX_1 + 500f);
    Util.set_x(advChara_2.gameObject, charaBaseX_2 - 500f);

    // The ally's attribute sets the right plates on the ally panel, and the enemy's attribute sets
    // the left plates.
    setAttributePlate(unitAlly.attribute, unitEnemy.attribute);

    advChara_1.gameObject.SetActive(true);
    advChara_2.gameObject.SetActive(true);

    MyTween.Add(advChara_1.gameObject, 0.3f, 0f, MyTween.Loop.ONCE)
      .Move(new Vector2(charaBaseX_1, advChara_1.transform.localPosition.y));

    MyTween.Add(advChara_2.gameObject, 0.3f, 0f, MyTween.Loop.ONCE)
      .Move(new Vector2(charaBaseX_2, advChara_2.transform.localPosition.y));

    // Gauge x scale is the HP ratio, e.g. 30 of 40 HP gives 0.75; the float casts stop integer
    // division from rounding the ratio to 0.
    Util.set_scale(allyHpGauge, (float)unitAlly.getParamHpNow()/(float)unitAlly.getParamHpMax(), 1.24f);
    Util.set_scale(enemyHpGauge, (float)unitEnemy.getParamHpNow()/(float)unitEnemy.getParamHpMax(), 1.24f);

    goldUseFlag = false;
    bgObiObject.SetActive(true);
    // The band grows from zero height to full size through the tween below.
    Util.set_scale(bgObiObject, 1f, 0f);

    MyTween.Add(bgObiObject, 0.3f, 0, MyTween.Loop.ONCE)
      .Scale(Vector3.one);

    // A cost of zero or less shows infoWindow_2 instead of the gold offer, which matches
    // createText skipping the gold labels.
    if (persuationMoney <= 0) {
      infoWindow.SetActive(false);
      infoWindow_2.SetActive(true);
      Util.set_scale(infoWindow_2, 0f, 0f);

      MyTween.Add(infoWindow_2, 0.3f, 0, MyTween.Loop.ONCE)
        .Scale(Vector3.one);
    } else {
      infoWindow.SetActive(true);
      infoWindow_2.SetActive(false);
      Util.set_scale(infoWindow, 0f, 0f);

      MyTween.Add(infoWindow, 0.3f, 0, MyTween.Loop.ONCE)
        .Scale(Vector3.one);
    }

    waitTime = WaitTimeObject.startTime(0.4f);
    setState(STATE_OPEN);
  }

  /// <summary>
  /// Replaces the units only and rebuilds nothing on screen, although later calls to damageKeisan,
  /// createText and createPersuasionAdvData read the new units.
  /// </summary>
  public void setUnit(UnitObject _ally, UnitObject _enemy) {
    unitAlly = _ally;
    unitEnemy = _enemy;
  }

  void charaDetailButtonAllyUp(GameObject _go) {
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

    // Turning an active highlight off first makes the following SetActive(true) enable it again,
    // so its OnEnable work runs on every tap.
    if (buttonUnitInfoDecisionAlly.activeSelf){
      buttonUnitInfoDecisionAlly.SetActive(false);
    }
    buttonUnitInfoDecisionAlly.SetActive(true);
    setWaitState(STATE_DECISION_UNIT_INFO_ALLY);
  }

  void charaDetailButtonEnemyUp(GameObject _go) {
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

    if (buttonUnitInfoDecisionEnemy.activeSelf){
      buttonUnitInfoDecisionEnemy.SetActive(false);
    }
    buttonUnitInfoDecisionEnemy.SetActive(true);
    setWaitState(STATE_DECISION_UNIT_INFO_ENEMY);
  }

  void onGoldUseButton(GameObject _go) {
		if (GlobalData.Get().soundManager != null) {
		  GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}

    if (buttonGoldUseDecision.activeSelf){
      buttonGoldUseDecision.SetActive(false);
    }
    buttonGoldUseDecision.SetActive(true);

    // Each tap flips the offer and updates the shown rate at once.
    goldUseFlag = !goldUseFlag;
    setGoldUseText(goldUseFlag);
  }

  /// <summary>
  /// With gold in use, success is certain; otherwise the draw uses persuasionParcent against
  /// LOT_AMOUNT_MAX and updates lotAmountHitPoint and lotAmount by reference.
  /// </summary>
  public bool checkPersuasionSuccess() {
    if (goldUseFlag) return true;

    return Util.RandamManagementLots(persuasionParcent, LOT_AMOUNT_MAX, ref lotAmountHitPoint, ref lotAmount);
  }

  public bool getGoldUseFlag() {
    return goldUseFlag;
  }

  /// <summary>
  /// Appends a scripted sequence to dataList: each inner list is a leading int code followed by its
  /// arguments, and entries that show text carry an index into strList. Indexes count from 0, so
  /// they match strList positions only when strList starts empty. The ally and the enemy each speak
  /// three lines, and the enemy has the final line.
  /// </summary>
  public void createPersuasionAdvData(ref List<List<int>> dataList, ref List<string> strList, int _bgId, bool _successFlag) {
    // メッセージID
    int persuationMeesageIdAlly = UnitMasterData.Get(unitAlly.getParamUnitId()).persuationMeesageId;
    int persuationMeesageIdEnemy = UnitMasterData.Get(unitEnemy.getParamUnitId()).persuationMeesageId;

    // Increased once for every string added, so each text index stays paired with the string added
    // next to it.
    int strCount = 0;

    // 戦闘開始命令 ---------------------
    List<int> list = new List<int>();
    list.Add(23);
    list.Add(_bgId);
    dataList.Add(list);

    // BGM
    list = new List<int>();
    list.Add(20);
    list.Add(0); //再生するだけ
    list.Add(SoundManager.BGM_PERSUATION);
    dataList.Add(list);

    // パーティ戦闘画面開始
    list = new List<int>();
    list.Add(34);
    dataList.Add(list);

    //自軍
    list = new List<int>();
    list.Add(2);
    list.Add(0); // 内部配列のindex
    list.Add(unitAlly.getParamCharaId());// スプライトID
    list.Add(180); // 向き
    list.Add(0); // 左右
    list.Add(5); // 配置位置
    dataList.Add(list);
    //敵軍
    list = new List<int>();
    list.Add(2);
    list.Add(1); // 内部配列のindex
    list.Add(unitEnemy.getParamCharaId());// スプライトID
    list.Add(-180); // 向き
    list.Add(1); // 左右
    list.Add(5); // 配置位置
    dataList.Add(list);

    list = new List<int>();
    list.Add(10);
    dataList.Add(list);

    list = new List<int>();
    list.Add(32);
    dataList.Add(list);

    // -------------------------
    for (int i = 0; i < 3; i++) {
      // ------------------
      list = new List<int>();
      list.Add(12);
      list.Add(1);
      list.Add(strCount++); // idx
      strList.Add(unitAlly.getParamName());
      dataList.Add(list);

      // Order
      list = new List<int>();
      list.Add(9);
      list.Add(0);
      dataList.Add(list);

      list = new List<int>();
      list.Add(14);
      list.Add(strCount++);
      strList.Add(UnitLinesPersuasionData.Get.getLines(persuationMeesageIdAlly, 0 + i));
      dataList.Add(list);

      // ------------------
      list = new List<int>();
      list.Add(12);
      list.Add(0);
      list.Add(strCount++); // idx
      strList.Add(unitEnemy.getParamName());
      dataList.Add(list);

      // Order
      list = new List<int>();
      list.Add(9);
      list.Add(1);
      dataList.Add(list);

      list = new List<int>();
      list.Add(14);
      list.Add(strCount++);
      strList.Add(UnitLinesPersuasionData.Get.getLines(persuationMeesageIdEnemy, 3 + i));
      dataList.Add(list);
    }

    // ------------------
    list = new List<int>();
    list.Add(12);
    list.Add(0);
    list.Add(strCount++); // idx
    strList.Add(unitEnemy.getParamName());
    dataList.Add(list);

    // Order
    list = new List<int>();
    list.Add(9);
    list.Add(1);
    dataList.Add(list);

    list = new List<int>();
    list.Add(38);
    // strCount appears twice with the same value because only the second use increments it: it is
    // 13 after the enemy name above, so both refer to the dots string at index 13, and strCount
    // ends at 14.
    list.Add(strCount);
    list.Add(10);
    list.Add(90);
    list.Add(50);
    list.Add(0);
    list.Add(strCount++); // idx
    strList.Add("・・・・・");
    dataList.Add(list);

    // キャラ消去開始
    list = new List<int>();
    list.Add(15);
    dataList.Add(list);

    list = new List<int>();
    list.Add(33);
    dataList.Add(list);

    // パネル消去開始
    list = new List<int>();
    list.Add(35);
    dataList.Add(list);
  }

  /// <summary>
  /// Right is the ally panel's plate pair and left is the enemy panel's; an attribute that is
  /// neither ally nor enemy hides both plates on that side.
  /// </summary>
  public void setAttributePlate(int _attributeRight, int _attributeLeft) {
    if (_attributeRight == UnitObject.ATTRIBUTE_ALLY) {
      plateRight_P.SetActive(true);
      plateRight_E.SetActive(false);
    } else if (_attributeRight == UnitObject.ATTRIBUTE_ENEMY){
      plateRight_P.SetActive(false);
      plateRight_E.SetActive(true);
    } else{
      plateRight_P.SetActive(false);
      plateRight_E.SetActive(false);
    }

    if (_attributeLeft == UnitObject.ATTRIBUTE_ALLY) {
      plateLeft_P.SetActive(true);
      plateLeft_E.SetActive(false);
    } else if (_attributeLeft == UnitObject.ATTRIBUTE_ENEMY){
      plateLeft_P.SetActive(false);
      plateLeft_E.SetActive(true);
    } else{
      plateLeft_P.SetActive(false);
      plateLeft_E.SetActive(false);
    }
  }

  /// <summary>
  /// Forecasts the enemy attacking the ally: damage floored at 0, hit chance using the ally's
  /// terrain avoid bonus, and critical chance. Update runs it just before createText.
  /// </summary>
  void damageKeisan() {
    // ドローダメージ計算 左ひょー
    drawAttack_2 = MapUtil.getAttackDamage(unitEnemy, unitAlly, 0, 0, false);
    if (drawAttack_2 < 0) {
      drawAttack_2 = 0;
    }

    int emeTerrainAvoid = unitAlly.getTerrainAvoid();	// 回避補正地形

    drawHit_2 = MapUtil.getParcentBattleHit(unitEnemy, unitAlly, emeTerrainAvoid, false);

    drawCritical_2 = MapUtil.getParcentBattleCritical(unitEnemy, unitAlly,false);  
  }
}

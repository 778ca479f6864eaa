/*
 * Plays a cutscene in which a unit turns into an item or weapon, then waits for a tap and closes
 * itself. A caller runs Init once, starts a run with SetStart, and polls isFinish until the window
 * has hidden itself. Update and SetState drive a state machine: START waits 0.3 s, ANIMETION runs
 * the Animetion coroutine (about 14.5 s of timed steps), ANIMETION_WAIT waits for a tap,
 * ANIMETION_CLOSE collapses the frame for 0.6 s, and END waits 0.1 s before deactivating and
 * returning to NON. A tap during ANIMETION sets skipFlag through SetSkip, which every coroutine
 * step checks, so the sequence stops and jumps straight to closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterChangeItemAnimeWindow : MonoBehaviour
{
    private enum State
    {
        NON = 0,
        START,
        ANIMETION,
        ANIMETION_WAIT,
        ANIMETION_CLOSE,
        END
    }
    /// <summary>
    /// Unit master id of the second, mirrored unit that performs the change motion on the left
    /// side.
    /// </summary>
    private const int CEDLIC_UNIT_MST_ID = 7;  // セドリック
    /// <summary>
    /// Target size in units of the longer side of the reward icon; SetStart divides it by the
    /// sprite's larger texture dimension.
    /// </summary>
    private const float ICON_SIZE = 80.0f;

    /// <summary>
    /// The background is opened and closed by scaling only its height, between 0 here and 400 in
    /// BG_OPEN_SCALE, while the width stays 640.
    /// </summary>
    private static readonly Vector3 BG_CLOSE_SCALE = new Vector3(640.0f, 0.0f, 1.0f);
    private static readonly Vector3 BG_OPEN_SCALE = new Vector3(640.0f, 400.0f, 1.0f);

    /// <summary>
    /// The changing unit starts 200 to the right of centre and the second unit 200 to the left;
    /// each y is then offset by BattleTokenData.getUnitPosition for its class.
    /// </summary>
    private static readonly Vector3 ANIME_UNIT_INIT_POS = new Vector3(200.0f, 0.0f, 0.0f);
    private static readonly Vector3 ANIME_CEDLIC_INIT_POS = new Vector3(-200.0f, 0.0f, 0.0f);


    public CameraAdjust cameraAdjust;
    public UILabel animeResultLabel;

    // State
    private WaitTimeObject waitTime = null;
    /// <summary>
    /// NON means idle and is the only state from which SetStart accepts a new run; isFinish reports
    /// it.
    /// </summary>
    private State state = State.NON;

    // オブジェクト
    private SpriteRenderer bg = null;
    private SpriteRenderer iconSp = null;
    private ParticleSystem particle = null;             // 追加エフェクト
    private ParticleSystem particle2 = null;            // メイン背景エフェクト1
    private GameObject particle3Parent = null;          // メイン背景エフェクト2 - 1~2
    private ParticleSystem particle3_1 = null;          // メイン背景エフェクト2 - 1
    private ParticleSystem particle3_2 = null;          // メイン背景エフェクト2 - 2
    private ParticleSystem particle4 = null;            // 広がるエフェクト
    private GameObject objects = null;
    private SpriteRenderer lightEffectSp = null;

    /// <summary>
    /// animeUnit is the unit being changed, animeUnit2 the second unit from CEDLIC_UNIT_MST_ID, and
    /// animeUnit3 a second copy of animeUnit kept off screen until it is used for the
    /// scale-and-fade effect.
    /// </summary>
    private BattleUnitObject animeUnit = null;
    private BattleUnitObject animeUnit2 = null;
    private BattleUnitObject animeUnit3 = null;        // ジェム前後判定
    /// <summary>
    /// Cleared when ANIMETION starts and when END finishes.
    /// </summary>
    private bool animetionEndFlag = false;

    /// <summary>
    /// Class and chara ids of the unit being changed, stored by SetStart and read when Animetion
    /// creates animeUnit and animeUnit3; -1 until the first run.
    /// </summary>
    private int classId = -1;
    private int charaId = -1;

    private GameObject lineUpObject = null;
    private GameObject lineDownObject = null;

    public AdvGear advGear = null;
    private GameObject advGearTopObject = null;
    private GameObject advGearBottomObject = null;

    public NGUILabel skipText = null;
    /// <summary>
    /// Set only by SetSkip and reset by InitAnimetion; each step of Animetion stops once it is
    /// true.
    /// </summary>
    private bool skipFlag = false;
    /// <summary>
    /// skipTextFadeFlag and skipTextFadeTime hold the pause between two fades of the skip hint,
    /// which Update checks every frame.
    /// </summary>
    private bool skipTextFadeFlag = false;
    private WaitTimeObject skipTextFadeTime = null;
    private MyTween skipTextMyTween = null;

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Every lookup here needs children with these exact names under this object, Objects or
        // advGear; a missing one throws here, so Init must run before SetStart.
        bg = transform.FindChild("bg").gameObject.GetComponent<SpriteRenderer>();

        objects = transform.FindChild("Objects").gameObject;
        iconSp = objects.transform.FindChild("iconSp").gameObject.GetComponent<SpriteRenderer>();

        lightEffectSp = objects.transform.FindChild("LightEffectSp").gameObject.GetComponent<SpriteRenderer>();

        particle = objects.transform.FindChild("Particle").gameObject.GetComponent<ParticleSystem>();
        // Each particle renderer is given a named sorting layer here so the effects draw on it;
        // particle4 alone goes on Battle rather than BattleEffect.
        particle.renderer.sortingLayerName = "BattleEffect";
        particle2 = objects.transform.FindChild("Particle2").gameObject.GetComponent<ParticleSystem>();
        particle2.renderer.sortingLayerName = "BattleEffect";
        particle3Parent = objects.transform.FindChild("Particle3Parent").gameObject;
        particle3_1 = particle3Parent.transform.FindChild("Particle3_1").gameObject.GetComponent<ParticleSystem>();
        particle3_1.renderer.sortingLayerName = "BattleEffect";
        particle3_2 = particle3Parent.transform.FindChild("Particle3_2").gameObject.GetComponent<ParticleSystem>();
        particle3_2.renderer.sortingLayerName = "BattleEffect";
        particle4 = objects.transform.FindChild("Particle4").gameObject.GetComponent<ParticleSystem>();
        particle4.renderer.sortingLayerName = "Battle";

        lineUpObject = transform.FindChild("LineUp").gameObject;
        lineDownObject = transform.FindChild("LineDown").gameObject;

        advGearTopObject = advGear.transform.FindChild("GearTop").gameObject;
        advGearBottomObject = advGear.transform.FindChild("GearBottom").gameObject;

        // The collider is stretched to the full screen so that a tap anywhere reaches OnTouchEvent
        // through the onUp listener.
        BoxCollider2D boxCollider = gameObject.GetComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(DefineData.SCREEN_WIDTH, DefineData.SCREEN_HEIGHT);

        MyEventListener.Get(this.gameObject).onUp = OnTouchEvent;

        // Clip height matches the open background height of 400.
        cameraAdjust.SetClipHeight(BG_OPEN_SCALE.y);
    }

    /// <summary>
    /// 更新
    /// </summary>
	void Update () 
    {
        // Only the timed states poll waitTime; ANIMETION is left by the coroutine or a tap, and
        // ANIMETION_WAIT only by a tap.
        if (state == State.START)
        {
            if (waitTime.checkWaitTime() == true)
            {
                SetState(State.ANIMETION);
            }
        }
        else if (state == State.ANIMETION)
        {

        }
        else if (state == State.ANIMETION_WAIT)
        {

        }
        else if (state == State.ANIMETION_CLOSE)
        {
            if (waitTime.checkWaitTime() == true)
            {
                SetState(State.END);
            }
        }
        else if (state == State.END)
        {
            // When the 0.1 s END wait runs out, moving to NON makes FinishState deactivate the
            // whole object, and isFinish turns true.
            if (waitTime.checkWaitTime() == true)
            {
                animetionEndFlag = false;
                SetState(State.NON);
            }
        }

        // Keeps the skip hint blinking: each fade finishes by calling skipTextFadeStart, which
        // arms a 1.4 s timer, and when that timer runs out this block starts a ping-pong fade
        // between 1 and 0 whose end arms the timer again. The null check ends the cycle once
        // ANIMETION_CLOSE has destroyed the label.
        if (skipTextFadeFlag == true &&
            skipTextFadeTime.checkWaitTime() == true)
        {
            skipTextFadeFlag = false;

            if (skipText != null)
            {
                MyTween.Add(skipText.gameObject, 1.0f, 0.0f, MyTween.Loop.PING_PONG_ONCE)
                    .FadeUIWidget(1.0f, 0.0f, null)
                    .OnFinish = skipTextFadeStart;
            }
        }
	}

    /// <summary>
    /// ステートの設定
    /// </summary>
    private void SetState(State nextState)
    {
        // The order matters: FinishState still sees the old state, which is how leaving END hides
        // the object, and StartState sees the new one.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    /// <summary>
    /// ステートの終了
    /// </summary>
    private void FinishState(State nextState)
    {
        if (state == State.START)
        {

        }
        else if (state == State.ANIMETION)
        {

        }
        else if (state == State.ANIMETION_WAIT)
        {

        }
        else if (state == State.ANIMETION_CLOSE)
        {

        }
        else if (state == State.END)
        {
            // Hiding happens only when leaving END, that is on the move to NON.
            this.gameObject.SetActive(false);        
        }
    }

    /// <summary>
    /// ステートの開始
    /// </summary>
    private void StartState()
    {
        if (state == State.START)
        {
            waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.ANIMETION)
        {
            animetionEndFlag = false;
            // Started by method name as a string, so renaming Animetion breaks this call without a
            // compile error.
            StartCoroutine("Animetion");
        }
        else if (state == State.ANIMETION_WAIT)
        {

        }
        else if (state == State.ANIMETION_CLOSE)
        {
            // The tap path may already have destroyed and nulled these units in SetSkip, so each
            // is checked first.
            if (animeUnit != null)
            {
                Destroy(animeUnit);
                animeUnit = null;
            }
            if (animeUnit2 != null)
            {
                Destroy(animeUnit2);
                animeUnit2 = null;
            }
            if (animeUnit3 != null)
            {
                Destroy(animeUnit3);
                animeUnit3 = null;
            }

            animeResultLabel
                .gameObject
                .SetActive(false);

            // Effects and the icon are hidden at once, while the frame animates shut below: the
            // background height scales to 0 over 0.2 s and its tween's end hides the background,
            // lines and gear.
            particle3Parent.SetActive(false);
            particle.gameObject.SetActive(false);
            particle2.gameObject.SetActive(false);
            particle4.gameObject.SetActive(false);
            iconSp.gameObject.SetActive(false);

            MyTween myTween = MyTween.Add(bg.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Scale(BG_CLOSE_SCALE, null);
            myTween.OnFinish += ()=>
                {
                    bg.gameObject.SetActive(false);
                    lineUpObject.SetActive(false);
                    lineDownObject.SetActive(false);
                    advGear.setActive(false);
                };

            // Lines and gear halves slide back to the centre over the same 0.2 s the background
            // takes to close.
            MyTween.Add(lineUpObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move(Vector3.zero, null);
            MyTween.Add(lineDownObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move(Vector3.zero, null);

            advGear.fadeOut();
            MyTween.Add(advGearTopObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move(Vector3.zero, null);
            MyTween.Add(advGearBottomObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).Move(Vector3.zero, null);

            // The 0.6 s wait covers the 0.2 s collapse plus a short pause before END.
            waitTime = WaitTimeObject.startTime(0.6f);

            if (skipText != null)
            {
                // Destroying the hint and nulling the field stops the blink cycle in Update and
                // lets the next run make a fresh label.
                Destroy(skipText.gameObject);
                skipText = null;
            }

            SoundManager.Get().stopSe();
        }
        else if (state == State.END)
        {
            waitTime = WaitTimeObject.startTime(0.1f);
        }
    }

    /// <summary>
    /// アニメーションの初期化
    /// </summary>
    private void InitAnimetion()
    {
        // Brings every object back to the start pose, since the same window is reused for each run
        // and the previous one may have ended part-way through a skip.
        skipFlag = false;

        bg.transform.localScale = BG_CLOSE_SCALE;
        bg.gameObject.SetActive(false);

        // Any tween left on Objects is cleared before the position is reset, since Animetion
        // slides this container 200 to the left.
        MyTween myTween = objects.GetComponent<MyTween>();
        if (myTween != null)
        {
            myTween.Clear();
        }
        objects.transform.localPosition = Vector3.zero;

        if (animeUnit != null)
        {
            Destroy(animeUnit.gameObject);
            animeUnit = null;
        }
        if (animeUnit2 != null)
        {
            Destroy(animeUnit2.gameObject);
            animeUnit2 = null;
        }
        if (animeUnit3 != null)
        {
            Destroy(animeUnit3.gameObject);
            animeUnit3 = null;
        }

        lightEffectSp.gameObject.SetActive(false);
        // Light effect starts invisible (alpha 0) and at zero scale; Animetion later grows it up
        // to a scale of 1000 and then 4000.
        lightEffectSp.color = new Color(1, 1, 1, 0);
        lightEffectSp.transform.localScale = Vector3.zero;

        particle.Clear();
        particle.gameObject.SetActive(false);
        particle2.Clear();
        particle2.gameObject.SetActive(false);
        particle3_1.Clear();
        particle3_2.Clear();
        // Looping is turned back on because Animetion switches it off on both systems to end the
        // glow.
        particle3_1.loop = true;
        particle3_2.loop = true;
        particle3Parent.SetActive(false);
        particle4.Clear();
        particle4.gameObject.SetActive(false);

        iconSp.gameObject.SetActive(false);

        animeResultLabel
            .gameObject
            .SetActive(false);

        // Result label starts fully transparent so the 0.5 s fade at the end of Animetion has
        // something to fade in.
        animeResultLabel.alpha = 0;

        // Default hint position near the lower left corner. On iPad x sits 14 in from the left
        // edge and y scales with width: at a screen width of 768, px = 14 - 384 = -370 and py =
        // -169 * 768 / 640 = -202.8.
        float px = -306.0f;
        float py = -169.0f;

        if (GlobalData.Get().iPadFlag == true)
        {
            px = 14 - GlobalData.Get().screenWidth / 2.0f;
            py = py * GlobalData.Get().screenWidth / 640.0f;
        }

        // A new hint label is created under the result label's parent on every run;
        // ANIMETION_CLOSE destroys it.
        skipText = NGUILabel.CreateObject(
            animeResultLabel.transform.parent.gameObject,
            "画面タップで SKIP",
            px,
            py);
        
        Util.set_scale(skipText.gameObject, 1.0f, 1.5f);

        skipText.setFontSize(20);
        skipText.setFontColor(1);
        skipText.setEffectOutline(Color.black);
        skipText.setAlpha(0);

        // After a 1.2 s delay the hint fades in over 1 s, and its end starts the blink cycle
        // driven by Update.
        MyTween.Add(skipText.gameObject, 1.0f, 1.2f, MyTween.Loop.ONCE)
            .FadeUIWidget(0.0f, 1.0f, null)
            .OnFinish = skipTextFadeStart;
    }

    /// <summary>
    /// アニメーション
    /// </summary>
    private IEnumerator Animetion()
    {
        // アニメの初期化
        InitAnimetion();

        // The background, lines and gear halves open together over 0.2 s, the lines and halves
        // moving to y = +200 and -200, the edges of the 400-high background.
        bg.gameObject.SetActive(true);
        
        MyTween myTween = null;
        // 背景の展開
        myTween = MyTween.Add(bg.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
        myTween.Scale(BG_OPEN_SCALE, MyTween.EaseExpoIn);

        lineUpObject.SetActive(true);
        MyTween.Add(lineUpObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE)
            .Move(new Vector3(0, BG_OPEN_SCALE.y / 2.0f), MyTween.EaseExpoIn);
        lineDownObject.SetActive(true);
        MyTween.Add(lineDownObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE)
            .Move(new Vector3(0, -BG_OPEN_SCALE.y / 2.0f), MyTween.EaseExpoIn);

        advGear.setActive(true);
        advGear.fadeIn();
        MyTween.Add(advGearTopObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE)
            .Move(new Vector3(0, BG_OPEN_SCALE.y / 2.0f), MyTween.EaseExpoIn);
        MyTween.Add(advGearBottomObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE)
            .Move(new Vector3(0, -BG_OPEN_SCALE.y / 2.0f), MyTween.EaseExpoIn);

        // ユニットの作成
        yield return new WaitForSeconds(0.5f);
        // After each wait the coroutine stops if a tap has set skipFlag; OnTouchEvent has already
        // moved to ANIMETION_CLOSE, so no further step may run.
        if (skipFlag == true) yield break;

        Vector3 pos = ANIME_UNIT_INIT_POS;

        // jobIndex 0 ⇒ 通常
        pos.y += BattleTokenData.getUnitPosition(classId, 0)[1];

        animeUnit = BattleUnitObject.CreateObjectAttack(objects, BattleUnitObject.ATTRIBUTE_ALLY, classId, charaId, pos.x, pos.y, 8);
        animeUnit.setState(BattleUnitObject.ANIMETION_STAY, true);

        // A second copy of the same unit is placed 2000 units to the right, off screen, with
        // sorting order 1, until the change effect needs it.
        animeUnit3 = BattleUnitObject.CreateObjectAttack(objects, BattleUnitObject.ATTRIBUTE_ALLY, classId, charaId, pos.x, pos.y, 8);
        animeUnit3.setSortingOrder(1);
        animeUnit3.setState(BattleUnitObject.ANIMETION_STAY, true);
        animeUnit3.transform.localPosition = Vector3.right * 2000;

        UnitMasterData.Data cedricUnitData = UnitMasterData.Get(CEDLIC_UNIT_MST_ID);

        pos = ANIME_CEDLIC_INIT_POS;
        // Second unit is loaded from the unit master by CEDLIC_UNIT_MST_ID and placed with the
        // same y-offset rule as the first.
        pos.y += BattleTokenData.getUnitPosition(cedricUnitData.classId, 0)[1];

        animeUnit2 = BattleUnitObject.CreateObjectAttack(objects, BattleUnitObject.ATTRIBUTE_ALLY, cedricUnitData.classId, cedricUnitData.charaId, pos.x, pos.y, 7);
        animeUnit2.setState(BattleUnitObject.ANIMETION_STAY, true);

        // Negating x scale mirrors the second unit horizontally.
        Vector3 scale = animeUnit2.transform.localScale;
        scale.x *= -1;
        animeUnit2.transform.localScale = scale;

        // アニメーション
        yield return new WaitForSeconds(0.2f);
        if (skipFlag == true) yield break;

        // ジェムの展開
        if (animeUnit2 != null)
        {
            animeUnit2.setState(BattleUnitObject.ANIMETION_SUPPORT_MONSTER_CHANGE, true);
        }
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL01);
        }

        // ジェムの展開
        yield return new WaitForSeconds(1.6f);
        if (skipFlag == true) yield break;

        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_SYUWA_2);
        }

        yield return new WaitForSeconds(0.9f);
        if (skipFlag == true) yield break;

        // Whole container slides 200 to the left over 0.5 s while the second unit moves a further
        // 500 left after a 0.2 s delay.
        MyTween.Add(objects, 0.5f, 0.0f, MyTween.Loop.ONCE).Move(Vector3.left * 200, MyTween.EaseLiner);

        // ジェムを後方に
        if (animeUnit2 != null)
        {
            myTween = MyTween.Add(animeUnit2.gameObject, 0.5f, 0.2f, MyTween.Loop.ONCE);
            myTween.Move(Vector3.left * 500, MyTween.EaseLiner);
        }

        
        yield return new WaitForSeconds(1.5f);
        if (skipFlag == true) yield break;

        // ジェムの後方でエフェクト ( 縮小後のモンスター ~ セドリック )
        particle3Parent.SetActive(true);
        // particle3_1 swings back and forth between x = 50 and x = -50 with a 0.3 s ping-pong
        // loop.
        particle3_1.transform.localPosition = Vector3.right * 50.0f;
        myTween = MyTween.Add(particle3_1.gameObject, 0.3f, 0.0f, MyTween.Loop.PING_PONG_LOOP);
        myTween.Move(Vector3.left * 50.0f, MyTween.EaseLiner);

        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03);
        }

        yield return new WaitForSeconds(2.0f);
        if (skipFlag == true) yield break;

        // モンスター ⇒ ジェムへの変化
        particle3_1.loop = false;

        yield return new WaitForSeconds(0.3f);
        if (skipFlag == true) yield break;

        particle3_2.loop = false;

        yield return new WaitForSeconds(0.7f);
        if (skipFlag == true) yield break;

        if (animeUnit != null && animeUnit3 != null)
        {
            // The off-screen copy jumps onto the unit, then grows from scale 1 to 1.25 over 0.4 s
            // as it fades out, for a ghost-like burst.
            animeUnit3.transform.localPosition = animeUnit.transform.localPosition;
            animeUnit3.transform.localScale = Vector3.one;
            myTween = MyTween.Add(animeUnit3.gameObject, 0.4f, 0.0f, MyTween.Loop.ONCE);
            myTween.Scale(Vector3.one * 1.25f, null);
            animeUnit3.fadeOut(0.4f, 0.2f);
        }

        // ジェムを縮小
        yield return new WaitForSeconds(0.4f);
        if (skipFlag == true) yield break;

        if (animeUnit != null)
        {
            // The unit shrinks to 0.85 while the copy scales back to 0.9 and fades in.
            myTween = MyTween.Add(animeUnit.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
            myTween.Scale(Vector3.one * 0.85f, null);
        }

        // モンスターを出現
        if (animeUnit3 != null)
        {
            myTween = MyTween.Add(animeUnit3.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
            myTween.Scale(Vector3.one * 0.9f, null);
            animeUnit3.fadeIn(0.2f, 0.2f);
        }

        // 光エフェクトを展開
        lightEffectSp.gameObject.SetActive(true);
        // Light grows from scale 25 to 1000 over 0.8 s while its alpha goes to 0.8.
        lightEffectSp.transform.localScale = Vector3.one * 25.0f;

        myTween = MyTween.Add(lightEffectSp.gameObject, 0.8f, 0.0f, MyTween.Loop.ONCE);
        myTween.Scale(Vector3.one * 10.0f * 100.0f, null);
        myTween.Fade(0.8f, null);

        // モンスターの表示
        yield return new WaitForSeconds(0.8f);
        if (skipFlag == true) yield break;

        // Light colour is set to opaque white, and the copy of the unit is removed before the
        // particle effects start.
        lightEffectSp.color = Color.white;
        if (animeUnit3 != null)
        {
            Destroy(animeUnit3.gameObject);                      // モンスターを消す
        }
        particle.gameObject.SetActive(true);
        particle2.gameObject.SetActive(true);                    // エフェクトの再生

        // モンスターの勝利ポーズ
        yield return new WaitForSeconds(2.0f);
        if (skipFlag == true) yield break;

        // ユニット削除
        if (animeUnit != null)
        {
            // Both units are destroyed here without nulling the fields; ANIMETION_CLOSE and the
            // next InitAnimetion check them again.
            Destroy(animeUnit.gameObject);
        }
        if (animeUnit2 != null)
        {
            Destroy(animeUnit2.gameObject);
        }

        // モンスター表示まってから、アイコンを広げる
        yield return new WaitForSeconds(1.6f);
        if (skipFlag == true) yield break;

        // アイテムを図鑑へ
        iconSp.gameObject.SetActive(true);
        particle4.gameObject.SetActive(true);
        // Light spreads further to a scale of 4000 and fades to 0 over 1 s while the icon and
        // spreading particles appear.
        myTween = MyTween.Add(lightEffectSp.gameObject, 1.0f, 0.0f, MyTween.Loop.ONCE);
        myTween.Scale(Vector3.one * 40.0f * 100.0f, null);
        myTween.Fade(0.0f, null);

        // SEの再生
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP, false);
        }

        // 光エフェクトを閉じる
        yield return new WaitForSeconds(1.0f);
        if (skipFlag == true) yield break;

        lightEffectSp.gameObject.SetActive(false);

        // 文字表示・入力待ち
        yield return new WaitForSeconds(0.5f);
        if (skipFlag == true) yield break;

        animeResultLabel
            .gameObject
            .SetActive(true);
        myTween = MyTween.Add(animeResultLabel.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE);
        myTween.FadeUIWidget(1.0f, null);

        yield return new WaitForSeconds(0.5f);
        if (skipFlag == true) yield break;

        // Reaching here means no tap came during the animation; the window now waits for a tap in
        // ANIMETION_WAIT.
        SetState(State.ANIMETION_WAIT);
    }

    /// <summary>
    /// SKIP用のSet処理
    /// </summary>
    private void SetSkip()
    {
        // Flag is raised before anything else so the coroutine's next check exits; the units and
        // light effect are removed at once, and ANIMETION_CLOSE hides the rest.
        skipFlag = true;

        // ライトエフェクト消す
        lightEffectSp.gameObject.SetActive(false);

        // ユニット削除
        if (animeUnit != null)
        {
            Destroy(animeUnit.gameObject);
            animeUnit = null;
        }
        if (animeUnit2 != null)
        {
            Destroy(animeUnit2.gameObject);
            animeUnit2 = null;
        }
        if (animeUnit3 != null)
        {
            Destroy(animeUnit3.gameObject);
            animeUnit3 = null;
        }
    }

    /// <summary>
    /// 外部インターフェース
    /// </summary>
    public void SetStart(int classId, int charaId, int itemType, int itemId, string unitName)
    {
        // A call made while a run is in progress is ignored, so repeated calls cannot restart the
        // sequence.
        if (state == State.NON)
        {
            this.gameObject.SetActive(true);

            this.classId = classId;
            this.charaId = charaId;

            Sprite sprite = null;
            string itemName = string.Empty;
            // itemType 2 reads the item master and 1 the weapon master; any other value leaves the
            // sprite null and the name empty.
            switch (itemType)
            {
                case 2:
                    // アイテム
                    var itemData = ItemMasterData.Get(itemId);
                    sprite = ItemMasterData.GetIconSprite(itemData.imageId);
                    itemName = itemData.name;
                    break;
                case 1:
                    // 武器
                    var weaponData = WeaponMasterData.Get(itemId);
                    sprite = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);
                    itemName = weaponData.name;
                    break;
            }

            if (sprite != null)
            {
                // Scaling by the longer side fits the icon into an 80-unit square: a 160 x 120
                // texture rect gives 80 / 160 = 0.5. With a null sprite the previous scale is
                // kept.
                float uvSize = sprite.textureRect.height > sprite.textureRect.width ? sprite.textureRect.height : sprite.textureRect.width;
                float scale = ICON_SIZE / uvSize;
                iconSp.transform.localScale = Vector3.one * scale;
            }
            iconSp.sprite = sprite;

            // Message reads as the unit name, then a line break, then the new item name.
            animeResultLabel.text = unitName + "が\n" + itemName + "になりました";

            SetState(State.START);
        }
    }

    /// <summary>
    /// 終了しているか
    /// </summary>
    public bool isFinish()
    {
        return state == State.NON;
    }

    /// <summary>
    /// ボタンのハンドラ
    /// </summary>
    public void OnTouchEvent(GameObject go)
    {
        // A tap while waiting closes the window; a tap during the animation skips it first and
        // then closes it; taps in other states do nothing.
        if (state == State.ANIMETION_WAIT)
        {
            SetState(State.ANIMETION_CLOSE);
        }
        else if (state == State.ANIMETION)
        {
            SetSkip();
            SetState(State.ANIMETION_CLOSE);
        }
    }

    /// <summary>
    /// スキップ案内表示開始
    /// </summary>
    private void skipTextFadeStart()
    {
        skipTextFadeFlag = true;
        // Pause of 1.4 s between the end of one hint fade and the start of the next.
        skipTextFadeTime = WaitTimeObject.startTime(1.4f);
    }

    /// <summary>
    /// スキップされたか
    /// </summary>
    public bool checkSkip()
    {
        // Stays true after a skipped run until the next run's InitAnimetion clears it, so callers
        // can read it after isFinish.
        return skipFlag;
    }
}

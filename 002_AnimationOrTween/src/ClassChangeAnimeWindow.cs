/*
 * Plays a class-change cutscene in which a unit in its old class is replaced by the same character
 * in its new class, then waits for a tap before closing. SetStart stores the class and character
 * ids, builds the result text and enters START. From there, Update polls a shared WaitTimeObject
 * and moves to ANIMETION after 0.3 s. The Animetion coroutine runs the timeline and ends by
 * entering ANIMETION_WAIT, where only a tap (OnTouchEvent) moves on to ANIMETION_CLOSE. After
 * timed ANIMETION_CLOSE and END steps the state returns to NON, which hides the window and makes
 * isFinish true. Init must run once before SetStart; SetWeapon, if used, must be called before the
 * coroutine creates the units.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClassChangeAnimeWindow : MonoBehaviour {
    /// <summary>
    /// Init sets this camera's clip height to the open background height, 400.
    /// </summary>
    public CameraAdjust cameraAdjust;
    public UILabel animeResultLabel;
    /// <summary>
    /// A single timer shared by START, ANIMETION_CLOSE and END; each of those StartState branches
    /// replaces it, and Update polls it.
    /// </summary>
    private WaitTimeObject waitTime;
    /// <summary>
    /// States run in declaration order; NON is both the idle state before the first SetStart and
    /// the state reached after END.
    /// </summary>
    private enum State {
        NON,
        START,
        ANIMETION,
        ANIMETION_WAIT,
        ANIMETION_CLOSE,
        END
    }
    private State state;

    private SpriteRenderer bg;
    /// <summary>
    /// A closed background has zero height, so scaling between these two opens or shuts the frame
    /// vertically.
    /// </summary>
    static readonly Vector3 BG_CLOSE_SCALE = new Vector3(640, 0, 1);
    /// <summary>
    /// The height of 400 also sets the ±200 targets for the lines and gears and the camera clip
    /// height.
    /// </summary>
    static readonly Vector3 BG_OPEN_SCALE = new Vector3(640, 400, 1);
    private GameObject objects;
    private SpriteRenderer lightEffectSp;
    private ParticleSystem particle3;
    /// <summary>
    /// The unit in the old class; it is created at local x 200 under objects.
    /// </summary>
    private BattleUnitObject animeUnit;
    /// <summary>
    /// The second unit, built from UnitMasterData.Get(7) at local x -200 and mirrored.
    /// </summary>
    private BattleUnitObject animeUnit2;
    /// <summary>
    /// The unit in the new class, created at the same x as animeUnit so it takes its place.
    /// </summary>
    private BattleUnitObject animeUnit3;
    private BattleEffectObject effectObj;

    private bool animetionEndFlag;
    private int charaId;
    private int oldClassID;
    private int newClassID;

    /*--------------------------------------------
	 * 初期化
	--------------------------------------------*/

    /*--------------------------------------------
     * 武器関連
    --------------------------------------------*/
    private int oldClassWeaponType;
    /// <summary>
    /// A weapon type of 0 means no override; SetWeapon sets these values and nothing here resets
    /// them, so they carry over into later runs.
    /// </summary>
    private string oldClassWeaponSpriteId;
    private int newClassWeaponType;
    private string newClassWeaponSpriteId;

    /// <summary>
    /// Looks up children by name; if a child is missing, the chained .gameObject call throws.
    /// </summary>
    public void Init() {
        bg = transform.FindChild("bg").gameObject.GetComponent<SpriteRenderer>();
        objects = transform.FindChild("Objects").gameObject;

        lightEffectSp = objects.transform.FindChild("LightEffectSp").gameObject.GetComponent<SpriteRenderer>();
        particle3 = objects.transform.FindChild("Particle3").gameObject.GetComponent<ParticleSystem>();
        // Puts the particles on the "Battle" sorting layer so they draw in that layer.
        particle3.renderer.sortingLayerName = "Battle";
		
		lineUpObject = transform.FindChild("LineUp").gameObject;
        lineDownObject = transform.FindChild("LineDown").gameObject;
        
        // advGear is assigned from outside; its two gear children are tweened together with the
        // lines.
        advGearTopObject = advGear.transform.FindChild("GearTop").gameObject;
        advGearBottomObject = advGear.transform.FindChild("GearBottom").gameObject;
        //クリックイベント初期化
        BoxCollider2D collder2D = this.gameObject.GetComponent<BoxCollider2D>();
        // A full-screen collider means a release anywhere on the screen reaches OnTouchEvent.
        collder2D.size = new Vector2(DefineData.SCREEN_WIDTH, DefineData.SCREEN_HEIGHT);
        MyEventListener.Get(this.gameObject).onUp = OnTouchEvent;
        cameraAdjust.SetClipHeight(BG_OPEN_SCALE.y);
    }

    /*--------------------------------------------
     * メイン
    --------------------------------------------*/

    private GameObject lineUpObject;
    private GameObject lineDownObject;
    public AdvGear advGear;
    private GameObject advGearTopObject;
    private GameObject advGearBottomObject;
	/// Update is called once per frame
    void Update () {
        //-------------------
        // 状態遷移
        //-------------------
        if(state == State.START) {
            // Only START, ANIMETION_CLOSE and END are timed; ANIMETION is left from the coroutine
            // and ANIMETION_WAIT is left by a tap.
            if (waitTime.checkWaitTime() == true) {
                SetState(State.ANIMETION);
            }
        }else if(state == State.ANIMETION) {
        }else if(state == State.ANIMETION_WAIT) {
        }else if(state == State.ANIMETION_CLOSE) {
            if(waitTime.checkWaitTime() == true) {
                SetState(State.END);
            }
        }else if(state == State.END) {
            if (waitTime.checkWaitTime() == true) {
                animetionEndFlag = false;
                SetState(State.NON);
            }
        }
    }

    // 状態変更
    void SetState(State nextState) {
        // FinishState runs while state still holds the old value and StartState runs after it
        // holds the new one, so each branch works on the correct side of the switch.
        FinishState(nextState);
        state = nextState;
        StartState();
    }

    // 状態を終了
    void FinishState(State nextState) {
        // Only leaving END has exit work: it hides the whole window as it enters NON.
        if(state == State.START) {
        }else if(state == State.ANIMETION) {
        }else if(state == State.ANIMETION_WAIT) {
        }else if(state == State.ANIMETION_CLOSE) {
        }else if(state == State.END) {
            this.gameObject.SetActive(false);
        }
    }

    // 状態を開始
    void StartState() {
        if(state == State.START) {
            // A 0.3 s pause before the animation begins.
            waitTime = WaitTimeObject.startTime(0.3f);
        }else if(state == State.ANIMETION) {
            animetionEndFlag = false;
            // The coroutine runs for about 9.7 s (0.5+0.2+1.6+0.9+1.5+1.5+1.0+0.6+1.4+0.5) and
            // then sets ANIMETION_WAIT.
            StartCoroutine("Animetion");
        }else if(state == State.ANIMETION_WAIT) {
        }else if(state == State.ANIMETION_CLOSE) {
            //解放
            if(animeUnit != null) {
                // Each unit and the effect are destroyed and nulled, so the null checks here and
                // in InitAnimetion skip them on the next run.
                Destroy(animeUnit.gameObject);
                animeUnit = null;
            }
            if(animeUnit2 != null) {
                Destroy(animeUnit2.gameObject);
                animeUnit2 = null;
            }
            if(animeUnit3 != null) {
                Destroy(animeUnit3.gameObject);
                animeUnit3 = null;
            }
            if(effectObj != null) {
                Destroy(effectObj.gameObject);
                effectObj = null;
            }
            animeResultLabel.gameObject.SetActive(false);
            particle3.gameObject.SetActive(false);
            //閉じるアニメ
            MyTween tween1 = MyTween.Add(bg.gameObject, 0.2f, MyTween.Loop.ONCE);
            // The background shrinks to zero height over 0.2 s; the OnFinish handler hides the
            // frame pieces only after this.
            tween1.Scale(BG_CLOSE_SCALE);
            tween1.OnFinish += () => {
                bg.gameObject.SetActive(false);
                lineUpObject.SetActive(false);
                lineDownObject.SetActive(false);
                advGear.setActive(false);
            };
            // The lines and gears return to the centre while the background closes.
            MyTween tween2 = MyTween.Add(lineUpObject.gameObject, 0.2f, MyTween.Loop.ONCE);
            tween2.Move(Vector3.zero);
            MyTween tween3 = MyTween.Add(lineDownObject.gameObject, 0.2f, MyTween.Loop.ONCE);
            tween3.Move(Vector3.zero);
            advGear.fadeOut();
            MyTween tween5 = MyTween.Add(advGearTopObject.gameObject, 0.2f, MyTween.Loop.ONCE);
            tween5.Move(Vector3.zero);
            MyTween tween6 = MyTween.Add(advGearBottomObject.gameObject, 0.2f, MyTween.Loop.ONCE);
            tween6.Move(Vector3.zero);
            // 0.6 s gives the 0.2 s close tweens time to finish before END.
            waitTime = WaitTimeObject.startTime(0.6f);
        }else if(state == State.END) {
            // A short 0.1 s pause before NON hides the window.
            waitTime = WaitTimeObject.startTime(0.1f);
        }
    }

    // アニメーション開始前初期化
    void InitAnimetion() {
        // Brings every piece back to the start-of-animation look, so a second run starts like the
        // first.
        bg.transform.localScale = BG_CLOSE_SCALE;
        bg.gameObject.SetActive(false);

        // Clears any tween left on objects and moves it back to the origin, because the timeline
        // slides it 200 to the left.
        MyTween tween = objects.GetComponent<MyTween>();
        if(tween != null) {
            tween.Clear();
        }
        objects.transform.localPosition = Vector3.zero;
        if(animeUnit != null) {
            Destroy(animeUnit.gameObject);
        }
        if(animeUnit2 != null) {
            Destroy(animeUnit2.gameObject);
        }
        if(animeUnit3 != null) {
            Destroy(animeUnit3.gameObject);
        }
        if(effectObj != null) {
            Destroy(effectObj.gameObject);
        }
        // The light effect starts invisible, with alpha 0 and scale 0, so the later scale and fade
        // tweens start from nothing.
        lightEffectSp.gameObject.SetActive(false);
        lightEffectSp.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        lightEffectSp.transform.localScale = Vector3.zero;

        // The particle system is set to loop and emptied here; it stays hidden until the timeline
        // turns it on.
        particle3.loop = true;
        particle3.Clear();

        particle3.gameObject.SetActive(false);
        animeResultLabel.gameObject.SetActive(false);
        animeResultLabel.alpha = 0.0f;
    }

    /*--------------------------------------------
	 * アニメ関連
	--------------------------------------------*/
    IEnumerator Animetion() {
        InitAnimetion();
		
        bg.gameObject.SetActive(true);
        // Over 0.2 s the background grows to 640×400 while the lines and gears move to ±200, half
        // of 400, so they sit on its top and bottom edges.
        MyTween tween1 = MyTween.Add(bg.gameObject, 0.2f, MyTween.Loop.ONCE);
        tween1.Scale(BG_OPEN_SCALE, MyTween.EaseExpoIn);
		
        lineUpObject.SetActive(true);
        MyTween tween2 = MyTween.Add(lineUpObject.gameObject, 0.2f, MyTween.Loop.ONCE);
        tween2.Move(new Vector3(0.0f, BG_OPEN_SCALE.y / 2), MyTween.EaseExpoIn);
        lineDownObject.SetActive(true);
        MyTween tween3 = MyTween.Add(lineDownObject.gameObject, 0.2f, MyTween.Loop.ONCE);
        tween3.Move(new Vector3(0.0f, -(BG_OPEN_SCALE.y / 2)), MyTween.EaseExpoIn);
        advGear.setActive(true);
        advGear.fadeIn();
        MyTween tween5 = MyTween.Add(advGearTopObject.gameObject, 0.2f, MyTween.Loop.ONCE);
        tween5.Move(new Vector3(0.0f, BG_OPEN_SCALE.y / 2), MyTween.EaseExpoIn);
        MyTween tween6 = MyTween.Add(advGearBottomObject.gameObject, 0.2f, MyTween.Loop.ONCE);
        tween6.Move(new Vector3(0.0f, -(BG_OPEN_SCALE.y / 2)), MyTween.EaseExpoIn);
        // 0.5 s covers the 0.2 s opening tweens before the units appear.
        yield return new WaitForSeconds(0.5f);

        // Only element 1 of the returned position list is used, as the unit's y; x is fixed at
        // 200.
        List<float> pos = BattleTokenData.getUnitPosition(oldClassID, 0);
        animeUnit = BattleUnitObject.CreateObjectAttack(
            objects, BattleUnitObject.ATTRIBUTE_ALLY, oldClassID, charaId, 200.0f, pos[1], 0
        );
        
        //武器補正
        if(this.oldClassWeaponType != 0) {
            // The weapon override is applied only when the stored type is non-zero.
            animeUnit.setWeapon(this.oldClassWeaponType, this.oldClassWeaponSpriteId);
        }

        animeUnit.setState(0, true);
        UnitMasterData.Data data = UnitMasterData.Get(7);
        List<float> pos2 = BattleTokenData.getUnitPosition(data.classId, 0);
        animeUnit2 = BattleUnitObject.CreateObjectAttack(
            objects, BattleUnitObject.ATTRIBUTE_ALLY, data.classId, data.charaId, -200.0f, pos2[1], 7
        );
        animeUnit2.setState(0, true);
        // Negating x scale mirrors the second unit horizontally.
        Vector3 scale = animeUnit2.transform.localScale;
        scale.x *= -1;
        animeUnit2.transform.localScale = scale;
        yield return new WaitForSeconds(0.2f);

        animeUnit2.setState(25, true);
        if(GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL01, 0.0f, 0.0f, 1.0f, 0.0f, 0);
        }
        yield return new WaitForSeconds(1.6f);


        if(GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_SYUWA_2, 0.0f, 0.0f, 1.0f, 0.0f, 0);
        }
        yield return new WaitForSeconds(0.9f);

        // Move aims at a position (the close step uses Move(Vector3.zero) to return to the
        // centre), so objects ends at x -200 and the old unit at local 200 ends at 0. The second
        // unit also gets a move toward x -500.
        MyTween.Add(objects, 0.5f, MyTween.Loop.ONCE).Move(Vector3.left * 200, MyTween.EaseLiner);
        MyTween.Add(animeUnit2.gameObject, 0.5f, 0.5f, MyTween.Loop.ONCE).Move(Vector3.left * 500, MyTween.EaseLiner);
        yield return new WaitForSeconds(1.5f);

        // Effect 11 is placed at local (200, -100) under objects, the x where the old unit stands.
        effectObj = BattleEffectObject.CreateObject(objects, 11, 200.0f, -100.0f, false);
        if(GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_HEAL02_03, 0.0f, 0.0f, 1.0f, 0.0f, 0);
        }
        yield return new WaitForSeconds(1.5f);

        lightEffectSp.gameObject.SetActive(true);
        // Over 1 s the light grows to 30× and fades up to full opacity.
        MyTween tween = MyTween.Add(lightEffectSp.gameObject, 1.0f, MyTween.Loop.ONCE);
        tween.Scale(Vector3.one * 30);
        tween.Fade(1.0f);

        particle3.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);

        // The old unit freezes and fades out over 2 s while the new unit fades in at the same
        // spot, making a cross-fade.
        animeUnit.animePause();
        animeUnit.fadeOut(2.0f, 0.0f);

        //武器補正
        
        List<float> pos3 = BattleTokenData.getUnitPosition(newClassID, 0);
        animeUnit3 = BattleUnitObject.CreateObjectAttack(
            objects, BattleUnitObject.ATTRIBUTE_ALLY, newClassID, charaId, 200.0f, pos3[1], 0
        );
        if(this.newClassWeaponType != 0) {
            animeUnit3.setWeapon(this.newClassWeaponType, this.newClassWeaponSpriteId);
        }
        animeUnit3.setState(0, true);
        animeUnit3.fadeIn(2.0f, 0.0f);
        // The new unit starts at 4× scale and shrinks to 1× over 2 s.
        animeUnit3.transform.localScale = Vector3.one * 4;
        MyTween.Add(animeUnit3.gameObject, 2.0f, MyTween.Loop.ONCE).Scale(Vector3.one);
        // The new unit stays frozen until animeResume, after the old unit is gone.
        animeUnit3.animePause();

        yield return new WaitForSeconds(0.6f);

        // The light keeps growing, to 40×, and fades out over 1 s.
        tween = MyTween.Add(lightEffectSp.gameObject, 1.0f, MyTween.Loop.ONCE);
        tween.Scale(Vector3.one * 40);
        tween.Fade(0.0f);

        if(GlobalData.Get().soundManager != null) {
            GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP, false);
        }
        yield return new WaitForSeconds(1.4f);

        // Nulling animeUnit makes the ANIMETION_CLOSE cleanup skip it.
        if(animeUnit != null) {
            Destroy(animeUnit.gameObject);
            animeUnit = null;
        }
        // Full opacity is set before the new unit moves again.
        animeUnit3.resetAlpha(1.0f);
        animeUnit3.animeResume();

        animeResultLabel.gameObject.SetActive(true);
        // The label was set to alpha 0 in InitAnimetion; here it fades to 1 over 0.5 s.
        MyTween fade = MyTween.Add(animeResultLabel.gameObject, 0.5f, MyTween.Loop.ONCE);
        fade.FadeUIWidget(1.0f);

        yield return new WaitForSeconds(0.5f);

        // Hands over to the tap wait; nothing after this runs in the coroutine.
        SetState(State.ANIMETION_WAIT);

    }

    /*--------------------------------------------
	 * データ設定
	--------------------------------------------*/
    public void SetStart(int oldClassID, int newClassID, int charaId, string unitName) {
        // Calls made while a run is in progress are ignored; a new run can start only from NON.
        if(state == State.NON) {
            this.gameObject.SetActive(true);
            this.charaId = charaId;
            this.oldClassID = oldClassID;
            this.newClassID = newClassID;

            //テキスト変更
            var data = ClassMasterData.Get(newClassID);
            // The message puts the unit name and the new class name on two lines;
            // ClassMasterData.Get must return an entry for newClassID.
            this.animeResultLabel.text = unitName + "は\n" + data.name + "に転職しました";
            SetState(State.START);
        }
    }

    /// <summary>
    /// Only stores the values; the coroutine reads them when it creates animeUnit and animeUnit3.
    /// </summary>
    public void SetWeapon(int _oldClassWeaponType, string _oldClassWeaponSpriteId, int _newClassWeaponType, string _newClassWeaponSpriteId)
    {
        this.oldClassWeaponType = _oldClassWeaponType;
        this.oldClassWeaponSpriteId = _oldClassWeaponSpriteId;
        this.newClassWeaponType = _newClassWeaponType;
        this.newClassWeaponSpriteId = _newClassWeaponSpriteId;
    }

    /*--------------------------------------------
	 * 取得
	--------------------------------------------*/
    // 終了しているか
    public bool isFinish() {
        // Also true before the first SetStart, because NON is the starting state.
        return (state == State.NON);
    }
	
    /// <summary>
    /// Taps in any other state do nothing.
    /// </summary>
    public void OnTouchEvent(GameObject go) {
        if(state == State.ANIMETION_WAIT) {
            SetState(State.ANIMETION_CLOSE);
        }
    }
}

/*
 * Plays a full-screen weapon-disassembly animation and reports when it is done, using a state
 * machine in Update alongside a coroutine. Init must first look up the child objects. SetStart
 * then loads the weapon and reward sprites and moves the state from NON to START. After 0.3 s the
 * Animetion coroutine plays the sequence and ends in ANIMETION_WAIT. A tap then, or during the
 * coroutine (which sets skipFlag so the coroutine stops at its next check), moves to
 * ANIMETION_CLOSE, whose tweens fold the window; END follows 0.6 s later and returns to NON, which
 * deactivates the GameObject and makes isFinish true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponBreakAnimeWindow : MonoBehaviour 
{
	/// <summary>
	/// The background is folded when its height is zero, so opening and closing tween only the y
	/// scale between this value and BG_OPEN_SCALE.
	/// </summary>
	static readonly Vector3 BG_CLOSE_SCALE	= new Vector3(640.0f, 0.0f, 1.0f);
	static readonly Vector3 BG_OPEN_SCALE	= new Vector3(640.0f, 400.0f, 1.0f);
	static readonly Vector3 ITEM_POS = new Vector3(0, -110, 0);
	static readonly Vector3 ITEM_UP_POS = new Vector3(0, -90, 0);
	
	/// <summary>
	/// One timer is shared by START, ANIMETION_CLOSE and END; each of those StartState branches
	/// replaces it, and Update polls it only in those states.
	/// </summary>
	WaitTimeObject waitTime;
	State state = State.NON;
    /// <summary>
    /// ANIMETION has no Update work because the coroutine drives it, and ANIMETION_WAIT only waits
    /// for a tap in OnTouchEvent.
    /// </summary>
    enum State
    {
        NON,
        START,
        ANIMETION,
		ANIMETION_WAIT,
		ANIMETION_CLOSE,
        END,
    };

	SpriteRenderer bg;
	GameObject animeObjects;
	public SpriteRenderer resultSpRenderer2;
	/// <summary>
	/// Slots for the dropped material sprites, indexed in step with matList, so the list needs at
	/// least matList.Count entries.
	/// </summary>
	public List<SpriteRenderer> matSpRendererList;
	BattleUnitObject animeUnit;
	bool animetionEndFlag = false;
	List<Sprite> matList;
	SpriteRenderer lightEffectSp;
	ParticleSystem particle;
	/// <summary>
	/// A value of -1 means no reward: the particle stays off and the other jingle plays instead of
	/// the level-up one.
	/// </summary>
	int getItemId;
	/// <summary>
	/// Effects spawned by the hammer strikes, kept so that InitAnimetion can destroy them on the
	/// next run.
	/// </summary>
	List<BattleEffectObject> battleEffectList = new List<BattleEffectObject>();
	public UILabel breakAnimeResultLabel;
	GameObject lineUpObject;
	GameObject lineDownObject;
	public AdvGear advGear;
	GameObject advGearTopObject;
	GameObject advGearBottomObject;
	public NGUILabel skipText;

	/// <summary>
	/// Looks up child objects by name and must run before SetStart or Update use them. The collider
	/// is stretched to the whole screen so that a tap anywhere reaches OnTouchEvent through onUp.
	/// </summary>
	public void Init()
	{

		animeObjects = transform.FindChild("AnimeObjects").gameObject;

		bg = transform.FindChild("bg").gameObject.GetComponent<SpriteRenderer>();
		lightEffectSp = animeObjects.transform.FindChild("LightEffectSp").gameObject.GetComponent<SpriteRenderer>();
		particle = animeObjects.transform.FindChild("Particle").gameObject.GetComponent<ParticleSystem>();
		particle.renderer.sortingLayerName = "Battle";
		lineUpObject = transform.FindChild("LineUp").gameObject;
		lineDownObject = transform.FindChild("LineDown").gameObject;
		advGearTopObject = advGear.transform.FindChild("GearTop").gameObject;
		advGearBottomObject = advGear.transform.FindChild("GearBottom").gameObject;

		UnityEngine.BoxCollider2D boxCollider2D = this.gameObject.GetComponent<BoxCollider2D>();
		boxCollider2D.size = new Vector2(DefineData.SCREEN_WIDTH, DefineData.SCREEN_HEIGHT);
		MyEventListener.Get(this.gameObject).onUp = OnTouchEvent;

	}
	
	void Update() 
	{
        if (state == State.START)
        {
            if (waitTime.checkWaitTime())
            {
                SetState(State.ANIMETION);
            }
        }
        else if (state == State.ANIMETION)
        {
        }
        else if (state == State.ANIMETION_WAIT || state == State.ANIMETION_CLOSE)
        {
			if (state == State.ANIMETION_CLOSE)
			{
				if (waitTime.checkWaitTime())
				{
					SetState(State.END);
				}
			}
        }
        else if (state == State.END)
        {
			if (waitTime.checkWaitTime())
			{
				animetionEndFlag = false;
				SetState(State.NON);
			}
        }

		if (skipTextFadeFlag && skipTextFadeTime.checkWaitTime())
		{
			skipTextFadeFlag = false;
			if (skipText != null)
			{
				MyTween.Add(skipText.gameObject, 1.0f, 0.0f, MyTween.Loop.PING_PONG_ONCE).
					FadeUIWidget(1, 0, null).OnFinish = skipTextFadeStart;
			}
		}
	}

    /// <summary>
    /// The order matters: FinishState still sees the old state, and StartState sees the new one.
    /// Leaving END is the only exit that does work, which is hiding the window.
    /// </summary>
    void SetState(State nextState)
    {
        FinishState(nextState);
        state = nextState;
        StartState();
    }

	void FinishState(State nextState)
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
            // Deactivating the GameObject also stops any coroutine running on this behaviour, as
            // Unity does for inactive objects.
            this.gameObject.SetActive(false);
        }
    }

    void StartState()
    {
        if (state == State.START)
        {
			waitTime = WaitTimeObject.startTime(0.3f);
        }
        else if (state == State.ANIMETION)
        {
			animetionEndFlag = false;
			StartCoroutine("Animetion");
        }
        else if (state == State.ANIMETION_WAIT)
        {
        }
		else if (state == State.ANIMETION_CLOSE)
		{
			// Closing removes the unit and the result display right away, then folds the window
			// over 0.2 s.
			if (animeUnit != null)
			{
				Destroy(animeUnit.gameObject);
				animeUnit = null;
			}
			breakAnimeResultLabel.gameObject.SetActive(false);
			resultSpRenderer2.gameObject.SetActive(false);
			particle.gameObject.SetActive(false);

			// Every close tween takes 0.2 s, well inside the 0.6 s wait set below, so the OnFinish
			// hiding has run before END begins.
			MyTween tween = MyTween.Add(bg.gameObject, 0.2f, 0, MyTween.Loop.ONCE);
			tween.Scale(BG_CLOSE_SCALE);
			tween.OnFinish += () => 
			{
				bg.gameObject.SetActive(false);
				lineUpObject.gameObject.SetActive(false);
				lineDownObject.gameObject.SetActive(false);
				advGear.setActive(false);
			};
			MyTween.Add(lineUpObject.gameObject, 0.2f, 0, MyTween.Loop.ONCE).
				Move(Vector3.zero);
			MyTween.Add(lineDownObject.gameObject, 0.2f, 0, MyTween.Loop.ONCE).
				Move(Vector3.zero);

			advGear.fadeOut();
			MyTween.Add(advGearTopObject.gameObject, 0.2f, 0, MyTween.Loop.ONCE).
				Move(Vector3.zero);
			MyTween.Add(advGearBottomObject.gameObject, 0.2f, 0, MyTween.Loop.ONCE).
				Move(Vector3.zero);

			if (skipText != null)
			{
				Destroy(skipText.gameObject);
				skipText = null;
			}

			waitTime = WaitTimeObject.startTime(0.6f);
        }
        else if (state == State.END)
        {
			waitTime = WaitTimeObject.startTime(0.01f);

        }
    }

	/// <summary>
	/// Called at the start of every Animetion run to undo what a previous or skipped run left
	/// behind: sprites, tweens, spawned effects, the particle and the skip hint.
	/// </summary>
	void InitAnimetion()
	{
		skipFlag = false;
		bg.transform.localScale = BG_CLOSE_SCALE;
		bg.gameObject.SetActive(false);
		
		// The destroyed unit is not cleared here, but Animetion replaces the reference after its
		// first 0.5 s wait.
		if (animeUnit != null)
		{
			Destroy(animeUnit.gameObject);
		}

		foreach(SpriteRenderer spRender in matSpRendererList)
		{
			spRender.sprite = null;
			spRender.transform.localScale = Vector3.one*1;
		}

		MyTween tween = animeObjects.GetComponent<MyTween>();
		if (tween != null)
		{
			tween.Clear();
		}
		animeObjects.transform.localPosition = Vector3.zero;

		lightEffectSp.transform.localScale = Vector3.zero;
		lightEffectSp.gameObject.SetActive(false);
		lightEffectSp.color = Color.white;


		animetionEndFlag = false;

		tween = resultSpRenderer2.gameObject.GetComponent<MyTween>();
		if (tween != null)
		{
			tween.Clear();
		}
		resultSpRenderer2.gameObject.SetActive(false);
		resultSpRenderer2.transform.localPosition = ITEM_POS;
		resultSpRenderer2.transform.localScale = Vector3.one * 3.0f;
		// The result icon starts at triple size and half alpha; the result tween later shrinks it
		// to 0.5 and raises alpha to 1.
		Color tempColor = new Color(1, 1, 1, 0.5f);
		resultSpRenderer2.color = tempColor;

		for (int i = 0; i < battleEffectList.Count; i++)
		{
			Destroy(battleEffectList[i].gameObject);
		}
		battleEffectList.Clear();

		particle.loop = true;
		particle.Clear();
		particle.gameObject.SetActive(false);
		breakAnimeResultLabel.gameObject.SetActive(false);

		// On iPad, x sits 14 units from the left edge and y scales by width/640. For example, a
		// screenWidth of 768 gives x = 14 − 384 = −370 and y = −169 × 768 / 640 = −202.8.
		float skipX = -306.0f;
		float skipY = -169.0f;
		if (GlobalData.Get().iPadFlag)
		{
			// NGUIのカメラの端！
			skipX = 14.0f - GlobalData.Get().screenWidth/2.0f;
			skipY = skipY * GlobalData.Get().screenWidth / 640;
		}

		skipText = NGUILabel.CreateObject(breakAnimeResultLabel.transform.parent.gameObject, "画面タップで SKIP", skipX, skipY);
		Util.set_scale(skipText.gameObject, 1.0f, 1.5f);
		skipText.setFontSize(20);
		skipText.setFontColor(1);
		skipText.setEffectOutline(Color.black);
		skipText.setAlpha(0);
		// Fades the hint in over 1 s after a 1.2 s delay; its OnFinish starts the blink loop that
		// Update continues.
		MyTween.Add(skipText.gameObject, 1, 1.2f, MyTween.Loop.ONCE).FadeUIWidget(0, 1, null).OnFinish = skipTextFadeStart;
	}
	
    /// <summary>
    /// Nearly every wait is followed by a skipFlag check, so a tap ends the coroutine early without
    /// reaching ANIMETION_WAIT; ANIMETION_CLOSE does the cleanup instead.
    /// </summary>
    IEnumerator Animetion()
    {
		InitAnimetion();

		bg.gameObject.SetActive(true);
		MyTween tween = MyTween.Add(bg.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE);
		tween.Scale(BG_OPEN_SCALE, MyTween.EaseExpoIn);

		lineUpObject.SetActive(true);
		// The lines and gears move to ±200, half the open background height, so they travel with
		// its top and bottom edges as it expands.
		MyTween.Add(lineUpObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).
			Move(new Vector3(0, BG_OPEN_SCALE.y/2.0f), MyTween.EaseExpoIn);

		lineDownObject.SetActive(true);
		MyTween.Add(lineDownObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).
			Move(new Vector3(0, -BG_OPEN_SCALE.y/2.0f), MyTween.EaseExpoIn);

		advGear.setActive(true);
		advGear.fadeIn();
		MyTween.Add(advGearTopObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).
			Move(new Vector3(0, BG_OPEN_SCALE.y/2.0f), MyTween.EaseExpoIn);
		MyTween.Add(advGearBottomObject.gameObject, 0.2f, 0.0f, MyTween.Loop.ONCE).
			Move(new Vector3(0, -BG_OPEN_SCALE.y/2.0f), MyTween.EaseExpoIn);

		yield return new WaitForSeconds(0.5f);
		if (skipFlag)	yield break;

		//ダルトンを出す
		UnitMasterData.Data dalton = UnitMasterData.Get(8);
		animeUnit = BattleUnitObject.CreateObjectAttack(animeObjects, 
		                                                BattleUnitObject.ATTRIBUTE_ALLY, 
		                                                dalton.classId, 
		                                                dalton.charaId, 
		                                                0.0f*640+100, 
		                                                -0.0f*960-100,
		                                                10);
		animeUnit.setWeapon(10, "10_0013");
		animeUnit.setState(0, true);

		//光のエフェクトを広がらせる
		lightEffectSp.gameObject.SetActive(true);

		// The light grows from the zero scale set in InitAnimetion to 150 over 1 s.
		tween = MyTween.Add(lightEffectSp.gameObject, 1.0f, 0, MyTween.Loop.ONCE);
		tween.Scale(Vector3.one*1.5f*100);
		
		yield return new WaitForSeconds(1.5f);
		if (skipFlag)	yield break;

		float lightScaleRate = 100;

		float waitTmp = 0.6f;
		// Each material drops from y 50 to −140 while shrinking to 0.2 over 0.6 s. The loop has no
		// skipFlag check, so a tap during it takes effect after the 0.1 s wait that follows.
		for (int i = 0; i < matList.Count; i++)
		{
			SpriteRenderer spRender = matSpRendererList[i];
			spRender.sprite = matList[i];
			spRender.transform.localPosition = new Vector3(0, 50, 0);
			tween = MyTween.Add(spRender.gameObject, 0.6f, 0, MyTween.Loop.ONCE);
			tween.Move(new Vector3(0, -140, 0), MyTween.EaseBackIn);
			tween.Scale(Vector3.one*0.2f, MyTween.EaseLiner);
			if (GlobalData.Get().soundManager != null)
				GlobalData.Get().soundManager.playSe(SoundManager.SE_FORGING_THROW);

			// On landing, the light's x and y grow by lightScaleRate from their current values
			// over 0.3 s. For example, with one material and the first light tween complete, 150
			// becomes 250.
			tween.OnFinish += () =>
			{
				//光を大きくする
				Vector3 lightScale = lightEffectSp.transform.localScale;
				lightScale.x += lightScaleRate;
				lightScale.y += lightScaleRate;
				tween = MyTween.Add(lightEffectSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Scale(lightScale, MyTween.EaseBounceOut);
			};

			yield return new WaitForSeconds(waitTmp);
		}

		yield return new WaitForSeconds(0.1f);
		if (skipFlag)	yield break;

		for (int i = 0; i < matList.Count; i++)
		{
			SpriteRenderer spRender = matSpRendererList[i];
			spRender.sprite = null;
		}

		// Three hammer strikes of 0.75 s each (0.3 + 0.1 + 0.05 + 0.1 + 0.2), about 2.25 s in all.
		int cnt = 0;
		while (cnt < 3)
		{
			if (animeUnit != null)
			{
				animeUnit.setState(32, true);
			}
			yield return new WaitForSeconds(0.3f);
			if (skipFlag)	yield break;
			

			// Each strike adds 50 to whatever scale the light has now; starting from 250 that
			// gives 300, 350 and 400 once each earlier tween has finished.
			Vector3 lightScale = lightEffectSp.transform.localScale;
			lightScale.x += 50;
			lightScale.y += 50;
			tween = MyTween.Add(lightEffectSp.gameObject, 0.2f, 0, MyTween.Loop.ONCE);
			tween.Scale(lightScale);

			BattleEffectObject be = BattleEffectObject.CreateObject(animeObjects, 15, 0, -150);
			battleEffectList.Add(be);
			if (GlobalData.Get().soundManager != null)
				GlobalData.Get().soundManager.playSe(SoundManager.SE_FORGING_HAMMER);

			yield return new WaitForSeconds(0.1f);
			if (skipFlag)	yield break;

			// A 10-unit ping-pong shake, cleared after 0.05 s, with the position reset to zero so
			// that no offset is left behind.
			tween = MyTween.Add(animeObjects, 0.025f, 0, MyTween.Loop.PING_PONG_LOOP);
			tween.Move(Vector3.down*10);
			yield return new WaitForSeconds(0.05f);
			if (skipFlag)	yield break;
			tween.Clear();
			animeObjects.transform.localPosition = Vector3.zero;

			yield return new WaitForSeconds(0.1f);
			if (skipFlag)	yield break;
			if (animeUnit != null)
			{
				animeUnit.setState(0, true);
			}
			yield return new WaitForSeconds(0.2f);
			if (skipFlag)	yield break;

			cnt++;
		}

		if (animeUnit != null)
		{
			animeUnit.setState(3, true);
		}

		yield return new WaitForSeconds(0.8f);
		if (skipFlag)	yield break;

		if (GlobalData.Get().soundManager != null)
			GlobalData.Get().soundManager.playSe(SoundManager.SE_FORGING_HAMMER_2);
		BattleEffectObject be2 = BattleEffectObject.CreateObject(animeObjects, 16, 0, -150);
		battleEffectList.Add(be2);

		//光を一瞬大きくして暗転
		tween = MyTween.Add(lightEffectSp.gameObject, 1.0f, 0, MyTween.Loop.ONCE);
		// The light grows to 3000 over 1 s to give the blackout.
		tween.Scale(Vector3.one*30*100);

		tween = MyTween.Add(animeObjects, 0.025f, 0, MyTween.Loop.PING_PONG_LOOP);
		tween.Move(Vector3.down*40);
		yield return new WaitForSeconds(0.1f);
		if (skipFlag)	yield break;
		tween.Clear();
		animeObjects.transform.localPosition = Vector3.zero;

		//しばらく暗転
		yield return new WaitForSeconds(0.7f);
		if (skipFlag)	yield break;

		//パーティクル出して明るく
		if (animeUnit != null)
		{
			animeUnit.setState(0, true);
		}
		// The particle appears only when there is a reward.
		particle.gameObject.SetActive(getItemId != -1);

		tween = MyTween.Add(lightEffectSp.gameObject, 1.0f, 0, MyTween.Loop.ONCE);
		tween.Scale(Vector3.one*40*100);
		// The light grows on to 4000 while fading to zero, which turns the blackout into a fade
		// back to normal.
		tween.Fade(0);

		yield return new WaitForSeconds(0.1f);
		if (skipFlag)	yield break;

		//リワードもらった表示
		if (getItemId != -1)
		{
			// リワードあり
			if (GlobalData.Get().soundManager != null)
				GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_LEVELUP, false);
		}
		else
		{
			// リワードなし
			if (GlobalData.Get().soundManager != null)
				GlobalData.Get().soundManager.playJingle(SoundManager.JINGLE_OVER, false);
		}
		//resultAnime
		resultSpRenderer2.gameObject.SetActive(true);
		tween = MyTween.Add(resultSpRenderer2.gameObject, 1.0f, 0, MyTween.Loop.ONCE);
		tween.Scale(Vector3.one*0.5f);
		tween.Fade(1.0f);

		yield return new WaitForSeconds(1.0f);
		if (skipFlag)	yield break;


		lightEffectSp.gameObject.SetActive(false);
		breakAnimeResultLabel.gameObject.SetActive(true);


		// Reached only when the sequence was not skipped; from here the window waits for a tap.
		SetState(State.ANIMETION_WAIT);
    }

	bool skipFlag = false;
	
	/// <summary>
	/// Makes the coroutine stop at its next check and hides the light at once, instead of leaving
	/// it visible until the sequence reaches its end.
	/// </summary>
	void SetSkip()
	{
		skipFlag = true;
		lightEffectSp.gameObject.SetActive(false);
	}

	/// <summary>
	/// Always activates the GameObject, but only a call in NON starts a run; calls during a run
	/// change nothing else. matList gets just the weapon icon, or nothing if that lookup returns
	/// null, in which case the drop loop runs zero times.
	/// </summary>
	public void SetStart(WeaponMasterData.Data mstWeaponData)
	{
		this.gameObject.SetActive(true);
		
		if (state == State.NON)
		{
			getItemId = mstWeaponData.breakItemId;
			matList = new List<Sprite>();
			//アニメ更新
			//武器のスプライト
			Sprite resultSprite = null;
			resultSprite = WeaponMasterData.GetIconSprite(mstWeaponData.weaponType, mstWeaponData.imageId);
			if (resultSprite != null)
				matList.Add(resultSprite);

			ItemMasterData.Data itemData = ItemMasterData.Get(getItemId);
			Sprite itemSp = ItemMasterData.GetIconSprite(itemData.imageId);
			resultSpRenderer2.sprite = itemSp;
			// The message is built from the weapon name, a line break and the reward item name.
			breakAnimeResultLabel.text = mstWeaponData.name + "を分解して\n" + itemData.name + "を手に入れました";
			
			SetState(State.START);
		}
	}
	
	/// <summary>
	/// True before the first start and again once END has finished.
	/// </summary>
	public bool isFinish()
	{
		return (state == State.NON);
	}

	/// <summary>
	/// A tap during ANIMETION skips and closes, a tap in ANIMETION_WAIT closes, and taps in other
	/// states are ignored.
	/// </summary>
	public void OnTouchEvent(GameObject go)
	{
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

	bool skipTextFadeFlag = false;
	WaitTimeObject skipTextFadeTime;
	MyTween skipTextMyTween;

	/// <summary>
	/// Starts the 1.4 s pause before the next blink; the fade tweens' OnFinish calls this, and
	/// Update runs the fade once the pause ends.
	/// </summary>
	void skipTextFadeStart()
	{
		skipTextFadeFlag = true;
		skipTextFadeTime = WaitTimeObject.startTime(1.4f);
	}
}

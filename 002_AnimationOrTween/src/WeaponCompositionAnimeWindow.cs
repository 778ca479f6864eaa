/*
 * Plays a timed forging result animation in a window: it drops material icons into a growing
 * light, has a unit hammer three times, then reveals the result weapon or a failure message.
 * Callers run Init once, call one of the SetStart overloads while idle, and then poll isFinish. A
 * small state machine drives the run. Update advances the timed states through waitTime, the
 * Animetion coroutine hands over to ANIMETION_WAIT when it ends, and OnTouchEvent starts the
 * close. The close tweens everything shut and, after END, deactivates the window and returns to
 * NON.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponCompositionAnimeWindow : MonoBehaviour {

	/// <summary>
	/// The closed background has zero height and the open one is 400 high, so it unfolds
	/// vertically. Half the open height (200) is where the line and gear objects move, so they sit
	/// on its edges.
	/// </summary>
	static readonly Vector3 BG_CLOSE_SCALE = new Vector3( 640 , 0 , 1 );
	static readonly Vector3 BG_OPEN_SCALE = new Vector3( 640 , 400 , 1 );
	/// <summary>
	/// Both result sprites are reset to this position in InitAnimetion.
	/// </summary>
	static readonly Vector3 WEAPON_POS = new Vector3( 0 , -110 , 0 );
	static readonly Vector3 WEAPON_UP_POS = new Vector3( 0 , -90 , 0 );

	/// <summary>
	/// Update polls a timer only in START, ANIMETION_CLOSE and END. ANIMETION leaves through the
	/// coroutine's final SetState, and ANIMETION_WAIT leaves only through OnTouchEvent.
	/// </summary>
	private enum State {
		NON ,
		START ,
		ANIMETION ,
		ANIMETION_WAIT ,
		ANIMETION_CLOSE ,
		END ,
	}
	/// <summary>
	/// A new timer is created on every entry to START, ANIMETION_CLOSE and END, which are the only
	/// states whose Update branch reads it.
	/// </summary>
	private WaitTimeObject waitTime = null;
	private State state = State.NON;

	private SpriteRenderer bg = null;
	private GameObject animeObjects = null;
	public SpriteRenderer resultSpRenderer;
	public SpriteRenderer resultSpRenderer2;
	public List<SpriteRenderer> matSpRendererList;

	private BattleUnitObject animeUnit = null;
	private bool animetionEndFlag = false;
	/// <summary>
	/// Holds only the non-null material sprites, in slot order; the i-th sprite is shown on the
	/// i-th entry of matSpRendererList.
	/// </summary>
	private List<Sprite> matList = null;
	private SpriteRenderer lightEffectSp = null;
	private ParticleSystem particle;
	/// <summary>
	/// Effects spawned during hammering are kept here so that InitAnimetion can destroy them before
	/// the next run.
	/// </summary>
	private List<BattleEffectObject> battleEffectList = new List<BattleEffectObject>();

	/// <summary>
	/// -1 marks a failed result; it chooses the result sprite and text, the jingle, and whether
	/// particles show.
	/// </summary>
	private int getWeaponId = 0;
	private int resultState = 0;

	public UILabel compositonAnimeResultLabel;
	public UILabel compositonAnimeRateLabel;
	private GameObject lineUpObject;
	private GameObject lineDownObject;

	public AdvGear advGear;
	private GameObject advGearTopObject;
	private GameObject advGearBottomObject;

	/// <summary>
	/// Must run before SetStart, because it caches children looked up by name. It also sizes the
	/// collider to the screen, so a tap anywhere on the window reaches OnTouchEvent.
	/// </summary>
	public void Init() {
		animeObjects = transform.FindChild( "AnimeObjects" ).gameObject;
		bg = transform.FindChild( "bg" ).gameObject.GetComponent<SpriteRenderer>();
		lightEffectSp = animeObjects.transform.FindChild( "LightEffectSp" ).gameObject.GetComponent<SpriteRenderer>();
		particle = animeObjects.transform.FindChild( "Particle" ).gameObject.GetComponent<ParticleSystem>();
		particle.renderer.sortingLayerName = "Battle";
		lineUpObject = transform.FindChild( "LineUp" ).gameObject;
		lineDownObject = transform.FindChild( "LineDown" ).gameObject;
		advGearTopObject = advGear.transform.FindChild( "GearTop" ).gameObject;
		advGearBottomObject = advGear.transform.FindChild( "GearBottom" ).gameObject;

		BoxCollider2D bc = gameObject.GetComponent<BoxCollider2D>();
		bc.size = new Vector2( DefineData.SCREEN_WIDTH , DefineData.SCREEN_HEIGHT );
		MyEventListener.Get( gameObject ).onUp = OnTouchEvent;
	}

	/// <summary>
	/// Only the timed states are handled here; each moves on once its wait time has passed.
	/// </summary>
	void Update() {
		if( state == State.START ) {

			if( waitTime.checkWaitTime() ) {
				SetState( State.ANIMETION );
			}

		} else if( state == State.ANIMETION ) {

		} else if( state == State.ANIMETION_WAIT ) {

		} else if( state == State.ANIMETION_CLOSE ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.END );
			}

		} else if( state == State.END ) {

			if( waitTime.checkWaitTime() ) {
				animetionEndFlag = false;
				SetState( State.NON );
			}
		}
	}

	/// <summary>
	/// FinishState runs while state still holds the old value, so it cleans up the state being
	/// left. StartState then reads the new value.
	/// </summary>
	private void SetState( State nextState ) {
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	/// <summary>
	/// Only leaving END does work: it hides the window as the machine returns to NON.
	/// </summary>
	private void FinishState( State nextState ) {
		if( state == State.START ) return;

		if( state == State.ANIMETION ) {

		} else if( state == State.ANIMETION_WAIT ) {

		} else if( state == State.ANIMETION_CLOSE ) {

		} else if( state == State.END ) {
			gameObject.SetActive( false );
		}
	}

	private void StartState() {
		if( state == State.START ) {
			// A 0.3 s pause before the animation coroutine starts.
			waitTime = WaitTimeObject.startTime( 0.3f );

		} else if( state == State.ANIMETION ) {
			animetionEndFlag = false;
			StartCoroutine( "Animetion" );

		} else if( state == State.ANIMETION_WAIT ) {

		} else if( state == State.ANIMETION_CLOSE ) {

			// The unit spawned by Animetion is removed on close, and the reference is cleared.
			if( animeUnit != null ) {
				Destroy( animeUnit.gameObject );
				animeUnit = null;
			}
			compositonAnimeRateLabel.gameObject.SetActive( false );
			compositonAnimeResultLabel.gameObject.SetActive( false );
			resultSpRenderer.gameObject.SetActive( false );
			resultSpRenderer2.gameObject.SetActive( false );
			particle.gameObject.SetActive( false );

			// The background collapses to zero height over 0.2 s. When that tween finishes, the
			// background, lines and gears are hidden.
			MyTween tween = MyTween.Add( bg.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE );
			tween.Scale( BG_CLOSE_SCALE );
			tween.OnFinish += () => {
				bg.gameObject.SetActive( false );
				lineUpObject.gameObject.SetActive( false );
				lineDownObject.gameObject.SetActive( false );
				advGear.setActive( false );
			};

			// Lines and gears slide back to the centre together with the background collapse.
			MyTween.Add( lineUpObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( Vector3.zero );
			MyTween.Add( lineDownObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( Vector3.zero );

			advGear.fadeOut();
			MyTween.Add( advGearTopObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( Vector3.zero );
			MyTween.Add( advGearBottomObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( Vector3.zero );

			// 0.6 s lets the 0.2 s close tweens finish before END.
			waitTime = WaitTimeObject.startTime( 0.6f );

		} else if( state == State.END ) {
			// After this 0.01 s wait, Update moves to NON, and FinishState(END) deactivates the
			// object.
			waitTime = WaitTimeObject.startTime( 0.01f );
		}
	}

	/// <summary>
	/// Resets everything the previous run changed. Clearing the tweens on animeObjects and
	/// resultSpRenderer2 stops any shake or reveal still running from an earlier run.
	/// </summary>
	private void InitAnimetion() {
		bg.transform.localScale = BG_CLOSE_SCALE;
		bg.gameObject.SetActive( false );
		// The reference is not nulled here; Animetion assigns a new unit after its first wait.
		if( animeUnit != null ) Destroy( animeUnit.gameObject );

		foreach( var matRender in matSpRendererList ) {
			matRender.sprite = null;
			matRender.transform.localScale = Vector3.one * 1.0f;
		}

		MyTween tween = animeObjects.GetComponent<MyTween>();
		if( tween != null ) {
			tween.Clear();
		}
		animeObjects.transform.localPosition = Vector3.zero;
		lightEffectSp.transform.localScale = Vector3.zero;
		lightEffectSp.gameObject.SetActive( false );
		lightEffectSp.color = Color.white;

		animetionEndFlag = false;
		resultSpRenderer.gameObject.SetActive( false );
		resultSpRenderer.transform.localPosition = WEAPON_POS;
		tween = resultSpRenderer2.gameObject.GetComponent<MyTween>();
		if( tween != null ) {
			tween.Clear();
		}
		resultSpRenderer2.gameObject.SetActive( false );
		resultSpRenderer2.transform.localPosition = WEAPON_POS;
		// The result sprite starts at 3x scale and half alpha, so the reveal tween shrinks it to
		// 1x and brings it to full alpha.
		resultSpRenderer2.transform.localScale = Vector3.one * 3.0f;
		resultSpRenderer2.color = new Color( 1.0f , 1.0f , 1.0f , 0.5f );

		for( int i = 0; i < battleEffectList.Count; i++ ) {
			Destroy( battleEffectList[i].gameObject );
		}
		battleEffectList.Clear();


		particle.loop = true;
		particle.Clear();
		particle.gameObject.SetActive( false );

		compositonAnimeRateLabel.gameObject.SetActive( false );
		compositonAnimeResultLabel.gameObject.SetActive( false );

	}

	/// <summary>
	/// Timeline: 0.5 s opening, 1.5 s light intro, 0.6 s per material, three strikes of 0.75 s
	/// each, 1.6 s final blow and 1.1 s reveal. With 5 materials this gives
	/// 0.5+1.5+3.0+0.1+2.25+1.6+1.1 = 10.05 s.
	/// </summary>
	private IEnumerator Animetion() {

		InitAnimetion();
		bg.gameObject.SetActive( true );
		MyTween tweenTmp = MyTween.Add( bg.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE );
		tweenTmp.Scale( BG_OPEN_SCALE , MyTween.EaseExpoIn );

		lineUpObject.SetActive( true );
		// Both lines move to ±200, the edges of the opened background.
		MyTween.Add( lineUpObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( new Vector3( 0 , BG_OPEN_SCALE.y / 2.0f ) , MyTween.EaseExpoIn );

		lineDownObject.SetActive( true );
		MyTween.Add( lineDownObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( new Vector3( 0 , -BG_OPEN_SCALE.y / 2.0f ) , MyTween.EaseExpoIn );

		advGear.setActive( true );
		advGear.fadeIn();
		MyTween.Add( advGearTopObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( new Vector3( 0 , BG_OPEN_SCALE.y / 2.0f ) , MyTween.EaseExpoIn );
		MyTween.Add( advGearBottomObject.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE ).Move( new Vector3( 0 , -BG_OPEN_SCALE.y / 2.0f ) , MyTween.EaseExpoIn );

		// Waits past the 0.2 s open tweens before spawning the unit.
		yield return new WaitForSeconds( 0.5f );

		UnitMasterData.Data unitData = UnitMasterData.Get( 8 );
		animeUnit = BattleUnitObject.CreateObjectAttack( animeObjects , BattleUnitObject.ATTRIBUTE_ALLY , unitData.classId , unitData.charaId , 100 , -100 , 10 );
		animeUnit.setWeapon( 10, "10_0013" );
		animeUnit.setState( BattleUnitObject.OBJECT_STATE.Wait , true );

		lightEffectSp.gameObject.SetActive( true );
		tweenTmp = MyTween.Add( lightEffectSp.gameObject , 1.0f , 0.0f , MyTween.Loop.ONCE );
		// The light grows from the zero scale set by InitAnimetion to 150 over 1 s.
		tweenTmp.Scale( Vector3.one * 1.5f * 100.0f );

		compositonAnimeRateLabel.gameObject.SetActive( true );

		yield return new WaitForSeconds( 1.5f );

		// One light step per material, each 100 divided by one less than the count (at least 1);
		// with two or more materials the light grows by 100 plus one step, e.g. 5 materials give
		// 25 per step, 125 in all. With one material the step is 100; with none the loop does not run.
		float lightScaleRate = ( 1.0f / Mathf.Max( 1 , matList.Count - 1 ) ) * 100.0f;
		float waitTmp = 0.6f;
		for( int i = 0; i < matList.Count; i++ ) {
			// Each icon drops from y 50 to -140 while shrinking to 0.2 over 0.6 s. The loop waits
			// the same 0.6 s, so each drop starts as the previous one lands.
			SpriteRenderer spRender = matSpRendererList[i];
			spRender.sprite = matList[i];
			spRender.transform.localPosition = new Vector3( 0 , 50 , 0 );

			tweenTmp = MyTween.Add( spRender.gameObject , waitTmp , 0.0f , MyTween.Loop.ONCE );
			tweenTmp.Move( new Vector3( 0 , -140 , 0 ) , MyTween.EaseBackIn );
			tweenTmp.Scale( Vector3.one * 0.2f , MyTween.EaseLiner );

			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_FORGING_THROW );
			}

			// When a drop lands, the light bounces up by one step from its scale at that moment,
			// so the steps accumulate.
			tweenTmp.OnFinish += () => {
				Vector3 lightScaleTmp = lightEffectSp.transform.localScale;
				lightScaleTmp.x += lightScaleRate;
				lightScaleTmp.y += lightScaleRate;

				tweenTmp = MyTween.Add( lightEffectSp.gameObject , 0.3f , 0.0f , MyTween.Loop.ONCE );
				tweenTmp.Scale( lightScaleTmp , MyTween.EaseBounceOut );
			};

			yield return new WaitForSeconds( waitTmp );

		}

		yield return new WaitForSeconds( 0.1f );

		// Hides the dropped icons; their scales are restored by the next InitAnimetion.
		for( int i = 0; i < matList.Count; i++ ) {
			matSpRendererList[i].sprite = null;
		}

		// Each strike: charge pose, the light grows 50, an effect and a hammer sound play, then a
		// 10-unit ping-pong shake runs for 0.05 s. The shake is cleared and the position reset to
		// zero, so no offset is left.
		for( int loopCount = 0; loopCount < 3; loopCount++ ) {
			animeUnit.setState( BattleUnitObject.OBJECT_STATE.Charge , true );
			yield return new WaitForSeconds( 0.3f );

			Vector3 lightScale = lightEffectSp.transform.localScale;
			lightScale.x += 50.0f;
			lightScale.y += 50.0f;

			tweenTmp = MyTween.Add( lightEffectSp.gameObject , 0.2f , 0.0f , MyTween.Loop.ONCE );
			tweenTmp.Scale( lightScale );

			BattleEffectObject be = BattleEffectObject.CreateObject( animeObjects , 15 , 0.0f , -150.0f , false );
			battleEffectList.Add( be );

			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_FORGING_HAMMER );
			}

			yield return new WaitForSeconds( 0.1f );

			tweenTmp = MyTween.Add( animeObjects , 0.025f , 0.0f , MyTween.Loop.PING_PONG_LOOP );
			tweenTmp.Move( Vector3.down * 10.0f );

			yield return new WaitForSeconds( 0.05f );

			tweenTmp.Clear();
			animeObjects.transform.localPosition = Vector3.zero;

			yield return new WaitForSeconds( 0.1f );

			animeUnit.setState( BattleUnitObject.OBJECT_STATE.Wait , true );

			yield return new WaitForSeconds( 0.2f );
		}

		// The final blow uses a 40-unit shake for 0.1 s and grows the light to 3000.
		animeUnit.setState( BattleUnitObject.OBJECT_STATE.Blow , true );

		yield return new WaitForSeconds( 0.8f );

		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_FORGING_HAMMER_2 );
		}

		BattleEffectObject be2 = BattleEffectObject.CreateObject( animeObjects , 16 , 0.0f , -150.0f , false );
		battleEffectList.Add( be2 );
		tweenTmp = MyTween.Add( lightEffectSp.gameObject , 1.0f , 0.0f , MyTween.Loop.ONCE );
		tweenTmp.Scale( Vector3.one * 30.0f * 100.0f );

		tweenTmp = MyTween.Add( animeObjects , 0.025f , 0.0f , MyTween.Loop.PING_PONG_LOOP );
		tweenTmp.Move( Vector3.down * 40.0f );

		yield return new WaitForSeconds( 0.1f );

		tweenTmp.Clear();
		animeObjects.transform.localPosition = Vector3.zero;

		yield return new WaitForSeconds( 0.7f );

		animeUnit.setState( BattleUnitObject.OBJECT_STATE.Wait , true );

		// Particles appear only on success.
		particle.gameObject.SetActive( getWeaponId != -1 );
		// The light expands to 4000 while fading to zero over 1 s; it is hidden after the reveal.
		tweenTmp = MyTween.Add( lightEffectSp.gameObject , 1.0f , 0.0f , MyTween.Loop.ONCE );
		tweenTmp.Scale( Vector3.one * 40.0f * 100.0f );
		tweenTmp.Fade( 0.0f );

		yield return new WaitForSeconds( 0.1f );

		if( getWeaponId != -1 ) {
			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playJingle( SoundManager.JINGLE_LEVELUP );
			}
		} else {
			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playJingle( SoundManager.JINGLE_OVER );
			}
		}
		// Reveals the result by scaling it from 3x down to 1x and fading from half to full alpha
		// over 1 s.
		resultSpRenderer2.gameObject.SetActive( true );
		tweenTmp = MyTween.Add( resultSpRenderer2.gameObject , 1.0f , 0.0f , MyTween.Loop.ONCE );
		tweenTmp.Scale( Vector3.one );
		tweenTmp.Fade( 1.0f );

		yield return new WaitForSeconds( 1.0f );

		lightEffectSp.gameObject.SetActive( false );

		compositonAnimeResultLabel.gameObject.SetActive( true );

		// The coroutine ends here; from now on only a touch moves the window on.
		SetState( State.ANIMETION_WAIT );

	}

	/// <summary>
	/// Ignored unless idle, so calls made during a run do nothing. It collects up to five material
	/// sprites, dropping slots that give no sprite, then sets the result sprites and text, with an
	/// empty rate label, before entering START.
	/// </summary>
	public void SetStart( WeaponCompMasterData.Data compData , int getWeaponId , int resultState ) {
		if( state == State.NON ) {
			this.getWeaponId = getWeaponId;
			this.resultState = resultState;

			matList = new List<Sprite>();
			Sprite mat = null;
			mat = GetMatSprite( compData.mat1Type , compData.mat1Id );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( compData.mat2Type , compData.mat2Id );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( compData.mat3Type , compData.mat3Id );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( compData.mat4Type , compData.mat4Id );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( compData.mat5Type , compData.mat5Id );
			if( mat != null ) matList.Add( mat );

			compositonAnimeRateLabel.text = string.Empty;

			if( getWeaponId != -1 ) {
				WeaponMasterData.Data getWeapon = WeaponMasterData.Get( getWeaponId );
				Sprite resultSprite = WeaponMasterData.GetIconSprite( getWeapon.weaponType , getWeapon.imageId );
				resultSpRenderer.sprite = resultSprite;
				resultSpRenderer2.sprite = resultSprite;
				
				compositonAnimeResultLabel.text = getWeapon.name + "\nを作ることに成功しました";
			} else {
				resultSpRenderer.sprite = null;
				resultSpRenderer2.sprite = null;

				compositonAnimeResultLabel.text = "失敗しました・・・";
			}

			SetState( State.START );
		}
	}

	/// <summary>
	/// Activates the object even when a run is in progress, but only starts a new run when idle.
	/// The base weapon is the first material, passed as type 1. The rate label shows 100 when
	/// useGoldFlg is set, otherwise the data's draw rate.
	/// </summary>
	public void SetStart( WeaponStrengthMasterData.StrengthData strengthData , int getWeaponId , int resultState , bool useGoldFlg = false ) {
		gameObject.SetActive( true );
		if( state == State.NON ) {
			this.getWeaponId = getWeaponId;
			this.resultState = resultState;

			matList = new List<Sprite>();
			Sprite mat = null;
			mat = GetMatSprite( 1 , strengthData.baseWeaponId );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( strengthData.matType1 , strengthData.matId1 );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( strengthData.matType2 , strengthData.matId2 );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( strengthData.matType3 , strengthData.matId3 );
			if( mat != null ) matList.Add( mat );
			mat = GetMatSprite( strengthData.matType4 , strengthData.matId4 );
			if( mat != null ) matList.Add( mat );

			if( useGoldFlg ) {
				compositonAnimeRateLabel.text = "成功確率 " + "100" + "%";
			} else {
				compositonAnimeRateLabel.text = "成功確率 " + strengthData.getDrawSuccessRate() + "%";
			}

			if( getWeaponId != -1 ) {
				WeaponMasterData.Data getWeapon = WeaponMasterData.Get( getWeaponId );
				Sprite resultSprite = WeaponMasterData.GetIconSprite( getWeapon.weaponType , getWeapon.imageId );
				resultSpRenderer.sprite = resultSprite;
				resultSpRenderer2.sprite = resultSprite;
				
				compositonAnimeResultLabel.text = getWeapon.name + "\nを作ることに成功しました";
			} else {
				resultSpRenderer.sprite = null;
				resultSpRenderer2.sprite = null;

				compositonAnimeResultLabel.text = "失敗しました・・・";
			}

			SetState( State.START );
		}
	}

	/// <summary>
	/// Also true before any run has started.
	/// </summary>
	public bool isFinish() {
		return ( state == State.NON );
	}

	/// <summary>
	/// Types other than Weapon and Item return null, and SetStart leaves those slots out.
	/// </summary>
	private Sprite GetMatSprite( int itemType ,int itemId ) {
		Sprite sprite = null;
		switch( (eCompositionMatType)itemType) {
		case eCompositionMatType.Weapon:
			WeaponMasterData.Data weaponDt = WeaponMasterData.Get( itemId );
			sprite = WeaponMasterData.GetIconSprite( weaponDt.weaponType , weaponDt.imageId );
			break;
		case eCompositionMatType.Item:
			ItemMasterData.Data itemDt = ItemMasterData.Get( itemId );
			sprite = ItemMasterData.GetIconSprite( itemDt.imageId );
			break;
		}
		return sprite;
	}

	/// <summary>
	/// Taps count only after the animation has finished; earlier taps are ignored.
	/// </summary>
	public void OnTouchEvent( GameObject go ) {

		if( state == State.ANIMETION_WAIT ) {
			SetState( State.ANIMETION_CLOSE );
		}
	}

}

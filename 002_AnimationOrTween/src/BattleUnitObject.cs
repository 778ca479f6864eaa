/*
 * Drives one battle character built from a prefab. A static factory instantiates and parents the
 * prefab, then Init gathers the renderers, particle systems and per-animation child objects under
 * it and loads the character's sprites. After that, callers switch behaviour through setState,
 * which maps each state to an animation child and starts colour tweens or timers. Update, run once
 * per frame, advances the timed status-effect and death sequences and applies movement, shake,
 * blow-back hop and glide offsets. Callers learn that a clip has finished by polling
 * checkAnimeEnd, which an AnimationEventListener callback raises.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The component keeps two separate number spaces: state ids for setState and animation ids that
/// index animeObject. They diverge from STATE_TURN on (state 10, animation 9), so a state value
/// must not be passed to setAnimation.
/// </summary>
public class BattleUnitObject : MonoBehaviour
{
	/// <summary><!-- <ja> 通常	</ja the STATE_NON -->.</summary>
	public const int STATE_NON = -1;
	/// <summary><!-- <ja> キャラクター理待ち	</ja the STATE_WAIT -->.</summary>
	public const int STATE_WAIT = 0;
	/// <summary><!-- <ja> 攻撃１段階目		</ja the STATE_ATTACK_1 -->.</summary>
	public const int STATE_ATTACK_1 = 1;
	/// <summary><!-- <ja> 攻撃１段階目２		</ja the STATE_ATTACK_1_2 -->.</summary>
	public const int STATE_ATTACK_1_2 = 2;
	/// <summary><!-- <ja> 攻撃２段階目		</ja the STATE_ATTACK_2 -->.</summary>
	public const int STATE_ATTACK_2 = 3;
	/// <summary><!-- <ja> 攻撃２段階目２		</ja the STATE_ATTACK_2_2 -->.</summary>
	public const int STATE_ATTACK_2_2 = 4;
	/// <summary><!-- <ja> 攻撃３段階目		</ja the STATE_ATTACK_3 -->.</summary>
	public const int STATE_ATTACK_3 = 5;
	/// <summary><!-- <ja> 攻撃３段階目２		</ja the STATE_ATTACK_3_2 -->.</summary>
	public const int STATE_ATTACK_3_2 = 6;
	/// <summary><!-- <ja> 攻撃４段階目		</ja the STATE_ATTACK_4 -->.</summary>
	public const int STATE_ATTACK_4 = 7;
	/// <summary><!-- <ja> ダメージ		</ja the STATE_DAMAGE -->.</summary>
	public const int STATE_DAMAGE = 8;
	/// <summary><!-- <ja> ダメージ毒		</ja the STATE_DAMAGE_POISON -->.</summary>
	public const int STATE_DAMAGE_POISON = 9;
	/// <summary><!-- <ja> 回頭			</ja the STATE_TURN -->.</summary>
	public const int STATE_TURN = 10;
	/// <summary><!-- <ja> しゃがみ		</ja the STATE_SQUET -->.</summary>
	public const int STATE_SQUET = 11;
	/// <summary><!-- <ja> バックステップ	</ja the STATE_BACKDASH -->.</summary>
	public const int STATE_BACKDASH = 12;
	/// <summary><!-- <ja> 走り			</ja the STATE_RUN -->.</summary>
	public const int STATE_RUN = 13;
	/// <summary><!-- <ja> 走り0			</ja the STATE_RUN_0 -->.</summary>
	public const int STATE_RUN_0 = 14;
	/// <summary><!-- <ja> 走り会心0		</ja the STATE_RUN_CRITICAL_0 -->.</summary>
	public const int STATE_RUN_CRITICAL_0 = 15;
	/// <summary><!-- <ja> 走り会心1		</ja the STATE_RUN_CRITICAL_1 -->.</summary>
	public const int STATE_RUN_CRITICAL_1 = 16;
	/// <summary><!-- <ja> 待機走り		</ja the STATE_WAIT_RUN -->.</summary>
	public const int STATE_WAIT_RUN = 17;
	/// <summary><!-- <ja> 待機走り２		</ja the STATE_WAIT_RUN_2 -->.</summary>
	public const int STATE_WAIT_RUN_2 = 18;
	/// <summary><!-- <ja> ジャンプ		</ja the STATE_JUMP -->.</summary>
	public const int STATE_JUMP = 19;
	/// <summary><!-- <ja> ジャンプ着地		</ja the STATE_JUMP_0 -->.</summary>
	public const int STATE_JUMP_0 = 20;
	/// <summary><!-- <ja> 死亡			</ja the STATE_DEAD -->.</summary>
	public const int STATE_DEAD = 21;
	/// <summary><!-- <ja> 移動			</ja the STATE_MOVE -->.</summary>
	public const int STATE_MOVE = 22;
	/// <summary><!-- <ja> スペシャル		</ja the STATE_PERSORMANCE -->.</summary>
	public const int STATE_PERSORMANCE = 23;
	/// <summary><!-- <ja> ガード		</ja the STATE_GUARD -->.</summary>
	public const int STATE_GUARD = 24;
	/// <summary><!-- <ja> 回復			</ja the STATE_HEAL -->.</summary>
	public const int STATE_HEAL = 25;
	/// <summary><!-- <ja> 毒状態エフェクト	</ja the STATE_ABNORMAL_POISON_EFFECT_1 -->.</summary>
	public const int STATE_ABNORMAL_POISON_EFFECT_1 = 26;
	/// <summary><!-- <ja> 毒状態エフェクト２	</ja the STATE_ABNORMAL_POISON_EFFECT_2 -->.</summary>
	public const int STATE_ABNORMAL_POISON_EFFECT_2 = 27;
	/// <summary><!-- <ja> 麻痺状態エフェクト	</ja the STATE_ABNORMAL_STAN_EFFECT_1 -->.</summary>
	public const int STATE_ABNORMAL_STAN_EFFECT_1 = 28;
	/// <summary><!-- <ja> 麻痺状態エフェクト２	</ja the STATE_ABNORMAL_STAN_EFFECT_2 -->.</summary>
	public const int STATE_ABNORMAL_STAN_EFFECT_2 = 29;
	/// <summary><!-- <ja> 暗闇状態エフェクト	</ja the STATE_ABNORMAL_DARK_EFFECT_1 -->.</summary>
	public const int STATE_ABNORMAL_DARK_EFFECT_1 = 30;
	/// <summary><!-- <ja> 暗闇状態エフェクト２	</ja the STATE_ABNORMAL_DARK_EFFECT_2 -->.</summary>
	public const int STATE_ABNORMAL_DARK_EFFECT_2 = 31;
	/// <summary>
	/// Last state id; entering it plays the kajiya_action child, the same state OBJECT_STATE.Charge
	/// names.
	/// </summary>
	public const int STATE_KAJIYA_ACTION = 32;

	/// <summary><!-- <ja> 通常			</ja the ANIME_ID_NON -->.</summary>
	public const int ANIME_ID_NON = -1;
	/// <summary><!-- <ja> キャラクター理待ち	</ja the ANIME_ID_WAIT -->.</summary>
	public const int ANIME_ID_WAIT = 0;
	/// <summary><!-- <ja> 攻撃１段階目		</ja the ANIME_ID_ATTACK_1 -->.</summary>
	public const int ANIME_ID_ATTACK_1 = 1;
	/// <summary><!-- <ja> 攻撃１段階目２		</ja the ANIME_ID_ATTACK_1_2 -->.</summary>
	public const int ANIME_ID_ATTACK_1_2 = 2;
	/// <summary><!-- <ja> 攻撃２段階目		</ja the ANIME_ID_ATTACK_2 -->.</summary>
	public const int ANIME_ID_ATTACK_2 = 3;
	/// <summary><!-- <ja> 攻撃２段階目２		</ja the ANIME_ID_ATTACK_2_2 -->.</summary>
	public const int ANIME_ID_ATTACK_2_2 = 4;
	/// <summary><!-- <ja> 攻撃３段階目		</ja the ANIME_ID_ATTACK_3 -->.</summary>
	public const int ANIME_ID_ATTACK_3 = 5;
	/// <summary><!-- <ja> 攻撃３段階目２		</ja the ANIME_ID_ATTACK_3_2 -->.</summary>
	public const int ANIME_ID_ATTACK_3_2 = 6;
	/// <summary><!-- <ja> 攻撃４段階目		</ja the ANIME_ID_ATTACK_4 -->.</summary>
	public const int ANIME_ID_ATTACK_4 = 7;
	/// <summary><!-- <ja> ダメージ		</ja the ANIME_ID_DAMAGE -->.</summary>
	public const int ANIME_ID_DAMAGE = 8;
	/// <summary><!-- <ja> 回頭			</ja the ANIME_ID_TURN -->.</summary>
	public const int ANIME_ID_TURN = 9;
	/// <summary><!-- <ja> しゃがみ		</ja the ANIME_ID_SQUET -->.</summary>
	public const int ANIME_ID_SQUET = 10;
	/// <summary><!-- <ja> バックステップ	</ja the ANIME_ID_BACKDASH -->.</summary>
	public const int ANIME_ID_BACKDASH = 11;
	/// <summary><!-- <ja> 走り			</ja the ANIME_ID_RUN -->.</summary>
	public const int ANIME_ID_RUN = 12;
	/// <summary><!-- <ja> 走り0			</ja the ANIME_ID_RUN_0 -->.</summary>
	public const int ANIME_ID_RUN_0 = 13;
	/// <summary><!-- <ja> 走り会心0		</ja the ANIME_ID_RUN_CRITICAL_0 -->.</summary>
	public const int ANIME_ID_RUN_CRITICAL_0 = 14;
	/// <summary><!-- <ja> 走り会心1		</ja the ANIME_ID_RUN_CRITICAL_1 -->.</summary>
	public const int ANIME_ID_RUN_CRITICAL_1 = 15;
	/// <summary><!-- <ja> 待機走り		</ja the ANIME_ID_WAIT_RUN -->.</summary>
	public const int ANIME_ID_WAIT_RUN = 16;
	/// <summary><!-- <ja> 待機走り２		</ja the ANIME_ID_WAIT_RUN_2 -->.</summary>
	public const int ANIME_ID_WAIT_RUN_2 = 17;
	/// <summary><!-- <ja> ジャンプ		</ja the ANIME_ID_JUMP -->.</summary>
	public const int ANIME_ID_JUMP = 18;
	/// <summary><!-- <ja> ジャンプ着地		</ja the ANIME_ID_JUMP_0 -->.</summary>
	public const int ANIME_ID_JUMP_0 = 19;
	/// <summary><!-- <ja> スペシャル		</ja the ANIME_ID_PERSORMANCE -->.</summary>
	public const int ANIME_ID_PERSORMANCE = 20;
	/// <summary><!-- <ja> ガード		</ja the ANIME_ID_GUARD -->.</summary>
	public const int ANIME_ID_GUARD = 21;
	/// <summary><!-- <ja> 回復			</ja the ANIME_ID_HEAL -->.</summary>
	public const int ANIME_ID_HEAL = 22;
	/// <summary>
	/// Last animation id; 23 is the last index of animeName, so every ANIME_ID from 0 up selects
	/// the child at the same position there.
	/// </summary>
	public const int ANIME_ID_KAJIYA_ACTION = 23;

	/// <summary>
	/// Attribute picks the sprite sheet suffix in setCharaSprite, where both enemy values load the
	/// _r sheet. With SIDE_AUTO it also sets the blow-back direction, and only ATTRIBUTE_ALLY
	/// drifts toward +x.
	/// </summary>
	public static int ATTRIBUTE_ALLY = 0;
	public static int ATTRIBUTE_ENEMY = 1;
	public static int ATTRIBUTE_ALLY_HEAL = 100;
	public static int ATTRIBUTE_ENEMY_HEAL = 101;
	/// <summary>
	/// Side values steer damageBlow drift: SIDE_RIGHT gives +x, SIDE_LEFT gives -x and SIDE_AUTO
	/// decides by attribute; any other value gives no horizontal drift.
	/// </summary>
	public static int SIDE_AUTO = 0;
	public static int SIDE_RIGHT = 1;
	public static int SIDE_LEFT = 2;

	/// <summary>
	/// Aliases of state ids, to be passed to setState rather than setAnimation;
	/// ANIME_STATE_DAMAGE_BLOW is the death state, which darkens and fades the unit instead of
	/// playing a clip.
	/// </summary>
	public const int ANIME_STATE_DAMAGE_BLOW = STATE_DEAD;
	public const int ANIME_STATE_POISON = STATE_ABNORMAL_POISON_EFFECT_1;
	public const int ANIME_STATE_STANNED = STATE_ABNORMAL_STAN_EFFECT_1;
	public const int ANIME_STATE_DARKNESS = STATE_ABNORMAL_DARK_EFFECT_1;
	public const int ANIMETION_STAY = STATE_WAIT;
	public const int ANIMETION_SUPPORT_MONSTER_CHANGE = STATE_HEAL;
	/// <summary>
	/// Short names for three state ids, again meant for setState.
	/// </summary>
	public static class OBJECT_STATE {
		public const int Wait = STATE_WAIT;
		public const int Charge = STATE_KAJIYA_ACTION;
		public const int Blow = STATE_ATTACK_2;
	}

	public const int BONE_ID_ZERO = 0;
	public const int BONE_ID_WEAPON = 1;

	public const int SORTING_ORDER_1 = 0;
	public const int SORTING_ORDER_2 = 1;

	/// <summary>
	/// Current state id; its default 0 equals STATE_WAIT, so the first setState call, from Init,
	/// runs no exit work.
	/// </summary>
	int state;
	
	public int attribute;
	public int sideFlag;

	/// <summary>
	/// Uniform scale applied by Init; setObjectSize raises it for one class, but only when the
	/// component is added at runtime rather than carried by the prefab.
	/// </summary>
	public float sizeMagn = 1.0f;

	public int layerNumber = 10;

	
	/// <summary>
	/// The body child: vertical effects (blow-back hop, glide, set_h) move it, while horizontal
	/// motion moves the root.
	/// </summary>
	GameObject bodyObject;
	public int classId;
	public int charaId;
	public bool reversFlag;

	/// <summary>
	/// When true, Init raises the sorting order of every non-sprite renderer by 50 relative to the
	/// sprites.
	/// </summary>
	public bool effectLayerUp;

	GameObject child_wait;
	GameObject child_attack_1;
	GameObject child_damage_1;
	GameObject child_damage_2;
	GameObject child_run;

	/// <summary>
	/// base_x and base_y hold the root's last commanded position; damageShake oscillates around
	/// base_x, so a shake pulls the unit back to it.
	/// </summary>
	float base_x;
	float base_y;
	float base_h;
	float now_x;
	float damage_x;

	/// <summary>
	/// Units per second added to the root's x on every frame, in any state, until setMove changes
	/// it.
	/// </summary>
	float moveSpeed;

	/// <summary>
	/// Glide: the X speed moves the root, the Y speed moves the body, and the Y speed itself
	/// changes by glideSpeedYA each second until glideTime expires.
	/// </summary>
	bool glideFlag;
	WaitTimeObject glideTime;
	float glideSpeedX;
	float glideSpeedY;
	float glideSpeedYA;
	/// <summary>
	/// One entry per animeName, in the same order, holding the matching child of body or null when
	/// the prefab lacks that clip, so an animation id indexes it directly.
	/// </summary>
	List<GameObject> animeObject;
	/// <summary>
	/// Tweens that setState, fadeOut, fadeIn and resetAlpha stop or replace; the tweens from
	/// setColor are not added here.
	/// </summary>
	List<MyTween> myTweenList;
	
	
	/// <summary>
	/// Timer for the current timed sequence, either a status-effect step or the death sequence;
	/// Update reads it only in those states.
	/// </summary>
	WaitTimeObject waitTime;
	
	/// <summary>
	/// Raised by animeEnd, lowered when a clip is wired to a listener, on animeResume and on
	/// clearAnimeEnd.
	/// </summary>
	bool animeEndFlag;
	/// <summary>
	/// Every Animator under the root, rebuilt by each animation change that activates a child.
	/// </summary>
	private List<Animator> playAnime;
	/// <summary>
	/// Layer number already applied by setSortingOrder, starting at 0; it turns the next request
	/// into a relative shift.
	/// </summary>
	private int layerNumberNow;
	/// <summary>
	/// Filled once by setLayer during Init; every colour, fade and sprite-swap operation walks this
	/// list.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList;
	private List<ParticleRenderer> particleRendererList;
	private List<MeshRenderer> meshRendererList;
	private List<ParticleSystemRenderer> particlySystemRendererList;
	private List<TrailRenderer> trailRendererList;
	/// <summary>
	/// Optional direct child named shadow; its sprite renderers and those below it go into
	/// shadowSpriteRendererList for the shadow alpha.
	/// </summary>
	private Transform shadowObject;
	private List<SpriteRenderer> shadowSpriteRendererList;
	private List<ParticleSystem> particleList;
	/// <summary>
	/// Sprites for the current weapon, as returned by WeaponData.getCharaSprite.
	/// </summary>
	private Sprite[] weaponSprite;

#region 揺れ_関係
	/// <summary>
	/// The shake works in degrees: the phase runs from 0 to _counter*180 while the amplitude
	/// shrinks linearly with elapsed time.
	/// </summary>
	private bool damageShakeFlag;
	private float damageShakeHeight;
	private float damageShakeTimeEnd;
	private float damageShakeTimeNow;
	private int damageShakeCounter;
	private float damageShakeKakudoSecond;
	private float damageShakeKakudoNow;
	private float damageShakeKakudoEnd;
#endregion

#region ヒット_関係
	/// <summary>
	/// Blow-back works like the shake but drives the body's height with the absolute sine, one hop
	/// per 180 degrees, while the root drifts sideways.
	/// </summary>
	private bool damageBlowFlag;
	private float damageBlowHeight;
	private float damageBlowTimeEnd;
	private float damageBlowTimeNow;
	private float damageBlowCounter;
	private float damageBlowKakudoSecond;
	private float damageBlowKakudoNow;
	private float damageBlowKakudoEnd;
	private float damageBlowSpeedX;
#endregion

	/// <summary>
	/// Alpha given to the shadow sprites in Init.
	/// </summary>
	private float shadowAlpha = 0.6f;

	/// <summary>
	/// Copied onto each Animator only when searchAnimator runs, so a new speed takes effect at the
	/// next animation change.
	/// </summary>
	private float animeSpeed = 1.0f; //!< アニメーションスピード

	/// <summary>
	/// Index of the active child in animeObject, or ANIME_ID_NON when none is active.
	/// </summary>
	private int animeId = ANIME_ID_NON;
	/// <summary>
	/// Child names under body, ordered to match ANIME_ID_WAIT through ANIME_ID_KAJIYA_ACTION.
	/// </summary>
	private static string[] animeName = new string[] {"wait","attack_1","attack_1_2","attack_2","attack_2_2","attack_3","attack_3_2","attack_4","damage","turn","squet","backdash","run","run_0","run_critical_0","run_critical_1","wait_run","wait_run_2","jump","jump_0","performance","guard","heal","kajiya_action"};
	/// <summary>
	/// Death step: -1 means none; 0 means darkening after entering STATE_DEAD; 1 means fading out.
	/// damageBlow with flg_dead sets 1, which keeps the hop from returning the unit to STATE_WAIT.
	/// </summary>
	private int deadEffect = -1;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Timed chains run here: each status effect spends 0.3 s in its _1 step (tinting) and 0.3
		// s in its _2 step (tinting back) before returning to STATE_WAIT. STATE_DAMAGE does
		// nothing per frame.
		if (state == STATE_DAMAGE) {
		} else if (state == STATE_DEAD) {
			// Death takes two timer rounds. When the darkening timer set in setState expires,
			// looping particles stop emitting and a 0.3 s fade-out starts on the same reset timer.
			// When it reports done again the timer is dropped and the unit stays faded.
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					if (deadEffect == 0) {
						// Only looping systems that are still playing are stopped, so one-shot
						// bursts run to their end.
						foreach (ParticleSystem particle in particleList) {
							if (particle.loop && particle.isPlaying) {
								particle.enableEmission = false;
							}
						}
						fadeOut(0.3f, 0.0f);
						waitTime.reset();
						deadEffect = 1;
					} else {
						waitTime = null;
					}
				}
			}
		} else if (state == STATE_ABNORMAL_POISON_EFFECT_1) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_ABNORMAL_POISON_EFFECT_2);
				}
			}
		} else if (state == STATE_ABNORMAL_POISON_EFFECT_2) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_WAIT);
				}
			}
		} else if (state == STATE_ABNORMAL_STAN_EFFECT_1) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_ABNORMAL_STAN_EFFECT_2);
				}
			}
		} else if (state == STATE_ABNORMAL_STAN_EFFECT_2) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_WAIT);
				}
			}
		} else if (state == STATE_ABNORMAL_DARK_EFFECT_1) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_ABNORMAL_DARK_EFFECT_2);
				}
			}
		} else if (state == STATE_ABNORMAL_DARK_EFFECT_2) {
			if (waitTime != null) {
				if (waitTime.checkWaitTime()) {
					setState(STATE_WAIT);
				}
			}
		}
		// Applied every frame in every state, after the state logic.
		Util.move_x(gameObject, moveSpeed*Time.deltaTime);

		// ダメージに伴う揺れ
		if (damageShakeFlag) {
			// Example: damageShake(0.1, 0.5, 2) ends at 360 degrees at 720 per second. At 0.125 s
			// the phase is 90 and the amplitude 0.075, so x is base_x + 0.075. At 0.25 s the phase
			// is 180, so the offset is 0.
			damageShakeKakudoNow += damageShakeKakudoSecond * Time.deltaTime;
			damageShakeTimeNow += Time.deltaTime;
			// On the last frame the phase is clamped to a multiple of 180 degrees, whose sine is
			// zero, so the unit comes to rest at base_x.
			if (damageShakeKakudoEnd <= damageShakeKakudoNow) {
				damageShakeKakudoNow = damageShakeKakudoEnd;
				damageShakeFlag = false;
			}
			float height = damageShakeHeight * (damageShakeTimeEnd - damageShakeTimeNow) / damageShakeTimeEnd;
			float shakeX = Mathf.Sin(damageShakeKakudoNow * Mathf.Deg2Rad) * height;
			// Writing absolute x here overrides this frame's moveSpeed step above, and blow-back
			// drift added below is undone on the next shaking frame.
			Util.set_x(gameObject, base_x + shakeX);
		}

		// ヒットに伴う動き
		if (damageBlowFlag) {
			// Example: damageBlow(1, 0.5, 1, 0.4) gives 180 degrees over 0.5 s and one hop that
			// peaks near 0.5 when the phase reaches 90 at 0.25 s. The side speed is 0.8 per
			// second, about 0.4 units in total.
			damageBlowKakudoNow += damageBlowKakudoSecond * Time.deltaTime;
			damageBlowTimeNow += Time.deltaTime;
			// When the phase ends it is reset to 0, so this frame's height is 0 and the body lands
			// at y 0 rather than at base_h. Unless a death blow was requested, the unit returns to
			// STATE_WAIT.
			if (damageBlowKakudoEnd <= damageBlowKakudoNow) {
				damageBlowKakudoNow = 0f;
				damageBlowFlag = false;
				if (deadEffect < 0) {
					setState(STATE_WAIT);
				}
			}
			float height = damageBlowHeight * (damageBlowTimeEnd - damageBlowTimeNow) / damageBlowTimeEnd;
			float jumpH = Mathf.Abs(Mathf.Sin(damageBlowKakudoNow * Mathf.Deg2Rad) * height);
			Util.set_y(bodyObject, jumpH);
			if (sideFlag == SIDE_AUTO) {
				if (attribute == ATTRIBUTE_ALLY) {
					Util.move_x(gameObject, damageBlowSpeedX * Time.deltaTime);
				} else {
					Util.move_x(gameObject, -damageBlowSpeedX * Time.deltaTime);
				}
			} else if (sideFlag == SIDE_RIGHT) {
				Util.move_x(gameObject, damageBlowSpeedX * Time.deltaTime);
			} else if (sideFlag == SIDE_LEFT) {
				Util.move_x(gameObject, -damageBlowSpeedX * Time.deltaTime);
			}
		}

		if (glideFlag) {
			// Once the timer reports done, the glide stops and the body keeps whatever height it
			// has reached.
			bool ret_t = glideTime.checkWaitTime ();
			if (ret_t) {
				glideFlag = false;
				glideTime=null;
			} else {
				Util.move_x(this.gameObject, glideSpeedX*Time.deltaTime);
				Util.move_y(bodyObject, glideSpeedY*Time.deltaTime);
				// The vertical speed changes after being used, so a positive Y speed with a
				// negative glideSpeedYA rises and then falls.
				glideSpeedY += glideSpeedYA*Time.deltaTime;
			}
		}
	}


	/// <summary>
	/// Must run once before the other members, since it creates the renderer lists and animeObject
	/// that they walk. The root needs a direct child named body.
	/// </summary>
	public void Init(int _attribute, int _classId, int _baseClassId, int _charaId)
	{
		classId = _classId;
		charaId = _charaId;
		attribute = _attribute;

		bodyObject = this.transform.FindChild("body").gameObject;
		// The shadow is optional; when present, its own renderer and every renderer below it get
		// the shadow alpha.
		shadowObject = this.transform.FindChild("shadow");
		if(shadowObject != null) {
			shadowSpriteRendererList = new List<SpriteRenderer>();
			SpriteRenderer spriteRenderer = shadowObject.GetComponent<SpriteRenderer>();
			if(spriteRenderer != null) {
				shadowSpriteRendererList.Add(spriteRenderer);
			}
			setShadowLayerChild(shadowObject);
			for (int i = 0; i < shadowSpriteRendererList.Count; i++) {
				Util.set_alpha(shadowSpriteRendererList[i], shadowAlpha);
			}
		}

		animeEndFlag = false;

		// The local position at Init becomes the first centre for shakes.
		base_x = this.transform.localPosition.x;
		base_y = this.transform.localPosition.y;
		base_h = 0.0f;

		spriteRendererList = new List<SpriteRenderer>();
		particleRendererList = new List<ParticleRenderer>();
		meshRendererList = new List<MeshRenderer>();
		particlySystemRendererList = new List<ParticleSystemRenderer>();
		trailRendererList = new List<TrailRenderer>();
		particleList = new List<ParticleSystem>();
		// setLayer must come before setEffectSortingOrder and setCharaSprite, which work on the
		// lists it fills. The shadow child sits under this transform too, so its renderers land in
		// these lists as well.
		setLayer(this.transform);
		if (effectLayerUp) {
			setEffectSortingOrder(50);
		}
		Util.set_scale(gameObject, sizeMagn, sizeMagn);

		animeObject = new List<GameObject>();
		// Missing clip children are stored as null so the list stays index-aligned with animeName.
		for (int i = 0; i < animeName.Length; i++) {
			Transform t = bodyObject.transform.Find(animeName[i]);
			if (t == null) {
				animeObject.Add(null);
			} else {
				animeObject.Add(t.gameObject);
			}
		}

		setCharaSprite();

		if (_attribute == ATTRIBUTE_ENEMY) {
			// For enemies with one of these listed base class ids, every descendant named Trail0
			// is passed to Util.setRevers.
			if (_baseClassId == 1080 || _baseClassId == 2120 || _baseClassId == 2140 || _baseClassId == 2141 || _baseClassId == 2142) {
				setReversalTrail(this.transform);
			}
		}

		// At this point state is still 0 and animeId is still ANIME_ID_NON. This call therefore
		// runs no exit work and setAnimation returns at once, so Init switches on no clip child.
		setState(STATE_NON);
	}


	/// <summary>
	/// Runs exit work for the old state, stores the new one, then runs entry work. Most states only
	/// pick a clip, while the poison, status-effect and death states start tweens and timers that
	/// Update advances. flg_playse is forwarded only for the attack states. STATE_MOVE matches no
	/// entry branch, so the current clip stays.
	/// </summary>
	public void setState(int _state, bool flg_playse = true)
	{
		if (state == STATE_WAIT) {
		} else if (state == STATE_DAMAGE_POISON) {
			if (myTweenList != null) {
				for (int i = 0; i < myTweenList.Count; i++) {
					myTweenList[i].Stop();
				}
				myTweenList.Clear();
			}
			for (int i = 0; i < spriteRendererList.Count; i++) {
				spriteRendererList[i].color = Color.white;
			}
		} else if (state == STATE_ABNORMAL_POISON_EFFECT_2) {
			if (myTweenList != null) {
				for (int i = 0; i < myTweenList.Count; i++) {
					myTweenList[i].Stop();
				}
				myTweenList.Clear();
			}
		}
		state = _state;

		if (state == STATE_NON) {
			setAnimation(ANIME_ID_NON);
		} else if (state == STATE_WAIT) {
			setAnimation(ANIME_ID_WAIT);
		} else if (state == STATE_ATTACK_1) {
			setAnimation(ANIME_ID_ATTACK_1, flg_playse);
		} else if (state == STATE_ATTACK_1_2) {
			setAnimation(ANIME_ID_ATTACK_1_2, flg_playse);
		} else if (state == STATE_ATTACK_2) {
			setAnimation(ANIME_ID_ATTACK_2, flg_playse);
		} else if (state == STATE_ATTACK_2_2) {
			setAnimation(ANIME_ID_ATTACK_2_2, flg_playse);
		} else if (state == STATE_ATTACK_3) {
			setAnimation(ANIME_ID_ATTACK_3, flg_playse);
		} else if (state == STATE_ATTACK_3_2) {
			setAnimation(ANIME_ID_ATTACK_3_2, flg_playse);
		} else if (state == STATE_ATTACK_4) {
			setAnimation(ANIME_ID_ATTACK_4, flg_playse);
		} else if (state == STATE_DAMAGE) {
			setAnimation(ANIME_ID_DAMAGE);
		} else if (state == STATE_DAMAGE_POISON) {
			setAnimation(ANIME_ID_DAMAGE);
			if (myTweenList == null) {
				myTweenList = new List<MyTween>();
			}
			// A 0.1 s tint from white toward (0.9, 0.5, 0.9) on each sprite, undone on exit by the
			// white reset above.
			Color endColor = new Color(0.9f,0.5f,0.9f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.1f, 0, MyTween.Loop.ONCE).Color(startColor, endColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
		} else if (state == STATE_TURN) {
			setAnimation(ANIME_ID_TURN);
		} else if (state == STATE_SQUET) {
			setAnimation(ANIME_ID_SQUET);
		} else if (state == STATE_BACKDASH) {
			setAnimation(ANIME_ID_BACKDASH);
		} else if (state == STATE_RUN) {
			setAnimation(ANIME_ID_RUN);
		} else if (state == STATE_RUN_0) {
			setAnimation(ANIME_ID_RUN_0);
		} else if (state == STATE_RUN_CRITICAL_0) {
			setAnimation(ANIME_ID_RUN_CRITICAL_0);
		} else if (state == STATE_RUN_CRITICAL_1) {
			setAnimation(ANIME_ID_RUN_CRITICAL_1);
		} else if (state == STATE_WAIT_RUN) {
			setAnimation(ANIME_ID_WAIT_RUN);
		} else if (state == STATE_WAIT_RUN_2) {
			setAnimation(ANIME_ID_WAIT_RUN_2);
		} else if (state == STATE_JUMP) {
			setAnimation(ANIME_ID_JUMP);
		} else if (state == STATE_JUMP_0) {
			setAnimation(ANIME_ID_JUMP_0);
		} else if (state == STATE_DEAD) {
			// Death keeps the current clip; it darkens every sprite toward black over a time that
			// the timer matches. With gameSpeed 2 both last 0.5 s before Update starts the
			// fade-out.
			deadEffect = 0;
			setColor(0.0f, 0.0f, 0.0f, 1.0f / GlobalData.Get().gameSpeed);
			waitTime = WaitTimeObject.startTime(1.0f / GlobalData.Get().gameSpeed);
		} else if (state == STATE_PERSORMANCE) {
			setAnimation(ANIME_ID_PERSORMANCE);
		} else if (state == STATE_GUARD) {
			setAnimation(ANIME_ID_GUARD);
		} else if (state == STATE_HEAL) {
			setAnimation(ANIME_ID_HEAL);
		} else if (state == STATE_ABNORMAL_POISON_EFFECT_1) {
			// Each _1 step clears the tween list, then tints from white toward its colour over 0.3
			// s with a matching timer. Its _2 step tweens back to white and appends to the same
			// list, so it expects the _1 step to have created that list.
			if (myTweenList == null) {
				myTweenList = new List<MyTween>();
			} else {
				myTweenList.Clear();
			}
			Color endColor = new Color(0.9f,0.5f,0.9f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(startColor, endColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ABNORMAL_POISON_EFFECT_2) {
			Color endColor = new Color(0.9f,0.5f,0.9f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(endColor, startColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ABNORMAL_STAN_EFFECT_1) {
			if (myTweenList == null) {
				myTweenList = new List<MyTween>();
			} else {
				myTweenList.Clear();
			}
			Color endColor = new Color(0.5f,0.9f,0.5f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(startColor, endColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ABNORMAL_STAN_EFFECT_2) {
			Color endColor = new Color(0.5f,0.9f,0.5f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(endColor, startColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ABNORMAL_DARK_EFFECT_1) {
			if (myTweenList == null) {
				myTweenList = new List<MyTween>();
			} else {
				myTweenList.Clear();
			}
			Color endColor = new Color(0.3f,0.3f,0.3f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(startColor, endColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_ABNORMAL_DARK_EFFECT_2) {
			Color endColor = new Color(0.3f,0.3f,0.3f);
			Color startColor = new Color(1.0f,1.0f,1.0f);
			for (int i = 0; i < spriteRendererList.Count; i++) {
				MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, 0.3f, 0, MyTween.Loop.ONCE).Color(endColor, startColor, MyTween.EaseBackIn);
				myTweenList.Add(mt);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
		} else if (state == STATE_KAJIYA_ACTION) {
			setAnimation(ANIME_ID_KAJIYA_ACTION);
		}
	}


	/*  オブジェクトを生成 <!-- <ja>攻撃時の生成  _parent親オブジェクト _クラスID _キャラID _x X座標 _y Y座標	</ja>-->
		Object generation <!-- <ja > attack time generating _parent parent object _class ID _character ID _ x X coordinates _ y Y coordinate </ja > -->
	*/
	public static BattleUnitObject CreateObjectAttack(GameObject _parent, int _attribute ,int _classId, int _charaId, float _x, float _y, int _weaponType) {
		// The prefab id comes from class-change data; the checks below swap between the 1050 and
		// 1040 prefabs according to the weapon type before the unit is built.
		int classPrefabId = ClassChangeMasterData.Instance.GetClassPrefab(_classId);

		// 銃と杖がクラスチェンジし戦闘キャラに反映されないバグの対応
		// 銃(クラスチェンジ)
		if (classPrefabId == 1050) {
			if (_weaponType == 6) {
				classPrefabId = 1040;
			}
		} else if (classPrefabId == 1040) {
			if (_weaponType == 7) {
				classPrefabId = 1050;
			}
		}

		return CreateObject(_parent, _attribute, _classId, classPrefabId, _charaId, _x, _y);
	}

	/*  オブジェクトを生成 <!-- <ja>回復時の生成  _parent親オブジェクト _クラスID _キャラID _x X座標 _y Y座標	</ja>-->
		Object generation <!-- <ja > the generation recovery time _parent parent object _class ID _character ID _ x X coordinates _ y Y coordinate </ja > -->
	*/
	public static BattleUnitObject CreateObjectHeal(GameObject _parent, int _attribute, int _classId, int _charaId, float _x, float _y, int _weaponType) {
		// Same prefab choice as CreateObjectAttack; only the name differs.
		int classPrefabId = ClassChangeMasterData.Instance.GetClassPrefab(_classId);

		// 銃と杖がクラスチェンジし戦闘キャラに反映されないバグの対応
		// 銃(クラスチェンジ)
		if (classPrefabId == 1050) {
			if (_weaponType == 6) {
				classPrefabId = 1040;
			}
		} else if (classPrefabId == 1040) {
			if (_weaponType == 7) {
				classPrefabId = 1050;
			}
		}

		return CreateObject(_parent, _attribute, _classId, classPrefabId, _charaId, _x, _y);
	}

	/// <summary>
	/// Loads the prefab named battleUnit_ plus the base class id in four digits, so id 1040 gives
	/// battleUnit_1040. It is instantiated at (_x, _y, -1) before it is parented.
	/// </summary>
	private static BattleUnitObject CreateObject(GameObject _parent, int _attribute, int _classId, int _baseClassId, int _charaId, float _x, float _y) {

		GameObject go = (GameObject)Instantiate(AssetBundleManager.instance.LoadResourceFromFileName<Object>("Prefabs/BattleUnit/", "battleUnit_"+string.Format("{0:D4}", _baseClassId), ".prefab"), new Vector3(_x, _y, -1.0f), _parent.transform.localRotation);
		// The transform values are read before reparenting and written back after, so the position
		// given above becomes the local position under _parent.
		Vector3 lpos = go.transform.localPosition;
		Quaternion lrot = go.transform.localRotation;
		Vector3 lscale = go.transform.localScale;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = lpos;
		go.transform.localRotation = lrot;
		go.transform.localScale = lscale;
		lscale = go.transform.localScale;
		// The prefab's own scale is then multiplied by the map chip size ratio.
		lscale *= DefineData.MAP_CHIP_SIZE / DefineData.MAP_CHIP_IMAGE_SIZE;
		go.transform.localScale = lscale;

		BattleUnitObject t = (BattleUnitObject)go.GetComponent(typeof(BattleUnitObject));
		// A component already on the prefab keeps its serialized settings; only a component added
		// here gets the per-class values from setObjectSize.
		if (t == null) {
			t = go.AddComponent<BattleUnitObject>();
			t.setObjectSize(_classId);
		}
		t.Init(_attribute, _classId, _baseClassId, _charaId);

		return t;
	}

	/// <summary>
	/// Wraps an existing object instead of loading a prefab, keeping that object's own local
	/// position and rotation under _parent.
	/// </summary>
	public static BattleUnitObject CreateObject(GameObject go, GameObject _parent, int _attribute, int _classId, int _baseClassId, int _charaId, float _x, float _y) {

		Vector3 lpos = go.transform.localPosition;
		Quaternion lrot = go.transform.localRotation;
		Vector3 lscale = go.transform.localScale;
		go.transform.parent = _parent.transform;
		go.transform.localPosition = lpos;
		go.transform.localRotation = lrot;
		go.transform.localScale = lscale;
		lscale = go.transform.localScale;
		lscale *= DefineData.MAP_CHIP_SIZE / DefineData.MAP_CHIP_IMAGE_SIZE;
		go.transform.localScale = lscale;

		BattleUnitObject t = (BattleUnitObject)go.GetComponent(typeof(BattleUnitObject));
		if (t == null) {
			t = go.AddComponent<BattleUnitObject>();
			t.setObjectSize(_classId);
		}
		t.Init(_attribute, _classId, _baseClassId, _charaId);

		return t;
	}

	/// <summary>
	/// Called only for components added at runtime, and before Init, which reads effectLayerUp and
	/// sizeMagn.
	/// </summary>
	void setObjectSize(int _classId)
	{
		if (_classId == ClassData.CLASS_TYPE_1030) {	// 松明
			effectLayerUp = true;
		} else if (_classId == ClassData.CLASS_TYPE_1032) {	// 子供
			effectLayerUp = true;
		} else if (_classId == ClassData.CLASS_TYPE_1040) {	// スライム
			effectLayerUp = true;
		} else if (_classId == ClassData.CLASS_TYPE_1080) {	// デスケルベロス
			effectLayerUp = true;
		} else if (_classId == ClassData.CLASS_TYPE_2060) {
			effectLayerUp = true;
		} else if (_classId == ClassData.CLASS_TYPE_2120) {
			sizeMagn = 1.1f;
		}
	}
	
	public GameObject getBodyObject()
	{
		return bodyObject;
	}

	/// <summary>
	/// For class CLASS_TYPE_1032 each weapon renderer takes the sprite whose name matches its
	/// BattleUnitSpriteInfo. Every other class puts the first sprite on all weapon renderers.
	/// </summary>
	public void setWeapon(int _weaponType, string _weaponSpriteId) {
		weaponSprite = WeaponData.getCharaSprite(_weaponType, _weaponSpriteId);

		if (classId == ClassData.CLASS_TYPE_1032) {
			setWeaponChildHandGan(this.transform);
		} else {
			setWeaponChild(this.transform);
		}
	}

	public void hideWeapon() {
		hideWeaponChild(this.transform);
	}

	/// <summary>
	/// Visits all descendants depth-first; every node named weapon is activated, even when no
	/// sprite is available.
	/// </summary>
	private void setWeaponChild(Transform _t)
	{
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			setWeaponChild(childT);
			if (childT.name.CompareTo("weapon") == 0) {
				childT.gameObject.SetActive(true);
				SpriteRenderer spRend = (SpriteRenderer)childT.GetComponent(typeof(SpriteRenderer));
				if (spRend != null && weaponSprite != null && 0 < weaponSprite.Length) {
					spRend.sprite = weaponSprite[0];
				}
			}
		}
	}

	private void setWeaponChildHandGan(Transform _t)
	{
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			setWeaponChildHandGan(childT);
			if (childT.name.CompareTo("weapon") == 0) {

				childT.gameObject.SetActive(true);
				SpriteRenderer spRend = (SpriteRenderer)childT.GetComponent(typeof(SpriteRenderer));
				BattleUnitSpriteInfo spInfo = childT.GetComponent<BattleUnitSpriteInfo>();
				// A renderer with no name match keeps its current sprite.
				if (spRend != null && spInfo != null && weaponSprite != null) {
					for (int j = 0; j < weaponSprite.Length; j++) {
						if (spInfo.spriteName.CompareTo(weaponSprite[j].name) == 0) {
							spRend.sprite = weaponSprite[j];
							break;
						}
					}
				}
			}
		}
	}

	private void setReversalTrail(Transform _t) {
		for(int i = 0;i < _t.childCount;i++) {
			Transform childT = _t.GetChild(i);
			setReversalTrail(childT);
			if (childT.name.CompareTo("Trail0") == 0) {
				Util.setRevers(childT.gameObject);
			}
		}
	}

	/// <summary>
	/// Deactivates every descendant named weapon; setWeapon switches them back on.
	/// </summary>
	private void hideWeaponChild(Transform _t)
	{
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			hideWeaponChild(childT);
			if (childT.name.CompareTo("weapon") == 0) {
				childT.gameObject.SetActive(false);
			}
		}
	}
	
	//Transformからレンダラーを探す
	private void setLayer(Transform _t)
	{
		// Visits descendants, deepest first but not the root itself. Every renderer found goes on
		// the Battle sorting layer and is recorded by type, so sorting and colour changes can
		// reach it later.
		string layerName = "Battle";
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			setLayer(childT);
			SpriteRenderer spRend = (SpriteRenderer)childT.GetComponent(typeof(SpriteRenderer));
			if(spRend != null)
			{
				spriteRendererList.Add(spRend);
				spRend.sortingLayerName = layerName;
				ResetShader(spRend.sharedMaterial);
			}
			ParticleRenderer parRend = (ParticleRenderer)childT.GetComponent(typeof(ParticleRenderer));
			if(parRend != null)
			{
				particleRendererList.Add(parRend);
				parRend.sortingLayerName = layerName;
				ResetShader(parRend.sharedMaterial);
			}
			MeshRenderer parMesh = (MeshRenderer)childT.GetComponent(typeof(MeshRenderer));
			if(parMesh != null)
			{
				meshRendererList.Add(parMesh);
				parMesh.sortingLayerName = layerName;
				ResetShader(parMesh.sharedMaterial);
			}
			ParticleSystemRenderer parSys = (ParticleSystemRenderer)childT.GetComponent(typeof(ParticleSystemRenderer));
			if(parSys != null)
			{
				particlySystemRendererList.Add(parSys);
				parSys.sortingLayerName = layerName;
				ResetShader(parSys.sharedMaterial);
			}
			TrailRenderer parTrail = (TrailRenderer)childT.GetComponent(typeof(TrailRenderer));
			if(parTrail != null)
			{
				trailRendererList.Add(parTrail);
				parTrail.sortingLayerName = layerName;
				ResetShader(parTrail.sharedMaterial);
			}
			// Particle systems are kept apart so the death sequence can stop their emission.
			if (childT.particleSystem != null) {
				particleList.Add(childT.particleSystem);
			}
		}
	}

	private void ResetShader(Material mat) {
	}
	
	//Transformからレンダラーを探す(影)
	private void setShadowLayerChild(Transform _t)
	{
		// Collects the descendants of the shadow but not the shadow itself, which Init adds
		// separately.
		if (_t == null) {
			return;
		}
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			setShadowLayerChild(childT);
			SpriteRenderer spRend = (SpriteRenderer)childT.GetComponent(typeof(SpriteRenderer));
			if(spRend != null)
			{
				shadowSpriteRendererList.Add(spRend);
			}
		}
	}

	private void setCharaSprite ()
	{
		// Classes from CLASS_TYPE_2000 up load a sheet with no suffix; the others load the _r
		// sheet for enemy attributes and the _b sheet otherwise.
		Sprite[] charaSprite = null;
		//クラスチェンジアイテムで意図しないクラスチェンジしてしまう不具合修正
		if(ClassData.CLASS_TYPE_2000<=classId)
		{
			charaSprite = AssetBundleManager.instance.LoadSliceSprites("Sprites/BattleUnit/BattleUnit_"+string.Format("{0:D4}", classId), "battleUnitSprite_"+string.Format("{0:D4}", classId)+"_"+string.Format("{0:D4}", charaId), ".png");
		} else {
			if (attribute == ATTRIBUTE_ENEMY || attribute == ATTRIBUTE_ENEMY_HEAL) {
				charaSprite = AssetBundleManager.instance.LoadSliceSprites("Sprites/BattleUnit/BattleUnit_"+string.Format("{0:D4}", classId), "battleUnitSprite_"+string.Format("{0:D4}", classId)+"_"+string.Format("{0:D4}", charaId)+"_r", ".png");
			} else {
				// For class 1010 and chara 3 this loads battleUnitSprite_1010_0003_b from
				// Sprites/BattleUnit/BattleUnit_1010.
				charaSprite = AssetBundleManager.instance.LoadSliceSprites("Sprites/BattleUnit/BattleUnit_"+string.Format("{0:D4}", classId), "battleUnitSprite_"+string.Format("{0:D4}", classId)+"_"+string.Format("{0:D4}", charaId)+"_b", ".png");
			}
		}
		// When nothing loads, the prefab's sprites stay in place.
		if (charaSprite == null) {
			Debug.LogError("charaSprite In None");
			return;
		}
		setCharaSprite(charaSprite);
	}

	//子のレンダラースプライトセット
	public void setCharaSprite(Sprite [] charaSprite)
	{
		// Each renderer's key is its BattleUnitSpriteInfo name when that component exists, else
		// the name of its current sprite. The first sprite in the array with exactly that name
		// replaces it. Renderers with no key or no match are left alone.
		for(int i = 0;i < spriteRendererList.Count;i++)
		{
			for(int j = 0;j < charaSprite.Length;j++)
			{
				string spriteName = string.Empty;
				// The double negation uses Unity's object-to-bool test, true when the component
				// exists.
				if (!!spriteRendererList[i].GetComponent<BattleUnitSpriteInfo>()) {
					spriteName = spriteRendererList[i].GetComponent<BattleUnitSpriteInfo>().spriteName;
				} else if (spriteRendererList[i].sprite != null) {
					spriteName = spriteRendererList[i].sprite.name;
				}
				if (!string.IsNullOrEmpty(spriteName) && spriteName.CompareTo(charaSprite[j].name) == 0) {
					spriteRendererList[i].sprite = charaSprite[j];
					break;
				}
			}
		}
	}

	//レイヤーナンバー適応
	public void setSortingOrder(int _layerNumber)
	{
		// Sorting shifts are relative. Going from layer 0 to 3 adds 300 to every tracked renderer,
		// and going from 3 to 1 then subtracts 200, so each renderer keeps its offset from its
		// siblings.
		if (_layerNumber == layerNumberNow) {
			return;
		}
		int addLayerNumber = _layerNumber - layerNumberNow;
		for(int i = 0;i < spriteRendererList.Count;i++)
		{
			SpriteRenderer rend = spriteRendererList[i];
			rend.sortingOrder = rend.sortingOrder +  (addLayerNumber * 100);
		}
		for(int i = 0;i < particleRendererList.Count;i++)
		{
			ParticleRenderer rend = particleRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (addLayerNumber * 100);
		}
		for(int i = 0;i < meshRendererList.Count;i++)
		{
			MeshRenderer rend = meshRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (addLayerNumber * 100);
		}
		for(int i = 0;i < particlySystemRendererList.Count;i++)
		{
			ParticleSystemRenderer rend = particlySystemRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (addLayerNumber * 100);
		}
		for(int i = 0;i < trailRendererList.Count;i++)
		{
			TrailRenderer rend = trailRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (addLayerNumber * 100);
		}
		layerNumberNow = _layerNumber;
	}

	public void setEffectSortingOrder(int _layerNumber)
	{
		// Adds the raw amount to all non-sprite renderers without recording it, so each call
		// stacks on earlier ones, and later setSortingOrder shifts keep it.
		for (int i = 0; i < particleRendererList.Count; i++)
		{
			ParticleRenderer rend = particleRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (_layerNumber);
		}
		for (int i = 0; i < meshRendererList.Count; i++)
		{
			MeshRenderer rend = meshRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (_layerNumber);
		}
		for (int i = 0; i < particlySystemRendererList.Count; i++)
		{
			ParticleSystemRenderer rend = particlySystemRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (_layerNumber);
		}
		for (int i = 0; i < trailRendererList.Count; i++)
		{
			TrailRenderer rend = trailRendererList[i];
			rend.sortingOrder = rend.sortingOrder + (_layerNumber);
		}
	}


	//Transformからアニメーターを探す
	private void searchAnimator(Transform _t)
	{
		// GetComponent also finds Animators on inactive clip children, so the list holds every
		// Animator under the root, not only those of the active clip.
		for(int i = 0;i < _t.childCount;i++)
		{
			Transform childT = _t.GetChild(i);
			searchAnimator(childT);
			Animator anim = (Animator)childT.GetComponent(typeof(Animator));
			if(anim != null)
			{
				anim.speed = animeSpeed;
				playAnime.Add(anim);
			}
		}
	}

	public bool checkAnimation(int _animeId)
	{
		// True only for an in-range id whose clip child exists; setAnimation itself falls back to
		// the wait clip instead.
		if(0 <= _animeId && _animeId < animeObject.Count && animeObject[_animeId]!=null){
			return true;
		}
		return false;
	}

	//アニメーションをセットする
	public void setAnimation( int _animeId, bool flg_playse=true)
	{
		// Requesting the clip that is already active does nothing, so the clip neither restarts
		// nor clears the end flag.
		if (animeId == _animeId) {
			return;
		}
		if (animeId != ANIME_ID_NON && animeObject != null && animeObject[animeId] != null) {
			animeObject[animeId].SetActive(false);
		}
		// A missing clip falls back to wait; if wait is missing too, no child is activated, though
		// animeId still records wait.
		if (ANIME_ID_NON < _animeId && animeObject[_animeId] == null) {
			_animeId = ANIME_ID_WAIT;
		}
		animeId = _animeId;
		if (animeId != ANIME_ID_NON && animeObject[animeId] != null) {
			animeObject[animeId].SetActive(true);

			// The Animator list is rebuilt and every Animator is taken out of playback mode, so a
			// unit paused by animePause moves again on a clip change.
			if(playAnime != null){
				playAnime.Clear();
				playAnime=null;
			}
			playAnime = new List<Animator>();
			searchAnimator(transform);
			animeResume();

			// The delegate given to the clip's listener points at animeEnd, which raises the flag
			// that checkAnimeEnd returns.
			AnimationEventListener ael = (AnimationEventListener)animeObject[animeId].GetComponent(typeof(AnimationEventListener));
			if (ael != null) {
				ael.flg_playse = flg_playse;
				ael.animeEnd = new AnimationEventListener.AnimeEnd(animeEnd);
				animeEndFlag = false;
			}
		}
	}

	/// <summary>
	/// Also moves the shake centre.
	/// </summary>
	public void set_x(float _x)
	{
		Util.set_x(this.gameObject, _x);
		base_x = _x;
	}

	public void set_y (float _y)
	{
		Util.set_y(this.gameObject, _y);
		base_y = _y;
	}

	public void set_xy (float _x, float _y)
	{
		Util.set_xy(this.gameObject, _x, _y);
		base_x = _x;
		base_y = _y;
	}
	
	/// <summary>
	/// Lifts the body, not the root; a later blow-back hop writes the body's y directly and ends at
	/// 0.
	/// </summary>
	public void set_h (float _height)
	{
		Util.set_y(bodyObject, _height);
		base_h = _height;
	}

	/// <summary>
	/// StopPlayback takes each Animator out of the recorder playback mode that animePause entered,
	/// so normal updating continues.
	/// </summary>
	public void animeResume ()
	{
		if (playAnime != null) {
			animeEndFlag = false;
			for(int i = 0;i < playAnime.Count;i++)
			{
				playAnime[i].StopPlayback();
			}
		}
	}

	/// <summary>
	/// StartPlayback switches each Animator to recorder playback, which halts normal advancing
	/// until animeResume or the next clip change.
	/// </summary>
	public void animePause ()
	{
		if(playAnime != null){
			for(int i = 0;i < playAnime.Count;i++)
			{
				playAnime[i].StartPlayback();
			}
		}
	}

	//アニメーションの終わったら飛ぶ
	public void animeEnd()
	{
		// Called through the delegate wired in setAnimation; the flag stays raised until
		// clearAnimeEnd, animeResume or the next wired clip lowers it.
		animeEndFlag = true;
	}

	public bool checkAnimeEnd()
	{
		return animeEndFlag;
	}

	public void clearAnimeEnd()
	{
		animeEndFlag = false;
	}

	public void setAnimeSpeed(float _speed)
	{
		animeSpeed = _speed;
	}

#region 移動に伴う動き

	/// <summary>
	/// The speed persists across later state changes; call again with 0 to stop.
	/// </summary>
	public void setMove(float _speed)
	{
		moveSpeed = _speed;
		setState(STATE_MOVE);
	}

	/// <summary>
	/// Example: _time 1, _speedY 2 and _upPower -4 lift the body for about 0.5 s, then lower it to
	/// near its start height.
	/// </summary>
	public void setGlide(float _time, float _speedX,float _speedY,float _upPower){
		glideFlag = true;
		glideTime = WaitTimeObject.startTime (_time);
		glideSpeedX = _speedX;
		glideSpeedY = _speedY;
		glideSpeedYA= _upPower;
	}
#endregion

#region ダメージに伴う揺れ

	/// <summary>ダメージを食らったときの揺れ</summary>
	/// <param name="_h">横に揺れる幅(中心から左右に)</param>
	/// <param name="_time">間にかかる時間</param>
	/// <param name="_counter">往復するので入力値×2回揺れる</param>
	public void damageShake(float _h, float _time, int _counter) {


		damageShakeFlag = true;
		damageShakeHeight = _h;
		damageShakeTimeEnd = _time;
		damageShakeCounter = _counter;
		damageShakeTimeNow = 0.0f;
		damageShakeKakudoEnd = _counter * 180;
		damageShakeKakudoSecond = damageShakeKakudoEnd / _time;
		damageShakeKakudoNow = 0;
	}

	/// <summary>ダメージを食らったときの跳ねる</summary>
	/// <param name="_h">跳ねる高さ</param>
	/// <param name="_time">間にかかる時間</param>
	/// <param name="_counter">跳ねる回数</param>
	public void damageBlow(float _h, float _time, int _counter, float _speed, bool flg_dead=false) {
		// Restarting mid-blow resets the phase and elapsed time. damageBlowSpeedX is _speed
		// divided by _time, so the total side drift over the blow is about _speed.
		damageBlowFlag = true;
		damageBlowHeight = _h;
		damageBlowTimeEnd = _time;
		damageBlowCounter = _counter;
		damageBlowKakudoEnd = _counter * 180;
		damageBlowKakudoSecond = damageBlowKakudoEnd / _time;
		damageBlowKakudoNow = 0;
		damageBlowSpeedX = _speed*(1.0f / _time);
		damageBlowTimeNow = 0.0f;
		// false resets deadEffect to -1, so the hop returns the unit to STATE_WAIT; true sets 1,
		// so the unit keeps its state.
		deadEffect = flg_dead ? 1 : -1;
	}
	
	/// <summary>
	/// Uses a 0.3 s tween.
	/// </summary>
	public void setColor(float _r, float _g, float _b)
	{
		setColor (_r, _g, _b, 0.3f);
	}

	public void setColor (float _r, float _g, float _b, float _time)
	{
		for (int i = 0; i < spriteRendererList.Count; i++) {
			// Always tweens from white, so a new tint starts over from white. These tweens are not
			// kept in myTweenList, so resetAlpha and setState do not stop them.
			MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, _time, 0, MyTween.Loop.ONCE).Color(new Color(1.0f, 1.0f, 1.0f), new Color(_r, _g, _b), null);
		}
	}

	/// <summary>
	/// フェードアウト
	/// </summary>
	public void fadeOut(float duration = 0.3f, float endAlpha = 0.0f)
	{
		// Existing entries are removed from the list without Stop being called, then the new fade
		// tweens are added.
		if(myTweenList == null){
			myTweenList = new List<MyTween>();
		} else {
			myTweenList.Clear();
		}
		for (int i = 0; i < spriteRendererList.Count; i++) {
			MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, duration, 0, MyTween.Loop.ONCE).Fade(endAlpha, null);
			myTweenList.Add(mt);
		}
	}

	/// <summary>
	/// フェードイン
	/// </summary>
	public void fadeIn(float duration = 0.3f, float startAlpha = 0.0f)
	{
		if(myTweenList == null){
			myTweenList = new List<MyTween>();
		} else {
			myTweenList.Clear();
		}
		for (int i = 0; i < spriteRendererList.Count; i++) {
			// Alpha is set to startAlpha first, so the fade-in starts from it.
			Color co = spriteRendererList [i].color;
			co.a = startAlpha;
			spriteRendererList [i].color = co;
			MyTween mt = MyTween.Add(spriteRendererList[i].gameObject, duration, 0, MyTween.Loop.ONCE).FadeIn(null);
			myTweenList.Add(mt);
		}
	}

	/// <summary>
	/// 透明度を戻す
	/// </summary>
	public void resetAlpha(float _a)
	{
		// Stops the tracked tweens, then writes _a to every sprite and keeps each sprite's RGB.
		if(myTweenList != null){
			for (int i = 0; i < myTweenList.Count; i++)
			{
				myTweenList[i].Stop();
			}
			myTweenList.Clear();
		}
		for (int i = 0; i < spriteRendererList.Count; i++) {
			Color co = spriteRendererList [i].color;
			co.a = _a;
			spriteRendererList [i].color = co;
		}
	}
#endregion
	/// <summary>
	/// アクティブオフで影を非表示
	/// </summary>
	public void setActiveShadow (bool _active) {
		// Does nothing when the prefab has no shadow child; the shadow's sorting and alpha stay as
		// they were.
		if(shadowObject != null) {
			shadowObject.gameObject.SetActive(_active);
		}
	}
}//BattleUnitObject

/*
 * Animates properties of a game object from a component that Add attaches. Each builder call, such
 * as Move, Fade or Tween, registers a begin action that takes the start value and an apply action
 * that writes a value for progress 0 to 1. Each returns the same tween for chaining. Update waits
 * out the delay, runs the begin actions and OnStart once, and turns elapsed time into progress by
 * loop mode. It then eases and applies each value and calls OnUpdate; on finish it clears itself
 * and calls OnFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 対象のゲームオブジェクトに付いて、位置・スケール・回転・色・アルファなどを時間で変化させる.
/// </summary>
public class MyTween : MonoBehaviour
{
	public enum Loop
	{
		ONCE,
		PING_PONG_LOOP,
		PING_PONG_ONCE,
	}

	public delegate float Easing(float _t);

	public System.Action OnStart;
	public System.Action OnUpdate;
	public System.Action OnFinish;

	private float time;
	private float delay;
	private Loop loop;
	private float nowTime;
	private bool startFlag;
	private bool stopFlag;

	// 開始時に始点を取る処理と、進み具合(0～1)を値にする処理
	private List<System.Action> beginList = new List<System.Action>();
	private List<System.Action<float>> applyList = new List<System.Action<float>>();

	public static MyTween Add(GameObject _target, float _time, float _delay = 0.0f, Loop _loop = Loop.ONCE)
	{
		// Each call adds a new component, so several tweens can run on one object at once.
		MyTween tween = _target.AddComponent<MyTween>();
		tween.time = _time;
		tween.delay = _delay;
		tween.loop = _loop;
		return tween;
	}

	public static MyTween Add(GameObject _target, float _time, Loop _loop)
	{
		return Add(_target, _time, 0.0f, _loop);
	}

	void Update()
	{
		if (stopFlag) {
			return;
		}
		if (0.0f < delay) {
			delay -= Time.deltaTime;
			return;
		}
		// Begin actions run only on this frame, so values must be added before it. Here nowTime
		// stays 0, so every value is applied at t 0 and time counts from the next frame.
		if (!startFlag) {
			startFlag = true;
			foreach (System.Action begin in beginList) {
				begin();
			}
			if (OnStart != null) {
				OnStart();
			}
		} else {
			nowTime += Time.deltaTime;
		}

		bool finish = false;
		float t;
		if (loop == Loop.ONCE) {
			// e.g. time 0.5 with 0.25 s elapsed gives t 0.5; a time of zero or less finishes at
			// once with t 1.
			t = (time <= 0.0f) ? 1.0f : Mathf.Min(nowTime / time, 1.0f);
			finish = (1.0f <= t);
		} else {
			// 行きと帰りで time ずつ
			float span = (time <= 0.0f) ? 2.0f : nowTime / time;
			if (loop == Loop.PING_PONG_ONCE && 2.0f <= span) {
				span = 2.0f;
				finish = true;
			}
			span = span % 2.0f;
			if (finish) {
				// Restoring 2 after the wrap makes PING_PONG_ONCE end exactly at t 0, back on the
				// start value.
				span = 2.0f;
			}
			t = (span <= 1.0f) ? span : 2.0f - span;
		}

		foreach (System.Action<float> apply in applyList) {
			apply(t);
		}
		if (OnUpdate != null) {
			OnUpdate();
		}
		if (finish) {
			// Clear destroys the component only at the end of the frame, so OnFinish still runs
			// after the last values are applied.
			Clear();
			if (OnFinish != null) {
				OnFinish();
			}
		}
	}

	/// <summary>
	/// その場で止める
	/// </summary>
	public void Stop()
	{
		// Stop leaves values where they are and does not call OnFinish; stopFlag makes any Update
		// before the destroy return at once.
		stopFlag = true;
		enabled = false;
		Destroy(this);
	}

	/// <summary>
	/// 止めて取り除く
	/// </summary>
	public void Clear()
	{
		beginList.Clear();
		applyList.Clear();
		Stop();
	}

	private void AddValue(System.Action _begin, System.Action<float> _apply, Easing _easing)
	{
		beginList.Add(_begin);
		// Each value eases its own progress, linearly when no easing is given; in ping-pong both
		// legs are eased.
		applyList.Add((t) => _apply(_easing != null ? _easing(t) : t));
	}

	public MyTween Move(Vector3 _to, Easing _easing = null)
	{
		// from is filled by the begin action, so the move starts from where the object is when the
		// tween starts, not when Move is called.
		Vector3 from = Vector3.zero;
		AddValue(() => from = transform.localPosition,
			(t) => transform.localPosition = from + (_to - from) * t, _easing);
		return this;
	}

	public MyTween Scale(Vector3 _to, Easing _easing = null)
	{
		Vector3 from = Vector3.zero;
		AddValue(() => from = transform.localScale,
			(t) => transform.localScale = from + (_to - from) * t, _easing);
		return this;
	}

	public MyTween Rotate(Vector3 _to, Easing _easing = null)
	{
		Vector3 from = Vector3.zero;
		AddValue(() => from = transform.localEulerAngles,
			(t) => transform.localEulerAngles = from + (_to - from) * t, _easing);
		return this;
	}

	public MyTween Rotate(float _z, Easing _easing = null)
	{
		return Rotate(new Vector3(0.0f, 0.0f, _z), _easing);
	}

	// SpriteRenderer のアルファ
	public MyTween Fade(float _to, Easing _easing = null)
	{
		float from = 0.0f;
		AddValue(() => from = GetSpriteAlpha(),
			(t) => SetSpriteAlpha(from + (_to - from) * t), _easing);
		return this;
	}

	public MyTween Fade(float _from, float _to, Easing _easing = null)
	{
		AddValue(() => SetSpriteAlpha(_from),
			(t) => SetSpriteAlpha(_from + (_to - _from) * t), _easing);
		return this;
	}

	public MyTween FadeIn(Easing _easing = null)
	{
		return Fade(0.0f, 1.0f, _easing);
	}

	public MyTween FadeOut(Easing _easing = null)
	{
		return Fade(1.0f, 0.0f, _easing);
	}

	// SpriteRenderer の色
	public MyTween Color(Color _from, Color _to, Easing _easing = null)
	{
		AddValue(() => SetSpriteColor(_from),
			(t) => SetSpriteColor(_from + (_to - _from) * t), _easing);
		return this;
	}

	// NGUI ウィジェットのアルファ
	public MyTween FadeUIWidget(float _to, Easing _easing = null)
	{
		float from = 0.0f;
		AddValue(() => from = GetWidgetAlpha(),
			(t) => SetWidgetAlpha(from + (_to - from) * t), _easing);
		return this;
	}

	public MyTween FadeUIWidget(float _from, float _to, Easing _easing = null)
	{
		AddValue(() => SetWidgetAlpha(_from),
			(t) => SetWidgetAlpha(_from + (_to - _from) * t), _easing);
		return this;
	}

	public MyTween FadeInUIWidget(Easing _easing = null)
	{
		return FadeUIWidget(0.0f, 1.0f, _easing);
	}

	public MyTween FadeOutUIWidget(Easing _easing = null)
	{
		return FadeUIWidget(1.0f, 0.0f, _easing);
	}

	// NGUI ウィジェットの色(アルファはそのまま)
	public MyTween ColorUIWidget(Color _from, Color _to, Easing _easing = null)
	{
		AddValue(() => SetWidgetColor(_from),
			(t) => SetWidgetColor(_from + (_to - _from) * t), _easing);
		return this;
	}

	/// <summary>
	/// 任意のオブジェクトの float フィールドを変化させる
	/// </summary>
	public MyTween Tween(object _target, string _field, float _to, Easing _easing = null)
	{
		// The field must be an instance float: the cast fails otherwise, and an unknown name
		// leaves field null.
		FieldInfo field = _target.GetType().GetField(_field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		float from = 0.0f;
		AddValue(() => from = (float)field.GetValue(_target),
			(t) => field.SetValue(_target, from + (_to - from) * t), _easing);
		return this;
	}

	private float GetSpriteAlpha()
	{
		// Reads the first sprite on the object or its children, or 1 if there is none; setting
		// writes all of them.
		SpriteRenderer sr = GetComponentInChildren<SpriteRenderer>();
		return (sr != null) ? sr.color.a : 1.0f;
	}

	private void SetSpriteAlpha(float _a)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			Color c = sr.color;
			c.a = _a;
			sr.color = c;
		}
	}

	private void SetSpriteColor(Color _c)
	{
		foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>()) {
			sr.color = _c;
		}
	}

	private float GetWidgetAlpha()
	{
		UIWidget w = GetComponentInChildren<UIWidget>();
		return (w != null) ? w.alpha : 1.0f;
	}

	private void SetWidgetAlpha(float _a)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			w.alpha = _a;
		}
	}

	private void SetWidgetColor(Color _c)
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			// Each widget keeps its own alpha; only the colour channels are tweened.
			_c.a = w.color.a;
			w.color = _c;
		}
	}

	// イージング
	public static float EaseLiner(float _t)
	{
		return _t;
	}

	public static float EaseLiner(float _start, float _end, float _t)
	{
		return _start + (_end - _start) * _t;
	}

	public static float EaseBackIn(float _t)
	{
		const float s = 1.70158f;
		// Dips below 0 first: t 0.5 gives about -0.088.
		return _t * _t * ((s + 1.0f) * _t - s);
	}

	public static float EaseExpoIn(float _t)
	{
		// t 0 returns 0 exactly, where the formula alone gives about 0.001; t 0.5 gives 0.03125.
		return (_t <= 0.0f) ? 0.0f : Mathf.Pow(2.0f, 10.0f * (_t - 1.0f));
	}

	public static float EaseExpoOut(float _t)
	{
		return (1.0f <= _t) ? 1.0f : 1.0f - Mathf.Pow(2.0f, -10.0f * _t);
	}

	public static float EaseExpoIn(float _start, float _end, float _t)
	{
		return _start + (_end - _start) * EaseExpoIn(_t);
	}

	public static float EaseCubicInOut(float _start, float _end, float _t)
	{
		return _start + (_end - _start) * EaseCubicInOut(_t);
	}

	public static float EaseCubicInOut(float _t)
	{
		// t 0.25 gives 0.0625 and t 0.75 gives 0.9375.
		if (_t < 0.5f) {
			return 4.0f * _t * _t * _t;
		}
		float f = 2.0f * _t - 2.0f;
		return 0.5f * f * f * f + 1.0f;
	}

	public static float EaseBounceOut(float _t)
	{
		// The first parabola reaches 1 at t 1/2.75; later ones dip to 0.75, 0.9375 and 0.984375
		// and return to 1, e.g. t 0.5 gives about 0.766.
		if (_t < 1.0f / 2.75f) {
			return 7.5625f * _t * _t;
		} else if (_t < 2.0f / 2.75f) {
			_t -= 1.5f / 2.75f;
			return 7.5625f * _t * _t + 0.75f;
		} else if (_t < 2.5f / 2.75f) {
			_t -= 2.25f / 2.75f;
			return 7.5625f * _t * _t + 0.9375f;
		}
		_t -= 2.625f / 2.75f;
		return 7.5625f * _t * _t + 0.984375f;
	}
}

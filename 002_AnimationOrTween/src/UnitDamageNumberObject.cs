/*
 * Shows one digit by enabling its matching child sprite and animates it with MyTween: it rises
 * while fading in, then bounces down when the rise ends. The manager creates these objects, shifts
 * their sorting order and later calls fade to hide them.
 */
using UnityEngine;
using System;

public class UnitDamageNumberObject : MonoBehaviour
{
	public const int TYPE_DAMAGE = 0;

	public const int TYPE_HEAL = 1;

	private int type;

	private int number;

	private SpriteRenderer targetSprite;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void Init(int _number, int _type)
	{
		type = _type;
		number = _number;
		// Needs a child named figure_ plus the digit, so _number must be a single digit 0..9 that
		// the prefab provides.
		targetSprite = base.transform.FindChild("figure_" + _number).GetComponent<SpriteRenderer>();
		targetSprite.gameObject.SetActive(true);
	}

	public static UnitDamageNumberObject CreateObject(GameObject _parent, int _number, int _type, float _x, float _y)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapEffect/UnitDamageNumberObject"), new Vector3(_x, _y, -1f), _parent.transform.localRotation);
		Vector3 localPosition = gameObject.transform.localPosition;
		Quaternion localRotation = gameObject.transform.localRotation;
		Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.parent = _parent.transform;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localRotation = localRotation;
		gameObject.transform.localScale = localScale;
		UnitDamageNumberObject unitDamageNumberObject = (UnitDamageNumberObject)gameObject.GetComponent("UnitDamageNumberObject");
		unitDamageNumberObject.Init(_number, _type);
		return unitDamageNumberObject;
	}

	public void setLayerNumber(int _number)
	{
		SpriteRenderer spriteRenderer = targetSprite;
		spriteRenderer.sortingOrder += _number;
	}

	public void startAnime(float _waitTime)
	{
		// After _waitTime, the digit moves to local y 15 in 0.2 seconds while fading in from 0 to
		// 1, and onFinishAnime then settles it at y 5 with a bounce. Its x never changes, so the
		// manager's horizontal layout holds.
		MyTween.Add(base.gameObject, 0.2f, _waitTime, MyTween.Loop.ONCE).Move(new Vector2(base.transform.localPosition.x, 15f), null).OnFinish = onFinishAnime;
		fade(0.2f, _waitTime, 0f, 1f);
	}

	private void onFinishAnime()
	{
		MyTween.Add(base.gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector2(base.transform.localPosition.x, 5f), MyTween.EaseBounceOut);
	}

	public void fade(float _time, float _waitTime, float _start, float _end)
	{
		// Tweens the digit's child sprite object, not this root object.
		MyTween.Add(targetSprite.gameObject, _time, _waitTime, MyTween.Loop.ONCE).Fade(_start, _end, null);
	}
}

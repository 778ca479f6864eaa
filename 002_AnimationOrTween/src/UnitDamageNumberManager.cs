/*
 * Shows an integer as a centred row of digit sprites, holds it for 1.5 seconds, fades the digits
 * out over 0.3 seconds, then destroys itself. CreateObject calls Init, which spawns one
 * UnitDamageNumberObject per digit and enters the wait state. Update advances the two states, and
 * setState starts each timer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UnitDamageNumberManager : MonoBehaviour
{
	private const int STATE_WAIT = 0;

	private const int STATE_CLOSE = 1;

	private const float NUMBER_DIS = 12f;

	private int state;

	private int type;

	private int number;

	private WaitTimeObject waitTime;

	private List<UnitDamageNumberObject> numberList;

	private void Start()
	{
	}

	private void Update()
	{
		if (state == 0)
		{
			if (waitTime.checkWaitTime())
			{
				setState(1);
			}
		}
		else if (state == 1 && waitTime.checkWaitTime())
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Init(int _number, int _type, int _layerNumber)
	{
		type = _type;
		number = _number;
		numberList = new List<UnitDamageNumberObject>();
		int length = number.ToString().Length;
		// The starting x puts the row's centre at 0. For 345, length 3 gives 12, so 5 sits at 12,
		// 4 at 0 and 3 at -12.
		float num = 12f * (float)(length - 1) / 2f;
		int num2 = number;
		for (int i = 0; i < length; i++)
		{
			// Digits come least significant first through % 10 and /= 10, so the rightmost digit
			// rises first and each next one starts 0.1 seconds later; 0 yields a single digit.
			UnitDamageNumberObject unitDamageNumberObject = UnitDamageNumberObject.CreateObject(base.gameObject, num2 % 10, _type, num, -10f);
			unitDamageNumberObject.setLayerNumber(_layerNumber);
			unitDamageNumberObject.startAnime((float)i * 0.1f);
			numberList.Add(unitDamageNumberObject);
			num -= 12f;
			num2 /= 10;
		}
		setState(0);
	}

	private void setState(int _state)
	{
		state = _state;
		switch (state)
		{
		case 0:
			waitTime = WaitTimeObject.startTime(1.5f);
			break;
		case 1:
			// Alpha goes from 1 to 0 over the same 0.3 seconds the close timer waits, so
			// destruction follows the fade.
			for (int i = 0; i < numberList.Count; i++)
			{
				numberList[i].fade(0.3f, 0f, 1f, 0f);
			}
			waitTime = WaitTimeObject.startTime(0.3f);
			break;
		}
	}

	public static UnitDamageNumberManager CreateObject(GameObject _parent, int _number, int _type, float _x, float _y, int _layerNumber = 0)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapEffect/UnitDamageNumberManager"), new Vector3(_x, _y, -1f), _parent.transform.localRotation);
		Vector3 localPosition = gameObject.transform.localPosition;
		Quaternion localRotation = gameObject.transform.localRotation;
		Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.parent = _parent.transform;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localRotation = localRotation;
		gameObject.transform.localScale = localScale;
		UnitDamageNumberManager unitDamageNumberManager = (UnitDamageNumberManager)gameObject.GetComponent("UnitDamageNumberManager");
		unitDamageNumberManager.Init(_number, _type, _layerNumber);
		return unitDamageNumberManager;
	}
}

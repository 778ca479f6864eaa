/*
 * Spawns a short-lived map effect from a prefab picked by an integer id and puts it under a given
 * parent. CreateObject loads and places the prefab, then calls Init. Init starts the timer, moves
 * each descendant renderer into the MAP_UNIT sorting layer shifted by layerNumber, and for the
 * glass and poison ids turns on an extra child. Update destroys the object once the timer expires;
 * with no timer the effect stays.
 */
using UnityEngine;
using System;

public class MapEffectObject : MonoBehaviour
{
	public const int MAP_EFFECT_ID_HEAL = 0;

	public const int MAP_EFFECT_ID_POISON = 1;

	public const int MAP_EFFECT_ID_EXCLAMATION = 2;

	public const int MAP_EFFECT_ID_SLEEP = 3;

	public const int MAP_EFFECT_ID_TEXT_MISS = 4;

	public const int MAP_EFFECT_ID_TEXT_GAUDE = 5;

	public const int MAP_EFFECT_ID_TEXT_CRITICAL = 6;

	public const int MAP_EFFECT_ID_TEXT_POISON = 7;

	public const int MAP_EFFECT_ID_TEXT_STUN = 8;

	public const int MAP_EFFECT_ID_GLASS = 9;

	public const int MAP_EFFECT_ID_BLIND = 10;

	public const int MAP_EFFECT_ID_STAN = 11;

	public int layerNumber = 20;

	private int mapEffectId;

	private Transform textTransform;

	private WaitTimeObject waitTime;

	private float time;

	/// <summary>
	/// The MAP_EFFECT_ID_* constants index into this array, so its 12 entries must keep this order;
	/// an id outside 0..11 throws in CreateObject.
	/// </summary>
	private static string[] prefabName = new string[12]
	{
		"map_eff_expose",
		"map_eff_poison",
		"map_eff_exclamation",
		"map_eff_sleep",
		"map_eff_text_miss",
		"map_eff_text_gaude",
		"map_eff_text_critical",
		"map_eff_text_poison",
		"map_eff_text_stun",
		"map_eff_glass",
		"map_eff_blindness",
		"map_eff_stan"
	};

	private void Start()
	{
	}

	private void Init(int _id, int _layerNumber, float _waitTIme)
	{
		mapEffectId = _id;
		layerNumber = _layerNumber;
		time = _waitTIme;
		if (0f < time)
		{
			waitTime = WaitTimeObject.startTime(time);
		}
		else
		{
			waitTime = null;
		}
		setLayer(base.transform);
		// Id 9 (glass) and id 1 (poison) enable a child the prefab must hold under exactly that
		// name; other ids enable nothing extra.
		switch (_id)
		{
		case 9:
			base.transform.FindChild("glass").gameObject.SetActive(true);
			break;
		case 1:
			base.transform.FindChild("poison").gameObject.SetActive(true);
			break;
		}
	}

	private void Update()
	{
		if (waitTime != null && waitTime.checkWaitTime())
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public static MapEffectObject CreateObject(GameObject _parent, int _id, float _x, float _y, int _layerNumber, float _waitTime = 1f)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapEffect/" + prefabName[_id]), new Vector3(_x, _y, -1f), _parent.transform.localRotation);
		// The instance starts with no parent, so its local position equals (_x, _y, -1). Restoring
		// the saved local values after reparenting turns those coordinates into positions relative
		// to _parent instead of world space.
		Vector3 localPosition = gameObject.transform.localPosition;
		Quaternion localRotation = gameObject.transform.localRotation;
		Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.parent = _parent.transform;
		gameObject.transform.localPosition = localPosition;
		gameObject.transform.localRotation = localRotation;
		gameObject.transform.localScale = localScale;
		MapEffectObject mapEffectObject = (MapEffectObject)gameObject.GetComponent("MapEffectObject");
		mapEffectObject.Init(_id, _layerNumber, _waitTime);
		return mapEffectObject;
	}

	/// <summary>
	/// Walks descendants depth first, and the root's own renderers are left alone. Each renderer
	/// kind is checked separately, so a child with several renderers has every one shifted.
	/// </summary>
	private void setLayer(Transform _t)
	{
		string sortingLayerName = "MAP_UNIT";
		for (int i = 0; i < _t.childCount; i++)
		{
			Transform child = _t.GetChild(i);
			setLayer(child);
			SpriteRenderer spriteRenderer = (SpriteRenderer)child.GetComponent("SpriteRenderer");
			if (spriteRenderer != null)
			{
				spriteRenderer.sortingLayerName = sortingLayerName;
				// The offset is added rather than assigned, which keeps the prefab's internal
				// order: a child at order 2 with layerNumber 20 ends at 22.
				spriteRenderer.sortingOrder += layerNumber;
			}
			ParticleRenderer particleRenderer = (ParticleRenderer)child.GetComponent("ParticleRenderer");
			if (particleRenderer != null)
			{
				particleRenderer.sortingLayerName = sortingLayerName;
				particleRenderer.sortingOrder += layerNumber;
			}
			MeshRenderer meshRenderer = (MeshRenderer)child.GetComponent("MeshRenderer");
			if (meshRenderer != null)
			{
				meshRenderer.sortingLayerName = sortingLayerName;
				meshRenderer.sortingOrder += layerNumber;
			}
			ParticleSystemRenderer particleSystemRenderer = (ParticleSystemRenderer)child.GetComponent("ParticleSystemRenderer");
			if (particleSystemRenderer != null)
			{
				particleSystemRenderer.sortingLayerName = sortingLayerName;
				particleSystemRenderer.sortingOrder += layerNumber;
			}
		}
	}

	public void setReversal()
	{
		Util.scale_reverse(base.gameObject);
	}

	private void onFinishTween()
	{
	}
}

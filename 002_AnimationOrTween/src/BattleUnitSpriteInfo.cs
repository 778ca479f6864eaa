/*
 * Component that stores one sprite name on its GameObject.
 */
using UnityEngine;

public class BattleUnitSpriteInfo : MonoBehaviour
{
	public string spriteName;
}

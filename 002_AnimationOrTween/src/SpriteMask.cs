/*
 * An empty component whose only effect is requiring a SpriteRenderer on its object.
 */
using UnityEngine;

[RequireComponent (typeof(SpriteRenderer))]
public class SpriteMask : MonoBehaviour {
}

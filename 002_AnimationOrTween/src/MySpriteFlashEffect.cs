using UnityEngine;

public class MySpriteFlashEffect : MonoBehaviour
{
}

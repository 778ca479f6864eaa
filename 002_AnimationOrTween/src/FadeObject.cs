using UnityEngine;

public class FadeObject : MonoBehaviour
{
}

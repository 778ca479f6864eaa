using UnityEngine;

public class NGUIItemIcon : MonoBehaviour
{
}

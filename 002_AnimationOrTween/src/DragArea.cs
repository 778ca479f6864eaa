using UnityEngine;

public class DragArea : MonoBehaviour
{
}

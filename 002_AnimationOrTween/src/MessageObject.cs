using UnityEngine;

public class MessageObject : MonoBehaviour
{
}

using UnityEngine;

public class Loading : MonoBehaviour
{
}

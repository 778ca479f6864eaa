using UnityEngine;

public class MyButtonScale : MonoBehaviour
{
}

using UnityEngine;

public class MyButtonEffect : MonoBehaviour
{
}

using UnityEngine;

public class MyHpNumberFlashEffect : MonoBehaviour
{
}

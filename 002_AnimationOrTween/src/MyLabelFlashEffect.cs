using UnityEngine;

public class MyLabelFlashEffect : MonoBehaviour
{
}

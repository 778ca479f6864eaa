using UnityEngine;
using System.Collections.Generic;

public class UiGameoverWindow : MonoBehaviour
{
}

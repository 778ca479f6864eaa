using UnityEngine;
using System.Collections.Generic;

public class UiUnitCommandWindow : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class MapObjectDetailWindow : MonoBehaviour
{
}

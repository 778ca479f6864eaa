using UnityEngine;
using System.Collections.Generic;

public class MapChipWaterObject : MonoBehaviour
{
}

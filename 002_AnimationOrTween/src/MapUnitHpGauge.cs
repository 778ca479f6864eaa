using UnityEngine;
using System.Collections.Generic;

public class MapUnitHpGauge : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class NGUIVsEnemyTurn : MonoBehaviour
{
}

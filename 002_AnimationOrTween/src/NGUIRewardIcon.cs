using UnityEngine;
using System.Collections.Generic;

public class NGUIRewardIcon : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class NGUIAbnormalStateDetailWindow : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class NGUIOptionTitle : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class ParamIcon : MonoBehaviour
{
}

using UnityEngine;
using System.Collections.Generic;

public class UiOptionButtonRange : MonoBehaviour
{
}

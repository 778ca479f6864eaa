using UnityEngine;
using System.Collections.Generic;

public class SkillTriggerWindow : MonoBehaviour
{
}

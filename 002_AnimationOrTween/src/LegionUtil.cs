using UnityEngine;

public class LegionUtil
{
}

using UnityEngine;

public class DebugDefine
{
}

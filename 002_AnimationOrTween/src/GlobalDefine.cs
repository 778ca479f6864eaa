using UnityEngine;

public class GlobalDefine
{
}

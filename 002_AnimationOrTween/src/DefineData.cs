using UnityEngine;

public class DefineData
{
}

using UnityEngine;

public class DefineSet
{
}

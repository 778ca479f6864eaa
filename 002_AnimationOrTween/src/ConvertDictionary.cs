using UnityEngine;

public class ConvertDictionary
{
}

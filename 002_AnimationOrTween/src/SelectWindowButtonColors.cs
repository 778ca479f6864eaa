using UnityEngine;

public class SelectWindowButtonColors
{
}

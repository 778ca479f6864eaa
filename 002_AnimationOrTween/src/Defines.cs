using UnityEngine;

public class Defines
{
}

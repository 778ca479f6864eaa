using UnityEngine;

public class EntangledInt
{
}

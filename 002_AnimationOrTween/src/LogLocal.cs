using UnityEngine;

public class LogLocal
{
}

using UnityEngine;

public class MyButtonState
{
}

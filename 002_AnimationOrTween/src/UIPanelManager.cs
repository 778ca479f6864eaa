using UnityEngine;

public class UIPanelManager
{
}

// Stand-in for NGUI: UIPanel, the root that holds widgets; draws nothing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

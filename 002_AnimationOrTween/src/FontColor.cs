using UnityEngine;

public class FontColor
{
}

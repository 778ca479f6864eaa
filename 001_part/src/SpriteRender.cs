/*
 * Component with empty Start and Update, so attaching it adds no behavior.
 */
using UnityEngine;
using System.Collections.Generic; // Required to use List

[System.Serializable]
public class SpriteRender : MonoBehaviour
{
	public SpriteRender () {}
	
	public void Start () 
	{
    }
	

	
	public void Update () 
	{
	}
	
	public void Main () {}
}

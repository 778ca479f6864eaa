/*
 * Each click on this object's collider hides or shows BG together with all its children, flipping
 * myCheck to track visibility and returning the new value.
 */
using UnityEngine;
using System.Collections.Generic; // Required to use List

[System.Serializable]
public class VisibleBG : MonoBehaviour
{
	public bool myCheck = true;
	public GameObject BG;

	public VisibleBG () {}
 	//BG감추기
	//OnMouseDown
	public bool OnMouseDown() 
	{
		if(myCheck == true)
		{
			BG.SetActiveRecursively(false);
			myCheck = false;
			
			return myCheck;
		}
		else if(myCheck == false)
		{
			BG.SetActiveRecursively(true);
			myCheck = true;
		}	
		return myCheck;
	}
	
	public void Main () {}
}

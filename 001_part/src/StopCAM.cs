/*
 * Each mouse click on this object's collider toggles the camera animation, stopping it when
 * myCheck is true and playing it otherwise, then returns the new flag.
 */
using UnityEngine;
using System.Collections.Generic; // Required to use List

[System.Serializable]
public class StopCAM : MonoBehaviour
{
	public bool myCheck = true;
	public Animation camAnim;


	public StopCAM () {}
	///카메라 애니멜레이션 켜고 끄기


	//OnMouseDown
	public bool OnMouseDown() 
	{
		if(myCheck == true)
		{
			camAnim.animation.Stop();
			myCheck = false;
			
			return myCheck;
		}
		else if(myCheck == false)
		{
			camAnim.animation.Play();
			myCheck = true;
			
			return myCheck;
		}	
		return false;
	}
	
	public void Main () {}
}

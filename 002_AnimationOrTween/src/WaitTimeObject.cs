/*
 * Counts frame time toward a wait limit. startTime creates a counter, and checkWaitTime must run
 * once per frame to advance it. reset and setTime restart it.
 */
using UnityEngine;

public class WaitTimeObject {

	public float timer;
	public float waitingTime;

	public WaitTimeObject(){
		
	}
	
	public static WaitTimeObject startTime(float _waitingTime){
		
		WaitTimeObject obj = new WaitTimeObject();
		obj.timer = 0f;
		obj.waitingTime = _waitingTime;
		
		return obj;
		
	}
	
	public bool checkWaitTime(){
		
		timer += Time.deltaTime;
		// Strictly greater, so a zero wait still needs one frame with nonzero deltaTime.
		if(timer > waitingTime){
			return true;
		}
		
		return false;
		
		
	}
	
	public void reset(){
		
		timer = 0f;
		
	}
	
	public void setTime(float _time){
		
		timer = 0f;
		waitingTime = _time;
		
	}

	public float getWaitTime(){
		return waitingTime - timer;
	}


	
}

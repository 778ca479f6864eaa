/*
 * Triggers one handheld vibration when the user's vibration flag is nonzero.
 */
using UnityEngine;

public class VibrationManager {

	public VibrationManager(){}

	public static void vibrationStart(float _time){

		if(UserSystemData.Get().vibrationFlag != 0){
			Handheld.Vibrate();
		}
	}

}

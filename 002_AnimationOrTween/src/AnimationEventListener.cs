/*
 * Passes animation events on to optional callbacks and to sound playback. Start walks up from this
 * transform through its parents to the first BattleUnitObject. eventPlaySe then uses that unit's
 * attribute to choose signed values for the sound call. Update calls the end callback every frame
 * while no Animator or controller is attached.
 */
using UnityEngine;

public class AnimationEventListener : MonoBehaviour {
	public delegate void AnimeEnd();
	public AnimeEnd animeEnd;

	public delegate void AnimePause();
	public AnimePause animePause;

	private BattleUnitObject buObject;

	public bool flg_playse = true;

	// Use this for initialization
	void Start () {

		Transform _tran = transform;
		// Stops at the nearest ancestor, this object included, that has a BattleUnitObject;
		// buObject stays null if there is none.
		while(_tran != null) {
			if(_tran.GetComponent<BattleUnitObject>() != null) {
				buObject = _tran.GetComponent<BattleUnitObject>();
				break;
			}
			_tran = _tran.parent;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Animator animator = GetComponent<Animator>();
		if(animator == null || animator.runtimeAnimatorController == null) {
			eventAnimeEnd();
		}
	}

	public void eventAnimeEnd() {
		if(animeEnd != null) {
			animeEnd();
		}
	}

	public void eventPlaySe(int _id) {
		if(!flg_playse)
			return;
		if(GlobalData.Get().soundManager != null) {
			if(buObject == null) {
				GlobalData.Get().soundManager.playSe(_id, 0, 0, 1, 0, 0);
			}
			else {
				// For a punch, attribute 0 gives -0.8 for both values and any other attribute
				// gives 0.8; every other sound uses the opposite signs.
				if(_id == SoundManager.SE_ATTACK_PUNCH) {
					GlobalData.Get().soundManager.playSe(_id, buObject.attribute==0?-0.8f:0.8f, buObject.attribute==0?-0.8f:0.8f, 0, 0, 0);
				}
				else {
					GlobalData.Get().soundManager.playSe(_id, buObject.attribute==0?0.8f:-0.8f, buObject.attribute==0?0.8f:-0.8f, 0, 0, 0);
				}
			}
		}
	}
}

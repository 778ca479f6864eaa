/*
 * Collects every SpriteRenderer below this object, moves them onto the laynerName sorting layer
 * and fades them together with tweens. It also places the two child gears from a given height.
 * Nothing is collected until setActive(true) first runs Init, so fadeIn, fadeOut and setHeight do
 * nothing before that.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdvGear : MonoBehaviour {

	private GameObject gearTop;
	private GameObject gearBottom;

	private bool initFlag;
	
	public string laynerName = "MAP_INFO";

	private List<SpriteRenderer> spriteRendererList;
	// Use this for initialization
	void Start () {
	
	}

	private void Init(){
		if(initFlag){
			return;
		}
		gearTop = transform.FindChild("GearTop").gameObject;
		gearBottom = transform.FindChild("GearBottom").gameObject;
		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);
		initFlag = true;
	}

	// Update is called once per frame
	void Update () {
	
	}


	public void setActive(bool _active){
		if(_active){
			Init();
		}
		gameObject.SetActive(_active);
	}



	private void setLayer(Transform _t){
		for(int i = 0; i < _t.childCount; i++){
			Transform t = _t.GetChild(i);
			// The recursion runs first, so deeper renderers are listed before their parent. The
			// root's own renderer is never checked.
			setLayer(t);
			SpriteRenderer sr = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(sr != null){
				spriteRendererList.Add(sr);
				sr.sortingLayerName = laynerName;
			}
		}
	}




	public void setHeight(float _height){
		if(gearTop != null){
			// For a height of 100 the top gear gets 44 and the bottom gear gets -44.
			Util.set_y(gearTop, _height / 2 - 6);
		}
		if(gearBottom != null){
			Util.set_y(gearBottom, -_height / 2 + 6);
		}
	}



	public void fadeIn(){
		if(spriteRendererList != null){
			for(int i = 0; i < spriteRendererList.Count; i++){
				MyTween.Add(spriteRendererList[i].gameObject, 0.2f, 0, MyTween.Loop.ONCE).Fade(0, 1);
			}
		}
	}
	public void fadeOut(){
		if(spriteRendererList != null){
			for(int i = 0; i < spriteRendererList.Count; i++){
				MyTween.Add(spriteRendererList[i].gameObject, 0.2f, 0, MyTween.Loop.ONCE).Fade(1, 0);
			}
		}
	}
}

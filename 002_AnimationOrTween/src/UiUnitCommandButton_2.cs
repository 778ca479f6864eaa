/*
 * A map panel that slides in from the left and removes itself after sliding back. CreateObject
 * places it at (startX, startY) and scales it. open() waits the given delay, then tweens the panel
 * to baseX over 0.4 s. Update advances the states when the shared waitTime timer fires. decision()
 * slides the panel back at once and cancel() does so after a delay; in both cases the object is
 * destroyed 1.0 s after the slide back starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUnitCommandButton_2 : MonoBehaviour
{
	const int STATE_NON = 0;
	const int STATE_OPEN_WAIT = 1;
	const int STATE_OPEN = 2;
	const int STATE_WAIT = 3;
	const int STATE_CLOSE_WAIT = 4;
	const int STATE_CLOSE = 5;

	int state;
	float closeTime;
	BoxCollider2D boxCollider;
	List <SpriteRenderer> spriteRendererList;

	WaitTimeObject waitTime;

	/// <summary>
	/// These are static, so every instance shares them; the panel travels 130 units between startX
	/// -450 and baseX -320.
	/// </summary>
	static float startX = -450;
	static float startY = -380;
	private static float baseX = -320;
	void Start()
	{
	}


	void Update()
	{
		if(state == STATE_OPEN_WAIT){
			if(waitTime.checkWaitTime() == true){
				setState(STATE_OPEN);
			}
		}else if(state == STATE_OPEN){
			if(waitTime.checkWaitTime() == true){
				waitTime = null;
				setState(STATE_WAIT);
			}
		}else if(state == STATE_CLOSE_WAIT){
			if(waitTime.checkWaitTime() == true){
				setState(STATE_CLOSE);
			}
		}else if(state == STATE_CLOSE){
			if(waitTime.checkWaitTime() == true){
				Destroy(this.gameObject);
			}
		}
	}

	void Init()
	{
		boxCollider = (BoxCollider2D)GetComponent("BoxCollider2D");

		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);
	}

	void setState(int _state)
	{
		state = _state;
		if(state == STATE_NON){

		}else if(state == STATE_OPEN_WAIT){
			// closeTime doubles as the opening delay, so open() must store it before entering this
			// state.
			waitTime = WaitTimeObject.startTime(closeTime);
		}else if(state == STATE_OPEN){
			MyTween myTween = MyTween.Add(gameObject,0.4f,0.0f,MyTween.Loop.ONCE).Move(new Vector2(baseX, startY));
			// Reuses the delay timer to time the 0.4 s slide.
			waitTime.setTime(0.4f);
		}else if(state == STATE_WAIT){
		}else if(state == STATE_CLOSE_WAIT){
			waitTime = WaitTimeObject.startTime(closeTime);
		}else if(state == STATE_CLOSE){
			MyTween myTween = MyTween.Add (gameObject,0.4f,0.0f, MyTween.Loop.ONCE).Move(new Vector2(startX, startY));
			// Update destroys the panel 1.0 s after the 0.4 s slide back begins.
			waitTime = WaitTimeObject.startTime(1.0f);
		}
	}

	public static UiUnitCommandButton_2 CreateObject(GameObject _parent)
	{
		// Spawned at z -3 at the start position, which after parenting is kept as local
		// coordinates.
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapUI/UiUnitCommandButton_2"), new Vector3(startX,startY,-3.0f), _parent.transform.localRotation);	//GameObject生成
		Vector3	p = obj.transform.localPosition;
		Quaternion	q = obj.transform.localRotation;
		Vector3 s =	obj.transform.localScale;
		obj.transform.parent = _parent.transform;			//parent指定
		obj.transform.localPosition = p;		//子になるとlocalPosition,localRotation,localScaleが変わるので再設定
		obj.transform.localRotation = q;
		obj.transform.localScale = s;

		s = obj.transform.localScale;
		s *= DefineData.MAP_CHIP_SIZE / DefineData.MAP_CHIP_IMAGE_SIZE;
		obj.transform.localScale = s;

		UiUnitCommandButton_2 bt = (UiUnitCommandButton_2)obj.GetComponent("UiUnitCommandButton_2");
		bt.Init();

		return (bt);
	}


	void setLayer(Transform _t)
	{
		string layerName = "MAP_INFO";

		for(int a=0;a<_t.childCount;a++){
			Transform t = _t.GetChild(a);

			setLayer(t);

			SpriteRenderer sp = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(sp != null){		//SpriteRenderer発見!!
				spriteRendererList.Add(sp);
				sp.sortingLayerName = layerName;
			}

			MeshRenderer mr = (MeshRenderer)t.GetComponent("MeshRenderer");	
			if(mr != null){
				mr.sortingLayerName = layerName;
			}
		}
	}

	public void layerUp()
	{
		for(int a=0;a<spriteRendererList.Count;a++){
			SpriteRenderer sp = spriteRendererList[a];
			sp.sortingOrder = sp.sortingOrder + 100;
		}
	}

	public void open(float _waitTime)
	{
		closeTime = _waitTime;
		setState(STATE_OPEN_WAIT);
	}

	/// <summary>
	/// Closes with no delay. It still works from WAIT, where waitTime is null, because
	/// setState(STATE_CLOSE) creates a new timer.
	/// </summary>
	public void decision()
	{
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0);
		}

		layerUp();
		boxCollider.enabled = false;
		setState(STATE_CLOSE);
	}

	public void cancel(float _waitTime)
	{
		cancel(_waitTime,false);
	}

	public void cancel(float _waitTime, bool _seFlag)
	{
		if(_seFlag==true){
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL,0,0,1,0);
			}
		}

		closeTime = _waitTime;
		// The delay runs before the slide back, and the sound plays only when the flag is set.
		setState(STATE_CLOSE_WAIT);
		boxCollider.enabled = false;
	}
	public void allNonActive()
	{
		// Update ignores NON, so any running timer is abandoned and the panel stays where it is
		// and is not destroyed.
		setState(STATE_NON);
	}
}

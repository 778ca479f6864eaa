/*
 * A map command button that runs its own open, wait and close sequence from per-frame state
 * checks. CreateObject instantiates the prefab, parents it and calls Init. Init finds the child
 * visuals, then either enables the caption sprites for the id or creates a floating NGUI text
 * label, and moves every renderer onto the MAP_INFO sorting layer. After open(), Update steps
 * through OPEN_WAIT, OPEN and WAIT each time the shared waitTime timer fires; decision() and
 * cancel() start a new timer that ends with the object destroying itself. The text label sits on
 * the global UI panel rather than under the button, so each teardown path destroys it separately.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUnitCommandButton : MonoBehaviour
{
	/// <summary>
	/// Update leaves OPEN_WAIT, OPEN, DECISION, CLOSE_WAIT and CLOSE when waitTime.checkWaitTime()
	/// returns true, and never leaves WAIT or DECISION_2. The default 0 (NON) does nothing until
	/// open() is called.
	/// </summary>
	const int STATE_NON = 0;
	const int STATE_OPEN_WAIT = 1;
	const int STATE_OPEN = 2;
	const int STATE_WAIT = 3;
	const int STATE_DECISION = 4;
	const int STATE_DECISION_2 = 5;
	const int STATE_CLOSE_WAIT = 6;
	const int STATE_CLOSE = 7;

	/// <summary>
	/// Init shows the child sprite named "Font_" plus the id, except for ATTACK, which uses "Font";
	/// any id of BUTTON_ID_TEXT or above gets a text label instead of sprites.
	/// </summary>
	public const int BUTTON_ID_ATTACK = 1;
	public const int BUTTON_ID_WAIT = 2;
	public const int BUTTON_ID_CANCEL = 3;
	public const int BUTTON_ID_ITEM = 4;
	public const int BUTTON_ID_DECISION = 5;
	public const int BUTTON_ID_JEM_BUY = 6;
	public const int BUTTON_ID_TALK = 7;
	public const int BUTTON_ID_CALL = 8;
	public const int BUTTON_ID_HEAL = 9;
	public const int BUTTON_ID_CHANGE = 10;
	public const int BUTTON_ID_BACK = 11;
	public const int BUTTON_ID_TREASURE_CHEST = 12;
	public const int BUTTON_ID_MEDICAL = 13;
	public const int BUTTON_ID_ACTION_ORDER = 14;
	public const int BUTTON_ID_ORDER_DOWN = 15;
	public const int BUTTON_ID_TAIL_END = 16;
	public const int BUTTON_ID_COUNTER = 17;
	public const int BUTTON_ID_EXAMINE = 18;
	public const int BUTTON_ID_STEP = 19;
	public const int BUTTON_ID_PERSUASION = 20;
	public const int BUTTON_ID_SWITCH = 21;
	public const int BUTTON_ID_EQUIP = 22;
	public const int BUTTON_ID_THROW = 23;
	public const int BUTTON_ID_USE = 24;
	public const int BUTTON_ID_NEXT = 25;
	public const int BUTTON_ID_TEXT = 100;


	int state;
	int buttonId;
	float closeTime;

	GameObject startObject;
	GameObject waitObject;
	GameObject decisionObject;
	GameObject selectObject;
	BoxCollider2D boxCollider;
	/// <summary>
	/// Every SpriteRenderer under the button, gathered by setLayer; layerUp raises them and the
	/// CLOSE state fades them.
	/// </summary>
	List <SpriteRenderer> spriteRendererList;
	/// <summary>
	/// Created only for text ids and null otherwise, so every use checks for null.
	/// </summary>
	NGUILabel textLabel;
	string text;

	/// <summary>
	/// One timer shared by all timed states: open() creates it, the OPEN state reuses it, and
	/// decision() and cancel() replace it.
	/// </summary>
	WaitTimeObject waitTime;

	List<GameObject> fontObject;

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
				// WAIT has no timer; decision() and cancel() create a fresh one before it is read
				// again.
				waitTime = null;
				setState(STATE_WAIT);
			}
		}else if(state == STATE_DECISION){
			if(waitTime.checkWaitTime() == true){
				Destroy(this.gameObject);
			}
		}else if(state == STATE_DECISION_2){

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

	/// <summary>
	/// Must run before any other call, since it fills the child references and lists. FindChild
	/// returns null for a missing name, so the prefab must contain these children and, for sprite
	/// ids, the matching Font child, or the .gameObject access throws.
	/// </summary>
	void Init(int _id,bool _reversFlag)
	{
		buttonId = _id;
		startObject = transform.FindChild("start").gameObject;
		waitObject = transform.FindChild("wait").gameObject;
		decisionObject = transform.FindChild("decision1").gameObject;
		selectObject = transform.FindChild("select").gameObject;
		boxCollider = (BoxCollider2D)GetComponent("BoxCollider2D");

		fontObject = new List<GameObject>();
		if(BUTTON_ID_TEXT <= _id){
			// The label is a child of the global UI panel, offset 40 right and 12 up from the
			// button's local position, and stays empty until WAIT.
			textLabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,string.Empty,transform.localPosition.x+40,transform.localPosition.y+12);
			textLabel.setFontColor(1);
			textLabel.setEffectOutline(Color.black);
		}else if(_id == BUTTON_ID_ATTACK){
			fontObject.Add(startObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font").gameObject);
			fontObject.Add(waitObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font").gameObject);
		}else{
			// For example, id 7 enables start/Button0_1/Plate & Font/Font_7 and the same path
			// under wait.
			fontObject.Add(startObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font_"+_id).gameObject);
			fontObject.Add(waitObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font_"+_id).gameObject);
		}
		for(int a=0;a<fontObject.Count;a++){
			fontObject[a].SetActive(true);
		}

		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);
	}

	void setState(int _state)
	{
		state = _state;
		if(state == STATE_OPEN){
			startObject.SetActive(true);
			// This reuses the timer created by open() for the 0.4 s start animation, so open()
			// must come first.
			waitTime.setTime(0.4f);
		}else if(state == STATE_WAIT){
			waitObject.SetActive(true);
			selectObject.SetActive(true);
			if (textLabel != null && !string.IsNullOrEmpty(this.text)){
				// The text is written only now, so the label is blank while the start animation
				// plays.
				textLabel.setText(text);
			}

			startObject.SetActive(false);
		}else if(state == STATE_DECISION){
			waitTime = WaitTimeObject.startTime(0.4f);
		}else if(state == STATE_DECISION_2){
		}else if(state == STATE_CLOSE){
			startObject.SetActive(false);
			waitObject.SetActive(true);
			selectObject.SetActive(false);
			for(int a=0;a<spriteRendererList.Count;a++){
				// The sprites fade over 0.1 s; the 0.4 s timer below decides when Update destroys
				// the object.
				MyTween.Add(spriteRendererList[a].gameObject,0.1f,0.0f,MyTween.Loop.ONCE).FadeOut();
			}
			waitTime = WaitTimeObject.startTime(0.4f);
		}
	}

	public static UiUnitCommandButton CreateObject( GameObject _parent, int _id, float _x, float _y)
	{
		return CreateObject(_parent, _id, _x, _y, false, null);
	}

	public static UiUnitCommandButton CreateObject( GameObject _parent , int _id, float _x, float _y , bool _reversFlag)
	{
		return CreateObject(_parent, _id, _x, _y, _reversFlag, null);
	}

	public static UiUnitCommandButton CreateObject( GameObject _parent , string _text, float _x, float _y )
	{
		return CreateObject(_parent, BUTTON_ID_TEXT, _x, _y, false, _text);
	}

	/// <summary>
	/// Instantiates at (_x, _y, -60), then parents the object and restores its local values, so _x
	/// and _y end up as coordinates local to _parent.
	/// </summary>
	public static UiUnitCommandButton CreateObject( GameObject _parent, int _id, float _x, float _y , bool _reversFlag , string _text)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapUI/UiUnitCommandButton"), new Vector3(_x,_y,-60.0f), _parent.transform.localRotation);	//GameObject生成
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

		UiUnitCommandButton bt = (UiUnitCommandButton)obj.GetComponent("UiUnitCommandButton");
		bt.text = _text;
		bt.Init(_id,_reversFlag);

		return (bt);
	}


	/// <summary>
	/// Depth first, children before their parent, skipping the root itself. Sprites and meshes go
	/// to MAP_INFO, and sprites are also recorded in spriteRendererList.
	/// </summary>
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

	/// <summary>
	/// Repeated calls add up: two calls move a sort order of 5 to 205.
	/// </summary>
	public void layerUp()
	{
		for(int a=0;a<spriteRendererList.Count;a++){
			SpriteRenderer sp = spriteRendererList[a];
			sp.sortingOrder = sp.sortingOrder + 100;
		}
	}

	public void open(float _waitTime = 0f)
	{
		closeTime = _waitTime;
		waitTime = WaitTimeObject.startTime(_waitTime);
		setState(STATE_OPEN_WAIT);
	}

	public void decision(bool _autoDestoryFlag = true , bool _seFlag = true)
	{
		if(_seFlag==true && GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0);
		}
		// Turning the effect off first lets a repeated decision replay it, because Unity restarts
		// an Animator when its object is re-enabled.
		if(decisionObject.activeSelf==true){
			decisionObject.SetActive(false);
		}
		Animator animator = decisionObject.GetComponent<Animator>();
		if(animator!=null){
			animator.speed = GlobalData.Get().gameSpeed;
		}
		decisionObject.SetActive(true);

		// true disables input, drops the label and self-destroys after 0.4 s; false changes
		// nothing else and parks in DECISION_2.
		if(_autoDestoryFlag==true){
			layerUp();
			boxCollider.enabled = false;
			if(textLabel != null){
				Destroy(textLabel.gameObject);
				textLabel = null;
			}
			setState(STATE_DECISION);
		}else{
			setState(STATE_DECISION_2);
		}
	}

	public void cancel(float _waitTime = 0f)
	{
		cancel(_waitTime,false);
	}

	public void cancel(float _waitTime , bool _seFlag)
	{
		if(_seFlag==true){
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL,0,0,1,0);
			}
			// With the sound flag, the decision effect is also shown for the cancel.
			decisionObject.SetActive(true);
		}

		closeTime = _waitTime;
		waitTime = WaitTimeObject.startTime(closeTime);
		boxCollider.enabled = false;
		if(textLabel != null){
			Destroy(textLabel.gameObject);
			textLabel = null;
		}
		setState(STATE_CLOSE_WAIT);
	}

	/// <summary>
	/// Removes the button at once with no close animation; the label is destroyed first because it
	/// is not a child of the button.
	/// </summary>
	public void delete()
	{
		if(textLabel != null){
			Destroy(textLabel.gameObject);
			textLabel = null;
		}
		Destroy(gameObject);
	}

	public void setActive( bool _active )
	{
		if(textLabel != null){
			textLabel.gameObject.SetActive(_active);
		}
		gameObject.SetActive(_active);
	}

	/// <summary>
	/// Moves only the text label, by _y from its current height: _y = -20 moves a label at 12 to
	/// -8. The button itself does not move.
	/// </summary>
	public void setY(float _y)
	{
		if(textLabel != null){
			Util.set_y(textLabel.gameObject,textLabel.transform.localPosition.y + _y);
		}
	}
}

/*
 * A map command button whose state changes are written inline in Update and the public methods
 * rather than through a setState helper. CreateObject instantiates and parents the prefab. Init
 * picks caption sprites for the id, or a text label for id 100 exactly, re-centers captions,
 * records the two window sprites and moves renderers onto MAP_INFO. open() waits a delay, plays
 * the start visual for 0.4 s and settles in WAIT. decision() shows the decision effect and
 * destroys the button after 0.4 s. cancel() waits, shows the decision0 variant, shrinks and slides
 * the button left, and destroys it after 1.0 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiUnitCommandButton_3 : MonoBehaviour
{
	/// <summary>
	/// Update moves on from OPEN_WAIT, OPEN, CLOSE_WAIT and CLOSE only; WAIT and NON hold until a
	/// public call.
	/// </summary>
	const int STATE_NON = 0;
	const int STATE_OPEN_WAIT = 1;
	const int STATE_OPEN = 2;
	const int STATE_WAIT = 3;
	const int STATE_CLOSE_WAIT = 4;
	const int STATE_CLOSE = 5;

	/// <summary>
	/// The numbering differs from UiUnitCommandButton (TALK is 8 here and 7 there). Init uses the
	/// id to find the Font_&lt;id&gt; child, so these ids must match this prefab's child names.
	/// </summary>
	public const int BUTTON_ID_ATTACK = 1;
	public const int BUTTON_ID_WAIT = 2;
	public const int BUTTON_ID_CANCEL = 3;
	public const int BUTTON_ID_ITEM = 4;
	public const int BUTTON_ID_DECISION = 5;
	public const int BUTTON_ID_JEM_BUY = 6;
	public const int BUTTON_ID_TALK = 8;
	public const int BUTTON_ID_CALL = 9;

	public const int BUTTON_ID_RECOVER = 10;

	public const int BUTTON_ID_CHANGE = 11;
	public const int BUTTON_ID_BACK = 12;
	public const int BUTTON_ID_NO_COUNTER = 13;
	public const int BUTTON_ID_TREASURE_CHEST = 14;                             //宝箱回収を中止します？
	public const int BUTTON_ID_DOOR = 15;                                       //足止めを中止しますか？
	public const int BUTTON_ID_UNIT_EDIT = 16;                                  //ユニット編成へ移動しますか？
	public const int BUTTON_ID_EQUIP_EDIT = 17;                                 //装備編成へ移動しますか？
	public const int BUTTON_ID_MEDICAL = 18;                                    //ホンモノノレイフクシテモイイデスカ？
	public const int BUTTON_ID_AUTO_FORMATION = 19;                             //自動編成しますか？
	public const int BUTTON_ID_ITEM_BUY = 20;                                   //購入
	public const int BUTTON_ID_ITEM_SELL = 21;                                  //売却
	public const int BUTTON_ID_SHOP_GO_OUT = 22;                                //店を出ますか？
	public const int BUTTON_ID_CLEARING = 23;                                   //クリアしますか？
	public const int BUTTON_ID_WEAPON_REPAIR = 24;                              //修理しますか？
	public const int BUTTON_ID_WEAPON_CREATE = 25;                              //製作しますか？
	public const int BUTTON_ID_REPAIR = 26;                                     //復活してもいいデスカ？
	public const int BUTTON_ID_QUEST_INFO = 27;                                 //クエスト情報へ移動しますか？
	public const int BUTTON_ID_ALLIANCE = 28;                                   //アライアンス編成へ移動しますか？
	public const int BUTTON_ID_SEARCH_FELLOW = 29;                              //仲間を探す
	public const int BUTTON_ID_CHANGE_CLASS = 30;                               //クラスチェンジ

	public const int BUTTON_ID_ACTION_ORDER = 32;
	public const int BUTTON_ID_ORDER_DOWN = 33;
	public const int BUTTON_ID_TAIL_END = 34;
	public const int BUTTON_ID_COUNTER = 35;

	public const int BUTTON_ID_TEXT = 100;

	int state;
	int buttonId;
	float closeTime;

	GameObject startObject;
	GameObject waitObject;
	GameObject decisionObject;
	/// <summary>
	/// The decision0 child, shown only by the cancel close animation.
	/// </summary>
	GameObject cancelObject;
	BoxCollider2D boxCollider;
	List <SpriteRenderer> spriteRendererList;
	NGUILabel textLabel;
	string text;

	WaitTimeObject waitTime;

	List<GameObject> fontObject;
	/// <summary>
	/// The "Qest changeover_0" window sprites under start and wait, which SetWindowSize and
	/// SetColor act on.
	/// </summary>
	List<GameObject> windowSpList = new List<GameObject>();

	void Start()
	{
	}

	void Update()
	{
		if(state == STATE_OPEN_WAIT){
			if(waitTime.checkWaitTime() == true){
				// After the open delay the start visual plays, and the same timer is reset to 0.4
				// s for it.
				startObject.SetActive(true);
				waitTime.setTime(0.4f);
				state = STATE_OPEN;
			}

		}else if(state == STATE_OPEN){
			if(waitTime.checkWaitTime() == true){
				waitTime = null;
				state = STATE_WAIT;
				// Entering WAIT swaps the start visual for the wait visual and only now writes the
				// text, so the label is blank during the start.
				waitObject.SetActive(true);
				if(textLabel != null && !string.IsNullOrEmpty(this.text)){
					textLabel.setText(text);
				}

				startObject.SetActive(false);
			}

		}else if(state == STATE_CLOSE_WAIT){
			if(waitTime.checkWaitTime() == true){
				// The cancel close: decision0 replaces the start and decision visuals. Over 0.3 s
				// the button shrinks to zero width and slides 100 units left of where it is now,
				// and Update destroys it 1.0 s later.
				cancelObject.SetActive(true);
				startObject.SetActive(false);
				decisionObject.SetActive(false);
				MyTween myTween = MyTween.Add (gameObject ,0.3f,0.0f, MyTween.Loop.ONCE).Scale(new Vector3(0.0f,1.0f,1.0f));
				myTween.Move(new Vector2(transform.localPosition.x-100, transform.localPosition.y));
				waitTime = WaitTimeObject.startTime(1.0f);
				state = STATE_CLOSE;
			}

		}else if(state == STATE_CLOSE){
			if(waitTime.checkWaitTime() == true){
				Destroy(this.gameObject);
			}
		}
	}

	void Init(int _id,bool _reversFlag)
	{
		buttonId = _id;
		startObject = transform.FindChild("start").gameObject;
		waitObject = transform.FindChild("wait").gameObject;
		decisionObject = transform.FindChild("decision1").gameObject;
		cancelObject = transform.FindChild("decision0").gameObject;
		boxCollider = (BoxCollider2D)GetComponent("BoxCollider2D");

		fontObject = new List<GameObject>();
		// Only the exact id 100 gets a label here, placed 110 right and 12 up on the global UI
		// panel; any other id needs a matching font child.
		if(_id == BUTTON_ID_TEXT){
			textLabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject,string.Empty,transform.localPosition.x+110,transform.localPosition.y+12 , 2);
			textLabel.setFontColor(1);
			textLabel.setEffectOutline(Color.black);
		}else if(_id == BUTTON_ID_ATTACK){
			fontObject.Add(startObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font").gameObject);
			fontObject.Add(waitObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font").gameObject);
			// Three captions here: start, wait and the cancel variant.
			fontObject.Add(cancelObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font").gameObject);
		}else{
			fontObject.Add(startObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font_"+_id).gameObject);
			fontObject.Add(waitObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font_"+_id).gameObject);
			fontObject.Add(cancelObject.transform.FindChild("Button0_1").FindChild("Plate & Font").FindChild("Font_"+_id).gameObject);
		}

		windowSpList.Add(startObject.transform.FindChild("Button0_1").FindChild("Qest changeover_0").gameObject);
		windowSpList.Add(waitObject.transform.FindChild("Button0_1").FindChild("Qest changeover_0").gameObject);

		for(int a=0;a<fontObject.Count;a++){
			fontObject[a].SetActive(true);

			//アイコン付きはずれ補正.
			SpriteRenderer target_sprite = fontObject[a].GetComponent<SpriteRenderer>();
			// rect is the sprite's full area and textureRect the part drawn from the texture.
			// Shifting by half the difference re-centers captions that carry an icon: widths 120
			// and 80 move the caption 20 units right. Every font object must have a SpriteRenderer
			// with a sprite.
			Vector3 pos = fontObject[a].transform.localPosition;
			pos.x = pos.x + (target_sprite.sprite.rect.width - target_sprite.sprite.textureRect.width) / 2.0f;
			fontObject[a].transform.localPosition = pos;
		}

		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);
	}

	public static UiUnitCommandButton_3 CreateObject( GameObject _parent, int _id, float _x, float _y)
	{
		return CreateObject(_parent, _id, _x, _y, false, null);
	}

	public static UiUnitCommandButton_3 CreateObject( GameObject _parent , int _id, float _x, float _y , bool _reversFlag)
	{
		return CreateObject(_parent, _id, _x, _y, _reversFlag, null);
	}

	public static UiUnitCommandButton_3 CreateObject( GameObject _parent , string _text, float _x, float _y )
	{
		return CreateObject(_parent, BUTTON_ID_TEXT, _x, _y, false, _text);
	}

	public static UiUnitCommandButton_3 CreateObject( GameObject _parent, int _id, float _x, float _y , bool _reversFlag , string _text)
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapUI/UiUnitCommandButton_3"), new Vector3(_x,_y,-3.0f), _parent.transform.localRotation);	//GameObject生成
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

		UiUnitCommandButton_3 bt = (UiUnitCommandButton_3)obj.GetComponent("UiUnitCommandButton_3");
		bt.text = _text;
		bt.Init(_id,_reversFlag);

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

	/// <summary>
	/// Only sets the timer and state; the opening sequence itself runs in Update.
	/// </summary>
	public void open(float _waitTime)
	{
		closeTime = _waitTime;
		waitTime = WaitTimeObject.startTime(_waitTime);
		state = STATE_OPEN_WAIT;
	}

	/// <summary>
	/// Closes at once without the cancel shrink. The wait visual stays under the decision effect,
	/// input and label are removed now, and Update destroys the button 0.4 s later.
	/// </summary>
	public void decision()
	{
		if(GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION,0,0,1,0);
		}
		layerUp();
		startObject.SetActive(false);
		waitObject.SetActive(true);
		cancelObject.SetActive(false);
		decisionObject.SetActive(true);
		waitTime = WaitTimeObject.startTime(0.4f);
		state = STATE_CLOSE;
		boxCollider.enabled = false;
		if(textLabel != null){
			Destroy(textLabel.gameObject);
			textLabel = null;
		}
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

		// Waits _waitTime before the shrink and slide in Update, but the collider and label go
		// now.
		closeTime = _waitTime;
		waitTime = WaitTimeObject.startTime(closeTime);
		state = STATE_CLOSE_WAIT;
		boxCollider.enabled = false;
		if(textLabel != null){
			Destroy(textLabel.gameObject);
			textLabel = null;
		}
	}
	/// <summary>
	/// Hides all four visuals and parks in NON, which Update ignores, so nothing here destroys the
	/// button afterwards.
	/// </summary>
	public void allNonActive()
	{
		startObject.SetActive(false);
		waitObject.SetActive(false);
		cancelObject.SetActive(false);
		decisionObject.SetActive(false);
		if(textLabel != null){
			Destroy(textLabel.gameObject);
			textLabel = null;
		}
		state = STATE_NON;
	}

	/// <summary>
	/// Only text buttons have a label, so for sprite ids this does nothing. Unlike entering WAIT,
	/// it writes the text immediately.
	/// </summary>
	public void setText(string _text)
	{
		if(textLabel != null){
			textLabel.setText(_text);
		}
	}

	/// <summary>
	/// Replaces the scale of both window sprites rather than multiplying it.
	/// </summary>
	public void SetWindowSize(Vector3 scale)
	{
		foreach(GameObject window in windowSpList)
		{
			window.transform.localScale = scale;
		}
	}
	/// <summary>
	/// True only after the opening finishes and before decision, cancel or allNonActive changes the
	/// state.
	/// </summary>
	public bool isWaitState()
	{
		return state == STATE_WAIT;
	}

	/// <summary>
	/// Tints only the window sprites; the captions keep their color.
	/// </summary>
	public void SetColor(Color color)
	{
		foreach(GameObject window in windowSpList)
		{
			SpriteRenderer wd_rd = window.GetComponent<SpriteRenderer>();
			if(wd_rd != null)
			{
				wd_rd.color = color;
			}
		}
	}
}

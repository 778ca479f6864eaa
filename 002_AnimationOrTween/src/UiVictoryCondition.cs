/*
 * Shows a popup listing win and lose condition texts, opens it with a scale tween, waits for a tap
 * anywhere on screen, then closes it and destroys itself. CreateObject instantiates the prefab and
 * calls Init, which wires the full-screen collider and starts the OPEN state. Update polls a
 * WaitTimeObject to move OPEN to WAIT and CLOSE to NON, and OnUp moves WAIT to CLOSE. addWinText
 * and addLoseText must be called before WAIT is entered, because the labels are built only once,
 * on entering WAIT. Callers poll checkFinish to learn when the popup has gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiVictoryCondition : MonoBehaviour {
	const int STATE_NON = 0;	//非表示
	const int STATE_OPEN = 1;	//めくれる途中
	const int STATE_WAIT = 2;	//オープン済み
	const int STATE_CLOSE = 3;	//めくれる途中

	int state;

	GameObject windowObject;
	BoxCollider2D boxCollider;

	List<SpriteRenderer> spriteRendererList;

	List<NGUILabel> textList;

	List<string> winList;
	List<string> loseList;

	WaitTimeObject waitTime;
	
	void Start () {
		
	}
	
	void Init(){
		windowObject = transform.FindChild ("window").gameObject;

		boxCollider = (BoxCollider2D)transform.FindChild ("collider").GetComponent ("BoxCollider2D");
		// Sizing the collider to the whole screen lets a tap anywhere close the popup.
		boxCollider.size = new Vector2 (GlobalData.Get ().screenWidth, GlobalData.Get ().screenHeight);
		MyEventListener.Get (boxCollider.gameObject).onUp = OnUp;


		// setLayer fills this list, so it must exist before that call.
		spriteRendererList = new List<SpriteRenderer> ();

		//SortingLayer名、OrderInLayerの値を自身と同じにする
		//この処理はInit時のみ
		setLayer (transform);

		textList = new List <NGUILabel> ();

		setState (STATE_OPEN);
	}

	void Update () {
		if (state == STATE_OPEN) {
			// OPEN lasts 0.3/gameSpeed, longer than the 0.2/gameSpeed open tween, so the window
			// has finished growing before the texts appear.
			if (waitTime.checkWaitTime ()) {
				setState (STATE_WAIT);
			}
		} else if (state == STATE_CLOSE) {
			if (waitTime.checkWaitTime ()) {
				setState (STATE_NON);
			}
		}
	}

	void setState(int _state){
		state = _state;

		if (state == STATE_NON) {
			// After this, checkFinish reports true; Unity removes the object at the end of the
			// frame.
			Destroy(gameObject);
		}else if (state == STATE_OPEN) {
			// The window starts at scale (1, 0) and tweens to (1, 1), so it unfolds vertically.
			Util.set_scale (windowObject, 1f, 0f);
			MyTween.Add (windowObject, 0.2f / GlobalData.Get().gameSpeed, 0f, MyTween.Loop.ONCE).Scale(new Vector3(1f, 1f), null);

			// The collider stays off while opening, so early taps are ignored.
			boxCollider.gameObject.SetActive(false);

			//時間経過で状態移行
			waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
		} else if (state == STATE_WAIT) {
			//テキスト生成

			if(winList != null){
				for (int i = 0; i < winList.Count; i ++) {
					// Win rows start at y 159 and step down 29 per line, so the third line (i = 2)
					// sits at 101. Lose rows use the same step from -74. Labels are parented to
					// the shared uiPanel, not to this object, so they are destroyed explicitly on
					// close.
					NGUILabel resultText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, winList[i], -170, 159 + (i * -29), 0);
					resultText.setFontSize(22);
					resultText.setFontColor(NGUILabel.FONT_COLOR.WHITE);
					resultText.setEffectOutline(Color.black);

					textList.Add(resultText);
				}
			}

			if(loseList != null){
				for (int i = 0; i < loseList.Count; i ++) {
					NGUILabel resultText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, loseList[i], -170, -74 + (i * -29), 0);
					resultText.setFontSize(22);
					resultText.setFontColor(NGUILabel.FONT_COLOR.WHITE);
					resultText.setEffectOutline(Color.black);
					textList.Add(resultText);
				}
			}

			boxCollider.gameObject.SetActive(true);

			//タッチ可能になる
		
		} else if (state == STATE_CLOSE) {
		
			// Destroying the labels here matters because destroying this object would not remove
			// them.
			if(textList != null){
				for (int i = 0; i < textList.Count; i ++) {
					Destroy(textList[i].gameObject);
				}
				textList.Clear();
			}

			MyTween.Add (windowObject, 0.2f / GlobalData.Get().gameSpeed, 0f, MyTween.Loop.ONCE).Scale(new Vector3(1f, 0f), null);

			boxCollider.gameObject.SetActive(false);

			//時間経過で状態移行
			waitTime = WaitTimeObject.startTime(0.3f / GlobalData.Get().gameSpeed);
		}
	}

	public static UiVictoryCondition CreateObject (GameObject _parent){
		GameObject newObject = MonoBehaviour.Instantiate (Resources.Load ("Prefabs/MapUI/UiVictoryCondition"), new Vector3(0f, 0f, -10f), _parent.transform.localRotation) as GameObject;
		Vector3 tempPos = newObject.transform.localPosition;
		Quaternion tempQ = newObject.transform.localRotation;
		Vector3 tempScale = newObject.transform.localScale;
		// Reparenting changes the local position, rotation and scale, so the prefab's values are
		// saved first and restored after.
		newObject.transform.parent = _parent.transform;
		//親の設定で座標とかが変更されるので再設定
		newObject.transform.localPosition = tempPos;
		newObject.transform.localRotation = tempQ;
		newObject.transform.localScale = tempScale;
		UiVictoryCondition tempScript = newObject.GetComponent ("UiVictoryCondition") as UiVictoryCondition;
		tempScript.Init ();
		return tempScript;
	}

	/// <summary>
	/// Walks every descendant depth-first, but not this object itself. Each sprite is moved to
	/// MAP_INFO and its order raised by 100, so order 5 becomes 105. Running it twice would add
	/// 200, which is why it is only called from Init.
	/// </summary>
	void setLayer(Transform _t){
		for (int i = 0; i < _t.childCount; i ++) {
			Transform newTransform = _t.GetChild(i);
			setLayer(newTransform);

			SpriteRenderer tempSpriteRenderer = newTransform.GetComponent("SpriteRenderer") as SpriteRenderer;
			if(tempSpriteRenderer != null){
				spriteRendererList.Add(tempSpriteRenderer);
				tempSpriteRenderer.sortingLayerName = "MAP_INFO";			//前面に座標帯を表示するのでレイヤー変更
				tempSpriteRenderer.sortingOrder += 100;						//KeyObjectと被らないようにオーダー上げる
			}
		}
	}

	/// <summary>
	/// The list is created on first use; texts added after WAIT has started are never shown.
	/// </summary>
	public void addWinText(string _text){
		if(winList == null){
			winList = new List<string>();
		}

		winList.Add(_text);
	}

	public void addLoseText(string _text){
		if(loseList == null){
			loseList = new List<string>();
		}

		loseList.Add(_text);
	}

	public bool checkFinish(){
		if (state == STATE_NON) {
			return true;
		}
		return false;
	}

	void OnUp(GameObject _go){

		// Taps only count in WAIT, so a close cannot begin while the window is still opening or
		// already closing.
		if (state == STATE_WAIT) {

			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}

			setState(STATE_CLOSE);
		}
	}
}

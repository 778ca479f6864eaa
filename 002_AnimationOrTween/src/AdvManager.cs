/*
 * Plays scripted story scenes by stepping through a list of integer tokens, each starting with an
 * opcode compared against AdvData constants. The tokens drive characters, the message window,
 * plates, background, fades, sound and camera shake. Strings are looked up by index in a separate
 * string list. A public integer state picks what Update does each frame. Some tokens stop token
 * processing for the frame and set up a message, timer or fade to wait on, and later frames resume
 * from the saved token index. Callers call setStageData before the id-based startAdv overloads,
 * setActive(true) before starting a scene, and poll checkEnd to learn when it has closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvManager : MonoBehaviour
{
	/// <summary>
	/// Values for the state field; setState applies side effects when entering some of them, and
	/// Update branches on the current one each frame.
	/// </summary>
	public const int STATE_NON = 0;
	public const int STATE_ADV = 1;
	public const int STATE_WAIT_TIME = 2;
	public const int STATE_WAIT_FADE = 3;
	public const int STATE_WAIT_START = 4;
	public const int STATE_HISTORY = 5;
	public const int STATE_CLOSE = 6;
	public const int STATE_SKIP = 7;
	public const int STATE_SKIP_FAST = 8;

	AdvMessageWindow messageWindow;
	NamePlateObject namePlateObject;
	PlacePlateObject placePlateObject;

	[System.NonSerialized] public BattleBackGroundObject bgManager;
	public GameObject layerChara;
	public GameObject layerBackGround;
	public AdvFadeObject advFade;
	public FadeObject fade;
	GameObject lineUp;
	GameObject lineDown;
	public AdvGear advGear;
	public CameraBattle cameraBattle;
	/// <summary>
	/// Camera resting position used on reset and as the base that the screen shake offsets from.
	/// </summary>
	float cameraDefault_x = 0.0f;
	float cameraDefault_y = 1000.0f;
	float cameraDefault_scale = 1.0f;
	bool cameraMoveFlag = false;
	float cameraXTarget = 0.0f;
	float cameraXNow = 0.0f;
	float cameraYTarget = 0.0f;
	float cameraYNow = 0.0f;

	bool initFlag = false;
	bool waitMessage = false;
	bool startWaitFlag = false;

	/// <summary>
	/// The current token list and the index of the next token to run; the index persists across
	/// frames, so a scene resumes where the last blocking token stopped it.
	/// </summary>
	List<AdvToken> advToken;
	int advTokenIndex = 0;
	List<CharaObject> charaObjectList;

	WaitTimeObject waitTime;
	List<SpriteRenderer> spriteRendererList;
	/// <summary>
	/// Id of the background now built; -1 means none yet, so the first BG_CHANGE always creates
	/// one.
	/// </summary>
	int bgId = -1;
	public int state = -1;

	StageData stageData;
	List<List<int>> advData;
	List<string> strList;
	int advId;
	int orderBefor = 0;
	/// <summary>
	/// Next layer number given to a character; it grows with each CHARA_IN or CHARA_ORDER, so the
	/// most recently added or reordered character gets the highest number. Init resets it to 10.
	/// </summary>
	int charaOrderIndex = 10;

	CharaObject activeChara;
	bool charaActive;
	bool afterBgmStopFlag;
	bool startFlag = false;


	AdvImageObject advImageObject;
	WaitTimeObject waitTimeBgmPlay;
	int waitBgmId;

	SkipButton skipButton;

	GameObject decisionSkipButton;

	GameObject historyBackButton;
	GameObject historyBackButtonDicision;
	GameObject historyNextButton;
	GameObject historyNextButtonDicision;
	NGUILabel historyIndexText;
	/// <summary>
	/// String indices of the messages shown so far, in order; the history buttons page through this
	/// list.
	/// </summary>
	List<int> historyMessageId;
	int historyIndex;

	int advIndex = 0;

	bool skipHideFlag = false;
	bool historyHideFlag = false;
	bool advBgmPlayFlag = false;
	bool onSkipFlag = false;

	bool screenShakeFlag = false;
	float screenShakeHeight;
	float screenShakeeTimeEnd;
	float screenShakeeTimeNow;
	int screenShakeCounter;
	/// <summary>
	/// Shake phase in degrees: its speed in degrees per second, its current value and its end
	/// value.
	/// </summary>
	float kakudo_second;
	float kakudo_now;
	float kakudo_end;

	float gearAspect;

	/// <summary>
	/// Scales this object and the gear by the ratio of the real screen width to the design width,
	/// so a 1920-wide screen against a 960 design width doubles both.
	/// </summary>
	void Start()
	{
		gearAspect = GlobalData.Get().screenWidth / (DefineData.SCREEN_WIDTH);
		Util.set_scale (this.gameObject, gearAspect, gearAspect);
		Util.set_scale (advGear.gameObject, gearAspect, gearAspect);
	}

	/// <summary>
	/// Looks up child objects and wires button handlers only once, guarded by initFlag, then resets
	/// per-scene camera, skip, shake and history state on every call.
	/// </summary>
	void Init()
	{
		if (initFlag == false) {
			GameObject messageObject = this.transform.FindChild ("advMessageWindow").gameObject;
			messageWindow = (AdvMessageWindow)messageObject.GetComponent("AdvMessageWindow");
			GameObject namePlate = this.transform.FindChild ("namePlate").gameObject;
			namePlateObject = (NamePlateObject)namePlate.GetComponent("NamePlateObject");
			GameObject placePlate = this.transform.FindChild ("placePlate").gameObject;
			placePlateObject = (PlacePlateObject)placePlate.GetComponent("PlacePlateObject");
			lineUp = this.transform.FindChild ("lineUp").gameObject;
			lineDown = this.transform.FindChild ("lineDown").gameObject;

			skipButton = (SkipButton)this.transform.FindChild("skipButton").GetComponent("SkipButton");
			MyEventListener.Get(skipButton.gameObject).onUp = this.onSkipButton;
			decisionSkipButton = skipButton.transform.FindChild("decision").gameObject;

			GameObject historyBackPanel = this.transform.FindChild ("pageBackButton").gameObject;
			historyBackButton = historyBackPanel.transform.FindChild("button").gameObject;
			Transform temp = historyBackPanel.transform.FindChild("dicision");
			if (temp != null) {
				historyBackButtonDicision = temp.gameObject;
			}
			MyEventListener.Get(historyBackButton).onUp = this.onHistoryBackButton;

			GameObject historyNextPanel = this.transform.FindChild ("pageNextButton").gameObject;
			historyNextButton = historyNextPanel.transform.FindChild("button").gameObject;
			temp = historyNextPanel.transform.FindChild("dicision");
			if (temp != null) {
				historyNextButtonDicision = temp.gameObject;
			}
			MyEventListener.Get(historyNextButton).onUp = this.onHistoryNextButton;

			messageWindow.setNamePlate (namePlateObject);

			spriteRendererList = new List<SpriteRenderer> ();
			// Collects every SpriteRenderer below this object and moves it to the "Other" sorting
			// layer.
			setLayer (this.transform);

			historyMessageId = new List<int> ();

			setState (STATE_NON);

			initFlag = true;
		}
		// Runs on every activation, so the skip press effect from a previous scene is hidden
		// again.
		decisionSkipButton.SetActive (false);
		charaOrderIndex = 10;
		Util.set_xy (cameraBattle.gameObject, cameraDefault_x, cameraDefault_y);
		cameraMoveFlag = false;
		cameraXTarget = 0.0f;
		cameraXNow = 0.0f;
		cameraYTarget = 0.0f;
		cameraYNow = 0.0f;
		screenShakeFlag = false;
		advIndex = 0;
		onSkipFlag = false;
		startFlag = false;
		historyMessageId.Clear ();
	}


	private void	Update()
	{
		if (state == STATE_ADV) {
			bool nextFlag = true;
			// While the message window or a timer is still busy, no new tokens run this frame;
			// both checks must pass before the token loop continues.
			if( waitMessage ) {
				if( messageWindow.checkEnd() ) {
					waitMessage = false;
				} else {
					nextFlag = false;
				}
			}
			if (waitTime != null) {
				if( waitTime.checkWaitTime() ) {
					waitTime = null;
				} else {
					nextFlag = false;
				}
			}
			if( nextFlag ) {
				// Runs tokens until one returns true; that token has set up something to wait on,
				// and the next frame resumes from advTokenIndex.
				while( advTokenIndex < advData.Count ) {
					List<int> at = advData [advTokenIndex++];
					if( advTokenAnalysis(at, false) ) {
						break;
					}
				}
			}
		} else if (state == STATE_WAIT_TIME) {
			// Plain timed wait: when the timer expires, playback goes back to normal token
			// processing.
			if (waitTime != null) {
				if (waitTime.checkWaitTime ()) {
					setState (STATE_ADV);
					waitTime = null;
				}
			}
		} else if (state == STATE_WAIT_FADE) {
			if (advFade.checkFinish () == true) {
				setState (STATE_ADV);
			}

		} else if (state == STATE_WAIT_START) {
			// After the opening wait, control passes to STATE_ADV without clearing waitTime, so
			// the STATE_ADV branch clears it on its next timer check.
			if (waitTime != null) {
				if (waitTime.checkWaitTime ()) {
					setState (STATE_ADV);
				}
			}
		} else if (state == STATE_HISTORY) {
			
		} else if (state == STATE_CLOSE) {
			// Closing delay; after it expires the manager becomes idle and the gear and fade are
			// hidden by setState.
			if (waitTime != null) {
				if (waitTime.checkWaitTime ()) {
					setState (STATE_NON);
				}
			}
		} else if (state == STATE_SKIP) {

			// Skip waits for its short timer, then runs the rest of the tokens in skip mode. In
			// skip mode most tokens only update bookkeeping such as the BGM flag. DELAY still
			// returns true, so the loop stops at the first DELAY token.
			if (waitTime.checkWaitTime ()) {
				while (advTokenIndex < advData.Count) {
					List<int> at = advData [advTokenIndex++];
					if (advTokenAnalysis(at, true)) {
						break;
					}
				}
				messageWindow.clearMessage ();
				namePlateObject.deleteName ();
				messageWindow.close ();
				placePlateObject.close ();
				deleteHistoryButton ();
				// Records that the scene was skipped; checkSkip reports this to callers.
				onSkipFlag = true;
				// Field music is restored only when the caller asked for it and the scene itself
				// started BGM, so a scene that never changed music leaves it alone.
				if (afterBgmStopFlag && advBgmPlayFlag) {
					GlobalData.Get ().soundManager.stopBgm();
					GlobalData.Get().soundManager.resumeBgmField(0.5f);
				}
				setState (STATE_CLOSE);
			}
		} else if (state == STATE_SKIP_FAST) {
			// Fast skip does the same token pass in a single frame with no delay. Unlike
			// STATE_SKIP it does not clear the message window, plates or history buttons.
			while (advTokenIndex < advData.Count) {
				List<int> at = advData [advTokenIndex++];
				if (advTokenAnalysis(at, true)) {
					break;
				}
			}
			if (afterBgmStopFlag && advBgmPlayFlag) {
				GlobalData.Get().soundManager.stopBgm();
				GlobalData.Get().soundManager.resumeBgmField(0.5f);
			}
			setState (STATE_CLOSE);
		}
		// Shake runs alongside any state. The phase advances at kakudo_second degrees per second
		// while the amplitude decays linearly from screenShakeHeight toward zero over
		// screenShakeeTimeEnd seconds.
		if (screenShakeFlag == true) {
			kakudo_now += kakudo_second * Time.deltaTime;
			screenShakeeTimeNow += Time.deltaTime;
			// Clamping to kakudo_end ends on a multiple of 180 degrees, where sine is zero, so the
			// final frame puts the camera back at about its base height.
			if (kakudo_end <= kakudo_now) {
				kakudo_now = kakudo_end;
				screenShakeFlag = false;
			}
			// Example: height 20 over 1.0 s, 0.25 s in, gives a rate of 20 * 0.75 / 1.0 = 15.
			float screenShakeRate = (screenShakeHeight * (screenShakeeTimeEnd - screenShakeeTimeNow) / screenShakeeTimeEnd);
			// The constant converts degrees to radians for Mathf.Sin.
			float height = (Mathf.Sin (kakudo_now * 0.0174532925f) * screenShakeRate);
			Util.set_y (cameraBattle.gameObject, cameraDefault_y + cameraYNow + height );
		}
		if (waitTimeBgmPlay != null) {
			if (waitTimeBgmPlay.checkWaitTime ()) {
				GlobalData.Get().soundManager.playBgm(waitBgmId, false);
				waitTimeBgmPlay = null;
			}
		}
	}

	/// <summary>
	/// Assigns the state and performs the entry actions for it; states not listed only change the
	/// field.
	/// </summary>
	public void	setState(int _state)
	{
		state = _state;

		if (state == STATE_NON) {
			if( advGear != null ) {
				advGear.setActive(false);
			}
			if (advFade != null) {
				advFade.setActive(false);
			}
		} else if (state == STATE_ADV) {
			// Shows the skip button on entering playback unless a caller hid it with
			// setSkipHideFlag.
			if( skipHideFlag == false && skipButton.gameObject.activeSelf == false ) {
				skipButton.setActive(true);
			}
		} else if (state == STATE_WAIT_START) {
			// Opening: starts a 0.3 s wait scaled by game speed, fades in the letterbox lines over
			// 0.1 s, collapses the bars to height 0 and fades in the gear.
			waitTime = WaitTimeObject.startTime (0.3f / GlobalData.Get().gameSpeed);
			lineUp.SetActive (true);
			lineDown.SetActive (true);
			MyTween.Add (lineUp, 0.1f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeIn ();
			MyTween.Add (lineDown, 0.1f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeIn ();
			setBarHeight (0.0f);
			if (advGear != null) {
				advGear.setActive(true);
				advGear.fadeIn();
			}
		} else if (state == STATE_HISTORY) {
			// Starts history one entry before the newest message, which is the one on screen. With
			// 4 recorded messages the index becomes 2.
			historyIndex = historyMessageId.Count - 2;
			setHistoryMessage();
		} else if (state == STATE_CLOSE) {
			skipButton.setActive(false);
			deleteHistoryButton();
			if (advGear != null) {
				advGear.fadeOut();
			}
			// Closing hides skip and history UI, fades out the gear and waits 0.3 s scaled by game
			// speed; Update then moves to STATE_NON.
			waitTime = WaitTimeObject.startTime (0.3f / GlobalData.Get().gameSpeed);
		} else if (state == STATE_SKIP) {
			// Gives the skip press effect 0.5 s, scaled by game speed, before the remaining tokens
			// are skipped.
			waitTime = WaitTimeObject.startTime (0.5f / GlobalData.Get().gameSpeed);
		}
	}
	
	/// <summary>
	/// Picks the scene by id from the stage data set through setStageData, sharing the stage's
	/// string list.
	/// </summary>
	public void	startAdv(int _advId, bool _afterBgmStopFlag = true)
	{
		advId = _advId;
		startAdv (stageData.advData[advId], stageData.strList, _afterBgmStopFlag);
	}

	/// <summary>
	/// Runs tokens up to the first blocking one, then enters STATE_WAIT_START. That state replaces
	/// waitTime with the opening timer, and any state set by the blocking token is overwritten.
	/// </summary>
	public void	startAdv(List<List<int>> _advData, List<string> _strList, bool _afterBgmStopFlag=true)
	{
		advData = _advData;
		strList = _strList;
		advTokenIndex = 0;
		advBgmPlayFlag = false;
		afterBgmStopFlag = _afterBgmStopFlag;

		while( advTokenIndex < advData.Count ) {
			List<int> at = advData [advTokenIndex++];
			if( advTokenAnalysis(at, false) ) {
				break;
			}
		}
		startFlag = true;
		setState (STATE_WAIT_START);
	}
	
	public void	startAdvSkip(int _advId, bool _afterBgmStopFlag = true)
	{
		advId = _advId;
		startAdvSkip (stageData.advData[advId], stageData.strList, _afterBgmStopFlag);
	}
	
	/// <summary>
	/// Same setup as startAdv, but every token runs in skip mode. STATE_SKIP_FAST then finishes the
	/// remaining tokens on the next frame and closes.
	/// </summary>
	public void	startAdvSkip(List<List<int>> _advData, List<string> _strList, bool _afterBgmStopFlag=true)
	{
		advData = _advData;
		strList = _strList;
		advTokenIndex = 0;
		advBgmPlayFlag = false;
		afterBgmStopFlag = _afterBgmStopFlag;
		
		while( advTokenIndex < advData.Count ) {
			List<int> at = advData [advTokenIndex++];
			if( advTokenAnalysis(at, true) ) {
				break;
			}
		}

		setState (STATE_SKIP_FAST);
	}

	/// <summary>
	/// ステージ情報の設定
	/// </summary>
	public void			setStageData(StageData _stageData)
	{
		stageData = _stageData;
	}
	
	/// <summary>
	/// アクティブ状態のセット
	/// </summary>
	/// <param name="_active">If set to <c>true</c> active.</param>
	public void			setActive(bool _active, bool fadeFlg = true)
	{
		// Activating runs Init and clear and optionally fades in. Deactivating drops tokens,
		// destroys every character object, and hides the lines and both plates.
		if (_active) {
			Init();

			clear();
			if (fadeFlg) {
				fade.fadeIn ();
			}
		} else {
			if (advToken != null) {
				advToken.Clear ();
				advToken = null;
			}
			if (fadeFlg) {
				fade.fadeOut ();
			}
			if (charaObjectList != null) {
				for (int i=0; i<charaObjectList.Count; i++) {
					Destroy(charaObjectList[i].gameObject);
				}
				charaObjectList.Clear();
				charaObjectList = null;
			}
			lineUp.SetActive (false);
			lineDown.SetActive (false);
			namePlateObject.close ();
			placePlateObject.close ();
		}
		// The background follows the manager's active flag in both directions.
		if (bgManager != null) {
			bgManager.setActive(_active);
		}
	}

	/// <summary>
	/// Resets the token position, hides the letterbox lines and fade, and re-enables skip and
	/// history recording; setActive(true) calls it before each scene.
	/// </summary>
	public void			clear()
	{
		advTokenIndex = 0;
		if (lineUp != null) {
			lineUp.SetActive(false);
		}
		if (lineDown != null) {
			lineDown.SetActive(false);
		}
		if (advFade != null) {
			advFade.setActive(false);
		}
		skipHideFlag = false;
		historyHideFlag = false;
	}

	public bool checkStart() {
		return startFlag;
	}

	/// <summary>
	/// A scene counts as ended as soon as it starts closing, not only when it reaches STATE_NON.
	/// </summary>
	public bool checkEnd()
	{
		if (state == STATE_NON) {
			return true;
		} else if (state == STATE_CLOSE) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Recursive depth-first walk; children are visited before their own renderer is checked, and
	/// the whole subtree is covered.
	/// </summary>
	void setLayer(Transform _t)
	{
		for (int i=0; i<_t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setLayer(t);
			SpriteRenderer sr = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if( sr != null ) {
				spriteRendererList.Add(sr);
				sr.sortingLayerName = "Other";
			}
		}
	}

	/// <summary>
	/// Linear search by fixId that returns the first match, or null when no character has that id.
	/// </summary>
	CharaObject serchChara(int _fixId)
	{
		CharaObject ret = null;
		for (int i=0; i<charaObjectList.Count; i++) {
			if( charaObjectList[i].fixId == _fixId ) {
				ret = charaObjectList[i];
				break;
			}
		}
		return ret;
	}

	/// <summary>
	/// Runs one token and returns true when the caller's loop should stop for this frame. With
	/// _skip true, most visual tokens do nothing and only BGM bookkeeping, BGM change, vibration
	/// stop and DELAY still have an effect. Time fields are in tenths of a second divided by
	/// gameSpeed: 15 at speed 1.5 gives 15 / 10 / 1.5 = 1.0 s.
	/// </summary>
	bool advTokenAnalysis(List<int> _at, bool _skip)
	{
		bool ret = false;
		int order = _at [0];
		if (order == AdvData.WAIT) {
			if( _skip == false ) {
				float time = _at [1] / 10.0f / GlobalData.Get().gameSpeed;
				waitTime = WaitTimeObject.startTime (time);
				setState (STATE_WAIT_TIME);
				ret = true;
			}
		} else if (order == AdvData.DELAY) {
			ret = true;
		} else if (order == AdvData.CHARA_IN) {
			if( _skip == false ) {
				if (charaObjectList == null) {
					charaObjectList = new List<CharaObject> ();
				}
				// Token fields: [1] id used by later character tokens, [2] passed to CreateObject,
				// [3] x position, [4] 1 to mirror, [5] frame-in time.
				CharaObject cObj = CharaObject.CreateObject (layerChara, _at [2]);
				cObj.fixId = _at [1];
				Util.set_x (cObj.gameObject, _at [3]);
				if (_at [4] == 1) {
					cObj.setReverseFlag(true);
					Util.scale_reverse(cObj.gameObject);
				}
				cObj.gameObject.SetActive (true);
				float time = 0.0f;
				// A zero time skips the frame-in animation, but the zero-length wait below still
				// blocks the loop until the next Update.
				if (_at [5] == 0) {
				} else {
					time = _at [5] / 10.0f / GlobalData.Get().gameSpeed;
					cObj.frameIn (time);
				}
				// The growing layer number puts each new character in front of earlier ones.
				cObj.setLayerNumber(charaOrderIndex);
				charaOrderIndex++;
				charaObjectList.Add (cObj);
				activeChara = cObj;
				waitTime = WaitTimeObject.startTime (time);
				setState (STATE_WAIT_TIME);
				ret = true;
			}
		} else if (order == AdvData.CHARA_MOVE) {
			if( _skip == false ) {
				CharaObject cObj = serchChara (_at [1]);
				if (cObj != null) {
					Util.set_x(cObj.gameObject, _at [2]);
				}
			}
		} else if (order == AdvData.CHARA_MOVETIME) {
			// Tweens the character to x = [2] over [3] tenths of a second. It sets waitTime
			// without changing state, so the STATE_ADV timer check holds the next token until the
			// move finishes.
			if( _skip == false ) {
				CharaObject cObj = serchChara (_at [1]);
				if (cObj != null) {
					float time = _at [3] / 10.0f / GlobalData.Get().gameSpeed;
					MyTween.Add (cObj.gameObject, time, 0.0f, MyTween.Loop.ONCE).Move (new Vector2 (_at [2], cObj.transform.localPosition.y));
					waitTime = WaitTimeObject.startTime (time);
					ret = true;
				}
			}
		} 
		else if (order == AdvData.CHARA_REVERSE) {
			if( _skip == false ) {
				CharaObject cObj = serchChara (_at [1]);
				if (cObj != null) {
					// Field [2] is the wanted facing: 0 flips only a mirrored character back and 1
					// flips only an unmirrored one.
					if( ((_at [2] == 0) && cObj.getReverseFlag() == true) || ((_at [2] == 1) && cObj.getReverseFlag() == false) ) {
						Util.scale_reverse(cObj.gameObject);
					}
				}
			}
		}
		else if (order == AdvData.CHARA_ORDER) {
			if( _skip == false ) {
				CharaObject cObj = serchChara (_at [1]);
				if (cObj != null) {
					// Gives the character the next, highest layer number, bringing it in front.
					cObj.setLayerNumber(charaOrderIndex);
					charaOrderIndex++;
				}
			}
			
		} else if (order == AdvData.CHARA_OUT) {
			if( _skip == false ) {
				if (charaObjectList != null) {
					CharaObject cObj = serchChara (_at [1]);
					if (cObj != null) {
						float time = _at [2] / 10.0f / GlobalData.Get().gameSpeed;
						cObj.frameOut (time);
						// Removing it from the list means later tokens with this id no longer find
						// it.
						charaObjectList.Remove (cObj);
						waitTime = WaitTimeObject.startTime (time);
						setState (STATE_WAIT_TIME);
						ret = true;
					}
				}
			}
		} else if (order == AdvData.ALL_CHARA_OUT) {
			if( _skip == false ) {
				if (charaObjectList != null) {
					float time = _at [1] / 10.0f / GlobalData.Get().gameSpeed;
					for (int i=0; i<charaObjectList.Count; i++) {
						charaObjectList [i].frameOut (time);
					}
					charaObjectList.Clear ();
					waitTime = WaitTimeObject.startTime (time);
					setState (STATE_WAIT_TIME);
					ret = true;
				}
			}
		} else if (order == AdvData.CHARA_ACTIVE) {
			if( _skip == false ) {
				CharaObject cObj = serchChara (_at [1]);
				// After MESSAGE_CHARACTIVE every other character is dimmed; otherwise only those
				// currently lit are dimmed. With no match for the id, every character is dimmed
				// and activeChara becomes null.
				if( charaActive ) {
					for (int i=0; i<charaObjectList.Count; i++) {
						if( charaObjectList[i] != cObj ) {
							charaObjectList[i].colorHide();
						}
					}
				} else {
					for (int i=0; i<charaObjectList.Count; i++) {
						if( cObj != charaObjectList[i] && charaObjectList[i].checkActive() ) {
							charaObjectList[i].colorHide();
						}
					}
				}
				if (cObj != null) {
					cObj.colorActive ();
				}
				activeChara = cObj;
			}
		} 
		else if (order == AdvData.MESSAGE_CHARACTIVE) {
			if( _skip == false ) {
				// Lights every character and sets the mode that CHARA_ACTIVE uses to dim all
				// others.
				charaActive = true;
				for (int i=0; charaObjectList != null && i<charaObjectList.Count; i++) {
					charaObjectList[i].colorActive();
				}
			}
		} else if (order == AdvData.CHARA_NOTACTIVEALL) {
			if( _skip == false ) {
				charaActive = false;
				for( int i=0; charaObjectList != null && i<charaObjectList.Count; i++ ) {
					charaObjectList[i].colorHide();
				}
			}
		} else if (order == AdvData.MESSAGE_NAME) {
			if( _skip == false ) {
				// Field [1] and the string at index [2] set the name; blocking with waitMessage
				// makes the loop wait for the message window to finish.
				namePlateObject.setName(_at[1], strList[_at[2]]);
				namePlateObject.open();
				waitMessage = true;
				ret = true;
			}
		} else if (order == AdvData.MESSAGE_NAMEDELETE) {
			if( _skip == false ) {
				namePlateObject.deleteName();
				ret = true;
			}
		} else if (order == AdvData.MESSAGE_CLEAR) {
			if( _skip == false ) {
				messageWindow.clearMessage();
			}
		}
		else if (order == AdvData.MESSAGE) {
			if( _skip == false ) {
				// At game speed 1.5 or more the text is shown without scrolling.
				if( GlobalData.Get().gameSpeed < 1.5f ) {
					messageWindow.setMessage( strList[ _at[1] ] );
				} else {
					messageWindow.setMessageNotScroll( strList[ _at[1] ] );
				}
				// Messages are recorded unless history is hidden; the back button appears once
				// there is a previous message to show, that is, from the second entry.
				if( historyHideFlag == false ) {
					historyMessageId.Add(_at[1]);
					if( 2 <= historyMessageId.Count ) {
						setActiveHistoryBackButton( true );
					}
				}
				waitMessage = true;
				ret = true;
			}
		} else if (order == AdvData.MESSAGE_SPEED) {
			if( _skip == false ) {
				// Speed fields are hundredths, so 150 becomes 1.5; field [5] above 0 becomes true.
				messageWindow.setMessage( strList[ _at[1] ], _at[2]/100.0f, _at[3]/100.0f, _at[4]/100.0f, _at[5]>0 ? true : false );
				if( historyHideFlag == false ) {
					historyMessageId.Add(_at[1]);
					if( 2 <= historyMessageId.Count ) {
						setActiveHistoryBackButton( true );
					}
				}
				waitMessage = true;
				ret = true;
			}
		} else if (order == AdvData.PLACE_IN) {
			if( _skip == false ) {
				placePlateObject.open( strList[ _at[1] ] );
			}
		} else if (order == AdvData.PLACE_OUT) {
			if( _skip == false ) {
				placePlateObject.close();
			}
		}
		else if (order == AdvData.FADE_OUT) {
			if( _skip == false ) {
				advFade.setActive (true);
				float time = _at [1] / 10.0f / GlobalData.Get().gameSpeed;
				advFade.setFadeTime (time);
				// FADE_OUT calls advFade.fadeIn and FADE_IN calls advFade.fadeOut. Both block in
				// STATE_WAIT_FADE until advFade reports it has finished.
				advFade.fadeIn (_at[2]);
				setState (STATE_WAIT_FADE);
				ret = true;
			}
		} else if (order == AdvData.FADE_IN) {
			if( _skip == false ) {
				advFade.setActive (true);
				float time = _at [1] / 10.0f / GlobalData.Get().gameSpeed;
				advFade.setFadeTime (time);
				advFade.fadeOut ();
				setState (STATE_WAIT_FADE);
				ret = true;
			}
		}
		else if (order == AdvData.SOUND_BGM) {
			if( _skip == false ) {
				// Type 0 plays field [2] as BGM and marks that the scene changed music; other
				// types play [2] as a sound effect. In skip mode only the mark is kept, so skip
				// and end still restore field music.
				if( _at[1] == 0 ) {
					GlobalData.Get().soundManager.playBgm(_at[2], false);
					advBgmPlayFlag = true;
				} else {
					GlobalData.Get().soundManager.playSe(_at[2], 0.0f, 0.0f, 1.0f, 0.0f, 0);
				}
			} else {
				if (_at [1] == 0) {
					advBgmPlayFlag = true;
				}
			}
		} else if (order == AdvData.SOUND_BGMSTOP) {
			if( _skip == false ) {
				GlobalData.Get().soundManager.stopBgm();
				GlobalData.Get().soundManager.resumeBgmField(0.5f);
			}
			// Cleared even when skipping, so music that the scene already stopped is not restored
			// again at the end.
			advBgmPlayFlag = false;
		} else if (order == AdvData.SOUND_BGMCHANGE) {
			// Runs in skip mode too; field music set this way is not undone at the end because the
			// flag is cleared.
			GlobalData.Get().soundManager.playBgmField(_at [2], false);
			advBgmPlayFlag = false;
		} else if (order == AdvData.BG_CHANGE) {
			if( _skip == false ) {
				// The background is rebuilt only when the id changes; the old one is destroyed
				// first.
				if (bgId != _at [1]) {
					if (bgManager != null) {
						Destroy (bgManager.gameObject);
					}
					bgId = _at [1];
					bgManager = BattleBackGroundObject.CreateObject (layerBackGround, bgId);
				}
			}
		} else if (order == AdvData.CG_IN) {
			if( _skip == false ) {
				if( advImageObject != null ) {
					advImageObject.close();
				}
				// Only one CG is kept: a previous image is closed before the new one is created.
				advImageObject = AdvImageObject.CreateObject(this.gameObject, _at[1], _at[2], _at[3]);
				advImageObject.open();
			}
		} else if (order == AdvData.CG_OUT) {
			if( _skip == false ) {
				if( advImageObject != null ) {
					advImageObject.close();
					advImageObject = null;
				}
			}
		} else if (order == AdvData.VIBRATION_IN) {
			if( _skip == false ) {
				// Power field is in tenths, so 5 gives 0.5.
				float power = _at[1]/10.0f;
				VibrationManager.vibrationStart( power );
			}
		} else if (order == AdvData.VIBRATION_OUT) {
			VibrationManager.vibrationStart( 0.0f );
		} else if( order == AdvData.SCREEN_SHAKE ) {
			if( _skip == false ) {
				// Field [1] is the shake height, [2] in tenths is the duration in seconds, and [3]
				// is the number of half-waves.
				float h = _at[2]/10.0f;
				screenShake( _at[1], h, _at[3] );
			}
		}
		else if (order == AdvData.MESSAGE_OPEN) {
			if( _skip == false ) {
				messageWindow.open( 0 );
				// Gives the window 0.2 s to open; this wait does not scale with game speed.
				waitTime = WaitTimeObject.startTime( 0.2f );
				ret = true;
			}
		} else if (order == AdvData.VIEW_ALLCLEAR) {
			if( _skip == false ) {
				placePlateObject.close();
				messageWindow.clearMessage();
				namePlateObject.deleteName();
				messageWindow.close();
				deleteHistoryButton();
			}
		} else if (order == AdvData.SYNCHRO) {
			if( _skip == false ) {
				ret = true;
			}
		} else if (order == AdvData.ADV_END) {
			if( _skip == false ) {
				// End of scene: restores field music under the same rule as skip, then starts
				// closing.
				if (afterBgmStopFlag && advBgmPlayFlag) {
					GlobalData.Get().soundManager.stopBgm();
					GlobalData.Get().soundManager.resumeBgmField(0.5f);
				}
				setState (STATE_CLOSE);
				ret = true;
			}
		} else if (order == AdvData.BG_BLACK) {
			if( _skip == false ) {
				float wait = _at[1] / 10.0f / GlobalData.Get().gameSpeed;
				Color c = new Color(0.0f, 0.0f, 0.0f);
				// Colour codes 0 to 3 pick black, red, green or blue; any other value stays black.
				// The wait gets 0.1 s extra beyond the tween time.
				if( _at[2] == 0 ) {
					c = new Color(0.0f, 0.0f, 0.0f);
				} else if( _at[2] == 1 ) {
					c = new Color(1.0f, 0.0f, 0.0f);
				} else if( _at[2] == 2 ) {
					c = new Color(0.0f, 1.0f, 0.0f);
				} else if( _at[2] == 3 ) {
					c = new Color(0.0f, 0.0f, 1.0f);
				}
				bgManager.myTweenBgColor(c, wait);
				waitTime = WaitTimeObject.startTime (wait + 0.1f );
				setState (STATE_WAIT_TIME);
				ret = true;
			}
		} else if (order == AdvData.BG_FADEOUT) {
			if( _skip == false ) {
				float wait = _at[1] / 10.0f / GlobalData.Get().gameSpeed;
				// Tweens the background colour to white and waits 0.1 s longer than the tween.
				bgManager.myTweenBgColor(new Color(1.0f, 1.0f, 1.0f), wait);
				waitTime = WaitTimeObject.startTime (wait + 0.1f );
				setState (STATE_WAIT_TIME);
				ret = true;
			}
		}

		orderBefor = order;

		return ret;
	}
	private void onSkipButton(GameObject _go)
	{
		// Ignored when idle, already closing or already skipping, so repeated presses start only
		// one skip.
		if (state != STATE_NON && state != STATE_CLOSE && state != STATE_SKIP) {
			if( GlobalData.Get().soundManager != null ) {
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0.0f, 0.0f, 1.0f, 0.0f, 0);
			}
			// Turning the effect off first makes the following SetActive(true) a fresh activation
			// even if the previous effect is still showing.
			if( decisionSkipButton.activeSelf ) {
				decisionSkipButton.SetActive(false);
			}
			decisionSkipButton.SetActive(true);
			setState( STATE_SKIP );
		}
	}

	private void onHistoryBackButton(GameObject _go)
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		if(historyBackButtonDicision != null) {
			if( historyBackButtonDicision.activeSelf ) {
				historyBackButtonDicision.SetActive(false);
			}
			historyBackButtonDicision.SetActive(true);
		}
		// The HISTORY check comes before the ADV check, so the press that enters history does not
		// also step back one entry.
		if (state == STATE_HISTORY) {
			historyIndex --;
			setHistoryMessage();
		}
		if( state == STATE_ADV ) {
			// History opens only while a message is on screen.
			if( waitMessage ) {
				setState(STATE_HISTORY);
			}
		}
	}

	private void onHistoryNextButton(GameObject _go)
	{
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1.0f, 0.0f, 0);
		}
		if(historyNextButtonDicision != null) {
			if( historyNextButtonDicision.activeSelf ) {
				historyNextButtonDicision.SetActive(false);
			}
			historyNextButtonDicision.SetActive(true);
		}
		if (state == STATE_HISTORY) {
			historyIndex ++;
			setHistoryMessage();
		}
	}
	/// <summary>
	/// Shows the recorded message at historyIndex. Reaching the newest entry (Count - 1) ends
	/// history and returns to playback. Example with 4 entries: index 2 shows "履歴3/3"; pressing
	/// next reaches 3 and exits.
	/// </summary>
	void setHistoryMessage(){
		messageWindow.setMessageHistory(strList[historyMessageId[historyIndex]]);
		// At the oldest entry the back button is hidden, so the index cannot go below 0.
		if( historyIndex == 0 ) {
			setActiveHistoryBackButton( false );
		} else {
			setActiveHistoryBackButton( true );
		}
		if (historyIndexText == null) {
			// The page label is created on first use and destroyed by deleteHistoryButton.
			historyIndexText = NGUILabel.CreateObject (GlobalData.Get ().uiPanelBattleLayer, string.Empty, -120.0f, -352.0f, 2);
			historyIndexText.setFontSize( 24 );
			historyIndexText.setFontColor( 1 );
			historyIndexText.setEffectOutline( Color.black );
		}
		if (historyMessageId.Count - 1 <= historyIndex) {
			historyIndexText.setText(string.Empty);
			setActiveHistoryNextButton( false );
			// Puts the message window in state 2 before playback resumes.
			messageWindow.setState(2);
			setState(STATE_ADV);
		}
		else{
			historyIndexText.setText("履歴"+(historyIndex+1)+"/"+(historyMessageId.Count-1));
			setActiveHistoryNextButton( true );
		}
	}

	void setActiveHistoryBackButton( bool _active )
	{
		historyBackButton.SetActive (_active);
	}
	
	void setActiveHistoryNextButton( bool _active )
	{
		historyNextButton.SetActive (_active);
	}

	/// <summary>
	/// Hides both history buttons and destroys the page label if it exists.
	/// </summary>
	void deleteHistoryButton()
	{
		setActiveHistoryBackButton(false);
		setActiveHistoryNextButton(false);
		if( historyIndexText != null ) {
			Destroy( historyIndexText.gameObject );
			historyIndexText = null;
		}
	}

	public void setSkipHideFlag( bool _flag ) {
		skipHideFlag = _flag;
	}

	public void setHistoryHideFlag( bool _flag ) {
		historyHideFlag = _flag;
	}

	public bool checkSkip() {
		return onSkipFlag;
	}

	/// <summary>
	/// Places the lines symmetrically about zero, with the upper one offset by 4: height 100 puts
	/// lineUp at 54 and lineDown at -50. The gear also receives the height.
	/// </summary>
	public void setBarHeight( float _height ) {
		Util.set_y(lineUp, _height / 2.0f + 4.0f);
		Util.set_y(lineDown, -_height / 2.0f);
		if( advGear != null ) {
			advGear.setHeight( _height );
		}
	}

	/// <summary>
	/// The upper line fades out over 0.2 s scaled by game speed, while the lower one is hidden at
	/// once.
	/// </summary>
	public void setBarFadeOut()
	{
		MyTween.Add (lineUp, 0.2f / GlobalData.Get().gameSpeed, 0.0f, MyTween.Loop.ONCE).FadeOut ();
		lineDown.SetActive (false);
	}

	/// <summary>
	/// Sets up the shake that Update plays. The phase ends at _counter half-turns: _counter 3 over
	/// 1.5 s gives an end of 540 degrees at 360 degrees per second, that is, three decaying
	/// half-waves.
	/// </summary>
	public void screenShake( float _h, float _time, int _counter ){
		screenShakeFlag = true;
		screenShakeHeight = _h;
		screenShakeeTimeEnd	= _time;
		screenShakeCounter	= _counter;
		screenShakeeTimeNow	= 0.0f;
		kakudo_end			= _counter * 180.0f;
		kakudo_second 		= kakudo_end / _time;
		kakudo_now 			= 0.0f;
	}

}

/*
 * Shows the stage-clear reward popup: CreateObject instantiates the prefab and runs Init, then
 * open picks section rewards (type 0) or chapter rewards (any other type) from UserLegionData.
 * Update advances a timed state machine: open scales the window up and sizes it to fit the
 * rewards, a draw state places the reward icons, then the window waits for a tap. A tap in the
 * wait state clears every spawned icon and label, shrinks the window, and after the close delay
 * destroys the whole object. Callers poll checkFinish to learn when it is gone. Durations are
 * divided by GlobalData gameSpeed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class UiStageClearRewardWindow : MonoBehaviour {

	const int STATE_NON = 0;
	const int STATE_OPEN = 1;
	const int STATE_DRAW_CHAPTER = 2;
	const int STATE_DRAW_SECTION = 3;
	const int STATE_WAIT = 4;
	const int STATE_CLOSE = 5;
	int state = 0;

	NGUILabel titleText;
	GameObject titleWindow;
	List<NGUILabel> textList;
	List<ItemIconObject> itemIconList;
	List<UnitObject> unitList;
	UIWidget windowObject;
	AdvGear advGear;

	/// <summary>
	/// 0 selects the section reward list; any other value selects the chapter reward list, in both
	/// setState and Update.
	/// </summary>
	int rewardType = 0;
	WaitTimeObject waitTime;
	GameObject collider;
	int drawIndex = 0;

	/// <summary>
	/// Layout cursor: the y of the next reward icon, moved downward as each row is placed.
	/// </summary>
	float baseY = 150.0f;
	float windowHeight = 200.0f;

	/// <summary>
	/// Set in the open state when any drawn row is a large reward item, which adds 2 seconds to the
	/// draw state's wait before a tap is accepted.
	/// </summary>
	bool rewardItemPay = false;

	List<ItemData> sectionRewardList;
	List<ItemData> chapterRewardList;

	List<NGUIRewardIcon> rewardIconList;

	// Use this for initialization
	void Start () {

	}

	/// <summary>
	/// Must run before open, because setState uses windowObject, advGear and titleText;
	/// CreateObject calls it for you.
	/// </summary>
	void Init(){
		windowObject = transform.FindChild("window").GetComponent<UIWidget>();

		advGear = transform.FindChild("gear").GetComponent<AdvGear>();
		advGear.setActive(true);

		collider = transform.FindChild("collider").gameObject;

		titleText = (NGUILabel)transform.FindChild("NGUILabel_Title").GetComponent("NGUILabel");
		titleText.Init();
		titleWindow =  transform.FindChild("TitleWindow").gameObject;

		// Clicks on the full-window collider go to onTouch, which acts only in the wait state.
		UIEventListener.Get(collider).onClick = onTouch;

		textList = new List<NGUILabel>();
		itemIconList = new List<ItemIconObject>();
		unitList = new List<UnitObject>();
		rewardIconList = new List<NGUIRewardIcon>();
	}

	// Update is called once per frame
	void Update () {
		if (state == STATE_OPEN) {
			if (waitTime.checkWaitTime()) {
				if(rewardType==0){
					setState(STATE_DRAW_SECTION);
				}else{
					setState(STATE_DRAW_CHAPTER);
				}
			}
		} else if(state==STATE_DRAW_CHAPTER){
			if(waitTime.checkWaitTime()){
				setState(STATE_WAIT);
			}
		} else if(state==STATE_DRAW_SECTION){
			if(waitTime.checkWaitTime()){
				setState(STATE_WAIT);
			}
		} else if(state==STATE_CLOSE){
			if(waitTime.checkWaitTime()){
				setState(STATE_NON);
			}
		}
	}

	void setState(int _state){
		state = _state;
		if (state == STATE_NON) {
			UnityEngine.Object.Destroy (gameObject);
		} else if (state == STATE_OPEN) {
			Util.set_scale(gameObject,0.0f,0.0f);
			// Grows from scale 0 to 1; with gameSpeed 2 this takes 0.15 seconds.
			MyTween.Add(gameObject,0.3f/GlobalData.Get().gameSpeed,0,MyTween.Loop.ONCE).Scale(new Vector3(1.0f,1.0f,1.0f));
			rewardItemPay = false;
			if(rewardType==0){
				sectionRewardList = UserLegionData.Get().sectionRewardList;
				// Height is 140 plus one step per row, e.g. one type-4 entry and two plain entries
				// give 140+130+65+65 = 400.
				float adjust = 0.0f;
				if(sectionRewardList!=null){
					for(int i = 0;i<sectionRewardList.Count;i++){
						if(sectionRewardList[i].type==4){
							adjust += 130.0f;
							rewardItemPay = true;
						}else if(sectionRewardList[i].type==5){
							// A type-5 row counts only while userRankMaxFlag is false;
							// drawRewardSection skips the same rows, so the height matches the
							// rows that are drawn.
							if(UserLegionData.Get().userRankMaxFlag==false){
								adjust += 65.0f;
							}
						}else{
							adjust += 65.0f;
						}
					}
				}
				setWindowHeight(140.0f+adjust);
			}else{
				chapterRewardList = UserLegionData.Get().chapterRewardList;
				float adjust = 0.0f;
				if(chapterRewardList!=null){
					for(int i = 0;i<chapterRewardList.Count;i++){
						ItemMasterData.Data itemData = ItemMasterData.Get(chapterRewardList[i].id);
						// Large chapter rows (type 4, exp-learning or forest-ticket results) and
						// plain rows both take 140; only visible type-5 rows take 65.
						if(chapterRewardList[i].type==4 || itemData.resultType==DefineData.ITEM_RESULT_EXP_LEARNING || itemData.resultType == DefineData.ITEM_RESULT_FOREST_TICKET){
							adjust += 140.0f;
							rewardItemPay = true;
						}else if(chapterRewardList[i].type==5){
							if(UserLegionData.Get().userRankMaxFlag==false){
								adjust += 65.0f;
							}
						}else{
							adjust += 140.0f;
						}
					}
				}
				setWindowHeight(140.0f+adjust);
			}
			waitTime = WaitTimeObject.startTime(0.3f/GlobalData.Get().gameSpeed);
		} else if (state == STATE_DRAW_CHAPTER) {
			drawRewardChapter();
			// A 0.3 second wait, or 2.3 seconds when rewardItemPay is set, e.g. 2.3/2 = 1.15
			// seconds at gameSpeed 2.
			waitTime = WaitTimeObject.startTime((0.3f+((rewardItemPay)?2.0f:0.0f))/GlobalData.Get().gameSpeed);
		} else if (state == STATE_DRAW_SECTION) {
			drawRewardSection();
			waitTime = WaitTimeObject.startTime((0.3f+((rewardItemPay)?2.0f:0.0f))/GlobalData.Get().gameSpeed);
		} else if (state == STATE_WAIT) {
			
		} else if (state == STATE_CLOSE) {
			// Releases everything spawned by the draw step so nothing outlives the window.
			for(int i  =0 ; i< textList.Count;i++){
				UnityEngine.Object.Destroy(textList[i].gameObject);
			}
			textList.Clear();
			
			for(int i=0;i<itemIconList.Count;i++){
				UnityEngine.Object.Destroy(itemIconList[i].gameObject);
			}
			itemIconList.Clear();		
			
			for(int i =0 ; i< unitList.Count;i++){
				unitList[i].destroy();
			}
			unitList.Clear();
			for(int i =0 ; i< rewardIconList.Count;i++){
				UnityEngine.Object.Destroy(rewardIconList[i].gameObject);
			}
			rewardIconList.Clear();
			// Shrinks x and y to 0; the state becomes STATE_NON once the wait ends, and that
			// destroys the object.
			MyTween.Add(gameObject,0.3f/GlobalData.Get().gameSpeed,0,MyTween.Loop.ONCE).Scale(new Vector3(0.0f,0.0f,1.0f));;
			waitTime = WaitTimeObject.startTime(0.3f/GlobalData.Get().gameSpeed);
		}
	}

	public void open(int _type){
		rewardType = _type;
		setState(STATE_OPEN);
	}

	void drawRewardChapter(){
		int count = 0 ;
		baseY = 0.0f;
		titleText.setText("初回クリア報酬");
		NGUILabel label;
		if(chapterRewardList!=null && 0 < chapterRewardList.Count){
			// The first row starts 105 below the top edge, e.g. height 280 gives 140-105 = 35.
			baseY = windowHeight/2.0f-105.0f;
			for(int i = 0;i<chapterRewardList.Count;i++){
				ItemMasterData.Data itemData = ItemMasterData.Get(chapterRewardList[i].id);
				if(chapterRewardList[i].type==4 || itemData.resultType==DefineData.ITEM_RESULT_EXP_LEARNING || itemData.resultType == DefineData.ITEM_RESULT_FOREST_TICKET){
					// A 140-tall row is a 20 gap above the icon and 110 below it, so the first
					// icon of the example above sits at 15 and the next row starts at -95.
					baseY-=20.0f;
					drawReward(chapterRewardList[i],true);
					baseY-=110.0f;
				}else if(chapterRewardList[i].type==5){
					if(UserLegionData.Get().userRankMaxFlag==false){
						drawReward(chapterRewardList[i],false);
						baseY-=65.0f;
					}
				}else{
					baseY-=20.0f;
					drawReward(chapterRewardList[i],true);
					baseY-=110.0f;
				}

				count++;
			}
		}else{
			// With no chapter rewards, a single text label is shown at y 0; it sits under the UI
			// panel, not this window, so it goes into textList for the close state to destroy.
			label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "なし" , -120.0f, baseY,0);
			label.setFontSize(26);
			label.setFontColor(1);
			label.setEffectOutline(Color.black);
			textList.Add(label);
		}
	}

	void drawRewardSection(){
		baseY = 0.0f;
		titleText.setText("ステージクリア報酬");

		
		// An empty or null section list leaves only the title.
		if(sectionRewardList!=null && 0 < sectionRewardList.Count){

			// The 400-high example starts at 95, so its rows sit at 95, -35 and -100.
			baseY = windowHeight/2.0f-105.0f;
			for(int i = 0;i<sectionRewardList.Count;i++){

				if(sectionRewardList[i].type==4){
					drawReward(sectionRewardList[i],false);
					baseY-=130.0f;
				}else if(sectionRewardList[i].type==5){
					if(UserLegionData.Get().userRankMaxFlag==false){
						drawReward(sectionRewardList[i],false);
						baseY-=65.0f;
					}
				}else{
					drawReward(sectionRewardList[i],false);
					baseY-=65.0f;
				}
			}
		}

	}

	void setWindowHeight(float _height){
		windowHeight = _height;
		windowObject.height = (int)windowHeight;
		// The gear is 56 shorter than the window, and the title sits 35 below the top edge, e.g. y
		// 165 at height 400.
		advGear.setHeight((float)windowHeight-56);
		titleText.setXY(0.0f,windowHeight/2.0f-35);
		Util.set_y(titleWindow,windowHeight/2.0f-35);
	}

	public static UiStageClearRewardWindow CreateObject(GameObject _parent){
		// Placed at world (0,0,-10) before it has a parent, so its local values are the prefab's
		// own values.
		GameObject w = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/MapUI/UiStageClearRewardWindow"),new Vector3(0.0f,0.0f,-10.0f),_parent.transform.localRotation);
		Vector3 ltp = w.transform.localPosition;
		Quaternion ltq = w.transform.localRotation;
		Vector3 lts = w.transform.localScale;
		// Setting parent keeps the world pose, so the saved local position, rotation and scale are
		// written back to be relative to the new parent.
		w.transform.parent = _parent.transform;
		w.transform.localPosition = ltp;
		w.transform.localRotation = ltq;
		w.transform.localScale = lts;
		UiStageClearRewardWindow component = (UiStageClearRewardWindow)w.GetComponent("UiStageClearRewardWindow");
		component.Init();
		return component;
	}

	/// <summary>
	/// Also true before open is called, since state starts at 0.
	/// </summary>
	public bool checkFinish(){
		if (state == STATE_NON) {
			return true;
		} else {
			return false;
		}
	}

	void drawReward(ItemData _d,bool _effectFlag){
		// Icons are children of this window at x 0 and the current cursor y, so they scale with
		// it.
		NGUIRewardIcon r = NGUIRewardIcon.CreateObject(gameObject,0.0f,baseY,_d,_effectFlag);
		rewardIconList.Add(r);
	}

	void onTouch(GameObject _go){
		// Taps during opening or drawing are ignored, so the reward animation cannot be skipped.
		if (state == STATE_WAIT) {
			if(GlobalData.Get().soundManager!=null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}
			setState(STATE_CLOSE);
		}
	}


}

/*
 * Shows the user status header: on the first frame it builds its labels on the shared UI panel and
 * fills them from UserLegionData, then moves through timed states driven by WaitTimeObject. Start
 * must run Init first, because Init looks up the child windows, gauge bars and sprite renderers
 * that the rest of the class reads. Every frame Update advances the state and then refreshes the
 * action power text, the recovery timer and the action gauge. The sub window slides in from the
 * left, and a second openSub_1 call slides it out and back in with the new title. Touches lead to
 * the quest select scene or to a gem purchase window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserStatusWindow : MonoBehaviour {
	/// <summary>
	/// The STATE_ values are only compared and assigned by setState and Update. STATE_WAIT and
	/// STATE_NON have no per-frame work, so the window stays in them until an outside call such as
	/// close or openSub_1 changes state.
	/// </summary>
	private const int STATE_NON = -1;
	private const int STATE_INIT = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_MENU = 3;
	private const int STATE_CLOSE = 4;
	private const int STATE_SUB_1_OPEN = 5;
	private const int STATE_SUB_1_CLOSE = 6;
	private int state;
	private GameObject waitObject;
	//決定時ウィンドウ
	private GameObject dicisionObject;

	private List<NGUILabel> textList;
	private NGUILabel textName;
	private NGUILabel textLevel;
	private NGUILabel textActionPower;
	private NGUILabel textExp;
	private NGUILabel textActionRecoveryTime;
	private NGUILabel textChageMoeny;
	private NGUILabel textHandMoeny;
	private NGUILabel textTitle;

	private GameObject subWindow_1;
	private GameObject subWindow_2;

	private string subTitleText;

	//ゲージ
	private GameObject hpBarObject;
	/// <summary>
	/// Width of the bar as first found in Init. The gauges scale from this value, so it is read
	/// before any gauge update changes localScale.x.
	/// </summary>
	private float hpBarBaseSize;
	private GameObject expBarObject;
	private float expBarBaseSize;
	//ゲージ

	//ステータス更新フラグ
	private bool actionPowerUpdateFlag;
	//ステータス更新フラグ

	public MenuWindow menuWindow;
	//フェード
	public FadeObject fade;
	public GameObject touchArea;

	//待機時間
	private WaitTimeObject waitTime;

	/// <summary>
	/// Holds every SpriteRenderer that setLayer finds, so layerUp can shift their sorting order
	/// together.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList;

	// ジェムページアイテム
	private JemBuyListWindow jemBuyWindow = null;

	private bool initFlag;

	// Use this for initialization
	void Start () {
		// Init runs before the state is set, since the INIT branch in Update and the gauge updates
		// need the bars and child windows it looks up.
		Init();
		setState(STATE_INIT);
	}
	
	// Update is called once per frame
	void Update () {
		// The first frame creates the labels before upDateActionText runs at the end of this
		// method, so its forced first refresh finds them.
		if(state == STATE_INIT){
			createText();
			updateText();
			setState(STATE_OPEN);
		}
		else if(state == STATE_OPEN){
			if(waitTime.checkWaitTime())
				setState(STATE_WAIT);
		}
		else if(state == STATE_MENU){
			if(menuWindow.checkFinish())
				setState(STATE_WAIT);
		}
		else if(state == STATE_CLOSE){
			if(waitTime.checkWaitTime())
				setState(STATE_NON);
		}
		else if(state == STATE_SUB_1_OPEN){
			// The title is only shown once the slide-in has finished, after STATE_SUB_1_CLOSE
			// cleared it.
			if(waitTime.checkWaitTime()){
				setTextTitle(subTitleText);
				setState(STATE_WAIT);
			}
		}
		else if(state == STATE_SUB_1_CLOSE){
			if(waitTime.checkWaitTime())
				setState(STATE_SUB_1_OPEN);
		}

		upDateActionText();
	}

	private void setState(int _state){
		// This check runs before the state changes, so leaving STATE_MENU fades out, while
		// entering it below fades in.
		if(state == STATE_MENU && fade != null)
			fade.fadeOut();
		
		state = _state;
		if(state == STATE_NON){
			
		}
		else if(state == STATE_INIT){
			
		}
		else if(state == STATE_OPEN){
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == STATE_MENU){
			if(fade != null)
				fade.fadeIn();
		}
		else if(state == STATE_CLOSE){
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == STATE_SUB_1_OPEN){
			// The sub window snaps to x = -240 and tweens to x = 0 over 0.4 s. The timer uses the
			// same 0.4 s, so Update changes state when the slide ends.
			waitTime = WaitTimeObject.startTime(0.4f);
			Util.set_x(subWindow_1, -240.0f);
			MyTween.Add(subWindow_1, 0.4f, 0, MyTween.Loop.ONCE).Move(new Vector2(0, 0), null);
		}
		else if(state == STATE_SUB_1_CLOSE){
			// The title is cleared while the window slides back to x = -240. Update then moves to
			// STATE_SUB_1_OPEN, which slides it in again.
			setTextTitle(string.Empty);
			waitTime = WaitTimeObject.startTime(0.4f);
			MyTween.Add(subWindow_1, 0.4f, 0, MyTween.Loop.ONCE).Move(new Vector2(-240.0f, 0), null);
		}
	}

	//setLayer
	private void setLayer(Transform _t){
		// Walks the descendants depth first, so the transform passed in is not checked itself.
		// Each SpriteRenderer it finds moves to the MAP_INFO sorting layer and is remembered for
		// layerUp.
		int childCount = _t.childCount;
		for(int i = 0; i < childCount; i++){
			Transform t = _t.GetChild(i);
			setLayer(t);
			SpriteRenderer renderer = t.GetComponent("SpriteRenderer") as SpriteRenderer;
			if(renderer != null){
				spriteRendererList.Add(renderer);
				renderer.sortingLayerName = "MAP_INFO";
			}
		}
	}

	public void layerUp(){
		for(int i = 0; i < spriteRendererList.Count; i++){
			SpriteRenderer renderer = spriteRendererList[i];
			// Adds 100 per call, so two calls leave each collected renderer 200 above where it
			// started.
			renderer.sortingOrder += 100;
		}
	}

	public void setTextTitle(string _text){
		if(textTitle != null)
			textTitle.setText(_text);
	}
	
	public void open(){
	}
	public void close(){
		setState(STATE_CLOSE);
	}
	
	public void setActive(bool _active){
		// The labels are created under the shared UI panel, not under this object, so hiding this
		// GameObject alone would leave them visible. textList is null until the first Update
		// creates it.
		if(textList != null){
			int count = textList.Count;
			for(int i = 0; i < count; i++){
				textList[i].gameObject.SetActive(_active);
			}
		}
		gameObject.SetActive(_active);
	}
	
	public void setTextActive(bool _active){
		if(textList != null){
			int count = textList.Count;
			for(int i = 0; i < count; i++){
				textList[i].gameObject.SetActive(_active);
			}
		}
	}

	/// <summary>
	/// Each call builds a new list and new labels at fixed coordinates on the UI panel. Those
	/// coordinates do not depend on where this window sits.
	/// </summary>
	private void createText(){
		textList = new List<NGUILabel>();
		//名前
		textName = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -140.0f, 464.0f, 2);
		textName.setFontColor(1);
		textName.setEffectOutline(Color.black);
		textName.setFontSize(26);
		textList.Add(textName);
		//レベル
		textLevel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -165.0f, 422.0f, 0);
		textLevel.setFontColor(1);
		textLevel.setEffectOutline(Color.black);
		textLevel.setFontSize(32);
		textList.Add(textLevel);
		//行動力
		textActionPower = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 80.0f, 426.0f, 2);
		textActionPower.setFontColor(1);
		textActionPower.setEffectOutline(Color.black);
		textActionPower.setFontSize(20);
		textList.Add(textActionPower);
		//経験値
		textExp = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 80.0f, 398.0f, 2);
		textExp.setFontColor(1);
		textExp.setEffectOutline(Color.black);
		textExp.setFontSize(20);
		textList.Add(textExp);
		//回復時間
		textActionRecoveryTime = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 76.0f, 446.0f, 0);
		textActionRecoveryTime.setFontColor(1);
		textActionRecoveryTime.setEffectOutline(Color.black);
		textActionRecoveryTime.setFontSize(20);
		textList.Add(textActionRecoveryTime);
		//チャージマネー
		textChageMoeny = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 12.0f, 472.0f, 0);
		textChageMoeny.setFontColor(1);
		textChageMoeny.setEffectOutline(Color.black);
		textChageMoeny.setFontSize(16);
		textList.Add(textChageMoeny);
		//所持マネー
		textHandMoeny = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, 86.0f, 472.0f, 0);
		textHandMoeny.setFontColor(1);
		textHandMoeny.setEffectOutline(Color.black);
		textHandMoeny.setFontSize(16);
		textList.Add(textHandMoeny);
		//タイトル
		textTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, -170.0f, 378.0f, 2);
		textTitle.setFontColor(1);
		textTitle.setEffectOutline(Color.black);
		textTitle.setFontSize(22);
		textList.Add(textTitle);
	}

	//テキスト更新
	public void updateText(){
		textName.setText(UserLegionData.Get().getUserName());
		textLevel.setText(string.Empty + UserLegionData.Get().getUserLevel());
		textExp.setText(string.Empty + UserLegionData.Get().getUserExp() + "/" + UserLegionData.Get().getUserExpMax());
		textChageMoeny.setText(string.Empty + UserLegionData.Get().getChargeMoneyHand());
		textHandMoeny.setText(string.Empty + UserLegionData.Get().getMoneyHand());
	}

	public void upDateActionText(){
		// The first call always refreshes because the flag starts false. After that the text is
		// only rewritten when updateRecoveryTime returns true.
		if(!actionPowerUpdateFlag || UserLegionData.Get().updateRecoveryTime()){
			if(textActionPower != null)
				textActionPower.setText(string.Empty + UserLegionData.Get().getActionPowerNow() + "/" + UserLegionData.Get().getActionPowerMax());

			if(textActionRecoveryTime != null){
				int time = UserLegionData.Get().getRecoveryTime();
				// Seconds are split into minutes and seconds padded to two digits, e.g. 125
				// becomes 02:05.
				int timeM = time / 60;
				int timeS = time % 60;
				textActionRecoveryTime.setText(string.Empty + string.Format("{0:D2}", timeM) + ":" + string.Format("{0:D2}", timeS));
				setActionGauge();
			}
			actionPowerUpdateFlag = true;
		}
	}

	//ゲージの長さを決めてる場所
	public void setActionGauge(){
		// A zero maximum gives a zero-width bar and avoids a division by zero. Otherwise width =
		// base × now / max; with base 2, now 30 and max 60 the bar is 1.0 wide.
		if(UserLegionData.Get().getActionPowerMax() == 0){
			Util.set_scale(hpBarObject, 0, hpBarObject.transform.localScale.y);
		}
		else{
			Util.set_scale(hpBarObject, (hpBarBaseSize * UserLegionData.Get().getActionPowerNow() / UserLegionData.Get().getActionPowerMax()), hpBarObject.transform.localScale.y);
		}
	}

	//ゲージの長さを決めてる場所
	public void setExpGauge(){
		// Follows the same rule with experience over its maximum; with base 3, exp 25 and max 100
		// the width is 0.75.
		if(UserLegionData.Get().getUserExpMax() == 0){
			Util.set_scale(expBarObject, 0, expBarObject.transform.localScale.y);
		}
		else{
			Util.set_scale(expBarObject, (expBarBaseSize * UserLegionData.Get().getUserExp() / UserLegionData.Get().getUserExpMax()), expBarObject.transform.localScale.y);
		}
	}

	public void Init(){
		//決定ウィンドウ
		waitObject = transform.FindChild("wait").gameObject;
		dicisionObject = transform.FindChild("dicision").gameObject;
		subWindow_1 = transform.FindChild("sub1").gameObject;
		subWindow_2 = transform.FindChild("sub2").gameObject;
		Transform waitT = waitObject.transform.FindChild("Main body");

		//ゲージ作る
		BoxCollider2D bc2d = waitT.gameObject.AddComponent<BoxCollider2D>();
		bc2d.size = new Vector2(70, 30);
		bc2d.center = new Vector2(20, 465);
		MyEventListener.Get(bc2d.gameObject).onUp = this.onButtonJemBuy;

		waitT = waitT.FindChild("User status_0");
		hpBarObject = waitT.FindChild("HP bar").gameObject;
		hpBarBaseSize = hpBarObject.transform.localScale.x;
		expBarObject = waitT.FindChild("EXP bar").gameObject;
		expBarBaseSize = expBarObject.transform.localScale.x;

		// Releasing a touch on the wait object goes to the quest select scene.
		MyEventListener.Get(waitObject).onUp = onMenuButton;
		
		spriteRendererList = new List<SpriteRenderer>();
		// setLayer must fill the list before layerUp, which only touches renderers already
		// collected.
		setLayer(this.transform);
		//レイヤーを上げる
		layerUp();
		setActionGauge();
		setExpGauge();
	}

	public void openSub_1(string _subTitleText){
		subTitleText = _subTitleText;
		// If the sub window is already showing, it slides out and back in with the new title
		// instead of opening again.
		if(subWindow_1.activeSelf){
			setState(STATE_SUB_1_CLOSE);
			return;
		}
		
		subWindow_1.SetActive(true);
		setState(STATE_SUB_1_OPEN);
	}

	private void openSub_2(){
		subWindow_2.SetActive(true);
		// Starts 260 units to the right and tweens to x = 0 over 0.4 s.
		Util.set_x(subWindow_2, 260.0f);
		MyTween.Add(subWindow_2, 0.4f, 0, MyTween.Loop.ONCE).Move(new Vector2(0, 0), null);
	}

	//=================================================
	//イベントハンドラ
	//=================================================
	private void onMenuButton(GameObject _go){
		// Does nothing when the quest select scene is already loaded, so neither a sound nor a
		// reload happens there.
		if( !Application.loadedLevelName.Equals( "SceneQuestSelect")){
			if(GlobalData.Get().soundManager != null){
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0);
			}
			SceneTransition.LoadLevel("SceneQuestSelect");
		}
	}

	// ジェムウィンドウ ボタンコールバック
	private void onButtonJemBuy(GameObject _go){
		if( GlobalData.Get().soundManager != null){
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION, 0, 0, 1, 0);
		}
		// The purchase window is created once and reused on later presses.
		if( jemBuyWindow == null )
		{
			jemBuyWindow = JemBuyListWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, null, false );
		}
		if( touchArea != null )
		{
			// The touch area stays active while the purchase window is shown and is switched off
			// by the window's onFinish event.
			touchArea.SetActive( true );
			jemBuyWindow.onFinish += ()=>{
				touchArea.SetActive( false );
			};
		}
		jemBuyWindow.SetStart( true );
	}
}

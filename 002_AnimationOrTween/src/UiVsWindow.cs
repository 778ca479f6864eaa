/*
 * Shows a panel at the top of the screen with two player names, their win-point counts and a gauge
 * for each. open lazily runs Init once, slides the window and its labels down from startY above
 * their rest positions, and passes through ACTIVE_WAIT to ACTIVE. close slides the window back up
 * and hides the labels. setWinPoint should come before the first open, because Init seeds the
 * gauges and labels from it. upDateWinPoint sets the gauge targets, and Update then copies the
 * animating gauge values into the labels until both gauges stop. Fade callbacks dim or restore the
 * visible labels.
 */
using UnityEngine;
using System.Collections.Generic;

public class UiVsWindow : MonoBehaviour {

	const int STATE_NON = 0;			//停止中
	const int STATE_ACTIVE = 1;			//通常稼働中
	const int STATE_NON_ACTIVE = 2;		//非表示で稼働
	const int STATE_ACTIVE_WAIT = 3;	//表示後、処理を開始するまでの待機中

	int state;

	/// <summary>
	/// Distance of the panel below the top screen edge.
	/// </summary>
	const float selfHeight = 155;

	/// <summary>
	/// Vertical offset above the rest position that the slide in and out uses.
	/// </summary>
	const float startY = 430;

	/// <summary>
	/// Divisor for every gauge ratio, so it must be nonzero; it stays 100 until setWinPoint.
	/// </summary>
	int winPointMax = 100;

	//穴のないバー
	public LevelupExpGauge winPointGauge1P;
	GameObject winPointGauge1P_normal;
	GameObject winPointGauge1P_max;

	//穴のないバー
	public LevelupExpGauge winPointGauge2P;
	GameObject winPointGauge2P_normal;
	GameObject winPointGauge2P_max;

	//フェードインアウト
	public FadeObject fade;


	//表示テキスト
	List<NGUILabel> textList;
	List<float> textPosYList;
	NGUILabel textName1P;
	NGUILabel textName2P;
	NGUILabel textWinPoint1P;
	NGUILabel textWinPoint2P;

	string name1P;
	string name2P;
	int winPoint1P;
	int winPoint2P;
	bool gaugeUpdateFlag;
	public bool globalUpdataFlag = true;

	float baseX;
	float baseY;

	WaitTimeObject waitTime;

	//アクションパワー
	int tempActionPower;
	WaitTimeObject waitTimeApDown;	//AP減少演出待機

	/// <summary>
	/// Set by upDateWinPoint; Update clears it once both gauges report they have stopped.
	/// </summary>
	bool gaugeHendouFlag;

	bool gaugeUpSoundFlag;

	/// <summary>
	/// Makes Init run only once, so the fade handlers are not subscribed twice and the labels are
	/// not created twice.
	/// </summary>
	bool initFlag;

	void Start () {
	}

	void Init(){
		if (initFlag) {
			return;
		}

		// Places the panel so its y is screenHeight/2 - 155; a 640 screen gives 165. baseY is then
		// read back from the local position.
		Util.set_y (gameObject, GlobalData.Get ().screenHeight / 2f - selfHeight);		//位置調整
		baseY = transform.localPosition.y;

		tempActionPower = UserLegionData.Get().getActionPowerNow();

		float screenWidth = GlobalData.Get ().screenWidth;

		// For a screen 960 wide, baseX is -160.
		baseX = -screenWidth / 2f + 320f;

		winPointGauge1P.Init ();
		// Seeds the gauge with the current ratio, so 30 of 100 gives 0.3.
		winPointGauge1P.setHpNow ((float)winPoint1P / (float)winPointMax);
		winPointGauge1P.setHendouSpeed (5f);
		Transform winPointGaugeTransform = winPointGauge1P.transform.FindChild ("gauge");
		winPointGauge1P_normal = winPointGaugeTransform.FindChild ("normal").gameObject;
		winPointGauge1P_max = winPointGaugeTransform.FindChild ("max").gameObject;

		winPointGauge2P.Init ();
		winPointGauge2P.setHpNow ((float)winPoint2P / (float)winPointMax);
		winPointGauge2P.setHendouSpeed (5f);
		winPointGaugeTransform = winPointGauge2P.transform.FindChild ("gauge");
		winPointGauge2P_normal = winPointGaugeTransform.FindChild ("normal").gameObject;
		winPointGauge2P_max = winPointGaugeTransform.FindChild ("max").gameObject;

		fade.onFadeIn += onFadeIn;
		fade.onFadeOut += onFadeOut;
		fade.onFadeInStop += onFadeInStop;
		fade.onFadeOutStop += onFadeOutStop;

		textList = new List<NGUILabel> ();
		textPosYList = new List<float> ();
		// createText positions the labels from baseX and baseY, so it must run after they are set.
		createText ();


		initFlag = true;
	}

	void Update () {

		bool updateFlag = true;

		if (state == STATE_NON) {
		} else if (state == STATE_ACTIVE) {
		} else if (state == STATE_NON_ACTIVE) {
			// While hidden, the label sync pauses, but gaugeHendouFlag stays set, so the sync
			// resumes when the panel is shown again.
			updateFlag = false;
		} else if (state == STATE_ACTIVE_WAIT) {
			if (waitTime.checkWaitTime ()) {
				setState (STATE_ACTIVE);
			}
		}



		//計算中はHP再計算を行う

		if (updateFlag && gaugeHendouFlag) {

			//HP同期している間は再計算
			bool isPlayer1PEnd = false;
			bool isPlayer2PEnd = false;

			//1Pのゲージの処理
			if (winPointGauge1P.getHendouFlag ()) {
				// While the gauge animates, the label shows the max times the current gauge value,
				// truncated: max 100 and gauge 0.456 give "45/100". At or above the max, it shows
				// the final count and switches to the max graphic.
				if(textWinPoint1P != null){
					if (winPointMax <= winPoint1P) {
						textWinPoint1P.setText (string.Empty + winPoint1P + "/" + winPointMax);
						winPointGauge1P_normal.SetActive(false);
						winPointGauge1P_max.SetActive(true);
					} else {
						textWinPoint1P.setText (string.Empty + (int)(winPointMax * winPointGauge1P.getHpNow ()) + "/" + winPointMax);
					}
				}
			} else {
				// Once the gauge stops, the label shows the exact count.
				isPlayer1PEnd = true;
				if(textWinPoint1P != null){
					textWinPoint1P.setText (string.Empty + winPoint1P + "/" + winPointMax);
				}
				if (winPointMax <= winPoint1P) {
					winPointGauge1P_normal.SetActive(false);
					winPointGauge1P_max.SetActive(true);
				}
			}

			//2Pのゲージの処理
			if (winPointGauge2P.getHendouFlag ()) {
				if(textWinPoint2P != null){
					if (winPointMax <= winPoint2P) {
						textWinPoint2P.setText (string.Empty + winPoint2P + "/" + winPointMax);
						winPointGauge2P_normal.SetActive(false);
						winPointGauge2P_max.SetActive(true);
					} else {
						textWinPoint2P.setText (string.Empty + (int)(winPointMax * winPointGauge2P.getHpNow ()) + "/" + winPointMax);
					}
				}
			} else {
				isPlayer2PEnd = true;
				if(textWinPoint2P != null){
					textWinPoint2P.setText (string.Empty + winPoint2P + "/" + winPointMax);
				}
				if (winPointMax <= winPoint2P) {
					winPointGauge2P_normal.SetActive(false);
					winPointGauge2P_max.SetActive(true);
				}
			}

			//停止したのでHP再計算は行わない
			if (isPlayer1PEnd && isPlayer2PEnd) {

				gaugeHendouFlag = false;
			}

		}


	}

	void setState(int _state){
		state = _state;

		if (state == STATE_NON) {
			//停止
		}else if (state == STATE_ACTIVE) {
			
			if(textList != null){
				for (int i = 0; i < textList.Count; i ++) {
					textList[i].gameObject.SetActive(true);
				}
			}

		} else if (state == STATE_NON_ACTIVE) {
			
			if(textList != null){
				for (int i = 0; i < textList.Count; i ++) {
					textList[i].gameObject.SetActive(false);
				}
			}

		} else if (state == STATE_ACTIVE_WAIT) {
			
			//次の行動への待機
			waitTime = WaitTimeObject.startTime (0.2f);
		}
	}

	//ウィンドウのオープン設定
	public void open(){

		Init ();

		//表示座標を仮変更
		Util.set_y (gameObject, baseY + startY);

		//時間経過に応じて動く
		MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector3(baseX, baseY));

		//テキストの"状態を戻す
		for (int i = 0; i < textList.Count; i ++) {
			// Resets any dimming from an earlier fade at once.
			textList [i].colorDown (false, 0f);

			// textPosYList matches textList index for index, because createText adds to both
			// together.
			float posY = textPosYList [i];

			//表示座標を仮変更
			Util.set_y (textList [i].gameObject, posY + startY);
			
			//時間経過に応じて動く
			MyTween.Add(textList [i].gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector3(textList [i].transform.localPosition.x, posY));

		}

		//再計算は行うので、表示だけに関連する処理は行わない

		gaugeUpdateFlag = false;

		// Starts ACTIVE_WAIT, so the labels are shown only when ACTIVE begins 0.2 s later.
		setActive (true);
	}

	public void close(){

		//時間経過に応じて動く
		MyTween.Add(gameObject, 0.3f, 0f, MyTween.Loop.ONCE).Move(new Vector3(baseX, baseY + startY));

		//テキストの"状態を戻す
		if (textList != null) {
			for (int i = 0; i < textList.Count; i ++) {
				//表示座標を仮変更
				Util.set_y (textList [i].gameObject, textPosYList [i] + startY);
			}
		}

		setState (STATE_NON_ACTIVE);	
	}



	public void setActive(bool _active){

		// Deactivating the GameObject also stops Update. The labels live under uiPanel, so the
		// state change hides them separately.
		gameObject.SetActive (_active);

		if (_active) {
			setState (STATE_ACTIVE_WAIT);
		} else {
			
			setState (STATE_NON_ACTIVE);
		}

	}

	//textの生成を行う
	void createText(){

		//1P表示用テキスト
		textName1P = NGUILabel.CreateObject (GlobalData.Get().uiPanel.gameObject, string.Empty, baseX - 175f, baseY + 52f, 4);
		textName1P.setFontColor (NGUILabel.FONT_COLOR.WHITE);
		textName1P.setEffectOutline (Color.black);
		textName1P.setFontSize (20);
		textName1P.setWidth (90);
		textName1P.setHeight(24);
		textList.Add (textName1P);
		textPosYList.Add (textName1P.transform.localPosition.y);

		// A name set before Init is applied here; later calls to setPlayerName update the label
		// directly.
		if (name1P != null) {
			textName1P.setText (name1P);
		}

		//2P表示用テキスト
		textName2P = NGUILabel.CreateObject (GlobalData.Get().uiPanel.gameObject, string.Empty, baseX - 175f, baseY + 32f, 4);
		textName2P.setFontColor (NGUILabel.FONT_COLOR.WHITE);
		textName2P.setEffectOutline (Color.black);
		textName2P.setFontSize (20);
		textName2P.setWidth (90);
		textName2P.setHeight(24);
		textList.Add (textName2P);
		textPosYList.Add (textName2P.transform.localPosition.y);
		
		if (name2P != null) {
			textName2P.setText (name2P);
		}
		
		//1Pゲージ表示
		textWinPoint1P = NGUILabel.CreateObject (GlobalData.Get().uiPanel.gameObject, string.Empty + winPoint1P + "/" + winPointMax, baseX + 40f, baseY + 60f, (int)NGUILabel.TEXT_ALIGNMENT.CENTER);
		textWinPoint1P.setFontColor (NGUILabel.FONT_COLOR.WHITE);
		textWinPoint1P.setEffectOutline (Color.black);
		textWinPoint1P.setFontSize (20);
		textWinPoint1P.setWidth (70);
		textWinPoint1P.setHeight(24);
		textList.Add (textWinPoint1P);
		textPosYList.Add (textWinPoint1P.transform.localPosition.y);

		//2Pゲージ表示
		textWinPoint2P = NGUILabel.CreateObject (GlobalData.Get().uiPanel.gameObject, string.Empty + winPoint2P + "/" + winPointMax, baseX + 40f, baseY + 38f, (int)NGUILabel.TEXT_ALIGNMENT.CENTER);
		textWinPoint2P.setFontColor (NGUILabel.FONT_COLOR.WHITE);
		textWinPoint2P.setEffectOutline (Color.black);
		textWinPoint2P.setFontSize (20);
		textWinPoint2P.setWidth (70);
		textWinPoint2P.setHeight(24);
		textList.Add (textWinPoint2P);
		textPosYList.Add (textWinPoint2P.transform.localPosition.y);
	}

	//プレイヤー名の設定-->テキストはこの時に生成する
	public void setPlayerName(string _name1P, string _name2P){
		name1P = _name1P;
		name2P = _name2P;

		if (textName1P != null) {
			textName1P.setText (name1P);
		}

		if (textName2P != null) {
			textName2P.setText (name2P);
		}
	}

	//WinPoint情報をセット
	public void setWinPoint(int _winPoint1P, int _winPoint2P, int _winPointMax){
		// Only stores the values; after Init, the gauges and labels change only through
		// upDateWinPoint.
		winPoint1P = _winPoint1P;
		winPoint2P = _winPoint2P;
		winPointMax = _winPointMax;
	}

	//行動ポイント等現在の値を表示する
	public void upDateWinPoint(int _winPoint1P, int _winPoint2P){

		winPoint1P = _winPoint1P;
		winPoint2P = _winPoint2P;

		float target = 0f;
		// A count above the max fills the gauge, so 120 of 100 gives target 1.
		if (winPointMax < winPoint1P) {
			target = 1f;
		} else {
			target = (float)winPoint1P / (float)winPointMax;
		}
		winPointGauge1P.setHpTarget (target);	//てきとーに

		target = 0f;
		if (winPointMax < winPoint2P) {
			target = 1f;
		} else {
			target = (float)winPoint2P / (float)winPointMax;
			
		}
		winPointGauge2P.setHpTarget (target);	//てきとーに
		

		//抜けるとHP同期演出もできなくなるので、フラグで計算を強制
		gaugeHendouFlag = true;

	}

	//テキストの活性状態を切り替える
	public void setActiveText(bool _active){
		if (textList != null) {
			for (int i = 0; i < textList.Count; i ++) {
				textList[i].gameObject.SetActive(_active);
			}
		}
	}

	void onFadeIn(){
		//テキストを濃い表示
		for (int i = 0; i < textList.Count; i ++) {
			// Only active labels are touched, so hidden labels keep their color. Fade in and fade
			// out tween colorDown over 0.1 s and 0.2 s.
			if(textList [i].gameObject.activeSelf){

				textList [i].colorDown (true, 0.1f);
			}
			
		}
	}

	void onFadeOut(){
		//テキストを元の色に戻す
		for (int i = 0; i < textList.Count; i ++) {
			if(textList [i].gameObject.activeSelf){

				textList [i].colorDown (false, 0.2f);
			}
		}
	}

	void onFadeInStop(){
		//テキストを濃い表示
		for (int i = 0; i < textList.Count; i ++) {
			if(textList [i].gameObject.activeSelf){
				
				// The stop handlers set the color at once, with the opposite argument to their
				// matching fade handler.
				textList [i].colorDown (false, 0f);
			}
		}
	}

	void onFadeOutStop(){
		//テキストを元の色に戻す
		for (int i = 0; i < textList.Count; i ++) {
			if(textList [i].gameObject.activeSelf){
				
				textList [i].colorDown (true, 0f);
			}
		}
	}
}

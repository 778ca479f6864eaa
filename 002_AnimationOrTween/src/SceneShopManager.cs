/*
 * Runs the item shop scene as an integer state machine driven by setState and Update. After short
 * start waits the main menu opens, with buy, sell and back buttons. From there the scene moves
 * into the buy list, into unit selection then the item list for selling, or out to the quest
 * select scene. Each setState call tears down what the old state built, then builds the new
 * state's UI. It also drives the shared AllShopsBase backdrop: open when entering the menu, and
 * move or end when leaving it.
 */
using UnityEngine;

public class SceneShopManager : MonoBehaviour {

	const string TITLE_MAIN_MENU = "道具屋";
	const string TITLE_BUY_MENU = "アイテム購入";
	const string TITLE_SELL_MENU = "アイテム売却";

	const string MAIN_MENU_CHAR_NAME = "チェルシー";	
	const string MAIN_MENU_CHAR_MESSAGE = "あっ いらっしゃいませ！\n新しい商品もたくさん仕入れているから\nゆっくり見ていってね！";
	static readonly string[] BUTTON_INFO_MSG = { "いろんなアイテムを売っているので\nぜひ見ていってね。" , "いらなくなったアイテムは\nこちらで買い取りますよ。" , string.Empty} ;


	
	//ステート
	const int STATE_NON = 0;
	const int STATE_START_WAIT = 1;
	const int STATE_START = 2;

	const int STATE_SHOP_MENU = 3;
	const int STATE_SHOP_BUY_UNIT_SELECT = 4;
	const int STATE_SHOP_BUY_GOODS_SELECT = 5;

	const int STATE_SHOP_SELL_UNIT_SELECT = 6;
	const int STATE_SHOP_SELL_ITEM_SELECT = 7;

	const int STATE_SHOP_HOME_BACK = 99;

	private int state;

	//親オブジェクト
	public GameObject root;
	
	//UIパネル
	public UIPanel uiRoot;

	//背景
	public AllShopsBase allShopsBase;
	
	//プレイヤー情報
	public UserStatusWindow2 userStatusWindow2;
	
	/// <summary>
	/// Needs at least three entries: index 2 is the back slot, which is written directly when the
	/// menu opens.
	/// </summary>
	public System.Collections.Generic.List<SpriteRenderer> buttonsBg;
	
	//タッチエリア
	public GameObject touchArea;
	
	//個数選択窓
	public UnitNumberWindow unitNumberWindow;
	
	//説明画像
	private NGUIInfoTextObject nguiInfoTextObject;

	/// <summary>
	/// Holds the menu info labels created by tween callbacks, so leaving the menu can destroy them.
	/// </summary>
	private System.Collections.Generic.List<NGUILabel> textList = new System.Collections.Generic.List<NGUILabel>();

	//ボタン
	private CommonButton buttonBuy;
	private CommonButton buttonSell;
	private CommonButton buttonHomeBack;

	//ユニット選択
	private UnitSelectManager unitSelectManager;

	//アイテム購入リスト
	public ShopItemBuyListWindow shopItemBuyListWindow;
	
	//アイテム売却リスト
	public ShopSellListWindow shopSellListListWindow;
	
	//戻るボタン
	private CommonButton backButton;
	
	//選択したユニット
	private UnitObject selectUnit;

	//ウエイトタイム
	private WaitTimeObject waitTime;

	MessageObject message;
	NGUILabel charNameText;
	
	//半額ウインドウ
	JemBuyListWindow jemBuyWindow;

	void Start () {

		GlobalData.Get ().uiPanel = uiRoot;
		GlobalData.Get ().soundManager = SoundManager.Get();
		GlobalData.Get().soundManager.playBgm(SoundManager.BGM_ITEMSHOP ,false);


		//初期化
		allShopsBase.Init("shop_back");
		
		//アイテム購入リスト
		shopItemBuyListWindow.Init();
		
		//アイテム売却リスト
		shopSellListListWindow.Init();
		
		//所持金ウインドウ
		unitNumberWindow.open();
		
		//開催可能にする
		if (GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.MENU_UNLOCK_SHOP) == 0)
		{
			// The shop unlock flag is raised only the first time the scene runs, while it is still
			// 0.
			GeneralParamData.Get.SetParam(GeneralParamData.ParamKey.MENU_UNLOCK_SHOP, 1);
		}
		
		//ステートをスタートに
		setState(STATE_START_WAIT);
	}

	void Update () {

		if (state == STATE_START_WAIT)
		{
			// The two start states chain 0.3 s and then 0.2 s waits, so the menu appears about 0.5
			// s after Start.
			if(waitTime.checkWaitTime()){
				setState(STATE_START);
			}
		} 
		else if (state == STATE_START)
		{
			if(waitTime.checkWaitTime()){
				setState(STATE_SHOP_MENU);
			}
		}
		else if (state == STATE_SHOP_BUY_GOODS_SELECT)
		{
			if(shopItemBuyListWindow.isFinish()){
				//ユニットの網までもどる
				setState(STATE_SHOP_MENU);
			}
		}
		else if (state == STATE_SHOP_SELL_UNIT_SELECT)
		{
			// A chosen unit opens the sell list with that unit's data. Picking storage instead
			// passes null.
			if (unitSelectManager.getSelectUnit() != null) {
				selectUnit = unitSelectManager.getSelectUnit ();
				shopSellListListWindow.SetOpen ( selectUnit.getUnitData () );
				setState (STATE_SHOP_SELL_ITEM_SELECT);
			}

			//アイテム倉庫を選んだとき
			if (unitSelectManager.getSelectStorageFlag()) {
				shopSellListListWindow.SetOpen ( null );
				setState (STATE_SHOP_SELL_ITEM_SELECT);
			}
		}
		else if (state == STATE_SHOP_SELL_ITEM_SELECT)
		{
			if(shopSellListListWindow.isFinish()){
				setState(STATE_SHOP_SELL_UNIT_SELECT);
			}
		}
		else if (state == STATE_SHOP_HOME_BACK)
		{
			if(waitTime.checkWaitTime()){
				SceneTransition.LoadLevel("SceneQuestSelect");
			}
		}
	}


	/// <summary>
	/// ステートを設定
	/// </summary>
	void setState(int _state){
		
		////////////////////////////////////
		//終了時の設定をする
		////////////////////////////////////
		if( state == STATE_SHOP_MENU ){
			
			// The backdrop fully closes only when leaving for home. Any other exit swaps it with a
			// fade instead.
			if(_state == STATE_SHOP_HOME_BACK){
				allShopsBase.end();
			}else{
				allShopsBase.move();
			}
			//ボタンを非表示に

			if( message != null ){
				message.setActive(false);
				message = null;
			}
			if( charNameText != null ){
				GameObject.Destroy(charNameText.gameObject);
				charNameText = null;
			}
			
			unitNumberWindow.setActive( false );

			// All three buttons are cancelled here, so re-entering the menu can create fresh ones
			// without duplicates.
			buttonBuy.Cancel (0,false);
			buttonSell.Cancel (0,false);
			buttonHomeBack.Cancel (0,false);

			foreach( SpriteRenderer sr in buttonsBg){
				sr.gameObject.SetActive(false);
			}

			// テキストリストを削除する
			for( int i = 0 ; i < textList.Count ; i ++ )
			{
				// This also removes info labels whose fade-in callbacks have already fired.
				Object.Destroy( textList[i].gameObject );
			}

			textList.Clear();
			
		}
		else if( state == STATE_SHOP_BUY_UNIT_SELECT )
		{
			unitSelectManager.close();
		}
		else if( state == STATE_SHOP_BUY_GOODS_SELECT )
		{
			shopItemBuyListWindow.Close();
		}
		else if( state == STATE_SHOP_SELL_UNIT_SELECT )
		{
			unitSelectManager.close();
			
			// The back button is cancelled and nulled on exit, so the next state's null check
			// creates a new one.
			if( backButton != null ){
				backButton.Cancel (0,false);
				backButton = null;
			}
			
			if( nguiInfoTextObject != null ){
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;				
			} 
		}
		else if( state == STATE_SHOP_SELL_ITEM_SELECT )
		{
			shopSellListListWindow.SetClose ();

			if( nguiInfoTextObject != null ){
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;				
			}
		}


		//ステートの切り替え
		state = _state;

		
		////////////////////////////////////
		//開始時の設定をする
		////////////////////////////////////

		//開始待ち時間
		if (state == STATE_START_WAIT)
		{
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == STATE_START)//開始中
		{	
			waitTime = WaitTimeObject.startTime(0.2f);
		}
		else if (state == STATE_SHOP_MENU)
		{
			// Opening the backdrop from NONE runs its first opening; from WAIT it switches back
			// with a fade.
			allShopsBase.open();

			message = MessageObject.CreateObject( uiRoot.gameObject,MAIN_MENU_CHAR_MESSAGE,-30,-110 );
			charNameText = NGUILabel.CreateObject( uiRoot.gameObject,MAIN_MENU_CHAR_NAME,160, -10, NGUILabel.POS.CENTOR);
			charNameText.setFontSize (26);
			charNameText.setFontColor (NGUILabel.FontColor.WHITE);
			charNameText.setEffectOutline (Color.black);
			// Alpha is set to 0 after the white colour, so the name starts hidden. It then fades
			// in over 0.1 s after a 0.3 s delay.
			charNameText.setFontColor(new Color(1.0f,1.0f,1.0f,0));
			
			MyTween tween;
			tween = MyTween.Add (charNameText.gameObject, 0.1f, 0.3f, MyTween.Loop.ONCE);
			tween.FadeUIWidget(1,null);

			userStatusWindow2.SetTitle( TITLE_MAIN_MENU );

			foreach( SpriteRenderer sr in buttonsBg){
				sr.gameObject.SetActive(true);
			}


			// count indexes both buttonsBg and BUTTON_INFO_MSG. pos.y steps by
			// MENU_BUTTON_ADD_POSY and delayTime by 0.1 s, so the buttons open at 0, 0.1 and 0.2
			// s.
			int count = 0;
			Vector3 pos = DefineData.MENU_BUTTON_BASE_POS_2;
			float delayTime = 0.0f;
			
			//購入
			buttonBuy = CommonButton.CreateObject( root ,CommonButton.ButtonTextType.ITEM_SHOP_BUY ,pos.x ,pos.y , true );
			buttonBuy.Open( delayTime );
			
			// A locked buy button is greyed and gets no onUp handler, so taps do nothing. Its info
			// panel shows the lock message instead.
			if (MenuUnlockMasterData.Get.CheckUnlock (MenuUnlockMasterData.MenuType.SHOP_BUY)) {
				MyEventListener.Get (buttonBuy.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(onButtonBuy);
				SetButtonOtherInfoAnimetion( count , BUTTON_INFO_MSG[count] , pos);
			} else {
				buttonBuy.SetColor (Color.gray);
				string lock_msg = MenuUnlockMasterData.Get.GetLockMessage( MenuUnlockMasterData.MenuType.SHOP_BUY );
				SetButtonOtherInfoAnimetion( count , lock_msg , pos);
			}
			
			count ++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			delayTime += 0.1f;
			
			//売却
			buttonSell = CommonButton.CreateObject( root ,CommonButton.ButtonTextType.ITEM_SHOP_SELL ,pos.x ,pos.y , true);
			buttonSell.Open( delayTime );
			
			if (MenuUnlockMasterData.Get.CheckUnlock (MenuUnlockMasterData.MenuType.SHOP_SELL)) {
				MyEventListener.Get (buttonSell.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(onButtonSell);
				SetButtonOtherInfoAnimetion( count , BUTTON_INFO_MSG[count] , pos);
			} else {
				buttonSell.SetColor (Color.gray);
				string lock_msg = MenuUnlockMasterData.Get.GetLockMessage( MenuUnlockMasterData.MenuType.SHOP_SELL );
				SetButtonOtherInfoAnimetion( count , lock_msg , pos);
			}
			
			count ++;
			pos.y += DefineData.MENU_BUTTON_ADD_POSY;
			delayTime += 0.1f;
			
			//戻る
			buttonsBg[count].color = new Color(1f,1f,1f,0f);

			buttonHomeBack = CommonButton.CreateObject( root ,CommonButton.ButtonTextType.BACK ,DefineData.BACK_BUTTON_POS_2.x,DefineData.BACK_BUTTON_POS_2.y , false);
			MyEventListener.Get(buttonHomeBack.buttonSp.gameObject).onUp = new MyEventListener.VoidDelegate(onButtonHomeBack);		
			buttonHomeBack.Open (delayTime);

			unitNumberWindow.setActive(true);

		}
		else if (state == STATE_SHOP_BUY_UNIT_SELECT)//購入
		{
			//ユニット選択表示
			unitSelectManager = UnitSelectManager.CreateObject(root , 0, 0, true ,false,3,0 );
			
			if (backButton == null) {
				//戻るボタン
				backButton = CommonButton.CreateObject( root , CommonButton.ButtonTextType.BACK ,DefineData.BACK_BUTTON_POS_2.x,DefineData.BACK_BUTTON_POS_2.y , false);
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = new MyEventListener.VoidDelegate( OnButton_back );
				backButton.Open( 0 );
			}
		}
		else if (state == STATE_SHOP_BUY_GOODS_SELECT)//購入品選択
		{
			userStatusWindow2.SetTitle( TITLE_BUY_MENU );

			shopItemBuyListWindow.Open();
		}
		else if (state == STATE_SHOP_SELL_UNIT_SELECT)//売却ユニット選択
		{
			//タイトルを変更
			userStatusWindow2.SetTitle( TITLE_SELL_MENU );
			
			//ユニット選択表示
			unitSelectManager = UnitSelectManager.CreateObject(root , 0, 0, true ,false,3,0 );
			
			if (backButton == null) {
				//戻るボタン
				backButton = CommonButton.CreateObject( root ,CommonButton.ButtonTextType.BACK ,DefineData.BACK_BUTTON_POS_2.x,DefineData.BACK_BUTTON_POS_2.y, false );
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = new MyEventListener.VoidDelegate( OnButton_back );
				backButton.Open( 0 );
			}

			nguiInfoTextObject = NGUIInfoTextObject.CreateObject(this.gameObject , "アイテムを売却するユニットを選択してください" );
		}
		else if (state == STATE_SHOP_SELL_ITEM_SELECT)//売却アイテム選択
		{
			//タイトル更新
			userStatusWindow2.SetTitle( TITLE_SELL_MENU );

			if(backButton==null){
				//戻るボタン
				backButton = CommonButton.CreateObject(root, CommonButton.ButtonTextType.BACK ,DefineData.BACK_BUTTON_POS_2.x,DefineData.BACK_BUTTON_POS_2.y, false );
				MyEventListener.Get( backButton.buttonSp.gameObject ).onUp = new MyEventListener.VoidDelegate( OnButton_back );
				backButton.Open( 0 );
			}

			nguiInfoTextObject = NGUIInfoTextObject.CreateObject(this.gameObject , "売却するアイテムを選んで下さい" );
		}
		else if (state == STATE_SHOP_HOME_BACK)
		{
			// This 0.3 s wait matches the backdrop's END fade, so the scene loads once the cover
			// is opaque.
			waitTime = WaitTimeObject.startTime(0.3f);
		}

	}
	
	/// <summary>
	/// Slides an info panel beside a menu button. The background moves to x -32 at the button's y
	/// and fades to alpha 200/255 over 0.4 s, after a delay of 0.2 + 0.1 × index (0.2 s for buy,
	/// 0.3 s for sell). Once the fade ends, the callback creates the message label at x -4, y + 20
	/// and records it in textList.
	/// </summary>
	private void SetButtonOtherInfoAnimetion( int index , string msg , Vector3 pos )
	{
		Vector3 bgPos = pos;
		bgPos.x = -32;
		
		buttonsBg[index].color = new Color( 1f,1f,1f,0f);
		buttonsBg[index].transform.localPosition = bgPos;
		
		MyTween tw = MyTween.Add (buttonsBg[index].gameObject, 0.4f , 0.2f+0.1f*index, MyTween.Loop.ONCE);
		tw.Fade(200.0f / 255.0f,null);
		tw.OnFinish += delegate() {
			NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, msg, -4, bgPos.y + 20);
			label.setFontSize(20);
			label.setFontColor(NGUILabel.FontColor.WHITE);
			
			textList.Add(label);
		};
	}

	
	/// <summary>
	///  購入画面を開く
	/// </summary>
	private void onButtonBuy(GameObject _go){
		//サウンド
		if(GlobalData.Get().soundManager != null) GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION ,0,0,1,0,0);

		//ステートを変更
		setState (STATE_SHOP_BUY_GOODS_SELECT);
	}

	/// <summary>
	/// 売却画面を開く
	/// </summary>
	private void onButtonSell(GameObject _go){
		//サウンド
		if(GlobalData.Get().soundManager != null) GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION ,0,0,1,0,0);
		
		//ステートを変更
		setState (STATE_SHOP_SELL_UNIT_SELECT);
	}

	/// <summary>
	///ホーム帰る
	/// </summary>
	private void onButtonHomeBack(GameObject _go){
		//サウンド
		if(GlobalData.Get().soundManager != null) GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL,0,0,1,0,0);

		//ステートを変更
		setState (STATE_SHOP_HOME_BACK);
	}

	/// <summary>
	/// 「戻る」ボタンを押した時
	/// </summary>
	private void OnButton_back(GameObject _go){

		//サウンド
		if(GlobalData.Get().soundManager != null) GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL,0,0,1,0,0);

		// Cancelled before the state changes, so the entered state sees backButton as null and
		// builds its own.
		if( backButton != null ){
			backButton.Cancel (0,false);
			backButton = null;
		}

		//ステート変更
		if (state == STATE_SHOP_BUY_UNIT_SELECT) {
			setState (STATE_SHOP_BUY_GOODS_SELECT);
		} else if (state == STATE_SHOP_SELL_UNIT_SELECT) {
			setState (STATE_SHOP_MENU);
		} else if (state == STATE_SHOP_SELL_ITEM_SELECT) {
			setState (STATE_SHOP_SELL_UNIT_SELECT);
		}
	}
}

/*
 * Builds and runs a quest chapter info panel: it fades its sprites in and out, shows up to two
 * reward icons with counts, and lets the player open reward details, an event web page or a
 * chapter detail message. CreateObject instantiates the prefab and calls Init, which caches child
 * sprites, adds tap colliders and creates the detail messages and count labels. SetData must then
 * fill the panel before SetOpen is called. SetOpen and SetClose drive a small state machine that
 * Update advances with WaitTimeObject timers, and leaving END destroys the labels, the messages
 * and the object itself. Reward and web windows are shown behind a shared dim overlay that FadeIn
 * and FadeOut tween.
 */
using UnityEngine;
using System.Collections.Generic;

// タップすると開くウィンドウ
public class QuestSelectChapterInfoWindow2 : MonoBehaviour {
	/// <summary>
	/// Told when the main button toggles the chapter detail open or closed; event chapters never
	/// reach these calls.
	/// </summary>
	public interface EventListner {
		void OnEventDetailOpen();
		void OnEventDetailClose();
	}

	private enum SpIndex {
		PLATE,
		BUTTON,
		BUTTON_TEXT_STORY,
		BUTTON_TEXT_EVENT,
		BUTTON_TEXT_BACK,
		REWARD_ICON_1,
		REWARD_ICON_2,
	}

	private enum TextIndex {
		REWAED_NUM_1,
		REWAED_NUM_2,
	}

	/// <summary>
	/// Target icon size handed to Util.getTargetSizeSpriteScale in SetRewardSprite.
	/// </summary>
	private const float ICON_SIZE = 50f;

	/// <summary>
	/// Count labels are parented here under the global UI panel, not under this window, so
	/// FinishState(END) has to destroy them explicitly.
	/// </summary>
	private GameObject textLabelRoot = null;
	/// <summary>
	/// Shared dim overlay from the global UI panel; FadeIn tweens it to 0.7 alpha and FadeOut back
	/// to 0.
	/// </summary>
	private UI2DSprite nguiFade;
	/// <summary>
	/// Its active flag doubles as a 0.5 second tap lock for the main button.
	/// </summary>
	private GameObject buttonEffect;

	private Dictionary<SpIndex, SpriteRenderer> dicSp = new Dictionary<SpIndex, SpriteRenderer>();
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	private enum State {
		NONE,
		START,
		WAIT,
		END,
	}
	private State state;

	/// <summary>
	/// Set by StartState to 0.2s for START and 0.1s for END, matching the sprite fade durations;
	/// Update polls it.
	/// </summary>
	private WaitTimeObject waitTime;

	private QuestSelectDetailMessage2 detailMessage = null;
	private QuestSelectDetailMessageNextAppli nextAppliMessage = null;

	private EventListner listner;
	/// <summary>
	/// Flipped at the end of each accepted non-event tap, so it tracks whether the detail message
	/// is currently shown.
	/// </summary>
	private bool detailOpenFlg = false;

	/// <summary>
	/// Kept so the icon tap handlers can open the matching detail window later.
	/// </summary>
	private int rewardType1;
	private int rewardId1;
	private int rewardType2;
	private int rewardId2;

	/// <summary>
	/// FadeIn shows it at once, while FadeOut hides it only when its 0.3s tween finishes.
	/// </summary>
	private GameObject touchArea;

	/// <summary>
	/// 0 for main chapter data and 2 for event chapter data; OnButtonEventDetail branches on it.
	/// </summary>
	private int questType;
	/// <summary>
	/// -1 means no web page, and OpenWebWindow then does nothing.
	/// </summary>
	private int eventId = -1;
	private int questId = -1;

	/// <summary>
	/// Non-null only while that window is open; cleared by its onFinish handler or by
	/// StartState(END).
	/// </summary>
	private WeaponDetailWindow weaponDetailWindow;
	private ItemDetailWindow itemDetailWindow;
	private WebViewWindow webView;

	/// <summary>
	/// Passed to Instantiate; CreateObject keeps the resulting local values after reparenting, so
	/// this becomes the offset from the parent.
	/// </summary>
	private static readonly Vector3 INIT_POS = new Vector3(0f,-520f,-1f); // オブジェクトの初期位置


	/// <summary>
	/// Runs once from CreateObject; a second call would throw because Dictionary.Add rejects keys
	/// already present.
	/// </summary>
	private void Init( EventListner listner, GameObject touchArea ) {
		this.listner = listner;
		this.touchArea = touchArea;

		// SpriteRenderer のパーツ
		dicSp.Add( SpIndex.PLATE, transform.FindChild("PlateSp").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.BUTTON, transform.FindChild("ButtonSp").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.BUTTON_TEXT_STORY, transform.FindChild("ButtonTextStorySp").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.BUTTON_TEXT_EVENT, transform.FindChild("ButtonTextEventSp").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.BUTTON_TEXT_BACK, transform.FindChild("ButtonTextBackSp").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.REWARD_ICON_1, transform.FindChild("RewardIcon1").gameObject.GetComponent<SpriteRenderer>() );
		dicSp.Add( SpIndex.REWARD_ICON_2, transform.FindChild("RewardIcon2").gameObject.GetComponent<SpriteRenderer>() );

		// Must be found before CreateText runs below, since the labels are created under it.
		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild( "ChapterContainerTextRoot" ).gameObject;

		buttonEffect = transform.FindChild( "ButtonEffect" ).gameObject;

		// 初期設定
		foreach( SpriteRenderer spRenderer in dicSp.Values ) {
			SetAlphaSpRender( spRenderer, 0f );
		}

		var spButton = dicSp[SpIndex.BUTTON];
		var collider2D = spButton.gameObject.AddComponent<BoxCollider2D>();
		collider2D.size = new Vector2(333.3333f, 99.99999f);
		// The main button stays untappable until the fade-in finishes and FinishState(START)
		// enables it.
		collider2D.enabled = false;
		var listener = MyEventListener.Get( spButton.gameObject );
		listener.onUp = OnButtonEventDetail;

		var icon1Button = dicSp[SpIndex.REWARD_ICON_1];
		collider2D = icon1Button.gameObject.AddComponent<BoxCollider2D>();
		collider2D.size = new Vector2(60f,60f);
		listener = MyEventListener.Get( icon1Button.gameObject );
		listener.onUp = OnButtonRewardIcon1;

		var icon2Button = dicSp[SpIndex.REWARD_ICON_2];
		collider2D = icon2Button.gameObject.AddComponent<BoxCollider2D>();
		collider2D.size = new Vector2(60f,60f);
		listener = MyEventListener.Get( icon2Button.gameObject );
		listener.onUp = OnButtonRewardIcon2;

		// Both messages and the labels must exist before SetData, which fills them.
		detailMessage = QuestSelectDetailMessage2.CreateObject( this.gameObject );

		// NEXTキャラ出現メッセージ
		nextAppliMessage = QuestSelectDetailMessageNextAppli.CreateObject( this.gameObject, touchArea );

		CreateText();

		nguiFade = GlobalData.Get().uiPanel.transform.FindChild( "fade" ).gameObject.GetComponent<UI2DSprite>();

		gameObject.SetActive( true );

		state = State.NONE;

		return;
	}

	//フレーム更新
	void Update () {
		// NONE and WAIT have no timed exit; WAIT lasts until SetClose, and END moves to NONE only
		// after its timer.
		switch( state ) {
		case State.START:
			if( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
			break;
		case State.WAIT:
			break;
		case State.END:
			if( waitTime.checkWaitTime() ) {
				SetState( State.NONE );
			}
			break;
		default:
			break;
		}

		return;
	}

	//ステイトの切り替え
	private void SetState( State nextState ) {
		// FinishState sees the old state and StartState the new one. For example, SetOpen from
		// NONE finishes nothing, then START hides the labels, disables the colliders and starts
		// the 0.2s fade.
		FinishState( nextState );

		state = nextState;

		StartState();
		return;
	}

	//指定ステイトの終了処理
	private void FinishState( State nextState ) {
		switch( state ) {
		case State.START:
			// Labels and colliders come on only after the fade-in, so taps during the fade are
			// ignored.
			SetTextActive( true );
			SetColliderEnable( true );
			break;
		case State.WAIT:
			break;
		case State.END:
			// Reached when Update moves END to NONE; Unity defers Destroy to the end of the frame,
			// so the rest of SetState still runs.
			detailMessage.SetDestroy();
			nextAppliMessage.SetDestroy();
			foreach( NGUILabel label in dicText.Values ) {
				GameObject.Destroy( label.gameObject );
			}
			dicText.Clear();
			GameObject.Destroy( this.gameObject );
			break;
		default:
			break;
		}
		return;
	}
	
	//指定ステイトの開始処理
	private void StartState() {
		switch( state ) {
		case State.START:
			SetTextActive( false );
			SetColliderEnable( false );
			foreach( SpriteRenderer spRenderer in dicSp.Values ) {
				var tween = MyTween.Add( spRenderer.gameObject, 0.2f, 0f, MyTween.Loop.ONCE );
				tween.Fade( 1f );
			}
			waitTime = WaitTimeObject.startTime(0.2f);
			break;
		case State.WAIT:
			break;
		case State.END:
			SetTextActive( false );
			// The onFinish handlers are cleared before SetEnd so their field resets do not run
			// while this window is being torn down; the fields are nulled and the dim faded out here instead.
			if( weaponDetailWindow != null || itemDetailWindow != null || webView != null ) {
				// A single FadeOut covers whichever of the three windows are open.
				FadeOut();
			}
			if( weaponDetailWindow != null ) {
				weaponDetailWindow.onFinish = null;
				weaponDetailWindow.SetEnd();
				weaponDetailWindow = null;
			}
			if( itemDetailWindow != null ) {
				itemDetailWindow.onFinish = null;
				itemDetailWindow.SetEnd();
				itemDetailWindow = null;
			}
			if( webView != null ) {
				webView.onFinish = null;
				webView.Close();
				webView = null;
			}
			// This 0.1s fade matches the 0.1s timer set below, after which Update destroys the
			// window.
			foreach( SpriteRenderer spRenderer in dicSp.Values ) {
				var tween = MyTween.Add( spRenderer.gameObject, 0.1f, 0f, MyTween.Loop.ONCE );
				tween.Fade( 0f );
			}
			detailMessage.SetEnd();
			nextAppliMessage.SetEnd();
			waitTime = WaitTimeObject.startTime(0.1f);
			break;
		default:
			break;
		}

		return;
	}

	private void CreateText() {
		NGUILabel text = null;
		// Labels are placed from the window's world position at this moment: the first at x-48 and
		// the second at x+16, both at y-10. They are not children of the window, so they do not
		// follow it if it moves later.
		Vector3 pos = transform.position;

		text = NGUILabel.CreateObject( textLabelRoot, string.Empty , pos.x - 48f, pos.y - 10f, 4 );
		text.setFontSize( 16 );
		text.setHeight( 16 );
		text.setWidth( 50 );
		text.setFontColor( NGUILabel.FontColor.NORMAL );
		text.setEffectOutline( Color.black );
		text.gameObject.SetActive( false );
		dicText.Add( TextIndex.REWAED_NUM_1, text );

		text = NGUILabel.CreateObject( textLabelRoot, string.Empty, pos.x + 16f, pos.y - 10f , 4 );
		text.setFontSize( 16 );
		text.setHeight( 16 );
		text.setWidth( 50 );
		text.setFontColor( NGUILabel.FontColor.NORMAL );
		text.setEffectOutline( Color.black );
		text.gameObject.SetActive( false );
		dicText.Add( TextIndex.REWAED_NUM_2, text );
	}

	/// <summary>
	/// Changes only the alpha and keeps the RGB of the sprite's current color.
	/// </summary>
	private void SetAlphaSpRender( SpriteRenderer spRenderer, float alpha ) {
		var color = spRenderer.color;
		color.a = alpha;
		spRenderer.color = color;
	}

	private void FadeIn() {
		touchArea.SetActive( true );
		var tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 0.7f );
	}
	
	private void FadeOut() {
		var tween = MyTween.Add( nguiFade.gameObject, 0.3f, 0f, MyTween.Loop.ONCE );
		tween.FadeUIWidget( 0f );
		tween.OnFinish += delegate() {
			touchArea.SetActive( false );
		};
	}

	// テキストのアクティブ切り替え
	private void SetTextActive( bool active ) {
		foreach( NGUILabel text in dicText.Values ) {
			text.gameObject.SetActive( active );
		}
	}
	

	/// <summary>
	/// 報酬が武器かアイテムならそれぞれの詳細ウィンドウを開きます
	/// </summary>
	/// <param name="rewardType">武器、アイテムなど</param>
	/// <param name="rewardId">武器なら武器ID アイテムならアイテムID</param>
	private void OpenDetailWindow( int rewardType, int rewardId )
	{
		// Only weapon (1) and item (2) rewards have a detail window; coin, gold, EXP or any other
		// type opens nothing.
		switch( rewardType ) {
		case 1:
			{
				FadeIn();
				this.weaponDetailWindow = WeaponDetailWindow.CreateObject(true, false);
				weaponDetailWindow.SetData(rewardId, -1);
				weaponDetailWindow.SetStart();
				// Clearing the field here lets StartState(END) skip windows that are already
				// closed.
				weaponDetailWindow.onFinish += delegate(){
					FadeOut();
					weaponDetailWindow = null;
				};
			}
			break;
		case 2:
			{
				FadeIn();
				this.itemDetailWindow = ItemDetailWindow.CreateObject(true, false);
				itemDetailWindow.SetData(rewardId, -1);
				itemDetailWindow.SetStart();
				itemDetailWindow.onFinish += delegate(){
					FadeOut();
					itemDetailWindow = null;
				};
			}
			break;
		}
	}

	private void OpenWebWindow()
	{
		// Only event chapter data sets eventId, so story chapters never open a page. An open view
		// is closed and replaced, and eventId 12 gives the base URL followed by
		// "WebView/Event/12/index.html" in an 800×560 window.
		if( this.eventId != -1 ) {
			FadeIn();
			if (webView != null) {
				webView.Close ();
				webView = null;
			}
			webView = WebViewWindow.CreateObject(DefineData.GetPostUrlWeb() + "WebView/Event/" + eventId + "/index.html", 800, 560, true);
			webView.onFinish += delegate(){
				FadeOut();
				webView = null;
			};
			webView.Open();
		}
	}

	// 表示データの設定
	public void SetData( QuestMainMasterData.ChapterData questData ) {
		// Needs Init to have run, because it fills dicSp, dicText and detailMessage.
		questType = 0;
		questId = questData.id;
		this.eventId = -1;
		SetData(
			questData.rewardType1, questData.rewardId1, questData.rewardNum1,
			questData.rewardType2, questData.rewardId2, questData.rewardNum2 );

		detailMessage.SetData( questData );

		dicSp[SpIndex.BUTTON_TEXT_STORY].gameObject.SetActive( true );
		dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( false );
		return;
	}
	
	// 表示データの設定
	public void SetData( QuestEventMasterData.ChapterData questData ) {
		questType = 2;
		questId = questData.id;
		// The event chapter id doubles as the web page id used by OpenWebWindow.
		this.eventId = questData.id;
		SetData(
			questData.rewardType1, questData.rewardId1, questData.rewardNum1,
			questData.rewardType2, questData.rewardId2, questData.rewardNum2 );

		detailMessage.SetData( questData );

		dicSp[SpIndex.BUTTON_TEXT_EVENT].gameObject.SetActive( true );
		dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( false );
		return;
	}

	private void SetData( int rewardType1, int rewardId1, int rewardNum1, int rewardType2, int rewardId2, int rewardNum2 ) {
		// 報酬アイコンの差し替え
		this.rewardType1 = rewardType1;
		this.rewardId1 = rewardId1;
		this.rewardType2 = rewardType2;
		this.rewardId2 = rewardId2;

		SetRewardSprite( dicSp[SpIndex.REWARD_ICON_1], null, dicText[TextIndex.REWAED_NUM_1], rewardType1, rewardId1, rewardNum1 );
		SetRewardSprite( dicSp[SpIndex.REWARD_ICON_2], null, dicText[TextIndex.REWAED_NUM_2], rewardType2, rewardId2, rewardNum2 );
	}

	/// <summary>
	/// Types 1 and 2 look up master data for their icon, types 3–5 load fixed sprites, and any
	/// other type leaves the sprite null. With a sprite, the icon is scaled to ICON_SIZE and the
	/// collider is divided by that scale so the tap area stays 60×60 on screen; a scale of 0.5
	/// gives a 120×120 local collider. A count of 3 shows "x3", while 1 or less shows nothing. A
	/// null sprite blanks the label and leaves the earlier scale and collider unchanged.
	/// </summary>
	private void SetRewardSprite( SpriteRenderer spRenderer, SpriteRenderer spFrameRenderer, NGUILabel label, int type, int id, int num ) {
		Sprite sprite = null;
		switch( type ) {
		case 1:
			{
				WeaponMasterData.Data data = WeaponMasterData.Get( id );
				sprite = WeaponMasterData.GetIconSprite( data.weaponType, data.imageId );
			}
			break;
		case 2:
			{
				ItemMasterData.Data data = ItemMasterData.Get( id );
				sprite = ItemMasterData.GetIconSprite( data.imageId );
			}
			break;
		case 3:
			sprite = Resources.Load<Sprite>("Sprites/ItemIcon/coin_icon");
			break;
		case 4:
			sprite = Resources.Load<Sprite>("Sprites/ItemIcon/gold_icon");
			break;
		case 5:
			sprite = Resources.Load<Sprite>("Sprites/ItemIcon/EXP_icon");
			break;
		}
		
		spRenderer.sprite = sprite;
		if( sprite != null ) {
			float scale = Util.getTargetSizeSpriteScale( sprite, ICON_SIZE );
			spRenderer.transform.localScale = Vector3.one * scale;

			// タッチ判定のサイズの調整
			BoxCollider2D collider = spRenderer.GetComponent<BoxCollider2D>();
			collider.size = new Vector2(60f, 60f) / scale;

			if( num > 1 ) {
				label.setText( "x" + num );
			} else {
				label.setText( string.Empty );
			}
		} else {
			label.setText( string.Empty );
		}
	}

	// コライダーを有効、無効にする
	public void SetColliderEnable( bool enable ) {
		// Reads the BoxCollider2D components that Init added to these three sprites.
		dicSp[SpIndex.BUTTON].gameObject.collider2D.enabled = enable;
		dicSp[SpIndex.REWARD_ICON_1].gameObject.collider2D.enabled = enable;
		dicSp[SpIndex.REWARD_ICON_2].gameObject.collider2D.enabled = enable;
	}

	// 開く処理開始
	public void SetOpen() {
		SetState( State.START );
	}

	// 閉じる処理開始
	public void SetClose() {
		SetState( State.END );
	}

	// オブジェクトの作成
	public static QuestSelectChapterInfoWindow2 CreateObject( GameObject parent, EventListner listner, GameObject touchArea ) {
		string path = "Prefabs/SceneQuestSelect/QuestSelectChapterInfoWindow2";
		// Instantiating without a parent and then restoring the local values after reparenting
		// puts INIT_POS, the rotation and the scale relative to the parent.
		GameObject go = ( GameObject ) Object.Instantiate( Resources.Load( path ), INIT_POS, parent.transform.localRotation );
		Vector3 pos = go.transform.localPosition;
		Quaternion rot = go.transform.localRotation;
		Vector3 sca = go.transform.localScale;
		go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = rot;
		go.transform.localScale = sca;

		QuestSelectChapterInfoWindow2 selectWindow = go.GetComponent<QuestSelectChapterInfoWindow2>();
		selectWindow.Init( listner, touchArea );

		return selectWindow;
	}

	public void OnButtonEventDetail( GameObject go ) {
		// Taps are ignored while the effect is showing, which Util.DelaySetActive hides after
		// 0.5s.
		if( buttonEffect.activeSelf ) {
			return;
		}

		// SE再生
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}

		buttonEffect.SetActive( true );
		StartCoroutine( Util.DelaySetActive( buttonEffect, false, 0.5f ) );
		// イベントの場合は詳細windowは開かない
		if(questType == 2){
			OpenWebWindow();
			return;
		} else if( DefineData.FLAG_OPEN_NEXT_CODE == 1 && questType == 0 && questId == 7 ) { //ストーリーかつ7話
			if( detailOpenFlg ) {
				if( listner != null ) {
					listner.OnEventDetailClose();
				}
				// ボタンテキストの切り替え
				dicSp[SpIndex.BUTTON_TEXT_STORY].gameObject.SetActive( true );
				dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( false );
				nextAppliMessage.SetEnd();
			} else {
				if( listner != null ) {
					listner.OnEventDetailOpen();
				}
				// ボタンテキストの切り替え
				dicSp[SpIndex.BUTTON_TEXT_STORY].gameObject.SetActive( false );
				dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( true );
				nextAppliMessage.SetStart();
			}
		} else {
			if( detailOpenFlg ) {
				if( listner != null ) {
					listner.OnEventDetailClose();
				}
				// ボタンテキストの切り替え
				dicSp[SpIndex.BUTTON_TEXT_STORY].gameObject.SetActive( true );
				dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( false );
				detailMessage.SetEnd();
			}
			else {
				if( listner != null ) {
					listner.OnEventDetailOpen();
				}
				// ボタンテキストの切り替え
				dicSp[SpIndex.BUTTON_TEXT_STORY].gameObject.SetActive( false );
				dicSp[SpIndex.BUTTON_TEXT_BACK].gameObject.SetActive( true );
				detailMessage.SetStart();
			}
		}
		// One flip covers both toggle branches, so the next tap takes the opposite path.
		detailOpenFlg = !detailOpenFlg;
	}

	/// <summary>
	/// Uses the reward stored by the last SetData call; the tapped object is not used.
	/// </summary>
	private void OnButtonRewardIcon1( GameObject go )
	{
		OpenDetailWindow( rewardType1, rewardId1 );
	}

	private void OnButtonRewardIcon2( GameObject go )
	{
		OpenDetailWindow( rewardType2, rewardId2 );
	}
}

/*
 * Builds a button from a prefab loaded from Resources, with its caption either a sprite picked by
 * the text-type enum or a separate outlined text label. A small timed state machine then animates
 * it. Callers create it with CreateObject and call Open, which fades and stretches it in over 0.3
 * s. Decision or Cancel normally fade it out over 0.1 s, after which the button and its label
 * destroy themselves. Update polls the shared waitTime each frame, advancing OPEN_WAIT→OPEN→WAIT
 * and CLOSE_WAIT→CLOSE→NONE. The positive flag picks the sprite, frame width, scale factor, font
 * size and decision effect.
 */
using UnityEngine;

public class CommonButton : MonoBehaviour {

	/// <summary>
	/// These two effect sprites sit under select/buttonEffect, and setSortingOrder shifts them by
	/// the same offset as the button sprites so the layering stays together.
	/// </summary>
	private SpriteRenderer buttonEffect_4;
	private SpriteRenderer buttonEffect_0;

	/// <summary>
	/// Each value except NONE is also the caption sprite's asset name, formatted to three digits in
	/// Init: CANCEL (2) loads "002" and ALL_REPAIR (953) loads "953" from Sprites/Text. NONE means
	/// the caption comes from a string label instead.
	/// </summary>
	public enum ButtonTextType
	{
		NONE = -1,
		CANCEL = 2,
		NEXT = 23,
		BACK = 39,

		STORAGE_SORT = 203,			//ストレージ並び順

		SORT_ASC = 302,				//昇順			
		SORT_DESC = 303,			//降順
	
		FILTER_NONE_CLEAR = 304,	//条件なし表示
		FILTER_UNLOCK = 305,		//未ロック表示
		FILTER_LOCK = 306,			//ロック表示
		FILTER_CLEAR = 307,			//クリアアイテム表示
		FILTER_NEW = 308,			//未収得アイテム表示
		FILTER_NONE_NEW = 309,		//発見済アイテム表示
		FILTER_ALL = 310,			//全件表示

		EQUIP_CHANGE = 200,			//着替える
		EQUIP_EXCHANGE = 201,		//交換する
		EQUIP_STORAGE = 202,		//ストレージ

		QUEST = 300,				//クエスト
		QUEST_DELIVERY = 301,		//クエストカウンター

		ITEM_SHOP_BUY = 400,		//アイテムショップ購入
		ITEM_SHOP_SELL = 401,		//アイテムショップ売却
		ITEM_SHOP_SELL_EXEC = 403,	//アイテムショップ売却　売却金ダイアログから

		WEAPON_REPAIR = 500,			//修理
		WEAPON_STRENGTH = 501,		//武器
		WEAPON_STRENGTH_2 = 502,	//強化へ
		WEAPON_BREAK = 503,			//交換へ

		ITEM_HUNT = 600,			//よろず屋
		ITEM_HUNT_INFO = 601,		//よろず屋　掲示板
		ITEM_HUNT_UP_TO_YOU = 602,	//よろず屋　あとはアナタだぜ
		ITEM_HUNT_SELECT = 603,		//よろず屋　選んできますかい？
		ITEM_HUNT_EXEC = 604,		//よろず屋　選んできますかい？はい
		ITEM_HUNT_BIG_NEWS = 605,	//　メインメッセージ
		ITEM_HUNT_LIST = 606,		//よろず屋　リスト
		ITEM_HUNT_PICK_UP = 607,	//よろず屋　ピックアップ

		CLASS_CHANGE = 700,			//クラスチェンジ

		EVOLUTION = 701,			//進化へ

		/// <summary>
		/// アイテム交換ボタン
		/// </summary>
		CHANGE_ITEM = 702,	
		/// <summary>
		/// TOP画面 課金ボタン
		/// </summary>
		GOLD_BUY = 800,

		/// <summary>
		/// ゲーム内アイテム課金ボタン
		/// </summary>
		GOLD_ITEM_BUY = 801,


		AP_RECOVERY = 802,				//APを回復する ボタン
		STRAGE_EXTEND = 803,			//所持数を増やす ボタン

		UNIT_MAX_EXTEND = 804,			//最大数を増やす ボタン

		GOLD_CHECK = 805,				//無償、有償の割合 ボタン

		INHERITING = 914,		//継承
		ALL_REPAIR = 953,		//一括修理
	}

	/// <summary>
	/// Negative buttons draw their sprite at 0.8 of the requested scale but use a larger base font
	/// (34 against 28).
	/// </summary>
	public const float DEFAULT_POSITIVE_SCALE = 1f;
	public const float DEFAULT_NEGATIVE_SCALE = 0.8f;
	private const int DEFAULT_POSITIVE_FONT_SIZE = 28;
	private const int DEFAULT_NEGATIVE_FONT_SIZE = 34;
	private const float DEFAULT_EFFECT_SCALE = 1.375f;

	// 属性
	private enum State
	{
		NONE,
		OPEN_WAIT,		//オープン前ウェイト
		OPEN,			//オープン中
		WAIT,			//ボタン表示中
		CLOSE_WAIT,		//クローズ前ウェイト
		CLOSE,			//クローズ中
	};

	// メンバ変数
	private State state = State.NONE;
	/// <summary>
	/// One timer is shared by every timed state. Open, Decision and Cancel set it before entering a
	/// *_WAIT state, and StartState replaces it on entering OPEN or CLOSE.
	/// </summary>
	private WaitTimeObject waitTime;
	/// <summary>
	/// Only positive buttons assign this, so on negative ones SelectEffect does nothing and
	/// SetButtonScale skips it.
	/// </summary>
	private GameObject buttonEffect = null;				// コモンボタンのエフェクト用
	private bool positiveFlg = true;					// ポジディブボタンならTrue

	public SpriteRenderer buttonSp
	{
		get;
		protected set;
	}
	public SpriteRenderer buttonTextSp
	{
		get;
		protected set;
	}
	public NGUILabel textLabel
	{
		get;
		protected set;
	}	

	public static CommonButton CreateObject(GameObject parent, string buttonStr, float posX, float posY, bool positiveFlg = true)
	{
		CommonButton commonButton = _CreateOcject(parent, posX, posY);
		commonButton.Init(ButtonTextType.NONE, buttonStr, positiveFlg);
		return commonButton;
	}
	
	public static CommonButton CreateObject(GameObject parent, ButtonTextType buttonTextType, float posX, float posY, bool positiveFlg = true)
	{
		CommonButton commonButton = _CreateOcject(parent, posX, posY);
		commonButton.Init(buttonTextType, string.Empty, positiveFlg);
		return commonButton;
	}
	
	/// <summary>
	/// The new object has no parent yet, so its local values equal the world values passed in.
	/// Writing them back after reparenting makes (posX, posY, -3) relative to parent and keeps the
	/// prefab scale from being changed by the parent's scale.
	/// </summary>
	private static CommonButton _CreateOcject(GameObject parent, float posX, float posY)
	{
		string path = "Prefabs/Common/CommonButton";
    	GameObject cObj = (GameObject)Instantiate(Resources.Load(path), new Vector3(posX, posY, -3), parent.transform.localRotation);
        Vector3 prefab_pos       = cObj.transform.localPosition;
        Quaternion prefab_rotate = cObj.transform.localRotation;
        Vector3    prefab_scale  = cObj.transform.localScale;
        cObj.transform.parent = parent.transform;
        cObj.transform.localPosition = prefab_pos;
        cObj.transform.localRotation = prefab_rotate;
        cObj.transform.localScale    = prefab_scale ;
        return cObj.GetComponent<CommonButton>();
	}
	
	private void Init(ButtonTextType buttonTextType, string buttonStr, bool positiveFlg)
	{
		this.positiveFlg = positiveFlg;

		// ボタン文字生成
		if (!string.IsNullOrEmpty(buttonStr))
		{
			Vector3 pos = transform.localPosition;
			// The label is created under the global UI panel, 4 units below the button's local
			// position, not as a child of the button. It does not follow the button's transform,
			// so FinishState destroys it separately, and it stays hidden until OPEN finishes.
			textLabel = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, buttonStr, pos.x, pos.y - 4);
			textLabel.setFontColor(Color.white);
			textLabel.setEffectOutline(Color.black);
			TextActive(false);
		}
		
		// ボタンエフェクト
		Transform selectObj = transform.FindChild("select").FindChild("buttonEffect");

		buttonEffect_4 = selectObj.FindChild("button effect_4").GetComponent<SpriteRenderer>();
		buttonEffect_0 = selectObj.FindChild("button effect_0").GetComponent<SpriteRenderer>();

		// ボタン画像
		if (buttonTextType != ButtonTextType.NONE)
		{
			buttonTextSp = transform.FindChild("ButtonTextSp").gameObject.GetComponent<SpriteRenderer>();
			string path = string.Format("{0:D3}", (int)buttonTextType);
			Sprite textSp = AssetBundleManager.instance.LoadResource<UnityEngine.Sprite>("Sprites/Text", path, ".png", true);
			buttonTextSp.sprite = textSp;
		}
		else
		{
			buttonTextSp = null;
		}
		if (positiveFlg)
		{
			buttonSp = transform.FindChild("ButtonPositiveSp").gameObject.GetComponent<SpriteRenderer>();
			// The selection frame is stretched wider for positive buttons (1.92) than for negative
			// ones (1.7).
			Util.set_scale(selectObj.gameObject, 1.92f,1.20f);
			buttonEffect = transform.FindChild ("button effect A decision").gameObject;
		}
		else
		{	
			buttonSp = transform.FindChild("ButtonNegativeSp").gameObject.GetComponent<SpriteRenderer>();
			Util.set_scale(selectObj.gameObject, 1.7f,1.20f);
		}
		// This must come after buttonSp and buttonEffect are assigned, because SetButtonScale
		// reads them.
		SetButtonScale(DEFAULT_POSITIVE_SCALE);

		state = State.NONE;
	}
	
	/// <summary>
	/// Only the timed states advance. WAIT holds until Decision or Cancel is called, and NONE does
	/// nothing.
	/// </summary>
	void Update () {
	// 状態の更新
	
		if( state == State.OPEN_WAIT ) 
		{ // オープン待ち
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.OPEN );
			}
		} 
		else if( state == State.OPEN ) 
		{ // オープン中
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.WAIT );
			}
		} 
		else if( state == State.WAIT ) 
		{ // 待機中
		}
		else if( state == State.CLOSE_WAIT ) 
		{ // クローズ待ち
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.CLOSE );
			}
		} 
		else if( state == State.CLOSE ) 
		{ // クローズ中
			if( waitTime.checkWaitTime() ) 
			{
				SetState( State.NONE );
			}
		}
	}
	
	/// <summary>
	/// The order matters. FinishState still sees the old state, so leaving OPEN shows the label and
	/// leaving CLOSE destroys the object. Only then does StartState act on the new one.
	/// </summary>
	private void SetState( State nextState ) 
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// Leaving CLOSE happens only when Update moves to NONE after the close timer, so destruction
	/// waits for the 0.1 s fade.
	/// </summary>
	private void FinishState( State nextState ) 
	{
		if( state == State.OPEN ) 
		{ // オープン中の終了時
			TextActive(true);
		}
		else if( state == State.WAIT ) 
		{ // 待機中の終了時
		}
		else if( state == State.CLOSE ) 
		{ // クローズ中の終了時
			// テキスト削除
			if (textLabel != null)
			{
				Destroy(textLabel.gameObject);
			}
			// ボタン削除
			Destroy(gameObject);
		}
	}
	
	private void StartState() 
	{
		if( state == State.OPEN ) 
		{ // オープン中の開始時
			// Width is collapsed to 0, then tweened back to the stored scale while alpha goes from
			// 0 to 1 over 0.3 s. The timer uses the same 0.3 s, so OPEN ends as the tween does.
			buttonSp.gameObject.SetActive(true);
			Vector3 scale = buttonSp.transform.localScale;
			Vector3 s = scale; s.x =  0;
			buttonSp.transform.localScale = s;
			MyTween tween = MyTween.Add(buttonSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
			tween.Fade(0, 1, null);
			tween.Scale(scale, null);
			if (buttonTextSp != null)
			{
				buttonTextSp.gameObject.SetActive(true);
				scale = buttonTextSp.transform.localScale;
				s = scale; s.x =  0;
				buttonTextSp.transform.localScale = s;
				tween = MyTween.Add(buttonTextSp.gameObject, 0.3f, 0, MyTween.Loop.ONCE);
				tween.Fade(0, 1, null);
				tween.Scale(scale, null);
			}
			waitTime = WaitTimeObject.startTime( 0.3f );
		}
		else if( state == State.WAIT ) 
		{ // 待機中の開始時
		}
		else if( state == State.CLOSE ) 
		{ // クローズ中の開始時
			TextActive(false);
			// The close tween targets the current scale, so only alpha changes during the 0.1 s.
			Vector3 scale = buttonSp.transform.localScale;
			MyTween tween = MyTween.Add(buttonSp.gameObject, 0.1f, 0, MyTween.Loop.ONCE);
			tween.Fade(1, 0, null);
			tween.Scale(scale, null);
			if (buttonTextSp != null)
			{
				scale = buttonTextSp.transform.localScale;
				tween = MyTween.Add(buttonTextSp.gameObject, 0.1f, 0, MyTween.Loop.ONCE);
				tween.Fade(1, 0, null);
				tween.Scale(scale, null);
			}
			waitTime = WaitTimeObject.startTime( 0.1f );
		}
	}

	void TextActive(bool active)
	{
		if (textLabel != null)
		{
			textLabel.gameObject.SetActive(active);
		}
	}
	
	/// <summary>
	/// The timer is set before SetState, so OPEN_WAIT has something to poll. For example, Open(0.5)
	/// holds for 0.5 s and then opens for 0.3 s, reaching WAIT after about 0.8 s.
	/// </summary>
	public void Open(float wait = 0) {
		if (wait > 0)
		{
			waitTime = WaitTimeObject.startTime(wait);
			SetState(State.OPEN_WAIT);
		}
		else
		{
			SetState(State.OPEN);
		}
	}
	/// <summary>
	/// With a wait, no sound plays and the button closes through CLOSE_WAIT regardless of
	/// _selfDestroy. Without one, the decision sound plays, and passing _selfDestroy as false
	/// leaves the state unchanged.
	/// </summary>
	public void Decision(float wait = 0, bool _selfDestroy = true) {
		if (wait > 0)
		{
			waitTime = WaitTimeObject.startTime(wait);
			SetState(State.CLOSE_WAIT);
		}
		else
		{
			if(GlobalData.Get().soundManager != null) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION);
			}
			if (_selfDestroy)
			{
				SetState(State.CLOSE);
			}
		}
	}
	/// <summary>
	/// The cancel sound plays only when seFlg is set and there is no wait.
	/// </summary>
	public void Cancel(float wait = 0, bool seFlg=false) {
		if (wait > 0)
		{
			waitTime = WaitTimeObject.startTime(wait);
			SetState(State.CLOSE_WAIT);
		}
		else
		{
			if(seFlg == true && GlobalData.Get().soundManager != null) {
				GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL);
			}
			SetState(State.CLOSE);
		}
	}
	
	/// <summary>
	/// This is true only after the opening animation has finished and before any close begins.
	/// </summary>
	public bool isWait()
	{
		return (state == State.WAIT);
	}

	public void SelectEffect()
	{
		if(buttonEffect!=null)
		{
			buttonEffect.SetActive(true);
			// The decision effect shows for 0.5 s.
			StartCoroutine(Util.DelaySetActive(buttonEffect, false, 0.5f));
		}	
	}
	
	/// <summary>
	/// The sprite object must carry a Collider2D.
	/// </summary>
	public void SetColliderEnable(bool enable) {
	    buttonSp.gameObject.collider2D.enabled = enable;
	}

	public void SetColor(Color color)
	{
		buttonSp.color = color;
		if (buttonTextSp != null)
		{
			buttonTextSp.color = color;
		}
	}

	public void SetButtonScale(float scale)
	{
		// With scale 1.5 on a negative button, the sprite becomes 0.8×1.5=1.2 and the font
		// ceil(34×1.5)=51. The label width becomes ceil(170×1.5)=255 and its height
		// ceil(39×1.5)=59, and a positive button's effect becomes 1.375×1.5=2.0625.
		buttonSp.transform.localScale = Vector3.one * (positiveFlg ? DEFAULT_POSITIVE_SCALE : DEFAULT_NEGATIVE_SCALE) * scale;
		if (buttonTextSp != null)
		{
			buttonTextSp.transform.localScale = Vector3.one * scale;
		}
		if (textLabel != null)
		{
			int fontSize = positiveFlg ? DEFAULT_POSITIVE_FONT_SIZE : DEFAULT_NEGATIVE_FONT_SIZE;
			textLabel.setFontSize(Mathf.CeilToInt(fontSize * scale));
			textLabel.setWidth(Mathf.CeilToInt(170 * scale));
			textLabel.setHeight(Mathf.CeilToInt((fontSize + 5) * scale));
		}
		if (buttonEffect != null)
		{
			buttonEffect.transform.localScale = Vector3.one * (DEFAULT_EFFECT_SCALE * scale);
		}
	}

	/// <summary>
	/// This adds to the current orders rather than setting them, so two calls with 5 shift
	/// everything by 10. The decision effect object is not adjusted.
	/// </summary>
	public void setSortingOrder(int _order)
	{
		buttonSp.sortingOrder += _order;
		if (buttonTextSp != null)
		{
			buttonTextSp.sortingOrder += _order;
		}
		buttonEffect_4.sortingOrder += _order;
		buttonEffect_0.sortingOrder += _order;
	}
}

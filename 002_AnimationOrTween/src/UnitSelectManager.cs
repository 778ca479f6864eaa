/*
 * Shows a paged grid of unit icons, three per row and fifteen per page. When enabled, storage and
 * garbage-chute buttons fill the first slots of page 0, and the player toggles entries as selected
 * up to a cap. CreateObject instantiates the prefab, parents it and calls Init, which sorts the
 * list, counts slots, computes the page count, wires the buttons and enters STATE_OPEN, which
 * builds the first page. Paging runs in two halves: setState starts a slide-out and a 0.3 s wait,
 * then Update rebuilds the page and slides the new one in. Icons report press, drag and release
 * back here; a release either turns the page or toggles a selection. Selection state
 * (selectUnitList, selectIconCount, the storage and garbage flags) survives page rebuilds, so
 * recreated icons show their selected label again.
 */
using UnityEngine;
using System.Collections.Generic;

//ユニット選択マネージャー
public class UnitSelectManager : MonoBehaviour
{
	//closeしているか
	private const int STATE_NON = 0x00;
	//初期化中
	private const int STATE_OPEN = 0x01;
	//待機中
	private const int STATE_WAIT = 0x02;
	//ＮＯＴアクション
	private const int STATE_LOCK = 0x03;
	//次のページ
	private const int STATE_PAGE_NEXT = 0x04;
	//前のページ
	private const int STATE_PAGE_BEFOR = 0x05;
	//ソートしてるよ，明示
	private const int STATE_SORT_SELECT_WINDOW = 0x06;
	//終了
	private const int STATE_CLOSE = 0x07;
	//描画タイプ
	public const int DRAW_TYPE_NORMAL = 0x00;
	//手持ちアイテム描画
	public const int DRAW_TYPE_HAND_ITEM = 0x01;
	//キャンプ用描画
	public const int DRAW_TYPE_CAMP = 0x02;
	//フェイバリット用
	public const int DRAW_TYPE_SHOP = 0x03;
	//ジョブチェンジ用
	public const int DRAW_TYPE_CLASS_CHANGE = 0x04;
	//進化用
	public const int DRAW_TYPE_EVOLUTION = 0x05;
	//装備用
	public const int DRAW_TYPE_EQUIP = 0x06;
	//武器修復用
	public const int DRAW_TYPE_REPAIR = 0x07;
	//CHANGEアイテム装備用
	public const int DRAW_TYPE_CHANGE_ITEM = 0x08;
	//ショップの選択（武器は装備できるか、アイテムは所持数を描画）
	public static class SelectMode
	{
		/// <summary>
		/// Aliases for draw types: ITEM_SHOP carries the value of DRAW_TYPE_EQUIP and ITEM that of
		/// DRAW_TYPE_SHOP, so passing either one selects that draw branch in createIcon and
		/// setState.
		/// </summary>
		public const int ITEM_SHOP = DRAW_TYPE_EQUIP;
		public const int ITEM = DRAW_TYPE_SHOP;
	}
	//座標幅
	private float baseX = -212f;
	/// <summary>
	/// Grid origin of the first slot. Init adds the caller's offsets to it, and createIcon steps
	/// right by 212 and down by 122 from here.
	/// </summary>
	private float baseY = 224f;
	//動作状態
	private int state = STATE_NON;
	//描画個体タイプ
	private int drawType = 0;
	//倉庫ボタンあり
	private bool storageFlag;
	//ごみ箱ボタンあり
	private bool garbageChuteFlag;
	//選択したユニット
	private UnitData selectUnitData;
	//選択したユニット
	private UnitSelectIcon selectUnitIcon;
	//倉庫を選択したよフラグ
	private bool selectStorageFlag = false;
	//ごみ箱を選択したよフラグ
	private bool selectGarbageChuteFlag = false;
	//選択しているボタンを解除後，選択っぽく復活させるよ
	private int selectButtonType = 3;
	//ユニット情報
	private UiUnitInfoWindow uiUnitInfoWindow;
	//ユニットオブジェクト
	private UnitObject infoUnitObject;
	//アイコンリスト
	private List<UnitSelectIcon> iconList;
	//storageSelectIcon
	private StorageSelectIcon storageSelectIcon;
	//storageSelectIcon
	private StorageSelectIcon garbageChuteSelectIcon;
	//編成可能ユニットをいれてね
	private List<UnitData> unitList;
	//選択してるユニットのリスト
	private List<UnitData> selectUnitList;
	//ユニットの数（倉庫とかいれるよ）
	private int unitCount = 0;
	//選択している数
	private int selectIconCount = 0;
	//選択数上限
	private int selectIconCountMax = 1;
	//１ページの数
	private int PAGE_DRAW_MAX = 15;
	//ページ
	private int page;
	//ページ数
	private int pageMax;
	/// <summary>
	/// Container of the page buttons, found in Init. Its localPosition anchors both page labels in
	/// reloadPageText, so Init must set it before the first reloadPageText call.
	/// </summary>
	private GameObject pageObject;
	//ページオブジェクト
	private GameObject pageLeftButton;
	//ページオブジェクト
	private GameObject pageRightButton;
	//ページオブジェクト
	private GameObject pageLeftButtonDecision;
	//ページオブジェクト
	private GameObject pageRightButtonDecision;
	//ページ表示ラベル
	private NGUILabel pageLabelTitle;
	//ページ表示ラベル
	private NGUILabel pageLabelNum;
	/// <summary>
	/// Reassigned in Init to the prefab child. Every icon is created under it, and it slides
	/// horizontally with nguiLabelParent during drags and page changes.
	/// </summary>
	public GameObject unitIconParent;
	//NGUIのやつ無理やり持ってきてね
	public GameObject nguiLabelParent;
	/// <summary>
	/// Set once the summed horizontal drag since the last press reaches 15 in either direction.
	/// From then on, drag deltas move both icon parents.
	/// </summary>
	private bool dragFlg;
	/// <summary>
	/// Sum of x deltas since the last press; the click handlers reset it. On release, a value below
	/// -100 turns to the next page and one above 100 turns to the previous page.
	/// </summary>
	private float dragValue;
	/// <summary>
	/// Its collider is disabled while the sort window is open and re-enabled in unitSortSelect, so
	/// the sort window cannot be opened twice.
	/// </summary>
	private BoxCollider2D unitSortButton;
	//ユニット一覧の整列ボタン
	private UnitSortSelectWindow unitSortSelectWindow;
	//NGUIのフェイドアウトだよ
	private NGUIFadeObject nguiFade;
	//ソート番号
	private int sortId;
	//待機タイム
	private WaitTimeObject waitTime;

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		// STATE_OPEN lasts one frame. setState(STATE_OPEN) has already built the page, so the next
		// Update only releases input by entering STATE_WAIT.
		if (state == STATE_OPEN) {
			setState(STATE_WAIT);
		}else if (state == STATE_PAGE_NEXT) {
			// waitTime was started in setState with the 0.3 s slide-out length. Until it reports
			// done, the old page stays in place and the state stays locked out of input.
			if (waitTime.checkWaitTime()) {
				pageChange(1);
				//タイムスタート
				Util.set_x(unitIconParent, GlobalData.Get().screenWidth);
				Util.set_x(nguiLabelParent, GlobalData.Get().screenWidth);
				MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
				MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
				setState(STATE_WAIT);
			}		
		}else if (state == STATE_PAGE_BEFOR) {
			if (waitTime.checkWaitTime()) {
				pageChange(-1);
				//タイムスタート
				Util.set_x(unitIconParent, -GlobalData.Get().screenWidth);
				Util.set_x(nguiLabelParent, -GlobalData.Get().screenWidth);
				MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
				MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
				setState(STATE_WAIT);
			}	
		}
	}

	//初期化
	private void Init(float _x, float _y, List<UnitData > _unitList, bool _storageFlag, bool _garbageChuteFlag, int _drawType, int _page)
	{
		//座標設定
		baseX += _x;
		// The offsets are added to the field initialisers, so each instance gets the prefab base
		// position shifted by the caller's x and y.
		baseY += _y;

		//ユニットデータのリストを持つよ
		unitList = _unitList;
		//倉庫ボタンありの明示
		storageFlag = _storageFlag;
		//ごみ箱ボタンありの明示
		garbageChuteFlag = _garbageChuteFlag;
		//描画タイプ
		drawType = _drawType;
		//ユニットのソート
		unitSort(UserLegionData.Get().unitSortId);

		//ユニット一覧の数を取っておくよ
		unitCount = unitList.Count;

		//倉庫ボタンがあるよ！トラブル回避のため場所指定
		if(storageFlag){
			// Storage and garbage buttons each take a grid slot, so they count toward unitCount
			// and the page count. With 29 units and both buttons, unitCount is 31.
			unitCount += 1;
		}

		//ごみ箱ボタンがあるよ！トラブル回避のため場所指定
		if(garbageChuteFlag){
			unitCount += 1;
		}

		//ページ送りの情報とってくる
		pageObject = transform.FindChild("PageObject").gameObject;
		//ページ送りの情報とってくる
		pageLeftButton = pageObject.transform.FindChild("pageButtonLeft").gameObject;
		//ページ送りの情報とってくる
		pageRightButton = pageObject.transform.FindChild("pageButtonRight").gameObject;
		//ページ送りの情報とってくる
		pageLeftButtonDecision = pageObject.transform.FindChild("pageButtonLeftDecision").gameObject;
		//ページ送りの情報とってくる
		pageRightButtonDecision = pageObject.transform.FindChild("pageButtonRightDecision").gameObject;
		//げーむめいんにさわたす奴だよ
		MyEventListener.Get(pageLeftButton).onUp = onPageChangeLeft;
		// Only the visible page buttons get handlers. The Decision objects are just toggled in
		// setState as press feedback.
		MyEventListener.Get(pageRightButton).onUp = onPageChangeRight;

		//ユニットのアイコンを突っ込む親
		unitIconParent = transform.FindChild("unitIconParent").gameObject;
		//NGUILabelの親
		Transform findNguiLabelParent = GlobalData.Get().uiPanel.transform.FindChild("nguiLabelParent");
		//初期化済みか
		if (findNguiLabelParent == null) {
			//初期化
			nguiLabelParent = new GameObject("nguiLabelParent");
			//変形情報を記録
			Vector3 pos = nguiLabelParent.transform.localPosition;
			// Setting transform.parent in Unity keeps the world position. The local values are
			// saved before parenting and written back afterwards, so the new object ends up at the
			// local origin of uiPanel.
			Quaternion rot = nguiLabelParent.transform.localRotation;
			Vector3 sca = nguiLabelParent.transform.localScale;
			//親設定
			nguiLabelParent.transform.parent = GlobalData.Get().uiPanel.transform;
			//変形情報ぶちこみ
			nguiLabelParent.transform.localPosition = pos;
			nguiLabelParent.transform.localRotation = rot;
			nguiLabelParent.transform.localScale = sca;
		}else{
			//ローカル保存
			nguiLabelParent = findNguiLabelParent.gameObject;
		}
		//ユニット一覧のソートボタン
		unitSortButton = transform.FindChild("buttonUnitSort").GetComponent<BoxCollider2D>();
		//タッチ取得しておくで
		MyEventListener.Get(unitSortButton.gameObject).onUp = onUnitSort;

		//ページ格納
		page = _page;
		//ページのMAX値だよ
		if (drawType == DRAW_TYPE_CHANGE_ITEM) {
			// Pages cover only real slots. For example, unitCount 31 gives (31 - 1) / 15 + 1 = 3
			// pages, and 30 gives 29 / 15 + 1 = 2.
			pageMax = (unitCount - 1) / PAGE_DRAW_MAX  + 1;	
		}else if (drawType == DRAW_TYPE_REPAIR) {
			// Repair mode counts only units that need repair, plus the storage slot. The garbage
			// slot is left out of this count, and createIcon skips units that need no repair in
			// the same way.
			unitCount = 0;
			for (int i = 0; i < unitList.Count; ++i) {
				if (unitList[i].checkWeaponRepair()) {
					unitCount += 1;
				}
			}
			//倉庫ボタンがあるよ！トラブル回避のため場所指定
			if(storageFlag){
				unitCount += 1;
			}
			//ページの数計算だよ
			pageMax = (unitCount - 1) / PAGE_DRAW_MAX  + 1;
		}else{
			// Below the box capacity, pages are sized to the capacity so that empty slots are
			// shown. For example, boxUnitMax 40 and 10 units give 39 / 15 + 1 = 3 pages.
			if (unitCount < UserLegionData.Get().boxUnitMax.Value) {
				pageMax = (UserLegionData.Get().boxUnitMax.Value - 1) / PAGE_DRAW_MAX  + 1;	
			}else{
				pageMax = (unitCount - 1) / PAGE_DRAW_MAX  + 1;	
			}
		}
		//カウンターからっぽだよ
		selectIconCount = 0;
		//ページの数更新
		reloadPageText();

		//初期化状態へ
		setState(STATE_OPEN);
	}

	//動作状態切替
	private void setState(int _state)
	{
		//NGUIフェイドしてるはずだから手札に戻しておくで
		if (state == STATE_SORT_SELECT_WINDOW) {
			// Leaving the sort window fades out the dim overlay and drops the reference. This
			// check runs before state is overwritten, because it tests the state being left.
			if (nguiFade != null) {
				nguiFade.fadeOut(0.2f, 0.7f, 0f);
				nguiFade = null;
			}
		}	
		//状態変更
		state = _state;
		//初期化
		if (state == STATE_OPEN) {
			//初期化
			Util.set_x(unitIconParent, 0f);
			// Both parents return to x = 0, undoing any slide left over from a drag or page
			// change.
			Util.set_x(nguiLabelParent, 0f);
			//選択中のユニットをnullに
			selectUnitIcon = null;
			selectStorageFlag = false;
			//リストの初期化
			iconList = new List<UnitSelectIcon>();
			// New empty lists: a reopened manager starts with no icons and no selected units. The
			// pageChange(0) that follows draws the page stored by Init without moving it.
			selectUnitList = new List<UnitData>();
			//１P目を作成
			pageChange(0);
		//保留たち
		}else if (state == STATE_WAIT) {
		}else if (state == STATE_LOCK) {
		}else if (state == STATE_PAGE_NEXT) {
			//ページ切替移動
			MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(new Vector3(-GlobalData.Get().screenWidth, 0f), null);
			// The old page slides one screen width to the left. The rebuild happens in Update once
			// waitTime runs out.
			MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(new Vector3(-GlobalData.Get().screenWidth, 0f), null);
			//前ページのデシジョン開放
			if (pageRightButtonDecision.activeSelf) {
				// When the Decision object is already active, it is turned off first, so that
				// activating it always produces a fresh activation.
				pageRightButtonDecision.SetActive(false);
			}
			pageRightButtonDecision.SetActive(true);
			//タイムスタート
			waitTime = WaitTimeObject.startTime(0.3f * 1);
		}else if (state == STATE_PAGE_BEFOR) {
			//ページ切替移動
			MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(new Vector3(GlobalData.Get().screenWidth, 0f), null);
			MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(new Vector3(GlobalData.Get().screenWidth, 0f), null);
			//前ページのデシジョン開放
			if (pageLeftButtonDecision.activeSelf) {
				pageLeftButtonDecision.SetActive(false);
			}
			// Same off-then-on toggle for the left Decision object, so the press feedback replays
			// even on repeated taps.
			pageLeftButtonDecision.SetActive(true);
			//タイムスタート
			waitTime = WaitTimeObject.startTime(0.3f * 1);
		//ソートウィンドウ
		}else if (state == STATE_SORT_SELECT_WINDOW) {
			// Draw types with no branch here keep 0, and the value is passed to
			// UnitSortSelectWindow.CreateObject. Equip passes 1; camp, shop, change-item,
			// class-change and evolution pass 2.
			int tmpSortMax = 0;
			//武器整備
			if (drawType == DRAW_TYPE_EQUIP) {
				tmpSortMax = 1;
			//アイテムの場合は限定
			}else if(drawType == DRAW_TYPE_CAMP){
				tmpSortMax = 2;
			}else if(drawType == DRAW_TYPE_SHOP){
				tmpSortMax = 2;
			}else if(drawType == DRAW_TYPE_CHANGE_ITEM || drawType == DRAW_TYPE_CLASS_CHANGE || drawType == DRAW_TYPE_EVOLUTION){
				tmpSortMax = 2;
			}
			//ソートボタンは無効にしておく
			unitSortButton.enabled = false;
			//ソートウィンドウ生成
			unitSortSelectWindow = UnitSortSelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject, tmpSortMax);
			//メソッドを渡しておくよ
			unitSortSelectWindow.onFinish = unitSortSelect;
			//NGUIフェイドさんを作成
			nguiFade = NGUIFadeObject.CreateObject(GlobalData.Get().uiPanel.gameObject);
			// The overlay created here is faded out by setState when the state next changes away
			// from the sort window.
			nguiFade.fadeIn(0.3f, 0f, 0.7f);
		//終わり
		}else if (state == STATE_CLOSE) {
			//ユニット情報消しておくで
			if (uiUnitInfoWindow != null) {
				// Teardown order: the info window, both page labels (they live on uiPanel, not
				// under this object), the sort window with its callback cleared, all icons, and
				// finally this object.
				uiUnitInfoWindow.close();
				uiUnitInfoWindow = null;
			}
			//あたらしいやつ初期化
			if (pageLabelTitle != null) {
				Destroy(pageLabelTitle.gameObject);
				pageLabelTitle = null;
			}
			//あたらしいやつ初期化
			if (pageLabelNum != null) {
				Destroy(pageLabelNum.gameObject);
				pageLabelNum = null;
			}
			//ソートウィンドウ消しておくで
			if (unitSortSelectWindow != null) {
				// onFinish is cleared, so a closing sort window cannot call unitSortSelect on a
				// destroyed manager.
				unitSortSelectWindow.close();
				unitSortSelectWindow.onFinish = null;
				unitSortSelectWindow = null;
			}
			//アイコンを削除しておくで
			deleteIcon();
			//選択してるユニットのリストを減らしておくで
			selectUnitList.Clear();
			//自殺
			Destroy(gameObject);
		}
	}

	//静止時はストレージにユニットないとき毎回つくりなおすのでこれ呼んでね
	public static UnitSelectManager CreateObject(GameObject _parent, float _x, float _y, bool _storageFlag, bool _garbageChuteFlag, int _drawType = DRAW_TYPE_NORMAL, int _page = 0)
	{
		// Convenience overload that shows the legion's own unit list. That list is sorted in place
		// by Init.
		return CreateObject(_parent, _x, _y, UserLegionData.Get().getUnitList(), _storageFlag, _garbageChuteFlag, _drawType, _page);
	}

	//足りないとき生成
	public static UnitSelectManager CreateObject(GameObject _parent, float _x, float _y, List<UnitData> _unitList, bool _storageFlag, bool _garbageChuteFlag, int _drawType = DRAW_TYPE_NORMAL, int _page = 0)
	{
		string resName = "Prefabs/SceneCamp/UnitSelectManager";
		
		// The prefab is loaded from Resources each call, at z = -1 with the parent's local
		// rotation. The local transform is then restored after parenting, as in Init.
		GameObject gameObject = (GameObject)GameObject.Instantiate(Resources.Load(resName), new Vector3(0f, 0f, -1f), _parent.transform.localRotation);
		Vector3 pos = gameObject.transform.localPosition;
		Quaternion angle = gameObject.transform.localRotation;
		Vector3 scale = gameObject.transform.localScale;
		gameObject.transform.parent = _parent.transform;
		gameObject.transform.localPosition = pos;
		gameObject.transform.localRotation = angle;
		gameObject.transform.localScale = scale;
		
		UnitSelectManager unitSelectManager = (UnitSelectManager)gameObject.GetComponent("UnitSelectManager");
		// Init must run immediately after creation: Update, setState and the getters all rely on
		// the fields it fills.
		unitSelectManager.Init(_x, _y, _unitList, _storageFlag, _garbageChuteFlag, _drawType, _page);
		
		return unitSelectManager;
	}

	//一時停止
	public bool checkPause()
	{
		// True only in STATE_WAIT, the one state in which press, drag and release handlers act.
		if (state == STATE_WAIT) {
			return true;
		}
		return false;
	}

	//UIの描画
	public void setActive(bool _active)
	{
		//ページ数表示のやつ
		pageLabelTitle.gameObject.SetActive(_active);
		//ページ数表示のやつ
		pageLabelNum.gameObject.SetActive(_active);
		//アイコン消すで
		for (int i = 0; i < iconList.Count; ++i) {
			// Each icon is toggled through its own setActive, because icon labels live under
			// nguiLabelParent on uiPanel, outside this object.
			iconList[i].setActive(_active);
		}
		gameObject.SetActive(_active);
		//ユニット情報ウィンドウあるか
		if (_active) {
			//ユニットオブジェクトあったか
			if (infoUnitObject != null) {
				// On show, the info window is recreated only when infoUnitObject is set. On hide,
				// any open info window is closed.
				uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(gameObject, infoUnitObject, true, false, true);
				//前のUIに登録しておかないと動かないんだ・・・
				uiUnitInfoWindow.layerUp();
			}
		//消したっぽいから表示を消しておくで
		}else if (uiUnitInfoWindow != null) {
			uiUnitInfoWindow.close();
			uiUnitInfoWindow = null;
		}
	}

	//ユニット選択が終了したか
	public bool checkFinish()
	{
		// True only while state is STATE_NON.
		if (state == STATE_NON) {
			return true;
		}
		return false;
	}

	//CLOSEしての呼び出し
	public void close()
	{
		setState(STATE_CLOSE);
	}

	//完了通知
	public void setLock()
	{
		setState(STATE_LOCK);
	}
	//アイコン一覧の個数を輸出するよ
	public int getIconCounter()
	{
		// Slot count, not unit count. It includes the storage and garbage buttons, or in repair
		// mode the repairable units plus storage.
		return unitCount;
	}
	//ページを輸出する
	public int getPage()
	{
		return page;
	}
	//選択したユニットを取得する
	public UnitObject getSelectUnit()
	{
		if (selectUnitIcon == null) {
			return null;
		}else{
			// Points to the icon most recently added to the selection. Deselecting a unit does not
			// clear it; only a null release, initSelectState or reopening does.
			return selectUnitIcon.getUnitObject();
		}
	}
	//選択したユニットのアイコンを返すよ
	public UnitSelectIcon getSelectUnitIcon()
	{
		return selectUnitIcon;
	}
	//選択したストレージを返すよ
	public StorageSelectIcon getStorageSelectIcon()
	{
		return storageSelectIcon;
	}
	//倉庫を選択したかを返すよ
	public bool getSelectStorageFlag()
	{
		return selectStorageFlag;
	}
	//倉庫を選択したかを操作するよ
	public void setSelectStorageFlag(bool _flag)
	{
		selectStorageFlag = _flag;
	}
	//選択したごみ箱を返すよ
	public StorageSelectIcon getGarbageChuteSelectIcon()
	{
		return garbageChuteSelectIcon;
	}
	//ごみ箱を選択したかを返すよ
	public bool getSelectGarbageChuteFlag()
	{
		return selectGarbageChuteFlag;
	}
	//ごみ箱を選択したかを操作するよ
	public void setSelectGarbageChuteFlag(bool _flag)
	{
		selectGarbageChuteFlag = _flag;
	}
	//選択した人数を輸出するよ
	public int getSelectIconCount()
	{
		return selectIconCount;
	}
	//選択最高数設定するよ
	public void setSelectIconMax(int _max)
	{
		selectIconCountMax = _max;
	}

	//選択してるユニットの一覧欲しいってときに輸出するよ
	public List<UnitData> getSelectUnitDataList()
	{
		return selectUnitList;
	}

	//左に移動して欲しいよ
	public void onPageChangeLeft(GameObject _go)
	{
		//サウンドマネージャー見つかったか
		if (GlobalData.Get().soundManager != null) {
			//指定した音をならす
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
		// The sound plays even with a single page. Only the page turn is skipped.
		if (pageMax <= 1) return;
		setState(STATE_PAGE_BEFOR);
	}

	//右に移動して欲しいよ
	public void onPageChangeRight(GameObject _go)
	{
		//サウンドマネージャー見つかったか
		if (GlobalData.Get().soundManager != null) {
			//指定した音をならす
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
		}
		if (pageMax <= 1) return;
		setState(STATE_PAGE_NEXT);
	}

	//xにどんだけ移動したいか
	public void pageChange(int _nextPage)
	{
		//ページを移動して
		page += _nextPage;
		//マイナスのとき最後にもってくで
		if (page < 0) {
			// The page index wraps around. With pageMax 3, going back from page 0 gives 2, and
			// going forward from page 2 gives 3, which wraps to 0.
			page = pageMax - 1;
		}
		//最後より大きいので最初に持ってくで
		if (pageMax <= page) {
			page = 0;
		}
		//旗までは削除しておくで
		deleteIcon();
		//アイコン更新しておくで
		createIcon(page);
		//ページの表示数値更新しておくで
		reloadPageText();
	}

	//ページの表示を更新
	private void reloadPageText()
	{
		//ページオブジェクト座標
		Vector3 pos = pageObject.transform.localPosition;

		//ページラベル初期化
		if (pageLabelTitle == null) {
			// Both labels are created once, directly under uiPanel rather than nguiLabelParent, so
			// they stay put while pages slide. setState(STATE_CLOSE) destroys them.
			pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", pos.x - 38f, pos.y - 4f, 5);
			pageLabelTitle.setFontSize(22);
			pageLabelTitle.setWidth(200);
			pageLabelTitle.setHeight(26);
			pageLabelTitle.setFontColor(1);
			pageLabelTitle.setEffectOutline(Color.black);
		}
		//ページ数ラベル初期化
		if (pageLabelNum == null) {
			pageLabelNum =  NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", pos.x + 78f, pos.y - 4f, 5);
			pageLabelNum.setFontSize(22);
			pageLabelNum.setWidth(70);
			pageLabelNum.setHeight(26);
			pageLabelNum.setFontColor(1);
			pageLabelNum.setEffectOutline(Color.black);
		}
		//テキスト描画
		pageLabelNum.setText(""+(page + 1)+"/"+pageMax);
	}

	//押したよ
	public void onUnitIconClick(UnitSelectIcon _unitIcon)
	{
		if (state == STATE_WAIT) {
			// On press, the pressed icon enlarges its collider and every other icon and button
			// loses its collider, so only this icon gets the rest of the gesture. Drag tracking
			// restarts from zero.
			_unitIcon.setSizeCollider();

			for (int i = 0; i < iconList.Count; ++i) {
				if (iconList[i] != _unitIcon) {
					iconList[i].setActiveCollider(false);
				}
			}
			//あったら
			if (storageSelectIcon != null) {
				storageSelectIcon.setActiveCollider(false);
			}
			//あったら
			if (garbageChuteSelectIcon != null) {
				garbageChuteSelectIcon.setActiveCollider(false);
			}

			//TOUCH数値を初期化しておくよ
			dragFlg = false;
			dragValue = 0f;
		}
	}

	//ドラッグしてるよ
	public void onUnitIconDrag (UnitSelectIcon _unitIcon, Vector2 _delta)
	{
		//ドラッグフラグたってるので
		if (state == STATE_WAIT) {
			//ドラッグフラグたってる
			if (dragFlg) {
				//各座標平行移動しておくよん
				Util.move_x(unitIconParent, _delta.x);
				Util.move_x(nguiLabelParent, _delta.x);
				//ドラッグ値加算してくで
				dragValue += _delta.x;
			//ドラッグ判定してくよん
			}else{
				//ドラッグ値加算してくで
				dragValue += _delta.x;
				// Small movements below 15 in either direction only accumulate, so a slightly
				// shaky tap still counts as a tap, not a drag.
				if (dragValue >= 15f || dragValue <= -15f) {
					//ドラッグ判定になったので
					dragFlg = true;
				}
			}
		}
	}

	//情報表示させたげる
	public void setUnitInfoWindow(UnitSelectIcon _icon)
	{
		// Release handler for unit icons. A null icon only clears selectUnitIcon. Otherwise every
		// collider is restored, and the gesture is resolved as a drag or a tap.
		if (state == STATE_WAIT) {
			//フォーカス解除してるので何もしない
			if (_icon == null) {
				//選択したやつを解除しておくよ
				selectUnitIcon = null;
			}else if (_icon != null) {
				//通常サイズに直しておくで
				_icon.defaultSizeCollider();
				
				//アイコンリストにあるやつ全部一括更新だいおーしゅ
				//あったら
				for (int i = 0; i < iconList.Count; ++i) {
					iconList[i].setActiveCollider(true);
				}
				//あったら
				if (storageSelectIcon != null) {
					storageSelectIcon.setActiveCollider(true);
				}
				//あったら
				if (garbageChuteSelectIcon != null) {
					garbageChuteSelectIcon.setActiveCollider(true);
				}

				//ドラッグフラグたってたらページ変更や元に戻すで
				if (dragFlg) {
					//フラグ解除しておくで
					dragFlg = false;
					//左
					if (1 < pageMax && dragValue < -100f) {
						// Example: with 2 pages, a release at dragValue -130 goes to the next page
						// and +130 to the previous one. A release at -60 runs the 0.3 s Move tween
						// on both parents instead.
						setState(STATE_PAGE_NEXT);
					}else if (1 < pageMax && 100f < dragValue) {
						setState(STATE_PAGE_BEFOR);
					//戻す
					}else{
						MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
						MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
					}
				//押したので情報表示してもろて
				}else if (_icon.getUnitObject() != null) {
					//新規頬魔
					bool newSelectFlag = false;
					//考察して表示してけろ
					UnitData tmpUnit = _icon.getUnitObject().getUnitData();
					// Membership is checked by reference in selectUnitList, so selection follows
					// the UnitData object even after sorting changes its slot.
					for (int i = 0; i < selectUnitList.Count; ++i) {
						//もし存在したら
						if (selectUnitList[i] == tmpUnit) {
							// Tapping an already selected unit removes it, resets its label and
							// lowers the shared count, whatever the cap is.
							newSelectFlag = true;
							break;
						}
					}
					//存在したので削除しとくよ
					if (newSelectFlag) {
						//削除しておくで
						selectUnitList.Remove(tmpUnit);
						//サウンドマネージャー見つかったか
						if (GlobalData.Get().soundManager != null) {
							//指定した音をならす
							GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
						}
						//アイコンの表示切り替えてくるよ
						_icon.setButtonLabel(MyButtonState.STATE_NON);
						//選択数も減らしておくで
						selectIconCount -= 1;
					//新規選択の場合追加しておくで
					}else if (selectIconCount < selectIconCountMax) {
						// A new selection is taken only while the shared count is below
						// selectIconCountMax. At the cap, the tap does nothing and plays no sound.
						selectUnitIcon = _icon;
						selectUnitList.Add(tmpUnit);
						//サウンドマネージャー見つかったか
						if (GlobalData.Get().soundManager != null) {
							//指定した音をならす
							GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
						}
						//アイコンの表示切り替えてくるよ
						_icon.dicision();
						_icon.setButtonLabel(selectButtonType);
						//選択数も増やしておくで
						selectIconCount += 1;
					}
				}
			}			
		}
	}

	//ボタンのアイコン
	public void onUnitIconClick(StorageSelectIcon _icon)
	{
		if (state == STATE_WAIT) {
			// Press on the storage or garbage button. The other button and all unit icons lose
			// their colliders for the rest of the gesture.
			_icon.setSizeCollider();
			//取得先によって消し消しするやつ消しておくで
			if (_icon == storageSelectIcon) {
				//あったら
				if (garbageChuteSelectIcon != null) {
					garbageChuteSelectIcon.setActiveCollider(false);
				}
			}else if (_icon == garbageChuteSelectIcon) {
				//あったら
				if (storageSelectIcon != null) {
					storageSelectIcon.setActiveCollider(false);
				}
			}
			for (int i = 0; i < iconList.Count; ++i) {
				iconList[i].setActiveCollider(false);
			}

			//TOUCH数値を初期化しておくよ
			dragFlg = false;
			dragValue = 0f;
		}
	}
	
	//ドラッグしてるよ
	public void onUnitIconDrag (StorageSelectIcon _icon, Vector2 _delta)
	{
		//ドラッグフラグたってるので
		if (state == STATE_WAIT) {
			//ドラッグフラグたってる
			if (dragFlg) {
				//各座標平行移動しておくよん
				Util.move_x(unitIconParent, _delta.x);
				Util.move_x(nguiLabelParent, _delta.x);
				//ドラッグ値加算してくで
				dragValue += _delta.x;
				//ドラッグ判定してくよん
			}else{
				//ドラッグ値加算してくで
				dragValue += _delta.x;
				if (dragValue >= 15f || dragValue <= -15f) {
					//ドラッグ判定になったので
					dragFlg = true;
				}
			}
		}
	}

	//ゲッツのデシジョン
	public void setSelectStorageFlag(StorageSelectIcon _icon)
	{
		// Release for the storage and garbage buttons: colliders are restored, then the same drag
		// rules as for unit icons apply, otherwise the tapped button toggles. Any icon that is not
		// storageSelectIcon is handled as the garbage chute.
		if (state == STATE_WAIT) {
			//いつもサイズに戻しておくで
			if (storageSelectIcon != null) {
				storageSelectIcon.defaultSizeCollider();
				storageSelectIcon.setActiveCollider(true);
			}
			//いつもサイズに戻しておくで
			if (garbageChuteSelectIcon != null) {
				garbageChuteSelectIcon.defaultSizeCollider();
				garbageChuteSelectIcon.setActiveCollider(true);
			}
			//アイコンリストにあるやつ全部一括更新だいおーしゅ
			for (int i = 0; i < iconList.Count; ++i) {
				iconList[i].setActiveCollider(true);
			}

			//ドラッグフラグたってたらページ変更や元に戻すで
			if (dragFlg) {
				//フラグ解除しておくで
				dragFlg = false;
				//左
				if (1 < pageMax && dragValue < -100f) {
					setState(STATE_PAGE_NEXT);
				}else if (1 < pageMax && 100f < dragValue) {
					setState(STATE_PAGE_BEFOR);
					//戻す
				}else{
					MyTween.Add(unitIconParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
					MyTween.Add(nguiLabelParent, 0.3f * 1, 0.0f * 1, MyTween.Loop.ONCE).Move(Vector3.one, null);
				}
			}else if (_icon == storageSelectIcon) {
				//存在したので削除しとくよ
				if (selectStorageFlag) {
					//キャンセルしておくよ
					selectStorageFlag = false;
					//サウンドマネージャー見つかったか
					if (GlobalData.Get().soundManager != null) {
						//指定した音をならす
						GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
					}
					//アイコンの表示切り替えてくるよ
					storageSelectIcon.setButtonLabel(MyButtonState.STATE_NON);
					//選択数も減らしておくで
					selectIconCount -= 1;
					//新規選択の場合追加しておくで
				}else if (selectIconCount < selectIconCountMax) {
					//選択したよ
					selectStorageFlag = true;
					//サウンドマネージャー見つかったか
					if (GlobalData.Get().soundManager != null) {
						//指定した音をならす
						GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
					}
					//アイコンの表示切り替えてくるよ
					storageSelectIcon.dicision();
					// Storage and garbage selections share selectIconCount with units. With a cap
					// of 1, selecting storage blocks every unit until storage is deselected.
					storageSelectIcon.setButtonLabel(selectButtonType);
					//選択数も増やしておくで
					selectIconCount += 1;
				}
			}else{
				//存在したので削除しとくよ
				if (selectGarbageChuteFlag) {
					//キャンセルしておくよ
					selectGarbageChuteFlag = false;
					//サウンドマネージャー見つかったか
					if (GlobalData.Get().soundManager != null) {
						//指定した音をならす
						GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
					}
					//アイコンの表示切り替えてくるよ
					garbageChuteSelectIcon.setButtonLabel(MyButtonState.STATE_NON);
					//選択数も減らしておくで
					selectIconCount -= 1;
					//新規選択の場合追加しておくで
				}else if (selectIconCount < selectIconCountMax) {
					//選択したよ
					selectGarbageChuteFlag = true;
					//サウンドマネージャー見つかったか
					if (GlobalData.Get().soundManager != null) {
						//指定した音をならす
						GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT);
					}
					//アイコンの表示切り替えてくるよ
					garbageChuteSelectIcon.dicision();
					// The selected flag outlives page rebuilds, and createIcon reapplies the label
					// when the button is recreated on page 0.
					garbageChuteSelectIcon.setButtonLabel(selectButtonType);
					//選択数も増やしておくで
					selectIconCount += 1;
				}
			}
		}
	}

	//マネージャーが保持してる選択状態を削除しておくよ
	public void initSelectState()
	{
		//アイコンリストにあるやつ全部一括更新だいおーしゅ
		for (int i = 0; i < iconList.Count; ++i) {
			// Clears labels only on icons of the current page. The list, count and flags are reset
			// below for every page.
			iconList[i].setButtonLabel(MyButtonState.STATE_NON);
		}

		//あったら
		if (storageSelectIcon != null) {
			storageSelectIcon.setButtonLabel(MyButtonState.STATE_NON);
		}
		//あったら
		if (garbageChuteSelectIcon != null) {
			garbageChuteSelectIcon.setButtonLabel(MyButtonState.STATE_NON);
		}

		//選択中のユニットをnullに
		selectUnitIcon = null;
		//選択したユニットのリストを空にする
		selectUnitList.Clear();
		//しゅーりょー選択していない数にしておくで
		selectIconCount = 0;
		//倉庫さんしてないよ
		selectStorageFlag = false;
		//ごみ箱さんしてないよ
		selectGarbageChuteFlag = false;
	}

	//ページごとの描画
	private void createIcon(int _page)
	{
		//ちょっとずつ移動してくで
		float x = baseX;
		// Local cursor for slot positions, restarting at the base origin on every rebuild.
		float y = baseY;

		//カウンター初期化
		int counter = 0;

		//リスト内で必要な場所から書きたいのでページ上問題ない
		int count = page * PAGE_DRAW_MAX;

		//ストレージ
		if (storageFlag) {
			//ページ先頭のみ倉庫ボタン生成
			if (page == 0) {
				// The storage button is created only on page 0 and takes the first slot.
				storageSelectIcon = StorageSelectIcon.CreateObject(unitIconParent, x, y, (float)(counter * 0.01f), StorageSelectIcon.TYPE_STORAGE, nguiLabelParent);
				//親を登録しておくよ
				storageSelectIcon.setManager(this);
				//倉庫を選択してると，選択状態で再度生成するよ
				if (selectStorageFlag) {
					storageSelectIcon.setButtonLabel(selectButtonType);
				}
				//次のXの場所への計算移動
				x += 212f;
				//数カウント
				counter += 1;
			}else{
				//1ページ目でないので一個さくっといておく
				count -= 1;
			}
		}

		//ごみ箱
		if (garbageChuteFlag) {
			//ページ先頭のみごみ箱ボタン生成
			if (page == 0) {
				garbageChuteSelectIcon = StorageSelectIcon.CreateObject(unitIconParent, x, y, (float)(counter * 0.01f), StorageSelectIcon.TYPE_GARBAGECHUTE, nguiLabelParent);
				//親を登録しておくよ
				garbageChuteSelectIcon.setManager(this);
				//ごみ箱を選択してると，選択状態で再度生成するよ
				if (selectGarbageChuteFlag) {
					garbageChuteSelectIcon.setButtonLabel(selectButtonType);
				}
				//次のXの場所への計算移動
				x += 212f;
				//数カウント
				counter += 1;
			}else{
				//1ページ目でないので一個さくっといておく
				count -= 1;
			}
		}

		//武器修復時は修復対象だけを数えて開始位置を求める
		if (drawType == DRAW_TYPE_REPAIR) {
			// In repair mode, count is a position among repairable units only. This walk converts
			// it to a list index by passing that many repairable entries. With count 14, it stops
			// just after the 14th repairable unit.
			int skip = count;
			count = 0;
			while (skip > 0 && count < unitList.Count) {
				if (unitList[count].checkWeaponRepair()) {
					skip -= 1;
				}
				count++;
			}
		}

		//1ページ分のリストちょっとずつ潜らせていく
		while (counter < PAGE_DRAW_MAX) {
			//ユニット一覧から取得出来そうなとき
			if (count < unitList.Count) {
				// Repair mode skips units that do not need repair without using up a slot. The
				// start index is mapped to the filtered list above, so pages follow that list.
				if (drawType == DRAW_TYPE_REPAIR && !unitList[count].checkWeaponRepair()) {
					// A unit that needs no repair is skipped without placing an icon or advancing
					// counter, so the page fills with repairable units only.
					count++;
					continue;
				}

				//プレハブ生します
				UnitSelectIcon tmpUnitSelectIcon = UnitSelectIcon.CreateObject(unitIconParent, unitList[count], x, y, nguiLabelParent);
				//アイテム情報のアイコンを描画
				if (drawType == DRAW_TYPE_HAND_ITEM) {
					// Hand-item, camp and shop draws all call setHandItemCount. Equip marks units
					// by equipState, and the class-change and evolution draws probe the master
					// data.
					tmpUnitSelectIcon.setHandItemCount();
				//アイテム情報のアイコンを描画
				}else if (drawType == DRAW_TYPE_CAMP) {
					tmpUnitSelectIcon.setHandItemCount();
				//フェイバリットアイコンを描画
				}else if (drawType == DRAW_TYPE_SHOP) {
					tmpUnitSelectIcon.setHandItemCount();						
				//武器装備
				}else if (drawType == DRAW_TYPE_EQUIP) {
					//装備していないとき
					if (!tmpUnitSelectIcon.getUnitObject().getUnitData().equipState) {
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_COUNTER_ADD);
					//装備しているとき
					}else{
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_COUNTER_NON);
					}
				//ジョブチェンジ
				}else if (drawType == DRAW_TYPE_CLASS_CHANGE) {
					//対象のユニット
					UnitData tmpWorkUnit = tmpUnitSelectIcon.getUnitObject().getUnitData();
					//ジョブチェンジ可能なリストを取得
					List<ClassChangeMasterData.Data> tmpDataList = ClassChangeMasterData.Instance.GetHighClassList(tmpWorkUnit.classId.Value);
					//ジョブチェンジ可能な確認，
					bool classChengeFlag = false;
					//消耗アイテムが足りるか判定だいおーしゅ
					for (int i = 0; i < tmpDataList.Count; ++i) {
						//比較考察対象
						ClassChangeMasterData.Data workData = tmpDataList[i];
						//判定するよーん
						if (ClassChangeMasterData.IsAvailableClassChange(workData, tmpWorkUnit)) {
							//ジョブチェンジ可能
							classChengeFlag = true;
							// One available option is enough to mark the unit, so the search stops
							// at the first match.
							break;
						}
					}
					//ジョブチェンジ可能な場合
					if (classChengeFlag) {
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_CHECK);
					//ジョブチェンジ不可能な場合
					}else{
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_CHECK_NON);
					}
				//進化
				}else if (drawType == DRAW_TYPE_EVOLUTION) {
					//対象のユニット
					UnitData tmpWorkUnit = tmpUnitSelectIcon.getUnitObject().getUnitData();
					//進化可能なリストを取得
					List<EvolutionMasterData.Data> tmpDataList = EvolutionMasterData.Instance.GetEvolutionUnitList(tmpWorkUnit.unitId.Value);
					//進化可能な確認
					bool evolutionFlag = false;
					//消耗アイテムが足りるか判定だいおーしゅ
					for (int i = 0; i < tmpDataList.Count; ++i) {
						//比較考察対象
						EvolutionMasterData.Data workData = tmpDataList[i];
						//判定するよーん
						if (EvolutionMasterData.IsAvailableClassChange(workData, tmpWorkUnit)) {
							//進化可能
							evolutionFlag = true;
							// Stops at the first evolution that IsAvailableClassChange accepts, as
							// in the class-change probe.
							break;
						}
					}
					//進化可能な場合
					if (evolutionFlag) {
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_EVOLUTION);
					//進化不可能な場合
					}else{
						tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_EVOLUTION_NON);
					}
				//武器修復
				}else if (drawType == DRAW_TYPE_REPAIR) {
					tmpUnitSelectIcon.setButtonLabel(MyButtonState.STATE_REPAIR);
				}
				//生成したアイテムのIndexにあるやつをいったん数えてくよ
				iconList.Add(tmpUnitSelectIcon);
				//選択数えてる
				for (int i = 0; i < selectUnitList.Count; ++i) {
					// The selected label is reapplied after the draw-type label, so on a rebuilt
					// page a selected unit shows as selected rather than with its type marker.
					if (selectUnitList[i] == unitList[count]) {
						tmpUnitSelectIcon.setButtonLabel(selectButtonType);
					}
				}
				//親を登録しておくよ
				tmpUnitSelectIcon.setManager(this);
			//アイテム一覧のからっぽアイコンいれてくる
			}else if(count < UserLegionData.Get().boxUnitMax.Value){
				// Slots past the last unit but still within box capacity become empty icons.
				// Repair and change-item draws leave such slots blank and add no icon.
				if (drawType != DRAW_TYPE_REPAIR && drawType != DRAW_TYPE_CHANGE_ITEM) {
					//からっぽアイコン生成したよ
					UnitSelectIcon tmpUnitSelectIcon = UnitSelectIcon.CreateObject(unitIconParent, null, x, y, nguiLabelParent);
					//生成したアイテムのIndexにあるやつをいったん数えてくよ
					iconList.Add(tmpUnitSelectIcon);
					//親を登録しておくよ
					tmpUnitSelectIcon.setManager(this);
				}
			}else{
				// Slots beyond box capacity still get an icon, with its window hidden, so the grid
				// stays filled to fifteen.
				UnitSelectIcon tmpUnitSelectIcon = UnitSelectIcon.CreateObject(unitIconParent, null, x, y, nguiLabelParent);
				//生成したアイテムのIndexにあるやつをいったん数えてくよ
				iconList.Add(tmpUnitSelectIcon);
				//ウィンドウを描画しないようにするおー
				tmpUnitSelectIcon.setActiveWindow(false);
				//親を登録しておくよ
				tmpUnitSelectIcon.setManager(this);
			}

			//軸移動してく計算
			if (counter % 3 == 2) {
				// Three columns: after slots 2, 5, 8 and so on, x returns to the base and y drops
				// by 122. Fifteen slots fill five rows.
				x = baseX;
				y -= 122f;
			}else{
				x += 212f;
			}
			//ユニットのIndex数をカウントしてくで
			counter += 1;
			//ユニットのIndex数をカウントしてくで
			count += 1;
		}
	}

	//アイコンを削除する
	private void deleteIcon()
	{
		//倉庫ボタン破棄しておくよ
		if (storageSelectIcon != null) {
			// Both buttons are destroyed and nulled on every rebuild, so outside page 0 the
			// getters return null.
			storageSelectIcon.destroy();
			storageSelectIcon = null;
		}
		//ごみ箱ボタン破棄しておくよ
		if (garbageChuteSelectIcon != null) {
			garbageChuteSelectIcon.destroy();
			garbageChuteSelectIcon = null;
		}
		//出力あたらしい
		for (int i = 0; i < iconList.Count; ++i) {
			// Each icon destroys itself through its own destroy, then the list is emptied for the
			// next createIcon.
			iconList[i].destroy();
		}
		//全て破壊せよ
		iconList.Clear();
	}

	//タッチしたぞ
	public void onUnitSort(GameObject _go)
	{
		//サウンドマネージャー見つかったか
		if (GlobalData.Get().soundManager != null) {
			//指定した音をならす
			GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
		}
		//ソートウィンドウ
		setState(STATE_SORT_SELECT_WINDOW);
	}

	//ソートウィンドウ終了したよー
	public void unitSortSelect(int _id)
	{
		//待機中のやつだけ
		if (state == STATE_SORT_SELECT_WINDOW) {
			//ソートボタンをもとにもどす
			unitSortButton.enabled = true;
			//ソートのやつ
			onButtonUnitSort(_id);
			//よーうじゅつーし
			setState(STATE_WAIT);
		}
	}

	//ソートのやつ
	public void onButtonUnitSort(int _id)
	{
		//マネージャーが保持してる選択状態を削除しておくよ
		initSelectState();
		//ソートかけてくで
		unitSort(_id);
		//今回のソートが初期化でないとき
		if (_id != 0) {
			//戦力ソート時以外はソートを登録しておくよ
			if (_id != 1) {
				// Sorting by id 1 applies only to this view and is not saved. The other non-zero
				// ids become the legion's stored default, which Init applies on the next open.
				UserLegionData.Get().unitSortId = _id;
			}
			//進化終わったあと，空っぽアイコンになる日のバグ回避用
			page = 0;
			//ページの表示を再構築しておくで
			pageChange(0);
		}
		//ソートウィンドウ空にしてくで
		unitSortSelectWindow = null;
	}

	//ユニットソートするたん
	public void unitSort(int _id)
	{
		//ソート番号を記録
		sortId = _id;

		//ソートしたもの見つからなかったのでデフォルトでいかせていただきます
		if (sortId == 0) {
		//出撃可能とかのやつ
		}else if (sortId == 1) {
			//ソートオブジェクト初期化だいおーしゅ
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			//武器整備
			if (drawType == DRAW_TYPE_EQUIP) {
				//装備優先
				unitList.Sort(tmpSortUnitList.beforEquip);
			}else {
				//出撃可能なのが優先
				unitList.Sort(tmpSortUnitList.sortiePossible);
			}
		//保持番号順
		}else if (sortId == 2) {
			// List.Sort reorders the caller's list in place, so the shared list keeps this order
			// after the manager closes.
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			unitList.Sort(tmpSortUnitList.beforSortieNumber);
		//戦力値順
		}else if (sortId == 3) {
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			unitList.Sort(tmpSortUnitList.sortieParamLevelEntry);
		//登録番号順
		}else if (sortId == 4) {
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			unitList.Sort(tmpSortUnitList.entryOrder);
		//保持番号順
		}else if (sortId == 5) {
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			unitList.Sort(tmpSortUnitList.sortieNumber);
		//層順
		}else if (sortId == 6) {
			MySortUnitList tmpSortUnitList = new MySortUnitList();
			unitList.Sort(tmpSortUnitList.sortieParamClassEntry);
		}
	}

	//選択時のボタンタイプを設定するよ
	public void setSelectButtonType(int _type)
	{
		// Label state applied to icons when they are selected, and when selected icons are
		// rebuilt.
		selectButtonType = _type;
	}
	//現在のソート状態をもとめるよ
	public int getSortId()
	{
		// The last id passed to unitSort, including the stored default that Init applies.
		return sortId;
	}
}

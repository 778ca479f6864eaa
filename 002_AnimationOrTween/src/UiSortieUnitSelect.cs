/*
 * Runs a screen where the player picks which units go out on a sortie, shown as pages of nine
 * icons in a 3x3 grid. open() calls Init, which sorts the roster, marks forced and banned unit
 * ids, fills free sortie slots up to the maximum, and then enters the open state, which builds the
 * labels, icons and unit info window. Update drives a small state machine: a page turn slides the
 * icon and label parents off screen, waits 0.3s, rebuilds the icons and slides them back in from
 * the other side, and a close waits 0.4s before deactivating the object and returning to
 * STATE_NON. setSortieNumberMax, setSortieBanUnitId, setSortieForceUnitId and setSortieCondition
 * must be called before open(), because Init reads their results. Each icon gets a reference to
 * this object through setUiSortieUnitSelect, and the public click, drag and release handlers take
 * that icon as their argument.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

/*
	出撃ユニット選びUI
*/

public class UiSortieUnitSelect : MonoBehaviour
{
	/// <summary>
	/// Values for the state field; checkPause and checkFinish let outside code read them as "idle"
	/// (STATE_WAIT) and "fully closed" (STATE_NON).
	/// </summary>
	private const int STATE_NON = 0;
	private const int STATE_OPEN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_PAGE_NEXT = 3;
	private const int STATE_PAGE_BEFOR = 4;
	private const int STATE_UNIT_SORT = 5;
	private const int STATE_CLOSE = 6;

	private int state = STATE_NON;
	/// <summary>
	/// Top reference for the grid; createIcon subtracts 122 before the first row, so the rows sit
	/// at y 278, 156 and 34.
	/// </summary>
	private float baseY = 400f;

	private NGUILabel textSortie = null;		//出撃ユニット
	private NGUILabel textSortieNumber = null;	//現在人数

	// 現在の人数
	private int sortieNumber = 0;
	// 最大出撃人数
	private int sortieNumberMax = 0;

	// ユニット情報
	private UiUnitInfoWindow uiUnitInfoWindow = null;
	/// <summary>
	/// Icon whose unit the info window currently shows; setActive(true) uses it to rebuild the
	/// window after a hide.
	/// </summary>
	private UnitSelectIcon infoUnitIcon = null;

	// NGUIのText
	private List<NGUILabel> textList;
	// ユニットの表示順
	private List<UnitData> unitList;
	// ボタン
	private List<UnitSelectIcon> iconList;

	// 出撃固定ユニットリスト
	private List<int> sortieForceUnitList = null;
	// 出撃禁止ユニットリスト
	private List<int> sortieBanUnitList = null;

	// 基本のX軸
	private float baseX = 0;

	// ページ用
	private int page;
	private int pageMax;
	/// <summary>
	/// Icons per page, laid out three per row by createIcon; page count and draw indices are
	/// derived from it.
	/// </summary>
	private int PAGE_DRAW_MAX = 9;
	private GameObject pageObject;
	private GameObject pageLeftButton;
	private GameObject pageRightButton;
	/// <summary>
	/// The Decision objects are turned on when the matching page turn starts and turned off again
	/// by setActive(false).
	/// </summary>
	private GameObject pageLeftButtonDecision;		// 左ページ送り選択時
	private GameObject pageRightButtonDecision;		// 右ページ送り選択時
	private GameObject windowObject;
	private NGUILabel pageLabelTitle;
	private NGUILabel pageLabelNum;

	// アイコンの親
	public GameObject unitIconParent;
	// ラベルの親
	public GameObject nguiLabelParent;

	// ドラッグフラグ
	private bool dragFlg = false;
	/// <summary>
	/// Horizontal drag accumulated since the last icon press; 15 px in either direction starts a
	/// real drag, and more than 100 px on release turns the page.
	/// </summary>
	private float dragValue = 0;

	// ソートID
	private int sortId;
	// 出撃条件の適用
	private bool sortieConditionFlag = false;

	// 時間クラス
	private WaitTimeObject waitTime = null;

	/*
		初期化
	*/
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// The open state does its setup in setState, so on the next frame it simply becomes idle.
		if (state == STATE_OPEN)
		{
			setState(STATE_WAIT);
		}
		else if (state == STATE_WAIT)
		{
		}
		else if (state == STATE_PAGE_NEXT)
		{
			// The 0.3s timer started in setState matches the slide-out tween, so the icons are
			// only rebuilt once they are off screen.
			if (waitTime.checkWaitTime() == true)
			{
				pageChange(1);

				// The rebuilt page is placed one screen width to the right and tweened to
				// Vector3.one, the same target used when a drag snaps back, so it enters from the
				// side opposite to where the old page left.
				Util.set_x(unitIconParent, GlobalData.Get().screenWidth);
				Util.set_x(nguiLabelParent, GlobalData.Get().screenWidth);
				
				MyTween.Add(unitIconParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);
				MyTween.Add(nguiLabelParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);

				setState(STATE_WAIT);
			}
		}
		else if (state == STATE_PAGE_BEFOR)
		{
			if (waitTime.checkWaitTime() == true)
			{
				// Mirror of the next-page branch: the page index steps back and the new icons come
				// in from the left.
				pageChange(-1);

				Util.set_x(unitIconParent, -GlobalData.Get().screenWidth);
				Util.set_x(nguiLabelParent, -GlobalData.Get().screenWidth);

				MyTween.Add(unitIconParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);
				MyTween.Add(nguiLabelParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);

				setState(STATE_WAIT);
			}
		}
		else if (state == STATE_UNIT_SORT)
		{
			setState(STATE_WAIT);
		}
		else if (state == STATE_CLOSE)
		{
			// Deactivation waits for the 0.4s close timer; checkFinish turns true only after this
			// branch sets STATE_NON.
			if (waitTime.checkWaitTime() == true)
			{
				this.gameObject.SetActive(false);
				setState(STATE_NON);
			}
		}
	}

	/*
		初期化
	*/
	private void Init()
	{
		// setState(STATE_OPEN) and reloadPageText append to this list, and close destroys
		// everything in it.
		textList = new List<NGUILabel>();
		
		pageObject = this.transform.FindChild("PageObject").gameObject;
		pageLeftButton = pageObject.transform.FindChild("pageButtonLeft").gameObject;
		pageRightButton = pageObject.transform.FindChild("pageButtonRight").gameObject;
		
		pageLeftButtonDecision = pageObject.transform.FindChild("pageButtonLeftDecision").gameObject;
		pageRightButtonDecision = pageObject.transform.FindChild("pageButtonRightDecision").gameObject;
		
		windowObject = this.transform.FindChild("window").gameObject;

		MyEventListener.Get (pageLeftButton).onUp = onPageChangeLeft;
		MyEventListener.Get (pageRightButton).onUp = onPageChangeRight;
		
		
		// ボタンの作成
		iconList = new List<UnitSelectIcon>();

		// ボックスユニットの格納
		unitList = UserLegionData.Get().getUnitList();
		
		// ページ設定
		page = 0;
		// Pages cover the whole box capacity when the roster is smaller, so empty slots are shown
		// too. For example, 12 units with capacity 20 gives (19)/9+1 = 3 pages, while 10 units
		// with capacity 10 gives (9)/9+1 = 2 pages.
		if (unitList.Count < UserLegionData.Get().boxUnitMax.Value)
		{
			pageMax = (UserLegionData.Get().boxUnitMax.Value - 1) / PAGE_DRAW_MAX + 1;
		}
		else
		{
			pageMax = (unitList.Count - 1) / PAGE_DRAW_MAX + 1;
		}

		//ソートする前に出撃状態のユニットIDを取得する
		int sortieNumber = 0;

		// Sorting comes before the fill, so free slots go to units in beforSortieNumber order.
		MySortUnitList mySortUnitList = new MySortUnitList(); 
		unitList.Sort(mySortUnitList.beforSortieNumber);

		// 出撃強制ユニットの設定
		if (sortieForceUnitList != null)
		{
			// For each forced id, only the first unit that matches gets sortieType 1, because of
			// the break.
			for (int forceLoop=0; forceLoop<sortieForceUnitList.Count; forceLoop++)
			{
				for (int i=0; i<unitList.Count; i++)
				{
					if (unitList[i].checkUnitId(sortieForceUnitList[forceLoop]))
					{
						unitList[i].sortieType = 1;
						break;
					}
				}
			}
		}
		

		// 出撃禁止ユニットの設定
		if (sortieBanUnitList != null)
		{
			// Bans are applied after forces, so an id that appears in both lists ends up banned
			// (type 2).
			for (int forceLoop=0; forceLoop<sortieBanUnitList.Count; forceLoop++)
			{
				for (int i=0; i<unitList.Count; i++)
				{
					if (unitList[i].checkUnitId(sortieBanUnitList[forceLoop]))
					{
						unitList[i].sortieType = 2;
						break;
					}
				}
			}
		}
		
		
		
		// 出撃強制のデータを出撃状態に設定する
		for (int i=0; i<unitList.Count; i++)
		{
			// Forced units are all flagged and counted even if there are more of them than
			// sortieNumberMax.
			if (unitList[i].sortieType == 1)	// FORCE出撃
			{
				unitList[i].sortieFlag = true;
				sortieNumber++;
			}
		}
		
		// Remaining slots go to units in sorted order, skipping banned ones and ones already
		// flagged. For example, with max 5 and 2 forced units, the first 3 eligible units are
		// added. Only units flipped here add to the count.
		for (int i=0; i<unitList.Count; i++)
		{
			if (sortieNumber >= this.sortieNumberMax)
			{
				break;
			}
			else
			{
				// 未出撃かつ出撃禁止以外
				if (unitList[i].sortieFlag == false && unitList[i].sortieType != 2)
				{
					unitList[i].sortieFlag = true;
					sortieNumber++;
				}
			}
		}
		
		// After the fill, the list is re-sorted into display order before the first page is drawn.
		unitList.Sort(mySortUnitList.canSortieNumber);

		setState(STATE_OPEN);
	}




	/*
		状態設定
	*/

	private void setState(int _state)
	{
		// The state is stored first; states without a branch below (WAIT, NON, UNIT_SORT) change
		// only this field.
		state = _state;

		if (state == STATE_OPEN)
		{
			// These labels are parented to the global uiPanel rather than this object, so they are
			// tracked in textList and destroyed explicitly on close.
			textSortie = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "出撃枠", 80, 376, 0);
			textSortie.setFontSize(22);
			textSortie.setFontColor(1);
			textSortie.setEffectOutline(Color.black);
			textList.Add(textSortie);
			
			textSortieNumber = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", 210, 376, 2);
			textSortieNumber.setFontSize(22);
			textSortieNumber.setFontColor(1);
			textSortieNumber.setEffectOutline(Color.black);
			textList.Add(textSortieNumber);
			
			
			pageObject.SetActive(true);
			windowObject.SetActive(true);
			// ページ表示
			reloadPageText();
			
			// createIcon always makes PAGE_DRAW_MAX icons, so iconList has an entry at index 0 for
			// the default info window below.
			createIcon(page);
			
			// 出撃人数表示
			setSortieNumberText();
			
			// ユニットについている出撃OBJの状態変更
			setSortieUnit();
			
			// The info window opens on the first grid slot's unit by default, and infoUnitIcon
			// records that choice.
			uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(base.gameObject, this.iconList[0].getUnitObject(), true, false, true);
			uiUnitInfoWindow.layerUp();
			infoUnitIcon = this.iconList[0];	// アイコン情報
		}
		else if (state == STATE_PAGE_NEXT)
		{

			// The slide-out tween runs at the same time as the 0.3s timer below; Update changes
			// the page only when that timer ends.
			MyTween.Add(unitIconParent, 0.3f, 0, MyTween.Loop.ONCE).Move(new Vector3(-GlobalData.Get().screenWidth, 0f));
			MyTween.Add(nguiLabelParent, 0.3f, 0, MyTween.Loop.ONCE).Move(new Vector3(-GlobalData.Get().screenWidth, 0f));


			
			// The right Decision object is always switched off and then on, so it goes through an
			// activation even if it was already visible.
			if (pageRightButtonDecision.activeSelf == true)
			{
				pageRightButtonDecision.SetActive(false);
			}
			pageRightButtonDecision.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if (state == STATE_PAGE_BEFOR)
		{
			MyTween.Add(unitIconParent, 0.3f, 0, MyTween.Loop.ONCE).Move(new Vector3(GlobalData.Get().screenWidth, 0f));
			MyTween.Add(nguiLabelParent, 0.3f, 0, MyTween.Loop.ONCE).Move(new Vector3(GlobalData.Get().screenWidth, 0f));
			
			
			if (pageLeftButtonDecision.activeSelf == true)
			{
				pageLeftButtonDecision.SetActive(false);
			}
			pageLeftButtonDecision.SetActive(true);
			waitTime = WaitTimeObject.startTime(0.3f);
		}
		else if(state == STATE_CLOSE)
		{
			// closeFinish is used here, while setActive(false) uses close; the field is cleared so
			// that a later setActive or tap opens a fresh window.
			if (uiUnitInfoWindow != null)
			{
				uiUnitInfoWindow.closeFinish();
				uiUnitInfoWindow = null;
			}
			
			//NGUIのオフ

			pageObject.SetActive(false);
			windowObject.SetActive(false);
			
			// Labels live under uiPanel, so destroying this object would not remove them; textList
			// is nulled afterwards, so setActive cannot run until open() rebuilds it.
			for (int i=0; i<textList.Count; i++)
			{
				Destroy(textList[i].gameObject);
			}
			textList.Clear();
			textList = null;
			
			for (int i=0; i<iconList.Count; i++)
			{
				iconList[i].destroy();
			}

			// Clearing the flag makes the next setSortieCondition call ban every unrestricted unit
			// again.
			sortieConditionFlag = false;
			waitTime = WaitTimeObject.startTime(0.4f);
		}
	}
	/*
		処理中かチェック
	*/
	public bool checkPause()
	{
		// True only while idle; page turns, opening and closing all report false.
		if (state == STATE_WAIT)
		{
			return true;
		}
		return false;
	}
	/*
		出撃ユニット選びUIの表示非表示
	*/
	public void setActive(bool _active)
	{
		// UIの全ての要素のActiveを切り替える
		for (int i=0; i<textList.Count; i++)
		{
			// Showing again rebuilds the info window from infoUnitIcon, falling back to the first
			// icon, and skips it for an empty slot.
			textList[i].gameObject.SetActive(_active);
		}
		for (int i=0; i<iconList.Count; i++)
		{
			iconList[i].setActive(_active);
		}
		if (_active == true)
		{
			if (infoUnitIcon == null)
			{
				this.infoUnitIcon = this.iconList[0];
			}
			
			if (this.infoUnitIcon.getUnitObject() != null)
			{
				uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(base.gameObject, this.infoUnitIcon.getUnitObject(), true, false, true);
				uiUnitInfoWindow.layerUp();
			}
		}
		else
		{
			if (uiUnitInfoWindow != null)
			{
				// Hiding closes the info window and both page-turn Decision objects so they do not
				// stay visible while hidden.
				uiUnitInfoWindow.close();
				uiUnitInfoWindow = null;
			}
			
			this.pageLeftButtonDecision.SetActive(false);
			this.pageRightButtonDecision.SetActive(false);
			
		}
		
		this.gameObject.SetActive(_active);
		
	}


	/*
		出撃ユニットウィンドウを開く
	*/
	public void open()
	{
		// The object is activated before Init so that Update runs and drives the state machine
		// that Init starts.
		this.gameObject.SetActive(true);
		// 初期化
		Init();
	}
	/*
		出撃ユニットウィンドウを閉じる
	*/
	public void close()
	{
		setState(STATE_CLOSE);
	}
	/*
		閉じ終わったかチェック
	*/
	public bool checkFinish()
	{
		if (state == STATE_NON)
		{
			return true;
		}
		return false;
	}
	/*
		出撃ボタンを押したとき
	*/
	private void onSortieButton(GameObject _go)
	{
		// 出撃へ
		setState(STATE_CLOSE);
	}
	/*
		ジョブボタンを押したとき
	*/
	public void onUnitIconClick(UnitSelectIcon _unitIcon)
	{
		// The pressed icon's collider is enlarged and all other colliders are disabled, so a drag
		// stays on this icon until release restores them.
		_unitIcon.setSizeCollider();

		// 他のアイコンのコライダーを無効にする
		for (int i=0; i<iconList.Count; i++)
		{
			if (iconList[i] != _unitIcon)
			{
				iconList[i].setActiveCollider(false);
			}
		}
		dragFlg = false;
		dragValue = 0;
	}
	/*
		出撃ボタンドラッグ中
	*/
	public void onUnitIconDrag(UnitSelectIcon _unitIcon, Vector2 _delta)
	{
		// Drag paging works only when there is more than one page.
		if (pageMax > 1)
		{
			if (dragFlg == true)
			{
				Util.move_x(unitIconParent, _delta.x);
				Util.move_x(nguiLabelParent, _delta.x);
				dragValue += _delta.x;
				
			}
			else
			{
				// Below the 15 px threshold the parents do not move. For example, deltas of 10 and
				// then 8 reach 18 and start the drag, and only later deltas move the parents.
				dragValue += _delta.x;
				
				// ドラッグ開始
				if (dragValue >= 15.0f || dragValue <= -15.0f)
				{
					dragFlg = true;
				}
			}
		}
	}
	/*
	 出撃ボタンドラッグ終わり
	*/
	public void setUnitInfoWindow(UnitSelectIcon _unitIcon)
	{
		// Release handler: it restores the default collider size and re-enables every icon's
		// collider before deciding between a drag and a tap.
		_unitIcon.defaultSizeCollider();
		for (int i=0; i<iconList.Count; i++)
		{
			iconList[i].setActiveCollider(true);	// ドラッグ中以外はタッチできるようにする
		}
		
		if (dragFlg == true)
		{
			dragFlg = false;
			
			// A negative total means a leftward drag, which goes to the next page. For example,
			// -120 turns forward, +130 turns back, and -60 snaps back.
			if (pageMax > 1 && dragValue < -100)
			{
				// 次ページへ
				setState(STATE_PAGE_NEXT);
			}
			else if (pageMax > 1 && dragValue > 100)
			{
				// 前ページへ
				setState(STATE_PAGE_BEFOR);
			}
			else
			{
				// 元の位置に戻す
				MyTween.Add(unitIconParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);
				MyTween.Add(nguiLabelParent, 0.3f, 0, MyTween.Loop.ONCE).Move(Vector3.one);
			}
		}
		else
		{

			// A tap on an empty slot has no unit object and does nothing.
			if (_unitIcon.getUnitObject() != null)
			{
				bool uiOpenFlag = true;
				if (uiUnitInfoWindow != null)
				{
					// Tapping the unit already shown keeps its window; tapping another unit closes
					// the old window and opens a new one.
					if (uiUnitInfoWindow.getTargetUnitObject() == _unitIcon.getUnitObject())
					{
						uiOpenFlag = false;
					}
					else
					{
						uiUnitInfoWindow.close();
					}
				}
				if (uiOpenFlag == true)
				{
					uiUnitInfoWindow = UiUnitInfoWindow.CreateObject(base.gameObject, _unitIcon.getUnitObject(), true, false, false);
					uiUnitInfoWindow.layerUp();
				}
				infoUnitIcon = _unitIcon;	// アイコン情報

			
				// A tap toggles the sortie flag. Forced units (type 1) cannot be removed, and
				// units can be added only while checkAddSortie is true and they are not banned
				// (type 2).
				if (_unitIcon.getUnitObject().getSortieFlag() == true)
				{
					// 強制出撃はキャンセルしない
					if (_unitIcon.getUnitObject().getUnitData().sortieType != 1)
					{
						if (GlobalData.Get().soundManager != null) {
							GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL);
						}
						_unitIcon.getUnitObject().setSortieFlag(false);	// キャンセル
					}
				}
				else
				{
					if (this.checkAddSortie() == true)
					{
						if (_unitIcon.getUnitObject().getUnitData().sortieType != 2)
						{
							if (GlobalData.Get().soundManager != null) {
								GlobalData.Get().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
							}
							_unitIcon.dicision();	// 出撃の登録
							_unitIcon.getUnitObject().setSortieFlag(true);	// 出撃の登録
						}
					}
				}
				// The count and the icon labels are both recomputed after every tap, whether or
				// not anything changed.
				setSortieNumberText();
				setSortieUnit();
			}
		}
	}

	/*
	出撃ユニットの並び替え
*/
	public void unitSort(int _id)
	{
		// Ids 1 to 6 pick a comparer. Id 0 returns without redrawing, and any other id only
		// redraws from page 0 without sorting.
		this.sortId = _id;
		// ソートを選んでいれば、ソートをし直す
		//0番目は選ばれないように設定している

		if (sortId == 0)
		{
			return;
		}
		else if (sortId == 1)
		{
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.sortiePossible);
		}
		else if (sortId == 2)
		{
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.beforSortieNumber);
		}
		else if (sortId == 3)
		{
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.sortieParamLevel);
		}
		else if (sortId == 4)
		{
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.entryOrder);
		}
		else if (sortId == 5)
		{
			// 並べ直し
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.sortieNumber);
		}
		else if (sortId == 6)
		{
			// 並べ直し
			MySortUnitList mySortUnitList = new MySortUnitList(); 
			unitList.Sort(mySortUnitList.classOrder);
		}
		
		// pageChange(0) rebuilds the icons and label in place, with no slide animation.
		page = 0;
		this.pageChange(0);
	}

	/*
		出撃者を追加できるかチェック
	*/
	public bool checkAddSortie()
	{
		// Relies on the field refreshed by setSortieNumberText, so it reflects the count as of the
		// last refresh.
		if (sortieNumber < sortieNumberMax)
		{
			return true;
		}
		return false;
	}
	/*
		出撃人数表示の変更
	*/
	public void setSortieNumberText()
	{
		// The count runs over the full list returned by UserLegionData, not over unitList; the
		// text reads like "3/5".
		sortieNumber = 0;
		List<UnitData> tempUnitList = UserLegionData.Get().getUnitList();
		for (int i=0; i<tempUnitList.Count; i++)
		{
			if (tempUnitList[i].sortieFlag == true)
			{
				sortieNumber++;
			}
		}
		
		textSortieNumber.setText("" + sortieNumber + "/" + sortieNumberMax);
	}
	/*
		スキルでアイテム禁止の人がいるかチェック
		いればそのユニットを返す、いなければnullを返す
	*/
	public UnitData checkSortieUnitHandItemNumber()
	{
		// Returns the first sortied unit, in current unitList order, for which checkHandItemNumber
		// is true, or null if there is none.
		UnitData unitData = null;
		for (int i=0; i<this.unitList.Count; i++)
		{
			if (this.unitList[i].sortieFlag == true)	// 出撃している
			{
				if (this.unitList[i].checkHandItemNumber() == true)	// アイテムは０個ですよ
				{
					return this.unitList[i];
				}

			}
		}
		return unitData;
	}
	/*
		装備についてのチェック
	*/
	public UnitData checkSortieUnitHandItemNoEquip()
	{
		// Returns the first sortied unit whose equipItemIndex is negative, or null.
		UnitData unitData = null;
		for (int i=0; i<this.unitList.Count; i++)
		{
			if (this.unitList[i].sortieFlag == true)	// 出撃している
			{
				if (this.unitList[i].equipItemIndex < 0)	// 装備なし
				{
					return this.unitList[i];
				}

			}
		}
		return unitData;
	}
	/*
		出撃ユニットにアイコンをつける
	*/
	public void setSortieUnit()
	{
		// Uses the same rule as createIcon: label 0 for sortied, 1 for banned, -1 otherwise.
		// Sortied takes priority over banned, and empty slots get -1.
		for (int i=0; i<iconList.Count; i++)
		{
			UnitObject unitObject = iconList[i].getUnitObject();;
			if (unitObject != null && unitObject.getSortieFlag() == true)
			{
				iconList[i].setButtonLabel(0);
			}
			else if (unitObject != null && unitObject.getUnitData().sortieType == 2)
			{
				iconList[i].setButtonLabel(1);
			}
			else
			{
				iconList[i].setButtonLabel(-1);
			}
		}
	}
	/*
		出撃人数の上限変更
	*/
	public void setSortieNumberMax(int _number)
	{
		sortieNumberMax = _number;
	}
	/*
		ページチェンジ
	*/
	public void onPageChangeLeft(GameObject _go)
	{
		// The sound plays even when there is only one page and nothing turns.
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
		}
		if (pageMax <= 1)
		{
			return;
		}
		// 前ページへ
		setState(STATE_PAGE_BEFOR);
	}
	/*
		ページチェンジ
	*/
	public void onPageChangeRight(GameObject _go)
	{
		if (GlobalData.Get().soundManager != null) {
			GlobalData.Get().soundManager.playSe (SoundManager.SE_DECISION_SHORT);
		}
		if (pageMax <= 1)
		{
			return;
		}
		// 次ページへ
		setState(STATE_PAGE_NEXT);
	}
	/*
		ページ送り
	*/
	private void pageChange(int _nextPage)
	{
		// The page index wraps at both ends. For example, with pageMax 3, page 2 + 1 becomes 0 and
		// page 0 - 1 becomes 2.
		page += _nextPage;
		if (page < 0) page = pageMax -1;
		if (pageMax <= page) page = 0;
		

		deleteIcon();
		createIcon(page);
		reloadPageText();
	}
	/*
		ページ表示テキストの変更
	*/
	private void reloadPageText()
	{
		// The two labels are created once, placed relative to pageObject, and added to textList;
		// later calls only update the number text.
		Vector3 pos = pageObject.transform.localPosition;
		if (pageLabelTitle == null)
		{
			pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", pos.x - 38, pos.y - 4, 5);
			pageLabelTitle.setFontSize(22);
			pageLabelTitle.setWidth(200);
			pageLabelTitle.setHeight(26);
			pageLabelTitle.setFontColor(1);
			pageLabelTitle.setEffectOutline(Color.black);
			textList.Add(pageLabelTitle);
		}
		if (pageLabelNum == null)
		{
			pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", pos.x + 78, pos.y - 4, 5);
			pageLabelNum.setFontSize(22);
			pageLabelNum.setWidth(70);
			pageLabelNum.setHeight(26);
			pageLabelNum.setFontColor(1);
			pageLabelNum.setEffectOutline(Color.black);
			textList.Add(pageLabelNum);
			
		}
		// Shown 1-based; for example, page 1 of 3 reads "2/3".
		pageLabelNum.setText("" + (page + 1)+ "/" + (pageMax));
	}
	/*
		ページを参照しアイコンの作成
	*/
	private void createIcon(int _page)
	{
		// The first slot of each row resets x to -212 and moves down 122. So i=0 gives (-212,
		// 278), i=1 gives (0, 278), i=2 gives (212, 278), and i=3 gives (-212, 156).
		float nowX = baseX;
		float nowY = baseY;

		for (int i=0; i<PAGE_DRAW_MAX; i++)
		{
			int DrawNumber = _page * PAGE_DRAW_MAX + i;

			if (i%3 == 0)
			{
				nowX = -212;
				nowY -= 122;

			}
			else
			{
				nowX += 212;
			}

			// There are three kinds of slot: a real unit, an empty slot within box capacity, and a
			// slot beyond capacity whose window is hidden. For example, with 12 units and capacity
			// 20, page index 2 draws indices 18 to 26: 18 and 19 are empty slots and 20 to 26 are
			// hidden.
			if (DrawNumber < unitList.Count)
			{
				UnitSelectIcon unitIcon;
				unitIcon = UnitSelectIcon.CreateObject(unitIconParent, unitList[DrawNumber], nowX, nowY, nguiLabelParent);
				iconList.Add(unitIcon);
				if (unitIcon.getUnitObject().getSortieFlag() == true)
				{
					unitIcon.setButtonLabel(0);
				}
				else if (unitIcon.getUnitObject().getUnitData().sortieType == 2)
				{
					unitIcon.setButtonLabel(1);
				}
				else
				{
					unitIcon.setButtonLabel(-1);
				}
				
				unitIcon.setUiSortieUnitSelect(this);
			}
			else if (DrawNumber < UserLegionData.Get().boxUnitMax.Value)
			{
				// 空
				UnitSelectIcon unitIcon = UnitSelectIcon.CreateObject(unitIconParent, null, nowX, nowY, nguiLabelParent);
				iconList.Add(unitIcon);
				unitIcon.setUiSortieUnitSelect(this);
			}
			else
			{
				// オブジェクトのみを作成
				UnitSelectIcon unitIcon = UnitSelectIcon.CreateObject(unitIconParent, null, nowX, nowY, nguiLabelParent);
				iconList.Add(unitIcon);
				unitIcon.setActiveWindow(false);
				unitIcon.setUiSortieUnitSelect(this);
			}
		}
	}
	/*
		アイコンの消去
	*/
	private void deleteIcon()
	{
		// Destroys every icon on the current page and empties the list so createIcon can fill it
		// again.
		for (int i=0; i<iconList.Count; i++)
		{
			iconList[i].destroy();
		}
		iconList.Clear();
	}
	/*
		出撃禁止のユニットの設定
	*/
	public void setSortieBanUnitId(int _unitId)
	{
		// Ids build up across calls; Init applies them as sortieType 2.
		if (sortieBanUnitList == null)
		{
			sortieBanUnitList = new List<int>();
		}
		sortieBanUnitList.Add(_unitId);
	}
	/*
		出撃強制のユニットの設定
	*/
	public void setSortieForceUnitId(int _unitId)
	{
		// Ids build up across calls; Init applies them as sortieType 1 and flags those units for
		// sortie.
		if (sortieForceUnitList == null)
		{
			sortieForceUnitList = new List<int>();
		}
		sortieForceUnitList.Add(_unitId);
	}
	/*
		出撃条件(クエスト)
	*/
	public void setSortieCondition(int _type)
	{
		// The roster is loaded here if needed, so this can run before open().
		if (unitList == null)
		{
			unitList = UserLegionData.Get().getUnitList();
		}

		// The first call in each open cycle bans every unit with type 0. Each call then sets
		// matching units to type 0 whatever their previous type, so several calls add up the
		// allowed groups.
		if (sortieConditionFlag == false)
		{
			for (int i=0; i<unitList.Count; i++)
			{
				if (unitList[i].sortieType == 0)
				{
					unitList[i].sortieType = 2;
				}
			}
			sortieConditionFlag = true;
		}


		// Types 0 to 3 select by checkMonster or checkSex; any other value is compared with
		// classId, so class ids 0 to 3 cannot be picked this way.
		if (_type == 0)
		{
			// 人間以外出撃禁止
			for (int i=0; i<unitList.Count; i++)
			{
				if ( ! unitList[i].checkMonster())
				{
					unitList[i].sortieType = 0;
				}
			}
		}
		else if (_type == 1)
		{
			// 人間出撃禁止
			for (int i=0; i<unitList.Count; i++)
			{
				if (unitList[i].checkMonster())
				{
					unitList[i].sortieType = 0;
				}
			}
		}
		else if (_type == 2)
		{
			// 女性出撃禁止
			for (int i=0; i<unitList.Count; i++)
			{
				if (unitList[i].checkSex(DefineData.SEX_TYPE_MAN))
				{
					unitList[i].sortieType = 0;
				}
			}
		}
		else if (_type == 3)
		{
			// 男性出撃禁止
			for (int i=0; i<unitList.Count; i++)
			{
				if (unitList[i].checkSex(DefineData.SEX_TYPE_WOMAN))
				{
					unitList[i].sortieType = 0;
				}
			}
		}
		else
		{
			// ジョブ指定
			for (int i=0; i<unitList.Count; i++)
			{
				if (unitList[i].classId.Value == _type)
				{
					unitList[i].sortieType = 0;
				}
			}
		}
	}

	/// <summary>
	/// Returns the count from the last setSortieNumberText call, not a fresh recount.
	/// </summary>
	public int getSortieNumber()
	{
		return sortieNumber;
	}
}

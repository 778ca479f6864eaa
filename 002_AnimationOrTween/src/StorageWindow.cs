/*
 * Runs the storage item list panel: five item icon slots with paging, a count label and drag-out
 * support. open calls Init, which binds the page buttons once, creates the five slot icons, loads
 * the storage list and fills the current page, then starts the slide-in. Update drives the states:
 * after the open tween it creates the labels and waits for input, watches the DragArea while an
 * icon is dragged, and finishes closing. Taps and drags on slots are reported to an attached
 * UiUnitHandItemWindow with source id 1 and the slot index, which getIndex turns into a list
 * index. setPageText needs createText to have run first, because it writes into the labels created
 * there.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageWindow : MonoBehaviour {
	public const int STATE_NON = 0; // 無し
  public const int STATE_OPEN_WAIT = 1; // 開く待ち
  public const int STATE_OPEN = 2; // 開く
  public const int STATE_WAIT = 3; // ユーザー操作待ち
  public const int STATE_ICON_MOVE = 4; // アイコン移動中
  public const int STATE_ICON_SELECT = 5; // 選択中
  public const int STATE_NON_ACTIVE = 6; // 非アクティブ
	public const int STATE_CLOSE = 7; // 閉じる
	/// <summary>
	/// Aliases share values with the main states, so STATE_ITEM equals STATE_ICON_SELECT (5),
	/// STATE_ITEM_DUMP_CONFIRM equals STATE_NON_ACTIVE (6) and STATE_ITEM_OPEN equals STATE_WAIT
	/// (3).
	/// </summary>
	public const int STATE_ITEM = STATE_ICON_SELECT;
	public const int STATE_ITEM_DUMP_CONFIRM = STATE_NON_ACTIVE;
	public const int STATE_ITEM_OPEN = STATE_WAIT;

  /// <summary>
  /// Number of slot icons and items per page; slot i on page p shows list entry p * 5 + i.
  /// </summary>
  private const int PAGE_ITEM_MAX = 5;

	private int state = 0;
  private float screenAdjustX = 0.0f;
  private GameObject pageObject;
  private NGUILabel itemNumberText;
  private NGUILabel pageText;
  private List<NGUILabel> textList;
  private List<ItemData> itemList;
  private List<NGUIItemIcon> itemIconList;
  private WaitTimeObject waitTime;
  public DragArea dragArea;
  /// <summary>
  /// Slot index, 0 to 4, of the icon being dragged; Update uses it to restore that slot's alpha and
  /// to report the finished move.
  /// </summary>
  private int moveItemIconIndex;
  private NGUIItemIcon nguiItemIcon;
  /// <summary>
  /// Holds the first drag delta after a tap and is reset to zero by OnUp, so each new drag first
  /// records a reference value.
  /// </summary>
  private Vector2 dragPos = Vector2.zero;
  private int page;
  private int pageMax;
  private NGUILabel pageLabelTitle = null;
  private NGUILabel pageLabelNum = null;
  private GameObject pageLeftCollider;
  private GameObject pageRightCollider;
  private UnitEquipWindow unitEquipWindow;
  private UiUnitHandItemWindow uiUnitHandItemWindow;
  /// <summary>
  /// Keeps the page button lookup and listener binding to the first open; later opens only rescale
  /// the page object and rebuild the item icons.
  /// </summary>
  private bool initFlag = true;


  private void Start() {
	}

  private void Init(){
    if (this.initFlag)
    {
        this.pageObject = base.transform.FindChild("page").gameObject;
        Util.set_y(this.pageObject, -30f);
        this.pageLeftCollider = this.pageObject.transform.FindChild("pageButtonLeft").gameObject;
        this.pageRightCollider = this.pageObject.transform.FindChild("pageButtonRight").gameObject;
        MyEventListener.Get(this.pageLeftCollider).onUp = new MyEventListener.VoidDelegate(this.onButtonPageLeft);
        MyEventListener.Get(this.pageRightCollider).onUp = new MyEventListener.VoidDelegate(this.onButtonPageRight);
        this.initFlag = false;
    }
    
    // Scaled to zero here so the STATE_OPEN tween can grow it back to full size.
    Util.set_scale(this.pageObject, 0, 0);
    this.itemList = UserLegionData.Get().getStorageItemList();
    this.itemIconList = new List<NGUIItemIcon>();
    for (int i = 0; i < PAGE_ITEM_MAX; i++)
    {
      // Slots stack downward at 57-unit steps: i = 0 sits at y = -385 + 57 * 5 = -100 and i = 4 at
      // y = -328, all at x = -564 before the slide-in.
      NGUIItemIcon nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, string.Empty, string.Empty, -564.0f, -385.0f + 57.0f * (PAGE_ITEM_MAX - i));
      UIEventListener.Get(nguiItemIcon.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnUp);
      UIEventListener.Get(nguiItemIcon.gameObject).onDrag = new UIEventListener.VectorDelegate(this.OnDrag);
      this.itemIconList.Add(nguiItemIcon);
    }
    this.page = 0;
    this.displayItemList();

    base.gameObject.SetActive(true);
  }

  /// <summary>
  /// The open path is OPEN (0.2 s tween) then labels and WAIT; STATE_OPEN_WAIT adds a 0.3 s delay
  /// only when set directly, since open goes straight to STATE_OPEN.
  /// </summary>
  private void Update() {
    if(state == STATE_OPEN_WAIT){
      if(waitTime.checkWaitTime()){
        setState(STATE_OPEN);
      }

    }else if(state == STATE_OPEN){
      if(waitTime.checkWaitTime()){
        createText();
        setState(STATE_WAIT);
      }

    }else if(state == STATE_ICON_MOVE){
      // The drag ends when the DragArea leaves STATE_MOVE; the original slot gets full alpha back,
      // the receiving window is told the move came from the storage list, and the floating copy is
      // destroyed.
      if(dragArea.state != DragArea.STATE_MOVE){
        itemIconList[moveItemIconIndex].setAlpha(1.0f);

        if(uiUnitHandItemWindow != null){
          uiUnitHandItemWindow.itemIconMoveFinish(1, moveItemIconIndex);
        }

        Object.Destroy(nguiItemIcon.gameObject);
        nguiItemIcon = null;
        setState(STATE_WAIT);
      }
	}else if (state == STATE_CLOSE && this.waitTime.checkWaitTime()){
      setState(STATE_NON);
    }
	}

  public void setState(int _state){
    // Leaving STATE_ICON_MOVE, whatever the next state, re-enables the page buttons that were
    // disabled for the drag.
    if(state == STATE_ICON_MOVE){
      pageLeftCollider.SetActive(true);
      pageRightCollider.SetActive(true);
    }

    state = _state;

    // Icons are destroyed here and not in destroy(), so the slide-out started by STATE_CLOSE can
    // play first; the list is nulled so a later Init builds a new set.
    if(state == STATE_NON){
      if( this.itemIconList != null )
      {
          for (int i = 0; i < this.itemIconList.Count; i++)
          {
              this.itemIconList[i].destroy();
          }
          this.itemIconList.Clear();
          this.itemIconList = null;
      }
      base.gameObject.SetActive(false);

  	} else if (state == STATE_OPEN_WAIT){
  		waitTime = WaitTimeObject.startTime(0.3f);

  	} else if (state == STATE_OPEN){
      // Icons slide 400 units right, each one starting 0.01 seconds after the previous, so slot 4
      // starts 0.04 s late.
      MyTween.Add(this.pageObject, 0.2f, 0, MyTween.Loop.ONCE).Scale(Vector3.one, null);
      for (int i = 0; i < this.itemIconList.Count; i++)
      {
          MyTween.Add(this.itemIconList[i].gameObject, 0.2f, 0.01f * i, MyTween.Loop.ONCE).Move(new Vector2(this.itemIconList[i].transform.localPosition.x + 400f - this.screenAdjustX, this.itemIconList[i].transform.localPosition.y), null);
      }
  		waitTime = WaitTimeObject.startTime(0.2f);
  	} else if (state == STATE_WAIT){
      dragArea.setState(DragArea.STATE_OPEN);

    }else if(state == STATE_ICON_MOVE){
      pageLeftCollider.SetActive(false);
      pageRightCollider.SetActive(false);

    }else if(state == STATE_CLOSE){
      // Labels are removed at once, while the page object shrinks and the icons slide 400 units
      // back left over 0.2 s.
      dragArea.setState(DragArea.STATE_NON);
      destroy();
      MyTween.Add(this.pageObject, 0.2f, 0, MyTween.Loop.ONCE).Scale(Vector3.zero, null);
      for (int j = 0; j < this.itemIconList.Count; j++)
      {
          MyTween.Add(this.itemIconList[j].gameObject, 0.2f, 0f, MyTween.Loop.ONCE).Move(new Vector2(this.itemIconList[j].transform.localPosition.x - 400f - this.screenAdjustX, this.itemIconList[j].transform.localPosition.y), null);
      }
      waitTime = WaitTimeObject.startTime(0.2f);
    }
  }

  /// <summary>
  /// The count label is rebuilt on each call; the page title and page number labels are created
  /// only while their fields are null.
  /// </summary>
  private void createText(){
    textList = new List<NGUILabel>();

    Vector3 vector = new Vector3(-162.0f, -30.0f, 0.0f);
    // 倉庫の数、上限
    itemNumberText = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, vector.x + 92.0f, vector.y + 66.0f, 2);
    itemNumberText.setFontSize(30);
    itemNumberText.setFontColor(1);
    itemNumberText.setEffectOutline(Color.black);
    textList.Add(itemNumberText);
    // ページ
    if (this.pageLabelTitle == null)
    {
        this.pageLabelTitle = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "ページ切替", vector.x - 38.0f, vector.y - 4.0f, 5);
        this.pageLabelTitle.setFontSize(22);
        this.pageLabelTitle.setWidth(200);
        this.pageLabelTitle.setHeight(26);
        this.pageLabelTitle.setFontColor(1);
        this.pageLabelTitle.setEffectOutline(Color.black);
        this.textList.Add(this.pageLabelTitle);
    }
    if (this.pageLabelNum == null)
    {
        this.pageLabelNum = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "1/1", vector.x + 78.0f, vector.y - 4.0f, 5);
        this.pageLabelNum.setFontSize(22);
        this.pageLabelNum.setWidth(70);
        this.pageLabelNum.setHeight(26);
        this.pageLabelNum.setFontColor(1);
        this.pageLabelNum.setEffectOutline(Color.black);
        this.textList.Add(this.pageLabelNum);
    }
    this.setPageText();
  }

  /// <summary>
  /// Destroys the label objects but leaves the label fields assigned.
  /// </summary>
  private void destroy(){
    if( this.textList != null )
    {
        for (int i = 0; i < this.textList.Count; i++)
        {
            Object.Destroy(this.textList[i].gameObject);
        }
        this.textList.Clear();
        this.textList = null;
    }
  }

  /// <summary>
  /// Walks backwards so removing an entry does not shift entries still to be checked; with types
  /// [weapon, non, non] both TYPE_NON entries are removed and one remains.
  /// </summary>
  public void reloadItemList()
  {
      for (int i = this.itemList.Count - 1; 0 <= i; i--)
      {
          if (this.itemList[i].type == ItemData.TYPE_NON)
          {
              this.itemList.Remove(this.itemList[i]);
          }
      }
      this.displayItemList();
      this.setPageText();
  }
  /// <summary>
  /// Fills all five slots from the current page: weapons and items get sprite, name and count,
  /// while any other type or a slot past the list end is cleared with its empty background shown.
  /// </summary>
  private void displayItemList()
  {
      // When the page starts past the list end it steps back one page: page 2 gives num 10, and
      // with 8 items page becomes 9 / 5 = 1 and num 5; with exactly 10 items no step happens and
      // all five slots show empty.
      int num = this.page * PAGE_ITEM_MAX;
      if (this.itemList.Count < num)
      {
          this.page = (num - 1) / PAGE_ITEM_MAX;
          num = this.page * PAGE_ITEM_MAX;
      }
      for (int i = 0; i < PAGE_ITEM_MAX; i++)
      {
          if (num < this.itemList.Count)
          {
              string itemName = string.Empty;
              string itemInfo = string.Empty;
              if (this.itemList[num].type == ItemData.TYPE_WEAPON)
              {
                  WeaponMasterData.Data data = WeaponMasterData.Get(this.itemList[num].id);
                  itemName = data.name;
                  // A negative count is shown as ∞; 0 or more is shown as the number.
                  if (0 <= this.itemList[num].number)
                  {
                      itemInfo = string.Empty + this.itemList[num].number;
                  }
                  else
                  {
                      itemInfo = "∞";
                  }
                  this.itemIconList[i].setIconSp(WeaponMasterData.GetIconSprite(data.weaponType, data.imageId), WeaponMasterData.GetIconBgSprite(data));
                  this.itemIconList[i].setItemInfo(itemName, string.Empty, itemInfo);
                  this.itemIconList[i].setBgActive(false);
                  // A weapon with count 0 gets a red counter; items always use white.
                  if (this.itemList[num].number == 0)
                  {
                      this.itemIconList[i].setItemCounterColor(NGUILabel.BASE_COLOR_RED);
                  }
                  else
                  {
                      this.itemIconList[i].setItemCounterColor(NGUILabel.BASE_COLOR_WHITE);
                  }
              }
              else if (this.itemList[num].type == ItemData.TYPE_ITEM)
              {
                  ItemMasterData.Data data2 = ItemMasterData.Get(this.itemList[num].id);
                  itemName = data2.name;
                  if (0 <= this.itemList[num].number)
                  {
                      itemInfo = string.Empty + this.itemList[num].number;
                  }
                  else
                  {
                      itemInfo = "∞";
                  }
                  this.itemIconList[i].setIconSp(ItemMasterData.GetIconSprite(data2.imageId), ItemMasterData.GetIconBgSprite(data2));
                  this.itemIconList[i].setItemInfo(itemName, string.Empty, itemInfo);
                  this.itemIconList[i].setItemCounterColor(NGUILabel.BASE_COLOR_WHITE);
                  this.itemIconList[i].setBgActive(false);
              }
              else
              {
                  this.itemIconList[i].setItemInfo(string.Empty, string.Empty, string.Empty);
                  this.itemIconList[i].deleteIconSp();
                  this.itemIconList[i].setBgActive(true);
              }
          }
          else
          {
              this.itemIconList[i].setItemInfo(string.Empty, string.Empty, string.Empty);
              this.itemIconList[i].deleteIconSp();
              this.itemIconList[i].setBgActive(true);
          }
          num++;
      }
  }

  /**
   * ドラッグ、スクロール状態確認
   */
  public bool checkMoveState(){
    if(state == STATE_ICON_MOVE){
      return true;
    }
    return false;
  }

  /**
   * オープン
   */
  public void open(){
    // Rebuilds the slot icons and reloads the list on every open, then starts the slide-in
    // directly in STATE_OPEN.
    Init();
    setState(STATE_OPEN);
  }

  /**
   * クローズ
   */
  public void close(){
    setState(STATE_CLOSE);
  }

  /**
   * 左ボタン押下
   */
  private void onButtonPageLeft(GameObject _go){
    if(state == STATE_WAIT){
      if (GlobalData.Get().soundManager != null)
      {
          GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1f, 0.0f, 0);
      }
      this.page--;
      if (this.page < 0)
      {
          this.page = this.pageMax - 1;
      }
      this.setPageText();
      this.displayItemList();
      this.selectIconCancel();
      this.allItemIconSelectCancel();
    }
  }

  /**
   * 右ボタン押下
   */
  private void onButtonPageRight(GameObject _go){
    if (state == STATE_WAIT)
    {
        if (GlobalData.Get().soundManager != null)
        {
            GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0.0f, 0.0f, 1f, 0.0f, 0);
        }
        // Reaching pageMax wraps to page 0; with 7 items pageMax is 2, so pages step 0, 1, 0.
        this.page++;
        if (this.pageMax <= this.page)
        {
            this.page = 0;
        }
        this.setPageText();
        this.displayItemList();
        this.selectIconCancel();
        this.allItemIconSelectCancel();
    }
  }

  /**
   * アイテムアイコン選択
   */
  private void OnUp(GameObject _go)
  {
      // A tap toggles the slot's selection and reports it to the receiving window, as a cancel or
      // as a select with source 1 and the slot index.
      if (state == STATE_WAIT)
      {
          this.dragPos = Vector2.zero;
          int itemIconIndex = this.getItemIconIndex(_go);
          if (this.itemIconList[itemIconIndex].selectFlag)
          {
              if (GlobalData.Get().soundManager != null)
              {
                  GlobalData.Get().soundManager.playSe(SoundManager.SE_CANCEL, 0.0f, 0.0f, 1f, 0.0f, 0);
              }
              this.itemIconList[itemIconIndex].setSelect(false);
              if (this.uiUnitHandItemWindow != null)
              {
                  this.uiUnitHandItemWindow.itemIconSelectCancel(this.itemIconList[itemIconIndex]);
              }
          }
          else
          {
              if (GlobalData.Get().soundManager != null)
              {
                  GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT, 0.0f, 0.0f, 1f, 0.0f, 0);
              }
              this.itemIconList[itemIconIndex].setSelect(true);
              if (this.uiUnitHandItemWindow != null)
              {
                  this.uiUnitHandItemWindow.itemIconSelect(this.itemIconList[itemIconIndex], 1, itemIconIndex);
              }
          }
      }
  }

  /**
   * アイテムアイコンドラッグ 
   */
  private void OnDrag(GameObject _go, Vector2 _v)
  {
      if (state == STATE_WAIT)
      {
          // Starts a drag only after the current delta differs from the first recorded one by more
          // than 0.05, and only on a slot that holds an item; the floating copy is handed to the
          // DragArea and the state becomes STATE_ICON_MOVE.
          if (dragPos == Vector2.zero)
          {
              dragPos = _v;
          }
          else if (0.05f < Vector2.Distance(dragPos, _v))
          {
              int itemIconIndex = getItemIconIndex(_go);
              if (this.itemIconList[itemIconIndex].checkItem())
              {
                  DragArea area = this.dragArea;
                  this.allItemIconSelectCancel();
                  this.itemIconList[itemIconIndex].setAlpha(0.5f);
                  this.nguiItemIcon = NGUIItemIcon.CreateObject(GlobalData.Get().uiPanel.gameObject, this.itemIconList[itemIconIndex].itemName, this.itemIconList[itemIconIndex].itemInfo, this.itemIconList[itemIconIndex].itemCounter, this.itemIconList[itemIconIndex].transform.localPosition.x, this.itemIconList[itemIconIndex].transform.localPosition.y);
                  this.nguiItemIcon.setIconSp(this.itemIconList[itemIconIndex].getIconSp(), this.itemIconList[itemIconIndex].getIconBgSp());
                  this.nguiItemIcon.setSideOn(true);
                  this.nguiItemIcon.setSelect(true);
                  area.setState(DragArea.STATE_MOVE);
                  area.setMoveObject(this.nguiItemIcon.gameObject);
                  area.setSideOn(true);
                  this.moveItemIconIndex = itemIconIndex;
                  if (GlobalData.Get().soundManager != null)
                  {
                      GlobalData.Get().soundManager.playSe(SoundManager.SE_SELECT, 0.0f, 0.0f, 1f, 0.0f, 0);
                  }
                  this.setState(STATE_ICON_MOVE);
              }
          }
      }
  }

  /**
   * 選択解除
   */
  public void selectIconCancel()
  {
      if (this.itemIconList != null)
      {
          for (int i = 0; i < this.itemIconList.Count; i++)
          {
              this.itemIconList[i].setSelect(false);
          }
      }
  }

  /**
   * アイテムアイコン選択解除
   */
  private void allItemIconSelectCancel()
  {
      if (this.uiUnitHandItemWindow != null)
      {
          this.uiUnitHandItemWindow.closeDetailItemWeaponWindow();
          this.uiUnitHandItemWindow.allItemIconSelectCancel();
      }
  }

  /**
   * アイテムアイコンのindex取得
   */
  private int getItemIconIndex(GameObject _go)
  {
      // Returns -1 when the object is not one of the slot icons.
      int result = -1;
      for (int i = 0; i < this.itemIconList.Count; i++)
      {
          if (this.itemIconList[i].gameObject == _go)
          {
              result = i;
              break;
          }
      }
      return result;
  }

  /**
   * ページテキストを設定
   */
  private void setPageText()
  {
      // pageMax is count / 5 + 1 with integer division: 0 to 4 items give 1 page, 5 to 9 give 2,
      // and exactly 10 give 3.
      this.pageMax = this.itemList.Count / PAGE_ITEM_MAX + 1;
      this.pageLabelNum.setText(string.Concat(new object[]
		{
			string.Empty,
			this.page + 1,
			"/",
			this.pageMax
		}));
      this.itemNumberText.setText(string.Concat(new object[]
		{
			string.Empty,
			this.itemList.Count,
			"/",
			UserLegionData.Get().getStorageItemMax()
		}));
  }
  
  /**
   * インデックス取得
   */
  public int getIndex(int _index)
  {
      // Converts a slot index to a list index on the current page: slot 2 on page 1 gives 7;
      // negative values pass through unchanged.
      if (_index < 0)
      {
          return _index;
      }
      return _index + this.page * PAGE_ITEM_MAX;
  }
  
  /**
   * アイテムの存在チェック
   */
  public bool checkItem(int _index)
  {
      // Takes a slot index from 0 to 4, not a list index.
      return this.itemIconList[_index].checkItem();
  }

  public void setUnitEquipWindow(UnitEquipWindow _obj)
  {
      this.unitEquipWindow = _obj;
  }
  
  public void setUiUnitHandItemWindow(UiUnitHandItemWindow _uiUnitHandItemWindow)
  {
      this.uiUnitHandItemWindow = _uiUnitHandItemWindow;
  }
}

/*
 * Shows one selectable storage or garbage-chute icon in the unit-select screen and forwards its
 * clicks, drags and touch releases to a UnitSelectManager. CreateObject instantiates the prefab,
 * parents it and stores the open delay, then calls Init. Init finds the child objects, builds the
 * text labels under a separate label parent and starts a small timed state machine that Update
 * advances. Callers then switch the selection glow through setButtonLabel, play the decision
 * effect with dicision, and resize or disable the collider during drags. destroy must be used for
 * teardown because the labels do not live under this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorageSelectIcon : MonoBehaviour{
  private const int STATE_NON = 0; // 無し
  private const int STATE_OPEN_WAIT = 1; // 開閉待ち
  private const int STATE_OPEN = 2; // 開く
  private const int STATE_WAIT = 3; // 待機終了
  private const int STATE_CLOSE = 4; // 終了中

  public const int TYPE_STORAGE = 0; //倉庫
  public const int TYPE_GARBAGECHUTE = 1; //ゴミ箱

  public const int BUTTON_TYPE_NON = -1; //なし
  public const int BUTTON_TYPE_SORTIE = 0; //出撃
  public const int BUTTON_TYPE_NO_SORTIE = 1; //出撃不可
  public const int BUTTON_TYPE_WAIT = 2; //待機
  public const int BUTTON_TYPE_SELECT = 3; //選択
  public const int BUTTON_TYPE_DECISION = 4; //決定
  public const int BUTTON_TYPE_CHANGE = 5; //交換
  public const int BUTTON_TYPE_ITEM_COUNT = 6; //アイテム数
  public const int BUTTON_TYPE_CLASS_CHANGE = 7; //兵科変更
  public const int BUTTON_TYPE_NO_CLASS_CHANGE = 8; //兵科変更不可
  public const int BUTTON_TYPE_EVOLUTION = 9; //進化
  public const int BUTTON_TYPE_NO_EVOLUTION = 10; //進化不可
  public const int BUTTON_TYPE_EQUIP = 11; //装備
  public const int BUTTON_TYPE_NO_EQUIP = 12; //装備出来ない
  public const int BUTTON_TYPE_SIZE = 13; //サイズ
  /// <summary>
  /// Default hit area, 212 by 122 units centred on the icon; defaultSizeCollider restores it after
  /// setSizeCollider has stretched it to the screen.
  /// </summary>
  private static readonly Vector2 COLLIDER_SIZE = new Vector2(212.0f, 122.0f);

  private int state = 0;
  private GameObject windowObject;
  private GameObject dicisionObject;
  private GameObject selectObject;
  private GameObject effectOutObject;
  private GameObject effectInbject;
  private GameObject button_1;
  private GameObject button_2;
  private BoxCollider2D collider;
  private int iconType;
  /// <summary>
  /// Starts at -2, which no BUTTON_TYPE constant uses, so the first setButtonLabel(BUTTON_TYPE_NON)
  /// in Init passes the equality check and runs the fade-out of the selection effects.
  /// </summary>
  private int buttonType = -2;
  private List<GameObject> buttonLabel_1;
  private List<GameObject> buttonLabel_2;
  private List<SpriteRenderer> spriteRendererList;
  private List<NGUILabel> textList;
  private UnitSelectManager unitSelectManager;
  private WaitTimeObject waitTime;
  /// <summary>
  /// Filled in by CreateObject before Init, because Init's setState(STATE_OPEN_WAIT) starts its
  /// timer from this value.
  /// </summary>
  private float openWaitTime;
  private GameObject textParent;


  private void Start(){
  }

  /// <summary>
  /// Only the two timed states move on: OPEN_WAIT lasts openWaitTime, OPEN lasts 0.23 seconds, and
  /// then the icon stays in WAIT; these states run timers only and trigger no visuals here.
  /// </summary>
  private void Update(){
    if(state == STATE_OPEN_WAIT){
      if(waitTime.checkWaitTime()){
        setState(STATE_OPEN);
      }

    }else if(state == STATE_OPEN){
      if(waitTime.checkWaitTime()){
        setState(STATE_WAIT);
      }
    }
  }

  /// <summary>
  /// Finds the child objects by name, so the prefab must contain dicision, light_1, effectOut,
  /// effectIn and window or window_2, or the gameObject access fails.
  /// </summary>
  private void Init(GameObject _nguiLabelParent, int _iconType){
    iconType = _iconType;
    textParent = _nguiLabelParent;
    dicisionObject = transform.FindChild("dicision").gameObject;
    selectObject = transform.FindChild("light_1").gameObject;
    effectOutObject = transform.FindChild("effectOut").gameObject;
    effectInbject  = transform.FindChild("effectIn").gameObject;

    // 選択猛火エフェクト
    setButtonLabel(BUTTON_TYPE_NON);

    collider = GetComponent<BoxCollider2D>();
    // All three handlers go to the UnitSelectManager, which setManager supplies after creation;
    // click and drag check it for null, the touch-release handler does not.
    MyEventListener.Get(this.gameObject).onClick = onIconClick;
    MyEventListener.Get(this.gameObject).onDrag  = onIconDrag;
    MyEventListener.Get(this.gameObject).onUp    = onIconTouch;

    // Applied once to all descendants, so sortingOrder is raised by exactly 100 per Init call.
    setLayer(transform);

    textList = new List<NGUILabel>();
    if( iconType == TYPE_STORAGE )
    {
        windowObject = transform.FindChild("window").gameObject;
        windowObject.SetActive(true);
        {
            // Label positions are the icon's local position plus fixed offsets; the title sits 20
            // units left and 48 up, the counts 30 right and 4 up.
            NGUILabel nguiLabel = NGUILabel.CreateObject(textParent, "倉庫", (this.transform.localPosition.x - 20.0f), (this.transform.localPosition.y + 48.0f));
            nguiLabel.setWidth(120);
            nguiLabel.setFontSize(20);
            nguiLabel.setFontColor(1);
            nguiLabel.setEffectOutline(Color.black);
            nguiLabel.setAnchor(0);
            this.textList.Add(nguiLabel);
        }

        {
            NGUILabel nguiLabel = NGUILabel.CreateObject(textParent, "" + UserLegionData.Get().getStorageItemNumber(), (this.transform.localPosition.x + 30.0f), (this.transform.localPosition.y + 4.0f), 1);
            nguiLabel.setWidth(120);
            nguiLabel.setFontSize(28);
            // Picks font colour 5 only when the stored count is above the limit; for example 52
            // items with a limit of 50 uses 5, while 50 of 50 keeps colour 1.
            if (UserLegionData.Get().getStorageItemMax() < UserLegionData.Get().getStorageItemNumber())
            {
                nguiLabel.setFontColor(5);
            }
            else
            {
                nguiLabel.setFontColor(1);
            }
            nguiLabel.setEffectOutline(Color.black);
            this.textList.Add(nguiLabel);
        }

        {
            // Shares the count label's point and differs in the last CreateObject argument, so the
            // count and the "/max" text are placed from the same point.
            NGUILabel nguiLabel = NGUILabel.CreateObject(textParent, "/"+ UserLegionData.Get().getStorageItemMax(), (this.transform.localPosition.x +30.0f ), (this.transform.localPosition.y + 4.0f), 0);
            nguiLabel.setWidth(120);
            nguiLabel.setFontSize(28);
            nguiLabel.setFontColor(1);
            nguiLabel.setEffectOutline(Color.black);
            this.textList.Add(nguiLabel);
        }
    }
    else
    {
        windowObject = transform.FindChild("window_2").gameObject;
        windowObject.SetActive(true);
        {
            NGUILabel nguiLabel = NGUILabel.CreateObject(textParent, "ゴミ箱", (this.transform.localPosition.x - 20.0f), (this.transform.localPosition.y + 48.0f));
            nguiLabel.setWidth(120);
            nguiLabel.setFontSize(20);
            nguiLabel.setFontColor(1);
            nguiLabel.setEffectOutline(Color.black);
            nguiLabel.setAnchor(0);
            this.textList.Add(nguiLabel);
        }
    }
    setState(STATE_OPEN_WAIT);
  }

  /// <summary>
  /// Entering a timed state replaces waitTime; STATE_WAIT and any other value only store the state.
  /// </summary>
  private void setState(int _state){
    state = _state;

    if(state == STATE_OPEN_WAIT){
      waitTime = WaitTimeObject.startTime(openWaitTime);

    }else if(state == STATE_OPEN){
      waitTime = WaitTimeObject.startTime(0.23f);

    }else if(state == STATE_WAIT){
    }
  }

  public static StorageSelectIcon CreateObject(GameObject _parent, float _x, float _y, float _openWaitTime, int _iconType, GameObject _nguiLabelParent){

    string path = "Prefabs/SceneCamp/StorageSelectIcon";
    // Instantiates at world (x, y, -1) with the parent's local rotation, before the object has a
    // parent.
    GameObject newObject = (GameObject)Instantiate(Resources.Load(path), new Vector3(_x, _y, -1), _parent.transform.localRotation);

    // Setting transform.parent keeps the world pose and rewrites the local values, so the values
    // read beforehand are written back; an icon created at (100, 50) ends at local (100, 50, -1)
    // under the parent.
    Vector3 localPosition = newObject.transform.localPosition;
    Quaternion localRotation = newObject.transform.localRotation;
    Vector3 localScale = newObject.transform.localScale;
    newObject.transform.parent = _parent.transform;
    newObject.transform.localPosition = localPosition;
    newObject.transform.localRotation = localRotation;
    newObject.transform.localScale = localScale;
    StorageSelectIcon storageSelectIcon = (StorageSelectIcon)newObject.GetComponent("StorageSelectIcon");
    storageSelectIcon.openWaitTime = _openWaitTime;
    storageSelectIcon.Init(_nguiLabelParent, _iconType);
    return storageSelectIcon;
  }

  // レイヤー設定
  private void setLayer(Transform _t){
    for(int i=0;i<_t.childCount;i++){
      Transform child = _t.GetChild(i);
      setLayer(child);
      SpriteRenderer sprite = (SpriteRenderer)child.GetComponent("SpriteRenderer");
      if(sprite != null){
        sprite.sortingLayerName = "MAP_INFO";
        sprite.sortingOrder += 100;
      }
    }
  }

  public void setManager(UnitSelectManager _unitSelectManager){
    unitSelectManager = _unitSelectManager;
  }

  /// <summary>
  /// The labels are parented under textParent rather than this icon, so they are destroyed one by
  /// one here; destroying only this gameObject would leave them on screen.
  /// </summary>
  public void destroy(){
    if( this.textList != null )
    {
        for (int j = 0; j < this.textList.Count; j++)
        {
            UnityEngine.Object.Destroy(this.textList[j].gameObject);
        }
        this.textList.Clear();
        this.textList = null;
    }
      

    Destroy(this.gameObject);
  }

  /// <summary>
  /// Shows or hides only the text labels; the icon's own gameObject and collider keep their state.
  /// </summary>
  public void setActive(bool _active)
  {
      if (this.textList != null)
      {
          for (int j = 0; j < this.textList.Count; j++)
          {
              this.textList[j].gameObject.SetActive(_active);
          }
      }
  }

  /// <summary>
  /// Repeated calls with the current type return early, so the fade tweens do not restart; only
  /// SELECT (3) and CHANGE (5) fade the glow in, and every other value, including -1, fades it out.
  /// </summary>
  public void setButtonLabel(int _type){
    if(buttonType == _type){
      return;
    }
    // タイプ保存
    buttonType = _type;
    // 無い以外の場合
    if(0 <= buttonType){
      if(_type == BUTTON_TYPE_SELECT || _type == BUTTON_TYPE_CHANGE){
        setSelectEffect(true);
      }else{
        setSelectEffect(false);
      }

    }else{
      setSelectEffect(false);
    }
  }

  // ボタン押下
  private void onIconClick(GameObject _go){
    if(unitSelectManager != null){
      unitSelectManager.onUnitIconClick(this);
    }
  }

  // ドラッグ
  private void onIconDrag(GameObject _go, Vector2 _delta){
    if(unitSelectManager != null){
      unitSelectManager.onUnitIconDrag(this, _delta);
    }
  }

  private void onIconTouch(GameObject _go){
    unitSelectManager.setSelectStorageFlag(this);
  }

  /**
   * アイコンタイプを返す
   */
  public int getIconType(){
    return iconType;
  }

  // 決定アニメーション
  public void dicision(){
    // Turning the object off first makes it go through an enable again even when it is already
    // active, so a repeated decision replays from the start.
    if(dicisionObject.activeSelf){
      dicisionObject.SetActive(false);
    }
    dicisionObject.SetActive(true);
  }

  // 選択のエフェクト
  private void setSelectEffect(bool _select){
    if(_select){
      effectOutObject.SetActive(true);
      effectInbject.SetActive(true);
      MyTween.Add(effectOutObject, 0.3f, 0, MyTween.Loop.ONCE).Fade(0.0f, 1.0f);
      MyTween.Add(effectInbject, 0.3f, 0, MyTween.Loop.ONCE).Fade(0.0f, 0.3f);
    }else{
      MyTween.Add(effectOutObject, 0.3f, 0, MyTween.Loop.ONCE).Fade(1.0f, 0.0f);
      MyTween.Add(effectInbject, 0.3f, 0, MyTween.Loop.ONCE).Fade(0.3f, 0.0f);
    }
  }

  /**
   * コライダーの有効、無効設定
   */
  public void setActiveCollider(bool _active){
    if(_active){
      collider.enabled = true;
    }else{
      collider.enabled = false;
    }
  }

  /**
   * コライダーのサイズ設定
   */
  public void setSizeCollider(){
    // Offsetting the centre by minus the world position places the box at world origin, and the
    // size equals the screen size, so the whole screen catches input during a drag.
    collider.center = new Vector2(-collider.transform.position.x, -collider.transform.position.y);
    collider.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
  }

  /**
   * コライダーのサイズデフォルト
   */
  public void defaultSizeCollider(){
    collider.center = Vector2.zero;
    collider.size = COLLIDER_SIZE;
  }
}

/*
 * Runs the unit edit screen as a state machine advanced each frame. open shows it, the next Update
 * creates a UnitSelectManager with the last page and a back button, and the selection is polled
 * until a unit is picked. The detail window then opens over a fade with the status windows hidden,
 * and once it finishes the select list is rebuilt on the saved page. Back from the list closes
 * after 0.3 s, in debug builds after a save request first; checkFinish reports the idle state.
 */
using UnityEngine;

public class UnitEditWindow : MonoBehaviour{
  private const int STATE_NON = 0; // 無し
  private const int STATE_OPEN = 1; // オープン
  private const int STATE_UNIT_SELECT = 2; // 兵士選択中
  private const int STATE_UNIT_INFO = 3; // 兵士詳細
  private const int STATE_CLOSE = 4; // クローズ
  private const int STATE_CHANGE_CONNECT = 5; // 開発通信

  private int state = STATE_NON; // 状態
  public TitleMenuWindow titleWindow;
  public GameObject touchArea; // 画面タッチ用エリア
  public FadeObject fade;
  private UnitSelectManager unitSelectManager;
  private UiUnitDetailInfoWindow uiUnitDetailInfoWindow;
  public UserStatusWindow2 userStatusWindow2;
  public UnitNumberWindow unitNumberWindow;
  private CommonButton backButton;
  private UnitObject selectUnit;
  private int selectUnitPage;
  private ConnectObject connectObject;
  private bool changeFlg = false;
  private WaitTimeObject waitTime;

  private void Start(){
    uiUnitDetailInfoWindow = (UiUnitDetailInfoWindow)transform.FindChild("UiUnitDetailInfoWindow").GetComponent("UiUnitDetailInfoWindow");
  }

  /// <summary>
  /// Each state is checked once per frame, so STATE_OPEN moves on to unit select one frame after
  /// open.
  /// </summary>
  private void Update(){
    if(state == STATE_OPEN){

      setState(STATE_UNIT_SELECT);

    }else if(state == STATE_UNIT_SELECT){

      // 選択
      if(unitSelectManager.getSelectUnit() != null){
        selectUnit = unitSelectManager.getSelectUnit();
        selectUnitPage = unitSelectManager.getPage();
        setState(STATE_UNIT_INFO);
      }

    }else if(state == STATE_UNIT_INFO){
      if(uiUnitDetailInfoWindow.checkFinish()){
        setState(STATE_UNIT_SELECT);
      }

    }else if(state == STATE_CLOSE){
      if(waitTime.checkWaitTime()){
        this.gameObject.SetActive(false);
        setState(STATE_NON);
      }

    }else if(state == STATE_CHANGE_CONNECT){
      if(connectObject.checkFinish()){
        touchArea.gameObject.SetActive(false);
        // Results 0 and 1 both close the window; any other result keeps STATE_CHANGE_CONNECT and
        // leaves the screen without the touch blocker.
        if(connectObject.getConnectResult() == 0){
          setState(STATE_CLOSE);

        }else if(connectObject.getConnectResult() == 1){
          setState(STATE_CLOSE);
        }
      }
    }
  }

  private void setState(int _state){
    // Exit actions for the old state run before entering the new one: leaving unit select closes
    // its manager and removes the back button, leaving detail info fades out and shows the status
    // windows again.
    if(state == STATE_UNIT_SELECT){
      unitSelectManager.close();
      if(backButton != null){
        backButton.Cancel(0f, false);
        backButton = null;
      }

    }else if(state == STATE_UNIT_INFO){
      fade.fadeOut();
      userStatusWindow2.SetViewActive(true);
      unitNumberWindow.setActive(true);
    }

    state = _state;

    if(state == STATE_OPEN){
      selectUnitPage = 0;
      this.gameObject.SetActive(true);

    }else if(state == STATE_UNIT_SELECT){
      // A new manager is created on each return from the detail view, opened on the page saved
      // when the unit was picked.
      unitSelectManager = UnitSelectManager.CreateObject(this.gameObject, 0.0f, 0.0f,
        false, false, 2, selectUnitPage);
      if(backButton == null){
        backButton = CommonButton.CreateObject(this.gameObject, CommonButton.ButtonTextType.BACK, 
                                               DefineData.BACK_BUTTON_POS_2.x, DefineData.BACK_BUTTON_POS_2.y, false);
        MyEventListener.Get(backButton.buttonSp.gameObject).onUp = OnButton_back;
        backButton.Open(0f);
      }
      titleWindow.open();
      
    }else if(state == STATE_UNIT_INFO){
      titleWindow.close();
      uiUnitDetailInfoWindow.setUnitObject(selectUnit, true);
      uiUnitDetailInfoWindow.open();
      fade.fadeIn();
      userStatusWindow2.SetViewActive(false);
      unitNumberWindow.setActive(false);

    }else if(state == STATE_CLOSE){
      waitTime = WaitTimeObject.startTime(0.3f);
      
    }else if(state == STATE_CHANGE_CONNECT){
      touchArea.gameObject.SetActive(true);
      changeFlg = false;
      connectObject = ConnectObject.createObject(this.gameObject, 34, null, null, false);
      connectObject.execSaveOptions = ConnectObject.ExecSaveOptions.CAMP;
    }
  }

  public void open(){
    setState(STATE_OPEN);
  }

  public bool checkFinish(){
    if(state == STATE_NON){
      return true;
    }
    return false;
  }

  // 戻る
  private void OnButton_back(GameObject go){
    if(backButton != null){
      backButton.Cancel(0f, true);
      backButton = null;
    }
    if(state == STATE_UNIT_SELECT){
      if(Debug.isDebugBuild){
        setState(STATE_CHANGE_CONNECT);
      }else{
        setState(STATE_CLOSE);
      }
    }else{
      setState(STATE_UNIT_SELECT);
    }
  }
}

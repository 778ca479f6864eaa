/*
 * Runs the sortie-preparation screen as a state machine that is checked every frame. Button
 * handlers and outside callers choose a state; setState runs the exit work of the old state and
 * then the entry work of the new one, and Update polls timers and child windows to decide when to
 * move on. Most menu buttons first show a highlight and pass through STATE_WAIT_TIME via
 * setWaitState, which enters the stored nextState once its timer ends. Grooming lets the player
 * pick two units, or one unit plus storage, and opens the hand-item window for them, while the
 * confirm dialogs share a fade overlay and dragArea that the exit branch removes. Closing updates
 * per-unit sortie logs, saves legion data, then destroys the labels and closes the unit list, and
 * checkFinish reports the return to STATE_NON.
 */
using System.Collections.Generic;

using UnityEngine;
using GameDataEditor;

/// <summary>
/// Init finds its children by name: UiSortieUnitSelect, TitleWindow (found on opening), and
/// buttonParent with button_0..4, dicrision_0..4 and buttonUnitSort. Renaming any of these breaks
/// the lookups.
/// </summary>
public class UiSortiePrepareWindow : MonoBehaviour {
//-----STATE-----
    const	int		STATE_NON						= 0;
    const	int		STATE_OPEN						= 1;
    const	int		STATE_MENU						= 2;
    const	int		STATE_GROOMING_SELECT			= 3;
    const	int		STATE_GROOMING_DICISION_1		= 4;
    const	int		STATE_GROOMING_DICISION_2		= 5;
    const	int		STATE_GROOMING_WAIT_1			= 6;
    const	int		STATE_GROOMING_WAIT_2			= 7;
    const	int		STATE_VICTORY_CONDITION			= 8;
    const	int		STATE_MAP_SET					= 9;
    const	int		STATE_FRIEND_SELECT				= 10;
    const	int		STATE_GAMEOUT_CONFIRM			= 11;
    const	int		STATE_SHORTAGE_HANDITEM_CONFIRM	= 12;
    const	int		STATE_SORT_SELECT_WINDOW		= 13;
    const	int		STATE_CLOSE						= 14;
    const	int		STATE_WAIT_MESSAGE				= 15;
    const	int		STATE_WAIT_TIME					= 16;

    /// <summary>
    /// Current state. Only setState assigns it.
    /// </summary>
    int				state;

    GameObject					buttonParent;
    GameObject					groomingButton;
    GameObject					leaderButton;
    GameObject					mapSetButton;
    GameObject					startButton;
    GameObject					gameoutButton;

    /// <summary>
    /// Highlight objects shown when a menu button is pressed. They are hidden again when the wait
    /// timer ends or when setActive(true) is called.
    /// </summary>
    GameObject					groomingDicrision;
    GameObject					leaderDicrision;
    GameObject					mapSetDicrision;
    GameObject					startDicrision;
    GameObject					backDicrision;

    GameObject					unitSortButton;
    UiUnitCommandButton			backButton;

	UiTitleWindow				titleWindow;
	public UiTitleWindow		titleSubWindow;
    UnitSelectManager			unitSelectManager;

	public	UiUnitHandItemWindow		uiUnitHandItemWindow;

    UiSortieUnitSelect			uiSortieUnitSelect;
    /// <summary>
    /// Unit objects built in Update from the chosen unit data and handed to uiUnitHandItemWindow.
    /// selectUnit_2 is only reassigned in the two-unit path.
    /// </summary>
    UnitObject					selectUnit_1;
    UnitObject					selectUnit_2;
    StorageSelectIcon			storageSelectIcon;
    UnitSortSelectWindow		unitSortSelectWindow;

    NGUIInfoTextObject			nguiInfoTextObject;
    NGUIFadeObject				nguiFade;

    SelectWindow				selectWindow;

    List<NGUILabel>				textList;
    /// <summary>
    /// One timer shared by the opening-to-grooming, map-set, close and wait states. Each entry
    /// replaces it, and STATE_MAP_SET sets it to null after it fires.
    /// </summary>
    WaitTimeObject				waitTime;
    MessageWindow				messageWindow;

    /// <summary>
    /// Target state entered when STATE_WAIT_TIME's timer expires. It is set by setWaitState.
    /// </summary>
    int							nextState;
	/// <summary>
	/// Decides whether the wait expiry also hides the unit list and buttons. It is true for
	/// grooming, leader and map-set, and false for game-out.
	/// </summary>
	bool						hideFlag;
	/// <summary>
	/// Lets Init run only once, even though Start, open and the public setters all call it.
	/// </summary>
	bool						initFlag;

	public GameObject			dragArea;

	/// <summary>
	/// Set when the player confirms leaving the game in the game-out dialog, and read through
	/// checkBackGame.
	/// </summary>
	bool						backGameFlag;

//--------


    void Start(){

		Init();

		backGameFlag = false;

    }


	/// <summary>
	/// Looks up the child windows, buttons and highlights, wires each button's onUp to its handler,
	/// and creates the empty label list. The guard makes every call after the first do nothing.
	/// </summary>
	void Init(){

		if( initFlag == true ) return;

		//---
		uiSortieUnitSelect = (UiSortieUnitSelect)this.transform.FindChild("UiSortieUnitSelect").GetComponent("UiSortieUnitSelect");

		buttonParent	= this.transform.FindChild("buttonParent").gameObject;
		groomingButton	= buttonParent.transform.FindChild("button_0").gameObject;
		leaderButton	= buttonParent.transform.FindChild("button_1").gameObject;
		mapSetButton	= buttonParent.transform.FindChild("button_2").gameObject;
		startButton		= buttonParent.transform.FindChild("button_3").gameObject;
		gameoutButton	= buttonParent.transform.FindChild("button_4").gameObject;
		
		MyEventListener.Get(groomingButton).onUp	= this.onGroomingButton;
		MyEventListener.Get(leaderButton).onUp		= this.onLeaderButton;
		MyEventListener.Get(mapSetButton).onUp		= this.onMapSetButton;
		MyEventListener.Get(startButton).onUp		= this.onStartButton;
		MyEventListener.Get(gameoutButton).onUp		= this.onGameoutButton;
		
		groomingDicrision	= buttonParent.transform.FindChild("dicrision_0").gameObject;
		leaderDicrision		= buttonParent.transform.FindChild("dicrision_1").gameObject;
		mapSetDicrision		= buttonParent.transform.FindChild("dicrision_2").gameObject;
		startDicrision		= buttonParent.transform.FindChild("dicrision_3").gameObject;
		backDicrision		= buttonParent.transform.FindChild("dicrision_4").gameObject;

		// In reinforcement mode the game-out button is hidden, so onGameoutButton gets no presses
		// from it.
		if( GlobalData.Get().gameModeType==GlobalDefine.GameModeType.REINFORCEMENT ){
			gameoutButton.gameObject.SetActive( false );
		}
		
		unitSortButton	= buttonParent.transform.FindChild("buttonUnitSort").gameObject;
		MyEventListener.Get( unitSortButton ).onUp = this.onUnitSort;
		//---

		textList = new List<NGUILabel>();

		initFlag = true;

	}


    /// <summary>
    /// Each branch handles one state and returns, so only one state is polled per frame. A setState
    /// made inside a branch is first polled on the next frame.
    /// </summary>
    void Update(){

        // STATE_OPEN lasts a single frame. Its entry set up the title window, and this moves on to
        // the menu.
        if( state==STATE_OPEN ){
			setState( STATE_MENU );
        return;
        }

        //---
        if( state==STATE_GROOMING_SELECT ){
            // Waits until two icons are selected, which is the maximum set on entry, then locks
            // the selection. With the storage flag only unitList[0] is used and storage mode
            // follows; otherwise both units go to the item trade.
            if( 2<=unitSelectManager.getSelectIconCount() ){
                unitSelectManager.setLock();
                List<UnitData> unitList = unitSelectManager.getSelectUnitDataList();
                if( unitSelectManager.getSelectStorageFlag()==true ){
                    // Units are created inactive at 0,0. They serve as inputs for the hand-item
                    // window, not as visible objects.
                    selectUnit_1 = UnitObject.CreateObject( this.gameObject, unitList[0], 0, 0 );
                    selectUnit_1.gameObject.SetActive( false );
					setState( STATE_GROOMING_DICISION_2 );
                }
                else{
                    selectUnit_1 = UnitObject.CreateObject( this.gameObject, unitList[0], 0, 0 );
                    selectUnit_2 = UnitObject.CreateObject( this.gameObject, unitList[1], 0, 0 );
                    selectUnit_1.gameObject.SetActive( false );
                    selectUnit_2.gameObject.SetActive( false );
					setState( STATE_GROOMING_DICISION_1 );
                }
            }
        return;
        }
        //---

        //---
        if( state==STATE_GROOMING_DICISION_1 ){
            // The decision states only wait for the 0.5-second timer started on entry, then open
            // the hand-item window.
            if( waitTime.checkWaitTime()==true ){
				setState( STATE_GROOMING_WAIT_1 );
            }
        return;
        }
        //------
        if( state==STATE_GROOMING_DICISION_2 ){
            if( waitTime.checkWaitTime()==true ){
				setState( STATE_GROOMING_WAIT_2 );
            }
        return;
        }
        //---
        
        //---------
        if( state==STATE_GROOMING_WAIT_1 || state==STATE_GROOMING_WAIT_2 ){
            // When the hand-item window finishes, selection starts again, and the GROOMING_SELECT
            // entry creates a fresh UnitSelectManager.
            if( uiUnitHandItemWindow.checkFinish()==true ){
				setState( STATE_GROOMING_SELECT );
            }
        return;
        }
        //---------

        //---
        if( state==STATE_VICTORY_CONDITION ){
        // The victory-condition, friend-select and sort-window states do nothing per frame. They
        // are left only through OnButton_back, unitSortSelect, setActive(true) or an outside
        // setState.
        return;
        }

        //---
        if( state==STATE_MAP_SET ){
            // After the timer fires, waitTime is set to null, so uiSortiePrepareMapSet is called
            // once while the state stays at MAP_SET.
            if( waitTime!=null && waitTime.checkWaitTime()==true ){
                waitTime = null;
                GlobalData.Get().gameManager.uiSortiePrepareMapSet();
            }
        return;
        }

        //---
        if( state==STATE_FRIEND_SELECT ){
        return;
        }

        //---
        if( state==STATE_GAMEOUT_CONFIRM ){
            // Button 0 reloads legion data with Load(false), sets backGameFlag and returns to the
            // menu. Any other button returns to the menu straight away. Both paths run the exit
            // work that fades out the overlay.
            if( selectWindow.checkFinish()==true ){
                if( selectWindow.getSelectButton()==0 ){
                    UserLegionData.Get().Load( false );
					backGameFlag = true;
					setState( STATE_MENU );
                }
                else{
					setState( STATE_MENU );
                }
            }
        return;
        }

		// Shared by all three start dialogs. Button 0 restarts the current field BGM by its id and
		// closes the screen; any other button goes back to the menu.
		if( state==STATE_SHORTAGE_HANDITEM_CONFIRM ){
			if( selectWindow.checkFinish() == true ){
				if (selectWindow.getSelectButton()==0){
					if(GlobalData.Get().soundManager!=null){
						int bgmId = GlobalData.Get().soundManager.getBgmFieldId();
						GlobalData.Get().soundManager.stopBgmField();
						GlobalData.Get().soundManager.playBgmField( bgmId );
					}
					setState( STATE_CLOSE );
				}else{
					setState( STATE_MENU);
				}
			}
		return;
		}

		//---
		if( state==STATE_SORT_SELECT_WINDOW ){
            return;
        }
        //---
		if( state==STATE_CLOSE ){
            // Moves to STATE_NON on the next frame, which makes checkFinish return true, and then
            // tears down the labels and the unit list.
            setState( STATE_NON );

            destroy();
        return;
        }

        //---
        if( state==STATE_WAIT_MESSAGE ){
            if( messageWindow.checkFinish()==true ){
				setState( STATE_MENU );
            }
        return;
        }

        //---
        if( state==STATE_WAIT_TIME ){
            // When the timer ends, the list and buttons are hidden if hideFlag is set, all five
            // highlights are cleared, and the stored nextState is entered. For game-out, hideFlag
            // is false, so the menu stays visible under the dialog.
            if( waitTime.checkWaitTime()==true ){
                if( hideFlag==true ) {
                    uiSortieUnitSelect.setActive( false );
                    buttonParent.gameObject.SetActive( false );
                }
                groomingDicrision.SetActive( false );
                leaderDicrision.SetActive( false );
                mapSetDicrision.SetActive( false );
                startDicrision.SetActive( false );
                backDicrision.SetActive( false );
                //---
				setState( nextState );
            }
            return;
        }

    }



    /// <summary>
    /// Runs the exit work for the old state, assigns the new one, then runs the entry work. Passing
    /// the current state runs both halves for it. Example: from GAMEOUT_CONFIRM to MENU, the
    /// overlay is faded out and dragArea hidden, then the menu is reopened.
    /// </summary>
    public void setState( int _state ){
	//-----out
		if( state==STATE_MENU ){
		}else
        if( state==STATE_GROOMING_SELECT ){
			// The prompt created on entering grooming selection is closed and released.
			if( nguiInfoTextObject!=null ){
				nguiInfoTextObject.close();
				nguiInfoTextObject = null;
			}
        }else
        if( state==STATE_GROOMING_DICISION_1 || state==STATE_GROOMING_DICISION_2 ){
            // Closes the unit selection only if it is still running.
            if( unitSelectManager.checkFinish()==false ){
			    unitSelectManager.close();
            }
			if( backButton!=null ){
				// The back button is cancelled with no delay and released, so the next
				// GROOMING_SELECT entry, which checks for null, creates a new one.
				backButton.cancel( 0.0f );
				backButton = null;
			}
        }else
        if( state==STATE_GROOMING_WAIT_1 ){
            // Closes the hand-item window if the state is left before the window finishes.
            if( uiUnitHandItemWindow.checkFinish()==false ){
				uiUnitHandItemWindow.close();
            }
        }else
        if( state==STATE_GROOMING_WAIT_2 ){
            if( uiUnitHandItemWindow.checkFinish()==false ){
				uiUnitHandItemWindow.close();
            }
        }else
        if( state==STATE_VICTORY_CONDITION){
        }else
        if( state==STATE_MAP_SET ){
        }else
        if( state==STATE_FRIEND_SELECT ){
        }else
        if( state==STATE_GAMEOUT_CONFIRM ){
            // The three confirm states share this exit: the overlay made on entry is faded out and
            // released, and dragArea is hidden.
            if( nguiFade!=null ){
                nguiFade.fadeOut( 0.2f, 0.7f, 0.0f );
                nguiFade = null;
            }
            dragArea.SetActive (false);
        }else
        if( state==STATE_SHORTAGE_HANDITEM_CONFIRM ){
            if( nguiFade!=null ){
                nguiFade.fadeOut( 0.2f, 0.7f, 0.0f );
                nguiFade = null;
            }
            dragArea.SetActive (false);
        }else
        if( state==STATE_SORT_SELECT_WINDOW ){
            if( nguiFade!=null ){
                nguiFade.fadeOut( 0.2f, 0.7f, 0.0f );
                nguiFade = null;
            }
            dragArea.SetActive (false);
        }

	//-----
		state = _state;
	//-----in
		if( state==STATE_OPEN ){
			// Finds TitleWindow, then initialises, raises, clears and opens it, raises the sub
			// title window and starts the screen BGM if a sound manager exists.
			titleWindow = (UiTitleWindow)this.transform.FindChild("TitleWindow").GetComponent("UiTitleWindow");
			titleWindow.Init();
			titleWindow.layerUp();
			titleWindow.setTextTitle( string.Empty );
			titleWindow.open();
			titleSubWindow.layerUp();

			if( GlobalData.Get().soundManager!=null ){
				GlobalData.Get().soundManager.playBgm( SoundManager.BGM_COMPATRIOT );
			}
		}else
        if( state==STATE_MENU ){
			titleSubWindow.close();

            // When the unit list is paused it is only reactivated; otherwise it is opened. A unit
            // selection left running from grooming is closed.
            if( uiSortieUnitSelect.checkPause()==true ){
                if( uiSortieUnitSelect.gameObject.activeSelf==false ){
                    uiSortieUnitSelect.setActive( true );
                }
            }
            else{
                uiSortieUnitSelect.open();
            }
            if( unitSelectManager!=null && unitSelectManager.checkFinish()==false ){
                unitSelectManager.close();
            }
            //---
            buttonParent.gameObject.SetActive( true );
			
			titleWindow.setTextTitle( "出撃準備" );

            setTextActive( true );

        }else
        if( state==STATE_GROOMING_SELECT ){
            titleWindow.setActive( true );
            titleWindow.setTextTitle( "交換" );
            //---
            nguiInfoTextObject = NGUIInfoTextObject.CreateObject( this.gameObject, "交換するキャラを選んでください" );
            nguiInfoTextObject.setY( 390.0f );
            //---
			
			unitSelectManager = UnitSelectManager.CreateObject( this.gameObject, 0.0f, 0.0f, true, false, 1, GlobalDefine.SortType.SORT_POS );
			
            unitSelectManager.setSelectButtonType( 5 );
            unitSelectManager.setSelectIconMax( 2 );
            //---
            uiSortieUnitSelect.setActive( false );
            buttonParent.gameObject.SetActive( false );
            //---
			
			if( backButton==null ){
				backButton = UiUnitCommandButton.CreateObject( this.gameObject,
				STATE_GAMEOUT_CONFIRM,
				-267.0f, DefineData.BACK_BUTTON_POS.y );
				backButton.layerUp();
				MyEventListener.Get( backButton.gameObject ).onUp = this.OnButton_back;
				backButton.open(0);
			}
            //---
            setTextActive( false );

        }else
        if( state==STATE_GROOMING_DICISION_1 ){

			// Short pause before the trade window opens.
			waitTime = WaitTimeObject.startTime( 0.5f );
			
        }else
        if( state==STATE_GROOMING_DICISION_2 ){
			
			waitTime = WaitTimeObject.startTime( 0.5f );
			
        }else
        if( state==STATE_GROOMING_WAIT_1 ){
            titleWindow.setTextTitle( "アイテム交換" );
            // setActive(false) hides the title, labels, unit list and buttons without changing
            // state. The title is then shown again to carry this heading.
            setActive( false );
            titleWindow.setActive( true );
			//---
			uiUnitHandItemWindow.open( selectUnit_1, selectUnit_2 );
			
        }else
        if( state==STATE_GROOMING_WAIT_2 ){

			titleWindow.setTextTitle( "倉庫" );
			setActive( false );
			titleWindow.setActive( true );

			// Storage mode takes only the first selected unit.
			uiUnitHandItemWindow.openStorage( selectUnit_1 );
			
        }else
        if( state==STATE_VICTORY_CONDITION ){
            setActive( false );
            buttonParent.gameObject.SetActive( false );

			// Hands control to the game manager. This window stays in VICTORY_CONDITION until
			// something calls back.
			GlobalData.Get().gameManager.onButtonSortieClearCondition();
        }else
        if( state==STATE_MAP_SET ){
            setActive( false );
            buttonParent.gameObject.SetActive( false );

            // Short timer. When it expires, Update calls the map-set routine once.
            waitTime = WaitTimeObject.startTime( 0.1f );
        }else
        if( state==STATE_FRIEND_SELECT ){
        }else
        if( state==STATE_GAMEOUT_CONFIRM ){
			
			// A selectQuestTypeId of 1 picks the second message text; any other value picks the
			// first.
			if( GlobalData.Get().selectQuestTypeId != 1 ){
				selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject,"ゲームを終了し\nワールドマップへ戻りますか？", SelectWindow.getHeight( 2 ), false);
			}else{
				selectWindow = SelectWindow.CreateObject (GlobalData.Get().uiPanel.gameObject,"ゲームを終了し\nクエスト選択へ戻りますか？", SelectWindow.getHeight( 2 ), false);
			}

			
			// The fade overlay and dragArea sit behind the dialog. This state's exit branch
			// removes both.
			nguiFade = NGUIFadeObject.CreateObject( GlobalData.Get().uiPanel.gameObject );
			nguiFade.fadeIn( 0.3f, 0.0f, 0.7f );
			dragArea.SetActive (true);

        }else
        if( state==STATE_SHORTAGE_HANDITEM_CONFIRM ){
            // No dialog is created here, because onStartButton builds selectWindow before it
            // switches to this state.
            nguiFade = NGUIFadeObject.CreateObject( GlobalData.Get().uiPanel.gameObject );
            nguiFade.fadeIn( 0.3f, 0.0f, 0.7f );
			dragArea.SetActive (true);
        }else
		if( state==STATE_SORT_SELECT_WINDOW ){
			//---
			unitSortSelectWindow = UnitSortSelectWindow.CreateObject( GlobalData.Get().uiPanel.gameObject, 0 );
			// When the sort window finishes it calls unitSortSelect with the chosen id.
			unitSortSelectWindow.onFinish = this.unitSortSelect;
			//---
			nguiFade = NGUIFadeObject.CreateObject( GlobalData.Get().uiPanel.gameObject );
			nguiFade.fadeIn( 0.3f, 0.0f, 0.7f );
			dragArea.SetActive (true);
		}else
		if( state==STATE_CLOSE ){
			//---
			List<UnitData> unitList = UserLegionData.Get().getUnitList();
			// Units flagged for sortie get their sortie count raised and their wait count cleared.
			// Every other unit gets its wait count raised. Example: a unit left out three times in
			// a row gains 3 on its wait count.
			for(int i=0; i<unitList.Count; i++ ){
				if( unitList[i].sortieFlag==true ){
					unitList[i].addLogSortieCount();
					unitList[i].clearLogSortieWaitCount();
				}
				else{
					unitList[i].addLogSortieWaitCount();
				}
			}
			//---
			if( GlobalData.Get().gameManager!=null ){
				List<UnitObject> unitObjectList = GlobalData.Get().gameManager.getUnitObjectList ();
				if( unitObjectList!=null ){
					for(int i=0; i<unitObjectList.Count; i++){
						unitObjectList[i].nowStageFellowFlag = false;
					}
				}
			}
			// A level cap above 0 is released for the save and set again afterwards, so the save
			// runs without the cap while the running game keeps it.
			int capped = UserLegionData.Get().getVsUnitLevelCap();
			if( 0<capped ){
				UserLegionData.Get().releaseVsUnitLevelCap();
			}
			UserLegionData.Get().Save( true );
			if( 0<capped ){
				UserLegionData.Get().setVsUnitLevelCap( capped );
			}
			titleWindow.close();
			titleSubWindow.layerDown();

            // Started here, although Update's CLOSE branch does not poll it.
            waitTime = WaitTimeObject.startTime( 0.2f );
        }else
        if( state==STATE_WAIT_TIME ){
            // Pause used by setWaitState before the target state is entered.
            waitTime = WaitTimeObject.startTime( 0.5f );
        }

	}


	/// <summary>
	/// nextState must be stored before the wait state is entered, because Update reads it when the
	/// timer expires.
	/// </summary>
	void setWaitState( int _nextState ){
		nextState = _nextState;
		setState( STATE_WAIT_TIME );
	}


	/// <summary>
	/// Calls Init first, so opening works even if Start has not run yet.
	/// </summary>
	public void open(){
		Init();

		setState( STATE_OPEN );
	}



	/// <summary>
	/// Returns true only in STATE_NON, which is reached after closing or before the window is
	/// opened.
	/// </summary>
	public bool checkFinish(){
		if( state==STATE_NON )		return true;
        return false;
    }


	/// <summary>
	/// The flag stays true once set; only Start clears it.
	/// </summary>
	public bool checkBackGame(){
		return backGameFlag;
	}



	/// <summary>
	/// The inverse of checkFinish: true in any state other than STATE_NON.
	/// </summary>
	public bool checkPause(){
		if( state==STATE_NON )		return false;
		return true;
	}


    /// <summary>
    /// Shows or hides the title, labels, unit list and buttons. With true it also clears the
    /// highlights and re-enters MENU, which runs the current state's exit work; with false the
    /// state does not change.
    /// </summary>
    public void setActive( bool _active ){

		titleWindow.setActive( _active );
        setTextActive( _active );
        //---
        uiSortieUnitSelect.setActive( _active );
        buttonParent.gameObject.SetActive( _active );
        if( _active==true ){
            groomingDicrision. SetActive( false );
            leaderDicrision.  SetActive( false );
            mapSetDicrision.  SetActive( false );
            startDicrision.   SetActive( false );
            backDicrision.    SetActive( false );
        }
        //---
        if( _active==true )     setState( STATE_MENU );

    }



    /// <summary>
    /// Toggles every label in textList. A null list is skipped.
    /// </summary>
    public void setTextActive( bool _active ){
        if( textList!=null ){
            for(int i=0; i<textList.Count; i++){
                textList[i].gameObject.SetActive( _active );
            }
        }
    }


    /// <summary>
    /// Destroys the label objects and empties the list, hides the buttons and closes the unit list.
    /// The component's own GameObject is left in place.
    /// </summary>
    void destroy(){
		if( textList!=null ){
			for(int i=0; i<textList.Count; i++){
				GameObject.Destroy( textList[i].gameObject );
			}
			textList.Clear();
		}

        buttonParent.SetActive( false );
        uiSortieUnitSelect.close();
    }

    //---


    void onGroomingButton( GameObject _go ){
        // Menu handlers act only in MENU, so presses during waits or dialogs are ignored. This one
        // shows its highlight, plays the sound, hides the menu on expiry and waits before grooming
        // selection.
        if( state==STATE_MENU ){

            if( groomingDicrision.activeSelf==false ){
                groomingDicrision. SetActive( false );
            }
            groomingDicrision. SetActive( true  );

            if( GlobalData.Get().soundManager!=null ){
                GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
            }

            hideFlag = true;

			setWaitState( STATE_GROOMING_SELECT );

        }
    }


    void onLeaderButton( GameObject _go ){
        // Same pattern as grooming, but leads to the clear-condition view run by the game manager.
        if( state==STATE_MENU ){

            if( leaderDicrision.activeSelf==false ){
                leaderDicrision. SetActive( false );
            }
            leaderDicrision. SetActive( true  );

            if( GlobalData.Get().soundManager!=null ){
                GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
            }

            hideFlag = true;

			setWaitState( STATE_VICTORY_CONDITION );

        }
    }


    void onMapSetButton( GameObject _go ){
        // Same pattern, leading to the map-set state, which calls the game manager after a short
        // timer.
        if( state==STATE_MENU ){

            if( mapSetDicrision.activeSelf==false ){
                mapSetDicrision. SetActive( false );
            }
            mapSetDicrision. SetActive( true  );

            if( GlobalData.Get().soundManager!=null ){
                GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
            }

            hideFlag = true;

			setWaitState( STATE_MAP_SET );

        }
    }


    void onStartButton( GameObject _go ){
        if( state==STATE_MENU ){

            // With no units set to sortie, an error sound and a message are shown, and
            // STATE_WAIT_MESSAGE returns to the menu once the message closes.
            if( uiSortieUnitSelect.getSortieNumber()==0 ){

                if( GlobalData.Get().soundManager!=null ){
                    GlobalData.Get().soundManager.playSe( SoundManager.SE_NG );
                }

                messageWindow = MessageWindow.CreateObject(
				GlobalData.Get().uiPanel.gameObject, "出撃ユニットがいません", MessageWindow.getHeight( 1 ), false );

            	setState( STATE_WAIT_MESSAGE );
            }
            else{

                if( GlobalData.Get().soundManager!=null ){
                    GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_3 );
                }
                //---

                UnitData _unitData;
                //---
                if( ( _unitData = uiSortieUnitSelect.checkSortieUnitHandItemNoEquip() )!=null ){
					selectWindow = SelectWindow.CreateObject(
						GlobalData.Get().uiPanel.gameObject, 
						_unitData.name + "は\n何も装備していません。\n出撃しますか？\n※ユニット詳細で確認しましょう", 
						SelectWindow.getHeight( 4 )
					);
                    setState( STATE_SHORTAGE_HANDITEM_CONFIRM );
                }
                else if( ( _unitData = uiSortieUnitSelect.checkSortieUnitHandItemNumber() )!=null ){
					selectWindow = SelectWindow.CreateObject(
						GlobalData.Get().uiPanel.gameObject, 
						_unitData.name + "の\n所持している武器の耐久度が０です\nこのまま出撃しますか？\n※ユニット詳細で確認しましょう", 
						SelectWindow.getHeight( 3 )
					); 
                    setState( STATE_SHORTAGE_HANDITEM_CONFIRM );
                }
                else{
                    // The start highlight is shown only for the plain confirm.
                    if( startDicrision.activeSelf==false ){
                        startDicrision. SetActive( false );
                    }
                    startDicrision. SetActive( true  );

					selectWindow = SelectWindow.CreateObject (
						GlobalData.Get().uiPanel.gameObject,"出撃します！\n準備はよろしいですか？", SelectWindow.getHeight( 2 ));
                    setState( STATE_SHORTAGE_HANDITEM_CONFIRM );
				}


            }

        }
    }


    void onGameoutButton( GameObject _go ){
        if( state==STATE_MENU ){

            if( backDicrision.activeSelf==false ){
                backDicrision. SetActive( false );
            }
            backDicrision. SetActive( true  );

            if( GlobalData.Get().soundManager!=null ){
                GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
            }
            
            // hideFlag is false, so the menu stays visible behind the exit dialog.
            hideFlag = false;

			setWaitState( STATE_GAMEOUT_CONFIRM );

        }
    }


    void OnButton_back( GameObject _go ){
		// The back button is always cancelled with a 0.3-second delay and released first, even in
		// states that do not react below.
		if( backButton!=null ){
			backButton.cancel( 0.3f, true );
			backButton = null;
		}

        // Grooming selection returns through the wait state; the victory-condition and map-set
        // states return to the menu directly.
        if( state==STATE_GROOMING_SELECT ){

			setWaitState( STATE_MENU );

        }else
        if( state==STATE_VICTORY_CONDITION ){

			setState( STATE_MENU );

        }else
        if( state==STATE_MAP_SET ){

			setState( STATE_MENU );
			
		}
	}


	//---


	public void setSortieBanUnitId( int _unitId ){
		// The setters call Init, so they can be used before Start or open has run.
		Init();
		uiSortieUnitSelect.setSortieBanUnitId( _unitId );
	}


	public void setSortieForceUnitId( int _unitId ){
		Init();
		uiSortieUnitSelect.setSortieForceUnitId( _unitId );
	}


	public void setSortieCondition( int _type ){
		Init();
		uiSortieUnitSelect.setSortieCondition( _type );
	}

	/// <summary>
	/// Enters the sort window from whatever state is current, running that state's exit work first.
	/// </summary>
	public void onUnitSort( GameObject _go ){
        if( GlobalData.Get().soundManager!=null ){
            GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
        }

		setState( STATE_SORT_SELECT_WINDOW );
	}

	public void unitSortSelect( int _id ){
		// Ignored outside the sort state. Otherwise it applies the chosen sort id, then returns to
		// the menu, whose exit work fades out the overlay.
		if( state==STATE_SORT_SELECT_WINDOW ){
			uiSortieUnitSelect.unitSort( _id );

			setState (STATE_MENU);
		}
	}



}

/*
 * Shows a paged list of hunt data entries spread across a fixed set of containers, with a small
 * state machine for opening and closing and swipe-to-change-page dragging. Init must run first: it
 * caches child objects, loads the list, works out the page count and creates the page labels.
 * SetStart then moves NONE to START, a timer moves it to WAIT, and SetEnd moves it to END and,
 * after a short wait, back to NONE, which CheckFinished reports. While dragging, the list and the
 * text label root move together; on release they either snap back or slide off by OUT_POS_X,
 * change page and slide back in from the other side.
 */
using UnityEngine;

public class MonsterHuntInfoWindow : MonoBehaviour
	, MonsterHuntInfoContainer.EventListner
{
	private const string	TITLE_MAIN_MENU = "探索情報";
	/// <summary>
	/// Distance the list slides off to when a swipe changes page; it re-enters from the mirrored
	/// offset.
	/// </summary>
	private const int	OUT_POS_X = 700;

	public GameObject			touchArea;
	public UI2DSprite			nguiFade;
	public System.Collections.Generic.List<MonsterHuntInfoContainer> containers;
	public UserStatusWindow2	userStatusWindow2;

	GameObject listObj;
	GameObject	textLabelRoot;

	GameObject pageObject;
	/// <summary>
	/// Stays at least 1, because the page buttons use it as a modulus.
	/// </summary>
	int pageMax = 1;
	GameObject pageButtonLeft;
	GameObject	pageButtonLeftEffect;
	GameObject pageButtonRight;
	GameObject	pageButtonRightEffect;

	State			state;
	WaitTimeObject	waitTime;
	enum State
	{
		NONE,
		START,
		WAIT,
		END,
	}
	System.Collections.Generic.List<ItemHuntMasterData.HuntData> itemHuntDataList;
	int page;

	NGUILabel	pageLabelTitle;
	NGUILabel	pageLabelNum;

	System.Collections.Generic.List<CommonButton> buttonList = new System.Collections.Generic.List<CommonButton>();

	GameObject bgCollider;
	/// <summary>
	/// Set when a drag starts from a container or from the background click, and cleared only by
	/// OnEventContainerRelease; while set, a second drag start is ignored.
	/// </summary>
	bool dragFlg;
	/// <summary>
	/// The dragged container's collider is enlarged to this size so the pointer stays over it for
	/// the whole drag.
	/// </summary>
	static readonly Vector2 COLLIDER_SIZE = new Vector2( 700f, 740f );

	System.Action	onChangePikcUp;

	// Use this for initialization
	public void Init( System.Action onChangePikcUp ) {
		this.onChangePikcUp = onChangePikcUp;

		listObj			= transform.FindChild("List").gameObject;

		pageObject			= transform.FindChild("Page").gameObject;
		pageButtonLeft		= pageObject.transform.FindChild("LeftButton").gameObject;
		pageButtonLeftEffect = pageButtonLeft.transform.FindChild("button effect E decision").gameObject;
		pageButtonRight		= pageObject.transform.FindChild("RightButton").gameObject;
		pageButtonRightEffect = pageButtonRight.transform.FindChild("button effect E decision").gameObject;

		bgCollider = listObj.transform.FindChild( "BgCollider" ).gameObject;
		MyEventListener.Get( bgCollider ).onClick	= OnEventClickCollider;
		MyEventListener.Get( bgCollider ).onDrag	= OnEventDragCollider;
		MyEventListener.Get( bgCollider ).onHover	= OnEventHoverCollider;
		MyEventListener.Get( bgCollider ).onUp		= OnEventUpCollider;

		MyEventListener.Get( pageButtonLeft ).onUp		= OnEventButtonPageLeft;
		MyEventListener.Get( pageButtonRight ).onUp		= OnEventButtonPageRight;

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;
		textLabelRoot.transform.localPosition = Vector3.zero;

		// The list is loaded once here, so later changes to the master data are not shown until
		// Init runs again.
		itemHuntDataList = ItemHuntMasterData.Get.GetUnlockUnitItemHuntDataListWithEquipLvSort( 1 );
		page = 0;
		pageMax = 1;
		// Example: 13 entries and 6 containers give CeilToInt(13 / 6.0) = 3 pages; a list that
		// fits on one page keeps pageMax at 1.
		if( itemHuntDataList.Count > containers.Count ) {
			pageMax = Mathf.CeilToInt( (float)(itemHuntDataList.Count) / (float)(containers.Count) );
		}

		int a = 0;
		foreach( var container in containers ) {
			// Each container gets its slot index and this window as listener, and passes that
			// index back to SelectContainer and OnEventContainerDragStart.
			container.Init( a++, this );
		}

		var panel = GlobalData.Get().uiPanel.gameObject;
		Vector3 p = pageObject.transform.localPosition;
		// The labels are created on the global UI panel, positioned relative to the Page object,
		// and stay hidden until the START state ends.
		pageLabelTitle = NGUILabel.CreateObject( panel, "ページ切替", p.x - 38, p.y - 4, 5 );
		pageLabelTitle.setFontSize( 22 );
		pageLabelTitle.setWidth( 200 );
		pageLabelTitle.setHeight( 26 );
		pageLabelTitle.setFontColor( 1 );
		pageLabelTitle.setEffectOutline( Color.black );
		pageLabelTitle.gameObject.SetActive( false );

		pageLabelNum = NGUILabel.CreateObject( panel, "1/1", p.x + 78, p.y - 4, 5 );
		pageLabelNum.setFontSize( 22 );
		pageLabelNum.setWidth( 70 );
		pageLabelNum.setHeight( 26 );
		pageLabelNum.setFontColor( 1 );
		pageLabelNum.setEffectOutline( Color.black );
		pageLabelNum.gameObject.SetActive( false );

		state = State.NONE;
	}

	// Update is called once per frame
	void Update () {
		// Only the timed states advance here; WAIT holds until SetEnd is called.
		switch( state ) {
		case	State.START:
			if( waitTime.checkWaitTime() ) {
				SetState( State.WAIT );
			}
			break;
		case	State.WAIT:
			break;
		case	State.END:
			if( waitTime.checkWaitTime() ) {
				SetState( State.NONE );
			}
			break;
		}
	}

	void	SetState( State nextState ) {
		// FinishState runs while state still holds the old value and StartState runs after it
		// holds the new one, so each switch acts on the correct side of the transition.
		FinishState( nextState );
		State prevState = state;
		state = nextState;
		StartState( prevState );
	}

	void	FinishState( State nextState ) {
		switch( state ) {
		case	State.START:
			touchArea.SetActive( false );
			pageObject.gameObject.SetActive( true );
			pageLabelTitle.gameObject.SetActive( true );
			pageLabelNum.gameObject.SetActive( true );
			break;
		case	State.WAIT:
			// Leaving WAIT hides the page controls, ends each container, cancels the buttons
			// created in START and re-enables the background collider.
			pageObject.SetActive( false );
			pageLabelTitle.gameObject.SetActive( false );
			pageLabelNum.gameObject.SetActive( false );
			foreach( var container in containers ) {
				container.SetEnd();
			}

			for( int a = 0; a < buttonList.Count; a++ ) {
				buttonList[ a ].Cancel( 0, false );
			}
			buttonList.Clear();

			bgCollider.collider2D.enabled = true;

			break;
		case	State.END:
			// Once the object is inactive Update stops running, which is why SetStart reactivates
			// it before changing state.
			gameObject.SetActive( false );
			break;
		}
	}

	void	StartState( State prevState ) {
		switch( state ) {
		case	State.START:
			userStatusWindow2.SetTitle( TITLE_MAIN_MENU );
			touchArea.SetActive( true );
			SetPageData();
			// Counts the containers with data on the current page so the opening wait grows with
			// them: 4 filled slots give 0.3 + 0.1 * 4 = 0.7 seconds.
			int num = 0;
			foreach( var container in containers ) {
				container.SetStart();
				if( !container.isEmptyData() ) {
					++num;
				}
			}

			// Buttons are created on every START and kept in buttonList so that leaving WAIT can
			// cancel and forget them.
			CommonButton CB = CommonButton.CreateObject(
				gameObject,
				CommonButton.ButtonTextType.ITEM_HUNT_PICK_UP,
				DefineData.BACK_RIGHT_BUTTON_POS.x,
				DefineData.BACK_RIGHT_BUTTON_POS.y,
				true
			);
			MyEventListener.Get( CB.buttonSp.gameObject ).onUp	= OnEventButtonPickUp;
			CB.Open();
			buttonList.Add(CB);

			CB = CommonButton.CreateObject(
				gameObject,
				CommonButton.ButtonTextType.BACK,
				DefineData.BACK_BUTTON_POS_2.x,
				DefineData.BACK_BUTTON_POS_2.y,
				false
			);
			MyEventListener.Get( CB.buttonSp.gameObject ).onUp	= OnEventButtonBack;
			CB.Open();
			buttonList.Add(CB);

			waitTime = WaitTimeObject.startTime( 0.3f + 0.1f * num );
			break;
		case	State.WAIT:break;
		case	State.END:
			waitTime = WaitTimeObject.startTime( 0.1f );
			break;
		}
	}

	void	SetPageData() {
		// page is zero-based and the label is one-based, so page 0 of 3 shows "1/3".
		pageLabelNum.setText( ("" + (page+1)) + "/" + pageMax );

		for( int a = 0; a < containers.Count; a++ ) {
			// Slot a shows entry a + page * containers.Count; on page 2 with 6 containers, slot 0
			// shows entry 12. Slots past the end of the list get null.
			if( itemHuntDataList.Count > a + page*containers.Count ) {
				containers[ a ].SetData( itemHuntDataList[ a + page*containers.Count ] );
			} else {
				containers[ a ].SetData( null );
			}
		}
	}

	/// <summary>
	/// FadeIn and FadeOut tween the fade sprite to 0.7 or 0 over 0.3 seconds; FadeOut hides
	/// touchArea only once its tween finishes.
	/// </summary>
	void	FadeIn() {
		touchArea.SetActive( true );
		MyTween tw = MyTween.Add( nguiFade.gameObject, 0.3f );
		tw.FadeUIWidget( 0.7f );
	}

	void 	FadeOut() {
		MyTween tw = MyTween.Add( nguiFade.gameObject, 0.3f );
		tw.FadeUIWidget( 0 );
		tw.OnFinish += () => {
			touchArea.SetActive( false );
		};
	}

	public void	SetStart() {
		gameObject.SetActive( true );
		SetState( State.START );
	}

	public void	SetEnd() {
		SetState( State.END );
	}

	public bool	CheckFinished() {
		// Also true before the first SetStart, since Init leaves the state at NONE.
		return state == State.NONE;
	}

	void OnEventButtonBack( GameObject go ) {
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_CANCEL );
		}

		SetEnd();
	}

	void OnEventButtonPickUp( GameObject go ) {
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION );
		}

		// The callback runs before SetEnd, while the window is still in WAIT.
		if( onChangePikcUp != null ) {
			onChangePikcUp();
		}

		SetEnd();
	}

	void OnEventButtonPageLeft( GameObject go ) {
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}

		// Adding pageMax before subtracting keeps the value non-negative: page 0 of 3 gives (0 + 3
		// - 1) % 3 = 2, so it wraps to the last page.
		page = ( page + pageMax - 1 ) % pageMax;
		SetPageData();
	}

	void	OnEventButtonPageRight( GameObject go ) {
		if( GlobalData.Get().soundManager != null ) {
			GlobalData.Get().soundManager.playSe( SoundManager.SE_DECISION_SHORT );
		}

		// Wraps from the last page to the first: page 2 of 3 gives 0.
		page = ( page + 1 ) % pageMax;
		SetPageData();
	}

	void	OnEventClickCollider( GameObject go ) {
		if( dragFlg ) {
			return;
		}

		// A click on the background enters drag mode and turns off every container collider, so
		// the following drag events reach the background.
		for( int a = 0; a < containers.Count; a++ ) {
			containers[ a ].SetColliderEnable( false );
		}

		Vector3 pos = bgCollider.transform.localPosition;
		pos.z -= 2;
		dragFlg = true;
	}

	void	OnEventDragCollider( GameObject go, Vector2 delta ) {
		OnEventContainerDrag( delta );
	}

	void	OnEventHoverCollider( GameObject go, bool hover ) {
		// Moving off the collider while dragging counts as a release, so the list is not left at
		// an offset.
		if( dragFlg && hover == false ) {
			OnEventUpCollider( go );
		}
	}

	void	OnEventUpCollider( GameObject go ) {
		OnEventContainerRelease();
	}

	public void	SelectContainer( int index, ItemHuntMasterData.HuntData huntData ) {
		// An item type of 2 opens an item detail window and 1 opens a weapon detail window; other
		// types do nothing. touchArea stays active until the detail window's onFinish.
		if( huntData.itemType == 2 ) {
			var param = ItemMasterData.Get( huntData.itemId );

			var detailWindow = ItemDetailWindow.CreateObject( true, false );
			detailWindow.onFinish += () => {
				touchArea.SetActive( false );
			};
			detailWindow.SetData( param, -1 );
			detailWindow.SetStart();
			touchArea.SetActive( true );
		} else if( huntData.itemType == 1 ) {
			var param = WeaponMasterData.Get( huntData.itemId );

			var detailWindow = WeaponDetailWindow.CreateObject( true, false );
			detailWindow.onFinish += () => {
				touchArea.SetActive( false );
			};
			detailWindow.SetData( param, -1 );
			detailWindow.SetStart();
			touchArea.SetActive( true );
		}
	}

	public void	OnEventContainerDragStart( int index, BoxCollider2D collider ) {
		if( dragFlg ) {
			return;
		}

		for( int a = 0; a < containers.Count; a++ ) {
			if( a == index ) {
				continue;
			}

			containers[ a ].SetColliderEnable( false );
		}
		// Recentres the enlarged collider by -(40 + world y) on the vertical axis; for a container
		// at y = 0.5 the centre becomes (0, -40.5).
		collider.center	= Vector2.up * -( 40f + collider.transform.position.y );
		collider.size	= COLLIDER_SIZE;
		dragFlg = true;
	}

	public void	OnEventContainerDrag( Vector2 delta ) {
		// With a single page the list never moves, but a release still runs the snap-back path.
		if( pageMax == 1 ) {
			return;
		}

		if( !dragFlg ) {
			return;
		}

		// The list and the text root move by the same x delta so labels on the shared panel track
		// their containers.
		Vector3 p = listObj.transform.localPosition;
		p.x += delta.x;
		listObj.transform.localPosition = p;

		p = textLabelRoot.transform.localPosition;
		p.x += delta.x;
		textLabelRoot.transform.localPosition = p;
	}

	public void	OnEventContainerRelease() {
		if( !dragFlg ) {
			return;
		}
		dragFlg = false;

		// All colliders stay off during the slide so no new drag can start mid-animation; only the
		// final list tween turns them back on.
		for( int a = 0; a < containers.Count; a++ ) {
			containers[ a ].SetColliderEnable( false );
		}
		bgCollider.collider2D.enabled = false;

		// Existing tweens on either object are cleared so the new movement does not compete with a
		// leftover one.
		MyTween tween = listObj.GetComponent<MyTween>();
		if( tween != null ) {
			tween.Clear();
		}

		tween = textLabelRoot.GetComponent<MyTween>();
		if( tween != null ) {
			tween.Clear();
		}

		Vector3 pos = listObj.transform.localPosition;
		Vector3 textPos = textLabelRoot.transform.localPosition;
		// More than 100 to the right goes to the previous page, less than -100 goes to the next
		// page, and anything in between snaps back. For x = 150, the list slides to 700, the page
		// changes, it jumps to -700 and slides to 0.
		if( pos.x > 100 ) {
			pos.x = OUT_POS_X;
			tween = MyTween.Add( listObj, 0.3f );
			tween.Move( pos );
			tween.OnFinish += () => {
				// The page changes while the list is off screen, which hides the content swap;
				// going through the button handler also plays its sound.
				OnEventButtonPageLeft( null );

				// pos is shared with the inner callback, so setting it to 0 here is the value the
				// final OnFinish applies.
				pos.x = -OUT_POS_X;
				listObj.transform.localPosition	= pos;
				pos.x = 0;

				tween = MyTween.Add( listObj, 0.3f );
				tween.Move( pos );
				tween.OnFinish += () => {
					listObj.transform.localPosition	= pos;

					for( int a = 0; a < containers.Count; a++ ) {
						containers[ a ].SetColliderEnable( true );
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			// The text root mirrors the list's motion but neither changes the page nor restores
			// the colliders.
			textPos.x = OUT_POS_X;
			tween = MyTween.Add( textLabelRoot, 0.3f );
			tween.Move( textPos );
			tween.OnFinish += () => {
				textPos.x = -OUT_POS_X;
				textLabelRoot.transform.localPosition	= textPos;
				textPos.x = 0;

				tween = MyTween.Add( textLabelRoot, 0.3f );
				tween.Move( textPos );
				tween.OnFinish += () => {
					textLabelRoot.transform.localPosition	= textPos;
				};
			};
			return;
		}

		// Mirror of the branch above: the list leaves to the left, the page moves forward, and the
		// list re-enters from the right.
		if( pos.x < -100 ) {
			pos.x = -OUT_POS_X;
			tween = MyTween.Add( listObj, 0.3f );
			tween.Move( pos );
			tween.OnFinish += () => {
				OnEventButtonPageRight( null );

				pos.x = OUT_POS_X;
				listObj.transform.localPosition	= pos;
				pos.x = 0;

				tween = MyTween.Add( listObj, 0.3f );
				tween.Move( pos );
				tween.OnFinish += () => {
					listObj.transform.localPosition	= pos;

					for( int a = 0; a < containers.Count; a++ ) {
						containers[ a ].SetColliderEnable( true );
					}
					bgCollider.collider2D.enabled = true;
				};
			};

			textPos.x = -OUT_POS_X;
			tween = MyTween.Add( textLabelRoot, 0.3f );
			tween.Move( textPos );
			tween.OnFinish += () => {
				textPos.x = OUT_POS_X;
				textLabelRoot.transform.localPosition	= textPos;
				textPos.x = 0;

				tween = MyTween.Add( textLabelRoot, 0.3f );
				tween.Move( textPos );
				tween.OnFinish += () => {
					textLabelRoot.transform.localPosition	= textPos;
				};
			};
			return;
		}

		// Within the threshold both objects slide back to x = 0, and the colliders return once the
		// list tween finishes.
		pos.x = 0;
		tween = MyTween.Add( listObj, 0.3f );
		tween.Move( pos );
		tween.OnFinish += () => {
			listObj.transform.localPosition	= pos;

			for( int a = 0; a < containers.Count; a++ ) {
				containers[ a ].SetColliderEnable( true );
			}
			bgCollider.collider2D.enabled = true;
		};

		textPos.x = 0;
		tween = MyTween.Add( textLabelRoot, 0.3f );
		tween.Move( textPos );
		tween.OnFinish += () => {
			textLabelRoot.transform.localPosition	= textPos;
		};
	}
}

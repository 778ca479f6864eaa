/*
 * Shows a sliding detail panel that previews a unit after a class change or an evolution, made of
 * a window sprite, a preview unit sprite and a set of stat labels. Init builds the labels once and
 * hides everything. Open slides the window in from the side chosen by moveVec. Update then moves
 * the state machine NONE → OPEN → WAIT → CLOSE → NONE on one shared wait timer, and Close slides
 * the window back out and deactivates it. SetClassChangeData or SetEvolutionData fill the labels
 * and create the preview unit. The labels are placed from initPos instead of following the window
 * transform, so setTextPos re-places them on every open, and they stay hidden while the window
 * slides.
 */
using System.Collections.Generic;
using UnityEngine;


//======================================================================
//
//                      クラス変更詳細ウインド
//
//======================================================================
public class ClassChangeJobDetailWindow : MonoBehaviour
{
	//======================================================================
	//      moveVec
	//======================================================================
	public MoveVec moveVec;

	// MoveVec.
	public enum MoveVec
	{
		/// <summary>
		/// Picks the side used for both entry and exit: LEFT_IN starts and ends at local x =
		/// -INIT_POS_X (-800), and RIGHT_IN at +INIT_POS_X (+800).
		/// </summary>
		LEFT_IN,	//左からイン.
		RIGHT_IN,	//右からイン.
	}
	// MoveVec end.


	//======================================================================
	//      init
	//======================================================================
	// init.
	public void Init()
	{
		//コンポーネント.
		this.windowSp = this.transform.FindChild( "WindowSp" ).gameObject.GetComponent<SpriteRenderer>();

		//初期化.
		this.initPos = this.transform.localPosition;

		// CreateText reads initPos, so initPos has to be stored first. This must run only once,
		// because dicText.Add throws on a key that is already present if Init is called a second
		// time.
		this.CreateText();
		// The labels are not hidden by deactivating this object below, so they are switched off
		// explicitly.
		this.SetTextActive( false );

		//非表示.
		this.state = State.NONE;
		// While the object is inactive Unity does not call Update, so the state machine stays idle
		// until Open activates it.
		this.gameObject.SetActive( false );
	}

	// Update.
	void Update()
	{
		//オープン.
		if( this.state == State.OPEN ){
			// Moves to WAIT once the 0.3 s timer started by StartState(OPEN) runs out, which
			// matches the slide-in tween length. The OPEN finish step then reveals the labels.
			if( this.waitTime.checkWaitTime() ){
				// Leaving OPEN is the point where the labels may become visible, so a Set...Data
				// call made after this moment leaves the labels hidden until the next open.
				this.SetState( State.WAIT );
			}
		}
		//待ち.
		else if( this.state == State.WAIT ){
			//NOP.
		}
		//クローズ.
		else if( this.state == State.CLOSE ){
			// Waits out the 0.1 s slide-out before going to NONE, whose transition runs
			// FinishState(CLOSE). That step destroys the preview unit and deactivates the window.
			if( this.waitTime.checkWaitTime() ){
				this.SetState( State.NONE );
			}
		}
	}


	//======================================================================
	//      state
	//======================================================================
	// state.
	private State state;
	/// <summary>
	/// Lifecycle of the panel. NONE means hidden and inactive, OPEN means sliding in, WAIT means
	/// resting on screen, and CLOSE means sliding out. Only Open and Close start a cycle, and
	/// Update finishes it.
	/// </summary>
	private enum State
	{
		NONE,   //なし.
		OPEN,   //オープン.
		WAIT,   //待ち.
		CLOSE,  //クローズ.
	};

	// SetState.
	private void SetState( State nextState )
	{
		// The order matters: FinishState still sees the old state, so it runs the exit work of the
		// state being left before the new state is stored and entered.
		this.FinishState( nextState );
		this.state = nextState;
		this.StartState();
	}

	// FinishState.
	private void FinishState( State nextState )
	{
		//オープン.
		if( this.state == State.OPEN ){
			//ユニットデータありなら表示.
			this.SetTextActive( this.unitData != null );
		}
		//待ち.
		else if( this.state == State.WAIT ){
			//NOP.
		}
		//クローズ.
		else if( this.state == State.CLOSE ){
			// Opening again while a close is still running also passes through this branch, so any
			// preview unit that exists at that moment is destroyed, including one just made by a
			// Set...Data call made before Open.
			if( this.unitObject != null ){
				GameObject.Destroy( this.unitObject.gameObject );
				this.unitObject = null;
			}
			//非表示.
			this.gameObject.SetActive( false );
		}
	}

	// StartState.
	private void StartState()
	{
		//オープン.
		if( this.state == State.OPEN ){
			// The labels are hidden during the slide because they do not move with the tweened
			// window. They reappear in FinishState(OPEN).
			this.SetTextActive( false );
			// Re-places the labels at initPos, whose y Open has just overwritten. The labels
			// therefore land where the window will come to rest, not where it starts the slide.
			this.setTextPos();

			//表示.
			this.gameObject.SetActive( true );
			// The y and z of the rest position are kept and only x is pushed off screen. For
			// example, RIGHT_IN with initPos (0, 120, 0) starts at (800, 120, 0) and tweens back
			// to (0, 120, 0) over 0.3 s.
			Vector3 pos = this.initPos;
			pos.x = ( this.moveVec == MoveVec.RIGHT_IN )? this.INIT_POS_X: -this.INIT_POS_X;
			this.transform.localPosition = pos;
			MyTween.Add( this.gameObject, 0.3f ).Move(  this.initPos );
			// Uses the same 0.3 s as the tween so that WAIT begins just as the window reaches its
			// rest position.
			this.waitTime = WaitTimeObject.startTime( 0.3f );
		}
		//待ち.
		else if( this.state == State.WAIT ){
			//NOP.
		}
		//クローズ.
		else if( this.state == State.CLOSE ){
			// The labels are switched off at once, so they do not stay floating on screen while
			// the window slides away without them.
			this.SetTextActive( false );
			Vector3 pos = this.initPos;
			pos.x = ( this.moveVec == MoveVec.RIGHT_IN )? this.INIT_POS_X: -this.INIT_POS_X;
			// Slides out to the same side it came in from, at 0.1 s, which is faster than the
			// opening.
			MyTween.Add( this.gameObject, 0.1f ).Move( pos );
			// The timer is shared with OPEN. Calling Close again during CLOSE starts a new tween
			// and restarts this timer.
			this.waitTime = WaitTimeObject.startTime( 0.1f );
		}
	}

	//======================================================================
	//      Text
	//======================================================================
	private enum TextIndex{
		/// <summary>
		/// These are the keys of dicText, and CreateText makes one label for each key except
		/// MOVE_CANGE_RANK. Looking up MOVE_CANGE_RANK in dicText would throw KeyNotFoundException.
		/// </summary>
		NAME,

		NEED_LEVEL,
		NEED_LEVEL_VALUE,
		NEED_ITEM_VALUE,

		HP_VALUE,
		HP_CANGE_RANK,

		MOVE_VALUE,
		MOVE_CANGE_RANK,

		ATK_VALUE,
		ATK_CANGE_RANK,

		MAG_VALUE,
		MAG_CANGE_RANK,

		TEC_VALUE,
		TEC_CANGE_RANK,

		SPD_VALUE,
		SPD_CANGE_RANK,

		LUCK_VALUE,
		LUCK_CANGE_RANK,

		DEF_VALUE,
		DEF_CANGE_RANK,

		MIND_VALUE,
		MIND_CANGE_RANK,

		CHARM_VALUE,
		CHARM_CANGE_RANK,

		CLASS_INFO,
	};

	// CreateText.
	private void CreateText()
	{
		// Each label gets its position, font size, width, height, white text and a black outline.
		// The last CreateObject argument differs between groups of labels and is passed through
		// unchanged.
		NGUILabel label;

		// All offsets are relative to the window's rest position. setTextPos repeats the same
		// offsets, so the two methods have to change together.
		Vector3 pos = this.initPos;

		// The class or unit name sits centred, 230 units above the window centre, in the largest
		// font (36).
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x, pos.y+230.0f, 5 );
		label.setFontSize( 36 );
		label.setWidth( 380 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.NAME, label );

		// A fixed caption for the required level; its value label sits 116 units to the right on
		// the same row.
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "必要Lv", pos.x+30.0f, pos.y+156.0f, 3 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.NEED_LEVEL, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+146.0f, pos.y+156.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 80 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.NEED_LEVEL_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+96.0f, pos.y+102.0f, 5 );
		label.setFontSize( 28 );
		label.setWidth( 300 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.NEED_ITEM_VALUE, label );



		// Left stat column: values sit at x-91 and grade letters at x-36. Rows step down by 37
		// units from y-64 (HP, move, attack, magic, technique).
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-91.0f, pos.y-64.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.HP_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-36.0f, pos.y-64.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.HP_CANGE_RANK, label );



		// Move power has only a value label and no grade label.
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-91.0f, pos.y-101.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.MOVE_VALUE, label );


		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-91.0f, pos.y-138.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.ATK_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-36.0f, pos.y-138.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.ATK_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-91.0f, pos.y-175.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.MAG_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-36.0f, pos.y-175.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.MAG_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-91.0f, pos.y-212.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.TEC_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-36.0f, pos.y-212.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.TEC_CANGE_RANK, label );



		// Right stat column: values sit at x+182 and grades at x+230, on the same rows as the left
		// column. The last row (charm) is at -215 instead of -212.
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+182.0f, pos.y-64.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.SPD_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+230.0f, pos.y-64.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.SPD_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+182.0f, pos.y-101.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.LUCK_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+230.0f, pos.y-101.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.LUCK_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+182.0f, pos.y-138.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.DEF_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+230.0f, pos.y-138.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.DEF_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+182.0f, pos.y-175.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.MIND_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+230.0f, pos.y-175.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.MIND_CANGE_RANK, label );



		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+182.0f, pos.y-215.0f, 4 );
		label.setFontSize( 28 );
		label.setWidth( 100 );
		label.setHeight( 30 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.CHARM_VALUE, label );

		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x+230.0f, pos.y-215.0f, 5 );
		label.setFontSize( 32 );
		label.setWidth( 100 );
		label.setHeight( 34 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.CHARM_CANGE_RANK, label );


		// A wide multi-line text area (480 by 120) above the stat grid for the class description.
		// SetClassChangeData and SetEvolutionData turn its '@' marks into line breaks.
		label = NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, "", pos.x-240.0f, pos.y+ 64.0f, 0 );
		label.setFontSize( 20 );
		label.setWidth( 480 );
		label.setHeight( 120 );
		label.setFontColor( Color.white );
		label.setEffectOutline( Color.black );
		this.dicText.Add ( TextIndex.CLASS_INFO, label );
	}
	
	// setTextPos.
	public void setTextPos()
	{
		// initPos.y is the value Open last set, so calling this before the first Open uses the y
		// stored by Init.
		Vector3 pos = this.initPos;

		Util.set_xy( this.dicText[ TextIndex.NAME ].gameObject, pos.x, pos.y+230.0f );

		Util.set_xy( this.dicText[ TextIndex.NEED_LEVEL ].gameObject, pos.x+30.0f, pos.y+156.0f );
		Util.set_xy( this.dicText[ TextIndex.NEED_LEVEL_VALUE ].gameObject, pos.x+146.0f, pos.y+156.0f );
		Util.set_xy( this.dicText[ TextIndex.NEED_ITEM_VALUE ].gameObject, pos.x+96.0f, pos.y+102.0f );
		Util.set_xy( this.dicText[ TextIndex.HP_VALUE ].gameObject, pos.x-91.0f, pos.y-64.0f );
		Util.set_xy( this.dicText[ TextIndex.HP_CANGE_RANK ].gameObject, pos.x-36.0f, pos.y-64.0f );
		Util.set_xy( this.dicText[ TextIndex.MOVE_VALUE ].gameObject, pos.x-91.0f, pos.y-101.0f );
		Util.set_xy( this.dicText[ TextIndex.ATK_VALUE ].gameObject, pos.x-91.0f, pos.y-138.0f );
		Util.set_xy( this.dicText[ TextIndex.ATK_CANGE_RANK ].gameObject, pos.x-36.0f, pos.y-138.0f );
		Util.set_xy( this.dicText[ TextIndex.MAG_VALUE ].gameObject, pos.x-91.0f, pos.y-175.0f );
		Util.set_xy( this.dicText[ TextIndex.MAG_CANGE_RANK ].gameObject, pos.x-36.0f, pos.y-175.0f );
		Util.set_xy( this.dicText[ TextIndex.TEC_VALUE ].gameObject, pos.x-91.0f, pos.y-212.0f );
		Util.set_xy( this.dicText[ TextIndex.TEC_CANGE_RANK ].gameObject, pos.x-36.0f, pos.y-212.0f );
		Util.set_xy( this.dicText[ TextIndex.SPD_VALUE ].gameObject, pos.x+182.0f, pos.y-64.0f );
		Util.set_xy( this.dicText[ TextIndex.SPD_CANGE_RANK ].gameObject, pos.x+230.0f, pos.y-64.0f );
		Util.set_xy( this.dicText[ TextIndex.LUCK_VALUE ].gameObject, pos.x+182.0f, pos.y-101.0f );
		Util.set_xy( this.dicText[ TextIndex.LUCK_CANGE_RANK ].gameObject, pos.x+230.0f, pos.y-101.0f );
		Util.set_xy( this.dicText[ TextIndex.DEF_VALUE ].gameObject, pos.x+182.0f, pos.y-138.0f );
		Util.set_xy( this.dicText[ TextIndex.DEF_CANGE_RANK ].gameObject, pos.x+230.0f, pos.y-138.0f );
		Util.set_xy( this.dicText[ TextIndex.MIND_VALUE ].gameObject, pos.x+182.0f, pos.y-175.0f );
		Util.set_xy( this.dicText[ TextIndex.MIND_CANGE_RANK ].gameObject, pos.x+230.0f, pos.y-175.0f );
		Util.set_xy( this.dicText[ TextIndex.CHARM_VALUE ].gameObject, pos.x+182.0f, pos.y-215.0f );
		Util.set_xy( this.dicText[ TextIndex.CHARM_CANGE_RANK ].gameObject, pos.x+230.0f, pos.y-215.0f );
		Util.set_xy( this.dicText[ TextIndex.CLASS_INFO ].gameObject, pos.x-240.0f, pos.y+64.0f );
	}

	//Color GetDiffCol.
	private Color GetDiffCol( int diff )
	{
		// The colour follows the sign of the difference: zero gives white, a gain gives green and
		// a loss gives the game's red font colour.
		Color col;
		if( diff == 0 ){
			col = Color.white;
		}else if( diff > 0 ){
			col = Color.green;
		}else{
			col = DefineData.FONT_RED;
		}
		return col;
	}

	// SetChangeValueText.
	private void SetChangeValueText( TextIndex textIndex, int diff )
	{
		// Turns a stat difference into text. For example +3 gives "+3" in green and -2 gives "-2"
		// in red, while 0 clears the label and leaves its previous colour alone.
		Color col = this.GetDiffCol( diff );
		if( diff != 0 ){
			this.dicText[ textIndex ].setText( ( diff > 0 )? "+"+diff: diff.ToString() );
			this.dicText[ textIndex ].setFontColor( col );
		}else{
			this.dicText[ textIndex ].setText( "" );
		}
	}

	// SetChangeRankText.
	private void SetChangeRankText( TextIndex textIndex, int diff )
	{
		// Maps a growth rank number to a letter and colour: 0 gives red A, 1 gives green B, 2
		// gives yellow C and 3 gives cyan D. Any other value, including a negative one or 4 and
		// up, falls to a cyan E.
		if( diff == 0 ){
			this.dicText[ textIndex ].setText( "A" );
			this.dicText[ textIndex ].setFontColor( Color.red );
		}else if( diff == 1 ){
			this.dicText[ textIndex ].setText( "B" );
			this.dicText[ textIndex ].setFontColor( Color.green );
		}else if( diff == 2 ){
			this.dicText[ textIndex ].setText( "C" );
			this.dicText[ textIndex ].setFontColor( Color.yellow );
		}else if( diff == 3 ){
			this.dicText[ textIndex ].setText( "D" );
			this.dicText[ textIndex ].setFontColor( Color.cyan );
		}else{
			this.dicText[ textIndex ].setText( "E" );
			this.dicText[ textIndex ].setFontColor( Color.cyan );
		}
	}

	// SetClassChangeData.
	public void SetClassChangeData( UnitData unitData, int classId
		,string needLevel, bool okLevelFlg, string itemName, bool okItemFlg
	)
	{
		// Stored before the null check, because FinishState(OPEN) reads it to decide whether the
		// labels are shown when the open slide ends.
		this.unitData = unitData;
		if( unitData != null ){

			this.windowSp.color = Color.white;
			
			// The preview unit is put on the UI layer so that it draws with the window and not
			// with the game field.
			int layerNo = LayerMask.NameToLayer("UiLayer");

			//ステータス取得.
			UnitData data = new UnitData();
			// Builds a temporary unit that keeps the unit's id but takes the target class. It only
			// supplies the look of the preview sprite, and the stat labels below are not read from
			// it.
			data.unitId.Value  = unitData.unitId.Value;
			data.classId.Value = classId;
			data.createUnitData();

			// The preview is created as a child of this window, so it slides with the window. It
			// sits at (-150, 100) in the window, and its HP gauge is turned off.
			this.unitObject = UnitObject.CreateObject( this.gameObject, data, 0, 0 );
			this.unitObject.setLayer_2( layerNo );
			this.unitObject.setSortingOrder( 1 );
			this.unitObject.setXY( -150.0f, 100.0f );
			this.unitObject.setHpGaugeDraw( false );



			//クラスマスター.
			ClassMasterData.Data cData1 = ClassMasterData.Get( unitData.classId.Value );
			// cData1 is the unit's current class and cData2 is the target class. Only cData2 feeds
			// the shown values.
			ClassMasterData.Data cData2 = ClassMasterData.Get( classId );

			int diff = 0;
			int value = 0;
			Color col = Color.white;

			this.dicText[ TextIndex.NAME ].setText( cData2.name );

			this.dicText[ TextIndex.NEED_LEVEL_VALUE ].setText( needLevel );
			this.dicText[ TextIndex.NEED_LEVEL_VALUE ].setFontColor( okLevelFlg ? Color.white: DefineData.FONT_RED );

			this.dicText[ TextIndex.NEED_ITEM_VALUE ].setText( itemName );
			this.dicText[ TextIndex.NEED_ITEM_VALUE ].setFontColor( okItemFlg ? Color.white: DefineData.FONT_RED );

			diff = cData2.initParamHpMax - cData1.initParamHpMax;
			// The shown value is the unit's current stat plus the target class's starting bonus.
			// For example, HP max 30 with a class initParamHpMax of 5 shows 35.
			value = (unitData.getParamHpMax()) + cData2.initParamHpMax;
			this.dicText[ TextIndex.HP_VALUE ].setText( value.ToString() );
			// The letter shows the target class's growth rank for this stat, not a change against
			// the current class.
			this.SetChangeRankText(  TextIndex.HP_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_HP ) );

			//移動力変化なし.
			diff = cData2.movePower - cData1.movePower;
			// Move is shown as the target class's move power alone, without adding anything from
			// the unit.
			value = cData2.movePower;
			this.dicText[ TextIndex.MOVE_VALUE ].setText( value.ToString() );

			diff = cData2.initParamPower - cData1.initParamPower;
			value = (unitData.getParamPower()) + cData2.initParamPower;
			this.dicText[ TextIndex.ATK_VALUE ].setText( value.ToString() );
			this.SetChangeRankText(  TextIndex.ATK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_POWER ) );


			diff = cData2.initParamMagic - cData1.initParamMagic;
			value = (unitData.getParamMagic()) + cData2.initParamMagic;
			this.dicText[ TextIndex.MAG_VALUE ].setText( value.ToString() );
			this.SetChangeRankText(  TextIndex.MAG_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_MAGIC ) );


			diff = cData2.initParamTechnique - cData1.initParamTechnique;
			value = (unitData.getParamTechnique()) + cData2.initParamTechnique;
			this.dicText[ TextIndex.TEC_VALUE ].setText( value.ToString() );
			this.SetChangeRankText(  TextIndex.TEC_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_TECHNIQUE ) );


			diff = cData2.initParamSpeed - cData1.initParamSpeed;
			value = (unitData.getParamSpeed()) + cData2.initParamSpeed;
			this.dicText[ TextIndex.SPD_VALUE ].setText( value.ToString() );
			this.SetChangeRankText( TextIndex.SPD_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_SPEED ) );


			diff = cData2.initParamLuck - cData1.initParamLuck;
			value = (unitData.getParamLuck()) + cData2.initParamLuck;
			this.dicText[ TextIndex.LUCK_VALUE ].setText( value.ToString() );
			this.SetChangeRankText( TextIndex.LUCK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_LUCK ) );


			diff = cData2.initParamDefense - cData1.initParamDefense;
			value = (unitData.getParamDefense()) + cData2.initParamDefense;
			this.dicText[ TextIndex.DEF_VALUE ].setText( value.ToString() );
			this.SetChangeRankText( TextIndex.DEF_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_DEFNSE ) );


			diff = cData2.initParamMagicDefense - cData1.initParamMagicDefense;
			value = (unitData.getParamMagicDefense()) + cData2.initParamMagicDefense;
			this.dicText[ TextIndex.MIND_VALUE ].setText( value.ToString() );
			this.SetChangeRankText( TextIndex.MIND_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_MAGIC_DEFENSE ) );


			diff = cData2.initParamCharm - cData1.initParamCharm;
			value = (unitData.getParamCharm()) + cData2.initParamCharm;
			this.dicText[ TextIndex.CHARM_VALUE ].setText( value.ToString() );
			this.SetChangeRankText( TextIndex.CHARM_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( cData2.id, ClassMasterData.DEFINE_GROW_PARAM_CHARM ) );

			//クラス情報.
			string info = cData2.info.Replace( '@', '\n' );
			this.dicText[ TextIndex.CLASS_INFO ].setText( info );
		}else{
			//表示物破棄.
			if( this.unitObject != null ){
				// With no unit, the preview is removed and the window is greyed. The old label
				// texts stay, but the labels remain hidden because unitData is null when OPEN
				// ends.
				GameObject.Destroy( this.unitObject.gameObject );
				this.unitObject = null;
			}

			//表示物非表示.
			this.windowSp.color = Color.gray;
		}
	}

	// SetEvolutionData.
	public void SetEvolutionData( UnitData unitData, int unitId
		,string needLevel, bool okLevelFlg, string itemName, bool okItemFlg
	)
	{
		// Same role as in SetClassChangeData: FinishState(OPEN) shows the labels only when this is
		// not null.
		this.unitData = unitData;
		if( unitData != null ){

			this.windowSp.color = Color.white;

			// The unit being shown is the player's own unit when the target id equals its current
			// id. In that case the live unit data is shown, and no temporary unit is built.
			bool select = ( unitData.unitId.Value == unitId );

			//ユニットマスターデータ.
			UnitMasterData.Data targetUnitData = UnitMasterData.Get( unitId );

			int layerNo = LayerMask.NameToLayer("UiLayer");
			
			UnitData data;
			if( !select ){
				//対象ユニットデータ.
				data = new UnitData();
				data.unitId.Value  = unitId;
				// A new target unit takes the class listed in that unit's master entry, and its
				// stats come from createUnitData.
				data.classId.Value = targetUnitData.classId;
				data.createUnitData();
			}else{
				//プレイヤー.
				data = unitData;
			}

			//ユニット実体.
			this.unitObject = UnitObject.CreateObject( this.gameObject, data, 0, 0 );
			this.unitObject.setLayer_2( layerNo );
			this.unitObject.setSortingOrder( 1 );
			this.unitObject.setXY( -150.0f, 100.0f );
			// The preview unit is placed and layered exactly as in SetClassChangeData.
			this.unitObject.setHpGaugeDraw( false );


			//クラスマスター.
			ClassMasterData.Data cData2 = ClassMasterData.Get( data.classId.Value );

			int diff = 0;
			int value = 0;

			// The heading shows the target unit's name from the unit master, not a class name.
			this.dicText[ TextIndex.NAME ].setText( targetUnitData.name );

			this.dicText[ TextIndex.NEED_LEVEL_VALUE ].setText( needLevel );
			this.dicText[ TextIndex.NEED_LEVEL_VALUE ].setFontColor( okLevelFlg ? Color.white: DefineData.FONT_RED );

			this.dicText[ TextIndex.NEED_ITEM_VALUE ].setText( itemName );
			this.dicText[ TextIndex.NEED_ITEM_VALUE ].setFontColor( okItemFlg ? Color.white: DefineData.FONT_RED );


			diff = ( !select )? data.getParamHpMax() - unitData.getParamHpMax(): 0;
			// Only HP adds the class's starting bonus to the unit's value. The other stats below
			// show data's own values directly.
			value = data.getParamHpMax() + cData2.initParamHpMax;
			this.dicText[ TextIndex.HP_VALUE ].setText( value.ToString() );
			// The growth letters use the class of the unit being shown.
			this.SetChangeRankText(  TextIndex.HP_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_HP ) );

			//移動力変化なし.
			this.dicText[ TextIndex.MOVE_VALUE ].setText( data.GetClassMasterData().movePower.ToString() );
			diff = ( !select )? data.GetClassMasterData().movePower - unitData.GetClassMasterData().movePower: 0;


			// Attack and the stats after it show the unit's current values with no class bonus
			// added.
			this.dicText[ TextIndex.ATK_VALUE ].setText( data.getParamPower().ToString() );
			diff = ( !select )? data.getParamPower() - unitData.getParamPower(): 0;
			this.SetChangeRankText(  TextIndex.ATK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_POWER ) );


			this.dicText[ TextIndex.MAG_VALUE ].setText( data.getParamMagic().ToString() );
			diff = ( !select )? data.getParamMagic() - unitData.getParamMagic(): 0;
			this.SetChangeRankText(  TextIndex.MAG_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_MAGIC ) );


			this.dicText[ TextIndex.TEC_VALUE ].setText( data.getParamTechnique().ToString() );
			diff = ( !select )? data.getParamTechnique() - unitData.getParamTechnique(): 0;
			this.SetChangeRankText(  TextIndex.TEC_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_TECHNIQUE ) );


			this.dicText[ TextIndex.SPD_VALUE ].setText( data.getParamSpeed().ToString() );
			diff = ( !select )? data.getParamSpeed() - unitData.getParamSpeed(): 0;
			this.SetChangeRankText( TextIndex.SPD_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_SPEED ) );


			this.dicText[ TextIndex.LUCK_VALUE ].setText( data.getParamLuck().ToString() );
			diff = ( !select )? data.getParamLuck() - unitData.getParamLuck(): 0;
			this.SetChangeRankText( TextIndex.LUCK_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_LUCK ) );


			this.dicText[ TextIndex.DEF_VALUE ].setText( data.getParamDefense().ToString() );
			diff = ( !select )? data.getParamDefense() - unitData.getParamDefense(): 0;
			this.SetChangeRankText( TextIndex.DEF_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_DEFNSE ) );


			this.dicText[ TextIndex.MIND_VALUE ].setText( data.getParamMagicDefense().ToString() );
			diff = ( !select )? data.getParamMagicDefense() - unitData.getParamMagicDefense(): 0;
			this.SetChangeRankText( TextIndex.MIND_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_MAGIC_DEFENSE ) );


			this.dicText[ TextIndex.CHARM_VALUE ].setText( data.getParamCharm().ToString() );
			diff = ( !select )? data.getParamCharm() - unitData.getParamCharm(): 0;
			this.SetChangeRankText( TextIndex.CHARM_CANGE_RANK, ClassMasterData.Get().getClassGrowRank( data.classId.Value, ClassMasterData.DEFINE_GROW_PARAM_CHARM ) );


			//クラス情報.
			string info = cData2.info.Replace( '@', '\n' );
			// '@' marks in the description become line breaks, as in SetClassChangeData.
			this.dicText[ TextIndex.CLASS_INFO ].setText( info );
		}else{
			//表示物破棄.
			if( this.unitObject != null ){
				// Clears the preview and greys the window in the same way as SetClassChangeData
				// does for a null unit.
				GameObject.Destroy( this.unitObject.gameObject );
				this.unitObject = null;
			}

			//表示物非表示.
			this.windowSp.color = Color.gray;
		}
	}

	// SetTextActive.
	public void SetTextActive( bool active )
	{
		// Goes through every label in dicText. Until Init has run the dictionary is empty, so this
		// call then does nothing.
		foreach( NGUILabel label in this.dicText.Values ){
			label.gameObject.SetActive( active );
		}
	}

	// GetWindowObj.
	public GameObject GetWindowObj()
	{
		// Returns the window sprite's object, which is the child "WindowSp" found in Init, not
		// this panel's root object.
		return this.windowSp.gameObject;
	}

	// Open.
	public void Open( float _pos_y = 0.0f )
	{
		// Sets only y. The default of 0 therefore replaces whatever y the window had when Init
		// ran, and x and z stay from Init.
		this.initPos.y = _pos_y;

		// Starts the slide-in even when the panel is already open or closing. Whatever state it
		// was in runs its finish step first.
		this.SetState( State.OPEN );
	}

	// Close.
	public void Close()
	{
		// A panel that is already hidden has nothing to close, so Close returns without starting a
		// slide.
		if( this.state == State.NONE ){
			return;
		}
		this.SetState( State.CLOSE );
	}


	//Variable.
	private float INIT_POS_X = 800.0f;
	/// <summary>
	/// This is the window's background sprite. It is tinted white when a unit is shown and grey
	/// when the unit is cleared.
	/// </summary>
	private SpriteRenderer windowSp = null;
	/// <summary>
	/// One timer serves both OPEN and CLOSE, and Update polls it while either of those states is
	/// active.
	/// </summary>
	private WaitTimeObject waitTime;
	private UnitData unitData = null;
	/// <summary>
	/// The preview unit belongs to this window. It is destroyed when a close finishes or when a
	/// Set...Data call receives a null unit.
	/// </summary>
	private UnitObject unitObject = null;
	private Dictionary< TextIndex, NGUILabel > dicText = new Dictionary<TextIndex, NGUILabel>();
	/// <summary>
	/// The rest position of the window. It is the tween target, the base for every label offset,
	/// and its y is replaced by each Open.
	/// </summary>
	private Vector3 initPos;
	private float pos_y = 0.0f;
}

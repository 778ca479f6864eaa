/*
 * Controls one menu button's visuals: Init looks up its child sprites by name and stores them in
 * two dictionaries, and the public setters then switch the icon, the NEW badge, a single digit
 * sprite with its background, and a short press flash. Init must run before any setter, since they
 * read those dictionaries. The state field and its methods change nothing that is shown.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 左側から出るメニュー
/// 同じボタン
/// </summary>
public class LeftSideMenu2Button : MonoBehaviour
{
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE,
	}
	
	
	/// <summary>
	/// ICON_1 to ICON_10 must stay consecutive, because both loops reach digit i as ICON_1 + (i -
	/// 1); NEW and BG sit outside that run.
	/// </summary>
	private enum SpNumberIndex
	{
		NEW = 0,
		ICON_1,
		ICON_2,
		ICON_3,
		ICON_4,
		ICON_5,
		ICON_6,
		ICON_7,
		ICON_8,
		ICON_9,
		ICON_10,
		BG
	}
	
	private enum SpRendererIndex
	{
		FRAME = 0,
		ICON_ACTIVE,
		ICON_NONE,
		NAME,
	}
	
	/// <summary>
	/// Filled only by Init; each key is added once, and Dictionary.Add throws if Init runs twice.
	/// </summary>
	private Dictionary< SpRendererIndex, SpriteRenderer > spRenderers = new Dictionary<SpRendererIndex, SpriteRenderer>();
	private Dictionary< SpNumberIndex, SpriteRenderer > spNumRenderers = new Dictionary<SpNumberIndex, SpriteRenderer>();
	private GameObject effectObj = null;
	private GameObject numberEffectObj = null;
	
	public void Init()
	{
		//スプライトレンダラーを取得
		spRenderers.Add( SpRendererIndex.FRAME, 
		                 transform.FindChild( "FrameSp" ).gameObject.GetComponent<SpriteRenderer>() );
		
		spRenderers.Add( SpRendererIndex.ICON_ACTIVE, 
		                 transform.FindChild( "IconActiveSp" ).gameObject.GetComponent<SpriteRenderer>() );
		
		spRenderers.Add( SpRendererIndex.ICON_NONE, 
		                 transform.FindChild( "IconNoneSp" ).gameObject.GetComponent<SpriteRenderer>() );
		
		spRenderers.Add( SpRendererIndex.NAME, 
		                 transform.FindChild( "NameSp" ).gameObject.GetComponent<SpriteRenderer>() );
		
		
		// The number badge needs children NumBgSp, NewIcon, NumbersIcon1 to NumbersIcon10 and
		// orange_effect; any missing child makes the chained lookup throw.
		Transform NumberTra = transform.FindChild( "NumbersIcons" );
		
		spNumRenderers.Add( SpNumberIndex.BG,
		                    NumberTra.FindChild( "NumBgSp" ).gameObject.GetComponent<SpriteRenderer>() );
		
		spNumRenderers.Add( SpNumberIndex.NEW,
		                    NumberTra.FindChild( "NewIcon" ).gameObject.GetComponent<SpriteRenderer>() );
		
		for( int i=1; i<=NUMBER_SP_NUM; i++ ){
			SpNumberIndex index = SpNumberIndex.ICON_1 + ( i - 1 );
			
			spNumRenderers.Add( index,
			                    NumberTra.FindChild( "NumbersIcon" + i ).gameObject.GetComponent<SpriteRenderer>() );
		}
		
		numberEffectObj = NumberTra.FindChild( "orange_effect" ).gameObject;
		
		
		effectObj = transform.FindChild( "EffectButtonMenuLight" ).gameObject;
		
		
		state = State.NONE;
	}
	
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		//開き終わった
		if ( state==State.OPEN ) {
		}
		//待機中
		else if ( state==State.WAIT )
		{
		}
		//閉ざし終わった
		else if ( state==State.CLOSE ) {
		}
	}
	
	
	/// <summary>
	/// ステートを変更
	/// </summary>
	/// <param name="nextState">次のステート</param>
	void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}
	
	/// <summary>
	/// このステートが終了したときに
	/// </summary>
	/// <param name="nextState">次のステート</param>
	void FinishState( State nextState )
	{
		if ( state==State.OPEN ) {
			
		}
		else if ( state==State.WAIT ) {
			
		}
		else if ( state==State.CLOSE ) {
		}
	}

	/// <summary>
	/// このステートが始まった瞬間
	/// </summary>
	void StartState()
	{
		//開く
		if ( state==State.OPEN ) {
		}
		//待機
		else if ( state==State.WAIT ) {
		}
		else if ( state==State.CLOSE ) {
		}
	}
	
	
	
	
	/// <summary>
	/// ボタンのアイコン表示非表示
	/// </summary>
	/// <param name="active">表示するか</param>
	public void SetButtonIconActive( bool active )
	{
		iconActive = active;
		spRenderers[ SpRendererIndex.ICON_ACTIVE ].gameObject.SetActive( iconActive );
	}
	
	/// <summary>
	/// NEW shares its background and glow with the number badge, so showing it also shows both.
	/// </summary>
	public void SetButtonNewActive( bool active )
	{
		spNumRenderers[ SpNumberIndex.BG ].gameObject.SetActive( active );
		spNumRenderers[ SpNumberIndex.NEW ].gameObject.SetActive( active );
		numberEffectObj.SetActive( active );
	}
	
	public void SetButtonNumber( int sum )
	{
		// While NEW is visible, counts are ignored, so the NEW badge wins over a number until it
		// is switched off.
		if( spNumRenderers[ SpNumberIndex.NEW ].gameObject.activeSelf ){
			return;
		}
		
		// E.g. 14 becomes 10, so NumbersIcon10 is shown; 0 or -1 match no digit, so all ten are
		// hidden.
		if( sum > NUMBER_SP_NUM ){
			sum = NUMBER_SP_NUM;
		}
		
		for( int i=1; i<=NUMBER_SP_NUM; i++ ){
			SpNumberIndex index = SpNumberIndex.ICON_1 + ( i - 1 );
			
			spNumRenderers[ index ].gameObject.SetActive( i == sum );
		}
		
		// After the cap only the lower bound matters: a count of 1 or more shows the background
		// and glow, and anything else hides them.
		if ( sum >= 1 && sum <= NUMBER_SP_NUM ) {
			spNumRenderers[ SpNumberIndex.BG ].gameObject.SetActive( true );
			numberEffectObj.SetActive( true );
		}
		else
		{
			spNumRenderers[ SpNumberIndex.BG ].gameObject.SetActive( false );
			numberEffectObj.SetActive( false );
		}
	}
	
	/// <summary>
	/// ボタンを押した時のエフェクトオブジェクトアクティブ
	/// </summary>
	public void SetEffectActive()
	{
		effectObj.SetActive( true );
		// Switches the flash on and starts Util.DelaySetActive with false and a 1.1 delay to turn
		// it back off.
		StartCoroutine(Util.DelaySetActive(effectObj, false, 1.1f));
	}
	
	private State state = State.NONE;
	
	//数字アイコンの数
	private const int NUMBER_SP_NUM = 10;
	
	//現在アイコンが解放されているか
	private bool iconActive = false;
}

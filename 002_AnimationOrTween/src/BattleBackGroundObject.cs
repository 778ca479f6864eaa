/*
 * Builds up to three scrolling background layers from the data record for an id, then scrolls them
 * the same way the fixed-layer manager does. CreateObject instantiates one generic prefab and
 * calls Init. Init reads BattleBackGroundData, loads each layer's sprite and clones the
 * "baseObject" child into tiles under bg_a, bg_b and bg_c, each with a new SpriteRenderer. Update
 * eases the speed toward the value from setSpeed and moves only the layers that layerCount allows.
 * Every tile renderer is kept in srList, so setBgColor and myTweenBgColor tint the whole
 * background together, and defaultColor carries the last colour into the next tween.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleBackGroundObject : MonoBehaviour
{
	// BG
	private GameObject	bg_1;
	private GameObject	bg_2;
	private GameObject	bg_3;
	private GameObject	baseObject;
	private float		bg_w_1 = 512;
	private float		bg_w_2 = 512;
	private float		bg_w_3 = 512;
	private float		screenSize = 512;

	// GO
	private float	bg_x_1;
	private float	bg_x_2;
	private float	bg_x_3;
	private float	BG_SPEED_1	= 0.5f;
	private float	BG_SPEED_2	= 3.0f;
	private float	BG_SPEED_3	= 6.0f;
	private float	speed;
	private float	toSpeed;
	private float	total_dis;
	
	// BG_LAYER_COUNT
	private int	layerCount;

	// 色
	private List<SpriteRenderer>	srList;
	/// <summary>
	/// This is the start colour of the next myTweenBgColor call. Both colour methods overwrite it.
	/// </summary>
	private Color					defaultColor;

	void Start()
	{
	}

	// 初期化
	private void Init( int _id )
	{
		// 色
		this.srList		= new List<SpriteRenderer>();
		this.defaultColor	= new Color( 1.0f, 1.0f, 1.0f );

		// データ
		BattleBackGroundData.Data data = BattleBackGroundData.getData( _id );
		// This child is only a template. Each background tile is an Instantiate copy of it.
		baseObject = transform.FindChild("baseObject").gameObject;

		// レイヤ数
		layerCount		= data.bgLayerCount;

		// 1段目
		bg_1		= transform.FindChild("bg_a").gameObject;
		bg_w_1		= data.bgW_1;
		BG_SPEED_1	= data.bgSpeed_1;

		// スプライト
		Sprite sprite = null;
		// When loadUrl is 0 the sprite comes from Sprites/BattleBg/. Any other value uses
		// Sprites/SceneBg/.
		if( data.loadUrl == 0 )	
		{
			sprite = LoadSprite( data.bgSpriteName_1 );
		}
		else
		{
			sprite = LoadSprite_2( data.bgSpriteName_1 );
		}


		// 位置
		Util.set_y( bg_1, data.bgY_1 );

		// 生成
		float pos = -bg_w_1;
		for( int i=0; i<data.bgCount_1; i++ )
		{
			GameObject _obj = ( GameObject )Instantiate( baseObject );
			Vector3 pos_s = _obj.transform.localPosition;
			Quaternion q_s = _obj.transform.localRotation;
			Vector3 scl_s = _obj.transform.localScale;
			// Reading the local values before parenting and restoring them afterwards keeps the
			// template's own transform relative to the layer.
			_obj.transform.parent = bg_1.transform ;
			_obj.transform.localPosition = pos_s;
			_obj.transform.localRotation = q_s;
			_obj.transform.localScale = scl_s;
			Util.set_x( _obj, pos );
			pos += screenSize;
			// Sorting orders -4, -3 and -2 draw layer 3 over layer 2, and layer 2 over layer 1.
			SpriteRenderer _sr		= ( SpriteRenderer )_obj.AddComponent( "SpriteRenderer" );
			_sr.sortingOrder		= -4;
			_sr.sprite				= sprite;
			srList.Add(_sr);
		}

		// 2段目
		if( 2 <= layerCount )
		{
			bg_2		= transform.FindChild("bg_b").gameObject;
			bg_w_2		= data.bgW_2;
			BG_SPEED_2	= data.bgSpeed_2;

			// スプライト
			Sprite _sp = null;
			if( data.loadUrl == 0 )	
			{
				_sp = LoadSprite( data.bgSpriteName_2 );
			}
			else
			{
				_sp = LoadSprite_2( data.bgSpriteName_2 );
			}

			// 位置
			Util.set_y( bg_2, data.bgY_2 );

			// 生成
			pos = -bg_w_2;
			for( int i=0; i<data.bgCount_2; i++ )
			{
				GameObject _obj = ( GameObject )Instantiate( baseObject );
				Vector3 pos_s = _obj.transform.localPosition;
				Quaternion q_s = _obj.transform.localRotation;
				Vector3 scl_s = _obj.transform.localScale;
				_obj.transform.parent = bg_2.transform ;
				_obj.transform.localPosition = pos_s;
				_obj.transform.localRotation = q_s;
				_obj.transform.localScale = scl_s;
				Util.set_x( _obj, pos );
				pos += screenSize;
				SpriteRenderer _sr		= ( SpriteRenderer )_obj.AddComponent( "SpriteRenderer" );
				_sr.sortingOrder		= -3;
				_sr.sprite				= _sp;
				srList.Add(_sr);
			}
		}

		// 3段目
		if( 3 <= layerCount )
		{
			bg_3		= transform.FindChild("bg_c").gameObject;
			bg_w_3		= data.bgW_3;
			BG_SPEED_3	= data.bgSpeed_3;

			// スプライト
			Sprite _sp = null;
			if( data.loadUrl == 0 )	
			{
				_sp = LoadSprite( data.bgSpriteName_3 );
			}
			else
			{
				_sp = LoadSprite_2( data.bgSpriteName_3 );
			}

			// 位置
			Util.set_y( bg_3, data.bgY_3 );

			// 生成
			pos = -bg_w_3;
			for( int i=0; i<data.bgCount_3; i++ )
			{
				GameObject _obj = ( GameObject )Instantiate( baseObject );
				Vector3 pos_s = _obj.transform.localPosition;
				Quaternion q_s = _obj.transform.localRotation;
				Vector3 scl_s = _obj.transform.localScale;
				_obj.transform.parent = bg_3.transform ;
				_obj.transform.localPosition = pos_s;
				_obj.transform.localRotation = q_s;
				_obj.transform.localScale = scl_s;
				Util.set_x( _obj, pos );
				pos += screenSize;
				SpriteRenderer _sr		= ( SpriteRenderer )_obj.AddComponent( "SpriteRenderer" );
				_sr.sortingOrder		= -2;
				_sr.sprite				= _sp;
				srList.Add(_sr);
			}
		}
	}

	void Update()
	{
		// スピード変更
		if( Mathf.Abs(speed-toSpeed) < 0.1f )
		{
			speed = toSpeed;
		}
		else
		{
			speed = Mathf.Lerp( speed, toSpeed, Time.deltaTime*10.0f );
		}

		// BG1 SCROLL
		bg_x_1 += BG_SPEED_1 * speed * Time.deltaTime * 60.0f;
		if( bg_w_1/2 < bg_x_1 )
			bg_x_1 -= bg_w_1;
		else if( bg_x_1 < -bg_w_1/2 )
			bg_x_1 += bg_w_1;
		Util.set_x( bg_1, bg_x_1 );

		// BG2 SCROLL
		if( 2 <= layerCount )
		{
			bg_x_2 += BG_SPEED_2 * speed * Time.deltaTime * 60.0f;
			if( bg_w_2/2 < bg_x_2 )
				bg_x_2 -= bg_w_2;
			else if( bg_x_2 < -bg_w_2/2 )
				bg_x_2 += bg_w_2;
			Util.set_x( bg_2, bg_x_2 );
		}

		// BG3 SCROLL
		if( 3 <= layerCount )
		{
			bg_x_3 += BG_SPEED_3 * speed * Time.deltaTime * 60.0f;
			if( bg_w_3/2 < bg_x_3 )
				bg_x_3 -= bg_w_3;
			else if( bg_x_3 < -bg_w_3/2 )
				bg_x_3 += bg_w_3;
			Util.set_x( bg_3, bg_x_3 );
		}

		// 移動量
		total_dis += BG_SPEED_3 * speed;

	}

	// オブジェクトの生成
	public static BattleBackGroundObject CreateObject( GameObject _parent, int _id ) 
	{
		// Every background uses this one prefab, and the id only selects the data record.
		string path = "Prefabs/BattleBg/BattleBackGroundObject";
		GameObject obj = ( GameObject )Instantiate( Resources.Load(path), new Vector3(0.0f,0.0f,-1.0f), _parent.transform.localRotation );
		Vector3 pos = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 scl = obj.transform.localScale;
		obj.transform.parent = _parent.transform ;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = q;
		obj.transform.localScale = scl;
		
		BattleBackGroundObject script = ( BattleBackGroundObject )obj.GetComponent( "BattleBackGroundObject" );
		
		// Init must run here, before the first Update, because Update moves bg_1.
		script.Init( _id );

		return script;
	}

	// スプライト読み込み
	private Sprite LoadSprite( string _spriteName )
	{
		// Looks up "<name>.png" under Sprites/BattleBg/ through the shared AssetBundleManager.
		return AssetBundleManager.instance.LoadResourceFromFileName< Sprite >( "Sprites/BattleBg/", _spriteName, ".png" );
	}

	// スプライト読み込み
	private Sprite LoadSprite_2( string _spriteName )
	{
		// This is the same lookup under Sprites/SceneBg/, used when loadUrl is not 0.
		return AssetBundleManager.instance.LoadResourceFromFileName< Sprite >( "Sprites/SceneBg/", _spriteName, ".png" );
	}

	// スピード設定
	public void setSpeed( float _speed )
	{
		toSpeed = _speed;
	}

	// スピード取得
	public float getSpeed()
	{
		return speed;
	}

	// 移動量
	public float getTotalDis()
	{
		return total_dis;
	}

	// アクティブ
	public void setActive( bool _active )
	{
		if( _active )
		{
			// Activating resets every tile to white, and defaultColor too, so the next tween
			// starts from white.
			setBgColor( new Color( 1.0f, 1.0f, 1.0f ) );
			gameObject.SetActive( true );
		}
		else
		{
			gameObject.SetActive( false );
		}
	}

	// BG色
	public void setBgColor( Color _c )
	{
		// This applies at once to every tile renderer collected in Init.
		for( int i=0; i<srList.Count; i++ )
		{
			srList[i].color = _c;
		}

		this.defaultColor = _c;
	}

	// BG色_Tween
	public void myTweenBgColor( Color _c, float _time )
	{
		for( int i=0; i<srList.Count; i++ )
		{
			// Each tile gets a one-shot tween from defaultColor to _c.
			MyTween.Add( srList[i].gameObject, _time, 0, MyTween.Loop.ONCE ).Color( defaultColor, _c );
		}

		// defaultColor becomes the target straight away, so a second call starts from this target
		// even if the first tween is still running.
		this.defaultColor = _c;
	}
}

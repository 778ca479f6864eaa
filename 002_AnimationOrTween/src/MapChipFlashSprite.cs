/*
 * Shows a coloured highlight on one map tile. setActive stores the type and stops any running
 * tween. It then hides the object for FLASH_TYPE_NON, paints it white for FLASH_TYPE_DEBUG, or
 * tints it by type and grows it from zero scale by tween. For the target type, the finished grow
 * hands over to scaleFinish, which loops the colour. CreateObject calls Init, which caches the
 * SpriteRenderer that setActive and setSortingLayerID use.
 */
using UnityEngine;

public class MapChipFlashSprite : MonoBehaviour
{
	public const int FLASH_TYPE_NON = -1;
	public const int FLASH_TYPE_MOVE = 0;
	public const int FLASH_TYPE_ATTACK = 1;
	public const int FLASH_TYPE_HEAL = 2;
	public const int FLASH_TYPE_TARGET = 3;
	public const int FLASH_TYPE_SET = 4;
	public const int FLASH_TYPE_SELECT = 5;
	public const int FLASH_TYPE_ADD_ATTACK = 6;
	public const int FLASH_TYPE_ADD_MOVE = 7;
	public const int FLASH_TYPE_ADD_MOVE_2 = 8;
	public const int FLASH_TYPE_DEBUG = 100;
	
	/// <summary>
	/// Checked by scaleFinish so the colour loop starts only while the tile still shows the target
	/// type.
	/// </summary>
	private int flashType;
	
	private SpriteRenderer spriteRenderer;
	
	private MyTween myTween;
	
	public MapChipFlashSprite()
	{
	}
	
	void Start ()
	{
	}
	
	private void Init()
	{
		spriteRenderer = (SpriteRenderer)this.gameObject.GetComponent(typeof(SpriteRenderer));
	}

	void Update ()
	{
	}
	
	static public MapChipFlashSprite CreateObject( GameObject _parent, float _x, float _y )
	{
		GameObject obj = (GameObject)Instantiate( Resources.Load( "Prefabs/MapChip/MapChipFlashSprite" ), new Vector3( _x, _y, 0 ), _parent.transform.localRotation );
		
		Vector3 position = obj.transform.localPosition;
		Quaternion rotation = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = position;
		obj.transform.localRotation = rotation;
		obj.transform.localScale = scale;
		
		MapChipFlashSprite mapChipFlashSprite = (MapChipFlashSprite)obj.GetComponent( "MapChipFlashSprite" );
		mapChipFlashSprite.Init();
		return mapChipFlashSprite;
	}
	
	public void setActive( int _type, float _time )
	{
		flashType = _type;
		
		// The old tween, including a running colour loop, is stopped first so it cannot keep
		// changing scale or colour over the new setting.
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}
		
		if( _type == FLASH_TYPE_NON )
		{
			this.gameObject.SetActive( false );
		}
		else if( _type == FLASH_TYPE_DEBUG )
		{
			// Debug starts no tween, so the scale stays at whatever an earlier call left.
			this.gameObject.SetActive( true );
			Color color = spriteRenderer.color;
			color.r = 1.0f;
			color.g = 1.0f;
			color.b = 1.0f;
			spriteRenderer.color = color;
		}
		else
		{
			// Move, set and target share one colour. A type with no branch keeps the previous
			// colour but is still shown and grown.
			if( _type == FLASH_TYPE_MOVE || _type == FLASH_TYPE_SET )
			{
				Color color = spriteRenderer.color;
				color.r = 0.0f;
				color.g = 1.0f;
				color.b = 0.9f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_ATTACK )
			{
				Color color = spriteRenderer.color;
				color.r = 0.9f;
				color.g = 0.3f;
				color.b = 0.0f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_HEAL )
			{
				Color color = spriteRenderer.color;
				color.r = 0.1f;
				color.g = 0.3f;
				color.b = 0.9f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_TARGET )
			{
				Color color = spriteRenderer.color;
				color.r = 0.0f;
				color.g = 1.0f;
				color.b = 0.9f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_SELECT )
			{
				Color color = spriteRenderer.color;
				color.r = 0.0f;
				color.g = 0.0f;
				color.b = 0.9f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_ADD_ATTACK )
			{
				Color color = spriteRenderer.color;
				color.r = 1.0f;
				color.g = 0.0f;
				color.b = 0.0f;
				spriteRenderer.color = color;
			}
			else if( _type == FLASH_TYPE_ADD_MOVE || _type == FLASH_TYPE_ADD_MOVE_2 )
			{
				Color color = spriteRenderer.color;
				color.r = 0.45f;
				color.g = 0.3f;
				color.b = 0.80999994f;
				spriteRenderer.color = color;
			}
			
			this.gameObject.SetActive( true );
			
			// Zeroing the scale first makes the tween grow the sprite up to addScale, the ratio
			// that draws the flash image at MAP_FLASH_SIZE.
			float addScale = DefineData.MAP_FLASH_SIZE / DefineData.MAP_FLASH_IMAGE_SIZE;
			
			Util.set_scale( this.gameObject, 0, 0 );
			myTween = MyTween.Add( this.gameObject, 0.4f, _time ).Scale( Vector3.one * addScale );
			
			// 3 is FLASH_TYPE_TARGET.
			if( _type == 3  )
			{
				myTween.OnFinish = scaleFinish;
			}
		}
	}
	
	public void setSortingLayerID( int _id )
	{
		// Needs Init first, since spriteRenderer is set there.
		spriteRenderer.sortingLayerID = _id;
	}
	
	/// <summary>
	/// scaleFinish is set only for type 3, and it loops the colour when flashType is still the target type.
	/// </summary>
	private void scaleFinish()
	{
		if( flashType == FLASH_TYPE_TARGET )
		{
			// Kept in myTween so the next setActive stops the loop.
			myTween = MyTween.Add( this.gameObject, 0.8f, 0, MyTween.Loop.PING_PONG_LOOP ).Color( new Color( 0.0f, 0.0f, 0.9f ), new Color( 0.7f, 0.7f, 0.7f ), MyTween.EaseLiner );
		}
	}
}

/*
 * Item list entry made of a prefab and three text labels. The labels are created on the global UI
 * panel rather than under the icon, so they are placed from the icon's local position plus fixed
 * offsets, moved each frame only while moveFlag is set, and shown, hidden and destroyed explicitly
 * together with the icon. Init also puts every sprite under the icon on the "MAP_INFO" sorting
 * layer and keeps them in a list so that layerUp can raise them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemIcon
:
MonoBehaviour
{
	int itemType;
	bool moveFlag;
	public string itemName;
	public string itemInfo;
	public string itemCounter;
	public bool equipIconFlag;
	public bool equipNoIconFlag;
	
	NGUILabel textItemName;
	NGUILabel textItemCounter;
	NGUILabel textEquipIcon;

	GameObject itemIconNoEquip;
	GameObject itemIconNoChange;
	GameObject itemIconEquip;

	List<NGUILabel> textList;
	List<SpriteRenderer> spriteRendererList;
	
	BoxCollider2D boxCollider;
	
	ItemIconObject itemIconObject;
	GameObject itemIconBgObject;

	/// <summary>
	/// Offsets of the name, counter and equip labels from the icon position, paired by index. For
	/// an icon at (100, 50) the name sits at (4, 58), the counter at (235, 53) and the equip label
	/// at (-12, 42).
	/// </summary>
	float[] posX = new float[]{ -96, 135, -112, -128 };
	float[] posY = new float[]{ 8, 3, -8, 18 };
	
	void Start ()
	{
	}

	void Init( string _itemName, string _itemInfo, string _itemCounter )
	{
		itemName = _itemName;
		itemInfo = _itemInfo;
		itemCounter = _itemCounter;

		textList = new List<NGUILabel>();
		float _x = transform.localPosition.x;
		float _y = transform.localPosition.y;
		textItemName	= NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, itemName, _x + posX[0], _y + posY[0] );
		textItemCounter	= NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, itemCounter, _x + posX[1], _y + posY[1], 2 );
		textEquipIcon	= NGUILabel.CreateObject( GlobalData.Get().uiPanel.gameObject, string.Empty, _x + posX[2], _y + posY[2], 2 );
		textList.Add( textItemName );
		textList.Add( textItemCounter );
		textList.Add( textEquipIcon );
		textItemName.setFontSize( 18 );
		textItemName.setFontColor( 1 );
		textItemCounter.setFontSize( 26 );
		textItemCounter.setFontColor( 1 );
		textEquipIcon.setFontSize( 21 );
		textEquipIcon.setFontColor( 1 );
		textEquipIcon.setEffectOutline( DefineData.FONT_RED );

		itemIconBgObject	= transform.FindChild( "ItemIconBg" ).gameObject;
		itemIconNoEquip	= transform.FindChild( "itemIconNoEquip" ).gameObject;
		itemIconNoChange = transform.FindChild( "itemIconNoChange" ).gameObject;
		itemIconEquip		= transform.FindChild( "itemIconEquip" ).gameObject;
		boxCollider = (BoxCollider2D)GetComponent( "BoxCollider2D" );

		spriteRendererList = new List<SpriteRenderer>();
		setLayer( transform );
		
		setXY();
	}
	
	void Update ()
	{
		// Needed while the icon moves, since the labels do not follow its transform.
		if( moveFlag )
			setXY();
	}

	public static ItemIcon CreateObject( GameObject _parent, string _itemName, string _itemInfo, string _itemCounter, float _x, float _y )
	{
		GameObject obj = (GameObject)GameObject.Instantiate( Resources.Load("Prefabs/MapUI/ItemIcon"), new Vector3( _x, _y, -1 ), _parent.transform.localRotation );
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRotation = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;

		//Attach
		obj.transform.parent = _parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRotation;
		obj.transform.localScale = localScale;

		ItemIcon script = obj.GetComponent<ItemIcon>();
		script.Init( _itemName, _itemInfo, _itemCounter );
		
		return script;
	}
	public void setMoveFlag( bool _flag )
	{
		moveFlag = _flag;
	}
	public void setBgSpriteActive( bool _active )
	{
		itemIconBgObject.SetActive( _active );
	}
	public void setCollider( bool _active )
	{
		boxCollider.enabled = _active;
	}
	public void setEquipIcon( bool _active )
	{
		equipIconFlag = _active;
		itemIconEquip.SetActive( _active );
	}
	/// <summary>
	/// Shows "NEW" in the equip label or clears it; the label is created empty, so nothing shows
	/// until this is called with true.
	/// </summary>
	public void setNewIcon( bool _active )
	{
		equipIconFlag = _active;
		if( _active )
			textEquipIcon.setText( "NEW" );
		else
			textEquipIcon.setText( string.Empty );
	}
	public void setNonEquipIcon( bool _active )
	{
		equipNoIconFlag = _active;
		itemIconNoEquip.SetActive( _active );
	}
	/// <summary>
	/// Walks the whole subtree depth first, so grandchildren are tagged and listed before their
	/// parent.
	/// </summary>
	void setLayer( Transform _t )
	{
		for( int i=0;i<_t.childCount;i++ ){
			Transform _child = _t.GetChild(i);
			setLayer( _child );
			SpriteRenderer _sp = (SpriteRenderer)_child.GetComponent( "SpriteRenderer" );
			if( _sp != null )
			{
				spriteRendererList.Add( _sp );
				_sp.sortingLayerName = "MAP_INFO";
			}
		}
	}
	/// <summary>
	/// Adds 100 to the sorting order of every listed sprite; the increase builds up with each call,
	/// and nothing here takes it back.
	/// </summary>
	public void layerUp()
	{
		for( int i=0;i<spriteRendererList.Count;i++ ){
			SpriteRenderer sp = spriteRendererList[i];
			sp.sortingOrder = sp.sortingOrder + 100;
		}
	}
	void setXY()
	{
		float _x = transform.localPosition.x;
		float _y = transform.localPosition.y;

		textItemName.gameObject.set_xy( _x + posX[0], _y + posY[0] );
		textItemCounter.gameObject.set_xy( _x + posX[1], _y + posY[1] );
		textEquipIcon.gameObject.set_xy( _x + posX[2], _y + posY[2] );
	}
	/// <summary>
	/// The labels are separate objects, so hiding only the icon would leave its text visible.
	/// </summary>
	public void setActive( bool _active )
	{
		for( int i=0;i<textList.Count;i++ ){
			NGUILabel _text = textList[i];
			_text.gameObject.SetActive( _active );
		}
		gameObject.SetActive( _active );
	}
	/// <summary>
	/// Destroys the labels first because they are not children and would outlive the icon.
	/// </summary>
	public void destroy()
	{
		for( int i=0;i<textList.Count;i++ ){
			NGUILabel _text = textList[i];
			Destroy( _text.gameObject );
		}
		Destroy( gameObject );
	}
	public void setItemIcon( ItemIconObject _itemIconObject )
	{
		itemIconObject = _itemIconObject;
	}
	/// <summary>
	/// Colors the name as well as the counter.
	/// </summary>
	public void setItemCounterColor( int _c )
	{
		textItemName.setFontColor( _c );
		textItemCounter.setFontColor( _c );
	}
}

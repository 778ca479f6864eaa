/*
 * Scrolls three background layers sideways, each at its own multiple of one shared speed, and
 * wraps each layer's x so it stays within half its width either side of zero. setSpeed only sets a
 * target. Update eases the current speed toward that target every frame, moves the layers and adds
 * to a running distance total. CreateObject loads the prefab for an id, parents it under the given
 * object and returns this component from it.
 */
using UnityEngine;

public class BattleBackGroundManager : MonoBehaviour
{
	// BG
	public GameObject bg_1;
	public GameObject bg_2;
	public GameObject bg_3;
	public float bg_w_1 = 512;
	public float bg_w_2 = 512;
	public float bg_w_3 = 512;
	private float screenSize = 512;

	// GO
	private float bg_x_1;
	private float bg_x_2;
	private float bg_x_3;
	public float BG_SPEED_1		= 0.5f;
	public float BG_SPEED_2		= 3.0f;
	public float BG_SPEED_3		= 6.0f;
	private float speed;
	private float toSpeed;
	private float total_dis;

	void Start()
	{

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
		// The wrap uses width 512 as an example: x 257 is past 256 and becomes 257-512 = -255.
		// Only one width is added or removed per frame.
		if( bg_w_1/2 < bg_x_1 )
			bg_x_1 -= bg_w_1;
		else if( bg_x_1 < -bg_w_1/2 )
			bg_x_1 += bg_w_1;
		Util.set_x( bg_1, bg_x_1 );

		// BG2 SCROLL
		bg_x_2 += BG_SPEED_2 * speed * Time.deltaTime * 60.0f;
		if( bg_w_2/2 < bg_x_2 )
			bg_x_2 -= bg_w_2;
		else if( bg_x_2 < -bg_w_2/2 )
			bg_x_2 += bg_w_2;
		Util.set_x( bg_2, bg_x_2 );

		// BG3 SCROLL
		bg_x_3 += BG_SPEED_3 * speed * Time.deltaTime * 60.0f;
		if( bg_w_3/2 < bg_x_3 )
			bg_x_3 -= bg_w_3;
		else if( bg_x_3 < -bg_w_3/2 )
			bg_x_3 += bg_w_3;
		Util.set_x( bg_3, bg_x_3 );

		// 移動量
		total_dis += BG_SPEED_3 * speed;

	}

	// オブジェクトの生成
	public static BattleBackGroundManager CreateObject( GameObject _parent, int _id )
	{
		// The id is zero-padded to four digits, so 7 loads "Prefabs/BattleBg/0007".
		string path = "Prefabs/BattleBg/" + string.Format("{0:D4}", _id);
		GameObject obj = ( GameObject )Instantiate( Resources.Load(path), new Vector3(0.0f,0.0f,-1.0f), _parent.transform.localRotation );
		Vector3 pos = obj.transform.localPosition;
		Quaternion q = obj.transform.localRotation;
		Vector3 scl = obj.transform.localScale;
		// The local values are read before parenting, while they still equal the spawn values, and
		// written back afterwards. The clone therefore sits at (0,0,-1) relative to the parent.
		obj.transform.parent = _parent.transform ;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = q;
		obj.transform.localScale = scl;
		BattleBackGroundManager script = ( BattleBackGroundManager )obj.GetComponent( "BattleBackGroundManager" );

		return script;
	}

	public void loadBgData(int _id,int _tikei)
	{
	}

	public void setSpeed( float _speed )
	{
		toSpeed = _speed;
	}

	public float getSpeed()
	{
		return speed;
	}

	public float getTotalDis()
	{
		return total_dis;
	}

	// アクティブ
	public void setActive( bool _active )
	{
		if( _active )
		{
			gameObject.SetActive( true );
		}
		else
		{
			gameObject.SetActive( false );
		}
	}
}

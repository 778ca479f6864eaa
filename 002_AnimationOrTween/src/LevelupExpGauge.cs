/*
 * Animated horizontal gauge: setHpNow sets the fill at once, while setHpTarget starts a smooth
 * move that Update runs until the value is within 0.01 of the target. Init must run first to find
 * the "gauge" child. The fill is the x scale, capped at 1.
 */
using UnityEngine;

public class LevelupExpGauge
:
MonoBehaviour
{

	GameObject hp_gauge;
	bool hendouFlag;
	float hp_now;
	float hp_target;

	float HENDOU_SPEED = 7;
	void Start ()
	{
    
	}
	
	void Update ()
	{
		if( hendouFlag )
		{
			// Each frame covers HENDOU_SPEED * deltaTime * gameSpeed of the remaining gap; at 60
			// frames per second and speed 1 that is about 0.117, so a move from 0.2 to 0.8 reaches
			// about 0.27 after the first frame.
			hp_now = Mathf.Lerp( hp_now, hp_target, HENDOU_SPEED * Time.deltaTime * GlobalData.Get().gameSpeed );
			if( Mathf.Abs( hp_now - hp_target ) < 0.01 )
			{
				hp_now = hp_target;
				hendouFlag = false;
			}
			
			if( 1 < hp_now )
			{
				hp_gauge.set_scale( 1, 1 );
			}
			else
			{
				hp_gauge.set_scale( hp_now, 1 );
			}
		}
	}

	public void Init()
	{
		if( hp_gauge == null )
		    hp_gauge = transform.FindChild( "gauge" ).gameObject;

		hendouFlag = false;
	}

	public void setHpNow( float _hpPar )
	{
		if( 1 < _hpPar )
		{
			hp_gauge.set_scale( 1, 1 );
		}
		else
		{
			hp_gauge.set_scale( _hpPar, 1 );
		}
		hp_now = _hpPar;
	}

	public void setHpTarget( float _hpPar )
	{
		// A target above 1 skips the animation and jumps straight to full.
		if( 1 < _hpPar )
		{
			hendouFlag = false;
			hp_target = _hpPar;
			hp_now = _hpPar;
			hp_gauge.set_scale( 1, 1 );
		}
		else
		{
			hendouFlag = true;
			hp_target = _hpPar;
		}
	}

	public float getHpNow()
	{
		return hp_now;
	}
	public bool getHendouFlag()
	{
		return hendouFlag;
	}
	public void setHendouSpeed( float _hendouSpeed )
	{
		HENDOU_SPEED = _hendouSpeed;
	}
}

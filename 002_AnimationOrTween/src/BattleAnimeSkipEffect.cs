/*
 * Plays a short banner: setActive restarts it with the image fading in while scaling from (1.5, 0)
 * to full size, then fading out, after which the object hides. Both durations divide 0.3 seconds
 * by the game speed, so at speed 2 each takes 0.15 seconds. checkFinish becomes true when the
 * fade-out begins, before the object is hidden.
 */
using UnityEngine;

public class BattleAnimeSkipEffect
:
MonoBehaviour
{
	MyTween myTween;
	bool finishFlag;
	GameObject sprite;

	void Start ()
	{
	}

	void Update ()
	{

	}

	public void setActive()
	{
		// Stopping an earlier run lets setActive be called again partway through the animation.
		if( myTween != null )
		{
			myTween.Stop();
			myTween = null;
		}

		if( sprite == null )
		{
			sprite = transform.FindChild( "image" ).gameObject;
		}
		sprite.set_scale( 1.5f, 0 );
		finishFlag = false;

		gameObject.SetActive( true );
		myTween = MyTween.Add( sprite, 0.3f / GlobalData.Get().gameSpeed, 0.2f, MyTween.Loop.ONCE ).FadeIn(null).Scale( Vector3.one, null );
		myTween.OnFinish = onFinish_1;
	}

	void onFinish_1()
	{
		myTween = MyTween.Add( sprite, 0.3f / GlobalData.Get().gameSpeed, 0.2f, MyTween.Loop.ONCE ).FadeOut(null);
		myTween.OnStart = onStart_2;
		myTween.OnFinish = onFinish_2;
	}

	void onStart_2()
	{
		finishFlag = true;
	}

	void onFinish_2()
	{
		gameObject.SetActive( false );
	}

	public bool checkFinish()
	{
		return finishFlag;
	}
}

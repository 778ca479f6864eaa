/*
 * Slides its GameObject horizontally by 840 units for a scene transition: Start* moves it from
 * off-screen to x 0, End* from x 0 to off-screen, and GetStateWait and GetStateDefault report when
 * each slide has finished.
 */
using UnityEngine;

public class AnimSceneChange : MonoBehaviour
{
	private const int STATE_DEFAULT = 0;
	private const int STATE_IN = 1;
	private const int STATE_WAIT = 2;
	private const int STATE_OUT = 3;
	private const float MOVE_SIZE = 840.0f;
	private const float MOVE_SPEED = 2140.0f;

	int state = STATE_DEFAULT;
	float nowX;
	float targetX;

	void Update()
	{
		if (state == STATE_IN || state == STATE_OUT) {
			// At speed 1 each frame moves 2140 × deltaTime units, so the 840-unit slide takes
			// about 0.39 s; within one step it snaps to the target.
			float step = MOVE_SPEED * Time.deltaTime * GlobalData.Get().gameSpeed;
			if (Mathf.Abs(targetX - nowX) <= step) {
				nowX = targetX;
				state = (state == STATE_IN) ? STATE_WAIT : STATE_DEFAULT;
			} else if (nowX < targetX) {
				nowX += step;
			} else {
				nowX -= step;
			}
			Util.set_x(gameObject, nowX);
		}
	}

	void move(float _startX, float _targetX, int _state)
	{
		nowX = _startX;
		targetX = _targetX;
		state = _state;
		Util.set_x(gameObject, nowX);
	}

	public void StartL2R()
	{
		move(-MOVE_SIZE, 0.0f, STATE_IN);
	}

	public void EndL2R()
	{
		move(0.0f, MOVE_SIZE, STATE_OUT);
	}

	public void StartR2L()
	{
		move(MOVE_SIZE, 0.0f, STATE_IN);
	}

	public void EndR2L()
	{
		move(0.0f, -MOVE_SIZE, STATE_OUT);
	}

	public bool GetStateWait()
	{
		return state == STATE_WAIT;
	}

	public bool GetStateDefault()
	{
		return state == STATE_DEFAULT;
	}
}

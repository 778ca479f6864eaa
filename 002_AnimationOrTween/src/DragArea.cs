/*
 * Catches drags on a 2D collider sized to the screen and, while state is STATE_MOVE, moves one
 * target object by each drag delta, recording its last local x and y for callers. Releasing sets
 * the state back to STATE_WAIT. Each drag step pulls the area forward to z -7 and restarts a 0.8
 * second timer; Update sends it back to z -2 once the timer's check reports true, as release also
 * does.
 */
using UnityEngine;

/// <summary>
/// 画面全体のドラッグ受付. アイテムアイコンをドラッグで動かす.
/// </summary>
public class DragArea : MonoBehaviour
{
	public const int STATE_NON = 0;					// 無効
	public const int STATE_OPEN = 2;				// ドラッグ待ち
	/// <summary>
	/// WAIT aliases OPEN, and ITEM_MOVE and HAVE_WEAPON_WAIT alias MOVE, so there are three
	/// distinct states: 0, 2 and 3.
	/// </summary>
	public const int STATE_WAIT = STATE_OPEN;
	public const int STATE_MOVE = 3;				// アイコン移動中
	public const int STATE_ITEM_MOVE = STATE_MOVE;
	public const int STATE_HAVE_WEAPON_WAIT = STATE_MOVE;

	public int state = STATE_NON;
	private BoxCollider2D boxCollider;
	private bool sideOn;
	private WaitTimeObject waitTime;
	private GameObject targetMoveObject;

	private float targetMoveObjectX;
	private float targetMoveObjectY;

	void Start()
	{
		MyEventListener.Get(this.gameObject).onDrag = OnDrag;
		MyEventListener.Get(this.gameObject).onUp = OnUp;
		MyEventListener.Get(this.gameObject).onRelease = OnUp;
		boxCollider = (BoxCollider2D)this.GetComponent(typeof(BoxCollider2D));
		boxCollider.size = new Vector2(GlobalData.Get().screenWidth, GlobalData.Get().screenHeight);
		boxCollider.enabled = (state != STATE_NON);
	}

	void Update()
	{
		if (waitTime != null) {
			if (waitTime.checkWaitTime()) {
				setSideOn(false);
			}
		}
	}

	public void setMoveObject(GameObject _targetMoveObject)
	{
		targetMoveObject = _targetMoveObject;
		// Caches the start position so the getters answer before any drag.
		targetMoveObjectX = targetMoveObject.transform.localPosition.x;
		targetMoveObjectY = targetMoveObject.transform.localPosition.y;
	}

	public float getMoveObjectX()
	{
		return targetMoveObjectX;
	}

	public float getMoveObjectY()
	{
		return targetMoveObjectY;
	}

	// 離したら移動終了
	private void OnUp(GameObject _go)
	{
		if (state == STATE_MOVE) {
			setState(STATE_WAIT);
			setSideOn(false);
		}
	}

	private void OnDrag(GameObject _go, Vector2 _delta)
	{
		if (state == STATE_MOVE && targetMoveObject != null) {
			Vector3 a_position = targetMoveObject.transform.localPosition;
			a_position.x += _delta.x;
			a_position.y += _delta.y;

			targetMoveObjectX = a_position.x;
			targetMoveObjectY = a_position.y;

			targetMoveObject.transform.localPosition = a_position;
			setSideOn(true);
		}
	}

	public void setState(int _state)
	{
		state = _state;
		// setState may run before Start has fetched the collider; Start then applies the same
		// enabled rule.
		if (boxCollider != null) {
			boxCollider.enabled = (state != STATE_NON);
		}
	}

	/// <summary>
	/// 手前に出してドラッグを受ける. 0.8秒で戻る.
	/// </summary>
	public void setSideOn(bool _active)
	{
		if (_active) {
			if (waitTime == null) {
				waitTime = WaitTimeObject.startTime(0.8f);
			} else {
				waitTime.reset();
			}
		} else {
			waitTime = null;
		}

		// The timer is handled before this early return, so repeated true calls still restart the
		// 0.8 seconds.
		if (sideOn == _active) {
			return;
		}
		sideOn = _active;

		if (sideOn) {
			Util.set_z(gameObject, -7.0f);
		} else {
			Util.set_z(gameObject, -2.0f);
		}
	}
}

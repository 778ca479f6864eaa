/*
 * CreateObject instantiates the prefab, parents it at the fixed local position BUTTON_POS and
 * stores the listener. Init then adds a 120×50 collider and routes onUp to OnButtonEventRanking.
 * That method forwards the tap to the listener's OnButtonRankingButton.
 */
using UnityEngine;

//--------------------------------------------
// イベント章プレートのランキングボタン
// タップでランキング画面へ
//--------------------------------------------
public class QuestSelectRankingButton : MonoBehaviour
{
	private static readonly Vector3 BUTTON_POS = new Vector3(180f, -40f, -1f);
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(120f, 50f);

	public interface EventListner
	{
		void OnButtonRankingButton();
	}

	private EventListner listner;

	void Init()
	{
		BoxCollider2D coll = gameObject.AddComponent<BoxCollider2D>();
		coll.size = COLLIDER_SIZE;

		MyEventListener.Get(gameObject).onUp = OnButtonEventRanking;
	}

	public void Delete()
	{
		Destroy(gameObject);
	}

	public static QuestSelectRankingButton CreateObject(GameObject parent, EventListner listner)
	{
		string path = "Prefabs/SceneQuestSelect/QuestSelectRankingButton";
		// The position passed here is replaced after parenting, so only the rotation and scale are
		// kept from the instance.
		GameObject obj = (GameObject)Instantiate(Resources.Load(path), Vector3.zero, parent.transform.localRotation);

		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;

		obj.transform.parent = parent.transform;

		obj.transform.localPosition = BUTTON_POS;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;

		QuestSelectRankingButton button = obj.GetComponent<QuestSelectRankingButton>();
		// The listener is set before Init registers the handler. A null listener is allowed, and
		// taps then do nothing.
		button.listner = listner;
		button.Init();

		return button;
	}

	void OnButtonEventRanking(GameObject go)
	{
		if (listner != null)
		{
			listner.OnButtonRankingButton();
		}
	}
}

/*
 * Controls the battle window: it opens by growing a height value that callers read, shows turn
 * marks, attribute plate colours and two HP gauges, and records a skip request.
 */
using UnityEngine;

public class BattleWindow : MonoBehaviour
{
	private const float OPEN_HEIGHT = 400.0f;
	private const float OPEN_SPEED = 6000.0f;
	private const float OPEN_TIME = 0.6f;
	private const float GAUGE_TIME = 0.3f;
	private static Color[] PLATE_COLOR = { new Color(0.3f, 0.5f, 1.0f), new Color(1.0f, 0.3f, 0.3f), new Color(0.3f, 0.9f, 0.4f), new Color(0.9f, 0.9f, 0.3f) };

	public GameObject hpGaugeAlly;
	public GameObject hpGaugeEnemy;
	public GameObject turnMarkAlly;
	public GameObject turnMarkEnemy;
	public UIWidget attributePlateAlly;
	public UIWidget attributePlateEnemy;
	public GameObject skipButton;

	float height;
	bool openFlag;
	bool skipFlag;

	void Start()
	{
		UIEventListener.Get(skipButton).onClick = onClickSkip;
	}

	void Update()
	{
		if (openFlag && height < OPEN_HEIGHT) {
			// Growth is 6000 / 0.6 = 10000 units per second times gameSpeed, so at speed 1 the 400
			// height is reached in about 0.04 s and capped there.
			height = Mathf.Min(height + OPEN_SPEED * Time.deltaTime / OPEN_TIME * GlobalData.Get().gameSpeed, OPEN_HEIGHT);
		}
	}

	public void open()
	{
		gameObject.SetActive(true);
		openFlag = true;
		skipFlag = false;
		height = 0.0f;
	}

	public void close()
	{
		openFlag = false;
		height = 0.0f;
		gameObject.SetActive(false);
	}

	public float windowHeight()
	{
		return height;
	}

	public bool endOpen()
	{
		// True only while open and fully grown.
		return openFlag && OPEN_HEIGHT <= height;
	}

	void onClickSkip(GameObject _go)
	{
		// Clicks while closed are ignored, and open clears any earlier skip.
		if (openFlag) {
			skipFlag = true;
		}
	}

	public bool checkSkip()
	{
		return skipFlag;
	}

	public void setAttributePlate(int _allyAttribute, int _enemyAttribute)
	{
		// Attributes index PLATE_COLOR, so only 0 to 3 are valid.
		attributePlateAlly.color = PLATE_COLOR[_allyAttribute];
		attributePlateEnemy.color = PLATE_COLOR[_enemyAttribute];
	}

	public void setTurnMark(int _attribute)
	{
		turnMarkAlly.SetActive(_attribute == BattleUnitObject.ATTRIBUTE_ALLY);
		turnMarkEnemy.SetActive(_attribute == BattleUnitObject.ATTRIBUTE_ENEMY);
	}

	public void setHpGaugeAlly(float _hp)
	{
		Util.set_scale(hpGaugeAlly, _hp, 1.0f);
	}

	public void setHpGaugeEnemy(float _hp)
	{
		Util.set_scale(hpGaugeEnemy, _hp, 1.0f);
	}

	public void damageAlly(float _hp)
	{
		moveGauge(hpGaugeAlly, _hp);
	}

	public void damageEnemy(float _hp)
	{
		moveGauge(hpGaugeEnemy, _hp);
	}

	public void healAlly(float _hp)
	{
		moveGauge(hpGaugeEnemy, _hp);
	}

	void moveGauge(GameObject _gauge, float _hp)
	{
		// Duration shrinks with game speed, 0.15 s at speed 2, and the X scale is clamped to 0..1.
		MyTween.Add(_gauge, GAUGE_TIME / GlobalData.Get().gameSpeed, 0, MyTween.Loop.ONCE).Scale(new Vector3(Mathf.Clamp01(_hp), 1.0f, 1.0f), null);
	}
}

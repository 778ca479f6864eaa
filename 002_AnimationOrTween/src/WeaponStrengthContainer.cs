/*
 * Shows one weapon as a slide-in panel in a list and turns pointer input on it into select and
 * drag callbacks. CreateObject builds the panel from a prefab and runs Init, which finds the child
 * sprites, creates floating text labels and leaves the panel hidden. SetDate fills and shows the
 * panel for a weapon id, or hides it for -1. Open and Close then drive a small state machine that
 * Update steps forward when each tween's wait time runs out. The row index sets the panel's
 * vertical slot and staggers its animation, and it is passed back to the listener so the owner
 * knows which row was used.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponStrengthContainer : MonoBehaviour
{
	/// <summary>
	/// Hit area that a drag release puts back, since the listener gets the collider when a drag
	/// starts.
	/// </summary>
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700f, 120f);
	private const float ICON_SIZE = 64f;
	private const float ICON_BG_SIZE = 84f;
	/// <summary>
	/// Panel row y is BASE_POS_Y - OFFSET_POS_Y * index, so index 0 is at 200, index 1 at 70 and
	/// index 2 at -60.
	/// </summary>
	private const int BASE_POS_Y = 200;
	private const int OFFSET_POS_Y = 130;
	/// <summary>
	/// X the panel starts from when it opens and moves to when it closes.
	/// </summary>
	private const int OUT_POS_X = 800;

	/// <summary>
	/// Keys for dicSprite, each matching a child sprite found by name in Init.
	/// </summary>
	private enum SpriteIndex
	{
		WINDOW,
		WEAPON,
		WEAPON_BG,
		CHAR,
		CHAR_BG,
	}
	/// <summary>
	/// Keys for dicText; each name or caption entry is followed by its value entry where the panel
	/// has one.
	/// </summary>
	private enum TextIndex
	{
		NAME,
		TYPE,
		LV_LIMIT,
		LV_LIMIT_VALUE,
		USE_COUNT,
		USE_COUNT_VALUE,
		ATK,
		ATK_VALUE,
		CRT,
		CRT_VALUE,
		HIT,
		HIT_VALUE,
		RNG,
		RNG_VALUE,
		MSG_STRENGTH,
		CHARA_NAME,
	}
	/// <summary>
	/// NONE is hidden or idle, OPEN and CLOSE last until waitTime runs out, and WAIT is open and
	/// usable.
	/// </summary>
	private enum State
	{
		NONE,
		OPEN,
		WAIT,
		CLOSE
	}

	/// <summary>
	/// Callbacks for the panel's owner; the int is the row index given to CreateObject.
	/// </summary>
	public interface EventListner
	{
		void OnEventSelectBaseWeapon(int index);
		void OnEventBaseWeaponContainerDragStart(int index, BoxCollider2D collider);
		void OnEventBaseWeaponContainerDrag(Vector2 delta);
		void OnEventBaseWeaponContainerRelease();
	}

	/// <summary>
	/// Shared UI node that holds the labels, so the labels do not move with the panel's transform.
	/// </summary>
	private GameObject textLabelRoot = null;
	private Dictionary<SpriteIndex, SpriteRenderer> dicSprite = new Dictionary<SpriteIndex, SpriteRenderer>();
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	private NumbersIconsObject numbersIcon = null;


	private State state = State.NONE;
	private WaitTimeObject waitTime = null;
	private EventListner listner = null;
	private int index = 0;
	/// <summary>
	/// True once horizontal movement has passed the drag threshold; until then a pointer-up counts
	/// as a selection.
	/// </summary>
	private bool dragFlg = false;
	/// <summary>
	/// Horizontal drag distance added up before dragFlg is set.
	/// </summary>
	private float dragValue = 0f;


	/// <summary>
	/// Sets up the panel once. It must run before any other method, because every later call reads
	/// the dictionaries and numbersIcon filled here.
	/// </summary>
	private void Init(EventListner listner, int index)
	{
		this.listner = listner;
		this.index = index;

		textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

		dicSprite.Add(SpriteIndex.WINDOW, transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>());
		dicSprite.Add(SpriteIndex.WEAPON, transform.FindChild("WeaponSp").gameObject.GetComponent<SpriteRenderer>());
		dicSprite.Add(SpriteIndex.WEAPON_BG, transform.FindChild("IconBgSp").gameObject.GetComponent<SpriteRenderer>());
		dicSprite.Add(SpriteIndex.CHAR, transform.FindChild("CharSp").gameObject.GetComponent<SpriteRenderer>());
		dicSprite.Add(SpriteIndex.CHAR_BG, transform.FindChild("CharBgSp").gameObject.GetComponent<SpriteRenderer>());

		numbersIcon = transform.FindChild("NumbersIcons").gameObject.GetComponent<NumbersIconsObject>();
		numbersIcon.Init();

		MyEventListener.Get(gameObject).onUp = OnEventSelect;
		MyEventListener.Get(gameObject).onClick = OnEventClick;
		MyEventListener.Get(gameObject).onDrag = OnEventDrag;
		MyEventListener.Get(gameObject).onHover = OnEventHover;

		// Must run before CreateText, because the labels are placed relative to
		// transform.localPosition as it is at that moment.
		InitPos();

		CreateText();
		SetTextActive(false);

		// The panel starts hidden. Open and Close do nothing until SetDate activates it.
		gameObject.SetActive(false);
		state = State.NONE;
	}

	/// <summary>
	/// Instantiates the prefab and reparents it under parent. The prefab's own local position,
	/// rotation and scale are saved and applied again after reparenting, so the parent's transform
	/// does not change them.
	/// </summary>
	public static WeaponStrengthContainer CreateObject(GameObject parent, EventListner listner, int index)
	{
		string prefName = "Prefabs/SceneWeaponClaft/WeaponStrengthContainer";
		GameObject go = (GameObject)Instantiate(Resources.Load(prefName), new Vector3(0f, 0f, -1f), parent.transform.localRotation);
		Vector3 pos = go.transform.localPosition;
		Quaternion qua = go.transform.localRotation;
		Vector3 scale = go.transform.localScale;
		go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		go.transform.localRotation = qua;
		go.transform.localScale = scale;

		WeaponStrengthContainer script = go.GetComponent<WeaponStrengthContainer>();
		script.Init(listner, index);

		return script;
	}

	/// <summary>
	/// Only OPEN and CLOSE move on by themselves, each when its waitTime reports done: OPEN goes to
	/// WAIT and CLOSE goes to NONE.
	/// </summary>
	private void Update()
	{
		if (state == State.OPEN)
		{
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.WAIT);
			}
		}
		else if (state == State.CLOSE)
		{
			if (waitTime.checkWaitTime() == true)
			{
				SetState(State.NONE);
			}
		}
	}

	/// <summary>
	/// Runs the exit step of the current state, then the entry step of the new one. FinishState
	/// reads state before it is replaced.
	/// </summary>
	private void SetState(State nextState)
	{
		FinishState(nextState);

		state = nextState;

		StartState();
	}

	private void FinishState(State nextState)
	{
		// When the slide-in ends, the text and hit area come back on, so the panel can only be
		// used in WAIT.
		if (state == State.OPEN)
		{
			SetTextActive(true);
			SetColliderEnable(true);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// The panel is hidden once the slide-out ends, which makes Open ignore it until
			// SetDate shows it again.
			gameObject.SetActive(false);
		}
	}

	private void StartState()
	{
		// Places the panel at OUT_POS_X on its row and tweens it to x 0. For index 2 the tween
		// starts after 0.2 s and lasts 0.3 s, so WAIT starts after 0.5 s. Text and collider stay
		// off while it moves, because the labels do not follow the panel.
		if (state == State.OPEN)
		{
			gameObject.SetActive(true);
			SetTextActive(false);
			SetColliderEnable(false);

			Vector3 newPos = new Vector3(OUT_POS_X, BASE_POS_Y - OFFSET_POS_Y * index, 0f);
			transform.localPosition = newPos;
			newPos.x = 0f;
			MyTween.Add(gameObject, 0.3f, 0.1f * index, MyTween.Loop.ONCE).Move(newPos, null);

			waitTime = WaitTimeObject.startTime(0.3f + 0.1f * index);
		}
		else if (state == State.WAIT)
		{
		}
		else if (state == State.CLOSE)
		{
			// Hides the text and hit area at once, then slides the panel back out. Rows are
			// staggered by 0.01 s each, so index 2 finishes after 0.32 s.
			numbersIcon.SetButtonNumber(-1);
			SetTextActive(false);
			SetColliderEnable(false);

			Vector3 newPos = new Vector3(OUT_POS_X, BASE_POS_Y - OFFSET_POS_Y * index, 0f);
			MyTween.Add(gameObject, 0.3f, 0.01f * index, MyTween.Loop.ONCE).Move(newPos, null);

			waitTime = WaitTimeObject.startTime(0.3f + 0.01f * index);
		}
	}

	/// <summary>
	/// Creates each label under textLabelRoot at a fixed offset from the panel's current position,
	/// and fills dicText once per TextIndex key. A second call would fail on the duplicate keys.
	/// Caption labels have fixed text; value labels start empty and are filled by SetDate.
	/// </summary>
	private void CreateText()
	{
		Vector3 pos = transform.localPosition;
		NGUILabel label;

		//武器名
		label = NGUILabel.CreateObject(textLabelRoot, "", -215f + pos.x, 24f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(250);
		label.setHeight(30);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.NAME, label);

		//武器タイプ
		label = NGUILabel.CreateObject(textLabelRoot, "", -271f + pos.x, -42f + pos.y, NGUILabel.ALIGNMENT.RIGHT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(75);
		label.setHeight(23);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.TYPE, label);

		//武器スキル名
		label = NGUILabel.CreateObject(textLabelRoot, "スキル", -205f + pos.x, -10f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.LV_LIMIT, label);

		//武器スキル名の値
		label = NGUILabel.CreateObject(textLabelRoot, "", -90f + pos.x, -10f + pos.y, NGUILabel.ALIGNMENT.RIGHT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.LV_LIMIT_VALUE, label);

		//武器回数名
		label = NGUILabel.CreateObject(textLabelRoot, "耐久度", -205f + pos.x, -32f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.USE_COUNT, label);

		//武器回数値
		label = NGUILabel.CreateObject(textLabelRoot, "", -90f + pos.x, -32f + pos.y, NGUILabel.ALIGNMENT.RIGHT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.USE_COUNT_VALUE, label);

		//攻撃名
		label = NGUILabel.CreateObject(textLabelRoot, "攻撃", -10f + pos.x, -8f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.ATK, label);

		//攻撃値
		label = NGUILabel.CreateObject(textLabelRoot, "", 105f + pos.x, -8f + pos.y, NGUILabel.ALIGNMENT.CENTER);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.ATK_VALUE, label);

		//命中名
		label = NGUILabel.CreateObject(textLabelRoot, "命中", -10f + pos.x, -34f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.HIT, label);

		//命中値
		label = NGUILabel.CreateObject(textLabelRoot, "", 105f + pos.x, -34f + pos.y, NGUILabel.ALIGNMENT.CENTER);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.HIT_VALUE, label);

		//会心名
		label = NGUILabel.CreateObject(textLabelRoot, "会心", 122f + pos.x, -8f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.CRT, label);

		//会心値
		label = NGUILabel.CreateObject(textLabelRoot, "", 220f + pos.x, -8f + pos.y, NGUILabel.ALIGNMENT.CENTER);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.CRT_VALUE, label);

		//範囲名
		label = NGUILabel.CreateObject(textLabelRoot, "範囲", 122f + pos.x, -34f + pos.y, NGUILabel.ALIGNMENT.LEFT);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.RNG, label);

		//範囲値
		label = NGUILabel.CreateObject(textLabelRoot, "", 220f + pos.x, -34f + pos.y, NGUILabel.ALIGNMENT.CENTER);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.RNG_VALUE, label);

		//メッセージ
		label = NGUILabel.CreateObject(textLabelRoot, "", +226f + pos.x, 25f + pos.y, NGUILabel.ALIGNMENT.CENTER);
		label.setFontSize(20);
		label.setFontColor(DefineData.FONT_RED);
		label.setEffectOutline(Color.black);
		label.setWidth(180);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.MSG_STRENGTH, label);

		//名前
		label = NGUILabel.CreateObject(textLabelRoot, "", +274f + pos.x, -45f + pos.y, NGUILabel.ALIGNMENT.RIGHT);
		label.setFontSize(16);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(75);
		label.setHeight(23);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.CHARA_NAME, label);
	}

	/// <summary>
	/// Turns every label in dicText on or off together.
	/// </summary>
	private void SetTextActive(bool active)
	{
		foreach (NGUILabel label in dicText.Values)
		{
			label.gameObject.SetActive(active);
		}
	}

	public void SetColliderEnable(bool enable)
	{
		// Uses the panel's 2D collider as its pointer hit area; turning it off stops clicks and
		// drags.
		gameObject.collider2D.enabled = enable;
	}

	/// <summary>
	/// Fills the panel from the master data for weaponId and shows it with its text, or hides the
	/// panel when weaponId is -1. This makes the text visible right away, so a later Open hides it
	/// again during the slide-in.
	/// </summary>
	public void SetDate(int weaponId, int useNum, string charaName = "倉庫", int charId = -1, int canNum = 0)
	{
		if (-1 != weaponId)
		{
			WeaponMasterData.Data data = WeaponMasterData.Get(weaponId);

			gameObject.SetActive(true);
			SetTextActive(true);
			dicText[TextIndex.NAME].setText(data.name);
			dicText[TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[data.weaponType]);
			dicText[TextIndex.LV_LIMIT_VALUE].setText(ItemMasterData.getSkillString(data));
			// A negative maximum use count shows the infinity sign instead of a used/max fraction.
			if (data.maxUseCounter >= 0)
			{
				dicText[TextIndex.USE_COUNT_VALUE].setText(useNum + "/" + data.maxUseCounter);
			}
			else
			{
				dicText[TextIndex.USE_COUNT_VALUE].setText("∞");
			}
			if (data.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL)
			{
				dicText[TextIndex.ATK].setText("回復");
			}
			else
			{
				dicText[TextIndex.ATK].setText("攻撃");
			}
			dicText[TextIndex.ATK_VALUE].setText(data.attack.ToString());
			dicText[TextIndex.CRT_VALUE].setText(data.spHit.ToString());
			dicText[TextIndex.HIT_VALUE].setText(data.hitAttack.ToString());
			// Shows one number when the range is a single value, for example "2". Otherwise it
			// shows both ends, for example min 1 and max 3 give "1～3".
			dicText[TextIndex.RNG_VALUE].setText(data.rangeMin == data.rangeMax ? data.rangeMin.ToString() : data.rangeMin + "～" + data.rangeMax);

			Sprite icon = WeaponMasterData.GetIconSprite(data.weaponType, data.imageId);
			dicSprite[SpriteIndex.WEAPON].sprite = icon;
			// Scales each icon by a factor from Util so it fits the target size, whatever the
			// source sprite's size.
			float iconScale = Util.getTargetSizeSpriteScale(icon, ICON_SIZE);
			dicSprite[SpriteIndex.WEAPON].transform.localScale = Vector3.one * iconScale;

			Sprite iconBg = WeaponMasterData.GetIconBgSprite(data);
			dicSprite[SpriteIndex.WEAPON_BG].sprite = iconBg;
			iconScale = Util.getTargetSizeSpriteScale(iconBg, ICON_BG_SIZE);
			dicSprite[SpriteIndex.WEAPON_BG].transform.localScale = Vector3.one * iconScale;

			Sprite charIcon = UnitMasterData.GetCharaIconSprite(charId);
			dicSprite[SpriteIndex.CHAR].sprite = charIcon;
			dicText[TextIndex.CHARA_NAME].setText(charaName);

			List<WeaponStrengthMasterData.StrengthData> strengthData = WeaponStrengthMasterData.Get.GetStrengthDataList(weaponId);
			// The message and the number icon depend on whether the weapon has any strength
			// entries. With entries, canNum above zero gives the white message and zero or less
			// the yellow one, and canNum is passed to numbersIcon. Without entries it shows the
			// red message and passes -1, the same value Close uses.
			if (strengthData.Count > 0)
			{
				if (canNum > 0)
				{
					dicText[TextIndex.MSG_STRENGTH].setText("強化可能");
					dicText[TextIndex.MSG_STRENGTH].setFontColor(Color.white);
				}
				else
				{
					dicText[TextIndex.MSG_STRENGTH].setText("素材が足りません");
					dicText[TextIndex.MSG_STRENGTH].setFontColor(Color.yellow);
				}
				numbersIcon.SetButtonNumber(canNum);
			}
			else
			{
				dicText[TextIndex.MSG_STRENGTH].setText("強化なし");
				dicText[TextIndex.MSG_STRENGTH].setFontColor(DefineData.FONT_RED);
				numbersIcon.SetButtonNumber(-1);
			}
		}
		else
		{
			SetTextActive(false);
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the panel at x 0 on its row, the same spot the open tween ends at.
	/// </summary>
	public void InitPos()
	{
		transform.localPosition = new Vector3(0f, BASE_POS_Y - OFFSET_POS_Y * index, 0f);
	}

	/// <summary>
	/// Open and Close only work on an active panel, so a row with no weapon set stays still.
	/// </summary>
	public void Open()
	{
		if (gameObject.activeSelf == true)
		{
			SetState(State.OPEN);
		}
	}

	public void Close()
	{
		if (gameObject.activeSelf == true)
		{
			SetState(State.CLOSE);
		}
	}

	/// <summary>
	/// Called on pointer-up. When no drag is under way it plays the short decision sound and
	/// reports a selection. Otherwise it ends the drag, tells the listener about the release and
	/// puts the collider back to its default size and center, because the listener may have changed
	/// it.
	/// </summary>
	private void OnEventSelect(GameObject go)
	{
		if (dragFlg == false)
		{
			if (GlobalData.Get().soundManager != null)
			{
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION_SHORT, 0f, 0f, 1f, 0f, 0);
			}

			if (null != listner)
			{
				listner.OnEventSelectBaseWeapon(index);
			}
		}
		else
		{ //ドラッグ中なら
			listner.OnEventBaseWeaponContainerRelease();
			dragFlg = false;
			dragValue = 0f;
			BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
			collider.size = COLLIDER_SIZE;
			collider.center = Vector2.zero;
		}
	}

	/// <summary>
	/// Clears the distance built up by small moves, so one click does not count toward a later
	/// drag.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		dragValue = 0f;
	}

	/// <summary>
	/// Before a drag starts, horizontal deltas are added up. At 15 either way the panel enters drag
	/// mode and gives the listener its collider. For example, moves of 6, 6 and 4 reach 16 and
	/// start the drag. After that each delta goes straight to the listener.
	/// </summary>
	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		if (dragFlg == true)
		{
			listner.OnEventBaseWeaponContainerDrag(delta);
		}
		else
		{
			dragValue += delta.x;

			if (15f <= dragValue || dragValue <= -15f)
			{
				dragFlg = true;
				BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
				listner.OnEventBaseWeaponContainerDragStart(index, collider);
			}
		}
	}

	/// <summary>
	/// Leaving the hit area during a drag counts as a pointer-up, so the drag always ends with a
	/// release callback.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		if (dragFlg == true && hover == false)
		{
			OnEventSelect(go);
		}
	}
}

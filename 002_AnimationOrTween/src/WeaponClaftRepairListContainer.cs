/*
 * A tappable row in a weapon repair list, built from a prefab by CreateObject, which reparents it
 * and then calls Init. Init finds the window and icon sprites, hooks the tap handler and builds
 * the labels on the global UI panel, and then SetData fills them from the weapon's master data.
 * SetData can run again through SetRefresh after the row's data changes. Taps go to the listener,
 * and the same durability test that decides whether the "修理" label blinks also decides which
 * listener method is called. Final must be used for teardown, because the labels are not children
 * of the row.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponClaftRepairListContainer : MonoBehaviour {

	#region properties

	/// <summary>
	/// Callbacks sent from onUp; the listener is set once in Init and may be null, in which case
	/// taps do nothing.
	/// </summary>
	public interface EventListner {
		void OnEventSelectContainer (WeaponClaftRepairData.Data weaponData);
		void OnEventWeaponDetailOpen (WeaponClaftRepairData.Data weaponData);
	}

	/// <summary>
	/// Keys into dicText. Each caption label has a matching _VALUE label, except NAME and
	/// REPAIR_MSG.
	/// </summary>
	private enum TextIndex {
		NAME = 0,
		RARE,
		RARE_VALUE,
		USE,
		USE_VALUE,
		ATK,
		ATK_VALUE,
		CTR,
		CTR_VALUE,
		HIT,
		HIT_VALUE,
		RNG,
		RNG_VALUE,
		PAY,
		PAY_VALUE,
		SKILL_1,
		SKILL_1_VALUE,
		SKILL_2,
		SKILL_2_VALUE,
		SKILL_3,
		SKILL_3_VALUE,
		SKILL_4,
		SKILL_4_VALUE,
		REPAIR_MSG,
	};
	
	const float ICON_SIZE = 80.0f;


	private WaitTimeObject waitTime = null;

	private WeaponClaftRepairData.Data weaponData = null;

	private SpriteRenderer			windowObject = null;
	private SpriteRenderer			iconSp = null;
	private SpriteRenderer			iconFrameSp = null;

	private EventListner listner = null;

	/// <summary>
	/// Filled once by CreateText. Dictionary.Add throws on a duplicate key, so calling CreateText a
	/// second time without Final would fail.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	#endregion properties

	#region unity callback methods.

	void Start () {
	}

	void Update () {
		
	}
	
	#endregion  unity callback methods.

	#region initialize methods.

	/// <summary>
	/// Called only from CreateObject, so the row is fully set up before CreateObject returns.
	/// CreateText must run before SetData, because SetData indexes dicText for every key.
	/// </summary>
	private void Init(EventListner listner, WeaponClaftRepairData.Data data) {
		this.listner = listner;

		windowObject = transform.FindChild("window").GetComponent<SpriteRenderer>();
		iconSp = transform.FindChild("IconSp").GetComponent<SpriteRenderer>();
		iconFrameSp = transform.FindChild("IconFrameSp").GetComponent<SpriteRenderer>();

		MyEventListener.Get(gameObject).onUp = onUp;
		
		CreateText();
		SetData(data);

	}
	/// <summary>
	/// The labels live on the UI panel rather than under this row, so destroying the row alone
	/// would leave them on screen. They are destroyed first, then the row.
	/// </summary>
	public void Final () {
		if (dicText.Count > 0) {
			foreach (var i in dicText.Values) {
				Destroy(i.gameObject);
			}
			dicText.Clear();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Labels are placed at fixed offsets from the row's local position when they are created. They
	/// are not children of the row, so moving the row later does not move them. Captions take
	/// SetLabelParam's long form and value labels the short one.
	/// </summary>
	private void CreateText() {

		Vector3 pos = transform.localPosition;

		// Name
		NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 210.0f, pos.y + 40, 0);
		SetLabelParam(label, 20);
		label.setWidth(200);
		label.setHeight(26);
		dicText.Add(TextIndex.NAME, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 210.0f, pos.y + 20, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.RARE, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 90.0f, pos.y + 20, 2);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.RARE_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 210.0f, pos.y + 2, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.USE, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 90.0f, pos.y + 2, 2);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.USE_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 210, pos.y - 16, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.ATK, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 140, pos.y - 16, 1);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.ATK_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 125, pos.y - 16, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.CTR, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 55, pos.y - 16, 1);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.CTR_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 210, pos.y - 34, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.HIT, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 140, pos.y - 34, 1);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.HIT_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 125, pos.y - 34, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.RNG, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x - 55, pos.y - 34, 1);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.RNG_VALUE, label);

		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x, pos.y + 40, 0);
		SetLabelParam(label, 20, 6, Color.black);
		dicText.Add(TextIndex.PAY, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 60.0f, pos.y + 40, 0);
		SetLabelParam(label, 20);
		dicText.Add(TextIndex.PAY_VALUE, label);
		
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x, pos.y + 20, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.SKILL_1, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 60, pos.y + 20, 0);
		SetLabelParam(label, 16);		
		label.setWidth(250);
		label.setHeight(20);
		dicText.Add(TextIndex.SKILL_1_VALUE, label);
		
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x, pos.y + 2, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.SKILL_2, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 60, pos.y + 2, 0);
		SetLabelParam(label, 16);
		label.setWidth(250);
		label.setHeight(20);
		dicText.Add(TextIndex.SKILL_2_VALUE, label);
		
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x, pos.y - 16, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.SKILL_3, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 60, pos.y - 16, 0);
		SetLabelParam(label, 16);
		label.setWidth(250);
		label.setHeight(20);
		dicText.Add(TextIndex.SKILL_3_VALUE, label);
		
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x, pos.y - 34, 0);
		SetLabelParam(label, 16, 6, Color.black);
		dicText.Add(TextIndex.SKILL_4, label);
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 60, pos.y - 34, 0);
		SetLabelParam(label, 16);
		label.setWidth(250);
		label.setHeight(20);
		dicText.Add(TextIndex.SKILL_4_VALUE, label);

		// rep Msg
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, string.Empty, pos.x + 250, pos.y + 26, 5);
		SetLabelParam(label, 26);
		label.setFontColor(Color.yellow);
		label.setWidth(250);
		label.setHeight(30);
		dicText.Add(TextIndex.REPAIR_MSG, label);
	}

	/// <summary>
	/// Short form for value labels: passes 1 as the font colour and a black outline.
	/// </summary>
	private void SetLabelParam(NGUILabel label, int size) {
		SetLabelParam(label, size, 1, Color.black);
	}
	private void SetLabelParam(NGUILabel label, int size, int fontCol, Color outLineCol) {
		label.setFontSize(size);
		label.setFontColor(fontCol);
		label.setEffectOutline(outLineCol);
	}

	#endregion initialize methods.

	#region public methods.
	/// <summary>
	/// Re-renders from the stored weaponData, for example after usedNum or sellectFlg has been
	/// changed on the same object elsewhere.
	/// </summary>
	public void SetRefresh() {
		SetData(weaponData);
	}
	
	
	#endregion public methods.


	#region private methods.
	/// <summary>
	/// A null data clears every label and sprite and disables the collider. This keeps an empty row
	/// from being tapped, which matters because onUp dereferences weaponData without a null check.
	/// </summary>
	public void SetData(WeaponClaftRepairData.Data data) {
		weaponData = data;
		BoxCollider2D collider = gameObject.GetComponent<BoxCollider2D>();
		if (weaponData == null) {
			iconSp.sprite = null;
			iconFrameSp.sprite = null;
			windowObject.color = Color.white;
			collider.enabled = false;

			foreach (var i in dicText.Values) {
				i.setText(string.Empty);
			}

			return;
		}
		collider.enabled = true;

		if (weaponData.sellectFlg){
			// The grey or white window colour further down is applied only to unselected rows, so
			// the selection tint set here stays on screen.
			windowObject.color = new Color(1.0f, 0.5f, 0.5f);
		} else {
			windowObject.color = Color.white;
		}
		
		// データから武器情報の取得
		WeaponMasterData.Data mData = WeaponMasterData.Get(weaponData.weaponId);
		
		// The scale is only recomputed when a sprite is found, so a missing icon leaves the
		// previous scale in place.
		iconSp.sprite = WeaponMasterData.GetIconSprite(mData.weaponType, mData.imageId);
		if (iconSp.sprite != null) {
			iconSp.transform.localScale = Vector3.one * 
				Util.getTargetSizeSpriteScale(iconSp.sprite, ICON_SIZE);
		}
		iconFrameSp.sprite = WeaponMasterData.GetIconFrameSprite(mData.rare);
		if (iconFrameSp.sprite != null) {
			iconFrameSp.transform.localScale = Vector3.one * 
				Util.getTargetSizeSpriteScale(iconFrameSp.sprite, ICON_SIZE);
		}

		// 名前
		dicText[TextIndex.NAME].setText(mData.name);

		// レアリティ
		dicText[TextIndex.RARE].setText("スキル");
		dicText[TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(mData));

		// 使用回数
		dicText[TextIndex.USE].setText("耐久度");
		// A maxUseCounter of 0 or less shows "∞". Otherwise the text is used/max, for example
		// usedNum 12 and maxUseCounter 20 give "12/20".
		dicText[TextIndex.USE_VALUE].setText(mData.maxUseCounter > 0 ? weaponData.usedNum + "/" + mData.maxUseCounter :  "∞");

		// 攻撃力
		dicText[TextIndex.ATK].setText("攻撃");
		dicText[TextIndex.ATK_VALUE].setText(mData.attack.ToString());

		// 会心
		dicText[TextIndex.CTR].setText("会心");
		dicText[TextIndex.CTR_VALUE].setText(mData.spHit.ToString());

		// 命中
		dicText[TextIndex.HIT].setText("命中");
		dicText[TextIndex.HIT_VALUE].setText(mData.hitAttack.ToString());

		// 射程
		dicText[TextIndex.RNG].setText("射程");
		// Equal bounds show one number, for example 2. Different bounds are joined, so 1 and 3
		// give "1～3".
		dicText[TextIndex.RNG_VALUE].setText(mData.rangeMin == mData.rangeMax ? mData.rangeMin.ToString() : mData.rangeMin + "～" + mData.rangeMax);

		// 費用
		dicText[TextIndex.PAY].setText("費用");
		// The cost is the repair rate times the uses left. For example, repair 5, max 20 and used
		// 12 give 5 * 8 = 40, shown as "銀貨 40枚".
		dicText[TextIndex.PAY_VALUE].setText("銀貨 "  + mData.repair * (mData.maxUseCounter - weaponData.usedNum) + "枚");


		// スキル
		dicText[TextIndex.SKILL_1].setText("スキル1");
		// A skill id of -1 marks an empty slot, shown as "なし". Any other id is looked up in
		// SkillMasterData.
		if (mData.skillId_1 != -1) {
			dicText[TextIndex.SKILL_1_VALUE].setText(SkillMasterData.Get(mData.skillId_1).name);
		} else {
			dicText[TextIndex.SKILL_1_VALUE].setText("なし");
		}

		dicText[TextIndex.SKILL_2].setText("スキル2");
		if (mData.skillId_2 != -1) {
			dicText[TextIndex.SKILL_2_VALUE].setText(SkillMasterData.Get(mData.skillId_2).name);
		} else {
			dicText[TextIndex.SKILL_2_VALUE].setText("なし");
		}

		dicText[TextIndex.SKILL_3].setText("スキル3");
		if (mData.skillId_3 != -1) {
			dicText[TextIndex.SKILL_3_VALUE].setText(SkillMasterData.Get(mData.skillId_3).name);
		} else {
			dicText[TextIndex.SKILL_3_VALUE].setText("なし");
		}

		dicText[TextIndex.SKILL_4].setText("スキル4");
		if (mData.skillId_4 != -1) {
			dicText[TextIndex.SKILL_4_VALUE].setText(SkillMasterData.Get(mData.skillId_4).name);
		} else {
			dicText[TextIndex.SKILL_4_VALUE].setText("なし");
		}

		// True when durability is used up or unlimited. onUp uses the same test to choose between
		// its two listener calls.
		bool repairFlg = weaponData.usedNum >= mData.maxUseCounter || mData.maxUseCounter <= 0;
		// Any running fade is cleared and the alpha reset before deciding. This way a refresh does
		// not start a second blink loop over the first one, and a row that no longer blinks is not
		// left half faded.
		MyTween tween = dicText[TextIndex.REPAIR_MSG].gameObject.GetComponent<MyTween>();
		if (tween != null) {
			tween.Clear();
		}
		dicText[TextIndex.REPAIR_MSG].setAlpha(1.0f);
		if (repairFlg) {
			if (!weaponData.sellectFlg) {
				// A row with durability used up or unlimited is greyed out, unless the selection
				// tint is showing.
				windowObject.color = new Color(0.4f, 0.4f, 0.4f);
			}

			dicText[TextIndex.REPAIR_MSG].setText(string.Empty);

		} else {
			if (!weaponData.sellectFlg) {
				windowObject.color = Color.white;
			}

			dicText[TextIndex.REPAIR_MSG].setText("修理");
			// Starts the blink loop. FontFadeOut and FontFadeIn each start the other when they
			// finish, so the label keeps blinking until its tween is cleared.
			FontFadeOut(dicText[TextIndex.REPAIR_MSG]);
		}
	
	}

	private void FontFadeIn(NGUILabel label) {
		// Fades the label back to full alpha, then hands over to FontFadeOut.
		MyTween tween = MyTween.Add(label.gameObject, 0.5f, 0, MyTween.Loop.ONCE);
		tween.FadeUIWidget(1.0f, null);
		tween.OnFinish += () =>
		{
			FontFadeOut(label);
		};
	}
	private void FontFadeOut(NGUILabel label) {
		// Fades the label to zero, passing 1.0f and 2.0f to MyTween.Add where the fade-in passes
		// 0.5f and 0, then hands over to FontFadeIn.
		MyTween tween = MyTween.Add(label.gameObject, 1.0f, 2.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget(0.0f, null);
		tween.OnFinish += () =>
		{
			FontFadeIn(label);
		};
	}



	#endregion private methods.

	#region event methods.
	/// <summary>
	/// Master data is fetched again here instead of being cached. A row with uses left sends
	/// OnEventSelectContainer; a row whose durability is used up or unlimited sends
	/// OnEventWeaponDetailOpen.
	/// </summary>
	public void onUp(GameObject _go) {
		var mData = WeaponMasterData.Get(weaponData.weaponId);
		if (listner != null) {
			if (weaponData.usedNum >= mData.maxUseCounter || mData.maxUseCounter <= 0) {
				listner.OnEventWeaponDetailOpen(weaponData);
			} else {
				listner.OnEventSelectContainer(weaponData);
			}
		}
	}
	#endregion event methods.
	
	#region create object.

	/// <summary>
	/// The argument i is the row's slot: y = 190 - 110 * i, so i = 0 gives 190 and i = 2 gives -30.
	/// </summary>
	public static WeaponClaftRepairListContainer CreateObject(EventListner listner, GameObject parent, WeaponClaftRepairData.Data data, int i) {
		string resPath = "Prefabs/SceneWeaponClaft/WeaponClaftRepairListContainer";
		
		// The row is instantiated without a parent, so at this point its local and world
		// transforms are the same.
		GameObject obj = (GameObject)Instantiate(Resources.Load(resPath), new Vector3(0.0f, 190.0f - 110.0f * i, -1.0f), parent.transform.localRotation);
		
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRot = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;
		
		// Setting the parent keeps the world position, so the values saved beforehand are restored
		// as local ones. That places the row at y = 190 - 110 * i inside the parent, using the
		// parent's scale.
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRot;
		obj.transform.localScale = localScale;
		
		WeaponClaftRepairListContainer com = obj.GetComponent<WeaponClaftRepairListContainer>();
		com.Init(listner, data);
		
		return com;
	}
	
	#endregion create object.
}

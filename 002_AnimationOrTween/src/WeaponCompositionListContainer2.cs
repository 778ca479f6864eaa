/*
 * Builds and drives one row of a weapon crafting list. CreateObject instantiates the prefab and
 * calls Init, which caches the child sprites, hooks a tap on the window sprite, places the row by
 * its index and creates the row's text labels. SetData then fills the labels and icon from a
 * composition record. It checks the player's funds and five material slots to decide whether
 * crafting is possible, and tints the window and status label to match. The labels live on the
 * shared UI panel rather than under this object, so Destroy must be called to remove them; a tap
 * is reported to the listener with the row index.
 */
using UnityEngine;
using System.Collections.Generic;

/// ユニット武器合成一覧コンテナ
public class WeaponCompositionListContainer2 : MonoBehaviour
{
	#region 定数
	/// <summary>
	/// Target size passed to Util.getTargetSizeSpriteScale for both the weapon icon and its rarity
	/// frame.
	/// </summary>
	private const float ICON_SIZE = 80.0f;
	#endregion

	#region ゲームオブジェクト
	/// <summary>
	/// Found by child name in Init; it receives the tap handler and is tinted white or gray by
	/// SetData depending on whether crafting is possible.
	/// </summary>
	private SpriteRenderer windowSp;
	/// <summary>
	/// Parent of the weapon icon and frame, so SetData can show or hide both with one SetActive
	/// call.
	/// </summary>
	private GameObject weaponSpParent;
	private SpriteRenderer weaponSp;
	private SpriteRenderer frameSp;
	#endregion

	#region 変数
	/// <summary>
	/// May be null; OnButtonComposition then ignores taps.
	/// </summary>
	private EventListner listner;
	/// <summary>
	/// Row number in the list; it sets the vertical position in InitPos and is the value sent to
	/// the listener on tap.
	/// </summary>
	private int index;
	/// <summary>
	/// Last record given to SetData; null means an empty row, and SetTextActive refuses to show
	/// labels while it is null.
	/// </summary>
	private WeaponCompMasterData.Data compData;
	#endregion

	#region テキスト
	/// <summary>
	/// Filled once by CreateText with one label per TextIndex value. Dictionary.Add throws on a
	/// duplicate key, so CreateText cannot run again until Destroy has cleared it.
	/// </summary>
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();
	private enum TextIndex
	{
		NAME,				// 武器名
		TYPE,				// タイプ
		LV_LIMIT,			// レベル上限
		LV_LIMIT_VALUE,		// レベル上限値
		USE_COUNT,			// 耐久
		USE_COUNT_VALUE,	// 耐久値
		ATK,				// 攻撃力
		ATK_VALUE,			// 攻撃力値
		CRT,				// 会心
		CRT_VALUE,			// 会心値
		HIT,				// 命中
		HIT_VALUE,			// 命中値
		RNG,				// 射程
		RNG_VALUE,			// 射程値
		PRICE,				// 制作費
		PRICE_VALUE,		// 制作費値
		SUCCESS_RATE,		// 成功率
		EXEC,				// 制作
	}
	#endregion

	#region 操作系
	/// リスナー
	public interface EventListner
	{
		/// <summary>
		/// Receives the index given to Init for the row that was tapped.
		/// </summary>
		void SelectComposition(int index);
	}
	#endregion

	#region 初期化/終了
	/// <summary>
	/// Must run once before SetData, because SetData reads the cached sprites and the labels
	/// created here.
	/// </summary>
	public void Init(EventListner listner, int index)
	{
		// パーツ
		windowSp = this.transform.FindChild("WindowSp").gameObject.GetComponent<SpriteRenderer>();
		// The icon and frame are looked up under WeaponSpParent, not directly under this
		// transform.
		weaponSpParent = this.transform.FindChild("WeaponSpParent").gameObject;
		weaponSp = weaponSpParent.transform.FindChild("WeaponSp").gameObject.GetComponent<SpriteRenderer>();
		frameSp = weaponSpParent.transform.FindChild("FrameSp").gameObject.GetComponent<SpriteRenderer>();

		// タップ
		MyEventListener.Get(windowSp.gameObject).onUp = this.OnButtonComposition;

		// 保存
		this.listner = listner;
		// InitPos reads index, so it has to be stored before the position step below.
		this.index = index;

		// 位置
		InitPos();

		// テキスト
		CreateText();
	}

	/// 位置初期化
	public void InitPos()
	{
		// Rows step down 143 units from y = 238: index 0 gives 238, index 1 gives 95, index 2
		// gives -48.
		this.transform.localPosition = new Vector3(0, 238 - 143 * index, 0);
	}

	/// 破棄
	public void Destroy()
	{
		// The labels are children of the UI panel, not of this object, so destroying this
		// GameObject alone would leave them behind.
		foreach (KeyValuePair<TextIndex, NGUILabel> pair in dicText) {
			UnityEngine.Object.Destroy(pair.Value.gameObject);
		}
		// Clearing the dictionary allows CreateText to add the same keys again later.
		dicText.Clear();
	}
	#endregion

	#region 更新
	void Update()
	{
	}
	#endregion

	#region 情報セット
	/// データ設定
	public void SetData(WeaponCompMasterData.Data compData)
	{
		// Stored before branching so that SetTextActive can see whether the row is empty.
		this.compData = compData;

		// A null record blanks the row by hiding every label and the icon group.
		if (compData == null) {
			SetTextActive(false);
			weaponSpParent.gameObject.SetActive(false);
		}
		else {
			// 武器マスター取得
			WeaponMasterData.Data weaponData = WeaponMasterData.Get(compData.weaponId);

			// 資金
			int n = (compData.priceType == 1) ?
						UserLegionData.Get().getMoneyHand() :
						UserLegionData.Get().getChargeMoneyHand();

			// Funds are compared with the price in whichever currency priceType selects. Example:
			// price 500 with 300 on hand gives false.
			bool canExec = (n >= compData.price);

			// 武器名
			dicText[TextIndex.NAME].setText(weaponData.name);
			// 武器種別
			dicText[TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[weaponData.weaponType]);
			// レベル上限値
			dicText[TextIndex.LV_LIMIT_VALUE].setText(WeaponMasterData.getWeaponLevel(weaponData.equipLv));
			// 耐久値
			if (weaponData.maxUseCounter >= 0) {
				// A non-negative counter is shown as full, e.g. 30 becomes "30/30"; a negative
				// counter means unlimited and shows ∞.
				dicText[TextIndex.USE_COUNT_VALUE].setText(weaponData.maxUseCounter + "/" + weaponData.maxUseCounter);
			}
			else {
				dicText[TextIndex.USE_COUNT_VALUE].setText("∞");
			}
			// 攻撃力
			dicText[TextIndex.ATK_VALUE].setText(weaponData.attack.ToString());
			// 会心
			dicText[TextIndex.CRT_VALUE].setText(weaponData.spHit.ToString());
			// 命中
			dicText[TextIndex.HIT_VALUE].setText(weaponData.hitAttack.ToString());
			// 射程
			dicText[TextIndex.RNG_VALUE].setText(weaponData.rangeMin == weaponData.rangeMax ? weaponData.rangeMin.ToString() : weaponData.rangeMin + "～" + weaponData.rangeMax );
			// 制作費
			dicText[TextIndex.PRICE_VALUE].setText(compData.priceType == 1 ? "銀貨 " + compData.price + "枚" : "金塊 " + compData.price + "個");
			// Chooses one of two font color indices depending on whether the price is affordable.
			dicText[TextIndex.PRICE_VALUE].setFontColor(canExec ? 1 : 5);
			// 成功率
			dicText[TextIndex.SUCCESS_RATE].setText("成功率:" + compData.successRate + "％");
			// 制作可能
			bool exec = canExec &&
					WeaponCompMasterData.Get.CheckMat(compData.mat1Type, compData.mat1Id, compData.mat1Num) &&
					WeaponCompMasterData.Get.CheckMat(compData.mat2Type, compData.mat2Id, compData.mat2Num) &&
					WeaponCompMasterData.Get.CheckMat(compData.mat3Type, compData.mat3Id, compData.mat3Num) &&
					WeaponCompMasterData.Get.CheckMat(compData.mat4Type, compData.mat4Id, compData.mat4Num) &&
					WeaponCompMasterData.Get.CheckMat(compData.mat5Type, compData.mat5Id, compData.mat5Num);

			// exec requires both affordable funds and a passing CheckMat for each of the five
			// material slots. Because && short-circuits, no material is checked once funds fall
			// short.
			if (exec) {
				dicText[TextIndex.EXEC].setText("制作可能");
				dicText[TextIndex.EXEC].setFontColor(Color.yellow);
				dicText[TextIndex.EXEC].setAlpha(1.0f);
				// Starts the endless fade loop formed by FontFadeOut and FontFadeIn.
				FontFadeOut(dicText[TextIndex.EXEC]);

				// ウィンドウ色
				windowSp.color = Color.white;
			}
			else {
				dicText[TextIndex.EXEC].setText("制作不可");
				dicText[TextIndex.EXEC].setFontColor(DefineData.FONT_RED);
				// Clearing any MyTween left on the label stops the fade loop from an earlier
				// SetData call.
				MyTween tween = dicText[TextIndex.EXEC].gameObject.GetComponent<MyTween>();
				if (tween != null) {
					tween.Clear();
					tween = null;
				}
				// Restores full opacity, since the stopped tween may have left the label partly
				// faded.
				dicText[TextIndex.EXEC].setAlpha(1.0f);

				// ウィンドウ色
				windowSp.color = Color.gray;
			}

			// アイコン
			Sprite weaponSprite = WeaponMasterData.GetIconSprite(weaponData.weaponType, weaponData.imageId);
			// The frame sprite is chosen by the weapon's rarity value.
			Sprite frameSprite = WeaponMasterData.GetIconFrameSprite(weaponData.rare);
			weaponSp.sprite = weaponSprite;
			frameSp.sprite = frameSprite;
			// Weapon and frame each get their own factor from Util, computed from their own sprite
			// and ICON_SIZE.
			float scale = Util.getTargetSizeSpriteScale(weaponSprite, ICON_SIZE);
			weaponSp.transform.localScale = Vector3.one * scale;
			scale = Util.getTargetSizeSpriteScale(frameSprite, ICON_SIZE);
			frameSp.transform.localScale = Vector3.one * scale;

			// 表示
			SetTextActive(true);
			// Shown only after all values are set, so a half-filled row is never visible.
			weaponSpParent.gameObject.SetActive(true);
		}
	}

	/// フォントのフェードイン
	private void FontFadeIn(NGUILabel label)
	{
		// Fades the label back to full alpha, then hands over to FontFadeOut. The two methods call
		// each other through OnFinish, so the cycle continues until the tween is cleared in
		// SetData.
		MyTween tween = MyTween.Add(label.gameObject, 0.5f, 0.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget(1.0f);
		tween.OnFinish += () => {
			FontFadeOut(label);
		};
	}

	/// フォントのフェードアウト
	private void FontFadeOut(NGUILabel label)
	{
		// Fades the label to zero alpha using different MyTween.Add arguments from FontFadeIn,
		// then hands back to FontFadeIn to repeat.
		MyTween tween = MyTween.Add(label.gameObject, 1.0f, 2.0f, MyTween.Loop.ONCE);
		tween.FadeUIWidget(0.0f);
		tween.OnFinish += () => {
			FontFadeIn(label);
		};
	}

	#region テキスト操作
	/// テキスト作成
	private void CreateText()
	{
		// Labels are placed relative to the row's current local position, so InitPos must run
		// first, as Init does. They keep these coordinates even if the row moves later.
		Vector3 pos = this.transform.localPosition;

		// 武器名
		NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 200, pos.y + 32, 3);
		label.setFontSize(24);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(300);
		label.setHeight(30);
		// Every label starts hidden; SetData reveals them once a record is set.
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.NAME, label);

		// 武器種別
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 250, pos.y - 48, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.TYPE, label);

		// レベル上限
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 200, pos.y + 10, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.LV_LIMIT, label);

		// レベル上限値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 75, pos.y + 10, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.LV_LIMIT_VALUE, label);

		// 耐久
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "耐久度", pos.x - 200, pos.y - 12, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.USE_COUNT, label);

		// 耐久値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 75, pos.y - 12, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(100);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.USE_COUNT_VALUE, label);

		// 攻撃力
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "攻撃", pos.x - 200, pos.y - 48, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.ATK, label);

		// 攻撃力値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x - 110, pos.y - 48, 4);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.ATK_VALUE, label);

		// 命中
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "命中", pos.x - 80, pos.y - 48, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.HIT, label);

		// 命中値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 5, pos.y - 48, 4);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.HIT_VALUE, label);

		// 会心
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "会心", pos.x + 35, pos.y - 48, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.CRT, label);

		// 会心値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 120, pos.y - 48, 4);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.CRT_VALUE, label);

		// 射程
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "射程", pos.x + 145, pos.y - 48, 3);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.RNG, label);

		// 射程値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 220, pos.y - 48, 4);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(64);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.RNG_VALUE, label);

		// 制作費
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "制作費", pos.x + 100, pos.y - 18, 3);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.PRICE, label);

		// 制作費値
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 300, pos.y - 18, 4);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.PRICE_VALUE, label);

		// 成功率
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 300, pos.y + 12, 4);
		label.setFontSize(20);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(26);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.SUCCESS_RATE, label);

		// 制作可否
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "", pos.x + 310-15, pos.y + 40, 4);
		label.setFontSize(24);
		label.setFontColor(Color.yellow);
		label.setEffectOutline(Color.black);
		label.setWidth(120);
		label.setHeight(30);
		label.gameObject.SetActive(false);
		dicText.Add(TextIndex.EXEC, label);
	}

	/// テキスト表示オンオフ
	public void SetTextActive(bool active)
	{
		// Showing labels on an empty row is ignored; hiding always proceeds.
		if (active && compData == null) {
			return;
		}

		foreach (KeyValuePair<TextIndex, NGUILabel> pair in dicText) {
			pair.Value.gameObject.SetActive(active);
		}
	}
	#endregion
	#endregion

	#region プレハブから生成
	/// <summary>
	/// Loads the prefab from Resources, parents it under parent and initializes it. Returns the
	/// component found on the prefab root.
	/// </summary>
	public static WeaponCompositionListContainer2 CreateObject(GameObject parent, EventListner listner, int index)
	{
		string resName = "Prefabs/SceneWeaponClaft/WeaponCompositionListContainer2";

		// 作成
		GameObject obj = (GameObject)Instantiate(Resources.Load(resName), new Vector3(0.0f, 0.0f, -1.0f), parent.transform.localRotation);
		// Assigning transform.parent keeps the world transform and rewrites the local values.
		// Saving them here and restoring them after parenting makes the prefab's values act as
		// offsets from the parent.
		Vector3 pos = obj.transform.localPosition;
		Quaternion rot = obj.transform.localRotation;
		Vector3 scale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = pos;
		obj.transform.localRotation = rot;
		obj.transform.localScale = scale;
		WeaponCompositionListContainer2 container = obj.GetComponent<WeaponCompositionListContainer2>();
		// Init's InitPos then replaces the x and y set above with the index-based position.
		container.Init(listner, index);

		return container;
	}
	#endregion

	#region コールバック
	/// 選択された
	private void OnButtonComposition(GameObject _go)
	{
		// 親に送る
		if (this.listner != null) {
			// Forwards only the row index; the listener maps it back to its own data.
			listner.SelectComposition(index);
		}
	}
	#endregion
}

/*
 * A Unity component that shows one weapon as a row in a repair list and reports taps and drags on
 * that row to a listener. CreateObject instantiates the prefab in a vertical slot and calls Init.
 * Init finds the child sprites, wires the pointer callbacks and creates the labels under a shared
 * TextLabelRoot, then SetData fills everything from the weapon's master data. Because the labels
 * are created under that shared root, Final must destroy them itself before destroying the row.
 * While a weapon needs repair, its repair message fades out and back in endlessly through two
 * tween methods that call each other.
 */
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// 武器製作修理リストコンテナ
/// </summary>
public class WeaponClaftRepairListContainer2 : MonoBehaviour
{
	#region 定数・列挙

	/// <summary>
	/// テキスト定義
	/// </summary>
	private enum TextIndex
	{
		/// <summary>
		/// Keys for dicText. CreateText adds each key exactly once with Dictionary.Add, so calling
		/// CreateText a second time would throw. RARE and RARE_VALUE receive the skill caption and
		/// the skill string in SetData.
		/// </summary>
		NAME = 0,	// 名称
		TYPE,		// タイプ
		RARE,		// スキル
		RARE_VALUE,
		USE,		// 耐久度
		USE_VALUE,	// 0 / 0
		ATK,		// 攻撃
		ATK_VALUE,	// 0
		CTR,		// 会心
		CTR_VALUE,	// 0 %
		HIT,		// 命中
		HIT_VALUE,	// 0 %
		RNG,		// 範囲
		RNG_VALUE,	// 1 ～ 5
		PAY,		// 費用
		PAY_VALUE,
		REPAIR_MSG,
	}
	#endregion


	/// <summary>
	/// リスナー
	/// </summary>
	public interface EventListner
	{
		/// <summary>
		/// onSelect calls this when the weapon still has uses to repair.
		/// </summary>
		void OnEventSelectContainer(WeaponClaftRepairData.Data weaponData);
		/// <summary>
		/// onSelect calls this instead when the repair check finds nothing to repair.
		/// </summary>
		void OnEventWeaponDetailOpen(WeaponClaftRepairData.Data weaponData);
		/// <summary>
		/// Sent once per drag, when the horizontal movement collected in dragValue reaches ±15. It
		/// passes this row's index and the window's collider, which onSelect later resets to
		/// COLLIDER_SIZE.
		/// </summary>
		void OnEventContainerDragStart(int index, BoxCollider2D collider);
		/// <summary>
		/// Called with each drag delta only after the drag has started.
		/// </summary>
		void OnEventContainerDrag(Vector2 delta);
		/// <summary>
		/// Called when a drag ends, either by pointer up or by losing hover.
		/// </summary>
		void OnEventContainerRelease();
	}

	#region メンバ変数

	// コライダーサイズ
	private static readonly Vector2 COLLIDER_SIZE = new Vector2(700, 120);

	// アイコンイメージサイズ
	private const float ICON_SIZE = 64f;
	/// <summary>
	/// Target display sizes passed to Util.getTargetSizeSpriteScale, so sprites of any native size
	/// are drawn at a uniform size.
	/// </summary>
	private const float ICON_BG_SIZE = 84f;

	// 座標ベース・移動値
	private const float BASE_POS_Y = 200f;
	/// <summary>
	/// Row i is spawned at y = BASE_POS_Y - OFFSET_POS_Y * i. For example, i = 2 gives 200 - 260 =
	/// -60. BASE_POS_Y is also reused as the x offset of the skill and durability captions.
	/// </summary>
	private const float OFFSET_POS_Y = 130f;

	// テキストルート
	private GameObject textLabelRoot;

	// 数値格納ディクショナリ
	private Dictionary<TextIndex, NGUILabel> dicText = new Dictionary<TextIndex, NGUILabel>();

	// 演出時間
	private WaitTimeObject waitTime;

	// コンテナ用武器データ
	private WeaponClaftRepairData.Data weaponData;


	// ウィンドウオブジェクト
	private SpriteRenderer windowObject;

	// 武器画像
	private SpriteRenderer weaponSp;

	// アイコン背景
	private SpriteRenderer iconBgSp;

	// コンテナリスナー
	private EventListner listner;

	// コンテナインデックス
	private int index = 0;

	// ドラグフラグ
	private bool dragFlg = false;

	// ドラグ値
	private float dragValue = 0f;

	#endregion

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	private void Init(EventListner listner, WeaponClaftRepairData.Data data, int index)
	{
		// リスナーセット
		this.listner = listner;
		// Stored only so it can be handed back in OnEventContainerDragStart.
		this.index = index;

		// テキストルート取得
		this.textLabelRoot = GlobalData.Get().uiPanel.transform.FindChild("TextLabelRoot").gameObject;

		// ウィンドウ
		windowObject = transform.FindChild("WindowSp").GetComponent<SpriteRenderer>();

		// 武器画像
		weaponSp = transform.FindChild("WeaponSp").GetComponent<SpriteRenderer>();

		// アイコン背景
		iconBgSp = transform.FindChild("IconBgSp").GetComponent<SpriteRenderer>();

		// イベントリスナーセット
		MyEventListener.Get(windowObject.gameObject).onUp = onSelect;
		// onUp, set on the line above, goes to onSelect, which handles both a tap and the end of a
		// drag. onClick only resets the drag accumulator. CreateText must run before SetData,
		// because SetData indexes dicText directly.
		MyEventListener.Get(windowObject.gameObject).onClick = OnEventClick;
		MyEventListener.Get(windowObject.gameObject).onDrag = OnEventDrag;
		MyEventListener.Get(windowObject.gameObject).onHover = OnEventHover;

		// テキスト作成
		CreateText();

		// 武器設定
		SetData(data);
	}

	/// <summary>
	/// コンテナオブジェクト削除処理.
	/// </summary>
	public void Final()
	{
		// The labels are not children of this object, so they are destroyed one by one and the
		// dictionary is emptied before the row itself is destroyed.
		if (dicText.Count > 0) {
			foreach (NGUILabel label in dicText.Values) {
				Destroy(label.gameObject);
			}
			dicText.Clear();
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// テキスト作成.
	/// </summary>
	private void CreateText()
	{
		// Labels are placed once, from the row's local position at creation. Moving the row later
		// does not move them here.
		Vector3 targetPos = transform.localPosition;
		NGUILabel label;

		// 名称
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - 210, targetPos.y + 25f, 3);
		SetLabelParam(label, 20);
		label.setWidth(200);
		label.setHeight(26);
		dicText.Add(TextIndex.NAME, label);

		// タイプ
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - 260, targetPos.y - 42f, 5);
		label.setFontSize(18);
		label.setFontColor(Color.white);
		label.setEffectOutline(Color.black);
		label.setWidth(80);
		label.setHeight(26);
		dicText.Add(TextIndex.TYPE, label);
		
		// スキル
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - BASE_POS_Y, targetPos.y - 10f, 3);
		SetLabelParam(label, 16, 1, Color.black);
		dicText.Add(TextIndex.RARE, label);

		// スキル	
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - 80, targetPos.y - 10f, 5);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.RARE_VALUE, label);

		// 耐久度
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - BASE_POS_Y, targetPos.y - 30, 3);
		SetLabelParam(label, 16, 1, Color.black);
		dicText.Add(TextIndex.USE, label);

		// 耐久度
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x - 80, targetPos.y - 30, 5);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.USE_VALUE, label);

		// 攻撃
		label = NGUILabel.CreateObject(textLabelRoot, "攻撃", targetPos.x, targetPos.y - 8f, 3);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.ATK, label);

		// 攻撃
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 115, targetPos.y - 8f, 4);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.ATK_VALUE, label);

		// 会心	
		label = NGUILabel.CreateObject(textLabelRoot, "会心", targetPos.x + 135, targetPos.y - 8f, 3);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.CTR, label);

		// 会心		
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 240, targetPos.y - 8f, 4);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.CTR_VALUE, label);

		// 命中
		label = NGUILabel.CreateObject(textLabelRoot, "命中", targetPos.x, targetPos.y - 34f, 3);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.HIT, label);

		// 命中
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 115, targetPos.y - 34f, 4);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.HIT_VALUE, label);

		// 範囲
		label = NGUILabel.CreateObject(textLabelRoot, "範囲", targetPos.x + 135, targetPos.y - 34f, 3);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.RNG, label);

		// 範囲
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 240, targetPos.y - 34f, 4);
		SetLabelParam(label, 16);
		dicText.Add(TextIndex.RNG_VALUE, label);

		// 費用
		label = NGUILabel.CreateObject(textLabelRoot, "費用", targetPos.x, targetPos.y + 25f, 3);
		SetLabelParam(label, 18, 1, Color.black);
		dicText.Add(TextIndex.PAY, label);

		// 費用
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 50, targetPos.y + 25f, 3);
		SetLabelParam(label, 20);
		label.setWidth(150);
		label.setHeight(25);
		dicText.Add(TextIndex.PAY_VALUE, label);

		// 修理メッセージ
		label = NGUILabel.CreateObject(textLabelRoot, string.Empty, targetPos.x + 250, targetPos.y + 25f, 4);
		SetLabelParam(label, 22);
		label.setFontColor(Color.yellow);
		label.setWidth(250);
		label.setHeight(30);
		dicText.Add(TextIndex.REPAIR_MSG, label);
	}

	/// <summary>
	/// テキストオブジェクト
	/// </summary>
	private void SetLabelParam(NGUILabel label, int size)
	{
		// Shorthand that uses font colour index 1 and a black outline.
		SetLabelParam(label, size, 1, Color.black);
	}

	/// <summary>
	/// ラベルパラメータ設定.
	/// </summary>
	private void SetLabelParam(NGUILabel label, int size, int fontCol, Color outLineCol)
	{
		label.setFontSize(size);
		label.setFontColor(fontCol);
		label.setEffectOutline(outLineCol);
	}

	/// <summary>
	/// リフレッシュ.
	/// </summary>
	public void SetRefresh()
	{
		// Re-applies the stored weapon, for example after its use count has changed. If the stored
		// data is null, this hides the row again.
		SetData(weaponData);
	}

	/// <summary>データ設定</summary>
	public void SetData(WeaponClaftRepairData.Data data)
	{
		weaponData = data;

		// With no data, the row is cleared, its collider is disabled and the object is
		// deactivated, so it cannot receive input.
		if(weaponData == null) {
			weaponSp.sprite = null;
			iconBgSp.sprite = null;
			windowObject.color = Color.white;
			windowObject.gameObject.collider2D.enabled = false;
			foreach(NGUILabel label in dicText.Values) {
				label.setText(string.Empty);
			}

			gameObject.SetActive(false);

			return;
		} else {
			gameObject.SetActive(true);
			windowObject.gameObject.collider2D.enabled = true;
		}

		// ロック中の場合は色変え
		if(weaponData.sellectFlg) {
			// This tint shows the selected state. The repair check further down sets the window
			// colour again.
			windowObject.color = new Color(1f, 0.5f, 0.5f);
		} else {
			windowObject.color = Color.white;
		}

		// マスターデータ取得
		WeaponMasterData.Data master = WeaponMasterData.Get(weaponData.weaponId);

		// 画像
		weaponSp.sprite = WeaponMasterData.GetIconSprite(master.weaponType, master.imageId);

		// アイコン背景
		iconBgSp.sprite = WeaponMasterData.GetIconBgSprite(master);

		// 画像処理
		if(weaponSp.sprite != null) {
			// Scales the sprite so its drawn size matches ICON_SIZE. The step is skipped when the
			// master data has no icon.
			weaponSp.transform.localScale = Vector3.one * Util.getTargetSizeSpriteScale(weaponSp.sprite, ICON_SIZE);
		}

		// パネル画像サイズ調整
		if(iconBgSp.sprite != null) {
			iconBgSp.transform.localScale = Vector3.one * Util.getTargetSizeSpriteScale(iconBgSp.sprite, ICON_BG_SIZE);
		}

		// テキスト
		dicText[TextIndex.NAME].setText(master.name);								// 名称
		dicText[TextIndex.TYPE].setText(DefineData.WEAPN_TYPE_NAMES[(int)master.weaponType]);// タイプ
		dicText[TextIndex.RARE].setText("スキル");								// スキル
		dicText[TextIndex.RARE_VALUE].setText(ItemMasterData.getSkillString(master));// スキル値
		dicText[TextIndex.USE].setText("耐久度");									// 使用回数
		// A maxUseCounter of -1 is shown as "∞". A remaining count of 0 turns the durability texts
		// red.
		if(master.maxUseCounter != -1) {
			dicText[TextIndex.USE_VALUE].setText(weaponData.usedNum + "/" + master.maxUseCounter);// 使用回数値
			if(weaponData.usedNum == 0) {
				dicText[TextIndex.USE].setFontColor(DefineData.FONT_RED);
				dicText[TextIndex.USE_VALUE].setFontColor(DefineData.FONT_RED);
			} else {
				dicText[TextIndex.USE].setFontColor(Color.white);
				dicText[TextIndex.USE_VALUE].setFontColor(Color.white);
			}
		} else {
			dicText[TextIndex.USE_VALUE].setText("∞");
			dicText[TextIndex.USE].setFontColor(Color.white);
			dicText[TextIndex.USE_VALUE].setFontColor(Color.white);
		}
		// Heal weapons reuse the attack slot with the caption 回復.
		if(master.weaponEffectType == DefineData.WEAPON_EFFECT_TYPE_HEAL) {
			dicText[TextIndex.ATK].setText("回復");
		} else {
			dicText[TextIndex.ATK].setText("攻撃");
		}
		dicText[TextIndex.ATK_VALUE].setText(master.attack.ToString());				// 攻撃
		dicText[TextIndex.CTR_VALUE].setText(master.spHit.ToString());				// 会心
		dicText[TextIndex.HIT_VALUE].setText(master.hitAttack.ToString());			// 命中
		// A range of 3 to 3 shows "3". A range of 1 to 5 shows "1～5".
		dicText[TextIndex.RNG_VALUE].setText(
			(master.rangeMin == master.rangeMax)
			? master.rangeMin.ToString()
			: master.rangeMin + "～" + master.rangeMax
		);															// 射程
		// Cost = repair × (maxUseCounter − usedNum). For example, repair 10, max 20 and used 5
		// give "銀貨 150枚". When max ≤ 0 the result can be negative, but the isFree branch blanks
		// this label in that case.
		dicText[TextIndex.PAY_VALUE].setText(
			"銀貨 " + master.repair * (master.maxUseCounter - weaponData.usedNum) + "枚");// 費用

		// メッセージ
		bool isFree = (weaponData.usedNum >= master.maxUseCounter || master.maxUseCounter <= 0);
		// リピートエフェクト削除
		MyTween tween = dicText[TextIndex.REPAIR_MSG].gameObject.GetComponent<MyTween>();
		// Stops the current fade loop so that a new one is not started on top of it each time
		// SetData runs.
		if(tween != null) {
			tween.Clear();
		}
		// アルファ値を戻しておく
		dicText[TextIndex.REPAIR_MSG].setAlpha(1f);
		if(isFree) {
			// Grey overrides the selection tint for rows that need no repair.
			windowObject.color = new Color(0.4f, 0.4f, 0.4f);
			dicText[TextIndex.PAY].setText("");
			dicText[TextIndex.PAY_VALUE].setText("");
			dicText[TextIndex.REPAIR_MSG].setText("修理の必要がありません");

		} else {
			dicText[TextIndex.PAY].setText("費用");
			// Restores the selection or normal tint set earlier.
			windowObject.color = weaponData.sellectFlg ? new Color(1f, 0.5f, 0.5f) : Color.white;
			dicText[TextIndex.REPAIR_MSG].setText("修理");

			// 徐々に暗くなっていくエフェクトをかける
			FontFadeOut(dicText[TextIndex.REPAIR_MSG]);
		}
	}

	/// <summary>
	/// フォントフェードイン.
	/// </summary>
	private void FontFadeIn(NGUILabel label)
	{
		// Fades in over 0.5, then hands back to FontFadeOut. The two methods chain forever, until
		// the tween is cleared in SetData.
		MyTween i = MyTween.Add(label.gameObject, 0.5f);
		i.FadeUIWidget(1f);
		i.OnFinish += () => {
			FontFadeOut(label);
		};
	}

	/// <summary>
	/// フォントフェードアウト.
	/// </summary>
	private void FontFadeOut(NGUILabel label)
	{
		// Fades the label to alpha 0. When it finishes, FontFadeIn runs, which closes the loop.
		MyTween i = MyTween.Add(label.gameObject, 1, 2);
		i.FadeUIWidget(0);
		i.OnFinish += () => {
			FontFadeIn(label);
		};
	}

	/// <summary>
	/// 武器コライダー設定処理.
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		// Lets the list turn input for this row on or off without changing its data.
		windowObject.gameObject.collider2D.enabled = enable;
	}

	/// <summary>
	/// コンテナ作成.
	/// </summary>
	public static WeaponClaftRepairListContainer2 CreateObject(EventListner listner, GameObject parent, WeaponClaftRepairData.Data data, int i)
	{
		string prefabName = "Prefabs/SceneWeaponClaft/WeaponClaftRepairListContainer2";
		// Instantiated with no parent, so the captured localPosition equals this spawn position.
		// Setting transform.parent keeps the world position, so restoring the captured local
		// values makes the slot offset relative to the parent instead.
		GameObject obj = Instantiate(Resources.Load(prefabName), new Vector3(0, BASE_POS_Y - OFFSET_POS_Y * i, -1), parent.transform.localRotation) as GameObject;

		// copy transform
		Vector3 localPos = obj.transform.localPosition;
		Quaternion localRot = obj.transform.localRotation;
		Vector3 localScale = obj.transform.localScale;
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = localPos;
		obj.transform.localRotation = localRot;
		obj.transform.localScale = localScale;

		// Init is private and is only reached through this factory.
		WeaponClaftRepairListContainer2 container = obj.GetComponent<WeaponClaftRepairListContainer2>();
		container.Init(listner, data, i);

		return container;
	}

	/// <summary>
	/// セレクトイベント.
	/// </summary>
	public void onSelect(GameObject _go)
	{
		// ドラッグフラグOFFなら選択
		if(dragFlg == false) {

			// サウンドを鳴らす
			if(GlobalData.Get().soundManager != null) {
				// The sound plays only when a sound manager exists.
				GlobalData.Get().soundManager.playSe(SoundManager.SE_DECISION);
			}

			// マスターデータ取得
			WeaponMasterData.Data master = WeaponMasterData.Get(weaponData.weaponId);

			// リスナー存在チェック：武器を選択する
			if(listner != null) {
				// 使用回数の確認：修理不要ならダイアログ詳細を開く
				if(weaponData.usedNum >= master.maxUseCounter || master.maxUseCounter <= 0) {
					// Rows that need no repair open the weapon detail instead of being selected.
					listner.OnEventWeaponDetailOpen(weaponData);
				} else {
					listner.OnEventSelectContainer(weaponData);
				}
			}

		} else {

			// This path ends a drag. It notifies the listener, resets the drag state and restores
			// the collider that was handed to the listener when the drag started.
			listner.OnEventContainerRelease();
			dragFlg = false;
			dragValue = 0;

			// コライダーサイズ戻す
			BoxCollider2D collider = windowObject.gameObject.GetComponent<BoxCollider2D>() as BoxCollider2D;
			collider.size = COLLIDER_SIZE;
			// Only the y of the centre is reset. The x is kept.
			Vector2 center = collider.center;
			center.y = 0;
			collider.center = center;
		}
	}
	/// <summary>
	/// Clears any horizontal movement collected before the drag threshold was reached.
	/// </summary>
	private void OnEventClick(GameObject go)
	{
		// ドラッグ値をクリア
		dragValue = 0f;
	}

	/// <summary>
	/// ドラッグイベント通知.
	/// </summary>
	private void OnEventDrag(GameObject go, Vector2 delta)
	{
		// ドラッグ中
		if(dragFlg == true) {
			// リスナーへ通知
			listner.OnEventContainerDrag(delta);
		} else {
			// Only horizontal movement counts toward starting a drag. For example, deltas of 6, 5
			// and 5 add up to 16, which crosses the 15 threshold.
			dragValue += delta.x;

			const float threshold = 15f;
			if(dragValue >= threshold || dragValue <= -threshold) {
				// ドラッグ中
				dragFlg = true;

				// リスナーへ通知
				listner.OnEventContainerDragStart(index, (windowObject.gameObject.GetComponent<BoxCollider2D>() as BoxCollider2D));
			}
		}
	}

	/// <summary>
	/// ホバーイベント通知.
	/// </summary>
	private void OnEventHover(GameObject go, bool hover)
	{
		// Losing hover while dragging is treated like a release, through onSelect's drag branch.
		if(dragFlg == true && hover == false) {
			// リスナーへ通知
			onSelect(go);
		}
	}
}

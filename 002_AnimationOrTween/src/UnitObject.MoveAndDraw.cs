/*
 * Drives how a map unit looks and moves on a grid of MapChipObject cells. Status setters tint the
 * character sprites with tweens and create or remove effect objects. Route movement takes chips
 * from the front of move_route, one per step, through nextTarget and setMove, which pick facing,
 * mirroring and walk animation; free movement heads straight for a pixel target. The position
 * setters place the unit at the centre of its sizeWidth x sizeHeight footprint and shift sorting
 * orders by difference from layerNumberNow. The colour, alpha and fade helpers act on renderer
 * lists collected by setLayer and setCharaLayer, with defaultColor as the colour to restore.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UnitObject : MonoBehaviour {
	/// <summary>
	/// Tweens every character renderer from the current defaultColor to a purple tint, or back to
	/// white, over 0.6 s with back-in easing. It then stores the target in defaultColor, so the
	/// next call starts from the colour now shown.
	/// </summary>
	public void setPoison(bool _flag) {
		this.poisonFlag = _flag;
		// エフェクトオブジェクト
		if(this.poisonFlag) {
			Color col = new Color(0.9f, 0.5f, 0.9f);;
			for(int i = 0; i < this.charaSpriteRendererList.Count; i++) {
				MyTween my_tween = MyTween.Add(this.charaSpriteRendererList[i].gameObject, 0.6f, 0.0f, MyTween.Loop.ONCE).Color(this.defaultColor, col, MyTween.EaseBackIn);
				this.myTweenList.Add(my_tween);
			}
			// new Color(r, g, b) has alpha 1, so this also drops any alpha that setAlpha or fade
			// wrote into defaultColor.
			this.defaultColor = col;
		} else if(this.poisonFlag == false) {
			Color col = new Color(1.0f, 1.0f, 1.0f);;
			for(int i = 0; i < this.charaSpriteRendererList.Count; i++) {
				MyTween my_tween = MyTween.Add(this.charaSpriteRendererList[i].gameObject, 0.6f, 0.0f, MyTween.Loop.ONCE).Color(this.defaultColor, col, MyTween.EaseBackIn);
				this.myTweenList.Add(my_tween);
			}
			this.defaultColor = col;
		}
		// The 0.7 s effect timer is set for both true and false, and it outlasts the 0.6 s tween.
		this.effectFinishFlag = true;
		this.effectFinishTime = WaitTimeObject.startTime(0.7f);
	}

	/// <summary>
	/// Setting the flag creates nothing here; clearing it destroys the stan object and nulls the
	/// field, so a second clear does nothing.
	/// </summary>
	public void setStan(bool _flag) {
		this.stanFlag = _flag;
		if(this.stanFlag) {
		} else {
			// 「いってつ」オブジェクトを削除
			if(this.stanObject != null) {
				GameObject.Destroy(this.stanObject.gameObject);
				this.stanObject = null;
			}
		}
		this.effectFinishFlag = true;
		this.effectFinishTime = WaitTimeObject.startTime(0.7f);
	}

	/// <summary>
	/// Same pattern as setStan for the dark object, including the 0.7 s effect timer.
	/// </summary>
	public void setDark(bool _flag) {
		this.darkFlag = _flag;
		if(this.darkFlag) {
		} else {
			// 「コクガン」オブジェクトを削除
			if(this.darkObject != null) {
				GameObject.Destroy(this.darkObject.gameObject);
				this.darkObject = null;
			}
		}
		this.effectFinishFlag = true;
		this.effectFinishTime = WaitTimeObject.startTime(0.7f);
	}

	/// <summary>
	/// Unlike the other status setters, this one starts no effect timer. The sleep effect is
	/// created only once while it is absent. It sits 10 - 30*sizeWidth from the unit's x (for
	/// sizeWidth 1 that is x - 20) and 65 above it, and it is reversed when the unit faces right.
	/// </summary>
	public void setSleep(bool _flag) {
		this.sleepFlag = _flag;
		// エフェクトオブジェクト
		if(this.sleepFlag) {
			if(this.sleepObject == null) {
				this.sleepObject = MapEffectObject.CreateObject(this.gameObject, 3, this.transform.localPosition.x + 10 - 30 * sizeWidth, this.transform.localPosition.y + 65, 30000, -1);

				if(this.rightFlag) {
					this.sleepObject.setReversal();
				}
			}
		} else {
			// テキストオブジェクトを削除
			if(this.sleepObject != null) {
				GameObject.Destroy(this.sleepObject.gameObject);
				this.sleepObject = null;
			}
		}
	}


	//移動先のセルの取得
	private bool nextTarget(){
		//次の地点やルートの取得
		this.nextMapChip = getNextMapChip();
		
		//次の地点が無い場合は行動を終了する。
		if(this.nextMapChip == null) {
			// With the route empty, a queued off-screen target from addMapOffScreenPosition is
			// used once; its flag is cleared first, so the next empty route ends the move. A true
			// result means the unit is still moving. A false result means the state was set to
			// retreat (moveAfterTettai == 1) or wait.
			if(this.mapOffScreenMoveFlag) {
				this.mapOffScreenMoveFlag = false;
				setMovePositionAbsolutely(mapOffScreenPosition.x, mapOffScreenPosition.y);
				return true;
			} else {
				if(this.moveAfterTettai == 1) {
					setState (STATE_RETREAT);
				} else {
					setState (STATE_WAIT);
				}
				return false;
			}
		}
		
		//次の地点がある場合はマス移動開始
		setMove ();
		return true;
	}
	
	//実際の移動制御
	void setMove(){
		// Both deltas are current minus next, and map y grows negative downward, so a positive
		// positionY means the next cell is lower on screen. Example: now (0,-40), next (0,-80)
		// gives positionY 40, which is a vertical step with move_dir 0 and the front walk
		// animation. A tie, |dx| == |dy|, takes the horizontal branch.
		float positionX = nowMapChip.x - nextMapChip.x;
		float positionY = nowMapChip.y - nextMapChip.y;

		// １マスの移動でもXとYを同時に足して対角線の斜め移動するため第三の移動方法
		if(Mathf.Abs(positionX) < Mathf.Abs(positionY)) {
			// nextMapChip has already been taken off the route, so this peek returns the chip
			// after it. The unit turns toward that chip's x so it already faces the coming
			// sideways turn. If that chip has the same x, neither branch runs and rightFlag keeps
			// its old value. move_dir is overwritten just below in every case.
			MapChipObject map_chip_next_2 = getNextMapChip_2();
			if(map_chip_next_2 != null) {
				float positionXnext = map_chip_next_2.x - nextMapChip.x;
				if(positionXnext < 0) {
					move_dir = 2;
					rightFlag = false;
				} else if(0 < positionXnext) {
					move_dir = 3;
					rightFlag = true;
				}

				if(rightFlag) {
					// Negative x scale mirrors the unit to face right, and the HP gauge gets the
					// matching reversal flag. This pairing repeats wherever the facing changes.
					Util.set_scale(this.gameObject, - this.defaultScale, this.defaultScale);
					if(this.hpGauge != null) {
						this.hpGauge.setRevers(true);
					}
				} else {
					Util.set_scale(this.gameObject, this.defaultScale, this.defaultScale);
					if(this.hpGauge != null) {
						this.hpGauge.setRevers(false);
					}
				}
			}
			
			if(0 < positionY) {
				move_dir = 0;
				setAnimation(ANIME_WALK);
			} else {
				move_dir = 1;
				setAnimation(ANIME_WALK_BACK);
			}
		} else {
			// A positive positionX means the next cell lies to the left.
			if(0 < positionX) {
				move_dir = 2;
				rightFlag = false;
			} else {
				move_dir = 3;
				rightFlag = true;
			}

			if(rightFlag) {
				Util.set_scale(this.gameObject, - this.defaultScale, this.defaultScale);
				if(this.hpGauge != null) {
					this.hpGauge.setRevers(true);
				}
			} else {
				Util.set_scale(this.gameObject, this.defaultScale, this.defaultScale);
				if(this.hpGauge != null) {
					this.hpGauge.setRevers(false);
				}
			}

			setAnimation(ANIME_WALK);
		}
		checkMoveFlag = true;
	}

	// 指定位置に移動（演出）
	public void setMovePositionAbsolutely(float _x, float _y) {
		setMovePositionAbsolutelyBase(_x, _y);
		setState(STATE_WALK_FREE);
	}

	// 指定位置に移動（演出２）
	public void setMovePositionAbsolutely_2(int _x, int _y) {
		// Takes cell indices rather than pixels. Occupancy moves only when the cell is inside the
		// map; the y bound uses map[0].Count for every column. The walk still heads to
		// (_x*MAP_CHIP_SIZE, -_y*MAP_CHIP_SIZE) even when the cell is out of range.
		if(0 <= _x && _x < map.Count && 0 <= _y && _y < map[0].Count) {
			deleteUnitObject();
			setNowMapChip(map[_x][_y]);
			setUnitObject();
		}
		setMovePositionAbsolutelyBase(_x * DefineData.MAP_CHIP_SIZE, -_y * DefineData.MAP_CHIP_SIZE);
		setState(STATE_WALK_FREE_2);
	}

	/// <summary>
	/// Builds a step vector of length move_speed aimed at the target. Example: target 30 right and
	/// 40 up with move_speed 6 gives walkDisX 3.6 and walkDisY 4.8. That is mostly vertical and
	/// upward, so the back-walk animation plays, and walkDirX 1 mirrors the unit to face right.
	/// </summary>
	private void setMovePositionAbsolutelyBase(float _x, float _y) {
		walkTargetX = _x;
		walkTargetY = _y;

		float fX = walkTargetX - transform.localPosition.x;
		float fY = walkTargetY - transform.localPosition.y;
		float rad = Mathf.Atan2(fY, fX);
		walkDisX = Mathf.Cos(rad) * this.move_speed;
		walkDisY = Mathf.Sin(rad) * this.move_speed;

		// 傾きを見て縦方向のスライドが大きいかを見る
		bool backAnimationFlag = false;
		if(Mathf.Abs(walkDisX) < Mathf.Abs(walkDisY)) {
			backAnimationFlag = true;
		}

		// A pure vertical move (walkDisX 0) counts as leftward.
		if(0 < walkDisX) {
			this.walkDirX = 1;
			Util.set_scale(this.gameObject, - this.defaultScale, this.defaultScale);
			if(this.hpGauge != null) {
				this.hpGauge.setRevers(true);
			}
		} else {
			this.walkDirX = 2;
			Util.set_scale(this.gameObject, this.defaultScale, this.defaultScale);
			if(this.hpGauge != null) {
				this.hpGauge.setRevers(false);
			}
		}

		if(0 < walkDisY) {
			this.walkDirY = 1;
			if(backAnimationFlag) {
				setAnimation(ANIME_WALK_BACK);
			} else {
				setAnimation(ANIME_WALK);
			}
		} else {
			this.walkDirY = 2;
			setAnimation(ANIME_WALK);
		}
	}

	/// <summary>
	/// Asking for the current id does nothing. Otherwise the old anime object is hidden, the new
	/// one is shown, and playAnime is rebuilt from every animator under the unit, each given
	/// animeSpeed. The animators are then taken out of playback mode. Switching to ANIME_ID_NON
	/// only hides the old object and leaves playAnime as it was.
	/// </summary>
	private void setAnimation(int _animeId) {
		if(this.animeId == _animeId) {
			return;
		}
		// animeId indexes animeObject directly, so each id other than ANIME_ID_NON must lie inside
		// that array.
		if(this.animeId != ANIME_ID_NON && this.animeObject != null && this.animeObject[this.animeId] != null) {
			this.animeObject[this.animeId].SetActive (false);
		}
		this.animeId = _animeId;
		if(this.animeId != ANIME_ID_NON && this.animeObject != null && this.animeObject[this.animeId] != null) {
			this.animeObject[this.animeId].SetActive (true);
			
			if(this.playAnime != null) {
				this.playAnime.Clear();
				this.playAnime = null;
			}

			this.playAnime = new List<Animator>();
			searchAnimator(this.transform);

			animeResume();
		}
	}

	/// <summary>
	/// x and y hold the footprint's cell position, while the transform gets the size-corrected
	/// centre. The sorting order is recomputed because it is derived from x and y.
	/// </summary>
	public void setXY(float _x, float _y)
	{
		x = _x;
		y = _y;

		Vector3 pos = this.transform.localPosition;
		pos.x = getSizeHoseiX(x);
		pos.y = getSizeHoseiY(y);
		this.transform.localPosition = pos;

		// ユニットランクを意識するためにLayerの再設定
		setSortingOrder();
	}

	/// <summary>
	/// Unlike setXY, setY and move, this does not refresh the sorting order, so the order stays
	/// based on the old x until another call sets it.
	/// </summary>
	public void setX(float _x)
	{
		x = _x;
		Vector3 pos = this.transform.localPosition;
		pos.x = getSizeHoseiX(x);
		this.transform.localPosition = pos;
	}

	public void setY(float _y)
	{
		y = _y;
		Vector3 pos = this.transform.localPosition;
		pos.y = getSizeHoseiY(y);
		this.transform.localPosition = pos;

		// ユニットランクを意識するためにLayerの再設定
		setSortingOrder();
	}

	/// <summary>
	/// Relative version of setXY: the offset is added to the stored x and y before the size
	/// correction.
	/// </summary>
	public void move(float _x, float _y)
	{
		x += _x;
		y += _y;

		Vector3 pos = this.transform.localPosition;
		pos.x = getSizeHoseiX(x);
		pos.y = getSizeHoseiY(y);
		this.transform.localPosition = pos;

		// ユニットランクを意識するためにLayerの再設定
		setSortingOrder();
	}

	/// <summary>
	/// Lower on screen (more negative y) gives a larger order, so it draws in front. Example: x 80,
	/// y -120 facing right gives 120 + 2 = 122. Facing left gives (int)(120 + MAP_CHIP_SIZE) - 2.
	/// </summary>
	public void setSortingOrder() {
		// 右向きの場合はインデントの計算方法が違う
		if(this.rightFlag) {
			setSortingOrder((int) (-y) + (int)(x / 40));
		} else {
			setSortingOrder((int) (-y + DefineData.MAP_CHIP_SIZE) - (int)(x / 40));
		}
	}

	/// <summary>
	/// Only the change from layerNumberNow is applied, times 3, to every renderer in the three
	/// lists. This keeps the unit's internal stacking: going from 100 to 102 adds 6 to each order.
	/// layerNumberNow must track what was applied, so offsets such as layerUp survive later calls.
	/// </summary>
	public void setSortingOrder(int _layerNumber) {
		if(spriteRendererList == null) {
			return;
		}
		if(_layerNumber == layerNumberNow) {
			return;
		}
		int sub = _layerNumber - layerNumberNow;
		for(int i = 0; i < this.spriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.spriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + (sub * 3);
		}
		for(int i = 0; i < this.charaSpriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.charaSpriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + (sub * 3);
		}
		for(int i = 0; i < this.shadowSpriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.shadowSpriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + (sub * 3);
		}
		layerNumberNow = _layerNumber;
	}

	/// <summary>
	/// Enemy and other units face right by default; everyone else faces left.
	/// </summary>
	public void setDirectionDefault() {
		if(this.attribute == ATTRIBUTE_ENEMY ||
		   this.attribute == ATTRIBUTE_OTHER) {
			setDirectionRight();
		} else {
			setDirectionLeft();
		}
	}

	public void setDirectionLeft() {
		// rightFlag is set before setSortingOrder because that formula depends on the facing.
		this.rightFlag = false;
		setSortingOrder();
		Util.set_scale(this.gameObject, this.defaultScale, this.defaultScale);
		if(this.hpGauge != null) {
			this.hpGauge.setRevers(false);
		}
		// アイコン表示位置変更
		setParamIconPosition();
		setMarkIconPosition();
	}

	public void setDirectionRight() {
		// A true checkObject() keeps the current facing. setDirectionLeft has no such guard.
		if(this.checkObject()) { // オブジェクト上にいたら向きの変更禁止
			return;
		}
		this.rightFlag = true;
		setSortingOrder();
		Util.set_scale(this.gameObject, - this.defaultScale, this.defaultScale);
		if(this.hpGauge != null) {
			this.hpGauge.setRevers(true);
		}
		// アイコン表示位置変更
		setParamIconPosition();
		setMarkIconPosition();
	}

	/// <summary>
	/// The footprint covers cells px to px+sizeWidth-1 and py to py+sizeHeight-1. These indices are
	/// not bounds-checked, so a footprint past the map edge throws.
	/// </summary>
	public void setMapChipFlash(int _type, float _time) {
		if(nowMapChip != null) {
			// 位置を取得
			int px = nowMapChip.posX;
			int py = nowMapChip.posY;

			for(int i1 = 0; i1 < this.sizeWidth; i1++) {
				for(int i2 = 0; i2 < this.sizeHeight; i2++) {
					map[px + i1][py + i2].setActiveFlash(_type, _time);
				}
			}
		}
	}

	/// <summary>
	/// Turns the collider on for each footprint cell; nothing in this class turns it back off.
	/// </summary>
	public void setUnitMapChipCollider() {
		if(nowMapChip != null) {
			// 位置を取得
			int px = nowMapChip.posX;
			int py = nowMapChip.posY;

			for(int i1 = 0; i1 < this.sizeWidth; i1++) {
				for(int i2 = 0; i2 < this.sizeHeight; i2++) {
					map[px + i1][py + i2].setActiveCollider(true);
				}
			}
		}
	}

	public void initMapChip(List<List<MapChipObject>> _map, MapChipObject _obj) {
		// map must be assigned before setUnitObject, which returns without it.
		map = _map;
		setNowMapChip(_obj);
		setUnitObject();
		//キャラの座標をマップチップの座標に合わせる
		setXY(_obj.x, _obj.y);
	}

	public void setNowMapChip(MapChipObject _obj) {
		nowMapChip = _obj;
	}

	public MapChipObject getNowMapChip() {
		return nowMapChip;
	}

	private MapChipObject getNowMapChip_2() {
		// Rounds the current pixel position to the nearest cell. Example: x = 1.6*S gives
		// (2.1*S)/S truncated to 2. y = -2.4*S gives -(int)(-2.9) = 2. The result is null when map
		// is missing or the cell is outside it.
		int px = (int) ((transform.localPosition.x + (DefineData.MAP_CHIP_SIZE / 2f)) / DefineData.MAP_CHIP_SIZE);
		int py = - (int) ((transform.localPosition.y - (DefineData.MAP_CHIP_SIZE / 2f)) / DefineData.MAP_CHIP_SIZE);
		if(map != null && 0 <= px && px < map.Count && 0 <= py && py < map[0].Count) {
			return map[px][py];
		}
		return null;
	}

	public void addNextMapChip(MapChipObject _obj) {
		// The route is created lazily and filled at the tail. getNextMapChip takes from the head,
		// while getMoveEndMapChip and deleteMoveEndMapChip work on the tail.
		if(move_route == null) {
			move_route = new List<MapChipObject>();
		}

		move_route.Add (_obj);
	}

	public MapChipObject getMoveEndMapChip() {
		if(move_route == null || move_route.Count == 0) {
			return null;
		}
		return move_route[move_route.Count - 1];
	}

	public void deleteMoveEndMapChip() {
		if(move_route == null || move_route.Count == 0) {
			return;
		}
		move_route.RemoveAt(move_route.Count - 1);
	}

	// 移動経路クリア
	public void clearNextMapChip() {
		// The list is nulled after clearing; every reader here treats null the same as empty.
		if(move_route != null) {
			move_route.Clear();
			move_route = null;
		}
	}

	public MapChipObject getMapChipMoveEnd() {
		// With no route left, the chip being walked to is the end point. It may be null when no
		// move is in progress.
		if(move_route == null || move_route.Count == 0) {
			return nextMapChip;
		}
		return move_route[move_route.Count - 1];
	}

	public void setStartMapChip(MapChipObject _obj) {
		startMapChip = _obj;
	}

	public MapChipObject getStartMapChip() {
		return startMapChip;
	}

	//経路情報から次の地点の取得
	private MapChipObject getNextMapChip(){
		MapChipObject chip = null;
		// RemoveAt(0) shifts the whole list, so each step costs time linear in the route's
		// remaining length.
		if(move_route == null || move_route.Count == 0) {
			return chip;
		}

		chip = move_route[0];
		move_route.RemoveAt(0);

		return chip;
	}

	private MapChipObject getNextMapChip_2(){
		MapChipObject chip = null;
		if(move_route == null || move_route.Count == 0) {
			return chip;
		}

		// Peek only: unlike getNextMapChip, the chip stays on the route.
		chip = move_route[0];

		return chip;
	}

	// マップ画面外にスライドして移動
	public void addMapOffScreenPosition(int _x, int _y) {
		// Stored in pixels, with y negated like the map, and used only once the route runs out.
		mapOffScreenMoveFlag = true;
		mapOffScreenPosition = new Vector2(_x * DefineData.MAP_CHIP_SIZE, -_y * DefineData.MAP_CHIP_SIZE);
	}

	public void healing(int _heal) {
		// shortEffectHeal keeps the requested amount, not the clamped one: at 95/100 HP a heal of
		// 20 records 20 but raises HP only to 100.
		shortEffectHeal = _heal;
		this.hpNow += _heal;
		if(getParamHpMax() < this.hpNow) {
			this.hpNow = getParamHpMax();
		}
		if(this.hpGauge != null) {
			this.hpGauge.setHpTarget((float)this.hpNow / getParamHpMax());
		}
	}

	public void healing_2(int _healPar) {
		// Integer percent of max HP, rounded down: max 95 at 10% gives 950/100 = 9.
		shortEffectHeal = getParamHpMax() * _healPar / 100;
		this.hpNow += shortEffectHeal;
		if(getParamHpMax() < this.hpNow) {
			this.hpNow = getParamHpMax();
		}
		if(this.hpGauge != null) {
			this.hpGauge.setHpTarget((float)this.hpNow / getParamHpMax());
		}
	}

	// ダメージだけ
	public void damage(int _damage) {
		// HP is clamped to both ends, so a negative damage value also cannot push it above the
		// maximum.
		shortEffectDamage = _damage;
		this.hpNow -= _damage;
		if(this.hpNow < 0) {
			this.hpNow = 0;
		}
		if(getParamHpMax() < this.hpNow) {
			this.hpNow = getParamHpMax();
		}
		if(this.hpGauge != null) {
			this.hpGauge.setHpTarget((float)this.hpNow / getParamHpMax());
		}
	}

	//最大HPに対するダメージ％
	public void damage_2(int _damagePar,int minHp = 0) {
		// The floor is minHp and there is no upper clamp. Example: max 200, 30%, HP 50, minHp 1
		// gives 60 damage and HP 1. hpGauge is used here without a null check.
		shortEffectDamage = getParamHpMax() * _damagePar / 100;
		this.hpNow -= shortEffectDamage;
		if(this.hpNow < minHp) {
			this.hpNow = minHp;
		}
		this.hpGauge.setHpTarget((float)this.hpNow / getParamHpMax());
	}

	//異常状態回復
	void recoveryAbnormalState(){
		// Only poison is cleared; stan, dark and sleep are left as they are.
		setPoison(false);
	}
	
	//武器の修繕
	public void repairWeapon(int _par){
		// A negative index means no weapon is equipped. Otherwise _par percent of maxUseCounter is
		// added, capped at the maximum: max 30 at 50% adds 15.
		if(0 <= getEquipWeaponIndex()){
			ItemData item = getHandItem(getEquipWeaponIndex());
			item.number += weaponMasterData.maxUseCounter * _par / 100;
			if(weaponMasterData.maxUseCounter < item.number) {
				item.number = weaponMasterData.maxUseCounter;
			}
		}
	}
	//体力ゲージの減るアニメーションが終わったかチェック
	public bool checkHpGaugeFinish()
	{
		return this.hpGauge.checkHendouFinish();
	}

	// 死亡させる
	public void dead() {
		// 家なら住人ではないためおばあさん専用の死亡処理
		if(this.mapObject != null) {
			// A unit with a map object takes the house death state and returns before the fellow
			// check.
			setState(STATE_DEAD_HOUSE);
			return;
		}
		// 仲間かつフィールド
		if(this.fellowFlag && GlobalData.Get().gameModeType == 0) {
			// Fellows in game mode 0 get the second death state; everyone else gets the normal
			// one.
			setState(STATE_DEAD_2);
		} else {
			setState(STATE_DEAD);
		}
	}

	// 指定した速度に変更
	public void setMoveSpeed(int _par) {
		// Percent of a base of 6; the float maths keeps fractions, so 50 gives 3.0.
		move_speed = 6.0f * _par / 100;
	}
	
	public void setMoveSpeed_2(int _par){
		default_move_speed_2 = 6.0f * _par / 100;
		move_speed = default_move_speed_2;
	}
	
	// 指定した速度に変更
	public void setNowMoveSpeed(int _par) {
		// Scales now_move_speed, which nothing here changes, so clearNowMoveSpeed can restore it.
		move_speed = now_move_speed * _par / 100;
	}

	// もとに戻す
	public void clearNowMoveSpeed() {
		move_speed = now_move_speed;
	}

	public void cancelMove() {
		// 初期位置に戻す
		setXY(startMapChip.x, startMapChip.y);
		// startMapChip must be set. deleteUnitObject runs before nowMapChip switches back, so it
		// clears the cells the unit is leaving.
		deleteUnitObject();
		setNowMapChip(startMapChip);
		setUnitObject();

		// ドアが上にあったら閉じる処理
		MapObject map_obj = getNowMapChip().getMapObject();
		// A door on the start cell that is not open has openDoor(false) called on it and a close
		// reserved.
		if(map_obj != null && map_obj.checkDoor() && !map_obj.openDoorFlag) {
			map_obj.openDoor(false);
			map_obj.closeReserveFlag = true;
		}
	}

	public float getX() {
		return x;
	}
	public float getY() {
		return y;
	}

	//フィールド上での立ち位置を調整
	public float getSizeHoseiX(float _x) {
		// サイズが１の場合 0, 1の場合 20, 2の場合 40
		float hosei = _x + DefineData.MAP_CHIP_SIZE * (sizeWidth - 1) / 2f;
		// Shifts by MAP_CHIP_SIZE*(size-1)/2 to the footprint centre; for size 2 that is half a
		// cell. Y subtracts because map y grows negative downward.
		return hosei;
	}

	// Yの場合はマイナス値
	public float getSizeHoseiY(float _y) {
		// サイズが１の場合 0, 1の場合 -20, 2の場合 -40
		float hosei = _y - DefineData.MAP_CHIP_SIZE * (sizeHeight - 1) / 2f;
		return hosei;
	}

	/// <summary>
	/// Claims each footprint cell for this unit, replacing any unit recorded there.
	/// </summary>
	public void setUnitObject(){
		if(nowMapChip != null && map != null) {
			// 位置を取得
			int px = nowMapChip.posX;
			int py = nowMapChip.posY;

			for(int i1 = 0; i1 < this.sizeWidth; i1++) {
				for(int i2 = 0; i2 < this.sizeHeight; i2++) {
					map[px + i1][py + i2].setUnitObject(this);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears only the cells that still point to this unit, so another unit that has since taken a
	/// cell keeps it.
	/// </summary>
	public void deleteUnitObject(){
		if(nowMapChip != null && map != null){
			// 位置を取得
			int px = nowMapChip.posX;
			int py = nowMapChip.posY;

			for(int i1 = 0; i1 < this.sizeWidth; i1++) {
				for(int i2 = 0; i2 < this.sizeHeight; i2++) {
					if(map[px + i1][py + i2].getUnitObject() == this) {
						map[px + i1][py + i2].setUnitObject(null);
					}
				}
			}
		}
	}

	public void setMap(List<List<MapChipObject>> _map) {
		this.map = _map;
	}

	public void setUiActiveBattleIcon(UiActiveBattleIcon _uiActiveBattleIcon) {
		uiActiveBattleIcon = _uiActiveBattleIcon;
	}

	public UiActiveBattleIcon getUiActiveBattleIcon() {
		return uiActiveBattleIcon;
	}

	public void setStateUiActiveBattleIcon(int _state) {
		// uiActiveBattleIcon must have been set with setUiActiveBattleIcon first.
		uiActiveBattleIcon.setState(_state);
	}

	private void setLayer(Transform _t) {
		// Walks every descendant depth-first, moving each sprite renderer onto MAP_UNIT. It
		// appends without clearing, so calling it again adds the renderers a second time.
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setLayer(t);
			SpriteRenderer sprite_renderer = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(sprite_renderer != null) {
				this.spriteRendererList.Add(sprite_renderer);
				sprite_renderer.sortingLayerName = "MAP_UNIT";
			}
		}
	}

	public void setSortingLayer(string layerName = "MAP_UNIT")
	{
		foreach (var spriteRenderer in spriteRendererList)
		{
			spriteRenderer.sortingLayerName = layerName;
		}
		foreach (var spriteRenderer in charaSpriteRendererList)
		{
			spriteRenderer.sortingLayerName = layerName;
		}
		foreach (var spriteRenderer in shadowSpriteRendererList)
		{
			spriteRenderer.sortingLayerName = layerName;
		}
	}

	public void setLayer_2(int _layerId) {
		setLayer_2(this.transform, _layerId);
	}

	//階層の任意指定
	public void setLayer_2(Transform _t, int _layerId) {
		// Sets the Unity layer on all descendants but not on the root object.
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setLayer_2(t, _layerId);
			t.gameObject.layer = _layerId;
		}
	}

	// Layerを指定値プラス
	public void layerUp() {
		// layerNumberNow is left as it is, so setSortingOrder's difference-based shifts keep this
		// +100 offset.
		for(int i = 0; i < this.spriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.spriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + 100;
		}
		for(int i = 0; i < this.charaSpriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.charaSpriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + 100;
		}
		for(int i = 0; i < this.shadowSpriteRendererList.Count; i++) {
			SpriteRenderer sprite_renderer = this.shadowSpriteRendererList[i];
			sprite_renderer.sortingOrder = sprite_renderer.sortingOrder + 100;
		}
	}

	// 体力ゲージの描画非描画
	public void setHpGaugeDraw(bool _active) {
		if(this.hpGauge != null) {
			this.hpGauge.gameObject.SetActive(_active);
		}
	}

	// 影の描画非描画
	public void setShadowDraw(bool _active) {
		// Toggles every descendant named exactly "shadow" at any depth; inactive children are
		// still reached through GetChild.
		setShadowChild(this.transform, _active);
	}

	private void setShadowChild(Transform _t, bool _active) {
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setShadowChild(t, _active);
			if(t.name.CompareTo("shadow") == 0) {
				t.gameObject.SetActive(_active);
			}
		}
	}

	private void setCharaLayer() {
		// The first three animeName children feed the character list and the fourth feeds the
		// shadow list. Missing children are skipped. setAlpha(1) then resets defaultColor alpha
		// and puts the shadows at shadowAlpha.
		this.charaSpriteRendererList = new List<SpriteRenderer>();
		setCharaLayerChild(this.transform.FindChild(animeName[0]));
		setCharaLayerChild(this.transform.FindChild(animeName[1]));
		setCharaLayerChild(this.transform.FindChild(animeName[2]));
		this.shadowSpriteRendererList = new List<SpriteRenderer>();
		setShadowLayerChild(this.transform.FindChild(animeName[3]));
		setAlpha(1);
	}

	/// <summary>
	/// Only descendants are collected; a renderer on _t itself is not.
	/// </summary>
	private void setCharaLayerChild(Transform _t) {
		if(_t == null) {
			return;
		}
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setCharaLayerChild(t);
			SpriteRenderer sprite_renderer = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(sprite_renderer != null) {
				// レイヤー指定
				sprite_renderer.sortingLayerName = "MAP_UNIT";
				this.charaSpriteRendererList.Add(sprite_renderer);
			}
		}
	}

	private void setShadowLayerChild(Transform _t) {
		if(_t == null) {
			return;
		}
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			setShadowLayerChild(t);
			SpriteRenderer sprite_renderer = (SpriteRenderer)t.GetComponent("SpriteRenderer");
			if(sprite_renderer != null) {
				// レイヤー指定
				sprite_renderer.sortingLayerName = "MAP_UNIT";
				this.shadowSpriteRendererList.Add(sprite_renderer);
			}
		}
	}
	

	private void setCharaSprite(int _charaId, int _classId) {
		Sprite[] sprites = null;

		int chara_id = _charaId;
		int map_unit_id = _classId;
		// Class ids of 2000 and up load a sheet with no suffix; below that, enemies use "_r" and
		// others "_b". D4 pads ids to four digits: class 12 and chara 5 give
		// "mapUnitSprite_0012_0005_b" from "Sprites/MapUnit/MapUnit_0012".
		if(2000 <= map_unit_id) { // ゲストキャラチェック
			sprites = AssetBundleManager.instance.LoadSliceSprites("Sprites/MapUnit/MapUnit_" + map_unit_id.ToString("D4"), "mapUnitSprite_" + map_unit_id.ToString("D4") + "_" + chara_id.ToString("D4"), ".png");
		} else {
			if(attribute == UnitObject.ATTRIBUTE_ENEMY) {
				sprites = AssetBundleManager.instance.LoadSliceSprites("Sprites/MapUnit/MapUnit_" + map_unit_id.ToString("D4"), "mapUnitSprite_" + map_unit_id.ToString("D4") + "_" + chara_id.ToString("D4") + "_r", ".png");
			} else {
				sprites = AssetBundleManager.instance.LoadSliceSprites("Sprites/MapUnit/MapUnit_" + map_unit_id.ToString("D4"), "mapUnitSprite_" + map_unit_id.ToString("D4") + "_" + chara_id.ToString("D4") + "_b", ".png");
			}
		}

		if(sprites == null) {
			return;
		}
		
		// キャラの切り替え
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			// Each renderer is matched by name, using BattleUnitSpriteInfo.spriteName when that
			// component exists and the current sprite's name otherwise. It takes the first loaded
			// slice with the same name; renderers with no name or no match keep their sprite.
			for(int i2 = 0; i2 < sprites.Length; i2++) {
				string spriteName = string.Empty;
				if(this.charaSpriteRendererList[i1].GetComponent<BattleUnitSpriteInfo>()){
					spriteName = this.charaSpriteRendererList [i1].GetComponent<BattleUnitSpriteInfo> ().spriteName;
				}else if(this.charaSpriteRendererList [i1].sprite != null){
					spriteName = this.charaSpriteRendererList [i1].sprite.name;
				}
				if(!string.IsNullOrEmpty(spriteName) && spriteName.CompareTo(sprites[i2].name) == 0 ) {
					this.charaSpriteRendererList[i1].sprite = sprites[i2];
					break;
				}
			}
		}
		
		// 影の切り替え
		for(int i1 = 0; i1 < this.shadowSpriteRendererList.Count; i1++) {
			for(int i2 = 0; i2 < sprites.Length; i2++) {
				string spriteName = string.Empty;
				if(this.shadowSpriteRendererList[i1].GetComponent<BattleUnitSpriteInfo>()){
					spriteName =this.shadowSpriteRendererList[i1].GetComponent<BattleUnitSpriteInfo> ().spriteName;
				}else if(this.shadowSpriteRendererList[i1].sprite != null){
					spriteName = this.shadowSpriteRendererList[i1].sprite.name;
				}
				if(!string.IsNullOrEmpty(spriteName) && spriteName.CompareTo(sprites[i2].name) == 0 ) {
					this.shadowSpriteRendererList[i1].sprite = sprites[i2];
					break;
				}
			}
		}
	}

	//Animatorの検索
	void searchAnimator(Transform _t) {
		// Recursive collector for setAnimation; it gives each animator found the current
		// animeSpeed.
		for (int i = 0; i < _t.childCount; i++) {
			Transform t = _t.GetChild(i);
			searchAnimator(t);
			Animator animator = (Animator)t.GetComponent("Animator");
			if(animator != null) {
				animator.speed = animeSpeed;
				this.playAnime.Add(animator);
			}
		}
	}

	/// <summary>
	/// StopPlayback leaves the Animator's recorder playback mode so it runs normally again.
	/// animeStop enters that mode with StartPlayback, which holds each animator in place.
	/// </summary>
	public void animeResume() {
		if(this.playAnime != null) {
			for(int i = 0; i < this.playAnime.Count; i++) {
				this.playAnime[i].StopPlayback();
			}
		}
	}

	public void animeStop() {
		if(this.playAnime != null) {
			for(int i = 0; i < this.playAnime.Count; i++) {
				this.playAnime[i].StartPlayback();
			}
		}
	}
	
	public void setAnimeSpeed(float _speed) {
		// The speed is also stored so animators collected later by searchAnimator get it.
		this.animeSpeed = _speed;
		if(this.playAnime != null) {
			for(int i = 0; i < this.playAnime.Count; i++) {
				this.playAnime[i].speed = this.animeSpeed;
			}
		}
	}

	public void setColor(float _r, float _g, float _b) {
		// Touches only the character renderers, with alpha 1. defaultColor is unchanged, so
		// setDefaultColor can undo this.
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			this.charaSpriteRendererList[i1].color = new Color(_r, _g, _b);
		}
	}

	private void setAlpha(float _a) {
		// Shadows get _a times shadowAlpha: _a 1 with shadowAlpha 0.5 gives 0.5.
		defaultColor.a = _a;
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			Util.set_alpha(this.charaSpriteRendererList[i1], _a);
		}

		for(int i1 = 0; i1 < this.shadowSpriteRendererList.Count; i1++) {
			Util.set_alpha(this.shadowSpriteRendererList[i1], _a * shadowAlpha);
		}
	}

	public void setShadowAlpha() {
		for(int i1 = 0; i1 < this.shadowSpriteRendererList.Count; i1++) {
			Util.set_alpha(this.shadowSpriteRendererList[i1], this.defaultColor.a * shadowAlpha);
		}
	}

	public void setColorTween(float _r, float _g, float _b) {
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			// Always starts from white rather than the current colour, and defaultColor is not
			// updated.
			MyTween my_tween = MyTween.Add(this.charaSpriteRendererList[i1].gameObject, 1.0f, 0.0f, MyTween.Loop.ONCE).Color(new Color(1.0f, 1.0f, 1.0f), new Color(_r, _g, _b), null);
			this.myTweenList.Add(my_tween);
		}
	}

	// 通常の描画
	public void setDefaultColor() {
		// defaultColor alpha is scaled by shadowAlpha only for the shadow pass, then restored.
		float alpha = this.defaultColor.a;
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			this.charaSpriteRendererList[i1].color = this.defaultColor;
		}
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			this.charaSpriteRendererList[i1].color = this.defaultColor;
		}

		this.defaultColor.a *= shadowAlpha;
		for(int i1 = 0; i1 < this.shadowSpriteRendererList.Count; i1++) {
			this.shadowSpriteRendererList[i1].color = this.defaultColor;
		}

		this.defaultColor.a = alpha;
	}


	private void fadeOut() {
		// defaultColor alpha jumps to its end value at once while the tweens animate the
		// renderers.
		this.defaultColor.a = 0.0f;
		fade(0.5f, 0.0f, 1.0f, 0.0f);
	}

	private void fadeIn() {
		this.defaultColor.a = 1.0f;
		fade(0.5f, 0.0f, 0.0f, 1.0f);
	}

	private void fade(float _duration, float _delay, float _start, float _end) {
		defaultColor.a = _end;

		for(int i = 0; i < this.charaSpriteRendererList.Count; i++) {
			MyTween my_tween = MyTween.Add(this.charaSpriteRendererList[i].gameObject, _duration, _delay, MyTween.Loop.ONCE).Fade(_start, _end, null);
			this.myTweenList.Add(my_tween);
		}
		// 影
		for(int i = 0; i < this.shadowSpriteRendererList.Count; i++) {
			// Shadow fades are scaled by shadowAlpha, so fadeIn with shadowAlpha 0.5 takes a
			// shadow from 0 to 0.5.
			MyTween my_tween = MyTween.Add(this.shadowSpriteRendererList[i].gameObject, _duration, _delay, MyTween.Loop.ONCE).Fade(_start * shadowAlpha, _end * shadowAlpha, null);
			this.myTweenList.Add(my_tween);
		}
	}

	public void setColor_2(float _r, float _g, float _b) {
		// Sets all three lists, shadows included, to an opaque colour with no shadowAlpha scaling.
		for(int i1 = 0; i1 < this.spriteRendererList.Count; i1++) {
			this.spriteRendererList[i1].color = new Color(_r, _g, _b);
		}
		for(int i1 = 0; i1 < this.charaSpriteRendererList.Count; i1++) {
			this.charaSpriteRendererList[i1].color = new Color(_r, _g, _b);
		}
		for(int i1 = 0; i1 < this.shadowSpriteRendererList.Count; i1++) {
			this.shadowSpriteRendererList[i1].color = new Color(_r, _g, _b);
		}
	}
}

/*
 * Builds and runs the objects placed on map chips, such as magic circles, doors, chests, switches
 * and scenery, picked by an integer type id. CreateObject loads the prefab for that id, parents it
 * without changing its local transform, hands it the chip grid and calls Init. Init sets the
 * draw-order offset, the footprint in chips, the flags for each type and the sorting of the child
 * renderers, then places the object. A small state value records whether a child animation is
 * playing: the open, close and switch methods set it when they attach this object's animeEnd
 * callback, and checkAnimation reports it. Update finishes door closes that were put off and
 * replays water splashes. setMapObject and deleteMapObject write the object into every chip it
 * covers, or clear it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapObject : MonoBehaviour
{
	public class RankingNextStageData{
		public string stageId;
		public int lotValue;
		public int addLevel;
	}
	/// <summary>
	/// The state starts as STATE_NON, is STATE_WAIT_ANIME while a hooked child animation runs, and
	/// becomes STATE_WAIT once animeEnd fires.
	/// </summary>
	private const int STATE_NON = 0;
	private const int STATE_WAIT = 1;
	private const int STATE_WAIT_ANIME = 2;
	
	/// <summary>
	/// These ids are indexes into prefabName, so their order must match that array.
	/// </summary>
	public const int TYPE_ID_MAGICCIRCLE		= 0;
	public const int TYPE_ID_FIRE				= 1;
	public const int TYPE_ID_BONE				= 2;
	public const int TYPE_ID_TREASUREBOX		= 3;
	public const int TYPE_ID_TREASUREBOX_2		= 4;
	public const int TYPE_ID_DORPITEM			= 5;
	public const int TYPE_ID_SWITCH				= 6;
	public const int TYPE_ID_STEP_DOWN			= 7;
	public const int TYPE_ID_STEP_UP			= 8;
	public const int TYPE_ID_KOKE_BIG			= 9;
	public const int TYPE_ID_KOKE_SMALL			= 10;
	public const int TYPE_ID_POP_MONSTER_BIG_3x3= 11;
	public const int TYPE_ID_DOOR_1				= 12;
	public const int TYPE_ID_DOOR_2				= 13;
	public const int TYPE_ID_DOOR_3				= 14;
	public const int TYPE_ID_HOUSE_1			= 15;
	public const int TYPE_ID_HOUSE_1_night		= 16;
	public const int TYPE_ID_HOUSE_2			= 17;
	public const int TYPE_ID_HOUSE_2_night		= 18;
	public const int TYPE_ID_MAGICCIRCLE_GUARD	= 19;
	public const int TYPE_ID_TREASUREBOX_3		= 20;
	public const int TYPE_ID_ROCK				= 21;
	public const int TYPE_ID_BARREL				= 22;
	public const int TYPE_ID_MACHINE			= 23;
	public const int TYPE_ID_GOAL				= 24;
	public const int TYPE_ID_WATER_SPLASH		= 25;
	public const int TYPE_ID_WATER_SPLASH_NIGHT = 26;
	public const int TYPE_ID_NEXT				= 27;
	public const int TYPE_ID_GRAVE				= 28;
	public const int TYPE_ID_ENEMY_GOAL			= 29;
	public const int TYPE_ID_POP_MONSTER		= 30;
	public const int TYPE_ID_MAGICCIRCLE_REPAIR	= 31;
	public const int TYPE_ID_THRONE				= 32;
	public const int TYPE_ID_POP_MONSTER_BIG_2x2= 33;
	public const int TYPE_ID_POP_MONSTER_BIG_4x4= 34;
	public const int TYPE_ID_MAGICCIRCLE_BIG_2x2= 35;
	public const int TYPE_ID_MAGICCIRCLE_BIG_3x3= 36;
	public const int TYPE_ID_MAGICCIRCLE_GUARD_BIG_2x2= 37;
	public const int TYPE_ID_MAGICCIRCLE_GUARD_BIG_3x3= 38;
	public const int TYPE_ID_MAGICCIRCLE_REPAIR_BIG_2x2= 39;
	public const int TYPE_ID_MAGICCIRCLE_REPAIR_BIG_3x3= 40;
	public const int TYPE_ID_MAGICCIRCLE_WARP	  = 41;


	/// <summary>
	/// Indexed directly by typeId in CreateObject. A new id needs an entry at the same position, or
	/// the lookup throws IndexOutOfRangeException. Several ids share one prefab and differ only by
	/// the scale and footprint that Init sets.
	/// </summary>
	private static string[] prefabName = {
		"map_obj_magiccircle",			//TYPE_ID_MAGICCIRCLE		= 0;
		"map_obj_fire",					//TYPE_ID_FIRE				= 1;
		"map_obj_crystalSkull",			//TYPE_ID_BONE				= 2;
		"map_obj_treasurebox",			//TYPE_ID_TREASUREBOX		= 3;
		"map_obj_treasurebox_2",		//TYPE_ID_TREASUREBOX_2		= 4;
		"map_obj_dorpitem",				//TYPE_ID_DORPITEM			= 5;
		"map_obj_switch",				//TYPE_ID_SWITCH			= 6;
		"map_obj_stepDown",				//TYPE_ID_STEP_DOWN			= 7;
		"map_obj_stepUp",				//TYPE_ID_STEP_UP			= 8;
		"map_kokebright_0",			//TYPE_ID_KOKE_BIG			= 9;
		"map_kokebright_1",			//TYPE_ID_KOKE_SMALL		= 10;
		"map_obj_magiccicle_monster",	//TYPE_ID_POP_MONSTER_BIG_3x3= 11;
		"map_obj_door_1",				//TYPE_ID_DOOR_1				= 12;
		"map_obj_door_2",				//TYPE_ID_DOOR_2				= 13;
		"map_obj_door_3",				//TYPE_ID_DOOR_3				= 14;
		"map_obj_house_1",				//TYPE_ID_HOUSE_1			= 15;
		"map_obj_house_1_night",		//TYPE_ID_HOUSE_1_night		= 16;
		"map_obj_house_broken",			//TYPE_ID_HOUSE_2			= 17;
		"map_obj_house_broken_night",	//TYPE_ID_HOUSE_2_night		= 18;
		"map_obj_magiccircle_guard",	//TYPE_ID_MAGICCIRCLE_GUARD	= 19;
		"map_obj_treasurebox_3",		//TYPE_ID_TREASUREBOX_3		= 20;
		"map_obj_rock",					//TYPE_ID_ROCK				= 21;
		"map_obj_barrel",				//TYPE_ID_BARREL			= 22;
		"map_obj_machine",				//TYPE_ID_MACHINE			= 23;
		"map_obj_magiccircle_goal",		//TYPE_ID_GOAL				= 24;
		"map_obj_splash",				//TYPE_ID_WATER_SPLASH		= 25;
		"map_obj_splash_night",			//TYPE_ID_WATER_SPLASH_NIGHT= 26;
		"map_obj_magiccircle_next",		//TYPE_ID_NEXT				= 27;
		"map_obj_grave",				//TYPE_ID_GRAVE				= 28;
		"map_obj_magiccicle_enemygoal",	//TYPE_ID_ENEMY_GOAL		= 29;
		"map_obj_magiccicle_monster",	//TYPE_ID_POP_MONSTER		= 30;
		"map_obj_magiccicle_repair",	//TYPE_ID_MAGICCIRCLE_REPAIR= 31;
		"map_obj_throne",				//TYPE_ID_THRONE			= 32;
		"map_obj_magiccicle_monster",	//TYPE_ID_POP_MONSTER_BIG_2x2= 33;
		"map_obj_magiccicle_monster",	//TYPE_ID_POP_MONSTER_BIG_4x4= 34;
		"map_obj_magiccircle",			//TYPE_ID_MAGICCIRCLE_BIG_2x2= 35;
		"map_obj_magiccircle",			//TYPE_ID_MAGICCIRCLE_BIG_3x3= 36;
		"map_obj_magiccircle_guard",	//TYPE_ID_MAGICCIRCLE_GUARD_BIG_2x2= 37;
		"map_obj_magiccircle_guard",	//TYPE_ID_MAGICCIRCLE_GUARD_BIG_3x3= 38;
		"map_obj_magiccicle_repair",	//TYPE_ID_MAGICCIRCLE_REPAIR_BIG_2x2= 39;
		"map_obj_magiccicle_repair",	//TYPE_ID_MAGICCIRCLE_REPAIR_BIG_3x3= 40;
		"map_obj_warp"					//TYPE_ID_MAGICCIRCLE_WARP	  = 41;
	};

	/// <summary>
	/// Init gives HEAL, GUARD or REPAIR to the matching magic-circle ids; all other ids keep NON.
	/// </summary>
	public const int ON_SPECIAL_EFFECT_TYPE_NON 	= 0;
	public const int ON_SPECIAL_EFFECT_TYPE_HEAL	= 1;
	public const int ON_SPECIAL_EFFECT_TYPE_GUARD	= 2;
	public const int ON_SPECIAL_EFFECT_TYPE_REPAIR	= 3;
	private int state = STATE_NON;
	public int typeId;
	public int onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_NON;


	/// <summary>
	/// Added to every child renderer's sortingOrder by setLayer, on top of the prefab's own values.
	/// </summary>
	public	int layerNumber = 0;

	public	int mapObjectId;
	public	int	treasureId = -1;	//あればランカーからとる

	/// <summary>
	/// Unadjusted chip position; the transform gets it shifted by getSizeHoseiX and getSizeHoseiY.
	/// </summary>
	private float x;
	private float y;
	/// <summary>
	/// Footprint in chips. It is used for centering in setXY and for the cells written by
	/// setMapObject.
	/// </summary>
	private int sizeWidth;
	private int sizeHeight;

	/// <summary>
	/// Chip grid indexed [x][y]; CreateObject assigns it before Init.
	/// </summary>
	private List<List<MapChipObject>> map;
	
	private WaitTimeObject waitTime;
	
	/// <summary>
	/// One flag with three uses: a door is open, a chest has been opened, or a switch is on.
	/// checkOpenDoor returns it.
	/// </summary>
	public	bool openDoorFlag = false;

	public	int chestType = 0;

	/// <summary>
	/// Doors switch this with their state: openDoor sets it true, and closeDoor sets it false once
	/// the close is not deferred.
	/// </summary>
	public	bool moveFlag = false;			//移動可用チェスト 開け閉め可能チェストはfalse などなど
	/// <summary>
	/// Set by closeDoor while a unit stands on the anchor chip; Update completes the close when the
	/// chip is empty.
	/// </summary>
	public	bool closeReserveFlag = false;
	
	/// <summary>
	/// Anchor chip, set from outside. Its posX and posY are the lowest indexes of the footprint.
	/// </summary>
	private MapChipObject       mapChipObject = null;
	/// <summary>
	/// Only the SpriteRenderers found by setLayer; setAlpha, the fades and setSortingOrder work on
	/// this list.
	/// </summary>
	private List<SpriteRenderer> spriteRendererList;

	private string layerName;
	public	int layerId;

	
	private bool splashAnimeFlag = false;
	private GameObject targetAnimeObject;
	
	public	List<RankingNextStageData> rankingNextStageData;

	void Start()
	{

	}
	
	/// <summary>
	/// The order matters here. The type branch must finish before setLayer reads layerNumber, and
	/// before setXY reads sizeWidth and sizeHeight. The position sets the base order, so rows
	/// further down, with more negative y, draw in front. For example, x=80 and y=-120 give
	/// (120+2)×3 = 366; adding _layerNumber 0 and then -1001 for a plain magic circle gives -635.
	/// Neighbouring chips differ by 3 or 9 in order. Ids that match no branch keep the defaults:
	/// size 1×1, the position order and moveFlag false.
	/// </summary>
	private void Init( int _id , float _x,float _y,string _layerName,int _layerId, int _layerNumber){
		
		layerName = _layerName;
		layerId = _layerId;
		
		x = _x;
		y = _y;

		sizeWidth = 1;
		sizeHeight = 1;

		layerNumber = (-(int)y + (int)(x/40f))*3;
		
		layerNumber += _layerNumber;

		if(_id == TYPE_ID_MAGICCIRCLE){

			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_HEAL;
			layerNumber -= 1001;

			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_GUARD){
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_GUARD;
			layerNumber -= 1001;

			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_REPAIR){
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_REPAIR;
			layerNumber -= 1001;

			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_WARP){
			
			layerNumber -= 1001;
			
			moveFlag = true;
		}else if(_id == TYPE_ID_GOAL){
			layerNumber -= 1001;
			
			moveFlag = true;
		}else if(_id == TYPE_ID_FIRE){
			
			layerNumber += 50;
			moveFlag = false;
		}else if(_id == TYPE_ID_BONE){
			
			layerNumber -= 1000;
			moveFlag = false;
		}else if(_id == TYPE_ID_TREASUREBOX || _id == TYPE_ID_TREASUREBOX_2 || _id == TYPE_ID_TREASUREBOX_3){
			layerNumber += 50;
			openDoorFlag = false;
			moveFlag = false;
		}else if(_id == TYPE_ID_DORPITEM){
			
			layerNumber += 50;
			moveFlag = true;
		}else if(_id == TYPE_ID_DOOR_1 || _id == TYPE_ID_DOOR_2 || _id == TYPE_ID_DOOR_3){
			layerNumber += 50;
			openDoorFlag = false;
			moveFlag = false;
		}else if(_id == TYPE_ID_STEP_DOWN || _id == TYPE_ID_STEP_UP){
			// An absolute value that drops the position order and _layerNumber.
			layerNumber = -1000;//常に１番下
			moveFlag = true;
		}else if(_id == TYPE_ID_KOKE_BIG || _id == TYPE_ID_KOKE_SMALL){
			layerNumber -= 1000;
			moveFlag = true;
		}else if(_id == TYPE_ID_POP_MONSTER_BIG_3x3){
			layerNumber -= 1000;//敵の下にあるように
			
			// Unlike the 2x2 and 4x4 variants, the footprint stays 1×1, so there is no centering
			// shift and only the anchor chip is registered.
			Util.set_scale(gameObject,3,3);
			
			moveFlag = true;
		}else if(_id == TYPE_ID_POP_MONSTER_BIG_2x2){
			layerNumber -= 1000;//敵の下にあるように
			
			Util.set_scale(gameObject,2,2);
			sizeWidth = 2;
			sizeHeight = 2;
			moveFlag = true;
		}else if(_id == TYPE_ID_POP_MONSTER_BIG_4x4){
			layerNumber -= 1000;//敵の下にあるように
			
			Util.set_scale(gameObject,4,4);
			sizeWidth = 4;
			sizeHeight = 4;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_BIG_2x2){
			layerNumber -= 1000;//敵の下にあるように
			Util.set_scale(gameObject,2,2);
			sizeWidth = 2;
			sizeHeight = 2;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_HEAL;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_BIG_3x3){
			layerNumber -= 1000;//敵の下にあるように
			// Drawn at 2.8 times scale while it covers 3×3 chips.
			Util.set_scale(gameObject,2.8f,2.8f);
			sizeWidth = 3;
			sizeHeight = 3;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_HEAL;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_GUARD_BIG_2x2){
			Util.set_scale(gameObject,2,2);
			sizeWidth = 2;
			sizeHeight = 2;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_GUARD;
			layerNumber -= 1001;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_GUARD_BIG_3x3){
			Util.set_scale(gameObject,2.8f,2.8f);
			sizeWidth = 3;
			sizeHeight = 3;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_GUARD;
			layerNumber -= 1001;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_REPAIR_BIG_2x2){
			Util.set_scale(gameObject,2,2);
			sizeWidth = 2;
			sizeHeight = 2;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_REPAIR;
			layerNumber -= 1001;
			moveFlag = true;
		}else if(_id == TYPE_ID_MAGICCIRCLE_REPAIR_BIG_3x3){
			Util.set_scale(gameObject,2.8f,2.8f);
			sizeWidth = 3;
			sizeHeight = 3;
			
			onSpecialEffectType = ON_SPECIAL_EFFECT_TYPE_REPAIR;
			layerNumber -= 1001;
			moveFlag = true;
		}else if(_id == TYPE_ID_HOUSE_1){

			// The four house variants change only the footprint, not the draw order.
			sizeWidth = 3;
			sizeHeight = 3;
			moveFlag = false;
		}else if(_id == TYPE_ID_HOUSE_1_night){
			sizeWidth = 3;
			sizeHeight = 3;
			moveFlag = false;
		}else if(_id == TYPE_ID_HOUSE_2){
			
			sizeWidth = 3;
			sizeHeight = 3;	
			moveFlag = false;
		}else if(_id == TYPE_ID_HOUSE_2_night){
			sizeWidth = 3;
			sizeHeight = 3;		
			moveFlag = false;
		}else if(_id == TYPE_ID_ROCK || _id == TYPE_ID_BARREL || _id == TYPE_ID_MACHINE || _id == TYPE_ID_GRAVE){
			layerNumber += 50;
			
			moveFlag = false;
		}else if(_id == TYPE_ID_WATER_SPLASH || _id == TYPE_ID_WATER_SPLASH_NIGHT){
			layerNumber -= 1000;
			
			// The splash object replays its own animation through the timer set next.
			targetAnimeObject = gameObject;
			setSplashAnime();
			moveFlag = true;
		}else if(_id == TYPE_ID_NEXT || _id == TYPE_ID_ENEMY_GOAL || _id == TYPE_ID_POP_MONSTER){
			
			layerNumber -= 1001;
			moveFlag = true;
		}else if(_id == TYPE_ID_THRONE){
			
			layerNumber -= 1000;
			moveFlag = false;
		}

		// These assignments come after the branch, so they override anything it set: openDoorFlag
		// is always false after Init, and treasureId is -1.
		typeId = _id;

		// A new list on each Init, so a repeated Init doesn't keep old entries.
		spriteRendererList = new List<SpriteRenderer>();
		setLayer(transform);

		treasureId = -1;

		openDoorFlag = false;
		
		setXY(x , y);
	}

	private void Update()
	{
		// Once the anchor chip has no unit, closeDoor finds nothing in the way and closes. The
		// flag is cleared after the call.
		if(closeReserveFlag && mapChipObject != null && mapChipObject.getUnitObject() == null){
			closeDoor();
			closeReserveFlag = false;
		}
		// When the random wait ends, the object is turned off and on to restart its animation, and
		// a new wait is started.
		if(splashAnimeFlag && waitTime.checkWaitTime()){
			if(targetAnimeObject.activeSelf){
				targetAnimeObject.SetActive(false);
			}
			targetAnimeObject.SetActive(true);
			
			setSplashAnime();
		}
	}
	
	private void setState( int _state){
		
		state = _state;
		
	}
	
	public static MapObject CreateObject(GameObject _parent ,int _id, float _x , float _y , List<List<MapChipObject>> _map ){
		// Uses the "MAP_UNIT" sorting layer, layerId -1 (GameObject layers left alone) and no
		// extra order offset.
		return CreateObject(_parent,_id,_x,_y,"MAP_UNIT",-1,0,_map);
	}

	public static MapObject CreateObject(GameObject _parent ,int _id, float _x , float _y , string _layerName , int _layerId, int _layerNumber , List<List<MapChipObject>> _map ){
		
		// The object is created at z -1 with the parent's local rotation. prefabName[_id] must
		// name a prefab under Resources/Prefabs/MapObject, and it must carry a MapObject
		// component.
		GameObject gObj = (GameObject)Instantiate(Resources.Load("Prefabs/MapObject/" + prefabName[ _id ] ), new Vector3(_x ,_y , -1),_parent.transform.localRotation);
		
		// Setting transform.parent keeps world values, so the prefab's local position, rotation
		// and scale are saved here and written back after parenting. setXY in Init then replaces x
		// and y.
		Vector3 fitPos   = gObj.transform.localPosition;
		Quaternion fitRot   = gObj.transform.localRotation;
		Vector3 fitScale = gObj.transform.localScale;
		gObj.transform.parent = _parent.transform;
		gObj.transform.localPosition = fitPos;
		gObj.transform.localRotation = fitRot;
		gObj.transform.localScale    = fitScale;
		
		MapObject script = (MapObject)gObj.GetComponent("MapObject");
		script.map         = _map;
		
		script.Init(_id ,_x,_y,_layerName,_layerId,_layerNumber );
		
		return script;
		
	}
	
	private void setLayer(Transform _t)
	{

		// Recurses over descendants only, not the root. Adding layerNumber to each renderer's own
		// sortingOrder keeps the order among a prefab's parts.
		for(int i=0;i<_t.childCount;i++){
			Transform childTransform = _t.GetChild(i);

			// A negative layerId, as in the default overload, leaves GameObject layers unchanged.
			if(0 <= layerId){
				childTransform.gameObject.layer = layerId;
			}

			setLayer(childTransform);

			SpriteRenderer sprite = (SpriteRenderer)childTransform.GetComponent("SpriteRenderer"); 
			if(sprite != null){
				spriteRendererList.Add(sprite);
				sprite.sortingLayerName = layerName;
				sprite.sortingOrder += layerNumber;
			}
			
			ParticleRenderer particle = (ParticleRenderer)childTransform.GetComponent("ParticleRenderer"); 
			if(particle != null){
				particle.sortingLayerName = layerName;
				particle.sortingOrder += layerNumber;
			}
			
			MeshRenderer mesh = (MeshRenderer)childTransform.GetComponent("MeshRenderer"); 
			if(mesh != null){
				mesh.sortingLayerName = layerName;
				mesh.sortingOrder += layerNumber;
			}
			
			ParticleSystemRenderer particleSystem = (ParticleSystemRenderer)childTransform.GetComponent("ParticleSystemRenderer"); 
			if(particleSystem != null){
				particleSystem.sortingLayerName = layerName;
				particleSystem.sortingOrder += layerNumber;
			}

			
		}

	}

	/// <summary>
	/// Adds to the current order rather than setting it, so repeated calls add up. Only sprites are
	/// affected.
	/// </summary>
	public void setSortingOrder(int _order){
				
		for(int i=0;i<spriteRendererList.Count;i++){
			SpriteRenderer sp = spriteRendererList[i];
			sp.sortingOrder += _order;
		}
	}

	public void setAlpha(float _alpha){
		for(int i=0;i<spriteRendererList.Count;i++){
			Util.set_alpha(spriteRendererList[i],_alpha);
		}
	}

	/// <summary>
	/// Starts a 0.3 s tween from transparent to opaque on each sprite after the delay; fadeOut runs
	/// the same in reverse.
	/// </summary>
	public void fadeIn(float _delayTime ){
		
		for(int i=0;i<spriteRendererList.Count;i++){
			MyTween.Add(spriteRendererList[i].gameObject, 0.3f,_delayTime,MyTween.Loop.ONCE ).Fade(0.0f, 1.0f);
		}
		
	}
	
	public void fadeOut(float _delayTime ){
		
		for(int i=0;i<spriteRendererList.Count;i++){
			MyTween.Add(spriteRendererList[i].gameObject, 0.3f,_delayTime,MyTween.Loop.ONCE ).Fade(1.0f, 0.0f);
		}
		
	}


	public int getTypeId(){return typeId;}
	public void setMapObjectId(int _mapObjectId){mapObjectId = _mapObjectId;}
	public int getMapObjectId(){return mapObjectId;}
	public void setMapChipObject(MapChipObject _mapChipObject){mapChipObject = _mapChipObject;}
	public MapChipObject getMapChipObject(){return mapChipObject;}

	/// <summary>
	/// Callers poll this; it stays true until the animation listener calls animeEnd.
	/// </summary>
	public bool checkAnimation(){
		
		if(state == STATE_WAIT_ANIME){
			return true;
		}
		return false;
	}
	
	public void animeEnd(){
		setState(STATE_WAIT);
	}
	
	public bool checkChest(){
		if(typeId == TYPE_ID_TREASUREBOX || typeId ==TYPE_ID_TREASUREBOX_2 || typeId ==TYPE_ID_TREASUREBOX_3){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Ids other than the three chest types are ignored. The chest needs a child "close", plus
	/// "close_open" when animated or "open" when not. If "close_open" has no
	/// AnimationEventListener, the state is not set, so checkAnimation reports false at once.
	/// </summary>
	public void openChest(bool _animeFlag = true){
		
		if(typeId == TYPE_ID_TREASUREBOX || typeId == TYPE_ID_TREASUREBOX_2 || typeId == TYPE_ID_TREASUREBOX_3){
			openDoorFlag = true;
			
			// The first open turns 0 into 2; any other starting value becomes 3.
			if(chestType == 0){
				chestType = 2;
			}else{
				chestType = 3;
			}
			
			GameObject close = transform.FindChild("close").gameObject;
			close.SetActive(false);
			if(_animeFlag){
				if(GlobalData.Get().soundManager != null){
					GlobalData.Get().soundManager.playSe(SoundManager.SE_TREASURE_CHEST_OPEN, 0, 0,1,0,0);				
				}
				
				GameObject openClose = transform.FindChild("close_open").gameObject;
				openClose.SetActive(true);
				AnimationEventListener script = (AnimationEventListener)openClose.GetComponent("AnimationEventListener");
				if(script != null){
					// Replaces any earlier delegate, so only this object's animeEnd runs when the
					// clip ends.
					script.animeEnd = new AnimationEventListener.AnimeEnd(this.animeEnd);
					
					setState(STATE_WAIT_ANIME);
				}
			}else{
				GameObject open = transform.FindChild("open").gameObject;
				open.SetActive(true);
			}
		}
		
	}
	
	public bool checkDoor(){
		if(typeId == TYPE_ID_DOOR_1 || typeId ==TYPE_ID_DOOR_2 || typeId ==TYPE_ID_DOOR_3){
			return true;
		}
		return false;
	}
	
	public bool checkSwitch(){
		if(typeId == TYPE_ID_SWITCH){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// There is no typeId check, so the object must have the children "off", "on", "on_off" and
	/// "off_on". In each branch exactly one of them is left active: the transition clip when
	/// animated, or the final pose when not.
	/// </summary>
	public void setSwitch(bool _switch, bool _animeFlag = true){
		
		openDoorFlag = _switch;
		
		GameObject off = transform.FindChild("off").gameObject;
		GameObject on = transform.FindChild("on").gameObject;
		GameObject onOff = transform.FindChild("on_off").gameObject;
		GameObject offOn = transform.FindChild("off_on").gameObject;
		
		if(_switch){  
			if( _animeFlag){
				if(GlobalData.Get().soundManager != null){
					GlobalData.Get().soundManager.playSe(SoundManager.SE_LEVER, 0, 0,1,0,0);				
				}
				off.SetActive(false);
				on.SetActive(false);
				onOff.SetActive(false);
				offOn.SetActive(true);
				AnimationEventListener script = (AnimationEventListener)offOn.GetComponent("AnimationEventListener");
				if(script != null){
					script.animeEnd = new AnimationEventListener.AnimeEnd(this.animeEnd);
					
					setState(STATE_WAIT_ANIME);
				}
				
				Animator ani = offOn.GetComponent<Animator>();
				if(ani != null){
					// The clip plays at the current game speed.
					ani.speed = GlobalData.Get().gameSpeed;
				}
			}else{
				off.SetActive(false);
				on.SetActive(true);
				onOff.SetActive(false);
				offOn.SetActive(false);
			}
		}else{
			if( _animeFlag ){
				if(GlobalData.Get().soundManager != null){
					GlobalData.Get().soundManager.playSe(SoundManager.SE_LEVER, 0, 0,1,0,0);				
				}
				off.SetActive(false);
				on.SetActive(false);
				onOff.SetActive(true);
				offOn.SetActive(false);
				AnimationEventListener script = (AnimationEventListener)onOff.GetComponent("AnimationEventListener");
				if(script != null){
					script.animeEnd = new AnimationEventListener.AnimeEnd(this.animeEnd);
					
					setState(STATE_WAIT_ANIME);
				}
				Animator ani = onOff.GetComponent<Animator>();
				if(ani != null){
					ani.speed = GlobalData.Get().gameSpeed;
				}
			}else{
				off.SetActive(true);
				on.SetActive(false);
				onOff.SetActive(false);
				offOn.SetActive(false);
			}
		}
		
	}
	
	/// <summary>
	/// Ids other than the three door types are ignored. Opening makes the door passable and cancels
	/// a pending close.
	/// </summary>
	public void openDoor(bool _animeFlag = true){
		
		if(typeId == TYPE_ID_DOOR_1 || typeId == TYPE_ID_DOOR_2 || typeId == TYPE_ID_DOOR_3){
			openDoorFlag = true;
			moveFlag = true;
			closeReserveFlag = false;
			
			GameObject open = transform.FindChild("open").gameObject;
			GameObject close = transform.FindChild("close").gameObject;
			GameObject openClose = transform.FindChild("open_close").gameObject;
			GameObject closeOpen = transform.FindChild("close_open").gameObject;
			
			if( _animeFlag ){
				if(GlobalData.Get().soundManager != null){
					GlobalData.Get().soundManager.playSe(SoundManager.SE_OPEN_DOOR, 0, 0,1,0,0);				
				}
				open.SetActive(false);
				close.SetActive(false);
				openClose.SetActive(false);
				closeOpen.SetActive(true);
				AnimationEventListener script = (AnimationEventListener)closeOpen.GetComponent("AnimationEventListener");
				if(script != null){
					script.animeEnd = new AnimationEventListener.AnimeEnd(this.animeEnd);
					
					setState(STATE_WAIT_ANIME);
				}
				Animator ani = closeOpen.GetComponent<Animator>();
				if(ani != null){
					ani.speed = GlobalData.Get().gameSpeed;
				}
			}else{
				open.SetActive(true);
				close.SetActive(false);
				openClose.SetActive(false);
				closeOpen.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Ids other than the three door types are ignored. openDoorFlag drops at once, but while a
	/// unit stands on the anchor chip, the visuals and moveFlag wait for Update. ret is never
	/// changed, so the call returns false on every path.
	/// </summary>
	public bool closeDoor(bool _animeFlag = true){
		bool ret = false;
		if(typeId == TYPE_ID_DOOR_1 || typeId == TYPE_ID_DOOR_2 || typeId == TYPE_ID_DOOR_3){
			openDoorFlag = false;
			if(mapChipObject != null && mapChipObject.getUnitObject() != null){
				closeReserveFlag = true;
			}else{
				moveFlag = false;
				GameObject open = transform.FindChild("open").gameObject;
				GameObject close = transform.FindChild("close").gameObject;
				GameObject openClose = transform.FindChild("open_close").gameObject;
				GameObject closeOpen = transform.FindChild("close_open").gameObject;
				
				if( _animeFlag ){
					if(GlobalData.Get().soundManager != null){
						GlobalData.Get().soundManager.playSe(SoundManager.SE_CLOSE_DOOR, 0, 0,1,0,0);				
					}
					open.SetActive(false);
					close.SetActive(false);
					openClose.SetActive(true);
					closeOpen.SetActive(false);
					AnimationEventListener script = (AnimationEventListener)openClose.GetComponent("AnimationEventListener");
					if(script != null){
						script.animeEnd = new AnimationEventListener.AnimeEnd(this.animeEnd);
						
						setState(STATE_WAIT_ANIME);
					}
					Animator ani = openClose.GetComponent<Animator>();
					if(ani != null){
						ani.speed = GlobalData.Get().gameSpeed;
					}
				}else{
					open.SetActive(false);
					close.SetActive(true);
					openClose.SetActive(false);
					closeOpen.SetActive(false);
				}
			}
		}
		return ret;
	}
	public bool checkOpenDoor(){
		return openDoorFlag ;
	}
	
	private void setSplashAnime(){
		// The delay is a random float from 3 to 30 seconds.
		waitTime = WaitTimeObject.startTime(UnityEngine.Random.Range(3f,30f));
		
		splashAnimeFlag = true;
	}
	
	/// <summary>
	/// Stores the raw chip position and moves the transform to the centre of the footprint.
	/// </summary>
	public void setXY(float _x,float _y){
		x=_x;
		y=_y;
		Vector3 pos = transform.localPosition;
		pos.x = getSizeHoseiX(x);
		pos.y = getSizeHoseiY(y);
		transform.localPosition = pos;
	}

	/// <summary>
	/// With sizeWidth 1 the value is unchanged. With 3 it moves right by one MAP_CHIP_SIZE, and
	/// getSizeHoseiY moves down by the same amount, so a block growing right and down from the
	/// anchor is centred.
	/// </summary>
	public float getSizeHoseiX(float _x){
		float hoseiX = _x + DefineData.MAP_CHIP_SIZE*(sizeWidth-1)/2f;
		return hoseiX;
	}
	public float getSizeHoseiY(float _y){
		float hoseiY = _y - DefineData.MAP_CHIP_SIZE*(sizeHeight-1)/2f;
		return hoseiY;
	}
	
	/// <summary>
	/// Writes this object into cells posX to posX+sizeWidth-1 by posY to posY+sizeHeight-1. The
	/// footprint must fit in the grid, or the indexing throws. It does nothing while the anchor or
	/// map is null.
	/// </summary>
	public void setMapObject(){
		if(mapChipObject != null && map != null){
			
			int x = mapChipObject.posX;
			int y = mapChipObject.posY;
			for(int i=0;i<sizeWidth;i++){
			for(int j=0;j<sizeHeight;j++){
				map[x+i][y+j].setMapObject(this);
			}
			}
		}
	}
	
	public void deleteMapObject(){
		if(mapChipObject != null && map != null){
			
			int x = mapChipObject.posX;
			int y = mapChipObject.posY;
			for(int i=0;i<sizeWidth;i++){
			for(int j=0;j<sizeHeight;j++){
				map[x+i][y+j].setMapObject(null);
			}
			}
		}
	}
	
	/// <summary>
	/// Clears the grid cells first, while mapChipObject is still valid; Destroy removes the object
	/// at the end of the frame.
	/// </summary>
	public void delete(){
		deleteMapObject();
		
		Destroy(gameObject);
	}
	

}

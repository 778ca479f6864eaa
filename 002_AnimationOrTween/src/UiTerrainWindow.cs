/*
 * Shows the terrain info panel for one map chip. Start places the panel relative to the screen
 * size. createMapChipSpriteList builds a hidden pool of chip sprites, which open fills with the
 * chip's layers. open also creates defence, avoid and healing labels and, for healing or guard
 * terrain, a terrain marker. close hides the pool and destroys the labels and marker, ready for
 * the next open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UiTerrainWindow : MonoBehaviour {

	GameObject window;
	List<MapChipSprite> mapChipSpriteList;

	List<NGUILabel> textList;
	MapObject mapObject;
	float baseX;
	float baseY;
	// Use this for initialization
	void Start () {
		window = transform.FindChild("window").gameObject;
		textList = new List<NGUILabel>();

		
		float sw = GlobalData.Get ().screenWidth;
		// Anchors the panel near the screen's left and top, e.g. width 1280 and height 720 give
		// baseX -320 and baseY -130.
		baseX = -sw/2.0f + 320.0f;
		
		float sh = GlobalData.Get ().screenHeight;
		baseY = sh/2.0f-490.0f;

		Util.move (gameObject, baseX,baseY);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The count must be at least the largest layer list open will receive, since open indexes this
	/// pool directly.
	/// </summary>
	public void createMapChipSpriteList(int _layerNumber){
		int layer = LayerMask.NameToLayer("UiLayer");
		
		mapChipSpriteList = new List<MapChipSprite>();
		
		for(int i=0;i<_layerNumber;i++){
			MapChipSprite mapChipSprite = MapChipSprite.CreateObject(gameObject, 0.0f ,0.0f,i,0);
			mapChipSprite.gameObject.SetActive(false);
			mapChipSprite.setLayer("MAP_INFO");
			mapChipSprite.gameObject.layer= layer;//レイヤー制御.
			mapChipSpriteList.Add(mapChipSprite);
		}
	}//createMapChipSpriteList.

	public void open(MapChipObject _map){
		//画像を表示.
		List<MapChipSprite> lst =  _map.getMapChipSpriteList();
	
		if(lst !=null){
		for(int i=0;i < lst.Count;i++){
		
			//mapSprite設定.
				mapChipSpriteList[i].setMapSprite(lst.Count-i,lst[i].mapChipId);
			//sortingOrder
			mapChipSpriteList[i].setSortingOrder(-1000);
			//アクティブ.
			mapChipSpriteList[i].gameObject.SetActive(true);
		}
		}
		
		// Labels are created under the UI panel rather than this object, so hiding the window does
		// not hide them; close destroys them explicitly.
		NGUILabel label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, _map.getTerrainDefence(false) +"％",baseX-232.0f,baseY+200.0f,(int)MapGlobal.LAYER.COST_INFO);
		label.setFontSize(22);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		textList.Add(label);
		//回避.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, _map.getTerrainAvoid(false) +"％",baseX-232.0f,baseY+176.0f,(int)MapGlobal.LAYER.COST_INFO);
		label.setFontSize(22);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		textList.Add(label);
		//回復・防衛.
		label = NGUILabel.CreateObject(GlobalData.Get().uiPanel.gameObject, "",baseX-232.0f,baseY+152.0f,(int)MapGlobal.LAYER.COST_INFO);
		label.setFontSize(22);
		label.setFontColor(1);
		label.setEffectOutline(Color.black);
		textList.Add(label);

		if(_map.checkHealing()){
			// Index 2 is this call's third label only if textList was empty on entry, that is, if
			// close ran after the previous open.
			textList[2].setText("30％");
			mapObject = MapObject.CreateObject(gameObject,(int)TerrainMaster.TYPE.HEALING2,0.0f,0.0f,"MAP_INFO",LayerMask.NameToLayer("UiLayer"),100,null);
		}else if(_map.checkGuard()){
			textList[2].setText("0％");
			mapObject = MapObject.CreateObject(gameObject,(int)TerrainMaster.TYPE.GUARD_ALL,0.0f,0.0f,"MAP_INFO",LayerMask.NameToLayer("UiLayer"),100,null);
		}else{
			textList[2].setText("0％");
		}
		window.SetActive(true);
	}//open.
	
	public void close(){
		// Requires createMapChipSpriteList to have run first; the pool is only hidden, so it can
		// be reused.
		for(int i=0;i < mapChipSpriteList.Count;i++){
			mapChipSpriteList[i].gameObject.SetActive(false);
		}
		if(mapObject!= null){
			mapObject.delete();
			mapObject = null;
		}
		for(int i = 0 ; i < textList.Count ; i ++){
			UnityEngine.Object.Destroy(textList[i].gameObject);
		}
		textList.Clear ();
		window.SetActive(false);

	}//close.
}

/*
 * Character portrait built from a prefab. CreateObject instantiates and parents it, and Init
 * gathers the SpriteRenderers under the root into spriteRendererList and sets their sorting layer.
 * setCharaSprite then puts the character's image on the child named chara. frameIn and frameOut go
 * through setState, which starts fades on every collected renderer, and a finished fade-out
 * destroys the object. colorActive and colorHide tint the same renderers between grey and white,
 * guarded by activeFlag, and the layer-number methods shift their sortingOrder.
 */
using UnityEngine;
using System.Collections.Generic;

//! @brief ADVキャラクターオブジェクト
public class CharaObject : MonoBehaviour
{
	/// <summary>
	/// The state field starts at 0, which equals STATE_FRAME_IN, so Init's switch to STATE_NON (-1)
	/// is what lets the first frameIn pass the same-state check.
	/// </summary>
	public static int STATE_NON		=	-1;
	public static int STATE_FRAME_IN	=	0;
	public static int STATE_WAIT		=	1;
	public static int STATE_FRAME_OUT	=	2;
	public static int STATE_MOVE		=	3;
	private int state;
	
	public int id;
	public int fixId;
	
	float speedIn;
	float speedOut;
	
	/// <summary>
	/// True means full colour; Init sets it true, so the first colorActive returns at once.
	/// </summary>
	bool activeFlag;
	
	SpriteRenderer charaSprite;
	
	List<SpriteRenderer> spriteRendererList;
	
	//!	左右反転モードフラグ
	private bool 		reverseFlag;
	
	//! @brief Start
	//============================
	void Start()
	{

	}

	//! @brief 初期化
	//============================
	void Init(int _charaId)
	{
		Init();
	}
	
	//! @brief 初期化
	//============================
	public void Init()
	{
		activeFlag		=	true;
		// A new list on each Init, so a repeated Init drops the earlier renderers before setLayer
		// refills it.
		spriteRendererList	=	new List<SpriteRenderer>();
		
		setLayer(transform);
		charaSprite		=	(SpriteRenderer)transform.FindChild("chara").GetComponent("SpriteRenderer");	
		
		gameObject.SetActive(false);
		
		setState(STATE_NON);
	}
	
	//! @brief キャラ画像表示
	//============================
	public void setCharaSprite(
		int 	_charaId		//!<	キャラID		
	){
		id	= _charaId;
		
		charaSprite.sprite	= CharaData.getCharaSprite(_charaId);
	}
	
	//! @brief 更新処理
	//============================
	void Update()
	{
	
	}

	//! @brief 状態変更
	//============================
	public void setState(
		int _state		//!<	状態
	){
		//既に同じ状態ならスルー
		if(state == _state){ return; }
		
		// Repeating the current state returns before this, so a second frameOut during a fade-out
		// starts no extra tweens.
		state = _state;
		
		if(state == STATE_NON)	
		{
		}
		else if(state == STATE_FRAME_IN)	
		{					
			fadeIn();
		}
		else if(state == STATE_WAIT)	
		{	
		}
		else if(state == STATE_FRAME_OUT)	
		{				
			fadeOut();
		}
	}
	
	//! @brief オブジェクトの生成
	//============================
	public static CharaObject CreateObject(
		GameObject	_parent,		//!<	親の参照
		int			_charaId		//!<	キャラID		
	){
		//プレハブ読み込み
		GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/AdvChara/advChara") , new Vector3(0, 0, -1), _parent.transform.localRotation);
		
		//座標系を保存して親にする
		Vector3 in_pos		=	obj.transform.localPosition;
		Quaternion in_rot	=	obj.transform.localRotation;
		Vector3 in_sca		=	obj.transform.localScale;

		// Setting parent keeps the world transform, so the saved prefab values are written back to
		// make them local to the new parent.
		obj.transform.parent		=	_parent.transform;
		obj.transform.localPosition	=	in_pos;
		obj.transform.localRotation	=	in_rot;
		obj.transform.localScale	=	in_sca;

		//スクリプト取得
		CharaObject charaObject		=	(CharaObject) obj.GetComponent("CharaObject");

		// Init must come before setCharaSprite, because Init is where the chara child is found.
		charaObject.Init();
		charaObject.setCharaSprite(_charaId);
		
		return charaObject;
	}
	
	//! @brief レイヤー変更
	//============================
	void setLayer(
		Transform	_t		//!<	トランスフォーム参照
	){
		// Recurses depth first over children only: a child's descendants are added before the
		// child itself, and a renderer on the root is never collected.
		for(int i = 0; i < _t.childCount; i++)
		{
			Transform child = _t.GetChild(i);
			setLayer(child);
			
			SpriteRenderer spriteRenderer	=	(SpriteRenderer)child.GetComponent("SpriteRenderer");
			if(spriteRenderer != null)
			{
				spriteRendererList.Add(spriteRenderer);
				spriteRenderer.sortingLayerName = "Battle";
			}
		}
	}

	//! @brief レイヤー変更
	//============================
	public void addLayerNumber(
		int		_addLayerNumber		//!<	追加数
	){
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			SpriteRenderer spriteRenderer = spriteRendererList[i];
			// Shifts every renderer by the same amount and keeps their relative order: orders 0
			// and 1 with +10 become 10 and 11.
			spriteRenderer.sortingOrder += _addLayerNumber;
		}
	}
	
	//! @brief レイヤー変更
	//============================
	public void setLayerNumber(
		int 	_setLayerNumber	//!<	セット数
	){
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			SpriteRenderer spriteRenderer = spriteRendererList[i];
			// Overwrites every renderer with one value, so orders 0 and 1 set to 10 both become
			// 10.
			spriteRenderer.sortingOrder = _setLayerNumber;
		}
	}
		
	//! @brief フレームイン
	//============================
	public void frameIn(
		float _speedIn		//!<	インの速度
	){
		speedIn				=	_speedIn;
		
		//透明度は0に
		setAlpha(0);
		
		// Alpha was zeroed just above, so the fade-in starts from transparent.
		setState(STATE_FRAME_IN);
	}
	
	//! @brief フレームアウト
	//============================
	public void frameOut(
		float _speedOut		//!<	アウトの速度
	){
		speedOut			=	_speedOut;

		setState(STATE_FRAME_OUT);
	}
	
	//! @brief 透明度変更
	//============================
	void setAlpha(
		float 	_alpha		//!<	セットする透明度
	){
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			Util.set_alpha(spriteRendererList[i], _alpha);
		}		
	}
			
	//! @brief フェードイン
	//============================
	public void fadeIn()
	{
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			MyTween.Add(spriteRendererList[i].gameObject,speedIn,0,MyTween.Loop.ONCE).FadeIn();
		}
	}
	
	//! @brief フェードアウト
	//============================
	public void fadeOut(
		bool _autoDelete = true		//!<	フェードアウト後に自動で削除するかどうか
	){
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			MyTween myTween = MyTween.Add(spriteRendererList[i].gameObject, speedOut,0,MyTween.Loop.ONCE).FadeOut();						
			// Only the first renderer's tween gets the callback, so the object is destroyed once,
			// when that tween ends; with an empty list nothing is destroyed.
			if(i == 0 && _autoDelete == true)
			{
				myTween.OnFinish = fadeOutFinish;
			}
		}
	}	
	
	//! @brief カラー化
	//============================
	public void colorActive()
	{
		if(activeFlag == true)
		{
			return;	
		}
		
		activeFlag = true;
		
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			// Tweens from grey (0.5) to white over 0.1 seconds; colorHide runs the reverse.
			MyTween.Add(spriteRendererList[i].gameObject, 0.1f, 0, MyTween.Loop.ONCE).Color(new Color(0.5f, 0.5f, 0.5f), new Color(1, 1, 1));			
		}		
	}

	//! @brief モノクロ化
	//============================
	public void colorHide()
	{
		if(activeFlag == false)
		{
			return;	
		}
	
		activeFlag = false;
		
		for(int i = 0; i < spriteRendererList.Count; i++)
		{
			MyTween.Add(spriteRendererList[i].gameObject, 0.1f, 0, MyTween.Loop.ONCE).Color(new Color(1, 1, 1), new Color(0.5f, 0.5f, 0.5f));
		}		
	}

	//! @brief 左右反転モードフラグセット
	//============================
	public void setReverseFlag(
		bool	_reverseFlag		//!< 左右反転フラグ
	){
		this.reverseFlag	=	_reverseFlag;
	}

	//! @brief 左右反転モードフラグゲット
	//============================
	public bool getReverseFlag()
	{
		return reverseFlag;
	}
	
	//! @brief カラーチェック
	//============================
	public bool checkActive()
	{
		return activeFlag;
	}
	
	//! @brief フェードアウト削除
	//============================
	void fadeOutFinish()
	{
		// Destroys the whole portrait, children included.
		Destroy (gameObject);
	}	

}

/*
 * Shows a character name in a plate at one of three horizontal slots. setName runs Init, which
 * creates the label and finds the window child once per open-close cycle, then places both. open
 * activates the plate and shows the label. close destroys the label and clears initFlag so the
 * next setName builds a new one. Init hides the label on every call, so open has to follow setName
 * for the text to appear.
 */
using UnityEngine;

//! @brief ネームプレート
public class NamePlateObject : MonoBehaviour
{
	const int STATE_NON		=	0;
	const int STATE_OPEN	=	1;
	const int STATE_WAIT	=	3;
	const int STATE_CLOSE	=	4;
	int state;
	
	SpriteRenderer 	spriteRenderer;
	
	NGUILabel		guiText;
	GameObject 		windowObject;
	/// <summary>
	/// Slot x positions indexed by posX: 0 gives -184, 1 gives 184, 2 gives 0; any other index
	/// throws.
	/// </summary>
	float[] 		baseX	=	{-184,184,0};
	float	 		baseY	=	-181;
	
	string			name;
	int				posX;

	bool			initFlag;
	
	//! 待っている時間を扱うオブジェクト
	private WaitTimeObject	waitTime;

	//! @brief Start
	//============================
	void Start()
	{

	}
	
	//! @brief 初期化
	//============================
	void Init()
	{
		if(initFlag == false)
		{
			// The label and the window child are fetched together, and only when no label exists.
			if(guiText == null)
			{
				guiText 		= NGUILabel.CreateObject(GlobalData.Get().uiPanelBattleLayer,string.Empty,0,0);
			
				guiText.setAnchor(2);
				guiText.setFontSize(22); 		
				guiText.setWidth(540); 
				guiText.setFontColor(1);
				guiText.setEffectOutline(Color.black);
				
				windowObject 	= transform.FindChild("window").gameObject;
			}
			
			setState(STATE_NON);
			initFlag = true;
		}
		((GameObject)guiText.gameObject).SetActive(false);	
	}
	
	//! @brief 更新処理
	//============================
	void Update()
	{

	}
	
	//! @brief 状態変更
	//============================
	public void setState(
		int 		_state		//!<	状態
	){
		state = _state;
		
		if(state == STATE_NON)	
		{		
			
		}
		else if(state == STATE_OPEN)	
		{
		}
		else if(state == STATE_WAIT)	
		{	
		}
		else if(state == STATE_CLOSE)	
		{
			if(guiText != null)
			{
				Destroy((GameObject)guiText.gameObject);
				guiText = null;
			}
		}
	}
		
	//! @brief 名前セット
	//============================
	public void setName(
		int _posX,			//!<	表示位置
		string _name		//!<	キャラ名
	){
		posX = _posX;
		name = _name;
		
		Init();
		
		if(guiText != null)			
		{
			guiText.setText(name);
		}
		
		// The label sits 3 below the window row, at y -184.
		guiText.setXY(baseX[posX],baseY-3);
		
		windowObject.SetActive(true);
		
		Util.set_x(windowObject,baseX[posX]);
	}
	
	//! @brief 名前消去
	//============================
	public void deleteName()
	{
		if(guiText != null)			
		{
			((GameObject)guiText.gameObject).SetActive(false);
		}
		
		if(windowObject != null)			
		{
			windowObject.SetActive(false);
		}
	}
	
	//! @brief オープン
	//============================
	public void open()
	{		
		gameObject.SetActive(true);
		
		if(guiText != null)			
		{
			((GameObject)guiText.gameObject).SetActive(true);
		}
	
		setState(STATE_OPEN);
	}
	
	//! @brief クローズ
	//============================
	public void close()
	{
		if(guiText != null)
		{		
			Destroy((GameObject)guiText.gameObject);
			guiText = null;
		}
		
		//初期化フラグ
		initFlag	=	false;
				
		gameObject.SetActive(false);
	}	
}

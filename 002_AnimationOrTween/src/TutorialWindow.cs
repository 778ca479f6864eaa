/*
 * Plays a scripted tutorial read line by line from the text resource "Data/TutorialText_<id>".
 * Lines starting with "@" are commands that drive a separate NGUI window object. CreateObject
 * instantiates the prefab and calls Init, which creates that window, routes its touches to onUp
 * and enters STATE_START to load the script. In STATE_ANALYSIS each Update consumes one command
 * and its argument lines. Commands that wait switch to a wait state, which returns to analysis
 * when a timer expires or the player touches. STATE_NON releases the list and destroys this
 * GameObject, and callers poll checkFinish or checkClose.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

//============================================================
/// <summary>
/// チュートリアルウィンドウ
/// </summary>
//============================================================
public class TutorialWindow : MonoBehaviour
{
	//--------------------------------------
	// 状態
	//--------------------------------------
	private const int STATE_NON=		0;					// 何もしていない
	/// <summary>
	/// State values are consecutive ints counting up from 0, and Update and setState compare them
	/// with ==.
	/// </summary>
	private const int STATE_START=		(STATE_NON+1);		// スタート.
	private const int STATE_ANALYSIS=	(STATE_START+1);	// 解析
	private const int STATE_WAIT_OPEN=	(STATE_ANALYSIS+1);	// ウィンドウオープン待ち
	private const int STATE_WAIT_MESSAGE=(STATE_WAIT_OPEN+1);	// メッセージ送り待ち
	private const int STATE_WAIT_TIME=	(STATE_WAIT_MESSAGE+1);	// 時間待ち
	private const int STATE_WAIT_CLOSE=	(STATE_WAIT_TIME+1);// ウィンドウクローズ待ち

	//--------------------------------------
	// メンバ変数群
	//--------------------------------------
	private int				state;
	/// <summary>
	/// Appended to "Data/TutorialText_" to form the resource path.
	/// </summary>
	private string			tutorialId;
	private TutorialWindowNGUI	tutorialWindowNGUI;
	/// <summary>
	/// One entry per script line; it is null until loadTutorialData finds the file and is released
	/// on STATE_NON.
	/// </summary>
	private List<string>	tutorialData;
	/// <summary>
	/// Index of the next unread line; each command moves it past itself and any argument lines it
	/// consumes.
	/// </summary>
	private int				tutorialDataIndex;
	/// <summary>
	/// Timer shared by STATE_WAIT_OPEN (fixed 0.3 s) and STATE_WAIT_TIME (seconds from the script).
	/// </summary>
	private WaitTimeObject	waitTime;

	//--------------------------
	//! 初期化
	//--------------------------
	private void Start()
	{
	}

	//--------------------------
	//! 初期化
	//--------------------------
	private void Init(string _tutorialId)
	{
		tutorialId=_tutorialId;
		tutorialDataIndex=0;
		// チュートリアルウィンドウ作成.
		tutorialWindowNGUI=TutorialWindowNGUI.CreateObject(GlobalData.Get().uiPanel.gameObject);
		tutorialWindowNGUI.onUp=this.onUp;
		// The script loads inside setState here, and the next Update moves on to analysis.
		setState(STATE_START);
	}

	//--------------------------
	//! 更新
	//--------------------------
	private void Update()
	{
		if(state==STATE_START)
		{
			setState(STATE_ANALYSIS);
		}
		else if(state==STATE_ANALYSIS)
		{
			// Reads one command per frame; commands that keep the state (such as @POS_Y or
			// @MES_ANC) let the next frame read the following command.
			tutorialAnalysis();
		}
		else if(state==STATE_WAIT_OPEN)
		{
			// Gives the opening window 0.3 s before any further command is read.
			if(waitTime.checkWaitTime()==true)
			{
				setState(STATE_ANALYSIS);
			}
		}
		else if(state==STATE_WAIT_MESSAGE)
		{
		}
		else if(state==STATE_WAIT_TIME)
		{
			if(waitTime.checkWaitTime()==true)
			{
				setState(STATE_ANALYSIS);
			}
		}
		else if(state==STATE_WAIT_CLOSE)
		{
			// 終了待ち.
			if(tutorialWindowNGUI.checkFinish()==true)
			{
				// 終了.
				setState(STATE_NON);
			}
		}
	}

	//--------------------------
	//! 状態を設定
	//--------------------------
	private void setState(int _state)
	{
		state=_state;
		// Ending destroys only this object; the NGUI window finishes its own close first through
		// STATE_WAIT_CLOSE.
		if(state==STATE_NON)
		{
			// 終了.
			if(tutorialData!=null)
			{
				tutorialData.Clear();
				tutorialData=null;
			}
			Destroy(this.gameObject);
		}
		else if(state==STATE_START)
		{
			// スタート.
			// チュートリアルデータのロード.
			loadTutorialData(tutorialId);
		}
		else if(state==STATE_ANALYSIS)
		{
			// 解析.
		}
		else if(state==STATE_WAIT_OPEN)
		{
			// ウィンドウオープン待ち.
			waitTime=WaitTimeObject.startTime(0.3f);
		}
		else if(state==STATE_WAIT_MESSAGE)
		{
			// メッセージ送り待ち.
		}
		else if(state==STATE_WAIT_TIME)
		{
			// 時間待ち.
		}
		else if(state==STATE_WAIT_CLOSE)
		{
			// ウィンドウクローズ待ち
		}
	}

	//--------------------------
	//! チュートリアルウィンドウを作成
	//--------------------------
	public static TutorialWindow CreateObject(GameObject _parent,string _tutorialId)
	{
		// A root object's local position equals its world position, so pos is (0,0,-1). Restoring
		// the local values after reparenting puts the window at z=-1 relative to the parent, with
		// the prefab's own rotation and scale.
		GameObject eftObj=(GameObject)Instantiate(Resources.Load("Prefabs/Common/TutorialWindow"),new Vector3(0.0f,0.0f,-1.0f),_parent.transform.localRotation);
		Vector3 pos=eftObj.transform.localPosition;
		Quaternion rot=eftObj.transform.localRotation;
		Vector3 sca=eftObj.transform.localScale;
		eftObj.transform.parent=_parent.transform;
		eftObj.transform.localPosition=pos;
		eftObj.transform.localRotation=rot;
		eftObj.transform.localScale=sca;

		// コンポーネント取得.
		TutorialWindow tutorialWindow=(TutorialWindow)eftObj.GetComponent(typeof(TutorialWindow));
		tutorialWindow.Init(_tutorialId);
		return tutorialWindow;
	}

	//--------------------------
	//! おわったか
	//--------------------------
	public bool checkFinish()
	{
		if(state==STATE_NON)
		{
			return true;
		}
		return false;
	}

	//--------------------------
	//! 閉じているか
	//--------------------------
	public bool checkClose()
	{
		// True as soon as closing starts, before the NGUI window has finished closing.
		if(state==STATE_NON || state==STATE_WAIT_CLOSE)
		{
			return true;
		}
		return false;
	}

	//--------------------------
	//! チュートリアルデータがあるかチェック
	//--------------------------
	public static bool checkTutorialData(string _tutorialId)
	{
		string path="Data/TutorialText_"+_tutorialId;
		// Only checks that the script exists, without loading it.
		return FileManager.checkTextFile(path);
	}

	//--------------------------
	//! チュートリアルデータのロード
	//--------------------------
	private void loadTutorialData(string _tutorialId)
	{
		string path="Data/TutorialText_"+_tutorialId;
		TextAsset textAsset=FileManager.readTextFile(path,false);
		if(textAsset!=null)
		{
			StringReader sr=new StringReader(textAsset.text);
			tutorialData=new List<string>();
			string line;
			// Every line, blank ones included, becomes one entry, without its line terminator.
			while ((line=sr.ReadLine())!=null)
			{
				// データ入れる.
				tutorialData.Add(line);
			}
		}
	}

	//--------------------------
	//! チュートリアルデータ解析
	//--------------------------
	private void tutorialAnalysis()
	{
		// Each command must match a whole line exactly. A line that matches no branch is skipped,
		// and the state stays in analysis.
		string cmd=tutorialData[tutorialDataIndex];
		tutorialDataIndex++;
		if(cmd.CompareTo("@OPEN")==0)
		{
			// ウィンドウを開く.
			int y=int.Parse(tutorialData[tutorialDataIndex]);
			tutorialDataIndex++;
			tutorialWindowNGUI.setY(y);
			tutorialWindowNGUI.open();
			setState(STATE_WAIT_OPEN);
		}
		else if(cmd.CompareTo("@MES")==0)
		{
			// メッセージ.
			string message=tutorialData[tutorialDataIndex];
			tutorialDataIndex++;
			// Gathers lines up to the next line starting with "@". For example, "@MES", "Hello",
			// "World", "@CLOSE" shows "Hello\nWorld".
			while(!tutorialData[tutorialDataIndex].StartsWith("@",System.StringComparison.Ordinal))
			{
				// 途中から改行.
				message+="\n";
				message+=tutorialData[tutorialDataIndex];
				tutorialDataIndex++;
			}
			tutorialWindowNGUI.setMessage(message);
			// Waits until onUp sees a touch.
			setState(STATE_WAIT_MESSAGE);
		}
		else if(cmd.CompareTo("@MES_ANC")==0)
		{
			// メッセージアンカー.
			if(tutorialData[tutorialDataIndex].CompareTo("C")==0)
			{
				// "C" and any value other than "L" both centre the text.
				tutorialWindowNGUI.setTextAnchor(TextAnchor.MiddleCenter);
			}
			else if(tutorialData[tutorialDataIndex].CompareTo("L")==0)
			{
				tutorialWindowNGUI.setTextAnchor(TextAnchor.MiddleLeft);
			}
			else
			{
				tutorialWindowNGUI.setTextAnchor(TextAnchor.MiddleCenter);
			}
			tutorialDataIndex++;

			// とりあえずここでメッセージ指定.
			tutorialWindowNGUI.setMessage(string.Empty);
		}
		else if(cmd.CompareTo("@POS_Y")==0)
		{
			// ウィンドウ座標Y.
			int y=int.Parse(tutorialData[tutorialDataIndex]);
			tutorialDataIndex++;
			tutorialWindowNGUI.setY(y);
		}
		else if(cmd.CompareTo("@WAIT_TIME")==0)
		{
			// 時間待ち.
			float sec=float.Parse(tutorialData[tutorialDataIndex]);
			tutorialDataIndex++;
			// For example, "@WAIT_TIME" then "1.5" pauses reading for 1.5 s.
			waitTime=WaitTimeObject.startTime(sec);
			setState(STATE_WAIT_TIME);
		}
		else if(cmd.CompareTo("@PLAY_SE")==0)
		{
			// SE演奏.
			if(GlobalData.Get().soundManager!=null)
			{
				GlobalData.Get().soundManager.playSe(int.Parse(tutorialData[tutorialDataIndex]));
			}
		}
		else if(cmd.CompareTo("@PLAY_JINGLE")==0)
		{
			// ジングル演奏.
			if(GlobalData.Get().soundManager!=null)
			{
				GlobalData.Get().soundManager.playJingle(int.Parse(tutorialData[tutorialDataIndex]));
			}
		}
		else if(cmd.CompareTo("@CLOSE")==0)
		{
			// ウィンドウを閉じる.
			tutorialWindowNGUI.close();
			// Update ends the tutorial once the NGUI window reports it has finished.
			setState(STATE_WAIT_CLOSE);
		}
	}

	//--------------------------
	//! シーン指タッチ時.
	//--------------------------
	private void onUp()
	{
		// Touches in every other state are ignored.
		if(state==STATE_WAIT_MESSAGE)
		{
			// 次へ.
			setState(STATE_ANALYSIS);
		}
	}

	//--------------------------
	//! 閉じる
	//--------------------------
	public void close()
	{
		// 閉じる.
		tutorialWindowNGUI.close();
		// Ends the tutorial from any state; Update then waits for the NGUI window to finish before
		// destroying this object.
		setState(STATE_WAIT_CLOSE);
	}
}

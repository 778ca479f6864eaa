/*
 * Runs a download-then-load progress window as a per-frame state machine that polls
 * AssetBundleManager flags. CreateObject instantiates the prefab under the UI panel and calls
 * Init, which finds the labels and sprites and adds sound entries to the static load list. Open
 * then goes to START, a short wait, or straight to LOADING_TIME. A download is retried up to three
 * times before a retry dialog is shown. Loading goes through LOAD_DATA_LIST one entry at a time,
 * and each entry starts only after loadEndFlg is seen. Reaching END leads on to NONE, which is
 * what isFinished reports.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundleDownloadWindow : MonoBehaviour {

	//ロードデータのタイプ
	private enum LoadType
	{
		DIRECTORY,
		FILE
	}

	//タイトルウィンドウの状態
	private enum State
	{
		NONE = 0,			//なし
		START,				//開始
		DOWNLOAD_CHECK_TIME,//ダウンロードチェック
		DOWNLOAD_TIME,		//ダウンロード中
		LOADING_TIME,		//ロード中
		RETRY_ERROR,		//エラー表示
		CONFIRM_APPLICATION_END,//アプリ終了
		END					//終了
	}

	private enum SpriteIndex
	{
		DL = 0,
		LOAD
	}

	/// <summary>
	/// Static, so every window shares it; it starts with one FILE entry, and Init adds the sound
	/// files after it.
	/// </summary>
	private static readonly List<LoadData> LOAD_DATA_LIST = new List<LoadData>()
	{
		new LoadData( LoadType.FILE, "Data" )
	};

	private class LoadData
	{
		public LoadType loadType;
		public string loadName;
		public LoadData( LoadType loadType, string loadName )
		{
			this.loadType = loadType;
			this.loadName = loadName;
		}
	}

	private UILabel messageLabel;
	private UILabel progressLabel = null;
	private UILabel message2Label = null;
	private UILabel debugLabel = null;

	private Dictionary<SpriteIndex, UI2DSprite> dicSp = new Dictionary<SpriteIndex, UI2DSprite>();
	
	private State state;
	private WaitTimeObject waitTime;
	private Loading loading;
	private int loadIndex;
	private int retryCnt;
	private SelectWindow selectWindow = null;
	private bool execDl = false;

	private void Init()
	{
		Transform labels = transform.FindChild("Labels");
		messageLabel = labels.FindChild("Message").gameObject.GetComponent<UILabel>();
		messageLabel.gameObject.SetActive(false);
		progressLabel = labels.FindChild("Progress").gameObject.GetComponent<UILabel>();
		message2Label = labels.FindChild("Message2").gameObject.GetComponent<UILabel>();

		Transform sprites = transform.FindChild("Sprites");
		dicSp.Add(SpriteIndex.DL, sprites.FindChild("SpriteDL").gameObject.GetComponent<UI2DSprite>() );
		dicSp.Add(SpriteIndex.LOAD, sprites.FindChild("SpriteLoad").gameObject.GetComponent<UI2DSprite>() );

		dicSp[SpriteIndex.DL].gameObject.SetActive( true );
		dicSp[SpriteIndex.LOAD].gameObject.SetActive( false );

		//SE
		foreach( string seName in SoundManager.GetSeUsedFlgFileNameList( SoundManager.SE_USED_FLG.SE_USED_GLOBAL ) ) {
			// Null or empty names are skipped; a name such as "hit" becomes the entry
			// "Sounds/hit.wav".
			if( !String.IsNullOrEmpty(seName) ) LOAD_DATA_LIST.Add( new LoadData( LoadType.FILE, "Sounds/"+seName+".wav" ) );
		}
		foreach( string seName in SoundManager.GetSeUsedFlgFileNameList( SoundManager.SE_USED_FLG.SE_USED_FIELD ) ) {
			if( !String.IsNullOrEmpty(seName) ) LOAD_DATA_LIST.Add( new LoadData( LoadType.FILE, "Sounds/"+seName+".wav" ) );
		}
		//jingle
		foreach( string seName in SoundManager.JINGLE_FILE_NAMES ) {
			if( !String.IsNullOrEmpty(seName) ) LOAD_DATA_LIST.Add( new LoadData( LoadType.FILE, "Sounds/"+seName+".wav" ) );
		}

		state = State.NONE;
	}

	private void Update()
	{
		if( state == State.START ) {
			if( waitTime.checkWaitTime() ) {
				SetState( State.DOWNLOAD_CHECK_TIME );
			}
		}
		else if( state == State.DOWNLOAD_CHECK_TIME ) {
			if( AssetBundleManager.instance.downloadCheckEndFlg ) {
				SetState( State.DOWNLOAD_TIME );
			}
		}
		else if( state == State.DOWNLOAD_TIME ) {
			if( AssetBundleManager.instance.downloadEndFlg ) {
				// Once the download has finished, 100% is shown whatever the counts are.
				progressLabel.text = "100%\n["+AssetBundleManager.instance.downloadNum+"/"+AssetBundleManager.instance.downloadMaxNum+"]";
				if(!message2Label.gameObject.activeSelf) message2Label.gameObject.SetActive(true);
				if( AssetBundleManager.instance.CheckDownLoadError() ) {
                    // retryCnt grows once per failed pass: failures 1 to 3 restart the download on
                    // their own, and the fourth opens the retry dialog.
                    retryCnt++;
					if(retryCnt <= 3) {
						StartCoroutine(AssetBundleManager.instance.ReDownloadStart());
						// Setting the same state runs StartState again, so execDl is worked out
						// anew for the retry.
						SetState( State.DOWNLOAD_TIME );
					}
					else {
						SetState( State.RETRY_ERROR );
					}
				}else {
					SetState( State.LOADING_TIME );
				}
			}else {
				// Guards the percentage below against division by zero when nothing is queued.
				if( AssetBundleManager.instance.downloadMaxNum > 0 ) {
					// Integer percentage; for example, 3 of 8 done gives 300/8 = 37, shown as
					// "37%\n[3/8]".
					String numStr = (AssetBundleManager.instance.downloadNum*100 / AssetBundleManager.instance.downloadMaxNum)+
						"%\n["+AssetBundleManager.instance.downloadNum+"/"+AssetBundleManager.instance.downloadMaxNum+"]";
					if(loading == null){
						loading = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
					}
					if(!message2Label.gameObject.activeSelf) message2Label.gameObject.SetActive(true);
					progressLabel.text = numStr;
				}
			}
		}
		else if( state == State.LOADING_TIME ) {
			if( AssetBundleManager.instance.loadEndFlg ) {
				// loadIndex is advanced before the percentage, so it counts finished entries; 2 of
				// 4 gives 50%.
				loadIndex++;
				progressLabel.text = (loadIndex*100 / LOAD_DATA_LIST.Count)+"%";
				// The next entry starts only while one is left, which keeps StartAssetBundleLoad's
				// index in range.
				if( LOAD_DATA_LIST.Count > loadIndex ) {
					StartAssetBundleLoad();
				}
				else {
					SetState( State.END );
				}
			}
		}
		else if( state == State.RETRY_ERROR ) {
			if( selectWindow.checkFinish() ) {
				// In the retry dialog, button 0 resets the counter and downloads again; any other
				// button asks whether to quit.
				if( selectWindow.getSelectButton() == 0 ) {
					retryCnt = 0;
					StartCoroutine(AssetBundleManager.instance.ReDownloadStart());
					SetState( State.DOWNLOAD_TIME );
				}
				else {
					selectWindow = null;
					SetState( State.CONFIRM_APPLICATION_END );
				}
			}
		}
		else if( state == State.CONFIRM_APPLICATION_END ) {
			if( selectWindow.checkFinish() ) {
				// In the quit dialog the meanings are swapped: button 0 quits and the other button
				// retries.
				if( selectWindow.getSelectButton() == 0 ) {
					//アプリ終了へ　PCの時は落ちないがエディタの場合落ちる
					Application.Quit();
				}
				else {
					retryCnt = 0;
					StartCoroutine(AssetBundleManager.instance.ReDownloadStart());
					SetState( State.DOWNLOAD_TIME );
				}
			}
		}
		else if( state == State.END ) {
			// waitTime is set only in START, so when Open skipped START it is null and END moves
			// on at once.
			if(waitTime == null || waitTime.checkWaitTime()) {
				
				SetState( State.NONE );
			}
		}
	}

	/// <summary>
	/// FinishState must run before state is overwritten, because it looks at the state being left;
	/// StartState then sets up the new one.
	/// </summary>
	private void SetState( State nextState )
	{
		FinishState( nextState );
		state = nextState;
		StartState();
	}

	private void FinishState( State nextState )
	{
		// Leaving END hides the window, so the move to NONE also deactivates it.
		if( state == State.END ) {
			gameObject.SetActive( false );
		}
	}

	private void StartState() {
		if( state == State.START){
			waitTime = WaitTimeObject.startTime( 0.6f );
		}
		else if(state == State.DOWNLOAD_TIME){
			// Records whether there was anything to download; CheckExecDl reports this value.
			this.execDl = AssetBundleManager.instance.downloadMaxNum > 0;
		}
		else if(state == State.LOADING_TIME){
			// With an empty list loading is skipped and SetState goes straight to END.
			if( LOAD_DATA_LIST.Count > 0 ) {
				loadIndex = 0;
				dicSp[SpriteIndex.DL].gameObject.SetActive( false );
				dicSp[SpriteIndex.LOAD].gameObject.SetActive( true );
				progressLabel.text = "0%";
				if(loading == null){
					loading = Loading.CreateObject(GlobalData.Get().uiPanel.gameObject);
				}
				StartAssetBundleLoad();
			}
			else {
				SetState( State.END );
			}
		}
		else if( state == State.RETRY_ERROR ) {
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"通信の応答がありません\n電波状況の良いところで\n再度通信をお試しください\n\n再通信を行いますか？",true, true);
		}
		else if( state == State.CONFIRM_APPLICATION_END ) {
			selectWindow = SelectWindow.CreateObject(GlobalData.Get().uiPanel.gameObject,"アプリを終了しますか？",SelectWindowButtonColors.RED,true);
		}
		else if( state == State.END ) {
			if (loading != null) {
				GameObject.Destroy(loading.gameObject);
				loading = null;
			}
			// Resets the scale on entering END.
			transform.localScale = Vector3.one;
		}
	}

	//未ダウンロード分のアセットバンドルのロード
	private void StartAssetBundleLoad()
	{
		// loadIndex must be a valid index; both callers make sure an entry is left first.
		switch( LOAD_DATA_LIST[loadIndex].loadType ) {
			case LoadType.DIRECTORY :
				StartCoroutine( AssetBundleManager.instance.AssetBundleLoadDirectory(LOAD_DATA_LIST[loadIndex].loadName, 0) );
				break;
			case LoadType.FILE :
				StartCoroutine( AssetBundleManager.instance.AssetBundleLoadFile(LOAD_DATA_LIST[loadIndex].loadName, 0) );
				break;
		}
	}

	//ダウンロードを実行するか？
	public bool CheckExecDl() {
		return this.execDl;
	}
	
	public void Open(bool _nonDownLoadFlag = false) {
		gameObject.SetActive(true);
		if( _nonDownLoadFlag ) {
			SetState( State.LOADING_TIME );
		} else {
			SetState( State.START );
		}
	}
	
	/// <summary>
	/// Init also sets NONE, so this is true before the first Open as well as after END.
	/// </summary>
	public bool isFinished()
	{
		if( state == State.NONE ) {
			return true;
		}
		return false;
	}

	public static AssetBundleDownloadWindow CreateObject()
	{
		string prefabName = "Prefabs/Common/AssetBundleDownloadWindow";
		// The local transform is saved and put back because setting parent keeps the world
		// position, which would change the prefab's local values.
		GameObject target = (GameObject)GameObject.Instantiate(Resources.Load(prefabName));
		Vector3 pos = target.transform.localPosition;
		Quaternion q = target.transform.localRotation;
		Vector3 size = target.transform.localScale;
		target.transform.parent = GlobalData.Get().uiPanel.transform;
		target.transform.localPosition = pos;
		target.transform.localRotation = q;
		target.transform.localScale = size;
		AssetBundleDownloadWindow window = target.GetComponent<AssetBundleDownloadWindow>();
		window.Init();
		return window;
	}


}

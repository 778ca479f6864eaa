/*
 * Prepares the battle scene when it starts and handles the app returning from the background.
 * Start pushes version values, this manager, the sound manager and the fade and UI panel objects
 * into the GlobalData and UserLegionData singletons, then resets every per-battle field to its
 * starting value. It then takes one of two paths: a resumed battle reloads saved and interrupted
 * state and fades out over the scene, while a fresh battle covers the screen, clears any stored
 * interrupted stage and builds the stage, map and units. OnApplicationPause hides the loading
 * object on resume and flags that resume handling is pending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using MiniJSON;

public partial class GameManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
		GlobalData.Get().fieldFlag = true;
		
		// Android 端末だと値が先に取れないので取得する.
		UserLegionData.Get().version_master_data 		= DataVersionUpdateMasterData.Get.GetVersionValue( DataVersionUpdateMasterData.ID_PATTERN.MASTER_DATA_ID );
		UserLegionData.Get().version_assetbundle_data 	= DataVersionUpdateMasterData.Get.GetVersionValue( DataVersionUpdateMasterData.ID_PATTERN.ASSETBUNDLE_DATA_ID );
		UserLegionData.Get().version_save_data 			= DataVersionUpdateMasterData.Get.GetVersionValue( DataVersionUpdateMasterData.ID_PATTERN.SAVE_DATA_ID );
		
		GlobalData.Get().gameManager	= this;
		
		// The same SoundManager singleton is kept both on this manager and in GlobalData.
		soundManager	 				= SoundManager.Get();
		GlobalData.Get().soundManager	= SoundManager.Get();
		
        gameModeType = GlobalData.Get().gameModeType;


		AssetBundleManager.instance.Init();
		
		
		
		// バトルのカメラエフェクト開始時の状態を設定
		cameraBattleEffect3D.setClipHeight_2( BATTLE_WINDOW_OPEN_HEIGHT );
		
		
		GlobalData.Get().fade	= fade;
		//フェード見えなくする処理
		GlobalData.Get().uiFade = uiFade;
		
		//ＮＧＵＩのパネル
		GlobalData.Get().uiPanel = uiPanel;
		// FindChild must find a child named "battleLayer" under uiPanel, or reading gameObject
		// throws.
		GlobalData.Get().uiPanelBattleLayer = uiPanel.transform.FindChild( "battleLayer" ).gameObject;
		
		// バトルレイヤーのスケール変更
		float	scaleRate = GlobalData.Get().screenWidth / DefineData.SCREEN_WIDTH;
		// The layer is scaled evenly on both axes; a screen twice as wide as
		// DefineData.SCREEN_WIDTH gives a rate of 2.0.
		GlobalData.Get().uiPanelBattleLayer.set_scale( scaleRate, scaleRate );
		
		// 変数初期化
        backState = new List<int>();
        subRoutineExecBackIndexList = new Dictionary<int, int>();
		rebornEnemyList = new List<RebornEnemyData>();
		mapChipDamageDataList = new List<mapChipDamageData>();
		mapWarpAreaList = new List<mapWarpArea>();
		mapWarpCounterTriggerDataList = new List<mapWarpCounterTriggerData>();
		mapChipAddHistoryDataList = new List<MapChipAddHistoryData>();
		eventMapChipList = new List<MapChipObject>();
		unitSortieConditionList = new List<int>();
		vsActionData = new List<VsActionData>();
        continueStageCounter = 1;	// 1 始まり！
		turn = 0;
		winConditionsTurn = -1;
		loseConditionsTurn = -1;
		unitGroupSetFlag = 0;
		debugWinFlag = false;
		winConditionItemId = new List<int>();
		winConditionItemCounter = new List<int>();
		winConditionItemMax = new List<int>();
		winConditionTalkTargetMapUnitId = -1;
		winConditionEnemyAllDeadFlag = false;
		loseConditionOneDeadFlag = false;
		systemResurrectionFlag = true;
		// These trigger lists are set to null rather than to empty lists, unlike the lists above.
		deadTriggerEventList = null;
		battleTriggerEventList = null;
		openChestTriggerEventList = null;
		apRecoveryItemCounter = new EntangledInt();
		
		
		// 中断再開準備
		interruptFlag = 0;
		interruptSaveFlag = false;
		
		// ゲームスピード
		if( UserSystemData.Get().gameSpeed == 0 )
			GlobalData.Get().gameSpeed = 1.0f;
		else
			GlobalData.Get().gameSpeed = DefineData.GAME_SPEED_HIGH;
			
		// 状態
		UserLegionData.Get().questStatus 	= 1;					// 状態変数初期化
		UserLegionData.Get().questStatusText = null;
		
		// クリア演出系
		uniqueTitleMessageSetId = -1;
		uniqueLoseMessageSetId = -1;
		
		sortieOverFlag = false;
		mapEventSkipFlag = false;
		duringFadeFlag = false;
		pauseFlag = 0;
		
		
		
		// トリガ基本データ作成
		triggerEventId = -1;
		unitDeadTriggerEventId = -1;
		battleTriggerEventId = -1;
		callTriggerEventId = -1;
		examineTriggerEventId = -1;
		// Maps an int key to a list of int ids.
		triggerEventList = new Dictionary<int, List<int>>();
		
		
		// ステージタイトル初期化
		titleWindow.gameObject.set_y( GlobalData.Get().screenHeight/2-170.0f );
		
		// チュートリアル用初期化
		tutorialList 						= new List<TutorialReservData>();
		tutorialButtonState					= 0;
		GlobalData.Get().chapter_clear_flag = 0;
		GlobalData.Get().section_clear_flag = 0;
	
		winConditionStep 					= false;
		winStepFlag 						= false;
		mapMoveFlag 						= false;	// チュートリアルマップ移動
		UnitObject.createIndexCounter		= 0;		// ユニット作成時のインデックスをゼロセット
		
		// バトル開始前初期化
		UserLegionData.Get().sortieBefor();
		
		// ステージクリアフラグの初期化
		GlobalData.Get().selectStageClearFlag = 2;
		
		// ユニット初期配置データ初期化
        allyUnitInitPosList = new List<AllyUnitInitPos>();
		
		// 行動前効果リスト初期化
		actionBeforEffectList = new List<ActionBeforEffect>();
			
			
		//advIdリストの生成
		finishAdvIdList = new List<int>();
		
        // テストステージの時は、コードチェックを行わない
        if (GlobalData.Get().selectStageDataId.IndexOf("test") >= 0)
        {
            // テスト用、セーブデータをロード
            UserLegionData.Get().Load(true);
			// testStateFlag must be set here, before the tutorial check below reads it.
			testStateFlag = true;
			// Test stages take a dummy token in place of a real stage token.
			UserLegionData.Get().stageTokenId = DefineData.dummyCode;
        }
		
		// 状態の確認のため保存 + デバッグ出力
		UserLegionData.Get().logClearGetItem_2();
		UserLegionData.Get().logClearDeleteItem_2();
		
		// 選択ステージのクリアデータ
		if( QuestPlayData.Get.CheckSectionClear( GlobalData.Get().selectQuestTypeId + 1, GlobalData.Get().selectStageId ) ){
			stageClearFlag = true;
		}
		else {
			stageClearFlag = false;
		}
		
		

        //チュートリアルかどうか
		int firstStageState = GeneralParamData.Get.GetParam(GeneralParamData.ParamKey.FIRST_STAGE_STATE);
		// optionType becomes 1 only when the first stage state is -1 and the stage is not a test
		// stage; in all other cases it is 0.
		if (firstStageState == -1 && !testStateFlag)
		{
			optionType = 1;
		}
		else
		{
			optionType = 0;
		}

		

		continueStageFirstStageId = GlobalData.Get().selectStageDataId;

		
		// 対人戦の場合レベルキャップの設定
		if( gameModeType == 1 ){
			// The level cap is applied only when gameModeType is 1.
			UserLegionData.Get().setVsUnitLevelCap(vsLevelCap);
		}
		
		// データの初期化
		unitInit();
		
		// アイテム一次保存領域初期化
		UserLegionData.Get().addTempItemInit();
		
		// ゲーム再開の場合
		if( GlobalData.Get().interruptFlag == true ){
			
			// The global flag is cleared before loading, so the next Start does not resume again
			// unless it is set anew.
			GlobalData.Get().interruptFlag = false;
			UserLegionData.Get().Load(true);
			
			//　中断データの再生成
			interruptFlag = 1;
			// interruptFlag is set to 1 before the interrupted data and map objects are rebuilt.
			loadInterruptData();
			LoadMapUnitObject();
		
			NGUIFadeObject fadeObj = NGUIFadeObject.CreateObject( GlobalData.Get().uiPanel.gameObject );
			// Fades out over 0.3 seconds.
			fadeObj.fadeOut(0.3f);
		
			List<UnitData> deadUnitList = UserLegionData.Get().getUnitList();
		}
		// もともと Setting()中にあった初期化処理
		else {
		
			// The fade starts fully opaque, so the stage is built out of sight.
			fade.setActive(true);
			fade.setAlpha(1.0f);

			// 初期化処理
			UserSystemData.Get().deleteInterruptStageData();
			
			// Order matters: the stage data is built before the map and units are loaded, and only
			// then are map events checked.
			stageDataInit();					// ステージ情報の作成
			LoadMapUnitObject();				// マップ情報、敵味方ユニット情報、宝箱情報の読み込み
			mapEventnAnalysis();				// マップイベントの有無チェック
			
			if( mapEventOneFlag == true ){		// マップイベント発動がある時、フェードインを行わないため、初期化設定へ移動
				// When a map event fires, state 5 is set in place of setState(0), and the one-shot
				// flag is reset.
				mapEventFinishState = 5;
				mapEventOneFlag = false;
			}
			else
				setState( 0 );
		}
	}


	//アプリケーションのポーズが解除された時（復帰した時）にロード画面を消す処理
	void OnApplicationPause( bool pauseStatus )
	{
		// Nothing happens when the app is being paused; the code runs only when it resumes.
		if( !pauseStatus ){
			// ロード画面を含めたブロックウィンドウを消す
			// ポーズから戻った時にローディングを消す
			// ローディング画面が出ている時は
			if( loadingObject != null ){
				loadingObject.gameObject.SetActive( false );
			}
			
			// まだ再開処理を行っていないなら
			if( pauseFlag == 0 ){
				// Only a pauseFlag of 0 is raised to 1; any other value is left unchanged.
				pauseFlag = 1;									// 再開処理を実行する
			}
		}
	}
}

// アドベンチャーのコマンド
public class AdvDefine {

    /// <summary>
    /// One entry per command code declared below, indexed by that code. The 39 entries pair up with
    /// codes 0 through 38, so paramNumber[CHARA_SET] (index 2) is 5, paramNumber[WAIT_WAIT] (index
    /// 1) is 0 and paramNumber[TALK_SET_LETTER_EX] (index 38) is 5. The array is public, static and
    /// not readonly, so a write to any element is seen by every reader.
    /// </summary>
    public static int[] paramNumber = {
		1,
		0,
		5,
		2,
		3,
		2,
		1,
		2,
		1,
		1,
		0,
		0,
		2,
		0,
		1,
		0,
		1,
		0,
		2,
		1,
		2,
		1,
		2,
		1,
		1,
		1,
		4,
		1,
		1,
		0,
		3,
		4,
		0,
		0,
		0,
		0,
		2,
		1,
		5,
    };
    /// <summary>
    /// Codes run from 0 to 38 with no gaps or repeats, which lets each one serve directly as an
    /// index into paramNumber. A new code has to take 39 and append its entry to the end of the
    /// array, or a lookup for it goes out of range.
    /// </summary>
    public const int    WAIT_SET                = 0;    // ウェイト  
    public const int    WAIT_WAIT               = 1;    // ウェイト 
    public const int    CHARA_SET               = 2;    // キャラセット 
    public const int    CHARA_SET_POS           = 3;     // キャラ座標　
    public const int    CHARA_SET_MOVE          = 4;     // キャラ移動　
    public const int    CHARA_SET_DIR           = 5;     // キャラ向き　  
    public const int    CHARA_SET_ORDER         = 6;     // キャラオーダー 
    public const int    CHARA_DELETE            = 7;     // キャラ削除　 
    public const int    CHARA_DELETE_ALL        = 8;     // キャラ全削除      
    public const int    CHARA_ACTIVE            = 9;    // 1キャラ表示読み込み  
    public const int    CHARA_ACTIVE_ALL        = 10;    // 全てキャラ表示読み込み
    public const int    CHARA_HIDE_ALL          = 11;    // 全てキャラ非表示     
    public const int   TALK_SET_POS_NAME       = 12;    // 喋り位置、名前   
    public const int   TALK_CLEAR_NAME         = 13;    // 名前消去　        
    public const int   TALK_SET_LETTER         = 14;    // 文章セット       
    public const int   TALK_CLEAR              = 15;    // 文章消去          
    public const int    PLACE_SET_NAME          = 16;    // 場面名
    public const int    PLACE_CLEAR             = 17;    // 場面名消去
    public const int    SCREEN_FADE_OUT         = 18;    // スクリーンフェートアウト   
    public const int    SCREEN_FADE_IN          = 19;    // スクリーンフェートイン      
    public const int    SOUND_START             = 20;    // サウンド開始     
    public const int    SOUND_STOP              = 21;    // サウンド終了       
    public const int    SOUND_SET_FIELD         = 22;    // サウンドフィールド設定
    public const int   BG_SET                  = 23;    // BGセット     
    public const int    BG_SET_POS              = 24;    // BG座標           
    public const int   BG_SET_SCROLL_SPEED     = 25;    // BGスクロールスピード
    public const int    IMAGE_SET               = 26;    // Image呼び出し     
    public const int    IMAGE_DELETE            = 27;    // Image削除         
    public const int    VIB_ON                  = 28;    // バイブON         
    public const int    VIB_OFF                 = 29;    // バイブOFF        
    public const int    SCREEN_SHAKE            = 30;    // 画面ゆれ       
    public const int    SCREEN_FLASH            = 31;    // 画面点滅         
    public const int    MESSAGE_WINDOW_OPEN     = 32;    // メッセージウィンド開く
    public const int    MESSAGE_WINDOW_CLOSE    = 33;    // メッセージウィンド閉じる
    /// <summary>
    /// START and END sit in the middle of the numbering rather than at its ends, so their values
    /// say nothing about ordering. Each has an entry of 0 in paramNumber.
    /// </summary>
    public const int    START                   = 34;    // アドベンチャーの開始     
    public const int    END                     = 35;        // アドベンチャーの終了   
    public const int    BG_FADE_OUT             = 36; // 背景のフェードアウト
    public const int    BG_FADE_IN              = 37;        // 背景のフェードイン
    /// <summary>
    /// The last code; its entry of 5 is the same as CHARA_SET's.
    /// </summary>
    public const int    TALK_SET_LETTER_EX      = 38;        // 文章セット 読みパラメータ付き

}

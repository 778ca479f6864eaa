// ADVデータのコマンド(AdvManagerでの呼び名)
public class AdvData {

	/// <summary>
	/// Each constant aliases an AdvDefine command code under the name AdvManager uses, so either
	/// name compares equal and the values follow AdvDefine at compile time.
	/// </summary>
	public const int	WAIT				= AdvDefine.WAIT_SET;
	public const int	DELAY				= AdvDefine.WAIT_WAIT;
	public const int	CHARA_IN			= AdvDefine.CHARA_SET;
	public const int	CHARA_MOVE			= AdvDefine.CHARA_SET_POS;
	public const int	CHARA_MOVETIME		= AdvDefine.CHARA_SET_MOVE;
	public const int	CHARA_REVERSE		= AdvDefine.CHARA_SET_DIR;
	public const int	CHARA_ORDER			= AdvDefine.CHARA_SET_ORDER;
	public const int	CHARA_OUT			= AdvDefine.CHARA_DELETE;
	public const int	ALL_CHARA_OUT		= AdvDefine.CHARA_DELETE_ALL;
	public const int	CHARA_ACTIVE		= AdvDefine.CHARA_ACTIVE;
	/// <summary>
	/// MESSAGE_CHARACTIVE takes the CHARA_ACTIVE_ALL code, not a message code, and
	/// CHARA_NOTACTIVEALL takes CHARA_HIDE_ALL.
	/// </summary>
	public const int	MESSAGE_CHARACTIVE	= AdvDefine.CHARA_ACTIVE_ALL;
	public const int	CHARA_NOTACTIVEALL	= AdvDefine.CHARA_HIDE_ALL;
	public const int	MESSAGE_NAME		= AdvDefine.TALK_SET_POS_NAME;
	public const int	MESSAGE_NAMEDELETE	= AdvDefine.TALK_CLEAR_NAME;
	public const int	MESSAGE				= AdvDefine.TALK_SET_LETTER;
	public const int	MESSAGE_CLEAR		= AdvDefine.TALK_CLEAR;
	public const int	PLACE_IN			= AdvDefine.PLACE_SET_NAME;
	public const int	PLACE_OUT			= AdvDefine.PLACE_CLEAR;
	public const int	FADE_OUT			= AdvDefine.SCREEN_FADE_OUT;
	public const int	FADE_IN				= AdvDefine.SCREEN_FADE_IN;
	public const int	SOUND_BGM			= AdvDefine.SOUND_START;
	public const int	SOUND_BGMSTOP		= AdvDefine.SOUND_STOP;
	public const int	SOUND_BGMCHANGE		= AdvDefine.SOUND_SET_FIELD;
	public const int	BG_CHANGE			= AdvDefine.BG_SET;
	public const int	CG_IN				= AdvDefine.IMAGE_SET;
	public const int	CG_OUT				= AdvDefine.IMAGE_DELETE;
	public const int	VIBRATION_IN		= AdvDefine.VIB_ON;
	public const int	VIBRATION_OUT		= AdvDefine.VIB_OFF;
	public const int	SCREEN_SHAKE		= AdvDefine.SCREEN_SHAKE;
	public const int	MESSAGE_OPEN		= AdvDefine.MESSAGE_WINDOW_OPEN;
	/// <summary>
	/// VIEW_ALLCLEAR carries the message-window close code.
	/// </summary>
	public const int	VIEW_ALLCLEAR		= AdvDefine.MESSAGE_WINDOW_CLOSE;
	public const int	SYNCHRO				= AdvDefine.START;
	public const int	ADV_END				= AdvDefine.END;
	/// <summary>
	/// BG_BLACK is the BG_FADE_OUT code and BG_FADEOUT is the BG_FADE_IN code, so choose by the
	/// AdvDefine value rather than by these names.
	/// </summary>
	public const int	BG_BLACK			= AdvDefine.BG_FADE_OUT;
	public const int	BG_FADEOUT			= AdvDefine.BG_FADE_IN;
	/// <summary>
	/// MESSAGE_SPEED maps to TALK_SET_LETTER_EX, while MESSAGE maps to TALK_SET_LETTER.
	/// </summary>
	public const int	MESSAGE_SPEED		= AdvDefine.TALK_SET_LETTER_EX;
}

/*
 * Plain data record for one step of a scripted scene, built only through the static factories.
 * Each factory sets type plus the fields that step uses and leaves the rest at their defaults:
 * null str, 0 id, false flag and 0 time.
 */
using UnityEngine;

//! @brief ADVトークン
public class AdvToken
{
	public const int TYPE_SET_MESSAGE					=	0;		//!< メッセージセット
	public const int TYPE_NAME_IN						=	1;		//!< キャラ名を表示
	public const int TYPE_NAME_OUT						=	2;		//!< キャラ名を消す
	public const int TYPE_CHARA_IN						=	3;		//!< キャラの画像が入ってくる
	public const int TYPE_CHARA_OUT						=	4;		//!< キャラの画像が出て行く
	public const int TYPE_WAIT_TIME						=	5;		//!< 時間待ち
	public const int TYPE_WAIT_MESSAGE					=	6;		//!< メッセージ待ち
	public const int TYPE_ADV_END						=	7;		//!< テキストの終了
	
	/// <summary>
	/// Decides which other fields are meaningful: str for messages and names, id and flag for
	/// characters, time for timed waits.
	/// </summary>
	public int type;												//!< トークンの種類 TYPE_SET_MESSAGE 〜 TYPE_ADV_END
	/// <summary>
	/// Set only by nameIn, charaIn and charaOut; false in every other token.
	/// </summary>
	public bool flag;												//!< 表示位置フラグ
	public int id;													//!< キャラID
	public string str;												//!< ADVメッセージ
	public float time;												//!< 時間
	
	//! @brief メッセージセットのトークン生成
	//============================
	public static AdvToken setMessage(
			string _mes	//!<	セットするメッセージ
		){
		AdvToken ret = new AdvToken();
		ret.type 	= TYPE_SET_MESSAGE;
		ret.str		= _mes;		
		return ret;
	}
	
	//! @brief キャラ名表示のトークン生成
	//============================
	public static AdvToken nameIn(
		string	_name,		//!<	キャラクター名	
		bool	_posFlag	//!<	表示位置
	){
		AdvToken ret = new AdvToken();		
		ret.type	= TYPE_NAME_IN;
		ret.str		= _name;
		ret.flag	= _posFlag;
		return ret;
	}	
	
	//! @brief キャラ名消去のトークン生成
	//============================
	public static AdvToken nameOut()
	{
		AdvToken ret = new AdvToken();		
		ret.type	= TYPE_NAME_OUT;
		return ret;
	}	
	
	//! @brief キャラ登場のトークン生成
	//============================
	public static AdvToken charaIn(
		int		_id,			//!<	キャラID
		bool	_posFlag		//!<	表示位置
	){
		AdvToken ret = new AdvToken();		
		ret.type	= TYPE_CHARA_IN;
		ret.id		= _id;
		ret.flag	= _posFlag;
		return ret;
	}	

	//! @brief キャラ退場のトークン生成
	//============================
	public static AdvToken charaOut(
		int		_id,			//!<	キャラID
		bool	_posFlag		//!<	表示位置
	){
		AdvToken ret = new AdvToken();		
		ret.type	= TYPE_CHARA_OUT;
		ret.id		= _id;	
		ret.flag	= _posFlag;
		return ret;
	}	
	
	//! @brief 時間待ちのトークン生成
	//============================
	public static AdvToken waitTime(
		float	_time	//!<	待つ時間
	){
		AdvToken ret = new AdvToken();	
		ret.type	= TYPE_WAIT_TIME;
		// Stored as given, with no range check, so zero or negative times pass through unchanged.
		ret.time	= _time;
		return ret;
	}		
	
	//! @brief メッセージ待ちのトークン生成
	//============================
	public static AdvToken waitMessage()
	{
		// Carries only the type; waitMessage, nameOut and advEnd have no payload.
		AdvToken ret = new AdvToken();
		ret.type	= TYPE_WAIT_MESSAGE;
		return ret;
	}	
	
	//! @brief 終了のトークン生成
	//============================
	public static AdvToken advEnd()
	{		
		AdvToken ret = new AdvToken();	
		ret.type	= TYPE_ADV_END;
		return ret;
	}	
}

/*
 * Stores one user id string per value of DebugDefine.postUrlFlag, keyed "userId_" plus that flag
 * and persisted as JSON under the PlayerPrefs key "UserIdList". Get only creates the instance, so
 * LoadUserIdList must run before the other methods. Until then getUserId returns "0", and
 * initUserId and setUserIdList do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserDebugUserIdData {

	// インスタンス
	private static UserDebugUserIdData instance;

	/// <summary>
	/// Null until LoadUserIdList; every accessor checks for that.
	/// </summary>
	private Dictionary<string, string> userIdList;

	//=========================================.
	// コンストラクタ
	//=========================================.
	public UserDebugUserIdData() {}

	//=========================================.
	// インスタンス
	//=========================================.
	public static UserDebugUserIdData Get() {
		if( instance == null )
		{
			instance = new UserDebugUserIdData();
		}
		return instance;
	}

	public string getUserId() {
		if( userIdList != null ) {
			// For example, postUrlFlag 2 looks up "userId_2"; a missing key falls through to "0".
			string key = "userId_" + DebugDefine.postUrlFlag;
			if( userIdList.ContainsKey(key) ) {
				return userIdList[key];
			}
		}
		return "0";
	}

	public void initUserId() {
		if( userIdList != null ) {
			string key = "userId_" + DebugDefine.postUrlFlag;
			if( userIdList.ContainsKey(key) ) {
				// Resets the value in memory only; it reaches PlayerPrefs at the next
				// SaveUserIdList.
				userIdList[key] = "0";
			}
		}
	}

	public void SaveUserIdList() {
		if( userIdList != null ) {
			JSONObject jsonData = new JSONObject();
			foreach( string key in userIdList.Keys ) {
				jsonData.AddField( key, userIdList[key] );
			}
			PlayerPrefs.SetString("UserIdList", jsonData.print() );
		}
	}

	//保存しているデータを取得
	public void LoadUserIdList()
	{
		// Runs only once, so later calls keep the in-memory values. It seeds the five fixed keys,
		// each defaulting to "0" when absent from the saved JSON.
		if (userIdList == null) {
			// JSONをStringから変換して取る
			string strJson = PlayerPrefs.GetString( "UserIdList", string.Empty );
			JSONObject jsonData = new JSONObject(strJson);

			userIdList = new Dictionary<string, string>();

			userIdList.Add( "userId_1", Util.getStringJsonData( jsonData, "userId_1", "0" ) );
			userIdList.Add( "userId_2", Util.getStringJsonData( jsonData, "userId_2", "0" ) );
			userIdList.Add( "userId_10", Util.getStringJsonData( jsonData, "userId_10", "0" ) );

			userIdList.Add( "userId_11", Util.getStringJsonData( jsonData, "userId_11", "0" ) );
			userIdList.Add( "userId_12", Util.getStringJsonData( jsonData, "userId_12", "0" ) );
		}
	}

	public void setUserIdList( string _userId ) {
		if( userIdList != null ) {
			string key = "userId_" + DebugDefine.postUrlFlag;
			if( userIdList.ContainsKey(key) ) {
				userIdList[key] = _userId;
			}
			else {
				// Adds a key beyond the five fixed ones; saving writes it, but LoadUserIdList
				// reads back only the fixed keys.
				userIdList.Add( key, _userId );
			}
			// Each change is written straight to PlayerPrefs.
			SaveUserIdList();
		}
	}
}

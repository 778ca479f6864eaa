/*
 * Holds four in-memory lists of friend-related user entries: friends, entries awaiting approval,
 * pending requests, and users who can be sent a request. Get creates the single instance and
 * allocates the lists, the add methods append to them, and the get methods return the live lists.
 * clear empties all four lists, and nothing here is persisted.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserFriendData {

	// インスタンス
	private static UserFriendData instance;

	//音
	public int soundFlag;
	//バイブレーション
	public int vibrationFlag;

	/// <summary>
	/// A summary of one other user and their active unit, copied by value into the lists.
	/// </summary>
	public struct Data
	{
		//---------------------------------.
		//グローバルデータ
		//ユーザーID
		public string userId;
		//ユーザーネーム
		public string	usreName;
		//ユーザーレベル
		public int		userLevel;
		//アクティブユニットＩＤ
		public int		unitId;
		//アクティブユニットのクラスＩＤ
		public int		unitClassId;
		//アクティブユニットレベル
		public int		unitLevel;
		//ユニット情報
		public UnitData unitData;

		public string updateTime;
	}

	//フレンドリスト
	private List<Data>	listFriend;
	//承認待ちフレンドリスト
	private List<Data>	listapproval;
	//申請待ちフレンドリスト
	private List<Data>	listRequest;
	//申請出来るユーザーリスト
	private List<Data>	listUser;

	//=========================================.
	// コンストラクタ
	//=========================================.
	public UserFriendData() {
	}

	//=========================================.
	// インスタンス
	//=========================================.
	public static UserFriendData Get() {
		if( instance == null )
		{
			instance = new UserFriendData();
			instance.Load();
		}
		return instance;
	}

	//=========================================.
	// ロード
	//=========================================.
	private void Load()
	{
		// The lists are created here, so the add methods only work on an instance obtained through
		// Get.
		listFriend = new List<Data>();
		listapproval = new List<Data>();
		listRequest = new List<Data>();
		listUser = new List<Data>();
	}

	//クリア
	public void clear()
	{
		if( listFriend != null ) {
			listFriend.Clear();
		}
		if( listapproval != null ) {
			listapproval.Clear();
		}
		if( listRequest != null ) {
			listRequest.Clear();
		}
		if( listUser != null ) {
			listUser.Clear();
		}
	}

	//フレンド追加
	public void addFriend( Data _data )
	{
		listFriend.Add( _data );
	}

	//フレンドリスト
	public List<Data> getFriendList()
	{
		// Returns the stored list itself, so changes made by the caller change this data; the same
		// holds for the other getters.
		return listFriend;
	}

	//承認フレンド追加
	public void addApproval( Data _data )
	{
		listapproval.Add( _data );
	}

	//承認フレンドリスト
	public List<Data> getApprovalList()
	{
		return listapproval;
	}

	//申請待ちフレンド追加
	public void addRequest( Data _data )
	{
		listRequest.Add( _data );
	}

	//申請待ちフレンドリスト
	public List<Data> getRequestList()
	{
		return listRequest;
	}

	//申請出来る相手の追加
	public void addUser( Data _data )
	{
		listUser.Add( _data );
	}

	//申請出来る相手リスト
	public List<Data> getUserList()
	{
		return listUser;
	}

	//申請出来る相手からランダムで取得
	public Data getRandomUser()
	{
		// UnityEngine.Random.Range with int bounds excludes the upper bound, so the index runs
		// from 0 to Count-1. On an empty list it returns 0 and the indexing throws.
		return listUser[Random.Range(0, listUser.Count)]; 
	}

}

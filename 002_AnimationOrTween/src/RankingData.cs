/*
 * Turns a server ranking payload into the shared static rankingList and records where the current
 * user sits in it. CreateRankingList clears the list and appends one entry per payload row in the
 * dictionary's enumeration order, without sorting by order, setting userIndex as it goes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankingData
{
	/// <summary>
	/// Stays -1 when the current user is absent; if the user id appears more than once, the last
	/// match wins.
	/// </summary>
	public static int userIndex;

	public string userId
	{
		get
		{
			return _userId;
		}
		protected set
		{
			_userId = value;
		}
	}
	public string nickName 
	{
		get
		{
			return _nickName;
		}
		protected set
		{
			_nickName = value;
		}
	}
	public int playerRank
	{
		get
		{
			return _playerRank;
		}
		protected set
		{
			_playerRank = value;
		}
	}
	public int maxRecord
	{
		get
		{
			return _maxRecord;
		}
		protected set
		{
			_maxRecord = value;
		}
	}
	public int order
	{
		get
		{
			return _order;
		}
		protected set
		{
			_order = value;
		}
	}

	public static List<RankingData> rankingList = new List<RankingData>();

	public static void CreateRankingList(Dictionary<string, object> serverData){
		userIndex = -1;
		rankingList.Clear ();
		
		string userId = UserLegionData.Get ().userId;
			
		foreach (var pair in serverData) {
			Dictionary<string, object> values = (Dictionary<string, object>)pair.Value;
			RankingData rankingData = new RankingData ();
			
			rankingData.userId = (string)values["user_id"];
			rankingData.nickName = (string)values["nickname"];
			rankingData.playerRank = int.Parse((string)values["level"]);
			rankingData.maxRecord = int.Parse ((string)values["max_record"]);
			rankingData.order = int.Parse((string)values["RANK"]);
			
			
			
			if(rankingData.userId.Equals(userId)){
				userIndex = rankingList.Count;
			}
			
			rankingList.Add (rankingData);
		}
	}

	private string _userId;
	private string _nickName;
	private int _playerRank;
	private int _maxRecord;
	private int _order;
}

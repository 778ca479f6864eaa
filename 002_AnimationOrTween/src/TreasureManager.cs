using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws the contents of chests and drops from the stage's treasure list. A row is [table id,
/// item type, item id, number, rate in percent, first clear only (version 38 on)]. lotItem draws
/// one row of a table and returns its index (the treasure id), or -1 when nothing is drawn.
/// </summary>
public class TreasureManager
{
	public bool stageClearFlag;
	
	private List<List<int>> treasureListData;
	
	public void setData( List<List<int>> _treasureListData )
	{
		treasureListData = _treasureListData;
	}
	
	public int lotItem( int _tableId )
	{
		int random = GlobalData.Get().getRandom( 0, 100 );
		int rate = 0;
		for( int i = 0; i < treasureListData.Count; i++ ){
			List<int> data = treasureListData[i];
			if( data[0] != _tableId ){
				continue;
			}
			// 初回クリアのみの中身はクリア済みのステージでは出ない
			if( 6 <= data.Count && data[5] == 1 && stageClearFlag ){
				continue;
			}
			rate += data[4];
			if( random < rate ){
				return i;
			}
		}
		return -1;
	}
	
	public TreasureData getTreasureData( int _treasureId )
	{
		List<int> data = treasureListData[_treasureId];
		TreasureData treasureData = new TreasureData();
		treasureData.itemType = data[1];
		treasureData.itemId = data[2];
		treasureData.getNumber = data[3];
		return treasureData;
	}
}

//------------------------------------------------------------------------------
// 武器作成・修理共通データ
//------------------------------------------------------------------------------
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared helper that turns an item list into selectable weapon entries.
/// </summary>
public class WeaponClaftRepairData {

	static WeaponClaftRepairData instance;
	/// <summary>
	/// The constructor is private, so Get is the only way to obtain the instance.
	/// </summary>
	private WeaponClaftRepairData(){ }

	public static WeaponClaftRepairData Get(){
		if(instance == null){
			instance = new WeaponClaftRepairData();	
		}
		return instance;
	}

	public List<Data> CreateList(List<ItemData> hasLists)
	{
		List<Data> lists = new List<Data>();
		for(int i = 0; i < hasLists.Count; i++)
		{
			// 武器以外は除外
			ItemData data = hasLists[i];
			// Only items of type 1 are kept. Each entry stores i, its index in the full input list
			// rather than in the result. For example, inputs of types [2,1,1] give entries with
			// equipIndex 1 and 2.
			if(data.type != 1)
			{
				continue;
			}
			
			Data newData  = new Data(i, data.id, data.number);
			lists.Add(newData);
		}

		return lists;
	}


	public class Data {
		public Data(int equipIndex, int weaponId, int usedNum, bool sellectFlg = false){
			this.equipIndex = equipIndex;
			this.weaponId = weaponId;
			this.usedNum = usedNum;
			this.sellectFlg = sellectFlg;
        }

        /// <summary>
        /// equipIndex and weaponId can only be set by this class or subclasses after construction.
        /// Callers may change usedNum and sellectFlg.
        /// </summary>
        public int equipIndex { get; protected set; }
        public int weaponId { get; protected set; } 
        public int usedNum { get; set; }
        public bool sellectFlg { get; set; }
	}
}

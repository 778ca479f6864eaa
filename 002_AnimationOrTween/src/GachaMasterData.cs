/*
 * Loads weighted unit entries once, from a bundled CSV text asset, on the first read of Get, and
 * draws a unit ID by weight.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャマスタ：出るユニットと重み
/// </summary>
public class GachaMasterData
{
	public struct Data
	{
		public int id;
		public int unitId;
		public int weight;
	}

	private static GachaMasterData instance;

	private List<Data> list;

	public static GachaMasterData Get
	{
		get {
			if (instance == null) {
				instance = new GachaMasterData();
				instance.Load();
			}
			return instance;
		}
	}

	private void Load() {
		list = new List<Data>();
		TextAsset text = AssetBundleManager.instance.LoadResource<TextAsset>( "Data", "gachaData", ".txt", true );
		if (text == null) { return; }

		// id,unitId,weight
		StringReader reader = new StringReader( text.text );
		string line;
		while( (line = reader.ReadLine()) != null ) {
			// Reading stops at the first empty line.
			if (line.Length == 0) { break; }
			string[] values = line.Split(',');
			Data d = new Data();
			d.id = int.Parse(values[0]);
			d.unitId = int.Parse(values[1]);
			d.weight = int.Parse(values[2]);
			list.Add(d);
		}
		reader.Close();
	}

	/// <summary>
	/// 重みで抽選したユニットＩＤ
	/// </summary>
	public int GetLotsUnitId() {
		int total = 0;
		foreach (Data d in list) {
			total += d.weight;
		}
		// Example: weights 10 and 30 give a total of 40. A draw of 25 passes the first entry (25 ≥
		// 10), drops to 15 and picks the second (15 < 30).
		int lots = Random.Range(0, total);
		foreach (Data d in list) {
			if (lots < d.weight) {
				return d.unitId;
			}
			lots -= d.weight;
		}
		// Reached when the list is empty or every weight is zero, since the draw is then 0 and no
		// weight exceeds it.
		return -1;
	}
}

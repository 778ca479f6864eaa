/*
 * Reads a stage's map text into per-layer grids of chip values and serves single cells from them.
 * Callers get the shared object from Get(), call readData with a stage id, and then read cells
 * with getMapChipPos. chipPos stays null until the first readData call, and each later call
 * replaces the grids with ones built from the new text.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class MapData
{
	// マップ情報をロードし格納しておくクラスです。

	#region データ

	// コピー前のマップ情報====================================================================================

	// 次のマップのＩＤ
	public static int	mapIdNext;

	// 現在のマップＩＤ
	private int			mapIdNow;

	// マップチップの縦横のpx単位
	public int			mapChipW;
	public int			mapChipH;

	// マップチップの縦横のサイズ(64単位)
	public int			mapChipNumber_w;
	/// <summary>
	/// Grid width in cells and height in rows, set by readData from the second and third lines of
	/// the text; they fix how many rows each layer has and how many values are kept from each row.
	/// </summary>
	public int			mapChipNumber_h;

	// レイヤー数
	public int	layerNumber;

	// モデルID
	private List<List<List<int>>>	imageId;

	// 座標ポジション
	private List<List<List<int>>>	chipPos;

	#endregion

	#region シングルトン

	// シングルトン
	private static MapData instance = null;
	/// <summary>
	/// Built lazily on first access, so the first Get() call creates the shared object with
	/// mapIdNow at -1.
	/// </summary>
	private static MapData Instance {
		get	{
			if (instance == null) {
				instance = new MapData ();
			}
			return instance;
		}
	}

	#endregion

	#region プライベートメソッド

	// ロード
	private void Load () {
	}

	#endregion

	#region パブリックメソッド

	// コンストラクタ
	public MapData () {
		// 初期値は-1
		this.mapIdNow = -1;
	}
	
	// インスタンスを取得する。
	public static MapData Get () {
		return Instance;
	}

	// データ読み込み
	public void readData (string _stageId) {

		// 領域が確保されていたら解放
		if (this.imageId != null) {
			this.imageId.Clear ();
			this.imageId = null;
		}
		// The old grids are dropped before parsing starts, so if parsing throws, the previous map
		// is gone as well.
		if (this.chipPos != null) {
			this.chipPos.Clear ();
			this.chipPos = null;
		}

		// テキストの情報を読み込む
		TextAsset data = AssetBundleManager.instance.LoadResource<TextAsset>("Data", _stageId, ".txt", false);
		// The first header line is skipped. The width comes from the second line after its first 6
		// characters, and the height from the third line after its first 7. For example, if the
		// text left after those characters is "20", int.Parse gives 20.
		StringReader reader = new StringReader(data.text);

		// データ情報を取得
		reader.ReadLine ();
		// マップサイズ横
		this.mapChipNumber_w = int.Parse (reader.ReadLine ().Substring (6));
		// マップサイズ縦
		this.mapChipNumber_h = int.Parse (reader.ReadLine ().Substring (7));
		// 不使用
		reader.ReadLine ();
		reader.ReadLine ();
		reader.ReadLine ();

		// マップチップの大きさ
		this.mapChipW = 64;
		this.mapChipH = 64;

		// 不使用
		reader.ReadLine ();
		reader.ReadLine ();
		reader.ReadLine ();
		this.layerNumber = 0;

		this.chipPos = new List<List<List<int>>>();

		// レイヤー情報を取得
		while(true){

			// 末端レイヤーなら抜ける
			if (reader.ReadLine() == null) break;
			
			// レイヤー名称
			reader.ReadLine ();
			// 不使用
			reader.ReadLine ();
			
			// マップIDとposを格納する配列
			List<List<int>> resultImage = new List<List<int>> ();
			List<List<int>> resultPos 	= new List<List<int>> ();
			
			layerNumber++;
			
			// マップチップ情報
			for (int i = 0; i < this.mapChipNumber_h; i++){

				// 配列
				List<int> arrayPos = new List<int>();
				
				// カンマ区切りで取得
				string	line = reader.ReadLine();
				// If a row has fewer than mapChipNumber_w values, the loop below throws
				// IndexOutOfRangeException. A missing row makes line null, and Split then throws.
				// Values past the width are ignored.
				string[]	data_only_int = line.Split (',');
				
				// 数字のみを取得
				for (int j = 0; j < this.mapChipNumber_w; j++) {
					// Each stored value is one less than in the file, so the row "1,0,5" is stored
					// as 0, -1, 4.
					arrayPos.Add (int.Parse (data_only_int [j])-1);
				}
				
				// ポジションを配列に挿入
				resultPos.Add(arrayPos);
			}
			// ポジションを挿入
			this.chipPos.Add(resultPos);
			
			// 不使用
			reader.ReadLine ();
		}

		// レイヤーが逆順になっているので逆転させる
		this.chipPos.Reverse();

		return ;
	}

	// マップチップ情報取得
	public int getMapChipPos (int _layer, int _x, int _y) {

		// Indexes are layer, then row (one line of the file), then the value within that row.
		// Because of the Reverse step, layer 0 is the last layer block in the file. An index out
		// of range throws ArgumentOutOfRangeException.
		return this.chipPos[_layer][_x][_y];
	}

	// shortを読み込む
	private short getShort(byte[] _b, int _index) {
		// Reads big-endian: the bytes 0x01, 0x02 at _index give 0x0102, which is 258. getInt below
		// does the same over four bytes.
		return (short) (((_b[_index + 0] & 0xff) <<  8) | (_b[_index + 1] & 0xff)) ;
	}

	// intを読み込む
	private int getInt(byte[] _b, int _index) {
		return ((_b[_index + 0] & 0xff) << 24) | ((_b[_index + 1] & 0xff) << 16) | ((_b[_index + 2] & 0xff) <<  8) | (_b[_index + 3] & 0xff);
	}

	#endregion
}

/*
 * Maps an integer background id to a new Data record. Each record holds up to three layers, and
 * each layer has a width, a speed, a Y offset, a tile count and a sprite name. getData first sets
 * values shared by every record, then a switch on the id overwrites the per-layer fields. Any id
 * with no case label falls to default, which fills in a fallback set of layers and clears isCheck
 * so callers can tell the id was not recognised. Ids 10000–10005 fill only layer 1 and set loadUrl
 * to 1. Calling getImageFileNameList on the result collects the sprite names that were actually
 * set.
 */
using System.Collections.Generic;

/// <summary>
/// Battle back ground data.
/// </summary>
public class BattleBackGroundData{
	/// <summary>
	/// Get the data.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="_id">_id.</param>
	public static Data getData(int _id){
		// A fresh instance is made on each call, so every field starts at its class default: zero
		// numbers, null sprite names and isCheck false. Fields that a case does not assign keep
		// these defaults.
		Data t_data = new Data ();
		// The id is stored unchanged, and the switch below reads it back from the record. For ids
		// that reach default, the record still carries the caller's id.
		t_data.id = _id;
		// isCheck starts true for every id, and only the default branch sets it back to false. It
		// therefore marks whether the id matched an explicit case.
		t_data.isCheck = true;
		// loadUrl stays 0 for all layered cases; only the single-layer 10000-range cases change it
		// to 1.
		t_data.loadUrl = 0;
		// The case labels are sparse and grouped by hundreds, with several labels sharing one
		// body. The default branch sits in the middle of the switch, but C# matches case labels
		// regardless of their textual order, so ids 10000–10005 listed after it still reach their
		// own cases.
		switch( t_data.id ) {
			//ワールド1
		case 0: //1 : 平原・足あと
			// Every three-layer case fills all five per-layer field groups for layers 1, 2 and 3.
			// A new case that sets bgLayerCount to 3 but skips a layer leaves that layer at zero
			// with a null name.
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			// Across the layered cases, the speed always rises from layer 1 to layer 3; here it
			// goes 0.2, 2, 4.
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			// The Y offsets differ from case to case. Here layer 1 sits highest at 228 and layer 3
			// lowest at -60.
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			// With a width of 512 and a count of 3, each layer's width times count is 1536. Cases
			// that widen layer 2 to 1024 with a count of 5 reach 5120 for that layer.
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			// The sprite names for ids 0–2 are identical except for layer 3, so these three ids
			// differ only in the layer-3 image.
			t_data.bgSpriteName_1 = "battleBg_00_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_00_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_00_C01";//奥
			break;
		// All numbers match case 0; only the layer-3 sprite changes to C02.
		case 1: //2 : 平原・点
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_00_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_00_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_00_C02";//奥
			break;
		// Again identical to case 0 apart from the layer-3 sprite, which is C03.
		case 2: //3 : 平原・風車
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_00_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_00_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_00_C03";//奥
			break;
			//インド
		case 100: //101 : インド・門
			// The 100-range copies the numbers of ids 0–2 exactly but switches every sprite to the
			// 01 group. As before, only the layer-3 variant differs between 100, 101 and 102.
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_01_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_01_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_01_C01";//奥
			break;
		case 101: //102 : インド・街並み
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_01_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_01_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_01_C02";//奥
			break;
		case 102: //103 : インド・城
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 228; 
			t_data.bgY_2 = 5;
			t_data.bgY_3 = -60;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_01_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_01_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_01_C03";//奥
			break;
			//海・タイ
		case 200: //201 : 海
			// The 200-range raises layer-1 speed to 0.5 and uses Y offsets 200, 120, 200, so layer
			// 3 shares layer 1's height.
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_02_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_02_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_02_C01";//奥
			break;
		case 201: //202 : 海・街並み
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_02_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_02_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_02_C02";//奥
			break;
		// Case 202 has no body of its own and stacks onto 203, so both ids return the C03 layer-3
		// sprite. C# allows empty labels to fall through in this way.
		case 202:
		case 203: //204 : 海・港
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_02_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_02_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_02_C03";//奥
			break;
		// The 300-range repeats the 200-range numbers exactly and differs only in using the 03
		// sprite group.
		case 300: //301 ： タイ・古式ボクシング場
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_03_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_03_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_03_C01";//奥
			break;
		case 301: //302 : タイ・立体文字看板
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_03_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_03_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_03_C02";//奥
			break;
		case 302: //303 : タイ・ゲート
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.5f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 200; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 200;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_03_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_03_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_03_C03";//奥
			break;
			//砂漠
		case 400: //400 : 砂漠（遺跡）
		// Case 402 shares the body of 400 and gets layer-3 sprite C02 with layer-3 Y at -75.
		case 402:
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -75;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C02";//奥
			break;
		// Here the numbers are the same as for 400; only the layer-3 sprite changes to C01.
		case 401: //401 : 砂漠（遺跡台）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -75;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C01";//奥
			break;
		// Layer 3 drops to -100 here, compared with -75 in 400 and 401, and uses C04.
		case 403: //403 : 砂漠（遺跡穴）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -100;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C04";//奥
			break;
		// Ids 600 and 601 share this body. It matches 403 except that the layer-3 sprite is C03.
		case 600: //601 : エジプト（ピラミッド前）
		case 601:
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -100;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C03";//奥
			break;
		// Every field except id equals the 400/402 result: Y offsets 205, -30, -75 and sprite C02.
		case 602: //603 : エジプト（ピラミッド）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -75;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C02";//奥
			break;
		// Every field except id equals the 403 result: layer-3 Y -100 and sprite C04.
		case 603: //604 : スフィンクス（ピラミッド上）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -30;
			t_data.bgY_3 = -100;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C04";//奥
			break;
		// Ids 800 and 802 share this body. Layers 1 and 2 switch to the A02/B02 sprites, and layer
		// 2 moves down to -75.
		case 800: //801 : スフィンクス
		case 802:
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -75;
			t_data.bgY_3 = -75;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C02";//奥
			break;
		// Same as 800 except that the layer-3 sprite is C01.
		case 801: //802 : スフィンクス（人間の顔）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -75;
			t_data.bgY_3 = -75;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C01";//奥
			break;
		// Here layer 3 drops to -100 and uses C04, while layers 1 and 2 stay as in 800.
		case 803: //804 : スフィンクス（神殿）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 205; 
			t_data.bgY_2 = -75;
			t_data.bgY_3 = -100;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_04_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_04_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_04_C04";//奥
			break;
			//古代遺跡
		case 1000: //1000: 古代遺跡(男性）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C03"; //奥
			break;
		case 1001: //1001: 古代遺跡(女性）
		// Case 1003 shares 1001's body, so the two ids produce the same fields apart from id.
		case 1003:
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C01"; //奥
			break;
		case 1002: //1002: 古代遺跡(女性？)
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C02"; //奥
			break;
		// From 1010 onward, layer 2 returns to a width of 512 and a count of 3 but keeps speed 1,
		// and uses the A01/B04 sprites.
		case 1010: //1010 : 古代遺跡(壺）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B04"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C03"; //奥
			break;
		case 1011: //1011 : 古代遺跡（男性顔）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B04"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C01"; //奥
			break;
		case 1012: //1012 : 古代遺跡（女性顔）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B04"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C02"; //奥
			break;
		// Layer 3 moves to -130 here, against -103 in 1010–1012, and switches to C04 with middle
		// sprite B01.
		case 1013: //1013 : 古代遺跡（女性像）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C04"; //奥
			break;
		// Ids 1020–1022 lower layer 3 further to -135 and differ only in the layer-3 sprite: C03,
		// C01 and C02.
		case 1020: //1020 : 古代遺跡（男性達）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -135;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C03"; //奥
			break;
		case 1021: //1021 : 古代遺跡（女性達）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -135;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C01"; //奥
			break;
		case 1022: //1022 : 古代遺跡（男女）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -135;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C02"; //奥
			break;
		// Layer 3 goes back to -130 with C04, so apart from id this record equals 1013.
		case 1023: //1023 : 古代遺跡（男女像）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_06_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_06_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_06_C04"; //奥
			break;
			//アボリジナル遺跡
		case 1100: //1100: アボリジナル墓
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_07_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_07_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_07_C03"; //奥
			break;
		case 1101: //1101: アボリジナル絵画
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_07_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_07_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_07_C01"; //奥
			break;
		case 1102: //1102 : アボリジナル踊り
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 223; 
			t_data.bgY_2 = 10;
			t_data.bgY_3 = -103;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_07_A02"; //手前
			t_data.bgSpriteName_2 = "battleBg_07_B05"; //中盤
			t_data.bgSpriteName_3 = "battleBg_07_C02"; //奥
			break;
			//アフリカ
		case 1200: //1200 : アフリカ（部族）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 134; 
			t_data.bgY_2 = -106;
			t_data.bgY_3 = -115;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_12_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_12_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_15_C02"; //奥
			break;
		// Compared with 1200, layer 2 moves to Y 0 and takes B03 from the 15 group; the rest is
		// unchanged.
		case 1210: //1210 : アフリカ（ジャングル）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 1024f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 134; 
			t_data.bgY_2 = 0;
			t_data.bgY_3 = -115;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 5;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_12_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_15_B03"; //中盤
			t_data.bgSpriteName_3 = "battleBg_15_C02"; //奥
			break;
			//アフリカ・痕
		case 1300: //13000 : アフリカ・痕
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 0.7f;
			t_data.bgSpeed_3 = 3f;
			t_data.bgY_1 = 160; 
			t_data.bgY_2 = -65;
			t_data.bgY_3 = -137;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_12_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_12_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_12_C01"; //奥
			break;
			//インカ遺跡
		case 1400: //14000 : インカ遺跡
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 0.7f;
			t_data.bgSpeed_3 = 3f;
			t_data.bgY_1 = 160; 
			t_data.bgY_2 = -65;
			t_data.bgY_3 = -137;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_13_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_13_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_13_C01"; //奥
			break;
			//南米
		case 1500: //15000 : 南米
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C01"; //奥
			break;
		// Same as 1500 apart from the layer-3 sprite, C03.
		case 1501: //15001 : 南米
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C03"; //奥
			break;
		// Same as 1500 apart from the layer-3 sprite, C02.
		case 1502: //15002 : 南米
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C02"; //奥
			break;
			//南米・監獄
		case 1600: //16000 : 南米・監獄
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C04"; //奥
			break;
		case 1601: //16001 : 南米・監獄
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C03"; //奥
			break;
		case 1602: //16002 : 南米・監獄
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 1f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 120; 
			t_data.bgY_2 = 100;
			t_data.bgY_3 = 90;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_11_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_11_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_11_C02"; //奥
			break;
			//フランク城插し絵・演出
		case 1700: //17000 : FRANK_CASTLE
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 195; 
			t_data.bgY_2 = -10;
			t_data.bgY_3 = -110;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_15_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_15_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_15_C02"; //奥
			break;
		// Compared with 1700, layer 3 drops to -130 and layers 2 and 3 switch to B01/C01.
		case 1701: //17001 : FRANK_CASTLE
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 195; 
			t_data.bgY_2 = -10;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_15_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_15_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_15_C01"; //奥
			break;
			//新型ピラミッド世界
		case 1800: //18000 : 新型ピラミッド
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 195; 
			t_data.bgY_2 = -10;
			t_data.bgY_3 = -110;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_16_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_16_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_16_C02"; //奥
			break;
		case 1801: //18001 : 新型ピラミド
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 195; 
			t_data.bgY_2 = -10;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_16_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_16_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_16_C01"; //奥
			break;
			//オーストラリア
		case 2000: //20000 : オーストラリア
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 92; 
			t_data.bgY_2 = 146;
			t_data.bgY_3 = 95;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_08_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_08_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_08_C01"; //奥
			break;
			//南極
		case 2100: //21000 : 南極
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 92; 
			t_data.bgY_2 = 146;
			t_data.bgY_3 = 95;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_09_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_09_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_09_C01"; //奥
			break;
			//古代中国
			#region 古代中国.
		case 2200: //22000 : 古代中国
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4f;
			t_data.bgY_1 = 90; 
			t_data.bgY_2 = 120;
			t_data.bgY_3 = 95;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_10_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_10_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_10_C01"; //奥
			break;
		#endregion
			//世界地図
		case 2400: //24000世界地図
			// Speeds 0.2, 1.5, 3 with Y offsets 180, 98, -147.
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1.5f;
			// The int literal 3 converts implicitly to float, so this stores 3f just as the other
			// cases' float literals do.
			t_data.bgSpeed_3 = 3;
			t_data.bgY_1 = 180; 
			t_data.bgY_2 = 98;
			t_data.bgY_3 = -147;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_17_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_17_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_17_C01"; //奥
			break;
		// Compared with 2400, layers 2 and 3 speed up to 2 and 4, and the layer-3 sprite becomes
		// C02.
		case 2401: //24001: 世界地図
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 180; 
			t_data.bgY_2 = 98;
			t_data.bgY_3 = -147;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_17_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_17_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_17_C02"; //奥
			break;
		// Same speeds as 2400 but with Y offsets 240, 137, -130 and middle sprite B02.
		case 2500: //25000: 世界地図（ひだまり）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 1.5f;
			t_data.bgSpeed_3 = 3;
			t_data.bgY_1 = 240; 
			t_data.bgY_2 = 137;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_17_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_17_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_17_C01"; //奥
			break;
		// This pairs with 2500 the way 2401 pairs with 2400: faster layers 2 and 3 and sprite C02.
		case 2501: //25001: 世界地図（ひだまり）
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 240; 
			t_data.bgY_2 = 137;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_17_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_17_B02"; //中盤
			t_data.bgSpriteName_3 = "battleBg_17_C02"; //奥
			break;
			//日本
			//日本・剣道
		case 2600: //26000: 日本・剣道
			// Ids 2600–2603 share speeds 0.2, 2, 4 and Y offsets 100, 115, -130. They differ only
			// in the layer-3 sprite: C01, C02, C03, C05.
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 100; 
			t_data.bgY_2 = 115;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_14_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_14_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_14_C01"; //奥
			break;
		case 2601: //26001: 日本・剣道
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 100; 
			t_data.bgY_2 = 115;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_14_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_14_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_14_C02"; //奥
			break;
		case 2602: //26002: 日本・剣道
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 100; 
			t_data.bgY_2 = 115;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_14_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_14_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_14_C03"; //奥
			break;
		case 2603: //26003: 日本・剣道
			t_data.bgLayerCount = 3;
			t_data.bgW_1 = 512f;
			t_data.bgW_2 = 512f;
			t_data.bgW_3 = 512f;
			t_data.bgSpeed_1 = 0.2f;
			t_data.bgSpeed_2 = 2f;
			t_data.bgSpeed_3 = 4;
			t_data.bgY_1 = 100; 
			t_data.bgY_2 = 115;
			t_data.bgY_3 = -130;
			t_data.bgCount_1 = 3;
			t_data.bgCount_2 = 3;
			t_data.bgCount_3 = 3;
			t_data.bgSpriteName_1 = "battleBg_14_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_14_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_14_C05"; //奥
			break;

		// This branch catches every id without a label, including negative ones and gaps such as 3
		// or 1004. Its values equal case 0 except that bgY_1 is 118 instead of 228. For example,
		// getData(5) returns id 5 with case-0 sprites and isCheck false.
		default:
			t_data.bgLayerCount = 3;
			t_data.bgW_1		= 512f;
			t_data.bgW_2		= 512f;
			t_data.bgW_3		= 512f;
			t_data.bgSpeed_1	= 0.2f;
			t_data.bgSpeed_2	= 2f;
			t_data.bgSpeed_3	= 4f;
			t_data.bgY_1		= 118; 
			t_data.bgY_2		= 5;
			t_data.bgY_3		= -60;
			t_data.bgCount_1	= 3;
			t_data.bgCount_2	= 3;
			t_data.bgCount_3	= 3;
			t_data.bgSpriteName_1 = "battleBg_00_A01"; //手前
			t_data.bgSpriteName_2 = "battleBg_00_B01"; //中盤
			t_data.bgSpriteName_3 = "battleBg_00_C01"; //奥
			// Clearing isCheck after the fill lets a caller still draw the fallback layers while
			// knowing the id was unmatched.
			t_data.isCheck = false;
			break;
		//System(章には含まれない)
		case 10000:
			// System ids describe a single layer with zero width and zero speed. All layer-2 and
			// layer-3 fields keep their defaults, so those sprite names stay null.
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			// Setting loadUrl to 1 is the only field that separates these records from the battle
			// backgrounds, apart from the layer count.
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "camp_bg"; //キャンプ背景
			break;
		case 10001:
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "weapon_bg"; //装備メニュー背景
			break;
		case 10002:
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "class_change_bg";
			break;
		case 10003:
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "monster_bg";
			break;
		case 10004:
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "bar_back";
			break;
		case 10005:
			t_data.bgLayerCount = 1;
			t_data.bgW_1 = 0f;
			t_data.bgSpeed_1 = 0f;
			t_data.bgY_1 = 0f;
			t_data.bgCount_1 = 1;
			t_data.loadUrl = 1;
			t_data.bgSpriteName_1 = "house_bg";
			break;
		}
		// Each call returns its own new object, so a caller can change the fields without
		// affecting other results.
		return t_data;
	}
	
	/// <summary>
	/// Data.
	/// </summary>
	public class Data{
		/// <summary>
		/// The id is copied from the getData argument, and the switch in getData reads it from
		/// here.
		/// </summary>
		public int id = 0;
		/// <summary>
		/// getData only ever sets this to 3 or 1. getImageFileNameList ignores it and looks at the
		/// names instead.
		/// </summary>
		public int bgLayerCount = 0;
		public float bgW_1 = 0;
		public float bgW_2 = 0;
		public float bgW_3 = 0;
		/// <summary>
		/// The per-layer speeds; across the table they run from 0 up to 4.
		/// </summary>
		public float bgSpeed_1 = 0;
		public float bgSpeed_2 = 0;
		public float bgSpeed_3 = 0;
		/// <summary>
		/// The per-layer Y offsets; they can be negative, down to -147 in the table.
		/// </summary>
		public float bgY_1 = 0;
		public float bgY_2 = 0;
		public float bgY_3 = 0;
		/// <summary>
		/// The tile count for each layer. It is 1 for the system ids, 3 for most layers and 5 for
		/// the widened 1024 layer 2.
		/// </summary>
		public int bgCount_1 = 0;
		public int bgCount_2 = 0;
		public int bgCount_3 = 0;
		/// <summary>
		/// The sprite names default to null. getData leaves names 2 and 3 null for the system ids,
		/// and getImageFileNameList relies on that to skip them.
		/// </summary>
		public string bgSpriteName_1;
		public string bgSpriteName_2;
		public string bgSpriteName_3;

		/// <summary>
		/// This is 0 for all layered ids and 1 for ids 10000–10005.
		/// </summary>
		public int loadUrl = 0;
		/// <summary>
		/// The declaration default is false, but getData always sets this to true before its
		/// switch. It ends false only for unmatched ids.
		/// </summary>
		public bool isCheck;

		/// <summary>
		/// Builds the list by checking the names in layer order 1, 2, 3 and adding each one that is
		/// neither null nor empty. getData(0) yields the three battleBg_00 names; getData(10000)
		/// yields only "camp_bg". Duplicate names are not removed.
		/// </summary>
		public List<string> getImageFileNameList() {
			// A new list is built on each call, so changing the returned list does not touch this
			// record.
			List<string> t_data = new List<string>();
			// IsNullOrEmpty skips both unset (null) and empty names, so no blank entry is ever
			// added.
			if( !string.IsNullOrEmpty(bgSpriteName_1) ) {
				t_data.Add( bgSpriteName_1 );
			}
			if( !string.IsNullOrEmpty(bgSpriteName_2) ) {
				t_data.Add( bgSpriteName_2 );
			}
			if( !string.IsNullOrEmpty(bgSpriteName_3) ) {
				t_data.Add( bgSpriteName_3 );
			}
			// The list holds zero to three names in layer order; zero happens only if all three
			// names are null or empty.
			return t_data;
		}


	}

}

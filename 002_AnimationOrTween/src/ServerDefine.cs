/*
 * Builds server URLs from a base read from the GAME_SERVER_URL environment variable (a local base
 * when it is unset or empty), given a trailing slash so that "api/37" or "assetbundle/" plus a
 * name joins on cleanly.
 */
using System;

/// <summary>
/// 接続先の定義
/// </summary>
public class ServerDefine
{
	// 武器合成の接続ID
	public const int CONNECT_ID_WEAPON_COMPOSITION = 37;

	// 接続先URL（設定 GAME_SERVER_URL、なければローカル）
	public static string URL {
		get {
			string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			if(string.IsNullOrEmpty(url)) {
				url = "http://127.0.0.1:18080/";
			}
			if(!url.EndsWith("/")) {
				url += "/";
			}
			return url;
		}
	}

	// APIのURL
	public static string GetApiUrl(int _apiNo) {
		return URL + "api/" + _apiNo;
	}

	// アセットバンドルのURL
	public static string GetAssetBundleUrl(string _bundleName) {
		return URL + "assetbundle/" + _bundleName;
	}
}

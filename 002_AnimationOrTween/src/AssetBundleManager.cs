/*
 * Caches server zip bundles in persistent storage and tracks each bundle's version in PlayerPrefs.
 * Download compares the server's name-to-version map with the saved one and fetches new, changed
 * or missing bundles one by one in a coroutine, while callers poll downloadEndFlg, downloadNum and
 * CheckDownLoadError. The AssetBundleLoad* coroutines unzip cached bundles into memory by name and
 * type, and the Load* methods serve text entries from them, otherwise Resources.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

/// <summary>
/// アセットバンドルの管理。
/// バンドルはサーバーからダウンロードしてキャッシュに保存し、ロードしたものから素材を取り出す。
/// バンドル名は Resources からのパス（ディレクトリかファイル）、中身はそのファイル群（zip）。
/// バンドルにない素材は Resources から読む。
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	// ロードしたバンドルの種類（1〜3 は UnloadTmpBundles で解放する一時バンドル）
	public enum ASSET_TYPE
	{
		NORMAL = 0,
		/// <summary>
		/// SELECT_1 and OTHER_1 share the value 1, so unloading type 1 drops bundles loaded under
		/// either name.
		/// </summary>
		SELECT_1 = 1,
		OTHER_1 = 1,
		WORLD_2 = 2,
		TMP_3 = 3,
		BGM = 4,
	}

	public enum AssetBundleLoadType
	{
		NORMAL = 0,
	}

	private const string CACHE_DIR = "AssetBundle";
	private const string VERSION_KEY = "AssetBundleVer_";
	private const string STAGE_DATA_BUNDLE = "Data";

	private static AssetBundleManager _instance;
	public static AssetBundleManager instance {
		get {
			// Created on first access on a GameObject kept across scene loads, and Init runs right
			// away, so saved versions are in memory before any other call.
			if(_instance == null) {
				GameObject go = new GameObject("AssetBundleManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AssetBundleManager>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public bool downloadCheckEndFlg;
	public bool downloadEndFlg;
	public int downloadNum;
	public int downloadMaxNum;
	public bool loadEndFlg = true;

	// サーバーのバンドル一覧（名前→バージョン）とキャッシュ済みのバージョン
	private Dictionary<string, string> serverVersions = new Dictionary<string, string>();
	private Dictionary<string, string> localVersions = new Dictionary<string, string>();
	private List<string> downloadList = new List<string>();
	private List<string> errorList = new List<string>();

	// ロード済みバンドル（名前→素材名→中身）と種類
	private Dictionary<string, Dictionary<string, byte[]>> loadedBundles = new Dictionary<string, Dictionary<string, byte[]>>();
	private Dictionary<string, int> loadedTypes = new Dictionary<string, int>();

	public void Init() {
		localVersions.Clear();
		string saved = PlayerPrefs.GetString(VERSION_KEY + "List", string.Empty);
		// Names are stored newline-joined under the List key; an empty saved string splits into
		// one empty name, which the length check skips.
		foreach(string name in saved.Split('\n')) {
			if(name.Length > 0) {
				localVersions[name] = PlayerPrefs.GetString(VERSION_KEY + name, string.Empty);
			}
		}
		InitFlag();
	}

	public void InitFlag() {
		downloadCheckEndFlg = false;
		downloadEndFlg = false;
		downloadNum = 0;
		downloadMaxNum = 0;
		loadEndFlg = true;
		downloadList.Clear();
		errorList.Clear();
	}

	// キャッシュ済みバージョンをすべて保存し直す
	public void LocalSaveResVersionAll() {
		foreach(KeyValuePair<string, string> pair in localVersions) {
			PlayerPrefs.SetString(VERSION_KEY + pair.Key, pair.Value);
		}
		PlayerPrefs.SetString(VERSION_KEY + "List", string.Join("\n", localVersions.Keys));
		PlayerPrefs.Save();
	}

	private void LocalSaveResVersion(string _name, string _ver) {
		localVersions[_name] = _ver;
		LocalSaveResVersionAll();
	}

	// ステージデータを次回起動時に取り直す
	public void StageDataDownloadStart() {
		// Dropping the saved version makes the next Download find no local version for Data and
		// queue it, whatever the server version is.
		localVersions.Remove(STAGE_DATA_BUNDLE);
		PlayerPrefs.DeleteKey(VERSION_KEY + STAGE_DATA_BUNDLE);
		LocalSaveResVersionAll();
		if(loadedBundles.ContainsKey(STAGE_DATA_BUNDLE)) {
			loadedBundles.Remove(STAGE_DATA_BUNDLE);
			loadedTypes.Remove(STAGE_DATA_BUNDLE);
		}
	}

	// サーバーのリソース一覧から、更新のあるバンドルをダウンロードする
	public void Download(Dictionary<string, object> _bundleList) {
		InitFlag();
		serverVersions.Clear();
		foreach(KeyValuePair<string, object> pair in _bundleList) {
			serverVersions[pair.Key] = pair.Value.ToString();
			string localVer;
			// A bundle is queued when it was never saved, its saved version differs from the
			// server's, or its zip is missing from the cache.
			if(!localVersions.TryGetValue(pair.Key, out localVer) || localVer != serverVersions[pair.Key] || !File.Exists(GetCachePath(pair.Key))) {
				downloadList.Add(pair.Key);
			}
		}
		downloadMaxNum = downloadList.Count;
		downloadCheckEndFlg = true;
		// A copy is passed so the coroutine's list is independent of downloadList; with nothing
		// queued the coroutine finishes at once and downloadEndFlg is already true.
		StartCoroutine(DownloadList(new List<string>(downloadList)));
	}

	// エラーになったものを取り直す
	public IEnumerator ReDownloadStart() {
		// Failures are copied before clearing because DownloadList appends new failures to
		// errorList while it iterates.
		List<string> list = new List<string>(errorList);
		errorList.Clear();
		downloadEndFlg = false;
		yield return StartCoroutine(DownloadList(list));
	}

	private IEnumerator DownloadList(List<string> _list) {
		downloadEndFlg = false;
		foreach(string name in _list) {
			WWW www = new WWW(ServerDefine.GetAssetBundleUrl(name));
			while(!www.isDone) {
				yield return null;
			}
			if(!string.IsNullOrEmpty(www.error)) {
				Debug.Log("AssetBundle download error " + name + " : " + www.error);
				errorList.Add(name);
				continue;
			}
			string path = GetCachePath(name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, www.bytes);
			// Versions are saved per bundle as each succeeds, so an interrupted run refetches only
			// what is left. Example: three queued with one failing gives downloadNum 2 of
			// downloadMaxNum 3 and CheckDownLoadError true.
			LocalSaveResVersion(name, serverVersions[name]);
			// 入れ替わったバンドルはロードし直す
			loadedBundles.Remove(name);
			downloadNum++;
		}
		downloadEndFlg = true;
	}

	public bool CheckDownLoadError() {
		return errorList.Count > 0;
	}

	private string GetCachePath(string _name) {
		// A name with slashes, such as Sprites/SceneBg/bar_back.png, becomes nested folders under
		// AssetBundle, which is why DownloadList creates the directory first.
		return Path.Combine(Application.persistentDataPath, CACHE_DIR, _name + ".zip");
	}

	// キャッシュからバンドルをロードする
	public IEnumerator AssetBundleLoadFile(string _name, int _type) {
		loadEndFlg = false;
		// Waiting a frame lets callers see loadEndFlg false; the load itself then runs
		// synchronously within one frame.
		yield return null;
		LoadBundle(_name, _type);
		loadEndFlg = true;
	}

	public IEnumerator AssetBundleLoadDirectory(string _name, int _type) {
		return AssetBundleLoadFile(_name, _type);
	}

	public IEnumerator AssetBundleLoadFileList(List<string> _nameList, int _type) {
		loadEndFlg = false;
		yield return null;
		foreach(string name in _nameList) {
			LoadBundle(name, _type);
		}
		loadEndFlg = true;
	}

	private void LoadBundle(string _name, int _type) {
		// Already-loaded bundles are kept, and a bundle with no saved version or no cached zip is
		// skipped without error, so later lookups fall back to Resources.
		if(loadedBundles.ContainsKey(_name)) {
			return;
		}
		string path = GetCachePath(_name);
		if(!localVersions.ContainsKey(_name) || !File.Exists(path)) {
			return;
		}
		Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>();
		using(ZipArchive zip = ZipFile.OpenRead(path)) {
			foreach(ZipArchiveEntry entry in zip.Entries) {
				using(Stream s = entry.Open())
				using(MemoryStream ms = new MemoryStream()) {
					s.CopyTo(ms);
					// Entries are keyed by file name without folder or extension, so same-named
					// files in different folders overwrite each other and the last one read wins.
					assets[Path.GetFileNameWithoutExtension(entry.FullName)] = ms.ToArray();
				}
			}
		}
		loadedBundles[_name] = assets;
		loadedTypes[_name] = _type;
	}

	// 一時バンドルの解放
	public void UnloadTmpBundles(int _type, bool _unloadAllLoadedObjects) {
		List<string> names = new List<string>();
		foreach(KeyValuePair<string, int> pair in loadedTypes) {
			if(pair.Value == _type) {
				names.Add(pair.Key);
			}
		}
		foreach(string name in names) {
			loadedBundles.Remove(name);
			loadedTypes.Remove(name);
		}
	}

	public void UnLoadBundlesBgm() {
		UnloadTmpBundles((int)ASSET_TYPE.BGM, true);
	}

	// バンドル内の素材を読む。なければ _resourcesFlag のとき Resources から読む
	public T LoadResource<T>(string _bundleName, string _name, string _ext = "", bool _resourcesFlag = true) where T : Object {
		T asset = LoadFromBundle<T>(_bundleName, _name);
		// With _resourcesFlag false a missed bundle lookup returns null instead of trying
		// Resources.
		if(asset != null || !_resourcesFlag) {
			return asset;
		}
		return Resources.Load<T>(_bundleName + "/" + _name);
	}

	// ファイル単位のバンドルから読む
	public T LoadResourceFromFileName<T>(string _path, string _fileName, string _ext) where T : Object {
		// Example: ("Sprites/SceneBg/", "bar_back", ".png") looks in bundle
		// Sprites/SceneBg/bar_back.png for entry bar_back, then at Resources path
		// Sprites/SceneBg/bar_back.
		T asset = LoadFromBundle<T>(_path + _fileName + _ext, _fileName);
		if(asset != null) {
			return asset;
		}
		return Resources.Load<T>(_path + _fileName);
	}

	// バンドルにはテキストだけが入る（絵や音は Resources の空のもの）
	private T LoadFromBundle<T>(string _bundleName, string _name) where T : Object {
		Dictionary<string, byte[]> assets;
		byte[] data;
		// Any type other than TextAsset returns null here, so sprites, clips and other assets
		// always come from Resources.
		if(typeof(T) != typeof(TextAsset) || !loadedBundles.TryGetValue(_bundleName, out assets) || !assets.TryGetValue(_name, out data)) {
			return null;
		}
		TextAsset text = new TextAsset(data);
		text.name = _name;
		return text as T;
	}

	// 分割スプライト
	public Sprite[] LoadSliceSprites(string _bundleName, string _name, string _ext, bool _resourcesFlag = true) {
		return Resources.LoadAll<Sprite>(_bundleName + "/" + _name);
	}

	public Sprite[] LoadSliceSpritesFromFileName(string _path, string _fileName, string _ext, bool _resourcesFlag = true) {
		return Resources.LoadAll<Sprite>(_path + _fileName);
	}

	public AudioClip LoadSoundResource(string _fileName) {
		return LoadResourceFromFileName<AudioClip>("Sounds/", _fileName, ".wav");
	}

	public Sprite LoadAdvCharaResource(int _charaId) {
		// The ID is zero-padded to four digits: 12 becomes advChara_0012.
		return LoadResourceFromFileName<Sprite>("Sprites/advChara/", "advChara_" + string.Format("{0:D4}", _charaId), ".png");
	}

	// 報酬アイコンのバンドル名（1:武器 2:アイテム 6:ユニット、それ以外はなし）
	public string GetAssetBundleFileNameFromItemType(int _type, int _id) {
		if(_type == DefineData.ITEM_TYPE_WEAPON) {
			return "Sprites/WeaponIcon/weaponIconSprite_" + WeaponMasterData.Get(_id).imageId + ".png";
		}else if(_type == DefineData.ITEM_TYPE_ITEM) {
			return "Sprites/ItemIcon/" + string.Format("{0:D4}", ItemMasterData.Get(_id).imageId) + ".png";
		}else if(_type == 6) {
			return "Sprites/activeIcon/activeIcon_" + string.Format("{0:D4}", UnitMasterData.Get(_id).charaId) + ".png";
		}
		return string.Empty;
	}

	public static string GetAssetBundleFileNameWorldMap(int _mapNo) {
		return "worldMap_" + string.Format("{0:D2}", _mapNo);
	}
}

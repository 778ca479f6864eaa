// Stand-in for the Unity engine: Application, Screen, Time, Debug, Resources, TextAsset, PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		internal static string dataPath;

		public static int targetFrameRate = -1;

		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null) dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				// When PERSISTENT_DATA_PATH is unset, each process gets a new temporary folder, so
				// saved prefs start empty on every run; Unity keeps one folder per app.
				if (string.IsNullOrEmpty(dataPath)) dataPath = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
		}

		public static string loadedLevelName { get { return Engine.sceneName; } }

		public static void LoadLevel(string name) { Engine.pendingScene = name; }

		/// <summary>
		/// This only logs, where Unity opens the address; Quit below also only logs, and the
		/// process runs on.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("open url: " + url); }

		public static void Quit() { Debug.Log("quit"); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1f;
		public static int frameCount;
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.WriteLine("[" + Time.frameCount + "] " + message); }

		public static void LogError(object message) { Console.WriteLine("[" + Time.frameCount + "] error: " + message); }
	}

	public class TextAsset : Object
	{
		internal byte[] data;

		internal TextAsset() { }

		public TextAsset(byte[] bytes) { data = bytes; }

		public byte[] bytes { get { return data; } }

		public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Find(path) ?? Load(path, typeof(GameObject));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			// This gives at most the one asset that Load finds at this exact path; Unity returns
			// every asset of the type in the folder.
			T one = Load<T>(path);
			return one == null ? new T[0] : new T[] { one };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = Find(path);
				if (text != null || type == typeof(TextAsset)) return text;
			}
			string key = type.FullName + ":" + path;
			Object asset;
			if (loaded.TryGetValue(key, out asset)) return asset;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// A path with nothing behind it still gives a placeholder object or component, cached
			// by type and path; Unity returns null for an asset it cannot find.
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = new GameObject(name, false);
				prefab.placeholder = true;
				asset = type == typeof(GameObject) || type == typeof(Object) ? (Object)prefab : prefab.GetComponent(type);
			}
			else
			{
				asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
			}
			loaded[key] = asset;
			return asset;
		}

		static TextAsset Find(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string extension in new[] { "", ".txt", ".json", ".bytes", ".csv" })
				if (File.Exists(file + extension))
					return new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(file + extension) };
			return null;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values != null && file == path) return values;
				file = path;
				values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				AppDomain.CurrentDomain.ProcessExit -= Exit;
				AppDomain.CurrentDomain.ProcessExit += Exit;
				return values;
			}
		}

		static void Exit(object sender, EventArgs e) { Save(); }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			int result;
			return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
		}

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			if (values != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
	}

	public class AsyncOperation : YieldInstruction
	{
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		byte[] body;

		public string error;
		public bool isDone;

		public WWW(string url) : this(url, (HttpContent)null) { }

		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData)) { }

		/// <summary>
		/// The request blocks until the answer arrives, so isDone is already true on return;
		/// Unity's WWW loads in the background.
		/// </summary>
		WWW(string url, HttpContent content)
		{
			HttpRequestMessage request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = content };
			try
			{
				HttpResponseMessage response = client.SendAsync(request).Result;
				body = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				body = new byte[0];
				error = (e.InnerException ?? e).Message;
			}
			isDone = true;
		}

		public byte[] bytes { get { return body; } }

		public string text { get { return Encoding.UTF8.GetString(body); } }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}
}

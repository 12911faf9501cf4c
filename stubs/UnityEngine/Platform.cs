// Stand-in for the Unity engine (UnityEngine): Input, Screen, Application, Debug, PlayerPrefs and WWW (loopback HTTP only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended = 3 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode
	{
		Escape = 27, Space = 32, A = 97, D = 100, RightArrow = 275, LeftArrow = 276
	}
	public static class Input
	{
		public static bool GetKey(KeyCode k) => Host._down.Contains(k) || Host._held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => Host._down.Contains(k);
		public static int touchCount => Host._touches.Length;
		public static Touch[] touches => (Touch[])Host._touches.Clone();
		public static Vector3 acceleration => Host.Acceleration;
	}
	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public static class Screen
	{
		public static int width => 800;
		public static int height => 480;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
	public enum RuntimePlatform { Android = 11 }
	public static class Application
	{
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static void Quit() => Host.QuitRequested = true;
		public static void LoadLevelAdditive(string n) => Host.Load(n, true);
		public static void OpenURL(string url) => Host.Log("OpenURL: " + url);
	}
	public static class Debug
	{
		public static void Log(object m) => Host.Log(m?.ToString() ?? "Null");
		public static void LogError(object m) => Host.Log("ERROR: " + m);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> _d;
		static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is { Length: > 0 } p ? p
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "game", "playerprefs.txt");
		static Dictionary<string, object> D
		{
			get
			{
				if (_d != null) return _d;
				_d = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string l in File.ReadAllLines(FilePath))
					{
						string[] p = l.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						_d[k] = p[0] == "i" ? int.Parse(v) : v;
					}
				return _d;
			}
		}
		static T Get<T>(string k, T d) => D.TryGetValue(k, out object v) && v is T t ? t : d;
		static void Set(string k, object v) { D[k] = v; Save(); }
		public static int GetInt(string k, int d = 0) => Get(k, d);
		public static string GetString(string k, string d = "") => Get(k, d);
		public static void SetInt(string k, int v) => Set(k, v);
		public static void SetString(string k, string v) => Set(k, v ?? "");
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, D.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value.ToString())));
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly Task _task;
		readonly System.Threading.CancellationTokenSource _cancel = new System.Threading.CancellationTokenSource();
		byte[] _bytes = new byte[0];
		string _error;
		public string url { get; }
		public WWW(string url) : this(url, null) { }
		public WWW(string url, byte[] postData)
		{
			this.url = url;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u) || !(u.IsLoopback || u.Host == "localhost")) { _error = "Could not resolve host"; _task = Task.CompletedTask; return; }
			var m = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, u);
			if (postData != null)
			{
				m.Content = new ByteArrayContent(postData);
				m.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			_task = Task.Run(async () =>
			{
				try
				{
					var r = await _http.SendAsync(m, _cancel.Token);
					_bytes = await r.Content.ReadAsByteArrayAsync();
					if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { _error = e is TaskCanceledException ? "Request timed out" : e.Message; }
			});
		}
		public bool isDone { get { try { _task.Wait(TimeSpan.FromSeconds(30)); } catch { } return _task.IsCompleted; } }
		public string error => isDone ? _error : null;
		public byte[] bytes => isDone ? _bytes : new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public Texture2D texture => bytes.Length > 0 ? new Texture2D(0, 0) { name = url } : null;
		public void Dispose() => _cancel.Cancel();
	}
}

// Stand-in for the Unity engine (UnityEngine): Input, Screen, Application, Debug, PlayerPrefs and WWW (loopback HTTP only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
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

	public enum KeyCode { Escape = 27, Space = 32, A = 97, D = 100, RightArrow = 275, LeftArrow = 276 }
	public static class Input
	{
		public static bool GetKey(KeyCode pKey)
		{
			return Host._down.Contains(pKey);
		}

		public static bool GetKeyDown(KeyCode pKey)
		{
			// Same test as GetKey, so this is true on every frame the key is held. Unity's
			// GetKeyDown is true only on the frame the key goes down.
			return Host._down.Contains(pKey);
		}

		public static int touchCount
		{
			get
			{
				return Host._touches.Length;
			}
		}

		public static Touch[] touches
		{
			get
			{
				return (Touch[])Host._touches.Clone();
			}
		}

		public static Vector3 acceleration
		{
			get
			{
				return Host.Acceleration;
			}
		}
	}

	public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public static class Screen
	{
		static ScreenOrientation _orientation = ScreenOrientation.LandscapeLeft;

		public static int width
		{
			get
			{
				// Fixed at 800 by 480, unlike Unity, which reports the real screen size.
				return 800;
			}
		}

		public static int height
		{
			get
			{
				return 480;
			}
		}

		public static ScreenOrientation orientation
		{
			get
			{
				return _orientation;
			}
			set
			{
				_orientation = value;
			}
		}
	}

	public enum RuntimePlatform { Android = 11 }
	public static class Application
	{
		public static bool isEditor
		{
			get
			{
				return false;
			}
		}

		public static RuntimePlatform platform
		{
			get
			{
				return RuntimePlatform.Android;
			}
		}

		public static void Quit()
		{
			Host.QuitRequested = true;
		}

		public static void LoadLevelAdditive(string pName)
		{
			Host.Load(pName, true);
		}

		public static void OpenURL(string pUrl)
		{
			Host.Log("OpenURL: " + pUrl);
		}
	}

	public static class Debug
	{
		public static void Log(object pMessage)
		{
			Host.Log(pMessage == null ? "Null" : pMessage.ToString() ?? "Null");
		}

		public static void LogError(object pMessage)
		{
			Host.Log("ERROR: " + pMessage);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
				if (!string.IsNullOrEmpty(path))
					return path;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "game", "playerprefs.txt");
			}
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values != null)
					return _values;
				_values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
							continue;
						string key = Uri.UnescapeDataString(parts[1]);
						string value = Uri.UnescapeDataString(parts[2]);
						if (parts[0] == "i")
							_values[key] = int.Parse(value);
						else
							_values[key] = value;
					}
				return _values;
			}
		}

		static T Get<T>(string pKey, T pDefault)
		{
			object value;
			if (Values.TryGetValue(pKey, out value) && value is T)
				return (T)value;
			return pDefault;
		}

		static void Set(string pKey, object pValue)
		{
			Values[pKey] = pValue;
			Save();
		}

		public static int GetInt(string pKey, int pDefault = 0)
		{
			return Get(pKey, pDefault);
		}

		public static string GetString(string pKey, string pDefault = "")
		{
			return Get(pKey, pDefault);
		}

		public static void SetInt(string pKey, int pValue)
		{
			Set(pKey, pValue);
		}

		public static void SetString(string pKey, string pValue)
		{
			Set(pKey, pValue ?? "");
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllLines(FilePath, Values.Select(entry => (entry.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(entry.Key) + "\t" + Uri.EscapeDataString(entry.Value.ToString())));
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient();
		readonly Task _task;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		byte[] _bytes = new byte[0];
		string _error;
		public string url { get; private set; }
		static WWW()
		{
			_http.Timeout = TimeSpan.FromSeconds(20);
		}

		public WWW(string pUrl) : this(pUrl, null)
		{
		}

		public WWW(string pUrl, byte[] pPostData)
		{
			url = pUrl;
			Uri uri;
			// Only loopback addresses are fetched. Any other URL fails at once with a resolve
			// error, unlike Unity, which sends the request.
			if (!Uri.TryCreate(pUrl, UriKind.Absolute, out uri) || !(uri.IsLoopback || uri.Host == "localhost"))
			{
				_error = "Could not resolve host";
				_task = Task.CompletedTask;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(pPostData == null ? HttpMethod.Get : HttpMethod.Post, uri);
			if (pPostData != null)
			{
				request.Content = new ByteArrayContent(pPostData);
				request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			_task = Task.Run(() =>
			{
				try
				{
					HttpResponseMessage response = _http.SendAsync(request, _cancel.Token).GetAwaiter().GetResult();
					_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (!response.IsSuccessStatusCode)
						_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception exception)
				{
					_error = exception is TaskCanceledException ? "Request timed out" : exception.Message;
				}
			});
		}

		public bool isDone
		{
			get
			{
				try
				{
					// Blocks the caller for up to 30 seconds waiting for the request, whereas
					// Unity's isDone returns at once.
					_task.Wait(TimeSpan.FromSeconds(30));
				}
				catch
				{
				}
				return _task.IsCompleted;
			}
		}

		public string error
		{
			get
			{
				return isDone ? _error : null;
			}
		}

		public byte[] bytes
		{
			get
			{
				return isDone ? _bytes : new byte[0];
			}
		}

		public string text
		{
			get
			{
				return System.Text.Encoding.UTF8.GetString(bytes);
			}
		}

		public Texture2D texture
		{
			get
			{
				if (bytes.Length == 0)
					return null;
				// Returns an empty texture named after the URL without decoding the downloaded
				// bytes, unlike Unity, which loads the image.
				Texture2D texture = new Texture2D(0, 0);
				texture.name = url;
				return texture;
			}
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}

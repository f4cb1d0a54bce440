// Stand-in for UnityEngine's runtime services (Time, Input, Screen, Application, PlayerPrefs, Resources,
// Debug, audio, Animation, textures, WWW, yield instructions), with only what the game calls.
// Audio plays nothing; an AudioClip is a blank placeholder with a name and a length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		/// <summary>
		/// Every frame advances by this fixed 1/60 s before timeScale is applied, where Unity
		/// measures the real frame time.
		/// </summary>
		internal static float realDelta = 1f / 60f;
		internal static float now;

		public static float deltaTime { get { return realDelta * timeScale; } }

		public static float time { get { return now; } }
	}

	public enum KeyCode { Escape, Alpha0, Alpha1, Alpha2 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool held, released;
		internal static Vector3 pointer;

		public static Vector3 mousePosition { get { return pointer; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static bool GetMouseButton(int button) { return button == 0 && held; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 720 by 1280 here, while Unity reports the real screen.
		/// </summary>
		public static int width { get { return 720; } }

		public static int height { get { return 1280; } }
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static int targetFrameRate = 60;

		/// <summary>
		/// Always Android here, whatever the host runs on, unlike Unity.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void Quit() { Debug.Log("[Application] Quit"); Engine.quitting = true; }

		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	// Kept in memory; the host loads and saves them (Engine.LoadPrefs / SavePrefs).
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }

		public static void SetInt(string key, int value) { values[key] = value; }

		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : string.Empty; }

		public static void SetString(string key, string value) { values[key] = value; }

		public static void DeleteAll() { values.Clear(); }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Text assets come from the Resources folder copied beside the build; prefabs from what the host registered.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset))
			{
				// Only a .txt file is found here, while Unity also loads other text extensions
				// such as .json or .bytes.
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
				if (!File.Exists(file)) return null;
				TextAsset asset = new TextAsset { text = File.ReadAllText(file) };
				asset.name = Path.GetFileName(path);
				return asset;
			}
			return registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}
	}

	public sealed class AudioClip : Object
	{
		readonly float clipLength;

		public AudioClip(string name, float length) { this.name = name; clipLength = length; }

		public float length { get { return clipLength; } }
	}

	public enum AudioRolloffMode { Logarithmic }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public AudioRolloffMode rolloffMode;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		bool playing;

		public bool isPlaying { get { return playing; } }

		/// <summary>
		/// isPlaying stays true until Stop or Pause. In Unity it turns false when a non-looping
		/// clip ends.
		/// </summary>
		public void Play() { playing = true; }

		public void Stop() { playing = false; }

		public void Pause() { playing = false; }
	}

	// Plays nothing: it records the clip that was asked for.
	public class Animation : Behaviour
	{
		public string lastPlayed;

		/// <summary>
		/// Returns true even for a name with no clip, where Unity returns false.
		/// </summary>
		public bool Play(string animation) { lastPlayed = animation; return true; }
	}

	public class Texture : Object { }

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { }

		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		readonly System.Threading.Tasks.Task<byte[]> task;

		public WWW(string url) { task = client.GetByteArrayAsync(url); }

		internal bool isDone { get { return task.IsCompleted; } }

		public string error
		{
			get { return !task.IsCompleted ? null : task.IsFaulted || task.IsCanceled ? (task.Exception?.GetBaseException().Message ?? "cancelled") : null; }
		}

		public string text { get { return task.IsCompletedSuccessfully ? System.Text.Encoding.UTF8.GetString(task.Result) : string.Empty; } }

		/// <summary>
		/// A blank 2x2 texture whatever was downloaded, while Unity decodes the image data.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2, TextureFormat.RGB24, false); } }
	}

	// The Java bridge answers only java.util.Locale.getDefault().getCountry(), from this machine's region.
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (className == "java.util.Locale" && methodName == "getCountry" && typeof(T) == typeof(string))
			{
				System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				string country = culture.Name.Length == 0 || culture.IsNeutralCulture ? string.Empty : new System.Globalization.RegionInfo(culture.Name).TwoLetterISORegionName;
				return (T)(object)country;
			}
			throw new NotSupportedException("Java bridge stand-in: " + className + "." + methodName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (className == "java.util.Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(className);
			throw new NotSupportedException("Java bridge stand-in: " + className + "." + methodName);
		}
	}
}

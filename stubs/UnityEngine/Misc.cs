// Stand-in for the rest of the Unity engine that the game calls (namespace UnityEngine): cameras on a
// fixed 800 x 480 screen, input set by the host, time, logging, PlayerPrefs in a plain file, the
// Android application, and art and audio as names (a played sound is a printed line).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public const int width = 800, height = 480;
	}

	/// <summary>
	/// Orthographic: orthographicSize is half the screen's height in world units.
	/// </summary>
	public sealed class Camera : Component
	{
		public float orthographicSize = 5;

		public Ray ScreenPointToRay(Vector3 _point)
		{
			float _unit = orthographicSize * 2 / Screen.height;
			Quaternion _rotation = transform.rotation;
			Vector3 _origin = transform.position + _rotation * Vector3.right * ((_point.x - Screen.width / 2f) * _unit) + _rotation * Vector3.up * ((_point.y - Screen.height / 2f) * _unit);
			return new Ray(_origin, transform.forward);
		}
	}

	public enum KeyCode { None, Escape }

	/// <summary>
	/// The host sets the fields before a frame; the button and key flags hold for that one frame.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool m_mouseDown, m_mouseUp;
		public static KeyCode m_keyDown;

		public static bool GetMouseButtonDown(int _button) { return _button == 0 && m_mouseDown; }
		public static bool GetMouseButtonUp(int _button) { return _button == 0 && m_mouseUp; }
		public static bool GetKeyDown(KeyCode _key) { return _key == m_keyDown; }

		internal static void f_Clear() { m_mouseDown = m_mouseUp = false; m_keyDown = KeyCode.None; }
	}

	public static class Time
	{
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return frameCount * 0.02f; } }
	}

	public static class Debug
	{
		public static void LogWarning(object _message) { Console.WriteLine("warning: " + _message); }
	}

	/// <summary>
	/// Kept in the file that the PLAYERPREFS_FILE environment variable names (playerprefs.txt in the
	/// working folder when it is unset), one key=value a line, so progress survives a restart.
	/// </summary>
	public static class PlayerPrefs
	{
		static string f_Path() { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; }

		static Dictionary<string, int> f_Load()
		{
			Dictionary<string, int> _prefs = new Dictionary<string, int>();
			if (File.Exists(f_Path()))
				foreach (string _line in File.ReadAllLines(f_Path()))
				{
					int _at = _line.LastIndexOf('=');
					if (_at > 0 && int.TryParse(_line.Substring(_at + 1), out int _value)) _prefs[_line.Substring(0, _at)] = _value;
				}
			return _prefs;
		}

		public static bool HasKey(string _key) { return f_Load().ContainsKey(_key); }
		public static int GetInt(string _key) { return f_Load().TryGetValue(_key, out int _value) ? _value : 0; }

		public static void SetInt(string _key, int _value)
		{
			Dictionary<string, int> _prefs = f_Load();
			_prefs[_key] = _value;
			File.WriteAllLines(f_Path(), _prefs.Select(_p => _p.Key + "=" + _p.Value));
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WP8Player }

	/// <summary>
	/// The phone the game is made for; an address is printed, not opened.
	/// </summary>
	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void OpenURL(string _url) { Console.WriteLine("open " + _url); }
		public static void Quit() { Console.WriteLine("quit"); Engine.m_quit = true; }
	}

	public sealed class AudioClip : Object { }
	public sealed class Sprite : Object { }
	public sealed class Texture : Object { }
	public sealed class TextMesh : Component { }

	public sealed class Material : Object
	{
		public Color color = new Color(1, 1, 1);
	}

	public sealed class MeshRenderer : Component
	{
		public Material material;
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	/// <summary>
	/// The speaker's stand-in: playing, stopping and pausing print a line naming the clip.
	/// </summary>
	public sealed class AudioSource : Component
	{
		public AudioClip clip;
		public void Play() { Console.WriteLine("sound play " + clip?.name); }
		public void Stop() { Console.WriteLine("sound stop " + clip?.name); }
		public void Pause() { Console.WriteLine("sound pause " + clip?.name); }
	}
}

// Stand-in for the Unity engine: input and PlayerPrefs. The host sets one frame's keys, mouse
// buttons and touches; they are cleared when the frame ends. PlayerPrefs live in a key=value file
// next to the program, so they last between starts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Input is static state that EndFrame empties; PlayerPrefs loads the file into a dictionary on
	/// first use and rewrites it whole on every change.
	/// </summary>
	public enum KeyCode
	{
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static bool mouseDown, mouseUp;
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		internal static void EndFrame()
		{
			// Unlike Unity, GetKey reports a held key only in frames where the host adds it again.
			keys.Clear();
			keysDown.Clear();
			mouseDown = mouseUp = false;
			touches = new Touch[0];
		}
	}

	public static class PlayerPrefs
	{
		private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		private static Dictionary<string, string> prefs;

		private static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = File.Exists(path)
						? File.ReadAllLines(path).Select(line => line.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
						: new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Prefs.TryGetValue(key, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) ? number : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString(CultureInfo.InvariantCulture)); }

		public static string GetString(string key, string defaultValue = "")
		{
			return Prefs.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Save();
		}

		private static void Save()
		{
			File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}

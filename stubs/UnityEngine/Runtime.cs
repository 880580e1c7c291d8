// Stand-in for the game engine (UnityEngine), which is not rebuilt: its clock, mouse input, console,
// application, screen, player prefs, layers and text assets, with only the members that the game's
// scripts call. Setters marked stand-in-only let a run or a test choose what the engine would give.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _realtime;

        public static float realtimeSinceStartup { get { return (float)_realtime; } }
        public static float fixedDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        static Time()
        {
            _Reset();
        }

        internal static void _Advance(float seconds)
        {
            // Each step sets fixedDeltaTime to that step's length, unlike Unity, where it keeps
            // its set value (0.02 by default) whatever the frame time is.
            fixedDeltaTime = seconds;
            _time += seconds;
            // Real time moves only with the simulated steps in this stub, whereas Unity's
            // realtimeSinceStartup follows the wall clock.
            _realtime += seconds;
            frameCount++;
        }

        internal static void _Reset()
        {
            _time = 0;
            _realtime = 0;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        internal static Vector3 _mousePosition;
        internal static List<int> _held = new List<int>();
        static List<int> _previous = new List<int>();

        public static Vector3 mousePosition { get { return _mousePosition; } }

        public static bool GetMouseButton(int button) { return _held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return _held.Contains(button) && !_previous.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !_held.Contains(button) && _previous.Contains(button); }

        internal static void _NextFrame(Vector3 mousePosition, int[] held)
        {
            _previous = _held;
            _held = new List<int>(held);
            _mousePosition = mousePosition;
        }

        internal static void _Reset()
        {
            _mousePosition = Vector3.zero;
            _held = new List<int>();
            _previous = new List<int>();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
        Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        static string _dataPath;
        static string _persistentDataPath;

        /// <summary>The language of the OS user interface.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.Parent.Equals(CultureInfo.InvariantCulture) && !culture.Equals(CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>The game's data folder; settable in the stand-in only.</summary>
        public static string dataPath
        {
            get { return _dataPath ?? AppContext.BaseDirectory; }
            set { _dataPath = value; }
        }

        /// <summary>Where the game keeps what lasts between runs; settable in the stand-in only.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = _persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameData");
                Directory.CreateDirectory(path);
                return path;
            }
            set { _persistentDataPath = value; }
        }

        public static string loadedLevelName { get; private set; }

        /// <summary>Stand-in only: the last address that OpenURL was given.</summary>
        public static string openedURL { get; private set; }

        public static void OpenURL(string url)
        {
            // Nothing is opened in this stub, whereas Unity hands the address to the system to
            // open, such as in a browser.
            openedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        /// <summary>Scenes are not written: loading one only makes it the loaded scene.</summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Debug.Log("LoadLevel: " + name);
        }

        internal static void _Reset()
        {
            loadedLevelName = null;
            openedURL = null;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        static Screen()
        {
            _Reset();
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }

        internal static void _Reset()
        {
            SetResolution(1024, 768, false);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return _strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _strings[key] = value;
        }

        public static void DeleteAll()
        {
            _strings.Clear();
        }
    }

    public struct LayerMask
    {
        static readonly string[] _builtIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water" };
        static readonly List<string> _userLayers = new List<string>();

        /// <summary>Built-in layers by their number; any other name gets the next free user layer from 8 up.</summary>
        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(_builtIn, layerName);
            if (index >= 0)
            {
                return index;
            }
            // Unity gives -1 for a name that no layer has, whereas this stub hands out a new user
            // layer, and repeat calls with the same name give the same number until _Reset.
            if (!_userLayers.Contains(layerName))
            {
                _userLayers.Add(layerName);
            }
            return 8 + _userLayers.IndexOf(layerName);
        }

        internal static void _Reset()
        {
            _userLayers.Clear();
        }
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        /// <summary>Stand-in only: the engine makes text assets from the project's files.</summary>
        public TextAsset(string text)
        {
            _text = text;
        }

        public string text
        {
            get { return _text; }
        }
    }
}

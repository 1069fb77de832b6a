// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen, PlayerPrefs,
// JsonUtility, maths, logging, art placeholders and attributes, written from the game's calls. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }

        internal static void Advance()
        {
            // Unlike Unity, which measures each frame's real duration, deltaTime here is a fixed
            // step of 1 / targetFrameRate, or 1/60 when targetFrameRate is not positive (the
            // default -1); at 30 that is 1/30 s, and time only moves when Advance is called.
            deltaTime = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            time += deltaTime;
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static FullScreenMode fullScreenMode { get; private set; } = FullScreenMode.FullScreenWindow;

        public static void SetResolution(int width, int height, FullScreenMode mode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = mode;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Space = 32,
        Ampersand = 38, Asterisk = 42, Plus = 43, Minus = 45, Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Equals = 61, Underscore = 95,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadDivide = 267, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift
    }

    /// <summary>Keyboard state per frame; the host presses and releases keys between frames.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new(), down = new(), up = new();

        public static string inputString { get; private set; } = "";
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        public static void Press(KeyCode key, string typed = "")
        {
            if (held.Add(key)) down.Add(key);
            inputString += typed;
        }

        public static void Release(KeyCode key)
        {
            if (held.Remove(key)) up.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
        }
    }

    public static class Debug
    {
        public static readonly List<string> errors = new();
        public static Action<string> output = Console.Error.WriteLine;

        public static void Log(object message) => output?.Invoke(message?.ToString());

        public static void LogError(object message)
        {
            errors.Add(message?.ToString());
            output?.Invoke("error: " + message);
        }

        public static void LogException(Exception e) => LogError(e);
    }

    /// <summary>Integer and string preferences, kept in a file (its place is PlayerPrefs.path).</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.json";
        static Dictionary<string, JsonElement> values;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values != null) return values;
                // Unlike Unity's own store, values come from a JSON file read on first use and
                // cached until Reload, and a malformed file makes that first use throw.
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new();
                return values;
            }
        }

        public static void Reload() => values = null;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));
        public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value));

        static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, whereas Unity writes preferences to disk
            // only on PlayerPrefs.Save or when the application quits.
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields makes System.Text.Json handle public fields and also public properties,
        /// while Unity's JsonUtility uses only serializable fields; private [SerializeField] fields
        /// are skipped here.
        /// </summary>
        static readonly JsonSerializerOptions options = new() { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        /// <summary>Sets only the fields that the text names, as Unity does.</summary>
        public static void FromJsonOverwrite(string json, object target)
        {
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                // Any field with the JSON name is set, including private ones without
                // [SerializeField], whereas Unity overwrites only serializable fields.
                var field = target.GetType().GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null) field.SetValue(target, property.Value.Deserialize(field.FieldType, options));
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static int Clamp(int v, int min, int max) => Math.Clamp(v, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    public static class Random
    {
        public static System.Random source = new();
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static Vector3 one => new(1, 1, 1);
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
        public static Color white => new(1, 1, 1, 1);
        public static Color gray => new(0.5f, 0.5f, 0.5f, 1);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    /// <summary>Art placeholder: a named blank sprite.</summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    /// <summary>Placeholder animator: records the triggers it is asked to set.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new();
        public void SetTrigger(string name) => triggers.Add(name);
    }

    /// <summary>Placeholder audio source: counts its plays.</summary>
    public class AudioSource : Behaviour
    {
        public int plays;
        public void Play() => plays++;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    // Only named by a using directive in the scripts; the namespace needs one type to exist.
    public enum GlyphRenderMode
    {
        SMOOTH
    }
}

namespace NaughtyAttributes
{
    // Stand-in for the NaughtyAttributes inspector package: its attributes only mark fields.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class BoxGroupAttribute : System.Attribute
    {
        public BoxGroupAttribute(string name = "")
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ReadOnlyAttribute : System.Attribute
    {
    }
}

// Stand-in for the Unity engine's value types and services that the scripts call: vectors, colour, time,
// screen, input, PlayerPrefs (kept in memory), logging, Mathf, Random, blank sprites, sprite renderers,
// sound (its name goes to the log), 2D boxes, Application.dataPath and the GUI of the debug overlay.
// Unity is not rebuilt: these are plain stand-ins that let the game's scripts run.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;

        /// <summary>The fixed frame step times the time scale.</summary>
        public static float deltaTime { get; internal set; }

        /// <summary>Advances by the frame step whatever the time scale.</summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Screen
    {
        public static int width => 800;

        public static int height => 480;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Reads what the host set for this frame in Engine.</summary>
    public static class Input
    {
        public static int touchCount => Engine.touch.HasValue ? 1 : 0;

        public static Touch GetTouch(int index) => Engine.touch.Value;

        public static bool GetKeyDown(KeyCode key) => Engine.key == key;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var value) ? (int) value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var value) ? (string) value : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float) Math.Pow(f, p);

        /// <summary>Halves round to the even number, as in Unity.</summary>
        public static int RoundToInt(float f) => (int) Math.Round(f);

        public static int Min(int a, int b) => Math.Min(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static float Sign(float f) => f >= 0 ? 1 : -1;

        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);

        /// <summary>The maximum is included.</summary>
        public static float Range(float min, float max) => min + (max - min) * random.Next(int.MaxValue) / (int.MaxValue - 1f);
    }

    public static class Application
    {
        /// <summary>The build output, where Resources/ lies.</summary>
        public static string dataPath => AppContext.BaseDirectory;
    }

    /// <summary>A blank placeholder: the game's art is not here, only the sprite's name.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Debug.Log("Sound: " + clip.name);

        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    /// <summary>A box of size times the object's scale, centred on its position.</summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>Records captions for the host's screen; a button answers true once when the host clicks it.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) => Engine.guiCaptions.Add(text);

        public static bool Button(Rect position, string text)
        {
            Engine.guiCaptions.Add(text);
            if (Engine.guiClick == null || !text.StartsWith(Engine.guiClick)) return false;
            Engine.guiClick = null;
            return true;
        }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;

        public static void EndScrollView(bool handleScrollWheel)
        {
        }
    }
}

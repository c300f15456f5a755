// Stand-in for the parts of Unity (UnityEngine) that the mod and the stand-in game call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        /// <summary>
        /// Prints the raw floats, where Unity's Vector2.ToString rounds them to a fixed number of
        /// decimals.
        /// </summary>
        public override string ToString() => $"({x}, {y})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        /// <summary>
        /// System.Random.NextDouble gives 0 up to but never 1, so this stub never returns 1, which
        /// Unity's Random.value can.
        /// </summary>
        public static float value => (float)random.NextDouble();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine(exception);
    }

    public enum KeyCode { C, R }

    public static class Input
    {
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>The host's part: the keys that go down in the coming frame (none when empty).</summary>
        public static void SetKeysDown(params KeyCode[] keys)
        {
            keysDown.Clear();
            keysDown.UnionWith(keys);
        }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public class MonoBehaviour { }
}

// Stand-in for the Unity engine: time, random numbers, logging, preferences, the data folder, JSON,
// coroutine instructions and the attributes that scripts put on their classes and fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.step;
        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        static readonly System.Random s_Random = new();

        public static int Range(int minInclusive, int maxExclusive) =>
            minInclusive >= maxExclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    // Kept in memory for the length of the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> s_Ints = new();

        public static int GetInt(string key, int defaultValue) => s_Ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => s_Ints[key] = value;
        public static void DeleteAll() => s_Ints.Clear();
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        // A folder of its own for each program, in the user's local data folder.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath != null) return s_PersistentDataPath;
                var program = Assembly.GetEntryAssembly()?.GetName().Name ?? "Game";
                s_PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), program);
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions s_Options = new() { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public properties and public fields but skips private fields
        /// marked SerializeField, while Unity's JsonUtility writes public and SerializeField fields
        /// and no properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int lastFrame;
        internal bool done;

        internal bool Ready() => wait switch
        {
            WaitForSeconds => Engine.time >= resumeAt - 1e-6,
            WaitUntil until => until.predicate(),
            Coroutine inner => inner.done,
            _ => true
        };
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is dropped, so AddComponent adds nothing for it, unlike Unity, which
        /// uses it to add the required component alongside.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }
}

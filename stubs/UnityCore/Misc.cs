// Stand-in for Unity's Resources, TextAsset, JsonUtility, PlayerPrefs, SceneManager, Debug, Application and attributes: plain, no rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Engine._assets.TryGetValue(path, out var asset))
                return systemTypeInstance.IsInstanceOfType(asset) ? asset
                    : asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file is null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    // Public fields only, as Unity's JsonUtility (no properties).
    public static class JsonUtility
    {
        /// <summary>
        /// Only public fields are read here, since System.Text.Json includes no private fields, so
        /// a private field marked SerializeField stays unset, whereas Unity's JsonUtility fills it.
        /// </summary>
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver
            {
                Modifiers =
                {
                    ti =>
                    {
                        for (var i = ti.Properties.Count - 1; i >= 0; i--)
                            if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute))) ti.Properties.RemoveAt(i);
                    }
                }
            }
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
    }

    // Kept in PlayerPrefs.json in Engine.DataFolder, written at every change.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> _prefs;
        static string FilePath => Path.Combine(Engine.DataFolder, "PlayerPrefs.json");
        static Dictionary<string, int> Prefs => _prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Prefs[key] = value; Write(); }
        public static void DeleteAll() { Prefs.Clear(); Write(); }
        static void Write() => File.WriteAllText(FilePath, JsonSerializer.Serialize(_prefs));
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type _type;
        public RequireComponent(Type requiredComponent) => _type = requiredComponent;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        // Done at the end of the frame (or at the start of the next RunFrame), as Unity loads it next frame.
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine._activeScene };
    }
}

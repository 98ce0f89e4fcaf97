// Stand-in for Unity's PlayerPrefs, Resources and JsonUtility (engine core), written from their callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>Kept in memory, loaded lazily from a JSON file ($PLAYERPREFS_PATH, else PlayerPrefs.json in the working folder) and written back on Save.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        private static Store s_Store;

        private static string FilePath => Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json");

        private static Store Values
        {
            get
            {
                if (s_Store == null)
                {
                    s_Store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), s_Options) : new Store();
                }
                return s_Store;
            }
        }

        internal static void Reload()
        {
            s_Store = null;
        }

        public static void SetInt(string key, int value)
        {
            DeleteKey(key);
            Values.ints[key] = value;
        }

        public static void SetString(string key, string value)
        {
            DeleteKey(key);
            Values.strings[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.strings.TryGetValue(key, out string v) ? v : defaultValue;
        public static bool HasKey(string key) => Values.ints.ContainsKey(key) || Values.strings.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            Values.ints.Remove(key);
            Values.strings.Remove(key);
        }

        /// <summary>Clears memory and the file.</summary>
        public static void DeleteAll()
        {
            s_Store = new Store();
            File.Delete(FilePath);
        }

        /// <summary>
        /// Unity also writes preferences when the application quits. Here only Save reaches the
        /// file, so values set since the last Save are lost when the process ends.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, s_Options));
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    /// <summary>A Resources file without "$type", as text.</summary>
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    /// <summary>
    /// A host-registered object first, then Resources/&lt;path&gt;.json next to the assemblies ("$type" names the class,
    /// other keys its serialized fields); art types with neither are a blank placeholder named after the path.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly Type[] s_ArtTypes = { typeof(Sprite), typeof(Texture2D), typeof(Texture), typeof(Material), typeof(AudioClip), typeof(RuntimeAnimatorController) };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            if (s_Registered.TryGetValue(path, out Object registered) && registered != null && type.IsInstanceOfType(registered))
            {
                return registered;
            }
            if (s_Cache.TryGetValue(path, out Object cached) && cached != null)
            {
                return type.IsInstanceOfType(cached) ? cached : null;
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            Object asset = null;
            if (File.Exists(file) && typeof(TextAsset).IsAssignableFrom(type))
            {
                asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                s_Cache[path] = asset;
            }
            else if (File.Exists(file))
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    asset = ReadAsset(path, doc.RootElement);
                }
            }
            else if (Array.IndexOf(s_ArtTypes, type) >= 0)
            {
                asset = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                s_Cache[path] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object ReadAsset(string path, JsonElement root)
        {
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty("$type", out JsonElement t))
            {
                return s_Cache[path] = new TextAsset(root.GetRawText()) { name = Path.GetFileName(path) };
            }
            string typeName = t.GetString();
            Type type = FindType(typeName);
            if (type == null)
            {
                Debug.LogError("Resources: " + path + ".json names no known ScriptableObject type '" + typeName + "'");
                return null;
            }
            ScriptableObject asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileName(path);
            s_Cache[path] = asset;
            JsonData.ReadInto(root, asset, path);
            Cloner.FillSerializedFields(asset, 0);
            asset.Wake();
            return asset;
        }

        private static Type FindType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = Array.FindAll(e.Types, x => x != null);
                }
                foreach (Type type in types)
                {
                    if ((type.FullName == name || type.Name == name) && typeof(ScriptableObject).IsAssignableFrom(type))
                    {
                        return type;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>Reads serialized fields (public or [SerializeField]) from JSON.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return (T)JsonData.Read(doc.RootElement, typeof(T), "JSON");
            }
        }
    }

    internal static class JsonData
    {
        internal static void ReadInto(JsonElement json, object target, string context)
        {
            List<FieldInfo> fields = Cloner.SerializedFields(target.GetType());
            foreach (JsonProperty p in json.EnumerateObject())
            {
                FieldInfo field = fields.Find(f => f.Name == p.Name);
                if (field != null)
                {
                    field.SetValue(target, Read(p.Value, field.FieldType, context));
                }
                else if (p.Name != "$type")
                {
                    // Unity's JsonUtility ignores keys that match no field without a word. Here
                    // each such key other than "$type" logs a warning, and reading goes on with
                    // the next key.
                    Debug.LogWarning(context + ": " + target.GetType().Name + " has no serialized field '" + p.Name + "'");
                }
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        /// <summary>A string in an Object-typed field is a Resources path; enums by name or number.</summary>
        internal static object Read(JsonElement e, Type t, string context)
        {
            if (e.ValueKind == JsonValueKind.Null)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t.IsEnum)
            {
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            }
            if (t == typeof(bool))
            {
                return e.GetBoolean();
            }
            if (t.IsPrimitive)
            {
                return Convert.ChangeType(e.GetDouble(), t);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return Resources.Load(e.GetString(), t);
            }
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type elementType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(Read(item, elementType, context));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(elementType, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object result = Cloner.NewInstance(t);
            if (result is Color && !e.TryGetProperty("a", out _))
            {
                result = new Color(0, 0, 0, 1);
            }
            ReadInto(e, result, context);
            return result;
        }
    }
}

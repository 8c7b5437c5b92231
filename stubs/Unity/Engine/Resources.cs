// A stand-in for the Unity engine (not the engine): assets loaded from JSON files under Resources/ and registered in code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Loads assets by path. An asset is &lt;AppContext.BaseDirectory&gt;/Resources/&lt;path&gt;.json holding "$type" and
    /// its serialized fields, or an object registered with Player.RegisterResource. Each path loads once.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new();
        private static readonly Dictionary<string, Object> registered = new();
        private static readonly Dictionary<(Type, string), Object> placeholders = new();
        private static readonly Dictionary<string, Type> types = new();

        private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The asset at <paramref name="path"/> as T (for a component type, that component of a prefab), or null.</summary>
        public static T Load<T>(string path) where T : Object => As(LoadPath(path), typeof(T)) as T;

        /// <summary>Every asset under the folder (recursively) that is a T, plus the registered ones under it.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            var paths = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
                    .Select(f => Path.GetRelativePath(Root, f).Replace('\\', '/')[..^5]).ToList()
                : new List<string>();
            paths.AddRange(registered.Keys.Where(k => k.StartsWith(path + "/")));
            return paths.Distinct().OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => As(LoadPath(p), typeof(T)) as T).Where(a => a != null).ToArray();
        }

        /// <summary>Makes <paramref name="path"/> load <paramref name="obj"/>; a GameObject tree becomes a prefab asset.</summary>
        internal static void Register(string path, Object obj)
        {
            (obj as GameObject)?.MakeAsset();
            registered[path] = obj;
        }

        /// <summary>Forgets registered and loaded assets.</summary>
        internal static void Clear()
        {
            loaded.Clear();
            registered.Clear();
            placeholders.Clear();
        }

        private static Object As(Object o, Type t) => o is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : t.IsInstanceOfType(o) ? o : null;

        private static Object LoadPath(string path)
        {
            if (registered.TryGetValue(path, out Object o) || loaded.TryGetValue(path, out o)) return o;
            string file = Path.Combine(Root, path + ".json");
            if (!File.Exists(file)) return null;
            JObject json = JObject.Parse(File.ReadAllText(file));
            var asset = (Object)SerializedFields.New(FindType((string)json["$type"]));
            loaded[path] = asset;
            Fill(asset, json);
            asset.name = Path.GetFileName(path);
            (asset as ScriptableObject)?.Enable();
            return asset;
        }

        private static Type FindType(string fullName)
        {
            if (!types.TryGetValue(fullName, out Type t))
                types[fullName] = t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(x => x != null)
                    ?? throw new InvalidOperationException("Resources: unknown type " + fullName);
            return t;
        }

        private static void Fill(object target, JObject json)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
                if (json.TryGetValue(f.Name, out JToken tok))
                    f.SetValue(target, Read(tok, f.FieldType));
        }

        private static object Read(JToken tok, Type t)
        {
            if (tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return Reference((string)tok, t);
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive || t == typeof(string)) return tok.ToObject(t);
            Type e = SerializedFields.ElementType(t);
            if (e != null)
            {
                var items = tok.Select(x => Read(x, e)).ToList();
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(e, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                foreach (object x in items) list.Add(x);
                return list;
            }
            var obj = (JObject)tok;
            object value = SerializedFields.New(obj.TryGetValue("$type", out JToken tn) ? FindType((string)tn) : t);
            if (t.IsValueType && t.Namespace == "UnityEngine")
            {
                foreach (var p in obj.Properties())
                    t.GetField(p.Name)?.SetValue(value, p.Value.ToObject(typeof(float)));
                return value;
            }
            Fill(value, obj);
            return value;
        }

        /// <summary>A referenced asset: art and audio types get a blank placeholder named after the string,
        /// other types load the path.</summary>
        private static Object Reference(string path, Type t)
        {
            if (t == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(t) || typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t))
                return As(LoadPath(path), t);
            if (!placeholders.TryGetValue((t, path), out Object o))
            {
                placeholders[(t, path)] = o = (Object)SerializedFields.New(t);
                o.name = path;
            }
            return o;
        }
    }
}

// A stand-in for the Unity engine (not the engine): which fields the engine serializes, and their deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// The serialized fields of a type, as Unity picks them: instance fields (inherited ones first) that are public,
    /// [SerializeField] or [SerializeReference], not [NonSerialized], not readonly, not delegates, of a serializable
    /// type. Fields of the stand-in's own UI types all count (their state is kept in fields); the engine base
    /// classes contribute none. Drives Resources JSON loading, ScriptableObject and GameObject cloning and ToJson.
    /// </summary>
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> cache = new();
        private static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object), typeof(ValueType) };

        /// <summary>The serialized fields of <paramref name="type"/>.</summary>
        public static FieldInfo[] Of(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !engineBases.Contains(t); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(IsSerialized));
            return cache[type] = list.ToArray();
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            if (f.IsDefined(typeof(SerializeReference))) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);
        }

        /// <summary>The element type of a T[] or List&lt;T&gt;, else null.</summary>
        public static Type ElementType(Type t)
            => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        private static bool IsSerializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null) t = e;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface
                || (t.IsValueType && t.Namespace == "UnityEngine")
                || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System"));
        }

        /// <summary>A new instance, through the parameterless constructor when there is one.</summary>
        public static object New(Type t)
            => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Copies every serialized field of <paramref name="from"/> onto <paramref name="to"/>.</summary>
        public static void CopyFields(object from, object to, Func<Object, Object> map, Dictionary<object, object> seen)
        {
            foreach (FieldInfo f in Of(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map, seen));
        }

        /// <summary>A deep copy of a serialized value: engine objects go through <paramref name="map"/>, lists and
        /// arrays and plain classes (by their runtime type) are copied, each original once.</summary>
        public static object Copy(object v, Func<Object, Object> map, Dictionary<object, object> seen)
        {
            if (v == null || v is string || v is Delegate) return v;
            if (v is Object o) return map(o);
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Namespace == "UnityEngine")) return v;
            if (t.IsValueType)
            {
                CopyFields(v, v, map, seen);
                return v;
            }
            if (seen.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array ca = Array.CreateInstance(t.GetElementType(), a.Length);
                seen[v] = ca;
                for (int i = 0; i < a.Length; i++) ca.SetValue(Copy(a.GetValue(i), map, seen), i);
                return ca;
            }
            if (ElementType(t) != null)
            {
                var cl = (IList)Activator.CreateInstance(t);
                seen[v] = cl;
                foreach (object e in (IList)v) cl.Add(Copy(e, map, seen));
                return cl;
            }
            object copy = New(t);
            seen[v] = copy;
            CopyFields(v, copy, map, seen);
            return copy;
        }
    }
}
